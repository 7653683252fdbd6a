using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Graph segment info. Needed when showing multiple Y axes stacked.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("Graph segment info. Needed when showing multiple Y axes stacked.")]
    public class GraphSegmentInfo
    {
        /// <summary>
        /// Graph height.
        /// </summary>
        [System.ComponentModel.Description("Graph height.")]
        public float GraphHeight;
        /// <summary>
        /// Segment count.
        /// </summary>
        [System.ComponentModel.Description("Segment count.")]
        public int SegmentCount;
        /// <summary>
        /// First segment top.
        /// </summary>
        [System.ComponentModel.Description("First segment top.")]
        public float FirstSegmentTop;
        /// <summary>
        /// Segment top coordinates.
        /// </summary>
        [System.ComponentModel.Description("Segment top coordinates.")]
        public float[] SegmentTops;
        /// <summary>
        /// Segment bottom coordinates.
        /// </summary>
        [System.ComponentModel.Description("Segment bottom coordinates.")]
        public float[] SegmentBottoms;
        /// <summary>
        /// GraphSegmentInfo object constructor.
        /// </summary>
        public GraphSegmentInfo()
        {
        }

        /// <summary>
        /// Always returns an empty string. The arrays may be null, because the constructor never
        /// allocates them.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }
}
