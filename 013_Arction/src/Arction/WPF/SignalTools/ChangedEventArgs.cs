using System;

namespace Arction.WPF.SignalTools
{
    /// <summary>
    /// Arguments for <see cref="ChangedEventHandler"/> -delegate.
    /// </summary>
    public delegate void ChangedEventHandler(object sender, EventArgs args);
}
