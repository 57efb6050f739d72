// Stand-in for the host security system's framework (not the host itself): how the host's client
// finds a driver's client components and their edit and view controls.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SoftwareHouse.CrossFire.Client.Core
{
	/// <summary>
	/// Marks a client component for objects of ObjectType; DefaultVerb names the executor that a
	/// double click runs.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ClientComponentAttribute : Attribute
	{
		public ClientComponentAttribute(Type objectType)
		{
			ObjectType = objectType;
		}

		public Type ObjectType { get; private set; }
		public string DefaultVerb { get; set; }
	}

	/// <summary>
	/// Marks the property that gives the control for the edit executor.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ClientComponentEditUIAttribute : Attribute
	{
	}

	/// <summary>
	/// Marks the property that gives the control for the view executors.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ClientComponentViewUIAttribute : Attribute
	{
	}
}

namespace SoftwareHouse.CrossFire.Client.ClientComponentsFramework.ControlLibrary
{
	public class SelectionControl : ComboBox
	{
		public string[] ValidPropertyList { get; set; }
	}
}

namespace SoftwareHouse.CrossFire.Client.VideoClientComponents
{
	public abstract class ClientComponentBase
	{
		public const string EditExecutor = "SoftwareHouse.CrossFire.Client.ClientComponentsFramework.EditExecutor";
		public const string ViewExecutor = "SoftwareHouse.CrossFire.Client.ClientComponentsFramework.ViewExecutor";

		private readonly List<string> _executors = new List<string>();

		/// <summary>
		/// The executors (edit, view, popup view, view in the current tab) offered for the objects.
		/// </summary>
		public List<string> Executors { get { return _executors; } }

		public virtual void RegisterExecutors()
		{
			_executors.Clear();
			_executors.Add(EditExecutor);
			_executors.Add(ViewExecutor);
			_executors.Add("SoftwareHouse.CrossFire.Client.ClientComponentsFramework.PopupViewExecutor");
			_executors.Add("SoftwareHouse.CrossFire.Client.ClientComponentsFramework.ViewCurrentTabExecutor");
		}
	}

	public abstract class VideoServerClientComponentBase : ClientComponentBase
	{
		public abstract Type CameraType { get; }
	}

	public abstract class VideoCameraClientComponentBase : ClientComponentBase
	{
		public abstract Type ServerType { get; }
	}
}
