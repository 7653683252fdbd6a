// Written from its callers (the main control's X axis drawing, FillAxes): what one pass over an X axis' ticks keeps
// while it places the ticks and labels.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting
{
    internal class AxisXRenderContext
    {
        internal AxisX Axis;
        internal double Minimum;
        internal double Maximum;
        internal bool DrawAxis;

        /// <summary>Plot between PlotLeft and PlotRight (PlotWidth pixels), pixels per value unit.</summary>
        internal int PlotWidth;
        internal int PlotLeft;
        internal int PlotRight;
        internal double PositionScale;

        /// <summary>Tick being placed: pixel (exact and rounded), label text, width and position.</summary>
        internal float TickPositionF;
        internal int TickPosition;
        internal string Label;
        internal int LabelWidth;
        internal int LabelGap;
        internal float LabelY;
        internal PointFloat LabelPos;
        internal RectangleRD TextBounds;

        /// <summary>Label format (time format), font and colour.</summary>
        internal string FormatType;
        internal SharedFont Font;
        internal ColorRD LabelColor;

        /// <summary>Characters and width measured for the label width estimate.</summary>
        internal int MeasuredCharCount;
        internal float MeasuredWidth;

        /// <summary>Estimated width of a label from the measured average character width (0 before measuring).</summary>
        private float EstimateWidth(string text)
        {
            if (string.IsNullOrEmpty(text) || MeasuredCharCount <= 0)
                return 0;
            return text.Length * MeasuredWidth / MeasuredCharCount;
        }

        /// <summary>An end label at endPos (half width endHalf) stays clear of the first label at labelPos.</summary>
        internal bool IsBeforeFirstLabel(float endPos, float endHalf, float labelPos, float labelHalf)
        {
            if (Axis != null && Axis.m_bReversed)
                return endPos - endHalf - LabelGap > labelPos + labelHalf;
            return endPos + endHalf + LabelGap < labelPos - labelHalf;
        }

        /// <summary>An end label at endPos (half width endHalf) stays clear of the last label at labelPos.</summary>
        internal bool IsAfterLastLabel(float endPos, float endHalf, float labelPos, float labelHalf)
        {
            if (Axis != null && Axis.m_bReversed)
                return endPos + endHalf + LabelGap < labelPos - labelHalf;
            return endPos - endHalf - LabelGap > labelPos + labelHalf;
        }

        /// <summary>
        /// Adds the label of an axis end (value) when it stays clear of the neighbouring label (none: always): at
        /// the list's start for the first label (index 0), else at its end.
        /// </summary>
        internal void AddEndPointLabel(double value, BatchTextDrawItem neighbour, int index, Func<float, float, float, float, bool> isClear, ref List<BatchTextDrawItem> labels)
        {
            if (Axis == null || labels == null)
                return;
            string text = Axis.qtdvb(value);
            float half = EstimateWidth(text) / 2;
            if (half <= 0)
                return;
            float position = (float)Axis.GetRenderingPositionPixels(Minimum, Axis.ToScaleValue(Minimum), Axis.ToScaleValue(Maximum), value, PositionScale, PlotWidth, PlotLeft, PlotRight);
            if (neighbour != null && !isClear(position, half, neighbour.m_pnLocation.X, EstimateWidth(neighbour.m_strText) / 2))
                return;
            BatchTextDrawItem item = new BatchTextDrawItem(Axis.m_majorTickStyle, Axis.m_title, text, new PointFloat(position, LabelY), Font, LabelColor,
                Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, Axis.m_dLabelsAngle, ref TextBounds);
            if (index == 0)
                labels.Insert(0, item);
            else
                labels.Add(item);
        }
    }
}
