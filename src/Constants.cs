/*
 * Tuning values shared by player, building and AI code. The two dictionaries map Health and
 * Stamina by UpgradeType, to 1000 and 100 in BASE_VALUES and to 100 and 10 in UPGRADE_VALUES.
 */
using System.Collections.Generic;

public static class Constants {

    private const int BASE_HEALTH_VALUE = 1000;
    private const int BASE_STAMINA_VALUE = 100;
    private const int HEALTH_UPGRADE_VALUE = 100;
    private const int STAMINA_UPGRADE_VALUE = 10;
    public const float BASE_DASH_DURATION = .25f;
    public const float BASE_DASH_SPEED_MULTIPLIER =6f;
    public const int WEAPON_DUPLICATION_BIOMASS = 500;
    /// <summary>
    /// A percent, checked against Random.Range(0,100) in BaseBuilding.
    /// </summary>
    public const int BUILDING_BIOMASS_DROP_CHANCE = 25;
    public const float AI_PLAYER_FOUND_MOVE_TO_ATTACK_DISTANCE = 5;
    public const float AI_MIN_DESTINATION_RESET_DISTANCE = 5;
    public const float AI_TOWER_UNDER_ATTACK_POSITION_VARIATION = 8;

    public static readonly Dictionary<UpgradeType, int> BASE_VALUES = new Dictionary<UpgradeType, int>
    {
         {UpgradeType.Health, BASE_HEALTH_VALUE },
         {UpgradeType.Stamina, BASE_STAMINA_VALUE }
    };

    public static readonly Dictionary<UpgradeType, int> UPGRADE_VALUES = new Dictionary<UpgradeType, int>
    {
         {UpgradeType.Health, HEALTH_UPGRADE_VALUE },
         {UpgradeType.Stamina, STAMINA_UPGRADE_VALUE }
    };



}
