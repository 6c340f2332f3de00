// Stand-in for UnityEngine.GameObject: name, tag, active state, components looked up by
// base type, Find of active objects by name, and SendMessage by method name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Template;
        /// <summary>Creation order: a higher number is a newer object.</summary>
        internal readonly int m_Serial = ++s_Serials;
        static int s_Serials;
        Transform m_Transform;

        /// <summary>
        /// Any string is accepted; Unity throws a UnityException when a tag that is not defined in
        /// the tag manager is set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false)
        {
            StandInEngine.AddRoot(this);
        }
        internal GameObject(string name, bool template)
        {
            this.name = name;
            m_Template = template;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            if (m_Template || before == activeInHierarchy) return;
            if (value) WakeTree();
        }

        /// <summary>Runs Awake (once) on the active part of this tree.</summary>
        internal void WakeTree()
        {
            if (!activeInHierarchy || m_Template) return;
            foreach (Component c in m_Components.ToArray()) StandInEngine.Wake(c);
            foreach (Transform child in m_Transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) child.gameObject.WakeTree();
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in m_Transform.m_Children.ToArray())
                foreach (GameObject g in child.gameObject.SelfAndDescendants()) yield return g;
        }

        internal RectTransform SwapToRect()
        {
            if (m_Transform is RectTransform r) return r;
            r = new RectTransform();
            r.m_GameObject = this;
            r.CopyFrom(m_Transform);
            r.TakeHierarchy(m_Transform);
            m_Components[m_Components.IndexOf(m_Transform)] = r;
            m_Transform = r;
            return r;
        }

        internal Component AddComponentRaw(Type type)
        {
            if (type == typeof(RectTransform)) return SwapToRect();
            if (type == typeof(Transform)) return m_Transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            c.OnAdded();
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = AddComponentRaw(type);
            if (activeInHierarchy && !m_Template) StandInEngine.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() { return m_Components.Where(c => c is T && !c.m_Destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in m_Transform.m_Children) child.gameObject.Collect(list, includeInactive);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour) StandInEngine.SendMessageTo(c, methodName, value);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in StandInEngine.AllObjects())
            {
                // Compares the whole name, so a name containing '/' is not read as a path the way
                // Unity's GameObject.Find reads it.
                if (g.name == name) return g;
            }
            return null;
        }
    }
}
