using System;
using System.Drawing;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): number helpers of the chart.
    /// </summary>
    internal static class MathRoutines
    {
        /// <summary>
        /// The nearest whole number, halves rounded away from zero.
        /// </summary>
        internal static int RoundToInt(double value)
        {
            return (int)Math.Round(value, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): helpers of the chart's
    /// drawing.
    /// </summary>
    internal static class ExtensionsClass
    {
        /// <summary>
        /// The colour percent of the way from color1 to color2 (0: color1, 100: color2).
        /// </summary>
        internal static Color CalculateGradient(Color color1, Color color2, double percent)
        {
            Func<int, int, int> mix = (a, b) => (int)Math.Round(a + (b - a) * percent / 100);
            return Color.FromArgb(mix(color1.A, color2.A), mix(color1.R, color2.R), mix(color1.G, color2.G), mix(color1.B, color2.B));
        }

        /// <summary>
        /// The rectangle (a System.Drawing rectangle of floats) with its corners rounded to whole pixels.
        /// </summary>
        internal static Rectangle Translate(RectangleF rect)
        {
            return Rectangle.Round(rect);
        }

        /// <summary>
        /// What the rendering engine needs to draw a point of style: shape, size, colours, border and angle.
        /// </summary>
        internal static Arction.RenderingDefinitions.PointShapeData TC(PointShapeStyle style)
        {
            Arction.RenderingDefinitions.PointShapeData data = new Arction.RenderingDefinitions.PointShapeData(style.m_enumShape, style.m_fWidth, style.m_fHeight,
                style.m_color1.ToArgb(), style.m_color2.ToArgb(), style.m_color3.ToArgb(), style.m_colorBorder.ToArgb(), style.m_fBorderWidth, style.m_fAngle, style.m_fBodyThickness);
            data.gradientFillPoint = style.m_enumGradientFill;
            data.gradientDirection = style.m_enumLinearGradientDirection;
            data.antialiasing = style.m_bAntialiasing;
            return data;
        }

        /// <summary>
        /// The System.Drawing colour of a WPF colour.
        /// </summary>
        internal static Color ToWinFormsColor(this System.Windows.Media.Color color)
        {
            return ConversionRoutines.ToWinFormsColor(color);
        }

        /// <summary>
        /// Releases the text items of list and empties it.
        /// </summary>
        internal static void ReleaseAndClear(this System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> list)
        {
            GB(list);
        }

        /// <summary>
        /// A texture of image on the rendering engine, at alpha level alpha; the flag the callers pass (false) is
        /// not used by the engine.
        /// </summary>
        internal static int CreateTexture(this Arction.RenderingEngine.IRenderingEngine rd, Arction.RenderingDefinitions.IBitmapData image, byte alpha, bool flag)
        {
            return rd.CreateTexture(image, alpha);
        }

        /// <summary>
        /// Disposes the items of list and empties it.
        /// </summary>
        internal static void GB<T>(System.Collections.Generic.List<T> list) where T : IDisposable
        {
            foreach (T item in list)
                item.Dispose();
            list.Clear();
        }

        /// <summary>
        /// Releases texture on the chart's rendering engine and marks it released (-1).
        /// </summary>
        internal static void CC(LightningChartUltimate chart, ref int texture)
        {
            if (chart != null && chart.m_rd != null && 0 <= texture)
                chart.m_rd.DisposeTexture(texture);
            texture = -1;
        }

        /// <summary>
        /// Triangles of the rendering engine for the points (three per triangle).
        /// </summary>
        internal static Arction.RenderingEngine.DrawData MakeTriangleDrawData(this Arction.RenderingEngine.IRenderingEngine rd, Arction.RenderingDefinitions.PointFloat[] points, Arction.RenderingDefinitions.ColorRD color, bool clockwise)
        {
            Arction.RenderingEngine.DrawData drawData = null;
            rd.MakeTriangleDrawData(ref drawData, points, color, clockwise);
            return drawData;
        }

        /// <summary>
        /// Whether pixel x, y is on draw data kept as an object (false for no data).
        /// </summary>
        internal static bool IsMouseOverDrawData(this Arction.RenderingEngine.IRenderingEngine rd, object drawData, float x, float y)
        {
            Arction.RenderingEngine.DrawData data = drawData as Arction.RenderingEngine.DrawData;
            return data != null && rd.IsMouseOverDrawData(data, x, y);
        }

        /// <summary>
        /// The image attributes (alpha level, tint) made for bitmaps, by their hash.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<int, System.Drawing.Imaging.ImageAttributes> s_bitmapTintAttributes = new System.Collections.Generic.Dictionary<int, System.Drawing.Imaging.ImageAttributes>();

        /// <summary>
        /// Releases the image attributes of hash and marks it released (-1).
        /// </summary>
        internal static void RemoveBitmapTintAttributes(IChartNode owner, ref int hash)
        {
            lock (s_bitmapTintAttributes)
            {
                System.Drawing.Imaging.ImageAttributes attributes;
                if (s_bitmapTintAttributes.TryGetValue(hash, out attributes))
                {
                    attributes.Dispose();
                    s_bitmapTintAttributes.Remove(hash);
                }
            }
            hash = -1;
        }
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): image helpers of the chart.
    /// </summary>
    internal static class ChartTools
    {
        /// <summary>
        /// Twice the signed area of a polygon (positive when its points run clockwise on the screen, Y down).
        /// </summary>
        internal static double CalcPolygonArea(SeriesXY.PointDouble2D[] points)
        {
            double area = 0;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
                area += points[j].X * points[i].Y - points[i].X * points[j].Y;
            return area;
        }

        /// <summary>
        /// The centre of gravity of a closed polygon (its last point repeats the first); the mean of the points when
        /// it has no area.
        /// </summary>
        internal static SeriesXY.PointDouble2D CalcPolygonCenterOfGravity(SeriesXY.PointDouble2D[] points)
        {
            double area = 0, x = 0, y = 0;
            for (int i = 0; i < points.Length - 1; i++)
            {
                double cross = points[i].X * points[i + 1].Y - points[i + 1].X * points[i].Y;
                area += cross;
                x += (points[i].X + points[i + 1].X) * cross;
                y += (points[i].Y + points[i + 1].Y) * cross;
            }
            if (area == 0)
            {
                x = y = 0;
                foreach (SeriesXY.PointDouble2D point in points)
                {
                    x += point.X;
                    y += point.Y;
                }
                return new SeriesXY.PointDouble2D(x / points.Length, y / points.Length);
            }
            return new SeriesXY.PointDouble2D(x / (3 * area), y / (3 * area));
        }

        /// <summary>
        /// The characters a CSV file of separator uses between values and in numbers (a comma separated file
        /// writes decimal points, the others decimal commas).
        /// </summary>
        internal static void P(SeparatorCSV separator, out char valueSeparator, out char decimalSeparator)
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

        /// <summary>
        /// value written with decimalSeparator.
        /// </summary>
        internal static string Q(double value, char decimalSeparator)
        {
            return value.ToString("R", System.Globalization.CultureInfo.InvariantCulture).Replace('.', decimalSeparator);
        }

        /// <summary>
        /// A 32-bit ARGB copy of image.
        /// </summary>
        internal static Image ConvertImageToFormat32bppArgb(Image image)
        {
            Bitmap bitmap = new Bitmap(image.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(bitmap))
                graphics.DrawImage(image, 0, 0, image.Width, image.Height);
            return bitmap;
        }
    }
}
