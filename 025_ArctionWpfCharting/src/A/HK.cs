// Written from its callers (the main control's legend layout and legend drawing, the polar and Smith legend boxes):
// the legend box layouter under the drawing's names; the work is LegendBoxLayouting's.
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;

namespace A
{
    internal partial class HK : LegendBoxLayouting
    {
        /// <summary>Lays the XY view's legend boxes out in a chart of the size, and gives the chart the space they take on
        /// each side of the graph (m_legendBoxSpacing, which its layout keeps free with AutoSpaceLegendBoxes).</summary>
        internal void MB(Arction.Wpf.Charting.Views.ViewXY.ViewXY view, LightningChart.BD from, double sizeX, double sizeY, int minTextLinePadding, float dpiScaling)
        {
            RecalculateLayouting(view, from, sizeX, sizeY, minTextLinePadding, dpiScaling);
            view.B.m_legendBoxSpacing = new System.Drawing.Printing.Margins((int)m_fFrames_LeftSpace, (int)m_fSizeLowerRightLegendBoxWidth, (int)m_fSizeUpperRightLegendBoxWidth, (int)m_fFrames_LowerSizeAutoLegends);
        }

        internal void NB()
        {
            DetachView();
        }

        internal void OB()
        {
            AutoLayoutLegendBoxes();
        }

        /// <summary>Text of a palette step's maximum (the palette's minimum for index -1).</summary>
        internal static string ZB(object series, ValueRangePalette palette, int stepIndex)
        {
            return GetPaletteValueText(series, palette, stepIndex);
        }

        internal static bool YB(ValueRangePalette palette)
        {
            return PaletteHasValueTexts(palette);
        }

        internal static void WB(LegendBoxBase box, LegendBoxSurfaces scale, bool allOtherSeriesHaveNoLegendBoxText, int minTextLinePadding, LightningChart.BD from, ref int maxWidthValues, object series, ValueRangePalette palette, string unitsText, ref Rectangle sizeRect)
        {
            WidthParameterThing(box, scale, allOtherSeriesHaveNoLegendBoxText, minTextLinePadding, from, ref maxWidthValues, series, palette, unitsText, ref sizeRect);
        }

        internal static void TB(LegendBoxBase box, LegendBoxSurfaces scale, bool allOtherSeriesHaveNoLegendBoxText, LegendBoxLayout layout,
            int minTextLinePadding, Font fontTitle, Font fontUnitsText, Font fontValueText,
            int scaleBorderSize, object series, ValueRangePalette palette, BorderedFilledTitle title,
            string unitsText, LightningChart.BD from,
            ref int titleWidth, ref int titleHeight, ref int unitsWidth, ref int unitsHeight,
            ref int minValueWidthMax, ref int valueHeight, ref int minValueWidth, ref int lastValueWidthMax,
            ref int minValueHeight, ref int lastValueWidth, ref int itemWidth, ref int itemHeight, ref int titleLines)
        {
            LegendBoxIntensityScaleLayout(box, scale, allOtherSeriesHaveNoLegendBoxText, layout, minTextLinePadding, fontTitle, fontUnitsText, fontValueText,
                scaleBorderSize, series, palette, title, unitsText, from, ref titleWidth, ref titleHeight, ref unitsWidth, ref unitsHeight,
                ref minValueWidthMax, ref valueHeight, ref minValueWidth, ref lastValueWidthMax, ref minValueHeight, ref lastValueWidth,
                ref itemWidth, ref itemHeight, ref titleLines);
        }

        internal static void UB(LegendBoxBase box, LegendBoxSurfaces scale,
            int titleWidth, int titleHeight, int unitsWidth, int unitsHeight,
            int minValueWidthMax, int valueHeight, int minValueWidth, int lastValueWidthMax,
            int minValueHeight, int lastValueWidth, int itemWidth, int itemHeight, bool valueTextsExist,
            Font fontUnitsText, int scaleBorderSize,
            LightningChart.BD from, ref PointInt pointTitle,
            ref PointInt pointScale, ref PointInt pointUnits)
        {
            LegendBoxIntensityScaleLayout2(box, scale, titleWidth, titleHeight, unitsWidth, unitsHeight, minValueWidthMax, valueHeight,
                minValueWidth, lastValueWidthMax, minValueHeight, lastValueWidth, itemWidth, itemHeight, valueTextsExist, fontUnitsText,
                scaleBorderSize, from, ref pointTitle, ref pointScale, ref pointUnits);
        }

        /// <summary>Size and place of a box of the columns and lines.</summary>
        internal static void AC(LightningChart chart, LegendBoxBase box, int columns, int columnWidth, int lines, int itemHeight, out int x, out int y, out int sizeX, out int sizeY, int inset)
        {
            CalculateLegendBoxSizeAndPosition(chart, box, columns, columnWidth, lines, itemHeight, out x, out y, out sizeX, out sizeY, inset);
        }
    }
}
