/*
 * Implements a polar chart view that owns axes, point-line and area series, sectors, event
 * markers, annotations, a graph background fill and a legend box, and routes mouse input and
 * change notifications among them. Property setters replace whole child lists, make this view the
 * owner of each item through SetSubNodeOwners, then call SAC (axes and sectors), TAC (series) or
 * JRB (RQB on series and sectors) before ChildPropertyChanged relays the change upward. The mouse
 * down, up, click and move handlers hit-test in one fixed order: chart title, scrollbars, legend
 * box, annotations, VMB and WMB entries, axes, markers, front sectors, series, back sectors. Each
 * list in that order is walked from last item to first. Wheel input rotates, pans or zooms axes,
 * and the layout helpers derive the plot circle from the margins and the B.PM and B.QM sizes.
 * Snapshots of list sizes let SetSubNodeOwners and SDD detect added or removed children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Arction.LightningChartUltimate.SeriesPolar;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.EventMarkers;
using Arction.LightningChartUltimate.Annotations;

namespace Arction.LightningChartUltimate.Views.ViewPolar {
    /// <summary>
    /// Polar chart view.
    /// </summary>
    [Serializable]
    [Description("Polar chart view.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class ViewPolar : ViewBase {
        /// <summary>
        /// Bit flags tested with (flags &amp; Flag) == Flag in ChildPropertyChanged. Each value is
        /// a single bit, so several can be combined in one notification. FlagsNone is what the
        /// property setters pass when they only relay that something changed.
        /// </summary>
        private const uint FlagsNone=0u;
        private const uint FlagSeriesListChanged=1u;
        private const uint FlagSeriesDataChanged=2u;
        private const uint FlagLegendBoxChanged=16u;
        private const uint FlagSeriesSwitch=32u;
        private const uint FlagAllowForDeserialization=64u;
        private const uint FlagAxisChanged=128u;
        private const uint FlagAxisReconfigured=1024u;
        private const uint FlagAxisRangeChanged=8192u;

        /// <summary>
        /// Sizes of the axis list, the sector list and the combined series list as last seen by
        /// SetSubNodeOwners; a mismatch there triggers SAC or TAC plus JRB. They start at zero, so
        /// the first call made with non-empty lists always counts as a change.
        /// </summary>
        private int m_iPreviousTimerAxisCount;
        private int m_iPreviousTimerSectorCount;
        private int m_iPreviousTimerSeriesCount;
        /// <summary>
        /// Graph background, created by CreateGraphFill and swapped through GraphBackground;
        /// Dispose disposes it and sets it to null.
        /// </summary>
        internal Fill m_fillGraph;
        /// <summary>
        /// Count snapshots compared by SDD. Because they are [NonSerialized], they are zero after
        /// deserialization, so the next SDD call reports a change for any non-empty list and
        /// ChildPropertyChanged then runs JRB once more.
        /// </summary>
        [NonSerialized]
        private int m_iAxisCount;
        [NonSerialized]
        private int m_iLineSeriesCount;
        [NonSerialized]
        private int m_iAreaSeriesCount;
        [NonSerialized]
        private int m_iSectorCount;
        [NonSerialized]
        private int m_iMarkerCount;
        [NonSerialized]
        private int m_iAnnotationCount;
        /// <summary>
        /// Created by CreateLegendBox but can be replaced with null through LegendBox, which is why
        /// every use below checks it for null first.
        /// </summary>
        internal LegendBoxPolar m_legendBox;
        /// <summary>
        /// Rectangle from GetMarginsRect, refreshed by the Margins setter only while B is set.
        /// </summary>
        internal Rectangle m_drawRoundMarginsRect;
        /// <summary>
        /// Lists scanned from last to first by the mouse handlers: VMB entries whose K is a
        /// TitleBase and WMB entries with a non-null L take part in hit testing. Both are created
        /// with capacity 10 in Initialize and created again in HandleDeserialization.
        /// </summary>
        [NonSerialized]
        internal List<global::A.GH> VMB;
        [NonSerialized]
        internal List<global::A.GH> WMB;
        /// <summary>
        /// Not initialised here. AddDefaultAxis creates it with one axis during Initialize, and the
        /// Axes setter keeps at least one axis in it.
        /// </summary>
        internal List<AxisPolar> m_listAxesPolar;
        /// <summary>
        /// Wheel defaults: the wheel over an axis pans it, and the wheel over the circumference
        /// rotates the axis under the pointer.
        /// </summary>
        internal AxisMouseWheelAction m_axisMouseWheelAction=AxisMouseWheelAction.Pan;
        internal PolarAxisRotateAction m_axisRotateAction=PolarAxisRotateAction.Rotate;
        /// <summary>
        /// The child lists start empty, and their setters replace a null value with a new empty
        /// list, so the loops below can read Count without a null check.
        /// </summary>
        internal List<PointLineSeriesPolar> m_listPolarLineSeries=new List<PointLineSeriesPolar>();
        internal List<AreaSeriesPolar> m_listAreaSeriesPolar=new List<AreaSeriesPolar>();
        internal List<PolarEventMarker> m_listPolarAxesEventMarkers=new List<PolarEventMarker>();
        internal List<Sector> m_listSectors=new List<Sector>();
        internal List<AnnotationPolar> m_listAnnotations=new List<AnnotationPolar>();
        /// <summary>
        /// Margins are stored twice, as four ints and as a Padding, and the Margins setter writes
        /// both. Both start from s_defaultMargins, Padding(20,30,20,10) in left, top, right, bottom
        /// order, so the sides are 20 px, the top is 30 px and the bottom is 10 px.
        /// </summary>
        internal int m_iMarginLeft=s_defaultMargins.Left;
        internal int m_iMarginRight=s_defaultMargins.Right;
        internal int m_iMarginTop=s_defaultMargins.Top;
        internal int m_iMarginBottom=s_defaultMargins.Bottom;
        internal System.Windows.Forms.Padding m_margins=s_defaultMargins;

        /// <summary>
        /// Margins in pixels.
        /// </summary>
        private static System.Windows.Forms.Padding s_defaultMargins=new System.Windows.Forms.Padding(20,30,20,10);

        #region priority kernel methods

        /// <summary>
        /// Both constructors run Initialize, so every view starts with a fill, a legend box, one
        /// default axis and empty VMB and WMB lists.
        /// </summary>
        public ViewPolar() {
            Initialize();
        }

        public ViewPolar(Arction.LightningChartUltimate.LightningChartUltimate owner)
            : base(owner) {

            Initialize();
        }

        /// <summary>
        /// Creates the graph fill with a radial gradient between the default graph background
        /// colours, the legend box, one default axis and the two mouse lists. Each child gets this
        /// view as its owner.
        /// </summary>
        private void Initialize() {
            CreateGraphFill();
            CreateLegendBox();
            AddDefaultAxis();

            VMB=new List<global::A.GH>(10);
            WMB=new List<global::A.GH>(10);
        }

        /// <summary>
        /// Forwards a series add or remove to the legend box's HAD. A null series is ignored.
        /// </summary>
        internal void HAD(bool addSeries,Arction.LightningChartUltimate.SeriesPolar.SeriesBasePolar series) {
            if(series!=null) {
                m_legendBox.HAD(addSeries,series);
            }
        }

        private void CreateGraphFill() {
            m_fillGraph=new Fill(this);
            m_fillGraph.m_color=DefaultColors.GraphBackground;
            m_fillGraph.m_colorGradient=DefaultColors.GraphBackgroundGradient;
            m_fillGraph.m_enumGradientFillType=GradientFill.Radial;
        }

        private void CreateLegendBox() {
            m_legendBox=new LegendBoxPolar(this);
        }

        /// <summary>
        /// Appends a new AxisPolar owned by this view, creating the list first if needed. When the
        /// Axes setter is given null, this leaves exactly one axis.
        /// </summary>
        private void AddDefaultAxis() {
            AxisPolar axis=new AxisPolar(this);

            if(m_listAxesPolar==null) 
                m_listAxesPolar=new List<AxisPolar>();

            m_listAxesPolar.Add(axis);
        }

        /// <summary>
        /// Accepts null, in which case no owner is set. The caller sends the change notification.
        /// </summary>
        private void SetGraphBackground(Fill fill) {
            m_fillGraph=fill;
            if(m_fillGraph!=null) {
                m_fillGraph.SetSubNodeOwners(this);
            }
        }

        /// <summary>
        /// After the legend box is swapped, JRB calls RQB on every series and every sector.
        /// </summary>
        private void SetLegendBox(LegendBoxPolar legendBox) {
            m_legendBox=legendBox;
            if(m_legendBox!=null) {
                m_legendBox.SetSubNodeOwners(this);
            }
            JRB();
        }

        #endregion

        #region public properties

        /// <summary>
        /// Builds a new list on each call: point-line series first, then area series. For example,
        /// two line series and one area series give [line0, line1, area0]. A null source list is
        /// skipped. Indexes into the result stay valid only while neither source list changes.
        /// </summary>
        public System.Collections.Generic.List<SeriesBasePolar> GetAllPolarSeries() {
            System.Collections.Generic.List<SeriesBasePolar> list=new System.Collections.Generic.List<SeriesBasePolar>();
            int count=0;

            if(m_listPolarLineSeries!=null) {
                count=m_listPolarLineSeries.Count;
                for(int i=0;i<count;i++) list.Add(m_listPolarLineSeries[i]);
            }
            if(m_listAreaSeriesPolar!=null) {
                count=m_listAreaSeriesPolar.Count;
                for(int i=0;i<count;i++) list.Add(m_listAreaSeriesPolar[i]);
            }

            return list;
        }

        [Category("Chart")]
        [Description("Graph background fill")]
        public Fill GraphBackground {
            get { return m_fillGraph; }
            set {
                SetGraphBackground(value);
                ChildPropertyChanged(this,this,FlagsNone,"");
            }
        }

        /// <summary>
        /// Margins in pixels.
        /// </summary>
        [Description("Margins")]
        [Category("Chart")]
        public System.Windows.Forms.Padding Margins {
            get { return m_margins; }
            // The ints and the Padding are updated before anything that reads them. GetMarginsRect
            // dereferences B, hence the B check. The chart's MinimumSize becomes the margin sums,
            // so the defaults give 40 x 40 (20+20 wide, 30+10 high). SAC and TAC then call CQB on
            // every axis, sector and series before the change is relayed.
            set {
                m_margins=value;
                m_iMarginLeft=value.Left;
                m_iMarginRight=value.Right;
                m_iMarginTop=value.Top;
                m_iMarginBottom=value.Bottom;
                if(this.B!=null) m_drawRoundMarginsRect=GetMarginsRect();
                SAC();
                if(this.B!=null) {
                    this.B.EZB();
                    this.B.MinimumSize=new Size(m_iMarginLeft+m_iMarginRight,m_iMarginTop+m_iMarginBottom);
                }
                TAC();
                ChildPropertyChanged(this,this,FlagsNone,"");
            }
        }

        [Category("Polar axes")]
        [Description("Polar axis list.")]
        public List<AxisPolar> Axes {
            get { return m_listAxesPolar; }
            // A null list is replaced by a new list holding one default axis, and an empty list
            // gets one new axis, so the view never has zero axes after this setter. SAC then calls
            // CQB on every axis and sector.
            set { 
                m_listAxesPolar=value; 
                if(m_listAxesPolar!=null) {
                    foreach(AxisPolar axis in m_listAxesPolar)axis.SetSubNodeOwners(this);
                }else AddDefaultAxis();
                if(m_listAxesPolar.Count < 1) m_listAxesPolar.Add(new AxisPolar(this));

                SAC();
                ChildPropertyChanged(this,this,FlagsNone,"");
            }
        }

        [Category("ChartSeriesPolar")]
        [Description("Polar point line series list")]
        public List<PointLineSeriesPolar> PointLineSeries {
            get { return m_listPolarLineSeries; }
            // Null becomes an empty list. Each series gets this view as its owner, then TAC calls
            // CQB on every line and area series.
            set { 
                m_listPolarLineSeries=value;
                if(m_listPolarLineSeries!=null) {
                    foreach(PointLineSeriesPolar ser in m_listPolarLineSeries)ser.SetSubNodeOwners(this);
                } else m_listPolarLineSeries=new List<PointLineSeriesPolar>();

                TAC();
                ChildPropertyChanged(this,this,FlagsNone,"");
            }
        }
	   
        [Category("ChartSeriesPolar")]
        [Description("Polar area series list")]
        public List<AreaSeriesPolar> AreaSeries {
            get { return m_listAreaSeriesPolar; }
            set { 
                m_listAreaSeriesPolar=value;

                if(m_listAreaSeriesPolar!=null) {
                    foreach(AreaSeriesPolar ser in m_listAreaSeriesPolar)ser.SetSubNodeOwners(this);
                } else m_listAreaSeriesPolar=new List<AreaSeriesPolar>();

                TAC();
                ChildPropertyChanged(this,this,FlagsNone,"");
            }
        }

        [Category("Polar chart")]
        [Description("Polar markers")]
        public List<PolarEventMarker> Markers {
            get { return m_listPolarAxesEventMarkers; }
            // Same pattern as the series setters. TAC calls CQB on the series only; the markers
            // themselves get no CQB here.
            set { 
                m_listPolarAxesEventMarkers=value; 

                if(m_listPolarAxesEventMarkers!=null) {
                    foreach(PolarEventMarker marker in m_listPolarAxesEventMarkers) {
                        marker.SetSubNodeOwners(this);
                    }
                } else m_listPolarAxesEventMarkers=new List<PolarEventMarker>();
                TAC();
                ChildPropertyChanged(this,this,FlagsNone,"");
            }
        }

        [Description("Sector list.")]
        public List<Sector> Sectors {
            get { return m_listSectors; }
            // Unlike the other list setters, this one reruns SetSubNodeOwners for the whole view.
            // That call also compares the sector count with m_iPreviousTimerSectorCount and runs
            // TAC, and JRB if the legend box is visible, when the count differs.
            set { 
                m_listSectors=value; 
                if(m_listSectors!=null) {
                    foreach(Sector sector in m_listSectors) {
                        sector.SetSubNodeOwners(this);
                    }
                } else m_listSectors=new List<Sector>();
                SetSubNodeOwners(this);
                ChildPropertyChanged(this,this,FlagsNone,"");
            }
        }

        [Description("Annotations list.")]
        public List<AnnotationPolar> Annotations {
            get { return m_listAnnotations; }
            // Only sets ownership and relays the change; no CQB is issued for the annotations
            // here.
            set {
                m_listAnnotations=value;
                if(m_listAnnotations!=null) {
                    foreach(AnnotationPolar ann in m_listAnnotations) {
                        ann.SetSubNodeOwners(this);
                    }
                } else m_listAnnotations=new List<AnnotationPolar>();
                ChildPropertyChanged(this,this,FlagsNone,"");
            }
        }

        [Category("Chart")]
        [Description("Legend box")]
        public LegendBoxPolar LegendBox {
            get { return m_legendBox; }
            set {
                SetLegendBox(value);
                ChildPropertyChanged(this,this,FlagsNone,"");
            }
        }

        [DefaultValue(AxisMouseWheelAction.Pan)]
        [Description("Mouse wheel action on axis.")]
        public AxisMouseWheelAction MouseWheelAxisAction {
            // Plain field setters that send no change notification. The new value takes effect on
            // the next wheel event.
            get { return m_axisMouseWheelAction; }
            set { m_axisMouseWheelAction=value; }
        }

        [DefaultValue(PolarAxisRotateAction.Rotate)]
        [Description("Mouse wheel action on circumference.")]
        public PolarAxisRotateAction MouseWheelRotateAction {
            get { return m_axisRotateAction; }
            set { m_axisRotateAction=value; }
        }

        #endregion

        #region other methods

        #region calculation methods

        /// <summary>
        /// Returns false with all outputs zero when B is unset or when either PM or QM is zero.
        /// With PM=400, QM=600 and the default margins: height 400-30-10=360, width 600-20-20=560,
        /// centerX=20+280=300, centerY=30+180=210, and diameter=min(360,560)=360. The int casts
        /// truncate half pixels.
        /// </summary>
        public bool GetChartDiameterAndCenter(out int diameter,out int centerX,out int centerY) {
            diameter=0;
            centerX=0;
            centerY=0;

            if(this.B==null) return false;
            if(this.B.PM==0||this.B.QM==0) return false;

            int height=this.B.PM-m_iMarginTop-m_iMarginBottom;
            int width=this.B.QM-m_iMarginLeft-m_iMarginRight;
            centerX=(int)(m_margins.Left+(double)width/2);
            centerY=(int)(m_margins.Top+(double)height/2);
            diameter=height;
            if(width<height) diameter=width;

            return true;
        }

        /// <summary>
        /// Returns the diameter of the largest circle that fits in the available area.
        /// </summary>
        /// <param name="availWidth">Available width in pixels.</param>
        /// <param name="availHeight">Available height in pixels.</param>
        public static double GetDiameter(int availWidth, int availHeight) {            
            // Returns the smaller value unchanged, so (560, 360) gives 360. Ties and negative
            // inputs pass straight through.
            return availWidth < availHeight ? availWidth : availHeight;
        }

        /// <summary>
        /// Returns the coordinates of the center (in pixels).
        /// </summary>
        /// <param name="availWidth">Available width in pixels.</param>
        /// <param name="availHeight">Available height in pixels</param>
        public PointFloat GetCenterPoint(int availWidth, int availHeight) {
            // Keeps the half sizes as floats. An odd width of 561 with a left margin of 20 gives
            // X=300.5, whereas GetChartDiameterAndCenter truncates the same case to 300.
            return new PointFloat(m_iMarginLeft + availWidth / 2f, m_iMarginTop + availHeight / 2f);
        }

        /// <summary> Returns height in pixels of graph area excluding title and legend box. </summary>
        public int GetAvailHeight() {
            // Returns 0 when A is unset; otherwise PM minus the top and bottom margins, which goes
            // negative when the margins add up to more than PM.
            if(this.A==null) return 0;

            return B.PM-m_iMarginTop-m_iMarginBottom;
        }

        /// <summary> Returns width in pixels of graph area excluding title and legend box. </summary>
        public int GetAvailWidth() {
            if(this.A==null) return 0;

            return B.QM-m_iMarginLeft-m_iMarginRight;
        }
        #endregion

        /// <summary>
        /// Calls RQB on every series (line series first, then area series) and then on every
        /// sector. The legend box setter, ChildPropertyChanged and SetSubNodeOwners call this after
        /// changes that touch the legend.
        /// </summary>
        internal override void JRB() {
            System.Collections.Generic.List<SeriesBasePolar> seriesList=GetAllPolarSeries();

            foreach(SeriesBasePolar item in seriesList)item.RQB();
            foreach(Sector item in m_listSectors)item.RQB();
        }

        /// <summary>
        /// Stops at the first item whose HandleMouseDownAction returns true. Each list is walked
        /// from its last item, so later-added items win where they overlap. If nothing claims the
        /// press, the result is true only when BLB is set.
        /// </summary>
        protected override bool MouseDown(MouseEventArgs eventArguments,MouseEventType eventType,Arction.LightningChartUltimate.LightningChartUltimate chart) {
            if(this.B==null) return false;

            base.MouseDown(eventArguments,eventType,chart);
            // Read from m_bMouseIsOverGraph after the base handler has run, and passed unchanged
            // to every item handler below.
            bool bIsOutsideGraphArea=!m_bMouseIsOverGraph;

            #region handle series and axes

            int iObjects=0;

            #region handle chart
            if(this.B.m_title!=null&&this.B.m_title.m_bVisible&&this.B.m_title.m_bMouseInteraction) {
                if(HandleMouseDownAction(eventArguments,bIsOutsideGraphArea,this.B.m_title))
                    return true;
            }
            #endregion

            #region handle scrollbars
            if(HandleScrollBarsMouseDown(eventArguments,eventType,bIsOutsideGraphArea))return true;
            #endregion

            #region convert mouse coordinates first to chart coordinates
            // Pointer position taken from chart.QN and chart.RN; only the legend-box rectangle
            // test uses it directly.
            int x=chart.QN;
            int y=chart.RN;
            #endregion

            #region handle legendbox
            if(m_legendBox!=null&&m_legendBox.m_bVisible&&m_legendBox.m_bMouseInteraction) {
                #region mouse interaction if inside legendbox area

                // Bounds are inclusive on all four edges, so a press on the Right or Bottom pixel
                // still counts as inside.
                if(x>=m_legendBox.m_borderRect.X&&x<=m_legendBox.m_borderRect.Right
                    &&y>=m_legendBox.m_borderRect.Y&&y<=m_legendBox.m_borderRect.Bottom) {
                    #region series and axes

                    System.Collections.Generic.List<SeriesBasePolar> seriesList=null;
                    seriesList=GetAllPolarSeries();

                    //initialize lists for 'Highlight when mouse is over' feature
                    m_legendBox.WJB=null;
                    m_legendBox.XJB=null;

                    //check if mouse interaction is done with checkboxes in legend items
                    if(m_legendBox.m_bShowCheckboxes) {
                        //user is clicking on chart's legend box, checkboxes
                        foreach(SeriesBasePolar item in seriesList) {
                            // With checkboxes shown, each series and then each sector is asked
                            // through G. Otherwise H is used, unless m_bMoveFromSeriesTitle is
                            // set, in which case neither is called. The first true result ends the
                            // event.
                            LegendBoxMouseObject mouseObject=item as LegendBoxMouseObject;
                            if(mouseObject.G(x,y,m_legendBox,this))return true; 
                        }
                        foreach(Sector item in m_listSectors) {
                            LegendBoxMouseObject mouseObject=item as LegendBoxMouseObject;
                            if(mouseObject.G(x,y,m_legendBox,this))return true;
                        }
                    } else if(!m_legendBox.m_bMoveFromSeriesTitle) {
                        //check if mouse button is down over any series item in legend box
                        foreach(SeriesBasePolar item in seriesList) {
                            LegendBoxMouseObject mouseObject=item as LegendBoxMouseObject;
                            if(mouseObject.H(x,y,m_legendBox,this))return true;
                        }
                        foreach(Sector item in m_listSectors) {
                            LegendBoxMouseObject mouseObject=item as LegendBoxMouseObject;
                            if(mouseObject.H(x,y,m_legendBox,this))return true;
                        }
                    }
                    #endregion

                }
                #endregion

                #region handle legendbox
                // Runs even when the pointer is outside the border rectangle, as long as the
                // legend box is visible and accepts mouse interaction.
                if(HandleMouseDownAction(eventArguments,bIsOutsideGraphArea,m_legendBox))
                    return true;
                #endregion
            }
            #endregion

            #region handle annotations
            // iObjects is reused as the count of each list in turn.
            iObjects=m_listAnnotations.Count;
            for(int i=iObjects-1;i>=0;i--) {
                AnnotationPolar annotation=m_listAnnotations[i];
                if(HandleMouseDownAction(eventArguments,bIsOutsideGraphArea,annotation)) {
                    return true;
                }
            }
            #endregion

            #region handle 2nd Y axis and view titles
            if(VMB.Count>0) {
                for(int i=VMB.Count-1;i>=0;i--) {
                    // Only entries whose K is a TitleBase are considered, and the handler receives
                    // that entry's L.
                    if(VMB[i].K is TitleBase) {
                        TitleBase title=VMB[i].L;
                        if(HandleMouseDownAction(eventArguments,bIsOutsideGraphArea,title))
                            return true;
                    }
                }
            }
            if(WMB.Count>0) {
                for(int i=WMB.Count-1;i>=0;i--) {
                    if(WMB[i].L!=null)
                        if(HandleMouseDownAction(eventArguments,bIsOutsideGraphArea,WMB[i].L))
                            return true;
                }
            }
            #endregion

            #region handle polar axes
            iObjects=m_listAxesPolar.Count;
            for(int i=iObjects-1;i>=0;i--) {
                AxisPolar axisPolar=m_listAxesPolar[i];
                if(axisPolar.m_bVisible) {
                    // An axis is skipped unless it is visible and draws either its amplitude axis
                    // line or its angular axis circle.
                    if(axisPolar.m_bAmplitudeAxisLineVisible||axisPolar.m_bAngularAxisCircleVisible) {
                        if(HandleMouseDownAction(eventArguments,bIsOutsideGraphArea,axisPolar)) {
                            return true;
                        }
                    }
                }
            }
            #endregion

            #region handle event markers
            iObjects=m_listPolarAxesEventMarkers.Count;
            for(int i=iObjects-1;i>=0;i--) {
                PolarEventMarker eventMarker=m_listPolarAxesEventMarkers[i];
                if(HandleMouseDownAction(eventArguments,bIsOutsideGraphArea,eventMarker)) {
                    return true;
                }
            }
            #endregion

            #region handle sectors in front of the series
            iObjects=m_listSectors.Count;
            for(int i=iObjects-1;i>=0;i--) {
                Sector sector=m_listSectors[i];
                // Sectors are split by m_bIsBehind. Those in front are tested before the series
                // and those behind after them, so one sector list is walked twice.
                if(!sector.m_bIsBehind) {
                    if(HandleMouseDownAction(eventArguments,bIsOutsideGraphArea,sector)) {
                        return true;
                    }
                }
            }
            #endregion

            #region handle series
            iObjects=m_listPolarLineSeries.Count;
            for(int i=iObjects-1;i>=0;i--) {
                PointLineSeriesPolar series=m_listPolarLineSeries[i];
                if(HandleMouseDownAction(eventArguments,bIsOutsideGraphArea,series)) {
                    return true;
                }
            }

            iObjects=m_listAreaSeriesPolar.Count;
            for(int i=iObjects-1;i>=0;i--) {
                AreaSeriesPolar series=m_listAreaSeriesPolar[i];
                if(HandleMouseDownAction(eventArguments,bIsOutsideGraphArea,series)) {
                    return true;
                }
            }
            #endregion

            #region handle sectors behind the series
            iObjects=m_listSectors.Count;
            for(int i=iObjects-1;i>=0;i--) {
                Sector sector=m_listSectors[i];
                if(sector.m_bIsBehind) {
                    if(HandleMouseDownAction(eventArguments,bIsOutsideGraphArea,sector)) {
                        return true;
                    }
                }
            }
            #endregion

            #endregion
            // Reached only when no item claimed the press; a non-null BLB still makes the result
            // true.
            if(this.BLB!=null) return true;

            return false;
        }

        /// <summary>
        /// Unlike MouseDown, every item receives the release. bMousedObjectFirst and bExit are
        /// passed by ref through all HandleMouseUpAction calls, so only the first item to react
        /// keeps its moused state, and bExit records whether anything reacted. The legend-box item
        /// checks are the only early returns.
        /// </summary>
        protected override bool MouseUp(MouseEventArgs eventArguments,MouseEventType eventType,Arction.LightningChartUltimate.LightningChartUltimate chart) {
            if(this.A==null) return false;

            base.MouseUp(eventArguments,eventType,chart);

            #region handle chart and series and axes

            #region declarations

            int i=0;
            bool bIsOutsideGraphArea=!m_bMouseIsOverGraph;
            bool bExit=false;
            bool bMousedObjectFirst=true;

            #endregion

            #region handle chart
            if(this.B.m_title.m_bVisible&&this.B.m_title.m_bMouseInteraction) {
                HandleMouseUpAction(eventArguments,eventType,bIsOutsideGraphArea,ref bMousedObjectFirst,ref bExit,this.B.m_title);
            }
            #endregion

            #region handle scrollbars
            HandleScrollBarsMouseUp(eventArguments,eventType,bIsOutsideGraphArea,ref bMousedObjectFirst,ref bExit);
            #endregion

            #region convert mouse coordinates first to chart coordinates
            int x=chart.QN;
            int y=chart.RN;
            #endregion

            #region handle legendbox
            if(m_legendBox!=null&&m_legendBox.m_bVisible) {
                #region series and axes

                //initialize lists for 'Highlight when mouse is over' feature
                m_legendBox.WJB=null;
                m_legendBox.XJB=null;

                //check if mouse interaction is done with checkboxes in legend items
                if(m_legendBox.m_bShowCheckboxes) {
                    System.Collections.Generic.List<SeriesBasePolar> seriesList=null;
                    seriesList=GetAllPolarSeries();

                    //user is clicking mouse over chart's legend box
                    foreach(SeriesBasePolar item in seriesList) {
                        LegendBoxMouseObject mouseObject=item as LegendBoxMouseObject;
                        if(mouseObject.I(x,y,m_legendBox,this)) {
                            if(m_legendBox.WJB!=null)item.m_bVisible=!item.m_bVisible;
                            item.CQB();
                            return true;
                        }
                    }
                    foreach(Sector item in m_listSectors) {
                        LegendBoxMouseObject mouseObject=item as LegendBoxMouseObject;
                        if(mouseObject.I(x,y,m_legendBox,this)) {
                                if(m_legendBox.WJB!=null)item.m_bVisible=!item.m_bVisible;
                                item.CQB();
                                return true;
                        }
                    }
                } else if(!m_legendBox.m_bMoveFromSeriesTitle) {
                    //check if mouse button is up over any series item in legend box
                    System.Collections.Generic.List<SeriesBasePolar> seriesList=null;
                    seriesList=GetAllPolarSeries();
                    foreach(SeriesBasePolar item in seriesList) {
                        LegendBoxMouseObject mouseObject=item as LegendBoxMouseObject;
                        // Without checkboxes, J is asked for each series and then each sector. Any
                        // true result ends the event before the legend box's own release is
                        // handled.
                        if(mouseObject.J(x,y,m_legendBox,this))return true;
                    }
                    foreach(Sector item in m_listSectors) {
                        LegendBoxMouseObject mouseObject=item as LegendBoxMouseObject;
                        if(mouseObject.J(x,y,m_legendBox,this))return true;
                    }
                }
                #endregion

                #region handle legendbox
                HandleMouseUpAction(eventArguments,eventType,bIsOutsideGraphArea,ref bMousedObjectFirst,ref bExit,m_legendBox);
                #endregion
            }
            #endregion

            #region handle annotations
            int iObjects=m_listAnnotations.Count;
            for(int j=iObjects-1;j>=0;j--) {
                MouseItemBase annotation=m_listAnnotations[j];
                HandleMouseUpAction(eventArguments,eventType,bIsOutsideGraphArea,ref bMousedObjectFirst,ref bExit,annotation);
            }
            #endregion

            #region handle 2nd Y axis and view titles
            //mouse interaction of all visible view titles
            for(i=VMB.Count-1;i>=0;i--) {
                if(VMB[i].K is TitleBase) {
                    TitleBase title=VMB[i].K as TitleBase;
                    HandleMouseUpAction(eventArguments,eventType,bIsOutsideGraphArea,ref bMousedObjectFirst,ref bExit,title);
                }
            }

            if(WMB.Count>0) {
                for(i=WMB.Count-1;i>=0;i--) {
                    if(WMB[i].L!=null) {//series or axis
                        MouseItemBase mouseObject=WMB[i].L;
                        HandleMouseUpAction(eventArguments,eventType,bIsOutsideGraphArea,ref bMousedObjectFirst,ref bExit,mouseObject);
                    }
                }
            }
            #endregion

            #region handle polar axes
            if(m_listAxesPolar.Count>0) {
                for(i=m_listAxesPolar.Count-1;i>=0;i--) {
                    // Each axis's m_drawCenter is refreshed from the current size and margins
                    // before the axis handles the event; MouseClicked and MouseMoved do the same.
                    m_listAxesPolar[i].m_drawCenter=GetCenterPoint(GetAvailWidth(),GetAvailHeight());

                    MouseItemBase axis=m_listAxesPolar[i];
                    HandleMouseUpAction(eventArguments,eventType,bIsOutsideGraphArea,ref bMousedObjectFirst,ref bExit,axis);
                }
            }
            #endregion

            #region handle event markers
            if(m_listPolarAxesEventMarkers.Count>0) {
                for(i=m_listPolarAxesEventMarkers.Count-1;i>=0;i--) {
                    MouseItemBase marker=m_listPolarAxesEventMarkers[i];
                    HandleMouseUpAction(eventArguments,eventType,bIsOutsideGraphArea,ref bMousedObjectFirst,ref bExit,marker);
                }
            }
            #endregion

            #region handle sectors in front of the series
            if(m_listSectors.Count>0) {
                for(i=m_listSectors.Count-1;i>=0;i--) {
                    Sector sector=m_listSectors[i];
                    if(!sector.m_bIsBehind) {
                        HandleMouseUpAction(eventArguments,eventType,bIsOutsideGraphArea,ref bMousedObjectFirst,ref bExit,sector);
                    }
                }
            }
            #endregion

            #region handle series //check mouse up over multiple series
            if(m_listPolarLineSeries.Count>0) {
                for(i=m_listPolarLineSeries.Count-1;i>=0;i--) {
                    MouseItemBase series=m_listPolarLineSeries[i];
                    HandleMouseUpAction(eventArguments,eventType,bIsOutsideGraphArea,ref bMousedObjectFirst,ref bExit,series);
                }
            }
            if(m_listAreaSeriesPolar.Count>0) {
                for(i=m_listAreaSeriesPolar.Count-1;i>=0;i--) {
                    MouseItemBase series=m_listAreaSeriesPolar[i];
                    HandleMouseUpAction(eventArguments,eventType,bIsOutsideGraphArea,ref bMousedObjectFirst,ref bExit,series);
                }
            }
            #endregion

            #region handle sectors behind the series
            if(m_listSectors.Count>0) {
                for(i=m_listSectors.Count-1;i>=0;i--) {
                    Sector sector=m_listSectors[i];
                    if(sector.m_bIsBehind) {
                        HandleMouseUpAction(eventArguments,eventType,bIsOutsideGraphArea,ref bMousedObjectFirst,ref bExit,sector);
                    }
                }
            }
            #endregion

            #endregion
            // True if any item reacted to the release; the value is accumulated by the handlers
            // rather than returned at the first hit.
            return bExit;
        }

        /// <summary>
        /// Handle mouse up actions.
        /// </summary>
        protected override void HandleMouseUpAction(MouseEventArgs eventArguments,MouseEventType eventType,bool bIsOutsideGraphArea,ref bool bMousedObjectFirst,ref bool bExit,MouseItemBase item) {
            // Polar axes get their own handling, and every other item goes to the base. bExit
            // becomes true when the axis is already YKB.Item. When BQB reports a hit and the
            // axis's mouse-over state is not Idle, only the first such item keeps its state; later
            // ones are reset through SetMousedItemToIdle. YKB.Item is claimed only while empty.
            if(item is AxisPolarBase) {
                bExit = bExit || (YKB.Item == item);
                AxisPolarBase axis=item as AxisPolarBase;
                if(axis.BQB(eventArguments,eventType,global::A.FC.C,false,bIsOutsideGraphArea) &&
                    axis.m_mouseOverState!=MouseItemBase.ObjectMouseState.Idle) {
                    //mouse interaction of all visible axes
                    if(bMousedObjectFirst==false) ViewBase.SetMousedItemToIdle(axis);
                    bMousedObjectFirst=false;
                    bExit=true;
                    if(YKB.Item==null) {
                        YKB.Item=item;
                    }
                }
            } else {
                base.HandleMouseUpAction(eventArguments,eventType,bIsOutsideGraphArea,ref bMousedObjectFirst,ref bExit,item);
            }
        }

        /// <summary>
        /// Each item runs BQB and counts as hit once its C state is no longer Idle. The hit item
        /// becomes YKB.Item and the event ends. The order matches MouseDown, but items call BQB
        /// directly instead of HandleMouseDownAction. Axes must also have a non-idle
        /// m_mouseOverState.
        /// </summary>
        protected override bool MouseClicked(MouseEventArgs eventArguments,MouseEventType eventType,Arction.LightningChartUltimate.LightningChartUltimate chart) {
            if(this.B==null) return false;

            base.MouseClicked(eventArguments,eventType,chart);

            #region handle chart and series and axes

            #region declarations

            bool bIsOutsideGraphArea=!m_bMouseIsOverGraph;

            #endregion

            #region convert mouse coordinates first to chart coordinates
            int x=chart.QN;
            int y=chart.RN;
            #endregion

            #region handle titles
            if(this.B.m_title!=null&&this.B.m_title.m_bVisible&&this.B.m_title.m_bMouseInteraction) {
                this.B.m_title.BQB(eventArguments,eventType,global::A.FC.C,true,bIsOutsideGraphArea);
                if(this.B.m_title.C!=MouseItemBase.ObjectMouseState.Idle) {
                    YKB.Item=this.B.m_title;
                    return true;
                }
            }
            #endregion

            #region handle scroll bars
            if(HandleScrollBarsClicked(eventArguments,eventType,bIsOutsideGraphArea))return true;
            #endregion

            #region handle legend box
                if(m_legendBox!=null&&m_legendBox.m_bVisible&&m_legendBox.m_bMouseInteraction) {
                    if(x>=m_legendBox.m_borderRect.X&&x<=m_legendBox.m_borderRect.Right
                        &&y>=m_legendBox.m_borderRect.Y&&y<=m_legendBox.m_borderRect.Bottom) {
                        System.Collections.Generic.List<SeriesBasePolar> seriesList=null;
                        seriesList=GetAllPolarSeries();

                        //initialize lists for 'Highlight when mouse is over' feature
                        m_legendBox.WJB=null;
                        m_legendBox.XJB=null;

                        //check if mouse interaction is done with checkboxes in legend items
                        if(m_legendBox.m_bShowCheckboxes) {
                            foreach(SeriesBasePolar item in seriesList) {
                                LegendBoxMouseObject mouseObject=item as LegendBoxMouseObject;
                                if(mouseObject.G(x,y,m_legendBox,this))return true;
                            }
                            foreach(Sector item in m_listSectors) {
                                LegendBoxMouseObject mouseObject=item as LegendBoxMouseObject;
                                if(mouseObject.G(x,y,m_legendBox,this))return true;
                            }
                        } else if(!m_legendBox.m_bMoveFromSeriesTitle) {
                            //check if mouse button is down over any series item in legend box
                            foreach(SeriesBasePolar item in seriesList) {
                                LegendBoxMouseObject mouseObject=item as LegendBoxMouseObject;
                                if(mouseObject.H(x,y,m_legendBox,this))return true;
                            }
                            foreach(Sector item in m_listSectors) {
                                LegendBoxMouseObject mouseObject=item as LegendBoxMouseObject;
                                if(mouseObject.H(x,y,m_legendBox,this))return true;
                            }
                        }
                    }

                    // Runs whether or not the pointer was inside the border rectangle.
                    // !m_bMouseIsOverGraph here is the same value as bIsOutsideGraphArea.
                    m_legendBox.BQB(eventArguments,eventType,global::A.FC.C,false,!m_bMouseIsOverGraph);
                    if(m_legendBox.C!=MouseItemBase.ObjectMouseState.Idle) {
                        YKB.Item=m_legendBox;
                        return true;
                    }
                }
            #endregion

            #region handle annotations
                int iObjects=m_listAnnotations.Count;
                for(int i=iObjects-1;i>=0;i--) {
                    AnnotationPolar annotation=m_listAnnotations[i];
                    annotation.BQB(eventArguments,eventType,global::A.FC.C,false,bIsOutsideGraphArea);
                    if(annotation.C!=MouseItemBase.ObjectMouseState.Idle) {
                        YKB.Item=annotation;

                        // When the clicked annotation has H set, H is cleared on every other
                        // annotation, and each of those gets CQB, so at most one keeps H. A single
                        // ChildPropertyChanged is sent, and only when some other annotation had H.
                        if(annotation.H) {
                            bool bOtherAlreadySelected=false;
                            foreach(AnnotationPolar ann in m_listAnnotations) {
                                if(ann!=annotation && ann.H) {
                                    ann.H=false;
                                    ann.CQB();
                                    bOtherAlreadySelected=true;
                                }
                            }
                            if(bOtherAlreadySelected)
                                this.ChildPropertyChanged(this,this,FlagsNone,"");
                        }

                        return true;
                    }
                }
            #endregion

            #region handle 2nd Y axis and view titles
                int iTitles=VMB.Count;
                if(iTitles>0) {
                    for(int i=iTitles-1;i>=0;i--) {
                        if(VMB[i].K is TitleBase) {
                            TitleBase title=VMB[i].K as TitleBase;
                            title.BQB(eventArguments,eventType,global::A.FC.C,false,bIsOutsideGraphArea);
                            if(title.C!=MouseItemBase.ObjectMouseState.Idle) {
                                YKB.Item=title;
                                return true;
                            }
                        }
                    }
                }
                iTitles=WMB.Count;
                if(iTitles>0) {
                    for(int i=iTitles-1;i>=0;i--) {
                        if(WMB[i].L!=null) {//series or axis
                            MouseItemBase eventMarker=WMB[i].L;
                            eventMarker.BQB(eventArguments,eventType,global::A.FC.C,false,bIsOutsideGraphArea);
                            if(eventMarker.C!=MouseItemBase.ObjectMouseState.Idle) {
                                YKB.Item=eventMarker;
                                return true;
                            }
                        }
                    }
                }
            #endregion

            #region handle polar axes
                iObjects=m_listAxesPolar.Count;
                if(iObjects>0) {
                    for(int i=iObjects-1;i>=0;i--) {
                        m_listAxesPolar[i].m_drawCenter=GetCenterPoint(GetAvailWidth(),GetAvailHeight());
                        AxisPolar axis=m_listAxesPolar[i];
                        axis.BQB(eventArguments,eventType,global::A.FC.C,false,bIsOutsideGraphArea);
                        if(axis.C!=MouseItemBase.ObjectMouseState.Idle && axis.m_mouseOverState!=MouseItemBase.ObjectMouseState.Idle) {
                            YKB.Item=axis;
                            return true;
                        }
                    }
                }
            #endregion

            #region handle event markers

                iObjects=m_listPolarAxesEventMarkers.Count;
                if(iObjects>0) {

                    for(int i = iObjects - 1; i >= 0; i--) {
                        PolarEventMarker eventMarker = m_listPolarAxesEventMarkers[i];
                        eventMarker.BQB(eventArguments, eventType, global::A.FC.C, false, bIsOutsideGraphArea);

                        if(eventMarker.C != MouseItemBase.ObjectMouseState.Idle) {
                            YKB.Item = eventMarker;

                            return true;
                        }
                    }
                }
            #endregion

            #region handle sectors in front of the series
            iObjects=m_listSectors.Count;
            if(iObjects>0) {

                for(int i=iObjects-1;i>=0;i--) {
                    Sector sector=m_listSectors[i];
                    #region don't handle sectors that are behind the series
                    if(!sector.m_bIsBehind) {
                        sector.BQB(eventArguments,eventType,global::A.FC.C,false,bIsOutsideGraphArea);

                        if(sector.C!=MouseItemBase.ObjectMouseState.Idle) {
                            YKB.Item=sector;

                            return true;
                        }
                    }
                    #endregion
                }

            }
            #endregion

            #region handle series
            iObjects=m_listPolarLineSeries.Count;
            if(iObjects>0) {

                for(int i = iObjects - 1; i >= 0; i--) {
                    PointLineSeriesPolar series = m_listPolarLineSeries[i];
                    series.BQB(eventArguments, eventType, global::A.FC.C, false, bIsOutsideGraphArea);

                    if(series.C != MouseItemBase.ObjectMouseState.Idle) {
                        YKB.Item=series;

                        return true;
                    }
                }

            }

            iObjects=m_listAreaSeriesPolar.Count;
            if(iObjects>0) {

                for(int i=iObjects-1;i>=0;i--) {
                    AreaSeriesPolar series=m_listAreaSeriesPolar[i];
                    series.BQB(eventArguments,eventType,global::A.FC.C,false,bIsOutsideGraphArea);

                    if(series.C!=MouseItemBase.ObjectMouseState.Idle) {
                        YKB.Item=series;

                        return true;
                    }
                }

            }
            #endregion

            #region handle sectors behind the series
            iObjects=m_listSectors.Count;
            if(iObjects>0) {

                for(int i=iObjects-1;i>=0;i--) {
                    Sector sector=m_listSectors[i];
                    #region don't handle sectors that are not behind the series
                    if(sector.m_bIsBehind) {
                        sector.BQB(eventArguments,eventType,global::A.FC.C,false,bIsOutsideGraphArea);

                        if(sector.C!=MouseItemBase.ObjectMouseState.Idle) {
                            YKB.Item=sector;

                            return true;
                        }
                    }
                    #endregion
                }

            }
            #endregion

            #endregion
            return false;
        }

        /// <summary>
        /// Returns false at once when MoveOnSameCoordinate reports no move. An active YKB item (any
        /// state except Idle, IdleMouseOver or Release) gets the move first and is then kept out of
        /// the later loops through ignoreItem. The remaining order matches MouseDown, but invisible
        /// annotations, titles and WMB entries are skipped.
        /// </summary>
        protected override bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, Arction.LightningChartUltimate.LightningChartUltimate chart) {
            if(this.A==null) return false;

            base.MouseMoved(eventArguments,eventType,chart);

            bool bIsOutsideGraphArea=!m_bMouseIsOverGraph;

            #region convert mouse coordinates first to chart coordinates
            int x=chart.QN;
            int y=chart.RN;
            #endregion

            if(MoveOnSameCoordinate(x,y)) return false;

            //ignore object if mouse is up already
            MouseItemBase ignoreItem=null;

            if(YKB.Item is MouseItemBase) {
                MouseItemBase item=YKB.Item as MouseItemBase;

                //unselecting previous mouse-over item first
                if(item.C != MouseItemBase.ObjectMouseState.IdleMouseOver && item.C != MouseItemBase.ObjectMouseState.Idle && item.C != MouseItemBase.ObjectMouseState.Release) {

                    ignoreItem = item;

                    //mouse interaction of last moved view object
                    if(HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, item))
                        return true;

                    // Cleared only after the active item declined the move; ignoreItem still keeps
                    // it out of the loops below.
                    YKB.Item = null;

                } else if(item.C == MouseItemBase.ObjectMouseState.Idle) {

                    // An Idle item is dropped from YKB without being handled, and nothing is
                    // ignored.
                    YKB.Item = null;

                }
            }

            #region handle chart
            if(this.B.m_title.m_bVisible&&this.B.m_title.m_bMouseInteraction&&this.B.m_title!=ignoreItem)
                if(HandleMouseMoveAction(eventArguments,bIsOutsideGraphArea,this.B.m_title))
                    return true;
            #endregion

            #region handle scroll bars
            if(HandleScrollBarsMouseMove(eventArguments,bIsOutsideGraphArea,ignoreItem))return true;
            #endregion

            #region handle legendbox
            if(m_legendBox!=null) {
                m_legendBox.WJB=null;
                m_legendBox.XJB=null; //initialize lists for 'Highlight when mouse is over' feature
                if(m_legendBox.m_bVisible&&m_legendBox.m_bMouseInteraction&&m_legendBox!=ignoreItem) {
                    #region handle series and axes

                    //true when a highlight of a legend box item has changed
                    bool bUpdateLegendBoxItems=false;
                    // Title highlighting runs only when the feature is on and the legend box
                    // itself is in IdleMouseOver. Otherwise the box goes straight to its normal
                    // move handling.
                    if(m_legendBox.m_bHighlightSeriesWhenMouseOverTitle&&m_legendBox.C==MouseItemBase.ObjectMouseState.IdleMouseOver) {
                        //loop through polar series and highlight the series with title where mouse is over
                        bool bIsSeriesInLegendBox=false;
                        // B.WO is saved, set to -1 for the highlight loop, and restored
                        // afterwards, so it is -1 only while series highlights change.
                        int enumSeriesSetsMouseOver=this.B.WO;
                        this.B.WO=-1;

                        System.Collections.Generic.List<SeriesBasePolar> seriesList=null;
                        seriesList=GetAllPolarSeries();

                        foreach(SeriesBasePolar item in seriesList) {
                            LegendBoxMouseObject mouseObject=item as LegendBoxMouseObject;

                            bool previouslyHigh=false;
                            bool currentlyHigh=false;

                            // AAB is read before and after. A change, whether from F finding the
                            // title under the pointer or from RemoveHighlight, marks the legend
                            // for update and sends the new state to UpdateLegendHighlight. Items
                            // that do not cast keep both values false and are left alone.
                            var seriesCast = mouseObject.C as SeriesBasePolar;

                            if(seriesCast != null) {

                                previouslyHigh=seriesCast.AAB;

                                if(mouseObject.F(x,y,m_legendBox,this)) {
                                    //mouse has moved over series title
                                    seriesCast.SetHighlight();
                                    bUpdateLegendBoxItems=true;
                                    bIsSeriesInLegendBox=true;
                                } else {
                                    seriesCast.RemoveHighlight();
                                    if(previouslyHigh!=seriesCast.AAB) {
                                        bUpdateLegendBoxItems=true;
                                    }
                                }

                                currentlyHigh=seriesCast.AAB;

                            }

                            if(previouslyHigh!=currentlyHigh) {
                                UpdateLegendHighlight(currentlyHigh,seriesCast);
                            }
                        }
                        this.B.WO=enumSeriesSetsMouseOver;

                        // Sectors are checked only when no series title is under the pointer, so a
                        // series title wins over sector titles.
                        if(!bIsSeriesInLegendBox) {
                            //loop through sectors and highlight the sector with title where mouse is over

                            foreach(Sector item in m_listSectors) {
                                LegendBoxMouseObject mouseObject=item as LegendBoxMouseObject;

                                bool previouslyHigh=false;
                                bool currentlyHigh=false;

                                var seriesCast = mouseObject.C as Sector;

                                if(seriesCast != null) {

                                    previouslyHigh=seriesCast.AAB;

                                    if(mouseObject.F(x,y,m_legendBox,this)) {
                                        //mouse has moved over series title
                                        seriesCast.SetHighlight();
                                        bUpdateLegendBoxItems=true;
                                        bIsSeriesInLegendBox=true;
                                    } else {
                                        seriesCast.RemoveHighlight();
                                        if(previouslyHigh!=seriesCast.AAB) {
                                            bUpdateLegendBoxItems=true;
                                        }
                                    }

                                    currentlyHigh=seriesCast.AAB;

                                }

                                if(previouslyHigh!=currentlyHigh) {
                                    UpdateLegendHighlight(currentlyHigh,seriesCast);
                                }
                            }

                        }

                        // A title under the pointer ends the move. The legend box's F copies its C
                        // state, and the box claims YKB if it is empty.
                        if(bIsSeriesInLegendBox) {
                            m_legendBox.F=m_legendBox.C;

                            if(YKB.Item==null)
                                YKB.Item=m_legendBox;
                            return true;
                        }
                    }
                    // If the legend box also takes the move after a highlight changed, its G is
                    // set as well.
                    if(HandleMouseMoveAction(eventArguments,bIsOutsideGraphArea,m_legendBox)) {

                        //mouse moved quickly from one legend box item to another
                        if(bUpdateLegendBoxItems) {
                            m_legendBox.G=true;
                        }

                        return true;
                    }

                    //test if there was any highlight on
                    if(bUpdateLegendBoxItems) {
                        // A highlight that switched off still ends the event, so no item further
                        // down reacts to this move.
                        return true;

                    }
                    #endregion
                }
            }
            #endregion

            #region handle annotations
            int iObjects=m_listAnnotations.Count;
            for(int i=iObjects-1;i>=0;i--) {
                AnnotationPolar annotation=m_listAnnotations[i];
                // Skipped when invisible or when it is the item already given the move above.
                if(annotation.m_bVisible&&annotation!=ignoreItem&&HandleMouseMoveAction(eventArguments,bIsOutsideGraphArea,annotation)) {
                    return true;
                }
            }
            #endregion

            #region handle 2nd Y axis and view titles
            for(int i=VMB.Count-1;i>=0;i--) {
                if(VMB[i].K is TitleBase) {
                    TitleBase title=VMB[i].K as TitleBase;
                    if(title.m_bVisible&&title!=ignoreItem&&HandleMouseMoveAction(eventArguments,bIsOutsideGraphArea,title)) {
                        return true;
                    }
                }
            }

            int iPolarObjects=WMB.Count;
            for(int i=iPolarObjects-1;i>=0;i--) {
                if(WMB[i].L!=null) {//series or axis
                    MouseItemBase eventMarker=WMB[i].L;
                    if(eventMarker.m_bVisible&&eventMarker!=ignoreItem&&HandleMouseMoveAction(eventArguments,bIsOutsideGraphArea,eventMarker)) {
                        return true;
                    }
                }
            }
            #endregion

            #region handle polar axes
            iObjects=m_listAxesPolar.Count;
            for(int i=iObjects-1;i>=0;i--) {
                AxisPolar axis=m_listAxesPolar[i];

                // Refreshed before each axis is tested, as in MouseUp and MouseClicked.
                axis.m_drawCenter=GetCenterPoint(GetAvailWidth(),GetAvailHeight());

                //mouse interaction of all axes
                if(axis!=ignoreItem&&HandleMouseMoveAction(eventArguments,bIsOutsideGraphArea,axis)) {
                    return true;
                }

            }
            #endregion

            #region handle event markers

            iObjects=m_listPolarAxesEventMarkers.Count;
            for(int i=iObjects-1;i>=0;i--) {
                PolarEventMarker eventMarker=m_listPolarAxesEventMarkers[i];
                if(eventMarker!=ignoreItem&&HandleMouseMoveAction(eventArguments,bIsOutsideGraphArea,eventMarker)) {
                    return true;
                }
            }
            #endregion

            #region handle sectors in front of the series

            iObjects=m_listSectors.Count;
            for(int i=iObjects-1;i>=0;i--) {
                Sector sector=m_listSectors[i];
                #region don't handle sectors that are behind the series
                if(!sector.m_bIsBehind) {
                    if(sector!=ignoreItem&&HandleMouseMoveAction(eventArguments,bIsOutsideGraphArea,sector)) {
                        return true;
                    }
                }
                #endregion
            }
            #endregion

            #region handle series

            iObjects=m_listPolarLineSeries.Count;
            for(int i=iObjects-1;i>=0;i--) {
                PointLineSeriesPolar series=m_listPolarLineSeries[i];
                if(series!=ignoreItem&&HandleMouseMoveAction(eventArguments,bIsOutsideGraphArea,series)) {
                    return true;
                }
            }

            iObjects=m_listAreaSeriesPolar.Count;
            for(int i=iObjects-1;i>=0;i--) {
                AreaSeriesPolar series=m_listAreaSeriesPolar[i];
                if(series!=ignoreItem&&HandleMouseMoveAction(eventArguments,bIsOutsideGraphArea,series)) {
                    return true;
                }
            }

            #endregion

            #region handle sectors behind the series

            iObjects=m_listSectors.Count;
            for(int i=iObjects-1;i>=0;i--) {
                Sector sector=m_listSectors[i];
                #region don't handle sectors that are not behind the series
                if(sector.m_bIsBehind) {
                    if(sector!=ignoreItem&&HandleMouseMoveAction(eventArguments,bIsOutsideGraphArea,sector)) {
                        return true;
                    }
                }
                #endregion
            }
            #endregion

            return false;
        }

        /// <summary>
        /// Passes the new highlight state to the legend box's HAD. A null item, from a failed cast,
        /// is ignored.
        /// </summary>
        private void UpdateLegendHighlight(bool currentlyHigh, MouseMoveItem seriesCast) {

            if(seriesCast!=null) {

                m_legendBox.HAD(currentlyHigh,seriesCast);

            }

        }

        /// <summary>
        /// Returns false when A is unset or the axis wheel action is None, so with None even
        /// circumference rotation is off. Positive Delta counts as zoom in, and Delta's size is
        /// ignored, so each wheel event moves by one fixed step.
        /// </summary>
        public override bool MouseWheelScrolled(MouseEventArgs eventArguments,Arction.LightningChartUltimate.LightningChartUltimate chart) {
            if(this.A==null) return false;

            //check using chart mouse wheel properties
            if(m_axisMouseWheelAction!=AxisMouseWheelAction.None) {

                bool bAxisZoomHandled=false;
                    bool bAzimuthRotationHandled=false;

                bool bAxisRotate=(m_axisRotateAction == PolarAxisRotateAction.Rotate);
                bool bMousePan = (m_axisMouseWheelAction==AxisMouseWheelAction.Pan);
                bool bMouseZoom = (m_axisMouseWheelAction==AxisMouseWheelAction.Zoom);

                //convert mouse point
                PointInt pMouse=this.B.OBC(eventArguments);
                // OBC converts the event position; the same pixel pair feeds AWB, ZVB and
                // ZoomAxis.
                var pixelX=pMouse.X;
                var pixelY=pMouse.Y;

                bool bZoomIn = eventArguments.Delta > 0;

                #region handle scrolling with axes

                {

                    // For each axis, a hit by AWB marks rotation as handled, and only in Rotate
                    // mode does it turn that axis. A hit by ZVB marks zoom as handled.
                    foreach(AxisPolar ax in m_listAxesPolar) {
                        //handle rotate when mouse is over the circumference
                        if(m_axisRotateAction != PolarAxisRotateAction.None && ax.AWB(pixelX,pixelY)) {
                            if(bAxisRotate) {
                                // Turns the axis by one degree per wheel event. XOR with
                                // m_bReversed flips the direction: zooming in adds 1 on a normal
                                // axis and subtracts 1 on a reversed one. OH gets the value from
                                // DegreesAsRadians, for example about 1.5708 for 90.
                                ax.m_dAngleOriginUI+=(bZoomIn^ax.m_bReversed) ? 1 : -1;
                                    ax.OH=MathRoutines.DegreesAsRadians(ax.m_dAngleOriginUI);
                                    ax.G=true;
                                // Only this axis's annotations, series and sectors get CQB here;
                                // SAC and TAC still run before returning.
                                RedrawAxisDependents(ax);
                            }
                            bAzimuthRotationHandled=true;
                        }
                        //handle zoom when mouse is over the axis
                        if(!bAzimuthRotationHandled && m_axisMouseWheelAction!=AxisMouseWheelAction.None && ax.ZVB(pixelX,pixelY)) {
                            // Reached only while no axis so far has taken a rotation.
                            // bAzimuthRotationHandled is never reset inside the loop, so once one
                            // axis rotates, later axes are neither zoomed nor panned. Only the
                            // exact Pan or Zoom modes act on the hit axis here.
                            if(bMousePan) {
                                PanAxis(bZoomIn,ax);
                            } else if(bMouseZoom) {
                                ZoomAxis(bZoomIn,ax,pixelX,pixelY);
                            }
                            bAxisZoomHandled=true;
                        }
                    }

                    // In RotateAll mode the loop only detected the hit, because bAxisRotate is
                    // false. Every axis is then turned here by the same one-degree rule, without
                    // RedrawAxisDependents.
                    if(bAzimuthRotationHandled && m_axisRotateAction==PolarAxisRotateAction.RotateAll) {
                        foreach(AxisPolar ax in m_listAxesPolar) {
                            ax.m_dAngleOriginUI+=(bZoomIn^ax.m_bReversed) ? 1 : -1;
                            ax.OH=MathRoutines.DegreesAsRadians(ax.m_dAngleOriginUI);
                            ax.G=true;
                        }
                        SAC();
                        TAC();
                        return true;
                    }
                    if(!bAzimuthRotationHandled) {
                        // PanAll and ZoomAll likewise only detect the hit inside the loop, then
                        // apply to every axis.
                        if(bAxisZoomHandled) {
                            if(m_axisMouseWheelAction==AxisMouseWheelAction.PanAll) {
                                foreach(AxisPolar ax in m_listAxesPolar) {
                                    PanAxis(bZoomIn,ax);
                                }
                                SAC();
                                TAC();

                                return true;
                            }
                            if(m_axisMouseWheelAction==AxisMouseWheelAction.ZoomAll) {
                                foreach(AxisPolar ax in m_listAxesPolar) {
                                    ZoomAxis(bZoomIn,ax,pixelX,pixelY);
                                }
                                SAC();
                                TAC();

                                return true;
                            }
                        }
                    }
                    // Covers a single Rotate, Pan or Zoom. When no axis was hit, false is returned
                    // and the wheel event is left unhandled.
                    if(bAzimuthRotationHandled || bAxisZoomHandled) {
                        SAC();
                        TAC();

                        return true;
                    }
                }

                #endregion
            }
            return false;
        }

        #region zoomAndPan related code

        /// <summary>
        /// Shifts the amplitude range by 1% of its width while keeping the width. For example, min
        /// 0 and max 100 become 1..101 when zooming in and -1..99 when zooming out. A zero-width
        /// range stays where it is.
        /// </summary>
        private void PanAxis(bool bZoomIn,AxisPolar ax) {
            int step = bZoomIn ? 1 : -1;
            double amplMin, amplMax, amplRange;

            amplMax = ax.m_dMaxAmplitude;
            amplMin = ax.m_dMinAmplitude;
            amplRange = amplMax - amplMin;

            amplMin = amplMin + step*amplRange/100;
            amplMax = amplMin + amplRange;
            ax.SetRange(amplMin,amplMax);
        }
        /// <summary>
        /// Mouse wheel zooming around the mouse position.
        /// </summary>
        /// <param name="bZoomIn">True if zooming in</param>
        /// <param name="ax">Axis where the zoom is done</param>
        /// <param name="pixelX">X coordinate of the mouse</param>
        /// <param name="pixelY">Y coordinate of the mouse</param>
        private void ZoomAxis(bool bZoomIn, AxisPolar ax, int pixelX, int pixelY) {
            // The new width is the old width divided by zoomFactor when zooming in, or multiplied
            // when zooming out. x is 1 at the inner circle and 0 at radius IH/2, and the range
            // puts step*(1-x) below MouseY and step*x above. Example: IH 200, inner 0%, pointer 25
            // px from centre gives x=0.75; width 100 zoomed in gives step≈90.9, so MouseY 50
            // yields about 27.3..118.2.
            double centerX = ax.m_drawCenter.X;
            double centerY = ax.m_drawCenter.Y;
            double maxR = ax.IH / 2.0;
            double innerValue = ax.m_innerCircleRadiusPercentage * maxR / 100.0;
            double deltaX = centerX - pixelX;
            double deltaY = centerY - pixelY;
            double distance = Math.Sqrt(Math.Pow(deltaX,2) + Math.Pow(deltaY,2));

            // One factor per wheel event, whatever Delta's magnitude; the float literal widens to
            // a double close to 1.1.
            double zoomFactor = 1.1f;
            
            double amplRange = ax.m_dMaxAmplitude - ax.m_dMinAmplitude;
            //when zooming in amplitude range is shrinking
            double step = bZoomIn ? amplRange / zoomFactor : amplRange * zoomFactor;
            double MouseX, MouseY;

            // CWB yields MouseX and MouseY from the pixel and maxR. Only MouseY is used, as the
            // anchor the new range is placed around.
            ax.CWB(pixelX,pixelY,maxR,out MouseX,out MouseY);

            //keep the value under the mouse at the same position in the zoomed range
            double x;

            // WO is raised under a lock on B.XN for the SetRange call and lowered again
            // afterwards. It is the same field MouseMoved sets to -1 while changing highlights.
            lock(this.B.XN) {
                this.B.WO++;
            }

            x = ((maxR - distance) / (maxR - innerValue));
            ax.SetRange(MouseY - step * (1 - x), MouseY + step * x);

            lock(this.B.XN) {
                this.B.WO--;
            }
        }
        #endregion

        /// <summary>
        /// Tests the mouse position against the polar graph circle.
        /// </summary>
        /// <param name="x">mouse x position in view coordinates</param>
        /// <param name="y">mouse y position in view coordinates</param>
        protected override bool MouseOverGraph(int x, int y) {
            if(this.A==null) return true;

            PointFloat ptCenter=GetCenterPoint(GetAvailWidth(),GetAvailHeight());
            int iDiameter=0;
            int availHeight=GetAvailHeight(),availWidth=GetAvailWidth();

            // Half of the smaller available side, by integer division; for example, 560 x 361
            // gives 180.
            if(availHeight<availWidth)iDiameter=availHeight/2;
            else iDiameter=availWidth/2;

            // This returns true when the point is no farther from the center than that radius. When A
            // is null, it returns true without testing.
            return(iDiameter>=AxisPolar.JWB(ptCenter,new PointFloat(x,y)))?true:false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Needs B to be set. With PM=400, QM=600 and the default margins the result is X=20, Y=30,
        /// width 560, height 360. The size goes negative when the margins exceed PM or QM.
        /// </summary>
        public Rectangle GetMarginsRect() {
            Rectangle rect=new Rectangle();
            rect.X=m_iMarginLeft;
            rect.Y=m_iMarginTop;
            rect.Height=this.B.PM - m_iMarginTop - m_iMarginBottom;
            rect.Width=this.B.QM - m_iMarginLeft - m_iMarginRight;

            return rect;
        }

        /// <summary>
        /// Collects the line series and then the area series whose EB is the given axis, compared
        /// by reference.
        /// </summary>
        internal List<SeriesBasePolar> NED(AxisPolar axis) {

            List<SeriesBasePolar> s=new List<SeriesBasePolar>();
            foreach(SeriesBasePolar ss in this.m_listPolarLineSeries) {

                if(ss.EB==axis) {
                    s.Add(ss);
                }

            }

            foreach(SeriesBasePolar ss in this.m_listAreaSeriesPolar) {

                if(ss.EB==axis) {
                    s.Add(ss);
                }

            }

            return s;
        }

        /// <summary>
        /// Calls CQB on every axis and every sector, skipping a null list; series are left to TAC.
        /// </summary>
        internal void SAC() {

            if(this.m_listAxesPolar!=null) {
                foreach(AxisPolar item in this.m_listAxesPolar) {
                    item.CQB();
                }
            }
            if(this.m_listSectors!=null) {
                foreach(Sector item in this.m_listSectors) {
                    item.CQB();
                }
            }

        }

        /// <summary>
        /// Calls CQB on every line series and then every area series, in GetAllPolarSeries order.
        /// </summary>
        internal void TAC() {

            List<SeriesBasePolar> series=GetAllPolarSeries();

            foreach(SeriesBasePolar item in series) {
                item.CQB();
            }

        }

        /// <summary>
        /// Calls CQB on every annotation only. The list is never null here because its setter
        /// replaces null with an empty list.
        /// </summary>
        internal void OED() {

            foreach(AnnotationPolar item in this.m_listAnnotations) {
                item.CQB();
            }

        }

        /// <summary>
        /// Calls CQB on the annotations, series and sectors whose EB is the given axis. The axis
        /// itself and the event markers are not included.
        /// </summary>
        private void RedrawAxisDependents(AxisPolar axis) {

            foreach(AnnotationPolar item in this.m_listAnnotations) {
                if(item.EB==axis) {
                    item.CQB();
                }
            }

            {
                List<SeriesBasePolar> series=GetAllPolarSeries();

                foreach(SeriesBasePolar item in series) {
                    if(item.EB==axis) {
                        item.CQB();
                    }
                }

                foreach(Sector item in this.m_listSectors) {
                    if(item.EB==axis) {
                        item.CQB();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// The base is disposed first. Only the fill reference is set to null; the lists and the
        /// legend box keep their references after their items are disposed.
        /// </summary>
        public override void Dispose() {
            base.Dispose();

            if(m_fillGraph != null) { 
                m_fillGraph.Dispose();
                m_fillGraph = null;
            }
            if(m_listAnnotations!=null) {
                foreach(AnnotationPolar item in m_listAnnotations) {
                    item.Dispose();
                }
            }
            if(m_listAreaSeriesPolar!=null) {
                foreach(AreaSeriesPolar item in m_listAreaSeriesPolar) {
                    item.Dispose();
                }
            }
            if(m_listPolarAxesEventMarkers!=null) {
                foreach(PolarEventMarker item in m_listPolarAxesEventMarkers) {
                    item.Dispose();
                }
            }
            if(m_listPolarLineSeries!=null) {
                foreach(PointLineSeriesPolar item in m_listPolarLineSeries) {
                    item.Dispose();
                }
            }
            if(m_listSectors!=null) {
                foreach(Sector item in m_listSectors) {
                    item.Dispose();
                }
            }
            if(m_listAnnotations!=null) {
                foreach(AnnotationPolar item in m_listAnnotations) {
                    item.Dispose();
                }
            }
            if(m_listAxesPolar!=null) {
                foreach(AxisPolar item in m_listAxesPolar) {
                    item.Dispose();
                }
            }
            if(m_legendBox!=null) {
                 m_legendBox.Dispose();
            }
        }

        protected override void HandleDeserialization() {
            base.HandleDeserialization();

            //[NonSerialized] lists are null after deserialization
            WMB=new List<global::A.GH>();
            VMB=new List<global::A.GH>();
            // CLB is recreated here too, alongside the view's own two lists.
            CLB=new List<global::A.GH>();
        }

        /// <summary>
        /// Child property changed.
        /// </summary>
        /// <param name="relayer">First level child who relayed the event.</param>
        /// <param name="source">object who actually had the changes, same as 'relayer' if not relayed event</param>
        /// <param name="flags">Change flags.</param>
        /// <param name="param">Additional parameter of the change.</param>
        public override void ChildPropertyChanged(object relayer,object source,uint flags,string param) {
            // The relayer's type picks the targeted update. A series gets CQB when its title is
            // the source or when the switch or data-changed flag is set. A sector gets CQB only on
            // the switch flag.
            if(relayer is SeriesBasePolar) {
                if(source is PolarSeriesTitle || (flags & FlagSeriesSwitch) == FlagSeriesSwitch)
                    ((SeriesBasePolar)relayer).CQB();
                else if((flags & FlagSeriesDataChanged) == FlagSeriesDataChanged)
                    ((SeriesBasePolar)relayer).CQB();
            } else if(relayer is Sector) {
                if(((flags & FlagSeriesSwitch) == FlagSeriesSwitch))
                    ((Sector)relayer).CQB();
            } else if(relayer is AxisPolar&&((flags & FlagAxisChanged) == FlagAxisChanged)) {
                ((AxisPolar)relayer).CQB();
                // After an AxisChanged notice from an axis, that axis and every annotation, sector
                // and series whose EB is the axis get CQB. Event markers are not included.
                foreach(AnnotationPolar annotation in m_listAnnotations) {
                    if(annotation.EB==relayer) annotation.CQB();
                }
                foreach(Sector sec in m_listSectors) {
                    if(sec.EB==relayer) sec.CQB();
                }
                foreach(PointLineSeriesPolar series in m_listPolarLineSeries) {
                    if(series.EB==relayer) series.CQB();
                }
                foreach(AreaSeriesPolar series in m_listAreaSeriesPolar) {
                    if(series.EB==relayer) series.CQB();
                }
            }else if(relayer is AnnotationPolar) {
                var annotation=(AnnotationPolar)relayer;

                //cascading axis zoom lock options
                if((flags & FlagAxisRangeChanged) == FlagAxisRangeChanged) {
                    // A range change from an annotation goes to MBD with the annotation, the
                    // parameter and this view. Any other annotation change only gets CQB.
                    MBD(annotation, param, this);
                } else {
                    ((AnnotationPolar)relayer).CQB();
                }
            }
            // Then come list-wide refreshes. AxisReconfigured runs JRB, TAC, OED and SAC;
            // otherwise SeriesListChanged runs JRB and TAC. When both flags are set, only the
            // first branch runs, and it already includes the second's calls.
            if((flags & FlagAxisReconfigured) == FlagAxisReconfigured) {
                JRB();
                TAC();
                OED();
                SAC();
            } else if((flags & FlagSeriesListChanged) == FlagSeriesListChanged) {
                JRB();
                TAC();
            }
            //axis title changes update the legend box too
            if(source is PolarAxisTitle) {
                // The added bit is also passed to the base at the end, not only used by the check
                // below.
                flags|=FlagLegendBoxChanged;
            }

            if((flags & FlagLegendBoxChanged) == FlagLegendBoxChanged 
                || (flags & FlagAllowForDeserialization) == FlagAllowForDeserialization
                ) {
                //update legend box items when series titles are changing
                foreach(SeriesBasePolar item in GetAllPolarSeries()) {
                    // Legend or deserialization changes call RQB on every series and every sector,
                    // the same work JRB does.
                    item.RQB();
                }
                foreach(Sector item in this.m_listSectors) {
                    item.RQB();
                }
            }

            // SDD refreshes all six count snapshots; any difference adds one more JRB.
            if(SDD()) {
                JRB();
            }

            // The base always receives this view as relayer, whichever child relayed the change.
            base.ChildPropertyChanged(this,source,flags,param);
        }

        public override string ToString() {
            return global::A.TI.B(42374);
        }

        /// <summary>
        /// Sets the owners of the sub nodes.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode) {
            // Series whose points came from the designer randomizer are cleared when A is set and
            // B.ICC() returns false. modified is the OR of every child's result, so a single child
            // reporting a change makes the whole call return true.
            bool modified=base.SetSubNodeOwners(ownerNode);

            if(this.A!=null && !this.B.ICC()) {
                List<SeriesBasePolar> list = GetAllPolarSeries();
                foreach(SeriesBasePolar item in list) {
                    if(item.m_bPointsCreatedByDesignerRandomizer) {
                        item.Clear();
                    }
                }
            }

            if(m_fillGraph != null) {
                modified|=m_fillGraph.SetSubNodeOwners(this);
            }

            foreach(AxisPolar item in m_listAxesPolar) {
                modified|=item.SetSubNodeOwners(this);
            }

            foreach(AreaSeriesPolar item in m_listAreaSeriesPolar) {
                modified|=item.SetSubNodeOwners(this);
            }

            foreach(PolarEventMarker item in m_listPolarAxesEventMarkers) {
                modified|=item.SetSubNodeOwners(this);
            }

            foreach(PointLineSeriesPolar item in m_listPolarLineSeries) {
                modified|=item.SetSubNodeOwners(this);
            }

            foreach(Sector item in m_listSectors) {
                modified|=item.SetSubNodeOwners(this);
            }

            foreach(AnnotationPolar item in m_listAnnotations) {
                modified|=item.SetSubNodeOwners(this);
            }

            if(m_legendBox!=null) {
                modified|=m_legendBox.SetSubNodeOwners(this);
            }

            // An axis count change runs SAC and forces modified to true. Sector and series count
            // changes run TAC and leave modified as it is. In each case JRB runs only when the
            // legend box exists and is visible, and the snapshot is updated so the same change
            // fires once.
            if(m_listAxesPolar.Count!=m_iPreviousTimerAxisCount) {
                SAC();
                if(m_legendBox!=null&&m_legendBox.m_bVisible) {
                    JRB();
                }
                modified=true;
                m_iPreviousTimerAxisCount=m_listAxesPolar.Count;
            }

            if(m_listSectors.Count!=m_iPreviousTimerSectorCount) {
                TAC();
                if(m_legendBox!=null&&m_legendBox.m_bVisible) {
                    JRB();
                }
                m_iPreviousTimerSectorCount=m_listSectors.Count;
            }

            int iPolarSeriesCounter=GetAllPolarSeries().Count;
            if(iPolarSeriesCounter!=m_iPreviousTimerSeriesCount) {
                TAC();
                if(m_legendBox!=null&&m_legendBox.m_bVisible) {
                    JRB();
                }
                m_iPreviousTimerSeriesCount=iPolarSeriesCounter;
            }
            return modified;
        }

        /// <summary>
        /// Checks every list rather than stopping at the first difference, so one call brings all
        /// six snapshots up to date. For example, adding one sector and one annotation makes it
        /// return true once, and the next call returns false.
        /// </summary>
        internal bool SDD() {

            bool modified=false;
            //amount of axes changed ?
            if(this.m_iAxisCount!=m_listAxesPolar.Count) {
                modified=true;
                this.m_iAxisCount=m_listAxesPolar.Count;
            }
            //areaSeries changed ?
            if(this.m_iAreaSeriesCount!=this.m_listAreaSeriesPolar.Count) {
                modified=true;
                this.m_iAreaSeriesCount=this.m_listAreaSeriesPolar.Count;
            }
            //lineSeries changed ?
            if(this.m_iLineSeriesCount!=this.m_listPolarLineSeries.Count) {
                modified=true;
                this.m_iLineSeriesCount=this.m_listPolarLineSeries.Count;
            }
            //sectors changed ?
            if(this.m_iSectorCount!=this.m_listSectors.Count) {
                modified=true;
                this.m_iSectorCount=this.m_listSectors.Count;
            }
            //event marker changed ?
            if(this.m_iMarkerCount!=this.m_listPolarAxesEventMarkers.Count) {
                modified=true;
                this.m_iMarkerCount=this.m_listPolarAxesEventMarkers.Count;
            }
            //amount of annotations changed ?
            if(this.m_iAnnotationCount!=this.m_listAnnotations.Count) {
                modified=true;
                this.m_iAnnotationCount=this.m_listAnnotations.Count;
            }
            return modified;
        }
    }
}
