/*
 * Builds a test panel from the UI/SdkTest prefab under the main canvas for checking the ad module
 * by hand. Init finds the buttons and the label by child name and wires them up. Show and
 * availability checks go through GSdk with an empty placement name. The AdMoiveEnd event writes
 * its payload into the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class SdkView : ViewBase
{
    GameObject m_SdkView;
    Button btn_GetAd;
    Button btn_ShowAd;
    Button btn_GetAdsbyJo;
    Button btn_Close;
    Button btn_IsHaveAds;
    Text lbl_Param;
    public override void Init()
    {
        // The buttons and the label are found by child name, so renaming them in the prefab
        // affects this lookup.
        m_SdkView = Gutil.InstanceGameObject("UI/SdkTest", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        btn_GetAd = Gutil.FindChildInParent("btn_GetAds", m_SdkView.transform).GetComponent<Button>();
        btn_GetAd.onClick.AddListener(OnClickGetAd);
        btn_GetAdsbyJo = Gutil.FindChildInParent("btn_GetAdsbyJo", m_SdkView.transform).GetComponent<Button>();
        btn_GetAdsbyJo.onClick.AddListener(OnClickGetAdByJo);
        btn_ShowAd = Gutil.FindChildInParent("btn_ShowAd", m_SdkView.transform).GetComponent<Button>();
        btn_ShowAd.onClick.AddListener(OnClickShowAd);


        btn_IsHaveAds = Gutil.FindChildInParent("btn_IsHaveAds", m_SdkView.transform).GetComponent<Button>();
        btn_IsHaveAds.onClick.AddListener(OnClickIsHaveAds);
        btn_Close = Gutil.FindChildInParent("btn_Close", m_SdkView.transform).GetComponent<Button>();
        btn_Close.onClick.AddListener(OnClickClose);
        lbl_Param = Gutil.FindChildInParent("lbl_Ads", m_SdkView.transform).GetComponent<Text>();
        // Matched by the RemoveEvent call in Exit, which OnClickClose also runs.
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdMoiveEnd, SdkCallBack);

    }

    void OnClickGetAd()
    {
    }

    void OnClickGetAdByJo()
    {


    }

    void OnClickShowAd()
    {
        Singleton.Instance.m_GSdk.DisplayAd(string.Empty);

    }

    void OnClickClose()
    {
        Exit();
    }
    //是否有可用广告
    void OnClickIsHaveAds()
    {
        // An empty placement name is passed, and the result is shown as text, for example "Ads ==
        // True".
        bool isHave = Singleton.Instance.m_GSdk.AdAvailable(string.Empty);
        lbl_Param.text = "Ads == " + isHave;
    }

    public override void Exit()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdMoiveEnd, SdkCallBack);
        GameObject.Destroy(m_SdkView);
    }

    public void SdkCallBack(int id, object param)
    {
        // GSdk's onAdPlayCompleted sends this event with a string payload, which is what the cast
        // expects.
        lbl_Param.text = (string)param;
    }
}
