namespace EvtaTix.Ascent.Device.VWFA.Interfaces;

using System;
using System.Threading;

using EvtaTix.Ascent.Device.Enums;

///<summary>
/// Common operations that get shared across the device family.
///</summary>
public interface IVWFA : IDisposable
{
    /// <summary>
    /// StartSampling, Ping and ProcessPendingDataPackets all exchange data with the device, so
    /// check this flag before calling them after a Disconnect.
    /// </summary>
    bool IsConnected { get; }

    /// <summary>
    /// IVWFABootstrap documents its ComPort as zero-based, which differs from the usual COMn
    /// numbering. Keep the same base when passing a value between the driver and the bootstrap.
    /// </summary>
    int ComPort { get; }

    /// <summary>
    /// This pairs with ComPort. IDeviceSimulator.Connect takes these same two integers, protocol
    /// first and then port, so hand them over in that order.
    /// </summary>
    int ComProtocolInUse { get; }

    /// <summary>
    /// This can be called by clients to perform any needed device connection and auto-detection after
    /// VWFA Bootstrap constructor has created an instance of the device driver.
    /// </summary>
    /// <returns>VWFA_NO_ERROR if connect is true.</returns>
    VWFAErrorId Connect();

    /// <summary>
    /// This can be called by clients to perform any needed device connection and auto-detection after
    /// VWFA Bootstrap constructor has created an instance of the device driver.
    /// </summary>
    /// <param name = "cancelToken">A reference to a cancellation token that can be passed in to cancel the operation.</param>
    /// <returns>VWFA_NO_ERROR if connect is true.</returns>
    VWFAErrorId Connect(CancellationToken cancelToken);

    /// <summary>
    /// Disconnect from the com port.
    /// </summary>
    /// <param name="gracefully">When true and sampling by release file, the offline driver will be in middle of sampling.</param>
    void Disconnect(bool gracefully);

    /// <summary>
    /// Interrogate the board to make sure it is still alive and that the libarary is
    /// communicating with the board.  This method isn't normally required by applications
    /// as the libarary will automatically attempt to recover and re-synchronize by sending
    /// the requested command up to 3 times.
    /// </summary>
    /// <param name = "cancelToken">A reference to a cancellation token that can be passed in to cancel the operation.</param>
    /// <returns>An error code response (VWFA_ERRORID enum).</returns>
    VWFAErrorId Ping(CancellationToken cancelToken);

    /// <summary>
    /// This method is used to (re)start sampling of the signals. This method may be called
    /// in two different modes (asynchronous or synchronous).
    /// </summary>
    /// <param name = "callDataPendingEvents">Indicates whether library shall call back to the host application to send the 
    /// notification that channel data is ready for processing.
    ///
    /// This event is sent synchronously when the driver is running in the SYNCHRONOUS mode and 
    /// asynchronously during ASYNCHRONOUS mode.</param>
    /// <returns>An error code response (VWFA_ERRORID enum).</returns>
    VWFAErrorId StartSampling(bool callDataPendingEvents);

    /// <summary>
    /// Process samples that are pending as a result of the data pending.  This could
    /// be called asynchronously on a thread or after the data pending event to trigger
    /// library to run data pending processes.
    /// 
    /// This interface has public visibility so it can be accessed directly if needed, however, it is
    /// recommended that this method is only called by the framework its self.
    /// </summary>
    /// <param name = "numPendingDataPackets">The number of waiting data packets that need
    /// to be processed.  The method will return if this number of packets cannot be
    /// processed.</param>
    void ProcessPendingDataPackets(int numPendingDataPackets);

    /// <summary>
    /// To shutdown sampling and release all allocated resources.
    /// After calling this method, startSampling() method MUST be called after calling this method to restart sampling.
    /// </summary>
    void StopSampling();
}
