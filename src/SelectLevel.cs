/*
 * Fills the 15 level buttons for the current campaign and tank type. Slots with a matching Level
 * id show it, and the rest show as locked with their number. Back goes to type selection, and the
 * settings button opens DialogSettings.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectLevel : MonoBehaviour {

	public LevelButton[] buttons;

	// Use this for initialization
	public void init () {
		// Both enum values start at 1, hence the minus one when indexing.
		TankTypeCampaign tc = Game.instance.campaigns [(byte)Game.instance.currentCampaign - 1].tankTypeCampaigns [(byte)Game.instance.currentTankType - 1];
		for (int i = 0; i < 15; i++) {
			bool isFound = false;
			foreach (Level level in tc.levels) {
				if (level.id == i + 1) {
					buttons [i].init (level);
					isFound = true;
					break;
				}
			}

			if (!isFound) {
				buttons [i].init (null, i + 1);
			}
		}
	}

	public void onBack(){
		ClickSound.play ();
		GameObject.Find ("Canvas").GetComponent<StateController> ().onSelectType ();

	}

	public void onSettings(){
		ClickSound.play ();
		GameObject go = Instantiate (Resources.Load<GameObject> ("Prefabs/Dialogs/DialogSettings"));
		go.transform.parent = GameObject.Find ("Canvas").transform;
		go.transform.localScale = new Vector3 (1, 1, 1);
		go.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0, 0);
		go.GetComponent<RectTransform>().sizeDelta = new Vector2 (0, 0);
	}


}
