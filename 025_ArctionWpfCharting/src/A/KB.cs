// Written from its callers (RenderableThemedNode): a node that draws itself with the engine.
using Arction.RenderingEngine;

namespace A
{
    internal interface KB
    {
        void FFC(IRenderingEngine engine);
    }
}
