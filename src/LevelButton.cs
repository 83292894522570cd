/*
 * One level slot on the level list. init with a Level shows its number and three grade stars and
 * enables the button. With null it shows a lock, the given number and empty stars, and disables
 * the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {

	public Sprite fullStar, emptyStar, greenS;

	public GameObject lockGO;

	public Text numberText;

	public Image[] stars;

	int lvl;

	public void init (Level level, int num = 0) {
		if (level != null) {
			numberText.text = level.id.ToString ();
			lvl = level.id;

			if (level.grade1 == 1) {
				stars [0].sprite = fullStar;
			} else {
				stars [0].sprite = emptyStar;
			}

			if (level.grade2 == 1) {
				stars [1].sprite = fullStar;
			} else {
				stars [1].sprite = emptyStar;
			}

			if (level.grade3 == 1) {
				stars [2].sprite = fullStar;
			} else {
				stars [2].sprite = emptyStar;
			}

			GetComponent<Button> ().enabled = true;
			lockGO.SetActive (false);
		} else {
			GetComponent<Button> ().enabled = false;
			lockGO.SetActive (true);
			numberText.text = num.ToString ();
			for (int i = 0; i < 3; i++) {
				stars [i].sprite = emptyStar;
			}
		}
	}
	
	/// <summary>
	/// lvl is set only for unlocked levels, whose buttons are the enabled ones.
	/// </summary>
	public void onClick () {
		ClickSound.play ();
		Game.currentLevel = lvl;
		GameObject.Find ("Canvas").GetComponent<StateController> ().onSelectTank ();
	}
}
