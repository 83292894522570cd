/*
 * Opens the game's store page for rating, then closes the dialog.
 */
using UnityEngine;

public class DialogRate : MonoBehaviour {

	public void onRate () {
		Application.OpenURL ("market://details?id=com.example.tankgame");
		onCancel ();
	}

	public void onCancel(){
		Destroy (this.gameObject);
	}
}
