/*
 * Collects extension helpers that convert between the library's own geometry, font and quality
 * types, WPF Rect and the SharpDX Direct2D, DirectWrite and Direct3D 11 types. Several helpers
 * scale values by DpiHelper's X and Y factors to move between DirectX pixels and
 * device-independent units. The text layout helpers add DirectWrite overhang metrics to the layout
 * size, which gives the full painted extent of the glyphs. Other helpers compare depth-stencil
 * descriptions field by field, give null-tolerant disposal and build a font identity value from a
 * SharedFont.
 */
using System;
using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Direct2D1 = SharpDX.Direct2D1;
using DirectWrite = SharpDX.DirectWrite;
using System.Windows;
using System.Diagnostics;

namespace Arction.RenderingEngine11
{
	static partial class RenderingEngine11_Extension
	{
		/// <summary>
		/// Returns false if either array is null, so two null arrays do not count as equal.
		/// Otherwise the elements are compared pairwise with IEquatable Equals.
		/// </summary>
		internal static bool SequenceEqual<T>(this T[] array1, T[] array2) where T : IEquatable<T>
		{
			if (array1 == null || array2 == null) return false;
			if (array1.Length != array2.Length) return false;
			for (int i = 0; i < array1.Length; i++)
				if (!array1[i].Equals(array2[i])) return false;
			return true;
		}
		internal static SharpDX.Vector2 ToSharpDX(this PointFloat p)
		{
			return new SharpDX.Vector2(p.X, p.Y);
		}
		internal static PointFloat ToRD(this SharpDX.Vector2 p)
		{
			return new PointFloat(p.X, p.Y);
		}
		internal static Direct2D1.TextAntialiasMode ToDX(this FontsRenderingQuality quality)
		{
			// Any value other than High, Low or Mid throws NotImplementedException.
			switch (quality)
			{
				case FontsRenderingQuality.High:
					{
						return Direct2D1.TextAntialiasMode.Cleartype;
					}
				case FontsRenderingQuality.Low:
					{
						return Direct2D1.TextAntialiasMode.Aliased;
					}
				case FontsRenderingQuality.Mid:
					{
						return Direct2D1.TextAntialiasMode.Default;
					}
				default:
					{
						throw new NotImplementedException("Unknown mode");
					}
			}
		}
		/// <summary>
		/// Compares if two normalized rectangles are equal.
		/// (Floating point error is acknowledged)
		/// </summary>
		internal static bool CompareEqual(this RectangleRD r1, RectangleRD r2)
		{
			// Each of X, Y, Width and Height must differ by less than 0.0001. This absolute
			// tolerance fits normalized 0 to 1 coordinates, not pixel values.
			float error = 0.0001f;
			return Math.Abs(r1.Width - r2.Width) < error && Math.Abs(r1.Height - r2.Height) < error && Math.Abs(r1.X - r2.X) < error && Math.Abs(r1.Y - r2.Y) < error;
		}
		/// <summary>
		/// Gets height of text layout + glyph overhangs
		/// </summary>
		internal static float CalculatedHeightMetrics(this DirectWrite.TextLayout l, bool useDirectXPixels = true)
		{
			// Example: a layout height of 20 with top overhang 2 and bottom overhang 1 gives 23.
			// When useDirectXPixels is false, the result is scaled by a DpiHelper factor.
			return (l.Metrics.LayoutHeight + l.OverhangMetrics.Top + l.OverhangMetrics.Bottom) * (useDirectXPixels ? 1 : DpiHelper.DpiXFactor);
		}
		/// <summary>
		/// Gets width of text layout + glyph overhangs
		/// </summary>
		internal static float CalculatedWidthMetrics(this DirectWrite.TextLayout l, bool useDirectXPixels = true)
		{
			return (l.Metrics.LayoutWidth + l.OverhangMetrics.Left + l.OverhangMetrics.Right) * (useDirectXPixels ? 1 : DpiHelper.DpiYFactor);
		}
		/// <summary>
		/// Gets the visual offset that is caused by glyph overhangs. 
		/// If we want the rendered glyphs to coincide with the layout bounds, we should draw them offset by this offset.
		/// </summary>
		internal static SharpDX.Vector2 CalculateVisualOffset(this DirectWrite.TextLayout l, bool useDirectXPixels = true)
		{
			// The negated left and top overhangs. Left 3 and top 2 give (-3, -2), which shifts
			// drawing so the glyph ink starts at the layout origin. Multiply() applies both DPI
			// factors.
			SharpDX.Vector2 offset = new SharpDX.Vector2(-l.OverhangMetrics.Left, -l.OverhangMetrics.Top);
			if (useDirectXPixels) return offset;
			else return offset.Multiply();
		}
		/// <summary>
		/// Gets the center position of a visual offset caused by the visual layout.
		/// </summary>
		internal static SharpDX.Vector2 CalculateVisualCenterOffset(this DirectWrite.TextLayout l, bool useDirectXPixels = true)
		{
			// Adds half of the overhang-inclusive width and height to the visual offset. Both
			// sizes are always measured in DirectX pixels, and DPI scaling is applied afterwards
			// only when requested.
			SharpDX.Vector2 offset = new SharpDX.Vector2(-l.OverhangMetrics.Left + (l.CalculatedWidthMetrics(true) / 2), -l.OverhangMetrics.Top + (l.CalculatedHeightMetrics(true) / 2));
			if (useDirectXPixels) return offset;
			else return offset.Multiply();
		}
		internal static RectangleRD ToRD(this Rect r)
		{
			return new RectangleRD((float)r.X, (float)r.Y, (float)r.Width, (float)r.Height);
		}
		internal static RawRectangleF ToDX(this Rect r)
		{
			// WPF Rect's Right and Bottom are X + Width and Y + Height, so the Direct2D edges
			// match the rectangle directly.
			return new RawRectangleF() { Left = (float)r.X, Right = (float)r.Right, Bottom = (float)r.Bottom, Top = (float)r.Top };
		}
		internal static SharpDX.Vector2 ToDXSize(this Rect r)
		{
			return new SharpDX.Vector2((float)r.Width, (float)r.Height);
		}
		internal static RectangleRD Divide(this RectangleRD r, PointFloat p)
		{
			// Divides the position and size by the point's matching component. A zero component
			// gives infinity or NaN under float rules rather than an exception.
			return new RectangleRD(r.X / p.X, r.Y / p.Y, r.Width / p.X, r.Height / p.Y);
		}
		internal static RectangleRD Multiply(this RectangleRD r, PointFloat p)
		{
			return new RectangleRD(r.X * p.X, r.Y * p.Y, r.Width * p.X, r.Height * p.Y);
		}
		internal static float Multiply(this float a, PointFloat value, bool x = true)
		{
			return (float)a * (x ? value.X : value.Y);
		}
		internal static float Multiply(this float f1, float f2)
		{
			return f1 * f2;
		}

		internal static float Divide(this float f1, PointFloat value, bool x = true)
		{
			return (float)f1 / (x ? value.X : value.Y);
		}
		internal static float Divide(this float f1, float f2)
		{
			return f1 / f2;
		}
		internal static SharpDX.Vector2 Divide(this SharpDX.Vector2 size, PointFloat p)
		{
			// Divides by DpiHelper's X and Y factors, which reverses the parameterless Vector2
			// Multiply below.
			return new SharpDX.Vector2(size.X / DpiHelper.DpiXFactor, size.Y / DpiHelper.DpiYFactor);
		}
		internal static SharpDX.Vector2 Multiply(this SharpDX.Vector2 size)
		{
			return new SharpDX.Vector2(size.X * DpiHelper.DpiXFactor, size.Y * DpiHelper.DpiYFactor);
		}

		internal static RawRectangleF ToDX(this DirectWrite.TextMetrics metrics)
		{
			return new RawRectangleF()
			{
				Left = metrics.Left,
				Right = metrics.Left + metrics.Width,
				Bottom = (metrics.Top + metrics.Height),
				Top = metrics.Top
			};
		}

		internal static RawRectangleF ToDX(this DirectWrite.OverhangMetrics o)
		{
			return new RawRectangleF()
			{
				Left = o.Left,
				Right = o.Right,
				Bottom = o.Bottom,
				Top = o.Top
			};
		}
		internal static RawRectangleF ToDX(this RectangleRD r)
		{
			return new RawRectangleF()
			{
				Left = r.X,
				Right = (r.X + r.Width),
				Bottom = (r.Y + r.Height),
				Top = r.Y
			};
		}
		internal static bool IsEmpty(this RawRectangleF r)
		{
			// Empty when the height or the width is exactly zero. A rectangle with reversed edges
			// (negative size) is not treated as empty.
			return Math.Abs(r.Top - r.Bottom) <= 0f || Math.Abs(r.Left - r.Right) <= 0f;
		}
		internal static SharpDX.Vector2 ToDXSize(this RectangleRD r)
		{
			return new SharpDX.Vector2(r.Width, r.Height);
		}
		/// <summary>
		/// Gets unique int containing all styling information about a font.
		/// </summary>
		internal static int GetFontStoreId(this SharedFont f)
		{
			// A null font throws ArgumentException rather than producing an id.
			if (f == null)
				throw new ArgumentException("Cannot get FontStoreId from a null SharedFont");
			unchecked // Allow arithmetic overflow, numbers will just "wrap around"
			{
				// Sums the family hash, style, size scaled by 10000 and weight. For example, size
				// 12.5 contributes 125000. unchecked lets the sum wrap on overflow instead of
				// throwing.
				return f.Family.GetHashCode() + (int)f.Style + (int)(f.Size * 10000) + (int)f.Weight;
			}
		}
		internal static bool Compare(this DirectWrite.TextFormat format, SharedFont f)
		{
			// The family name must match exactly. The font size matches within 0.01 after the
			// SharedFont size is divided by DpiHelper.DpiXFactor, and style and weight are
			// compared as integers.
			return format.FontFamilyName == f.Family &&
				Math.Abs(format.FontSize - f.Size * (1.0f / DpiHelper.DpiXFactor)) < 0.01 &&
				(int)format.FontStyle == (int)f.Style &&
				(int)format.FontWeight == (int)f.Weight;
		}
		internal static void SafeDispose(this IDisposable disposable)
		{
			if (disposable != null)
				disposable.Dispose();
		}
		internal static void SafeDispose(this Relation2DStore store)
		{
			if (store != null)
				store.Dispose();
		}
		internal static int GetReferenceCount(this ComObject comObj)
		{
			// -666 is returned for a null object or one whose native pointer is zero.
			if (comObj == null || comObj.NativePointer == IntPtr.Zero)
				return -666;
			// AddRef followed by Release leaves the count unchanged. Release returns the count
			// after its decrement, which equals the count before this call.
			System.Runtime.InteropServices.Marshal.AddRef(comObj.NativePointer);
			return System.Runtime.InteropServices.Marshal.Release(comObj.NativePointer);
		}
		internal static DepthStencilStateDescription GetDescription(this DepthStencilState state)
		{
			if (state == null)
				return new DepthStencilStateDescription();
			return state.Description;
		}
		/// <summary>
		/// Not performance optimized
		/// </summary>
		internal static bool ContainsDuplicate(this List<object> list)
		{
			// Compares every pair, O(n²), using object == (reference equality). Boxed value types
			// with equal values therefore do not count as duplicates.
			for (int i = 0; i < list.Count - 1; i++)
				for (int j = i + 1; j < list.Count; j++)
					if (list[i] == list[j]) return true;
			return false;
		}
		internal static ulong ToUint64(this PointerSize ptr)
		{
			long ptrInt = ((IntPtr)ptr).ToInt64();
			// A negative pointer value maps to Int32.MaxValue instead of wrapping to a large
			// unsigned number.
			return ptrInt >= 0 ? (ulong)ptrInt : Int32.MaxValue;
		}
		internal static T[] DeepCopy<T>(this T[] array)
		{
			// Returns null for both null and empty input, never an empty array. For reference
			// element types, Array.Copy copies references, so the elements themselves are shared.
			if (array == null || array.Length == 0)
			{
				return null;
			}
			T[] copy = new T[array.Length];
			Array.Copy(array, copy, array.Length);
			return copy;
		}
		/// <summary>
		/// Because of Conditional, calls to this method are removed unless QA_CHECKS is defined
		/// where the call is compiled.
		/// </summary>
		[Conditional("QA_CHECKS")]
		internal static void SetDebugName(this SharpDX.Direct3D11.DeviceChild resource, SharpDX.Direct3D11.DeviceChild source)
		{
			DebugHelper.SetDebugName(resource, source);
		}
		internal static bool Compare(this DepthStencilOperationDescription front, DepthStencilOperationDescription back)
		{
			return (
				front.Comparison == back.Comparison &&
				front.DepthFailOperation == back.DepthFailOperation &&
				front.FailOperation == back.FailOperation &&
				front.PassOperation == back.PassOperation);
		}
		/// <summary>
		/// Both face operations and all six scalar settings must match. A null state described by
		/// GetDescription compares as the default description.
		/// </summary>
		internal static bool Compare(this DepthStencilStateDescription d1, DepthStencilStateDescription d2)
		{
			return (
				d1.BackFace.Compare(d2.BackFace) &&
				d1.FrontFace.Compare(d2.FrontFace) &&
				d1.DepthComparison == d2.DepthComparison &&
				d1.DepthWriteMask == d2.DepthWriteMask &&
				d1.IsDepthEnabled == d2.IsDepthEnabled &&
				d1.IsStencilEnabled == d2.IsStencilEnabled &&
				d1.StencilReadMask == d2.StencilReadMask &&
				d1.StencilWriteMask == d2.StencilWriteMask);
		}
	}
}
