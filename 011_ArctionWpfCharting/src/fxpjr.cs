// Written from its caller (Tools2D.ToPointDouble2DArray): a point of two doubles.
namespace Arction.Wpf.Charting
{
    internal struct fxpjr
    {
        internal double pdtvx;
        internal double pdtvy;
    }
}
