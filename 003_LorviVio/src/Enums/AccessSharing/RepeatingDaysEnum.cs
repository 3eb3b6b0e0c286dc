/*
 * Sunday 0 to Saturday 6, the same numbering as System.DayOfWeek, so casts keep the day.
 */
namespace LorviVio.Enums.AccessSharing;

public enum RepeatingDaysEnum
{
    Sunday,
    Monday,
    Tuesday,
    Wednesday,
    Thursday,
    Friday,
    Saturday
}
