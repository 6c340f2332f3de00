/*
 * Acts as the persistent root object that owns every shared manager and starts the game. Each
 * manager property builds its manager on first access. Plain classes are constructed directly,
 * while MonoBehaviour managers are added to new child GameObjects so they stay alive with this
 * object. Awake stores the instance, initialises the SDK, tables, timer, music and game manager in
 * that order, shows the main view and counts a new login day. It then starts banner advertising
 * and subscribes to ad events. Each banner request is stamped with the current time, so only an
 * answer carrying the latest stamp leads to a display.
 */
using UnityEngine;
using TMPro;

public class Singleton : MonoBehaviour
{
    public Font m_Huawei;

    public Font m_ArialRoundedBold;
    /// <summary>
    /// Set in Awake; every other script reaches the managers through Instance.
    /// </summary>
    private static Singleton instance = null;
    EventMgr eventMgr = null;
    public EventMgr m_EventMgr
    {
        get
        {
            if (eventMgr == null)
            {
                eventMgr = new EventMgr();
            }
            return eventMgr;
        }
    }
    PlayerPrefsMgr playerPrefsMgr = null;
    public PlayerPrefsMgr m_PlayerPrefsMgr
    {
        get
        {
            if (playerPrefsMgr == null)
            {
                playerPrefsMgr = new PlayerPrefsMgr();
            }
            return playerPrefsMgr;
        }
    }
    UIManager uiMgr = null;
    public UIManager m_UIMgr
    {
        get
        {
            if (uiMgr == null)
            {
                uiMgr = new UIManager();
                // Init runs only on first access, right after construction, so callers always get
                // a prepared UIManager.
                uiMgr.Init();
            }
            return uiMgr;
        }
    }
    GameDataMgr gameDataMgr = null;
    public GameDataMgr m_GameDataMgr
    {
        get
        {
            if (gameDataMgr == null)
            {
                gameDataMgr = new GameDataMgr();
            }
            return gameDataMgr;
        }
    }
    private MusicMgr musicMgr = null;
    public MusicMgr m_MusicMgr
    {
        get
        {
            if (musicMgr == null)
            {
                GameObject gmusicMgr = new GameObject("MusicMgr");
                // Parenting to this object, which is kept by DontDestroyOnLoad, keeps the music
                // source across scene loads.
                gmusicMgr.transform.parent = this.transform;
                musicMgr = gmusicMgr.AddComponent<MusicMgr>();
            }
            return musicMgr;
        }
    }

    private GSdk sdk = null;
    public GSdk m_GSdk
    {
        get
        {
            if (sdk == null)
            {
                GameObject gsdk = new GameObject("GSdk");
                gsdk.transform.parent = this.transform;
                sdk = gsdk.AddComponent<GSdk>();
            }
            return sdk;
        }
    }

    private AndroidMobile androidMobile = null;
    public AndroidMobile m_AndroidMobile
    {
        get
        {
            if (androidMobile == null)
            {
                GameObject ga = new GameObject("AndroidMobile");
                ga.transform.parent = this.transform;
                androidMobile = ga.AddComponent<AndroidMobile>();
            }
            return androidMobile;
        }
    }

    GameLanguage gameLanguage;
    public GameLanguage m_GameLanguage
    {
        get
        {
            if (gameLanguage == null)
            {
                gameLanguage = new GameLanguage();
            }
            return gameLanguage;
        }
    }

    private TimeUtil timeUtil = null;
    public TimeUtil m_TimeUtil
    {
        get
        {
            if (timeUtil == null)
            {
                GameObject gsdk = new GameObject("TimeUtil");
                gsdk.transform.parent = this.transform;
                timeUtil = gsdk.AddComponent<TimeUtil>();
            }
            return timeUtil;
        }
    }

    GameMgr gameMgr;
    public GameMgr m_GameMgr
    {
        get
        {
            if (gameMgr == null)
            {
                // Unlike the other component managers, this object is not parented, so the
                // DontDestroyOnLoad call below does not cover it.
                GameObject gsdk = new GameObject("GameMgr");
                gameMgr = gsdk.AddComponent<GameMgr>();
            }
            return gameMgr;
        }
    }

    public static Singleton Instance
    {
        get
        {
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    void Awake()
    {
        // Instance must be set first, because managers created below read Singleton.Instance, for
        // example MusicMgr in its Awake.
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        Application.targetFrameRate = 100;
        m_GSdk.Init();
        TableMgr.Instance.Init();
        m_TimeUtil.Init();
        m_MusicMgr.Init();
        m_GameMgr.Init();
        instance.m_MusicMgr.PlayerBgMusic("bg2");
        instance.m_UIMgr.Show(ViewName.Main, new MainView(false));
        // When IsLogin returns false, the login-day count goes up by one, and then SetLogin and
        // CheckSkin run.
        if (!instance.m_GameDataMgr.IsLogin())
        {
            instance.m_GameDataMgr.m_LoginDays++;
            instance.m_GameDataMgr.SetLogin();
            instance.m_GameDataMgr.CheckSkin();
        }

        InitAds();
        // The first banner attempt fires one second after InitAds through InvokeRepeating, so this
        // handler is registered before it runs.
        instance.m_EventMgr.AddEvent(EventName.AdMoiveEnd, AdMoiveEndCallBack);
        instance.m_EventMgr.AddEvent(EventName.AdRequestCallBack, AdRequestCallBack);
        m_GSdk.LogEvent("GameAction", "GameAction");
    }

    #region 广告
    public void InitAds()
    {
        // The launch stamp is taken only when ads are not removed and the GDPR flag is set; the
        // banner schedule below depends only on the no-ads flag.
        if (!instance.m_GameDataMgr.m_IsNoAds)
        {
            if (instance.m_GameDataMgr.m_IsGdpr)
            {
                launchTimer = TimeUtil.GetNowTimeFrom1970();
            }
        }
        if (!m_GameDataMgr.m_IsNoAds)
        {
            // InitBanner first runs after 1 second and then every 20 seconds; it checks the flags
            // again itself on every tick.
            InvokeRepeating("InitBanner", 1f, GameDefine.bannerRepeatTime);
        }
    }
    //初始化开屏
    public void InitLaunch()
    {
        if (!instance.m_GameDataMgr.m_IsNoAds)
        {
            launchTimer = TimeUtil.GetNowTimeFrom1970();
        }
    }

    //观看广告结束回调
    private void AdMoiveEndCallBack(int id, object param)
    {
    }
    //广告请求成功回调
    long launchTimer = -1;
    /// <summary>
    /// Stamp of the latest banner request, -1 until the first one; each request overwrites it.
    /// </summary>
    long bannerTimer = -1;
    /// <summary>
    /// Parses the JSON forwarded by GSdk into a placement and a request stamp. A Banner answer is
    /// displayed only when its adReqTime equals bannerTimer: after requests stamped 1000 and then
    /// 1020, bannerTimer is 1020, so a late answer for 1000 shows nothing.
    /// </summary>
    private void AdRequestCallBack(int id, object param)
    {
        string paramStr = (string)param;
        var paramData = JsonUtility.FromJson<AdSiteData>(paramStr);
        if (paramData != null)
        {
            if (paramData.adSite == AdSite.Launch)
            {
                if (paramData.adReqTime == launchTimer)
                {
                }

            }
            if (paramData.adSite == AdSite.Banner)
            {
                if (paramData.adReqTime == bannerTimer)
                {
                    m_GSdk.DisplayAd(AdSite.Banner, bannerTimer);
                }
            }
        }
    }
    //初始化横幅
    void InitBanner()
    {
        Debug.Log("InitBanner");
        // Returning here leaves the repeating invoke running, so the flags are checked again on
        // the next tick.
        if (instance.m_GameDataMgr.m_IsNoAds)
            return;
        if (!instance.m_GameDataMgr.m_IsGdpr)
            return;
        bannerTimer = TimeUtil.GetNowTimeFrom1970();
        // An available banner is shown at once; GSdk.AdAvailable does not pass the stamp on to the
        // native side.
        if (m_GSdk.AdAvailable(AdSite.Banner, bannerTimer))
        {
            m_GSdk.DisplayAd(AdSite.Banner, bannerTimer);
        }
    }
    #endregion

    private void OnApplicationFocus(bool focus)
    {
        // Regaining focus switches a running game to Pause; losing focus stores offline coins.
        if (focus == true)
        {
            if (m_GameMgr.m_GameState == GameState.Gaming)
            {
                m_GameMgr.m_GameState = GameState.Pause;
            }
        }
        else
        {
            m_GameDataMgr.SetOffLineCoin();
        }
    }

    private void OnApplicationQuit()
    {
        // Offline coins are saved on quit as well as on focus loss.
        m_GameDataMgr.SetOffLineCoin();
    }
}
