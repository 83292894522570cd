// Stands in for the blur image effect on the main camera (a renderer effect): it does nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	public class BlurOptimized : MonoBehaviour {
	}
}
