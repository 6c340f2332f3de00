/*
 * The game's event bus: views and objects add handlers for an EventName, and DisEvent calls every
 * handler of that name with the name's number and a payload. A handler may add or remove handlers,
 * or close its view, while an event is sent: the handlers are read from a copy, and one removed
 * during the send is not called.
 */
using System;
using System.Collections.Generic;

public class EventMgr
{
    private Dictionary<EventName, List<Action<int, object>>> m_DicEvent = new Dictionary<EventName, List<Action<int, object>>>();

    public void AddEvent(EventName eventName, Action<int, object> callBack)
    {
        if (!m_DicEvent.ContainsKey(eventName))
        {
            m_DicEvent.Add(eventName, new List<Action<int, object>>());
        }
        m_DicEvent[eventName].Add(callBack);
    }

    public void RemoveEvent(EventName eventName, Action<int, object> callBack)
    {
        if (m_DicEvent.ContainsKey(eventName))
        {
            m_DicEvent[eventName].Remove(callBack);
        }
    }

    public void DisEvent(EventName eventName, object param = null)
    {
        if (!m_DicEvent.ContainsKey(eventName))
        {
            return;
        }
        List<Action<int, object>> callBacks = m_DicEvent[eventName];
        foreach (Action<int, object> callBack in callBacks.ToArray())
        {
            if (callBacks.Contains(callBack))
            {
                callBack((int)eventName, param);
            }
        }
    }
}
