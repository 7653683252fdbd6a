// Written for this build from its callers: the printer the main control prints with (Print with its page
// settings, header and footer) and the print preview form prints through.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting;

namespace A
{
    /// <summary>
    /// Prints the chart's image on one page of a print document: the header at the top, the image inside the page's
    /// margins (keeping its aspect ratio when asked), the footer at the bottom. YB is the chart's "rendered" handler:
    /// the next page takes a fresh image and the preview shown with it is drawn again.
    /// </summary>
    internal class BJ : IDisposable
    {
        private readonly Form m_previewDialog;
        private PrintPreviewControl m_previewControl;
        private readonly LightningChartUltimate m_chart;
        private PrintDocument m_printDocument;
        private PageSettings m_pageSettings;
        private string m_header;
        private string m_footer;
        private Font m_fontHeader;
        private Font m_fontFooter;
        private bool m_keepAspectRatio = true;
        private bool m_doubleRasterResolution;
        private bool m_updateImage = true;
        private Bitmap m_image;
        private readonly ChartUpdateTypes m_updateTypes;
        private readonly bool m_autoUpdate;

        internal BJ(Form previewDialog, PrintPreviewControl previewControl, LightningChartUltimate chart, PageSettings pageSettings,
            PrintDocument printDocument, string header, string footer, ChartUpdateTypes updateTypes, bool autoUpdate)
        {
            m_previewDialog = previewDialog;
            m_previewControl = previewControl;
            m_chart = chart;
            m_pageSettings = pageSettings ?? new PageSettings();
            m_printDocument = printDocument ?? new PrintDocument();
            m_printDocument.DefaultPageSettings = m_pageSettings;
            m_printDocument.PrintPage += PrintPage;
            m_header = header;
            m_footer = footer;
            m_updateTypes = updateTypes;
            m_autoUpdate = autoUpdate;
            m_fontHeader = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Regular);
            m_fontFooter = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular);
        }

        /// <summary>The document the pages are printed on (the preview shows it).</summary>
        internal PrintDocument Document
        {
            get { return m_printDocument; }
        }

        internal void SetPreviewControl(PrintPreviewControl control)
        {
            m_previewControl = control;
        }

        /// <summary>The chart has been rendered again: the next page takes its new image.</summary>
        internal void YB()
        {
            if (!m_autoUpdate)
                return;
            m_updateImage = true;
            if (m_previewControl != null && !m_previewControl.IsDisposed)
                m_previewControl.InvalidatePreview();
        }

        /// <summary>
        /// Prints one page. The image is the chart's raster image (the only image type); the background and graph
        /// fills are printed as the chart shows them.
        /// </summary>
        internal void WB(ImageType imageType, bool backgroundFill, bool graphFill, bool doubleRasterResolution, string header,
            string footer, bool keepAspectRatio, PageSettings pageSettings)
        {
            m_header = header;
            m_footer = footer;
            m_keepAspectRatio = keepAspectRatio;
            m_doubleRasterResolution = doubleRasterResolution;
            if (pageSettings != null)
            {
                m_pageSettings = pageSettings;
                m_printDocument.DefaultPageSettings = pageSettings;
            }
            m_updateImage = true;
            m_printDocument.Print();
        }

        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            Rectangle bounds = e.MarginBounds;
            Graphics g = e.Graphics;
            int top = bounds.Top;
            int bottom = bounds.Bottom;
            if (!string.IsNullOrEmpty(m_header))
            {
                SizeF size = g.MeasureString(m_header, m_fontHeader, bounds.Width);
                g.DrawString(m_header, m_fontHeader, Brushes.Black, new RectangleF(bounds.Left, top, bounds.Width, size.Height));
                top += (int)Math.Ceiling(size.Height) + 4;
            }
            if (!string.IsNullOrEmpty(m_footer))
            {
                SizeF size = g.MeasureString(m_footer, m_fontFooter, bounds.Width);
                bottom -= (int)Math.Ceiling(size.Height);
                g.DrawString(m_footer, m_fontFooter, Brushes.Black, new RectangleF(bounds.Left, bottom, bounds.Width, size.Height));
                bottom -= 4;
            }
            Bitmap image = GetImage();
            if (image != null && bottom > top)
            {
                Rectangle area = new Rectangle(bounds.Left, top, bounds.Width, bottom - top);
                if (m_keepAspectRatio && image.Width > 0 && image.Height > 0)
                {
                    double scale = Math.Min(area.Width / (double)image.Width, area.Height / (double)image.Height);
                    int w = (int)(image.Width * scale);
                    int h = (int)(image.Height * scale);
                    area = new Rectangle(area.Left + (area.Width - w) / 2, area.Top + (area.Height - h) / 2, w, h);
                }
                g.DrawImage(image, area);
            }
            e.HasMorePages = false;
        }

        private Bitmap GetImage()
        {
            if (m_chart == null || m_chart.IsDisposed)
                return m_image;
            if (m_updateImage || m_image == null)
            {
                Bitmap image = null;
                try
                {
                    image = m_chart.CaptureToBitmap();
                }
                catch (Exception)
                {
                    image = null;
                }
                if (image != null)
                {
                    if (m_image != null)
                        m_image.Dispose();
                    m_image = image;
                }
                m_updateImage = false;
            }
            return m_image;
        }

        public void Dispose()
        {
            if (m_printDocument != null)
                m_printDocument.PrintPage -= PrintPage;
            if (m_image != null)
            {
                m_image.Dispose();
                m_image = null;
            }
            if (m_fontHeader != null)
            {
                m_fontHeader.Dispose();
                m_fontHeader = null;
            }
            if (m_fontFooter != null)
            {
                m_fontFooter.Dispose();
                m_fontFooter = null;
            }
            m_previewControl = null;
        }
    }
}
