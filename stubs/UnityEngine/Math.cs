// Stand-in for the Unity engine (math types), written for this project.
using System;

namespace UnityEngine {
  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero => default;
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);

    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => MathF.Sqrt(sqrMagnitude);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

    // Degrees between the two.
    public static float Angle(Vector3 a, Vector3 b) {
      float d = MathF.Sqrt(a.sqrMagnitude * b.sqrMagnitude);
      return d < 1e-15f ? 0 : MathF.Acos(Mathf.Clamp(Dot(a, b) / d, -1, 1)) * Mathf.Rad2Deg;
    }

    public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
  }

  // Euler angles in degrees, applied in Unity's order: z, then x, then y.
  public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    static Quaternion axis(float ax, float ay, float az, float degrees) {
      float h = degrees * Mathf.Deg2Rad / 2, s = MathF.Sin(h);
      return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(h));
    }
    public static Quaternion Euler(float x, float y, float z) => axis(0, 1, 0, y) * axis(1, 0, 0, x) * axis(0, 0, 1, z);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
      a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      Vector3 u = new Vector3(q.x, q.y, q.z), t = 2 * Vector3.Cross(u, v);
      return v + q.w * t + Vector3.Cross(u, t);
    }

    // Each in 0..360.
    public Vector3 eulerAngles {
      get {
        float sx = Mathf.Clamp(-2 * (y * z - w * x), -1, 1), ex = MathF.Asin(sx), ey, ez = 0;
        if (MathF.Abs(sx) < 0.9999f) {
          ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
          ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
        } else {
          ey = MathF.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
        }
        return new Vector3(Mathf.Repeat(ex * Mathf.Rad2Deg, 360), Mathf.Repeat(ey * Mathf.Rad2Deg, 360), Mathf.Repeat(ez * Mathf.Rad2Deg, 360));
      }
    }
  }

  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new Color(1, 1, 1, 1);
  }

  public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
  }

  public struct Bounds {
    public Vector3 center, size;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
  }

  public static class Mathf {
    public const float PI = MathF.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
    public static float Pow(float f, float p) => MathF.Pow(f, p);
    public static float Cos(float f) => MathF.Cos(f);
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static float Repeat(float t, float length) => Clamp(t - MathF.Floor(t / length) * length, 0, length);
    // target - current, the short way round, in -180..180.
    public static float DeltaAngle(float current, float target) => Repeat(target - current + 180, 360) - 180;
  }

  public static class Random {
    static System.Random rng = new System.Random();
    /// <summary>
    /// A seed repeats its own sequence here, but not the numbers Unity gives for the same seed.
    /// </summary>
    public static void InitState(int seed) => rng = new System.Random(seed);
    // max excluded
    public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
    /// <summary>
    /// Never returns max, as NextDouble stays below 1; Unity's float Range can return max.
    /// </summary>
    public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
  }
}
