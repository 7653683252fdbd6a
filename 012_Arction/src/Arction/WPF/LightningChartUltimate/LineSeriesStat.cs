using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Line series statistics.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("Line series statistics.")]
    public struct LineSeriesStat
    {
        /// <summary>
        /// Minimum X.
        /// </summary>
        [System.ComponentModel.Description("Minimum X.")]
        public double XMin;
        /// <summary>
        /// Maximum X.
        /// </summary>
        [System.ComponentModel.Description("Maximum X.")]
        public double XMax;
        /// <summary>
        /// Minimum visible X.
        /// </summary>
        [System.ComponentModel.Description("Minimum visible X.")]
        public double VisibleXMin;
        /// <summary>
        /// Maximum visible X.
        /// </summary>
        [System.ComponentModel.Description("Maximum visible X.")]
        public double VisibleXMax;
        /// <summary>
        /// Minimum visible Y.
        /// </summary>
        [System.ComponentModel.Description("Minimum visible Y.")]
        public double VisibleYMin;
        /// <summary>
        /// Maximum visible Y.
        /// </summary>
        [System.ComponentModel.Description("Maximum visible Y.")]
        public double VisibleYMax;
        /// <summary>
        /// Point count.
        /// </summary>
        [System.ComponentModel.Description("Point count.")]
        public int PointCount;
        /// <summary>
        /// Visible point count.
        /// </summary>
        [System.ComponentModel.Description("Visible point count.")]
        public int VisiblePointCount;
        /// <summary>
        /// Is structure data valid or not.
        /// </summary>
        [System.ComponentModel.Description("Is structure data valid or not.")]
        public bool StatDataValid;

        /// <summary>
        /// Always returns an empty string. StatDataValid shows whether the other fields hold real
        /// values.
        /// </summary>
        public override string ToString() {
            return "";
        }
    }
}
