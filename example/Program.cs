/*
 * Checks the command-line scene and level, defaulting to MenuInicial and Bronze, and exits with
 * code 1 and a usage message when either is unknown. It then sets the preferences file, starts the
 * scene, prints the first screen and reads commands until end of input or quit. Blank lines are
 * skipped.
 */
using System;
using UnityEngine;

// Starts a scene as the player's phone would and plays it from typed commands.
public static class Program
{
    public static int Main(string[] args)
    {
        string[] scenes = { "Clay", "Clay2", "Skeet", "Skeet2", "Rabbit", "Survival", "MenuInicial" };
        string scene = args.Length > 0 ? args[0] : "MenuInicial";
        string level = args.Length > 1 ? args[1] : "Bronze";
        // Only names in this list reach Host.Start, and so Scenes.BuildDiscipline's Enum.Parse.
        if (Array.IndexOf(scenes, scene) < 0 || Array.IndexOf(Scenes.Levels, level) < 0)
        {
            Console.WriteLine("Usage: dotnet run --project example -- SCENE [LEVEL]");
            Console.WriteLine("SCENE: " + string.Join(", ", scenes) + "; LEVEL: " + string.Join(", ", Scenes.Levels));
            return 1;
        }
        // Set before Host.Start, which builds the scene and runs its first frame.
        PlayerPrefs.path = "player.prefs";
        Host.Start(scene, level);
        Console.WriteLine(Host.Show());
        Console.WriteLine(Host.Commands);
        string line;
        // quit is matched after trimming, and end of input ends the run the same way.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim() != "")
            {
                Console.WriteLine(Host.Do(line));
            }
        }
        return 0;
    }
}
