using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary> View bars options. </summary>
    [Serializable]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Bar view options.")]
    public partial class BarViewOptions : ChartNode
    {
        internal BarsOrientation m_orientation = BarsOrientation.Vertical;
        internal BarsGrouping m_enumGrouping;
        internal BarsStacking m_enumStacking;
        /// <summary>
        /// Clamped to zero or more by StackSum.
        /// </summary>
        internal double m_dStackSum = 100;

        /// <summary>
        /// Not clamped, so negative values reach layout as they are.
        /// </summary>
        internal int m_iBarSpacing;

        /// <summary> Should base level be placed in Y axis minimum. </summary>
        internal bool m_bBaseLevelKeepAxisAtMinimum;

        // Index grouping.
        internal int m_iIndexGroupFitSideMargins = 10;
        /// <summary>
        /// Used when bars are grouped by index; both values are in pixels.
        /// </summary>
        internal int m_iIndexGroupingFitGroupDistance = 10;

        #region Constructors and base methods.

        /// <summary> Constructor. </summary>
        public BarViewOptions()
        {
        }

        /// <summary> Constructor. </summary>
        public BarViewOptions(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary> Dispose method. </summary>
        protected override void Dispose(bool disposing)
        {
            // Nothing of its own to free; all resources belong to the base node.
            base.Dispose(disposing);
        }

        /// <summary> OnDeserialized method. </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
        }

        /// <summary> Serializable node shouldn't return strings like this since such string could contain ',' character
	    /// and thus result in invalid serialization. </summary>
        public override string ToString()
        {
            return "";
        }
        #endregion Constructors and base methods.

        #region Properties

        /// <summary> Orientation of bars. </summary>
        [DefaultValue(BarsOrientation.Vertical)]
        [Description("Orientation of the bars.")]
        public BarsOrientation Orientation
        { get { return m_orientation; } set { m_orientation = value; Change_(this, this, 0u, ""); } }

        /// <summary> Grouping of the bars. </summary>
        [DefaultValue(BarsGrouping.ByIndex)]
        [Description("Grouping of the bars.")]
        public BarsGrouping Grouping
        { get { return m_enumGrouping; } set { m_enumGrouping = value; Change_(this, this, 0u, ""); } }

        /// <summary> Stacking of bars of different series, that have same index or X value. </summary>
        [DefaultValue(BarsStacking.None)]
        [Description("Stacking of bars of different series, that have same index or X value.")]
        public BarsStacking Stacking
        { get { return m_enumStacking; } set { m_enumStacking = value; Change_(this, this, 0u, ""); } }

        /// <summary> Stack sum. </summary>
        [DefaultValue(100.0)]
        [Description("Stack sum.")]
        public double StackSum
        { get { return m_dStackSum; } set { if (value < 0) value = 0; m_dStackSum = value; Change_(this, this, 0u, ""); } }

        /// <summary> Space between bars in same group, in pixels. </summary>
        [DefaultValue(0)]
        [Description("Space between bars in same group, in pixels.")]
        public int BarSpacing
        { get { return m_iBarSpacing; } set { m_iBarSpacing = value; Change_(this, this, 0u, ""); } }

        /// <summary> Keep base level in axis minimum. </summary>
        [DefaultValue(false)]
        [Description("Keep base level in axis minimum.")]
        public bool KeepBaseLevelAtAxisMinimum
        { get { return m_bBaseLevelKeepAxisAtMinimum; } set { m_bBaseLevelKeepAxisAtMinimum = value; Change_(this, this, 0u, ""); } }

        // Index grouping.

        /// <summary> Index grouping fit side margins. </summary>
        [DefaultValue(10)]
        [Description("Distance from bar edge to graph edge in pixels.")]
        public int IndexGroupingFitSideMargins
        { get { return m_iIndexGroupFitSideMargins; } set { m_iIndexGroupFitSideMargins = value; Change_(this, this, 0u, ""); } }

        /// <summary> Index grouping fit group distance. </summary>
        [DefaultValue(10)]
        [Description("Distance from bar group to bar group in pixels.")]
        public int IndexGroupingFitGroupDistance
        { get { return m_iIndexGroupingFitGroupDistance; } set { m_iIndexGroupingFitGroupDistance = value; Change_(this, this, 0u, ""); } }
        #endregion Properties
    }
}
