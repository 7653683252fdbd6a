using System;

using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.View3D;

namespace Arction.WinForms.Charting.Axes
{
	/// <summary>
	/// 3D Y axis.
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable()]
	[Description("3D Y axis.")]
	public class AxisY3D : Axis3DBase
	{
		/// <summary>
		/// Holds the placement used when AutoLocation is off. Changing it goes through Location so
		/// that placement is recomputed.
		/// </summary>
		internal AxisYLocation3D m_location;
		/// <summary>
		/// Holds the plane that axis bar and ticks are drawn in. Changing it goes through
		/// Orientation so that placement is recomputed.
		/// </summary>
		internal PlaneYAxis3D m_orientationPlane;

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisY3D() : base(null, true, AxisDimension3D.Y)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisY3D(View3DBase owner, bool isPrimary) : base(owner, isPrimary, AxisDimension3D.Y)
		{
		}

		/// <summary>
		/// Releases resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		/// <summary>
		/// Manually set location. Ignored when AutoLocation is used.
		/// </summary>
		[Description("Manually set location. This selection is ignored when AutoLocation is used.")]
		[DefaultValue(AxisYLocation3D.FrontLeft)]
		public AxisYLocation3D Location
		{
			get { return m_location; }
			set
			{
				// There is no equality check, so every assignment recomputes placement and raises
				// a change notification, even when the value is unchanged.
				m_location = value;
				// Placement is recomputed before the change event fires, so listeners see the
				// updated geometry.
				UpdateAxisPlacement();
				FireChangedEvent(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Orientation plane of the axis bar and ticks.
		/// </summary>
		[Description("Orientation plane of the axis bar and ticks.")]
		[DefaultValue(PlaneYAxis3D.XY)]
		public PlaneYAxis3D Orientation
		{
			get { return m_orientationPlane; }
			set
			{
				// As with Location, every assignment recomputes placement and then notifies
				// listeners.
				m_orientationPlane = value;
				UpdateAxisPlacement();
				FireChangedEvent(this, this, 0u, "");
			}
		}

	}//end AxisY3D
}//end namespace
