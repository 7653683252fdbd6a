using System.Drawing;

namespace Arction.RenderingEngineGDI.Core
{
    /// <summary>
    /// A transparent layer the GDI device draws over each finished frame, written for this build from the engine's
    /// use: UpdateHDC moves it by the print offset, ForceClear empties it.
    /// </summary>
    internal class GdiOverlay
    {
        internal Bitmap Layer;
        private PointF m_offset;

        internal GdiOverlay(int width, int height)
        {
            Layer = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        internal void UpdateHDC(float offsetX, float offsetY)
        {
            m_offset = new PointF(offsetX, offsetY);
        }

        internal void ForceClear()
        {
            using (Graphics graphics = Graphics.FromImage(Layer))
                graphics.Clear(Color.Transparent);
        }

        internal void DrawOn(Graphics target)
        {
            target.DrawImageUnscaled(Layer, (int)m_offset.X, (int)m_offset.Y);
        }
    }
}
