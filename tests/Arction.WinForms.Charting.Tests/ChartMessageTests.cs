using Arction.RenderingDefinitions;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class ChartMessageTests
    {
        /// <summary>
        /// A chart message (a warning through GJC, as the frame and the chart's steps send them) reaches the
        /// program's ChartMessage handler. The chart and its options are made without their constructors.
        /// </summary>
        [Fact]
        public void AChartMessageReachesTheChartMessageHandler()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            chart.m_chartOptions = Uninitialized.Make<ChartOptions>();
            chart.m_chartOptions.m_eChartMessageMinimumLevel = MessageSeverity.Warning;
            ChartMessageInfo? received = null;
            chart.ChartMessage += info => received = info;

            chart.GJC(MessageSeverity.Warning, MessageType.InvalidPropertySetting, chart, "details");

            Assert.True(received.HasValue);
            Assert.Equal(MessageSeverity.Warning, received.Value.MessageSeverity);
            Assert.Equal("details", received.Value.Details);
        }
    }
}
