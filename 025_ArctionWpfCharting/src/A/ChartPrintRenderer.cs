/*
 * Prints a chart through a PrintDocument, either as a captured bitmap scaled onto the page or, for
 * XY, polar and Smith views in vector mode, by handing the page Graphics to the chart. Print
 * stores the options and starts printing; QueryPageSettings returns the stored settings and
 * PrintPage lays out the header, swaps in white fills when backgrounds are off and re-renders the
 * chart. CompletePrintPage then captures the bitmap, restores the fills and chart size, and draws
 * the image, footer and, in preview, margin lines. Page values are in hundredths of an inch.
 */
using System;
namespace A
{
internal class ChartPrintRenderer : System.IDisposable
{
/// <summary>
/// One point is 1/72 inch, i.e. 100/72 ≈ 1.389 hundredths, so a 14 pt font takes about 19.4
/// hundredths of page height.
/// </summary>
internal const float PointsToHundredthsOfInch = 1.3888888f;
internal const float DefaultSpacing = 25f;
private Arction.Wpf.Charting.LightningChart m_chart;
private System.Drawing.Bitmap m_chartImage;
private System.Windows.Forms.PrintPreviewControl m_previewControl;
private System.Drawing.Printing.PageSettings m_pageSettings;
private System.Drawing.Printing.PrintDocument m_printDocument;
/// <summary>
/// Forces a new chart render and capture on the next page; Print sets it when the image type,
/// resolution or either background flag changes, and CompletePrintPage clears it only after a
/// raster capture.
/// </summary>
internal bool RefreshImage=true;
internal bool PrintBackground=true;
internal bool PrintGraphBackground=true;
internal bool HighResolution;
internal bool KeepAspectRatio=true;
/// <summary>
/// True only while a raster print renders the chart at double size, so CompletePrintPage knows to
/// restore the original size.
/// </summary>
internal bool Upscaled;
internal bool RasterImage=true;
/// <summary>
/// Set by RefreshPreview and cleared by Print, so dashed margin lines appear in the preview but not
/// in a printed page.
/// </summary>
private bool m_showMargins;
internal string Header;
internal string Footer;
internal System.Drawing.Font HeaderFont;
internal System.Drawing.Font FooterFont;
/// <summary>
/// Top-left of the content area; m_contentY moves below the header and becomes the y of the chart
/// image.
/// </summary>
private int m_contentX;
private int m_contentY;
private System.Drawing.Graphics m_graphics;
private int m_marginLeft;
private int m_marginTop;
private int m_marginRight;
private int m_marginBottom;
private int m_pageWidth;
private int m_pageHeight;
private Arction.Wpf.Charting.Fill m_savedGraphFill;
private Arction.Wpf.Charting.Fill m_savedBackgroundFill;
/// <summary>
/// The chart's ActualWidth and ActualHeight before printing, used to set its size back after the
/// page is rendered.
/// </summary>
private double m_originalWidth;
private double m_originalHeight;
private Arction.Wpf.Charting.ChartUpdateTypes m_updateType=Arction.Wpf.Charting.ChartUpdateTypes.Async;
private XF m_previewForm;
private bool m_restoreOption;
internal ChartPrintRenderer(XF previewForm, System.Windows.Forms.PrintPreviewControl previewControl, Arction.Wpf.Charting.LightningChart chart, System.Drawing.Printing.PageSettings pageSettings, System.Drawing.Printing.PrintDocument printDocument, string header, string footer, Arction.Wpf.Charting.ChartUpdateTypes updateType, bool restoreOption)
{
m_previewForm = previewForm;
m_previewControl = previewControl;
m_chart = chart;
Header = header;
Footer = footer;
m_pageSettings = pageSettings;
m_printDocument = printDocument;
// Printing reaches this class only through these two handlers, which Dispose unhooks again.
m_printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.OnPrintPage);
m_printDocument.QueryPageSettings += new System.Drawing.Printing.QueryPageSettingsEventHandler(this.OnQueryPageSettings);
// When the chart's ET is set, it replaces the document's printer settings.
if(m_chart.ET!=null)
m_printDocument.PrinterSettings=this.m_chart.ET;
// Header and footer fonts are created here at 14 pt and owned by this object, which disposes them.
HeaderFont=new System.Drawing.Font(DM.C(48057), 14f, System.Drawing.FontStyle.Regular);
FooterFont=new System.Drawing.Font(DM.C(48057), 14f, System.Drawing.FontStyle.Regular);
m_updateType=updateType;
m_restoreOption=restoreOption;
}
internal const decimal HundredthInchToMillimeters=0.254m;
public void Dispose()
{
Dispose(true);
System.GC.SuppressFinalize(this);
}
private void Dispose(bool disposing)
{
ML.A(m_savedBackgroundFill==null, DM.C(47610));
ML.A(m_savedGraphFill==null, DM.C(47610));
// Fonts, bitmap and saved fills are released and the handlers unhooked only when disposing; the
// references below are cleared either way.
if(disposing)
{
Arction.Wpf.Charting.ExtensionsClass.UB(m_savedBackgroundFill);
Arction.Wpf.Charting.ExtensionsClass.UB(m_savedGraphFill);
if (HeaderFont != null) HeaderFont.Dispose();
if (FooterFont != null) FooterFont.Dispose();
if (m_chartImage != null) m_chartImage.Dispose();
if(m_printDocument!=null)
{
m_printDocument.PrintPage -= new System.Drawing.Printing.PrintPageEventHandler(this.OnPrintPage);
m_printDocument.QueryPageSettings -= new System.Drawing.Printing.QueryPageSettingsEventHandler(this.OnQueryPageSettings);
}
}
m_savedBackgroundFill=null;
m_savedGraphFill=null;
m_printDocument=null;
HeaderFont=null;
FooterFont=null;
m_chartImage=null;
m_chart=null;
m_previewControl=null;
}
internal void Print(Arction.Wpf.Charting.ImageType imageType, bool printBackground, bool printGraphBackground, bool highResolution, string header, string footer, bool keepAspectRatio, System.Drawing.Printing.PageSettings pageSettings)
{
// Old and new options are compared before being overwritten, since a changed image type,
// resolution or background choice makes the cached bitmap stale.
if(RasterImage!=(imageType==Arction.Wpf.Charting.ImageType.Raster)||HighResolution!=highResolution||PrintBackground!=printBackground||PrintGraphBackground!=printGraphBackground)
RefreshImage=true;
RasterImage=imageType==Arction.Wpf.Charting.ImageType.Raster;
m_showMargins=false;
PrintBackground=printBackground;
PrintGraphBackground=printGraphBackground;
HighResolution=highResolution;
Header=header;
Footer=footer;
KeepAspectRatio=keepAspectRatio;
// Cloned so later changes to the caller's settings do not reach the pages; OnQueryPageSettings
// hands this copy to each page.
m_pageSettings=(System.Drawing.Printing.PageSettings)pageSettings.Clone();
m_printDocument.Print();
}
private void OnPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
{
// A Graphics kept from an earlier page that differs from this page's is disposed, and the chart's
// CS is cleared if set.
if(m_graphics!=null&&(object)m_graphics!=e.Graphics)
{
m_graphics.Dispose();
if(m_chart.CS!=null)
m_chart.CS=null;
}
m_graphics=e.Graphics;
m_marginLeft=e.PageSettings.Margins.Left;
m_marginTop=e.PageSettings.Margins.Top;
m_marginRight=e.PageSettings.Margins.Right;
m_marginBottom=e.PageSettings.Margins.Bottom;
m_pageWidth=e.PageSettings.PaperSize.Width;
m_pageHeight=e.PageSettings.PaperSize.Height;
m_contentX=m_marginLeft;
m_contentY=m_marginTop;
// Paper size is given in portrait, so landscape swaps width and height; margins are used as given.
if(e.PageSettings.Landscape)
{
m_pageWidth=e.PageSettings.PaperSize.Height;
m_pageHeight=e.PageSettings.PaperSize.Width;
}
if(Header!=null&&0<Header.Length)
{
System.Drawing.Brush brush=new System.Drawing.SolidBrush(System.Drawing.Color.Black);
m_graphics.DrawString(Header, HeaderFont, brush, new System.Drawing.PointF((float)m_contentX, (float)m_contentY));
// Moves the content below the header: for 14 pt, 14 × 1.3888888 + 6.35 ≈ 25.8, truncated to 25
// hundredths of an inch.
m_contentY+=(int)(HeaderFont.SizeInPoints*ChartPrintRenderer.PointsToHundredthsOfInch+6.3500004f);
brush.Dispose();
}
if(!RasterImage)
{
// Only XY, polar and Smith views take the vector path; the page Graphics becomes the chart's CS,
// and the image bounds and page settings are handed over with it.
if(m_chart.m_chartType==Arction.Wpf.Charting.ActiveView.ViewXY||m_chart.m_chartType==Arction.Wpf.Charting.ActiveView.ViewPolar||m_chart.m_chartType==Arction.Wpf.Charting.ActiveView.ViewSmith)
{
if((object)m_chart.CS!=m_graphics&&m_chart.CS!=null)
m_chart.CS.Dispose();
m_chart.CS=m_graphics;
m_chart.m_bTriggerGDIRender=true;
m_chart.BS=NC.C;
m_chart.GT=GetImageBounds();
m_chart.BT=e.PageSettings;
}
else
{
// In both non-vector cases a CS other than this page's Graphics is disposed and cleared.
if((object)m_chart.CS!=m_graphics&&m_chart.CS!=null)
{
m_chart.CS.Dispose();
m_chart.CS=null;
}
}
}
else
{
if((object)m_chart.CS!=m_graphics&&m_chart.CS!=null)
{
m_chart.CS.Dispose();
m_chart.CS=null;
}
}
// A new render happens only when options changed or no bitmap exists yet; otherwise the cached
// bitmap is reused and the page is finished at once.
if(RefreshImage||m_chartImage==null)
{
ML.A(m_savedGraphFill==null, DM.C(47862));
ML.A(m_savedBackgroundFill==null, DM.C(47862));
// CompletePrintPage is not called on this path, so the swapped fills and any enlarged size stay in
// place until it runs.
m_chart.RUC();
// When the background is not printed, the chart's fill is saved and replaced by a solid white one;
// CompletePrintPage puts the saved fill back.
if(!PrintBackground&&m_chart.m_fillBackground!=null)
{
Arction.Wpf.Charting.Fill whiteBackground=new Arction.Wpf.Charting.Fill(null);
whiteBackground.m_enumStyle=Arction.Wpf.Charting.RectFillStyle.ColorOnly;
whiteBackground.m_color=System.Drawing.Color.White;
whiteBackground.m_enumGradientFillType=Arction.Wpf.Charting.GradientFill.Solid;
whiteBackground.m_colorGradient=System.Drawing.Color.White;
whiteBackground.m_dGradientDirection=0.0;
m_savedBackgroundFill=m_chart.m_fillBackground;
m_savedBackgroundFill.GEC();
m_chart.m_fillBackground=whiteBackground;
}
// Same swap for the XY graph area fill, kept in m_savedGraphFill.
if(!PrintGraphBackground&&m_chart.m_viewXY.m_fillGraph!=null)
{
Arction.Wpf.Charting.Fill whiteGraph=new Arction.Wpf.Charting.Fill(null);
whiteGraph.m_enumStyle=Arction.Wpf.Charting.RectFillStyle.ColorOnly;
whiteGraph.m_color=System.Drawing.Color.White;
whiteGraph.m_enumGradientFillType=Arction.Wpf.Charting.GradientFill.Solid;
whiteGraph.m_colorGradient=System.Drawing.Color.White;
whiteGraph.m_dGradientDirection=0.0;
m_savedGraphFill=m_chart.m_viewXY.m_fillGraph;
m_savedGraphFill.GEC();
m_chart.m_viewXY.m_fillGraph=whiteGraph;
}
// IS is forced to 1 only around SUC and then restored.
int previousIS=m_chart.IS;
m_chart.IS=1;
m_chart.SUC();
m_chart.IS=previousIS;
m_chart.OR=true;
m_chart.PU=true;
// For vector output, the transform is reset after SUC and the GDI render state is set again with
// fresh image bounds.
if(!RasterImage&&(m_chart.m_chartType==Arction.Wpf.Charting.ActiveView.ViewXY||m_chart.m_chartType==Arction.Wpf.Charting.ActiveView.ViewPolar||m_chart.m_chartType==Arction.Wpf.Charting.ActiveView.ViewSmith))
{
m_chart.PU=true;
m_graphics.ResetTransform();
m_chart.m_bTriggerGDIRender=true;
m_chart.BS=NC.C;
m_chart.GT=GetImageBounds();
m_chart.BT=e.PageSettings;
}
// High resolution applies only to raster output: the chart is resized to twice its current size,
// e.g. 600×400 becomes 1200×800, before rendering.
Upscaled=HighResolution&&RasterImage;
if(Upscaled)
{
m_originalWidth=m_chart.ActualWidth;
m_originalHeight=m_chart.ActualHeight;
m_chart.BYC(m_originalWidth*2.0, m_originalHeight*2.0, true);
}
else
{
m_originalWidth=m_chart.ActualWidth;
m_originalHeight=m_chart.ActualHeight;
m_chart.CVC();
}
}
else
{
m_originalWidth=m_chart.ActualWidth;
m_originalHeight=m_chart.ActualHeight;
// With a cached image, PU is set only for vector output, and the page is finished straight away.
m_chart.PU=!RasterImage;
m_chart.CVC();
CompletePrintPage();
}
}
internal void CompletePrintPage()
{
m_chart.OR=false;
m_chart.PU=false;
// Only raster output is captured; for vector output RefreshImage stays true and no bitmap is
// cached, so every vector page takes the refresh path.
if(RefreshImage||m_chartImage==null)
{
if(RasterImage)
{
System.Drawing.Bitmap capture = null;
if(m_chartImage!=null)
m_chartImage.Dispose();
if(m_chart.m_rd!=null)
{
// The capture is copied into a new Bitmap and released at once, so m_chartImage holds its own
// copy.
capture=m_chart.m_rd.CaptureToBitmap(null);
m_chartImage=new System.Drawing.Bitmap((System.Drawing.Image)capture);
capture.Dispose();
capture=null;
}
else
{
// Without m_rd a blank bitmap of KS by JS pixels is kept, so the page still gets an image of the
// chart's size.
m_chartImage=new System.Drawing.Bitmap(m_chart.KS, m_chart.JS);
}
RefreshImage=false;
}
}
m_chart.RUC();
// The white fill set in OnPrintPage is detached from the chart, passed to UB, and the saved fill
// goes back; m_savedGraphFill is cleared for the next refresh. This is skipped when the saved
// fill's GIC is set.
if(m_savedGraphFill!=null&&!m_savedGraphFill.GIC)
{
ML.A(m_chart.m_viewXY.m_fillGraph!=m_savedGraphFill, DM.C(47992));
System.IDisposable replacedGraphFill=m_chart.m_viewXY.m_fillGraph!=m_savedGraphFill?m_chart.m_viewXY.m_fillGraph
:null;
m_chart.m_viewXY.m_fillGraph=null;
Arction.Wpf.Charting.ExtensionsClass.UB(replacedGraphFill);
m_chart.m_viewXY.m_fillGraph=m_savedGraphFill;
m_savedGraphFill=null;
}
// Same restore for the chart background fill.
if(m_savedBackgroundFill!=null&&!m_savedBackgroundFill.GIC)
{
ML.A(m_chart.m_fillBackground!=m_savedBackgroundFill, DM.C(47992));
System.IDisposable replacedBackground=m_chart.m_fillBackground!=m_savedBackgroundFill?m_chart.m_fillBackground
:null;
m_chart.m_fillBackground=null;
Arction.Wpf.Charting.ExtensionsClass.UB(replacedBackground);
m_chart.m_fillBackground=m_savedBackgroundFill;
m_savedBackgroundFill=null;
}
bool deviceRecreated=false;
if(RefreshImage||m_chartImage==null)
{
// After a raster capture the graphics device is recreated at KS by JS, and an upscaled chart is
// set back to its original size through MXC with the active view's margins; 3D and pie views pass
// zero margins.
if(RasterImage&&m_chart.m_rd!=null)
{
m_chart.m_rd.RecreateGraphicsDevice(m_chart.KS, m_chart.JS, m_chart.TU);
m_chart.PYC();
m_chart.SUC();
deviceRecreated=true;
if(Upscaled)
{
Upscaled=false;
switch(m_chart.m_chartType)
{
case Arction.Wpf.Charting.ActiveView.ViewXY:m_chart.MXC((int)m_originalWidth, (int)m_originalHeight, m_chart.m_viewXY.Margins, m_updateType, m_restoreOption);
break;
case Arction.Wpf.Charting.ActiveView.ViewPolar:m_chart.MXC((int)m_originalWidth, (int)m_originalHeight, m_chart.m_viewPolar.Margins, m_updateType, m_restoreOption);
break;
case Arction.Wpf.Charting.ActiveView.ViewSmith:m_chart.MXC((int)m_originalWidth, (int)m_originalHeight, m_chart.m_viewSmith.Margins, m_updateType, m_restoreOption);
break;
case Arction.Wpf.Charting.ActiveView.View3D:
case Arction.Wpf.Charting.ActiveView.ViewPie3D:
m_chart.MXC((int)m_originalWidth, (int)m_originalHeight, default(System.Windows.Thickness), m_updateType, m_restoreOption);
break;
}
}
}
}
// Otherwise the chart is resized to the saved ActualWidth and ActualHeight instead.
if(!deviceRecreated)
{
m_chart.LYC(m_originalWidth, m_originalHeight, true);
m_chart.SUC();
}
m_graphics.ResetTransform();
// The clip spans the whole sheet and replaces any earlier clip, so the footer and margin lines can
// be drawn anywhere on the page.
m_graphics.SetClip(new System.Drawing.Rectangle(0, 0, m_pageWidth, m_pageHeight));
if(m_chartImage!=null&&RasterImage)
{
System.Drawing.Rectangle imageBounds=GetImageBounds();
m_graphics.InterpolationMode=System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
// The full bitmap is scaled into the bounds from GetImageBounds with bicubic filtering, so a
// double-size capture is reduced to fit.
m_graphics.DrawImage(m_chartImage, imageBounds, 0, 0, m_chartImage.Width, m_chartImage.Height, System.Drawing.GraphicsUnit.Pixel);
}
if(Footer!=null&&0<Footer.Length)
{
System.Drawing.Brush footerBrush=new System.Drawing.SolidBrush(System.Drawing.Color.Black);
// The footer sits one font height above the bottom margin: on an 1100-high page with a 100 margin
// and a 14 pt font, y = 1100 − 100 − 19.4 ≈ 980.
int footerY=(int)(m_pageHeight-m_marginBottom-FooterFont.SizeInPoints*PointsToHundredthsOfInch);
m_graphics.DrawString(Footer, FooterFont, footerBrush, new System.Drawing.PointF((float)m_contentX, (float)footerY));
footerBrush.Dispose();
}
if(m_showMargins)
{
System.Drawing.SolidBrush marginBrush=new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(100, 0, 0, 0));
System.Drawing.Pen marginPen=new System.Drawing.Pen(marginBrush, 1f);
marginPen.DashStyle=System.Drawing.Drawing2D.DashStyle.DashDot;
m_graphics.DrawLine(marginPen, new System.Drawing.Point(0, m_marginTop), new System.Drawing.Point(m_pageWidth, m_marginTop));
m_graphics.DrawLine(marginPen, new System.Drawing.Point(m_pageWidth-m_marginRight, 0), new System.Drawing.Point(m_pageWidth-m_marginRight, m_pageHeight));
m_graphics.DrawLine(marginPen, new System.Drawing.Point(0, m_pageHeight-m_marginBottom), new System.Drawing.Point(m_pageWidth, m_pageHeight-m_marginBottom));
m_graphics.DrawLine(marginPen, new System.Drawing.Point(m_marginLeft, 0), new System.Drawing.Point(m_marginLeft, m_pageHeight));
marginBrush.Dispose();
marginPen.Dispose();
}
else
{
if(m_previewForm!=null&&m_previewForm.I)
{
m_previewForm.Close();
m_previewForm=null;
}
}
// The page's Graphics is disposed and the field cleared, so the next OnPrintPage finds no earlier
// Graphics to dispose.
m_graphics.Dispose();
m_graphics=null;
}
private System.Drawing.Rectangle GetImageBounds()
{
// Bounds fill the area between the margins, below the header and above the footer; with
// KeepAspectRatio, the KS:JS ratio is kept for raster output and for views other than round ones.
double availableWidth=m_pageWidth-m_marginLeft-m_marginRight;
double availableHeight=m_pageHeight-m_contentY-m_marginBottom;
if(Footer!=null&&0<Footer.Length)
availableHeight-=FooterFont.SizeInPoints*PointsToHundredthsOfInch;
double width=availableWidth;
double height=availableHeight;
if(KeepAspectRatio)
{
if(RasterImage||!(m_chart.NR is Arction.Wpf.Charting.Views.ViewRound.ViewRoundBase))
{
// Height comes from the full width and is then shrunk to fit: with 650×900 available and a 400×800
// chart, a ratio of 0.5 gives a height of 1300, so both sides are divided by 1300/900 ≈ 1.44,
// giving 450×900.
double aspectRatio=(double)m_chart.KS/(double)m_chart.JS;
height=width/aspectRatio;
if(availableWidth<width)
{
double widthScale=width/availableWidth;
width/=widthScale;
height/=widthScale;
}
else
if(availableHeight<height)
{
double heightScale=height/availableHeight;
width/=heightScale;
height/=heightScale;
}
}
}
return new System.Drawing.Rectangle(m_contentX, m_contentY, (int)width, (int)height);
}
private void OnQueryPageSettings(object sender, System.Drawing.Printing.QueryPageSettingsEventArgs e)
{
// Every page gets the copy stored by Print or RefreshPreview.
e.PageSettings=m_pageSettings;
}
internal void RefreshPreview(System.Drawing.Printing.PageSettings pageSettings)
{
m_pageSettings=(System.Drawing.Printing.PageSettings)pageSettings.Clone();
// Re-runs the preview with margin lines on; Print turns them off again.
m_showMargins=true;
m_previewControl.InvalidatePreview();
}
}
}
