// Written from its callers (the 3D views, 3D series, 3D axes, the pie view and the 3D annotations ask the chart for
// the mouse, the active 3D view's mouse rays, their event and error raising and parallelism under these names).
using System;
using System.Windows;
using Arction.Wpf.Charting.Views.View3D;
using SharpDX;
using MessageSeverity = Arction.RenderingDefinitions.MessageSeverity;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>Mouse location in the control (pixels).</summary>
        internal int MouseX
        {
            get { return m_iMouseX; }
        }

        internal int MouseY
        {
            get { return m_iMouseY; }
        }

        /// <summary>
        /// Draws the 3D view's annotations in the view's viewport (the 3D frame draws them after the series), with the
        /// shapes DGC makes (025's step, as the pie's frame draws them).
        /// </summary>
        private void DrawAnnotations3D()
        {
            if (m_view3D != null)
                DrawAnnotations3D((System.Drawing.RectangleF)m_view3D.OUB);
        }

        /// <summary>Raises a mouse item's event with the item and the event arguments (see RaiseEvent(handler, args)).</summary>
        internal bool RaiseEvent(Delegate handler, object sender, object eventArgs)
        {
            return RaiseEvent(handler, new object[] { sender, eventArgs });
        }

        /// <summary>The lock of the change-notice counter under the mouse items' name.</summary>
        internal object m_chartThreadLocker
        {
            get { return m_lockObjInvalidateCounter; }
        }

        /// <summary>The mouse location under the names the 3D views and the polar view read it with.</summary>
        internal int FU { get { return m_iMouseX; } }
        internal int GU { get { return m_iMouseY; } }
        internal int m_nMouseCurrentPosX { get { return m_iMouseX; } }
        internal int m_nMouseCurrentPosY { get { return m_iMouseY; } }

        /// <summary>The mouse position in WPF units (before the DPI scale).</summary>
        internal System.Windows.Point IU { get { return m_mousePosition; } }

        /// <summary>The item the mouse was over at the previous move (3D views).</summary>
        internal object m_itemPreviousMouseWasOver;

        // The nesting counter of the children's change notices (m_iPauseInvalidateCounter) under the 3D classes'
        // names: the chart is redrawn when it is back to 0.
        internal int m_iUpdateCounter { get { return m_iPauseInvalidateCounter; } set { m_iPauseInvalidateCounter = value; } }
        internal int m_iRenderingSuspendedCount { get { return m_iPauseInvalidateCounter; } set { m_iPauseInvalidateCounter = value; } }
        internal int nChildPropertyChanged { get { return m_iPauseInvalidateCounter; } set { m_iPauseInvalidateCounter = value; } }

        /// <summary>Largest size (pixels) a 3D legend box may take.</summary>
        internal float MaxLegendBoxWidth { get { return m_iWidth * 0.9f; } }
        internal float MaxLegendBoxHeight { get { return m_iHeight * 0.9f; } }

        /// <summary>The text measuring of the 3D axes and annotations.</summary>
        internal ChartTextMeasurer m_textMeasurer { get { return TextMeasurer; } }

        /// <summary>The colour value range of the 3D fader effect, and whether its texture map has 16-bit RGBA channels.</summary>
        internal bool m_bRgba16TextureMapUsed;
        internal float m_fColorRangeStart = 1f;
        internal float m_fColorRangeEnd = 1f;

        /// <summary>The 3D view (3D or 3D pie) being shown, null when the chart shows a 2D view.</summary>
        internal View3DBase ActiveView3D
        {
            get { return m_activeView3D ?? (m_activeView as View3DBase); }
        }

        /// <summary>The mouse ray through the control location (pixels) in the active 3D view.</summary>
        internal Ray Determine3DInteractionLocation(Vector2 location)
        {
            View3DBase view = ActiveView3D;
            if (view == null)
                return new Ray(Vector3.Zero, Vector3.UnitZ);
            return view.GetRayFromScreenPosition(location);
        }

        internal Ray B3D_CalculateMouseCoordsTo3D(Vector2 location)
        {
            return Determine3DInteractionLocation(location);
        }

        internal Ray IUC(Vector2 location)
        {
            return Determine3DInteractionLocation(location);
        }

        /// <summary>Width (pixels) a legend box can take in the control.</summary>
        internal int LegendAvailableWidth
        {
            get { return Math.Max(0, (int)ActualWidth); }
        }

        /// <summary>Height (pixels) a legend box can take in the control.</summary>
        internal int LegendAvailableHeight
        {
            get { return Math.Max(0, (int)ActualHeight); }
        }

        /// <summary>Number of threads the parallel loops of the series use.</summary>
        internal int HWC()
        {
            return Math.Max(1, Environment.ProcessorCount);
        }

        /// <summary>
        /// Calls the event handler with the arguments (on the chart's thread when called from another one); false when
        /// there is no handler.
        /// </summary>
        internal bool YXC(Delegate handler, object[] args)
        {
            if (handler == null)
                return false;
            if (Dispatcher != null && !Dispatcher.CheckAccess())
                Dispatcher.Invoke(new Action(() => handler.DynamicInvoke(args)));
            else
                handler.DynamicInvoke(args);
            return true;
        }

        internal void InvokeEventHandler(Delegate handler, object[] args)
        {
            YXC(handler, args);
        }

        internal void WWC(Delegate handler, object[] args)
        {
            YXC(handler, args);
        }

        /// <summary>Reports an error or warning of a chart object through the ChartError event.</summary>
        internal void RaiseChartError(ErrorType errorType, object source, string description, string details, bool showMessage)
        {
            ChartErrorHandler handler = ChartError;
            if (handler != null)
                YXC(handler, new object[] { errorType, description, details, this, source, DateTime.Now });
        }

        internal void ZYC(ErrorType errorType, object source, string description, string details, bool showMessage)
        {
            RaiseChartError(errorType, source, description, details, showMessage);
        }

        /// <summary>The view's enabled lights as the engine takes them (JAD's name for the 3D data cursor).</summary>
        internal static System.Collections.Generic.List<Arction.RenderingDefinitions.Light3D> WorldLights3D(View3DBase view)
        {
            return JAD(view);
        }

        /// <summary>Draws without lighting (flat colours) while set.</summary>
        internal void SetFlatRendering(bool flat)
        {
            m_bFlatRendering = flat;
        }

        /// <summary>
        /// Draws the view's 3D box region with the effect set up and committed by the caller (the data cursor's fader);
        /// without a loaded effect there is nothing to fade with, so nothing is drawn.
        /// </summary>
        internal void RenderExpanse(View3DBase view)
        {
            if (m_rd == null || view == null || view.m_dimensions == null || !m_rd.CurrentEffectLoaded())
            {
                return;
            }
            Arction.RenderingEngine.DrawData box = m_rd.MakeBoxDrawData3D(view.m_dimensions.m_fX, view.m_dimensions.m_fY, view.m_dimensions.m_fZ, SharpDX.Vector3.Zero, Arction.RenderingDefinitions.ColorRD.White);
            m_rd.CurrentEffectBegin();
            m_rd.CurrentEffectBeginPass(0);
            m_rd.DrawWith3DDrawData(box);
            m_rd.CurrentEffectEndPass();
            m_rd.CurrentEffectEnd();
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref box);
        }

        /// <summary>A series' data changed: the chart is drawn again.</summary>
        internal void OWC()
        {
            InvalidateVisual();
        }
    }
}
