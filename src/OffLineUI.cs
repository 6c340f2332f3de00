/*
 * Offline-earnings popup. Init instantiates the prefab, attaches OffLineMono for ad polling,
 * caches widgets and reads the earned coins. It then shows the double button either ready or
 * greyed beside a loading image. DoubleOffline responses enable that button, and they display the
 * ad when their stamp matches this popup's request. Finishing the video doubles the amount and
 * collects. Collecting credits the coins, spawns the coin burst, closes the view and calls
 * SetOffLineCoin.
 */
using UnityEngine;
using UnityEngine.UI;

public class OffLineUI : ViewBase
{
    /// <summary>
    /// Holds the OffLineMono on the popup root; Exit destroys its gameObject.
    /// </summary>
    OffLineMono m_OffLineUI;
    UnityEngine.UI.Text lbl_EarnCoin;
    UnityEngine.UI.Button btn_Collect, btn_DoubleCollect;

    int m_offLineCoin;
    Image spr_Loading, spr_Ad;
    /// <summary>
    /// Time stamp of the double-collect request; it stays -1 until the button is pressed.
    /// </summary>
    long offLineTimer = -1;
    public override void Init()
    {
        m_OffLineUI = Gutil.InstanceGameObject("UI/OffLine/OffLineUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject).AddComponent<OffLineMono>();
        m_OffLineUI.Init(this);

        lbl_EarnCoin = Gutil.FindChildInParent("lbl_EarnCoin", m_OffLineUI.transform).GetComponent<Text>();
        btn_Collect = Gutil.FindChildInParent("btn_Collect", m_OffLineUI.transform).GetComponent<Button>();
        btn_Collect.onClick.AddListener(OnClickCollect);
        btn_DoubleCollect = Gutil.FindChildInParent("btn_DoubleCollect", m_OffLineUI.transform).GetComponent<Button>();
        btn_DoubleCollect.onClick.AddListener(OnClickDoubleCollect);
        spr_Loading = Gutil.FindChildInParent("spr_Loading", m_OffLineUI.transform).GetComponent<Image>();
        spr_Ad = Gutil.FindChildInParent("spr_Ad", m_OffLineUI.transform).GetComponent<Image>();
        InitData();

        if (Singleton.Instance.m_GSdk.AdAvailable("DoubleOffline", 0))
        {
            btn_DoubleCollect.interactable = true;
            // Every path that makes the button ready clears its material; the not-ready path uses
            // SetColorGrey instead.
            btn_DoubleCollect.GetComponent<Image>().material = null;
            spr_Loading.gameObject.SetActive(false);
            spr_Ad.gameObject.SetActive(true);
        }
        else
        {
            btn_DoubleCollect.interactable = false;
            Gutil.SetColorGrey(btn_DoubleCollect.GetComponent<Image>());
            spr_Loading.gameObject.SetActive(true);
            spr_Ad.gameObject.SetActive(false);
        }
    }

    void InitData()
    {
        m_offLineCoin = Singleton.Instance.m_GameDataMgr.GetOffLineCoin();
        lbl_EarnCoin.text = Gutil.ConvertNum(m_offLineCoin);
    }

    public override void OnRegister()
    {
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdRequestCallBack, AdRequestCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdMoiveEnd, AdMoiveEndCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdClose, AdCloseCallBack);
    }

    public override void OnUnRegister()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdRequestCallBack, AdRequestCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdMoiveEnd, AdMoiveEndCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdClose, AdCloseCallBack);
    }

    public override void Exit()
    {
        GameObject.Destroy(m_OffLineUI.gameObject);
    }

    void AdMoiveEndCallBack(int id, object param)
    {
        string info = (string)param;
        AdSiteData siteData = JsonUtility.FromJson<AdSiteData>(info);
        if (siteData != null && siteData.adSite == "DoubleOffline")
        {
            // For example, 120 offline coins with an AdDoubleCount of 2 become 240. OnClickCollect
            // then credits the coins and closes the popup.
            m_offLineCoin = m_offLineCoin * GameDefine.AdDoubleCount;
            OnClickCollect();
        }
    }

    void AdRequestCallBack(int id, object param)
    {
        string info = (string)param;
        AdSiteData siteData = JsonUtility.FromJson<AdSiteData>(info);
        if (siteData != null)
        {
            // Any DoubleOffline response re-enables the double button, whatever its request time.
            if (siteData.adSite == "DoubleOffline")
            {
                btn_DoubleCollect.interactable = true;
                btn_DoubleCollect.GetComponent<Image>().material = null;
                spr_Loading.gameObject.SetActive(false);
                spr_Ad.gameObject.SetActive(true);
            }

            // The ad is displayed only for this popup's own stamp; the polling in OffLineMono
            // passes 0 instead.
            if (siteData.adSite == "DoubleOffline" && siteData.adReqTime == offLineTimer)
            {
                Singleton.Instance.m_GSdk.DisplayAd("DoubleOffline", offLineTimer);
            }
        }
    }

    public void AdCloseCallBack(int id, object param)
    {
        string info = (string)param;
        AdSiteData siteData = JsonUtility.FromJson<AdSiteData>(info);
        // After the ad closes, the button becomes usable again so the player can request the ad
        // again.
        if (siteData != null && siteData.adSite == "DoubleOffline")
        {
            btn_DoubleCollect.interactable = true;
            btn_DoubleCollect.GetComponent<Image>().material = null;
            spr_Loading.gameObject.SetActive(false);
            spr_Ad.gameObject.SetActive(true);
        }
    }

    void OnClickCollect()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameDataMgr.m_Coin += m_offLineCoin;
        // Spawns fifty OffLineCoin sprites on the canvas; each one fades and destroys itself.
        for (int i = 0; i < 50; i++)
        {
            GameObject go = Gutil.InstanceGameObject("UI/OffLine/OffLineCoin", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
            go.AddComponent<OffLineCoin>();
        }
        // The coins are credited before the view closes, and SetOffLineCoin is called last.
        Singleton.Instance.m_UIMgr.CloseView(ViewName.OffLine);
        Singleton.Instance.m_GameDataMgr.SetOffLineCoin();
    }

    void OnClickDoubleCollect()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        offLineTimer = TimeUtil.GetNowTimeFrom1970();
        // Disabled and greyed at once, so it can't be pressed again until AdRequestCallBack or
        // AdCloseCallBack re-enables it.
        btn_DoubleCollect.interactable = false;
        Gutil.SetColorGrey(btn_DoubleCollect.GetComponent<Image>());

        if (Singleton.Instance.m_GSdk.AdAvailable("DoubleOffline", offLineTimer))
        {
            Singleton.Instance.m_GSdk.DisplayAd("DoubleOffline", offLineTimer);
        }
    }
}
