// Stand-in for the native ad module com.cocoa.ad.game.GGame (ads are not rebuilt). A request is
// answered with onAdAvailable, a display with onAdImpressed, onAdPlayCompleted and onAdClosed, each
// sent as Unity sends native messages: to the GameObject GSdk on the next frame, with the JSON
// {"adSite":...,"adReqTime":...}. The setting STANDIN_NO_ADS=1 makes it say that no ad is ready.
using System.Collections.Generic;

namespace UnityEngine
{
    [JavaClass("com.cocoa.ad.game.GGame")]
    public class GGame
    {
        static GGame s_Instance;
        readonly Dictionary<string, long> m_Stamps = new Dictionary<string, long>();

        public static GGame getInstance() { return s_Instance ?? (s_Instance = new GGame()); }

        static bool NoAds { get { return System.Environment.GetEnvironmentVariable("STANDIN_NO_ADS") == "1"; } }

        public void setContext(object context) { }

        public void adRequest(string adSite, long adReqTime)
        {
            m_Stamps[adSite] = adReqTime;
            if (!NoAds) UnityPlayer.UnitySendMessage("GSdk", "onAdAvailable", Payload(adSite));
        }

        public bool adAvailable(string adSite) { return !NoAds; }

        public void displayAd(string adSite)
        {
            if (NoAds) return;
            Debug.Log("Ad shown: " + adSite);
            UnityPlayer.UnitySendMessage("GSdk", "onAdImpressed", Payload(adSite));
            UnityPlayer.UnitySendMessage("GSdk", "onAdPlayCompleted", Payload(adSite));
            UnityPlayer.UnitySendMessage("GSdk", "onAdClosed", Payload(adSite));
        }

        string Payload(string adSite)
        {
            m_Stamps.TryGetValue(adSite, out long stamp);
            return "{\"adSite\":\"" + adSite + "\",\"adReqTime\":" + stamp + "}";
        }

        public void endSplashScreen() { Debug.Log("Ad module: splash screen ended"); }
        public void logEvent(string name, string type) { Debug.Log("Analytics: " + name + " " + type); }
        public static void runShake(object activity, long time, int power) { Debug.Log("Vibrate: " + time + " ms, power " + power); }
    }

    [JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayer
    {
        public static readonly UnityActivity currentActivity = new UnityActivity();

        /// <summary>A native message reaches the named object's method on the next frame.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            StandInEngine.OnNextFrame(() =>
            {
                GameObject target = GameObject.Find(objectName);
                if (target != null) target.SendMessage(methodName, message);
            });
        }
    }

    /// <summary>The Unity activity, with the game's own ShareText and Shake.</summary>
    public class UnityActivity
    {
        public void ShareText(string title, string content) { Debug.Log("Share: " + title + " / " + content); }
        public void Shake(long time, int power) { Debug.Log("Vibrate: " + time + " ms, power " + power); }
    }
}
