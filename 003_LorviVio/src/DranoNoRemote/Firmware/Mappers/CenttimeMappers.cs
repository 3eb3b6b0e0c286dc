/*
 * Translates .NET calendar values into the firmware's CentTime weekday and month enums, one case
 * per value. Both mappers fall back to a fixed value instead of throwing. Any unmatched weekday
 * becomes Monday and any month outside 1 to 12 becomes January, so callers never get an error for
 * bad input but may get a silently wrong date.
 */
using DranoNoRemote.Firmware.Enums.Time;

namespace DranoNoRemote.Firmware.Mappers
{
    public static class CenttimeMappers
    {
        /// <summary>
        /// Matched by name, not by numeric value, so it does not depend on DayOfWeek starting at
        /// Sunday = 0 or on the firmware enum's own ordering.
        /// </summary>
        public static CentTimeWeekDayEnum MapWeekday(DayOfWeek dateTimeWeekDay)
        {
            switch (dateTimeWeekDay)
            {
                case DayOfWeek.Friday:
                    return CentTimeWeekDayEnum.CenttimeWeekdayFriday;
                case DayOfWeek.Monday:
                    return CentTimeWeekDayEnum.CenttimeWeekdayMonday;
                case DayOfWeek.Saturday:
                    return CentTimeWeekDayEnum.CenttimeWeekdaySaturday;
                case DayOfWeek.Sunday:
                    return CentTimeWeekDayEnum.CenttimeWeekdaySunday;
                case DayOfWeek.Thursday:
                    return CentTimeWeekDayEnum.CenttimeWeekdayThursday;
                case DayOfWeek.Tuesday:
                    return CentTimeWeekDayEnum.CenttimeWeekdayTuesday;
                case DayOfWeek.Wednesday:
                    return CentTimeWeekDayEnum.CenttimeWeekdayWednesday;
                // Reached only for a DayOfWeek cast from an integer outside 0 to 6, such as
                // (DayOfWeek)7.
                default:
                    return CentTimeWeekDayEnum.CenttimeWeekdayMonday;
            }
        }

        /// <summary>
        /// Expects the 1-based month number as given by DateTime.Month; 0 or 13 maps to January.
        /// </summary>
        public static CentTimeMonthEnum MapMonth(int dateTimeMonth)
        {
            switch (dateTimeMonth)
            {
                case 1:
                    return CentTimeMonthEnum.CenttimeMonthJanuary;
                case 2:
                    return CentTimeMonthEnum.CenttimeMonthFebruary;
                case 3:
                    return CentTimeMonthEnum.CenttimeMonthMarch;
                case 4:
                    return CentTimeMonthEnum.CenttimeMonthApril;
                case 5:
                    return CentTimeMonthEnum.CenttimeMonthMay;
                case 6:
                    return CentTimeMonthEnum.CenttimeMonthJune;
                case 7:
                    return CentTimeMonthEnum.CenttimeMonthJuly;
                case 8:
                    return CentTimeMonthEnum.CenttimeMonthAugust;
                case 9:
                    return CentTimeMonthEnum.CenttimeMonthSeptember;
                case 10:
                    return CentTimeMonthEnum.CenttimeMonthOctober;
                case 11:
                    return CentTimeMonthEnum.CenttimeMonthNovember;
                case 12:
                    return CentTimeMonthEnum.CenttimeMonthDecember;
                default:
                    return CentTimeMonthEnum.CenttimeMonthJanuary;
            }
        }
    }
}
