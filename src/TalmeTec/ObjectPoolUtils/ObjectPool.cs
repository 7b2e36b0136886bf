using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalmeTec.ObjectPoolUtils
{
    /// <summary>
    /// Pools of reusable GameObjects keyed by tag. Free instances are inactive children of this
    /// transform; spawning places and activates one (it stays a child of the pool unless the
    /// caller reparents it), returning deactivates it and puts it back under the pool.
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        /** A pool built when this pool starts: its tag, number of instances and prefab */
        [Serializable]
        public class PoolPreset
        {
            public string tag;
            public int size;
            public GameObject prefab;
        }

        /** When true, a non-dynamic spawn with no free instance recycles the oldest spawned one */
        public bool maintainOrder;

        /** Pools created in Start */
        [SerializeField] private List<PoolPreset> poolPresets = new List<PoolPreset>();

        /// <summary>
        /// Free instances of each tag. Built in the field initialiser so other objects can create
        /// pools before this object's own Awake has run.
        /// </summary>
        private Dictionary<string, Queue<GameObject>> poolDictionary = new Dictionary<string, Queue<GameObject>>();

        /** Spawned (not yet returned) instances of each tag, oldest first */
        private Dictionary<string, List<GameObject>> spawnedDictionary = new Dictionary<string, List<GameObject>>();

        /** Prefab of each tag, cloned when a dynamic spawn finds no free instance */
        private Dictionary<string, GameObject> prefabDictionary = new Dictionary<string, GameObject>();

        private void Start()
        {
            foreach (PoolPreset preset in poolPresets)
            {
                CreateNewObjectToPool(preset.tag, preset.size, preset.prefab);
            }
        }

        /// <summary>
        /// Adds a preset that is built when the pool starts.
        /// </summary>
        public void CreatePoolPreset(string tag, int size, GameObject prefab)
        {
            poolPresets.Add(new PoolPreset { tag = tag, size = size, prefab = prefab });
        }

        /// <summary>
        /// Removes every preset with this tag. Pools already built are kept.
        /// </summary>
        public void RemovePoolPreset(string tag)
        {
            poolPresets.RemoveAll(preset => preset.tag == tag);
        }

        /// <summary>
        /// Creates size inactive copies of prefab under the pool. A tag that already exists gets
        /// the new copies added to it.
        /// </summary>
        public void CreateNewObjectToPool(string tag, int size, GameObject prefab)
        {
            if (!poolDictionary.ContainsKey(tag))
            {
                poolDictionary.Add(tag, new Queue<GameObject>());
                spawnedDictionary.Add(tag, new List<GameObject>());
            }
            prefabDictionary[tag] = prefab;

            for (int i = 0; i < size; i++)
            {
                poolDictionary[tag].Enqueue(createPooledObject(prefab));
            }
        }

        /// <summary>
        /// Spawns a free instance, or a new one when none is free, so the pool grows as needed.
        /// Null only for an unknown tag.
        /// </summary>
        public GameObject SpawnFromPoolDynamic(string tag, Vector3 position, Quaternion rotation)
        {
            if (!isTagKnown(tag)) return null;

            GameObject objectToSpawn = takeFreeObject(tag);
            if (objectToSpawn == null)
            {
                objectToSpawn = createPooledObject(prefabDictionary[tag]);
            }
            return spawnObject(tag, objectToSpawn, position, rotation);
        }

        /// <summary>
        /// Spawns a free instance without growing the pool. When none is free it gives null, or,
        /// with maintainOrder, takes back the oldest spawned instance and spawns it again.
        /// </summary>
        public GameObject SpawnFromPoolNonDynamic(string tag, Vector3 position, Quaternion rotation)
        {
            if (!isTagKnown(tag)) return null;

            GameObject objectToSpawn = takeFreeObject(tag);
            if (objectToSpawn == null)
            {
                if (!maintainOrder) return null;

                List<GameObject> spawned = spawnedDictionary[tag];
                // Instances destroyed while out of the pool can no longer be recycled.
                spawned.RemoveAll(spawnedObject => spawnedObject == null);
                if (spawned.Count == 0) return null;

                ReturnToPool(tag, spawned[0]);
                objectToSpawn = takeFreeObject(tag);
            }
            return spawnObject(tag, objectToSpawn, position, rotation);
        }

        /// <summary>
        /// Deactivates the object and puts it back under the pool. Only an object spawned from this
        /// tag and not yet returned becomes free again, so returning it twice frees it once.
        /// </summary>
        public void ReturnToPool(string tag, GameObject obj)
        {
            if (!isTagKnown(tag)) return;

            obj.SetActive(false);
            // Local values are kept, so the object comes back with the scale it had in its parent.
            obj.transform.SetParent(transform, false);

            if (spawnedDictionary[tag].Remove(obj))
            {
                poolDictionary[tag].Enqueue(obj);
            }
        }

        /** Logs a warning when no pool has this tag */
        private bool isTagKnown(string tag)
        {
            if (poolDictionary.ContainsKey(tag)) return true;

            Debug.LogWarning("Pool with tag " + tag + " doesn't exist.");
            return false;
        }

        /** Instantiates an inactive copy of prefab under the pool */
        private GameObject createPooledObject(GameObject prefab)
        {
            GameObject pooledObject = Instantiate(prefab, transform);
            pooledObject.SetActive(false);
            return pooledObject;
        }

        /** Takes the next free instance of the tag; null when none is left */
        private GameObject takeFreeObject(string tag)
        {
            Queue<GameObject> freeObjects = poolDictionary[tag];
            while (freeObjects.Count > 0)
            {
                GameObject freeObject = freeObjects.Dequeue();
                // Skips instances destroyed while in the pool (Unity null).
                if (freeObject != null) return freeObject;
            }
            return null;
        }

        /// <summary>
        /// Places the instance before activating it, so its OnEnable already sees the spawn
        /// position, and records it as the newest spawned instance of the tag.
        /// </summary>
        private GameObject spawnObject(string tag, GameObject objectToSpawn, Vector3 position, Quaternion rotation)
        {
            objectToSpawn.transform.position = position;
            objectToSpawn.transform.rotation = rotation;
            spawnedDictionary[tag].Add(objectToSpawn);
            objectToSpawn.SetActive(true);
            return objectToSpawn;
        }
    }
}
