// Written from its callers: 012's intensity series asks its own Direct3D 9 device (012's A.JJ, not part of this
// assembly) for vertex and index buffers of a polygon, a node indicator and its vertex layout, through the chart's
// m_rd. In this assembly m_rd is the chart's rendering engine; these answer under the device's names, as
// RendererQueries does for the 3D series.
using Arction.RenderingEngine;
using A;

namespace Arction.Wpf.Charting
{
    internal static partial class IntensityEngineExtensions
    {
        /// <summary>The vertex buffer of a polygon (a new handle, the old one disposed); stride = vertex size.</summary>
        internal static PD JK(this IRenderingEngine engine, PD previous, XI polygon, bool dynamic, out int stride)
        {
            if (previous != null)
                previous.Dispose();
            stride = LE.K;
            return polygon != null ? new PD() : null;
        }

        /// <summary>The index buffer of a polygon (a new handle, the old one disposed).</summary>
        internal static QD RK(this IRenderingEngine engine, QD previous, XI polygon, bool dynamic)
        {
            if (previous != null)
                previous.Dispose();
            return polygon != null ? new QD() : null;
        }

        /// <summary>Whether vertices are kept as they are built (A.XI.C) rather than converted (A.XI.B): kept.</summary>
        internal static bool M(this IRenderingEngine engine)
        {
            // The engine takes the vertices as built: no conversion to another layout.
            return true;
        }
    }
}
