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

        /// <summary>
        /// With the 3D view active (the chart's active view state taken from it, as a view switch does), the chart's
        /// event step hands a camera change to the view's CameraViewChanged handler once, as the view's camera report
        /// (RaiseCameraViewChangedEvent) calls it. The chart, view and camera are made without their constructors;
        /// the report itself reads the view's chart through ChartNode, whose type initializer stops here.
        /// </summary>
        [Fact]
        public void CameraChangeReachesItsHandlerWith3DViewActive()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            var view = Uninitialized.Make<View3D>();
            var camera = Uninitialized.Make<Camera3D>();
            chart.m_ActiveViewObj = view;
            chart.UpdateActiveViewState();
            int raised = 0;
            view.CameraViewChanged += (newCamera, changedView, changedChart) => { raised++; Assert.Same(camera, newCamera); };

            bool reached = chart.InvokeEventHandler(view.QW, new object[] { camera, view, chart });

            Assert.True(reached);
            Assert.Equal(1, raised);
        }
    }
}
