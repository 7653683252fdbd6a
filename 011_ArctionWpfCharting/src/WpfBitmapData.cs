/// <summary>
/// Holds pixels as a byte buffer with a stride, size and premultiplied flag, and writes them back
/// out through WPF encoders. It can be built from a WPF BitmapFrame, an image stream or another
/// IBitmapData. Bgra32 and Bgr32 frames are copied directly and marked not premultiplied. Pbgra32
/// frames are copied and marked premultiplied. Other frame formats, and every stream, are decoded
/// through System.Drawing as 32bpp premultiplied ARGB. ToBitmapSource wraps a buffer as a Bgra32
/// BitmapSource, and Save feeds that to the encoder chosen by format.
/// </summary>
internal class WpfBitmapData : Arction.RenderingEngine.BitmapDataBase {
    public WpfBitmapData(System.Windows.Media.Imaging.BitmapFrame frame) :
      base(null, default(Arction.RenderingDefinitions.SizeFloat), 0) {
        if (frame != null) {
            // Rows are packed at four bytes per pixel. For example, a 10x5 frame gives a stride of
            // 40 and a 200-byte buffer.
            m_iStride = frame.PixelWidth * 4;
            m_aData = new byte[m_iStride * frame.PixelHeight];
            m_size = new Arction.RenderingDefinitions.SizeFloat(frame.PixelWidth, frame.PixelHeight);
            // Both formats use four bytes per pixel, so CopyPixels fills the packed rows as is.
            if (frame.Format == System.Windows.Media.PixelFormats.Bgra32 || frame.Format == System.Windows.Media.PixelFormats.Bgr32) {
                frame.CopyPixels(m_aData, m_iStride, 0);
                m_bConvertedToPremultiplied = false;
            } else if (frame.Format == System.Windows.Media.PixelFormats.Pbgra32) {
                frame.CopyPixels(m_aData, m_iStride, 0);
                m_bConvertedToPremultiplied = true;
            } else {

                // Other formats cannot be copied straight into four-byte rows. The frame is
                // encoded as BMP in memory and reloaded with System.Drawing, whose LockBits
                // converts it to premultiplied 32bpp.
                var experement = new System.IO.MemoryStream();
                var encoder = new System.Windows.Media.Imaging.BmpBitmapEncoder { Frames = { frame } };
                encoder.Save(experement);
                // Rewinds the stream, since saving leaves its position at the end and decoding
                // would find no data.
                experement.Position = 0;
                using (var tempImg = (System.Drawing.Bitmap)System.Drawing.Bitmap.FromStream(experement)) {
                    var tempData = tempImg.LockBits(new System.Drawing.Rectangle(0, 0, tempImg.Width, tempImg.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                    m_bConvertedToPremultiplied = true;
                    // A single copy works only when the locked rows have exactly the packed
                    // stride. Otherwise each row is copied on its own.
                    if (tempData.Stride == m_iStride)
                        System.Runtime.InteropServices.Marshal.Copy(tempData.Scan0, m_aData, 0, m_iStride * tempImg.Height);
                    else {
                        var ptr = tempData.Scan0;
                        for (int i = 0; i < tempImg.Height; ++i) {
                            // Copies m_iStride bytes of row i, then steps by the source stride, so
                            // extra source bytes per row are skipped.
                            System.Runtime.InteropServices.Marshal.Copy(ptr, m_aData, i * m_iStride, m_iStride);
                            ptr += tempData.Stride;
                        }
                    }
                    // Unlocks before the using block disposes the bitmap.
                    tempImg.UnlockBits(tempData);
                }
            }
        }
    }
    public WpfBitmapData(System.IO.Stream stream) :
      base(null, default(Arction.RenderingDefinitions.SizeFloat), 0) {
        if (stream != null) {
            // Every stream goes through System.Drawing, so this path always yields premultiplied
            // data.
            using (var tempImg = (System.Drawing.Bitmap)System.Drawing.Bitmap.FromStream(stream)) {
                m_iStride = tempImg.Width * 4;
                m_aData = new byte[m_iStride * tempImg.Height];
                m_size = new Arction.RenderingDefinitions.SizeFloat(tempImg.Width, tempImg.Height);
                var tempData = tempImg.LockBits(new System.Drawing.Rectangle(0, 0, tempImg.Width, tempImg.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                m_bConvertedToPremultiplied = true;
                if (tempData.Stride == m_iStride)
                    System.Runtime.InteropServices.Marshal.Copy(tempData.Scan0, m_aData, 0, m_iStride * tempImg.Height);
                else {
                    var ptr = tempData.Scan0;
                    for (int i = 0; i < tempImg.Height; ++i) {
                        System.Runtime.InteropServices.Marshal.Copy(ptr, m_aData, i * m_iStride, m_iStride);
                        ptr += tempData.Stride;
                    }
                }
                tempImg.UnlockBits(tempData);
            }
        }
    }
    public WpfBitmapData(Arction.RenderingDefinitions.IBitmapData source) :
      base(null, default(Arction.RenderingDefinitions.SizeFloat), 0) {
        if (source != null) {
            // Keeps the source's own stride rather than repacking, so it need not equal width
            // times four.
            m_aData = source.GetData(false);
            m_size = source.GetSize();
            m_iStride = source.GetStride();
        }
    }
    public static System.Windows.Media.Imaging.BitmapSource ToBitmapSource(Arction.RenderingDefinitions.IBitmapData source)
    {
        if (source == null) return null;

        var size = source.GetSize();
        var bits = source.GetData(false);

        unsafe {
            // Pins the array so the garbage collector cannot move it while Create reads through
            // the pointer. An empty buffer makes &bits[0] throw.
            fixed (byte* pixels = &bits[0]) {
                System.IntPtr ptr = new System.IntPtr(pixels);
                return System.Windows.Media.Imaging.BitmapSource.Create(
                      (int)size.Width, (int)size.Height, 96, 96, System.Windows.Media.PixelFormats.Bgra32,
                      null, ptr, bits.Length, source.GetStride());
            }
        }
    }
    public override bool Save(System.IO.Stream stream, Arction.RenderingDefinitions.BitmapSaveFormat format) {
        try {
            var bsrc = ToBitmapSource(this);
            System.Windows.Media.Imaging.BitmapEncoder encoder = null;
            switch (format) {
                // Any unlisted format value falls through to the BMP encoder.
                default:
                case Arction.RenderingDefinitions.BitmapSaveFormat.BSF_Bmp: encoder = new System.Windows.Media.Imaging.BmpBitmapEncoder(); break;
                case Arction.RenderingDefinitions.BitmapSaveFormat.BSF_Gif: encoder = new System.Windows.Media.Imaging.GifBitmapEncoder(); break;
                case Arction.RenderingDefinitions.BitmapSaveFormat.BSF_Jpeg: encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder(); break;
                case Arction.RenderingDefinitions.BitmapSaveFormat.BSF_Png: encoder = new System.Windows.Media.Imaging.PngBitmapEncoder(); break;
                case Arction.RenderingDefinitions.BitmapSaveFormat.BSF_Tiff: encoder = new System.Windows.Media.Imaging.TiffBitmapEncoder(); break;
                case Arction.RenderingDefinitions.BitmapSaveFormat.BSF_Wmp: encoder = new System.Windows.Media.Imaging.WmpBitmapEncoder(); break;
            }
            encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bsrc));
            encoder.Save(stream);
            return true;
        } catch {
            return false;
        }
    }
}
