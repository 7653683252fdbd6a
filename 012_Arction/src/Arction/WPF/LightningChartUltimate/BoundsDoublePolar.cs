using System;
using System.Windows;
using System.ComponentModel;
using System.Runtime.Serialization;

using A = A.DK;

namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
	/// Polar boundaries. Angle min...angle max and radius min... radius max.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Arction.WPF.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Description("Polar boundaries. Angle min...angle max and radius min... radius max.")]
	public class BoundsDoublePolar : ChartNode
	{
		/// <summary>
		/// Angles are kept twice. The UI fields hold degrees as set through the properties, and the
		/// other fields hold the radian copies. Radius has only one copy.
		/// </summary>
		internal double m_dAngleMinUI;
		internal double m_dAngleMin;
		internal double m_dAngleMaxUI;
		internal double m_dAngleMax;
		internal double m_dRadiusMin;
		internal double m_dRadiusMax;

		/// <summary>
		/// Constructor
		/// </summary>
		public BoundsDoublePolar()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public BoundsDoublePolar(IChartNode owner, double angleMin, double angleMax, double radiusMin,double radiusMax) : base (owner)
		{
			// Each angle pair must be set together, or the degree and radian values disagree.
			this.m_dAngleMin = MathRoutines.DegreesAsRadians(angleMin);
			this.m_dAngleMinUI = angleMin;
			this.m_dAngleMaxUI = angleMax;
			this.m_dAngleMax = MathRoutines.DegreesAsRadians(angleMax);
			this.m_dRadiusMin = radiusMin;
			this.m_dRadiusMax = radiusMax;
			// The fields are assigned first, so the change callbacks raised by SetCurrentValue
			// find equal values and return without notifying a chart.
			this.InitDependencyProperties();
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public BoundsDoublePolar(double angleMin, double angleMax, double radiusMin,double radiusMax)
		{
			this.m_dAngleMin = MathRoutines.DegreesAsRadians(angleMin);
			this.m_dAngleMax = MathRoutines.DegreesAsRadians(angleMax);
			this.m_dAngleMinUI = angleMin;
			this.m_dAngleMaxUI = angleMax;
			this.m_dRadiusMin = radiusMin;
			this.m_dRadiusMax = radiusMax;
			this.InitDependencyProperties();
		}

		/// <summary>
		/// AngleMin dependency property.
		/// </summary>
		public static readonly DependencyProperty AngleMinProperty =
			DependencyProperty.Register(A.B(30169), typeof(double), typeof(BoundsDoublePolar),
			new PropertyMetadata((double)0, AngleMinChanged));

		/// <summary>
		/// AngleMax dependency property.
		/// </summary>
		public static readonly DependencyProperty AngleMaxProperty =
			DependencyProperty.Register(A.B(30186), typeof(double), typeof(BoundsDoublePolar),
			new PropertyMetadata((double)0, AngleMaxChanged));

		/// <summary>
		/// RadiusMin dependency property.
		/// </summary>
		public static readonly DependencyProperty RadiusMinProperty =
			DependencyProperty.Register(A.B(30203), typeof(double), typeof(BoundsDoublePolar),
			new PropertyMetadata((double)0, RadiusMinChanged));

		/// <summary>
		/// RadiusMax dependency property.
		/// </summary>
		public static readonly DependencyProperty RadiusMaxProperty =
			DependencyProperty.Register(A.B(30222), typeof(double), typeof(BoundsDoublePolar),
			new PropertyMetadata((double)0, RadiusMaxChanged));

		/// <summary>
		/// AngleMin dependency property changed
		/// </summary>
		internal static void AngleMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BoundsDoublePolar parent = (BoundsDoublePolar)d;

			// This equality guard also stops a repeat notification when InitDependencyProperties
			// pushes a value that is already stored.
			double angleMin = (double)e.NewValue;

			//Make sure angle value has been changed
			if (parent.m_dAngleMinUI == angleMin)
				return;

			// The degree value is stored before converting, so the radian copy always matches it.
			// For example, 90 degrees is stored as about 1.5708 radians.
			parent.m_dAngleMinUI = angleMin;
			parent.m_dAngleMin = MathRoutines.DegreesAsRadians(parent.m_dAngleMinUI);
			parent.NotifyValueChanged(0);
		}
		/// <summary>
		/// AngleMax dependency property changed
		/// </summary>
		internal static void AngleMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BoundsDoublePolar parent = (BoundsDoublePolar)d;

			double angleMax = (double)e.NewValue;

			//Make sure angle value has been changed
			if (parent.m_dAngleMaxUI == angleMax)
				return;

			parent.m_dAngleMaxUI = angleMax;
			parent.m_dAngleMax = MathRoutines.DegreesAsRadians(parent.m_dAngleMaxUI);
			parent.NotifyValueChanged(0);
		}

		/// <summary>
		/// RadiusMin dependency property changed
		/// </summary>
		internal static void RadiusMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BoundsDoublePolar parent = (BoundsDoublePolar)d;

			double radiusMin = (double)e.NewValue;

			//Make sure radius value has been changed
			if (parent.m_dRadiusMin == radiusMin)
				return;

			parent.m_dRadiusMin = radiusMin;
			parent.NotifyValueChanged(0);
		}
		/// <summary>
		/// RadiusMax dependency property changed
		/// </summary>
		internal static void RadiusMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BoundsDoublePolar parent = (BoundsDoublePolar)d;

			double radiusMax = (double)e.NewValue;

			//Make sure radius value has been changed
			if (parent.m_dRadiusMax == radiusMax)
				return;

			parent.m_dRadiusMax = radiusMax;
			parent.NotifyValueChanged(0);
		}
		
		/// <summary>
		/// Pushes a change up to the owning chart and redraws it. Without an owner chart nothing is
		/// notified and nothing is redrawn.
		/// </summary>
		internal void NotifyValueChanged(UInt32 changeType)
		{
			LightningChartUltimate owner = ChartNode.GetOwnerChart(this);
			if (owner != null)
			{
				// The counter marks an update in progress, so changes raised inside
				// ChildPropertyChanged don't each trigger their own redraw.
				lock (owner.m_oUpdateLock)
					owner.m_iUpdateLockCount++;

				this.ChildPropertyChanged(this, this, changeType, "");

				lock (owner.m_oUpdateLock)
					owner.m_iUpdateLockCount--;

				// Redraws only when no other update is pending. With nested notifications, only
				// the one that brings the count back to zero invalidates.
				if (owner.m_iUpdateLockCount == 0)
					owner.InvalidateVisual();
			}
		}

		/// <summary>
		/// Initializes properties in constructors.
		/// </summary>
		void InitDependencyProperties()
		{
			//Angle min dependency property
			this.SetCurrentValue(BoundsDoublePolar.AngleMinProperty, this.m_dAngleMinUI);			
			//Angle max dependency property
			this.SetCurrentValue(BoundsDoublePolar.AngleMaxProperty, this.m_dAngleMaxUI);	
			//Radius min dependency property
			this.SetCurrentValue(BoundsDoublePolar.RadiusMinProperty, this.m_dRadiusMin);			
			//Radius max dependency property
			this.SetCurrentValue(BoundsDoublePolar.RadiusMaxProperty, this.m_dRadiusMax);					
		}

		/// <summary>
		/// Gets or sets angle minimum value. This is a dependency property
		/// </summary>
		[Description("Gets or sets angle minimum value. This is a dependency property.")]
		[DefaultValue(typeof(double), "0")]
		public double AngleMin
		{
			get { return (double)GetValue(AngleMinProperty); }
			set { SetValue(AngleMinProperty, value); }
		}


		/// <summary>
		/// Gets or sets angle maximum value. This is a dependency property
		/// </summary>
		[Description("Gets or sets angle maximum value. This is a dependency property.")]
		[DefaultValue(typeof(double), "0")]
		public double AngleMax
		{
			get { return (double)GetValue(AngleMaxProperty); }
			set { SetValue(AngleMaxProperty, value); }
		}

		/// <summary>
		/// Gets or sets radius minimum value. This is a dependency property
		/// </summary>
		[Description("Gets or sets radius minimum value. This is a dependency property.")]
		[DefaultValue(typeof(double), "0")]
		public double RadiusMin
		{
			get { return (double)GetValue(RadiusMinProperty); }
			set { SetValue(RadiusMinProperty, value); }
		}

		/// <summary>
		/// Gets or sets radius maximum value. This is a dependency property
		/// </summary>
		[Description("Gets or sets radius maximum value. This is a dependency property.")]
		[DefaultValue(typeof(double), "0")]
		public double RadiusMax
		{
			get { return (double)GetValue(RadiusMaxProperty); }
			set { SetValue(RadiusMaxProperty, value); }
		}

		/// <summary>
		/// Creates a new instance of the Freezable derived class.
		/// </summary>
		/// <returns>The new instance.</returns>
		protected override Freezable CreateInstanceCore()
		{
			// Freezable cloning needs a new empty instance of this exact type. The values are
			// copied into it afterwards.
			return new BoundsDoublePolar();
		}

		/// <summary>
		/// Makes a deep copy of this object.
		/// </summary>
		/// <param name="sourceFreezable">The object to clone.</param>
		protected override void ClonePrivates(Freezable sourceFreezable)
		{
			base.ClonePrivates(sourceFreezable);
			BoundsDoublePolar source = sourceFreezable as BoundsDoublePolar;

			this.m_dAngleMax = source.m_dAngleMax;
			this.m_dAngleMin = source.m_dAngleMin;
		}

		/// <summary>
		/// Sets bounds values.
		/// </summary>
		/// <param name="aMin"></param>
		/// <param name="rMin"></param>
		/// <param name="aMax"></param>
		/// <param name="rMax"></param>
		public void SetValues(double aMin,double rMin,double aMax,double rMax)
		{
			this.m_dAngleMinUI = aMin;
			this.m_dAngleMaxUI = aMax;
			this.m_dAngleMin = MathRoutines.DegreesAsRadians(aMin);
			this.m_dRadiusMin = rMin;
			this.m_dAngleMax = MathRoutines.DegreesAsRadians(aMax);
			this.m_dRadiusMax = rMax;
			// The fields already hold the new values, so the callbacks return early. The single
			// call below then notifies once for all four values instead of once per property.
			this.InitDependencyProperties();
			// This goes straight to ChildPropertyChanged, so unlike the property setters it
			// doesn't touch the update counter or call InvalidateVisual here.
			this.ChildPropertyChanged(this, this, 0, "");
		}

		/// <summary>
		/// Deserialized event
		/// </summary>
		/// <param name="context"></param>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// After deserialization, child nodes get this object as their owner again, so their
			// notifications reach it.
			this.SetSubNodeOwners(this);
		}

		/// <summary>
		/// Converts to string
		/// </summary>
		/// <returns>String value</returns>
		public override String ToString()
		{
			return "";
		}
	}
}
