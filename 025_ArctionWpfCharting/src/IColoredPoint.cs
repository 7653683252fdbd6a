// Written from its one use (project1.cs: ISurfaceColoredPoint derives from it; nothing implements either): a point
// with a colour. Nothing reads a member of it.
namespace Arction.Wpf.Charting
{
    internal interface IColoredPoint
    {
    }
}
