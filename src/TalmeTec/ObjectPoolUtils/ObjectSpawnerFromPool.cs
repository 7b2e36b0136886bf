using System.Collections;
using UnityEngine;

namespace TalmeTec.ObjectPoolUtils
{
    /// <summary>
    /// Base for spawners that take objects from an ObjectPool: SpawnObject is called once every
    /// spawnInterval seconds (scaled time) while the component is enabled.
    /// </summary>
    public abstract class ObjectSpawnerFromPool : MonoBehaviour
    {
        public ObjectPool objectPool;
        public string spawnObjectTag;

        /** Seconds between two spawns */
        [SerializeField] protected float spawnInterval = 1f;

        /// <summary>
        /// Protected rather than private so the message is found on derived spawners too.
        /// Deactivating the GameObject stops the coroutine; enabling again starts a new one.
        /// </summary>
        protected virtual void OnEnable()
        {
            StartCoroutine(spawnRoutine());
        }

        private IEnumerator spawnRoutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(spawnInterval);
                // A disabled component keeps its coroutines running, so stop here instead.
                if (!enabled) yield break;
                SpawnObject();
            }
        }

        public abstract void SpawnObject();
    }
}
