namespace EvtaTix.Ascent.Device.VWFA.Interfaces;

using EvtaTix.Ascent.Device.DeviceSimulation;
using EvtaTix.Ascent.Device.Enums;
using System;
using System.Threading;

/// <summary>
/// Provides an interface that defines the VWFA bootstrap, which manages the
/// connect, communication, and sampling processes for the VWFA device driver class.
/// </summary>
public interface IVWFABootstrap : IDisposable
{
    /// <summary>
    /// If DeviceSimulator is set before Connect, the connection goes to the simulator instead of
    /// hardware. While its IsOffline is true, every exchange with the simulated device fails, so a
    /// failed connect is expected in that mode.
    /// </summary>
    bool IsConnected { get; }

    /// <summary>
    /// Get/set the COM port to be used by the VWFA_Driver component.|
    /// This interface is a property for the VWFABootstrap class which is a wrapper around the
    /// Virtual method VWFADevice::Settings::SetCOMPort.
    /// <strong>WARNING:</strong> ComPort is zero-based.  This may differ to other implementations.
    /// </summary>
    /// <remarks>
    /// Changing the com port is the main mechanism to select the device that this library connects to.
    /// 
    /// The default COM port is the AFA_DEFAULT_COM_PORT constant in the header file.
    /// After initialization, the COM port can also be obtained with the VWFA_GetCOMPort() method.
    /// </remarks>
    int ComPort { get; set; }

    /// <summary>
    /// Connect(false, ...) tests only the protocol most recently connected to, and only on the
    /// active DTR/RTS port. A device moved to another port therefore stays unconnected until a full
    /// attempt runs, and a full attempt can change this value.
    /// </summary>
    int ComProtocolInUse { get; }

    /// <summary>
    /// A reference to the device simulator that the BootStrap object will use instead of a hardware connection
    /// when it is set.  The simulator must be set before calling Connect().
    /// </summary>
    IDeviceSimulator DeviceSimulator { get; set; }

    /// <summary>
    /// Can be used to get the DateTime the device was turned on.  This is ideal to be used as a side-channel to
    /// bypass the devices date and time.
    /// </summary>
    DateTime DeviceOnTimeUtc { get; }

    /// <summary>
    ///  Connect to the device based on the configured COM port setting, where fullAttempt specifies to try all
    ///  available comm ports and all comm protocols.  This method can only be called after instantiating 
    ///  driver and setting the comm parameters via settings DriverSetupInterface object, or after
    ///  disconnecting from a previous device.
    /// </summary>
    /// <param name = "fullAttempt">
    ///  When True, all supported protocols are tested on all com ports.  When False, the protocol most
    ///  recently connected to is tested, and only the active (DTR/RTS) port is tested.  This results in
    ///  a faster operation during re-connect, and won't connect to other ports if the device connected
    ///  is moved to a different port at the same time.
    /// </param>
    /// <param name = "cancelToken">Pass a token to the operation to allow it to cancel blocking network operations.</param>
    /// <returns>
    /// The error response (VWFA_ERRORID) from the operation.  The error response will be a common error from
    /// the VWFA_ERRORID enumeration to all communications.  If the first connect attempt encounters an error,
    /// this will not return prior to trying all ports and protocols.  The error response returned
    /// will be the most appropriate error code (NoComPortFound if the library could not find the
    /// assigned comPort, for instance).
    /// </returns>
    VWFAErrorId Connect(bool fullAttempt, CancellationToken cancelToken);

    /// <summary>
    /// Closes port and spawned processes if applicable.
    /// </summary>
    void Disconnect();

    /// <summary>
    /// Send/receive a lifesign message to ensure that there is a connection and the device is paying attention.
    /// </summary>
    /// <param name = "cancelToken">A reference to a cancellation token that can be passed in to cancel the operation.</param>
    /// <returns>VWFAErrorId.NoError</returns>
    VWFAErrorId Ping(CancellationToken cancelToken);
}
