namespace Arction.WelveLio;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using A;

/// <summary>
/// Chart tools provides versatile static methods.
/// </summary>
[Description("Chart tools provides versatile static methods.")]
public class ChartTools
{
    private const float RadiansPi2 = 1.5707964f;
    private const double RadiansPi2Double = 1.5707963267948966;

    #region Public

    /// <summary>Converts specified image to 32bit ARGB format.</summary>
    /// <param name="sourceImage">Image object.</param>
    /// <returns>New image object with same source content but previously converted to ARGB format.</returns>
    public static Image ConvertImageToFormat32bppArgb(Image sourceImage)
    {
        // Create new Bitmap of same source size and format with 32 bits ARGB.
        Image newImage = new Bitmap(sourceImage.Width,
                                    sourceImage.Height,
                                    PixelFormat.Format32bppArgb);

        // Create graphics from new bitmap.
        Graphics newGraphics = Graphics.FromImage(newImage);

        // Draw source image to target format on the new image.
        newGraphics.DrawImage(sourceImage,
                              new Rectangle(0,
                                            0,
                                            newImage.Width,
                                            newImage.Height),
                              0,
                              0,
                              sourceImage.Width,
                              sourceImage.Height,
                              GraphicsUnit.Pixel);
        // The Graphics must be released before the bitmap is returned and used elsewhere.
        newGraphics.Dispose();

        // Return new image that has been converted to 32bit ARGB.
        return newImage;
    }

    /// <summary>Rotate PointFloat by given angle (in radians)</summary>
    /// <param name="point">Point to be rotated.</param>
    /// <param name="angle">Rotation angle in radians.</param>
    /// <returns>Rotated point is returned.</returns>
    public static PointFloat Rotate(PointFloat point, double angle)
    {
        float snx = (float)Math.Sin(angle);
        float csx = (float)Math.Cos(angle);

        float xp1 = point.X;
        float yp1 = point.Y;

        // This is the standard counter-clockwise rotation about the origin when Y points up, and
        // clockwise on screen where Y points down.
        return new PointFloat(xp1 * csx - yp1 * snx, xp1 * snx + yp1 * csx);
    }

    /// <summary>Creates Image object from resource that is embedded in a dll.</summary>
    /// <param name="resourceName">
    ///  Reource name. Resource namespace path and assembly file name is not required.
    ///  Only resource key name is necessary.
    /// </param>
    /// <param name="resourceAssembly">Assembly object where resource is embedded.</param>
    /// <returns>Returns Image object that was created from resource. If loading fails, null is returned.</returns>
    public static Image ImageFromResource(string resourceName, Assembly resourceAssembly)
    {
        // The manifest name is the assembly name, a separator and the key. A missing resource
        // gives a null stream and then null.
        string resourcePathAndKeyName = resourceAssembly.GetName().Name + A.TI.B(443) + resourceName;
        using (var imageStream = resourceAssembly.GetManifestResourceStream(resourcePathAndKeyName))
        {
            if (imageStream != null)
            {
                // The image reads from its stream for its whole lifetime, so it gets its own copy.
                var memoryStream = new MemoryStream();
                imageStream.CopyTo(memoryStream);
                memoryStream.Position = 0;
                return Image.FromStream(memoryStream);
            }
        }

        return null;
    }

    [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
    static extern bool BitBlt(IntPtr hdcDest, // handle to destination DC
        int xDest, // x-coord of destination upper-left corner
        int yDest, // y-coord of destination upper-left corner
        int w, // width of destination rectangle
        int h, // height of destination rectangle
        IntPtr hdcSrc, // handle to source DC
        int xSrc, // x-coordinate of source upper-left corner
        int ySrc, // y-coordinate of source upper-left corner
        int rop // raster operation code
        );

    /// <summary>Function can capture any control and convert it to bitmap.</summary>
    /// <param name="control">Control that should be converted to bitmap.</param>
    /// <returns>Returns new Bitmap instance.</returns>
    public static Bitmap CaptureControlToBitmap(Control control)
    {
        Bitmap bm;

        using (Graphics graphics = control.CreateGraphics())
        {
            // The bitmap is created compatible with the control's surface and has the control's
            // size.
            bm = new Bitmap(control.Width, control.Height, graphics);
            {
                using (Graphics graphicsBitmap = Graphics.FromImage(bm))
                {
                    // BitBlt copies the control's device context pixels into the bitmap. Both HDCs
                    // are released before their Graphics objects are disposed, since a Graphics
                    // cannot be drawn on while its HDC is held.
                    IntPtr dcScreenshot = graphics.GetHdc();
                    IntPtr dcGraph = graphicsBitmap.GetHdc();
                    int src = 0x00CC0020; // SRCCOPY
                    BitBlt(dcGraph, 0, 0, control.Width, control.Height, dcScreenshot, 0, 0, src);
                    graphics.ReleaseHdc(dcScreenshot);
                    graphicsBitmap.ReleaseHdc(dcGraph);
                }
            }
        }

        return bm;
    }

    /// <summary>Write simple string to a debug log file. Tip! use this when debugging finalizer calls.</summary>
    public static void WriteLog(string entry)
    {
        string filename = A.TI.B(1592);

        StreamWriter fileWriter;
        // An existing file is appended to, and a missing one is created. The writer is closed
        // after each entry so the line is flushed at once.
        if (File.Exists(filename))
        {
            fileWriter = File.AppendText(filename);
        }
        else
        {
            fileWriter = File.CreateText(filename);
        }

        if (fileWriter != null)
        {
            fileWriter.WriteLine(entry + A.TI.B(1651) + DateTime.Now.ToLongTimeString() + A.TI.B(1654));
            fileWriter.Close();
        }
    }

    /// <summary>Write simple string to a debug log file. Tip! use this when debugging finalizer calls.</summary>
    public static void WriteLog(string entry, string fileName)
    {
        string filename = fileName;

        StreamWriter fileWriter;
        // This works like the default-file overload but with a path chosen by the caller.
        if (File.Exists(filename))
        {
            fileWriter = File.AppendText(filename);
        }
        else
        {
            fileWriter = File.CreateText(filename);
        }

        if (fileWriter != null)
        {
            fileWriter.WriteLine(entry + A.TI.B(1651) + DateTime.Now.ToLongTimeString() + A.TI.B(1654));
            fileWriter.Close();
        }
    }

    /// <summary>Method converts any 2D array to 1D array. Column after column is copied.</summary>
    /// <typeparam name="T">Array element type.</typeparam>
    /// <param name="array">Source 2D array.</param>
    public static T[] Convert2DArrayTo1D<T>(T[,] array) where T : struct
    {
        // Empty dimensions return null, not an empty array.
        int rows = array.GetLength(0);
        if (rows == 0)
        {
            return null;
        }

        int cols = array.GetLength(1);
        if (cols == 0)
        {
            return null;
        }

        var result = new T[rows * cols];

        int k = 0;
        // Values are copied column by column. For example, [[1,2,3],[4,5,6]] becomes 1, 4, 2, 5,
        // 3, 6.
        for (int c = 0; c < cols; c++)
        {
            for (int r = 0; r < rows; r++)
            {
                result[k++] = array[r, c];
            }
        }

        return result;
    }

    /// <summary>Function generates antialiased image.</summary>
    /// <param name="bitmapIn">Source bitmap.</param>
    /// <param name="options">Antialias options. Defines coarseness of operation etc.</param>
    /// <returns>Returns new bitmap object with antialiased source image.</returns>
    public static unsafe Bitmap AntiAliasBitmap(Bitmap bitmapIn,
                                                BitmapAntialiasOptions options)
    {
        if (bitmapIn == null)
        {
            return null;
        }

        Bitmap bitmapInARGB = bitmapIn;
        if (bitmapIn.PixelFormat != PixelFormat.Format32bppArgb)
        {
            bitmapInARGB = (Bitmap)ConvertImageToFormat32bppArgb(bitmapIn);
        }

        int actualPixelWeight = options.ActualPixelWeight;

        int resolutionDivider = options.ResolutionDivider;

        int radius = options.BlurRadius;

        #region Init variables:

        int alpha = 0;
        int red = 0;
        int green = 0;
        int blue = 0;

        int totalAlpha = 0;
        int weight = 0;

        if (resolutionDivider <= 0)
        {
            return null;
        }

        int width = bitmapInARGB.Width;
        int height = bitmapInARGB.Height;

        if (width == 0 || height == 0)
        {
            return null;
        }

        if (actualPixelWeight <= 0)
        {
            return null;
        }

        int x;
        int y;
        int dy;
        int dx;

        // A divider of 1 keeps the size. A divider of 2 halves it, for example 101 x 50 becomes 50
        // x 25.
        int newHeight = height / resolutionDivider;
        int newWidth = width / resolutionDivider;

        BitmapData bitmapInData = bitmapInARGB.LockBits(new Rectangle(0, 0, width, height),
                                                     ImageLockMode.ReadOnly,
                                                     PixelFormat.Format32bppArgb);

        var bitmapOut = new Bitmap(newWidth, newHeight, PixelFormat.Format32bppArgb);
        BitmapData bitmapOutData = bitmapOut.LockBits(new Rectangle(0, 0, newWidth, newHeight),
                                                   ImageLockMode.ReadWrite,
                                                   PixelFormat.Format32bppArgb);

        int rowOut;

        rowOut = 0;

        int offsetOut;

        int offset;
        int offsetIn;

        try
        {
            byte* ptrIn = (byte*)(void*)bitmapInData.Scan0;
            byte* ptrOut = (byte*)(void*)bitmapOutData.Scan0;

            int inStride = bitmapInData.Stride;

            // The output offset assumes a stride of exactly newWidth * 4, which holds for 32bpp
            // because every row is already 4-byte aligned.
            int rowSizeOut = newWidth * 4;
            int maxOut = rowSizeOut * newHeight;
            int maxIn = width * height * 4;

            for (y = 0; y < height; y++)
            {
                offsetOut = 0;
                for (x = 0; x < width; x++)
                {
                    alpha = 0;
                    red = 0;
                    green = 0;
                    blue = 0;
                    totalAlpha = 0;
                    weight = 0;

                    // Only pixels on multiples of resolutionDivider produce output. Each one is a
                    // weighted mean over a (2 * radius + 1) square window, with the centre pixel
                    // counted actualPixelWeight times and every other pixel once.
                    if (x % resolutionDivider != 0 || y % resolutionDivider != 0)
                    {
                        continue;
                    }

                    for (dy = y - radius; dy <= y + radius; dy++)
                    {
                        for (dx = x - radius; dx <= x + radius; dx++)
                        {
                            // Window pixels outside the image are skipped, so at the edges the
                            // mean is taken over fewer samples.
                            if (dx < 0 || dx > width - 1 || dy < 0 || dy > height - 1)
                            {
                                continue;
                            }

                            weight = 1;
                            if (dx == x && dy == y)
                            {
                                weight = actualPixelWeight;
                            }

                            // The four bytes are averaged position by position. The local names do
                            // not match the in-memory byte order of 32bppArgb, but each byte goes
                            // back to the same position, so colours are kept.
                            alpha += weight * ptrIn[dy * inStride + (dx * 4)];
                            red += weight * ptrIn[dy * inStride + (dx * 4) + 1];
                            green += weight * ptrIn[dy * inStride + (dx * 4) + 2];
                            blue += weight * ptrIn[dy * inStride + (dx * 4) + 3];
                            totalAlpha += weight;
                        }
                    }

                    if (totalAlpha == 0)
                    {
                        offset = rowOut * rowSizeOut + offsetOut * 4;
                        offsetIn = y * inStride + x * 4;
                        if (offset < maxOut - 4 && offsetIn < maxIn)
                        {
                            *(int*)(ptrOut + offset) = *(int*)(ptrIn + offsetIn);
                        }
                    }
                    else
                    {
                        offset = rowOut * rowSizeOut + offsetOut * 4;
                        try
                        {
                            // Width / resolutionDivider rounds down while sampled columns round
                            // up. For example, width 5 with divider 2 samples x = 0, 2, 4 but has
                            // only 2 output columns. This check keeps such extra samples from
                            // writing past the row.
                            if (offset < maxOut - 3 && rowOut < newHeight && offsetOut < newWidth)
                            {
                                ptrOut[offset + 0] = (byte)(alpha / totalAlpha);
                                ptrOut[offset + 1] = (byte)(red / totalAlpha);
                                ptrOut[offset + 2] = (byte)(green / totalAlpha);
                                ptrOut[offset + 3] = (byte)(blue / totalAlpha);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (x % resolutionDivider == 0)
                    {
                        offsetOut++;
                    }
                }

                if (y % resolutionDivider == 0)
                {
                    rowOut++;
                }
            }
        }
        catch (Exception ex)
        {
            string str = ex.Message;
            return null;
        }

        bitmapInARGB.UnlockBits(bitmapInData);
        bitmapOut.UnlockBits(bitmapOutData);

        return bitmapOut;
        #endregion
    }

    /// <summary>
    /// Function reads all pixel colors that belongs to specified bitmap.
    /// </summary>
    /// <param name="bitmapIn">Bitmap object.</param>
    /// <returns>2D array (columns, rows) of color objects.</returns>
    public static unsafe Color[,] GetPixelColors(Bitmap bitmapIn)
    {
        if (bitmapIn == null)
        {
            return null;
        }

        Bitmap bitmapInARGB = bitmapIn;
        if (bitmapIn.PixelFormat != PixelFormat.Format32bppArgb)
        {
            bitmapInARGB = (Bitmap)ConvertImageToFormat32bppArgb(bitmapIn);
        }

        int width = bitmapInARGB.Width;
        int height = bitmapInARGB.Height;

        // The result is indexed [x, y], which is column first.
        var results = new Color[width, height];

        BitmapData bitmapData = bitmapInARGB.LockBits(new Rectangle(0, 0, width, height),
                                                   ImageLockMode.ReadOnly,
                                                   PixelFormat.Format32bppArgb);

        byte* scan0 = (byte*)(void*)bitmapData.Scan0;
        int stride = bitmapData.Stride;

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // 32bppArgb is stored in memory as B, G, R, A per pixel. Rows are stride bytes
                // apart, and stride can exceed width * 4.
                byte blue = scan0[y * stride + x * 4 + 0];
                byte green = scan0[y * stride + x * 4 + 1];
                byte red = scan0[y * stride + x * 4 + 2];
                byte alpha = scan0[y * stride + x * 4 + 3];

                results[x, y] = Color.FromArgb(alpha, red, green, blue);
            }
        }

        bitmapInARGB.UnlockBits(bitmapData);

        return results;
    }

    /// <summary>
    /// Creates new alpha map from source image. Alpha bytes of a bitmap are used to create new grayscale bitmap where each pixel is made as grayscale pixel.
    /// </summary>
    /// <param name="bitmapIn">Source bitmap.</param>
    /// <returns>Returns new grayscale bitmap.</returns>
    public static unsafe Bitmap CreateGrayscaleAlphaMap(Bitmap bitmapIn)
    {
        Bitmap bitmapInARGB = bitmapIn;
        if (bitmapIn.PixelFormat != PixelFormat.Format32bppArgb)
        {
            bitmapInARGB = (Bitmap)ConvertImageToFormat32bppArgb(bitmapIn);
        }

        int width = bitmapInARGB.Width;
        int height = bitmapInARGB.Height;

        BitmapData bitmapInData = bitmapInARGB.LockBits(new Rectangle(0, 0, width, height),
                                                     ImageLockMode.ReadOnly,
                                                     PixelFormat.Format32bppArgb);

        var bitmapOut = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        BitmapData bitmapOutData = bitmapOut.LockBits(new Rectangle(0, 0, width, height),
                                                   ImageLockMode.ReadWrite,
                                                   PixelFormat.Format32bppArgb);

        byte* ptrIn = (byte*)(void*)bitmapInData.Scan0;
        byte* ptrOut = (byte*)(void*)bitmapOutData.Scan0;

        int inStride = bitmapInData.Stride;

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Input and output have the same size and 32bpp format, so the input offset
                // addresses the output pixel too.
                int offsetIn = y * inStride + x * 4;

                // Alpha is copied into all three colour bytes, and the output is always opaque.
                byte alpha = ptrIn[offsetIn + 3];

                ptrOut[offsetIn + 0] = alpha;
                ptrOut[offsetIn + 1] = alpha;
                ptrOut[offsetIn + 2] = alpha;
                ptrOut[offsetIn + 3] = 0xff;
            }
        }

        bitmapInARGB.UnlockBits(bitmapInData);
        bitmapOut.UnlockBits(bitmapOutData);

        return bitmapOut;
    }

    /// <summary>
    /// Function generates new Bitmap object from source bitmap with overrided alpha channel with specified value.
    /// </summary>
    /// <param name="bitmapIn">Source bitmap.</param>
    /// <param name="alpha">Alpha value, which should be accepted every pixel.</param>
    /// <returns>Returns new Bitmap objects with overridden alpha bytes.</returns>
    public static unsafe Bitmap AdjustBitmapAlpha(Bitmap bitmapIn, byte alpha)
    {
        Bitmap bitmapInARGB = bitmapIn;
        if (bitmapIn.PixelFormat != PixelFormat.Format32bppArgb)
        {
            bitmapInARGB = (Bitmap)ConvertImageToFormat32bppArgb(bitmapIn);
        }

        int width = bitmapInARGB.Width;
        int height = bitmapInARGB.Height;

        BitmapData bitmapInData = bitmapInARGB.LockBits(new Rectangle(0, 0, width, height),
                                                     ImageLockMode.ReadOnly,
                                                     PixelFormat.Format32bppArgb);

        var bitmapOut = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        BitmapData bitmapOutData = bitmapOut.LockBits(new Rectangle(0, 0, width, height),
                                                   ImageLockMode.ReadWrite,
                                                   PixelFormat.Format32bppArgb);

        byte* ptrIn = (byte*)(void*)bitmapInData.Scan0;
        byte* ptrOut = (byte*)(void*)bitmapOutData.Scan0;

        int inStride = bitmapInData.Stride;

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                byte blue, green, red;

                int offsetIn = y * inStride + x * 4;

                blue = ptrIn[offsetIn];
                green = ptrIn[offsetIn + 1];
                red = ptrIn[offsetIn + 2];

                ptrOut[offsetIn + 0] = blue;
                ptrOut[offsetIn + 1] = green;
                ptrOut[offsetIn + 2] = red;
                // Colour bytes are copied unchanged, and every pixel gets the same alpha.
                ptrOut[offsetIn + 3] = alpha;
            }
        }

        bitmapInARGB.UnlockBits(bitmapInData);
        bitmapOut.UnlockBits(bitmapOutData);

        return bitmapOut;
    }

    /// <summary>Function generates new bitmap out of sub-area of an original bitmap.</summary>
    /// <param name="bitmapIn">Bitmap object from which pick subarea as new bitmap object.</param>
    /// <param name="firstColumnIndex">Column index where pixel are picked (bitmap width area).</param>
    /// <param name="segmentWidth">Width of segment to pick.</param>
    /// <param name="firstRowIndex">Row index where pixel are picked (bitmap height area).</param>
    /// <param name="segmentHeight">Height of segment to pick.</param>
    /// <returns>Returns new bitmap object which contains selected rectange area content from source bitmap.</returns>
    public static unsafe Bitmap BitmapSegmentFromBitmap(Bitmap bitmapIn,
                                                        int firstColumnIndex,
                                                        int segmentWidth,
                                                        int firstRowIndex,
                                                        int segmentHeight)
    {
        if (bitmapIn == null)
        {
            return null;
        }

        Bitmap bitmapInARGB = bitmapIn;
        // Only 32bpp ARGB input is accepted, because pixels are copied as 4-byte ints.
        if (bitmapIn.PixelFormat != PixelFormat.Format32bppArgb)
        {
            // return null if source bitmap is not 32bit ARGB:
            return null;
        }

        int width = bitmapInARGB.Width;
        int height = bitmapInARGB.Height;

        if (width < 1 || height < 1)
        {
            return null;
        }

        // The segment is clipped to the right and bottom edges of the source.
        if (firstColumnIndex + segmentWidth > width)
        {
            segmentWidth = width - firstColumnIndex;
        }

        if (firstRowIndex + segmentHeight > height)
        {
            segmentHeight = height - firstRowIndex;
        }

        var bitmapOut = new Bitmap(segmentWidth, segmentHeight, bitmapIn.PixelFormat);

        BitmapData bitmapInData = bitmapInARGB.LockBits(new Rectangle(0, 0, width, height),
                                                     ImageLockMode.ReadOnly,
                                                     bitmapIn.PixelFormat);

        BitmapData bitmapOutData = bitmapOut.LockBits(new Rectangle(0, 0, segmentWidth, segmentHeight),
                                                   ImageLockMode.ReadWrite,
                                                   bitmapOut.PixelFormat);

        byte* ptrIn = (byte*)(void*)bitmapInData.Scan0;
        byte* ptrOut = (byte*)(void*)bitmapOutData.Scan0;

        int inStride = bitmapInData.Stride;
        // For 32bpp this is 4, because each row's stride is exactly width * 4.
        int pixelSize = inStride / width;

        int y, x;

        int rowWidthByteOut = segmentWidth * pixelSize;

        for (y = firstRowIndex; y < firstRowIndex + segmentHeight; y++)
        {
            for (x = firstColumnIndex; x < firstColumnIndex + segmentWidth; x++)
            {
                int newX, newY;

                newY = y - firstRowIndex;
                newX = x - firstColumnIndex;

                *(int*)(ptrOut + newY * rowWidthByteOut + newX * 4) = *(int*)(ptrIn + y * inStride + x * 4);
            }
        }

        bitmapInARGB.UnlockBits(bitmapInData);
        bitmapOut.UnlockBits(bitmapOutData);

        return bitmapOut;
    }

    /// <summary>Function can round any value to nearest value in steps of given interval. For example, if value = 0.3434 and interval = 0.05, function returns 0.35</summary>
    /// <param name="value">Value to be rounded.</param>
    /// <param name="interval">Interval steps. If value = 10.6, interval = 1, then result is 11d, for example.</param>
    public static double RoundToNearestInterval(double value, double interval)
    {
        // % keeps the sign of value, so negative values snap toward zero and then move one step
        // down. For example,
        // 0.3434 with interval 0.05 gives d1 = 0.30 and d2 = 0.35, and the result is 0.35. Exact
        // ties round up to d2.
        double d1 = value - (value % interval);
        if (d1 > value)
        {
            d1 -= interval;
        }

        double d2 = d1 + interval;

        if ((value - d1) < (d2 - value))
        {
            return d1;
        }
        else
        {
            return d2;
        }
    }

    internal static double RoundToNearestPower(double value, double power)
    {
        // The nearest lower and upper powers are compared by linear distance. For example, value
        // 30 with power 10 gives 10 and 100, and returns 10 because 20 < 70. Value must be
        // positive for the logarithm.
        double logFloor = Math.Log(value, power);

        double val1 = Math.Pow(power, (int)Math.Floor(logFloor));
        double val2 = Math.Pow(power, (int)Math.Ceiling(logFloor));

        if ((value - val1) < (val2 - value))
            return val1;
        else
            return val2;
    }

    /// <summary>
    /// Function return collection of controls from given root control.
    /// </summary>
    /// <param name="control">Root control.</param>
    /// <param name="getSubControls">Indicates, if sub level controls should be added to the list also.</param>
    /// <returns>Returns list of controls.</returns>
    public static List<Control> GetAllControls(Control control, bool getSubControls)
    {
        var collection = new List<Control>();

        // The tree is visited depth first, so each control is followed by its own subtree.
        foreach (Control c in control.Controls)
        {
            collection.Add(c);

            if (getSubControls)
            {
                List<Control> subCollection = GetAllControls(c, getSubControls);
                collection.AddRange(subCollection);
            }
        }

        return collection;
    }

    /// <summary>
    /// Function converts ticks to seconds. Conversion method is implemented to max precision.
    /// </summary>
    /// <param name="ticks">Ticks value.</param>
    /// <returns>Returns seconds in double precision.</returns>
    public static double ConvertTicksToSeconds(long ticks)
    {
        // Dividing in decimal keeps the exact quotient before the single conversion to double. For
        // example, 15,000,000 ticks gives 1.5.
        return Convert.ToDouble(((decimal)ticks / (decimal)TimeSpan.TicksPerSecond).ToString());
    }

    /// <summary>For example, if color1 = RGB(100, 100, 100), color2 = RGB(200, 200, 200) and position percents = 100d,
    /// then result color RGB(200, 200, 200) is obtained.</summary>
    /// <param name="colorFrom">Color gradient starts from this color.</param>
    /// <param name="colorTo">Color gradient ends to this color.</param>
    /// <param name="positionPercents">Position in percentage (0 - 100) of gradient where acquired color should be obtained.</param>
    /// <returns>Returns new color within the gradient.</returns>
    public static Color CalcGradient(Color colorFrom, Color colorTo, double positionPercents)
    {
        if (positionPercents <= 0d)
        {
            return colorFrom;
        }

        if (positionPercents >= 100d)
        {
            return colorTo;
        }

        // Channels are interpolated linearly as a percentage. For example, 100 to 200 at 25 gives
        // 125.
        return Color.FromArgb(
            (byte)(colorFrom.A + (int)(positionPercents * (colorTo.A - colorFrom.A) / 100d)),
            (byte)(colorFrom.R + (int)(positionPercents * (colorTo.R - colorFrom.R) / 100d)),
            (byte)(colorFrom.G + (int)(positionPercents * (colorTo.G - colorFrom.G) / 100d)),
            (byte)(colorFrom.B + (int)(positionPercents * (colorTo.B - colorFrom.B) / 100d)));
    }

    internal static Color GetContrastGradientColor(Color color)
    {
        int r = color.R;
        int g = color.G;
        int b = color.B;

        // Colours with any channel at 255 are blended toward black and all others toward white,
        // each at half way.
        if (r != 255 && g != 255 && b != 255)
        {
            return CalcGradient(color, Color.White, 50d);
        }

        return CalcGradient(color, Color.Black, 50d);
    }

    /// <summary>Returns only source code file name from the Stack Trace. See Exception class StackTrace property.</summary>
    /// <param name="stackTrace">Exception stack trace</param>
    /// <returns>Returns only file name of a source code file.</returns>
    public static string GetSourceCodeFilenameFromStackTrace(string stackTrace)
    {
        try
        {
            // The name is taken between the last backslash and the last colon. Any string that
            // does not fit gives "".
            return stackTrace.Substring(stackTrace.LastIndexOf('\\') + 1, stackTrace.LastIndexOf(':') - stackTrace.LastIndexOf('\\') - 1);
        }
        catch
        {
            return "";
        }
    }

    internal static int CalcGradientArgb(int colorFrom, int colorTo, double percents)
    {
        if (percents <= 0d)
        {
            return colorFrom;
        }
        else if (percents >= 100d)
        {
            return colorTo;
        }

        float ratio = (float)percents / 100f;

        uint cf = (uint)colorFrom;
        uint ct = (uint)colorTo;

        // The packed ARGB int is split as A in bits 24..31, R in 16..23, G in 8..15 and B in 0..7.
        // The cast to uint keeps the shift on A from carrying the sign.
        int ca1 = (int)(((cf) & 0xff000000) >> 24);
        int cr1 = (int)(((cf) & 0x00ff0000) >> 16);
        int cg1 = (int)(((cf) & 0x0000ff00) >> 8);
        int cb1 = (int)((cf) & 0x000000ff);

        int ca2 = (int)(((ct) & 0xff000000) >> 24);
        int cr2 = (int)(((ct) & 0x00ff0000) >> 16);
        int cg2 = (int)(((ct) & 0x0000ff00) >> 8);
        int cb2 = (int)((ct) & 0x000000ff);

        uint ra = (uint)(ca1 + (int)(ratio * (ca2 - ca1)));
        uint rr = (uint)(cr1 + (int)(ratio * (cr2 - cr1)));
        uint rg = (uint)(cg1 + (int)(ratio * (cg2 - cg1)));
        uint rb = (uint)(cb1 + (int)(ratio * (cb2 - cb1)));

        return (int)(ra << 24) | (int)(rr << 16) | (int)(rg << 8) | (int)rb;
    }

    /// <summary>
    /// Calculates polygon area.
    /// </summary>
    /// <param name="points">Points that defines polygon.</param>
    /// <returns>Returns area.</returns>
    public static double CalcPolygonArea(PointDouble2D[] points)
    {
        int n = points.Length;
        double result = 0;
        int j = n - 1;

        for (int i = 0; i < n; i++)
        {
            // This is the shoelace formula with j as the previous vertex, so the closing edge is
            // included. The result is signed: positive for one winding and negative for the other.
            // A unit square gives magnitude 1.
            result += (points[j].X * points[i].Y) - (points[i].X * points[j].Y);

            j = i;  // j is the previous vertex of vertex i
        }

        return result * 0.5;
    }

    /// <summary>
    /// Calculates polygon center of gravity (center of mass).
    /// </summary>
    /// <param name="points">Points that define polygon.</param>
    /// <returns>Returns polygon center of gravity as point.</returns>
    public static PointDouble2D CalcPolygonCenterOfGravity(PointDouble2D[] points)
    {
        var result = new PointDouble2D(0d, 0d);

        double sumX = 0d;
        double sumY = 0d;
        double sumA = 0d;

        int n = points.Length;

        double temp;

        int i;

        // The edge from the last point back to the first is not summed, so a closed polygon needs
        // its first point repeated at the end. For a zero signed area, (0,0) is returned.
        for (i = 0; i < n - 1; i++)
        {
            temp = (points[i].X * points[i + 1].Y) - (points[i + 1].X * points[i].Y);

            sumA += temp;
            sumX += (points[i].X + points[i + 1].X) * temp;
            sumY += (points[i].Y + points[i + 1].Y) * temp;
        }

        double a = sumA / 2d;

        if (a != 0d)
        {
            // Signed area and signed sums cancel, so the result does not depend on winding
            // direction.
            result.X = sumX / a / 6d;
            result.Y = sumY / a / 6d;
        }

        return result;
    }

    /// <summary>Calculates intersection point of two lines. Function is not optimal. Implementation function is preferred.</summary>
    /// <param name="a1">Line a, point 1.</param>
    /// <param name="a2">Line a, point 2.</param>
    /// <param name="b1">Line b point 1.</param>
    /// <param name="b2">Line b point 2.</param>
    /// <param name="intersection">Output intersection.</param>
    /// <returns>Returns true, if intersection could be calculated (it exists).</returns>
    public static bool CalcTwoLinesIntersection(PointFloat a1, PointFloat a2, PointFloat b1, PointFloat b2, out PointFloat intersection)
    {
        intersection = new PointFloat(float.MinValue, float.MinValue);

        try
        {
            // Two vertical lines are treated as having no single crossing. One vertical line fixes
            // X and the other line's slope gives Y.
            if (a2.X - a1.X == 0 && b2.X - b1.X == 0)
            {
                return false;
            }

            float ka, kb;

            if (a2.X - a1.X == 0)
            {
                intersection.X = a2.X;
                kb = (b2.Y - b1.Y) / (b2.X - b1.X);
                intersection.Y = kb * (intersection.X - b1.X) + b1.Y;
            }
            else if (b2.X - b1.X == 0)
            {
                intersection.X = b2.X;
                ka = (a2.Y - a1.Y) / (a2.X - a1.X);
                intersection.Y = ka * (intersection.X - a1.X) + a1.Y;
            }
            else
            {
                ka = (a2.Y - a1.Y) / (a2.X - a1.X);
                kb = (b2.Y - b1.Y) / (b2.X - b1.X);

                // Setting ka(x - a1.X) + a1.Y = kb(x - b1.X) + b1.Y gives this X. Equal slopes
                // divide by zero, which in float arithmetic gives infinity or NaN and no
                // exception.
                intersection.X = (b1.Y - kb * b1.X + ka * a1.X - a1.Y) / (ka - kb);
                intersection.Y = ka * (intersection.X - a1.X) + a1.Y;
            }
        }
        catch
        {
            return false;
        }

        return true;
    }

    /// <summary>Calculates intersection point of two lines.</summary>
    /// <param name="a1">Line a, point 1.</param>
    /// <param name="a2">Line a, point 2.</param>
    /// <param name="b1">Line b point 1.</param>
    /// <param name="b2">Line b point 2.</param>
    /// <param name="intersection">Output intersection.</param>
    /// <returns>Returns true, if intersection could be calculated (it exists).</returns>
    public static bool LineIntersection(PointFloat a1, PointFloat a2, PointFloat b1, PointFloat b2, out PointFloat intersection)
    {
        intersection = default;

        // d is zero for parallel or collinear lines, and those return false. ua and ub are
        // positions along each segment, 0 at the first point and 1 at the second, so only
        // crossings within both segments succeed.
        float d = (b2.Y - b1.Y) * (a2.X - a1.X) - (b2.X - b1.X) * (a2.Y - a1.Y);
        if (d == 0)
            return false;

        float na = (b2.X - b1.X) * (a1.Y - b1.Y) - (b2.Y - b1.Y) * (a1.X - b1.X);
        float nb = (a2.X - a1.X) * (a1.Y - b1.Y) - (a2.Y - a1.Y) * (a1.X - b1.X);
        float ua = na / d;
        float ub = nb / d;
        if (0 <= ua && ua <= 1 && 0 <= ub && ub <= 1)
        {
            intersection = new PointFloat(a1.X + ua * (a2.X - a1.X), a1.Y + ua * (a2.Y - a1.Y));

            return true;
        }

        return false;
    }

    /// <summary>Calculates distance of two points.</summary>
    /// <param name="point1">Point 1.</param>
    /// <param name="point2">Point 2.</param>
    /// <returns>Returns distance of two points as float.</returns>
    public static float DistanceOfPoints(PointFloat point1, PointFloat point2)
    {
        return (float)Math.Sqrt((point2.X - point1.X) * (point2.X - point1.X) + (point2.Y - point1.Y) * (point2.Y - point1.Y));
    }

    /// <summary>Calculates relative distance of two points. Actuall distance would be result from this calculation by power to 2. Function would give optimal performance.</summary>
    /// <param name="point1">Start point.</param>
    /// <param name="point2">End point.</param>
    /// <returns>Returns relative distance of two points.</returns>
    public static float RelativeDistanceOfPoints(PointFloat point1, PointFloat point2)
    {
        float x = point2.X - point1.X;
        float y = point2.Y - point1.Y;
        return x * x + y * y;
    }

    /// <summary>
    /// Calculates distance of a point from a line.
    /// </summary>
    /// <param name="p1">Line start point.</param>
    /// <param name="p2">Line end point.</param>
    /// <param name="p0">The point.</param>
    /// <returns>Returns distance from point to line (float).</returns>
    public static float PointDistanceFromLine(PointFloat p1, PointFloat p2, PointFloat p0)
    {
        // This is the distance to the infinite line through p1 and p2, not to the segment: the
        // cross-product magnitude divided by the segment length.
        return (float)(Math.Abs((p2.X - p1.X) * (p1.Y - p0.Y) - (p1.X - p0.X) * (p2.Y - p1.Y)) /
                       Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y)));
    }

    /// <summary>
    /// Calculates distance of a point from a line. Additionaly, point on the line which is closest of given point is outputted.
    /// </summary>
    /// <param name="p1">Line start point.</param>
    /// <param name="p2">Line end point.</param>
    /// <param name="p3">The point.</param>
    /// <param name="linePoint">Output point on the line closest to the given point.</param>
    /// <param name="coeff">Additional coefficient in range 0 - 1. Closer to 0 = closer to point 1. Closer to 1 = closer to point2.</param>
    /// <returns>Returns distance from point to line (float). In case point does not belong on a same line, float.NaN is returned.</returns>
    public static float PointDistanceFromLine(PointFloat p1, PointFloat p2, PointFloat p3, out PointFloat linePoint, out float coeff)
    {
        linePoint = default;
        coeff = float.NaN;

        float dx = p2.X - p1.X, dy = p2.Y - p1.Y, len = (float)Math.Sqrt(dx * dx + dy * dy);
        // Segments shorter than 0.1 are rejected to avoid dividing by a near-zero squared length.
        if (len <= 0.1f)
            return float.NaN;

        // u is the projection of p3 onto the segment. For example, p1 (0,0), p2 (10,0) and p3
        // (4,3) give u = 0.4, a line point of (4,0) and a distance of 3. Points that project
        // outside 0..1 return NaN.
        float u = ((p3.X - p1.X) * (p2.X - p1.X) + (p3.Y - p1.Y) * (p2.Y - p1.Y)) / (len * len);

        if (u < 0 || 1 < u) return float.NaN;

        linePoint.X = p1.X + u * dx;
        linePoint.Y = p1.Y + u * dy;

        coeff = u;

        dx = p3.X - linePoint.X;
        dy = p3.Y - linePoint.Y;

        return (float)Math.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>Function determines if a point is inside a two dimensional polygon or not.</summary>
    /// <param name="point">Point coordinate to be checked.</param>
    /// <param name="polygon">Polygon defined with array of PointFloat.</param>
    /// <returns>Returns true, if point is inside polygon. Otherwise, false is returned.</returns>
    public static bool PointInsidePolygon(PointFloat point, PointFloat[] polygon)
    {
        int n = polygon.Length;
        double y = point.Y;
        double x = point.X;
        bool oddTransitions = false;

        // j trails i, so the closing edge from the last vertex back to the first is included.
        for (int i = 0, j = n - 1; i < n; j = i++)
        {
            // This is a ray cast toward +X, toggling on each edge it crosses. The first condition
            // guarantees the two Y values differ, so the division is never by zero.
            if (polygon[i].Y > y != polygon[j].Y > y &&
                x < (polygon[j].X - polygon[i].X) * (y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) + polygon[i].X)
            {
                oddTransitions = !oddTransitions;
            }
        }

        return oddTransitions;
    }

    /// <summary>Function calculates angle of a line vector formed by two points (x,y).</summary>
    /// <param name="pointFrom">Point from.</param>
    /// <param name="pointTo">Point to.</param>
    /// <returns>Angle in radians (from -pi to 2*pi).</returns>
    public static float CalcAngleOfLineVectorFloat(PointFloat pointFrom, PointFloat pointTo)
    {
        float result;
        float dx = pointTo.X - pointFrom.X;
        float dy = pointTo.Y - pointFrom.Y;
        if (dx == 0)
        {
            if (pointTo.Y > pointFrom.Y)
            {
                result = ChartTools.RadiansPi2;
            }
            else
            {
                result = -ChartTools.RadiansPi2;
            }
        }
        else if (dy >= 0)
        {
            if (dx > 0)
            {
                result = (float)Math.Atan(dy / dx);
            }
            else
            {
                result = (float)Math.PI + (float)Math.Atan(dy / dx);
            }
        }
        else if (dx < 0)
        {
            result = (float)Math.PI + (float)Math.Atan(dy / dx);
        }
        else
        {
            // dx > 0 and dy < 0 makes atan negative, so 2pi is added. For example, (1,-1) gives
            // 7pi/4.
            result = (float)Math.PI * 2f + (float)Math.Atan(dy / dx);
        }

        return result;
    }

    /// <summary>Function calculates angle of a line vector formed by two points (x,y).</summary>
    /// <param name="x1">X coordinate of point one.</param>
    /// <param name="y1">Y coordinate of point one.</param>
    /// <param name="x2">X coordinate of point two.</param>
    /// <param name="y2">Y coordinate of point two.</param>
    /// <returns>Angle in radians (from -pi to 2*pi). Line vector is from point "one" to point "two".</returns>
    public static float CalcAngleOfLineVectorFloat(float x1, float y1, float x2, float y2)
    {
        float result;
        float dx = x2 - x1;
        float dy = y2 - y1;
        // This uses the same quadrant rules as the PointFloat overload, applied to separate
        // coordinates.
        if (dx == 0)
        {
            if (y2 > y1)
            {
                result = ChartTools.RadiansPi2;
            }
            else
            {
                result = -ChartTools.RadiansPi2;
            }
        }
        else if (dy >= 0)
        {
            if (dx > 0)
            {
                result = (float)Math.Atan(dy / dx);
            }
            else
            {
                result = (float)Math.PI + (float)Math.Atan(dy / dx);
            }
        }
        else if (dx < 0)
        {
            result = (float)Math.PI + (float)Math.Atan(dy / dx);
        }
        else
        {
            result = (float)Math.PI * 2f + (float)Math.Atan(dy / dx);
        }

        return result;
    }

    /// <summary>Function calculates angle of a line vector formed by two points (x,y).</summary>
    /// <param name="pointFrom">Point from.</param>
    /// <param name="pointTo">Point to.</param>
    /// <returns>Angle in radians (from -pi to 2*pi).</returns>
    public static double CalcAngleOfLineVectorDouble(PointFloat pointFrom, PointFloat pointTo)
    {
        double result;
        double dx = pointTo.X - pointFrom.X;
        double dy = pointTo.Y - pointFrom.Y;
        // This uses the same quadrant rules in double precision.
        if (dx == 0)
        {
            if (pointTo.Y > pointFrom.Y)
            {
                result = ChartTools.RadiansPi2Double;
            }
            else
            {
                result = -ChartTools.RadiansPi2Double;
            }
        }
        else if (dy >= 0)
        {
            if (dx > 0)
            {
                result = Math.Atan(dy / dx);
            }
            else
            {
                result = Math.PI + Math.Atan(dy / dx);
            }
        }
        else if (dx < 0)
        {
            result = Math.PI + Math.Atan(dy / dx);
        }
        else
        {
            result = Math.PI * 2 + Math.Atan(dy / dx);
        }

        return result;
    }

    internal static bool PointWithinSegmentBounds(PointFloat a, PointFloat b, PointFloat c, PointFloat d, PointFloat p)
    {
        // The one-unit tolerance lets float rounding at endpoints and on horizontal or vertical
        // segments still count as inside.
        double e = 1.0;

        bool in1 = Math.Min(a.X, b.X) - e <= p.X && p.X <= Math.Max(a.X, b.X) + e;
        if (in1 == false)
        {
            return false;
        }

        bool in2 = Math.Min(a.Y, b.Y) - e <= p.Y && p.Y <= Math.Max(a.Y, b.Y) + e;
        if (in2 == false)
        {
            return false;
        }

        bool in3 = Math.Min(c.X, d.X) - e <= p.X && p.X <= Math.Max(c.X, d.X) + e;
        if (in3 == false)
        {
            return false;
        }

        bool in4 = Math.Min(c.Y, d.Y) - e <= p.Y && p.Y <= Math.Max(c.Y, d.Y) + e;

        return in4 != false;
    }

    /// <summary>Function calculates intersection between a line and a polygon.</summary>
    /// <param name="a">Line point 1.</param>
    /// <param name="b">Line point 2.</param>
    /// <param name="circlePoints">Points which define polygon.</param>
    /// <returns>Returns true, if line intersects with the polygon.</returns>
    internal static bool CheckLineIntersectionWithPolygon(PointFloat a, PointFloat b, PointFloat[] circlePoints)
    {
        PointFloat intersection;
        int pointsCount = circlePoints.Length - 1;

        if (pointsCount < 1)
        {
            return false;
        }

        // Edges run from i to i + 1 only, so a closed polygon needs its first point repeated at
        // the end.
        for (int i = 0; i < pointsCount; i++)
        {
            if (ChartTools.LineIntersection(a, b, circlePoints[i], circlePoints[i + 1], out intersection))
            {
                if (ChartTools.PointWithinSegmentBounds(a, b, circlePoints[i], circlePoints[i + 1], intersection))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Function extracts values of intensity points into a jagged array.
    /// </summary>
    /// <param name="data">Source intensity points.</param>
    /// <returns>Jagged array of values (rows, columns).</returns>
    public static double[][] ExtractValues(IntensityPoint[,] data)
    {
        if (data == null)
        {
            return null;
        }

        int rows = data.GetLength(0);
        int cols = data.GetLength(1);

        // Empty dimensions return null. The result is indexed [row][column], like the source.
        if (rows == 0 || cols == 0)
        {
            return null;
        }

        // Create new jagged array
        var results = new double[rows][];

        for (int i = 0; i < rows; i++)
        {
            results[i] = new double[cols];
        }

        for (int i = 0; i < rows; ++i)
        {
            for (int j = 0; j < cols; ++j)
            {
                results[i][j] = data[i, j].Value;
            }
        }

        return results;
    }

    /// <summary>Function converts values of a jagged array to a two dimensional array of intensity points.
    /// </summary>
    /// <param name="values">Source jagged array.</param>
    /// <returns>Returns new two dimensional array of intensity points with the same size as source array.</returns>
    public static IntensityPoint[,] IntensityValuesToIntensityGridPoints(double[][] values)
    {
        if (values == null)
        {
            return null;
        }

        int rows = values.GetLength(0);

        if (rows == 0)
            return null;

        if (values[0] == null)
        {
            return null;
        }

        // Every row is assumed to be as long as the first one.
        int cols = values[0].Length;

        // Create new two dimensional array
        var results = new IntensityPoint[rows, cols];

        for (int i = 0; i < rows; ++i)
        {
            for (int j = 0; j < cols; ++j)
            {
                results[i, j].Value = values[i][j];
            }
        }

        return results;
    }

    /// <summary>Function that interpolates a new array from source array. Resulting array is wider and taller by given factors.</summary>
    /// <param name="sourceArray">Source array.</param>
    /// <param name="factorX">Column factor.</param>
    /// <param name="factorY">Row factor.</param>
    /// <returns>New array that is wider and taller than source array by given factor.</returns>
    public static double[][] InterpolateBilinear(double[][] sourceArray, int factorX, int factorY)
    {
        if (sourceArray == null)
        {
            return null;
        }

        // Factors below 1 are raised to 1, which gives a copy at the same spacing.
        if (factorX < 1)
        {
            factorX = 1;
        }

        if (factorY < 1)
        {
            factorY = 1;
        }

        int rows = sourceArray.GetLength(0);

        if (rows == 0)
            return null;

        if (sourceArray[0] == null)
        {
            return null;
        }

        // Every inner array is assumed to be as long as the first one.
        int cols = sourceArray[0].Length;

        double cellSizeX = 1d;
        double cellSizeY = 1d;

        double cellSizeNewX = cellSizeX / factorX;
        double cellSizeNewY = cellSizeY / factorY;

        // The first result index follows the first source index and the second follows the second,
        // scaled by factorX and factorY respectively. For example, 3 source entries with factor 4
        // give 9 result entries, where every 4th lands on a source value.
        int newCols = (rows - 1) * factorX + 1;
        int newRows = (cols - 1) * factorY + 1;

        // Create new jagged array
        var results = new double[newCols][];

        for (int i = 0; i < newCols; i++)
        {
            results[i] = new double[newRows];
        }

        // Calculate interpolated array
        for (int c = 0; c < newCols; c++)
        {
            int c1 = c / factorX;
            int c2 = Math.Min(c1 + 1, rows - 1);

            // This is the fractional position between neighbouring source cells. For example,
            // factorX 4 and c = 5 give c1 = 1, c2 = 2 and dcol = 0.25.
            double dcol = (c % factorX) * cellSizeNewX;

            for (int r = 0; r < newRows; r++)
            {
                int r1 = r / factorY;
                int r2 = Math.Min(r1 + 1, cols - 1);

                double drow = (r % factorY) * cellSizeNewY;

                double value = Interpolation(dcol, drow, sourceArray[c1][r1], sourceArray[c2][r1], sourceArray[c1][r2], sourceArray[c2][r2]);

                results[c][r] = value;
            }
        }

        return results;
    }

    /// <summary>
    /// This is bilinear interpolation on a unit cell. x and y are in 0..1, fq11 is the value at
    /// (0,0), fq21 at (1,0), fq12 at (0,1) and fq22 at (1,1).
    /// </summary>
    private static double Interpolation(double x, double y, double fq11, double fq21, double fq12, double fq22)
    {
        double fr1 = (1 - x) * fq11 + x * fq21;
        double fr2 = (1 - x) * fq12 + x * fq22;

        return (1 - y) * fr1 + y * fr2;
    }

    /// <summary>
    /// Function solves point between two other points.
    /// </summary>
    /// <param name="point1">Position of point 1.</param>
    /// <param name="point2">Position of point 2.</param>
    /// <param name="distanceFromP1">Distance of result point from point 1.</param>
    /// <param name="result">Resulting position.</param>
    /// <returns>Returns false if point cannot be solved. Returns true if point can be solved and result position is updated to result parametre.</returns>
    public static bool SolvePointBetweenPoints(PointFloat point1, PointFloat point2, float distanceFromP1, out PointFloat result)
    {
        result = default;

        // The result moves distanceFromP1 along the line from point1 toward point2. The distance
        // is not clamped, so values above the segment length extrapolate past point2. For example,
        // (0,0), (10,0) and 3 give (3,0).
        float distance12 = (float)Math.Sqrt((point1.X - point2.X) * (point1.X - point2.X) + (point1.Y - point2.Y) * (point1.Y - point2.Y));
        if (distance12 == 0f)
            return false;

        float distance2 = distance12 - distanceFromP1;

        result.X = (distance2 * point1.X + distanceFromP1 * point2.X) / distance12;
        result.Y = (distance2 * point1.Y + distanceFromP1 * point2.Y) / distance12;

        return true;
    }

    /// <summary>Function solves point between two points.</summary>
    /// <param name="point1">Position of point 1.</param>
    /// <param name="point2">Position of point 2.</param>
    /// <param name="fPointPositionFromP1">Point position, where 0 equals to point 1, 1 equals to point 2 and so forth.</param>
    /// <returns>Returns PointFloat object that specifies position of point interpolated by two other points.</returns>
    public static PointFloat SolvePointBetweenPoints(PointFloat point1, PointFloat point2, float fPointPositionFromP1)
    {
        // The position is clamped to 0..1, so the result always lies on the segment.
        if (fPointPositionFromP1 < 0f)
        {
            fPointPositionFromP1 = 0f;
        }

        if (fPointPositionFromP1 > 1f)
        {
            fPointPositionFromP1 = 1f;
        }

        PointFloat pointResult;

        pointResult.X = (1.0f - fPointPositionFromP1) * point1.X + fPointPositionFromP1 * point2.X;
        pointResult.Y = (1.0f - fPointPositionFromP1) * point1.Y + fPointPositionFromP1 * point2.Y;

        return pointResult;
    }

    /// <summary>Function solves point between two points (3D).</summary>
    /// <param name="point1">Position of point 1.</param>
    /// <param name="point2">Position of point 2.</param>
    /// <param name="fPointPositionFromP1">Point position, where 0 equals to point 1, 1 equals to point 2 and so forth.</param>
    /// <returns>Returns PointFloatXYZ object that specifies position of point interpolated by two other points.</returns>
    public static PointFloatXYZ SolvePointBetweenPoints(PointFloatXYZ point1, PointFloatXYZ point2, float fPointPositionFromP1)
    {
        PointFloatXYZ pointResult = new PointFloatXYZ();

        // This uses the same 0..1 clamp as the 2D overload.
        if (fPointPositionFromP1 < 0f)
        {
            fPointPositionFromP1 = 0f;
        }

        if (fPointPositionFromP1 > 1f)
        {
            fPointPositionFromP1 = 1f;
        }

        pointResult.X = (1.0f - fPointPositionFromP1) * point1.X + fPointPositionFromP1 * point2.X;
        pointResult.Y = (1.0f - fPointPositionFromP1) * point1.Y + fPointPositionFromP1 * point2.Y;
        pointResult.Z = (1.0f - fPointPositionFromP1) * point1.Z + fPointPositionFromP1 * point2.Z;

        return pointResult;
    }

    internal static void GetCsvSeparators(SeparatorCSV separatorType,
                 out char separator,
                 out char decimalPoint)
    {
        separator = ',';
        decimalPoint = '.';

        // Semicolon fields go with a comma decimal point. Auto picks that pair only when the
        // current culture uses ',' as its decimal separator, and otherwise keeps comma fields with
        // a '.' decimal.
        if (separatorType == SeparatorCSV.Semicolon)
        {
            separator = ';';
            decimalPoint = ',';
        }
        else if (separatorType == SeparatorCSV.Comma)
        {
            separator = ',';
            decimalPoint = '.';
        }
        else if (separatorType == SeparatorCSV.Auto)
        {
            string nds = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            if (nds.Length >= 0 && nds[0] == ',')
            {
                separator = ';';
                decimalPoint = ',';
            }
        }
    }

    internal static string NumberToCsvString(double num, char separator)
    {
        string result = num.ToString();

        // Both '.' and ',' become the given character, so the caller passes the decimal point
        // character and never the field separator. Otherwise the number would split across fields.
        result = result.Replace(',', separator);
        result = result.Replace('.', separator);

        return result;
    }

    internal static string NumberToCsvString(float num, char separator)
    {
        string result = num.ToString();

        result = result.Replace(',', separator);
        result = result.Replace('.', separator);

        return result;
    }

    internal static bool ParseCsvNumber(string num, char separator, out double outNum)
    {
        // Any ',' or '.' is first unified to the separator and then turned into '.', so either
        // decimal form parses under the invariant culture.
        num = num.Replace(',', separator);
        num = num.Replace('.', separator);

        num = num.Replace(separator, '.');

        outNum = double.NaN;

        try
        {
            if (!double.TryParse(num, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out outNum))
            {
                outNum = double.NaN;
                return false;
            }
        }
        catch
        {
            return false;
        }

        return true;
    }

    internal static bool ParseCsvNumber(string num, char separator, out float outNum)
    {
        num = num.Replace(',', separator);
        num = num.Replace('.', separator);

        num = num.Replace(separator, '.');

        outNum = float.NaN;

        try
        {
            if (!float.TryParse(num, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out outNum))
            {
                outNum = float.NaN;
                return false;
            }
        }
        catch
        {
            return false;
        }

        return true;
    }

    internal static double ParseCsvNumber(string num, char separator)
    {
        num = num.Replace(',', separator);
        num = num.Replace('.', separator);

        num = num.Replace(separator, '.');

        double result = double.NaN;

        try
        {
            if (!double.TryParse(num, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out result))
            {
                result = double.NaN;
            }
        }
        catch
        {
        }

        return result;
    }

    internal static string DateToCsvString(DateTime dt)
    {
        string result = dt.ToShortDateString();

        return result;
    }

    internal static string ColorToCsvString(Color c)
    {
        // The colour is stored as its packed ARGB int in decimal form.
        int argb = ConversionRoutines.B(c).ToArgb();

        return argb.ToString();
    }

    /// <summary>Detects if current process is 64 bit process or not.</summary>
    /// <returns>Returns true if current process is 64 bit process. Otherwise returns false.</returns>
    public static bool Is64BitProcess()
    {
        bool isWow64Process = false;
        Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
        bool is64BitProcess = false;

        if (!IsWow64Process(currentProcess.Handle, ref isWow64Process))
        {
            return false;
        }

        // A WOW64 process is a 32-bit process on 64-bit Windows. Otherwise a non-zero length from
        // GetSystemWow64Directory means the OS is 64-bit, so this process is too.
        if (isWow64Process)
        {
            is64BitProcess = false;
        }
        else
        {
            //Check OS bitness
            var windowsDirectory = new StringBuilder(256);
            uint result = GetSystemWow64Directory(windowsDirectory, (uint)windowsDirectory.Length);

            if (result == 0)
            {
                is64BitProcess = false;
            }
            else
            {
                is64BitProcess = true;
            }
        }

        return is64BitProcess;
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    internal static extern bool IsWow64Process(IntPtr hProcess, ref bool Wow64Process);

    [DllImport("kernel32.dll")]
    internal static extern uint GetSystemWow64Directory([In][Out][MarshalAs(UnmanagedType.LPStr)] StringBuilder directory,
        [MarshalAs(UnmanagedType.U4)] uint size);

    /// <summary>Function calculates distance between two points defined by two latitude-longitude pairs.</summary>
    /// <param name="coord1">Coordinate set 1 (Longitude, Latitude).</param>
    /// <param name="coord2">Coordinate set 2 (Longitude, Latitude).</param>
    /// <returns>Returns calculated distance in kilometers.</returns>
    public static double CalculateMapDistance(PointF coord1, PointF coord2)
    {
        return CalculateMapDistance(coord1.X, coord1.Y, coord2.X, coord2.Y);
    }

    /// <summary>
    /// Function calculates distance between two points defined by two latitude-longitude pairs.
    /// </summary>
    /// <param name="coordinate1">Coordinate1 as map coordinate</param>
    /// <param name="coordinate2">Coordinate2 as map coordinate</param>
    /// <returns>Returns calculated distance in kilometers.</returns>
    public static double CalculateMapDistance(MapCoordinate coordinate1, MapCoordinate coordinate2)
    {
        return CalculateMapDistance(coordinate1.Longitude, coordinate1.Latitude, coordinate2.Longitude, coordinate2.Latitude);
    }

    /// <summary>
    /// Function calculates distance between two points defined by two latitude-longitude pairs.
    /// </summary>
    /// <param name="longitude1">Longitude of a first point.</param>
    /// <param name="latitude1">Latitude of a first point.</param>
    /// <param name="longitude2">Longitude of a second point.</param>
    /// <param name="latitude2">Latitude of a second point.</param>
    /// <returns>Returns calculated distance in kilometers.</returns>
    public static double CalculateMapDistance(double longitude1, double latitude1, double longitude2, double latitude2)
    {
        longitude1 = Math.PI * longitude1 / 180;
        longitude2 = Math.PI * longitude2 / 180;
        latitude1 = Math.PI * latitude1 / 180;
        latitude2 = Math.PI * latitude2 / 180;

        double dLat = latitude2 - latitude1;
        double dLon = longitude2 - longitude1;

        double sindLat = Math.Sin(dLat / 2);
        double sindLon = Math.Sin(dLon / 2);
        double va1 = sindLat * sindLat + Math.Cos(latitude1) * Math.Cos(latitude2) * sindLon * sindLon;

        // This is the haversine distance on a sphere of radius 6371 km. Min clamps rounding above
        // 1 so Asin stays defined, for example for near-antipodal points.
        double distance = 2 * Math.Asin(Math.Min(1, Math.Sqrt(va1))) * 6371; //kilometers

        return distance;
    }

    /// <summary>Converts given spherical coordinates (latitude/longitude) into 3D cartesian coordinates of a common sphere.</summary>
    /// <param name="mapCoordinate">Spherical coordinate.</param>
    /// <param name="sphereRadius">Radius of a sphere.</param>
    /// <returns>Returns 3D cartesian coordinates of a sphere.</returns>
    public static PointDouble3D ConvertMapCoordTo3DPointOnSphere(MapCoordinate mapCoordinate, double sphereRadius)
    {
        var point = new PointDouble3D();

        var latitude = mapCoordinate.Latitude * Math.PI / 180;
        var longitude = mapCoordinate.Longitude * Math.PI / 180;

        var phi = latitude;

        // Y is the polar axis. Latitude 0 and longitude 0 map to (0, 0, -r), and longitude 90 maps
        // to (r, 0, 0).
        point.Y = sphereRadius * Math.Sin(phi);

        var r2D = Math.Cos(phi) * sphereRadius;

        var theta = longitude;

        point.X = r2D * Math.Sin(theta);
        point.Z = -r2D * Math.Cos(theta);

        return point;
    }

    /// <summary>Calculates phi and theta angles of a sphere that define the position of a coordinate on the sphere.</summary>
    /// <param name="coordinate">Map coordinate (latitude, longitude in arc degrees).</param>
    /// <param name="sphereRadius">Radius of a sphere.</param>
    /// <param name="phi">Phi output in radians.</param>
    /// <param name="theta">Theta output in radians.</param>
    public static void CalculateMapCoordSphericalAngles(MapCoordinate coordinate, double sphereRadius, out double phi, out double theta)
    {
        PointDouble3D pnt = ConvertMapCoordTo3DPointOnSphere(coordinate, sphereRadius);

        // Both outputs are converted to degrees before they are returned.
        phi = (Math.Asin(pnt.Z / sphereRadius) * 180.0 / Math.PI);
        theta = -(Math.Acos(pnt.X / Math.Sqrt(pnt.X * pnt.X + pnt.Y * pnt.Y))) * 180.0 / Math.PI;
    }

    /// <summary>Calculate line geometry coordinates which intersects corner points given as parametre with sphere. Return value can be null, if coordinates of corner points do not have a single solution with sphere.</summary>
    /// <param name="beginPoint">Edge point.</param>
    /// <param name="endPoint">Edge point.</param>
    /// <param name="angleStep">Latitude or longitude step size.</param>
    /// <param name="fullRange">Flag that indicates if latitude should be solved or not.</param>
    /// <returns>Returns line geometry points which intersects the points given as parameters with the sphere.</returns>
    private static MapCoordinate[] CalculateMeridianCoords(MapCoordinate beginPoint, MapCoordinate endPoint, double angleStep, bool fullRange)
    {
        double a = Math.Min(beginPoint.Latitude, endPoint.Latitude);
        double b = Math.Max(beginPoint.Latitude, endPoint.Latitude);
        double c = beginPoint.Longitude;
        if (fullRange)
        {
            a = -180d;
            b = 180d;
        }

        var series = new List<MapCoordinate>();

        double angle = a;
        // The loop runs one step past b and clamps the last latitude to b, so the end is included.
        // For example, a = 10, b = 15 and step 2 gives 10, 12, 14, 15.
        while (angle < b + angleStep)
        {
            double lat = angle;
            if (lat > b)
            {
                lat = b;
            }

            angle += angleStep;
            series.Add(new MapCoordinate(lat, c));
        }

        return series.ToArray();
    }

    /// <summary>Calculates the shortest route which goes through a two geodetic coordinates.</summary>
    /// <param name="beginPoint">Begin geodetic coordinate in map (on a plane which represent a sphere).</param>
    /// <param name="endPoint">End geodetic coordinate in map (on a plane which represent a sphere).</param>
    /// <param name="angleStep">Angle step in arc degrees.</param>
    /// <returns>Returns array which describes the shortest route from beginPoint to endPoint goint through a sphere returned in a map coordinates on a plane.</returns>
    public static MapCoordinate[] CalculateSphereFullGreatCircleCoords(MapCoordinate beginPoint, MapCoordinate endPoint, double angleStep)
    {
        // Equal longitudes produce the whole meridian, with latitude stepped from -180 to 180.
        if (beginPoint.Longitude == endPoint.Longitude)
        {
            return CalculateMeridianCoords(beginPoint, endPoint, angleStep, true);
        }

        // Otherwise find geodesic path:
        double c;
        double a;
        double b;

        if (!CalculateGreatCircleParameters(beginPoint, endPoint, out c, out a, out b))
        {
            return null;
        }

        const double startLongitude = -180;
        const double endLongitude = startLongitude + 360.0;

        return CalculateGreatCircleCoords(startLongitude, endLongitude, angleStep, c, a);
    }

    private static bool CalculateGreatCircleParameters(MapCoordinate beginPoint, MapCoordinate endPoint, out double nodeLongitude, out double slope, out double course)
    {
        double b1 = beginPoint.Latitude;
        double a1 = beginPoint.Longitude;
        double b2 = endPoint.Latitude;
        double a2 = endPoint.Longitude;

        nodeLongitude = 0;
        slope = 0;
        course = 0;

        // Identical points define no course, so false is returned and the outputs stay zero.
        if (b1 == b2 && a1 == a2)
        {
            return false;
        }

        double latD = a2 - a1;

        // The longitude difference is folded into the range -180..180 so that the shorter way
        // round is used. For example, 170 to -170 gives -340, the sign becomes +1, and the
        // difference becomes +20.
        double latDSign = 0 - latD / Math.Abs(latD);
        if (Math.Abs(latD) > 180)
        {
            latD = (360 - Math.Abs(latD)) * latDSign;
        }

        double lat1 = b1 * Math.PI / 180;
        double lon1 = a1 * Math.PI / 180;
        double lat2 = b2 * Math.PI / 180;
        double latD1 = latD * Math.PI / 180;

        double la1 = Math.Sin(lat1) * Math.Sin(lat2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Cos(latD1);
        la1 = Math.Acos(la1);

        double D1 = la1 * 180 / Math.PI;

        // Antipodal points have no single great circle between them, so false is returned.
        if (D1 == 180)
        {
            return false;
        }

        // This is the initial course from the spherical law of cosines. Acos gives only 0..180
        // degrees, so westward routes (negative difference) are mirrored to 360 - course.
        double tc1 = (Math.Sin(lat2) - Math.Cos(la1) * Math.Sin(lat1)) / (Math.Sin(la1) * Math.Cos(lat1));
        tc1 = Math.Acos(tc1);

        course = tc1 * 180 / Math.PI;
        if (latD < 0)
        {
            course = 360 - course;
        }

        tc1 = course * Math.PI / 180;

        // ao1 is the longitude offset from the node to the start point along this course. When the
        // tangent is negative the atan result is moved by pi into the matching half-turn.
        double ao1 = Math.Atan(Math.Sin(lat1) * Math.Tan(tc1));
        if (Math.Tan(tc1) < 0)
        {
            ao1 += Math.PI;
        }

        double lon1360 = lon1;
        if (lon1 < 0)
        {
            lon1360 += Math.PI * 2;
        }

        // The node longitude is kept in radians within 0..2pi. Both the start longitude and the
        // result are wrapped into that range.
        ao1 = lon1360 - ao1;

        if (ao1 < 0)
        {
            ao1 += Math.PI * 2;
        }

        if (ao1 > Math.PI * 2)
        {
            ao1 = ao1 - Math.PI * 2;
        }

        // bo1 is the inclination of the great circle. A value of exactly 90 degrees is a route
        // through the poles, where the tangent used as slope has no finite value, so that case is
        // rejected.
        double bo1 = Math.Acos(Math.Sin(tc1) * Math.Cos(lat1));

        if (bo1 == RadiansPi2Double) // 90d
        {
            return false;
        }

        bo1 = Math.Abs(Math.Tan(bo1));

        nodeLongitude = ao1;
        slope = bo1;

        return true;
    }

    private static MapCoordinate[] CalculateGreatCircleCoords(double startLongitude, double endLongitude, double angleStep, double nodeLongitude, double slope)
    {
        var series = new List<MapCoordinate>();

        double currentAngle = startLongitude;
        // The loop runs one step past the end and clamps the last sample to endLongitude, so the
        // end point is always included. For example, -180..180 with a step of 10 gives 37 points,
        // the last one at exactly 180.
        while (currentAngle < endLongitude + angleStep)
        {
            double lon1 = currentAngle;
            if (currentAngle > endLongitude)
            {
                lon1 = endLongitude;
            }

            // Longitudes are mapped into 0..360 to match the 0..2pi node longitude. The returned
            // coordinates keep that range, so -10 comes back as 350.
            if (lon1 < 0)
            {
                lon1 += 360;
            }

            double lon2 = lon1 * Math.PI / 180;

            double l3 = lon2 - nodeLongitude;

            if (l3 < 0)
            {
                l3 += Math.PI * 2;
            }

            // The latitude on the great circle at a longitude is atan(tan(inclination) *
            // sin(longitude - node)). This gives 0 at the node and the largest magnitude 90
            // degrees away from it.
            double l4 = Math.Atan(Math.Sin(l3) * slope);

            double lat3 = l4 * 180 / Math.PI;

            currentAngle += angleStep;

            series.Add(new MapCoordinate(lat3, lon1));
        }

        return series.ToArray();
    }

    /// <summary>Calculates the shortest route which goes through a two spherical coordinates.</summary>
    /// <param name="beginPoint">Begin geodetic coordinate in map (on a plane which represent  a sphere).</param>
    /// <param name="endPoint">End geodetic coordinate in map (on a plane which represent a sphere).</param>
    /// <param name="sphereRadius">Radius of a sphere.</param>
    /// <param name="angleStep">Angle step (arc degrees).</param>
    /// <returns>Returns array which describes the shortest route from beginPoint to endPoint goint through a sphere returned as cartesian coordinates.</returns>
    public static MapCoordinate[] CalculateSphericalRoute(MapCoordinate beginPoint
                                                                ,
                                                       MapCoordinate endPoint,
                                                       double sphereRadius,
                                                       double angleStep)
    {
        // Equal longitudes follow a meridian between the two latitudes only. The general formula
        // needs a longitude difference to work from.
        if (beginPoint.Longitude == endPoint.Longitude)
        {
            return CalculateMeridianCoords(beginPoint, endPoint, angleStep, false);
        }

        // Otherwise find geodesic path:
        double lonCoeff;
        double lonX;
        double latCoeff;

        if (!CalculateGreatCircleParameters(beginPoint, endPoint, out lonCoeff, out lonX, out latCoeff))
        {
            return null;
        }

        double minLon = Math.Min(beginPoint.Longitude, endPoint.Longitude);
        double max = Math.Max(beginPoint.Longitude, endPoint.Longitude);

        // A span wider than 180 degrees is taken the other way round the antimeridian. For
        // example, 170 and -170 become 170..190, which is 21 points with a step of 1.
        if (max - minLon > 180)
        {
            minLon = Math.Max(beginPoint.Longitude, endPoint.Longitude);
            max = Math.Min(beginPoint.Longitude, endPoint.Longitude) + 360;
        }

        return CalculateGreatCircleCoords(minLon, max, angleStep, lonCoeff, lonX);
    }

    /// <summary>Converts coordinates given as degree, minute and second to degrees. If postfix is any of those (see enum), positive number (degrees) is returned. Otherwise negative value is returned.</summary>
    /// <param name="degrees">Degrees.</param>
    /// <param name="arcMinutes">Arc minutes.</param>
    /// <param name="arcSeconds">Arc seconds.</param>
    /// <param name="postfix">Postfix value that indicates nothern, southern, western or eastern direction.</param>
    /// <returns>Value in degrees.</returns>
    public static double ConvertMapCoordDMSToDegrees(uint degrees, uint arcMinutes, double arcSeconds, CoordPostfix postfix)
    {
        if (arcSeconds < 0d)
        {
            arcSeconds = -arcSeconds;
        }

        // For example, 10 degrees, 30 minutes and 0 seconds gives 10.5. W and S are returned
        // negative.
        double sum = arcMinutes * 60d + arcSeconds;
        double addToDegrees = sum / 3600d;
        double result = degrees + addToDegrees;

        if (postfix == CoordPostfix.W || postfix == CoordPostfix.S)
        {
            return -result;
        }
        else
        {
            return result;
        }
    }

    /// <summary>Converts coordinates given as degree, minute and second to degrees. It is assumed that given postfix, which defines latitude/longitude and north, south, east, west directions has already been used.</summary>
    /// <param name="degrees">Degrees.</param>
    /// <param name="arcMinutes">Arc minutes.</param>
    /// <param name="arcSeconds">Arc seconds.</param>
    /// <returns>Returned value in degrees.</returns>
    public static double ConvertMapCoordDMSToDegrees(int degrees, uint arcMinutes, double arcSeconds)
    {
        if (arcSeconds < 0d)
        {
            arcSeconds = -arcSeconds;
        }

        // Minutes and seconds are always added, so a negative degrees value must already include
        // them. For example, -10 with 30 minutes gives -9.5.
        double sum = arcMinutes * 60d + arcSeconds;
        double addToDegrees = sum / 3600d;
        double result = degrees + addToDegrees;

        return result;
    }

    /// <summary>Returns error type as string.</summary>
    /// <param name="errorType">Error type enum.</param>
    /// <returns>Error type enum value converted to string.</returns>
    public static string ErrorTypeToString(ErrorType errorType)
    {
        switch (errorType)
        {
            case ErrorType.AssemblyNotFound:
                return A.TI.B(2951);
            case ErrorType.CopyToClipboardFailed:
                return A.TI.B(2853);
            case ErrorType.FastVertexFormatIsNotSupported:
                return A.TI.B(2310);
            case ErrorType.InvalidLogAxisOperation:
                return A.TI.B(2627);
            case ErrorType.InvalidPropertySetting:
                return A.TI.B(1706);
            case ErrorType.InvalidSaveFileFormat:
                return A.TI.B(2902);
            case ErrorType.InvalidSeriesResolverDataWithSeriesEventMarker:
                return A.TI.B(1798);
            case ErrorType.MemoryAllocationError:
                return A.TI.B(1657);
            case ErrorType.PerformanceWarning:
                return A.TI.B(2696);
            case ErrorType.RenderDeviceCreateFailed:
                return A.TI.B(2755);
            case ErrorType.RenderDeviceIsLost:
                return A.TI.B(1755);
            case ErrorType.RenderDeviceSurfaceHasWrongSize:
                return A.TI.B(1956);
            case ErrorType.RenderInvalidCall:
                return A.TI.B(1888);
            case ErrorType.SaveToFileFailed:
                return A.TI.B(2810);
            case ErrorType.SeriesIsNotTrackable:
                return A.TI.B(1841);
            case ErrorType.ShaderModel3NotSupported:
                return A.TI.B(2397);
            case ErrorType.TextureCreateError:
                return A.TI.B(2261);
            case ErrorType.SampleFormatMismatch:
                return A.TI.B(2154);
            case ErrorType.Information:
                // Information has no message text, so an empty string is returned.
                return "";
            case ErrorType.Warning:
                return A.TI.B(1941);
            default:
                return A.TI.B(2988);
        }
    }

    /// <summary>Compares the coordinates of two points and determines if they range the same physical position. Margin of error in comparison is 0.1.</summary>
    /// <param name="p1">Point 1.</param>
    /// <param name="p2">Point 2.</param>
    /// <returns>Returns true if given points range the same point. False is returned otherwise.</returns>
    public static bool SamePoint(PointFloat p1, PointFloat p2)
    {
        const float c = 0.1f;
        // Each axis must differ by less than 0.1, so the compared region is a square, not a
        // circle.
        return (Math.Abs(p1.X - p2.X) < c && Math.Abs(p1.Y - p2.Y) < c);
    }

    /// <summary>Function which shows currently loaded all assemblies.</summary>
    public static void ShowLoadedAssemblies()
    {
        var sb = new StringBuilder();
        foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
        {
            sb.AppendLine(a.GetName().Name);
        }

        System.Windows.Forms.MessageBox.Show(sb.ToString(), A.TI.B(3023));
    }

    internal static double LongitudeDegreesFromDistance(double lonPxPerMapUnit, double latitude)
    {
        if (Math.Abs(latitude % 180.0) != 90.0)
        {
            // One map unit spans a longitude that grows with 1 / cos(latitude), because parallels
            // shrink toward the poles. A latitude at a pole, an odd multiple of 90, returns
            // 0.
            return 360 * lonPxPerMapUnit / (Math.Cos(MathRoutines.DegreesAsRadians(latitude)) * 6371000.0 * 2.0d * Math.PI);
        }
        else
        {
            return 0;
        }
    }

    internal static double LatitudeDegreesFromDistance(double latPxPerMapUnit)
    {
        // This gives degrees of latitude per map unit, taking the fixed divisor as the length of a
        // full meridian circle.
        return 360 * latPxPerMapUnit / 40030173.59204114;
    }

    internal static double CalcRegressionAngle(PointFloat[] input, bool isLatitude)
    {
        int nOfSamples = input.Length;
        double n = nOfSamples;
        double sumXX = 0, sumXY = 0, sumX = 0, sumY = 0;
        int i;
        for (i = 0; i < nOfSamples; i++)
        {
            double x = input[i].X;
            double y = input[i].Y;

            sumXX += x * x;
            sumXY += x * y;
            sumX += x;
            sumY += y;
        }

        //perform linear regression, express angle as an angle from horizontal-pointing-to-the-right (0 deg) counterclockwise up to 360 deg.
        double denominator = n * sumXX - (sumX * sumX);
        // This is the least-squares slope of Y on X, turned into an angle in degrees. For latitude
        // input the slope sign is flipped first. A vertical spread of points makes the denominator
        // zero.
        double slope = (n * sumXY - sumX * sumY) / denominator;
        return Math.Atan2((isLatitude ? -slope : slope), 1) * 180 / Math.PI;
    }

    /// <summary>Detects if two rotated rectangles intersect.</summary>
    /// <param name="polygon1">Rectangle 1.</param>
    /// <param name="angle1">Rectangle 1 angle in degrees.</param>
    /// <param name="polygon2">Rectangle 2.</param>
    /// <param name="angle2">Rectangle 2 angle in degrees.</param>
    /// <returns>Returns true if rectangles intersect. False is returned otherwise.</returns>
    internal static bool IntersectionBetweenTwoPolygons(RectangleF polygon1, double angle1, RectangleF polygon2, double angle2)
    {
        #region Calculation

        float top1 = polygon1.Left;
        float deltaX1 = polygon1.Width;
        float left1 = polygon1.Top;
        float deltaY1 = polygon1.Height;
        float top2 = polygon2.Left;
        float deltaX2 = polygon2.Width;
        float left2 = polygon2.Top;
        float deltaY2 = polygon2.Height;

        var a1 = 3.141592653589793 * angle1 / 180;
        var a2 = 3.141592653589793 * angle2 / 180;

        // Despite their names, top holds the X (Left) and left holds the Y (Top). Each rectangle
        // is rotated by -angle about its own centre.
        var calcRect1 = new PointFloat(top1 + (deltaX1 / 2), left1 + (deltaY1 / 2));
        var calcRect2 = new PointFloat(top2 + (deltaX2 / 2), left2 + (deltaY2 / 2));

        // Compute Vertices of rectangle 1
        var p1 = new PointFloat(top1 - calcRect1.X, left1 - calcRect1.Y);
        var p2 = new PointFloat((top1 + deltaX1) - calcRect1.X, left1 - calcRect1.Y);
        var p3 = new PointFloat((top1 + deltaX1) - calcRect1.X, (left1 + deltaY1) - calcRect1.Y);
        var p4 = new PointFloat(top1 - calcRect1.X, (left1 + deltaY1) - calcRect1.Y);

        var r1Points = new[]
            {
                ChartTools.Rotate(p1, -a1),
                ChartTools.Rotate(p2, -a1),
                ChartTools.Rotate(p3, -a1),
                ChartTools.Rotate(p4, -a1)
            };

        float maxX1 = float.MinValue;
        float minX1 = float.MaxValue;
        float maxY1 = float.MinValue;
        float minY1 = float.MaxValue;

        for (int i = 0; i < 4; i++)
        {
            r1Points[i].X += calcRect1.X;
            r1Points[i].Y += calcRect1.Y;
            if (maxX1 < r1Points[i].X)
            {
                maxX1 = r1Points[i].X;
            }

            if (r1Points[i].X < minX1)
            {
                minX1 = r1Points[i].X;
            }

            if (maxY1 < r1Points[i].Y)
            {
                maxY1 = r1Points[i].Y;
            }

            if (r1Points[i].Y < minY1)
            {
                minY1 = r1Points[i].Y;
            }
        }

        // Compute Vertices of rectangle 2
        var p5 = new PointFloat(top2 - calcRect2.X, left2 - calcRect2.Y);
        var p6 = new PointFloat((top2 + deltaX2) - calcRect2.X, left2 - calcRect2.Y);
        var p7 = new PointFloat((top2 + deltaX2) - calcRect2.X, (left2 + deltaY2) - calcRect2.Y);
        var p8 = new PointFloat(top2 - calcRect2.X, (left2 + deltaY2) - calcRect2.Y);

        var r2Points = new[]
            {
                ChartTools.Rotate(p5, -a2),
                ChartTools.Rotate(p6, -a2),
                ChartTools.Rotate(p7, -a2),
                ChartTools.Rotate(p8, -a2)
            };

        int polygon2Angles = 4;

        float maxX2 = float.MinValue;
        float minX2 = float.MaxValue;
        float maxY2 = float.MinValue;
        float minY2 = float.MaxValue;

        for (int i = 0; i < polygon2Angles; i++)
        {
            r2Points[i].X += calcRect2.X;
            r2Points[i].Y += calcRect2.Y;
            if (maxX2 < r2Points[i].X)
            {
                maxX2 = r2Points[i].X;
            }

            if (r2Points[i].X < minX2)
            {
                minX2 = r2Points[i].X;
            }

            if (maxY2 < r2Points[i].Y)
            {
                maxY2 = r2Points[i].Y;
            }

            if (r2Points[i].Y < minY2)
            {
                minY2 = r2Points[i].Y;
            }
        }

        // Check if segment bounding rectangles intersect:
        if (maxX1 < minX2 || maxX2 < minX1 || maxY2 < minY1 || maxY1 < minY2)
        {
            return false;
        }

        // Check point by point for intersection
        p1 = r1Points[0];
        p2 = r1Points[1];
        p3 = r1Points[2];
        p4 = r1Points[3];

        p5 = r2Points[0];
        p6 = r2Points[1];
        p7 = r2Points[2];
        p8 = r2Points[3];

        // All 16 edge pairs are tested as closed segments. A touch at a corner counts as an
        // intersection.
        if (LineIntersection(p1, p2, p5, p6, out PointFloat intersection))
        {
            return true;
        }

        if (LineIntersection(p2, p3, p5, p6, out intersection))
        {
            return true;
        }

        if (LineIntersection(p3, p4, p5, p6, out intersection))
        {
            return true;
        }

        if (LineIntersection(p4, p1, p5, p6, out intersection))
        {
            return true;
        }

        if (LineIntersection(p1, p2, p6, p7, out intersection))
        {
            return true;
        }

        if (LineIntersection(p2, p3, p6, p7, out intersection))
        {
            return true;
        }

        if (LineIntersection(p3, p4, p6, p7, out intersection))
        {
            return true;
        }

        if (LineIntersection(p4, p1, p6, p7, out intersection))
        {
            return true;
        }

        if (LineIntersection(p1, p2, p7, p8, out intersection))
        {
            return true;
        }

        if (LineIntersection(p2, p3, p7, p8, out intersection))
        {
            return true;
        }

        if (LineIntersection(p3, p4, p7, p8, out intersection))
        {
            return true;
        }

        if (LineIntersection(p4, p1, p7, p8, out intersection))
        {
            return true;
        }

        if (LineIntersection(p1, p2, p8, p5, out intersection))
        {
            return true;
        }

        if (LineIntersection(p2, p3, p8, p5, out intersection))
        {
            return true;
        }

        if (LineIntersection(p3, p4, p8, p5, out intersection))
        {
            return true;
        }

        if (LineIntersection(p4, p1, p8, p5, out intersection))
        {
            return true;
        }

        // When no edges cross, the rectangles overlap only if one lies fully inside the other, so
        // both directions are tested.
        if (RectangleIsInside(r1Points, r2Points))
        {
            return true;
        }

        if (RectangleIsInside(r2Points, r1Points))
        {
            return true;
        }

        return false;

        #endregion
    }

    /// <summary>
    /// r1 is read as a polygon through its corners, whatever its rotation. Every point of r2 must
    /// fall inside it.
    /// </summary>
    private static bool RectangleIsInside(PointFloat[] r1, PointFloat[] r2)
    {
        for (int c = 0; c < r1.Length; c++)
        {
            if (!PointInsidePolygon(r2[c], r1))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>Divides an array between on multiple threads.</summary>
    /// <param name="countItems">Array item count.</param>
    /// <param name="maxThreadCount">Maximum thread count where to the array should be divided into.</param>
    /// <returns>Returns thread information objects for each thread divided into</returns>
    public static ArrayProcessThreadInfo[] DivideArrayForThreads(int countItems, int maxThreadCount)
    {
        if (countItems == 0)
        {
            return new ArrayProcessThreadInfo[0];
        }

        // Figure out, how many worker threads to use:
        int threadCount = maxThreadCount;
        // The thread count is capped at the item count, so no thread gets an empty range when
        // there are fewer items than threads.
        if (countItems < threadCount)
        {
            threadCount = countItems;
        }

        // Each thread gets countItems / threadCount items, and the first threadsWithMoreWork
        // threads get one more. For example, 10 items over 4 threads gives 3, 3, 2, 2 items with
        // start indices 0, 3, 6, 8. The ranges are contiguous and cover every item exactly once.
        int workload = countItems / threadCount;

        int threadsWithMoreWork = countItems - threadCount * workload;

        // Prepare info for threads to be started:
        var threads = new ArrayProcessThreadInfo[threadCount];

        int accuracyIndex = 0;
        for (int t = 0; t < threadCount; t++)
        {
            threads[t].Count = workload;

            if (threadsWithMoreWork > 0)
            {
                threads[t].Count += 1;
                threadsWithMoreWork--;
            }

            threads[t].StartIndex = accuracyIndex;

            accuracyIndex += threads[t].Count;
        }

        return threads;
    }

    /// <summary>Divides an array between on multiple threads.</summary>
    /// <param name="countItems">Array item count.</param>
    /// <param name="maxThreadCount">Maximum thread count where to the array should be divided into.</param>
    /// <returns>Returns thread information objects for each thread divided into</returns>
    public static ArrayProcessThreadInfo[] DivideArrayForThreads(int countItems, int maxThreadCount, int alignment)
    {
        // Adjust amount that it fits exactly single loop aligned amount.
        countItems -= countItems % alignment;

        if (countItems <= 0)
        {
            return new ArrayProcessThreadInfo[0];
        }

        // The work is split in whole blocks of alignment items and then scaled back to items. For
        // example, countItems 103 with alignment 4 becomes 100 items, which is 25 blocks. With
        // maxThreadCount 4 the blocks split as 7, 6, 6, 6, so the item counts are 28, 24, 24, 24
        // and the start indices are 0, 28, 52, 76.
        ArrayProcessThreadInfo[] threads = DivideArrayForThreads(countItems / alignment, maxThreadCount);
        int threadCount = threads.Length;

        // Start indices are rebuilt from the scaled counts. The block start indices from the inner
        // call count blocks, not items.
        int previousStartIndex = threads[0].StartIndex;
        for (int t = 0; t < threadCount; t++)
        {
            // Correct thread info indices to real thread counts which are aligned at required amount.
            threads[t].StartIndex = previousStartIndex;
            threads[t].Count *= alignment;

            previousStartIndex += threads[t].Count;
        }

        return threads;
    }

    #endregion
}
