using System.ComponentModel;

namespace Arction.Wpf.SemibindableCharting
{

    /// <summary>
    /// Holds information about calculated <see cref="LineSeries"/> value.
    /// </summary>
    [Description("LineSeries value solve result.")]
    public struct LineSeriesValueSolveResult
    {
        /// <summary>
        /// Nearest X value of the searched X value.
        /// </summary>
        [Description("Nearest X value of the searched X value.")]
        public double NearestX;

        /// <summary>
        /// Nearest data point index of the searched X value. Note that e.g. in real-time examples this is only valid when there is no data added to series.
        /// </summary>
        [Description("Nearest data point index of the searched X value. Note that e.g. in real-time examples this is only valid when there is no data added to series.")]
        public int NearestDataPointIndex;

        /// <summary>
        /// Min Y value on the searched X value.
        /// </summary>
        [Description("Min Y value on the searched X value.")]
        public double YMin;

        /// <summary>
        /// Max Y value on the searched X value.
        /// </summary>
        [Description("Max Y value on the searched X value.")]
        public double YMax;

        /// <summary>
        /// Solve status. Use result values only if SolveStatus is OK.
        /// </summary>
        [Description("Solve status. Use result values only if SolveStatus is OK.")]
        public LineSeriesSolveStatus SolveStatus;

        /// <summary>
        /// Returns string representation of the class.
        /// </summary>
        public override string ToString()
        {
            // Returns an empty string rather than a field dump, so logging this struct shows
            // nothing; read the fields directly, and only when SolveStatus is OK.
            return "";
        }
    }
}
