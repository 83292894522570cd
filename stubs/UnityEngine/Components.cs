// Stand-in for the Unity engine (physics, renderers, sound, camera), written for this project.
using System.Linq;

namespace UnityEngine {
  // Physics is not simulated: bodies keep what is set; forces change the velocity only.
  public enum ForceMode { Force, Impulse }

  public class Rigidbody : Component {
    public float mass = 1;
    public Vector3 velocity, centerOfMass;

    // Impulse: force / mass; Force: as over one physics step.
    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
      velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.fixedDeltaTime);

    // Away from the point (lowered by upwardsModifier), weaker with distance, none past the radius.
    public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0) {
      float d = Vector3.Distance(transform.position, position);
      if (d > radius) return;
      Vector3 dir = (transform.position - (position - Vector3.up * upwardsModifier)).normalized;
      AddForce(dir * force * (1 - d / radius));
    }
  }

  public class Collider : Component {
    public bool enabled = true, isTrigger;
  }

  public struct JointSpring {
    public float spring, damper;
  }

  public struct WheelFrictionCurve {
    public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
  }

  public struct WheelHit {
    public Vector3 point;
  }

  // Keeps what is set; stands on flat ground, which it touches its radius below the wheel.
  public class WheelCollider : Collider {
    public float mass, radius, wheelDampingRate, suspensionDistance, forceAppPointDistance, motorTorque, brakeTorque;
    public JointSpring suspensionSpring;
    public WheelFrictionCurve forwardFriction;
    public bool isGrounded => true;
    public float rpm => 0;
    public bool GetGroundHit(out WheelHit hit) {
      hit = new WheelHit { point = transform.position - Vector3.up * radius };
      return true;
    }
  }

  // Made by the host for a contact.
  public class Collision {
    public GameObject gameObject;
    public Rigidbody rigidbody;
    public Vector3 relativeVelocity;

    public Collision(GameObject other, Vector3 relativeVelocity) {
      gameObject = other;
      rigidbody = other.GetComponent<Rigidbody>();
      this.relativeVelocity = relativeVelocity;
    }
  }

  public static class Physics {
    // The enabled colliders on active objects whose position lies within the radius.
    public static Collider[] OverlapSphere(Vector3 position, float radius) => Engine.all<Collider>()
      .Where(c => c.enabled && c.gameObject.activeInHierarchy && Vector3.Distance(c.transform.position, position) <= radius).ToArray();
  }

  public class Renderer : Component {
    public Material material = new Material();
    // The bounds' size, set by the host; their centre is the object's position.
    public Vector3 size;
    public Bounds bounds => new Bounds(transform.position, size);
  }

  public class MeshRenderer : Renderer { }

  public class SkinnedMeshRenderer : Renderer { }

  public class TrailRenderer : Renderer {
    public float startWidth, endWidth;
  }

  public class Material : Object {
    public Color color = Color.white;
    public Texture mainTexture;
    public Vector2 textureOffset;

    public Material() { }
    public Material(Material source) {
      name = source.name;
      color = source.color;
      mainTexture = source.mainTexture;
    }

    public void SetTextureOffset(string propertyName, Vector2 offset) => textureOffset = offset;
  }

  public class Texture : Object { }

  public class Sprite : Object { }

  // Alive for duration seconds of game time from when it was made.
  public class ParticleSystem : Component {
    public float duration = 1;
    float born = Time.time;
    public bool IsAlive() => Time.time - born < duration;
  }

  // Play, Stop and Pause only set isPlaying.
  public class AudioSource : Behaviour {
    public AudioClip clip;
    public bool loop;
    public float volume = 1, pitch = 1;
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
    public void Pause() => isPlaying = false;
  }

  public class AudioClip : Object { }

  public class Camera : Behaviour {
    public float aspect = 16f / 9f;
    public Vector3 WorldToScreenPoint(Vector3 position) => position;

    // The enabled Camera on an active object tagged "MainCamera".
    public static Camera main => Engine.all<Camera>()
      .FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera");
  }
}
