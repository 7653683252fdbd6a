using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Controls;

namespace Arction.Wpf.Charting.TypeConverters
{
	/// <summary>
	/// General type converter.
	/// </summary>
	[Serializable]
	[Description("General type converter.")]
	public class GeneralTypeConverter : TypeConverter
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public GeneralTypeConverter()
			: base()
		{
		}

		/// <summary>
		/// Returns properties.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="value"></param>
		/// <param name="attributes"></param>
		/// <returns></returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// value must not be null. The properties come from the runtime type of value, not from
			// the declared type.
			Type T = value.GetType();
			// An empty name list makes Sort order the properties alphabetically by name.
			return TypeDescriptor.GetProperties(T, attributes).Sort(new string[0]);
		}

		/// <summary>
		/// Returns properties supported.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			// Returning true lets a property grid expand the object into its properties.
			return true;
		}
	}
}
