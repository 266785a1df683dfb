// Part of the stand-in for Unity's UI packages (uGUI, EventSystems, TextMeshPro, Video, IMGUI):
// the widgets keep and report their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        [SerializeField] RenderMode mode;
        [SerializeField] int order;
        [SerializeField] Camera cam;
        public RenderMode renderMode { get { return mode; } set { mode = value; } }
        public int sortingOrder { get { return order; } set { order = value; } }
        public Camera worldCamera { get { return cam; } set { cam = value; } }
        /// <summary>
        /// Fixed at 1 with no setter in this stub; Unity's Canvas lets scaleFactor be set, and a
        /// CanvasScaler changes it.
        /// </summary>
        public float scaleFactor { get; } = 1;
    }

    public class CanvasRenderer : Component
    {
        [SerializeField] Color colorValue = Color.white;
        [SerializeField] float alphaValue = 1;
        public void SetColor(Color c) { colorValue = c; }
        public Color GetColor() { return colorValue; }
        public void SetAlpha(float a) { alphaValue = a; }
        public float GetAlpha() { return alphaValue; }
    }

    public static class GUI
    {
        /// <summary>
        /// Returns the text unchanged and draws nothing, where Unity's draws an editable box and
        /// returns the edited text.
        /// </summary>
        public static string TextArea(Rect position, string text) { return text; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color colorValue = Color.white;
        public virtual Color color { get { return colorValue; } set { colorValue = value; } }
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite spriteValue;
        [SerializeField] float fill = 1;
        public Sprite sprite { get { return spriteValue; } set { spriteValue = value; } }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }

        // The rect takes the sprite's size in pixels.
        public void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (spriteValue != null && rt != null) rt.sizeDelta = new Vector2(spriteValue.rect.width, spriteValue.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture textureValue;
        public Texture texture { get { return textureValue; } set { textureValue = value; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string textValue = "";
        public virtual string text { get { return textValue; } set { textValue = value; } }
    }

    public class Selectable : UIBehaviour { }

    public class Slider : Selectable
    {
        [System.Serializable] public class SliderEvent : Events.UnityEvent<float> { }

        [SerializeField] float min;
        [SerializeField] float max = 1;
        [SerializeField] float current;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return min; } set { min = value; Set(current, false); } }
        public float maxValue { get { return max; } set { max = value; Set(current, false); } }
        public float value { get { return current; } set { Set(value, true); } }

        // Held within min..max; a change raises onValueChanged.
        void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, min, max);
            if (v == current) return;
            current = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        [System.Serializable] public class SubmitEvent : Events.UnityEvent<string> { }

        [SerializeField] string textValue = "";
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text { get { return textValue; } set { textValue = value ?? ""; } }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        GameObject selected;

        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count == 0 ? null : systems[0];
            }
        }

        public GameObject currentSelectedGameObject { get { return selected; } }

        // Selecting sends OnSelect to the new object's handlers.
        public void SetSelectedGameObject(GameObject selection)
        {
            // Only OnSelect is sent here; Unity's EventSystem also sends OnDeselect to the object
            // that loses the selection.
            if (selection == selected) return;
            selected = selection;
            if (selected != null) foreach (ISelectHandler h in selected.GetComponents<ISelectHandler>()) h.OnSelect(new BaseEventData(this));
        }

        void OnEnable() { systems.Add(this); }
        void OnDisable() { systems.Remove(this); }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        [UnityEngine.SerializeField] string textValue = "";
        public string text { get { return textValue; } set { textValue = value ?? ""; } }
        // A width that grows with the text: 18 a character (half a 36 point font size).
        public float renderedWidth { get { return textValue.Length * 18f; } }
        /// <summary>
        /// Does nothing in this stub; TextMeshPro's rebuilds the text mesh at once.
        /// </summary>
        public void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        [SerializeField] RenderTexture texture;
        public RenderTexture targetTexture { get { return texture; } set { texture = value; } }
    }
}

namespace UnityEngine.Rendering
{
    // The scripts import this namespace and use nothing in it.
    internal static class RenderingNamespace { }
}
