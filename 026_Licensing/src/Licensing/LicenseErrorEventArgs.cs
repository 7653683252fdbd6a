using System;
using System.Windows.Forms;

namespace Licensing
{
    /// <summary>
    /// Contains a license record, its exception state and a time span.
    /// </summary>
    internal class LicenseErrorEventArgs : EventArgs
    {

        internal Exception exception;

        internal DateTime startTime;
        internal DateTime endTime;

        internal PollState record;

        /// <summary>
        /// Fields are filled in directly by internal code. The start and end times have no public
        /// accessors.
        /// </summary>
        internal LicenseErrorEventArgs()
        { }

        /// <summary>
        /// Returns the license record
        /// </summary>
        public PollState Record
        {
            get { return record; }
        }

        /// <summary>
        /// Returns exception state of the license calculation
        /// </summary>
        public Exception Exception
        {
            get { return exception; }
        }

    }
}
