using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The build settings: the scenes the game's code names, each built as the editor would hold it.
/// </summary>
public static class Levels
{
    public static void Register()
    {
        EngineHost.AddScene("Menu", Menu);
        EngineHost.AddScene("LoadingScene", LoadingScene);
        EngineHost.AddScene("Level1", Level1);
    }

    static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    // A menu screen with its content and the entry first selected in it.
    static UIScreen NewScreen(Transform parent, string name, UIScreen parentMenu)
    {
        UIScreen screen = Child(parent, name).AddComponent<UIScreen>();
        screen.content = Child(screen.transform, name + "Content");
        screen.firstSelected = Child(screen.content.transform, "First").AddComponent<Image>().gameObject;
        screen.parentMenu = parentMenu;
        return screen;
    }

    // Camera, EventSystem, the start menu with its screens and Start button, the GameManager.
    public static void Menu()
    {
        GameObject cam = new GameObject("Menu Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.SetActive(false);
        UIStartMenu menu = canvas.AddComponent<UIStartMenu>();
        menu.titleScreen = Child(canvas.transform, "Title");
        menu.settingsScreen = Child(canvas.transform, "Settings");
        menu.quitScreen = Child(canvas.transform, "QuitConfirm");
        menu.achievScreen = Child(canvas.transform, "Achievements");
        foreach (GameObject screen in new[] { menu.settingsScreen, menu.quitScreen, menu.achievScreen }) screen.SetActive(false);
        Child(menu.titleScreen.transform, "StartButton").AddComponent<UIFunctions>();
        canvas.SetActive(true);
        Object.Instantiate(Resources.Load<GameObject>("GameManager"));
    }

    // SceneLoader with its load bar and icon.
    public static void LoadingScene()
    {
        GameObject go = new GameObject("SceneLoader");
        go.SetActive(false);
        SceneLoader loader = go.AddComponent<SceneLoader>();
        PlayerScene.Set(loader, "loadBar", Child(go.transform, "LoadBar").AddComponent<Image>());
        PlayerScene.Set(loader, "littleLoadIcon", Child(go.transform, "LoadIcon").AddComponent<Animator>());
        go.SetActive(true);
    }

    // A small level: ground, a wall at each end, the player's set, the pause menu, a bench, a
    // collectable, an enemy.
    public static void Level1()
    {
        PlayerScene.Build(-10, true);
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject pause = new GameObject("PauseMenu");
        pause.SetActive(false);
        UIPauseMenu menu = pause.AddComponent<UIPauseMenu>();
        PlayerScene.Set(menu, "pauseScreen", NewScreen(pause.transform, "Pause", NewScreen(pause.transform, "Game", null)));
        PlayerScene.Set(menu, "background", Child(pause.transform, "Backdrop").AddComponent<Image>().GetComponent<CanvasRenderer>());
        pause.SetActive(true);
        PlayerScene.Block("WallLeft", new Vector2(-30, 5), new Vector2(1, 10));
        PlayerScene.Block("WallRight", new Vector2(30, 5), new Vector2(1, 10));

        GameObject bench = new GameObject("Bench");
        bench.SetActive(false);
        bench.transform.position = new Vector3(-4, 0, 0);
        Bench b = bench.AddComponent<Bench>();
        b.sitSpot = new Vector2(0, 1);
        PlayerScene.Set(b, "playerLayer", PlayerScene.Mask("Player"));
        PlayerScene.Set(b, "touchingPlayerEffect", Child(bench.transform, "Glow").AddComponent<ParticleSystem>());
        PlayerScene.Set(b, "SitText", Child(bench.transform, "SitText").AddComponent<Text>());
        bench.SetActive(true);

        GameObject item = new GameObject("Shell");
        item.SetActive(false);
        item.transform.position = new Vector3(4, 1, 0);
        Collectable c = item.AddComponent<Collectable>();
        c.itemName = "shell";
        PlayerScene.Set(c, "playerLayer", PlayerScene.Mask("Player"));
        c.touchingPlayerEffect = Child(item.transform, "Glow").AddComponent<ParticleSystem>();
        c.interactText = Child(item.transform, "Prompt").AddComponent<TextMeshProUGUI>();
        item.SetActive(true);

        BoxCollider2D crab = PlayerScene.Block("Crab", new Vector2(12, 0.5f), new Vector2(1, 1), "Enemy", true);
        crab.gameObject.AddComponent<SpriteRenderer>();
        crab.gameObject.AddComponent<Enemy>().destroyOnDeath = true;
    }
}
