namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Custom color painting base class.
    /// </summary>
    public class CustomLinePointColoringAndShapingBaseEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Coordinates that should be manipulated. Original data in data units.
        /// </summary>
        public PointFloat[] Coords;

        /// <summary>
        /// Colors that should be manipulated.
        /// </summary>
        public int[] Colors;

        /// <summary>
        /// DataPointIndices that should be manipulated. This is available with only DataPointCursor + some other indication. 
        /// </summary>
        public int[] DataPointIndices;

        /// <summary>
        /// true if Coords can be manipulated.
        /// </summary>
        public bool CanModifyCoords;
        
        /// <summary>
        /// true if Colors can be manipulated.
        /// </summary>
        public bool CanModifyColors;
        
        /// <summary>
        /// Sweeping page number. First sweep page number is 0. Second is 1 and so on.
        /// </summary>
        public int SweepPageIndex;

        /// <summary>
        /// True if DataPointIndices is set.
        /// </summary>
        public bool HasDataPointIndices;
    }
}
