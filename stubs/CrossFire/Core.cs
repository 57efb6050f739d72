// Stand-in for the host security system's framework (not the host itself): the attributes that
// the driver's objects carry, with their resource names resolved to text.
using System;
using System.Data;
using System.Resources;

namespace SoftwareHouse.CrossFire.Common.Core
{
	/// <summary>
	/// Finds a resource string by name in the string resources of a type's assembly.
	/// </summary>
	internal static class ResourceText
	{
		internal static string Find(Type type, string name)
		{
			foreach (string resource in type.Assembly.GetManifestResourceNames())
			{
				if (!resource.EndsWith(".resources", StringComparison.Ordinal))
				{
					continue;
				}
				ResourceManager manager = new ResourceManager(resource.Substring(0, resource.Length - ".resources".Length), type.Assembly);
				string text = manager.GetString(name);
				if (text != null)
				{
					return text;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Names a string resource of the assembly of ResourceType.
	/// </summary>
	public abstract class ResourceTextAttribute : Attribute
	{
		protected ResourceTextAttribute(Type resourceType, string resourceName)
		{
			ResourceType = resourceType;
			ResourceName = resourceName;
		}

		public Type ResourceType { get; private set; }
		public string ResourceName { get; private set; }
		protected string Resolve() { return ResourceText.Find(ResourceType, ResourceName); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ClassDescriptionAttribute : ResourceTextAttribute
	{
		public ClassDescriptionAttribute(Type resourceType, string resourceName) : base(resourceType, resourceName) { }

		public string Description { get { return Resolve(); } }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ToolTipTextAttribute : ResourceTextAttribute
	{
		public ToolTipTextAttribute(Type resourceType, string resourceName) : base(resourceType, resourceName) { }

		public string Text { get { return Resolve(); } }
	}

	/// <summary>
	/// Names the stored column of a property; DefaultValue fills the property bag of a new object.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class PersistentPropertyAttribute : Attribute
	{
		public PersistentPropertyAttribute(string name, DbType type)
		{
			Name = name;
			Type = type;
		}

		public string Name { get; private set; }
		public DbType Type { get; private set; }
		public bool Nullable { get; set; }
		public bool IsIndex { get; set; }
		public int Size { get; set; }
		public object DefaultValue { get; set; }
	}

	public enum UserSelectableParams
	{
		ClientConfigurable,
		Administration,
		CommissioningConfig,
	}

	/// <summary>
	/// Where a property may be edited.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class UserSelectableAttribute : Attribute
	{
		public UserSelectableAttribute(UserSelectableParams level)
		{
			Level = level;
		}

		public UserSelectableParams Level { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class UserInterfacePropertyAttribute : Attribute
	{
		public string ControlType { get; set; }
		public bool QuickSearch { get; set; }
	}
}

namespace SoftwareHouse.CrossFire.Common.Shared.Utilities
{
	/// <summary>
	/// The range an integer setting's edit control accepts.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ControlIntegerRangeValidationAttribute : Attribute
	{
		public ControlIntegerRangeValidationAttribute(long minimum, long maximum)
		{
			Minimum = minimum;
			Maximum = maximum;
		}

		public long Minimum { get; private set; }
		public long Maximum { get; private set; }
	}
}
