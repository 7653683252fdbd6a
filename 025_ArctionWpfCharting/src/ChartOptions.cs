/*
 * Holds chart-wide option flags, each kept in an internal field behind a public property. The
 * setters for ShowDebugData, ShowHints, MouseInteraction and RaiseEventsAfterDraw call
 * NotifyChanged with this node as both arguments; the other setters only store the value. Some
 * setters also reach into the parent chart: switching the renderer's image presentation,
 * refreshing hints, or clearing a captured object. After deserialization the instance is passed to
 * RestoreAfterDeserialization.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting
{
    [System.ComponentModel.TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Serializable()]
    public partial class ChartOptions : ChartNode
    {
        /// <summary>
        /// Initial value of m_ShowHints. The DefaultValue attribute on ShowHints names
        /// HintsVisible.Always directly, so the two must be changed together.
        /// </summary>
        private const HintsVisible DefaultShowHints = HintsVisible.Always;

        /// <summary>The chart the options belong to (null when they have no owner).</summary>
        internal LightningChart Parent
        {
            get { return B; }
        }

        /// <summary>
        /// The owner goes to the base node. The parameterless constructor passes null, so the
        /// options have no parent and every parent-dependent step in the setters is skipped.
        /// </summary>
        public ChartOptions(Arction.Wpf.Charting.IChartNode owner) : base(owner)
        {
        }
        public ChartOptions()
            : this(null)
        {
        }
        public override string ToString()
        {
            return "";
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        [System.Runtime.Serialization.OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Runs after the serializer has filled the fields directly, without the property
            // setters, so none of their notifications or parent updates happen during
            // deserialization.
            RestoreAfterDeserialization(this);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool FallbackWpfImagePresentation
        {
            get { return m_bFallbackWpfImagePresentation; }
            set { 
                // The field is stored first, so the value is kept even when there is no parent or
                // renderer to apply it to.
                m_bFallbackWpfImagePresentation = value;
                // The type check makes the cast below non-null. The renderer uses D3DImage exactly
                // when fallback is off: setting true sets UseD3DImage to false.
                if (this.Parent != null && this.Parent.m_rd != null && this.Parent.m_rd is Arction.RenderingDefinitions.IDebugRE)
                {
                    (this.Parent.m_rd as Arction.RenderingDefinitions.IDebugRE).UseD3DImage = !m_bFallbackWpfImagePresentation;
                }
            }
        }
        internal bool m_bFallbackWpfImagePresentation = false;


        [Category("Chart")]
        [Description("Defines if the chart reacts to wheel events without focus.")]
        [DefaultValue(false)]
        public bool WheelRequiresFocus
        {
            get { return m_bWheelRequiresFocus; }
            // Only stored; unlike ShowDebugData, no change notification is raised.
            set { m_bWheelRequiresFocus = value; }
        }
        internal bool m_bWheelRequiresFocus = false;

        [DefaultValue(true)]
        [Description("Allow internal mouse cursor change.")]
        [Category("Chart")]
        public bool AllowInternalMouseCursorChange
        {
            get { return m_bAllowInternalMouseCursorChange; }
            // Only stored, with no notification.
            set { m_bAllowInternalMouseCursorChange = value; }
        }
        internal bool m_bAllowInternalMouseCursorChange = true;

        [Description("Controls showing debugging information on chart.")]
        [DefaultValue(false)]
        [Category("Chart")]
        public bool ShowDebugData
        {
            get { return m_bShowDebugData; }
            set
            {
                m_bShowDebugData = value;
                // The change is reported with this node as both arguments, a zero and a null.
                NotifyChanged(this, this, 0, null);
            }
        }
        internal bool m_bShowDebugData = false;

        [Category("Chart")]
        [Description("Selects when to show hints about the use of some critical properties.")]
        [DefaultValue(HintsVisible.Always)]
        public HintsVisible ShowHints
        {
            get { return m_ShowHints; }
            set
            {
                m_ShowHints = value;
                // Hints on the parent are refreshed before the change notification. Without a
                // parent, only the notification is raised.
                if (Parent != null)
                    Parent.UpdateHints();
                NotifyChanged(this, this, 0, null);
            }
        }
        internal Arction.Wpf.Charting.HintsVisible m_ShowHints = DefaultShowHints;

        [DefaultValue(false)]
        [Category("Chart")]
        [Description("Throw chart exceptions on all ChartMessage events with a MessageSeverity above Warning.")]
        public bool ThrowChartExceptions
        {
            get { return m_bThrowOnError; }
            // Only stored, with no notification.
            set { m_bThrowOnError = value; }
        }
        internal bool m_bThrowOnError = false;

        [Category("Chart")]
        [DefaultValue(true)]
        [Description("Allow mouse interaction.")]
        public bool MouseInteraction
        {
            get { return m_bMouseInteraction; }
            set
            {
                m_bMouseInteraction = value;
                // Runs only when interaction is turned off. Each link in the chain is
                // null-checked, and clearing CapturedObject leaves no object captured. Turning
                // interaction on leaves the capture untouched.
                if (!m_bMouseInteraction && Parent != null && Parent.m_viewXY != null && Parent.m_viewXY.m_map != null)
                    Parent.m_viewXY.m_map.CapturedObject = null;
                NotifyChanged(this, this, 0, null);
            }
        }
        internal bool m_bMouseInteraction = true;

        [DefaultValue(false)]
        [Category("Chart")]
        [Description("Defines if raising certain events is delayed until end of the frame.")]
        public bool RaiseEventsAfterDraw
        {
            get { return m_bRaiseEventsAfterDraw; }
            // The new value is stored and then reported through NotifyChanged.
            set { m_bRaiseEventsAfterDraw = value;
                NotifyChanged(this, this, 0, null);
            }
        }
        internal bool m_bRaiseEventsAfterDraw = false;

        [DefaultValue(false)]
        [Category("Chart")]
        [Description("Enable LightningChart resizing / repositioning")]
        public bool AllowDPIChangeInduceWindowResize
        {
            get { return m_bAllowDPIChangeInduceWindowResize; }
            // Only stored, with no notification.
            set { m_bAllowDPIChangeInduceWindowResize = value; }
        }
        internal bool m_bAllowDPIChangeInduceWindowResize = false;

        [Category("Chart")]
        [Description("Allows setting a minimum ChartMessage MessageSeverity level. Messages with a MessageSeverity below the minimum level will not be sent to the user.")]
        [DefaultValue(MessageSeverity.Warning)]
        public MessageSeverity ChartMessageMinimumLevel
        {
            get { return m_eChartMessageMinimumLevel; }
            // Only stored, with no notification. The default matches the field initializer below:
            // Warning.
            set { m_eChartMessageMinimumLevel = value; }
        }
        internal Arction.RenderingDefinitions.MessageSeverity m_eChartMessageMinimumLevel = MessageSeverity.Warning;
    }
}
