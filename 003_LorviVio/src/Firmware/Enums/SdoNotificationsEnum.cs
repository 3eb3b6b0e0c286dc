/*
 * Byte notification codes 0 to 21 in declaration order, from Collision to
 * LowBatteryPreventingMotion, with no count or invalid member.
 */
namespace LorviVio.Firmware.Enums;

public enum SdoNotificationsEnum : byte
{
	Collision = 0,
	SafetyStripAdvice,
	DoorImbalanced,
	RunTimeExceeded,
	CurrentSensor,
	MaxCollisions,
	PowerLow,
	DriveFault,
	DossFault,
	LowBattery,
	Lost,
	LimitsNotSet,
	PhotonSmartDisconnected,
	UserStop,
	XmrAlarm,
	PhotonBatteryLow,
	MainsDisconnected,
	BeamsError,
	BeamsOpen,
	VacationMode,
	KeepOpen,
	LowBatteryPreventingMotion
}
