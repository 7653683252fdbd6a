using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;

using Arction.Wpf.Charting;
using Arction.Wpf.Charting.TypeConverters;

namespace A {
    internal class ChartPrinter {
        internal const float PointsToPageUnits = 1.3888888f;
        internal const float MinimumMargin = 25f;
        internal const decimal PageUnitsToMillimeters = 0.254m;

        private Arction.Wpf.Charting.LightningChart lcChart;
        private System.Drawing.Bitmap bitmap;
        private System.Windows.Forms.PrintPreviewControl printPreviewControl;
        private System.Drawing.Printing.PageSettings pageSettings;
        private System.Drawing.Printing.PrintDocument printDocument;
        internal bool highResolution;
        internal bool enlargedRender;
        private bool previewMode;
        internal string headerText;
        internal string footerText;
        internal System.Drawing.Font headerFont;
        internal System.Drawing.Font footerFont;
        private int contentLeft;
        private int contentTop;
        private System.Drawing.Graphics graphics;
        private int marginLeft;
        private int marginTop;
        private int marginRight;
        private int marginBottom;
        private int pageWidth;
        private int pageHeight;
        private Fill savedGraphBackground;
        private Fill savedChartBackground;
        private int savedWidth;
        private int savedHeight;
        private PrintPreviewForm previewForm;

        internal bool regenerateBitmap = true;

        internal bool printChartBackground = true;
        internal bool printGraphBackground = true;

        internal bool keepAspectRatio = true;

        internal bool rasterOutput = true;

        internal ChartPrinter(PrintPreviewForm previewForm, System.Windows.Forms.PrintPreviewControl printPreviewControl, Arction.Wpf.Charting.LightningChart chart, System.Drawing.Printing.PageSettings pageSettings, System.Drawing.Printing.PrintDocument printDocument, string headerText, string footerText) {
            this.previewForm = previewForm;
            this.printPreviewControl = printPreviewControl;
            this.lcChart = chart;
            this.headerText = headerText;
            this.footerText = footerText;
            this.pageSettings = pageSettings;
            this.printDocument = printDocument;
            this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.OnPrintPage);
            this.printDocument.QueryPageSettings += new System.Drawing.Printing.QueryPageSettingsEventHandler(this.OnQueryPageSettings);
            // The chart's own printer settings, if any, replace the document's defaults.
            if (this.lcChart.m_printerSettings != null) {
                this.printDocument.PrinterSettings = this.lcChart.m_printerSettings;
            }
            this.headerFont = new System.Drawing.Font(global::A.StringResources.GetString(48926), 14f, System.Drawing.FontStyle.Regular);
            this.footerFont = new System.Drawing.Font(global::A.StringResources.GetString(48926), 14f, System.Drawing.FontStyle.Regular);
        }

        /// <summary>
        /// The page settings are cloned so later changes by the caller do not affect this job.
        /// Changing the resolution setting forces a new bitmap. Exceptions from Print are
        /// swallowed, so a failed print gives no error here.
        /// </summary>
        internal void Print(ImageType imageType, bool printChartBackground, bool printGraphBackground, bool highResolution, string headerText, string footerText, bool keepAspectRatio, System.Drawing.Printing.PageSettings pageSettings) {
            this.rasterOutput = imageType == ImageType.Raster;
            this.previewMode = false;
            if (this.highResolution != highResolution) {
                this.regenerateBitmap = true;
            }
            this.printChartBackground = printChartBackground;
            this.printGraphBackground = printGraphBackground;
            this.highResolution = highResolution;
            this.headerText = headerText;
            this.footerText = footerText;
            this.keepAspectRatio = keepAspectRatio;
            this.pageSettings = (System.Drawing.Printing.PageSettings)pageSettings.Clone();
            try {
                this.printDocument.Print();
            }
            catch (System.Exception) {
            }
        }

        private void OnPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e) {
            this.graphics = e.Graphics;
            this.marginLeft = e.PageSettings.Margins.Left;
            this.marginTop = e.PageSettings.Margins.Top;
            this.marginRight = e.PageSettings.Margins.Right;
            this.marginBottom = e.PageSettings.Margins.Bottom;
            this.pageWidth = e.PageSettings.PaperSize.Width;
            this.pageHeight = e.PageSettings.PaperSize.Height;
            this.contentLeft = this.marginLeft;
            this.contentTop = this.marginTop;
            // PaperSize is always given in portrait, so width and height are swapped for
            // landscape. The margins are used as given.
            if (e.PageSettings.Landscape) {
                this.pageWidth = e.PageSettings.PaperSize.Height;
                this.pageHeight = e.PageSettings.PaperSize.Width;
            }
            System.Drawing.Brush drawingSolidBrushFromArgb = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            if (this.headerText != null && 0 < this.headerText.Length) {
                this.graphics.DrawString(this.headerText, this.headerFont, drawingSolidBrushFromArgb, new System.Drawing.PointF((float)this.contentLeft, (float)this.contentTop));
                // The header takes its font height converted from points to page units (hundredths
                // of an inch), plus a small gap. Example: 14 pt gives 14 * 1.3889 + 6.35 ≈ 25.79,
                // so 25 units.
                this.contentTop += (int)(this.headerFont.SizeInPoints * PointsToPageUnits + 6.3500004f);
            }
            // For vector XY output, the chart draws straight into the printer Graphics inside the
            // chart rectangle. This setup happens after the header so that the rectangle starts
            // below it.
            if (!rasterOutput && this.lcChart.m_chartType == ActiveView.ViewXY) {
                this.lcChart.m_printGraphics = this.graphics;
                this.lcChart.m_bTriggerGDIRender = true;
                this.lcChart.m_renderOutput = RenderOutput.Gdi;
                this.lcChart.m_printRectangle = GetChartRectangle();
                this.lcChart.m_printPageSettings = e.PageSettings;
            }
            // A cached bitmap is reused on later pages or previews unless regenerateBitmap is set
            // or none exists yet. Only the regenerating path swaps the backgrounds and renders
            // again.
            if (this.regenerateBitmap || this.bitmap == null) {
                // The current fills are saved before any white replacement is assigned.
                // FinishPrintPage restores them on both of its branches.
                this.savedGraphBackground = this.lcChart.m_viewXY.m_fillGraph;
                this.savedChartBackground = this.lcChart.ChartBackground;
                this.lcChart.BeginUpdate();
                if (!this.printChartBackground) {
                    Fill fillSolidBackgroundFromArgb = new Fill((IChartNode)null);
                    fillSolidBackgroundFromArgb.m_enumStyle = RectFillStyle.ColorOnly;
                    fillSolidBackgroundFromArgb.m_color = System.Drawing.Color.White;
                    fillSolidBackgroundFromArgb.m_enumGradientFillType = GradientFill.Solid;
                    fillSolidBackgroundFromArgb.m_colorGradient = System.Drawing.Color.White;
                    fillSolidBackgroundFromArgb.m_dGradientDirection = 0.0;
                    this.lcChart.ChartBackground = fillSolidBackgroundFromArgb;
                }
                if (!this.printGraphBackground && this.lcChart.m_viewXY.m_fillGraph != null) {
                    Fill fillSolidBackgroundFromArgb2 = new Fill((IChartNode)null);
                    fillSolidBackgroundFromArgb2.m_enumStyle = RectFillStyle.ColorOnly;
                    fillSolidBackgroundFromArgb2.m_color = System.Drawing.Color.White;
                    fillSolidBackgroundFromArgb2.m_enumGradientFillType = GradientFill.Solid;
                    fillSolidBackgroundFromArgb2.m_colorGradient = System.Drawing.Color.White;
                    fillSolidBackgroundFromArgb2.m_dGradientDirection = 0.0;
                    this.lcChart.m_viewXY.GraphBackground = fillSolidBackgroundFromArgb2;
                }
                // Print quality is forced to 1 only for the EndUpdate that applies the changed
                // fills, then put back. This way the preference stored on the chart is kept.
                int iPrintQuality = this.lcChart.m_printQuality;
                this.lcChart.m_printQuality = 1;
                this.lcChart.EndUpdate();
                this.lcChart.m_printQuality = iPrintQuality;
                // m_printing stays true until FinishPrintPage clears it. The page is finished
                // there rather than here.
                this.lcChart.m_printing = true;
                // The setup is done again after EndUpdate, and the transform is reset so that GDI
                // drawing starts from page origin.
                if (!rasterOutput && this.lcChart.m_chartType == ActiveView.ViewXY) {
                    this.graphics.ResetTransform();
                    this.lcChart.m_bTriggerGDIRender = true;
                    this.lcChart.m_renderOutput = RenderOutput.Gdi;
                    this.lcChart.m_printRectangle = GetChartRectangle();
                    this.lcChart.m_printPageSettings = e.PageSettings;
                }
                // An enlarged render is used only for high-resolution raster output. It doubles
                // the chart's render size, e.g. 640x480 becomes 1280x960. The previous size is
                // kept in savedWidth/savedHeight for RestoreSize.
                this.enlargedRender = this.highResolution && this.rasterOutput;
                if (this.enlargedRender) {
                    this.savedWidth = this.lcChart.m_chartWidth;
                    this.savedHeight = this.lcChart.m_chartHeight;
                    this.lcChart.SetRenderSize(this.savedWidth * 2, this.savedHeight * 2, true);
                    // Both regenerating paths return without calling FinishPrintPage here. The
                    // page is completed later from outside this method, after the render ends.
                    return;
                }
                this.lcChart.RenderForPrint();
                return;
            }
            // With a cached bitmap, the chart is still rendered for print and then the page is
            // finished at once, drawing the cached bitmap if output is raster.
            this.lcChart.RenderForPrint();
            this.FinishPrintPage();
        }

        internal void FinishPrintPage() {
            this.lcChart.m_printing = false;
            // A new bitmap is captured only for raster output that needed regenerating. It is
            // copied into a new Bitmap so the rendered one can be disposed.
            if ((this.regenerateBitmap || this.bitmap == null) && this.rasterOutput) {
                System.Drawing.Bitmap renderedBitmap = this.lcChart.m_rd.GenerateBitmap(null);
                this.bitmap = new System.Drawing.Bitmap(renderedBitmap);
                renderedBitmap.Dispose();
                renderedBitmap = null;
                this.regenerateBitmap = false;
                this.lcChart.BeginUpdate();
                this.lcChart.m_viewXY.GraphBackground = this.savedGraphBackground;
                this.lcChart.ChartBackground = this.savedChartBackground;
                this.lcChart.m_viewXY.RefreshFills();
                this.lcChart.m_viewXY.RefreshLayout();
                this.lcChart.EndUpdate();
                // The size is restored only for XY and polar views. Other view types stay at the
                // doubled render size.
                if (this.enlargedRender) {
                    this.enlargedRender = false;
                    if (this.lcChart.m_chartType == ActiveView.ViewXY) {
                        this.lcChart.RestoreSize(this.savedWidth, this.savedHeight, this.lcChart.m_viewXY.Margins);
                    }
                    else if (this.lcChart.m_chartType == ActiveView.ViewPolar) {
                        this.lcChart.RestoreSize(this.savedWidth, this.savedHeight, this.lcChart.m_viewPolar.Margins);
                    }
                }
            }
            else {
                this.lcChart.BeginUpdate();
                this.lcChart.m_viewXY.GraphBackground = this.savedGraphBackground;
                this.lcChart.ChartBackground = this.savedChartBackground;
                this.lcChart.m_viewXY.RefreshFills();
                this.lcChart.m_viewXY.RefreshLayout();
                this.lcChart.EndUpdate();
            }
            this.graphics.ResetTransform();
            // The clip is reset to the whole page so the footer and the margin guides are not
            // clipped by any earlier chart clip.
            this.graphics.SetClip(new System.Drawing.Rectangle(0, 0, this.pageWidth, this.pageHeight));
            if (this.bitmap != null && this.rasterOutput) {
                System.Drawing.Rectangle rectangle = this.GetChartRectangle();
                this.graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                this.graphics.DrawImage(this.bitmap, rectangle, 0, 0, this.bitmap.Width, this.bitmap.Height, System.Drawing.GraphicsUnit.Pixel);
            }
            if (this.footerText != null && 0 < this.footerText.Length) {
                System.Drawing.Brush drawingSolidBrushFromArgb = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
                // The footer baseline is placed one font height above the bottom margin. This is
                // the same height GetChartRectangle reserved.
                int num = (int)(this.pageHeight - this.marginBottom - this.footerFont.SizeInPoints * PointsToPageUnits);
                this.graphics.DrawString(this.footerText, this.footerFont, drawingSolidBrushFromArgb, new System.Drawing.PointF((float)this.contentLeft, (float)num));
            }
            // Translucent dash-dot margin guides are drawn only in preview. Preview also returns
            // before the form can close itself, so it only closes after a real print.
            if (this.previewMode) {
                System.Drawing.SolidBrush solidBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(100, 0, 0, 0));
                System.Drawing.Pen pen = new System.Drawing.Pen(solidBrush, 1f);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                this.graphics.DrawLine(pen, new System.Drawing.Point(0, this.marginTop), new System.Drawing.Point(this.pageWidth, this.marginTop));
                this.graphics.DrawLine(pen, new System.Drawing.Point(this.pageWidth - this.marginRight, 0), new System.Drawing.Point(this.pageWidth - this.marginRight, this.pageHeight));
                this.graphics.DrawLine(pen, new System.Drawing.Point(0, this.pageHeight - this.marginBottom), new System.Drawing.Point(this.pageWidth, this.pageHeight - this.marginBottom));
                this.graphics.DrawLine(pen, new System.Drawing.Point(this.marginLeft, 0), new System.Drawing.Point(this.marginLeft, this.pageHeight));
                return;
            }
            if (this.previewForm != null && this.previewForm.CloseAfterPrint) {
                this.previewForm.Close();
                this.previewForm = null;
            }
        }

        private System.Drawing.Rectangle GetChartRectangle() {
            double num = (double)(this.pageWidth - this.marginLeft - this.marginRight);
            double num2 = (double)(this.pageHeight - this.contentTop - this.marginBottom);
            // Vertical space left for the chart runs from contentTop, which already sits below any
            // header, down to the bottom margin. A footer then takes one font-height more, so the
            // chart never overlaps the footer drawn in FinishPrintPage.
            if (this.footerText != null && 0 < this.footerText.Length) {
                num2 -= (double)(this.footerFont.SizeInPoints * PointsToPageUnits);
            }
            double num3 = num;
            double num4 = num2;
            // With aspect ratio kept, the height is first derived from the full width and the
            // chart's width/height ratio. If that height overflows the space, both sides are
            // shrunk by the same factor. Example: 800x400 space and a 1000x1000 chart give ratio
            // 1, so height 800, factor 800/400 = 2, and the result is 400x400.
            if (this.keepAspectRatio) {
                double num5 = (double)this.lcChart.m_chartWidth / (double)this.lcChart.m_chartHeight;
                num4 = num3 / num5;
                // num3 still equals num at this point, so this branch is never taken. Only the
                // height check below can shrink the rectangle.
                if (num < num3) {
                    double num6 = num3 / num;
                    num3 /= num6;
                    num4 /= num6;
                } else if (num2 < num4) {
                    double num7 = num4 / num2;
                    num3 /= num7;
                    num4 /= num7;
                }
            }
            // The rectangle always starts at contentLeft/contentTop and is truncated to whole page
            // units. When the aspect ratio is kept, any leftover space is on the right or the
            // bottom, not centred.
            return new System.Drawing.Rectangle(this.contentLeft, this.contentTop, (int)num3, (int)num4);
        }

        /// <summary>
        /// Every page uses the settings last given to Print or ShowPreview.
        /// </summary>
        private void OnQueryPageSettings(object sender, System.Drawing.Printing.QueryPageSettingsEventArgs e) {
            e.PageSettings = this.pageSettings;
        }

        /// <summary>
        /// Preview mode stays set until Print clears it. Invalidating makes the preview control run
        /// the PrintPage handler again.
        /// </summary>
        internal void ShowPreview(System.Drawing.Printing.PageSettings pageSettings) {
            this.pageSettings = (System.Drawing.Printing.PageSettings)pageSettings.Clone();
            this.previewMode = true;
            this.printPreviewControl.InvalidatePreview();
        }
    }
}

namespace Arction.Wpf.Charting {
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Serializable]
    [Description("3D point")]
    public partial class PointFloatXYZ : ChartNode {
        public static readonly DependencyProperty XProperty = DependencyProperty.Register(global::A.StringResources.GetString(1376), typeof(float), typeof(PointFloatXYZ), new PropertyMetadata(0.0f, new PropertyChangedCallback(PointFloatXYZ.XChanged)));
        public static readonly DependencyProperty YProperty = DependencyProperty.Register(global::A.StringResources.GetString(1379), typeof(float), typeof(PointFloatXYZ), new PropertyMetadata(0.0f, new PropertyChangedCallback(PointFloatXYZ.YChanged)));
        public static readonly DependencyProperty ZProperty = DependencyProperty.Register(global::A.StringResources.GetString(32624), typeof(float), typeof(PointFloatXYZ), new PropertyMetadata(0.0f, new PropertyChangedCallback(PointFloatXYZ.ZChanged)));

        internal float m_fX;
        internal float m_fY;
        internal float m_fZ;
        public PointFloatXYZ(IChartNode owner, float x, float y, float z) : base(owner) {
            this.m_fX = x;
            this.m_fY = y;
            this.m_fZ = z;
            this.SyncDependencyProperties();
        }

        /// <summary>
        /// This constructor does not sync the dependency properties. They keep their 0 defaults,
        /// which match the zeroed fields.
        /// </summary>
        public PointFloatXYZ() {
            this.m_fX = 0.0f;
            this.m_fY = 0.0f;
            this.m_fZ = 0.0f;
        }

        public void SetValues(float x, float y, float z) {
            this.m_fX = x;
            this.m_fY = y;
            this.m_fZ = z;
            this.SyncDependencyProperties();
            // SetValues always notifies the owner, even when the values are unchanged.
            this.ChildPropertyChanged(this, this, 0u, "");
        }

        [OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context) {
            this.SetSubNodeOwners(this);
        }

        public override string ToString() {
            return "";
        }

        /// <summary>
        /// These handlers copy the new value into the field and notify the chart only on a real
        /// change. Equal values, including those pushed by SyncDependencyProperties, stop here.
        /// </summary>
        internal static void XChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            PointFloatXYZ pointFloatXYZ = (PointFloatXYZ)d;
            float value = (float)e.NewValue;
            if (pointFloatXYZ.m_fX == value) {
                return;
            }
            pointFloatXYZ.m_fX = value;
            pointFloatXYZ.NotifyChartChanged(0u);
        }

        internal static void YChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            PointFloatXYZ pointFloatXYZ = (PointFloatXYZ)d;
            float value = (float)e.NewValue;
            if (pointFloatXYZ.m_fY == value) {
                return;
            }
            pointFloatXYZ.m_fY = value;
            pointFloatXYZ.NotifyChartChanged(0u);
        }

        internal static void ZChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            PointFloatXYZ pointFloatXYZ = (PointFloatXYZ)d;
            float value = (float)e.NewValue;
            if (pointFloatXYZ.m_fZ == value) {
                return;
            }
            pointFloatXYZ.m_fZ = value;
            pointFloatXYZ.NotifyChartChanged(0u);
        }

        /// <summary>
        /// The depth counter is changed under the chart's lock so that nested notifications
        /// invalidate only once. Only the outermost call, which brings the depth back to 0,
        /// invalidates the visual.
        /// </summary>
        internal void NotifyChartChanged(uint changeFlags) {
            LightningChart lightningChartUltimate = ChartNode.GetOwnerChart(this);
            if (lightningChartUltimate != null) {
                object syncRoot;
                lock (syncRoot = lightningChartUltimate.m_propertyChangeLock) {
                    lightningChartUltimate.m_propertyChangeDepth++;
                }
                this.ChildPropertyChanged(this, this, changeFlags, "");
                object syncRoot2;
                lock (syncRoot2 = lightningChartUltimate.m_propertyChangeLock) {
                    lightningChartUltimate.m_propertyChangeDepth--;
                }
                if (lightningChartUltimate.m_propertyChangeDepth == 0) {
                    lightningChartUltimate.InvalidateVisual();
                }
            }
        }

        internal void SyncDependencyProperties() {
            this.SetCurrentValue(PointFloatXYZ.XProperty, this.m_fX);
            this.SetCurrentValue(PointFloatXYZ.YProperty, this.m_fY);
            this.SetCurrentValue(PointFloatXYZ.ZProperty, this.m_fZ);
        }

        [DefaultValue(0.0f)]
        [Description("Gets or sets X value. This is a dependency property.")]
        public float X {
            get {
                return (float)base.GetValue(PointFloatXYZ.XProperty);
            }
            set {
                base.SetValue(PointFloatXYZ.XProperty, value);
            }
        }

        [DefaultValue(0.0f)]
        [Description("Gets or sets Y value. This is a dependency property.")]
        public float Y {
            get {
                return (float)base.GetValue(PointFloatXYZ.YProperty);
            }
            set {
                base.SetValue(PointFloatXYZ.YProperty, value);
            }
        }

        [Description("Gets or sets Z value. This is a dependency property.")]
        [DefaultValue(0.0f)]
        public float Z {
            get {
                return (float)base.GetValue(PointFloatXYZ.ZProperty);
            }
            set {
                base.SetValue(PointFloatXYZ.ZProperty, value);
            }
        }

        protected override Freezable CreateInstanceCore() {
            return new PointFloatXYZ();
        }
    }
}

namespace Arction.Wpf.Charting.Maps {
    [Description("Mouse over on map item event arguments")]
    public class MouseOverMapItemEventArgs : EventArgs {
        private MapItem m_mapItem;
        /// <summary>
        /// A layer of -1 holds only until the constructor assigns the passed layer.
        /// </summary>
        private int m_iLayer = -1;
        public MouseOverMapItemEventArgs(MapItem mapItem, int layer) {
            this.m_mapItem = mapItem;
            this.m_iLayer = layer;
        }

        [Description("Map item.")]
        public MapItem MapItem {
            get {
                return this.m_mapItem;
            }
        }

        [Description("Layer.")]
        public int Layer {
            get {
                return this.m_iLayer;
            }
        }
    }
}

namespace Arction.Wpf.Charting {
}
