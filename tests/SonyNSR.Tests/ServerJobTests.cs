/*
 * Runs SonyServerComponent.Connect against an NsrRecorder, then watches the stored objects, the
 * processor's journal and the recorder's Commands. The constructor stores the server and two
 * cameras, Lobby as number 1 and Door as number 2. Both share an active schedule, so their alarms
 * are journaled. Dispose shuts the processor down only when Connect has created one, then stops
 * the recorder. Tests that start a second recorder stop it themselves.
 */
using System;
using System.Linq;
using Nsr;
using SoftwareHouse.CrossFire.Common.Objects;
using SoftwareHouse.CrossFire.Common.VideoObjectDefinitions;
using SonyObjects;
using SonyServerComponent;
using Xunit;
using static SonyNSR.Tests.Support;

namespace SonyNSR.Tests
{
	/// <summary>
	/// The server plug-in's jobs, run as the host runs them against the recorder stand-in.
	/// </summary>
	public sealed class ServerJobTests : IDisposable
	{
		private readonly string _address = NewAddress();
		private readonly NsrRecorder _recorder;
		private readonly SonyServer _server;
		private readonly SonyCamera _lobby;
		private readonly SonyCamera _door;
		private readonly SonyServerComponent.SonyServerComponent _component = new SonyServerComponent.SonyServerComponent();

		public ServerJobTests()
		{
			_recorder = StartRecorder(_address);
			_server = StoreServer(_address, _recorder.Port);
			ScheduleItem schedule = StoreSchedule(true);
			_lobby = StoreCamera(_server, 1, "Lobby " + _address, schedule);
			_door = StoreCamera(_server, 2, "Door " + _address, schedule);
		}

		public void Dispose()
		{
			if (_component.VideoPorcessor != null)
			{
				_component.VideoPorcessor.Shutdown();
			}
			_recorder.Stop();
		}

		private void ConnectUntilOnline()
		{
			_component.Connect();
			Assert.True(WaitFor(() => Stored(_server).Online, 20), "server online");
		}

		private string VideoLoss(int camera, int state)
		{
			// The camera goes in bits 8 and up of rawdata, so camera 2 gives 2 << 8 = 512.
			return string.Format("<iobox servername=\"{0}\" id=\"1\" name=\"[ System IO-Box ]\"><pin number=\"32667\" name=\"System Alert\" type=\"sys\" state=\"{1}\" rawdata=\"{2}\"/></iobox>", _address, state, camera << 8);
		}

		private string Motion(SonyCamera camera, int state)
		{
			return string.Format("<iobox servername=\"{0}\" id=\"2\" name=\"{1}\"><pin number=\"3\" name=\"VMD (Camera)\" type=\"vmd\" state=\"{2}\"/></iobox>", _address, camera.Name, state);
		}

		private bool Journaled(JournalLogNetVideoActivityCode code, SonyCamera camera)
		{
			return _component.VideoPorcessor.Journal.Any(entry => entry.Code == (int)code && entry.CameraName == camera.Name);
		}

		[Fact]
		public void ConnectInstallsTheProcessorAndTheHostStartsIt()
		{
			_component.Connect();

			Assert.IsType<SonyObjectProcessor>(_component.VideoPorcessor);
			Assert.True(WaitFor(() => Stored(_server).Online, 20));
		}

		/// <summary>
		/// Waiting past a poll period makes the host poll and sign in again. The later alarm still
		/// arrives, which shows the first poll's stream is still being read.
		/// </summary>
		[Fact]
		public void LaterPollsSignInAgainAndTheFirstPollsStreamStaysOpen()
		{
			ConnectUntilOnline();

			Pump(_server.PollPeriod + 2);
			_recorder.SendAlarm(VideoLoss(2, 1));

			Assert.True(WaitFor(() => Stored(_door).Videoloss));
			Assert.True(Stored(_server).Online);
		}

		/// <summary>
		/// Video loss and motion are each raised and then cleared. Every change must both set the
		/// stored camera and add its own journal code.
		/// </summary>
		[Fact]
		public void AlarmStreamSetsVideoLossMotionAndAnalytics()
		{
			ConnectUntilOnline();

			// A package that does not parse is dropped, and the stream goes on.
			_recorder.SendAlarm("<iobox servername=");
			Pump(0.5);
			_recorder.SendAlarm(VideoLoss(2, 1));
			Assert.True(WaitFor(() => Stored(_door).Videoloss && Journaled(JournalLogNetVideoActivityCode.NetVideoCameraVideoLossEnable, _door)));
			_recorder.SendAlarm(VideoLoss(2, 0));
			Assert.True(WaitFor(() => !Stored(_door).Videoloss && Journaled(JournalLogNetVideoActivityCode.NetVideoCameraVideoLossDisable, _door)));

			_recorder.SendAlarm(Motion(_lobby, 1));
			Assert.True(WaitFor(() => Stored(_lobby).VideoCameraAlarm == VideoCameraAlarm.Alarm && Journaled(JournalLogNetVideoActivityCode.NetVideoCameraMotionAlarm, _lobby)));
			_recorder.SendAlarm(Motion(_lobby, 0));
			Assert.True(WaitFor(() => Stored(_lobby).VideoCameraAlarm == VideoCameraAlarm.Normal && Journaled(JournalLogNetVideoActivityCode.NetVideoCameraMotionAlarmCancelled, _lobby)));

			_recorder.SendAlarm(string.Format("<iobox servername=\"{0} - Package01\" id=\"9\" name=\"[ VMF IO-Box ]\"><pin number=\"5\" name=\"{0} - Package01\" type=\"vmf\" state=\"1\"/></iobox>", _door.Name));
			Assert.True(WaitFor(() => Stored(_door).VideoCameraAlarm == VideoCameraAlarm.AnalyticsAlarm && Journaled(JournalLogNetVideoActivityCode.NetVideoCameraAnalyticsAlarm, _door)));
		}

		/// <summary>
		/// Preset 3 on camera 2 reaches the recorder as preset=2.
		/// </summary>
		[Fact]
		public void CameraPresetReachesTheRecorderOneLower()
		{
			_component.Connect();

			_component.VideoPorcessor.CallCameraPreset(Stored(_door), 3);

			Assert.Contains("preset camera=2 preset=2", _recorder.Commands);
		}

		/// <summary>
		/// The recorder comes back on the same port, so the stored server's port reaches it again.
		/// </summary>
		[Fact]
		public void OfflineServerKeepsItsVideoLostCamerasMarkedAndItsAlarmsFlowWhenItIsBack()
		{
			int port = _recorder.Port;
			ConnectUntilOnline();
			_recorder.SendAlarm(Motion(_lobby, 1));
			_recorder.SendAlarm(VideoLoss(2, 1));
			Assert.True(WaitFor(() => Stored(_door).Videoloss && Stored(_lobby).VideoCameraAlarm == VideoCameraAlarm.Alarm));

			_recorder.Stop();

			// The host clears the cameras' alarm state, and the driver marks the video-lost camera again.
			Assert.True(WaitFor(() => !Stored(_server).Online && Stored(_lobby).VideoCameraAlarm == VideoCameraAlarm.Normal && Stored(_door).Videoloss, 20));

			NsrRecorder recorder = StartRecorder(_address, port);
			Assert.True(WaitFor(() => Stored(_server).Online, 20));
			recorder.SendAlarm(Motion(_lobby, 1));
			Assert.True(WaitFor(() => Stored(_lobby).VideoCameraAlarm == VideoCameraAlarm.Alarm));
			recorder.Stop();
		}

		/// <summary>
		/// Shutdown stops alarms from being applied or journaled. After Start, only the later alarm
		/// is journaled, so the alarm sent during shutdown is not replayed.
		/// </summary>
		[Fact]
		public void ShutdownStopsAlarmHandlingUntilTheDriverStartsAgain()
		{
			ConnectUntilOnline();

			_component.VideoPorcessor.Shutdown();
			_recorder.SendAlarm(VideoLoss(2, 1));

			Pump(1.5);
			Assert.False(Stored(_door).Videoloss);
			Assert.Empty(_component.VideoPorcessor.Journal);

			_component.VideoPorcessor.Start();
			Pump(2);
			_recorder.SendAlarm(VideoLoss(2, 1));
			Assert.True(WaitFor(() => Stored(_door).Videoloss));
			Pump(1);
			Assert.Single(_component.VideoPorcessor.Journal);
		}

		/// <summary>
		/// With the wrong password, no stream opens on the first recorder, so SendAlarm only queues
		/// the line and Door never goes video-lost.
		/// </summary>
		[Fact]
		public void WrongPasswordNeverBringsTheServerOnline()
		{
			SonyServer server = Stored(_server);
			server.Password = "wrong";
			SoftwareHouse.CrossFire.Common.ClientInterfaceLayer.ClientServerConnection.Instance.PersistObject(server);
			// The host polls this server's recorder after the first one.
			string address = NewAddress();
			NsrRecorder recorder = StartRecorder(address);
			SonyServer other = StoreServer(address, recorder.Port);
			_component.Connect();

			_recorder.SendAlarm(VideoLoss(2, 1));

			Assert.True(WaitFor(() => Stored(other).Online, 20));
			Assert.False(Stored(_server).Online);
			Assert.False(Stored(_door).Videoloss);
			recorder.Stop();
		}

		/// <summary>
		/// The recorder is stopped before Connect, so the server is still offline three seconds
		/// later. A recorder started on the same port then brings it online and delivers its
		/// alarms.
		/// </summary>
		[Fact]
		public void UnreachableRecorderLeavesTheServerOfflineUntilItComesUp()
		{
			int port = _recorder.Port;
			_recorder.Stop();

			_component.Connect();

			Pump(3);
			Assert.False(Stored(_server).Online);

			NsrRecorder recorder = StartRecorder(_address, port);
			Assert.True(WaitFor(() => Stored(_server).Online, 20));
			recorder.SendAlarm(VideoLoss(2, 1));
			Assert.True(WaitFor(() => Stored(_door).Videoloss));
			recorder.Stop();
		}

		/// <summary>
		/// Unlike the client's sign-in, this one also fails when a second challenge follows the
		/// first.
		/// </summary>
		[Fact]
		public void SignInTakesAPlainAnswerAndFailsOnARefusalOrNoAnswer()
		{
			string address = NewAddress();
			WebSupport web = new WebSupport { Username = "admin", Password = "secret", PollPeriod = 8 };

			Assert.True(web.Request("/iobox/status", address, WebServer(address, Ok, Ok)));
			Assert.False(web.Request("/iobox/status", address, WebServer(address, Challenge, Challenge)));
			Assert.False(web.Request("/iobox/status", address, WebServer(address, Challenge, Unanswered)));
		}
	}
}
