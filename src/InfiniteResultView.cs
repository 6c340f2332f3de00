/*
 * Shows the end-of-run screen for infinite mode and runs its two ad flows. Init builds the UI
 * prefab under the canvas, caches its widgets, plays effects and bumps the ad counter. If the
 * player has not ended, it resumes enemy and item control, and InitData then writes the scores,
 * rank and saved bests. The double-reward button and the continue button each request an ad
 * stamped with the current time. The ad events added in OnRegister compare that stamp, so only an
 * ad this view asked for is displayed when it becomes ready. Continuing ends the player, sets the
 * state to Begin and swaps back to the main view.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfiniteResultView : ViewBase
{
    GameObject m_ResultUI;
    GameObject m_Score;
    UnityEngine.UI.Text lbl_Score, lbl_BestScore,
        lbl_DoubleCount, lbl_Rank;
    UnityEngine.UI.Button btn_DoubleReward;
    Animation RewardCoin;
    UnityEngine.UI.Text lbl_Reward;

    UnityEngine.UI.Button btn_TapToContinue;
    UnityEngine.UI.Text lbl_TapToContinue;

    /// <summary>
    /// Time stamps of this view's own ad requests. Each stays -1 until its button is pressed, so
    /// AdRequestCallBack does not display an ad for a request this view never made.
    /// </summary>
    long doubleRewardTimer = -1;
    long perLevelTimer = -1;
    public override void Init()
    {
        m_ResultUI = Gutil.InstanceGameObject("UI/Rank/InfiniteResultUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        m_Score = Gutil.FindChildInParent("Score", m_ResultUI.transform);
        lbl_Score = Gutil.FindChildInParent("lbl_Score", m_ResultUI.transform).GetComponent<UnityEngine.UI.Text>();
        lbl_BestScore = Gutil.FindChildInParent("lbl_BestScore", m_ResultUI.transform).GetComponent<UnityEngine.UI.Text>();
        lbl_Rank = Gutil.FindChildInParent("lbl_Rank", m_ResultUI.transform).GetComponent<UnityEngine.UI.Text>();

        lbl_DoubleCount = Gutil.FindChildInParent("lbl_DoubleCount", m_ResultUI.transform).GetComponent<UnityEngine.UI.Text>();
        btn_TapToContinue = Gutil.FindChildInParent("btn_TapToContinue", m_ResultUI.transform).GetComponent<UnityEngine.UI.Button>();
        btn_TapToContinue.onClick.AddListener(OnClickTapToContinue);
        lbl_TapToContinue = Gutil.FindChildInParent("lbl_TapToContinue", m_ResultUI.transform).GetComponent<UnityEngine.UI.Text>();

        btn_DoubleReward = Gutil.FindChildInParent("btn_DoubleReward", m_ResultUI.transform).GetComponent<UnityEngine.UI.Button>();
        btn_DoubleReward.onClick.AddListener(OnClickDoubleReward);
        RewardCoin = Gutil.FindChildInParent("RewardCoin", m_ResultUI.transform).GetComponent<Animation>();
        lbl_Reward = Gutil.FindChildInParent("lbl_Reward", m_ResultUI.transform).GetComponent<UnityEngine.UI.Text>();

        // The confetti is placed under the game camera rather than the UI, at local offset (0, 5,
        // 2), and then scaled up fivefold.
        GameObject go = EffectMgr.Instance.ShowEffectLocal("ConfettiBlastRainbow", Singleton.Instance.m_GameMgr.m_Camera.gameObject, new Vector3(0, 5, 2));
        go.transform.localScale = new Vector3(5, 5, 5);

        // The coin animation that invites the double reward plays here only if that ad is already
        // available; otherwise it starts later from AdRequestCallBack.
        if (Singleton.Instance.m_GSdk.AdAvailable("DoubleReward", 0))
        {
            RewardCoin.Play("ResultLeftRight");
        }

        // Counts result screens since the last per-level ad. It is reset to 0 only in
        // OnClickTapToContinue, when that ad is available and shown.
        Singleton.Instance.m_GameDataMgr.ShowGameAdTimes++;
        // The float cast avoids integer division. With 4 destroyed of 10 active the ratio is 0.4,
        // which passes 0.3, whereas integer division would give 0.
        if ((float)Singleton.Instance.m_GameMgr.m_EnemyControl.DestroyEnemyCount / Singleton.Instance.m_GameMgr.m_EnemyControl.m_ActionEnemyCount > 0.3f || Singleton.Instance.m_GameDataMgr.ShowGameAdTimes >= GameDefine.GameShowAdsRepeatCount)
        {
            if (!Singleton.Instance.m_GameDataMgr.m_IsNoAds)
            {
                // Only checks availability; the return value is ignored and nothing is displayed
                // from here.
                Singleton.Instance.m_GSdk.AdAvailable("PerLevel", 0);
            }
        }

        // If the player has not reached its end state, enemies and items are resumed behind the
        // result screen.
        if (!Singleton.Instance.m_GameMgr.m_Player.IsEnd)
        {
            Singleton.Instance.m_GameMgr.m_EnemyControl.GoOn();
            Singleton.Instance.m_GameMgr.m_ItemControl.GoOn();
        }

        InitData();
    }

    void InitData()
    {
        // Multiplier label for the double-reward button; a DoubleCoinCount of 2 would show "x2".
        lbl_DoubleCount.text = "x" + GameDefine.DoubleCoinCount;

        // On a new best the score is saved, the rank is recomputed and shown through the 60002
        // format string, and its animation plays. Otherwise the rank is recomputed and appended
        // after the 60001 text, with no animation.
        if (Singleton.Instance.m_GameMgr.m_GameScore > Singleton.Instance.m_GameDataMgr.m_InfiniteHighScore)
        {
            // The score is truncated to int when stored.
            Singleton.Instance.m_GameDataMgr.m_InfiniteHighScore = (int)Singleton.Instance.m_GameMgr.m_GameScore;

            Singleton.Instance.m_GameDataMgr.InfiniteRank = Singleton.Instance.m_GameDataMgr.GetRankIndex();
            lbl_Rank.text = string.Format(Singleton.Instance.m_GameLanguage.GetInfo(60002, lbl_Rank), Singleton.Instance.m_GameDataMgr.InfiniteRank);
            lbl_Rank.GetComponent<Animation>().Play("ResultAni");
        }
        else
        {
            Singleton.Instance.m_GameDataMgr.InfiniteRank = Singleton.Instance.m_GameDataMgr.GetRankIndex();
            lbl_Rank.text = Singleton.Instance.m_GameLanguage.GetInfo(60001, lbl_Rank) + " " + Singleton.Instance.m_GameDataMgr.InfiniteRank;
        }

        lbl_Score.text = Gutil.ConvertNum(Singleton.Instance.m_GameMgr.m_GameScore);
        lbl_BestScore.text = Singleton.Instance.m_GameLanguage.GetInfo(10008, lbl_BestScore) + " " + Gutil.ConvertNum(Singleton.Instance.m_GameDataMgr.m_InfiniteHighScore);

        lbl_Reward.text = Gutil.ConvertNum(Singleton.Instance.m_GameMgr.m_GameCoin);

        // The continue label is semi-transparent white (alpha 180/255) only when skin colour
        // switching is on and the wall skin is not 1007. Every other case uses black at alpha
        // 130/255.
        if (Gutil.SkinChangeColor())
        {
            if (Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1007)
            {
                lbl_TapToContinue.color = new Color(0, 0, 0, 130f / 255f);
            }
            else
            {
                lbl_TapToContinue.color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 180f / 255f);
            }
        }
        else
        {
            lbl_TapToContinue.color = new Color(0, 0, 0, 130f / 255f);
        }

        //单局最高得分
        if (Singleton.Instance.m_GameMgr.m_GameScore > Singleton.Instance.m_GameDataMgr.m_SingleScore)
        {
            // Kept separately from the infinite-mode best above, with the same int truncation.
            Singleton.Instance.m_GameDataMgr.m_SingleScore = (int)Singleton.Instance.m_GameMgr.m_GameScore;
        }

        // CheckSkin runs after every score and play counter above has been updated.
        Singleton.Instance.m_GameDataMgr.m_PlayAction++;
        Singleton.Instance.m_GameDataMgr.CheckSkin();
    }

    /// <summary>
    /// Pairs one-for-one with the removals in OnUnRegister, using the same handlers.
    /// </summary>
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

    void OnClickTapToContinue()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();

        // The per-level ad is considered only above action level 5. It also needs enough enemies
        // destroyed or enough result screens passed, and it is skipped if no-ads is set.
        if (Singleton.Instance.m_GameDataMgr.m_ActionLevel > 5)
        {
            if ((float)Singleton.Instance.m_GameMgr.m_EnemyControl.DestroyEnemyCount / Singleton.Instance.m_GameMgr.m_EnemyControl.m_ActionEnemyCount > 0.3f || Singleton.Instance.m_GameDataMgr.ShowGameAdTimes >= GameDefine.GameShowAdsRepeatCount)
            {
                if (!Singleton.Instance.m_GameDataMgr.m_IsNoAds)
                {
                    // The request is stamped so that a later AdRequestCallBack carrying the same
                    // time can still display it if the ad is not ready now.
                    perLevelTimer = TimeUtil.GetNowTimeFrom1970();
                    if (Singleton.Instance.m_GSdk.AdAvailable("PerLevel", perLevelTimer))
                    {
                        Singleton.Instance.m_GameDataMgr.ShowGameAdTimes = 0;
                        Singleton.Instance.m_GSdk.DisplayAd("PerLevel", perLevelTimer);
                    }
                }
            }
        }

        // The order is: end the player, set the state to Begin, close this view, then open the
        // main view.
        Singleton.Instance.m_GameMgr.m_Player.GameEnd();

        Singleton.Instance.m_GameMgr.m_GameState = GameState.Begin;
        Singleton.Instance.m_UIMgr.CloseView(ViewName.InfiniteResult);
        Singleton.Instance.m_UIMgr.Show(ViewName.Main, new MainView(false));
    }

    public override void Exit()
    {
        GameObject.Destroy(m_ResultUI);
    }

    void AdMoiveEndCallBack(int id, object param)
    {

        // The event payload is a JSON string naming the ad site; events for other sites are
        // ignored.
        string info = (string)param;
        AdSiteData siteData = JsonUtility.FromJson<AdSiteData>(info);
        if (siteData != null && siteData.adSite == "DoubleReward")
        {
            // The int cast applies to m_GameCoin before the multiply, so 30 coins with a
            // multiplier of 2 adds 60.
            Singleton.Instance.m_GameDataMgr.m_Coin += (int)Singleton.Instance.m_GameMgr.m_GameCoin * GameDefine.DoubleCoinCount;
            RewardCoin.Play("ResultMoveOut");
        }
    }

    void AdRequestCallBack(int id, object param)
    {
        string info = (string)param;
        AdSiteData siteData = JsonUtility.FromJson<AdSiteData>(info);
        if (siteData != null)
        {
            if (siteData.adSite == "DoubleReward")
            {
                // Any DoubleReward response restarts the invite animation, whatever its request
                // time.
                RewardCoin.Play("ResultLeftRight");
            }

            // Displays only when the response matches this view's pending stamp; while the stamp
            // is -1, nothing matches.
            if (siteData.adSite == "DoubleReward" && siteData.adReqTime == doubleRewardTimer)
            {
                Singleton.Instance.m_GSdk.DisplayAd("DoubleReward", doubleRewardTimer);
            }

            if (siteData.adSite == "PerLevel" && siteData.adReqTime == perLevelTimer)
            {
                Singleton.Instance.m_GSdk.DisplayAd("PerLevel", perLevelTimer);
            }
        }
    }

    public void AdCloseCallBack(int id, object param)
    {
        string info = (string)param;
        AdSiteData siteData = JsonUtility.FromJson<AdSiteData>(info);
        if (siteData != null && siteData.adSite == "DoubleReward")
        {
        }
    }

    void OnClickDoubleReward()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        // The button is disabled at once, and nothing in this view re-enables it, so the double
        // reward can be requested only once per result screen.
        doubleRewardTimer = TimeUtil.GetNowTimeFrom1970();
        btn_DoubleReward.interactable = false;
        // If the ad is not ready now, AdRequestCallBack displays it later when a response carries
        // this same stamp.
        if (Singleton.Instance.m_GSdk.AdAvailable("DoubleReward", doubleRewardTimer))
        {
            Singleton.Instance.m_GSdk.DisplayAd("DoubleReward", doubleRewardTimer);
        }
    }
}
