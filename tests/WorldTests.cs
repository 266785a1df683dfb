/*
 * Exercises combat and world objects by building small scenes in code and hitting them through
 * CombatData.DamageEntity: shields and child hurtboxes, enemies and their death effects, breakable
 * walls and props, levers, spawners, a challenge arena and the crab boss. Prefab-like objects are
 * made as active children of an inactive holder from Templates, so clones come out active while
 * the originals stay hidden. Tests of saving create the GameManager from Resources, register a
 * scene with EngineHost.AddScene, Enter it, act, and Enter it again to see what the flags saved in
 * genericSaveBool keep away.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Dir = CombatData.AttackDirection;

public class WorldTests : PlayerTest
{
    /// <summary>
    /// SetParent with worldPositionStays false makes x and y a position relative to the parent;
    /// with no parent they are world coordinates.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    // A scene holds its templates, active, under an inactive holder, so their clones come out active.
    static Transform Templates()
    {
        GameObject holder = new GameObject("Templates");
        holder.SetActive(false);
        return holder.transform;
    }

    /// <summary>
    /// FindObjectsOfType skips inactive objects, so templates and hidden children are not counted,
    /// only active ones.
    /// </summary>
    static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

    /// <summary>
    /// The prefab supplies GameManager.instance and the save data the save checks read.
    /// </summary>
    static void NewGameManager() { Object.Instantiate(Resources.Load<GameObject>("GameManager")); }

    // Builds the scene and enters it, so its objects have started.
    static void Enter(string scene)
    {
        // Loading the same name again rebuilds the scene from its registered action, which is how
        // tests see saved state remove objects on a second visit.
        SceneManager.LoadScene(scene);
        EngineHost.Frames(2);
    }

    [Fact]
    public void J20_DamageEntityRoutesHitsThroughChildrenAndShields()
    {
        // Knight body with a horizontal breakable shield that breaks after two hits, a helm child
        // with an upward shield and its own Enemy, and an inactive child Enemy.
        Transform templates = Templates();
        GameObject knight = Obj("Knight");
        Enemy body = knight.AddComponent<Enemy>();
        ShieldColliderBreakable shield = knight.AddComponent<ShieldColliderBreakable>();
        shield.ShieldDirection = Dir.Horizontal;
        Set(shield, "hitsToBreak", 2);
        Set(shield, "effectOnHit", Obj("Spark", templates));
        GameObject helm = Obj("Helm", knight.transform);
        helm.AddComponent<ShieldCollider>().ShieldDirection = Dir.Up;
        Enemy helmHurtbox = helm.AddComponent<Enemy>();
        GameObject sleeping = Obj("Sleeping", knight.transform);
        Enemy sleeper = sleeping.AddComponent<Enemy>();
        sleeping.SetActive(false);
        EngineHost.Frame();

        // A rightward hit of 3 is blocked by the body's horizontal shield, which leaves a Spark at
        // the given point (1, 0), yet reaches the helm: 10 to 7.
        CombatData.DamageEntity(knight, Dir.Right, 3, true, false, new Vector2(1, 0));
        Assert.Equal(7, helmHurtbox.HP);
        Assert.Equal(0, sleeper.HP); // inactive: not started and not hit
        Assert.Equal(10, body.HP);
        Assert.True(new Vector3(1, 0, 0) == GameObject.Find("Spark(Clone)").transform.position);
        // An upward hit of 2 is stopped by the helm's upward shield and lands on the body: 10 to
        // 8.
        CombatData.DamageEntity(knight, Dir.Up, 2, true);
        Assert.Equal(7, helmHurtbox.HP);
        Assert.Equal(8, body.HP);
        // This leftward hit is the shield's second and disables it; the next one reaches the body,
        // 8 to 7. Only the two hits the shield took made sparks.
        CombatData.DamageEntity(knight, Dir.Left, 1);
        Assert.False(shield.enabled);
        CombatData.DamageEntity(knight, Dir.Left, 1);
        Assert.Equal(7, body.HP);
        Assert.Equal(2, Count("Spark(Clone)"));

        // Axis directions align with both of their ends and Directionless with anything, while
        // opposite ends do not; Horizontal maps to left, Vertical to up, and an axis is its own
        // opposite.
        Assert.True(CombatData.DirectionsAlign(Dir.Vertical, Dir.Down) && CombatData.DirectionsAlign(Dir.Right, Dir.Directionless));
        Assert.False(CombatData.DirectionsAlign(Dir.Left, Dir.Right));
        Assert.Equal(Vector2.left, CombatData.CombatDirToVector(Dir.Horizontal));
        Assert.Equal(Vector2.up, CombatData.CombatDirToVector(Dir.Vertical));
        Assert.Equal(Dir.Left, CombatData.OppositeAttackDirection(Dir.Right));
        Assert.Equal(Dir.Vertical, CombatData.OppositeAttackDirection(Dir.Vertical));
    }

    [Fact]
    public void J21_EnemyFlashesTakesDamageAndDiesIntoCorpseEffectAndSave()
    {
        NewGameManager();
        EngineHost.AddScene("Cave", () =>
        {
            Transform templates = Templates();
            GameObject crawler = Obj("Crawler", null, 3, 1);
            crawler.AddComponent<SpriteRenderer>().color = Color.red;
            Enemy enemy = crawler.AddComponent<Enemy>();
            enemy.destroyOnDeath = true;
            enemy.capDamage = true;
            Set(enemy, "maxHP", 3);
            GameObject corpse = Obj("Corpse", crawler.transform);
            corpse.AddComponent<StandardCorpse>();
            corpse.AddComponent<Rigidbody2D>();
            corpse.SetActive(false);
            EnemyCorpseSpawner spawner = crawler.AddComponent<EnemyCorpseSpawner>();
            Set(spawner, "corpse", corpse);
            Set(spawner, "speed", 4f);
            Set(spawner, "boost", 3f);
            Set(spawner, "scaler", new Vector2(1, 0.5f));
            Set(crawler.AddComponent<EnemyEffectOnHit>(), "effect", Obj("Spark", templates));
            Set(crawler.AddComponent<EnemyDiePermanent>(), "enemy", enemy).myName = "crawler";
        });
        Enter("Cave");
        GameObject crawler = GameObject.Find("Crawler");
        Enemy enemy = crawler.GetComponent<Enemy>();
        SpriteRenderer sprite = crawler.GetComponent<SpriteRenderer>();

        // An invulnerable enemy neither flashes nor spawns the hit effect; with canTakeDamage off
        // its HP stays at 3.
        enemy.isInvulnerable = true;
        CombatData.DamageEntity(crawler, Dir.Right, 5);
        Assert.Equal(Color.red, sprite.color);
        Assert.Equal(0, Count("Spark(Clone)"));
        enemy.isInvulnerable = false;
        enemy.canTakeDamage = false;
        CombatData.DamageEntity(crawler, Dir.Right, 5);
        Assert.Equal(3, enemy.HP);
        enemy.canTakeDamage = true;
        // capDamage with maxHP 3 makes a hit of 5 cost one point, 3 to 2, and the hit flashes the
        // sprite white.
        CombatData.DamageEntity(crawler, Dir.Left, 5);
        Assert.Equal(2, enemy.HP);
        Assert.Equal(Color.white, sprite.color);
        // A hit from the left turns the effect 180 degrees about z.
        Assert.Equal(180f, Object.FindObjectsOfType<Transform>().Last(t => t.name == "Spark(Clone)").eulerAngles.z, 3);
        // Within 8 frames of a hit the flash has ended, red is back and no FlashColor component
        // remains.
        EngineHost.Frames(4);
        CombatData.DamageEntity(crawler, Dir.Up, 5);
        EngineHost.Frames(8);
        Assert.Equal(Color.red, sprite.color);
        Assert.Null(crawler.GetComponent<FlashColor>());

        // At HP 1 one more point kills: the corpse child is detached, told the hit came from the
        // right and launched at (4, 3), given speed 4, boost 3 and scaler (1, 0.5).
        CombatData.DamageEntity(crawler, Dir.Right, 1);
        GameObject corpse = GameObject.Find("Corpse");
        Assert.Null(corpse.transform.parent);
        Assert.Equal(Dir.Right, corpse.GetComponent<StandardCorpse>().dir);
        Assert.True(new Vector2(4, 3) == corpse.GetComponent<Rigidbody2D>().velocity);
        // One frame later the crawler is gone while the detached corpse stays; its saved key is
        // myName joined with the scene name, and re-entering the scene leaves the crawler out.
        EngineHost.Frame();
        Assert.True(crawler == null && corpse != null);
        Assert.Contains("crawler_Cave", GameManager.instance.data.genericSaveBool);
        Enter("Cave");
        Assert.Null(GameObject.Find("Crawler"));
    }

    [Fact]
    public void J22_BreakableWallCountsItsHitsAndStaysBrokenAndPropsBreak()
    {
        NewGameManager();
        AudioClip crash = AudioClip.Create("crash", 4410, 1, 44100, false);
        EngineHost.AddScene("Ruins", () =>
        {
            Transform templates = Templates();
            BreakableWall wall = Obj("Floor", null, 0, -2).AddComponent<BreakableWall>();
            wall.directionExclusive = true;
            wall.direction = Dir.Down;
            wall.hitsToBreak = 2;
            wall.myName = "floor";
            wall.saveBroken = true;
            Obj("Crack", null, -4, 0).AddComponent<BreakableWall>().myName = "crack"; // not saved
            Set(wall, "effectOnHit", Obj("Chip", templates));
            DestructibleProp prop = Obj("Crate", null, 4, 0).AddComponent<DestructibleProp>();
            Set(prop, "effect", Obj("Dust", templates));
            Set(prop, "clip", crash);
            Set(prop, "clipVolume", 1f);
        });
        Enter("Ruins");
        GameObject floor = GameObject.Find("Floor");
        BreakableWall wall = floor.GetComponent<BreakableWall>();

        // With directionExclusive set and direction Down, the leftward hit is ignored and the
        // downward one counts, 2 to 1.
        CombatData.DamageEntity(floor, Dir.Left);
        CombatData.DamageEntity(floor, Dir.Down);
        Assert.Equal(1, wall.hitsToBreak);
        // With exclusivity off, a further downward hit is expected to leave the count at 1 and a
        // rightward one to break the wall, with two Chip clones in all.
        wall.directionExclusive = false;
        CombatData.DamageEntity(floor, Dir.Down);
        Assert.Equal(1, wall.hitsToBreak);
        CombatData.DamageEntity(floor, Dir.Right);
        Assert.Equal(2, Count("Chip(Clone)"));

        // The crate plays its clip with no source, recorded under a null key.
        CombatData.DamageEntity(GameObject.Find("Crate"), Dir.Right);
        CombatData.DamageEntity(GameObject.Find("Crack"), Dir.Right);
        Assert.Contains(EngineHost.PlayedSounds, s => s.Key == null && s.Value == crash);
        // Broken objects are gone after the frame, the crate's Dust left where it stood. Only the
        // floor, with saveBroken, is recorded, so on re-entry the floor stays gone while the crate
        // and crack return.
        EngineHost.Frame();
        Assert.Null(GameObject.Find("Floor"));
        Assert.Null(GameObject.Find("Crate") ?? GameObject.Find("Crack"));
        Assert.True(new Vector3(4, 0, 0) == GameObject.Find("Dust(Clone)").transform.position);
        Assert.Contains("floor_breakableDoor_Ruins", GameManager.instance.data.genericSaveBool);
        Enter("Ruins");
        Assert.Null(GameObject.Find("Floor"));
        Assert.NotNull(GameObject.Find("Crate"));
        Assert.NotNull(GameObject.Find("Crack"));
    }

    [Fact]
    public void J23_LeverFlipsOnHitsAndDrivesTheGateAnimator()
    {
        GameObject leverObject = Obj("Lever");
        leverObject.AddComponent<Enemy>();
        Animator leverAnim = leverObject.AddComponent<Animator>();
        Lever lever = leverObject.AddComponent<Lever>();
        GameObject gate = Obj("Gate", null, 5, 0);
        LeverBasedAnimator driver = gate.AddComponent<LeverBasedAnimator>();
        driver.lever = lever;
        driver.boolToControl = "open";
        driver.animToControl = gate.AddComponent<Animator>();
        EngineHost.Frame();

        // The lever is hit through its Enemy; after a leftward then a rightward hit it is flipped,
        // and the gate's bool follows one frame later.
        CombatData.DamageEntity(leverObject, Dir.Left);
        CombatData.DamageEntity(leverObject, Dir.Right);
        Assert.True(lever.flipped && leverAnim.GetBool("flipped"));
        EngineHost.Frame();
        Assert.True(driver.animToControl.GetBool("open"));
        // multiFlip lets a further hit flip the lever back; invert makes the gate's bool the
        // opposite of the lever's state on the next frame.
        Set(lever, "multiFlip", true);
        CombatData.DamageEntity(leverObject, Dir.Left);
        Assert.False(lever.flipped || leverAnim.GetBool("flipped"));
        EngineHost.Frame();
        Assert.False(driver.animToControl.GetBool("open"));
        driver.invert = true;
        EngineHost.Frame();
        Assert.True(driver.animToControl.GetBool("open"));
    }

    [Fact]
    public void J24_DeadPilotDropsItsItemAndSpawnedEnemyTakesItsSpawnerAlong()
    {
        // Two separate sprites so Assert.Same can tell which one is shown.
        Sprite normal = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
        Sprite hurt = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
        AudioClip clank = AudioClip.Create("clank", 4410, 1, 44100, false);
        GameObject pilot = Obj("Pilot", null, 2, 0);
        pilot.AddComponent<Enemy>();
        SpriteRenderer rend = pilot.AddComponent<SpriteRenderer>();
        rend.sprite = normal;
        AudioSource source = pilot.AddComponent<AudioSource>();
        GameObject key = Obj("Key", pilot.transform);
        key.SetActive(false);
        DeadPilot deadPilot = pilot.AddComponent<DeadPilot>();
        Set(deadPilot, "normalSprite", normal);
        Set(deadPilot, "hitSprite", hurt);
        Set(deadPilot, "hitSound", clank);
        Set(deadPilot, "source", source);
        Set(deadPilot, "itemDrop", key);
        // Two hits kill: the first swaps to the hit sprite and plays the clank, and 25 frames
        // later the normal sprite is back.
        deadPilot.hits = 2;
        Transform templates = Templates();
        Enemy bug = Obj("Bug", templates).AddComponent<Enemy>();
        bug.destroyOnDeath = true;
        GameObject nest = Obj("Nest", null, -6, 1);
        nest.AddComponent<EnemySpawner>().enemy = bug.gameObject;
        EngineHost.Frame();

        CombatData.DamageEntity(pilot, Dir.Right);
        EngineHost.Frame();
        Assert.Same(hurt, rend.sprite);
        Assert.True(source.isPlaying && source.clip == clank);
        EngineHost.Frames(25);
        Assert.Same(normal, rend.sprite);
        CombatData.DamageEntity(pilot, Dir.Right);
        Time.timeScale = 3; // several fixed steps before its destroy takes effect
        EngineHost.Frame();
        Time.timeScale = 1;
        Assert.True(pilot == null);
        // The dropped item is a clone of the inactive key, placed at the pilot's position (2, 0).
        Assert.Equal(1, Count("Key(Clone)"));
        Assert.True(new Vector3(2, 0, 0) == GameObject.Find("Key(Clone)").transform.position);

        // SpawnAndDie clones the bug template at the nest; killing that clone with 10 damage also
        // destroys the nest within two frames.
        nest.GetComponent<EnemySpawner>().SpawnAndDie();
        GameObject spawned = GameObject.Find("Bug(Clone)");
        Assert.True(new Vector3(-6, 1, 0) == spawned.transform.position);
        EngineHost.Frame();
        CombatData.DamageEntity(spawned, Dir.Up, 10);
        EngineHost.Frames(2);
        Assert.True(spawned == null && nest == null);
    }

    [Fact]
    public void J25_ChallengeAreaClosesRunsItsWavesAndStaysBeaten()
    {
        NewGameManager();
        // A four-second looping clip for the arena's extra music layer.
        AudioClip drums = AudioClip.Create("drums", 44100 * 4, 1, 44100, false);
        EngineHost.AddScene("Arena", () =>
        {
            PlayerScene.Build(-10);
            GameObject arena = Obj("Arena", null, 0, 1);
            arena.AddComponent<BoxCollider2D>().size = new Vector2(8, 4);
            arena.GetComponent<BoxCollider2D>().isTrigger = true;
            ChallengeArea area = arena.AddComponent<ChallengeArea>();
            Set(area, "gates", new[] { Obj("GateL", null, -4, 1).AddComponent<Animator>(), Obj("GateR", null, 4, 1).AddComponent<Animator>() });
            AudioSource music = Obj("Drums").AddComponent<AudioSource>();
            music.clip = drums;
            music.loop = true;
            Set(area, "musicPlayer", music.gameObject.AddComponent<AmbientMusicExtraLayer>());
            // Two waves, Crab1 and Crab2 then Crab3, all inside the arena and inactive until their
            // wave; endwaveCount is 1 for the two-crab wave and 0 for the last.
            foreach (string[] wave in new[] { new[] { "Crab1", "Crab2" }, new[] { "Crab3" } })
            {
                var enemies = wave.Select(n => Obj(n, null, 1, 1)).ToArray();
                foreach (GameObject e in enemies)
                {
                    e.AddComponent<Enemy>().destroyOnDeath = true;
                    e.SetActive(false);
                }
                area.waves.Add(new ChallangeAreaWave { endwaveCount = wave.Length == 2 ? 1 : 0, Enemies = enemies });
            }
        });
        Enter("Arena");
        Animator[] gates = { GameObject.Find("GateL").GetComponent<Animator>(), GameObject.Find("GateR").GetComponent<Animator>() };
        AmbientMusicExtraLayer layer = Object.FindObjectOfType<AmbientMusicExtraLayer>();
        // Before the player enters the gates stand open and no crab is active.
        Assert.True(gates.All(g => g.GetBool("open")));
        Assert.Null(GameObject.Find("Crab1"));

        // Moving the player into the 8 x 4 trigger around (0, 1) starts the fight: gates close,
        // the music layer plays, and only the first wave is active.
        GameObject.FindWithTag("Player").transform.position = new Vector3(0, 1, 0);
        EngineHost.Frames(10);
        Assert.DoesNotContain(gates, g => g.GetBool("open"));
        Assert.True(layer.isPlaying && layer.GetComponent<AudioSource>().volume > 0.15f);
        Assert.Null(GameObject.Find("Crab3"));
        CombatData.DamageEntity(GameObject.Find("Crab1"), Dir.Right, 10);
        EngineHost.Frames(2);
        // Right after Crab2's fatal hit Crab3 is active and the gates stay shut; its death opens
        // them, stops the music and saves Arena_ChallengeArea.
        CombatData.DamageEntity(GameObject.Find("Crab2"), Dir.Right, 10);
        Assert.DoesNotContain(gates, g => g.GetBool("open"));
        CombatData.DamageEntity(GameObject.Find("Crab3"), Dir.Right, 10);
        EngineHost.Frames(5);
        Assert.True(gates.All(g => g.GetBool("open")));
        Assert.False(layer.isPlaying);
        Assert.Contains("Arena_ChallengeArea", GameManager.instance.data.genericSaveBool);

        // On re-entry the saved flag keeps the arena away and the gates open.
        Enter("Arena");
        Assert.Null(GameObject.Find("Arena"));
        Assert.True(GameObject.Find("GateL").GetComponent<Animator>().GetBool("open"));
    }

    /// <summary>
    /// Every clip state of the boss's animator; the first seven must all be visited before both
    /// attacks have happened.
    /// </summary>
    static readonly string[] crabStates = { "BigCrab_Idle", "BigCrab_Walk", "BigCrab_Turn", "BigCrab_Attack", "BigCrab_Attack_Shock", "BigCrab_Dig", "BigCrab_Jump", "BigCrab_Death", "BigCrab_Dead" };

    [Fact]
    public void J26_CrabBossTurnsWalksJumpsAttacksAndDies()
    {
        // A fixed seed makes the boss's random choices repeat from run to run.
        Random.InitState(5);
        Transform player = PlayerScene.Build(-8, true).transform;
        GameManager.instance.data.maxHP = 30;
        Transform templates = Templates();
        GameObject wave = Obj("Shockwave", templates);
        GameObject rock = Obj("Rock", templates);
        foreach (GameObject hurts in new[] { wave, rock })
        {
            hurts.AddComponent<BoxCollider2D>().isTrigger = true;
            hurts.AddComponent<DamagingCollider>();
        }
        wave.AddComponent<Shockwave>();
        rock.AddComponent<Projectile>();
        GameObject crab = Obj("Crab", null, 0, 1);
        crab.layer = PlayerScene.Layer("Enemy");
        crab.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        crab.AddComponent<BoxCollider2D>().size = new Vector2(3, 2);
        Enemy enemy = crab.AddComponent<Enemy>();
        Set(enemy, "maxHP", 6);
        DamagingCollider claws = crab.AddComponent<DamagingCollider>();
        AudioSource voice = crab.AddComponent<AudioSource>();
        ProtocrabBossSounds sounds = crab.AddComponent<ProtocrabBossSounds>();
        AudioClip[] rolls = { AudioClip.Create("roll1", 441, 1, 44100, false), AudioClip.Create("roll2", 441, 1, 44100, false) };
        Set(sounds, "rollClips", rolls);
        Set(sounds, "dieClip", AudioClip.Create("die", 441, 1, 44100, false));
        sounds.source = voice;
        GameObject body = Obj("Body", crab.transform);
        Animator anim = body.AddComponent<Animator>();
        // The controller: every clip ends in an empty state whose entry asks the crab what next.
        foreach (string clip in crabStates)
        {
            // Turn lasts 0.3 s, Death 1 s and the rest 0.6 s; Dead has no exit, so the boss stays
            // in it.
            float length = clip == "BigCrab_Turn" ? 0.3f : clip == "BigCrab_Death" ? 1 : 0.6f;
            EngineHost.AddAnimatorState(anim, clip, length, clip == "BigCrab_Dead" ? null : "Next", ScriptableObject.CreateInstance<AnimStateExitMessage>());
        }
        // Clip states carry an exit message and Next an enter message, both ScriptableObject
        // behaviours made here.
        EngineHost.AddAnimatorState(anim, "Next", 1, null, ScriptableObject.CreateInstance<AnimStateEnterMessage>());
        GameObject relic = Obj("Relic", null, 2, 1);
        CrabBoss boss = crab.AddComponent<CrabBoss>();
        boss.crabObject = body;
        boss.itemDrop = relic;
        Set(boss, "groundOffset", new Vector2(0, -1.2f));
        Set(boss, "groundSize", new Vector2(1, 0.5f));
        Set(boss, "groundLayer", PlayerScene.Mask("Map"));
        Set(boss, "shockwave", wave);
        // shockPoint's x is mirrored by facing, as the check of the wave at 1.5 on either side
        // shows.
        Set(boss, "shockPoint", new Vector2(1.5f, -0.8f));
        Set(boss, "projectile", rock);
        Set(boss, "projectilePoint", new Vector2(1, 1));
        // Name of the current clip state, or null while the animator is in Next.
        System.Func<string> state = () => crabStates.FirstOrDefault(n => anim.GetCurrentAnimatorStateInfo(0).IsName(n));

        var seen = new HashSet<string>();
        Shockwave sent = null;
        Projectile thrown = null;
        float waveX = 0;
        // Runs until both a shockwave and a projectile exist, at most 1500 frames; seen collects
        // every state on the way, null included.
        for (int i = 0; i < 1500 && (sent == null || thrown == null); i++)
        {
            EngineHost.Frame();
            seen.Add(state());
            // Each is sent as its attack clip ends, when the crab goes back to idle.
            if (sent == null && (sent = Object.FindObjectOfType<Shockwave>()) != null)
            {
                Assert.Equal("BigCrab_Idle", state());
                Assert.Equal(boss.facingRight, sent.goingRight);
                waveX = sent.transform.position.x;
                Assert.Equal(crab.transform.position.x + (boss.facingRight ? 1.5f : -1.5f), waveX, 3);
            }
            if (thrown == null && (thrown = Object.FindObjectOfType<Projectile>()) != null)
            {
                Assert.Equal("BigCrab_Idle", state());
                Assert.True(thrown.velocity == ((Vector2)(player.position - thrown.transform.position)).normalized);
            }
        }
        // Assert.Subset takes the superset first: each of Idle through Jump must be in seen.
        Assert.Subset(seen, new HashSet<string>(crabStates.Take(7)));
        Assert.True(sent != null && thrown != null);
        EngineHost.Frames(5);
        // Five frames later the wave has moved the way it was sent.
        Assert.Equal(sent.goingRight ? 1f : -1f, System.Math.Sign(sent.transform.position.x - waveX));
        // Far off on the right, then behind it while it walks: its next walk heads left, to the player.
        player.position = crab.transform.position + new Vector3(12, 0, 0);
        for (int i = 0; i < 600 && !(state() == "BigCrab_Walk" && boss.facingRight); i++) EngineHost.Frame();
        player.position = crab.transform.position + new Vector3(-12, 0, 0);
        // Thirty-one frames after the player moves behind, the crab is expected still to face
        // right yet move left by more than 0.5 over the next 10 frames.
        EngineHost.Frames(31);
        float walkX = crab.transform.position.x;
        EngineHost.Frames(10);
        Assert.True(boss.facingRight && crab.transform.position.x < walkX - 0.5f);

        // Six damage equals maxHP 6: during Death the claws still hurt and the relic stays hidden,
        // and 60 frames later Dead has turned the claws off and shown the relic.
        CombatData.DamageEntity(crab, Dir.Right, 6);
        EngineHost.Frame();
        Assert.Equal("BigCrab_Death", state());
        Assert.True(claws.enabled && !relic.activeSelf);
        EngineHost.Frames(60);
        Assert.Equal("BigCrab_Dead", state());
        Assert.True(crab.GetComponent<Rigidbody2D>().velocity == Vector2.zero); // friction ended the slide of its last jump
        Assert.False(claws.enabled);
        Assert.True(relic.activeSelf);
        // PlayRoll takes one of the two roll clips and PlayDie the die clip, recorded as the last
        // two sounds.
        sounds.PlayRoll();
        sounds.PlayDie();
        Assert.Contains(EngineHost.PlayedSounds[EngineHost.PlayedSounds.Count - 2].Value, rolls);
        Assert.Equal("die", EngineHost.PlayedSounds.Last().Value.name);
    }
}
