/*
 * The color and image conversions return their argument unchanged, and ToArgb packs a
 * System.Drawing color into its 32-bit ARGB integer through Color.ToArgb.
 */
namespace Arction.LightningChartUltimate
{
    using System.Drawing;

    public static class ConversionRoutines
    {
        internal static Color ToRenderColor(Color color)
        {
            return color;
        }

        internal static Color FromRenderColor(Color color)
        {
            return color;
        }

        internal static int ToArgb(Color color)
        {
            return color.ToArgb();
        }

        internal static Image ToRenderImage(Image image)
        {
            return image;
        }

        internal static Image FromRenderImage(Image image)
        {
            return image;
        }
    }
}
