using Arction.RenderingDefinitions;
using Color = System.Drawing.Color;

namespace Arction.RenderingEngineGDI.Core
{
    /// <summary>
    /// A line as the engine's line draw calls give it (antialiasing, colour, pattern and its scale, width), which the
    /// device draws with; written for this build, where the engine is built apart from the charts.
    /// </summary>
    internal class GdiLineStyle
    {
        internal LineAntialias AntiAliasing;
        internal Color Color;
        internal LinePattern Pattern;
        internal int PatternScale;
        internal float Width;
    }
}
