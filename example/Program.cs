using System;

// The start: builds the game, then runs one command a line from standard input until its end.
public class Program
{
  static void Main ()
  {
    Host.setup();
    string line;
    while ((line = Console.ReadLine()) != null)
    {
      Host.run(line, Console.Out);
    }
  }
}
