/*
 * Drives an enemy tank by reusing PlayerTank's behaviour and adding aiming and movement. Start
 * takes the player tank from the BattleController on "Canvas". Each frame it runs the base Update,
 * then turns the gun toward the player's body. It fires when the player is within range and stops,
 * or drives forward if isActive; a dead enemy stops both gun and movement.
 */
using UnityEngine;

public class EnemyTank : PlayerTank {
  public Transform mainTank;
  public PlayerTank playerTank;
  private MeshRenderer bodyMR;
  public bool isActive;

  void Start () {
    if(battleTank != null) {
      init(battleTank);
    }

    mainTank = GameObject.Find("Canvas").GetComponent<BattleController>().playerTank.transform;
    playerTank = mainTank.GetComponent<PlayerTank>();
  }

  /// <summary>
  /// This method hides PlayerTank.Update and calls it first, so the base per-frame work still runs.
  /// </summary>
  new public void Update() {
    base.Update();

    if(!bodyMR) {
      // The body renderer is looked up once, then reused on later frames.
      bodyMR = mainTank.transform.FindChild("body").GetComponent<MeshRenderer>();
    }

    if(!battleTank.isDead) {
      Vector3 target = bodyMR.bounds.center;
      target.y += 0.2f;

      Vector3 toTarget = target - tankController.gun.transform.position;

      // Angle between the barrel direction, the gun's -up, and the aim point. The sign of cross.x
      // gives the turn direction, and there is a 0.5 degree dead zone to stop the gun jittering.
      float aimAngle = Vector3.Angle(-tankController.gun.transform.up, toTarget);
      Vector3 cross = Vector3.Cross(-tankController.gun.transform.up, toTarget);

      if(cross.x <= 0) {
        aimAngle = -aimAngle;
      }

      if(aimAngle > 0.5f) {
        tankController.moveGun(1);
      } else if(aimAngle < -0.5f) {
        tankController.moveGun(-1);
      } else {
        tankController.moveGun(0);
      }

      // Only y and z are used, so sideways x distance does not count toward range.
      float sqrDistance = Mathf.Pow(toTarget.y, 2) + Mathf.Pow(toTarget.z, 2);
      if(sqrDistance <= Mathf.Pow(range, 2)) {
        if(nextFire < Time.time && !playerTank.battleTank.isDead) {
          fire();
        }
        tankController.move(0);
      } else if(isActive) {
        tankController.move(1);
      }
    } else {
      tankController.moveGun(0);
      tankController.move(0);
    }
  }
}
