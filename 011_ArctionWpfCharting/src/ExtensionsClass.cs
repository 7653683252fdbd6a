// Written from the callers in this assembly (011, 025 and the joined 012 classes): the chart's conversion, colour,
// list and resource helpers, under the names the callers use (011 spells some qiq*, 025 and 012 some with one or two
// capitals).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using MediaColor = System.Windows.Media.Color;
using RDPointFloat = Arction.RenderingDefinitions.PointFloat;

namespace Arction.Wpf.Charting
{
    internal static partial class ExtensionsClass
    {
        #region Colour conversions

        internal static ColorRD ToColorRD(this Color color)
        {
            return color;
        }

        internal static ColorRD ToColorRD(this MediaColor color)
        {
            return color;
        }

        internal static ColorRD AsColorRD(Color color)
        {
            return color;
        }

        internal static ColorRD AsRenderingDefinitionsColorRD(this Color color)
        {
            return color;
        }

        /// <summary>011's spelling of ToColorRD.</summary>
        internal static ColorRD qiqsc(this Color color)
        {
            return color;
        }

        /// <summary>The colour as a WPF colour.</summary>
        internal static MediaColor ToColor(this ColorRD color)
        {
            return color;
        }

        internal static MediaColor ToColor(this Color color)
        {
            return (ColorRD)color;
        }

        /// <summary>A WPF colour as the rendering colour (the data cursors' configurations).</summary>
        internal static ColorRD ToColor(this MediaColor color)
        {
            return color;
        }

        internal static ColorRD ToRDColor(this MediaColor color)
        {
            return color;
        }

        internal static MediaColor ToMediaColor(this ColorRD color)
        {
            return color;
        }

        /// <summary>011's spelling of ToColor.</summary>
        internal static MediaColor qiqsd(ColorRD color)
        {
            return color;
        }

        internal static ColorRD ToRenderingDefinitionsColorRD(this MediaColor color)
        {
            return color;
        }

        /// <summary>The colour as the GDI+ colour the chart draws with on this platform.</summary>
        internal static Color ToCurrentPlat(this MediaColor color)
        {
            return (ColorRD)color;
        }

        /// <summary>A GDI+ colour as the WPF colour the public properties give (025's axes, borders and legends).</summary>
        internal static MediaColor ToCurrentPlat(this Color color)
        {
            return MediaColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal static MediaColor ToWpfColor(this Color color)
        {
            return (ColorRD)color;
        }

        internal static Color ToWinFormsColor(this ColorRD color)
        {
            return color;
        }

        internal static Color ToWinFormsColor(this MediaColor color)
        {
            return (ColorRD)color;
        }

        internal static Color ToWinFormsColor(this Color color)
        {
            return color;
        }

        internal static int ToArgb(Color color)
        {
            return color.ToArgb();
        }

        /// <summary>011's spelling of ToArgb.</summary>
        internal static int qiqse(Color color)
        {
            return color.ToArgb();
        }

        internal static int BB(Color color)
        {
            return color.ToArgb();
        }

        internal static ColorRD H(int argb)
        {
            return ColorRD.FromArgb(argb);
        }

        internal static SharpDX.Mathematics.Interop.RawColor4 ToRawColor4(ColorRD color)
        {
            return new SharpDX.Mathematics.Interop.RawColor4(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
        }

        internal static SharpDX.Color4 ColorToVector(ColorRD color)
        {
            return new SharpDX.Color4(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
        }

        /// <summary>011's spelling of ColorToVector.</summary>
        internal static SharpDX.Color4 qiqxl(this ColorRD color)
        {
            return ColorToVector(color);
        }

        #endregion

        #region Fonts

        /// <summary>The GDI+ font of a shared font (011's spelling).</summary>
        internal static Font qiqwy(this SharedFont font)
        {
            FontStyle style = FontStyle.Regular;
            if (font.Weight == SharedFontWeight.Bold || font.Style == SharedFontStyle.Bold)
                style |= FontStyle.Bold;
            if (font.Style == SharedFontStyle.Italic)
                style |= FontStyle.Italic;
            if (font.Underline)
                style |= FontStyle.Underline;
            if (font.Strikeout)
                style |= FontStyle.Strikeout;
            float size = font.SizeInPoints > 0 ? font.SizeInPoints : font.Size;
            return new Font(font.Family, size > 0 ? size : 8f, style, GraphicsUnit.Point);
        }

        #endregion

        #region Colour gradients

        /// <summary>The colour positionPercents of the way from colorFrom to colorTo (it converts to every colour type).</summary>
        internal static ColorRD CalculateGradient(this Color colorFrom, Color colorTo, double positionPercents)
        {
            return ((ColorRD)colorFrom).CalculateGradient(colorTo, positionPercents);
        }

        internal static ColorRD CalculateGradient(ColorRD colorFrom, ColorRD colorTo, double positionPercents)
        {
            return colorFrom.CalculateGradient(colorTo, positionPercents);
        }

        internal static ColorRD CalculateGradient(ColorRD colorFrom, Color colorTo, double positionPercents)
        {
            return colorFrom.CalculateGradient(colorTo, positionPercents);
        }

        internal static ColorRD CalculateGradient(this Color colorFrom, ColorRD colorTo, double positionPercents)
        {
            return ((ColorRD)colorFrom).CalculateGradient(colorTo, positionPercents);
        }

        internal static ColorRD CalculateGradient2(Color colorFrom, Color colorTo, double positionPercents)
        {
            return ((ColorRD)colorFrom).CalculateGradient(colorTo, positionPercents);
        }

        /// <summary>Gradient between two ARGB values.</summary>
        internal static int GradientArgb(int argbFrom, int argbTo, double positionPercents)
        {
            return ColorRD.FromArgb(argbFrom).CalculateGradient(ColorRD.FromArgb(argbTo), positionPercents).ToArgb();
        }

        internal static int A(int argbFrom, int argbTo, double positionPercents)
        {
            return GradientArgb(argbFrom, argbTo, positionPercents);
        }

        /// <summary>011's spelling of GradientArgb.</summary>
        internal static int qiqrw(int argbFrom, int argbTo, double positionPercents)
        {
            return GradientArgb(argbFrom, argbTo, positionPercents);
        }

        #endregion

        #region Enumerations

        /// <summary>The 3D wireframe type of the same name (paletted dots are coloured by value, as paletted wireframe).</summary>
        internal static SurfaceWireframeType3D EC(SurfaceWireframeType type)
        {
            SurfaceWireframeType3D result;
            if (type == SurfaceWireframeType.DotsPaletted)
                return SurfaceWireframeType3D.DotsPalettedByValue;
            return Enum.TryParse(type.ToString(), out result) ? result : SurfaceWireframeType3D.None;
        }

        /// <summary>011's spelling of EC.</summary>
        internal static SurfaceWireframeType3D qiqvi(SurfaceWireframeType type)
        {
            return EC(type);
        }

        internal static ShadeMode qiqxm(this ShadeMode mode)
        {
            return mode;
        }

        internal static string ToLongString(this RendererDeviceType type)
        {
            return type.ToString();
        }

        internal static string ToShortString(this RendererDeviceType type)
        {
            return type.ToString();
        }

        /// <summary>True when the device type in use still answers the one asked for (Auto answers any).</summary>
        internal static bool PC(RendererDeviceType requested, RendererDeviceType current)
        {
            return requested == current || requested == RendererDeviceType.Auto && current != RendererDeviceType.None;
        }

        /// <summary>Position factor of an alignment: 1 near, 0.5 centre, 0 far.</summary>
        internal static double GC(Alignment alignment)
        {
            switch (alignment)
            {
                case Alignment.Near: return 1.0;
                case Alignment.Center: return 0.5;
                default: return 0.0;
            }
        }

        /// <summary>The Y axis title alignment that goes with an axis alignment.</summary>
        internal static YAxisTitleAlignmentHorizontal IC(Alignment alignment)
        {
            switch (alignment)
            {
                case Alignment.Near: return YAxisTitleAlignmentHorizontal.Left;
                case Alignment.Center: return YAxisTitleAlignmentHorizontal.Center;
                default: return YAxisTitleAlignmentHorizontal.Right;
            }
        }

        internal static SmithAxisAnchoring Opposite(SmithAxisAnchoring anchoring)
        {
            return anchoring == SmithAxisAnchoring.Real ? SmithAxisAnchoring.Imaginary : SmithAxisAnchoring.Real;
        }

        internal static int ToIndex(SmithAxisAnchoring anchoring)
        {
            return (int)anchoring;
        }

        internal static int OppositeIndex(SmithAxisAnchoring anchoring)
        {
            return (int)Opposite(anchoring);
        }

        /// <summary>Angle between two vectors in degrees.</summary>
        internal static double PB(SharpDX.Vector3 v1, SharpDX.Vector3 v2)
        {
            double lengths = v1.Length() * v2.Length();
            if (lengths == 0)
                return 0;
            return MathRoutines.RadiansAsDegrees(Math.Acos(Math.Max(-1, Math.Min(1, SharpDX.Vector3.Dot(v1, v2) / lengths))));
        }

        #endregion

        #region Lists and arrays

        private static void DisposeItemsOf(IEnumerable items)
        {
            if (items == null)
                return;
            foreach (object item in items)
            {
                IDisposable disposable = item as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }

        /// <summary>Disposes the items of the list that can be disposed and empties it.</summary>
        internal static void ClearAndDispose<T>(List<T> list)
        {
            if (list == null)
                return;
            DisposeItemsOf(list);
            list.Clear();
        }

        internal static void GB<T>(this List<T> list)
        {
            ClearAndDispose(list);
        }

        /// <summary>011's names of ClearAndDispose for the text item lists after they are drawn.</summary>
        internal static void qiqug<T>(this List<T> list)
        {
            ClearAndDispose(list);
        }

        internal static void releaseResurces<T>(this List<T> list)
        {
            ClearAndDispose(list);
        }


        internal static void ClearItems<T>(List<T> list)
        {
            ClearAndDispose(list);
        }

        internal static void CleanAndFree<T>(List<T> list)
        {
            ClearAndDispose(list);
        }

        internal static void ClearResourcesAndDisposeList<T>(List<T> list)
        {
            ClearAndDispose(list);
        }

        internal static void DisposeListItems<T>(List<T> list)
        {
            ClearAndDispose(list);
        }

        internal static void DisposeAll<T>(this List<T> list)
        {
            ClearAndDispose(list);
        }

        internal static void Free<T>(List<T> list)
        {
            ClearAndDispose(list);
        }

        internal static void ClearOutImages<T>(List<T> list)
        {
            ClearAndDispose(list);
        }

        internal static void DisposeItems(IEnumerable items)
        {
            DisposeItemsOf(items);
        }

        /// <summary>Disposes an object that can be disposed (null is left alone).</summary>
        internal static void UB(object item)
        {
            IDisposable disposable = item as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }

        internal static void DisposeDrawData(DrawData drawData)
        {
            UB(drawData);
        }

        internal static void SafeDispose(DrawData drawData)
        {
            UB(drawData);
        }

        internal static void DisposeObj(DrawData drawData)
        {
            UB(drawData);
        }

        internal static bool ContainsValue(double[] array, double value)
        {
            return array != null && Array.IndexOf(array, value) >= 0;
        }

        internal static bool BC(this double[] array, double value)
        {
            return ContainsValue(array, value);
        }

        /// <summary>011's spelling of ContainsValue.</summary>
        internal static bool qiqvf<T>(this T[] array, T value)
        {
            return array != null && Array.IndexOf(array, value) >= 0;
        }

        internal static T[] CopyArray<T>(T[] array)
        {
            return array == null ? null : (T[])array.Clone();
        }

        /// <summary>The items as an array of T.</summary>
        internal static T[] OC<T>(IEnumerable items)
        {
            List<T> result = new List<T>();
            if (items != null)
                foreach (object item in items)
                    result.Add((T)item);
            return result.ToArray();
        }

        /// <summary>The points as an array of GDI+ points (T is System.Drawing.PointF).</summary>
        internal static T[] qiqvy<T>(IEnumerable<RDPointFloat> points)
        {
            List<T> result = new List<T>();
            if (points != null)
                foreach (RDPointFloat p in points)
                    result.Add((T)(object)new PointF(p.X, p.Y));
            return result.ToArray();
        }

        #endregion

        #region Chart state

        internal static bool ObjectReferenceExists(object item)
        {
            return item != null;
        }

        /// <summary>True when the chart exists and is not disposed.</summary>
        internal static bool IsValid(LightningChart chart, bool ignored)
        {
            return chart != null && !chart.m_bDisposed && !chart.m_bDisposing;
        }

        internal static bool TB(LightningChart chart, bool ignored)
        {
            return IsValid(chart, ignored);
        }

        internal static bool CheckIsInitialized(LightningChart chart, bool ignored)
        {
            return IsValid(chart, ignored) && chart.m_rd != null;
        }

        internal static bool IsInWPFParentContainer(LightningChart chart, bool ignored)
        {
            return chart != null && System.Windows.Media.VisualTreeHelper.GetParent(chart) != null;
        }

        #endregion

        #region Textures and resources

        /// <summary>Releases the texture (or render target) of the handle through the chart's engine and clears the handle.</summary>
        /// <summary>Disposes draw data when there is any (011's Smith data cursor).</summary>
        internal static void TryDispose(this DrawData drawData)
        {
            if (drawData != null)
                drawData.Dispose();
        }

        internal static void DisposeTexture(LightningChart chart, ref int texture)
        {
            if (texture >= 0 && chart != null && chart.m_rd != null && !chart.m_rd.IsTextureDisposed(texture))
                chart.m_rd.DisposeTexture(texture);
            texture = -1;
        }

        internal static void CC(this LightningChart chart, ref int texture)
        {
            DisposeTexture(chart, ref texture);
        }

        internal static void DisposeAndNull(LightningChart chart, ref int texture)
        {
            DisposeTexture(chart, ref texture);
        }

        internal static void FreeTextureSafe(LightningChart chart, ref int texture)
        {
            DisposeTexture(chart, ref texture);
        }

        internal static void ReleaseResource(LightningChart chart, ref int texture)
        {
            DisposeTexture(chart, ref texture);
        }

        internal static void ReleaseRenderTarget(LightningChart chart, ref int renderTarget)
        {
            DisposeTexture(chart, ref renderTarget);
        }

        internal static void ReleaseRenderTargetTexture(LightningChart chart, ref int renderTarget)
        {
            DisposeTexture(chart, ref renderTarget);
        }

        /// <summary>011's spelling of ReleaseRenderTarget.</summary>
        internal static void qiqvg(LightningChart chart, ref int renderTarget)
        {
            DisposeTexture(chart, ref renderTarget);
        }

        internal static void GetNextMaxEnum(LightningChart chart, ref int texture)
        {
            DisposeTexture(chart, ref texture);
        }

        #endregion

        #region Engine settings

        internal static EngineWarning[] ToEngineWarnings(List<Arction.RenderingDefinitions.EngineWarning> warnings)
        {
            return warnings == null ? new EngineWarning[0] : warnings.ConvertAll(warning => (EngineWarning)warning).ToArray();
        }

        /// <summary>The engine settings the chart's render options ask for.</summary>
        internal static EngineInitSettings ToEngineInitSettings(Arction.Wpf.Charting.Views.RenderOptionsCommon options)
        {
            EngineInitSettings settings = new EngineInitSettings();
            settings.antiAliasFactor = options.m_uiAntiAliasLevel;
            settings.waitForVSync = options.m_bVSync;
            settings.forceDeviceCreateOnResize = options.m_bForceDeviceCreateOnResize;
            settings.deviceType = options.m_deviceType == RendererDeviceType.SoftwareOnlyD11 || options.m_deviceType == RendererDeviceType.SoftwareOnlyD9
                ? DeviceType.Software : DeviceType.Hardware;
            settings.wpfControl = true;
            settings.fontQuality = options.m_fontsQuality;
            settings.gpuPreference = (Arction.RenderingDefinitions.GPUPreference)(int)options.m_gpuPreference;
            settings.D2DEnabled = options.m_bD2DEnabled;
            settings.HeadlessMode = options.HeadlessMode;
            settings.sizeDPIFactor = new Arction.RenderingDefinitions.SizeFloat(1f, 1f);
            return settings;
        }

        #endregion

        #region Points and rectangles

        internal static PointFloat PointF(RDPointFloat point)
        {
            return new PointFloat(point.X, point.Y);
        }

        internal static PointFloat ToPointFloat(RDPointFloat point)
        {
            return new PointFloat(point.X, point.Y);
        }

        internal static RDPointFloat ToPointFloatRD(RDPointFloat point)
        {
            return point;
        }

        internal static RDPointFloat ToPointFloatRD(PointFloat point)
        {
            return new RDPointFloat(point.X, point.Y);
        }

        internal static RDPointFloat FB(this PointFloat point)
        {
            return new RDPointFloat(point.X, point.Y);
        }

        /// <summary>A marker offset (pixels) as a point.</summary>
        internal static RDPointFloat YB(PointIntXY offset)
        {
            return offset == null ? new RDPointFloat() : new RDPointFloat(offset.m_iX, offset.m_iY);
        }

        internal static PointFloat qiqvc(PointIntXY offset)
        {
            return YB(offset);
        }

        internal static PointFloat ToPointF(PointIntXY offset)
        {
            return YB(offset);
        }

        internal static RectangleF qiqsa(this RectangleRD rect)
        {
            return rect;
        }

        /// <summary>Points of the arc (centre, radius, angles in degrees) where it crosses the edges of the rectangle.</summary>
        internal static List<RDPointFloat> GetArcIntersections(RectangleRD rect, RDPointFloat center, double radius, double angleStart, double angleEnd)
        {
            List<RDPointFloat> result = new List<RDPointFloat>();
            double[] xs = { rect.Left, rect.Right };
            double[] ys = { rect.Top, rect.Bottom };
            foreach (double x in xs)
            {
                double d = radius * radius - (x - center.X) * (x - center.X);
                if (d < 0)
                    continue;
                foreach (double sign in new[] { -1.0, 1.0 })
                {
                    double y = center.Y + sign * Math.Sqrt(d);
                    if (y >= rect.Top && y <= rect.Bottom)
                        AddIfOnArc(result, center, x, y, angleStart, angleEnd);
                }
            }
            foreach (double y in ys)
            {
                double d = radius * radius - (y - center.Y) * (y - center.Y);
                if (d < 0)
                    continue;
                foreach (double sign in new[] { -1.0, 1.0 })
                {
                    double x = center.X + sign * Math.Sqrt(d);
                    if (x >= rect.Left && x <= rect.Right)
                        AddIfOnArc(result, center, x, y, angleStart, angleEnd);
                }
            }
            return result;
        }

        internal static List<RDPointFloat> KB(RectangleRD rect, RDPointFloat center, double radius, double angleStart, double angleEnd)
        {
            return GetArcIntersections(rect, center, radius, angleStart, angleEnd);
        }

        private static void AddIfOnArc(List<RDPointFloat> result, RDPointFloat center, double x, double y, double angleStart, double angleEnd)
        {
            double angle = MathRoutines.RadiansAsDegrees(Math.Atan2(center.Y - y, x - center.X));
            double sweep = ((angleEnd - angleStart) % 360 + 360) % 360;
            double offset = ((angle - angleStart) % 360 + 360) % 360;
            if (sweep == 0 || offset <= sweep)
                result.Add(new RDPointFloat((float)x, (float)y));
        }

        #endregion

        #region Rectangles and points of the views (025's names)

        /// <summary>A rectangle in whole pixels (the fractions cut off).</summary>
        internal static System.Drawing.Rectangle ToRectangle(System.Drawing.RectangleF rect)
        {
            return new System.Drawing.Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
        }

        internal static System.Drawing.Rectangle ToRectangle(RectangleRD rect)
        {
            return new System.Drawing.Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
        }

        internal static System.Drawing.Rectangle SC(System.Drawing.RectangleF rect)
        {
            return ToRectangle(rect);
        }

        internal static System.Drawing.Rectangle SC(RectangleRD rect)
        {
            return ToRectangle(rect);
        }

        /// <summary>A screen position of the 3D view as a point.</summary>
        internal static RDPointFloat FC(SharpDX.Vector2 point)
        {
            return new RDPointFloat(point.X, point.Y);
        }

        #endregion

        #region Point shapes

        /// <summary>The engine's shape data for a point style.</summary>
        internal static PointShapeData ToShapeData(PointShapeStyle style)
        {
            PointShapeData data = new PointShapeData(style.m_enumShape, style.m_fWidth, style.m_fHeight);
            data.textureID = style.m_iTextureIndex;
            data.antialiasing = style.m_bAntialiasing;
            data.color1 = style.m_color1.ToArgb();
            data.color2 = style.m_color2.ToArgb();
            data.color3 = style.m_color3.ToArgb();
            data.gradientFillPoint = style.m_enumGradientFill;
            data.gradientDirection = style.m_enumLinearGradientDirection;
            data.borderWidth = style.m_fBorderWidth;
            data.colorBorder = style.m_colorBorder.ToArgb();
            data.angle = style.m_fAngle;
            data.colorBitmapTint = style.m_colorBitmapImageTint.ToArgb();
            data.bodyThickness = style.m_fBodyThickness;
            return data;
        }

        /// <summary>The point style as the GDI renderer (fxpqq) reads it.</summary>
        internal static fxpma qiqwc(PointShapeStyle style)
        {
            fxpma result = new fxpma();
            result.sgenr = style.m_fWidth;
            result.sgens = style.m_fHeight;
            result.sgent = style.m_color1;
            result.sgenu = style.m_color2;
            result.sgenv = style.m_color3;
            result.sgeod = style.m_colorBorder;
            result.sgenz = style.m_fAngle;
            result.sgeoa = style.m_enumLinearGradientDirection;
            result.sgeob = style.m_enumGradientFill;
            result.sgeoc = style.m_fBorderWidth;
            result.sgeof = style.m_enumShape;
            result.sgeog = style.m_bitmapImage == null ? null : new BitmapDataWinForms(style.m_bitmapImage);
            result.sgeoh = style.m_btBitmapAlphaLevel;
            result.sgeok = style.m_bAntialiasing;
            result.sgeol = style.m_bUseImageSize;
            result.sgeom = style.m_fBodyThickness;
            result.sgeon = style.m_iPointImageWidth;
            result.sgeoo = style.m_iPointImageHeight;
            return result;
        }

        /// <summary>The point style as the GDI painter (TC) reads it.</summary>
        /// <summary>Copies a point style into the symbol data the drawing reads (the polar and Smith markers).</summary>
        internal static void CopyData(PointShapeStyle style, ref A.YH data)
        {
            if (style != null)
                data = TC(style);
        }

        internal static A.YH TC(PointShapeStyle style)
        {
            A.YH result = new A.YH();
            result.A = style.m_fWidth;
            result.C = style.m_fHeight;
            result.F = style.m_color1;
            result.H = style.m_color2;
            result.I = style.m_color3;
            result.O = style.m_colorBorder;
            result.J = style.m_fAngle;
            result.K = style.m_enumLinearGradientDirection;
            result.L = style.m_enumGradientFill;
            result.M = style.m_fBorderWidth;
            result.P = style.m_enumShape;
            result.Q = style.m_bitmapImage;
            result.T = style.m_btBitmapAlphaLevel;
            result.U = style.m_colorBitmapImageTint;
            result.V = style.m_bAntialiasing;
            result.AB = style.m_bUseImageSize;
            result.BB = style.m_fBodyThickness;
            result.CB = style.m_iPointImageWidth;
            result.DB = style.m_iPointImageHeight;
            return result;
        }

        /// <summary>The image of the bitmap data (011's spelling).</summary>
        internal static Image qiqwu(IBitmapData data)
        {
            return data == null ? null : BitmapDataWinForms.GetImage(data);
        }

        internal static PointShapeData YC(PointShapeStyle style)
        {
            return ToShapeData(style);
        }

        /// <summary>011's spelling of ToShapeData.</summary>
        internal static PointShapeData qiqwl(PointShapeStyle style)
        {
            return ToShapeData(style);
        }

        #endregion
    }
}
