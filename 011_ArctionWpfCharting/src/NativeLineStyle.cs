// Written from its callers (012's freeform point line series keeps its line style as plain values for drawing).
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal struct NativeLineStyle
    {
        internal float Width;
        internal LinePattern Pattern;
        internal int PatternScale;
        internal LineAntialias AntiAliasing;
        internal int Color;
    }
}
