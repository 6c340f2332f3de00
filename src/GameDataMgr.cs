/*
 * Keeps the player's saved progress and settings, reading and writing each value through
 * PlayerPrefs. Most values go through the PlayerPrefsMgr wrapper under PrefsKey names, and some
 * use literal keys. Numeric properties load lazily: a backing field starts at 0, and a zero field
 * triggers a read, so a stored zero is read again on every get. Boolean properties read storage on
 * every get, setters write straight to storage, and m_Coin and m_MusicOpen also dispatch events
 * through EventMgr. Day-based checks store a TimeData JSON string both as a date value and as a
 * per-day flag key, and the offline reward shares one OffLineTime JSON timestamp across
 * IsShowOffline, GetOffLineCoin and SetOffLineCoin.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 游戏数据管理
/// </summary>
public class GameDataMgr
{
    private bool musicOpen = true;
    private bool soundOpen = true;
    private bool mobileOpen = true;
    private bool isGdpr = true;
    private string userName = string.Empty;

    /// <summary>
    /// Backing fields for the lazily loaded properties below; 0 means not yet loaded, so a value
    /// actually stored as 0 is fetched from PlayerPrefs on every get.
    /// </summary>
    private int coin;
    private int heartNum;
    private int highScore;
    private float highDistance;
    private int gameTimes;
    private int speedLevel;
    private int powerLevel;
    private int coinLevel;
    private int offLineLevel;
    private int timeLevel;
    private int actionLevel;
    private bool isTutorial;
    private bool isNoAds;

    /// <summary>
    /// Set by SetOffLineCoin and checked first by IsShowOffline; it lives only in memory, so it is
    /// false again in each new instance.
    /// </summary>
    public bool m_IsGetOffLineReward;
    private string offlineJson;
    private int skinId;
    private int weaponId;
    private int loginDays;
    private int playAction;
    private int singleScore;
    private int infiniteHighScore;
    private long doubleCoinAdEndTime;
    private bool isInfiniteDoubleCoin;

    public int m_Coin
    {
        get
        {
            if (coin == 0)
            {
                coin = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.Coin, 0);
            }
            return coin;
        }
        set
        {
            // Equal values return early, so an unchanged coin total is neither saved nor announced
            // with UpdateCoin.
            if (coin == value)
            {
                return;
            }
            coin = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.Coin, coin);
            Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateCoin, null);
        }
    }

    public int m_HeartNum
    {
        get
        {
            if (heartNum == 0)
            {
                heartNum = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.HeartNum, 0);
            }
            return heartNum;
        }
        set
        {
            heartNum = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.HeartNum, heartNum);
        }
    }

    public int m_HighScore
    {
        get
        {
            if (highScore == 0)
            {
                highScore = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.HighScore, 0);
            }
            return highScore;
        }
        set
        {
            // Like m_Coin, an unchanged value is not rewritten, but no event is raised for a new
            // high score.
            if (highScore == value)
            {
                return;
            }
            highScore = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.HighScore, highScore);
        }
    }

    public float m_HighDistance
    {
        get
        {
            if (highDistance == 0)
            {
                highDistance = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsFloat(PrefsKey.HighDistance, 0);
            }
            return highDistance;
        }
        set
        {
            highDistance = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.HighDistance, highDistance);
        }
    }

    public int m_GameTimes
    {
        get
        {
            if (gameTimes == 0)
            {
                gameTimes = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.GameTimes, 0);
            }
            return gameTimes;
        }
        set
        {
            gameTimes = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.GameTimes, gameTimes);
        }
    }

    /// <summary>
    /// Held only in memory, so it starts at 0 in each new instance.
    /// </summary>
    public int ShowGameAdTimes { get; set; }

    public int m_SpeedLevel
    {
        get
        {
            if (speedLevel == 0)
            {
                // Upgrade levels default to 1 when nothing is stored, so a new player starts at
                // level 1; GetOffLineCoin relies on this when it subtracts 1 from m_OffLineLevel.
                speedLevel = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.SpeedLevel, 1);
            }
            return speedLevel;
        }
        set
        {
            speedLevel = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.SpeedLevel, speedLevel);
        }
    }

    public int m_PowerLevel
    {
        get
        {
            if (powerLevel == 0)
            {
                powerLevel = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.PowerLevel, 1);
            }
            return powerLevel;
        }
        set
        {
            powerLevel = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.PowerLevel, powerLevel);
        }
    }

    public int m_CoinLevel
    {
        get
        {
            if (coinLevel == 0)
            {
                coinLevel = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.CoinLevel, 1);
            }
            return coinLevel;
        }
        set
        {
            coinLevel = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.CoinLevel, coinLevel);
        }
    }

    public int m_OffLineLevel
    {
        get
        {
            if (offLineLevel == 0)
            {
                offLineLevel = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.OffLineLevel, 1);
            }
            return offLineLevel;
        }
        set
        {
            offLineLevel = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.OffLineLevel, offLineLevel);
        }
    }

    public int m_TimeLevel
    {
        get
        {
            if (timeLevel == 0)
            {
                timeLevel = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.TimeLevel, 1);
            }
            return timeLevel;
        }
        set
        {
            timeLevel = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.TimeLevel, timeLevel);
        }
    }

    public int m_ActionLevel
    {
        get
        {
            if (actionLevel == 0)
            {
                actionLevel = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.ActionLevel, 1);
            }
            return actionLevel;
        }
        set
        {
            actionLevel = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.ActionLevel, actionLevel);
        }
    }

    public bool IsTutorial
    {
        get
        {
            // Uses the literal key "IsTutorail" rather than a PrefsKey entry, so that exact
            // spelling must be kept for saved tutorial state to be found.
            isTutorial = PlayerPrefs.GetInt("IsTutorail", 0) == 1;
            return isTutorial;
        }
        set
        {
            isTutorial = value;
            PlayerPrefs.SetInt("IsTutorail", isTutorial ? 1 : 0);
        }
    }

    public bool m_MusicOpen
    {
        get
        {
             // Music defaults to on (1) when nothing is stored; the setter also dispatches
             // MusicUpdate.
             musicOpen = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.Music, 1) == 1;
            return musicOpen;
        }
        set
        {
            musicOpen = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.Music, musicOpen ? 1 : 0);
            Singleton.Instance.m_EventMgr.DisEvent(EventName.MusicUpdate, null);
        }
    }

    public bool m_SoundOpen
    {
        get
        {
            soundOpen = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.Sound, 1) == 1;
            return soundOpen;
        }
        set
        {
            soundOpen = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.Sound, soundOpen ? 1 : 0);
        }
    }

    public bool m_MobileOpen
    {
        get
        {
            // Vibration defaults to off (0), unlike music, sound and m_IsGdpr, which default to
            // on.
            mobileOpen = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.MobelShake, 0) == 1;
            return mobileOpen;
        }
        set
        {
            mobileOpen = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.MobelShake, mobileOpen ? 1 : 0);
        }
    }

    public bool m_IsGdpr
    {
        get
        {
            isGdpr = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.IsGdpr, 1) == 1;
            return isGdpr;
        }
        set
        {
            isGdpr = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.IsGdpr, isGdpr ? 1 : 0);
        }
    }

    public bool m_IsNoAds
    {
        get
        {
            isNoAds = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.IsNoAds, 0) == 1;
            return isNoAds;
        }
        set
        {
            isNoAds = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.IsNoAds, isNoAds ? 1 : 0);
        }
    }

    /// <summary>
    /// 付费去广告用户每天可以获取奖励
    /// </summary>
    public bool IsGetNoAdsReward()
    {
        //没有去广告直接返回TRUE
        if (!m_IsNoAds)
        {
            // Without ad removal the answer is always true, the same result as when today's reward
            // is already recorded.
            return true;
        }
        //字典，如果获得过
        DateTime todayDate = DateTime.Now;
        // The JSON of today's TimeData doubles as a PlayerPrefs key; GetNoAdsReward sets it to 1,
        // so a claim made today is found here directly.
        string today = JsonUtility.ToJson(new TimeData() { Year = todayDate.Year, Mouth = todayDate.Month, Day = todayDate.Day });
        if (PlayerPrefs.GetInt(today, 0) == 1)
        {
            return true;
        }
        // The last claim date sits under the PrefsKey name but is read through PlayerPrefs
        // directly; nothing stored means no claim was ever recorded, so false is returned.
        string getDate = PlayerPrefs.GetString(PrefsKey.NoAdsRewardData.ToString(), string.Empty);
        if (string.IsNullOrEmpty(getDate))
        {
            return false;
        }

        TimeData time = JsonUtility.FromJson<TimeData>(getDate);
        DateTime getDateTime = new DateTime(time.Year, time.Mouth, time.Day);
        // The stored date is rebuilt at midnight while todayDate carries the current time of day,
        // so a stored date of today or earlier gives false and only a date later than now gives
        // true; same-day claims are caught by the flag check above.
        if (todayDate.Ticks > getDateTime.Ticks)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 付费去广告用户获取每天后存储数据
    /// </summary>
    public void GetNoAdsReward()
    {
        // Writes both the last claim date and today's flag key, so one flag key is added per claim
        // day.
        DateTime todayDate = DateTime.Now;
        string today = JsonUtility.ToJson(new TimeData() { Year = todayDate.Year, Mouth = todayDate.Month, Day = todayDate.Day });
        PlayerPrefs.SetString(PrefsKey.NoAdsRewardData.ToString(), today);
        PlayerPrefs.SetInt(today, 1);
    }

    public string m_OfflineJson
    {
        get
        {
            // An empty cache triggers a read whose default is the sentinel "1", which
            // IsShowOffline treats as having no timestamp yet.
            if (string.IsNullOrEmpty(offlineJson))
            {
                offlineJson = PlayerPrefs.GetString("OffLineJson", "1");
            }
            return offlineJson;
        }
        set
        {
            offlineJson = value;
            PlayerPrefs.SetString("OffLineJson", value);
        }
    }
    /// <summary>
    /// 是否需要显示离线奖励
    /// </summary>
    public bool IsShowOffline()
    {
        // Once SetOffLineCoin has run in this instance, false is returned without looking at the
        // timestamp.
        if (m_IsGetOffLineReward)
        {
            return false;
        }

        // With no timestamp yet, the current time is stored and false is returned, so the offline
        // clock starts from this moment.
        if (string.IsNullOrEmpty(m_OfflineJson) || m_OfflineJson == "1")
        {
            DateTime nowTime = System.DateTime.Now;
            string json = JsonUtility.ToJson(new OffLineTime() { Year = nowTime.Year, Mouth = nowTime.Month, Day = nowTime.Day, Hour = nowTime.Hour, Minute = nowTime.Minute, Second = nowTime.Second });
            m_OfflineJson = json;
            return false;
        }

        OffLineTime data = JsonUtility.FromJson<OffLineTime>(m_OfflineJson);
        DateTime t = new DateTime(data.Year, data.Mouth, data.Day, data.Hour, data.Minute, data.Second);
        // The difference is treated as minutes and turned into hours; more than one hour gives
        // true (90 minutes is 1.5), while exactly 60 minutes does not.
        double totalMinutes = TimeUtil.ExecDateDiff(t, System.DateTime.Now);
        float hour = (float)totalMinutes / 60.0f;
        if (hour > 1)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// 获得离线奖励
    /// </summary>
    public int GetOffLineCoin()
    {
        // Expects m_OfflineJson to hold an OffLineTime record, as IsShowOffline or SetOffLineCoin
        // write it, rather than the "1" sentinel.
        OffLineTime data = JsonUtility.FromJson<OffLineTime>(m_OfflineJson);
        DateTime t = new DateTime(data.Year, data.Mouth, data.Day, data.Hour, data.Minute, data.Second);
        double totalMinutes = TimeUtil.ExecDateDiff(t, System.DateTime.Now);
        float hour = (float)totalMinutes / 60.0f;
        // The cap rises with m_ActionLevel and by 10% for each m_OffLineLevel above 1, and coins
        // accrue evenly over 360 hours. Example: both levels at 1 give (50+3)*1*15 = 795 max and
        // 795/360 ≈ 2.21 per hour, so 2 hours away pays floor(4.42) = 4 coins.
        float MaxCoin = (50 + 3 * m_ActionLevel) * (1 + (m_OffLineLevel - 1)*0.1f) * 15;
        float perCoin = MaxCoin / (6 * 60);
        int coin = Mathf.FloorToInt(hour * perCoin);
        // Clamps very long absences to the cap, which is reached after 360 hours.
        if (coin > MaxCoin) coin = (int)MaxCoin;
        return coin;
    }
    /// <summary>
    /// 重置离线时间为现在时间
    /// </summary>
    public void SetOffLineCoin()
    {
        // Restarts the offline clock at the current time and marks the reward as taken, so
        // IsShowOffline returns false for the rest of this instance's life.
        DateTime nowTime = DateTime.Now;
        string json = JsonUtility.ToJson(new OffLineTime() { Year = nowTime.Year, Mouth = nowTime.Month, Day = nowTime.Day, Hour = nowTime.Hour, Minute = nowTime.Minute, Second = nowTime.Second });
        m_OfflineJson = json;
        m_IsGetOffLineReward = true;
    }


    #region Skin

    public bool IsRandomSkin
    {
        get
        {
            // True exactly when the selected skin id is 1000.
            return m_SkinId == 1000;
        }
    }

    public int m_SkinId
    {
        get
        {
            if (skinId == 0)
            {
                // The first load defaults to skin 1001, records it as unlocked, and clears the new
                // marker on skins 1001 and 1000.
                skinId = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.Skin,1001);
                SetSkinUnLock(1001);
                SetSkinNew(1001);
                SetSkinNew(1000);
            }
            return skinId;
        }
        set
        {
            skinId = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.Skin, skinId);
        }
    }

    public bool IsUnLockSkin(int skinId)
    {
        Td_Skin.Param skin = TableMgr.Instance.GetSkin(skinId);
        // Skins with Type 0 count as unlocked without a saved flag; other types need "Skin"+id set
        // to 1 by SetSkinUnLock.
        if (skin.Type == 0)
        {
            return true;
        }
        bool isUnlock = PlayerPrefs.GetInt("Skin" + skinId, 0) == 1;
        return isUnlock;
    }

    public void SetSkinUnLock(int skinId)
    {
        PlayerPrefs.SetInt("Skin" + skinId, 1);
    }

    public bool IsSkinNew(int skinId)
    {
        // A skin counts as new until SetSkinNew writes 0, because a missing key defaults to 1.
        bool isNew = PlayerPrefs.GetInt("SkinNew" + skinId, 1) == 1;
        return isNew;
    }

    public void SetSkinNew(int skinId)
    {
        PlayerPrefs.SetInt("SkinNew" + skinId, 0);
    }
    #endregion

    #region Weapon
    public bool IsWeaponRandom
    {
        get
        {
            // True only when the stored weapon id is 0; a zero field makes the getter reload, so
            // this reflects the saved value.
            return m_WeaponId == 0;
        }
    }

    public int m_WeaponId
    {
        get
        {
            if (weaponId == 0)
            {
                // Weapon 5 is the default and is marked unlocked on first load.
                weaponId = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.Weapon,5);
                SetWeaponUnLock(5);
            }
            return weaponId;
        }
        set
        {
            weaponId = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.Weapon, weaponId);
        }
    }

    public bool IsUnLockWeapon(int weaponId)
    {
        Td_Weapon.Param weapon = TableMgr.Instance.GetWeapon(weaponId);
        // Weapons with Type 0 count as unlocked without a saved flag; others need "Weapon"+id set
        // by SetWeaponUnLock.
        if (weapon.Type == 0)
        {
            return true;
        }
        bool isUnlock = PlayerPrefs.GetInt("Weapon" + weaponId, 0) == 1;
        return isUnlock;
    }

    public void SetWeaponUnLock(int weaponId)
    {
        PlayerPrefs.SetInt("Weapon" + weaponId, 1);
    }
    #endregion

    /// <summary>
    ///每日对话次数
    /// </summary>
    public int PerLevelTimes{ get; set; }


    //登陆天数
    public int  m_LoginDays
    {
        get
        {
            if (loginDays == 0)
            {
                loginDays = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.loginDays, 0);
            }
            return loginDays;
        }
        set
        {
            loginDays = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.loginDays, loginDays);
        }
    }

    /// <summary>
    /// Same check as IsGetNoAdsReward with a "Login-" prefix on the per-day key: true when today's
    /// flag is set, false when no login date is stored or the stored date is not later than now.
    /// </summary>
    public bool IsLogin()
    {
        DateTime todayDate = DateTime.Now;
        string today = JsonUtility.ToJson(new TimeData() { Year = todayDate.Year, Mouth = todayDate.Month, Day = todayDate.Day });
        if (PlayerPrefs.GetInt("Login-" + today, 0) == 1)
        {
            return true;
        }
        string getDate = PlayerPrefs.GetString(PrefsKey.LoginData.ToString(), string.Empty);


        if (string.IsNullOrEmpty(getDate))
        {
            return false;
        }

        TimeData time = JsonUtility.FromJson<TimeData>(getDate);
        DateTime getDateTime = new DateTime(time.Year, time.Mouth, time.Day);
        if (todayDate.Ticks > getDateTime.Ticks)
        {
            return false;
        }
        return true;
    }
    public void SetLogin()
    {
        // Records today's date and the per-day flag, which makes IsLogin return true until the
        // date changes.
        DateTime todayDate = DateTime.Now;
        string today = JsonUtility.ToJson(new TimeData() { Year = todayDate.Year, Mouth = todayDate.Month, Day = todayDate.Day });
        PlayerPrefs.SetString(PrefsKey.LoginData.ToString(), today);
        PlayerPrefs.SetInt("Login-" + today, 1);
    }
    //行动次数
    public int m_PlayAction
    {
        get
        {
            if (playAction == 0)
            {
                playAction = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.PlayAction, 0);
            }
            return playAction;
        }
        set
        {
            playAction = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.PlayAction, playAction);
        }
    }

    //单轮跑酷记录
    public int m_SingleScore
    {
        get
        {
            if (singleScore == 0)
            {
                singleScore = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.SingleScore, 0);
            }
            return singleScore;
        }
        set
        {
            singleScore = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.SingleScore, singleScore);
        }
    }

    //检查皮肤解锁条件
    public void CheckSkin()
    {
        // Scans every skin in the table and skips unlocked ones. It unlocks a skin when its Type
        // condition is met against Num: Type 1 checks m_SingleScore, 2 checks m_PlayAction, 3
        // checks m_ActionLevel and 4 checks m_LoginDays. The target UI is shown once per skin,
        // because a skin is skipped after its flag is set; other Type values are ignored.
        List<Td_Skin.Param> skins = TableMgr.Instance.GetSkinList();
        for (int i = 0; i < skins.Count; i++)
        {
            if (IsUnLockSkin(skins[i].SkinId))
            {
                continue;
            }
            switch (skins[i].Type)
            {
                case 0:
                    break;
                case 1:
                   if(Singleton.Instance.m_GameDataMgr.m_SingleScore>= skins[i].Num)
                   {
                        Gutil.ShowTargetUI(Singleton.Instance.m_UIMgr.GetCanvas().gameObject, skins[i],true);
                        this.SetSkinUnLock(skins[i].SkinId);
                                     
                   }

                    break;
                case 2:
                    if (Singleton.Instance.m_GameDataMgr.m_PlayAction >= skins[i].Num)
                    {
                        Gutil.ShowTargetUI(Singleton.Instance.m_UIMgr.GetCanvas().gameObject, skins[i],true);
                        this.SetSkinUnLock(skins[i].SkinId);
                    }
                    break;
                case 3:
                    if (Singleton.Instance.m_GameDataMgr.m_ActionLevel >= skins[i].Num)
                    {
                        Gutil.ShowTargetUI(Singleton.Instance.m_UIMgr.GetCanvas().gameObject, skins[i],true);
                        SetSkinUnLock(skins[i].SkinId);
                    }
                    break;
                case 4:
                    if (Singleton.Instance.m_GameDataMgr.m_LoginDays >= skins[i].Num)
                    {
                        Gutil.ShowTargetUI(Singleton.Instance.m_UIMgr.GetCanvas().gameObject, skins[i],true);
                        SetSkinUnLock(skins[i].SkinId);
                    }
                    break;
            }
        }
    }
    //获得武器升级花费
    public int GetWeaponLevelUpCoins()
    {
        int times = PlayerPrefs.GetInt("WeaponLevelUpTimes", 0);
        // Cost doubles with each purchase counted by BuyWeapon, starting at coinCardinalNumber*10
        // = 50 and capped at 10000: 0 purchases cost 50, 3 cost 400, and from 8 on (12800) the cap
        // applies.
        float coins = GameDefine.coinCardinalNumber * 10 * Mathf.Pow(2, times);
        if (coins > 10000)
        {
            coins = 10000;
        }
        return (int)coins;
    }
    //购买武器
    public void BuyWeapon()
    {
        int times = PlayerPrefs.GetInt("WeaponLevelUpTimes", 0);
        // Only increments the counter that GetWeaponLevelUpCoins reads; it does not touch m_Coin
        // or any weapon flag.
        PlayerPrefs.SetInt("WeaponLevelUpTimes", times + 1);
    }

    public string m_UserName
    {
        get
        {
           if(string.IsNullOrEmpty(userName))
            {
                // Defaults to "User"; setting an empty name makes the next get read storage again.
                userName = PlayerPrefs.GetString("UserName", "User");
            }

            return userName;
        }
        set
        {
            userName = value;
            PlayerPrefs.SetString("UserName", userName);
        }
    }

    public int m_InfiniteHighScore
    {
        get
        {
            if (infiniteHighScore == 0)
            {
                infiniteHighScore = PlayerPrefs.GetInt("infiniteHighScore", 0);
            }

            return infiniteHighScore;
        }
        set
        {
            infiniteHighScore = value;
            PlayerPrefs.SetInt("infiniteHighScore", infiniteHighScore);
        }
    }

    public int InfiniteRank { get; set; }

    /// <summary>
    /// 获得当前个人投币机排行名次
    /// </summary>
    public int GetRankIndex()
    {
        // The rank table must hold at least one entry, sorted by Score from highest to lowest.
        // Scores below the last entry get 10001, scores above the first get 1, and every other
        // score goes to BinarySearch.
        List<Td_Rank.Param> rankList = TableMgr.Instance.GetRankList();
        if (Singleton.Instance.m_GameDataMgr.m_InfiniteHighScore < rankList[rankList.Count - 1].Score)
        {
            return 10001;
        }

        if (Singleton.Instance.m_GameDataMgr.m_InfiniteHighScore > rankList[0].Score)
        {
            return 1;
        }
        int rank = BinarySearch(rankList, 1, rankList.Count - 2, Singleton.Instance.m_GameDataMgr.m_InfiniteHighScore);
        return rank;
    }

    public int BinarySearch(List<Td_Rank.Param> list, int low, int high, int target)
    {
        // Walks each adjacent pair and returns i+2 for the pair that brackets the target. Example:
        // scores 100, 80, 50 and target 90 match at i=0 (90 ≤ 100 and 90 > 80), giving rank 2.
        // When no pair matches, such as a target equal to the last score, 0 is returned.
        for (int i = 0; i < list.Count - 1; i++)
        {
            if (target <= list[i].Score && target > list[i + 1].Score)
            {
                return i + 2;
            }
        }
       return 0;
    }

    //是否双倍金币
    public long m_DoubleCoinAdEndTime
    {
        get
        {
            if (doubleCoinAdEndTime == 0)
            {
                // Kept as a string because PlayerPrefs has no long setter; the default "0" parses
                // to 0, and long.Parse throws if the stored text is not a number.
                string time = PlayerPrefs.GetString("doubleCoinAdEndTime", "0");
                doubleCoinAdEndTime = long.Parse(time);
            }
            return doubleCoinAdEndTime;
        }
        set
        {
            doubleCoinAdEndTime = value;
            PlayerPrefs.SetString("doubleCoinAdEndTime", doubleCoinAdEndTime.ToString());
        }
    }

    public bool m_IsInfiniteDoubleCoin
    {
        get
        {
            // Re-read on every get; while set, IsDoubleCoin is true regardless of the end time.
            isInfiniteDoubleCoin = PlayerPrefs.GetInt("isInfiniteDoubleCoin", 0) == 1;
            return isInfiniteDoubleCoin;
        }
        set
        {
            isInfiniteDoubleCoin = value;
            PlayerPrefs.SetInt("isInfiniteDoubleCoin", value ?  1 : 0);
        }
    }

    public bool IsDoubleCoin
    {
        get
        {
            if (m_IsInfiniteDoubleCoin == true)
            {
                return true;
            }
            // The timed boost is active while its end time is at or after
            // TimeUtil.GetNowTimeFrom1970(), so values written to m_DoubleCoinAdEndTime must use
            // the same time base.
            return m_DoubleCoinAdEndTime >= TimeUtil.GetNowTimeFrom1970();
        }
    }
}
