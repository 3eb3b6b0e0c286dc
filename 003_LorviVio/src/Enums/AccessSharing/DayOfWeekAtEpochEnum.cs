/*
 * Thursday is 1 through Wednesday 7, with 0 Invalid; the numbering differs from System.DayOfWeek.
 */
namespace LorviVio.Enums.AccessSharing;

public enum DayOfWeekAtEpochEnum
{
    Invalid,
    Thursday,
    Friday,
    Saturday,
    Sunday,
    Monday,
    Tuesday,
    Wednesday
}
