using System;
using System.ComponentModel;


namespace Arction.WinForms.Charting.Axes
{
	/// <summary>
	/// Used to supplay custom strings for axis
	/// </summary>
	public class SupplyCustomAmplitudeStringEventArgs : ChartEventArgs
	{
		/// <summary>
		/// axis main value
		/// </summary>
		public double Value = double.NaN;

		/// <summary>
		/// if user will set this field then it is used in situation if value is NaN.
		/// </summary>
		public string ValueAsString = "";
	}//end SupplyCustomAmplitudeStringEventArgs


	/// <summary>
	/// Used to supplay custom strings for axis polar components
	/// </summary>
	public class SupplyCustomAngleStringEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Angle value.
		/// </summary>
		public double Angle = Double.NaN;

		/// <summary>
		/// if user will set this field then it is used in situation if value is NaN.
		/// </summary>
		public string AngleAsString = "";

		/// <summary>
		/// Label angle.
		/// </summary>
		public double LabelAngle = Double.NaN;
	}//end SupplyCustomAngleStringEventArgs


	/// <summary>
	/// System.EventArgs which is sent when programm asks imaginary value as strings.
	/// </summary>
	[Description("Imaginary value event arguments class.")]
	public class SupplyCustomImgStringEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public SupplyCustomImgStringEventArgs(double angle, AxisSmithBase axis)
		{
			m_imgValue = angle;
			m_axis = axis;
		}

		private double m_imgValue;
		private AxisSmithBase m_axis;
		private string m_strPostFix = "";

		/// <summary>
		/// Imaginary value.
		/// </summary>
		[Description("Imaginary value.")]
		public double ImgValue { get { return m_imgValue; } }

		/// <summary>
		/// Imaginary value as string.
		/// </summary>
		[Description("Imaginary value as string.")]
		public string ImgValueAsString
		{
			// The field holding this string starts empty, so handlers that leave it untouched pass
			// back an empty string.
			get { return m_strPostFix; }
			set { m_strPostFix = value; }
		}//end ImgValueAsString
	}//end SupplyCustomImgStringEventArgs


	/// <summary>
	/// System.EventArgs which is sent when programm asks axis value as strings.
	/// </summary>
	[Description("Axis value event arguments class.")]
	public class SupplyCustomRealStringEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public SupplyCustomRealStringEventArgs(double value, AxisSmithBase axis)
		{
			m_axisValue = value;
			m_axis = axis;
		}

		private double m_axisValue;
		private AxisSmithBase m_axis;
		private string m_strPostFix = "";

		/// <summary>
		/// Real value.
		/// </summary>
		[Description("Real value.")]
		public double RealValue { get { return m_axisValue; } }

		/// <summary>
		/// Real value as string.
		/// </summary>
		[Description("Real value as string.")]
		public string RealValueAsString
		{
			// Starts empty. A handler writes the display text for RealValue here.
			get { return m_strPostFix; }
			set { m_strPostFix = value; }
		}//end RealValueAsString
	}//end SupplyCustomRealStringEventArgs
}//end namespace
