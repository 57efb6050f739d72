// Stand-in for the host security system's framework (not the host itself): schedules, the
// actions a camera's container holds, and journal entries.
using System;
using SoftwareHouse.CrossFire.Common.DataServiceLayer;

namespace SoftwareHouse.CrossFire.Common.Objects
{
	/// <summary>
	/// Sets PropertyName to PropertyValue on its owner while the schedule ScheduleID is active.
	/// </summary>
	public class ActionItem : DataServiceObject
	{
		public string PropertyName { get { return GetValue<string>("PropertyName"); } set { this["PropertyName"] = value; } }
		public string PropertyValue { get { return GetValue<string>("PropertyValue"); } set { this["PropertyValue"] = value; } }
		public int ScheduleID { get { return GetValue<int>("ScheduleID"); } set { this["ScheduleID"] = value; } }
	}

	public class ScheduleItem : DataServiceObject
	{
		public bool Active { get { return GetValue<bool>("Active"); } set { this["Active"] = value; } }
	}
}

namespace SoftwareHouse.CrossFire.Common.Objects.System
{
	/// <summary>
	/// One journal entry written for a camera.
	/// </summary>
	public class JournalEntry
	{
		public DateTime Time;
		public string CameraName;
		public int CameraNumber;
		public string Description;
		public int Code;
		public string Details;

		public override string ToString()
		{
			return string.Format("{0:HH:mm:ss} journal: camera {1} ({2}) {3} [{4}] {5}", Time, CameraNumber, CameraName, Description, Code, Details);
		}
	}
}
