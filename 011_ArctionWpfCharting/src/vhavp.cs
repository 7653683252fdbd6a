/*
 * Declares the base argument type for chart events and a derived argument type for line point
 * coloring. The derived type carries coordinates, colors, flags saying whether each may be
 * modified, a sweep page index and optional data point indices.
 */
namespace Arction.Wpf.Charting {
    /// <summary>
    /// Event argument for all chart related events.
    /// </summary>
    public class ChartEventArgs : System.EventArgs {
        public ChartEventArgs() {
        }
    }

    public class CustomLinePointColoringAndShapingBaseEventArgs : ChartEventArgs {
        public PointFloat[] Coords;
        public int[] Colors;
        public bool CanModifyCoords;
        public bool CanModifyColors;
        public int SweepPageIndex;
        /// <summary>
        /// Tells whether DataPointIndices holds meaningful entries.
        /// </summary>
        public bool HasDataPointIndices;
        public int[] DataPointIndices;
        public CustomLinePointColoringAndShapingBaseEventArgs() {
        }
    }
}
