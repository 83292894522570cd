/*
 * Shows the victory result for the level just played. init pays the battle reward into the current
 * campaign and grades the three stars against the level's thresholds, using the Canvas
 * BattleController's time and player health. It unlocks the next level on a first clear and saves;
 * onOk then returns to the level list.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogLevelCompleate : MonoBehaviour {

	public Text star1Text;
	public Text star2Text;
	public Text star3Text;

	public Text additionalCash, totalCash, bonusCash, bonusT;

	public Sprite normalSprite;
	public Image star2, star3;

	/// <summary>
	/// Star thresholds from the current level's row: column 0 is the minimum health percent and
	/// column 1 the time limit in seconds. Both stay 0 for any other tank type.
	/// </summary>
	int percent;
	int time;

	public void init(int cash){
		switch (Game.CurrentTankTypeCampaign.type) {
		case TANK_TYPE.TANK:
			percent = Game.levelStarsTanls [Game.currentLevel - 1, 0];
			time = Game.levelStarsTanls [Game.currentLevel - 1, 1];
			break;
		case TANK_TYPE.AT_SPG:
			percent = Game.levelStarsAtSpgs [Game.currentLevel - 1, 0];
			time = Game.levelStarsAtSpgs [Game.currentLevel - 1, 1];
			break;
		case TANK_TYPE.SPG:
			percent = Game.levelStarsSpgs [Game.currentLevel - 1, 0];
			time = Game.levelStarsSpgs [Game.currentLevel - 1, 1];
			break;
		}

		// For example, a limit of 65 seconds gives mm 1 and ss 5, shown as 1:05.
		int ss = time % 60;
		int mm = time / 60;

		star1Text.text = Localization.instance.Get ("task1");
		star2Text.text = Localization.instance.Get ("task2").Replace ("%1", mm + ":" + (ss < 10 ? "0" : string.Empty) + ss);
		star3Text.text = Localization.instance.Get ("task3").Replace ("%1", percent.ToString ());

		additionalCash.text = "+" + Game.priceToFormat (cash);

		// Bonus example for cash 300: premium doubles it to 600, an online non-premium player gets
		// 150 more, and offline gets none. Scores are a third of the total by integer division, so
		// 450 gives 150.
		int bCash = 0;
		if (Game.isPremium) {
			bCash = cash;
			bonusT.text = Localization.instance.Get ("premiumBonus");
			bonusCash.text = "+" + Game.priceToFormat (bCash);
		} else {
			bonusT.text = Localization.instance.Get ("internetAccess");
			if (Game.IsConnected ()) {
				bCash = (int)(cash * 0.5f);
				bonusCash.text = "+" + Game.priceToFormat (bCash);
			} else {
				bonusCash.text = "0";
			}
		}
		Game.CurrentTankTypeCampaign.cash += cash + bCash;
		Game.instance.addScores((cash + bCash) / 3);
		totalCash.text = Game.priceToFormat (Game.CurrentTankTypeCampaign.cash);

		//GRADE
		Level playedLevel = Game.CurrentTankTypeCampaign.levels [Game.currentLevel - 1];
		BattleController bc = GameObject.Find ("Canvas").GetComponent<BattleController> ();

		// A first clear appends the following level, except after level 15, the last of the 15
		// slots SelectLevel shows.
		if (playedLevel.grade1 == 0) {
			playedLevel.grade1 = 1;
			//Open next level
			if (playedLevel.id != 15) {
				Level level = new Level ();
				level.tankTypeCampaign = Game.CurrentTankTypeCampaign;
				level.tankType = Game.CurrentTankTypeCampaign.type;
				level.id = playedLevel.id + 1;
				level.grade1 = 0;
				level.grade2 = 0;
				level.grade3 = 0;
				Game.CurrentTankTypeCampaign.levels.Add (level);
			}
		}

		// Grades only go from 0 to 1; a missed star greys its icon only when it was never earned
		// before.
		if (bc.time <= time) {
			playedLevel.grade2 = 1;
		} else if (playedLevel.grade2 != 1) {
			star2.sprite = normalSprite;
		}

		// Example: 45 of 60 hp is 75 percent, which earns the star for a threshold of 70.
		if (((float)bc.playerTank.battleTank.hp / bc.playerTank.battleTank.maxHp) * 100 >= percent) {
			playedLevel.grade3 = 1;
		} else if (playedLevel.grade3 != 1) {
			star3.sprite = normalSprite;
		}
		Game.instance.saveGame ();
		Game.instance.updateStars ();
		GPGS.instance.afterBattle ();
	}

	public void onOk(){
		ClickSound.play ();
		StateController.state = STATE.SELECT_LEVEL;
		Game.instance.loadingScreen ();
		SceneManager.LoadScene ("Main");
		Destroy (this.gameObject);
	}
}
