namespace Arction.Wpf.SemibindableCharting
{

    /// <summary>
    /// Class holding information about the LightningChart engine initialization.
    /// </summary>
    public struct EngineInitResult
    {
        /// <summary>
        /// Initialized device type.
        /// </summary>
        public readonly RendererDeviceType DeviceType;

        /// <summary>
        /// Initialization success status.
        /// </summary>
        public readonly bool Success;

        /// <summary>
        /// Exceptions that may have happened in the engine initialization.
        /// </summary>
        public readonly System.Collections.Generic.List<System.Exception> Exceptions;

        /// <summary>
        /// Warnings that may have happened in the engine initialization.
        /// </summary>
        public readonly System.Collections.Generic.List<EngineWarning> Warnings;

        /// <summary>
        /// Initialization date and time.
        /// </summary>
        public readonly System.DateTime DateTime;

        /// <summary>
        /// Failure report: Success is false and both lists are null, so readers must null-check
        /// Exceptions and Warnings.
        /// </summary>
        internal EngineInitResult(RendererDeviceType deviceType)
        {
            DeviceType = deviceType;
            Success = false;
            Exceptions = null;
            Warnings = null;
            // Local time is taken at construction, not at the start of initialization.
            DateTime = System.DateTime.Now;
        }

        /// <summary>
        /// The lists are stored as given, so the caller's later changes to them show through this
        /// read-only struct.
        /// </summary>
        internal EngineInitResult(RendererDeviceType deviceType, bool success, System.Collections.Generic.List<System.Exception> exceptions, System.Collections.Generic.List<EngineWarning> warnings)
        {
            DeviceType = deviceType;
            Success = success;
            Exceptions = exceptions;
            Warnings = warnings;
            DateTime = System.DateTime.Now;
        }

        /// <summary>
        /// Returns string representation of the class.
        /// </summary>
        public override string ToString()
        {
            var s = new System.Text.StringBuilder();

            s.Append("EngineInitResult");
            s.AppendFormat("\nDateTime:\t {0}", DateTime.ToString());
            s.AppendFormat("\nDeviceType:\t {0}", DeviceType.ToString());
            s.AppendFormat("\nSuccess:\t {0}", Success.ToString());

            // A null list and an empty list both print "none".
            if (Warnings != null && Warnings.Count > 0)
            {
                foreach (var warning in Warnings)
                {
                    // Each warning gets its own line; every part is called with ToString, so a
                    // warning with a null Details or Description throws here.
                    s.AppendFormat("\nWarnings:\t {0} {1} {2} {3}", warning.TimeStamp.ToString(), warning.MessageType.ToString(), warning.Details.ToString(), warning.Description.ToString());
                }
            }
            else
                s.Append("\nWarnings: none.");

            if (Exceptions != null && Exceptions.Count > 0)
            {
                foreach (var exception in Exceptions)
                {
                    // Source and StackTrace are null on an exception that was never thrown, and
                    // calling ToString on them then throws inside this method.
                    s.AppendFormat("\nExceptions:\t {0} {1} {2}", exception.Source.ToString(), exception.Message.ToString(), exception.StackTrace.ToString());
                }
            }
            else
                s.Append("\nExceptions: none.");

            return s.ToString();
        }
    }
}
