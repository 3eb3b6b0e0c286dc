/*
 * Byte-backed month codes numbered from zero, January 0 to December 11; Max is 12, one past
 * December, and Invalid is 255.
 */
namespace DranoNoRemote.Firmware.Enums.Time
{
	public enum CentTimeMonthEnum :byte
	{
		CenttimeMonthJanuary = 0, 
		CenttimeMonthFebruary = 1,
		CenttimeMonthMarch = 2, 
		CenttimeMonthApril = 3,
		CenttimeMonthMay = 4, 
		CenttimeMonthJune = 5,
		CenttimeMonthJuly = 6, 
		CenttimeMonthAugust = 7,
		CenttimeMonthSeptember = 8,
		CenttimeMonthOctober = 9,
		CenttimeMonthNovember = 10,
		CenttimeMonthDecember =  11,
		CenttimeMonthMax = 12, 
		CenttimeMonthInvalid = 255
	};
}
