/*
 * Spawns a pooled object at a random point inside a box, and draws that box as a green wire cube
 * in the editor.
 */
using TalmeTec.ObjectPoolUtils;
using UnityEngine;

namespace TalmeTec.ObjectPoolUtils
{
    public class ObjectCudeSpawner : ObjectSpawnerFromPool
    {

        [Tooltip("Spawn in Cude Area")]
        public Vector3 spawnAreaSize;

        Vector3 spawnCenterLocation;

        public override void SpawnObject()
        {
            // Each axis is drawn from a span of spawnAreaSize centred on spawnCenterLocation, then
            // offset by the transform position. With a centre of zero, a size x of 4 and a
            // position x of 10, x lands in 8..12.
            float x = Random.Range(spawnCenterLocation.x - spawnAreaSize.x / 2f, spawnCenterLocation.x + spawnAreaSize.x / 2f);
            float y = Random.Range(spawnCenterLocation.y - spawnAreaSize.y / 2f, spawnCenterLocation.y + spawnAreaSize.y / 2f);
            float z = Random.Range(spawnCenterLocation.z - spawnAreaSize.z / 2f, spawnCenterLocation.z + spawnAreaSize.z / 2f);
            Vector3 randomSpawnLocation = new Vector3(transform.position.x + x, transform.position.y + y, transform.position.z + z);

            objectPool.SpawnFromPoolDynamic(spawnObjectTag, randomSpawnLocation, Quaternion.identity);
        }


        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(transform.position, spawnAreaSize);
        }

        private void OnDisable()
        {
            gameObject.SetActive(false);
        }

    }
}
