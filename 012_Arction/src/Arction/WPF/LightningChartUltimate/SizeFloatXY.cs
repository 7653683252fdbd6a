using System;
using System.Windows;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Represents size in 2D coordinates: width and height.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
	[Description("2D size")]
	public partial class SizeFloatXY : ChartNode
	{
		#region -- Constructors -----------------------------------------------------------------

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public SizeFloatXY(IChartNode owner, float width, float height)
			: base(owner)
		{
			this.m_fWidth = width;
			this.m_fHeight = height;
			InitDependencyProperties();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public SizeFloatXY(float width, float height)
		{
			// Only this owner-less constructor clamps negatives to zero. The owner constructor
			// stores raw values, and the coerce callback clamps only the property values.
			if (width < 0)
				width = 0;
			if (height < 0)
				height = 0;
			this.m_fWidth = width;
			this.m_fHeight = height;
			InitDependencyProperties();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public SizeFloatXY()
		{
			// Dependency properties are left at their metadata default of 0, so no SetCurrentValue
			// is needed here.
			this.m_fWidth = 0;
			this.m_fHeight = 0;
		}

		#endregion

		#region -- Dependency Properties ---------------------------------------------------------

		//Width.
		public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(float), typeof(SizeFloatXY),
				new PropertyMetadata((float)0, new PropertyChangedCallback(WidthChanged), new CoerceValueCallback(AlwaysPositive))
				);
		//Height.
		public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(float), typeof(SizeFloatXY),
				new PropertyMetadata((float)0, new PropertyChangedCallback(HeightChanged), new CoerceValueCallback(AlwaysPositive))
				);

		//Width.
		internal static void WidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SizeFloatXY ch = (SizeFloatXY)d;
			float val = (float)e.NewValue;

			//No change, return.
			if (ch.m_fWidth == val)
				return;

			//Update new value.
			ch.m_fWidth = val;

			//Handle change.
			ch.PropertyChangedInvalidate(0);
		}

		//Height.
		internal static void HeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SizeFloatXY ch = (SizeFloatXY)d;
			float val = (float)e.NewValue;

			//No change, return.
			if (ch.m_fHeight == val)
				return;

			//Update new value.
			ch.m_fHeight = val;

			//Handle change.
			ch.PropertyChangedInvalidate(0);
		}

		/// <summary>
		/// Coercion clamps negatives to 0, e.g. -3.5 becomes 0 and 2 stays 2. Zero is allowed
		/// despite the name.
		/// </summary>
		internal static object AlwaysPositive( DependencyObject d, object basevalue )
		{
			float min = (float)basevalue;
			if(min<0)
				min=0;
			return min;
		}

		//Handles property change and refreshes the chart when no other update is in progress.
		internal void PropertyChangedInvalidate(uint changes)
		{
			// Nodes not attached to a chart only have their fields updated. No invalidation
			// happens.
			LightningChart chart = ChartNode.GetOwnerChart(this);
			if (chart != null)
			{
				// The update level brackets child notification so nested changes do not each
				// trigger a redraw. Only the outermost call, seeing level 0, invalidates.
				lock (chart.m_updateLock)
				{
					chart.m_iUpdateLevel++;
				}

				ChildPropertyChanged(this, this, changes, "");

				lock (chart.m_updateLock)
				{
					chart.m_iUpdateLevel--;
				}

				// This read is outside the lock, so a concurrent change of the level between
				// decrement and check may skip or duplicate a redraw.
				if (chart.m_iUpdateLevel == 0)
					chart.InvalidateVisual();
			}
		}

		/////////////////////////////////////////////

		internal float m_fWidth;
		internal float m_fHeight;

		internal void InitDependencyProperties()
		{
			// Pushes the fields into the properties. When a value differs, the change callbacks
			// run and each calls PropertyChangedInvalidate.
			SetCurrentValue(WidthProperty, this.m_fWidth);
			SetCurrentValue(HeightProperty, this.m_fHeight);
		}

		/// <summary>
		/// Gets or sets Width value. This is a dependency property.
		/// </summary>
		[Description("Gets or sets Width value. This is a dependency property.")]
		[DefaultValue(0)]
		public float Width
		{
			get { return (float)GetValue(WidthProperty); }
			set { SetValue(WidthProperty, value); }
		}

		/// <summary>
		/// Gets or sets Height value. This is a dependency property.
		/// </summary>
		[DefaultValue(0)]
		[Description("Gets or sets Height value. This is a dependency property.")]
		public float Height
		{
			get { return (float)GetValue(HeightProperty); }
			set { SetValue(HeightProperty, value); }
		}

		/// <summary>
		/// CreateInstanceCore.
		/// </summary>
		/// <returns></returns>
		protected override Freezable CreateInstanceCore()
		{
			return new SizeFloatXY();
		}

		/// <summary>
		/// Sets property values.
		/// </summary>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public void SetValues(float width, float height)
		{
			if (width < 0)
				width = 0;
			if (height < 0)
				height = 0;
			this.m_fWidth = width;
			this.m_fHeight = height;
			InitDependencyProperties();
			// Notifies the parent once for the pair, in addition to any per-property invalidations
			// fired by InitDependencyProperties.
			ChildPropertyChanged(this, this, 0, "");
		}
		#endregion
		#region -- Serialization ----------------------------------------------------------------

		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(StreamingContext context) { SetSubNodeOwners(this); }

		#endregion
		#region -- Public methods ---------------------------------------------------------------

		public override string ToString()
		{
			return "";
		}

		#endregion
	}
}
