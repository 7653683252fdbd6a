using System;
using System.Linq;

namespace Arction.WPF.SignalTools
{
    /// <summary>
    /// IDataSource interface
    /// </summary>
    public interface IDataSource
    {
        /// <summary>
        /// DataGeneratedEventHandler for <see cref="IDataSource.DataGenerated"/>event.
        /// </summary>
        event DataGeneratedEventHandler DataGenerated;
        /// <summary>
        /// StartedEventHandler for <see cref="IDataSource.Started"/> event.
        /// </summary>
        event StartedEventHandler Started;
        /// <summary>
        /// StoppedEventHandler for <see cref="IDataSource.Stopped"/> event.
        /// </summary>
        event StoppedEventHandler Stopped;

        /// <summary>
        /// Method for connecting other objects to this.
        /// </summary>
        /// <param name="target">The target where to connect.</param>
        /// <param name="dataGenerated">DataGeneratedEventHandler for DataGenerated event.</param>
        /// <param name="started">StartedEventHandler for Started event.</param>
        /// <param name="stopped">StoppedEventHandler for Stopped event.</param>
        /// <returns>True if ok, false otherwise.</returns>
        bool Connect(object target, DataGeneratedEventHandler dataGenerated, StartedEventHandler started, StoppedEventHandler stopped);

        /// <summary>
        /// Method to disconnect this object from other objects.
        /// </summary>
        /// <param name="target">The target where to disconnect.</param>
        /// <returns>True if ok, false otherwise.</returns>
        bool Disconnect(object target);
    }

    /// <summary>
    /// IFileDataSource interface
    /// </summary>
    public interface IFileDataSource : IDataSource
    {
        /// <summary>
        /// EndOfFileEventHandler for <see cref="IFileDataSource.EndOfFile"/> event.
        /// </summary>
        event EndOfFileEventHandler EndOfFile;

        /// <summary>
        /// MarkerReadEventHandler for <see cref="IFileDataSource.MarkerRead"/> event.
        /// </summary>
        event MarkerReadEventHandler MarkerRead;

        /// <summary>
        /// Method for connecting other objects to this.
        /// </summary>
        /// <param name="target">The target where to connect.</param>
        /// <param name="dataGenerated">DataGeneratedEventHandler for DataGenerated event.</param>
        /// <param name="started">StartedEventHandler for Started event.</param>
        /// <param name="stopped">StoppedEventHandler for Stopped event.</param>
        /// <param name="endOfFile">EndOfFileEventHandler for EndOfFile event.</param>
        /// <param name="markerRead">MarkerReadEventHandler for MarkerRead event.</param>
        /// <returns></returns>
        bool Connect(object target, DataGeneratedEventHandler dataGenerated, StartedEventHandler started, StoppedEventHandler stopped, EndOfFileEventHandler endOfFile, MarkerReadEventHandler markerRead);
    }

    /// <summary>
    /// IWaveFormComponent interface
    /// </summary>
    public interface IWaveFormComponent
    {
        /// <summary>
        /// PropertyChanged event.
        /// </summary>
        event ChangedEventHandler PropertyChanged;
        /// <summary>
        /// Get/Set id for this IWaveFormComponent
        /// </summary>
        Guid Id { get; set; }
        /// <summary>
        /// Method for making copies of this.
        /// </summary>
        /// <returns>IWaveFormComponent</returns>
        IWaveFormComponent CreateCopy();
    }
}
