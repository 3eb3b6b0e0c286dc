/*
 * Byte-backed weekday codes from Monday 0 to Sunday 6; Max is 7, and 255 marks invalid.
 */
namespace DranoNoRemote.Firmware.Enums.Time
{
	public enum CentTimeWeekDayEnum :byte
	{
		CenttimeWeekdayMonday = 0,
		CenttimeWeekdayTuesday = 1,
		CenttimeWeekdayWednesday = 2,
		CenttimeWeekdayThursday = 3,
		CenttimeWeekdayFriday = 4,
		CenttimeWeekdaySaturday = 5,
		CenttimeWeekdaySunday = 6,
		CenttimeWeekdayMax = 7,
		CenttimeWeekdayInvalid = 255,
	};
}
