namespace Arction.Wpf.SemibindableCharting.Printing
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Printing;
    using System.Windows.Forms;

    /// <summary>
    /// Printer class that controls the actual printing process.
    /// Supports both Preview and Print mode.
    /// </summary>
    internal class Printer
    {
        #region Fields
        /// <summary>
        /// Forces a fresh capture on the next page render. It goes true when the double-resolution
        /// setting changes, and false once a bitmap has been captured.
        /// </summary>
        internal bool m_bReloadImage = true;
        internal bool m_bUseBackgroundFill = true;
        internal bool m_bUseGraphFill = true;
        internal bool m_bKeepAspectRatio = true;
        /// <summary>
        /// Applies only to bitmap output. Vector printing ignores it, as shown by
        /// m_doubleResolutionAsked.
        /// </summary>
        internal bool m_bDoubleResolution;
        internal bool m_doubleResolutionAsked = false;
        internal bool m_bRenderAsBitmap = true;

        private bool m_bPreview;

        internal string m_header;
        internal string m_footer;
        internal Font m_fontHeader;
        internal Font m_fontFooter;

        private int m_x;
        private int m_y;

        private Graphics m_graphics;

        private int m_marginLeft;
        private int m_marginTop;
        private int m_marginRight;
        private int m_marginBottom;
        private int m_pageWidth;
        private int m_pageHeight;

        private LightningChartUltimate m_chart;
        private Bitmap m_bitmap;
        private Fill m_backgroundGFill;
        private Fill m_backgroundFill;

        private int m_prevChartWidth;
        private int m_prevChartHeight;

        private PrintPreviewControl m_printPreviewControl;
        private PageSettings m_pageSettings;
        private PrintDocument m_document;

        private Preview m_previewControl;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Printer"/> class.
        /// </summary>
        /// <param name="previewControl">Preview control.</param>
        /// <param name="printPreviewControl">Print preview control.</param>
        /// <param name="lightningChart">Lightning Chart control.</param>
        /// <param name="pageSettings">Page settings.</param>
        /// <param name="document">Print document.</param>
        /// <param name="header">Header text.</param>
        /// <param name="footer">Footer text.</param>
        internal Printer(
            Preview previewControl,
            PrintPreviewControl printPreviewControl,
            LightningChartUltimate lightningChart,
            PageSettings pageSettings,
            PrintDocument document,
            string header,
            string footer)
        {
            m_previewControl = previewControl;
            m_printPreviewControl = printPreviewControl;
            m_chart = lightningChart;
            m_header = header;
            m_footer = footer;
            m_pageSettings = pageSettings;

            m_document = document;
            // Both handlers stay attached to the given document for this instance's lifetime.
            // Every print or preview of that document runs through them.
            m_document.PrintPage += new PrintPageEventHandler(DocumentPrintPage);
            m_document.QueryPageSettings += new QueryPageSettingsEventHandler(DocumentQueryPageSettings);

            // Printer settings kept on the chart take precedence over those already on the
            // document.
            if (m_chart.m_printerSettings != null)
            {
                m_document.PrinterSettings = m_chart.m_printerSettings;
            }

            m_fontHeader = new Font("Arial", 14, FontStyle.Regular);
            m_fontFooter = new Font("Arial", 14, FontStyle.Regular);
        }
        #endregion

        #region FreeResources
        /// <summary>
        /// Free native resources.
        /// </summary>
        internal virtual void Dispose()
        {
            if (m_backgroundFill != null)
            {
                m_backgroundFill.Dispose();
            }

            if (m_backgroundGFill != null)
            {
                m_backgroundGFill.Dispose();
            }
        }
        #endregion

        #region FUNCTION: Print(ImageType bitmapRender, bool backgroundFill, bool graphFill, bool doubleResolution, string header, string footer, bool keepAspectRatio, PageSettings pageSettings)
        /// <summary>
        /// Executes printing.
        /// Prints chart view after specified parameters are set.
        /// </summary>
        /// <param name="bitmapRender">Print as bitmap or as vector.</param>
        /// <param name="backgroundFill">Should print chart background.</param>
        /// <param name="graphFill">Should print graph background.</param>
        /// <param name="doubleResolution">Double resolution is bitmap image.</param>
        /// <param name="header">Header text.</param>
        /// <param name="footer">Footer text.</param>
        /// <param name="keepAspectRatio">Should maintain aspect ratio.</param>
        /// <param name="pageSettings">Page settings.</param>
        internal void Print(Arction.RenderingDefinitions.ImageType bitmapRender, bool backgroundFill, bool graphFill, bool doubleResolution, string header, string footer, bool keepAspectRatio, PageSettings pageSettings)
        {
            // Raster means a captured bitmap scaled onto the page. Any other value means vector
            // drawing through GDI, but only for XY, Polar and Smith views.
            if (Arction.RenderingDefinitions.ImageType.Raster == bitmapRender)
            {
                m_bRenderAsBitmap = true;
            }
            else
            {
                m_bRenderAsBitmap = false;
            }

            m_bPreview = false;

            // Must be compared before m_bDoubleResolution is overwritten below. A cached bitmap
            // from the other resolution would otherwise be reused.
            if (m_bDoubleResolution != doubleResolution)
            {
                m_bReloadImage = true;
            }
            
            m_bUseBackgroundFill = backgroundFill;
            m_bUseGraphFill = graphFill;
            m_bDoubleResolution = doubleResolution;
            m_header = header;
            m_footer = footer;
            m_bKeepAspectRatio = keepAspectRatio;
            // Cloned so later changes by the caller do not alter this job.
            // DocumentQueryPageSettings hands this copy to every page. A null pageSettings throws
            // here.
            m_pageSettings = (PageSettings)pageSettings.Clone();

            // An exception from printing reaches the caller.
            m_document.Print();
        }
        #endregion

        #region DocumentPrintPage
        /// <summary>
        /// Renders chart image for printing.
        /// </summary>
        /// <param name="sender">Sender of a print page event.</param>
        /// <param name="e">Print page event arguments.</param>
        private void DocumentPrintPage(object sender, PrintPageEventArgs e)
        {
            m_graphics = e.Graphics;

            // Margins and paper size are in hundredths of an inch.
            m_marginLeft = e.PageSettings.Margins.Left;
            m_marginTop = e.PageSettings.Margins.Top;
            m_marginRight = e.PageSettings.Margins.Right;
            m_marginBottom = e.PageSettings.Margins.Bottom;

            m_pageWidth = e.PageSettings.PaperSize.Width;
            m_pageHeight = e.PageSettings.PaperSize.Height;

            m_x = m_marginLeft;
            m_y = m_marginTop;

            // Picture should be rotated.
            if (e.PageSettings.Landscape)
            {
                m_pageWidth = e.PageSettings.PaperSize.Height;
                m_pageHeight = e.PageSettings.PaperSize.Width;
            }

            Brush textBrush = new SolidBrush(Color.Black);

            if (m_header != null && 0 < m_header.Length)
            {
                m_graphics.DrawString(m_header, m_fontHeader, textBrush, new PointF(m_x, m_y));

                // 1.38889 = Point to millimeter coefficient on standard printer.
                m_y += (int)(m_fontHeader.SizeInPoints * PrinterPointSize + PrintGap * 0.254f);
            }

            if (!m_bRenderAsBitmap && (ActiveView.ViewXY == m_chart.m_chartType || ActiveView.ViewPolar == m_chart.m_chartType || ActiveView.ViewSmith == m_chart.m_chartType))
            {
                // The previous destination is disposed only when it is a different object, so the
                // printer's own page Graphics is never disposed here.
                if (m_chart.m_destinationGraphicsPrintGDI != m_graphics && m_chart.m_destinationGraphicsPrintGDI != null)
                {
                    m_chart.m_destinationGraphicsPrintGDI.Dispose();
                }

                m_chart.m_destinationGraphicsPrintGDI = m_graphics;
                m_chart.m_bTriggerGDIRender = true;
                m_chart.m_destinationGDI = Arction.Wpf.SemibindableCharting.Gdi.Destination.Print;
                m_chart.m_rectForVectorPrint = CalculateDestinationRectangle();
                m_chart.m_pageSettingsForVectorPrint = e.PageSettings;
            }
            else
            {
                // Cleared so bitmap output never draws into a Graphics from an earlier page or
                // job.
                m_chart.m_destinationGraphicsPrintGDI = null;
            }
            
            if (m_bReloadImage || null == m_bitmap)
            {
                // The current fills are saved before being replaced. The else branch of
                // RenderFinishedOnChart puts them back.
                m_backgroundGFill = m_chart.m_viewXY.m_fillGraph;
                m_backgroundFill = m_chart.ChartBackground;

                m_chart.BeginUpdate();
                
                if (!m_bUseBackgroundFill)
                {
                    var backgroundFill = new Fill(null);
                    backgroundFill.m_enumStyle = RectFillStyle.ColorOnly;
                    backgroundFill.m_color = Color.White;
                    backgroundFill.m_enumGradientFillType = GradientFill.Solid;
                    backgroundFill.m_colorGradient = Color.White;
                    backgroundFill.m_dGradientDirection = 0;

                    m_chart.ChartBackground = backgroundFill;
                }

                // The graph fill is replaced only when the XY view has one. A null graph fill
                // stays null.
                if (!m_bUseGraphFill)
                {
                    if (m_chart.m_viewXY.m_fillGraph != null)
                    {
                        var fillGraph = new Fill(null);
                        fillGraph.m_enumStyle = RectFillStyle.ColorOnly;
                        fillGraph.m_color = Color.White;
                        fillGraph.m_enumGradientFillType = GradientFill.Solid;
                        fillGraph.m_colorGradient = Color.White;
                        fillGraph.m_dGradientDirection = 0;

                        m_chart.m_viewXY.GraphBackground = fillGraph;
                    }
                }

                // Holds the active effect count at 1 only across this EndUpdate. The original is
                // read first so it can be restored right after.
                int tempEffectCount = m_chart.m_iActiveEffectCount;
                m_chart.m_iActiveEffectCount = 1;

                m_chart.EndUpdate();

                m_chart.m_iActiveEffectCount = tempEffectCount;

                // Cleared again at the start of RenderFinishedOnChart.
                m_chart.m_bCaptureImage = true;

                if (!m_bRenderAsBitmap)
                {
                    if (ActiveView.ViewXY == m_chart.m_chartType || ActiveView.ViewPolar == m_chart.m_chartType || ActiveView.ViewSmith == m_chart.m_chartType)
                    {
                        // Reset so the destination rectangle is applied in plain page coordinates.
                        m_graphics.ResetTransform();

                        m_chart.m_bTriggerGDIRender = true;
                        m_chart.m_destinationGDI = Arction.Wpf.SemibindableCharting.Gdi.Destination.Print;
                        m_chart.m_rectForVectorPrint = CalculateDestinationRectangle();
                        m_chart.m_pageSettingsForVectorPrint = e.PageSettings;
                    }
                }

                m_doubleResolutionAsked = m_bDoubleResolution && m_bRenderAsBitmap;

                if (m_doubleResolutionAsked)
                {
                    // The current size is saved so RenderFinishedOnChart can restore it. For
                    // example, an 800x600 chart renders at 1600x1200 for capture.
                    m_prevChartWidth = m_chart.m_iClientSizeW;
                    m_prevChartHeight = m_chart.m_iClientSizeH;

                    m_chart.ChangeSizeWPF(m_prevChartWidth * 2, m_prevChartHeight * 2, true);
                }
                else
                {
                    // Execution will jump into the function RenderFinishedOnChart when rendering is finished.
                    m_chart.DrawChart();
                }
            }
            else
            {
                m_chart.DrawChart();
                RenderFinishedOnChart();
            }
        }
        #endregion

        #region RenderFinishedOnChart
        /// <summary>
        /// Renders final chart content to destination graphics.
        /// </summary>
        internal void RenderFinishedOnChart()
        {
            m_chart.m_bCaptureImage = false;

            if ((m_bReloadImage || null == m_bitmap) && m_bRenderAsBitmap)
            {
                // The capture is copied into a new Bitmap so the one returned by the renderer can
                // be disposed at once. The previous cached copy is disposed before being replaced.
                Bitmap bitmapOrg = m_chart.m_rd.CaptureToBitmap(null);
                
                if (null != m_bitmap)
                {
                    m_bitmap.Dispose();
                }

                m_bitmap = new Bitmap(bitmapOrg);
                bitmapOrg.Dispose();
                bitmapOrg = null;
                m_bReloadImage = false;

                m_chart.BeginUpdate();
                m_chart.m_viewXY.FreeAllSeriesDrawData();
                m_chart.m_viewXY.FreeAxesDrawData();
                m_chart.EndUpdate();

                // Restores the size saved before doubling. XY uses the XY view's margins, while
                // Polar and Smith use the polar view's margins.
                if (m_doubleResolutionAsked)
                {
                    m_doubleResolutionAsked = false;

                    if (m_chart.m_chartType == ActiveView.ViewXY)
                    {
                        m_chart.FinishChangedSizeRendering(m_prevChartWidth, m_prevChartHeight, m_chart.m_viewXY.Margins);
                    }
                    else if (m_chart.m_chartType == ActiveView.ViewPolar || m_chart.m_chartType == ActiveView.ViewSmith)
                    {
                        m_chart.FinishChangedSizeRendering(m_prevChartWidth, m_prevChartHeight, m_chart.m_viewPolar.Margins);
                    }
                }
            }
            else
            {
                m_chart.BeginUpdate();
                m_chart.m_viewXY.GraphBackground = m_backgroundGFill;
                m_chart.ChartBackground = m_backgroundFill;
                m_chart.m_viewXY.FreeAllSeriesDrawData();
                m_chart.m_viewXY.FreeAxesDrawData();
                m_chart.EndUpdate();
            }

            // Clears any transform left by vector rendering and limits drawing to the page as
            // sized for this orientation.
            m_graphics.ResetTransform();
            m_graphics.SetClip(new Rectangle(0, 0, m_pageWidth, m_pageHeight));

            if (null != m_bitmap)
            {
                if (m_bRenderAsBitmap)
                {
                    Rectangle destRect = CalculateDestinationRectangle();

                    m_graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // The whole bitmap is scaled into the destination rectangle. A
                    // double-resolution bitmap puts twice the pixels per axis into the same area.
                    m_graphics.DrawImage(m_bitmap, destRect, 0, 0, m_bitmap.Width, m_bitmap.Height, GraphicsUnit.Pixel);
                }
            }

            if (m_footer != null && 0 < m_footer.Length)
            {
                Brush textBrush = new SolidBrush(Color.Black);
                // For a 1100-high page with a 100 bottom margin: 1100 - 100 - 19.44 = 980.56,
                // truncated to 980. The footer's top edge sits there.
                int ySpot = (int)(m_pageHeight - m_marginBottom - m_fontFooter.SizeInPoints * PrinterPointSize);

                // Draw footer.
                m_graphics.DrawString(m_footer, m_fontFooter, textBrush, new PointF(m_x, ySpot));
            }

            if (m_bPreview)
            {
                // Draw margins to show where printable area is.
                SolidBrush brush = new SolidBrush(Color.FromArgb(100, 0, 0, 0));
                Pen penMargins = new Pen(brush, 1);
                penMargins.DashStyle = DashStyle.DashDot;
                m_graphics.DrawLine(penMargins, new Point(0, m_marginTop), new Point(m_pageWidth, m_marginTop));
                m_graphics.DrawLine(penMargins, new Point(m_pageWidth - m_marginRight, 0), new Point(m_pageWidth - m_marginRight, m_pageHeight));
                m_graphics.DrawLine(penMargins, new Point(0, m_pageHeight - m_marginBottom), new Point(m_pageWidth, m_pageHeight - m_marginBottom));
                m_graphics.DrawLine(penMargins, new Point(m_marginLeft, 0), new Point(m_marginLeft, m_pageHeight));
            }
            else
            {
                if (m_previewControl != null)
                {
                    if (m_previewControl.m_bCloseAfterPrint == true)
                    {
                        // Cleared after closing so a later page of the same job does not close it
                        // again.
                        m_previewControl.Close();
                        m_previewControl = null;
                    }
                }
            }
        }
        #endregion

        #region CalculateDestinationRectangle
        /// <summary>
        /// Calculates the rectangle the chart is drawn into on the page.
        /// </summary>
        /// <returns>Destination rectangle.</returns>
        private Rectangle CalculateDestinationRectangle()
        {
            // maxH starts from m_y, so any header space was already taken off.
            double maxW = m_pageWidth - m_marginLeft - m_marginRight;
            double maxH = m_pageHeight - m_y - m_marginBottom;

            // Leave room for footer.
            if (m_footer != null && 0 < m_footer.Length)
            {
                // Same footer height as used when drawing it, here 19.44 for a 14 pt font.
                maxH -= m_fontFooter.SizeInPoints * PrinterPointSize;
            }

            double width = maxW;
            double height = maxH;

            if (m_bKeepAspectRatio)
            {
                // Vector output of round views fills the whole area, with no aspect correction.
                if (m_bRenderAsBitmap || !(m_chart.m_activeView is Views.ViewRound.ViewRoundBase))
                {
                    double aspectRatio = m_chart.m_iClientSizeW / (double)m_chart.m_iClientSizeH;
                    // Width starts at the full available width. With maxW 650 and maxH 800, a
                    // 500x1000 chart gives height 1300, scale 1.625, and a final size of 400x800.
                    height = width / aspectRatio;

                    if (maxW < width)
                    {
                        double scale = (width / maxW);
                        width /= scale;
                        height /= scale;
                    }
                    else if (maxH < height)
                    {
                        double scale = (height / maxH);
                        width /= scale;
                        height /= scale;
                    }
                }
            }

            // Always anchored at the left margin and below the header. Fractions are truncated.
            return new Rectangle((int)m_x, (int)m_y, (int)width, (int)height);
        }
        #endregion

        #region DocumentQueryPageSettings
        /// <summary>
        /// Called when settings are queried.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void DocumentQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            // Use same page settings as selected.
            e.PageSettings = m_pageSettings;
        }
        #endregion

        #region RenderPreview
        /// <summary>
        /// Renders preview.
        /// </summary>
        /// <param name="pageSettings">Page settings.</param>
        internal void RenderPreview(PageSettings pageSettings)
        {
            m_pageSettings = (PageSettings)pageSettings.Clone();
            m_bPreview = true;

            // Makes the preview control regenerate its pages, which runs DocumentPrintPage with
            // m_bPreview set.
            m_printPreviewControl.InvalidatePreview();
        }
        #endregion

        #region Const
        internal const float PrinterPointSize = 1.3888888f;
        internal const float PrintGap = 25;
        /// <summary>
        /// Decimal 254 with scale 3, that is 0.254.
        /// </summary>
        internal static readonly decimal PrintCoeff = new decimal(254, 0, 0, false, 3);
        #endregion
    }
}
