/*
 * Carries a chart error as an exception holding an error type, a details string, a time stamp and
 * a description text that ChartTools.ErrorTypeToString looks up from the type. The two
 * constructors that take arguments also build the base Message as "description: details", and the
 * longer one chains an inner exception.
 */
using System;

namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
	/// Chart exception class.
	/// </summary>
	[
		System.ComponentModel.Description("Chart exception class."),
		Serializable
	]
	public class ChartException : Exception
	{
		/// <summary>
		/// These internal fields back the settable properties. Setting ErrorType or Details later
		/// leaves ErrorDescription and the base Message as they were at construction.
		/// </summary>
		internal DateTime m_dtTimeStamp;
		internal ErrorType m_enumErrorType;
		internal string m_strErrorDesc;
		internal string m_strDetails;


		public ChartException()
		{
			// Stamps the local clock time, while the other constructors store whatever time stamp
			// the caller passes. Because base() is called implicitly, Message keeps the Exception
			// default.
			m_dtTimeStamp = System.DateTime.Now;
			m_enumErrorType = ErrorType.Unspecified;
			m_strErrorDesc = ChartTools.ErrorTypeToString(ErrorType.Unspecified);
			// Details starts as an empty string rather than null.
			m_strDetails = "";
		}


		public ChartException(ErrorType errorType, string details, System.DateTime timeStamp) :
			base(string.Format("{0}: {1}", ChartTools.ErrorTypeToString(errorType), details))
		{
			m_dtTimeStamp = timeStamp;
			m_enumErrorType = errorType;
			m_strDetails = details;
			m_strErrorDesc = ChartTools.ErrorTypeToString(errorType);
		}


		public ChartException(ErrorType errorType, string details, System.DateTime timeStamp,
			Exception innerException) : base(string.Format("{0}: {1}", ChartTools.ErrorTypeToString(errorType), details),
			innerException)
		{
			m_dtTimeStamp = timeStamp;
			m_enumErrorType = errorType;
			m_strDetails = details;
			m_strErrorDesc = ChartTools.ErrorTypeToString(errorType);
		}


		/// <summary>
		/// Time stamp of exception.
		/// </summary>
		[
			System.ComponentModel.Description("Time stamp of exception.")
		]
		public DateTime TimeStamp
		{
			get { return m_dtTimeStamp; }
			set { m_dtTimeStamp = value; }
		}


		/// <summary>
		/// Error type.
		/// </summary>
		[
			System.ComponentModel.Description("Error type.")
		]
		public ErrorType ErrorType
		{
			get { return m_enumErrorType; }
			set { m_enumErrorType = value; }
		}


		/// <summary>
		/// Error description.
		/// </summary>
		[
			System.ComponentModel.Description("Error description.")
		]
		public string ErrorDescription
		{
			get { return m_strErrorDesc; }
			set { m_strErrorDesc = value; }
		}


		/// <summary>
		/// Error details.
		/// </summary>
		[
			System.ComponentModel.Description("Error details.")
		]
		public string Details
		{
			get { return m_strDetails; }
			set { m_strDetails = value; }
		}
	}
}
