using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Upgrade buttons of the chosen tank, in GRADE_TYPE order; a stat at grade 3 can't be upgraded.
/// </summary>
public class TPButtons : MonoBehaviour {
	public Button[] buttons;

	Tank tank;

	public void init (Tank tank) {
		this.tank = tank;
		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].enabled = tank.getGrade ((GRADE_TYPE)i) < 3;
		}
	}

	public void onUpgrade (int gradeType) {
		ClickSound.play ();
		Game.instance.openDialog ("DialogUpgrade").GetComponent<DialogUpgrade> ().init (tank, (GRADE_TYPE)gradeType);
	}
}
