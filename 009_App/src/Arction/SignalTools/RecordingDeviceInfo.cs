using System;

namespace Arction.SignalTools
{
  /// <summary>
  /// Information about a recording device.
  /// </summary>
  public class RecordingDeviceInfo
  {
    /// <summary>
    /// Description.
    /// </summary>
    public readonly string Description;

    /// <summary>
    /// Driver Guid.
    /// </summary>
    public readonly Guid DriverGuid;

    /// <summary>
    /// Module name
    /// </summary>
    public readonly string ModuleName;

    /// <summary>
    /// Constructor.
    /// </summary>
    public RecordingDeviceInfo(string description, Guid driverId, string moduleName)
    {
      this.Description = description;
      this.DriverGuid = driverId;
      this.ModuleName = moduleName;
    }

    /// <summary>
    /// ToString override.
    /// </summary>
    public override string ToString()
    {
      return this.Description;
    }

    /// <summary>
    /// Equals override: equality depends only on the driver GUID.
    /// </summary>
    public override bool Equals(object obj)
    {
      var rdev = obj as RecordingDeviceInfo;
      return rdev != null && rdev.DriverGuid == this.DriverGuid;
    }
  }
}
