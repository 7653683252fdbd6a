// Written from the callers in this assembly (011, 025 and the joined 012 classes): the chart's static helpers for
// theme colours, number checks and formatting, CSV separators, geometry, bitmaps, threads and timers, under the names
// the callers use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using Arction.RenderingDefinitions;
using MediaColor = System.Windows.Media.Color;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using RDPointFloat = Arction.RenderingDefinitions.PointFloat;

namespace Arction.Wpf.Charting
{
    internal static partial class ChartTools
    {
        #region Colours

        /// <summary>A colour and its WPF (UI) twin set together from a theme colour.</summary>
        internal static void SetThemeColor(ref Color color, ColorRD value, ref MediaColor colorUI)
        {
            color = value;
            colorUI = value;
        }

        internal static void SetThemeColor(ref ColorRD color, ColorRD value, ref MediaColor colorUI)
        {
            color = value;
            colorUI = value;
        }

        /// <summary>011's spelling of SetThemeColor.</summary>
        internal static void jjqil(ref ColorRD color, ColorRD value, ref MediaColor colorUI)
        {
            SetThemeColor(ref color, value, ref colorUI);
        }

        internal static void jjqil(ref Color color, ColorRD value, ref MediaColor colorUI)
        {
            SetThemeColor(ref color, value, ref colorUI);
        }

        /// <summary>A colour changed to value, its UI twin following.</summary>
        internal static void ChangeColorRD(ref Color color, ColorRD value, ref MediaColor colorUI)
        {
            SetThemeColor(ref color, value, ref colorUI);
        }

        internal static void ChangeColorRD(ref ColorRD color, ColorRD value, ref MediaColor colorUI)
        {
            SetThemeColor(ref color, value, ref colorUI);
        }

        /// <summary>The UI colour set from a WPF colour, the rendering colour following.</summary>
        internal static void SetThemeColorUI(ref MediaColor colorUI, MediaColor value, ref Color color)
        {
            colorUI = value;
            color = (ColorRD)value;
        }

        internal static void SetThemeColorUI(ref MediaColor colorUI, MediaColor value, ref ColorRD color)
        {
            colorUI = value;
            color = value;
        }

        internal static void ChangeColor(ref MediaColor colorUI, MediaColor value, ref Color color)
        {
            SetThemeColorUI(ref colorUI, value, ref color);
        }

        internal static void ChangeColor(ref MediaColor colorUI, MediaColor value, ref ColorRD color)
        {
            SetThemeColorUI(ref colorUI, value, ref color);
        }

        /// <summary>Keeps a UI colour and its rendering twin equal, both set to value.</summary>
        internal static void IntegrityCheck(ref MediaColor colorUI, MediaColor value, ref Color color)
        {
            SetThemeColorUI(ref colorUI, value, ref color);
        }

        internal static void IntegrityCheck(ref MediaColor colorUI, MediaColor value, ref ColorRD color)
        {
            SetThemeColorUI(ref colorUI, value, ref color);
        }

        /// <summary>A default colour and its UI twin set from a WPF colour.</summary>
        internal static void InitColor(ref Color color, MediaColor value, ref MediaColor colorUI)
        {
            color = (ColorRD)value;
            colorUI = value;
        }

        internal static void InitColor(ref ColorRD color, MediaColor value, ref MediaColor colorUI)
        {
            color = value;
            colorUI = value;
        }

        /// <summary>The colour positionPercents of the way from colorFrom to colorTo, each channel apart.</summary>
        internal static Color CalcGradient(Color colorFrom, Color colorTo, double positionPercents)
        {
            return ((ColorRD)colorFrom).CalculateGradient(colorTo, positionPercents);
        }

        internal static MediaColor CalcGradient(MediaColor colorFrom, MediaColor colorTo, double positionPercents)
        {
            return ((ColorRD)colorFrom).CalculateGradient(colorTo, positionPercents);
        }

        /// <summary>A lighter colour for a highlighted item: halfway to white, alpha kept.</summary>
        internal static Color GetHighlightedColor(Color color)
        {
            return Color.FromArgb(color.A, (color.R + 255) / 2, (color.G + 255) / 2, (color.B + 255) / 2);
        }

        /// <summary>
        /// A colour from hue (degrees), saturation, value and alpha (0..1 each).
        /// </summary>
        internal static MediaColor ColorHSVA(double hueDeg, double saturation, double value, double alpha)
        {
            double h = ((hueDeg % 360) + 360) % 360 / 60.0;
            double s = Math.Max(0, Math.Min(1, saturation));
            double v = Math.Max(0, Math.Min(1, value));
            double c = v * s;
            double x = c * (1 - Math.Abs(h % 2 - 1));
            double m = v - c;
            double r, g, b;
            switch ((int)h)
            {
                case 0: r = c; g = x; b = 0; break;
                case 1: r = x; g = c; b = 0; break;
                case 2: r = 0; g = c; b = x; break;
                case 3: r = 0; g = x; b = c; break;
                case 4: r = x; g = 0; b = c; break;
                default: r = c; g = 0; b = x; break;
            }
            Func<double, byte> toByte = d => (byte)Math.Round(Math.Max(0, Math.Min(1, d)) * 255);
            return MediaColor.FromArgb(toByte(alpha), toByte(r + m), toByte(g + m), toByte(b + m));
        }

        #endregion

        #region Number checks

        internal static bool IsNaN(double value)
        {
            return double.IsNaN(value);
        }

        internal static bool CalcIsNAN(double value)
        {
            return double.IsNaN(value);
        }

        internal static bool IsNumberNaN(double value)
        {
            return double.IsNaN(value);
        }

        /// <summary>True for NaN: the callers' "not set yet" value.</summary>
        internal static bool CalculateIsNull(double value)
        {
            return double.IsNaN(value);
        }

        internal static bool JB(double value)
        {
            return double.IsNaN(value);
        }

        /// <summary>011's spelling of the NaN check.</summary>
        internal static bool jjqhp(double value)
        {
            return double.IsNaN(value);
        }

        internal static bool jjqhq(double value)
        {
            return double.IsNaN(value);
        }

        internal static bool CalcIsNearZero(double value)
        {
            return Math.Abs(value) < 1e-12;
        }

        internal static bool FloatIsInfOrNan(float value)
        {
            return float.IsNaN(value) || float.IsInfinity(value);
        }

        internal static bool IsInvalid(float value)
        {
            return FloatIsInfOrNan(value);
        }

        #endregion

        #region Rounding

        /// <summary>value rounded to the nearest multiple of interval (value itself when interval is not positive).</summary>
        internal static double RoundToNearestInterval(double value, double interval)
        {
            if (!(interval > 0))
                return value;
            return Math.Round(value / interval) * interval;
        }

        /// <summary>value rounded to the nearest whole power of logBase.</summary>
        internal static double RoundToNearestClosestLogScale(double value, double logBase)
        {
            if (!(value > 0) || !(logBase > 0) || logBase == 1)
                return value;
            return Math.Pow(logBase, Math.Round(Math.Log(value, logBase)));
        }

        internal static double F(double value, double logBase)
        {
            return RoundToNearestClosestLogScale(value, logBase);
        }

        #endregion

        #region CSV and text

        /// <summary>Format used for numbers written to CSV files.</summary>
        internal const string NR = "R";

        /// <summary>
        /// The characters a CSV file of separator uses between values and in numbers (a comma separated file
        /// writes decimal points, the others decimal commas).
        /// </summary>
        internal static void M(SeparatorCSV separator, out char valueSeparator, out char decimalSeparator)
        {
            switch (separator)
            {
                case SeparatorCSV.Semicolon:
                    valueSeparator = ';';
                    decimalSeparator = ',';
                    break;
                case SeparatorCSV.Tab:
                    valueSeparator = '\t';
                    decimalSeparator = ',';
                    break;
                default:
                    valueSeparator = ',';
                    decimalSeparator = '.';
                    break;
            }
        }

        internal static void GetSeparatorChars(SeparatorCSV separator, out char valueSeparator, out char decimalSeparator)
        {
            M(separator, out valueSeparator, out decimalSeparator);
        }

        internal static void GetCsvSeparatorChars(SeparatorCSV separator, out char valueSeparator, out char decimalSeparator)
        {
            M(separator, out valueSeparator, out decimalSeparator);
        }

        internal static void DetectCSVSeparatorTypes(SeparatorCSV separator, out char valueSeparator, out char decimalSeparator)
        {
            M(separator, out valueSeparator, out decimalSeparator);
        }

        internal static void CSVSeparatorDataSeparator(SeparatorCSV separator, out char valueSeparator, out char decimalSeparator)
        {
            M(separator, out valueSeparator, out decimalSeparator);
        }

        /// <summary>value written round-trip with decimalSeparator.</summary>
        internal static string O(double value, char decimalSeparator)
        {
            return value.ToString("R", CultureInfo.InvariantCulture).Replace('.', decimalSeparator);
        }

        internal static string FormatDouble(double value, char decimalSeparator)
        {
            return O(value, decimalSeparator);
        }

        internal static string ConvertDouble(double value, char decimalSeparator)
        {
            return O(value, decimalSeparator);
        }

        internal static string DoubleToCsvString(double value, char decimalSeparator)
        {
            return O(value, decimalSeparator);
        }

        internal static string ConvertToStringInvariantCulture(double value, char decimalSeparator)
        {
            return O(value, decimalSeparator);
        }

        internal static string FloatToStrF(double value, char decimalSeparator)
        {
            return O(value, decimalSeparator);
        }

        internal static string FloatToStrF(float value, char decimalSeparator)
        {
            return value.ToString("R", CultureInfo.InvariantCulture).Replace('.', decimalSeparator);
        }

        internal static string ConvertDateTime(DateTime value)
        {
            return value.ToString("o", CultureInfo.InvariantCulture);
        }

        internal static string ColorToCsvString(MediaColor color)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{3}", color.A.ToString("X2"), color.R.ToString("X2"), color.G.ToString("X2"), color.B.ToString("X2"));
        }

        /// <summary>The number in the text s, read with decimalSeparator (NaN when it can't be read).</summary>
        internal static void BreakToPartAndConvertToDouble(string s, char decimalSeparator, out double value)
        {
            if (!double.TryParse(s.Trim().Replace(decimalSeparator, '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                value = double.NaN;
        }

        internal static void BreakToPartAndConvertToSingle(string s, char decimalSeparator, out float value)
        {
            double d;
            BreakToPartAndConvertToDouble(s, decimalSeparator, out d);
            value = (float)d;
        }

        internal static string ErrorTypeToString(ErrorType errorType)
        {
            return errorType.ToString();
        }

        #endregion

        #region Geometry

        internal static PointFloat Rotate(PointFloat point, double angle)
        {
            return MathRoutines.Rotate(point, angle);
        }

        /// <summary>The point fraction (0..1) of the way from p1 to p2.</summary>
        internal static PointFloat SolvePointBetweenPoints(PointFloat p1, PointFloat p2, float fraction)
        {
            return new PointFloat(p1.X + (p2.X - p1.X) * fraction, p1.Y + (p2.Y - p1.Y) * fraction);
        }

        internal static bool SolvePointBetweenPoints(PointFloat p1, PointFloat p2, float fraction, out PointFloat point)
        {
            point = SolvePointBetweenPoints(p1, p2, fraction);
            return !float.IsNaN(point.X) && !float.IsNaN(point.Y);
        }

        internal static PointFloatXYZ SolvePointBetweenPoints(PointFloatXYZ p1, PointFloatXYZ p2, float fraction)
        {
            return new PointFloatXYZ(null, p1.m_fX + (p2.m_fX - p1.m_fX) * fraction, p1.m_fY + (p2.m_fY - p1.m_fY) * fraction, p1.m_fZ + (p2.m_fZ - p1.m_fZ) * fraction);
        }

        /// <summary>True when the segment p1-p2 crosses the segment line[0]-line[1].</summary>
        internal static bool J(PointFloat p1, PointFloat p2, PointFloat[] line)
        {
            PointFloat crossing;
            return MathRoutines.LineSegmentsIntersect(p1, p2, line[0], line[1], out crossing);
        }

        /// <summary>
        /// Distance of p from the line l1-l2, the nearest point of the line (cross) and its position on the segment
        /// (percentage, 0 at l1, 100 at l2). NaN when l1 and l2 coincide.
        /// </summary>
        internal static float PointDistanceFromLine(PointFloat l1, PointFloat l2, PointFloat p, out PointFloat cross, out float percentage)
        {
            double dx = l2.X - l1.X, dy = l2.Y - l1.Y;
            double lengthSquared = dx * dx + dy * dy;
            if (lengthSquared == 0)
            {
                cross = l1;
                percentage = float.NaN;
                return float.NaN;
            }
            double t = ((p.X - l1.X) * dx + (p.Y - l1.Y) * dy) / lengthSquared;
            cross = new PointFloat((float)(l1.X + t * dx), (float)(l1.Y + t * dy));
            percentage = (float)(t * 100);
            return MathRoutines.DistanceOfPoints(cross, p);
        }

        /// <summary>The point distance from source towards target; false when the segment is shorter than distance.</summary>
        internal static bool CalculateIntermediatePointAlongLineSegment(RDPointFloat source, RDPointFloat target, float distance, out RDPointFloat point)
        {
            double dx = target.X - source.X, dy = target.Y - source.Y;
            double length = Math.Sqrt(dx * dx + dy * dy);
            if (length == 0 || length < distance)
            {
                point = source;
                return false;
            }
            point = new RDPointFloat((float)(source.X + dx * distance / length), (float)(source.Y + dy * distance / length));
            return true;
        }

        /// <summary>011's spelling of CalculateIntermediatePointAlongLineSegment.</summary>
        internal static bool jjqgv(RDPointFloat source, RDPointFloat target, float distance, out RDPointFloat point)
        {
            return CalculateIntermediatePointAlongLineSegment(source, target, distance, out point);
        }

        /// <summary>The items of a two-dimensional array, row by row.</summary>
        internal static T[] Convert2DArrayTo1D<T>(T[,] array)
        {
            int rows = array.GetLength(0), columns = array.GetLength(1);
            T[] result = new T[rows * columns];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < columns; c++)
                    result[r * columns + c] = array[r, c];
            return result;
        }

        #endregion

        #region Bitmaps

        /// <summary>A 32-bit ARGB copy of image.</summary>
        internal static Image ConvertImageToFormat32bppArgb(Image image)
        {
            if (image == null)
                return null;
            Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(bitmap))
                graphics.DrawImage(image, 0, 0, image.Width, image.Height);
            return bitmap;
        }

        /// <summary>A copy of bitmap drawn with the alpha level (0..255).</summary>
        internal static Bitmap AdjustBitmapAlpha(Bitmap bitmap, byte alpha)
        {
            if (bitmap == null)
                return null;
            Bitmap result = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(result))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                ColorMatrix matrix = new ColorMatrix { Matrix33 = alpha / 255f };
                attributes.SetColorMatrix(matrix);
                graphics.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attributes);
            }
            return result;
        }

        /// <summary>A smoothed copy of bitmap: drawn at the options' scale with high-quality interpolation and back.</summary>
        internal static Bitmap AntiAliasBitmap(Bitmap bitmap, BitmapAntialiasOptions options)
        {
            if (bitmap == null || options == null)
                return bitmap;
            Bitmap result = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
            }
            return result;
        }

        /// <summary>An image from an embedded resource of assembly; null when it is not there.</summary>
        internal static Image ImageFromResource(string name, Assembly assembly)
        {
            if (name == null || assembly == null)
                return null;
            Stream stream = assembly.GetManifestResourceStream(name);
            return stream == null ? null : Image.FromStream(stream);
        }

        #endregion

        #region Threads, timers, files

        /// <summary>itemCount items split into at most threadCount contiguous ranges of at least minItemsPerThread.</summary>
        internal static ArrayProcessThreadInfo[] DivideArrayForThreads(int itemCount, int threadCount, int minItemsPerThread = 1)
        {
            if (itemCount <= 0)
                return new ArrayProcessThreadInfo[0];
            threadCount = Math.Max(1, Math.Min(threadCount, itemCount / Math.Max(1, minItemsPerThread)));
            ArrayProcessThreadInfo[] ranges = new ArrayProcessThreadInfo[threadCount];
            int start = 0;
            for (int i = 0; i < threadCount; i++)
            {
                int count = itemCount / threadCount + (i < itemCount % threadCount ? 1 : 0);
                ranges[i].StartIndex = start;
                ranges[i].Count = count;
                start += count;
            }
            return ranges;
        }

        internal static void Sleep(int milliseconds)
        {
            if (milliseconds > 0)
                System.Threading.Thread.Sleep(milliseconds);
        }

        internal static bool IsStarted(DispatcherTimer timer)
        {
            return timer != null && timer.IsEnabled;
        }

        internal static void DeleteFolderIfExists(string path)
        {
            if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                Directory.Delete(path, true);
        }

        #endregion

        #region Exception information

        /// <summary>What GatherRuntimeExceptionInformation collects.</summary>
        [Flags]
        internal enum GatherDataOptions
        {
            None = 0,
            GetSystemInfo = 1,
            GetChartInfo = 2,
        }

        /// <summary>The exception information with the system and chart sections filled as the options ask.</summary>
        internal static ExceptionInfo GatherRuntimeExceptionInformation(ExceptionInfo info, GatherDataOptions options, LightningChart chart)
        {
            try
            {
                if ((options & GatherDataOptions.GetSystemInfo) != 0)
                    info.SystemInfo = SystemInfo.Gather();
                if ((options & GatherDataOptions.GetChartInfo) != 0 && chart != null)
                    info.ChartInfo = ChartInfo.Gather(chart);
                info.DataGatheringSuccessful = true;
            }
            catch (Exception)
            {
                info.DataGatheringSuccessful = false;
            }
            return info;
        }

        #endregion
    }
}
