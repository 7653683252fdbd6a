// Written from its callers (View3D.GetLegendBoxLayout measures the 3D legend box: its category headers, series
// entries and the surface value scale, with the chart's text measuring and the view base's legend helpers).
using System;
using System.Drawing;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// The measured layout of a 3D legend box (pixels).
    /// </summary>
    internal class LegendBox3DLayout
    {
        internal readonly LegendBox3D LegendBox;
        internal readonly LightningChart.ChartGraphics Graphics;
        internal readonly float Scale;

        internal bool OnlySurfaceSeries = true;
        internal bool SurfaceScaleVisible;
        internal bool ShowPointLineHeader;
        internal bool ShowBarHeader;
        internal bool ShowWaterfallHeader;
        internal bool ShowSurfaceGridHeader;
        internal bool ShowSurfaceMeshHeader;

        internal int Margin;
        internal int TextHeight;
        internal int EntryWidth;
        internal int EntryHeight;
        internal int RowCount;
        internal int RowHeight;
        internal int ColumnCount = 1;
        internal int ColumnWidth;
        internal int TitleLineCount = 1;

        internal int ScaleLength;
        internal int ScaleThickness;
        internal int ScaleGap;
        internal int ScaleTitleWidth;
        internal int ScaleTitleHeight;
        internal int ScaleLabelWidth;
        internal int ScaleLabelHeight;
        internal int SurfaceScaleWidth;
        internal int SurfaceScaleHeight;
        internal int SurfaceScaleOffset;

        internal int Width;
        internal int Height;
        internal int ContentWidth;
        internal int ContentHeight;

        /// <summary>Starts the layout from the legend's text height and scale sizes, multiplied by the scale.</summary>
        internal LegendBox3DLayout(LegendBox3D legendBox, LightningChart.ChartGraphics graphics, float scale)
        {
            LegendBox = legendBox;
            Graphics = graphics;
            Scale = scale <= 0 ? 1f : scale;
            Margin = (int)Math.Round(4 * Scale);
            TextHeight = graphics != null ? graphics.MeasureText("Ag", legendBox != null ? legendBox.m_fontSeriesTitle : null).Height : 0;
            EntryWidth = (int)Math.Round(20 * Scale);
            EntryHeight = TextHeight;
            RowHeight = TextHeight + 2 * Margin;
            ScaleLength = (int)Math.Round(150 * Scale);
            ScaleThickness = (int)Math.Round(15 * Scale);
            ScaleGap = Margin;
        }
    }

    /// <summary>Measuring steps of the 3D legend box.</summary>
    internal static class LegendBoxHelper
    {
        /// <summary>Whether the palette draws gradients between its steps.</summary>
        internal static bool IsGradientPalette(ValueRangePalette palette)
        {
            return palette != null && palette.m_type == PaletteType.Gradient;
        }

        /// <summary>
        /// Measures one surface's value scale: its title lines, its units and its widest value label; the running
        /// maxima grow to fit.
        /// </summary>
        internal static void MeasureSurfaceScale(LegendBox3D legendBox, LegendBoxSurfaces scale, bool onlySurfaceSeries, LegendBoxLayout layout, int labelCount,
            int scaleLength, int scaleThickness, int scaleGap, int borderWidth, SurfaceSeries3DBase surface, ValueRangePalette palette, BorderedFilledTitle title, string units,
            LightningChart.ChartGraphics graphics, ref int titleWidth, ref int titleHeight, ref int labelWidth, ref int labelHeight,
            ref int unitsWidth, ref int unitsHeight, ref int maxTextWidth, ref int maxTextHeight, ref int valueTextWidth, ref int valueTextHeight,
            ref int entryWidth, ref int entryHeight, ref int titleLineCount)
        {
            string titleText = title != null ? title.m_strTitleText : "";
            string[] lines = (titleText ?? "").Split('\n');
            titleLineCount = Math.Max(titleLineCount, lines.Length);
            Size titleSize = graphics != null ? graphics.MeasureText(titleText, legendBox.m_fontSeriesTitle) : Size.Empty;
            titleWidth = Math.Max(titleWidth, titleSize.Width);
            titleHeight = Math.Max(titleHeight, titleSize.Height);
            Size unitsSize = graphics != null ? graphics.MeasureText(units, legendBox.m_fontUnitsText) : Size.Empty;
            unitsWidth = Math.Max(unitsWidth, unitsSize.Width);
            unitsHeight = Math.Max(unitsHeight, unitsSize.Height);
            Size valueSize = graphics != null ? graphics.MeasureText("-0.000E+00", legendBox.m_fontValueText) : Size.Empty;
            valueTextWidth = Math.Max(valueTextWidth, valueSize.Width);
            valueTextHeight = Math.Max(valueTextHeight, valueSize.Height);
            labelWidth = Math.Max(labelWidth, valueSize.Width);
            labelHeight = Math.Max(labelHeight, valueSize.Height);
            maxTextWidth = Math.Max(maxTextWidth, Math.Max(titleSize.Width, unitsSize.Width));
            maxTextHeight = Math.Max(maxTextHeight, Math.Max(titleSize.Height, unitsSize.Height));
            entryWidth = Math.Max(entryWidth, Math.Max(maxTextWidth, scaleThickness + scaleGap + labelWidth + borderWidth));
            entryHeight = Math.Max(entryHeight, titleHeight + scaleLength + unitsHeight + borderWidth);
        }

        /// <summary>The surface scale's size and its offset below the entries' titles.</summary>
        internal static void FinishSurfaceScaleSize(LegendBox3D legendBox, LegendBoxSurfaces scale, int titleWidth, int titleHeight, int labelWidth, int labelHeight,
            int unitsWidth, int unitsHeight, int maxTextWidth, int maxTextHeight, int valueTextWidth, int valueTextHeight,
            int entryWidth, int entryHeight, bool hasGradient, int scaleThickness, int borderWidth, LightningChart.ChartGraphics graphics,
            ref int width, ref int height, ref int offset)
        {
            width = Math.Max(maxTextWidth, scaleThickness + labelWidth + borderWidth);
            height = entryHeight;
            offset = titleHeight;
        }

        /// <summary>The box and content size from the columns and rows, with the margin around the content.</summary>
        internal static void CalculateLegendBoxSize(LightningChart chart, LegendBox3D legendBox, int columnCount, int columnWidth, int rowCount, int rowHeight,
            out int width, out int height, out int contentWidth, out int contentHeight, int margin)
        {
            contentWidth = Math.Max(0, columnCount) * columnWidth;
            contentHeight = Math.Max(0, rowCount) * rowHeight;
            width = contentWidth + 2 * margin;
            height = contentHeight + 2 * margin;
        }
    }
}
