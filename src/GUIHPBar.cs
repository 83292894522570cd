using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tank's health bar on the HUD; follows the given part of the tank on screen.
/// </summary>
public class GUIHPBar : MonoBehaviour {
	public Slider slider;
	public Text damageT;

	BattleTank battleTank;
	Transform target;

	public void init (BattleTank battleTank, Transform target) {
		this.battleTank = battleTank;
		this.target = target;
	}

	void Update () {
		transform.position = Camera.main.WorldToScreenPoint (target.position);
		slider.value = (float)battleTank.hp / battleTank.maxHp;
	}

	public void hitDamage (int damage) {
		damageT.text = "-" + damage;
	}
}
