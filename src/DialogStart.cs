/*
 * Pre-battle briefing that shows the current level number and its three star tasks, filled the
 * same way as in DialogLevelCompleate. Its OK button marks the Canvas BattleController active and
 * closes the briefing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogStart : MonoBehaviour {

	public Text levelText;
	public Text star1Text;
	public Text star2Text;
	public Text star3Text;

	// Use this for initialization
	void Start () {
		levelText.text = Game.currentLevel.ToString ();
		int percent = 0;
		int time = 0;

		switch (Game.CurrentTankTypeCampaign.type) {
		case TANK_TYPE.TANK:
			percent = Game.levelStarsTanls [Game.currentLevel - 1, 0];
			time = Game.levelStarsTanls [Game.currentLevel - 1, 1];
			break;
		case TANK_TYPE.AT_SPG:
			percent = Game.levelStarsAtSpgs [Game.currentLevel - 1, 0];
			time = Game.levelStarsAtSpgs [Game.currentLevel - 1, 1];
			break;
		case TANK_TYPE.SPG:
			percent = Game.levelStarsSpgs [Game.currentLevel - 1, 0];
			time = Game.levelStarsSpgs [Game.currentLevel - 1, 1];
			break;
		}

		// time is in seconds: 125 becomes mm 2 and ss 5, printed as 2:05 through the zero pad.
		int ss = time % 60;
		int mm = time / 60;

		star1Text.text = Localization.instance.Get ("task1");
		star2Text.text = Localization.instance.Get ("task2").Replace ("%1", mm + ":" + (ss < 10 ? "0" : string.Empty) + ss);
		star3Text.text = Localization.instance.Get ("task3").Replace ("%1", percent.ToString ());
	}
	
	public void onOk () {
		ClickSound.play ();
		// isActive is set when the player dismisses the briefing.
		GameObject.Find ("Canvas").GetComponent<BattleController> ().isActive = true;
		Destroy (this.gameObject);
	}
}
