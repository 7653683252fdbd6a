// Written from its callers (the main control's title drawing, frame start, resize and handle creation, and the
// view's own mouse code): members of the view base under the names those callers use.
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting.Views
{
    public abstract partial class ViewBase
    {
        /// <summary>The graph area with the margins, and the chart title when it is the item the mouse acts on in the
        /// view (010's view.FS.Item): the frame places that title again each frame (it may be dragged) and highlights it.</summary>
        internal class GraphAreaWithMargins
        {
            internal RectangleRD m_rect;
            internal ViewBase m_view;
            internal ChartTitle m_title { get { return m_view.m_moMouseObject.Item as ChartTitle; } }
        }

        internal GraphAreaWithMargins m_rectangleGraphAreaWithMargins;

        // The graph area with margins: the view's outer margin area.
        internal void CalculateGraphRect()
        {
            if (m_rectangleGraphAreaWithMargins == null)
                m_rectangleGraphAreaWithMargins = new GraphAreaWithMargins { m_view = this };
            m_rectangleGraphAreaWithMargins.m_rect = new RectangleRD(m_rectfOuterMarginArea.X, m_rectfOuterMarginArea.Y,
                m_rectfOuterMarginArea.Width, m_rectfOuterMarginArea.Height);
        }

        // The chart the view draws in with the software (GDI) engine, set when the frame first draws.
        internal LightningChart renderObject;

        internal void CreateRenderObject(LightningChart chart)
        {
            renderObject = chart;
        }

        // The chart's size changed: the view lays out again.
        internal virtual void CHC(int width, int height)
        {
            UIResized(width, height);
        }

        // The chart's window handle was created.
        internal virtual void DHC()
        {
            // The base view keeps nothing tied to the handle; the XY and 3D views override this.
        }

        // The default mouse processing when a legend box item is under the mouse (round views).
        internal void DelegateDefaultMouseProcessing(MouseItemBase mibLegendBox)
        {
            DelegateDefaultMouseProcessing(mibLegendBox != null, mibLegendBox);
        }
    }
}
