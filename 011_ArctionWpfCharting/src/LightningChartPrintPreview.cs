// Written from its callers (the chart's PrintPreview in 025, the print documents of 011 and 012): the modal print
// preview window. It shows the chart's print document in a preview control and prints it with the Print button.
using System;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Arction.Wpf.Charting
{
    internal class LightningChartPrintPreview : Form
    {
        private readonly PrintPreviewControl m_previewControl;
        private readonly PrintDocument m_printDocument;
        private readonly PageSettings m_pageSettings;
        private readonly LightningChartPrintDocumentBitmap m_document;
        private readonly string m_sHeader;
        private readonly string m_sFooter;

        /// <summary>Set when the preview renders the chart's device image (the document then closes the
        /// window after the page is drawn).</summary>
        internal bool m_bDXPreviewMode;

        /// <summary>Whether the window closes after the Print button printed the page.</summary>
        internal bool CloseAfterPrint;

        internal LightningChartPrintPreview(LightningChart chart, string header, string footer, bool autoCloseAfterPrint,
            ChartUpdateTypes updateType, bool recalculateFrameTimes)
        {
            m_sHeader = header;
            m_sFooter = footer;
            CloseAfterPrint = autoCloseAfterPrint;
            m_printDocument = new PrintDocument();
            m_pageSettings = chart.m_printerSettings != null ? chart.m_printerSettings.DefaultPageSettings : new PageSettings();

            m_previewControl = new PrintPreviewControl();
            m_previewControl.Dock = DockStyle.Fill;
            m_previewControl.Document = m_printDocument;

            Button printButton = new Button();
            printButton.Text = "Print";
            printButton.Dock = DockStyle.Bottom;
            printButton.Click += OnPrintClick;

            Controls.Add(m_previewControl);
            Controls.Add(printButton);
            Width = 800;
            Height = 600;

            m_document = new LightningChartPrintDocumentBitmap(this, m_previewControl, chart, m_pageSettings, m_printDocument, header, footer,
                updateType, recalculateFrameTimes);
        }

        private void OnPrintClick(object sender, EventArgs e)
        {
            m_document.UpdateParameters(ImageType.Raster, false, false, false, m_sHeader, m_sFooter, true, m_pageSettings);
            if (CloseAfterPrint)
                Close();
        }

        // The chart's print request draws the page into the request's graphics.
        internal void AppPrintPreviewHandler(object sender, PrintPageEventArgs e)
        {
            m_document.AppPrintHandler(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_document.Dispose();
                m_printDocument.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
