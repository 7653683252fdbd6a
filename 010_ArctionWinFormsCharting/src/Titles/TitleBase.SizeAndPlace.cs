using System;
using System.Drawing;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.Titles
{
    /// <summary>
    /// Written from its callers (the chart's title measuring and placement, the axes, the series titles and the
    /// label locator): the measured sizes a title caches, its place in pixels and in axis values under the names
    /// of the newer build, and its drag start. The chart's two placement routines use two sets of names for the
    /// same place (BaseX = QO, ShiftX = SO, AxisValuePosition = BP, RelativeX = UO, InLeftMargin = VO, ...).
    /// </summary>
    public abstract partial class TitleBase
    {
        /// <summary>The measured text length; negative when it has to be measured again.</summary>
        [NonSerialized]
        internal float OCB = -1f;

        /// <summary>The bounds of the text as last drawn (the chart's batch text item writes them).</summary>
        [NonSerialized]
        internal RectangleF ICB;

        internal ref RectangleF m_textBounds
        {
            get { return ref ICB; }
        }

        /// <summary>The measured text rectangle; empty when it has to be measured again.</summary>
        [NonSerialized]
        internal RectangleF m_rectMeasured = RectangleF.Empty;

        /// <summary>The rectangle the title was laid out in (a series title takes it as its draw rectangle).</summary>
        [NonSerialized]
        internal Rectangle QCB = Rectangle.Empty;

        /// <summary>The locked position of a series title in axis values.</summary>
        [NonSerialized]
        internal global::A.HD HCB = new global::A.HD(double.NaN, double.NaN);

        /// <summary>The mouse position when a drag started (the press point, MouseDownX/Y) and the title's position
        /// then (QO/RO, which the free placement adds the drag (SO/TO) to).</summary>
        internal int m_iMouseDownPositionX { get { return MouseDownX; } set { MouseDownX = value; } }
        internal int m_iMouseDownPositionY { get { return MouseDownY; } set { MouseDownY = value; } }
        internal int m_iMouseDownOriginalTitleX { get { return QO; } set { QO = value; } }
        internal int m_iMouseDownOriginalTitleY { get { return RO; } set { RO = value; } }

        /// <summary>An extra offset added to a freely placed title, in pixels.</summary>
        [NonSerialized]
        internal float OffsetX;
        [NonSerialized]
        internal float OffsetY;

        /// <summary>The place the label locator found for the title, in pixels and in axis values.</summary>
        [NonSerialized]
        internal bool m_internalLocationSet;

        /// <summary>The title's measured rectangle (ICB) under the name the render options reset it by.</summary>
        internal RectangleF TitleRectangleF1
        {
            get { return ICB; }
            set { ICB = value; }
        }

        /// <summary>The title is at a place the user set (the chart then places it as set).</summary>
        internal bool UsesCustomPlacement
        {
            get { return m_internalLocationSet; }
        }
        [NonSerialized]
        internal double m_locationX;
        [NonSerialized]
        internal double m_locationY;
        [NonSerialized]
        internal double m_offsetX;
        [NonSerialized]
        internal double m_offsetY;
        [NonSerialized]
        internal PointDouble2D m_valueLocation = new PointDouble2D(double.NaN, double.NaN);

        /// <summary>The place of a polar title as angle (X) and amplitude (Y), and its offset on the screen.</summary>
        [NonSerialized]
        internal PointDouble2D m_pointAngular;
        [NonSerialized]
        internal float ScreenOffsetX;
        [NonSerialized]
        internal float ScreenOffsetY;

        /// <summary>The locked position of a title projected on the graph, in axis values.</summary>
        internal struct LockedGraphProjection
        {
            internal double GraphXProjection;
            internal double GraphYProjection;
        }

        [NonSerialized]
        internal LockedGraphProjection m_ptdLockedGraphXYProjection;

        /// <summary>Whether the title has been moved by the mouse and is placed freely.</summary>
        internal bool FreePositioning
        {
            get { return CP; }
            set { CP = value; }
        }

        internal int BaseX
        {
            get { return QO; }
            set { QO = value; }
        }

        internal int BaseY
        {
            get { return RO; }
            set { RO = value; }
        }

        internal int ShiftX
        {
            get { return SO; }
            set { SO = value; }
        }

        internal int ShiftY
        {
            get { return TO; }
            set { TO = value; }
        }

        internal PointDouble2D AxisValuePosition
        {
            get { return BP; }
            set { BP = value; }
        }

        internal float RelativeX
        {
            get { return UO; }
            set { UO = value; }
        }

        internal float RelativeY
        {
            get { return YO; }
            set { YO = value; }
        }

        internal bool InLeftMargin
        {
            get { return VO; }
            set { VO = value; }
        }

        internal bool InRightMargin
        {
            get { return WO; }
            set { WO = value; }
        }

        /// <summary>The axes the title is placed against (none: the view's first axes are taken).</summary>
        internal AxisX AssignedAxisX
        {
            get { return axisX; }
            set { axisX = value; }
        }

        internal AxisY AssignedAxisY
        {
            get { return axisY; }
            set { axisY = value; }
        }

        internal AxisX DP
        {
            get { return axisX; }
        }

        internal AxisY EP
        {
            get { return axisY; }
        }

        /// <summary>The node the title belongs to (a series for a series title).</summary>
        internal object bound
        {
            get { return m_owner; }
        }

        /// <summary>A title has no anchor points of its own; the titles with a fill pass it on to the fill.</summary>
        internal virtual void SetZoomStateDependentAnchorPoints()
        {
            // A title is placed in screen pixels (its drag start is kept by SetItemDragStartPosition): no point of it follows the zoom.
        }

        /// <summary>Forgets the measured sizes, so that the title is measured again on the next frame.</summary>
        internal virtual void QEC()
        {
            OCB = -1f;
            m_rectMeasured = RectangleF.Empty;
        }

        /// <summary>Drops what was cached for drawing the title (an event marker's label).</summary>
        internal void DisposeDrawData()
        {
            QEC();
        }

        /// <summary>Attaches the title to the chart (the chart's own title).</summary>
        internal void SetLC(LightningChartUltimate chart)
        {
            YEC(chart);
        }
    }
}
