/*
 * While enabled, spawns a prefab near the spawner once a second and destroys each copy after 10
 * seconds, so roughly ten exist at any time.
 */
using System.Collections;
using UnityEngine;

public class PrefabSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject prefab;

    private void OnEnable()
    {
        StartCoroutine(SpawnPrefabs());
    }

    IEnumerator SpawnPrefabs()
    {
        while(true)
        {            
            Vector3 pos = transform.position + Random.insideUnitSphere;
            // Resetting z keeps the random offset in the spawner's XY plane.
            pos.z = transform.position.z;
            var obj = Instantiate(prefab, pos, Quaternion.identity);
            Destroy(obj,10);
            yield return new WaitForSeconds(1f);
        }
        
    }

}
