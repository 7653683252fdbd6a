// Written from its callers (the main control's chart manager property and disposal, the XY view's mouse code): the
// manager's steps under the names those callers use.
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.ChartManager
{
    public sealed partial class ChartManager
    {
        // The chart joins or leaves the managed charts.
        internal void T(LightningChart chart)
        {
            AddChart(chart);
        }

        internal void U(LightningChart chart)
        {
            RemoveChart(chart);
        }

        /// <summary>The series being dragged between charts (null when none).</summary>
        internal SeriesBaseXY TopSeries
        {
            get { return m_seriesBaseXYDragged; }
        }

        // A drag move over a view: the cursor shows what a drop there would do.
        internal void HandleSeriesDragMove(LightningChart chart, ViewXY view, SeriesBaseXY series, PointInt location)
        {
            UpdateDragCursor(chart, view, series, location);
        }
    }
}
