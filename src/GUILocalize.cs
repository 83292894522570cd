/*
 * Keeps a Text in the current language. Start fills it from KEY and subscribes to Localization's
 * language-change event, and OnDestroy unsubscribes so the event stops calling this label.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUILocalize : MonoBehaviour {

	Text text; 

	public string KEY;

	// Use this for initialization
	void Start () {
		text = this.GetComponent<Text> ();
		Localization.instance.onUpdateLanguage += onUpdateLanguage;
		if (text != null && !string.IsNullOrEmpty (KEY)) {
			onUpdateLanguage ();
		}
	}

	public void onUpdateLanguage(){
		if (text != null) {
			text.text = Localization.instance.Get (KEY);
		}
	}

	void OnDestroy(){
		Localization.instance.onUpdateLanguage -= onUpdateLanguage;
	}
}
