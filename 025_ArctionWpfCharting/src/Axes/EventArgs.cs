namespace Arction.Wpf.Charting.Axes
{
	using System.ComponentModel;

	#region SupplyCustomAmplitudeStringEventArgs

	/// <summary>
	/// SupplyCustomAmplitudeString event arguments.
	/// </summary>
	public class SupplyCustomAmplitudeStringEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Amplitude axis value.
		/// </summary>
		public double Value;

		/// <summary>
		/// String out. Set this to supply new string.
		/// </summary>
		public string ValueAsString;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public SupplyCustomAmplitudeStringEventArgs()
		{
			Value = double.NaN;
			// The default text comes from the shared string table; handlers overwrite it to supply
			// their own label.
			ValueAsString = A.DM.C(4086);
		} //Constructor.
	} //SupplyCustomAmplitudeString.

	#endregion

	#region AngleChanged

	/// <summary>
	/// Event arguments class for radar axis angle events.
	/// </summary>
	public sealed class AngleChangedEventArgs : ChartEventArgs
	{
        /// <summary>
        /// Owner axis.
        /// </summary>
        public AxisRoundBase Axis;
		
		/// <summary>
		/// New angle of axis in degrees.
		/// </summary>
		public double Angle = double.NaN;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public AngleChangedEventArgs()
		{
		} //Constructor.
	} //AngleChanged.

	#endregion AngleChanged

	#region SupplyCustomRadarAngleStringEventArgs

	/// <summary>
	/// SupplyCustomRadarAngleString event arguments class.
	/// </summary>
	public class SupplyCustomAngleStringEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Radar angle axis value in degrees.
		/// </summary>
		public double Angle;

		/// <summary>
		/// Radar angle as string.
		/// </summary>
		public string AngleAsString;

		/// <summary>
		/// The actual angle used to set the label position. In world coordinates.
		/// </summary>
		public double LabelAngle;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public SupplyCustomAngleStringEventArgs()
		{
			Angle = double.NaN;
			// Angle and LabelAngle start as NaN, so an unset value is distinct from a real angle
			// of 0.
			AngleAsString = A.DM.C(4086);
			LabelAngle = double.NaN;
		} //Constructor.
	} //SupplyCustomAngleStringEventArgs.

	#endregion

	#region SupplyCustomImgStringEventArgs

	/// <summary>
	/// Imaginary value event arguments class.
	/// </summary>
	[Description("Imaginary value event arguments class.")]
	public class SupplyCustomImgStringEventArgs : System.EventArgs
	{
		// m_dAngle is Imaginary
		private double m_dAngle;

		private AxisSmithBase m_owner;

		/// <summary>
		/// Default text comes from the shared string table and stays in use unless a handler sets
		/// ImgValueAsString.
		/// </summary>
		private string m_strImgValueAsString = global::A.DM.C(4086);

		/// <summary>
		/// Creates objects of class.
		/// </summary>
		/// <param name="angle"></param>
		/// <param name="axis"></param>
		public SupplyCustomImgStringEventArgs(double angle, AxisSmithBase axis)
		{
			m_dAngle = angle;
			m_owner = axis;
		}

		/// <summary>
		/// <para>
		/// Imaginary value.
		/// </para>
		/// </summary>
		[Description("Imaginary value.")]
		public double ImgValue
		{
			get { return m_dAngle; }
		}
		/// <summary>
		/// <para>
		/// Imaginary value as string.
		/// </para>
		/// </summary>
		[Description("Imaginary value as string.")]
		public string ImgValueAsString
		{
			get { return m_strImgValueAsString; }
			set { m_strImgValueAsString = value; }
		}
	}

	#endregion SupplyCustomImgStringEventArgs

	#region SupplyCustomRealStringEventArgs

	/// <summary>
	/// Axis value event arguments class.
	/// </summary>
	[Description("Axis value event arguments class.")]
	public class SupplyCustomRealStringEventArgs : System.EventArgs
	{
		// m_dAngle is Real
		private double m_dAngle;

		private AxisSmithBase m_owner;

		/// <summary>
		/// Default text comes from the shared string table and stays in use unless a handler sets
		/// RealValueAsString.
		/// </summary>
		private string m_strRealValueAsString = global::A.DM.C(4086);

		/// <summary>
		/// Creates objects of class.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="axis"></param>
		public SupplyCustomRealStringEventArgs(double value, AxisSmithBase axis)
		{
			// Despite its name, the field holds the real part passed in; RealValue returns it.
			m_dAngle = value;
			m_owner = axis;
		}

		/// <summary>
		/// <para>
		/// Real value.
		/// </para>
		/// </summary>
		[Description("Real value.")]
		public double RealValue
		{
			get { return m_dAngle; }
		}
		/// <summary>
		/// <para>
		/// Real value as string.
		/// </para>
		/// </summary>
		[Description("Real value as string.")]
		public string RealValueAsString
		{
			get { return m_strRealValueAsString; }
			set { m_strRealValueAsString = value; }
		}
	} //Class

	#endregion SupplyCustomRealStringEventArgs

	#region FormatValueLabel

	/// <summary>
	/// Event arguments class for FormatValueLabel event.
	/// </summary>
	public class FormatValueLabelEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Axis reference.
		/// </summary>
		public AxisBase Axis;

		/// <summary>
		/// Value.
		/// </summary>
		public double Value;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public FormatValueLabelEventArgs()
		{
			this.Axis = null;
			// NaN marks that no value has been supplied yet.
			this.Value = double.NaN;
		} //Constructor.
	} //FormatValueLabel.

	#endregion

	#region RangeChanged

	/// <summary>
	/// Event arguments class for range change events.
	/// </summary>
	public abstract class RangeChangedBaseEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Should chart not call (re)paint method. You can implement soft repaint algorithm yourself !
		/// User can implement smooth scrolling of axis via clearing all chart tools and adding points to charts and then redraw when needed.
		/// 
		/// This functionality can be used at any event.
		/// </summary>
		public bool CancelRendering;

		/// <summary>
		/// New maximum. Please be aware that what is correct for radar axis and polar axis might be opposite for other chart types!
		/// </summary>
		public double NewMax;

		/// <summary>
		/// New minimum. Please be aware that what is correct for radar axis and polar axis might be opposite for other chart types!
		/// </summary>
		public double NewMin;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public RangeChangedBaseEventArgs()
		{
			this.CancelRendering = false;
			// NaN marks an unset limit; a handler should check for it before using the range.
			this.NewMax = double.NaN;
			this.NewMin = double.NaN;
		} //Constructor.
	} //RangeChanged.

	/// <summary>
	/// Event arguments class for range change events.
	/// </summary>
	public class RangeChangedEventArgs : RangeChangedBaseEventArgs
	{
		/// <summary>
		/// Axis owner of range.
		/// </summary>
		public AxisBase Axis;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public RangeChangedEventArgs()
		{
			this.Axis = null;
		} //Constructor.
	} //RangeChanged.

    /// <summary>
    /// Event arguments class for range changes events.
    /// </summary>
    public class RangeChangedPolarEventArgs : RangeChangedBaseEventArgs
    {
        /// <summary>
        /// Axis owner of this range.
        /// </summary>
        public AxisPolarBase Axis;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public RangeChangedPolarEventArgs()
        {
            this.Axis = null;
        } //Constructor.
    } //RangeChangedPolarEventArgs.

    /// <summary>
    /// Event arguments class for smith reference range change events
    /// </summary>
    public class RangeChangedSmithEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Should chart not call (re)paint method. You can implement soft repaint algorithm yourself !
        /// User can implement smooth paning of axis via clearing all chart tools and adding points to charts and then redraw when needed.
        /// 
        /// This functionality can be used at any event.
        /// </summary>
        public bool CancelRendering;

        /// <summary>
        ///  Axis owner of range.
        /// </summary>
        public AxisSmithBase Axis;

        /// <summary>
        /// Value in which ever units selected. Could be normal value or dB value or VSWR value.
        /// </summary>
        public double NewReferenceValue;

		/// <summary>
		/// Internal, so only the library itself creates these arguments; CancelRendering starts
		/// false.
		/// </summary>
		internal RangeChangedSmithEventArgs(AxisSmithBase axis, double dNewReferenceValue)
		{
			this.Axis = axis;
			this.NewReferenceValue = dNewReferenceValue;
		}
    } //RangeChangedSmithEventArgs.

	#endregion RangeChanged
}
