namespace Arction.LightningChartUltimate
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Arction.LightningChartUltimate.Exceptions;
    using Arction.LightningChartUltimate.Maps;

    /// <summary>
    /// Chart control.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DefaultProperty("Background")]
    [System.ComponentModel.Description("Chart control.")]
    [System.Drawing.ToolboxBitmap(typeof(LightningChartUltimate), "LightningChartUltimate")]
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
    {
        /// <summary>
        /// Rewrites the bounds and the frame of an emf file header to match the chart size.
        /// </summary>
        /// <param name="fileName"> The file path. </param>
        /// <exclude />
        private void ModifyEmf(String fileName)
        {
            // The header fields rewritten here follow the standard enhanced metafile header
            // layout. All integers are 32-bit little-endian: rclBounds at offset 8, rclFrame at
            // offset 24, szlDevice at offset 72 and szlMillimeters at offset 80. Any exception is
            // swallowed, so callers never see a failure from this method.
            try
            {
                Int64 a = 0;
                Byte[] data = null;
                using (FileStream fs = File.OpenRead(fileName))
                {
                    a = fs.Length;
                    data = new byte[fs.Length];
                    fs.Read(data, 0, (Int32)a);
                    fs.Close();
                }

                // Offset 8 is rclBounds (left, top, right, bottom) in device pixels. Left and top
                // are zeroed, and right and bottom take the chart width QM and height PM, which
                // SBC sets from the client size.
                Int32 position = 8;
                data[position++] = 0;
                data[position++] = 0;
                data[position++] = 0;
                data[position++] = 0;
                data[position++] = 0;
                data[position++] = 0;
                data[position++] = 0;
                data[position++] = 0;
                // Each value is written low byte first, matching the little-endian layout of the
                // header. For example, QM = 800 (0x320) is written as 0x20, 0x03, 0x00, 0x00.
                data[position++] = (Byte)(QM & 0xFF);
                data[position++] = (Byte)((QM >> 8) & 0xFF);
                data[position++] = (Byte)((QM >> 16) & 0xFF);
                data[position++] = (Byte)((QM >> 24) & 0xFF);
                data[position++] = (Byte)(PM & 0xFF);
                data[position++] = (Byte)((PM >> 8) & 0xFF);
                data[position++] = (Byte)((PM >> 16) & 0xFF);
                data[position++] = (Byte)((PM >> 24) & 0xFF);
                // The reference device's pixel and millimetre sizes are read before the frame is
                // written, so that rclFrame can be converted into the header's 0.01 mm units.
                // These offsets lie past the bytes written so far, so the reads see the original
                // values.
                Single deviceWidthPixels = GetUInt32B(data, 72);
                Single deviceHeightPixels = GetUInt32B(data, 76);
                Single deviceWidthMillimeters = GetUInt32B(data, 80);
                Single deviceHeightMillimeters = GetUInt32B(data, 84);
                // The frame is measured in hundredths of a millimetre: pixels × (mm per pixel) ×
                // 100. For example, QM = 800 on a reference device 1920 px and 508 mm wide gives
                // 800 × 508 / 1920 × 100 = 21166. The division is done in Single, and the result
                // is truncated when cast to Int32.
                Int32 framesizeXright = (Int32)(QM * deviceWidthMillimeters / deviceWidthPixels * 100f);
                Int32 framesizeYbot = (Int32)(PM * deviceHeightMillimeters / deviceHeightPixels * 100f);
                // Offset 24 is rclFrame. Its left and top are zeroed, and its right and bottom
                // take the values computed above, in the same little-endian byte order.
                data[position++] = 0;
                data[position++] = 0;
                data[position++] = 0;
                data[position++] = 0;
                data[position++] = 0;
                data[position++] = 0;
                data[position++] = 0;
                data[position++] = 0;
                data[position++] = (Byte)(framesizeXright & 0xFF);
                data[position++] = (Byte)((framesizeXright >> 8) & 0xFF);
                data[position++] = (Byte)((framesizeXright >> 16) & 0xFF);
                data[position++] = (Byte)((framesizeXright >> 24) & 0xFF);
                data[position++] = (Byte)(framesizeYbot & 0xFF);
                data[position++] = (Byte)((framesizeYbot >> 8) & 0xFF);
                data[position++] = (Byte)((framesizeYbot >> 16) & 0xFF);
                data[position++] = (Byte)((framesizeYbot >> 24) & 0xFF);
                // The whole buffer is written back over the same file, so the file length stays
                // the same and only the header bytes differ.
                using (FileStream destination = File.OpenWrite(fileName))
                {
                    destination.Write(data, 0, (Int32)a);
                    destination.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        private Int32 GetUInt32B(Byte[] buffer, int index)
        {
            // This assembles a little-endian 32-bit value from four consecutive bytes starting at
            // index. The caller must ensure that index + 3 lies within the buffer.
            return (0 + buffer[index] + (buffer[index + 1] * 256) + (buffer[index + 2] * 65536) + (buffer[index + 3] * 16777216));
        }

        /// <summary>
        /// Saves current chart content to a stream and uses default image format and default antialiasing value.
        /// </summary>
        /// <param name="stream"> Target stream. </param>
        /// <returns> Returns true if operation is successful. </returns>
        /// <example>
        /// <code language="CS">
        /// private void Example()
        /// Stream stream = new MemoryStream();
        ///
        /// this.lightningChartUltimate1.SaveToStream(stream);
        ///
        /// stream.Position = 0;
        /// Image image = Image.FromStream(stream);
        /// stream.Close();
        ///
        /// this.panelPreview.Image = image;
        /// this.panelPreview.SizeMode = PictureBoxSizeMode.Zoom;
        /// this.labelPreview.Visible = true;
        ///
        /// if (MessageBox.Show("Do you want to save the image?", "Chart Status Changed", MessageBoxButtons.YesNo) == DialogResult.Yes)
        /// {
        ///    SaveFileDialog dialog = new SaveFileDialog();
        ///    dialog.Filter = "BMP Image|*.bmp|GIF Image|*.gif|JPEG Image|*.jpg|Png Image|*.png|Tiff Image|*.tif";
        ///    dialog.FilterIndex = 0;
        ///    if (dialog.ShowDialog() == DialogResult.OK)
        ///    {
        ///        image.Save(dialog.FileName, ImageFormat.Bmp);
        ///    }
        /// }
        /// </code>
        /// </example>
        public bool SaveToStream(System.IO.Stream stream)
        {
            // With a null antialias argument, the renderer is left to choose its default
            // antialiasing.
            return this.SaveToStream(stream, TargetImageFormat.Bmp, null);
        }

        /// <summary>
        /// Saves current chart content to a stream with default antialiasing value.
        /// </summary>
        /// <param name="stream"> Target stream. </param>
        /// <param name="format"> Target image format. </param>
        /// <returns> Returns true if operation is successful. </returns>
        /// <example>
        /// This example shows how to save chart image to file with custom image format. First line of code defines the file location and file format.
        /// <code>
        /// private void SaveToBitmap(String fileName, TargetImageFormat format)
        /// {
        ///    System.IO.Stream stream = System.IO.File.Open(fileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
        ///    m_chart.SaveToStream(stream, format);
        ///    stream.Close();
        /// }
        /// </code>
        /// </example>
        public bool SaveToStream(System.IO.Stream stream, TargetImageFormat format)
        {
            return this.SaveToStream(stream, format, null);
        }

        /// <summary>
        /// Saves current chart content to a stream with specified image format and specified antialiasing option.
        /// Vector formats are supported only in XY view.
        /// </summary>
        /// <param name="stream"> Target stream. </param>
        /// <param name="format"> Target image format. </param>
        /// <param name="antialiasOptions"> Bitmap antialiaising options. </param>
        /// <returns> Returns true if operation is successful. </returns>
        public bool SaveToStream(System.IO.Stream stream, TargetImageFormat format, BitmapAntialiasOptions antialiasOptions)
        {
            // Without a renderer there is nothing to capture. A null stream also returns false
            // rather than throwing.
            if (m_rd == null || stream == null)
                return false;

            switch (format)
            {
                case TargetImageFormat.Bmp:
                case TargetImageFormat.Gif:
                case TargetImageFormat.Jpg:
                case TargetImageFormat.Png:
                case TargetImageFormat.Tif:
                    {
                        // The rendered bitmap is copied into a new Bitmap and then disposed
                        // straight away. Only the copy is saved, and the copy is disposed on both
                        // the success path and the failure path.
                        Bitmap renderedBitmap = m_rd.UJ(antialiasOptions);
                        if (renderedBitmap == null)
                            return false;

                        Bitmap bitmap = new Bitmap(renderedBitmap);
                        renderedBitmap.Dispose();

                        try
                        {
                            // Bmp is the fallback, so TargetImageFormat.Bmp needs no branch of its
                            // own.
                            ImageFormat imageFormat = ImageFormat.Bmp;

                            if (format == TargetImageFormat.Gif)
                                imageFormat = ImageFormat.Gif;
                            else if (format == TargetImageFormat.Jpg)
                                imageFormat = ImageFormat.Jpeg;
                            else if (format == TargetImageFormat.Png)
                                imageFormat = ImageFormat.Png;
                            else if (format == TargetImageFormat.Tif)
                                imageFormat = ImageFormat.Tiff;

                            // The stream is rewound and truncated first, so any earlier contents
                            // are replaced and not appended to. This requires a seekable stream
                            // whose length can be set; otherwise the exception is caught below and
                            // the method returns false.
                            stream.Position = 0;
                            stream.SetLength(0);

                            bitmap.Save(stream, imageFormat);
                            bitmap.Dispose();

                            return true;
                        }
                        catch (Exception)
                        {
                            if (bitmap != null)
                                bitmap.Dispose();

                            return false;
                        }
                    }

                case TargetImageFormat.Emf:
                case TargetImageFormat.Svg:
                case TargetImageFormat.Wmf:
                    {
                        // Vector output is produced only for the XY view. For any other view, JBC
                        // is called and false is returned, without touching the stream.
                        if (m_chartType != ActiveView.ViewXY)
                        {
                            JBC();
                            return false;
                        }

                        // The vector exporters write to a file, so a temporary file is created,
                        // filled, copied into the stream and then deleted.
                        String tempFileName = Path.GetTempFileName();

                        if (format == TargetImageFormat.Emf)
                        {
                            // For EMF output, the header is patched after export so that its
                            // bounds and frame match the current chart size QM × PM.
                            HCC(A.LC.G, tempFileName);
                            ModifyEmf(tempFileName);
                        }
                        else if (format == TargetImageFormat.Svg)
                        {
                            // Returning here skips the later deletion, so the temporary file is
                            // kept when the confirmation is declined.
                            if (!UN && !ConfirmSvgExport(format))
                                return false;

                            HCC(A.LC.H, tempFileName);
                        }
                        else if (format == TargetImageFormat.Wmf)
                        {
                            HCC(A.LC.I, tempFileName);
                        }

                        // Unlike the raster path, the stream is not rewound here. The data is
                        // written at the current position after the length is set to the file
                        // length.
                        using (FileStream fileStream = File.OpenRead(tempFileName))
                        {
                            Int64 length = fileStream.Length;
                            Byte[] data = new Byte[length];
                            fileStream.Read(data, 0, (Int32)length);
                            stream.SetLength(length);
                            stream.Write(data, 0, (Int32)length);
                        }

                        // The file stream is closed by the using block above before this point, so
                        // the delete is not blocked by the method's own open handle.
                        if (File.Exists(tempFileName))
                            File.Delete(tempFileName);

                        return true;
                    }

                default:
                    return false;
            }
        }

        /// <summary>
        /// Saves current chart content to a stream in specified size, with default image format and
        /// default antialiasing value. Current image in the control will not change in this operation
        /// and the repaint will happen soon after the save operation.
        /// </summary>
        /// <param name="stream"> Target stream. </param>
        /// <param name="width"> Target image width. </param>
        /// <param name="height"> Target image height. </param>
        /// <returns> Returns true if operation is successful. </returns>
        public bool SaveToStream(System.IO.Stream stream, int width, int height)
        {
            // Every sized overload funnels into the five-argument form, which temporarily resizes
            // the control to the requested size.
            return this.SaveToStream(stream, TargetImageFormat.Bmp, null, width, height);
        }

        /// <summary>
        /// Saves current chart content to a stream in specified size, with specified image format and
        /// default antialiasing value. Current image in the control will not change in this operation
        /// and the repaint will happen soon after the save operation.
        /// </summary>
        /// <param name="stream"> Target stream. </param>
        /// <param name="format"> Target image format. </param>
        /// <param name="width"> Target image width. </param>
        /// <param name="height"> Target image height. </param>
        /// <returns> Returns true if operation is successful. </returns>
        /// <example>
        /// This example shows how to save chart image to file with custom image size. 
        /// <code>
        ///
        /// private void SaveToBitmap(String fileName, TargetImageFormat format, int Width, int Height)
        /// {
        ///   System.IO.Stream stream = System.IO.File.Open(fileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
        ///   m_chart.SaveToStream(stream, format, Width, Height);
        ///   stream.Close();
        /// }
        ///
        /// </code>
        /// </example>
        public bool SaveToStream(System.IO.Stream stream, TargetImageFormat format, int width, int height)
        {
            return this.SaveToStream(stream, format, null, width, height);
        }

        /// <summary>
        /// Saves current chart content to a stream in specified size, with specified image format and
        /// specified antialiasing option. Current image in the control will not change in this operation
        /// and the repaint will happen soon after the save operation.
        /// </summary>
        /// <param name="stream"> Target stream. </param>
        /// <param name="format"> Target image format. </param>
        /// <param name="antialiasOptions"> Bitmap antialiaising options. </param>
        /// <param name="width"> Target image width. </param>
        /// <param name="height"> Target image height. </param>
        /// <returns> Returns true if operation is successful. </returns>
        public bool SaveToStream(System.IO.Stream stream, TargetImageFormat format, BitmapAntialiasOptions antialiasOptions, int width, int height)
        {
            // Invalid input is rejected before any state is changed, so an early false leaves the
            // control size and map settings untouched.
            if (stream == null)
            {
                return false;
            }

            if (width <= 0 || height <= 0)
            {
                return false;
            }

            // The SVG confirmation is asked here, before resizing, so that a cancel never triggers
            // a resize-and-restore cycle.
            if (!this.ConfirmSvgExport(format))
            {
                return false;
            }

            Int32 saveWidth = this.QM;
            Int32 saveHeight = this.PM;

            // When the requested size already equals the current size, the unsized overload saves
            // directly without the resize round trip.
            if (saveWidth == width && saveHeight == height)
            {
                return this.SaveToStream(stream, format, antialiasOptions);
            }

            // The value from FBC is passed unchanged to EBC below when restoring the original
            // size, so both calls must stay paired.
            Padding sizeDifference = this.FBC(width, height, saveWidth, saveHeight);

            // CP starts as false and is returned at the end, so the result is false unless the HBC
            // callback sets it while rendering at the new size. EP, FP and DP hand the stream,
            // format and options over to that callback.
            this.CP = false;
            this.EP = stream;
            this.FP = format;
            this.DP = antialiasOptions;

            // The map draw optimisation is switched off for the duration of the export and
            // restored after the wait. Any new early return between here and the restore would
            // leave it switched off.
            Maps.Map.RenderingOptimization eBehaviour = m_viewXY.m_map.m_drawOptimization;
            m_viewXY.m_map.m_drawOptimization = Maps.Map.RenderingOptimization.None;

            // HBC is attached to LO before the resize, so it is in place when the rendering
            // triggered by the resize occurs.
            this.LO += new A.TE(this.HBC);

            Int32 tmpStatus;
            // WO is forced down to 0 while the renderer and control are resized under the XN lock,
            // then put back to its previous value. A negative WO is left as it is.
            lock (XN)
            {
                tmpStatus = WO;

                if (0 < WO)
                    WO = 0;

                m_rd.GK(width, height);

                //Change size of form.
                this.Size = new Size(width, height);

                WO = tmpStatus;
            }

            // This blocks until YO is signalled. The call therefore relies on the rendering
            // started by the resize completing and signalling YO; if it never does, this call
            // never returns.
            this.YO.WaitOne();

            m_viewXY.m_map.m_drawOptimization = eBehaviour;

            //Change size back to form original size.
            this.EBC(saveWidth, saveHeight, sizeDifference);

            // CP holds whatever the callback recorded, which is read only after the original size
            // has been restored.
            return this.CP;
        }

        private bool ConfirmSvgExport(TargetImageFormat format)
        {
            // The dialog is shown only for SVG when SN is set and UN is not. Every other case
            // returns true without asking.
            if (format == TargetImageFormat.Svg && this.SN && !this.UN)
            {
                DialogResult eRes = MessageBox.Show(A.TI.B(18358), A.TI.B(18732), MessageBoxButtons.YesNoCancel);

                // Yes sets TN to false and No sets TN to true. Cancel or close also sets TN to
                // false, and is the only answer that aborts the export.
                if (eRes == DialogResult.Yes)
                {
                    this.TN = false;
                }
                else if (eRes == DialogResult.No)
                {
                    this.TN = true;
                }
                else
                {
                    this.TN = false;
                    return false;
                }
            }

            return true;
        }



        /// <summary>
        /// Copies current charting space to the clipboard as Emf –image. Emf-image can be
        /// pasted to Microsoft Office-products for example. NOTE: This only supports vector
        /// images (currently only XY-chart type supports this. Supports will be added for other
        /// chart types in the future).
        /// </summary>
        /// <exception cref="Exceptions.ChartException"/>
        /// <example>
        ///
        /// private void copyToClipboardAsEmfButton_Click(object sender, System.EventArgs e)
        /// {
        ///    this.lightningChartUltimate1.CopyToClipboardAsEmf();
        /// }
        ///
        /// </example>
        /// <agentInt />
        public void CopyToClipboardAsEmf()
        {
            // Nothing is copied synchronously here. GM and the GDI render flag are set, and the
            // fake property change starts a render that performs the copy.
            GM = A.LC.C;
            m_bTriggerGDIRender = true;
            // Fake child property change to start rendering with default parameters.
            ChildPropertyChanged(this, this, 0, "");
        }

        /// <summary>
        /// Copies current charting space to the clipboard as Bmp–image with
        /// BitmapAntialiasOptions.Default. 
        /// </summary>
        /// <returns> Returns true if screenshot was acquired successfully.  </returns>
        /// <example>
        /// <code>
        ///
        /// private void copyToClipboardAsBmpButton_Click(object sender, System.EventArgs e)
        /// {
        ///   this.lightningChartUltimate1.CopyToClipboard();
        ///
        ///   Bitmap bitmap = new Bitmap(300, 200);
        ///   using (Graphics graphics = Graphics.FromImage(bitmap))
        ///   {
        ///    using (StringFormat format = new StringFormat())
        ///    {
        ///     format.Alignment = StringAlignment.Center;
        ///     format.LineAlignment = StringAlignment.Center;
        ///     graphics.DrawString("Press Ctrl-V in the application to paste the image from the clipboard", new Font("Arial", 10), Brushes.Black, new RectangleF(0, 0, 300, 200), format);
        ///    }
        ///   }
        ///
        ///   label2.Image = bitmap;
        ///
        /// }
        ///
        /// </code>
        /// </example>
        /// 
        public bool CopyToClipboard()
        {
            // A null antialias argument leaves the choice to the renderer, the same as in the
            // SaveToStream defaults.
            return this.CopyToClipboard(ClipboardImageFormat.Bmp, null);
        }

        /// <summary>
        /// Copies current charting space in specified size to the clipboard as Bmp–image with
        /// BitmapAntialiasOptions.Default. 
        /// </summary>
        /// <param name="height"> Target image height. </param>
        /// <param name="width"> Target image width. </param>
        /// <returns> Returns true if screenshot was acquired successfully.  </returns>
        public bool CopyToClipboard(int width, int height)
        {
            return CopyToClipboard(ClipboardImageFormat.Bmp, width, height);
        }

        /// <summary>
        /// Copies current charting space to the clipboard as an image with specified options and
        /// default antialiasing value.
        /// </summary>
        /// <param name="imageFormat"> Target image format. </param>
        /// <returns> Returns true if screenshot was acquired successfully.  </returns>           
        /// <example>
        /// <code>
        ///
        /// private void copyButton_Click(object sender, System.EventArgs e)
        /// {
        ///   this.lightningChartUltimate1.CopyToClipboard(ClipboardImageFormat.Bmp);
        ///
        ///   Bitmap bitmap = new Bitmap(300, 200);
        ///   using (Graphics graphics = Graphics.FromImage(bitmap))
        ///   {
        ///    using (StringFormat format = new StringFormat())
        ///    {
        ///     format.Alignment = StringAlignment.Center;
        ///     format.LineAlignment = StringAlignment.Center;
        ///     graphics.DrawString("Press Ctrl-V in the application to paste the image from the clipboard", new Font("Arial", 10), Brushes.Black, new RectangleF(0, 0, 300, 200), format);
        ///    }
        ///   }
        ///
        ///   label2.Image = bitmap;
        ///
        /// }
        ///
        /// </code>
        /// </example>
        public bool CopyToClipboard(ClipboardImageFormat imageFormat)
        {
            return this.CopyToClipboard(imageFormat, null);
        }

        /// <summary>
        /// Copies current charting space in specified size to the clipboard as an image with specified
        /// options and default antialiasing value.
        /// </summary>
        /// <param name="imageFormat"> Target image format. </param>
        /// <param name="height"> Target image height. </param>
        /// <param name="width"> Target image width. </param>
        /// <returns> Returns true if screenshot was acquired successfully. </returns>
        public bool CopyToClipboard(ClipboardImageFormat imageFormat, int width, int height)
        {
            return CopyToClipboard(imageFormat, null, width, height);
        }

        /// <summary>
        /// Copies current charting space to the clipboard as an image with specified options and
        /// specified antialiasing option.
        /// </summary>
        /// <param name="format"> Target image format. </param>
        /// <param name="antialiasOptions"> Bitmap antialiasing options. </param>
        /// <returns> Returns true if screenshot was acquired successfully.  </returns>           
        /// <example>
        /// <code>
        ///
        /// private void copyButton_Click(object sender, System.EventArgs e)
        /// {
        ///   this.lightningChartUltimate1.CopyToClipboard(ClipboardImageFormat.Bmp, BitmapAntialiasOptions.HighQuality);
        ///
        ///   Bitmap bitmap = new Bitmap(300, 200);
        ///   using (Graphics graphics = Graphics.FromImage(bitmap))
        ///   {
        ///    using (StringFormat format = new StringFormat())
        ///    {
        ///     format.Alignment = StringAlignment.Center;
        ///     format.LineAlignment = StringAlignment.Center;
        ///     graphics.DrawString("Press Ctrl-V in the application to paste the image from the clipboard", new Font("Arial", 10), Brushes.Black, new RectangleF(0, 0, 300, 200), format);
        ///    }
        ///   }
        ///
        ///   label2.Image = bitmap;
        ///
        /// }
        ///
        /// </code>
        /// </example>
        public bool CopyToClipboard(ClipboardImageFormat format, BitmapAntialiasOptions antialiasOptions)
        {
            // The image is first encoded into a memory stream and then decoded again with
            // Image.FromStream before it is placed on the clipboard.
            Stream stream = new MemoryStream();

            //Make sure that user put proper image format in the input parameter "format".
            TargetImageFormat internalFormat = TargetImageFormat.Bmp;
            switch (format)
            {
                case ClipboardImageFormat.Bmp:
                case ClipboardImageFormat.Gif:
                case ClipboardImageFormat.Jpg:
                case ClipboardImageFormat.Png:
                case ClipboardImageFormat.Tif:

                    if (format == ClipboardImageFormat.Bmp)
                        internalFormat = TargetImageFormat.Bmp;
                    else if (format == ClipboardImageFormat.Gif)
                        internalFormat = TargetImageFormat.Gif;
                    else if (format == ClipboardImageFormat.Jpg)
                        internalFormat = TargetImageFormat.Jpg;
                    else if (format == ClipboardImageFormat.Png)
                        internalFormat = TargetImageFormat.Png;
                    else if (format == ClipboardImageFormat.Tif)
                        internalFormat = TargetImageFormat.Tif;

                    // On failure, false is returned before Close is reached, so the memory stream
                    // is not closed on this path.
                    if (!SaveToStream(stream, internalFormat, antialiasOptions))
                        return false;

                    stream.Position = 0;

                    // The stream is closed only after Clipboard.SetImage has been called, because
                    // the image from Image.FromStream reads from that stream.
                    Image image = Image.FromStream(stream);
                    Clipboard.SetImage(image);
                    stream.Close();
                    return true;

                case ClipboardImageFormat.Emf:
                    // EMF is copied by the same deferred render as CopyToClipboardAsEmf, so
                    // returning true here only means that the render was requested. For views
                    // other than XY, an exception is thrown instead of returning false.
                    if (m_chartType == ActiveView.ViewXY)
                    {
                        GM = A.LC.C;
                        m_bTriggerGDIRender = true;
                        // Fake child property change to start rendering with default parameters.
                        ChildPropertyChanged(this, this, 0, "");
                        return true;
                    }
                    else
                    {
                        throw new ChartException(ErrorType.CopyToClipboardFailed, A.TI.B(18793), DateTime.Now);
                    }

                default:
                    return false;
            }
        }

        /// <summary>
        /// Copies current charting space in specified size to the clipboard as an image with specified
        /// options and specified antialiasing option.
        /// </summary>
        /// <param name="format"> Target image format. </param>
        /// <param name="antialiasOptions"> Bitmap antialiasing options. </param>
        /// <param name="height"> Target image height. </param>
        /// <param name="width"> Target image width. </param>
        /// <returns> Returns true if screenshot was acquired successfully. </returns>
        public bool CopyToClipboard(ClipboardImageFormat format, BitmapAntialiasOptions antialiasOptions, int width, int height)
        {
            // This overload has no null-stream check because it builds its own stream once the
            // resize callback runs.
            if (width <= 0 || height <= 0)
            {
                return false;
            }

            Int32 saveWidth = this.QM;
            Int32 saveHeight = this.PM;

            // When the requested size already equals the current size, the copy is made directly
            // without resizing the control.
            if (saveWidth == width && saveHeight == height)
            {
                return this.CopyToClipboard(format, antialiasOptions);
            }

            Padding sizeDifference = this.FBC(width, height, saveWidth, saveHeight);

            // This mirrors the sized SaveToStream. CP defaults to false, and IBC, attached to LO,
            // uses DP and GP when the resize triggers rendering, then sets CP.
            this.CP = false;
            this.DP = antialiasOptions;
            this.GP = format;

            // The map optimisation is disabled during the capture and restored after YO is
            // signalled, before the original size is put back.
            Maps.Map.RenderingOptimization eBehavior = m_viewXY.m_map.m_drawOptimization;
            m_viewXY.m_map.m_drawOptimization = Maps.Map.RenderingOptimization.None;

            this.LO += new A.TE(this.IBC);

            Int32 iTmpStatus;
            // This is the same WO save, zero and restore under XN as in the sized save. It must
            // stay in step with that code.
            lock (XN)
            {
                iTmpStatus = WO;

                if (0 < WO)
                    WO = 0;

                m_rd.GK(width, height);

                this.Size = new Size(width, height);

                WO = iTmpStatus;
            }

            // This blocks until rendering at the temporary size signals YO.
            this.YO.WaitOne();

            m_viewXY.m_map.m_drawOptimization = eBehavior;

            this.EBC(saveWidth, saveHeight, sizeDifference);

            return this.CP;
        }

        /// <exclude />
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs eventArgs)
        {
            // IZB is run before the base paint, so the Paint event subscribers see the state that
            // IZB has prepared.
            this.IZB();

            base.OnPaint(eventArgs);
        }

        /// <summary>
        /// Shows a quick Properties Editor (PropertyGrid -form) at the default mouse position.
        /// </summary>
        public void ShowPropertiesEditor()
        {
            Form form = new Form();
            // The window is 300 pixels wide and as tall as the primary screen's working area. It
            // is topmost and shown modeless, so the chart stays usable while the editor is open.
            form.Size = new Size(300, Screen.PrimaryScreen.WorkingArea.Height);
            form.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultLocation;
            form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            form.TopMost = true;

            PropertyGrid propertyGrid = new PropertyGrid();
            propertyGrid.Parent = form;
            propertyGrid.Dock = DockStyle.Fill;

            // The grid edits this control directly, so changes made in the grid take effect on the
            // chart at once.
            propertyGrid.SelectedObject = this;
            form.Show();
        }

        /// <summary>
        /// Shows a quick Properties Editor (PropertyGrid -form) at specified position.
        /// </summary>
        public void ShowPropertiesEditor(int x, int y)
        {
            // The position is in screen coordinates because it is assigned to Form.Location.
            // StartPosition is left at its default here.
            Form form = new Form();
            form.Size = new Size(300, Screen.PrimaryScreen.WorkingArea.Height);
            form.Location = new Point(x, y);
            form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            form.TopMost = true;

            PropertyGrid propertyGrid = new PropertyGrid();
            propertyGrid.Parent = form;
            propertyGrid.Dock = DockStyle.Fill;

            propertyGrid.SelectedObject = this;
            form.Show();
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs eventArgs)
        {
            // The base handler runs first, so the KeyDown event subscribers see the key before the
            // views do.
            base.OnKeyDown(eventArgs);

            // Only the active view receives the key. The polar view is not given key events here,
            // but the scroll bars always are, whichever view is active.
            if (m_chartType == ActiveView.ViewXY)
            {
                m_viewXY.ITC(eventArgs.KeyCode, eventArgs.Modifiers, A.DC.A);
            }
            else if (m_chartType == ActiveView.View3D)
            {
                m_view3D.ITC(eventArgs.KeyCode, eventArgs.Modifiers, A.DC.A);
            }
            else if (m_chartType == ActiveView.ViewPie3D)
            {
                m_viewPie3D.ITC(eventArgs.KeyCode, eventArgs.Modifiers, A.DC.A);
            }
            foreach (ScrollBar scrollBar in m_listScrollBars)
            {
                scrollBar.ITC(eventArgs.KeyCode, eventArgs.Modifiers, A.DC.A);
            }
        }

        /// <summary>
        /// Override PreviewKeyDown!
        /// Check if pressed key is arrow key
        /// </summary>
        /// <param name="eventArgs"></param>
        protected override void OnPreviewKeyDown(System.Windows.Forms.PreviewKeyDownEventArgs eventArgs)
        {
            // Arrow keys are passed to the scroll bars already at the preview stage, with the same
            // key-down type (A.DC.A) used in OnKeyDown.
            base.OnPreviewKeyDown(eventArgs);

            if (eventArgs.KeyCode == Keys.Right || eventArgs.KeyCode == Keys.Left ||
                eventArgs.KeyCode == Keys.Up || eventArgs.KeyCode == Keys.Down)
            {
                foreach (ScrollBar scrollBar in m_listScrollBars)
                {
                    scrollBar.ITC(eventArgs.KeyCode, eventArgs.Modifiers, A.DC.A);
                }
            }
        }

        protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs eventArgs)
        {
            base.OnKeyUp(eventArgs);

            // OnKeyUp mirrors OnKeyDown, passing A.DC.B in place of A.DC.A to the same set of
            // targets.
            if (m_chartType == ActiveView.ViewXY)
            {
                m_viewXY.ITC(eventArgs.KeyCode, eventArgs.Modifiers, A.DC.B);
            }
            else if (m_chartType == ActiveView.View3D)
            {
                m_view3D.ITC(eventArgs.KeyCode, eventArgs.Modifiers, A.DC.B);
            }
            else if (m_chartType == ActiveView.ViewPie3D)
            {
                m_viewPie3D.ITC(eventArgs.KeyCode, eventArgs.Modifiers, A.DC.B);
            }
            foreach (ScrollBar scrollBar in m_listScrollBars)
            {
                scrollBar.ITC(eventArgs.KeyCode, eventArgs.Modifiers, A.DC.B);
            }
        }

        protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs eventArgs)
        {
            // When mouse interaction is off, only the base handler runs and no view or scroll bar
            // sees the wheel.
            if (!m_bMouseInteraction)
            {
                base.OnMouseWheel(eventArgs);
                return;
            }

            // The scroll bars receive the wheel before the active view. In this handler, the base
            // event is raised after both.
            foreach (ScrollBar scrollBar in m_listScrollBars)
            {
                scrollBar.BQB(eventArgs, MouseEventType.WheelScrolled, A.FC.C, true, false);
            }

            if (m_chartType == ActiveView.View3D)
            {
                m_view3D.BQB(eventArgs, MouseEventType.WheelScrolled, this);
            }
            else if (m_chartType == ActiveView.ViewPie3D)
            {
                m_viewPie3D.BQB(eventArgs, MouseEventType.WheelScrolled, this);
            }
            else if (m_chartType == ActiveView.ViewXY)
            {
                m_viewXY.BQB(eventArgs, MouseEventType.WheelScrolled, this);
            }
            else if (m_chartType == ActiveView.ViewPolar)
            {
                m_viewPolar.BQB(eventArgs, MouseEventType.WheelScrolled, this);
            }
            base.OnMouseWheel(eventArgs);
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs eventArgs)
        {
            // While RO is set, mouse moves are handled only by the base class.
            if (RO)
            {
                // Call control's base
                base.OnMouseMove(eventArgs);

                return;
            }

            if (!m_bMouseInteraction)
            {
                // Call control's base
                base.OnMouseMove(eventArgs);

                return;
            }

            // QN and RN are refreshed from the event before they are compared with the stored
            // position in DN.
            This_OnMouseMoveBefore(eventArgs);

            // A move to the same coordinates as last time is not forwarded to the view, so
            // repeated identical move events cost no view work.
            if (QN == DN.X && RN == DN.Y)
            {
                // Call control's base
                base.OnMouseMove(eventArgs);

                return;
            }

            // Store position to static members
            DN.X = QN;
            DN.Y = RN;

            // Whether or not the view reports the event as handled, the base handler runs exactly
            // once. The branches differ only in where they return.
            if (m_chartType == ActiveView.ViewXY)
            {
                if (m_viewXY.BQB(eventArgs, MouseEventType.Moved, this))
                {
                    // Call control's base
                    base.OnMouseMove(eventArgs);

                    return;
                }
            }
            else if (m_chartType == ActiveView.ViewPolar)
            {
                if (m_viewPolar.BQB(eventArgs, MouseEventType.Moved, this))
                {
                    // Call control's base
                    base.OnMouseMove(eventArgs);

                    return;
                }
            }
            else if (m_chartType == ActiveView.View3D)
            {
                if (m_view3D.BQB(eventArgs, MouseEventType.Moved, this))
                {
                    // Call control's base
                    base.OnMouseMove(eventArgs);

                    return;
                }

            }
            else if (m_chartType == ActiveView.ViewPie3D)
            {
                if (m_viewPie3D.BQB(eventArgs, MouseEventType.Moved, this))
                {
                    // Call control's base
                    base.OnMouseMove(eventArgs);

                    return;
                }
            }

            // Call control's base
            base.OnMouseMove(eventArgs);
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs eventArgs)
        {
            // The control takes focus on any mouse press, even with interaction off, so that the
            // key handlers above receive the keys that follow.
            this.Focus();

            if (!m_bMouseInteraction)
            {
                // Call control's base
                base.OnMouseDown(eventArgs);

                return;
            }

            // The press position is stored in QN and RN before dispatch, so the view sees the
            // coordinates of this event.
            This_OnMouseMoveBefore(eventArgs);

            if (m_chartType == ActiveView.ViewXY)
            {
                if (m_viewXY.BQB(eventArgs, MouseEventType.Down, this))
                {
                    // Call control's base
                    base.OnMouseDown(eventArgs);

                    return;
                }
            }
            else if (m_chartType == ActiveView.ViewPolar)
            {
                if (m_viewPolar.BQB(eventArgs, MouseEventType.Down, this))
                {
                    // Call control's base
                    base.OnMouseDown(eventArgs);

                    return;
                }
            }
            else if (m_chartType == ActiveView.View3D)
            {
                if (m_view3D.BQB(eventArgs, MouseEventType.Down, this))
                {
                    // Call control's base
                    base.OnMouseDown(eventArgs);

                    return;
                }
            }
            else if (m_chartType == ActiveView.ViewPie3D)
            {
                if (m_viewPie3D.BQB(eventArgs, MouseEventType.Down, this))
                {
                    // Call control's base
                    base.OnMouseDown(eventArgs);

                    return;
                }
            }

            // Call control's base
            base.OnMouseDown(eventArgs);
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs eventArgs)
        {
            if (!m_bMouseInteraction)
            {
                // Call control's base
                base.OnMouseUp(eventArgs);

                return;
            }

            This_OnMouseMoveBefore(eventArgs);

            // Also fake position of moved mouse
            DN.X = QN;
            DN.Y = RN;

            if (m_chartType == ActiveView.ViewXY)
            {
                if (m_viewXY.BQB(eventArgs, MouseEventType.Up, this))
                {
                    // Call control's base
                    base.OnMouseUp(eventArgs);

                    return;
                }
            }
            else if (m_chartType == ActiveView.ViewPolar)
            {
                if (m_viewPolar.BQB(eventArgs, MouseEventType.Up, this))
                {
                    // Call control's base
                    base.OnMouseUp(eventArgs);

                    return;
                }
            }
            else if (m_chartType == ActiveView.View3D)
            {
                if (m_view3D.BQB(eventArgs, MouseEventType.Up, this))

                {
                    // Call control's base
                    base.OnMouseUp(eventArgs);

                    return;
                }
            }
            else if (m_chartType == ActiveView.ViewPie3D)
            {
                if (m_viewPie3D.BQB(eventArgs, MouseEventType.Up, this))
                {
                    // Call control's base
                    base.OnMouseUp(eventArgs);

                    return;
                }
            }

            // Call control's base
            base.OnMouseUp(eventArgs);
        }

        protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs eventArgs)
        {
            if (!m_bMouseInteraction)
            {
                // Call control's base
                base.OnMouseClick(eventArgs);

                return;
            }

            // Clicks and double-clicks go through the same coordinate update and the same dispatch
            // by view type as presses.
            This_OnMouseMoveBefore(eventArgs);

            if (m_chartType == ActiveView.ViewXY)
            {
                if (m_viewXY.BQB(eventArgs, MouseEventType.Clicked, this))
                {
                    // Call control's base
                    base.OnMouseClick(eventArgs);

                    return;
                }
            }
            else if (m_chartType == ActiveView.ViewPolar)
            {
                if (m_viewPolar.BQB(eventArgs, MouseEventType.Clicked, this))
                {
                    // Call control's base
                    base.OnMouseClick(eventArgs);

                    return;
                }
            }
            else if (m_chartType == ActiveView.View3D)
            {
                if (m_view3D.BQB(eventArgs, MouseEventType.Clicked, this))

                {
                    // Call control's base
                    base.OnMouseClick(eventArgs);

                    return;
                }

            }
            else if (m_chartType == ActiveView.ViewPie3D)
            {
                if (m_viewPie3D.BQB(eventArgs, MouseEventType.Clicked, this))
                {
                    // Call control's base
                    base.OnMouseClick(eventArgs);

                    return;
                }
            }

            // Call control's base
            base.OnMouseClick(eventArgs);
        }

        protected override void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs eventArgs)
        {
            if (!m_bMouseInteraction)
            {
                //Call control's base
                base.OnMouseDoubleClick(eventArgs);

                return;
            }

            this.This_OnMouseMoveBefore(eventArgs);

            if (m_chartType == ActiveView.ViewXY)
            {
                if (m_viewXY.BQB(eventArgs, MouseEventType.DoubleClicked, this))
                {
                    // Call control's base
                    base.OnMouseDoubleClick(eventArgs);

                    return;
                }
            }
            else if (m_chartType == ActiveView.ViewPolar)
            {
                if (m_viewPolar.BQB(eventArgs, MouseEventType.DoubleClicked, this))
                {
                    // Call control's base
                    base.OnMouseDoubleClick(eventArgs);

                    return;
                }
            }
            else if (m_chartType == ActiveView.View3D)
            {
                if (m_view3D.BQB(eventArgs, MouseEventType.DoubleClicked, this))
                {
                    // Call control's base
                    base.OnMouseDoubleClick(eventArgs);

                    return;
                }
            }
            else if (m_chartType == ActiveView.ViewPie3D)
            {
                if (m_viewPie3D.BQB(eventArgs, MouseEventType.DoubleClicked, this))
                {
                    // Call control's base
                    base.OnMouseDoubleClick(eventArgs);

                    return;
                }
            }

            // Call control's base
            base.OnMouseDoubleClick(eventArgs);
        }

        /// <summary>
        /// Process mouse coordinates before passing it forward (for mouse hovering functions).
        /// </summary>
        /// <param name="mouseEventArgs"> Current mouse event arguments. </param>
        private void This_OnMouseMoveBefore(object mouseEventArgs)
        {
            // This throws InvalidCastException if it is given anything other than MouseEventArgs.
            PointInt point = this.OBC((System.Windows.Forms.MouseEventArgs)mouseEventArgs);
            this.QN = point.X;
            this.RN = point.Y;
        }

        /// <exclude />
        internal PointInt OBC(System.Windows.Forms.MouseEventArgs mouseEventArgs)
        {
            // The coordinates are copied straight across, with no scaling or offset.
            PointInt point = new PointInt();
            point.X = mouseEventArgs.X;
            point.Y = mouseEventArgs.Y;

            return point;
        }

        private void ReleaseResources()
        {
            // VN is set under XN first, so code that checks VN under the same lock sees the
            // control as shutting down before any resource is released.
            lock (XN)
            {
                VN = WE.B;
            }

            // Release session switch handler so that the chart can be collected.
            SystemEvents.SessionSwitch -= new Microsoft.Win32.SessionSwitchEventHandler(OYB);

            // Each timer is stopped before its handler is detached and the reference cleared, so
            // no tick can reach a half-released control.
            if (IR != null)
            {
                IR.Stop();
                IR.Tick -= new System.EventHandler(CCC);
                IR = null;
            }
            if (NN != null)
            {
                NN.Stop();
                NN.Tick -= new System.EventHandler(DCC);
                NN = null;
            }
            if (LN != null)
            {
                LN.Stop();
                LN.Elapsed -= new System.Timers.ElapsedEventHandler(ECC);
                LN = null;
            }
            if (MN != null)
            {
                MN.Stop();
                MN.Tick -= new System.EventHandler(RBC);
                MN = null;
            }

            if (m_effectControllerTimer != null)
            {
                m_effectControllerTimer.Stop();
                m_effectControllerTimer.Tick -= new System.EventHandler(this.UYB);
                m_effectControllerTimer = null;
            }

            IO = null;
            JO = null;
            KO = null;
            ai = null;

            UL = null;

            UBC();

            // The chart removes itself from its manager before the manager reference is dropped.
            if (m_chartManager != null)
            {
                m_chartManager.AB(this);
                m_chartManager = null;
            }

            EM = null;
            FM = null;
            HM = null;

            if (KN != null && KN.I == false)
            {
                KN.Dispose();
                KN = null;
            }
            if (IM != null)
            {
                IM.Stop();
                IM = null;
            }
            if (m_fillBackground != null)
            {
                m_fillBackground.Dispose();
                m_fillBackground = null;
            }
            if (JM != null)
            {
                JM.Dispose();
                JM = null;
            }
            if (KM != null)
            {
                KM.Dispose();
                KM = null;
            }
            if (LM != null)
            {
                LM.Dispose();
                LM = null;
            }
            if (MM != null)
            {
                MM.Dispose();
                MM = null;
            }
            if (XM != null)
            {
                // Each entry's array slots and its A field are cleared before the list itself is
                // cleared.
                foreach (A.DH shadowF in XM)
                {
                    if (shadowF.B != null)
                    {
                        for (int i = 0, n = shadowF.B.Length; i < n; i++) shadowF.B[i] = null;
                    }
                    shadowF.A = null;
                }
                XM.Clear();
            }

            {
                if (m_listScrollBars != null)
                {
                    // Dispose all ScrollBars
                    for (int i = 0, n = m_listScrollBars.Count; i < n; i++)
                    {
                        m_listScrollBars[i].Dispose();
                    }
                    // Clear associated list
                    m_listScrollBars.Clear();
                    m_listScrollBars = null;
                }
                YM = null;
                ZM = null;
                AN = null;
                BN = null;
                EN = null;
                FN = null;

                if (m_renderOptions != null)
                {
                    m_renderOptions.Dispose();
                    m_renderOptions = null;
                }

                HN = null;

                if (m_title != null)
                {
                    m_title.Dispose();
                    m_title = null;
                }

                EZB();

                PN = null;
                // DQ, PQ and RP are cleared with no null check, so they must not be null when this
                // method runs.
                DQ.Clear();
                PQ.Clear();
                RP.Clear();

                // The views are disposed after the textures, titles and scroll bars they may refer
                // to, and before the renderer.
                if (m_view3D != null)
                {
                    m_view3D.Dispose();
                    m_view3D = null;
                }
                if (m_viewPie3D != null)
                {
                    m_viewPie3D.Dispose();
                    m_viewPie3D = null;
                }
                if (m_viewPolar != null)
                {
                    m_viewPolar.Dispose();
                    m_viewPolar = null;
                }
                if (m_viewXY != null)
                {
                    m_viewXY.Dispose();
                    m_viewXY = null;
                }

                UL = null;

                if (RP != null)
                {
                    RP.Clear();
                }

                // QBC clears the texture collections before the renderer is torn down below.
                this.QBC();

                /**
                 *  Dispose Windows related resources
                 */
                {
                    if (BR != null)
                    {
                        BR.Dispose();
                        BR = null;
                    }

                    if (CR != null)
                    {
                        CR.Dispose();
                        CR = null;
                    }

                    if (PP != null)
                    {
                        PP.Clear();
                    }

                    // The renderer's LE handler is detached before SF is called and the reference
                    // cleared. SaveToStream and SBC check m_rd for null, so they become no-ops
                    // once it is released.
                    if (m_rd != null)
                    {
                        this.m_rd.LE -= new A.HB(this.TYB);
                        m_rd.SF();
                        m_rd = null;
                    }

                    if (m_license != null)
                    {
                        m_license.Dispose();
                        m_license = null;
                    }
                }
            }
        }

        internal void QBC()
        {
            //Image Textures
            foreach (A.GH imageF in KP)
            {
                imageF.C = null;
                imageF.K = null;
                imageF.L = null;               
            }
            KP.Clear();

            //Texture Shadows
            foreach (TextShadow textShadow in NP)
            {
                textShadow.A = null;
            }
            NP.Clear();
            // PP is cleared here as well as in ReleaseResources, where it is null-checked.
            PP.Clear();

            //Dispose all map titles' textures etc
            foreach (MapItemTitle mapItemTitle in QP)
            {
                mapItemTitle.m_font = null;
                mapItemTitle.EB = null;
                mapItemTitle.CB = null;
                mapItemTitle.DB = null;
                mapItemTitle.B = null;
                mapItemTitle.A = null;

                if (mapItemTitle.m_shadow != null)
                {
                    mapItemTitle.m_shadow.A = null;
                    mapItemTitle.m_shadow = null;
                }
            }
            QP.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            // GR and HR are cleared before release. HR holds the last resize arguments used by
            // SBC().
            GR = null;
            HR = null;

            // Main dispose body
            ReleaseResources();

            // Call controls virtual dispose
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);

            // MO is decremented once per Dispose call and the new value is passed to GYB.
            GYB(MO = MO - 1);
        }

        /// <exclude />
        protected override void OnResize(System.EventArgs eventArgs)
        {
            // The arguments are stored so that the deferred resize in RBC can call SBC() with them
            // later.
            HR = eventArgs;

            // If no render options exist or resize updates are enabled, the views are rebuilt
            // immediately. Otherwise the rebuild is deferred to the MN timer.
            if (this.m_renderOptions == null || this.m_renderOptions.m_bUpdateOnResize == true)
            {
                UBC();

                // A pending deferred rebuild is cancelled because the immediate rebuild below
                // replaces it.
                if (MN != null)
                {
                    MN.Stop();
                }

                // Invoke is used only at run time, when thread-safe updates are on and the handle
                // has been created. Invoke on a control without a handle would throw.
                if (this.DesignMode == false && this.m_renderOptions != null && this.m_renderOptions.m_bThreadSafeUpdates == true && this.Created == true)
                {
                    this.Invoke(this.ZM);
                }
                else
                {
                    this.SBC(eventArgs);
                }
            }
            else
            {
                if (this.m_renderOptions != null)
                {
                    lock (XN)
                    {
                        // A shutdown state set by ReleaseResources (WE.B) is not overwritten; any
                        // other state is marked as WE.C.
                        if (VN != WE.B)
                        {
                            VN = WE.C;
                        }
                    }

                    // Restarting MN on each resize debounces the update: the rebuild runs once the
                    // size has stayed the same for m_iUpdateOnResizeTimeInterval ms.
                    this.MN.Stop();
                    this.MN.Interval = this.m_renderOptions.m_iUpdateOnResizeTimeInterval;
                    this.MN.Start();
                }
            }
        }

        /// <summary>
        /// This is the deferred rebuild. It runs once after the resize interval has passed without
        /// further resizes.
        /// </summary>
        private void RBC(object sender, System.EventArgs e)
        {
            // The timer is stopped first so that the tick acts once, even if the rebuild takes
            // longer than the interval.
            this.MN.Stop();

            UBC();

            this.HR = null;

            lock (XN)
            {
                // WO is decremented here without the guard against values below zero.
                WO--;
                // Both WE.C and WE.B are moved to WE.A, and only WE.A triggers the rebuild below.
                if (VN == WE.C || VN == WE.B)
                {
                    VN = WE.A;
                }
            }

            // VN is read outside the lock here, so its value may change between the assignment
            // above and this check.
            if (VN == WE.A)
            {
                this.SBC();

                this.FullRepaint();
            }
        }

        /// <exclude />
        internal void SBC()
        {
            this.SBC(this.HR);
        }

        /// <exclude />
        internal void SBC(System.EventArgs eventArgs)
        {
            Int32 width, height;

            // The client size is used, not the outer Size, so borders are not counted in the
            // render area.
            Size clientSize = this.ClientSize;
            width = clientSize.Width;
            height = this.ClientSize.Height;

            // Resize whole rendering space
            QM = width;
            PM = height;

            // With a zero dimension, only the repaint and the base resize run. This also avoids a
            // division by zero in the aspect ratio below.
            if (width != 0 && height != 0)
            {
                if (m_rd != null)
                {
                    m_rd.JF(width, height);
                }

                if (m_viewXY != null)
                {
                    this.XL = true;
                    m_viewXY.WID();
                    if (m_rd != null)
                    {
                        // The render area is taken from the XY view's ZOB rectangle after WID has
                        // updated it, so WID must run first.
                        this.SP = this.m_rd.HH((RectangleF)m_viewXY.ZOB, 0, System.Drawing.Color.White, System.Drawing.Color.White);
                    }
                    else
                    {
                        this.SP = null;
                    }
                }

                if (this.m_view3D != null)
                {
                    this.UpdateRenderArea(width, height);

                    // Set aspect ratio of 3D view
                    this.m_view3D.DAD((double)width / (double)height);

                    // These 3D view updates run after the aspect ratio has been set, in the order
                    // shown.
                    m_view3D.TAC();
                    m_view3D.MDD();
                    m_view3D.SAC();
                    m_view3D.CDD();
                    m_view3D.EDD();
                }

                if (m_viewPie3D != null)
                {
                    this.UpdateRenderArea(width, height);

                    // Set aspect ratio of 3D view
                    this.m_viewPie3D.DAD((double)width / (double)height);

                    this.m_viewPie3D.UBC();
                }

                if (m_viewPolar != null)
                {
                    // UpdateRenderArea is called again for each non-XY view, so the last view
                    // present sets SP to the full client rectangle.
                    this.UpdateRenderArea(width, height);

                    m_viewPolar.SAC();
                    m_viewPolar.TAC();
                }
            }

            // A repaint is always requested, even when the size was zero and no view was updated.
            FullRepaint();

            // Call base OnResize
            base.OnResize(eventArgs);
        }

        private void UpdateRenderArea(int width, int height)
        {
            RectangleF rect;
            // The rectangle spans the whole client area starting at the origin.
            rect = new RectangleF(0, 0, width, height);
            if (m_rd != null)
            {
                SP = m_rd.HH(rect, 0, System.Drawing.Color.White, System.Drawing.Color.White);
            }
            else
            {
                SP = null;
            }
        }
    }
}
