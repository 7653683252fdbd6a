using System;
using EvtaTix.Ascent.Device.Enums;

namespace EvtaTix.Ascent.Device.VWFA.Events
{
    /// <summary>
    /// Exposed on VWL device error callback.
    /// </summary>
    public class DeviceErrorVWFAEventArgs : EventArgs
    {
        /// <summary>
        /// Device index on which error occured.
        /// </summary>
        public int DeviceIndex { get; private set; }

        /// <summary>
        /// Encountered error.
        /// </summary>
        public VWFAErrorId Error { get; private set; }

        /// <summary>
        /// Creates a new event args instance.
        /// </summary>
        /// <param name="deviceIndex">The associated device index.</param>
        /// <param name="error">The error.</param>
        public DeviceErrorVWFAEventArgs(int deviceIndex, VWFAErrorId error)
        {
            // The setters are private, so the values cannot change after construction.
            this.DeviceIndex = deviceIndex;
            this.Error = error;
        }
    }
}
