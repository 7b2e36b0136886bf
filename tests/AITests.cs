/*
 * Drives DestructionScene through typed host lines (key presses, mouse deltas, waits) and checks
 * how enemy agents behave: patrolling, answering hits on towers and the lab, guarding, dying and
 * being replaced, drawing weapons, idling after game over, and the positions WorldBounds picks.
 * Reg reads AIManager's private registry by reflection, so a test can see which agents are
 * registered as patrol, wave or guard at a given moment. Each test begins with Game.Load, so it
 * gets a fresh engine and data folder and shares no state with other tests. Most tests end with
 * Game.NoExceptions, which checks the log collected since that load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalmeTec.Points;
using TMPro;
using UnityEngine;
using Xunit;
using R = AIManager.AIAgentRegisterType;

public class AITests
{
    /// <summary>
    /// Reads the private registeredAIAgents dictionary of AIManager.Instance and copies one
    /// register type's list with ToList, so a list a test keeps does not change when the manager
    /// later edits its own list; the dictionary indexer throws KeyNotFoundException if the type has
    /// no entry.
    /// </summary>
    static List<AIAgent> Reg(R type) => ((Dictionary<R, List<AIAgent>>)typeof(AIManager)
        .GetField("registeredAIAgents", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
        .GetValue(AIManager.Instance))[type].ToList();
    static Transform Player => GameManager.Instance.playerStats.transform;
    /// <summary>
    /// Measures distance on the ground plane only (x and z), so height is ignored; for example, (3,
    /// 5, 4) against the origin gives 5.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) => new Vector2(a.x - b.x, a.z - b.z).magnitude;
    /// <summary>
    /// Tests a square, not a circle: x and z must each be within r, so a point at (r, 0, r) passes
    /// even though its flat distance is r·√2.
    /// </summary>
    static bool Near(Vector3 p, Vector3 c, float r) => Mathf.Abs(p.x - c.x) <= r && Mathf.Abs(p.z - c.z) <= r;
    static string Health => Game.Named("HealthText").GetComponent<TMP_Text>().text;

    /// <summary>
    /// Loads the scene and closes the tutorial popup; while the tutorial shows, the time scale is
    /// 0, as DestructionTests checks.
    /// </summary>
    static void Start()
    {
        Game.Load("DestructionScene");
        Game.Run("click CloseTutorialButton");
    }

    /** Turns the player (one frame of mouse delta) to face the point */
    static void Face(Vector3 p)
    {
        // Atan2(x, z) gives a yaw in degrees, measured from +z toward +x, for both the facing and
        // the direction to the point.
        Vector3 f = Player.forward, d = p - Player.position;
        // DeltaAngle returns the signed shortest turn in [-180, 180], so the player never turns
        // the long way round.
        float turn = Mathf.DeltaAngle(Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg);
        // The turn is sent as a mouse delta of ten times the angle for one 0.02 s frame, matching
        // PlayerWalksTurnsAndDashes, where a delta of 300 turns the player by 30°; a target 45° to
        // the right gives a delta of 450.
        Game.Run("value <Mouse>/delta " + (turn * 10).ToString(CultureInfo.InvariantCulture) + " 0", "wait 0.02");
    }

    /// <summary>
    /// The invariant culture writes 2.6 with a point whatever the machine's locale is.
    /// </summary>
    static void Walk(float seconds) => Game.Run("press <Keyboard>/w", "wait " + seconds.ToString(CultureInfo.InvariantCulture), "release <Keyboard>/w");

    /** Holds the attack until done() or the time runs out */
    static void FireUntil(Func<bool> done, float seconds = 15)
    {
        Game.Run("press <Mouse>/leftButton");
        // done is checked before each one-frame wait, so the button is released at most one frame
        // after the condition holds; if done is already true, the release follows the press with
        // no frame between them.
        for (float t = 0; t < seconds && !done(); t += Program.FRAME) Program.Wait(Program.FRAME);
        Game.Run("release <Mouse>/leftButton");
    }

    [Fact]
    public void PatrollersSpawnFarFromThePlayerAndWalk()
    {
        Game.Load("DestructionScene");
        List<AIAgent> patrol = Reg(R.Patrol);
        // Sorting the patrol types and comparing them with every AIAgentType means there is
        // exactly one patroller of each type, with none missing and none doubled.
        Assert.Equal(Enum.GetValues<AIAgentType>(), patrol.Select(a => a.type).OrderBy(t => t));
        Assert.All(patrol, a =>
        {
            Assert.True(a.stateMachine.isInState(AIStateId.Patrol));
            Assert.True(Flat(a.transform.position, Player.position) >= 30);
            Assert.Equal("Agents", a.transform.parent.name);
        });
        Vector3[] start = patrol.Select(a => a.transform.position).ToArray();
        // Closing the tutorial lets time run; after one second each patroller must have moved more
        // than 2 units, must still be inside the 60-unit square around the origin, and must have
        // its animator Speed equal to config.speed to two decimals.
        Game.Run("click CloseTutorialButton", "wait 1");
        for (int i = 0; i < patrol.Count; i++)
        {
            Assert.True(Flat(patrol[i].transform.position, start[i]) > 2);
            Assert.True(Near(patrol[i].transform.position, Vector3.zero, 60));
            Assert.Equal(patrol[i].config.speed, patrol[i].GetComponent<Animator>().GetFloat("Speed"), 2);
        }
        Game.NoExceptions();
    }

    [Fact]
    public void TowerHitSendsPatrollersAndWavesUntilTheTowerFalls()
    {
        Start();
        Vector3 tower = Game.Named("Tower1").transform.position;
        Face(tower);
        // Walks toward the tower for 2.6 s, then fires for at most one second, until every
        // patroller has switched to PathToTarget.
        Walk(2.6f);
        FireUntil(() => Reg(R.Patrol).All(a => a.stateMachine.isInState(AIStateId.PathToTarget)), 1);
        // Patrollers head to a point spread around the tower within the variation constant, not to
        // the tower itself; wave agents (below) target its exact position.
        Assert.All(Reg(R.Patrol), a => Assert.True(Near(a.targetPosition, tower, Constants.AI_TOWER_UNDER_ATTACK_POSITION_VARIATION)));

        // Facing -tower turns the player toward the point mirrored through the world origin.
        Face(-tower);
        Walk(8);
        // Waits up to 40 s of frames for the first wave to be registered.
        for (float t = 0; t < 40 && Reg(R.Wave).Count == 0; t += Program.FRAME) Program.Wait(Program.FRAME);
        List<AIAgent> wave = Reg(R.Wave);
        Assert.Equal(new[] { AIAgentType.GruntMale, AIAgentType.GruntFemale }, wave.Select(a => a.type));
        Assert.All(wave, a =>
        {
            Assert.True(a.stateMachine.isInState(AIStateId.PathToTarget));
            Assert.Equal(tower, a.targetPosition);
            Assert.True(Near(a.transform.position, tower, 15));
            Vector3 v = Camera.main.WorldToViewportPoint(a.transform.position);
            // In viewport space, z > 0 means in front of the camera and x, y in [0, 1] mean on
            // screen; the assertion requires each wave agent to spawn where the camera cannot see
            // it.
            Assert.False(v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1);
        });

        Face(tower);
        Walk(8);
        // GameObject.Find returns null once Tower1 is gone, which ends the firing.
        FireUntil(() => !Game.Named("Tower1"));
        Assert.Empty(Reg(R.Wave));
        // When the tower falls, the wave register empties and each former wave agent has either
        // joined the patrol register or died.
        Assert.All(wave, a => Assert.True(Reg(R.Patrol).Contains(a) || a.stateMachine.isInState(AIStateId.Death)));
        Assert.Contains("Towers 1/2", Program.Screen());
        Game.NoExceptions();
    }

    [Fact]
    public void GuardsStayByTheLabUntilItFalls()
    {
        // seconds: 0 loads without running frames; exactly one frame then runs before the lab and
        // the guard list are read.
        Game.Load("DestructionScene", seconds: 0);
        Program.Wait(Program.FRAME);
        SpecialBuilding lab = Game.Find<SpecialBuilding>();
        List<AIAgent> guards = Reg(R.Guard);
        Assert.Equal(new[] { AIAgentType.GruntMale, AIAgentType.SoldierMale }, guards.Select(a => a.type));
        Game.Run("wait 0.1", "click CloseTutorialButton");
        // Five checks one second apart: each guard stays in GuardPatrol, bound to this lab, and
        // within the 8.01-unit square around it.
        for (int i = 0; i < 5; i++)
        {
            Assert.All(guards, a =>
            {
                Assert.True(a.stateMachine.isInState(AIStateId.GuardPatrol) && a.isGuarding);
                Assert.Same(lab, a.guardBuilding);
                Assert.True(Near(a.transform.position, lab.transform.position, 8.01f));
            });
            Program.Wait(1);
        }

        // This walk and fire reach the lab; firing stops once the lab object reads as destroyed.
        Walk(2.5f);
        FireUntil(() => !lab);
        Assert.Empty(Reg(R.Guard));
        // After the lab falls, each former guard is back in the patrol register with isGuarding
        // cleared and guardBuilding null.
        Assert.All(guards, a => Assert.True(Reg(R.Patrol).Contains(a) && !a.isGuarding && a.guardBuilding == null));
        Game.NoExceptions();
    }

    [Fact]
    public void HittingTheLabSendsEveryAgentToShootThePlayer()
    {
        Start();
        Walk(2.5f);
        // The same 2.5 s walk as the guard test, followed by a 0.3 s shot, hits the lab.
        Game.Run("press <Mouse>/leftButton", "wait 0.3", "release <Mouse>/leftButton");
        AIAgent[] agents = Game.FindAll<AIAgent>();
        Assert.Equal(6, agents.Length);
        Assert.All(agents, a => Assert.True(a.stateMachine.isInState(AIStateId.AttackPlayer)));
        Game.Run("wait 10");
        // After 10 s at least one agent stands within its own attackDistance of the player on the
        // ground plane and is attacking, and the HUD health is no longer full.
        Assert.Contains(agents, a => Flat(a.transform.position, Player.position) <= a.config.attackDistance && a.heldWeapon.isAttacking());
        Assert.NotEqual("Health 1000/1000", Health);
        Game.NoExceptions();
    }

    [Fact]
    public void ShotAgentCriesOutDiesAndIsReplaced()
    {
        Start();
        Walk(2.5f);
        // The 4 s wait after the lab shot lets the agents close in before firing starts.
        Game.Run("press <Mouse>/leftButton", "wait 0.3", "release <Mouse>/leftButton", "wait 4");
        List<AIAgent> patrol = Reg(R.Patrol);
        HashSet<AIAgent> hurt = new HashSet<AIAgent>();
        AIAgent dead = null;
        Game.Run("press <Mouse>/leftButton");
        // Each pass costs one 0.02 s wait inside Face, so 500 passes allow about 10 s of aimed
        // fire at the patroller nearest the player.
        for (int i = 0; i < 500 && dead == null; i++)
        {
            Face(patrol.OrderBy(a => Flat(a.transform.position, Player.position)).First().transform.position);
            // hurt.Add runs only for agents whose clip is their Hurt clip, and it returns false
            // for agents already seen, so each agent's cry is checked once: it must be playing,
            // with pitch in [0.5, 1.5].
            foreach (AIAgent a in Game.FindAll<AIAgent>().Where(a => a.audioSource.clip?.name == a.type + "Hurt" && hurt.Add(a)))
                Assert.True(a.audioSource.isPlaying && a.audioSource.pitch >= 0.5f && a.audioSource.pitch <= 1.5f);
            dead = Game.FindAll<AIAgent>().FirstOrDefault(a => a.stateMachine.isInState(AIStateId.Death));
        }
        Game.Run("release <Mouse>/leftButton");
        Assert.Contains(dead, patrol);
        Assert.Contains(dead, hurt);
        Assert.Equal(dead.type + "Death", dead.audioSource.clip.name);
        Assert.Null(dead.heldWeapon);
        Assert.DoesNotContain(dead, Reg(R.Patrol));
        // Enough points for biomassValue but not one more pins the point total at exactly that
        // agent's biomassValue.
        Assert.True(PointSystem.Instance.CheckIsSufficientPoint(dead.config.biomassValue));
        Assert.False(PointSystem.Instance.CheckIsSufficientPoint(dead.config.biomassValue + 1));

        // The body is still active 4.5 s after death and inactive by 5.1 s.
        Program.Wait(4.5f);
        Assert.True(dead.gameObject.activeSelf);
        Program.Wait(0.6f);
        Assert.False(dead.gameObject.activeSelf);
        // Exactly one patroller of the dead agent's type is registered again, as its replacement.
        AIAgent next = Assert.Single(Reg(R.Patrol), a => a.type == dead.type);
        Assert.True(next.stateMachine.isInState(AIStateId.Patrol) && next.heldWeapon);
        Game.NoExceptions();
    }

    [Fact]
    public void GruntsDrawEitherWeaponAndSoldiersKeepTheirs()
    {
        HashSet<AIWeaponType> gruntWeapons = new HashSet<AIWeaponType>();
        for (int seed = 1; seed <= 3; seed++)
        {
            Game.Load("DestructionScene", seconds: 0);
            // Random is seeded after a zero-frame load, so no frame has run before seeding.
            UnityEngine.Random.InitState(seed);
            Program.Wait(0.1f);
            foreach (AIAgent a in Game.FindAll<AIAgent>())
            {
                Assert.Equal(a.weapon.ToString(), a.heldWeapon.weaponType.name());
                // Unity names an instantiated copy after its prefab with "(Clone)" appended, so
                // the held weapon's name reveals which enemy prefab was used.
                Assert.Equal("Enemy" + a.weapon + "(Clone)", a.heldWeapon.name);
                if (a.type.getUnitType() == AIAgentUnitType.Grunt) gruntWeapons.Add(a.weapon);
                else Assert.Equal(AIWeaponType.Launcher, a.weapon);
            }
        }
        // Across the three seeds, grunts must have drawn both weapon types; any other unit type
        // must always hold a Launcher.
        Assert.Equal(2, gruntWeapons.Count);
        Game.NoExceptions();
    }
    [Fact]
    public void DeadAgentsCountOnceAndAfterGameOverAllStandIdleUnreplaced()
    {
        Start();
        AIAgent dead = Reg(R.Patrol)[0];
        // Both hits return true, the second one landing on an agent that is already dead.
        Assert.True(dead.takeDamage(1000, Vector3.zero));
        Assert.True(dead.takeDamage(10, Vector3.zero));
        dead.onAIEvent(new AIPlayerFoundEvent(null, Player.position, 0));
        Assert.True(dead.stateMachine.isInState(AIStateId.Death));
        // The repeated hit and the player-found event must not raise the points above one
        // biomassValue.
        Assert.False(PointSystem.Instance.CheckIsSufficientPoint(dead.config.biomassValue + 1));

        // 1000 damage kills the player and ends the game before the global alert is sent.
        GameManager.Instance.playerStats.takeDamage(1000, Vector3.zero);
        Program.Wait(0.1f);
        AIManager.Instance.aiEventNotify(new AIPlayerFoundEvent(null, Player.position, 0));
        Program.Wait(5.2f);
        Assert.False(dead.gameObject.activeSelf);
        Assert.DoesNotContain(Reg(R.Patrol), a => a.type == dead.type);
        AIAgent[] alive = Game.FindAll<AIAgent>();
        // The dead agent is deactivated but not replaced, and the five agents left stay Idle with
        // Speed 0, ignoring the alert.
        Assert.Equal(5, alive.Length);
        Assert.All(alive, a => Assert.True(a.stateMachine.isInState(AIStateId.Idle) && a.GetComponent<Animator>().GetFloat("Speed") == 0));
        Game.NoExceptions();
    }

    [Fact]
    public void FullAlertsSkipAttackersFreeTheLastWaveAndStopAtAnEmptyPool()
    {
        Start();
        TowerBuilding tower = Game.Named("Tower1").GetComponent<TowerBuilding>();
        AIAgent hunter = Reg(R.Patrol)[0];
        // The hunter is already attacking the player when the alerts start, and the later alerts
        // must not pull it away.
        hunter.onAIEvent(new AIPlayerFoundEvent(null, Player.position, 0));
        List<AIAgent> before = new List<AIAgent>();
        for (int i = 0; i < 3; i++)
        {
            AIManager.Instance.aiEventNotify(new AITowerUnderAttackEvent(tower, tower.transform.position, true));
            Assert.True(hunter.stateMachine.isInState(AIStateId.AttackPlayer));
            // Checked after each new alert: the agents of the previous wave have been released
            // back into the patrol register.
            Assert.All(before, a => Assert.Contains(a, Reg(R.Patrol)));
            before = Reg(R.Wave);
            Program.Wait(0.1f);
        }
        // GruntMale's pool of 4 is used up by a patroller, a guard and two waves.
        Assert.Equal(new[] { AIAgentType.GruntFemale }, before.Select(a => a.type));
        Game.NoExceptions();
    }

    [Fact]
    public void WorldBoundsGivesZeroWhenTheCameraSeesTheWholeBox()
    {
        // The small box from (-1, 0, 10) to (1, 0, 12) lies fully in view, so no valid hidden
        // point exists and Vector3.zero comes back.
        Game.Load("DestructionScene");
        WorldBounds bounds = Game.Find<WorldBounds>();
        Camera cam = Camera.main;
        Assert.Equal(Vector3.zero, bounds.getValidPosition(new Vector3(-1, 0, 10), new Vector3(1, 0, 12), cam));
        for (int i = 0; i < 20; i++)
        {
            Vector3 p = bounds.getValidPosition(new Vector3(15, 0, 15), new Vector3(45, 0, 45), cam), v = cam.WorldToViewportPoint(p);
            // A point drawn in the box from 15 to 45 on x and z must lie within that box (30 ± 15)
            // and off screen in viewport x or y.
            Assert.True(Near(p, new Vector3(30, 0, 30), 15) && (v.x < 0 || v.x > 1 || v.y < 0 || v.y > 1));
            // The point chosen for (50, 0, 50) must be at least 30 units away from it on the
            // ground plane.
            Assert.True(Flat(bounds.getValidPositionAndMaintainDistance(new Vector3(50, 0, 50)), new Vector3(50, 0, 50)) >= 30);
        }
    }
}
