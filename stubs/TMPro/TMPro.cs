// Stand-in for TextMesh Pro (TMPro): the UI and world text components keep their text and style.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft = 257, Top = 258, Left = 513, Center = 514, Right = 516, Bottom = 1026 }

    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36f;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public Color outlineColor = Color.black;
        public Material materialForRendering = new Material();
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>World-space text.</summary>
    public class TextMeshPro : TMP_Text { }
}
