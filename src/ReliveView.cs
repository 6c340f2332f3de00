/*
 * Runs the revive screen. Init builds ReliveUI, wires its buttons, shows the Buy or Have panel by
 * heart count and picks the intro animation by whether a revive ad is ready. The player continues
 * by watching a rewarded ad or by spending a heart; both set GameState.Relive and close the view.
 * Restart gives up and sets GameState.Result instead. Ad results arrive as JSON through the event
 * manager, with the handlers added in OnRegister and removed in OnUnRegister, and ReviveTimer ties
 * each ad request to the click that made it.
 */
using UnityEngine;
using UnityEngine.UI;



public class ReliveView :ViewBase
{

    private ReliveUI reliveUI;
    private Button btn_Revive;
    private Button btn_Restart;
    private Image restartBg;

   
    private Button btn_BuyLife;
    private GameObject m_Buy;
    private GameObject m_Have;
    private Text lbl_HeartNum;
    private Image AddOneLifeBg;
    private Image spr_Buy;


    /// <summary>
    /// Holds the request time of the latest revive click; it stays -1 until the first click, so no
    /// request callback matches before the player has asked for an ad.
    /// </summary>
    private long ReviveTimer = -1;

    public override void Init()
    {
        reliveUI = Gutil.InstanceGameObject("UI/ReliveUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject).AddComponent<ReliveUI>();
        btn_Revive= Gutil.FindChildInParent("btn_Revive",reliveUI.transform).GetComponent<Button>();
        btn_Revive.onClick.AddListener(OnClickRevive);
        btn_BuyLife = Gutil.FindChildInParent("btn_BuyLife", reliveUI.transform).GetComponent<Button>();
        btn_BuyLife.onClick.AddListener(OnClickBuyLife);
        btn_Restart= Gutil.FindChildInParent("btn_ReStart", reliveUI.transform).GetComponent<Button>();
        btn_Restart.onClick.AddListener(OnClickRestart);
        m_Buy = Gutil.FindChildInParent("Buy", reliveUI.transform);
        spr_Buy = Gutil.FindChildInParent("spr_Buy", reliveUI.transform).GetComponent<Image>();
        m_Have = Gutil.FindChildInParent("Have", reliveUI.transform);
        lbl_HeartNum = Gutil.FindChildInParent("lbl_HeartNum", reliveUI.transform).GetComponent<Text>();
        AddOneLifeBg = Gutil.FindChildInParent("AddOneLifeBg", reliveUI.transform).GetComponent<Image>();

        if(Singleton.Instance.m_GameDataMgr.m_HeartNum > 0)
        {
            m_Buy.gameObject.SetActive(false);
            m_Have.gameObject.SetActive(true);
        }
        else
        {
            m_Buy.gameObject.SetActive(true);
            m_Have.gameObject.SetActive(false);
        }
        if(Singleton.Instance.m_GSdk.AdAvailable("Revive", 0))
        {
            // This check uses request time 0, so it is not tied to a click through ReviveTimer and
            // only chooses which intro animation plays.
            reliveUI.GetComponent<Animation>().Play("RelifeAni");
        }
        else
        {
            reliveUI.GetComponent<Animation>().Play("RelifeAniNoAds");
        }
     

    }


    public override void OnRegister()
    {

        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdRequestCallBack, AdRequestCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdMoiveEnd, AdMoiveEndCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdClose, AdCloseCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AddLifeCallBack, AddLifeCallBack);


    }


    public override void OnUnRegister()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdRequestCallBack, AdRequestCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdMoiveEnd, AdMoiveEndCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdClose, AdCloseCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AddLifeCallBack, AddLifeCallBack);
    }


    /// <summary>
    /// Completes the revive once a Revive ad has played to its end; the request time is not
    /// compared here, so any Revive completion counts.
    /// </summary>
    private void AdMoiveEndCallBack(int id, object param)
    {
        string json = (string)param;
        AdSiteData adSiteData = JsonUtility.FromJson<AdSiteData>(json);
        if (adSiteData != null && adSiteData.adSite == "Revive")
        {
            Singleton.Instance.m_GameMgr.m_GameState = GameState.Relive;
            Singleton.Instance.m_UIMgr.CloseView(ViewName.Relife);
        }
    }


    private void AdRequestCallBack(int id, object param)
    {
        string json = (string)param;
        AdSiteData adSiteData = JsonUtility.FromJson<AdSiteData>(json);
        // Displays the ad only when the answer belongs to the current click, matched by comparing
        // adReqTime against ReviveTimer; this covers the case where the ad was not ready when the
        // click checked AdAvailable.
        if (adSiteData != null && adSiteData.adSite == "Revive" && adSiteData.adReqTime == ReviveTimer)
        {
            btn_Revive.interactable = true;
            Singleton.Instance.m_GSdk.DisplayAd("Revive", ReviveTimer);
        }
    }


    public void AdCloseCallBack(int id, object param)
    {
    
        string json = (string)param;
        AdSiteData adSiteData = JsonUtility.FromJson<AdSiteData>(json);
        if (adSiteData != null && adSiteData.adSite == "Revive")
        {
            btn_Revive.interactable = true;
        }
    }

    public override void Exit()
    {
        GameObject.Destroy(reliveUI.gameObject);
    }

    private bool IsMovieEnd;
    private void OnClickRevive()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();

        // Stamps this click with the current time so the later request callback can recognise it;
        // a second click replaces the stamp, and answers to earlier clicks no longer match.
        ReviveTimer = TimeUtil.GetNowTimeFrom1970();
        reliveUI.GetComponent<Animation>().Stop();
       
        if (Singleton.Instance.m_GSdk.AdAvailable("Revive", ReviveTimer))
        {

            Singleton.Instance.m_GSdk.DisplayAd("Revive", ReviveTimer);
        }
     
    }

    private void OnClickBuyLife()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();

        // Spends one heart to revive at once. With no hearts left it starts the in-app purchase
        // instead, and the screen stays open.
        if (Singleton.Instance.m_GameDataMgr.m_HeartNum>0)
        {
            Singleton.Instance.m_GameDataMgr.m_HeartNum--;
            Singleton.Instance.m_GameMgr.m_GameState = GameState.Relive;
            Singleton.Instance.m_UIMgr.CloseView(ViewName.Relife);
        }
        else
        {
            Singleton.Instance.GetComponent<IAPManager>().BuyProductID("addlife");
        }
    }


    private void AddLifeCallBack(int id, object param)
    {
        // Credits ten hearts and repeats the panel switch from Init, e.g. 0 hearts becomes 10 and
        // the Have panel replaces the Buy panel.
        Singleton.Instance.m_GameDataMgr.m_HeartNum += 10;
        if (Singleton.Instance.m_GameDataMgr.m_HeartNum > 0)
        {
            m_Buy.gameObject.SetActive(false);
            m_Have.gameObject.SetActive(true);
        }
        else
        {
            m_Buy.gameObject.SetActive(true);
            m_Have.gameObject.SetActive(false);
        }
    }
    private void OnClickRestart()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameMgr.m_GameState = GameState.Result;
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Relife);
    }

}
