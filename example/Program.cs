using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's start. Unity would load the scenes and run the loop; here the host does: it
/// registers the scenes the game names, starts at "Menu", and reads typed lines from standard
/// input: keys to hold and for how many frames ("d 30", "space+d 10"), "start" (the menu's Start
/// button), or "quit". After each line it prints what the game shows.
/// </summary>
public static class Program
{
    static readonly List<string> logs = new List<string>();

    public static int Main(string[] args)
    {
        EngineHost.Reset();
        EngineHost.PersistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "platformer-save");
        Directory.CreateDirectory(EngineHost.PersistentDataPath);
        Levels.Register();
        SceneManager.LoadScene("Menu");
        EngineHost.Frame();
        Application.logMessageReceived += (message, stack, type) => logs.Add(type + ": " + message);
        Console.WriteLine("Keys and frames (\"d 30\", \"space+d 10\"), \"start\", or \"quit\".");
        Report();
        string line;
        while ((line = Console.ReadLine()) != null && !EngineHost.QuitCalled)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            if (words[0] == "start")
            {
                UnityEngine.Object.FindObjectOfType<UIFunctions>().StartGame();
                EngineHost.Frames(words.Length > 1 ? int.Parse(words[1]) : 100);
            }
            else if (!Hold(words))
            {
                continue;
            }
            Report();
        }
        return 0;
    }

    // "space+d 10": holds the keys for the frames, then lets go. A number alone waits.
    static bool Hold(string[] words)
    {
        int frames = 1;
        if (words.Length == 1 && int.TryParse(words[0], out frames))
        {
            EngineHost.Frames(frames);
            return true;
        }
        if (words.Length > 1 && !int.TryParse(words[1], out frames))
        {
            Console.WriteLine("Not a frame count: " + words[1]);
            return false;
        }
        string[] paths = words[0].Split('+').Select(k => k.StartsWith("<") ? k : "<Keyboard>/" + (k == "shift" ? "leftShift" : k)).ToArray();
        try
        {
            foreach (string path in paths) EngineHost.Hold(path);
        }
        catch (ArgumentException e)
        {
            Console.WriteLine(e.Message);
            return false;
        }
        EngineHost.Frames(frames);
        foreach (string path in paths) EngineHost.Release(path);
        EngineHost.Frame();
        return true;
    }

    static void Report()
    {
        string text = "scene " + SceneManager.GetActiveScene().name;
        PlayerControllerPrototype player = PlayerControllerPrototype.protoPlayer;
        if (player != null)
        {
            Vector3 p = player.transform.position;
            text += string.Format(" | player ({0:0.00}, {1:0.00}) health {2}/{3} charge {4} currency {5} | on bench {6}",
                p.x, p.y, player.health, player.maxHealth, player.charge, player.currencyAmount, player.onBench);
        }
        UIPauseMenu pause = UnityEngine.Object.FindObjectOfType<UIPauseMenu>();
        if (pause != null && pause.paused) text += " | paused";
        if (GameManager.instance != null)
        {
            text += " | items [" + string.Join(", ", GameManager.instance.data.itemsCollected) + "]";
        }
        Console.WriteLine(text);
        foreach (string log in logs) Console.WriteLine("  log " + log);
        logs.Clear();
    }
}
