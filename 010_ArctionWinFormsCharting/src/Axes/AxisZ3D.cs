using System;

using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.View3D;

namespace Arction.WinForms.Charting.Axes
{
	/// <summary>
	/// 3D Z axis.
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable()]
	[Description("3D Z axis.")]
	public class AxisZ3D : Axis3DBase
	{
		/// <summary>
		/// Field initializers give a new Z axis its bottom-right location and YZ plane before any
		/// setter runs.
		/// </summary>
		internal AxisZLocation3D m_location = AxisZLocation3D.BottomRight;
		internal PlaneZAxis3D m_orientationPlane = PlaneZAxis3D.YZ;

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisZ3D() : base(null, true, AxisDimension3D.Z)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisZ3D(View3DBase owner, bool isPrimary) : base(owner, isPrimary, AxisDimension3D.Z)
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
		[DefaultValue(AxisZLocation3D.BottomRight)]
		public AxisZLocation3D Location
		{
			get { return m_location; }
			set
			{
				// There is no equality check, so every assignment recomputes placement and raises
				// a change notification.
				m_location = value;
				// Placement is updated first so that change listeners observe the new position.
				UpdateAxisPlacement();
				FireChangedEvent(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Orientation plane of the axis bar and ticks.
		/// </summary>
		[Description("Orientation plane of the axis bar and ticks.")]
		[DefaultValue(PlaneZAxis3D.YZ)]
		public PlaneZAxis3D Orientation
		{
			get { return m_orientationPlane; }
			set
			{
				// Every assignment recomputes placement and then notifies listeners, even when the
				// value is unchanged.
				m_orientationPlane = value;
				UpdateAxisPlacement();
				FireChangedEvent(this, this, 0u, "");
			}
		}

	}//end AxisZ3D
}//end namespace
