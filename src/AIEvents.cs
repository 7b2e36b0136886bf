using UnityEngine;

/** Base of the events AIManager passes to its agents; type tells which subclass it is */
public abstract class AIBaseEvent
{
    public enum AIEventType { TowerUnderAttack, EndTowerUnderAttack, PlayerFound, GameOver }

    /** Which kind of event this is */
    public AIEventType type;

    protected AIBaseEvent(AIEventType type)
    {
        this.type = type;
    }
}

/** A tower was hit: patrollers head for it, and a full alert (spawnWave) also spawns a wave around it */
public class AITowerUnderAttackEvent : AIBaseEvent
{
    public TowerBuilding tower;
    public Vector3 position;
    public bool spawnWave;

    public AITowerUnderAttackEvent(TowerBuilding tower, Vector3 position, bool spawnWave) : base(AIEventType.TowerUnderAttack)
    {
        this.tower = tower;
        this.position = position;
        this.spawnWave = spawnWave;
    }
}

/** The attack on a tower is over: its wave agents become patrollers */
public class AIEndTowerUnderAttackEvent : AIBaseEvent
{
    public TowerBuilding tower;

    public AIEndTowerUnderAttackEvent(TowerBuilding tower) : base(AIEventType.EndTowerUnderAttack)
    {
        this.tower = tower;
    }
}

/** The player was seen at position (finder is null when a building raised it); agents keep radius away from it */
public class AIPlayerFoundEvent : AIBaseEvent
{
    public AIAgent finder;
    public Vector3 position;
    public float radius;

    public AIPlayerFoundEvent(AIAgent finder, Vector3 position, float radius) : base(AIEventType.PlayerFound)
    {
        this.finder = finder;
        this.position = position;
        this.radius = radius;
    }
}

/** The game is over (result true: the player won); agents stop */
public class AIGameOverEvent : AIBaseEvent
{
    public bool result;

    public AIGameOverEvent(bool result) : base(AIEventType.GameOver)
    {
        this.result = result;
    }
}
