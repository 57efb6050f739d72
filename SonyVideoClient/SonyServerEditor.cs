/*
 * Provides the editor control that checks whether a configured video server answers with its
 * stored credentials and then lists its cameras. IsUnitPresent reads the bound server object,
 * caches its address and port, and runs a digest-authenticated GET through WebClientSupport.
 * GetAllCameras reuses those cached values to fetch camera records through the UnitInfo field and
 * turns each one into a SharedVideoCamera. IsUnitPresent must run first, or GetAllCameras returns
 * an empty list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SoftwareHouse.CrossFire.Common.VideoObjectDefinitions;
using SoftwareHouse.CrossFire.Client.VideoClientComponents;

namespace SonyVideoClient
{
    public class SonyServerEditor :  VideoServerEditControl
    {
        /// <summary>
        /// One instance is kept for the editor's lifetime; GetCameras is read right after GetResult
        /// runs with the cached address and port.
        /// </summary>
        private UnitInfo            _info = new UnitInfo();
        private IVideoServer        _server;
        private string              _serverIP;
        private int                 _remoteport;
        private IContainer          components = null;

        public SonyServerEditor()
        {
            InitializeComponent();
            // Set after InitializeComponent so the inherited controls already exist when the label
            // text is assigned.
            protocolLabel.Text = SonyVideoClient.Properties.Resource.Sony;
        }

        /// <summary>
        /// DataObject must be an IVideoServer; the cast yields null otherwise and the next line
        /// throws.
        /// </summary>
        protected override bool IsUnitPresent()
        {
            // The presence check blocks the UI thread for up to two HTTP requests, and the first
            // one may wait up to 8 seconds before timing out.
            Cursor.Current = Cursors.WaitCursor;

            _server     = DataObject as IVideoServer;
            _serverIP   = _server.IPAddress;
            // These fields are cached so GetAllCameras queries the same address and port that
            // passed the presence check.
            _remoteport = _server.RemotePort;
            
            WebClientSupport web = new WebClientSupport();
            web.ServerAddress = _serverIP;
            web.ServerPort    = _remoteport.ToString();
            // If UserID or DecodedPassword is null or empty, Request shows a message box and
            // returns false without contacting the server.
            web.Username      = _server.UserID;
            web.Password      = _server.DecodedPassword;

            // Success means the authorized request to this path got a non-error reply; a wrong
            // password shows up as false, not as an exception.
            return web.Request("/iobox/status", _server.IPAddress, _server.RemotePort);
        }

        protected override IList<SharedVideoCamera> GetAllCameras()
        {
            IList<SharedVideoCamera> cameraList = new List<SharedVideoCamera>();
            // _server is set only by IsUnitPresent, so cameras are listed only after a presence
            // check has run.
            if (_server != null)
            {
                _info.GetResult(_serverIP, _remoteport);
                List<CameraInfo> info = _info.GetCameras();

                for (int i = 0; i < info.Count; i++)
                {
                    SharedVideoCamera camera = new SharedVideoCamera();
                    camera.Name = info[i].CameraName;
                    // The camera number comes straight from the CameraId parsed for that camera,
                    // so duplicates from the server pass through unchanged.
                    camera.Number = info[i].CameraId;

                    // Models whose type begins "SonySncR" are treated as pan-tilt-zoom; every
                    // other type, including unknown ones, becomes a fixed camera. A null
                    // CameraType throws here.
                    if (info[i].CameraType.StartsWith("SonySncR"))
                        camera.VideoCameraType = VideoCameraType.SonyPTZF;
                    else
                        camera.VideoCameraType = VideoCameraType.SonyCamera;

                    cameraList.Add(camera);
                }
            }

            return cameraList;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inherited containers suspend layout before resources are applied and resume in the same
        /// order afterward, so the layout is calculated once.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SonyServerEditor));
            ((ISupportInitialize)(videoServerErrorProvider)).BeginInit();
            generalTabPage.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox4.SuspendLayout();
            ((ISupportInitialize)(videoServerBindingSource)).BeginInit();
            ((ISupportInitialize)(pollPeriodNumUpDn)).BeginInit();
            ((ISupportInitialize)(commFailDelayNumUpDn)).BeginInit();
            ((ISupportInitialize)(remotePortNUpdn)).BeginInit();
            ((ISupportInitialize)(livePortNUpdn)).BeginInit();
            ((ISupportInitialize)(alarmPortNUpdn)).BeginInit();
            groupBox1.SuspendLayout();
            ((ISupportInitialize)(ssNumericUpDown)).BeginInit();
            ((ISupportInitialize)(mmNumericUpDown)).BeginInit();
            ((ISupportInitialize)(hhNumericUpDown)).BeginInit();
            videoServerTabControl.SuspendLayout();
            SuspendLayout();
            // 
            // alarmPortLbl
            // 
            videoServerHelpProvider.SetShowHelp(alarmPortLbl, ((bool)(resources.GetObject("alarmPortLbl.ShowHelp"))));
            // 
            // remotePortLbl
            // 
            videoServerHelpProvider.SetShowHelp(remotePortLbl, ((bool)(resources.GetObject("remotePortLbl.ShowHelp"))));
            // 
            // livePortLbl
            // 
            videoServerHelpProvider.SetShowHelp(livePortLbl, ((bool)(resources.GetObject("livePortLbl.ShowHelp"))));
            // 
            // ipAddressLbl
            // 
            videoServerHelpProvider.SetShowHelp(ipAddressLbl, ((bool)(resources.GetObject("ipAddressLbl.ShowHelp"))));
            // 
            // leftToolStripPanel
            // 
            videoServerHelpProvider.SetShowHelp(leftToolStripPanel, ((bool)(resources.GetObject("leftToolStripPanel.ShowHelp"))));
            // 
            // rightToolStripPanel
            // 
            videoServerHelpProvider.SetShowHelp(rightToolStripPanel, ((bool)(resources.GetObject("rightToolStripPanel.ShowHelp"))));
            // 
            // bottomToolStripPanel
            // 
            videoServerHelpProvider.SetShowHelp(bottomToolStripPanel, ((bool)(resources.GetObject("bottomToolStripPanel.ShowHelp"))));
            // 
            // adjustFrameRateChkBox
            // 
            resources.ApplyResources(adjustFrameRateChkBox, "adjustFrameRateChkBox");
            // 
            // livePortNUpdn
            // 
            resources.ApplyResources(livePortNUpdn, "livePortNUpdn");
            // 
            // alarmPortNUpdn
            // 
            resources.ApplyResources(alarmPortNUpdn, "alarmPortNUpdn");
            // 
            // ssNumericUpDown
            // 
            resources.ApplyResources(ssNumericUpDown, "ssNumericUpDown");
            // 
            // mmNumericUpDown
            // 
            resources.ApplyResources(mmNumericUpDown, "mmNumericUpDown");
            // 
            // hhNumericUpDown
            // 
            resources.ApplyResources(hhNumericUpDown, "hhNumericUpDown");
            // 
            // timeSyncCheckBox
            // 
            resources.ApplyResources(timeSyncCheckBox, "timeSyncCheckBox");
            // 
            // recordRateComboBox
            // 
            resources.ApplyResources(recordRateComboBox, "recordRateComboBox");
            // 
            // timeZoneSelectionControl
            // 
            timeZoneSelectionControl.ValidPropertyList = new string[] {
                "ObjectID",
                "Name",
                "Description",
                "GUID",
                "Protected",
                "PartitionID",
                "LastModifiedTime",
                "LastModifiedByID",
                "Template",
                "Enabled",
                "FolderID",
                "IPAddress",
                "LivePort",
                "RemotePort",
                "AlarmPort",
                "TimeZoneID",
                "VideoProtocol",
                "Domain",
                "UserID",
                "Password",
                "IPVirtualMode",
                "CommFailEventID",
                "PollPeriod",
                "CommFailDelay",
                "AdjustFrameRate",
                "IsAdjustFrameRate",
                "CodecType",
                "Online",
                "TimeSync",
                "TimeSyncAt",
                "AlarmRecordRate",
                "AlarmType",
                "Commloss",
                "CommRestore",
                "VideoServerAlarm",
                "PartitionKey",
                "MonitorState",
                "CommFailEventKey",
                "TimeZoneKey",
                "VideoProtocolEnum",
                "DecodedPassword",
                "ParentObjectID",
                "ParentObjectType",
                "ObjectKey",
                "PermissionKeys",
                "Property",
                "State",
                "Container",
                "MarkForDeletion",
                "ContextId",
                "ApplicationServer",
                "Aggregate",
                "ClassType",
                "Tag",
                "ChangedProperties",
                "ChangedPropertyDictionary",
                "DeletedProperties",
                "DeletedPropertyDictionary",
                "NotificationKey",
                "NotificationObject",
                "OptimizedObject",
                "RoutingInfo"};
            // 
            // SonyServerEditor
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "SonyServerEditor";
            videoServerHelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            ((ISupportInitialize)(videoServerErrorProvider)).EndInit();
            generalTabPage.ResumeLayout(false);
            generalTabPage.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            ((ISupportInitialize)(videoServerBindingSource)).EndInit();
            ((ISupportInitialize)(pollPeriodNumUpDn)).EndInit();
            ((ISupportInitialize)(commFailDelayNumUpDn)).EndInit();
            ((ISupportInitialize)(remotePortNUpdn)).EndInit();
            ((ISupportInitialize)(livePortNUpdn)).EndInit();
            ((ISupportInitialize)(alarmPortNUpdn)).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((ISupportInitialize)(ssNumericUpDown)).EndInit();
            ((ISupportInitialize)(mmNumericUpDown)).EndInit();
            ((ISupportInitialize)(hhNumericUpDown)).EndInit();
            videoServerTabControl.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
