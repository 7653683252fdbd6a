namespace Arction.Wpf.BindableCharting.Axes
{
    /// <summary>
    /// Base event argument for <see cref="RangeChangedEventArgs"/> and <see cref="RangeChangedPolarEventArgs"/>.
    /// </summary>
    public abstract class RangeChangedBaseEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Gets or sets if default rendering of the axis is cancelled. False by default.
        /// </summary>
        public bool CancelRendering;

        /// <summary>
        /// Gets or sets the new maximum value on the axis.
        /// </summary>
        public double NewMax;

        /// <summary>
        /// Gets or sets the new minimum value on the axis.
        /// </summary>
        public double NewMin;

        /// <summary>
        /// Initializes a new instance of <see cref="RangeChangedBaseEventArgs"/>.
        /// </summary>
        public RangeChangedBaseEventArgs()
        {
            // Rendering goes ahead unless a handler sets this flag, so raising the event with no
            // subscribers keeps the default drawing.
            this.CancelRendering = false;

            // Both bounds start as NaN to mark them as unset; the constructor does not check that
            // NewMin is at most NewMax.
            NewMax = double.NaN;
            NewMin = double.NaN;
        }
    }

    /// <summary>
    /// Event arguments for events RangeChanged and RangeChanging.
    /// </summary>
    public class RangeChangedEventArgs : RangeChangedBaseEventArgs
    {
        /// <summary>
        /// Gets the Axis whose range changed.
        /// </summary>
        public AxisBase Axis;

        /// <summary>
        /// Initializes a new instance of <see cref="RangeChangedEventArgs"/>.
        /// </summary>
        public RangeChangedEventArgs()
        {
            // Runs after the base constructor, so the range fields are already NaN and
            // CancelRendering is false here.
            Axis = null;
        }
    }

    /// <summary>
    /// Event argument for <see cref="AxisPolarBase.RangeChanged"/>-event.
    /// </summary>
    public class RangeChangedPolarEventArgs : RangeChangedBaseEventArgs
    {
        /// <summary>
        /// Gets the Axis whose range changed.
        /// </summary>
        public AxisPolarBase Axis;

        /// <summary>
        /// Initializes a new instance of <see cref="RangeChangedPolarEventArgs"/>.
        /// </summary>
        public RangeChangedPolarEventArgs()
        {
            // Runs after the base constructor, so the range fields are already NaN and
            // CancelRendering is false here.
            Axis = null;
        }
    }

    /// <summary>
    /// Event argument for <see cref="AxisSmithBase.ZoomingAtMouse"/>-event.
    /// </summary>
    public class RangeChangedSmithEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Gets or sets if default rendering of the axis is cancelled. False by default.
        /// </summary>
        public bool CancelRendering;
        /// <summary>
        /// Reference to the axis that changed.
        /// </summary>
        public AxisSmithBase Axis;
        /// <summary>
        /// The Reference value after the change.
        /// </summary>
        public double NewReferenceValue;

        /// <summary>
        /// This class does not derive from RangeChangedBaseEventArgs and has no min or max; it
        /// carries a single reference value, and only code in this assembly can create it.
        /// </summary>
        internal RangeChangedSmithEventArgs(AxisSmithBase axis, double newReferenceValue)
        {
            // Set explicitly so default rendering goes ahead unless a handler cancels it, matching
            // the other range events.
            this.CancelRendering = false;
            this.Axis = axis;
            this.NewReferenceValue = newReferenceValue;
        }
    }
}
