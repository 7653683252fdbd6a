/*
 * Holds the bar layout settings of an XY view: orientation, grouping, stacking with its sum, and
 * pixel spacings between bars, between groups and to the graph edges. Each value lives in an
 * internal field whose default comes from its initializer. Each property setter writes its field
 * and then passes the change on through ChildPropertyChanged with code 0 and an empty string. Only
 * StackSum limits its input. After binary deserialization, OnDeserialized restores owner links,
 * because no constructor runs then.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using Arction.LightningChartUltimate;


namespace Arction.LightningChartUltimate.Views.ViewXY
{
    /// <summary>
    /// Bar view options.
    /// </summary>
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Serializable()]
    [Description("Bar view options.")]
    public class BarViewOptions : ChartNode
    {
        /// <summary>
        /// Orientation.
        /// </summary>
        internal BarsOrientation m_orientation = BarsOrientation.Vertical;

        /// <summary>
        /// Grouping.
        /// </summary>
        internal BarsGrouping m_enumGrouping;

        /// <summary>
        /// Stacking.
        /// </summary>
        internal BarsStacking m_enumStacking;

        /// <summary>
        /// Stack sum.
        /// </summary>
        internal double m_dStackSum = 100;
        
        /// <summary>
        /// Bar spacing.
        /// </summary>
        internal int m_iBarSpacing;

        /// <summary>
        /// Index grouping, fit side margins.
        /// </summary>
        internal int m_iIndexGroupFitSideMargins = 10;

        /// <summary>
        /// IndexGroupingFitGroupDistance.
        /// </summary>
        internal int m_iIndexGroupingFitGroupDistance = 10;

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public BarViewOptions()
        {
            // Nothing more is needed here. The field initializers already give Vertical
            // orientation, a stack sum of 100, and 10 pixels for both the side margins and the
            // group distance. Grouping, stacking and bar spacing start at the zero value of their
            // type.
            return;
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public BarViewOptions(IChartNode owner)
            : 
            base(owner)
        {
            // Hands the owner to the ChartNode base; otherwise the settings start from the same
            // field initializers as the parameterless constructor.
            return;
        }

        /// <summary>
        /// Handle serialization.
        /// </summary>
        [OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // The formatter rebuilds this object without running a constructor, so base(owner)
            // never runs. Calling SetSubNodeOwners with this node once the graph is deserialized
            // re-establishes the owner links instead.
            SetSubNodeOwners(this);
        }

        #endregion

        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            // Returns an empty string, so this settings node has no text of its own when converted
            // to a string.
            return ("");
        }

        #region Auto-Properties
        /// <summary>
        /// Get/Set series drawn orientation.
        /// </summary>
        [DefaultValue(BarsOrientation.Vertical)]
        [Description("Orientation of the bars.")]
        public BarsOrientation Orientation
        {
            get
            {
                return m_orientation;
            }
            set
            {
                m_orientation = value;
                // The field is written before the notification, so anything reacting to
                // ChildPropertyChanged already reads the new orientation.
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Grouping.
        /// </summary>
        [DefaultValue(BarsGrouping.ByIndex)]
        [Description("Grouping of the bars.")]
        public BarsGrouping Grouping
        {
            get
            {
                return m_enumGrouping;
            }
            set
            {
                m_enumGrouping = value;
                // Stored without any check; any BarsGrouping value passes straight through.
                ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Stacking.
        /// </summary>
        [DefaultValue(BarsStacking.None)]
        [Description("Stacking of bars of different series, that have same index or X value.")]
        public BarsStacking Stacking
        {
            get
            {
                return m_enumStacking;
            }
            set
            {
                m_enumStacking = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Stack sum.
        /// </summary>
        [DefaultValue(typeof(double), "100")]
        [Description("Stack sum.")]
        public double StackSum
        {
            get
            {
                return m_dStackSum;
            }
            set
            {
                // Only the lower bound is clamped: a sum of -5 is stored as 0, while 250 is kept
                // as 250 because no upper limit applies.
                if (value < 0) value = 0;
                m_dStackSum = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Bar spacing.
        /// </summary>
        [DefaultValue(0)]
        [Description("Space between bars in same group, in pixels.")]
        public int BarSpacing
        {
            get
            {
                return m_iBarSpacing;
            }
            set
            {
                // Stored in pixels exactly as given; unlike StackSum, no limit is applied here.
                m_iBarSpacing = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Index grouping, fits side margins.
        /// </summary>
        [DefaultValue(10)]
        [Description("Distance from bar edge to graph edge in pixels.")]
        public int IndexGroupingFitSideMargins
        {
            get
            {
                return m_iIndexGroupFitSideMargins;
            }
            set
            {
                // Pixel distance from the outer bars to the graph edge, stored without clamping
                // and then reported like the other settings.
                m_iIndexGroupFitSideMargins = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Index grouping, fit group distance.
        /// </summary>
        [DefaultValue(10)]
        [Description("Distance from bar group to bar group in pixels.")]
        public int IndexGroupingFitGroupDistance
        {
            get
            {
                return m_iIndexGroupingFitGroupDistance;
            }
            set
            {
                m_iIndexGroupingFitGroupDistance = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        #endregion
    }
}
