// Written from its callers (the 3D view keeps a list of queued render items and clears it when it is disposed).
namespace Arction.Wpf.Charting
{
    internal partial class RenderItem
    {
    }
}
