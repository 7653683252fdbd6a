using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using BitmapPalette = System.Windows.Media.Imaging.BitmapPalette;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Drawing.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using Colors = System.Windows.Media.Colors;
using Font = System.Drawing.Font;
using FontConverter = System.Drawing.FontConverter;
using Image = System.Drawing.Image;
using Matrix = System.Windows.Media.Matrix;
using Pen = System.Drawing.Pen;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Windows.Size;

namespace Arction.Wpf.Charting.Views.ViewXY
{
	/// <summary>
	/// Auto Y scale fit option class.
	/// </summary>
	[Serializable]
	[Description("Auto Y scale fit options class.")]
	[TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
	public class AutoYFit : ChartNode
	{
		#region --- variable ---

		/// <summary>
		/// Enabled starts false, so the timer stays stopped until the first change to true.
		/// </summary>
		public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register("Enabled", typeof(bool), typeof(AutoYFit),
			new PropertyMetadata(false, EnabledChanged));
		internal bool							m_bEnabled;

		// Use System.Windows.Threading.DispatcherTimer.
		// Reason is that .NET <3.0 handles all WPF controls on same GUI thread and thus it is possible to use standard C# Timer to access them.
		// In WPF, objects are bound to GUI threads with DispatcherTimer.
		[NonSerialized]
		internal	DispatcherTimer			m_timerAutoFit;


		public static readonly DependencyProperty TargetAllYAxesProperty = DependencyProperty.Register("TargetAllYAxes", typeof(bool), typeof(AutoYFit),
			new PropertyMetadata(true, TargetAllYAxesChanged));
		/// <summary>
		/// This field mirrors the dependency property. It starts at the metadata default because
		/// the changed callback never runs for an unset default.
		/// </summary>
		internal bool							m_bTargetAllYAxes = true;

		/// <summary>
		/// Coercion keeps the margin within 0 to 50 percent of the min...max range.
		/// </summary>
		public static readonly DependencyProperty MarginPercentsProperty = DependencyProperty.Register("MarginPercents", typeof(double), typeof(AutoYFit),
			new PropertyMetadata(5.0, MarginPercentsChanged, new CoerceValueCallback(MarginPercentsCoerceValue)));
		internal double							m_dMarginPercent = 5;

		/// <summary>
		/// The interval is in milliseconds and is passed to the timer as an int.
		/// </summary>
		public static readonly DependencyProperty UpdateIntervalProperty = DependencyProperty.Register("UpdateInterval", typeof(uint), typeof(AutoYFit),
			new PropertyMetadata((uint)100, UpdateIntervalChanged));
		internal uint							m_uiUpdateIntervalMS = 100;
		// The zoom-pan options' spelling.
		internal uint m_uiUpdateIntervalMs
		{
			get { return m_uiUpdateIntervalMS; }
			set { m_uiUpdateIntervalMS = value; }
		}

		public static readonly DependencyProperty ThoroughProperty = DependencyProperty.Register("Thorough", typeof(bool), typeof(AutoYFit),
			new PropertyMetadata(true, ThoroughChanged));
		internal bool							m_bThorough = true;
		
		#endregion


		#region --- public methods ---

		#region --- constructors etc ---
		
		public AutoYFit()
		{
			Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner chart node.</param>
		[Description("Constructor.")]
		public AutoYFit(IChartNode owner)
			: base(owner)
		{
			Construct();
		}

		void Construct()
		{			
			// The timer is only created here, not started. It is started by EnabledChanged.
			m_timerAutoFit = new DispatcherTimer();
			m_timerAutoFit.Tick += new EventHandler(m_timerAutoFit_Tick);
		}

		/// <summary>
		/// Releases the update timer.
		/// </summary>
		~AutoYFit()
		{
			// The finalizer only detaches the handler and drops the timer reference.
			Dispose();
		}

		/// <summary>
		/// Detaches and releases the update timer.
		/// </summary>
		public void Dispose()
		{
			if( m_timerAutoFit != null )
			{
				m_timerAutoFit.Tick -= new EventHandler(m_timerAutoFit_Tick);
				m_timerAutoFit = null;
			}
		}

		void m_timerAutoFit_Tick(object sender, EventArgs e)
		{
			// Each tick passes flags value 8 up the node tree. The fit is re-evaluated there, not
			// here.
			ChildPropertyChanged(this, this, 8, "");
		}

		/// <summary>
		/// The timer is NonSerialized, so it is null after binary deserialization. Without
		/// recreating it here, EnabledChanged would throw on the null timer.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized( StreamingContext context )
		{
			// Create and attach the missing local objects
			//
			if( m_timerAutoFit == null )
			{
				m_timerAutoFit = new DispatcherTimer();
				m_timerAutoFit.Tick += new EventHandler(m_timerAutoFit_Tick);
				m_timerAutoFit.Interval = new TimeSpan(0, 0, 0, 0, (int)m_uiUpdateIntervalMS);
				m_timerAutoFit.IsEnabled = m_bEnabled;
			}

			// Deserialized sub-nodes lose their owner links and must be pointed back at this node.
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Gets description string.
		/// </summary>
		public override string ToString()
		{
			return "";
		}

		#endregion

		#region --- properties ---

		/// <summary>
		/// Gets or sets if automatic Y fitting is enabled.
		/// This is a dependency property.
		/// <br/>Use like this:
		/// <code>chart.ViewXY.YAxisFittingOptions.Enabled</code>
		/// </summary>
		[Description("Gets or sets if automatic Y fitting is enabled. This is a dependency property.")]
		[DefaultValue(false)]
		public bool Enabled
		{
			get
			{
				return (bool)GetValue(EnabledProperty);
			}
			set
			{
				this.SetValue(EnabledProperty, value);
			}
		}

		static void EnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AutoYFit af = (AutoYFit)d;
			bool bNew = (bool)e.NewValue;

			// Returning on an unchanged value avoids restarting the timer and an extra redraw.
			if( af.m_bEnabled == bNew )
				return;

			af.m_bEnabled = bNew;

			// The interval is reapplied before enabling, so the timer runs at the current
			// UpdateInterval. For example, 100 gives a 100 ms tick.
			af.m_timerAutoFit.Interval = new TimeSpan(0, 0, 0, 0, (int)af.m_uiUpdateIntervalMS);
			af.m_timerAutoFit.IsEnabled = af.m_bEnabled;

			// One immediate redraw, so enabling or disabling shows without waiting for a tick.
			af.Render(0);
		}
		
		/// <summary>
		/// Gets or sets if auto Y fit is done for all Y axes.
		/// This is a dependency property.
		/// <br/>Use like this:
		/// <code>chart.ViewXY.YAxisFittingOptions.TargetAllYAxes</code>
		/// </summary>
		[Description("Gets or sets if auto Y fit is done for all Y axes. This is a dependency property.")]
		[DefaultValue(true)]
		public bool TargetAllYAxes
		{
			get
			{
				return (bool)GetValue(TargetAllYAxesProperty);
			}
			set
			{
				this.SetValue(TargetAllYAxesProperty, value);
			}
		}

		static void TargetAllYAxesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AutoYFit af = (AutoYFit)d;
			// No redraw here. The new value is only read when the next fit runs.
			af.m_bTargetAllYAxes = (bool)e.NewValue;
		}


		/// <summary>
		/// Gets or sets margin in percents of min...max range.
		/// This is a dependency property.
		/// <br/>Use like this:
		/// <code>chart.ViewXY.YAxisFittingOptions.MarginPercents</code>
		/// </summary>
		[Description("Gets or sets margin in percents of min...max range. This is a dependency property.")]
		[DefaultValue(typeof(double), "5")]
		public double MarginPercents
		{
			get
			{
				return (double)GetValue(MarginPercentsProperty);
			}
			set
			{
				this.SetValue(MarginPercentsProperty, value);
			}
		}

		static void MarginPercentsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AutoYFit af = (AutoYFit)d;
			af.m_dMarginPercent = (double)e.NewValue;
		}
		/// <summary>
		/// This runs before MarginPercentsChanged, so the mirrored field never leaves the range.
		/// For example, -3 becomes 0 and 75 becomes 50.
		/// </summary>
		static object MarginPercentsCoerceValue(DependencyObject d, object value)
		{
			double dValue = (double)value;
			if (dValue < 0.0)
				dValue = 0.0;
			else if (dValue > 50.0)
				dValue = 50.0;

			return dValue;
		}


		/// <summary>
		/// Gets or sets if auto Y scale update interval in milliseconds.
		/// This is a dependency property.
		/// <br/>Use like this:
		/// <code>chart.ViewXY.YAxisFittingOptions.UpdateInterval</code>
		/// </summary>
		[Description("Gets or sets if auto Y scale update interval in milliseconds. This is a dependency property.")]
		[DefaultValue(typeof(uint), "100")]
		public uint UpdateInterval
		{
			get
			{
				return (uint)GetValue(UpdateIntervalProperty);
			}
			set
			{
				this.SetValue(UpdateIntervalProperty, value);
			}
		}

		static void UpdateIntervalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AutoYFit af = (AutoYFit)d;
			af.m_uiUpdateIntervalMS = (uint)e.NewValue;
			// The interval is applied even while the timer is stopped, so a later enable starts
			// with it.
			af.m_timerAutoFit.Interval = new TimeSpan(0, 0, 0, 0, (int)af.m_uiUpdateIntervalMS);
		}
		
		
		/// <summary>
		/// Gets or sets if all series point in visible X range are searched.
		/// This option should be set if stop and start values are unknown.
		/// <br/>
		/// This is a dependency property.
		/// <br/>Use like this:
		/// <code>chart.ViewXY.YAxisFittingOptions.Thorough</code>
		/// </summary>
		[Description("Gets or sets if all series point in visible X range are searched. This is a dependency property.")]
		[DefaultValue(true)]
		public bool Thorough
		{
			get
			{
				return (bool)GetValue(ThoroughProperty);
			}
			set
			{
				this.SetValue(ThoroughProperty, value);
			}
		}

		static void ThoroughChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AutoYFit af = (AutoYFit)d;
			af.m_bThorough = (bool)e.NewValue;
		}
		#endregion

		#endregion

		protected override Freezable CreateInstanceCore()
		{
			return new AutoYFit();
		}

		/// <summary>
		/// The timer is not shared. The clone gets its own timer with the source's interval and
		/// running state, wired to its own Tick handler.
		/// </summary>
		protected override void ClonePrivates( Freezable sourceFreezable )
		{
			base.ClonePrivates( sourceFreezable );
			AutoYFit src = sourceFreezable as AutoYFit;

			m_timerAutoFit = new DispatcherTimer();
			m_timerAutoFit.Interval = src.m_timerAutoFit.Interval;
			m_timerAutoFit.Tick += new EventHandler(m_timerAutoFit_Tick);
			m_timerAutoFit.IsEnabled = src.m_timerAutoFit.IsEnabled;
		}

		#region --- hidden methods ---

		#region --- utility ---

		/// <summary>
		/// Forces whole control to get redrawn and notifies other affected nodes about this.
		/// </summary>
		/// <param name="flags">Flags to be notified about.</param>
		internal void Render(uint flags)
		{
			LightningChart owner = GetOwnerChart(this);

			if (owner != null)
			{
				lock (owner.m_syncRoot)
				{
					// Raising the suspend count means nested notifications during
					// ChildPropertyChanged do not invalidate. Only the outermost Render, which
					// brings the count back to zero, calls InvalidateVisual.
					owner.m_iRenderingSuspendedCount++;
				}

				ChildPropertyChanged(this, this, flags, "");

				lock (owner.m_syncRoot)
				{
					owner.m_iRenderingSuspendedCount--;
				}

				if (owner.m_iRenderingSuspendedCount == 0)
				{
					owner.InvalidateVisual();
				}
			}
		}
		#endregion

		#endregion
	}
}
