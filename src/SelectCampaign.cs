/*
 * Campaign picker that unlocks campaigns by total stars out of 405 and routes taps. init creates
 * the second campaign at 135 stars and the third at 270, saving each time. It then unmasks the
 * button of every campaign that exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectCampaign : MonoBehaviour {
	public GameObject[] buttons;
	public Text starsText;

	public void init(){
		starsText.text = Game.stars + "/405";
		if (Game.instance.campaigns.Count == 1 && Game.stars >= 135) {
			Game.instance.createCampaign (2);
			Game.instance.saveGame ();
		}

		// This runs after the first check, so one call with 300 stars and one campaign creates
		// both.
		if (Game.instance.campaigns.Count == 2 && Game.stars >= 270) {
			Game.instance.createCampaign (3);
			Game.instance.saveGame ();
		}

		foreach (var c in Game.instance.campaigns) {
			// Campaign type values start at 1, hence the minus one.
			GameObject go = buttons [(byte)c.campaignType - 1];
			go.transform.FindChild ("Mask").gameObject.SetActive (false);
		}
	}

	public void onGermany(){
		ClickSound.play ();
		Game.instance.currentCampaign = CAMPAIGN.GERMANY;
		GameObject.Find ("Canvas").GetComponent<StateController> ().onSelectType ();
	}

	public void onUSA(){
		ClickSound.play ();
		if (Game.instance.campaigns.Count > 1) {
			Game.instance.currentCampaign = CAMPAIGN.USA;
			GameObject.Find ("Canvas").GetComponent<StateController> ().onSelectType ();
		} else {
			Game.instance.showPremiumDialog ();
		}
	}

	public void onUSSR(){
		ClickSound.play ();
		if (Game.instance.campaigns.Count > 2) {
			Game.instance.currentCampaign = CAMPAIGN.USSR;
			GameObject.Find ("Canvas").GetComponent<StateController> ().onSelectType ();
		} else {
			// Without the third campaign, this builds the premium dialog itself under the Canvas
			// with unit scale and zero position and size delta.
			GameObject go = Instantiate (Resources.Load<GameObject> ("Prefabs/Dialogs/DialogPremium"));
			go.name = "DialogPremium";
			go.transform.parent = GameObject.Find ("Canvas").transform;
			go.transform.localScale = new Vector3 (1, 1, 1);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0, 0);
			go.GetComponent<RectTransform>().sizeDelta = new Vector2 (0, 0);
		}
	}
}
