/*
 * Exception type that carries an engine message type, a description, details, a timestamp and a
 * source exception, each as a settable property. The full constructor builds the base message from
 * the type text and the details. It also passes the source exception to the base class and keeps
 * it in its own field. The parameterless constructor fills in the Unknown type and the current
 * local time.
 */
using System;
using System.ComponentModel;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine
{
	public class EngineException : Exception
	{
		internal DateTime m_timeStamp;
		[Description("Time stamp of exception.")]
		public DateTime TimeStamp
		{
			get
			{
				return m_timeStamp;
			}
			set
			{
				this.m_timeStamp = value;
			}
		}

		internal EngineMessageType m_messageType;
		[Description("Engine message type.")]
		public EngineMessageType MessageType
		{
			get
			{
				return m_messageType;
			}
			set
			{
				this.m_messageType = value;
			}
		}

		internal string m_errorDescription;
		[Description("Error description.")]
		public string ErrorDescription
		{
			get
			{
				return m_errorDescription;
			}
			set
			{
				this.m_errorDescription = value;
			}
		}

		internal string m_details;
		[Description("Error details.")]
		public string Details
		{
			get
			{
				return m_details;
			}
			set
			{
				this.m_details = value;
			}
		}

		internal Exception m_InnerException;
		/// <summary>
		/// This property hides Exception.InnerException. Its setter changes only this class's
		/// field, so code reading through an Exception reference still sees the exception passed to
		/// the base constructor.
		/// </summary>
		[Description("Source exception of the this EngineException.")]
		public new Exception InnerException
		{
			get
			{
				return m_InnerException;
			}
			set
			{
				this.m_InnerException = value;
			}
		}

		public EngineException()
			: base()
		{
			// The description is the text that SharedExtensions.ToString gives for Unknown, and
			// the details start empty rather than null.
			m_timeStamp = DateTime.Now;
			m_messageType = EngineMessageType.Unknown;
			m_errorDescription = SharedExtensions.ToString<EngineMessageType>(EngineMessageType.Unknown);
			m_details = "";
		}

		/// <summary>
		/// Initializes a new instance of EngineException Class.
		/// </summary>
		/// <param name="messageType">General message type</param>
		/// <param name="details">Short description of source of exception.</param>
		/// <param name="timeStamp">Timestamp of exception.</param>
		/// <param name="innerException">Source exception, which caused this exception.</param>
		public EngineException(EngineMessageType messageType, string details, DateTime timeStamp, Exception innerException = null)
			: base(SharedExtensions.ToString<EngineMessageType>(messageType) + " Details: " + details, innerException)
		{
			// By this point the base message is the type text plus " Details: " plus details. A
			// null details still gives a message ending in " Details: ".
			m_messageType = messageType;
			m_details = details;
			m_timeStamp = timeStamp;
			m_InnerException = innerException;
			m_errorDescription = SharedExtensions.ToString<EngineMessageType>(messageType);
		}
	}
}
