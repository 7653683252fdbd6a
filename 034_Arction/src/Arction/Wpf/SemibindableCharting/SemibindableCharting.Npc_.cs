/*
 * Turns an enum value into the text of its Description attribute, and declares small enums, a
 * delegate and interfaces used in namespace A. ToString walks the defined values of the argument's
 * enum type and compares each as an int with the argument. It returns the Description of the
 * matching member. Anything without a match or a Description falls through to a single fallback
 * string. The Description attributes on PolylineJointStyle, KeyboardEventType and SeriesDrawOrder
 * are what this lookup returns for those enums.
 */
using A;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Arction.Wpf.SemibindableCharting
{

	// ReSharper disable InconsistentNaming
	public static class SharedExtensions
	{

		/// <summary>
		/// Non-enum arguments and enum values without a Description both return the FN.C(95500)
		/// string. A plain e.ToString() call binds to the instance method, not to this extension.
		/// </summary>
		public static string ToString<T>(this T e) where T : IConvertible
		{
			if (e is Enum)
			{
				Type type = e.GetType();
				Array values = Enum.GetValues(type);

				// Each boxed value is unboxed to int, so only enums whose underlying type is int
				// can pass through this loop.
				foreach (int val in values)
				{
					if (val == e.ToInt32(CultureInfo.InvariantCulture))
					{
						// memInfo[0] is the field for the matched name. If it carries no
						// Description, scanning simply continues.
						var memInfo = type.GetMember(type.GetEnumName(val));
						var descriptionAttribute = memInfo[0]
							.GetCustomAttributes(typeof(DescriptionAttribute), false)
							.FirstOrDefault() as DescriptionAttribute;

						if (descriptionAttribute != null)
						{
							return descriptionAttribute.Description;
						}
					}
				}
			}

			return FN.C(95500);
		}

	}

}
namespace A
{
	/// <summary>
	/// Numbering starts at 1, so default(Priority) is 0 and matches no named member.
	/// </summary>
	internal enum Priority { Lowest = 1, Low = 2, Normal = 3, High = 4, Highest = 5 }
	internal enum Direction { None = 0, Left, Right, Up, Down }
	internal enum CoordinateAxis { X, Y, Z }
	internal enum SvgSegmentType 
	{
		SVG_SEGTYPE_UNKNOWN = 0,
		SVG_SEGTYPE_MOVETO = 1,
		SVG_SEGTYPE_CLOSEPATH = 2,
		SVG_SEGTYPE_LINETO = 3,
		SVG_SEGTYPE_HLINETO = 4,
		SVG_SEGTYPE_VLINETO = 5,
		SVG_SEGTYPE_CURVETO = 6,
		SVG_SEGTYPE_SMOOTHCURVETO=7,
		SVG_SEGTYPE_BEZIERTO=8,
		SVG_SEGTYPE_SMOOTHBEZIERTO=9,
		SVG_SEGTYPE_ARCTO=10
	}
	internal enum Corner { TopLeft, TopRight, BottomLeft, BottomRight }
	[Description("Polyline joints drawing style.")]
	internal enum PolylineJointStyle
	{
		[Description("Polyline joints are connected with circles.")]
		Circle,
		[Description("Polyline joints are connected with simple triangles.")]
		Triangle
	}
	internal delegate void SimpleAction();
	internal class StringIndexTables
	{
		internal static Dictionary<string, int> NameIndices;
		internal static Dictionary<string, int> KeyIndices;
	}
	[Description("Keyboard event types.")]
	internal enum KeyboardEventType
	{
		[Description("Key has been pressed down.")]
		KeyDown,
		[Description("Key has been released.")]
		KeyUp,
		[Description("Key has been pressed.")]
		KeyPress
	}
	[Description("Series drawing filter/order options.")]
	internal enum SeriesDrawOrder
	{
		[Description("Draw series that are behind the data series.")]
		BehindData,
		[Description("Draw series that are on front of the data series.")]
		InFrontOfData,
	}
	internal enum TriState { Off, On, Auto }
	/// <summary>
	/// Each flag is a distinct bit, so flags combine with |; for example Layout | Render is 9.
	/// </summary>
	[Flags]
	internal enum UpdateFlags
	{
		None = 0,
		Layout = 1,
		Data = 2,
		Style = 4,
		Render = 8
	}
	[Description("Interface for combined DrawData handling operations.")]
	internal interface IDrawDataHandler
	{
		void HandleDrawData();
	}
	internal enum Side { Left, Top, Right, Bottom, Center }
	internal enum Rotation { Deg0, Deg90, Deg180, Deg270 }
	internal interface INamedItem
	{
		string Name { get; set; }
	}
	internal interface ITypedItem
	{
		LK Value { get; set; }
		string Text { get; set; }
	}
}
