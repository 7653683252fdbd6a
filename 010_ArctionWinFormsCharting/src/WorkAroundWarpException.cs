/*
 * Declares an exception type with no data of its own, offering only the standard constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Arction.WinForms.Charting
{

    /// <summary>
    /// Exception used as a work-around for the WARP rendering device.
    /// </summary>
    [Serializable()]
    public class WorkAroundWarpException : Exception
    {
        public WorkAroundWarpException()
        { }

        public WorkAroundWarpException(string message)
            : base(message)
        { }

        public WorkAroundWarpException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Lets runtime serialization rebuild instances of this [Serializable] type.
        /// </summary>
        protected WorkAroundWarpException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
