/*
 * Keeps the lasting game state in statics and in one instance that survives scene loads. Awake
 * reads the tank catalogue from the "tanks" JSON and the sound, music and quality settings from
 * PlayerPrefs. It then decrypts the progress save, rebuilding campaigns with createCampaign before
 * copying the saved values in. saveGame writes the same shape back, encrypted, into one
 * PlayerPrefs string, so saved classes and tanks line up by position with catalogue order. Static
 * helpers give star goals, prices, colours and resource path parts, and openDialog places dialog
 * prefabs under the Canvas.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;

/// <summary>
/// The kept game state: tank catalogue, settings, progress (encrypted in one PlayerPrefs string).
/// </summary>
public class Game : MonoBehaviour {
	const string SAVE = "progress";
	const string PASSWORD = "t4nk-pr0gress";

	/// <summary>
	/// Set in Awake; the static accessors below read through it.
	/// </summary>
	public static Game instance;
	public static int currentLevel;
	public static Tank currentTank;
	public static bool isSound, isMusic, isPremium;
	public static int stars, scores, killedTanks, ramKilledTanks;
	// {health percent, seconds} per level.
	public static int[,] levelStarsTanls = goals (30, 60), levelStarsAtSpgs = goals (25, 75), levelStarsSpgs = goals (20, 90);

	public delegate void premiumUpdate();
	public static event premiumUpdate OnPremium;

	public CAMPAIGN currentCampaign = CAMPAIGN.GERMANY;
	public TANK_TYPE currentTankType = TANK_TYPE.TANK;
	public List<Campaign> campaigns = new List<Campaign> ();
	/// <summary>
	/// The catalogue in file order; createCampaign and getInfoTank read it.
	/// </summary>
	List<InfoTank> infoTanks = new List<InfoTank> ();

	void Awake () {
		instance = this;
		DontDestroyOnLoad (gameObject);
		JSONNode tanks = JSON.Parse ((Resources.Load ("tanks") as TextAsset).text) ["tanks"];
		for (int i = 0; i < tanks.Count; i++) {
			infoTanks.Add (new InfoTank (tanks [i]));
		}
		// The default of 1 turns sound and music on when no setting is stored.
		isSound = PlayerPrefs.GetInt ("sound", 1) == 1;
		isMusic = PlayerPrefs.GetInt ("music", 1) == 1;
		QualitySettings.SetQualityLevel (PlayerPrefs.GetInt ("quality", 1));

		string text;
		new DESEncryption ().TryDecrypt (PlayerPrefs.GetString (SAVE), PASSWORD, out text);
		try {
			JSONNode save = JSON.Parse (text);
			isPremium = save ["premium"].AsInt == 1;
			scores = save ["scores"].AsInt;
			killedTanks = save ["killedTanks"].AsInt;
			ramKilledTanks = save ["ramKilledTanks"].AsInt;
			// Campaigns are rebuilt from the catalogue, then the saved values are put in, in save order.
			for (int i = 0; i < save ["campaigns"].Count; i++) {
				JSONNode cn = save ["campaigns"] [i];
				// createCampaign appends to a list that starts empty, so campaigns[i] is the
				// campaign just made for save entry i.
				createCampaign (cn ["campaign"].AsInt);
				for (int j = 0; j < 3; j++) {
					// createCampaign adds the three classes in TANK_TYPE order 1 to 3, matching
					// the saved class index j.
					TankTypeCampaign tc = campaigns [i].tankTypeCampaigns [j];
					JSONNode tn = cn ["classes"] [j];
					tc.cash = tn ["cash"].AsInt;
					for (int k = 0; k < tc.tanks.Count; k++) {
						Tank t = tc.tanks [k];
						JSONNode n = tn ["tanks"] [k];
						t.isOpen = n ["isOpen"].AsInt;
						t.penetration = n ["penetration"].AsInt;
						t.rof = n ["rof"].AsInt;
						t.damage = n ["damage"].AsInt;
						t.hp = n ["hp"].AsInt;
						t.armor = n ["armor"].AsInt;
					}
					// The default level 1 is dropped; the saved levels replace it, each reopened
					// by newLevel.
					tc.levels.Clear ();
					for (int k = 0; k < tn ["levels"].Count; k++) {
						JSONNode n = tn ["levels"] [k];
						Level l = newLevel (tc, n ["id"].AsInt);
						l.grade1 = n ["grade1"].AsInt;
						l.grade2 = n ["grade2"].AsInt;
						l.grade3 = n ["grade3"].AsInt;
						tc.levels.Add (l);
					}
				}
			}
			// stars is the sum of every saved level grade.
			updateStars ();
		} catch (System.Exception) {
			// Any exception while reading the save drops premium and starts over with a single
			// campaign.
			isPremium = false;
			newGame ();
		}
	}

	static int[,] goals (int percent, int time) {
		int[,] g = new int[15, 2];
		for (int i = 0; i < 15; i++) {
			// Level index i needs percent + 3i and time + 10i; for tanks, index 0 asks {30, 60}
			// and index 14 asks {72, 200}.
			g [i, 0] = percent + i * 3;
			g [i, 1] = time + i * 10;
		}
		return g;
	}

	public static Campaign CurrentCampaign {
		// Find returns null when that campaign has not been created, and CurrentTankTypeCampaign
		// then throws.
		get { return instance.campaigns.Find (c => c.campaignType == instance.currentCampaign); }
	}

	public static TankTypeCampaign CurrentTankTypeCampaign {
		get { return CurrentCampaign.tankTypeCampaigns.Find (t => t.type == instance.currentTankType); }
	}

	public static string priceToFormat (int price) {
		// 1234567 becomes "1 234 567", and 0 stays "0".
		return price.ToString ("#,0", new NumberFormatInfo { NumberGroupSeparator = " " });
	}

	public static bool IsConnected () {
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static Color HexToColor (string hex) {
		uint v = System.Convert.ToUInt32 (hex, 16);
		// Reads RRGGBBAA; for example, "FF8000FF" gives (1, 0.502, 0, 1).
		return new Color ((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
	}

	public static int getUpgradePrice (int level, int grade) {
		// Level 3 at grade 2 costs 3000.
		return level * grade * 500;
	}

	public static string getCampName (int campaign) {
		return ((CAMPAIGN)campaign).ToString ();
	}

	public static string getTankType (int type) {
		// An underscore in the enum name becomes a hyphen, as used in the folder names.
		return ((TANK_TYPE)type).ToString ().Replace ('_', '-');
	}

	public InfoTank getInfoTank (int id) {
		return infoTanks.Find (t => t.id == id);
	}

	public void createCampaign (int n) {
		Campaign c = new Campaign ();
		c.campaignType = (CAMPAIGN)n;
		for (int type = 1; type <= 3; type++) {
			TankTypeCampaign tc = new TankTypeCampaign ();
			tc.campaignType = c.campaignType;
			tc.type = (TANK_TYPE)type;
			tc.cash = 0;
			foreach (InfoTank info in infoTanks) {
				if (info.campaign == n && info.type == type) {
					Tank t = new Tank ();
					t.infoTank = info;
					t.id = info.id;
					// Only the first catalogue tank of each class starts open.
					t.isOpen = tc.tanks.Count == 0 ? 1 : 0;
					t.penetration = t.rof = t.damage = t.hp = t.armor = 0;
					tc.tanks.Add (t);
				}
			}
			// Each class starts with level 1 open.
			tc.levels.Add (newLevel (tc, 1));
			c.tankTypeCampaigns.Add (tc);
		}
		campaigns.Add (c);
	}

	Level newLevel (TankTypeCampaign tc, int id) {
		Level l = new Level ();
		l.id = id;
		l.grade1 = l.grade2 = l.grade3 = 0;
		l.isOpen = 1;
		l.tankType = tc.type;
		l.tankTypeCampaign = tc;
		return l;
	}

	// The save keeps the campaigns in order; each keeps its three classes and their tanks in catalogue order.
	public void saveGame () {
		JSONArray camps = new JSONArray ();
		foreach (Campaign c in campaigns) {
			JSONArray classes = new JSONArray ();
			foreach (TankTypeCampaign tc in c.tankTypeCampaigns) {
				JSONArray tanks = new JSONArray ();
				foreach (Tank t in tc.tanks) {
					tanks.Add (node ("isOpen", t.isOpen, "penetration", t.penetration, "rof", t.rof, "damage", t.damage, "hp", t.hp, "armor", t.armor));
				}
				JSONArray levels = new JSONArray ();
				foreach (Level l in tc.levels) {
					levels.Add (node ("id", l.id, "grade1", l.grade1, "grade2", l.grade2, "grade3", l.grade3));
				}
				classes.Add (node ("cash", tc.cash, "tanks", tanks, "levels", levels));
			}
			camps.Add (node ("campaign", (int)c.campaignType, "classes", classes));
		}
		JSONNode save = node ("campaigns", camps, "scores", scores, "killedTanks", killedTanks, "ramKilledTanks", ramKilledTanks, "premium", isPremium ? 1 : 0);
		PlayerPrefs.SetString (SAVE, new DESEncryption ().Encrypt (save.ToString (), PASSWORD));
		PlayerPrefs.Save ();
	}

	static JSONClass node (params object[] pairs) {
		JSONClass n = new JSONClass ();
		for (int i = 0; i < pairs.Length; i += 2) {
			// Ints go through SimpleJSON's implicit conversion. Any other value must already be a
			// JSONNode, such as an array, or the cast throws; keys and values alternate, as in
			// node("cash", 5, "tanks", arr).
			n [(string)pairs [i]] = pairs [i + 1] is int ? (int)pairs [i + 1] : (JSONNode)pairs [i + 1];
		}
		return n;
	}

	public void updateStars () {
		stars = 0;
		foreach (Campaign c in campaigns) {
			foreach (TankTypeCampaign tc in c.tankTypeCampaigns) {
				foreach (Level l in tc.levels) {
					stars += l.grade1 + l.grade2 + l.grade3;
				}
			}
		}
	}

	public void addScores (int s) {
		scores += s;
	}

	public void incrementKilledTanks () {
		killedTanks++;
	}

	public void incrementRamKilledTanks () {
		ramKilledTanks++;
	}

	void newGame () {
		campaigns.Clear ();
		createCampaign (1);
		// A new game holds only campaign 1.
		scores = killedTanks = ramKilledTanks = stars = 0;
		currentTank = null;
		currentLevel = 0;
	}

	public void resetAll () {
		newGame ();
		// Saving before the scene load keeps the cleared progress even if the load replaces
		// objects.
		saveGame ();
		StateController.state = STATE.START;
		SceneManager.LoadScene ("Main");
	}

	public void setPremium () {
		isPremium = true;
		saveGame ();
		if (OnPremium != null) {
			// Subscribers are told only after the save has been written.
			OnPremium.Invoke ();
		}
	}

	public void showPremiumDialog () {
		openDialog ("DialogPremium");
	}

	public void loadingScreen () {
		openDialog ("DialogLoading");
	}

	/// <summary>
	/// Opens a dialog prefab under the Canvas, stretched to fill it, as the scripts open theirs.
	/// </summary>
	public GameObject openDialog (string name) {
		GameObject go = Instantiate (Resources.Load<GameObject> ("Prefabs/Dialogs/" + name));
		// Renaming drops "(Clone)", so later lookups can use the plain name.
		go.name = name;
		// Both scene builders create a root named Canvas; without one, this throws.
		go.transform.parent = GameObject.Find ("Canvas").transform;
		go.transform.localScale = new Vector3 (1, 1, 1);
		go.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0, 0);
		go.GetComponent<RectTransform>().sizeDelta = new Vector2 (0, 0);
		return go;
	}
}
