// Written for this build from its callers (the 3D point line series' title takes its font from it): no file of the
// tree declares it.
using System.Drawing;

namespace Arction.WinForms.Charting
{
    /// <summary>Text defaults of the chart's titles.</summary>
    internal static class TextStyle
    {
        /// <summary>A new font of the titles' default kind (sans serif, 10 points, regular).</summary>
        internal static Font DefaultFont()
        {
            return new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular);
        }
    }
}
