using System;

namespace Arction.WPF.SignalTools
{
    /// <summary>
    /// Delegate for <see cref="IFileDataSource.EndOfFile"/> event.
    /// </summary>
    public delegate void EndOfFileEventHandler();
}
