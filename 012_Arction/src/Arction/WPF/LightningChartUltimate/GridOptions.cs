/*
 * Holds two grid settings, a division count and a behind-or-in-front flag, as WPF dependency
 * properties. Each change callback copies the new value into a plain internal field. When that
 * value differs from the field, the callback also notifies the chart node tree through
 * RaiseChildPropertyChanged(0). CreateInstanceCore lets Freezable cloning produce a StaticXGrid,
 * and ToString returns an empty string.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.SeriesXY;
using aw = System.Windows.Media;

#pragma warning disable 618, 629, 1591
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Class derived from GridOptions but which is always static regardless of AxisX.Type property.
	/// </summary>
	[
	Serializable(),
	Description("Static X Grid."),
	TypeConverter(typeof(GeneralTypeConverter))
	]
	public partial class StaticXGrid : GridOptions
	{
		/// <summary>
		/// These fields start equal to the registered metadata defaults (10 and false), so the
		/// field and the property value agree before any callback has run.
		/// </summary>
		internal uint m_uiDivCount = 10;
		internal bool m_bBehind = false;

		public StaticXGrid() : base()
		{
		}
		public StaticXGrid(IChartNode owner) : base(owner)
		{
		}
		#region DependencyProperties
		/// <summary>
		/// With the registered default of 10 divisions the description gives 10 + 1 = 11 grid
		/// lines.
		/// </summary>
		public static readonly DependencyProperty DivCountProperty =
			DependencyProperty.Register("DivCount",
			typeof(uint),
			typeof(StaticXGrid),
			new PropertyMetadata((uint)10, new PropertyChangedCallback(DivCountChanged)));
		[Description("Gets or sets division count (grid line count - 1). This is a dependency property.")]
		[DefaultValue(typeof(uint), "10")]
		public uint DivCount
		{
			get
			{
				return (uint)GetValue(DivCountProperty);
			}
			set
			{
				SetValue(DivCountProperty, value);
			}
		}
		internal static void DivCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StaticXGrid _this = (StaticXGrid)d;
			uint _newValue = (uint)e.NewValue;

			// The callback returns early here, so setting the value the field already holds raises
			// no child notification and no redraw.
			if (_this.m_uiDivCount == _newValue)
			{
				return;
			}
			// The field is written before the notification, so anything reacting to
			// RaiseChildPropertyChanged reads the new count from m_uiDivCount.
			_this.m_uiDivCount = _newValue;
			_this.RaiseChildPropertyChanged(0);
		}

		public static readonly DependencyProperty BehindProperty =
			DependencyProperty.Register("Behind",
			typeof(bool),
			typeof(StaticXGrid),
			new PropertyMetadata(false, new PropertyChangedCallback(BehindChanged)));
		[Description("Gets or sets if the grid is behind or in front. This is a dependency property.")]
		[DefaultValue(false)]
		public bool Behind
		{
			get
			{
				return (bool)GetValue(BehindProperty);
			}
			set
			{
				SetValue(BehindProperty, value);
			}
		}
		internal static void BehindChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StaticXGrid _this = (StaticXGrid)d;
			bool _newValue = (bool)e.NewValue;

			if (_this.m_bBehind == _newValue)
			{
				return;
			}
			_this.m_bBehind = _newValue;
			_this.RaiseChildPropertyChanged(0);
		}
		#endregion
		/// <summary>
		/// Freezable cloning calls this to get a blank instance, built with the parameterless
		/// constructor and therefore without an owner.
		/// </summary>
		protected override System.Windows.Freezable CreateInstanceCore() 
		{ 
			return new StaticXGrid(); 
		} 
		public override string ToString()
		{
			return "";
		}
	}

}
