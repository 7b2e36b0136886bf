/// <summary>
/// Walks to the agent's targetPosition, read every frame since the target is set after the
/// state is entered and moves with tower alerts. On arrival the agent guards if it is a guard,
/// else patrols.
/// </summary>
public class AIPathToTargetState : AIState
{
    public AIStateId getId()
    {
        return AIStateId.PathToTarget;
    }

    public void Enter(AIAgent agent)
    {
    }

    public void Update(AIAgent agent)
    {
        agent.updateDestination(agent.targetPosition);
        if (agent.hasArrived())
        {
            agent.stateMachine.changeState(agent.isGuarding ? AIStateId.GuardPatrol : AIStateId.Patrol);
        }
    }

    public void Exit(AIAgent agent)
    {
    }
}
