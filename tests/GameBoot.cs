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
}
