/*
 * Holds chart-wide option flags as WPF dependency properties on a chart node and mirrors each
 * value into an internal m_ field. Each property's static change callback copies the new value
 * into its field. Several callbacks then call the inherited Decomposition with this node, and the
 * ShowHints callback first asks the root node to refresh hint visibility. Some getters read the
 * mirror field and others call GetValue, so the two stay in step only through these callbacks.
 * FallbackWpfImagePresentation is a plain property whose setter pushes its value straight to the
 * chart's rendering object.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.BindableCharting.TypeConverters;
using System.Runtime.Serialization;

namespace Arction.Wpf.BindableCharting
{
	/// <summary>   
	/// Encapsulates all chart wide options into a TypeConverter based ChartNode
	/// </summary>
	[
	Serializable,
	TypeConverter(typeof(GeneralTypeConverter))
    ]
	public class ChartOptions : ChartNode
	{
		/// <summary>
		/// Passes the owning node to the base node; the parameterless constructor below passes
		/// null, so those options start without an owner.
		/// </summary>
		public ChartOptions(IChartNode owner) : base(owner)
		{

		}
		/// <summary>
		/// The default, parameterless constructor for the ChartOptionsvalue
		/// </summary>
		public ChartOptions() : this(null)
		{

		}

        /// <summary>
        /// The metadata default here is false, and so is the initializer of m_bWheelRequiresFocus.
        /// The change callback is not raised for a metadata default, so the field is right before
        /// the first set only while both defaults agree. The same pairing holds for every property
        /// and field below.
        /// </summary>
        public static readonly DependencyProperty WheelRequiresFocusProperty =
           DependencyProperty.Register("WheelRequiresFocus", typeof(bool), typeof(ChartOptions),
                                       new PropertyMetadata(false, WheelRequiresFocusChanged));

        /// <summary>
        /// Written in this class only by WheelRequiresFocusChanged and by ClonePrivates.
        /// </summary>
        internal bool m_bWheelRequiresFocus = false;

        public static readonly DependencyProperty AllowInternalMouseCursorChangeProperty =
            DependencyProperty.Register("AllowInternalMouseCursorChange", typeof(bool), typeof(ChartOptions),
                                       new PropertyMetadata(true, AllowInternalMouseCursorChangeChanged));
        internal bool m_bAllowInternalMouseCursorChange = true;


        public static readonly DependencyProperty ShowDebugDataProperty =
            DependencyProperty.Register("ShowDebugData", typeof(bool), typeof(ChartOptions),
                                       new PropertyMetadata(false, ShowDebugDataChanged));

        internal bool m_bShowDebugData = false;

        public static readonly DependencyProperty ShowHintsProperty =
            DependencyProperty.Register("ShowHints", typeof(HintsVisible), typeof(ChartOptions),
                                       new PropertyMetadata(HintsVisible.Always, ShowHintsChanged));

        internal HintsVisible m_ShowHints = HintsVisible.Always;

        public static readonly DependencyProperty ThrowChartExceptionsProperty =
            DependencyProperty.Register("ThrowChartExceptions", typeof(bool), typeof(ChartOptions),
                                       new PropertyMetadata(false, ThrowChartExceptionsChanged));

        internal bool m_bThrowOnError = false;

        public static readonly DependencyProperty MouseInteractionProperty =
            DependencyProperty.Register("MouseInteraction", typeof(bool), typeof(ChartOptions),
                                       new PropertyMetadata(true, MouseInteractionChanged));

        internal bool m_bMouseInteraction = true;

        public static readonly DependencyProperty RaiseEventsAfterDrawProperty =
            DependencyProperty.Register("RaiseEventsAfterDraw", typeof(bool), typeof(ChartOptions),
                                       new PropertyMetadata(false, RaiseEventsAfterDrawChanged));

        internal bool m_bRaiseEventsAfterDraw = false;

        public static readonly DependencyProperty AllowDPIChangeInduceWindowResizeProperty =
            DependencyProperty.Register("AllowDPIChangeInduceWindowResize", typeof(bool), typeof(ChartOptions),
                                       new PropertyMetadata(false, AllowDPIChangeInduceWindowResizeChanged));

		internal bool m_bAllowDPIChangeInduceWindowResize = false;


		public static readonly DependencyProperty ChartMessageMinimumLevelProperty =
			DependencyProperty.Register("ChartMessageMinimumLevel", typeof(MessageSeverity), typeof(ChartOptions),
									   new PropertyMetadata(MessageSeverity.Warning, ChartMessageMinimumLevelChanged));

		internal MessageSeverity m_eChartMessageMinimumLevel = MessageSeverity.Warning;




		/// <summary>
		/// Always returns an empty string, whatever the option values are.
		/// </summary>
		public override string ToString()
		{
			return "";
		}
		/// <summary>
		/// Adds nothing of its own and only forwards to the base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		/// <summary>
		/// Runs once deserialization of this object has finished, and hands the node to the
		/// inherited HookAfterDeserialization.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			HookAfterDeserialization(this);
		}

		/// <summary>
		/// This is not a dependency property, so it cannot be bound or styled, and its value lives
		/// only in this field.
		/// </summary>
		internal bool m_bFallbackWpfImagePresentation = false;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool FallbackWpfImagePresentation
		{
			get
			{
				return this.m_bFallbackWpfImagePresentation;
			}
			set
			{
				this.m_bFallbackWpfImagePresentation = value;
				// With no chart attached, only the field is stored. The renderer is updated only
				// when the chart and its m_rd both exist and m_rd implements IDebugRE. For
				// example, setting true sets UseD3DImage to false.
				if (null != this.Chart)
				{
					if (null != this.Chart.m_rd)
					{
						if (this.Chart.m_rd is Arction.RenderingDefinitions.IDebugRE)
						{
							(this.Chart.m_rd as Arction.RenderingDefinitions.IDebugRE).UseD3DImage = !this.m_bFallbackWpfImagePresentation;
						}
					}
				}
			}
		}


        [DefaultValue(false)]
        [Category("Chart")]
        public bool WheelRequiresFocus
        {
            get { return (bool)this.GetValue(WheelRequiresFocusProperty); }
            set
            {
                this.SetValue(WheelRequiresFocusProperty, value);
            }
        }

		private static void WheelRequiresFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ChartOptions).m_bWheelRequiresFocus = (bool)(e.NewValue);
        }

        /// <summary>
        /// Determines if changing mouse cursor is allowed or not.
        /// </summary>
        [Description("Allow internal mouse cursor change.")]
        [Category("Chart")]
        [DefaultValue(true)]
        public bool AllowInternalMouseCursorChange
        {
            get { return (bool)this.GetValue(AllowInternalMouseCursorChangeProperty); }
            set
            {
                this.SetValue(AllowInternalMouseCursorChangeProperty, value);
            }
        }

        static void AllowInternalMouseCursorChangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Returns early when the old and new values are the same object reference; otherwise
            // the mirror field takes the new value.
            if (object.ReferenceEquals(e.NewValue, e.OldValue))
                return;

            ChartOptions dco = (ChartOptions)d;
            dco.m_bAllowInternalMouseCursorChange = (bool)e.NewValue;
        }


        [Description("Controls showing debugging information on chart.")]
        [DefaultValue(false)]
        [Category("Chart")]
        public bool ShowDebugData
        {
            // Reads the mirror field rather than GetValue, so it returns the value last passed
            // through ShowDebugDataChanged.
            get
            {
                return m_bShowDebugData;
            }
            set
            {
                this.SetValue(ShowDebugDataProperty, value);
            }
        }

        static void ShowDebugDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChartOptions c = d as ChartOptions;
            c.m_bShowDebugData = (bool)e.NewValue;
            // Unlike the wheel and cursor callbacks, this one follows the field update with the
            // inherited Decomposition, passing this node twice and zero and null as the last two
            // arguments.
            c.Decomposition(c, c, 0, null);
        }


        [DefaultValue(HintsVisible.Always)]
        [Category("Chart")]
        [Description("Selects when to show hints about the use of some critical properties.")]
        public HintsVisible ShowHints
        {
            get
            {
                return m_ShowHints;
            }
            set
            {
                this.SetValue(ShowHintsProperty, value);
            }
        }

        static void ShowHintsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChartOptions dco = (ChartOptions)d;
            dco.m_ShowHints = (HintsVisible)e.NewValue;

            // RootNode may be null; the hint refresh is then skipped, but Decomposition below
            // still runs.
            if (dco.RootNode != null)
            {
                dco.RootNode.InvalidateHintsVisibility();
            }

            dco.Decomposition(dco, dco, 0, null);
        }


        [DefaultValue(false)]
        [Category("Chart")]
        [Description("Throw/don't throw chart exceptions.")]
        public bool ThrowChartExceptions
        {
            get
            {
                // Reads through GetValue, while other code in this class keeps m_bThrowOnError in
                // step through the callback.
                return (bool)(this.GetValue(ThrowChartExceptionsProperty));
            }
            set
            {
                this.SetValue(ThrowChartExceptionsProperty, value);
            }
        }

        internal static void ThrowChartExceptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (object.ReferenceEquals(e.NewValue, e.OldValue))
                return;
            ChartOptions dco = (ChartOptions)d;
            dco.m_bThrowOnError = (bool)e.NewValue;
        }

		[DefaultValue(false)]
		[Category("Chart")]
		[Description("Allow/don't allow LightningChart automatic resize")]
		public bool AllowDPIChangeInduceWindowResize
		{
			get
			{
				return (bool)(this.GetValue(AllowDPIChangeInduceWindowResizeProperty));
			}
			set
			{
				this.SetValue(AllowDPIChangeInduceWindowResizeProperty, value);
			}
		}

		internal static void AllowDPIChangeInduceWindowResizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (object.ReferenceEquals(e.NewValue, e.OldValue))
				return;
			ChartOptions dco = (ChartOptions)d;
			dco.m_bAllowDPIChangeInduceWindowResize = (bool)e.NewValue;
		}


        [DefaultValue(true)]
        [Category("Chart")]
        [Description("Allow mouse interaction")]
        public bool MouseInteraction
        {
            get
            {
                return (bool)(this.GetValue(MouseInteractionProperty));
            }
            set
            {
                this.SetValue(MouseInteractionProperty, value);
            }
        }

        internal static void MouseInteractionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (object.ReferenceEquals(e.NewValue, e.OldValue))
                return;
            ChartOptions dco = (ChartOptions)d;
            bool b = (bool)e.NewValue;
            // A second guard compares against the mirror field, so both the animator reset and
            // Decomposition are skipped when the value has not changed.
            if (dco.m_bMouseInteraction == b)
                return;
            dco.m_bMouseInteraction = b;
            // Disabling interaction clears m_animatorCB on the XY view's map, checking each link
            // of the chain for null first. Enabling again does not restore it, and Decomposition
            // runs in both directions.
            if (!b)
            {
                if (dco.Chart != null)
                {
                    if (dco.Chart.m_viewXY != null)
                    {
                        if (null != dco.Chart.m_viewXY.m_map)
                        {
                            dco.Chart.m_viewXY.m_map.m_animatorCB = null;
                        }
                    }
                }
            }

            dco.Decomposition(dco, dco, 0, null);
        }


		/// <summary>
		/// The default is Warning, which matches the initializer of m_eChartMessageMinimumLevel.
		/// </summary>
		[DefaultValue(MessageSeverity.Warning)]
		[Category("Chart")]
		[Description("Allows setting a minimum ChartMessage MessageSeverity level. Messages with a MessageSeverity below the minimum level will not be sent to the user.")]
		public MessageSeverity ChartMessageMinimumLevel
		{
			get
			{
				return (MessageSeverity)(this.GetValue(ChartMessageMinimumLevelProperty));
			}
			set
			{
				this.SetValue(ChartMessageMinimumLevelProperty, value);
			}
		}

		static void ChartMessageMinimumLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (object.ReferenceEquals(e.NewValue, e.OldValue))
				return;
			ChartOptions dco = (ChartOptions)d;
			dco.m_eChartMessageMinimumLevel = (MessageSeverity)e.NewValue;
			// Once the stored level changes, Decomposition runs the same way it does for the other
			// options.
			dco.Decomposition(dco, dco, 0, null);
		}

		[DefaultValue(false)]
		[Category("Chart")]
		[Description("Defines if raising certain events is delayed until end of the frame.")]
		public bool RaiseEventsAfterDraw
		{
			get
			{
				// Reads the mirror field that RaiseEventsAfterDrawChanged writes.
				return m_bRaiseEventsAfterDraw;
			}
			set
			{
				// SetCurrentValue changes the effective value without replacing the value source,
				// so a binding on RaiseEventsAfterDraw stays in place. The other setters here use
				// SetValue instead.
				this.SetCurrentValue(RaiseEventsAfterDrawProperty, value);
			}
		}

		static void RaiseEventsAfterDrawChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (object.ReferenceEquals(e.NewValue, e.OldValue))
				return;
			ChartOptions dco = (ChartOptions)d;
			bool b = (bool)e.NewValue;	
			dco.m_bRaiseEventsAfterDraw = b;
			dco.Decomposition(dco, dco, 0, null);
		}


        /// <summary>
        /// Copies only m_bWheelRequiresFocus from the source before the base clone step runs.
        /// sourceFreezable is expected to be a ChartOptions.
        /// </summary>
        protected override void ClonePrivates(Freezable sourceFreezable)
        {
            ChartOptions source = sourceFreezable as ChartOptions;
            this.m_bWheelRequiresFocus = source.m_bWheelRequiresFocus;

            base.ClonePrivates(sourceFreezable);
        }
    }

    
	
}
