/*
 * Pairs a property name with a value for view generation; several can be stacked on any target.
 */
using System;

namespace ViewMaker.Core
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple=true)]
	public class ViewPropertyAttribute : Attribute
	{		
		public string Property {get;private set;}
		public object Value {get;set;}
		
		public ViewPropertyAttribute(string prop, object value)
		{
			Property = prop;
			Value = value;
		}      
	}
}
