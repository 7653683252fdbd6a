// Written from its callers (the label locator): a title's offset from its place, in pixels.
namespace Arction.Wpf.Charting.Titles
{
    internal struct TitleOffset
    {
        internal float X;
        internal float Y;

        internal TitleOffset(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
