// Stand-in for what the Unity player does for a user: taps, typing, and reading the screen. The
// host (host/) calls these between frames.
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class StandInHost
    {
        static GameObject Newest(string name)
        {
            return StandInEngine.AllObjects().Where(g => g.name == name && g.activeInHierarchy)
                                                  .OrderBy(g => g.m_Serial).LastOrDefault();
        }

        /// <summary>Clicks the active control named NAME (the newest if several).</summary>
        public static bool Tap(string name)
        {
            GameObject g = Newest(name);
            if (g == null) return false;
            if (g.GetComponent<Button>() is Button b) return b.Click();
            if (g.GetComponent<Toggle>() is Toggle t) return t.Click();
            if (g.GetComponent<EventTrigger>() is EventTrigger e)
            {
                foreach (EventTrigger.Entry entry in e.triggers.ToArray()) e.Raise(entry.eventID);
                return true;
            }
            return false;
        }

        /// <summary>Types TEXT into the active input field named NAME.</summary>
        public static bool Type(string name, string text)
        {
            InputField field = Newest(name)?.GetComponent<InputField>();
            if (field == null || !field.interactable) return false;
            field.text = text;
            return true;
        }

        /// <summary>Each active object under the Canvas, and each active world text, that shows something:
        /// a text, a button, toggle, slider or input field, or an image filled in part (a time bar).</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            GameObject canvas = GameObject.Find("Canvas");
            foreach (GameObject g in StandInEngine.AllObjects())
            {
                bool underCanvas = canvas != null && g.transform.IsChildOf(canvas.transform);
                string line = Describe(g, !underCanvas);
                if (line != null) sb.Append(underCanvas ? "" : "world ").Append(g.name).Append(':').Append(line).Append('\n');
            }
            return sb.ToString();
        }

        static string Describe(GameObject g, bool textOnly)
        {
            var sb = new StringBuilder();
            string text = g.GetComponent<Text>()?.text ?? g.GetComponent<TMP_Text>()?.text ?? g.GetComponent<TextMesh>()?.text;
            if (text != null) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
            if (textOnly) return sb.Length > 0 ? sb.ToString() : null;
            if (g.GetComponent<Button>() is Button b) sb.Append(b.interactable ? " [button]" : " [button, grey]");
            if (g.GetComponent<Toggle>() is Toggle t) sb.Append(t.isOn ? " [toggle on]" : " [toggle off]");
            if (g.GetComponent<Slider>() is Slider s) sb.Append(" [slider ").Append(s.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
            if (g.GetComponent<InputField>() is InputField i) sb.Append(" [input \"").Append(i.text).Append("\"]");
            if (g.GetComponent<Image>() is Image fill && fill.fillAmount < 1f) sb.Append(" [fill ").Append(fill.fillAmount.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
            return sb.Length > 0 ? sb.ToString() : null;
        }
    }
}
