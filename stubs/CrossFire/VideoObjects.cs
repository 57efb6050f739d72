// Stand-in for the host security system's framework (not the host itself): the video servers and
// cameras that a video driver's objects derive from, and their definitions.
using SoftwareHouse.CrossFire.Common.DataServiceLayer;
using SoftwareHouse.CrossFire.Common.Shared;
using SoftwareHouse.CrossFire.Common.VideoObjectDefinitions;

namespace SoftwareHouse.CrossFire.Common.Shared
{
	public enum AdjustFrameRateEnum
	{
	}

	public enum ServerAlarmType
	{
	}
}

namespace SoftwareHouse.CrossFire.Common.VideoObjectDefinitions
{
	public enum VideoProtocolType
	{
		SonyNET = 1,
	}

	public enum VideoServerAlarm
	{
	}

	public enum VideoCameraAlarm
	{
		Normal = 1,
		Alarm = 2,
		AnalyticsAlarm = 3,
	}

	public enum VideoCameraType
	{
		SonyCamera,
		SonyPTZF,
	}

	public enum JournalLogNetVideoActivityCode
	{
		NetVideoCameraVideoLossEnable = 1,
		NetVideoCameraVideoLossDisable,
		NetVideoCameraMotionAlarm,
		NetVideoCameraMotionAlarmCancelled,
		NetVideoCameraAnalyticsAlarm,
		NetVideoCameraAnalyticsAlarmCancelled,
	}

	public interface IVideoServer
	{
		string IPAddress { get; }
		int RemotePort { get; }
		string UserID { get; }
		string DecodedPassword { get; }
	}

	/// <summary>
	/// A camera that a server editor found on its unit.
	/// </summary>
	public class SharedVideoCamera
	{
		public string Name { get; set; }
		public int Number { get; set; }
		public VideoCameraType VideoCameraType { get; set; }
	}

	public class SharedPreset
	{
		public SharedPreset(string name, object presetValue)
		{
			Name = name;
			PresetValue = presetValue;
		}

		public string Name { get; private set; }
		public object PresetValue { get; private set; }
	}
}

namespace SoftwareHouse.CrossFire.Common.VideoObjects
{
	public class VideoServer : DataServiceObject, IVideoServer
	{
		private VideoProtocolType _videoProtocol;

		/// <summary>
		/// Stores the protocol that the derived type chose before calling this.
		/// </summary>
		protected override void Initialize(bool loadContainer)
		{
			base.Initialize(loadContainer);
			this["VideoProtocol"] = (int)_videoProtocol;
		}

		public VideoProtocolType VideoProtocolEnum { get { return _videoProtocol; } set { _videoProtocol = value; } }
		public int VideoProtocol { get { return GetValue<int>("VideoProtocol"); } }
		public string UserID { get { return GetValue<string>("UserID"); } set { this["UserID"] = value; } }
		public string Password { get { return GetValue<string>("Password"); } set { this["Password"] = value; } }
		public string DecodedPassword { get { return Password; } }
		public bool Online { get { return GetValue<bool>("Online"); } set { this["Online"] = value; } }

		public virtual string IPAddress { get { return GetValue<string>("IPAddress"); } set { this["IPAddress"] = value; } }
		public virtual int RemotePort { get { return GetValue<int>("RemotePort"); } set { this["RemotePort"] = value; } }
		public virtual int AlarmPort { get { return GetValue<int>("AlarmPort"); } set { this["AlarmPort"] = value; } }
		public virtual int LivePort { get { return GetValue<int>("LivePort"); } set { this["LivePort"] = value; } }
		public virtual int PollPeriod { get { return GetValue<int>("PollPeriod"); } set { this["PollPeriod"] = value; } }
		public virtual bool Commloss { get { return GetValue<bool>("Commloss"); } set { this["Commloss"] = value; } }
		public virtual bool CommRestore { get { return GetValue<bool>("CommRestore"); } set { this["CommRestore"] = value; } }
		public virtual bool IPVirtualMode { get { return GetValue<bool>("IPVirtualMode"); } set { this["IPVirtualMode"] = value; } }
		public virtual AdjustFrameRateEnum AdjustFrameRate { get { return GetValue<AdjustFrameRateEnum>("AdjustFrameRate"); } set { this["AdjustFrameRate"] = value; } }
		public virtual int AlarmRecordRate { get { return GetValue<int>("AlarmRecordRate"); } set { this["AlarmRecordRate"] = value; } }
		public virtual ServerAlarmType AlarmType { get { return GetValue<ServerAlarmType>("AlarmType"); } set { this["AlarmType"] = value; } }
		public virtual int CodecType { get { return GetValue<int>("CodecType"); } set { this["CodecType"] = value; } }
		public virtual int CommFailDelay { get { return GetValue<int>("CommFailDelay"); } set { this["CommFailDelay"] = value; } }
		public virtual int CommFailEventID { get { return GetValue<int>("CommFailEventID"); } set { this["CommFailEventID"] = value; } }
		public virtual string Domain { get { return GetValue<string>("Domain"); } set { this["Domain"] = value; } }
		public virtual bool IsAdjustFrameRate { get { return GetValue<bool>("IsAdjustFrameRate"); } set { this["IsAdjustFrameRate"] = value; } }
		public virtual bool TimeSync { get { return GetValue<bool>("TimeSync"); } set { this["TimeSync"] = value; } }
		public virtual int TimeSyncAt { get { return GetValue<int>("TimeSyncAt"); } set { this["TimeSyncAt"] = value; } }
		public virtual VideoServerAlarm VideoServerAlarm { get { return GetValue<VideoServerAlarm>("VideoServerAlarm"); } set { this["VideoServerAlarm"] = value; } }
		public virtual int TimeZoneID { get { return GetValue<int>("TimeZoneID"); } set { this["TimeZoneID"] = value; } }
		public virtual ObjectKey TimeZoneKey { get { return (ObjectKey)this["TimeZoneKey"]; } set { this["TimeZoneKey"] = value; } }
	}

	public class VideoCamera : DataServiceObject
	{
		/// <summary>
		/// The highest camera number; a derived type sets it before calling Initialize.
		/// </summary>
		protected int totalCameras = 64;

		protected override void Initialize(bool loadContainer)
		{
			base.Initialize(loadContainer);
			CameraLimit = totalCameras;
		}

		public int CameraLimit { get; private set; }
		public int ServerID { get { return GetValue<int>("ServerID"); } set { this["ServerID"] = value; } }
		public int Number { get { return GetValue<int>("Number"); } set { this["Number"] = value; } }
		public int CurrentPreset { get { return GetValue<int>("CurrentPreset"); } set { this["CurrentPreset"] = value; } }
		public bool Videoloss { get { return GetValue<bool>("Videoloss"); } set { this["Videoloss"] = value; } }

		public virtual VideoCameraAlarm VideoCameraAlarm { get { return GetValue<VideoCameraAlarm>("VideoCameraAlarm"); } set { this["VideoCameraAlarm"] = value; } }
		public virtual bool Advanced { get { return GetValue<bool>("Advanced"); } set { this["Advanced"] = value; } }
		public virtual bool Alarmin { get { return GetValue<bool>("Alarmin"); } set { this["Alarmin"] = value; } }
		public virtual bool Light { get { return GetValue<bool>("Light"); } set { this["Light"] = value; } }
		public virtual bool Museum { get { return GetValue<bool>("Museum"); } set { this["Museum"] = value; } }
		public virtual bool Motion { get { return GetValue<bool>("Motion"); } set { this["Motion"] = value; } }
		public virtual bool Perimeter { get { return GetValue<bool>("Perimeter"); } set { this["Perimeter"] = value; } }
		public virtual bool Override { get { return GetValue<bool>("Override"); } set { this["Override"] = value; } }
		public virtual bool FullScreen { get { return GetValue<bool>("FullScreen"); } set { this["FullScreen"] = value; } }
	}
}
