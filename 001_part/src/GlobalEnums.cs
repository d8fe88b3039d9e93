/// <summary>
/// Values are explicit, so reordering members does not change their numbers.
/// </summary>
public enum SoilJobType
{
    PAINT = 0,
    RELATIVE = 1,
    NORMAL = 2,
    EVEN = 3,
    SHOVEL = 4,
};

public enum StatID : uint 
{
    STAT_TEST = 0
};

/// <summary>
/// Ids run contiguously from 0 to 25, grouped into missions, vehicles and tools, digging, then the
/// rest. New ids go at the end so existing numbers stay.
/// </summary>
public enum AchievementID : uint 
{
    ACHIEVEMENT_1_MISSION_COMPLETED = 0,
    ACHIEVEMENT_5_MISSION_COMPLETED = 1,
    ACHIEVEMENT_10_MISSION_COMPLETED = 2,
    ACHIEVEMENT_ALL_MISSIONS_COMPLETED = 3,
    ACHIEVEMENT_1_PERFECT_MISSION = 4,
    ACHIEVEMENT_5_PERFECT_MISSION = 5,
    ACHIEVEMENT_10_PERFECT_MISSION = 6,
    ACHIEVEMENT_ONLY_PERFECT_MISSIONS = 7,
    
    ACHIEVEMENT_1_VEHICLE_ACQUIRED = 8,
    ACHIEVEMENT_ALL_SMALL_VEHICLES_ACQUIRED = 9,
    ACHIEVEMENT_ALL_MEDIUM_VEHICLES_ACQUIRED = 10,
    ACHIEVEMENT_ALL_LARGE_VEHICLES_ACQUIRED = 11,
    ACHIEVEMENT_ALL_VEHICLES_ACQUIRED = 12,
    ACHIEVEMENT_1_TOOL_ACQUIRED = 13,
    ACHIEVEMENT_5_TOOL_ACQUIRED = 14,
    ACHIEVEMENT_ALL_TOOLS_ACQUIRED = 15,
    
    ACHIEVEMENT_1T_DIGGING = 16,
    ACHIEVEMENT_10T_DIGGING = 17,
    ACHIEVEMENT_100T_DIGGING = 18,
    ACHIEVEMENT_1000T_DIGGING = 19,
    ACHIEVEMENT_FULL_DUMP_LOAD = 20,
    ACHIEVEMENT_1M_DEEP_HOLE = 21,
    ACHIEVEMENT_5M_DEEP_HOLE = 22,
    ACHIEVEMENT_10M_DEEP_HOLE = 23,
    
    ACHIEVEMENT_MILLIONAIRE = 24,
    ACHIEVEMENT_TOOL_CHANGED = 25
};

/// <summary>
/// Implicit values start at 0 in declaration order. Inserting a member shifts every later number.
/// </summary>
public enum VehicleType { EXCAVATOR, EXCAVATOR_FORWARD, BULLDOZER, WHEELLOADER, HAULTRUCK };
public enum ControlScheme { KEYBOARD_NONREAL, KEYBOARD_REAL_TOGGLE, XBOX_CONTROLLER_TOGGLE };
public enum DigState 
{ 
    NONE, 
    DIGGING, 
    HOLDING, 
    WILL_DEPOSIT, 
    CANNOT_DEPOSIT, 
    DEPOSITING, 
    LIFTING 
};
public enum DigPointType 
{ 
    DIG, 
    SHOVEL, 
    SHOVEL_DIG, 
    EVEN, 
    GROUND_EVENIZER, 
    DUSTER 
};
public enum InputMode 
{ 
    CAMERA, 
    MOVEMENT, 
    DRIVE 
};
public enum PointType
{
    MAIN,
    SECONDARY
};
