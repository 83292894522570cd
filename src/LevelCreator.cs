/*
 * Builds a level in a Unity scene by chaining map piece prefabs end to end and placing enemy and
 * player tanks on them. init reads the current campaign, tank class and level number from Game and
 * gets a MapLevel from getMapLevel, which holds a list of fragment prefab ids and a list of enemy
 * tank ids. It then instantiates a start piece, one piece per fragment id and a finish piece
 * through addMap, which snaps each new piece onto the "EndPoint" child of the piece before it.
 * Enemies go on "TankPoint" children gathered from the fragments, and the player goes at the start
 * piece's "TankRespPoint". addTank loads each tank prefab from Resources by a path built from its
 * campaign, class and name.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelCreator : MonoBehaviour
{

	/// <summary>
	/// Instantiated first and placed at the world origin; it needs a direct child "TankRespPoint"
	/// for the player spawn and startPoint, and a direct child "EndPoint" where the first fragment
	/// is attached.
	/// </summary>
	public GameObject MapStartPrefab;
	/// <summary>
	/// Instantiated last; it needs a direct child "END_LEVEL_POINT", whose world position becomes
	/// endPoint.
	/// </summary>
	public GameObject MapFinishPrefab;
	/// <summary>
	/// Indexed by fragment id minus one, so id 1 uses element 0 and GERMANY id 43 uses element 42;
	/// an id of 0 or above the array length throws IndexOutOfRangeException in init.
	/// </summary>
	public GameObject[] MapPrefabs;
	/// <summary>
	/// init overwrites this with the spawned player tank, which is null if the player's prefab path
	/// did not load.
	/// </summary>
	public GameObject playerTank;
	private MapLevel mapLevel;

	/// <summary>
	/// Pieces in the order they were spawned: index 0 is the start piece and, after init, the last
	/// index is the finish piece. addMap reads the last entry to place the next piece, so pieces
	/// must be added one at a time in order.
	/// </summary>
	private List<GameObject> maps = new List<GameObject>();
	/// <summary>
	/// Spawned enemies in tankIds order; init only appends, so a second call to init adds to the
	/// tanks already here.
	/// </summary>
	public List<GameObject> enemyTanks = new List<GameObject>();
	/// <summary>
	/// World positions copied from the start piece's "TankRespPoint" and the finish piece's
	/// "END_LEVEL_POINT" once init has built the maps.
	/// </summary>
	public Vector3 startPoint, endPoint;


	/// <summary>
	/// Empty; nothing is built until init is called.
	/// </summary>
	void Start ()
	{
		
	}
	
	void Update ()
	{
	}

	/// <summary>
	/// Expects Game.CurrentCampaign, Game.CurrentTankTypeCampaign, Game.currentLevel and
	/// Game.currentTank to be set before the call. The order of steps matters: all pieces must
	/// exist before the tank points are used, and the finish piece must be last in maps before
	/// endPoint is read.
	/// </summary>
	public void init()
	{
		// If the campaign, class and level match no case in the table, both arrays come back null
		// and the foreach over fragments below throws NullReferenceException.
		mapLevel = getMapLevel (Game.CurrentCampaign.campaignType, Game.CurrentTankTypeCampaign.type, Game.currentLevel);
		// Only fragment pieces add to this list, never the start or finish piece, and points keep
		// fragment order and then child order.
		List<Transform> tankPoints = new List<Transform> ();

		//start
		maps.Add(addMap(MapStartPrefab));
		//map add
		foreach (int prefabId in mapLevel.fragments)
		{
			// addMap runs before this piece is added to maps, so it attaches to the previous
			// piece, which is the start piece for the first fragment.
			GameObject map = addMap(MapPrefabs[prefabId - 1]);
			// Unity's bool conversion is false for a null or destroyed object; such a map is
			// neither scanned nor added to maps.
			if (map)
			{
				// Enumerating a Transform yields only its direct children, so a "TankPoint" nested
				// deeper in the prefab is not found.
				foreach (Transform child in map.transform)
				{
					if (child.name == "TankPoint")
					{
						tankPoints.Add(child);
					}
				}
				// Adding after the scan makes this piece the last entry, so the next addMap call
				// attaches at its "EndPoint".
				maps.Add(map);
			}
		}

		//end
		maps.Add(addMap(MapFinishPrefab));

		//tanks
		int i = 0;
		// Pairs the i-th tank id with the i-th collected point. Ids beyond the number of points
		// are dropped, and points beyond the number of ids stay empty; for example, GERMANY TANK
		// level 13 lists six ids, so with four points only the first four enemies spawn.
		foreach (int tankId in mapLevel.tankIds) {
			if (tankPoints.Count > i) {
				InfoTank info = Game.instance.getInfoTank (tankId);
				// The enemy takes the world position of its point and, from addTank, zero
				// rotation.
				GameObject enemyTank = addTank (info, tankPoints [i].position);
				// The EnemyTank component is added at runtime, and its fields are set right after
				// it is added.
				EnemyTank enemyScript = enemyTank.AddComponent<EnemyTank> ();
				// The value passed to BattleTank depends on the player's tank class, not the
				// enemy's. It is 0.88 when the player drives an SPG and 0.5 otherwise.
				enemyScript.battleTank = new BattleTank (info, Game.currentTank.infoTank.type == (int)TANK_TYPE.SPG ? 0.88f : 0.5f);
				enemyScript.yRot = 180f;
				enemyTanks.Add (enemyTank);
				// i rises by one with each spawned enemy, so it always names the next unused
				// point.
				i++;
			} else {
				// The first id without a free point ends the loop; later ids are never looked at.
				break;
			}
		}

		// FindChild searches only direct children by name; if "TankRespPoint" is missing it
		// returns null and reading position throws.
		startPoint = maps [0].transform.FindChild ("TankRespPoint").position;
		// After the finish piece has been added, the last entry in maps is always that piece.
		endPoint = maps [maps.Count - 1].transform.FindChild ("END_LEVEL_POINT").position;

		// The player spawns at the same position stored in startPoint, after all enemies are
		// placed.
		playerTank = addTank (Game.currentTank.infoTank, maps [0].transform.FindChild ("TankRespPoint").position);
	}

	/// <summary>
	/// Loads the prefab for the given tank, spawns it at a world position, and returns it; returns
	/// null if no prefab exists at the built path.
	/// </summary>
	private GameObject addTank(InfoTank tank, Vector3 position)
	{
		GameObject tankObject = null;
		// The resource path has the form Tanks/<campaign name>/<class folder>/<name>/<name>. For
		// example, an AT-SPG named "X" loads Tanks/<camp>/AT-SPG/X/X.
		string path = "Tanks/" + Game.getCampName (tank.campaign) + "/";
		// A type outside TANK_TYPE adds no class folder, giving Tanks/<camp>/<name>/<name>.
		switch (tank.type) {
		case (int)TANK_TYPE.TANK:
			path += "TANK/";
			break;
		case (int)TANK_TYPE.AT_SPG:
			path += "AT-SPG/";
			break;
		case (int)TANK_TYPE.SPG:
			path += "SPG/";
			break;
		}
		// The name is used twice, once as a folder and once as the asset name inside it.
		path += tank.name + "/" + tank.name;
		// Resources.Load looks only in assets under a Resources folder and returns null when
		// nothing matches the path.
		GameObject tankPrefab = Resources.Load<GameObject> (path);
		
		if (tankPrefab != null)
		{
			// This sets the rotation of the object this component is attached to, not the tank's;
			// the tank's own rotation is set below.
			transform.localRotation = Quaternion.Euler(Vector3.zero);

			// Instantiated with no parent, so the tank sits at the scene root and its local
			// rotation equals its world rotation.
			tankObject = GameObject.Instantiate (tankPrefab);
			// Instantiate names the copy with a "(Clone)" suffix; restoring the prefab name keeps
			// later name checks consistent.
			tankObject.name = tankPrefab.name;
			// Unity throws if the tag "Tank" is not defined in the project's tag list.
			tankObject.tag = "Tank";
			tankObject.transform.position = position;
			tankObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		}

		return tankObject;
	}

	/// <summary>
	/// Spawns a piece at scale 5 and places its pivot on the previous piece's "EndPoint". That
	/// point is read in world space after the previous piece was scaled, so an EndPoint at local
	/// (0,0,10) on an unrotated piece at the origin gives world (0,0,50).
	/// </summary>
	private GameObject addMap(GameObject prefab)
	{
		// Passing a null prefab makes Instantiate throw, so every prefab field used by init must
		// be assigned.
		GameObject map = GameObject.Instantiate(prefab);
		map.name = prefab.name;
		map.transform.localScale = new Vector3 (5f, 5f, 5f);
		// An empty list means this is the first piece of a fresh component, which init always
		// makes the start piece.
		if (maps.Count == 0) {
			map.transform.position = Vector3.zero;
		} else {
			// The previous piece needs a direct child named "EndPoint"; otherwise FindChild
			// returns null and reading position throws.
			map.transform.position = maps [maps.Count - 1].transform.FindChild ("EndPoint").position;
		}
		return map;
	}





	/// <summary>
	/// Looks up a hard-coded table keyed by campaign, then tank class, then level 1 to 15, and
	/// returns fragment prefab ids and enemy tank ids. Any key with no case leaves both arrays
	/// null, and a MapLevel holding nulls is still returned.
	/// </summary>
	public MapLevel getMapLevel(CAMPAIGN camp, TANK_TYPE type, int level)
	{
		int[] fragments = null;
		int[] tankIds = null;
		// Fragment ids fall in separate ranges per campaign: 1 to 14 for USSR, 22 to 35 for USA
		// and 43 to 56 for GERMANY. Every tank id in the table is between 1 and 4.
		switch (camp)
		{
		case CAMPAIGN.GERMANY:
			// For GERMANY, the TANK and AT_SPG lists are the same level by level, but they are
			// separate literals, so editing one does not change the other.
			switch (type)
			{
			case TANK_TYPE.TANK:
				switch (level)
				{
				case 1:
					fragments = new int[]{43, 43, 43, 50};
					tankIds = new int[]{1};
					break;
				case 2:
					fragments = new int[]{43, 43, 43, 50, 50, 43, 43, 50};
					tankIds = new int[]{1, 2};
					break;
				case 3:
					fragments = new int[]{44, 44, 51, 44, 51, 51};
					tankIds = new int[]{1, 3, 3};
					break;
				case 4:
					fragments = new int[]{44, 51, 44, 44, 51, 51, 44};
					tankIds = new int[]{2, 4, 3, 4};
					break;
				case 5:
					fragments = new int[]{45, 45, 52, 45, 52, 52};
					tankIds = new int[]{3, 2, 4};
					break;
				case 6:
					fragments = new int[]{45, 45, 52, 52, 45, 45, 52};
					tankIds = new int[]{3, 3, 1, 4};
					break;
				case 7:
					fragments = new int[]{45, 46, 53, 53, 46, 46, 53};
					tankIds = new int[]{3, 1, 3, 4};
					break;
				case 8:
					fragments = new int[]{45, 46, 53, 53, 46, 53, 53, 46};
					tankIds = new int[]{1, 2};
					break;
				case 9:
					fragments = new int[]{47, 54, 53, 46, 47, 54, 47};
					tankIds = new int[]{3, 2, 4, 3};
					break;
				case 10:
					fragments = new int[]{47, 54, 54, 47, 47, 54, 47};
					tankIds = new int[]{1, 4, 4, 4};
					break;
				case 11:
					fragments = new int[]{48, 48, 55, 55, 48, 55};
					tankIds = new int[]{2, 4, 3};
					break;
				case 12:
					fragments = new int[]{48, 55, 55, 48, 55, 48, 55};
					tankIds = new int[]{3, 4, 1, 4};
					break;
				case 13:
					fragments = new int[]{49, 56, 55, 49, 56, 48};
					tankIds = new int[]{3, 3, 3, 4, 3, 4};
					break;
				case 14:
					fragments = new int[]{48, 56, 55, 49, 56, 56, 49};
					tankIds = new int[]{4, 4, 2, 4};
					break;
				case 15:
					fragments = new int[]{49, 55, 56, 48, 56, 55, 48, 49};
					tankIds = new int[]{2, 2};
					break;
				}
				break;
			case TANK_TYPE.AT_SPG:
				switch (level)
				{
				case 1:
					fragments = new int[]{43, 43, 43, 50};
					tankIds = new int[]{1};
					break;
				case 2:
					fragments = new int[]{43, 43, 43, 50, 50, 43, 43, 50};
					tankIds = new int[]{1, 2};
					break;
				case 3:
					fragments = new int[]{44, 44, 51, 44, 51, 51};
					tankIds = new int[]{1, 3, 3};
					break;
				case 4:
					fragments = new int[]{44, 51, 44, 44, 51, 51, 44};
					tankIds = new int[]{2, 4, 3, 4};
					break;
				case 5:
					fragments = new int[]{45, 45, 52, 45, 52, 52};
					tankIds = new int[]{3, 2, 4};
					break;
				case 6:
					fragments = new int[]{45, 45, 52, 52, 45, 45, 52};
					tankIds = new int[]{3, 3, 1, 4};
					break;
				case 7:
					fragments = new int[]{45, 46, 53, 53, 46, 46, 53};
					tankIds = new int[]{3, 1, 3, 4};
					break;
				case 8:
					fragments = new int[]{45, 46, 53, 53, 46, 53, 53, 46};
					tankIds = new int[]{1, 2};
					break;
				case 9:
					fragments = new int[]{47, 54, 53, 46, 47, 54, 47};
					tankIds = new int[]{3, 2, 4, 3};
					break;
				case 10:
					fragments = new int[]{47, 54, 54, 47, 47, 54, 47};
					tankIds = new int[]{1, 4, 4, 4};
					break;
				case 11:
					fragments = new int[]{48, 48, 55, 55, 48, 55};
					tankIds = new int[]{2, 4, 3};
					break;
				case 12:
					fragments = new int[]{48, 55, 55, 48, 55, 48, 55};
					tankIds = new int[]{3, 4, 1, 4};
					break;
				case 13:
					fragments = new int[]{49, 56, 55, 49, 56, 48};
					tankIds = new int[]{3, 3, 3, 4, 3, 4};
					break;
				case 14:
					fragments = new int[]{48, 56, 55, 49, 56, 56, 49};
					tankIds = new int[]{4, 4, 2, 4};
					break;
				case 15:
					fragments = new int[]{49, 55, 56, 48, 56, 55, 48, 49};
					tankIds = new int[]{2, 2};
					break;
				}
				break;
			// SPG levels usually list fewer fragments and enemies than TANK levels; for example,
			// level 3 gives fragments {44,44,51,51} and tankIds {2}, so init builds six pieces and
			// spawns at most one enemy.
			case TANK_TYPE.SPG:
				switch (level)
				{
				case 1:
					fragments = new int[]{43, 50, 50};
					tankIds = new int[]{3, 4, 4};
					break;
				case 2:
					fragments = new int[]{43, 43, 50, 43, 43, 50};
					tankIds = new int[]{3, 3, 2};
					break;
				case 3:
					fragments = new int[]{44, 44, 51, 51};
					tankIds = new int[]{2};
					break;
				case 4:
					fragments = new int[]{51, 44, 51, 51, 44};
					tankIds = new int[]{4, 2};
					break;
				case 5:
					fragments = new int[]{45, 52, 52, 52};
					tankIds = new int[]{1};
					break;
				case 6:
					fragments = new int[]{45, 52, 45, 45, 52};
					tankIds = new int[]{3, 2};
					break;
				case 7:
					fragments = new int[]{53, 46, 53, 46, 53};
					tankIds = new int[]{1, 4};
					break;
				case 8:
					fragments = new int[]{46, 53, 53, 46, 53, 46};
					tankIds = new int[]{4, 4, 2};
					break;
				case 9:
					fragments = new int[]{46, 54, 47, 54, 47};
					tankIds = new int[]{3, 2};
					break;
				case 10:
					fragments = new int[]{47, 54, 47, 54, 47};
					tankIds = new int[]{1, 3};
					break;
				case 11:
					fragments = new int[]{55, 48, 48, 55};
					tankIds = new int[]{2};
					break;
				case 12:
					fragments = new int[]{55, 48, 55, 48, 55};
					tankIds = new int[]{2, 4};
					break;
				case 13:
					fragments = new int[]{49, 49, 56, 48};
					tankIds = new int[]{1};
					break;
				case 14:
					fragments = new int[]{49, 56, 56, 56, 49};
					tankIds = new int[]{4, 1};
					break;
				case 15:
					fragments = new int[]{48, 56, 55, 49, 49, 49};
					tankIds = new int[]{3, 2, 4};
					break;
				}
				break;
			}
			break;


		case CAMPAIGN.USA:
			switch (type)
			{
			case TANK_TYPE.TANK:
				// For USA, TANK and AT_SPG mostly match, but level 10 differs in both fragments
				// and tank ids.
				switch (level)
				{
				case 1:
					fragments = new int[]{22, 29, 29, 22};
					tankIds = new int[]{2};
					break;
				case 2:
					fragments = new int[]{22, 29, 22, 22, 22, 29, 29, 22};
					tankIds = new int[]{2, 1};
					break;
				case 3:
					fragments = new int[]{23, 30, 30, 30, 23, 23};
					tankIds = new int[]{4, 1, 3};
					break;
				case 4:
					fragments = new int[]{23, 23, 23, 30, 30, 23, 23};
					tankIds = new int[]{2, 4, 3, 4};
					break;
				case 5:
					fragments = new int[]{24, 31, 31, 24, 24, 24};
					tankIds = new int[]{3, 1, 4};
					break;
				case 6:
					fragments = new int[]{24, 24, 24, 31, 31, 31, 24};
					tankIds = new int[]{3, 4, 2, 4};
					break;
				case 7:
					fragments = new int[]{24, 25, 32, 32, 32, 25, 32};
					tankIds = new int[]{3, 3, 4, 4};
					break;
				case 8:
					fragments = new int[]{24, 25, 32, 32, 24, 32, 32, 24};
					tankIds = new int[]{1, 1};
					break;
				case 9:
					fragments = new int[]{26, 33, 32, 25, 26, 33, 26};
					tankIds = new int[]{3, 2, 4, 3};
					break;
				case 10:
					fragments = new int[]{26, 33, 33, 25, 26, 33, 26};
					tankIds = new int[]{1, 4, 3, 4};
					break;
				case 11:
					fragments = new int[]{27, 27, 34, 34, 27, 34};
					tankIds = new int[]{2, 4, 3};
					break;
				case 12:
					fragments = new int[]{27, 34, 34, 27, 34, 27, 34};
					tankIds = new int[]{3, 4, 1, 4};
					break;
				case 13:
					fragments = new int[]{28, 35, 34, 28, 35, 27};
					tankIds = new int[]{3, 3, 3, 4, 3, 4};
					break;
				case 14:
					fragments = new int[]{27, 35, 34, 28, 35, 35, 28};
					tankIds = new int[]{4, 4, 2, 4};
					break;
				case 15:
					fragments = new int[]{28, 34, 35, 27, 35, 34, 27, 28};
					tankIds = new int[]{2, 2};
					break;
				}
				break;
			case TANK_TYPE.AT_SPG:
				switch (level)
				{
				case 1:
					fragments = new int[]{22, 29, 29, 22};
					tankIds = new int[]{2};
					break;
				case 2:
					fragments = new int[]{22, 29, 22, 22, 22, 29, 29, 22};
					tankIds = new int[]{2, 1};
					break;
				case 3:
					fragments = new int[]{23, 30, 30, 30, 23, 23};
					tankIds = new int[]{4, 1, 3};
					break;
				case 4:
					fragments = new int[]{23, 23, 23, 30, 30, 23, 23};
					tankIds = new int[]{2, 4, 3, 4};
					break;
				case 5:
					fragments = new int[]{24, 31, 31, 24, 24, 24};
					tankIds = new int[]{3, 1, 4};
					break;
				case 6:
					fragments = new int[]{24, 24, 24, 31, 31, 31, 24};
					tankIds = new int[]{3, 4, 2, 4};
					break;
				case 7:
					fragments = new int[]{24, 25, 32, 32, 32, 25, 32};
					tankIds = new int[]{3, 3, 4, 4};
					break;
				case 8:
					fragments = new int[]{24, 25, 32, 32, 24, 32, 32, 24};
					tankIds = new int[]{1, 1};
					break;
				case 9:
					fragments = new int[]{26, 33, 32, 25, 26, 33, 26};
					tankIds = new int[]{3, 2, 4, 3};
					break;
				case 10:
					fragments = new int[]{26, 33, 33, 26, 26, 33, 26};
					tankIds = new int[]{1, 4, 4, 4};
					break;
				case 11:
					fragments = new int[]{27, 27, 34, 34, 27, 34};
					tankIds = new int[]{2, 4, 3};
					break;
				case 12:
					fragments = new int[]{27, 34, 34, 27, 34, 27, 34};
					tankIds = new int[]{3, 4, 1, 4};
					break;
				case 13:
					fragments = new int[]{28, 35, 34, 28, 35, 27};
					tankIds = new int[]{3, 3, 3, 4, 3, 4};
					break;
				case 14:
					fragments = new int[]{27, 35, 34, 28, 35, 35, 28};
					tankIds = new int[]{4, 4, 2, 4};
					break;
				case 15:
					fragments = new int[]{28, 34, 35, 27, 35, 34, 27, 28};
					tankIds = new int[]{2, 2};
					break;
				}
				break;
			case TANK_TYPE.SPG:
				switch (level)
				{
				case 1:
					fragments = new int[]{22, 29, 29};
					tankIds = new int[]{3, 4, 4};
					break;
				case 2:
					fragments = new int[]{22, 29, 29, 22, 22, 29};
					tankIds = new int[]{1, 3, 3};
					break;
				case 3:
					fragments = new int[]{23, 23, 30, 30};
					tankIds = new int[]{2};
					break;
				case 4:
					fragments = new int[]{23, 30, 23, 30, 23};
					tankIds = new int[]{2, 4};
					break;
				case 5:
					fragments = new int[]{24, 24, 31, 31};
					tankIds = new int[]{1};
					break;
				case 6:
					fragments = new int[]{31, 31, 24, 24, 31};
					tankIds = new int[]{3, 2};
					break;
				case 7:
					fragments = new int[]{32, 25, 32, 25, 32};
					tankIds = new int[]{1, 4};
					break;
				case 8:
					fragments = new int[]{24, 32, 32, 24, 32, 24};
					tankIds = new int[]{4, 4, 2};
					break;
				case 9:
					fragments = new int[]{26, 33, 26, 33, 26};
					tankIds = new int[]{3, 1};
					break;
				case 10:
					fragments = new int[]{33, 26, 33, 26, 33};
					tankIds = new int[]{3, 1};
					break;
				case 11:
					fragments = new int[]{27, 34, 27, 34};
					tankIds = new int[]{2};
					break;
				case 12:
					fragments = new int[]{34, 27, 34, 27, 34};
					tankIds = new int[]{1, 4};
					break;
				case 13:
					fragments = new int[]{28, 35, 34, 28};
					tankIds = new int[]{1};
					break;
				case 14:
					fragments = new int[]{27, 35, 34, 28, 35};
					tankIds = new int[]{2, 3};
					break;
				case 15:
					fragments = new int[]{28, 34, 35, 27, 35, 34};
					tankIds = new int[]{4, 2, 4};
					break;
				}
				break;
			}
			break;


		case CAMPAIGN.USSR:
				// For USSR, the TANK and AT_SPG lists match level by level, as they do for
				// GERMANY.
				switch (type)
				{
				case TANK_TYPE.TANK:
					switch (level)
					{
					case 1:
						fragments = new int[]{1, 8, 1, 8};
						tankIds = new int[]{1};
						break;
					case 2:
						fragments = new int[]{1, 1, 1, 8, 8, 1, 1, 8};
						tankIds = new int[]{1, 2};
						break;
					case 3:
						fragments = new int[]{2, 2, 9, 2, 9, 9};
						tankIds = new int[]{1, 3, 3};
						break;
					case 4:
						fragments = new int[]{2, 9, 2, 2, 9, 9, 2};
						tankIds = new int[]{2, 4, 3, 4};
						break;
					case 5:
						fragments = new int[]{3, 3, 10, 3, 10, 10};
						tankIds = new int[]{3, 2, 4};
						break;
					case 6:
						fragments = new int[]{3, 3, 10, 10, 3, 3, 10};
						tankIds = new int[]{3, 3, 1, 4};
						break;
					case 7:
						fragments = new int[]{3, 4, 11, 11, 4, 4, 11};
						tankIds = new int[]{3, 1, 3, 4};
						break;
					case 8:
						fragments = new int[]{3, 4, 11, 12, 3, 12, 11, 4};
						tankIds = new int[]{1, 2};
						break;
					case 9:
						fragments = new int[]{5, 12, 11, 4, 5, 12, 5};
						tankIds = new int[]{3, 2, 4, 3};
						break;
					case 10:
						fragments = new int[]{5, 12, 12, 5, 5, 12, 5};
						tankIds = new int[]{1, 4, 4, 4};
						break;
					case 11:
						fragments = new int[]{6, 6, 13, 13, 6, 13};
						tankIds = new int[]{2, 4, 3};
						break;
					case 12:
						fragments = new int[]{6, 13, 13, 6, 13, 6, 13};
						tankIds = new int[]{3, 4, 1, 4};
						break;
					case 13:
						fragments = new int[]{7, 14, 13, 7, 14, 6};
						tankIds = new int[]{3, 3, 3, 4, 3, 4};
						break;
					case 14:
						fragments = new int[]{7, 14, 14, 7, 14, 14, 7};
						tankIds = new int[]{4, 4, 2, 4};
						break;
					case 15:
						fragments = new int[]{7, 13, 14, 6, 14, 13, 6, 7};
						tankIds = new int[]{2, 2};
						break;
					}
					break;
				case TANK_TYPE.AT_SPG:
					switch (level)
					{
					case 1:
						fragments = new int[]{1, 8, 1, 8};
						tankIds = new int[]{1};
						break;
					case 2:
						fragments = new int[]{1, 1, 1, 8, 8, 1, 1, 8};
						tankIds = new int[]{1, 2};
						break;
					case 3:
						fragments = new int[]{2, 2, 9, 2, 9, 9};
						tankIds = new int[]{1, 3, 3};
						break;
					case 4:
						fragments = new int[]{2, 9, 2, 2, 9, 9, 2};
						tankIds = new int[]{2, 4, 3, 4};
						break;
					case 5:
						fragments = new int[]{3, 3, 10, 3, 10, 10};
						tankIds = new int[]{3, 2, 4};
						break;
					case 6:
						fragments = new int[]{3, 3, 10, 10, 3, 3, 10};
						tankIds = new int[]{3, 3, 1, 4};
						break;
					case 7:
						fragments = new int[]{3, 4, 11, 11, 4, 4, 11};
						tankIds = new int[]{3, 1, 3, 4};
						break;
					case 8:
						fragments = new int[]{3, 4, 11, 12, 3, 12, 11, 4};
						tankIds = new int[]{1, 2};
						break;
					case 9:
						fragments = new int[]{5, 12, 11, 4, 5, 12, 5};
						tankIds = new int[]{3, 2, 4, 3};
						break;
					case 10:
						fragments = new int[]{5, 12, 12, 5, 5, 12, 5};
						tankIds = new int[]{1, 4, 4, 4};
						break;
					case 11:
						fragments = new int[]{6, 6, 13, 13, 6, 13};
						tankIds = new int[]{2, 4, 3};
						break;
					case 12:
						fragments = new int[]{6, 13, 13, 6, 13, 6, 13};
						tankIds = new int[]{3, 4, 1, 4};
						break;
					case 13:
						fragments = new int[]{7, 14, 13, 7, 14, 6};
						tankIds = new int[]{3, 3, 3, 4, 3, 4};
						break;
					case 14:
						fragments = new int[]{7, 14, 14, 7, 14, 14, 7};
						tankIds = new int[]{4, 4, 2, 4};
						break;
					case 15:
						fragments = new int[]{7, 13, 14, 6, 14, 13, 6, 7};
						tankIds = new int[]{2, 2};
						break;
					}
					break;
				case TANK_TYPE.SPG:
					// USSR SPG level 13 lists four enemies on four fragments; whether all four
					// spawn depends on how many "TankPoint" children those prefabs have.
					switch (level)
					{
					case 1:
						fragments = new int[]{1, 8, 1};
						tankIds = new int[]{3, 4, 4};
						break;
					case 2:
						fragments = new int[]{1, 1, 1, 8, 8, 1};
						tankIds = new int[]{1, 3, 3};
						break;
					case 3:
						fragments = new int[]{9, 9, 9, 9};
						tankIds = new int[]{2};
						break;
					case 4:
						fragments = new int[]{9, 9, 2, 9, 2};
						tankIds = new int[]{4, 2};
						break;
					case 5:
						fragments = new int[]{10, 10, 10, 10};
						tankIds = new int[]{1};
						break;
					case 6:
						fragments = new int[]{3, 3, 10, 3, 10};
						tankIds = new int[]{3, 2};
						break;
					case 7:
						fragments = new int[]{4, 4, 11, 4, 11};
						tankIds = new int[]{1, 4};
						break;
					case 8:
						fragments = new int[]{3, 12, 11, 4, 11, 4};
						tankIds = new int[]{4, 4, 2};
						break;
					case 9:
						fragments = new int[]{5, 12, 5, 12, 5};
						tankIds = new int[]{3, 1};
						break;
					case 10:
						fragments = new int[]{5, 12, 5, 12, 5};
						tankIds = new int[]{3, 2};
						break;
					case 11:
						fragments = new int[]{6, 13, 6, 13};
						tankIds = new int[]{2};
						break;
					case 12:
						fragments = new int[]{13, 6, 13, 6, 13};
						tankIds = new int[]{1, 4};
						break;
					case 13:
						fragments = new int[]{14, 6, 14, 6};
						tankIds = new int[]{3, 4, 3, 4};
						break;
					case 14:
						fragments = new int[]{14, 14, 7, 14, 7};
						tankIds = new int[]{2, 3};
						break;
					case 15:
						fragments = new int[]{14, 6, 14, 13, 7, 7};
						tankIds = new int[]{4, 2, 3};
						break;
					}
					break;
			}
			break;
		}

		// No array is copied or checked here, so null or empty arrays are passed straight to init.
		return new MapLevel (fragments, tankIds);
	}
}

/// <summary>
/// Holds one level's data: the fragment prefab ids in placement order and the enemy tank ids in
/// spawn order.
/// </summary>
public class MapLevel
{
	public int[] fragments;
	public int[] tankIds;

	/// <summary>
	/// Stores references to the given arrays, so later changes made through the caller's arrays
	/// show up here.
	/// </summary>
	public MapLevel(int[] fragments, int[] tankIds)
	{
		this.fragments = fragments;
		this.tankIds = tankIds;
	}
}
