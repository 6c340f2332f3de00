// Stand-in for the Unity player loop: the scene's root objects, Awake/Start, the frame
// loop at 60 frames per second with fixed steps of 0.02 s, Invoke timers, deferred destroys and
// messages found by name. The host drives it through RunFrame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class StandInEngine
    {
        public const float FrameTime = 1f / 60f;
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<InvokeTimer> s_Invokes = new List<InvokeTimer>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> s_NextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static float s_FixedTime;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        class InvokeTimer
        {
            public MonoBehaviour target; public string method; public float time; public float repeat;
        }

        internal static void AddRoot(GameObject g) { if (!s_Roots.Contains(g)) s_Roots.Add(g); }
        internal static void RemoveRoot(GameObject g) { s_Roots.Remove(g); }

        /// <summary>Every live, active object of the scene, depth first.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject root in s_Roots.ToArray())
                foreach (GameObject g in Walk(root)) yield return g;
        }
        static IEnumerable<GameObject> Walk(GameObject g)
        {
            if (g.m_Destroyed || !g.m_ActiveSelf) yield break;
            yield return g;
            foreach (Transform c in g.transform.m_Children.ToArray())
                foreach (GameObject d in Walk(c.gameObject)) yield return d;
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject g in AllObjects())
                foreach (Component c in g.m_Components)
                    if (c is MonoBehaviour m && m.enabled && !m.m_Destroyed) list.Add(m);
            return list;
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour m) || m.m_Destroyed) return;
            if (!m.m_Awoken)
            {
                m.m_Awoken = true;
                SendMessageTo(m, "Awake");
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo mi)) return mi;
            for (Type t = type; t != null && mi == null; t = t.BaseType)
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                      .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            s_Methods[(type, name)] = mi;
            return mi;
        }

        /// <summary>Calls a message method by name, private or public; an exception is logged.</summary>
        public static void SendMessageTo(Component c, string name, object arg = null)
        {
            MethodInfo mi = FindMethod(c.GetType(), name);
            if (mi == null) return;
            try
            {
                mi.Invoke(c, mi.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Runs an action on the next frame, before Update (native callbacks arrive so).</summary>
        public static void OnNextFrame(Action action) { s_NextFrame.Add(action); }

        internal static void AddInvoke(MonoBehaviour m, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeTimer { target = m, method = method, time = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour m, string method)
        {
            s_Invokes.RemoveAll(t => t.target == m && (method == null || t.method == method));
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject g)
            {
                foreach (GameObject d in g.SelfAndDescendants().Reverse())
                {
                    foreach (Component c in d.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour m && m.m_Awoken) SendMessageTo(c, "OnDestroy");
                        c.m_Destroyed = true;
                    }
                    d.m_Destroyed = true;
                }
                if (g.transform.parent != null) g.transform.parent.m_Children.Remove(g.transform);
                s_Roots.Remove(g);
                CancelDestroyed();
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour m && m.m_Awoken) SendMessageTo(comp, "OnDestroy");
                comp.m_Destroyed = true;
                comp.gameObject.m_Components.Remove(comp);
                CancelDestroyed();
            }
            else obj.m_Destroyed = true;
        }

        static void CancelDestroyed() { s_Invokes.RemoveAll(t => t.target.m_Destroyed); }

        /// <summary>One frame of the player loop.</summary>
        public static void RunFrame()
        {
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            Action[] pending = s_NextFrame.ToArray();
            s_NextFrame.Clear();
            foreach (Action a in pending) Guard(a);

            foreach (MonoBehaviour m in ActiveBehaviours())
            {
                if (m.m_Started || !m.isActiveAndEnabled || m.m_Destroyed) continue;
                m.m_Started = true;
                SendMessageTo(m, "Start");
            }

            // As in Unity, deltaTime is the fixed step inside FixedUpdate and the physics messages.
            float frameDelta = Time.deltaTime;
            s_FixedTime += frameDelta;
            // Time.time keeps the frame's value through these fixed steps, unlike Unity, where
            // Time.time read inside FixedUpdate gives Time.fixedTime.
            Time.deltaTime = Time.fixedDeltaTime;
            while (s_FixedTime >= Time.fixedDeltaTime - 1e-6f)
            {
                s_FixedTime -= Time.fixedDeltaTime;
                Phase("FixedUpdate");
                Guard(Physics2DWorld.Step);
            }
            Time.deltaTime = frameDelta;

            Phase("Update");
            foreach (InvokeTimer t in s_Invokes.ToArray())
            {
                if (t.time > Time.time || !s_Invokes.Contains(t)) continue;
                if (t.repeat >= 0f) t.time += Math.Max(t.repeat, 1e-4f); else s_Invokes.Remove(t);
                if (!t.target.m_Destroyed && t.target.gameObject.activeInHierarchy) SendMessageTo(t.target, t.method);
            }
            Phase("LateUpdate");

            foreach (var d in s_Destroys.ToArray())
            {
                if (d.Value > Time.time) continue;
                s_Destroys.Remove(d);
                DestroyNow(d.Key);
            }
            Input.EndFrame();
        }

        static void Phase(string name)
        {
            foreach (MonoBehaviour m in ActiveBehaviours())
                if (m.m_Started && m.isActiveAndEnabled && !m.m_Destroyed) SendMessageTo(m, name);
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Runs frames for the given seconds of game (unscaled) time.</summary>
        public static void RunSeconds(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) RunFrame();
        }

        /// <summary>Sends OnApplicationFocus to every active behaviour.</summary>
        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour m in ActiveBehaviours()) SendMessageTo(m, "OnApplicationFocus", focus);
        }

        /// <summary>OnApplicationQuit to every behaviour, then PlayerPrefs saved.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour m in ActiveBehaviours()) SendMessageTo(m, "OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s of unscaled time here, unlike Unity, where deltaTime
        /// and unscaledDeltaTime follow the measured length of each frame.
        /// </summary>
        public static float deltaTime { get; internal set; } = StandInEngine.FrameTime;
        public static float unscaledDeltaTime { get; internal set; } = StandInEngine.FrameTime;
        public static float time { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
    }
}
