using System;
using System.Reflection;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Views.View3D;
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
    }
}
