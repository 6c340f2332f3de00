// Stand-in for UnityEngine's PlayerPrefs (one JSON file; its path comes from the setting
// PLAYERPREFS_FILE, default playerprefs.json in the working folder), JsonUtility (public fields,
// lists and nested classes as plain JSON) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        public static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json"; }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    JsonObject file = JsonNode.Parse(File.ReadAllText(FilePath)).AsObject();
                    foreach (var pair in file["int"].AsObject()) s_Values[pair.Key] = pair.Value.GetValue<int>();
                    foreach (var pair in file["float"].AsObject()) s_Values[pair.Key] = pair.Value.GetValue<float>();
                    foreach (var pair in file["string"].AsObject()) s_Values[pair.Key] = pair.Value.GetValue<string>();
                }
                return s_Values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            var o = new JsonObject { ["int"] = new JsonObject(), ["float"] = new JsonObject(), ["string"] = new JsonObject() };
            foreach (var pair in Values)
            {
                if (pair.Value is int i) o["int"][pair.Key] = i;
                else if (pair.Value is float f) o["float"][pair.Key] = f;
                else o["string"][pair.Key] = (string)pair.Value;
            }
            File.WriteAllText(FilePath, o.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // A ScriptableObject type is built and filled here, unlike Unity, whose
            // JsonUtility.FromJson throws for ScriptableObject and MonoBehaviour types and leaves
            // them to FromJsonOverwrite.
            object target = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
            Fill(target, JsonNode.Parse(json).AsObject());
            return target;
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType) chain.Insert(0, t);
            // Only public fields are read and written here, unlike Unity, which also serializes
            // private fields marked with SerializeField.
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly) yield return f;
        }

        static void Fill(object target, JsonObject o)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
                if (o.TryGetPropertyValue(f.Name, out JsonNode n)) f.SetValue(target, Read(n, f.FieldType));
        }

        static object Read(JsonNode n, Type type)
        {
            if (type == typeof(string)) return n.AsValue().TryGetValue(out string s) ? s : n.ToJsonString();
            if (type.IsPrimitive) return Convert.ChangeType(n.GetValue<double>(), type, CultureInfo.InvariantCulture);
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                Type e = type.GetGenericArguments()[0];
                foreach (JsonNode item in n.AsArray()) list.Add(Read(item, e));
                return list;
            }
            object obj = Activator.CreateInstance(type, true);
            Fill(obj, n.AsObject());
            return obj;
        }

        /// <summary>
        /// prettyPrint is ignored, so the output is never indented as Unity's is when it is true;
        /// bool fields and list fields also come out as {}, because bool is not IFormattable and
        /// List has no public fields, where Unity writes true or false and a JSON array.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            var sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object v)
        {
            switch (v)
            {
                case string s: sb.Append(JsonValue.Create(s).ToJsonString()); return;
                case IFormattable p when v.GetType().IsPrimitive: sb.Append(p.ToString(null, CultureInfo.InvariantCulture)); return;
            }
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in Fields(v.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append('"').Append(f.Name).Append("\":");
                Write(sb, f.GetValue(v));
            }
            sb.Append('}');
        }
    }
}
