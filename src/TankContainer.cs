using UnityEngine;

/// <summary>
/// Hangar stand showing the model of the chosen tank as its only child.
/// </summary>
public class TankContainer : MonoBehaviour {

	public void setTank (Tank tank) {
		foreach (Transform child in transform) {
			Destroy (child.gameObject);
		}
		InfoTank info = tank.infoTank;
		// The same path LevelCreator loads: Tanks/<campaign name>/<class folder>/<name>/<name>.
		GameObject go = Instantiate (Resources.Load<GameObject> ("Tanks/" + Game.getCampName (info.campaign) + "/" + Game.getTankType (info.type) + "/" + info.name + "/" + info.name));
		go.transform.parent = transform;
	}
}
