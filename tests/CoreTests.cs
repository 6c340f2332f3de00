/*
 * Checks the event bus, the timers, list clearing and the time helpers in this process. The
 * assembly attribute turns off parallel test runs for every test class, because they all share one
 * engine and scene through StandInEngine and GameBoot.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CoreTests
{
    [Fact]
    public void EventReachesEveryHandlerAndOneMayRemoveItselfWhileSent()
    {
        var bus = new EventMgr();
        var heard = new List<string>();
        System.Action<int, object> once = null;
        // The handler removes itself during dispatch; the expected log shows it runs only for the
        // first send and that its removal does not cause the next handler to be skipped.
        once = (id, param) => { heard.Add("once " + id + " " + param); bus.RemoveEvent(EventName.UpdateCoin, once); };
        bus.AddEvent(EventName.UpdateCoin, once);
        bus.AddEvent(EventName.UpdateCoin, (id, param) => heard.Add("always " + param));
        // A handler on a different event must not fire.
        bus.AddEvent(EventName.Bomb, (id, param) => heard.Add("bomb"));

        bus.DisEvent(EventName.UpdateCoin, 5);
        // Sent with no parameter, the handler gets null, which string concatenation prints as
        // nothing, hence "always " with a trailing space.
        bus.DisEvent(EventName.UpdateCoin);

        Assert.Equal(new[] { "once " + (int)EventName.UpdateCoin + " 5", "always 5", "always " }, heard);
    }

    [Fact]
    public void HandlerRemovedByAnEarlierOneIsNotCalled()
    {
        var bus = new EventMgr();
        int later = 0;
        System.Action<int, object> second = (id, param) => later++;
        // The first handler removes the second before the second's turn comes, so dispatch has to
        // honour a removal made within the same send.
        bus.AddEvent(EventName.AdClose, (id, param) => bus.RemoveEvent(EventName.AdClose, second));
        bus.AddEvent(EventName.AdClose, second);
        bus.DisEvent(EventName.AdClose);
        Assert.Equal(0, later);
    }

    [Fact]
    public void TimerFiresOnceAfterItsTimeAndCancelTimerAllDropsTheRest()
    {
        TimeUtil timeUtil = new GameObject("TimeUtil").AddComponent<TimeUtil>();
        timeUtil.Init();
        int fired = 0, cancelled = 0;
        timeUtil.AddTimer(new TimerData(0.1f, () => fired++));
        // 0.05 s is still short of the 0.1 s timer; by 0.25 s in total it has fired, and only
        // once.
        StandInEngine.RunSeconds(0.05f);
        Assert.Equal(0, fired);
        StandInEngine.RunSeconds(0.2f);
        Assert.Equal(1, fired);

        timeUtil.AddTimer(new TimerData(0.1f, () => cancelled++));
        // A timer cancelled before any frame passes never fires, and the timer that already fired
        // does not fire again.
        timeUtil.CancelTimerAll();
        StandInEngine.RunSeconds(0.3f);
        Assert.Equal(1, fired);
        Assert.Equal(0, cancelled);
        Object.DestroyImmediate(timeUtil.gameObject);
    }

    [Fact]
    public void ClearListEmptiesAListOfSeveralChildren()
    {
        var list = new GameObject("List");
        for (int i = 0; i < 3; i++) new GameObject("Item" + i).transform.SetParent(list.transform);
        Gutil.ClearList(list.transform);
        Assert.Equal(0, list.transform.childCount);
        Object.DestroyImmediate(list);
    }

    [Fact]
    public void TimeHelpersGiveMinutesAndClockText()
    {
        // 2 hours plus 5000 ms gives "02:00:05", with hours, minutes and seconds each written as
        // two digits.
        Assert.Equal("02:00:05", TimeUtil.ConvertLongTime(2 * 60 * 60 * 1000 + 5000));
        // The two times are an hour and a half apart, and the difference comes back as 90 whole
        // minutes.
        Assert.Equal(90, TimeUtil.ExecDateDiff(new System.DateTime(2026, 1, 1, 10, 0, 0), new System.DateTime(2026, 1, 1, 11, 30, 0)));
    }
}
