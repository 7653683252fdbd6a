namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A chart drawn off screen, as the scale break drawing takes it (written for this build from that method's
    /// signature; nothing in this build makes one).
    /// </summary>
    internal abstract class VirtualChartBase
    {
        /// <summary>The inner view's bounds, beside which the scale break gap is drawn.</summary>
        internal System.Drawing.RectangleF m_innerViewSize;
    }
}
