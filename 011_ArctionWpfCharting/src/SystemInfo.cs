// Written from its callers (ExceptionInfo, ChartTools.GatherRuntimeExceptionInformation): the system section of an
// exception report.
using System;
using System.Text;

namespace Arction.Wpf.Charting
{
    public struct SystemInfo
    {
        public string OSVersion;
        public string RuntimeVersion;
        public bool Is64BitProcess;
        public int ProcessorCount;

        internal static SystemInfo Gather()
        {
            return new SystemInfo
            {
                OSVersion = Environment.OSVersion.ToString(),
                RuntimeVersion = Environment.Version.ToString(),
                Is64BitProcess = Environment.Is64BitProcess,
                ProcessorCount = Environment.ProcessorCount,
            };
        }

        public override string ToString()
        {
            if (OSVersion == null)
                return "";
            StringBuilder builder = new StringBuilder();
            builder.Append("OS: ").Append(OSVersion).Append(Environment.NewLine);
            builder.Append("CLR: ").Append(RuntimeVersion).Append(Is64BitProcess ? " (64-bit)" : " (32-bit)").Append(Environment.NewLine);
            builder.Append("Processors: ").Append(ProcessorCount).Append(Environment.NewLine);
            return builder.ToString();
        }
    }
}
