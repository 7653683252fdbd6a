using System;
using System.ComponentModel;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Line series statistics.
    /// </summary>
    [Serializable]
    [Description("Line series statistics.")]
    public struct LineSeriesStat
    {
        /// <summary>
        /// Minimum X value.
        /// </summary>
        [Description("Minimum X value.")]
        public double XMin;

        /// <summary>
        /// Maximum X value.
        /// </summary>
        [Description("Maximum X value.")]
        public double XMax;

        /// <summary>
        /// Minimum visible X value.
        /// </summary>
        [Description("Minimum visible X value.")]
        public double VisibleXMin;

        /// <summary>
        /// Maximum visible X value.
        /// </summary>
        [Description("Maximum visible X value.")]
        public double VisibleXMax;

        /// <summary>
        /// Minimum visible Y value.
        /// </summary>
        [Description("Minimum visible Y value.")]
        public double VisibleYMin;

        /// <summary>
        /// Maximum visible Y value.
        /// </summary>
        [Description("Maximum visible Y value.")]
        public double VisibleYMax;

        /// <summary>
        /// Point count.
        /// </summary>
        [Description("Point count.")]
        public int PointCount;

        /// <summary>
        /// Visible point count.
        /// </summary>
        [Description("Visible point count.")]
        public int VisiblePointCount;

        /// <summary>
        /// Is structure data valid or not.
        /// </summary>
        [Description("Is structure data valid or not.")]
        public bool StatDataValid;

        /// <summary>
        /// Returns string representation of the class.
        /// </summary>
        public override string ToString()
        {
            // Returns an empty string, so the statistics must be read field by field;
            // StatDataValid tells whether they mean anything.
            return "";
        }

        /// <summary>
        /// Reset values.
        /// </summary>
        public void Reset()
        {
            // Counts go to zero and the data is marked invalid, so the values below must not be
            // read until a new pass sets StatDataValid again.
            PointCount = 0;
            StatDataValid = false;
            VisiblePointCount = 0;

            // Each max starts at double.MinValue and each min at double.MaxValue, so the first
            // point compared replaces both. Example: after a point at X=5, XMin and XMax both
            // become 5.
            VisibleXMax = double.MinValue;
            VisibleXMin = Double.MaxValue;

            VisibleYMax = double.MinValue;
            VisibleYMin = Double.MaxValue;

            // If no point is ever accumulated, XMin stays larger than XMax; check PointCount or
            // StatDataValid before using the range.
            XMax = double.MinValue;
            XMin = Double.MaxValue;
        }
    }
}
