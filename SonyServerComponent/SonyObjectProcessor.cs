using System;
using System.Collections.Generic;
using System.Net;
using System.Globalization;
using System.Threading;
using System.Xml;
using System.Diagnostics;
using static SonyServerComponent.SonyServerComponent;
using SoftwareHouse.CrossFire.Common.VideoObjects;
using SoftwareHouse.CrossFire.Common.DataServiceLayer;
using SoftwareHouse.CrossFire.Server.VideoServerComponent;
using SonyObjects;
using SoftwareHouse.CrossFire.Common.ClientInterfaceLayer;
using SoftwareHouse.CrossFire.Common.Objects;
using SoftwareHouse.CrossFire.Common.Core;
using SoftwareHouse.CrossFire.Common.Shared;
using SoftwareHouse.CrossFire.Common.VideoObjectDefinitions;

namespace SonyServerComponent
{
    /// <summary>
    /// Main Manager class for the Sony Video Driver.
    /// </summary>
    public class SonyObjectProcessor : VideoObjectProcessor
    {
        #region Variables

        private NSRAlarms _NSRAlarms = new NSRAlarms();
        private List<AlarmData> _alarms;
        private DataServiceCollection _NSRs;
        private List<HttpWebRequest> _NVRWebRequest = new List<HttpWebRequest>();
        private WebSupport _webRequest = new WebSupport();
        private SonyCamera _camera;
        private SonyServer _nsr;
        private bool _stopAlerts;
        private Mutex _alert = new Mutex();        
        private IDictionary<int, WebSupport> _serverControls = new Dictionary<int, WebSupport>();
        private IDictionary<int, SonyCamera> _cameraStatus = new Dictionary<int, SonyCamera>();

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Constructor for the SonyObjectProcessor class
        /// </summary>
        public SonyObjectProcessor()
            : base(typeof(SonyServer), typeof(SonyCamera))
        {
        }

        #endregion Constructor

        #region Protected Overridden Methods

        /// <summary>
        /// This is the overridden method called by the base class to poll the Sony Server at the configured Poll Period.
        /// </summary>
        /// <param name="server">Server Instance</param>
        protected override bool DoServerPoll(VideoServer server)
        {
            WebSupport webRequest = null;

            // One WebSupport is kept per server ObjectID and reused on later polls until one fails.
            // Only the poll that creates it holds the connection open. Later polls turn that off.
            if (_serverControls.ContainsKey(server.ObjectID))
            {
                webRequest = _serverControls[server.ObjectID];
                webRequest.KeepConnectionOpen = false;
            }
            else
            {
                webRequest = new WebSupport();
                webRequest.ServerAddress = server.IPAddress;
                webRequest.ServerPort = server.RemotePort.ToString();
                webRequest.PollPeriod = server.PollPeriod;
                webRequest.Username = server.UserID;
                webRequest.Password = server.DecodedPassword;
                webRequest.Name = server.Name;
                webRequest.KeepConnectionOpen = true;
                webRequest.HTTPData = new HTTPData(HTTPData);

                // Shutdown clears this cache, so the next poll after a restart builds a fresh
                // WebSupport from the current server settings.
                _serverControls.Add(server.ObjectID, webRequest);
            }

            bool polled = webRequest.Request("/iobox/status", server.IPAddress, server.RemotePort);

            // After a failed poll no alarm stream is known to be open, so the next poll starts
            // afresh and opens one.
            if (!polled)
            {
                webRequest.HTTPData = null;
                _serverControls.Remove(server.ObjectID);
            }

            return polled;
        }       

        /// <summary>
        /// This is the overidden method which is called when the driver is started.
        /// </summary>
        public override void Start()
        {
            _stopAlerts = false;
            base.Start();
            System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Sony driver started successfully"));
        }

        /// <summary>
        /// This is the overidden method which is called when the driver is stopped.
        /// </summary>
        public override void Shutdown()
        {
            _stopAlerts = true;
            if (_alarms != null)
            {
                _alarms.Clear();
            }

            if (_NVRWebRequest != null)
            {
                _NVRWebRequest.Clear();
            }

            if (_serverControls != null)
            {
                // The alarm streams already open pass no more data on.
                foreach (WebSupport webSupport in _serverControls.Values)
                {
                    webSupport.HTTPData = null;
                }
                _serverControls.Clear();
            }

            if (_cameraStatus != null)
            {
                _cameraStatus.Clear();
            }

            base.Shutdown();
            System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Sony driver stopped"));
        }

        /// <summary>
        /// This is the overridden method called by the base class to call a preset for a camera on a Sony Server fitted with a matrix card.
        /// </summary>
        /// <param name="server">Sony Server Instance</param>
        /// <param name="camera">Camera Instance</param>
        protected override void DoCameraPreset(VideoServer server, VideoCamera camera)
        {
            ServerSupport.InitializeServer();
            ServerSupport.Connect(server.IPAddress, server.RemotePort, server.UserID, server.DecodedPassword);
            // The camera's preset number is passed one lower, so preset 3 is sent as 2.
            ServerSupport.CallPreset(server.IPAddress, camera.Number, camera.CurrentPreset - 1);

            System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Preset called on {0} server, camera {1} with preset number of {2}", server.IPAddress, camera.Number, camera.CurrentPreset));
        }

        /// <summary>
        /// This method is called when the driver loads a configuration. It loads server object, and sends a request for the port number
        /// </summary>
        private void LoadObjects()
        {
            _NSRs = ClientServerConnection.Instance.FindCollection(typeof(SonyServer)) as DataServiceCollection;
            foreach (SonyServer sonyServer in _NSRs)
            {
                _nsr = sonyServer;
                WebSupport webRequest = new WebSupport();
                webRequest.ServerAddress = _nsr.IPAddress;
                webRequest.ServerPort = _nsr.RemotePort.ToString();
                webRequest.Username = _nsr.UserID;
                webRequest.Password = _nsr.DecodedPassword;
                webRequest.Name = _nsr.Name;
                webRequest.KeepConnectionOpen = true;
                webRequest.HTTPData = new HTTPData(HTTPData);
                webRequest.Request("/iobox/status", _nsr.IPAddress, _nsr.RemotePort);
            }
        }

        /// <summary>
        /// This method is used when the driver is going to disable all the cameras.
        /// </summary>
        /// <param name="server">Server Instance</param>
        protected override void ResetCameraProperties(VideoServer server)
        {
            base.ResetCameraProperties(server);

            //find camera
            string whereClause = "ServerID = ?";
            object[] whereArgs = new object[] { server.ObjectID };

            IDataServiceCollection cameras = ClientServerConnection.Instance.FindCollection(typeof(VideoCamera), whereClause, whereArgs) as IDataServiceCollection;
            
            if (cameras == null || cameras.Count == 0)
            {
                return;
            }

            foreach (VideoCamera camera in cameras)
            {
                // _cameraStatus holds only the cameras whose last video-loss alarm was active.
                // Those cameras are persisted with Videoloss set, and the rest are persisted
                // unchanged.
                if (_cameraStatus.ContainsKey(camera.ObjectID))
                {
                    camera.Videoloss = true;
                }

                ServerResult result = ClientServerConnection.Instance.PersistObject(camera);

                // A persist fault is only traced. The loop continues with the remaining cameras.
                if (result.Fault != null)
                {
                    System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceError, string.Format(CultureInfo.InvariantCulture, "ErrorMessage : {0}", result.Fault.Message));
                }
            }
        }

        /// <summary>
        /// This method which used to parse the NSR's alarm data as per the format specified by Sony.
        /// </summary>
        private List<AlarmData> ParseAlarm(string package)
        {
            //This is used to split the package of alarms sent by the NSR. Each package consists of 100 alarms
            // Each line of the package is one XML alarm. A "\r\n" pair yields an empty piece
            // between the two characters, and those are skipped below.
            string[] lines = package.Split(new char[] { '\r', '\n' });

            List<AlarmData> alarms = new List<AlarmData>();

            //This parses each of the alarms and its data from the NSR.            
            foreach (string line in lines)
            {
                if (!string.IsNullOrEmpty(line))
                {
                    AlarmData alarm = new AlarmData();
                
                    XmlDocument alarmXML = new XmlDocument();
                    // LoadXml throws on a line that is not well-formed XML. Nothing in this method
                    // catches it, so parsing of the whole package stops there.
                    alarmXML.LoadXml(line);

                    //This loads the root object of the XML to get the required nodes  
                    XmlNode iobox = alarmXML.ChildNodes[0];

                    if (iobox != null)
                    {
                        XmlAttributeCollection eattribs = iobox.Attributes;

                        XmlAttribute servername = eattribs["servername"];
                    
                        if (servername != null)
                        {
                            alarm.ServerName = servername.InnerText;
                        }

                        XmlAttribute id = eattribs["id"];

                        if (id != null)
                        {
                            // Convert.ToInt32 throws on non-numeric text. If the attribute is
                            // absent, IOBox keeps its default.
                            alarm.IOBox = Convert.ToInt32(id.InnerText);
                        }

                        XmlAttribute name = eattribs["name"];

                        if (name != null)
                        {
                            alarm.IOBoxName = name.InnerText;
                            if (alarm.IOBoxName.CompareTo("[ VMF IO-Box ]") == 0)
                            {
                                // VMFName is taken as the text after the first " - " in the server
                                // name. The IO-Box name must match "[ VMF IO-Box ]" exactly, case
                                // included.
                                alarm.VMFName = alarm.ServerName.Substring(alarm.ServerName.IndexOf(" - ") + 3);
                            }
                        }
                    
                        XmlNode pin = iobox.ChildNodes[0];

                        if (pin != null)
                        {
                            XmlAttributeCollection pattribs = pin.Attributes;

                            XmlAttribute number = pattribs["number"];

                            if (number != null)
                            {
                                alarm.IOPin = Convert.ToInt32(number.InnerText);
                            }

                            XmlAttribute pinname = pattribs["name"];

                            if (pinname != null)
                            {
                                alarm.IOPinName = pinname.InnerText;
                            }

                            XmlAttribute type = pattribs["type"];

                            if (type != null)
                            {
                                alarm.IOPinType = type.InnerText;
                            }

                            XmlAttribute state = pattribs["state"];

                            if (state != null)
                            {
                                // Only the exact text "1" means active. Any other value clears the
                                // state, and a missing attribute leaves the default.
                                if (state.InnerText.CompareTo("1") == 0)
                                {
                                    alarm.State = true;
                                }
                                else
                                {
                                    alarm.State = false;
                                }
                            }

                            //Checks if it is a System Alert Alarm. The alarm with IOPin 32667 and IOPinName as System Alert is an alarm which occurs when a camera loses connection with the NSR
                            if (alarm.IOPin == 32667 && alarm.IOPinName.CompareTo("System Alert") == 0)
                            {

                                //The code below which extracts the camera for which the alarm was received is a bitwise operation.

                                XmlAttribute rawdata = pattribs["rawdata"];

                                if (rawdata != null)
                                {
                                    int raw = Convert.ToInt32(rawdata.InnerText);

                                    //The value supplied as the alarm is masked with 0x00ffff00 and the result is shifted by 8 bits to drop the low byte. The result of which gives us the Camera ID
                                    if (raw == 0)
                                    {
                                        // A System Alert with rawdata 0 names no camera, so the
                                        // line is skipped entirely and no alarm is added for it.
                                        continue;
                                    }
                                    else
                                    {
                                        // The camera ID sits in bits 8 to 23 of rawdata. For
                                        // example, rawdata 1280 is 0x500, and (0x500 & 0x00ffff00)
                                        // >> 8 gives camera 5. The low byte and the top byte are
                                        // discarded.
                                        alarm.CameraId = (0x00ffff00 & raw) >> 8;
                                    }
                                }
                            }
                        }
                    }

                    // Alarms whose IO-Box name is "n/a" are parsed but never returned, so they are
                    // never dispatched.
                    if (alarm.IOBoxName.CompareTo("n/a") != 0)
                    {
                        alarms.Add(alarm);
                    }
                }

            }

            return alarms;
        }       

        #endregion Protected Overridden Methods

        #region Alarm Methods

        /// <summary>
        /// Delegate used to update the Alarm in the Driver.
        /// </summary>
        /// <param name="xml">Alarm Data</param>
        internal void HTTPData(string xml)
        {
            // Shutdown sets this flag before clearing state, so callbacks that arrive afterwards
            // do nothing.
            if (_stopAlerts == true)
            {
                return;
            }

            //This checks if the alarm is a heartbeat signal. The NSR is supposed to a heartbeat signal after each alarm
            if (xml == "<heartbeat/>")
            {
                return;
            }

            try 
            {
                // The mutex lets only one package be parsed and dispatched at a time. _alarms is a
                // shared field that is replaced on every call, and camera state updates must not
                // interleave.
                _alert.WaitOne();
                _alarms = ParseAlarm(xml);
                foreach (AlarmData alarmData in _alarms)
                {
                    NSRAlarm alarm;
                    // The checks run in order. A nonzero camera ID (from a System Alert) wins,
                    // then the VMF flag, and otherwise the alarm is keyed by its IO-Box name.
                    if (alarmData.CameraId != 0)
                    {
                        alarm = new NSRAlarm(alarmData.IOBoxName, alarmData.ServerName, alarmData.CameraId, alarmData.IOPin, alarmData.State);
                    }
                    else if (alarmData.VMF == true)
                    {
                        alarm = new NSRAlarm(alarmData.ServerName, alarmData.ServerName, alarmData.IOPinName, alarmData.VMFName, alarmData.IOPin, alarmData.State);
                    }
                    else
                    {
                        alarm = new NSRAlarm(alarmData.IOBoxName, alarmData.ServerName, alarmData.IOPinName, alarmData.VMFName, alarmData.IOPin, alarmData.State);
                    }

                    AlarmUpdate(alarm);
                }
            }
            catch (Exception e)
            {
                // A package that does not parse is dropped, and the stream goes on with the next.
                System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceError, string.Format(CultureInfo.InvariantCulture, "HTTPData" + e.Message));
            }
            finally 
            {
                // Releasing in finally frees the mutex even when parsing or dispatch throws.
                // Otherwise every later package would block.
                _alert.ReleaseMutex();
            }


        }

        /// <summary>
        /// Method to check if the alarm being generated is configured in the Camera Container.
        /// </summary>
        /// <param name="camera">Camera for which the alarm was received</param>
        /// <param name="server">Server which the camera is configured with</param>
        /// <param name="alarm">Alarm instance received</param>
        /// <returns>Returns true if it is configured and the schedule is active</returns>
        private bool CheckCameraContainer(SonyCamera camera, SonyServer server, NSRAlarm alarm)
        {
            try
            {
                if (server.Enabled == false)
                {
                    return false;
                }

                if (camera.Enabled == false)
                {
                    return false;
                }

                ActionItem action = null;
            
                //This checks if the alarm is a videoloss alarm.
                if (alarm.CameraID == camera.Number && alarm.AlarmID == 32667 && alarm.AlarmServer.CompareTo("[ System IO-Box ]") == 0)
                {
                    return true;
                }
            
                if (camera.Container.Count == 0)
                {
                    return false;
                }

                // Only the first ActionItem whose property is VideoCameraAlarm with value "2" or
                // "3" decides the result. Later items are never examined once one matches.
                for (int counter = 0; counter < camera.Container.Count; counter++)
                {
                    action = camera.Container[counter] as ActionItem;

                    if (action != null)
                    {
                        //This gets the schedule and determines whether the schedule is active corresponding to the current Alarm.
                        ScheduleItem schedule = ClientServerConnection.Instance.FindObject(typeof(ScheduleItem), "ObjectID = ?", new object[] { action.ScheduleID }, false) as ScheduleItem;
                    
                        // This checks if the this is a motion alarm and if the property value equals to 2
                        if (action.PropertyName.ToLower().CompareTo("videocameraalarm") == 0 &&
                            action.PropertyValue.CompareTo("2") == 0)
                        {

                            System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Camera is configured with Motion alarm"));

                            if (schedule != null && schedule.Active == true)
                            {
                                return true;
                            }
                        
                            return false;
                        }

                        // This checks if the this is an analytics alarm and if the property value equals to 3
                        else if (action.PropertyName.ToLower().CompareTo("videocameraalarm") == 0 &&
                            action.PropertyValue.CompareTo("3") == 0)
                        {

                            System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Camera is configured with Analytics alarm"));

                            if (schedule != null && schedule.Active == true)
                            {
                                return true;
                            }

                            return false;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception is traced and the method falls through to return false, so no
                // journal entry is written.
                Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "CheckCameraContainer:" + exception.Message));
            }

            return false;
        }

        /// <summary>
        /// This checks if alarm is a videoloss alarm.
        /// </summary>
        /// <param name="server">Server on which the camera is configured</param>
        /// <param name="alarm">Alarm instance for the videoloss alarm</param>
        private void Videoloss(SonyServer server, NSRAlarm alarm)
        {
            // The camera is matched by server and by the number decoded from rawdata.
            SonyCamera camera = ClientServerConnection.Instance.FindObject(typeof(SonyCamera), "ServerID = ? AND Number = ?", new object[] { server.ObjectID, alarm.CameraID }, true) as SonyCamera;

            if (camera == null)
            {
                return;
            }
        
            //This sets the videoloss flag in the camera once the alarm has been received
        
                System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Setting up the flags for Videoloss"));

                if (alarm.State == true)
                {
                    camera.Videoloss = true;
                    ClientServerConnection.Instance.UpdateObject(camera.ObjectKey, new string[] { "Videoloss" }, new object[] { true });

                    WriteToCameraOverrideAlarmJournalLog(camera, JournalLogNetVideoActivityCode.NetVideoCameraVideoLossEnable.ToString(), (int)JournalLogNetVideoActivityCode.NetVideoCameraVideoLossEnable, "");
                    // Recording the camera here lets ResetCameraProperties re-mark it as
                    // video-lost. Clearing the alarm removes it again.
                    _cameraStatus[camera.ObjectID] = camera;
                }

                else
                {
                    camera.Videoloss = false;
                    ClientServerConnection.Instance.UpdateObject(camera.ObjectKey, new string[] { "Videoloss" }, new object[] { false });
                    WriteToCameraOverrideAlarmJournalLog(camera, JournalLogNetVideoActivityCode.NetVideoCameraVideoLossDisable.ToString(), (int)JournalLogNetVideoActivityCode.NetVideoCameraVideoLossDisable, "");
                    _cameraStatus.Remove(camera.ObjectID);
                }           
        }

        /// <summary>
        /// This checks if alarm is a Motion Alarm.
        /// </summary>
        /// <param name="server">Server on which the camera is configured</param>
        /// <param name="alarm">Alarm instance for the motion alarm</param>
        private void MotionAlarms(SonyServer server, NSRAlarm alarm)
        {
            // Motion alarms from a server that is not online are ignored completely, and the
            // camera state is left as is.
            if (server.Online == true)
            {
                // The camera is found by its name matching the alarm's IO-Box name on this server.
                SonyCamera camera = ClientServerConnection.Instance.FindObject(typeof(SonyCamera), "ServerID = ? AND Name = ?", new object[] { server.ObjectID, alarm.AlarmServer }, true) as SonyCamera;

                if (camera == null)
                {
                    return;
                }

                // While a camera is in video loss, its motion alarms change nothing.
                if (camera.Videoloss == true)
                {
                    return;
                }

                if (alarm.State == true)
                {

                    System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Motion alarm state is {0} for camera {1} on server {2}", alarm.State, camera.Number, server.IPAddress));
                    camera.VideoCameraAlarm = VideoCameraAlarm.Alarm;
                    ClientServerConnection.Instance.UpdateObject(camera.ObjectKey, new string[] { "VideoCameraAlarm" }, new object[] { camera.VideoCameraAlarm });
                }
                else
                {

                    System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Motion alarm state is {0} for camera {1} on server {2}", alarm.State, camera.Number, server.IPAddress));
                    camera.VideoCameraAlarm = VideoCameraAlarm.Normal;
                    ClientServerConnection.Instance.UpdateObject(camera.ObjectKey, new string[] { "VideoCameraAlarm" }, new object[] { camera.VideoCameraAlarm });
                }

                // The alarm state above is always written. A journal entry is added only when the
                // container has an active motion or analytics schedule.
                if (CheckCameraContainer(camera, server, alarm) == true)
                {
                    System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Found motion alarm configured in camera container for camera {0} and server {1}", camera.Number, server.IPAddress));

                    if (camera.VideoCameraAlarm == VideoCameraAlarm.Alarm)
                    {
                        WriteToCameraOverrideAlarmJournalLog(camera, JournalLogNetVideoActivityCode.NetVideoCameraMotionAlarm.ToString(), (int)JournalLogNetVideoActivityCode.NetVideoCameraMotionAlarm, "");
                    }
                    else
                    {
                        WriteToCameraOverrideAlarmJournalLog(camera, JournalLogNetVideoActivityCode.NetVideoCameraMotionAlarmCancelled.ToString(), (int)JournalLogNetVideoActivityCode.NetVideoCameraMotionAlarmCancelled, "");
                    }
                }
            }
       }

        /// <summary>
        /// This checks if alarm is an Analytics Alarm
        /// </summary>
        /// <param name="alarm">Alarm instance</param>
        private void Analytics(NSRAlarm alarm)
        {
            // The camera is matched by name alone, across all servers. The first match is used.
            SonyCamera camera = ClientServerConnection.Instance.FindObject(typeof(SonyCamera), "Name = ?", new object[] { alarm.AlarmServer }, true) as SonyCamera;

            if (camera != null)
            {
                // While a camera is in video loss, its analytics alarms are ignored.
                if (camera.Videoloss == true)
                {
                    return;
                }

                SonyServer server = ClientServerConnection.Instance.FindObject(typeof(SonyServer), "ObjectID = ?", new object[] { camera.ServerID }, false) as SonyServer;

                if (server != null && server.Online == true)
                {
                    if (alarm.State == true)
                    {

                        System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Analytics alarm state is {0} for camera {1} on server {2}", alarm.State, camera.Number, server.IPAddress));
                        camera.VideoCameraAlarm = VideoCameraAlarm.AnalyticsAlarm;
                        ClientServerConnection.Instance.UpdateObject(camera.ObjectKey, new string[] { "VideoCameraAlarm" }, new object[] { camera.VideoCameraAlarm });
                    }
                    else
                    {

                        System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Analytics alarm state is {0} for camera {1} on server {2}", alarm.State, camera.Number, server.IPAddress));
                        camera.VideoCameraAlarm = VideoCameraAlarm.Normal;
                        ClientServerConnection.Instance.UpdateObject(camera.ObjectKey, new string[] { "VideoCameraAlarm" }, new object[] { camera.VideoCameraAlarm });
                    }

                    // The camera state is already written at this point. The journal entry
                    // additionally needs a configured action with an active schedule.
                    if (CheckCameraContainer(camera, server, alarm) == true)
                    {
                        System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Found analytics alarm configured in camera container for camera {0} on server {1}", camera.Number, server.IPAddress));

                        if (camera.VideoCameraAlarm == VideoCameraAlarm.AnalyticsAlarm)
                        {
                            WriteToCameraOverrideAlarmJournalLog(camera, JournalLogNetVideoActivityCode.NetVideoCameraAnalyticsAlarm.ToString(), (int)JournalLogNetVideoActivityCode.NetVideoCameraAnalyticsAlarm, "");
                        }
                        else
                        {
                            WriteToCameraOverrideAlarmJournalLog(camera, JournalLogNetVideoActivityCode.NetVideoCameraAnalyticsAlarmCancelled.ToString(), (int)JournalLogNetVideoActivityCode.NetVideoCameraAnalyticsAlarmCancelled, "");
                        }
                    }
                }
            }
        }      

        #endregion Alarm Methods

        #region Delegate Methods for HTTP Requests

        /// <summary>
        /// Delegate used to identify whether the alarm that was received contains motion, videoloss or analytics alarm
        /// </summary>
        /// <param name="alarm">Alarm Data</param>
        internal void AlarmUpdate(NSRAlarm alarm)
        {
            try
            {
                //This checks for an analytics alarm.                
                if (alarm.VMFName != null && alarm.VMFName.CompareTo("Package01") == 0)
                {
                    Analytics(alarm);
                }

                // The server is identified by the IP address carried in the alarm. If no server
                // has that address, no video-loss or motion handling happens.
                SonyServer server = ClientServerConnection.Instance.FindObject(typeof(SonyServer), "IPaddress = ?", new object[] { alarm.ServerIP }, false) as SonyServer;

                if (server != null)
                {
                    // Pin 32667 on the System IO-Box is the video-loss alert. Every other alarm
                    // only refreshes _camera here.
                    if (alarm.AlarmID == 32667 && alarm.AlarmServer.CompareTo("[ System IO-Box ]") == 0)
                    {
                        Videoloss(server, alarm);
                    }
                    else
                    {
                        _camera = ClientServerConnection.Instance.FindObject(typeof(SonyCamera), "ServerID = ? AND Name = ?", new object[] { server.ObjectID, alarm.AlarmServer }, true) as SonyCamera;
                    }

                    //The following code is used to identify a VMD / VCA (Motion) Alarm on the system. The "VMD (Camera)" Port of the Device represents the Motion Alarm
                    if (alarm.IOPinName == "VMD (Camera)")
                    {
                        MotionAlarms(server, alarm);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions stop only the current alarm. HTTPData goes on to the next alarm in
                // the package.
                System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceError, string.Format(CultureInfo.InvariantCulture, "Alarm Update" + e.Message));
            }
        }        

        #endregion Delegate Methods for HTTP Requests
    }
}
