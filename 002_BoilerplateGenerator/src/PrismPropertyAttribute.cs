/*
 * Data-free marker attribute for fields, allowed once per field and not inherited.
 */
using System;
namespace BoilerplateGenerator
{
	[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
	public class PrismPropertyAttribute : Attribute
	{
		public PrismPropertyAttribute() 
		{
			
		}
	}
}
