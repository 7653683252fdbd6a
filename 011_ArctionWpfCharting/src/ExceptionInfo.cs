/*
 * Holds a chart message record, a system record and a chart record, plus a flag for whether
 * gathering them succeeded.
 */
using System.Text;
using System.Windows;
namespace Arction.Wpf.Charting
{
	public struct ExceptionInfo
	{
		public bool DataGatheringSuccessful;

		public ChartMessageInfo ChartMessageInfo;

		public SystemInfo SystemInfo;

		public ChartInfo ChartInfo;

		public override string ToString()
		{
			// The texts are joined with no separator: message text first, then system text, then
			// chart text.
			StringBuilder builder = new StringBuilder(this.ChartMessageInfo.ToString());
			builder.Append(this.SystemInfo.ToString());
			builder.Append(this.ChartInfo.ToString());
			return builder.ToString();
		}
	}
}
