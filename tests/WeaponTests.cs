/*
 * Integration tests that load the destruction scene, drive it with scripted input and waits, and
 * then check weapons, damage, stamina, buildings, pickups and object pools through scene objects
 * and on-screen text. Each test begins with Play, which loads the scene, optionally from a save
 * folder that SavedGrid writes. Play then dismisses the tutorial, turns off the AI manager and
 * deactivates the AI agents. Targets are moved onto the z axis with Ahead, the line along which
 * these tests' shots travel, and WaitUntil polls frame by frame until something happens. Expected
 * numbers come from the scene, such as a rifle hit taking a house from 100 to 75.
 */
using System;
using System.IO;
using System.Linq;
using DestroyIt;
using StarterAssets;
using TalmeTec.Inventory;
using TalmeTec.ObjectPoolUtils;
using TalmeTec.Points;
using UnityEngine;
using UnityEngine.PlayerLoop;
using Xunit;
using Random = UnityEngine.Random;

public class WeaponTests
{
    /// <summary>
    /// Filled by every call to Play, so each test sees only the agents of its own scene load.
    /// </summary>
    static AIAgent[] agents;

    /** The destruction scene past its tutorial, AI agents put away */
    static PlayerStats Play(string folder = null)
    {
        Game.Load("DestructionScene", folder, 0.2f);
        Game.Run("click CloseTutorialButton", "wait 0.1");
        // Agents are deactivated rather than destroyed, so a test can bring one back, as the
        // launcher test does with agents[0].
        AIManager.Instance.enabled = false;
        agents = Game.FindAll<AIAgent>();
        foreach (AIAgent agent in agents) agent.gameObject.SetActive(false);
        return GameManager.Instance.playerStats;
    }

    /// <summary>
    /// Looks up the object named "WeaponSlot" plus the number, so slot 2 gives WeaponSlot2, and
    /// returns the first T in it or its children. An empty slot yields null, which the loadout test
    /// reads through "?.".
    /// </summary>
    static T Weapon<T>(int slot) where T : BaseWeapon => Game.Named("WeaponSlot" + slot).GetComponentInChildren<T>();
    static GameObject House() => Game.FindAll<BaseBuilding>()[0].gameObject;
    static float HitPoints(GameObject building) => building.GetComponent<Destructible>().CurrentHitPoints;
    /// <summary>
    /// Matches exact names, so instantiated copies must be counted with their "(Clone)" suffix.
    /// </summary>
    static int Count(string name) => Game.FindAll<Transform>().Count(t => t.name == name);
    /// <summary>
    /// Allows 0.01 units of error, and the failure message prints the actual vector.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, "" + actual);

    /// <summary>
    /// Puts the object at x 0, y 0 and the given z, and returns it so that placement and lookup fit
    /// in one expression.
    /// </summary>
    static GameObject Ahead(GameObject g, float z) { g.transform.position = new Vector3(0, 0, z); return g; }

    static void WaitUntil(Func<bool> done, float seconds = 5)
    {
        // Advances one Program.FRAME per pass and stops as soon as done is true or the time runs
        // out; a timeout fails nothing here, so the assertions that follow report it.
        for (float t = 0; t < seconds && !done(); t += Program.FRAME) Program.Wait(Program.FRAME);
    }

    static PickupHandler Drop(GameObject prefab, PickupSO so, float z)
    {
        // The height of 0.8 matches the drop position checked in the building test, and pickupSO
        // is set only after Instantiate has returned.
        PickupHandler pickup = UnityEngine.Object.Instantiate(prefab, new Vector3(0, 0.8f, z), Quaternion.identity).GetComponent<PickupHandler>();
        pickup.pickupSO = so;
        return pickup;
    }

    static DamageSO Damage(string type, float duration)
    {
        // Engine.Set writes the damageName field by name; that name picks the component to attach,
        // as the tests with "DoTDamage", "PlayerStats" and an unknown name show.
        DamageSO damage = ScriptableObject.CreateInstance<DamageSO>();
        Engine.Set(damage, "damageName", type);
        (damage.amount, damage.duration) = (30, duration);
        return damage;
    }

    static string SavedGrid(params (InventoryType type, bool placed)[] pieces)
    {
        string folder = Game.NewFolder();
        // bool.ToString gives "True", so ToLower makes it valid JSON; the enum goes in as its
        // integer value, e.g. {"isPlacedOnGrid":true,"InventoryType":n}.
        string list = string.Join(",", pieces.Select(p => "{\"isPlacedOnGrid\":" + p.placed.ToString().ToLower() + ",\"InventoryType\":" + (int)p.type + "}"));
        // Wraps the pieces in a single gridData entry, inside its PuzzleDataList.
        File.WriteAllText(Path.Combine(folder, "grid.json"), "{\"gridData\":[{\"PuzzleDataList\":[" + list + "]}]}");
        return folder;
    }

    [Fact]
    public void SlotsTakeSavedLoadoutElseDefaultsAndFollowTheirInputs()
    {
        // The unplaced Raycast piece does not appear in the expected slots: slot 1 holds a
        // ProjectileWeapon, slots 2 and 3 hold SporeWeapons, and slot 4 is empty.
        Play(SavedGrid((InventoryType.Projectile, true), (InventoryType.Raycast, false), (InventoryType.Melee, true)));
        // A lazy query, enumerated once by Assert.Equal.
        var held = Enumerable.Range(1, 4).Select(i => Weapon<BaseWeapon>(i)?.GetType().Name);
        Assert.Equal(new[] { "ProjectileWeapon", "SporeWeapon", "SporeWeapon", null }, held);
        // Left mouse makes slot 1 attack, while slot 2 stays idle even with e held.
        Game.Run("press <Mouse>/leftButton", "press <Keyboard>/e", "wait 0.1");
        Assert.True(Weapon<ProjectileWeapon>(1).isAttacking());
        Assert.False(Weapon<SporeWeapon>(2).isAttacking());
        Game.Run("release <Mouse>/leftButton", "release <Keyboard>/e", "wait 0.1");
        Assert.False(Weapon<ProjectileWeapon>(1).isAttacking());
        Game.NoExceptions();
    }

    [Fact]
    public void RifleHitsNearestTargetAndPoolsItsTrail()
    {
        Play();
        // The house at z 6 stands in front of the tower at z 14, so only the nearer target should
        // take the hit.
        GameObject house = Ahead(House(), 6), tower = Ahead(Game.Named("Tower1"), 14);
        Game.Run("press <Mouse>/leftButton");
        WaitUntil(() => HitPoints(house) < 100);
        TrailRenderer trail = Game.Find<TrailRenderer>();
        Game.Run("release <Mouse>/leftButton", "wait 0.5");
        // One hit costs 25 (100 to 75), and the tower farther along the line keeps its 300.
        Assert.Equal(75, HitPoints(house));
        Assert.Equal(300, HitPoints(tower));
        // Once finished, the trail is inactive and parented under the pool object, at the point
        // where it stopped.
        Assert.False(trail.gameObject.activeSelf);
        Assert.Equal("ObjectPool", trail.transform.parent.name);
        Near(new Vector3(0, 1, 3.5f), trail.transform.position);
    }

    [Fact]
    public void LauncherShellHitsFirstHitboxWithImpactAndGoesBack()
    {
        Play();
        AIAgent agent = agents[0];
        Ahead(agent.gameObject, 6).SetActive(true);
        // The agent's own script and its NavMeshAgent are switched off so that it stays at z 6.
        agent.enabled = agent.navMeshAgent.enabled = false;
        Game.Run("press <Mouse>/rightButton");
        // The DoTDamage component appearing on the agent shows that the shell reached it.
        WaitUntil(() => agent.GetComponent<DoTDamage>());
        Game.Run("release <Mouse>/rightButton");
        Assert.NotNull(agent.GetComponent<DoTDamage>());
        // Exactly one impact effect and one "One shot audio" object, which is the name Unity gives
        // to AudioSource.PlayClipAtPoint sources, and no Projectile is found afterwards.
        Assert.Equal(1, Count("Impact(Clone)"));
        Assert.Equal(1, Count("One shot audio"));
        Assert.Empty(Game.FindAll<Projectile>());
    }

    [Fact]
    public void DamageSOAttachesInstantBlinksOrDamageOverTime()
    {
        PlayerStats player = Play();
        GameObject house = House();
        Material material = house.GetComponent<Renderer>().material;
        DamageSO rifle = Weapon<RaycastWeapon>(1).weaponDamageSO;
        // The first hit attaches instant damage; after 0.06 s the house is at 75 and its material
        // is tinted away from white.
        Assert.True(rifle.attachDamage(house, Vector3.forward));
        Game.Run("wait 0.06");
        Assert.Equal(75, HitPoints(house));
        Assert.True(material.color != Color.white);
        // A second hit brings the house to 50, and after 0.3 s the colour is white again and the
        // InstantDamage component is gone.
        rifle.attachDamage(house, Vector3.forward);
        Game.Run("wait 0.3");
        Assert.Equal(50, HitPoints(house));
        Assert.Equal(Color.white, material.color);
        Assert.Null(house.GetComponent<InstantDamage>());
        // The slot 2 damage on the player ticks down over time: 990 after 1.1 s, 970 after a
        // further 2.5 s, after which the DoTDamage component is removed.
        Assert.True(Weapon<ProjectileWeapon>(2).weaponDamageSO.attachDamage(player.gameObject, Vector3.forward));
        Game.Run("wait 1.1");
        Assert.Contains("Health 990/1000", Program.Screen());
        Game.Run("wait 2.5");
        Assert.Contains("Health 970/1000", Program.Screen());
        Assert.Null(player.GetComponent<DoTDamage>());
    }

    [Fact]
    public void SporeClawSwingsAndItsGroundCloudDamages()
    {
        Play();
        SporeWeapon claw = Weapon<SporeWeapon>(3);
        Game.Run("press <Keyboard>/q", "wait 0.02");
        Assert.True(claw.isAttacking());
        Game.Run("release <Keyboard>/q", "wait 0.02");
        Assert.False(claw.isAttacking());
        // Spawned directly rather than by a swing, and it is placed at z 0.5 in front of the
        // player.
        claw.spawnGroundDamage();
        Near(new Vector3(0, 0, 0.5f), Game.Find<SecondaryTriggerDamage>().transform.position);
        // The house is moved in only after the cloud exists, and within 0.1 s it loses 40 (100 to
        // 60).
        GameObject house = Ahead(House(), 2);
        Game.Run("wait 0.1");
        Assert.Equal(60, HitPoints(house));
    }

    [Fact]
    public void ShotsAndSwingsSpendStaminaThatRegenerates()
    {
        PlayerStats player = Play();
        Game.Run("press <Mouse>/leftButton");
        WaitUntil(() => Game.Find<TrailRenderer>());
        Game.Run("release <Mouse>/leftButton");
        // After a single rifle shot, a request for 99 stamina is refused.
        Assert.False(player.useStamina(99));
        // One second of regeneration before the swing sequence.
        Game.Run("wait 1");
        SporeWeapon claw = Weapon<SporeWeapon>(3);
        // Presses q, samples whether the claw is attacking, then releases, so each call is one
        // full swing.
        bool Swing()
        {
            Game.Run("press <Keyboard>/q", "wait 0.02");
            bool swinging = claw.isAttacking();
            Game.Run("release <Keyboard>/q", "wait 0.02");
            return swinging;
        }
        // Eleven swings in a row: the first ten happen and the eleventh is refused for lack of
        // stamina.
        Assert.Equal(Enumerable.Repeat(true, 10).Append(false), Enumerable.Range(0, 11).Select(_ => Swing()).ToArray());
        Game.Run("wait 1");
        // After another second of regeneration, a swing succeeds again.
        Assert.True(Swing());
    }

    [Fact]
    public void BuildingsFallOnceDropPickupsAndReport()
    {
        Play();
        int towerReports = 0, specialReports = 0;
        GameManager.Instance.OnTowerDestroyed += (t, d, m) => towerReports++;
        GameManager.Instance.OnSpecialBuildingDestroyed += b => specialReports++;
        GameObject tower = Ahead(Game.Named("Tower1"), 8);
        Game.Run("press <Mouse>/leftButton");
        // "!tower" uses Unity's destroyed-object check, and the 10 s limit allows for the extra
        // hits needed.
        WaitUntil(() => !tower, 10);
        GameObject lab = Ahead(Game.Named("Lab"), 8);
        WaitUntil(() => !lab, 10);
        Game.Run("release <Mouse>/leftButton", "wait 0.5");
        // Firing goes on after the fall, yet each event reports only once, and the HUD shows one
        // of two towers.
        Assert.Equal(1, towerReports);
        Assert.Contains("Towers 1/2", Program.Screen());
        Assert.Equal(1, specialReports);
        PickupHandler pickup = Game.Find<PickupHandler>();
        Assert.Equal("RaycastPiecePickup", pickup.pickupSO.name);
        // The pickup appears where the lab stood, at the drop height of 0.8.
        Near(new Vector3(0, 0.8f, 8), pickup.transform.position);
        // Afterwards each spawner holds exactly one building again.
        Assert.All(Game.FindAll<BuildingSpawner>(), s => Assert.Single(s.GetComponentsInChildren<BaseBuilding>()));
    }

    [Fact]
    public void TouchedPickupsAreCollectedAndSpin()
    {
        Play();
        BaseBuilding house = Game.Find<BaseBuilding>();
        // The special building's pickup lies at z 3 and the house's at z 6, both on the path of
        // walking forward.
        Drop(house.pickupPrefab, Game.Find<SpecialBuilding>().pickupSO, 3);
        Drop(house.pickupPrefab, house.pickupSO, 6);
        Game.Run("wait 0.1");
        Transform model = Game.Named("PickupModel(Clone)").transform;
        Quaternion turned = model.rotation;
        Game.Run("wait 0.1");
        // Two samples of the model's rotation, 0.1 s apart, must differ.
        Assert.False(turned == model.rotation);
        // Walking forward for 1.5 s touches both pickups, and collecting them removes every
        // PickupHandler.
        Game.Run("press <Keyboard>/w", "wait 1.5", "release <Keyboard>/w", "wait 0.1");
        Assert.Empty(Game.FindAll<PickupHandler>());
        Assert.Equal(1, InventorySystem.Instance.getItemCount(InventoryType.Raycast));
        Assert.True(PointSystem.Instance.CheckIsSufficientPoint(100));
    }

    [Fact]
    public void PoolsNamedAfterEnumsSpawnAndReturn()
    {
        Play();
        DestructionPool pool = DestructionPool.Instance;
        ObjectPool objects = Game.Find<ObjectPool>();
        // Each name must resolve to a pool and give back an active object.
        foreach (string name in new[] { "GruntMale", "Raycast", "ProjectileProjectile", "Rifle", "LauncherProjectile" })
        {
            Assert.True(objects.SpawnFromPoolDynamic(name, Vector3.zero, Quaternion.identity).activeSelf);
        }
        Transform hand = Game.Named("Player").transform;
        GameObject rifle = pool.spawnWeapon(new WeaponTypeUnion(WeaponType.Raycast), hand);
        Assert.Same(hand, rifle.transform.parent);
        pool.returnWeapon(new WeaponTypeUnion(WeaponType.Raycast), rifle);
        Assert.False(rifle.activeSelf);
        // Returning a weapon deactivates it and puts it back under the ObjectPool's transform.
        Assert.Same(objects.transform, rifle.transform.parent);
        // A lazy query: the four spawn calls run while Assert.Equal enumerates it, and the fourth
        // gives null.
        var spawned = Enumerable.Range(0, 4).Select(_ => pool.spawnAIAgent(AIAgentType.SoldierFemale, hand, Vector3.one, Quaternion.identity) != null);
        Assert.Equal(new[] { true, true, true, false }, spawned);
    }

    [Fact]
    public void SmallBehavioursWorkInTheScene()
    {
        Play();
        Rotate spinner = new GameObject("Spinner").AddComponent<Rotate>();
        PointAtAimTarget pointer = new GameObject("Pointer").AddComponent<PointAtAimTarget>();
        pointer.transform.position = new Vector3(10, 1, 10);
        pointer.AimTarget = Game.Named("AimTarget").transform;
        GameObject spawner = new GameObject("Spawner");
        // With the object inactive, AddComponent defers Awake until SetActive(true), so the prefab
        // field is set before the spawner starts.
        spawner.SetActive(false);
        Engine.Set(spawner.AddComponent<PrefabSpawner>(), "prefab", Engine.Prefab("Spore"));
        spawner.SetActive(true);
        ObjectPool cubes = new GameObject("Cubes").AddComponent<ObjectPool>();
        cubes.CreatePoolPreset("Cube", 2, Engine.Prefab("Cube"));
        ObjectCudeSpawner cubeSpawner = cubes.gameObject.AddComponent<ObjectCudeSpawner>();
        (cubeSpawner.objectPool, cubeSpawner.spawnObjectTag) = (cubes, "Cube");
        Game.Run("wait 3.5");
        // After 3.5 s the spinner's y angle is 70, compared to one decimal place.
        Assert.Equal(70, spinner.transform.eulerAngles.y, 1);
        // From (10, 1, 10), the pointer must face the scene's AimTarget along -x.
        Near(Vector3.left, pointer.transform.forward);
        Assert.Equal(4, Count("Spore(Clone)"));
        Assert.Equal(3, Count("Cube(Clone)"));
        Game.Run("wait 8");
        Assert.Equal(10, Count("Spore(Clone)"));
    }

    [Fact]
    public void MissesIgnoreOtherLayersAndFlyFullDistance()
    {
        Play();
        GameObject blocker = Ahead(new GameObject("Blocker"), 4);
        // The blocker sits on the Character layer with a 4-unit box across the path at z 4, and
        // neither the rifle nor the launcher may stop at it.
        blocker.layer = LayerMask.NameToLayer("Character");
        blocker.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
        Game.Run("press <Mouse>/leftButton");
        WaitUntil(() => Game.Find<TrailRenderer>());
        TrailRenderer trail = Game.Find<TrailRenderer>();
        Game.Run("release <Mouse>/leftButton", "press <Mouse>/rightButton");
        WaitUntil(() => Game.Find<Projectile>());
        Projectile shell = Game.Find<Projectile>();
        Game.Run("release <Mouse>/rightButton", "wait 2");
        Assert.False(trail.gameObject.activeSelf);
        // Both the trail and the shell end at z 31, inactive, having passed the blocker.
        Near(new Vector3(0, 1, 31), trail.transform.position);
        Assert.False(shell.gameObject.activeSelf);
        Near(new Vector3(0, 1, 31), shell.transform.position);
    }

    [Fact]
    public void SecondDoTExtendsAndBadNamesAttachNothing()
    {
        PlayerStats player = Play();
        Assert.True(Damage("DoTDamage", 3).attachDamage(player.gameObject, Vector3.zero));
        Game.Run("wait 1.1");
        Assert.True(Damage("DoTDamage", 5).attachDamage(player.gameObject, Vector3.zero));
        // A second DoT with a longer duration on the same player leaves a single component.
        Assert.Single(player.GetComponents<DoTDamage>());
        Game.Run("wait 3");
        // After 4.1 s the loss is 40, and the effect is still running.
        Assert.Contains("Health 960/1000", Program.Screen());
        Assert.NotNull(player.GetComponent<DoTDamage>());
        // "PlayerStats" names a component that is not a damage type; like an unknown name, it
        // attaches nothing and logs "Invalid damage type", giving two such logs in all.
        Assert.False(Damage("PlayerStats", 0).attachDamage(House(), Vector3.zero));
        Assert.False(Damage("NoSuchDamage", 0).attachDamage(House(), Vector3.zero));
        Assert.Equal(2, Game.logs.Count(l => l.StartsWith("Error: Invalid damage type")));
    }

    [Fact]
    public void BaseBuildingDropsOnlyUnderTheChance()
    {
        Play();
        // The building's index serves as the seed, so every run draws the same numbers.
        bool[] drops = Game.FindAll<BaseBuilding>().Select((house, seed) =>
        {
            // The seed is set once to predict the draw, then reset so that takeDamage starts from
            // the same random state.
            Random.InitState(seed);
            bool expected = Random.Range(0, 100) < Constants.BUILDING_BIOMASS_DROP_CHANCE;
            int before = Game.FindAll<PickupHandler>().Length;
            Random.InitState(seed);
            Assert.True(house.takeDamage(100, Vector3.zero));
            Assert.Equal(expected ? before + 1 : before, Game.FindAll<PickupHandler>().Length);
            return expected;
        }).ToArray();
        // Across the scene's buildings both outcomes must occur, so both branches are exercised.
        Assert.Contains(true, drops);
        Assert.Contains(false, drops);
    }

    [Fact]
    public void WeaponPiecePastSlotCountGivesBiomass()
    {
        Play(SavedGrid((InventoryType.Raycast, true)));
        // Sets the Raycast count to 3 before the special building's piece is picked up.
        InventorySystem.Instance.AddToInventory(InventoryType.Raycast, 3);
        Drop(Game.Find<BaseBuilding>().pickupPrefab, Game.Find<SpecialBuilding>().pickupSO, 20).PickedUpFunction();
        // The count stays at 3; the piece is turned into WEAPON_DUPLICATION_BIOMASS points
        // instead.
        Assert.Equal(3, InventorySystem.Instance.getItemCount(InventoryType.Raycast));
        Assert.True(PointSystem.Instance.CheckIsSufficientPoint(Constants.WEAPON_DUPLICATION_BIOMASS));
    }
}
