/*
 * Field attribute, usable at most once per field, that stores the Type passed to its constructor.
 */
using System;
namespace BoilerplateGenerator
{
	[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
	public class BindableObjectPropertyAttribute : Attribute
	{
		public Type Type;
		public BindableObjectPropertyAttribute(Type type) 
		{
			Type = type;
		}
	}
}
