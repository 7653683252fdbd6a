namespace Arction.Wpf.Charting.Views
{
    /// <summary>
    /// Base of the two-dimensional views (XY, polar, Smith).
    /// </summary>
    public abstract partial class View2D : ViewBase
    {
        /// <summary>
        /// Kind of object a mouse action hits.
        /// </summary>
        public enum ObjectType
        {
            Axis = 0,
            Series = 1,
            LegendBox = 2,
            Sectors = 3
        }

        // The zoom/pan state, written from the view code that sets and tests it. The sources spell it six
        // ways; the values follow the order of the older chart's state letters (A, C, F, H, I, J, K, L):
        // a zoom rectangle is drawn (F) and ends in a zoom (H); a zoom by factor or wheel (I); a pan goes
        // through its start (J), the move (K) and its end (L); a touch gesture (C); idle (A).

        /// <summary>
        /// Zoom/pan state of the view.
        /// </summary>
        internal enum ZoomPanStates
        {
            None = 0,
            Gesture = 1,
            ZoomRectangle = 2,
            Zoomed = 3,
            ZoomedByFactor = 4,
            PanInit = 5,
            Pan = 6,
            Panned = 7,
        }

        // 025's letters.
        internal static class IK
        {
            internal const ZoomPanStates A = ZoomPanStates.None;
            internal const ZoomPanStates C = ZoomPanStates.Gesture;
            internal const ZoomPanStates F = ZoomPanStates.ZoomRectangle;
            internal const ZoomPanStates H = ZoomPanStates.Zoomed;
            internal const ZoomPanStates I = ZoomPanStates.ZoomedByFactor;
            internal const ZoomPanStates J = ZoomPanStates.PanInit;
            internal const ZoomPanStates K = ZoomPanStates.Pan;
            internal const ZoomPanStates L = ZoomPanStates.Panned;
        }

        // The view base's names (mouse handling).
        internal static class AxesZoomPanStatus
        {
            internal const ZoomPanStates None = ZoomPanStates.None;
            internal const ZoomPanStates ZoomBoxStart = ZoomPanStates.ZoomRectangle;
            internal const ZoomPanStates ZoomBoxStop = ZoomPanStates.Zoomed;
            internal const ZoomPanStates PanInit = ZoomPanStates.PanInit;
            internal const ZoomPanStates MouseUp = ZoomPanStates.Panned;
        }

        internal static class ZoomPanStateKind
        {
            internal const ZoomPanStates None = ZoomPanStates.None;
            internal const ZoomPanStates RectangleZooming = ZoomPanStates.ZoomRectangle;
            internal const ZoomPanStates ZoomedOrPanned = ZoomPanStates.Zoomed;
        }

        internal static class ZoomPanStateType
        {
            internal const ZoomPanStates ZoomMouseWheel = ZoomPanStates.ZoomedByFactor;
        }

        internal static class ZoomPanType
        {
            internal const ZoomPanStates Gesture = ZoomPanStates.Gesture;
        }

        // 011's names (field dttco).
        internal static class vtenj
        {
            internal const ZoomPanStates nnbvn = ZoomPanStates.None;
            internal const ZoomPanStates nnbvo = ZoomPanStates.Gesture;
            internal const ZoomPanStates nnbvp = ZoomPanStates.ZoomRectangle;
            internal const ZoomPanStates nnbvq = ZoomPanStates.Zoomed;
            internal const ZoomPanStates nnbvr = ZoomPanStates.ZoomedByFactor;
            internal const ZoomPanStates nnbvs = ZoomPanStates.PanInit;
            internal const ZoomPanStates nnbvt = ZoomPanStates.Pan;
            internal const ZoomPanStates nnbvu = ZoomPanStates.Panned;
        }

        /// <summary>
        /// What the user is doing with the view, as 011's frame code asks it.
        /// </summary>
        internal enum InteractionState
        {
            Idle = 0,
            Zooming = 1,
            Panning = 2,
        }

        /// <summary>
        /// Bitmap the view is drawn into when drawn through GDI (chart size; the chart's drawing code makes it).
        /// </summary>
        internal System.Drawing.Bitmap m_bitmapForm;

        private ZoomPanStates m_zoomPanState = ZoomPanStates.None;

        /// <summary>
        /// The zoom/pan state. Leaving the zoom rectangle frees what was drawn for it.
        /// </summary>
        internal ZoomPanStates ZoomPanState
        {
            get { return m_zoomPanState; }
            set
            {
                if (m_zoomPanState == value)
                    return;
                if (m_zoomPanState == ZoomPanStates.ZoomRectangle)
                    FreeZoomDrawData();
                m_zoomPanState = value;
            }
        }

        internal ZoomPanStates dttco
        {
            get { return ZoomPanState; }
            set { ZoomPanState = value; }
        }

        internal InteractionState m_interactionState
        {
            get
            {
                switch (m_zoomPanState)
                {
                    case ZoomPanStates.ZoomRectangle:
                    case ZoomPanStates.ZoomedByFactor:
                    case ZoomPanStates.Gesture:
                        return InteractionState.Zooming;
                    case ZoomPanStates.PanInit:
                    case ZoomPanStates.Pan:
                        return InteractionState.Panning;
                    default:
                        return InteractionState.Idle;
                }
            }
        }

        protected View2D()
        {
        }

        protected View2D(LightningChart owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Creates the view's zoom/pan options; each view creates its own kind.
        /// </summary>
        protected virtual void CreateZoomPanOptions()
        {
            // The base has no options of its own: each view (XY, polar, Smith) overrides this and makes its own kind.
        }

        /// <summary>
        /// Frees what was drawn for the zoom rectangle; the views free their own.
        /// </summary>
        protected virtual void FreeZoomDrawData()
        {
            // The base keeps no zoom drawing: each view frees the zoom rectangles it made (its override).
        }

        /// <summary>
        /// Returns to the idle zoom/pan state.
        /// </summary>
        internal virtual void ResetZoomPanning()
        {
            ZoomPanState = ZoomPanStates.None;
        }

        /// <summary>
        /// Whether a zoom or pan is going on.
        /// </summary>
        internal virtual bool FHC()
        {
            return ZoomPanState != ZoomPanStates.None;
        }

        /// <summary>
        /// Ends a pan: the panning state goes back to idle (011's name).
        /// </summary>
        internal virtual void tfaff()
        {
            if (ZoomPanState == ZoomPanStates.Pan)
                ZoomPanState = ZoomPanStates.None;
        }
    }
}
