// The example host's scene builders: they create what the game's scene files would hold (objects,
// blank placeholder prefabs and assets, layers and collision matrix) and wire the serialized fields
// and UnityEvents. Objects are made in an order where every manager's Instance exists before its users wake.
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using DestroyIt;
using StarterAssets;
using TalmeTec.GridSystem;
using TalmeTec.GridSystem.MainGrid;
using TalmeTec.GridSystem.Puzzle;
using TalmeTec.Inventory;
using TalmeTec.ObjectPoolUtils;
using TalmeTec.Points;
using TalmeTec.Save;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.PlayerLoop;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// Builds each scene from code in place of scene files. Program.Start calls Register before its
/// first SceneManager.LoadScene, so every scene name that gets loaded must be one registered here.
/// Program.Click and Program.Screen later find these objects by the names given in this class.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Physics layer numbers, consecutive from 8. layers() names them by adding an offset to
    /// CHARACTER, so their order must match its names array.
    /// </summary>
    public const int CHARACTER = 8, ENEMY = 9, BUILDING = 10, PLAYER_WEAPON = 11, ENEMY_WEAPON = 12, GROUND = 13;

    public static void Register()
    {
        // Each builder is registered under the exact name SceneManager.LoadScene is given. The
        // three small UI scenes below are inline lambdas.
        Engine.RegisterScene("DestructionScene", destructionScene);
        Engine.RegisterScene("MonsterMakerScene", monsterMakerScene);
        Engine.RegisterScene("TutorialScene", () =>
        {
            // text runs first and creates TutorialCanvas as a side effect, so the GameObject.Find
            // on the next line finds it; swapping the two lines would make Find return null.
            text("TutorialText", canvas("TutorialCanvas"), "Destroy every tower");
            // The listener reads TutorialManager.Instance when clicked, not while the scene is
            // built, so the manager only has to exist by then; the destruction scene creates one.
            button("CloseTutorialButton", GameObject.Find("TutorialCanvas").transform, () => TutorialManager.Instance.hideTutorial());
        });
        Engine.RegisterScene("PauseScene", () =>
        {
            Transform root = canvas("PauseCanvas");
            text("PausedText", root, "Paused");
            // Each of these buttons resolves GameManager.Instance at click time, not at build
            // time.
            button("ResumeButton", root, () => GameManager.Instance.resumeGame());
            button("MenuButton", root, () => GameManager.Instance.returnToMenu());
            button("QuitButton", root, () => GameManager.Instance.quitGame());
        });
        Engine.RegisterScene("EndGameScene", () =>
        {
            Transform root = canvas("EndGameCanvas");
            text("EndGameText", root, "Game over");
            // PauseScene also has a MenuButton, so when both scenes are loaded Program.Click tells
            // them apart only by the index it is given.
            button("MenuButton", root, () => GameManager.Instance.returnToMenu());
        });
    }

    // ---- helpers ----

    private static GameObject make(string name, Transform parent = null, Vector3 position = default)
    {
        GameObject g = new GameObject(name);
        // worldPositionStays false keeps the object's local values, so the position set below is
        // relative to the parent; without a parent it is the world position.
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = position;
        return g;
    }

    private static GameObject ui(string name, Transform parent, Vector2 position = default)
    {
        // The object is created with a RectTransform so that anchoredPosition can be set, which
        // places it relative to the parent's anchors.
        GameObject g = new GameObject(name, typeof(RectTransform));
        if (parent != null) g.transform.SetParent(parent, false);
        g.GetComponent<RectTransform>().anchoredPosition = position;
        return g;
    }

    private static GameObject prefab(string name, Transform parent = null, bool rect = false)
    {
        // Engine.Prefab supplies the object. The rect flag adds a RectTransform and is used for
        // the monster maker's UI prefabs.
        GameObject p = Engine.Prefab(name, parent);
        if (rect) p.AddComponent<RectTransform>();
        return p;
    }

    private static T set<T>(T target, string field, object value)
    {
        // Sets a serialized field by its name, so the string must match the component's field
        // exactly, in case and spelling as it stands. Returning target lets a call be nested
        // inside another.
        Engine.Set(target, field, value);
        return target;
    }

    private static AudioClip clip(string name, float seconds = 1f)
    {
        // Mono, 44100 Hz, not streamed. The sample count is 44100 per second, truncated, so 1 s
        // gives 44100 samples and 0.25 s gives 11025.
        AudioClip c = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
        c.name = name;
        return c;
    }

    private static Material material(string name) => new Material { name = name };

    private static Sprite sprite(string name, int width, int height)
    {
        // The sprite covers the whole new texture, from corner (0, 0) to (width, height), with its
        // pivot at the centre.
        Sprite s = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    /// <summary>
    /// Makes only a parentless RectTransform object; no Canvas or raycaster component is added.
    /// </summary>
    private static Transform canvas(string name) => ui(name, null).transform;

    private static TMP_Text text(string name, Transform parent, string value = "")
    {
        // TextMeshProUGUI derives from TMP_Text, which Program.Screen collects while the text is
        // active and enabled.
        TMP_Text t = ui(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = value;
        return t;
    }

    private static Button button(string name, Transform parent, UnityAction onClick)
    {
        // A null onClick leaves the button without listeners. The grid popup passes null for its
        // confirm and cancel buttons.
        GameObject g = ui(name, parent);
        g.AddComponent<Image>();
        Button b = g.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    private static void layers()
    {
        string[] names = { "Character", "Enemy", "Building", "PlayerWeapon", "EnemyWeapon", "Ground" };
        // Names layers 8 to 13: i = 0 gives layer 8, Character, and i = 5 gives layer 13, Ground.
        for (int i = 0; i < names.Length; i++) LayerMask.SetLayerName(CHARACTER + i, names[i]);
        // Player weapons hit enemies, buildings and the world; enemy weapons hit only the player.
        foreach (int other in new[] { CHARACTER, PLAYER_WEAPON, ENEMY_WEAPON, GROUND }) Physics.IgnoreLayerCollision(PLAYER_WEAPON, other);
        // Layer 0 is Unity's Default layer. The EnemyWeapon and PlayerWeapon pair was already
        // ignored above, because IgnoreLayerCollision applies to the pair in both directions, so
        // enemy weapons still collide with Character.
        foreach (int other in new[] { 0, ENEMY, BUILDING, ENEMY_WEAPON, GROUND }) Physics.IgnoreLayerCollision(ENEMY_WEAPON, other);
    }

    private static void uiAudioManager()
    {
        // Both scenes call this. Two AudioSources go on one object: the first holds the click
        // clip, and the second loops and is left without a clip. The five clips land in fields
        // named rock1Clip through lostClip.
        GameObject g = make("UIAudioManager");
        UIAudioManager manager = g.AddComponent<UIAudioManager>();
        AudioSource click = g.AddComponent<AudioSource>();
        click.clip = clip("Click");
        AudioSource music = g.AddComponent<AudioSource>();
        music.loop = true;
        set(manager, "audioMixer", new AudioMixer { name = "MainMixer" });
        set(manager, "buttonClickAudio", click);
        set(manager, "currMusicAudio", music);
        foreach (string name in new[] { "rock1", "rock2", "pause", "won", "lost" }) set(manager, name + "Clip", clip(name));
    }

    // ---- destruction scene ----

    private static DamageSO damage(string name, string type, int amount, int staminaCost, float duration = 0)
    {
        DamageSO so = ScriptableObject.CreateInstance<DamageSO>();
        so.name = name;
        set(so, "damageName", type);
        so.amount = amount;
        so.staminaCost = staminaCost;
        so.duration = duration;
        so.tintColor = Color.red;
        return so;
    }

    private static GameObject gunPrefab<T>(string name, int layer, DamageSO damageSO, GameObject projectile, float fireRate) where T : RaycastWeapon
    {
        // The constraint admits RaycastWeapon and types derived from it, such as ProjectileWeapon.
        // One builder serves player and enemy guns, which differ only in layer, damage, projectile
        // and fire rate.
        GameObject p = prefab(name);
        p.layer = layer;
        p.AddComponent<AudioSource>().clip = clip(name + "Shot");
        GameObject origin = prefab("RaycastOrigin", p.transform);
        // The raycast origin sits 0.5 units ahead of the gun's own origin.
        origin.transform.localPosition = new Vector3(0, 0, 0.5f);
        T weapon = p.AddComponent<T>();
        weapon.weaponDamageSO = damageSO;
        set(weapon, "raycastOrigin", origin.transform);
        set(weapon, "fireRate", fireRate);
        set(weapon, "projectilePrefab", projectile);
        set(weapon, "missDistance", 30f);
        return p;
    }

    private static GameObject trailPrefab()
    {
        GameObject p = prefab("Trail");
        // The trail lasts 0.1 s. One trail prefab is shared by all the rifles.
        p.AddComponent<TrailRenderer>().time = 0.1f;
        return p;
    }

    private static GameObject shellPrefab()
    {
        GameObject p = prefab("Shell");
        // A trigger sphere of radius 0.3. Each call makes its own Impact prefab, but shellPrefab
        // is called once, so every launcher shares the one result.
        SphereCollider c = p.AddComponent<SphereCollider>();
        c.isTrigger = true;
        c.radius = 0.3f;
        Projectile projectile = p.AddComponent<Projectile>();
        set(projectile, "damagePrefab", prefab("Impact"));
        set(projectile, "audioClip", clip("Impact"));
        set(projectile, "volume", 1f);
        return p;
    }

    private static GameObject agentPrefab(AIAgentType type)
    {
        // Grunts get a rifle, 10 biomass and 100 health. Every other unit type gets a launcher, 20
        // biomass and 150 health. Each prefab has its own config instance.
        bool grunt = type.getUnitType() == AIAgentUnitType.Grunt;
        GameObject p = prefab(type.ToString());
        p.tag = "Enemy";
        p.layer = ENEMY;
        SphereCollider body = p.AddComponent<SphereCollider>();
        body.center = new Vector3(0, 1, 0);
        // AIAgent.Awake looks up NavMeshAgent and AudioSource with GetComponent, so both must be
        // on the same object as the agent.
        p.AddComponent<NavMeshAgent>();
        p.AddComponent<Animator>();
        p.AddComponent<AudioSource>();
        GameObject hand = prefab("Hand", p.transform);
        // AIAgent.takeWeapon parents the pooled weapon under this Hand transform, 1.2 up and
        // offset 0.3 forward and to the side.
        hand.transform.localPosition = new Vector3(0.3f, 1.2f, 0.3f);
        AIAgentConfig config = ScriptableObject.CreateInstance<AIAgentConfig>();
        config.name = type + "Config";
        config.biomassValue = grunt ? 10 : 20;
        config.maxHealth = grunt ? 100 : 150;
        config.sightDistance = 15;
        config.attackDistance = 12;
        AIAgent agent = p.AddComponent<AIAgent>();
        agent.type = type;
        agent.weapon = grunt ? AIWeaponType.Rifle : AIWeaponType.Launcher;
        agent.config = config;
        set(agent, "hand", hand.transform);
        p.AddComponent<AILocomotion>();
        return p;
    }

    private static GameObject building(string name, Vector3 position, Vector3 size, float hitPoints, bool isPrefab)
    {
        // A prefab ignores position; a scene object is placed at it.
        GameObject g = isPrefab ? prefab(name) : make(name, null, position);
        g.layer = BUILDING;
        BoxCollider box = g.AddComponent<BoxCollider>();
        // Centring the box at half height makes it stand on its origin: a height of 20 gives a
        // centre of 10, so the box spans y 0 to 20.
        box.center = new Vector3(0, size.y / 2, 0);
        box.size = size;
        g.AddComponent<MeshRenderer>().sharedMaterial = material(name + "Material");
        Destructible destructible = g.AddComponent<Destructible>();
        // Buildings start at full health, since both values get hitPoints.
        destructible.TotalHitPoints = destructible.CurrentHitPoints = hitPoints;
        return g;
    }

    private static PickupSO pickupSO(string name, PickupSO.Type type, InventoryType item, int biomass, GameObject model)
    {
        PickupSO so = ScriptableObject.CreateInstance<PickupSO>();
        so.name = name;
        so.pickupType = type;
        so.inventoryType = item;
        so.biomassAmount = biomass;
        // Only the biomass type is green; any other type, such as a puzzle piece, is blue.
        so.color = type == PickupSO.Type.Biomass ? Color.green : Color.blue;
        so.modelPrefab = model;
        return so;
    }

    private static void destructionScene()
    {
        // Layers come first, so the layer numbers assigned further down already have names and
        // collision rules.
        layers();
        make("SaveLoadManager").AddComponent<SaveLoadManager>();
        make("PointSystem").AddComponent<PointSystem>();
        make("InventorySystem").AddComponent<InventorySystem>();

        // The camera sits 4 up and 8 back, pitched 20 degrees down. Its CinemachineBrain goes to
        // GameManager, and the two virtual cameras go to CameraManager further down.
        GameObject cameraObject = make("Main Camera", null, new Vector3(0, 4, -8));
        cameraObject.tag = "MainCamera";
        cameraObject.transform.rotation = Quaternion.Euler(20, 0, 0);
        cameraObject.AddComponent<Camera>();
        CinemachineBrain brain = cameraObject.AddComponent<CinemachineBrain>();
        CinemachineFreeLook freeLook = make("FreeLookCamera").AddComponent<CinemachineFreeLook>();
        CinemachineVirtualCamera gameOverCamera = make("GameOverCamera").AddComponent<CinemachineVirtualCamera>();
        make("TargetGroup", gameOverCamera.transform).AddComponent<CinemachineTargetGroup>();

        GameObject ground = make("Ground", null, new Vector3(0, -0.5f, 0));
        ground.layer = GROUND;
        // A 1-unit slab centred at y = -0.5, so its top is at y = 0. At 200 by 200 it covers the
        // world bounds of ±60.
        ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);

        GameObject player = make("Player");
        player.layer = CHARACTER;
        player.AddComponent<SphereCollider>().center = new Vector3(0, 1, 0);
        player.GetComponent<SphereCollider>().radius = 1;
        player.AddComponent<AudioSource>();
        // AIAgent.Start reads this obstacle's radius plus 0.1 as the distance it keeps from the
        // player.
        player.AddComponent<NavMeshObstacle>();
        // GameManager gets this PlayerStats below, and AIAgent takes the player's transform from
        // it.
        PlayerStats playerStats = player.AddComponent<PlayerStats>();
        player.AddComponent<PlayerMovement>();
        GameObject aimTarget = make("AimTarget", player.transform, new Vector3(0, 1, 10));
        // Four slots with ids 0 to 3, cast to WeaponSlotId. All sit 1 up and 0.5 ahead and share
        // one aim target 10 units ahead.
        for (int i = 0; i < 4; i++)
        {
            WeaponSlot slot = make("WeaponSlot" + (i + 1), player.transform, new Vector3(0, 1, 0.5f)).AddComponent<WeaponSlot>();
            set(slot, "slotId", (PlayerLoadout.WeaponSlotId)i);
            set(slot, "aimTarget", aimTarget.transform);
        }

        GameObject hudObject = make("HUD");
        HUD hud = hudObject.AddComponent<HUD>();
        set(hud, "towersText", text("TowersText", hudObject.transform));
        set(hud, "healthText", text("HealthText", hudObject.transform));
        // The HUD is deactivated only after its text fields are wired. The texts are its children,
        // so they go inactive with it.
        hudObject.SetActive(false);

        GameManager gameManager = make("GameManager").AddComponent<GameManager>();
        gameManager.hud = hud;
        gameManager.playerStats = playerStats;
        gameManager.cinemachineBrain = brain;
        make("InputManager").AddComponent<InputManager>();

        WorldBounds worldBounds = make("WorldBounds").AddComponent<WorldBounds>();
        set(worldBounds, "minCorner", new Vector3(-60, 0, -60));
        set(worldBounds, "maxCorner", new Vector3(60, 0, 60));
        GameObject agents = make("Agents");
        AIManager aiManager = make("AIManager").AddComponent<AIManager>();
        // agentPrefabs and the AI hurt and death sound arrays are built from agentTypes, so their
        // indexes follow the enum's declaration order.
        AIAgentType[] agentTypes = (AIAgentType[])Enum.GetValues(typeof(AIAgentType));
        aiManager.agentPrefabs = agentTypes.Select(agentPrefab).ToArray();
        set(aiManager, "numToSpawn", new[] { 1, 1, 1, 1 });
        set(aiManager, "numInWave", new[] { 1, 1, 0, 0 });
        set(aiManager, "spawnGameObject", agents);
        set(aiManager, "worldBounds", worldBounds);

        GameObject poolObject = make("DestructionPool");
        DestructionPool destructionPool = poolObject.AddComponent<DestructionPool>();
        set(destructionPool, "objectPool", make("ObjectPool", poolObject.transform).AddComponent<ObjectPool>());
        set(destructionPool, "initialAgentPoolSize", new[] { 4, 4, 4, 4 });
        set(destructionPool, "initialAIWeaponPoolSize", 8);
        set(destructionPool, "initialAIBulletPoolSize", 20);

        WeaponManager weaponManager = make("WeaponManager").AddComponent<WeaponManager>();
        GameObject trail = trailPrefab(), shell = shellPrefab();
        GameObject claw = prefab("SporeClaw");
        // The claw is a SporeWeapon whose area damage comes from the SporeCloud prefab, a trigger
        // sphere of radius 2 on the player weapon layer.
        claw.layer = PLAYER_WEAPON;
        claw.AddComponent<AudioSource>().clip = clip("ClawSwing");
        SporeWeapon spore = claw.AddComponent<SporeWeapon>();
        spore.weaponDamageSO = damage("ClawDamage", "InstantDamage", 40, 10);
        GameObject sporeCloud = prefab("SporeCloud");
        sporeCloud.layer = PLAYER_WEAPON;
        SphereCollider cloud = sporeCloud.AddComponent<SphereCollider>();
        cloud.isTrigger = true;
        cloud.radius = 2;
        sporeCloud.AddComponent<SecondaryTriggerDamage>();
        set(spore, "aoeDamagePrefab", sporeCloud);
        set(spore, "groundLayer", (LayerMask)(1 << GROUND));
        // Prefab order here is NoWeapon, claw, rifle, launcher; playerWeapons below is a separate
        // list with its own order. The launcher's damage is DoTDamage lasting 3 s.
        weaponManager.playerWeaponPrefabs = new[]
        {
            prefab("NoWeapon"),
            claw,
            gunPrefab<RaycastWeapon>("Rifle", PLAYER_WEAPON, damage("RifleDamage", "InstantDamage", 25, 2), trail, 0.2f),
            gunPrefab<ProjectileWeapon>("Launcher", PLAYER_WEAPON, damage("SporeShellDamage", "DoTDamage", 30, 5, 3), shell, 0.5f),
        };
        weaponManager.playerWeapons = new[] { WeaponType.Raycast, WeaponType.Projectile, WeaponType.Melee, WeaponType.Default };
        // Enemy guns share the trail and shell prefabs with the player guns, but sit on
        // EnemyWeapon and cost no stamina.
        weaponManager.aiWeaponPrefabs = new[]
        {
            gunPrefab<RaycastWeapon>("EnemyRifle", ENEMY_WEAPON, damage("EnemyRifleDamage", "InstantDamage", 10, 0), trail, 0.4f),
            gunPrefab<ProjectileWeapon>("EnemyLauncher", ENEMY_WEAPON, damage("EnemyShellDamage", "InstantDamage", 20, 0), shell, 1f),
        };

        // The list is assigned to the AudioManager here and filled later by the tower loop, with
        // one looping source per tower.
        List<AudioSource> towerMusic = new List<AudioSource>();
        GameObject audioObject = make("AudioManager");
        AudioManager audioManager = audioObject.AddComponent<AudioManager>();
        set(audioManager, "canvasSource", audioObject.AddComponent<AudioSource>());
        // Each of these five clips is set into a field named exactly like its string.
        foreach (string name in new[] { "frenzyMusic", "playerHitSFX", "playerDeathSFX", "winMusic", "loseMusic" }) set(audioManager, name, clip(name));
        set(audioManager, "towerMusicSource", towerMusic);
        // One death clip and one hurt clip per agent type, in agentTypes order.
        audioManager.aiDeathSFX = agentTypes.Select(t => clip(t + "Death")).ToArray();
        audioManager.aiHurtSFX = agentTypes.Select(t => clip(t + "Hurt")).ToArray();
        uiAudioManager();
        make("UIManager").AddComponent<UIManager>();

        TutorialManager tutorial = make("TutorialManager").AddComponent<TutorialManager>();
        set(tutorial, "tutorialType", TutorialManager.TutorialType.Gameplay);
        // Showing and hiding the tutorial call GameManager's handlers through these two events.
        UnityEvent onShow = new UnityEvent(), onHide = new UnityEvent();
        onShow.AddListener(gameManager.tutorialShow);
        onHide.AddListener(gameManager.tutorialHide);
        set(tutorial, "onShowTutorial", onShow);
        set(tutorial, "onHideTutorial", onHide);

        CameraManager cameraManager = make("CameraManager").AddComponent<CameraManager>();
        cameraManager.freeLookCam = freeLook;
        cameraManager.gameOverCam = gameOverCamera;
        Volume volume = make("PostProcessVolume").AddComponent<Volume>();
        // A fresh profile with a Vignette override, handed to PostProcessingManager on the next
        // line.
        volume.profile = ScriptableObject.CreateInstance<VolumeProfile>();
        volume.profile.Add<Vignette>();
        set(make("PostProcessingManager").AddComponent<PostProcessingManager>(), "volume", volume);

        // Two towers at (±30, 0, 30), each 6 by 20 by 6 with 300 hit points. The extra trigger
        // sphere of radius 15 sits on the same object as the box.
        foreach (var (name, position) in new[] { ("Tower1", new Vector3(30, 0, 30)), ("Tower2", new Vector3(-30, 0, 30)) })
        {
            GameObject tower = building(name, position, new Vector3(6, 20, 6), 300, false);
            SphereCollider zone = tower.AddComponent<SphereCollider>();
            zone.isTrigger = true;
            zone.radius = 15;
            tower.AddComponent<TowerBuilding>();
            AudioSource music = tower.AddComponent<AudioSource>();
            music.clip = clip(name + "Music");
            music.loop = true;
            towerMusic.Add(music);
        }

        // The trigger pickup prefab is shared by the lab and the houses, and both pickup assets
        // use the same model.
        GameObject pickup = prefab("Pickup");
        SphereCollider pickupCollider = pickup.AddComponent<SphereCollider>();
        pickupCollider.isTrigger = true;
        pickupCollider.center = new Vector3(0, 1, 0);
        pickup.AddComponent<MeshRenderer>().sharedMaterial = material("PickupMaterial");
        pickup.AddComponent<PickupHandler>();
        GameObject pickupModel = prefab("PickupModel");
        // The biomass pickup carries 100 biomass and the default inventory type; the weapon piece
        // carries the Raycast type and no biomass.
        PickupSO biomass = pickupSO("BiomassPickup", PickupSO.Type.Biomass, default, 100, pickupModel);
        PickupSO weaponPiece = pickupSO("RaycastPiecePickup", PickupSO.Type.PuzzlePiece, InventoryType.Raycast, 0, pickupModel);

        // The lab at (0, 0, 45) has 200 hit points and drops the weapon piece. Its AIGuardSpawner
        // is given the building and a guard radius of 8.
        GameObject lab = building("Lab", new Vector3(0, 0, 45), new Vector3(8, 8, 8), 200, false);
        SpecialBuilding special = lab.AddComponent<SpecialBuilding>();
        special.pickupPrefab = pickup;
        special.pickupSO = weaponPiece;
        AIGuardSpawner guards = lab.AddComponent<AIGuardSpawner>();
        set(guards, "building", special);
        set(guards, "numToGuard", new[] { 1, 0, 1, 0 });
        set(guards, "guardRadius", 8f);

        // The house prefabs are made once and shared by every spawner; the default position is
        // ignored because they are prefabs.
        GameObject[] houses = new[] { "HouseA", "HouseB" }.Select(name =>
        {
            GameObject house = building(name, default, new Vector3(5, 6, 5), 100, true);
            BaseBuilding baseBuilding = house.AddComponent<BaseBuilding>();
            baseBuilding.pickupPrefab = pickup;
            baseBuilding.pickupSO = biomass;
            return house;
        }).ToArray();
        // Four spawners at (±20, 0, ±10), each holding both house prefabs and its own Marker
        // child.
        foreach (Vector3 position in new[] { new Vector3(-20, 0, -10), new Vector3(20, 0, -10), new Vector3(-20, 0, 10), new Vector3(20, 0, 10) })
        {
            GameObject spawnerObject = make("BuildingSpawner", null, position);
            BuildingSpawner spawner = spawnerObject.AddComponent<BuildingSpawner>();
            spawner.buildingPrefabs = houses;
            spawner.marker = make("Marker", spawnerObject.transform);
        }
    }

    // ---- monster maker scene ----

    private static void monsterMakerScene()
    {
        // The monster maker has no layers, player or AI. It starts with 100 points and five
        // starting inventory counts of 1.
        make("SaveLoadManager").AddComponent<SaveLoadManager>();
        InventorySystem inventory = make("InventorySystem").AddComponent<InventorySystem>();
        set(inventory, "_setStartingInventory", true);
        set(inventory, "startingInventory", new[] { 1, 1, 1, 1, 1 });
        set(make("PointSystem").AddComponent<PointSystem>(), "_startingPoints", 100);
        ProgressivePointSystem progressive = make("ProgressivePointSystem").AddComponent<ProgressivePointSystem>();
        progressive.progressivePointSO = ScriptableObject.CreateInstance<ProgressivePointSO>();
        make("GridInputManager").AddComponent<GridInputManager>();
        GridMainController controller = make("GridMainController").AddComponent<GridMainController>();

        Transform root = canvas("Canvas");
        ObjectPool piecePool = ui("PuzzleObjectPool", root).AddComponent<ObjectPool>();

        GameObject previewTile = prefab("PreviewTile", null, true);
        previewTile.AddComponent<Image>().color = Color.clear;
        previewTile.AddComponent<puzzleBackgroundController>();
        GameObject piece = prefab("PuzzlePiece", null, true);
        prefab("PieceImage", piece.transform, true).AddComponent<Image>();
        piece.AddComponent<PuzzleBase>();
        // A shape lists rows split by ';' and cells split by ','. (int)type picks the shape, so
        // each InventoryType value indexes into these five strings.
        string[] shapes = { "1,1", "1,1,1", "1,0;1,1", "1", "1;1" };
        List<PuzzleSO> puzzles = new List<PuzzleSO>();
        foreach (InventoryType type in Enum.GetValues(typeof(InventoryType)))
        {
            PuzzleSO so = ScriptableObject.CreateInstance<PuzzleSO>();
            so.name = type + "Puzzle";
            so.inventoryType = type;
            so.savedString = shapes[(int)type];
            // Rows count the ';' parts, and columns count the cells of the first row: "1,0;1,1"
            // gives 2 by 2, "1,1,1" gives 1 by 3, and "1;1" gives 2 by 1.
            so.rows = so.savedString.Split(';').Length;
            so.cols = so.savedString.Split(';')[0].Split(',').Length;
            // 100 pixels per cell, so "1,1,1" gets a 300 by 100 sprite and "1;1" a 100 by 200 one.
            so.puzzleVisualImage = sprite(type + "Sprite", 100 * so.cols, 100 * so.rows);
            so.puzzlePreviewBackground = previewTile;
            puzzles.Add(so);
        }
        // The puzzle pool, grid, controller and spawner all share the one piecePool under the
        // canvas.
        PuzzlePool puzzlePool = make("PuzzlePool").AddComponent<PuzzlePool>();
        set(puzzlePool, "objectPool", piecePool);
        set(puzzlePool, "ItemBasePrefabs", piece);
        set(puzzlePool, "_initalObjectPoolSize", 3);
        puzzlePool.UsablePuzzleObject = puzzles;

        GameObject tile = prefab("Tile", null, true);
        tile.AddComponent<Image>();
        // The tile's Focus and Lock children are images handed to GridElementInteraction.
        GameObject focus = prefab("Focus", tile.transform, true);
        focus.AddComponent<Image>();
        GameObject lockImage = prefab("Lock", tile.transform, true);
        lockImage.AddComponent<Image>();
        GridElementInteraction interaction = tile.AddComponent<GridElementInteraction>();
        set(interaction, "_targetFocusImage", focus);
        set(interaction, "_targetLockImage", lockImage);

        GameObject gridObject = ui("Grid", root);
        GridManager grid = gridObject.AddComponent<GridManager>();
        set(grid, "_gridElementPrefab", tile);
        set(grid, "_progressivePointSystem", progressive);
        set(grid, "_puzzleObjectPool", piecePool);
        GridUIController gridUI = gridObject.AddComponent<GridUIController>();
        // The unlock popup at (400, 900) holds a cost counter, an error text and the confirm and
        // cancel buttons. It is hidden only after GridUIController holds references to it.
        GameObject popup = ui("UnlockPopup", root, new Vector2(400, 900));
        GameObject counter = ui("CostCounter", popup.transform);
        set(counter.AddComponent<Counter>(), "_counterText", text("CostText", counter.transform));
        GameObject error = text("ErrorMessage", popup.transform, "Not enough points").gameObject;
        set(gridUI, "_gridManager", grid);
        set(gridUI, "_targetPopup", popup);
        set(gridUI, "ComfirmButton", button("ConfirmButton", popup.transform, null));
        set(gridUI, "CancelButton", new List<Button> { button("CancelButton", popup.transform, null) });
        set(gridUI, "ErrorMessage", error);
        popup.SetActive(false);
        set(controller, "_gridManager", grid);
        set(controller, "_puzzleObjectPool", piecePool);

        // The holder prefab for the inventory list: its Image, AspectRatioFitter and CountText
        // child are wired into PuzzleSpawnerHolderVisual.
        GameObject holder = prefab("InventoryHolder", null, true);
        PuzzleSpawnerHolderVisual visual = holder.AddComponent<PuzzleSpawnerHolderVisual>();
        set(visual, "_holderImage", holder.AddComponent<Image>());
        set(visual, "_ratioFitter", holder.AddComponent<AspectRatioFitter>());
        GameObject countText = prefab("CountText", holder.transform, true);
        set(visual, "_countText", countText.AddComponent<TextMeshProUGUI>());
        GameObject scrollView = ui("InventoryScrollView", root, new Vector2(1200, 400));
        ScrollRect scrollRect = scrollView.AddComponent<ScrollRect>();
        PuzzleSpawner spawner = make("PuzzleSpawner").AddComponent<PuzzleSpawner>();
        set(spawner, "_objectPool", piecePool);
        set(spawner, "_scrollViewContent", ui("InventoryContent", scrollView.transform));
        set(spawner, "_puzzleUIHolder", holder);
        make("ScrollUI").AddComponent<ScrollUI>().scrollRect = scrollRect;
        // The same UI audio setup as the destruction scene.
        uiAudioManager();
    }
}
