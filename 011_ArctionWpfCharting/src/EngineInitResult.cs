// Written from its callers (the chart's engine creation and GetLastEngineInitResults): the outcome of trying one engine.
using System;
using System.Collections.Generic;
using System.Text;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public class EngineInitResult
    {
        public EngineInitResult(RendererDeviceType deviceType, bool initialized, List<Exception> exceptions, List<EngineWarning> warnings)
        {
            DeviceType = deviceType;
            Initialized = initialized;
            Exceptions = exceptions ?? new List<Exception>();
            Warnings = warnings ?? new List<EngineWarning>();
        }

        public RendererDeviceType DeviceType { get; private set; }
        public bool Initialized { get; private set; }
        public List<Exception> Exceptions { get; private set; }
        public List<EngineWarning> Warnings { get; private set; }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.Append(DeviceType).Append(Initialized ? ": initialized" : ": failed").Append(Environment.NewLine);
            foreach (Exception exception in Exceptions)
                text.Append("  ").Append(exception.Message).Append(Environment.NewLine);
            foreach (EngineWarning warning in Warnings)
                text.Append("  ").Append(warning).Append(Environment.NewLine);
            return text.ToString();
        }
    }
}
