using UnityEngine;
using DestroyIt;

/// <summary>
/// Base for buildings whose damage goes to a sibling Destructible; subclasses handle its destroyed
/// event.
/// </summary>
public abstract class DefaultBuilding : MonoBehaviour, IDamageableHitbox
{
    protected Destructible _destObj;

    protected abstract void OnDestroyed();

    /// <summary>
    /// Registers the destroyed event.
    /// </summary>
    protected void Start()
    {
        _destObj = gameObject.GetComponent<Destructible>();
        if (_destObj != null)
            _destObj.DestroyedEvent += OnDestroyed;
    }

    /// <summary>
    /// Registers the destroyed event again when re-enabled; the first time, Start does it.
    /// </summary>
    protected void OnEnable()
    {
        if (_destObj != null)
            _destObj.DestroyedEvent += OnDestroyed;
    }

    /// <summary>
    /// Unregisters the destroyed event.
    /// </summary>
    protected void OnDisable()
    {
        if(_destObj==null)
            return;
        
        _destObj.DestroyedEvent -= OnDestroyed;
    }

    public virtual bool applyDamageScript(DamageSO damageSO, Vector3 direction, bool applyKnockBack = false)
    {
        return damageSO.attachDamage<InstantDamage>(gameObject,direction,applyKnockBack);
    }

    public IDamageable getDamageable()
    {
        return this;
    }

    /// <summary>
    /// Returns whether the Destructible is destroyed after this hit; direction and knockback are
    /// ignored.
    /// </summary>
    public bool takeDamage(int amount, Vector3 direction, bool applyKnockBack = false)
    {
        _destObj.ApplyDamage(amount);
        return _destObj.IsDestroyed;
    }

}
