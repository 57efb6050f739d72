/*
 * Shows the client plug-in's editors and viewer on WinForms forms. Each test runs them against an
 * NsrRecorder started at a fresh address, with a SonyServer stored for its port. Controls are
 * reached by private field name through Field, so renaming a control in the plug-in breaks these
 * tests. Only the last form shown is kept in _form, and Dispose closes it before it stops the
 * recorder. PTZ and preset clicks are checked in the recorder's Commands, which hold the path
 * without its slash followed by the query, with each & turned into a space.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AxPririLia;
using Nsr;
using SoftwareHouse.CrossFire.Client.Core;
using SoftwareHouse.CrossFire.Client.VideoClientComponents;
using SoftwareHouse.CrossFire.Common.ClientInterfaceLayer;
using SonyObjects;
using SonyVideoClient;
using Xunit;
using static SonyNSR.Tests.Support;

namespace SonyNSR.Tests
{
	/// <summary>
	/// The client plug-in's jobs, shown as the host shows them, against the recorder stand-in.
	/// </summary>
	public sealed class ClientJobTests : IDisposable
	{
		private readonly string _address = NewAddress();
		private readonly NsrRecorder _recorder;
		private readonly SonyServer _server;
		/// <summary>
		/// Each Show replaces this reference, so a test that opens a second form must close the
		/// first one itself.
		/// </summary>
		private Form _form;

		public ClientJobTests()
		{
			_recorder = StartRecorder(_address);
			_server = StoreServer(_address, _recorder.Port);
		}

		public void Dispose()
		{
			if (_form != null)
			{
				_form.Close();
				_form.Dispose();
			}
			_recorder.Stop();
		}

		private SonyServerEditor ServerEditor()
		{
			SonyServerEditor editor = (SonyServerEditor)new SonyServerClientComponent().ClientComponentEditUI;
			editor.DataObject = Stored(_server);
			_form = Show(editor);
			return editor;
		}

		/// <summary>
		/// The stored camera is named Camera N, yet the video text names the recorder's camera,
		/// such as Lobby for number 1.
		/// </summary>
		private SonyCameraViewer Viewer(int number)
		{
			SonyCameraViewer viewer = (SonyCameraViewer)new SonyCameraClientComponent().ClientComponentViewUI;
			viewer.DataObject = StoreCamera(_server, number, "Camera " + number);
			_form = Show(viewer);
			return viewer;
		}

		private static string[] FindCameras(SonyServerEditor editor)
		{
			// Each list row is read back as its sub-item texts joined by spaces.
			Field<Button>(editor, "_findCamerasButton").PerformClick();
			return Field<ListView>(editor, "_camerasListView").Items.Cast<ListViewItem>()
				.Select(item => string.Join(" ", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text))).ToArray();
		}

		private static AxKapSonyNSRVideo Video(Control control, string name)
		{
			return Field<AxKapSonyNSRVideo>(control, name);
		}

		private bool Received(string command)
		{
			// Waits up to three seconds, because a command may reach the recorder after the click
			// returns.
			return WaitFor(() => _recorder.Commands.Contains(command), 3);
		}

		[Fact]
		public void ServerComponentEditsOnly()
		{
			SonyServerClientComponent component = new SonyServerClientComponent();
			component.RegisterExecutors();

			Assert.Equal(typeof(SonyServer), ((ClientComponentAttribute)Attribute.GetCustomAttribute(typeof(SonyServerClientComponent), typeof(ClientComponentAttribute))).ObjectType);
			Assert.Equal(new[] { ClientComponentBase.EditExecutor }, component.Executors.ToArray());
			Assert.IsType<SonyServerEditor>(component.ClientComponentEditUI);
			Assert.Equal(typeof(SonyCamera), component.CameraType);
		}

		[Fact]
		public void CameraComponentEditsAndViews()
		{
			SonyCameraClientComponent component = new SonyCameraClientComponent();

			Assert.IsType<SonyCameraEditor>(component.ClientComponentEditUI);
			Assert.IsType<SonyCameraViewer>(component.ClientComponentViewUI);
			Assert.Equal(typeof(SonyServer), component.ServerType);
		}

		[Fact]
		public void ServerEditorFindsTheRecordersCameras()
		{
			SonyServerEditor editor = ServerEditor();

			Assert.Equal("Sony", Field<Label>(editor, "protocolLabel").Text);
			// Rows read name, number and type. The types here differ from those UnitInfo reports
			// for the same cameras in the last test.
			Assert.Equal(new[] { "Lobby 1 SonyPTZF", "Door 2 SonyCamera" }, FindCameras(editor));
		}

		/// <summary>
		/// The three failures look different. No password shows a message box. A wrong password
		/// shows no box. A stopped recorder shows no box but sets the label to No unit found. The
		/// stored password is secret, so it is restored before the stop.
		/// </summary>
		[Fact]
		public void ServerEditorFindsNoUnitWithoutCredentialsWithAWrongPasswordOrWithoutTheRecorder()
		{
			SonyServerEditor editor = ServerEditor();
			SonyServer server = (SonyServer)editor.DataObject;

			server.Password = "";
			string[] boxes = Answering(() => Assert.Empty(FindCameras(editor)), box => box.Close());
			Assert.Contains(boxes, text => text.Contains("Username and password must be set"));

			server.Password = "wrong";
			Assert.Empty(Answering(() => Assert.Empty(FindCameras(editor)), box => box.Close()));

			server.Password = "secret";
			_recorder.Stop();
			Assert.Empty(FindCameras(editor));
			Assert.Equal("No unit found.", Field<Label>(editor, "_findResultLabel").Text);
		}

		/// <summary>
		/// Sign-in passes when both answers are plain OK. It fails when a challenge is followed by
		/// no answer.
		/// </summary>
		[Fact]
		public void SignInTakesAPlainAnswerAndFailsWithoutAnAnswer()
		{
			string address = NewAddress();
			WebClientSupport web = new WebClientSupport { Username = "admin", Password = "secret" };

			Assert.True(web.Request("/iobox/status", address, WebServer(address, Ok, Ok)));
			Assert.False(web.Request("/iobox/status", address, WebServer(address, Challenge, Unanswered)));
		}

		/// <summary>
		/// The preview follows the number box at once: number 2 shows the recorder's Door, although
		/// the stored camera is still named Lobby. The bound of 1000 matches SonyCamera's
		/// CameraLimit.
		/// </summary>
		[Fact]
		public void CameraEditorPreviewsTheCameraAndFollowsItsNumber()
		{
			SonyCameraEditor editor = (SonyCameraEditor)new SonyCameraClientComponent().ClientComponentEditUI;
			editor.DataObject = StoreCamera(_server, 1, "Lobby");
			_form = Show(editor);
			AxKapSonyNSRVideo preview = Video(editor, "axKapSonyNSRVideo1");
			Assert.StartsWith("Camera 1: Lobby\nLive", preview.Text);

			Field<NumericUpDown>(editor, "numberNUpDn").Value = 2;

			Assert.StartsWith("Camera 2: Door\nLive", preview.Text);
			Assert.Equal(1000, Field<NumericUpDown>(editor, "numberNUpDn").Maximum);
		}

		/// <summary>
		/// Deactivating the view blanks the live control to No video, and activating it opens live
		/// video again.
		/// </summary>
		[Fact]
		public void ViewerOpensLiveAndFollowsActivation()
		{
			SonyCameraViewer viewer = Viewer(1);
			AxKapSonyNSRVideo live = Video(viewer, "axKapSonyNSRVideolive2");
			Assert.True(live.Visible);
			Assert.StartsWith("Camera 1: Lobby\nLive", live.Text);

			viewer.OnControlActivatedChanged(false);
			Assert.Equal("No video", live.Text);
			viewer.OnControlActivatedChanged(true);
			Assert.StartsWith("Camera 1: Lobby\nLive", live.Text);
		}

		/// <summary>
		/// The range starts ten minutes back and lasts five, so the total reads 00:05:00. Pause
		/// must freeze the shown time across 0.6 seconds of pumping. Rate index 2 plays at x2,
		/// reverse must make the time fall, and stop puts the time back to the range start.
		/// </summary>
		[Fact]
		public void ViewerPlaysARecordedRange()
		{
			SonyCameraViewer viewer = Viewer(1);
			Label current = Field<Label>(viewer, "recordedVideoCurrentTime");
			AxKapSonyNSRVideo recorded = Video(viewer, "axKapSonyNSRVideorec1");
			DateTime start = DateTime.Now.AddMinutes(-10);
			Func<DateTime> shown = () => DateTime.Parse(current.Text);
			Field<ToolStripButton>(viewer, "toolStripButtonRetrieveVideo").PerformClick();
			Field<DateTimePicker>(viewer, "_startPicker").Value = start;
			Field<DateTimePicker>(viewer, "_endPicker").Value = start.AddMinutes(5);

			Field<Button>(viewer, "_retrieveButton").PerformClick();

			Assert.True(recorded.Visible);
			Assert.Equal("00:05:00", Field<Label>(viewer, "recordedVideoTotalTime").Text);
			Assert.True(WaitFor(() => current.Text != "00:00:00:000" && shown() > start.AddSeconds(1)), "frames move the time");
			Field<Button>(viewer, "pauseBtn").PerformClick();
			Pump(0.3);
			DateTime paused = shown();
			Pump(0.6);
			Assert.Equal(paused, shown());

			Field<ComboBox>(viewer, "rateDropDown").SelectedIndex = 2;
			Field<Button>(viewer, "playBtn").PerformClick();
			Assert.Contains("Playback x2", recorded.Text);
			Assert.True(WaitFor(() => shown() > paused.AddSeconds(1)), "plays on");
			Field<Button>(viewer, "reverse").PerformClick();
			DateTime reversed = shown();
			Assert.True(WaitFor(() => shown() < reversed), "plays backward");

			Field<Button>(viewer, "stopBtn").PerformClick();
			Pump(0.6);
			Assert.Equal(start.ToString(), current.Text);
		}

		/// <summary>
		/// Index 0 is x0.5 and index 3 is x3. Reverse keeps the sign through pause and play and
		/// through a rate change, until Forward clears it.
		/// </summary>
		[Fact]
		public void RateIndex0IsHalfSpeedAndReverseNegatesTheRate()
		{
			SonyCameraViewer viewer = Viewer(1);
			AxKapSonyNSRVideo recorded = Video(viewer, "axKapSonyNSRVideorec1");
			ComboBox rate = Field<ComboBox>(viewer, "rateDropDown");
			Field<ToolStripButton>(viewer, "toolStripButtonRetrieveVideo").PerformClick();
			Field<Button>(viewer, "_retrieveButton").PerformClick();

			rate.SelectedIndex = 0;
			Assert.Contains("Playback x0.5", recorded.Text);
			Field<Button>(viewer, "reverse").PerformClick();
			Assert.Contains("Playback x-0.5", recorded.Text);
			Field<Button>(viewer, "pauseBtn").PerformClick();
			Field<Button>(viewer, "playBtn").PerformClick();
			Assert.Contains("Playback x-0.5", recorded.Text);
			rate.SelectedIndex = 3;
			Assert.Contains("Playback x-3", recorded.Text);
			Field<Button>(viewer, "Forward").PerformClick();
			Assert.Contains("Playback x3", recorded.Text);
		}

		/// <summary>
		/// Both an unknown camera 9 and a known camera whose end lies an hour back raise the
		/// not-available box within the 1.5 seconds pumped. The first form is closed by hand
		/// because _form is about to be replaced.
		/// </summary>
		[Fact]
		public void FailedSearchShowsItsMessageASecondLater()
		{
			SonyCameraViewer unknown = Viewer(9);
			Field<ToolStripButton>(unknown, "toolStripButtonRetrieveVideo").PerformClick();
			string[] boxes = Answering(() => { Field<Button>(unknown, "_retrieveButton").PerformClick(); Pump(1.5); }, box => box.Close());
			Assert.Contains(boxes, text => text.Contains("Video is not available currently"));
			_form.Close();

			SonyCameraViewer known = Viewer(1);
			Field<ToolStripButton>(known, "toolStripButtonRetrieveVideo").PerformClick();
			Field<DateTimePicker>(known, "_endPicker").Value = DateTime.Now.AddHours(-1);
			boxes = Answering(() => { Field<Button>(known, "_retrieveButton").PerformClick(); Pump(1.5); }, box => box.Close());
			Assert.Contains(boxes, text => text.Contains("Video is not available currently"));
			Assert.Equal("00:00:00:000", Field<Label>(known, "recordedVideoCurrentTime").Text);
		}

		/// <summary>
		/// Mouse down sends a move at speed plus or minus 75, and mouse up sends command 4 with
		/// parm 0. Pan is command 0, tilt 1 and zoom 2. For example,
		/// camera=1&amp;command=0&amp;parm=-75 is recorded as ptz camera=1 command=0 parm=-75.
		/// </summary>
		[Fact]
		public void ViewerPansTiltsAndZooms()
		{
			SonyCameraViewer viewer = Viewer(1);

			foreach (string button in new[] { "_panLeftButton", "_panRightButton", "_tiltUpButton", "_tiltDownButton", "_zoomInButton", "_zoomOutButton" })
			{
				Mouse(Field<ToolStripButton>(viewer, button), "OnMouseDown");
				Mouse(Field<ToolStripButton>(viewer, button), "OnMouseUp");
			}

			Assert.Equal(new[] { "0 parm=-75", "0 parm=75", "1 parm=75", "1 parm=-75", "2 parm=-75", "2 parm=75" },
				_recorder.Commands.Where(c => !c.EndsWith("command=4 parm=0")).Select(c => c.Substring("ptz camera=1 command=".Length)).ToArray());
			Assert.Equal(6, _recorder.Commands.Count(c => c == "ptz camera=1 command=4 parm=0"));
		}

		/// <summary>
		/// The drop-down has 16 items. Item 3 sends command 5 with parm 2, and item 0 sends command
		/// 4 with parm 0, the same as a PTZ stop.
		/// </summary>
		[Fact]
		public void ViewerGoesToPresets()
		{
			SonyCameraViewer viewer = Viewer(1);
			ToolStripItemCollection presets = Field<ToolStripDropDownButton>(viewer, "_presetsDropDownBtn").DropDownItems;
			Assert.Equal(16, presets.Count);

			presets[3].PerformClick();
			Assert.True(Received("ptz camera=1 command=5 parm=2"));
			presets[0].PerformClick();
			Assert.True(Received("ptz camera=1 command=4 parm=0"));
		}

		/// <summary>
		/// The bitmap is as wide as the live control and as tall as the control less the tool
		/// strip. The e-mail button shows the chosen path in the status label. Closing the save box
		/// leaves the path empty.
		/// </summary>
		[Fact]
		public void SnapshotsAreSavedAsBitmaps()
		{
			SonyCameraViewer viewer = Viewer(1);
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bmp");
			int toolStrip = Field<ToolStrip>(viewer, "videoCameraToolStrip").Height;
			AxKapSonyNSRVideo live = Video(viewer, "axKapSonyNSRVideolive2");

			Answering(() => Field<ToolStripButton>(viewer, "toolStripButtonSnapshot").PerformClick(), SaveAs(path));
			using (Bitmap image = new Bitmap(path))
			{
				Assert.Equal(new Size(live.Width, live.Height - toolStrip), image.Size);
			}
			File.Delete(path);

			ToolStripStatusLabel status = Field<ToolStripStatusLabel>(viewer, "_statusLabel");
			Answering(() => Field<ToolStripButton>(viewer, "toolStripButtonEmailSnapShot").PerformClick(), SaveAs(path));
			Assert.Equal("E-mail snapshot: " + path, status.Text);
			Assert.True(File.Exists(path));
			File.Delete(path);
			Answering(() => Field<ToolStripButton>(viewer, "toolStripButtonEmailSnapShot").PerformClick(), box => box.Close());
			Assert.Equal("E-mail snapshot: ", status.Text);
		}

		/// <summary>
		/// GetResult is above zero while the recorder runs and -1 once it is stopped, and after
		/// that failure GetCameras is empty.
		/// </summary>
		[Fact]
		public void UnitInfoListsEachCameraOfTheRecorder()
		{
			UnitInfo info = new UnitInfo();
			Assert.True(info.GetResult(_address, _recorder.Port) > 0);

			Assert.Equal(new[] { "1 Lobby SonySncRZ50", "2 Door SonySncDF40" }, info.GetCameras().Select(c => c.CameraId + " " + c.CameraName + " " + c.CameraType).ToArray());

			_recorder.Stop();
			Assert.Equal(-1, info.GetResult(_address, _recorder.Port));
			Assert.Empty(info.GetCameras());
		}
	}
}
