using System;
using System.Runtime.Serialization;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Special work around exception for WPF COM warp problems.
	/// </summary>
	[Serializable]
	public class WorkAroundWarpException : Exception
	{
		
		public WorkAroundWarpException()
		{
		}
		/// <summary>
		/// Carries a message describing the rendering interop problem.
		/// </summary>
		public WorkAroundWarpException(string message) : base(message)
		{
		}
		public WorkAroundWarpException(string message, Exception inner) : base(message, inner)
		{
		}
		/// <summary>
		/// Serialization constructor keeps the exception usable across serialization boundaries, as
		/// required for a Serializable exception.
		/// </summary>
		protected WorkAroundWarpException(
		  SerializationInfo info,
		  StreamingContext context)
			: base(info, context)
		{
		}
	}
}
