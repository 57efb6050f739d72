/*
 * Models alarms in two forms. AlarmData is a flat record whose ToString builds a one-line status
 * text and whose VMD and VMF getters derive flags from the pin number and type. The VMF getter
 * also splits IOPinName into ServerName and VMFName, so reading VMF before ToString can change the
 * text. NSRAlarm carries one alarm's identity and state, and its Equals decides identity by server
 * name and then by camera, VMF name or alarm id. NSRAlarms keeps a list of NSRAlarm objects, in
 * which an incoming alarm either updates the State of an equal entry or is appended.
 */
using System;
using System.Collections.Generic;

namespace SonyServerComponent
{
    class AlarmData
    {
        public bool State = false;
        public string ServerName = "n/a";
        public int IOBox = -1;
        public string IOBoxName = "n/a";
        public int IOPin = -1;
        public string IOPinName = "n/a";
        public string IOPinType = "n/a";
        public string VMFName = "";
        public int CameraId = 0;

        public override string ToString()
        {
            // Pin 32667 switches to a video-loss wording that shows CameraId instead of the pin
            // name and type; e.g. ServerName "S1", IOBoxName "Box", IOBox 2, State true and
            // CameraId 5 give "S1 Box:2 Video loss alarm is True Camera #5".
            if (IOPin == 32667)
            {
                return (string.Format("{0} {1}:{2} Video loss alarm is {3} Camera #{4}",
                                  ServerName,
                                  IOBoxName,
                                  IOBox.ToString(),
                                  State.ToString(),
                                  CameraId));
            }
            else
            {
                // A fresh instance prints its defaults: "n/a n/a:-1 n/a:-1,n/a is False".
                return (string.Format("{0} {1}:{2} {3}:{4},{5} is {6}",
                                      ServerName,
                                      IOBoxName,
                                      IOBox.ToString(),
                                      IOPinName,
                                      IOPin.ToString(),
                                      IOPinType,
                                      State.ToString()));
            }
		}
        public bool VMD
        {
            get
            {
                // True only for pin number 3; the pin type is not consulted.
                return IOPin == 3;
            }
        }

        public bool VMF
        {
            get
            {
                bool rc;
				
				// CompareTo is case-sensitive here, so only a type of exactly "vmf" matches, not
				// "VMF".
				rc = (IOPinType.CompareTo("vmf") == 0);
				if (rc)
				{
					// the IOPinName should consist of something like "VMF-SS-PRES"
					int dash = IOPinName.IndexOf('-');
					// With no dash the flag is still true, but ServerName and VMFName keep their
					// previous values; only the first dash splits, so later dashes stay in
					// VMFName.
					if (dash != -1)
					{
						// The parts before and after the dash, without spaces, so "VMF-SS-PRES"
						// gives "VMF" and VMFName "SS-PRES"; this getter also overwrites ServerName
						// on every read.
						ServerName = IOPinName.Substring(0, dash).Trim();
						VMFName = IOPinName.Substring(dash+1, IOPinName.Length-dash-1).Trim();
					}
				}
				return rc;
            }
        }
    }

    class NSRAlarms
    {
        private List<NSRAlarm> _Alarms = new List<NSRAlarm>();

        public override string ToString()
        {
            string s;

            s = String.Format("NSRAlarms knows about {0} alarms\n", _Alarms.Count);
            foreach (NSRAlarm alarm in _Alarms)
            {
                s += alarm.ToString();
                s += "\n";
            }
            return (s);
        }

        /// <summary>
        /// If an equal alarm is already stored, only its State is overwritten and the passed object
        /// is dropped, so its other fields are not kept; otherwise the passed object itself is
        /// appended.
        /// </summary>
        public void UpdateAddAlarm(NSRAlarm alarm)
        {
            foreach (NSRAlarm a in _Alarms)
            {
                if (a.Equals(alarm))
                {
                    a.State = alarm.State;
                    return;
                }
            }
            _Alarms.Add(alarm);
        }
    }


    /// <summary>
    /// The first constructor leaves CameraID at 0 and the second leaves VMFName and IOPinName null,
    /// which makes Equals compare by camera or, for camera 0, by AlarmID.
    /// </summary>
    class NSRAlarm
    {
        private string _AlarmServer;
        private string _ServerIP;
        private int _AlarmID;
        private string _VMFName;
        private string _IOPinName;
        private bool _State;
        private int _CameraID;

        public string AlarmServer
        {
            set { _AlarmServer = value; }
            get { return (_AlarmServer); }
        }
        public string ServerIP
        {
            set { _ServerIP = value; }
            get { return (_ServerIP); }
        }
        public int AlarmID
        {
            set { _AlarmID = value; }
            get { return (_AlarmID); }
        }
        public string VMFName
        {
            set { _VMFName = value; }
            get { return (_VMFName); }
        }
        public string IOPinName
        {
            set { _IOPinName = value; }
            get { return (_IOPinName); }
        }

        public bool State
        {
            set { _State = value; }
            get { return (_State); }
        }
        public int CameraID
        {
            set { _CameraID = value; }
            get { return (_CameraID); }
        }

        public NSRAlarm(string server,
                         string serverIP,
                         string IOpinName,
                         string vmf,
                         int id,
                         bool state)
        {
            AlarmServer = server;
            ServerIP = serverIP;
            IOPinName = IOpinName;
            AlarmID = id;
            VMFName = vmf;
            State = state;
        }
        public NSRAlarm(string server,
                         string serverIP,
                         int cameraId,
                         int id,
                         bool state)
        {
            AlarmServer = server;
            ServerIP = serverIP;
            CameraID = cameraId;
            AlarmID = id;
            State = state;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The rule is picked from this instance's fields: server names must compare equal, then a
        /// nonzero CameraID compares cameras only, otherwise an empty VMFName compares AlarmID,
        /// otherwise VMFName. E.g. two alarms on "S1" with CameraID 0 and VMFName "SS-PRES" are
        /// equal even with AlarmIDs 4 and 7. In UpdateAddAlarm the stored alarm is the receiver, so
        /// its fields choose the rule.
        /// </summary>
        public override bool Equals(object obj)
        {
            // If parameter is null, return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to NSRAlarm return false.
            NSRAlarm p = obj as NSRAlarm;
            if (p == null)
            {
                return false;
            }
            if (AlarmServer.CompareTo(p.AlarmServer) != 0)
            {
                return false;
            }
            if (CameraID != 0)
            {
                return (CameraID == p.CameraID);
            }
            if (String.IsNullOrEmpty(VMFName))
            {
                return (AlarmID == p.AlarmID);
            }
            return (VMFName.CompareTo(p.VMFName) == 0);
        }
        public bool Equals(NSRAlarm alarm)
        {
            // If parameter is null, return false.
            if (alarm == null)
            {
                return false;
            }
            if (AlarmServer.CompareTo(alarm.AlarmServer) != 0)
            {
                return false;
            }
            if (CameraID != 0)
            {
                return (CameraID == alarm.CameraID);
            }
            if (String.IsNullOrEmpty(VMFName))
            {
                return (AlarmID == alarm.AlarmID);
            }
            return (VMFName.CompareTo(alarm.VMFName) == 0);
        }
    }

}
