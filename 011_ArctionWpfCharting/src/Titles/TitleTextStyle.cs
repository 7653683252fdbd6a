// Written from its callers (011's 3D pie legend drawing reads a slice title's text colour and the legend box's
// highlighted title colour as a text style's fill, in the engine's colour form).
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Titles
{
    internal struct TitleTextStyle
    {
        internal readonly ColorRD m_fill;

        internal TitleTextStyle(ColorRD fill)
        {
            m_fill = fill;
        }
    }
}
