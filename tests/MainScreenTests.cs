/*
 * Drives the main menu mostly through HostSession processes fed with typed commands. The tests
 * read the printed screens, standard error and the prefs file. A few use the single in-process
 * game from GameBoot instead. Each session has a fresh prefs file unless WithPrefs seeds one, and
 * a second Run on the same session starts the game again on that file, which is how persistence
 * across restarts is checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MainScreenTests
{
    static string ThreeHoursAgo()
    {
        // The fields hold local clock values three hours before now, so the offline reward sees
        // more than an hour away.
        DateTime t = DateTime.Now.AddHours(-3);
        return JsonUtility.ToJson(new OffLineTime { Year = t.Year, Mouth = t.Month, Day = t.Day, Hour = t.Hour, Minute = t.Minute, Second = t.Second });
    }

    [Fact]
    public void LaunchShowsTheMainScreenAndCountsTheLoginDay()
    {
        var session = new HostSession();
        string screen = session.Run("wait 1\nshow\nquit\n");

        Assert.Contains("lbl_Coin: \"0\"", screen);
        Assert.Contains("lbl_SwipeToBegin: \"Tap to start\"", screen);
        Assert.Contains("toggle_Speed: [toggle on]", screen);
        Assert.Contains("lbl_AttributeUpgrade: \"3 shots/s\"", screen);
        Assert.Contains("Audio: play bg2", session.Errors);
        Assert.Contains("IAP: Initialized successfully", session.Errors);
        Assert.Contains("Analytics: GameAction GameAction", session.Errors);
        Assert.DoesNotContain("Not Found", session.Errors);
        Assert.Equal(1, session.PrefInt("loginDays"));

        // A second launch on the same day leaves loginDays at 1, so each day is counted once.
        session.Run("wait 0.1\nquit\n");
        Assert.Equal(1, session.PrefInt("loginDays"));
    }

    [Fact]
    public void UpgradePaysCoinsAndTooFewCoinsGreyTheButton()
    {
        // Three coins pay for one speed upgrade; afterwards 2 coins remain and the next level
        // costs 3, which is more than is left.
        var session = new HostSession().WithPrefs(new Dictionary<string, int> { ["Coin"] = 3 });
        string output = session.Run("wait 0.5\nshow\ntap btn_Upgrade\nwait 0.2\nshow\ntap toggle_Power\nwait 0.2\nshow\nquit\n");
        string[] screens = output.Split("--- screen");

        // screens[1] is taken before the upgrade, and the speed tab blinks because it can be
        // afforded.
        Assert.Contains("blink_Speed: \"!\"", screens[1]);
        Assert.Contains("btn_Upgrade: [button]", screens[1]);
        Assert.Contains("lbl_AttributeUpgrade: \"4 shots/s\"", screens[2]);
        Assert.Contains("lbl_Coin: \"2\"", screens[2]);
        Assert.Contains("lbl_Cost: \"3\"", screens[2]);
        Assert.Contains("lbl_AttributeUpgradeTitle: \"Fire Power\"", screens[3]);
        Assert.Equal(2, session.PrefInt("SpeedLevel"));

        // In a fresh session with no coins the tap changes nothing: the button is grey, there is
        // no blink and the speed stays at 3 shots/s.
        output = new HostSession().Run("wait 0.5\ntap btn_Upgrade\nshow\n");
        Assert.Contains("btn_Upgrade: [button, grey]", output);
        Assert.DoesNotContain("blink_Speed", output);
        Assert.Contains("lbl_AttributeUpgrade: \"3 shots/s\"", output);
    }

    [Fact]
    public void SettingsSlideOutAndInAndTheSwitchesAreKept()
    {
        var session = new HostSession();
        // Two taps on btn_Setting, each followed by a second's wait; the out button appears only
        // on the second screen.
        string[] screens = session.Run("wait 0.5\ntap btn_Setting\nwait 1\nshow\ntap btn_Setting\nwait 1\nshow\n" +
                                       "tap btn_Music\ntap btn_Sound\ntap btn_MobleShake\ntap btn_Restore\nquit\n").Split("--- screen");

        Assert.DoesNotContain("btn_SettingOut", screens[1]);
        Assert.Contains("btn_SettingOut: [button]", screens[2]);
        // Music and Sound off are stored as 0, while the shake switch is stored as 1.
        Assert.Equal(0, session.PrefInt("Music"));
        Assert.Equal(0, session.PrefInt("Sound"));
        Assert.Equal(1, session.PrefInt("MobelShake"));
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", session.Errors);
        // Restarting on the same prefs starts the looping music at volume 0.
        Assert.Contains("volume 0 (loop)", session.Run("wait 0.5\nquit\n") + session.Errors);
    }

    [Fact]
    public void TypingSlipsAreAnsweredAndTheSessionGoesOn()
    {
        var session = new HostSession();
        // key Alpha9, wait x and touch 5 are each rejected, while the commands after them still
        // run.
        string screen = session.Run("wait 1\nkey Alpha9\nwait x\ntouch 5\ntap btn_Setting\ntap btn_Music\nshow\nquit\n");

        // Splitting at the message and subtracting one gives the number of times it occurs, so
        // each rejected command logs exactly one line.
        Assert.Equal(3, session.Errors.Split("host: cannot do: ").Length - 1);
        Assert.Contains("btn_Music: [button]", screen);
        Assert.Equal(0, session.ExitCode);
        Assert.Equal(0, session.PrefInt("Music"));
    }

    [Fact]
    public void LanguagePickerPreviewsAndOkAppliesEverywhere()
    {
        var session = new HostSession();
        // After toggle_DE the picker's own title is German, but the main screen stays English
        // until btn_Ok is pressed.
        string[] screens = session.Run("wait 0.5\ntap btn_Language\ntap toggle_DE\nshow\ntap btn_Ok\nwait 0.2\nshow\nquit\n").Split("--- screen");

        Assert.Contains("lbl_Title: \"Sprache\"", screens[1]);
        Assert.Contains("lbl_SwipeToBegin: \"Tap to start\"", screens[1]);
        Assert.Contains("lbl_SwipeToBegin: \"Tippen zum Starten\"", screens[2]);
        Assert.Contains("lbl_Upgrade: \"Verbessern\"", screens[2]);
        Assert.DoesNotContain("toggle_DE", screens[2]);
        Assert.Equal((int)Language.DE, session.PrefInt("language"));
    }

    [Fact]
    public void DoubleCoinsAdAddsTwoHoursAndBuyingIsRefused()
    {
        var session = new HostSession();
        string screen = session.Run("wait 0.5\ntap btn_DoubleCoin\ntap btn_DoubleCoinAd\nwait 0.5\ntap btn_DoubleCoinBuy\nwait 0.2\ntap btn_Close\nwait 0.2\nshow\nquit\n");

        // The ad adds two hours, so depending on the waits the clock shows 02:00:00 or a few
        // seconds less.
        Assert.Matches("lbl_Time: \"(01:59:5\\d|02:00:00)\"", HostSession.LastScreen(screen));
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'doublecoin'", session.Errors);
        Assert.Equal(0, session.PrefInt("isInfiniteDoubleCoin"));
        long end = long.Parse(session.PrefString("doubleCoinAdEndTime"));
        // The stored end is in Unix milliseconds and must lie no more than a minute below now plus
        // two hours.
        Assert.InRange(end - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), 2 * 3600 * 1000 - 60000, 2 * 3600 * 1000);
    }

    [Fact]
    public void DoubleCoinsAdButtonWakesWhenItsAdComesAndAStoredBonusCountsAtOnce()
    {
        Singleton game = GameBoot.Ensure();
        // With no ad ready the ad button is grey; after an AdRequest and one frame it becomes
        // active.
        GameBoot.WithNoAds(() => GameBoot.Tap("btn_DoubleCoin"));
        Assert.Contains("btn_DoubleCoinAd: [button, grey]", StandInHost.Screen());
        game.m_GSdk.AdRequest("DoubleCoin");
        StandInEngine.RunFrame();
        Assert.Contains("btn_DoubleCoinAd: [button]", StandInHost.Screen());
        GameBoot.Tap("btn_Close");

        // A bonus still running when the game starts again counts before anything reads its end.
        PlayerPrefs.SetString("doubleCoinAdEndTime", (TimeUtil.GetNowTimeFrom1970() + 3600 * 1000).ToString());
        // A new GameDataMgr reads the stored end when it is constructed, and the finally block
        // writes "0" back so that the shared game is left without the bonus.
        try { Assert.True(new GameDataMgr().IsDoubleCoin); }
        finally { PlayerPrefs.SetString("doubleCoinAdEndTime", "0"); }
    }

    [Fact]
    public void OfflineRewardAfterMoreThanAnHourIsCollectedOrDoubledByAd()
    {
        var strings = new Dictionary<string, string> { ["OffLineJson"] = ThreeHoursAgo() };
        var collect = new HostSession().WithPrefs(strings: strings);
        string screen = collect.Run("wait 0.5\nshow\ntap btn_Collect\nwait 0.2\nquit\n");
        // Three hours away earn 6 coins; Collect banks 6, the ad button doubles the reward to 12,
        // and a fresh session with no offline time shows no reward at all.
        Assert.Contains("lbl_EarnCoin: \"6\"", screen);
        Assert.Equal(6, collect.PrefInt("Coin"));

        var doubled = new HostSession().WithPrefs(strings: strings);
        doubled.Run("wait 0.5\ntap btn_DoubleCollect\nwait 0.5\nquit\n");
        Assert.Equal(12, doubled.PrefInt("Coin"));

        var fresh = new HostSession();
        Assert.DoesNotContain("lbl_EarnCoin", fresh.Run("wait 0.5\nshow\n"));
    }

    [Fact]
    public void BannerAdsAreTriedEveryTwentySeconds()
    {
        var session = new HostSession();
        session.Run("wait 42\nquit\n");
        // Three banner shows in 42 seconds is the count expected for tries twenty seconds apart,
        // starting at launch.
        Assert.Equal(3, session.Errors.Split("Ad shown: Banner").Length - 1);

        var noAds = new HostSession().WithPrefs(new Dictionary<string, int> { ["IsNoAds"] = 1 });
        noAds.Run("wait 22\nquit\n");
        // With IsNoAds set, the banner is not even initialised.
        Assert.DoesNotContain("InitBanner", noAds.Errors);
    }

    [Fact]
    public void ProgressIsKeptAcrossRestarts()
    {
        var session = new HostSession().WithPrefs(new Dictionary<string, int> { ["Coin"] = 50 });
        // The first run spends coins on two upgrades and switches to Italian; the second run must
        // read all of it back, leaving 48 of the 50 coins.
        session.Run("wait 0.5\ntap btn_Upgrade\ntap toggle_Coin\ntap btn_Upgrade\ntap btn_Language\ntap toggle_IT\ntap btn_Ok\nquit\n");
        string screen = session.Run("wait 0.5\nshow\ntap toggle_Coin\nshow\n");

        Assert.Contains("lbl_Coin: \"48\"", screen);
        Assert.Contains("lbl_AttributeUpgrade: \"4 colpi/s\"", screen);
        // LastScreen picks the screen shown after the toggle_Coin tap, whose cost is 3.
        Assert.Contains("lbl_Cost: \"3\"", HostSession.LastScreen(screen));
    }

    [Fact]
    public void PurchasesGoThroughIapManagerAndTheStoreAnswersUnpaid()
    {
        Singleton game = GameBoot.Ensure();
        IAPManager iap = game.GetComponent<IAPManager>();
        var heard = new List<EventName>();
        Action<int, object> listen = (id, param) => heard.Add((EventName)id);
        foreach (EventName e in new[] { EventName.BuySubscriptionSucess, EventName.AddLifeCallBack, EventName.DoubleCoinCallBack })
            game.m_EventMgr.AddEvent(e, listen);

        // While StandInStore.Paid is false, buying and restoring raise none of the three events
        // and leave no subscription.
        foreach (string product in new[] { "noads", "addlife", "doublecoin" }) iap.BuyProductID(product);
        StandInEngine.RunSeconds(0.1f);
        iap.RestorePurchases();
        Assert.Empty(heard);
        Assert.False(iap.checkIsSubcripted());

        StandInStore.Paid = true;
        try
        {
            // With Paid set, the events arrive in purchase order: noads raises
            // BuySubscriptionSucess, addlife raises AddLifeCallBack and doublecoin raises
            // DoubleCoinCallBack.
            foreach (string product in new[] { "noads", "addlife", "doublecoin" }) iap.myBuy(product);
            StandInEngine.RunSeconds(0.1f);
        }
        finally
        {
            // Paid is cleared in finally so a failed assertion does not leave later purchases
            // paid.
            StandInStore.Paid = false;
        }
        Assert.Equal(new[] { EventName.BuySubscriptionSucess, EventName.AddLifeCallBack, EventName.DoubleCoinCallBack }, heard);
        Assert.True(iap.checkIsSubcripted());
    }

    [Fact]
    public void AndroidMobileSharesAndShakesThroughTheActivity()
    {
        Singleton game = GameBoot.Ensure();
        // Share and Shake are checked only through the lines they log to standard error.
        string log = GameBoot.Logged(() =>
        {
            game.m_AndroidMobile.Share("score");
            game.m_AndroidMobile.Shake(30, 2);
        });
        Assert.Contains("Share: this is my title / this is my content", log);
        Assert.Contains("Vibrate: 30 ms, power 2", log);
    }
}
