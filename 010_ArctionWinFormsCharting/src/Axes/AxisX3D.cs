namespace Arction.WinForms.Charting.Axes
{
	#region Namespace directives
	using System;
	using System.ComponentModel;
	using Arction.WinForms.Charting;
	using Arction.WinForms.Charting.Views;
	using Arction.WinForms.Charting.Views.ViewXY;
	using Arction.WinForms.Charting.SeriesXY;
	using Arction.WinForms.Charting.Views.View3D;
	using Arction.WinForms.Charting.Views.ViewPolar;
	using Arction.WinForms.Charting.Views.ViewSmith;
	using Arction.WinForms.Charting.Annotations;
	using Arction.WinForms.Charting.Axes;
	using Arction.WinForms.Charting.Fills;
	using Arction.WinForms.Charting.TypeConverters;
	#endregion

	/// <summary>
	/// X-axis for 3D cases.
	/// </summary>
	[Serializable]
	[TypeConverter( typeof( GeneralTypeConverter ) )]
	[Description("3D X-axis.")]
	public class AxisX3D : Axis3DBase		
	{
		#region Fields
		/// <summary>
		/// Not set by the constructors shown, so a new axis starts at the enum's zero value, which
		/// may differ from the BottomFront declared as the designer default.
		/// </summary>
		internal AxisXLocation3D m_location;	//location of the axis.
		/// <summary>
		/// Not set by the constructors shown; a new axis starts at the enum's zero value, not
		/// necessarily the XY designer default.
		/// </summary>
		internal PlaneXAxis3D m_orientationPlane;
		#endregion

		#region Constructors.
		/// <summary>
		/// Default constructor.
		/// </summary>
		public AxisX3D()
			: base(null, true, AxisDimension3D.X)
		{
		}

		/// <summary>
		/// Constructor with defined owner.
		/// </summary>
		public AxisX3D(View3DBase owner, bool isPrimary)
			: base(owner, isPrimary, AxisDimension3D.X)
		{
		}
		#endregion

		#region Protected Methods.
		/// <summary>
		/// Rebuild references to other objects.
		/// For example when deserialized.
		/// </summary>
		protected override void HandleDeserialization()
		{
			// No state of its own to rebuild; the two enum fields are serialized directly.
			base.HandleDeserialization();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Manually set location. This selection is ignored when AutoLocation is used.
		/// </summary>
		[Description("Manually set location. This selection is ignored when AutoLocation is used.")]
		[DefaultValue( AxisXLocation3D.BottomFront )]
		public AxisXLocation3D Location
		{
			get
			{
				return m_location;
			}
			set
			{
				// No equality check: assigning the current value still raises both notifications,
				// so the chart redraws on every set.
				m_location = value;
				// The property-change event is raised before the axis-change notification;
				// listeners to the property event run before the chart has handled the axis
				// change.
				SendPropChangedEvent();
				OnAxisChanged(this, this, 0u, "");
			}
		}
		

		/// <summary>
		/// Orientation plane of the axis bar and ticks.
		/// </summary>
		[Description("Orientation plane of the axis bar and ticks.")]
		[DefaultValue(PlaneXAxis3D.XY)]
		public PlaneXAxis3D Orientation
		{
			get
			{
				return m_orientationPlane;
			}
			set
			{
				// Same pattern as Location: the value is stored first so that both notifications
				// below read the new plane.
				m_orientationPlane = value;
				SendPropChangedEvent();
				OnAxisChanged(this, this, 0u, "");
			}
		}
		#endregion

	}
}
