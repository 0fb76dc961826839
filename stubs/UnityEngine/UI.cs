// Stand-in for UnityEngine.UI and the rendering, audio and camera components: plain state, nothing drawn.
using System;

namespace UnityEngine
{
    public partial class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    public partial class Material : Object
    {
        /// <summary>
        /// SetFloat keeps nothing in this stub, whereas Unity's Material stores the shader property
        /// value.
        /// </summary>
        public void SetFloat(string property, float value) { }
    }

    public partial class AudioClip : Object
    {
        public float length = 1f;
    }

    /// <summary>An audio source: a one-shot clip plays (isPlaying) for its length, or until Stop.</summary>
    public partial class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool mute;
        float _endsAt = -1f;

        public bool isPlaying { get { return Time.time < _endsAt; } }
        public void Stop() { _endsAt = -1f; }
        public void PlayOneShot(AudioClip shot) { if (shot != null) _endsAt = Math.Max(_endsAt, Time.time + shot.length); }
    }

    public partial class Renderer : Component
    {
        public Material sharedMaterial = new Material();
        public int sortingOrder;
    }
    public partial class MeshRenderer : Renderer { }
    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public partial class BoxCollider2D : Behaviour { }

    /// <summary>A legacy Animation component: nothing is drawn, so Play only reports that it started.</summary>
    public partial class Animation : Behaviour
    {
        /// <summary>
        /// Play always returns true here. Unity's returns false when there is no default clip to
        /// play.
        /// </summary>
        public bool Play() { return true; }
    }

    public partial class Camera : Behaviour
    {
        public float orthographicSize = 6.4f;
        /// <summary>
        /// Camera.main here is any Camera found, whereas Unity returns an enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public int pixelWidth { get { return Screen.width; } }
        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public partial class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }

    public partial class Canvas : Behaviour { }

    public static partial class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.UI
{
    public partial class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public partial class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public partial class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public partial class RawImage : Graphic
    {
        public Texture texture;
    }

    public partial class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool IsInteractable()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && !g.interactable) return false;
            }
            return m_Interactable;
        }
    }

    public partial class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public partial class Toggle : Selectable
    {
        public bool isOn;
    }

    public partial class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public float horizontalNormalizedPosition;
    }

    public partial class LayoutElement : MonoBehaviour
    {
        public float preferredHeight = -1;
    }
    public partial class GridLayoutGroup : MonoBehaviour { public Vector2 cellSize, spacing; }
}
