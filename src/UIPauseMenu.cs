/*
 * Opens and closes the pause screen on the player's pause input and freezes game time while it is
 * open. Closing hands control back to the parent screen at once, but time resumes only after the
 * pause screen has fully faded out. A background fades in and out alongside it on unscaled time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIPauseMenu : MonoBehaviour
{
    public bool paused;
    /// <summary>
    /// Flips the moment pause opens or closes, while paused stays true until the fade-out ends.
    /// </summary>
    private bool reallyPaused;

    [SerializeField]
    private UIScreen pauseScreen;

    [SerializeField]
    private UIScreen settingsScreen;

    [SerializeField]
    private CanvasRenderer background;

    private void Start()
    {
        Unpause();
    }

    private void Update()
    {
        if (reallyPaused)
        {
            Time.timeScale = 0f;
        }
        else
        {
            // Time is restored only when the pause screen's visibility reaches 0, so the world
            // stays frozen during the fade-out.
            if (pauseScreen.contentVisibility == 0f && paused)
            {
                paused = false;
                Time.timeScale = 1f;
            }
        }


        if (PlayerControllerPrototype.protoPlayer.input.pause)
        {
            if (reallyPaused)
            {

                // A second press closes the menu only from the top pause screen, not while a child
                // screen such as settings is open.
                if (pauseScreen.screenActive)
                {
                    Unpause();
                }
            }
            else
            {
                paused = true;
                reallyPaused = true;
                pauseScreen.UIParentActivateThis();
            }
        }
        background.gameObject.SetActive(true);
        if (reallyPaused)
        {
            // Changes by 1.5 alpha per unscaled second, so a full fade takes about two thirds of a
            // second even with time stopped.
            background.SetAlpha(Mathf.Clamp01(background.GetAlpha() + Time.unscaledDeltaTime * 1.5f));
        }
        else
        {
            background.SetAlpha(Mathf.Clamp01(background.GetAlpha() - Time.unscaledDeltaTime * 1.5f));
        }
    }

    public void Unpause()
    {
        pauseScreen.UIReturnToParent();
        reallyPaused = false;
    }

    public void ReturnToMenu()
    {
        // Copies currency and two ability flags into the game data and saves before the menu scene
        // loads.
        GameManager.instance.data.currency = PlayerControllerPrototype.protoPlayer.currencyAmount;
        GameManager.instance.data.hasWallJump = PlayerControllerPrototype.protoPlayer.hasWallJump;
        GameManager.instance.data.hasDash = PlayerControllerPrototype.protoPlayer.hasDash;
        GameManager.instance.SaveGame();
        SceneLoader.LoadSceneWithStandardDelay("Menu");
        print("return to menu");
        PlayerControllerPrototype.protoPlayer.DestroySetInstances();
    }
}
