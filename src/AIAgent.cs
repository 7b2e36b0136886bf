using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// An enemy soldier taken from DestructionPool by AIManager. It walks with its NavMeshAgent as its
/// state machine says, reacts to the events AIManager passes on, alerts everyone when it sees the
/// player, and dies at zero health. Each spawn starts at full health.
/// </summary>
public class AIAgent : MonoBehaviour, IDamageableHitbox
{
    /** Kind of agent, set by AIManager on each spawn */
    public AIAgentType type;

    /** Weapon the agent holds; AIManager picks one for grunts right after the spawn */
    public AIWeaponType weapon;

    /** Shared tuning values: health, sight and attack distances, speed, biomass */
    public AIAgentConfig config;

    /** Whether the agent guards a building (guardBuilding) rather than patrols */
    public bool isGuarding;

    /** The building a guard stays near */
    public DefaultBuilding guardBuilding;

    /** How far from guardBuilding a guard walks */
    public float guardRadius;

    /** Where the PathToTarget state walks to */
    public Vector3 targetPosition;

    /** The agent's own sound source, played by AudioManager on hits and death */
    public AudioSource audioSource;

    /** Transform the weapon is held under; the agent's own transform when not set */
    [SerializeField] private Transform hand;

    /** Distance on the ground plane at which a destination counts as reached, on top of the stopping distance */
    private const float ARRIVE_DISTANCE = 0.5f;

    /** Runs the agent's states */
    public AIStateMachine stateMachine { get; private set; }

    /** The NavMeshAgent the agent walks with */
    public NavMeshAgent navMeshAgent { get; private set; }

    /** The weapon in hand, null until it is taken from the pool and after death */
    public BaseWeapon heldWeapon { get; private set; }

    /** The player's transform */
    public Transform playerTransform { get; private set; }

    /** How far from the player's position the agent stays: the player's obstacle radius plus a margin */
    public float playerRadius { get; private set; }

    /** The scene's bounds, found on first use */
    public WorldBounds worldBounds
    {
        get
        {
            if (!cachedWorldBounds) cachedWorldBounds = Object.FindObjectOfType<WorldBounds>();
            return cachedWorldBounds;
        }
    }

    private WorldBounds cachedWorldBounds;
    private int health;
    private bool isDead;

    /** The destination last given to the NavMeshAgent, valid while hasDestination */
    private Vector3 currentDestination;
    private bool hasDestination;

    private void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        if (!audioSource) audioSource = GetComponent<AudioSource>();
        stateMachine = new AIStateMachine(this);
    }

    /** Each spawn from the pool starts alive at full health */
    private void OnEnable()
    {
        health = config.maxHealth;
        isDead = false;
        hasDestination = false;
        navMeshAgent.speed = config.speed;
    }

    private void Start()
    {
        playerTransform = GameManager.Instance.playerStats.transform;
        // As SpecialBuilding does: the player's obstacle radius plus 0.1, or 0 without an obstacle.
        NavMeshObstacle obstacle = playerTransform.GetComponentInParent<NavMeshObstacle>();
        playerRadius = obstacle ? obstacle.radius + 0.1f : 0f;
    }

    private void Update()
    {
        stateMachine.update();
        if (isDead) return;
        // AIManager sets weapon only after the pool has activated the agent, so the weapon is
        // taken here rather than on enable.
        if (!heldWeapon) takeWeapon();
        lookForPlayer();
    }

    /** Reacts to an event passed on by AIManager; dead agents ignore events */
    public void onAIEvent(AIBaseEvent aiEvent)
    {
        if (isDead) return;
        switch (aiEvent.type)
        {
            case AIBaseEvent.AIEventType.TowerUnderAttack:
                // Agents that are attacking the player or stopped keep doing so.
                if (stateMachine.isInState(AIStateId.AttackPlayer) || stateMachine.isInState(AIStateId.Idle)) return;
                AITowerUnderAttackEvent towerEvent = (AITowerUnderAttackEvent)aiEvent;
                float variation = Constants.AI_TOWER_UNDER_ATTACK_POSITION_VARIATION;
                targetPosition = towerEvent.position + new Vector3(Random.Range(-variation, variation), 0, Random.Range(-variation, variation));
                if (!stateMachine.isInState(AIStateId.PathToTarget)) stateMachine.changeState(AIStateId.PathToTarget);
                break;
            case AIBaseEvent.AIEventType.PlayerFound:
                // Agents already attacking chase the player themselves.
                if (stateMachine.isInState(AIStateId.AttackPlayer) || stateMachine.isInState(AIStateId.Idle)) return;
                AIPlayerFoundEvent foundEvent = (AIPlayerFoundEvent)aiEvent;
                stateMachine.changeState(AIStateId.AttackPlayer);
                // Agents already close to the found position need no walk towards it.
                if (Vector3.Distance(transform.position, foundEvent.position) > Constants.AI_PLAYER_FOUND_MOVE_TO_ATTACK_DISTANCE)
                {
                    updateDestination(getApproachPosition(foundEvent.position, foundEvent.radius));
                }
                break;
            case AIBaseEvent.AIEventType.GameOver:
                if (!stateMachine.isInState(AIStateId.Idle)) stateMachine.changeState(AIStateId.Idle);
                break;
        }
    }

    /// <summary>
    /// Lowers health and tells AIManager of the hit. At zero the agent dies: Death state (which
    /// returns the weapon), unregistered, and AIManager told. Direction and knockback do not move
    /// the agent. Returns whether the agent is dead.
    /// </summary>
    public bool takeDamage(int amount, Vector3 direction, bool applyKnockBack = false)
    {
        // Damage still landing on a body (e.g. damage over time) changes nothing.
        if (isDead) return true;
        health -= amount;
        AIManager.Instance.aiHitNotify(this);
        if (health <= 0)
        {
            health = 0;
            isDead = true;
            stateMachine.changeState(AIStateId.Death);
            AIManager.Instance.unregister(this);
            AIManager.Instance.aiDeathNotify(this);
        }
        return isDead;
    }

    /** Attaches the damage described by damageSO to this agent */
    public bool applyDamageScript(DamageSO damageSO, Vector3 direction, bool applyKnockBack = false)
    {
        return damageSO.attachDamage(gameObject, direction, applyKnockBack);
    }

    public IDamageable getDamageable()
    {
        return this;
    }

    /** Walks to destination, always setting it (a new patrol waypoint) */
    public void setDestination(Vector3 destination)
    {
        navMeshAgent.isStopped = false;
        navMeshAgent.SetDestination(destination);
        currentDestination = destination;
        hasDestination = true;
    }

    /// <summary>
    /// Walks to destination, but keeps the current one when the new one is within
    /// AI_MIN_DESTINATION_RESET_DISTANCE of it, so repeated alerts and chasing do not re-path every frame.
    /// </summary>
    public void updateDestination(Vector3 destination)
    {
        if (hasDestination && Vector3.Distance(currentDestination, destination) <= Constants.AI_MIN_DESTINATION_RESET_DISTANCE)
        {
            navMeshAgent.isStopped = false;
            return;
        }
        setDestination(destination);
    }

    /** Stops walking and drops the path */
    public void stopMoving()
    {
        navMeshAgent.isStopped = true;
        navMeshAgent.ResetPath();
        hasDestination = false;
    }

    /** Whether the agent has no destination or has reached it (measured on the ground plane) */
    public bool hasArrived()
    {
        if (!hasDestination) return true;
        Vector3 toDestination = navMeshAgent.destination - transform.position;
        toDestination.y = 0;
        return toDestination.magnitude <= navMeshAgent.stoppingDistance + ARRIVE_DISTANCE;
    }

    /** The point radius away from position, on the side the agent is coming from */
    public Vector3 getApproachPosition(Vector3 position, float radius)
    {
        Vector3 fromPosition = transform.position - position;
        fromPosition.y = 0;
        return position + fromPosition.normalized * radius;
    }

    /** Turns the agent on the ground plane to face position */
    public void faceTowards(Vector3 position)
    {
        Vector3 direction = position - transform.position;
        direction.y = 0;
        if (direction != Vector3.zero) transform.rotation = Quaternion.LookRotation(direction);
    }

    /** Stops the held weapon and gives it back to the pool */
    public void releaseWeapon()
    {
        if (!heldWeapon) return;
        heldWeapon.stopAttack();
        DestructionPool.Instance.returnWeapon(heldWeapon.weaponType, heldWeapon.gameObject);
        heldWeapon = null;
    }

    /** Takes a weapon of the agent's weapon type from the pool into its hand */
    private void takeWeapon()
    {
        WeaponTypeUnion weaponType = new WeaponTypeUnion(weapon);
        GameObject weaponObject = DestructionPool.Instance.spawnWeapon(weaponType, hand ? hand : transform);
        if (!weaponObject) return;
        heldWeapon = weaponObject.GetComponent<BaseWeapon>();
        heldWeapon.weaponType = weaponType;
    }

    /** Alerts every agent when the player is within sight distance, unless already attacking or stopped */
    private void lookForPlayer()
    {
        if (stateMachine.isInState(AIStateId.AttackPlayer) || stateMachine.isInState(AIStateId.Idle)) return;
        if (Vector3.Distance(transform.position, playerTransform.position) <= config.sightDistance)
        {
            AIManager.Instance.aiEventNotify(new AIPlayerFoundEvent(this, playerTransform.position, playerRadius));
        }
    }
}
