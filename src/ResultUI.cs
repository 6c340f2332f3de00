/*
 * Polls every five seconds while the DoubleReward ad reports available; the first check is
 * scheduled only if it is available in Awake, and each later check reschedules only while it still
 * is.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultUI : MonoBehaviour
{
   

    void Awake()
    {
        if (Singleton.Instance.m_GSdk.AdAvailable("DoubleReward",0))
        {
            Invoke("UpdateReward", 5f);
        }

    }
    void UpdateReward()
    {
        if (Singleton.Instance.m_GSdk.AdAvailable("DoubleReward",0))
        {
            Invoke("UpdateReward",5f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
