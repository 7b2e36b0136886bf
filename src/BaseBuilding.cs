/*
 * An ordinary destructible building that logs its position when destroyed and sometimes drops a
 * pickup carrying pickupSO.
 */
using UnityEngine;
using DG.Tweening;
using DestroyIt;
using System;

public class BaseBuilding : DefaultBuilding
{

    public GameObject pickupPrefab;
    public PickupSO pickupSO;

    new protected void Start()
    {
        base.Start();
    }

    protected override void OnDestroyed()
    {
        Debug.Log(string.Format("{0} was destroyed at world coordinates: {1}", _destObj.name, _destObj.transform.position));
        // Range(0,100) on ints yields 0 to 99, so a chance of 25 matches 25 of the 100 values, a
        // 25% drop.
        if (UnityEngine.Random.Range(0,100) < Constants.BUILDING_BIOMASS_DROP_CHANCE)
        {
            GameObject pickup = GameObject.Instantiate(pickupPrefab);
            pickup.transform.position = transform.position;
            // Lifts the pickup 0.8 units above the building's pivot.
            pickup.transform.Translate(0, 0.8f, 0);
            pickup.GetComponent<PickupHandler>().pickupSO = pickupSO;
        }

    }




}
