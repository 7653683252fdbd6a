namespace Arction.WPF.SignalTools
{
    /// <summary>
    /// Arguments for <see cref="StoppedEventHandler"/> -delegate.
    /// </summary>
    public delegate void StoppedEventHandler();
}
