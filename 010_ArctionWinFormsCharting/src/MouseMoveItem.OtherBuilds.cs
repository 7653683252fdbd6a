namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The moving item's drag state under the names the event markers, legend boxes, titles and annotations of
    /// other builds use (written for this build from those callers): its location in values (BP), whether the mouse
    /// has moved it (CP), where in the item it was grabbed (FCB, GCB) and how far it has been dragged (SO, TO).
    /// </summary>
    public partial class MouseMoveItem
    {
        /// <summary>Where a drag of the item started, and the item's own offset then (the older build's titles set them).</summary>
        internal int m_iDragStartX;
        internal int m_iDragStartY;
        internal int m_iStartWidgetX;
        internal int m_iStartWidgetY;

        internal ref PointDouble2D BP
        {
            get { return ref dLocation; }
        }

        internal bool CP
        {
            get { return hasBeenMoved; }
            set { hasBeenMoved = value; }
        }

        internal virtual float FCB
        {
            get { return dragCoordsX; }
            set { dragCoordsX = (int)value; }
        }

        internal virtual float GCB
        {
            get { return dragCoordsY; }
            set { dragCoordsY = (int)value; }
        }

        internal int SO
        {
            get { return grabCoordsX; }
            set { grabCoordsX = value; }
        }

        internal int TO
        {
            get { return grabCoordsY; }
            set { grabCoordsY = value; }
        }

        /// <summary>Where the item was when a drag started.</summary>
        internal virtual int QO
        {
            get { return m_iStartWidgetX; }
            set { m_iStartWidgetX = value; }
        }

        internal virtual int RO
        {
            get { return m_iStartWidgetY; }
            set { m_iStartWidgetY = value; }
        }

        /// <summary>The dragged place as fractions of the chart's width (UO) and height (YO) less the right and
        /// bottom margins (a title in a side margin: UO is the fraction of that margin).</summary>
        internal float UO;
        internal float YO;

        /// <summary>The dragged item lies in the left margin (VO), in the right margin (WO), between the top and
        /// bottom margins (XO).</summary>
        internal bool VO;
        internal bool WO;
        internal bool XO;
    }
}
