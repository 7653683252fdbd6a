namespace Arction.Wpf.Charting.Axes
{
	using System;
	using System.ComponentModel;
	using System.Windows;

	using Arction.Wpf.Charting;
using A;

	#region Axis3DBase

	/// <summary>
	/// 3D Y axis.
	/// </summary>
	[Serializable()]
	[Description("3D Y axis.")]
	[TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
	public class AxisY3D : Axis3DBase
	{
		#region Constructors.

		/// <summary>
		/// Class constructor.
		/// </summary>
		public AxisY3D() : base(null, true, AxisDimension3D.Y)
		{
		} //Constructor.

		/// <summary>
		/// Class constructor.
		/// </summary>
		public AxisY3D(Views.View3D.View3DBase owner, bool isPrimary) : base(owner, isPrimary, AxisDimension3D.Y)
		{
		} //Constructor.

		/// <summary>
		/// Dispose axis.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#endregion

		#region Properties.
                
		/// <summary>
		/// No initializer here, so a new axis starts at the enum's zero value; the DefaultValue
		/// attribute only tells the designer what not to serialize.
		/// </summary>
		internal AxisYLocation3D m_location;

		/// <summary>
		/// Manual location of 3D Y axis.
		/// 
		/// If your selection cannot work with the current AutoLocation selection, then your selection is simply ignored.
		/// </summary>
		[ Description ("Manually set location. This selection is ignored when AutoLocation is used.") ]
		[ DefaultValue( AxisYLocation3D.FrontLeft ) ]
		public AxisYLocation3D Location
		{
			get
			{
				return m_location;
			}
			set
			{
				m_location = value;
                // Location changes axis geometry, so formatting runs before the redraw request
                // that follows.
                GEC(); // FormatAxis

				// Chart needs redraw.
				this.SDC(this, this, 0u, "");
			}
		} //Location.

		// Axis orientation 
		internal PlaneYAxis3D m_orientationPlane;

		/// <summary>
		/// Rotation plane of 3D Y axis.
		/// 
		/// Useful if 3D Y axis must be rotated around own axis.
		/// </summary>
		[ DefaultValue( PlaneYAxis3D.XY ) ]
		[ Description ("Orientation plane of the axis bar and ticks.") ]
		public PlaneYAxis3D Orientation
		{
			get
			{
				return m_orientationPlane;
			}
			set
			{
				m_orientationPlane = value;
				// Orientation moves the bar and ticks, so the axis is reformatted before the
				// redraw request.
				GEC(); // FormatAxis

				// Chart needs redraw.
				this.SDC(this, this, 0u, "");
			}
		} //Orientation.

		#endregion
	} //AxisY3D.

	#endregion Axis3DBase
}
