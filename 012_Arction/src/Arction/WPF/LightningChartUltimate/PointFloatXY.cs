/*
 * Holds a float XY point as a WPF freezable chart node, keeping the plain fields m_fX and m_fY
 * mirrored with the X and Y dependency properties. Constructors and SetValues write the fields
 * first, then Sync pushes them into the properties. The change callbacks copy new property values
 * back into the fields and, only on a real change, notify the owning chart under its batch
 * counter.
 */
using System;
using System.Windows;
using System.ComponentModel;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using System.Runtime.Serialization;


namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
	/// Represents single XY location
	/// </summary>
	[Serializable()]
	[Description("XY point")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class PointFloatXY : ChartNode
	{
		public PointFloatXY(IChartNode owner, float x, float y) : base(owner)
		{
			this.m_fX = x;
			this.m_fY = y;

			Sync();
		}

		/// <summary>
		/// No Sync is needed here because both fields and property defaults are 0f.
		/// </summary>
		public PointFloatXY()
		{			
			this.m_fX = 0;
			this.m_fY = 0;
		}

		public PointFloatXY(float x, float y)
		{
			this.m_fX = x;
			this.m_fY = y;

			Sync();
		}

		public static readonly DependencyProperty XProperty = DependencyProperty.Register("X", typeof(float), typeof(PointFloatXY), new PropertyMetadata(0f, XChanged));
		public static readonly DependencyProperty YProperty = DependencyProperty.Register("Y", typeof(float), typeof(PointFloatXY), new PropertyMetadata(0f, YChanged));
		/// <summary>
		/// Sets the X and Y values in single call.
		/// </summary>		
		public void SetValues(float x, float y)
		{
			this.m_fX = x;
			this.m_fY = y;

			Sync();

			// SetValues notifies explicitly because Sync's callbacks find the fields already equal
			// and return early.
			this.ChildPropertyChanged(this, this, 0, "");
		}

		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		{
			this.SetSubNodeOwners(this);			
		}

		public override string ToString()
		{
			return "";
		}

		#region Value change handlers

		internal static void XChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PointFloatXY pt = (PointFloatXY)d;
			float v = (float)e.NewValue;
			// The fields were already written by constructors or SetValues, so the echo from Sync
			// stops here without notifying the chart.
			if (pt.m_fX == v) return;
			pt.m_fX = v;
			pt.HandlePropertyChange(0);
		}
		internal static void YChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PointFloatXY pt = (PointFloatXY)d;
			float v = (float)e.NewValue;
			if (pt.m_fY == v) return;
			pt.m_fY = v;
			pt.HandlePropertyChange(0);
		}
		internal void HandlePropertyChange(uint level)
		{
			LightningChartUltimate chart = ChartNode.FindNode(this);

			if (chart != null)
			{
				{
					bool lockTaken = false; object syncRoot = null;
					try
					{
						System.Threading.Monitor.Enter(syncRoot = chart.m_objPaintSyncRoot, ref lockTaken);

						// The batch level is raised under the paint lock before notifying, so any
						// nested change that also raises it keeps it above zero.
						chart.PropertyBatchLevel++;
					}
					finally
					{
						if (lockTaken)
							System.Threading.Monitor.Exit(syncRoot);
					}
				}

				this.ChildPropertyChanged(this, this, level, "");

				{
					bool lockTaken = false; object syncRoot = null;
					try
					{
						System.Threading.Monitor.Enter(syncRoot = chart.m_objPaintSyncRoot, ref lockTaken);

						chart.PropertyBatchLevel--;
					}
					finally
					{
						if (lockTaken)
							System.Threading.Monitor.Exit(syncRoot);
					}
				}

				// Only when the level has returned to zero is a redraw requested, e.g. 0→1→0
				// invalidates once.
				if (chart.PropertyBatchLevel == 0) chart.InvalidateVisual();
			}
		}
		
		#endregion
		internal void Sync()
		{
			// SetCurrentValue changes the effective value without replacing any binding set on X
			// or Y.
			SetCurrentValue(XProperty, m_fX);
			SetCurrentValue(YProperty, m_fY);
		}

		internal float m_fX;
		internal float m_fY;

		#region Properties

		[DefaultValue(0)]
		[Description("Gets or sets X value. This is a dependency property.")]
		public float X
		{
			get { return (float)GetValue(XProperty); }
			set { SetValue(XProperty, value); }
		}

		[DefaultValue(0)]
		[Description("Gets or sets Y value. This is a dependency property.")]
		public float Y
		{
			get { return (float)GetValue(YProperty); }
			set { SetValue(YProperty, value); }
		}

		#endregion

		protected override Freezable CreateInstanceCore()
		{
			// Freezable cloning needs a fresh instance; its values are copied afterwards by the
			// base class.
			return new PointFloatXY();
		}
	}
}
