// Written for this build from its callers: default colours the main control's colour themes
// (LightningChartUltimate.9.cs) read, taken from this build's own defaults: an annotation's fill and text colours
// (AnnotationBase, AnnotationTextStyle), the 3D major ticks as the 2D ones, the legend box values as its texts.
using System.Drawing;

namespace Arction.WinForms.Charting
{
    public static partial class DefaultColors
    {
        public static Color AnnotFill = Color.FromArgb(255, 255, 192);
        public static Color AnnotFillGradient = Color.FromArgb(255, 128, 0);
        public static Color Annottext = Color.Black;
        public static Color AxisMajorDivTick3D { get { return AxisMajorDivTick; } }
        public static Color LegendBoxValueLabels { get { return LegendBoxText; } }
    }
}
