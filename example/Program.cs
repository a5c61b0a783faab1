/*
 * Reads commands from standard input and drives the game. It first points PlayerPrefs at a file,
 * loads the scene, runs startup frames and prints the screen. After that, each line either runs
 * frames ("wait S") or goes to Play.Tap, and the screen is printed again after each command that
 * did something. Blank lines are skipped, and reading stops at "quit" or at the end of input.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: loads the scene, then reads lines. "Name [arg]" taps a button, "wait S" runs S
/// seconds, "quit" or the end of input saves PlayerPrefs and ends.
/// </summary>
public static class Program
{
    public static void Main()
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "FightingGame");
        Directory.CreateDirectory(folder);
        // The prefs file is set before Scene.Load, so scripts that read PlayerPrefs while the
        // scene is built see the saved values.
        Engine.UsePrefsFile(Path.Combine(folder, "PlayerPrefs.txt"));
        Scene.Load();
        Play.Run(Play.TapSeconds);
        Console.WriteLine(Play.Screen());

        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (words[0] == "wait" && words.Length > 1)
                Play.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            else
            {
                // Tap throws IndexOutOfRangeException when a method takes a value but none was
                // typed, and FormatException or InvalidCastException when the value does not
                // convert; these print a hint and the loop goes on.
                try
                {
                    if (!Play.Tap(line))
                    {
                        Console.WriteLine("No button " + words[0] + " on screen.");
                        continue;
                    }
                }
                catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is InvalidCastException)
                {
                    Console.WriteLine(words[0] + " needs a value of the right kind, such as: " + words[0] + " 1");
                    continue;
                }
            }
            Console.WriteLine(Play.Screen());
        }
        // Reached both on "quit" and at the end of input, so progress is saved either way.
        PlayerPrefs.Save();
    }
}
