using UnityEngine;

/// <summary>
/// Chases the player. Within the config's attack distance the agent stands, faces the player and
/// fires its weapon at it; out of range it stops firing and chases again.
/// </summary>
public class AIAttackPlayerState : AIState
{
    /** Whether startAttack was called on the weapon and not yet stopped */
    private bool attacking;

    public AIStateId getId()
    {
        return AIStateId.AttackPlayer;
    }

    public void Enter(AIAgent agent)
    {
        attacking = false;
    }

    public void Update(AIAgent agent)
    {
        Vector3 playerPosition = agent.playerTransform.position;
        if (Vector3.Distance(agent.transform.position, playerPosition) <= agent.config.attackDistance)
        {
            agent.stopMoving();
            agent.faceTowards(playerPosition);
            // The weapon is taken lazily by the agent, so it may not be there yet.
            BaseWeapon weapon = agent.heldWeapon;
            if (weapon)
            {
                if (!attacking)
                {
                    weapon.startAttack();
                    attacking = true;
                }
                weapon.updateWeapon(Time.deltaTime, playerPosition);
            }
        }
        else
        {
            stopAttack(agent);
            agent.updateDestination(agent.getApproachPosition(playerPosition, agent.playerRadius));
        }
    }

    public void Exit(AIAgent agent)
    {
        stopAttack(agent);
    }

    private void stopAttack(AIAgent agent)
    {
        if (!attacking) return;
        if (agent.heldWeapon) agent.heldWeapon.stopAttack();
        attacking = false;
    }
}
