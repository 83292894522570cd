using UnityEngine;

/// <summary>
/// Main scene screens: one shown at a time; the static state brings a returning player back to it.
/// </summary>
public class StateController : MonoBehaviour {
	public static STATE state;

	public GameObject startScreen, selectCampaign, selectType, selectLevel, selectTank;
	public MainCamera mainCamera;

	void Start () {
		switch (state) {
		case STATE.START:
			show (startScreen, STATE.START);
			break;
		case STATE.SELECT_CAMPAIGN:
			onStartScreenTap ();
			break;
		case STATE.SELECT_TYPE:
			onSelectType ();
			break;
		case STATE.SELECT_LEVEL:
			onSelectLevel ();
			break;
		case STATE.SELECT_TANK:
			onSelectTank ();
			break;
		}
		if (Game.isMusic) {
			GetComponent<AudioSource> ().Play ();
		}
	}

	public void onStartScreenTap () {
		show (selectCampaign, STATE.SELECT_CAMPAIGN);
		selectCampaign.GetComponent<SelectCampaign> ().init ();
	}

	public void onSelectType () {
		show (selectType, STATE.SELECT_TYPE);
	}

	public void onSelectLevel () {
		show (selectLevel, STATE.SELECT_LEVEL);
		selectLevel.GetComponent<SelectLevel> ().init ();
	}

	public void onSelectTank () {
		show (selectTank, STATE.SELECT_TANK);
		selectTank.GetComponent<SelectTank> ().init ();
	}

	public void onRate () {
		ClickSound.play ();
		Game.instance.openDialog ("DialogRate");
	}

	void show (GameObject screen, STATE s) {
		state = s;
		startScreen.SetActive (screen == startScreen);
		selectCampaign.SetActive (screen == selectCampaign);
		selectType.SetActive (screen == selectType);
		selectLevel.SetActive (screen == selectLevel);
		selectTank.SetActive (screen == selectTank);
		// The logo shows on the start screen only; every other screen has the blurred background.
		mainCamera.setBlur (s != STATE.START);
	}
}
