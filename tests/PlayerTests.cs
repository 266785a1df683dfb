/*
 * Exercises PlayerControllerPrototype in small levels built by PlayerScene: walking, jumping, wall
 * moves, dashes, attacks, blink, parry, damage, benches, interactables and the detection helpers.
 * Each test holds and releases keyboard keys through EngineHost, steps frames, and then reads the
 * player's fields, its rigidbody or the HUD. The helpers here wrap the keyboard path and the level
 * building. Because these tests derive from PlayerTest, any error or exception the game logs fails
 * the test when it is disposed.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : PlayerTest
{
    static void Hold(string key) { EngineHost.Hold("<Keyboard>/" + key); }
    static void Release(string key) { EngineHost.Release("<Keyboard>/" + key); }
    /// <summary>
    /// Holds the key for exactly one frame, then releases it and steps one more frame, so the next
    /// press of the same key reads as new.
    /// </summary>
    static void Tap(string key)
    {
        Hold(key);
        EngineHost.Frame();
        Release(key);
        EngineHost.Frame();
    }

    /// <summary>
    /// Builds the level with the player at x, with the HUD if asked. It runs three frames so the
    /// test starts after the scene's first frames.
    /// </summary>
    static PlayerControllerPrototype Level(float x = 0, bool hud = false)
    {
        PlayerControllerPrototype p = PlayerScene.Build(x, hud);
        EngineHost.Frames(3);
        return p;
    }

    /// <summary>
    /// Holds d or a toward x until the player is within 0.3 of it or 200 frames have passed, then
    /// steps two frames after the release. It does not check that the player arrived.
    /// </summary>
    static void WalkTo(PlayerControllerPrototype p, float x)
    {
        string key = x > p.transform.position.x ? "d" : "a";
        Hold(key);
        for (int i = 0; i < 200 && Mathf.Abs(p.transform.position.x - x) > 0.3f; i++) EngineHost.Frame();
        Release(key);
        EngineHost.Frames(2);
    }

    /// <summary>
    /// The enemy is a 1-by-2 block on the "Enemy" layer with an Enemy component added.
    /// </summary>
    static Enemy NewEnemy(Vector2 at)
    {
        return PlayerScene.Block("Enemy", at, new Vector2(1, 2), "Enemy").gameObject.AddComponent<Enemy>();
    }

    /// <summary>
    /// Counts the HitInstance objects present now, that is, the slashes still in the world.
    /// </summary>
    static int Slashes() { return Object.FindObjectsOfType<HitInstance>().Length; }

    [Fact]
    public void J8_WalkMovesOnTheGroundAndFlips()
    {
        PlayerControllerPrototype p = Level();
        Hold("d");
        EngineHost.Frames(10);
        // After 10 frames at full speed, the player has covered between 2.4 and 3 units.
        Assert.Equal(p.walkSpeed, p.rb.velocity.x);
        Assert.InRange(p.transform.position.x, 2.4f, 3f);
        Assert.True(p.transform.localScale.x > 0 && p.Grounded());
        Release("d");
        Hold("a");
        EngineHost.Frames(3);
        Assert.Equal(-p.walkSpeed, p.rb.velocity.x);
        Assert.True(p.transform.localScale.x < 0);
        Release("a");
        EngineHost.Frames(2);
        // Two frames after the release, the player is expected to stand still. The y of 1 is the
        // height of a player standing on the ground.
        float x = p.transform.position.x;
        EngineHost.Frames(5);
        Assert.Equal(0f, p.rb.velocity.x);
        Assert.Equal(x, p.transform.position.x);
        Assert.Equal(1f, p.transform.position.y, 3);

        // In the menu (Tab) the walk keys do nothing; once it is closed they walk again.
        Tap("tab");
        Hold("d");
        EngineHost.Frames(5);
        Assert.Equal(x, p.transform.position.x);
        Release("d");
        Tap("tab");
        Hold("d");
        EngineHost.Frames(5);
        Assert.True(p.transform.position.x > x + 0.5f);
        Release("d");
    }

    // Heights of the player's feet over 60 frames of a jump held for the given frames.
    static float[] Jump(PlayerControllerPrototype p, int holdFrames)
    {
        // The feet are y minus 1, so standing on the ground reads 0.
        float[] feet = new float[60];
        Hold("space");
        for (int i = 0; i < feet.Length; i++)
        {
            // The key is released at frame holdFrames. A hold of 60 or more is only released by
            // the line after the loop.
            if (i == holdFrames) Release("space");
            EngineHost.Frame();
            feet[i] = p.transform.position.y - 1;
        }
        Release("space");
        EngineHost.Frame();
        return feet;
    }

    [Fact]
    public void J9_JumpRisesWithTheHoldUpToJumpStepsAndARoofCutsIt()
    {
        PlayerControllerPrototype p = Level();
        // The higher the three jumps rise in order of hold length, the more the hold matters. A
        // 60-frame hold matching the 40-frame one shows the rise stops growing.
        float hop = Jump(p, 1).Max(), mid = Jump(p, 8).Max(), full = Jump(p, 40).Max();
        Assert.True(0 < hop && hop < mid && mid < full);
        Assert.Equal(full, Jump(p, 60).Max(), 3);
        Assert.Equal(0f, p.transform.position.y - 1, 3);

        // The roof's underside is at y 4.
        PlayerScene.Block("Roof", new Vector2(0, 4.5f), new Vector2(4, 1));
        float[] feet = Jump(p, 40);
        // Held jump or not, the roof ends the rise at once: no steps pressed against it.
        Assert.InRange(feet.Max(), 1.7f, 2f);
        // Only one sample lies at the peak, so the player did not stay pressed against the roof.
        Assert.Single(feet, y => y > feet.Max() - 0.01f);
    }

    [Fact]
    public void J10_WallSlideAndWallJumpOnlyWithHasWallJump()
    {
        PlayerControllerPrototype p = Level();
        // The wall's left face is at x 1.5.
        PlayerScene.Block("Wall", new Vector2(2, 5), new Vector2(1, 10));
        // A ledge beside the body at chest height is a wall on that side.
        GameObject ledge = PlayerScene.Block("Ledge", new Vector2(1, 1.4f), new Vector2(1, 0.2f)).gameObject;
        EngineHost.Frame();
        Assert.True(p.onWall && !p.onWallLeft);
        ledge.transform.position = new Vector3(-1, 1.4f);
        EngineHost.Frame();
        Assert.True(p.onWallLeft);
        Object.Destroy(ledge);
        // The same climb runs first without the power and then with it.
        foreach (bool has in new[] { false, true })
        {
            p.hasWallJump = has;
            Hold("d");
            Hold("space");
            bool slid = false;
            float fastest = 0;
            // The loop ends after 80 frames, on landing once 5 frames have passed, or, with wall
            // jump, once the fall is faster than 10.
            for (int i = 0; i < 80 && (i < 5 || !p.Grounded()) && !(has && fastest < -10); i++)
            {
                if (i == 15) Release("space");
                EngineHost.Frame();
                slid |= p.pState.wallSliding;
                fastest = Mathf.Min(fastest, p.rb.velocity.y);
            }
            Release("d");
            Assert.Equal(has, slid);
            if (!has)
            {
                EngineHost.Frames(20);
                // Without wall jump, the fall reaches the full fallSpeed.
                Assert.True(fastest <= -p.fallSpeed);
                continue;
            }
            EngineHost.Frames(5);
            // While sliding, the fall stays slower than 11.5.
            Assert.True(p.pState.wallSliding && p.rb.velocity.y > -11.5f && !p.Grounded());
            float x = p.transform.position.x;
            // The wall jump springs away to the left and upward, and the player now faces left.
            Tap("space");
            EngineHost.Frames(2);
            Assert.False(p.facingRight);
            Assert.True(p.transform.position.x < x - 0.5f && p.rb.velocity.y > 0);
        }
    }

    [Fact]
    public void J11_MomentumModeDashesSkidsAndClimbs()
    {
        PlayerControllerPrototype p = Level();
        PlayerScene.Block("Wall", new Vector2(14, 5), new Vector2(1, 10));
        // The dash key does nothing until hasDash is set.
        Hold("k");
        EngineHost.Frames(2);
        Assert.False(p.pState.momentumMode);
        p.hasDash = true;
        p.hasWallJump = true;
        EngineHost.Frames(4);
        // A ground dash turns gravity off and moves at 20. Twelve frames later gravity is back at
        // 5, and momentum mode is on.
        Assert.True(p.groundDashing && p.rb.gravityScale == 0 && p.rb.velocity.x == 20);
        EngineHost.Frames(12);
        Assert.True(!p.groundDashing && p.rb.gravityScale == 5 && p.pState.momentumMode);

        // Turning while dash is held skids; once slow enough the skid becomes a dash back.
        Hold("a");
        EngineHost.Frames(2);
        Assert.True(p.pState.momentumSkidding && !p.facingRight);
        // The test waits up to 100 frames for the skid to become a dash, which then runs at -20.
        for (int i = 0; i < 100 && !p.groundDashing; i++) EngineHost.Frame();
        EngineHost.Frame();
        Assert.Equal(-20f, p.rb.velocity.x);
        Release("a");
        Release("k");
        EngineHost.Frames(30);

        // An air dash; another waits until the player is grounded again.
        Tap("d");
        Hold("space");
        EngineHost.Frames(4);
        Release("space");
        Tap("k");
        EngineHost.Frame();
        // The air dash is level, with a velocity of (20, 0).
        Assert.True(p.airDashing && p.rb.velocity == new Vector2(20, 0));
        EngineHost.Frames(12);
        // A second dash in the air is not taken, and momentum mode ends without a landing.
        Tap("k");
        Assert.False(p.airDashing || p.pState.momentumMode || p.Grounded());

        // A dash into a wall in the air climbs it; jump springs off it.
        EngineHost.Frames(40);
        // Walking to 13 puts the player against the wall's face at 13.5.
        WalkTo(p, 13);
        Hold("space");
        EngineHost.Frames(3);
        Release("space");
        Hold("k");
        EngineHost.Frames(4);
        // Climbing sets gravity to 1, and jump springs back and up faster than 20 on both axes.
        Assert.True(p.pState.wallClimbing && p.rb.gravityScale == 1);
        Tap("space");
        Assert.True(p.rb.velocity.x < -20 && p.rb.velocity.y > 20);
        Release("k");
    }

    [Fact]
    public void J12_SlashesDamageRecoilBounceAndChargeHeals()
    {
        PlayerControllerPrototype p = Level(0, true);
        Enemy enemy = NewEnemy(new Vector2(1.6f, 1));
        // The HUD's wheel spins for 0.4 s, so the heal ends 20 frames after it starts.
        EngineHost.AddAnimatorState(UIManagerPrototype.UIManInstance.wheelAnim, "Spin", 0.4f, null);
        // One hit at charge 9 fills the charge to its maximum and pushes the player back to the
        // left.
        p.health = 9;
        p.charge = 9;
        Tap("j");
        EngineHost.Frame();
        Assert.Equal(5, enemy.HP);
        Assert.Equal(p.maxCharge, p.charge);
        Assert.True(p.rb.velocity.x < 0);
        Assert.True(UIManagerPrototype.UIManInstance.wheelAnim.GetBool("SpinWheel"));
        // The heal is not finished after 16 more frames, but it is after 4 more, and it spends the
        // whole charge.
        EngineHost.Frames(16);
        Assert.Equal(9, p.health);
        EngineHost.Frames(4);
        Assert.Equal(10, p.health);
        Assert.Equal(0f, p.charge);
        Assert.True(UIManagerPrototype.UIManInstance.healthAnim.GetBool("heal"));

        // The one press that hit swings once: no slash comes once the cooldown is over.
        for (int i = 0; i < 30; i++) { EngineHost.Frame(); Assert.Equal(0, Slashes()); }
        Assert.True(p.attackTemperature == 0 && !p.attackBuffered && enemy.HP == 5);
        // Up slash; a second press within the cooldown is buffered and swings when it ends.
        Hold("w");
        Tap("j");
        Release("w");
        // Holding w while attacking makes the slash go up.
        Assert.Equal(CombatData.AttackDirection.Up, Object.FindObjectOfType<HitInstance>().direction);
        // A press 8 frames into the cooldown is buffered rather than swung, and it swings once the
        // cooldown is over.
        EngineHost.Frames(8);
        Tap("j");
        Assert.True(p.attackBuffered);
        Assert.Equal(0, Slashes());
        for (int i = 0; i < 20 && p.attackBuffered; i++) EngineHost.Frame();
        Assert.True(!p.attackBuffered && Slashes() == 1);

        // A down slash on an enemy below bounces the player up.
        EngineHost.Frames(30);
        // The enemy stands at (6, 1), and the player is put at y 4.5 above it for a down slash.
        Enemy below = NewEnemy(new Vector2(6, 1));
        p.transform.position = new Vector3(6, 4.5f, 0);
        EngineHost.Frames(3);
        Hold("s");
        Tap("j");
        Release("s");
        EngineHost.Frame();
        // The single hit leaves HP at 5, and the player's vertical velocity turns upward.
        Assert.True(below.HP == 5 && p.rb.velocity.y > 0);
    }

    [Fact]
    public void J13_AltAttackBackstepsAndKicks()
    {
        PlayerControllerPrototype p = Level();
        // With altAttack, j followed by a quicksteps backwards at -20 while the player still faces
        // right. No kick follows.
        p.altAttack = true;
        Tap("j");
        Hold("a");
        EngineHost.Frames(6);
        Assert.True(p.pState.quickStepping && p.rb.velocity.x == -20 && p.facingRight);
        Release("a");
        EngineHost.Frames(40);
        Assert.Null(p.activeKickAttack);

        // With forward steps allowed and an enemy 3.5 ahead, j then d leads to a kick aimed right.
        p.allowQuickstepForward = true;
        NewEnemy(new Vector2(p.transform.position.x + 3.5f, 1));
        Tap("j");
        Hold("d");
        EngineHost.Frames(8);
        Release("d");
        Assert.NotNull(p.activeKickAttack);
        Assert.Equal(CombatData.AttackDirection.Right, p.activeKickAttack.GetComponent<HitInstance>().direction);
    }

    [Fact]
    public void J14_BlinkAndParry()
    {
        PlayerControllerPrototype p = Level(0, true);
        Enemy enemy = NewEnemy(new Vector2(4, 5));
        // Key 1 blinks 12 units at 45 degrees up and right: 12 × 0.7071, about 8.49, on each axis
        // from (0, 1). The test expects the enemy at (4, 5) near that path to keep an HP of 5.
        Tap("1");
        EngineHost.Frames(6);
        Vector3 up = p.transform.position;
        Assert.Equal(12 * 0.7071f, up.x, 1);
        Assert.Equal(1 + 12 * 0.7071f, up.y, 1);
        Assert.Equal(5, enemy.HP);

        // In the air it goes diagonally down to the ground.
        Tap("1");
        EngineHost.Frames(8);
        Assert.True(p.Grounded() && p.transform.position.x > up.x + 5);
        Assert.Equal(1f, p.transform.position.y, 2);

        // Toward a wall in range it stops at the wall (face at x + 5), not past it.
        float x = p.transform.position.x;
        // The wall is centred at x + 5.5 and is 1 wide, so its face is at x + 5, and the player
        // ends between x + 4 and x + 5.
        PlayerScene.Block("Wall", new Vector2(x + 5.5f, 10), new Vector2(1, 20));
        Tap("1");
        EngineHost.Frames(6);
        Assert.InRange(p.transform.position.x, x + 4, x + 5);

        // A hit during the parry's active steps turns into the parry slash.
        EngineHost.Frames(20);
        // Shift is held for 8 frames to parry, and then spikes are placed right on the player.
        Hold("leftShift");
        EngineHost.Frames(8);
        Release("leftShift");
        BoxCollider2D spikes = PlayerScene.Block("Spikes", p.transform.position, Vector2.one, "Default", true);
        spikes.gameObject.AddComponent<DamagingCollider>();
        EngineHost.Frame();
        // The parried hit costs no health, leaves the player invulnerable and spawns a
        // ParryReactSlash.
        Assert.Equal(10, p.health);
        Assert.True(!p.parrying && p.invulnerable);
        Assert.Contains(Object.FindObjectsOfType<HitInstance>(), h => h.name.StartsWith("ParryReactSlash"));
    }

    [Fact]
    public void J15_DamageHazardsRespawnAndDeath()
    {
        PlayerControllerPrototype p = Level(0, true);
        // The spikes at x -0.9 overlap the player standing at x 0.
        GameObject spikes = PlayerScene.Block("Spikes", new Vector2(-0.9f, 1), new Vector2(1, 2), "Default", true).gameObject;
        spikes.AddComponent<DamagingCollider>();
        EngineHost.Frame();
        Assert.Equal(9, p.health);
        Assert.True(UIManagerPrototype.UIManInstance.healthAnim.GetBool("hurt"));
        // A hit freezes time, stuns the player and tints the sprite blue. After 20 frames, time
        // runs again, the player is still invulnerable, and it has been knocked right past x 1.
        Assert.True(Time.timeScale == 0 && p.hitStunned && p.spriteRenderer.color == Color.blue);
        EngineHost.Frames(20);
        Assert.True(Time.timeScale == 1 && !p.hitStunned && p.invulnerable);
        Assert.True(p.transform.position.x > 1);
        Object.Destroy(spikes);

        // A hazard hit puts the player back where the last HazardRespawn said.
        GameObject respawn = PlayerScene.Block("Respawn", new Vector2(4, 1), new Vector2(1, 2), "Default", true).gameObject;
        // The respawn point is stored as the trigger's position plus this offset: (4, 1) + (-1, 0)
        // = (3, 1).
        PlayerScene.Set(respawn.AddComponent<HazardRespawn>(), "respawnPoint", new Vector2(-1, 0));
        PlayerScene.Block("Pit", new Vector2(8, 1), new Vector2(1, 2), "Default", true).gameObject.AddComponent<Hazard>();
        EngineHost.Frames(40);
        Hold("d");
        // Walking right continues until the pit stuns the player or 100 frames have passed.
        for (int i = 0; i < 100 && !p.hitStunned; i++) EngineHost.Frame();
        Release("d");
        EngineHost.Frames(40);
        // The pit costs one health, and the player is put back at x 3.
        Assert.Equal(8, p.health);
        Assert.Equal(new Vector2(3, 1), p.hazardRespawnPoint);
        Assert.Equal(3f, p.transform.position.x, 1);

        // Lava within those i-frames: the protection lasts through its freeze and iFrames steps
        // after it, so thorns at the respawn point hit only then, and the player moves again.
        GameObject thorns = PlayerScene.Block("Thorns", new Vector2(3, 1), new Vector2(1, 2), "Default", true).gameObject;
        thorns.AddComponent<DamagingCollider>();
        PlayerScene.Block("Lava", new Vector2(4.5f, 1), new Vector2(1, 2), "Default", true).gameObject.AddComponent<Hazard>();
        Hold("d");
        for (int i = 0; i < 10 && !p.hitStunned; i++) EngineHost.Frame();
        Release("d");
        EngineHost.Frames(50);
        // The lava costs one health within 50 frames. The thorns cost one more only in the next 20
        // frames, once the protection has run out.
        Assert.Equal(7, p.health);
        EngineHost.Frames(20);
        Assert.Equal(6, p.health);
        Object.Destroy(thorns);
        EngineHost.Frames(60);
        float x = p.transform.position.x;
        Hold("a");
        EngineHost.Frames(10);
        Release("a");
        // Once the thorns are gone, the player walks more than 2 units left in 10 frames.
        Assert.True(p.transform.position.x < x - 2);

        // With no box of its own it hurts through its offset and scale.
        DamagingCollider bare = new GameObject("Bare").AddComponent<DamagingCollider>();
        // The object sits 1 above the player, and its offset of -1 brings the 1-by-2 hurt area
        // back over the player.
        bare.transform.position = p.transform.position + new Vector3(0, 1, 0);
        bare.offset = new Vector2(0, -1);
        bare.scale = new Vector2(1, 2);
        EngineHost.Frame();
        Assert.Equal(5, p.health);
        Object.Destroy(bare.gameObject);

        // At 0 health GameManager.OnPlayerDeath runs once.
        EngineHost.Frames(60);
        p.health = 1;
        PlayerScene.Block("Spikes", p.transform.position, new Vector2(1, 2), "Default", true).gameObject.AddComponent<DamagingCollider>();
        EngineHost.Frame();
        // The first death records the scene, "Untitled". Clearing it and stepping on shows no
        // second death: it stays null though health is below 0.
        Assert.Equal("Untitled", GameManager.instance.data.lastDeathScene);
        GameManager.instance.data.lastDeathScene = null;
        EngineHost.Frames(3);
        Assert.True(p.health < 0);
        Assert.Null(GameManager.instance.data.lastDeathScene);
    }

    [Fact]
    public void J16_BenchSeatsHealsSavesAndLetsGo()
    {
        PlayerControllerPrototype p = Level();
        GameObject go = new GameObject("Bench");
        // The bench is built while inactive, so its fields are set before it is activated.
        go.SetActive(false);
        go.transform.position = new Vector3(3, 0, 0);
        Bench bench = go.AddComponent<Bench>();
        PlayerScene.Set(bench, "playerLayer", PlayerScene.Mask("Player"));
        ParticleSystem glow = new GameObject("Glow").AddComponent<ParticleSystem>();
        PlayerScene.Set(bench, "touchingPlayerEffect", glow);
        UnityEngine.UI.Text prompt = new GameObject("SitText").AddComponent<UnityEngine.UI.Text>();
        PlayerScene.Set(bench, "SitText", prompt);
        go.SetActive(true);
        p.hasDash = true;
        p.health = 4;
        // Walking toward the bench at x 3 brings the glow and the sit prompt.
        WalkTo(p, 1.8f);
        Assert.True(bench.touchingPlayer && glow.isPlaying && prompt.gameObject.activeSelf);
        Tap("w");
        EngineHost.Frames(15);
        // Sitting moves the player onto the bench, heals to 10, freezes the rigidbody and spawns
        // SitEffect. It also writes save.json with the scene and hasDash.
        Assert.True(p.onBench && p.transform.position.x > 2.8f);
        Assert.Equal(10, p.health);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, p.rb.constraints);
        Assert.NotNull(GameObject.Find("SitEffect(Clone)"));
        GameData saved = JsonUtility.FromJson<GameData>(File.ReadAllText(Path.Combine(saveFolder, "save.json")));
        Assert.True(saved.currentSaveScene == "Untitled" && saved.hasDash);
        Assert.False(prompt.gameObject.activeSelf);

        // A second w gets up again, and only rotation stays frozen.
        Tap("w");
        Assert.False(p.onBench);
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, p.rb.constraints);
    }

    /// <summary>
    /// Builds a 2-by-2 trigger that stays inactive while its layer, glow and prompt are filled in,
    /// then activates it.
    /// </summary>
    static T NewInteractable<T>(Vector2 at) where T : Interactable
    {
        BoxCollider2D box = PlayerScene.Block(typeof(T).Name, at, new Vector2(2, 2), "Default", true);
        box.gameObject.SetActive(false);
        T item = box.gameObject.AddComponent<T>();
        PlayerScene.Set(item, "playerLayer", PlayerScene.Mask("Player"));
        item.touchingPlayerEffect = new GameObject("Glow").AddComponent<ParticleSystem>();
        item.interactText = new GameObject("Prompt").AddComponent<TextMeshProUGUI>();
        box.gameObject.SetActive(true);
        return item;
    }

    [Fact]
    public void J17_CollectablesItemDoorsAndEssentialItems()
    {
        PlayerControllerPrototype p = null;
        Collectable key = null;
        Animator doorAnim = null;
        // The scene is registered with a builder, so each LoadScene builds it anew. The builder
        // assigns p, key and doorAnim again on every load, so after the reload doorAnim belongs to
        // the new door.
        EngineHost.AddScene("Level", () =>
        {
            p = PlayerScene.Build(0, true);
            key = NewInteractable<Collectable>(new Vector2(-4, 1));
            key.itemName = "key";
            ItemDoor door = NewInteractable<ItemDoor>(new Vector2(4, 1));
            door.itemName = "key";
            doorAnim = door.gameObject.AddComponent<Animator>();
            PlayerScene.Set(door, "anim", doorAnim);
            NewInteractable<EssentialItem>(new Vector2(8, 1)).item = EssentialItem.EssentialItems.WallJump;
        });
        SceneManager.LoadScene("Level");
        EngineHost.Frames(3);
        UIManagerPrototype hud = UIManagerPrototype.UIManInstance;

        WalkTo(p, 4);
        Tap("w");
        // Without the key, the door stays closed.
        Assert.False(doorAnim.GetBool("Open"));

        WalkTo(p, -4);
        Assert.True(key.interactText.gameObject.activeSelf && key.touchingPlayerEffect.isPlaying);
        Tap("w");
        // The collected entry is the item name followed by the scene, here "key_scene_0".
        Assert.Equal(new[] { "key_scene_0" }, GameManager.instance.data.itemsCollected);
        Assert.Equal("Collected key", hud.itemCollectText.text);
        Assert.True(hud.itemCollectNote.activeSelf);
        // The picked-up key has been destroyed, and a destroyed object compares equal to null.
        Assert.True(key == null);

        WalkTo(p, 4);
        Tap("w");
        Assert.True(doorAnim.GetBool("Open"));
        WalkTo(p, 8);
        Tap("w");
        Assert.True(p.hasWallJump && hud.essentialItemNote.activeSelf);
        Assert.Equal("Crab Claw", hud.essentialItemName.text);
        Assert.Null(Object.FindObjectOfType<EssentialItem>());

        // After the reload, the collected key does not come back, and the new door opens at once.
        SceneManager.LoadScene("Level");
        EngineHost.Frames(2);
        Assert.Null(Object.FindObjectOfType<Collectable>());
        Assert.True(doorAnim.GetBool("Open"));
    }

    [Fact]
    public void J18_DetectionHelpersAnswerFromTheCollidersAround()
    {
        PlayerControllerPrototype p = Level();
        // The wall's left face is at x 5.5, and it stands from y 0 to 4.
        PlayerScene.Block("Wall", new Vector2(6, 2), new Vector2(1, 4));
        LayerMask map = PlayerScene.Mask("Map");
        // The ground's top is at y 0: 0.03 above it counts as floor, while 0.1 does not.
        Assert.True(BoltExtensions.FloorCheck(new Vector2(4, 0.03f), map));
        Assert.False(BoltExtensions.FloorCheck(new Vector2(4, 0.1f), map));
        // At x 5.47, the wall is found when checking to the right but not to the left.
        Assert.True(BoltExtensions.WallCheck(new Vector2(5.47f, 1), map, true));
        Assert.False(BoltExtensions.WallCheck(new Vector2(5.47f, 1), map, false));

        Transform crab = new GameObject("Crab").transform;
        crab.position = new Vector3(4, 0.5f, 0);
        GroundDetector feet = crab.gameObject.AddComponent<GroundDetector>();
        // From y 0.5, a box of this size reaches down to the ground.
        feet.groundSize = new Vector2(0.5f, -1);
        Assert.True(feet.Grounded());
        // The offset (1.6, 0) from the crab at (4, 0.5) lands at (5.6, 0.5), inside the wall.
        Assert.True(BoltExtensions.DetectArea(new Vector2(1.6f, 0), new Vector2(0.5f, 0.5f), crab));
        // The offset (-4, 0.5) from (4, 0.5) gives (0, 1), where the player stands; (4, 0.5) gives
        // (8, 1), where nothing is.
        Assert.True(BoltExtensions.DetectPlayer(new Vector2(-4, 0.5f), Vector2.one, crab));
        Assert.False(BoltExtensions.DetectPlayer(new Vector2(4, 0.5f), Vector2.one, crab));
        // With false the player's world position comes back, and with true the position relative
        // to the crab: (0, 1) - (4, 0.5) = (-4, 0.5).
        Assert.Equal(new Vector2(0, 1), BoltExtensions.GetPlayerPosition(false, crab));
        Assert.Equal(new Vector2(-4, 0.5f), BoltExtensions.GetPlayerPosition(true, crab));
        // The crab faces right while the player is to its left.
        Assert.False(BoltExtensions.GetFacingPayer(crab));
        // A wall ahead and ground behind: turning is worth it.
        Assert.True(BoltExtensions.AdvancedTurnCheck(crab, new Vector2(0.5f, 0.5f), new Vector2(1.6f, 0), new Vector2(0.5f, 0.5f), new Vector2(1, -0.6f)));
        Assert.True(BoltExtensions.GetFacingRight(crab));
        BoltExtensions.SetLeftRight(false, crab);
        Assert.True(BoltExtensions.GetFacingPayer(crab));
        // Once the crab faces left, the same check no longer asks for a turn.
        Assert.False(BoltExtensions.AdvancedTurnCheck(crab, new Vector2(0.5f, 0.5f), new Vector2(1.6f, 0), new Vector2(0.5f, 0.5f), new Vector2(1, -0.6f)));
        // Unmasked, its casts also meet the camera zone's trigger; above the level there is nothing.
        crab.position = new Vector3(4, 40, 0);
        Assert.False(feet.Grounded());
    }

    [Fact]
    public void J19_KeyItemDropperLandsAndDropsItsKey()
    {
        // Only ground is built, with no player.
        PlayerScene.Ground();
        GameObject go = new GameObject("Dropper");
        go.SetActive(false);
        go.transform.position = new Vector3(2, 3, 0);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        KeyItemDropper dropper = go.AddComponent<KeyItemDropper>();
        // The dropper starts with an upward push of 4, so it first rises above y 3.
        PlayerScene.Set(dropper, "startingVelocity", new Vector2(0, 4));
        GameObject key = new GameObject("Key");
        key.transform.SetParent(go.transform, false);
        key.transform.localScale = new Vector3(2, 2, 1);
        key.SetActive(false);
        PlayerScene.Set(dropper, "keyItem", key);
        go.SetActive(true);
        EngineHost.Frames(10);
        Assert.True(go.transform.position.y > 3);
        Time.timeScale = 3; // several fixed steps a frame, before its destroy takes effect
        for (int i = 0; i < 200 && dropper != null; i++) EngineHost.Frame();
        // The dropper removes itself once it has landed and leaves exactly one copy of its key.
        Assert.True(dropper == null);
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Key(Clone)");
        GameObject dropped = GameObject.Find("Key(Clone)");
        // The copy is active and has no parent. It sits at (2, 0.25), on the ground where the
        // dropper's 0.5-high box came down, and keeps the world scale (2, 2, 1).
        Assert.True(dropped.activeInHierarchy && dropped.transform.parent == null);
        Assert.True(new Vector3(2, 0.25f, 0) == dropped.transform.position);
        Assert.Equal(new Vector3(2, 2, 1), dropped.transform.localScale);
    }
}
