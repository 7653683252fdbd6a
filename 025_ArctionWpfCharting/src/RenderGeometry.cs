// Written from its callers: the geometry 012's polar sector builds through the chart's rendering engine (its
// fill and border), held as a primitive of screen points (A.XI).
namespace Arction.Wpf.Charting
{
    internal class RenderGeometry
    {
        /// <summary>The primitive of the geometry.</summary>
        internal global::A.XI A;

        internal RenderGeometry(global::A.XI primitive)
        {
            A = primitive;
        }
    }
}
