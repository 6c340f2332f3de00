/*
 * Rechecks DoubleReward ad availability every five seconds, starting in Awake, and continues only
 * while each check reports the ad available.
 */
using UnityEngine;

public class InfiniteResultUI : MonoBehaviour
{
    void Awake()
    {
        if (Singleton.Instance.m_GSdk.AdAvailable("DoubleReward", 0))
        {
            Invoke("UpdateReward", 5);
        }
    }

    void UpdateReward()
    {
        if (Singleton.Instance.m_GSdk.AdAvailable("DoubleReward", 0))
        {
            Invoke("UpdateReward", 5);
        }
    }
}
