using System.Drawing;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The colour conversions under the names the XY series, the axes and the 3D parts call them by (written for
    /// this build from those callers): A and C pass the colour through (ConvertColor), F gives its ARGB value.
    /// </summary>
    public static partial class ConversionRoutines
    {
        internal static Color A(Color color)
        {
            return ConvertColor(color);
        }

        internal static Color C(Color color)
        {
            return ConvertColor(color);
        }

        internal static int F(Color color)
        {
            return ToArgb(color);
        }
    }
}
