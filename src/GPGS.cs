/*
 * Mirrors local game progress onto Google Play Games achievements and a leaderboard. Start
 * activates the platform, stores this component in the static instance and signs in; a successful
 * sign-in runs checkAll, which reports premium, battle and upgrade progress. Incremental
 * achievements are synced by comparing a local counter with the server's CurrentSteps and adding
 * only the positive difference, so repeated calls don't double-count. The static show methods use
 * instance, so Start must have run first, and when the user is not signed in they start sign-in
 * rather than opening a UI.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;

public class GPGS : MonoBehaviour
{
  /// <summary>
  /// Achievement and leaderboard IDs passed to the Play Games calls.
  /// </summary>
  const string ACHIEVEMENT_PREMIUM = "ACHIEVEMENT_PREMIUM_ID";
  const string ACHIEVEMENT_UPGRADE = "ACHIEVEMENT_UPGRADE_ID";
  const string ACHIEVEMENT_LOSE_ANY_STAR = "ACHIEVEMENT_LOSE_ANY_STAR_ID";
  const string ACHIEVEMENT_DESTROY = "ACHIEVEMENT_DESTROY_ID";
  const string ACHIEVEMENT_DESTROY_5000 = "ACHIEVEMENT_DESTROY_5000_ID";
  const string ACHIEVEMENT_DESTROY_50000 = "ACHIEVEMENT_DESTROY_50000_ID";
  const string ACHIEVEMENT_DESTROY_500000 = "ACHIEVEMENT_DESTROY_500000_ID";
  const string ACHIEVEMENT_KILL = "ACHIEVEMENT_KILL_ID";
  const string ACHIEVEMENT_KILL_1 = "ACHIEVEMENT_KILL_1_ID";
  const string ACHIEVEMENT_KILL_2 = "ACHIEVEMENT_KILL_2_ID";
  const string LEADERBOARD = "LEADERBOARD_ID";

  public static GPGS instance;
  
  private Dictionary<string, IAchievement> _achievementDict =
            new Dictionary<string, IAchievement>();

  void Start()
  {
    instance = this;
    
    // Activate makes Play Games the Social.Active platform, which the casts to PlayGamesPlatform
    // below rely on.
    PlayGamesPlatform.Activate();
    Social.localUser.Authenticate(onSuccessAuthenticate);    
  }
  
  void onSuccessAuthenticate(bool success)
  {
    if (success)
    {
      checkAll();      
    }
    else
    {
      Debug.Log("GPGS Authenticate failed");
    }
  }
  
  IAchievement getAchievement(string id)
  {
    return _achievementDict[id];
  }
  
  public void onPremium () {
    // Reported only for premium players who are signed in, and only while the achievement is still
    // locked.
    if (Game.isPremium && Social.localUser.authenticated)
    {
      Achievement achievement = (Social.Active as PlayGamesPlatform).GetAchievement(ACHIEVEMENT_PREMIUM);
      if (!achievement.IsUnlocked)
      {
        // Reporting 100% progress unlocks a standard achievement.
        Social.ReportProgress(ACHIEVEMENT_PREMIUM, 100.0f, success => {});
      }
    }    
  }
  
  public void onUpgrade()
  {
    if (Game.isPremium && Social.localUser.authenticated)
    {
      int countMaxUpgrades = 0;
      
      // Walks every tank in every campaign, not just the current one.
      foreach (Campaign cp in Game.instance.campaigns)
      {
        foreach (TankTypeCampaign ttp in cp.tankTypeCampaigns)
        {
          foreach (Tank tn in ttp.tanks)
          {
            // A tank counts as fully upgraded when its five stat levels sum to exactly 15.
            int sumLevels = tn.armor + tn.damage + tn.rof + tn.penetration + tn.hp;
            if (sumLevels == 15)
            {
              countMaxUpgrades += 1;
            }
          }
        }
      }
      
      Achievement achievement = (Social.Active as PlayGamesPlatform).GetAchievement(ACHIEVEMENT_UPGRADE);
      if (!achievement.IsUnlocked)
      {
        // Example: with 4 maxed tanks locally and 2 steps on the server, this increments by 2; if
        // the server already shows 4 or more, nothing is sent.
        int diffSteps = countMaxUpgrades - achievement.CurrentSteps; 
        if (diffSteps > 0)
        {
          PlayGamesPlatform.Instance.IncrementAchievement(ACHIEVEMENT_UPGRADE, diffSteps, success => {});
        }
      }
    }
  }
  
  public void afterBattle()
  {
    if (Social.localUser.authenticated)
    {      
      Achievement achievement = (Social.Active as PlayGamesPlatform).GetAchievement(ACHIEVEMENT_LOSE_ANY_STAR);
      if (!achievement.IsUnlocked)
      {     
        // Same sync pattern as the upgrade achievement, driven by Game.stars.
        int diffSteps = Game.stars - achievement.CurrentSteps;
        if (diffSteps > 0)
        {
          PlayGamesPlatform.Instance.IncrementAchievement(ACHIEVEMENT_LOSE_ANY_STAR, diffSteps, success => {
            if (success)
            {
              Debug.Log("Success " + ACHIEVEMENT_LOSE_ANY_STAR);
            }
            else
            {
              Debug.Log("Error " + ACHIEVEMENT_LOSE_ANY_STAR);
            }
          });
        }
      }
      
      achievement = (Social.Active as PlayGamesPlatform).GetAchievement(ACHIEVEMENT_DESTROY);
      if (!achievement.IsUnlocked)
      {
        // Driven by Game.ramKilledTanks, while the three tiered destroy achievements below all
        // share Game.killedTanks.
        int diffSteps = Game.ramKilledTanks - achievement.CurrentSteps; 
        if (diffSteps > 0)
        {
          PlayGamesPlatform.Instance.IncrementAchievement(ACHIEVEMENT_DESTROY, diffSteps, success => {
            if (success)
            {
              Debug.Log("Success " + ACHIEVEMENT_DESTROY);
            }
            else
            {
              Debug.Log("Error " + ACHIEVEMENT_DESTROY);
            }
          });
        }
      }
      
      achievement = (Social.Active as PlayGamesPlatform).GetAchievement(ACHIEVEMENT_DESTROY_5000);
      if (!achievement.IsUnlocked)
      {
        // Each tier is compared against its own server progress, so one kill count advances every
        // still-locked tier at once.
        int diffSteps = Game.killedTanks - achievement.CurrentSteps;
        if (diffSteps > 0)
        {
          PlayGamesPlatform.Instance.IncrementAchievement(ACHIEVEMENT_DESTROY_5000, diffSteps, success => {
            if (success)
            {
              Debug.Log("Success " + ACHIEVEMENT_DESTROY_5000);
            }
            else
            {
              Debug.Log("Error " + ACHIEVEMENT_DESTROY_5000);
            }
          });
        }
      }
      
      achievement = (Social.Active as PlayGamesPlatform).GetAchievement(ACHIEVEMENT_DESTROY_50000);
      if (!achievement.IsUnlocked)
      {
        int diffSteps = Game.killedTanks - achievement.CurrentSteps;
        if (diffSteps > 0)
        {
          PlayGamesPlatform.Instance.IncrementAchievement(ACHIEVEMENT_DESTROY_50000, diffSteps, success => {
            if (success)
            {
              Debug.Log("Success " + ACHIEVEMENT_DESTROY_50000);
            }
            else
            {
              Debug.Log("Error " + ACHIEVEMENT_DESTROY_50000);
            }
          });
        }
      }
      
      achievement = (Social.Active as PlayGamesPlatform).GetAchievement(ACHIEVEMENT_DESTROY_500000);
      if (!achievement.IsUnlocked)
      {
        int diffSteps = Game.killedTanks - achievement.CurrentSteps;
        if (diffSteps > 0)
        {
          PlayGamesPlatform.Instance.IncrementAchievement(ACHIEVEMENT_DESTROY_500000, diffSteps, success => {
            if (success)
            {
              Debug.Log("Success " + ACHIEVEMENT_DESTROY_500000);
            }
            else
            {
              Debug.Log("Error " + ACHIEVEMENT_DESTROY_500000);
            }
          });
        }
      }
      
      // An empty name means the current campaign type has no mapped achievement, which skips the
      // report below.
      string achievementName = string.Empty;
      int countLevels = 0;
      if (Game.CurrentCampaign != null)
      {
        switch (Game.CurrentCampaign.campaignType)
        {
          case CAMPAIGN.GERMANY:
            achievementName = ACHIEVEMENT_KILL;
            break;
          case CAMPAIGN.USA:
            achievementName = ACHIEVEMENT_KILL_1;
            break;
          case CAMPAIGN.USSR:
            achievementName = ACHIEVEMENT_KILL_2;
            break;
        }
        
        foreach (TankTypeCampaign ttp in Game.CurrentCampaign.tankTypeCampaigns)
        {
          foreach(Level lv in ttp.levels)
          {
            // A level counts as completed when grade1 is above zero; the count covers every tank
            // type in the current campaign.
            if (lv.grade1 > 0)
            {
              countLevels += 1;
            }
          }
        }
      }
      
      if (achievementName != string.Empty)
      {
        achievement = (Social.Active as PlayGamesPlatform).GetAchievement(achievementName);
        if (!achievement.IsUnlocked)
        {
          int diffSteps = countLevels - achievement.CurrentSteps; 
          if (diffSteps > 0)
          {
            // Same positive-difference rule; the result is ignored here, unlike the destroy
            // achievements.
            PlayGamesPlatform.Instance.IncrementAchievement(achievementName, diffSteps, success => {});
          }
        }
      }
      
      // The score is submitted on every call, whether or not any achievement changed.
      Social.ReportScore(Game.scores, LEADERBOARD, 
                         (bool success) => 
                         {
                            if (success)
                            {
                              Debug.Log("Success " + Game.scores + " " + LEADERBOARD);
                            }
                            else
                            {
                              Debug.Log("Error " + LEADERBOARD);
                            }
                         }); 
    }
  }
  
  public static void showAchievements()
  {
    if (Social.localUser.authenticated)
    {
      Social.ShowAchievementsUI();
    }
    else
    {
      // Signing in here runs checkAll on success but does not open the achievements screen, so the
      // player has to call again.
      Social.localUser.Authenticate(instance.onSuccessAuthenticate);
    }
  }
  
  public static void showLeaderboard()
  {
    if (Social.localUser.authenticated)
    {
      (Social.Active as PlayGamesPlatform).ShowLeaderboardUI(LEADERBOARD);
    }
    else
    {
      // As in showAchievements, sign-in takes the place of the leaderboard UI on this call.
      Social.localUser.Authenticate(instance.onSuccessAuthenticate);
    }
  }
  
  /// <summary>
  /// Runs all three syncs after sign-in; since each adds only missing steps, repeating it doesn't
  /// double progress.
  /// </summary>
  void checkAll()
  {
    onPremium();
    
    afterBattle();
    
    onUpgrade();
  }
}       
