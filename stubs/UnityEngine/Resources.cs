// Stand-in for UnityEngine.Resources: Load and LoadAsync read Resources/<path>.* beside the build
// output. A .prefab (the layout format of shared/DESIGN.md) gives a GameObject template outside
// the scene, an .asset (JSON naming its ScriptableObject type) a table, a .wav an AudioClip, a
// .png (a blank placeholder) a Texture2D, or its Sprite where that type is asked for, as in Unity,
// and a .mat a Material; a missing asset is null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class ResourceRequest
    {
        public Object asset;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static Dictionary<string, Type> s_Types;

        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            string key = type == typeof(Sprite) ? path + " (Sprite)" : path;
            if (!s_Cache.TryGetValue(key, out Object asset))
            {
                asset = Read(path, type);
                if (asset != null) s_Cache[key] = asset;
            }
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }
        /// <summary>
        /// The asset is loaded before this returns, so the request is finished at once, whereas
        /// Unity's ResourceRequest is an AsyncOperation that completes on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
        /// <summary>
        /// Nothing is unloaded in this stub: every asset read so far stays in the cache for the
        /// rest of the run, unlike Unity, which frees loaded assets that are no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        static Object Read(string path, Type type)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null) return null;
            Object asset;
            switch (Path.GetExtension(file))
            {
                case ".prefab": asset = ParsePrefab(File.ReadAllLines(file)); break;
                case ".asset": asset = ParseAsset(File.ReadAllText(file)); break;
                case ".wav": asset = new AudioClip(); break;
                case ".png": asset = type == typeof(Sprite) ? new Sprite() : new Texture2D(); break;
                case ".mat": asset = new Material(); break;
                default: return null;
            }
            asset.name = Path.GetFileName(path);
            return asset;
        }

        static Object ParseAsset(string json)
        {
            string typeName = System.Text.Json.Nodes.JsonNode.Parse(json)["type"].GetValue<string>();
            return (Object)JsonUtility.FromJson(json, FindType(typeName));
        }

        /// <summary>A component or asset type by its simple name, the game's own first.</summary>
        public static Type FindType(string name)
        {
            if (s_Types == null)
            {
                s_Types = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a.IsDynamic || a.FullName.StartsWith("System") || a.FullName.StartsWith("Microsoft") || a.FullName.StartsWith("xunit")) continue;
                    foreach (Type t in a.GetTypes())
                        if (typeof(Object).IsAssignableFrom(t) && (!s_Types.ContainsKey(t.Name) || t.Namespace == null)) s_Types[t.Name] = t;
                }
            }
            if (!s_Types.TryGetValue(name, out Type type)) { s_Types = null; throw new ArgumentException("Unknown type in a resource: " + name); }
            return type;
        }

        static readonly Regex s_Line = new Regex(@"^(?<indent> *)(?<name>[^\[:]+?)\s*(?<opts>(\[[^\]]*\]\s*)*):(?<comps>.*)$");
        static readonly Regex s_Comp = new Regex(@"(?<type>\w+)(\((?<args>[^)]*)\))?");

        /// <summary>One line a GameObject, two spaces of indent a level. A value for a field that
        /// holds an object names an object of the layout (its component of the field's type).</summary>
        static GameObject ParsePrefab(string[] lines)
        {
            var stack = new List<GameObject>();
            var links = new List<Action<GameObject>>();
            GameObject root = null;
            foreach (string raw in lines)
            {
                if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
                Match m = s_Line.Match(raw);
                if (!m.Success) throw new FormatException("Bad prefab line: " + raw);
                int depth = m.Groups["indent"].Length / 2;
                var go = new GameObject(m.Groups["name"].Value, true);
                string opts = m.Groups["opts"].Value;
                if (opts.Contains("[inactive]")) go.m_ActiveSelf = false;
                Match tag = Regex.Match(opts, @"\[tag=([^\]]+)\]");
                if (tag.Success) go.tag = tag.Groups[1].Value;
                foreach (Match c in s_Comp.Matches(m.Groups["comps"].Value))
                {
                    Component comp = go.AddComponentRaw(FindType(c.Groups["type"].Value));
                    if (c.Groups["args"].Success) SetFields(comp, c.Groups["args"].Value, links);
                }
                if (depth == 0) root = go;
                else go.transform.SetParent(stack[depth - 1].transform, false);
                if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
            }
            foreach (Action<GameObject> link in links) link(root);
            return root;
        }

        static void SetFields(Component comp, string args, List<Action<GameObject>> links)
        {
            string key = null;
            var values = new List<KeyValuePair<string, string>>();
            foreach (string token in args.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = token.IndexOf('=');
                if (eq > 0) { key = token.Substring(0, eq); values.Add(new KeyValuePair<string, string>(key, token.Substring(eq + 1))); }
                else values[values.Count - 1] = new KeyValuePair<string, string>(key, values[values.Count - 1].Value + " " + token);
            }
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var pair in values)
            {
                Type type = comp.GetType();
                FieldInfo f = null; PropertyInfo p = null;
                for (Type t = type; t != null && f == null && p == null; t = t.BaseType)
                {
                    f = t.GetField(pair.Key, all | BindingFlags.DeclaredOnly);
                    p = f == null ? t.GetProperty(pair.Key, all | BindingFlags.DeclaredOnly) : null;
                }
                if (f == null && p == null) throw new FormatException(type.Name + " has no member " + pair.Key);
                Type target = f != null ? f.FieldType : p.PropertyType;
                Action<object> set = value => { if (f != null) f.SetValue(comp, value); else p.SetValue(comp, value); };
                if (typeof(Object).IsAssignableFrom(target))
                    links.Add(root => set(Link(root, pair.Value, target)));
                else set(Convert(pair.Value, target));
            }
        }

        static Object Link(GameObject root, string name, Type type)
        {
            GameObject g = root.SelfAndDescendants().FirstOrDefault(o => o.name == name);
            if (g == null) throw new FormatException("No object " + name + " in the layout " + root.name);
            return type == typeof(GameObject) ? g : g.GetComponent(type);
        }

        static object Convert(string text, Type type)
        {
            float[] n = text.Split(' ').Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0f).ToArray();
            if (type == typeof(string)) return text;
            if (type == typeof(bool)) return text == "true";
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
