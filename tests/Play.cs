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
