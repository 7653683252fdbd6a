/*
 * Holds the shape, size, rotation and detail level used to draw 3D points, as WPF dependency
 * properties whose values are copied into internal fields. Each property-changed callback ignores
 * a value the field already holds, stores the new one and calls NotifyChange. NotifyChange reports
 * the change up the owning chart's node tree and repaints the chart once no other property change
 * is still in progress. Size and Rotation are child nodes: they are re-owned after assignment and
 * after deserialization, and a null value is replaced with a default. When the size child changes,
 * ChildPropertyChanged keeps its dimensions consistent with the current shape.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;

using Arction.WPF.LightningChartUltimate.TypeConverters;

namespace Arction.WPF.LightningChartUltimate.Views.View3D
{
	/// <summary>
	/// Point style in 3D.
	/// </summary>
	[Serializable()]
	[Description("Point style in 3D.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class PointStyle3D : ChartNode
	{
		/// <summary>
		/// These fields mirror the dependency properties so the change callbacks and
		/// ChildPropertyChanged can read them without calling GetValue.
		/// </summary>
		internal PointShape3D	m_shape;
		internal SizeFloatXYZ	m_size;
		internal PointFloatXYZ	m_rotation;
		/// <summary>
		/// Starts at 30, the same as the registered default, so the field and the property agree
		/// before any change.
		/// </summary>
		internal int			m_iDetailLevel = 30;
		
		#region Dependency properties.

		/// <summary>
		/// Gets or sets shape. This is a dependency property.
		/// </summary>
        [DefaultValue(PointShape3D.Box)]
        [Description("Gets or sets shape. This is a dependency property.")]
		public PointShape3D Shape
		{
			get { return (PointShape3D)GetValue(ShapeProperty); }
			set { SetValue(ShapeProperty, value); }
		}
		public static readonly DependencyProperty ShapeProperty =
			DependencyProperty.Register("Shape", typeof(PointShape3D), typeof(PointStyle3D),
				new PropertyMetadata(PointShape3D.Box, new PropertyChangedCallback(ShapeChanged)));

		/// <summary>
		/// Gets or sets point size. This is a dependency property.
		/// </summary>
		[Description("Gets or sets point size. This is a dependency property.")]
		public SizeFloatXYZ Size
		{
			get { return (SizeFloatXYZ)GetValue(SizeProperty); }
			set { SetValue(SizeProperty, value); }
		}
		/// <summary>
		/// The default is null, but Init replaces it with a fresh 10 x 10 x 10 instance owned by
		/// this node.
		/// </summary>
		public static readonly DependencyProperty SizeProperty =
			DependencyProperty.Register("Size", typeof(SizeFloatXYZ), typeof(PointStyle3D),
				new PropertyMetadata(null, new PropertyChangedCallback(SizeChanged)));

		/// <summary>
		/// Gets or sets detail level effecting some shape styles. This is a dependency property.
		/// </summary>
        [DefaultValue(30)]
        [Description("Gets or sets detail level effecting some shape styles. This is a dependency property.")]
		public int DetailLevel
		{
			get { return (int)GetValue(DetailLevelProperty); }
			set { SetValue(DetailLevelProperty, value); }
		}
		/// <summary>
		/// The coerce callback clamps a requested value to at least 2 before it is stored.
		/// </summary>
		public static readonly DependencyProperty DetailLevelProperty =
			DependencyProperty.Register("DetailLevel", typeof(int), typeof(PointStyle3D),
				new PropertyMetadata(30, new PropertyChangedCallback(DetailLevelChanged), new CoerceValueCallback(OnCoerceDetailLevel)));

		/// <summary>
		/// Gets or sets rotating angles, in degrees. This is a dependency property.
		/// </summary>
		[Description("Gets or sets rotating angles, in degrees. This is a dependency property.")]
		public PointFloatXYZ Rotation
		{
			get { return (PointFloatXYZ)GetValue(RotationProperty); }
			set { SetValue(RotationProperty, value); }
		}
		public static readonly DependencyProperty RotationProperty =
			DependencyProperty.Register("Rotation", typeof(PointFloatXYZ), typeof(PointStyle3D),
				new PropertyMetadata(null, new PropertyChangedCallback(RotationChanged)));

		#endregion

		#region Constructors and initialization.
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Parent node.</param>
		public PointStyle3D(IChartNode owner)
			: base(owner)
		{
			Init();
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		public PointStyle3D()
		{
			Init();
		}
		private void Init()
		{
			InitSize();
			InitRotation();
		}
		private void InitSize()
		{
			// The field is assigned before SetCurrentValue, so SizeChanged sees an equal value and
			// returns early, and construction raises no NotifyChange.
			m_size = new SizeFloatXYZ(this, 10.0f, 10.0f, 10.0f);
			SetCurrentValue(SizeProperty, m_size);
		}
		private void InitRotation()
		{
			// As with size, assigning the field first makes RotationChanged return early.
			m_rotation = new PointFloatXYZ(this, 0.0f, 0.0f, 0.0f);
			SetCurrentValue(RotationProperty, m_rotation);
		}

		#endregion

		#region Destructor.

		~PointStyle3D()
		{
			Dispose();
		}

		/// <summary>
		/// Free managed resources.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion

		#region Property change methods.
		/// <summary>
		/// A null size is replaced by the default through InitSize, whose SetCurrentValue re-enters
		/// SizeChanged with a value equal to the field, so only the outer callback notifies.
		/// </summary>
		private void SetSize(SizeFloatXYZ newSize)
		{
			m_size = newSize;
			if(m_size != null)
				m_size.SetSubNodeOwners(this);
			else
				InitSize();
		}
		private void SetRotation(PointFloatXYZ newRotation)
		{
			m_rotation = newRotation;
			if(m_rotation != null)
				m_rotation.SetSubNodeOwners(this);
			else
				InitRotation();
		}
		#endregion

		#region Child property changed fixes.
		/// <summary>
		/// For cones and cylinders, setting Width to 5 also sets Depth to 5. For spheres, setting
		/// Height to 8 makes all three dimensions 8. Any other parameter name, including an empty
		/// one, copies Width to all three.
		/// </summary>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			//Special. Keep Width equal to Depth. Required as we draw all cones and cylinders as if their bases were circles.
			if (source == m_size)
			{
				//Cone & cylinder.
				if ((this.m_shape == PointShape3D.Cone) || (this.m_shape == PointShape3D.Cylinder))
				{
					if (param == "Depth")
					{
						// The field is updated first and then written back with SetCurrentValue,
						// so the child's field and its dependency property stay equal.
						this.m_size.m_fWidth = this.m_size.m_fDepth;
						this.m_size.SetCurrentValue(SizeFloatXYZ.WidthProperty, this.m_size.m_fWidth);
					}
					else if (param == "Width")
					{
						this.m_size.m_fDepth = this.m_size.m_fWidth;
						this.m_size.SetCurrentValue(SizeFloatXYZ.DepthProperty, this.m_size.m_fDepth);
					}
				}
					//Sphere.
				else if (this.m_shape == PointShape3D.Sphere)
				{
					// Every branch below overwrites this initial value.
					float value = 1.0f;

					if (param == "Depth")
					{
						value = m_size.m_fDepth;
					}
					else if (param == "Height")
					{
						value = m_size.m_fHeight;
					}
					else
					{
						value = m_size.m_fWidth;
					}

					this.m_size.m_fWidth = value;
					this.m_size.m_fHeight = value;
					this.m_size.m_fDepth = value;
					this.m_size.SetCurrentValue(SizeFloatXYZ.WidthProperty, this.m_size.m_fWidth);			
					this.m_size.SetCurrentValue(SizeFloatXYZ.HeightProperty, this.m_size.m_fHeight);			
					this.m_size.SetCurrentValue(SizeFloatXYZ.DepthProperty, this.m_size.m_fDepth);			
				}
			}

			// The notification is forwarded with this node as the relayer, whether or not a
			// dimension was adjusted.
			base.ChildPropertyChanged(this, source, flags, param);
		}
		#endregion

		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// The OR combination returns true if the base or either child reports true.
			bool bFoundKiller = base.SetSubNodeOwners(ownerNode);
			bFoundKiller |= m_size.SetSubNodeOwners(this);
			bFoundKiller |= m_rotation.SetSubNodeOwners(this);
			return bFoundKiller;
		}

		/// <summary>
		/// Set ownership information after deserialization.
		/// </summary>
		/// <param name="context">Streaming context describing the serialization inititator. Not used.</param>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// Size and rotation are restored from the serialized data, so they have to be linked
			// back to this node.
			SetSubNodeOwners(this);
		}

		public override string ToString()
		{
			return "";
		}

		#region Dependency property changed.
		internal static void ShapeChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			PointStyle3D node = (PointStyle3D)d;
			PointShape3D newValue = (PointShape3D)e.NewValue;
			// An unchanged value returns without notifying, which avoids redundant repaints.
			if(node.m_shape == newValue)
				return;
			node.m_shape = newValue;
			node.NotifyChange(0);
		}
		internal static void SizeChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			PointStyle3D node = (PointStyle3D)d;
			SizeFloatXYZ newValue = (SizeFloatXYZ)e.NewValue;
			if(node.m_size == newValue)
				return;
			node.SetSize(newValue);
			node.NotifyChange(0);
		}
		internal static void DetailLevelChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			PointStyle3D node = (PointStyle3D)d;
			int newValue = (int)e.NewValue;
			if(node.m_iDetailLevel == newValue)
				return;
			node.m_iDetailLevel = newValue;
			node.NotifyChange(0);
		}
		internal static void RotationChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			PointStyle3D node = (PointStyle3D)d;
			PointFloatXYZ newValue = (PointFloatXYZ)e.NewValue;
			if(node.m_rotation == newValue)
				return;
            node.SetRotation(newValue);
            node.NotifyChange(0);
		}
		#endregion

		#region Dependency property coercion.
		internal delegate object OnCoerceDependencyProperty(DependencyObject d, object baseValue);
		/// <summary>
		/// For example, 0 or -5 becomes 2, while 45 stays 45.
		/// </summary>
		internal static object OnCoerceDetailLevel(DependencyObject d, object baseValue)
		{
			int iRequestedDetail = (int)baseValue;
			if(iRequestedDetail < 2)
				iRequestedDetail = 2;
			return iRequestedDetail;
		}
		#endregion
		
		#region NotifyChange.
		/// <summary>
		/// Nothing happens when the node has no owning chart.
		/// </summary>
		internal void NotifyChange(uint flags)
		{
			LightningChartUltimate lnc = OwnerChart(this);
			if(lnc != null)
			{
				lock (lnc.m_objPublic)
				{
					// The counter is raised before relaying, so any change triggered by the relay
					// sees a non-zero count and leaves the repaint to this outer call.
					lnc.m_iOngoingPropertyChanges++;
				}

				ChildPropertyChanged(this, this, flags, "");

				lock (lnc.m_objPublic)
				{
					lnc.m_iOngoingPropertyChanges--;
				}

				// Only the outermost change brings the counter back to zero and repaints the
				// chart.
				if(lnc.m_iOngoingPropertyChanges == 0)
					lnc.InvalidateVisual();
			}
		}
		#endregion

		// Create an instance of the Freezable
		protected override Freezable CreateInstanceCore()
		{
			// Freezable cloning starts from a new instance, and its constructor gives it default
			// size and rotation nodes.
			return new PointStyle3D();
		}
	}
}
