using Arction.WPF.SignalTools;

namespace Arction.WPF.SignalTools
{
    /// <summary>
    /// Arguments for <see cref="DataGeneratedEventHandler"/> -delegate.
    /// </summary>
    public delegate void DataGeneratedEventHandler(DataGeneratedEventArgs args);
}
