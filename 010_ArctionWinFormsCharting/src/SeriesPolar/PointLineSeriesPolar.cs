namespace Arction.WinForms.Charting.SeriesPolar
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;
    using Arction.WinForms.Charting.Axes;
    using Arction.WinForms.Charting.Views;
    using Arction.WinForms.Charting.Views.ViewPolar;

    /// <summary>
    /// Specifies the event data for LightningChart.Net CustomLinePointColoringAndShaping event.
    /// </summary>
    public class CustomLinePointColoringAndShapingPolarEventArgs : CustomLinePointColoringAndShapingBaseEventArgs
    {
        /// <summary>
        /// The series from which the event was raised.
        /// </summary>
        public SeriesBasePolar Series;
    }

    /// <summary>
    /// Point line series for polar chart.
    /// </summary>
    [Serializable]
    [Description("Point line series for polar chart.")]
    public class PointLineSeriesPolar : SeriesBasePolar
    {
        /// <summary>
        /// Determines whether series is drawn as closed polyline, i.e. line is drawn from last point to first.
        /// </summary>
        internal bool m_bClosedLine = false;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PointLineSeriesPolar()
        {
            // Construct runs in both constructors, so the styles and title are never null after
            // construction.
            Construct();
        }

        /// <summary>
        /// Create series
        /// </summary>
        /// <param name="owner">ViewXY, on which the series is placed into</param>
        /// <param name="axisPolar">The used polar axis</param>
        public PointLineSeriesPolar(ViewPolar owner, AxisPolar axisPolar)
            : base(owner, axisPolar)
        {
            Construct();
        }

        /// <summary>
        /// Custom line coloring and shaping.
        /// </summary>
        [Description("Custom line coloring and shaping.")]
        [field: NonSerialized]
        public event CustomLinePointColoringAndShapingEventHandler CustomLinePointColoringAndShaping;

        /// <summary>
        /// The delegate to use for handlers that receive the CustomLinePointColoringAndShaping event.
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The data for the event.</param>
        [Description("The delegate to use for handlers that receive the CustomLinePointColoringAndShaping event.")]
        public delegate void CustomLinePointColoringAndShapingEventHandler(object sender, CustomLinePointColoringAndShapingPolarEventArgs e);

        /// <summary>
        /// Whether the custom line point coloring and shaping event has subscribers.
        /// </summary>
        /// <returns>True, if subscribed.</returns>
        protected override bool IsCustomLinePointColorsAndShapingSubscribedTo()
        {
            return CustomLinePointColoringAndShaping != null;
        }

        /// <summary>
        /// Custom LinePoint coloring logic. Use this method for custom line coloring.
        /// </summary>
        /// <param name="coords">Mutable series line point series coordinates.</param>
        /// <param name="canModifyCoords">Whether the given coords are allowed to be modified.</param>
        /// <param name="canModifyColors">Whether the returned colors are allowed to be modified.</param>
        /// <param name="dataPointIndices">Data point indices or NULL if not specified</param>
        /// <returns>Colors for each given coordinate. Same value for all points, if NULL or empty array returned.</returns>
        protected override int[] GetCustomLinePointColorsAndShaping(ref PointFloat[] coords, bool canModifyCoords, bool canModifyColors, ref int[] dataPointIndices)
        {
            // With no coordinates the handler is not called, and null means the line keeps a
            // single color.
            if (coords == null || coords.Length == 0)
                return null;

            if (CustomLinePointColoringAndShaping != null)
            {
                int pointCount = coords.Length;

                int[] colors = new int[pointCount];

                // Provide, if possible, coordinates in device-independent pixels!
                PointFloat[] viewCoords = new PointFloat[pointCount];

                // The factors stay 1 when there is no chart, so coordinates pass through
                // unchanged.
                float dpiCoefX = 1.0f;
                float dpiCoefY = 1.0f;
                if (m_chart != null)
                {
                    dpiCoefX = DpiHelper.DpiXFactor;
                    dpiCoefY = DpiHelper.DpiYFactor;
                }

                for (int i = 0; i < pointCount; i++)
                {
                    // Handlers see device-independent pixels. With a DPI factor of 1.5, pixel 300
                    // becomes 200, and 200 coming back becomes 300 again.
                    viewCoords[i].X = coords[i].X / dpiCoefX;
                    viewCoords[i].Y = coords[i].Y / dpiCoefY;
                    // Each point defaults to the line color, so an empty handler leaves the line
                    // unchanged.
                    colors[i] = this.LineStyle.ColorArgb;
                }


                CustomLinePointColoringAndShapingPolarEventArgs eventArgs = new CustomLinePointColoringAndShapingPolarEventArgs();
                eventArgs.CanModifyColors = canModifyColors;
                eventArgs.CanModifyCoords = canModifyCoords;
                eventArgs.Colors = colors;
                eventArgs.Coords = viewCoords;
                eventArgs.Series = this;
                // The indices are passed through as given. HasDataPointIndices tells handlers
                // whether they are present.
                eventArgs.DataPointIndices = dataPointIndices;
                eventArgs.HasDataPointIndices = (dataPointIndices != null);

                CustomLinePointColoringAndShaping(this, eventArgs);

                // The handler may replace the Coords and Colors arrays, so they are read back from
                // the arguments.
                viewCoords = eventArgs.Coords;
                colors = eventArgs.Colors;

                int viewCoordsCount = viewCoords.Length;
                // If the handler changed the number of points, the caller's array is replaced with
                // one of the new length. Otherwise it is overwritten in place.
                if (pointCount != viewCoordsCount)
                    coords = new PointFloat[viewCoordsCount];

                for (int i = 0; i < viewCoordsCount; i++)
                {
                    coords[i].X = viewCoords[i].X * dpiCoefX;
                    coords[i].Y = viewCoords[i].Y * dpiCoefY;
                }

                return colors;
            }

            // Without subscribers the base gets null, which per the contract means one color for
            // the whole line.
            return null;
        }

        /// <summary>
        /// IDispose implementation.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }


        /// <summary>
        /// Make string out of the series.
        /// </summary>
        /// <returns>A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.</returns>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Series is drawn as closed polyline.
        /// </summary>
        [Description("Determines whether series is drawn as closed polyline, i.e. line is drawn from last point to first.")]
        [DefaultValue(false)]
        public bool ClosedLine
        {
            get
            {
                return m_bClosedLine;
            }
            set
            {
                // Any change is signalled with flag 32, the same flag used when the points change.
                m_bClosedLine = value;
                PointsChanged(this, this, 32u, "");
            }
        }

        /// <summary>
        /// Text to show after values in the legend box along with palette.
        /// </summary>
        [Description("Palette value units texts.")]
        public string UnitsText
        {
            get
            {
                return m_strUnitsText;
            }
            set
            {
                m_strUnitsText = value;
                PointsChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Palette value format
        /// </summary>
        [Description("Palette value LegendBox format string.")]
        public string PaletteValueFormat
        {
            get
            {
                return m_strLegendBoxValuesFormat;
            }
            set
            {
                m_strLegendBoxValuesFormat = value;
                PointsChanged(this, this, 0u, "");
            }
        }
    }
}
