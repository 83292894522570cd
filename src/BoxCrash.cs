/*
 * Removes the crash effect object once its particle system has stopped playing.
 */
using UnityEngine;

public class BoxCrash : MonoBehaviour {
  private ParticleSystem ps;

  void Start () {
    ps = GetComponent<ParticleSystem>();
  }

  void Update () {
    if(ps) {
      if(!ps.IsAlive()) {
        Destroy(gameObject);
      }
    }
  }
}
