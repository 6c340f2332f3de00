/*
 * Shows the end-of-round result screen. Init builds ResultUI, looks up its widgets, plays confetti
 * at the camera, and enables or greys the double-reward button by ad availability. It then counts
 * the round toward the interstitial ad, resumes enemies and items unless the player has ended, and
 * fills the labels through InitData, which also saves best scores and the play count. The double
 * reward and the per-level ad are each tied to a click through doubleRewardTimer and
 * perLevelTimer, which AdRequestCallBack compares with the request time in the JSON from the ad
 * events. Tapping continue ends the round, sets GameState.Begin and replaces this view with the
 * main view.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultView : ViewBase
{

    private ResultUI m_ResultUI;
    private GameObject m_Score;
    private Text lbl_Score;
    private Text lbl_BestScore;
    private Text lbl_DoubleCount;

    private GameObject m_Progress;
    private Text lbl_Progress;
    private Slider Slider_Progress;

    private GameObject m_CurLevel;
    private Text lbl_CurLevel;
    private GameObject m_NextLevel;
    private Text lbl_NextLevel;

    private Button btn_DoubleReward;
 
    private Animation  RewardCoin;
    private Text lbl_Reward;
    private Button btn_TapToContinue;
    private Text lbl_TapToContinue;

    /// <summary>
    /// These hold the request times of the latest double-reward and continue clicks; both stay -1
    /// until the first click, so request callbacks match neither before then.
    /// </summary>
    private long doubleRewardTimer = -1;
    private long perLevelTimer = -1;
    /// <summary>
    /// Set once the doubled coins are credited, so a second movie-end event cannot pay again and
    /// the button is not re-enabled afterwards.
    /// </summary>
    private bool isDoubleRewarded = false;



    public override void Init()
    {

        m_ResultUI = Gutil.InstanceGameObject("UI/ResultUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject).AddComponent<ResultUI>();
        m_Score = Gutil.FindChildInParent("Score", m_ResultUI.transform);
        lbl_Score = Gutil.FindChildInParent("lbl_Score", m_ResultUI.transform).GetComponent<Text>();
        lbl_BestScore = Gutil.FindChildInParent("lbl_BestScore", m_ResultUI.transform).GetComponent<Text>();
        lbl_DoubleCount= Gutil.FindChildInParent("lbl_DoubleCount", m_ResultUI.transform).GetComponent<Text>();

        m_Progress =  Gutil.FindChildInParent("Progress", m_ResultUI.transform);
        lbl_Progress = Gutil.FindChildInParent("lbl_Progress", m_ResultUI.transform).GetComponent<Text>();
        Slider_Progress =  Gutil.FindChildInParent("Slider_Progress", m_ResultUI.transform).GetComponent<Slider>();

        m_CurLevel = Gutil.FindChildInParent("CurLevel", m_ResultUI.transform);
        lbl_CurLevel = Gutil.FindChildInParent("lbl_CurLevel", m_ResultUI.transform).GetComponent<Text>();
        m_NextLevel = Gutil.FindChildInParent("NextLevel", m_ResultUI.transform);
        lbl_NextLevel = Gutil.FindChildInParent("lbl_NextLevel", m_ResultUI.transform).GetComponent<Text>();


        btn_TapToContinue = Gutil.FindChildInParent("btn_TapToContinue", m_ResultUI.transform).GetComponent<Button>();
        btn_TapToContinue.onClick.AddListener(OnClickTapToContinue);
        lbl_TapToContinue = Gutil.FindChildInParent("lbl_TapToContinue", m_ResultUI.transform).GetComponent<Text>();


        btn_DoubleReward = Gutil.FindChildInParent("btn_DoubleReward", m_ResultUI.transform).GetComponent<Button>();
        btn_DoubleReward.onClick.AddListener(OnClickDoubleReward);


        RewardCoin = Gutil.FindChildInParent("RewardCoin", m_ResultUI.transform).GetComponent<Animation>();
        lbl_Reward= Gutil.FindChildInParent("lbl_Reward", m_ResultUI.transform).GetComponent<Text>();

        GameObject effObj=EffectMgr.Instance.ShowEffectLocal("ConfettiBlastRainbow", Singleton.Instance.m_GameMgr.m_Camera.gameObject, new Vector3(0, 5, 2));
        effObj.transform.localScale = new Vector3(5, 5, 5);



        if (Singleton.Instance.m_GSdk.AdAvailable("DoubleReward", 0))
        {
            RewardCoin.Play("ResultLeftRight");
            btn_DoubleReward.interactable = true;
            btn_DoubleReward.GetComponent<Image>().material = null;
        }
        else
        {
            btn_DoubleReward.interactable = false;
            Gutil.SetColorGrey(btn_DoubleReward.GetComponent<Image>());
        }


        // Each result screen adds one to the ad counter. The interstitial condition is met when
        // more than 30% of enemies were destroyed (e.g. 4 of 10 gives 0.4) or when the counter has
        // reached GameShowAdsRepeatCount. If m_ActionEnemyCount is 0, the float division gives
        // infinity or NaN rather than throwing.
        Singleton.Instance.m_GameDataMgr.ShowGameAdTimes++;
        if((((float)Singleton.Instance.m_GameMgr.m_EnemyControl.DestroyEnemyCount / Singleton.Instance.m_GameMgr.m_EnemyControl.m_ActionEnemyCount) > 0.3f) ||
        Singleton.Instance.m_GameDataMgr.ShowGameAdTimes >= GameDefine.GameShowAdsRepeatCount)
        {
            if(!Singleton.Instance.m_GameDataMgr.m_IsNoAds)
            {
                // The return value is ignored, and request time 0 does not equal perLevelTimer's
                // starting -1, so AdRequestCallBack shows nothing for this check before a continue
                // click.
                Singleton.Instance.m_GSdk.AdAvailable("PerLevel", 0);
            }
        }

        //gameover不让走了
        if (!Singleton.Instance.m_GameMgr.m_Player.IsEnd)
        {
            //From result go on
            Singleton.Instance.m_GameMgr.m_EnemyControl.GoOn();
            Singleton.Instance.m_GameMgr.m_ItemControl.GoOn();
        }
        InitData();
     
    }


    private void InitData()
    {
        lbl_DoubleCount.text = "x" + GameDefine.DoubleCoinCount;
        // The best score is raised before the labels are filled, so lbl_BestScore shows this
        // round's score when it is a new best; the score is truncated to int when stored.
        if (Singleton.Instance.m_GameMgr.m_GameScore > Singleton.Instance.m_GameDataMgr.m_HighScore)
        {
            Singleton.Instance.m_GameDataMgr.m_HighScore = (int)Singleton.Instance.m_GameMgr.m_GameScore;
        }
        // Progress is destroyed enemies over active enemies as a percentage with one decimal, e.g.
        // 3 of 8 gives "37.5% "; the slider below gets the same ratio unscaled, 0.375.
        lbl_Progress.text= (((float)Singleton.Instance.m_GameMgr.m_EnemyControl.DestroyEnemyCount / Singleton.Instance.m_GameMgr.m_EnemyControl.m_ActionEnemyCount)*100).ToString("f1") + "% "+Singleton.Instance.m_GameLanguage.GetInfo(10010, lbl_Progress);
        lbl_Score.text = Gutil.ConvertNum( Singleton.Instance.m_GameMgr.m_GameScore);
        lbl_BestScore.text =Singleton.Instance.m_GameLanguage.GetInfo(10008,lbl_BestScore)+" "+ Gutil.ConvertNum(Singleton.Instance.m_GameDataMgr.m_HighScore);
        lbl_CurLevel.text = Singleton.Instance.m_GameDataMgr.m_ActionLevel.ToString();
        lbl_NextLevel.text = (Singleton.Instance.m_GameDataMgr.m_ActionLevel + 1).ToString() ;
        Slider_Progress.value = ((float)Singleton.Instance.m_GameMgr.m_EnemyControl.DestroyEnemyCount / Singleton.Instance.m_GameMgr.m_EnemyControl.m_ActionEnemyCount);
        lbl_Reward.text =Gutil.ConvertNum( Singleton.Instance.m_GameMgr.m_GameCoin);


        // Picks the continue label colour. With the skin colour switch on, wall skin 1007 gets
        // translucent black (alpha 130/255) and any other skin gets translucent white (180/255);
        // with the switch off the label is always translucent black.
        if (Gutil.SkinChangeColor())
        {
            if (Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1007)
            {
                lbl_TapToContinue.color = new Color(0, 0, 0, 130f / 255);
            }
            else
            {
                lbl_TapToContinue.color = new Color(1, 1, 1, 180f / 255);
            }
        }
        else
        {
            lbl_TapToContinue.color = new Color(0, 0, 0, 130f / 255);
        }
        if (Singleton.Instance.m_GameMgr.m_GameScore> Singleton.Instance.m_GameDataMgr.m_SingleScore)
        {
            Singleton.Instance.m_GameDataMgr.m_SingleScore = (int)Singleton.Instance.m_GameMgr.m_GameScore;
        }

        Singleton.Instance.m_GameDataMgr.m_PlayAction++;
        Singleton.Instance.m_GameDataMgr.CheckSkin();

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

    private void OnClickTapToContinue()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();

        // The interstitial is considered only past action level 5 and uses the same 30% or
        // repeat-count test as Init. The counter is reset only when the ad is ready right now;
        // otherwise a request callback matching perLevelTimer may display it later without
        // resetting the counter.
        if (Singleton.Instance.m_GameDataMgr.m_ActionLevel>5)
        {
            if ((((float)Singleton.Instance.m_GameMgr.m_EnemyControl.DestroyEnemyCount / Singleton.Instance.m_GameMgr.m_EnemyControl.m_ActionEnemyCount) > 0.3f) ||
            Singleton.Instance.m_GameDataMgr.ShowGameAdTimes >= GameDefine.GameShowAdsRepeatCount)
            {
                if (!Singleton.Instance.m_GameDataMgr.m_IsNoAds)
                {
                    perLevelTimer = TimeUtil.GetNowTimeFrom1970();
                    if (Singleton.Instance.m_GSdk.AdAvailable("PerLevel", perLevelTimer))
                    {
                        Singleton.Instance.m_GameDataMgr.ShowGameAdTimes = 0;
                        Singleton.Instance.m_GSdk.DisplayAd("PerLevel", perLevelTimer);
                    }
                }
            }
        }

        // The round is closed and the main view shown whether or not an ad was displayed.
        Singleton.Instance.m_GameMgr.m_Player.GameEnd();
        Singleton.Instance.m_GameMgr.m_GameState = GameState.Begin;
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Result);
        Singleton.Instance.m_UIMgr.Show(ViewName.Main, new MainView(false));
    }

    public override void Exit()
    {
        GameObject.Destroy(m_ResultUI.gameObject);
    }


    private void AdMoiveEndCallBack(int id, object param)
    {
        string json = (string)param;
        AdSiteData adSiteData = JsonUtility.FromJson<AdSiteData>(json);
        if (adSiteData != null && adSiteData.adSite == "DoubleReward" && !isDoubleRewarded)
        {
            // Pays the round's coins times DoubleCoinCount once, e.g. 50 coins with a count of 2
            // adds 100; the int cast applies to m_GameCoin before the multiplication.
            Singleton.Instance.m_GameDataMgr.m_Coin += (int)Singleton.Instance.m_GameMgr.m_GameCoin * GameDefine.DoubleCoinCount;
            isDoubleRewarded = true;
            RewardCoin.Play("ResultMoveOut");
        }
    }


    private void AdRequestCallBack(int id, object param)
    {
        string json = (string)param;
        AdSiteData adSiteData = JsonUtility.FromJson<AdSiteData>(json);
        if (adSiteData != null)
        {
            // Any DoubleReward answer re-enables the button while the reward is unclaimed; only an
            // answer whose adReqTime equals doubleRewardTimer or perLevelTimer displays the ad for
            // that click.
            if (adSiteData.adSite == "DoubleReward" && !isDoubleRewarded)
            {
                RewardCoin.Play("ResultLeftRight");
                btn_DoubleReward.interactable = true;
                btn_DoubleReward.GetComponent<Image>().material = null;
            }
            if (adSiteData.adSite == "DoubleReward" && adSiteData.adReqTime == doubleRewardTimer)
            {
                Singleton.Instance.m_GSdk.DisplayAd("DoubleReward", doubleRewardTimer);
            }
            if (adSiteData.adSite == "PerLevel" && adSiteData.adReqTime == perLevelTimer)
            {
                Singleton.Instance.m_GSdk.DisplayAd("PerLevel", perLevelTimer);
            }
        }

    }

    public void AdCloseCallBack(int id, object param)
    {

        string json = (string)param;
        AdSiteData adSiteData = JsonUtility.FromJson<AdSiteData>(json);
        if (adSiteData != null && adSiteData.adSite == "DoubleReward"  )
        {
           
           
        }
    }

    private void OnClickDoubleReward()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        doubleRewardTimer = TimeUtil.GetNowTimeFrom1970();
        // The button is disabled and greyed before the ad call so repeated taps cannot start more
        // requests; AdRequestCallBack turns it back on if a later DoubleReward answer arrives
        // before the reward is paid.
        btn_DoubleReward.interactable = false;
        Gutil.SetColorGrey(btn_DoubleReward.GetComponent<Image>());
        if (Singleton.Instance.m_GSdk.AdAvailable("DoubleReward", doubleRewardTimer))
        {
            Singleton.Instance.m_GSdk.DisplayAd("DoubleReward", doubleRewardTimer);
        }

     

    }
}
