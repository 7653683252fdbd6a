/*
 * Exception for rendering engine failures, which can carry a device-removed code along with the
 * message and inner exception.
 */
using System;

namespace Arction.RenderingEngine
{
	public class RenderEngineException : Exception
	{
        /// <summary>
        /// Stays zero unless set by the constructor taking a code or by the internal setter.
        /// </summary>
        int deviceRemovedCode;
		public RenderEngineException()
		{
		}

		public RenderEngineException(String str)
			: base(str)
		{

		}



		public RenderEngineException(System.Runtime.Serialization.SerializationInfo info,
		  System.Runtime.Serialization.StreamingContext context)
			: base(info, context) { }

		public RenderEngineException(string str, Exception innerException)
			: base(str, innerException) { }

		public RenderEngineException(String str,int DevRemovedCode, Exception innerException = null):base(str, innerException)
		{
			deviceRemovedCode = DevRemovedCode;
		}

		public int DeviceRemovedCode
		{
			get
			{
				return deviceRemovedCode;
			}
			// Lets code inside this assembly attach the code after the exception is built.
			internal set
			{
				deviceRemovedCode = value;
			}
		}

	}
}
