// Written for this build from its callers: the series' draw data, meshes, sorted points and legend icons under the
// names the main control's 3D frame and legend boxes (LightningChartUltimate.LegendBox3D.cs, .Series3DPlotting.cs) use.
using System.Collections.Generic;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting.Series3D
{
    public partial class PointLineSeries3D
    {
        /// <summary>The frame drew the series highlighted (its material is to be reset).</summary>
        internal bool AB;

        /// <summary>The legend box icons of the points and of the line.</summary>
        internal DrawData QIB;
        internal DrawData MDB;

        internal void GHC()
        {
            ensureGraphicsCache();
        }

        /// <summary>The points, the line, the mesh drawn at each line joint, and the points sorted for the hit test.</summary>
        internal DrawData LMB { get { return m_pointsDrawData as DrawData; } }
        internal object LDB { get { return m_lineMesh; } }
        internal object JMB { get { return m_lineIntersectionPoint; } }
        internal List<Point3DWithIndex> NMB { get { return m_listPointsSorted; } }

        /// <summary>Some point is transparent, so the points are blended.</summary>
        internal bool FMB { get { return m_bIsAnyPointsTransparent; } }

        internal void KCE(Views.View3D.View3D view)
        {
            SortMouseHitTest(view);
        }
    }
}
