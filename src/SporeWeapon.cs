/*
 * Melee weapon that can drop a damaging area onto the ground beneath it and give that area the
 * weapon's own DamageSO.
 */
using UnityEngine;

public class SporeWeapon : MeleeWeapon
{
    [SerializeField]
    private GameObject aoeDamagePrefab;
    [SerializeField]
    private Vector3 offsetAOEDamagePrefab;
    [SerializeField]
    private LayerMask groundLayer;
    [SerializeField]
    private float raycastDistance = 3f;

    public SporeWeapon() : base()
    {
    }

    public void spawnGroundDamage()
    {
        if (!this.aoeDamagePrefab)
        {
            return;
        }
        RaycastHit hit;
        // Starting 0.15 units above the weapon lets the ray find ground even when the weapon sits
        // slightly below the surface. With no ground hit within raycastDistance, nothing spawns.
        Vector3 origin = this.transform.position + Vector3.up * 0.15f;
        if (Physics.Raycast(origin, Vector3.down, out hit, this.raycastDistance, this.groundLayer))
        {
            GameObject aoeDamage = Instantiate(this.aoeDamagePrefab, hit.point + this.offsetAOEDamagePrefab, Quaternion.identity);
            SecondaryTriggerDamage triggerDamage;
            if (aoeDamage.TryGetComponent(out triggerDamage))
            {
                // The spawned area deals damage through its own trigger, using this weapon's
                // configured damage.
                triggerDamage.damageSO = this.weaponDamageSO;
            }
        }
    }
}
