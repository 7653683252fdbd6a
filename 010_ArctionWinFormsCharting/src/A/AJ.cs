// Written for this build from its callers: the print preview form the main control's PrintPreview opens (modal),
// with a print button; the chart's "rendered" handler (UB) draws the preview again.
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting;

namespace A
{
    /// <summary>The chart's print preview: the page as BJ prints it, a print button and a close button.</summary>
    internal class AJ : Form
    {
        private readonly BJ m_printer;
        private readonly PrintPreviewControl m_previewControl;
        private readonly bool m_autoCloseAfterPrint;
        private readonly string m_header;
        private readonly string m_footer;

        internal AJ(LightningChartUltimate chart, string header, string footer, bool autoCloseAfterPrint, ChartUpdateTypes updateTypes, bool autoUpdate)
        {
            m_autoCloseAfterPrint = autoCloseAfterPrint;
            m_header = header;
            m_footer = footer;
            Text = "Print preview";
            Width = 800;
            Height = 600;
            StartPosition = FormStartPosition.CenterParent;

            m_previewControl = new PrintPreviewControl();
            m_previewControl.Dock = DockStyle.Fill;
            m_previewControl.UseAntiAlias = true;
            m_printer = new BJ(this, m_previewControl, chart, new PageSettings(), new PrintDocument(), header, footer, updateTypes, autoUpdate);
            m_previewControl.Document = m_printer.Document;

            ToolStrip toolStrip = new ToolStrip();
            toolStrip.Dock = DockStyle.Top;
            ToolStripButton printButton = new ToolStripButton("Print");
            printButton.Click += OnPrintClick;
            ToolStripButton closeButton = new ToolStripButton("Close");
            closeButton.Click += (sender, e) => Close();
            toolStrip.Items.Add(printButton);
            toolStrip.Items.Add(closeButton);

            Controls.Add(m_previewControl);
            Controls.Add(toolStrip);
        }

        /// <summary>The chart has been rendered again.</summary>
        internal void UB()
        {
            m_printer.YB();
        }

        private void OnPrintClick(object sender, EventArgs e)
        {
            using (PrintDialog dialog = new PrintDialog())
            {
                dialog.Document = m_printer.Document;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            m_printer.WB(ImageType.Raster, true, true, false, m_header, m_footer, true, m_printer.Document.DefaultPageSettings);
            if (m_autoCloseAfterPrint)
                Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_printer.Dispose();
            base.Dispose(disposing);
        }
    }
}
