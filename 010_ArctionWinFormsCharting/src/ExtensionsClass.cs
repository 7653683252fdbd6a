/*
 * Stateless extension and static helpers for a WinForms chart. They cover renderer type names and
 * compatibility, colour blending on System.Drawing colours and on packed 32-bit ARGB ints, and
 * geometry on RectangleF and PointFloat. They also convert between the chart's and the rendering
 * layer's point, size and enum types, dispose of the items in lists and arrays, and adapt
 * chart-side arguments before calling IRenderingEngine members. No field is kept here; the only
 * state touched belongs to arguments, such as a chart's DG counter or a texture id passed by ref.
 * Many later members only forward to earlier ones, so a change to a core helper such as BlendArgb,
 * TB, FB or DisposeTexture reaches every name that calls it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.WinForms.Charting.Extensions;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using System.Windows.Forms;
using A;
using System.Threading.Tasks;
using System.Collections;
using SharpDX;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.WinForms.Charting{
    public static partial class ExtensionsClass
    {
        /// <summary>
        /// Maps each RendererDeviceType member to the text HM.C returns for its own numeric key.
        /// Any value outside the listed members falls to the default key, which ToShortString
        /// shares, so both methods give the same text for such a value.
        /// </summary>
        public static string ToLongString(this RendererDeviceType rdi)
        {
            switch (rdi)
            {
                case RendererDeviceType.None: return HM.C(5820);
                case RendererDeviceType.Auto: return HM.C(5901);
                case RendererDeviceType.AutoPreferD11: return HM.C(5922);
                case RendererDeviceType.AutoPreferD9: return HM.C(5973);
                case RendererDeviceType.HardwareOnlyD11: return HM.C(6022);
                case RendererDeviceType.HardwareOnlyD9: return HM.C(6049);
                case RendererDeviceType.SoftwareOnlyD11: return HM.C(6074);
                case RendererDeviceType.SoftwareOnlyD9: return HM.C(6115);
                default: return HM.C(6164);
            }
        }
        /// <summary>
        /// Covers the same members as ToLongString, each with a different key. Only the default key
        /// 6164 is shared with ToLongString.
        /// </summary>
        public static string ToShortString(this RendererDeviceType rdi)
        {
            switch (rdi)
            {
                case RendererDeviceType.None: return HM.C(6203);
                case RendererDeviceType.Auto: return HM.C(6212);
                case RendererDeviceType.AutoPreferD11: return HM.C(6221);
                case RendererDeviceType.AutoPreferD9: return HM.C(6254);
                case RendererDeviceType.HardwareOnlyD11: return HM.C(6285);
                case RendererDeviceType.HardwareOnlyD9: return HM.C(6300);
                case RendererDeviceType.SoftwareOnlyD11: return HM.C(6313);
                case RendererDeviceType.SoftwareOnlyD9: return HM.C(6328);
                default: return HM.C(6164);
            }
        }
        /// <summary>
        /// Interpolates each of A, R, G and B linearly between the two colours, with
        /// positionPercents on a 0 to 100 scale. At 0 or below the first colour comes back
        /// unchanged, and at 100 or above the second. Example: R from 0 to 200 at 25 gives 0 +
        /// (int)(25*200/100.0) = 50. The cast truncates toward zero, so a falling channel, 200 to 0
        /// at 33, gives 200 + (int)(-66.0) = 134.
        /// </summary>
        public static Color CalculateGradient2(this Color colorFrom, Color colorTo, double positionPercents)
        {
            if (positionPercents <= 0)
                return colorFrom;
            else if (positionPercents >= 100)
                return colorTo;
            else
                return Color.FromArgb(colorFrom.A + (int)(positionPercents * (colorTo.A - colorFrom.A) / 100.0), colorFrom.R + (int)(positionPercents * (colorTo.R - colorFrom.R) / 100.0), colorFrom.G + (int)(positionPercents * (colorTo.G - colorFrom.G) / 100.0), colorFrom.B + (int)(positionPercents * (colorTo.B - colorFrom.B) / 100.0));
        }
        /// <summary>
        /// Same clamping and arithmetic as CalculateGradient2; the Color alias names the same
        /// System.Drawing.Color type, so the two give identical results for identical inputs.
        /// </summary>
        public static System.Drawing.Color CalculateGradient(this System.Drawing.Color colorFrom, System.Drawing.Color colorTo, double positionPercents)
        {
            if (positionPercents <= 0)
                return colorFrom;
            else if (positionPercents >= 100)
                return colorTo;
            else
                return System.Drawing.Color.FromArgb(colorFrom.A + (int)(positionPercents * (colorTo.A - colorFrom.A) / 100.0), colorFrom.R + (int)(positionPercents * (colorTo.R - colorFrom.R) / 100.0), colorFrom.G + (int)(positionPercents * (colorTo.G - colorFrom.G) / 100.0), colorFrom.B + (int)(positionPercents * (colorTo.B - colorFrom.B) / 100.0));
        }
        /// <summary>
        /// Works on packed ints rather than Color values: both ints are split into four byte
        /// channels, array2 is overwritten channel by channel with the blended value, and the four
        /// are packed again. positionPercents is not clamped here, and results stay within one byte
        /// per channel only for positions from 0 to 100. Example: 0xFF000000 to 0xFF0000FF at 50
        /// blends the low channel to (int)(50*255/100.0) = 127, giving 0xFF00007F.
        /// </summary>
        internal static int BlendArgb(this int colorFrom, int colorTo, double positionPercents)
        {
            int[] array = colorFrom.ToComponents();
            int[] array2 = colorTo.ToComponents();
            for (int i = 0; i < 4; i++)
                array2[i] = array[i] + (int)(positionPercents*(array2[i] - array[i])/100.0);
            return array2.FromComponents();
        }
        /// <summary>
        /// Splits the int low byte first, so an ARGB value yields [B, G, R, A]. The byte casts keep
        /// only 8 bits each, so a negative int (alpha 128 or more) splits correctly. Example:
        /// 0x80FF0010 gives [0x10, 0x00, 0xFF, 0x80].
        /// </summary>
        internal static int[] ToComponents(this int value)
        {
            return new int[]
            {
                (byte)value,
                (byte)(value >> 8),
                (byte)(value >> 16),
                (byte)(value >> 24)
            };
        }
        /// <summary>
        /// Inverse of ToComponents and requires exactly four entries. Shifts bind tighter than |,
        /// so each channel is moved into place before the OR. An alpha of 255 shifted by 24 sets
        /// the sign bit, matching the signed form Color.ToArgb uses. An entry above 255 would
        /// overlap the next channel's bits.
        /// </summary>
        internal static int FromComponents(this int[] components)
        {
            if(components.Length != 4)
                throw new ArgumentException(HM.C(6341));
            return components[0] | components[1] << 8 | components[2] << 16 | components[3] << 24;
        }
        /// <summary>
        /// Returns its argument unchanged; ToWinFormsColor and ToPublicColor below do the same, so
        /// call sites can name a conversion step that does nothing for System.Drawing colours.
        /// </summary>
        public static System.Drawing.Color ToCurrentPlat(this System.Drawing.Color color)
        {
            return color;
        }
        public static System.Drawing.Color ToWinFormsColor(this System.Drawing.Color color)
        {
            return color;
        }
        /// <summary>
        /// Color.FromArgb(int) reads the int as packed ARGB with alpha in the top byte, the same
        /// layout FromComponents builds.
        /// </summary>
        internal static System.Drawing.Color ToColor(this int argb)
        {
            return Color.FromArgb(argb);
        }
        /// <summary>
        /// The colour of a packed ARGB value (the series points keep their colour packed).
        /// </summary>
        internal static System.Drawing.Color IntToColor(int argb)
        {
            return Color.FromArgb(argb);
        }
        /// <summary>
        /// Array.Length counts the elements of every dimension, so a 3 by 4 array gives 12.
        /// </summary>
        public static int GetItemCount(this Array array)
        {
            return array.Length;
        }
        /// <summary>
        /// Array.Copy starts at index 0 of both arrays and throws when length exceeds either
        /// array's size.
        /// </summary>
        public static void CopyItems(this Array array, Array destination, int length)
        {
            Array.Copy(array, destination, length);
        }
        public static System.Drawing.Color ToPublicColor(this System.Drawing.Color color)
        {
            return color;
        }
        /// <summary>
        /// X is converted with the flag true and Y with false; ToPx applies DipToPx with the same
        /// per-axis flags.
        /// </summary>
        internal static Arction.RenderingDefinitions.PointFloat ToDip(this Arction.RenderingDefinitions.PointFloat point)
        {
            return new Arction.RenderingDefinitions.PointFloat(point.X.PxToDip(true), point.Y.PxToDip(false));
        }
        internal static Arction.RenderingDefinitions.PointFloat ToPx(this Arction.RenderingDefinitions.PointFloat point)
        {
            return new Arction.RenderingDefinitions.PointFloat(point.X.DipToPx(true), point.Y.DipToPx(false));
        }
        /// <summary>
        /// A Keys value of 0 returns NB.A at once. Otherwise each modifier found ORs its own NB
        /// flag onto NB.A, so Alt plus Shift gives NB.A | NB.C | NB.H, and either Windows key sets
        /// the same NB.I.
        /// </summary>
        internal static NB ToModifierKeys(this System.Windows.Forms.Keys keys)
        {
            if(keys == 0)
                return NB.A;
            NB nb = NB.A;
            if(keys.HasFlag(System.Windows.Forms.Keys.Alt))
                nb = nb|NB.C;
            if(keys.HasFlag(System.Windows.Forms.Keys.Control))
                nb = nb|NB.F;
            if(keys.HasFlag(System.Windows.Forms.Keys.Shift))
                nb = nb|NB.H;
            if(keys.HasFlag(System.Windows.Forms.Keys.LWin)||keys.HasFlag(System.Windows.Forms.Keys.RWin))
                nb = nb|NB.I;
            return nb;
        }
        /// <summary>
        /// Corners run top-left, top-right, bottom-right, bottom-left. When closed is true a fifth
        /// entry repeats the first corner, so the sequence drawn as a polyline ends where it began.
        /// </summary>
        internal static Arction.RenderingDefinitions.PointFloat[] ToCorners(this RectangleF rect, bool closed = false)
        {
            var array = new Arction.RenderingDefinitions.PointFloat[closed ? 5 : 4];
            array[0] = new Arction.RenderingDefinitions.PointFloat(rect.Left, rect.Top);
            array[1] = new Arction.RenderingDefinitions.PointFloat(rect.Right, rect.Top);
            array[2] = new Arction.RenderingDefinitions.PointFloat(rect.Right, rect.Bottom);
            array[3] = new Arction.RenderingDefinitions.PointFloat(rect.Left, rect.Bottom);
            if(closed)
                array[4] = array[0];
            return array;
        }
        internal static Arction.RenderingDefinitions.PointFloat TopLeft(this RectangleF rect)
        {
            return new Arction.RenderingDefinitions.PointFloat(rect.X, rect.Y);
        }
        /// <summary>
        /// Right and Bottom are X + Width and Y + Height, so a rectangle at (10, 20) of size 5 by 5
        /// gives (15, 25).
        /// </summary>
        internal static Arction.RenderingDefinitions.PointFloat BottomRight(this RectangleF rect)
        {
            return new Arction.RenderingDefinitions.PointFloat(rect.Right, rect.Bottom);
        }
        /// <summary>
        /// RectangleF is a struct passed by value, so MathRoutines.NB changes only this copy
        /// through ref and the caller's rectangle stays as it was; the changed copy is returned.
        /// </summary>
        internal static RectangleF Normalized(this RectangleF rect)
        {
            MathRoutines.NB(ref rect);
            return rect;
        }
        internal static Arction.RenderingDefinitions.PointFloat SizeAsPoint(this RectangleF rect)
        {
            return new Arction.RenderingDefinitions.PointFloat(rect.Width, rect.Height);
        }
        internal static Arction.RenderingDefinitions.PointFloat HalfSize(this RectangleF rect)
        {
            return new Arction.RenderingDefinitions.PointFloat(rect.Width/2f, rect.Height/2f);
        }
        /// <summary>
        /// Center is half the size added to the top-left corner, so (10, 20, 100, 40) gives (60,
        /// 40).
        /// </summary>
        internal static Arction.RenderingDefinitions.PointFloat Center(this RectangleF rect)
        {
            return new Arction.RenderingDefinitions.PointFloat(rect.Width/2f + rect.Left, rect.Height/2f + rect.Top);
        }
        /// <summary>
        /// Squared Euclidean distance without the square root, enough for comparing distances. An
        /// offset of (3, 4) gives 25.
        /// </summary>
        public static double DistanceSquareTo(this PointFloat from, PointFloat dest)
        {
            return Math.Pow((dest.X-from.X), 2) + Math.Pow((dest.Y-from.Y), 2);
        }
        /// <summary>
        /// Forwards to DistanceSquareTo; Nearest calls this name.
        /// </summary>
        internal static double DistanceCbSquareTo(this PointFloat from, PointFloat dest)
        {
            return from.DistanceSquareTo(dest);
        }
        /// <summary>
        /// Insets each side by margin: val is Math.Max(margin, margin - Width/2), and for a
        /// non-negative width the second term is never larger, so val equals margin. Example: (0,
        /// 0, 100, 50) with margin 10 gives (10, 10, 80, 30). A margin of 30 on that height leaves
        /// a height of 50 - 60 = -10.
        /// </summary>
        internal static RectangleF Deflate(this RectangleF rect, double margin)
        {
            var val = (float)Math.Max(margin, margin - rect.Width/2f);
            var val2 = (float)Math.Max(margin, margin - rect.Height/2f);
            return new RectangleF(rect.X + val, rect.Y + val2, rect.Width - 2f*val, rect.Height - 2f*val2);
        }
        /// <summary>
        /// Same inset as the scalar overload, with margin.X applied to left and right and margin.Y
        /// to top and bottom.
        /// </summary>
        internal static RectangleF Deflate(this RectangleF rect, Arction.RenderingDefinitions.PointFloat margin)
        {
            var val = (float)Math.Max(margin.X, margin.X - rect.Width/2f);
            var val2 = (float)Math.Max(margin.Y, margin.Y - rect.Height/2f);
            return new RectangleF(rect.X + val, rect.Y + val2, rect.Width - 2f*val, rect.Height - 2f*val2);
        }
        /// <summary>
        /// Keeps the size and moves the rectangle so its centre lands on center. Example: size 40
        /// by 20 centred at (100, 50) gets X = 80 and Y = 40. rect is a copy, so only the returned
        /// value moves.
        /// </summary>
        internal static RectangleF CenterAt(this RectangleF rect, Arction.RenderingDefinitions.PointFloat center)
        {
            var var = center - rect.SizeAsPoint()/2;
            rect.X     = var.X;
            rect.Y     = var.Y;
            return rect;
        }
        /// <summary>
        /// Copies X and Y field by field from the rendering layer's PointFloat into the chart's
        /// PointFloat; ToRendering copies the other way, and ToChartPoint and Convert give the same
        /// result as this method.
        /// </summary>
        internal static PointFloat ToChart(this Arction.RenderingDefinitions.PointFloat point)
        {
            return new PointFloat(point.X, point.Y);
        }
        internal static Arction.RenderingDefinitions.PointFloat ToRendering(this PointFloat point)
        {
            return new Arction.RenderingDefinitions.PointFloat(point.X, point.Y);
        }
        internal static PointFloat ToChartPoint(this Arction.RenderingDefinitions.PointFloat point)
        {
            return new PointFloat(point.X, point.Y);
        }
        internal static PointFloat Convert(this Arction.RenderingDefinitions.PointFloat point)
        {
            return point.ToChartPoint();
        }
        /// <summary>
        /// Builds a new array of the same length and converts element by element; a null array
        /// throws when Length is read.
        /// </summary>
        internal static Arction.RenderingDefinitions.PointFloat[] Convert(this PointFloat[] points)
        {
            var array = new Arction.RenderingDefinitions.PointFloat[points.Length];
            
            for(var num = 0; num<points.Length; num++)
                array[num] = points[num].Convert();
            return array;
        }
        /// <summary>
        /// Reads each element through GetValue and unboxes it, so every element must be a
        /// PointFloat or the cast throws InvalidCastException.
        /// </summary>
        internal static Arction.RenderingDefinitions.PointFloat[] Convert(this Array points)
        {
            var array = new Arction.RenderingDefinitions.PointFloat[points.Length];
            
            for(var num = 0; num<points.Length; num++)
                array[num] = ((PointFloat)points.GetValue(num)).Convert();
            return array;
        }
        internal static PointInt ToChart(this Arction.RenderingDefinitions.PointInt point)
        {
            return new PointInt(point.X, point.Y);
        }
        internal static SizeInt ToChart(this Arction.RenderingDefinitions.SizeInt size)
        {
            return new SizeInt(size.Width, size.Height);
        }
        /// <summary>
        /// A null list is ignored. Each IDisposable element is disposed, and an object[] element
        /// has its own disposable members disposed, one level deep only; null members fail the is
        /// test and are skipped. Clear runs only after the loop, so if any Dispose throws, the list
        /// keeps all its entries.
        /// </summary>
        internal static void DisposeItems(this List<object> list)
        {
            if(list==null)
                return;
            
            for(var num = 0; num<list.Count; num++)
            {
                var obj = list[num];
                if(obj is IDisposable)
                    (obj as IDisposable).Dispose();
                else if(obj is object[])
                    foreach(var obj2 in obj as object[])
                        if(obj2 is IDisposable)
                            (obj2 as IDisposable).Dispose();
            }
            list.Clear();
        }
        /// <summary>
        /// The cast through object lets a null reference-type element read as null and be skipped.
        /// A value-type element is boxed, and the boxed copy is disposed. If a Dispose call changes
        /// this same list, the List enumerator throws InvalidOperationException on its next step.
        /// </summary>
        internal static void DisposeItems<T>(this List<T> list) where T:IDisposable
        {
            if(list==null)
                return;
            foreach(T item in list)
            {
                var disposable = (IDisposable)(object)item;
                if(disposable!=null)
                    disposable.Dispose();
            }
            list.Clear();
        }
        /// <summary>
        /// ToArray takes a snapshot first, so Dispose calls that remove items from this list cannot
        /// invalidate the enumeration; the list is emptied afterwards.
        /// </summary>
        internal static void DisposeCopyAndClear<T>(this List<T> list) where T:IDisposable
        {
            if(list==null)
                return;
            list.ToArray().DisposeAll();
            list.Clear();
        }
        /// <summary>
        /// Same loop as DisposeItems&lt;T&gt;, but for any sequence and without clearing anything;
        /// a null sequence is ignored.
        /// </summary>
        internal static void DisposeAll<T>(this IEnumerable<T> items) where T:IDisposable
        {
            if(items==null)
                return;
            foreach(T item in items)
            {
                var disposable = (IDisposable)(object)item;
                if(disposable!=null)
                    disposable.Dispose();
            }
        }
        /// <summary>
        /// Square of side size centred on the point. Example: centre (10, 10) with size 4 gives (8,
        /// 8, 4, 4).
        /// </summary>
        internal static RectangleF ToSquare(this Arction.RenderingDefinitions.PointFloat center, float size)
        {
            float num = size/2f;
            return new RectangleF(center.X-num, center.Y-num, size, size);
        }
        /// <summary>
        /// Passes the arguments on to MathRoutines.V in the order point, value, rect; the
        /// five-argument overload appends value2 and value3.
        /// </summary>
        internal static List<Arction.RenderingDefinitions.PointFloat> GetBoundaryPoints(this RectangleF rect, Arction.RenderingDefinitions.PointFloat point, double value)
        {
            return MathRoutines.V(point, value, rect);
        }
        internal static List<Arction.RenderingDefinitions.PointFloat> GetBoundaryPoints(this RectangleF rect, Arction.RenderingDefinitions.PointFloat point, double value, double value2, double value3)
        {
            return MathRoutines.V(point, value, rect, value2, value3);
        }
        internal static List<Arction.RenderingDefinitions.PointFloat> GetBoundaryPointsBetween(this RectangleF rect, Arction.RenderingDefinitions.PointFloat point, Arction.RenderingDefinitions.PointFloat point2)
        {
            return MathRoutines.T(rect, point, point2);
        }
        /// <summary>
        /// Linear scan for the point closest to target by squared distance. An empty list returns
        /// target itself. The strict &lt; keeps the earlier point on a tie. Example: target (0, 0)
        /// with (3, 4), (1, 1), (-1, 1) gives squared distances 25, 2, 2 and returns (1, 1).
        /// </summary>
        internal static Arction.RenderingDefinitions.PointFloat Nearest(this List<Arction.RenderingDefinitions.PointFloat> points, Arction.RenderingDefinitions.PointFloat target)
        {
            var count = points.Count;
            var pointFloat = target;
            if(count>0)
            {
                pointFloat = points[0];
                double num;
                var num2 = target.DistanceCbSquareTo(pointFloat);
                for(var i = 1; i<count; i++)
                {
                    num = target.DistanceCbSquareTo(points[i]);
                    if(num<num2)
                    {
                        num2        = num;
                        pointFloat = points[i];
                    }
                }
            }
            return pointFloat;
        }
        /// <summary>
        /// Vector3 is a struct, so Normalize changes only this copy and the caller's vector stays
        /// as it was.
        /// </summary>
        internal static Vector3 Normalized(this Vector3 vector)
        {
            vector.Normalize();
            return vector;
        }
        internal static Vector4 Normalized(this Vector4 vector)
        {
            vector.Normalize();
            return vector;
        }
        /// <summary>
        /// The explicit Vector4 to Vector3 conversion keeps X, Y and Z and drops W before
        /// normalizing, so W does not affect the length. Example: (3, 4, 0, 9) gives (0.6, 0.8, 0).
        /// </summary>
        internal static Vector3 ToNormalizedVector3(this Vector4 vector4)
        {
            var vector = (Vector3)vector4;
            vector.Normalize();
            return vector;
        }
        /// <summary>
        /// Passes MathRoutines.UB's result through RadToDeg; AngleTo returns the same UB value
        /// without that conversion.
        /// </summary>
        internal static double AngleDegreesTo(this Vector3 vector, Vector3 other)
        {
            return MathRoutines.UB(vector, other).RadToDeg();
        }
        internal static double AngleTo(this Vector3 vector, Vector3 other)
        {
            return MathRoutines.UB(vector, other);
        }
        internal static bool IsParallelTo(this Vector3 vector, Vector3 other)
        {
            return MathRoutines.VB(vector, other);
        }
        internal static Vector3 CrossWith(this Vector3 vector, Vector3 other)
        {
            return MathRoutines.QB(vector, other);
        }
        /// <summary>
        /// The result depends only on whether chart is null; the second argument does not affect
        /// it.
        /// </summary>
        internal static bool IsValid(this LightningChartUltimate chart, bool ignored = false)
        {
            return chart != null;
        }
        /// <summary>
        /// Extension calls compile to static calls, so this can be invoked on a null reference
        /// without a NullReferenceException, and then nothing happens.
        /// </summary>
        internal static void DisposeSafely(this IDisposable disposable)
        {
            if(disposable!=null)
                disposable.Dispose();
        }
        internal static Arction.RenderingDefinitions.LinePattern Convert(this LinePattern pattern)
        {
            return pattern;
        }
        /// <summary>
        /// Returns 1 for every JF value other than JF.C and 0 for JF.C, so the result can be added
        /// to a count or used as an index. DiffersFromA does the same against JF.A.
        /// </summary>
        internal static int DiffersFromC(this JF value)
        {
            if(value!=JF.C)
                return 1;
            return 0;
        }
        internal static int DiffersFromA(this JF value)
        {
            if(value!=JF.A)
                return 1;
            return 0;
        }
        /// <summary>
        /// Any value other than JF.C becomes JF.C, and JF.C becomes JF.A; two calls on a third
        /// value give JF.A.
        /// </summary>
        internal static JF Toggle(this JF value)
        {
            if(value!=JF.C)
                return JF.C;
            return JF.A;
        }
        internal static Arction.RenderingDefinitions.PointFloat ToPointFloat(this PointIntXY point)
        {
            return new Arction.RenderingDefinitions.PointFloat(point.X, point.Y);
        }
        /// <summary>
        /// Increments the chart's DG field, and a null chart is ignored. DecreaseCounter undoes one
        /// call, and neither method bounds the value.
        /// </summary>
        internal static void IncreaseCounter(this LightningChartUltimate chart)
        {
            if(chart!=null)
                chart.DG++;
        }
        internal static void DecreaseCounter(this LightningChartUltimate chart)
        {
            if(chart!=null)
                chart.DG--;
        }
        /// <summary>
        /// Linear search with item.Equals, so item must not be null. The IComparable constraint is
        /// not used by the comparison.
        /// </summary>
        internal static bool ContainsItem<T>(this T[] array, T item) where T:IComparable
        {
            foreach(T element in array)
                if(item.Equals(element))
                    return true;
            return false;
        }
        /// <summary>
        /// Disposes through chart.m_rd only when the id is 0 or more and both chart and m_rd exist.
        /// The id is set to -1 in every case, so a second call with the same variable disposes
        /// nothing. Example: id 5 disposes texture 5 and leaves the variable at -1.
        /// </summary>
        internal static void DisposeTexture(this LightningChartUltimate chart, ref int textureId)
        {
            if(0<=textureId&&chart!=null&&chart.m_rd!=null)
                chart.m_rd.DisposeTexture(textureId);
            textureId = -1;
        }
        /// <summary>
        /// Compares every pair once with Equals, taking O(n²) time. An empty or one-item list
        /// returns false. Example: [1, 2, 1] finds the match at i = 0, num = 2. A null element at
        /// index i throws when Equals is called on it.
        /// </summary>
        internal static bool HasDuplicates<T>(this List<T> list)
        {
            for(var i = 0; i<list.Count-1; i++)
                for(var num = i+1; num<list.Count; num++)
                    if(list[i].Equals(list[num]))
                        return true;
            return false;
        }
        /// <summary>
        /// Members map by name, except DotsPaletted, which maps to DotsPalettedByValue. Any
        /// unlisted value becomes None.
        /// </summary>
        internal static SurfaceWireframeType3D ToWireframeType3D(this SurfaceWireframeType value)
        {
            switch (value)
            {
                case SurfaceWireframeType.Dots:
                    return SurfaceWireframeType3D.Dots;
                case SurfaceWireframeType.DotsPaletted:
                    return SurfaceWireframeType3D.DotsPalettedByValue;
                case SurfaceWireframeType.DotsSourcePointColored:
                    return SurfaceWireframeType3D.DotsSourcePointColored;
                case SurfaceWireframeType.None:
                    return SurfaceWireframeType3D.None;
                case SurfaceWireframeType.Wireframe:
                    return SurfaceWireframeType3D.Wireframe;
                case SurfaceWireframeType.WireframePalettedByValue:
                    return SurfaceWireframeType3D.WireframePalettedByValue;
                case SurfaceWireframeType.WireframeSourcePointColored:
                    return SurfaceWireframeType3D.WireframeSourcePointColored;
                default:
                    return SurfaceWireframeType3D.None;
            }
        }
        internal static Arction.RenderingDefinitions.PointFloat ToPointFloat(this SharpDX.Vector2 vector)
        {
            return new Arction.RenderingDefinitions.PointFloat(vector.X, vector.Y);
        }
        /// <summary>
        /// Center gives 0.5, Near gives 1.0, and every other value gives 0.0.
        /// </summary>
        internal static double ToFactor(this Alignment alignment)
        {
            if(alignment!=Alignment.Center)
            {
                if(alignment!=Alignment.Near)
                    return 0.0;
                return 1.0;
            }
            return 0.5;
        }
        /// <summary>
        /// Casts to Alignment first. Enum casts keep the underlying number, not the member name, so
        /// this relies on the numbers of YAxisTitleAlignmentHorizontal matching Alignment's;
        /// AlignmentHorizontal below works the same way.
        /// </summary>
        internal static double ToFactor(this YAxisTitleAlignmentHorizontal alignment)
        {
            return alignment.ToAlignment().ToFactor();
        }
        internal static double ToFactor(this AlignmentHorizontal alignment)
        {
            return alignment.ToAlignment().ToFactor();
        }
        internal static Alignment ToAlignment(this YAxisTitleAlignmentHorizontal alignment)
        {
            return (Alignment)alignment;
        }
        internal static Alignment ToAlignment(this AlignmentHorizontal alignment)
        {
            return (Alignment)alignment;
        }
        /// <summary>
        /// Reverse of ToAlignment, again by underlying number.
        /// </summary>
        internal static YAxisTitleAlignmentHorizontal ToYAxisTitleAlignment(this Alignment alignment)
        {
            return (YAxisTitleAlignmentHorizontal)alignment;
        }
        /// <summary>
        /// Divides by 2π, so π radians gives 0.5 turns.
        /// </summary>
        internal static double ToTurns(this double radians)
        {
            return radians/6.283185307179586;
        }
        /// <summary>
        /// Unlike the List&lt;object&gt; overload, this does not look inside nested object[]
        /// elements and does not clear the array, so its references to disposed items remain.
        /// </summary>
        internal static void DisposeItems(this object[] array)
        {
            if(array==null)
                return;
            for(var num = 0; num<array.Length; num++)
            {
                var obj = array[num];
                if(obj is IDisposable)
                    (obj as IDisposable).Dispose();
            }
        }
        /// <summary>
        /// Calls QEC on each item in list order; a null list is ignored.
        /// </summary>
        internal static void ApplyAll<T>(this IList<T> items) where T:YB
        {
            if(items==null)
                return;
            foreach(T item in items)
                ((YB)(object)item).QEC();
        }
        /// <summary>
        /// Exact floating-point equality on both coordinates. Points that differ only by rounding
        /// are not the same, and a NaN coordinate never matches.
        /// </summary>
        internal static bool IsSameAs(this SeriesPoint point, SeriesPoint other)
        {
            if(point.X==other.X)
                return point.Y==other.Y;
            return false;
        }
        internal static bool IsSameAs(this PointDouble2D point, PointDouble2D other)
        {
            if(point.X==other.X)
                return point.Y==other.Y;
            return false;
        }
        /// <summary>
        /// Squared distance without the root. (0, 0) to (1, 2) gives 5.
        /// </summary>
        internal static double SquaredDistanceTo(this SeriesPoint point, SeriesPoint other)
        {
            return Math.Pow(point.X-other.X, 2.0) + Math.Pow(point.Y-other.Y, 2.0);
        }
        internal static double SquaredDistanceTo(this PointDouble2D point, PointDouble2D other)
        {
            return Math.Pow(point.X-other.X, 2.0) + Math.Pow(point.Y-other.Y, 2.0);
        }
        /// <summary>
        /// A null list returns an empty array. Above 200 items the copy runs in Parallel.For with
        /// NE.I as options, and each iteration writes only its own slot. A failed cast there
        /// arrives wrapped in an AggregateException, while the sequential path throws
        /// InvalidCastException directly.
        /// </summary>
        internal static T[] ToTypedArray<T>(this IList list)
        {
            if(list==null)
                return new T[0];
            var count = list.Count;
            var ts = new T[count];
            if(count>200)
                Parallel.For(0, count, NE.I, delegate(int index)
                                             {
                                                 ts[index] = (T)list[index];
                                             });
            else
                for(var i = 0; i<count; i++)
                    ts[i] = (T)list[i];
            return ts;
        }
        /// <summary>
        /// None, Auto and AutoPreferD11 accept any other type except None. The remaining five
        /// types, AutoPreferD9 included, accept only an exact match. Examples: Auto with
        /// HardwareOnlyD9 is true, and AutoPreferD9 with AutoPreferD11 is false. A value outside
        /// the enum's members throws ArgumentException.
        /// </summary>
        internal static bool IsCompatibleWith(this RendererDeviceType type, RendererDeviceType other)
        {
            switch (type)
            {
                case RendererDeviceType.None:
                case RendererDeviceType.Auto:
                case RendererDeviceType.AutoPreferD11:
                    return other != RendererDeviceType.None;
                case RendererDeviceType.AutoPreferD9:
                case RendererDeviceType.HardwareOnlyD11:
                case RendererDeviceType.HardwareOnlyD9:
                case RendererDeviceType.SoftwareOnlyD11:
                case RendererDeviceType.SoftwareOnlyD9:
                    return other == type;
            }
            throw new ArgumentException(HM.C(6408));
        }
        /// <summary>
        /// A null list returns an empty array; otherwise each warning is cast one to one into a new
        /// array of the same order.
        /// </summary>
        internal static EngineWarning[] ToEngineWarnings(this List<Arction.RenderingDefinitions.EngineWarning> warnings)
        {
            if(warnings==null)
                return new EngineWarning[0];
            var count = warnings.Count;
            var array = new EngineWarning[count];
            for(var i = 0; i<count; i++)
                array[i] = (EngineWarning)warnings[i];
            return array;
        }
        /// <summary>
        /// antiAliasFactor and HeadlessMode come from properties and the rest from the options' m_
        /// fields, copied one to one.
        /// </summary>
        internal static EngineInitSettings ToEngineInitSettings(this RenderOptionsCommon options)
        {
            return new EngineInitSettings
                   {
                       antiAliasFactor = options.AntiAliasLevel,
                       D2DEnabled = options.m_bD2DEnabled,
                       fontQuality = options.m_fontsQuality,
                       forceDeviceCreateOnResize = options.m_bForceDeviceCreateOnResize,
                       gpuPreference = options.m_gpuPreference,
                       HeadlessMode = options.HeadlessMode,
                       waitForVSync = options.m_bVSync
                   };
        }
        /// <summary>
        /// Checks the index first, so a bad index throws IndexOutOfRangeException before the list
        /// is touched. The item is removed before Dispose runs, so the list no longer holds it even
        /// if Dispose throws.
        /// </summary>
        public static void RemoveAndDispose<T>(this IList<T> list, int i) where T : IDisposable
        {
            if (i >= list.Count || i < 0)
                throw new IndexOutOfRangeException(HM.C(6473));
            var temp = list[i];
            list.RemoveAt(i);
            temp.Dispose();
        }
        /// <summary>
        /// Same order of removal then disposal, but only an IDisposable element is disposed; a null
        /// or plain element is just removed.
        /// </summary>
        public static void RemoveAndDispose(this IList list, int i)
        {
            if (i >= list.Count || i < 0)
                throw new IndexOutOfRangeException(HM.C(6473));
            var temp = list[i];
            list.RemoveAt(i);
            if (temp is IDisposable)
                (temp as IDisposable).Dispose();
        }
        internal static Rectangle ToPlatformRectangle(this Rectangle rect)
        {
            return rect;
        }
        /// <summary>
        /// Starts from a new IE and lets FillShapeInfo set its fields through ref.
        /// </summary>
        internal static IE ToShapeInfo(this PointShapeStyle style)
        {
            var ie = new IE();
            style.FillShapeInfo(ref ie);
            return ie;
        }
        /// <summary>
        /// A null info gets a new IE, and the caller's variable receives it through ref. Every
        /// copied field is then overwritten from the style, so no earlier value survives in those
        /// fields.
        /// </summary>
        internal static void FillShapeInfo(this PointShapeStyle style, ref IE info)
        {
            if(info==null)
                info = new IE();
            info.AB    = style.m_bAntialiasing;
            info.Q     = style.m_bitmapImage;
            info.T     = style.m_btBitmapAlphaLevel;
            info.V     = style.m_bUseImageSize;
            info.F     = style.m_color1;
            info.H     = style.m_color2;
            info.I     = style.m_color3;
            info.U     = style.m_colorBitmapImageTint;
            info.O     = style.m_colorBorder;
            info.L     = style.m_enumGradientFill;
            info.K     = style.m_enumLinearGradientDirection;
            info.P     = style.m_enumShape;
            info.J     = style.m_fAngle;
            info.BB    = style.m_fBodyThickness;
            info.M     = style.m_fBorderWidth;
            info.C     = style.m_fHeight;
            info.A     = style.m_fWidth;
            info.CB    = style.JP;
            info.DB    = style.KP;
        }
        internal static Vector3 ToVector3(this PointFloatXYZ point)
        {
            return new Vector3(point.m_fX, point.m_fY, point.m_fZ);
        }
        internal static Vector2 ToVector2(this PointInt point)
        {
            return new Vector2(point.X, point.Y);
        }
        internal static Double2 ToDouble2(this PointInt point)
        {
            return new Double2(point.X, point.Y);
        }
        /// <summary>
        /// PB.A truncates toward zero, so (2.7, -2.7) gives (2, -2). PB.H uses Math.Round's default
        /// to-even rounding, so 2.5 gives 2, 3.5 gives 4 and 2.7 gives 3. Every other PB value
        /// throws NotImplementedException.
        /// </summary>
        internal static PointInt ToPointInt(this Double2 value, PB rounding)
        {
            switch(rounding)
            {
                case PB.A:
                    return new PointInt((int)value.X, (int)value.Y);
                case PB.H:
                    return new PointInt((int)Math.Round(value.X), (int)Math.Round(value.Y));
            }
            throw new NotImplementedException(HM.C(6544));
        }
        /// <summary>
        /// Each double is narrowed to float, losing digits past float precision.
        /// </summary>
        internal static Vector2 ToVector2(this Double2 value)
        {
            return new Vector2((float)value.X, (float)value.Y);
        }
        /// <summary>
        /// Colours are packed with ToArgb, the gradient direction is cast by number into the
        /// rendering enum, and textureID is taken from style.J.
        /// </summary>
        internal static PointShapeData ToPointShapeData(this PointShapeStyle style)
        {
            return new PointShapeData
                   {
                       angle                = style.m_fAngle,
                       antialiasing         = style.m_bAntialiasing,
                       bodyThickness        = style.m_fBodyThickness,
                       borderWidth          = style.m_fBorderWidth,
                       color1               = style.m_color1.ToArgb(),
                       color2               = style.m_color2.ToArgb(),
                       color3               = style.m_color3.ToArgb(),
                       colorBitmapTint      = style.m_colorBitmapImageTint.ToArgb(),
                       colorBorder          = style.m_colorBorder.ToArgb(),
                       gradientDirection    = (Arction.RenderingDefinitions.Direction)style.m_enumLinearGradientDirection,
                       gradientFillPoint    = style.m_enumGradientFill,
                       height               = style.m_fHeight,
                       shape                = style.m_enumShape,
                       textureID            = style.J,
                       width                = style.m_fWidth
                   };
        }
        /// <summary>
        /// Starts from default(PointShapeData). When m_shape2D is null every 2D field stays at its
        /// default. Size3D is set only when m_size exists, while the 3D shape, detail level and
        /// rotation are always copied.
        /// </summary>
        internal static PointShapeData ToPointShapeData(this PointStyle3D style)
        {
            var result = default(PointShapeData);
            if(style.m_shape2D!=null)
                result = style.m_shape2D.ToPointShapeData();
            result.DetailLevel = style.m_iDetailLevel;
            result.Shape3D     = style.m_shape;
            result.ShapeType   = style.m_shapeType;
            if(style.m_size!=null)
                result.Size3D = new SizeFloat3D(style.m_size.m_fWidth, style.m_size.m_fHeight, style.m_size.m_fDepth);
            result.RotateX = style.m_rotation.m_fX;
            result.RotateY = style.m_rotation.m_fY;
            result.RotateZ = style.m_rotation.m_fZ;
            return result;
        }
        /// <summary>
        /// Fills the same fields as the PointShapeStyle overload from an IE, except that shape and
        /// texture id come from the arguments.
        /// </summary>
        internal static PointShapeData ToPointShapeData(this IE info, Shape shape, int textureId)
        {
            return new PointShapeData
                   {
                       angle                = info.J,
                       antialiasing         = info.AB,
                       bodyThickness        = info.BB,
                       borderWidth          = info.M,
                       color1               = info.F.ToArgb(),
                       color2               = info.H.ToArgb(),
                       color3               = info.I.ToArgb(),
                       colorBitmapTint      = info.U.ToArgb(),
                       colorBorder          = info.O.ToArgb(),
                       gradientDirection    = (Arction.RenderingDefinitions.Direction)info.K,
                       gradientFillPoint    = info.L,
                       height               = info.C,
                       shape                = shape,
                       textureID            = textureId,
                       width                = info.A
                   };
        }
        /// <summary>
        /// True only when all four sides are 0; Padding(0, 0, 0, 1) gives false.
        /// </summary>
        internal static bool IsZero(System.Windows.Forms.Padding padding)
        {
            if(padding.Left==0&&padding.Right==0&&padding.Top==0)
                return padding.Bottom==0;
            return false;
        }
        internal static Vector3 ToVector3(this PointFloat3D point)
        {
            return new Vector3(point.X, point.Y, point.Z);
        }
        /// <summary>
        /// Horizontal total in X and vertical total in Y. new Padding(1, 2, 3, 4), which is left,
        /// top, right, bottom, gives (4, 6).
        /// </summary>
        internal static Arction.RenderingDefinitions.PointFloat TotalSize(this System.Windows.Forms.Padding padding)
        {
            return new Arction.RenderingDefinitions.PointFloat(padding.Left+padding.Right, padding.Top+padding.Bottom);
        }
        /// <summary>
        /// Float division: a height of 0 gives infinity, or NaN when the width is 0 too.
        /// </summary>
        internal static float AspectRatio(this RectangleF rect)
        {
            return rect.Width/rect.Height;
        }
        /// <summary>
        /// The Graph positions map to the matching Segment positions, and the others map by the
        /// same name. An unknown value becomes Manual.
        /// </summary>
        internal static LegendBoxPositionXY ToLegendBoxPositionXY(this LegendBoxPosition position)
        {
            switch(position)
            {
                case LegendBoxPosition.BottomCenter:
                    return LegendBoxPositionXY.BottomCenter;
                case LegendBoxPosition.BottomLeft:
                    return LegendBoxPositionXY.BottomLeft;
                case LegendBoxPosition.BottomRight:
                    return LegendBoxPositionXY.BottomRight;
                case LegendBoxPosition.GraphBottomCenter:
                    return LegendBoxPositionXY.SegmentBottomCenter;
                case LegendBoxPosition.GraphBottomLeft:
                    return LegendBoxPositionXY.SegmentBottomLeft;
                case LegendBoxPosition.GraphBottomRight:
                    return LegendBoxPositionXY.SegmentBottomRight;
                case LegendBoxPosition.GraphLeftMarginCenter:
                    return LegendBoxPositionXY.SegmentLeftMarginCenter;
                case LegendBoxPosition.GraphRightMarginCenter:
                    return LegendBoxPositionXY.SegmentRightMarginCenter;
                case LegendBoxPosition.GraphTopCenter:
                    return LegendBoxPositionXY.SegmentTopCenter;
                case LegendBoxPosition.GraphTopLeft:
                    return LegendBoxPositionXY.SegmentTopLeft;
                case LegendBoxPosition.GraphTopRight:
                    return LegendBoxPositionXY.SegmentTopRight;
                case LegendBoxPosition.LeftCenter:
                    return LegendBoxPositionXY.LeftCenter;
                case LegendBoxPosition.Manual:
                    return LegendBoxPositionXY.Manual;
                case LegendBoxPosition.RightCenter:
                    return LegendBoxPositionXY.RightCenter;
                case LegendBoxPosition.TopCenter:
                    return LegendBoxPositionXY.TopCenter;
                case LegendBoxPosition.TopLeft:
                    return LegendBoxPositionXY.TopLeft;
                case LegendBoxPosition.TopRight:
                    return LegendBoxPositionXY.TopRight;
                default:
                    return LegendBoxPositionXY.Manual;
            }
        }
        /// <summary>
        /// A null chart returns null without calling ChartTools; otherwise the options, chart, path
        /// and file name go through unchanged, and path and fileName may be null.
        /// </summary>
        public static string GatherApplicationInformation(this LightningChartUltimate chart, ChartTools.GatherDataOptions options, string path = null, string fileName = null)
        {
            if (chart != null)
            {
                return ChartTools.GatherApplicationInformation(options, chart, path, fileName);
            }

            return null;
        }

        // Second names that the chart's classes (of several builds) call these helpers by, written from their calls:
        // a check that an owner is there, disposing of one resource or of a list's items, shape data of a point
        // style, colour blends, alignment factors, texture release and point conversions.

        internal static bool SB(object owner, bool ignored = false) { return owner != null; }
        /// <summary>
        /// Like SB, each of these returns only whether owner is null, whatever its name; the flag
        /// never affects the result.
        /// </summary>
        internal static bool IsAlive(object owner, bool ignored = false) { return owner != null; }
        internal static bool ItemHasActiveAction(object owner, bool ignored = false) { return owner != null; }
        internal static bool IsVerificationEnabled(object owner, bool ignored = false) { return owner != null; }
        internal static bool IsInVisualTree(object owner, bool ignored = false) { return owner != null; }
        internal static bool CalcNeedUpdateGraphics(object owner, bool ignored = false) { return owner != null; }
        internal static bool IsMessageReportingEnabled(object owner, bool ignored = false) { return owner != null; }
        internal static bool CanReport(object owner, bool ignored = false) { return owner != null; }
        internal static bool ThisOrObject(object owner, bool ignored = false) { return owner != null; }
        internal static bool IsXAxisScrollGraphMode(object owner, bool ignored = false) { return owner != null; }
        internal static bool IsVisible(object owner, bool ignored = false) { return owner != null; }
        internal static bool SafeEndUpdateInvoke(object owner, bool ignored = false) { return owner != null; }

        /// <summary>Disposes of the item when it is disposable (null is left alone).</summary>
        internal static void TB(this object item)
        {
            // as gives null both for a null item and for a non-disposable one, so a single check
            // covers both.
            IDisposable disposable = item as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
        /// <summary>
        /// Each of these forwards to TB, so all of them ignore null and non-disposable items alike.
        /// </summary>
        internal static void DisposeDrawData(object item) { TB(item); }
        internal static void DisposeIfNotNull(this object item) { TB(item); }
        internal static void DisposeObject(object item) { TB(item); }
        internal static void SafeDispose(object item) { TB(item); }
        internal static void DisposeSafe(object item) { TB(item); }

        /// <summary>Disposes of each disposable item of the list and empties it (a null list is left alone).</summary>
        internal static void FB<T>(this IList<T> list)
        {
            if (list == null)
                return;
            // TB takes object, so a value-type item is boxed before the IDisposable test.
            foreach (T item in list)
                TB(item);
            // A read-only list, such as an array seen as IList<T>, has its items disposed but is
            // not cleared, since Clear on it would throw NotSupportedException.
            if (!list.IsReadOnly)
                list.Clear();
        }
        /// <summary>
        /// Each of these forwards to FB, so all dispose the items and then clear any list that is
        /// not read-only.
        /// </summary>
        internal static void DisposeAllAndClear<T>(IList<T> list) { FB(list); }
        internal static void ClearAndDisposeAll<T>(IList<T> list) { FB(list); }
        internal static void Clear_Dipose<T>(IList<T> list) { FB(list); }
        /// <summary>
        /// Takes a single DrawData rather than a list and disposes it through TB.
        /// </summary>
        internal static void Clear_Dipose(DrawData drawData) { TB(drawData); }
        /// <summary>Disposes of the list's disposable items and empties it.</summary>
        internal static void FreeMem<T>(this List<T> list) { FB(list); }
        /// <summary>
        /// Convert.ToInt32 returns the enum's underlying number and throws OverflowException when
        /// that number does not fit an int.
        /// </summary>
        internal static int ToIndex(Enum value) { return System.Convert.ToInt32(value); }
        internal static void Clear_DIPose<T>(this IList<T> list) { FB(list); }
        internal static void FreeContentAndClear<T>(IList<T> list) { FB(list); }
        internal static void DeleteAllFromList<T>(IList<T> list) { FB(list); }
        internal static void ClearIfNotNull<T>(IList<T> list) { FB(list); }
        internal static void ClearList<T>(IList<T> list) { FB(list); }
        internal static void RemoveAndDisposeItems<T>(IList<T> list) { FB(list); }
        internal static void JC<T>(IList<T> list) { FB(list); }

        /// <summary>Whether the sequence holds the value.</summary>
        internal static bool AC<T>(this IEnumerable<T> items, T value)
        {
            // A null sequence gives false. EqualityComparer<T>.Default handles null items and a
            // null value without throwing, unlike ContainsItem's item.Equals.
            if (items == null)
                return false;
            foreach (T item in items)
                if (EqualityComparer<T>.Default.Equals(item, value))
                    return true;
            return false;
        }

        /// <summary>
        /// These forward to ToShapeInfo and ToPointShapeData, so they give the same results.
        /// </summary>
        internal static IE SC(PointShapeStyle style) { return style.ToShapeInfo(); }
        internal static PointShapeData XC(this PointShapeStyle style) { return style.ToPointShapeData(); }
        internal static PointShapeData ToShapeDefinition(PointShapeStyle style) { return style.ToPointShapeData(); }
        internal static PointShapeData ToShapeData(PointShapeStyle style) { return style.ToPointShapeData(); }

        /// <summary>
        /// Both forward to BlendArgb, so positionPercents is likewise left unclamped.
        /// </summary>
        internal static int A(int colorFrom, int colorTo, double positionPercents) { return colorFrom.BlendArgb(colorTo, positionPercents); }
        internal static int CalculateGradientArgb(int colorFrom, int colorTo, double positionPercents) { return colorFrom.BlendArgb(colorTo, positionPercents); }
        /// <summary>
        /// unchecked reinterprets the bits instead of throwing on overflow, so 0xFF000000 becomes
        /// -16777216, which is opaque black.
        /// </summary>
        internal static Color ArgbToColor(uint argb) { return Color.FromArgb(unchecked((int)argb)); }
        internal static Color ArgbToColor(int argb) { return Color.FromArgb(argb); }

        /// <summary>
        /// Forwarders to ToAlignment, ToFactor, ToWireframeType3D, ToModifierKeys, ToPointInt and
        /// Convert, with identical results.
        /// </summary>
        internal static Alignment GC(YAxisTitleAlignmentHorizontal alignment) { return alignment.ToAlignment(); }
        internal static double FC(Alignment alignment) { return alignment.ToFactor(); }
        internal static SurfaceWireframeType3D DC(SurfaceWireframeType value) { return value.ToWireframeType3D(); }
        internal static SurfaceWireframeType3D ToWireframeType(SurfaceWireframeType value) { return value.ToWireframeType3D(); }
        internal static NB K(Keys keys) { return keys.ToModifierKeys(); }
        internal static PointInt WC(Double2 value, PB rounding) { return value.ToPointInt(rounding); }
        internal static Arction.RenderingDefinitions.LinePattern ToLinePattern(LinePattern pattern) { return pattern.Convert(); }

        /// <summary>
        /// Each forwards to DisposeTexture, so a null chart is tolerated and the id still ends at
        /// -1.
        /// </summary>
        internal static void ReleaseBitmapTexture(LightningChartUltimate chart, ref int textureId) { chart.DisposeTexture(ref textureId); }
        internal static void FreeResource(LightningChartUltimate chart, ref int textureId) { chart.DisposeTexture(ref textureId); }
        internal static void DeleteTexture(LightningChartUltimate chart, ref int textureId) { chart.DisposeTexture(ref textureId); }
        internal static void DeleteTextureIfExists(LightningChartUltimate chart, ref int textureId) { chart.DisposeTexture(ref textureId); }

        internal static Arction.RenderingDefinitions.PointFloat GetCenter(RectangleF rect) { return rect.Center(); }
        /// <summary>
        /// GetSizeVector and GetDiagonal return the same (Width, Height) vector.
        /// </summary>
        internal static Vector2 GetSizeVector(RectangleF rect) { return new Vector2(rect.Width, rect.Height); }
        internal static Vector2 GetDiagonal(RectangleF rect) { return new Vector2(rect.Width, rect.Height); }
        internal static Arction.RenderingDefinitions.PointFloat SizeAsVector(RectangleF rect) { return rect.SizeAsPoint(); }
        internal static RectangleF Shrink(RectangleF rect, double margin) { return rect.Deflate(margin); }
        /// <summary>
        /// Moves the rectangle by offset and keeps its size; ChangeLocation instead puts the
        /// top-left corner at location.
        /// </summary>
        internal static RectangleF OffsetBy(RectangleF rect, Arction.RenderingDefinitions.PointFloat offset)
        {
            return new RectangleF(rect.X + offset.X, rect.Y + offset.Y, rect.Width, rect.Height);
        }
        internal static RectangleF ChangeLocation(RectangleF rect, Arction.RenderingDefinitions.PointFloat location)
        {
            return new RectangleF(location.X, location.Y, rect.Width, rect.Height);
        }
        /// <summary>
        /// True Euclidean distance with the square root, unlike the squared helpers above. (0, 0)
        /// to (3, 4) gives 5.
        /// </summary>
        internal static double GetDistance(Double2 from, Double2 to)
        {
            double dx = to.X - from.X, dy = to.Y - from.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
        internal static Arction.RenderingDefinitions.PointFloat XB(this PointIntXY point) { return point.ToPointFloat(); }

        // The rendering engine's calls as the chart's drawing code makes them (an image, the chart's own enums,
        // System.Drawing rectangles and colours, draw data held as object): each converts its arguments and calls
        // the engine's member of 006's contract.

        internal static DrawData MakeRectListDrawData(this IRenderingEngine engine, RectangleF[] rectangles, ColorRD color, ColorRD colorGradient, Direction gradientDirection, float borderWidth, ColorRD borderColor)
        {
            // A null array stays null; otherwise each RectangleF is cast to RectangleRD. The
            // Direction value crosses into the rendering enum by number.
            RectangleRD[] rects = rectangles == null ? null : Array.ConvertAll(rectangles, r => (RectangleRD)r);
            return engine.MakeRectListDrawData(rects, color, colorGradient, (Arction.RenderingDefinitions.Direction)gradientDirection, borderWidth, borderColor);
        }

        internal static void DrawRotatedString(this IRenderingEngine engine, string text, Arction.RenderingDefinitions.PointFloat location, Arction.RenderingDefinitions.PointFloat anchor, SharedFont font, ColorRD color, double angle, ref RectangleF rectTextMeasured)
        {
            // A ref argument must be a variable of the exact parameter type, so the rectangle goes
            // through a RectangleRD local and the measured result is written back after the call.
            RectangleRD measured = rectTextMeasured;
            engine.DrawRotatedString(text, location, anchor, font, color, angle, ref measured);
            rectTextMeasured = measured;
        }

        internal static DrawData CombineDrawData(this IRenderingEngine engine, List<object> listDD, float oldShiftX, bool isMiteredThickPolyLine)
        {
            // ConvertAll with as turns any entry that is not DrawData into null in the same
            // position, so indices line up with listDD. A null listDD throws.
            return engine.CombineDrawData(listDD.ConvertAll(item => item as DrawData), oldShiftX, isMiteredThickPolyLine);
        }

        internal static DrawData ShiftDataX(this IRenderingEngine engine, List<object> listDD, float oldShiftX)
        {
            return engine.ShiftDataX(listDD.ConvertAll(item => item as DrawData), oldShiftX);
        }

        internal static void MakeTriangleDrawData(this IRenderingEngine engine, ref DrawData drawData, Arction.RenderingDefinitions.PointFloat[] points, Color[] colors, bool clockwise)
        {
            // drawData passes straight through by ref; only the colours are converted, and a null
            // colour array stays null.
            engine.MakeTriangleDrawData(ref drawData, points, colors == null ? null : Array.ConvertAll(colors, c => (ColorRD)c), clockwise);
        }

        internal static DrawData MakePointDrawData(this IRenderingEngine engine, Arction.RenderingDefinitions.PointFloat[] points, Color[] colors)
        {
            return engine.MakePointDrawData(points, colors == null ? null : Array.ConvertAll(colors, c => (ColorRD)c));
        }

        internal static void UpdatePointShapeDrawData(this IRenderingEngine engine, ref object drawData, int x, int y, PointShapeData pointShapeData)
        {
            // An object that is not DrawData goes in as null, and whatever the engine leaves in
            // the local then replaces the caller's object.
            DrawData dd = drawData as DrawData;
            engine.UpdatePointShapeDrawData(ref dd, x, y, pointShapeData);
            drawData = dd;
        }

        internal static void Initialize3DAxisDrawData(this IRenderingEngine engine, int axisColor, int nibColorBegin, int nibColorEnd, int axisVertexCount, bool reversed, out object ddAxis, out object ddNibBegin, out object ddNibEnd)
        {
            // The engine's out parameters are typed DrawData, so they land in locals first and are
            // then stored into the object outs.
            DrawData axis, nibBegin, nibEnd;
            engine.Initialize3DAxisDrawData(axisColor, nibColorBegin, nibColorEnd, axisVertexCount, reversed, out axis, out nibBegin, out nibEnd);
            ddAxis = axis;
            ddNibBegin = nibBegin;
            ddNibEnd = nibEnd;
        }

        internal static bool DrawWithVertexBufferData(this IRenderingEngine engine, object vertexBuffer, object drawDataContainingType, int vertexStrideSize)
        {
            // vertexBuffer passes through as object; drawDataContainingType becomes null when it
            // is not a DrawData.
            return engine.DrawWithVertexBufferData(vertexBuffer, drawDataContainingType as DrawData, vertexStrideSize);
        }

        internal static void SetSamplerState(this IRenderingEngine engine, int sampler, SamplerState state, BitmapSmoothing value)
        {
            // BitmapSmoothing reaches TextureFilter by its underlying number, so the two enums'
            // values must line up.
            engine.SetSamplerState(sampler, state, (TextureFilter)(int)value);
        }

        internal static void MakeCircleSectorDrawData(this IRenderingEngine engine, Arction.RenderingDefinitions.PointFloat center, double beginAngle, double endAngle, double angleIncInner, double angleIncOuter, double radius, ColorRD colorInner, ColorRD colorOuter, double thickness, ref Arction.RenderingDefinitions.PointFloat[] borderLinePoints, ref RectangleF drawArea, ref object drawData)
        {
            // Both ref arguments of mismatched types are bridged through locals and written back
            // after the call; borderLinePoints already has the right type and passes straight
            // through.
            RectangleRD area = drawArea;
            DrawData dd = drawData as DrawData;
            engine.MakeCircleSectorDrawData(center, beginAngle, endAngle, angleIncInner, angleIncOuter, radius, colorInner, colorOuter, thickness, ref borderLinePoints, ref area, ref dd);
            drawArea = area;
            drawData = dd;
        }

        internal static RectangleRD DrawRotatedBorder(this IRenderingEngine engine, RectangleRD rect, Arction.RenderingDefinitions.PointFloat anchor, double angle, BorderType borderStyle, float borderWidth, ColorRD colorBorderStart, ColorRD colorBorderStop)
        {
            // The chart's BorderType is cast by number to the rendering layer's BorderType;
            // DrawRotatedRectBordered below casts Direction the same way.
            return engine.DrawRotatedBorder(rect, anchor, angle, (Arction.RenderingDefinitions.BorderType)borderStyle, borderWidth, colorBorderStart, colorBorderStop);
        }

        internal static RectangleRD DrawRotatedRectBordered(this IRenderingEngine engine, Arction.RenderingDefinitions.PointFloat anchor, Arction.RenderingDefinitions.PointFloat location, SizeFloat size, ColorRD colorStart, ColorRD colorStop, Direction fillDirection, double angle, BorderType borderStyle, float borderWidth, ColorRD colorBorderStart, ColorRD colorBorderStop)
        {
            return engine.DrawRotatedRectBordered(anchor, location, size, colorStart, colorStop, (Arction.RenderingDefinitions.Direction)fillDirection, angle, (Arction.RenderingDefinitions.BorderType)borderStyle, borderWidth, colorBorderStart, colorBorderStop);
        }

        /// <summary>The colour as the engine's effect parameters take it (channels 0 to 1).</summary>
        internal static Color4 ToColor4(Color color)
        {
            // Color4 takes red, green, blue, alpha in that order, each divided by 255. Example: (R
            // 255, G 128, B 0, A 255) gives (1, about 0.502, 0, 1).
            return new Color4(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
        }
    }
}
