using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.Views
{
    /// <summary>
    /// The legend box's state under the names its mouse objects, layouts and the chart's legend drawing use
    /// (written for this build from those callers): the sizes of its check boxes and series icons, the dragging
    /// state, the item under the mouse, and the axes its position is kept in.
    /// </summary>
    public partial class LegendBoxBase
    {
        /// <summary>The check box size before the DPI scale (PQ) and after it (RQ), and its border width (QQ).</summary>
        internal int PQ = 15;
        internal int RQ = 15;
        internal int QQ = 1;

        /// <summary>The size of a series icon.</summary>
        internal int SQ = 20;
        internal int TQ = 10;

        /// <summary>Smallest size the box can be given by the mouse.</summary>
        internal static int HR = 20;
        internal static int IR = 20;

        /// <summary>The entry the mouse acted on last, and the entry moved or highlighted with it.</summary>
        internal object m_mouseEventTarget;
        internal object m_movedItem;

        /// <summary>True when the box is to be drawn again because of the mouse.</summary>
        internal bool m_bGraphicsInvalidationNeeded;

        /// <summary>Where a drag started and how far it has moved the box.</summary>
        internal int m_iDraggingStartPositionX;
        internal int m_iDraggingStartPositionY;
        internal int m_iOffsetPositionX;
        internal int m_iOffsetPositionY;
        internal bool m_bOffsetPositionChanged;

        /// <summary>The axes the box's dragged position is kept in (the view's first axes when null).</summary>
        internal AxisX m_axisX;
        internal AxisY m_axisY;
        internal AxisPolar m_axisPolar;

        /// <summary>The box's dragged position in the axes' values.</summary>
        internal PointDouble2D m_pointDragValueOffset;

        internal void KFC(LegendBoxPosition position)
        {
            SetPosition(position);
        }
    }
}
