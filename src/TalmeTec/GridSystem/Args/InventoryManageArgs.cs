using System;

namespace TalmeTec.GridSystem.Args
{
    /// <summary>
    /// Carried by InventorySystem.onInventoryChangedEvent: the item type and its new absolute
    /// count.
    /// </summary>
    public class InventoryManageArgs : EventArgs
    {
        public InventoryType inventoryType;
        public int count;

        public InventoryManageArgs(InventoryType inventoryType, int count)
        {
            this.inventoryType = inventoryType;
            this.count = count;
        }
    }
}
