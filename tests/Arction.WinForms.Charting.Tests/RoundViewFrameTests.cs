using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngineGDI;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.SeriesRound;
using Arction.WinForms.Charting.SeriesSmith;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.ViewSmith;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class RoundViewFrameTests
    {
        /// <summary>
        /// A polar and a Smith series whose draw data the frame has made (IZ cleared) take new points: AddPoints, the
        /// Points setter and Clear each mark the draw data out of date (IZ, the gate the polar and Smith frames rebuild
        /// a series by), so the next frame draws the new points. The setter and Clear go on to their change report,
        /// which stops at the ChartNode type initializer here. The series are made without their constructors.
        /// </summary>
        [Fact]
        public void PointChangesMarkTheRoundSeriesDrawDataOutOfDate()
        {
            var polar = MakeSeries<PointLineSeriesPolar>();
            polar.m_aPoints = new PolarSeriesPoint[0];
            AssertEachChangeMarksIt(polar, () => polar.IZ, () => polar.IZ = false,
                () => polar.AddPoints(new[] { new PolarSeriesPoint { Angle = 0, Amplitude = 5 } }, false),
                () => polar.Points = new[] { new PolarSeriesPoint { Angle = 45, Amplitude = 6 } }, polar.Clear);

            var smith = MakeSeries<PointLineSeriesSmith>();
            smith.m_aPoints = new SmithSeriesPoint[0];
            AssertEachChangeMarksIt(smith, () => smith.IZ, () => smith.IZ = false,
                () => smith.AddPoints(new[] { new SmithSeriesPoint(50, 50) }, false),
                () => smith.Points = new[] { new SmithSeriesPoint(25, 25) }, smith.Clear);
        }

        /// <summary>
        /// The Smith frame's grid step (GUC, in front of the series by default) hands the engine the grid lines the axis'
        /// grid step made (DrawBaseAxis' line lists): a red grid line from (100, 100) to (200, 100) reaches the frame
        /// bitmap. Chart, view and axis are made without their constructors; the axis' grid is up to date.
        /// </summary>
        [Fact]
        public void SmithGridStepHandsTheEngineTheAxisGridLines()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (var engine = new LabelEngine(surface))
            {
                AxisSmith axis = SmithAxis(engine, out LightningChartUltimate chart);
                axis.m_gridLinesHardKey_DrawData = new List<object>
                {
                    engine.MakeLineDrawData(new[] { new PointFloat(100, 100), new PointFloat(200, 100) }, false, 3, LinePattern.Solid, 1,
                        LineAntialias.Aliased, Color.Red.ToArgb(), LineJointMitering.Miter, false, false)
                };
                engine.Clear(ColorRD.White);

                chart.GUC(false);

                using (Bitmap frame = BitmapDataWinForms.GetImage(engine.CaptureToBitmap(null)))
                    Assert.Equal(Color.Red.ToArgb(), frame.GetPixel(150, 100).ToArgb());
            }
        }

        /// <summary>
        /// The Smith grid's imaginary arcs (GridData's automatic lines, at 2 px spacing every value from +-0.05 to +-50, in
        /// the unit-circle coordinates the axis' grid line step HandleGridLine, which stops at ChartNode, scales to pixels)
        /// run inside the unit circle, from (1, 0) to where they meet it, the short way round for every |x|.
        /// </summary>
        [Fact]
        public void SmithImaginaryArcsRunInsideTheChartCircle()
        {
            var grid = new GridData(null, 112) { GridDivSpacing = 2 };
            grid.RadiusCache(RectangleF.Empty);

            Assert.Equal(46, grid.m_gridValues[1].Length);
            foreach (GridDrawData line in grid.m_gridValues[1])
            {
                GridDrawData.Arc arc = line.m_arc;
                for (int i = 0; i <= 10; i++)
                {
                    double angle = (arc.m_arcStart + (arc.m_arcEnd - arc.m_arcStart) * i / 10) * Math.PI / 180;
                    double x = arc.m_centerPC.X + arc.m_offset * Math.Cos(angle), y = arc.m_centerPC.Y + arc.m_offset * Math.Sin(angle);
                    Assert.True(x * x + y * y < 1.0001, "x " + line.m_refVal);
                }
            }
        }

        /// <summary>
        /// The Smith axis' normal grid set (NormalDrawSet, which the DivCount grid draws beside the custom lines) is made
        /// for the sources Normal and Both (the default) and not for Custom, each read as the flags it holds.
        /// </summary>
        [Fact]
        public void SmithCustomGridSourceLeavesOutTheNormalLines()
        {
            var axis = Uninitialized.Make<AxisSmith>();
            axis.m_iGridDivCount = 5;
            axis.m_GridOptionsReal = Uninitialized.Make<GridOptionsSmith>();
            MethodInfo normalDrawSet = typeof(AxisSmith).GetMethod("NormalDrawSet", BindingFlags.Instance | BindingFlags.NonPublic);
            object real = Enum.ToObject(typeof(AxisSmith).GetNestedType("GridLinesType", BindingFlags.NonPublic), 0);

            foreach (GridLineSource source in new[] { GridLineSource.Normal, GridLineSource.Both, GridLineSource.Custom })
            {
                axis.m_GridOptionsReal.m_GridSource = source;
                Assert.Equal(source == GridLineSource.Custom ? 0 : 5, ((double[])normalDrawSet.Invoke(axis, new object[] { 224.0, real })).Length);
            }
        }

        /// <summary>
        /// The Smith grid's labels (DrawBaseAxis' real list and the DivCount grid's imaginary one, which are the axis'
        /// label batches TXB and UXB) reach the engine once each through the frame's grid and text steps (GUC, NUC). With
        /// the axis hidden the frame's steps (GUC, axis JUC, series KUC, NUC) throw nothing and hand the engine no label,
        /// and the grid is left due to be made again, labels and all, for when the axis is shown.
        /// </summary>
        [Fact]
        public void SmithGridLabelsAreDrawnOnceAndNotWhileTheAxisIsHidden()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (var engine = new LabelEngine(surface))
            {
                AxisSmith axis = SmithAxis(engine, out LightningChartUltimate chart);
                var real = new List<BatchTextDrawItem> { Uninitialized.Make<BatchTextDrawItem>(), Uninitialized.Make<BatchTextDrawItem>() };
                var imaginary = new List<BatchTextDrawItem> { Uninitialized.Make<BatchTextDrawItem>() };
                axis.m_gridLabelsHardKey_DrawData = real;
                axis.m_gridLabelsHardKey_DrawData2 = imaginary;

                chart.GUC(true);
                chart.GUC(false);
                chart.NUC();
                Assert.Equal(real.Concat(imaginary), engine.Labels);

                engine.Labels.Clear();
                axis.m_bVisible = false;
                chart.GUC(true);
                chart.JUC();
                chart.KUC();
                chart.GUC(false);
                chart.NUC();
                Assert.Empty(engine.Labels);
                Assert.True(axis.IsGridDrawDataDirty);
            }
        }

        /// <summary>
        /// The Smith frame's grid step hands the engine the angle ticks and, while GridAngular is shown, the angle grid
        /// that the axis' angle step (RebuildAngularGrid, past its ChartNode stop) makes as drawDataLine and
        /// GridAxisLineDrawItem, and a second frame hands it the same ones: the grid is not made again (not dirty), with
        /// the angle grid shown or hidden.
        /// </summary>
        [Fact]
        public void SmithGridStepHandsTheEngineTheAngleTicksAndGridMadeOnce()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (var engine = new LabelEngine(surface))
            {
                AxisSmith axis = SmithAxis(engine, out LightningChartUltimate chart);
                axis.m_AngularTickStyle.m_bVisible = axis.m_bAngularLabelsVisible = true;
                axis.m_gridOptionsAngular = Uninitialized.Make<GridOptionsAngular>();
                foreach (bool gridShown in new[] { true, false })
                {
                    axis.m_gridOptionsAngular.m_bVisible = gridShown;
                    axis.drawDataLine = (DrawData)Line(engine);
                    axis.GridAxisLineDrawItem = gridShown ? Line(engine) : null;
                    object[] frame = gridShown ? new[] { axis.GridAxisLineDrawItem, axis.drawDataLine } : new object[] { axis.drawDataLine };
                    engine.Drawn.Clear();

                    Assert.False(axis.IsGridDrawDataDirty);
                    chart.GUC(false);
                    chart.GUC(false);

                    Assert.Equal(frame.Concat(frame), engine.Drawn.Where(drawn => drawn != null));
                }
            }
        }

        /// <summary>
        /// The polar frame's axes step (Draw_Polar_DrawPolarAxes) hands the engine the angle grid, while GridAngular is
        /// shown, and the angle ticks, whenever the axis' angle step (RebuildAngularGrid, past its ChartNode stop) made
        /// them as GridAxisLineDrawItem and drawDataLine: both by default, the ticks alone with the grid hidden, and the
        /// grid alone with no ticks made (AngularTicksVisible false).
        /// </summary>
        [Fact]
        public void PolarAxesStepHandsTheEngineTheAngleGridAndTicks()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (var engine = new LabelEngine(surface))
            {
                AxisPolar axis = PolarAxis(engine, out LightningChartUltimate chart, out MethodInfo step);
                axis.GridAxisLineDrawItem = Line(engine);
                foreach (bool[] shownAndMade in new[] { new[] { true, true }, new[] { false, true }, new[] { true, false } })
                {
                    axis.m_gridOptionsAngular.m_bVisible = shownAndMade[0];
                    axis.drawDataLine = shownAndMade[1] ? (DrawData)Line(engine) : null;
                    engine.Drawn.Clear();

                    step.Invoke(chart, new object[] { false });

                    object[] frame = { shownAndMade[0] ? axis.GridAxisLineDrawItem : null, axis.drawDataLine };
                    Assert.Equal(frame.Where(drawn => drawn != null), engine.Drawn.Where(drawn => drawn != null));
                }
            }
        }

        /// <summary>
        /// The polar frame's axes step draws the angle grid in its new colour on the frame after GridAngular.Color is
        /// edited (BlueViolet, then Lime): the edit's report, handed to the axis as ChartNode.ReportChange hands it (the
        /// setter stores the colour and its report stops at the ChartNode type initializer here), marks the grid to be
        /// made again. The grid step (BuildRadialGrid's RebuildAngularGrid) stops at its ChartNode check here, so the test
        /// makes the grid as it does, in the grid options' colour, where the axis is marked.
        /// </summary>
        [Fact]
        public void PolarAngleGridIsDrawnInItsNewColourOnTheNextFrame()
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (var engine = new LabelEngine(surface))
            {
                AxisPolar axis = PolarAxis(engine, out LightningChartUltimate chart, out MethodInfo step);
                GridOptionsAngular grid = axis.m_gridOptionsAngular;
                grid.m_bVisible = axis.m_bRedrawGrid = true;
                grid.m_color = Color.BlueViolet;
                void AssertTheFrameDraws(Color shown)
                {
                    if (axis.m_bRedrawGrid)
                    {
                        axis.GridAxisLineDrawItem = Line(engine, grid.m_color);
                        axis.m_bRedrawGrid = false;
                    }
                    engine.Clear(ColorRD.White);
                    step.Invoke(chart, new object[] { false });
                    using (Bitmap frame = BitmapDataWinForms.GetImage(engine.CaptureToBitmap(null)))
                        Assert.Equal(shown.ToArgb(), frame.GetPixel(300, 180).ToArgb());
                }

                AssertTheFrameDraws(Color.BlueViolet);
                PartReportTests.Change(axis, grid, () => grid.Color = Color.Lime);
                AssertTheFrameDraws(Color.Lime);
            }
        }

        /// <summary>
        /// The Smith grid step's custom lines (GridData.GetCustomGridLines) are those of the list the grid options hold
        /// now: a line added to the list the grid was bound to when the axis was made, and then the lines given by the
        /// CustomGridLines setter in its place.
        /// </summary>
        [Fact]
        public void SmithCustomGridLinesAreThoseOfTheGridOptionsList()
        {
            var axis = Uninitialized.Make<AxisSmith>();
            GridOptionsSmith options = axis.m_GridOptionsReal = Uninitialized.Make<GridOptionsSmith>();
            var grid = new GridData(axis, 112);
            GridOptionsSmithExtraLine Line(double value)
            {
                var line = Uninitialized.Make<GridOptionsSmithExtraLine>();
                line.m_dValue = value;
                line.m_bVisible = true;
                return line;
            }
            void Give(params GridOptionsSmithExtraLine[] lines)
            {
                GiveCustomGridLines(options, lines.ToList());
            }

            Give();
            grid.m_gridDrawSet[1] = options.CustomGridLines;
            options.CustomGridLines.Add(Line(25));
            Assert.Equal(new[] { 0.5 }, grid.GetCustomGridLines(axis_type.res_smith_axis, RectangleF.Empty).Select(l => l.m_refVal));
            Give(Line(100));
            Assert.Equal(new[] { 2.0 }, grid.GetCustomGridLines(axis_type.res_smith_axis, RectangleF.Empty).Select(l => l.m_refVal));
        }

        /// <summary>
        /// The Smith grid options' custom lines read, edited and given back to the CustomGridLines setter keep all their
        /// lines: a list of one line with a second added holds both. Made and given as in the test above.
        /// </summary>
        [Fact]
        public void SmithCustomGridLinesGivenBackKeepTheirLines()
        {
            GridOptionsSmith options = Uninitialized.Make<GridOptionsSmith>();

            GiveCustomGridLines(options, new List<GridOptionsSmithExtraLine> { Uninitialized.Make<GridOptionsSmithExtraLine>() });
            List<GridOptionsSmithExtraLine> edited = options.CustomGridLines;
            edited.Add(Uninitialized.Make<GridOptionsSmithExtraLine>());
            GiveCustomGridLines(options, edited);

            Assert.Equal(2, options.CustomGridLines.Count);
        }

        /// <summary>Gives the lines to the Smith grid options' CustomGridLines setter, as they are (the list itself).</summary>
        private static void GiveCustomGridLines(GridOptionsSmith options, List<GridOptionsSmithExtraLine> lines)
        {
            try
            {
                options.CustomGridLines = lines;
            }
            catch (TypeInitializationException)
            {
                // The setter's change report reaches ChartNode, which does not load here.
            }
        }

        /// <summary>A line the engine makes, as the angle step makes its ticks and grid.</summary>
        private static object Line(IRenderingEngine engine, Color color = default(Color))
        {
            return engine.MakeLineDrawData(new[] { new PointFloat(250, 180), new PointFloat(360, 180) }, true, 1,
                LinePattern.Solid, 1, LineAntialias.Aliased, (color.IsEmpty ? Color.Black : color).ToArgb(), LineJointMitering.Miter,
                true, false);
        }

        /// <summary>A chart drawing with the engine, its polar view and the view's visible axis with its angle grid options,
        /// made without their constructors, and the polar frame's axes step.</summary>
        private static AxisPolar PolarAxis(IRenderingEngine engine, out LightningChartUltimate chart, out MethodInfo step)
        {
            chart = Uninitialized.Make<LightningChartUltimate>();
            chart.m_rd = engine;
            chart.m_viewPolar = Uninitialized.Make<ViewPolar>();
            var axis = Uninitialized.Make<AxisPolar>();
            axis.m_bVisible = true;
            axis.m_gridOptionsAngular = Uninitialized.Make<GridOptionsAngular>();
            chart.m_viewPolar.TV = new List<AxisPolar> { axis };
            step = typeof(LightningChartUltimate).GetMethod("Draw_Polar_DrawPolarAxes", BindingFlags.Instance | BindingFlags.NonPublic);
            return axis;
        }

        /// <summary>A chart drawing with the engine, its Smith view (no series) and the view's visible axis, made without their
        /// constructors.</summary>
        private static AxisSmith SmithAxis(IRenderingEngine engine, out LightningChartUltimate chart)
        {
            chart = Uninitialized.Make<LightningChartUltimate>();
            chart.m_rd = engine;
            chart.m_viewSmith = Uninitialized.Make<ViewSmith>();
            chart.m_viewSmith.FS = Uninitialized.Make<MouseItemHandle>();
            chart.m_viewSmith.m_listSmithLineSeries = new List<PointLineSeriesSmith>();
            var axis = Uninitialized.Make<AxisSmith>();
            axis.m_bVisible = true;
            axis.m_AngularTickStyle = Uninitialized.Make<AxisTickStyleRound>();
            typeof(ViewSmith).GetField("m_Axis", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(chart.m_viewSmith, axis);
            return axis;
        }

        private static T MakeSeries<T>() where T : SeriesBaseRound
        {
            T series = Uninitialized.Make<T>();
            typeof(SeriesBaseRound).GetField("m_lockDataPoints", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(series, new object());
            return series;
        }

        private static void AssertEachChangeMarksIt(object series, Func<bool> outOfDate, Action drawn, params Action[] changes)
        {
            foreach (Action change in changes)
            {
                drawn();
                try
                {
                    change();
                }
                catch (TypeInitializationException)
                {
                    // The change report reaches ChartNode, which does not load here.
                }
                Assert.True(outOfDate(), series.GetType().Name);
            }
        }

        /// <summary>The GDI engine, keeping the text items (labels) it is handed, and the draw data it draws.</summary>
        private sealed class LabelEngine : RenderingEngineGDI.RenderingEngineGDI, IRenderingEngine
        {
            internal readonly List<BatchTextDrawItem> Labels = new List<BatchTextDrawItem>();
            internal readonly List<object> Drawn = new List<object>();

            internal LabelEngine(Control surface) : base(surface, RenderDestination.TM, null) { }

            void IRenderingEngine.DrawRotatedStringBatch(List<BatchTextDrawItem> listItems, bool bRecreateStencilState)
            {
                Labels.AddRange(listItems);
            }

            void IRenderingEngine.DrawWithDrawData(DrawData drawData)
            {
                Drawn.Add(drawData);
                DrawWithDrawData(drawData);
            }
        }
    }
}
