// yfrbm reads the chart's string table (effect parameter names, messages), which is not part of the source: it
// returns null.
namespace Arction.Wpf.Charting
{
    using Arction.RenderingDefinitions;

    /// <summary>
    /// Hidden string table (yfrbm; the table is not part of the source) and the colour helper of the palettes.
    /// </summary>
    internal static class fxpqt
    {
        internal static string yfrbm(int id)
        {
            // Hidden-string reader: the table is not part of the source.
            return null;
        }

        /// <summary>
        /// Opaque colour from its red, green and blue parts.
        /// </summary>
        internal static ColorRD gajzl(int red, int green, int blue)
        {
            return ColorRD.FromArgb(red, green, blue);
        }
    }
}
