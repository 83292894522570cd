/*
 * Runs one battle: on Start it adds an audio source, finds the level creator and camera, and calls
 * init, which builds the level, attaches a PlayerTank to the created player tank and points the
 * camera at it. Each frame Update turns the player's z position into the progress slider value and
 * counts battle time while the player's battle tank exists and the battle is active. The public UI
 * handlers turn button presses and releases into calls on the player's TankController or
 * PlayerTank.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BattleController : MonoBehaviour {
  public TankController mainTankController;
  public PlayerTank playerTank;
  public Slider levelProgress;
  private LevelCreator levelCreator;
  private CameraController camController;
  public float time;
  public AudioSource audioSource;
  public bool isActive = true;
  /// <summary>
  /// Static, so the value is shared by every instance and kept when a new BattleController starts.
  /// </summary>
  public static bool isStartDialog = true;

  void Start () {
    isActive = true;
    audioSource = gameObject.AddComponent<AudioSource>();
    audioSource.loop = false;
    levelCreator = GetComponent<LevelCreator>();
    camController = GameObject.FindWithTag("MainCamera").GetComponent<CameraController>();
    // init needs levelCreator and camController, so it must run after the lookups above.
    init();
  }

  void Update () {
    if(mainTankController) {
      // The 2f is taken off both the distance covered and the level length. For example, with
      // startPoint.z 0, endPoint.z 102 and the tank at z 52, progress is (52 - 0 - 2) / (102 - 0 -
      // 2) = 0.5.
      float progress = 
        (mainTankController.transform.position.z - levelCreator.startPoint.z - 2f) /
        (levelCreator.endPoint.z - levelCreator.startPoint.z - 2f);

      if(progress < 0f) {
        progress = 0f;
      } else if(progress > 1f) {
        progress = 1f;
      }

      levelProgress.value = progress;

      // Time.deltaTime scales with Time.timeScale, so setting timeScale to 0 in onPause also stops
      // this timer.
      if(playerTank.battleTank != null && isActive) {
        time += Time.deltaTime;
      }
    }
  }

  public void init() {
    levelCreator.init();
    
    mainTankController = levelCreator.playerTank.GetComponent<TankController>();
    // mainTankController and playerTank are set again here from the newly created tank, so they
    // always refer to that tank.
    playerTank = levelCreator.playerTank.AddComponent<PlayerTank>();
    
    camController.init(
      mainTankController.transform,
      Game.instance.currentTankType
    );

    if(isStartDialog) {
      // isActive stays false while the start dialog is up, so battle time does not count.
      isActive = false;

      GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/Dialogs/DialogStart"));
      // The dialog is parented to the object named "Canvas", then given unit scale and a zero
      // anchored position and size delta.
      dialog.transform.parent = GameObject.Find("Canvas").transform;
      dialog.transform.localScale = new Vector3(1f,1f,1f);
      dialog.GetComponent<RectTransform>().anchoredPosition = new Vector2();
      dialog.GetComponent<RectTransform>().sizeDelta = new Vector2();
    }
  }

  //UI HANDLERS
  public void onPause() {
    // Pauses game time before the pause dialog is shown.
    Time.timeScale = 0f;
    GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/Dialogs/DialogPause"));
    dialog.transform.parent = GameObject.Find("Canvas").transform;
    dialog.transform.localScale = new Vector3(1f,1f,1f);
    dialog.GetComponent<RectTransform>().anchoredPosition = new Vector2();
    dialog.GetComponent<RectTransform>().sizeDelta = new Vector2();
  }

  public void onFire() {
    playerTank.fire();
  }

  public void onUp(BaseEventData eventData) {
    // Each press handler passes a direction of 1 or -1, and its matching Stop handler passes the
    // same value.
    mainTankController.moveGun(1);
  }

  public void onUpStop(BaseEventData eventData) {
    mainTankController.stopMoveGun(1);
  }

  public void onDown(BaseEventData eventData) {
    mainTankController.moveGun(-1);
  }

  public void onDowntStop(BaseEventData eventData) {
    mainTankController.stopMoveGun(-1);
  }

  public void onLeft(BaseEventData eventData) {
    mainTankController.move(-1);
  }

  public void onLeftStop(BaseEventData eventData) {
    mainTankController.stopMove(-1);
  }

  public void onRight(BaseEventData eventData) {
    mainTankController.move(1);
  }

  public void onRightStop(BaseEventData eventData) {
    mainTankController.stopMove(1);
  }
  //UI HANDLERS
}
