using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace Arction.LightningChartUltimate.TypeConverters
{
	/// <summary>
	/// Type converter
	/// </summary>
	[System.ComponentModel.Description("Type converter for AxisXOptions class.")]
  [System.Runtime.InteropServices.ComVisible(true)]
  [Serializable()]
  public class AxisXOptionsConverter : System.ComponentModel.TypeConverter
  {
    #region ConverterBase overrides

		/// <summary>
		/// Returns a collection of properties for the type of array specified by the value parameter, using the specified context and attributes.
		/// </summary>
		[System.ComponentModel.Description("Returns a collection of properties for the type of array specified by the value parameter, using the specified context and attributes.")]
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
    {          
			// Properties are taken from the AxisXOptions type, not from the value passed in, so
			// every instance shows the same property set.
			System.Type type = typeof(Arction.LightningChartUltimate.Axes.AxisXOptions);
			// Sorting with an empty name list puts the properties in alphabetical order.
			return System.ComponentModel.TypeDescriptor.GetProperties(type, attributes).Sort(new string[] {});
		}

		/// <summary>
		/// Returns whether this object supports properties, using the specified context.
		/// </summary>
		[System.ComponentModel.Description("Returns whether this object supports properties, using the specified context.")]
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {			
      // Always true, so property grids can expand this object.
      return true;
    }

    #endregion

  }
}
