using System;
using System.ComponentModel;
using System.Windows;

using Arction.WPF.LightningChartUltimate.Views.View3D;
using Arction.WPF.LightningChartUltimate.TypeConverters;

namespace Arction.WPF.LightningChartUltimate.Axes
{
	/// <summary>
	/// Summary description for AxisX3D.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("3D X axis.")]
	public class AxisX3D : Axis3DBase
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public AxisX3D()
			: base(null, true, AxisDimension3D.X)
		{
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner">Owning 3D view.</param>
		/// <param name="isPrimary">True for the primary axis.</param>
		public AxisX3D(View3DBase owner, bool isPrimary)
			: base(owner, isPrimary, AxisDimension3D.X)
		{
		}
		/// <summary>
		/// Location DependencyProperty
		/// </summary>
		public static readonly DependencyProperty LocationProperty =
		DependencyProperty.Register("Location", typeof(AxisXLocation3D), typeof(AxisX3D),
				new PropertyMetadata(AxisXLocation3D.BottomFront, LocationChanged));

		/// <summary>
		/// Mirror of the Location property value, written only by LocationChanged, so that code
		/// reading the field gets the value without calling GetValue.
		/// </summary>
		internal AxisXLocation3D m_location;
		internal static void LocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisX3D obj = (AxisX3D)d;
			AxisXLocation3D newValue = (AxisXLocation3D)e.NewValue;

			// If the field already holds the new value, nothing is refreshed and no redraw is
			// requested.
			if (obj.m_location == newValue)
			{
				return;
			}
			else
			{
				// Store the value before refreshing, so any read of the field during UpdateAxis or
				// the redraw request already sees it.
				obj.m_location = newValue;
				obj.UpdateAxis();
				obj.NotifyChanged(0);
				return;
			}
		}
		/// <summary>
		/// Gets or sets set location manually. This selection is ignored when AutoLocation is used. This is a dependency property.
		/// </summary>
		[Description("Gets or sets set location manually. This selection is ignored when AutoLocation is used. This is a dependency property.")]
		[DefaultValue(AxisXLocation3D.BottomFront)]
		public AxisXLocation3D Location
		{
			get
			{
				return (AxisXLocation3D)GetValue(AxisX3D.LocationProperty);
			}
			set
			{
				// Assignment goes through SetValue so that LocationChanged runs and keeps
				// m_location in step.
				SetValue(AxisX3D.LocationProperty, value);
			}
		}


		/// <summary>
		/// Orientation DependencyProperty
		/// </summary>
		public static readonly DependencyProperty OrientationProperty =
		DependencyProperty.Register("Orientation", typeof(PlaneXAxis3D), typeof(AxisX3D),
				new PropertyMetadata(PlaneXAxis3D.XY, OrientationChanged));

		/// <summary>
		/// Mirror of the Orientation property value, written only by OrientationChanged.
		/// </summary>
		internal PlaneXAxis3D m_orientationPlane;
		internal static void OrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisX3D obj = (AxisX3D)d;
			PlaneXAxis3D newValue = (PlaneXAxis3D)e.NewValue;

			if (obj.m_orientationPlane == newValue)
			{
				return;
			}
			else
			{
				obj.m_orientationPlane = newValue;
				obj.UpdateAxis();
				obj.NotifyChanged(0);
				return;
			}
		}
		/// <summary>
		/// Gets or sets orientation plane of the axis bar and ticks. This is a dependency property.
		/// </summary>
		[DefaultValue(PlaneXAxis3D.XY)]
		[Description("Gets or sets orientation plane of the axis bar and ticks. This is a dependency property.")]
		public PlaneXAxis3D Orientation
		{
			get
			{
				return (PlaneXAxis3D)GetValue(AxisX3D.OrientationProperty);
			}
			set
			{
				SetValue(AxisX3D.OrientationProperty, value);
			}
		}

		#region ILightningChartUltimateComponent

		/// <summary>
		/// This method is required by WPF.
		/// </summary>
		/// <returns>New AxisX3D instance.</returns>
		protected override Freezable CreateInstanceCore()
		{
			// Freezable cloning builds the copy from this instance and then copies the property
			// values into it, which also runs the change callbacks.
			return new AxisX3D();
		}

		#endregion
		/// <summary>
		/// Handles deserialization.
		/// </summary>
		protected override void HandleDeserialization()
		{
			base.HandleDeserialization();
		}

	}
}
