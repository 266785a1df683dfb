// Part of the stand-in for Unity's UI packages (uGUI, EventSystems, TextMeshPro, Video, IMGUI):
// the widgets keep and report their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        [SerializeField] RenderMode mode;
        [SerializeField] int order;
        [SerializeField] Camera cam;
        public RenderMode renderMode { get { return mode; } set { mode = value; } }
        public int sortingOrder { get { return order; } set { order = value; } }
        public Camera worldCamera { get { return cam; } set { cam = value; } }
        public float scaleFactor { get; set; } = 1;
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
        public enum Type { Simple, Sliced, Tiled, Filled }
        [SerializeField] Sprite spriteValue;
        [SerializeField] float fill = 1;
        public Sprite sprite { get { return spriteValue; } set { spriteValue = value; } }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        public bool preserveAspect { get; set; }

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

    public class Selectable : UIBehaviour
    {
        public void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Slider : Selectable
    {
        [System.Serializable] public class SliderEvent : Events.UnityEvent<float> { }

        [SerializeField] float min;
        [SerializeField] float max = 1;
        [SerializeField] bool whole;
        [SerializeField] float current;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return min; } set { min = value; Set(current, false); } }
        public float maxValue { get { return max; } set { max = value; Set(current, false); } }
        public bool wholeNumbers { get { return whole; } set { whole = value; Set(current, false); } }
        public float value { get { return current; } set { Set(value, true); } }
        public void SetValueWithoutNotify(float input) { Set(input, false); }

        // Held within min..max (rounded with wholeNumbers); a change raises onValueChanged.
        void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, min, max);
            if (whole) v = Mathf.Round(v);
            if (v == current) return;
            current = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        [System.Serializable] public class SubmitEvent : Events.UnityEvent<string> { }
        [System.Serializable] public class OnChangeEvent : Events.UnityEvent<string> { }

        [SerializeField] string textValue = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return textValue; }
            set
            {
                if (textValue == (value ?? "")) return;
                textValue = value ?? "";
                onValueChanged.Invoke(textValue);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
        internal EventSystem currentInputModule;
        public GameObject selectedObject { get { return currentInputModule == null ? null : currentInputModule.currentSelectedGameObject; } }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        [SerializeField] GameObject firstSelected;
        GameObject selected;

        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count == 0 ? null : systems[0];
            }
        }

        public GameObject firstSelectedGameObject { get { return firstSelected; } set { firstSelected = value; } }
        public GameObject currentSelectedGameObject { get { return selected; } }

        // Selecting sends OnDeselect to the old object's handlers and OnSelect to the new one's.
        public void SetSelectedGameObject(GameObject selection)
        {
            if (selection == selected) return;
            var data = new BaseEventData(this);
            if (selected != null) foreach (IDeselectHandler h in selected.GetComponents<IDeselectHandler>()) h.OnDeselect(data);
            selected = selection;
            if (selected != null) foreach (ISelectHandler h in selected.GetComponents<ISelectHandler>()) h.OnSelect(data);
        }

        void OnEnable() { systems.Add(this); }
        void OnDisable() { systems.Remove(this); }
        void Start() { if (selected == null && firstSelected != null) SetSelectedGameObject(firstSelected); }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        [UnityEngine.SerializeField] string textValue = "";
        [UnityEngine.SerializeField] float size = 36;
        public string text { get { return textValue; } set { textValue = value ?? ""; } }
        public float fontSize { get { return size; } set { size = value; } }
        // A width that grows with the text: half the font size a character.
        public float renderedWidth { get { return textValue.Length * size * 0.5f; } }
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
