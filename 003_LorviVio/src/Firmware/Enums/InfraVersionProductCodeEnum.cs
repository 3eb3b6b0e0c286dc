/*
 * Product codes 0 to 41 in declaration order; from D3_CORE (30) on, the values sit two above
 * InfraVersionProductCodeExternalEnum, which lacks GULTRA and GSPEAKULTRA.
 */
namespace LorviVio.Firmware.Enums;

public enum InfraVersionProductCodeEnum
{
	UNKNOWN,
	D5V1_CORE,
	D5_MC,
	D5_BLUETOOTH,
	DX_IO,
	D5_CHARGER,
	DX_POWER_PACK,
	DX_SOLAR,
	DX_CHARGER,
	DX_GSM_4G,
	D54G,
	DX_CORE,
	UNUSED1,
	SDO4SMART,
	PHOTON,
	DX_BLUETOOTH,
	FLJ_MAIN,
	FLJ_BLE,
	FLJ_2,
	FLJ_3,
	UNUSED2,
	UNUSED3,
	UNUSED4,
	UNUSED5,
	R_DX_CORE,
	U5_DX_CORE,
	VX_CORE,
	VX_BLUETOOTH,
	GULTRA,
	GSPEAKULTRA,
	D3_CORE,
	D3_BLUETOOTH,
	D5ES_CORE,
	D5ES_BLUETOOTH,
	DX_CORE_PLUS,
	DX_ESP,
	D3_CORE_PLUS,
	D3_ESP,
	D5ES_CORE_PLUS,
	D5ES_ESP,
	Ultra20K,
	Ultra20KE
}
