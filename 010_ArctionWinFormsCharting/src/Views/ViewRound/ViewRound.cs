using Arction.WinForms.Charting;

namespace Arction.WinForms.Charting.Views.ViewRound
{
    /// <summary>
    /// SeriesTitleMouseMovedEventArgs
    /// </summary>
    public class SeriesTitleMouseMovedEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Series
        /// </summary>
        public MouseMoveItem Series;
    }

    /// <summary>
    /// BeforePropChangeEventArgs
    /// </summary>
    public class BeforePropChangeEventArgs<T> : ChartEventArgs
    {
        /// <summary>
        /// Cancel
        /// </summary>
        public bool Cancel;

        /// <summary>
        /// OldValue
        /// </summary>
        public T OldValue;

        /// <summary>
        /// NewValue
        /// </summary>
        public T NewValue;

        /// <summary>
        /// The constructor is internal, so only this assembly creates these arguments. Public
        /// subclasses inherit it without adding their own constructor.
        /// </summary>
        internal BeforePropChangeEventArgs()
        {
        }
    }

    /// <summary>
    /// BeforePanningRoundEventArgs
    /// </summary>
    public class BeforePanningRoundEventArgs : BeforePropChangeEventArgs<PointUnitCircle>
    {
    }

    /// <summary>
    /// BeforeZoomingRoundEventArgs
    /// </summary>
    public class BeforeZoomingRoundEventArgs : BeforePropChangeEventArgs<float>
    {
    }

    /// <summary>
    /// AfterPropChangeEventArgs
    /// </summary>
    public class AfterPropChangeEventArgs<T> : ChartEventArgs
    {
        /// <summary>
        /// Cancel
        /// </summary>
        public bool CancelRendering;

        /// <summary>
        /// OldValue
        /// </summary>
        public T OldValue;

        /// <summary>
        /// NewValue
        /// </summary>
        public T NewValue;

        /// <summary>
        /// As with BeforePropChangeEventArgs, only this assembly can construct these arguments.
        /// </summary>
        internal AfterPropChangeEventArgs()
        {
        }
    }
}
