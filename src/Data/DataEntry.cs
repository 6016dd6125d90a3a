using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Data
{
	/// <summary>
	/// Base of the records kept in the local database. There is one object per table row: GetInstance
	/// hands out the same object for an id until the database is opened again, loading it from its
	/// row the first time, or making a new, not yet stored entry when the row does not exist.
	/// </summary>
	public abstract class DataEntry
	{
		private static readonly Dictionary<Type, Dictionary<int, DataEntry>> Instances =
			new Dictionary<Type, Dictionary<int, DataEntry>>();

		private readonly int _id;

		protected DataEntry(int id)
		{
			_id = id;
		}

		[DataColumn("id", true)]
		public virtual int Id
		{
			get { return _id; }
		}

		/// <summary>
		/// The online service knows this entry (it came from there, or was sent there).
		/// </summary>
		[DataColumn("isOnServer")]
		public bool IsOnServer { get; set; }

		/// <summary>
		/// The entry changed since it was last exchanged with the online service.
		/// </summary>
		[DataColumn("isDirty")]
		public bool IsDirty { get; set; }

		public static T GetInstance<T>(int id) where T : DataEntry
		{
			return (T)GetInstance(typeof(T), id);
		}

		internal static DataEntry GetInstance(Type type, int id)
		{
			// Opening first: a database opened again forgets the objects of the old one.
			DatabaseManager.EnsureOpen();
			DataEntry entry = FindInstance(type, id);
			if (entry == null)
			{
				entry = CreateInstance(type, id);
				DatabaseManager.Load(entry);
			}
			return entry;
		}

		internal static DataEntry FindInstance(Type type, int id)
		{
			Dictionary<int, DataEntry> entries;
			DataEntry entry;
			if (Instances.TryGetValue(type, out entries) && entries.TryGetValue(id, out entry))
			{
				return entry;
			}
			return null;
		}

		/// <summary>
		/// Registered before its row is read, so that entries referring back to it get this object.
		/// </summary>
		internal static DataEntry CreateInstance(Type type, int id)
		{
			var entry = (DataEntry)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
				null, new object[] { id }, CultureInfo.InvariantCulture);
			Dictionary<int, DataEntry> entries;
			if (!Instances.TryGetValue(type, out entries))
			{
				entries = new Dictionary<int, DataEntry>();
				Instances.Add(type, entries);
			}
			entries[id] = entry;
			return entry;
		}

		internal static void ClearInstances()
		{
			Instances.Clear();
		}
	}
}
