using System;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.Wpf.BindableCharting.SeriesXY;

namespace Arction.Wpf.BindableCharting.EventMarkers
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a marker at an X, Y value of a
    /// series, drawn with its symbol and label.
    /// </summary>
    [Serializable]
    public class SeriesEventMarker : ChartNode
    {
        internal bool m_bVisible = true;
        internal bool m_bClipInsideGraph = true;
        internal double m_dXValue;
        internal double m_dYValue;
        internal SeriesMarkerPointShapeStyle m_symbol;

        /// <summary>
        /// The series the marker is on (F) and its chart (H); null until YDC resolves them.
        /// </summary>
        [NonSerialized]
        internal SeriesBaseXY F;
        [NonSerialized]
        internal LightningChartUltimate H;

        public SeriesEventMarker()
        {
            m_symbol = new SeriesMarkerPointShapeStyle(this);
        }

        internal void YDC(SeriesBaseXY series)
        {
            F = series;
            H = series.H;
        }

        /// <summary>
        /// The marker's pixels: X by the X axis' linear mapping (coefA * value + coefB, with the cycle's origin
        /// removed on a cyclic axis), Y on the series' Y axis in its segment. False for a hidden marker, or one
        /// outside the segment. A series that gives no iterator over its points can't be tracked.
        /// </summary>
        internal bool IUC(QD iterator, Views.ViewXY.ViewXY view, SeriesBaseXY series, Axes.AxisX axisX, double surfaceScale, double segmentScale, int targetSurface, int step,
            int widthGraph, float segmentLeft, float segmentRight, float segmentTop, float segmentHeight, double ratio, double coefA, double coefB,
            bool isCyclicX, ref bool hasInvalidResolverData, ref bool hasInvalidResolverSeries, out bool hasY2, out float xPixel, out float y1Pixel, out float y2Pixel)
        {
            hasY2 = false;
            xPixel = y1Pixel = y2Pixel = float.NaN;
            if (!m_bVisible)
                return false;
            if (iterator == null)
            {
                hasInvalidResolverSeries = true;
                return false;
            }
            double x = m_dXValue;
            if (double.IsNaN(x) || double.IsNaN(m_dYValue))
            {
                hasInvalidResolverData = true;
                return false;
            }
            if (isCyclicX && ratio > 0)
                x -= Math.Floor(x / ratio) * ratio;
            xPixel = (float)(coefA * x + coefB);
            y1Pixel = series.NB.ValueToCoord(m_dYValue, segmentTop, segmentHeight);
            return segmentLeft <= xPixel && xPixel <= segmentRight;
        }
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): how an event marker's
    /// rectangle is filled.
    /// </summary>
    [Serializable]
    public class EventMarkerFill : ChartNode
    {
        internal RectFillStyle m_enumStyle = RectFillStyle.ColorOnly;
        internal Color m_color = Color.White;
        internal Color m_colorGradient = Color.Gray;
        internal Direction m_enumGradientDirection = Direction.None;
        internal BitmapFill m_bitmapFill = new BitmapFill();
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a bitmap that fills a
    /// rectangle; its texture is made on the rendering engine when first drawn (TextureId -1 until then).
    /// </summary>
    [Serializable]
    public class BitmapFill : ChartNode
    {
        [NonSerialized]
        internal IBitmapData m_image;
        internal byte m_btImageAlpha = 255;
        internal BitmapFillLayout m_enumLayout;
        internal Color m_imageTintColor = Color.White;

        /// <summary>
        /// The texture made of the bitmap on the rendering engine (RM; TextureId in the other naming).
        /// </summary>
        [NonSerialized]
        internal int RM = -1;

        internal int TextureId
        {
            get { return RM; }
            set { RM = value; }
        }

        internal int TextureWidth
        {
            get { return m_image != null ? (int)m_image.GetSize().Width : 0; }
        }

        internal int TextureHeight
        {
            get { return m_image != null ? (int)m_image.GetSize().Height : 0; }
        }
    }
}
