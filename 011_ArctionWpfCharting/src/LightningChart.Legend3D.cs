// Written from its callers (the 3D view measures its legend box entries with the chart's text measuring).
using System;
using System.Drawing;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>
        /// Text measuring for legend layouts: sizes of texts in the chart's fonts (GDI+ measuring).
        /// </summary>
        internal class ChartGraphics : IDisposable
        {
            private readonly Bitmap m_bitmap = new Bitmap(1, 1);
            private readonly Graphics m_graphics;

            internal ChartGraphics()
            {
                m_graphics = System.Drawing.Graphics.FromImage(m_bitmap);
            }

            /// <summary>The size of the text in the font (empty for no text; the default font when none is given).</summary>
            internal Size MeasureText(string text, WpfFont font)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return Size.Empty;
                }
                Font measureFont = font != null && font.m_fontWinforms != null ? font.m_fontWinforms : SystemFonts.DefaultFont;
                SizeF size = m_graphics.MeasureString(text, measureFont);
                return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
            }

            /// <summary>The text's bounds (origin 0, 0) in the WinForms font (the default font when none is given).</summary>
            internal RectangleF MeasureString(string text, Font font)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return RectangleF.Empty;
                }
                SizeF size = m_graphics.MeasureString(text, font ?? SystemFonts.DefaultFont);
                return new RectangleF(0f, 0f, size.Width, size.Height);
            }

            /// <summary>The text's bounds in whole pixels.</summary>
            internal Rectangle MeasureText(string text, Font font)
            {
                RectangleF bounds = MeasureString(text, font);
                return new Rectangle(0, 0, (int)Math.Ceiling(bounds.Width), (int)Math.Ceiling(bounds.Height));
            }

            public void Dispose()
            {
                m_graphics.Dispose();
                m_bitmap.Dispose();
            }
        }

        /// <summary>Text measuring of a legend box layout (the pie view's legend).</summary>
        internal sealed class LegendRenderContext : ChartGraphics
        {
        }

        /// <summary>
        /// Measures one series entry of the 3D legend: its check box and icon beside the text; the column width, the entry size and
        /// the running text maxima grow to fit.
        /// </summary>
        internal static void MeasureLegendEntry(Views.LegendBoxBase legendBox, ChartGraphics graphics, bool onlySurfaceSeries, ref int columnWidth, ref int entrySize,
            ref int iconWidth, ref int iconHeight, ref int maxTextWidth, ref int maxTextHeight, ref int valueTextWidth, ref int unitsHeight, object series, ref Rectangle textRect)
        {
            int icon = Math.Max(textRect.Height, 10);
            iconWidth = Math.Max(iconWidth, icon);
            iconHeight = Math.Max(iconHeight, icon);
            maxTextWidth = Math.Max(maxTextWidth, textRect.Width);
            maxTextHeight = Math.Max(maxTextHeight, textRect.Height);
            // The entry is drawn as a 4 pixel lead, the check box and the icon each followed by 4 pixels, then the text (dmwjw).
            columnWidth = Math.Max(columnWidth, (legendBox.m_bShowCheckboxes ? legendBox.cjkoe + 4 : 0) + (legendBox.m_bShowIcons ? legendBox.cjknp + 4 : 0) + textRect.Width + 8);
            entrySize = Math.Max(entrySize, Math.Max(iconHeight, textRect.Height));
        }
    }
}
