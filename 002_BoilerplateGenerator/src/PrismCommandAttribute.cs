/*
 * Data-free marker attribute for methods, allowed once per method and not inherited.
 */
using System;
namespace BoilerplateGenerator
{
	[AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
	public class PrismCommandAttribute : Attribute
	{
		public PrismCommandAttribute()
		{
			
		}
	}
}
