/*
 * Plays rounds by feeding typed scripts to a HostSession, made of recorded moves from Data plus
 * waits, taps, touches, focus changes and show commands. It then checks the screens printed, the
 * saved prefs, and error-log lines such as shown ads, vibration and failed purchases. Output is
 * split on the screen marker, so index 1 is the first show. The remaining tests drive the
 * in-process game through GameBoot a frame at a time and restore the levels, coins or views they
 * changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Rounds played from the start with typed input. The recorded sessions in Data/ (level1, level6,
/// die) were played with UNITY_RANDOM_SEED 7 (level6: 15), which HostSession sets; die ends with
/// the cannon standing still, not firing, until a ball comes down on it.
/// </summary>
public class PlayTests
{
    static string Data(string name)
    {
        // The trailing newline lets further commands be appended straight after the recording.
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name + ".txt")) + "\n";
    }

    /// <summary>
    /// Appended after a death to wait, tap btn_ReStart and wait again before the result screen is
    /// read.
    /// </summary>
    static readonly string Restart = "wait 2.5\ntap btn_ReStart\nwait 0.5\n";

    [Fact]
    public void LevelOneIsPlayedToSuccessAndContinueStartsLevelTwo()
    {
        var session = new HostSession();
        string[] lines = Data("level1").Split('\n');
        // A show inserted after the recording's first 56 lines captures the field mid-round, with
        // the last enemy at 1 life; the rest of the recording then finishes the level.
        string output = session.Run(string.Join("\n", lines, 0, 56) + "\nshow\n" + string.Join("\n", lines, 56, lines.Length - 56) +
                                    "wait 1\nshow\ntap btn_TapToContinue\nwait 1\nshow\nquit\n");
        string[] screens = output.Split("--- screen");

        Assert.Contains("world lbl_EnemyLife: \"1\"", screens[1]);
        Assert.Contains("world lbl_Coin: \"$", screens[1]);
        Assert.Contains("lbl_Progress: \"Level 1 Complete\"", screens[2]);
        // Level 1 ends with 24 points and 12 coins, which are also saved to prefs.
        Assert.Contains("lbl_Score: \"24\"", screens[2]);
        Assert.Contains("lbl_Coin: \"12\"", screens[2]);
        Assert.Contains("btn_TapToContinue: [button]", screens[2]);
        Assert.Contains("lbl_CurLevel: \"2\"", screens[3]);
        Assert.Contains("btn_Pause: [button]", screens[3]);
        Assert.Equal(2, session.PrefInt("ActionLevel"));
        Assert.Equal(12, session.PrefInt("Coin"));
        Assert.DoesNotContain("Error -- ", session.Errors); // no ball left the field
        Assert.DoesNotContain("OnFixedUpdate --", session.Errors); // every bounce was FloorPush's, none the catch below it
    }

    [Fact]
    public void FreeUpgradeByAdOnTheSuccessScreen()
    {
        var session = new HostSession();
        // The whole recording ends the level; btn_Free is then offered and tapped.
        string output = session.Run(Data("level1") + "wait 1\nshow\ntap btn_Free\nwait 0.5\nshow\nquit\n");

        Assert.Contains("btn_Free: [button]", output.Split("--- screen")[1]);
        Assert.Contains("lbl_AttributeUpgrade: \"4 shots/s\"", HostSession.LastScreen(output));
        Assert.DoesNotContain("btn_Free", HostSession.LastScreen(output));
        // The ad raises SpeedLevel to 2 without spending coins, which stay at 12.
        Assert.Equal(2, session.PrefInt("SpeedLevel"));
        Assert.Equal(12, session.PrefInt("Coin"));
    }

    [Fact]
    public void FreeUpgradeButtonWorksAgainAfterATapWithNoAdAndForTheNextOffer()
    {
        Singleton game = GameBoot.Ensure();
        int speed = game.m_GameDataMgr.m_SpeedLevel, power = game.m_GameDataMgr.m_PowerLevel;
        Func<string> offer = () =>
        {
            game.m_GSdk.AdRequest("Upgrade");   // an Upgrade ad comes: the offer is Speed or Power
            StandInEngine.RunFrame();
            GameBoot.Tap("toggle_Power");
            // Power is tried first; if that toggle brings no btn_Free, the offer was for Speed.
            if (!StandInHost.Screen().Contains("btn_Free")) GameBoot.Tap("toggle_Speed");
            return StandInHost.Screen();
        };

        offer();
        // Without an ad the tap does nothing, and the button has to stay usable.
        GameBoot.WithNoAds(() => GameBoot.Tap("btn_Free"));
        Assert.Contains("btn_Free: [button]", StandInHost.Screen());
        GameBoot.Tap("btn_Free");
        StandInEngine.RunFrame();
        Assert.DoesNotContain("btn_Free", StandInHost.Screen());
        // The next tap, with an ad ready, grants exactly one level to whichever attribute was
        // offered.
        Assert.Equal(speed + power + 1, game.m_GameDataMgr.m_SpeedLevel + game.m_GameDataMgr.m_PowerLevel);
        // A fresh offer shows the button again.
        Assert.Contains("btn_Free: [button]", offer());

        // Restores both levels and selects Speed again, leaving the game as it was found.
        game.m_GameDataMgr.m_SpeedLevel = speed;
        game.m_GameDataMgr.m_PowerLevel = power;
        GameBoot.Tap("toggle_Speed");
    }

    [Fact]
    public void InterstitialAfterLevelFive()
    {
        var session = new HostSession().WithPrefs(new Dictionary<string, int> { ["ActionLevel"] = 6 });
        // level6 was recorded with seed 15 rather than the default 7.
        session.Env["UNITY_RANDOM_SEED"] = "15";
        string output = session.Run(Data("level6") + "wait 1\nshow\ntap btn_TapToContinue\nwait 0.5\nquit\n");

        Assert.Contains("lbl_Progress: \"Level 6 Complete\"", output);
        // Continuing after level 6 shows the PerLevel interstitial, which appears in the error
        // log.
        Assert.Contains("Ad shown: PerLevel", session.Errors);
    }

    [Fact]
    public void DoubleCoinsCountTwiceInPlay()
    {
        var session = new HostSession().WithPrefs(new Dictionary<string, int> { ["isInfiniteDoubleCoin"] = 1 });
        session.Run(Data("level1") + "wait 1\nquit\n");
        // The 12 coins of level 1 count twice: 24.
        Assert.Equal(24, session.PrefInt("Coin"));
    }

    [Fact]
    public void PauseButtonAndRegainedFocusPauseTheRound()
    {
        var session = new HostSession();
        string[] lines = Data("level1").Split('\n');
        // The first 30 lines of the recording start a round before the pause.
        string start = string.Join("\n", lines, 0, 30) + "\n";
        string[] screens = session.Run(start + "tap btn_Pause\nshow\nwait 2\nshow\ntap btn_Tap\ntouch 540 0.5\nshow\n" +
                                       "focus false\nfocus true\nshow\n").Split("--- screen");

        Assert.Contains("btn_Tap: [button]", screens[1]);
        // Two seconds while paused leave the screen unchanged.
        Assert.Equal(screens[1], screens[2]);
        // btn_Tap and a touch resume play; losing and regaining focus pauses it again.
        Assert.DoesNotContain("btn_Tap", screens[3]);
        Assert.Contains("btn_Tap: [button]", screens[4]);
    }

    [Fact]
    public void DeathShowsTheReviveScreenAndAnAdRevives()
    {
        var session = new HostSession();
        string[] screens = session.Run(Data("die") + "wait 0.5\nshow\ntap btn_Revive\nwait 0.5\nshow\n").Split("--- screen");

        Assert.Contains("btn_Revive: [button]", screens[1]);
        Assert.Contains("lbl_Buy: \"Buy lives\"", screens[1]);
        // Revive is offered before any restart.
        Assert.DoesNotContain("btn_ReStart", screens[1]);
        Assert.Contains("Ad shown: Revive", session.Errors);
        Assert.DoesNotContain("btn_Revive", screens[2]);
        Assert.Contains("btn_Pause: [button]", screens[2]);
    }

    [Fact]
    public void HeartRevivesAndWithoutOneBuyingLivesIsRefused()
    {
        var withHeart = new HostSession().WithPrefs(new Dictionary<string, int> { ["HeartNum"] = 2 });
        string screen = withHeart.Run(Data("die") + "wait 0.5\ntap btn_BuyLife\nwait 0.5\nshow\nquit\n");
        Assert.DoesNotContain("btn_BuyLife", screen);
        Assert.Contains("btn_Pause: [button]", screen);
        // With two hearts, btn_BuyLife spends one and play resumes.
        Assert.Equal(1, withHeart.PrefInt("HeartNum"));

        var noHeart = new HostSession();
        screen = noHeart.Run(Data("die") + "wait 0.5\ntap btn_BuyLife\nwait 0.5\nshow\n");
        Assert.Contains("btn_BuyLife: [button]", screen);
        // Without a heart it tries the 'addlife' purchase, which fails and leaves the button on
        // screen.
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'addlife'", noHeart.Errors);
    }

    [Fact]
    public void RestartLeadsToTheResultWhereAnAdQuadruplesTheRewardAndTapContinues()
    {
        var session = new HostSession().WithPrefs(new Dictionary<string, int> { ["PlayAction"] = 4 });
        string[] screens = session.Run(Data("die") + Restart + "show\ntap btn_DoubleReward\nwait 0.5\n" +
                                       "tap btn_TapToContinue\nwait 0.5\nshow\nquit\n").Split("--- screen");

        Assert.Contains("lbl_Score: \"14\"", screens[1]);
        Assert.Contains("lbl_BestScore: \"Best 14\"", screens[1]);
        // The result screen after the restart shows 14 points, 55.6% of the level and a reward of
        // 5.
        Assert.Contains("lbl_Progress: \"55.6% completed\"", screens[1]);
        Assert.Contains("lbl_Reward: \"5\"", screens[1]);
        Assert.Contains("lbl_DoubleCount: \"x4\"", screens[1]);
        Assert.Contains("lbl_New: \"New theme!\"", screens[1]);
        Assert.Contains("lbl_SwipeToBegin: \"Tap to start\"", screens[2]);
        // The base reward plus the ad's fourfold reward: 5 + 4 × 5 = 25 coins.
        Assert.Equal(5 + 4 * 5, session.PrefInt("Coin"));
        Assert.Equal(14, session.PrefInt("HighScore"));
        Assert.Equal(1, session.PrefInt("Skin1004"));
    }

    [Fact]
    public void ALaterDoubleRewardAdLeavesTheClaimedRewardClaimed()
    {
        Singleton game = GameBoot.Ensure();
        game.m_UIMgr.Show(ViewName.Result, new ResultView());
        game.m_GameMgr.m_GameCoin = 5;
        int coins = game.m_GameDataMgr.m_Coin;
        GameBoot.Tap("btn_DoubleReward");
        StandInEngine.RunFrame();
        // A second DoubleReward ad, after the reward was claimed, must pay nothing more.
        game.m_GSdk.AdRequest("DoubleReward");
        StandInEngine.RunFrame();

        // Only the first claim pays, 4 × 5 coins, and the button turns grey.
        Assert.Equal(coins + 4 * 5, game.m_GameDataMgr.m_Coin);
        Assert.Contains("btn_DoubleReward: [button, grey]", StandInHost.Screen());
        // Closes the view and puts the coins back.
        game.m_UIMgr.CloseView(ViewName.Result);
        game.m_GameMgr.m_GameCoin = 0;
        game.m_GameDataMgr.m_Coin = coins;
    }

    [Fact]
    public void WithNoAdReadyAndNoHeartDeathGoesStraightToTheResult()
    {
        var session = new HostSession();
        // With no ad ready and no hearts, the revive screen is skipped.
        session.Env["STANDIN_NO_ADS"] = "1";
        string screen = session.Run(Data("die") + "wait 0.5\nshow\n");
        Assert.DoesNotContain("btn_Revive", screen);
        Assert.Contains("lbl_BestScore: \"Best 14\"", screen);
    }

    [Fact]
    public void BrokenBallsVibrateThroughTheAdModuleWhenVibrationIsOn()
    {
        // The first 45 lines of the recording are enough to break balls.
        string start = string.Join("\n", Data("level1").Split('\n'), 0, 45) + "\nquit\n";
        // A MobelShake value of 1 turns vibration on; without it nothing is logged.
        var on = new HostSession().WithPrefs(new Dictionary<string, int> { ["MobelShake"] = 1 });
        on.Run(start);
        Assert.Contains("Vibrate: 20 ms, power 1", on.Errors);

        var off = new HostSession();
        off.Run(start);
        Assert.DoesNotContain("Vibrate", off.Errors);
    }

    [Fact]
    public void DebugKeysShakeTheCameraAndSlowTimeWhilePlaying()
    {
        Singleton game = GameBoot.Ensure();
        Transform shake = game.m_GameMgr.m_EZCameraShaker.transform;
        Vector3 rest = shake.localPosition;
        // Alpha0 shakes the camera in any state; Alpha5 needs a round in play and toggles the time
        // scale between 0.3 and 1.
        Input.PressKey(KeyCode.Alpha0);
        StandInEngine.RunSeconds(0.3f);
        Assert.NotEqual(rest, shake.localPosition);

        GameBoot.StartPlaying();
        Input.PressKey(KeyCode.Alpha5);
        StandInEngine.RunFrame();
        Assert.Equal(0.3f, Time.timeScale);
        Input.PressKey(KeyCode.Alpha5);
        StandInEngine.RunFrame();
        Assert.Equal(1f, Time.timeScale);

        // Ends the round and shows the main view again.
        game.m_UIMgr.CloseView(ViewName.GamePlay);
        game.m_GameMgr.m_GameState = GameState.Begin;
        game.m_UIMgr.Show(ViewName.Main, new MainView(false));
    }

    [Fact]
    public void PlayerSkinDressesACallersFigureForAWeapon()
    {
        GameBoot.Ensure();
        var figure = new GameObject("Figure");
        // Builds the child parts that PlayerSkin looks up by name; the sprite parts get
        // SpriteRenderers.
        foreach (string part in new[] { "Up", "Down", "GunPos", "BulletPos", "Leg_LeftRot", "Leg_RightRot", "Arm_RightRot" })
            new GameObject(part).transform.SetParent(figure.transform);
        foreach (string part in new[] { "Arm_Left", "Arm_Right", "Leg_Right", "Leg_Left", "Body", "Gun" })
        {
            var g = new GameObject(part);
            g.AddComponent<SpriteRenderer>();
            g.transform.SetParent(figure.transform);
        }
        PlayerSkin skin = figure.AddComponent<PlayerSkin>();
        skin.Init(3);

        Td_Weapon.Param weapon = TableMgr.Instance.GetWeapon(3);
        // Init(3) places BulletPos at weapon 3's gun offset from the weapon table.
        Assert.Equal(new Vector3(weapon.GunPosX, weapon.GunPosY), skin.BulletPos.transform.localPosition);
        UnityEngine.Object.DestroyImmediate(figure);
    }
}
