/*
 * Draws a 3D view's frame box as border lines around the view's full extent, caching the engine
 * draw data between frames. FFC rebuilds that data when base.JRC is set or none exists, then
 * passes it to the engine. GEC and Dispose release it, and CreateDrawData requires base.F to be a
 * View3D and base.IRC a FrameBox.
 */
using System;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Series3D;

namespace A
{
    internal class FrameBoxRenderer : LB
    {
        private Arction.RenderingEngine.DrawData m_drawData;

        public FrameBoxRenderer()
            :
            this(null, null)
        {


        }

        public FrameBoxRenderer(IChartNode owner, FrameBox frameBox)
            :
            base(owner, frameBox)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_drawData != null)
                {
                    m_drawData.Dispose();
                }
            }
            m_drawData = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Draws this box.
        /// </summary>
        /// <param name="engine"></param>
        internal override void FFC(Arction.RenderingEngine.IRenderingEngine engine)
        {
            // With Style Off, CreateDrawData leaves m_drawData null, so a rebuild is attempted
            // every frame and the null check below skips drawing.
            if (base.JRC || m_drawData == null)
            {
                CreateDrawData(engine);
            }
            if (m_drawData != null)
            {
                engine.DrawWithDrawData(m_drawData);
            }

        }

        internal override void GEC()
        {
            Arction.RenderingEngine.DrawData.Dispose(m_drawData);
            // Leaving the field null makes the next FFC rebuild the data.
            m_drawData = null;
        }

        public override string ToString()
        {
            return "";
        }

        private void CreateDrawData(Arction.RenderingEngine.IRenderingEngine engine)
        {
            if (!(base.F is Arction.Wpf.Charting.Views.View3D.View3D))
            {
                throw new ArgumentException(global::A.DM.C(67876));
            }
            // The old data is disposed before rebuilding, so a rebuild or a switch to Off leaves
            // no earlier data alive.
            if (m_drawData != null)
            {
                m_drawData.Dispose();
            }
            m_drawData = null;

            Arction.Wpf.Charting.Views.View3D.FrameBox frameBox = base.IRC as Arction.Wpf.Charting.Views.View3D.FrameBox;


            if (frameBox == null)
            {
                throw new ArgumentException(global::A.DM.C(67923));
            }

            // Check.
            if (frameBox.Style == Arction.Wpf.Charting.Views.View3D.FrameBox.FrameBoxStyle.Off)
            {
                // LRC is called on both the Off path and the built path.
                base.LRC();

                return;
            }


            Arction.Wpf.Charting.Views.View3D.View3D view = base.F as Arction.Wpf.Charting.Views.View3D.View3D;



            var origin = new Arction.RenderingDefinitions.PointFloat3D(0.0f, 0f, 0f);
            // The box spans from the origin to the view dimensions, so dimensions (100, 50, 80)
            // give corners (0, 0, 0) and (100, 50, 80).
            var size = new Arction.RenderingDefinitions.SizeFloat3D(view.m_dimensions.X, view.m_dimensions.Y, view.m_dimensions.Z);
            var rect = new Arction.RenderingDefinitions.RectFloat3D(origin, size);


            Arction.RenderingEngine.DrawData drawData = view.MakeBoxBordersDrawData(rect, frameBox.m_iLineColor);


            m_drawData = drawData;






            base.LRC();




        }

    }
}
