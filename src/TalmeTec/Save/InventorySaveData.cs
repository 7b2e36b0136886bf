/*
 * Wraps the inventory dictionary so Json.NET writes it as one object. When loading, the private
 * setter is filled through the constructor parameter of the same name.
 */
using TalmeTec.GridSystem.Enum;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalmeTec.Save
{
    [Serializable]
    public class InventorySaveData
    {
        public Dictionary<InventoryType, int> inventoryItems { get; private set; }
        public InventorySaveData(Dictionary<InventoryType , int> inventoryItems)
        {
            this.inventoryItems = inventoryItems;
        }

    }
}
