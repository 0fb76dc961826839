// Stand-in for UnityEngine.UI and the rendering, audio and camera components: plain state, nothing drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public partial class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, float> _floats = new System.Collections.Generic.Dictionary<string, float>();
        public Color color = Color.white;
        public void SetFloat(string property, float value) { _floats[property] = value; }
        public float GetFloat(string property) { float v; return _floats.TryGetValue(property, out v) ? v : 0f; }
        public void SetColor(string property, Color value) { color = value; }
    }

    public partial class AudioClip : Object
    {
        public float length = 1f;
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool mute, loop, playOnAwake = true;
        float _endsAt = -1f;

        public bool isPlaying { get { return _endsAt < 0 ? false : loop || Time.time < _endsAt; } }
        public void Play() { if (clip != null) _endsAt = Time.time + clip.length; }
        public void Stop() { _endsAt = -1f; }
        public void Pause() { _endsAt = -1f; }
        public void PlayOneShot(AudioClip shot) { }
        public void PlayOneShot(AudioClip shot, float volumeScale) { }
    }

    public partial class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public partial class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
    public partial class MeshRenderer : Renderer { }
    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public partial class Collider : Component { public bool enabled = true; }
    public partial class BoxCollider : Collider { }
    public partial class Collider2D : Behaviour { }
    public partial class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }

    /// <summary>A legacy Animation component: plays its clip for its length.</summary>
    public partial class Animation : Behaviour
    {
        public float length = 1f;
        float _endsAt = -1f;
        public bool isPlaying { get { return _endsAt >= 0 && Time.time < _endsAt; } }
        public bool Play() { _endsAt = Time.time + length; return true; }
        public bool Play(string animation) { return Play(); }
        public void Stop() { _endsAt = -1f; }
    }

    public partial class Camera : Behaviour
    {
        public float orthographicSize = 6.4f;
        public bool orthographic = true;
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel + c.x, (p.y - Screen.height / 2f) * UnitsPerPixel + c.y, p.z + c.z);
        }
    }

    public partial class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public partial class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
        public Camera worldCamera;
    }

    public static partial class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour { }
    public partial class EventSystem : UIBehaviour { }
}

namespace UnityEngine.UI
{
    public partial class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
        public virtual void SetNativeSize() { }
    }
    public partial class MaskableGraphic : Graphic { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public partial class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize = 14;
        public TextAnchor alignment;
        public bool supportRichText = true;
    }

    public partial class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite, overrideSprite;
        public Type type;
        public float fillAmount = 1f;
        public bool preserveAspect;
    }

    public partial class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public partial class Selectable : EventSystems.UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public Graphic targetGraphic;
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
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public partial class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        [SerializeField] bool m_IsOn;
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public partial class Slider : Selectable
    {
        public float value, minValue, maxValue = 1f;
    }

    public partial class ScrollRect : EventSystems.UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public Vector2 normalizedPosition;
        public float horizontalNormalizedPosition { get { return normalizedPosition.x; } set { normalizedPosition.x = value; onValueChanged.Invoke(normalizedPosition); } }
        public float verticalNormalizedPosition { get { return normalizedPosition.y; } set { normalizedPosition.y = value; onValueChanged.Invoke(normalizedPosition); } }
        public void StopMovement() { velocity = Vector2.zero; }
    }

    public partial class LayoutElement : EventSystems.UIBehaviour
    {
        public float preferredHeight = -1, preferredWidth = -1, minHeight = -1, minWidth = -1;
    }
    public partial class LayoutGroup : EventSystems.UIBehaviour { }
    public partial class HorizontalLayoutGroup : LayoutGroup { }
    public partial class VerticalLayoutGroup : LayoutGroup { }
    public partial class GridLayoutGroup : LayoutGroup { public Vector2 cellSize, spacing; }
    public partial class ContentSizeFitter : EventSystems.UIBehaviour { }
    public partial class Mask : EventSystems.UIBehaviour { }
}
