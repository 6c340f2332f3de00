// Stand-in for UnityEngine.EventSystems: the EventSystem component, BaseEventData, UIBehaviour and
// EventTrigger, whose entries fire when the host raises their event on the object.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { BeginDrag = 13 }

    public class BaseEventData { }

    public class EventSystem : MonoBehaviour { }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();

        /// <summary>Host: raises every entry of the given kind.</summary>
        public void Raise(EventTriggerType type)
        {
            foreach (Entry e in triggers.ToArray())
                if (e.eventID == type) e.callback.Invoke(new BaseEventData());
        }
    }
}
