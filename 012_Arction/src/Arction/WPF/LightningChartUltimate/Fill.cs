using System;
using System.ComponentModel;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Arction.WPF.LightningChartUltimate.TypeConverters;

namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
	/// Fill class that can be applied to a rectangle. 
	/// </summary>
	[Description("Fill class that can be applied to a rectangle.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	public class Fill : ChartNode , IDisposable
	{
		#region Dependency properties

		/// <summary>
		/// The DependencyProperty for the Style property.
		/// </summary>
		public static readonly DependencyProperty StyleProperty =
			DependencyProperty.Register("Style", typeof(RectFillStyle), typeof(Fill),
			new PropertyMetadata(RectFillStyle.ColorOnly, StyleChanged));
		/// <summary>
		/// The DependencyProperty for the Color property.
		/// </summary>
		public static readonly DependencyProperty ColorProperty =
			DependencyProperty.Register("Color", typeof(System.Windows.Media.Color), typeof(Fill),
			new PropertyMetadata(System.Windows.Media.Colors.White, ColorChanged));
		/// <summary>
		/// The DependencyProperty for the GradientColor property.
		/// </summary>
		public static readonly DependencyProperty GradientColorProperty =
			DependencyProperty.Register("GradientColor", typeof(System.Windows.Media.Color), typeof(Fill),
			new PropertyMetadata(System.Windows.Media.Color.FromArgb(255, 140, 140, 140), GradientColorChanged));
		/// <summary>
		/// The DependencyProperty for the GradientDirection property.
		/// </summary>
		public static readonly DependencyProperty GradientDirectionProperty =
			DependencyProperty.Register("GradientDirection", typeof(double), typeof(Fill),
			new PropertyMetadata(270.0, GradientDirectionChanged));
		/// <summary>
		/// The DependencyProperty for the GradientFill property.
		/// </summary>
		public static readonly DependencyProperty GradientFillProperty =
			DependencyProperty.Register("GradientFill", typeof(GradientFill), typeof(Fill),
			new PropertyMetadata(GradientFill.Linear, GradientFillChanged));
		/// <summary>
		/// The DependencyProperty for the Bitmap property.
		/// </summary>
		public static readonly DependencyProperty BitmapProperty =
			DependencyProperty.Register("Bitmap", typeof(BitmapFill), typeof(Fill),
			new PropertyMetadata(null, BitmapChanged));
		/// <summary>
		/// The DependencyProperty for the BitmapSmoothing property.
		/// </summary>
		public static readonly DependencyProperty BitmapSmoothingProperty =
			DependencyProperty.Register("BitmapSmoothing", typeof(BitmapSmoothing), typeof(Fill),
			new PropertyMetadata(BitmapSmoothing.Linear, BitmapSmoothingChanged));

		#endregion

		#region Members
		/// <summary>
		/// These fields mirror the dependency properties in System.Drawing types for rendering.
		/// Their initial values must equal the PropertyMetadata defaults, because the change
		/// callbacks only fire when a value differs from the current one.
		/// </summary>
		internal BitmapFill m_bitmapFill = null;

		internal RectFillStyle m_enumStyle = RectFillStyle.ColorOnly;
		internal System.Drawing.Color m_color = System.Drawing.Color.White;
		internal System.Drawing.Color m_colorGradient = System.Drawing.Color.FromArgb(255, 140, 140, 140);
		internal double m_dGradientDirection = 270.0;
		internal GradientFill m_enumGradientFillType = GradientFill.Linear;
		internal BitmapSmoothing m_bitmapSmoothingFilter = BitmapSmoothing.Linear;

		#endregion

		public Fill(IChartNode owner)
			: base(owner )
		{
			Init();
		}

		public Fill()
		{
			Init();
		}

		#region Initializing and Disposing
		private void Init()
		{
			InitNew();
		}

		private void InitNew()
		{
			// The field is assigned before SetCurrentValue, so the BitmapChanged callback finds
			// the values equal and returns instead of recursing into SetBitmap.
			m_bitmapFill = new BitmapFill(this);
			// SetCurrentValue changes the effective value without making it a local value, so
			// bindings and styles on Bitmap stay in effect.
			SetCurrentValue(BitmapProperty, m_bitmapFill);
		}

		#endregion

		#region Internal static functions

		/// <summary>
		/// Only the mirror fields are copied, plus the Color dependency property. The other
		/// dependency property values of the new Fill keep their metadata defaults. Returns null
		/// for a null source.
		/// </summary>
		internal static Fill Clone(Fill Source,bool bCloneEvents)
		{
			if(Source == null)
				return null;

			Fill dest = new Fill(Source.m_OwnerNode);

			// Without a source bitmap, the destination keeps the BitmapFill created by its own
			// constructor.
			if(Source.m_bitmapFill != null)
			{
				dest.m_bitmapFill = BitmapFill.Clone(Source.m_bitmapFill,bCloneEvents);
			}

			dest.m_color = Source.m_color;
			dest.SetCurrentValue(ColorProperty, Source.Color);
			dest.m_colorGradient = Source.m_colorGradient;
			dest.m_dGradientDirection = Source.m_dGradientDirection;
			dest.m_enumGradientFillType = Source.m_enumGradientFillType;
			dest.m_enumStyle = Source.m_enumStyle;
			dest.m_bitmapSmoothingFilter = Source.m_bitmapSmoothingFilter;

			return dest;
		}

		#endregion

		#region Destructor, Dispose()

		~Fill()
		{
			Dispose(false);
		}

		/// <summary>
		/// Disposes the object and releases resources allocated by the object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool bDisposing)
		{
			if(!bDisposing)
				return;
			System.Windows.Forms.MethodInvoker method;
			// The owner is released first, so the fill no longer refers to the chart once disposal
			// starts.
			m_OwnerNode = null;

			// The field is nulled before Bitmap is set to null, so BitmapChanged sees equal values
			// and returns. Otherwise SetBitmap would run InitNew and create a new BitmapFill
			// during disposal.
			if(m_bitmapFill != null)
			{
				m_bitmapFill.Dispose();
				m_bitmapFill = null;
			}

			// Dependency property values may only be set on the dispatcher thread, and Dispose can
			// be called from another thread. Off that thread the clearing is queued with
			// BeginInvoke, so it happens after Dispose returns.
			if(System.Threading.Thread.CurrentThread == Dispatcher.Thread)
			{
				Bitmap = null;					
				ClearValue(BitmapProperty);	 
			}
			else
			{
				method = new System.Windows.Forms.MethodInvoker(InvokedMethod);
				Dispatcher.BeginInvoke(method);				
			}
		}

		#endregion

		#region Other methods
		/// <summary>
		/// This takes ownership of the new BitmapFill and disposes the old one. A null value is
		/// replaced by a fresh default through InitNew, so outside Dispose the fill always keeps a
		/// BitmapFill.
		/// </summary>
		private void SetBitmap(BitmapFill objNew)
		{
			if(m_bitmapFill != null)
			{
				m_bitmapFill.Dispose();
			}

			m_bitmapFill = objNew;

			if(m_bitmapFill != null)
			{
				m_bitmapFill.SetSubNodeOwners(this);
			}
			else
			{
				InitNew();
			}
		}

		/// <summary>
		/// Re-links the bitmap fill to this instance. If no bitmap fill exists, a default one is
		/// created instead, which adds nothing to the result.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bResult = base.SetSubNodeOwners(ownerNode);

			if(m_bitmapFill == null)
				m_bitmapFill = new BitmapFill(this);
			else
				bResult |= m_bitmapFill.SetSubNodeOwners(this);

			return bResult;
		}

		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// Owner links are rebuilt once the object graph has been deserialized.
			SetSubNodeOwners(this);
		}

		public override string ToString()
		{
			return "";
		}

		#endregion

		#region static DP change methods

		internal static void StyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Fill fill = (Fill)d;
			RectFillStyle newValue = (RectFillStyle)e.NewValue;
			// Comparing against the mirror field rather than the old property value skips a redraw
			// when the field already holds the value.
			if(fill.m_enumStyle == newValue)
				return;

			fill.m_enumStyle = newValue;
			fill.ChildPropertyChanged(0);
		}

		internal static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Fill fill = (Fill)d;
			// The WPF colour is converted before comparing, because the mirror field holds a
			// System.Drawing.Color.
			System.Drawing.Color newValue = ConversionRoutines.Convert((System.Windows.Media.Color)e.NewValue);
			if(fill.m_color == newValue)
				return;

			fill.m_color = newValue;
			fill.ChildPropertyChanged(0);
		}

		internal static void GradientColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Fill fill = (Fill)d;
			System.Drawing.Color newValue = ConversionRoutines.Convert((System.Windows.Media.Color)e.NewValue);
			if(fill.m_colorGradient == newValue)
				return;

			fill.m_colorGradient = newValue;
			fill.ChildPropertyChanged(0);
		}

		internal static void GradientDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Fill fill = (Fill)d;
			double newValue = ((double)e.NewValue);
			if(fill.m_dGradientDirection == newValue)
				return;

			fill.m_dGradientDirection = newValue;
			fill.ChildPropertyChanged(0);
		}

		internal static void GradientFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Fill fill = (Fill)d;
			GradientFill newValue = (GradientFill)e.NewValue;
			if(fill.m_enumGradientFillType == newValue)
				return;

			fill.m_enumGradientFillType = newValue;
			fill.ChildPropertyChanged(0);
		}

		internal static void BitmapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Fill fill = (Fill)d;
			BitmapFill newValue = (BitmapFill)e.NewValue;

			if((fill == null) || (fill.m_bitmapFill == newValue))
				return;

			fill.SetBitmap(newValue);

			fill.ChildPropertyChanged(0);
		}

		internal static void BitmapSmoothingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Fill fill = (Fill)d;
			BitmapSmoothing newValue = (BitmapSmoothing)e.NewValue;

			if((fill == null)||(fill.m_bitmapSmoothingFilter == newValue))
				return;

			fill.m_bitmapSmoothingFilter = newValue;

			fill.ChildPropertyChanged(0);
		}

		#endregion

		#region Public methods


		/// <summary>
		/// Clears the bitmap on the dispatcher thread.
		/// </summary>
		private void InvokedMethod()
		{
			Bitmap = null;
			ClearValue(BitmapProperty);
		}

		#endregion

		#region Dependency properties code
		/// <summary>
		/// Gets or sets fill style.
		/// This is a dependency property.
		/// </summary>
		[DefaultValue(RectFillStyle.ColorOnly), Description("Gets or sets fill style. " +
			"This is a dependency property.")]
		public RectFillStyle Style
		{
			get { return (RectFillStyle)base.GetValue(StyleProperty); }
			set { base.SetValue(StyleProperty, value); }
		}
		/// <summary>
		/// Gets or sets fill color.
		/// This is a dependency property.
		/// </summary>
		[DefaultValue(typeof(System.Windows.Media.Color), "White"), Description("Gets or sets fill color. "+
			"This is a dependency property.")]
		public System.Windows.Media.Color Color
		{
			get { return (System.Windows.Media.Color)base.GetValue(ColorProperty); }
			set { base.SetValue(ColorProperty, value); }
		}
		/// <summary>
		/// Gets or sets gradient color.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets gradient color. " +
			"This is a dependency property.")]
		public System.Windows.Media.Color GradientColor
		{
			get { return (System.Windows.Media.Color)base.GetValue(GradientColorProperty); }
			set { base.SetValue(GradientColorProperty, value); }
		}
		/// <summary>
		/// Gets or sets gradient direction in degrees, angle increases counterclockwise
		/// This is a dependency property.
		/// </summary>
		[DefaultValue(typeof(double), "270"), Description("Gets or sets gradient direction in degrees, angle increases counterclockwise. " +
			"This is a dependency property.")]
		public double GradientDirection
		{
			get { return (double)base.GetValue(GradientDirectionProperty); }
			set { base.SetValue(GradientDirectionProperty, value); }
		}
		/// <summary>
		/// Gets or sets gradient type.
		/// This is a dependency property.
		/// </summary>
		[DefaultValue(GradientFill.Linear), Description("Gets or sets gradient type. " +
			"This is a dependency property.")]
		public GradientFill GradientFill
		{
			get { return (GradientFill)base.GetValue(GradientFillProperty); }
			set { base.SetValue(GradientFillProperty, value); }
		}
		/// <summary>
		/// Gets or sets bitmap fill options.
		/// This is a dependency property.
		/// </summary>
		[DefaultValue(null), Description("Gets or sets bitmap fill options. " +
			"This is a dependency property.")]
		public BitmapFill Bitmap
		{
			get { return (BitmapFill)base.GetValue(BitmapProperty); }
			set { base.SetValue(BitmapProperty, value); }
		}
		/// <summary>
		/// Gets or sets bitmap texture filtering.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets bitmap texture filtering. " +
			"This is a dependency property.")]
		public BitmapSmoothing BitmapSmoothing
		{
			get { return (BitmapSmoothing)base.GetValue(BitmapSmoothingProperty); }
			set { base.SetValue(BitmapSmoothingProperty, value); }
		}

		/// <summary>
		/// Required by Freezable for cloning and freezing. The new instance has no owner node.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new Fill();
		}

		/// <summary>
		/// The auto-update level is raised while the change propagates, so nested changes do not
		/// each repaint. The chart is invalidated only when the outermost change brings the level
		/// back to 0.
		/// </summary>
		internal void ChildPropertyChanged(uint opt)
		{
			LightningChartUltimate lc = ChartNode.GetLightningChartFromChartNode(this);
			if (lc != null)
			{
				lock (lc.m_lockAutoUpdateLevel)
				{
					lc.m_nAutoUpdateLevel++;
				}
				ChildPropertyChanged(this, this, opt, "");
				lock (lc.m_lockAutoUpdateLevel)
				{
					lc.m_nAutoUpdateLevel--;
				}
				if (lc.m_nAutoUpdateLevel == 0)
					lc.InvalidateVisual();
			}
		}		
		#endregion
	}
}
