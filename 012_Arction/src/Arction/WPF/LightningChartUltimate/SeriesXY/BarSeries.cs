/*
 * A WPF chart series that holds bar data as an array of BarSeriesValue records and exposes its
 * settings as dependency properties. Each property-changed callback returns early when the new
 * value equals the cached one. Otherwise it copies the value into a matching m_ field, swapping
 * and re-owning sub-objects such as the fill, title, label style and shadow, and then calls FQB
 * with a numeric code. Data operations rebuild or edit m_aValues under m_lockValues and push the
 * resulting array back with SetCurrentValue, so the Values property and the cached field hold the
 * same array. The rectangles in m_listRectF drive the mouse hit tests, and CSV load and save move
 * the values to and from a three-column text file.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Concurrent;

using System.Windows;
using System.Windows.Media;

using System.Runtime.Serialization;

using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Titles;

using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
	/// <summary>
	/// Bars series present the data as vertical column(s).
	/// </summary>
	[Serializable, Description("Bars series present the data as vertical column(s).")]
	public partial class BarSeries : SeriesBaseXY
	{
		#region Events

		/// <summary>
		/// Delegate for event OldDataDroppedHandler.
		/// </summary>
		[Description( "Delegate for event OldDataDroppedHandler." )]
		public delegate void OldDataDroppedHandler( BarSeries series, double existingDataPointMinX, double droppedBeforeX );

		/// <summary>
		/// Old data points have been dropped
		/// </summary>
		[Description( "Old data points have been dropped" )]
		[field: NonSerialized]
		public event OldDataDroppedHandler OldDataDropped;

		#endregion

		#region Variables

		/// <summary>
		/// Object for locking list of values operations.
		/// </summary>
		[NonSerialized]
		protected object m_lockValues = new object();

		/// <summary>
		/// Cached copy of BorderWidth, kept inside the 0 to 10 range by CoerceBorderWidth; its
		/// default of 1 matches the dependency property default.
		/// </summary>
		internal float m_fBorderWidth = 1f;
		/// <summary>
		/// Border color kept as a System.Drawing.Color; BorderColorChanged converts the WPF Color
		/// before storing it. The default of black at alpha 128 matches the BorderColor property
		/// default.
		/// </summary>
		internal System.Drawing.Color m_colorBorder = System.Drawing.Color.FromArgb( 128, System.Drawing.Color.Black );
		/// <summary>
		/// Starts empty, and ValuesChanged replaces a null array with an empty one, so the data
		/// methods read Length without a null check.
		/// </summary>
		internal BarSeriesValue[] m_aValues = new BarSeriesValue[ 0 ];
		/// <summary>
		/// Cached copy of BarThickness; CoerceBarThickness keeps it at 1 or more.
		/// </summary>
		internal int m_iBarThickness = 40;

		/// <summary>
		/// Bar rectangles that this class only reads and clears. IsMouseOver reports a hit's
		/// position in this list as valueIndex. Because the list is not serialized, OnDeserialized
		/// recreates it.
		/// </summary>
		[NonSerialized]
		internal List<System.Drawing.RectangleF> m_listRectF = new List<System.Drawing.RectangleF>();

		/// <summary>
		/// Cleared by XOB and recreated by OnDeserialized, since it is not serialized.
		/// </summary>
		[NonSerialized]
		internal List<double> m_listValues = new List<double>();

		/// <summary>
		/// The fills held here are disposed before removal, both in XOB and in RemoveFills.
		/// </summary>
		[NonSerialized]
		internal List<Fill> m_listFill = new List<Fill>();

		[NonSerialized]
		internal A.XI m_seriesRenderData;

		/// <summary>
		/// YOB sets this field and m_fillLegendIcon to null.
		/// </summary>
		[NonSerialized]
		internal A.XI m_legendIconRenderData;

		/// <summary>
		/// Owned by the series. SetTitle disposes the previous title, and a null title is replaced
		/// by a new default one.
		/// </summary>
		internal SeriesTitle m_title;

		internal Fill m_fill;

		internal BarLabelsStyle m_labelStyle;

		internal Shadow m_shadow;

		/// <summary>
		/// Dispose disposes this fill, while YOB only drops the reference.
		/// </summary>
		internal Fill m_fillLegendIcon;

		/// <summary>
		/// Cleared whenever ValuesChanged accepts a new array. If the flag is still set when the
		/// series is deserialized, OnDeserialized calls Clear to discard the stored data.
		/// </summary>
		internal bool m_bValuesCreatedByDesignerRandomizer;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets series title. This is a dependency property.
		/// </summary>
		[Description( "Gets or sets series title. This is a dependency property." )]
		public SeriesTitle Title
		{
			get
			{
				return (SeriesTitle)GetValue( TitleProperty );
			}
			set
			{
				SetValue( TitleProperty, value );
			}
		}

		/// <summary>
		/// Gets or sets fill. This is a dependency property.
		/// </summary>
		[Description( "Gets or sets fill. This is a dependency property." )]
		public Fill Fill
		{
			get
			{
				return (Fill)GetValue( FillProperty );
			}
			set
			{
				SetValue( FillProperty, value );
			}
		}

		/// <summary>
		/// Gets or sets bar labels style. This is a dependency property.
		/// </summary>
		[Description( "Gets or sets bar labels style. This is a dependency property." )]
		public BarLabelsStyle LabelStyle
		{
			get
			{
				return (BarLabelsStyle)GetValue( LabelStyleProperty );
			}
			set
			{
				SetValue( LabelStyleProperty, value );
			}
		}

		/// <summary>
		/// Gets or sets border width. This is a dependency property.
		/// </summary>
		[Description("Gets or sets border width. This is a dependency property."), DefaultValue(typeof(float), "1")]
		public float BorderWidth
		{
			get
			{
				return (float)GetValue( BarSeries.BorderWidthProperty );
			}
			set
			{
				SetValue( BarSeries.BorderWidthProperty, value );
			}
		}

		/// <summary>
		/// Gets or sets border color. This is a dependency property.
		/// </summary>
		[Description( "Gets or sets border color. This is a dependency property." )]
		public Color BorderColor
		{
			get
			{
				return (Color)GetValue( BorderColorProperty );
			}
			set
			{
				SetValue( BorderColorProperty, value );
			}
		}

		/// <summary>
		/// Gets or sets shadow below the bar. This is a dependency property.
		/// </summary>
		[Description( "Gets or sets shadow below the bar. This is a dependency property." )]
		public Shadow Shadow
		{
			get
			{
				return (Shadow)GetValue( ShadowProperty );
			}
			set
			{
				SetValue( ShadowProperty, value );
			}
		}

		/// <summary>
		/// Gets or sets series values. This is a dependency property.
		/// </summary>
		[Description( "Gets or sets series values. This is a dependency property." )]
		public BarSeriesValue[] Values
		{
			get
			{
				return (BarSeriesValue[])GetValue( ValuesProperty );
			}
			set
			{
				// Passing back the array already held is no change to WPF, so ValuesChanged does
				// not run and no FQB call follows.
				SetValue( ValuesProperty, value );
			}
		}

		/// <summary>
		/// Gets or sets bar width in pixels. This is a dependency property.
		/// </summary>
		[Description( "Gets or sets bar width in pixels. This is a dependency property." ), DefaultValue( 40 )]
		public int BarThickness
		{
			get
			{
				return (int)GetValue( BarThicknessProperty );
			}
			set
			{
				SetValue( BarThicknessProperty, value );
			}
		}

		#endregion

		#region DependencyProperties

		/// <summary>
		/// Identifies the <see cref="Title"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register( "Title", typeof( SeriesTitle ), typeof( BarSeries ),
			new PropertyMetadata( null,
				new PropertyChangedCallback( TitleChanged ) ) );

		/// <summary>
		/// Identifies the <see cref="Fill"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FillProperty = DependencyProperty.Register( "Fill", typeof( Fill ), typeof( BarSeries ),
			new PropertyMetadata( null,
				new PropertyChangedCallback( FillChanged ) ) );

		/// <summary>
		/// Identifies the <see cref="LabelStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LabelStyleProperty = DependencyProperty.Register( "LabelStyle", typeof( BarLabelsStyle ), typeof( BarSeries ),
			new PropertyMetadata( null,
				new PropertyChangedCallback( LabelStyleChanged ) ) );

		/// <summary>
		/// Identifies the <see cref="BorderWidth"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderWidthProperty = DependencyProperty.Register( "BorderWidth", typeof( float ), typeof( BarSeries ),
			new PropertyMetadata( 1f,
				new PropertyChangedCallback( BorderWidthChanged ),
				new CoerceValueCallback( BarSeries.CoerceBorderWidth ) ) );

		/// <summary>
		/// Identifies the <see cref="BorderColor"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderColorProperty = DependencyProperty.Register( "BorderColor", typeof( Color ), typeof( BarSeries ),
			new PropertyMetadata( Color.FromArgb( 128, Colors.Black.R, Colors.Black.G, Colors.Black.B ),
				new PropertyChangedCallback( BorderColorChanged ) ) );

		/// <summary>
		/// Identifies the <see cref="Shadow"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ShadowProperty = DependencyProperty.Register( "Shadow", typeof( Shadow ), typeof( BarSeries ),
			new PropertyMetadata( null,
				new PropertyChangedCallback( ShadowChanged ) ) );

		/// <summary>
		/// Identifies the <see cref="Values"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ValuesProperty = DependencyProperty.Register( "Values", typeof( BarSeriesValue[] ), typeof( BarSeries ),
			new PropertyMetadata( null,
				new PropertyChangedCallback( ValuesChanged ) ) );

		/// <summary>
		/// Identifies the <see cref="BarThickness"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BarThicknessProperty = DependencyProperty.Register( "BarThickness", typeof( int ), typeof( BarSeries ),
			new PropertyMetadata( 40,
				new PropertyChangedCallback( BarThicknessChanged ),
				new CoerceValueCallback( BarSeries.CoerceBarThickness ) ) );

		internal static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BarSeries series = (BarSeries)d;
			SeriesTitle title = (SeriesTitle)e.NewValue;

			// This guard stops re-entry. SetTitle(null) calls CreateDefaultTitle, which stores
			// m_title and then calls SetCurrentValue, which calls back here with that same object
			// and returns at this check.
			if ( series.m_title == title )
				return;

			// The previous title is disposed; a null title is replaced by a default one.
			series.SetTitle( title );
			
			series.FQB( 0 );
		}

		internal static void FillChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			BarSeries series = (BarSeries)d;
			Fill fill = (Fill)e.NewValue;

			if ( series.m_fill == fill )
				return;

			series.SetFill( fill );
			
			series.FQB( 96 );
		}

		internal static void LabelStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BarSeries series = (BarSeries)d;
			BarLabelsStyle style = (BarLabelsStyle)e.NewValue;

			if ( series.m_labelStyle == style )
				return;

			series.SetLabelStyle( style );
			
			series.FQB( 0 );
		}

		internal static void BorderWidthChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			BarSeries series = (BarSeries)d;
			float fBorderWidth = (float)e.NewValue;

			if ( series.m_fBorderWidth == fBorderWidth )
				return;
			
			series.m_fBorderWidth = fBorderWidth;
			series.FQB( 96 );
		}

		internal static void BorderColorChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			BarSeries series = (BarSeries)d;
			// The comparison is made on the System.Drawing.Color returned by ConversionRoutines.B,
			// which is the form in which the border color is cached.
			System.Drawing.Color color = ConversionRoutines.B( (Color)e.NewValue );

			if ( series.m_colorBorder == color )
				return;
			
			series.m_colorBorder = color;
			series.FQB( 96 );
		}

		internal static void ShadowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BarSeries series = (BarSeries)d;
			Shadow shadow = (Shadow)e.NewValue;

			if ( series.m_shadow == shadow )
				return;

			series.SetShadow( shadow );
			
			series.FQB( 0 );
		}

		internal static void ValuesChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			BarSeries series = (BarSeries)d;
			BarSeriesValue[] aValues = (BarSeriesValue[])e.NewValue;

			// AddValue, DeleteValue, DeleteValuesBeforeX, Clear and SortData pass the array they
			// just stored, so they stop here and leave the randomizer flag and FQB untouched.
			if ( series.m_aValues == aValues )
				return;
			
			// The array reference is swapped under the same lock that the data-editing methods use
			// to build their copies.
			lock ( series.m_lockValues )
			{
				// The Values property keeps null while the field gets an empty array.
				series.m_aValues = aValues ?? new BarSeriesValue[ 0 ];
			}

			// Any new array assigned through Values marks the data as user data, so a later
			// deserialization keeps it.
			series.m_bValuesCreatedByDesignerRandomizer = false;

			series.FQB( 32 );
		}

		internal static void BarThicknessChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			BarSeries series = (BarSeries)d;
			int iBarThickness = (int)e.NewValue;

			if ( series.m_iBarThickness == iBarThickness )
				return;
			
			series.m_iBarThickness = iBarThickness;
			series.FQB( 32 );
		}

		/// <summary>
		/// Clamps to the range 0 to 10. For example, -1 becomes 0 and 12.5 becomes 10. NaN fails
		/// both comparisons and is returned unchanged.
		/// </summary>
		internal static object CoerceBorderWidth(DependencyObject d, object value)
		{
			float fValue = (float)value;
			if ( fValue < 0.0f )
				fValue = 0.0f;
			else if ( fValue > 10.0f )
				fValue = 10.0f;

			return fValue;
		}

		/// <summary>
		/// Raises values below 1 to 1, so 0 or -5 becomes 1. There is no upper bound.
		/// </summary>
		internal static object CoerceBarThickness(DependencyObject d, object value)
		{
			int iValue = (int)value;
			if ( iValue < 1 )
				iValue = 1;

			return iValue;
		}

		#endregion

		#region Construct / Destruct

		/// <summary>
		/// Constructor.
		/// </summary>
		public BarSeries()
		{
			// No owner view or axes are assigned on this path.
			Construct();
		}

		/// <summary>
		/// IndexOf gives -1 for an axis missing from the owner view's list. Each index is also
		/// written to its dependency property through SetCurrentValue.
		/// </summary>
		public BarSeries( ViewXY ownerView, AxisX axisX, AxisY axisY )
			: base( ownerView )
		{
			JB = axisY;
			if ( axisY != null && ownerView != null )
			{
				m_iAssignYAxisIndex = ownerView.m_listYAxes.IndexOf( axisY );
				SetCurrentValue( BarSeries.AssignYAxisIndexProperty, m_iAssignYAxisIndex );
			}

			IB = axisX;
			if ( axisX != null && ownerView != null )
			{
				m_iAssignXAxisIndex = ownerView.m_listXAxes.IndexOf( axisX );
				SetCurrentValue( BarSeries.AssignXAxisIndexProperty, m_iAssignXAxisIndex );
			}

			// Construct runs after the axes are stored, on both constructor paths.
			Construct();
		}

		/// <summary>
		/// Creates a new instance of BarSeries.
		/// </summary>
		/// <returns></returns>
		protected override Freezable CreateInstanceCore()
		{
			// The Freezable clone machinery needs a fresh, empty instance of the concrete type.
			return new BarSeries();
		}

		/// <summary>
		/// Construct instance.
		/// </summary>
		protected override void Construct()
		{
 			// The base runs first. Each default creator then stores its m_ field before calling
 			// SetCurrentValue, so the matching change callback finds equal references and returns.
 			base.Construct();

			CreateDefaultFill();
			CreateDefaultShadow();

			CreateDefaultLabelStyle();

			CreateDefaultTitle();
		}

		private void CreateDefaultFill()
		{
			m_fill = new Fill( this );
			m_fill.m_color = DefaultColors.TB;
			m_fill.m_colorGradient = DefaultColors.UB;

			SetCurrentValue( BarSeries.FillProperty, m_fill );
		}

		private void CreateDefaultShadow()
		{
			m_shadow = new Shadow( this );
			SetCurrentValue( ShadowProperty, m_shadow );
		}

		private void CreateDefaultLabelStyle()
		{
			m_labelStyle = new BarLabelsStyle( this );
			SetCurrentValue( BarSeries.LabelStyleProperty, m_labelStyle );
		}

		private void CreateDefaultTitle()
		{
			m_title = new SeriesTitle( this );
			SetCurrentValue( TitleProperty, m_title );
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~BarSeries()
		{
			// Dispose sets each disposed fill to null, so a later call, for example from this
			// finalizer after an explicit Dispose, skips those fills.
			Dispose();
		}

		/// <summary>
		/// Disposes the series.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			if ( m_fill != null )
			{
				m_fill.Dispose();
				m_fill = null;
			}

			if ( m_fillLegendIcon != null )
			{
				m_fillLegendIcon.Dispose();
				m_fillLegendIcon = null;
			}
		}

		/// <summary>
		/// Restores state after deserialization.
		/// </summary>
		/// <param name="context"></param>
		[OnDeserialized]
		protected void OnDeserialized( StreamingContext context )
		{
			// Fields marked NonSerialized come back null after deserialization and must be
			// recreated before any draw or hit test uses them.
			if ( m_lockValues == null )
				m_lockValues = new object();

			if ( m_listRectF == null )
				m_listRectF = new List<System.Drawing.RectangleF>();
			if ( m_listFill == null )
				m_listFill = new List<Fill>();
			if ( m_listValues == null )
				m_listValues = new List<double>();

			// Clear also calls ChildPropertyChanged.
			if ( m_bValuesCreatedByDesignerRandomizer )
			{
				Clear();
				
				m_bValuesCreatedByDesignerRandomizer = false;
			}

			base.OnDeserialized( context );

			// This runs after base.OnDeserialized. If the shadow is missing, SetSubNodeOwners
			// rebuilds all the defaults through Construct.
			SetSubNodeOwners( this );
		}

		internal override bool VOB( out string strTitleText )
		{
			// Hands back the title text through the out parameter and returns whether the series
			// is shown in the legend box.
			strTitleText = m_title.m_strTitleText;
			return m_bShowInLegendBox;
		}

		internal override System.Drawing.Color WOB()
		{
			// Returns the title's color.
			return m_title.m_color;
		}

		/// <summary>
		/// Sets sub nodes owners.
		/// </summary>
		/// <param name="ownerNode"></param>
		/// <returns></returns>
		public override bool SetSubNodeOwners( IChartNode ownerNode )
		{
			// The change flags of the base and each sub-object are combined with |=. When m_shadow
			// is null, Construct creates fresh defaults instead, and only the base's flag is
			// returned.
			bool bChange = base.SetSubNodeOwners( ownerNode );
			if ( m_shadow == null )
				Construct();
			else
			{
				bChange |= m_shadow.SetSubNodeOwners( this );
				if ( m_fill != null )
					bChange |= m_fill.SetSubNodeOwners( this );

				bChange |= m_labelStyle.SetSubNodeOwners( this );
				bChange |= m_title.SetSubNodeOwners( this );
			}

			return bChange;
		}

		private void SetTitle(SeriesTitle title)
		{
			// TitleChanged has already rejected an identical title, so the object being disposed
			// here is never the incoming one.
			if ( m_title != null )
				m_title.Dispose();
			
			m_title = title;

			if ( m_title != null )
				m_title.SetSubNodeOwners( this );
			else
				CreateDefaultTitle();
		}

		private void SetFill(Fill fill)
		{
			if ( m_fill != null )
				m_fill.Dispose();
			
			m_fill = fill;

			// Same pattern as SetTitle: the new fill is adopted, or a default fill is created for
			// null.
			if ( m_fill != null )
				m_fill.SetSubNodeOwners( this );
			else
				CreateDefaultFill();
		}

		private void SetLabelStyle(BarLabelsStyle style)
		{			
			if ( m_labelStyle != null )
				m_labelStyle.Dispose();
			
			m_labelStyle = style;
			
			if ( m_labelStyle != null )
				m_labelStyle.SetSubNodeOwners( this );
			else
				CreateDefaultLabelStyle();
		}

		private void SetShadow(Shadow shadow)
		{
			// A null shadow is replaced by a default from CreateDefaultShadow.
			m_shadow = shadow;
			
			if ( m_shadow != null )
				m_shadow.SetSubNodeOwners( this );
			else
				CreateDefaultShadow();
		}

		#endregion

		#region Data Operations

		/// <summary>
		/// Adds new value.
		/// </summary>
		/// <param name="xValue"></param>
		/// <param name="yValue"></param>
		/// <param name="text"></param>
		/// <param name="invalidateChart"></param>
		/// <returns></returns>
		public int AddValue(double xValue, double yValue, string text, bool invalidateChart )
		{
			int iLength;
			BarSeriesValue[] aValues;

			// Copy-on-write: a new array one element longer is built and swapped in under the
			// lock. Code still holding the old array keeps a consistent snapshot. For example,
			// with 3 values the new array has length 4, the new entry lands at index 3, and 3 is
			// returned.
			lock ( m_lockValues )
			{
				iLength = m_aValues.Length + 1;
				aValues = new BarSeriesValue[ iLength ];
				Array.Copy( m_aValues, aValues, m_aValues.Length );
				aValues[ iLength - 1 ].Location = xValue;
				aValues[ iLength - 1 ].Value = yValue;
				aValues[ iLength - 1 ].Text = text;

				m_aValues = aValues;
			}

			// This runs outside the lock. ValuesChanged sees the same reference and returns early.
			SetCurrentValue( BarSeries.ValuesProperty, m_aValues );
			
			// Passes 32, the same code that ValuesChanged passes to FQB.
			if ( invalidateChart )
				ChildPropertyChanged( this, this, 32, "" );

			// The index is read from m_aValues after the lock is released.
			return m_aValues.Length - 1;
		}

		/// <summary>
		/// Sets value.
		/// </summary>
		/// <param name="valueIndex"></param>
		/// <param name="xValue"></param>
		/// <param name="yValue"></param>
		/// <param name="text"></param>
		/// <param name="invalidateChart"></param>
		/// <returns></returns>
		public bool SetValue( int valueIndex, double xValue, double yValue, string text, bool invalidateChart )
		{
			// Edits the element in place; the array reference and the Values property stay the
			// same, so no SetCurrentValue is needed.
			bool bReturn = false;

			lock ( m_lockValues )
			{
				if ( valueIndex >= 0 && valueIndex < m_aValues.Length )
				{
					m_aValues[ valueIndex ].Location = xValue;
					m_aValues[ valueIndex ].Value = yValue;
					m_aValues[ valueIndex ].Text = text;
					// Resets the element's A rectangle to RectangleF.Empty along with the new
					// data.
					m_aValues[ valueIndex ].A = System.Drawing.RectangleF.Empty;

					bReturn = true;
				}
			}

			// ChildPropertyChanged is called whenever invalidateChart is true, even when the index
			// was out of range and false is returned.
			if ( invalidateChart )
				ChildPropertyChanged( this, this, 32, "" );
			
			return bReturn;
		}

		#endregion

		#region Data Operations By Index

		/// <summary>
		/// Returns x-value by index.
		/// </summary>
		/// <param name="valueIndex"></param>
		/// <returns></returns>
		public double GetXValue( int valueIndex )
		{
			// Out-of-range indexes return 0, which cannot be told apart from a stored 0.
			if ( valueIndex >= 0 && valueIndex < m_aValues.Length )
				return m_aValues[ valueIndex ].Location;
			else
				return 0;
		}

		/// <summary>
		/// Returns y-value by index.
		/// </summary>
		/// <param name="valueIndex"></param>
		/// <returns></returns>
		public double GetYValue( int valueIndex )
		{
			if ( valueIndex >= 0 && valueIndex < m_aValues.Length )
				return m_aValues[ valueIndex ].Value;
			else
				return 0;
		}

		/// <summary>
		/// Returns text by index.
		/// </summary>
		/// <param name="valueIndex"></param>
		/// <returns></returns>
		public string GetText( int valueIndex )
		{
			// Out-of-range indexes return an empty string.
			if ( valueIndex >= 0 && valueIndex < m_aValues.Length )
				return m_aValues[ valueIndex ].Text;
			else
				return "";
		}

		/// <summary>
		/// Deletes value.
		/// </summary>
		/// <param name="valueIndex"></param>
		/// <param name="invalidateChart"></param>
		/// <returns></returns>
		public bool DeleteValue( int valueIndex, bool invalidateChart )
		{
			bool bReturn = false;

			lock ( m_lockValues )
			{
				if ( valueIndex >= 0 && valueIndex < m_aValues.Length )
				{
					int iLength = m_aValues.Length - 1;
					BarSeriesValue[] aValues = new BarSeriesValue[ iLength ];
					// For example, deleting index 1 of 5 values copies element 0, then copies
					// source elements 2 to 4 into positions 1 to 3 of the new 4-element array.
					Array.Copy( m_aValues, aValues, valueIndex );
					Array.Copy( m_aValues, valueIndex + 1, aValues, valueIndex, iLength - valueIndex );

					m_aValues = aValues;
					SetCurrentValue( BarSeries.ValuesProperty, m_aValues );

					bReturn = true;
				}
			}

			// ChildPropertyChanged is called whenever invalidateChart is true, even if nothing was
			// deleted.
			if ( invalidateChart )
				ChildPropertyChanged( this, this, 32, "" );

			return bReturn;
		}

		/// <summary>
		/// Deletes values before xValue.
		/// </summary>
		/// <param name="xValue"></param>
		// The X axis' scrolling step after old values were dropped: the bars' X offsets are computed anew when they
		// are drawn (nothing kept here to move).
		internal void internal_RecalculateOffsetsXAfterDeletion(double firstXBefore, double xMin)
		{
			// Right empty: the bars' places are laid out again from the values on every frame, so nothing is kept here to move.
		}

		/// <summary>
		/// Deletes only the leading run of values whose Location is below xValue. For example, with
		/// locations 1, 2, 5, 3 and xValue 4, two values go and 5, 3 remain. A NaN Location stops
		/// the count, because the comparison is false. This method neither raises OldDataDropped
		/// nor calls ChildPropertyChanged.
		/// </summary>
		public void DeleteValuesBeforeX( double xValue )
		{
			lock ( m_lockValues )
			{
				int iLength = m_aValues.Length;
				
				int iNumberToDelete = 0;
				for ( int i = 0; i < iLength; i++ )
				{
					if ( !( m_aValues[ i ].Location < xValue ) )
						break;

					++iNumberToDelete;
				}

				int iNewLength = iLength - iNumberToDelete;
				// A new array is built and assigned even when nothing is deleted.
				BarSeriesValue[] aValues = new BarSeriesValue[ iNewLength ];
				Array.Copy( m_aValues, iNumberToDelete, aValues, 0, iLength - iNumberToDelete );

				m_aValues = aValues;
				SetCurrentValue( BarSeries.ValuesProperty, m_aValues );
			}
		}

		/// <summary>
		/// Clears data.
		/// </summary>
		public override void Clear()
		{
			lock ( m_lockValues )
			{
				m_aValues = new BarSeriesValue[ 0 ];
				SetCurrentValue( BarSeries.ValuesProperty, m_aValues );
			}

			// Unlike the other data methods, Clear calls ChildPropertyChanged unconditionally.
			ChildPropertyChanged( this, this, 32, "" );
		}

		/// <summary>
		/// Sorts data points.
		/// </summary>
		/// <param name="ascending"></param>
		public void SortData( bool ascending )
		{
			// Reorders whole records, so each Location and Text moves together with its Value.
			if ( m_aValues == null || m_aValues.Length < 1 )
				return;

			int iNumberOfPoints = m_aValues.Length;

			List<BarSeriesValue> listPositive = new List<BarSeriesValue>( iNumberOfPoints );
			List<BarSeriesValue> listNegative = new List<BarSeriesValue>( iNumberOfPoints );

			for ( int i = 0; i < iNumberOfPoints; i++ )
			{
				// Zero counts as positive.
				if ( m_aValues[ i ].Value < 0 )
					listNegative.Add( m_aValues[ i ] );
				else
					listPositive.Add( m_aValues[ i ] );
			}

			// ascending=true sorts positives high to low and negatives low to high. For example,
			// 3, -1, 5, 0, -4 becomes 5, 3, 0, -4, -1; with false it becomes 0, 3, 5, -1, -4.
			if ( ascending )
			{
				// List.Sort is not stable, so records with equal values may change their relative
				// order.
				listPositive.Sort( CompareValuesDescending );
				listNegative.Sort( CompareValuesAscending );
			}
			else
			{
				listPositive.Sort( CompareValuesAscending );
				listNegative.Sort( CompareValuesDescending );
			}

			List<BarSeriesValue> listAll = new List<BarSeriesValue>( iNumberOfPoints );
			listAll.AddRange( listPositive );
			listAll.AddRange( listNegative );

			// Positives are always placed before negatives, whichever direction is chosen.
			m_aValues = listAll.ToArray();
			SetCurrentValue( BarSeries.ValuesProperty, m_aValues );
		}

		internal int CompareValuesAscending(BarSeriesValue first, BarSeriesValue second)
		{
			if ( first.Value < second.Value )
				return -1;
			else if ( first.Value == second.Value )
				return 0;
			else
				return 1;
		}

		internal int CompareValuesDescending(BarSeriesValue first, BarSeriesValue second)
		{
			if ( first.Value < second.Value )
				return 1;
			else if ( first.Value == second.Value )
				return 0;
			else
				return -1;
		}

		#endregion

		#region Miscellaneous Methods

		/// <summary>
		/// Clears the per-draw lists and disposes each held fill before the list drops it.
		/// </summary>
		internal override void XOB()
		{
			if ( m_listRectF != null )
				m_listRectF.Clear();			

			if ( m_listValues != null )
				m_listValues.Clear();

			if ( m_listFill != null )
			{
				foreach ( Fill fill in m_listFill )
					fill.Dispose();

				m_listFill.Clear();
			}
		}

		internal override void YOB()
		{
			base.YOB();

			// The base reset runs first; then the legend icon data and fill are dropped without
			// being disposed.
			m_legendIconRenderData = null;
			m_fillLegendIcon = null;
		}

		/// <summary>
		/// Checks if mouse is over the series.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public override bool IsMouseOver( int x, int y )
		{
			// Check if mouse is over the SeriesBaseXY area.
			if ( !base.IsMouseOver( x, y ) )
				return false;
			
			// Check if mouse is over BarSeries.
			foreach ( System.Drawing.RectangleF rectf in m_listRectF )
			{
				// The edges are inclusive: a rectangle at X 10 with width 20 matches x from 10 to
				// 30.
				if ( x >= rectf.X && x <= rectf.Right && y >= rectf.Y && y <= rectf.Bottom )
					return true;
			}

			return false;
		}

		/// <summary>
		/// Checks if mouse is over the series and returns value index if over.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="valueIndex"></param>
		/// <returns></returns>
		public bool IsMouseOver( int x, int y, out int valueIndex )
		{
			valueIndex = -1;
			
			// Check if mouse is over the SeriesBaseXY area.
			if ( !base.IsMouseOver( x, y ) )
				return false;

			// Check if mouse is over BarSeries.
			int iIndex = 0;
			// Rectangles are checked in list order, so where bars overlap, the first matching
			// rectangle's position is returned.
			foreach ( System.Drawing.RectangleF rectf in m_listRectF )
			{
				if ( x >= rectf.X && x <= rectf.Right && y >= rectf.Y && y <= rectf.Bottom )
				{
					valueIndex = iIndex;
					return true;
				}
				++iIndex;
			}

			return false;
		}

		/// <summary>
		/// Returns bar rectangles.
		/// </summary>
		/// <returns></returns>
		public System.Drawing.RectangleF[] GetBarRectangles()
		{
			// Returns a copy, so changing the returned array does not touch the list.
			return m_listRectF.ToArray();
		}

		internal void RemoveFills(int startIndex, int count)
		{
			// The count is capped at the list size. Each removed fill is disposed before
			// RemoveRange drops it.
			int iLength = Math.Min( count, m_listFill.Count );
			int iBegin = startIndex;
			for ( int i = 0; i < iLength; ++i )
				m_listFill[ iBegin++ ].Dispose();
			m_listFill.RemoveRange( startIndex, iLength );
		}

		#endregion

		#region Loading / Saving

		public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
		{
			// A missing file returns false and leaves Values unchanged.
			if ( !File.Exists( fileName ) )
				return false;

			bool bSuccess = true;
			List<BarSeriesValue> list = new List<BarSeriesValue>();
			try
			{
				using ( StreamReader reader = new StreamReader( fileName ) )
				{
					char separatorChar;
					char decimalChar;
					// Only the separator character is used when reading.
					ChartTools.M( separator, out separatorChar, out decimalChar );

					string strLine;
					// The first line is discarded as the header; SaveToCSV writes one.
					strLine = reader.ReadLine();
					strLine = reader.ReadLine();

					while ( strLine != null )
					{
						string[] astr = strLine.Split( separatorChar );
						// Any line that does not split into exactly three fields ends the load as
						// a failure, including text that contains the separator.
						if ( astr.Length != 3 )
						{
							bSuccess = false;
							break;
						}
						
						BarSeriesValue value = new BarSeriesValue();
						value.Location = TVB( astr[ 0 ] );
						value.Value = TVB( astr[ 1 ] );
						value.Text = astr[ 2 ];
						value.A = System.Drawing.RectangleF.Empty;

						list.Add( value );

						strLine = reader.ReadLine();
					}
				}
			}
			catch ( Exception )
			{
				// Any exception while reading also counts as failure; the partly filled list is
				// then discarded.
				bSuccess = false;
			}

			if ( bSuccess )
				Values = list.ToArray();

			return bSuccess;
		}

		public override bool SaveToCSV( string fileName, SeparatorCSV separator )
		{
			// Any existing file is deleted and replaced rather than appended to.
			if ( File.Exists( fileName ) )
				File.Delete( fileName );

			bool bSuccess = false;
			using ( StreamWriter sw = File.CreateText( fileName ) )
			{
				// With a null array, an empty file is written with no header line.
				if ( m_aValues != null )
				{
					BarSeriesValue value;
					char separatorChar;
					char decimalChar;
					ChartTools.M( separator, out separatorChar, out decimalChar );

					// The header uses the same separator as the rows, so LoadFromCSV can skip it.
					sw.WriteLine( "Location{0}Value{0}Text", separatorChar );

					int iLength = m_aValues.Length;
					for ( int i = 0; i < iLength; i++ )
					{
						value = m_aValues[ i ];
						string str = String.Format( "{1:0.00000}{0}{2:0.00000}{0}{3}",
							separatorChar, ChartTools.O( value.Location, decimalChar ), ChartTools.O( value.Value, decimalChar ), value.Text );
						sw.WriteLine( str );
					}
				}

				// Success is set once writing finishes. Exceptions are not caught here, unlike in
				// LoadFromCSV.
				bSuccess = true;
			}
			return bSuccess;		
		}

		/// <summary>
		/// Returns string representation of the instance.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "";
		}

		#endregion

		internal void OnOldDataDropped(double existingDataPointMinX, double droppedBeforeX)
		{
			// With no subscribers the event is null, and nothing is raised.
			if ( OldDataDropped != null )
				OldDataDropped( this, existingDataPointMinX, droppedBeforeX );
		}
	}
}
