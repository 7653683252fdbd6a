/*
 * Converts between WpfFont and text of the form "family, size, style…" for WPF designers and
 * markup. Strings are parsed by CreateFont, and WpfFont values are turned back into text by their
 * own ToString. Each CanConvert, ConvertTo and ConvertFrom override has a public "2" counterpart
 * that takes no context or culture. The culture-taking ConvertFrom parses the size with the
 * caller's culture, while ConvertTo, ConvertTo2 and ConvertFrom2 always parse with the invariant
 * culture. GetProperties and GetPropertiesSupported let a property grid expand a font into
 * sub-properties.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Bindings;
using Arction;
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.Designers;
using System.ComponentModel.Design;
using System.Windows;
using System.Globalization;
using System.Reflection.Emit;
using System.Windows.Markup;
using Arction.Wpf.SemibindableCharting.Designers.WPF;
using Arction.Wpf.SemibindableCharting.Helpers;
using System.Windows.Controls;
using System.Reflection;
using System.Windows.Media.Effects;
using Arction.Wpf.SemibindableCharting.WpfInternalTypes;
using System.Windows.Media.Animation;

namespace Arction.Wpf.SemibindableCharting.TypeConverters.WpfInternalTypes
{
    /// <summary>
    /// Internal type converter that supports <see cref="WpfFont"/> readable type.
    /// </summary>
    internal class WpfFontTypeConverter: TypeConverter
    {
        public WpfFontTypeConverter()
            : base()
        {
        }

        #region Captions public overrides

        /// <summary>
        /// Get's the object properties. Note that properties are re-ordered here.
        /// </summary>
        /// <param name="context">The ExpressionContext</param>
        /// <param name="value">The instance to get</param>
        /// <param name="attributes">What attributes will be seeked.</param>
        /// <returns>Properties</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Properties are read from the runtime type of value, and the empty name list leaves
            // the order to the collection's default sort.
            Type tt = value.GetType();
            //Get the default properly
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(tt, attributes);
            //re-sort properties
            return props.Sort(new string[] { });
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Returning true lets property grids show the font's properties as expandable
            // children.
            return true;
        }
        #endregion

        #region CanConvertTo

        public bool CanConvertTo2(Type destinationType)
        {
            // WpfFont and string are always accepted as targets, without looking at any context.
            if (destinationType == typeof(WpfFont) || destinationType == typeof(string))
            {
                return true;
            }
            else
            {
                return base.CanConvertTo(destinationType);
            }
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // The context is dropped, so the answer depends on the destination type alone.
            return CanConvertTo2(destinationType);
        }
        #endregion

        #region CanConvertFrom

        public bool CanConvertFrom2(Type sourceType)
        {
            // WpfFont and string are always accepted as sources.
            if (sourceType == typeof(WpfFont) || sourceType == typeof(string))
            {
                return true;
            }
            else
            {
                return base.CanConvertFrom(sourceType);
            }
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return CanConvertFrom2(sourceType);
        }
        #endregion

        #region ConvertTo

        /// <summary>
        /// This is a context-free version of ConvertTo; string input is parsed with the invariant
        /// culture.
        /// </summary>
        public object ConvertTo2(object value, Type destinationType)
        {
            //WpfFont to string
            if (value is WpfFont && destinationType == typeof(string))
            {
                // The text comes from WpfFont.ToString.
                return (value as WpfFont).ToString();
            }
            //String to WpfFont
            else if (value is string && destinationType == typeof(WpfFont))
            {
                string str = value as string;
                return WpfFontTypeConverter.CreateFont(str, CultureInfo.InvariantCulture);
            }
            else
            {
                return base.ConvertTo(value, destinationType);
            }
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            //WpfFont to string
            if (value is WpfFont && destinationType == typeof(string))
            {
                return (value as WpfFont).ToString();
            }
            //String to WpfFont
            else if (value is string && destinationType == typeof(WpfFont))
            {
                string str = value as string;
                // The culture argument is not used here: the size is parsed with the invariant
                // culture, unlike in the culture-taking ConvertFrom.
                return WpfFontTypeConverter.CreateFont(str, CultureInfo.InvariantCulture);
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
        #endregion

        #region ConvertFrom

        public object ConvertFrom2(object value)
        {
            //String to WpfFont
            if (value is string)
            {
                string str = value as string;
                return WpfFontTypeConverter.CreateFont(str, CultureInfo.InvariantCulture);
            }
            else
            {
                return base.ConvertFrom(value);
            }
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            //String to WpfFont
            if (value is string)
            {
                string str = value as string;
                // Here the caller's culture is used, so the size text is read with that culture's
                // number format.
                return WpfFontTypeConverter.CreateFont(str, culture);
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }
        #endregion

        #region Create WPF Font

        static object CreateFont(string str, CultureInfo culture)
        {
            string input = str;
            // For example, "Arial, 14, italic" splits into "Arial", " 14" and " italic".
            string[] inputs = input.Split(new char[] { ',' });

            // Without a comma the text is taken to be a family name only, and the else branch
            // handles it.
            if (1 < inputs.Length)
            {
                //Create WPF font
                int len = inputs.Length;
                bool underline = false;
                bool italic = false;
                string size = null;
                // The loop starts at index 1 because index 0 is the family name.
                for (int i = 1; i < len; i++)
                {
                    string temp = inputs[i].Trim();
                    // Any token with a digit anywhere in it counts as the size; if several do, the
                    // last one wins.
                    if (temp.Contains('0') || temp.Contains('1') || temp.Contains('2') || temp.Contains('3') || temp.Contains('4') || temp.Contains('5') || temp.Contains('6') || temp.Contains('7') || temp.Contains('8') || temp.Contains('9'))
                    {
                        //Font size!
                        size = temp;
                    }
                    else if (2 <= temp.Length)
                    {
                        // Only the first two letters are compared, ignoring case, so "Italic" and
                        // "UNDERLINE" both match, while "bold" throws. Tokens shorter than two
                        // characters with no digit, such as the empty token after a trailing
                        // comma, are skipped.
                        String tt = temp.Substring(0, 2);
                        if (tt.Equals("it", StringComparison.InvariantCultureIgnoreCase))
                        {
                            italic = true;
                        }
                        else if (tt.Equals("un", StringComparison.InvariantCultureIgnoreCase))
                        {
                            underline = true;
                        }
                        else
                        {
                            throw new NotSupportedException("Unrecognized Font Style identifier \"" + tt + "\". Supported identifiers are \"it\" and \"un\". \n");
                        }
                    }
                }
                // 12 is the size used when no token contains a digit.
                double emSize = 12.0;
                if (size != null)
                {
                    FontSizeConverter c = new FontSizeConverter();
                    // FontSizeConverter reads plain numbers and unit suffixes such as "pt". For
                    // "Arial, 14, italic", size is "14", so emSize becomes 14.0 and italic is
                    // true.
                    emSize = (double)c.ConvertFrom(null, culture, size);
                }
                // The family token is passed without trimming, and the raw size text is passed
                // along with the parsed value.
                return new WpfFont(inputs[0], emSize, size, italic, underline);
            }
            else
            {
                // The whole input, untrimmed, goes to the single-argument WpfFont constructor.
                return new WpfFont(input);
            }
        }
        #endregion
    }
}
