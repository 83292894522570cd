/*
 * Builds the game in code and drives it through text commands. setup resets the statics and
 * creates the persistent Game object. It registers builders for the Main and Level scenes and
 * registers dialog, tank and map prefabs under resource paths, then loads Main and runs one frame.
 * run turns each command line into frames, taps, toggle switches, contacts, triggers, moves, a
 * network switch or a dump of the active hierarchy. find maps "player" and "enemyN" to the
 * LevelCreator's tanks and otherwise searches active objects by name. Taps, toggles, contacts and
 * triggers each end with Engine.endEvent.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The host's part: the kept "Game" object, the two scenes and the prefabs built in code, and the
/// typed commands that stand for the taps and contacts the engine would deliver.
/// </summary>
public class Host
{
  /// <summary>
  /// A fresh start: after Engine.reset the statics a new run would have are set again too.
  /// </summary>
  public static void setup ()
  {
    // StateController.Start picks its first screen from this value, so START opens on the start
    // screen rather than where a previous run left off.
    StateController.state = STATE.START;
    BattleController.isStartDialog = true;
    Game.currentTank = null;
    // Game.Awake marks this object DontDestroyOnLoad, so these components outlive every scene
    // load.
    GameObject game = new GameObject("Game");
    game.AddComponent<Game>();
    game.AddComponent<GPGS>();
    game.AddComponent<AudioSource>();
    game.AddComponent<ClickSound>();
    game.AddComponent<UnityPurchase>();
    // A LoadScene call with one of these names is served by the matching builder; each builder
    // makes its own root named Canvas.
    SceneManager.register("Main", buildMain);
    SceneManager.register("Level", buildLevel);
    // The prefabs are registered before the first scene loads, so any Resources.Load made while
    // that scene starts up finds them.
    dialogs();
    tanks();
    maps();
    SceneManager.LoadScene("Main");
    Engine.endEvent();
    // One 0.02 s step, the same step the frames command uses.
    Engine.frame(0.02f);
  }

  /// <summary>
  /// Runs one command line; an error prints a line, and the next command goes on from there.
  /// </summary>
  public static void run (string line, TextWriter output)
  {
    // Empty entries are dropped, so runs of spaces count as one separator and a blank line does
    // nothing.
    string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (a.Length == 0)
    {
      return;
    }
    // Any exception, such as a missing word, a bad number or an object that is not found, becomes
    // one error line, and run returns normally.
    try
    {
      switch (a[0])
      {
        case "frames":
          // frames 50 advances one second of game time; a count of 0 or less runs no frame.
          for (int i = int.Parse(a[1]); i > 0; i--)
          {
            Engine.frame(0.02f);
          }
          break;
        case "send":
          // The optional fourth word is passed as a boxed int; without it the value is null and
          // the handler is called with no argument.
          send(find(a[1]), a[2], a.Length > 3 ? int.Parse(a[3]) : null, output);
          break;
        case "toggle":
          // Only this Toggle's enabled flag is checked; the toggle is switched on directly instead
          // of through a named handler.
          Toggle toggle = find(a[1]).GetComponent<Toggle>();
          if (!toggle.enabled)
          {
            output.WriteLine("refused: " + a[1] + " is disabled");
            return;
          }
          toggle.isOn = true;
          Engine.endEvent();
          break;
        case "collide":
          GameObject x = find(a[1]), y = find(a[2]);
          // Invariant culture, so "2.5" parses the same on any locale.
          float speed = number(a[3]);
          // Both sides are checked before either message goes out, so a refusal delivers nothing
          // to either object.
          if (off(x, a[1], output) || off(y, a[2], output))
          {
            return;
          }
          // collide A B 5 tells A about B with (0,0,5) and tells B about A with (0,0,-5): the same
          // speed along z, with opposite signs.
          x.SendMessage("OnCollisionEnter", new Collision(y, new Vector3(0, 0, speed)));
          y.SendMessage("OnCollisionEnter", new Collision(x, new Vector3(0, 0, -speed)));
          Engine.endEvent();
          break;
        case "trigger":
          GameObject enters = find(a[1]), zone = find(a[2]);
          if (off(enters, a[1], output) || off(zone, a[2], output))
          {
            return;
          }
          // Only the entering object hears OnTriggerEnter, and it gets the zone's Collider. The
          // zone itself receives no message.
          enters.SendMessage("OnTriggerEnter", zone.GetComponent<Collider>());
          Engine.endEvent();
          break;
        case "place":
          Transform t = find(a[1]).transform;
          // Only world z changes; for example, place player 120 moves the player tank to z = 120.
          // No event follows.
          t.position = new Vector3(t.position.x, t.position.y, number(a[2]));
          break;
        case "network":
          // Any word other than "on" means unreachable, which Game.IsConnected reads as offline.
          Application.internetReachability = a[1] == "on" ?
            NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
          break;
        case "show":
          // Inactive subtrees are skipped; the collected GUI labels follow the tree.
          foreach (GameObject root in Engine.roots())
          {
            show(root.transform, "", output);
          }
          foreach (string label in GUI.labels)
          {
            output.WriteLine("GUI: " + label);
          }
          break;
        default:
          output.WriteLine("unknown command: " + line);
          break;
      }
    }
    catch (Exception e)
    {
      output.WriteLine("error in \"" + line + "\": " + e.Message);
    }
  }

  /// <summary>
  /// A tap reaches the nearest object, from the named one up through its parents, whose scripts
  /// have the handler (a button's click wired to its screen); a disabled Button or Toggle refuses.
  /// </summary>
  static void send (GameObject go, string method, object value, TextWriter output)
  {
    Button button = go.GetComponent<Button>();
    Toggle toggle = go.GetComponent<Toggle>();
    // The disabled check covers only the named object, not the ancestors that the search below may
    // climb to.
    if ((button && !button.enabled) || (toggle && !toggle.enabled))
    {
      output.WriteLine("refused: " + go.name + " is disabled");
      return;
    }
    // Climbs from the named object to its root. The nearest object with a script declaring the
    // method wins. For example, send Germany X reaches SelectCampaign if a script there declares
    // X, and otherwise reaches Canvas.
    for (Transform t = go.transform; t; t = t.parent)
    {
      foreach (MonoBehaviour m in t.GetComponents<MonoBehaviour>())
      {
        // Each class from the script's own type up to, but not including, MonoBehaviour is checked
        // with DeclaredOnly. An inherited handler is therefore found on its base class, and
        // private handlers count too.
        for (Type type = m.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
          MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public |
            BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
          if (info != null)
          {
            ParameterInfo[] args = info.GetParameters();
            // A handler that takes BaseEventData gets a fresh instance in place of any int that
            // was given.
            if (args.Length == 1 && args[0].ParameterType == typeof(BaseEventData))
            {
              value = new BaseEventData();
            }
            if (value == null)
            {
              // SendMessage reaches every script on that object that has the method, not only the
              // one found here.
              t.gameObject.SendMessage(method);
            }
            else
            {
              t.gameObject.SendMessage(method, value);
            }
            Engine.endEvent();
            return;
          }
        }
      }
    }
    // Reached only when no object up the chain declares the method.
    output.WriteLine("no " + method + " on " + go.name);
  }

  /// <summary>
  /// The engine delivers no contact and no trigger for a collider that is off: refused, with a line.
  /// </summary>
  static bool off (GameObject go, string name, TextWriter output)
  {
    // An object with no Collider counts as on; only a present but disabled collider refuses.
    Collider collider = go.GetComponent<Collider>();
    if (collider && !collider.enabled)
    {
      output.WriteLine("refused: " + name + "'s collider is off");
      return true;
    }
    return false;
  }

  /// <summary>
  /// "player", "enemyN" (1-based), or the last active object in scene order with that name (a
  /// copy's "(Clone)" may be left out); one that is gone is not found.
  /// </summary>
  static GameObject find (string name)
  {
    GameObject found = null;
    // Every name starting with "enemy" takes this path. It works only while the Canvas holds a
    // LevelCreator, that is, in the Level scene. enemy2 reads enemyTanks[1].
    if (name == "player" || name.StartsWith("enemy"))
    {
      LevelCreator creator = GameObject.Find("Canvas").GetComponent<LevelCreator>();
      found = name == "player" ? creator.playerTank : creator.enemyTanks[int.Parse(name.Substring(5)) - 1];
    }
    else
    {
      // Every root is searched and each match overwrites the one before, so the last match in
      // scene order is returned.
      foreach (GameObject root in Engine.roots())
      {
        found = newest(root.transform, name, found);
      }
    }
    // Unity's null check also treats a destroyed object as missing, so a tank that is gone throws
    // here.
    if (!found)
    {
      throw new Exception("no active object " + name);
    }
    return found;
  }

  static GameObject newest (Transform t, string name, GameObject found)
  {
    // An inactive object hides its whole subtree: neither it nor any of its children can match.
    if (!t.gameObject.activeSelf)
    {
      return found;
    }
    // "DialogPause" matches both "DialogPause" and "DialogPause(Clone)".
    if (t.name == name || t.name == name + "(Clone)")
    {
      found = t.gameObject;
    }
    foreach (Transform child in t)
    {
      found = newest(child, name, found);
    }
    return found;
  }

  static float number (string s)
  {
    return float.Parse(s, CultureInfo.InvariantCulture);
  }

  static void show (Transform t, string path, TextWriter output)
  {
    if (!t.gameObject.activeSelf)
    {
      return;
    }
    // Paths join names with '/', e.g. Canvas/SelectLevel/Level1/lockGO: lock.
    path += t.name;
    Text text = t.GetComponent<Text>();
    Slider slider = t.GetComponent<Slider>();
    Image image = t.GetComponent<Image>();
    if (text)
    {
      output.WriteLine(path + ": " + text.text);
    }
    if (slider)
    {
      // "0.##" prints 0.456 as 0.46 and 1 as 1.
      output.WriteLine(path + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
    }
    if (image && image.sprite)
    {
      output.WriteLine(path + ": " + image.sprite.name);
    }
    foreach (Transform child in t)
    {
      show(child, path + "/", output);
    }
  }

  // Building helpers: a child object at a local height and depth, a child with a component, a
  // public field filled by its name.

  static GameObject node (GameObject parent, string name, float y = 0, float z = 0)
  {
    GameObject go = new GameObject(name);
    // A null parent makes the object a scene root.
    if (parent)
    {
      go.transform.parent = parent.transform;
    }
    // This is set after parenting, so y and z are relative to the parent.
    go.transform.localPosition = new Vector3(0, y, z);
    return go;
  }

  static T add<T> (GameObject parent, string name, float y = 0, float z = 0) where T : Component
  {
    return node(parent, name, y, z).AddComponent<T>();
  }

  static Image image (GameObject parent, string name, string sprite = null)
  {
    Image image = add<Image>(parent, name);
    if (sprite != null)
    {
      image.sprite = Host.sprite(sprite);
    }
    return image;
  }

  static Sprite sprite (string name)
  {
    // Sprites here carry only a name, which is what show prints.
    return new Sprite { name = name };
  }

  /// <summary>
  /// Fills the empty public Text, Slider and Image fields with children named after the fields,
  /// and the Sprite fields with sprites of those names.
  /// </summary>
  static T fill<T> (T c) where T : Component
  {
    // Only public instance fields are considered. A field already set before fill is left alone,
    // so anything assigned afterwards replaces what fill made.
    foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
    {
      if (f.GetValue(c) != null)
      {
        continue;
      }
      if (f.FieldType == typeof(Text))
      {
        // Each field gets a child named after it; TPUnlockTank's nameT field, for example, gets a
        // child named "nameT".
        f.SetValue(c, add<Text>(c.gameObject, f.Name));
      }
      else if (f.FieldType == typeof(Slider))
      {
        f.SetValue(c, add<Slider>(c.gameObject, f.Name));
      }
      else if (f.FieldType == typeof(Image))
      {
        f.SetValue(c, image(c.gameObject, f.Name));
      }
      else if (f.FieldType == typeof(Sprite))
      {
        f.SetValue(c, sprite(f.Name));
      }
    }
    return c;
  }

  static GameObject prefab (string path, string name)
  {
    GameObject go = new GameObject(name);
    Resources.register(path, go);
    return go;
  }

  static T dialog<T> (string name) where T : Component
  {
    GameObject go = prefab("Prefabs/Dialogs/" + name, name);
    // openDialog sets anchoredPosition and sizeDelta through GetComponent<RectTransform>, so every
    // dialog needs one.
    go.AddComponent<RectTransform>();
    return fill(go.AddComponent<T>());
  }

  static void buildMain ()
  {
    GameObject canvas = node(null, "Canvas");
    // StateController.Start plays this AudioSource when music is on.
    canvas.AddComponent<AudioSource>();
    StateController state = canvas.AddComponent<StateController>();
    state.startScreen = node(canvas, "StartScreen");

    SelectCampaign campaign = fill(add<SelectCampaign>(canvas, "SelectCampaign"));
    state.selectCampaign = campaign.gameObject;
    campaign.buttons = new GameObject[3];
    string[] names = { "Germany", "USA", "USSR" };
    for (int i = 0; i < 3; i++)
    {
      // The three buttons are in the order given, and each has a Mask child showing the lock
      // sprite.
      campaign.buttons[i] = add<Button>(state.selectCampaign, names[i]).gameObject;
      image(campaign.buttons[i], "Mask", "lock");
    }
    state.selectType = add<SelectType>(canvas, "SelectType").gameObject;
    foreach (string key in new[] { "TANK", "AT-SPG", "SPG" })
    {
      // Each label gets a GUILocalize keyed by its own name.
      add<Text>(state.selectType, key).gameObject.AddComponent<GUILocalize>().KEY = key;
    }

    SelectLevel level = add<SelectLevel>(canvas, "SelectLevel");
    state.selectLevel = level.gameObject;
    level.buttons = new LevelButton[15];
    for (int i = 0; i < 15; i++)
    {
      // Buttons are named Level1 through Level15; index i holds level i + 1.
      LevelButton b = level.buttons[i] = add<Button>(state.selectLevel, "Level" + (i + 1)).gameObject.AddComponent<LevelButton>();
      b.lockGO = image(b.gameObject, "lockGO", "lock").gameObject;
      // fill runs first, then the three star images are set, since fill does not handle arrays.
      fill(b).stars = new Image[] { image(b.gameObject, "star1"), image(b.gameObject, "star2"), image(b.gameObject, "star3") };
    }

    SelectTank hangar = fill(add<SelectTank>(canvas, "SelectTank"));
    GameObject h = state.selectTank = hangar.gameObject;
    hangar.toggleGroup = h.AddComponent<ToggleGroup>();
    hangar.tankWidgets = new TankWidget[7];
    for (int i = 0; i < 7; i++)
    {
      Toggle toggle = add<Toggle>(h, "Tank" + (i + 1));
      // One ToggleGroup keeps at most one tank toggle on, and each change calls
      // hangar.onCheckTank.
      toggle.group = hangar.toggleGroup;
      toggle.onValueChanged.AddListener(hangar.onCheckTank);
      TankWidget widget = hangar.tankWidgets[i] = fill(toggle.gameObject.AddComponent<TankWidget>());
      widget.lockGO = image(toggle.gameObject, "lockGO", "lock").gameObject;
    }
    hangar.tankContainer = add<TankContainer>(h, "TankContainer");
    hangar.tpButtons = add<TPButtons>(h, "TPButtons");
    hangar.tpButtons.buttons = new Button[5];
    for (int i = 0; i < 5; i++)
    {
      // The buttons are named after GRADE_TYPE values 0 to 4 in order, matching TPButtons, which
      // indexes its buttons by GRADE_TYPE.
      hangar.tpButtons.buttons[i] = add<Button>(hangar.tpButtons.gameObject, ((GRADE_TYPE)i).ToString());
    }
    hangar.watchVideo = fill(add<WatchVideo>(h, "WatchVideo"));
    // The video offer starts hidden.
    hangar.watchVideo.gameObject.SetActive(false);
    hangar.unlockTank = fill(add<TPUnlockTank>(h, "TPUnlockTank"));
    hangar.premiumButton = add<Button>(h, "PremiumButton").gameObject;

    GameObject camera = node(null, "Main Camera");
    // The tag lets Camera.main find this camera, which GUIHPBar uses for screen positions.
    camera.tag = "MainCamera";
    camera.AddComponent<Camera>();
    state.mainCamera = camera.AddComponent<MainCamera>();
    state.mainCamera.BGlogo = node(camera, "BGlogo");
    state.mainCamera.BG = node(camera, "BG");
    camera.AddComponent<BlurOptimized>();
  }

  static void buildLevel ()
  {
    GameObject canvas = node(null, "Canvas");
    fill(canvas.AddComponent<BattleController>());
    LevelCreator creator = canvas.AddComponent<LevelCreator>();
    // These loads return the pieces registered by maps during setup, which runs before this
    // builder.
    creator.MapStartPrefab = Resources.Load<GameObject>("Maps/MapStart");
    creator.MapFinishPrefab = Resources.Load<GameObject>("Maps/MapFinish");
    creator.MapPrefabs = new GameObject[56];
    for (int i = 0; i < 56; i++)
    {
      // 56 matches the count of numbered pieces that maps registers.
      creator.MapPrefabs[i] = Resources.Load<GameObject>("Maps/Map" + (i + 1));
    }
    node(null, "HUD");
    // A root-level reload bar whose slider comes from fill.
    fill(add<GUIReloading>(null, "UIReloading"));
    GameObject camera = node(null, "Main Camera");
    camera.tag = "MainCamera";
    camera.AddComponent<Camera>();
    camera.AddComponent<CameraController>();
    camera.AddComponent<FPS>();
  }

  static void dialogs ()
  {
    dialog<DialogStart>("DialogStart");
    dialog<DialogPause>("DialogPause");
    DialogLevelCompleate won = dialog<DialogLevelCompleate>("DialogLevelCompleate");
    // After fill, star2 and star3 share one sprite named fullStar.
    won.star2.sprite = won.star3.sprite = sprite("fullStar");
    dialog<DialogTankCrashed>("DialogTankCrashed");
    dialog<DialogPremium>("DialogPremium");
    dialog<DialogSettings>("DialogSettings");
    DialogUpgrade upgrade = dialog<DialogUpgrade>("DialogUpgrade");
    upgrade.icons = new Sprite[5];
    for (int i = 0; i < 5; i++)
    {
      // The icons follow GRADE_TYPE order 0 to 4, like the upgrade buttons.
      upgrade.icons[i] = sprite(((GRADE_TYPE)i).ToString());
    }
    upgrade.checks = new Image[] { image(upgrade.gameObject, "check1"), image(upgrade.gameObject, "check2"), image(upgrade.gameObject, "check3") };
    dialog<DialogReward>("DialogReward");
    dialog<DialogOk>("DialogOk");
    dialog<DialogRate>("DialogRate");
    // DialogLoading has no script, but it gets a RectTransform so openDialog can size it.
    prefab("Prefabs/Dialogs/DialogLoading", "DialogLoading").AddComponent<RectTransform>();
    fill(prefab("UI/Prefabs/HPBar", "HPBar").AddComponent<GUIHPBar>());

    GameObject shell = prefab("Tanks/shell/Shell", "Shell");
    shell.AddComponent<Rigidbody>();
    shell.AddComponent<Collider>();
    shell.AddComponent<Shell>();
    add<TrailRenderer>(shell, "shell");
  }

  /// <summary>
  /// One tank prefab per catalogue entry, at the path LevelCreator and TankContainer load.
  /// </summary>
  static void tanks ()
  {
    // This is the same catalogue Game.Awake reads, so there is one tank prefab per InfoTank.
    JSONNode list = JSON.Parse(Resources.Load<TextAsset>("tanks").text)["tanks"];
    for (int i = 0; i < list.Count; i++)
    {
      InfoTank info = new InfoTank(list[i]);
      // The path parts come from Game.getCampName and Game.getTankType, and the last two parts are
      // both the tank's name.
      GameObject go = prefab("Tanks/" + Game.getCampName(info.campaign) + "/" + Game.getTankType(info.type) + "/" +
        info.name + "/" + info.name, info.name);
      // The mass grows with level: 15000 at level 1, 25000 at level 3.
      go.AddComponent<Rigidbody>().mass = 10000 + info.level * 5000;
      go.AddComponent<Collider>();
      for (int w = 1; w <= 2; w++)
      {
        // w * 2 - 3 gives z = -1 for w1 and z = 1 for w2, with b1 and b2 at the same spots.
        add<MeshRenderer>(go, "w" + w, 0.5f, w * 2 - 3).size = Vector3.one;
        node(go, "b" + w, 0.5f, w * 2 - 3);
      }
      node(go, "n1", 0.5f);
      add<SkinnedMeshRenderer>(go, "ltrack");
      add<SkinnedMeshRenderer>(go, "rtrack");
      TankController controller = go.AddComponent<TankController>();
      controller.maxAngle = -10;
      controller.minAngle = 2.5f;
      controller.top = node(go, "top", 2).transform;
      controller.gun = node(go, "gun", 2, 1).transform;
      // gunPoint sits 2 units along the gun, which itself sits at height 2 and 1 unit forward.
      controller.gunPoint = node(controller.gun.gameObject, "gunPoint", 0, 2).transform;
      controller.COM = node(go, "COM", 0.5f).transform;
      add<MeshRenderer>(go, "body", 1).size = new Vector3(2, 1, 4);
    }
  }

  /// <summary>
  /// The map pieces, scaled x5 when laid out: each ends 50 units on. Pieces whose number leaves 1
  /// over thirds hold a barrel, 2 a box.
  /// </summary>
  static void maps ()
  {
    // The box's crash effect goes once its particles are done.
    GameObject crash = prefab("Prefabs/Battle/BoxCrash", "BoxCrash");
    crash.AddComponent<ParticleSystem>();
    crash.AddComponent<BoxCrash>();
    GameObject start = prefab("Maps/MapStart", "MapStart");
    // The start piece has a respawn point and an end point 10 units on.
    node(start, "TankRespPoint", 0, 1);
    node(start, "EndPoint", 0, 10);
    for (int i = 1; i <= 56; i++)
    {
      GameObject map = prefab("Maps/Map" + i, "Map" + i);
      node(map, "TankPoint", 0, 5);
      node(map, "EndPoint", 0, 10);
      // Piece 1 gets a barrel at z 8, piece 2 a box at z 2, and piece 3 nothing. Across 56 pieces
      // that makes 19 barrels, 19 boxes and 18 empty pieces.
      if (i % 3 > 0)
      {
        GameObject thing = node(map, i % 3 == 1 ? "Barrel" : "Box", 0, i % 3 == 1 ? 8 : 2);
        thing.AddComponent<Rigidbody>();
        thing.AddComponent<Collider>();
        if (i % 3 == 1)
        {
          thing.AddComponent<Barrel>().EXPLOSION = Resources.Load<GameObject>("Prefabs/Battle/Explosion");
        }
        else
        {
          // Every box shares the one BoxCrash prefab.
          thing.AddComponent<Box>().CRASHED = crash;
        }
      }
    }
    GameObject finish = prefab("Maps/MapFinish", "MapFinish");
    // Only this collider is a trigger; for example, trigger player END_LEVEL_POINT delivers it to
    // the player tank.
    add<Collider>(finish, "END_LEVEL_POINT", 0, 5).isTrigger = true;
    node(finish, "EndPoint", 0, 10);
  }
}
