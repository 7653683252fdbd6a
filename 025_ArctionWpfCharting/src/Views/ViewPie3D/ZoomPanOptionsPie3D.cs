/*
 * Holds the mouse button bindings for the 3D pie view and computes one bounding box over the
 * view's 3D series. Both constructors run InitializeMembers, which has an empty body. The
 * owner-taking constructor also hands the view to the base and keeps it in m_owner, which Dispose
 * clears before the base disposes. GetAutoFitRange reads the series list through m_view3D and
 * folds each series' own minimum and maximum, plus any bar series base level, into that box. The
 * three button properties only read and write their fields, with rotate on the left button and pan
 * on the other two by default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Views.View3D;
using System.Runtime.Serialization.Formatters;
using Arction.RenderingDefinitions;


namespace Arction.Wpf.Charting.Views.ViewPie3D
{
	/// <summary>
	/// Class for Zoom and Pan options for View3D
	/// </summary>
	[Serializable]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Zoom, pan and rotation options for View3D")]
    public class ZoomPanOptionsPie3D : ZoomPanOptions3DBase
	{
		#region members
		//mouse button action handling
        internal MouseButtonAction3DPie m_mouseButtonActionLeft = MouseButtonAction3DPie.Rotate;
        /// <summary>
        /// Middle and right start as pan; these initial values match the DefaultValue attributes on
        /// the properties below, so a designer treats them as unchanged.
        /// </summary>
        internal MouseButtonAction3DPie m_mouseButtonActionMiddle = MouseButtonAction3DPie.Pan;
        internal MouseButtonAction3DPie m_mouseButtonActionRight = MouseButtonAction3DPie.Pan;
		#endregion

        #region Constructors, Destructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ZoomPanOptionsPie3D()
        {
            InitializeMembers();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Parent chart object.</param>
        [Description("Constructor.")]
		public ZoomPanOptionsPie3D(ViewPie3D owner)
            : base(owner)
        {
            // Kept here as well as passed to the base; Dispose sets it back to null before calling
            // the base.
            m_owner = owner;

            InitializeMembers();
        }

        /// <summary>
        /// Release allocated resources.
        /// </summary>
        /// <param name="disposing">Is disposing?</param>
        protected override void Dispose(bool disposing)
        {
            m_owner = null;
            base.Dispose(disposing);
        }

        #endregion

        void InitializeMembers()
        {

        }

        /// <summary>
        /// Get minimum and maximum Z-axis range values based on ranges of Series3D objects.
        /// </summary>
        /// <param name="minimum">Minimum axis values.</param>
        /// <param name="maximum">Maximum axis values</param>
        /// <returns>True if minimum and maximum values were determined, false if axes' value range cannot be limited by Series3D values.</returns>
        public bool GetAutoFitRange(out PointDouble3D minimum, out PointDouble3D maximum)
        {
            // Without a view there is nothing to measure: the outputs are set to an inverted box,
            // with minimum at double.MaxValue and maximum at double.MinValue, and false is
            // returned.
            if (m_view3D == null)
            {
                minimum = new PointDouble3D(Double.MaxValue, Double.MaxValue, Double.MaxValue);
                maximum = new PointDouble3D(Double.MinValue, Double.MinValue, Double.MinValue);
                return false;
            }

            minimum = new PointDouble3D();
            maximum = new PointDouble3D();

            List<SeriesBase3D> series = m_view3D.GetSeriesList();

            // An empty series list falls through to return false, with both outputs left at their
            // default zero points.
            if (0 < series.Count)
            {
                // The accumulators start inverted so that the first accepted value on each axis
                // replaces them.
                double minX = double.MaxValue, minY = double.MaxValue, minZ = double.MaxValue;
                double maxX = double.MinValue, maxY = double.MinValue, maxZ = double.MinValue;

                int seriesCount = series.Count;
                bool anyAccepted = false;

                for (int i = 0; i < seriesCount; i++)
                {
                    SeriesBase3D item = series[i];

                    // GetMinMaxValues writes into the out parameters, which serve here as scratch.
                    // A series that returns false adds nothing and does not set anyAccepted.
                    // Example: Y ranges 0..10 and -5..3 merge to minY -5 and maxY 10.
                    if (item.GetMinMaxValues(out minimum, out maximum))
                    {
                        if (minimum.X < minX) minX = minimum.X;
                        if (minimum.Y < minY) minY = minimum.Y;
                        if (minimum.Z < minZ) minZ = minimum.Z;

                        if (maxX < maximum.X) maxX = maximum.X;
                        if (maxY < maximum.Y) maxY = maximum.Y;
                        if (maxZ < maximum.Z) maxZ = maximum.Z;

                        anyAccepted = true;
                    }

                    // A bar series' base level widens only the Y range, and it applies even when
                    // that series gave no min/max. Because of the else-if, a level below minY only
                    // lowers minY. With minY -5, maxY 10 and a level of 12, maxY becomes 12.
                    if (item is BarSeries3D)
                    {
                        double bl = (item as BarSeries3D).m_dBaseLevel;

                        if (bl < minY)
                            minY = bl;
                        else if (maxY < bl)
                            maxY = bl;
                    }
                }

                // The merged box overwrites the scratch values. If no series was accepted, these
                // can still be the inverted starting extremes or only a base level, and false is
                // returned.
                minimum.X = minX;
                minimum.Y = minY;
                minimum.Z = minZ;

                maximum.X = maxX;
                maximum.Y = maxY;
                maximum.Z = maxZ;

                return anyAccepted;
            }

            return false;
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Left mouse button action.
        /// </summary>
        [Description("Left mouse button action.")]
        [DefaultValue(MouseButtonAction3DPie.Rotate)]
        public MouseButtonAction3DPie LeftMouseButtonAction
        {
            get { return m_mouseButtonActionLeft; }
            set { m_mouseButtonActionLeft = value; }
        }

        /// <summary>
        /// Middle mouse button action.
        /// </summary>
        [Description("Middle mouse button action.")]
        [DefaultValue(MouseButtonAction3DPie.Pan)]
        public MouseButtonAction3DPie MiddleMouseButtonAction
        {
            get { return m_mouseButtonActionMiddle; }
            set { m_mouseButtonActionMiddle = value; }
        }

        /// <summary>
        /// Right mouse button action.
        /// </summary>
        [Description("Right mouse button action.")]
        [DefaultValue(MouseButtonAction3DPie.Pan)]
        public MouseButtonAction3DPie RightMouseButtonAction
        {
            get { return m_mouseButtonActionRight; }
            set { m_mouseButtonActionRight = value; }
        }
    }
}
