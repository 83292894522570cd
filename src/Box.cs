/*
 * A breakable box. When an object tagged "Tank" hits it, the tank gets an impulse against the
 * forward direction of its COM, scaled by its mass and speed. The box is then swapped for a
 * CRASHED object that plays the box sound.
 */
using UnityEngine;

public class Box : MonoBehaviour {
	public float mass = 300f;
	public Rigidbody rigidB;
	public Object CRASHED;

	private bool active = true;

	void Start () {
		rigidB = GetComponent<Rigidbody>();
		rigidB.mass = mass;
	}

	public void destroy() {
	  // The active flag makes later calls do nothing, so only one crash object is spawned.
	  if(active) {
      active = false;

      GameObject go = (GameObject) Instantiate(CRASHED);
      go.transform.position = transform.position;

      // The sound goes on the spawned object because this box is destroyed right after.
      AudioSource source = go.AddComponent<AudioSource>();
      source.clip = PlayerTank.BOX;
      source.volume = 0.75f;
      if(Game.isSound) {
        source.Play();
      }

      Destroy(gameObject);
	  }
	}

	void OnCollisionEnter(Collision col) {
    if(col.gameObject.tag == "Tank") {
      Vector3 force = (-col.gameObject.GetComponent<TankController>().COM.transform.forward) * 
        col.rigidbody.mass * col.rigidbody.velocity.magnitude * 0.35f;
      col.rigidbody.AddForce(force, ForceMode.Impulse);
      destroy();
    }
  }
}
