using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game anew, as the start does, and drives it with the start's commands.
/// </summary>
public abstract class Play
{
  /// <summary>
  /// What the engine printed of the scripts' exceptions (it goes on after one, as Unity does).
  /// </summary>
  protected static StringWriter errors;

  protected Play ()
  {
    System.Console.SetError(errors = new StringWriter());
    Engine.reset();
    PlayerPrefs.DeleteAll();
    Application.internetReachability = NetworkReachability.NotReachable;
    UnityAds.finishes = true;
    Billing.paid = false;
    Random.InitState(1);
    Host.setup();
  }

  /// <summary>
  /// From the start screen to the hangar of the first German class's level 1.
  /// </summary>
  protected static void toHangar ()
  {
    run("send Canvas onStartScreenTap", "send Germany onGermany", "send SelectType onTank", "send Level1 onClick");
  }

  /// <summary>
  /// From the hangar into that level's battle, past its goals dialog.
  /// </summary>
  protected static void startLevel (int level = 1)
  {
    Game.currentLevel = level;
    run("send SelectTank onBattle", "frames 1", "send DialogStart onOk");
  }

  protected static void toBattle (int level = 1)
  {
    toHangar();
    startLevel(level);
  }

  /// <summary>
  /// Runs the commands and gives what they printed; a command that failed fails the test.
  /// </summary>
  protected static string run (params string[] lines)
  {
    StringWriter output = new StringWriter();
    foreach (string line in lines)
    {
      Host.run(line, output);
    }
    Assert.DoesNotContain("error in", output.ToString());
    Assert.Equal("", errors.ToString());
    return output.ToString();
  }
}
