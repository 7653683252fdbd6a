namespace Arction.Wpf.Charting.Axes
{
    using System;

    /// <summary>
    /// Range changing base event args.
    /// </summary>
    public abstract class RangeChangedBaseEventArgs
        : ChartEventArgs
    {
        /// <summary>
        /// Indicates if rendering should be cancelled.
        /// </summary>
        public bool CancelRendering;

        /// <summary>
        /// New range minimum that updated.
        /// </summary>
        public double NewMin;
        /// <summary>
        /// New range maximum that updated.
        /// </summary>
        public double NewMax;
        /// <summary>
        /// Constructor.
        /// </summary>
        public RangeChangedBaseEventArgs()
        {
            // Rendering proceeds unless a handler sets this to true.
            CancelRendering = false;
            // Both bounds start as NaN, so any comparison against them is false until the raiser
            // assigns real values.
            NewMax = double.NaN;
            NewMin = double.NaN;
        }
    }
    /// <summary>
    /// Range changed event args.
    /// </summary>
    public class RangeChangedEventArgs : RangeChangedBaseEventArgs
    {
        /// <summary>
        /// Range that changed.
        /// </summary>
        public AxisBase Axis;
        /// <summary>
        /// Constructor.
        /// </summary>
        public RangeChangedEventArgs()
            :
            base()
        {
            // Null until the raiser assigns the axis whose range changed.
            Axis = null;
        }
    }
    /// <summary>
    /// Range changed event args for polar charts.
    /// </summary>
    public class RangeChangedPolarEventArgs : RangeChangedBaseEventArgs
    {
        /// <summary>
        /// Axis that changed.
        /// </summary>
        public AxisPolarBase Axis;
        /// <summary>
        /// Constructor.
        /// </summary>
        public RangeChangedPolarEventArgs()
            :
            base()
        {
            // Null until the raiser assigns the polar axis.
            Axis = null;
        }
    }

    /// <summary>
    /// Range changed event args for smith chart.
    /// </summary>
    public class RangeChangedSmithEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Indicates if rendering should be cancelled.
        /// </summary>
        public bool CancelRendering;

        /// <summary>
        /// Updated axis.
        /// </summary>
        public AxisSmithBase Axis;
        /// <summary>
        /// New reference value
        /// </summary>
        public double NewReferenceValue;
        /// <summary>
        /// Only code in this assembly can create it, and the axis and reference value are always
        /// supplied at construction.
        /// </summary>
        internal RangeChangedSmithEventArgs(AxisSmithBase axis, double newReferenceValue)
        {
            Axis = axis;
            NewReferenceValue = newReferenceValue;
            // Unlike the range args, this class does not derive from RangeChangedBaseEventArgs, so
            // it sets its own cancel flag; rendering proceeds unless a handler sets it to true.
            CancelRendering = false;
        }
    }
}
