/*
 * Byte notification codes numbered from 0 in declaration order: 64 codes, 0 to 63, followed by a
 * count and an invalid marker.
 */
namespace LorviVio.Firmware.Enums;

public enum DxNotificationsEnum : byte
{
    BATTERY,
    MAINS,
    OVERRIDE,
    FILE_CONFIG_BUSY,
    MOTOR_CONTROL_START_UP,
    MAINS_LOW,
    INVALID_FILES,
    COLLISION,
    IO_1_OVERCURRENT,
    IO_2_OVERCURRENT,
    IO_3_OVERCURRENT,
    IO_4_OVERCURRENT,
    IO_5_OVERCURRENT,
    IO_6_OVERCURRENT,
    AUX_12V_OVERCURRENT,
    AUX_24V_OVERCURRENT,
    H_BRIDGE_TEMP,
    OVERRIDE_FAULT,
    CPU_TEMP,
    IRBO_TEST_FAIL,
    IRBC_TEST_FAIL,
    GATE_STALLED,
    MOTOR_DISCONNECTED,
    MAX_COLLISION,
    LOST,
    EMERGENCY_STOP,
    LIMITS_NOT_SET,
    OVERRIDE_SENSOR,
    REPLACE_BATTERY,
    ORIGIN_SENSOR,
    ORIGIN_CONFIG_FAULT,
    UNHEALTHY_COMMS_MC,
    OPEN_POSSIBLE_SLIPPAGE,
    ENCODER_WHILE_RUNNING,
    MC_SUPPLY_FAILURE,
    TEMP_WARNING,
    IRBO_ALARM,
    IRBC_ALARM,
    XMR_ALARM,
    HOLIDAY_LOCK,
    BEAMS_OPEN,
    ORIGIN_FAULT,
    XMR_FAULT,
    CONTROLLER_UNCLIPPED,
    PSU_UNHEALTHY_COMMS,
    NO_BATTERIES,
    MOTOR_WIRES,
    CLOSE_POSSIBLE_SLIPPAGE,
    BATTERY_USAGE,
    PSU_HARDWARE_FAULT,
    MAGNET_MISSING,
    PHOTONS_BLE_DISCONNECTED,
    RAIL_12V_FAILURE,
    BRIDGE_OR_FUSE,
    KEEP_OPEN,
    /// <summary>
    /// The RESERVED_n names match their values (55 to 57, 61 to 63), so a mismatch would show that
    /// the list above had shifted.
    /// </summary>
    RESERVED_55,
    RESERVED_56,
    RESERVED_57,
    BLE_PHOTONS_BATTERY_LOW,
    MAGNET_ERROR,
    OVR_ORG_SWAPPED,
    RESERVED_61,
    RESERVED_62,
    RESERVED_63,

    /// <summary>
    /// TOTAL_NUMBER is 64, the count of codes before it; INVALID is 255, the byte maximum.
    /// </summary>
    TOTAL_NUMBER,
    INVALID = 255
}
