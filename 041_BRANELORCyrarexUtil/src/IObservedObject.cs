using System;

namespace BRANELOR.Cyrarex.Util
{
    /// <summary>
    /// An object that tells its observers when it changed.
    /// </summary>
    public interface IObservedObject
    {
        event EventHandler ObserverNotification;

        bool IsObserverRefreshing { get; set; }
    }
}
