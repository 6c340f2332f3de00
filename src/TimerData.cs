/*
 * A timer for TimeUtil: the action runs once after the given seconds.
 */
using System;

public class TimerData
{
    public float m_Time;
    public Action m_Action;

    public TimerData(float time, Action action)
    {
        m_Time = time;
        m_Action = action;
    }
}
