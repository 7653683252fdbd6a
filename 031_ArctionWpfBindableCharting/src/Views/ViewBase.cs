using System;

namespace Arction.Wpf.BindableCharting.Views
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the base of the chart's views.
    /// </summary>
    [Serializable]
    public abstract class ViewBase : ChartNode
    {
        protected ViewBase(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a two-dimensional view, which
    /// the mouse zooms and pans.
    /// </summary>
    [Serializable]
    public abstract class View2D : ViewBase
    {
        /// <summary>
        /// What the mouse is doing to the view.
        /// </summary>
        public enum OperationState
        {
            None,
            ZoomSelecting,
            Zoomed,
        }

        /// <summary>
        /// The states a zoom leaves the view in.
        /// </summary>
        internal static class ZoomPanStates
        {
            internal const OperationState None = OperationState.None;
            internal const OperationState Zoomed = OperationState.Zoomed;
        }

        internal OperationState ZoomPanState;

        protected View2D(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Ends the zoom or pan the mouse is doing.
        /// </summary>
        internal virtual void StopPanOrZoom()
        {
            ZoomPanState = OperationState.None;
        }
    }
}
