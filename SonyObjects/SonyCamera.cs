/*
 * Describes a Sony camera by subclassing VideoCamera without holding any state of its own: every
 * property override reads and writes straight through to the base, so values live wherever the
 * base keeps them. The overrides exist only to carry this type's own attributes, which set each
 * value's storage column, default, tooltip, control type and edit level. Initialize sets the
 * inherited totalCameras field and then hands over to base setup.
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

    /// <summary>
    /// Sony camera entry: raises the allowed camera count before base setup and re-declares
    /// inherited flags so this type controls their storage and defaults.
    /// </summary>
    [DataContract(Namespace = "SonyObjects")]
    [ClassDescription(typeof(SonyObjects.SonyCamera), "SonyCameraDescription")]
    public class SonyCamera : VideoCamera
    {
        /// <summary>
        /// Each flag below is stored as a nullable boolean, defaulting to false, and editable only
        /// at commissioning.
        /// </summary>
        [PersistentProperty("Advanced", DbType.Boolean, Nullable=true, IsIndex=false, DefaultValue=false)]
        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override bool Advanced
        {
            get
            {
                // The property type is bool, so any handling of a NULL stored in this nullable
                // column happens in the base getter, not here.
                return base.Advanced;
            }
            set
            {
                // No check is done before forwarding, so either value is accepted and any side
                // effects are those of the base setter.
                base.Advanced = value;
            }
        }

        /// <summary>
        /// The attributes are listed in a different order from Advanced, but the settings they
        /// carry are the same.
        /// </summary>
        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        [PersistentProperty("Alarmin", DbType.Boolean, Nullable=true, IsIndex=false, DefaultValue=false)]
        public override bool Alarmin
        {
            get
            {
                return base.Alarmin;
            }
            set
            {
                base.Alarmin = value;
            }
        }

        [PersistentProperty("Light", DbType.Boolean, Nullable=true, IsIndex=false, DefaultValue=false)]
        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override bool Light
        {
            get
            {
                return base.Light;
            }
            set
            {
                base.Light = value;
            }
        }

        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        [PersistentProperty("Museum", DbType.Boolean, Nullable=true, IsIndex=false, DefaultValue=false)]
        public override bool Museum
        {
            get
            {
                return base.Museum;
            }
            set
            {
                base.Museum = value;
            }
        }

        [PersistentProperty("Motion", DbType.Boolean, Nullable=true, IsIndex=false, DefaultValue=false)]
        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override bool Motion
        {
            get
            {
                return base.Motion;
            }
            set
            {
                base.Motion = value;
            }
        }

        [PersistentProperty("Perimeter", DbType.Boolean, Nullable=true, IsIndex=false, DefaultValue=false)]
        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override bool Perimeter
        {
            get
            {
                return base.Perimeter;
            }
            set
            {
                base.Perimeter = value;
            }
        }

        [PersistentProperty("Override", DbType.Boolean, Nullable=true, IsIndex=false, DefaultValue=false)]
        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        public override bool Override
        {
            get
            {
                return base.Override;
            }
            set
            {
                base.Override = value;
            }
        }

        /// <summary>
        /// Same pass-through pattern as the other flags; removing one of these overrides would drop
        /// its attributes and leave only whatever the base declares for that property.
        /// </summary>
        [UserSelectable(UserSelectableParams.CommissioningConfig)]
        [PersistentProperty("FullScreen", DbType.Boolean, Nullable=true, IsIndex=false, DefaultValue=false)]
        public override bool FullScreen
        {
            get
            {
                return base.FullScreen;
            }
            set
            {
                base.FullScreen = value;
            }
        }

        /// <summary>
        /// Default 1, unlike the server alarm's 0, so a new camera starts on enum member 1 rather
        /// than member 0.
        /// </summary>
        [UserSelectable(UserSelectableParams.ClientConfigurable)]
        [ToolTipText(typeof(SonyObjects.SonyCamera), "SonyCameraVideoCameraAlarmToolTipText")]
        [PersistentProperty("VideoCameraAlarm", DbType.Int32, Nullable=true, IsIndex=false, DefaultValue=1)]
        [UserInterfaceProperty(ControlType="SoftwareHouse.CrossFire.Client.ClientComponentsFramework.ControlLibrary.ComboBox", QuickSearch=false)]
        public override VideoCameraAlarm VideoCameraAlarm
        {
            // Returns the base value as the enum type; the default of 1 comes from the attribute
            // above, not from this getter.
            get
            {
                return base.VideoCameraAlarm;
            }
            set
            {
                // No range validation attribute is attached to this property, so any integer cast
                // to VideoCameraAlarm is passed on to the base unchecked.
                base.VideoCameraAlarm = value;
            }
        }

        /// <summary>
        /// totalCameras is written before base.Initialize so base setup sees the limit of 1000
        /// cameras; setting it afterwards would leave setup using the earlier value.
        /// </summary>
        protected override void Initialize(bool loadContainer)
        {
            // The assignment runs on every Initialize call, so 1000 replaces whatever value the
            // field held beforehand.
            base.totalCameras = 1000;
            // loadContainer is passed on unchanged; this override does not read it itself.
            base.Initialize(loadContainer);
        }
    }
}
