/*
 * Controller for the doubling-bonus screen, created through UIManager.Show. Init builds the panel
 * from a prefab on the canvas, wires its buttons and greys the ad button if no ad is ready.
 * OnRegister then subscribes to the ad and purchase events, and OnUnRegister removes them. A
 * finished DoubleCoin ad adds two hours to the bonus end time, and a completed purchase makes the
 * bonus permanent. Closing the screen goes back through UIManager, which unregisters the view and
 * destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class DoubleCoinView : ViewBase {

    private DoubleCoinUI m_DoubleCoinUI;
   
        // 时间
    private Text lbl_Time;
    // 观看广告按钮
    private Button btn_DoubleCoinAd;
    // 增加时间
    private Text lbl_AddTime;
    // 购买按钮
    private Button btn_DoubleCoinBuy;
    // 价格
    private Text lbl_Price;
    private Button btn_Close;
    
    public override void Init()
    {
        // The panel is parented to the canvas, and every widget below is looked up by child name
        // inside it.
        m_DoubleCoinUI = Gutil.InstanceGameObject("UI/DoubleCoinUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject).AddComponent<DoubleCoinUI>();
        lbl_Time = Gutil.FindChildInParent("lbl_Time", m_DoubleCoinUI.transform).GetComponent<Text>();
       
        btn_DoubleCoinAd = Gutil.FindChildInParent("btn_DoubleCoinAd", m_DoubleCoinUI.transform).GetComponent<Button>();
        btn_DoubleCoinAd.onClick.AddListener(OnClickDoubleCoinAd);
        
        lbl_AddTime = Gutil.FindChildInParent("lbl_AddTime", m_DoubleCoinUI.transform).GetComponent<Text>();
        btn_DoubleCoinBuy = Gutil.FindChildInParent("btn_DoubleCoinBuy", m_DoubleCoinUI.transform).GetComponent<Button>();
        btn_DoubleCoinBuy.onClick.AddListener(OnClickDoubleCoinBuy);
        lbl_Price = Gutil.FindChildInParent("lbl_Price", m_DoubleCoinUI.transform).GetComponent<Text>();

        btn_Close = Gutil.FindChildInParent("btn_Close", m_DoubleCoinUI.transform).GetComponent<Button>();
        btn_Close.onClick.AddListener(OnClickClose);

        // The ad button is enabled only when an ad is ready for the DoubleCoin site at index 0.
        if (Singleton.Instance.m_GSdk.AdAvailable("DoubleCoin", 0))
        {
            btn_DoubleCoinAd.interactable = true;
            btn_DoubleCoinAd.GetComponent<Image>().material = null;
        }
        else
        {
            btn_DoubleCoinAd.interactable = false;
            Gutil.SetColorGrey(btn_DoubleCoinAd.GetComponent<Image>());
        }

         
        InitData();

    }

    public override void OnRegister()
    {
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdRequestCallBack, AdRequestCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdMoiveEnd, AdMoiveEndCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdClose, AdCloseCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.DoubleCoinCallBack, DoubleCoinCallBack);
    }

    public override void OnUnRegister()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdRequestCallBack, AdRequestCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdMoiveEnd, AdMoiveEndCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdClose, AdCloseCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.DoubleCoinCallBack, DoubleCoinCallBack);
    }
    void AdMoiveEndCallBack(int id, object param)
    {
        // The event payload is a JSON string, and only events for the DoubleCoin site are acted
        // on.
        string jsonStr = (string)param;
        AdSiteData data = JsonUtility.FromJson<AdSiteData>(jsonStr);
        if (data != null && data.adSite == "DoubleCoin")
        {
            btn_DoubleCoinAd.interactable = true;
            btn_DoubleCoinAd.GetComponent<Image>().material = null;
            // End times are milliseconds since 1970, and 2*60*60*1000 is two hours. If the bonus
            // has run out, it restarts at now plus two hours; otherwise two hours are added to the
            // end time still ahead, so a bonus with 30 minutes left ends with 2 h 30 min.
            if(Singleton.Instance.m_GameDataMgr.m_DoubleCoinAdEndTime < TimeUtil.GetNowTimeFrom1970())
            {
                Singleton.Instance.m_GameDataMgr.m_DoubleCoinAdEndTime = TimeUtil.GetNowTimeFrom1970() + GameDefine.DoubleCoinAddHour * 60 * 60 * 1000;
            }
            else
            {
                Singleton.Instance.m_GameDataMgr.m_DoubleCoinAdEndTime = Singleton.Instance.m_GameDataMgr.m_DoubleCoinAdEndTime + GameDefine.DoubleCoinAddHour * 60 * 60 * 1000;
            }

        }
    }
    void AdRequestCallBack(int id, object param)
    {
        string jsonStr = (string)param;
        AdSiteData data = JsonUtility.FromJson<AdSiteData>(jsonStr);
        if (data != null && data.adSite == "DoubleCoin")
        {
            btn_DoubleCoinAd.interactable = true;
            btn_DoubleCoinAd.GetComponent<Image>().material = null;
        }
    }
    public void AdCloseCallBack(int id, object param)
    {
        string jsonStr = (string)param;
        AdSiteData data = JsonUtility.FromJson<AdSiteData>(jsonStr);
        // When a DoubleCoin ad is closed, the button becomes usable again, just as it does after a
        // finished ad.
        if (data != null && data.adSite == "DoubleCoin")
        {
            btn_DoubleCoinAd.interactable = true;
            btn_DoubleCoinAd.GetComponent<Image>().material = null;
        }
    }
    /// <summary>
    /// 初始化界面文本信息
    /// </summary>
    private void InitData()
    {
        // Fixed label for two hours, the same time a finished ad adds.
        lbl_AddTime.text = "+" + GameDefine.DoubleCoinAddHour + "h";
    }

    public override void Exit()
    {
        GameObject.Destroy(m_DoubleCoinUI.gameObject);
    }
    /// <summary>
    /// 观看广告
    /// </summary>
    void OnClickDoubleCoinAd()
    {
        // The button is disabled and greyed before the ad shows so it cannot be pressed twice, and
        // the ad end or close callbacks enable it again.
        btn_DoubleCoinAd.interactable = false;
        Gutil.SetColorGrey(btn_DoubleCoinAd.GetComponent<Image>());
        if (Singleton.Instance.m_GSdk.AdAvailable("DoubleCoin", 0))
        {
            Singleton.Instance.m_GSdk.DisplayAd("DoubleCoin", 0);
        }
    }
    /// <summary>
    /// 购买
    /// </summary>
    void OnClickDoubleCoinBuy()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        // Starts the purchase through IAPManager, which Singleton must carry as a component.
        Singleton.Instance.GetComponent<IAPManager>().BuyProductID("doublecoin");
      
    }

    void DoubleCoinCallBack(int id, object param)
    {
        // Any DoubleCoinCallBack event makes the bonus permanent, and its payload is not read.
        Singleton.Instance.m_GameDataMgr.m_IsInfiniteDoubleCoin = true;
    }
    // 退出
    void OnClickClose()
    {
        // CloseView calls OnUnRegister and then Exit, which destroys the panel.
        Singleton.Instance.m_UIMgr.CloseView(ViewName.DoubleCoin);
    }

}
