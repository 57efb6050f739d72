// Stand-in for the host security system's framework (not the host itself): the video server's
// driver component and its processor, which polls each server, marks it online or offline, asks
// for camera presets and keeps the journal.
using System;
using System.Collections.Generic;
using System.Linq;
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
		private ManualResetEvent _stopped = new ManualResetEvent(false);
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
		/// Polls each enabled server of the server type, one at a time on a thread of the host's,
		/// until Shutdown; a later Start polls on a new thread.
		/// </summary>
		public virtual void Start()
		{
			ManualResetEvent stopped = _stopped = new ManualResetEvent(false);
			Dictionary<int, DateTime> due = new Dictionary<int, DateTime>();
			foreach (VideoServer server in (IEnumerable<object>)ClientServerConnection.Instance.FindCollection(_serverType))
			{
				if (server.Enabled)
				{
					due[server.ObjectID] = DateTime.Now;
				}
			}
			Thread poller = new Thread(() => Poll(due, stopped));
			poller.IsBackground = true;
			poller.Start();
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

		/// <summary>
		/// Polls each server when its poll period has passed since its last poll.
		/// </summary>
		private void Poll(Dictionary<int, DateTime> due, ManualResetEvent stopped)
		{
			TimeSpan wait = TimeSpan.Zero;
			while (due.Count > 0 && !stopped.WaitOne(wait))
			{
				foreach (int objectID in new List<int>(due.Keys))
				{
					if (DateTime.Now >= due[objectID] && !stopped.WaitOne(0))
					{
						VideoServer server = (VideoServer)ClientServerConnection.Instance.FindObject(_serverType, objectID);
						Poll(server);
						due[objectID] = DateTime.Now.AddSeconds(server.PollPeriod);
					}
				}
				wait = due.Values.Min() - DateTime.Now;
				wait = wait > TimeSpan.Zero ? wait : TimeSpan.Zero;
			}
		}

		private void Poll(VideoServer server)
		{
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
					ResetCameraProperties(server);
				}
			}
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
