/*
 * Checks the game rules beneath the journeys: stat upgrades, damage, level progress, payouts,
 * stars, level unlocking, ramming, campaign thresholds, map layout, enemy placement, saving and
 * localization. Each test either edits the Game model directly before building the scene or
 * reaches the rules through Play's Host commands, then reads the resulting numbers. The properties
 * at the top search the scene again on every access, so they follow objects rebuilt by a restart
 * or a new battle. CipherTests, which needs no game, checks the two ciphers that progress and
 * saved values rest on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the jobs rest on, reached through the game as it joins them.
/// </summary>
public class RuleTests : Play
{
  /// <summary>
  /// Every read searches the scene again, so these remain valid across rebuilt battles.
  /// </summary>
  static BattleController bc => GameObject.Find("Canvas").GetComponent<BattleController>();
  static LevelCreator creator => GameObject.Find("Canvas").GetComponent<LevelCreator>();
  static BattleTank player => bc.playerTank.battleTank;
  static BattleTank enemy => creator.enemyTanks[0].GetComponent<EnemyTank>().battleTank;
  static TankTypeCampaign germanTanks => Game.instance.campaigns[0].tankTypeCampaigns[0];

  /// <summary>
  /// Reopens the hangar through Level1; startLevel then sets the level to play, so again(15) still
  /// clicks Level1.
  /// </summary>
  static void again (int level = 1)
  {
    run("send Level1 onClick");
    startLevel(level);
  }

  static Level level (TankTypeCampaign tc, int id, int g1 = 0, int g2 = 0, int g3 = 0)
  {
    // A new open level with the given star grades, tied to the campaign and its tank type.
    return new Level { id = id, grade1 = g1, grade2 = g2, grade3 = g3, isOpen = 1, tankTypeCampaign = tc, tankType = tc.type };
  }

  [Fact]
  public void upgradesAddTwentyPercentOrTenFlatEnemiesGetHpRateDamageIsCappedAtHp ()
  {
    Tank t = germanTanks.tanks[0];
    t.hp = 2; t.damage = 1; t.rof = 3; t.armor = 2; t.penetration = 1;
    toBattle();
    Assert.True(player.isPlayerTank);
    // Upgrades are linear from the grade-0 values 200, 40, 20, 25 and 40: hp 200 × 1.4 = 280,
    // damage 40 × 1.2 = 48, rof 20 × 1.6 = 32, armor 25 + 2 × 10 = 45, penetration 40 + 10 = 50.
    Assert.Equal(new[] { 280, 280, 48, 32, 45, 50 }, new[] { player.hp, player.maxHp, player.damage, player.rof, player.armor, player.penetration });
    Assert.False(enemy.isPlayerTank);
    Assert.Equal(new[] { 100, 100, 40, 20, 25, 40 }, new[] { enemy.hp, enemy.maxHp, enemy.damage, enemy.rof, enemy.armor, enemy.penetration });
    // applyDamage returns the damage actually taken: 30, then 70 reaches exactly 0 and kills, then
    // nothing.
    Assert.Equal(30, enemy.applyDamage(30));
    Assert.False(enemy.isDead);
    Assert.Equal(70, enemy.applyDamage(70));
    Assert.True(enemy.isDead);
    Assert.Equal(0, enemy.applyDamage(10));
    // The damage is capped at the 280 hp that is left.
    Assert.Equal(280, player.applyDamage(1000));
    Assert.Equal(0, player.hp);
  }

  [Fact]
  public void levelProgressIsClampedBetweenStartAndEnd ()
  {
    toBattle();
    run("place player -10", "frames 1");
    // Positions before the start clamp to 0 and positions past the end clamp to 1.
    Assert.Equal(0f, bc.levelProgress.value);
    run("place player 141", "frames 1");
    Assert.Equal(0.5f, bc.levelProgress.value, 3);
    run("place player 400", "frames 1");
    Assert.Equal(1f, bc.levelProgress.value);
  }

  [Theory]
  [InlineData(true, false, false, 0)]
  [InlineData(true, false, true, 50)]
  [InlineData(true, true, true, 101)]
  [InlineData(false, false, false, 0)]
  [InlineData(false, false, true, 50)]
  [InlineData(false, true, false, 101)]
  public void payoutBonusIsDoubleForPremiumHalfWhenOnlineScoreIsAThird (bool won, bool premium, bool online, int bonus)
  {
    // Premium is set before the battle is built.
    Game.isPremium = premium;
    toBattle();
    run("network " + (online ? "on" : "off"));
    player.cash = 101;
    // Defeat goes through onDeath and victory through the finish trigger; both pay the same bonus
    // rules.
    run(won ? "trigger player END_LEVEL_POINT" : "send player onDeath");
    GameObject dialog = GameObject.Find(won ? "DialogLevelCompleate" : "DialogTankCrashed(Clone)");
    // A zero bonus shows as "0" without a plus sign.
    Assert.Equal(bonus == 0 ? "0" : "+" + bonus, dialog.transform.Find("bonusCash").GetComponent<Text>().text);
    Assert.Equal(101 + bonus, germanTanks.cash);
    // Score is the total paid divided by 3 in integers: 101 + 50 = 151 gives 50.
    Assert.Equal((101 + bonus) / 3, Game.scores);
  }

  [Fact]
  public void starsForTimeAndHealthAreKeptOnceEarnedFirstWinOpensTheNextLevelOnce ()
  {
    // Reaches the finish at that battle time, with that damage taken.
    void finish (float time, int damage)
    {
      bc.time = time;
      player.applyDamage(damage);
      run("trigger player END_LEVEL_POINT");
    }

    toBattle();
    // At 61 s with 50 of 200 hp left, only the first star is earned, and level 2 is added.
    finish(61, 150);
    DialogLevelCompleate d = GameObject.Find("DialogLevelCompleate").GetComponent<DialogLevelCompleate>();
    Assert.Equal("normalSprite", d.star2.sprite.name);
    Assert.Equal("normalSprite", d.star3.sprite.name);
    Level l1 = germanTanks.levels[0];
    Assert.Equal(new[] { 1, 0, 0 }, new[] { l1.grade1, l1.grade2, l1.grade3 });
    Assert.Equal(new[] { 1, 2 }, germanTanks.levels.Select(l => l.id));
    Assert.Equal(1, Game.stars);

    run("send DialogLevelCompleate onOk");
    again();
    // At 60 s with 60 hp left, all three stars are earned, yet no third level is added because
    // this is not the first win.
    finish(60, 140);
    Assert.Equal(new[] { 1, 1, 1 }, new[] { l1.grade1, l1.grade2, l1.grade3 });
    Assert.Equal(2, germanTanks.levels.Count);
    Assert.Equal(3, Game.stars);

    run("send DialogLevelCompleate onOk");
    again();
    // A slow, badly damaged run earns no star, but grades already earned are kept and the dialog
    // still shows them full.
    finish(1000, 190);
    d = GameObject.Find("DialogLevelCompleate").GetComponent<DialogLevelCompleate>();
    Assert.Equal("fullStar", d.star2.sprite.name);
    Assert.Equal("fullStar", d.star3.sprite.name);
    Assert.Equal(new[] { 1, 1, 1 }, new[] { l1.grade1, l1.grade2, l1.grade3 });
    Assert.Equal(3, Game.stars);

    run("send DialogLevelCompleate onOk");
    // Fills the list up to level 15 so the last level can be won.
    for (int i = 3; i <= 15; i++)
    {
      germanTanks.levels.Add(level(germanTanks, i));
    }
    again(15);
    run("trigger player END_LEVEL_POINT");
    Assert.Equal(1, germanTanks.levels[14].grade1);
    // Winning the last level adds no sixteenth level.
    Assert.Equal(15, germanTanks.levels.Count);
  }

  [Fact]
  public void shellsHitOnlyInRangeEnemyShellsPassThroughEnemies ()
  {
    toBattle();
    // From the start position the enemy is out of range, so the hit does nothing and pays nothing.
    run("send Canvas onFire", "frames 1", "collide Shell enemy1 50");
    Assert.Equal(100, enemy.hp);
    Assert.Equal(0, player.cash);
    run("frames 150", "place player 60", "frames 2");
    Assert.False(GameObject.Find("Shell(Clone)").GetComponent<Shell>().battleTank.isPlayerTank);
    // The enemy's own shell leaves enemy1 unharmed, and afterwards no shell clone is left in the
    // scene.
    run("collide Shell enemy1 50");
    Assert.Equal(100, enemy.hp);
    Assert.False(GameObject.Find("Shell(Clone)"));
    run("send Canvas onFire", "frames 1", "collide Shell enemy1 50");
    int damage = 100 - enemy.hp;
    Assert.InRange(damage, 36, 44);
    // An in-range hit deals 36 to 44 and pays, for example, (int)(40 × 1.6) / 2 = 32.
    Assert.Equal((int)(damage * 1.6f) / 2, player.cash);
  }

  [Theory]
  [InlineData(0, false)]
  [InlineData(12, true)]
  public void armorAbovePenetrationByTheRollRicochets (int armorGrade, bool ricochet)
  {
    // With the linear step seen above, grade 12 gives armor 25 + 12 × 10 = 145, far above an enemy
    // penetration of 40; grade 0 leaves armor at 25.
    germanTanks.tanks[0].armor = armorGrade;
    toBattle();
    run("place player 60", "frames 2", "collide Shell player 50");
    if (ricochet)
    {
      Assert.Equal(player.maxHp, player.hp);
    }
    else
    {
      Assert.InRange(player.maxHp - player.hp, 36, 44);
    }
  }

  [Fact]
  public void rammingDamageComesFromMassesAndSpeedEnemiesSpareEachOtherRammedEnemiesPay ()
  {
    toBattle();
    // A heavy enemy makes the mass part of the ramming damage large.
    creator.enemyTanks[0].GetComponent<Rigidbody>().mass = 5000;
    // A slow ram and a collision between enemies both leave every hp unchanged.
    run("collide player enemy1 1.3", "collide enemy1 enemy1 20");
    Assert.Equal(200, player.hp);
    Assert.Equal(100, enemy.hp);
    run("collide player enemy1 8.2");
    Assert.Equal(180, player.hp);
    // The 8.2 ram costs the player 20 and the enemy 61, paying (int)(61 × 1.6) / 2 = 97 / 2 = 48.
    Assert.Equal(39, enemy.hp);
    Assert.Equal(48, player.cash);
    run("collide player enemy1 20.2");
    Assert.Equal(130, player.hp);
    Assert.True(enemy.isDead);
    // The enemy only had 39 left, so the payment uses the capped 39: (int)(39 × 1.6) / 2 = 62 / 2
    // = 31.
    Assert.Equal(48 + 31, player.cash);
    Assert.Equal(1, Game.ramKilledTanks);
  }

  [Fact]
  public void campaignsOpenInOrderAt135And270Stars ()
  {
    // One star below each threshold keeps the next campaign closed; reaching 135 or 270 adds it at
    // the end.
    Game.stars = 134;
    run("send Canvas onStartScreenTap");
    Assert.Single(Game.instance.campaigns);
    Assert.True(GameObject.Find("USA").transform.Find("Mask").gameObject.activeSelf);
    Game.stars = 135;
    run("send Canvas onStartScreenTap");
    Assert.Equal(CAMPAIGN.USA, Game.instance.campaigns.Last().campaignType);
    Assert.False(GameObject.Find("USA").transform.Find("Mask").gameObject.activeSelf);
    Game.stars = 269;
    run("send Canvas onStartScreenTap");
    Assert.Equal(2, Game.instance.campaigns.Count);
    Game.stars = 270;
    run("send Canvas onStartScreenTap");
    Assert.Equal(CAMPAIGN.USSR, Game.instance.campaigns.Last().campaignType);
    // After campaigns are removed, the next tap adds the missing ones back in order.
    Game.instance.campaigns.RemoveRange(1, 2);
    run("send Canvas onStartScreenTap");
    Assert.Equal(new[] { CAMPAIGN.GERMANY, CAMPAIGN.USA, CAMPAIGN.USSR }, Game.instance.campaigns.Select(c => c.campaignType));
  }

  [Fact]
  public void piecesChainAtEndPointsGermanyTankLevel1HasOneEnemyOnTheFirstPoint ()
  {
    toBattle();
    // maps is non-public, so it is read through reflection.
    List<GameObject> maps = (List<GameObject>)typeof(LevelCreator).GetField("maps", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(creator);
    Assert.Equal(new[] { "MapStart", "Map43", "Map43", "Map43", "Map50", "MapFinish" }, maps.Select(m => m.name));
    Assert.Equal(0f, maps[0].transform.position.z);
    for (int i = 1; i < maps.Count; i++)
    {
      // Each piece after the first is stretched to z scale 5 and starts at the previous piece's
      // EndPoint, so piece i lies at 50 × i.
      Assert.Equal(5f, maps[i].transform.localScale.z);
      Assert.Equal(maps[i - 1].transform.Find("EndPoint").position.z, maps[i].transform.position.z);
      Assert.Equal(50f * i, maps[i].transform.position.z);
    }
    Assert.Single(creator.enemyTanks);
    Assert.Equal(1, enemy.infoTank.id);
    Assert.Equal(75f, creator.enemyTanks[0].transform.position.z);
    Assert.Equal(5f, creator.playerTank.transform.position.z);
    // The route runs from the player's start at 5 to the end at 275.
    Assert.Equal(new[] { 5f, 275f }, new[] { creator.startPoint.z, creator.endPoint.z });
  }

  [Fact]
  public void enemiesBeyondTheSpawnPointsAreDropped ()
  {
    // Renames the spawn point in the prefab that Resources returns, so the level built afterwards
    // has one point fewer there.
    Resources.Load<GameObject>("Maps/Map44").transform.Find("TankPoint").name = "Rock";
    toBattle(4);
    Assert.Equal(new[] { 2, 4, 3 }, creator.enemyTanks.Select(e => e.GetComponent<EnemyTank>().battleTank.infoTank.id));
    Assert.Equal(new[] { 125f, 275f, 325f }, creator.enemyTanks.Select(e => e.transform.position.z));
  }

  [Fact]
  public void savedProgressComesBackInANewGame ()
  {
    Game g = Game.instance;
    // Adds the second campaign, whose third tank-type campaign is the SPG one.
    g.createCampaign(2);
    TankTypeCampaign tc = g.campaigns[1].tankTypeCampaigns[2];
    tc.cash = 1234;
    tc.tanks[1].isOpen = 1;
    tc.tanks[1].rof = 2;
    tc.tanks[0].armor = 3;
    tc.levels[0].grade1 = tc.levels[0].grade3 = 1;
    tc.levels.Add(level(tc, 2, 0, 1, 0));
    Game.scores = 77; Game.killedTanks = 5; Game.ramKilledTanks = 2; Game.isPremium = true;
    g.saveGame();
    // The saved text does not contain the field name.
    Assert.DoesNotContain("campaigns", PlayerPrefs.GetString("progress"));
    Game.scores = Game.killedTanks = Game.ramKilledTanks = 0; Game.isPremium = false;
    // A second Game component loads the saved progress during its first frame and becomes
    // Game.instance.
    new GameObject("Game2").AddComponent<Game>();
    run("frames 1");
    Assert.NotSame(g, Game.instance);
    Assert.Equal(new[] { CAMPAIGN.GERMANY, CAMPAIGN.USA }, Game.instance.campaigns.Select(c => c.campaignType));
    tc = Game.instance.campaigns[1].tankTypeCampaigns[2];
    Assert.Equal(TANK_TYPE.SPG, tc.type);
    Assert.Equal(1234, tc.cash);
    Assert.Equal(new[] { 1, 1, 0 }, tc.tanks.Take(3).Select(t => t.isOpen));
    Assert.Equal(2, tc.tanks[1].rof);
    Assert.Equal(3, tc.tanks[0].armor);
    Assert.Equal(new[] { 1, 0, 1, 2, 0, 1, 0 }, new[] { tc.levels[0].grade1, tc.levels[0].grade2, tc.levels[0].grade3, tc.levels[1].id, tc.levels[1].grade1, tc.levels[1].grade2, tc.levels[1].grade3 });
    // The stars are counted again from the grades: 2 in level 1 plus 1 in level 2 gives 3.
    Assert.Equal(new[] { 3, 77, 5, 2 }, new[] { Game.stars, Game.scores, Game.killedTanks, Game.ramKilledTanks });
    Assert.True(Game.isPremium);
  }

  [Fact]
  public void brokenSaveStartsANewGame ()
  {
    Game.instance.createCampaign(2);
    Game.isPremium = true;
    Game.instance.saveGame();
    // Replacing the progress with unreadable text makes the next Game start a new game: only
    // Germany, one level, no cash, no premium.
    PlayerPrefs.SetString("progress", "garbage");
    new GameObject("Game2").AddComponent<Game>();
    run("frames 1");
    Assert.Equal(new[] { CAMPAIGN.GERMANY }, Game.instance.campaigns.Select(c => c.campaignType));
    Assert.Equal(new[] { 1 }, Game.CurrentTankTypeCampaign.levels.Select(l => l.id));
    Assert.Equal(0, Game.CurrentTankTypeCampaign.cash);
    Assert.False(Game.isPremium);
  }

  [Fact]
  public void localizationSplitKeepsQuotedCommas ()
  {
    // The quoted comma inside the value is kept, and a key that is not in the table is returned
    // unchanged.
    Assert.Equal("Keep %1% of health, or more", Localization.instance.Get("task3"));
    Assert.Equal("Reach the finish", Localization.instance.Get("task1"));
    Assert.Equal("noSuchKey", Localization.instance.Get("noSuchKey"));
  }
}

/// <summary>
/// The ciphers the saved values and progress rest on.
/// </summary>
public class CipherTests
{
  [Fact]
  public void b64XAndDesRoundTripWrongPasswordFails ()
  {
    string text = "{\"cash\":1500,\"name\":\"Blitzkeil ü\"}";
    // The encoding changes the text, and decoding it brings the original back, including a
    // non-ASCII character.
    Assert.NotEqual(text, B64X.Encode(text));
    Assert.Equal(text, B64X.Decode(B64X.Encode(text)));
    DESEncryption des = new DESEncryption();
    string plain;
    Assert.True(des.TryDecrypt(des.Encrypt(text, "pw"), "pw", out plain));
    Assert.Equal(text, plain);
    // A fixed ciphertext pins the format, so a changed key derivation or mode fails here even if
    // round trips still pass.
    const string saved = "xS2/BWrACcYMMSYmNQ+aJKEqrxKgyBvy";
    Assert.True(des.TryDecrypt(saved, "t4nk-pr0gress", out plain));
    Assert.Equal("cash=1500", plain);
    // A wrong password returns false and sets plain to the empty string; empty input also fails.
    Assert.False(des.TryDecrypt(saved, "wrong", out plain));
    Assert.Equal("", plain);
    Assert.False(des.TryDecrypt("", "pw", out plain));
  }
}
