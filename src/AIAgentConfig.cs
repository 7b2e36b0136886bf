using UnityEngine;

/** Tuning values shared by the agents of one kind */
[CreateAssetMenu(fileName = "NewAIAgentConfig", menuName = "AI/Agent Config")]
public class AIAgentConfig : ScriptableObject
{
    /** Biomass points the player earns for killing the agent */
    public int biomassValue = 10;

    /** Health the agent has each time it spawns */
    public int maxHealth = 100;

    /** How close the player must be for the agent to see it */
    public float sightDistance = 20f;

    /** How close the player must be for the agent to stop and fire at it */
    public float attackDistance = 15f;

    /** Walking speed of the agent's NavMeshAgent */
    public float speed = 3.5f;
}
