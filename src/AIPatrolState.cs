/** Walks between random positions of the WorldBounds, taking a new one on each arrival */
public class AIPatrolState : AIState
{
    private bool needsWaypoint;

    public AIStateId getId()
    {
        return AIStateId.Patrol;
    }

    public void Enter(AIAgent agent)
    {
        // A fresh waypoint is taken on the first update instead of finishing the last state's walk.
        needsWaypoint = true;
    }

    public void Update(AIAgent agent)
    {
        if (needsWaypoint || agent.hasArrived())
        {
            agent.setDestination(agent.worldBounds.getRandomPosition());
            needsWaypoint = false;
        }
    }

    public void Exit(AIAgent agent)
    {
    }
}
