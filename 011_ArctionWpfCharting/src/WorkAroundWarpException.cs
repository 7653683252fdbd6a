using System;
using System.Runtime.Serialization;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Raised by the drawing code so that callers can catch this workaround case separately from
	/// other errors. It offers the usual exception constructors, with or without a message and
	/// inner exception.
	/// </summary>
	public class WorkAroundWarpException : Exception
	{
		#region public methods

		/// <summary>
		/// Default constructor.
		/// </summary>
		public WorkAroundWarpException()
			: base()
		{

		}

		/// <summary>
		///  Message strings constructor.
		/// </summary>
		///	<param name="message">Exception message.</param>
		public WorkAroundWarpException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Message strings and inner exception constructor.
		/// </summary>
		///	<param name="message">Exception message.</param>
		///	<param name="inner">Inner exception.</param>
		public WorkAroundWarpException(string message, Exception inner)
			: base(message, inner)
		{
		}

		#endregion

		#region protected methods

		/// <summary>
		/// Serialization constructor.
		/// </summary>
		protected WorkAroundWarpException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion
	}
}
