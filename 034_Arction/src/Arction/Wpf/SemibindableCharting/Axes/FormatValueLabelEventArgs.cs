/*
 * Carries an axis and the numeric value whose label is being formatted, both as public fields.
 */
using System.Windows;

namespace Arction.Wpf.SemibindableCharting.Axes
{
    public class FormatValueLabelEventArgs : ChartEventArgs
    {
        public AxisBase Axis;
        public double Value;

        #region Constructor

        public FormatValueLabelEventArgs()
        {
            Axis = null;
            // NaN marks no value yet.
            Value = double.NaN;
        }

        #endregion
    }
}
