namespace Arction.Wpf.Charting.Axes
{
    using System.Windows;
    /// <summary>
    /// Args passed in axis's value label formatting 'FormatValueLabelEventArgs' event.
    /// </summary>
    public class FormatValueLabelEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Value to format
        /// </summary>
        public double Value;
        /// <summary>
        /// Axis for witch the value is formatted
        /// </summary>
        public AxisBase Axis;
        /// <summary>
        /// Constructor.
        /// </summary>
        public FormatValueLabelEventArgs()
        {
            // NaN until set, so a handler can tell an unassigned value from a real zero; Axis is
            // null until the raiser fills it.
            Value = double.NaN;
            Axis = null;
        }
    }
}
