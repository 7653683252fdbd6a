namespace EvtaTix.Ascent.Device.DeviceSimulation;

using EvtaTix.Ascent.Device.Comm.Serial;

/// <summary>
/// Interface on a device simulator object that provides a stream object in place
/// of a real connection to hardware.
///
/// Through this interface you can emulate a hardware device and create special
/// classes that simulate things that don't normally happen in the real world
/// to test edge case scenarios.
/// </summary>
public interface IDeviceSimulator
{
    /// <summary>
    ///  Override this to provide a name corresponding to the simulator
    /// </summary>
    string Title { get; }

    /// <summary>
    /// Make all communication with the device fail so an off-line mode can be simulated.
    /// </summary>
    bool IsOffline { get; set; }

    /// <summary>
    /// Implement to connect to the simulator.
    /// </summary>
    /// <returns>true if the connect succeeded, false if not.</returns>
    bool Connect(int protocol, int comPort);

    /// <summary>
    /// Get the always-open serial port client that would be from the simulator.  This serial
    /// port *MUST* always be open and ready to return in the interface.
    /// </summary>
    /// <returns>The always-open client-serial port representation.</returns>
    ISerialComm GetClientCommObj();

    /// <summary>
    /// Implement to disconnect from the simulator.
    /// </summary>
    void Disconnect();
}
