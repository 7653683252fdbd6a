using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewPie3D;
using SharpDX;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class View3DFrameTests
    {
        /// <summary>
        /// A new 3D point-line series (made without its constructors, which stop at the ChartNode type initializer here,
        /// given the lock and empty store they make; its points type is the one a new series has) takes 4 points from
        /// AddPoints or the Points setter (whose change report stops at ChartNode, after the points are kept), and the
        /// 3D frame's series step hands the engine all 4 at their world places: in a 100 x 50 x 100 view with X, Y
        /// and Z axes from 0 to 10, (1, 2, 3) is at (-40, -15, -20). The series step (QSC, GHC, ensureGraphicsCache)
        /// reads the chart through ChartNode before it asks the view for the points, so the test makes that call
        /// (GetScaledSeriesDataPoints), whose points the step passes to the engine's point and line meshes.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NewPointLineSeriesHandsTheSeriesStepItsFourPoints(bool bySetter)
        {
            var view = Uninitialized.Make<View3D>();
            view.m_dimensions = Uninitialized.Make<PointFloatXYZ>();
            view.m_dimensions.m_fX = 100f;
            view.m_dimensions.m_fY = 50f;
            view.m_dimensions.m_fZ = 100f;
            var series = Uninitialized.Make<PointLineSeries3D>();
            typeof(PointLineSeries3D).GetField("m_oSyncRoot", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(series, new object());
            series.m_points = new SeriesPoint3D[0];
            series.ZY = Uninitialized.Make<AxisX3D>();
            series.AZ = Uninitialized.Make<AxisY3D>();
            series.BZ = Uninitialized.Make<AxisZ3D>();
            foreach (Axis3DBase axis in new[] { series.ZY, series.AZ, series.BZ })
                axis.m_dMaximum = 10;
            var points = new[] { new SeriesPoint3D(1, 2, 3), new SeriesPoint3D(4, 5, 6), new SeriesPoint3D(7, 8, 9), new SeriesPoint3D(2, 4, 6) };

            if (bySetter)
                Record.Exception(() => series.Points = points);
            else
                series.AddPoints(points, false);
            PointFloat3DWithIndex[] handed = view.GetScaledSeriesDataPoints(series);

            Assert.Equal(4, series.PointCount);
            Assert.Equal(new[] { new Vector3(-40, -15, -20), new Vector3(-10, 0, 10), new Vector3(20, 15, 40), new Vector3(-30, -5, 10) },
                Array.ConvertAll(handed, p => new Vector3(p.X, p.Y, p.Z)));
        }

        /// <summary>
        /// The pie frame's 3D step (DrawMiscellaneousPie3D) on a new pie view (its style the default, Pie; 150 x 25 x 150, rounding 5 %)
        /// of 3 slices (values 1, 2 and 3) has the engine's slice step make each slice's mesh (radius 75, height 25,
        /// rounding 0.625, the slice's angles: 0 to 60, 60 to 180 and 180 to 360 degrees) and draws each slice's draw
        /// item with it. After the first slice's value changes to 4 the next frame has each slice's mesh made again for
        /// its new angles and the old ones freed. The GDI engine's own slice step makes no mesh (it has no 3D device), so
        /// the engine here is the GDI engine with a slice step that makes one. The chart, view, camera and slices are
        /// made without their constructors; after the slices the step's title pass stops at the ChartNode type
        /// initializer here (the camera's canvas size reads the view's owner).
        /// </summary>
        [Fact]
        public void EachPieSliceIsDrawnWithTheMeshTheEngineMadeForIt()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (var engine = new SliceEngine(surface))
            {
                LightningChartUltimate chart = MakePie(engine);
                ViewPie3D view = chart.m_viewPie3D;

                DrawPieFrame(chart, engine);
                List<DrawData> first = new List<DrawData>(engine.Made);
                AssertSlicesDrawnWith(view, engine, 0, 60, 180, 360);
                // The Value setter's step (its change report reaches ChartNode).
                typeof(PieSlice).GetMethod("SetValue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view.m_listPieItems[0], new object[] { 4.0 });
                DrawPieFrame(chart, engine);

                AssertSlicesDrawnWith(view, engine, 0, 160, 240, 360);
                Assert.All(first, mesh => Assert.True(mesh.Disposed));
            }
        }

        /// <summary>
        /// The same pie frame with the second slice (60 to 180 degrees) exploded by the view's 10 %: the step draws that
        /// slice's mesh moved out along its middle (120 degrees) by 7.5, a tenth of the radius 75, and the others unmoved;
        /// the title places the title pass reads (past the ChartNode stop) stand at each slice: its middle at half the
        /// radius (Center) and 1.2 radii out (Outside), the exploded one's moved out by 7.5 too.
        /// </summary>
        [Fact]
        public void AnExplodedSliceIsDrawnMovedOutAndEachTitleStandsAtItsSlice()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (var engine = new SliceEngine(surface))
            {
                LightningChartUltimate chart = MakePie(engine);
                chart.m_viewPie3D.m_dExplodePercent = 10;
                List<PieSlice> slices = chart.m_viewPie3D.m_listPieItems;
                slices[1].m_bExplode = true;

                DrawPieFrame(chart, engine);

                double[] middles = { 30, 120, 270 };
                for (int i = 0; i < 3; i++)
                {
                    float explode = i == 1 ? 7.5f : 0f;
                    AssertNear(At(explode, 120), engine.DrawnAt[slices[i].m_sliceDrawItem.m_3dDrawData].TranslationVector);
                    AssertNear(At(37.5f + explode, middles[i]), slices[i].m_titlePosCenter);
                    AssertNear(At(90f + explode, middles[i]), slices[i].m_titlePosOutSide);
                }
            }
        }

        /// <summary>
        /// The same pie frame, second slice exploded: after ExplodePercents 10 -> 30 (its setter's change report reaches
        /// ChartNode after the view marks its slices) the next frame draws that slice 22.5 out (30 % of the radius 75) with
        /// its titles moved out as far; a frame with nothing changed makes no mesh; after Rounding 5 -> 20 % the next
        /// frame makes each slice's mesh again with rounding 2.5 (20 % of half the height 25).
        /// </summary>
        [Fact]
        public void PieViewChangesAreMadeOnTheNextFrame()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (var engine = new SliceEngine(surface))
            {
                LightningChartUltimate chart = MakePie(engine);
                ViewPie3D view = chart.m_viewPie3D;
                view.m_dExplodePercent = 10;
                PieSlice slice = view.m_listPieItems[1];
                slice.m_bExplode = true;
                DrawPieFrame(chart, engine);

                Record.Exception(() => view.ExplodePercents = 30);
                DrawPieFrame(chart, engine);
                AssertNear(At(22.5f, 120), engine.DrawnAt[slice.m_sliceDrawItem.m_3dDrawData].TranslationVector);
                AssertNear(At(60f, 120), slice.m_titlePosCenter);
                AssertNear(At(112.5f, 120), slice.m_titlePosOutSide);

                DrawPieFrame(chart, engine);
                Assert.Empty(engine.Made);
                Assert.Equal(3, engine.Drawn.Count);

                Record.Exception(() => view.Rounding = 20);
                DrawPieFrame(chart, engine);
                Assert.Equal(new[] { 2.5, 2.5, 2.5 }, engine.Slices.ConvertAll(s => s[2]));
            }
        }

        /// <summary>The point r out from the pie's axis at the angle (degrees), as Matrix.RotationY turns (r, 0, 0).</summary>
        private static Vector3 At(float r, double degrees)
        {
            double a = degrees * Math.PI / 180;
            return new Vector3((float)(r * Math.Cos(a)), 0, (float)(-r * Math.Sin(a)));
        }

        private static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 1e-3, expected + " != " + actual);
        }

        /// <summary>A chart with a new pie view (its style the default, Pie; 150 x 25 x 150, rounding 5 %) of 3 slices
        /// (values 1, 2 and 3), made without their constructors; each slice is given the draw data its constructor makes.</summary>
        private static LightningChartUltimate MakePie(SliceEngine engine)
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            chart.m_rd = engine;
            var view = Uninitialized.Make<ViewPie3D>();
            chart.m_viewPie3D = view;
            view.m_camera = Uninitialized.Make<Camera3D>();
            view.m_material = Uninitialized.Make<MaterialPie3D>();
            view.m_dimensions = Uninitialized.Make<PointFloatXYZ>();
            view.m_dimensions.m_fX = 150f;
            view.m_dimensions.m_fY = 25f;
            view.m_dimensions.m_fZ = 150f;
            view.m_dRoundingPercentage = 5;
            view.m_listPieItems = new List<PieSlice>();
            for (int i = 1; i <= 3; i++)
            {
                var slice = Uninitialized.Make<PieSlice>();
                slice.m_dValue = i;
                slice.m_chart = chart;
                slice.m_drawData = new ClassDrawData(slice);
                typeof(PieSlice).GetField("m_pieView", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(slice, view);
                view.m_listPieItems.Add(slice);
            }
            return chart;
        }

        private static void DrawPieFrame(LightningChartUltimate chart, SliceEngine engine)
        {
            engine.Made.Clear();
            engine.Slices.Clear();
            engine.Drawn.Clear();
            engine.DrawnAt.Clear();
            Record.Exception(() => typeof(LightningChartUltimate).GetMethod("DrawMiscellaneousPie3D", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(chart, null));
        }

        /// <summary>
        /// The 3D frame's volume step (DrawVolumeModels) of a view holding a hidden volume and a shown one, both with
        /// their draw data made (unchanged since) has the engine draw only the shown volume's. The chart, view, camera,
        /// volumes and draw data are made without their constructors.
        /// </summary>
        [Fact]
        public void AHiddenVolumeIsNotDrawn()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (var engine = new VolumeEngine(surface))
            {
                var chart = Uninitialized.Make<LightningChartUltimate>();
                chart.m_rd = engine;
                chart.m_view3D = Uninitialized.Make<View3D>();
                chart.m_view3D.FS = Uninitialized.Make<MouseItemHandle>();
                chart.m_view3D.m_camera = Uninitialized.Make<Camera3D>();
                var hidden = Uninitialized.Make<VolumeModel>();
                hidden.m_volumeData = Uninitialized.Make<VolumeData>();
                var shown = Uninitialized.Make<VolumeModel>();
                shown.m_bVisible = true;
                shown.m_volumeData = Uninitialized.Make<VolumeData>();
                chart.m_view3D.m_listVolumeModels = new List<VolumeModel> { hidden, shown };

                chart.DrawVolumeModels();

                Assert.Equal(new[] { shown.m_volumeData }, engine.Volumes);
            }
        }

        /// <summary>
        /// A volume model without a view (as its chart and file constructors make it) takes a Z axis binding: it keeps
        /// the binding and is marked changed, its axes being looked up in the view it is later given. The model is made
        /// without its constructor; its change report stops at the ChartNode type initializer here, after the mark.
        /// </summary>
        [Fact]
        public void AVolumeWithoutAViewTakesAnAxisBinding()
        {
            var volume = Uninitialized.Make<VolumeModel>();

            Record.Exception(() => volume.ZAxisBinding = Axis3DBinding.Secondary);

            Assert.Equal(Axis3DBinding.Secondary, volume.m_zAxisBinding);
            Assert.True(volume.m_changed);
        }

        private static void AssertSlicesDrawnWith(ViewPie3D view, SliceEngine engine, params double[] edgesDegrees)
        {
            Assert.Equal(3, engine.Made.Count);
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(new[] { 75, 25, 0.625 }, new[] { engine.Slices[i][0], engine.Slices[i][1], engine.Slices[i][2] });
                Assert.Equal(edgesDegrees[i] * Math.PI / 180, engine.Slices[i][3], 5);
                Assert.Equal(edgesDegrees[i + 1] * Math.PI / 180, engine.Slices[i][4], 5);
                Assert.Same(engine.Made[i], view.m_listPieItems[i].m_sliceDrawItem.m_3dDrawData);
            }
            Assert.Equal(new HashSet<DrawData>(engine.Made), new HashSet<DrawData>(engine.Drawn));
            Assert.Equal(3, engine.Drawn.Count);
        }

        /// <summary>The GDI engine with a 3D pie slice step that makes a mesh and keeps the slice's radius, height,
        /// rounding and angles; its 3D draws are kept, with the world transform each is drawn under.</summary>
        private sealed class SliceEngine : RenderingEngineGDI.RenderingEngineGDI, IRenderingEngine
        {
            internal readonly List<DrawData> Made = new List<DrawData>();
            internal readonly List<double[]> Slices = new List<double[]>();
            internal readonly List<DrawData> Drawn = new List<DrawData>();
            internal readonly Dictionary<DrawData, Matrix> DrawnAt = new Dictionary<DrawData, Matrix>();
            private Matrix m_world;

            internal SliceEngine(Control surface) : base(surface, RenderingEngineGDI.RenderDestination.TM, null) { }

            DrawData IRenderingEngine.MakePieSliceDrawData3D(float radius, float height, float cornerRadius, int sectorCount, int roundCount,
                double startAngle, double endAngle, Vector3 center, ColorRD color, out Vector3 vectorCenter, out Vector3 vectorDirectionStart, out Vector3 vectorDirectionEnd)
            {
                vectorCenter = vectorDirectionStart = vectorDirectionEnd = Vector3.Zero;
                Made.Add(new Mesh());
                Slices.Add(new double[] { radius, height, cornerRadius, startAngle, endAngle });
                return Made[Made.Count - 1];
            }

            void IRenderingEngine.DrawWith3DDrawData(DrawData drawData)
            {
                Drawn.Add(drawData);
                DrawnAt[drawData] = m_world;
            }

            void IRenderingEngine.SetTransform(TransformState state, Matrix matrix)
            {
                if (state == TransformState.World)
                    m_world = matrix;
            }
        }

        /// <summary>The GDI engine keeping the volumes it is handed to draw.</summary>
        private sealed class VolumeEngine : RenderingEngineGDI.RenderingEngineGDI, IRenderingEngine
        {
            internal readonly List<VolumeData> Volumes = new List<VolumeData>();

            internal VolumeEngine(Control surface) : base(surface, RenderingEngineGDI.RenderDestination.TM, null) { }

            void IRenderingEngine.DrawVolume(VolumeData volume, bool backFaceRerender)
            {
                Volumes.Add(volume);
            }
        }

        private sealed class Mesh : DrawData { }
    }
}
