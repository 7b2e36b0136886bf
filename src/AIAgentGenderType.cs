/** Gender of an AI agent, read from its AIAgentType */
public enum AIAgentGenderType
{
    Male,
    Female
}
