using System;
using System.Threading;
using EvtaTix.Ascent.Device.DeviceSimulation;
using EvtaTix.Ascent.Device.Enums;
using EvtaTix.Ascent.Device.VWFA.Interfaces;

namespace EvtaTix.Ascent.Device.VWFA
{
    /// <summary>
    /// Base class for the Bootstrap that is shared across all implementation of the EvtaTix Comms Protocol V1.0
    /// 
    /// As of today, this is just the same implementation of the IVWFABootstrap interface but eventually will contain
    /// common properties and methods among all common EvtaTix Protocol implementations to reduce code duplication
    /// </summary>
    public abstract class VwfaBootstrapBase : IVWFABootstrap, IDisposable
    {
        #region IVWFABootstrap

        /// <summary>
        /// Full path to the Logging folder where debug and other information should be stored.
        /// </summary>
        public string LoggingFolderPath { get; set; }
        
        /// <summary>
        /// Indicates whether the bootstrap has been successfully connected.
        /// </summary>
        public bool IsConnected { get; protected set; } = false;

        /// <summary>
        /// Indicates the Com Port identified to contain a running EvtaTix for this connection.
        /// </summary>
        public int ComPort { get; set; } = 0;
        
        /// <summary>
        /// Indicates the Com Protocol Identified to use to communicate with the EvtaTix.
        /// </summary>
        public int ComProtocolInUse { get; protected set; } = 0;

        /// <summary>
        /// Device simulator to use
        /// </summary>
        public IDeviceSimulator DeviceSimulator { get; set; } = null;

        /// <summary>
        /// When the device was turned on
        /// </summary>
        public DateTime DeviceOnTimeUtc { get; protected set; } = DateTime.MinValue;

        /// <summary>
        /// Connects to the best port.
        /// </summary>
        public abstract VWFAErrorId Connect(bool fullAttempt = false, CancellationToken cancelToken = default(CancellationToken) );

        /// <summary>
        /// Disconnects from the bootstrap and releases the ports used for the connection.
        /// </summary>
        public abstract void Disconnect();

        /// <summary>
        /// Issues a Ping to the WFA.
        /// </summary>
        public abstract VWFAErrorId Ping(CancellationToken cancelToken = default(CancellationToken));

        #endregion

        /// <summary>
        /// DateTime.MinValue marks the device on-time as not yet known until a derived type sets
        /// it.
        /// </summary>
        protected VwfaBootstrapBase()
        {
            DeviceOnTimeUtc = DateTime.MinValue;
        }

        #region IDispose

        public void Dispose()
        {
            Dispose(true);
            // This base declares no finalizer; the call matters only for derived types that add
            // one.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if( disposing)
            {
                // Called whether or not IsConnected is true, so Disconnect runs even when never
                // connected or already disconnected.
                Disconnect();
            }
        }

        #endregion
    }
}
