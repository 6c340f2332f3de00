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
        BuildScene();
        StandInEngine.RunFrame();
        string line;
        while (!StandInEngine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split('#')[0].Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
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
        var mainCamera = new GameObject("MainCamera") { tag = "MainCamera" };
        mainCamera.transform.SetParent(shake.transform);
        mainCamera.transform.localPosition = new Vector3(0, 0, -10);
        mainCamera.AddComponent<Camera>().orthographic = true;
        var root = new GameObject("Singleton");
        root.AddComponent<IAPManager>();
        root.AddComponent<Singleton>();
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static bool Run(string[] words)
    {
        switch (words[0])
        {
            case "wait": StandInEngine.RunSeconds(Number(words[1])); return true;
            case "tap": bool tapped = StandInHost.Tap(words[1]); StandInEngine.RunFrame(); return tapped;
            case "touch":
                Input.HoldTouch(Number(words[1]), Number(words[2]));
                StandInEngine.RunSeconds(Number(words[2]));
                return true;
            case "type": bool typed = StandInHost.Type(words[1], words.Length > 2 ? words[2] : ""); StandInEngine.RunFrame(); return typed;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); StandInEngine.RunFrame(); return true;
            case "focus": StandInEngine.Focus(words[1] == "true"); StandInEngine.RunFrame(); return true;
            case "show": Console.Write("--- screen\n" + StandInHost.Screen()); return true;
            case "quit": StandInEngine.QuitRequested = true; return true;
        }
        return false;
    }
}
