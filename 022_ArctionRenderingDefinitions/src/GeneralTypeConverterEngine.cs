/*
 * Generic TypeConverter that carries any object through a byte array using TreeBinarySerializer.
 * Converting to byte[] serializes the object into an ItemDataSet tree and writes that tree with
 * BinaryFormatter; objects that can't be dumped whole are walked through their public properties.
 * Converting from byte[] reads the tree back and rebuilds the object. Other conversions are left
 * to the base TypeConverter, and the properties offered for expansion are the runtime type's own
 * descriptors, sorted.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Arction.RenderingDefinitions
{
    /// <summary>
    /// Class <c>GeneralTypeConverterEngine</c> performs conversion procedures between a byte array and a 
    /// run-time object.
    /// </summary>
    [Serializable]
    [Description("General type converter.")]
    public class GeneralTypeConverterEngine : TypeConverter
    {
        /// <summary>
        /// The System.ComponentModel.TypeConverter type uses GetProperties to enumerate the
        /// properties of an object associated with a value.
        /// </summary>
        /// <param name="context">Describes the context information of a System.ComponentModel.TypeConverter.</param>
        /// <param name="value">value to obtain the properties for.</param>
        /// <param name="attributes">An array of attributes to return as properties.</param>
        /// <returns>A collection by using the default property set for the specified value object.</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Properties come from the runtime type of value, so value must not be null.
            return TypeDescriptor.GetProperties(value.GetType(), attributes).Sort();
        }

        /// <summary>
        /// Gets a value indicating whether this object supports properties.
        /// </summary>
        /// <param name="context">Describes the context information of a System.ComponentModel.TypeConverter.</param>
        /// <returns>true if System.ComponentModel.TypeConverter.GetProperties(System.ComponentModel.ITypeDescriptorContext,System.Object,System.Attribute[]) should be called to find the properties of this object; otherwise, false.</returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Always true, so property grids offer expansion for every value of a type that uses
            // this converter.
            return true;
        }

        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context">Describes the context information of a System.ComponentModel.TypeConverter.</param>
        /// <param name="culture">The System.Globalization.CultureInfo to use as the current culture.</param>
        /// <param name="value">The System.Object to convert.</param>
        /// <returns>An System.Object that represents the converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                return null;
            }
            else
            {
                if (value is byte[])
                {
                    // The target type plays no part; the content of the byte array alone decides
                    // which object comes back.
                    return ConvertFromBytes(context, culture, value, typeof(System.Object));
                }
                else
                {
                    // Non-byte sources go to the base converter, which throws
                    // NotSupportedException unless it is given an InstanceDescriptor.
                    return base.ConvertFrom(context, culture, value);
                }
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // when destination is byte[]:
            if (destinationType == typeof(byte[]))
            {
                // An empty or missing result becomes NotSupportedException, so callers never
                // receive an empty blob.
                var result = ConvertToBytes(context, culture, value, destinationType);
                if (result == null || result.Length == 0)
                {
                    throw new NotSupportedException("Conversion of object to byte array failed.");
                }
                return result;
            }

            // The rebuilt object is returned as is; its type is not checked against
            // destinationType.
            if (value is byte[])
            {
                return ConvertFromBytes(context, culture, value, destinationType);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Reads one ItemDataSet graph from the bytes and rebuilds it with a fresh serializer. A
        /// tree that fails to rebuild yields null, but bytes that are not a formatter stream make
        /// ReadFrom throw.
        /// </summary>
        object ConvertFromBytes(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            using (var engine = new TreeBinarySerializer())
            {
                engine.SerializationSelection = TreeBinarySerializer.SerializedThings.Properties;

                return TreeBinarySerializer.Deserialize(TreeBinarySerializer.ItemDataSet.ReadFrom(new System.IO.MemoryStream(value as byte[])));
            }
        }

        /// <summary>
        /// Properties only: an object that BinaryFormatter can dump whole is stored as a dump;
        /// otherwise only its public properties are walked, so state held solely in fields is not
        /// carried.
        /// </summary>
        byte[] ConvertToBytes(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var engine = new TreeBinarySerializer();
            engine.SerializationSelection = TreeBinarySerializer.SerializedThings.Properties;

            TreeBinarySerializer.ItemDataSet ds = engine.Serialize(value);

            System.IO.MemoryStream memory = new System.IO.MemoryStream();
            ds.WriteTo(memory);
            // Rewinds before copying so the whole stream, from offset 0, is read into the array.
            memory.Position = 0;
            var dataToExport = new byte[memory.Length];
            memory.Read(dataToExport, 0, (int)memory.Length);

            memory.Dispose();
            engine.Dispose();

            return dataToExport;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            bool result = base.CanConvertFrom(context, sourceType);

        // byte[] is accepted on top of whatever the base converter supports; CanConvertTo below
        // does the same for the destination.
        if (sourceType == typeof(byte[]))
            {
                return true;
            }

            return result;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            bool result = base.CanConvertTo(context, destinationType);

            if (destinationType == typeof(byte[]))
            {
                return true;
            }

            return result;
        }

        [Conditional("DEBUG_LAUNCH_ON_CASES")]
        void CheckDebugStop()
        {
            Debugger.Break();
        }
    }
}
