/*
 * Runs the game's timers: each added TimerData fires its action once its time has passed.
 * CancelTimerAll drops every waiting timer. The static helpers give the time in milliseconds since
 * 1970, the minutes between two dates, and a span of milliseconds as "hh:mm:ss".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimeUtil : MonoBehaviour
{
    private List<TimerData> m_Timers = new List<TimerData>();

    public void Init()
    {
        m_Timers.Clear();
    }

    public void AddTimer(TimerData timer)
    {
        m_Timers.Add(timer);
    }

    public void CancelTimerAll()
    {
        m_Timers.Clear();
    }

    void Update()
    {
        foreach (TimerData timer in m_Timers.ToArray())
        {
            timer.m_Time -= Time.deltaTime;
            // A timer cancelled by an earlier action in this frame does not fire.
            if (timer.m_Time <= 0 && m_Timers.Remove(timer))
            {
                timer.m_Action();
            }
        }
    }

    public static long GetNowTimeFrom1970()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// Minutes from dateBegin to dateEnd.
    /// </summary>
    public static double ExecDateDiff(DateTime dateBegin, DateTime dateEnd)
    {
        return (dateEnd - dateBegin).TotalMinutes;
    }

    public static string ConvertLongTime(long milliseconds)
    {
        TimeSpan span = TimeSpan.FromMilliseconds(Math.Max(milliseconds, 0));
        return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
    }
}
