/*
 * Class attribute that gives the table name an entry type maps to, set once.
 */
using System;

namespace Data
{
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	internal class DataTableAttribute : Attribute
	{
		public DataTableAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
