using System;
using System.Windows.Forms;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The chart's constructors and the control overrides that drive its frames, written for this build (the
    /// tree holds neither): construction sets the thread-safe draw delegate (aj), runs Construct and subscribes the
    /// mouse handlers Construct made (m_delegateMouseDown, m_delegateMouseMove) and the click, double click and wheel
    /// (to the active view as the other mouse events); each paint and
    /// each DoDraw renders one frame through RenderFrame (the control paints itself opaque, so the background pass is
    /// left to the frame); a resize asks for a new frame.
    /// </summary>
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// Creates a chart with the default rendering settings.
        /// </summary>
        public LightningChartUltimate()
            : this(null)
        {
        }

        /// <summary>
        /// Creates a chart with the given rendering settings (engine choice, message handler); null for the defaults.
        /// </summary>
        public LightningChartUltimate(RenderingSettings renderingSettings)
        {
            aj = OnStaDraw;
            Construct(renderingSettings);
            MouseDown += m_delegateMouseDown;
            MouseClick += (sender, e) => HandleViewMouseEvent(e, MouseEventType.Clicked);
            MouseDoubleClick += (sender, e) => HandleViewMouseEvent(e, MouseEventType.DoubleClicked);
            MouseWheel += (sender, e) => HandleViewMouseEvent(e, MouseEventType.WheelScrolled);
            EnableMouseMove(true);
        }

        /// <summary>
        /// Draws a frame now (the licence handlers and queued draws call it).
        /// </summary>
        internal void DoDraw()
        {
            RenderFrame();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            RenderFrame();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The frame clears and fills the whole control itself (OnPaint); erasing first would only flicker.
        }

        /// <summary>A mouse button released over the chart: the active view ends its drag (a pan, a zoom rectangle, an item's move).</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            HandleViewMouseEvent(e, MouseEventType.Up);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }
    }
}
