// Written for this build from its callers: the cursor the view base (ViewBase.cs) asks a round view to set for the
// item under the mouse.
namespace Arction.WinForms.Charting.Views.ViewRound
{
    public abstract partial class ViewRoundBase
    {
        /// <summary>The item under the mouse sets its cursor while it is worked on; otherwise the default cursor.</summary>
        internal void HandleCursorState(MouseItemBase currentMouseItem)
        {
            if (currentMouseItem != null && currentMouseItem.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
            {
                currentMouseItem.SetProperCursor();
            }
            else
            {
                HandleCustomState(MouseCursors.Default);
            }
        }
    
        /// <summary>The visible part of the view the axis labels are kept in: the graph area.</summary>
        internal System.Drawing.RectangleF m_rectView
        {
            get { return GraphArea; }
        }

        /// <summary>Cached draw data of the whole view; a round view keeps none in this build.</summary>
        internal object CachedViewDataDD
        {
            get { return null; }
        }

        /// <summary>The series' point nearest to a place on the view (pixels), by its screen distance; NaN values
        /// when the series has no points or no axis.</summary>
        internal void SolveNearestDataPoint(Arction.RenderingDefinitions.PointFloat coord, SeriesSmith.SeriesBaseSmith series, out double nearestDistance, out double nearestReal, out double nearestImaginary)
        {
            nearestDistance = double.NaN;
            nearestReal = double.NaN;
            nearestImaginary = double.NaN;
            Axes.AxisSmith axis = series.m_axisSmith;
            if (axis == null || series.m_aPoints == null)
                return;
            int count = System.Math.Min(series.PointCount, series.m_aPoints.Length);
            for (int index = 0; index < count; index++)
            {
                SmithSeriesPoint point = series.m_aPoints[index];
                float x, y;
                axis.ValueToCoord(point.RealValue, point.ImgValue, out x, out y);
                double distance = System.Math.Sqrt((x - coord.X) * (x - coord.X) + (y - coord.Y) * (y - coord.Y));
                if (double.IsNaN(nearestDistance) || distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestReal = point.RealValue;
                    nearestImaginary = point.ImgValue;
                }
            }
        }
}
}
