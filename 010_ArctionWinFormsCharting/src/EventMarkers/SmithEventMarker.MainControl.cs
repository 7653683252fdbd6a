// Written for this build from its caller: the marker's centre under the name the main control's Smith marker drawing
// (LightningChartUltimate.SmithDrawing.cs) reads it by.
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.EventMarkers
{
    public partial class SmithEventMarker
    {
        internal PointFloat HUB
        {
            get { return m_pointCenter; }
        }
    }
}
