// The host's part that Unity plays for the game: the prefabs, the menu and the levels, and the
// commands that press keys, click buttons and step frames. Missing art is a blank SpriteRenderer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Game
{
    /// <summary>
    /// Masks below are built as 1 &lt;&lt; layer, so Environment alone is 256 and PlayerLayer 512.
    /// </summary>
    const int Environment = 8, PlayerLayer = 9;
    /// <summary>
    /// Once set, this also tells Build it has run, so later calls return at once.
    /// </summary>
    static Transform prefabs;
    static GameObject explosion, remains, pistolPickup, rocketPickup;
    static Rigidbody2D hatPickup;
    static Projectile bullet, rocket;
    static Block block;
    static PlayerManager player1, player2;

    // Builds the prefabs under one inactive holder kept across loads, and registers the scenes.
    public static void Build()
    {
        if (prefabs != null)
            return;
        var holder = new GameObject("Prefabs");
        // The holder is inactive before any child is added, so AddComponent wakes nothing under
        // it. Prefabs get no Awake or Update and live only through clones made by Instantiate.
        holder.SetActive(false);
        // The holder is kept, so scene loads, which kill every other root, leave the prefabs in
        // place.
        Object.DontDestroyOnLoad(holder);
        prefabs = holder.transform;
        // Order matters: Shot and MakeBlock read explosion, Player reads remains, the shots, block
        // and pickups, and Level reads the players. Anything read before it is built would be
        // stored as null.
        explosion = Effect("Explosion", 0.5f);
        remains = Effect("Remains", 2);
        bullet = Shot("Bullet", 0.1f, 2, 0, 0);
        rocket = Shot("Rocket", 0.3f, 4, 2, 40);
        block = MakeBlock();
        pistolPickup = Pickup("PistolPickup", "Pickup", 0);
        rocketPickup = Pickup("RocketPickup", "Pickup", 1);
        // Tag BuildHat skips the RespawnPickup and WeaponPickup branch of Pickup, so HatPickup is
        // its only script.
        GameObject hat = Pickup("BuildHatPickup", "BuildHat", 0);
        hat.AddComponent<HatPickup>();
        // The prefab is held through its Rigidbody2D. Instantiating a component clones its whole
        // GameObject and returns the clone's matching component.
        hatPickup = hat.GetComponent<Rigidbody2D>();
        player1 = Player("Player1", true);
        player2 = Player("Player2", false);
        // These are stored for Resources.Load by name, and killTime 0 leaves them without
        // TimedDestruct.
        Engine.AddResource("P1wins", Effect("P1wins", 0));
        Engine.AddResource("P2wins", Effect("P2wins", 0));
        // Scene index follows registration order: Menu is 0, the scene Program loads first, and
        // Scene1 to Scene5 are 1 to 5.
        Engine.AddScene("Menu", Menu);
        for (int i = 1; i <= 5; i++)
            Engine.AddScene("Scene" + i, Level);
    }

    /// <summary>
    /// Parent is set before localPosition, so x and y are relative to it. A null parent makes a
    /// root, which Screen lists while it is active.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, string tag = "Untagged", int layer = 0)
    {
        var g = new GameObject(name) { tag = tag, layer = layer };
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static BoxCollider2D Box(GameObject g, float width, float height, bool trigger = false)
    {
        var box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static GameObject Effect(string name, float killTime)
    {
        GameObject g = Make(name, prefabs, 0, 0);
        g.AddComponent<SpriteRenderer>();
        if (killTime > 0)
            g.AddComponent<TimedDestruct>().killTime = killTime;
        return g;
    }

    static Projectile Shot(string name, float radius, float gravity, float splashRadius, float splashDamage)
    {
        var p = Make(name, prefabs, 0, 0).AddComponent<Projectile>();
        p.sprite = p.gameObject.AddComponent<SpriteRenderer>();
        p.radius = radius;
        p.gravity = gravity;
        // Hits both layers: 1 << 8 | 1 << 9 = 256 + 512 = 768.
        p.mask = 1 << Environment | 1 << PlayerLayer;
        p.deathPrefab = explosion;
        p.damagingTags = new List<string> { "Player", "Block" };
        p.splashRadius = splashRadius;
        p.splashDamage = splashDamage;
        return p;
    }

    static Block MakeBlock()
    {
        // Tag Block is in every shot's damagingTags. The Environment layer is in the shot mask,
        // the player's environmentMask and the block's own blockMask.
        var b = Make("Block", prefabs, 0, 0, "Block", Environment).AddComponent<Block>();
        b.body = b.gameObject.AddComponent<Rigidbody2D>();
        b.col = Box(b.gameObject, 1, 1);
        b.audio = b.gameObject.AddComponent<AudioSource>();
        b.audio.clip = Clip("block");
        b.blockMask = 1 << Environment;
        b.velocityThreshold = 0.1f;
        var health = b.gameObject.AddComponent<Health>();
        health.currentHealth = health.maxHealth = 100;
        health.DeadPrefab = explosion;
        b.gameObject.AddComponent<SpriteRenderer>();
        return b;
    }

    // A falling pickup that comes back from a death zone, with a trigger child that players touch.
    static GameObject Pickup(string name, string tag, int weaponIndex)
    {
        GameObject g = Make(name, prefabs, 0, 0, tag);
        g.AddComponent<Rigidbody2D>();
        Box(g, 0.6f, 0.4f);
        g.AddComponent<SpriteRenderer>();
        GameObject trigger = Make("Trigger", g.transform, 0, 0, tag);
        Box(trigger, 2, 2, true);
        // Only tag Pickup gets respawning and a WeaponPickup on the trigger child, whose
        // weaponIndex is a slot in PlayerManager.Weapons.
        if (tag == "Pickup")
        {
            g.AddComponent<RespawnPickup>();
            trigger.AddComponent<WeaponPickup>().weaponIndex = weaponIndex;
        }
        return g;
    }

    static PlayerManager Player(string name, bool isPlayer1)
    {
        GameObject g = Make(name, prefabs, 0, 0, "Player", PlayerLayer);
        g.AddComponent<KeyboardInput>();
        var body = g.AddComponent<Rigidbody2D>();
        BoxCollider2D col = Box(g, 0.8f, 1);
        var manager = g.AddComponent<PlayerManager>();
        var movement = g.AddComponent<PlayerMovement>();
        movement.body = body;
        movement.col = col;
        movement.maxMoveSpeed = new Vector2(8, 15);
        movement.speed = 5;
        movement.acceleration = 40;
        movement.inAirAcceleration = 20;
        movement.jumpForce = 8;
        movement.wallJumpForce = 9;
        movement.environmentMask = 1 << Environment;
        var health = g.AddComponent<Health>();
        health.currentHealth = health.maxHealth = 100;
        health.DeadPrefab = remains;
        g.AddComponent<AudioSource>();

        GameObject sprite = Make("Sprite", g.transform, 0, 0);
        var animator = sprite.AddComponent<PlayerAnimator>();
        animator.movement = movement;
        animator.sprite = sprite.AddComponent<SpriteRenderer>();
        animator.animator = sprite.AddComponent<Animator>();
        animator.wallJumpOffset = 0.1f;

        GameObject hat = Make("BuildHat", g.transform, 0, 0.6f);
        // The hat is inactive before its components are added, so PlayerBuildHat gets no Awake
        // until the hat is switched on.
        hat.SetActive(false);
        var buildHat = hat.AddComponent<PlayerBuildHat>();
        buildHat.manager = manager;
        buildHat.sprite = hat.AddComponent<SpriteRenderer>();
        buildHat.walkPosition = new Vector2(0.05f, 0.65f);
        buildHat.lerpSpeed = 10;

        var spawner = g.AddComponent<BlockSpawner>();
        spawner.buildHat = hat;
        spawner.col = col;
        spawner.manager = manager;
        spawner.BlockPrefab = block;

        Gun pistol = MakeGun(g, "Pistol", movement, bullet, 20, 0.25f, new Vector2(15, 1), 0.5f, 0.7f);
        Gun launcher = MakeGun(g, "Rocket launcher", movement, rocket, 50, 1, new Vector2(10, 2), 0, 1.1f);
        // Only the pistol, slot 0, is active at the start.
        launcher.gameObject.SetActive(false);

        manager.BuildHat = hat;
        manager.BuildHatPrefab = hatPickup;
        manager.audioSource = g.GetComponent<AudioSource>();
        manager.hatPickup = Clip("hat");
        // Array position is the weapon index: PistolPickup's weaponIndex 0 selects the pistol, and
        // RocketPickup's 1 selects the launcher.
        manager.Weapons = new[]
        {
            new PlayerManager.Weapon { WeaponObject = pistol.gameObject, DropPrefab = pistolPickup, pickupSound = Clip("pistol pickup") },
            new PlayerManager.Weapon { WeaponObject = launcher.gameObject, DropPrefab = rocketPickup, pickupSound = Clip("rocket pickup") },
        };
        manager.movement = movement;
        manager.player1 = isPlayer1;
        return manager;
    }

    /// <summary>
    /// Each gun is a child at the player's origin. For example, "Rocket launcher" with offset 1.1
    /// gets the clip "Rocket launcher shot" and an offset of (1.1, 0).
    /// </summary>
    static Gun MakeGun(GameObject player, string name, PlayerMovement movement, Projectile shot, float damage, float timeBetweenShots, Vector2 velocity, float yDeviance, float offset)
    {
        var gun = Make(name, player.transform, 0, 0).AddComponent<Gun>();
        gun.movement = movement;
        gun.bulletPrefab = shot;
        gun.shootSound = Clip(name + " shot");
        gun.damage = damage;
        gun.timeBetweenShots = timeBetweenShots;
        gun.projectileVelocity = velocity;
        gun.yDeviance = yDeviance;
        gun.offset = new Vector2(offset, 0);
        gun.walkPosition = new Vector2(0.1f, -0.05f);
        gun.recoil = 0.2f;
        gun.lerpSpeed = 10;
        gun.sprite = gun.gameObject.AddComponent<SpriteRenderer>();
        return gun;
    }

    /// <summary>
    /// The root must be named Menu: Command's click finds it by that name among the roots and sends
    /// the method to LevelSelector, RandomScene and QuitButton.
    /// </summary>
    static void Menu()
    {
        var menu = new GameObject("Menu");
        menu.AddComponent<LevelSelector>();
        menu.AddComponent<RandomScene>();
        menu.AddComponent<QuitButton>();
        var music = new GameObject("Music");
        music.AddComponent<Music>();
        var source = music.AddComponent<AudioSource>();
        source.clip = Clip("music");
        // Menu runs inside the scene load, where AddComponent wakes nothing. Roots wake after the
        // build, so playOnAwake is already true when AudioSource's Awake checks it.
        source.playOnAwake = true;
    }

    // One layout for Scene1..Scene5: a floor with a pit over a death zone, a wall at each end.
    static void Level()
    {
        // Floors at x ±5.5, 8 wide, end at ±1.5, leaving a 3-wide pit above the Death box at y -6.
        // The 12-tall walls at x ±10 span y -1.5 to 10.5.
        foreach (var (name, x, y, width, height, tag) in new[]
        {
            ("Floor", -5.5f, -1f, 8f, 1f, "Untagged"), ("Floor", 5.5f, -1f, 8f, 1f, "Untagged"),
            ("Wall", -10f, 4.5f, 1f, 12f, "Untagged"), ("Wall", 10f, 4.5f, 1f, 12f, "Untagged"), ("Death", 0f, -6f, 30f, 1f, "Death"),
        })
            Box(Make(name, null, x, y, tag, Environment), width, height);
        var controller = new GameObject("GameController").AddComponent<GameController>();
        controller.gameObject.AddComponent<Pausing>();
        controller.player1Prefab = player1;
        controller.player2Prefab = player2;
        // Player 1 spawns on the left, at x -7 or -5, with its goal at x 9; player 2 is the
        // mirror.
        controller.player1Spawnpoints = new[] { Make("P1Spawn", null, -7, 0).transform, Make("P1Spawn", null, -5, 0).transform };
        controller.player2Spawnpoints = new[] { Make("P2Spawn", null, 7, 0).transform, Make("P2Spawn", null, 5, 0).transform };
        controller.player1Goal = Make("P1Goal", null, 9, 0);
        controller.player2Goal = Make("P2Goal", null, -9, 0);
        controller.player1GoalOpen = Make("P1GoalOpen", null, 0, 0);
        controller.player2GoalOpen = Make("P2GoalOpen", null, 0, 0);
        controller.player1GoalOpen.SetActive(false);
        controller.player2GoalOpen.SetActive(false);
        // The clone comes out of the inactive holder as an active root. The rename drops the
        // "(Clone)" suffix that Instantiate adds.
        Object.Instantiate(rocketPickup, new Vector3(-3, 0, 0), Quaternion.identity).name = "RocketPickup";
        // This returns the clone's Rigidbody2D, and naming a component renames its GameObject.
        Object.Instantiate(hatPickup, new Vector3(3, 0, 0), Quaternion.identity).name = "BuildHatPickup";
    }

    // `<frames> [KeyCode ...]` holds those keys for that many frames; `click <method> [argument]`
    // calls that method on the menu's "Menu" object as its button would, or presses the OnGUI
    // button with that label.
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A bare "click" falls through, fails the frame-count parse and prints the usage.
        if (words.Length > 1 && words[0] == "click")
        {
            // In the menu, the method runs on the Menu root as its button would. Elsewhere the
            // name waits in Engine.Click for the GUILayout.Button with that label in the next
            // OnGUI.
            GameObject menu = Engine.Roots.FirstOrDefault(g => g.name == "Menu");
            if (menu != null)
                menu.SendMessage(words[1], words.Length > 2 ? words[2] : null);
            else
                Engine.Click = words[1];
            // Engine clears Click after this frame's OnGUI whether a button took it or not.
            Engine.Step();
            return;
        }
        // Every word is checked before any key is held, so an unknown key name changes nothing. A
        // count of 0 or less steps no frame.
        if (words.Length == 0 || !int.TryParse(words[0], out int frames) || !words.Skip(1).All(k => Enum.TryParse(k, out KeyCode _)))
        {
            Console.WriteLine("commands: <frames> [KeyCode ...] | click <method> [argument]");
            return;
        }
        foreach (string key in words.Skip(1))
            Engine.Keys.Add(Enum.Parse<KeyCode>(key));
        // For example, "30 D Space" holds both keys for 30 frames, 0.6 s of game time at timeScale
        // 1.
        for (int i = 0; i < frames; i++)
            Engine.Step();
        // Release comes after the last frame, whose keysNow still holds the keys. A key given
        // again in the next command is therefore not newly pressed there; a "1" command in between
        // releases it.
        Engine.Keys.Clear();
    }

    // The scene's name, the time, each active root object with its position, and what OnGUI drew.
    public static string Screen()
    {
        var screen = new StringBuilder($"{Engine.Scene} t={Time.time:0.00}\n");
        // Only active roots are listed, so the inactive Prefabs holder and children such as guns
        // never appear.
        foreach (GameObject g in Engine.Roots)
            screen.Append($"  {g.name} {g.transform.position}\n");
        if (Engine.Gui.Count > 0)
            screen.Append("  gui: " + string.Join(" ", Engine.Gui) + "\n");
        return screen.ToString();
    }
}
