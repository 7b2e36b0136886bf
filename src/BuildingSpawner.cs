/*
 * Hides the placement marker and places one randomly chosen building prefab as a child of this
 * spawner.
 */
using UnityEngine;

public class BuildingSpawner : MonoBehaviour
{
    
    public GameObject[] buildingPrefabs;
    public GameObject marker;

    void Start()
    {
        marker.SetActive(false);
        // Integer Range excludes its max, so the index runs from 0 to Length-1.
        GameObject obj = Instantiate(buildingPrefabs[Random.Range(0,buildingPrefabs.Length)]);
        obj.transform.SetParent(transform, false);
    }
}
