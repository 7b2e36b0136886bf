/// <summary>
/// One state of an AI agent. The state machine calls Enter when the agent switches to it, Update
/// every frame while it is current, and Exit when the agent switches away.
/// </summary>
public interface AIState
{
    AIStateId getId();
    void Enter(AIAgent agent);
    void Update(AIAgent agent);
    void Exit(AIAgent agent);
}
