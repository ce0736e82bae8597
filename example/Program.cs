// Plays the game in a console: loads the scene named on the command line (StageSelect when none),
// then reads commands, one a line, and prints what changed on screen after each.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Boot(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
        Console.WriteLine(Host.Help);
        Console.WriteLine(Host.Load(args.Length > 0 ? args[0] : "StageSelect"));
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0)
            {
                Console.WriteLine(Host.Do(line));
            }
        }
    }
}
