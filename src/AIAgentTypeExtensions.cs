/*
 * Maps agent types to a gender and a unit type. Only GruntFemale and SoldierFemale give Female,
 * only GruntMale and GruntFemale give Grunt, and any other value gives Male or Soldier.
 */
using UnityEngine;

public static class AIAgentTypeExtensions{

    public static AIAgentGenderType getGender(this AIAgentType type)
    {
        if (AIAgentType.GruntFemale == type || AIAgentType.SoldierFemale == type)
            return AIAgentGenderType.Female;
        return AIAgentGenderType.Male;
    }
    public static AIAgentUnitType getUnitType(this AIAgentType type)
    {
        if (AIAgentType.GruntMale == type || AIAgentType.GruntFemale == type)
            return AIAgentUnitType.Grunt;
        return AIAgentUnitType.Soldier;
    }

}
