/*
 * Tank selection screen for the current campaign and tank type. init fills one widget per tank,
 * picks the tank to select, shows the cash and offers to unlock the next tank when the newest open
 * one is fully upgraded. selectTank drives the preview, upgrade buttons, texts and
 * Game.currentTank. init reruns whenever Game.OnPremium fires.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectTank : MonoBehaviour {

	public TankWidget[] tankWidgets;
	public ToggleGroup toggleGroup;

	public Text tankNameT;
	public Text tankTypeT;

	public TankContainer tankContainer;
	public TPButtons tpButtons;

	bool hasOldTank;

	Tank tank;
	public Text hpT;
	public Text armorT;
	public Text damageT;
	public Text rofT;
	public Text penetrationT;
	public Text cashText;

	public WatchVideo watchVideo;
	public TPUnlockTank unlockTank;

	public GameObject premiumButton;

	/// <summary>
	/// adTime starts above step, so the first Update after init checks for an ad at once; the check
	/// then repeats every 2 seconds until an ad is ready.
	/// </summary>
	bool isUpdateAd;
	float step = 2;
	float adTime = 10.0f;

	void Start(){
		Game.OnPremium += init;
	}
	void OnDestroy(){
		Game.OnPremium -= init;
	}

	public void init(){
		isUpdateAd = true;
		unlockTank.gameObject.SetActive (false);
		hasOldTank = false;
		premiumButton.SetActive (!Game.isPremium);
		initTanks ();
		int i = 0;
		// hasOldTank records whether the previously selected tank belongs to this list.
		foreach (var item in Game.CurrentTankTypeCampaign.tanks) {
			if (item.isOpen == 1) {
				i++;
			}
			if (item == tank) {
				hasOldTank = true;
			}
		}

		// Selection order: first Game.currentTank, which SelectType clears on a type change, then
		// the previously shown tank if it is in this list, then the last open tank.
		if (Game.currentTank != null) {
			selectTank (Game.currentTank.id);
		} else if(Game.CurrentTankTypeCampaign.tanks.Count > 0){
			if (hasOldTank) {
				foreach (TankWidget t in tankWidgets) {
					t.playSound = false;
					selectTank (tank.id);
				}
			} else{
				// Stops at the first closed tank: open flags 1, 1, 0, 1 select the second tank's
				// id, and a closed first tank leaves 0.
				int lastOpenId = 0;
				foreach (Tank t in Game.CurrentTankTypeCampaign.tanks) {
					if (t.isOpen == 0) {
						break;
					}
					lastOpenId = t.id;
				}
				selectTank (lastOpenId);
			}
		}

		cashText.text = Game.priceToFormat (Game.CurrentTankTypeCampaign.cash);

		var newestTank = Game.CurrentTankTypeCampaign.tanks [i - 1];
		// The unlock offer needs all five upgrade counters of that tank at 3 and an open count
		// other than 7; it passes on the next tank's info.
		if (newestTank != null && i != 7 && newestTank.penetration == 3 && newestTank.rof == 3 && newestTank.damage == 3 && newestTank.hp == 3 && newestTank.armor == 3) {
			unlockTank.gameObject.SetActive (true);
			unlockTank.init (Game.CurrentTankTypeCampaign.tanks [i].infoTank);
		}
	}

	/// <summary>
	/// Toggle callback; only a toggle turning on selects, using the first active toggle in the
	/// group.
	/// </summary>
	public void onCheckTank(bool state){
		if (state) {
			foreach (Toggle t in toggleGroup.ActiveToggles()) {
				selectTank(t.gameObject.GetComponent<TankWidget>().tank.id);
				break;
			}
		}
	}

	void Update () { 
		adTime += Time.deltaTime;
		if (isUpdateAd && adTime > step) {
			if (UnityAds.IsRewardReady ()) {
				watchVideo.gameObject.SetActive (true);
				watchVideo.init();
				isUpdateAd = false;
			}
			adTime = 0.0f;
		}
	}

	public void selectTank(int id){
		foreach (TankWidget t in tankWidgets) {
			if (t != null && t.tank.id == id) {
				t.gameObject.GetComponent<Toggle> ().isOn = true;
				tankContainer.setTank (t.tank);
				tank = t.tank;
				Game.currentTank = tank;
				tpButtons.init (tank);
				tankNameT.text = Localization.instance.Get (tank.infoTank.name);
				tankTypeT.text = Localization.instance.Get(Game.getTankType (tank.infoTank.type));

				// HP, damage and rate of fire grow 20 percent per upgrade, truncated, so base 100
				// with 1 upgrade shows 120; armor and penetration add 10 per upgrade.
				hpT.text = ((int)(tank.infoTank.hp * (1 + tank.hp * 0.2f))).ToString();
				armorT.text = (tank.infoTank.armor + tank.armor * 10).ToString();
				damageT.text = ((int)(tank.infoTank.damage * (1 + tank.damage * 0.2f))).ToString ();
				rofT.text = ((int)(tank.infoTank.rof * (1 + tank.rof * 0.2f))).ToString();
				penetrationT.text = (tank.infoTank.penetration + tank.penetration * 10).ToString();
				break;
			}
		}
	}

	void initTanks(){
		int i = 0;
		foreach (Tank t in Game.CurrentTankTypeCampaign.tanks) {
			// Widget i shows tank i, so there must be at least as many widgets as tanks.
			tankWidgets [i].init (t);
			i++;
		}
	}

	public void onBack(){
		ClickSound.play ();
		GameObject.Find ("Canvas").GetComponent<StateController> ().onSelectLevel ();
	}

	public void onPremium(){
		ClickSound.play ();
		Game.instance.showPremiumDialog ();
	}

	public void onLeaderboard(){
		GPGS.showLeaderboard ();
	}

	public void onAchievements(){
		GPGS.showAchievements ();
	}

	public void onBattle(){
		// Set before loading the battle scene; DialogPause.onRestart clears it.
		BattleController.isStartDialog = true;
		ClickSound.play ();
		Game.instance.loadingScreen ();
		SceneManager.LoadScene ("Level");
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
