// Stand-in for the host security system's framework (not the host itself): the connection to the
// host's object store, kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using SoftwareHouse.CrossFire.Common.DataServiceLayer;
using SoftwareHouse.CrossFire.Common.Shared;

namespace SoftwareHouse.CrossFire.Common.ClientInterfaceLayer
{
	public class ServerResult
	{
		public Exception Fault { get; set; }
	}

	/// <summary>
	/// The object store. Callers get copies; PersistObject and UpdateObject write back. Where
	/// clauses take the form "A = ? AND B = ?", property names matched without regard to case.
	/// </summary>
	public sealed class ClientServerConnection
	{
		private static readonly ClientServerConnection _instance = new ClientServerConnection();
		private readonly List<DataServiceObject> _objects = new List<DataServiceObject>();
		private int _lastObjectID;

		public static ClientServerConnection Instance { get { return _instance; } }

		/// <summary>
		/// Raised after a stored object changed, with the names of the changed properties.
		/// </summary>
		public event Action<DataServiceObject, string[]> ObjectChanged;

		public object FindCollection(Type type)
		{
			return FindCollection(type, null, null);
		}

		public object FindCollection(Type type, string whereClause, object[] whereArgs)
		{
			DataServiceCollection found = new DataServiceCollection();
			foreach (DataServiceObject stored in Matching(type, whereClause, whereArgs))
			{
				found.Add(stored.Copy(true));
			}
			return found;
		}

		public object FindObject(Type type, string whereClause, object[] whereArgs, bool loadContainer)
		{
			foreach (DataServiceObject stored in Matching(type, whereClause, whereArgs))
			{
				return stored.Copy(loadContainer);
			}
			return null;
		}

		public object FindObject(Type type, int objectID)
		{
			return FindObject(type, "ObjectID = ?", new object[] { objectID }, true);
		}

		/// <summary>
		/// Stores a new object (giving it an ObjectID) or writes an existing one back.
		/// </summary>
		public ServerResult PersistObject(object value)
		{
			DataServiceObject item = (DataServiceObject)value;
			DataServiceObject stored;
			string[] names;
			lock (_objects)
			{
				stored = Stored(item.ObjectKey);
				names = stored == null ? new string[0] : stored.Differences(item);
				if (stored == null)
				{
					if (item.ObjectID == 0)
					{
						item.ObjectID = ++_lastObjectID;
					}
					stored = item.Copy(true);
					_objects.Add(stored);
				}
				else
				{
					stored.CopyFrom(item);
				}
			}
			Changed(stored, names);
			return new ServerResult();
		}

		public ServerResult UpdateObject(ObjectKey key, string[] names, object[] values)
		{
			DataServiceObject stored;
			lock (_objects)
			{
				stored = Stored(key);
				if (stored == null)
				{
					return new ServerResult { Fault = new InvalidOperationException("No object " + key) };
				}
				for (int i = 0; i < names.Length; i++)
				{
					stored[names[i]] = values[i];
				}
			}
			Changed(stored, names);
			return new ServerResult();
		}

		private void Changed(DataServiceObject stored, string[] names)
		{
			Action<DataServiceObject, string[]> handler = ObjectChanged;
			if (handler != null)
			{
				handler(stored, names);
			}
		}

		private DataServiceObject Stored(ObjectKey key)
		{
			return _objects.Find(o => o.ObjectID == key.ObjectID && o.GetType() == key.ObjectType);
		}

		private List<DataServiceObject> Matching(Type type, string whereClause, object[] whereArgs)
		{
			string[] names = string.IsNullOrEmpty(whereClause) ? new string[0] : whereClause.Split(new string[] { " AND " }, StringSplitOptions.None);
			lock (_objects)
			{
				return _objects.FindAll(o => type.IsInstanceOfType(o) && Matches(o, names, whereArgs));
			}
		}

		private static bool Matches(DataServiceObject item, string[] conditions, object[] whereArgs)
		{
			for (int i = 0; i < conditions.Length; i++)
			{
				string name = conditions[i].Replace("= ?", "").Trim();
				PropertyInfo property = item.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				object value = property == null ? null : property.GetValue(item, null);
				if (Convert.ToString(value, CultureInfo.InvariantCulture) != Convert.ToString(whereArgs[i], CultureInfo.InvariantCulture))
				{
					return false;
				}
			}
			return true;
		}
	}
}
