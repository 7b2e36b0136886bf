/*
 * Holds inspector-assigned weapon data behind one instance: player weapon prefabs indexed by
 * WeaponType, the starting weapon for each loadout slot, and AI weapon prefabs indexed by
 * AIWeaponType. Each array is sized from its enum's value count, so casting an enum value gives
 * its element.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour
{
    public static WeaponManager Instance { get; private set; }

    [Header("Player Weapons")]

    [EnumArray(typeof(WeaponType))]
    public GameObject[] playerWeaponPrefabs = new GameObject[System.Enum.GetValues(typeof(WeaponType)).Length];

    [Header("Player Loadout")]

    [EnumArray(typeof(PlayerLoadout.WeaponSlotId))]

    public WeaponType[] playerWeapons = new WeaponType[System.Enum.GetValues(typeof(PlayerLoadout.WeaponSlotId)).Length];

    [Header("AI Weapons")]

    [EnumArray(typeof(AIWeaponType))]
    public GameObject[] aiWeaponPrefabs = new GameObject[System.Enum.GetValues(typeof(AIWeaponType)).Length];

    /// <summary>
    /// The first instance becomes Instance; later copies destroy their GameObject.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
    }

    private void Start()
    {
    }
}
