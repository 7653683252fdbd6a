using System;

namespace Arction.Wpf.BindableCharting.Axes
{
    /// <summary>
    /// Event argument for <see cref="AxisCyclic.SupplyCustomAmplitudeString"/>.
    /// </summary>
    public class SupplyCustomAmplitudeStringEventArgs : ChartEventArgs
    {
        /// <summary>
        /// The value of amplitude axis.
        /// </summary>
        public double Value;

        /// <summary>
        /// The manually defined amplitude value as string.
        /// </summary>
        public string ValueAsString;

        /// <summary>
        /// Initializes a new instance of <see cref="SupplyCustomAmplitudeStringEventArgs"/>.
        /// </summary>
        public SupplyCustomAmplitudeStringEventArgs()
        {
            // NaN marks that no amplitude value has been assigned yet, so a handler can tell an
            // unset value apart from a real zero.
            Value = Double.NaN;
            // Starts as an empty string rather than null, so handlers can append to or read the
            // text without a null check.
            this.ValueAsString = "";
        }
    }
}
