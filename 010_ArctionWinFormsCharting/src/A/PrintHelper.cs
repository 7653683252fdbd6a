/*
 * Prints or previews a LightningChartUltimate through a WinForms PrintDocument. PrintDataEx stores
 * the options and calls Print, which raises QueryPageSettings (answered with the stored page
 * settings) and PrintPage (handled by PrintFxPage). That handler records the page geometry and
 * draws the header. When a new image is needed, it swaps the chart backgrounds for white fills and
 * renders. PostPrintPage then captures the raster image, restores the backgrounds and chart size,
 * and draws the image, the footer and optional margin lines. The swapped-out fills, the cached
 * bitmap and the print Graphics are state shared between these steps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Globalization;
using CultureInfo = System.Globalization.CultureInfo;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewRound;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewPie3D;
using System.Threading;
using Timer = System.Threading.Timer;
using Arction.Licensing;
using System.Security.Cryptography;
using Arction.RenderingDefinitions;

namespace A
{
	// Handles the PrintDocument events and draws the chart onto the printed page.
	internal class PrintHelper : IDisposable {
		// Hundredths of an inch per point
		internal const float HundredthsOfInchPerPoint = 1.388889f;
		internal const float MeasuredScale = 25f;

		private LightningChartUltimate m_chart;

		// Our total Image to print at same resolution as chart image
		private Bitmap m_coImage;

		// Primitive type print preview control.
		internal PrintPreviewControl m_printPreviewControl;

		// User printer page settings
		internal PageSettings m_pageSettings;

		// Print document instance
		internal PrintDocument m_printDocument;

		// True if to print Title
		internal bool m_bPrintTitle;
		// Flag indicating that page is being printed
		internal bool m_bPrintingPage;

		// True if to draw the margin lines
		private bool m_printMargins;

		internal string m_strHeader;
		internal string m_strFooter;

		// FIRST HEADER FONT
		internal Font m_fontHeader;
		internal Font m_fontFooter;

		// X position of image.
		private int m_iX = 0;
		// Y position of image.
		private int m_iY = 0;

		// Windows Print graphics instance.
		private Graphics m_graphics = null;

		// Window left margin.
		private int m_iMarginLeft = 0;
		// Window top margin.
		private int m_iMarginTop = 0;
		// Window right margin.
		private int m_iMarginRight = 0;
		// Window bottom margin.
		private int m_iMarginBottom = 0;

		// Page width.
		private int m_iPageWidth = 0;
		// Page height.
		private int m_iPageHeight = 0;

		// Backup for graph background.
		private Fill m_fillGraphBackUp = null, m_fillBackUp = null;
		private double m_dOriginalWidth;
		private double m_dOriginalHeight;

		private ChartPrintPreview m_previewDialog;
		private bool printNotify;

		// True if to update chart GDI image
		internal bool m_bUpdateImage = true;
		// True if to print Chart background
		internal bool m_bPrintChartBack = true;
		// True if to print Graph background
		internal bool m_bPrintGraphBack = true;
		// True if to keep the aspect ratio of the chart
		internal bool m_bKeepAspectRatio = true;
		// Flag indicating active image type
		internal bool m_bRasterImage = true;

		/// <summary>
		/// Update mode passed back to RestoreChartSize after a raster print has enlarged the chart.
		/// </summary>
		private ChartUpdateTypes m_emUpdateValue = ChartUpdateTypes.Async;

		// Our own print request handled we will handle page counting
		internal PrintHelper(ChartPrintPreview sf, PrintPreviewControl primaryDialog, LightningChartUltimate chart, PageSettings ps, PrintDocument pd, string title, string footer, ChartUpdateTypes mainBufferUpdateOptions, bool autoUAR) {
			m_previewDialog = sf;
			m_printPreviewControl = primaryDialog;
			m_chart = chart;
			m_strHeader = title;
			m_strFooter = footer;
			m_pageSettings = ps;
			m_printDocument = pd;
			// Handlers are attached here and detached in Dispose. Keep the two in step, or the
			// document keeps a delegate into a disposed helper.
			m_printDocument.PrintPage += new PrintPageEventHandler(PrintFxPage);
			m_printDocument.QueryPageSettings += new QueryPageSettingsEventHandler(Doc_QueryPageSettings);
			// Override printer settings
			if (m_chart.m_printerSettings != null)
				m_printDocument.PrinterSettings = m_chart.m_printerSettings;
			// Header and footer fonts belong to this helper and are disposed in Dispose.
			m_fontHeader = new Font(StringTable.Get(58899), 14, FontStyle.Regular);
			m_fontFooter = new Font(StringTable.Get(58899), 14, FontStyle.Regular);

			m_emUpdateValue = mainBufferUpdateOptions;
			printNotify = autoUAR;
		}

		/// <summary>
		/// decimal(254, 0, 0, false, 3) is 254 scaled by 10^-3, that is 0.254, the number of
		/// millimetres in one hundredth of an inch.
		/// </summary>
		internal static readonly decimal MillimetersPerHundredthInch = new decimal(254, 0, 0, false, 3);

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool bDisposing) {
			// These asserts expect PostPrintPage to have handed both backup fills back before
			// disposal.
			DebugCheck.Assert(m_fillBackUp == null, StringTable.Get(58452));
			DebugCheck.Assert(m_fillGraphBackUp == null, StringTable.Get(58452));

			// Owned objects are released only on an explicit Dispose; the fields are cleared in
			// either case.
			if (bDisposing) {
				m_fillBackUp.SafeDispose();
				m_fillGraphBackUp.SafeDispose();
				m_fontHeader?.Dispose();
				m_fontFooter?.Dispose();
				if (m_coImage != null)
					m_coImage.Dispose();
				if (m_printDocument != null) {
					m_printDocument.PrintPage -= new PrintPageEventHandler(PrintFxPage);
					m_printDocument.QueryPageSettings -= new QueryPageSettingsEventHandler(Doc_QueryPageSettings);
				}
			}
			m_fillBackUp = null;
			m_fillGraphBackUp = null;
			m_printDocument = null;
			m_fontHeader = null;
			m_fontFooter = null;
			m_coImage = null;
			m_chart = null;
			m_printPreviewControl = null;
		}


		// Start printing handler
		internal void PrintDataEx(ImageType imageType, bool bChartArea, bool bGraphArea, bool bTitle, string sHeader, string sFooter, bool fixedScale, PageSettings pageSettings) {
			m_bRasterImage = imageType == ImageType.Raster;
			// Margin guide lines appear only after OnMarginSettingsChange; starting a print clears
			// that flag.
			m_printMargins = false;

			// Changing the title option makes the cached bitmap stale, so the next page renders
			// afresh.
			if (m_bPrintTitle != bTitle) {
				m_bUpdateImage = true;
			}
			m_bPrintChartBack = bChartArea;
			m_bPrintGraphBack = bGraphArea;
			m_bPrintTitle = bTitle;
			m_strHeader = sHeader;
			m_strFooter = sFooter;
			m_bKeepAspectRatio = fixedScale;
			// The settings are cloned so that later edits by the caller do not change what this
			// helper prints; Doc_QueryPageSettings hands out this copy.
			m_pageSettings = (PageSettings)pageSettings.Clone();
			// Print raises QueryPageSettings and PrintPage, which do the rendering; an exception
			// from printing reaches the caller.
			m_printDocument.Print();
		}

		// Creates printable graphics surface and backs up visual information
		private void PrintFxPage(object sender, PrintPageEventArgs ev) {
			// Recreate graphics.
			if (m_graphics != null && m_graphics != ev.Graphics) {
				// A Graphics left over from an earlier page is disposed, and the chart's reference
				// to it is dropped so the chart does not draw on it.
				m_graphics.Dispose();
				if (m_chart.m_previewGraphics != null) {
					m_chart.m_previewGraphics = null;
				}
			}
			m_graphics = ev.Graphics;
			m_iMarginLeft = ev.PageSettings.Margins.Left;
			m_iMarginTop = ev.PageSettings.Margins.Top;
			m_iMarginRight = ev.PageSettings.Margins.Right;
			m_iMarginBottom = ev.PageSettings.Margins.Bottom;
			// Paper sizes and margins are both in hundredths of an inch, so all the page
			// arithmetic below shares that unit.
			m_iPageWidth = ev.PageSettings.PaperSize.Width;
			m_iPageHeight = ev.PageSettings.PaperSize.Height;

			// Drawing starts at the top-left margin. m_iY then moves down past the header, and
			// GetDrawingRect uses it as the top of the image.
			m_iX = m_iMarginLeft;
			m_iY = m_iMarginTop;

			// In landscape the paper dimensions are swapped, so width and height describe the page
			// as it is drawn.
			if (ev.PageSettings.Landscape) {
				m_iPageWidth = ev.PageSettings.PaperSize.Height;
				m_iPageHeight = ev.PageSettings.PaperSize.Width;
			}

			if (m_strHeader != null && 0 < m_strHeader.Length) {
				// With the 14 point header font the offset is 14 * 1.388889 + 6.35 ≈ 25.79,
				// truncated to 25 hundredths of an inch.
				SolidBrush brushBlack = new SolidBrush(Color.Black);
				// add header
				m_graphics.DrawString(m_strHeader, m_fontHeader, brushBlack, new PointF(m_iX, m_iY));
				// Move Y reference
				m_iY += (Int32)(m_fontHeader.SizeInPoints * HundredthsOfInchPerPoint + 6.3500004f);

				brushBlack.Dispose();
			}
			// For vector output of XY, polar and Smith views, the chart is told to draw straight
			// onto the print Graphics within the page drawing rectangle. Otherwise any preview
			// Graphics the chart still holds from another page is disposed and cleared.
			if (!m_bRasterImage && (m_chart.m_chartType == ActiveView.ViewXY || m_chart.m_chartType == ActiveView.ViewPolar || m_chart.m_chartType == ActiveView.ViewSmith)) {
				if (m_chart.m_previewGraphics != m_graphics && m_chart.m_previewGraphics != null) {
					m_chart.m_previewGraphics.Dispose();
				}
				m_chart.m_previewGraphics = m_graphics;
				m_chart.m_bTriggerGDIRender = true;
				m_chart.m_drawType = DrawType.doGDIPreview;
				m_chart.m_previewBorders = GetDrawingRect();
				m_chart.m_printPageSettings = ev.PageSettings;
			} else if (m_chart.m_previewGraphics != m_graphics && m_chart.m_previewGraphics != null) {
				m_chart.m_previewGraphics.Dispose();
				m_chart.m_previewGraphics = null;
			}

			// A new render happens when an update is requested or no bitmap is cached. Otherwise
			// the cached bitmap is reused and PostPrintPage runs at once.
			if ( m_bUpdateImage || m_coImage == null) {
				// render chart to a bitmap of different dimensions
				DebugCheck.Assert(m_fillGraphBackUp == null, StringTable.Get(58704));
				DebugCheck.Assert(m_fillBackUp == null, StringTable.Get(58704));

				m_chart.TriggerDispose();

				// if no background wanted, replace the background with white
				if (!m_bPrintChartBack && m_chart.m_fillBackground != null) {
					// A plain white colour-only fill stands in for the chart background. The
					// original is kept in m_fillBackUp, with its resources released, until
					// PostPrintPage puts it back.
					Fill fillTmp = new Fill(null);
					fillTmp.m_enumStyle = RectFillStyle.ColorOnly;
					fillTmp.m_color = Color.White;
					fillTmp.m_enumGradientFillType = GradientFill.Solid;
					fillTmp.m_colorGradient = Color.White;
					fillTmp.m_dGradientDirection = 0;
					// backup old
					m_fillBackUp = m_chart.m_fillBackground;
					m_fillBackUp.ReleaseResources();
					m_chart.m_fillBackground = fillTmp;
				}
				// The same swap for the XY graph-area fill, which is kept in m_fillGraphBackUp.
				if (!m_bPrintGraphBack && m_chart.m_viewXY.m_fillGraph != null) {
					Fill fillTmp = new Fill(null);
					fillTmp.m_enumStyle = RectFillStyle.ColorOnly;
					fillTmp.m_color = Color.White;
					fillTmp.m_enumGradientFillType = GradientFill.Solid;
					fillTmp.m_colorGradient = Color.White;
					fillTmp.m_dGradientDirection = 0;
					// backup old
					m_fillGraphBackUp = m_chart.m_viewXY.m_fillGraph;
					m_fillGraphBackUp.ReleaseResources();
					m_chart.m_viewXY.m_fillGraph = fillTmp;
				}

				// The tick label scale type is set to 1 only for this render and is restored right
				// after, so the chart's own setting is unchanged once printing ends.
				int oldScaleType = m_chart.m_iTickLabelScaleType;
				m_chart.m_iTickLabelScaleType = 1;
				m_chart.Render();
				m_chart.m_iTickLabelScaleType = oldScaleType;

				// For the preview to work
				m_chart.m_bRefreshGraphics = true;
				m_chart.m_bRepaintGraphics = true;
				if (!m_bRasterImage) {
					if (m_chart.m_chartType == ActiveView.ViewXY || m_chart.m_chartType == ActiveView.ViewPolar || m_chart.m_chartType == ActiveView.ViewSmith) {
						m_chart.m_bRepaintGraphics = true;
						m_graphics.ResetTransform();
						m_chart.m_bTriggerGDIRender = true;
						m_chart.m_drawType = DrawType.doGDIPreview;
						m_chart.m_previewBorders = GetDrawingRect();
						m_chart.m_printPageSettings = ev.PageSettings;
					}
				}
				// Make sure we are printing vector graphics if that was selected
				m_bPrintingPage = m_bPrintTitle && m_bRasterImage;
				// m_bPrintingPage is set just above, and only when both the title and raster
				// options are on. In that case the chart is enlarged to twice its size for the
				// capture, and the recorded original size is used by RestoreChartSize in
				// PostPrintPage.
				if (m_bPrintingPage) {
					m_dOriginalWidth = m_chart.Width;
					m_dOriginalHeight = m_chart.Height;
					m_chart.ResizeForPrinting(m_dOriginalWidth * 2, m_dOriginalHeight * 2, true);
				} else {
					m_dOriginalWidth = m_chart.Width;
					m_dOriginalHeight = m_chart.Height;
					m_chart.SetCursor();
				}
			} else {
				// With a cached bitmap, only the original size is recorded before the page is
				// drawn.
				m_dOriginalWidth = m_chart.Width;
				m_dOriginalHeight = m_chart.Height;
				m_chart.m_bRepaintGraphics = !m_bRasterImage;
				m_chart.SetCursor();

				PostPrintPage();
			}
		}

		// This will print out our page
		internal void PostPrintPage() {
			// Rest flags for production of chart
			m_chart.m_bRefreshGraphics = false;
			m_chart.m_bRepaintGraphics = false;

			// This is decided before m_bUpdateImage is cleared below, so the later restore steps
			// still know that a render took place.
			bool bImageRendered = m_bUpdateImage || null == m_coImage;
			if (bImageRendered) {
				if (m_bRasterImage) {

					// create new image
					Bitmap backUpImage = null;
					if (m_coImage != null) {
						m_coImage.Dispose();
					}
					// The rendered surface is captured and copied into a new bitmap so the capture
					// can be disposed at once. Without a render device, a blank bitmap of the
					// render size is used.
					if (m_chart.m_rd != null) {
						backUpImage = m_chart.m_rd.CaptureToBitmap(null);
						m_coImage = new Bitmap(backUpImage);
						backUpImage.Dispose();
						backUpImage = null;
					} else {
						m_coImage = new Bitmap(m_chart.m_renderWidth, m_chart.m_renderHeight);
					}

					m_bUpdateImage = false;
				}
			}

			m_chart.TriggerDispose();

			// restore backgrounds
			if (m_fillGraphBackUp != null && !m_fillGraphBackUp.IsDisposed) {
				DebugCheck.Assert(m_chart.m_viewXY.m_fillGraph != m_fillGraphBackUp, StringTable.Get(58834));
				Fill backUp = m_chart.m_viewXY.m_fillGraph != m_fillGraphBackUp ? m_chart.m_viewXY.m_fillGraph : null;
				m_chart.m_viewXY.m_fillGraph = null;
				backUp.SafeDispose();
				m_chart.m_viewXY.m_fillGraph = m_fillGraphBackUp;
				m_fillGraphBackUp = null;
			}
			if (m_fillBackUp != null && !m_fillBackUp.IsDisposed) {
				DebugCheck.Assert(m_chart.m_fillBackground != m_fillBackUp, StringTable.Get(58834));
				Fill backUp = m_chart.m_fillBackground != m_fillBackUp ? m_chart.m_fillBackground : null;
				m_chart.m_fillBackground = null;
				backUp.SafeDispose();
				m_chart.m_fillBackground = m_fillBackUp;
				m_fillBackUp = null;
			}

			// After a raster capture, the render device is rebuilt at the normal render size and
			// the chart is redrawn. If the chart had been enlarged, its size is restored using the
			// margins of the active view, or empty padding for 3D and pie views.
			if (bImageRendered && m_bRasterImage) {
				m_chart.m_rd.RecreateGraphicsDevice(m_chart.m_renderWidth, m_chart.m_renderHeight, m_chart.m_deviceMode);

				m_chart.RefreshSeries(false);
				m_chart.Render();

				if (m_bPrintingPage) {
					m_bPrintingPage = false;
					switch (m_chart.m_chartType) {
						case ActiveView.ViewXY:
							m_chart.RestoreChartSize((int)m_dOriginalWidth, (int)m_dOriginalHeight, m_chart.m_viewXY.Margins, m_emUpdateValue, printNotify);
							break;
						case ActiveView.ViewPolar:
							m_chart.RestoreChartSize((int)m_dOriginalWidth, (int)m_dOriginalHeight, m_chart.m_viewPolar.Margins, m_emUpdateValue, printNotify);
							break;
						case ActiveView.ViewSmith:
							m_chart.RestoreChartSize((int)m_dOriginalWidth, (int)m_dOriginalHeight, m_chart.m_viewSmith.Margins, m_emUpdateValue, printNotify);
							break;
						case ActiveView.View3D:
						case ActiveView.ViewPie3D:
							m_chart.RestoreChartSize((int)m_dOriginalWidth, (int)m_dOriginalHeight, new Padding(), m_emUpdateValue, printNotify);
							break;
					}
				}
			} else {
				// Otherwise the chart is resized back to the size recorded in PrintFxPage and
				// redrawn.
				m_chart.ResizeForPrinting(m_dOriginalWidth, m_dOriginalHeight, true);
				m_chart.Render();
			}
			// Set up print graphics quality
			m_graphics.ResetTransform();

			// Clip one page
			m_graphics.SetClip(new Rectangle(0, 0, m_iPageWidth, m_iPageHeight));

			// Create correct scaled image
			if (m_coImage != null && m_bRasterImage) {
				// Get view port.
				Rectangle rectangle = GetDrawingRect();

				// Set up print graphics quality
				m_graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

				// The whole bitmap, measured in pixels, is stretched into the rectangle from
				// GetDrawingRect.
				m_graphics.DrawImage(
					m_coImage,
					rectangle,		// Destination
					0, 0,
					(float)(m_coImage.Width), (float)(m_coImage.Height),
					System.Drawing.GraphicsUnit.Pixel);
			}

			if (m_strFooter != null && 0 < m_strFooter.Length) {
				SolidBrush brushBlack = new SolidBrush(Color.Black);
				// The footer sits one font height above the bottom margin. With a page 1100 high,
				// a bottom margin of 100 and a 14 point font, y = 1100 - 100 - 19.44, truncated to
				// 980.
				int iCurrY = (int)(m_iPageHeight - m_iMarginBottom - m_fontFooter.SizeInPoints * HundredthsOfInchPerPoint);
				m_graphics.DrawString(m_strFooter, m_fontFooter, brushBlack, new PointF(m_iX, iCurrY));
				brushBlack.Dispose();

			}
			// Guide lines are drawn only for a preview after a margin change. Otherwise a preview
			// dialog set to close after printing is closed and released.
			if (m_printMargins) {
				SolidBrush brushGray = new SolidBrush(Color.FromArgb(100, 0, 0, 0));
				Pen pen = new Pen(brushGray, 1.0f);
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
				m_graphics.DrawLine(pen, new Point(0, m_iMarginTop), new Point(m_iPageWidth, m_iMarginTop));
				m_graphics.DrawLine(pen, new Point(m_iPageWidth - m_iMarginRight, 0), new Point(m_iPageWidth - m_iMarginRight, m_iPageHeight));
				m_graphics.DrawLine(pen, new Point(0, m_iPageHeight - m_iMarginBottom), new Point(m_iPageWidth, m_iPageHeight - m_iMarginBottom));
				m_graphics.DrawLine(pen, new Point(m_iMarginLeft, 0), new Point(m_iMarginLeft, m_iPageHeight));
				brushGray.Dispose();
				pen.Dispose();
			} else if (m_previewDialog != null && m_previewDialog.CloseAfterPrint) {
				m_previewDialog.Close();
				m_previewDialog = null;
			}

			// The print Graphics is disposed and cleared after each page, so the check at the
			// start of PrintFxPage finds nothing left to dispose.
			m_graphics.Dispose();
			m_graphics = null;
		}

		// Calculates the area of the page where the chart is drawn
		private Rectangle GetDrawingRect() {
			// Calclulate max width and height
			double dImageWidth = (double)(m_iPageWidth) - m_iMarginLeft - m_iMarginRight;
			// The image height starts below the header, because m_iY has already moved past it,
			// and it leaves room for the footer.
			double dImageHeight = (double)(m_iPageHeight) - m_iY - m_iMarginBottom;
			if (m_strFooter != null && 0 < m_strFooter.Length) {
				dImageHeight -= m_fontFooter.SizeInPoints * HundredthsOfInchPerPoint;
			}
			double dImageWidthTmp = dImageWidth;
			double dImageHeightTmp = dImageHeight;

			// If required under PreserveAspectRatio, we will console the image to not lose aspect
			if (m_bKeepAspectRatio) {
				// The aspect ratio is kept for raster images and for any view that is not round;
				// vector prints of round views fill the whole area.
				if (m_bRasterImage ||
					!(m_chart.m_activeView is ViewRoundBase)) {
					// Worked case: a usable area of 650 by 900 with a 400 by 800 render gives
					// aspect 0.5 and a height of 1300. That exceeds 900, so both sides are divided
					// by 1300/900, giving 450 by 900. An 800 by 400 render gives 650 by 325, which
					// fits unchanged.
					double dAspect = (double)(m_chart.m_renderWidth) / (double)(m_chart.m_renderHeight);
					dImageHeightTmp = dImageWidthTmp / dAspect;
					if (dImageWidth < dImageWidthTmp) {
						double dScale = dImageWidthTmp / dImageWidth;
						dImageWidthTmp /= dScale;
						dImageHeightTmp /= dScale;
					} else if (dImageHeight < dImageHeightTmp) {
						double dScale = dImageHeightTmp / dImageHeight;
						dImageWidthTmp /= dScale;
						dImageHeightTmp /= dScale;
					}
				}
			}
			return new Rectangle(m_iX, m_iY, (Int32)dImageWidthTmp, (Int32)dImageHeightTmp);
		}

		// Supplies the page settings for each printed page.
		private void Doc_QueryPageSettings(object sender, QueryPageSettingsEventArgs ev) {
			// Every page receives the same stored settings object.
			ev.PageSettings = m_pageSettings;
		}

		// Print setup changed, just repaint the view
		internal void OnMarginSettingsChange(PageSettings ps) {
			// Cloned for the same reason as in PrintDataEx. Setting m_printMargins and
			// invalidating the preview makes the regenerated preview show the margin lines.
			m_pageSettings = (PageSettings)ps.Clone();
			m_printMargins = true;
			m_printPreviewControl.InvalidatePreview();
		}
	}
}
