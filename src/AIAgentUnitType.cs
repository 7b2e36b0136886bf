/** Unit of an AI agent, read from its AIAgentType; a grunt is an infantryman */
public enum AIAgentUnitType
{
    Grunt,
    Soldier
}
