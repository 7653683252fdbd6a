namespace Arction.WinForms.Charting.SeriesSmith
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using Arction.WinForms.Charting.Axes;
    using Arction.WinForms.Charting.Views;
    using Arction.WinForms.Charting.Views.ViewPolar;
    using Arction.WinForms.Charting.Views.ViewRound;
    using Arction.WinForms.Charting.Views.ViewSmith;

    /// <summary>
    /// Point line series for smith chart.
    /// </summary>
    [Serializable]
    [Description("Point line series for smith chart.")]
    public class PointLineSeriesSmith : SeriesBaseSmith
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PointLineSeriesSmith()
        {
            // Sets up the default line style, point style, palette, title and legend box object.
            Construct();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PointLineSeriesSmith(ViewSmith owner, AxisSmith axisSmith)
            : base(owner, axisSmith)
        {
            // Construct runs after the base constructor has set the owner, the same as in the
            // parameterless form.
            Construct();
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
            // The series always shows as an empty string.
            return "";
        }
    }
}
