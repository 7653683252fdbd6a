using System;
using System.Windows;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// ChartEventArgs is a base class of all event handler/listener argument classes for the charting engine.
    /// </summary>
    public class ChartEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ChartEventArgs()
        {
        }
    }
}
