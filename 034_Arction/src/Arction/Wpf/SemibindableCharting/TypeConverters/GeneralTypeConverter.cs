/*
 * Lets designers and serializers turn any object into a byte array and back, on top of the
 * standard property-grid behaviour of TypeConverter. Conversions to byte[] go through
 * SerializeObjectToByteArray and conversions from byte[] go through
 * DeserializeObjectFromByteArray. Both helpers use Binder_For_ItemDataSet with its ItemDataSet
 * type and a MemoryStream. Every other source or target type is passed to the base TypeConverter.
 * The CanConvert overrides report byte[] as supported in both directions, which is what lets
 * callers reach these paths.
 */
using System;
using System.Reflection.Emit;
using System.Reflection;
using System.Windows.Markup;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using Arction.Wpf.BindableCharting.Axes;
using Arction.Wpf.BindableCharting;

namespace Arction.Wpf.BindableCharting.TypeConverters
{
    /// <summary>
    /// A <see cref="GeneralTypeConverter"/> for object.
    /// </summary>
    [Serializable]
    [Description("General type converter.")]
    public class GeneralTypeConverter : TypeConverter
    {
        //Constructor
        public GeneralTypeConverter()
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
            // Properties are read from the runtime type of value, not from a declared type.
            // Sorting with an empty name list leaves the order to the collection's default sort,
            // which is usually alphabetical by name.
            Type tt = value.GetType();
            //Get the default properly
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(tt, attributes);
            //re-sort properties
            return props.Sort(new string[] { });
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Returning true lets property grids expand an instance into the sub-properties that
            // GetProperties returns.
            return true;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // A null value converts to null straight away and never reaches the base converter.
            if (value == null)
            {
                return null;
            }
            else if (value is byte[])
            {
                // ConvertFrom has no target type, so the bytes are decoded with object as the
                // destination.
                object obj = DeserializeObjectFromByteArray(context, culture, value, typeof(object));
                return obj;
            }
            else
            {
                // Any other source goes to the base converter, which throws NotSupportedException
                // for conversions it cannot do.
                object obj = base.ConvertFrom(context, culture, value);
                return obj;
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The byte[] target is checked first, so a byte[] value asked for as byte[] is
            // serialized again rather than returned unchanged.
            if (destinationType == typeof(byte[]))
            {
                byte[] objBytes = SerializeObjectToByteArray(context, culture, value, destinationType);
                if (objBytes == null || objBytes.Length == 0)
                {
                    // A null or empty result is reported as not serializable instead of being
                    // returned as an empty array.
                    throw new NotSupportedException("Code lines should not be serialized so that file size is not increased.");
                }
                return objBytes;
            }
            else if (value is byte[])
            {
                // A byte[] value asked for as any type other than byte[] is decoded here.
                return DeserializeObjectFromByteArray(context, culture, value, destinationType);
            }
            else
            {
                object obj = base.ConvertTo(context, culture, value, destinationType);
                return obj;
            }
        }

        object DeserializeObjectFromByteArray(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The binder is created and set to default mode, while the decoding itself goes
            // through static members of the ItemDataSet types.
            Binder_For_ItemDataSet binder = new Binder_For_ItemDataSet();
            binder.Mode = Binder_For_ItemDataSet.BinderMode.Default;
            MemoryStream memoryStream = new MemoryStream(value as byte[] );
            Binder_For_ItemDataSet.ItemDataSet objDataSet = Binder_For_ItemDataSet.ItemDataSet.DeserializeFromStream(memoryStream);
            object obj = Binder_For_ItemDataSet.DeserializeFromItemDataSet(objDataSet);
            memoryStream.Dispose();
            binder.Dispose();
            return obj;
        }

        byte[] SerializeObjectToByteArray(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            //Generate an object data set
            Binder_For_ItemDataSet binder = new Binder_For_ItemDataSet();
            binder.Mode = Binder_For_ItemDataSet.BinderMode.Default;
            // The value is first turned into an ItemDataSet, and only that data set is written to
            // the stream.
            Binder_For_ItemDataSet.ItemDataSet objDataSet = binder.SerializeAsItemDataSet(value);

            //Serialize the data set
            MemoryStream memoryStream = new MemoryStream();
            objDataSet.SerializeToStream(memoryStream);
            //Reset memory stream position to 0
            memoryStream.Position = 0;
            //Set length
            byte[] bytes = new byte[memoryStream.Length];
            // The position was reset to zero after writing, so this read starts at the first byte
            // and fills a buffer sized to the stream's full length.
            memoryStream.Read(bytes, 0, (int)memoryStream.Length);
            memoryStream.Dispose();
            binder.Dispose();
            return bytes;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // The base answer is worked out first, and byte[] overrides it to true regardless of
            // what the base says.
            bool conv = base.CanConvertFrom(context, sourceType);
            if (sourceType == typeof(byte[]))
            {
                return true;
            }
            else
            {
                return conv;
            }
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            bool conv = base.CanConvertTo(context, destinationType);
            if (destinationType == typeof(byte[]))
            {
                return true;
            }
            else
            {
                return conv;
            }
        }

        #region Debugging

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are compiled only when the
        /// DEBUG_LAUNCH_ON_CASES symbol is defined; otherwise they are removed.
        /// </summary>
        [Conditional("DEBUG_LAUNCH_ON_CASES")]
        void Launch_Debugger()
        {
            System.Diagnostics.Debugger.Launch();
        }

        #endregion

        #endregion
    }
}
