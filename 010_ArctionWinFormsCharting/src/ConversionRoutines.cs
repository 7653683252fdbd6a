using System.Drawing;
using A;

namespace Arction.WinForms.Charting
{
  //Used with color and image parameters.
  public static class ConversionRoutines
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
