using System;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using Arction.WPF.LightningChartUltimate.TypeConverters;

using SM = System.Math;

namespace Arction.WPF.LightningChartUltimate.Views.View3D
{
	/// <summary>
	/// Light in 3D.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Light in 3D.")]
	public class Light3D : ChartNode
	{
		#region --- SubClasses & other Types -------------------------------------------
		/// <summary>
		/// Coerce value handler.
		/// </summary>
		internal delegate object CoerceValueHandler(DependencyObject d, object e);
		#endregion

		#region --- Private fields ------------------------------------------------------
		/// <summary>
		/// Only the owner-taking constructors set these flags, and ClonePrivates copies them. The
		/// parameterless constructor leaves both false.
		/// </summary>
		internal bool
			m_bIsCreatedByContructor,
			m_bIsCreatedByUserCode;

		/// <summary>
		/// Target coordinate
		/// </summary>
		internal PointFloatXYZ m_target;

		/// <summary>
		/// Light location.
		/// </summary>
		internal PointFloatXYZ m_location;

		/// <summary>
		/// Enabled/disabled.
		/// </summary>
		internal bool m_bEnabled = true;

		/// <summary>
		/// Type.
		/// </summary>
		internal LightType m_type = LightType.PointOfLight;

		/// <summary>
		/// Ambient color.
		/// </summary>
		internal System.Drawing.Color m_ambientColor = System.Drawing.Color.Black;

		/// <summary>
		/// Diffuse color.
		/// </summary>
		internal System.Drawing.Color m_diffuseColor = System.Drawing.Color.White;

		/// <summary>
		/// Specular color.
		/// </summary>
		internal System.Drawing.Color m_specularColor = System.Drawing.Color.White;

		/// <summary>
		/// Spotlight spread angle.
		/// </summary>
		internal double m_dSpotlightConeAngle = 45;

		/// <summary>
		/// Spotlight distribution.
		/// </summary>
		internal double m_dSpotlightDistribution = 50;

		/// <summary>
		/// Light follows the camera location.
		/// </summary>
		internal bool m_bLocationFromCamera = true;

		/// <summary>
		/// Attenuation, constant.
		/// </summary>
		internal double m_dAttn0 = 0.5;

		/// <summary>
		/// Attenuation, linear.
		/// </summary>
		internal double m_dAttn1 = 0.1;

		/// <summary>
		/// Attenuation, quadratic.
		/// </summary>
		internal double m_dAttn2 = 0.05;
		#endregion

		#region --- Constructors & Destructors -------------------------------------------
		/// <summary>
		/// Constructor.
		/// </summary>
		public Light3D(IChartNode owner) : base(owner)
		{
			// this has been created by user code 
			m_bIsCreatedByUserCode = true;

			// Registered defaults for Target and Location are null, so InitializeProperties gives
			// each instance its own points and its starting colours.
			InitializeProperties();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public Light3D()
		{
			// CreateInstanceCore uses this constructor. It has no owner, so
			// NotifyContainerPropertyChanged does nothing until an owner is found.
			InitializeProperties();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="createdByConstructor"></param>
		internal Light3D(IChartNode owner, bool createdByConstructor) : base(owner)
		{
			// this has been instantiated by some constructor
			m_bIsCreatedByContructor = createdByConstructor;
	
			InitializeProperties();
		}
		#endregion

		#region --- DependencyProperties -------------------------------------------
		/// <summary>
		/// Gets or sets if the light is switched on. This is a dependency property.
		/// </summary>
		[DefaultValue(true)]
		[Description("Gets or sets if the light is switched on. This is a dependency property.")]
		public bool Enabled
		{
			get { return (bool)GetValue(EnabledProperty); }
			set { SetValue(EnabledProperty, value); }
		}
		/// <summary>
		/// Each changed callback copies the new value into its m_ field. The m_ fields are the
		/// values the rest of the light reads, so a callback that is skipped leaves the field out
		/// of step with the property.
		/// </summary>
		public static readonly DependencyProperty EnabledProperty =
			DependencyProperty.Register("Enabled", typeof(bool), typeof(Light3D), new PropertyMetadata(true, EnabledChanged));

		/// <summary>
		/// Gets or sets palette coloring type. This is a dependency property.
		/// </summary>
		[DefaultValue(LightType.PointOfLight)]
		[Description("Gets or sets palette coloring type. This is a dependency property.")]
		public LightType Type
		{
			get { return (LightType)GetValue(TypeProperty); }
			set { SetValue(TypeProperty, value); }
		}
		public static readonly DependencyProperty TypeProperty =
			DependencyProperty.Register("Type", typeof(LightType), typeof(Light3D), new PropertyMetadata(LightType.PointOfLight, TypeChanged));

		/// <summary>
		/// Gets or sets ambient color of the light. This is a dependency property.
		/// </summary>
		[DefaultValue(typeof(Color), "Black")]
		[Description("Gets or sets ambient color of the light. This is a dependency property.")]
		public Color AmbientColor
		{
			get { return (Color)GetValue(AmbientColorProperty); }
			set { SetValue(AmbientColorProperty, value); }
		}
		public static readonly DependencyProperty AmbientColorProperty =
			DependencyProperty.Register("AmbientColor", typeof(Color), typeof(Light3D), new PropertyMetadata(Colors.Black, AmbientColorChanged));

		/// <summary>
		/// Gets or sets diffuse color of the light. This is a dependency property.
		/// </summary>
		[DefaultValue(typeof(Color), "LightGray")]
		[Description("Gets or sets diffuse color of the light. This is a dependency property.")]
		public Color DiffuseColor
		{
			get { return (Color)GetValue(DiffuseColorProperty); }
			set { SetValue(DiffuseColorProperty, value); }
		}
		public static readonly DependencyProperty DiffuseColorProperty =
			DependencyProperty.Register("DiffuseColor", typeof(Color), typeof(Light3D), new PropertyMetadata(Colors.LightGray, DiffuseColorChanged));

		/// <summary>
		/// Gets or sets specular color of the light. This is a dependency property.
		/// </summary>
		[DefaultValue(typeof(Color), "Gray")]
		[Description("Gets or sets specular color of the light. This is a dependency property.")]
		public Color SpecularColor
		{
			get { return (Color)GetValue(SpecularColorProperty); }
			set { SetValue(SpecularColorProperty, value); }
		}
		public static readonly DependencyProperty SpecularColorProperty =
			DependencyProperty.Register("SpecularColor", typeof(Color), typeof(Light3D), new PropertyMetadata(Colors.Gray, SpecularColorChanged));

		/// <summary>
		/// Target coordinates. Applies to Directional light and Spotlight types.
		/// </summary>
		[Description("Target coordinates. Applies to Directional light and Spotlight types.")]
		public PointFloatXYZ Target
		{
			get { return (PointFloatXYZ)GetValue(TargetProperty); }
			set { SetValue(TargetProperty, value); }
		}
		/// <summary>
		/// The default is null rather than a point, so no single point object is shared as the
		/// default of every light. Target_Initialize supplies the per-instance value.
		/// </summary>
		public static readonly DependencyProperty TargetProperty =
			DependencyProperty.Register("Target", typeof(PointFloatXYZ), typeof(Light3D), new PropertyMetadata(null, TargetChanged));

		/// <summary>
		/// Light location.
		/// </summary>
		[Description("Light location.")]
		public PointFloatXYZ Location
		{
			get { return (PointFloatXYZ)GetValue(LocationProperty); }
			set { SetValue(LocationProperty, value); }
		}
		public static readonly DependencyProperty LocationProperty =
			DependencyProperty.Register("Location", typeof(PointFloatXYZ), typeof(Light3D), new PropertyMetadata(null, LocationChanged));

		/// <summary>
		/// Use the view camera location as the location of the light.
		/// </summary>
		[DefaultValue(true)]
		[Description("Use the view camera location as the location of the light.")]
		public bool LocationFromCamera
		{
			get { return (bool)GetValue(LocationFromCameraProperty); }
			set { SetValue(LocationFromCameraProperty, value); }
		}
		public static readonly DependencyProperty LocationFromCameraProperty =
			DependencyProperty.Register("LocationFromCamera", typeof(bool), typeof(Light3D), new PropertyMetadata(true, LocationFromCameraChanged));

		/// <summary>
		/// Lighting attenuation, constant.
		/// </summary>
		[DefaultValue(typeof(double), "0.5")]
		[Description("Lighting attenuation, constant.")]
		public double AttenuationConstant
		{
			get { return (double)GetValue(AttenuationConstantProperty); }
			set { SetValue(AttenuationConstantProperty, value); }
		}
		/// <summary>
		/// Coercion runs before AttenuationConstantChanged, so m_dAttn0 only ever gets the coerced
		/// value. Setting 25000 stores 10000.
		/// </summary>
		public static readonly DependencyProperty AttenuationConstantProperty =
			DependencyProperty.Register("AttenuationConstant", typeof(double), typeof(Light3D), new PropertyMetadata(0.5, AttenuationConstantChanged, new CoerceValueCallback(new CoerceValueHandler(CoerceAttenuationConstant).Invoke)));

		/// <summary>
		/// Lighting attenuation, linear factor.
		/// </summary>
		[DefaultValue(typeof(double), "0.1")]
		[Description("Lighting attenuation, linear factor.")]
		public double AttenuationLinear
		{
			get { return (double)GetValue(AttenuationLinearProperty); }
			set { SetValue(AttenuationLinearProperty, value); }
		}
		/// <summary>
		/// Linear and quadratic factors share one coercion, so both are stored within 0...1.
		/// </summary>
		public static readonly DependencyProperty AttenuationLinearProperty =
			DependencyProperty.Register("AttenuationLinear", typeof(double), typeof(Light3D), new PropertyMetadata(0.1, AttenuationLinearChanged, new CoerceValueCallback(new CoerceValueHandler(CoerceAttenuationFactor).Invoke)));

		/// <summary>
		/// Lighting attenuation, quadratic factor.
		/// </summary>
		[DefaultValue(typeof(double), "0.05")]
		[Description("Lighting attenuation, quadratic factor.")]
		public double AttenuationQuadratic
		{
			get { return (double)GetValue(AttenuationQuadraticProperty); }
			set { SetValue(AttenuationQuadraticProperty, value); }
		}
		public static readonly DependencyProperty AttenuationQuadraticProperty =
			DependencyProperty.Register("AttenuationQuadratic", typeof(double), typeof(Light3D), new PropertyMetadata(0.05, AttenuationQuadraticChanged, new CoerceValueCallback(new CoerceValueHandler(CoerceAttenuationFactor).Invoke)));
		#endregion

		#region --- Private routines ------------------------------------------------------
		/// <summary>
		/// Destructor.
		/// </summary>
		~Light3D()
		{
			Dispose();
		}

		/// <summary>
		/// Initiailize properties.
		/// </summary>
		private void InitializeProperties()
		{
			// Target and Location are built before the colours. The order does not matter between
			// them, because each step only touches its own field and property.
			Target_Initialize();
			Location_Initialize();

			// The diffuse and specular field initializers are White, but the registered defaults
			// are LightGray and Gray. If the converted colour equals the default, SetCurrentValue
			// does not change the effective value and the changed callback does not run. The
			// fields are therefore assigned directly here.
			m_diffuseColor = System.Drawing.Color.LightGray;
			m_specularColor = System.Drawing.Color.Gray;
			SetCurrentValue(DiffuseColorProperty, ConversionRoutines.ToMediaColor(m_diffuseColor));
			SetCurrentValue(SpecularColorProperty, ConversionRoutines.ToMediaColor(m_specularColor));
		}

		/// <summary>
		/// Initialize it.
		/// </summary>
		void Target_Initialize()
		{
			// m_target is assigned before SetCurrentValue. TargetChanged then finds the same point
			// and returns without notifying the owner during construction.
			m_target = new PointFloatXYZ(this, 0, 0, 0);
			SetCurrentValue(TargetProperty, m_target);
		}

		/// <summary>
		/// Initialize it.
		/// </summary>
		void Location_Initialize()
		{
			// Default light position. The target defaults to the origin, so the light starts left
			// of, above and in front of it.
			m_location = new PointFloatXYZ(this, -30, 50, -100);
			SetCurrentValue(LocationProperty, m_location);
		}

		/// <summary>
		/// Deallocate resources.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// Set new property to model.
		/// </summary>
		/// <param name="value"></param>
		private void Target_SetNew(PointFloatXYZ value)
		{
			// set new 
			m_target = value;
			// Assigning null to Target never leaves m_target null. A new point at (0, 0, 0) is
			// created instead.
			if (m_target != null)
			{
				// The assigned point is re-owned by this light, so changes to it are reported
				// through this node.
				m_target.SetSubNodeOwners(this);
			}
			else
			{
				// create a property
				Target_Initialize();
			}
		}

		/// <summary>
		/// Set new property to model.
		/// </summary>
		/// <param name="value"></param>
		private void Location_SetNew(PointFloatXYZ value)
		{
			// set new 
			m_location = value;
			// Null is replaced by a fresh point at (-30, 50, -100), as for Target.
			if (m_location != null)
			{
				m_location.SetSubNodeOwners(this);
			}
			else
			{
				// create a property
				Location_Initialize();
			}
		}

		/// <summary>
		/// Sets collection item and overriden property owners.
		/// </summary>
		/// <param name="ownerNode"></param>
		/// <returns></returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// set default nodes
			bool bNodeChanged = base.SetSubNodeOwners(ownerNode);

			// set nodes
			bNodeChanged |= m_target.SetSubNodeOwners(this);
			// Both calls run because |= does not short-circuit. The code relies on m_target and
			// m_location being non-null, which the *_SetNew methods keep true.
			bNodeChanged |= m_location.SetSubNodeOwners(this);
			return bNodeChanged;
		}
		#endregion

		#region --- Other event Handlers ------------------------------------------------------
		/// <summary>
		/// On deserialization.
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserialized()]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// translate what was lost in serialization to current state
			SetSubNodeOwners(this);
		}
		#endregion

		#region --- Public routines ------------------------------------------------------
		/// <summary>
		/// Formatted ToString.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "";
		}
		#endregion

		#region --- Static public routines ------------------------------------------------------
		/// <summary>
		/// Dependency property changed.
		/// </summary>
		/// <param name="d"></param>
		internal static void EnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Light3D _this = (Light3D)d;
			bool value = (bool)e.NewValue;

			// This guard is repeated in every callback. It avoids a second redraw request when the
			// field already holds the value, as happens when a field is assigned before
			// SetCurrentValue.
			if (_this.m_bEnabled == value)
				return;

			_this.m_bEnabled = value;
			_this.NotifyContainerPropertyChanged();
		}

		/// <summary>
		/// Dependency property changed.
		/// </summary>
		/// <param name="d"></param>
		internal static void TypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Light3D _this = (Light3D)d;
			LightType value = (LightType)e.NewValue;

			if (_this.m_type == value)
				return;

			_this.m_type = value;
			_this.NotifyContainerPropertyChanged();
		}

		/// <summary>
		/// Dependency property changed.
		/// </summary>
		/// <param name="d"></param>
		internal static void AmbientColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Light3D _this = (Light3D)d;
			// Colours are stored as System.Drawing colours, so the comparison is made after
			// conversion.
			System.Drawing.Color value = ConversionRoutines.ToDrawingColor((Color)e.NewValue);

			if (_this.m_ambientColor == value)
				return;

			_this.m_ambientColor = value;
			_this.NotifyContainerPropertyChanged();
		}

		/// <summary>
		/// Dependency property changed.
		/// </summary>
		/// <param name="d"></param>
		internal static void DiffuseColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Light3D _this = (Light3D)d;
			System.Drawing.Color value = ConversionRoutines.ToDrawingColor((Color)e.NewValue);

			if (_this.m_diffuseColor == value)
				return;

			_this.m_diffuseColor = value;
			_this.NotifyContainerPropertyChanged();
		}

		/// <summary>
		/// Dependency property changed.
		/// </summary>
		/// <param name="d"></param>
		internal static void SpecularColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Light3D _this = (Light3D)d;
			System.Drawing.Color value = ConversionRoutines.ToDrawingColor((Color)e.NewValue);

			if (_this.m_specularColor == value)
				return;

			_this.m_specularColor = value;
			_this.NotifyContainerPropertyChanged();
		}

		/// <summary>
		/// Dependency property changed.
		/// </summary>
		/// <param name="d"></param>
		internal static void TargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Light3D _this = (Light3D)d;
			PointFloatXYZ value = (PointFloatXYZ)e.NewValue;

			// A point that equals m_target under PointFloatXYZ's == is ignored. Target_Initialize
			// relies on this when it re-enters here from Target_SetNew.
			if (_this.m_target == value)
				return;

			// When value is null, Target_SetNew re-enters this callback through Target_Initialize.
			// That inner call returns early, and only this call notifies the owner.
			_this.Target_SetNew(value);
			_this.NotifyContainerPropertyChanged();
		}

		/// <summary>
		/// Dependency property changed.
		/// </summary>
		/// <param name="d"></param>
		internal static void LocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Light3D _this = (Light3D)d;
			PointFloatXYZ value = (PointFloatXYZ)e.NewValue;

			if (_this.m_location == value)
				return;

			_this.Location_SetNew(value);
			_this.NotifyContainerPropertyChanged();
		}

		/// <summary>
		/// Dependency property changed.
		/// </summary>
		/// <param name="d"></param>
		internal static void LocationFromCameraChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Light3D _this = (Light3D)d;
			bool value = (bool)e.NewValue;

			if (_this.m_bLocationFromCamera == value)
				return;

			_this.m_bLocationFromCamera = value;
			_this.NotifyContainerPropertyChanged();
		}

		/// <summary>
		/// Dependency property changed.
		/// </summary>
		/// <param name="d"></param>
		internal static void AttenuationConstantChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Light3D _this = (Light3D)d;
			double value = (double)e.NewValue;

			if (_this.m_dAttn0 == value)
				return;

			_this.m_dAttn0 = value;
			_this.NotifyContainerPropertyChanged();
		}

		/// <summary>
		/// Dependency property changed.
		/// </summary>
		/// <param name="d"></param>
		internal static void AttenuationLinearChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Light3D _this = (Light3D)d;
			double value = (double)e.NewValue;

			if (_this.m_dAttn1 == value)
				return;

			_this.m_dAttn1 = value;
			_this.NotifyContainerPropertyChanged();
		}

		/// <summary>
		/// Dependency property changed.
		/// </summary>
		/// <param name="d"></param>
		internal static void AttenuationQuadraticChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Light3D _this = (Light3D)d;
			double value = (double)e.NewValue;

			if (_this.m_dAttn2 == value)
				return;

			_this.m_dAttn2 = value;
			_this.NotifyContainerPropertyChanged();
		}

		/// <summary>
		/// Limits constant attenuation to 10000 at most.
		/// </summary>
		/// <param name="d"></param>
		/// <param name="o"></param>
		/// <returns></returns>
		internal static object CoerceAttenuationConstant(DependencyObject d, object o)
		{
			// Only an upper bound is applied here. For example, 25000 becomes 10000 and 3 is kept.
			double v = (double)o;
			if (v > 10000)
				v = 10000;
			return v;
		}

		/// <summary>
		/// Limits attenuation factor to range 0...1.
		/// </summary>
		/// <param name="d"></param>
		/// <param name="o"></param>
		/// <returns></returns>
		internal static object CoerceAttenuationFactor(DependencyObject d, object o)
		{
			// Example: -0.3 becomes 0, 1.7 becomes 1, and 0.05 is kept.
			double v = (double)o;
			if (v < 0)
				v = 0;
			else if (v > 1)
				v = 1;
			return v;
		}
		#endregion

		#region --- Internal routines ------------------------------------------------------
		/// <summary>
		/// Notify the owner chart of a property change.
		/// </summary>
		internal void NotifyContainerPropertyChanged(uint ulLevel = 0)
		{
			// With no owner chart, a change is only stored in the field and nothing is redrawn.
			LightningChartUltimate ownerManaged = GetOwnerManaged(this);
			
			if(ownerManaged != null)
			{
				// The count is raised around ChildPropertyChanged. Any notifications nested inside
				// it then see a non-zero count and skip InvalidateVisual, so only the outermost
				// call redraws.
				lock(ownerManaged.ChildPropertyLockObject)
					ownerManaged.ChildPropertyLockCount++;

				ChildPropertyChanged(this, this, ulLevel, "");

				lock (ownerManaged.ChildPropertyLockObject)
					ownerManaged.ChildPropertyLockCount--;

				// The count is read after the lock is released. Zero means no other notification
				// is in progress.
				if (ownerManaged.ChildPropertyLockCount == 0)
				{
					// update physical property(s)
					ownerManaged.InvalidateVisual();
				}
			}
		}
		#endregion

		#region --- Inherit & Override Helper Routines ------------------------------------------------------
		/// <summary>
		/// Freezable instances must implement this method to return a new instance of the freezable class. 
		/// </summary>
		/// <returns></returns>
		protected override Freezable CreateInstanceCore()
		{
			// A clone starts without an owner. ClonePrivates then restores the creation flags.
			return new Light3D();
		}

		/// <summary>
		/// Child freezable object properties must be cloned in the source freezable CloneCore method.
		/// </summary>
		/// <param name="sourceFreezable"></param>
		protected override void ClonePrivates(Freezable sourceFreezable)
		{
			base.ClonePrivates(sourceFreezable);
			Light3D src = sourceFreezable as Light3D;

			m_bIsCreatedByContructor = src.m_bIsCreatedByContructor;
			m_bIsCreatedByUserCode = src.m_bIsCreatedByUserCode;
		}
		#endregion

		
	}
}
