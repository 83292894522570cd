/*
 * Result screen after the player's tank is destroyed. init pays the base reward plus the same
 * premium or online bonus as a victory, with no star grading or level unlock, then saves. The
 * buttons go to the hangar or replay the level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogTankCrashed : MonoBehaviour {
	public Text additionalCash, totalCash, bonusCash, bonusT;

	public void init(int cash){
		additionalCash.text = "+" + Game.priceToFormat (cash);

		int bCash = 0;
		if (Game.isPremium) {
			bCash = cash;
			bonusT.text = Localization.instance.Get ("premiumBonus");
			bonusCash.text = "+" + Game.priceToFormat (bCash);
		} else {
			bonusT.text = Localization.instance.Get ("internetAccess");
			if (Game.IsConnected ()) {
				bCash = (int)(cash * 0.5f);
				bonusCash.text = "+" + Game.priceToFormat (bCash);
			} else {
				bonusCash.text = "0";
			}
		}
		Game.CurrentTankTypeCampaign.cash += cash + bCash;
		Game.instance.addScores((cash + bCash) / 3);
		totalCash.text = Game.priceToFormat (Game.CurrentTankTypeCampaign.cash);
		Game.instance.saveGame ();
		GPGS.instance.afterBattle ();
	}

	public void onHangar(){
		ClickSound.play ();
		Game.instance.loadingScreen ();
		SceneManager.LoadScene ("Main");
		// LoadScene finishes in a later frame, so this Destroy still runs.
		Destroy (this.gameObject);
	}

	public void onRestart(){
		ClickSound.play ();
		Game.instance.loadingScreen ();
		SceneManager.LoadScene ("Level");
		Destroy (this.gameObject);
	}
}
