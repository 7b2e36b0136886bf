/** The agent is dead: it stands still and gives its weapon back to the pool */
public class AIDeathState : AIState
{
    public AIStateId getId()
    {
        return AIStateId.Death;
    }

    public void Enter(AIAgent agent)
    {
        agent.stopMoving();
        agent.releaseWeapon();
    }

    public void Update(AIAgent agent)
    {
    }

    public void Exit(AIAgent agent)
    {
    }
}
