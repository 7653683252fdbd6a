// Written from its callers (the Smith grid lines of Smith.cs): the circle of a grid line in unit-circle
// coordinates and the arc drawn of it. A value type, so that a mirrored copy of a line gets its own copy.
using PointFloatRD = Arction.RenderingDefinitions.PointFloat;

namespace Arction.Wpf.Charting.Axes
{
    internal struct SmithGridLineParameters
    {
        /// <summary>Center of the grid circle.</summary>
        public PointFloatRD GridCenter;

        /// <summary>Radius of the grid circle (negative for a mirrored reactance circle).</summary>
        public double Radius;

        /// <summary>Drawn arc, in degrees, after clipping to the view.</summary>
        public double AngleStart;
        public double AngleEnd;

        /// <summary>Arc of the whole line inside the unit circle, in degrees.</summary>
        public double BaseAngleStart;
        public double BaseAngleEnd;
    }
}
