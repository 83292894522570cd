/*
 * Walks through whole player journeys by sending Host commands through Play.run, then checks scene
 * objects, their components, the static Game state and PlayerPrefs. Each test starts from the
 * fresh game that Play's constructor builds, so no progress carries from one test to the next. The
 * helpers look objects up by name on every call because screens, dialogs and battles are rebuilt
 * between commands. Most tests begin with toHangar or toBattle, then send button handlers or issue
 * frames, place, collide and trigger commands. Refusals come back in the text that run returns.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One walk-through a job of the game, driven by the start's commands as a player would.
/// </summary>
public class JobTests : Play
{
  // The active object of that name; a dialog may keep its copy's "(Clone)".
  static GameObject find (string name)
  {
    // The plain name is tried first, so an object and its clone coexisting resolves to the plain
    // one.
    return GameObject.Find(name) ?? GameObject.Find(name + "(Clone)");
  }

  static T get<T> (string name)
  {
    return find(name).GetComponent<T>();
  }

  static string text (string name)
  {
    return get<Text>(name).text;
  }

  static bool masked (string campaign)
  {
    // Looks only among the campaign object's direct children; a missing Mask child throws and
    // fails the test.
    return GameObject.Find(campaign).transform.FindChild("Mask").gameObject.activeSelf;
  }

  /// <summary>
  /// Read anew on each call so the tank of a restarted battle is returned, not a destroyed one.
  /// </summary>
  static PlayerTank player ()
  {
    return get<BattleController>("Canvas").playerTank;
  }

  static EnemyTank enemy1 ()
  {
    // Takes the first entry of the creator's list; in level 1 that list holds a single enemy.
    return get<LevelCreator>("Canvas").enemyTanks[0].GetComponent<EnemyTank>();
  }

  // After a reload the player fires and the shell meets the target.
  static void shoot (string target)
  {
    run("frames 151", "send Canvas onFire", "frames 1", "collide Shell " + target + " 50", "frames 1");
  }

  // What the commands printed, with what went to the console.
  static string printed (params string[] lines)
  {
    // The previous writer is kept so the finally block can restore it even when an assertion
    // inside run throws.
    TextWriter console = Console.Out;
    StringWriter output = new StringWriter();
    Console.SetOut(output);
    try
    {
      // Host output comes first, then whatever the game wrote through Console, such as the
      // Debug.Log and OpenURL lines of the stub.
      return run(lines) + output;
    }
    finally
    {
      Console.SetOut(console);
    }
  }

  [Fact]
  public void campaignScreenShowsStarsAndClosedCampaignsOfferPremium ()
  {
    run("send Canvas onStartScreenTap");
    // Starts at zero stars out of the total, since Play clears PlayerPrefs before each test.
    Assert.Equal("0/405", text("starsText"));
    Assert.False(masked("Germany"));
    Assert.True(masked("USA"));
    Assert.True(masked("USSR"));
    // Both closed campaigns are tapped; each one should add its own premium dialog.
    run("send USA onUSA", "send USSR onUSSR");
    // Two DialogPremium children mean the second tap did not replace the first dialog, and the
    // state check shows the player never left campaign selection.
    Assert.Equal(2, GameObject.Find("Canvas").transform.Cast<Transform>().Count(t => t.name == "DialogPremium"));
    Assert.Equal(STATE.SELECT_CAMPAIGN, StateController.state);
  }

  [Fact]
  public void levelChoiceShowsProgressAndOpenLevelLeadsToHangar ()
  {
    // Setting only grade2 before the level list is built should light only the middle of the three
    // stars.
    Game.instance.campaigns[0].tankTypeCampaigns[0].levels[0].grade2 = 1;
    run("send Canvas onStartScreenTap", "send Germany onGermany", "send SelectType onTank");
    LevelButton first = get<LevelButton>("Level1");
    Assert.Equal("1", first.numberText.text);
    Assert.False(first.lockGO.activeSelf);
    Assert.Equal(new[] { "emptyStar", "fullStar", "emptyStar" }, first.stars.Select(s => s.sprite.name));
    Assert.True(get<LevelButton>("Level15").lockGO.activeSelf);
    // A command sent to a disabled button is refused in the output rather than reported as an
    // error, so run does not fail on it.
    Assert.Contains("refused: Level2 is disabled", run("send Level2 onClick"));
    run("send Level1 onClick");
    Assert.NotNull(GameObject.Find("SelectTank"));
    Assert.Null(GameObject.Find("SelectLevel"));
    Assert.Equal(1, Game.currentLevel);
  }

  [Fact]
  public void hangarShowsTankStatsCashAndSwitchesToAnotherOpenTank ()
  {
    toHangar();
    Assert.Equal("Falke", text("tankNameT"));
    Assert.Equal("200", text("hpT"));
    Assert.Equal("0", text("cashText"));
    Assert.Contains("refused: Tank2 is disabled", run("toggle Tank2"));
    // Opening the second tank and giving it one hp grade only shows after the hangar is left and
    // rebuilt through Level1.
    Game.CurrentTankTypeCampaign.tanks[1].isOpen = 1;
    Game.CurrentTankTypeCampaign.tanks[1].hp = 1;
    run("send SelectTank onBack", "send Level1 onClick", "toggle Tank2");
    Assert.Equal("Habicht", text("tankNameT"));
    // 312 is Habicht's hp with one grade; grade 0 of the first tank showed 200.
    Assert.Equal("312", text("hpT"));
    Assert.Equal(2, Game.currentTank.id);
    Transform shown = GameObject.Find("TankContainer").transform;
    // Exactly one model remains in the container, so switching removes the previous tank's model.
    Assert.StartsWith("Habicht", Assert.Single(shown.Cast<Transform>()).name);
  }

  [Fact]
  public void upgradeShowsPriceAndNextValueSpendsCashAndSaves ()
  {
    toHangar();
    run("send PENETRATION onUpgrade 0");
    DialogUpgrade dialog = get<DialogUpgrade>("DialogUpgrade");
    // With cash 0 the 500 price cannot be paid; the dialog still shows the price and the value
    // after the upgrade.
    Assert.Equal("500", dialog.priceText.text);
    Assert.EndsWith(" to 50", dialog.text.text);
    run("send DialogUpgrade onUpgrade");
    // The failed purchase leaves the grade at 0, closes the dialog and writes no progress.
    Assert.Equal(0, Game.currentTank.penetration);
    Assert.Null(find("DialogUpgrade"));
    Assert.False(PlayerPrefs.HasKey("progress"));
    Game.CurrentTankTypeCampaign.cash = 1200;
    run("send PENETRATION onUpgrade 0", "send DialogUpgrade onUpgrade");
    Assert.Equal(1, Game.currentTank.penetration);
    // 1200 − 500 = 700 is left after the paid upgrade, which also saves progress.
    Assert.Equal("700", text("cashText"));
    Assert.Equal("50", text("penetrationT"));
    Assert.True(PlayerPrefs.HasKey("progress"));
  }

  [Fact]
  public void fullyUpgradedNewestTankOffersNextTankForItsCost ()
  {
    toHangar();
    Tank tank = Game.currentTank;
    // Grade 3 on every stat counts as fully upgraded, so the hangar offers the next tank and
    // disables the HP upgrade.
    tank.penetration = tank.rof = tank.damage = tank.hp = tank.armor = 3;
    Game.CurrentTankTypeCampaign.cash = 7000;
    run("send SelectTank onBack", "send Level1 onClick");
    TPUnlockTank offer = get<TPUnlockTank>("TPUnlockTank");
    Assert.Equal("Habicht", offer.nameT.text);
    // The cost shows a space as thousands separator; 7000 is below 8000, so the first unlock
    // attempt must be refused.
    Assert.Equal("8 000", offer.costT.text);
    Assert.Contains("refused: HP is disabled", run("send HP onUpgrade 3"));
    run("send TPUnlockTank onUnlock");
    Assert.True(get<TankWidget>("Tank2").lockGO.activeSelf);
    Game.CurrentTankTypeCampaign.cash = 9000;
    run("send TPUnlockTank onUnlock");
    // 9000 − 8000 leaves 1 000, the lock goes and the offer closes.
    Assert.Equal("1 000", text("cashText"));
    Assert.False(get<TankWidget>("Tank2").lockGO.activeSelf);
    Assert.Null(GameObject.Find("TPUnlockTank"));
  }

  [Fact]
  public void watchedVideoPaysRewardAndUnfinishedOnePaysNothing ()
  {
    toHangar();
    Assert.Null(GameObject.Find("WatchVideo"));
    // The video offer only appears after one frame has run in the hangar.
    run("frames 1");
    Assert.Equal("1 000", get<WatchVideo>("WatchVideo").rewardT.text);
    run("send WatchVideo onWatch");
    Assert.Equal("1 000", text("cashText"));
    Assert.Equal("1 000", get<DialogReward>("DialogReward").priceT.text);
    // With an unfinished video the second watch shows DialogOk and the cash stays at the 1000 from
    // the first reward.
    UnityAds.finishes = false;
    run("send WatchVideo onWatch");
    Assert.NotNull(find("DialogOk"));
    Assert.Equal(1000, Game.CurrentTankTypeCampaign.cash);
  }

  [Fact]
  public void premiumIsGrantedOnlyWhenPaidAndDoublesBattleReward ()
  {
    toHangar();
    run("send PremiumButton onPremium", "frames 1");
    Assert.Equal("BUY", get<DialogPremium>("DialogPremium").priceT.text);
    // Billing.paid is false from Play's constructor, so buying closes the dialog without granting
    // premium.
    run("send DialogPremium onBuy");
    Assert.False(Game.isPremium);
    Assert.Null(GameObject.Find("DialogPremium"));
    Billing.paid = true;
    run("send PremiumButton onPremium", "send DialogPremium onBuy");
    Assert.True(Game.isPremium);
    Assert.Null(GameObject.Find("PremiumButton"));
    run("send SelectTank onBattle", "frames 1", "send DialogStart onOk");
    // The battle's earned cash is set directly; the +300 bonus doubles it, giving 600 in the
    // campaign.
    player().battleTank.cash = 300;
    run("trigger player END_LEVEL_POINT");
    Assert.Equal("+300", get<DialogLevelCompleate>("DialogLevelCompleate").bonusCash.text);
    Assert.Equal(600, Game.CurrentTankTypeCampaign.cash);
  }

  [Fact]
  public void settingsAreSavedAndResetStartsNewGameKeepingThem ()
  {
    run("send Canvas onStartScreenTap", "send Germany onGermany", "send SelectType onSettings", "frames 1");
    run("send DialogSettings onSound", "send DialogSettings onMusic", "send DialogSettings onHigh");
    // The default 1 makes the check fail if the key was never written, so these prove onSound and
    // onMusic stored 0.
    Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
    Assert.Equal(0, PlayerPrefs.GetInt("music", 1));
    Assert.Equal(2, PlayerPrefs.GetInt("quality"));
    Assert.False(get<AudioSource>("Canvas").isPlaying);
    Game.CurrentTankTypeCampaign.cash = 5000;
    // Reset clears the campaign cash and returns to the start screen while the sound setting and
    // silent music remain.
    run("send DialogSettings onResset", "frames 1");
    Assert.Equal(0, Game.CurrentTankTypeCampaign.cash);
    Assert.NotNull(GameObject.Find("StartScreen"));
    Assert.False(Game.isSound);
    Assert.False(get<AudioSource>("Canvas").isPlaying);
  }

  [Fact]
  public void battleStartLaysOutLevelBindsCameraAndGoalsDialogHoldsClock ()
  {
    toHangar();
    run("send SelectTank onBattle", "frames 10");
    // Six map pieces make up level 1: start, four middle pieces and finish.
    Assert.Equal(6, Engine.roots().Count(g => g.name.StartsWith("Map")));
    Assert.Equal(75, enemy1().transform.position.z, 3);
    Assert.Equal(5, player().transform.position.z, 3);
    // The clock stays at 0 until the goals dialog is confirmed.
    Assert.Equal(0, get<BattleController>("Canvas").time);
    run("send DialogStart onOk", "place player 60", "frames 1");
    Assert.True(get<BattleController>("Canvas").time > 0);
    Assert.Equal(71, GameObject.Find("Main Camera").transform.position.z, 3);
    Assert.Equal(53f / 268, get<BattleController>("Canvas").levelProgress.value, 3);
  }

  [Fact]
  public void controlsAimFirePauseRestartAndLeave ()
  {
    toBattle();
    TankController tank = player().GetComponent<TankController>();
    // Collects the WheelCollider of each direct child; children without one are filtered out.
    WheelCollider[] wheels = tank.transform.Cast<Transform>().Select(t => t.GetComponent<WheelCollider>()).Where(w => w != null).ToArray();
    Assert.Equal(2, wheels.Length);
    run("send Canvas onRight", "frames 1");
    // Turning right drives both wheels with torque 900 and no brake; stopping sets torque 0 and
    // brake 300.
    Assert.All(wheels, w => Assert.Equal((900f, 0f), (w.motorTorque, w.brakeTorque)));
    run("send Canvas onRightStop", "frames 1");
    Assert.All(wheels, w => Assert.Equal((0f, 300f), (w.motorTorque, w.brakeTorque)));
    run("send Canvas onUp", "frames 100", "send Canvas onUpStop");
    // localEulerAngles.x lies in 0..360, so DeltaAngle from 0 turns e.g. 350 into −10, which lets
    // raised and lowered gun angles be compared as signed values.
    Assert.InRange(Mathf.DeltaAngle(0, tank.gun.localEulerAngles.x), -10.3f, -9.9f);
    run("send Canvas onDown", "frames 100");
    Assert.InRange(Mathf.DeltaAngle(0, tank.gun.localEulerAngles.x), 2.5f, 2.8f);
    run("send Canvas onFire");
    // A new shell starts exactly at the gun point.
    Assert.Equal(tank.gunPoint.position, find("Shell").transform.position);
    run("frames 1", "send Canvas onPause");
    // One frame after firing the reload slider is below full, and pausing sets the time scale to
    // 0.
    Assert.True(get<GUIReloading>("UIReloading").slider.value < 1);
    Assert.Equal(0, Time.timeScale);
    run("send DialogPause onContinue");
    Assert.Equal(1, Time.timeScale);
    run("send Canvas onPause", "send DialogPause onRestart", "frames 1");
    // Restart removes the flying shell and leaves the battle active.
    Assert.Null(find("Shell"));
    Assert.True(get<BattleController>("Canvas").isActive);
    run("send Canvas onPause", "send DialogPause onHangar", "frames 1");
    Assert.NotNull(GameObject.Find("SelectTank"));
  }

  [Fact]
  public void shellsDamagePayAndKillEnemyAndBlastBreaksBarrelAndBox ()
  {
    toBattle();
    run("place player 43");
    EnemyTank enemy = enemy1();
    shoot("enemy1");
    // Enemies start with 100 hp, so the damage is what is missing from 100.
    int damage = 100 - enemy.battleTank.hp;
    Assert.True(enemy.isActive);
    Assert.Equal("-" + damage, enemy.guiHPBar.damageT.text);
    Assert.Equal(enemy.battleTank.hp / 100f, enemy.guiHPBar.slider.value, 3);
    // Shell hits pay (int)(damage × 1.6) / 2; a 40 hit gives 64 / 2 = 32.
    Assert.Equal((int)(damage * 1.6f) / 2, player().battleTank.cash);
    shoot("enemy1");
    // Three hits of at least 36 each exceed 100 hp, so the enemy dies and its collider is turned
    // off.
    shoot("enemy1");
    Assert.False(enemy.GetComponent<Collider>().enabled);
    Assert.Equal(1, Game.killedTanks);
    run("place player 187");
    shoot("Barrel");
    // After the shot, two Barrel children should remain across all root objects.
    Assert.Equal(2, Engine.roots().Sum(g => g.transform.Cast<Transform>().Count(t => t.name == "Barrel")));
    run("place player 207");
    shoot("Box");
    Assert.Null(GameObject.Find("Box"));
    Assert.NotNull(GameObject.Find("BoxCrash(Clone)"));
    run("frames 60");
    // The crash debris is gone again after 60 frames.
    Assert.Null(GameObject.Find("BoxCrash(Clone)"));
    // Uses the object's bool conversion, which in Unity is false once the object is destroyed.
    Assert.False(enemy);
  }

  [Fact]
  public void enemyInRangeFiresAndRammingDamagesBothAndPays ()
  {
    toBattle();
    run("place player 60", "frames 2");
    // With the player placed at 60 the enemy fires within two frames, and the shell found belongs
    // to the enemy.
    Assert.False(find("Shell").GetComponent<Shell>().battleTank.isPlayerTank);
    run("collide Shell player 50");
    Assert.True(player().battleTank.hp < 200);
    int hp = player().battleTank.hp;
    run("collide player enemy1 10", "frames 1");
    // A ram at speed 10 costs the player 50 and the enemy 50, and pays (int)(50 × 1.6) / 2 = 40.
    Assert.Equal(hp - 50, player().battleTank.hp);
    Assert.Equal(50, enemy1().battleTank.hp);
    Assert.Equal("-50", enemy1().guiHPBar.damageT.text);
    Assert.Equal(40, player().battleTank.cash);
    // The second, faster ram finishes the enemy and counts as a ramming kill.
    run("collide player enemy1 20");
    Assert.True(enemy1().battleTank.isDead);
    Assert.Equal(1, Game.ramKilledTanks);
  }

  [Fact]
  public void victoryPaysBonusAwardsStarsOpensNextLevelAndReturnsToLevels ()
  {
    toBattle();
    player().battleTank.cash = 300;
    run("network on", "trigger player END_LEVEL_POINT");
    DialogLevelCompleate won = get<DialogLevelCompleate>("DialogLevelCompleate");
    // Online without premium the bonus is half the earned cash: 300 / 2 = 150, for a total of 450.
    Assert.Equal("+300", won.additionalCash.text);
    Assert.Equal("+150", won.bonusCash.text);
    Assert.Equal("450", won.totalCash.text);
    Assert.Equal(3, Game.stars);
    Assert.True(PlayerPrefs.HasKey("progress"));
    run("send DialogLevelCompleate onOk", "frames 1");
    Assert.NotNull(GameObject.Find("SelectLevel"));
    // The win unlocks Level2 and lights the third star of Level1.
    Assert.False(get<LevelButton>("Level2").lockGO.activeSelf);
    Assert.Equal("fullStar", get<LevelButton>("Level1").stars[2].sprite.name);
  }

  [Fact]
  public void defeatPaysSavesAndOffersRestartOrHangar ()
  {
    toBattle();
    // The 10 ram pays 40, and the 100 ram kills the player.
    run("frames 1", "collide player enemy1 10", "collide player enemy1 100");
    Assert.Equal("+40", get<DialogTankCrashed>("DialogTankCrashed").additionalCash.text);
    Assert.Equal(40, Game.CurrentTankTypeCampaign.cash);
    Assert.True(PlayerPrefs.HasKey("progress"));
    Assert.False(get<BattleController>("Canvas").isActive);
    // Once the player is dead its collider is off, so later collisions are refused and the finish
    // trigger pays nothing more.
    Assert.Contains("refused: player's collider is off", run("collide player enemy1 20", "trigger player END_LEVEL_POINT"));
    Assert.Equal(40, Game.CurrentTankTypeCampaign.cash);
    Assert.Null(GameObject.Find("DialogLevelCompleate"));
    run("send DialogTankCrashed onRestart", "frames 1");
    // Restart brings back a living player tank.
    Assert.False(player().battleTank.isDead);
    run("collide player enemy1 100", "send DialogTankCrashed onHangar", "frames 1");
    // Going back to the hangar shows the 40 paid at defeat.
    Assert.Equal("40", text("cashText"));
  }

  [Fact]
  public void progressIsKeptEncryptedBetweenRuns ()
  {
    toHangar();
    Game.CurrentTankTypeCampaign.cash = 1000;
    // 1000 − 500 leaves 500, and one hp grade turns 200 into 240.
    run("send HP onUpgrade 3", "send DialogUpgrade onUpgrade");
    // Only the engine and host are restarted; PlayerPrefs.DeleteAll from Play's constructor is not
    // called, so the saved progress is what brings the cash and grade back.
    Engine.reset();
    Host.setup();
    toHangar();
    Assert.Equal("500", text("cashText"));
    Assert.Equal("240", text("hpT"));
    // Neither a brace nor the field name appears, so progress is not stored as plain JSON.
    Assert.DoesNotContain("{", PlayerPrefs.GetString("progress"));
    Assert.DoesNotContain("cash", PlayerPrefs.GetString("progress"));
  }

  [Fact]
  public void battleIsReportedToLeaderboardAndAchievements ()
  {
    toBattle();
    player().battleTank.cash = 300;
    // Sets the kill count directly before the battle ends, so the report lines below reflect it.
    Game.killedTanks = 5001;
    Social.ReportProgress("ACHIEVEMENT_DESTROY_5000_ID", 100, done => {});
    // Wins level 1 offline without premium, so no bonus is added: 300 earned gives 300 / 3 = 100
    // score, the value expected on the leaderboard.
    run("trigger player END_LEVEL_POINT", "send DialogLevelCompleate onOk", "frames 1", "send Level1 onClick");
    // The reports are written to the console, which is why printed is used instead of run.
    string shown = printed("send SelectTank onLeaderboard", "send SelectTank onAchievements");
    Assert.Contains("leaderboard LEADERBOARD_ID: 100", shown);
    Assert.Contains("achievement ACHIEVEMENT_LOSE_ANY_STAR_ID: 3 steps", shown);
    Assert.Contains("achievement ACHIEVEMENT_KILL_ID: 1 steps", shown);
    Assert.Contains("achievement ACHIEVEMENT_DESTROY_50000_ID: 5001 steps", shown);
  }

  [Fact]
  public void localizedTextRateDialogFpsLabelAndClickSound ()
  {
    AudioSource click = get<AudioSource>("Game");
    // The click sound lives on the Game object and has not played before the first tap.
    Assert.False(click.isPlaying);
    string shown = printed("send Canvas onStartScreenTap", "send Canvas onRate", "send DialogRate onRate");
    Assert.True(click.isPlaying);
    Assert.Contains("open URL: market://", shown);
    Assert.Null(find("DialogRate"));
    run("send Germany onGermany", "frames 1");
    // The class label is filled from the localization table.
    Assert.Equal("Tank destroyer", text("AT-SPG"));
    run("send SelectType onTank", "send Level1 onClick", "send SelectTank onBattle", "frames 1");
    // The stub's GUI.labels collects the label texts drawn during OnGUI; one of them must end in
    // the fps suffix.
    Assert.Contains(GUI.labels, l => l.EndsWith(" fps)"));
  }
}
