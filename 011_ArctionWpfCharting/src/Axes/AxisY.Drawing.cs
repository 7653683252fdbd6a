// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the axis between frames
// (draw data, rectangles, indexes, sizes, label formats, flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using MediaColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisY
    {
        /// <summary>Screen points of the minor ticks (the main control's Y axis drawing fills and reads them).</summary>
        internal Arction.RenderingDefinitions.PointFloat[] cjmbv;

        internal Arction.RenderingDefinitions.PointFloat[] MinorTickPoints
        {
            get { return cjmbv; }
        }

        /// <summary>The series whose palette colours the axis (PaletteSeries).</summary>
        internal Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase cjmay
        {
            get { return mPalSeries; }
        }

        /// <summary>The view's fit of the Y range to the series (FitInternal, the same arguments).</summary>
        internal void QQC(bool pixelMargin, double marginPercents, int marginPixels, out bool scaleChanged, bool thorough,
            bool ignoreLogZeros, bool applyLimits, double limitMinimum, double limitMaximum)
        {
            FitInternal(pixelMargin, marginPercents, marginPixels, out scaleChanged, thorough, ignoreLogZeros, applyLimits,
                limitMinimum, limitMaximum);
        }

        // The intensity grid series' name of the value-to-pixel conversion.
        internal float GetCoordByValueY(double value)
        {
            return ValueToCoord(value);
        }

        internal double[] cjmbr;
        internal double m_strip1_temp;
        /// <summary>Width of the labels beside the axis (011's drawing): the widest label the layout measured (RF).</summary>
        internal float cjlxf { get { return RF; } set { RF = (int)value; } }
        /// <summary>025's pan sets it to 0 at each step of a Y pan (nothing reads it; the X axis' DG is its label height).</summary>
        internal float DG;
        internal DrawData cjkna;
        internal DrawData cjmba;
        internal List<global::A.EH> NL;
        internal List<global::A.EH> cjmbb;
        internal DrawData cjkmz;
        internal DrawData cjlxt;
        internal double[] m_pValues;
        internal float BM;
        internal float AM;
        internal bool m_bValidSize;
        internal string cjmbu;
        internal string cjmbt;
        internal string cjmbs;
        internal double[] cjlwt;
        internal string cjlwv;
        internal string cjlww;
        internal bool ZL;
        internal bool m_bScaleBreakNeedsUpdate;
        internal int m_iPreviousHeight;
        internal bool m_bCustomTicksDirty;
        internal bool cjmbo;
        internal bool m_bAutoScaleLayoutValid;
        internal int m_iPixelMappingSize;
        internal string m_pTimeFormatCodes;
        internal string m_pFormatCodes;
        internal string m_pJustification;
        internal double[] m_arrayValuesForticks;
        internal string m_arrayStringFormatCodesForTicks;
        internal string m_arrayTimeFormatCodesForTicks;
        internal RectangleF m_drawingBoundsForAxisLine;
        internal DrawData m_majorTicksDrawData;

        internal List<CustomAxisTick> m_advancedCustomTicks
        {
            get { return ZC; }
        }

        // Value to pixel under the other names the drawing gives it (in a segment: top and height given).
        internal float tgprq(double value)
        {
            return ValueToCoord(value);
        }

        internal float OnCalculatePositionForValueAtAxis(double value, float segmentTop, float segmentHeight)
        {
            return ValueToCoordInSegment(value, segmentTop, segmentHeight);
        }

        internal ref RectangleF cjlyo => ref IM;
        internal ref RectangleF cjlyn => ref HM;

        /// <summary>Pixel to value (011's name of CoordToValue).</summary>
        internal bool tgprj(float coordY, out double value)
        {
            return CoordToValue(coordY, out value);
        }

        /// <summary>First and last bar group on the axis under the X axis' measuring names.</summary>
        internal BarRenderData m_barLayoutLeft
        {
            get { return m_barGroupA; }
        }

        internal BarRenderData m_barLayoutRight
        {
            get { return m_barGroupB; }
        }
    }
}
