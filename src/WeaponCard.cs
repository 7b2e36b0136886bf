/*
 * Shows a weapon's sprite on a card, sized to the sprite's proportions.
 */
using UnityEngine;
using UnityEngine.UI;







public class WeaponCard : MonoBehaviour
{
    [SerializeField] private Image weaponImage;
    [SerializeField] private AspectRatioFitter ratioFitter;

    private WeaponType weaponType;
    public void UpdateInventoryCard(WeaponType weaponType)
    {
        this.weaponType = weaponType;
        // Default hides the image and leaves the previous sprite and aspect ratio untouched.
        if (weaponType == WeaponType.Default)
        {
            weaponImage.gameObject.SetActive(false);
            return;
        }
        // Needs PuzzlePool.Instance and a PuzzleSO for this weapon's InventoryType. A 200 by 100
        // sprite rect gives an aspect ratio of 2.
        weaponImage.sprite = PuzzlePool.Instance.GetSpriteForInventoryItem(weaponType.toInventoryType());
        float aspectRatio = weaponImage.sprite.rect.width / weaponImage.sprite.rect.height;
        ratioFitter.aspectRatio = aspectRatio;
        weaponImage.gameObject.SetActive(true);
    }
}
