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
        internal MemberChartEventMarker cachedSettings = new MemberChartEventMarker();

        [System.NonSerialized]
        internal MarkerShapeData m_shapeStyle = new MarkerShapeData();

        // The engine's draw data of the symbol (011's drawData, 025's m_dd) and the shape data it was made of.
        [System.NonSerialized]
        internal DrawData drawData;

        [System.NonSerialized]
        internal DrawData m_dd;

        [System.NonSerialized]
        internal PointShapeData pointShapeData;

        // Bounds of the drawn marker, for the mouse tests.
        [System.NonSerialized]
        internal RectangleRD m_measuredObjectBounds;

        [System.NonSerialized]
        internal RectangleRD m_measuredObjectBoundsTransformed;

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

        /// <summary>Top left corner (pixels) of the drawn symbol and of its measured bounds.</summary>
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

        [System.NonSerialized]
        internal int m_iMeasuredObjectBoundsLeft;

        [System.NonSerialized]
        internal int m_iMeasuredObjectBoundsTop;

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

        /// <summary>Whether the marker is drawn highlighted: the mouse is over it and it highlights.</summary>
        public virtual bool IsHighlighted()
        {
            return m_bMouseOver && m_mouseHighlight != MouseOverHighlight.None;
        }
    }
}
