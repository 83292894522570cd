using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's reload bar: fills from empty to full over the reload time.
/// </summary>
public class GUIReloading : MonoBehaviour {
	public Slider slider;

	float time;
	float duration;

	public void reload (float seconds) {
		time = 0;
		duration = seconds;
	}

	void Update () {
		time += Time.deltaTime;
		// A reload of 0 seconds (rate of fire above 60) shows full at once.
		slider.value = time < duration ? time / duration : 1;
	}
}
