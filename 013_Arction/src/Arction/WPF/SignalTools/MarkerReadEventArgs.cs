using Arction.WPF.SignalTools;

namespace Arction.WPF.SignalTools
{
    /// <summary>
    /// Arguments for <see cref="MarkerReadEventHandler"/> -delegate.
    /// </summary>
    public delegate void MarkerReadEventHandler(MarkerReadEventArgs args);
}
