/*
 * Settings dialog for sound, music and graphics quality. Each choice is applied immediately and
 * written to PlayerPrefs. Start restores the quality stored under the quality key, defaulting to
 * 1, along with the sound and music flags held in Game.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogSettings : MonoBehaviour {
	public Text lowT, mediumT, highT;

	public Image musicImage;
	public Image soundImage;

	public Sprite musicSpriteOn;
	public Sprite soundSpriteOn;
	public Sprite musicSpriteOff;
	public Sprite soundSpriteOff;

	public void Start(){
		setSetting(PlayerPrefs.GetInt("quality", 1));

		if (Game.isSound) {
			soundImage.sprite = soundSpriteOn;
		} else {
			soundImage.sprite = soundSpriteOff;
		}

		if (Game.isMusic) {
			musicImage.sprite = musicSpriteOn;
		} else {
			musicImage.sprite = musicSpriteOff;
		}
	}

	public void onSound(){
		ClickSound.play ();
		Game.isSound = !Game.isSound;
		// Stored as 1 or 0 and saved at once, so the choice is kept in PlayerPrefs.
		PlayerPrefs.SetInt ("sound", Game.isSound ? 1 : 0);
		PlayerPrefs.Save ();
		if (Game.isSound) {
			soundImage.sprite = soundSpriteOn;
		} else {
			soundImage.sprite = soundSpriteOff;
		}
	}

	public void onMusic(){
		ClickSound.play ();
		Game.isMusic = !Game.isMusic;
		PlayerPrefs.SetInt ("music", Game.isMusic ? 1 : 0);
		PlayerPrefs.Save ();
		if (Game.isMusic) {
			musicImage.sprite = musicSpriteOn;
			// Music also starts or pauses the AudioSource on the Canvas object right away.
			GameObject.Find ("Canvas").GetComponent<AudioSource> ().Play ();
		} else {
			musicImage.sprite = musicSpriteOff;
			GameObject.Find ("Canvas").GetComponent<AudioSource> ().Pause ();
		}
	}

	public void onLow(){
		ClickSound.play ();
		setSetting (0);
	}

	public void onMedium(){
		ClickSound.play ();
		setSetting (1);
	}

	public void onHigh(){
		ClickSound.play ();
		setSetting (2);
	}

	/// <summary>
	/// Changes and stores the quality level only when it differs, but always recolors the labels;
	/// values outside 0 to 2 leave the label colors untouched.
	/// </summary>
	void setSetting(int settings){
		if (settings != QualitySettings.GetQualityLevel ()) {
			QualitySettings.SetQualityLevel (settings);
			PlayerPrefs.SetInt ("quality", settings);
			PlayerPrefs.Save ();
		}

		switch (settings) {
		case 0:
			lowT.color = Game.HexToColor ("50D2FFFF");
			mediumT.color = Color.white;
			highT.color = Color.white;
			break;
		case 1:
			lowT.color = Color.white;
			mediumT.color = Game.HexToColor ("50D2FFFF");
			highT.color = Color.white;
			break;
		case 2:
			lowT.color = Color.white;
			mediumT.color = Color.white;
			highT.color = Game.HexToColor ("50D2FFFF");
			break;
		}
	}

	public void onOk(){
		ClickSound.play ();
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Resets through Game.resetAll and leaves this dialog open.
	/// </summary>
	public void onResset(){
		ClickSound.play ();
		Game.instance.resetAll ();
	}
}
