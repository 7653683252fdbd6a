using System;
using System.ComponentModel;
using System.Runtime.Serialization;

// Timer.
using System.Windows.Forms;

namespace Arction.LightningChartUltimate.Views.ViewXY
{
    /// <summary>
    /// Auto Y scale fit options.
    /// </summary>
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Serializable()]
    [Description("Auto Y scale fit options class.")]
    public class AutoYFit : ChartNode
    {
        /// <summary>
        /// Enabled.
        /// </summary>
        internal bool m_bEnabled;

        /// <summary>
        /// Target all Y axes.
        /// </summary>
        internal bool m_bTargetAllYAxes = true;

        /// <summary>
        /// Margin percents.
        /// </summary>
        internal double m_dMarginPercent = 5;

        /// <summary>
        /// Update interval in ms.
        /// </summary>
        internal uint m_uiUpdateIntervalMS = 100;

        /// <summary>
        /// Timer.
        /// </summary>
        [NonSerialized()]
        internal System.Windows.Forms.Timer m_timerUpdate;

        /// <summary>
        /// Thorough.
        /// </summary>
        internal bool m_bThorough = true;

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public AutoYFit()
        {
            // Both constructors create the timer through Construct. The Forms timer starts
            // disabled and stays disabled until Enabled is set to true.
            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public AutoYFit(IChartNode owner)
            :
            base(owner)
        {
            Construct();
        }

        /// <summary>
        /// Creates the sub-components like the update timer.
        /// </summary>
        private void Construct()
        {
            m_timerUpdate = new System.Windows.Forms.Timer();
            // The handler is attached once per timer instance. Dispose removes it before disposing
            // the timer.
            m_timerUpdate.Tick += new EventHandler(_OnUpdatePulse);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~AutoYFit()
        {
            Dispose();
        }

        /// <summary>
        /// Dispose the update timer.
        /// </summary>
        public void Dispose()
        {
            // Nulling the field makes repeated calls do nothing. The Enabled and UpdateInterval
            // setters write to the timer without a null check, so they must not be used after
            // this.
            if (m_timerUpdate != null)
            {
                m_timerUpdate.Tick -= _OnUpdatePulse;
                m_timerUpdate.Dispose();
                m_timerUpdate = null;
            }
        }

        /// <summary>
        /// Update pulse.
        /// </summary>
        private void _OnUpdatePulse(object sender, System.EventArgs e)
        {
            // Update scale.
            ChildPropertyChanged(this, this, 8u, "");
        }

        /// <summary>
        /// Handle deserialization.
        /// </summary>
        [OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Create timer if needed.
            if (m_timerUpdate == null)
            {
                // The timer field is not serialized, and the formatter does not run constructors,
                // so the timer is rebuilt here. It takes the stored interval and enabled state.
                m_timerUpdate = new System.Windows.Forms.Timer();
                m_timerUpdate.Tick += new EventHandler(_OnUpdatePulse);
                m_timerUpdate.Interval = (int)m_uiUpdateIntervalMS;
                m_timerUpdate.Enabled = m_bEnabled;
            }

            // Set owners.
            SetSubNodeOwners(this);
        }

        #endregion

        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            return ("");
        }

        #region Auto-Properties
        /// <summary>
        /// Enabled.
        /// </summary>
        [DefaultValue(false)]
        [Description("Is automatic Y fitting enabled.")]
        public bool Enabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                // The interval is copied again before enabling, so the timer always starts with
                // the current UpdateInterval. Forms timer ticks come through the message loop of
                // the thread that created the timer.
                m_bEnabled = value;

                // Set this to timer also.
                m_timerUpdate.Interval = (int)m_uiUpdateIntervalMS;
                m_timerUpdate.Enabled = value;
            }
        }

        /// <summary>
        /// Target all Y axes.
        /// </summary>
        [DefaultValue(true)]
        [Description("If this is set, auto Y fit is done for all Y axes. If this is not set, auto Y fit targets only Y axes having AllowAutoYFit true.")]
        public bool TargetAllYAxes
        {
            get
            {
                return m_bTargetAllYAxes;
            }
            set
            {
                m_bTargetAllYAxes = value;
            }
        }

        /// <summary>
        /// Margin percents.
        /// </summary>
        [DefaultValue(typeof(double), "5")]
        [Description("Margin in percents of min...max range.")]
        public double MarginPercents
        {
            get
            {
                return m_dMarginPercent;
            }
            set
            {
                // Clamped to 0...50: -3 stores 0 and 80 stores 50.
                if (value < 0) value = 0;
                else if (value > 50) value = 50;
                m_dMarginPercent = value;
            }
        }

        /// <summary>
        /// Update interval in ms.
        /// </summary>
        [DefaultValue(typeof(uint), "100")]
        [Description("Auto Y scale update interval in milliseconds.")]
        public uint UpdateInterval
        {
            get
            {
                return m_uiUpdateIntervalMS;
            }
            set
            {
                // A new interval takes effect on the running timer at once. Keep it between 1 and
                // int.MaxValue: the Forms timer rejects intervals below 1, and larger uint values
                // turn negative in the int cast.
                m_uiUpdateIntervalMS = value;

                // Update timer
                m_timerUpdate.Interval = (int)m_uiUpdateIntervalMS;
            }
        }

        /// <summary>
        /// Get is thorough.
        /// </summary>
        [DefaultValue(true)]
        [Description("By using thorough detect method, all series point in visible X range are searched.")]
        public bool Thorough
        {
            get
            {
                return m_bThorough;
            }
            set
            {
                m_bThorough = value;
            }
        }

        
        #endregion

    }
}
