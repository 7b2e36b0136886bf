/** The agent stands still (after game over) */
public class AIIdleState : AIState
{
    public AIStateId getId()
    {
        return AIStateId.Idle;
    }

    public void Enter(AIAgent agent)
    {
        agent.stopMoving();
    }

    public void Update(AIAgent agent)
    {
    }

    public void Exit(AIAgent agent)
    {
    }
}
