/*
 * Tags a property with the name of its database job.
 */
using System;

namespace ConfigurationManager.Framework.SharedTypes.CustomAttributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class DatabaseJobAttribute : Attribute
	{
		public string JobName { get; set; }
	}
}
