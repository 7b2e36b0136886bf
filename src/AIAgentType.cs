/** The kinds of AI agent; AIManager and DestructionPool keep one prefab and one pool per value, in this order */
public enum AIAgentType
{
    GruntMale,
    GruntFemale,
    SoldierMale,
    SoldierFemale
}
