/*
 * Registers one building, a guard radius and per-type guard counts with AIManager once, at Start.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class AIGuardSpawner : MonoBehaviour
{
    [SerializeField]
    private DefaultBuilding building;
    /// <summary>
    /// Sized to the number of AIAgentType values, so there is one count for each agent type.
    /// </summary>
    [SerializeField,EnumArray(typeof(AIAgentType))]
    private int[] numToGuard = new int[Enum.GetValues(typeof(AIAgentType)).Length];
    [SerializeField]
    private float guardRadius;
   
    void Start()
    {
        AIManager.Instance.addToGuardSpawns(building, guardRadius, numToGuard);
    }

}
