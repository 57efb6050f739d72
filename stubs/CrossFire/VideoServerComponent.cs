// Stand-in for the host security system's framework (not the host itself): the video server's
// driver component and its processor, which polls each server, marks it online or offline, asks
// for camera presets and keeps the journal.
using System;
using System.Collections.Generic;
using System.Threading;
using SoftwareHouse.CrossFire.Common.ClientInterfaceLayer;
using SoftwareHouse.CrossFire.Common.Objects.System;
using SoftwareHouse.CrossFire.Common.VideoObjectDefinitions;
using SoftwareHouse.CrossFire.Common.VideoObjects;

namespace SoftwareHouse.CrossFire.Server.VideoServerComponent
{
	/// <summary>
	/// What the video server loads for a driver; Connect starts the driver's processor.
	/// </summary>
	public abstract class VideoServerComponent
	{
		public VideoObjectProcessor VideoPorcessor { get; set; }

		public virtual void Connect()
		{
			VideoPorcessor.Start();
		}
	}

	public abstract class VideoObjectProcessor
	{
		private readonly Type _serverType;
		private readonly Type _cameraType;
		private readonly ManualResetEvent _stopped = new ManualResetEvent(false);
		private readonly List<JournalEntry> _journal = new List<JournalEntry>();

		protected VideoObjectProcessor(Type serverType, Type cameraType)
		{
			_serverType = serverType;
			_cameraType = cameraType;
		}

		public IList<JournalEntry> Journal
		{
			get { lock (_journal) { return _journal.ToArray(); } }
		}

		/// <summary>
		/// Polls each enabled server of the server type on a thread of its own.
		/// </summary>
		public virtual void Start()
		{
			_stopped.Reset();
			foreach (VideoServer server in (IEnumerable<object>)ClientServerConnection.Instance.FindCollection(_serverType))
			{
				if (server.Enabled)
				{
					int objectID = server.ObjectID;
					Thread poller = new Thread(() => Poll(objectID));
					poller.IsBackground = true;
					poller.Start();
				}
			}
		}

		public virtual void Shutdown()
		{
			_stopped.Set();
		}

		/// <summary>
		/// The host's call for a camera preset.
		/// </summary>
		public void CallCameraPreset(VideoCamera camera, int preset)
		{
			VideoServer server = (VideoServer)ClientServerConnection.Instance.FindObject(_serverType, camera.ServerID);
			camera.CurrentPreset = preset;
			DoCameraPreset(server, camera);
		}

		private void Poll(int objectID)
		{
			do
			{
				VideoServer server = (VideoServer)ClientServerConnection.Instance.FindObject(_serverType, objectID);
				bool online;
				try
				{
					online = DoServerPoll(server);
				}
				catch (Exception e)
				{
					// A poll that throws counts as no answer from the server.
					Console.WriteLine("poll of {0} failed: {1}", server.Name, e.Message);
					online = false;
				}
				if (online != server.Online)
				{
					ClientServerConnection.Instance.UpdateObject(server.ObjectKey, new string[] { "Online" }, new object[] { online });
					if (!online)
					{
						server.Online = false;
						ResetCameraProperties(server);
					}
				}
			}
			while (!_stopped.WaitOne(TimeSpan.FromSeconds(((VideoServer)ClientServerConnection.Instance.FindObject(_serverType, objectID)).PollPeriod)));
		}

		protected abstract bool DoServerPoll(VideoServer server);

		protected abstract void DoCameraPreset(VideoServer server, VideoCamera camera);

		/// <summary>
		/// Clears the alarm state of the server's cameras.
		/// </summary>
		protected virtual void ResetCameraProperties(VideoServer server)
		{
			foreach (VideoCamera camera in (IEnumerable<object>)ClientServerConnection.Instance.FindCollection(_cameraType, "ServerID = ?", new object[] { server.ObjectID }))
			{
				ClientServerConnection.Instance.UpdateObject(camera.ObjectKey, new string[] { "Videoloss", "VideoCameraAlarm" }, new object[] { false, VideoCameraAlarm.Normal });
			}
		}

		protected void WriteToCameraOverrideAlarmJournalLog(VideoCamera camera, string description, int code, string details)
		{
			JournalEntry entry = new JournalEntry { Time = DateTime.Now, CameraName = camera.Name, CameraNumber = camera.Number, Description = description, Code = code, Details = details };
			lock (_journal)
			{
				_journal.Add(entry);
			}
			Console.WriteLine(entry);
		}
	}
}
