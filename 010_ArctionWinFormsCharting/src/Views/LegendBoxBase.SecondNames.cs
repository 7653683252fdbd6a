using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.Views
{
    /// <summary>
    /// The legend box's state under the names its mouse objects, layouts and the chart's legend drawing use
    /// (written for this build from those callers): the sizes of its check boxes and series icons, the dragging
    /// state, the item under the mouse, and the axes its position is kept in.
    /// </summary>
    public partial class LegendBoxBase : IChartOwner
    {
        /// <summary>The check box size before the DPI scale (PQ) and after it (RQ), and its border width (QQ).</summary>
        internal int PQ = 15;
        internal int RQ = 15;
        internal int QQ = 1;

        /// <summary>The size of a series icon.</summary>
        internal int SQ = 20;
        internal int TQ = 10;

        /// <summary>
        /// The scrollers of another build's legend box (a check box scroller and an item scroller) that the view's mouse
        /// handling gives an event to first. This build's box scrolls with its scroll bars, mouse items of their own,
        /// so it has neither: these stay null and the view handles the box as any other item.
        /// </summary>
        internal object m_CheckBoxScroller;
        internal object m_itemScroller;

        internal void HandleMouseOveredItemInCheckBoxScrollerClick(MouseEventType eventType)
        {
            // Called only for a box with a check box scroller, which this build's boxes never have (see above).
        }

        internal void HandleMouseOveredItemInScroller()
        {
            // Called only for a box with an item scroller, which this build's boxes never have (see above).
        }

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

        internal virtual void KFC(LegendBoxPosition position)
        {
            SetPosition(position);
        }

        /// <summary>The box's height (CR) and width (BR) have been set, by its content or by the mouse.</summary>
        internal bool CR;
        internal bool BR;

        /// <summary>The box's last computed place.</summary>
        internal int YQ;
        internal int XQ;

        /// <summary>The box's last measured width and height.</summary>
        internal int ZQ;
        internal int AR;

        /// <summary>True when the box lists category headings (the views' legend boxes with categorization say).</summary>
        internal virtual bool JFC()
        {
            return IsAnyCategorization();
        }

        /// <summary>JFC under the 3D legend box's name (and PropertyJump, the XY legend box's).</summary>
        internal virtual bool IsAnyCategorization()
        {
            return PropertyJump();
        }

        /// <summary>Whether the box lists category headings (the XY and round boxes override it, the 3D box
        /// IsAnyCategorization).</summary>
        internal virtual bool PropertyJump()
        {
            // A box without a categorization of its own (the pie's) lists no category headings.
            return false;
        }

        /// <summary>The mouse resize switched auto size off: the box gets its scroll bars.</summary>
        internal void UFD()
        {
            InitializeFields_ScrollBars();
            MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
        }

        /// <summary>The box's measured size changed: its owner lays out again.</summary>
        internal void AGD()
        {
            MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
        }

        /// <summary>Where the box was when a drag started.</summary>
        internal override int QO
        {
            get { return m_iDraggingStartPositionX; }
            set { m_iDraggingStartPositionX = value; }
        }

        internal override int RO
        {
            get { return m_iDraggingStartPositionY; }
            set { m_iDraggingStartPositionY = value; }
        }

        /// <summary>The entries under the mouse when it was pressed on the box: a check box (UQ) or an entry title
        /// (VQ); the view acts on them when the button is released. They are the subjects of CheckBoxStateChanged
        /// and of the series title mouse events (m_relatedSeriesForVisibility, m_relatedSeriesForTitleAction).</summary>
        internal object CheckBoxUnderMouse
        {
            get { return m_relatedSeriesForVisibility; }
            set { m_relatedSeriesForVisibility = value; }
        }

        internal object ItemUnderMouse
        {
            get { return m_relatedSeriesForTitleAction; }
            set { m_relatedSeriesForTitleAction = value; }
        }

        internal object UQ
        {
            get { return CheckBoxUnderMouse; }
            set { CheckBoxUnderMouse = value; }
        }

        internal object VQ
        {
            get { return ItemUnderMouse; }
            set { ItemUnderMouse = value; }
        }

        /// <summary>The entries pressed on while the mouse moves: a check box and an entry title.</summary>
        internal LegendBoxMouseObject CB_MouseMoveObject;
        internal LegendBoxMouseObject TitleMouseMoveObject;

        /// <summary>True while a series is highlighted because the mouse is over its title (GR).</summary>
        internal bool m_bHighlightActive;

        internal bool GR
        {
            get { return m_bHighlightActive; }
            set { m_bHighlightActive = value; }
        }

        /// <summary>The mouse item's state and redraw flag under the 3D views' names (MO, NO).</summary>
        internal ObjectMouseState mouseMoveObject
        {
            get { return MO; }
            set { MO = value; }
        }

        internal bool m_bSetHighlightOffOnly
        {
            get { return NO; }
            set { NO = value; }
        }

        /// <summary>True when the box was placed by the user (a manual position).</summary>
        internal bool m_bPositionSet;

        /// <summary>The box's rendered rectangle (setBorderRect), after its border is drawn.</summary>
        internal void FGD(int x, int y, int width, int height)
        {
            setBorderRect(x, y, width, height);
        }

        /// <summary>Draws the horizontal (HGD) and the vertical (LPC) scroll bar of a fixed-size box.</summary>
        internal void HGD(Arction.RenderingEngine.IRenderingEngine renderEngine)
        {
            DrawFill_scrollBarHorizontal(renderEngine);
        }

        internal void LPC(Arction.RenderingEngine.IRenderingEngine renderEngine)
        {
            DrawFill_scrollBarVertical(renderEngine);
        }

        /// <summary>Sets the box's defaults; the views' legend boxes add their own (the constructors set the rest).</summary>
        protected virtual void Construct()
        {
            // Nothing calls the base: each view's legend box sets its defaults in its own constructor or Construct.
        }

        /// <summary>SetPosition under the names the views' legend boxes override.</summary>
        internal virtual void SetPositionNearMouseLocation(LegendBoxPosition position)
        {
            SetPosition(position);
        }

        internal virtual void SetPropertyMainLegendBoxPosition(LegendBoxPosition position)
        {
            SetPosition(position);
        }

        /// <summary>Releases the box's draw data (its fill's); the next frame makes it again.</summary>
        internal virtual void QEC()
        {
            if (m_fill != null)
                m_fill.QEC();
        }

        /// <summary>The font the entries and their check boxes are measured with.</summary>
        internal System.Drawing.Font Font
        {
            get { return m_fontSeriesTitle; }
        }

        /// <summary>A pie slice's highlight changed: the box draws its entry again.</summary>
        internal void VJD(bool highlighted, Arction.WinForms.Charting.Views.ViewPie3D.PieSlice slice)
        {
            m_bGraphicsInvalidationNeeded = true;
        }
    }
}
