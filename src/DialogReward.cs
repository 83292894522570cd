/*
 * Reward notice whose OK button plays the click and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogReward : MonoBehaviour {
	public Text priceT;

	public void onOk(){
		ClickSound.play ();
		Destroy (this.gameObject);
	}
}
