using UnityEngine;

/// <summary>
/// Explosive barrel on a map piece; a shell's blast sets it off.
/// </summary>
public class Barrel : MonoBehaviour {
	public Object EXPLOSION;

	float radius = 7f;
	float power = 30000f;
	bool active = true;

	/// <summary>
	/// The active flag makes repeat calls in the same frame explode it only once.
	/// </summary>
	public void onExplode () {
		if (active) {
			active = false;

			GameObject go = (GameObject)Instantiate (EXPLOSION);
			go.transform.position = transform.position;

			// The sound is put on the explosion because this barrel is destroyed right away.
			AudioSource source = go.AddComponent<AudioSource> ();
			source.clip = PlayerTank.DEATH_AUDIO;
			if (Game.isSound) {
				source.Play ();
			}

			foreach (Collider hit in Physics.OverlapSphere (transform.position, radius)) {
				Rigidbody rb = hit.GetComponent<Rigidbody> ();
				if (rb != null) {
					rb.AddExplosionForce (power, transform.position, radius, 3.0F);
				}
			}

			Destroy (gameObject);
		}
	}
}
