using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting.TypeConverters
{
	/// <summary>
	/// The chart's property-grid converter, as 004 holds it (004_Arction/src/Arction/LightningChartUltimate/
	/// TriggeringAndValueRangePalette.cs, a file that also holds classes this assembly has in newer versions).
	/// </summary>
	[Serializable, Description("General type converter.")]
	public class GeneralTypeConverter : TypeConverter
	{
		public GeneralTypeConverter()
		{
		}

		/// <summary>
		/// With an empty name list, Sort orders all properties by name in the property grid.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			Type type = value.GetType();
			return TypeDescriptor.GetProperties(type, attributes).Sort(new string[0]);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			// The property grid expands every chart node with this converter (GetProperties).
			return true;
		}
	}
}
