using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;

using Arction.LightningChartUltimate;


namespace Arction.LightningChartUltimate.Views.ViewXY
{
    /// <summary>
    /// XY view axises layout.
    /// </summary>
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Serializable()]
    [Description("Axis layout.")]
    public class AxisLayout : ChartNode, IChartNode
    {
        /// <summary>
        /// Axis segments. Used in view Segmented.
        /// </summary>
        internal List<YAxisSegment> m_listYAxisSegments = new List<YAxisSegment>();

        /// <summary>
        /// Y-grid axis index.
        /// </summary>
        internal int m_iYGridAxisIndex = 0;

        /// <summary>
        /// X-grid axis index.
        /// </summary>
        internal int m_iXGridAxisIndex = 0;

        /// <summary>
        /// Axis grid strips.
        /// </summary>
        internal XYAxisGridStrips m_axisGridStrips = XYAxisGridStrips.None;

        /// <summary>
        /// X title autoplacement.
        /// </summary>
        internal bool m_bXAxisTitleAutoplacement = true;

        /// <summary>
        /// Y title autoplacement.
        /// </summary>
        internal bool m_bYAxisTitleAutoplacement = true;

        /// <summary>
        /// Automatic adjust of margins.
        /// </summary>
        internal bool m_bAutoAdjustMargins = true;

        /// <summary>
        /// Auto adjust axis gap.
        /// </summary>
        internal float m_fAutoAdjustAxisGap = 5;

        /// <summary>
        /// Y axes auto placement.
        /// </summary>
        internal Arction.LightningChartUltimate.YAxisAutoPlacement m_YAxisAutoPlacement = Arction.LightningChartUltimate.YAxisAutoPlacement.AllLeft;

        /// <summary>
        /// X axes auto placement.
        /// </summary>
        internal Arction.LightningChartUltimate.XAxisAutoPlacement m_XAxisAutoPlacement = Arction.LightningChartUltimate.XAxisAutoPlacement.AllBottom;

        /// <summary>
        /// Y axes layout.
        /// </summary>
        internal Arction.LightningChartUltimate.YAxesLayout m_YAxesLayout = Arction.LightningChartUltimate.YAxesLayout.Layered;

        /// <summary>
        /// Segments gap.
        /// </summary>
        internal int m_iSegmentsGap = 20;

        /// <summary>
        /// Automatically shrink segments gap when necessary.
        /// </summary>
        internal bool m_bAutoShrinkSegmentsGap = true;

        /// <summary>
        /// Rectangle of property set Segments (Used internally).
        /// </summary>
        [NonSerialized()]
        internal RectangleF m_rectPropertySegments = new RectangleF();

        /// <summary>
        /// Get rectangle of property set Visible (Used internally).
        /// </summary>
        [NonSerialized()]
        internal RectangleF m_rectPropertyVisible = new RectangleF();

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public AxisLayout()
        {
            Construct();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AxisLayout(ViewXY owner)
            :
            base(owner)
        {
            Construct();
        }

        /// <summary>
        /// Set automatic adjust of margins.
        /// </summary>
        /// <param name="bAuto">Adjust margins automatically.</param>
        private void _Internal_SetAutoAdjustMargins(bool bAuto)
        {
            // AutoAdjustMargins is triggered only by a real change on an attached chart. It runs
            // before the field is updated, so during that call m_bAutoAdjustMargins still holds
            // the previous value.
            if (m_chart != null && m_bAutoAdjustMargins != bAuto)
                m_chart.AutoAdjustMargins();

            m_bAutoAdjustMargins = bAuto;
        }
        
        /// <summary>
        /// Construct controls.
        /// </summary>
        private void Construct()
        {
            // First segment is added by default.
            YAxisSegment segment1 = new YAxisSegment(this);
            // The list from the field initializer is replaced, so a new layout always starts with
            // exactly one segment owned by this node.
            m_listYAxisSegments = new List<YAxisSegment>();
            m_listYAxisSegments.Add(segment1);
        }
        #endregion

        #region ToString
        /// <summary>
        /// To string.
        /// </summary>
        /// <returns>String item</returns>
        public override string ToString()
        {
            return ("");
        }

        #endregion

        #region AutoarrangeAxisSegments
        /// <summary>
        /// Active when axes are in segmented layout.
        /// </summary>
        /// <param name="viewXY">XY view.</param>
        internal void AutoarrangeSegments(ViewXY viewXY)
        {
            // Returns without changes when there is no view, when there is still no chart after
            // linking owners to viewXY, or when there are no segments.
            if (viewXY == null)
                return;
            if (m_chart == null)
                SetSubNodeOwners(viewXY);
            if (m_chart == null)
                return;

            // Calculate total height.
            double totalHeight = 0;
            // last is the index of the final segment and also the number of gaps between segments.
            int last = m_listYAxisSegments.Count - 1;
            if (last < 0)
                return;

            // Get total height of segments.
            int index;
            for (index = 0; index <= last; index++)
            {
                // m_dHeight is a relative weight; only its share of the sum matters.
                totalHeight += m_listYAxisSegments[index].m_dHeight;
            }

            // Get view rectangle.
            double viewHeight = m_chart.m_iHeight - viewXY.m_iMarginTop - viewXY.m_iMarginBottom - last * m_iSegmentsGap;

            // Set bounds of segments.
            int currentTop = viewXY.m_iMarginTop;
            // Example: chart height 600, top margin 20, bottom margin 30, gap 20 and weights 1, 1,
            // 2 give viewHeight 600 - 20 - 30 - 2 * 20 = 510 and totalHeight 4. Segment 0 gets top
            // 20 and height (int)(0.25 * 510 + 0.5) = 128. Segment 1 gets top 168 and height 128.
            for (int i = 0; i < last; i++)
            {
                m_listYAxisSegments[i].m_iTop = currentTop;
                m_listYAxisSegments[i].m_iHeight = (int)((m_listYAxisSegments[i].m_dHeight / totalHeight) * viewHeight + 0.5);

                // Do not allow axis segments to float from view borders. This is done in pixels.
                m_listYAxisSegments[i].m_fMinAxisGap = 0;
                m_listYAxisSegments[i].m_fMaxAxisGap = 0;
                m_listYAxisSegments[i].m_fMinMarginGap = 0;
                m_listYAxisSegments[i].m_fMaxMarginGap = 0;
                currentTop += m_listYAxisSegments[i].m_iHeight + m_iSegmentsGap;
            }
            // The final segment takes whatever is left down to the bottom margin instead of its
            // rounded share, so rounding in the loop never leaves a gap or an overlap at the
            // bottom. In the example it gets top 316 and height 600 - 30 - 316 = 254. With one
            // segment the loop is skipped and that segment fills the whole area.
            m_listYAxisSegments[last].m_iTop = currentTop;
            m_listYAxisSegments[last].m_iHeight = m_chart.m_iHeight - viewXY.m_iMarginBottom - currentTop;

            // Large gaps or margins can push currentTop past the bottom margin. The height is then
            // held at 0.
            if (m_listYAxisSegments[last].m_iHeight < 0)
            {
                m_listYAxisSegments[last].m_iHeight = 0;
            }

            // Do not allow axis segments to float from view borders. This is done in pixels.
            m_listYAxisSegments[last].m_fMinAxisGap = 0;
            m_listYAxisSegments[last].m_fMaxAxisGap = 0;
            m_listYAxisSegments[last].m_fMinMarginGap = 0;
            m_listYAxisSegments[last].m_fMaxMarginGap = 0;
        }
        
        #endregion

        /// <summary>
        /// Sub node owners.
        /// </summary>
        /// <param name="ownerNode">Owner node.</param>
        /// <returns>True if any owner was changed.</returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Each segment gets this layout as its owner, not ownerNode. The results are OR-ed, so
            // a change in any one segment is reported.
            bool bReturn = base.SetSubNodeOwners(ownerNode);

            if (m_listYAxisSegments != null)
            {
                foreach (YAxisSegment segment in m_listYAxisSegments)
                {
                    bReturn |= segment.SetSubNodeOwners(this);
                }
            }

            return bReturn;
        }

        #region ChartNode Auto-Properties

        /// <summary>
        /// Place x-axis title automatically.
        /// </summary>
        [DefaultValue(true)]
        [Description("Place x-axis title automatically.")]
        public bool XAxisTitleAutoPlacement
        {
            get
            {
                return m_bXAxisTitleAutoplacement;
            }
            set
            {
                m_bXAxisTitleAutoplacement = value;
                ChildPropertyChanged(this, this, 1024u, "");
            }
        }

		/// <summary>
		/// Place y-axis title automatically.
		/// </summary>
		[DefaultValue(true)]
		[Description("Place y-axis title automatically.")]
		public bool YAxisTitleAutoPlacement
		{
			get
			{
				return m_bYAxisTitleAutoplacement;
			}
			set
			{
				m_bYAxisTitleAutoplacement = value;
				ChildPropertyChanged(this, this, 1024u, "");
			}
		}

        /// <summary>
        /// Calculate margins automatically.
        /// </summary>
        [DefaultValue(true)]
        [Description("Calculate margins automatically.")]
        public bool AutoAdjustMargins
        {
            get
            {
                return m_bAutoAdjustMargins;
            }
            set
            {
                _Internal_SetAutoAdjustMargins(value);

                ChildPropertyChanged(this, this, 1024u, "");
            }
        }

        /// <summary>
        /// Auto adjust axis gap.
        /// </summary>
        [DefaultValue(5f)]
        [Description("Auto adjust axis gap")]
        public float AutoAdjustAxisGap
        {
            get
            {
                return m_fAutoAdjustAxisGap;
            }
            set
            {
                m_fAutoAdjustAxisGap = value;

                ChildPropertyChanged(this, this, 1024u, "");
            }
        }

        /// <summary>
        /// Y axes auto-placement.
        /// </summary>
        [DefaultValue(Arction.LightningChartUltimate.YAxisAutoPlacement.AllLeft)]
        [Description("Y axes auto placement")]
        public YAxisAutoPlacement YAxisAutoPlacement
        {
            get
            {
                return m_YAxisAutoPlacement;
            }
            set
            {
                m_YAxisAutoPlacement = value;
                ChildPropertyChanged(this, this, 1024u, "");
            }
        }

        /// <summary>
        /// X axes auto-placement.
        /// </summary>
        [DefaultValue(Arction.LightningChartUltimate.XAxisAutoPlacement.AllBottom)]
        [Description("X axes auto placement")]
        public XAxisAutoPlacement XAxisAutoPlacement
        {
            get
            {
                return m_XAxisAutoPlacement;
            }
            set
            {
                m_XAxisAutoPlacement = value;
                ChildPropertyChanged(this, this, 1024u, "");
            }
        }

        /// <summary>
        /// Y axes layout.
        /// </summary>
        [DefaultValue(Arction.LightningChartUltimate.YAxesLayout.Layered)]
        [Description("Y Axes layout")]
        public YAxesLayout YAxesLayout
        {
            get
            {
                return m_YAxesLayout;
            }
            set
            {
                m_YAxesLayout = value;

                // Check if there's conflict with fixed aspect ratio.
                if (m_YAxesLayout == Arction.LightningChartUltimate.YAxesLayout.Stacked || m_YAxesLayout == Arction.LightningChartUltimate.YAxesLayout.Segmented)
                {
                    // The conflict check needs an attached chart with aspect ratio options.
                    // Without them the new layout is kept as set.
                    if (m_chart != null &&
                        m_chart.m_viewXY != null &&
                        m_chart.m_viewXY.m_zoomPanOptions != null &&
                        m_chart.m_viewXY.m_zoomPanOptions.m_aspectRatio != null &&
                        m_chart.m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio != ViewXYZoomPanOptionsAspectRatio.Free)
                    {
                        m_chart.ReportError(ErrorType.Warning, this, "Y Axes layout cannot be Stacked or Segmented when aspect ratio is set to: " + m_chart.m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio.ToString() + "Segment view reverted to Layered.", "", false);
                        // The field was already written, so it is reset to Layered. The setter
                        // then returns before rearranging axes or raising the change notification.
                        m_YAxesLayout = Arction.LightningChartUltimate.YAxesLayout.Layered;
                        return;
                    }
                }

                // Update segments/stack layout.
                if (m_chart != null && m_chart.m_viewXY != null)
                {
                    // This runs only when the chart is attached. A detached layout just stores the
                    // value and raises the change notification.
                    m_chart.m_viewXY.AutoarrangeAxes();
                    m_chart.m_viewXY.PreparePropertiesVisible();
                }

                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Segments gap.
        /// </summary>
        [DefaultValue(20)]
        [Description("Vertical gap between graph segments, when stacked or segmented view is used.")]
        public int SegmentsGap
        {
            get
            {
                return m_iSegmentsGap;
            }
            set
            {
                // The value is stored first and then clamped to 0...200: -5 stores 0 and 250
                // stores 200.
                m_iSegmentsGap = value;

                // Check parameter limits.
                if (m_iSegmentsGap < 0) m_iSegmentsGap = 0;
                else if (m_iSegmentsGap > 200) m_iSegmentsGap = 200;

                // Update graph when in segmented layout.
                if (m_chart != null && m_chart.m_viewXY != null)
                {
                    m_chart.m_viewXY.PreparePropertiesVisible();
                    m_chart.m_viewXY.AutoarrangeAxes();
                }

                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Automatically shrink segments gap so that all segments can fit in graph.
        /// </summary>
        [DefaultValue(true)]
        [Description("Automatically shrink segments gap so that all segments can fit in graph.")]
        public bool AutoShrinkSegmentsGap
        {
            get
            {
                return m_bAutoShrinkSegmentsGap;
            }
            set
            {
                m_bAutoShrinkSegmentsGap = value;
                ChildPropertyChanged(this, this, 1024u, "");
            }
        }


        /// <summary>
        /// Y-grid strip fill axis.
        /// <para>Index of the Y Axis between which the grid strips are filled.</para>
        /// </summary>
        [DefaultValue(0)]
        [Description("Y-grid strip fill axis index.")]
        public int YGridStripAxisIndexLayered
        {
            get
            {
                return m_iYGridAxisIndex;
            }
            set
            {
                // The index is stored without a range check, as is XGridStripAxisIndex.
                m_iYGridAxisIndex = value;

                // Update grid strips.
                if (m_chart != null && m_chart.m_viewXY != null)
                {
                    m_chart.m_viewXY.AutoarrangeAxes();
                }

                ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// X-grid strip fill axis.
        /// <para>Index of the X Axis between which the grid strips are filled.</para>
        /// </summary>
        [DefaultValue(0)]
        [Description("X-grid strip fill axis index.")]
        public int XGridStripAxisIndex
        {
            get
            {
                return m_iXGridAxisIndex;
            }
            set
            {
                m_iXGridAxisIndex = value;

                // Update grid strips.
                if (m_chart != null && m_chart.m_viewXY != null)
                {
                    m_chart.m_viewXY.AutoarrangeAxes();
                }

                ChildPropertyChanged(this, this, 0u, "");
            }
        }



        /// <summary>
        /// Axis grid strips.
        /// </summary>
        [DefaultValue(XYAxisGridStrips.None)]
        [Description("Axis grid strips.")]
        public XYAxisGridStrips AxisGridStrips
        {
            get
            {
                return m_axisGridStrips;
            }
            set
            {
                m_axisGridStrips = value;

                // Update grid strips.
                if (m_chart != null && m_chart.m_viewXY != null)
                {
                    m_chart.m_viewXY.AutoarrangeAxes();
                }

                ChildPropertyChanged(this, this, 0u, "");
            }
        }




        /// <summary>
        /// Axis segments.
        /// </summary>
        public List<YAxisSegment> Segments
        {
            get
            {
                return m_listYAxisSegments;
            }
            set
            {
                // The list is stored as given. Its segments' owners are not set here, and no axis
                // rearrangement runs, unlike SegmentsGap and YAxesLayout.
                m_listYAxisSegments = value;

                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        #endregion
    }
}
