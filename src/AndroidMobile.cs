/*
 * Calls methods on the current Android activity to share text and to vibrate. The activity is
 * fetched once in Awake, so both methods need this component to exist and run only on Android.
 */
using UnityEngine;

public class AndroidMobile : MonoBehaviour
{
    AndroidJavaClass jc;
    AndroidJavaObject jo;


    private void Awake()
    {
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    ////测试调用Android原生分享功能
    public void Share(string shareInfo)
    {
        string title = "this is my title";
        string content = "this is my content";
        jo.Call("ShareText", title, content);//第一个参数为类中对应的方法名称，后面的参数依次为对应的参数  
    }

    ////震动
    public void Shake(long time, int power = 1)
    {
        jo.Call("Shake", time, power);//第一个参数为类中对应的方法名称，后面的参数依次为对应的参数  
    }
}
