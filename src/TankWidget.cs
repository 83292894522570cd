using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tank in the hangar list: its name and lock; a closed tank can't be chosen.
/// </summary>
public class TankWidget : MonoBehaviour {
	public Tank tank;
	public bool playSound = true;

	public Text nameT;
	public GameObject lockGO;

	void Start () {
		GetComponent<Toggle> ().onValueChanged.AddListener (onToggle);
	}

	public void init (Tank tank) {
		this.tank = tank;
		nameT.text = Localization.instance.Get (tank.infoTank.name);
		lockGO.SetActive (tank.isOpen == 0);
		GetComponent<Toggle> ().enabled = tank.isOpen == 1;
	}

	void onToggle (bool isOn) {
		if (isOn && playSound) {
			ClickSound.play ();
		}
	}
}
