/*
 * Exports the chart as raster or vector images to files, streams and the clipboard, and routes
 * keyboard, wheel and mouse input to the active view and scroll bars. When an export asks for a
 * size other than the current SZ × RZ, the flow has fixed steps. PrepareExportSize saves the
 * margins and axis title distances and resets the CCB event. A one-shot handler is added to QBB,
 * and RenderAtSize resizes the render target offscreen. The caller then blocks on CCB until the
 * handler runs the same-size export and signals. RestoreExportSize puts the size and layout back.
 * Vector output is refused for non-XY views, and SVG output may first ask the user through
 * ConfirmSvgExport.
 */
namespace Arction.WPF.LightningChartUltimate
{
    using Arction.WPF.LightningChartUltimate.Annotations;
    using Arction.WPF.LightningChartUltimate.Axes;
    using Arction.WPF.LightningChartUltimate.Maps;
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Security.Cryptography;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Xml.Serialization;

    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>
        /// Places m_pnLocation of UAB.H at the middle of the chart area, then passes UAB.H to ETC.
        /// For example, an 800 × 600 chart gives (400, 300).
        /// </summary>
        private void CenterMarkerLocation()
        {
            this.UAB.H.m_pnLocation.m_fX = this.SZ / 2f;
            this.UAB.H.m_pnLocation.m_fY = this.RZ / 2f;
            this.ETC(this.UAB.H);
        }
        
        /// <summary>
        /// Draws a fixed six-point polygon through m_rd.HK with a solid red line of width 100 at
        /// alpha 0x80, which is half transparent. It does nothing when no renderer exists.
        /// </summary>
        private void DrawTestPolygon()
        {
            PointFloat[] list = new PointFloat[] { new PointFloat(100f, 100f), new PointFloat(140f, 300f), new PointFloat(200f, 300f), new PointFloat(250f, 400f), new PointFloat(450f, 200f), new PointFloat(450f, 140f) };
            LineStyle color = new LineStyle((IChartNode) null);
            color.m_color = System.Drawing.Color.FromArgb(0x80, 0xff, 0, 0);
            color.m_fWidth = 100f;
            color.m_enumPattern = LinePattern.Solid;
            if (this.m_rd != null)
            {
                this.m_rd.HK(list, color);
            }
        }
        /// <summary>
        /// Chart area in pixels with its origin at 0,0; SZ and RZ are the width and height that
        /// ResizeRenderTarget stores.
        /// </summary>
        internal RectangleF ClientRectangle =>new RectangleF(0f, 0f, this.SZ, this.RZ);
        /// <summary>
        /// Fills one pixel beyond the client area on the top and left. For an 800 × 600 chart the
        /// rectangle is (-1, -1, 801, 601), covering x from -1 to 799. Nothing is drawn when
        /// m_fillBackground is null.
        /// </summary>
        private void FillChartBackground()
        {
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(-1, -1, (int) (this.ClientRectangle.Width + 1f), (int) (this.ClientRectangle.Height + 1f));
            if (this.m_fillBackground != null)
            {
                this.NMC(rect, this.m_fillBackground, false, System.Drawing.RectangleF.Empty);
            }
        }
        
        /// <summary>
        /// Prepares the stencil used when drawing an annotation into target. A fully opaque border
        /// (alpha 255) takes the simple m_rd.WI path. Any other border clears only the stencil
        /// buffer to 0 and draws the annotation's shape between m_rd.UG and m_rd.WG, so later
        /// drawing can be limited by it. Index 0 selects the XO rectangle; any other index selects
        /// YO.
        /// </summary>
        private void DrawAnnotationStencil(int index, Arction.WPF.LightningChartUltimate.Annotations.AnnotationBase annotation, A.XI target)
        {
            if (annotation.m_lineStyleBorder.m_color.A == 0xff)
            {
                this.m_rd.WI(target);
            }
            else
            {
                this.m_rd.TD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, this.DBB, 1f, 0);
                this.m_rd.UG(target);
                RectangleF rect = (index == 0) ? annotation.XO : annotation.YO;
                // OP is given the border colour before OMC draws with it, so the stencil shape
                // uses the annotation's current border colour.
                annotation.OP.m_color = annotation.m_lineStyleBorder.m_color;
                this.OMC(rect, new PointFloat(0.5f, 0.5f), annotation.OP, false, System.Drawing.RectangleF.Empty, 0.0, BorderType.None, 0f, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
                this.m_rd.WG();
            }
        }
        
        /// <summary>
        /// Sized export with no antialias options; see the four-argument overload for the
        /// resize-and-wait flow.
        /// </summary>
        public bool SaveToFile(string fileName, int width, int height)
        {
            return this.SaveToFile(fileName, null, width, height);
        }

        /// <summary>
        /// Exports at the current size with no antialias options.
        /// </summary>
        public bool SaveToFile(string fileName)
        {
            return this.SaveToFile(fileName, null);
        }

        /// <summary>
        /// Undoes PrepareExportSize after a resized export. It must run after PrepareExportSize,
        /// because the title distances are copied back from QDB, where PrepareExportSize stored
        /// them. Margins are restored from the Thickness it returned, and the on-screen render
        /// target gets the original size back (offscreen = false). The changes are made inside
        /// BeginUpdate/EndUpdate, and a repaint is then requested.
        /// </summary>
        internal void RestoreExportSize(int width, int height, Thickness margins)
        {
            this.DCB = 1f;
            this.ECB = 1f;
            this.IWC();
            this.BeginUpdate();
            if (this.m_chartType == ActiveView.ViewXY)
            {
                this.m_viewXY.Margins = margins;
                foreach (AxisY axisy in this.m_viewXY.m_listYAxes)
                {
                    axisy.m_title.m_iDistanceFromAxis = axisy.m_title.QDB;
                }
                foreach (AxisX axisx in this.m_viewXY.m_listXAxes)
                {
                    axisx.m_title.m_iDistanceFromAxis = axisx.m_title.QDB;
                }
            }
            else if (this.m_chartType == ActiveView.ViewPolar)
            {
                this.m_viewPolar.Margins = margins;
            }
            this.ResizeRenderTarget(width, height, false);
            this.EndUpdate();
            base.InvalidateVisual();
        }

        /// <summary>
        /// Readies the chart for an offscreen render at another size and returns the margins that
        /// were in place, so RestoreExportSize can reapply them. CCB is created once and reset
        /// here; the export call later blocks on it until a resize handler sets it. With DCB and
        /// ECB both set to 1, each scaled margin and title distance equals its old value, for
        /// example a left margin of 40 stays 40. The width and height arguments are not read.
        /// </summary>
        private Thickness PrepareExportSize(int width, int height, int currentWidth, int currentHeight)
        {
            if (this.CCB == null)
            {
                this.CCB = new ManualResetEvent(false);
            }
            this.CCB.Reset();
            this.DCB = 1f;
            this.ECB = 1f;
            Thickness thickness = new Thickness();
            if (this.m_chartType == ActiveView.ViewXY)
            {
                int num = (int) (this.ECB * this.m_viewXY.m_iMarginLeft);
                int num2 = (int) (this.DCB * this.m_viewXY.m_iMarginTop);
                int num3 = (int) (this.ECB * this.m_viewXY.m_iMarginRight);
                int num4 = (int) (this.DCB * this.m_viewXY.m_iMarginBottom);
                thickness = this.m_viewXY.Margins;
                this.m_viewXY.Margins = new Thickness((double) num, (double) num2, (double) num3, (double) num4);
                // Each axis title's current distance is kept in QDB before it is overwritten;
                // RestoreExportSize reads QDB back.
                foreach (AxisY axisy in this.m_viewXY.m_listYAxes)
                {
                    float num5 = axisy.m_title.m_iDistanceFromAxis * this.ECB;
                    axisy.m_title.QDB = axisy.m_title.m_iDistanceFromAxis;
                    axisy.m_title.m_iDistanceFromAxis = (int) num5;
                }
                foreach (AxisX axisx in this.m_viewXY.m_listXAxes)
                {
                    float num6 = axisx.m_title.m_iDistanceFromAxis * this.DCB;
                    axisx.m_title.QDB = axisx.m_title.m_iDistanceFromAxis;
                    axisx.m_title.m_iDistanceFromAxis = (int) num6;
                }
            }
            else if (this.m_chartType == ActiveView.ViewPolar)
            {
                int num7 = (int) (this.ECB * ((float) this.m_viewPolar.Margins.Left));
                int num8 = (int) (this.DCB * ((float) this.m_viewPolar.Margins.Top));
                int num9 = (int) (this.ECB * ((float) this.m_viewPolar.Margins.Right));
                int num10 = (int) (this.DCB * ((float) this.m_viewPolar.Margins.Bottom));
                thickness = this.m_viewPolar.Margins;
                this.m_viewPolar.Margins = new Thickness((double) num7, (double) num8, (double) num9, (double) num10);
            }
            // WY is set here and cleared by the OnResized… handlers once the resized export has
            // run.
            this.WY = true;
            this.IWC();
            this.XYC();
            return thickness;
        }

        /// <summary>
        /// One-shot handler added to QBB by the sized SaveToFile. It removes itself first so later
        /// QBB events do not export again. It sets ZAB around the call, so the inner SaveToFile
        /// does not show the SVG prompt a second time. It stores the result in GCB and sets CCB to
        /// release the waiting caller.
        /// </summary>
        private void OnResizedSaveToFile()
        {
            this.WY = false;
            this.QBB -= new A.LI(this.OnResizedSaveToFile);
            this.ZAB = true;
            this.GCB = this.SaveToFile(this.FCB, this.HCB);
            this.ZAB = false;
            this.CCB.Set();
        }

        /// <summary>
        /// Stream counterpart of OnResizedSaveToFile: it exports to the ICB stream in the JCB
        /// format, with ZAB set to suppress the SVG prompt, then signals CCB.
        /// </summary>
        private void OnResizedSaveToStream()
        {
            this.WY = false;
            this.QBB -= new A.LI(this.OnResizedSaveToStream);
            this.ZAB = true;
            this.GCB = this.SaveToStream(this.ICB, this.JCB, this.HCB);
            this.ZAB = false;
            this.CCB.Set();
        }

        /// <summary>
        /// Clipboard counterpart of the other resize handlers. It does not set ZAB, because the
        /// clipboard formats do not reach the SVG prompt.
        /// </summary>
        private void OnResizedCopyToClipboard()
        {
            this.WY = false;
            this.QBB -= new A.LI(this.OnResizedCopyToClipboard);
            this.GCB = this.CopyToClipboard(this.KCB, this.HCB);
            this.CCB.Set();
        }


        /// <summary>
        /// Writes the chart to fileName at width × height pixels and returns whether the file
        /// exists afterwards. Null or empty names and non-positive sizes return false at once. A
        /// request that matches the current size goes straight to the unsized overload. Otherwise
        /// the SVG prompt is settled before anything is resized, because Cancel must leave the
        /// layout untouched. Map draw optimisation is switched to None for the render and restored
        /// after CCB is signalled.
        /// </summary>
        public bool SaveToFile(string fileName, BitmapAntialiasOptions antialiasOptions, int width, int height)
        {
            if (((fileName == null) || (fileName.Length == 0)) || ((width <= 0) || (height <= 0)))
            {
                return false;
            }
            int num = this.SZ;
            int num2 = this.RZ;
            if ((num == width) && (num2 == height))
            {
                return this.SaveToFile(fileName, antialiasOptions);
            }
            // This extension check compares against the same value that selects the SVG branch in
            // the unsized SaveToFile.
            string path = System.IO.Path.GetExtension(fileName);
            path = path.ToLower();
            if ((path == A.DK.B(26736)) && !this.ConfirmSvgExport(TargetImageFormat.Svg))
            {
                return false;
            }
            Thickness thickness = this.PrepareExportSize(width, height, num, num2);
            this.GCB = false;
            this.FCB = fileName;
            this.HCB = antialiasOptions;
            Arction.WPF.LightningChartUltimate.Maps.Map.RenderingOptimization drawOptimization = this.m_viewXY.m_map.m_drawOptimization;
            this.m_viewXY.m_map.m_drawOptimization = Arction.WPF.LightningChartUltimate.Maps.Map.RenderingOptimization.None;
            this.QBB += new A.LI(this.OnResizedSaveToFile);
            this.RenderAtSize(width, height);
            // Blocks until OnResizedSaveToFile, raised through QBB, has run the export and set
            // CCB.
            this.CCB.WaitOne();
            this.m_viewXY.m_map.m_drawOptimization = drawOptimization;
            this.RestoreExportSize(num, num2, thickness);
            return File.Exists(fileName);
        }

        /// <summary>
        /// Exports at the current size, choosing the output by the lower-cased file extension. One
        /// group of extensions is written directly by m_rd.SK. Two extensions go through
        /// SaveToStream as TIFF and GIF. The remaining three use EZC with A.CG.G, A.CG.I or A.CG.H,
        /// which are the same calls SaveToStream makes for EMF, WMF and SVG. An unrecognised
        /// extension, a missing renderer, or an exception, which is reported through ZYC, all give
        /// false.
        /// </summary>
        public bool SaveToFile(string fileName, BitmapAntialiasOptions antialiasOptions)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            string str = string.Empty;
            // Path.GetExtension throws on invalid path characters; that case is reported through
            // ZYC as SaveToFileFailed and returns false.
            try
            {
                str = System.IO.Path.GetExtension(fileName);
                str = str.ToLower();
            }
            catch (Exception exception)
            {
                this.ZYC(ErrorType.SaveToFileFailed, this, A.DK.B(26745), exception.StackTrace, true);
                return false;
            }
            // The three extensions tested here are the ones handled by EZC below, so non-XY charts
            // report an invalid-format error for them.
            if ((this.m_chartType != ActiveView.ViewXY) && (((str == A.DK.B(27037)) || (str == A.DK.B(27046))) || (str == A.DK.B(26736))))
            {
                this.ReportInvalidSaveFormat();
            }
            try
            {
                if (this.m_rd != null)
                {
                    if (((str == A.DK.B(14408)) || (str == A.DK.B(27055))) || (str == A.DK.B(14379)))
                    {
                        return this.m_rd.SK(fileName, antialiasOptions);
                    }
                    // The variable is reassigned in each branch below, so this initial value is
                    // never used for output.
                    TargetImageFormat jpg = TargetImageFormat.Gif;
                    if (str == A.DK.B(27064)) 
                    {
                        jpg = TargetImageFormat.Tif;
                        Stream stream = File.Create(fileName);
                        if (stream == null)
                        {
                            return false;
                        }
                        bool flag = this.SaveToStream(stream, jpg, antialiasOptions);
                        stream.Close();
                        return flag;
                    }
                    if (str == A.DK.B(14399))
                    {
                        jpg = TargetImageFormat.Gif;
                        Stream stream2 = File.Create(fileName);
                        if (stream2 == null)
                        {
                            return false;
                        }
                        bool flag2 = this.SaveToStream(stream2, jpg, antialiasOptions);
                        stream2.Close();
                        return flag2;
                    }
                    if (str == A.DK.B(27037))
                    {
                        // An existing file is deleted first so EZC writes a fresh file, not onto
                        // old contents.
                        if (File.Exists(fileName))
                        {
                            File.Delete(fileName);
                        }
                        this.EZC(A.CG.G, fileName);
                        // The EMF output alone gets its header rewritten with the chart's current
                        // pixel size.
                        this.FixEmfHeaderSize(fileName);
                        return true;
                    }
                    if (str == A.DK.B(27046))
                    {
                        if (File.Exists(fileName))
                        {
                            File.Delete(fileName);
                        }
                        this.EZC(A.CG.I, fileName);
                        return true;
                    }
                    if (str == A.DK.B(26736))
                    {
                        // ZAB is set during resized exports, whose caller has already shown the
                        // SVG prompt, so the question is not asked twice.
                        if (!this.ZAB && !this.ConfirmSvgExport(TargetImageFormat.Svg))
                        {
                            return false;
                        }
                        if (File.Exists(fileName))
                        {
                            File.Delete(fileName);
                        }
                        this.EZC(A.CG.H, fileName);
                        return true;
                    }
                }
            }
            catch (Exception exception2)
            {
                this.ZYC(ErrorType.SaveToFileFailed, this, A.DK.B(27073), exception2.StackTrace, true);
            }
            return false;
        }

        /// <summary>
        /// Reports InvalidSaveFileFormat through ZYC with an empty stack trace.
        /// </summary>
        private void ReportInvalidSaveFormat()
        {
            this.ZYC(ErrorType.InvalidSaveFileFormat, this, A.DK.B(27215), string.Empty, true);
        }

        /// <summary>
        /// Rewrites parts of a saved EMF file's header, in place, to the current SZ × RZ. Bytes
        /// 8–15 are zeroed and bytes 16–23 receive SZ and RZ as little-endian 32-bit values. Bytes
        /// 24–31 are zeroed and bytes 32–39 receive SZ × (value at 80) / (value at 72) × 100, and
        /// the same formula for height using offsets 84 and 76. Example: SZ 800, value at 72 of
        /// 1920, value at 80 of 508 gives 800 × 508 / 1920 × 100 = 21166. Any exception is
        /// swallowed, which leaves the file as it was.
        /// </summary>
        private void FixEmfHeaderSize(string filePath)
        {
            try
            {
                long num = 0L;
                byte[] buffer = null;
                using (FileStream stream = File.OpenRead(filePath))
                {
                    num = stream.Length;
                    buffer = new byte[stream.Length];
                    stream.Read(buffer, 0, (int) num);
                }
                int index = 8;
                buffer[index++] = 0;
                buffer[index++] = 0;
                buffer[index++] = 0;
                buffer[index++] = 0;
                buffer[index++] = 0;
                buffer[index++] = 0;
                buffer[index++] = 0;
                buffer[index++] = 0;
                buffer[index++] = (byte) (this.SZ & 0xff);
                buffer[index++] = (byte) ((this.SZ >> 8) & 0xff);
                buffer[index++] = (byte) ((this.SZ >> 0x10) & 0xff);
                buffer[index++] = (byte) ((this.SZ >> 0x18) & 0xff);
                buffer[index++] = (byte) (this.RZ & 0xff);
                buffer[index++] = (byte) ((this.RZ >> 8) & 0xff);
                buffer[index++] = (byte) ((this.RZ >> 0x10) & 0xff);
                buffer[index++] = (byte) ((this.RZ >> 0x18) & 0xff);
                // The four header values are read before bytes 24 onward are written; none of the
                // bytes written here lie at offsets 72–87.
                float num2 = this.ReadInt32(buffer, 0x48);
                float num3 = this.ReadInt32(buffer, 0x4c);
                float num4 = this.ReadInt32(buffer, 80);
                float num5 = this.ReadInt32(buffer, 0x54);
                int num6 = (int) (((this.SZ * num4) / num2) * 100f);
                int num7 = (int) (((this.RZ * num5) / num3) * 100f);
                buffer[index++] = 0;
                buffer[index++] = 0;
                buffer[index++] = 0;
                buffer[index++] = 0;
                buffer[index++] = 0;
                buffer[index++] = 0;
                buffer[index++] = 0;
                buffer[index++] = 0;
                buffer[index++] = (byte) (num6 & 0xff);
                buffer[index++] = (byte) ((num6 >> 8) & 0xff);
                buffer[index++] = (byte) ((num6 >> 0x10) & 0xff);
                buffer[index++] = (byte) ((num6 >> 0x18) & 0xff);
                buffer[index++] = (byte) (num7 & 0xff);
                buffer[index++] = (byte) ((num7 >> 8) & 0xff);
                buffer[index++] = (byte) ((num7 >> 0x10) & 0xff);
                buffer[index++] = (byte) ((num7 >> 0x18) & 0xff);
                using (FileStream stream2 = File.OpenWrite(filePath))
                {
                    stream2.Write(buffer, 0, (int) num);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Little-endian 32-bit read. Bytes 0x80, 0x07, 0x00, 0x00 give 128 + 7 × 256 = 1920. A top
        /// byte of 0x80 or more wraps in unchecked arithmetic to the matching negative signed
        /// value.
        /// </summary>
        private int ReadInt32(byte[] buffer, int offset) => ((buffer[offset] + (buffer[offset + 1] * 0x100)) + (buffer[offset + 2] * 0x10000)) + (buffer[offset + 3] * 0x1000000);

        /// <summary>
        /// Writes the chart as BMP at the current size with no antialias options.
        /// </summary>
        public bool SaveToStream(Stream stream)
        {
            return this.SaveToStream(stream, TargetImageFormat.Bmp, null);
        }

        public bool SaveToStream(Stream stream, TargetImageFormat format)
        {
            return this.SaveToStream(stream, format, null);
        }
        /// <summary>
        /// Writes the chart to stream at the current size. Raster formats are copied from the
        /// bitmap returned by m_rd.TK and encoded with System.Drawing. The EMF, SVG and WMF formats
        /// are rendered by EZC into a temporary file, whose bytes are then copied into stream. The
        /// result is false when there is no renderer, the stream is null, TK returns null, encoding
        /// throws, or a vector format is asked for on a non-XY view.
        /// </summary>
        public bool SaveToStream(Stream stream, TargetImageFormat format, BitmapAntialiasOptions antialiasOptions)
        {
            if ((this.m_rd != null) && (stream != null))
            {
                switch (format)
                {
                    case TargetImageFormat.Gif:
                    case TargetImageFormat.Jpg:
                    case TargetImageFormat.Bmp:
                    case TargetImageFormat.Png:
                    case TargetImageFormat.Tif:
                        {
                            System.Drawing.Bitmap copyToBitmap = this.m_rd.TK(antialiasOptions);
                            if (copyToBitmap != null)
                            {
                                // The bitmap from TK is copied into a new Bitmap and disposed at
                                // once, so only the copy stays alive while encoding.
                                Bitmap image = new Bitmap(copyToBitmap);
                                copyToBitmap.Dispose();
                                try
                                {
                                    ImageFormat bmp = ImageFormat.Bmp;
                                    if (format == TargetImageFormat.Gif)
                                    {
                                        bmp = ImageFormat.Gif;
                                    }
                                    else if (format == TargetImageFormat.Jpg)
                                    {
                                        bmp = ImageFormat.Jpeg;
                                    }
                                    else if (format == TargetImageFormat.Png)
                                    {
                                        bmp = ImageFormat.Png;
                                    }
                                    else if (format == TargetImageFormat.Tif)
                                    {
                                        bmp = ImageFormat.Tiff;
                                    }
                                    // The stream is rewound and truncated so the encoded image
                                    // replaces any earlier contents, rather than being appended or
                                    // leaving trailing bytes.
                                    stream.Position = 0L;
                                    stream.SetLength(0L);
                                    image.Save(stream, bmp);
                                    image.Dispose();
                                    return true;
                                }
                                catch (Exception)
                                {
                                    if (image != null)
                                    {
                                        image.Dispose();
                                    }
                                    return false;
                                }
                            }
                            break;
                        }
                    default:
                        if (((format == TargetImageFormat.Emf) || (format == TargetImageFormat.Svg)) || (format == TargetImageFormat.Wmf))
                        {
                            if (this.m_chartType != ActiveView.ViewXY)
                            {
                                this.ReportInvalidSaveFormat();
                                return false;
                            }
                            // GetTempFileName creates an empty, uniquely named file, which EZC
                            // then writes into; the file is deleted once its bytes have been
                            // copied.
                            string tempFile = System.IO.Path.GetTempFileName();
                            if (format == TargetImageFormat.Emf)
                            {
                                this.EZC(A.CG.G, tempFile);
                                this.FixEmfHeaderSize(tempFile);
                            }
                            else if (format == TargetImageFormat.Svg)
                            {
                                if (!this.ZAB && !this.ConfirmSvgExport(format))
                                {
                                    return false;
                                }
                                this.EZC(A.CG.H, tempFile);
                            }
                            else if (format == TargetImageFormat.Wmf)
                            {
                                this.EZC(A.CG.I, tempFile);
                            }
                            FileStream stream2 = File.OpenRead(tempFile);
                            if (stream2 == null)
                            {
                                return false;
                            }
                            long length = stream2.Length;
                            byte[] buffer = new byte[length];
                            stream2.Read(buffer, 0, (int) length);
                            // SetLength makes the stream exactly as long as the vector file before
                            // the bytes are written at the stream's current position.
                            stream.SetLength(length);
                            stream.Write(buffer, 0, (int) length);
                            stream2.Close();
                            if (File.Exists(tempFile))
                            {
                                File.Delete(tempFile);
                            }
                            return true;
                        }
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Sized BMP export with no antialias options.
        /// </summary>
        public bool SaveToStream(Stream stream, int width, int height)
        {
            return this.SaveToStream(stream, TargetImageFormat.Bmp, null, width, height);
        }
        /// <summary>
        /// Sized export in the given format with no antialias options.
        /// </summary>
        public bool SaveToStream(Stream stream, TargetImageFormat format, int width, int height)
        {
            return this.SaveToStream(stream, format, null, width, height);
        }

        /// <summary>
        /// Writes the chart to stream at width × height pixels and returns the handler's result
        /// held in GCB. The SVG prompt is shown before any size check, so Cancel returns false with
        /// nothing changed. A request that matches the current size delegates to the unsized
        /// overload. Otherwise the steps are the same as the sized SaveToFile: PrepareExportSize,
        /// store the arguments in ICB, JCB and HCB, turn off map optimisation, add the QBB handler,
        /// RenderAtSize, wait on CCB, then restore.
        /// </summary>
        public bool SaveToStream(Stream stream, TargetImageFormat format, BitmapAntialiasOptions antialiasOptions, int width, int height)
        {
            if (stream == null)
            {
                return false;
            }
            if ((width <= 0) || (height <= 0))
            {
                return false;
            }
            if (!this.ConfirmSvgExport(format))
            {
                return false;
            }
            int num = this.SZ;
            int num2 = this.RZ;
            if ((num == width) && (num2 == height))
            {
                bool flag = this.SaveToStream(stream, format, antialiasOptions);
                return flag;
            }
            Thickness thickness = this.PrepareExportSize(width, height, num, num2);
            this.GCB = false;
            this.ICB = stream;
            this.JCB = format;
            this.HCB = antialiasOptions;
            Arction.WPF.LightningChartUltimate.Maps.Map.RenderingOptimization drawOptimization = this.m_viewXY.m_map.m_drawOptimization;
            this.m_viewXY.m_map.m_drawOptimization = Arction.WPF.LightningChartUltimate.Maps.Map.RenderingOptimization.None;
            this.QBB += new A.LI(this.OnResizedSaveToStream);
            this.RenderAtSize(width, height);
            this.CCB.WaitOne();
            this.m_viewXY.m_map.m_drawOptimization = drawOptimization;
            this.RestoreExportSize(num, num2, thickness);
            return this.GCB;
        }

        /// <summary>
        /// Asks the user about SVG output only when the format is SVG, XAB is set and ZAB is clear;
        /// in all other cases it returns true without asking. Yes sets YAB false, No sets YAB true,
        /// and Cancel or closing the box sets YAB false and returns false to stop the export.
        /// </summary>
        private bool ConfirmSvgExport(TargetImageFormat format)
        {
            if (((format == TargetImageFormat.Svg) && this.XAB) && !this.ZAB)
            {
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(A.DK.B(27296), A.DK.B(27670), System.Windows.Forms.MessageBoxButtons.YesNoCancel);
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    this.YAB = false;
                }
                else if (result == System.Windows.Forms.DialogResult.No)
                {
                    this.YAB = true;
                }
                else
                {
                    this.YAB = false;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Raises a change notification with IZ = A.CG.C and m_bTriggerGDIRender set. It returns at
        /// once, without waiting for the resulting rendering.
        /// </summary>
        public void CopyToClipboardAsEmf()
        {
            this.IZ = A.CG.C;
            this.m_bTriggerGDIRender = true;
            this.ChildPropertyChanged(this, this, 0, string.Empty);
        }

        /// <summary>
        /// Copies a BMP of the current size with no antialias options.
        /// </summary>
        public bool CopyToClipboard()
        {
            return this.CopyToClipboard(ClipboardImageFormat.Bmp, null);
        }

        /// <summary>
        /// Copies a BMP at the given size.
        /// </summary>
        public bool CopyToClipboard(int width, int height)
        {
            return this.CopyToClipboard(ClipboardImageFormat.Bmp, width, height);
        }

        /// <summary>
        /// Copies in the given format at the current size.
        /// </summary>
        public bool CopyToClipboard(ClipboardImageFormat imageFormat)
        {
            return this.CopyToClipboard(imageFormat, null);
        }

        /// <summary>
        /// Copies in the given format and size with no antialias options.
        /// </summary>
        public bool CopyToClipboard(ClipboardImageFormat imageFormat, int width, int height)
        {
            return this.CopyToClipboard(imageFormat, null, width, height);
        }
        
        /// <summary>
        /// Puts the chart on the clipboard at the current size. Raster formats are encoded into a
        /// MemoryStream by SaveToStream, decoded back into an Image and handed to
        /// Clipboard.SetImage. EMF does no copying here: it flags the same GDI render request as
        /// CopyToClipboardAsEmf and returns true, and throws ChartException on non-XY views. Other
        /// formats, or a failed encode, return false.
        /// </summary>
        public bool CopyToClipboard(ClipboardImageFormat format, BitmapAntialiasOptions antialiasOptions)
        {
            MemoryStream stream = new MemoryStream();
            TargetImageFormat bmp = TargetImageFormat.Bmp;
            switch (format)
            {
                case ClipboardImageFormat.Bmp:
                case ClipboardImageFormat.Gif:
                case ClipboardImageFormat.Jpg:
                case ClipboardImageFormat.Png:
                case ClipboardImageFormat.Tif:
                    {
                        if (format == ClipboardImageFormat.Bmp)
                        {
                            bmp = TargetImageFormat.Bmp;
                        }
                        else if (format == ClipboardImageFormat.Gif)
                        {
                            bmp = TargetImageFormat.Gif;
                        }
                        else if (format == ClipboardImageFormat.Jpg)
                        {
                            bmp = TargetImageFormat.Jpg;
                        }
                        else if (format == ClipboardImageFormat.Png)
                        {
                            bmp = TargetImageFormat.Png;
                        }
                        else if (format == ClipboardImageFormat.Tif)
                        {
                            bmp = TargetImageFormat.Tif;
                        }
                        if (!this.SaveToStream(stream, bmp, antialiasOptions))
                        {
                            break;
                        }
                        // SaveToStream leaves the position at the end of the data, so it is
                        // rewound before Image.FromStream reads it.
                        stream.Position = 0L;
                        System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
                        System.Windows.Forms.Clipboard.SetImage(image);
                        stream.Close();
                        return true;
                    }
                case ClipboardImageFormat.Emf:
                    if (this.m_chartType == ActiveView.ViewXY)
                    {
                        this.IZ = A.CG.C;
                        this.m_bTriggerGDIRender = true;
                        this.ChildPropertyChanged(this, this, 0, string.Empty);
                        return true;
                    }
                    throw new ChartException(ErrorType.CopyToClipboardFailed, A.DK.B(27731), DateTime.Now);
            }
            return false;
        }

        /// <summary>
        /// Copies to the clipboard at width × height pixels. It uses the same steps as the sized
        /// SaveToFile, with OnResizedCopyToClipboard doing the copy, and it returns GCB as that
        /// handler set it. Non-positive sizes return false; a matching size delegates to the
        /// unsized overload.
        /// </summary>
        public bool CopyToClipboard(ClipboardImageFormat format, BitmapAntialiasOptions antialiasOptions, int width, int height)
        {
            if ((width <= 0) || (height <= 0))
            {
                return false;
            }
            int num = this.SZ;
            int num2 = this.RZ;
            if ((num == width) && (num2 == height))
            {
                return this.CopyToClipboard(format, antialiasOptions);
            }
            Thickness thickness = this.PrepareExportSize(width, height, num, num2);
            this.GCB = false;
            this.HCB = antialiasOptions;
            this.KCB = format;
            Arction.WPF.LightningChartUltimate.Maps.Map.RenderingOptimization drawOptimization = this.m_viewXY.m_map.m_drawOptimization;
            this.m_viewXY.m_map.m_drawOptimization = Arction.WPF.LightningChartUltimate.Maps.Map.RenderingOptimization.None;
            this.QBB += new A.LI(this.OnResizedCopyToClipboard);
            this.RenderAtSize(width, height);
            this.CCB.WaitOne();
            this.m_viewXY.m_map.m_drawOptimization = drawOptimization;
            this.RestoreExportSize(num, num2, thickness);
            return this.GCB;
        }

        /// <summary>
        /// Under the CBB lock, resizes the render target offscreen inside BeginUpdate/EndUpdate and
        /// then calls m_rd.LF. ACB is set to 1 for the duration and put back afterwards, so the
        /// caller's value survives the resized render.
        /// </summary>
        private void RenderAtSize(int width, int height)
        {
            lock (this.CBB)
            {
                int num = this.ACB;
                this.BeginUpdate();
                this.ResizeRenderTarget(width, height, true);
                this.ACB = 1;
                this.EndUpdate();
                this.m_rd.LF();
                this.ACB = num;
            }
        }
        /// <summary>
        /// Resizes the render target through m_rd.FL when offscreen, or m_rd.GL otherwise. It then
        /// stores the new size in SZ and RZ and runs Measure and Arrange with it, so the WPF layout
        /// matches the render size. Later exports compare against SZ and RZ to decide whether a
        /// resize is needed.
        /// </summary>
        internal void ResizeRenderTarget(int width, int height, bool offscreen)
        {
            if (offscreen)
            {
                this.m_rd.FL(width, height);
            }
            else
            {
                this.m_rd.GL(width, height);
            }
            this.SZ = width;
            this.RZ = height;
            this.Measure(new System.Windows.Size((double) width, (double) height));
            this.Arrange(new Rect(0.0, 0.0, (double) width, (double) height));
        }

        /// <summary>
        /// Calls OWC only when a renderer with a TD exists and m_rd.WE is above zero; every other
        /// case calls XXC.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if ((this.m_rd == null) || (this.m_rd.TD == null))
            {
                this.XXC();
            }
            else if (0 < this.m_rd.WE)
            {
                this.OWC();
            }
            else
            {
                this.XXC();
            }
        }

        /// <summary>
        /// Passes the key, with the current modifiers and A.FI.A, to the active XY, 3D or pie 3D
        /// view, then to every scroll bar. The polar view gets no keys here.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs eventArgs)
        {
            if (this.m_chartType == ActiveView.ViewXY)
            {
                this.m_viewXY.PRB(eventArgs.Key, Keyboard.Modifiers, A.FI.A);
            }
            else if (this.m_chartType == ActiveView.View3D)
            {
                this.m_view3D.PRB(eventArgs.Key, Keyboard.Modifiers, A.FI.A);
            }
            else if (this.m_chartType == ActiveView.ViewPie3D)
            {
                this.m_viewPie3D.PRB(eventArgs.Key, Keyboard.Modifiers, A.FI.A);
            }
            foreach (ScrollBar bar in this.m_listScrollBars)
            {
                bar.PRB(eventArgs.Key, Keyboard.Modifiers, A.FI.A);
            }
        }

        /// <summary>
        /// Same routing as OnKeyDown, using A.FI.B for key release.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs eventArgs)
        {
            if (this.m_chartType == ActiveView.ViewXY)
            {
                this.m_viewXY.PRB(eventArgs.Key, Keyboard.Modifiers, A.FI.B);
            }
            else if (this.m_chartType == ActiveView.View3D)
            {
                this.m_view3D.PRB(eventArgs.Key, Keyboard.Modifiers, A.FI.B);
            }
            else if (this.m_chartType == ActiveView.ViewPie3D)
            {
                this.m_viewPie3D.PRB(eventArgs.Key, Keyboard.Modifiers, A.FI.B);
            }
            foreach (ScrollBar bar in this.m_listScrollBars)
            {
                bar.PRB(eventArgs.Key, Keyboard.Modifiers, A.FI.B);
            }
        }

        /// <summary>
        /// Every scroll bar sees the wheel event first. A bar whose TJB ends up as ScrollBar.RF.H
        /// raises a change notification with code 0x200. The active view then handles the event,
        /// and a repaint is requested only if it reports a change.
        /// </summary>
        private void LightningChartUltimate_MouseWheel(object sender, MouseWheelEventArgs eventArgs)
        {
            foreach (ScrollBar bar in this.m_listScrollBars)
            {
                bar.ZID(eventArgs);
                if (bar.TJB == ScrollBar.RF.H)
                {
                    this.ChildPropertyChanged(this, bar, 0x200, string.Empty);
                }
            }
            bool flag = false;
            if (this.m_chartType == ActiveView.View3D)
            {
                flag = this.m_view3D.MouseWheelScrolled(eventArgs, this);
            }
            else if (this.m_chartType == ActiveView.ViewPie3D)
            {
                flag = this.m_viewPie3D.MouseWheelScrolled(eventArgs, this);
            }
            else if (this.m_chartType == ActiveView.ViewXY)
            {
                flag = this.m_viewXY.MouseWheelScrolled(eventArgs, this);
            }
            else if (this.m_chartType == ActiveView.ViewPolar)
            {
                flag = this.m_viewPolar.MouseWheelScrolled(eventArgs, this);
            }
            if (flag)
            {
                base.InvalidateVisual();
            }
        }

        /// <summary>
        /// Records the five button states on leaving, for the comparison made in MouseEnter. Mouse
        /// state is reset at once only when every button is released; a drag still in progress is
        /// kept.
        /// </summary>
        private void LightningChartUltimate_MouseLeave(object sender, MouseEventArgs e)
        {
            this.m_mouseLBState = e.LeftButton;
            this.m_mouseMBState = e.MiddleButton;
            this.m_mouseRBState = e.RightButton;
            this.m_mouseX1State = e.XButton1;
            this.m_mouseX2State = e.XButton2;
            this.m_mouseEventArgsAtLeave = true;
            if (((e.LeftButton == MouseButtonState.Released) && (e.RightButton == MouseButtonState.Released)) && ((e.MiddleButton == MouseButtonState.Released) && (e.XButton1 == MouseButtonState.Released)))
            {
                if (e.XButton2 == MouseButtonState.Released)
                {
                    this.ResetMouseState();
                }
            }
        }

        /// <summary>
        /// Acts only after a recorded leave. If the buttons are unchanged and some are still
        /// pressed, the drag carries on untouched; if all are released, state is reset. If any
        /// button changed while outside, for example left pressed at leave and released outside,
        /// state is reset and a change notification with code 0x400 is raised.
        /// </summary>
        private void LightningChartUltimate_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.m_mouseEventArgsAtLeave)
            {
                this.m_mouseEventArgsAtLeave = false;
                if ((((this.m_mouseLBState == e.LeftButton) && (this.m_mouseMBState == e.MiddleButton)) && ((this.m_mouseRBState == e.RightButton) && (this.m_mouseX1State == e.XButton1))) && (this.m_mouseX2State == e.XButton2))
                {
                    if ((((e.LeftButton != MouseButtonState.Released) || (e.RightButton != MouseButtonState.Released)) || ((e.MiddleButton != MouseButtonState.Released) || (e.XButton1 != MouseButtonState.Released))) || (e.XButton2 != MouseButtonState.Released))
                    {
                        return;
                    }
                    this.ResetMouseState();
                }
                else
                {
                    this.ResetMouseState();
                    this.ChildPropertyChanged(this, this, 0x400, string.Empty);
                }
            }
        }

        /// <summary>
        /// Clears the pressed, double-click and pending mouse-up data, lets each existing view
        /// reset through POB, then calls OWC.
        /// </summary>
        private void ResetMouseState()
        {
            this.m_bIsMouseDown = false;
            this.m_bMouseDoubleClicked = false;
            this.m_mouseButtonEventArgsForUp = null;
            if (this.m_view3D != null)
            {
                this.m_view3D.POB();
            }
            if (this.m_viewPie3D != null)
            {
                this.m_viewPie3D.POB();
            }
            if (this.m_viewPolar != null)
            {
                this.m_viewPolar.POB();
            }
            if (this.m_viewXY != null)
            {
                this.m_viewXY.POB();
            }
            this.OWC();
        }

        /// <summary>
        /// When PY or OY is set, both flags are cleared and the move is dropped, without even the
        /// base call. With interaction on, RYC runs and VAB/WAB are compared with the last position
        /// kept in HAB. An unchanged position skips the view, so repeated moves at the same point
        /// are ignored. A new position is stored and passed to the active view's LOB, and the base
        /// handler runs in every branch.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs eventArgs)
        {
            if (this.PY || this.OY)
            {
                this.PY = false;
                this.OY = false;
            }
            else if (!this.m_bMouseInteraction)
            {
                base.OnMouseMove(eventArgs);
            }
            else
            {
                this.RYC(eventArgs);
                if ((this.VAB == this.HAB.X) && (this.WAB == this.HAB.Y))
                {
                    base.OnMouseMove(eventArgs);
                }
                else
                {
                    this.HAB.X = this.VAB;
                    this.HAB.Y = this.WAB;
                    if (this.m_chartType == ActiveView.ViewXY)
                    {
                        if (this.m_viewXY.LOB(eventArgs, MouseEventType.Moved, this))
                        {
                            base.OnMouseMove(eventArgs);
                        }
                        else
                        {
                            base.OnMouseMove(eventArgs);
                        }
                    }
                    else if (this.m_chartType == ActiveView.ViewPolar)
                    {
                        if (this.m_viewPolar.LOB(eventArgs, MouseEventType.Moved, this))
                        {
                            base.OnMouseMove(eventArgs);
                        }
                        else
                        {
                            base.OnMouseMove(eventArgs);
                        }
                    }
                    else if (this.m_chartType == ActiveView.View3D)
                    {
                        if (this.m_view3D.LOB(eventArgs, MouseEventType.Moved, this))
                        {
                            base.OnMouseMove(eventArgs);
                        }
                        else
                        {
                            base.OnMouseMove(eventArgs);
                        }
                    }
                    else if (this.m_chartType == ActiveView.ViewPie3D)
                    {
                        if (this.m_viewPie3D.LOB(eventArgs, MouseEventType.Moved, this))
                        {
                            base.OnMouseMove(eventArgs);
                        }
                        else
                        {
                            base.OnMouseMove(eventArgs);
                        }
                    }
                    else
                    {
                        base.OnMouseMove(eventArgs);
                    }
                }
            }
        }
        /// <summary>
        /// Takes focus on every press, whether or not mouse interaction is on. With interaction on,
        /// the event args and the pressed flag are stored before the active view's LOB sees the
        /// press. OnMouseUp uses the pressed flag to decide whether to raise a click.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs eventArgs)
        {
            this.Focus();
            if (!this.m_bMouseInteraction)
            {
                base.OnMouseDown(eventArgs);
            }
            else
            {
                this.m_mouseButtonEventArgsForUp = eventArgs;
                base.OnMouseDown(eventArgs);
                this.m_bIsMouseDown = true;
                this.RYC(eventArgs);
                if (this.m_chartType == ActiveView.ViewXY)
                {
                    if (this.m_viewXY.LOB(eventArgs, MouseEventType.Down, this))
                    {
                        base.OnMouseDown(eventArgs);
                    }
                    else
                    {
                        base.OnMouseDown(eventArgs);
                    }
                }
                else if (this.m_chartType == ActiveView.ViewPolar)
                {
                    if (this.m_viewPolar.LOB(eventArgs, MouseEventType.Down, this))
                    {
                        base.OnMouseDown(eventArgs);
                    }
                    else
                    {
                        base.OnMouseDown(eventArgs);
                    }
                }
                else if (this.m_chartType == ActiveView.View3D)
                {
                    if (this.m_view3D.LOB(eventArgs, MouseEventType.Down, this))
                    {
                        base.OnMouseDown(eventArgs);
                    }
                    else
                    {
                        base.OnMouseDown(eventArgs);
                    }
                }
                else if (this.m_chartType == ActiveView.ViewPie3D)
                {
                    if (this.m_viewPie3D.LOB(eventArgs, MouseEventType.Down, this))
                    {
                        base.OnMouseDown(eventArgs);
                    }
                    else
                    {
                        base.OnMouseDown(eventArgs);
                    }
                }
                else
                {
                    base.OnMouseDown(eventArgs);
                }
            }
        }

        /// <summary>
        /// Updates HAB from RYC so the next move at the release point counts as unchanged. A click
        /// is raised only when a matching press was recorded, and the flag is cleared so one press
        /// gives at most one click. The active view then receives the release through LOB.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs eventArgs)
        {
            if (!this.m_bMouseInteraction)
            {
                base.OnMouseUp(eventArgs);
            }
            else
            {
                this.RYC(eventArgs);
                this.HAB.X = this.VAB;
                this.HAB.Y = this.WAB;
                this.m_mouseButtonEventArgsForUp = eventArgs;
                base.OnMouseUp(eventArgs);
                if (this.m_bIsMouseDown)
                {
                    this.OnMouseClick(this, eventArgs);
                    this.m_bIsMouseDown = false;
                }
                if (this.m_chartType == ActiveView.ViewXY)
                {
                    if (this.m_viewXY.LOB(eventArgs, MouseEventType.Up, this))
                    {
                        base.OnMouseUp(eventArgs);
                    }
                    else
                    {
                        base.OnMouseUp(eventArgs);
                    }
                }
                else if (this.m_chartType == ActiveView.ViewPolar)
                {
                    if (this.m_viewPolar.LOB(eventArgs, MouseEventType.Up, this))
                    {
                        base.OnMouseUp(eventArgs);
                    }
                    else
                    {
                        base.OnMouseUp(eventArgs);
                    }
                }
                else if (this.m_chartType == ActiveView.View3D)
                {
                    if (this.m_view3D.LOB(eventArgs, MouseEventType.Up, this))
                    {
                        base.OnMouseUp(eventArgs);
                    }
                    else
                    {
                        base.OnMouseUp(eventArgs);
                    }
                }
                else if (this.m_chartType == ActiveView.ViewPie3D)
                {
                    if (this.m_viewPie3D.LOB(eventArgs, MouseEventType.Up, this))
                    {
                        base.OnMouseUp(eventArgs);
                    }
                    else
                    {
                        base.OnMouseUp(eventArgs);
                    }
                }
                else
                {
                    base.OnMouseUp(eventArgs);
                }
            }
        }
    }
}
