// Stand-in for UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Toggle with ToggleGroup,
// Slider, InputField, ScrollRect, GridLayoutGroup, and the mesh-effect parts (BaseMeshEffect,
// VertexHelper, UIVertex). Nothing is drawn; the controls keep their state and fire their events.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        /// <summary>
        /// Does nothing here; Unity resizes the RectTransform to the sprite's native pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>Host: a click, as a pointer click reaches an interactable button.</summary>
        public bool Click()
        {
            if (!interactable || !isActiveAndEnabled) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> m_Toggles = new List<Toggle>();
        internal void Register(Toggle t) { if (!m_Toggles.Contains(t)) m_Toggles.Add(t); }
        internal void Unregister(Toggle t) { m_Toggles.Remove(t); }
        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in m_Toggles.ToArray()) if (t != on && t.isOn) t.isOn = false;
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;
        ToggleGroup m_Group;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.Unregister(this);
                m_Group = value;
                if (m_Group != null) { m_Group.Register(this); if (m_IsOn) m_Group.NotifyToggleOn(this); }
            }
        }

        void Awake() { if (m_Group != null) m_Group.Register(this); }

        /// <summary>Setting a new value fires onValueChanged; a ToggleGroup turns the others off.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>Host: a click switches on, or flips a toggle that has no group.</summary>
        public bool Click()
        {
            if (!interactable || !isActiveAndEnabled) return false;
            if (m_Group == null) isOn = !isOn; else isOn = true;
            return true;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float maxValue = 1f;
        float m_Value;
        public float value
        {
            get { return m_Value; }
            set
            {
                // Clamps between 0 and maxValue, as there is no minValue; Unity's Slider clamps
                // between minValue and maxValue and rounds when wholeNumbers is set.
                float v = Mathf.Clamp(value, 0f, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
    }

    public class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup { }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        public int currentVertCount { get { return m_Vertices.Count; } }
        public void AddVert(UIVertex v) { m_Vertices.Add(v); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Vertices[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_Vertices[i] = vertex; }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
