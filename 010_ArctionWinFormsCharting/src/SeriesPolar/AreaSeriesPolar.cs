namespace Arction.WinForms.Charting.SeriesPolar
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using Arction.WinForms.Charting.Axes;
    using Arction.WinForms.Charting.Views.ViewPolar;

    /// <summary>
    /// Area series for polar chart.
    /// </summary>
    [Serializable]
    [Description("Area series for polar chart.")]
    public class AreaSeriesPolar : SeriesBasePolar
    {
        /// <summary>Area fill color.</summary>
        internal Color m_fillColor = Color.FromArgb(120, Color.SteelBlue);

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AreaSeriesPolar()
        {
            // Both constructors call Construct, so default styles, palette, title and legend
            // object always exist.
            Construct();
        }

        /// <summary>
        /// Create series
        /// </summary>
        /// <param name="owner">ViewXY, on which the series is placed into</param>
        /// <param name="axisPolar">The used polar axis</param>
        public AreaSeriesPolar(ViewPolar owner, AxisPolar axisPolar)
            : base(owner, axisPolar)
        {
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
            return "";
        }

        /// <summary>
        /// Area series fill color.
        /// </summary>
        [Description("Area fill color.")]
        public Color FillColor
        {
            get
            {
                return m_fillColor;
            }
            set
            {
                // Alpha 120 out of 255 in the default lets lines behind the area show through. The
                // fill is tested for mouse hits in IsMouseOver.
                m_fillColor = value;
                PointsChanged(this, this, 48u, "");
            }
        }
    }
}
