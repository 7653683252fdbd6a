// Written from its callers (012's triggering keeps the pens of its trigger line and tick, and frees them).
namespace Arction.Wpf.Charting
{
    internal class ARGBPen2D
    {
        internal System.Drawing.Pen m_pen2D;
    }
}
