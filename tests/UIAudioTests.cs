/*
 * Drives the HUD, pause, settings, start and inventory menus, menu buttons, ambience and scene
 * audio, small audio helpers, the player's animator and some debug tools through a headless engine
 * host, one scenario per test. Each test builds a scene with Load, fills serialized references
 * with Wire or with Set (which returns its target, so calls chain), steps time with
 * EngineHost.Frames, presses keys with Hold, and reads private state back through Get. Sounds are
 * checked through EngineHost.PlayedSounds, whose entries pair the playing source (Key) with the
 * clip (Value), in play order.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DebugStuff;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using Object = UnityEngine.Object;

public class UIAudioTests : PlayerTest
{
    // Builds the scene through the build settings, then steps the frame that starts it.
    static void Load(string name, Action build)
    {
        // The name is registered before LoadScene asks for it, and the build delegate is where
        // each test captures references to the objects it creates.
        EngineHost.AddScene(name, build);
        SceneManager.LoadScene(name);
        EngineHost.Frames(2);
    }

    /// <summary>
    /// Makes an empty object at the origin and parents it through transform.parent; a null parent
    /// leaves it at the scene root.
    /// </summary>
    static GameObject Child(string name, Transform parent)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        return g;
    }

    /// <summary>
    /// Each call makes a new GameObject named after the argument and returns only the component, so
    /// tests reach the object through .gameObject.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component { return Child(name, parent).AddComponent<T>(); }

    /// <summary>
    /// Reaches public and private, instance and static members, so Get and Wire can read and fill
    /// private serialized fields.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Looks the field up on the runtime type of target; a private field declared on a base class
    /// is not found this way, a missing field gives a null FieldInfo and so a
    /// NullReferenceException, and a wrong T fails the cast.
    /// </summary>
    static T Get<T>(object target, string field) { return (T)target.GetType().GetField(field, Any).GetValue(target); }

    /// <summary>
    /// Silent mono clip at 8000 samples per second, so its length in seconds equals the argument:
    /// Clip("cave", 4) holds 32000 samples and lasts 4 s. The name is what the PlayedSounds checks
    /// compare.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 1) { return AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false); }

    // The inspector's wiring: each empty serialized reference to a built-in component or object
    // gets a new one, each clip field a clip and each clip array two.
    static T Wire<T>(T c) where T : Component
    {
        // Only instance fields of the static type T are walked, so a base-typed reference gets
        // only that type's fields wired.
        foreach (FieldInfo f in typeof(T).GetFields(Any & ~BindingFlags.Static))
        {
            Type t = f.FieldType;
            // A field is skipped unless the inspector would show it (public, or private with
            // SerializeField, and not HideInInspector) and it is still empty; an array counts as
            // empty only at length zero, so arrays the scene already filled are kept.
            if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetCustomAttribute<HideInInspector>() != null || (f.GetValue(c) is Array a ? a.Length > 0 : f.GetValue(c) != null)) continue;
            if (t == typeof(GameObject)) f.SetValue(c, Child(f.Name, c.transform));
            // Only component types from the engine's own assembly are created, each on a child
            // named after the field; fields typed as the game's own scripts stay null and must be
            // set by the test.
            if (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Component).Assembly) f.SetValue(c, Child(f.Name, c.transform).AddComponent(t));
            if (t == typeof(AudioClip)) f.SetValue(c, Clip(f.Name));
            // Array clips are named field name plus 0 and 1, which is why J41 trims those digits
            // before comparing sound names.
            if (t == typeof(AudioClip[])) f.SetValue(c, new[] { Clip(f.Name + 0), Clip(f.Name + 1) });
        }
        return c;
    }

    // Holds a key for the frames given or until done(), then lets it go.
    static void Hold(string key, int frames, Func<bool> done = null)
    {
        // The key is addressed by its input-system control path.
        EngineHost.Hold("<Keyboard>/" + key);
        // done is checked before each frame; a null done compares unequal to true, so the loop
        // then runs the full count, and Hold("escape", 1) is exactly one frame of pressing.
        for (int i = 0; i < frames && done?.Invoke() != true; i++) EngineHost.Frame();
        EngineHost.Release("<Keyboard>/" + key);
    }

    /// <summary>
    /// Sets health 7, charge 3 and currency 5 on the player and checks the HUD follows: the bar
    /// value, the first three of ten charge animators on, and the currency shown first as old
    /// amount plus pending difference, then merged. It then checks item notes, the essential-item
    /// panel, the heal started by GiveCharge and the hurt trigger.
    /// </summary>
    [Fact]
    public void J32_HudShowsPlayerStateNotesAndFiresTriggers()
    {
        PlayerControllerPrototype p = null;
        Load("Level", () => p = PlayerScene.Build(0, true));
        // Wire gives the HUD singleton the sources, animators, particles and texts the built level
        // lacks; the collect source gets a clip so playing it is recorded.
        UIManagerPrototype hud = Wire(UIManagerPrototype.UIManInstance);
        hud.collectSoundSource.clip = Clip("collect");
        p.health = 7;
        p.charge = 3;
        p.currencyAmount = 5;
        // After 140 frames the difference is still shown as "0 + 5"; the next 20 frames fold it
        // into the count and hide the pending text.
        EngineHost.Frames(140);
        Slider bar = Get<Slider>(hud, "healthBar");
        Assert.Equal(7f, bar.value);
        for (int i = 0; i < 10; i++) Assert.Equal(i < 3, Get<Transform>(hud, "chargeHolder").GetChild(i).GetComponent<Animator>().GetBool("Charge"));
        Text count = Get<Text>(hud, "currencyText"), pending = Get<Text>(hud, "currencyDifText");
        Assert.Equal("0 + 5", count.text + pending.text);
        EngineHost.Frames(20);
        Assert.Equal("5", count.text);
        Assert.False(pending.gameObject.activeSelf);

        // The note text and the collect sound come from the name alone; the note is expected
        // hidden 152 frames later.
        hud.CollectItem("Shell", null);
        Assert.Equal("Collected Shell", hud.itemCollectText.text);
        Assert.Equal(hud.collectSoundSource, EngineHost.PlayedSounds.Last().Key);
        EngineHost.Frames(152);
        Assert.False(hud.itemCollectNote.activeSelf);
        Sprite claw = Resources.Load<Sprite>("items/Placeholder");
        // Collecting the wall jump names the item, shows the sprite just set and grants the
        // ability to the player.
        Set(hud, "walljumpSprite", claw).CollectEssentialItem(EssentialItem.EssentialItems.WallJump);
        Assert.True(hud.essentialItemName.text == "Crab Claw" && p.hasWallJump && hud.essentialItemSprite.sprite == claw);

        // The shot particle is stopped first so its later isPlaying shows the heal sequence
        // started it.
        hud.chargeParticleShoot.Stop();
        // With charge at 9, GiveCharge is expected to start a heal: wheel spin, charge particle
        // and heal sound at once, then 55 frames later the heal animation, the shot particle and
        // health going 7 to 8.
        p.charge = 9;
        p.GiveCharge();
        Assert.True(hud.wheelAnim.GetBool("SpinWheel") && hud.chargeParticle.isPlaying);
        Assert.Equal(Get<AudioClip>(hud, "healSound"), EngineHost.PlayedSounds.Last().Value);
        EngineHost.Frames(55);
        Assert.True(hud.healthAnim.GetBool("heal") && hud.chargeParticleShoot.isPlaying && !hud.chargeParticle.isPlaying);
        Assert.Equal(8f, bar.value);
        p.TakeDamage(true, 1);
        Assert.True(hud.healthAnim.GetBool("hurt"));

        // Without a player, as after a scene change, the HUD waits for one.
        Object.Destroy(p.gameObject);
        // Sixty frames with the player destroyed must run without an exception; nothing is
        // asserted after this.
        EngineHost.Frames(60);
    }

    /// <summary>
    /// A pause screen whose parent is a Game screen, a settings screen whose parent is pause, and a
    /// backdrop whose alpha shows the fade. Escape inside settings keeps the game paused; after
    /// returning to pause, escape unpauses only once the fade is done (time scale still 0 ten
    /// frames later, 1 after sixty).
    /// </summary>
    [Fact]
    public void J33_PauseFadesSelectsReturnsToParentsAndHeadsToMenu()
    {
        UIPauseMenu menu = null;
        UIScreen pause = null, settings = null;
        CanvasRenderer backdrop = null;
        UISelectionTracker tracker = null;
        UIScreen NewScreen(string name, UIScreen parent)
        {
            UIScreen s = Add<UIScreen>(name);
            // The content object is what the screen shows and hides; firstSelected is an Image
            // under it so the event system can select it.
            s.content = new GameObject(name + "Content");
            s.firstSelected = Add<Image>("First", s.content.transform).gameObject;
            s.parentMenu = parent;
            return s;
        }
        // ReturnToMenu goes through a loading scene, so both it and Menu are registered; the
        // loader is wired so its own references exist.
        EngineHost.AddScene("LoadingScene", () => Wire(Add<SceneLoader>("Loader")));
        EngineHost.AddScene("Menu", () => { });
        Load("Level", () =>
        {
            Add<EventSystem>("EventSystem");
            menu = Add<UIPauseMenu>("PauseMenu");
            Set(menu, "pauseScreen", pause = NewScreen("Pause", NewScreen("Game", null)));
            Set(menu, "settingsScreen", settings = NewScreen("Settings", pause));
            Set(menu, "background", backdrop = Add<Image>("Backdrop").GetComponent<CanvasRenderer>());
            // A distinct position lets the test see the selection tracker move onto the selected
            // object.
            pause.firstSelected.transform.position = new Vector3(3, 4, 0);
            tracker = Add<UISelectionTracker>("Selection");
            PlayerScene.Build(0, true);
        });
        EngineHost.Frames(40);
        Hold("escape", 1);
        EngineHost.Frames(30);
        Assert.True(Time.timeScale == 0 && pause.content.activeSelf && backdrop.GetAlpha() > 0.5f);
        Assert.Same(pause.firstSelected, EventSystem.current.currentSelectedGameObject);
        // Vector3 == compares within a small tolerance, which Assert.Equal would not.
        Assert.True(new Vector3(3, 4, 0) == tracker.transform.position);

        // Opening settings from code and then pressing escape must keep the pause and show
        // settings in place of the pause screen.
        settings.UIParentActivateThis();
        Hold("escape", 1);
        EngineHost.Frames(60);
        Assert.True(menu.paused && settings.content.activeSelf && !pause.content.activeSelf);
        settings.UIReturnToParent();
        EngineHost.Frames(60);
        Hold("escape", 1);
        EngineHost.Frames(10);
        Assert.Equal(0f, Time.timeScale);
        EngineHost.Frames(50);
        Assert.True(Time.timeScale == 1 && !menu.paused);

        // The currency is set just before leaving so the save written by ReturnToMenu can be
        // checked for it; 105 frames cover the fade and both scene loads.
        PlayerControllerPrototype.protoPlayer.currencyAmount = 7;
        menu.ReturnToMenu();
        EngineHost.Frames(105);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // The saved JSON must hold the currency key with value 7, written with no spaces.
        Assert.Contains("\"currency\":7", File.ReadAllText(Path.Combine(saveFolder, "save.json")));
        // Unity's == null is true for destroyed objects, so this checks both singletons were
        // destroyed or cleared on the way to the menu.
        Assert.True(PlayerControllerPrototype.protoPlayer == null && UIManagerPrototype.UIManInstance == null);
    }

    [Fact]
    public void J34_SettingsCycleResolutionsApplyScreenAndVolumes()
    {
        UISettingsMenu m = null;
        // The mixer exposes MasterV, FXV and BMV, which Volumes reads below.
        AudioMixer mixer = Resources.Load<AudioMixer>("Audio/AudioMixerTest");
        Load("Menu", () =>
        {
            m = Add<UISettingsMenu>("Settings");
            Set(m, "mixer", mixer);
            // The three volume sliders span -80 to 0, so 0 is their top.
            foreach (string f in new[] { "MasterVSlider", "FXVSlider", "BMVSlider" })
            {
                Slider s = Add<Slider>(f);
                s.minValue = -80;
                s.maxValue = 0;
                Set(m, f, s);
            }
            Wire(m);
        });
        TextMeshProUGUI res = Get<TextMeshProUGUI>(m, "resText");
        Assert.Equal("1280 x 720", res.text);
        // The resolution list wraps: decreasing from 1280 x 720 gives 2560 x 1440, and two
        // increases from there give 1366 x 768. The label changes at once, but Screen only changes
        // in ApplyChanges.
        m.DecreaseRes();
        Assert.Equal("2560 x 1440", res.text);
        m.IncreaseRes();
        m.IncreaseRes();
        m.ApplyChanges();
        Assert.Equal("1366 x 768", res.text);
        Assert.True(Screen.width == 1366 && !Screen.fullScreen);
        // ToggleFullScreen changes only the label; the screen follows on the next ApplyChanges.
        m.ToggleFullScreen();
        Assert.Equal("True", Get<TextMeshProUGUI>(m, "fullscreenText").text);
        Assert.False(Screen.fullScreen);
        m.ApplyChanges();
        Assert.True(Screen.fullScreen);

        // Each call moves its slider by one: master 0 to -1 to -2, FX stays at its top of 0,
        // background music 0 to -1; the mixer is read after one frame.
        m.DecreaseMasterV();
        m.DecreaseMasterV();
        m.IncreaseFXV();
        m.DecreaseBMV();
        EngineHost.Frame();
        float[] Volumes() => new[] { "MasterV", "FXV", "BMV" }.Select(n => { mixer.GetFloat(n, out float v); return v; }).ToArray();
        Assert.Equal(new[] { -2f, 0, -1 }, Volumes());
        // Defaults put every volume back to 0 and apply 2560 x 1440 windowed to the screen at
        // once.
        m.ResetToDefaults();
        Assert.Equal(new[] { 0f, 0, 0 }, Volumes());
        Assert.Equal("2560 x 1440", res.text);
        Assert.True(Screen.width == 2560 && !Screen.fullScreen);
    }

    [Fact]
    public void J35_StartMenuClearsLeftoversAndOpensOneScreenAtATime()
    {
        UIStartMenu menu = null;
        // A level is loaded first so a player, HUD and camera exist and time is frozen; loading
        // the menu must remove them and restore time scale 1.
        Load("Level", () => PlayerScene.Build(0, true));
        Time.timeScale = 0;
        Load("Menu", () =>
        {
            menu = Wire(Add<UIStartMenu>("StartMenu"));
            // Screens other than the title start hidden, so each open is seen switching exactly
            // one screen on and the previous one off.
            foreach (GameObject s in new[] { menu.settingsScreen, menu.quitScreen, menu.achievScreen }) s.SetActive(false);
        });
        EngineHost.Frame();
        Assert.DoesNotContain(Object.FindObjectsOfType<MonoBehaviour>(), b => b is PlayerControllerPrototype || b is UIManagerPrototype || b is CameraController);
        Assert.True(Time.timeScale == 1 && menu.titleScreen.activeSelf);
        menu.OpenSettingsMenu();
        Assert.True(!menu.titleScreen.activeSelf && menu.settingsScreen.activeSelf);
        menu.OpenQuitMenu();
        Assert.True(!menu.settingsScreen.activeSelf && menu.quitScreen.activeSelf);
        // The host records the quit request in QuitCalled.
        menu.gameObject.AddComponent<UIFunctions>().QuitGame();
        Assert.True(EngineHost.QuitCalled);
    }

    /// <summary>
    /// Two collected items, both using the Placeholder image, are added to the GameManager's data
    /// and laid out in a 300 x 150 canvas.
    /// </summary>
    [Fact]
    public void J36_InventoryLaysOutItemsAndShowsTheSelectedOne()
    {
        ItemMenu menu = null;
        Load("Level", () =>
        {
            Object.Instantiate(Resources.Load<GameObject>("GameManager"));
            Add<EventSystem>("EventSystem");
            menu = Wire(Add<ItemMenu>("Inventory"));
            menu.canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 150);
        });
        GameManager.instance.data.itemsCollected.AddRange(new[] { "key_scene_2", "shell_scene_3" });
        GameManager.instance.data.itemsCollectedImages.AddRange(new[] { "Placeholder", "Placeholder" });
        menu.UpdateInventory();
        EngineHost.Frame();
        // The item grid is the last child the menu created under itself.
        Transform items = menu.transform.GetChild(menu.transform.childCount - 1);
        // Cells of 100 x 50: the 64 x 64 sprite is fitted to 50 x 50.
        Assert.Equal(new Vector2(50, 50), ((RectTransform)items.GetChild(0)).sizeDelta);
        Assert.True(new Vector3(-100, 50, 0) == items.GetChild(0).position);
        Assert.True(new Vector3(0, 50, 0) == items.GetChild(1).position);
        // Selecting the second cell must show its name, "shell_scene_3" appearing as "shell", and
        // its image.
        EventSystem.current.SetSelectedGameObject(items.GetChild(1).gameObject);
        EngineHost.Frame();
        Assert.Equal("shell", Get<Text>(menu, "selectionName").text);
        Assert.Equal(Resources.Load<Sprite>("items/Placeholder"), Get<Image>(menu, "selectionImage").sprite);
    }

    [Fact]
    public void J37_MenuButtonsSoundOnSelectAndPressThroughTheFXGroup()
    {
        EventSystem es = null;
        UICustomButtonFunctions play = null, quit = null;
        Load("Menu", () =>
        {
            es = Add<EventSystem>("EventSystem");
            play = Add<Animator>("Play").gameObject.AddComponent<UICustomButtonFunctions>();
            quit = Add<Animator>("Quit").gameObject.AddComponent<UICustomButtonFunctions>();
        });
        // Each button is expected to get an AudioSource routed to the FX mixer group.
        Assert.Equal("FX", quit.GetComponent<AudioSource>().outputAudioMixerGroup.name);
        // Five calls yield four recorded sounds, slider sounds for selection and hover and select
        // sounds for presses, in the listed order.
        es.SetSelectedGameObject(play.gameObject);
        quit.OnPointerEnter(new PointerEventData(es));
        play.OnSubmit(new BaseEventData(es));
        quit.OnSubmit(new BaseEventData(es));
        quit.OnPointerDown(new PointerEventData(es));
        Assert.Equal(new[] { "Play MenuSlider", "Quit MenuSlider", "Quit MenuSelect", "Quit MenuSelect" }, EngineHost.PlayedSounds.Select(s => s.Key.name + " " + s.Value.name));
        // Deactivating and reactivating the button must keep its Selected animator flag.
        quit.gameObject.SetActive(false);
        quit.gameObject.SetActive(true);
        Assert.True(quit.GetComponent<Animator>().GetBool("Selected"));
    }

    [Fact]
    public void J38_AmbienceFadesLayersSwapsClipsAndKeepsBassInStep()
    {
        AmbiencePlayer amb = null;
        AmbienceExtension coast = null, cave = null;
        Load("Level", () =>
        {
            // Wire fills the player's sources and clip fields; the clip names expected below are
            // the names Wire gave those fields.
            amb = Wire(Add<AmbiencePlayer>("Ambience"));
            // With autoClipChangeHide on, a change of ambience fades the main layer before
            // swapping its clip: 10 frames in the old clip still plays at a volume between 0.5 and
            // 0.7, and 20 frames later the cave clip is in and the bass, not requested by the
            // cave, is cleared at volume 0.
            Set(amb, "autoClipChangeHide", true);
            coast = Add<AmbienceExtension>("Coast");
            coast.playMain = coast.playBass = true;
            cave = Add<AmbienceExtension>("Cave");
            cave.ambienceType = AmbiencePlayer.AmbienceTypes.CustomOverride;
            cave.playMain = true;
            cave.mainLayer = Clip("cave", 4);
        });
        amb.SetAmbience(coast);
        EngineHost.Frames(5);
        Assert.Equal("MainPerfectCut2 BassPerfectCut2", amb.MainPlayer.clip.name + " " + amb.BassPlayer.clip.name);
        Assert.Contains(EngineHost.PlayedSounds, s => s.Key == amb.MainPlayer && s.Value == amb.MainPlayer.clip);
        // Setting the bass two seconds off lets the test see it brought back in step with the main
        // layer, within 0.001 s, after 55 frames, by which time the fade-in has reached full
        // volume.
        amb.BassPlayer.time = 2;
        EngineHost.Frames(55);
        Assert.Equal(1f, amb.MainPlayer.volume);
        Assert.Equal(amb.MainPlayer.time, amb.BassPlayer.time, 3);

        amb.SetAmbience(cave);
        EngineHost.Frames(10);
        Assert.Equal("MainPerfectCut2", amb.MainPlayer.clip.name);
        Assert.InRange(amb.MainPlayer.volume, 0.5f, 0.7f);
        EngineHost.Frames(20);
        Assert.Same(cave.mainLayer, amb.MainPlayer.clip);
        Assert.True(amb.BassPlayer.clip == null && amb.BassPlayer.volume == 0);
    }

    [Fact]
    public void J39_SceneAudioFadesWithSceneEventsAndTheExtraLayerWithThePlayer()
    {
        AmbiencePlayer music = null;
        AudioSource waves = null, drums = null;
        AmbientMusicExtraLayer layer = null;
        Load("Level", () =>
        {
            PlayerScene.Build();
            music = Wire(Add<AmbiencePlayer>("Ambience"));
            music.MainPlayer.loop = true;
            waves = Add<AmbientAudioSource>("Waves").gameObject.AddComponent<AudioSource>();
            // A trigger block at (8, 2) of size 6 x 4 carries the extra drum layer, synced to the
            // looping music.
            layer = PlayerScene.Block("Drums", new Vector2(8, 2), new Vector2(6, 4), "Default", true).gameObject.AddComponent<AmbientMusicExtraLayer>();
            drums = layer.gameObject.AddComponent<AudioSource>();
            drums.clip = Clip("drums");
            drums.loop = true;
            Set(layer, "syncWithBackgroundMusic", true);
            layer.useTriggerCollider = true;
        });
        music.SetAmbience(Add<AmbienceExtension>("Coast"));
        EngineHost.Frames(110);
        Assert.Equal(1f, waves.volume);
        // The exit-scene event is expected to fade scene sources: full volume after 110 frames,
        // about half 50 frames after the event.
        PlayerControllerPrototype.ExitScene.Invoke();
        EngineHost.Frames(50);
        Assert.InRange(waves.volume, 0.4f, 0.6f);

        // The player walks into the layer's trigger and back out of it.
        Hold("d", 100, () => layer.isPlaying);
        EngineHost.Frames(25);
        Assert.Equal(0.5f, drums.volume, 3);
        // The drum clip lasts one second while the music loops, so a synced layer sits at the
        // music time modulo 1.
        Assert.Equal(music.MainPlayer.time % 1, drums.time, 3);
        // Walking back left until the layer stops, then 40 frames of fade, takes the drums to 0.
        Hold("a", 100, () => !layer.isPlaying);
        EngineHost.Frames(40);
        Assert.Equal(0f, drums.volume, 3);
    }

    [Fact]
    public void J40_AudioHelpersSetTimeScalePlayAndReport()
    {
        AudioSource loop = null;
        AudioResponseTest response = null;
        AudioSourceChecker checker = null;
        RandomAudioClip random = null;
        PlaySoundOnTriggerEnter splash = null;
        DoorSoundFX door = null;
        Load("Level", () =>
        {
            // playOnAwake is off so only the components under test start these sources.
            AudioSource Source(string name, AudioClip clip) { AudioSource s = Add<AudioSource>(name); s.playOnAwake = false; s.clip = clip; return s; }
            PlayerScene.Build();
            Set(Add<AudioLoopRandomzier>("Loop"), "source", loop = Source("Loop", Clip("loop", 4)));
            AudioClip hum = Clip("hum");
            // The one-second hum is filled with a constant 0.5, a level the speaker can measure;
            // with sizeFactor 4 the expected uniform scale is 2.
            hum.SetData(Enumerable.Repeat(0.5f, 8000).ToArray(), 0);
            response = Set(Set(Add<AudioResponseTest>("Speaker"), "source", Source("Hum", hum)), "sizeFactor", 4f);
            checker = Add<AudioSourceChecker>("Checker");
            // 10000 samples at 100 Hz last 100 s, shown as 1:40; the time 75.5 s is shown as
            // 1:15.5.
            checker.source = Source("Long", AudioClip.Create("long", 10000, 1, 100, false));
            random = Add<AudioSource>("Random").gameObject.AddComponent<RandomAudioClip>();
            random.clips = new[] { Clip("a"), Clip("b") };
            splash = Wire(PlayerScene.Block("Splash", new Vector2(4, 1), new Vector2(2, 2), "Default", true).gameObject.AddComponent<PlaySoundOnTriggerEnter>());
            door = Wire(Add<DoorSoundFX>("Door"));
        });
        checker.source.time = 75.5f;
        EngineHost.Frame();
        // The randomiser is expected to start the loop at a time above zero within the 4-second
        // clip.
        Assert.InRange(loop.time, 1e-4f, 4f);
        Assert.Equal(new Vector3(2, 2, 2), response.transform.localScale);
        Assert.Equal("1:15.5/1:40", checker.timeInfo);
        // Ten frames walking right take the player into the splash block at (4, 1); the random
        // clip, the splash, then the door's open and close make four plays in that order.
        Hold("d", 10);
        door.PlayOpen();
        door.PlayClose();
        var played = EngineHost.PlayedSounds;
        Assert.Equal(4, played.Count);
        Assert.Contains(played[0].Value, random.clips);
        Assert.Contains(played[1].Value, splash.sound);
        Assert.Contains(played[2].Value, Get<AudioClip[]>(door, "openSound"));
        Assert.Contains(played[3].Value, Get<AudioClip[]>(door, "closeSound"));
    }

    [Fact]
    public void J41_PlayerAnimatorPicksStatesAndPlaysSounds()
    {
        PlayerControllerPrototype p = null;
        PlayerAnimator pa = null;
        Animator anim = null;
        Load("Level", () =>
        {
            p = PlayerScene.Build();
            pa = Wire(Add<PlayerAnimator>("Sprite", p.transform));
            Set(Set(pa, "pState", p.pState), "controller", p);
            anim = Get<Animator>(pa, "anim");
            // Idle and RunStart are given lengths of 1 s and 0.2 s with no exit state.
            EngineHost.AddAnimatorState(anim, "Idle", 1, null);
            EngineHost.AddAnimatorState(anim, "RunStart", 0.2f, null);
        });
        // Steps frames holding the key for the first held ones; gives the states played in turn.
        string Keys(string key, int held, int frames)
        {
            // seen starts with the state current before the keys, so each result begins where the
            // previous one ended.
            string seen = pa.currentState;
            if (key != null) EngineHost.Hold("<Keyboard>/" + key);
            for (int i = 0; i < frames; i++)
            {
                if (i == held && key != null) EngineHost.Release("<Keyboard>/" + key);
                EngineHost.Frame();
                // Every frame the animator's actual state must match the name PlayerAnimator
                // reports.
                Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName(pa.currentState));
                // EndsWith skips a repeat of the last state, so each run of frames in one state is
                // listed once.
                if (!seen.EndsWith(pa.currentState)) seen += " " + pa.currentState;
            }
            return seen;
        }
        Assert.Equal("Idle RunStart Run Idle", Keys("d", 40, 45));
        Assert.Equal("Idle Jump FallStart Fall Idle", Keys("space", 15, 60));
        // Swings alternate while a press follows within the cooldown.
        Assert.Equal("Idle Attack_Ground_1", Keys("j", 1, 25));
        Assert.Equal("Attack_Ground_1 Attack_Ground_0 Idle", Keys("j", 1, 60));
        // Holding up on the ground swings upward.
        EngineHost.Hold("<Keyboard>/w");
        Assert.Equal("Idle Attack_Air_up_0 Idle", Keys("j", 1, 40));
        EngineHost.Release("<Keyboard>/w");
        p.hasDash = true;
        // Dash needs hasDash; holding the dash key 20 frames is expected to go Sprint, Dash,
        // Sprint again, then Idle.
        Assert.Equal("Idle Sprint Dash Sprint Idle", Keys("k", 20, 40));
        Assert.True(Get<ParticleSystem>(pa, "dashEffect").isPlaying);
        // Wire's array clips end in 0 or 1; trimming those and removing duplicates lists each
        // sound field's name once, sorted.
        Assert.Equal("dashSound jumpSound landSound stepSounds", string.Join(" ", EngineHost.PlayedSounds.Select(s => s.Value.name.TrimEnd('0', '1')).Distinct().OrderBy(n => n)));

        // Rest, lying down and kneeling follow the player's flags with no key held.
        p.onBench = true;
        Assert.Equal("Idle Rest", Keys(null, 0, 2));
        p.onBench = false;
        p.pState.lyingDown = true;
        Assert.Equal("Rest LyingDown", Keys(null, 0, 2));
        p.pState.lyingDown = false;
        Assert.Equal("LyingDown Kneel Idle", Keys(null, 0, 30));
    }

    [Fact]
    public void J42_DebugTimescaleConsoleVideoAndLight()
    {
        DebugTimescaleController debug = null;
        VideoManager[] videos = new VideoManager[2];
        Light lamp = null;
        RenderTexture baseTexture = new RenderTexture(320, 180, 0);
        Load("Level", () =>
        {
            debug = Wire(Add<DebugTimescaleController>("Timescale"));
            // A maximum of 10 lets the slider carry the typed value 2.
            Get<Slider>(debug, "timeSlide").maxValue = 10;
            Add<ConsoleToGUI>("Console");
            for (int i = 0; i < 2; i++) videos[i] = Set(Wire(Add<VideoManager>("Video")), "baseTexture", baseTexture);
            lamp = Add<Light>("Lamp");
            lamp.gameObject.AddComponent<LightRange>();
        });
        Slider slider = Get<Slider>(debug, "timeSlide");
        InputField field = Get<InputField>(debug, "timeInp");
        // Moving the slider writes the text and the time scale; ending an edit of the field writes
        // the slider and the time scale back.
        slider.value = 0.5f;
        Assert.Equal("0.5", field.text);
        Assert.Equal(0.5f, Time.timeScale);
        field.text = "2";
        field.onEndEdit.Invoke(field.text);
        Assert.Equal(2f, Time.timeScale);
        Assert.Equal(2f, slider.value);
        // Time scale is reset so the frames below run at normal speed.
        Time.timeScale = 1;

        // Two 3000-character lines and a short one overflow the kept log: the newest text comes
        // first and the total is expected at 4010 characters, so older text is cut.
        Debug.Log(new string('a', 3000));
        Debug.Log(new string('b', 3000));
        Debug.Log("newest");
        EngineHost.Frame();
        string shown = Get<string>(Object.FindObjectOfType<ConsoleToGUI>(), "myLog");
        Assert.StartsWith("newest\n\n \nbbb", shown);
        Assert.Equal(4010, shown.Length);

        // The two players must not share a target texture, and each manager's RawImage must show
        // its own player's texture.
        RenderTexture[] textures = videos.Select(v => Get<VideoPlayer>(v, "player").targetTexture).ToArray();
        Assert.NotSame(textures[0], textures[1]);
        Assert.Same(textures[1], Get<RawImage>(videos[1], "image").texture);

        // After 154 frames the LightRange component is expected to have brought both range and
        // intensity to about 11.
        EngineHost.Frames(154);
        Assert.InRange(lamp.range, 10.95f, 11.05f);
        Assert.InRange(lamp.intensity, 10.5f, 11.5f);
    }
}
