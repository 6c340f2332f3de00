/*
 * Counts down the doubling bonus on its panel every frame. It shows text 60006 when the bonus is
 * permanent, otherwise the time left until the end time, or 00:00:00 once that time has passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoubleCoinUI : MonoBehaviour {

    private Text lbl_Time;
    void Start () {
        lbl_Time = Gutil.FindChildInParent("lbl_Time", transform).GetComponent<Text>();
        if(!Singleton.Instance.m_GSdk.AdAvailable("DoubleCoin", 0))
        {
            // While no DoubleCoin ad is available, this checks again every five seconds and stops
            // once one is.
            Invoke("UpdateDouble", 5.0f);
        }
    }
    void UpdateDouble()
    {
        if (!Singleton.Instance.m_GSdk.AdAvailable("DoubleCoin", 0))
        {
            Invoke("UpdateDouble", 5.0f);
        }
    }
    
    void Update () {
        if (Singleton.Instance.m_GameDataMgr.m_IsInfiniteDoubleCoin)
        {
            lbl_Time.text = Singleton.Instance.m_GameLanguage.GetInfo(60006, lbl_Time, Language.None);
        }else
        {
            if(Singleton.Instance.m_GameDataMgr.m_DoubleCoinAdEndTime < TimeUtil.GetNowTimeFrom1970())
            {
                lbl_Time.text = "00:00:00";
            }else
            {
                lbl_Time.text = TimeUtil.ConvertLongTime(Singleton.Instance.m_GameDataMgr.m_DoubleCoinAdEndTime - TimeUtil.GetNowTimeFrom1970());
            }
        }
       
    }
}
