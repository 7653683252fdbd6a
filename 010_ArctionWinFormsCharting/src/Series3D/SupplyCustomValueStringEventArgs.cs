using System.Windows.Forms;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;

using Arction.WinForms.Charting.Views.View3D;


namespace Arction.WinForms.Charting.Series3D
{
    /// <summary>
    /// Supply custom value (as string) and value event arguments.
    /// </summary>
    public class SupplyCustomValueStringEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Series.
        /// </summary>
        public SeriesBase3D Series;

        /// <summary>
        /// Value to be displayed (converted to string).
        /// </summary>
        public double Value = double.NaN;

        /// <summary>
        /// Value to be displayed as string.
        /// </summary>
        public string ValueAsString = "";
    }
}
