using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Axes;
// Forms timer
using System.Windows.Forms;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary> Auto Y scale options class. </summary>

    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Serializable]
    [Description("Auto Y scale fit options class.")]
    public class AutoYFit : ChartNode
    {
        /// <summary>
        /// The timer is only started by the Enabled setter; the value set here stays in the field
        /// until then.
        /// </summary>
        internal bool m_bEnabled;
        internal bool m_bTargetAllYAxes = true;
        internal double m_dMarginPercent = 5.0;
        /// <summary>
        /// Cast to int when copied to the timer interval, so values above int.MaxValue turn
        /// negative there.
        /// </summary>
        internal uint m_uiUpdateIntervalMs = 100;
        internal bool m_bThorough = true;
        /// <summary>
        /// The timer is not serialized; OnDeserialized creates a new one so the node works after
        /// loading.
        /// </summary>
        [NonSerialized]
        internal Timer m_timerAutoYFit;

        /// <summary> Constructor. </summary>
        public AutoYFit()
        {
            _INIT();
        }

        /// <summary> Constructor. </summary>
        [Description("Constructor.")]
        public AutoYFit(IChartNode owner)
            : base(owner)
        {
            _INIT();
        }

        /// <summary>
        /// Shared by both constructors so each instance owns exactly one timer with the tick
        /// handler attached.
        /// </summary>
        void _INIT()
        {
            // AutoYFit timer.
            m_timerAutoYFit = new System.Windows.Forms.Timer();
            m_timerAutoYFit.Tick += this.m_timerAutoYFit_Tick;
        }

        /// <summary> Dispose method. </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose AutoY timer.
                if (m_timerAutoYFit != null)
                {
                    // Stopped and unhooked before disposing so no queued tick can reach this node
                    // afterwards.
                    m_timerAutoYFit.Stop();
                    m_timerAutoYFit.Tick -= this.m_timerAutoYFit_Tick;
                    m_timerAutoYFit.Dispose();
                }
            }

            // These are reset even when disposing is false, so Enabled reads false after any
            // dispose.
            m_bEnabled = false;
            m_timerAutoYFit = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Each tick only raises a change notification with code 8; the fit itself is done by
        /// whoever handles that change.
        /// </summary>
        private void m_timerAutoYFit_Tick(object sender, EventArgs e)
        {
            // Signal auto Y fit change.
            Change_(this, this, 8u, "");
        }

        /// <summary> OnDeserialized method. </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // AutoYFit timer.
            m_timerAutoYFit = new System.Windows.Forms.Timer();
            // Needed because the timer field is skipped by serialization and is null after
            // loading.
            m_timerAutoYFit.Tick += this.m_timerAutoYFit_Tick;
            m_timerAutoYFit.Interval = (int)m_uiUpdateIntervalMs;
            m_timerAutoYFit.Enabled = m_bEnabled;
        }

        /// <summary> Serializable node shouldn't return strings like this since such string could contain ',' character
	    /// and thus result in invalid serialization. </summary>
        public override string ToString()
        {
            // An empty string keeps comma-bearing text out of the serialized form, as the summary
            // above explains.
            return "";
        }

        #region Properties

        /// <summary> Is automatic Y fitting enabled. </summary>
        [Description("Is automatic Y fitting enabled.")]
        [DefaultValue(false)]
        public bool Enabled
        { get { return m_bEnabled; } set { m_bEnabled = value; m_timerAutoYFit.Interval = (int)m_uiUpdateIntervalMs; m_timerAutoYFit.Enabled = value; } }

        /// <summary> If this is set, auto Y fit is done for all Y axes. If this is not set, auto Y fit targets
	    /// only Y axes having AllowAutoYFit true. </summary>
        [Description("If this is set, auto Y fit is done for all Y axes. If this is not set, auto Y fit targets only Y axes having AllowAutoYFit true.")]
        [DefaultValue(true)]
        public bool TargetAllYAxes
        { get { return m_bTargetAllYAxes; } set { m_bTargetAllYAxes = value; } }

        /// <summary> Margin in percents of min...max range. </summary>
        [Description("Margin in percents of min...max range.")]
        [DefaultValue(5.0)]
        public double MarginPercents
        { get { return m_dMarginPercent; } set { if (value < 0) value = 0; if (value > 50) value = 50; m_dMarginPercent = value; } }

        /// <summary> Update interval in miliscenods. </summary>
        [DefaultValue(typeof(uint), "100")]
        [Description("Auto Y scale update interval in milliseconds.")]
        public uint UpdateInterval
        { get { return m_uiUpdateIntervalMs; } set { m_uiUpdateIntervalMs = value; m_timerAutoYFit.Interval = (int)m_uiUpdateIntervalMs; } }

        /// <summary> By using thorough detect method, all series point in visible X range are searched. </summary>
        [DefaultValue(true)]
        [Description("By using thorough detect method, all series point in visible X range are searched.")]
        public bool Thorough
        { get { return m_bThorough; } set { m_bThorough = value; } }

        #endregion Properties
    }
}
