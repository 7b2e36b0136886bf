using StarterAssets;
using UnityEngine;

/// <summary>
/// One of the player's weapon slots, driven by the attack input of the same number. It holds the
/// weapon the saved loadout puts in it (or the WeaponManager default for the slot) and pays each
/// use of the weapon with stamina.
/// </summary>
public class WeaponSlot : MonoBehaviour
{
    /** Which slot and attack input this is */
    [SerializeField] private PlayerLoadout.WeaponSlotId slotId;

    /** What the weapon aims at */
    [SerializeField] private Transform aimTarget;

    /** The weapon in this slot; none when the slot is empty */
    private BaseWeapon weapon;

    private InputManager inputManager;

    private void Start()
    {
        inputManager = InputManager.Instance;
        inputManager.OnAttackStarted[(int)slotId] += onAttackStarted;
        inputManager.OnAttackEnded[(int)slotId] += onAttackEnded;

        // The short delay lets DestructionPool build its pools in its own Start first.
        Invoke(nameof(spawnWeapon), 0.001f);
    }

    private void OnDestroy()
    {
        if (inputManager)
        {
            inputManager.OnAttackStarted[(int)slotId] -= onAttackStarted;
            inputManager.OnAttackEnded[(int)slotId] -= onAttackEnded;
        }
    }

    private void Update()
    {
        if (weapon)
        {
            weapon.updateWeapon(Time.deltaTime, aimTarget.position);
        }
    }

    /// <summary>
    /// Takes the slot's weapon from the saved loadout, else from WeaponManager's default loadout;
    /// Default leaves the slot empty. Pooled weapons come from DestructionPool; melee weapons have
    /// no pool and are instantiated from their prefab.
    /// </summary>
    private void spawnWeapon()
    {
        WeaponType type = PlayerLoadout.getWeapon(slotId);
        if (type == WeaponType.Default)
        {
            type = WeaponManager.Instance.playerWeapons[(int)slotId];
        }
        if (type == WeaponType.Default)
        {
            return;
        }

        WeaponTypeUnion weaponType = new WeaponTypeUnion(type);
        GameObject weaponObject = null;
        if (type != WeaponType.Melee)
        {
            weaponObject = DestructionPool.Instance.spawnWeapon(weaponType, transform);
        }
        if (!weaponObject)
        {
            weaponObject = Instantiate(WeaponManager.Instance.playerWeaponPrefabs[(int)type], transform);
        }

        weapon = weaponObject.GetComponent<BaseWeapon>();
        weapon.weaponType = weaponType;

        // Raycast weapons (projectile weapons too) report each shot back to this slot.
        if (weapon is RaycastWeapon raycastWeapon)
        {
            raycastWeapon.setParentSlot(this);
        }
    }

    private void onAttackStarted()
    {
        if (!weapon)
        {
            return;
        }

        weapon.startAttack();
        // Weapons that do not report their shots pay once per attack start.
        if (!weapon.useOnWeaponFire)
        {
            onWeaponFire();
        }
    }

    private void onAttackEnded()
    {
        if (weapon)
        {
            weapon.stopAttack();
        }
    }

    /// <summary>
    /// Pays one use of the weapon with its DamageSO's stamina cost; when the player has too little
    /// stamina left, the attack stops.
    /// </summary>
    public void onWeaponFire()
    {
        PlayerStats playerStats = GameManager.Instance.playerStats;
        if (!playerStats.useStamina(weapon.weaponDamageSO.staminaCost))
        {
            weapon.stopAttack();
        }
    }
}
