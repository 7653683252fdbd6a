/*
 * Type converter for ColorRD, accepting strings and byte arrays. A byte array of 1, 3 or 4 bytes,
 * or a string of 1, 3 or 4 integers separated by the culture's list separator, is passed to the
 * matching ColorRD.FromArgb overload; a string with no separator is passed as one integer to the
 * ColorRD constructor. ConvertTo first normalizes its input (string, byte array or ColorRD) to a
 * ColorRD. It then returns a four-byte array in A, R, G, B order, the color itself, its ToString
 * text, or an InstanceDescriptor that rebuilds the color through FromArgb.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace Arction.RenderingDefinitions
{
    public class ColorRDConverter : TypeConverter
    {
        public ColorRDConverter()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if ((sourceType == typeof(string)) || (sourceType == typeof(byte[])))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// InstanceDescriptor support lets designer code generation emit a FromArgb call that
        /// recreates the value.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if ((destinationType == typeof(string)) || (destinationType == typeof(byte[])))
            {
                return true;
            }

            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A byte array of any other length, including an empty one, gives ColorRD.Empty rather
            // than an error.
            if (value is byte[])
            {
                var bytes = value as byte[];
                switch (bytes.Length)
                {
                    case 1:
                        return ColorRD.FromArgb(bytes[0]);
                    case 3:
                        return ColorRD.FromArgb(bytes[0], bytes[1], bytes[2]);
                    case 4:
                        return ColorRD.FromArgb(bytes[0], bytes[1], bytes[2], bytes[3]);
                    default:
                        return ColorRD.Empty;
                }
            }

            if (value is ColorRD)
            {
                return (ColorRD)value;
            }

            // Any value that is neither a byte array nor a ColorRD is expected to be a string at
            // this point.
            var v = value as string;

            var converter = TypeDescriptor.GetConverter(typeof(int));
            // The separator depends on the culture; for en-US it is ',', so "255,0,128,255" parses
            // only where ',' is the list separator. A null culture falls back to the current one.
            char c = (culture ?? CultureInfo.CurrentCulture).TextInfo.ListSeparator[0];
            // Without a separator the whole text is read as one integer, e.g. "42", and handed to
            // the single-int constructor.
            if (v.IndexOf(c, 0) == -1)
            {
                return new ColorRD((int)converter.ConvertFromString(v));
            }

            string[] s = v.Split(new char[] { c });
            int[] values = new int[s.Length];

            for (int i = 0; i < values.Length; i++)
            {
                // Each part goes through the Int32 converter, so a part that isn't an integer
                // throws instead of defaulting.
                values[i] = (int)converter.ConvertFromString(s[i]);
            }

            // Two parts, or more than four, are handed to the base converter, which rejects a
            // string with NotSupportedException.
            switch (s.Length)
            {
                case 1:
                    return ColorRD.FromArgb(values[0]);
                case 3:
                    return ColorRD.FromArgb(values[0], values[1], values[2]);
                case 4:
                    return ColorRD.FromArgb(values[0], values[1], values[2], values[3]);
                default:
                    return base.ConvertFrom(context, culture, value);
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Starts as Empty, so an input of any other type converts as ColorRD.Empty.
            ColorRD color = ColorRD.Empty;

            if (value as string != null)
            {
                color = ColorRDFromString(value as string, culture);
            }
            else
            {
                if (value is byte[])
                {
                    var bytes = value as byte[];
                    switch (bytes.Length)
                    {
                        case 3:
                            // Three bytes get a leading 0xff ahead of them. In ConvertFrom, by
                            // contrast, three bytes go to FromArgb unchanged.
                            color = new ColorRD(0xff, bytes[0], bytes[1], bytes[2]);
                            break;
                        case 4:
                            color = new ColorRD(bytes[0], bytes[1], bytes[2], bytes[3]);
                            break;
                        default:
                            color = ColorRD.Empty;
                            break;
                    }
                }
                else
                {
                    if (value is ColorRD)
                    {
                        color = (ColorRD)value;
                    }
                }
            }

            if (destinationType == typeof(byte[]))
            {
                return new byte[] { color.A, color.R, color.G, color.B };
            }

            if (destinationType == typeof(ColorRD))
            {
                return color;
            }

            if (destinationType == typeof(string))
            {
                return color.ToString();
            }

            if (destinationType == typeof(InstanceDescriptor))
            {
                System.Reflection.MemberInfo member = null;
                object[] argumentList = null;
                // Selects the four-int FromArgb overload explicitly; the generated code then calls
                // it with the components in A, R, G, B order.
                member = typeof(ColorRD).GetMethod("FromArgb", new Type[] { typeof(int), typeof(int), typeof(int), typeof(int) });
                argumentList = new object[] { color.A, color.R, color.G, color.B };
                return new InstanceDescriptor(member, argumentList);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Parses the same way as the string path of ConvertFrom, except that an unsupported number
        /// of parts gives ColorRD.Empty instead of an exception.
        /// </summary>
        private ColorRD ColorRDFromString(string value, CultureInfo culture)
        {
            if (culture == null)
            {
                culture = CultureInfo.CurrentCulture;
            }

            var converter = TypeDescriptor.GetConverter(typeof(int));
            char c = culture.TextInfo.ListSeparator[0];
            if (value.IndexOf(c, 0) == -1)
            {
                return new ColorRD((int)converter.ConvertFromString(value));
            }

            string[] s = value.Split(new char[] { c });
            int[] values = new int[s.Length];

            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (int)converter.ConvertFromString(s[i]);
            }

            switch (s.Length)
            {
                case 1:
                    return ColorRD.FromArgb(values[0]);
                case 3:
                    return ColorRD.FromArgb(values[0], values[1], values[2]);
                case 4:
                    return ColorRD.FromArgb(values[0], values[1], values[2], values[3]);
                default:
                    return ColorRD.Empty;
            }
        }

        object ConvertFromBytes(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            using (var engine = new TreeBinarySerializer())
            {
                engine.SerializationSelection = TreeBinarySerializer.SerializedThings.Properties;
                return TreeBinarySerializer.Deserialize(TreeBinarySerializer.ItemDataSet.ReadFrom(new System.IO.MemoryStream(value as byte[])));
            }
        }

        byte[] ConvertToBytes(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var engine = new TreeBinarySerializer();
            engine.SerializationSelection = TreeBinarySerializer.SerializedThings.Properties;

            TreeBinarySerializer.ItemDataSet ds = engine.Serialize(value);
            System.IO.MemoryStream memory = new System.IO.MemoryStream();
            ds.WriteTo(memory);
            memory.Position = 0;
            var dataToExport = new byte[memory.Length];
            memory.Read(dataToExport, 0, (int)memory.Length);

            memory.Dispose();
            engine.Dispose();

            return dataToExport;
        }
    }
}
