using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: sets the system language, the save file and the installed apps, builds the scenes
/// in the engine stand-in, loads "GameSelect" and plays typed commands (see Commands).
/// </summary>
public static class Program {
    public static void Main(string[] args) {
        string save = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt");
        for (int i = 0; i + 1 < args.Length; i += 2) {
            if (args[i] == "--lang") {
                Application.systemLanguage = args[i + 1] == "ja" ? SystemLanguage.Japanese : SystemLanguage.English;
            } else if (args[i] == "--save") {
                save = args[i + 1];
            } else if (args[i] == "--installed") {
                URLSchemeChecker.installed.AddRange(args[i + 1].Split(','));
            }
        }
        Scenes.Register();
        Player.Start(save, "GameSelect");
        Player.Frame(Player.FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
            Console.Write(Commands.Run(line));
        }
    }
}
