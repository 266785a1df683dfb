/*
 * Runs one menu screen in a tree of screens linked through parentMenu, fading its content on
 * unscaled time so menus work while the game is paused. Opening a screen marks its parent
 * inactive, and returning does the reverse. A switch therefore plays as the old screen fading out
 * while the new one stays hidden, followed by the new one fading in.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIScreen : MonoBehaviour
{
    public bool screenActive;

    [SerializeField]
    public GameObject content;

    [SerializeField]
    public GameObject firstSelected;

    [SerializeField]
    public UIScreen parentMenu;

    private EventSystem evSys;

    private CanvasRenderer[] contentRends;

    /// <summary>
    /// Runs from 0 to 1; both the content's alpha and whether the content object is active follow
    /// it.
    /// </summary>
    public float contentVisibility;
    public float fadeMultiplier = 1f;

    void Start()
    {
        if (firstSelected == null)
        {
            Debug.LogError(name + " has no first selected. Defaulting it to " + content.transform.GetChild(0).name);
            firstSelected = content.transform.GetChild(0).gameObject;
        }
        evSys = GameObject.FindObjectOfType<EventSystem>();
        // The added component selects firstSelected each time the content is enabled.
        UIScreenContent screenContent = content.AddComponent<UIScreenContent>();
        screenContent.evSys = evSys;
        screenContent.firstSelected = firstSelected;
        // Includes inactive children, since the content may start hidden.
        contentRends = content.GetComponentsInChildren<CanvasRenderer>(true);
        contentVisibility = 0f;
        SetContentColor();
    }

    void Update()
    {
        if(!screenActive)
        {
            contentVisibility -= Time.unscaledDeltaTime * fadeMultiplier;
        }
        else
        {
            contentVisibility += Time.unscaledDeltaTime * fadeMultiplier;
        }
        contentVisibility = Mathf.Clamp(contentVisibility, 0f, 1f);

        SetContentColor();

        if(screenActive)
        {
            // Content turns on only past the halfway point, where alpha starts rising above 0, and
            // turns off once alpha is back at 0.
            if(contentVisibility >= 0.5f)
            {
                content.SetActive(true);
            }
        }
        else
        {
            if(contentVisibility <= 0.5f)
            {
                content.SetActive(false);
            }
        }
    }

    void SetContentColor()
    {
        for(int i = 0; i < contentRends.Length; i++)
        {
            Color wowieZowie = contentRends[i].GetColor();
            // Visibility from 0 to 0.5 keeps alpha at 0, and from 0.5 to 1 maps to alpha 0 to 1,
            // so 0.75 gives 0.5. With fadeMultiplier 1, each half takes half a second.
            wowieZowie.a = Mathf.Clamp((contentVisibility - 0.5f) * 2f, 0f, 1f);
            contentRends[i].SetColor(wowieZowie);
        }
    }

    public void UIParentActivateThis()
    {
        screenActive = true;
        if (parentMenu == null)
        {
            Debug.LogWarning("Parent Menu is Null. This opening should not have occured. Probably.");
            return;
        }
        parentMenu.screenActive = false;
    }

    public void UIReturnToParent()
    {
        screenActive = false;
        if (parentMenu == null)
        {
            Debug.LogError("Parent Menu is Null. Cannot return. Deactivating self anyways.");
            return;
        }
        parentMenu.screenActive = true;
    }
}
