/*
 * Tests items and the Infinite mode in two ways. Some replay a recorded input file through
 * HostSession and read the printed screens and the prefs. Others use the single in-process game
 * from GameBoot and change GameMgr, table rows and item weights directly. Because that game and
 * its tables are shared by every test, those tests save what they change and put it back in
 * finally blocks, and they return the mode to Action and the state to Begin.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Items and the Infinite mode. Data/infinite.txt was played with UNITY_RANDOM_SEED 5 from a
/// player at level 12: the unlock popup, the switch to Infinite, a round in which a Follow is taken
/// at line 151 and runs out at line 201; then the cannon stands still, not firing, until a ball
/// hits it.
/// </summary>
public class ItemInfiniteTests
{
    /// <summary>
    /// The recording is read once for the class. Trim drops the final newline, so the split yields
    /// no empty last command, and each array index is one typed command.
    /// </summary>
    static readonly string[] Recording = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "infinite.txt")).Trim().Split('\n');

    /// <summary>
    /// Level 12, the three owned skins and seed 5 reproduce the conditions of the recording, so
    /// replaying it produces the same balls and items.
    /// </summary>
    static HostSession Level12()
    {
        var session = new HostSession().WithPrefs(new Dictionary<string, int>
        {
            ["ActionLevel"] = 12, ["Skin1002"] = 1, ["Skin1006"] = 1, ["Skin1010"] = 1,
        });
        session.Env["UNITY_RANDOM_SEED"] = "5";
        return session;
    }

    /// <summary>
    /// Counts the live objects that carry component T in the shared scene; the tests compare counts
    /// before and after, never absolute numbers.
    /// </summary>
    static int Count<T>()
    {
        return StandInEngine.AllObjects().Count(g => g.GetComponent<T>() != null);
    }

    static string Lines(int from, int to)
    {
        // Takes recording lines from index from up to, but not including, index to, and adds a
        // newline so the next command starts on its own line; Lines(0, 158), for example, is the
        // first 158 commands.
        return string.Join("\n", Recording.Skip(from).Take(to - from)) + "\n";
    }

    /// <summary>An item that a broken item ball drops, put right on the cannon.</summary>
    static GameObject DropItemOnCannon(GameMgr gm)
    {
        // Builds an item ball, breaks it through BuildItem and removes the ball, which leaves its
        // item in the scene.
        gm.m_ItemControl.BuildInfiniteActionItem();
        EnemyItemBall ball = StandInEngine.AllObjects().Select(g => g.GetComponent<EnemyItemBall>()).First(c => c != null);
        gm.m_ItemControl.BuildItem(ball);
        gm.m_ItemControl.RemoveItemBall(ball);
        // Takes the first item-table entry that exists as a named GameObject, which assumes no
        // other item is in the scene at this point.
        GameObject item = TableMgr.Instance.GetItemList().Select(p => GameObject.Find(p.name)).First(g => g != null);
        item.transform.position = gm.m_Player.playerSkin.transform.position;
        return item;
    }

    [Fact]
    public void ItemBallBreaksAndItsItemRunsForItsTimeWithATimeBar()
    {
        var session = Level12();
        // Splitting at "--- screen" leaves the text before the first screen in screens[0], so
        // screens[1] to screens[3] are the three shows: after the Follow is taken, just before it
        // runs out, and after it has run out.
        string[] screens = session.Run(Lines(0, 158) + "show\n" + Lines(158, 199) + "show\n" + Lines(199, 203) + "show\n").Split("--- screen");

        Assert.Contains("Item: Follow", session.Errors);
        // The time bar starts near 0.8 full and is near empty by the second show; once the item
        // ends, the bar is gone and the pause button is shown.
        Assert.Matches("spr_Time: \\[fill 0\\.8\\d?\\]", screens[1]);
        Assert.Matches("spr_Time: \\[fill 0\\.0\\d?\\]", screens[2]);
        Assert.DoesNotContain("spr_Time", screens[3]);
        Assert.Contains("btn_Pause: [button]", screens[3]);
    }

    [Fact]
    public void InfiniteModeFromTheSwitchToItsResultAndTheLeaderboard()
    {
        var session = Level12();
        // After the whole recording, the result flow is played: a restart tap, the double reward
        // and continue, each followed by a short wait.
        string[] screens = session.Run(Lines(0, 1) + "show\n" + Lines(1, 40) + "show\n" + Lines(40, Recording.Length) +
                                       "wait 2.5\ntap btn_ReStart\nwait 0.5\nshow\ntap btn_DoubleReward\nwait 0.5\n" +
                                       "tap btn_TapToContinue\nwait 0.5\nshow\nquit\n").Split("--- screen");

        Assert.Contains("lbl_UnLock: \"Infinite mode unlocked!\"", screens[1]);
        Assert.Contains("btn_Up: [button]", screens[1]);
        Assert.Contains("btn_Pause: [button]", screens[2]);
        Assert.DoesNotContain("Slider_Progress", screens[2]);
        Assert.Contains("lbl_Score: \"214\"", screens[3]);
        Assert.Contains("lbl_BestScore: \"Best 214\"", screens[3]);
        Assert.Contains("lbl_Rank: \"New record! Rank 53\"", screens[3]);
        Assert.Contains("lbl_Reward: \"71\"", screens[3]);
        Assert.Contains("lbl_Coin: \"355\"", screens[4]);
        Assert.Equal(214, session.PrefInt("infiniteHighScore"));

        // A second run on the same prefs file shows that the unlock popup is not repeated and the
        // Infinite mode entry is still there, so both were stored.
        string again = session.Run("wait 1\nshow\nquit\n");
        Assert.DoesNotContain("lbl_UnLock", again);
        Assert.Contains("lbl_InfiniteModel", again);
    }

    [Fact]
    public void InfiniteWavesGrowAndBringItemBallsEachQuarter()
    {
        // The mode is switched to Infinite on the shared GameMgr and must be set back to Action at
        // the end for the tests that follow.
        Singleton game = GameBoot.Ensure();
        GameMgr gm = game.m_GameMgr;
        gm.m_GameModel = GameModel.Infinite;
        gm.m_EnemyControl.Init();
        gm.m_EnemyControl.DestroyEnemyCount = 0;
        int itemBalls = Count<EnemyItemBall>();
        float firstMax = gm.m_EnemyControl.maxScore;
        // The Ballnumber of the first enemy-action row is taken as the number of destroyed balls
        // that completes one wave.
        int wave = (int)TableMgr.Instance.getEnemyAction(1).Ballnumber;

        // Each increment goes through the DestroyEnemyCount setter; after a full wave the test
        // expects the count back at 0, a higher maxScore and four more item balls.
        for (int i = 0; i < wave; i++) gm.m_EnemyControl.DestroyEnemyCount++;

        Assert.Equal(0, gm.m_EnemyControl.DestroyEnemyCount);
        Assert.True(gm.m_EnemyControl.maxScore > firstMax);
        Assert.Equal(itemBalls + 4, Count<EnemyItemBall>());
        // Reset removes the item balls made by the waves, so the counts in other tests are not
        // thrown off.
        gm.m_ItemControl.Reset();
        gm.m_GameModel = GameModel.Action;
    }

    [Fact]
    public void TheResetAfterAnInfiniteRoundEndsWithSmallBallsLeftAndSmallWavesToCome()
    {
        Singleton game = GameBoot.Ensure();
        GameMgr gm = game.m_GameMgr;
        // This row is a shared table object, so its four groups are saved here and restored in
        // finally.
        Td_EnemyAction.Param row = TableMgr.Instance.getEnemyAction(game.m_GameDataMgr.m_ActionLevel);
        string[] groups = { row.Grounp1, row.Grounp2, row.Grounp4, row.Grounp5 };
        row.Grounp1 = row.Grounp2 = row.Grounp4 = row.Grounp5 = "1"; // each wave one level-0 ball
        try
        {
            gm.m_GameModel = GameModel.Infinite;
            gm.m_EnemyControl.Init();
            gm.m_EnemyControl.GetEnemyItem().Init(0, 5, true);
            gm.m_GameState = GameState.Gaming;
            // the next round's Begin resets the field; on a thread of its own, so that a reset that
            // does not end fails the test
            var reset = new Thread(() => gm.m_GameState = GameState.Begin) { IsBackground = true };
            reset.Start();
            Assert.True(reset.Join(10000), "the reset did not end");
            Assert.Empty(gm.m_EnemyControl.m_ListEnemy);
        }
        finally
        {
            (row.Grounp1, row.Grounp2, row.Grounp4, row.Grounp5) = (groups[0], groups[1], groups[2], groups[3]);
            gm.m_GameModel = GameModel.Action;
        }
    }

    [Fact]
    public void ItemBallsComeByTheChanceOfTheLevelsBallCreatRow()
    {
        Singleton game = GameBoot.Ensure();
        ItemControl control = game.m_GameMgr.m_ItemControl;
        // The BallCreat row is matched to the player's current level; its Persent is the chance,
        // in percent, that each build call makes an item ball.
        Td_BallCreat.Param row = TableMgr.Instance.GetBallCreatList().First(p => p.Action == game.m_GameDataMgr.m_ActionLevel);
        int percent = row.Persent;
        try
        {
            int before = Count<EnemyItemBall>();
            // At 0 percent, twenty calls build no item ball; at 100 percent, each of three calls
            // builds exactly one.
            row.Persent = 0;
            for (int i = 0; i < 20; i++) control.BuildEnemyItemBall();
            Assert.Equal(before, Count<EnemyItemBall>());
            row.Persent = 100;
            for (int i = 0; i < 3; i++) control.BuildEnemyItemBall();
            Assert.Equal(before + 3, Count<EnemyItemBall>());
        }
        finally
        {
            row.Persent = percent;
            // Restoring the percent and calling Reset clears the item balls built here.
            control.Reset();
        }
    }

    [Fact]
    public void EachItemKindDoesWhatItsHookDoesAndResetUndoesIt()
    {
        Singleton game = GameBoot.Ensure();
        GameMgr gm = game.m_GameMgr;
        ItemControl control = gm.m_ItemControl;
        List<Td_Item.Param> items = TableMgr.Instance.GetItemList();
        // The weights are saved for the finally block; inside the loop only one kind has weight 1,
        // so any item drop is of that kind.
        int[] weights = items.Select(p => p.weight).ToArray();
        Time.timeScale = 1;
        gm.m_EnemyControl.Init(); // as a round's start does: coins are counted by the round's balls
        try
        {
            foreach (Td_Item.Param kind in items)
            {
                foreach (Td_Item.Param p in items) p.weight = p == kind ? 1 : 0;
                EnemyItem enemy = gm.m_EnemyControl.GetEnemyItem();
                enemy.Init(1, 5, true, false);
                // The enemy sits at local y 6. A CoinPos marker at (4.5, 8) under the coin control
                // gives Magnet a place to spawn coins from.
                enemy.transform.localPosition = new Vector3(0, 6);
                float score = gm.m_GameScore;
                GameObject coinPos = new GameObject("CoinPos");
                coinPos.transform.SetParent(gm.m_CoinControl.transform, false);
                coinPos.transform.localPosition = new Vector3(4.5f, 8);

                DropItemOnCannon(gm);
                // Making the created count equal to the round's total means no new balls appear
                // while the state is Gaming.
                gm.m_EnemyControl.m_CreateEnemyCount = gm.m_EnemyControl.m_ActionEnemyCount; // no balls come in play
                gm.m_GameState = GameState.Gaming; // an item is taken only in play
                // One 0.05 s run in Gaming is enough for the item lying on the cannon to be taken;
                // after that it is gone from the scene.
                StandInEngine.RunSeconds(0.05f);
                gm.m_GameState = GameState.Wait;
                Assert.Null(GameObject.Find(kind.name));

                switch (kind.name)
                {
                    case "Wingman":
                        Assert.Equal(ItemType.Wingman, control.m_ItemType);
                        // in play (with no balls, none to come) the wingmen slide to their places and fire beside the cannon
                        gm.m_EnemyControl.RemoveItem(enemy);
                        gm.m_GameState = GameState.Gaming;
                        Input.HoldTouch(540, 0.7f); // lifted before the run ends, so that Wait does not start play again
                        StandInEngine.RunSeconds(0.8f);
                        gm.m_GameState = GameState.Wait;
                        float x = gm.m_Player.transform.position.x;
                        // Each wingman muzzle ends 1.2 units to one side of the cannon's x, within
                        // 0.05.
                        Assert.Equal(x - 1.2f, gm.m_Player.leftSkin.BulletPos.transform.position.x, 0.05f);
                        Assert.Equal(x + 1.2f, gm.m_Player.rightSkin.BulletPos.transform.position.x, 0.05f);
                        Assert.Contains(StandInEngine.AllObjects(), g => g.GetComponent<BulletItem>()?.m_IsWingmanBullet == true);
                        break;
                    case "Ice":
                        Assert.True(gm.m_EnemyIceState);
                        break;
                    case "Bomb":
                        Assert.DoesNotContain(enemy, gm.m_EnemyControl.m_ListEnemy);
                        // Bomb takes the enemy out of the list and raises the score by at least 5
                        // + 5 over its earlier value.
                        Assert.True(gm.m_GameScore >= score + 5 + 5);
                        break;
                    case "Meteor":
                        // Meteor leaves the enemy with m_Life 1.
                        Assert.Equal(1, enemy.m_Life);
                        break;
                    case "Magnet":
                        int coins = game.m_GameDataMgr.m_Coin;
                        gm.m_CoinControl.BuildCoin(coinPos);
                        // the cannon patrols on the menu, so the coins may chase it a while
                        for (int t = 0; t < 30 && game.m_GameDataMgr.m_Coin == coins; t++) StandInEngine.RunSeconds(0.1f);
                        Assert.True(game.m_GameDataMgr.m_Coin > coins);
                        break;
                    case "Small":
                        // Small shrinks the cannon to a scale of 0.6; after Reset it is back at
                        // 0.8.
                        Assert.Equal(0.6f, gm.m_Player.transform.localScale.x);
                        break;
                    case "Scatter":
                        Assert.Equal(BulletType.Scattering, gm.m_BulletControl.m_BulletType);
                        break;
                    case "Follow":
                        Assert.Equal(BulletType.Follow, gm.m_BulletControl.m_BulletType);
                        break;
                }
                // Bomb and Meteor act at once and leave no running item, so m_ItemType stays None;
                // every other kind stays the active item until Reset.
                bool timed = kind.name != "Bomb" && kind.name != "Meteor";
                Assert.Equal(timed ? kind.name : "None", control.m_ItemType.ToString());

                control.Reset();
                // The enemy is removed only if it is still listed, since Bomb has already taken it
                // out.
                if (gm.m_EnemyControl.m_ListEnemy.Contains(enemy)) gm.m_EnemyControl.RemoveItem(enemy);
                gm.m_CoinControl.Reset();
                // Destroy is deferred, so the marker goes at the end of the frame.
                UnityEngine.Object.Destroy(coinPos);
                Assert.Equal(ItemType.None, control.m_ItemType);
                Assert.False(gm.m_EnemyIceState);
                Assert.Equal(BulletType.Normal, gm.m_BulletControl.m_BulletType);
                if (kind.name == "Small") Assert.Equal(0.8f, gm.m_Player.transform.localScale.x);
            }
        }
        finally
        {
            for (int i = 0; i < items.Count; i++) items[i].weight = weights[i];
            // Begin resets the round, so the next test starts from a cleared field.
            gm.m_GameState = GameState.Begin;
        }
    }

    [Fact]
    public void AnItemThatFallsOnTheCannonBehindTheResultScreenIsLeft()
    {
        Singleton game = GameBoot.Ensure();
        GameMgr gm = game.m_GameMgr;
        GameBoot.StartPlaying();
        // The item arrives while the game screen is closed, so there is no game view to show its
        // timer.
        gm.m_GameState = GameState.Result; // as the round's end sets it: the game screen closes
        GameObject item = DropItemOnCannon(gm);

        try
        {
            // Logged captures standard error, where any exception raised by taking up the item
            // would appear.
            string log = GameBoot.Logged(() => StandInEngine.RunSeconds(0.05f));

            Assert.DoesNotContain("Exception", log);
            // The item is left lying in the scene and no item becomes active.
            Assert.NotNull(GameObject.Find(item.name));
            Assert.Equal(ItemType.None, gm.m_ItemControl.m_ItemType);
        }
        finally
        {
            // The result view is closed, the state is set back to Begin and the main view is
            // reopened, followed by one frame, so the shared game is on its menu for the next
            // test.
            game.m_UIMgr.CloseView(ViewName.Result);
            gm.m_GameState = GameState.Begin;
            game.m_UIMgr.Show(ViewName.Main, new MainView(false));
            StandInEngine.RunFrame();
        }
        Assert.Null(GameObject.Find(item.name)); // the next round's Reset clears it
    }
}
