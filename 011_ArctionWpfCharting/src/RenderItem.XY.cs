// Written from its callers (012's stock series builds its sticks and candle bodies as render items and hit-tests them):
// the primitives of an item, as screen points (A.XI).
using System.Collections.Generic;

namespace Arction.Wpf.Charting
{
    internal partial class RenderItem
    {
        internal List<global::A.XI> Primitives = new List<global::A.XI>();
    }
}
