/*
 * Sony network video server type that plugs into the VideoServer base. It fixes the protocol to
 * SonyNET during initialization and re-declares inherited settings with attributes for
 * persistence, defaults, range checks, tooltips and which configuration audience may edit them.
 * Nearly every property forwards its getter and setter to the base class, so those overrides
 * attach metadata rather than change behavior. RemotePort is the exception: it reads and writes
 * the keyed property bag itself. Initialize assigns the protocol before delegating, so the value
 * is already set when the base runs.
 */
namespace SonyObjects
{
    using System;
    using System.Data;
    using System.Runtime.Serialization;
    using SoftwareHouse.CrossFire.Common.Core;
    using SoftwareHouse.CrossFire.Common.DataServiceLayer;
    using SoftwareHouse.CrossFire.Common.VideoObjectDefinitions;
    using SoftwareHouse.CrossFire.Common.VideoObjects;
    using SoftwareHouse.CrossFire.Common.Shared;
    using SoftwareHouse.CrossFire.Common.Shared.Utilities;
    
    /// <summary>
    /// The class description and every tooltip below are looked up by resource key against this
    /// type, and DataContract places the serialized form under the SonyObjects namespace.
    /// </summary>
    [ClassDescription(typeof(SonyObjects.SonyServer), "SonyServerDescription")]
    [DataContract(Namespace = "SonyObjects")]
    public class SonyServer : VideoServer
    {
        /// <summary>
        /// The order matters here: the protocol is assigned first, so it is already SonyNET while
        /// base.Initialize runs with the caller's loadContainer flag.
        /// </summary>
        protected override void Initialize(bool loadContainer)
        {
            this.VideoProtocolEnum = VideoProtocolType.SonyNET;
            base.Initialize(loadContainer);
        }

        /// <summary>
        /// Unlike the other overrides, this reads the property bag directly; a missing value yields
        /// int.MinValue, not 0, so callers can tell "never stored" from a real port. Default 8081.
        /// </summary>
        [ControlIntegerRangeValidation(0L, int.MaxValue)]
        [PersistentProperty("RemotePort", DbType.Int32, Nullable=true, IsIndex=false, DefaultValue=8081)]
        [ToolTipText(typeof(SonyObjects.SonyServer), "SonyServerRemotePortToolTipText")]
        [UserSelectable(UserSelectableParams.ClientConfigurable)]
        public override int RemotePort
        {
            get
            {
                // The indexer key matches the PersistentProperty name, so the getter reads exactly
                // what the setter below stored.
                object stored = this["RemotePort"];
                if (stored == null)
                {
                    return int.MinValue;
                }
                // The unboxing cast needs the stored object to be a boxed int; any other stored
                // type throws InvalidCastException instead of being converted.
                return (int) stored;
            }
            set
            {
                // Writes straight into the bag and bypasses base.RemotePort, so no range check
                // runs in this setter; the 0 to int.MaxValue limit comes only from the validation
                // attribute.
                this["RemotePort"] = value;
            }
        }

        /// <summary>
        /// Defaults to 5003 with the same 0 to int.MaxValue range as the other ports, but unlike
        /// RemotePort both accessors go through base.AlarmPort.
        /// </summary>
        [ToolTipText(typeof(SonyObjects.SonyServer), "SonyServerAlarmPortToolTipText")]
        [PersistentProperty("AlarmPort", DbType.Int32, Nullable=true, IsIndex=false, DefaultValue=5003)]
        [ControlIntegerRangeValidation(0L, int.MaxValue)]
        [UserSelectable(UserSelectableParams.ClientConfigurable)]
        public override int AlarmPort
        {
            get
            {
                return base.AlarmPort;
            }
            set
            {
                base.AlarmPort = value;
            }
        }

        /// <summary>
        /// Persisted as a nullable Boolean defaulting to false and edited through a checkbox;
        /// CommRestore below uses the same layout.
        /// </summary>
        [ToolTipText(typeof(SonyObjects.SonyServer), "SonyServerCommlossToolTipText")]
        [UserSelectable(UserSelectableParams.ClientConfigurable)]
        [UserInterfaceProperty(ControlType="SoftwareHouse.CrossFire.Client.ClientComponentsFramework.ControlLibrary.CheckBox", QuickSearch=false)]
        [PersistentProperty("Commloss", DbType.Boolean, Nullable=true, IsIndex=false, DefaultValue=false)]
        public override bool Commloss
        {
            get
            {
                return base.Commloss;
            }
            set
            {
                base.Commloss = value;
            }
        }

        /// <summary>
        /// Defaults to true, the opposite of Commloss, so a new record starts with this flag on and
        /// Commloss off.
        /// </summary>
        [ToolTipText(typeof(SonyObjects.SonyServer), "SonyServerCommRestoreToolTipText")]
        [UserSelectable(UserSelectableParams.ClientConfigurable)]
        [UserInterfaceProperty(ControlType="SoftwareHouse.CrossFire.Client.ClientComponentsFramework.ControlLibrary.CheckBox", QuickSearch=false)]
        [PersistentProperty("CommRestore", DbType.Boolean, Nullable=true, IsIndex=false, DefaultValue=true)]
        public override bool CommRestore
        {
            get
            {
                return base.CommRestore;
            }
            set
            {
                base.CommRestore = value;
            }
        }

        /// <summary>
        /// Stored as a nullable string of up to 100 characters; no validation attribute is
        /// attached, so no format check is declared for the address.
        /// </summary>
        [PersistentProperty("IPAddress", DbType.String, IsIndex=false, Nullable=true, Size=100)]
        [UserSelectable(UserSelectableParams.ClientConfigurable)]
        [ToolTipText(typeof(SonyObjects.SonyServer), "SonyServerIPAddressToolTipText")]
        public override string IPAddress
        {
            get
            {
                return base.IPAddress;
            }
            set
            {
                base.IPAddress = value;
            }
        }

        /// <summary>
        /// Default 5001; the range check allows 0 to int.MaxValue, wider than a TCP port,
        /// so values above 65535 pass validation here.
        /// </summary>
        [ToolTipText(typeof(SonyObjects.SonyServer), "SonyServerLivePortToolTipText")]
        [ControlIntegerRangeValidation(0L, int.MaxValue)]
        [PersistentProperty("LivePort", DbType.Int32, Nullable=true, IsIndex=false, DefaultValue=5001)]
        [UserSelectable(UserSelectableParams.ClientConfigurable)]
        public override int LivePort
        {
            get
            {
                return base.LivePort;
            }
            set
            {
                base.LivePort = value;
            }
        }

        /// <summary>
        /// The only property here exposed at the Administration level, edited in a plain text box,
        /// defaulting to 100 and limited to 0 through int.MaxValue.
        /// </summary>
        [UserSelectable(UserSelectableParams.Administration)]
        [ControlIntegerRangeValidation(0L, int.MaxValue)]
        [PersistentProperty("PollPeriod", DbType.Int32, Nullable=true, IsIndex=false, DefaultValue=100)]
        [UserInterfaceProperty(ControlType="SoftwareHouse.CrossFire.Client.ClientComponentsFramework.ControlLibrary.TextBox", QuickSearch=false)]
        [ToolTipText(typeof(SonyObjects.SonyServer), "SonyServerPollPeriodToolTipText")]
        public override int PollPeriod
        {
            get
            {
                return base.PollPeriod;
            }
            set
            {
                base.PollPeriod = value;
            }
        }

        /// <summary>
        /// Marked CommissioningConfig rather than ClientConfigurable. Like AlarmRecordRate,
        /// AlarmType, CodecType, CommFailEventID, Domain, IsAdjustFrameRate and TimeSync, this
        /// override adds only that attribute and forwards both accessors to the base.
        /// </summary>
        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override bool IPVirtualMode
        {
            get
            {
                return base.IPVirtualMode;
            }
            set
            {
                base.IPVirtualMode = value;
            }
        }

        /// <summary>
        /// The enum is persisted in an Int32 column, so it is saved by its numeric value; the
        /// default 0 is the enum's zero value, and the range attribute rejects negative numbers.
        /// </summary>
        [ControlIntegerRangeValidation(0L, int.MaxValue)]
        [PersistentProperty("AdjustFrameRate", DbType.Int32, Nullable=true, IsIndex=false, DefaultValue=0)]
        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override AdjustFrameRateEnum AdjustFrameRate
        {
            get
            {
                return base.AdjustFrameRate;
            }
            set
            {
                base.AdjustFrameRate = value;
            }
        }

        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override int AlarmRecordRate
        {
            get
            {
                return base.AlarmRecordRate;
            }
            set
            {
                base.AlarmRecordRate = value;
            }
        }

        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override ServerAlarmType AlarmType
        {
            get
            {
                return base.AlarmType;
            }
            set
            {
                base.AlarmType = value;
            }
        }

        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override int CodecType
        {
            get
            {
                return base.CodecType;
            }
            set
            {
                base.CodecType = value;
            }
        }

        /// <summary>
        /// The range starts at 0, so a delay of zero passes validation; new records get 10.
        /// </summary>
        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        [ControlIntegerRangeValidation(0L, int.MaxValue)]
        [PersistentProperty("CommFailDelay", DbType.Int32, Nullable=true, IsIndex=false, DefaultValue=10)]
        public override int CommFailDelay
        {
            get
            {
                return base.CommFailDelay;
            }
            set
            {
                base.CommFailDelay = value;
            }
        }

        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override int CommFailEventID
        {
            get
            {
                return base.CommFailEventID;
            }
            set
            {
                base.CommFailEventID = value;
            }
        }

        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override string Domain
        {
            get
            {
                return base.Domain;
            }
            set
            {
                base.Domain = value;
            }
        }

        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override bool IsAdjustFrameRate
        {
            get
            {
                return base.IsAdjustFrameRate;
            }
            set
            {
                base.IsAdjustFrameRate = value;
            }
        }

        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override bool TimeSync
        {
            get
            {
                return base.TimeSync;
            }
            set
            {
                base.TimeSync = value;
            }
        }

        /// <summary>
        /// Defaults to 0 and accepts 0 up to int.MaxValue; like TimeSync it is exposed only for
        /// commissioning configuration.
        /// </summary>
        [ControlIntegerRangeValidation(0L, int.MaxValue)]
        [PersistentProperty("TimeSyncAt", DbType.Int32, Nullable=true, IsIndex=false, DefaultValue=0)]
        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override int TimeSyncAt
        {
            get
            {
                return base.TimeSyncAt;
            }
            set
            {
                base.TimeSyncAt = value;
            }
        }

        /// <summary>
        /// Chosen from a combo box and persisted as Int32, so the enum is stored by numeric value
        /// with 0 as the default; unlike its commissioning-only neighbours it is client
        /// configurable.
        /// </summary>
        [ToolTipText(typeof(SonyObjects.SonyServer), "SonyServerVideoServerAlarmToolTipText")]
        [PersistentProperty("VideoServerAlarm", DbType.Int32, Nullable=true, IsIndex=false, DefaultValue=0)]
        [UserInterfaceProperty(ControlType="SoftwareHouse.CrossFire.Client.ClientComponentsFramework.ControlLibrary.ComboBox", QuickSearch=false)]
        [UserSelectable(UserSelectableParams.ClientConfigurable)]
        public override VideoServerAlarm VideoServerAlarm
        {
            get
            {
                return base.VideoServerAlarm;
            }
            set
            {
                base.VideoServerAlarm = value;
            }
        }

        /// <summary>
        /// Persisted as a nullable Int32 with no DefaultValue, unlike most persisted properties
        /// here, and editable only at commissioning level.
        /// </summary>
        [PersistentProperty("TimeZoneID", DbType.Int32, Nullable=true, IsIndex=false)]
        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override int TimeZoneID
        {
            get
            {
                return base.TimeZoneID;
            }
            set
            {
                base.TimeZoneID = value;
            }
        }

        /// <summary>
        /// Carries no PersistentProperty attribute in this class; users pick it through a selection
        /// control at client level, while the numeric TimeZoneID above stays commissioning-only.
        /// </summary>
        [UserInterfaceProperty(ControlType="SoftwareHouse.CrossFire.Client.ClientComponentsFramework.ControlLibrary.SelectionControl")]
        [ToolTipText(typeof(SonyObjects.SonyServer), "SonyServerTimeZoneKeyToolTipText")]
        [UserSelectable(UserSelectableParams.ClientConfigurable)]
        public override ObjectKey TimeZoneKey
        {
            get
            {
                return base.TimeZoneKey;
            }
            set
            {
                base.TimeZoneKey = value;
            }
        }
    }
}
