using System;

using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Arction.LightningChartUltimate.Printing
{
	class Printer
	{
		/// <summary>
		/// 100/72: one point in hundredths of an inch, the printer page unit.
		/// </summary>
		internal const float PrinterPointSize = 1.3888888f;	//point size in 1/100 inch (printer device independent point size)
		internal const float PrintGap = 25;	//gap below the header
		/// <summary>
		/// Scales the header gap, e.g. 25 * 0.254 = 6.35 hundredths of an inch.
		/// </summary>
		internal const decimal PrintCoeff = 0.254m;	//1 = 1/10 in etc

		LightningChartUltimate m_chart;
		SlimDx.RenderDeviceSlimDx m_renderer;
		Bitmap m_bitmap;
		PrintPreviewControl m_printPreviewControl;
		PageSettings m_pageSettings;
		PrintDocument m_document;

		internal bool m_bReloadImage = true;
		internal bool m_bUseBackgroundFill;
		internal bool m_bUseGraphFill;
		internal bool m_bDoubleResolution;
		internal bool m_doubleResolutionAsked = false;
		internal bool m_bKeepAspectRatio = true;
		bool m_bPreview = false;

		internal string m_header;
		internal string m_footer;
		internal Font m_fontHeader;
		internal Font m_fontFooter;

		int m_x;
		int m_y;
		Graphics m_graphics;
		int m_marginLeft;
		int m_marginTop;
		int m_marginRight;
		int m_marginBottom;
		int m_pageWidth;
		int m_pageHeight;

		Fill m_backgroundGFill;
		Fill m_backgroundFill;

		int m_prevChartWidth;
		int m_prevChartHeight;

		internal Printer(PrintPreviewControl printPreviewControl, LightningChartUltimate lightningChart, PageSettings pageSettings, PrintDocument document)
		{
			m_printPreviewControl = printPreviewControl;
			m_chart = lightningChart;
			m_renderer = m_chart.m_rd;
			m_header = m_chart.Title.Text;
			m_pageSettings = pageSettings;
			m_document = document;

			m_document.PrintPage += new PrintPageEventHandler(DocumentPrintPage);
			m_document.QueryPageSettings += new QueryPageSettingsEventHandler(DocumentQueryPageSettings);

			m_fontHeader = new Font("Arial", 14f, FontStyle.Regular);
			m_fontFooter = new Font("Arial", 14f, FontStyle.Regular);
		}

		internal void Print(bool backgroundFill, bool graphFill, bool doubleResolution, string header, string footer, bool keepAspectRatio)
		{
			m_bPreview = false;

			// A resolution change forces a new capture, since the cached bitmap was taken at the
			// old size.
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

			// A print error reaches the caller.
			m_document.Print();
		}

		void DocumentPrintPage(object sender, PrintPageEventArgs e)
		{
			m_graphics = e.Graphics;

			//margins
			m_marginLeft = e.PageSettings.Margins.Left;
			m_marginTop = e.PageSettings.Margins.Top;
			m_marginRight = e.PageSettings.Margins.Right;
			m_marginBottom = e.PageSettings.Margins.Bottom;

			//page width
			m_pageWidth = e.PageSettings.PaperSize.Width;
			m_pageHeight = e.PageSettings.PaperSize.Height;

			//create chart render area
			m_x = m_marginLeft;
			m_y = m_marginTop;

			// Paper sizes are given in portrait, so width and height swap for landscape.
			if (e.PageSettings.Landscape == true)
			{
				//landscape orientation
				m_pageWidth = e.PageSettings.PaperSize.Height;
				m_pageHeight = e.PageSettings.PaperSize.Width;
			}

			Brush brush = new SolidBrush(Color.Black);	//headers and footer render color
			if (m_header != null && 0 < m_header.Length)
			{
				//header on top of image
				m_graphics.DrawString(m_header, m_fontHeader, brush, new PointF(m_x, m_y));
				// Moves the chart below the header, e.g. a 14 pt font gives 14*1.389 + 6.35 = 25
				// hundredths of an inch.
				m_y += (int)(m_fontHeader.SizeInPoints * PrinterPointSize + PrintGap * (float)PrintCoeff);
			}

			if (m_footer != null && 0 < m_footer.Length)
			{
				//footer starts from bottom
				m_graphics.DrawString(m_footer, m_fontFooter, brush, new PointF(m_x, m_pageHeight - m_marginBottom - m_fontFooter.SizeInPoints * PrinterPointSize));
			}

			//render the chart and gather it
			if (m_bReloadImage || m_bitmap == null)
			{
				m_backgroundGFill = m_chart.m_viewXY.GraphBackground;
				m_backgroundFill = m_chart.Background;

				// Original fills were saved above and are restored after capture in
				// RenderFinishedOnChart.
				m_chart.BeginUpdate();

				if (m_bUseBackgroundFill == false)
				{
					//fill background as white (print without background effects)
					Fill fill = new Fill(null);
					fill.Style = RectFillStyle.ColorOnly;
					fill.Color = Color.White;
					fill.GradientFill = GradientFill.Solid;
					fill.GradientColor = Color.White;
					fill.GradientDirection = 0.0;
					m_chart.Background = fill;
				}

				if (m_bUseGraphFill == false)
				{
					//fill graph area as white (print without background effects)
					Fill fill = new Fill(null);
					fill.Style = RectFillStyle.ColorOnly;
					fill.Color = Color.White;
					fill.GradientFill = GradientFill.Solid;
					fill.GradientColor = Color.White;
					fill.GradientDirection = 0.0;
					m_chart.ViewXY.GraphBackground = fill;
				}

				m_chart.EndUpdate(false);

				if (m_bDoubleResolution)
				{
					//draw the chart 2x bigger to be able to catch the image of it,
					//after render done, you need to resize it back to it's place

					m_doubleResolutionAsked = true;
					// The size is restored in RenderFinishedOnChart, which must be called after
					// the enlarged chart renders; no capture happens on this path here.
					m_prevChartWidth = m_chart.Width;
					m_prevChartHeight = m_chart.Height;
					m_chart.m_bCaptureImage = true;
					m_chart.Size = new Size(
						m_prevChartWidth * 2,
						m_prevChartHeight * 2);
				}
				else
				{
					//just draw

					//directly, use old render to capture
					m_doubleResolutionAsked = false;

					//paint chart, this will end up by capturing the chart
					//at best, this needed to be done through Refresh event
					m_chart.DrawChart();

					//render done, capture image of it
					this.RenderFinishedOnChart();
				}
			}
			else
			{
				//just repaint
				//paint chart, this will end up by capturing the chart
				m_chart.DrawChart();
				// With a cached bitmap no re-render is needed, but this call still places the
				// image on the page.
				RenderFinishedOnChart();
			}
		}

		/// <summary>
		/// This function is called when the chart was refreshed before print and we can capture the image of it
		/// </summary>
		internal void RenderFinishedOnChart()
		{
			if (m_bReloadImage ||
				m_bitmap == null)
			{
				// Capture must follow rendering with the white fills, before they are restored.
				m_bitmap = m_renderer.CaptureToBitmap(null);

				m_bReloadImage = false;
				m_chart.BeginUpdate();
				m_chart.m_viewXY.GraphBackground = m_backgroundGFill;
				m_chart.Background = m_backgroundFill;
				m_chart.EndUpdate();

				//capture done, resize to normal size
				if (m_doubleResolutionAsked)
				{
					m_doubleResolutionAsked = false;
					m_chart.Size = new Size(m_prevChartWidth, m_prevChartHeight);
				}
				else
				{
					//just refresh
					m_chart.Refresh();	//force refresh that graphics are properly drawn
				}
			}

			// Cleared on every page, ending the capture mode set for double resolution.
			m_chart.m_bCaptureImage = false;

			if (m_bitmap != null)
			{
				double pagew = (m_pageWidth - m_marginLeft - m_marginRight);
				// Uses m_y, so the space taken by the header is already excluded.
				double pageh = (m_pageHeight - m_y - m_marginBottom);

				if (m_footer != null && 0 < m_footer.Length)
				{
					pageh -= m_fontFooter.SizeInPoints * PrinterPointSize;
				}

				double imw = pagew;
				double imh = pageh;

				if (m_bKeepAspectRatio)
				{
					double aspect = ((double)m_bitmap.Width / (double)m_bitmap.Height);	//aspect between width and height
					// Fit to width first, e.g. a 2:1 image on 750 wide gives 375 high; if taller
					// than the page, both sides shrink by the same factor.
					imh = imw / aspect;	//height in proportion to image aspect, not yet checked that fits in

					if (pagew < imw)
					{
						double coeff = imw / pagew;
						imw /= coeff;
						imh /= coeff;
					}
					else if (pageh < imh)
					{
						double coeff = (imh / pageh);
						imw /= coeff;
						imh /= coeff;
					}
				}

				//render to printer
				Rectangle rect = new Rectangle(m_x, m_y, (int)imw, (int)imh);
				m_graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				m_graphics.DrawImage(m_bitmap, rect, 0, 0, m_bitmap.Width, m_bitmap.Height, System.Drawing.GraphicsUnit.Pixel);
			}

			// Margin guides are drawn only for previews, never on printed pages.
			if (m_bPreview == true)
			{
				SolidBrush blackBrush = new SolidBrush(Color.FromArgb(100, 0, 0, 0));
				Pen blackPen = new Pen(blackBrush, 1);
				blackPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;

				//preview mode margins visualization
				m_graphics.DrawLine(blackPen,
					new Point(0, m_marginTop),
					new Point(this.m_pageWidth, m_marginTop));
				m_graphics.DrawLine(blackPen,
					new Point(m_pageWidth - m_marginRight, 0),
					new Point(m_pageWidth - m_marginRight, m_pageHeight));
				m_graphics.DrawLine(blackPen,
					new Point(0, m_pageHeight - m_marginBottom),
					new Point(m_pageWidth, m_pageHeight - m_marginBottom));
				m_graphics.DrawLine(blackPen,
					new Point(m_marginLeft, 0),
					new Point(m_marginLeft, m_pageHeight));
			}
		}

		/// <summary>
		/// Each page uses the stored settings instead of the printer's defaults.
		/// </summary>
		void DocumentQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
		{
			//e.PageSettings is from printer side. We need to set it to whatever we have.
			e.PageSettings = m_pageSettings;
		}

		internal void RenderPreview()
		{
			m_bPreview = true;
			m_printPreviewControl.InvalidatePreview();
		}
	}
}
