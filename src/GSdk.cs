/*
 * Bridges the game to a native Android ad module. Init gets the module's instance through
 * getInstance and hands it the Unity activity. After that, requests, availability checks,
 * displays, splash end and analytics events are forwarded by method name. The private on...
 * methods take a single string and are reached by name, since nothing here calls them. They
 * re-broadcast results through EventMgr, so other scripts react to ad outcomes without referencing
 * this class.
 */
using UnityEngine;
using System;

public class GSdk : MonoBehaviour
{

    // 广告的java类
    AndroidJavaClass jc = null;
    // 广告的java对象
    AndroidJavaObject jo = null;

    //安卓activity对象
    AndroidJavaClass unityActivity;
    AndroidJavaObject currentActivity;


    //调用sdk初始化广告
    public void Init()
    {
        // Failures are caught and logged, so startup continues even without the native module.
        try
        {
            Debug.Log("Init");
            jc = new AndroidJavaClass("com.cocoa.ad.game.GGame");
            if (jc == null)
            {
                Debug.Log("jc == null");
            }
            else
            {
                Debug.Log(jc);
            }
            jo = jc.CallStatic<AndroidJavaObject>("getInstance");
            if (jo == null)
            {
                Debug.Log("jo == null");
            }
            else
            {
                Debug.Log(jo);
            }

            // 获取上下文
            unityActivity =
                   new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            // The activity is kept after setContext, because Shake passes it to runShake.
            currentActivity = unityActivity.
                GetStatic<AndroidJavaObject>("currentActivity");

            //初始化游戏上下文对象
            jo.Call("setContext", currentActivity);
        }
        catch (Exception e)
        {
            Debug.LogError("SdkError --" + e);
        }
    }

    public void AdRequest(string adSite, long timeCount = 0)
    {
        Debug.Log("<color=#4FF626>AdRequest</color>--" + adSite);
        // Unlike AdAvailable and DisplayAd, this call passes timeCount on to the native side.
        jo.Call("adRequest", adSite, timeCount);
    }
    public bool AdAvailable(string adSite, long timeCount = 0)
    {
        // A synchronous query; timeCount is not sent.
        bool isHave = jo.Call<bool>("adAvailable", adSite);
        Debug.Log("<color=#4FF626>AdAvailable</color>--" + adSite + isHave);
        return isHave;
    }
    /// <summary>
    /// 展示广告
    /// </summary>
    public void DisplayAd(string adSite, long timeCount = 0)
    {
        Debug.Log("<color=#4FF626>DisplayAd</color>--" + adSite);

        jo.Call("displayAd", adSite);
    }
    public void EndSplashScreen()
    {
        Debug.Log("<color=#4FF626>EndSplashScreen</color>--");
        jo.Call("endSplashScreen");
    }


    #region 安卓返回数据回调

    private void onAdAvailable(string param)
    {
        Debug.Log("onAdAvailable---" + param);
        // The payload is a JSON string that Singleton parses as AdSiteData.
        Singleton.Instance.m_EventMgr.DisEvent(EventName.AdRequestCallBack, param);
    }

    private void onAdClicked(string param)
    {
        Debug.Log("onAdClicked---" + param);
        Singleton.Instance.m_EventMgr.DisEvent(EventName.AdClick, param);
    }

    private void onAdClosed(string param)
    {
        if (Singleton.Instance.m_GameDataMgr.m_MusicOpen)
        {
            // With the music switch on, the background volume is set to 1 when an ad closes.
            Singleton.Instance.m_MusicMgr.m_AudioSource.volume = 1f;
        }
        Debug.Log("onAdClosed---" + param);
        Singleton.Instance.m_EventMgr.DisEvent(EventName.AdClose, param);
    }

    private void onAdImpressed(string param)
    {
        Debug.Log("onAdImpressed---" + param);
        Singleton.Instance.m_EventMgr.DisEvent(EventName.AdImpressed, param);
    }

    private void onAdPlayCompleted(string param)
    {
        Debug.Log("onAdPlayCompleted---" + param);
        Singleton.Instance.m_EventMgr.DisEvent(EventName.AdMoiveEnd, param);
        // All running timers are cancelled once an ad finishes playing.
        Singleton.Instance.m_TimeUtil.CancelTimerAll();
    }
    private void onExitGame()
    {
        Application.Quit();
    }
    #endregion

    public void Shake(long time, int power = 1)
    {
        try
        {
            // This goes through the static runShake on the class rather than the instance, passing
            // the activity stored in Init.
            jc.CallStatic("runShake", this.currentActivity, time, power);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    public void LogEvent(string eventName, string eventType)
    {
        // Sends an analytics event as a name and a type through the native logEvent method.
        jo.Call("logEvent", eventName, eventType);
    }
}
