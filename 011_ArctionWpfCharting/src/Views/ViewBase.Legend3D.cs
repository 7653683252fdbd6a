// Written from its callers (the 3D view measures its legend box's category headers and entry texts with these).
using System;
using System.Drawing;
using Arction.Wpf.Charting.Views.View3D;

namespace Arction.Wpf.Charting.Views
{
    public abstract partial class ViewBase
    {
        /// <summary>
        /// Measures a category header of the 3D legend: it is shown (and counted as an entry) when it has text, and
        /// the layout's rows grow to fit it.
        /// </summary>
        internal static void MeasureCategoryTitle(LightningChart.ChartGraphics graphics, string title, LegendBox3DLayout layout, ref bool show, ref int entryCount)
        {
            show = !string.IsNullOrEmpty(title);
            if (!show)
            {
                return;
            }
            entryCount++;
            Size size = graphics != null ? graphics.MeasureText(title, layout.LegendBox != null ? layout.LegendBox.m_fontSeriesTitle : null) : Size.Empty;
            layout.RowHeight = Math.Max(layout.RowHeight, size.Height + 2 * layout.Margin);
            layout.EntryWidth = Math.Max(layout.EntryWidth, size.Width + 2 * layout.Margin);
        }

        /// <summary>The size of a legend entry's text in the legend's series title font.</summary>
        internal static Rectangle MeasureEntryText(LightningChart.ChartGraphics graphics, LegendBoxBase legendBox, LegendBox3DLayout layout, string text)
        {
            Size size = graphics != null ? graphics.MeasureText(text, legendBox != null ? legendBox.m_fontSeriesTitle : null) : Size.Empty;
            return new Rectangle(0, 0, size.Width, size.Height);
        }

        /// <summary>
        /// Measures a pie slice entry of the legend box: its text in the series title font beside its icon; the
        /// layout's widest label and row height grow to fit.
        /// </summary>
        internal static void MeasurePieSeriesLegendEntry(LightningChart.LegendRenderContext renderContext, LegendBoxBase legendBox, LegendBoxLayoutData layout, string text)
        {
            Size size = renderContext != null ? renderContext.MeasureText(text, legendBox != null ? legendBox.m_fontSeriesTitle : null) : Size.Empty;
            int icon = Math.Max(size.Height, 10);
            int spacing = layout.Spacing;
            layout.MaxLabelWidth = Math.Max(layout.MaxLabelWidth, icon + spacing + size.Width + 2 * spacing);
            layout.RowHeight = Math.Max(layout.RowHeight, Math.Max(icon, size.Height) + spacing);
        }
    }
}
