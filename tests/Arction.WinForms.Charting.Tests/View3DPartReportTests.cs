using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Views.View3D;
using SharpDX;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class View3DPartReportTests
    {
        /// <summary>
        /// A part's report reaches its 3D owner's own handler, which marks the owner: a sphere's Size3D.Height = 20 makes
        /// all its sizes 20; a wall's material report marks the wall's graphics data, a volume model's Position.X = 5 the
        /// model, a rectangle's Size.Width = 50 its draw data; the camera's Target.X = 5 moves the camera's eye (it looks
        /// from no distance) to the target, and the camera's report runs the 3D view's reaction (m_updateView), which
        /// drops the look-at vector kept for a mouse drag. The objects are made without their constructors; the parts'
        /// setters and the handlers' passing on stop at the ChartNode type initializer here, so each value is set in its
        /// field and the report handed to the owner as ChartNode.ReportChange hands it.
        /// </summary>
        [Fact]
        public void PartReportsMarkTheirOwners()
        {
            var style = Uninitialized.Make<PointStyle3D>();
            style.m_shape = PointShape3D.Sphere;
            style.m_size = Uninitialized.Make<SizeFloatXYZ>();
            style.m_size.m_fWidth = style.m_size.m_fDepth = 10;
            style.m_size.m_fHeight = 20;
            Record.Exception(() => style.WEC(style.m_size, style.m_size, 0u, "Height"));
            Assert.Equal(new[] { 20f, 20f, 20f }, new[] { style.m_size.m_fWidth, style.m_size.m_fHeight, style.m_size.m_fDepth });

            var wall = Uninitialized.Make<WallXY>();
            wall.m_material = Uninitialized.Make<Material3D>();
            Record.Exception(() => wall.WEC(wall.m_material, wall.m_material, 0u, ""));
            Assert.True(wall.m_bGraphicsDataDirty);

            var volume = Uninitialized.Make<VolumeModel>();
            volume.m_position = Uninitialized.Make<PointFloatXYZ>();
            volume.m_position.m_fX = 5;
            Record.Exception(() => volume.WEC(volume.m_position, volume.m_position, 0u, ""));
            Assert.True(volume.m_changed);

            var rectangle = Uninitialized.Make<Rectangle3D>();
            rectangle.m_size = Uninitialized.Make<SizeDoubleXY>();
            rectangle.m_size.m_dWidth = 50;
            Record.Exception(() => rectangle.WEC(rectangle.m_size, rectangle.m_size, 0u, ""));
            Assert.True(rectangle.m_bNeedRecreateDrawData);

            var view = Uninitialized.Make<View3D>();
            var camera = Uninitialized.Make<Camera3D>();
            view.m_camera = camera;
            camera.m_target = Uninitialized.Make<PointFloatXYZ>();
            camera.m_target.m_fX = 5;
            Record.Exception(() => camera.WEC(camera.m_target, camera.m_target, 0u, ""));
            Assert.Equal(new Vector3(5, 0, 0), camera.m_vCameraLocation);
            view.m_cameraLookAtVectorBeforeMouseDrag = Vector3.UnitZ;
            Record.Exception(() => view.WEC(camera, camera.m_target, 0u, ""));
            Assert.Null(view.m_cameraLookAtVectorBeforeMouseDrag);
        }
    }
}
