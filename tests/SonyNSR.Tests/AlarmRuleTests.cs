/*
 * Feeds iobox alarm packages straight into a SonyObjectProcessor through HTTPData, in chunks like
 * those the alarm stream hands on, then reads the stored camera objects back to see which state
 * the processor wrote. The constructor stores one server at a fresh address and marks it online.
 * The helpers build the three package kinds used here: a System Alert pin whose rawdata names a
 * camera, a VMD pin on an io-box, and a VMF pin whose name carries a package suffix. The last test
 * checks NSRAlarms on its own, without the processor.
 */
using System.Linq;
using SoftwareHouse.CrossFire.Common.ClientInterfaceLayer;
using SoftwareHouse.CrossFire.Common.VideoObjectDefinitions;
using SonyObjects;
using SonyServerComponent;
using Xunit;
using static SonyNSR.Tests.Support;

namespace SonyNSR.Tests
{
	/// <summary>
	/// The rules the alarm stream rests on, fed to the processor as WebSupport hands each chunk on.
	/// </summary>
	public class AlarmRuleTests
	{
		private readonly string _address = NewAddress();
		private readonly SonyObjectProcessor _processor = new SonyObjectProcessor();
		private readonly SonyServer _server;

		public AlarmRuleTests()
		{
			// The server must be online, because motion on an offline server changes nothing, as
			// the second half of the motion test shows.
			_server = StoreServer(_address, 1);
			ClientServerConnection.Instance.UpdateObject(_server.ObjectKey, new[] { "Online" }, new object[] { true });
		}

		private string SystemAlert(int rawdata)
		{
			return string.Format("<iobox servername=\"{0}\" id=\"1\" name=\"[ System IO-Box ]\"><pin number=\"32667\" name=\"System Alert\" type=\"sys\" state=\"1\" rawdata=\"{1}\"/></iobox>", _address, rawdata);
		}

		private string Motion(string ioBox, int state)
		{
			return string.Format("<iobox servername=\"{0}\" id=\"2\" {1}><pin number=\"3\" name=\"VMD (Camera)\" type=\"vmd\" state=\"{2}\"/></iobox>", _address, ioBox, state);
		}

		private static string Vmf(string pinName, string type)
		{
			// Unlike the other helpers, the servername attribute takes the pin name here, not the
			// server address.
			return string.Format("<iobox servername=\"{0}\" id=\"9\" name=\"[ VMF IO-Box ]\"><pin number=\"5\" name=\"{0}\" type=\"{1}\" state=\"1\"/></iobox>", pinName, type);
		}

		/// <summary>
		/// The camera is (rawdata &gt;&gt; 8) &amp; 0xFFFF, so 0x12000345 gives 0x0003 and camera 3
		/// goes video-lost. Rawdata 0 would name camera 0 but is skipped. The heartbeat that
		/// follows in the same chunk does not undo the video loss.
		/// </summary>
		[Fact]
		public void SystemAlertTakesTheCameraFromBits8To23AndSkipsRawdata0()
		{
			SonyCamera none = StoreCamera(_server, 0, "None " + _address);
			SonyCamera third = StoreCamera(_server, 3, "Third " + _address);

			_processor.HTTPData(SystemAlert(0));
			_processor.HTTPData(SystemAlert(0x12000345) + "\r\n<heartbeat/>\r\n");

			Assert.False(Stored(none).Videoloss);
			Assert.True(Stored(third).Videoloss);
		}

		/// <summary>
		/// The first package has no name attribute, and the camera named n/a stays Normal. The
		/// second package in the same chunk is still applied.
		/// </summary>
		[Fact]
		public void AlarmWithoutIOBoxNameIsDropped()
		{
			SonyCamera unnamed = StoreCamera(_server, 1, "n/a");
			SonyCamera named = StoreCamera(_server, 2, "Named " + _address);

			_processor.HTTPData(Motion("", 1) + "\r\n" + Motion("name=\"" + named.Name + "\"", 1));

			Assert.Equal(VideoCameraAlarm.Normal, Stored(unnamed).VideoCameraAlarm);
			Assert.Equal(VideoCameraAlarm.Alarm, Stored(named).VideoCameraAlarm);
		}

		/// <summary>
		/// Sixty heartbeat lines come ahead of the motion package, so the chunk holds 61 lines, and
		/// only the last one raises the alarm.
		/// </summary>
		[Fact]
		public void EveryLineOfALongPackageIsRead()
		{
			SonyCamera last = StoreCamera(_server, 1, "Last " + _address);

			_processor.HTTPData(string.Concat(Enumerable.Repeat("<heartbeat/>\r\n", 60)) + Motion("name=\"" + last.Name + "\"", 1));

			Assert.Equal(VideoCameraAlarm.Alarm, Stored(last).VideoCameraAlarm);
		}

		/// <summary>
		/// Only type vmf, in lower case, with a name ending in Package01 raises analytics;
		/// Package02 and type VMF leave their cameras Normal. The last chunk shows two things: a
		/// name with nothing before -Package01 does not stop the next line, and the suffix needs no
		/// space before it.
		/// </summary>
		[Fact]
		public void OnlyVmfPinsNamedPackage01RaiseAnalytics()
		{
			SonyCamera first = StoreCamera(_server, 1, "First" + _address);
			SonyCamera second = StoreCamera(_server, 2, "Second" + _address);
			SonyCamera third = StoreCamera(_server, 3, "Third" + _address);
			SonyCamera fourth = StoreCamera(_server, 4, "Fourth" + _address);

			_processor.HTTPData(Vmf(first.Name + " - Package01", "vmf"));
			_processor.HTTPData(Vmf(second.Name + " - Package02", "vmf"));
			_processor.HTTPData(Vmf(third.Name + " - Package01", "VMF"));
			_processor.HTTPData(Vmf("-Package01", "vmf") + "\r\n" + Vmf(fourth.Name + "-Package01", "vmf"));

			Assert.Equal(VideoCameraAlarm.AnalyticsAlarm, Stored(first).VideoCameraAlarm);
			Assert.Equal(VideoCameraAlarm.Normal, Stored(second).VideoCameraAlarm);
			Assert.Equal(VideoCameraAlarm.Normal, Stored(third).VideoCameraAlarm);
			Assert.Equal(VideoCameraAlarm.AnalyticsAlarm, Stored(fourth).VideoCameraAlarm);
		}

		/// <summary>
		/// 1 &lt;&lt; 8 is rawdata 256, which names camera 1. Motion leaves a video-lost camera
		/// Normal, and it also leaves a camera Normal once its server is set offline.
		/// </summary>
		[Fact]
		public void MotionChangesNothingWhileTheCameraIsVideoLostOrTheServerOffline()
		{
			SonyCamera lost = StoreCamera(_server, 1, "Lost " + _address);
			_processor.HTTPData(SystemAlert(1 << 8));
			Assert.True(Stored(lost).Videoloss);

			_processor.HTTPData(Motion("name=\"" + lost.Name + "\"", 1));
			Assert.Equal(VideoCameraAlarm.Normal, Stored(lost).VideoCameraAlarm);

			SonyCamera offline = StoreCamera(_server, 2, "Offline " + _address);
			ClientServerConnection.Instance.UpdateObject(_server.ObjectKey, new[] { "Online" }, new object[] { false });
			_processor.HTTPData(Motion("name=\"" + offline.Name + "\"", 1));
			Assert.Equal(VideoCameraAlarm.Normal, Stored(offline).VideoCameraAlarm);
		}

		/// <summary>
		/// All three cameras go into Alarm. Only the camera with an active schedule is journaled;
		/// no schedule and an inactive schedule both write nothing.
		/// </summary>
		[Fact]
		public void MotionIsJournaledOnlyUnderAnActiveSchedule()
		{
			SonyCamera plain = StoreCamera(_server, 1, "Plain " + _address);
			SonyCamera inactive = StoreCamera(_server, 2, "Inactive " + _address, StoreSchedule(false));
			SonyCamera active = StoreCamera(_server, 3, "Active " + _address, StoreSchedule(true));

			foreach (SonyCamera camera in new[] { plain, inactive, active })
			{
				_processor.HTTPData(Motion("name=\"" + camera.Name + "\"", 1));
				Assert.Equal(VideoCameraAlarm.Alarm, Stored(camera).VideoCameraAlarm);
			}

			Assert.Equal(new[] { active.Name }, _processor.Journal.Select(entry => entry.CameraName).ToArray());
		}

		/// <summary>
		/// Seven updates leave five entries. The second io-box 2 update and the second Lobby VMD
		/// update differ from an earlier entry only in the state flag, so they are merged into it.
		/// </summary>
		[Fact]
		public void NSRAlarmsKeepsOneEntryPerAlarm()
		{
			NSRAlarms alarms = new NSRAlarms();

			alarms.UpdateAddAlarm(new NSRAlarm("[ System IO-Box ]", _address, 2, 32667, true));
			alarms.UpdateAddAlarm(new NSRAlarm("[ System IO-Box ]", _address, 2, 32667, false));
			alarms.UpdateAddAlarm(new NSRAlarm("[ System IO-Box ]", _address, 3, 32667, true));
			alarms.UpdateAddAlarm(new NSRAlarm("Lobby", _address, "VMD (Camera)", "", 3, true));
			alarms.UpdateAddAlarm(new NSRAlarm("Lobby", _address, "VMD (Camera)", "", 3, false));
			alarms.UpdateAddAlarm(new NSRAlarm("Lobby", "Lobby", "Lobby - Package01", " Package01", 5, true));
			alarms.UpdateAddAlarm(new NSRAlarm("Lobby", "Lobby", "Lobby - Package02", " Package02", 5, true));

			Assert.StartsWith("NSRAlarms knows about 5 alarms", alarms.ToString());
		}
	}
}
