// Stand-in for TextMesh Pro (TMPro): the UI and world text components keep their text and style.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { Center = 514 }

    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36f;
        public TextAlignmentOptions alignment;
        public Color outlineColor = Color.black;
        public Material materialForRendering = new Material();
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>World-space text.</summary>
    public class TextMeshPro : TMP_Text { }
}
