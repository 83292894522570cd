using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offer of the next tank of the class for its cost.
/// </summary>
public class TPUnlockTank : MonoBehaviour {
	public Text nameT, costT;

	InfoTank infoTank;

	public void init (InfoTank infoTank) {
		this.infoTank = infoTank;
		nameT.text = Localization.instance.Get (infoTank.name);
		costT.text = Game.priceToFormat (infoTank.cost);
	}

	public void onUnlock () {
		ClickSound.play ();
		// When cash is short nothing happens.
		if (infoTank.cost <= Game.CurrentTankTypeCampaign.cash) {
			Game.CurrentTankTypeCampaign.cash -= infoTank.cost;
			Game.CurrentTankTypeCampaign.tanks.Find (t => t.id == infoTank.id).isOpen = 1;
			Game.instance.saveGame ();
			GameObject.Find ("SelectTank").GetComponent<SelectTank> ().init ();
		}
	}
}
