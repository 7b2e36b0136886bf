/*
 * Fills the inventory scroll view with one holder per usable puzzle asset, each wired to this
 * spawner and to inventory change events, and spawns pooled pieces on request. Awake builds the
 * holders and seeds their counts from the current inventory. Update then shows or hides each
 * tracked holder every frame from its count, while the holders call SpawnPuzzle when clicked.
 */
using System;
using System.Collections.Generic;
using TalmeTec.Inventory;
using TalmeTec.ObjectPoolUtils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalmeTec.GridSystem.Puzzle
{
    public class PuzzleSpawner : MonoBehaviour
    {
        [SerializeField] private ObjectPool _objectPool;

        [SerializeField] private GameObject _scrollViewContent;
        [SerializeField] private GameObject _puzzleUIHolder;

        private List<PuzzleSpawnerHolderVisual> _holderVisualGroup = new();


        private void Awake()
        {
            foreach (var puzzleSO in PuzzlePool.Instance.UsablePuzzleObject)
            {
                var puzzleUIHolder = Instantiate(_puzzleUIHolder, Vector3.zero, Quaternion.identity);
                // Passing false keeps the holder's local layout values instead of its world
                // placement, so the scroll view's layout positions it.
                puzzleUIHolder.transform.SetParent(_scrollViewContent.transform, false);

                // A holder prefab without this component stays in the list but is never tracked,
                // so Update never hides it.
                if (puzzleUIHolder.TryGetComponent(out PuzzleSpawnerHolderVisual puzzleSpawnerHolderVisual))
                {
                    puzzleSpawnerHolderVisual.SetProperties(puzzleSO.puzzleVisualImage);
                    puzzleSpawnerHolderVisual.PuzzleType = puzzleSO.inventoryType;
                    puzzleSpawnerHolderVisual.PuzzleSpawner = this;

                    // Subscribe to the inventory changed event
                    InventorySystem.Instance.onInventoryChangedEvent +=
                        puzzleSpawnerHolderVisual.OnInventoryChanged;

                    // Call the event to update the inventory
                    InventorySystem.Instance.ModifyInventory(puzzleSO.inventoryType,
                        InventorySystem.Instance.Inventory[puzzleSO.inventoryType]);

                    _holderVisualGroup.Add(puzzleSpawnerHolderVisual);
                }
            }
        }

        private void Update()
        {
            // Hide the puzzle holder if there is no puzzle piece left
            foreach (PuzzleSpawnerHolderVisual puzzleSpawnerHolderVisual in _holderVisualGroup)
            {
                // Runs every frame, so a holder reappears as soon as its count rises above zero
                // again.
                if (puzzleSpawnerHolderVisual.Count > 0)
                {
                    puzzleSpawnerHolderVisual.gameObject.SetActive(true);
                }

                else
                {
                    puzzleSpawnerHolderVisual.gameObject.SetActive(false);
                }
            }
        }

        public void SpawnPuzzle(InventoryType inventoryType)
        {
            // The pool is looked up by the enum member's name, so each pool entry must be keyed by
            // the matching InventoryType name.
            string puzzleName = System.Enum.GetName(typeof(InventoryType), inventoryType);
            _objectPool.SpawnFromPoolDynamic(puzzleName, Vector3.zero,
                Quaternion.identity);
        }
    }
}
