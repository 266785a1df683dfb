/*
 * Integration tests that drive levels, doors, benches and the menu with simulated key presses and
 * frame steps, then check scene order, player state and saved data. Boot runs from the constructor
 * and later from Restart. It records every scene activation and registers the loading scene, whose
 * bar and icon J27 polls. Levels, doors, benches and the menu are registered as scene builders
 * before a scene starts, so each helper's content runs when that scene loads. Restart resets the
 * host and registers everything again on the same save folder, so data saved before it carries
 * over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using DoorType = Door.DoorType;
using Object = UnityEngine.Object;

/// <summary>
/// Scenes registered through EngineHost.AddScene: the loading screen, levels holding the player's
/// set with doors, benches and props, and the menu.
/// </summary>
public class SceneTests : PlayerTest
{
    /// <summary>
    /// Destination scene names in activation order; J27 compares the exact sequence and J28 counts
    /// Level1 entries to detect the death reload.
    /// </summary>
    readonly List<string> visited = new List<string>();
    /// <summary>
    /// Bar and icon of the most recently built loading scene, reassigned on every build so the
    /// tests poll the live ones.
    /// </summary>
    Image bar;
    Animator icon;

    public SceneTests() { Boot(); }

    void Boot()
    {
        SceneManager.activeSceneChanged += (from, to) => visited.Add(to.name);
        EngineHost.AddScene("LoadingScene", () =>
        {
            // Set assigns the loader's fields by name; a fresh bar and icon are created each time
            // the loading scene is built.
            SceneLoader loader = new GameObject("Loader").AddComponent<SceneLoader>();
            Set(loader, "loadBar", bar = new GameObject("Bar").AddComponent<Image>());
            Set(loader, "littleLoadIcon", icon = new GameObject("Icon").AddComponent<Animator>());
        });
    }

    // A level holding the player's set (player at x, camera, HUD) and its own content.
    static void Level(string name, float x, Action<PlayerControllerPrototype> content)
    {
        // The player set is built at x and then handed to content, so a level can adjust its
        // player, as J29 does with callLoadOnStart.
        EngineHost.AddScene(name, () => content(PlayerScene.Build(x, true)));
    }

    static void Door(string name, float x, string scene, string target, DoorType enter, DoorType exit, bool toMenu = false)
    {
        // A 1x2 block on the Default layer centred at height 1; targetName names the door to
        // arrive at in the target scene.
        Door door = PlayerScene.Block(name, new Vector2(x, 1), new Vector2(1, 2), "Default", true).gameObject.AddComponent<Door>();
        door.myName = name;
        door.targetName = target;
        door.EnterDoorBy = enter;
        door.ExitDoorBy = exit;
        door.leadsToMenuScene = toMenu;
        Set(door, "targetScene", scene);
    }

    static void Bench(float x)
    {
        GameObject go = new GameObject("Bench");
        go.transform.position = new Vector3(x, 0);
        Bench bench = go.AddComponent<Bench>();
        // The bench finds the player through the Player layer mask, and also gets a particle
        // effect and a Text for its sit prompt.
        Set(bench, "playerLayer", PlayerScene.Mask("Player"));
        Set(bench, "touchingPlayerEffect", go.AddComponent<ParticleSystem>());
        Set(bench, "SitText", new GameObject("SitText").AddComponent<Text>());
    }

    static void Until(Func<bool> done, int max = 1000)
    {
        // Steps one frame at a time until done holds or max frames pass, then asserts done, so a
        // timeout fails the test instead of hanging.
        for (int i = 0; i < max && !done(); i++) EngineHost.Frame();
        Assert.True(done());
    }

    static void Press(string key)
    {
        // A key tap: held for two frames, then released.
        EngineHost.Hold(key);
        EngineHost.Frames(2);
        EngineHost.Release(key);
    }

    static void Start(string scene)
    {
        SceneManager.LoadScene(scene);
        // Five frames after LoadScene let the new scene become active and run its set-up before
        // the test acts.
        EngineHost.Frames(5);
    }

    // The menu with the GameManager and the Start button; Continue presses it.
    static void Menu()
    {
        EngineHost.AddScene("Menu", () =>
        {
            // The GameManager comes from a Resources prefab, so the menu uses the game's own
            // GameData and saving.
            Object.Instantiate(Resources.Load<GameObject>("GameManager"));
            new GameObject("Buttons").AddComponent<UIFunctions>();
        });
    }

    static void Continue()
    {
        Start("Menu");
        // StartGame picks the scene: J29 expects Level1 with no save and the saved bench scene
        // after one.
        Object.FindObjectOfType<UIFunctions>().StartGame();
    }

    // Quits, and runs the game again on the same save folder with the levels given.
    void Restart(Action levels)
    {
        // The save path is set before the menu's GameManager loads, so it reads what was written
        // before the restart.
        EngineHost.Reset();
        EngineHost.PersistentDataPath = saveFolder;
        // Errors and exceptions logged after the restart are collected in errors again.
        Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(message); };
        Boot();
        Menu();
        levels();
    }

    /// <summary>
    /// Read afresh on each access, since the player and GameManager instance can change across
    /// loads and restarts.
    /// </summary>
    static string Active { get { return SceneManager.GetActiveScene().name; } }
    static PlayerControllerPrototype Player { get { return PlayerControllerPrototype.protoPlayer; } }
    static GameData Data { get { return GameManager.instance.data; } }

    [Fact]
    public void J27_DoorsLeadThroughTheLoadingScreenToTheTargetDoorAndToTheMenu()
    {
        // Level1's East door leads to Level2's West door; Level2's West returns to East, and Exit
        // leads to the menu.
        Level("Level1", 0, p => Door("East", 4, "Level2", "West", DoorType.walkRight, DoorType.none));
        Level("Level2", 0, p =>
        {
            Door("West", -10, "Level1", "East", DoorType.walkLeft, DoorType.walkRight);
            Door("Exit", 10, "Menu", "", DoorType.walkRight, DoorType.none, true);
        });
        EngineHost.AddScene("Menu", () => { });
        Start("Level1");
        PlayerControllerPrototype player = Player;
        int entered = 0;
        // Counts EnterScene events to show one door trip raises it once.
        PlayerControllerPrototype.EnterScene.AddListener(() => entered++);

        EngineHost.Hold("<Keyboard>/d");
        Until(() => player.pState.transitioning);
        // The key is released once the transition starts, so the walk out of West comes from the
        // door rather than input.
        EngineHost.Release("<Keyboard>/d");
        // During the load, the icon's visible flag and a bar past half full show progress.
        Until(() => Active == "LoadingScene" && icon.GetBool("visible") && bar.fillAmount > 0.5f);
        Until(() => Active == "Level2" && !player.pState.transitioning);
        EngineHost.Frame();
        Assert.Equal(new[] { "Level1", "LoadingScene", "Level2" }, visited);
        Assert.Same(player, Player);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, entered);
        Assert.True(player.input.acceptNewInput);
        // Walked right out of West (x -10) for transitionInTime.
        Assert.InRange(player.transform.position.x, 0f, 7f);

        EngineHost.Hold("<Keyboard>/d");
        Until(() => Active == "Menu");
        EngineHost.Frame();
        // Reaching the menu removes the player, camera and UI manager, while GameManager remains.
        Assert.True(Player == null && CameraController.cam == null && UIManagerPrototype.UIManInstance == null);
        Assert.NotNull(GameManager.instance);

        // Straight through the loading screen, with no fade, time runs again in the new scene.
        SceneLoader.LoadSceneThroughLoadScreen("Level1");
        Until(() => Active == "Level1");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void J28_DeathReloadsTheBenchSceneAndLeavesACorpseToHit()
    {
        // Kept as a delegate so Restart can register the same level again; the spikes at x 4 lie
        // on the walk right from the bench at 0.
        Action levels = () => Level("Level1", 1, p =>
        {
            Bench(0);
            Hazard spikes = PlayerScene.Block("Spikes", new Vector2(4, 0.5f), new Vector2(0.2f, 1), "Default", true).gameObject.AddComponent<Hazard>();
            Set(spikes, "damage", 10);
        });
        levels();
        Start("Level1");
        PlayerControllerPrototype player = Player;
        // The first w tap seats the player on the bench; the second stands up before the walk into
        // the spikes.
        Press("<Keyboard>/w");
        Until(() => player.onBench);
        Press("<Keyboard>/w");
        EngineHost.Hold("<Keyboard>/d");
        Until(() => Data.lastDeathScene == "Level1");
        EngineHost.Release("<Keyboard>/d");
        // The death position is kept to find the corpse after the reload and after the restart.
        Vector3 deathPosition = Data.lastDeathPosition;
        Assert.Equal(0, player.health);

        // Level1 appearing a second time in visited marks the reload, and the player is back on
        // the bench.
        Until(() => visited.Count(s => s == "Level1") == 2 && player.onBench);
        Assert.Equal(player.maxHealth, player.health);
        // Single fails unless exactly one Corpse-tagged collider exists.
        Func<Collider2D> corpse = () => Object.FindObjectsOfType<Collider2D>().Single(c => c.CompareTag("Corpse"));
        // Vector3's == compares within a small tolerance, unlike an exact Equal.
        Assert.True(deathPosition == corpse().transform.position);

        // Quit, start again and continue: the player is on the bench and the corpse where it was.
        Restart(levels);
        Continue();
        Until(() => Active == "Level1" && Player != null && Player.onBench);
        Assert.True(deathPosition == corpse().transform.position);

        // Off the bench, a step toward the corpse and a slash at it.
        Press("<Keyboard>/w");
        Press("<Keyboard>/d");
        // Captured before the slash, since corpse() would throw once the corpse is gone.
        Collider2D hit = corpse();
        Press("<Keyboard>/j");
        Until(() => hit == null);
        // Reloading the save shows that hitting the corpse cleared the stored death scene.
        GameManager.instance.LoadGame();
        Assert.True(string.IsNullOrEmpty(Data.lastDeathScene));
    }

    [Fact]
    public void J29_StartGameResumesTheSavedBenchOrStartsTheFirstScene()
    {
        Action levels = () =>
        {
            Level("Level1", 0, p => { });
            Level("Level2", 5, p =>
            {
                // Only Level2's player gets callLoadOnStart.
                p.callLoadOnStart = true;
                Bench(-5);
            });
        };
        Menu();
        levels();
        Continue();
        // With no save, StartGame lands in Level1, and after 20 frames the player is neither
        // sitting nor heading to a bench.
        Until(() => Active == "Level1" && Time.timeScale == 1);
        EngineHost.Frames(20);
        Assert.False(Player.onBench || Player.goingToBench);

        // A save as sitting on Level2's bench writes it, then the game is started again.
        Data.currentSaveScene = "Level2";
        GameManager.instance.SaveGame();
        Restart(levels);
        Continue();
        Until(() => Active == "Level2" && Player != null && Player.onBench);
        // Seated within reach (0.1) of the bench's sit spot.
        Assert.InRange(((Vector2)Player.transform.position - new Vector2(-5, 1)).magnitude, 0f, 0.1f);
    }

    [Fact]
    public void J30_DestroyedObjectStaysDestroyedWhenItsSceneIsEnteredAgain()
    {
        Level("Level1", 0, p =>
        {
            GameObject dust = new GameObject("Dust");
            // The dust template sits under an inactive Prefabs object, so the template itself
            // stays inactive in the scene.
            dust.transform.SetParent(new GameObject("Prefabs").transform);
            dust.transform.parent.gameObject.SetActive(false);
            // Crate at x 2 is within the slash from x 0; Barrel at x -20 is out of reach and must
            // survive.
            foreach (var prop in new[] { Tuple.Create("Crate", 2f), Tuple.Create("Barrel", -20f) })
            {
                GameObject go = PlayerScene.Block(prop.Item1, new Vector2(prop.Item2, 1), Vector2.one, "Enemy", true).gameObject;
                Set(go.AddComponent<DestructibleProp>(), "effect", dust);
                // With useGameobjectName the saved key is built from the name and scene, as
                // Crate_Level1 shows at the end.
                go.AddComponent<DestroyPermanent>().useGameobjectName = true;
            }
            Door("East", 8, "Level2", "West", DoorType.walkRight, DoorType.walkLeft);
        });
        Level("Level2", 0, p => Door("West", 0, "Level1", "East", DoorType.walkLeft, DoorType.walkRight));
        Start("Level1");
        Press("<Keyboard>/j");
        EngineHost.Frames(5);
        // Only the Barrel's DestroyPermanent remains after the slash.
        Assert.Single(Object.FindObjectsOfType<DestroyPermanent>());

        // Walking right through East to Level2 and then left through West reloads Level1.
        EngineHost.Hold("<Keyboard>/d");
        Until(() => Active == "Level2" && !Player.pState.transitioning);
        EngineHost.Release("<Keyboard>/d");
        EngineHost.Hold("<Keyboard>/a");
        Until(() => Active == "Level1" && !Player.pState.transitioning);
        EngineHost.Release("<Keyboard>/a");
        EngineHost.Frame();
        // The crate stays gone on re-entry, and genericSaveBool holds exactly its key.
        Assert.Equal("Barrel", Object.FindObjectsOfType<DestroyPermanent>().Single().name);
        Assert.Equal(new[] { "Crate_Level1" }, Data.genericSaveBool);
    }

    [Fact]
    public void J31_CameraStaysInItsZoneMovesToTheNextAndHandsOverAmbience()
    {
        // The player set is built directly at x -30, without a level scene.
        PlayerControllerPrototype player = PlayerScene.Build(-30, true);
        CameraController cam = CameraController.cam;
        AmbiencePlayer ambience = cam.gameObject.AddComponent<AmbiencePlayer>();
        ambience.BassPlayer = new GameObject("Bass").AddComponent<AudioSource>();
        ambience.MainPlayer = new GameObject("Main").AddComponent<AudioSource>();
        ambience.EnviroPlayer = new GameObject("Enviro").AddComponent<AudioSource>();
        // The ambience player gets three audio sources and is linked to the camera.
        Set(cam, "ambiencePlayer", ambience);
        GameObject coast = new GameObject("Coast");
        CameraZone zone = coast.AddComponent<CameraZone>();
        // The coast zone spans x 40 to 60 and y 0 to 5.
        zone.minPoint = new Vector2(40, 0);
        zone.maxPoint = new Vector2(60, 5);
        AmbienceExtension extension = coast.AddComponent<AmbienceExtension>();
        extension.playMain = extension.playBass = true;
        // After 150 frames the camera rests on the player at x -30, y 1.
        EngineHost.Frames(150);
        Assert.Equal(-30f, cam.transform.position.x, 3);
        Assert.Equal(1f, cam.transform.position.y, 3);
        // Hit points lie half the camera's view (z -19, 60 degrees, 16:9) outside the bounds.
        float halfHeight = 19 * (float)Math.Tan(Math.PI / 6);
        // halfHeight = 19 * tan 30° ≈ 10.97, half width ≈ 10.97 * 16/9 ≈ 19.50, so hitMinPoint is
        // about (20.50, -10.97).
        Assert.Equal(-halfHeight, zone.hitMinPoint.y, 3);
        Assert.Equal(40 - halfHeight * 16 / 9f, zone.hitMinPoint.x, 3);

        // Placed inside the coast zone's reach, as a door does, the camera snaps into its bounds.
        player.transform.position = new Vector3(30, 1);
        cam.SpecialForceIntoCamzone();
        Assert.Same(zone, cam.camzone);
        // The camera is clamped to the zone's min x 40, keeps the player's y 1 and sits at z -19.
        Assert.Equal(new Vector3(40, 1, -19), cam.transform.position);
        EngineHost.Frames(5);
        Assert.Equal(40f, cam.transform.position.x, 3);
        // The zone's AmbienceExtension, with playMain set, starts the main clip.
        Assert.True(ambience.isPlayingMain && ambience.MainPlayer.isPlaying);
        Assert.Equal("MainPerfectCut2", ambience.MainPlayer.clip.name);

        // Walking left out of its reach, the camera follows the player in the big zone again.
        EngineHost.Hold("<Keyboard>/a");
        // x below 20 puts the camera left of the zone's hit point at about 20.5.
        Until(() => cam.camzone != zone && cam.transform.position.x < 20);
        EngineHost.Release("<Keyboard>/a");
        EngineHost.Frames(100);
        // After 100 frames the camera is within 0.1 of the player's x.
        Assert.Equal(player.transform.position.x, cam.transform.position.x, 1);

        // A camera starting while the player is outside every zone follows the player.
        Object.Destroy(cam.gameObject);
        player.transform.position = new Vector3(0, 100);
        EngineHost.Frame();
        // The new camera is built while the player is at y 100, and its y is checked five frames
        // later.
        PlayerScene.Camera();
        EngineHost.Frames(5);
        Assert.InRange(CameraController.cam.transform.position.y, 1f, 10f);
    }
}
