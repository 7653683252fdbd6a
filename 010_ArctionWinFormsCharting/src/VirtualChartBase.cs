namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A chart drawn off screen, as the scale break drawing takes it (written for this build from that method's
    /// signature): the X axis drawing makes one for the stretch a scale break gap follows.
    /// </summary>
    internal class VirtualChartBase
    {
        /// <summary>The inner view's bounds, beside which the scale break gap is drawn.</summary>
        internal System.Drawing.RectangleF m_innerViewSize;
    }
}
