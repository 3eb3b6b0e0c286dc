/*
 * Turns a GSM action image id into an image file name with a single switch. None gives an empty
 * string, and any unlisted value gets the general output picture.
 */
using LorviVio.Enums;

namespace LorviVio.Mappers
{
    public static class GsmActionImageMapper
    {
        /// <summary>
        /// File names do not always follow the enum names: Garage, GateOpen, Aircon, Switch and
        /// Network use different words. When adding or renaming images, check the case here rather
        /// than deriving a name from the enum.
        /// </summary>
        public static string Map(GsmImageEnum imageId)
        {
            switch(imageId)
            {
                // Returns an empty string rather than null, so callers always receive a string,
                // including for None.
                case GsmImageEnum.None:
                    return "";
                case GsmImageEnum.AlarmHouse:
                    return "gsm_alarm_house.png";
                case GsmImageEnum.Barrier:
                    return "gsm_barrier";
                case GsmImageEnum.BellHouse:
                    return "gsm_bell_house.png";
                case GsmImageEnum.Door:
                    return "gsm_door.png";
                case GsmImageEnum.ElectricFence:
                    return "gsm_electric_fence.png";
                case GsmImageEnum.Fan:
                    return "gsm_fan.png";
                case GsmImageEnum.Garage:
                    return "gsm_garage_door.png";
                case GsmImageEnum.KeepOpen:
                    return "gsm_keep_open.png";
                case GsmImageEnum.GateLock:
                    return "gsm_gate_lock.png";
                // GateOpen uses the car trigger gate picture, while GateSmall further down uses
                // the plain gate picture.
                case GsmImageEnum.GateOpen:
                    return "gsm_gate_trigger_car.png";
                case GsmImageEnum.GatePedestrian:
                    return "gsm_gate_pedestrian.png";
                case GsmImageEnum.GeneralInput:
                    return "gsm_action_input.png";
                case GsmImageEnum.GeneralOutput:
                    return "gsm_action_output.png";
                case GsmImageEnum.Geyser:
                    return "gsm_geyser.png";
                case GsmImageEnum.HighVoltage:
                    return "gsm_high_voltage.png";
                case GsmImageEnum.Intruder:
                    return "gsm_intruder.png";
                case GsmImageEnum.Light:
                    return "gsm_light.png";
                case GsmImageEnum.Lock:
                    return "gsm_lock.png";
                case GsmImageEnum.Police:
                    return "gsm_police.png";
                case GsmImageEnum.Power:
                    return "gsm_power.png";
                case GsmImageEnum.Pump:
                    return "gsm_pump.png";
                case GsmImageEnum.Siren:
                    return "gsm_siren.png";
                case GsmImageEnum.Sprinkler:
                    return "gsm_sprinkler.png";
                case GsmImageEnum.Valve:
                    return "gsm_valve.png";
                case GsmImageEnum.Aircon:
                    return "gsm_air_conditioner.png";
                case GsmImageEnum.Pool:
                    return "gsm_pool.png";
                // Switch reuses the light switch picture rather than having a file of its own.
                case GsmImageEnum.Switch:
                    return "gsm_light_switch.png";
                case GsmImageEnum.Tank:
                    return "gsm_tank.png";
                case GsmImageEnum.GateSmall:
                    return "gsm_gate.png";
                case GsmImageEnum.Borehole:
                    return "gsm_borehole.png";
                case GsmImageEnum.Network:
                    return "gsm_signal.png";
                case GsmImageEnum.Aux:
                    return "gsm_aux.png";
                case GsmImageEnum.LockUnlock:
                    return "gsm_lock_unlock.png";
                // Pedestrian and GatePedestrian are separate ids that map to different files.
                case GsmImageEnum.Pedestrian:
                    return "gsm_ped.png";
                case GsmImageEnum.Trg:
                    return "gsm_trg";
                // Any value not listed here, such as a newer enum member, gets the same file as
                // GeneralOutput instead of causing an error.
                default:
                    return "gsm_action_output.png";
            }
        }
    }
}
