// Stand-in for UnityEngine's drawing, animation and audio parts. Nothing is drawn: Camera, Canvas,
// renderers, materials and text keep their values so that the host can print them; an animation
// clip's length is 0; AudioSource logs what it plays and how loud.
namespace UnityEngine
{
    public enum TextAnchor { MiddleCenter = 4 }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; }
        /// <summary>
        /// The texture is dropped in this stub, whereas Unity's SetTexture assigns it to the named
        /// property of the material.
        /// </summary>
        public void SetTexture(string property, Texture value) { }
    }

    public class Sprite : Object { }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public class Renderer : Component
    {
        Material m_Material;
        public Material sharedMaterial;
        public int sortingOrder;
        /// <summary>As in Unity, reading material gives this renderer its own copy.</summary>
        public Material material
        {
            get
            {
                if (m_Material == null) m_Material = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                return m_Material;
            }
            set { m_Material = value; sharedMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer { }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public TextAnchor anchor;
        public Color color = Color.white;
        /// <summary>A TextMesh draws through the MeshRenderer beside it.</summary>
        internal override void OnAdded() { if (GetComponent<Renderer>() == null) gameObject.AddComponentRaw(typeof(MeshRenderer)); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public Color backgroundColor = Color.black;

        public static Camera main
        {
            get
            {
                foreach (GameObject g in StandInEngine.AllObjects())
                    if (g.tag == "MainCamera" && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        /// <summary>Orthographic projection onto the 1080 x 1920 screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float unitsToPixels = Screen.height / (2f * orthographicSize);
            // The orthographic flag is ignored: this stub always projects orthographically, while
            // Unity uses a perspective projection when orthographic is false.
            return new Vector3(Screen.width / 2f + local.x * unitsToPixels, Screen.height / 2f + local.y * unitsToPixels, local.z);
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class AnimationState
    {
        public float length { get { return 0f; } }
    }

    public class Animation : Behaviour
    {
        public AnimationState this[string name] { get { return new AnimationState(); } }
        public bool Play(string animation) { return true; }
        public void Stop() { }
    }

    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public void Play()
        {
            Debug.Log("Audio: play " + (clip != null ? clip.name : "nothing") + " at volume " + volume + (loop ? " (loop)" : ""));
        }
        public void Stop() { }
    }
}
