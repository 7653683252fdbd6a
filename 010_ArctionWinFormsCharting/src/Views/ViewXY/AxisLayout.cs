using System;
using System.Collections.Generic;
using System.ComponentModel;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Axes;
using Arction.RenderingDefinitions;
using AspectRatio = Arction.WinForms.Charting.ViewAspectRatio;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary> Axis layout options. </summary>
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Serializable]
    [Description("Axis layout.")]
    public class AxisLayout : ChartNode
    {
        #region Serialize properties.

        /// <summary>
        /// These fields are serialized; defaults here must match the DefaultValue attributes on the
        /// properties.
        /// </summary>
        internal YAxisAutoPlacement m_YAxisAutoPlacement = YAxisAutoPlacement.AllLeft;
        internal XAxisAutoPlacement m_XAxisAutoPlacement = XAxisAutoPlacement.AllBottom;
        internal YAxesLayout m_YAxesLayout = YAxesLayout.Layered;
        internal int m_iSegmentsGap = 20;
        internal bool m_bAutoShrinkSegmentsGap = true;
        internal int m_iYGridAxisIndex = 0;
        internal int m_iXGridAxisIndex = 0;
        internal bool m_bXAxisTitleAutoplacement = true;
        internal bool m_bYAxisTitleAutoplacement = true;
        internal bool m_bAutoAdjustMargins = true;
        internal float m_fAutoAdjustAxisGap = 5;

        /// <summary>
        /// Each segment's m_dHeight is a relative weight; _calculateRectSegmentSizes turns the
        /// weights into pixel positions and sizes.
        /// </summary>
        internal List<YAxisSegment> m_listYAxisSegments = new List<YAxisSegment>();

        /// <summary>The chart (this class' code reads it by this name; written from its callers).</summary>
        internal LightningChartUltimate m_OWNER
        {
            get { return m_chart; }
        }

        /// <summary>Lays the Y axis segments out (the name the view calls it by; written from its callers).</summary>
        internal bool RJD(ViewXY view)
        {
            return _calculateRectSegmentSizes(view);
        }

        /// <summary>Whether the layout is to be computed again (written from its callers).</summary>
        internal bool UpdateModelViewCache(ViewXY view)
        {
            // The layout draws nothing itself; its changes lay the axes out again at once (ForceRecalculationOfAxisLayout).
            return false;
        }

        internal XYAxisGridStrips m_axisGridStrips;

        /// <summary> Grid visibility order. </summary>
        internal GridVisibilityOrder m_gridVisibilityOrder;

        #endregion Serialize properties.

        #region Constructors and base methods.

        /// <summary> Constructor. </summary>
        public AxisLayout()
        {
            _INIT();
        }

        /// <summary> Constructor. </summary>
        public AxisLayout(ViewXY owner)
            : base(owner)
        {
            _INIT();
        }

        /// <summary>
        /// The layout is forced to recalculate only when the value really changes on the active
        /// view, to avoid needless relayouts.
        /// </summary>
        void _setAutoAdjustMargins(bool value)
        {
            // Check if this property value is being changed.
            if (m_OWNER.IsActiveViewXY(false) && m_bAutoAdjustMargins != value)
            {
                // Ensure that graph axis layout is recalculated.
                m_OWNER.ForceRecalculationOfAxisLayout(false);
            }

            m_bAutoAdjustMargins = value;
        }

        void _INIT()
        {
        }

        /// <summary> Dispose method. </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_listYAxisSegments != null)
                {
                    m_listYAxisSegments.DisposeUnmanagedObjectsInList();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary> Serializable node shouldn't return strings like this since such string could contain ',' character
	    /// and thus result in invalid serialization. </summary>
        public override string ToString()
        {
            return "";
        }
        #endregion Constructors and base methods.

        /// <summary>
        /// Lays out the segments top to bottom in pixels: PosX holds the vertical start and
        /// PosWidth the height. Returns true if any position or size changed, false if the view,
        /// owner or segment list is missing or empty.
        /// </summary>
        internal bool _calculateRectSegmentSizes(ViewXY view)
        {
            if (view == null)
                return false;

            // A node created without an owner takes the view as owner here, so the method also
            // works before the owner is set.
            if (m_OWNER == null)
                SetOwner(view);

            if (m_OWNER == null)
                return false;

            int iSegments = m_listYAxisSegments.Count;
            int ixMax = iSegments - 1;

            if (ixMax < 0)
                return false;

            // Calculate height sum.
            double dHeightSum = 0;
            // Only segments with a positive weight get a gap after them, so the gap count is based
            // on this number.
            int iCountHeightNonZero = 0;
            for (int s = 0; s <= ixMax; s++)
            {
                double rellen = m_listYAxisSegments[s].m_dHeight;
                dHeightSum += rellen;
                if (rellen > 0)
                    iCountHeightNonZero++;
            }

            // Space left for segments, e.g. grid 600, margins 20 and 30, three weighted segments
            // with gap 20: 600-20-30-40-2 = 508 pixels.
            double ulDiagramHeightForAxesUsage = m_OWNER.m_iMasterGraphGridHeight - view.m_iMarginTop - view.m_iMarginBottom - ((iCountHeightNonZero - 1) * m_iSegmentsGap) - 2;
            // Take legendboxes into count, and their spacing which can be specified by user.
            if (view.m_bAutoSpaceLegendBoxes)
            {
                for (int s = 0; s <= ixMax; s++)
                {
                    ulDiagramHeightForAxesUsage -= m_OWNER.LayoutManagement_XY.m_floatArray_Y_GapSizeBeforePanel[s];
                    ulDiagramHeightForAxesUsage -= m_OWNER.LayoutManagement_XY.m_floatArray_Y_GapSizeAfterPanel[s];
                }
            }
            // Clamped at zero so that very large margins or gaps give empty segments, never
            // negative heights.
            if (ulDiagramHeightForAxesUsage < 0)
                ulDiagramHeightForAxesUsage = 0;

            // AxisLayout rectangle dimensions.
            int ix = view.m_iMarginTop + 1;

            bool bChange = false;
            int iHTemp = 0;

            // All segments except the last are sized by weight; the last takes what is left, so
            // rounding errors do not leave a gap at the bottom.
            for (int s = 0; s < ixMax; s++)
            {
                // Take LegendBox into count.
                if (view.m_bAutoSpaceLegendBoxes)
                    ix += (int)m_OWNER.LayoutManagement_XY.m_floatArray_Y_GapSizeBeforePanel[s];

                bChange |= m_listYAxisSegments[s].PosX != ix;
                m_listYAxisSegments[s].PosX = ix;

                // Height is rounded from weight share, e.g. weight 1 of a sum of 4 over 508 pixels
                // gives 127. A weight sum of zero makes this NaN.
                iHTemp = (int)(m_listYAxisSegments[s].m_dHeight / dHeightSum * ulDiagramHeightForAxesUsage + 0.5);
                bChange |= m_listYAxisSegments[s].PosWidth != iHTemp;
                m_listYAxisSegments[s].PosWidth = iHTemp;

                // Zero-height segments add no gap, so hidden segments take up no space.
                if (0 < m_listYAxisSegments[s].PosWidth)
                {
                    ix += m_listYAxisSegments[s].PosWidth;
                    ix += m_iSegmentsGap;
                }

                // Take LegendBox into count.
                if (view.m_bAutoSpaceLegendBoxes)
                    ix += (int)m_OWNER.LayoutManagement_XY.m_floatArray_Y_GapSizeAfterPanel[s];
            }

            // Take LegendBox into count.
            if (view.m_bAutoSpaceLegendBoxes)
                ix += (int)m_OWNER.LayoutManagement_XY.m_floatArray_Y_GapSizeBeforePanel[ixMax];

            bChange |= m_listYAxisSegments[ixMax].PosX != ix;
            m_listYAxisSegments[ixMax].PosX = ix;

            // The last segment ends at the bottom margin, or has zero height when its own weight
            // is zero.
            iHTemp = m_listYAxisSegments[ixMax].Height > 0 ? m_OWNER.m_iMasterGraphGridHeight - view.m_iMarginBottom - ix - 1 : 0;
            // Take LegendBox into count.
            if (view.m_bAutoSpaceLegendBoxes)
                iHTemp -= (int)m_OWNER.LayoutManagement_XY.m_floatArray_Y_GapSizeAfterPanel[ixMax];

            bChange |= m_listYAxisSegments[ixMax].PosWidth != iHTemp;
            m_listYAxisSegments[ixMax].PosWidth = iHTemp;

            // Only the last segment is clamped here, because its height comes from a subtraction
            // that can go below zero.
            if (m_listYAxisSegments[ixMax].PosWidth < 0)
                m_listYAxisSegments[ixMax].PosWidth = 0;

            return bChange;
        }

        /// <summary>
        /// Segments are re-owned by this layout so their change notifications reach it; null
        /// entries are skipped.
        /// </summary>
        internal override bool SetOwner(IChartNodeOwner owner)
        {
            bool bChanged = base.SetOwner(owner);
            if (this.m_listYAxisSegments != null)
            {
                foreach (YAxisSegment segment in this.m_listYAxisSegments)
                {
                    if (segment != null)
                    {
                        bChanged |= segment.SetOwner(this);
                    }
                }
            }
            return bChanged;
        }

        #region Properties.

        /// <summary> Place X-axis title automatically. If enabled overwrites X-axis' Title and Units two properties: VerticalAlign and DistanceToAxis. </summary>
        /// <seealso cref="Axes.AxisBaseXY.Title"/>
        /// <seealso cref="Axes.AxisTitleOptionsXY.VerticalAlign"/>
        /// <seealso cref="Axes.AxisTitleUnitsOptions.VerticalAlign"/>
        /// <seealso cref="Axes.AxisTitleOptionsXY.DistanceToAxis"/>
        /// <seealso cref="Axes.AxisTitleUnitsOptions.DistanceToAxis"/>
        [DefaultValue(true)]
        [Description("Place X-axis title automatically. If enabled overwrites X-axis' Title and Units two properties: VerticalAlign and DistanceToAxis.")]
        public bool XAxisTitleAutoPlacement
        { get { return m_bXAxisTitleAutoplacement; } set { m_bXAxisTitleAutoplacement = value; Change_(this, this, 1024u, ""); } }

        /// <summary> Place Y-axis title automatically. If enabled overwrites Y-axis' Title and Units two properties: HorizontalAlign and DistanceToAxis. </summary>
        /// <seealso cref="Axes.AxisBaseXY.Title"/>
        /// <seealso cref="Axes.AxisTitleOptionsXY.VerticalAlign"/>
        /// <seealso cref="Axes.AxisTitleUnitsOptions.VerticalAlign"/>
        /// <seealso cref="Axes.AxisTitleOptionsXY.DistanceToAxis"/>
        /// <seealso cref="Axes.AxisTitleUnitsOptions.DistanceToAxis"/>
        [DefaultValue(true)]
        [Description("Place Y-axis title automatically. If enabled overwrites Y-axis' Title and Units two properties: HorizontalAlign and DistanceToAxis.")]
        public bool YAxisTitleAutoPlacement
        { get { return m_bYAxisTitleAutoplacement; } set { m_bYAxisTitleAutoplacement = value; Change_(this, this, 1024u, ""); } }

        /// <summary> Calculate margins automatically. </summary>
        [DefaultValue(true)]
        [Description("Calculate margins automatically.")]
        public bool AutoAdjustMargins
        { get { return m_bAutoAdjustMargins; } set { _setAutoAdjustMargins(value); Change_(this, this, 1024u, ""); } }

        /// <summary> Auto adjust axis gap. </summary>
        [DefaultValue(5f)]
        [Description("Auto adjust axis gap")]
        public float AutoAdjustAxisGap
        { get { return m_fAutoAdjustAxisGap; } set { m_fAutoAdjustAxisGap = value; Change_(this, this, 1024u, ""); } }


        /// <summary> Y-axes auto placement. </summary>
        [DefaultValue(YAxisAutoPlacement.AllLeft)]
        [Description("Y-axes auto placement.")]
        public YAxisAutoPlacement YAxisAutoPlacement
        { get { return m_YAxisAutoPlacement; } set { m_YAxisAutoPlacement = value; Change_(this, this, 1024u, ""); } }

        /// <summary> X-axes auto placement. </summary>
        [DefaultValue(XAxisAutoPlacement.AllBottom)]
        [Description("X-axes auto placement.")]
        public XAxisAutoPlacement XAxisAutoPlacement
        { get { return m_XAxisAutoPlacement; } set { m_XAxisAutoPlacement = value; Change_(this, this, 1024u, ""); } }

        /// <summary> Y-Axes layout. </summary>
        [DefaultValue(YAxesLayout.Layered)]
        [Description("Y-Axes layout.")]
        public YAxesLayout YAxesLayout
        {
            get { return m_YAxesLayout; }
            set
            {
                m_YAxesLayout = value;
                // Stacked and Segmented and AxisLayout.AspectRatioFit are incompatible.
                if (m_YAxesLayout == Charting.YAxesLayout.Stacked || m_YAxesLayout == Charting.YAxesLayout.Segmented)
                {
                    // Stacked or segmented layout is rejected while a fixed aspect ratio is
                    // active: the value is reset to Layered and the setter returns without raising
                    // a change.
                    if (m_OWNER.IsActiveViewXY(false) && m_OWNER.m_viewXY != null && m_OWNER.m_viewXY.m_zoomPanOptions != null && m_OWNER.m_viewXY.m_zoomPanOptions.m_aspectRatio != null && m_OWNER.m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio != AspectRatio.Free)
                    {
                        m_OWNER.Warning(MessageSeverity.Warning, MessageType.InvalidPropertySetting, this, "Stacking and segmenting of axes cannot be used together with View." + m_OWNER.m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio.ToString() + " property settings. Y-axes layout property has with been reset to Layered.", "", false, null);
                        m_YAxesLayout = Charting.YAxesLayout.Layered;
                        return;
                    }
                }

                // The axis layout is recalculated before DoLayout so the layout works from the new
                // axis arrangement.
                if (m_OWNER.IsActiveViewXY(false) && m_OWNER.m_viewXY != null)
                {
                    m_OWNER.m_viewXY.RecalculateAxisLayout();
                    m_OWNER.m_viewXY.DoLayout(false);
                }
                Change_(this, this, 0u, "");
            }
        }

        /// <summary> Vertical gap between graph segments, when stacked or segmented view is used. </summary>
        [DefaultValue(20)]
        [Description("Vertical gap between graph segments, when stacked or segmented view is used.")]
        public int SegmentsGap
        {
            get { return m_iSegmentsGap; }
            set
            {
                m_iSegmentsGap = value;
                // Clamped to the range 0 to 200 pixels.
                if (m_iSegmentsGap < 0)
                    m_iSegmentsGap = 0;
                else if (m_iSegmentsGap > 200)
                    m_iSegmentsGap = 200;

                // Here DoLayout runs before the axis layout is recalculated, the opposite of the
                // YAxesLayout setter.
                if (m_OWNER.IsActiveViewXY(false) && m_OWNER.m_viewXY != null)
                {
                    m_OWNER.m_viewXY.DoLayout(false);
                    m_OWNER.m_viewXY.RecalculateAxisLayout();
                }
                Change_(this, this, 0u, "");
            }
        }

        /// <summary> Automatically shrink segments gap so that all segments can fit in graph. </summary>
        [DefaultValue(true)]
        [Description("Automatically shrink segments gap so that all segments can fit in graph.")]
        public bool AutoShrinkSegmentsGap
        { get { return m_bAutoShrinkSegmentsGap; } set { m_bAutoShrinkSegmentsGap = value; Change_(this, this, 1024u, ""); } }

        /// <summary> Grid visibility order. </summary>
        /// <remarks> Note each axis has individual controls for major and minor grid visibility, color, line style etc. </remarks>
        [DefaultValue(GridVisibilityOrder.BehindSeries)]
        [Description("Grid visibility order. Note each axis has individual controls for major and minor grid visibility, color, line style etc. ")]
        public GridVisibilityOrder GridVisibilityOrder
        { get { return m_gridVisibilityOrder; } set { m_gridVisibilityOrder = value; Change_(this, this, 0u, ""); } }

        /// <summary> Y-grid strip fill axis index. </summary>
        [DefaultValue(0)]
        [Description("Y-grid strip fill axis index.")]
        public int YGridStripAxisIndexLayered
        {
            get { return m_iYGridAxisIndex; }
            set
            {
                m_iYGridAxisIndex = value;
                if (m_OWNER.IsActiveViewXY(false) && m_OWNER.m_viewXY != null)
                    m_OWNER.m_viewXY.RecalculateAxisLayout();
                Change_(this, this, 0u, "");
            }
        }

        /// <summary> X-grid strip fill axis index. </summary>
        [DefaultValue(0)]
        [Description("X-grid strip fill axis index.")]
        public int XGridStripAxisIndex
        {
            get { return m_iXGridAxisIndex; }
            set
            {
                m_iXGridAxisIndex = value;
                if (m_OWNER.IsActiveViewXY(false) && m_OWNER.m_viewXY != null)
                    m_OWNER.m_viewXY.RecalculateAxisLayout();
                Change_(this, this, 0u, "");
            }
        }

        /// <summary> Axis grid strips. </summary>
        [DefaultValue(XYAxisGridStrips.None)]
        [Description("Axis grid strips.")]
        public XYAxisGridStrips AxisGridStrips
        {
            get { return m_axisGridStrips; }
            set
            {
                m_axisGridStrips = value;
                if (m_OWNER.IsActiveViewXY(false) && m_OWNER.m_viewXY != null)
                    m_OWNER.m_viewXY.RecalculateAxisLayout();
                Change_(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Replacing the list does not set the owner of the new segments; they are re-owned when
        /// SetOwner runs again or when a segment layout is calculated without an owner.
        /// </summary>
        public List<YAxisSegment> Segments
        {
            get { return m_listYAxisSegments; }
            set
            {
                m_listYAxisSegments = value;
                Change_(this, this, 0u, "");
            }
        }

        #endregion Properties.
    }
}
