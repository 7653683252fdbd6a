// Written from its callers (025's Print: the print run and the chart's print request handler).
using System.Drawing.Printing;

namespace Arction.Wpf.Charting
{
    internal partial class LightningChartPrintDocumentBitmap
    {
        // 025's print run under the document's print step (the options are passed in the same order).
        internal void Print_On_ok(ImageType imageType, bool backgroundFill, bool graphFill, bool doubleRasterResolution, string header,
            string footer, bool keepAspectRatio, PageSettings pageSettings)
        {
            UpdateParameters(imageType, backgroundFill, graphFill, doubleRasterResolution, header, footer, keepAspectRatio, pageSettings);
        }

        // The chart's print request draws the page as the document's page event does.
        internal void AppPrintHandler(object sender, PrintPageEventArgs e)
        {
            OnPrintPage(sender, e);
        }
    }
}
