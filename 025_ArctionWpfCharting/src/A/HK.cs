// Written from its callers (025's chart, legend boxes and polar view): 025's name of the legend box arranger 011 holds
// as nhven (the chart's LX, 011's wteku): MB/NB/OB arrange the XY view's legend boxes, forget the view and record the
// space they take (nhven's ksajt, ksaju, ksajv); the static steps measure and place the value range scale of an item
// (nhven's ksaka, ksakb, ksakd, ksakf, ksakg, ksakh). 025 measures with its BD delegate (GDI+ font, Rectangle), which
// is handed on as 011's measuring delegate.
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;

namespace A
{
    internal class HK : global::nhven
    {
        static LightningChart.mvkdn Measure(LightningChart.BD measure)
        {
            if (measure == null)
            {
                return null;
            }
            return (text, font) =>
            {
                Rectangle rect = measure(text, font != null ? font.qiqwy() : null);
                return new RectangleRD(rect.X, rect.Y, rect.Width, rect.Height);
            };
        }

        internal void MB(ViewXY view, LightningChart.BD measure, double width, double height, int padding, float scale)
        {
            ksajt(view, Measure(measure), width, height, padding, scale);
        }

        internal void NB()
        {
            ksaju();
        }

        internal void OB()
        {
            ksajv();
        }

        internal static bool YB(ValueRangePalette palette)
        {
            return ksakf(palette);
        }

        internal static string ZB(object item, ValueRangePalette palette, int stepIndex)
        {
            return ksakg(item, palette, stepIndex);
        }

        internal static void WB(LegendBoxBase legendBox, LegendBoxSurfaces scale, bool onlyIntensitySeries, int spacing, LightningChart.BD measure, ref int itemWidth, object item, ValueRangePalette palette, string unitsText, ref Rectangle titleBounds)
        {
            float width = itemWidth;
            RectangleRD bounds = titleBounds;
            ksakd(legendBox, scale, onlyIntensitySeries, spacing, Measure(measure), ref width, item, palette, unitsText, ref bounds);
            itemWidth = (int)width;
            titleBounds = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
        }

        internal static void TB(LegendBoxBase legendBox, LegendBoxSurfaces scale, bool onlyIntensitySeries, LegendBoxLayout layout, int spacing, SharedFont titleFont, SharedFont unitsFont, SharedFont labelFont, int scaleBorder, object item, ValueRangePalette palette, BorderedFilledTitle title, string unitsText, LightningChart.BD measure, ref int titleWidth, ref int titleHeight, ref int unitsWidth, ref int unitsHeight, ref int widestMinLabel, ref int labelHeight, ref int minLabelWidth, ref int widestMaxLabel, ref int minLabelHeight, ref int lastLabelWidth, ref float itemWidth, ref int itemHeight, ref int titleLineCount)
        {
            ksaka(legendBox, scale, onlyIntensitySeries, layout, spacing, titleFont, unitsFont, labelFont, scaleBorder, item, palette, title, unitsText, Measure(measure), ref titleWidth, ref titleHeight, ref unitsWidth, ref unitsHeight, ref widestMinLabel, ref labelHeight, ref minLabelWidth, ref widestMaxLabel, ref minLabelHeight, ref lastLabelWidth, ref itemWidth, ref itemHeight, ref titleLineCount);
        }

        // The polar layout measures its widest item in whole pixels.
        internal static void TB(LegendBoxBase legendBox, LegendBoxSurfaces scale, bool onlyIntensitySeries, LegendBoxLayout layout, int spacing, SharedFont titleFont, SharedFont unitsFont, SharedFont labelFont, int scaleBorder, object item, ValueRangePalette palette, BorderedFilledTitle title, string unitsText, LightningChart.BD measure, ref int titleWidth, ref int titleHeight, ref int unitsWidth, ref int unitsHeight, ref int widestMinLabel, ref int labelHeight, ref int minLabelWidth, ref int widestMaxLabel, ref int minLabelHeight, ref int lastLabelWidth, ref int itemWidth, ref int itemHeight, ref int titleLineCount)
        {
            float width = itemWidth;
            TB(legendBox, scale, onlyIntensitySeries, layout, spacing, titleFont, unitsFont, labelFont, scaleBorder, item, palette, title, unitsText, measure, ref titleWidth, ref titleHeight, ref unitsWidth, ref unitsHeight, ref widestMinLabel, ref labelHeight, ref minLabelWidth, ref widestMaxLabel, ref minLabelHeight, ref lastLabelWidth, ref width, ref itemHeight, ref titleLineCount);
            itemWidth = (int)System.Math.Ceiling(width);
        }

        internal static void UB(LegendBoxBase legendBox, LegendBoxSurfaces scale, int titleWidth, int titleHeight, int unitsWidth, int unitsHeight, int widestMinLabel, int labelHeight, int minLabelWidth, int widestMaxLabel, int minLabelHeight, int lastLabelWidth, float itemWidth, int itemHeight, bool showLabels, SharedFont unitsFont, int scaleBorder, LightningChart.BD measure, ref PointInt titleLocation, ref PointInt scaleLocation, ref PointInt unitsLocation)
        {
            ksakb(legendBox, scale, titleWidth, titleHeight, unitsWidth, unitsHeight, widestMinLabel, labelHeight, minLabelWidth, widestMaxLabel, minLabelHeight, lastLabelWidth, itemWidth, itemHeight, showLabels, unitsFont, scaleBorder, Measure(measure), ref titleLocation, ref scaleLocation, ref unitsLocation);
        }

        internal static void AC(LightningChart chart, LegendBoxBase legendBox, int columns, int columnWidth, int rows, int rowHeight, out int x, out int y, out int width, out int height, int padding)
        {
            ksakh(chart, legendBox, columns, columnWidth, rows, rowHeight, out x, out y, out width, out height, padding);
        }
    }
}
