using UnityEngine;
using TalmeTec.ObjectPoolUtils;
using System;

/// <summary>
/// Singleton that wraps one ObjectPool. Pools are named by enum name, with "Projectile" added for
/// bullet pools. Spawn and return must use the same name.
/// </summary>
public class DestructionPool : MonoBehaviour
{
    /** Instance of the destruction pool */
    public static DestructionPool Instance { get; private set; }

    /** Reference to the object pool utility */
    [SerializeField] private ObjectPool objectPool;

    /** Reference to the weapon manager */
    private WeaponManager weaponManager;

    /** Reference to the AI manager */
    private AIManager aiManager;

    /** Number of each agent type to create at start */
    [SerializeField][EnumArray(typeof(AIAgentType))] private int[] initialAgentPoolSize = new int[Enum.GetValues(typeof(AIAgentType)).Length];

    /** Number of ai weapons pre-created */
    [SerializeField] private int initialAIWeaponPoolSize = 50;

    /** Number of ai bullets pre-created */
    [SerializeField] private int initialAIBulletPoolSize = 100;

    /** Number of player weapons pre-created */
    [SerializeField] private int initialPlayerWeaponPoolSize = 4;

    /** Number of player bullets pre-created */
    [SerializeField] private int initialPlayerBulletPoolSize = 20;

    // initialize instance
    private void Awake() 
    {
        if (Instance == null)
        {
            Instance = this;
            return;
        }
        Destroy(gameObject);
    }

    void Start()
    {
        weaponManager = WeaponManager.Instance;
        aiManager = AIManager.Instance;
        // Objects may come back to the pool in any order.
        objectPool.maintainOrder = false;
        // create ai agent objects / their internal weapon pool in the object pool
        for (int i = 0; i < aiManager.agentPrefabs.Length; i++)
        {
            // Pool i is named after AIAgentType i, so agentPrefabs must follow the enum order and
            // initialAgentPoolSize must be at least as long.
            objectPool.CreateNewObjectToPool(Enum.GetName(typeof(AIAgentType), i), initialAgentPoolSize[i], aiManager.agentPrefabs[i]);
        }

        // create player weapons
        for (int i = 0; i < weaponManager.playerWeaponPrefabs.Length; i++)
        {
            // melee weapons don't have any internal pool
            if (i != (int)WeaponType.Melee)
            {
                // add the weapons to the weapon pool
                objectPool.CreateNewObjectToPool(Enum.GetName(typeof(WeaponType), (WeaponType)i), initialPlayerWeaponPoolSize, weaponManager.playerWeaponPrefabs[i]);
                // add the projectile to the weapon pool
                if (weaponManager.playerWeaponPrefabs[i].TryGetComponent<RaycastWeapon>(out RaycastWeapon rayWep))
                {
                    // Only raycast weapons get a projectile pool; spawnProjectile for another
                    // weapon looks up a pool that was never made.
                    objectPool.CreateNewObjectToPool(Enum.GetName(typeof(WeaponType), (WeaponType)i) + "Projectile", initialPlayerBulletPoolSize, rayWep.ProjectilePrefab);
                }
            }
        }
        // create ai weapons
        for (int i = 0; i < weaponManager.aiWeaponPrefabs.Length; i++)
        {
            // add the weapons to the weapon pool
            objectPool.CreateNewObjectToPool(Enum.GetName(typeof(AIWeaponType), i), initialAIWeaponPoolSize, weaponManager.aiWeaponPrefabs[i]);
            // add the projectile to the weapon pool
            if(weaponManager.aiWeaponPrefabs[i].TryGetComponent<RaycastWeapon>(out RaycastWeapon rayWep))
            {
                objectPool.CreateNewObjectToPool(Enum.GetName(typeof(AIWeaponType), i) + "Projectile", initialAIBulletPoolSize, rayWep.ProjectilePrefab);
            }
        }
    }

    /** Returns an AI Gameobject from the pool */
    public GameObject spawnAIAgent(AIAgentType agentType, Transform parent, Vector3 position, Quaternion rotation)
    {
        // NonDynamic, so the pool does not grow when it is empty and null comes back, which
        // AIManager handles.
        GameObject spawnedGameobject = objectPool.SpawnFromPoolNonDynamic(Enum.GetName(typeof(AIAgentType), agentType), position, rotation);
        // worldPositionStays true keeps the position given to the pool after reparenting.
        if (spawnedGameobject) spawnedGameobject.transform.SetParent(parent, true);
        return spawnedGameobject;
    }

    /** Return the ai agent back to the pool */
    public void returnAIAgent(AIAgentType agentType, GameObject gameObject)
    {
        objectPool.ReturnToPool(Enum.GetName(typeof(AIAgentType), agentType), gameObject);
    }


    /** Returns a player weapon from the pool */
    public GameObject spawnWeapon(WeaponTypeUnion weaponType, Transform parent)
    {
        // Dynamic spawn can grow the pool. Local position and rotation are reset to identity under
        // the new parent.
        GameObject spawnedGameobject = objectPool.SpawnFromPoolDynamic(weaponType.name(), Vector3.zero, Quaternion.identity);
        if (spawnedGameobject) spawnedGameobject.transform.SetParent(parent, false);
        return spawnedGameobject;
    }

    /** Return player weapon back to the pool */
    public void returnWeapon(WeaponTypeUnion weaponType, GameObject gameObject)
    {
        objectPool.ReturnToPool(weaponType.name(), gameObject);
    }

    /** Returns a player projectile from the pool (usable for both player and ai bullets) */
    public GameObject spawnProjectile(WeaponTypeUnion weaponType, Vector3 position, Quaternion rotation)
    {
        GameObject spawnedGameobject = objectPool.SpawnFromPoolDynamic(weaponType.name() + "Projectile", position, rotation);
        return spawnedGameobject;
    }

    /** Return player projectile back to the pool */
    public void returnProjectile(WeaponTypeUnion weaponType, GameObject gameObject)
    {
        objectPool.ReturnToPool(weaponType.name() + "Projectile", gameObject);
    }
}
