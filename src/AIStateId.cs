/** The states of an AI agent's state machine */
public enum AIStateId
{
    Patrol,
    PathToTarget,
    GuardPatrol,
    AttackPlayer,
    Death,
    Idle
}
