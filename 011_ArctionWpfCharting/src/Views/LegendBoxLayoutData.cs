// Written from its callers (the 3D pie view measures its legend box into this layout and LegendBoxLayoutHelper places
// it).
using System;

namespace Arction.Wpf.Charting.Views
{
    /// <summary>Measured columns, rows and position of a legend box (pixels).</summary>
    internal class LegendBoxLayoutData
    {
        internal readonly LegendBoxBase LegendBox;
        internal readonly LightningChart.LegendRenderContext RenderContext;
        /// <summary>Width of the inset label texts.</summary>
        internal readonly float InsetLabelStringSize;

        internal int ColumnCount = 1;
        internal int RowCount;
        internal int ColumnWidth;
        internal int RowHeight;
        internal int MaxLabelWidth;
        internal int MinimumWidth;
        internal int Spacing;

        internal int BoxWidth;
        internal int BoxHeight;
        internal int BoxX;
        internal int BoxY;

        internal LegendBoxLayoutData(LegendBoxBase legendBox, LightningChart.LegendRenderContext renderContext, float insetLabelStringSize)
        {
            LegendBox = legendBox;
            RenderContext = renderContext;
            InsetLabelStringSize = insetLabelStringSize;
            Spacing = 4;
            RowHeight = 0;
            MinimumWidth = (int)Math.Ceiling(insetLabelStringSize);
        }
    }

    /// <summary>Places a measured legend box in the chart.</summary>
    internal static class LegendBoxLayoutHelper
    {
        /// <summary>
        /// The legend box size from its columns and rows (with the spacing around the content) and its location from
        /// the legend box position in the chart area (with the legend box offset); a box moved by the mouse (LB) is
        /// placed as the XY layout places it (LegendBoxLayouting): while dragged at its corner at the press plus the
        /// movement since, after the release where it was last placed.
        /// </summary>
        internal static void CalculatePosition(LightningChart chart, LegendBoxBase legendBox, int columnCount, int columnWidth, int rowCount, int rowHeight,
            out int width, out int height, out int x, out int y, int spacing)
        {
            width = Math.Max(0, columnCount) * columnWidth + 2 * spacing;
            height = Math.Max(0, rowCount) * rowHeight + 2 * spacing;
            int areaWidth = chart != null ? (int)chart.ActualWidth : width;
            int areaHeight = chart != null ? (int)chart.ActualHeight : height;
            LegendBoxPosition position = legendBox != null ? legendBox.m_position : LegendBoxPosition.TopRight;
            string name = position.ToString();
            if (name.Contains("Left"))
                x = spacing;
            else if (name.Contains("Right"))
                x = areaWidth - width - spacing;
            else
                x = (areaWidth - width) / 2;
            if (name.Contains("Top"))
                y = spacing;
            else if (name.Contains("Bottom"))
                y = areaHeight - height - spacing;
            else
                y = (areaHeight - height) / 2;
            if (legendBox != null && legendBox.m_offset != null)
            {
                x += legendBox.m_offset.m_iX;
                y += legendBox.m_offset.m_iY;
            }
            if (legendBox == null)
                return;
            if (legendBox.LB)
            {
                x = legendBox.I == MouseItemBase.ObjectMouseState.Drag ? legendBox.T + legendBox.V : legendBox.TTB;
                y = legendBox.I == MouseItemBase.ObjectMouseState.Drag ? legendBox.U + legendBox.AB : legendBox.STB;
            }
            legendBox.TTB = x;
            legendBox.STB = y;
        }
    }
}
