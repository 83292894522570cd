/*
 * Tank type picker. Each type button stores the type in Game, clears Game.currentTank so
 * SelectTank picks from the new list, and opens level selection. Back returns through
 * onStartScreenTap, and settings opens DialogSettings under the Canvas.
 */
using UnityEngine;

public class SelectType : MonoBehaviour {

	public void onTank(){
		ClickSound.play ();
		Game.instance.currentTankType = TANK_TYPE.TANK;
		Game.currentTank = null;
		GameObject.Find ("Canvas").GetComponent<StateController> ().onSelectLevel ();
	}

	public void onAtSpg(){
		ClickSound.play ();
		Game.instance.currentTankType = TANK_TYPE.AT_SPG;
		Game.currentTank = null;
		GameObject.Find ("Canvas").GetComponent<StateController> ().onSelectLevel ();
	}

	public void onSpg(){
		ClickSound.play ();
		Game.instance.currentTankType = TANK_TYPE.SPG;
		Game.currentTank = null;
		GameObject.Find ("Canvas").GetComponent<StateController> ().onSelectLevel ();
	}

	public void onBack(){
		ClickSound.play ();
		GameObject.Find ("Canvas").GetComponent<StateController> ().onStartScreenTap ();
	}

	public void onSettings(){
		ClickSound.play ();
		// Loaded from Resources and reparented to the Canvas with unit scale and zero position and
		// size delta.
		GameObject go = Instantiate (Resources.Load<GameObject> ("Prefabs/Dialogs/DialogSettings"));
		go.transform.parent = GameObject.Find ("Canvas").transform;
		go.transform.localScale = new Vector3 (1, 1, 1);
		go.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0, 0);
		go.GetComponent<RectTransform>().sizeDelta = new Vector2 (0, 0);
	}
}
