global using BarPlotSegment = Arction.Wpf.Charting.RectComplex;

// Written from its callers (the bar series drawing per axis segment; 011 names it BarPlotSegment): an axis segment's
// value range, scaled range and screen bounds.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class RectComplex
    {
        internal double Minimum;
        internal double Maximum;

        /// <summary>The range on the axis' scale (logarithmic axes give the logarithm).</summary>
        internal double ScaledMinimum;
        internal double ScaledMaximum;

        internal RectangleRD Bounds;

        /// <summary>025's X axis segment (A.VH) as the bar layout takes it; null stays null.</summary>
        public static implicit operator RectComplex(global::A.VH segment)
        {
            return segment == null ? null : new RectComplex { Minimum = segment.A, Maximum = segment.C, Bounds = segment.J };
        }

        /// <summary>011's X axis segment (fxplx) as the bar layout takes it; null stays null.</summary>
        public static implicit operator RectComplex(fxplx segment)
        {
            return segment == null ? null : new RectComplex { Minimum = segment.jrdug, Maximum = segment.jrduh, Bounds = segment.jrdul };
        }
    }
}
