// Written from its caller (the automatic placement of series titles, AutoLabelLocator): a title joined with
// the places along its series' data where it may be drawn.
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// A series title and its candidate locations: in pixels (Intervals) and in axis values (ValueIntervals),
    /// the selected one, and the location it is drawn at.
    /// </summary>
    internal class TitleToIntervalUnion
    {
        /// <summary>
        /// The title's text item; its related object is the series.
        /// </summary>
        internal BatchTextDrawItem Title;

        internal Arction.Wpf.Charting.PointFloat[] Intervals;
        internal PointDouble2D[] ValueIntervals;
        internal int Selected = -1;
        internal PointDouble2D Location = new PointDouble2D(double.NaN, double.NaN);

        /// <summary>
        /// Data point the title is tied to; NaN while none is assigned.
        /// </summary>
        internal PointDouble2D Point = new PointDouble2D(double.NaN, double.NaN);

        internal AxisX XAxis;
        internal AxisY YAxis;

        /// <summary>
        /// Rectangle of the placed title; null while the locator has not placed it.
        /// </summary>
        internal RectangleRD? Rectangle;

        // The series title drawing keeps one union per title (SeriesTitle.m_oSolidContainer, m_automaticTitle,
        // BTB) and names its parts so: the text item, the location and the rectangle.
        internal BatchTextDrawItem oMovedTextItem { get { return Title; } set { Title = value; } }
        internal BatchTextDrawItem m_item { get { return Title; } set { Title = value; } }
        internal BatchTextDrawItem A { get { return Title; } set { Title = value; } }
        internal PointDouble2D rectLocation { get { return Location; } set { Location = value; } }
        internal PointDouble2D m_anchor { get { return Location; } set { Location = value; } }
        internal PointDouble2D H { get { return Location; } set { Location = value; } }
        internal RectangleRD? rectangle { get { return Rectangle; } set { Rectangle = value; } }
        internal RectangleRD? m_box { get { return Rectangle; } set { Rectangle = value; } }
        internal RectangleRD? J { get { return Rectangle; } set { Rectangle = value; } }

        internal TitleToIntervalUnion(BatchTextDrawItem title)
        {
            Title = title;
            UpdateAxes();
        }

        /// <summary>
        /// Takes the axes of the title's series.
        /// </summary>
        internal void UpdateAxes()
        {
            SeriesBaseXY series = Title != null ? Title.m_objectRelated as SeriesBaseXY : null;
            if (series != null)
            {
                XAxis = series.m_axisX;
                YAxis = series.m_axisY;
            }
        }

        /// <summary>
        /// Drops the candidates, the selection and the location.
        /// </summary>
        internal void Clear()
        {
            Intervals = null;
            ValueIntervals = null;
            Selected = -1;
            Location = new PointDouble2D(double.NaN, double.NaN);
        }

        /// <summary>
        /// Pixel location of candidate index (from its axis values when the axes are known).
        /// </summary>
        internal Arction.Wpf.Charting.PointFloat GetLocationInPixels(int index)
        {
            if (ValueIntervals != null && 0 <= index && index < ValueIntervals.Length && XAxis != null && YAxis != null)
                return ToPixels(ValueIntervals[index]);
            if (Intervals != null && 0 <= index && index < Intervals.Length)
                return Intervals[index];
            return new Arction.Wpf.Charting.PointFloat(float.NaN, float.NaN);
        }

        /// <summary>
        /// Pixel location of the title's current location.
        /// </summary>
        internal Arction.Wpf.Charting.PointFloat GetLocationInPixels()
        {
            if (XAxis == null || YAxis == null)
                return new Arction.Wpf.Charting.PointFloat(float.NaN, float.NaN);
            return ToPixels(Location);
        }

        /// <summary>
        /// Whether this title, drawn at its location, overlaps the other one drawn at its own.
        /// </summary>
        internal bool Overlaps(TitleToIntervalUnion other)
        {
            if (other == null || Title == null || other.Title == null || XAxis == null || YAxis == null || other.XAxis == null || other.YAxis == null)
                return false;
            Arction.Wpf.Charting.PointFloat a = ToPixels(Location);
            Arction.Wpf.Charting.PointFloat b = other.ToPixels(other.Location);
            RectangleRD sa = Title.m_rectFTextMeasured;
            RectangleRD sb = other.Title.m_rectFTextMeasured;
            return System.Math.Abs(a.X - b.X) * 2 < sa.Width + sb.Width &&
                System.Math.Abs(a.Y - b.Y) * 2 < sa.Height + sb.Height;
        }

        private Arction.Wpf.Charting.PointFloat ToPixels(PointDouble2D value)
        {
            return new Arction.Wpf.Charting.PointFloat(XAxis.ValueToCoord(value.X), YAxis.ValueToCoord(value.Y));
        }
    }
}
