using System;

namespace Arction.WPF.SignalTools
{
    /// <summary>
    /// Delegate for <see cref="IDataSource.Started"/> event.
    /// </summary>
    public delegate void StartedEventHandler(StartedEventArgs args);
}
