// Written for this build from its callers: what the main control's 3D bar drawing (LightningChartUltimate.17.cs,
// .18.cs) reads of a bar series under its names. This build's bar series keeps its draw data per bar in
// m_dxDrawDataArray; the frame's own bar list (ULB) stays empty.
using System.Collections.Generic;

namespace Arction.WinForms.Charting.Series3D
{
    public partial class BarSeries3D
    {
        /// <summary>The frame drew the series highlighted.</summary>
        internal bool AB;

        /// <summary>The place of the series among the visible bar series.</summary>
        internal int intSeriesIndex;

        internal List<A.PF> ULB = new List<A.PF>();

        internal void GHC()
        {
        }

        internal void CreatePropertiesChecksums(Views.View3D.View3D view)
        {
        }
    }
}
