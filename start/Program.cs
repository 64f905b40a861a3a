// The start: stands in for the Unity engine loading the game's scenes. Usage:
//   dotnet run --project start [prefs file, default game.prefs] [seed]
// then one command a line on standard input (see Launcher.Execute).
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Launcher.Boot(args.Length > 0 ? args[0] : "game.prefs", args.Length > 1 ? int.Parse(args[1]) : Environment.TickCount);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            Launcher.Execute(line);
        PlayerPrefs.Save();
    }
}
