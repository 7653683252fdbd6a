// Written from its callers (025's XY view and label locator): the X axis' place on the screen under the names of that
// code. An X axis spans the graph between the view's margins, showing its minimum to maximum.
using System.Drawing;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisX
    {
        /// <summary>The graph rectangle between the view's margins, with the axis' range (null outside a view).</summary>
        internal RectangleAxisRelated SegmentRectangle
        {
            get
            {
                ViewXY view = m_ownerView;
                if (view == null || view.chart == null)
                    return null;
                RectangleAxisRelated segment = new RectangleAxisRelated();
                segment.Rectangle = RectangleF.FromLTRB(view.m_iMarginLeft, view.m_iMarginTop,
                    view.chart.ActualWidthInt - view.m_iMarginRight, view.chart.ActualHeightInt - view.m_iMarginBottom);
                segment.Minimum = m_dMinimum;
                segment.Maximum = m_dMaximum;
                return segment;
            }
        }

        /// <summary>The axis' rectangle when the point is inside it, else null.</summary>
        internal RectangleAxisRelated GetSegmentRectangleAt(int x, int y)
        {
            RectangleAxisRelated segment = SegmentRectangle;
            if (segment == null || !segment.Rectangle.Contains(x, y))
                return null;
            return segment;
        }

        /// <summary>Pixels per value unit over the graph width (null outside a view or with an empty range).</summary>
        internal AxisTransform Transform
        {
            get
            {
                RectangleAxisRelated segment = SegmentRectangle;
                if (segment == null || m_dMaximum == m_dMinimum)
                    return null;
                AxisTransform transform = new AxisTransform();
                transform.Scale = (segment.Rectangle.Width - 1) / (m_dMaximum - m_dMinimum);
                return transform;
            }
        }

        /// <summary>The view's fit of the X range to the series (internal_AutoFit).</summary>
        internal void Fit(out bool changed, bool onlyVisible)
        {
            internal_AutoFit(out changed, onlyVisible);
        }

        internal AxisLayoutInfo LayoutInfo
        {
            get
            {
                RectangleAxisRelated segment = SegmentRectangle;
                AxisTransform transform = Transform;
                if (segment == null || transform == null)
                    return null;
                AxisLayoutInfo info = new AxisLayoutInfo();
                info.GraphRect = segment.Rectangle;
                info.Transform = transform;
                return info;
            }
        }
    }
}
