using System.Drawing;
using A;

namespace Arction.WinForms.Charting
{
  //Used with color and image parameters.
  public static partial class ConversionRoutines
  {
    // Color.

    internal static Color ToColor(Color color)
    {
      // These methods pass values through unchanged.
      return color;
    }

    internal static Color FromColor(Color color)
    {
      return color;
    }

    internal static int ToArgb(Color color)
    {
      return color.ToArgb();
    }

    internal static Color ConvertColor(Color color)
    {
      return color;
    }

    // The colour conversions under the names the series, axes and walls call them by.

    internal static Color A(Color color)
    {
      return ToColor(color);
    }

    internal static Color C(Color color)
    {
      return ConvertColor(color);
    }

    internal static int F(Color color)
    {
      return ToArgb(color);
    }

    internal static Color ConvertColorToColorAndTransparency(Color color)
    {
      return ConvertColor(color);
    }

    // Image

    internal static Image ToImage(Image image)
    {
      return image;
    }

    internal static Image FromImage(Image image)
    {
      return image;
    }
  }
}
