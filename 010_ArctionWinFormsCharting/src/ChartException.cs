using System;
using System.ComponentModel;

using A;

namespace Arction.WinForms.Charting
{
	#region TYPE ChartException
	/// <summary>Chart exception</summary>
	[Serializable]
	[Description("Chart exception class.")]
	public class ChartException : Exception
	{
		/// <summary>
		/// ExceptionInfo is a value type: its members are set directly on this field, and the
		/// getter returns a copy.
		/// </summary>
		private ExceptionInfo m_exceptionInfo;

		/// <summary>Constructor</summary>
		/// <param name="sender">Chart or chart node that caused the exception</param>
		/// <param name="messageInfo">Message info</param>
		/// <param name="gatherInfo">True to gather system and chart info</param>
		internal ChartException(object sender, ChartMessageInfo messageInfo, bool gatherInfo)
			: base(string.Concat(SharedExtensions.ToString<MessageType>(messageInfo.MessageType), StringTable.Get(728), messageInfo.Details), messageInfo.InternalError)
		{
			// The message text is the message type name, then a separator string from the table,
			// then the details.
			m_exceptionInfo = default(ExceptionInfo);
			m_exceptionInfo.ChartMessageInfo = messageInfo;
			if (gatherInfo)
			{
				GatherInfo(sender);
			}
		}

		/// <summary>Constructor</summary>
		/// <param name="sender">Chart or chart node that caused the exception</param>
		/// <param name="messageType">Message type</param>
		/// <param name="details">Details of the message</param>
		/// <param name="gatherInfo">True to gather system and chart info</param>
		internal ChartException(object sender, MessageType messageType, string details, bool gatherInfo = false)
			: base(string.Concat(SharedExtensions.ToString<MessageType>(messageType), StringTable.Get(728), details))
		{
			m_exceptionInfo = default(ExceptionInfo);
			// The timestamp is local time at construction.
			m_exceptionInfo.ChartMessageInfo = new ChartMessageInfo()
			{
				MessageType = messageType,
				Details = details,
				TimeStamp = DateTime.Now
			};
			if (gatherInfo)
			{
				GatherInfo(sender);
			}
		}

		/// <summary>Exception info</summary>
		public ExceptionInfo ExceptionInfo
		{
			get { return m_exceptionInfo; }
			internal set { m_exceptionInfo = value; }
		}

		/// <summary>Gathers system info, and chart info if the sender is connected to a chart</summary>
		private void GatherInfo(object sender)
		{
			LightningChartUltimate chart = null;
			// The chart is taken from the sender itself or from a node's m_chart. Any other
			// sender, or a node not attached to a chart, gets system info only.
			if (sender is LightningChartUltimate)
			{
				chart = sender as LightningChartUltimate;
			}
			else if (sender is ChartNode)
			{
				chart = (sender as ChartNode).m_chart;
			}

			if (chart != null)
			{
				ChartTools.GatherDataOptions options = ChartTools.GatherDataOptions.GetSystemInfo | ChartTools.GatherDataOptions.GetChartInfo;
				// JB returns the updated info, so the result must be assigned back.
				m_exceptionInfo = ChartTools.JB(m_exceptionInfo, options, chart);
				return;
			}
			ChartTools.GatherDataOptions systemOptions = ChartTools.GatherDataOptions.GetSystemInfo;
			m_exceptionInfo = ChartTools.JB(m_exceptionInfo, systemOptions, null);
		}
	}
	#endregion // END TYPE ChartException
}
