/*
 * Drives a collectible from its PickupSO data: Start tints its renderer and spawns an optional
 * model, FixedUpdate spins that model, and PickedUpFunction applies the reward. Puzzle pieces go
 * to the inventory, with weapon pieces capped against the player's loadout slots, and biomass
 * pickups add points.
 */
using UnityEngine;
using TalmeTec.Inventory;
using TalmeTec.Points;

public class PickupHandler : MonoBehaviour
{
    public PickupSO pickupSO;

    GameObject model;

    // Start is called before the first frame update
    void Start()
    {
        // Renderer.material gives this object its own material copy, so the tint does not change
        // other objects sharing the material.
        GetComponent<Renderer>().material.SetColor("_BaseColor", pickupSO.color);
        if (pickupSO.modelPrefab != null)
        {
            model = pickupSO.init(transform);
        }
    }

    private void FixedUpdate()
    {
        if (model != null)
        {
            // Turns 2 degrees about Y each physics step; at the default 0.02 s step that is 100
            // degrees a second.
            model.transform.Rotate(0, 2, 0);
        }
    }

    public void PickedUpFunction()
    {
        // A pickup type other than the two handled leaves the switch with no effect.
        switch (pickupSO.pickupType)
        {
            case PickupSO.Type.PuzzlePiece:
                InventoryType item = pickupSO.inventoryType;
                Debug.Log("Pickup triggered: " + item.ToString());

                if (item.isWeaponType())
                {
                    // Counts loadout slots already holding this weapon, so equipped copies count
                    // toward the cap.
                    int equip = 0;
                    for (int i = 0; i < PlayerLoadout.getMaxWeapons(); i++)
                    {
                        if (PlayerLoadout.getWeapon((PlayerLoadout.WeaponSlotId)i) == item.toWeaponType())
                        {
                            equip++;
                        }
                    }
                    // Owned plus equipped copies are capped at the slot count; with 4 slots, 3 in
                    // inventory plus 1 equipped converts the pickup into biomass points.
                    if (InventorySystem.Instance.getItemCount(item) + equip < PlayerLoadout.getMaxWeapons()){
                        InventorySystem.Instance.AddOneToInventory(item);
                    }
                    else
                    {
                        PointSystem.Instance.AddPoint(Constants.WEAPON_DUPLICATION_BIOMASS);
                        Debug.Log("Already have max amount, biomass added instead: " + Constants.WEAPON_DUPLICATION_BIOMASS);
                    } 
                }
                else
                {
                    // Pieces that are not weapons have no cap.
                    InventorySystem.Instance.AddOneToInventory(item);
                }
                break;
            case PickupSO.Type.Biomass:
                int biomass = pickupSO.biomassAmount;
                PointSystem.Instance.AddPoint(biomass);
                Debug.Log("Biomass added: " + biomass);
                break;
        }
    }
}
