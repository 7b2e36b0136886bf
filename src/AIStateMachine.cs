using System.Collections.Generic;

/// <summary>
/// Holds one state object per AIStateId for its agent and runs the current one. Made by AIAgent.
/// </summary>
public class AIStateMachine
{
    /** The state being run, null until the first changeState */
    public AIState currentState { get; private set; }

    private readonly AIAgent agent;
    private readonly Dictionary<AIStateId, AIState> states = new Dictionary<AIStateId, AIState>();

    public AIStateMachine(AIAgent agent)
    {
        this.agent = agent;
        registerState(new AIPatrolState());
        registerState(new AIPathToTargetState());
        registerState(new AIGuardPatrolState());
        registerState(new AIAttackPlayerState());
        registerState(new AIDeathState());
        registerState(new AIIdleState());
    }

    /** Exits the current state and enters the new one */
    public void changeState(AIStateId newStateId)
    {
        currentState?.Exit(agent);
        currentState = states[newStateId];
        currentState.Enter(agent);
    }

    /** Runs the current state for this frame; the agent calls it from its Update */
    public void update()
    {
        currentState?.Update(agent);
    }

    /** Whether the current state is the given one */
    public bool isInState(AIStateId stateId)
    {
        return currentState != null && currentState.getId() == stateId;
    }

    private void registerState(AIState state)
    {
        states[state.getId()] = state;
    }
}
