using System.Drawing;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The scroll bar as the legend boxes draw it and the chart's other files read it (written for this build from
    /// those callers): the draw data of its buttons, their symbols, the thumb and the frame lines, the rectangle it
    /// was drawn in, and which part is pressed (QP) and under the mouse (PP), taken from the bar's action and the
    /// zone under the mouse.
    /// </summary>
    public partial class ScrollBarBase
    {
        /// <summary>A part of the bar: none, the decrement (left/up) button, the increment button, the thumb.</summary>
        internal enum ED
        {
            A,
            C,
            F,
            H,
        }

        internal enum DD
        {
            A,
            C,
            F,
            H,
        }

        internal enum EOrientation
        {
            Horizontal,
            Vertical,
        }

        internal ref DrawData shapeListDrawData_ButtonCoordinatesLeft { get { return ref m_drawDataButtonDown; } }
        internal ref DrawData shapeListDrawData_ButtonCoordinatesRight { get { return ref m_drawDataButtonUp; } }
        internal DrawData shapeListDrawData_SymbolLeft;
        internal DrawData shapeListDrawData_SymbolRight;
        internal ref DrawData shapeListDrawData_ScrollerDragButton { get { return ref m_drawDataThumb; } }
        internal DrawData lineListDrawData_DrawLinesCoordinates;

        /// <summary>True when the frame lines of the bar are drawn.</summary>
        internal bool m_bDrawLinesCoordinates;

        /// <summary>Where the bar was last drawn.</summary>
        internal Rectangle m_rectRendered { get { return m_trackRect; } set { m_trackRect = value; } }

        internal EOrientation m_orientation
        {
            get { return this is VerticalScrollBar ? EOrientation.Vertical : EOrientation.Horizontal; }
        }

        /// <summary>The views' mouse pass goes to the bar's own step (MouseAction: arrow steps, page clicks, thumb
        /// drag); the pass's flags go on as they come.</summary>
        internal override bool ProcessMouseEvent(System.Windows.Forms.MouseEventArgs e, MouseEventType type, MouseActionSorce source, bool a, bool b, bool c)
        {
            return MouseAction(e, type, ChartMouseButton.Left, a, b, c);
        }

        /// <summary>The part the bar's current action holds pressed.</summary>
        internal ED m_eScrollButtonState
        {
            get
            {
                switch (m_enumBarAction)
                {
                    case BarAction.ButtonDown: return ED.C;
                    case BarAction.ButtonUp: return ED.F;
                    case BarAction.Dragging: return ED.H;
                    default: return ED.A;
                }
            }
        }

        /// <summary>The part under the mouse.</summary>
        internal DD m_eScrollMouseState
        {
            get
            {
                switch (m_enumMouseActionZone)
                {
                    case MouseActionZone.ButtonDown: return DD.C;
                    case MouseActionZone.ButtonUp: return DD.F;
                    case MouseActionZone.Thumb: return DD.H;
                    default: return DD.A;
                }
            }
        }

        internal ED QP
        {
            get { return m_eScrollButtonState; }
        }

        internal DD PP
        {
            get { return m_eScrollMouseState; }
        }

        internal ref DrawData RP
        {
            get { return ref shapeListDrawData_ButtonCoordinatesLeft; }
        }

        internal ref DrawData SP
        {
            get { return ref shapeListDrawData_ButtonCoordinatesRight; }
        }

        internal ref DrawData TP
        {
            get { return ref shapeListDrawData_SymbolLeft; }
        }

        internal ref DrawData UP
        {
            get { return ref shapeListDrawData_SymbolRight; }
        }

        internal ref DrawData VP
        {
            get { return ref shapeListDrawData_ScrollerDragButton; }
        }

        internal ref DrawData WP
        {
            get { return ref lineListDrawData_DrawLinesCoordinates; }
        }

        internal bool OP
        {
            get { return m_bDrawLinesCoordinates; }
            set { m_bDrawLinesCoordinates = value; }
        }

        internal Rectangle XP
        {
            get { return m_rectRendered; }
            set { m_rectRendered = value; }
        }

        /// <summary>Drops the draw data the legend box made for the bar, so it is made again with the bar's new look.</summary>
        internal void MouseItemPropertyChanged()
        {
            DrawData.DisposeAndNull(ref shapeListDrawData_ButtonCoordinatesLeft);
            DrawData.DisposeAndNull(ref shapeListDrawData_ButtonCoordinatesRight);
            DrawData.DisposeAndNull(ref shapeListDrawData_SymbolLeft);
            DrawData.DisposeAndNull(ref shapeListDrawData_SymbolRight);
            DrawData.DisposeAndNull(ref shapeListDrawData_ScrollerDragButton);
            DrawData.DisposeAndNull(ref lineListDrawData_DrawLinesCoordinates);
        }

        /// <summary>Releases all the bar's draw data (the chart calls it when the bars' states are updated).</summary>
        internal void QEC()
        {
            MouseItemPropertyChanged();
            DestroyStateObjects();
        }

        void A.YB.QEC()
        {
            QEC();
        }
    }
}
