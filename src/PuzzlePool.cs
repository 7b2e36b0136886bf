using TalmeTec.GridSystem.Puzzle;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TalmeTec.ObjectPoolUtils;
using TalmeTec.GridSystem;
using TalmeTec.Inventory;

public class PuzzlePool : MonoBehaviour
{
    public List<PuzzleSO> UsablePuzzleObject { get => usablePuzzleObject; set => usablePuzzleObject = value; }
    [Header("Settings")]
    [SerializeField] private ObjectPool objectPool;
    [SerializeField] private GameObject ItemBasePrefabs;
    [SerializeField] private int _initalObjectPoolSize = 10;


    [Header("All Puzzles that will be instantiated")]
    [SerializeField] private List<PuzzleSO> usablePuzzleObject;

    public static PuzzlePool Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        SetPuzzleDataToPool();
    }

    /// <summary>
    /// Gets the sprite for an inventory item from Puzzle SO
    /// </summary>
    /// <param name="type"> inventory type, will find it in Puzzle SO list</param>
    /// <returns></returns>
    public Sprite GetSpriteForInventoryItem(InventoryType type)
    {
        // Throws a null reference if no PuzzleSO matches the type, since Find returns null.
        return UsablePuzzleObject.Find(x => x.inventoryType == type).puzzleVisualImage;
    }

    /// <summary>
    /// This function sets the Puzzle Data to the object Pool pool
    /// </summary>
    private void SetPuzzleDataToPool()
    {
        // The shared prefab's PuzzleSO is set just before each pool is created, so each inventory
        // type's pool is built from the prefab with that type's data. InventorySystem must be
        // ready before this Awake.
        foreach (var inventoryItem in InventorySystem.Instance.Inventory)
        {
            if (ItemBasePrefabs.TryGetComponent(out PuzzleBase puzzleBase))
            {
                puzzleBase.PuzzleSO = UsablePuzzleObject.Find(x => x.inventoryType == inventoryItem.Key);
            }
            string inventoryName = System.Enum.GetName(typeof(InventoryType), inventoryItem.Key);
            // Pools are keyed by the enum name, for example "Sword" for a value named Sword.
            objectPool.CreateNewObjectToPool(inventoryName, _initalObjectPoolSize, ItemBasePrefabs);

        }
    }
}
