// Written from its callers (ViewXY's intensity rendering points): a grid coordinate as a point of the image.
namespace Arction.Wpf.Charting
{
    internal struct PointImg
    {
        internal double X;
        internal double Y;
    }
}
