using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Only one screen is meant to be visible at a time, and currentMenu records which one that is.
/// </summary>
public class UIStartMenu : MonoBehaviour
{
    //The way this works is pretty straightforward: All menu objects of the same menu will be enabled / disabled together.
    public enum StartMenus
    {
        title, //The main menu
        settings,
        quitConfirm,
        achievs
    }
    public StartMenus currentMenu;

    //These are all the main menus with important buttons all in same place
    [SerializeField]
    public GameObject titleScreen;
    [SerializeField]
    public GameObject settingsScreen;
    [SerializeField]
    public GameObject quitScreen;
    [SerializeField]
    public GameObject achievScreen;

    void Start()
    {
        //A bunch of things use singleton classes.
        //If we return to the start menu (and if we're not the ones calling the singletons themselves), make sure we REALLY destroy them, because otherwise the create-singleton code just creates an entire another set.
        if (FindObjectOfType<PlayerControllerPrototype>() != null)
        {
            Destroy(FindObjectOfType<PlayerControllerPrototype>().gameObject);
        }
        if (FindObjectOfType<UIManagerPrototype>() != null)
        {
            Destroy(FindObjectOfType<UIManagerPrototype>().gameObject);
        }
        if (FindObjectOfType<CameraController>() != null)
        {
            Destroy(FindObjectOfType<CameraController>().gameObject);
        }
        // Resets the time scale in case gameplay was left paused or slowed. At a scale of 0,
        // anything driven by scaled time would stay frozen on this menu.
        Time.timeScale = 1.0f;

        // Closing and then reopening the same screen only makes sure the screen chosen for
        // currentMenu is active. The other screens keep whatever active state the scene saved them
        // with.
        CloseCurrentMenu();
        OpenCurrentMenu();
    }

    void Update()
    {
    }

    /// <summary>
    /// Hides only the screen for currentMenu. The other screens are left as they are.
    /// </summary>
    public void CloseCurrentMenu()
    {
        if (currentMenu == StartMenus.title)
        {
            titleScreen.SetActive(false);
        }
        if (currentMenu == StartMenus.settings)
        {
            settingsScreen.SetActive(false);
        }
        if (currentMenu == StartMenus.quitConfirm)
        {
            quitScreen.SetActive(false);
        }
        if (currentMenu == StartMenus.achievs)
        {
            achievScreen.SetActive(false);
        }
    }

    public void OpenCurrentMenu()
    {
        if (currentMenu == StartMenus.title)
        {
            titleScreen.SetActive(true);
        }
        if (currentMenu == StartMenus.settings)
        {
            settingsScreen.SetActive(true);
        }
        if (currentMenu == StartMenus.quitConfirm)
        {
            quitScreen.SetActive(true);
        }
        if (currentMenu == StartMenus.achievs)
        {
            achievScreen.SetActive(true);
        }
    }

    public void OpenTitleMenu()
    {
        // This must run before currentMenu changes. Otherwise the old screen is never found again
        // and stays visible under the new one.
        CloseCurrentMenu();
        currentMenu = StartMenus.title;
        titleScreen.SetActive(true);
    }

    public void OpenSettingsMenu()
    {
        CloseCurrentMenu();
        currentMenu = StartMenus.settings;
        settingsScreen.SetActive(true);
    }

    public void OpenQuitMenu()
    {
        CloseCurrentMenu();
        currentMenu = StartMenus.quitConfirm;
        quitScreen.SetActive(true);
    }

    public void OpenAchievMenu()
    {
        CloseCurrentMenu();
        currentMenu = StartMenus.achievs;
        achievScreen.SetActive(true);
    }
}
