// The start: builds the scene the game's scripts expect, as the Unity player loads it, then runs
// frames and reads input commands from standard input (see README).
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
    public static void Main(string[] args)
    {
        // A first frame runs before any command is read.
        BuildScene();
        StandInEngine.RunFrame();
        string line;
        // The loop stops at the end of standard input or once QuitRequested is set, as the quit
        // command does; either way Quit runs after it.
        while (!StandInEngine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Text after a # is dropped, and the rest is cut on spaces into at most three words,
            // so the last keeps its spaces: "type Name hello world" gives type, Name and "hello
            // world".
            string[] words = line.Split('#')[0].Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // A command that Run rejects is reported on standard error, and reading goes on.
            if (!Run(words)) Console.Error.WriteLine("host: cannot do: " + line.Trim());
        }
        StandInEngine.Quit();
    }

    public static void BuildScene()
    {
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        canvas.AddComponent<Canvas>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var gameCamera = new GameObject("GameCamera");
        var shake = new GameObject("CameraShake");
        shake.transform.SetParent(gameCamera.transform);
        // The MainCamera tag is what Camera.main looks for.
        var mainCamera = new GameObject("MainCamera") { tag = "MainCamera" };
        mainCamera.transform.SetParent(shake.transform);
        mainCamera.transform.localPosition = new Vector3(0, 0, -10);
        mainCamera.AddComponent<Camera>().orthographic = true;
        var root = new GameObject("Singleton");
        root.AddComponent<IAPManager>();
        root.AddComponent<Singleton>();
    }

    /// <summary>Reads the number at words[at]; false when it is missing or not a number.</summary>
    static bool Number(string[] words, int at, out float value)
    {
        value = 0;
        return words.Length > at && float.TryParse(words[at], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>
    /// Returns false for an unknown command or for a missing or unreadable argument; word is the
    /// second word, or null when there is none.
    /// </summary>
    static bool Run(string[] words)
    {
        string word = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "wait": if (!Number(words, 1, out float seconds)) return false; StandInEngine.RunSeconds(seconds); return true;
            case "tap": if (word == null) return false; bool tapped = StandInHost.Tap(word); StandInEngine.RunFrame(); return tapped;
            case "touch":
                // Both numbers must stand alone: the third word keeps the rest of the line, so
                // "touch 540 2 extra" fails because "2 extra" is not a number.
                if (!Number(words, 1, out float x) || !Number(words, 2, out float time)) return false;
                Input.HoldTouch(x, time);
                StandInEngine.RunSeconds(time);
                return true;
            case "type": if (word == null) return false; bool typed = StandInHost.Type(word, words.Length > 2 ? words[2] : ""); StandInEngine.RunFrame(); return typed;
            // A missing word fails here, and Enum.TryParse is case-sensitive, so "space" fails
            // where "Space" works.
            case "key": if (!Enum.TryParse(word, out KeyCode key)) return false; Input.PressKey(key); StandInEngine.RunFrame(); return true;
            case "focus": if (!bool.TryParse(word, out bool focus)) return false; StandInEngine.Focus(focus); StandInEngine.RunFrame(); return true;
            case "show": Console.Write("--- screen\n" + StandInHost.Screen()); return true;
            // No frame runs here: Main sees the flag before reading the next line and then calls
            // Quit.
            case "quit": StandInEngine.QuitRequested = true; return true;
        }
        return false;
    }
}
