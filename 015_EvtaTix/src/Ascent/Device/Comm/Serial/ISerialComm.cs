namespace EvtaTix.Ascent.Device.Comm.Serial;

using System;
using System.Threading;
using System.Collections.Generic;

using EvtaTix.Ascent.Device.Enums;

/// <summary>
///  An basic interface for serial port communications devices.  A derived class
///  <see cref="Utility.VirtualSerialComm"/> provides an emulation of a serial port implementation
///  that can be used for debugging both client and host code in the absence of a real
///  device.
/// </summary>
/// <remarks>
///  This interface class imitates the serial port programming model in use
///  by a popular EvtaTix device where attempts to read data that is not available 
///  will time-out.  By providing an interface class, we should be able to ease
///  the pain of upgrading communications libraries and providing support for
///  alternate communications methods such as USB, TCP, Bluetooth.
/// </remarks>
public interface ISerialComm : IDisposable
{
    /// <summary>
    ///  Property for setting/getting serial port setup parameters.
    /// </summary>
    /// <remarks>
    ///  Setup parameters can only be modified while the port is not open.
    /// </remarks>
    SerialSetup Setup { get; set; }

    /// <summary>
    ///  Get whether the serial port is in the open state
    /// </summary>
    bool IsOpen { get; }

    /// <summary>
    /// Get the configured port name.
    /// </summary>
    string PortName { get; }

    /// <summary>
    /// Get the configured port number.
    /// </summary>
    int PortNum { get; }

    /// <summary>
    /// Property that returns the number of bytes in the receive buffer
    /// </summary>
    int RxCount { get; }

    /// <summary>
    ///  Get or sets the ticks between writing transmit bytes.  You can use this
    ///  to add a delay between transmit bytes to ensure that the receiver has a
    ///  chance to respond.  Some devices like the Alex board has a Rx interrupt
    ///  handler that essentially drops received characters when the transmitter
    ///  is active and without this delay we would not be able to talk to the
    ///  board.
    /// 
    ///  If the Tx Delay is used, it can introduce delays into flushing operations
    ///  depending on the number of bytes that need to be flushed.
    /// </summary>
    int TicksBetweenTxBytes { get; set; }

    /// <summary>
    /// Get/set the DTR (Data Terminal Ready) serial port control signal.  
    /// This property is ignored by
    /// the simulation <see cref="EvtaTix.Ascent.Utility.VirtualSerialComm">VirtualSerialComm</see> class.
    /// </summary>
    bool DtrEnable { get; set; }

    /// <summary>
    /// Get/set the RTS (Request to Send) serial port control signal.  
    /// This property is ignored by
    /// the simulation <see cref="EvtaTix.Ascent.Utility.VirtualSerialComm">VirtualSerialComm</see> class.
    /// </summary>
    bool RtsEnable { get; set; }

    /// <summary>
    /// Get or set the last VWFAErrorId we encountered.
    /// This allows the encountered errors to be known in the IDisposable.Dispose()
    /// or the user should call OpenCommLog and Close in a try-finally or try/catch to know an error occured.
    /// The ClearCommErrors method can be used to clear the pending CommError.
    /// </summary>
    VWFAErrorId CommError { get; set; }

    /// <summary>
    /// Open the logging of all TX and RX serial byte traffic.
    /// </summary>
    /// <param name = "logFilePath">The path of the file to save the traffic in.</param>
    /// <param name = "maxEntries">The maximum number of lines to save in the file.</param>
    void OpenCommLog(string logFilePath, int? maxEntries);

    /// <summary>
    /// Attempt to open the serial port with the arugments selected in the <b>INI File</b> of the application.
    /// </summary>
    /// <returns>The result of the Open operation.  This is an integer error response (VWFA_ERRORID).</returns>
    /// <remarks>
    ///  This method will clear out any pending Receive data.
    /// </remarks>
    VWFAErrorId Open();

    /// <summary>
    /// Clear any errors that may be remaining in the underlying Serial Port driver.
    /// </summary>
    void ClearCommErrors();

    /// <summary>
    /// Empty the receive data buffer.
    ///
    /// Can be used to clear the buffer of pending Rx serial data in an error scenario where there is serial data that is not being consumed.
    /// </summary>
    /// <returns>The result of the flush operation.  This is an error code response (VWFA_ERRORID enum).</returns>
    VWFAErrorId FlushRxBuffer();

    /// <summary>
    /// Clears out any pending Rx serial data
    /// </summary>
    /// <param name = "numBytesFlushed">The number of bytes that were flushed during the operation.</param>
    /// <returns>The result of the flush operation.  This is an error code response (VWFA_ERRORID enum).</returns>
    VWFAErrorId FlushRxBuffer(out int numBytesFlushed);

    /// <summary>
    /// Clear the receive data buffer by flushing out to a specific number of bytes, blocking
    /// until the requested number of bytes are flushed, the byte found, or until the
    /// time limit is reached.  If sufficient bytes are already available, this method
    /// will return immediately.  If a device is not responding, this method will
    /// always take approximately the requested timeout period to return.  This behavior
    /// differs from the ReadData method because it unblocks any time data is available.
    /// </summary>
    /// <param name = "numBytesToFlush">The number of bytes to block to flush the buffer to.  This can be modified if the method is unsuccessful in flushing that many bytes prior to a timeout.</param>
    /// <param name = "timeout">Timeout in milliseconds to wait before returning an error code.</param>
    /// <param name = "numBytesFlushed">The number of bytes that were actually flushed.</param>
    /// <returns>The result of the flush operation.  This is an error code response (VWFA_ERRORID enum).</returns>
    VWFAErrorId FlushRxBuffer(int numBytesToFlush, int timeout, CancellationToken cancelToken, out int numBytesFlushed);

    /// <summary>
    /// Clear the receive data buffer by flushing out to a termination byte or a timeout,  blocking
    /// until the requested termination byte or an error condition occurs.  If a device is not
    /// responding, this method will take approximately the requested timeout period to return.
    /// </summary>
    /// <param name = "termByte">Termination byte to search for while flusing the receive data buffer.
    ///  <see cref = "FlushRxBufferTo(byte[], int, int, int, CancellationToken, out bool)">FlushRxBufferTo(array, count, timeout, out isTermByteMatched)</see></param>
    ///  <param name = "timeout">Timeout in milliseconds to wait before returning an error code.</param>
    ///  <param name = "termMatched">When true, indicates that the termination byte was found and no error occured before the timeout.</param>
    /// <returns>The result of the flush operation.</returns>
    VWFAErrorId FlushRxBufferTo(byte termByte, int timeout, CancellationToken cancelToken, out bool termMatched);

    /// <summary>
    /// Clear the receive data buffer by flushing out to a termination byte or a timeout,  blocking
    /// until the requested termination byte or an error condition occurs.  If a device is not
    /// responding, this method will take approximately the requested timeout period to return.
    /// </summary>
    /// <param name = "termBytes">Termination byte array to search for while flusing the receive data buffer.
    ///  <see cref = "FlushRxBufferTo(byte[], int, int, int, CancellationToken, out bool)">FlushRxBufferTo(array, count, timeout, out isTermByteMatched)</see></param>
    ///  <param name = "timeout">Timeout in milliseconds to wait before returning an error code.</param>
    ///  <param name = "termMatched">When true, indicates that the termination bytes were found and no error occured before the timeout.</param>
    /// <returns>The result of the flush operation.</returns>
    VWFAErrorId FlushRxBufferTo(byte[] termBytes, int numTermBytes, int timeout, CancellationToken cancelToken, out bool termMatched);
	
    /// <summary>
    /// Clear the receive data buffer by flushing out to a termination byte or a timeout,  blocking
    /// until the requested termination byte or an error condition occurs.  If a device is not
    /// responding, this method will take approximately the requested timeout period to return.
    /// </summary>
    /// <param name = "termBytes">Termination byte array to search for while flusing the receive data buffer.
    ///  <see cref = "FlushRxBufferTo(byte[], int, int, CancellationToken, out bool)">FlushRxBufferTo(array, count, timeout, out isTermByteMatched)</see></param>
    ///  <param name = "termOffset">Offset into termBytes to start reading in the byte(s) that are to be matched for the flush terminator.</param>
    ///  <param name = "timeout">Timeout in milliseconds to wait before returning an error code.</param>
    ///  <param name = "termMatched">When true, indicates that the termination bytes were found and no error occured before the timeout.</param>
    /// <returns>The result of the flush operation.</returns>
    VWFAErrorId FlushRxBufferTo(byte[] termBytes, int termOffset, int numTermBytes, int timeout, CancellationToken cancelToken, out bool termMatched);

    /// <summary>
    /// Receive data from the device, blocking until the request number of bytes have been read, 
    /// or an error condition occurs.  If sufficient bytes are already available, this method
    /// will return immediately.
    /// </summary>
    /// <param name = "bytesRead">Array that the results are stored in.</param>
    /// <param name = "numBytesToRead">Number of requested bytes to read.  The number of requested bytes to read, if this number of bytes are not available by the timeout, however, then the method will return numBytesRead &lt; numBytesToRead.</param>
    /// <param name = "timeout">Timeout in milliseconds from the start of this method to wait for numBytes to become available.</param>
    /// <param name = "totalBytesRead">Returns the total number of bytes read.</param>
    /// <returns>The result of the operation.  This is an error code response (VWFA_ERRORID enum).</returns>
    /// <remarks>
    /// This method will throw an exception if the caller requests more bytes than the
    /// desiredNumBytes.
    /// </remarks>
    VWFAErrorId ReadData(byte[] bytesRead, int numBytesToRead, int timeout, CancellationToken cancelToken, out int totalBytesRead);

    /// <summary>
    /// Receive data from the device, blocking until the request number of bytes have been read, 
    /// or an error condition occurs.  If sufficient bytes are already available, this method
    /// will return immediately.
    /// </summary>
    /// <param name = "bytesRead">Array that the results are stored in.</param>
    /// <param name = "bytesReadOffset">Offset into the bytesRead array to start storing the bytes in.</param>
    /// <param name = "numBytesToRead">Number of requested bytes to read.  The number of requested bytes to read, if this number of bytes are not available by the timeout, however, then the method will return numBytesRead &lt; numBytesToRead.</param>
    /// <param name = "timeout">Timeout in milliseconds from the start of this method to wait for numBytes to become available.</param>
    /// <param name = "totalBytesRead">Returns the total number of bytes read.</param>
    /// <returns>The result of the operation.  This is an error code response (VWFA_ERRORID enum).</returns>
    /// <remarks>
    /// This method will throw an exception if the caller requests more bytes than the
    /// desiredNumBytes.
    /// </remarks>
    VWFAErrorId ReadData(byte[] bytesRead, int bytesReadOffset, int numBytesToRead, int timeout, CancellationToken cancelToken, out int totalBytesRead);

    /// <summary>
    /// Receive data from the device, discarding all data read before the terminator character until
    /// the termByte is found, or an error occurs.  This method is actually a specialized case of
    /// ReadDataTo(array[], int, int, out bool) where the array being searched is only one character.
    ///
    /// If sufficient bytes are already available, this method will return immediately.
    /// </summary>
    /// <param name = "termByte">Terminator byte to search for while searching for received data transaction.</param>
    /// <param name = "timeout">Timeout in milliseconds from the start of this method to wait for numBytes to become available.</param>
    /// <param name = "bytesRead">A list of the bytes that were read up to and including the termChr.</param>
    /// <param name = "termMatched">Set to true if the terminator byte is matched.</param>
    /// <returns>The result of the operation.  This is an error code response (VWFA_ERRORID enum).</returns>
    VWFAErrorId ReadDataTo(byte termByte, int timeout, CancellationToken cancelToken, out List<byte> bytesRead, out bool termMatched);

    /// <summary>
    /// Receive data from the device, discarding all data read before the terminator character until
    /// the termByte is found, or an error occurs.  This method is actually a specialized case of
    /// ReadDataTo(array[], int, int, out bool) where the array being searched is only one character.
    ///
    /// If sufficient bytes are already available, this method will return immediately.
    /// </summary>
    /// <param name = "termBytes">Terminator byte array to search for while searching for the serial device protocol transaction end.</param>
    /// <param name = "timeout">Timeout in milliseconds from the start of this method to wait for numBytes to become available.</param>
    /// <param name = "bytesRead">A list of the bytes that were read up to and including the termChr.</param>
    /// <param name = "termMatched">Set to true if the terminator bytes are matched.</param>
    /// <returns>The result of the operation.  This is an error code response (VWFA_ERRORID enum).</returns>
    VWFAErrorId ReadDataTo(byte[] termBytes, int numTermBytes, int timeout, CancellationToken cancelToken, out List<byte> bytesRead, out bool termMatched);

    /// <summary>
    /// Receive data from the device, discarding all data read before the terminator character until
    /// the termByte is found, or an error occurs.  This method is actually a specialized case of
    /// ReadDataTo(array[], int, int, out bool) where the array being searched is only one character.
    ///
    /// If sufficient bytes are already available, this method will return immediately.
    /// </summary>
    /// <param name = "termBytes">Terminator byte array to search for while searching for the serial device protocol transaction end.</param>
    /// <param name = "termOffset">Offset into termBytes to start storing bytes.</param>
    /// <param name = "timeout">Timeout in milliseconds from the start of this method to wait for numBytes to become available.</param>
    /// <param name = "bytesRead">A list of the bytes that were read up to and including the termChr.</param>
    /// <param name = "termMatched">Set to true if the terminator bytes are matched.</param>
    /// <returns>The result of the operation.  This is an error code response (VWFA_ERRORID enum).</returns>
    VWFAErrorId ReadDataTo(byte[] termBytes, int termOffset, int numTermBytes, int timeout, CancellationToken cancelToken, out List<byte> bytesRead, out bool termMatched);

    /// <summary>
    /// Transmit data to the device, blocking until all data has completely transmitted, or
    /// an error occurs.
    /// </summary>
    /// <param name = "bytesToWrite">Array of bytes to transmit.</param>
    /// <param name = "numBytesToWrite">Number of bytes in array to transmit.</param>
    /// <returns>The result of the write operation.  This is an error code response (VWFA_ERRORID enum).</returns>
    VWFAErrorId WriteData(byte[] bytesToWrite, int numBytesToWrite);

    /// <summary>
    /// Transmit data to the device, blocking until all data has completely transmitted, or
    /// an error occurs.
    /// </summary>
    /// <param name = "bytesToWrite">Array of bytes to transmit.</param>
    /// <param name = "bytesToWriteOffset">Offset of the byte to start transmitting from.</param>
    /// <param name = "numBytesToWrite">Number of bytes in array to transmit.</param>
    /// <returns>The result of the write operation.  This is an error code response (VWFA_ERRORID enum).</returns>
    VWFAErrorId WriteData(byte[] bytesToWrite, int bytesToWriteOffset, int numBytesToWrite);

    /// <summary>
    /// Close a previously open serial port.  You can also just call Dispose on the interface object.
    /// </summary>
    void Close();
}
