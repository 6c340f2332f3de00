// Stand-in for UnityEngine's Input, Screen, Application, Handheld, Debug and the attributes the
// scripts carry. Touches and keys are injected by the host; the screen is 1080 x 1920.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Alpha0 = 48, Alpha5 = 53 }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        static readonly List<Touch> s_Touches = new List<Touch>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static float s_TouchLeft;

        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        /// <summary>Host: hold one finger at screen x for the given seconds.</summary>
        public static void HoldTouch(float x, float seconds)
        {
            s_Touches.Clear();
            s_Touches.Add(new Touch { position = new Vector2(x, Screen.height / 4f) });
            s_TouchLeft = seconds;
        }
        /// <summary>Host: the key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) { s_KeysDown.Add(key); }

        internal static void EndFrame()
        {
            s_KeysDown.Clear();
            if (s_Touches.Count == 0) return;
            // Once its time has run out, the finger stays down for one more frame, the one its touch ends in.
            if (s_TouchLeft <= 1e-4f) s_Touches.Clear();
            s_TouchLeft -= Time.unscaledDeltaTime;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum SystemLanguage
    {
        English = 10, French = 14, German = 15, Italian = 21, Portuguese = 28, Spanish = 34, ChineseSimplified = 40,
        ChineseTraditional = 41
    }
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11, tvOS = 31 }

    public static class Application
    {
        public static int targetFrameRate = 60;
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string identifier { get { return "com.standin.game"; } }
        public static void Quit() { StandInEngine.QuitRequested = true; }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }

    /// <summary>Logs go to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
