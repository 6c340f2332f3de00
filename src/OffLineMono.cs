/*
 * Polls DoubleOffline ad availability for the offline popup. The first check runs five seconds
 * after Start and then repeats every five seconds, and OnDestroy cancels the polling.
 */
using UnityEngine;
using UnityEngine.UI;

public class OffLineMono : MonoBehaviour
{
    OffLineUI m_OffLineUI;
    public void Init(OffLineUI offLineUI)
    {
        m_OffLineUI = offLineUI;
    }
    private void Start()
    {
        InvokeRepeating("GetAds", 5f, 5f);
    }

    private void OnDestroy()
    {
        CancelInvoke("GetAds");
    }

    private void GetAds()
    {
        Singleton.Instance.m_GSdk.AdAvailable("DoubleOffline", 0);
    }
}
