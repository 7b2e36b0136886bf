/*
 * Keeps a count per InventoryType in one dictionary, exposed through a scene-wide Instance, and
 * persists it through SaveLoadManager. Every mutator raises onInventoryChangedEvent with the new
 * absolute count. The class's own OnInventoryChanged, subscribed in Awake, writes that count and
 * saves when auto-save is on. Awake seeds every enum value at zero, then overlays the saved counts
 * or, when there is no save file, the inspector starting counts.
 */
using TalmeTec.GridSystem.Args;
using TalmeTec.GridSystem.Enum;
using System.Collections.Generic;
using UnityEngine;

namespace TalmeTec.Inventory
{
    public class InventorySystem : MonoBehaviour
    {
        private Dictionary<InventoryType, int> _inventory;
        /// <summary>
        /// Returns the same dictionary object, so edits made through it skip the change event and
        /// auto-save.
        /// </summary>
        public Dictionary<InventoryType, int> Inventory { get => _inventory; set => _inventory = value; }

        public static InventorySystem Instance { get; private set; }

        /// <summary>
        /// Handlers run in subscription order, and OnInventoryChanged is added in Awake, so
        /// listeners added later see the dictionary already updated.
        /// </summary>
        public event System.EventHandler<InventoryManageArgs> onInventoryChangedEvent;

        [Header("Starting Inventory for new player")]
        [SerializeField] bool _setStartingInventory = false;
        [SerializeField]
        [EnumArray(typeof(InventoryType))]
        int[] startingInventory = new int[System.Enum.GetValues(typeof(InventoryType)).Length];

        public bool SetStartingInventory { get => _setStartingInventory; }

        [Header("Inventory Save Options")]
        [SerializeField] bool _isAutoSave = true;
        public bool IsAutoSave { get => _isAutoSave; set => _isAutoSave = value; }

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
            _inventory = new Dictionary<InventoryType, int>();
            onInventoryChangedEvent += OnInventoryChanged;
            // Reads SaveLoadManager.Instance, which must already be set when this Awake runs.
            LoadInventoryData();
        }

        public bool LoadInventoryData()
        {
            // Casting i assumes the enum values run from 0 to N-1. Keys already present keep their
            // counts.
            for(int i = 0; i < System.Enum.GetValues(typeof(InventoryType)).Length; i++)
            {
                if (!_inventory.ContainsKey((InventoryType)i))
                {
                    _inventory.Add((InventoryType)i, 0);
                }
            }

            var invent = Save.SaveLoadManager.Instance.LoadInventoryData();
            if (invent != null)
            {
                foreach(var kvp in invent)
                {
                    // Saved counts overwrite the seeded zeros, and types missing from the file
                    // keep their current value.
                    _inventory[kvp.Key] = kvp.Value;
                }
                return true;
            }
            else
            {

                // The starting counts, when that option is on, are applied but not written to
                // disk here.
                if (_setStartingInventory)
                {
                    for(int i = 0; i < startingInventory.Length; i++)
                    {
                        _inventory[(InventoryType)i] = startingInventory[i];
                    }
                }
                return false;
            }

        }

        public void ResetToStarterInventory()
        {
            _inventory.Clear();
            // Also deletes the grid and point files. Until LoadInventoryData runs again the
            // dictionary is empty, so getItemCount throws and HasInventory returns false.
            Save.SaveLoadManager.Instance.DeleteSaveFile();
        }

        public bool HasInventory()
        {
            return _inventory.Count > 0;
        }

        private void OnInventoryChanged(object sender, InventoryManageArgs e)
        {
            if (!_inventory.ContainsKey(e.inventoryType))
            {
                _inventory.Add(e.inventoryType , 0);
            }
            // e.count is the new total, not a delta. With auto-save on, the whole dictionary is
            // rewritten on every change.
            _inventory[e.inventoryType] = e.count;

            if (_isAutoSave)
            {
                SaveInventory();
            }
        }

        public void SaveInventory()
        {
            Save.SaveLoadManager.Instance.SaveInventoryData(_inventory);
        }

        /// <summary>
        /// Sets an absolute count with no key or sign check, and the handler adds any type not yet
        /// in the dictionary.
        /// </summary>
        public void ModifyInventory(InventoryType inventoryType , int count)
        {
            onInventoryChangedEvent?.Invoke(this, new InventoryManageArgs(inventoryType , count));
        }

        public void RemoveOneFromInventory(InventoryType inventoryType)
        {
            // A count of 1 becomes 0, while a count of 0 raises nothing, so this path never goes
            // negative.
            if (_inventory.ContainsKey(inventoryType) && _inventory[inventoryType] > 0)
            {
                onInventoryChangedEvent?.Invoke(this, new InventoryManageArgs(inventoryType, _inventory[inventoryType] - 1));
            }
        }

        public void AddOneToInventory(InventoryType inventoryType)
        {
            if (_inventory.ContainsKey(inventoryType))
            {
                onInventoryChangedEvent?.Invoke(this, new InventoryManageArgs(inventoryType, _inventory[inventoryType] + 1));
            }
        }

        public void AddToInventory(InventoryType inventoryType, int count)
        {
            // Unknown types are ignored, and count is not checked, so 3 plus -5 stores -2.
            if (_inventory.ContainsKey(inventoryType))
            {
                onInventoryChangedEvent?.Invoke(this, new InventoryManageArgs(inventoryType, _inventory[inventoryType] + count));
            }
        }

        public int getItemCount(InventoryType inventoryType)
        {
            return _inventory[inventoryType];
        }
    }

}
