using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;

/// <summary>
/// Runs the game as a user does: the host start in its own process, typed input on standard input.
/// Each session keeps its PlayerPrefs in its own file unless it is given one.
/// </summary>
public class HostSession
{
    public readonly string PrefsFile;
    public readonly Dictionary<string, string> Env = new Dictionary<string, string>();
    public string Errors { get; private set; }
    public int ExitCode { get; private set; }

    public HostSession(string prefsFile = null)
    {
        PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        Env["UNITY_RANDOM_SEED"] = "7";
    }

    /// <summary>Writes a PlayerPrefs file as the game would have left it.</summary>
    public HostSession WithPrefs(Dictionary<string, int> ints = null, Dictionary<string, string> strings = null)
    {
        var o = new JsonObject { ["int"] = new JsonObject(), ["float"] = new JsonObject(), ["string"] = new JsonObject() };
        foreach (var pair in ints ?? new Dictionary<string, int>()) o["int"][pair.Key] = pair.Value;
        foreach (var pair in strings ?? new Dictionary<string, string>()) o["string"][pair.Key] = pair.Value;
        File.WriteAllText(PrefsFile, o.ToJsonString());
        return this;
    }

    /// <summary>The typed lines, one command a line; returns what the host printed.</summary>
    public string Run(string input)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = Path.GetTempPath(),
        };
        info.Environment["PLAYERPREFS_FILE"] = PrefsFile;
        foreach (var pair in Env) info.Environment[pair.Key] = pair.Value;
        using Process p = Process.Start(info);
        var errors = p.StandardError.ReadToEndAsync();
        var output = p.StandardOutput.ReadToEndAsync();
        p.StandardInput.Write(input.Replace("\r", ""));
        p.StandardInput.Close();
        bool ended = p.WaitForExit(60000);
        if (!ended) p.Kill(true);
        Errors = errors.Result;
        Xunit.Assert.True(ended, "the host did not end within a minute");
        ExitCode = p.ExitCode;
        return output.Result;
    }

    public int PrefInt(string key, int fallback = 0)
    {
        JsonNode v = JsonNode.Parse(File.ReadAllText(PrefsFile))["int"][key];
        return v == null ? fallback : (int)v;
    }

    public string PrefString(string key)
    {
        return (string)JsonNode.Parse(File.ReadAllText(PrefsFile))["string"][key];
    }

    /// <summary>The lines of the last screen the host printed.</summary>
    public static string LastScreen(string output)
    {
        int at = output.LastIndexOf("--- screen", StringComparison.Ordinal);
        return at < 0 ? "" : output.Substring(at);
    }
}
