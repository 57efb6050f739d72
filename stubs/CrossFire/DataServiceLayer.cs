// Stand-in for the host security system's framework (not the host itself): persistent objects
// with a property bag, and their collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using SoftwareHouse.CrossFire.Common.Core;
using SoftwareHouse.CrossFire.Common.Shared;

namespace SoftwareHouse.CrossFire.Common.Shared
{
	/// <summary>
	/// Identifies one stored object: its type and ObjectID.
	/// </summary>
	public sealed class ObjectKey
	{
		public ObjectKey(Type objectType, int objectID)
		{
			ObjectType = objectType;
			ObjectID = objectID;
		}

		public Type ObjectType { get; private set; }
		public int ObjectID { get; private set; }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} #{1}", ObjectType.Name, ObjectID);
		}
	}
}

namespace SoftwareHouse.CrossFire.Common.DataServiceLayer
{
	public interface IDataServiceCollection : IEnumerable
	{
		int Count { get; }
	}

	public class DataServiceCollection : Collection<object>, IDataServiceCollection
	{
	}

	/// <summary>
	/// A stored object. Its settings live in a property bag, filled when it is created from the
	/// DefaultValue of each [PersistentProperty].
	/// </summary>
	public abstract class DataServiceObject
	{
		private readonly Dictionary<string, object> _properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		protected DataServiceObject()
		{
			Initialize(true);
		}

		protected virtual void Initialize(bool loadContainer)
		{
			foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				PersistentPropertyAttribute persistent = (PersistentPropertyAttribute)Attribute.GetCustomAttribute(property, typeof(PersistentPropertyAttribute), true);
				if (persistent != null && persistent.DefaultValue != null)
				{
					this[persistent.Name] = persistent.DefaultValue;
				}
			}
			Container = new DataServiceCollection();
		}

		/// <summary>
		/// The stored value, or null when the bag holds none.
		/// </summary>
		public object this[string name]
		{
			get
			{
				object value;
				return _properties.TryGetValue(name, out value) ? value : null;
			}
			set
			{
				if (value == null)
				{
					_properties.Remove(name);
				}
				else
				{
					_properties[name] = value;
				}
			}
		}

		protected T GetValue<T>(string name)
		{
			object value = this[name];
			if (value == null)
			{
				return default(T);
			}
			if (typeof(T).IsEnum)
			{
				return (T)Enum.ToObject(typeof(T), value);
			}
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		public int ObjectID { get; set; }
		public ObjectKey ObjectKey { get { return new ObjectKey(GetType(), ObjectID); } }
		public DataServiceCollection Container { get; set; }

		public string Name { get { return GetValue<string>("Name"); } set { this["Name"] = value; } }
		public bool Enabled { get { return GetValue<bool>("Enabled"); } set { this["Enabled"] = value; } }

		/// <summary>
		/// A copy of this object for a caller of the store, with the container's items when asked.
		/// </summary>
		internal DataServiceObject Copy(bool loadContainer)
		{
			DataServiceObject copy = (DataServiceObject)Activator.CreateInstance(GetType());
			copy.CopyFrom(this);
			if (loadContainer)
			{
				foreach (object item in Container)
				{
					copy.Container.Add(item);
				}
			}
			return copy;
		}

		/// <summary>
		/// The names of the properties whose values differ in the other object.
		/// </summary>
		internal string[] Differences(DataServiceObject other)
		{
			HashSet<string> names = new HashSet<string>(_properties.Keys, StringComparer.OrdinalIgnoreCase);
			names.UnionWith(other._properties.Keys);
			names.RemoveWhere(name => Equals(this[name], other[name]));
			return new List<string>(names).ToArray();
		}

		internal void CopyFrom(DataServiceObject source)
		{
			ObjectID = source.ObjectID;
			_properties.Clear();
			foreach (KeyValuePair<string, object> pair in source._properties)
			{
				_properties[pair.Key] = pair.Value;
			}
		}
	}
}
