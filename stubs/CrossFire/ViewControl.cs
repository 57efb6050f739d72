// Stand-in for the host security system's framework (not the host itself): the camera view control
// that a driver's camera viewer derives from. It creates every control that the derived designer
// code touches and reaches every hook from a control a user can click: PTZ buttons (held down),
// presets, live/recorded toggle, a start/end range with a retrieve button, play, pause, stop, rate,
// snapshot and e-mail snapshot. The viewer opens live.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SoftwareHouse.CrossFire.Common.VideoObjectDefinitions;

namespace SoftwareHouse.CrossFire.Client.VideoClientComponents
{
	public abstract class VideoCameraViewControl : UserControl
	{
		private readonly ToolStripButton _panLeftButton = new ToolStripButton("<");
		private readonly ToolStripButton _panRightButton = new ToolStripButton(">");
		private readonly ToolStripButton _tiltUpButton = new ToolStripButton("^");
		private readonly ToolStripButton _tiltDownButton = new ToolStripButton("v");
		private readonly ToolStripButton _zoomInButton = new ToolStripButton("+");
		private readonly ToolStripButton _zoomOutButton = new ToolStripButton("-");
		private readonly ToolStripDropDownButton _presetsDropDownBtn = new ToolStripDropDownButton("Presets");
		private readonly ToolStripStatusLabel _statusLabel = new ToolStripStatusLabel();
		private readonly DateTimePicker _startPicker = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss", Location = new Point(0, 0), Width = 150 };
		private readonly DateTimePicker _endPicker = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss", Location = new Point(156, 0), Width = 150 };
		private readonly Button _retrieveButton = new Button { Text = "Retrieve", Location = new Point(312, 0), Width = 70 };
		private Form _form;

		protected string videoControlName;
		protected ToolStrip videoCameraToolStrip = new ToolStrip { Dock = DockStyle.Top, Font = Control.DefaultFont };
		protected ToolStripButton toolStripButtonRetrieveVideo = new ToolStripButton("Recorded") { CheckOnClick = true };
		protected ToolStripButton toolStripButtonRefresh = new ToolStripButton("Refresh");
		protected ToolStripButton toolStripButtonShowText = new ToolStripButton("Text");
		protected ToolStripButton toolStripButtonSnapshot = new ToolStripButton("Snapshot");
		protected ToolStripButton toolStripButtonEmailSnapShot = new ToolStripButton("E-mail");
		protected ToolStripDropDownButton patternDropDownBtn = new ToolStripDropDownButton("Patterns");
		protected StatusStrip statusStrip = new StatusStrip();
		protected Panel recordedPanel = new Panel { Dock = DockStyle.Bottom, Height = 150, Visible = false };
		protected GroupBox recordedVideoGroupBox = new GroupBox { Text = "Recorded video", Dock = DockStyle.Fill };
		protected Panel timeRange = new Panel { Location = new Point(8, 18), Size = new Size(384, 26) };
		protected TrackBar recordedVideoTrack = new TrackBar { Location = new Point(8, 48), Width = 384, TickStyle = TickStyle.None };
		protected Button playBtn = new Button { Text = "Play", Location = new Point(8, 84), Width = 50 };
		protected Button pauseBtn = new Button { Text = "Pause", Location = new Point(62, 84), Width = 50 };
		protected Button stopBtn = new Button { Text = "Stop", Location = new Point(116, 84), Width = 50 };
		protected Label rate = new Label { Text = "Rate", Location = new Point(230, 88), AutoSize = true };
		protected ComboBox rateDropDown = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(270, 84), Width = 70 };
		protected Label recordedVideoCurrentTime = new Label { Text = "00:00:00:000", Location = new Point(8, 118), AutoSize = true };
		protected Label recordedVideoTotalTime = new Label { Text = "0", Location = new Point(230, 118), AutoSize = true };

		protected VideoCameraViewControl()
		{
			Size = new Size(520, 480);
			videoCameraToolStrip.Items.AddRange(new ToolStripItem[] { _panLeftButton, _panRightButton, _tiltUpButton, _tiltDownButton, _zoomInButton, _zoomOutButton, _presetsDropDownBtn, patternDropDownBtn, toolStripButtonRetrieveVideo, toolStripButtonRefresh, toolStripButtonShowText, toolStripButtonSnapshot, toolStripButtonEmailSnapShot });
			Hold(_panLeftButton, StartPanLeft, StopPan);
			Hold(_panRightButton, StartPanRight, StopPan);
			Hold(_tiltUpButton, StartTiltUp, StopTilt);
			Hold(_tiltDownButton, StartTiltDown, StopTilt);
			Hold(_zoomInButton, StartZoomIn, StopZoom);
			Hold(_zoomOutButton, StartZoomOut, StopZoom);
			toolStripButtonRetrieveVideo.CheckedChanged += new EventHandler(toolStripButtonRetrieveVideo_CheckedChanged);
			toolStripButtonRefresh.Click += (sender, e) => OnLive();
			toolStripButtonSnapshot.Click += (sender, e) => OnSnapshot();
			toolStripButtonEmailSnapShot.Click += (sender, e) =>
			{
				_statusLabel.Text = "E-mail snapshot: " + OnEmailSnapShot();
				statusStrip.Visible = true;
			};
			statusStrip.Items.Add(_statusLabel);

			DateTime now = DateTime.Now;
			_endPicker.Value = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
			_startPicker.Value = _endPicker.Value.AddMinutes(-10);
			timeRange.Controls.AddRange(new Control[] { _startPicker, _endPicker, _retrieveButton });
			_retrieveButton.Click += (sender, e) => OnRetrieveVideo(_startPicker.Value, _endPicker.Value);
			rateDropDown.Items.AddRange(new object[] { "0.5x", "1x", "2x", "3x", "4x" });
			rateDropDown.SelectedIndexChanged += (sender, e) => OnRateChanged(rateDropDown.SelectedIndex == 0 ? 0.5 : rateDropDown.SelectedIndex);
			playBtn.Click += (sender, e) => OnPlay();
			pauseBtn.Click += (sender, e) => OnPause();
			stopBtn.Click += (sender, e) => OnStop();
			recordedVideoGroupBox.Controls.AddRange(new Control[] { timeRange, recordedVideoTrack, playBtn, pauseBtn, stopBtn, rate, rateDropDown, recordedVideoCurrentTime, recordedVideoTotalTime });
			recordedPanel.Controls.Add(recordedVideoGroupBox);
			Controls.AddRange(new Control[] { recordedPanel, statusStrip, videoCameraToolStrip });
		}

		/// <summary>
		/// The camera being viewed.
		/// </summary>
		public object DataObject { get; set; }

		/// <summary>
		/// Opens live, and follows the window's activation.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			foreach (SharedPreset preset in LoadPresets())
			{
				SharedPreset item = preset;
				_presetsDropDownBtn.DropDownItems.Add(new ToolStripMenuItem(preset.Name, null, (sender, args) => GotoPreset(item)));
			}
			_form = FindForm();
			if (_form != null)
			{
				_form.Activated += (sender, args) => OnControlActivatedChanged(true);
				_form.Deactivate += (sender, args) => OnControlActivatedChanged(false);
			}
			OnLive();
		}

		/// <summary>
		/// Shows the recorded panel and view while the button is checked, else the live view.
		/// </summary>
		protected void toolStripButtonRetrieveVideo_CheckedChanged(object sender, EventArgs e)
		{
			recordedPanel.Visible = toolStripButtonRetrieveVideo.Checked;
			if (toolStripButtonRetrieveVideo.Checked)
			{
				OnRecorded();
			}
			else
			{
				OnLive();
			}
		}

		private static void Hold(ToolStripButton button, Action start, Action stop)
		{
			button.MouseDown += (sender, e) => start();
			button.MouseUp += (sender, e) => stop();
		}

		public abstract void OnLive();
		protected abstract void OnRecorded();
		protected abstract void OnRetrieveVideo(DateTime startDateTime, DateTime endDateTime);
		public abstract void OnControlActivatedChanged(bool activated);
		protected abstract void OnSnapshot();
		protected abstract string OnEmailSnapShot();
		protected abstract void OnRateChanged(double rate);
		protected abstract void OnPlay();
		protected abstract void OnStop();
		protected abstract void OnPause();
		protected abstract IList<SharedPreset> LoadPresets();
		public abstract void GotoPreset(SharedPreset preset);

		// The PTZ hooks show which movement runs by checking its button.
		protected virtual void StartPanLeft() { _panLeftButton.Checked = true; }
		protected virtual void StartPanRight() { _panRightButton.Checked = true; }
		protected virtual void StopPan() { _panLeftButton.Checked = _panRightButton.Checked = false; }
		protected virtual void StartTiltUp() { _tiltUpButton.Checked = true; }
		protected virtual void StartTiltDown() { _tiltDownButton.Checked = true; }
		protected virtual void StopTilt() { _tiltUpButton.Checked = _tiltDownButton.Checked = false; }
		protected virtual void StartZoomIn() { _zoomInButton.Checked = true; }
		protected virtual void StartZoomOut() { _zoomOutButton.Checked = true; }
		protected virtual void StopZoom() { _zoomInButton.Checked = _zoomOutButton.Checked = false; }
	}
}
