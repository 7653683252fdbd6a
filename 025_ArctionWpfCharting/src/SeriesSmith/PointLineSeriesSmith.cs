// Written from its callers (the Smith view and its data cursor).
using System;
using System.ComponentModel;
using System.Windows;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.DataCursor;
using Arction.Wpf.Charting.Views.ViewSmith;
using RD = Arction.RenderingDefinitions;
using PointFloat = Arction.Wpf.Charting.PointFloat;

namespace Arction.Wpf.Charting.SeriesSmith
{
    /// <summary>
    /// Point line series of the Smith view.
    /// </summary>
    [Serializable]
    [Description("Point line series for Smith chart.")]
    public class PointLineSeriesSmith : SeriesBaseSmith, IDataCursor<PointDouble3D>
    {
        public PointLineSeriesSmith()
        {
        }

        public PointLineSeriesSmith(ViewSmith owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The data cursor tracks the series.
        /// </summary>
        [DefaultValue(true)]
        [Description("The data cursor tracks the series.")]
        public bool EnableCursorTracking
        {
            get { return m_bEnableCursorTracking; }
            set { m_bEnableCursorTracking = value; }
        }

        /// <summary>
        /// The point nearest to the screen point target (for the data cursor): real (X) and imaginary (Y) part, and
        /// its index (Z); the position is NaN when the series has no point on the axis.
        /// </summary>
        PointDouble3D IDataCursor<PointDouble3D>.GetNearestDataPoint(RD.PointFloat target, object cursor, out RD.PointFloat position, out float distance)
        {
            position = new RD.PointFloat(float.NaN, float.NaN);
            distance = float.MaxValue;
            PointDouble3D nearest = new PointDouble3D(double.NaN, double.NaN, -1);
            AxisSmith axis = theAxis;
            if (axis == null || m_aPoints == null)
                return nearest;
            for (int i = 0; i < m_aPoints.Length; i++)
            {
                SmithSeriesPoint point = m_aPoints[i];
                if (point == null)
                    continue;
                PointFloat coord = axis.ValueToCoord(point, false);
                float dx = coord.X - target.X;
                float dy = coord.Y - target.Y;
                float d = (float)Math.Sqrt(dx * dx + dy * dy);
                if (float.IsNaN(d) || d >= distance)
                    continue;
                distance = d;
                position = new RD.PointFloat(coord.X, coord.Y);
                nearest = new PointDouble3D(point.RealValue, point.ImgValue, i);
            }
            return nearest;
        }

        protected override Freezable CreateInstanceCore()
        {
            // A Freezable copy starts from a new, empty series of the same kind; WPF copies the properties into it.
            return new PointLineSeriesSmith();
        }
    }
}
