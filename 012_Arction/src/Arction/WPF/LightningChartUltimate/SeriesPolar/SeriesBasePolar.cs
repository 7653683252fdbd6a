using System;
using Arction.RenderingDefinitions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewPolar;
using A;

namespace Arction.Wpf.Charting.SeriesPolar
{
	/// <summary>
	/// PolarSeries base class.
	/// </summary>
	[Description( "PolarSeries base class." )]
	[Serializable]
	public abstract partial class SeriesBasePolar
		: Arction.Wpf.Charting.SeriesRound.SeriesBaseRound, IDisposable
	{
		#region Members

		/////////////////////////////////
		#region VFDMemberDefs

        public static readonly System.Windows.DependencyProperty LineVisibleProperty =
            System.Windows.DependencyProperty.Register(
            DK.B(5172),
                typeof( bool ),
                typeof( Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar ),
                new System.Windows.PropertyMetadata( true, LineVisibleChanged )
            );

        public static readonly System.Windows.DependencyProperty LineStyleProperty =
            System.Windows.DependencyProperty.Register(
            DK.B(5068),
                typeof( Arction.Wpf.Charting.LineStyle ),
                typeof( Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar ),
                new System.Windows.PropertyMetadata( default(Arction.Wpf.Charting.LineStyle), LineStyleChanged )
            );

        public static readonly System.Windows.DependencyProperty PointsVisibleProperty =
            System.Windows.DependencyProperty.Register(
            DK.B(5087),
                typeof( bool ),
                typeof( Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar ),
                new System.Windows.PropertyMetadata( false, PointsVisibleChanged )
            );

        public static readonly System.Windows.DependencyProperty PointStyleProperty =
            System.Windows.DependencyProperty.Register(
            DK.B(5114),
                typeof( Arction.Wpf.Charting.PointShapeStyle ),
                typeof( Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar ),
                new System.Windows.PropertyMetadata( default(Arction.Wpf.Charting.PointShapeStyle), PointStyleChanged )
            );

        public static readonly System.Windows.DependencyProperty PointsProperty =
            System.Windows.DependencyProperty.Register(
            DK.B(16360),
                typeof( Arction.Wpf.Charting.PolarSeriesPoint[] ),
                typeof( Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar ),
                new System.Windows.PropertyMetadata( null, PointsChanged )
            );

        public static readonly System.Windows.DependencyProperty PointCountProperty =
            System.Windows.DependencyProperty.Register(
            DK.B(5195),
                typeof( int ),
                typeof( Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar ),
                new System.Windows.PropertyMetadata( 0, PointCountChanged )
            );

        public static readonly System.Windows.DependencyProperty AssignPolarAxisIndexProperty =
            System.Windows.DependencyProperty.Register(
            DK.B(31213),
                typeof( int ),
                typeof( Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar ),
                new System.Windows.PropertyMetadata( 0, AssignPolarAxisIndexChanged )
            );

        public static readonly System.Windows.DependencyProperty TitleProperty =
            System.Windows.DependencyProperty.Register(
            DK.B(1015),
                typeof( Arction.Wpf.Charting.Titles.PolarSeriesTitle ),
                typeof( Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar ),
                new System.Windows.PropertyMetadata( default(Arction.Wpf.Charting.Titles.PolarSeriesTitle), TitleChanged )
            );

        public static readonly System.Windows.DependencyProperty OwnerViewProperty =
            System.Windows.DependencyProperty.Register(
            DK.B(31254),
                typeof( Arction.Wpf.Charting.Views.ViewPolar.ViewPolar ),
                typeof( Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar ),
                new System.Windows.PropertyMetadata( null, OwnerViewChanged )
            );

        public static readonly System.Windows.DependencyProperty VisibleProperty =
            System.Windows.DependencyProperty.Register(
            DK.B(99),
                typeof( bool ),
                typeof( Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar ),
                new System.Windows.PropertyMetadata( true, VisibleChanged )
            );

        public static readonly System.Windows.DependencyProperty ShowInLegendBoxProperty =
            System.Windows.DependencyProperty.Register(
            DK.B(4963),
                typeof( bool ),
                typeof( Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar ),
                new System.Windows.PropertyMetadata( true, ShowInLegendBoxChanged )
            );

		internal static void LineVisibleChanged( System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e )
		{
			SeriesBasePolar thisObj = (SeriesBasePolar)d;
			bool value_ = (bool)e.NewValue;
			if( thisObj.m_bLineVisible == value_ )
				return;
			thisObj.m_bLineVisible = value_;

			// Chart must be invalidated fully since legend box will change.
			thisObj.FQB( (uint)( ChartModifications.MData | ChartModifications.MPositionAndSize ) );
		}

        internal static void LineStyleChanged( System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e )
        {
            SeriesBasePolar thisObj = (SeriesBasePolar)d;
            LineStyle value_ = (LineStyle)e.NewValue;
			if( thisObj.m_lineStyle == value_ )
				return;
			// Assigning null makes SetLineStyle create a new default style, so m_lineStyle is
			// never left null.
			thisObj.SetLineStyle( value_ );
			thisObj.FQB( (uint)( ChartModifications.MData | ChartModifications.MPositionAndSize ) );
		}

        internal static void ShowInLegendBoxChanged( System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e )
        {
			SeriesBasePolar thisObj = (SeriesBasePolar)d;
			bool value_ = (bool)e.NewValue;
			if( thisObj.m_bShowInLegendBox == value_ )
				return;
			thisObj.m_bShowInLegendBox = value_;

			// Legend box size may change, however.
			thisObj.FQB( (uint)( ChartModifications.MPositionAndSize ) );
		}

        internal static void PointsVisibleChanged( System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e )
        {
            SeriesBasePolar thisObj = (SeriesBasePolar)d;
			bool value_ = (bool)e.NewValue;
			if( thisObj.m_bPointsVisible == value_ )
				return;
			thisObj.m_bPointsVisible = value_;
			thisObj.FQB( (uint)( ChartModifications.MData | ChartModifications.MPositionAndSize ) );
		}

        internal static void PointStyleChanged( System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e )
        {
            SeriesBasePolar thisObj = (SeriesBasePolar)d;
            PointShapeStyle value_ = (PointShapeStyle)e.NewValue;
			if( thisObj.m_pointStyle == value_ )
				return;
			thisObj.SetPointStyle( value_ );
			thisObj.FQB( (uint)( ChartModifications.MData | ChartModifications.MPositionAndSize ) );
		}

        internal static void PointsChanged( System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e )
        {
            SeriesBasePolar thisObj = (SeriesBasePolar)d;
			bool lockTaken = false;
			try
			{
				System.Threading.Monitor.Enter( thisObj.m_lockDataPoints, ref lockTaken );

				PolarSeriesPoint[] value_ = (PolarSeriesPoint[])e.NewValue;
				// An unchanged reference returns early. Because the return happens inside try, the
				// finally block still releases the lock.
				if( thisObj.m_aPoints == value_ )
					return;
				thisObj.m_aPoints = value_ ?? new PolarSeriesPoint[0];
				// When points are assigned through the property, the count becomes the whole array
				// length. A null array clears the series.
				thisObj.m_iPointCount = thisObj.m_aPoints.Length;
				thisObj.SetCurrentValue( SeriesBasePolar.PointCountProperty, thisObj.m_iPointCount );
				thisObj.m_bPointsCreatedByDesignerRandomizer = false;

			}
			finally
			{
				if( lockTaken ) System.Threading.Monitor.Exit( thisObj.m_lockDataPoints );
			}

			// The invalidation runs after the lock is released, so handlers never run while the
			// point lock is held.
			thisObj.FQB( (uint)( ChartModifications.MChart | ChartModifications.MData ) );
		}

        internal static void PointCountChanged( System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e )
        {
		}

		internal static void AssignPolarAxisIndexChanged( System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e )
		{
			SeriesBasePolar thisObj = (SeriesBasePolar)d;
			thisObj.m_iAssignPolarAxisIndex = (int)e.NewValue;

			// With no owner yet, only the index is stored; SetSubNodeOwners resolves the axis
			// later.
			if( thisObj.B != null )
			{
				AxisPolar defaultOldPolarAxis = thisObj.KB;
				// An index of -1 detaches the series from all axes. Any other index outside the
				// axis list throws, and the stored index stays out of range.
				if( thisObj.m_iAssignPolarAxisIndex == -1 )
					thisObj.KB = null;
				else if( thisObj.m_iAssignPolarAxisIndex >=0 && thisObj.m_iAssignPolarAxisIndex < thisObj.B.m_viewPolar.m_listAxesPolar.Count )
					thisObj.KB = thisObj.B.m_viewPolar.m_listAxesPolar[thisObj.m_iAssignPolarAxisIndex];
				else
					throw new System.Exception( DK.B(31164) );			
				// The chart is invalidated only when the resolved axis actually changes.
				if( thisObj.KB != defaultOldPolarAxis )
					thisObj.FQB( (uint)( ChartModifications.MData | ChartModifications.MApplication ));

			}
		}

        internal static void TitleChanged( System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e )
        {
            SeriesBasePolar thisObj = (SeriesBasePolar)d;
            Arction.Wpf.Charting.Titles.PolarSeriesTitle value_ = (Arction.Wpf.Charting.Titles.PolarSeriesTitle)e.NewValue;
			if( thisObj.m_title == value_ )
				return;
			thisObj.SetTitle( value_ );
			thisObj.FQB( (uint)( ChartModifications.MChart ) );
		}

		internal static void OwnerViewChanged( System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e )
        {
            SeriesBasePolar thisObj = (SeriesBasePolar)d;
            ViewPolar value_ = (ViewPolar)e.NewValue;
			// If the owner is the same non-null view, the owners are still pushed down to sub
			// nodes, but the chart is not invalidated.
			if( thisObj.A == value_ && value_ != null )
			{
				thisObj.SetSubNodeOwners( value_ );
				return;
			}
			thisObj.SetSubNodeOwners( value_ );
			thisObj.FQB( (uint)( ChartModifications.MChart ) );
		}

        internal static void VisibleChanged( System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e )
        {
            SeriesBasePolar thisObj = (SeriesBasePolar)d;
            bool value_ = (bool)e.NewValue;
			if( thisObj.m_bVisible == value_ )
				return;
			thisObj.m_bVisible = value_;
			thisObj.FQB( (uint)( ChartModifications.MChart ) );
		}

		#endregion

		[NonSerialized]
		internal A.XI m_areaPrimitive;

		[NonSerialized]
		internal A.XI m_linePrimitive;

		[NonSerialized]
		internal A.XI m_pointsPrimitive;

		[NonSerialized]
		internal A.XI m_auxPrimitive1;

		[NonSerialized]
		internal A.XI m_auxPrimitive2;

		[NonSerialized]
		internal A.XI m_auxPrimitive3;

		[NonSerialized]
		internal Arction.Wpf.Charting.Views.LegendBoxMouseObject m_legendBoxObject;

		[NonSerialized]
		internal bool m_bHighlighted;

		[NonSerialized]
		internal bool m_bHighlightSet;

		[NonSerialized]
		internal bool m_bInteractionFlag;

		internal bool m_bPointsCreatedByDesignerRandomizer;

		// VFD dephendencyproperty backing fields

		internal LineStyle m_lineStyle;

		internal bool m_bPointsVisible;

		internal PointShapeStyle m_pointStyle;

		// PointCount is defined a backing member. Do not use it during run time, since the Points[] size and PointCount value may differ.
		[NonSerialized]
		internal int m_iPointCount;

		internal int m_iAssignPolarAxisIndex;


		[NonSerialized]
		internal PointFloat m_titleCenter;

		[NonSerialized]
		internal bool m_bRenderDataDirty = true;


		internal bool m_bLineVisible = true;

		internal PolarSeriesPoint[] m_aPoints = new PolarSeriesPoint[0];

		internal bool m_bVisible = true;

		[NonSerialized]
		protected object m_lockDataPoints = new object();

		protected const int ciPointInitialSize = 0;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Constructs a new SeriesBasePlar, this constructor is REQUIRED for designer construction.
		/// </summary>
		protected SeriesBasePolar()
		{
		}
		/// <summary>
		/// Constructs a new SeriesBasePolar, this constructor is REQUIRED for dynamic construction.
		/// </summary>
		protected SeriesBasePolar( ViewPolar owner, AxisPolar axisPolar )
			:base( owner )
		{
			// A null axis or owner falls back to index 0, which is resolved when an owner is
			// assigned.
			KB = axisPolar;

			// Set default polar axis.
			if( axisPolar != null &&  owner != null )
				m_iAssignPolarAxisIndex = owner.m_listAxesPolar.IndexOf( axisPolar );
			else
				m_iAssignPolarAxisIndex = 0;

			SetCurrentValue( SeriesBasePolar.AssignPolarAxisIndexProperty, m_iAssignPolarAxisIndex );
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~SeriesBasePolar()
		{
			Dispose();
		}

		#endregion

		#region Casting

		/// <summary>
		/// Implicit conversion to LegendBoxMouseObject.
		/// </summary>
		public static implicit operator LegendBoxMouseObject( SeriesBasePolar s )
		{
			return s.m_legendBoxObject;
		}

		#endregion

		#region Methods

        /// <summary>
        /// Diposes a MouseMoveItem.
        /// </summary>
        public override void Dispose()
        {
			base.Dispose();

			// VFD dephendencyproperty backing fields

			if( m_pointStyle != null )
			{
				m_pointStyle.Dispose();
				m_pointStyle = null;
			}
		}

        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized( System.Runtime.Serialization.StreamingContext context )
        {
            // Fields marked NonSerialized are rebuilt after deserialization, and rendering data is
            // marked dirty.
            m_legendBoxObject = new Arction.Wpf.Charting.Views.LegendBoxMouseObject( this );

			// Assign owner in all sub objects.
            SetSubNodeOwners( this );
			m_bRenderDataDirty = true;
        }

		/// <summary>
		/// Construct allocated classes, except owner. This has to be done outside the constructor
		/// to avoid design time problems.
		/// </summary>
		protected virtual void Construct()
		{
			// VFD dephendencyproperty backing fields

			CreateDefaultLineStyle();
			CreateDefaultPointStyle();
			CreateDefaultTitle();

			// Construct original non-dependencyproperty fields.

            m_legendBoxObject = new Arction.Wpf.Charting.Views.LegendBoxMouseObject( this );
		}

		/// <summary>
		/// Gets if shape is set for highlight.
		/// Highlight status is only calculated and rendered if m_bMouseInteraction
		/// is set on. Property is not affected by it, however.
		/// </summary>
		/// <returns></returns>
		public virtual bool IsHighlighted()
		{
			// A hidden series never reports itself as highlighted.
			return m_bHighlightSet && m_bVisible;
		}

		/// <summary>
		/// Sets shape highlighted, so that physics and rendering routine are
		/// guaranteed to render shape highlighted, independent of other
		/// circumstances.
		/// </summary>
		/// <returns></returns>
		public void SetHighlight()
		{
			bool oldPartHighlight = m_bHighlightSet;
			m_bHighlightSet = true;

			// Update series highlightness, when current state differs from
			// present setting.
			if( oldPartHighlight == false )
				ChildPropertyChanged( this, this, (uint)ChartModifications.MData, "" );
		}

		/// <summary>
		/// Removes shape highlighted mode (if set). All shapes get unhighlighted.
		/// Method is useful in situations, when you want to clear (possible single)
		/// highlighted shape.
		/// Highlight status is only calculated and rendered if m_bMouseInteraction
		/// is set on. Property is not affected by it, however.
		/// </summary>
		/// <returns></returns>
		public void RemoveHighlight()
		{
			bool oldPartHighlight = m_bHighlightSet;
			m_bHighlightSet = false;

			// Update series highlightness, when current state differs from
			// present setting.
			if( oldPartHighlight == true )
				ChildPropertyChanged( this, this, (uint)ChartModifications.MData, "" );
		}

		#region Default Initialization

		private void CreateDefaultLineStyle()
		{
			// Fields are set first and then mirrored into the dependency properties, so the cached
			// fields and the property values start out equal.
			m_lineStyle = new LineStyle( this );
			m_lineStyle.m_fWidth = 2.0f;
			m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;


			this.SetCurrentValue( SeriesBasePolar.LineStyleProperty, m_lineStyle );
		}

		private void CreateDefaultPointStyle()
		{
			m_pointStyle = new PointShapeStyle( this );
			m_pointStyle.m_color1 = System.Drawing.Color.Red;
			m_pointStyle.m_color2 = System.Drawing.Color.Black;
			m_pointStyle.m_enumLinearGradientDirection = Direction.None;
			m_pointStyle.m_enumShape = Shape.Circle;
			m_pointStyle.m_fHeight = 10.0f;
			m_pointStyle.m_fWidth = 10.0f;


			this.SetCurrentValue( SeriesBasePolar.PointStyleProperty, m_pointStyle );
		}

		private void CreateDefaultTitle()
		{
			m_title = new Arction.Wpf.Charting.Titles.PolarSeriesTitle( this );
			m_title.m_shadow.A = m_title;
			m_title.m_bVisible = false;
			m_title.m_strTitleText = DK.B(31055);
			m_title.m_dAngle = 0.0;
			m_title.m_font = new Arction.Wpf.Charting.WpfFont( System.Drawing.FontFamily.GenericSansSerif, 12, System.Drawing.FontStyle.Regular );
			m_title.m_color = System.Drawing.Color.Red;
			m_title.m_shadow.m_color = System.Drawing.Color.FromArgb( 200, System.Drawing.Color.Black );
			m_title.m_shadow.m_style = TextShadowStyle.DropShadow;
			m_title.m_shadow.m_offset.m_iX = 1;
			m_title.m_shadow.m_offset.m_iY = 1;

			m_title.m_font.SetSubNodeOwners( m_title );

			m_title.SetCurrentValue( TitleBase.VisibleProperty, m_title.m_bVisible );
			m_title.SetCurrentValue( TitleBase.TextProperty, m_title.m_strTitleText );
			m_title.SetCurrentValue( TitleBase.AngleProperty, m_title.m_dAngle );
			m_title.SetCurrentValue( TitleBase.FontProperty, m_title.m_font );
			m_title.SetCurrentValue( TitleBase.ColorProperty, ConversionRoutines.A( m_title.m_color ) );
			m_title.m_shadow.m_offset.SetCurrentValue( PointIntXY.XProperty, m_title.m_shadow.m_offset.m_iX );
			m_title.m_shadow.m_offset.SetCurrentValue( PointIntXY.YProperty, m_title.m_shadow.m_offset.m_iY );

			this.SetCurrentValue( SeriesBasePolar.TitleProperty, m_title );
		}

		#endregion

		/// <summary>
		/// Clear the series (all added data points).
		/// </summary>
		public virtual void Clear()
		{
			bool lockTaken = false;
			try
			{
				lockTaken = false;
				System.Threading.Monitor.Enter( m_lockDataPoints, ref lockTaken );

				m_aPoints = new PolarSeriesPoint[0];
				m_iPointCount = 0;
				this.SetCurrentValue( SeriesBasePolar.PointsProperty, m_aPoints );
				this.SetCurrentValue( SeriesBasePolar.PointCountProperty, m_iPointCount );
			}
			finally
			{
				if( lockTaken ) System.Threading.Monitor.Exit( m_lockDataPoints );
			}
			// Make a call to Invalidate()
			ChildPropertyChanged( this, this, (uint)( ChartModifications.MData ), "" );
		}

		#region Design/Dynamic construction and property change initializers

		private void SetLineStyle( LineStyle lineStyle )
		{
			m_lineStyle = lineStyle;
			if( m_lineStyle != null )
				m_lineStyle.SetSubNodeOwners( this );
			else
				CreateDefaultLineStyle();
		}

		private void SetPointStyle( PointShapeStyle pointStyle )
		{
			m_pointStyle = pointStyle;
			if( m_pointStyle != null )
				m_pointStyle.SetSubNodeOwners( this );
			else
				CreateDefaultPointStyle();
		}

		private void SetTitle( Arction.Wpf.Charting.Titles.PolarSeriesTitle title )
		{
			m_title = title;
			// A null title is replaced by a default one, so rendering and owner propagation can
			// rely on m_title.
			if( m_title != null )
				m_title.SetSubNodeOwners( this );
			else
				CreateDefaultTitle();
		}

		#endregion

		/// <summary>
		/// Forces invalidation of data, thus causing data to be remaped from world coordinates
		/// to screen coordinates the next time the control is invalidated.
		/// </summary>
		public virtual void InvalidateData()
		{
			ChildPropertyChanged( this, this, (uint)( ChartModifications.MData ), "" );
		}

		#region Mouse handling

		/// <summary>
		/// Polarseries' version of MouseMoveItem handler. Handles drag operations.
		/// </summary>
		/// <param name="eArgs">Mouse event args</param>
		/// <param name="tType">Event type</param>
		/// <param name="rRect"></param>
		/// <param name="bFocused">Focus status</param>
		/// <param name="bHandlingOwnerView">Chain boolean</param>
		internal override bool LOB( MouseEventArgs eArgs, MouseEventType tType,
			A.HI rRect, bool bFocused, bool bHandlingOwnerView )
		{
			if( ! m_bMouseInteraction || this.B == null || this.B.m_rd == null )
			{
				K = ObjectMouseState.Idle;
				return false;
			}

			// Proceed to base version of this routine for common handling and deferring
			// to sub objects.
			base.LOB( eArgs, tType, rRect, bFocused, bHandlingOwnerView );

			if( K == ObjectMouseState.Drag && ! m_bMouseOver )
			{
				if( tType == MouseEventType.Clicked ||
					tType == MouseEventType.DoubleClicked ||
					tType == MouseEventType.Up )
				{
					K = ObjectMouseState.Idle;

					M = true;

					// Rendering physically needed
					return true;
				}
			}

			M |= K == ObjectMouseState.Drag;

			// The return value is true when the mouse state changed, and always true while
			// dragging, so the caller redraws.
			bool oldState = K == L &&
				K != ObjectMouseState.Drag;

			return ! oldState;
		}

		#endregion

		/// <summary>
		/// Returns the min/max in y axis with given xRange. Note that series must have same z coordinate to each
		/// other which with to compare otherwise unpredicted results may occur.
		/// </summary>
		/// <param name="yMin"></param>
		/// <param name="yMax"></param>
		/// <param name="xRangeMin"></param>
		/// <param name="xRangeMax"></param>
		/// <returns>True if success</returns>
		public bool GetMinMaxFromXRange( out double yMin, out double yMax, double xRangeMin, double xRangeMax )
		{
			// Both this search and the loop below assume the points are sorted by ascending angle.
			// With unsorted data, some points in the range are missed.
			int start = FindFirstIndexAtAngle( xRangeMin );
			// Go through all Point
			double dMin = Double.MaxValue;
			double dMax = Double.MinValue;
			bool bSuccess = false;
			double yValue;
			for( int i = start; i < m_iPointCount; i++ )
			{
				// Check whether needed
				if( m_aPoints[i].Angle > xRangeMax )
					break;

				yValue = m_aPoints[i].Amplitude;
				if( yValue > dMax ) dMax = yValue;
				if( yValue < dMin ) dMin = yValue;
				bSuccess = true;
			}
			yMin = dMin;
			yMax = dMax;
			// Returns false when no point falls inside the range. In that case yMin is
			// Double.MaxValue and yMax is Double.MinValue.
			return bSuccess;
		}

		private int FindFirstIndexAtAngle( double angle )
		{
			// Lookup is linear.
			int i = 0;
			for( ; i < m_iPointCount; i++ )
			{
				if( m_aPoints[i].Angle >= angle )
					break;
			}

			return i;
		}

		#region Render

		internal virtual void InvalidateRendering()
		{
			m_bRenderDataDirty = true;
			CleanRenderResources();
		}

		/// <summary>
		/// Renders series.
		/// </summary>
		/// <param name="spaceForPointHighlight"></param>
		internal virtual void RenderSeries( double spaceForPointHighlight )
		{
			// Nothing is drawn until an axis and all three style objects exist.
			if( KB == null || m_lineStyle == null || m_pointStyle == null || m_title == null )
				return;

			m_areaPrimitive = null;
			m_linePrimitive = null;
			m_pointsPrimitive = null;

			// Closed lines and areas get one extra vertex, a copy of the first point, so the
			// outline returns to where it started. Example: 5 points give 6 vertices.
			int lineVerticeCount = m_iPointCount;
			PointFloat[] lineVertices = null;

			bool bCloseLine = false;
			bool bCloseArea = false;
			if( this is PointLineSeriesPolar )
				bCloseLine = ( this as PointLineSeriesPolar ).m_bClosedLine;
			else if( this is AreaSeriesPolar )
			{
				bCloseArea = true;
				bCloseLine = true;
			}
			// For closed lines, have one vertice more.
			if( bCloseLine )
				++lineVerticeCount;
			lineVertices = new PointFloat[lineVerticeCount];

			int i = 0;
			float a0 = 0.0f;
			float a1 = 0.0f;
			for( ; i < m_iPointCount; i++ )
			{
				PolarSeriesPoint pP = m_aPoints[i];
				double dA = MathRoutines.DegreesAsRadians( pP.Angle );

				PointFloat vert = KB.YFC( dA, pP.Amplitude );

				a0 += vert.X;
				a1 += vert.Y;

				lineVertices[i] = vert;
			}

			if( m_title.m_bVisible )
				m_titleCenter = new PointFloat( a0 / m_iPointCount, a1 / m_iPointCount );

			// Close line
			if( bCloseLine )
				lineVertices[i] = lineVertices[0];

			// Area
			if( bCloseArea )
			{
				m_areaPrimitive = B.m_rd.DI( KB.m_drawCenter, lineVertices, ( this as AreaSeriesPolar ).
					m_fillColor, KB.m_bReversed );
			}

			// Lines
			if( m_bLineVisible )
			{
				m_linePrimitive = B.m_rd.ZG( lineVertices, false, m_lineStyle, true, false );
			}

			// Points
			if( m_bPointsVisible )
			{
				if( m_pointStyle.m_enumShape == Shape.Bitmap )
				{
					// Create/update the DX buffer if the image has changed
					if( m_pointStyle.TT == null || B.m_rd.QH( m_pointStyle.TT ) )
						m_pointStyle.TT = B.m_rd.JH(
							m_pointStyle.m_bitmapImage, m_pointStyle.m_btBitmapAlphaLevel, false );
				}
				// A highlight is drawn while the mouse interacts with the series (and highlighting
				// is enabled), or whenever SetHighlight has forced it.
				if( ( K != ObjectMouseState.Idle && m_mouseHighlight != MouseOverHighlight.None )
					|| m_bHighlightSet )
				{
					System.Drawing.Color colorMouseHighlight;
					if( m_mouseHighlight == MouseOverHighlight.Blink )
					{
						// Blink mode advances a shared counter on every render, so the chart's blink colour can
						// alternate between frames.
						B.wtefo++;
						colorMouseHighlight = B.m_blinkColor;
					}
					else
						colorMouseHighlight = DefaultColors.I;

					// The highlight style mixes each colour halfway toward the highlight colour
					// and makes the point 2 pixels larger in each dimension.
					var pointStyleHighlight = new PointShapeStyle(
						null,
						m_pointStyle.m_enumShape,
						ChartTools.CalcGradient( m_pointStyle.m_color1, colorMouseHighlight , 50.0 ),
						ChartTools.CalcGradient( m_pointStyle.m_color2, colorMouseHighlight , 50.0 ),
						ChartTools.CalcGradient( m_pointStyle.m_color3, colorMouseHighlight , 50.0 ),
						m_pointStyle.m_colorBorder,
						m_pointStyle.m_fWidth + 2.0f,
						m_pointStyle.m_fHeight + 2.0f,
						m_pointStyle.m_fBorderWidth,
						m_pointStyle.m_fAngle,
						m_pointStyle.m_enumGradientFill,
						m_pointStyle.m_enumLinearGradientDirection,
						null );
					
					// Do not modify tint and effects
					pointStyleHighlight.ST = false;
					// The bitmap is cloned so that disposing the temporary style cannot affect the
					// image of the real style.
					if( m_pointStyle.m_bitmapImage != null )
						pointStyleHighlight.m_bitmapImage = (System.Drawing.Image)m_pointStyle.m_bitmapImage.Clone();
					pointStyleHighlight.PT = m_pointStyle.PT;
					pointStyleHighlight.QT = m_pointStyle.QT;
					pointStyleHighlight.TT = m_pointStyle.TT;
					pointStyleHighlight.m_colorBitmapImageTint = ChartTools.CalcGradient( m_pointStyle.m_colorBitmapImageTint, colorMouseHighlight, 50.0 );				
											
					m_pointsPrimitive = B.m_rd.AI(
						lineVertices,
						pointStyleHighlight,
						! m_bMouseInteraction, false);
				}
				else
				{
					m_pointsPrimitive = B.m_rd.AI( lineVertices, m_pointStyle, ! m_bMouseInteraction, false);
				}
			}

			m_bRenderDataDirty = false;
		}

		/// <summary>
		/// Cleans render resources allocated DURING rendering.
		/// </summary>
		internal virtual void CleanRenderResources()
		{
			m_auxPrimitive1 = null;
			m_auxPrimitive2 = null;
			m_auxPrimitive3 = null;
			if( m_legendBoxObject != null )
			{
				// Legend hit rectangles are cleared and are set again the next time the legend is
				// drawn.
				m_legendBoxObject.B = System.Drawing.Rectangle.Empty;
				m_legendBoxObject.A = System.Drawing.Rectangle.Empty;
			}
		}

		#endregion

		/// <summary>
		/// Add a polar points.
		/// Point count (array length) is grown by half time after time when more capacity is needed.
		/// </summary>
		/// <param name="points"></param>
		/// <param name="invalidateChart"></param>
		public int AddPoints( PolarSeriesPoint[] points, bool invalidateChart)
		{
			bool lockTaken = false;

			try
			{
				lockTaken = false;
				System.Threading.Monitor.Enter( m_lockDataPoints, ref lockTaken );

				// Grow internal Points array for all new points?
				if( ( m_iPointCount + points.Length ) > m_aPoints.Length )
				{
					// Grow faster.
					int iNewSize = ( 6 * ( m_iPointCount + points.Length ) ) / 4;

					PolarSeriesPoint[] pts = null;
					try
					{
						pts = new PolarSeriesPoint[iNewSize];
					}
					catch( System.OutOfMemoryException )
					{
						// Try to free some memory
						System.GC.Collect();
						try
						{
							pts = new PolarSeriesPoint[iNewSize];
						}
						catch( System.OutOfMemoryException eFatal )
						{
							if( B != null )
								B.ZYC( ErrorType.MemoryAllocationError, this, DK.B(31092), eFatal.StackTrace, false );
							// If allocation fails a second time, the new points are dropped and
							// the count is left unchanged, so callers can compare the returned
							// count with what they expected.
							return m_iPointCount;
						}
					}

					// Copy old points.
					System.Array.Copy( m_aPoints, pts, m_iPointCount );

					// Update reference
					m_aPoints = pts;
				}

				// Add to queue.
				System.Array.Copy( points, 0, m_aPoints, m_iPointCount, points.Length );
				m_iPointCount += points.Length;
				// The Points property is set to the same grown array, including its unused tail,
				// so its Length can be larger than PointCount.
				this.SetCurrentValue( SeriesBasePolar.PointsProperty, m_aPoints );
				this.SetCurrentValue( SeriesBasePolar.PointCountProperty, m_iPointCount );

			}
			finally
			{
				if( lockTaken ) System.Threading.Monitor.Exit( m_lockDataPoints );
			}

			// Make a call to Invalidate()
			if( invalidateChart )
				ChildPropertyChanged( this, this, (uint)( ChartModifications.MChart ), "" );

			// The count is read after the lock has been released, so another thread may already
			// have changed it.
			return m_iPointCount;
		}

		#region Mouseover and hit test

		/// <summary>
		/// Returns boolean value indicating if mouse cursor is over (close, as
		/// implementation wishes) a given series.
		/// </summary>
		/// <returns></returns>
		public override bool IsMouseOver( int x, int y )
		{
			if( m_bPointsVisible )
			{
				// Hit tests use the primitives from the last render, so results are stale until
				// RenderSeries runs again.
				if( global::A.LF.P( m_pointsPrimitive, x, y ) )
					return true;
			}

			if( m_bLineVisible )
			{
				if( global::A.LF.P( m_linePrimitive, x, y ) )
					return true;
			}

			if( this is AreaSeriesPolar )
			{
				if( global::A.LF.P( m_areaPrimitive, x, y ) )
					return true;
			}

			return false;
		}

		#endregion

		/// <summary>
		/// VFD property change handling.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="flags"></param>
		/// <param name="param"></param>
		public override void ChildPropertyChanged( object relayer, object source, uint flags,
			string param )
		{
			// The series' points, styles or title changed: its draw data is made again on the next frame.
			VG = true;
			if( A != null )
			{
				// Style changes require the data to be re-mapped as well as the application to be
				// updated. Nothing is forwarded while the series has no owner.
				if( source is PointShapeStyle )
				{
					flags |= (uint)( ChartModifications.MData );
					flags |= (uint)( ChartModifications.MApplication );
				}
				else if( source is LineStyle )
				{
					flags |= (uint)( ChartModifications.MData );
					flags |= (uint)( ChartModifications.MApplication );
				}
				else if( source is PolarAxisTitle )
				{
					flags |= (uint)( ChartModifications.MProperty );
				}

				A.ChildPropertyChanged( this, source, flags, param );
			}
		}

        public override bool SetSubNodeOwners( IChartNode ownerNode )
        {
			// Get old owner view before invoking. Id does not change, we need to set new owner atleast in sub types.
			IChartNode m_oldOwnerView = A;

			bool gotNewViewReference = base.SetSubNodeOwners( ownerNode );

			m_bRenderDataDirty = true;

			// Axis reference
			if(		0 <= m_iAssignPolarAxisIndex &&
				(m_oldOwnerView != A ||
				KB == null))
			{
				if( B == null )
					return false;
				else
					KB = B.m_viewPolar.m_listAxesPolar[m_iAssignPolarAxisIndex];
				gotNewViewReference = true;
			}

			// m_lineStyle and m_title are used without a null check. Construct or Set*Style must
			// have run before this method is called.
			gotNewViewReference |= m_lineStyle.SetSubNodeOwners( this );

			if( m_pointStyle != null )
				gotNewViewReference |= m_pointStyle.SetSubNodeOwners( this );

			gotNewViewReference |= m_title.SetSubNodeOwners( this );


			return gotNewViewReference;
		}

		#region CSV IO

		private double ParseDouble( string text )
		{
			double num = Double.NaN;
			try
			{
				// Commas are turned into dots, so both decimal separators parse. Text that cannot
				// be parsed becomes NaN rather than failing the load.
				text = text.Replace( ',', '.' );
				num = Double.Parse( text, CultureInfo.InvariantCulture );
			}
			catch
			{
			}
			return num;
		}

		/// <summary>
		/// Returns true if all points were loaded successfully.
		/// Note that all existing points are cleared automatically during loading.
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="separator"></param>
		/// <returns></returns>
		public virtual bool LoadFromCSV( string fileName, SeparatorCSV separator )
		{
			if( !File.Exists( fileName ) )
				return false;
			bool flag = true;
			List<PolarSeriesPoint> loadedPoints = new List<PolarSeriesPoint>();
			try
			{
				using( StreamReader streamReader = new StreamReader( fileName ) )
				{
					char c;
					char c2;
					ChartTools.M( separator, out c, out c2 );
					string text = streamReader.ReadLine();
					// The first line is a header and is skipped.
					text = streamReader.ReadLine();

					while( text != null )
					{
						string value = text;
						string[] array3 = value.Split( new char[]
						{
							c
						} );
						// Any row that does not have exactly two fields aborts the load. The
						// existing points are kept, and false is returned.
						if( array3.Length != 2 )
						{
							flag = false;
							break;
						}
						PolarSeriesPoint item = default( PolarSeriesPoint );

						item.Angle = ParseDouble( array3[0] );
						item.Amplitude = ParseDouble( array3[1] );

						loadedPoints.Add( item );
						text = streamReader.ReadLine();
					}
				}
			}
			catch
			{
				flag = false;
			}
			if( flag )
			{
				// Set PolarSeriesPoint values
				Points = loadedPoints.ToArray();
			}
			return flag;
		}

		/// <summary>
		/// Returns true if all points were saved successfully.
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="separator"></param>
		/// <returns></returns>
		public virtual bool SaveToCSV( string fileName, SeparatorCSV separator )
		{
			// Any existing file is overwritten. IO exceptions are not caught here and reach the
			// caller.
			if( File.Exists( fileName ) )
			{
				File.Delete( fileName );
			}
			bool bSuccess = false;
			using( StreamWriter writer = File.CreateText( fileName ) )
			{
				if( m_aPoints != null )
				{
					PolarSeriesPoint dataPoint;
					char c;
					char c2;
					ChartTools.M( separator, out c, out c2 );
					writer.WriteLine( string.Concat( new object[]
					{
						DK.B(1073), c,
						DK.B(31145)
					} ) );
					string line;
					// Only the valid prefix is written, not the spare capacity.
					for( int i = 0; i < m_iPointCount; i++ )
					{
						dataPoint = m_aPoints[i];
						line = string.Format(
							string.Concat( new object[] { DK.B(5620), c, DK.B(5627) } ),
							ChartTools.O( dataPoint.Angle, c2 ),
							ChartTools.O( dataPoint.Amplitude, c2 ) );
						writer.WriteLine( line );
					}
				}
				bSuccess = true;
			}
			return bSuccess;
		}

		#endregion

		#endregion

		#region Dependency properties

		/// <summary>
		/// Gets or sets is line visible or not. This is a dependency property.
		/// </summary>
		[Description( "Gets or sets is line visible or not. This is a dependency property." )]
		[DefaultValue( true )]
		public bool LineVisible
		{
			get
			{
				return (bool)GetValue( LineVisibleProperty );
			}
			set
			{
				SetValue( LineVisibleProperty, value );
			}
		}

		/// <summary>
		/// Gets or sets line style. This is a dependency property.
		/// </summary>
		[Description( "Gets or sets line style. This is a dependency property." )]
		public Arction.Wpf.Charting.LineStyle LineStyle
		{
			get
			{
				return (Arction.Wpf.Charting.LineStyle)GetValue( LineStyleProperty );
			}
			set
			{
				SetValue( LineStyleProperty, value );
			}
		}

		/// <summary>
		/// Gets or sets if points are visible or not. This is a dependency property.
		/// </summary>
		[Description( "Gets or sets if points are visible or not. This is a dependency property." )]
		[DefaultValue( false )]
		public bool PointsVisible
		{
			get
			{
				return (bool)GetValue( PointsVisibleProperty );
			}
			set
			{
				SetValue( PointsVisibleProperty, value );
			}
		}

		/// <summary>
		/// Gets or sets point style. This is a dependency property.
		/// </summary>
		[Description( "Gets or sets point style. This is a dependency property." )]
		public Arction.Wpf.Charting.PointShapeStyle PointStyle
		{
			get
			{
				return (Arction.Wpf.Charting.PointShapeStyle)GetValue( PointStyleProperty );
			}
			set
			{
				SetValue( PointStyleProperty, value );
			}
		}

		/// <summary>
		/// Gets or sets series' points. This is a dependency property.
		/// </summary>
		[Description( "Gets or sets series points. This is a dependency property." )]
		public Arction.Wpf.Charting.PolarSeriesPoint[] Points
		{
			get
			{
				return (Arction.Wpf.Charting.PolarSeriesPoint[])GetValue( PointsProperty );
			}
			set
			{
				SetValue( PointsProperty, value );
			}
		}

		/// <summary>
		/// Gets number of points in series.
		/// </summary>
		[Description( "Gets point count stored in the Points array. This is a dependency property." )]
		public int PointCount
		{
			get
			{
				return (int)GetValue( PointCountProperty );
			}
		}

		/// <summary>
		/// Gets and sets index of polar axis assigned to this series.
		/// 
		/// Give -1 when you don't want to assign it yet to any axis.
		/// </summary>
		[Description( "Gets or sets index of polar axis assigned to this series. Give -1 when you don't want to assign it yet to any axis. This is a dependency property." )]
		[DefaultValue( 0 )]
		public int AssignPolarAxisIndex
		{
			get
			{
				return (int)GetValue( AssignPolarAxisIndexProperty );
			}
			set
			{
				SetValue( AssignPolarAxisIndexProperty, value );
			}
		}

		/// <summary>
		/// Gets or sets if enlists the series title text in Legend box of the chart. This is a dependency property.
		/// </summary>
		[DefaultValue( true )]
		[Description( "Gets or sets if enlists the series title text in Legend box of the chart. This is a dependency property." )]
		public bool ShowInLegendBox
		{
			get
			{
				return (bool)GetValue( ShowInLegendBoxProperty );
			}
			set
			{
				SetValue( ShowInLegendBoxProperty, value );
			}
		}

		/// <summary>
		/// Gets or sets series title. This is a dependency property.
		/// </summary>
		[Description( "Gets or sets series title. This is a dependency property." )]
		public Arction.Wpf.Charting.Titles.PolarSeriesTitle Title
		{
			get
			{
				return (Arction.Wpf.Charting.Titles.PolarSeriesTitle)GetValue( TitleProperty );
			}
			set
			{
				SetValue( TitleProperty, value );
			}
		}

		/// <summary>
		/// Gets owner view.
		/// </summary>
		[Browsable( false )]
		[Description( "Gets owner view." )]
		public Arction.Wpf.Charting.Views.ViewPolar.ViewPolar OwnerView
		{
			get
			{
				return A as ViewPolar;
			}
		}

		/// <summary>
		/// Gets or sets if the series is visible. This is a dependency property.
		/// </summary>
		[DefaultValue( true )]
		[Description( "Gets or sets if the series is visible. This is a dependency property." )]
		public bool Visible
		{
			get
			{
				return (bool)GetValue( VisibleProperty );
			}
			set
			{
				SetValue( VisibleProperty, value );
			}
		}

		#endregion High level properties

	}
}
