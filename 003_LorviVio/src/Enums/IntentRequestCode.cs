/*
 * Groups two integer request codes, each with an explicit value, under a nested enum.
 */
namespace LorviVio.Enums;

class IntentRequestCode
{
	public IntentRequestCode() { }

	public enum IntentResponseCode
	{
		GoogleAuthActivityId = 9637,
		BatteryOptimization = 789
	}
}
