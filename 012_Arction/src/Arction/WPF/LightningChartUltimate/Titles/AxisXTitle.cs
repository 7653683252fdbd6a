/*
 * An X-axis title node that adds vertical and horizontal alignment as WPF dependency properties.
 * Each property's change callback copies the new value into an internal field and notifies the
 * owning container only when that value differs from the field. CreateInstanceCore supplies a
 * fresh instance for Freezable cloning.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.TypeConverters;

namespace Arction.WPF.LightningChartUltimate.Titles
{
	/// <summary>
	/// X-axis title.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("X-axis title.")]
	public class AxisXTitle : AxisTitle
	{
		#region --- Private fields ------------------------------------------------------
		/// <summary>
		/// Mirrors VerticalAlign for internal use and is kept in sync only by VerticalAlignChanged.
		/// It starts at Center to match the registered default.
		/// </summary>
		internal XAxisTitleAlignmentVertical m_enumVertAlign = XAxisTitleAlignmentVertical.Center;

		internal XAxisTitleAlignmentHorizontal m_enumHorizAlign = XAxisTitleAlignmentHorizontal.Center;
		#endregion

		#region --- Constructors ------------------------------------------------------
		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisXTitle()
			: base()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisXTitle(IChartNode owner)
			: base(owner)
		{
		}
		#endregion

		#region --- DependencyProperties -------------------------------------------
		// VerticalAlign
		/// <summary>
		/// Gets or sets vertical alignment. This is a dependency property.
		/// </summary>
		[Description("Gets or sets vertical alignment. This is a dependency property.")]
		[DefaultValue(XAxisTitleAlignmentVertical.Center)]
		public XAxisTitleAlignmentVertical VerticalAlign
		{
			// The getter reads the dependency property store, not m_enumVertAlign.
			get { return (XAxisTitleAlignmentVertical)GetValue(VerticalAlignProperty); }
			set { SetValue(VerticalAlignProperty, value); }
		}
		/// <summary>
		/// Registered with a default of Center. Every change, whether from SetValue, a binding or a
		/// style, goes through VerticalAlignChanged.
		/// </summary>
		public static readonly DependencyProperty VerticalAlignProperty =
			DependencyProperty.Register("VerticalAlign", typeof(XAxisTitleAlignmentVertical), typeof(AxisXTitle), new PropertyMetadata(XAxisTitleAlignmentVertical.Center, VerticalAlignChanged));

		/// <summary>
		/// Gets or sets horizontal alignment. This is a dependency property.
		/// </summary>
		[DefaultValue(AlignmentHorizontal.Center)]
		[Description("Gets or sets horizontal alignment. This is a dependency property.")]
		public XAxisTitleAlignmentHorizontal HorizontalAlign
		{
			get { return (XAxisTitleAlignmentHorizontal)GetValue(HorizontalAlignProperty); }
			set { SetValue(HorizontalAlignProperty, value); }
		}
		/// <summary>
		/// Works the same way as VerticalAlignProperty, but syncs m_enumHorizAlign through
		/// HorizontalAlignChanged.
		/// </summary>
		public static readonly DependencyProperty HorizontalAlignProperty =
			DependencyProperty.Register("HorizontalAlign", typeof(XAxisTitleAlignmentHorizontal), typeof(AxisXTitle), new PropertyMetadata(XAxisTitleAlignmentHorizontal.Center, HorizontalAlignChanged));
		#endregion

		#region --- Static Public routines ------------------------------------------------------
		internal static void VerticalAlignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXTitle _this = (AxisXTitle)d;
			XAxisTitleAlignmentVertical value = (XAxisTitleAlignmentVertical)e.NewValue;

			// Comparing against the mirrored field skips notifying the container when nothing
			// actually changed.
			if (_this.m_enumVertAlign == value)
				return;

			_this.m_enumVertAlign = value;
			// The field is updated before notifying, so anything reacting to the notification sees
			// the new alignment.
			_this.NotifyContainerPropertyChanged();
		}

		internal static void HorizontalAlignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXTitle _this = (AxisXTitle)d;
			XAxisTitleAlignmentHorizontal value = (XAxisTitleAlignmentHorizontal)e.NewValue;

			if (_this.m_enumHorizAlign == value)
				return;

			_this.m_enumHorizAlign = value;
			_this.NotifyContainerPropertyChanged();
		}
		#endregion

		#region --- Inherit Helpers ------------------------------------------------------
		/// <summary>
		/// Freezable instances must implement this method to return a new instance of the freezable class. 
		/// </summary>
		/// <returns></returns>
		protected override Freezable CreateInstanceCore()
		{
			// Uses the parameterless constructor, so the copy starts with no owner.
			return new AxisXTitle();
		}
		#endregion

		
	}
}
