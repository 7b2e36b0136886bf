/*
 * Builds ObjectPool objects and forwards preset changes to a given pool. CreateObjectPool makes a
 * new GameObject carrying an ObjectPool, parents it, and records it in ObjectPoolsInstance.
 * AddItemToPool and RemoveItemFromPool act on whichever pool is passed in.
 */
using TalmeTec.ObjectPoolUtils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace TalmeTec.ObjectPoolUtils
{
    public class ObjectPoolCreator : MonoBehaviour
    {
        [SerializeField] List<ObjectPool> _objectPoolsInstance;
        public List<ObjectPool> ObjectPoolsInstance { get => _objectPoolsInstance; set => _objectPoolsInstance = value; }
        public GameObject targetParent;

        [HideInInspector] public string target_tag;
        [HideInInspector] public int size;
        [HideInInspector] public GameObject prefab;

        void Start()
        {
            
        }

        public void CreateObjectPool()
        {
            GameObject objectPool = new GameObject("objectPool");
            objectPool.AddComponent<ObjectPool>();
            // With no targetParent, the new pool sits under this creator's own transform.
            if (targetParent != null)
            {
                objectPool.transform.SetParent(targetParent.transform);
            }
            else
            {
                objectPool.transform.SetParent(transform);
            }
            // The list must already exist, since Add on a null list throws.
            _objectPoolsInstance.Add(objectPool.GetComponent<ObjectPool>());
        }

        public void AddItemToPool(ObjectPool pool, string tag, int size, GameObject prefab , bool isActive = false)
        {
            pool.CreatePoolPreset(tag, size, prefab);
        }

        public void RemoveItemFromPool(ObjectPool pool, string tag)
        {
            pool.RemovePoolPreset(tag);
        }

    }

}
