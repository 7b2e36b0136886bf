using UnityEngine;

/// <summary>
/// What a pickup gives (a puzzle piece for the inventory or biomass points) and how it looks.
/// </summary>
[CreateAssetMenu(fileName = "NewPickupSO", menuName = "Pickup/Type")]
public class PickupSO : ScriptableObject
{
    public enum Type
    {
        PuzzlePiece,
        Biomass
    }

    public Type pickupType;

    /** The item added to the inventory by a PuzzlePiece pickup */
    public InventoryType inventoryType;

    /** The points added by a Biomass pickup */
    public int biomassAmount;

    /** Tint of the pickup's own renderer */
    public Color color;

    /** Optional model shown spinning inside the pickup */
    public GameObject modelPrefab;

    /** Instantiates the model under the parent and returns it */
    public GameObject init(Transform parent)
    {
        return Instantiate(modelPrefab, parent);
    }
}
