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
    ACHIEVEMENT_TOOL_CHANGED = 25,

    // The names StarGainer and Shop use, aliases of the ids above: _0 counts completed jobs, _1
    // counts three-star jobs; the vehicle and tool names follow the order of their ids.
    FIRST_JOB_0 = ACHIEVEMENT_1_MISSION_COMPLETED,
    FIVE_JOBS_0 = ACHIEVEMENT_5_MISSION_COMPLETED,
    TEN_JOBS_0 = ACHIEVEMENT_10_MISSION_COMPLETED,
    ALL_JOBS_0 = ACHIEVEMENT_ALL_MISSIONS_COMPLETED,
    FIRST_JOB_1 = ACHIEVEMENT_1_PERFECT_MISSION,
    FIVE_JOBS_1 = ACHIEVEMENT_5_PERFECT_MISSION,
    TEN_JOBS_1 = ACHIEVEMENT_10_PERFECT_MISSION,
    ALL_JOBS_1 = ACHIEVEMENT_ONLY_PERFECT_MISSIONS,
    VEHICLETOOLS_FIVE_NORMAL_VEHICLES = ACHIEVEMENT_1_VEHICLE_ACQUIRED,
    VEHICLETOOLS_ALL_SMALL_VEHICLES = ACHIEVEMENT_ALL_SMALL_VEHICLES_ACQUIRED,
    VEHICLETOOLS_ALL_MEDIUM_VEHICLES = ACHIEVEMENT_ALL_MEDIUM_VEHICLES_ACQUIRED,
    VEHICLETOOLS_ALL_BIG_VEHICLES = ACHIEVEMENT_ALL_LARGE_VEHICLES_ACQUIRED,
    VEHICLETOOLS_ALL_VEHICLES = ACHIEVEMENT_ALL_VEHICLES_ACQUIRED,
    VEHICLETOOLS_FIVE_NORMAL_SUBTOOLS = ACHIEVEMENT_1_TOOL_ACQUIRED,
    VEHICLETOOLS_ALL_REGULAR_SUBTOOLS = ACHIEVEMENT_5_TOOL_ACQUIRED,
    VEHICLETOOLS_ALL_SUBTOOLS = ACHIEVEMENT_ALL_TOOLS_ACQUIRED,
    MONEY_1_MILLION = ACHIEVEMENT_MILLIONAIRE
};

/// <summary>
/// Implicit values start at 0 in declaration order. Inserting a member shifts every later number.
/// </summary>
public enum VehicleType { EXCAVATOR, EXCAVATOR_FORWARD, BULLDOZER, WHEELLOADER, HAULTRUCK };
public enum ControlScheme
{
    KEYBOARD_NONREAL,
    KEYBOARD_REAL_TOGGLE,
    XBOX_CONTROLLER_TOGGLE,
    // The names the settings screens use for the same three schemes.
    Simple = KEYBOARD_NONREAL,
    Mixed = KEYBOARD_REAL_TOGGLE,
    Controller = XBOX_CONTROLLER_TOGGLE,
    // Other names of the simple scheme: it drives without the modifier toggle, uses the axes
    // without "Real", and toggles the cab with the modifier.
    KEYBOARD_NO_TOGGLE = KEYBOARD_NONREAL,
    KEYBOARD_TOGGLE = KEYBOARD_NONREAL,
    KEYBOARD_NO_REAL = KEYBOARD_NONREAL
};
public enum DigState 
{ 
    NONE, 
    DIGGING, 
    HOLDING, 
    WILL_DEPOSIT, 
    CANNOT_DEPOSIT, 
    DEPOSITING, 
    LIFTING,
    IDLE = NONE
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
    DRIVE,
    MENU,
    NONE,
    // CameraController's name for the camera mode (joystick look and zoom while LB is held).
    KEYBOARD_AND_MOUSE = CAMERA,
    NO_INPUT = NONE
};
public enum PointType
{
    MAIN,
    SECONDARY,
    Main = MAIN
};
