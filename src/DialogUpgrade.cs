/*
 * Confirms one upgrade step for one stat of a tank. init shows the part, its icon, the current
 * grade as checkmarks, the stat value after the next grade and its price. onUpgrade charges the
 * campaign cash, bumps the tank's counter, saves and refreshes the SelectTank screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogUpgrade : MonoBehaviour {
	public Text gradeName;
	public Text text;
	public Image iconImage;

	public Sprite checkOff, checkOn;
	public Sprite[] icons;

	public Image[] checks;

	/// <summary>
	/// Price of the next grade; init sets it and onUpgrade charges it.
	/// </summary>
	int price;

	public Text priceText;

	GRADE_TYPE gradeType;
	Tank tank;

	public void init(Tank tank, GRADE_TYPE gt){
		this.tank = tank;
		gradeType = gt;
		int i = 0;
		// The first getGrade checks are on: grade 2 with three checks shows on, on, off.
		foreach (Image im in checks) {
			if (i < tank.getGrade (gradeType)) {
				im.sprite = checkOn;
			} else {
				im.sprite = checkOff;
			}
			i++;
		}
		string partName = string.Empty;
		string statName = string.Empty;
		int val = 0;
		switch (gradeType) {
		case GRADE_TYPE.PENETRATION:
			partName = Localization.instance.Get ("SHELL");
			statName = Localization.instance.Get ("penetrationy");
			iconImage.sprite = icons [0];
			val = tank.infoTank.penetration;
			break;
		case GRADE_TYPE.ROF:
			partName = Localization.instance.Get ("GUN RAMMER");
			statName = Localization.instance.Get ("rofy");
			iconImage.sprite = icons [1];
			val = tank.infoTank.rof;
			break;
		case GRADE_TYPE.DAMAGE:
			partName = Localization.instance.Get ("GUN");
			statName = Localization.instance.Get ("damagey");
			iconImage.sprite = icons [2];
			val = tank.infoTank.damage;
			break;
		case GRADE_TYPE.HP:
			partName = Localization.instance.Get ("TURRET");
			statName = Localization.instance.Get ("hp");
			iconImage.sprite = icons [3];
			val = tank.infoTank.hp;
			break;
		case GRADE_TYPE.ARMOR:
			partName = Localization.instance.Get ("HULL");
			statName = Localization.instance.Get ("armory");
			iconImage.sprite = icons [4];
			val = tank.infoTank.armor;
			break;
		}

		iconImage.SetNativeSize ();

		gradeName.text = partName;

		// Priced by tank level and the grade being bought, which is one above the current grade.
		price = Game.getUpgradePrice (tank.infoTank.level, tank.getGrade (gradeType) + 1);

		string upgradeText = Localization.instance.Get ("increaseText");

		// Armor and penetration preview +10 per grade, the others +20 percent. Base 100 at grade 0
		// previews 110 or 120 respectively, matching SelectTank.selectTank's stat formulas.
		if (gradeType == GRADE_TYPE.ARMOR || gradeType == GRADE_TYPE.PENETRATION) {
			text.text = upgradeText.Replace ("%1", statName).Replace ("%2", (val + (tank.getGrade (gradeType) + 1) * 10).ToString ());
		} else {
			text.text = upgradeText.Replace ("%1", statName).Replace ("%2", ((int)(val * (1f + (tank.getGrade (gradeType) + 1) * 0.2f))).ToString());
		}

		priceText.text = Game.priceToFormat (price);
	}

	public void onUpgrade(){
		// When cash is short nothing changes and the dialog just closes.
		if (price <= Game.CurrentTankTypeCampaign.cash) {
			ClickSound.play ();
			Game.CurrentTankTypeCampaign.cash -= price;
			switch (gradeType) {
			case GRADE_TYPE.PENETRATION:
				tank.penetration++;
				break;
			case GRADE_TYPE.ROF:
				tank.rof++;
				break;
			case GRADE_TYPE.DAMAGE:
				tank.damage++;
				break;
			case GRADE_TYPE.HP:
				tank.hp++;
				break;
			case GRADE_TYPE.ARMOR:
				tank.armor++;
				break;
			}
			// The achievement hook fires when the five counters sum to exactly 15 after this step.
			int sum = tank.penetration + tank.rof + tank.damage + tank.hp + tank.armor;
			if (sum == 15) {
				GPGS.instance.onUpgrade ();
			}
			Game.instance.saveGame ();
			// Rebuilds the tank screen so the new stats, cash and any unlock offer show.
			GameObject.Find ("SelectTank").GetComponent<SelectTank> ().init ();
		}
		onCancel ();
	}

	public void onCancel(){
		ClickSound.play ();
		Destroy (this.gameObject);
	}
}
