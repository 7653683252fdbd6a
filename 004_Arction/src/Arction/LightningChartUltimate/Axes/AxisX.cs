/*
 * Holds the X axis state: render objects and label caches that are not serialized, the title,
 * units and triggering sub-objects, and the settings for scrolling, stepping, sweeping and
 * triggered real-time display. Construction switches the value type to time, sets default styles
 * and creates the three sub-objects. The sub-object setters replace null with a fresh default, or
 * point the given object's owners at this axis. Setting ScrollPosition is the main real-time entry
 * point: depending on ScrollMode it moves the minimum and maximum, often calls
 * ReCalcSeriesAndRanges to drop old data, recalculates ticks and reports through
 * ChildPropertyChanged.
 */
namespace Arction.WinForms.Charting.Axes
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Threading;
    using Arction.WinForms.Charting.SeriesXY;
    using Arction.WinForms.Charting.Titles;
    using Arction.RenderingDefinitions;

    /// <summary>
    /// X axis class.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("X axis class.")]
    public partial class AxisX : AxisXYBase
    {

        #region variables

        /// <summary>
        /// The four top and bottom render objects are set to null by DisconnectFromRelated and are
        /// not serialized, so they are null again after deserialization.
        /// </summary>
        [NonSerialized()]
        internal RenderObject m_vTop = null;

        [NonSerialized()]
        internal RenderObject m_vBottom = null;

        [NonSerialized()]
        internal RenderObject m_vTopOffset = null;

        [NonSerialized()]
        internal RenderObject m_vBottomOffset = null;

        /// <summary>
        /// Bar layout on the lower side of the bar locations.
        /// </summary>
        internal A.OD m_barsLayoutLow { get { return KYB; } }

        /// <summary>
        /// Bar layout on the higher side of the bar locations.
        /// </summary>
        internal A.OD m_barsLayoutHigh { get { return LYB; } }

        /// <summary>
        /// Set true by ScrollPosition in Scrolling mode when the window moved, and false when the
        /// position stayed inside both gaps.
        /// </summary>
        [NonSerialized()]
        internal bool m_bReduceScrollRange = false;

        /// <summary>
        /// Triggering options.
        /// </summary>
        internal Triggering m_triggering = null;

        /// <summary>
        /// Current real-time scrolling position, in X axis values.
        /// </summary>
        internal double m_dScrollPos = 0;
        /// <summary>
        /// Scrolling gap, percents of graph width.
        /// </summary>
        internal double m_dScrollingGapPercents = 0;

        /// <summary>
        /// Axis title.
        /// </summary>
        internal AxisXTitle m_title = null;

        /// <summary>
        /// Axis units.
        /// </summary>
        internal AxisXTitle m_units = null;

        /// <summary>
        /// Display width of axis title.
        /// </summary>
        [NonSerialized()]
        internal float m_fTitleWidth = 0;

        /// <summary>
        /// Display width of axis units.
        /// </summary>
        [NonSerialized()]
        internal float m_fUnitsWidth = 0;

        [NonSerialized()]
        internal float m_fLabelsHeight = 0;

        /// <summary>
        /// Set in AdjustZoomingBeforeMouseUp. When true, AdjustZoomingAfterMouseUp anchors the new
        /// range on yMaxP.X with m_zoomingStartMax; otherwise it anchors on mpPos.X with
        /// m_zoomingStartMin.
        /// </summary>
        [NonSerialized()]
        private bool m_zoomingUpperBoundUpperSide;

        /// <summary>
        /// Axis values at the press and current mouse positions, converted without range validation
        /// in AdjustZoomingBeforeMouseUp.
        /// </summary>
        [NonSerialized()]
        private double m_zoomingStartMin;

        [NonSerialized()]
        private double m_zoomingStartMax;

        /// <summary>
        /// List of labels.
        /// </summary>
        [NonSerialized()]
        internal List<RenderObject> m_listLabels = new List<RenderObject>();

        /// <summary>
        /// List of labels in third dimension.
        /// </summary>
        [NonSerialized()]
        internal List<RenderObject> m_listLabels3rdDim = new List<RenderObject>();

        /// <summary>
        /// The third-dimension grid render lists are cleared in DisconnectFromRelated and recreated
        /// in OnDeserialized when null.
        /// </summary>
        [NonSerialized()]
        internal List<RenderObject> m_listMajorGrid3rdDim = new List<RenderObject>();

        [NonSerialized()]
        internal List<RenderObject> m_listMinorGrid3rdDim = new List<RenderObject>();

        /// <summary>
        /// Read-only. GetScrollRegionIndex and CoordToValue test coordinates against this rectangle
        /// before the scroll region.
        /// </summary>
        internal Rectangle m_rectMainInclScrollRegion { get { return MYB; } }

        /// <summary>
        /// An empty rectangle means there is no scroll region, and CoordToValue then never maps
        /// into the shifted range.
        /// </summary>
        internal Rectangle m_rectScrollRegion { get { return NYB; } }

        /// <summary>
        /// Decides how ScrollPosition moves the range and how DataProcessThreadProc decides to drop
        /// old data. Logarithmic axes only allow None.
        /// </summary>
        internal XAxisScrollMode m_enumScrollMode = XAxisScrollMode.Scrolling;

        /// <summary>
        /// In Stepping mode the range advances by this amount when ScrollPosition passes the
        /// maximum by no more than it.
        /// </summary>
        internal double m_dSteppingInterval = 1;

        /// <summary>
        /// Kept between 0 and 50 by the SweepingGap setter.
        /// </summary>
        internal double m_dSweepingGapPercents = 5;

        /// <summary>
        /// Placement in percent of the graph height, 100 by default; the Position setter stores any
        /// value unchanged.
        /// </summary>
        internal double m_dPositionInPercents = 100;

        internal AlignmentVertical m_enumAlignment = AlignmentVertical.Bottom;

        internal Alignment m_enumLabelsPos = Alignment.Far;

        /// <summary>
        /// Label lengths remembered when measuring axis labels.
        /// </summary>
        [NonSerialized()]
        internal List<float> m_listLabelLengths = new List<float>();

        #endregion //variables

        #region constructors

        /// <summary>
        /// AxisX constructor.
        /// </summary>
        /// <param name="owner">View where this axis belongs.</param>
        public AxisX(Arction.WinForms.Charting.Views.ViewXY.ViewXY owner) : base(owner)
        {
            // Both constructors end with Construct, which applies the X axis defaults and creates
            // title, units and triggering.
            Construct();
        }

        /// <summary>
        /// AxisX constructor.
        /// </summary>
        public AxisX() : base()
        {
            Construct();
        }

        #endregion //constructors


        #region IDisposable Members

        /// <summary>
        /// Release the resources consumed by this object.
        /// </summary>
        public override void Dispose()
        {
            
            // base.Dispose runs before DisconnectFromRelated, which then clears the label and grid
            // lists and sets the top and bottom render objects to null.
            base.Dispose();

            // Disconnect.
            DisconnectFromRelated();
        }

        #endregion

        #region methods

        /// <summary>
        /// Initializes the axis defaults.
        /// </summary>
        protected override void Construct()
        {
            // base.Construct runs first, so the X axis defaults below override the base values.
            base.Construct();
            m_axisColor = DefaultColors.XAxis;
            // X axes default to time values, so labels are formatted as times unless the value
            // type is changed.
            m_valueType = AxisValueType.Time;
            m_cursorNibScaleDrag = MouseCursors.SizeWE;
            m_bKeepDivCount = false;
            if (m_enumScrollMode == XAxisScrollMode.Sweeping)
            {
                m_bAllowMouseScaling = false;
            }
            // Triggering is created before title and units. SetSubNodeOwners later relies on
            // m_triggering being present.
            CreateTriggering();
            CreateTitle();
            CreateUnits();
        }

        /// <summary>
        /// Create title.
        /// </summary>
        protected virtual void CreateTitle()
        {
            // Default title: "Axis X" in 12 point sans serif, visible, aligned bottom and center,
            // 25 pixels from the axis, with a one-pixel drop shadow.
            m_title = new Arction.WinForms.Charting.Titles.AxisXTitle(this);			
            m_title.m_strTitleText = "Axis X";
            m_title.m_dAngle = 0;
            m_title.m_font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 12f, System.Drawing.FontStyle.Regular);
            
            m_title.m_color = DefaultColors.AxisTitle;
            // The shadow color is derived from the title color with ChartTools.CalcGradient toward
            // a semi-transparent black.
            m_title.m_shadow.m_color = ChartTools.CalcGradient(m_title.m_color, Color.FromArgb(200, 0, 0, 0), 90);
            
            m_title.m_shadow.m_style = TextShadowStyle.DropShadow;
            m_title.m_shadow.m_offset.m_iX = 1;
            m_title.m_shadow.m_offset.m_iY = 1;
            m_title.m_bVisible = true;
            m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
            m_title.m_enumHorizAlign = XAxisTitleAlignmentHorizontal.Center;
            m_title.m_iDistanceFromAxis = 25;
        }

        /// <summary>
        /// Create units.
        /// </summary>
        protected virtual void CreateUnits()
        {
            // Default units: "Second" in 10 point sans serif, hidden, aligned bottom and right,
            // without a shadow.
            m_units = new Arction.WinForms.Charting.Titles.AxisXTitle(this);			
            m_units.m_strTitleText = "Second";
            m_units.m_dAngle = 0;
            m_units.m_bVisible = false;
            m_units.m_font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10f, System.Drawing.FontStyle.Regular);
            
            m_units.m_color = DefaultColors.AxisUnits;
            
            m_units.m_shadow.m_style = TextShadowStyle.Off;                        
            m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
            m_units.m_enumHorizAlign = XAxisTitleAlignmentHorizontal.Right;
            m_units.m_iDistanceFromAxis = 25;
        }

        /// <summary>
        /// Create scale nib.
        /// </summary>
        protected override void CreateScaleNib()
        {
            base.CreateScaleNib();
            // The X axis nib is 8 wide and 3 high; GetLabelsHeight uses the height as a lower
            // bound on axis thickness.
            m_scaleNib.m_size.m_fHeight = 3;
            m_scaleNib.m_size.m_fWidth = 8;
        }//end CreateScaleNib() method

        
        private void CreateTriggering()
        {
            m_triggering = new Triggering(this);
        }



        #region CreateGridStyles
        protected override void CreateMajorGridStyle()
        {
                base.CreateMajorGridStyle();
                // Major ticks of the X axis are aligned Far; the minor tick override below does
                // the same.
                m_majorTickStyle.m_enumAlignment = Alignment.Far;
        }

        protected override void CreateMinorTickStyle()
        {
                base.CreateMinorTickStyle();
                m_minorTickStyle.m_enumAlignment = Alignment.Far;
        }
        #endregion //CreateGridStyles
        
        /// <summary>
        /// OnDeserialized.
        /// </summary>
        /// <param name="context">context.</param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Fields marked NonSerialized come back null after deserialization because field
            // initializers do not run then, so each list is recreated when missing.
            if (m_listLabels == null)
            {
                m_listLabels = new List<RenderObject>();
            }
            if (m_listLabels3rdDim == null)
            {
                m_listLabels3rdDim = new List<RenderObject>();
            }
            if(m_listMajorGrid3rdDim == null)
            {
                m_listMajorGrid3rdDim = new List<RenderObject>();
            }
            if(m_listMinorGrid3rdDim == null)
            {
                m_listMinorGrid3rdDim = new List<RenderObject>();
            }
            // The label length cache is always replaced, which makes GetLabelsHeight measure the
            // labels again.
            m_listLabelLengths = new List<float>();
            
            // base.OnDeserialized runs only after these lists exist.
            base.OnDeserialized(context);
        }

        /// <summary>
        /// A null value is replaced by a new default triggering object; otherwise the given
        /// object's sub-node owners are set to this axis. SetTitle and SetUnits follow the same
        /// rule.
        /// </summary>
        private void SetTriggering(Triggering triggering)
        {
            m_triggering = triggering;
            if (m_triggering != null)
            {
                m_triggering.SetSubNodeOwners(this);
                return;
            }
            CreateTriggering();
        }

        private void SetTitle(AxisXTitle title)
        {
            m_title = title;
            if (m_title != null)
            {
                m_title.SetSubNodeOwners(this);
                return;
            }
            CreateTitle();
        }

        private void SetUnits(AxisXTitle units)
        {
            m_units = units;
            if (m_units != null)
            {
                m_units.SetSubNodeOwners(this);
                return;
            }
            CreateUnits();
        }

        /// <summary>
        /// Releases the rendering objects of the axis.
        /// </summary>
        internal override void DisconnectFromRelated()
        {
            // The base releases its own objects first, then the X axis lists are cleared and its
            // render objects are set to null.
            base.DisconnectFromRelated();
            if (m_listLabels3rdDim != null)
            {
                m_listLabels3rdDim.Clear();
            }
            if (m_listMinorGrid3rdDim != null)
            {
                m_listMinorGrid3rdDim.Clear();
            }
            m_vBottom = null;
            m_vBottomOffset = null;
            if (m_listLabels != null)
            {
                m_listLabels.Clear();
            }
            if (m_listMajorGrid3rdDim != null)
            {
                m_listMajorGrid3rdDim.Clear();
            }
            m_vTop = null;
            m_vTopOffset = null;
        }

        /// <summary>
        /// Returns the text presentation of the axis.
        /// </summary>
        public override string ToString()
        {
            return "X axis";
        }

        /// <summary>
        /// Sets owners of sub nodes.
        /// </summary>
        /// <param name="ownerNode">Owner node.</param>
        /// <returns>True if any owner changed.</returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // changed collects results with |=, so every sub-node is visited and true is returned
            // if any owner changed.
            bool changed = base.SetSubNodeOwners(ownerNode);
            if (m_title != null)
            {
                changed |= m_title.SetSubNodeOwners(this);
            }
            if (m_units != null)
            {
                changed |= m_units.SetSubNodeOwners(this);
            }
            // m_triggering is used without a null check; Construct and SetTriggering always leave
            // it non-null.
            changed |= m_triggering.SetSubNodeOwners(this);
            return changed;
        }

        #endregion //methods

        #region properties

        /// <summary>
        /// Triggering options. Used when ScrollMode is 'Triggered'.
        /// </summary>
        [Description("Triggering options. Used when ScrollMode is \'Triggered\'.")]
        public Triggering Triggering
        {
            get { return m_triggering; }
            set 
            { 
                SetTriggering(value);
                ChildPropertyChanged(this, this, 0, ""); 
            }
        }//end Triggering property.

        #region Scroll

        /// <summary>
        /// Scroll mode.
        /// </summary>
        [DefaultValue(XAxisScrollMode.Scrolling)]
        [Description("Scroll mode.")]
        public XAxisScrollMode ScrollMode
        {
            get { return m_enumScrollMode; }
            set
            {
                uint msgFlags;
                // The flags are combined before the mode changes, so the extra 4 is added when
                // leaving Sweeping mode, not when entering it.
                msgFlags = 128u | 131072u;
                if (m_enumScrollMode == XAxisScrollMode.Sweeping)
                {
                    msgFlags |= 4u;
                }
                // Logarithmic axes accept only None; the exception is thrown before anything is
                // changed.
                if ((value != XAxisScrollMode.None) && (m_scaleType == Arction.WinForms.Charting.ScaleType.Logarithmic))
                {
                    throw new Exception("Unable to set Axis.ScrollMode to non-None value when Axis.ScaleType is logarithmic!");
                }
                m_enumScrollMode = value;
                // Reassigning the current ScrollPosition runs its logic again under the new mode,
                // so the range is adjusted at once.
                ScrollPosition = m_dScrollPos;
                ChildPropertyChanged(this, this, msgFlags, "");
            }
        }//end ScrollMode property.

        /// <summary>
        /// Gets or sets whether axis min and max values are adjusted by user with mouse.
        /// </summary>
        /// <value><b>true</b> if mouse scaling should be allowed, <b>false</b> if not allowed.</value>
        [Description("Axis min and max values adjust by mouse.")]
        [DefaultValue(true)]
        public bool MouseScaling
        {
            get
            {
                return m_bAllowMouseScaling;
            }
            set
            {
                // In Sweeping mode mouse scaling is forced off, and asking for true throws
                // afterwards. This branch sends no change notification.
                if (m_enumScrollMode == XAxisScrollMode.Sweeping)
                {
                    // X axis is in sweeping mode and user does not have the right to change this.
                    m_bAllowMouseScaling = false;
                    if (value == true)
                    {
                        // ERROR: user wanted to set this to true.
                        throw new Exception("Unable to set Axis.MouseScaling to \'true\' when Axis.ScrollMode is \'Sweeping\'.");
                    }
                }
                else
                {
                    m_bAllowMouseScaling = value;
                    ChildPropertyChanged(this, this, 0, "");
                }
            }
        }//end MouseScaling property.

        /// <summary>
        /// Gets or sets current real-time scrolling position in axis values.
        /// If \'ScrollMode\' is set to \'Scrolling\', this property moves axis scrolling window when it reaches almost maximum or minimum axis values
        /// that are also reaching borders of axis range.
        /// If \'ScrollMode\' is set to \'Stepping\', this property moves axis min and max values forward or back by \'SteppingInterval\'-property 
        /// steps \'ScrollPosition\'-position is overshot.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Current real-time scrolling position, in X axis values")]
        public double ScrollPosition
        {
            get
            {
                return m_dScrollPos;
            }
            set
            {
                // m_dScrollPos is stored before the switch, so every mode reads the new position,
                // while oldScrollPos keeps the previous one.
                double oldScrollPos = m_dScrollPos;
                // Set new position.
                m_dScrollPos = value;
                
                uint msgFlags;
                double range;
                double gap;
                bool changedLabels;
                double steps;

                switch (this.m_enumScrollMode)
                {
                    case XAxisScrollMode.Scrolling:

                        msgFlags = 131072u;
                        // Scrolling keeps the range width and moves the window once the position
                        // enters the gap at either end.
                        range = m_dMaximum - m_dMinimum;

                        // With range 0..100 and a 10 percent gap, gap is 10; position 95 moves the
                        // maximum to 105 and the minimum to 5.
                        gap = m_dScrollingGapPercents * (m_dMaximum - m_dMinimum) / 100;
                        if (m_dScrollPos > (m_dMaximum - gap))
                        {
                            m_dMaximum = m_dScrollPos + gap;
                            m_dMinimum = m_dMaximum - range;
                            // Only moves toward the maximum call ReCalcSeriesAndRanges; a move
                            // back toward the minimum just shifts the range.
                            ReCalcSeriesAndRanges();

                            // Now force axis labels to be recalculated.
                            changedLabels = false;
                            // Ticks are recalculated after the range moves, and a label change
                            // adds one more flag to the notification.
                            ReCalcTickParameters(ref changedLabels);
                            if (changedLabels == true)
                            {
                                msgFlags |= 32768u;
                            }

                            // One of two flags is chosen depending on whether the old position
                            // lies below the new minimum or the new position above the new
                            // maximum.
                            if ((oldScrollPos < this.m_dMinimum) || (m_dScrollPos > this.m_dMaximum))
                            {
                                msgFlags |= 128u;
                            }
                            else
                            {
                                msgFlags |= 262144u;
                            }

                            this.m_bReduceScrollRange = true;
                            ChildPropertyChanged(this, this, msgFlags, ""); 
                            break;
                        }
                        if (m_dScrollPos < (m_dMinimum + gap))
                        {
                            m_dMinimum = m_dScrollPos - gap;
                            m_dMaximum = m_dMinimum + range;

                            // Now force axis labels to be recalculated.
                            changedLabels = false;
                            ReCalcTickParameters(ref changedLabels);
                            if (changedLabels == true)
                            {
                                msgFlags |= 32768u;
                            }

                            if ((oldScrollPos < this.m_dMinimum) || (m_dScrollPos > this.m_dMaximum))
                            {
                                msgFlags |= 128u;
                            }
                            else
                            {
                                msgFlags |= 262144u;
                            }

                            this.m_bReduceScrollRange = true;
                            ChildPropertyChanged(this, this, msgFlags, ""); 

                            break;
                        }
                        // A position inside both gaps moves nothing and sends no notification.
                        this.m_bReduceScrollRange = false;
                        break;


                    case XAxisScrollMode.Stepping:
                        msgFlags = 131072u;
                        range = this.m_dMaximum - this.m_dMinimum;
                        // With range 0..100 and interval 5, position 103 gives 5..105, while
                        // position 120 jumps straight to 20..120.
                        if (m_dScrollPos > this.m_dMaximum)
                        {
                            if (m_dScrollPos > (this.m_dMaximum + this.m_dSteppingInterval))
                            {
                                this.m_dMaximum = m_dScrollPos;
                            }
                            else
                            {
                                this.m_dMaximum += this.m_dSteppingInterval;
                            }
                            this.m_dMinimum = this.m_dMaximum - range;
                            ReCalcSeriesAndRanges();

                            // Now force axis labels to be recalculated.
                            changedLabels = false;
                            ReCalcTickParameters(ref changedLabels);
                            if (changedLabels == true)
                            {
                                msgFlags |= 32768u;
                            }

                            msgFlags |= 128u;
                            ChildPropertyChanged(this, this, msgFlags, ""); 
                            break;
                        }
                        // Moving below the minimum steps back by exactly one interval, however far
                        // the position went, and ReCalcSeriesAndRanges is not called.
                        if (m_dScrollPos < this.m_dMinimum)
                        {
                            m_dMinimum -= this.m_dSteppingInterval;
                            this.m_dMaximum = this.m_dMinimum + range;


                            // Now force axis labels to be recalculated.
                            changedLabels = false;
                            ReCalcTickParameters(ref changedLabels);
                            if (changedLabels == true)
                            {
                                msgFlags |= 32768u;
                            }

                            msgFlags |= 128u;
                            ChildPropertyChanged(this, this, msgFlags, ""); 
                        }
                        break;


                    case XAxisScrollMode.Sweeping:
                        msgFlags = 131072u;
                        range = this.m_dMaximum - this.m_dMinimum;
                        // Sweeping moves the range only after the position passes minimum + 2 ×
                        // range, and then by whole ranges. Range 0..10 with position 25 gives 1
                        // step, so the range becomes 10..20.
                        if (m_dScrollPos > (this.m_dMinimum + (range * 2.0)))
                        {
                            // The cast to int truncates the step count toward zero.
                            steps = (int) ((m_dScrollPos - m_dMaximum) / range);
                            m_dMaximum += (range * steps);
                            m_dMinimum += (range * steps);
                            ReCalcSeriesAndRanges();

                            // Now force axis labels to be recalculated.
                            changedLabels = false;
                            ReCalcTickParameters(ref changedLabels);
                            if (changedLabels == true)
                            {
                                msgFlags |= 32768u;
                            }

                            msgFlags |= 128u;
                            ChildPropertyChanged(this, this, msgFlags, ""); 
                        }
                        break;

                    default:
                        break;
                    case XAxisScrollMode.Triggering:
                        
                        msgFlags = 131072u;

                        double triggerPosition;
                        // If SeekToTrigger finds a trigger, old data is processed and the setter
                        // returns without recalculating ticks or notifying. Otherwise the window
                        // is placed so that it ends at the position.
                        if (m_triggering.SeekToTrigger(out triggerPosition))
                        {
                            this.ReCalcSeriesAndRanges();
                            return;
                        }
                        else
                        {
                            // range_ keeps the width so the minimum follows the new maximum.
                            double range_ = this.m_dMaximum - this.m_dMinimum;
                            this.m_dMaximum = m_dScrollPos;
                            this.m_dMinimum = this.m_dMaximum - range_;
                            this.ReCalcSeriesAndRanges();


                            msgFlags |= 128u;
                            

                            bool changedLabels1 = false;
                            ReCalcTickParameters(ref changedLabels1);
                            if (changedLabels1 == true)
                            {
                                msgFlags |= 32768u;
                            }
                            
                            ChildPropertyChanged(this, this, msgFlags, "");
                        }
                    break;
                }//end switch
                
            }
        }//end ScrollPosition property.

        /// <summary>
        /// Scrolling gap, percents of graph width.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Scrolling gap, percents of graph width.")]
        public double ScrollingGap
        {
            get
            {
                return m_dScrollingGapPercents;
            }
            set
            {
                double oldScrollingGapPercents = m_dScrollingGapPercents;
                // The gap is clamped to 0..90 percent.
                if (value < 0)
                {
                    // Set minimum.
                    m_dScrollingGapPercents = 0;
                }
                else if (value > 90)
                {
                    m_dScrollingGapPercents = 90;
                }
                else
                {
                    m_dScrollingGapPercents = value;
                }

                // Only a larger gap can move the range. If the position now sits inside the new
                // gap, the maximum becomes position plus gap, Minimum is set through its property,
                // and the setter returns without its own notification. Range 0..100, gap raised to
                // 20 and position 85 give maximum 105 and minimum 5.
                if (this.m_dScrollingGapPercents > oldScrollingGapPercents)
                {
                    double range = m_dMaximum - m_dMinimum;

                    if (this.m_dScrollPos > (this.m_dMinimum + (range * (100.0 - this.m_dScrollingGapPercents) / 100.0)))
                    {
                        this.m_dMaximum = m_dScrollPos + (range * this.m_dScrollingGapPercents / 100.0);
                        this.Minimum = this.m_dMaximum - range;
                        return;
                    }
                }
                ChildPropertyChanged(this, this, 131200u, "");
            }
        }//end ScrollingGap property.

        /// <summary>
        /// Gets or sets stepping interval.
        /// </summary>
        [Description("Stepping interval.")]
        [DefaultValue(typeof(double), "1")]
        public double SteppingInterval
        {
            get
            {
                return m_dSteppingInterval;
            }
            set
            {
                // Any value is stored as given; only the notification follows.
                this.m_dSteppingInterval = value;
                ChildPropertyChanged(this, this, 131200u, "");
            }
        }//end SteppingInterval property.

        /// <summary>
        /// Gets or sets sweeping gap, percents of graph width.
        /// </summary>
        [DefaultValue(typeof(double), "5")]
        [Description("Sweeping gap, percents of graph width.")]
        public double SweepingGap
        {
            get
            {
                return m_dSweepingGapPercents;
            }
            set
            {
                // The gap is clamped to 0..50 percent; unlike the other setters, no change
                // notification is sent.
                if (value < 0)
                {
                    m_dSweepingGapPercents = 0;
                    return;
                }

                if (value > 50)
                {
                    m_dSweepingGapPercents = 50;
                    return;
                }

                m_dSweepingGapPercents = value;
            }
        }//end SweepingGap property.

        #region Position

        /// <summary>
        /// Gets or sets X Axis placement as percents of the graph height.
        /// </summary>
        [Description("X Axis placement as percents of the graph height.")]
        [DefaultValue(typeof(double), "100")]
        public double Position
        {
            get { return m_dPositionInPercents; }
            set
            {
                // The percentage is stored without clamping, then the change is reported.
                m_dPositionInPercents = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }//end Position property.

        /// <summary>
        /// Gets or sets axis alignment from its calculated position.
        /// </summary>
        [Description("Axis alignment from its calculated position.")]
        [DefaultValue(AlignmentVertical.Bottom)]
        public AlignmentVertical VerticalAlign
        {
            get { return m_enumAlignment; }
            set
            {
                m_enumAlignment = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }//end VerticalAlign property.

        #endregion //Position

        /// <summary>
        /// Gets or sets labels position.
        /// </summary>
        [Description("Labels position.")]
        [DefaultValue(Alignment.Far)]
        public Alignment LabelsPosition
        {
            get { return m_enumLabelsPos; }
            set
            {
                m_enumLabelsPos = value;
                ChildPropertyChanged(this, this, 2u, "");
            }
        }//end LabelsPosition property.


        #endregion //Scroll

        /// <summary>
        /// Gets or sets Axis Title.
        /// </summary>
        [Description("Axis title.")]
        public AxisXTitle Title
        {
            get
            {
                return m_title;
            }
            set
            {
                SetTitle(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }//end Title property.

        /// <summary>
        /// Gets or sets Axis Units.
        /// </summary>
        [Description("Axis units.")]
        public AxisXTitle Units
        {
            get
            {
                return m_units;
            }
            set
            {
                SetUnits(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }//end Units property.

        #endregion //properties

        #region types

        /// <summary>
        /// Work description of one series processing thread.
        /// </summary>
        internal struct DataProcessThreadInfo
        {
            /// <summary>
            /// The whole series list shared by all workers; each worker reads only its own slice.
            /// </summary>
            internal IList<SeriesBaseXY> seriesArray;
            /// <summary>
            /// indBegin and length give the worker's slice as produced by
            /// ChartTools.DivideArrayForThreads.
            /// </summary>
            internal int indBegin;
            internal int length;
            /// <summary>
            /// Pixel threshold from DoStuff that a series' first drawn point must pass before it
            /// scrolls while old data is kept.
            /// </summary>
            internal float xBegin;
            /// <summary>
            /// The minimum before the range moved, used as the deletion cut unless Triggering
            /// lowers it.
            /// </summary>
            internal double oldXMin;
            /// <summary>
            /// Set only when the thread pool is used; the worker signals it when its slice is done.
            /// </summary>
            internal ManualResetEvent doneEvent;
        }

        #endregion //types
    }
}
