/*
 * Records one attempt to initialize the rendering engine for a device type. It holds the outcome,
 * the exceptions and warnings collected, and a time stamp taken when the value is built. Fields
 * are read-only once constructed, and ToString renders them as a text report with one entry per
 * warning and per exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting;

namespace Arction.WinForms.Charting
{
	public struct EngineInitResult
	{
		/// <summary>
		/// Starts a result as failed, with no exceptions or warnings; both lists stay null rather
		/// than empty.
		/// </summary>
		internal EngineInitResult(RendererDeviceType deviceType)
		{
			this.DeviceType = deviceType;
			this.Success = false;
			this.Exceptions = null;
			this.Warnings = null;
			this.DateTime = System.DateTime.Now;
		}

		internal EngineInitResult(RendererDeviceType deviceType, bool success, List<Exception> exceptions, List<EngineWarning> warnings)
		{
			this.DeviceType = deviceType;
			this.Success = success;
			this.Exceptions = exceptions;
			this.Warnings = warnings;
			this.DateTime = System.DateTime.Now;
		}

		/// <summary>
		/// Builds the report in a fixed order: header, time, device, success, then warnings, then
		/// exceptions. A null or empty list gets a single placeholder line instead of entries.
		/// </summary>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(A.HM.C(32450));
			stringBuilder.AppendFormat(A.HM.C(32503), this.DateTime.ToString());
			stringBuilder.AppendFormat(A.HM.C(32536), this.DeviceType.ToString());
			stringBuilder.AppendFormat(A.HM.C(32573), this.Success.ToString());
			if (this.Warnings != null && this.Warnings.Count > 0)
			{
				foreach (EngineWarning engineWarning in this.Warnings)
				{
					stringBuilder.AppendFormat(A.HM.C(32602), new object[]
					{
						engineWarning.TimeStamp.ToString(),
						engineWarning.MessageType.ToString(),
						engineWarning.Details,
						engineWarning.Description
					});
				}
			}
			else
			{
				stringBuilder.Append(A.HM.C(32756));
			}
			if (this.Exceptions != null && this.Exceptions.Count > 0)
			{
				foreach (Exception ex in this.Exceptions)
				{
					stringBuilder.AppendFormat(A.HM.C(32789), ex.Source, ex.Message.ToString(), ex.StackTrace);
				}
			}
			else
			{
				stringBuilder.Append(A.HM.C(32914));
			}
			return stringBuilder.ToString();
		}

		public readonly RendererDeviceType DeviceType;

		public readonly bool Success;

		public readonly List<Exception> Exceptions;

		public readonly List<EngineWarning> Warnings;

		public readonly DateTime DateTime;
	}
}
