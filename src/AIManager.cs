using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton that keeps patrol counts topped up, turns patrollers into tower waves, and places
/// guards around buildings. Every agent sits in at most one register list, because moves between
/// lists always unregister first.
/// </summary>
public class AIManager : MonoBehaviour
{
    public enum AIAgentRegisterType { Patrol, Wave, Guard }

    /** A list of agent prefabs to be included */
    [EnumArray(typeof(AIAgentType))]
    public GameObject[] agentPrefabs = new GameObject[Enum.GetValues(typeof(AIAgentType)).Length];

    /** How long to wait before respawning an agent */
    [SerializeField]
    private float respawnTime = 5.0f;

    /** How far a wave enemy could randomly spawn from the tower */
    [SerializeField]
    private float maxDistanceFromTower = 15.0f;

    /** A list containing the number of agents to try and have patrolling */
    [SerializeField]
    [EnumArray(typeof(AIAgentType))]
    private int[] numToSpawn = new int[Enum.GetValues(typeof(AIAgentType)).Length];

    /** A list containing the number of agents to spawn per wave */
    [SerializeField]
    [EnumArray(typeof(AIAgentType))]
    private int[] numInWave = new int[Enum.GetValues(typeof(AIAgentType)).Length];

    /** A transform for a gameobject to be used as the parent when spawning new agents */
    [SerializeField] private GameObject spawnGameObject;

    /** Custom event from when an AI is hit */
    public Action<AIAgent> OnAIHit;

    /** Custom event from when an AI dies */
    public Action<AIAgent> OnAIDeath;

    /** Instance getter */
    public static AIManager Instance { get; private set; }

    /** Reference to world bounds to compute spawn points */
    [SerializeField] private WorldBounds worldBounds;

    /** Instance of game manager */
    private GameManager gameManager;

    /** Instance of the destruction pool */
    private DestructionPool destructionPool;

    /** Instance of the main camera */
    private Camera mainCamera;

    /** Agent type to register list. Contains list of agents that are patrolling, spawned in waves, or guards */
    private Dictionary<AIAgentRegisterType, List<AIAgent>> registeredAIAgents;

    /** Building to (list of spawns to spawn for a guard configurations) to spawn. Queued to be processed lazily in Update */
    private Dictionary<DefaultBuilding, (float, int[])> guardsToSpawn;

    /** Whether the game is over or not */
    private bool gameOver;

    /** Initializes instance */
    private void Awake() 
    {
        // A second copy destroys itself, so Instance always points at the first manager that woke.
        if (Instance == null)
        {
            Instance = this;
            return;
        }
        Destroy(gameObject);
    }

    void Start()
    {
        gameManager = GameManager.Instance;
        // These subscriptions are removed in OnDestroy; the handlers must not outlive this object.
        gameManager.OnGameOver += onGameOver;
        gameManager.OnTowerDestroyed += onTowerBuildingDestroyed;
        gameManager.OnSpecialBuildingDestroyed += onSpecialBuildingDestroyed;
        destructionPool = DestructionPool.Instance;
        mainCamera = Camera.main;

        // All three lists are created up front so register and unregister never hit a missing key.
        registeredAIAgents = new Dictionary<AIAgentRegisterType, List<AIAgent>>
        {
            { AIAgentRegisterType.Patrol, new List<AIAgent>() },
            { AIAgentRegisterType.Wave, new List<AIAgent>() },
            { AIAgentRegisterType.Guard, new List<AIAgent>() }
        };

        guardsToSpawn = new Dictionary<DefaultBuilding, (float, int[])>();

        // The first patrol spawn waits a moment so DestructionPool.Start has built its pools
        // first. Spawning from an empty pool gives null, so no patrollers would appear.
        Invoke(nameof(delayedSpawn), 0.001f);
    }

    void Update()
    {
        // we don't want to overload the update in the callback for guardsToSpawn so we lazily process the queue
        if (guardsToSpawn.Count > 0) spawnGuardsIfQueued();
    }

    private void OnDestroy()
    {
        // The loop removes from the front until the list is empty instead of iterating it.
        // unregister changes the lists, and a foreach over a changing list throws. A copy
        // destroyed in Awake never ran Start and has no lists.
        if (registeredAIAgents != null)
        {
            foreach (KeyValuePair<AIAgentRegisterType, List<AIAgent>> entry in registeredAIAgents)
            {
                while (registeredAIAgents[entry.Key].Count > 0)
                {
                    AIAgent agent = registeredAIAgents[entry.Key][0];
                    unregister(agent);
                }
            }
        }
        if (gameManager)
        {
            gameManager.OnGameOver -= onGameOver;
            gameManager.OnTowerDestroyed -= onTowerBuildingDestroyed;
            gameManager.OnSpecialBuildingDestroyed -= onSpecialBuildingDestroyed;
        }
    }

    /** Registers a given AIAgent to the given list of their type */
    public void register(AIAgent agent, AIAgentRegisterType listType)
    {
        registeredAIAgents[listType].Add(agent);
    }

    /** Unregisters a given AIAgent from all AIAgentRegisterTypes */
    public void unregister(AIAgent agent)
    {
        foreach(KeyValuePair<AIAgentRegisterType, List<AIAgent>> entry in registeredAIAgents)
        {
            // List.Remove returns false when the agent is absent, so calling this for an agent
            // that is in no list is harmless.
            registeredAIAgents[entry.Key].Remove(agent);
        }
    }

    /** Notification for when an AI manager event has occurred */
    public void aiEventNotify(AIBaseEvent aiEvent)
    {
        // Agents are told first, so patrollers get the attack event before this wave's agents are
        // registered. Fresh wave agents get their target from spawnWave instead.
        sendAIEventToAgents(aiEvent);
        switch (aiEvent.type)
        {
            case AIBaseEvent.AIEventType.TowerUnderAttack:
                // This cast gives null when the type tag says TowerUnderAttack but the object is
                // another event class, and the next line would then throw.
                AITowerUnderAttackEvent underAttackEvent = aiEvent as AITowerUnderAttackEvent;
                if (underAttackEvent.spawnWave)
                {
                    // Agents from an earlier wave go back to patrolling before the new wave
                    // spawns, so only this wave's agents stay in the Wave list.
                    resetWaveAIAgentRegistration();
                    spawnWave(underAttackEvent);
                }
                break;
            // once the tower is no longer under attack, the wave agents go back to patrolling
            case AIBaseEvent.AIEventType.EndTowerUnderAttack:
                resetWaveAIAgentRegistration();
                break;
        }
    }

    /** Notification for when an AIAgent collides with a projectile */
    public void aiHitNotify(AIAgent agent)
    {
        OnAIHit?.Invoke(agent);
    }

    /** Notification for when an AIAgent is dies */
    public void aiDeathNotify(AIAgent agent)
    {
        OnAIDeath?.Invoke(agent);
        // The body stays in the world for respawnTime seconds before it goes back to the pool and
        // a replacement patroller spawns.
        StartCoroutine(despawnAIAgent(agent.type, agent.gameObject));
    }

    /** Notification for the manager that the game is over */
    public void onGameOver(bool result)
    {
        sendAIEventToAgents(new AIGameOverEvent(result));
        // Set after the event is sent; from then on spawnPatrollingIfNeeded spawns nothing, so
        // dead agents are no longer replaced.
        gameOver = true;
    }

    /* called from a custom event from game manager */
    public void onTowerBuildingDestroyed(TowerBuilding building, int curr, int max)
    {
        onBuildingDestroyed(building);
    }
    
    /* called from a custom event from game manager */
    public void onSpecialBuildingDestroyed(SpecialBuilding building)
    {
        onBuildingDestroyed(building);
    }

    /** Notification from the gamemanager when a new guard should spawn around a building */
    public void addToGuardSpawns(DefaultBuilding building, float guardRadius, int[] numToGuard)
    {
        // A second call for the same building overwrites the queued entry instead of adding to it.
        // Only the latest guard setup for that building is used.
        guardsToSpawn[building] = (guardRadius, numToGuard);
    }

    /** Used to delay spawning in initial patrollers a little to make sure destruction pool is initialized */
    private void delayedSpawn()
    {
        spawnPatrollingIfNeeded();
    }

    /** Passes an AI manager event to the agents that are registered */
    private void sendAIEventToAgents(AIBaseEvent aiEvent)
    {
        switch(aiEvent.type)
        {
            case AIBaseEvent.AIEventType.TowerUnderAttack:
                // Only patrollers react to a tower attack; wave and guard agents keep their
                // current job.
                foreach(AIAgent agent in registeredAIAgents[AIAgentRegisterType.Patrol])
                {
                    agent.onAIEvent(aiEvent);
                }
                break;
            case AIBaseEvent.AIEventType.PlayerFound:
                foreach (AIAgent agent in registeredAIAgents[AIAgentRegisterType.Patrol])
                {
                    agent.onAIEvent(aiEvent);
                }
                foreach (AIAgent agent in registeredAIAgents[AIAgentRegisterType.Wave])
                {
                    agent.onAIEvent(aiEvent);
                }
                foreach (AIAgent agent in registeredAIAgents[AIAgentRegisterType.Guard])
                {
                    agent.onAIEvent(aiEvent);
                }
                break;
            case AIBaseEvent.AIEventType.GameOver:
                foreach (AIAgent agent in registeredAIAgents[AIAgentRegisterType.Patrol])
                {
                    agent.onAIEvent(aiEvent);
                }
                foreach (AIAgent agent in registeredAIAgents[AIAgentRegisterType.Wave])
                {
                    agent.onAIEvent(aiEvent);
                }
                foreach (AIAgent agent in registeredAIAgents[AIAgentRegisterType.Guard])
                {
                    agent.onAIEvent(aiEvent);
                }
                break;
        }
    }

    /** Resets the AIAgent Register List for waved AIAgents */
    private void resetWaveAIAgentRegistration()
    {
        // Moving the front agent each time empties the Wave list, and every wave agent becomes a
        // patroller.
        while (registeredAIAgents[AIAgentRegisterType.Wave].Count > 0)
        {
            AIAgent agent = registeredAIAgents[AIAgentRegisterType.Wave][0];
            unregister(agent);
            register(agent, AIAgentRegisterType.Patrol);
        }
    }

    /** Spawns a wave of enemies defined by the numInWave at randomly chosen locations relative to the tower */
    private void spawnWave(AITowerUnderAttackEvent underAttackEvent)
    {
        Vector3 spawnPosition = underAttackEvent.position;
        // The spawn square is 2 * maxDistanceFromTower wide around the tower on the XZ plane. With
        // the default 15, a tower at x=100 gives x from 85 to 115. y is set to 0.
        Vector3 min = new Vector3(spawnPosition.x - maxDistanceFromTower, 0, spawnPosition.z - maxDistanceFromTower);
        Vector3 max = new Vector3(spawnPosition.x + maxDistanceFromTower, 0, spawnPosition.z + maxDistanceFromTower);

        // for every type, spawn a certain number of that type and assign the target to the tower
        for(int type = 0; type < numInWave.Length; type++)
        {
            for(int i = 0; i < numInWave[type]; i++)
            {
                Vector3 targetPos = worldBounds.getValidPosition(min, max, Camera.main);

                // The agent starts facing the tower. If the chosen point equals the tower
                // position, the direction is zero and LookRotation gets a zero vector.
                Quaternion targetRot = Quaternion.LookRotation((spawnPosition - targetPos).normalized);
                GameObject g = spawnAIAgent((AIAgentType)type, AIStateId.PathToTarget, AIAgentRegisterType.Wave, spawnGameObject.transform, targetPos, targetRot);
                if (g)
                {
                    AIAgent agent = g.GetComponent<AIAgent>();
                    if (agent)
                    {
                        agent.targetPosition = underAttackEvent.position;
                    }
                }
            }
        }
    }

    /** Spawns the guards configured to spawn around a constructed special building */
    private void spawnGuardsIfQueued()
    {
        foreach ((DefaultBuilding building, (float guardRadius, int[] numToGuard)) in guardsToSpawn)
        {
            // Array index i means AIAgentType i; the array may be shorter than the enum.
            for (int type = 0; type < numToGuard.Length; type++)
            {
                for (int i = 0; i < numToGuard[type]; i++)
                {
                    Vector3 spawnMin = new Vector3(building.transform.position.x - guardRadius, building.transform.position.y, building.transform.position.z - guardRadius);
                    Vector3 spawnMax = new Vector3(building.transform.position.x + guardRadius, building.transform.position.y, building.transform.position.z + guardRadius);
                    Vector3 validPosition = worldBounds.getValidPosition(spawnMin, spawnMax, null);
                    // Vector3.zero is read as "no valid position found", so those guards spawn at
                    // the building's own position.
                    if (validPosition == Vector3.zero) validPosition = building.transform.position;

                    GameObject g = spawnAIAgent((AIAgentType)type, AIStateId.GuardPatrol, AIAgentRegisterType.Guard, spawnGameObject.transform, validPosition, Quaternion.identity);
                    if (g)
                    {
                        AIAgent agent = g.GetComponent<AIAgent>();
                        if (agent)
                        {
                            agent.targetPosition = validPosition;
                            agent.guardBuilding = building;
                            agent.guardRadius = guardRadius;
                        }
                    }
                }
            }
        }
        // Every queued building is handled in one frame, then the queue is emptied. Guards that
        // failed to spawn from the pool are not tried again.
        guardsToSpawn.Clear();
    }

    /** Spawns AI agents in order to try and get at least the number we need spawned into the world */
    private void spawnPatrollingIfNeeded() 
    {
        if (gameOver) return;
        // Counts are per agent type; only agents now in the Patrol list count toward numToSpawn.
        int[] currentPatrolling = new int[Enum.GetValues(typeof(AIAgentType)).Length];
        foreach(AIAgent agent in registeredAIAgents[AIAgentRegisterType.Patrol])
        {
            currentPatrolling[(int)agent.type]++;
        }
        for(int type = 0; type < numToSpawn.Length; type++)
        {
            while(currentPatrolling[type] < numToSpawn[type])
            {
                // Each new patroller is placed using the player's current position; what
                // getValidPositionAndMaintainDistance keeps is up to WorldBounds.
                Vector3 randSpawn = worldBounds.getValidPositionAndMaintainDistance(gameManager.playerStats.transform.position);
                spawnAIAgent((AIAgentType)type, AIStateId.Patrol, AIAgentRegisterType.Patrol, spawnGameObject.transform, randSpawn, Quaternion.identity);
                // The count goes up even when the pool returned nothing, so the loop always ends.
                // Any shortfall is only made up when a later despawn runs this again.
                currentPatrolling[type]++;
            }
        }
    }

    /// <summary>
    /// Takes an agent from the pool, sets its type, weapon and start state, and registers it.
    /// Returns null when the pool has none left.
    /// </summary>
    private GameObject spawnAIAgent(AIAgentType type, AIStateId stateId, AIAgentRegisterType registerType, Transform parent, Vector3 position, Quaternion rotation)
    {
        GameObject spawned = destructionPool.spawnAIAgent(type, parent, position, rotation);
        if (!spawned) return null;
        AIAgent agent = spawned.GetComponent<AIAgent>();
        if (agent)
        {
            agent.type = type;
            if (type.getUnitType() == AIAgentUnitType.Grunt)
            {
                // Range with ints excludes the upper bound, so infantry get AIWeaponType 0 or 1
                // only.
                int weaponIndex = UnityEngine.Random.Range(0, 2);
                agent.weapon = (AIWeaponType)weaponIndex;
            }
            agent.stateMachine.changeState(stateId);
            // isGuarding follows the start state. onBuildingDestroyed clears it when guards become
            // patrollers.
            agent.isGuarding = stateId == AIStateId.GuardPatrol;
            register(agent, registerType);
        }
        return spawned;
    }

    /** Wait respawnTime seconds before returning the agent back to the pool */
    private IEnumerator despawnAIAgent(AIAgentType agentType, GameObject gameObject)
    {
        // Time.deltaTime is scaled, so with timeScale at 0 this timer never runs down.
        float timer = respawnTime;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        destructionPool.returnAIAgent(agentType, gameObject);
        spawnPatrollingIfNeeded();
    }

    /** Moves the guards of a destroyed building back to patrolling */
    private void onBuildingDestroyed(DefaultBuilding building)
    {
        if (!building) return;
        // Guards are gathered into a separate list first, because changing the Guard list while a
        // foreach walks it would throw.
        List<AIAgent> guards = new List<AIAgent>();
        foreach(AIAgent agent in registeredAIAgents[AIAgentRegisterType.Guard])
        {
            if (agent.guardBuilding == building) guards.Add(agent);
        }
        while (guards.Count > 0)
        {
            AIAgent agent = guards[0];
            unregister(agent);
            register(agent, AIAgentRegisterType.Patrol);
            agent.isGuarding = false;
            agent.guardBuilding = null;
            guards.Remove(agent);
        }
    }
}
