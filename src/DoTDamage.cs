/*
 * Spreads a DamageSO's amount over its duration in fixed one-second ticks. While it runs, it tints
 * the target and shows an optional particle, then removes itself when the time runs out.
 */
using UnityEngine;

public class DoTDamage : BaseDamage
{
    protected float damageDuration;
    protected GameObject damageParticlePrefab;
    private GameObject instantiatedParticle;

    private float tickInterval = 1f;
    private int damagePerTick;
    private float elapsedTime = 0;
    private float tickTimer = 0;

    protected void Start()
    {
        if (damageParticlePrefab != null)
        {
            instantiatedParticle = Instantiate(damageParticlePrefab, transform.position, Quaternion.identity, this.transform);
        }

        if (this.materials.Count > 0)
        {
            setMaterialsColorTint(this.damageTintColor);
        }

        // Example: a duration of 5 and an amount of 12 give 5 ticks of 12 / 5 = 2 damage by
        // integer division, and a duration of 2.5 rounds up to 3 ticks.
        int totalTicks = Mathf.CeilToInt(this.damageDuration / this.tickInterval);
        this.damagePerTick = this.damageAmount / totalTicks;
    }

    protected void Update()
    {
        this.elapsedTime += Time.deltaTime;
        this.tickTimer += Time.deltaTime;

        if (this.tickTimer >= this.tickInterval)
        {
            this.tickTimer = 0f;
            this.damageableObject.takeDamage(this.damagePerTick, Vector3.zero, false);
        }

        // elapsedTime counts from the start of the effect and is never reset, so a lengthened
        // damageDuration simply moves this end point later.
        if (this.elapsedTime >= this.damageDuration)
        {
            this.damageableObject.takeDamage(this.damagePerTick, Vector3.zero, false);
            Destroy(this);
        }
    }

    protected void OnDestroy()
    {
        base.OnDestroy();
        if (instantiatedParticle)
        {
            Destroy(instantiatedParticle);
        }
    }

    public override void init(DamageSO damageSO, Vector3 direction)
    {
        base.init(damageSO, direction);
        this.damageDuration = damageSO.duration;
        this.damageParticlePrefab = damageSO.particlePrefab;
    }

    /// <summary>
    /// Keeps the larger of the two values rather than adding them, and the result is still measured
    /// from when this component began counting.
    /// </summary>
    public void extendDuration(float duration)
    {
        this.damageDuration = Mathf.Max(duration, this.damageDuration);
    }
}
