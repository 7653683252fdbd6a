// Written from its callers (012's 3D series keep a reference to their legend entry; nothing sets it here).
namespace Arction.Wpf.Charting.Legends
{
    internal class Legend3D
    {
    }
}
