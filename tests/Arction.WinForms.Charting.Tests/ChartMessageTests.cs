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

        /// <summary>
        /// An engine warning of severity Warning, taken over from the rendering engine's own record (as the chart's
        /// engine warning list converts them), keeps its severity beside its type and texts.
        /// </summary>
        [Fact]
        public void AnEngineWarningKeepsItsSeverity()
        {
            var native = new Arction.RenderingDefinitions.EngineWarning { MessageSeverity = MessageSeverity.Warning, Description = "low memory" };

            EngineWarning warning = (EngineWarning)native;

            Assert.Equal(MessageSeverity.Warning, warning.MessageSeverity);
            Assert.Equal("low memory", warning.Description);
        }
    }
}
