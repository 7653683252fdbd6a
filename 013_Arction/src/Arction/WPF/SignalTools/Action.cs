using System;

namespace Arction.WPF.SignalTools
{
    /// <summary>
    /// Parameterless action delegate.
    /// </summary>
    public delegate void Action();
}
