/*
 * Pause menu buttons. Each restores Time.timeScale to 1, which is global and persists across scene
 * loads, before resuming, reloading the Level scene or going to the Main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DialogPause : MonoBehaviour {

	public void onContinue(){
		ClickSound.play ();
		Time.timeScale = 1;
		Destroy (this.gameObject);
	}

	public void onRestart(){
		BattleController.isStartDialog = false;
		ClickSound.play ();
		Time.timeScale = 1;
		Game.instance.loadingScreen ();
		SceneManager.LoadScene ("Level");
	}

	public void onHangar(){
		ClickSound.play ();
		Time.timeScale = 1;
		Game.instance.loadingScreen ();
		SceneManager.LoadScene ("Main");
	}
}
