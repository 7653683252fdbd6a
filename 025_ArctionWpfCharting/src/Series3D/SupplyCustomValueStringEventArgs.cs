/*
 * Event data pairing a series and a numeric value with a string form.
 */
namespace Arction.Wpf.Charting.Series3D 
{ 
    public class SupplyCustomValueStringEventArgs : ChartEventArgs
    {
        public SeriesBase3D Series; 
        /// <summary>
        /// Starts as NaN, not zero, while unassigned.
        /// </summary>
        public double Value = double.NaN;
        public string ValueAsString = ""; 
 
        public SupplyCustomValueStringEventArgs()
        {
        } 
    }
} 
