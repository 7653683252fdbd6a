namespace Arction.Wpf.Charting
{
    /// <summary>
    /// LineSeries value solve result.
    /// </summary>
    [System.ComponentModel.Description("LineSeries value solve result.")]
    public struct LineSeriesValueSolveResult
    {
        /// <summary>
        /// Nearest x-value of the searched x-value.
        /// </summary>
        [System.ComponentModel.Description("Nearest x-value of the searched x-value.")]
        public double NearestX;
        /// <summary>
        /// Nearest data point index of the searched x-value. Note that e.g. in real-time examples this is only valid when there is no data added to series.
        /// </summary>
        [System.ComponentModel.Description("Nearest data point index of the searched x-value. Note that e.g. in real-time examples this is only valid when there is no data added to series.")]
        public int NearestDataPointIndex;
        /// <summary>
        /// Min y-value on the searched x-value.
        /// </summary>
        [System.ComponentModel.Description("Min y-value on the searched x-value.")]
        public double YMin;
        /// <summary>
        /// Max y-value on the searched x-value.
        /// </summary>
        [System.ComponentModel.Description("Max y-value on the searched x-value.")]
        public double YMax;
        /// <summary>
        /// Solve status. Use result values only if SolveStatus is OK.
        /// </summary>
        [System.ComponentModel.Description("Solve status. Use result values only if SolveStatus is OK.")]
        public LineSeriesSolveStatus SolveStatus;

        /// <summary>
        /// Always returns an empty string. The Y range and index are meaningful only when
        /// SolveStatus reports success.
        /// </summary>
        public override string ToString() {
            return "";
        }
    }
}
