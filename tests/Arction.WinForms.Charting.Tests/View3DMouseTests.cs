using System;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.View3D;
using SharpDX;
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

        /// <summary>
        /// After the top preset, the front preset (0, 0, 0 degrees) turns a sideways drag about the front view's own up
        /// axis: only RotationY changes (0.2 rad of drag, about 11.5 degrees). The camera is made without its
        /// constructor; its change report stops at the ChartNode type initializer here, after the angles are set.
        /// </summary>
        [Fact]
        public void SideDragAfterAPresetTurnsAboutThatPresetsUpAxis()
        {
            var camera = Uninitialized.Make<Camera3D>();
            camera.m_target = Uninitialized.Make<PointFloatXYZ>();
            camera.m_dRotationXMinimum = camera.m_dRotationYMinimum = camera.m_dRotationZMinimum = -720;
            camera.m_dRotationXMaximum = camera.m_dRotationYMaximum = camera.m_dRotationZMaximum = 720;
            camera.m_dViewDistance = 180;
            camera.UpdateSceneSize(500, 1, 500);
            camera.Init(PredefinedCamera.TopPerspectiveXZ);
            camera.Init(PredefinedCamera.FrontPerspective);

            camera.BeginMouseRotation(new Double2(0, 0));
            Record.Exception(() => camera.MouseRotate(new Double2(0.2, 0)));

            Assert.Equal(0, camera.m_dRotationX, 3);
            Assert.Equal(0, camera.m_dRotationZ, 3);
            Assert.Equal(0.2 * 180 / Math.PI, Math.Abs(camera.m_dRotationY), 3);
        }

        /// <summary>
        /// After a frame, the wheel's hit step finds the 3D X axis under the pointer: a view of the default 100 x 50 x 100 box
        /// in a 500 x 360 area, seen from (0, 0, -180) towards its centre (45 degree view angle), has its X axis at the
        /// bottom front edge (XY plane, Outside, 0.5 thick, nibs 2 x 1). Its boxes are made as the frame
        /// makes them (CreateAxisDrawData3D, whose method does not load here): the edge moved 0.25 towards the camera,
        /// the parts from GetTickCalculations, the body from corners 1 and 4, the label strip and the two nibs. The
        /// pointer at (283, 264), over the body 60 % along it (X 60 of the default 0..100), hits the axis (so the wheel zooms X, not the camera);
        /// the pointer at (250, 150), over the plot, hits nothing (so the wheel zooms the camera). The view, chart,
        /// camera and axes are made without their constructors.
        /// </summary>
        [Fact]
        public void WheelHitsThe3DXAxisWhereTheFramePlacedIt()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            var view = Uninitialized.Make<View3D>();
            view.m_chart = chart;
            view.m_rectfView = new System.Drawing.RectangleF(0, 0, 500, 360);
            view.m_dimensions = Uninitialized.Make<PointFloatXYZ>();
            view.m_dimensions.m_fX = 100f;
            view.m_dimensions.m_fY = 50f;
            view.m_dimensions.m_fZ = 100f;
            view.m_camera = Uninitialized.Make<Camera3D>();
            view.m_camera.m_vCameraLocation = new Vector3(0, 0, -180);
            view.m_camera.m_ProjectionLE = Matrix.LookAtLH(view.m_camera.m_vCameraLocation, Vector3.Zero, Vector3.UnitY)
                * Matrix.PerspectiveFovLH((float)(Math.PI / 4), 500f / 360f, 0.5f, 20000f);
            var axis = Uninitialized.Make<AxisX3D>();
            axis.m_bVisible = axis.m_bMouseInteraction = axis.m_bAllowMouseScaling = true;
            axis.m_dimension = AxisDimension3D.X;
            axis.m_alignment = AxisAlignment3D.Outside;
            axis.m_dAxisThickness = 0.5;
            axis.m_axisDragNib = Uninitialized.Make<AxisDragNib3D>();
            axis.m_axisDragNib.m_size = Uninitialized.Make<SizeFloatXY>();
            axis.m_axisDragNib.m_size.m_fWidth = 2;
            axis.m_axisDragNib.m_size.m_fHeight = 1;
            view.m_XAxisPrimary3D = axis;
            view.m_XAxisSecondary3D = Uninitialized.Make<AxisX3D>();
            view.m_YAxisPrimary3D = Uninitialized.Make<AxisY3D>();
            view.m_YAxisSecondary3D = Uninitialized.Make<AxisY3D>();
            view.m_ZAxisPrimary3D = Uninitialized.Make<AxisZ3D>();
            view.m_ZAxisSecondary3D = Uninitialized.Make<AxisZ3D>();

            BoxCorners bounds = view.GetBoxCorners();
            float labelOffset, labelTickOffset;
            chart.GetOutsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Outside);
            Vector3 body1, body2, body3, body4, nib1Point1, nib1Point2, nib1Point3, nib1Point4, nib2Point1, nib2Point2, nib2Point3, nib2Point4;
            Vector3 majorTickStart, majorTickEnd, minorTickStart, minorTickEnd, labelAreaStart, labelAreaEnd;
            chart.GetTickCalculations(axis, view.Transform(bounds.BottomFrontLeft, 0.25f), view.Transform(bounds.BottomFrontRight, 0.25f),
                Plane3D.XY, 0.5f, -0.5f, 0f, labelOffset, 0f, labelTickOffset,
                out body1, out body2, out body3, out body4, out nib1Point1, out nib1Point2, out nib1Point3, out nib1Point4,
                out nib2Point1, out nib2Point2, out nib2Point3, out nib2Point4,
                out majorTickStart, out majorTickEnd, out minorTickStart, out minorTickEnd, out labelAreaStart, out labelAreaEnd);
            axis.m_boundingBoxAxisZeroPoints = new BoundingBox(body1, body4);
            axis.m_boundingBoxUnitsZeroPoints = new BoundingBox(labelAreaStart, labelAreaEnd);
            axis.m_bboxBoundingBoxMouseNib = new BoundingBox(nib1Point1, nib1Point3);
            axis.m_bboxMouseNibEnd1BoundingBox = new BoundingBox(nib2Point1, nib2Point3);

            chart.m_iMouseX = 283;
            chart.m_iMouseY = 264;
            object overAxis = view.GetMouseHitInternal(new MouseEventArgs(MouseButtons.None, 0, 283, 264, 120), view.ClientToViewportNDC(new Vector2(283, 264)));
            chart.m_iMouseX = 250;
            chart.m_iMouseY = 150;
            object overPlot = view.GetMouseHitInternal(new MouseEventArgs(MouseButtons.None, 0, 250, 150, 120), view.ClientToViewportNDC(new Vector2(250, 150)));

            Assert.Same(axis, overAxis);
            Assert.Null(overPlot);
        }
    }
}
