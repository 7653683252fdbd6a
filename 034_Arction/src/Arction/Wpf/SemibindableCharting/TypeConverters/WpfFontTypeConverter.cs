/*
 * Converts between WpfFont values and strings for the component-model type-conversion system, and
 * exposes a font's properties for property-grid style editing. Both the context-taking overrides
 * and the plain overloads turn string input into a font through CreateWpfFont, which parses a
 * comma-separated description, and turn a WpfFont into text through its ToString. Any other
 * pairing of value and type falls through to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Arction.Wpf.SemibindableCharting.TypeConverters
{
	class WpfFontTypeConverter : TypeConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// The value must not be null, because its runtime type is read to look up the
			// properties to expose.
			Type type = value.GetType();

			// Sorting with an empty name array orders the properties alphabetically by name.
			return TypeDescriptor.GetProperties(type, attributes).Sort(new string[0]);
		}
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		#region string

		/// <summary>
		/// Context-free check that the override below delegates to; WpfFont and string are both
		/// accepted as targets, and other types get the base answer.
		/// </summary>
		public bool CanConvertTo(Type destinationType)
		{
			if (destinationType == typeof(WpfFont))
			{
				return true;
			}
			else if (destinationType == typeof(string))
			{
				return true;
			}
			return base.CanConvertTo(destinationType);
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return CanConvertTo(destinationType);
		}
		/// <summary>
		/// Despite its name, the parameter is the source type; WpfFont and string are both
		/// accepted.
		/// </summary>
		public bool CanConvertFrom(Type destinationType)
		{
			if (destinationType == typeof(WpfFont))
			{
				return true;
			}
			else if (destinationType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(destinationType);
		}
		public override bool CanConvertFrom(ITypeDescriptorContext context,
		   Type sourceType)
		{
			return CanConvertFrom(sourceType);
		}
		/// <summary>
		/// Plain overload without a context or culture; string input is parsed with the invariant
		/// culture.
		/// </summary>
		public object ConvertTo(object value, Type destinationType)
		{
			if (value is WpfFont && destinationType == typeof(string))
			{
				return (value as WpfFont).ToString();
			}
			else if (value is string && destinationType == typeof(WpfFont))
			{
				string stringRepresentation = value as string;
				return CreateWpfFont(stringRepresentation, CultureInfo.InvariantCulture);
			}
			return base.ConvertTo(value, destinationType);
		}
		/// <summary>
		/// Strings are parsed with the invariant culture whatever the culture argument holds.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is WpfFont && destinationType == typeof(string))
			{
				return (value as WpfFont).ToString();
			}
			else if (value is string && destinationType == typeof(WpfFont))
			{
				string stringRepresentation = value as string;
				return CreateWpfFont(stringRepresentation, CultureInfo.InvariantCulture);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		public object ConvertFrom(object value)
		{
			if (value is string)
			{
				string stringRepresentation = value as string;
				return CreateWpfFont(stringRepresentation, CultureInfo.InvariantCulture);
			}
			return base.ConvertFrom(value);
		}
		/// <summary>
		/// This override passes the caller's culture on to CreateWpfFont, where it only affects how
		/// the size part is read.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				string stringRepresentation = value as string;
				return CreateWpfFont(stringRepresentation, culture);
			}
			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Creates font object based on string.
		/// </summary>
		/// <param name="fontString">Font as string to be converted. Format e.g:
		/// "Comic Sans MS, 15pt, Bo, It" or "Segoe UI, 10pt, It" , "Times New Roman, Bo"
		/// 2nd parameter is object size in pt, parameters Bo and It are Bold and Italic options respectively. Parameters are interchangeable.
		/// </param>
		/// <returns>Font from string</returns>
		/// <exception cref="NotSupportedException">Thrown when font string not supported.</exception>
		static object CreateWpfFont(string fontString, CultureInfo culture)
		{
			// A string with no comma goes whole to the single-argument WpfFont constructor;
			// otherwise the first part is the family and the remaining parts are options.
			if (fontString.Split(',').Length > 1)
			{
				var array = fontString.Split(',');
				int length = array.Length;

				bool itStyle = false;
				bool boWeight = false;
				string ptSize = null;

				// Options start at index 1; the family at index 0 is passed on untrimmed.
				for (int i = 1; i < length; i++)
				{
					string str = array[i].Trim();
					// Any part containing a digit counts as the size, so if several parts do, the
					// last one wins; in "Segoe UI, 10pt, It" the part "10pt" becomes ptSize.
					if (str.Contains('0') || str.Contains('1') || str.Contains('2') || str.Contains('3') || str.Contains('4') || str.Contains('5') || str.Contains('6') || str.Contains('7') || str.Contains('8') || str.Contains('9'))
					{
						ptSize = str;
					}
					else if (2 <= str.Length)
					{
						// Only the first two letters are compared, so "Bold" and "Italic" work as
						// well as "Bo" and "It"; parts shorter than two characters with no digit,
						// such as an empty part after a trailing comma, are skipped.
						string str2 = str.Substring(0, 2);
						if (str2.Equals("Bo", StringComparison.InvariantCultureIgnoreCase))
						{
							boWeight = true;
						}
						else if (str2.Equals("It", StringComparison.InvariantCultureIgnoreCase))
						{
							itStyle = true;
						}
						else
						{
							// Any other option, for example "Underline" (read as "Un"), stops
							// parsing with NotSupportedException.
							throw new NotSupportedException("parameter: '" + str2 + "' not supported");
						}
					}
				}

				// Used when no part holds a size.
				double fontSize = 12.0;

				if (ptSize != null)
				{
					var fontSizeConverter = new FontSizeConverter();

					// FontSizeConverter reads units, so "10pt" becomes 10 × 96 / 72 ≈ 13.33
					// device-independent units, while a bare number such as "15" stays 15.
					fontSize = (double)fontSizeConverter.ConvertFrom(null, culture, ptSize);
				}
				// The raw size string is passed along with the computed size.
				var font = new WpfFont(array[0], fontSize, ptSize, boWeight, itStyle);
				return font;
			}
			else
			{
				var font = new WpfFont(fontString);
				return font;
			}
		}
		#endregion
	}
}
