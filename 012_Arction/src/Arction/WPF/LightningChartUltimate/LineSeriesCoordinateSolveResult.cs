namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Line series coordinate solver result.
    /// </summary>
    [System.ComponentModel.Description("Line series coordinate solver result.")]
    public struct LineSeriesCoordinateSolveResult
    {
        /// <summary>
        /// Top Y coordinate at cursor position.
        /// </summary>
        [System.ComponentModel.Description("Top Y coordinate at cursor position.")]
        public float CoordTop;
        /// <summary>
        /// Bottom Y  coordinate at cursor position.
        /// </summary>
        [System.ComponentModel.Description("Bottom Y coordinate at cursor position.")]
        public float CoordBottom;
        /// <summary>
        /// Nearest X coordinate.
        /// </summary>
        [System.ComponentModel.Description("Nearest X coordinate.")]
        public int NearestX;
        /// <summary>
        /// Minimum data point index.
        /// </summary>
        [System.ComponentModel.Description("Minimum data point index.")]
        public int MinIndex;
        /// <summary>
        /// Data point count for column.
        /// </summary>
        [System.ComponentModel.Description("Data point count for column.")]
        public int PointCount;
        /// <summary>
        /// Solve status. Use result coordinates only if SolveStatus is OK.
        /// </summary>
        [System.ComponentModel.Description("Solve status. Use result coordinates only if SolveStatus is OK.")]
        public LineSeriesSolveStatus SolveStatus;

        /// <summary>
        /// Always returns an empty string. SolveStatus has to be checked before the coordinates are
        /// trusted.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }

}
