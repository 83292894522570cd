/*
 * Switches the camera backdrop: blur on hides the logo background, shows the plain one and enables
 * the BlurOptimized effect, and blur off reverses all three.
 */
using UnityEngine;

using UnityStandardAssets.ImageEffects;

public class MainCamera : MonoBehaviour {
	public GameObject BGlogo;
	public GameObject BG;

	public void setBlur(bool isBlur){
		if (isBlur) {
			BGlogo.SetActive (false);
			BG.SetActive (true);
			GetComponent<BlurOptimized> ().enabled = true;
		} else {
			BGlogo.SetActive (true);
			BG.SetActive (false);
			GetComponent<BlurOptimized> ().enabled = false;
		}
	}
}
