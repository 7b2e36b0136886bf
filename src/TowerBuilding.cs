/*
 * A tower that, once damaged, keeps raising AI alerts until it is destroyed, a Character-layer
 * collider leaves its trigger, or the game ends. Start registers it with GameManager and
 * subscribes to OnGameOver, and OnDestroyed unsubscribes. While under attack, Update counts down
 * two timers: one gives a full alert every alertTime seconds, the other a minor alert every
 * subTime seconds in between.
 */
using UnityEngine;
using UnityEngine.AI;

public class TowerBuilding : DefaultBuilding
{
    private GameManager gameManager;
    private AIManager aiManager;
    /// <summary>
    /// Set by the first successful hit and cleared by destruction, trigger exit or game over.
    /// Update runs its timers only while this is set.
    /// </summary>
    private bool underAttack;
    [SerializeField]
    private float alertTime = 30;
    [SerializeField]
    private float subTime = 1;
    private float alertTimer;
    private float subTimer;


    new protected void Start()
    {
        base.Start();
        gameManager = GameManager.Instance;
        gameManager.registerTowerBuilding(this);
        gameManager.OnGameOver += onGameOver;
        aiManager = AIManager.Instance;
    }

    protected override void OnDestroyed()
    {
        gameManager.OnGameOver -= onGameOver;
        underAttack = false;
        aiManager.aiEventNotify(new AIEndTowerUnderAttackEvent(this));
        gameManager.towerBuildingDestroyed(this);
        Debug.Log(string.Format("{0} was destroyed at world coordinates: {1}", _destObj.name, _destObj.transform.position));

    }

    protected void Update()
    {
        if (underAttack)
        {
            alertTimer -= Time.deltaTime;
            subTimer -= Time.deltaTime;
            // With the defaults of 30 and 1, minor alerts fire about 1, 2, … 29 s after the first
            // hit, and a full alert fires at 30 s because this branch is checked first.
            if (alertTimer <= 0)
            {
                aiManager.aiEventNotify(new AITowerUnderAttackEvent(this,transform.position,true));
                alertTimer = alertTime;
                // Resetting subTimer here keeps a minor alert from firing right after the full
                // one.
                subTimer = subTime;
            }
            else if(subTimer <= 0)
            {
                aiManager.aiEventNotify(new AITowerUnderAttackEvent(this, transform.position, false));
                subTimer = subTime;
            }
        }
    }

    public override bool applyDamageScript(DamageSO damageSO, Vector3 direction, bool applyKnockBack = false)
    {
        if (base.applyDamageScript(damageSO, direction, applyKnockBack))
        {
            // Only the first hit of an attack sends the immediate minor alert and starts the
            // timers; later hits leave the countdown running.
            if (!underAttack)
            {
                aiManager.aiEventNotify(new AITowerUnderAttackEvent(this, transform.position, false));
                alertTimer = alertTime;
                subTimer = subTime;
            }
            underAttack = true;
            return true;
        }
        return false;
    }

    private void OnTriggerExit(Collider collider)
    {
        // Any collider on this layer that leaves the trigger ends the attack, whether or not it
        // was the attacker.
        if (collider.gameObject.layer == LayerMask.NameToLayer("Character"))
        {
            underAttack = false;
            aiManager.aiEventNotify(new AIEndTowerUnderAttackEvent(this));
        }
    }

    private void onGameOver(bool result)
    {
        underAttack = false;
        aiManager.aiEventNotify(new AIEndTowerUnderAttackEvent(this));

    }

}
