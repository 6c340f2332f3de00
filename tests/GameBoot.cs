using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The game booted in this test process, once, as the host boots it: for the parts that a caller
/// uses directly. Its PlayerPrefs live in a file of its own.
/// </summary>
public static class GameBoot
{
    static bool s_Booted;

    public static Singleton Ensure()
    {
        if (!s_Booted)
        {
            s_Booted = true;
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-boot-" + Guid.NewGuid().ToString("N") + ".json"));
            Program.BuildScene();
            StandInEngine.RunFrame();
        }
        return Singleton.Instance;
    }

    /// <summary>A tap as the host does it: the click, then one frame.</summary>
    public static void Tap(string name)
    {
        Xunit.Assert.True(StandInHost.Tap(name), "cannot tap " + name);
        StandInEngine.RunFrame();
    }

    /// <summary>Runs the action while the stand-in ad module says that no ad is ready.</summary>
    public static void WithNoAds(Action action)
    {
        Environment.SetEnvironmentVariable("STANDIN_NO_ADS", "1");
        try { action(); } finally { Environment.SetEnvironmentVariable("STANDIN_NO_ADS", null); }
    }

    /// <summary>Starts a round as the player does: "Tap to start", then a touch.</summary>
    public static void StartPlaying()
    {
        Tap("btn_SwipeToBegin");
        Input.HoldTouch(540, 0.5f);
        StandInEngine.RunSeconds(0.5f);
        Xunit.Assert.Equal(GameState.Gaming, Singleton.Instance.m_GameMgr.m_GameState);
    }

    /// <summary>What the game logs (to standard error) while the action runs.</summary>
    public static string Logged(Action action)
    {
        var log = new StringWriter();
        TextWriter before = Console.Error;
        Console.SetError(log);
        try { action(); } finally { Console.SetError(before); }
        return log.ToString();
    }
}
