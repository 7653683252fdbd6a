using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using System.ComponentModel;
using System.Windows.Input;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    ///   Configuration options for mouse rotation of 3D chart.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Mouse rotation snapping options for View3D & Camera3D.")]
    public class MouseRotateSnappingOptions : ChartNode
    {
        #region DefaultValues

        /// <summary>
        ///   Default value for Snapping enabling.
        /// </summary>
        protected const bool m_bDefaultSnapEnabled = false;

        /// <summary>
        ///   Default value for Snap Tolerance.
        /// </summary>
        protected const double m_dDefaultSnapTolerance = 10;

        /// <summary>
        ///   Default value for vertical snapping angles.
        /// </summary>
        protected const SnapAngles m_eDefaultEnabledVertAngles = SnapAngles.a0;

        #endregion

        #region class fields

        /// <summary>
        /// The owner reference is excluded from serialization, so a deserialized instance has no
        /// owner until one is assigned again.
        /// </summary>
        [NonSerializedAttribute]
        internal View3DBase m_owner;

        /// <summary>
        ///   Defines if snapping is enabled.
        /// </summary>
        internal bool m_bSnapEnabled;

        /// <summary>
        ///   Snap Tolerance.
        /// </summary>
        internal double m_dSnapTolerance = 10;

        /// <summary>
        /// Bit set of enabled vertical snap angles; the default a0 means snapping to angle 0 is on
        /// even though the property default attributes say false.
        /// </summary>
        private SnapAngles m_eEnabledVertAngles = SnapAngles.a0;
        /// <summary>
        /// Cached list of angle values built from the flags; null means it must be rebuilt on the
        /// next GetVertAngles call.
        /// </summary>
        private List<double> m_lVertAngles;

        #endregion

        #region Constructor

        /// <summary>
        ///   Default constructor.
        /// </summary>
        public MouseRotateSnappingOptions()
        {
        }

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name = "owner">Owner component of this class instance.</param>
        [Description("Constructor.")]
        public MouseRotateSnappingOptions(View3DBase owner) :
            base(owner)
        {
            m_owner = owner;
        }

        #endregion

        #region protected/internal methods

        /// <summary>
        ///   Called when resources must be freed.
        /// </summary>
        /// <param name = "disposing">True if this method has been called manually.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        internal bool IsSnapAngleEnabled(SnapAngles angle)
        {
            return m_eEnabledVertAngles.HasFlag(angle);
        }

        internal void SetSnapAngleEnabled(SnapAngles angle, bool enabled)
        {
            if (enabled)
                m_eEnabledVertAngles |= angle;
            else
                m_eEnabledVertAngles &= ~angle;
            // Dropping the cache here is what keeps GetVertAngles in step with the flags; without
            // it the old angle list would be returned.
            m_lVertAngles = null;
        }

        /// <summary>
        /// Maps a single flag to degrees, for example a45 to 45. A combined or unknown value
        /// returns -1, so only single flags should be passed.
        /// </summary>
        private double GetAngleValue(SnapAngles angle)
        {
            switch (angle)
            {
            case SnapAngles.a0:
                return 0;
            case SnapAngles.a45:
                return 45;
            }
            return -1;
        }

        /// <summary>
        /// Lazily builds the enabled angles in enum order, for example both flags set gives the
        /// list 0, 45. With no flags set the list is empty, not null.
        /// </summary>
        internal List<double> GetVertAngles()
        {
            if (m_lVertAngles == null)
            {
                m_lVertAngles = new List<double>();
                // none is skipped explicitly because HasFlag(none) is true for every value and
                // would add -1 to the list.
                foreach (SnapAngles angle in Enum.GetValues(typeof(SnapAngles)))
                    if (angle != SnapAngles.none && m_eEnabledVertAngles.HasFlag(angle))
                        m_lVertAngles.Add(GetAngleValue(angle));
            }
            return m_lVertAngles;
        }

        #endregion

        #region public methods

        /// <summary>
        ///   Current options in string format.
        /// </summary>
        /// <returns>Current options in string format.</returns>
        public override string ToString()
        {
            return "";
        }

        #endregion

        #region properties

        /// <summary>
        ///   Defines if the snapping is enabled or not.
        /// </summary>
        [DefaultValue(false)]
        [Description("Defines if the snapping is enabled or not.")]
        public bool SnapEnabled
        {
            get
            {
                return m_bSnapEnabled;
            }
            set
            {
                // Unlike the other options classes, these setters do not call SDC, so changing
                // them raises no change notification.
                m_bSnapEnabled = value;
            }
        }

        /// <summary>
        ///   Tolerance of the snapping in degrees.
        /// </summary>
        [Description("Tolerance of the snapping in degrees.")]
        [DefaultValue(10.0)]
        public double SnapTolerance
        {
            get
            {
                return m_dSnapTolerance;
            }
            set
            {
                m_dSnapTolerance = value;
            }
        }

        /// <summary>
        ///   Should it snap to vertical plane 0.
        /// </summary>
        [DefaultValue("false")]
        [Description("Snap to vertical plane of angle 0.")]
        public bool SnapToVertAngle0
        {
            get
            {
                return IsSnapAngleEnabled(SnapAngles.a0);
            }
            set
            {
                // Setting this also invalidates the cached angle list through SetSnapAngleEnabled.
                SetSnapAngleEnabled(SnapAngles.a0, value);
            }
        }

        /// <summary>
        ///   Should it snap to vertical plane 45.
        /// </summary>
        [Description("Snap to vertical plane of angle 45.")]
        [DefaultValue("false")]
        public bool SnapToVertAngle45
        {
            get
            {
                return IsSnapAngleEnabled(SnapAngles.a45);
            }
            set
            {
                SetSnapAngleEnabled(SnapAngles.a45, value);
            }
        }
        #endregion

        #region enums

        /// <summary>
        ///   Vertical snapping angles.
        /// </summary>
        [Flags]
        protected internal enum SnapAngles
        {
            /// <summary>
            ///   None.
            /// </summary>
            none = 0,

            /// <summary>
            ///   Snap to 0.
            /// </summary>
            a0 = 1,

            /// <summary>
            ///   Snap to 45.
            /// </summary>
            a45 = 2
        }

        #endregion
    }
}
