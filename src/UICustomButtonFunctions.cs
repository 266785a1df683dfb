/*
 * Gives a UI selectable its menu sounds and hover selection. OnEnable fills any unassigned clips
 * and the shared static mixer from Resources. When no AudioSource was assigned, it reuses or adds
 * one and routes it to the first mixer group matching FX. Hovering selects the object through the
 * EventSystem, selection plays the slider clip, and a click or submit while selected plays the
 * select clip.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Audio;

public class UICustomButtonFunctions
    : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, ISelectHandler, ISubmitHandler
{
    EventSystem evSys;
    [Header("Filling these is optional. They will automatically assign the correct values to themselves runtime.")]
    [SerializeField]
    AudioSource source;
    [SerializeField]
    AudioClip sliderClip;
    [SerializeField]
    AudioClip selectClip;
    static AudioMixer mixer;

    void OnEnable()
    {
        evSys = FindObjectOfType<EventSystem>();

        // Requires an Animator on this object; restores the selected look when the object is
        // enabled while it is already the current selection.
        if (evSys.currentSelectedGameObject == gameObject) GetComponent<Animator>().SetTrigger("Selected");

        if (mixer == null) mixer = (AudioMixer)Resources.Load("Audio/AudioMixerTest");
        if (selectClip == null) selectClip = (AudioClip)Resources.Load("Audio/MenuSelect");
        if (sliderClip == null) sliderClip = (AudioClip)Resources.Load("Audio/MenuSlider");

        if (source == null)
        {
            source = gameObject.GetComponent<AudioSource>();
            if (source == null) source = gameObject.AddComponent<AudioSource>();
            source.outputAudioMixerGroup = mixer.FindMatchingGroups("FX")[0];
        }
    }

    void Awake()
    {
        evSys = FindObjectOfType<EventSystem>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover selection fires OnSelect, so mouse and keyboard or gamepad navigation share one
        // highlight and one sound.
        evSys.SetSelectedGameObject(gameObject); //This sets OnSelect to what its name implies where the button gets selected if a mouse is hovering it.
    }

    public void OnPointerDown(PointerEventData pointerEventData)
    {
        if(evSys.currentSelectedGameObject == gameObject)
        {
            source.PlayOneShot(selectClip);
        }
    }

    public void OnSubmit(BaseEventData baseEventData)
    {
        if (evSys.currentSelectedGameObject == gameObject)
        {
            source.PlayOneShot(selectClip);
        }
    }

    public void OnSelect(BaseEventData baseEventData)
    {
        source.PlayOneShot(sliderClip);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        
    }
}
