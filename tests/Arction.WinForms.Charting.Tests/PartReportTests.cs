using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Arction.RenderingEngineGDI.Core;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.EventMarkers;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Views.View3D;
using Vector3 = SharpDX.Vector3;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class PartReportTests
    {
        /// <summary>
        /// A part's change reaches its owner's own handler, which marks the owner to be made again: an axis sorts its
        /// custom-tick cache again (a tick dropped as a second 10 is kept at 30), an event marker's symbol colour marks
        /// the marker's vertex data dirty, a Smith grid's custom line marks its grid lines, a palette step's maximum
        /// sorts the palette's shown steps again, and a triggering's static grid drops the grid the chart draws (KQ).
        /// </summary>
        [Fact]
        public void APartsChangeMarksItsOwnerToBeMadeAgain()
        {
            var axis = Uninitialized.Make<AxisX>();
            CustomAxisTick ten = Tick(10), second = Tick(10), fifty = Tick(50);
            axis.m_listCustomAxisTicks = new List<CustomAxisTick> { ten, second, fifty };
            axis.CachedCustomTicks = new List<CustomAxisTick> { ten, fifty };
            Change(axis, second, () => second.AxisValue = 30);
            Assert.Equal(new[] { 10.0, 30, 50 }, axis.CachedCustomTicks.Select(tick => tick.m_dValue));

            var marker = Uninitialized.Make<ChartEventMarker>();
            var vertices = new GdiDrawData(GdiDrawData.DataStore.TriangleList);
            marker.m_drawData = vertices;
            marker.m_symbol = Uninitialized.Make<PointShapeStyle>();
            Change(marker, marker.m_symbol, () => marker.m_symbol.Color1 = Color.Red);
            Assert.True(vertices.VertexDataDirty);

            var grid = Uninitialized.Make<GridOptionsSmith>();
            var line = Uninitialized.Make<GridOptionsSmithExtraLine>();
            Change(grid, line, () => line.Value = 2);
            Assert.True(grid.m_bIsGridlineSettingsDirty);

            var palette = Uninitialized.Make<ValueRangePalette>();
            PaletteStep low = Uninitialized.Make<PaletteStep>(), high = Uninitialized.Make<PaletteStep>();
            low.m_dMaxValue = 10;
            high.m_dMaxValue = 20;
            palette.m_listSteps = new List<PaletteStep> { low, high };
            Change(palette, high, () => high.MaxValue = 5);
            Assert.Equal(new[] { high, low }, palette.m_listVisibleSteps);

            var triggering = Uninitialized.Make<Triggering>();
            StaticXGrid major = triggering.m_staticXGridMajorOptions = Uninitialized.Make<StaticXGrid>();
            triggering.KQ = new GdiDrawData(GdiDrawData.DataStore.LineList);
            Change(triggering, major, () => major.Color = Color.Red);
            Assert.Null(triggering.KQ);
        }

        /// <summary>
        /// A part's report reaches its 3D owner's own handler, which marks the owner: a sphere's Size3D.Height = 20 makes
        /// all its sizes 20; a wall's material report marks the wall's graphics data, a volume model's Position.X = 5 the
        /// model, a rectangle's Size.Width = 50 its draw data; the camera's Target.X = 5 moves the camera's eye (it looks
        /// from no distance) to the target, and the camera's report runs the 3D view's reaction (m_updateView), which
        /// drops the look-at vector kept for a mouse drag. The objects are made without their constructors; each report is
        /// handed on as in the test above (Change).
        /// </summary>
        [Fact]
        public void PartReportsMarkTheirOwners()
        {
            var style = Uninitialized.Make<PointStyle3D>();
            style.m_shape = PointShape3D.Sphere;
            style.m_size = Uninitialized.Make<SizeFloatXYZ>();
            style.m_size.m_fWidth = style.m_size.m_fDepth = style.m_size.m_fHeight = 10;
            Change(style, style.m_size, () => style.m_size.Height = 20, "Height");
            Assert.Equal(new[] { 20f, 20f, 20f }, new[] { style.m_size.m_fWidth, style.m_size.m_fHeight, style.m_size.m_fDepth });

            var wall = Uninitialized.Make<WallXY>();
            wall.m_material = Uninitialized.Make<Material3D>();
            Change(wall, wall.m_material, () => { });
            Assert.True(wall.m_bGraphicsDataDirty);

            var volume = Uninitialized.Make<VolumeModel>();
            volume.m_position = Uninitialized.Make<PointFloatXYZ>();
            Change(volume, volume.m_position, () => volume.m_position.X = 5);
            Assert.True(volume.m_changed);

            var rectangle = Uninitialized.Make<Rectangle3D>();
            rectangle.m_size = Uninitialized.Make<SizeDoubleXY>();
            Change(rectangle, rectangle.m_size, () => rectangle.m_size.Width = 50);
            Assert.True(rectangle.m_bNeedRecreateDrawData);

            var view = Uninitialized.Make<View3D>();
            var camera = Uninitialized.Make<Camera3D>();
            view.m_camera = camera;
            camera.m_target = Uninitialized.Make<PointFloatXYZ>();
            Change(camera, camera.m_target, () => camera.m_target.X = 5);
            Assert.Equal(new Vector3(5, 0, 0), camera.m_vCameraLocation);
            view.m_cameraLookAtVectorBeforeMouseDrag = Vector3.UnitZ;
            Change(view, camera, () => { });
            Assert.Null(view.m_cameraLookAtVectorBeforeMouseDrag);
        }

        /// <summary>
        /// A CameraViewChanged handler's edit, Dimensions.X = 140, made while the view reacts to the camera's report, runs
        /// the view's reaction as any other report: the dimensions rule resets the drag start point the handler set, and
        /// DimensionsChanged is raised once with the new width. Each report is handed on as in the tests above (Change).
        /// </summary>
        [Fact]
        public void AnEditInAViewHandlerRunsTheViewsReaction()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            var view = Uninitialized.Make<View3D>();
            view.m_chart = chart;
            chart.SB = view;
            view.m_camera = Uninitialized.Make<Camera3D>();
            view.m_dimensions = Uninitialized.Make<PointFloatXYZ>();
            var widths = new List<double>();
            view.CameraViewChanged += (camera, changedView, changedChart) =>
            {
                view.m_moveStartPoint.X = 0;
                Change(view, view.m_dimensions, () => view.m_dimensions.X = 140);
            };
            view.DimensionsChanged += (width, height, depth, changedView, changedChart) => widths.Add(width);
            Change(view, view.m_camera, () => { });
            Assert.Equal(new[] { 140.0 }, widths);
            Assert.Equal(double.MinValue, view.m_moveStartPoint.X);
        }

        private static CustomAxisTick Tick(double value)
        {
            var tick = Uninitialized.Make<CustomAxisTick>();
            tick.m_dValue = value;
            return tick;
        }

        /// <summary>Edits the part (its setter stores the value; its report stops at the ChartNode type initializer here)
        /// and hands the report to the owner as ChartNode.ReportChange does; the owner's handler stops there too when it
        /// passes the report on.</summary>
        internal static void Change(ChartNode owner, object part, Action edit, string name = "")
        {
            foreach (Action step in new[] { edit, () => owner.WEC(part, part, 0u, name) })
            {
                try
                {
                    step();
                }
                catch (TypeInitializationException)
                {
                }
            }
        }
    }
}
