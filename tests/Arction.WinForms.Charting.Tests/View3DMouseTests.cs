using System.Windows.Forms;
using Arction.WinForms.Charting.Views.View3D;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class View3DMouseTests
    {
        /// <summary>
        /// The wheel turned while a 3D item the mouse pressed (a rectangle, in its drag) is engaged goes to that item: the
        /// view hands it the wheel and keeps it as the item that took the event. The view, chart and rectangle are made
        /// without their constructors; the wheel is set to do nothing on the axes.
        /// </summary>
        [Fact]
        public void WheelGoesToThePressedItem()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            var view = Uninitialized.Make<View3D>();
            view.m_zoomPanOptions = Uninitialized.Make<ZoomPanOptions3D>();
            view.m_zoomPanOptions.m_mouseWheelAction = AxisMouseWheelAction.Nothing;
            view.m_mouseItemHandle = Uninitialized.Make<MouseItemHandle>();
            var rectangle = Uninitialized.Make<Rectangle3D>();
            rectangle.m_objectMouseState = MouseItemBase.ObjectMouseState.Drag;
            view.m_lastMousedOverItem = rectangle;

            bool handled = view.OnMouseWheelScrolledLocal(new MouseEventArgs(MouseButtons.None, 0, 100, 100, 120), chart);

            Assert.True(handled);
            Assert.Same(rectangle, view.m_mouseItemHandle.Item);
        }
    }
}
