// Written from its callers (the XY legend layouts, 025's and 011's, format palette values by the axis): the label text
// the user's FormatValueLabel handler gives (empty without a handler; MTB), and the value formatted by its type (KTB).
namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisBase
    {
        internal string RLC(double value)
        {
            return MTB(value);
        }

        internal string qqvfp(double value)
        {
            return MTB(value);
        }

        internal static string PLC(double value, string format, AxisDimension dimension, double tolerance, AxisValueType valueType)
        {
            return KTB(value, format, dimension, tolerance, valueType);
        }

        internal static string qqvfn(double value, string format, AxisDimension dimension, double tolerance, AxisValueType valueType)
        {
            return KTB(value, format, dimension, tolerance, valueType);
        }
    }
}
