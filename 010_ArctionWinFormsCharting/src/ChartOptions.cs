/*
 * Holds chart-wide option flags in internal fields and exposes them as designer-annotated
 * properties whose defaults match the field initializers. Some setters only store the value.
 * Others call NotifyChange to report the change through the node. ShowHints also clears the
 * chart's error messages, and turning MouseInteraction off drops the XY view map's mouse handling
 * logic. Setters that reach the chart through baseGraph check it for null first, since options can
 * exist without an owner.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// ChartOptions defines global properties of the chart.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public partial class ChartOptions : ChartNode
    {
        /// <summary>The chart these options belong to (the node's chart, under the name the setters use).</summary>
        private LightningChartUltimate baseGraph
        {
            get { return m_chart; }
        }

        /// <summary>
        /// The same constant feeds the m_ShowHints initializer and the ShowHints DefaultValue
        /// attribute, so the two cannot drift apart.
        /// </summary>
        [NonSerialized]
        const HintsVisible HINTS_DEFAULT_VALUE = HintsVisible.Always;

        /// <summary>
        /// Fields are internal, so code elsewhere in the assembly can read them directly without
        /// going through the properties.
        /// </summary>
        internal bool m_bWheelRequiresFocus = false;
        internal bool m_bShowDebugData = false;
        internal bool m_bAllowInternalMouseCursorChange = true;
        internal HintsVisible m_ShowHints = HINTS_DEFAULT_VALUE;
        internal bool m_bThrowOnError = false;
        internal bool m_bAllowDPIChangeInduceWindowResize = false;
        internal bool m_bRaiseEventsAfterDraw = false;

        internal bool m_bMouseInteraction = true;
        
        /// <summary>
        /// Starts at Warning, the same value the property's DefaultValue attribute declares.
        /// </summary>
        internal MessageSeverity m_eChartMessageMinimumLevel = MessageSeverity.Warning;

        /// <summary>
        /// Passes the owner on to ChartNode, which supplies m_chart and NotifyChange.
        /// </summary>
        public ChartOptions(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Creates options with a null owner.
        /// </summary>
        public ChartOptions()
            : this(null)
        {
        }

        /// <summary>
        /// Returns an empty string instead of the type name that object.ToString would give.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Serialization Support

        /// <summary>
        /// Runs after deserialization, but there is nothing to rebuild, because every field is a
        /// plain value serialized as is.
        /// </summary>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {

        }

        #endregion  Serialization Support

        [Category("Chart")]
        [Description("Defines if the chart reacts to wheel events without focus.")]
        [DefaultValue(false)]
        public bool WheelRequiresFocus
        {
            get
            {
                return m_bWheelRequiresFocus;
            }
            set
            {
                m_bWheelRequiresFocus = value;
            }
        }

        [Category("Chart")]
        [Description("Allow internal mouse cursor change.")]
        [DefaultValue(true)]
        public bool AllowInternalMouseCursorChange
        {
            get
            {
                return m_bAllowInternalMouseCursorChange;
            }
            set
            {
                m_bAllowInternalMouseCursorChange = value;
            }
        }

        [Description("Controls showing debugging information on chart.")]
        [Category("Chart")]
        [DefaultValue(false)]
        public bool ShowDebugData
        {
            get
            {
                return m_bShowDebugData;
            }
            set
            {
                m_bShowDebugData = value;
                // Reports the change through the node. The WheelRequiresFocus,
                // AllowInternalMouseCursorChange, ThrowChartExceptions,
                // AllowDPIChangeInduceWindowResize and ChartMessageMinimumLevel setters do not
                // make this call.
                NotifyChange(this, this);
            }
        }

        [Description("Selects when to show hints about the use of some critical properties.")]
        [Category("Chart")]
        [DefaultValue(HINTS_DEFAULT_VALUE)]
        public HintsVisible ShowHints
        {
            get
            {
                return m_ShowHints;
            }
            set
            {
                m_ShowHints = value;
                // When a chart is attached, the messages it has already gathered are reset after
                // the hint mode changes. Without a chart, only the field and the notification are
                // updated.
                if (baseGraph != null)
                {
                    baseGraph.ResetErrorMessages();
                }
                NotifyChange(this, this);
            }
        }

        [Description("Throw chart exceptions on all ChartMessage events with a MessageSeverity above Warning.")]
        [Category("Chart")]
        [DefaultValue(false)]
        public bool ThrowChartExceptions
        {
            get
            {
                return m_bThrowOnError;
            }
            set
            {
                // Stored without NotifyChange, so setting it raises no change notification.
                m_bThrowOnError = value;
            }
        }

        [Category("Chart")]
            [Description("Allow mouse interaction.")]
            [DefaultValue(true)]
        public bool MouseInteraction
        {
            get
            {
                return m_bMouseInteraction;
            }
            set
            {
                m_bMouseInteraction = value;

                // Only switching interaction off touches the map. Setting it to true leaves the
                // mouse handling logic as it is.
                if (this.m_bMouseInteraction == false)
                {
                    // Each link is null-checked, because the chart, its XY view or the view's map
                    // may not exist yet.
                    if (this.baseGraph != null && this.baseGraph.m_viewXY != null && this.baseGraph.m_viewXY.m_map != null)
                    {
                        this.baseGraph.m_viewXY.m_map.m_mouseHandlingLogic = null;
                    }
                }
                
                NotifyChange(this, this);
            }
        }

    
        [Category("Chart")]
        [Description("Defines if raising certain events is delayed until end of the frame.")]
        [DefaultValue(false)]
        public bool RaiseEventsAfterDraw
        {
            get
            {
                return m_bRaiseEventsAfterDraw;
            }
            set
            {
                m_bRaiseEventsAfterDraw = value;
                // Unlike AllowDPIChangeInduceWindowResize below, this flag notifies on change.
                NotifyChange(this, this);
            }
        }

        [Category("Chart")]
        [Description("Enable LightningChart resizing / repositioning")]
        [DefaultValue(false)]
        public bool AllowDPIChangeInduceWindowResize
        {
            get
            {
                return m_bAllowDPIChangeInduceWindowResize;
            }
            set
            {
                m_bAllowDPIChangeInduceWindowResize = value;
            }
        }

        [Description("Allows setting a minimum ChartMessage MessageSeverity level. Messages with a MessageSeverity below the minimum level will not be sent to the user.")]
        [Category("Chart")]
        [DefaultValue(MessageSeverity.Warning)]
        public MessageSeverity ChartMessageMinimumLevel
        {
            get
            {
                return m_eChartMessageMinimumLevel;
            }
            set
            {
                // Stored without NotifyChange. For example, setting Error leaves the value in the
                // field with no change notification raised.
                m_eChartMessageMinimumLevel = value;
            }
        }
    }
}
