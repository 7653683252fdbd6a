using System;
using System.ComponentModel;
using System.Windows;

using Arction.Wpf.Charting;
using A;

namespace Arction.Wpf.Charting.Axes
{
	#region Axis3DBase

	/// <summary>
	///  3D Z axis
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
	[Description("3D Z axis.")]
	public class AxisZ3D : Axis3DBase
	{
		#region Constructors.

		/// <summary>
		/// Class constructor.
		/// </summary>
		public AxisZ3D() : base(null, true, AxisDimension3D.Z)
		{
		} //Constructor.

		/// <summary>
		/// Class constructor.
		/// </summary>
		public AxisZ3D(Views.View3D.View3DBase owner, bool isPrimary) : base(owner, isPrimary, AxisDimension3D.Z)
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
		/// Manual location of 3D Z axis.
		/// This selection is ignored when AutoLocation is enabled.
		/// </summary>
		[ DefaultValue( AxisZLocation3D.BottomRight ) ]
		[ Description ("Manually set location. This selection is ignored when AutoLocation is used.") ]
		public AxisZLocation3D Location
		{
			get
			{
				return m_location;
			}
			set
			{
				m_location = value;
                // Reformat first so the redraw that follows uses the new placement.
                GEC(); // FormatAxes

				// Chart needs redraw.
				this.SDC(this, this, 0u, "");
			}
		} //Location.
		/// <summary>
		/// Initialized to match its DefaultValue attribute, so a fresh axis and an unserialized one
		/// agree.
		/// </summary>
		internal AxisZLocation3D m_location = AxisZLocation3D.BottomRight;

		// Axis orientation 
		internal PlaneZAxis3D m_orientationPlane = PlaneZAxis3D.YZ;

		/// <summary>
		/// Rotation plane of 3D Z axis.
		/// 
		/// Useful if 3D Z axis must be rotated around own axis.
		/// </summary>
		[ DefaultValue( PlaneZAxis3D.YZ ) ]
		[ Description ("Orientation plane of the axis bar and ticks.") ]
		public PlaneZAxis3D Orientation
		{
			get
			{
				return m_orientationPlane;
			}
			set
			{
				m_orientationPlane = value;
				// Orientation changes the bar and tick geometry, so formatting runs before the
				// redraw request.
				GEC(); // FormatAxis

				// Chart needs redraw.
				this.SDC(this, this, 0u, "");
			}
			
		} //Orientation.

		#endregion
	} //AxisZ3D.

	#endregion Axis3DBase
}
