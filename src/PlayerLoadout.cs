using System;
using System.Collections.Generic;
using TalmeTec.Save;

/// <summary>
/// What the player takes into the destruction scene, read from the monster grid saved in the
/// monster maker: the weapons placed on it fill the weapon slots in order, and the upgrades placed
/// on it raise the player's stats.
/// </summary>
public static class PlayerLoadout
{
    /** One weapon slot per attack input */
    public enum WeaponSlotId
    {
        One,
        Two,
        Three,
        Four
    }

    /** Number of weapon slots */
    public static int getMaxWeapons()
    {
        return Enum.GetValues(typeof(WeaponSlotId)).Length;
    }

    /// <summary>
    /// The weapon placed on the saved grid for this slot: placed weapons fill the slots in list
    /// order, and slots past them (or every slot, when no grid is saved) get Default.
    /// </summary>
    public static WeaponType getWeapon(WeaponSlotId slotId)
    {
        List<WeaponType> weapons = new List<WeaponType>();
        foreach (PuzzleData puzzle in getPlacedPuzzles())
        {
            if (puzzle.InventoryType.isWeaponType())
            {
                weapons.Add(puzzle.InventoryType.toWeaponType());
            }
        }

        if ((int)slotId < weapons.Count)
        {
            return weapons[(int)slotId];
        }
        return WeaponType.Default;
    }

    /** Number of upgrades of the given type placed on the saved grid (0 when none is saved) */
    public static int getUpgradeCount(UpgradeType upgradeType)
    {
        int count = 0;
        foreach (PuzzleData puzzle in getPlacedPuzzles())
        {
            if (puzzle.InventoryType.isUpgradeType() && puzzle.InventoryType.toUpgradeType() == upgradeType)
            {
                count++;
            }
        }
        return count;
    }

    /** Every piece placed on a saved grid, grid by grid in list order; empty when nothing is saved */
    private static List<PuzzleData> getPlacedPuzzles()
    {
        List<PuzzleData> placed = new List<PuzzleData>();
        List<GridData> grids = SaveLoadManager.Instance.LoadGridData();
        if (grids == null)
        {
            return placed;
        }

        foreach (GridData grid in grids)
        {
            foreach (PuzzleData puzzle in grid.PuzzleDataList)
            {
                if (puzzle.isPlacedOnGrid)
                {
                    placed.Add(puzzle);
                }
            }
        }
        return placed;
    }
}
