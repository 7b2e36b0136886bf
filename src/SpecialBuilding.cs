/*
 * A building whose destruction is reported to GameManager and always drops a pickup. Successful
 * damage to it alerts the AI to the player's current position. Start caches the managers and the
 * player transform that both handlers use.
 */
using UnityEngine;
using UnityEngine.AI;

public class SpecialBuilding : DefaultBuilding
{
    public GameObject pickupPrefab;
    public PickupSO pickupSO;
    private GameManager gameManager;
    private AIManager aiManager;
    private Transform playerTransform;

    /// <summary>
    /// This hides the base Start, so base.Start must still be called to hook up the destroyed
    /// event.
    /// </summary>
    new protected void Start()
    {
        base.Start();
        gameManager = GameManager.Instance;
        playerTransform = gameManager.playerStats.transform;
        aiManager = AIManager.Instance;

    }

    protected override void OnDestroyed()
    {
        gameManager.specialBuildingDestroyed(this);
        GameObject pickup = GameObject.Instantiate(pickupPrefab);
        pickup.transform.position = transform.position;
        pickup.transform.Translate(0, 0.8f, 0);
        pickup.GetComponent<PickupHandler>().pickupSO = pickupSO;
        Debug.Log(string.Format("{0} was destroyed at world coordinates: {1}", _destObj.name, _destObj.transform.position));

    }

    public override bool applyDamageScript(DamageSO damageSO, Vector3 direction, bool applyKnockBack = false)
    {
        // Alerts the AI only when the base damage call returns true.
        if (base.applyDamageScript(damageSO, direction, applyKnockBack))
        {
            // Stays 0 when no obstacle is found. Otherwise it is the obstacle radius plus a 0.1
            // margin, so a radius of 0.5 becomes 0.6.
            float navMeshRad = 0f;
            NavMeshObstacle navObj = playerTransform.GetComponentInParent<NavMeshObstacle>();
            if(navObj)
                navMeshRad = navObj.radius + 0.1f;
            aiManager.aiEventNotify(new AIPlayerFoundEvent(null,playerTransform.position,navMeshRad));
            return true;
        }
        return false;
    }


}
