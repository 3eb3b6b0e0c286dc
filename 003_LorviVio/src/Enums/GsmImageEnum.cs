/*
 * Image choices numbered None 0 to Trg 36 in declaration order; the values are implicit, so
 * inserting a member shifts every one that follows.
 */
namespace LorviVio.Enums;

public enum GsmImageEnum
{
	None,
	AlarmHouse,
	Barrier,
	BellHouse,
	Door,
	ElectricFence,
	Fan,
	Garage,
	KeepOpen,
	GateLock,
	GateOpen,
	GatePedestrian,
	GeneralInput,
	GeneralOutput,
	Geyser,
	HighVoltage,
	Intruder,
	Light,
	Lock,
	Police,
	Power,
	Pump,
	Siren,
	Sprinkler,
	Valve,
	Aircon,
	Pool,
	PumpTwo,
	Switch,
	Tank,
	GateSmall,
	Borehole,
	Network,
	Aux,
	LockUnlock,
	Pedestrian,
	Trg
}
