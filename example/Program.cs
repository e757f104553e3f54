// Starts the game and plays it from typed lines: click <name or path>, wait <seconds>, screen.
using System;
using System.Globalization;
using System.IO;

public static class Program
{
    public static void Main()
    {
        Game.Start(Path.Combine(Path.GetTempPath(), "propose"));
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
            else if (words[0] == "screen")
            {
                Console.Write(Game.Screen());
            }
            else if (words[0].Length > 0)
            {
                Console.WriteLine("commands: click <name or path>, wait <seconds>, screen");
            }
        }
    }
}
