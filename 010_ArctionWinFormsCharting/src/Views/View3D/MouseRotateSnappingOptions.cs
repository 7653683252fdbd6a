/*
 * Holds the settings that snap mouse rotation of a 3D view: an on/off switch, a tolerance and a
 * set of vertical snap angles stored as bit flags. The SnapToVertAngle0 and SnapToVertAngle45
 * properties read and write single bits of m_eEnabledVertAngles through GetSnapAngleTo and
 * SetSnapAngleTo. Angles() turns the set bits into a list of degree values and caches it.
 * SetSnapAngleTo clears that cache so the next Angles() call rebuilds it. None of the setters here
 * call NotifyChanged.
 */
using System.ComponentModel;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// Mouse rotation snapping options.
    /// </summary>
    [Description("Mouse rotation snapping options for View3D & Camera3D.")]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [System.Serializable]
    public class MouseRotateSnappingOptions : ChartNode
    {
        /// <summary>
        /// Set only by the owner constructor, so it stays null after the parameterless constructor;
        /// NonSerialized keeps the owner view out of the saved data.
        /// </summary>
        [System.NonSerialized]
        internal View3DBase IT;


        protected const bool m_bDefaultSnapEnabled = false;
        protected const double m_dDefaultSnapTolerance = 10;


        /// <summary>
        /// Matches the initial value of m_eEnabledVertAngles: only the 0-degree plane is enabled.
        /// </summary>
        protected const SnapAngles m_eDefaultEnabledVertAngles = SnapAngles.a0;

        #region Internal-Variables


        /// <summary>
        /// Automatic snapping of mouse rotation to specific angles.
        /// </summary> 
        internal bool m_bSnapEnabled;

        /// <summary>
        /// Lazily built cache of enabled angles in degrees; null means Angles() must rebuild it.
        /// </summary>
        private System.Collections.Generic.List<double> m_lVertAngles;

        /// <summary>
        /// Angle or orientation tolerance, to which the mouse rotation will snap.
        /// </summary>
        internal double m_dSnapTolerance = m_dDefaultSnapTolerance;
        #endregion

        /// <summary>
        /// Starts with only a0 set, so SnapToVertAngle0 reads true and SnapToVertAngle45 reads
        /// false on a new object.
        /// </summary>
        private SnapAngles m_eEnabledVertAngles = SnapAngles.a0;

        public MouseRotateSnappingOptions()
        { }

        [Description("Constructor.")]
        public MouseRotateSnappingOptions(View3DBase owner)
            : base(owner)
        {
            IT = owner;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Defines if the snapping is enabled or not.
        /// </summary>
        [Description("Defines if the snapping is enabled or not.")]
        [DefaultValue(false)]
        public bool SnapEnabled
        {
            get { return m_bSnapEnabled; }
            set
            {
                m_bSnapEnabled = value;
            }
        }

        /// <summary>
        /// Angle or orientation tolerance, to which the mouse rotation will snap.
        /// </summary>
        [Description("Tolerance of the snapping in degrees.")]
        [DefaultValue(m_dDefaultSnapTolerance)]
        public double SnapTolerance
        {
            get { return m_dSnapTolerance; }
            set
            {
                m_dSnapTolerance = value;
            }
        }


        [Description("Snap to vertical plane of angle 0.")]
        [DefaultValue("false")]
        public bool SnapToVertAngle0
        {
            get { return GetSnapAngleTo(SnapAngles.a0); }
            set { SetSnapAngleTo(SnapAngles.a0, value); }
        }


        [Description("Snap to vertical plane of angle 45.")]
        [DefaultValue("false")]
        public bool SnapToVertAngle45
        {
            get { return GetSnapAngleTo(SnapAngles.a45); }
            set { SetSnapAngleTo(SnapAngles.a45, value); }
        }

        /// <summary>
        /// Each angle owns one bit so several can be enabled together, e.g. a0 | a45 = 0b0011; none
        /// is the empty set and is never turned into an angle.
        /// </summary>
        [System.Flags]
        protected internal enum SnapAngles
        {
            none = 0,
            a0 = 0b0001,
            a45 = 0b0010
        }

        /// <summary>
        /// HasFlag is true when every bit of angle is set, so passing none always returns true.
        /// </summary>
        internal bool GetSnapAngleTo(SnapAngles angle)
        {
            return m_eEnabledVertAngles.HasFlag(angle);
        }

        /// <summary>
        /// Only the given bit changes: from 0b0001, enabling a45 gives 0b0011, then disabling a0
        /// gives 0b0010. Dropping the cache is required, or Angles() would keep returning the list
        /// built for the old bits.
        /// </summary>
        internal void SetSnapAngleTo(SnapAngles angle, bool enabled)
        {
            if (enabled)
            {
                m_eEnabledVertAngles |= angle;
            }
            else
            {
                m_eEnabledVertAngles &= ~angle;
            }
            m_lVertAngles = null;
        }

        /// <summary>
        /// Maps one single-bit value to degrees; any other value, such as none or a combination,
        /// yields -1.0. Angles() passes only a0 or a45 here.
        /// </summary>
        private double AngleOf(SnapAngles angle)
        {
            switch (angle)
            {
                case SnapAngles.a0: return 0;
                case SnapAngles.a45: return 45;
            }
            return -1.0;
        }

        internal System.Collections.Generic.List<double> Angles()
        {
            if (m_lVertAngles == null)
            {
                m_lVertAngles = new System.Collections.Generic.List<double>();
                // GetValues yields the defined members in ascending order, so with both bits set
                // the list is {0, 45}.
                foreach (SnapAngles angle in (SnapAngles[])System.Enum.GetValues(typeof(SnapAngles)))
                {
                    if (angle != SnapAngles.none && m_eEnabledVertAngles.HasFlag(angle))
                    {
                        m_lVertAngles.Add(AngleOf(angle));
                    }
                }
            }
            // Returns the cached list object itself, so the same instance is handed out until
            // SetSnapAngleTo clears it.
            return m_lVertAngles;
        }


        #region ____ToString-method___

        public override string ToString()
        {
            return "";
        }
        #endregion
    }
}
