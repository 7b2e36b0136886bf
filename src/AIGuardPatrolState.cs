using UnityEngine;

/// <summary>
/// Walks between random positions within guardRadius of the guarded building. Once the building
/// is gone the agent patrols instead.
/// </summary>
public class AIGuardPatrolState : AIState
{
    private bool needsWaypoint;

    public AIStateId getId()
    {
        return AIStateId.GuardPatrol;
    }

    public void Enter(AIAgent agent)
    {
        // guardBuilding is set by AIManager right after the state change, so it is only read in Update.
        needsWaypoint = true;
    }

    public void Update(AIAgent agent)
    {
        // A destroyed building compares equal to null.
        if (!agent.guardBuilding)
        {
            agent.stateMachine.changeState(AIStateId.Patrol);
            return;
        }

        if (needsWaypoint || agent.hasArrived())
        {
            Vector3 buildingPosition = agent.guardBuilding.transform.position;
            Vector3 min = new Vector3(buildingPosition.x - agent.guardRadius, buildingPosition.y, buildingPosition.z - agent.guardRadius);
            Vector3 max = new Vector3(buildingPosition.x + agent.guardRadius, buildingPosition.y, buildingPosition.z + agent.guardRadius);
            Vector3 waypoint = agent.worldBounds.getValidPosition(min, max, null);
            // Vector3.zero means no position was found; the building's own position is used then.
            if (waypoint == Vector3.zero) waypoint = buildingPosition;
            agent.setDestination(waypoint);
            needsWaypoint = false;
        }
    }

    public void Exit(AIAgent agent)
    {
    }
}
