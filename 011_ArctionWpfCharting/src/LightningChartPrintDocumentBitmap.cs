/*
 * Prints a LightningChart onto the pages of a System.Drawing PrintDocument, for both the print
 * preview and the printer. The constructor hooks PrintPage and QueryPageSettings; UpdateParameters
 * stores one run's options, clones the page settings and calls Print, which hands m_settings to
 * the page and then raises OnPrintPage. OnPrintPage reads margins and paper size, draws the
 * header, and either prepares a fresh chart image or, when a cached bitmap exists, calls render
 * itself. In raster mode render captures the chart into m_bitmap and scales it into the rectangle
 * from GetOutputRectangle; it also restores the swapped fills and the chart size, then draws
 * footer and margin lines. The page fields that OnPrintPage sets (m_g, margins, page size,
 * m_uiYPos) are read by render and GetOutputRectangle, so OnPrintPage must run first on each page.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views.ViewRound;
using Arction.Wpf.Charting.Views.View3D;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal partial class LightningChartPrintDocumentBitmap : IDisposable
    {
        /// <summary>
        /// Turns a font size in points into page units; for a 14 pt font, 14 * 1.388889 ≈ 19.44.
        /// </summary>
        internal const float c__fPointsToHundredthsOfInchRatio = 1.388889f;
        internal const float c__pdmmcExactInchesToPaperMMsRatio = 25f;
        internal const decimal c__dHundredthOfInchInMMs = 0.254m;

        private LightningChart m_chart;
        private Bitmap m_bitmap;
        private PrintPreviewControl m_preview;
        private PageSettings m_settings;//print page preview
        private PrintDocument m_printDocument;//print page
        internal bool m_bUseTempPageSettings;//with chart printing temporarily using different settings
        /// <summary>
        /// Set in OnPrintPage only for a raster capture with temporary page settings; render then
        /// reapplies the view margins and clears it.
        /// </summary>
        internal bool m_bIncludeMarginsInDX;
        private bool m_bShowMarginLines;
        internal string m_sHeader;
        internal string m_sFooter;
        internal System.Drawing.Font m_fontHeaderText;
        internal System.Drawing.Font m_fontFooterText;
        /// <summary>
        /// Drawing cursor in page units: X stays at the left margin, while Y starts at the top
        /// margin and moves below the header. Both give the chart rectangle's origin, and X also
        /// places the footer.
        /// </summary>
        private int m_uiXPos;
        private int m_uiYPos;
        /// <summary>
        /// Page Graphics from the last PrintPage event; render disposes it and sets it to null at
        /// its end.
        /// </summary>
        private Graphics m_g;
        private int m_nMarginLeft;
        private int m_nMarginTop;
        private int m_nMarginRight;
        private int m_nMarginBottom;
        private int m_nPageWidth;
        private int m_nPageHeight;
        /// <summary>
        /// Original graph and background fills, held while plain white fills stand in for them
        /// during capture; render puts them back and nulls these fields.
        /// </summary>
        private Fill m_fillMargin;
        private Fill m_fillPrintBackground;
        /// <summary>
        /// Chart size recorded before printing, used afterwards to restore the render dimensions or
        /// to reapply margins.
        /// </summary>
        private double m_nPrintInitDCWidth;
        private double m_nPrintInitDCHeight;
        private LightningChartPrintPreview m_preview_wrapper;
        private bool m_bRecalculateFrameTimes;
        /// <summary>
        /// Starts true so the first page captures; UpdateParameters sets it when the temporary
        /// settings mode changes, and a raster capture clears it.
        /// </summary>
        internal bool m_bReConstructBitmap = true;
        internal bool m_bPrintRemoveBackground = true;
        internal bool m_bPrintRemoveGraphBackground = true;
        internal bool m_bWithMargins = true;
        /// <summary>
        /// True for ImageType.Raster: the chart is captured into m_bitmap and scaled onto the page.
        /// False sends XY, Polar and Smith views straight to the printer Graphics.
        /// </summary>
        internal bool m_gObjCrispAutoChange = true;
        private ChartUpdateTypes m_gUpdateType = ChartUpdateTypes.Async;

        /// <summary>
        /// Both handlers stay attached until Dispose; the header and footer fonts made here are
        /// owned by this object and disposed there.
        /// </summary>
        internal LightningChartPrintDocumentBitmap(LightningChartPrintPreview previewWrapper, PrintPreviewControl previewControl, LightningChart chart, PageSettings pageSettings, PrintDocument printDocument, string header, string footer, ChartUpdateTypes updateType, bool recalculateFrameTimes)
        {
            m_preview_wrapper = previewWrapper;
            m_preview = previewControl;
            m_chart = chart;

            m_sHeader = header;
            m_sFooter = footer;

            m_settings = pageSettings;
            m_printDocument = printDocument;

            m_printDocument.PrintPage += OnPrintPage;
            m_printDocument.QueryPageSettings += OnQueryPageSettings;

            if (m_chart.m_printerSettings != null)
            {
                m_printDocument.PrinterSettings = m_chart.m_printerSettings;
            }

            //Define header/footer text fonts

            m_fontHeaderText = new System.Drawing.Font("Arial", 14, FontStyle.Regular);
            m_fontFooterText = new System.Drawing.Font("Arial", 14, FontStyle.Regular);
            m_gUpdateType = updateType;
            m_bRecalculateFrameTimes = recalculateFrameTimes;
        }
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        void Dispose(bool disposing)
        {
            DebugHelper.Assert(m_fillPrintBackground == null, "Bad print background dispose call");
            DebugHelper.Assert(m_fillMargin == null, "Bad print background dispose call");

            // Fills, fonts and the bitmap are released only when disposing, but every reference
            // below is cleared in both cases.
            if (disposing)
            {
                if (m_fillPrintBackground != null) m_fillPrintBackground.CleanUp();
                if (m_fillMargin != null) m_fillMargin.CleanUp();

                if (m_fontHeaderText != null)
                {
                    m_fontHeaderText.Dispose();
                }
                if (m_fontFooterText != null)
                {
                    m_fontFooterText.Dispose();
                }

                if (m_bitmap != null)
                {
                    m_bitmap.Dispose();
                }


                // Detaching the handlers keeps later Print calls on the same document from
                // reaching this object.
                if (m_printDocument != null)
                {
                    m_printDocument.PrintPage -= OnPrintPage;
                    m_printDocument.QueryPageSettings -= OnQueryPageSettings;
                }
            }
            m_fillPrintBackground = null;
            m_fillMargin = null;

            m_printDocument = null;

            m_fontHeaderText = null;
            m_fontFooterText = null;

            m_bitmap = null;

            m_chart = null;

            m_preview = null;
        }

        /// <summary>
        /// Stores the options for one print run, then prints synchronously. An exception from Print
        /// reaches the caller.
        /// </summary>
        internal void UpdateParameters(ImageType imageType, bool printRemoveBackground, bool printRemoveGraphBackground, bool useTempPageSettings, string header, string footer, bool withMargins, PageSettings pageSettings)
        {
            m_gObjCrispAutoChange = imageType == ImageType.Raster;
            // Margin lines are hidden for a print run; only setPageSettings turns them on for the
            // preview.
            m_bShowMarginLines = false;

            if (m_bUseTempPageSettings != useTempPageSettings)
            {
                m_bReConstructBitmap = true;
            }

            m_bPrintRemoveBackground = printRemoveBackground;
            m_bPrintRemoveGraphBackground = printRemoveGraphBackground;

            m_bUseTempPageSettings = useTempPageSettings;

            m_sHeader = header;
            m_sFooter = footer;

            m_bWithMargins = withMargins;

            // A clone, so the caller can change its PageSettings without altering this run;
            // OnQueryPageSettings hands this copy to each page.
            m_settings = (PageSettings)pageSettings.Clone();

            m_printDocument.Print();

        }

        void OnPrintPage(object sender, PrintPageEventArgs e)
        {
            // A Graphics kept from an earlier page is disposed when a new one arrives, and the
            // chart's reference to it is cleared so it is not used after disposal.
            if (m_g != null && m_g != e.Graphics)
            {
                m_g.Dispose();
                if (m_chart.m_gUnderwayGraphics != null)
                {
                    m_chart.m_gUnderwayGraphics = null;
                }

            }

            m_g = e.Graphics;
            m_nMarginLeft = e.PageSettings.Margins.Left;
            m_nMarginTop = e.PageSettings.Margins.Top;
            m_nMarginRight = e.PageSettings.Margins.Right;
            m_nMarginBottom = e.PageSettings.Margins.Bottom;

            m_nPageWidth = e.PageSettings.PaperSize.Width;
            m_nPageHeight = e.PageSettings.PaperSize.Height;

            // All in hundredths of an inch
            m_uiXPos = m_nMarginLeft;
            m_uiYPos = m_nMarginTop;

            // PaperSize is given upright, so landscape swaps the two values: 850 x 1100 becomes a
            // page 1100 wide and 850 high.
            if (e.PageSettings.Landscape)
            {
                m_nPageWidth = e.PageSettings.PaperSize.Height;
                m_nPageHeight = e.PageSettings.PaperSize.Width;
            }

            //Header text
            if (m_sHeader != null && 0 < m_sHeader.Length)
            {
                Brush fontBrush = new SolidBrush(Color.Black);

                m_g.DrawString(m_sHeader, m_fontHeaderText, fontBrush, new PointF(m_uiXPos, m_uiYPos));
                // Moves the cursor below the header; with a 14 pt font, 19.44 + 6.35 = 25.79,
                // truncated to 25, so a top margin of 100 puts the chart at Y 125.
                m_uiYPos += (int)(m_fontHeaderText.SizeInPoints * c__fPointsToHundredthsOfInchRatio + 6.3500004f);
                fontBrush.Dispose();
            }

            // Vector path: the chart is told to render its GDI output into this page Graphics,
            // inside the output rectangle, using these page settings.
            if (m_gObjCrispAutoChange == false && (m_chart.m_chartType == ActiveView.ViewXY || m_chart.m_chartType == ActiveView.ViewPolar || m_chart.m_chartType == ActiveView.ViewSmith))
            {
                //Must reset device
                if (m_chart.m_gUnderwayGraphics != m_g && m_chart.m_gUnderwayGraphics != null)
                {
                    m_chart.m_gUnderwayGraphics.Dispose();
                }
                m_chart.m_gUnderwayGraphics = m_g;
                m_chart.m_bTriggerGDIRender = true;
                m_chart.m_gTriggerDCRedir = GDIPreEnableStyle.ForImagePrinting;
                m_chart.m_rctTriggerOutptutRect = GetOutputRectangle();
                m_chart.m_print_psPageSettings = e.PageSettings;
            }
            else
            {
                //Releave m_gUnderwayGraphics for chart component capturing
                if (m_chart.m_gUnderwayGraphics != m_g && m_chart.m_gUnderwayGraphics != null)
                {
                    m_chart.m_gUnderwayGraphics.Dispose();
                    m_chart.m_gUnderwayGraphics = null;
                }
            }

            // Rebuild path: the chart is redrawn for print, and in raster mode render then
            // captures it. When a cached bitmap exists, the else branch reuses it.
            if (m_bReConstructBitmap || m_bitmap == null)
            {
                DebugHelper.Assert(m_fillMargin == null, "");
                DebugHelper.Assert(m_fillPrintBackground == null, "");

                m_chart.DisposeDXGraphics();
                // While m_bPrintRemoveBackground is false, the chart background is swapped for a
                // solid white ColorOnly fill; the original is frozen and kept for render to
                // restore.
                if (m_bPrintRemoveBackground == false && m_chart.m_fillBackground != null)
                {
                    Fill fill = new Fill(null);
                    fill.m_enumStyle = RectFillStyle.ColorOnly;//Don't make gradient
                    fill.m_color1 = ColorRD.White;
                    fill.m_enumGradientFillType = GradientFill.Solid;
                    fill.m_gradientColor = ColorRD.White;
                    fill.m_dGradientDirection = 0;

                    m_fillPrintBackground = m_chart.m_fillBackground;
                    m_fillPrintBackground.FreezeHardBeforePrint();
                    m_chart.m_fillBackground = fill;
                }

                // Same swap for the ViewXY graph fill, kept in m_fillMargin.
                if (m_bPrintRemoveGraphBackground == false && m_chart.m_viewXY.m_fillGraph != null)
                {
                    Fill fill = new Fill(null);
                    fill.m_enumStyle = RectFillStyle.ColorOnly;//Don't make gradient
                    fill.m_color1 = ColorRD.White;
                    fill.m_enumGradientFillType = GradientFill.Solid;
                    fill.m_gradientColor = ColorRD.White;
                    fill.m_dGradientDirection = 0;

                    m_fillMargin = m_chart.m_viewXY.m_fillGraph;
                    m_fillMargin.FreezeHardBeforePrint();
                    m_chart.m_viewXY.m_fillGraph = fill;
                }

                //Force non-real time mode
                int nFramesWereSetToWhenPrinting = m_chart.m_renderSpeedWhenPrinting;
                // Render speed is held at 1 for this one Draw and then set back to its earlier
                // value; the printing flags set next are cleared by render.
                m_chart.m_renderSpeedWhenPrinting = 1;
                m_chart.Draw(true);
                m_chart.m_renderSpeedWhenPrinting = nFramesWereSetToWhenPrinting;//Can't change to real time mode recording, but change back to what it was
                m_chart.m_bPrintingNonRealTimeMode = true;
                m_chart.m_bPrintingMode = true;

                if (m_gObjCrispAutoChange == false)
                {
                    if (m_chart.m_chartType == ActiveView.ViewXY || m_chart.m_chartType == ActiveView.ViewPolar || m_chart.m_chartType == ActiveView.ViewSmith)
                    {
                        m_chart.m_bPrintingMode = true;

                        m_g.ResetTransform();//Must reset transformation Matrix, because it may have been translated for margins
                        m_chart.m_bTriggerGDIRender = true;
                        m_chart.m_gTriggerDCRedir = GDIPreEnableStyle.ForImagePrinting;
                        m_chart.m_rctTriggerOutptutRect = GetOutputRectangle();
                        m_chart.m_print_psPageSettings = e.PageSettings;
                    }
                }

                // With margins included, the DX surface is made twice the chart size, so an 800 x
                // 600 chart gets a 1600 x 1200 surface.
                m_bIncludeMarginsInDX = m_bUseTempPageSettings && m_gObjCrispAutoChange;
                if (m_bIncludeMarginsInDX)
                {
                    m_nPrintInitDCWidth = m_chart.ActualWidth;
                    m_nPrintInitDCHeight = m_chart.ActualHeight;
                    m_chart.InitDXGraphics(m_nPrintInitDCWidth * 2, m_nPrintInitDCHeight * 2, true);
                }
                else
                {
                    m_nPrintInitDCWidth = m_chart.ActualWidth;
                    m_nPrintInitDCHeight = m_chart.ActualHeight;
                    m_chart.SetRenderDataDimensions();//Must update render dinminsions to a new size
                }
            }
            else
            {
                m_nPrintInitDCWidth = m_chart.ActualWidth;
                m_nPrintInitDCHeight = m_chart.ActualHeight;
                //Stored in m_bitmap
                m_chart.m_bPrintingMode = (m_gObjCrispAutoChange == false);

                m_chart.SetRenderDataDimensions();

                render();
            }

        }

        //Permanent print/preview page bitmap storage, so printing doesn't need to redraw chart
        internal void render()
        {
            // Clears the printing flags that OnPrintPage set before drawing.
            m_chart.m_bPrintingNonRealTimeMode = false;
            m_chart.m_bPrintingMode = false;

            // Captures only in raster mode and only when the bitmap is stale or absent; otherwise
            // the stored bitmap is drawn again.
            if (m_bReConstructBitmap || m_bitmap == null)
            {
                if (m_gObjCrispAutoChange == true)
                {
                    Bitmap grBitmap = null;
                    if (m_bitmap != null)
                    {
                        m_bitmap.Dispose();
                    }
                    if (m_chart.m_rd != null)
                    {
                        // The capture is copied into a new Bitmap so the intermediate one can be
                        // disposed at once.
                        grBitmap = m_chart.m_rd.CaptureToBitmap(null).ToSystemDrawingBitmap();
                        m_bitmap = new Bitmap(grBitmap);
                        grBitmap.Dispose();
                        grBitmap = null;
                    }
                    else
                    {
                        // With no render device, a blank bitmap of the chart's initialized size is
                        // used.
                        m_bitmap = new Bitmap(m_chart.m_nInitializedDCWidth, m_chart.m_nInitializedDCHeight);
                    }

                    m_bReConstructBitmap = false;
                }
            }

            m_chart.DisposeDXGraphics();

            //Return saved margins
            if (m_fillMargin != null && !m_fillMargin.BackHardFreezed)
            {
                DebugHelper.Assert(!(m_chart.m_viewXY.m_fillGraph == m_fillMargin), "Unexpected error");
                Fill grOldStyle = m_chart.m_viewXY.m_fillGraph != m_fillMargin ? m_chart.m_viewXY.m_fillGraph : null;
                m_chart.m_viewXY.m_fillGraph = null;
                grOldStyle.CleanUp();


                m_chart.m_viewXY.m_fillGraph = m_fillMargin;
                m_fillMargin = null;
            }

            // Same restore for the chart background fill.
            if (m_fillPrintBackground != null && !m_fillPrintBackground.BackHardFreezed)
            {
                DebugHelper.Assert(!(m_chart.m_fillBackground == m_fillPrintBackground), "Unexpected error");
                Fill grOldStyle = m_chart.m_fillBackground != m_fillPrintBackground ? m_chart.m_fillBackground : null;
                m_chart.m_fillBackground = null;
                grOldStyle.CleanUp();

                m_chart.m_fillBackground = m_fillPrintBackground;
                m_fillPrintBackground = null;
            }

            // After a raster capture, the device is recreated at the chart's own size and redrawn
            // for the screen; otherwise the size recorded in OnPrintPage is restored.
            if ((m_bReConstructBitmap || m_bitmap == null) && m_gObjCrispAutoChange == true)
            {
                m_chart.m_rd.RecreateGraphicsDevice(m_chart.m_nInitializedDCWidth, m_chart.m_nInitializedDCHeight, m_chart.m_font_forgdi);

                m_chart.CreateChartAreaBackgroundAndGraphRects(false);

                m_chart.Draw(true);

                // After the doubled surface, the view's margins are reapplied at the recorded
                // size; 3D and Pie3D get zero margins, and other views need nothing here.
                if (m_bIncludeMarginsInDX)
                {
                    m_bIncludeMarginsInDX = false;

                    switch (m_chart.m_chartType)
                    {
                        case ActiveView.ViewXY:
                            m_chart.ApplyAndUpdateNewMarginsAfterChartPrint((int)m_nPrintInitDCWidth, (int)m_nPrintInitDCHeight, m_chart.m_viewXY.Margins, m_gUpdateType, m_bRecalculateFrameTimes);
                            break;
                        case ActiveView.ViewPolar:
                            m_chart.ApplyAndUpdateNewMarginsAfterChartPrint((int)m_nPrintInitDCWidth, (int)m_nPrintInitDCHeight, m_chart.m_viewPolar.Margins, m_gUpdateType, m_bRecalculateFrameTimes);
                            break;
                        case ActiveView.ViewSmith:
                            m_chart.ApplyAndUpdateNewMarginsAfterChartPrint((int)m_nPrintInitDCWidth, (int)m_nPrintInitDCHeight, m_chart.m_viewSmith.Margins, m_gUpdateType, m_bRecalculateFrameTimes);
                            break;

                        case ActiveView.View3D:
                        case ActiveView.ViewPie3D:
                            m_chart.ApplyAndUpdateNewMarginsAfterChartPrint((int)m_nPrintInitDCWidth, (int)m_nPrintInitDCHeight, new System.Windows.Thickness(0), m_gUpdateType, m_bRecalculateFrameTimes);
                            break;
                    }
                }
            }
            else
            {
                m_chart.RestoreRenderDimensionsAfterPrint(m_nPrintInitDCWidth, m_nPrintInitDCHeight, true);

                m_chart.Draw(true);
            }

            //Now render the device to paper
            m_g.ResetTransform();//Must reset transformation Matrix, because it may have been translated for margins
            m_g.SetClip(new Rectangle(0, 0, m_nPageWidth, m_nPageHeight));//must add clip, so won't paint on borders

            // Only raster mode draws a bitmap here; in vector mode the page content comes from the
            // chart render that OnPrintPage pointed at this Graphics.
            if (m_bitmap != null && m_gObjCrispAutoChange == true)
            {
                RectangleRD outputRect = GetOutputRectangle();
                m_g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                // Scales the whole bitmap, from its pixel size, into the output rectangle in page
                // units.
                m_g.DrawImage(m_bitmap,outputRect.ToDrawingRectangleF(),0,0,m_bitmap.Width,m_bitmap.Height,GraphicsUnit.Pixel);
            }

            //Footer text
            if (m_sFooter != null && 0 < m_sFooter.Length)
            {
                Brush fontBrush = new SolidBrush(Color.Black);
                // Footer sits one font height above the bottom margin: 1100 - 100 - 19.44 =
                // 980.56, drawn at Y 980.
                int nFooterY = (int)(m_nPageHeight - m_nMarginBottom - m_fontFooterText.SizeInPoints * c__fPointsToHundredthsOfInchRatio);
                m_g.DrawString(m_sFooter, m_fontFooterText, fontBrush, new PointF(m_uiXPos, nFooterY));
                fontBrush.Dispose();
            }

            // Drawn only after setPageSettings: a semi-transparent dash-dot line at each of the
            // four margin edges.
            if (m_bShowMarginLines)
            {
                SolidBrush grBrush = new SolidBrush(Color.FromArgb(100, 0, 0, 0));
                Pen grPen = new Pen(grBrush, 1f);
                grPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;

                m_g.DrawLine(grPen, new Point(0, m_nMarginTop), new Point(m_nPageWidth, m_nMarginTop));
                m_g.DrawLine(grPen, new Point(m_nPageWidth - m_nMarginRight, 0), new Point(m_nPageWidth - m_nMarginRight, m_nPageHeight));

                m_g.DrawLine(grPen, new Point(0, m_nPageHeight - m_nMarginBottom), new Point(m_nPageWidth, m_nPageHeight - m_nMarginBottom));
                m_g.DrawLine(grPen, new Point(m_nMarginLeft, 0), new Point(m_nMarginLeft, m_nPageHeight));

                grBrush.Dispose();
                grPen.Dispose();
            }
            else
            {
                // When no margin lines are shown, a preview wrapper in DX preview mode is closed
                // and dropped.
                if(m_preview_wrapper!=null)
                {
                    if(m_preview_wrapper.m_bDXPreviewMode)
                    {
                        m_preview_wrapper.Close();
                        m_preview_wrapper = null;
                    }
                }
            }

            //No longer need
            m_g.Dispose();
            m_g = null;
        }

        /// <summary>
        /// Usable area is the page minus the side margins, and below the header cursor down to the
        /// bottom margin, less one footer line. Example: 850 x 1100, margins of 100 and cursor 125
        /// give 650 x 855.56.
        /// </summary>
        RectangleRD GetOutputRectangle()
        {
            double grWidth = m_nPageWidth - m_nMarginLeft - m_nMarginRight;
            double grHeight = m_nPageHeight - m_uiYPos - m_nMarginBottom;
            if (m_sFooter != null && 0 < m_sFooter.Length)
            {
                grHeight -= m_fontFooterText.SizeInPoints * c__fPointsToHundredthsOfInchRatio;
            }

            double grActualArea = grWidth;
            double grActualAreaHeight = grHeight;
            // With margins, the rectangle keeps the chart's initialized aspect ratio. Example: an
            // 800 x 600 chart gives 650 / 1.333 = 487.5, so 650 x 487. A 400 x 800 chart would
            // need 1300; dividing by 1300 / 855.56 = 1.52 gives 427 x 855. Without margins the
            // whole area is used.
            if (m_bWithMargins == true)
            {
                // Applied to every view in raster mode, but in vector mode only to views not
                // derived from ViewRoundBase.
                if (m_gObjCrispAutoChange == true || !(m_chart.m_viewBase is ViewRoundBase))//when ViewRound then need of square keep, else shrink
                {
                    double initialRatio = m_chart.m_nInitializedDCWidth / (double)m_chart.m_nInitializedDCHeight;//actual ratio, window aspect ratio

                    grActualAreaHeight = grActualArea / initialRatio;
                    if (grWidth < grActualArea)
                    {
                        double dGracedValue = grActualArea / grWidth;

                        grActualArea /= dGracedValue;
                        grActualAreaHeight /= dGracedValue;
                    }
                    else if (grHeight < grActualAreaHeight)
                    {
                        double dGracedValue = grActualAreaHeight / grHeight;

                        grActualArea /= dGracedValue;
                        grActualAreaHeight /= dGracedValue;
                    }
                }
            }

            return new RectangleRD(m_uiXPos, m_uiYPos, (int)grActualArea, (int)grActualAreaHeight);
        }

        /// <summary>
        /// Every page gets the stored settings, so the last clone from UpdateParameters or
        /// setPageSettings decides paper and margins.
        /// </summary>
        void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            //set the preview page size
            e.PageSettings = m_settings;
        }

        /// <summary>
        /// Stores a clone of the accepted settings, turns on margin lines and invalidates the
        /// preview so it redraws its pages with them.
        /// </summary>
        internal void setPageSettings(PageSettings pageSettings)
        {
            //update print/preview parameters, when the new settings are accepted
            m_settings = (PageSettings)pageSettings.Clone();
            m_bShowMarginLines = true;
            m_preview.InvalidatePreview();
        }
    }
}
