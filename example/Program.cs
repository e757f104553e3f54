// Starts the game (on a 750x1334 screen, or the width and height given) and plays it from typed
// lines: click <name or path>, wait <seconds>, screen, and pause/resume for the app going to
// the background and back.
using System;
using System.Globalization;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        int width = args.Length == 2 ? int.Parse(args[0]) : 750;
        int height = args.Length == 2 ? int.Parse(args[1]) : 1334;
        Game.Start(Path.Combine(Path.GetTempPath(), "propose"), 1, width, height);
        Console.Write(Game.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2);
            if (words[0] == "click" && words.Length == 2)
            {
                Console.WriteLine(Game.Click(words[1].Trim()) ? "clicked " + words[1] : "no active button " + words[1]);
            }
            else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                UnityEngine.Host.Run(seconds);
            }
            else if (words[0] == "pause" || words[0] == "resume")
            {
                UnityEngine.Host.Pause(words[0] == "pause");
            }
            else if (words[0] == "screen")
            {
                Console.Write(Game.Screen());
            }
            else if (words[0].Length > 0)
            {
                Console.WriteLine("commands: click <name or path>, wait <seconds>, screen, pause, resume");
            }
        }
    }
}
