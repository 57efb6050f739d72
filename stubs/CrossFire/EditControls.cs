// Stand-in for the host security system's framework (not the host itself): the edit controls that
// a driver's server and camera editors derive from. They create every control that the derived
// designer code touches, bind the object's settings, show its class description and tool tips, and
// give the server editor a "Find cameras" button.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SoftwareHouse.CrossFire.Client.ClientComponentsFramework.ControlLibrary;
using SoftwareHouse.CrossFire.Common.Core;
using SoftwareHouse.CrossFire.Common.Shared.Utilities;
using SoftwareHouse.CrossFire.Common.VideoObjectDefinitions;
using SoftwareHouse.CrossFire.Common.VideoObjects;

namespace SoftwareHouse.CrossFire.Client.VideoClientComponents
{
	internal static class EditSupport
	{
		internal static Label AddLabel(Control parent, string text, int x, int y)
		{
			Label label = new Label { Text = text, Location = new Point(x, y + 3), AutoSize = true };
			parent.Controls.Add(label);
			return label;
		}

		internal static T Add<T>(Control parent, T control, int x, int y, int width) where T : Control
		{
			control.Location = new Point(x, y);
			control.Width = width;
			parent.Controls.Add(control);
			return control;
		}

		/// <summary>
		/// Binds a control to a setting of the object, with the setting's range and tool tip.
		/// </summary>
		internal static void Bind(ToolTip toolTip, Control control, string controlProperty, object dataObject, string dataProperty)
		{
			PropertyInfo property = dataObject.GetType().GetProperty(dataProperty);
			ControlIntegerRangeValidationAttribute range = (ControlIntegerRangeValidationAttribute)Attribute.GetCustomAttribute(property, typeof(ControlIntegerRangeValidationAttribute), true);
			NumericUpDown box = control as NumericUpDown;
			if (box != null && range != null)
			{
				box.Minimum = range.Minimum;
				box.Maximum = range.Maximum;
			}
			control.DataBindings.Clear();
			control.DataBindings.Add(controlProperty, dataObject, dataProperty, true, DataSourceUpdateMode.OnPropertyChanged);
			ToolTipTextAttribute tip = (ToolTipTextAttribute)Attribute.GetCustomAttribute(property, typeof(ToolTipTextAttribute), true);
			if (tip != null)
			{
				toolTip.SetToolTip(control, tip.Text);
			}
		}

		internal static string Description(object dataObject)
		{
			ClassDescriptionAttribute description = (ClassDescriptionAttribute)Attribute.GetCustomAttribute(dataObject.GetType(), typeof(ClassDescriptionAttribute));
			return description == null ? "" : description.Description;
		}
	}

	public abstract class VideoServerEditControl : UserControl
	{
		private object _dataObject;
		private readonly ToolTip _toolTip = new ToolTip();
		private readonly Label _descriptionLabel = new Label { Location = new Point(8, 6), Size = new Size(460, 18) };
		private readonly TextBox _userTextBox = new TextBox();
		private readonly TextBox _passwordTextBox = new TextBox { UseSystemPasswordChar = true };
		private readonly TextBox _ipAddressTextBox = new TextBox();
		private readonly Button _findCamerasButton = new Button { Text = "Find cameras" };
		private readonly Label _findResultLabel = new Label { AutoSize = true };
		private readonly ListView _camerasListView = new ListView { View = View.Details, FullRowSelect = true };

		protected ErrorProvider videoServerErrorProvider = new ErrorProvider();
		protected HelpProvider videoServerHelpProvider = new HelpProvider();
		protected BindingSource videoServerBindingSource = new BindingSource();
		protected TabControl videoServerTabControl = new TabControl { Dock = DockStyle.Fill };
		protected TabPage generalTabPage = new TabPage("General");
		protected GroupBox groupBox1 = new GroupBox { Text = "Time", Location = new Point(8, 248), Size = new Size(460, 56) };
		protected GroupBox groupBox2 = new GroupBox { Text = "Connection", Location = new Point(8, 28), Size = new Size(460, 132) };
		protected GroupBox groupBox4 = new GroupBox { Text = "Polling", Location = new Point(8, 164), Size = new Size(460, 80) };
		protected Label ipAddressLbl;
		protected Label remotePortLbl;
		protected Label livePortLbl;
		protected Label alarmPortLbl;
		protected Label protocolLabel = new Label { Location = new Point(90, 107), AutoSize = true };
		protected NumericUpDown remotePortNUpdn = new NumericUpDown();
		protected NumericUpDown livePortNUpdn = new NumericUpDown();
		protected NumericUpDown alarmPortNUpdn = new NumericUpDown();
		protected NumericUpDown pollPeriodNumUpDn = new NumericUpDown();
		protected NumericUpDown commFailDelayNumUpDn = new NumericUpDown();
		protected NumericUpDown hhNumericUpDown = new NumericUpDown { Maximum = 23 };
		protected NumericUpDown mmNumericUpDown = new NumericUpDown { Maximum = 59 };
		protected NumericUpDown ssNumericUpDown = new NumericUpDown { Maximum = 59 };
		protected CheckBox adjustFrameRateChkBox = new CheckBox { Text = "Adjust frame rate", AutoSize = true };
		protected CheckBox timeSyncCheckBox = new CheckBox { Text = "Time sync at", AutoSize = true };
		protected ComboBox recordRateComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		protected SelectionControl timeZoneSelectionControl = new SelectionControl();
		protected ToolStripPanel leftToolStripPanel = new ToolStripPanel { Dock = DockStyle.Left };
		protected ToolStripPanel rightToolStripPanel = new ToolStripPanel { Dock = DockStyle.Right };
		protected ToolStripPanel bottomToolStripPanel = new ToolStripPanel { Dock = DockStyle.Bottom };

		protected VideoServerEditControl()
		{
			Size = new Size(480, 470);
			ipAddressLbl = EditSupport.AddLabel(groupBox2, "IP address", 8, 20);
			EditSupport.Add(groupBox2, _ipAddressTextBox, 90, 20, 130);
			remotePortLbl = EditSupport.AddLabel(groupBox2, "Remote port", 240, 20);
			EditSupport.Add(groupBox2, remotePortNUpdn, 330, 20, 80);
			EditSupport.AddLabel(groupBox2, "User", 8, 48);
			EditSupport.Add(groupBox2, _userTextBox, 90, 48, 130);
			livePortLbl = EditSupport.AddLabel(groupBox2, "Live port", 240, 48);
			EditSupport.Add(groupBox2, livePortNUpdn, 330, 48, 80);
			EditSupport.AddLabel(groupBox2, "Password", 8, 76);
			EditSupport.Add(groupBox2, _passwordTextBox, 90, 76, 130);
			alarmPortLbl = EditSupport.AddLabel(groupBox2, "Alarm port", 240, 76);
			EditSupport.Add(groupBox2, alarmPortNUpdn, 330, 76, 80);
			EditSupport.AddLabel(groupBox2, "Protocol", 8, 104);
			groupBox2.Controls.Add(protocolLabel);
			EditSupport.AddLabel(groupBox4, "Poll period", 8, 20);
			EditSupport.Add(groupBox4, pollPeriodNumUpDn, 90, 20, 80);
			EditSupport.AddLabel(groupBox4, "Comm fail delay", 240, 20);
			EditSupport.Add(groupBox4, commFailDelayNumUpDn, 330, 20, 80);
			EditSupport.Add(groupBox4, adjustFrameRateChkBox, 8, 48, 130);
			EditSupport.AddLabel(groupBox4, "Record rate", 240, 48);
			EditSupport.Add(groupBox4, recordRateComboBox, 330, 48, 80);
			EditSupport.Add(groupBox1, timeSyncCheckBox, 8, 22, 100);
			EditSupport.Add(groupBox1, hhNumericUpDown, 110, 22, 40);
			EditSupport.Add(groupBox1, mmNumericUpDown, 155, 22, 40);
			EditSupport.Add(groupBox1, ssNumericUpDown, 200, 22, 40);
			EditSupport.Add(groupBox1, timeZoneSelectionControl, 250, 22, 200);
			EditSupport.Add(generalTabPage, _findCamerasButton, 8, 310, 110);
			EditSupport.Add(generalTabPage, _findResultLabel, 126, 315, 300);
			EditSupport.Add(generalTabPage, _camerasListView, 8, 340, 460).Height = 96;
			_camerasListView.Columns.Add("Name", 200);
			_camerasListView.Columns.Add("Number", 80);
			_camerasListView.Columns.Add("Type", 150);
			_findCamerasButton.Click += new EventHandler(FindCameras);
			generalTabPage.Controls.Add(_descriptionLabel);
			generalTabPage.Controls.Add(groupBox2);
			generalTabPage.Controls.Add(groupBox4);
			generalTabPage.Controls.Add(groupBox1);
			videoServerTabControl.TabPages.Add(generalTabPage);
			Controls.Add(videoServerTabControl);
			Controls.Add(leftToolStripPanel);
			Controls.Add(rightToolStripPanel);
			Controls.Add(bottomToolStripPanel);
		}

		/// <summary>
		/// The server being edited.
		/// </summary>
		public object DataObject
		{
			get { return _dataObject; }
			set
			{
				_dataObject = value;
				_descriptionLabel.Text = EditSupport.Description(value);
				EditSupport.Bind(_toolTip, _ipAddressTextBox, "Text", value, "IPAddress");
				EditSupport.Bind(_toolTip, _userTextBox, "Text", value, "UserID");
				EditSupport.Bind(_toolTip, _passwordTextBox, "Text", value, "Password");
				EditSupport.Bind(_toolTip, remotePortNUpdn, "Value", value, "RemotePort");
				EditSupport.Bind(_toolTip, livePortNUpdn, "Value", value, "LivePort");
				EditSupport.Bind(_toolTip, alarmPortNUpdn, "Value", value, "AlarmPort");
				EditSupport.Bind(_toolTip, pollPeriodNumUpDn, "Value", value, "PollPeriod");
				EditSupport.Bind(_toolTip, commFailDelayNumUpDn, "Value", value, "CommFailDelay");
			}
		}

		protected abstract bool IsUnitPresent();

		protected abstract IList<SharedVideoCamera> GetAllCameras();

		private void FindCameras(object sender, EventArgs e)
		{
			_camerasListView.Items.Clear();
			if (!IsUnitPresent())
			{
				_findResultLabel.Text = "No unit found.";
				return;
			}
			IList<SharedVideoCamera> cameras = GetAllCameras();
			foreach (SharedVideoCamera camera in cameras)
			{
				_camerasListView.Items.Add(new ListViewItem(new string[] { camera.Name, camera.Number.ToString(), camera.VideoCameraType.ToString() }));
			}
			_findResultLabel.Text = string.Format("{0} cameras found.", cameras.Count);
		}
	}

	public abstract class VideoCameraEditControl : UserControl
	{
		private object _dataObject;
		private readonly ToolTip _toolTip = new ToolTip();
		private readonly Label _descriptionLabel = new Label { Location = new Point(8, 6), Size = new Size(460, 18) };

		protected ErrorProvider videoCameraErrorProvider = new ErrorProvider();
		protected HelpProvider videoCameraHelpProvider = new HelpProvider();
		protected TabControl videoCameraTabControl = new TabControl { Dock = DockStyle.Fill };
		protected TabPage generalTabPage = new TabPage("General");
		protected Label numberLbl;
		protected Label cameraTypeLbl;
		protected NumericUpDown numberNUpDn = new NumericUpDown { Minimum = 1 };
		protected ComboBox cameraTypeCboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

		protected VideoCameraEditControl()
		{
			Size = new Size(480, 360);
			numberLbl = EditSupport.AddLabel(generalTabPage, "Number", 8, 28);
			EditSupport.Add(generalTabPage, numberNUpDn, 90, 28, 70);
			cameraTypeLbl = EditSupport.AddLabel(generalTabPage, "Camera type", 180, 28);
			EditSupport.Add(generalTabPage, cameraTypeCboBox, 270, 28, 150);
			cameraTypeCboBox.Items.AddRange(Enum.GetNames(typeof(VideoCameraType)));
			generalTabPage.Controls.Add(_descriptionLabel);
			videoCameraTabControl.TabPages.Add(generalTabPage);
			Controls.Add(videoCameraTabControl);
		}

		/// <summary>
		/// The camera being edited; its number is bounded by the camera limit.
		/// </summary>
		public object DataObject
		{
			get { return _dataObject; }
			set
			{
				_dataObject = value;
				_descriptionLabel.Text = EditSupport.Description(value);
				numberNUpDn.Maximum = ((VideoCamera)value).CameraLimit;
				EditSupport.Bind(_toolTip, numberNUpDn, "Value", value, "Number");
				_toolTip.SetToolTip(numberNUpDn, string.Format("Camera number, 1 to {0}", numberNUpDn.Maximum));
			}
		}
	}
}
