using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngineGDI;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class PointMarkerFillTests
    {
        /// <summary>
        /// A point-line series of 100 points (point i at X i / 10, value i) on a 500 x 360 chart, X 0..10, Y 0..100: the
        /// points step of the frame (CreatePointsDrawData, addStart 1 on an empty buffer) gives the markers' centres and
        /// one colour per point (0, its colouring off), and the frame hands them to the GDI engine's shape list with
        /// the target it passes for a point-line series (None) and the point style's shape. Drawn into the engine's
        /// frame, the marker of point 50 (x 249.5, y 179.5) is filled in the style's red, not left transparent.
        /// </summary>
        [Fact]
        public void MarkersHandedOverWithTargetNoneAreFilledInThePointStyleColour()
        {
            var series = Uninitialized.Make<PointLineSeries>();
            series.m_axisX = Uninitialized.Make<AxisX>();
            series.m_axisX.m_dMaximum = 10;
            series.m_axisY = Uninitialized.Make<AxisY>();
            series.m_axisY.m_dMaximum = 100;
            series.m_axisY.PAC = true;
            series.m_axisY.QAC = 360;
            series.m_chart = Uninitialized.Make<LightningChartUltimate>();
            series.m_lockDataPoints = new object();
            typeof(PointLineSeriesBase).GetField("m_lockCursorResolverData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(series, new object());
            series.listUnidirectionalBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            series.listTemporaryBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            series.m_stat = new LineSeriesStat();
            series.m_pointsType = PointsType.Points;
            series.m_dataBreaking = Uninitialized.Make<DataBreakingOptions>();
            series.m_dataBreaking.m_dValue = double.NaN;
            series.m_dataBreaking.m_bValueIsNaN = true;
            series.m_iGridCursorLowEnd = -1;
            series.m_points = new SeriesPoint[100];
            for (int i = 0; i < 100; i++)
                series.m_points[i] = new SeriesPoint(i / 10.0, i);
            series.numPoints = 100;
            series.m_bLineVisible = true;
            series.m_pointStyle = Uninitialized.Make<PointShapeStyle>();
            series.m_pointStyle.m_enumShape = Shape.Rectangle;
            series.m_pointStyle.m_fWidth = 5;
            series.m_pointStyle.m_fHeight = 5;
            series.m_pointStyle.m_color1 = Color.Red;

            int[] colors;
            PointFloat[] centers = series.CreatePointsDrawData(0, 10, 500, 0, 0, 0, 0, 1, 360, out colors);

            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (IRenderingEngine engine = new RenderingEngineGDI.RenderingEngineGDI(surface, RenderDestination.TM, null))
            {
                engine.Clear(ColorRD.White);
                DrawData markers = null;
                engine.MakeShapeListDrawData(ref markers, centers, ExtensionsClass.ToShapeData(series.m_pointStyle),
                    !series.m_bMouseInteraction, false, colors, default(PointColoringTarget));
                engine.DrawWithDrawData(markers);

                using (Bitmap frame = BitmapDataWinForms.GetImage(engine.CaptureToBitmap(null)))
                {
                    Assert.Equal(Color.Red.ToArgb(), frame.GetPixel(249, 179).ToArgb());
                }
            }
        }
    }
}
