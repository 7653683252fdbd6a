/*
 * Implements a WPF chart series in which each point has an X value plus a high and a low Y value.
 * The high and low edges each have their own line and point styles, and the series also has a
 * reverse fill. Each style or visibility dependency property has a change callback that ignores a
 * value its backing field already holds, stores the new one (rebuilding a default style when given
 * null) and then calls FQB(32U). Point data lives in m_aPoints, filled up to XE by PFC under
 * m_lockDataPoints. AddValues appends to it, assigning Points replaces everything, and both write
 * the buffer and count back into the Points and PointCount properties.
 */
#undef TRACE

using Arction.RenderingDefinitions;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using A;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.TypeConverters;
using System.Windows.Controls;
using System.IO;


namespace Arction.Wpf.Charting.SeriesXY
{
	/// <summary>
	/// HighLowSeries.
	/// </summary>
	[Serializable()]
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[System.ComponentModel.Description("HighLow series.")]
	public class HighLowSeries : HighLowSeriesBase, ITrackable
	{
		// Written from the callers: set when points were added since the last frame (012's letter).
		internal bool YF;

		#region HighLowSeries(), HighLowSeries(Owner,IXAxis,IYAxis)

		/// <summary>
		/// HighLowSeries().
		/// </summary>
		public HighLowSeries()
		{
			// Construct runs after the base constructor in both constructors, so a bare series and
			// one given an owner and axes get the same default styles and title.
			Construct();
		}

		/// <summary>
		/// HighLowSeries(Owner,IXAxis,IYAxis).
		/// </summary>
		public HighLowSeries(Arction.Wpf.Charting.Views.ViewXY.ViewXY owner, AxisX axisX, AxisY axisY) :
			base(owner, axisX, axisY)
		{
			Construct();
		}

		#endregion

	

		#region DependencyProperty, PropertyChanged, Setter

		
		#region ReverseFill

		/// <summary>        
		/// Identifies the <see cref="HighLowSeries.ReverseFill"/> dependency property.        
		/// </summary>        
		/// <returns> 
		/// The identifier for the <see cref="HighLowSeries.ReverseFill"/> dependency property.        
		/// </returns>
		public static readonly DependencyProperty ReverseFillProperty = DependencyProperty.Register(A.DK.B(39459), typeof(Fill), typeof(HighLowSeries), new PropertyMetadata(null, new PropertyChangedCallback(HighLowSeries.ReverseFillChanged)));
        
		/// <summary>        
		/// Gets or sets reverse fill. This is a dependency property.        
		/// </summary>
		[System.ComponentModel.Description("Gets or sets reverse fill. This is a dependency property.")]
		public Fill ReverseFill
		{
			get
			{
                return (Fill)GetValue(ReverseFillProperty);
			}
            set
            {
                SetValue(ReverseFillProperty, value);
            }
        }
        
        /// <summary>
        /// A value identical to m_fillReverse returns early, which is what happens when the series
        /// mirrors its own field into the property. Any other value is stored through
        /// SetReverseFill, and then FQB(32U) is called.
        /// </summary>
        internal static void ReverseFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeries realObject = (HighLowSeries)d;
			Fill oNewValue = (Fill)e.NewValue;

            if (realObject.m_fillReverse == oNewValue)
                return;

            realObject.SetReverseFill(oNewValue);
            // Reached only for a value that differs from the stored fill; the same FQB(32U) call
            // closes every style and visibility callback in this class.
            realObject.FQB(32U);
        }
		
		#endregion
		
		#region LineStyleHigh

		/// <summary>        
		/// Identifies the <see cref="HighLowSeries.LineStyleHigh"/> dependency property.        
		/// </summary>        
		/// <returns> 
		/// The identifier for the <see cref="HighLowSeries.LineStyleHigh"/> dependency property.        
		/// </returns>
		public static readonly DependencyProperty LineStyleHighProperty = DependencyProperty.Register(A.DK.B(39482), typeof(LineStyle), typeof(HighLowSeries), new PropertyMetadata(null, new PropertyChangedCallback(HighLowSeries.LineStyleHighChanged)));
        
		/// <summary>        
		/// Gets or sets line style for high edge. This is a dependency property.        
		/// </summary>
		[System.ComponentModel.Description("Gets or sets line style for high edge. This is a dependency property.")]
		public LineStyle LineStyleHigh
		{
			get
			{
                return (LineStyle)GetValue(LineStyleHighProperty);
			}
            set
            {
                SetValue(LineStyleHighProperty, value);
            }
        }
        
        /// <summary>
        /// Same pattern as ReverseFillChanged: returns early when m_lineStyle already holds the
        /// value, otherwise stores it through SetLineStyleHigh and calls FQB(32U).
        /// </summary>
        internal static void LineStyleHighChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeries realObject = (HighLowSeries)d;
			LineStyle oNewValue = (LineStyle)e.NewValue;

            if (realObject.m_lineStyle == oNewValue)
                return;

            realObject.SetLineStyleHigh(oNewValue);
            realObject.FQB(32U);
        }
		
		#endregion
		
		#region LineStyleLow

		/// <summary>        
		/// Identifies the <see cref="HighLowSeries.LineStyleLow"/> dependency property.        
		/// </summary>        
		/// <returns> 
		/// The identifier for the <see cref="HighLowSeries.LineStyleLow"/> dependency property.        
		/// </returns>
		public static readonly DependencyProperty LineStyleLowProperty = DependencyProperty.Register(A.DK.B(39509), typeof(LineStyle), typeof(HighLowSeries), new PropertyMetadata(null, new PropertyChangedCallback(HighLowSeries.LineStyleLowChanged)));
        
		/// <summary>        
		/// Gets or sets line style for low edge. This is a dependency property.        
		/// </summary>
		[System.ComponentModel.Description("Gets or sets line style for low edge. This is a dependency property.")]
		public LineStyle LineStyleLow
		{
			get
			{
                return (LineStyle)GetValue(LineStyleLowProperty);
			}
            set
            {
                SetValue(LineStyleLowProperty, value);
            }
        }
        
        /// <summary>
        /// Returns early when m_lineStyleLow already holds the value, which is the case when
        /// CreateLineStyleLow writes its new style back into the property.
        /// </summary>
        internal static void LineStyleLowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeries realObject = (HighLowSeries)d;
			LineStyle oNewValue = (LineStyle)e.NewValue;

            if (realObject.m_lineStyleLow == oNewValue)
                return;

            // Passing null makes SetLineStyleLow build a new default low style, so a null
            // assignment ends with a fresh red style in the property.
            realObject.SetLineStyleLow(oNewValue);
            realObject.FQB(32U);
        }
		
		#endregion
		
		#region PointStyleLow

		/// <summary>        
		/// Identifies the <see cref="HighLowSeries.PointStyleLow"/> dependency property.        
		/// </summary>        
		/// <returns> 
		/// The identifier for the <see cref="HighLowSeries.PointStyleLow"/> dependency property.        
		/// </returns>
		public static readonly DependencyProperty PointStyleLowProperty = DependencyProperty.Register(A.DK.B(39534), typeof(PointShapeStyle), typeof(HighLowSeries), new PropertyMetadata(null, new PropertyChangedCallback(HighLowSeries.PointStyleLowChanged)));
        
		/// <summary>        
		/// Gets or sets point style low. This is a dependency property.        
		/// </summary>
		[System.ComponentModel.Description("Gets or sets point style low. This is a dependency property.")]
		public PointShapeStyle PointStyleLow
		{
			get
			{
                return (PointShapeStyle)GetValue(PointStyleLowProperty);
			}
            set
            {
                SetValue(PointStyleLowProperty, value);
            }
        }
        
        /// <summary>
        /// Null is handled like the line styles: SetPointStyleLow rebuilds the triangle default and
        /// writes it back into PointStyleLow.
        /// </summary>
        internal static void PointStyleLowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeries realObject = (HighLowSeries)d;
			PointShapeStyle oNewValue = (PointShapeStyle)e.NewValue;

            if (realObject.m_pointStyleLow == oNewValue)
                return;

            realObject.SetPointStyleLow(oNewValue);
            realObject.FQB(32U);
        }
		
		#endregion
		
		#region PointStyleHigh

		/// <summary>        
		/// Identifies the <see cref="HighLowSeries.PointStyleHigh"/> dependency property.        
		/// </summary>        
		/// <returns> 
		/// The identifier for the <see cref="HighLowSeries.PointStyleHigh"/> dependency property.        
		/// </returns>
		public static readonly DependencyProperty PointStyleHighProperty = DependencyProperty.Register(A.DK.B(39561), typeof(PointShapeStyle), typeof(HighLowSeries), new PropertyMetadata(null, new PropertyChangedCallback(HighLowSeries.PointStyleHighChanged)));
        
		/// <summary>        
		/// Gets or sets point style high. This is a dependency property.        
		/// </summary>
		[System.ComponentModel.Description("Gets or sets point style high. This is a dependency property.")]
		public PointShapeStyle PointStyleHigh
		{
			get
			{
                return (PointShapeStyle)GetValue(PointStyleHighProperty);
			}
            set
            {
                SetValue(PointStyleHighProperty, value);
            }
        }
        
        /// <summary>
        /// Null makes SetPointStyleHigh rebuild the rectangle default, which CreatePointStyleHigh
        /// also writes back into PointStyleHigh.
        /// </summary>
        internal static void PointStyleHighChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeries realObject = (HighLowSeries)d;
			PointShapeStyle oNewValue = (PointShapeStyle)e.NewValue;

            if (realObject.m_pointStyleHigh == oNewValue)
                return;

            realObject.SetPointStyleHigh(oNewValue);
            realObject.FQB(32U);
        }
		
		#endregion
		
		#region LineVisibleHigh

		/// <summary>        
		/// Identifies the <see cref="HighLowSeries.LineVisibleHigh"/> dependency property.        
		/// </summary>        
		/// <returns> 
		/// The identifier for the <see cref="HighLowSeries.LineVisibleHigh"/> dependency property.        
		/// </returns>
		public static readonly DependencyProperty LineVisibleHighProperty = DependencyProperty.Register(A.DK.B(39590), typeof(bool), typeof(HighLowSeries), new PropertyMetadata(true, new PropertyChangedCallback(HighLowSeries.LineVisibleHighChanged)));
        
		/// <summary>        
		/// Gets or sets high line visibility. This is a dependency property.        
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("Gets or sets high line visibility. This is a dependency property.")]
		public bool LineVisibleHigh
		{
			get
			{
                return (bool)GetValue(LineVisibleHighProperty);
			}
            set
            {
                SetValue(LineVisibleHighProperty, value);
            }
        }
        
        /// <summary>
        /// Visibility flags have no setter method, so the callback writes m_bLineVisible directly.
        /// The same field backs the read-only LineVisible override further down.
        /// </summary>
        internal static void LineVisibleHighChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeries realObject = (HighLowSeries)d;
			bool oNewValue = (bool)e.NewValue;

            if (realObject.m_bLineVisible == oNewValue)
                return;

            realObject.m_bLineVisible = oNewValue;
            realObject.FQB(32U);
        }
		
		#endregion
		
		#region LineVisibleLow

		/// <summary>        
		/// Identifies the <see cref="HighLowSeries.LineVisibleLow"/> dependency property.        
		/// </summary>        
		/// <returns> 
		/// The identifier for the <see cref="HighLowSeries.LineVisibleLow"/> dependency property.        
		/// </returns>
		public static readonly DependencyProperty LineVisibleLowProperty = DependencyProperty.Register(A.DK.B(39621), typeof(bool), typeof(HighLowSeries), new PropertyMetadata(true, new PropertyChangedCallback(HighLowSeries.LineVisibleLowChanged)));
        
		/// <summary>        
		/// Gets or sets low line visibility. This is a dependency property.        
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("Gets or sets low line visibility. This is a dependency property.")]
		public bool LineVisibleLow
		{
			get
			{
                return (bool)GetValue(LineVisibleLowProperty);
			}
            set
            {
                SetValue(LineVisibleLowProperty, value);
            }
        }
        
        /// <summary>
        /// Low line visibility has its own field, m_bLineVisibleLow, and defaults to true like the
        /// high line.
        /// </summary>
        internal static void LineVisibleLowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeries realObject = (HighLowSeries)d;
			bool oNewValue = (bool)e.NewValue;

            if (realObject.m_bLineVisibleLow == oNewValue)
                return;

            realObject.m_bLineVisibleLow = oNewValue;
            realObject.FQB(32U);
        }
		
		#endregion
		
		#region PointsVisibleLow

		/// <summary>        
		/// Identifies the <see cref="HighLowSeries.PointsVisibleLow"/> dependency property.        
		/// </summary>        
		/// <returns> 
		/// The identifier for the <see cref="HighLowSeries.PointsVisibleLow"/> dependency property.        
		/// </returns>
		public static readonly DependencyProperty PointsVisibleLowProperty = DependencyProperty.Register(A.DK.B(39650), typeof(bool), typeof(HighLowSeries), new PropertyMetadata(false, new PropertyChangedCallback(HighLowSeries.PointsVisibleLowChanged)));
        
		/// <summary>        
		/// Gets or sets low points visibility. This is a dependency property.        
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("Gets or sets low points visibility. This is a dependency property.")]
		public bool PointsVisibleLow
		{
			get
			{
                return (bool)GetValue(PointsVisibleLowProperty);
			}
            set
            {
                SetValue(PointsVisibleLowProperty, value);
            }
        }
        
        /// <summary>
        /// Point markers for both edges default to hidden (false), unlike the lines.
        /// </summary>
        internal static void PointsVisibleLowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeries realObject = (HighLowSeries)d;
			bool oNewValue = (bool)e.NewValue;

            if (realObject.m_bPointsVisibleLow == oNewValue)
                return;

            realObject.m_bPointsVisibleLow = oNewValue;
            realObject.FQB(32U);
        }
		
		#endregion
		
		#region PointsVisibleHigh

		/// <summary>        
		/// Identifies the <see cref="HighLowSeries.PointsVisibleHigh"/> dependency property.        
		/// </summary>        
		/// <returns> 
		/// The identifier for the <see cref="HighLowSeries.PointsVisibleHigh"/> dependency property.        
		/// </returns>
		public static readonly DependencyProperty PointsVisibleHighProperty = DependencyProperty.Register(A.DK.B(39683), typeof(bool), typeof(HighLowSeries), new PropertyMetadata(false, new PropertyChangedCallback(HighLowSeries.PointsVisibleHighChanged)));
        
		/// <summary>        
		/// Gets or sets high points visibility. This is a dependency property.        
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("Gets or sets high points visibility. This is a dependency property.")]
		public bool PointsVisibleHigh
		{
			get
			{
                return (bool)GetValue(PointsVisibleHighProperty);
			}
            set
            {
                SetValue(PointsVisibleHighProperty, value);
            }
        }
        
        internal static void PointsVisibleHighChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeries realObject = (HighLowSeries)d;
			bool oNewValue = (bool)e.NewValue;

            if (realObject.m_bPointsVisibleHigh == oNewValue)
                return;

            realObject.m_bPointsVisibleHigh = oNewValue;
            realObject.FQB(32U);
        }
		
		#endregion
		
		#region Points

		/// <summary>        
		/// Identifies the <see cref="HighLowSeries.Points"/> dependency property.        
		/// </summary>        
		/// <returns> 
		/// The identifier for the <see cref="HighLowSeries.Points"/> dependency property.        
		/// </returns>
		public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(A.DK.B(16360), typeof(HighLowSeriesPoint[]), typeof(HighLowSeries), new PropertyMetadata(null, new PropertyChangedCallback(HighLowSeries.PointsChanged)));
        
		/// <summary>        
		/// Gets or sets points array. This is a dependency property.        
		/// </summary>
		[System.ComponentModel.Description("Gets or sets points array. This is a dependency property.")]
		public HighLowSeriesPoint[] Points
		{
			get
			{
                return (HighLowSeriesPoint[])GetValue(PointsProperty);
			}
            set
            {
                SetValue(PointsProperty, value);
            }
        }
        
        /// <summary>
        /// Replaces all points. A new array of the incoming length (or of length 0 for null) is
        /// allocated and XE is reset to 0. PFC then copies the values in without the append growth,
        /// and PointCount is set to the resulting XE. Example: assigning a 4-point array gives
        /// m_aPoints of length 4 and PointCount 4; assigning null gives length 0 and PointCount 0.
        /// </summary>
        internal static void PointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighLowSeries realObject = (HighLowSeries)d;
			HighLowSeriesPoint[] oNewValue = (HighLowSeriesPoint[])e.NewValue;

            // m_lockPointsChanged serializes whole replacements, and m_lockDataPoints is taken
            // inside it. Within this file the two locks are only taken in that order.
            lock (realObject.m_lockPointsChanged)
            {
                // When the series writes its own buffer back into Points (AddValues, Clear, ZOB),
                // the reference matches m_aPoints. The method then returns here, skipping the copy
                // and the FQB(32U) call at the end.
                if (realObject.m_aPoints == oNewValue)
                    return;

                lock (realObject.m_lockDataPoints)
                {
                    if (oNewValue != null)
                        realObject.m_aPoints = new HighLowSeriesPoint[oNewValue.Length];
                    else
                        realObject.m_aPoints = new HighLowSeriesPoint[0];

                    realObject.XE = 0;
                }
                // With addValues false, PFC skips growth and copies into the array just sized to
                // fit, starting at index 0.
                realObject.PFC(oNewValue ?? new HighLowSeriesPoint[0], false);
                realObject.SetCurrentValue(PointCountProperty, realObject.XE);
            }

            realObject.FQB(32U);
        }
		
		#endregion

        /// <summary>
        /// Pushes the current buffer and count into Points and PointCount. Because the buffer is
        /// m_aPoints itself, PointsChanged stops at its reference check instead of copying.
        /// </summary>
        internal override void ZOB()
        {
            this.SetCurrentValue(PointsProperty, m_aPoints);
            this.SetCurrentValue(PointCountProperty, XE);
        }
		
		#endregion  // DependencyProperty, PropertyChanged, Setter



        #region	CreateInstanceCore

		/// <summary>        
		/// Implements System.Windows.Freezable.CreateInstanceCore.        
		/// </summary>        
		/// <returns> 
		/// The new Freezable.        
		/// </returns>        
		protected override Freezable CreateInstanceCore()
		{
			// Freezable cloning creates the copy through the parameterless constructor, so the new
			// instance starts with the defaults from Construct.
			return new HighLowSeries();
		}
        
		#endregion
		
		#region Construct, CreateTitle, CreatePointStyleHigh, CreatePointStyleLow, CreateLineStyleLow, CreateLineStyleHigh
		/// <summary>
		/// The low line style is built before the high one and the title last; each Create method
		/// sets its field and mirrors it into the matching property. The final line copies whatever
		/// m_fillReverse holds after the base construction into ReverseFill.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			CreateLineStyleLow();
			CreateLineStyleHigh();
			CreatePointStyleHigh();
			CreatePointStyleLow();
			CreateTitle();

			this.SetCurrentValue(HighLowSeries.ReverseFillProperty, m_fillReverse);
		}

		protected override void CreateTitle()
		{
			base.CreateTitle();

            // The title is set up through its fields first. Each value is then mirrored into the
            // title's dependency properties so their getters report the same defaults.
            m_title.m_shadow.m_style = TextShadowStyle.Off;

			m_title.m_strTitleText = A.DK.B(35247);
			m_title.m_enumHorizAlign = AlignmentHorizontal.Right;
			m_title.m_enumVertAlign = AlignmentVertical.Top;
			m_title.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 10.0f, System.Drawing.FontStyle.Regular);
			m_title.m_color = System.Drawing.Color.Black;
            // The font is created new here, so its owner is set to the title before the font is
            // placed in the Font property.
            m_title.m_font.SetSubNodeOwners(m_title);

			m_title.SetCurrentValue(TitleBase.TextProperty, m_title.m_strTitleText);
			m_title.SetCurrentValue(SeriesTitle.HorizontalAlignProperty, m_title.m_enumHorizAlign);
			m_title.SetCurrentValue(SeriesTitle.VerticalAlignProperty, m_title.m_enumVertAlign);
			m_title.SetCurrentValue(TitleBase.FontProperty, m_title.m_font);
            m_title.SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.A(m_title.m_color));

			this.SetCurrentValue(HighLowSeries.TitleProperty, m_title);
		}

		protected virtual void CreatePointStyleHigh()
		{
			m_pointStyleHigh = new PointShapeStyle(this);
			// High points default to rectangles and low points to triangles, so the two edges can
			// be told apart when both point sets are shown.
			m_pointStyleHigh.Shape = Arction.RenderingDefinitions.Shape.Rectangle;
			this.SetCurrentValue(HighLowSeries.PointStyleHighProperty, m_pointStyleHigh);
		}

		protected virtual void CreatePointStyleLow()
		{
			m_pointStyleLow = new PointShapeStyle(this);
			m_pointStyleLow.Shape = Shape.Triangle;
			this.SetCurrentValue(HighLowSeries.PointStyleLowProperty, m_pointStyleLow);
		}

		protected virtual void CreateLineStyleLow()
		{
			m_lineStyleLow = new LineStyle(this);
            // Low edge defaults: width 2.0, normal antialiasing and red. The high edge takes its
            // defaults from the base CreateLineStyle instead.
            m_lineStyleLow.m_fWidth = 2.0f;
            m_lineStyleLow.m_enumAntiAliasing = Arction.RenderingDefinitions.LineAntialias.Normal;
            m_lineStyleLow.m_color = System.Drawing.Color.Red;

			this.SetCurrentValue(HighLowSeries.LineStyleLowProperty, m_lineStyleLow);
		}

		private void CreateLineStyleHigh()
		{
			// The high edge reuses the base line style creation, so LineStyleHigh and the
			// inherited LineStyle share m_lineStyle.
			base.CreateLineStyle();
			this.SetCurrentValue(HighLowSeries.LineStyleHighProperty, m_lineStyle);
		}
		#endregion

		#region	Destructor, Dispose
		~HighLowSeries()
		{
            // The finalizer calls the public Dispose, which here only forwards to the base
            // implementation.
            Dispose();
		}

		public override void Dispose()
		{
		    base.Dispose();
		}		
		#endregion

		
        #region Properties
        /// <summary>
        /// Line style. Not supported by this object.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override LineStyle LineStyle
        {
            // Read-only and hidden from the property browser. It returns the same m_lineStyle
            // object that LineStyleHigh sets, so it reflects the high edge.
            get
            {
                return m_lineStyle;
            }
        }

        /// <summary>
        /// Points style. Not supported by this object.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override PointShapeStyle PointStyle
        {
            get
            {
                return m_pointStyle;
            }
        }
        
        /// <summary>
        /// PointsVisible and LineVisible return the inherited fields. LineVisible shares
        /// m_bLineVisible with LineVisibleHigh, while the high and low point flags use separate
        /// fields.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override bool PointsVisible
        {
            get
            {
                return m_bPointsVisible;
            }
        }
        
        [System.ComponentModel.Browsable(false)]
        public override bool LineVisible
        {
            get
            {
                return m_bLineVisible;
            }
        }

        #endregion

        
        #region private setters

        /// <summary>
        /// A non-null fill is adopted and given this series as owner; null is replaced by calling
        /// CreateReversedFill.
        /// </summary>
        private void SetReverseFill(Fill _value)
        {
            m_fillReverse = _value;

            if (m_fillReverse != null)
                m_fillReverse.SetSubNodeOwners(this);
            else
                CreateReversedFill();
        }

        /// <summary>
        /// A null high style is rebuilt through CreateLineStyleHigh, which depends on the base
        /// CreateLineStyle and then mirrors m_lineStyle into LineStyleHigh.
        /// </summary>
        private void SetLineStyleHigh(LineStyle _value)
        {
            m_lineStyle = _value;

            if (m_lineStyle != null)
                m_lineStyle.SetSubNodeOwners(this);
            else
                CreateLineStyleHigh();
        }

        /// <summary>
        /// A null style is replaced by CreateLineStyleLow, which assigns the field and writes the
        /// new object into LineStyleLow. The callback for that write returns early because the
        /// field already holds it.
        /// </summary>
        private void SetLineStyleLow(LineStyle _value)
        {
            m_lineStyleLow = _value;

            if (m_lineStyleLow != null)
                m_lineStyleLow.SetSubNodeOwners(this);
            else
                CreateLineStyleLow();
        }

        /// <summary>
        /// Same pattern as the low line: a null point style becomes a new triangle style owned by
        /// this series.
        /// </summary>
        private void SetPointStyleLow(PointShapeStyle _value)
        {
            m_pointStyleLow = _value;

            if (m_pointStyleLow != null)
                m_pointStyleLow.SetSubNodeOwners(this);
            else
                CreatePointStyleLow();
        }

        /// <summary>
        /// A null high point style becomes a new rectangle style through CreatePointStyleHigh.
        /// </summary>
        private void SetPointStyleHigh(PointShapeStyle _value)
        {
            m_pointStyleHigh = _value;

            if (m_pointStyleHigh != null)
                m_pointStyleHigh.SetSubNodeOwners(this);
            else
                CreatePointStyleHigh();
        }

        #endregion


        #region Clear, GetPoint, AddValues, PFC, LoadFromCSV, SaveToCSV

        /// <summary>
		/// Clears all points.
		/// </summary>
		public override void Clear()
		{
            // After the base clear, the current m_aPoints is written into Points so the property
            // refers to the buffer the base clear left. If that reference is unchanged, no change
            // callback runs.
            base.Clear();
            this.SetCurrentValue(PointsProperty, m_aPoints);
		}

		/// <summary>
		/// Gets point at specified index.
		/// </summary>
		public bool GetPoint(int index, out HighLowSeriesPoint point)
		{
			// Valid indices are 0 to XE - 1. After growth the buffer can be longer, and slots past
			// XE are not returned. On a false result, point holds a new default
			// HighLowSeriesPoint.
			point = new HighLowSeriesPoint();

			if (index >= 0 && index < XE)
			{
				point.X = m_aPoints[index].X;
				point.YHigh = m_aPoints[index].YHigh;
				point.YLow = m_aPoints[index].YLow;

				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Returns XE after the append. Null or empty input returns the current XE without touching
		/// the buffer or raising any notification.
		/// </summary>
		public int AddValues(HighLowSeriesPoint[] values)
		{
			if (values == null || values.Length == 0)
				return XE;

            PFC(values, true);
            // Writing m_aPoints back triggers PointsChanged only when the buffer was reallocated,
            // and then its reference check returns early. After growth Points exposes the whole
            // buffer, which can be longer than PointCount.
            this.SetCurrentValue(PointsProperty, m_aPoints);
            this.SetCurrentValue(PointCountProperty, XE);

			return XE;
		}
        
        /// <summary>
        /// Copies points into m_aPoints starting at XE under m_lockDataPoints, growing the buffer
        /// on append, then updates the statistics and redraw flags. It raises ChildPropertyChanged
        /// outside the lock. With addValues false, the caller must already have sized m_aPoints to
        /// hold points.Length entries from XE.
        /// </summary>
        internal void PFC(HighLowSeriesPoint[] points, bool addValues)
		{
			// Null input, or empty input to add, leaves the array, XE and the statistics unchanged,
			// and no change notification is raised.
			if (points == null || (points.Length == 0 && addValues))
				return;

			lock (m_lockDataPoints)
			{
				// Resize array.
				if (addValues && XE + points.Length > m_aPoints.Length)
				{					
					// Grows to one and a half times the required count, rounded down by integer
					// division. Example: with XE 10 and 5 new points, (15 * 6) / 4 = 22 slots,
					// which leaves room for 7 more points before the next reallocation.
					int iNewSize = ((XE + points.Length) * 6 / 4);

					HighLowSeriesPoint[] aNew = null;

					try
					{
						aNew = new HighLowSeriesPoint[iNewSize];
					}
					catch (System.OutOfMemoryException)
					{
						// On a first allocation failure, a full garbage collection is forced and
						// the allocation is retried once. A second failure is passed to B.ZYC with
						// ErrorType.MemoryAllocationError and the exception's stack trace.
						System.GC.Collect();

						try
						{
							aNew = new HighLowSeriesPoint[iNewSize];
						}
						catch (System.OutOfMemoryException exc)
						{
                            B.ZYC(ErrorType.MemoryAllocationError, this, A.DK.B(12343), exc.StackTrace, false);
						}
					}

					
					// Only the XE filled entries are carried over; the rest of the new buffer
					// starts as default values.
					System.Array.Copy(m_aPoints, aNew, XE);
					m_aPoints = aNew;
				}

				// Add values.
				System.Array.Copy(points, 0, m_aPoints, XE, points.Length);
				// XE now counts the filled entries, for example 10 plus 5 gives 15, and PointCount
				// in the statistics follows it.
				XE += points.Length;

				// Statistics.
				m_stat.PointCount = XE;
				// XMin and XMax are taken from the first and last stored points, so they give the
				// X range only when points are kept in ascending X order. With no points, they
				// keep their previous values.
				if (XE > 0)
				{
					m_stat.XMin = m_aPoints[0].X;
					m_stat.XMax = m_aPoints[XE-1].X;
				}

                // Handle sweeping.
                bool bSweepingAndOutside = false;
                // Both B and IB are checked for null before IB's scroll state is read.
                if (B != null)
                {
                    if (IB != null)
                        bSweepingAndOutside = IB.m_enumScrollMode == XAxisScrollMode.Sweeping && IB.m_dScrollPos > IB.m_dMaximum;
                }

                // The first flag is cleared only when IB is in Sweeping mode with m_dScrollPos
                // beyond m_dMaximum; the second flag is set on every call that gets this far.
                m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !bSweepingAndOutside;
                m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

                YF = true;
            }

			// Raised after the lock is released. It also fires for a replacement with an empty
			// array, since only null input or an empty append returns early.
			ChildPropertyChanged(this, this, 0, "");
		}

        /// <summary>
        /// Load points from a CSV file.
        /// </summary>
        /// <returns>Succeeded.</returns>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            // A missing file returns false before any parsing. Existing points are replaced only
            // when every line parses, so a failure leaves the series unchanged.
            if (!File.Exists(fileName))
                return false;

            bool bSucceeded = true;

            List<HighLowSeriesPoint> points = new List<HighLowSeriesPoint>();

            try
            {
                char cSep;
                char cDec;

                ChartTools.M(separator, out cSep, out cDec);

                using (StreamReader reader = new StreamReader(fileName))
                {
                    // Header.
                    string strLine = reader.ReadLine();

                    // Values.
                    strLine = reader.ReadLine();
                    // The first line is discarded as a header. Each following line must split on
                    // cSep into exactly three fields, in the order X, YHigh, YLow. A line with two
                    // fields, for example, ends reading and the load returns false.
                    while (strLine != null)
                    {
                        string[] aValues = strLine.Split(cSep);
                        if (aValues.Length != 3)
                        {
                            bSucceeded = false;
                            break;
                        }

                        HighLowSeriesPoint point = new HighLowSeriesPoint();
                        point.X = TVB(aValues[0]);
                        point.YHigh = TVB(aValues[1]);
                        point.YLow = TVB(aValues[2]);

                        points.Add(point);

                        strLine = reader.ReadLine();
                    }
                }
            }
            catch
            {
                // Any exception while reading or converting values becomes a false result instead
                // of propagating.
                bSucceeded = false;
            }

            // Assigning Points goes through PointsChanged, which replaces all data. A file with
            // only a header yields an empty array and clears the series.
            if (bSucceeded)
                Points = points.ToArray();
            return bSucceeded;
        }

        /// <summary>
        /// Save points to a CSV file.
        /// </summary>
        /// <returns>Succeeded.</returns>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            // An existing file is deleted and a new one created. Exceptions from file access are
            // not caught here and reach the caller.
            if (File.Exists(fileName))
                File.Delete(fileName);

            bool bSucceeded = false;

            using (StreamWriter writer = File.CreateText(fileName))
            {
                // With m_aPoints null the file is left empty, yet the method still returns true.
                if (m_aPoints != null)
                {
                    {
                        char cSep;
                        char cDec;

                        ChartTools.M(separator, out cSep, out cDec);

                        // A single header line joins three column names with the separator
                        // character.
                        writer.WriteLine(A.DK.B(1376) + cSep + A.DK.B(39439) + cSep + A.DK.B(39450));


                        // Only the first XE entries are written, so unused slots left by growth
                        // never reach the file. Each value goes through ChartTools.O together with
                        // cDec.
                        for (int i = 0; i < XE; i++)
						{
							HighLowSeriesPoint pt = m_aPoints[i];
							string str = string.Format(A.DK.B(5620) + cSep + A.DK.B(5627) + cSep + A.DK.B(5634), ChartTools.O(pt.X, cDec), ChartTools.O(pt.YHigh, cDec), ChartTools.O(pt.YLow, cDec));
							writer.WriteLine(str);
						}
                    }
                }

                // Set once the writer block finishes without an exception, which is the only path
                // to a return.
                bSucceeded = true;
            }

            return bSucceeded;
        }

        #endregion


	}
}
