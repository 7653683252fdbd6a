// Written for this build from its callers (the Smith axis keeps its grid in it): no file of the tree declares it.
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// The Smith chart's grid in unit-circle coordinates: the real (resistance) circles and the imaginary (reactance)
    /// arcs at rounded normalized values, chosen so that neighbouring lines are at least half the grid spacing apart
    /// on the real axis, and the custom lines of the grid options.
    /// </summary>
    internal class GridData
    {
        /// <summary>The normalized values the automatic grid picks from.</summary>
        private static readonly double[] s_candidates =
        {
            0.05, 0.1, 0.15, 0.2, 0.3, 0.4, 0.5, 0.6, 0.7, 0.8, 0.9, 1.0, 1.2, 1.4, 1.6, 1.8, 2.0, 3.0, 4.0, 5.0,
            10.0, 20.0, 50.0
        };

        internal AxisSmith m_axis;

        /// <summary>The custom line lists of the imaginary (index 0) and real (index 1) grids as bound when the axis
        /// was made; GetCustomGridLines reads the grid options' current lists.</summary>
        internal List<GridOptionsSmithExtraLine>[] m_gridDrawSet = new List<GridOptionsSmithExtraLine>[2];

        /// <summary>The automatic lines: real circles (index 0) and imaginary arcs (index 1).</summary>
        internal GridDrawData[][] m_gridValues = { new GridDrawData[0], new GridDrawData[0] };

        /// <summary>Radius of the unit circle in pixels.</summary>
        internal double radius = double.NaN;

        internal double RefVal = 50;
        internal double GridDivSpacing = 80;
        internal double m_gridSkip;
        internal double m_diamterToPxRatio;
        internal int m_divCount;
        internal bool m_bNormal = true;
        internal bool m_bAbsRealValues;
        internal bool m_hasChanges = true;

        internal GridData(AxisSmith axis, double radius)
        {
            m_axis = axis;
            this.radius = radius;
        }

        /// <summary>Builds the automatic lines again when something changed.</summary>
        internal void RadiusCache(RectangleF clientArea)
        {
            if (!m_hasChanges || double.IsNaN(radius) || radius <= 0)
            {
                return;
            }
            List<double> values = PickValues();
            GridDrawData[] real = new GridDrawData[values.Count];
            List<GridDrawData> img = new List<GridDrawData>(values.Count * 2);
            for (int i = 0; i < values.Count; i++)
            {
                real[i] = RealCircle(values[i], null);
                img.Add(ImaginaryArc(values[i], null));
                img.Add(ImaginaryArc(-values[i], null));
            }
            m_gridValues[0] = real;
            m_gridValues[1] = img.ToArray();
            m_hasChanges = false;
        }

        /// <summary>The custom lines of one grid (values divided by the reference value).</summary>
        internal IEnumerable<GridDrawData> GetCustomGridLines(axis_type type, RectangleF clientArea)
        {
            List<GridDrawData> lines = new List<GridDrawData>();
            List<GridOptionsSmithExtraLine> set =
                (type == axis_type.res_smith_axis ? m_axis.m_GridOptionsReal : m_axis.m_GridOptionsImg).CustomGridLines;
            if (set == null || RefVal == 0)
            {
                return lines;
            }
            foreach (GridOptionsSmithExtraLine extra in set)
            {
                if (extra == null || !extra.Visible)
                {
                    continue;
                }
                double value = extra.Value / RefVal;
                if (type == axis_type.res_smith_axis)
                {
                    if (value >= 0)
                    {
                        lines.Add(RealCircle(value, extra));
                    }
                }
                else if (value != 0)
                {
                    lines.Add(ImaginaryArc(value, extra));
                }
            }
            return lines;
        }

        /// <summary>
        /// The candidates whose real circles cross the real axis at least half the grid spacing apart (in pixels).
        /// </summary>
        private List<double> PickValues()
        {
            List<double> values = new List<double>();
            double minGap = Math.Max(1.0, GridDivSpacing / 2.0);
            double lastX = double.NegativeInfinity;
            foreach (double r in s_candidates)
            {
                double x = (r - 1.0) / (r + 1.0) * radius;
                if (x - lastX >= minGap && radius - x >= minGap / 2.0)
                {
                    values.Add(r);
                    lastX = x;
                }
            }
            return values;
        }

        /// <summary>The circle of constant real part r: centre (r/(1+r), 0), radius 1/(1+r).</summary>
        private GridDrawData RealCircle(double r, GridOptionsSmithExtraLine extra)
        {
            GridDrawData line = new GridDrawData();
            line.m_axisType = axis_type.res_smith_axis;
            line.ExtraLine = extra;
            line.m_refVal = r;
            line.m_arc.m_centerPC = new PointFloat((float)(r / (1.0 + r)), 0f);
            line.m_arc.m_offset = 1.0 / (1.0 + r);
            line.m_arc.m_arcStart = 0;
            line.m_arc.m_arcEnd = 360;
            line.m_gridDrawSize.m_gridLineLen = radius;
            line.m_tickPC = new PointFloat((float)((r - 1.0) / (r + 1.0)), 0f);
            line.m_direction = new PointFloat(-1f, 0f);
            return line;
        }

        /// <summary>
        /// The arc of constant imaginary part x inside the unit circle: centre (1, 1/x), radius 1/|x|, from (1, 0) to
        /// where it meets the unit circle, the short way round (under 180 degrees, whatever |x|).
        /// </summary>
        private GridDrawData ImaginaryArc(double x, GridOptionsSmithExtraLine extra)
        {
            GridDrawData line = new GridDrawData();
            line.m_axisType = axis_type.imp_smith_axis;
            line.ExtraLine = extra;
            line.m_refVal = x;
            double cy = 1.0 / x;
            line.m_arc.m_centerPC = new PointFloat(1f, (float)cy);
            line.m_arc.m_offset = Math.Abs(cy);
            double x2 = x * x;
            double px = (x2 - 1.0) / (x2 + 1.0);
            double py = 2.0 * x / (x2 + 1.0);
            double a1 = Math.Atan2(0.0 - cy, 0.0) * 180.0 / Math.PI;
            double a2 = a1 + Math.IEEERemainder(Math.Atan2(py - cy, px - 1.0) * 180.0 / Math.PI - a1, 360.0);
            line.m_arc.m_arcStart = Math.Min(a1, a2);
            line.m_arc.m_arcEnd = Math.Max(a1, a2);
            line.m_gridDrawSize.m_gridLineLen = radius;
            line.m_tickPC = new PointFloat((float)px, (float)py);
            line.m_direction = new PointFloat((float)(px - 1.0), (float)(py - cy));
            return line;
        }
    }
}
