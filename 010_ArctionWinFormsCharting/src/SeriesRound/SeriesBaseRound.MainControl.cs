// Written for this build from its callers: a round series' legend entry under the names the main control's legend
// boxes (LightningChartUltimate.PaletteScaleLegendVertical.cs, .SmithFrameAndRoundLegend.cs) use: its mouse object, its icons' draw data and its title place.
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Views;

namespace Arction.WinForms.Charting.SeriesRound
{
    public abstract partial class SeriesBaseRound
    {
        internal LegendBoxMouseObject XV { get { return m_legendboxMO; } }

        /// <summary>The legend icons: area, line and point shape.</summary>
        internal DrawData ILB;
        internal DrawData MDB;
        internal DrawData QIB;

        internal PointFloat JLB { get { return m_pointFTitleCoord; } set { m_pointFTitleCoord = value; } }
    }
}
