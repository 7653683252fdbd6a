// Written from its callers (the axis tick drawing compares the engine's GetDirectX() number with it).
namespace Arction.Wpf.Charting
{
    internal static class DirectX
    {
        internal const int DirectX9 = 9;
    }
}
