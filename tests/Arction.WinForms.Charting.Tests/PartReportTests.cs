using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Arction.RenderingEngineGDI.Core;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.EventMarkers;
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

        private static CustomAxisTick Tick(double value)
        {
            var tick = Uninitialized.Make<CustomAxisTick>();
            tick.m_dValue = value;
            return tick;
        }

        /// <summary>Edits the part (its setter stores the value; its report stops at the ChartNode type initializer here)
        /// and hands the report to the owner as ChartNode.ReportChange does; the owner's handler stops there too when it
        /// passes the report on.</summary>
        internal static void Change(ChartNode owner, object part, Action edit)
        {
            foreach (Action step in new[] { edit, () => owner.WEC(part, part, 0u, "") })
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
