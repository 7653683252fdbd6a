// Written for this build from its callers (the chart's series event marker drawing): the marker's solved place
// (KHE: SolvePosition) and whether it draws a bar along the Y axis (GHE: the hollow Y axis shapes).
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.EventMarkers
{
    public partial class SeriesEventMarker
    {
        internal bool GHE()
        {
            return IsHollowYAxisShape();
        }

        internal bool KHE(LightningChartUltimate.OC solveTrackingPoint, ViewXY vm, Arction.WinForms.Charting.SeriesXY.SeriesBaseXY series, AxisX x, double viewXMinimum, double viewXMaximum,
            int iYSerieIndex, int iXSerieIndex, int startSampleIndex, float minViewX, float maxViewX, float MainMinY, float MainHeight, double highlightSpacingPixelsX,
            double visibleSamplesRangeX_Minimum, double visibleSamplesRangeXMaximum, bool needCalcRecords, ref bool variableSpacingSamplesFound, ref bool pointsCountingTooBig,
            out bool isFilledShape, out float xCoord, out float yCoord, out float yCoordBottom)
        {
            return SolvePosition(solveTrackingPoint, vm, series, x, viewXMinimum, viewXMaximum, iYSerieIndex, iXSerieIndex, startSampleIndex, minViewX, maxViewX, MainMinY,
                MainHeight, highlightSpacingPixelsX, visibleSamplesRangeX_Minimum, visibleSamplesRangeXMaximum, needCalcRecords, ref variableSpacingSamplesFound,
                ref pointsCountingTooBig, out isFilledShape, out xCoord, out yCoord, out yCoordBottom);
        }
    }
}
