namespace EvtaTix.Utility;

/// <summary>
///  Provides an interface that may be connected to a RealWorkValueSource
///  so that data can be easily simulated over the Bluetooth or VWFA interface.
/// </summary>
public interface IZephyrSimulatorValueSource
{
    bool Online { get; set; }
    /// <summary>
    /// Stored as a byte, so simulated values range from 0 to 255.
    /// </summary>
    byte HeartRate { get; set; }
    byte BatteryLevel { get; set; }
}
