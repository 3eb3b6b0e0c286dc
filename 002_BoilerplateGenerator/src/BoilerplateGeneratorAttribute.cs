using System;
namespace BoilerplateGenerator
{
	/// <summary>
	/// Classes only; marks a class written with the generator. The three settings are kept as given:
	/// the generator writes the same members for a class with or without this mark.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public class BoilerplateGeneratorAttribute : Attribute
	{
		public bool GenerateNativeClass { get; set; }
		public bool GenerateINavigationAware { get; set; }
		public bool IncludeLogging { get; set; }
	}
}
