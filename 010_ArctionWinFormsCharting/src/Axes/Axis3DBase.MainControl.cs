// Written for this build from its callers: what the main control's 3D axis drawing (LightningChartUltimate.Axis3DDrawData.cs)
// asks of a 3D axis under the other build's names: its divisions (automatic, logarithmic, by length), label format
// and longest label, custom label text, the placement results it keeps, and its view.
using SharpDX;

namespace Arction.WinForms.Charting.Axes
{
    public partial class Axis3DBase
    {
        /// <summary>Results of the placement: the label length along the axis, the axis plane, the boxes of the axis
        /// and of its units at the zero points (the boxes HitTest reads: the body, and the strip where the labels begin
        /// as the whole axis).</summary>
        internal int m_axisLabelsTextLength;
        internal Plane m_axisPlane;
        internal BoundingBox m_boundingBoxAxisZeroPoints
        {
            get { return m_bodyBounds; }
            set { m_bodyBounds = value; }
        }
        internal BoundingBox m_boundingBoxUnitsZeroPoints
        {
            get { return m_fullAxisBounds; }
            set { m_fullAxisBounds = value; }
        }

        internal double[] CalculateAutoDivisions(Vector2 startOnScreen, Vector2 endOnScreen, out string format)
        {
            return CalculateDivisions(startOnScreen, endOnScreen, out format);
        }

        internal string GetLongestLabelText()
        {
            return FormatMaximumLabel();
        }

        internal double[] LogarithmicSpacingDivs()
        {
            return createLogAxisDiv();
        }

        internal double[] CalcDivs(double minimum, double maximum, int length)
        {
            return createAxisDiv(minimum, maximum, length);
        }

        internal void InitLabelValues(double interval, ref string format, ref double spacing)
        {
            cacheLabelsFormatString(interval, ref format, ref spacing);
        }

        /// <summary>The label text of the value from the axis' label event (empty without a handler).</summary>
        internal string ConvertUnitsToString(double value)
        {
            return RaiseFormatValueLabelEvent(value);
        }

        internal void SetOwnerView(Views.View3D.View3DBase view)
        {
            YEC(view);
        }

        /// <summary>The part of the axis the mouse is over (AxisPart3D).</summary>
        internal enum HitSide
        {
            None = 0,
            Body = 1,
            Outer = 2,
            Inner = 3,
        }

        /// <summary>The mouse hit test of the axis (HitTest), its part as HitSide.</summary>
        internal bool HittestBoundingBox(int x, int y, Ray ray, out float depth, out HitSide side)
        {
            AxisPart3D part;
            bool hit = HitTest(x, y, ray, out depth, out part);
            side = (HitSide)part;
            return hit;
        }

        /// <summary>The ray hit test along the whole axis with its ticks (HitTestFullAxis).</summary>
        internal bool HittestMajorTickBoxes(Ray ray, out float depth)
        {
            return HitTestFullAxis(ray, out depth);
        }

        /// <summary>The axis the view found under the mouse is hit; the place along it is its centre.</summary>
        internal bool Hit(Vector2 mouseViewportNDC, out float axisCoordinate)
        {
            axisCoordinate = GetAxisCoordinate(mouseViewportNDC);
            return true;
        }

        /// <summary>
        /// The place along the axis (physical coordinate, -length/2 .. length/2) a wheel zoom keeps: where the mouse's
        /// view ray passes nearest to the axis line (through the axis body, along its dimension); the centre without a view.
        /// </summary>
        internal float GetAxisCoordinate(Vector2 mouseViewportNDC)
        {
            Views.View3D.View3D view = M as Views.View3D.View3D;
            if (view == null || view.m_dimensions == null)
                return 0f;
            System.Drawing.RectangleF area = view.m_rectfView;
            Ray ray = view.ProjectScreenToWorldRayUnscaled(new Vector2(area.Left + (mouseViewportNDC.X + 1f) / 2f * area.Width,
                area.Top + (1f - mouseViewportNDC.Y) / 2f * area.Height));
            Vector3 along = m_dimension == AxisDimension3D.X ? Vector3.UnitX : m_dimension == AxisDimension3D.Y ? Vector3.UnitY : Vector3.UnitZ;
            float length = m_dimension == AxisDimension3D.X ? view.m_dimensions.m_fX : m_dimension == AxisDimension3D.Y ? view.m_dimensions.m_fY : view.m_dimensions.m_fZ;
            Vector3 onAxis = (m_boundingBoxAxisZeroPoints.Minimum + m_boundingBoxAxisZeroPoints.Maximum) / 2f;
            // Nearest points of the axis line onAxis + t along and the ray: t = (b e - c d) / (c - b b).
            Vector3 w = onAxis - ray.Position;
            float b = Vector3.Dot(along, ray.Direction);
            float c = ray.Direction.LengthSquared();
            float denominator = c - b * b;
            float t = denominator > 1e-6f ? (b * Vector3.Dot(ray.Direction, w) - c * Vector3.Dot(along, w)) / denominator : 0f;
            return System.Math.Max(-length / 2f, System.Math.Min(length / 2f, Vector3.Dot(onAxis, along) + t));
        }

        /// <summary>A mouse pan or zoom set the range: the chart is told of the change.</summary>
        internal void FireZoomPanChangeEvent(double oldMinimum, double oldMaximum)
        {
            WEC(this, this, 0u, "");
        }
    }
}
