// Written from its callers (the main control's series drawing): a series that colours its points one by one and
// tells which part of the point shape the colours go to.
using Arction.RenderingDefinitions;

namespace A
{
    internal interface LG
    {
        PointColoringTarget QGC { get; }
    }
}
