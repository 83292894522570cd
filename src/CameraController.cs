/*
 * Places the camera to the side of the target at a fixed x given by distance, and keeps it
 * following the target's z and y with per-type height and offset. init stores the target and type,
 * and updateVars sets distance, height, offset and pitch for that type. Update calls updateVars
 * again only when the screen aspect changes, and moves the camera every frame.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
  private Transform target;
  private TANK_TYPE type;

  public float aspect;

  public float delta = 0.2f;
  public float distance = 10f;
  public float height = 5f;
  public float offset = 5f;
  public float xRot = 5f;

  public void init(Transform target, TANK_TYPE type) {
    this.target = target;
    this.type = type;

    aspect = Camera.main.aspect;

    updateVars();
    calcPos();
  }

  void Update () {
    if(target) {
      if(aspect != Camera.main.aspect) {
        aspect = Camera.main.aspect;
        updateVars();
      }

      calcPos();
    }
  }

  private void updateVars() {
    switch(type) {
      case TANK_TYPE.TANK:
        // Distance shrinks as the aspect grows, so wider screens put the camera closer. At an
        // aspect of about 1.778, distance is -24.77 * 1.778 + 78 ≈ 33.96.
        distance = -24.77f * aspect + 78.0f;
        xRot = 5f;
        height = 5f;
        offset = 11f;
        break;

      case TANK_TYPE.AT_SPG:
        distance = -31.53f * aspect + 100.0f;
        xRot = 6f;
        height = 7f;
        offset = 16f;
        break;

      case TANK_TYPE.SPG:
        distance = -59.1f * aspect + 188.6f;
        xRot = 8f;
        height = 17f;
        offset = 32f;
        break;
    }

    // Only the x rotation is replaced, and it is applied even if type matches no case.
    Vector3 angles = transform.eulerAngles;
    angles.x = xRot;
    transform.eulerAngles = angles;
  }

  private void calcPos() {
    Vector3 position = transform.position;
    position.z = target.position.z + offset;
    position.y = target.position.y + height;
    position.x = distance;

    transform.position = position;
  }
}
