/*
 * Drives the menu views through taps and clicks and checks the printed screen, PlayerPrefs and
 * game state afterwards; the views covered are themes, cannons, the days-played unlock popup, the
 * leaderboard, the ad panel, privacy consent and the looping list. In-process tests take the game
 * from GameBoot.Ensure and tap controls by name. They run one StandInEngine frame after each click
 * so the view reacts before the screen is read. The launch and leaderboard tests instead run a
 * whole HostSession from a typed script and read its screens and prefs at the end. Several tests
 * end by putting back the theme, cannon, coins or view they changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameBoot;

public class MenuScreenTests
{
    /// <summary>A tap on the one cell of a picker that the test means (the cells share a name).</summary>
    static void TapCell<T>(Func<T, bool> which) where T : Component
    {
        // Searches every live object for a T and takes the first one the predicate accepts; First
        // throws if nothing matches, so a wrong id fails here rather than at the click.
        T cell = StandInEngine.AllObjects().Select(g => g.GetComponent<T>()).First(c => c != null && which(c));
        // Click returning false fails the test; the frame that follows lets the view react to the
        // new selection.
        Assert.True(cell.GetComponent<Button>().Click());
        StandInEngine.RunFrame();
    }

    /// <summary>A click on a view's own button, then one frame.</summary>
    static void Click(GameObject root, string name)
    {
        Assert.True(Gutil.FindChildInParent(name, root.transform).GetComponent<Button>().Click(), "cannot click " + name);
        StandInEngine.RunFrame();
    }

    // Themes and cannons run in the test process: their cells share one name, so the host cannot
    // tap the one meant, and the background colour and the player's cannon are not on the printed
    // screen. The views open from the main screen's btn_Skin and btn_Weapon, and the clicks stay
    // inside each view.
    [Fact]
    public void ThemesRefuseALockedOneSaveAnUnlockedOneOrTheRandomOneAndShowTheGoal()
    {
        Singleton game = GameBoot.Ensure();
        // With 1003 marked unlocked before the view opens, the view counts 3 of 17 themes as
        // unlocked.
        PlayerPrefs.SetInt("Skin1003", 1);
        // Kept so the test can show that refusing a locked theme leaves the background as it was.
        Color before = game.m_GameMgr.m_Camera.backgroundColor;
        // The view is opened again after each btn_Ok, so every step starts from the main screen's
        // btn_Skin.
        Func<SkinView> open = () => { Tap("btn_Skin"); return (SkinView)game.m_UIMgr.GetView(ViewName.Skin); };

        SkinView view = open();
        Assert.Contains("lbl_UnLockNum: \"3/17\"", StandInHost.Screen());
        // 1016 is a locked theme whose goal is reaching level 20; selecting it lets btn_Info show
        // that goal.
        TapCell<SkinItem>(s => s.m_TdSkin.SkinId == 1016);
        Click(view.m_SkinUI, "btn_Info");
        string popup = StandInHost.Screen();
        Assert.Contains("lbl_TargetDes: \"Reach level\"", popup);
        // The reached part may be any number because it depends on the level played so far; only
        // the goal of 20 is fixed.
        Assert.Matches("lbl_TargetNum: \"\\d+/20\"", popup);
        // The popup's own btn_Ok is found under SkinTargetUI, so the popup closes before the
        // view's btn_Ok is pressed.
        Click(Gutil.FindChildInParent("SkinTargetUI", view.m_SkinUI.transform), "btn_Ok");
        Click(view.m_SkinUI, "btn_Ok");
        Assert.NotEqual(1016, PlayerPrefs.GetInt("Skin"));
        Assert.Equal(before, game.m_GameMgr.m_Camera.backgroundColor);

        view = open();
        // 1003 was unlocked above, so it is saved and its colour is applied at once.
        TapCell<SkinItem>(s => s.m_TdSkin.SkinId == 1003);
        Click(view.m_SkinUI, "btn_Ok");
        Assert.Equal(1003, PlayerPrefs.GetInt("Skin"));
        Assert.Equal(Gutil.StringToColor("FFD21F"), game.m_GameMgr.m_Camera.backgroundColor);

        view = open();
        // 1000 is the random choice: it is saved as such, and the colour is drawn again each time
        // UpdateBg fires.
        TapCell<SkinItem>(s => s.m_TdSkin.SkinId == 1000);
        Click(view.m_SkinUI, "btn_Ok");
        Assert.Equal(1000, PlayerPrefs.GetInt("Skin"));
        // From 1003's background, each next round ("tap to continue") draws again among the unlocked
        // themes, so that the other one, 1001, comes within a few rounds.
        for (int round = 0; round < 30 && game.m_GameMgr.m_Camera.backgroundColor == Gutil.StringToColor("FFD21F"); round++)
            game.m_EventMgr.DisEvent(EventName.UpdateBg);
        // Besides 1003, only 1001 is unlocked, so once the colour has changed it must be 1001's.
        Assert.Equal(Gutil.StringToColor("B41FFF"), game.m_GameMgr.m_Camera.backgroundColor);

        // Sets a fixed theme again and redraws, so the background is no longer random after this
        // test.
        game.m_GameDataMgr.m_SkinId = 1001;
        game.m_EventMgr.DisEvent(EventName.UpdateBg);
    }

    [Fact]
    public void CannonsAreBoughtAtADoublingPriceThenChosenOrRandom()
    {
        Singleton game = GameBoot.Ensure();
        // With no level-ups recorded, the unlock price starts at its lowest, the 50 in the list
        // below.
        PlayerPrefs.SetInt("WeaponLevelUpTimes", 0);
        // Enough for the nine purchases: 50+100+200+400+800+1600+3200+6400+10000 = 22750, which
        // leaves the 250 checked below.
        game.m_GameDataMgr.m_Coin = 23000;
        Func<WeaponView> open = () => { Tap("btn_Weapon"); return (WeaponView)game.m_UIMgr.GetView(ViewName.Weapon); };
        // Reads the coin label that directly follows the Unlock label, so the price is not
        // confused with the player's own coin label.
        Func<string> price = () => Regex.Match(StandInHost.Screen(), "lbl_UnLock: \"Unlock\"\nlbl_Coin: \"([^\"]*)\"").Groups[1].Value;

        WeaponView view = open();
        Assert.Contains("lbl_UnLockNum: \"2/18\"", StandInHost.Screen());
        var prices = new List<string> { price() };
        // Each click buys one cannon at the shown price; the price doubles up to 10.0K and then
        // stays there, as 6.4K doubled would be 12.8K.
        for (int i = 0; i < 9; i++)
        {
            Click(view.m_WeaponUI, "btn_UnLock");
            prices.Add(price());
        }
        Assert.Equal(new[] { "50", "100", "200", "400", "800", "1.6K", "3.2K", "6.4K", "10.0K", "10.0K" }, prices);
        string screen = StandInHost.Screen();
        Assert.Contains("lbl_Coin: \"250\"", screen);
        Assert.Contains("lbl_UnLockNum: \"11/18\"", screen);
        // 250 coins cannot pay 10.0K, so the unlock button is grey.
        Assert.Contains("btn_UnLock: [button, grey]", screen);

        Click(view.m_WeaponUI, "btn_Ok");
        // Closing the view saves a cannon other than 5 that is marked unlocked, and the player is
        // dressed with it.
        int chosen = PlayerPrefs.GetInt("Weapon");
        Assert.NotEqual(5, chosen);
        Assert.Equal(1, PlayerPrefs.GetInt("Weapon" + chosen));
        Assert.Equal(chosen, game.m_GameMgr.m_Player.playerSkin.WeaponId);

        view = open();
        // Id 0 is the random choice: it is saved as 0, and the player gets an unlocked cannon
        // other than 0 once UpdatePlayer fires.
        TapCell<WeaponItem>(w => w.m_TdWeapon.Id == 0);
        Click(view.m_WeaponUI, "btn_Ok");
        // The default of -1 makes a missing key fail, rather than read as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Weapon", -1));
        game.m_EventMgr.DisEvent(EventName.UpdatePlayer);   // as "tap to continue" asks for the next round
        int random = game.m_GameMgr.m_Player.playerSkin.WeaponId;
        Assert.True(random != 0 && game.m_GameDataMgr.IsUnLockWeapon(random));

        // Puts cannon 5 back on the player and spends the coins that are left.
        game.m_GameDataMgr.m_WeaponId = 5;
        game.m_EventMgr.DisEvent(EventName.UpdatePlayer);
        game.m_GameDataMgr.m_Coin = 0;
    }

    [Fact]
    public void ReachedDaysPlayedGoalUnlocksItsThemeWithTheNewPopupAtLaunch()
    {
        // With one day stored, this launch shows 2/2 for the days-played goal, which unlocks theme
        // 1003 but not 1002.
        var session = new HostSession().WithPrefs(new Dictionary<string, int> { ["loginDays"] = 1 });
        string screen = session.Run("wait 0.5\nshow\nquit\n");

        Assert.Contains("lbl_New: \"New theme!\"\nlbl_TargetDes: \"Days played\"\nlbl_TargetNum: \"2/2\"", screen);
        // The new-theme popup appears once, not once per check.
        Assert.Single(Regex.Matches(screen, "lbl_New"));
        Assert.Equal(1, session.PrefInt("Skin1003"));
        Assert.Equal(0, session.PrefInt("Skin1002"));
    }

    [Fact]
    public void LeaderboardShowsMeAndTheTopRowsAndAnEmptyNameKeepsTheOld()
    {
        // A best score just above the ninth row's puts me ninth, between the eighth and the tenth.
        List<Td_Rank.Param> rows = Resources.Load<Td_Rank>("Table/Rank").sheets[0].list;
        // One point above the table's ninth row; for example, 1500 would be expected as "1.50K"
        // and 999 as "999".
        int score = rows[8].Score + 1;
        string shown = score < 1000 ? score.ToString() : (score / 1000f).ToString("f2") + "K";
        var session = new HostSession().WithPrefs(new Dictionary<string, int> { ["infiniteHighScore"] = score },
                                                  new Dictionary<string, string> { ["UserName"] = "Ann" });
        // The first name change types nothing and the second types Bob; splitting on the marker
        // leaves the text before the first show at index 0, so screens 1 to 3 are the three shows.
        string[] screens = session.Run("wait 0.5\ntap btn_Rank\nshow\n" +
                                       "tap btn_ChangeName\ntype Input_UserName\ntap btn_Ok\nshow\n" +
                                       "tap btn_ChangeName\ntype Input_UserName Bob\ntap btn_Ok\nshow\nquit\n").Split("--- screen");

        Assert.Contains("lbl_MeName: \"Ann\"\nlbl_MeScore: \"" + shown + "\"\nlbl_MeRanking: \"My rank: 9\"", screens[1]);
        // Ranks NO.8 and NO.10 show the table's rows at index 7 and 9, with my row between them.
        Assert.Contains("lbl_Ranking: \"NO.8\"\nlbl_Name: \"" + rows[7].Name + "\"", screens[1]);
        Assert.Contains("lbl_Ranking: \"NO.9\"\nlbl_Name: \"Ann\"\nlbl_Score: \"" + shown + "\"", screens[1]);
        Assert.Contains("lbl_Ranking: \"NO.10\"\nlbl_Name: \"" + rows[9].Name + "\"", screens[1]);
        Assert.Contains("lbl_Crown: \"♛\"\nlbl_Ranking: \"NO.3\"", screens[1]);
        // Only the top three rows carry a crown.
        Assert.Equal(3, Regex.Matches(screens[1], "lbl_Crown").Count);
        // An empty name keeps Ann; Bob replaces it on screen and in the saved prefs.
        Assert.Contains("lbl_MeName: \"Ann\"", screens[2]);
        Assert.Contains("lbl_MeName: \"Bob\"", screens[3]);
        Assert.Equal("Bob", session.PrefString("UserName"));
    }

    [Fact]
    public void SdkViewTellsWhetherAnAdIsReadyAndShowsTheLastAdPayload()
    {
        Singleton game = GameBoot.Ensure();
        // Shown under the Pause key, so closing Pause below removes the panel.
        game.m_UIMgr.Show(ViewName.Pause, new SdkView());   // ViewName has no key of its own for the panel

        Tap("btn_IsHaveAds");
        Assert.Contains("lbl_Ads: \"Ads == True\"", StandInHost.Screen());
        Tap("btn_ShowAd");
        // The extra frame lets the ad's result reach the label before the screen is read.
        StandInEngine.RunFrame();
        Assert.Contains("lbl_Ads: \"{\"adSite\":\"\",\"adReqTime\":0}\"", StandInHost.Screen());

        Tap("btn_Close");
        // The panel's buttons are gone only after Pause is closed and a frame has run.
        game.m_UIMgr.CloseView(ViewName.Pause);
        StandInEngine.RunFrame();
        Assert.DoesNotContain("btn_ShowAd", StandInHost.Screen());
    }

    [Fact]
    public void GdprPlayNeedsBothBoxesAndThePrivacyPageGoesBack()
    {
        Singleton game = GameBoot.Ensure();
        // Clears stored consent so both boxes start off and Play starts grey.
        PlayerPrefs.SetInt("IsGdpr", 0);
        game.m_UIMgr.Show(ViewName.Gdpr, new GdprView());

        Assert.Contains("btn_Play: [button, grey]", StandInHost.Screen());
        Tap("toggle_ProvacyPolicy");
        Tap("toggle_Data");
        Assert.Contains("btn_Play: [button]", StandInHost.Screen());
        // Unticking the data box greys Play again.
        Tap("toggle_Data");
        Assert.Contains("btn_Play: [button, grey]", StandInHost.Screen());

        Tap("btn_PrivacyPolicy");
        string page2 = StandInHost.Screen();
        Assert.Contains("lbl_PrivacyTitle: \"Privacy policy\"", page2);
        Assert.DoesNotContain("btn_Play", page2);
        Tap("btn_Back");
        // Back returns to the first page with the data box still off.
        Assert.Contains("toggle_Data: [toggle off]", StandInHost.Screen());

        Tap("toggle_Data");
        // With both boxes ticked, Play closes the view and stores consent as 1.
        Tap("btn_Play");
        Assert.DoesNotContain("btn_Play", StandInHost.Screen());
        Assert.Equal(1, PlayerPrefs.GetInt("IsGdpr"));
    }

    [Fact]
    public void LoopListShowsAThousandNumbersAPageAtATimeAndSelectingLogsOne()
    {
        GameBoot.Ensure();
        // Builds a scroll view by hand: a content rect, an inactive 600×100 cell template, and a
        // vertical list with a five-row page that the example script fills.
        var scroll = new GameObject("Scroll View");
        scroll.AddComponent<RectTransform>();
        ScrollRect scrollRect = scroll.AddComponent<ScrollRect>();
        scrollRect.content = new GameObject("Content").AddComponent<RectTransform>();
        scrollRect.content.SetParent(scroll.transform);
        var cell = new GameObject("Cell");
        cell.AddComponent<RectTransform>().sizeDelta = new Vector2(600, 100);
        cell.AddComponent<Button>();
        cell.AddComponent<UILoopItem>();
        cell.SetActive(false);
        UILoopList list = scroll.AddComponent<UILoopList>();
        list.m_Cell = cell.GetComponent<RectTransform>();
        list.m_Page = new Vector2(5, 1);
        list.direction = UILoopList.Direction.Vertical;
        var demo = new GameObject("Demo").AddComponent<UILoopListExample>();
        demo.uiList = list;

        string first = GameBoot.Logged(() => { StandInEngine.RunFrame(); Tap("Cell"); });
        // 500 rows of 100 units plus 30 scrolls just past row 500; the offset below, 200000, goes
        // beyond all thousand rows.
        scrollRect.content.anchoredPosition = new Vector2(0, 500 * 100 + 30);
        string middle = GameBoot.Logged(() => { StandInEngine.RunFrame(); Tap("Cell"); });
        scrollRect.content.anchoredPosition = new Vector2(0, 2000 * 100);
        string end = GameBoot.Logged(() => { StandInEngine.RunFrame(); Tap("Cell"); });

        Assert.Contains("选择的单元数据为:5", first);
        Assert.Contains("选择的单元数据为:505", middle);
        Assert.Contains("选择的单元数据为:999", end);
        // However far the list scrolls, only six cells exist: the five-row page plus one.
        Assert.Equal(6, scrollRect.content.childCount);
        // Destroyed so later searches over all objects, as in TapCell, do not find these cells.
        UnityEngine.Object.DestroyImmediate(scroll);
        UnityEngine.Object.DestroyImmediate(cell);
        UnityEngine.Object.DestroyImmediate(demo.gameObject);
    }
}
