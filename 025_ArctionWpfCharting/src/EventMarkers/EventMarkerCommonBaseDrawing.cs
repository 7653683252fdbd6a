// Written from its callers (the main control's event marker drawing, 011's and 025's spellings): what the drawing
// keeps on a marker between frames (its symbol settings and shape, its engine draw data, texture and last drawn
// position, its hit bounds) and the marker's Y axis.
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.EventMarkers
{
    public abstract partial class EventMarkerCommonBase
    {
        [System.NonSerialized]
        internal MemberChartEventMarker m_cachedSettings = new MemberChartEventMarker();

        /// <summary>The symbol settings 011's drawing reads, taken from the marker's own symbol on every read.</summary>
        internal MemberChartEventMarker cachedSettings
        {
            get { TakeSymbolSettings(m_cachedSettings); return m_cachedSettings; }
        }

        internal virtual void TakeSymbolSettings(MemberChartEventMarker settings)
        {
            if (m_symbol != null)
                settings.Fill(m_symbol, m_symbol.m_enumShape);
        }

        [System.NonSerialized]
        internal MarkerShapeData m_shapeStyle = new MarkerShapeData();

        // The engine's draw data of the symbol (011's drawData, 025's m_dd) and the shape data it was made of.
        [System.NonSerialized]
        internal DrawData drawData;

        [System.NonSerialized]
        internal DrawData m_dd;

        [System.NonSerialized]
        internal PointShapeData pointShapeData;

        // Bounds of the drawn marker on page 0 and page 1 (011's names), the symbol rectangles the mouse test reads.
        internal RectangleRD m_measuredObjectBounds
        {
            get { return m_rectSymbolPage0; }
            set { m_rectSymbolPage0 = value; }
        }

        internal RectangleRD m_measuredObjectBoundsTransformed
        {
            get { return m_rectSymbolPage1; }
            set { m_rectSymbolPage1 = value; }
        }

        [System.NonSerialized]
        internal RectangleRD m_rectFBounds;

        [System.NonSerialized]
        internal RectangleRD m_rectFBoundsMiddle;

        /// <summary>Texture of a bitmap symbol (-1 when none).</summary>
        internal int texture
        {
            get { return SymbolTextureID; }
            set { SymbolTextureID = value; }
        }

        /// <summary>Position (pixels) the symbol was last drawn at.</summary>
        internal int m_cachedLastPosX
        {
            get { return m_iCachedX; }
            set { m_iCachedX = value; }
        }

        internal int m_cachedLastPosY
        {
            get { return m_iCachedY; }
            set { m_iCachedY = value; }
        }

        internal int m_iX
        {
            get { return m_iCachedX; }
            set { m_iCachedX = value; }
        }

        internal int m_iY
        {
            get { return m_iCachedY; }
            set { m_iCachedY = value; }
        }

        /// <summary>The Y axis the marker is placed by.</summary>
        internal AxisY AxisYRef
        {
            get { return m_axisY; }
        }

        internal AxisY m_assignedYAxis
        {
            get { return m_axisY; }
        }

        internal AxisY NB
        {
            get { return m_axisY; }
        }

        /// <summary>The engine's draw data of the marker's track line (011's drawDataLine, 025's m_dd2).</summary>
        [System.NonSerialized]
        internal DrawData drawDataLine;

        [System.NonSerialized]
        internal DrawData m_dd2;

        /// <summary>X (pixels) the track line was last drawn at; -1000 when none.</summary>
        [System.NonSerialized]
        internal int xPreviousLine = -1000;

        internal int GN
        {
            get { return xPreviousLine; }
            set { xPreviousLine = value; }
        }

        internal int m_iTransparentX
        {
            get { return xPreviousLine; }
            set { xPreviousLine = value; }
        }

        internal int m_markerPositionCursorOffsetScreenYLineIndex
        {
            get { return xPreviousLine; }
            set { xPreviousLine = value; }
        }

        /// <summary>Top left corner (pixels) of the drawn symbol and of its measured bounds (025's and 011's names;
        /// the drag start reads it as m_iSymbolX/Y).</summary>
        internal int m_iDrawStartX
        {
            get { return m_iSymbolX; }
            set { m_iSymbolX = value; }
        }

        internal int m_iDrawStartY
        {
            get { return m_iSymbolY; }
            set { m_iSymbolY = value; }
        }

        internal int m_iMeasuredObjectBoundsLeft
        {
            get { return m_iSymbolX; }
            set { m_iSymbolX = value; }
        }

        internal int m_iMeasuredObjectBoundsTop
        {
            get { return m_iSymbolY; }
            set { m_iSymbolY = value; }
        }

        /// <summary>The X axis the marker is placed by.</summary>
        internal AxisX AxisXRef
        {
            get { return m_axisX; }
        }

        internal AxisX m_assignedXAxis
        {
            get { return m_axisX; }
        }

        internal AxisX m_axisx
        {
            get { return m_axisX; }
        }

        internal AxisX MB
        {
            get { return m_axisX; }
        }

        // The chart marker's place, as the three drawings keep it: whether it is kept in axis values (position by
        // value; 025: simulate clipping; 011: user position set) and that place, and otherwise its screen place made of
        // a base, the drag offset and the pan offset (025: static origin and mutable origin offset; 011: move offset,
        // member delta and user position offset).
        [System.NonSerialized]
        internal bool m_bPositionByValue;

        [System.NonSerialized]
        internal PointDouble2D m_valuePosition;

        [System.NonSerialized]
        internal float m_fPositionX;

        [System.NonSerialized]
        internal float m_fPositionY;

        [System.NonSerialized]
        internal float m_fDragOffsetX;

        [System.NonSerialized]
        internal float m_fDragOffsetY;

        [System.NonSerialized]
        internal float m_fPanOffsetX;

        [System.NonSerialized]
        internal float m_fPanOffsetY;

        /// <summary>025's size terms of the screen place (none).</summary>
        [System.NonSerialized]
        internal int m_iWidth;

        [System.NonSerialized]
        internal int m_iHeight;

        internal bool m_bSimulateClipping
        {
            get { return m_bPositionByValue; }
            set { m_bPositionByValue = value; }
        }

        internal bool m_bUserPositionSet
        {
            get { return m_bPositionByValue; }
            set { m_bPositionByValue = value; }
        }

        internal PointDouble2D m_pntdblClipOriginInAxisValues
        {
            get { return m_valuePosition; }
            set { m_valuePosition = value; }
        }

        internal PointDouble2D UserPositionOffsetValueXAxis
        {
            get { return m_valuePosition; }
            set { m_valuePosition = value; }
        }

        internal int m_iStaticOriginX
        {
            get { return (int)m_fPositionX; }
            set { m_fPositionX = value; }
        }

        internal int m_iStaticOriginY
        {
            get { return (int)m_fPositionY; }
            set { m_fPositionY = value; }
        }

        internal int m_iMutableOriginOffsetX
        {
            get { return (int)m_fPanOffsetX; }
            set { m_fPanOffsetX = value; }
        }

        internal int m_iMutableOriginOffsetY
        {
            get { return (int)m_fPanOffsetY; }
            set { m_fPanOffsetY = value; }
        }

        internal float MoveOffsetX
        {
            get { return m_fPositionX; }
            set { m_fPositionX = value; }
        }

        internal float MoveOffsetY
        {
            get { return m_fPositionY; }
            set { m_fPositionY = value; }
        }

        internal float m_memberDeltaX
        {
            get { return m_fDragOffsetX; }
            set { m_fDragOffsetX = value; }
        }

        internal float m_memberDeltaY
        {
            get { return m_fDragOffsetY; }
            set { m_fDragOffsetY = value; }
        }

        internal float m_dUserPositionOffset
        {
            get { return m_fPanOffsetX; }
            set { m_fPanOffsetX = value; }
        }

        internal float m_dUserPositionOffset2
        {
            get { return m_fPanOffsetY; }
            set { m_fPanOffsetY = value; }
        }

        // The same place under ChartXY's letters: LB (kept in axis values), KB (that place), Q/T (screen base),
        // U/V (drag offset), TM/UM (pan offset).
        internal bool LB
        {
            get { return m_bPositionByValue; }
            set { m_bPositionByValue = value; }
        }

        internal PointDouble2D KB
        {
            get { return m_valuePosition; }
            set { m_valuePosition = value; }
        }

        internal float Q
        {
            get { return m_fPositionX; }
            set { m_fPositionX = value; }
        }

        internal float T
        {
            get { return m_fPositionY; }
            set { m_fPositionY = value; }
        }

        internal float U
        {
            get { return m_fDragOffsetX; }
            set { m_fDragOffsetX = value; }
        }

        internal float V
        {
            get { return m_fDragOffsetY; }
            set { m_fDragOffsetY = value; }
        }

        internal float TM
        {
            get { return m_fPanOffsetX; }
            set { m_fPanOffsetX = value; }
        }

        internal float UM
        {
            get { return m_fPanOffsetY; }
            set { m_fPanOffsetY = value; }
        }

        /// <summary>The engine's draw data of a chart marker as 011's resource release names it.</summary>
        [System.NonSerialized]
        internal DrawData cjkpu;

        /// <summary>A marker bound to the X axis without one takes the view's first X axis (025: SetReferences;
        /// 011: BindToDefaultXAxis, AssignDefaultXAxis).</summary>
        internal void SetReferences(Arction.Wpf.Charting.Views.ViewXY.ViewXY view)
        {
            if (view != null && view.m_listXAxes != null && view.m_listXAxes.Count > 0)
                m_axisX = view.m_listXAxes[0];
        }

        internal void BindToDefaultXAxis(Arction.Wpf.Charting.Views.ViewXY.ViewXY view)
        {
            SetReferences(view);
        }

        internal void AssignDefaultXAxis(Arction.Wpf.Charting.Views.ViewXY.ViewXY view)
        {
            SetReferences(view);
        }

        /// <summary>Whether the marker is drawn highlighted: the mouse is over it and it highlights.</summary>
        public virtual bool IsHighlighted()
        {
            return m_bMouseOver && m_mouseHighlight != MouseOverHighlight.None;
        }
    }
}
