using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rewarded video button: a video watched to the end adds the reward to the class's cash.
/// </summary>
public class WatchVideo : MonoBehaviour {
	public Text rewardT;
	public int reward = 1000;

	public void init () {
		rewardT.text = Game.priceToFormat (reward);
	}

	public void onWatch () {
		ClickSound.play ();
		UnityAds.ShowRewardedVideo (onVideo);
	}

	void onVideo (bool finished) {
		if (finished) {
			Game.CurrentTankTypeCampaign.cash += reward;
			Game.instance.saveGame ();
			Game.instance.openDialog ("DialogReward").GetComponent<DialogReward> ().priceT.text = Game.priceToFormat (reward);
			GameObject.Find ("SelectTank").GetComponent<SelectTank> ().init ();
		} else {
			Game.instance.openDialog ("DialogOk");
		}
	}
}
