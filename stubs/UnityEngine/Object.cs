// Stand-in for UnityEngine.Object, Component, Behaviour and MonoBehaviour: names, deferred and
// immediate destroys with the "fake null" of a destroyed object, Instantiate of a GameObject tree,
// and the Invoke timers and messages of a behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = string.Empty;
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_Destroyed;
            bool bNull = (object)b == null || b.m_Destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && m_Destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null) return;
            StandInEngine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            StandInEngine.DestroyNow(obj);
        }

        /// <summary>
        /// Empty here; Unity keeps the target's root object alive when a new scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

        public static Object Instantiate(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is GameObject go ? go : ((Component)original).gameObject;
            // Names are copied unchanged; Unity's Instantiate adds "(Clone)" to the name of the
            // top copied object.
            GameObject copy = Cloner.Clone(source, parent);
            if (original is GameObject) return copy;
            int index = source.m_Components.IndexOf((Component)original);
            return copy.m_Components[index];
        }
    }

    /// <summary>Copies a GameObject tree with its components and their field values.</summary>
    static class Cloner
    {
        public static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                else if (pair.Key is Transform t) ((Transform)pair.Value).CopyFrom(t);
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            else StandInEngine.AddRoot(copy);
            foreach (GameObject g in copy.SelfAndDescendants()) g.m_Template = false;
            copy.WakeTree();
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, true);
            copy.tag = source.tag;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = copy;
            foreach (Component c in source.m_Components)
            {
                Component cc = c is Transform ? (c is RectTransform ? copy.SwapToRect() : copy.transform)
                                              : copy.AddComponentRaw(c.GetType());
                map[c] = cc;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                // Every instance field is copied, private ones too; Unity copies only serialized
                // fields, so there a private field without SerializeField keeps its initial value.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.FieldType.IsValueType) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Events.UnityEventBase e) return e.CopyForClone();
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Arrays and plain class instances are returned as they are and so are shared with the
            // source; Unity gives a clone its own copies of serialized arrays and serializable
            // classes.
            return value;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        /// <summary>Adds what the component requires, as RequireComponent does.</summary>
        internal virtual void OnAdded() { }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it calls neither OnEnable nor OnDisable, which Unity calls when
        /// enabled changes on an active object.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public void Invoke(string methodName, float time) { StandInEngine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { StandInEngine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { StandInEngine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { StandInEngine.CancelInvoke(this, methodName); }
        public static void print(object message) { Debug.Log(message); }
    }
}
