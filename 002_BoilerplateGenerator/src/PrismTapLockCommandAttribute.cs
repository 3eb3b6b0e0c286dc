/*
 * Another data-free method marker, allowed once per method and not inherited by overrides.
 */
using System;
namespace BoilerplateGenerator
{
	[AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
	public class PrismTapLockCommandAttribute : Attribute
	{
		public PrismTapLockCommandAttribute()
		{

		}
	}
}
