/*
 * Defines one slice of a 3D pie or donut chart. Each public setting is a WPF dependency property
 * whose change callback copies the new value into an internal field and marks the slice changed
 * with AddChangedFlags. UpdateGeometry turns the slice's share of the owner's value sum into start
 * and end angles, and DGC builds the mesh, label anchors and explode offset from them. Mouse
 * handling stores the pick ray in ProcessMouseEvents so that IsMouseOver can later intersect it
 * with the triangles of the built mesh. The owner link, mesh model and hit-test state are not
 * serialized and are recreated after deserialization or when an owner is assigned.
 */
namespace Arction.Wpf.Charting.Views.ViewPie3D
{
    using System;
    using System.ComponentModel;

    using SharpDX;

    using Arction.Wpf.Charting.Titles;
    using Arction.Wpf.Charting.TypeConverters;

    using DrawRoutines = A.XF;
    using PrimitiveContainer = A.DJ;
    using PrimitivesModel = A.SF;
    using ScreenRectangle = A.HI;
    using CachedRenderData = A.XI;

    /// <summary>
    /// Pie slice.
    /// </summary>
    [Serializable]
    [Description("Pie slice.")]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    public partial class PieSlice : MouseItemBase
    {
        /// <summary>
        /// Identifies the Title dependency property. 
        /// </summary>
        public static readonly System.Windows.DependencyProperty TitleProperty = System.Windows.DependencyProperty.Register(Strings.Pie3D_Title, typeof(SeriesTitle3D), typeof(PieSlice), new System.Windows.PropertyMetadata(null, new System.Windows.PropertyChangedCallback(TitleChanged)));

        /// <summary>
        /// Pie slice title.
        /// </summary>
        [Description("Pie slice title.")]
        public SeriesTitle3D Title
        {
            get
            {
                return (Arction.Wpf.Charting.Titles.SeriesTitle3D)this.GetValue(PieSlice.TitleProperty);
            }
            set
            {
                this.SetValue(PieSlice.TitleProperty, value);
            }
        }
        /// <summary>
        /// Ignores the call when the new title is the very instance already cached, which happens
        /// whenever SetDefaultProperties pushes its own title into the property. Otherwise SetTitle
        /// rebinds or replaces the title and flag 1024 marks the slice changed.
        /// </summary>
        internal static void TitleChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            var q = (Arction.Wpf.Charting.Views.ViewPie3D.PieSlice)d;
            var val = (Arction.Wpf.Charting.Titles.SeriesTitle3D)e.NewValue;
            if (q.m_title == val)
                return;
            // A null value is not kept: SetTitle builds a fresh default title and writes it back
            // into TitleProperty, so the property ends up holding that default rather than null.
            q.SetTitle(val);
            q.AddChangedFlags(1024u);
        }

        #region Internal
        /// <summary>
        /// Cached copy of TitleProperty that the rest of the class reads directly; after
        /// InitializeSlice or SetTitle it holds a title object.
        /// </summary>
        internal SeriesTitle3D m_title;
        /// <summary>
        /// For a non-null title, SetSubNodeOwners points it at this slice as owner; for null, the
        /// default title is rebuilt instead.
        /// </summary>
        private void SetTitle(SeriesTitle3D tit)
        {
            m_title = tit;

            if (m_title != null)
                m_title.SetSubNodeOwners(this);
            else
                SetDefaultProperties();
        }
        #endregion

        /// <summary>
        /// Identifies the TitleAlignment dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty TitleAlignmentProperty = System.Windows.DependencyProperty.Register(Strings.Pie3D_TitleAlignment, typeof(AlignmentPie3DTitle), typeof(PieSlice), new System.Windows.PropertyMetadata(AlignmentPie3DTitle.Center, new System.Windows.PropertyChangedCallback(TitleAlignmentChanged)));

        /// <summary>
        /// Name alignment.
        /// </summary>
        [System.ComponentModel.DefaultValue(AlignmentPie3DTitle.Center)]
        [Description("Name alignment.")]
        public AlignmentPie3DTitle TitleAlignment
        {
            get
            {
                return (AlignmentPie3DTitle)this.GetValue(PieSlice.TitleAlignmentProperty);
            }
            set
            {
                this.SetValue(PieSlice.TitleAlignmentProperty, value);
            }
        }
        /// <summary>
        /// Same pattern as the other callbacks: an unchanged value returns early, so
        /// AddChangedFlags fires only on a real change.
        /// </summary>
        internal static void TitleAlignmentChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            var q = (Arction.Wpf.Charting.Views.ViewPie3D.PieSlice)d;
            var val = (AlignmentPie3DTitle)e.NewValue;
            if (q.m_titleAlign == val)
                return;
            q.m_titleAlign = val;
            q.AddChangedFlags(1024u);
        }

        #region Internal
        /// <summary>
        /// Cached alignment, changed only by TitleAlignmentChanged.
        /// </summary>
        internal AlignmentPie3DTitle m_titleAlign;
        #endregion

        /// <summary>
        /// Identifies the Color dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ColorProperty = System.Windows.DependencyProperty.Register(Strings.Pie3D_Color, typeof(System.Windows.Media.Color), typeof(PieSlice), new System.Windows.PropertyMetadata(System.Windows.Media.Colors.Green, ColorChanged));

        /// <summary>
        /// Pie slice color.
        /// </summary>
        [Description("Pie slice color.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "Green")]
        public System.Windows.Media.Color Color
        {
            get
            {
                return (System.Windows.Media.Color)this.GetValue(PieSlice.ColorProperty);
            }
            set
            {
                this.SetValue(PieSlice.ColorProperty, value);
            }
        }
        internal static void ColorChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            var q = (Arction.Wpf.Charting.Views.ViewPie3D.PieSlice)d;
            // The WPF color is converted to a System.Drawing color before comparing, because the
            // cached field and the mesh colour passed to the draw routines use the System.Drawing
            // type.
            var val = ConversionRoutines.getWFColor((System.Windows.Media.Color)e.NewValue);
            if (q.m_colorPie == val)
                return;
            q.m_colorPie = val;
            q.AddChangedFlags(1024u);
        }

        #region Internal
        /// <summary>
        /// Colour handed to the draw routines in DGC; starts Green to match the property default.
        /// </summary>
        internal System.Drawing.Color m_colorPie = System.Drawing.Color.Green;
        #endregion

        /// <summary>
        /// Identifies the Value dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ValueProperty = System.Windows.DependencyProperty.Register(Strings.Pie3D_Value, typeof(double), typeof(PieSlice), new System.Windows.PropertyMetadata((double)(0), new System.Windows.PropertyChangedCallback(ValueChanged)));

        /// <summary>
        /// Pie slice value.<br/>
        /// <strong>Default value</strong> is 0.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Pie slice value.")]
        public double Value
        {
            get
            {
                return (double)this.GetValue(PieSlice.ValueProperty);
            }
            set
            {
                this.SetValue(PieSlice.ValueProperty, value);
            }
        }
        /// <summary>
        /// Compares with the cached value first; on a change, the private one-argument SetValue
        /// stores it and asks the owner to recompute its sum.
        /// </summary>
        internal static void ValueChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            var q = (Arction.Wpf.Charting.Views.ViewPie3D.PieSlice)d;
            var val = (double)e.NewValue;
            if (q.m_dValue == val)
                return;
            // Resolves to the private SetValue(double) below, not DependencyObject.SetValue,
            // because only one argument is passed.
            q.SetValue(val);
            q.AddChangedFlags(1024u);
        }

        #region Internal
        /// <summary>
        /// Raw slice value; UpdateGeometry divides it by the owner's sum to get the slice's share
        /// of the full turn.
        /// </summary>
        internal double m_dValue;

        /// <summary>
        /// Marks the geometry stale and, when an owner is attached, has it update its value sum;
        /// with no owner only the field and the stale flag change.
        /// </summary>
        private void SetValue(double dVal)
        {
            m_dValue = dVal;
            m_bUpdateRequired = true;
            if (m_ownerView != null)
                m_ownerView.UpdateSum();
        }
        #endregion

        /// <summary>
        /// Identifies the ShowInLegendBox dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ShowInLegendBoxProperty = System.Windows.DependencyProperty.Register(Strings.Pie3D_ShowInLegendBox, typeof(bool), typeof(PieSlice), new System.Windows.PropertyMetadata(true, new System.Windows.PropertyChangedCallback(ShowInLegendBoxChanged)));

        /// <summary>
        /// Gets or sets if enlists the series title text in Legend box of the chart.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets if enlists the series title text in Legend box of the chart. This is a dependency property.")]
        [DefaultValue(true)]
        public bool ShowInLegendBox
        {
            get
            {
                return (bool)this.GetValue(PieSlice.ShowInLegendBoxProperty);
            }
            set
            {
                this.SetValue(PieSlice.ShowInLegendBoxProperty, value);
            }
        }
        internal static void ShowInLegendBoxChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            var q = (Arction.Wpf.Charting.Views.ViewPie3D.PieSlice)d;
            var val = (bool)e.NewValue;
            if (q.m_bShowInLegendBox == val)
                return;
            q.m_bShowInLegendBox = val;
            // Legend visibility raises flag 16 instead of the 1024 used by the slice's other
            // settings.
            q.AddChangedFlags(16u);
        }

        #region Internal
        /// <summary>
        /// Cached legend visibility; true matches the property default.
        /// </summary>
        internal bool m_bShowInLegendBox = true;
        #endregion

        /// <summary>
        /// Identifies the Explode dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ExplodeProperty = System.Windows.DependencyProperty.Register(Strings.Pie3D_Explode, typeof(bool), typeof(PieSlice), new System.Windows.PropertyMetadata(false, new System.Windows.PropertyChangedCallback(ExplodeChanged)));

        /// <summary>
        /// Expand slice a bit further from center.
        /// <br/>
        /// <strong>Default value</strong> is false.
        /// </summary>
        [DefaultValue(typeof(bool), "false")]
        [Description("Expand slice a bit further from center.")]
        public bool Explode
        {
            get
            {
                return (bool)this.GetValue(PieSlice.ExplodeProperty);
            }
            set
            {
                this.SetValue(PieSlice.ExplodeProperty, value);
            }
        }
        /// <summary>
        /// Only the flag is recorded here; the offset vector itself is computed in DGC, which reads
        /// this field.
        /// </summary>
        internal static void ExplodeChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            var q = (Arction.Wpf.Charting.Views.ViewPie3D.PieSlice)d;
            var val = (bool)e.NewValue;
            if (q.m_bExplode == val)
                return;
            q.m_bExplode = val;
            q.AddChangedFlags(1024u);
        }

        #region Internal
        /// <summary>
        /// Read by DGC to offset the slice and by the hit test to shift the pick ray.
        /// </summary>
        internal bool m_bExplode = false;
        #endregion

        /// <summary>
        /// Identifies the BlinkOnMouseOver dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty BlinkOnMouseOverProperty = System.Windows.DependencyProperty.Register(Strings.Pie3D_BlinkOnMouseOver, typeof(bool), typeof(PieSlice), new System.Windows.PropertyMetadata(false, new System.Windows.PropertyChangedCallback(BlinkOnMouseOverChanged)));

        /// <summary>
        /// Blinks the series color when mouse is over it.
        /// </summary>
        [Description("Blinks the series color when mouse is over it.")]
        [DefaultValue(false)]
        public bool BlinkOnMouseOver
        {
            get
            {
                return (bool)this.GetValue(PieSlice.BlinkOnMouseOverProperty);
            }
            set
            {
                this.SetValue(PieSlice.BlinkOnMouseOverProperty, value);
            }
        }
        internal static void BlinkOnMouseOverChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            var q = (Arction.Wpf.Charting.Views.ViewPie3D.PieSlice)d;
            var val = (bool)e.NewValue;
            if (q.m_bBlinkOnMouseOver == val)
                return;
            q.m_bBlinkOnMouseOver = val;
            q.AddChangedFlags(1024u);
        }
        #region Internal
        /// <summary>
        /// Cached copy of BlinkOnMouseOver, changed only by its callback.
        /// </summary>
        internal bool m_bBlinkOnMouseOver = false;
        #endregion

        #region Internal
        /// <summary>
        /// Returned by IsHighlighted.
        /// </summary>
        [NonSerialized]
        internal bool m_bIsMouseOver = false;
        /// <summary>
        /// Highlight state set and cleared by SetHighlight and RemoveHighlight, which notify only
        /// when it flips.
        /// </summary>
        [NonSerialized]
        internal bool m_bHighlight;
        /// <summary>
        /// Owning view, set by the five-argument constructor or by the first SetSubNodeOwners call
        /// with another node; UpdateGeometry, DGC and the hit test dereference it.
        /// </summary>
        [NonSerialized]
        private ViewPie3D m_ownerView;
        /// <summary>
        /// Point where the pick ray meets the plane of the last nearer hit triangle, written by
        /// ActuallyCalculateDistance.
        /// </summary>
        [NonSerialized]
        internal Vector3 m_colVector;
        /// <summary>
        /// Legend box proxy for the slice; it is not serialized, so OnDeserialized recreates it.
        /// </summary>
        [NonSerialized]
        internal LegendBoxMouseObject m_legendBoxMouseObject;
        [NonSerialized]
        internal bool m_bMouseOverLegendBoxSeriesTitle;
        /// <summary>
        /// Set to null by DGC every time the geometry is rebuilt.
        /// </summary>
        [NonSerialized]
        internal CachedRenderData m_cachedRenderData;
        /// <summary>
        /// Holds the mesh containers that DGC fills; the main container is the one the hit test
        /// walks.
        /// </summary>
        [NonSerialized]
        internal PrimitivesModel m_primitivesModel;
        [NonSerialized]
        internal bool m_bDrawn;
        /// <summary>
        /// Pick ray saved by ProcessMouseEvents for the later IsMouseOver call.
        /// </summary>
        [NonSerialized]
        private Ray m_mouseRay;
        /// <summary>
        /// -1 means no hit; otherwise the distance from the camera look-at target to the last hit
        /// point.
        /// </summary>
        internal float m_fMouseCollisionDistance = -1f;
        /// <summary>
        /// Explode displacement in model space; DGC updates it only when Explode is on, so it keeps
        /// its last value while off.
        /// </summary>
        [NonSerialized]
        internal Vector3 m_exVector = new Vector3(0, 0, 0);
        /// <summary>
        /// Inner label anchor along the slice's mid angle: the middle of the ring for donuts, half
        /// the radius for pies.
        /// </summary>
        [NonSerialized]
        internal Vector3 m_labelPosition = new Vector3(0, 0, 0);
        /// <summary>
        /// Outer label anchor at 1.2 times the radius plus any explode offset, along the mid angle.
        /// </summary>
        [NonSerialized]
        internal Vector3 m_outerLabelPosition = new Vector3(0, 0, 0);
        /// <summary>
        /// Set true when the value or owners change, cleared by DGC once the geometry is rebuilt.
        /// </summary>
        [NonSerialized]
        internal bool m_bUpdateRequired = true;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a slice with a default title, an empty mesh model and no owner view.
        /// </summary>
        public PieSlice()
        {
            InitializeSlice();
        }

        /// <summary>
        /// The fields are assigned before the SetCurrentValue calls, so the change callbacks then
        /// find equal cached values and return without raising flags or calling UpdateSum. When
        /// addToOwner is true the slice joins the owner's Values before its colour field is set.
        /// </summary>
        public PieSlice(string title, System.Windows.Media.Color color, double value, ViewPie3D owner, bool addToOwner)
            : base(owner)
        {
            InitializeSlice();
            m_title.m_strTitleText = title;
            m_dValue = value;
            m_ownerView = owner;
            if (addToOwner && m_ownerView != null) m_ownerView.Values.Add(this);
            m_colorPie = ConversionRoutines.getWFColor(color);

            // Pushes the already-set fields into the dependency properties so the public getters
            // return the same values.
            m_title.SetCurrentValue(SeriesTitle3D.TextProperty, m_title.m_strTitleText);
            this.SetCurrentValue(ColorProperty, color);
            this.SetCurrentValue(ValueProperty, this.m_dValue);
        }
        #endregion

        /// <summary>
        /// Returns a new default slice for Freezable cloning.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            return new PieSlice();
        }

        /// <summary>
        /// Builds the default title first, then the primitives model and the legend box proxy, both
        /// of which receive this slice.
        /// </summary>
        private void InitializeSlice()
        {
            SetDefaultProperties();
            m_primitivesModel = new PrimitivesModel(this);
            m_legendBoxMouseObject = new LegendBoxMouseObject(this);
        }

        /// <summary>
        /// Lets a slice stand in wherever a LegendBoxMouseObject is expected by returning its
        /// proxy.
        /// </summary>
        public static implicit operator LegendBoxMouseObject(PieSlice s)
        {
            return s.m_legendBoxMouseObject;
        }

        #region implementation of IHighlightable

        /// <summary>
        /// Reports the mouse-over state, not the m_bHighlight flag that SetHighlight sets.
        /// </summary>
        public virtual bool IsHighlighted()
        {
            return m_bIsMouseOver;
        }

        /// <summary>
        /// Raises ChildPropertyChanged with flag 32 only on the false-to-true transition, so
        /// repeated calls notify once.
        /// </summary>
        public void SetHighlight()
        {
            bool bOldHighlight = m_bHighlight;
            m_bHighlight = true;
            if (!bOldHighlight)
                this.ChildPropertyChanged(this, this, 32u, "");
        }

        /// <summary>
        /// Notifies with flag 32 only on the true-to-false transition.
        /// </summary>
        public void RemoveHighlight()
        {
            bool bOldHighlight = m_bHighlight;
            m_bHighlight = false;
            if (bOldHighlight)
                this.ChildPropertyChanged(this, this, 32u, "");
        }
        #endregion

        /// <summary>
        /// Builds a new SeriesTitle3D with the text "Pie Slice", white, visible, in a size 12
        /// generic sans-serif regular font, and mirrors each field into the title's dependency
        /// properties. Writing the title back into TitleProperty triggers TitleChanged, which sees
        /// the same instance and returns early, so no change flag is raised here.
        /// </summary>
        private void SetDefaultProperties()
        {
            //This function is for Title's defaults only.
            m_title = new SeriesTitle3D(this);
            m_title.m_strTitleText = "Pie Slice";
            m_title.m_color = System.Drawing.Color.White;
            m_title.m_bVisible = true;
            m_title.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 12D, System.Drawing.FontStyle.Regular);
            m_title.m_font.SetSubNodeOwners(this);

            m_title.SetCurrentValue(SeriesTitle3D.TextProperty, m_title.m_strTitleText);
            m_title.SetCurrentValue(SeriesTitle3D.FontProperty, m_title.m_font);
            m_title.SetCurrentValue(SeriesTitle3D.ColorProperty, ConversionRoutines.getWPFColor(m_title.m_color));
            m_title.SetCurrentValue(SeriesTitle3D.VisibleProperty, m_title.m_bVisible);

            //Set the properties of owner class corresponding to the default values.
            this.SetCurrentValue(TitleProperty, m_title);
        }

        /// <summary>
        /// dPrecedingValues is the value total placed before this slice. start = 2π·preceding/sum
        /// plus the owner's start angle converted from degrees, and end = start + 2π·value/sum.
        /// Example: sum 100, preceding 25, value 25 and start angle 90° give start π and end 1.5π.
        /// A zero sum makes the divisions yield infinity or NaN.
        /// </summary>
        internal void UpdateGeometry(double dPrecedingValues)
        {
            double dSum = m_ownerView.m_dValueSum;
            double dStartAngle = 2.0 * Math.PI * dPrecedingValues / dSum + MathRoutines.DegreesAsRadians(m_ownerView.m_dStartAngle);
            double dEndAngle = 2.0 * Math.PI * m_dValue / dSum + dStartAngle;

            // The owner's dimensions are passed as width, height (thickness) and depth.
            DGC(dStartAngle, dEndAngle, m_ownerView.m_dimensions.m_fX, m_ownerView.m_dimensions.m_fY, m_ownerView.m_dimensions.m_fZ);
        }

        /// <summary>
        /// Builds the slice's geometry between the two angles (radians) for a pie of the given width, height
        /// (thickness) and depth, and keeps the angles.
        /// </summary>
        internal void DGC(double dStartAngle, double dEndAngle, double dWidth, double dHeight, double dDepth)
        {
            // Clears the stale flag and drops cached render data first, so data prepared for the
            // old angles is discarded on every rebuild.
            m_bUpdateRequired = false;
            m_cachedRenderData = null;
            AngleStart = dStartAngle;
            AngleEnd = dEndAngle;

            // Radius is the smaller of half the width and half the depth: width 100 and depth 80
            // give 40.
            float fRadius = (float)dWidth / 2f;
            fRadius = Math.Min(fRadius, (float)dDepth / 2f);
            float fHeight = (float)dHeight;

            // One segment per whole degree of sweep, truncated: a quarter turn gives 90, and a
            // sweep under one degree gives 0, which is raised to 1.
            int iSlices = (int)((dEndAngle - dStartAngle) / (2.0 * Math.PI) * 360.0);
            if (iSlices < 1)
                iSlices = 1;

            // Rounding is the owner's percentage applied to half the height: height 20 at 50
            // percent gives 5.
            float fRounding = (float)(fHeight * m_ownerView.m_dRoundingPercentage / 200.0);
            float fMidAngle = (float)(dStartAngle + dEndAngle) / 2f;
            // Rotation about Y by the mid angle places the explode vector and both label anchors
            // on the slice's bisector.
            Matrix rotation = Matrix.RotationY(fMidAngle);
            // Example: radius 40 with a 50 percent donut hole gives inner radius 20 and half ring
            // 10, so the donut label sits at 30, midway across the ring.
            float fInnerRadius = (float)(fRadius * m_ownerView.m_dDonutInnerPercent / 100.0);
            float fHalfRing = (fRadius - fInnerRadius) / 2f;

            float fExplodeOffset = 0f;
            if (m_bExplode)
            {
                // The offset is a percentage of the radius, so 10 percent of 40 moves the slice 4
                // units out.
                fExplodeOffset = (float)(fRadius * m_ownerView.m_dExplodePercent / 100.0);
                m_exVector = Vector3.TransformCoordinate(new Vector3(fExplodeOffset, 0, 0), rotation);
            }

            m_outerLabelPosition = Vector3.TransformCoordinate(new Vector3(fExplodeOffset + fRadius * 1.2f, 0, 0), rotation);
            if (m_ownerView.m_enumPieStyle == PieStyle3D.Donut)
                m_labelPosition = Vector3.TransformCoordinate(new Vector3(fExplodeOffset + fInnerRadius + fHalfRing, 0, 0), rotation);
            else
                m_labelPosition = Vector3.TransformCoordinate(new Vector3(fExplodeOffset + fRadius / 2f, 0, 0), rotation);

            // Only Donut and Pie build a mesh; for any other style the containers keep whatever
            // they held, although the cached render data was already cleared.
            switch (m_ownerView.m_enumPieStyle)
            {
                case PieStyle3D.Donut:
                    {
                        // Rounding is capped at half the ring width, which is 10 in the example
                        // above.
                        fRounding = Math.Min(fRounding, fHalfRing);
                        // The segment count grows with rounding: 5 gives 22, and zero rounding
                        // still gives 2.
                        int iRoundingSegments = (int)(fRounding * 4f) + 2;
                        // Returns the combined container and fills the top, side and bottom
                        // containers through out parameters.
                        m_primitivesModel.m_mainColumnPieContainer = DrawRoutines.CreateDonutSlice(fRadius, fInnerRadius, fHeight, fRounding, iSlices, iRoundingSegments, dStartAngle, dEndAngle, new Vector3(0, 0, 0), m_colorPie,
                            out m_primitivesModel.m_topContainer, out m_primitivesModel.m_sideContainer, out m_primitivesModel.m_bottomContainer);
                        BuildEngineDrawData(fRadius, fInnerRadius, fHeight, fRounding, iSlices, iRoundingSegments, dStartAngle, dEndAngle);
                        break;
                    }
                case PieStyle3D.Pie:
                    {
                        int iRoundingSegments = (int)(fRounding * 4f) + 2;
                        m_primitivesModel.m_mainColumnPieContainer = DrawRoutines.CreatePieSlice(fRadius, fHeight, fRounding, iSlices, iRoundingSegments, dStartAngle, dEndAngle, new Vector3(0, 0, 0), m_colorPie,
                            out m_primitivesModel.m_topContainer, out m_primitivesModel.m_sideContainer, out m_primitivesModel.m_bottomContainer);
                        // A pie passes inner radius 0 to the same engine builder the donut uses.
                        BuildEngineDrawData(fRadius, 0f, fHeight, fRounding, iSlices, iRoundingSegments, dStartAngle, dEndAngle);
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs after binary deserialization. The non-serialized legend proxy is rebuilt, and
        /// passing this slice as owner recreates the primitives model without taking itself as the
        /// owner view.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            m_legendBoxMouseObject = new LegendBoxMouseObject(this);
            this.SetSubNodeOwners(this);
        }

        [System.ComponentModel.Description("Set subnode owners.")]
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bRet = base.SetSubNodeOwners(ownerNode);
            if (m_primitivesModel == null)
                m_primitivesModel = new PrimitivesModel(this);
            if (m_ownerView == null && ownerNode != this)
            {
                m_ownerView = (ViewPie3D)ownerNode;
                return true;
            }
            bRet |= m_title.SetSubNodeOwners(this);
            m_bUpdateRequired |= bRet;
            return bRet;
        }

        internal virtual bool ProcessMouseEvents(System.Windows.Input.MouseEventArgs eventArgs, MouseEventType eventType, Ray ray, ScreenRectangle screenRect)
        {
            // IsMouseOver has only x and y, so it reads this ray; the ray is stored before the
            // base handling runs.
            m_mouseRay = ray; //This is required for MouseOver detection.
            return base.ProcessMouseEvents(eventArgs, eventType, screenRect, true, false);
        }

        /// <summary>
        /// Check if a given mouse location is on the series and if it is visible.
        /// </summary>
        /// <param name="x">x-coordinate of the mouse</param>
        /// <param name="y">y-coordinate of the mouse</param>
        public override bool IsMouseOver(int x, int y)
        {
            // x and y are forwarded, but the hit test uses only the stored ray, and the distance
            // output is discarded.
            float f = 0;
            return IsMouseOverForAPoint(x, y, m_mouseRay, out f);
        }
        #region Implementation
        /// <summary>
        /// Tests the ray against every triangle of the main mesh container and returns true when
        /// any is hit, giving the nearest hit's distance from the ray origin through
        /// fDistanceToAdjust (-1 when there is none). It returns false when mouse interaction is
        /// off or no mesh has been built.
        /// </summary>
        internal virtual bool IsMouseOverForAPoint(int x, int y, Ray ray, out float fDistanceToAdjust)
        {
            fDistanceToAdjust = -1f;
            m_fMouseCollisionDistance = fDistanceToAdjust;
            if (!m_bMouseInteraction)
                return false;

            // float.MaxValue means no hit yet; the final check compares against it.
            float fClosest = float.MaxValue;
            Vector3 t;
            float fTempDistance = 0;

            PrimitiveContainer prims = m_primitivesModel.m_mainColumnPieContainer;
            if (prims != null)
            {
                int maxIndex = 0;
                // Triangles whose first vertex point has a negative dot product with the camera
                // look-at target are skipped before the ray test.
                Vector3 center = m_ownerView.m_camera.m_lookAtTarget;
                Vector3 v3;

                //Use faster method with Index buffer if such is available.
                if (prims.indices != null)
                {
                    maxIndex = prims.indices.Length;
                    // Each consecutive triple of indices is one triangle; the int index buffer
                    // takes priority, then 16-bit indices, then unindexed vertices.
                    for (int i = 0; i < maxIndex; i = i + 3)
                    {
                        v3 = prims.datapoints[prims.indices[i]].point;
                        if (!((center.X * v3.X + center.Y * v3.Y + center.Z * v3.Z) < 0))
                        {
                            // The mesh vertices sit at the unexploded position, so when the slice
                            // is exploded the ray origin is shifted back by the explode vector
                            // instead of moving the triangles.
                            if (m_bExplode)
                            {
                                Vector3 v3_0 = new Vector3(-m_exVector.X, -m_exVector.Y, -m_exVector.Z);
                                Matrix mmm = SharpDX.Matrix.Translation(v3_0);
                                Vector3 ttt = Vector3.TransformCoordinate(ray.Position, mmm);
                                var nray = new Ray(ttt, ray.Direction);
                                if (nray.Intersects(ref prims.datapoints[prims.indices[i]].model, ref prims.datapoints[prims.indices[i + 1]].model, ref prims.datapoints[prims.indices[i + 2]].model, out t))
                                {
                                    fTempDistance = Vector3.Distance(ray.Position, t);
                                    // Only a nearer hit refreshes the collision point and
                                    // distance, so they end up describing the closest triangle.
                                    if (fTempDistance < fClosest)
                                    {
                                        Vector3 a = prims.datapoints[prims.indices[i]].model;
                                        Vector3 b = prims.datapoints[prims.indices[i + 1]].model;
                                        Vector3 c = prims.datapoints[prims.indices[i + 2]].model;
                                        ActuallyCalculateDistance(ref nray, ref a, ref b, ref c);
                                        fClosest = fTempDistance;
                                    }
                                }
                            }
                            else
                            {
                                if (ray.Intersects(ref prims.datapoints[prims.indices[i]].model, ref prims.datapoints[prims.indices[i + 1]].model, ref prims.datapoints[prims.indices[i + 2]].model, out t))
                                {
                                    fTempDistance = Vector3.Distance(ray.Position, t);
                                    if (fTempDistance < fClosest)
                                    {
                                        Vector3 a = prims.datapoints[prims.indices[i]].model;
                                        Vector3 b = prims.datapoints[prims.indices[i + 1]].model;
                                        Vector3 c = prims.datapoints[prims.indices[i + 2]].model;
                                        ActuallyCalculateDistance(ref ray, ref a, ref b, ref c);
                                        fClosest = fTempDistance;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (prims.shortIndices != null)
                {
                    // Same test as above, reading 16-bit indices.
                    maxIndex = prims.shortIndices.Length;
                    for (int i = 0; i < maxIndex; i = i + 3)
                    {
                        v3 = prims.datapoints[prims.shortIndices[i]].point;
                        if (!((center.X * v3.X + center.Y * v3.Y + center.Z * v3.Z) < 0))
                        {
                            if (m_bExplode)
                            {
                                Vector3 v3_0 = new Vector3(-m_exVector.X, -m_exVector.Y, -m_exVector.Z);
                                Matrix mmm = SharpDX.Matrix.Translation(v3_0);
                                Vector3 ttt = Vector3.TransformCoordinate(ray.Position, mmm);
                                var nray = new Ray(ttt, ray.Direction);
                                if (nray.Intersects(ref prims.datapoints[prims.shortIndices[i]].model, ref prims.datapoints[prims.shortIndices[i + 1]].model, ref prims.datapoints[prims.shortIndices[i + 2]].model, out t))
                                {
                                    fTempDistance = Vector3.Distance(ray.Position, t);
                                    if (fTempDistance < fClosest)
                                    {
                                        Vector3 a = prims.datapoints[prims.shortIndices[i]].model;
                                        Vector3 b = prims.datapoints[prims.shortIndices[i + 1]].model;
                                        Vector3 c = prims.datapoints[prims.shortIndices[i + 2]].model;
                                        ActuallyCalculateDistance(ref nray, ref a, ref b, ref c);
                                        fClosest = fTempDistance;
                                    }
                                }
                            }
                            else
                            {
                                // A slice that is not exploded tests the original ray directly.
                                if (ray.Intersects(ref prims.datapoints[prims.shortIndices[i]].model, ref prims.datapoints[prims.shortIndices[i + 1]].model, ref prims.datapoints[prims.shortIndices[i + 2]].model, out t))
                                {
                                    fTempDistance = Vector3.Distance(ray.Position, t);
                                    if (fTempDistance < fClosest)
                                    {
                                        Vector3 a = prims.datapoints[prims.shortIndices[i]].model;
                                        Vector3 b = prims.datapoints[prims.shortIndices[i + 1]].model;
                                        Vector3 c = prims.datapoints[prims.shortIndices[i + 2]].model;
                                        ActuallyCalculateDistance(ref ray, ref a, ref b, ref c);
                                        fClosest = fTempDistance;
                                    }
                                }
                            }
                        }
                    }
                }                
                else if (prims.datapoints != null && prims.stride == 0)
                {
                    // Used only when there is no index buffer and the stride is 0: vertices are
                    // read in groups of three as triangles.
                    maxIndex = prims.datapoints.Length;
                    for (int i = 0; i < maxIndex; i = i + 3)
                    {
                        v3 = prims.datapoints[i].point;
                        if (!((center.X * v3.X + center.Y * v3.Y + center.Z * v3.Z) < 0))
                        {
                            if (m_bExplode)
                            {
                                Vector3 v3_0 = new Vector3(-m_exVector.X, -m_exVector.Y, -m_exVector.Z);
                                Matrix mmm = SharpDX.Matrix.Translation(v3_0);
                                Vector3 ttt = Vector3.TransformCoordinate(ray.Position, mmm);
                                var nray = new Ray(ttt, ray.Direction);
                                if (nray.Intersects(ref prims.datapoints[i].model, ref prims.datapoints[i + 1].model, ref prims.datapoints[i + 2].model, out t))
                                {
                                    fTempDistance = Vector3.Distance(ray.Position, t);
                                    if (fTempDistance < fClosest)
                                    {
                                        Vector3 a = prims.datapoints[i].model;
                                        Vector3 b = prims.datapoints[i + 1].model;
                                        Vector3 c = prims.datapoints[i + 2].model;
                                        ActuallyCalculateDistance(ref nray, ref a, ref b, ref c);
                                        fClosest = fTempDistance;
                                    }
                                }
                            }
                            else
                            {
                                if (ray.Intersects(ref prims.datapoints[i].model, ref prims.datapoints[i + 1].model, ref prims.datapoints[i + 2].model, out t))
                                {
                                    fTempDistance = Vector3.Distance(ray.Position, t);
                                    if (fTempDistance < fClosest)
                                    {
                                        Vector3 a = prims.datapoints[i].model;
                                        Vector3 b = prims.datapoints[i + 1].model;
                                        Vector3 c = prims.datapoints[i + 2].model;
                                        ActuallyCalculateDistance(ref ray, ref a, ref b, ref c);
                                        fClosest = fTempDistance;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Any hit leaves fClosest below MaxValue.
            if (fClosest < float.MaxValue)
            {
                fDistanceToAdjust = fClosest;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Intersects the ray with the plane through the hit triangle, stores the point in
        /// m_colVector, and sets m_fMouseCollisionDistance to the distance from the look-at target
        /// to that point. The three distances are computed identically, so their mean equals that
        /// single distance.
        /// </summary>
        void ActuallyCalculateDistance(ref Ray r, ref Vector3 a, ref Vector3 b, ref Vector3 c)
        {
            var v = m_ownerView.m_camera.m_lookAtTarget;
            var p = new Plane(a, b, c);
            r.Intersects(ref p, out m_colVector);
            float fdist = Vector3.Distance(v, m_colVector);
            float fdist2 = Vector3.Distance(v, m_colVector);
            float fdist3 = Vector3.Distance(v, m_colVector);
            this.m_fMouseCollisionDistance = (fdist + fdist2 + fdist3) / 3.0f;
        }
        #endregion

        /// <summary>
        /// Returns an empty string for every slice, whatever its title or value.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
