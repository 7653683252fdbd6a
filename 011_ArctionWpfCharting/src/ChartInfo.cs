// Written from its callers (ExceptionInfo, ChartTools.GatherRuntimeExceptionInformation): the chart section of an
// exception report.
using System;
using System.Text;

namespace Arction.Wpf.Charting
{
    public struct ChartInfo
    {
        public string ActiveView;
        public string DeviceType;

        internal static ChartInfo Gather(LightningChart chart)
        {
            return new ChartInfo
            {
                ActiveView = chart.m_chartType.ToString(),
                DeviceType = chart.m_renderOptions != null ? chart.m_renderOptions.m_deviceType.ToString() : "",
            };
        }

        public override string ToString()
        {
            if (ActiveView == null)
                return "";
            StringBuilder builder = new StringBuilder();
            builder.Append("Active view: ").Append(ActiveView).Append(Environment.NewLine);
            builder.Append("Device type: ").Append(DeviceType).Append(Environment.NewLine);
            return builder.ToString();
        }
    }
}
