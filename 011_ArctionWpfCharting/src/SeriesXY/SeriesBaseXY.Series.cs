// Written from its callers (the chart's XY drawing in 011 and 025, the chart manager, the view): the series' axes
// under the names that code uses, the axis look-up before drawing, and the mouse hooks the series override.
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class SeriesBaseXY
    {
        /// <summary>The assigned X axis under the title and clip drawing's names.</summary>
        internal AxisX XAxisValues { get { return m_axisX; } }
        internal AxisX m_axisXRelated { get { return m_axisX; } }
        internal AxisX m_axisXToYBounds { get { return m_axisX; } }
        internal AxisX AssignedAxisX { get { return m_axisX; } }

        /// <summary>The assigned Y axis under the title, clip and event marker drawing's names.</summary>
        internal AxisY YAxisValues { get { return m_axisY; } }
        internal AxisY m_axisValuesBounds { get { return m_axisY; } }
        internal AxisY AxisYRef { get { return m_axisY; } }
        internal AxisY m_axisy { get { return m_axisY; } }

        /// <summary>The series is being dragged to another chart (the chart manager's drag and drop).</summary>
        [System.NonSerialized]
        internal bool m_bDragging;

        internal void SetDragging(bool dragging)
        {
            m_bDragging = dragging;
        }

        /// <summary>Both axes are resolved from the view's axis lists.</summary>
        internal bool IsPopulated(ViewXY view)
        {
            return IsXAxisSegmentFound(view) && IsYAxisIndexSet(view);
        }

        /// <summary>Resolves both assigned axes from their indexes in the view's axis lists (null when out of range).</summary>
        internal void SetReferences(ViewXY view)
        {
            FindXAxisSegment(view);
            m_axisY = 0 <= m_iAssignYAxisIndex && m_iAssignYAxisIndex < view.m_listYAxes.Count ? view.m_listYAxes[m_iAssignYAxisIndex] : null;
        }

        /// <summary>The series' axes are looked up in its own view before its clip areas are converted.</summary>
        internal void MakeNecessaryComputing()
        {
            ViewXY view = _owner as ViewXY;
            if (view != null)
            {
                SetReferences(view);
            }
        }

        internal bool IsXAxisSegmentFound(ViewXY view)
        {
            return m_axisX != null && view.m_listXAxes.Contains(m_axisX);
        }

        internal void FindXAxisSegment(ViewXY view)
        {
            m_axisX = 0 <= m_iAssignXAxisIndex && m_iAssignXAxisIndex < view.m_listXAxes.Count ? view.m_listXAxes[m_iAssignXAxisIndex] : null;
        }

        internal bool IsYAxisIndexSet(ViewXY view)
        {
            return m_axisY != null && view.m_listYAxes.Contains(m_axisY);
        }

        /// <summary>Binds the series to its Y axis index, or to the view's first Y axis when the index is not in the list.</summary>
        internal void BindToDefaultYAxis(ViewXY view)
        {
            if (view.m_listYAxes.Count == 0)
            {
                return;
            }
            if (m_iAssignYAxisIndex < 0 || view.m_listYAxes.Count <= m_iAssignYAxisIndex)
            {
                m_iAssignYAxisIndex = 0;
            }
            m_axisY = view.m_listYAxes[m_iAssignYAxisIndex];
        }

        /// <summary>Links the series to the view before its title is drawn (011's name of GTD and Bind).</summary>
        internal bool IsAssignedToView(ViewXY view)
        {
            return GTD(view);
        }

        internal void AssignToView(ViewXY view)
        {
            Bind(view);
        }

        /// <summary>The series' Y axis is taken from the view (the title drawing's step); false when there is none.</summary>
        internal bool AssignYAxisBands(ViewXY view)
        {
            SetReferences(view);
            return m_axisY != null;
        }

        internal void UnassignYAxisBands(ViewXY view)
        {
            // Without a Y axis the series' title is not drawn; the next pass takes the axis from the view again.
            m_axisY = null;
        }

        /// <summary>The constructors' step after the axes are set: their positions in the owner's axis lists are kept.</summary>
        internal void PVB(ViewXY owner)
        {
            if (owner != null)
            {
                UpdateAxisIndexes(owner);
            }
        }

        /// <summary>A change notice without a parameter text.</summary>
        internal void ChildPropertyChanged(object sender, object source, uint flags)
        {
            ChildPropertyChanged(sender, source, flags, "");
        }

        /// <summary>The axis changed: the series' draw data is built again.</summary>
        internal void QFC()
        {
            ReleaseDrawData();
        }

        /// <summary>025's release of the series' drawing resources: the draw data, and the bitmap fills with disposeResources.</summary>
        internal void GEC(bool disposeResources)
        {
            ReleaseDrawData();
            if (disposeResources)
            {
                ReleaseBitmapFills();
            }
        }

        /// <summary>Frees the series' draw data (the drawing's step when the highlight ends).</summary>
        internal virtual void FreeDrawData(bool clearLists)
        {
            ReleaseDrawData();
        }

        /// <summary>The series' mouse highlight and blink states (the drawing frees the draw data while they are on).</summary>
        [System.NonSerialized]
        internal HighlightState m_highlightState;
        [System.NonSerialized]
        internal HighlightBlinkState m_blinkState;

        /// <summary>The drawing turns the blink of the highlight off (no other blink state is named).</summary>
        internal void SetHighlightBlink(bool blink)
        {
            if (!blink)
            {
                m_blinkState = HighlightBlinkState.Off;
            }
        }

        /// <summary>The mouse hooks the series override; the base takes no action.</summary>
        internal virtual bool OnMouse(System.Windows.Input.MouseEventArgs e, MouseEventType type, HitTestData updater, bool skipUpdater, bool exclusive)
        {
            // The base series has no mouse handling of its own.
            return false;
        }

        /// <summary>
        /// The mouse item's step (MouseItemBase.LOB) for a series: the constant lines' step (OnMouseEvent), the bands'
        /// (MouseActions), then the series' own (MouseEventInner), each kind's override calling the next first.
        /// </summary>
        internal override bool LOB(System.Windows.Input.MouseEventArgs e, MouseEventType eventType, global::A.HI hitInfo, bool updateIsMouseOver, bool outsideGraph)
        {
            return OnMouseEvent(e, eventType, null, false, eventType == MouseEventType.Down);
        }

        internal virtual bool MouseActions(System.Windows.Input.MouseEventArgs e, MouseEventType iMouseEventType, PickedDataPointInfo pickedDataPoint, bool bMoveProcessedInTitle, bool bMouseMoveEnabled)
        {
            // The base series is not dragged or resized (the bands override this and call it first): the series' step.
            return MouseEventInner(e, iMouseEventType, null, false, false);
        }

        internal virtual bool OnMouseEvent(System.Windows.Input.MouseEventArgs e, MouseEventType state, MouseOverObjects objsMouseOver, bool bMouseOut, bool bDown)
        {
            // The base series changes no pointer state (the constant lines override this and call it first): the bands' step.
            return MouseActions(e, state, null, false, true);
        }
    }

    /// <summary>Written from its callers: what the mouse test hands to a series (nothing builds one yet).</summary>
    internal class HitTestData
    {
    }

    /// <summary>Written from its callers: the data point the mouse picked (nothing builds one yet).</summary>
    internal class PickedDataPointInfo
    {
    }

    /// <summary>Written from its callers: the objects under the mouse (nothing builds one yet).</summary>
    internal class MouseOverObjects
    {
    }
}
