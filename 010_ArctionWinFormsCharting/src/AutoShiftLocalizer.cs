using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The automatic placement of series titles (band and constant line titles), as the chart's title layout uses
    /// it; written for this build from its callers (LightningChartUltimate.SeriesTitles.cs): the state a title starts its
    /// placement in, the state of the placement pass, and a title's reference for the label locator.
    /// </summary>
    internal static class AutoShiftLocalizer
    {
        /// <summary>How a title takes part in the automatic placement.</summary>
        internal enum AutoLocatorState
        {
            None,
            LockedToCorner,
            UpdateLockedLabelManualRefTitle,
            UpdateLabelManualRefTitle,
            Off
        }

        /// <summary>Whether the placement pass runs.</summary>
        internal enum StateEnum
        {
            On,
            Off
        }

        /// <summary>
        /// A title as the label locator places it: its draw item (A), its placed position (H, NaN when not placed)
        /// and the locator's data for it (J).
        /// </summary>
        internal class ShiftReference
        {
            internal BatchTextDrawItem A;
            internal PointDouble2D H = new PointDouble2D(double.NaN, double.NaN);
            internal object J;

            internal ShiftReference(BatchTextDrawItem item)
            {
                A = item;
            }
        }
    }
}
