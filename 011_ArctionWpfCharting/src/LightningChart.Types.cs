// Written from their callers in the other parts of this class: the text measuring delegates of the chart (011 names its
// delegate mvkdn and MeasureTextDelegate, 025 BD) and the fields that hold the measuring method in use.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>Measures a text in a font (the title placement's name of the measuring delegate).</summary>
    internal delegate RectangleRD TextSizeMeasureHandler(string text, SharedFont font);

    public sealed partial class LightningChart
    {
        /// <summary>Measures a text in a font, giving its bounds in pixels.</summary>
        internal delegate RectangleRD mvkdn(string text, SharedFont font);

        internal delegate RectangleRD MeasureTextDelegate(string text, SharedFont font);

        /// <summary>The measuring method of the engine in use (011's name and 011's second name).</summary>
        internal mvkdn wtejf;
        internal mvkdn m_measureText;

        /// <summary>The measuring method of the GDI painter or engine in use (025's name).</summary>
        internal BD TV;
    }
}
