/*
 * Result codes returned by the serial, bootstrap and device interfaces and held in
 * ISerialComm.CommError. Every member except NoError carries a Resource attribute whose key is
 * "VWFAErrorId_" followed by the member name.
 */
namespace EvtaTix.Ascent.Device.Enums;

using EvtaTix.Ascent.Common.Utility;

/// <summary>
/// Only NoError has an explicit value; each later member is one more than the one before it.
/// Inserting or reordering members shifts every code after that point, so add new codes at the end.
/// </summary>
public enum VWFAErrorId
{
    /// <summary>
    /// Zero makes default(VWFAErrorId) and an uninitialised field read as NoError; it is the one
    /// member without a Resource key.
    /// </summary>
    NoError = 0,

    /// <summary>
    /// Implicitly 1, since it follows NoError = 0.
    /// </summary>
    [Resource("VWFAErrorId_CannotOpenComPort")]
    CannotOpenComPort,

    [Resource("VWFAErrorId_CommandSyntaxError")]
    CommandSyntaxError,

    [Resource("VWFAErrorId_DeviceNotResponding")]
    DeviceNotResponding,

    [Resource("VWFAErrorId_UnsupportedDevice")]
    UnsupportedDevice,

    [Resource("VWFAErrorId_DeviceNotFound")]
    DeviceNotFound,

    [Resource("VWFAErrorId_ComPortNotOpen")]
    ComPortNotOpen,

    [Resource("VWFAErrorId_CommunicationError")]
    CommunicationError,

    [Resource("VWFAErrorId_PacketLengthError")]
    PacketLengthError,

    [Resource("VWFAErrorId_PacketSequenceError")]
    PacketSequenceError,

    [Resource("VWFAErrorId_PacketCheckSumError")]
    PacketCheckSumError,

    [Resource("VWFAErrorId_InvalidIoRequestError")]
    InvalidIoRequestError,

    [Resource("VWFAErrorId_UnsupportedChannelError")]
    UnsupportedChannelError,

    [Resource("VWFAErrorId_PacketTimeoutError")]
    PacketTimeoutError,

    [Resource("VWFAErrorId_CouldNotIdentifyDevice")]
    CouldNotIdentifyDevice,

    [Resource("VWFAErrorId_UnsupportedDriverError")]
    UnsupportedDriverError,

    [Resource("VWFAErrorId_OperationNotAllowedDuringSampleLoop")]
    OperationNotAllowedDuringSampleLoop,

    [Resource("VWFAErrorId_InvalidComPort")]
    InvalidComPort,

    [Resource("VWFAErrorId_SampleBufferOverflow")]
    SampleBufferOverflow,

    [Resource("VWFAErrorId_StopIdleTimeout")]
    StopIdleTimeout,

    [Resource("VWFAErrorId_CommandCheckSumError")]
    CommandCheckSumError,

    [Resource("VWFAErrorId_PacketFormatError")]
    PacketFormatError,

    [Resource("VWFAErrorId_OperationCancelled")]
    OperationCancelled,

    [Resource("VWFAErrorId_OperationPending")]
    OperationPending,

    [Resource("VWFAErrorId_UnsupportedOperationError")]
    UnsupportedOperationError,

    [Resource("VWFAErrorId_NvramError")]
    NvramError,

    [Resource("VWFAErrorId_TooManyActiveChannels")]
    TooManyActiveChannels,

    [Resource("VWFAErrorId_DeviceSyncError")]
    DeviceSyncError,

    [Resource("VWFAErrorId_DataRangeError")]
    DataRangeError,

    /// <summary>
    /// Implicitly 29, the highest value: NoError is 0 and 29 members follow it.
    /// </summary>
    [Resource("VWFAErrorId_MeasurementError")]
    MeasurementError
}
