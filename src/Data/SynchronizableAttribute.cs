using System;

namespace Data
{
	/// <summary>
	/// Marks a property that is exchanged with the online service, under Name (the property's own name
	/// when none is given). IsRequired: the service expects the field in every record. IsSingleValue:
	/// false for list fields such as the shot ids of a challenge score.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	internal class SynchronizableAttribute : Attribute
	{
		public SynchronizableAttribute(string name = null, bool isRequired = false, bool isSingleValue = true)
		{
			Name = name;
			IsRequired = isRequired;
			IsSingleValue = isSingleValue;
		}

		public string Name { get; private set; }

		public bool IsRequired { get; private set; }

		public bool IsSingleValue { get; private set; }
	}
}
