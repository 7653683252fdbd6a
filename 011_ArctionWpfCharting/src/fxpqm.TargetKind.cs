// Written from its callers (the main control's high-low fill and event marker drawing read the target's kind under
// these names).
namespace Arction.Wpf.Charting
{
    /// <summary>How the vector renderer's target turns the graph into pixels (only the drawing itself is named).</summary>
    internal enum XYGraphRasterizing
    {
        Rendering = 0,
    }

    internal partial class fxpqm
    {
        /// <summary>The GDI target kind (yphqk).</summary>
        internal fxpkg EngineType
        {
            get { return yphqk; }
        }

        /// <summary>The graph is drawn by the renderer itself.</summary>
        internal XYGraphRasterizing GraphicesRasterization
        {
            get { return XYGraphRasterizing.Rendering; }
        }
    }
}
