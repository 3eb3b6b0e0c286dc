/*
 * Byte-sized notification codes. Named codes take 0x00 to 0x27, reserved slots fill the rest up to
 * 63, and a count and an invalid marker sit above them.
 */
namespace LorviVio.Firmware.Enums;

/// <summary>
/// Backed by byte, so every value must lie between 0 and 255.
/// </summary>
public enum VxNotificationsEnum : byte
{
    MAINS = 0x00,
    MAINS_LOW = 0x01,
    PSU_HARDWARE_FAULT = 0x02,
    BATTERY = 0x03,
    REPLACE_BATTERY = 0x04,
    NO_BATTERIES = 0x05,
    BATTERY_USAGE = 0x06,
    FILE_CONFIG_BUSY = 0x07,
    INVALID_FILES = 0x08,
    ENCODER_WHILE_RUNNING = 0x09,
    PSU_UNHEALTHY_COMMS = 0x0A,
    IO_CONFIG_ERROR = 0x0B,
    IO_4_OVERCURRENT = 0x0C,
    IO_5_OVERCURRENT = 0x0D,
    IO_6_OVERCURRENT = 0x0E,
    MASTER_COLLISION = 0x0F,
    SLAVE_COLLISION = 0x10,
    MAX_COLLISION = 0x11,
    MASTER_GATE_STALLED = 0x12,
    SLAVE_GATE_STALLED = 0x13,
    LOST = 0x14,
    LIMITS_NOT_SET = 0x15,
    AUX_12V_FAILURE = 0x16,
    H_BRIDGE_TEMP = 0x17,
    MASTER_BRIDGE_OR_FUSE = 0x18,
    SLAVE_BRIDGE_OR_FUSE = 0x19,
    CPU_TEMP = 0x1A,
    TEMP_WARNING = 0x1B,
    MASTER_MOTOR_DISCONNECTED = 0x1C,
    SLAVE_MOTOR_DISCONNECTED = 0x1D,
    EMERGENCY_STOP = 0x1E,
    HOLIDAY_LOCK = 0x1F,
    IRBO_TEST_FAIL = 0x20,
    IRBC_TEST_FAIL = 0x21,
    IRBO_ALARM = 0x22,
    IRBC_ALARM = 0x23,
    BEAMS_OPEN = 0x24,
    PHOTONS_BLE_DISCONNECTED = 0x25,
    BLE_PHOTONS_BATTERY_LOW = 0x26,
    KEEP_OPEN = 0x27,
    /// <summary>
    /// No explicit value, so this takes 0x27 + 1 = 40. Each later reserved name counts up by one,
    /// so every suffix equals its value, ending at RESERVED_63 = 63.
    /// </summary>
    RESERVED_40,
    RESERVED_41,
    RESERVED_42,
    RESERVED_43,
    RESERVED_44,
    RESERVED_45,
    RESERVED_46,
    RESERVED_47,
    RESERVED_48,
    RESERVED_49,
    RESERVED_50,
    RESERVED_51,
    RESERVED_52,
    RESERVED_53,
    RESERVED_54,
    RESERVED_55,
    RESERVED_56,
    RESERVED_57,
    RESERVED_58,
    RESERVED_59,
    RESERVED_60,
    RESERVED_61,
    RESERVED_62,
    RESERVED_63,
    /// <summary>
    /// 64 is the number of slots from 0 to 63. A new implicit member added after RESERVED_63 would
    /// also get 64 and share this value.
    /// </summary>
    TOTAL_NUMBER = 64,
    /// <summary>
    /// 255, the largest byte value, lies far outside the 0–63 code range.
    /// </summary>
    INVALID = 255
};
