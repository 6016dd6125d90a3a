/*
 * Marks a property as a table column and fixes its name, primary-key, autoincrement and
 * default-value settings at construction.
 */
using System;

namespace Data
{
	[AttributeUsage(AttributeTargets.Property, Inherited = true,
		AllowMultiple = false)]
	internal class DataColumnAttribute : Attribute
	{
		/// <summary>
		/// Only the name is required; otherwise it describes a plain column with no default.
		/// </summary>
		public DataColumnAttribute(string name, bool isPrimaryKey = false, bool isAutoincrement = false,
			object defaultValue = null)
		{
			Name = name;
			IsPrimaryKey = isPrimaryKey;
			IsAutoincrement = isAutoincrement;
			DefaultValue = defaultValue;
		}

		public string Name { get; private set; }

		public bool IsPrimaryKey { get; private set; }

		public bool IsAutoincrement { get; private set; }

		public object DefaultValue { get; private set; }
	}
}
