using UnityEngine;

/// <summary>
/// Generic message dialog that only closes itself.
/// </summary>
public class DialogOk : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	public void onOk () {
		Destroy (this.gameObject);
	}
}
