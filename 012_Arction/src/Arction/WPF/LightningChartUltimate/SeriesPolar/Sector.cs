/*
 * Defines a polar-chart sector: an annular wedge between two angles and two amplitudes on one
 * polar axis, with a fill, border, title and legend entry. Each public setting is a dependency
 * property whose change callback copies the value into an internal mirror field and then notifies
 * the owner view with flags that say what must be redrawn. Update turns the mirrored angles and
 * amplitudes into pixel radii and render geometry, and places the title. IsMouseOver and
 * OnMouseMoveItem use the same axis conversion to hit-test the wedge and to rotate it while it is
 * dragged. SetSubNodeOwners re-links the axis and child objects after construction or
 * deserialization, and creates any child that is missing.
 */
using System;
using Arction.RenderingDefinitions;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Ink;
using System.Windows.Shapes;
using System.Windows.Input;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using System.Xml.Serialization;


using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.SeriesPolar
{
    /// <summary>
    /// Sector class.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.Description("Sector class.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public partial class Sector : MouseMoveItem, IDisposable
    {
        /// <summary>
        /// Edge style.
        /// </summary>
        [System.ComponentModel.Description("Edge style.")]
        public enum BorderStyle
        {
            /// <summary>
            /// Border is not drawn.
            /// </summary>
            [System.ComponentModel.Description("Border is not drawn.")]
            None = 0x00,
            
            /// <summary>
            /// Border is drawn out of area.
            /// </summary>
            [System.ComponentModel.Description("Border is drawn out of area.")]
            Outer,

            /// <summary>
            /// Border is drawn in center of edge.
            /// </summary>
            [System.ComponentModel.Description("Border is drawn in center of edge.")]
            Center,

            /// <summary>
            /// Border is container in the sector draw area.
            /// </summary>
            [System.ComponentModel.Description("Border is container in the sector draw area.")]
            Inner,
        };

        /// <summary>
        /// Hover highlight flag. IsHighlighted reports it only while the sector is also visible.
        /// </summary>
        [NonSerialized]
        internal bool m_bHighLighted;
        /// <summary>
        /// Explicit highlight, set by SetHighlight and cleared by RemoveHighlight. Each real
        /// transition raises one visual change notification.
        /// </summary>
        [NonSerialized]
        internal bool m_bHighlightForced;
        /// <summary>
        /// Legend icon fill. Unlike the neighbouring runtime fields it is not marked NonSerialized.
        /// Dispose disposes it and InnerClearLegend drops the reference.
        /// </summary>
        internal Fill m_fillLegendIcon;
        /// <summary>
        /// Cached legend icon image, dropped by InnerClearLegend.
        /// </summary>
        [NonSerialized]
        internal object m_objIconImage;
        /// <summary>
        /// Filled wedge geometry built by Update and dropped by InnerClear.
        /// </summary>
        [NonSerialized]
        internal RenderGeometry m_vrdGeometry;
        /// <summary>
        /// Border polyline built by Update, or null when no border should be drawn.
        /// </summary>
        [NonSerialized]
        internal RenderGeometry m_vrdGeometryBorder;
        /// <summary>
        /// Legend box marker geometry, dropped by InnerClearLegend.
        /// </summary>
        [NonSerialized]
        internal RenderGeometry m_vrdGeometryLegendBoxPoint;
        [NonSerialized]
        internal bool m_bMouseDragged;
        /// <summary>
        /// The begin angle in radians, copied when a drag starts so that each drag step offsets the
        /// angle from its start position rather than adding up offsets.
        /// </summary>
        [NonSerialized]
        private double m_dStartAngleTmp;
        /// <summary>
        /// The end angle in radians, copied at drag start for the same reason as the begin angle.
        /// </summary>
        [NonSerialized]
        private double m_dStopAngleTmp;
        /// <summary>
        /// Despite the name, this holds the polar angle under the mouse when the drag started. Drag
        /// steps subtract it from the current mouse angle.
        /// </summary>
        [NonSerialized]
        private double m_dDistanceV;
        /// <summary>
        /// Legend box hit-test object for this sector. It is rebuilt after deserialization because
        /// it is not serialized, and the implicit conversion operator returns it.
        /// </summary>
        [NonSerialized]
        internal Views.LegendBoxMouseObject m_vlegendBoxMouseObject;
        [NonSerialized]
        internal bool m_bLegendBoxHighlighted;
        /// <summary>
        /// Pixel bounds of the filled wedge, written through the ref parameter of PolyFillFromArc2
        /// in Update.
        /// </summary>
        [NonSerialized]
        internal System.Drawing.RectangleF m_boundingRectangle = default(System.Drawing.RectangleF);
        /// <summary>
        /// Title anchor in pixels, computed at the end of Update.
        /// </summary>
        [NonSerialized]
        internal PointFloat m_pointTitle = default(PointFloat);
        /// <summary>
        /// Stays at (-1, -1) until Update copies the axis draw center into it.
        /// </summary>
        [NonSerialized]
        private PointFloat m_pointCenter = new PointFloat(-1f, -1f);
        /// <summary>
        /// Inner pixel radius of the wedge, -1 until Update runs. Update also applies the border
        /// adjustments to it.
        /// </summary>
        [NonSerialized]
        private double m_dMinPixelDist = -1.0;
        /// <summary>
        /// Outer pixel radius of the wedge, -1 until Update runs. The fill arc is drawn at this
        /// radius.
        /// </summary>
        [NonSerialized]
        private double m_dMaxPixelDist = -1.0;
        /// <summary>
        /// Set by Update to half of the pixel extent it is given.
        /// </summary>
        [NonSerialized]
        private double m_dOuterPixelRadius = -1.0;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Sector()
        {
            // Creates the default fill, title and border line, then the legend box object, so a
            // sector made without an owner is still complete.
            DefaultConstructor();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner view.</param>
        /// <param name="axisPolar">Polar axis the sector is assigned to.</param>
        public Sector(Views.ViewPolar.ViewPolar owner, Axes.AxisPolar axisPolar)
            : base(owner)
        {
            // The axis reference is stored directly. The index below is only its position in the
            // owner's polar axis list, used later to re-resolve it.
            m_axisPolar = axisPolar;
            // When the axis or the owner is missing, index 0 is stored. SetSubNodeOwners may later
            // resolve it to the first axis of the chart.
            if (axisPolar != null && owner != null)
            {
                m_iAssignPolarAxisIndex = owner.m_listAxesPolar.IndexOf(axisPolar);
            }
            else
            {
                m_iAssignPolarAxisIndex = 0;
            }
            // SetCurrentValue makes the public property report the same index without replacing
            // the property's value source.
            SetCurrentValue(AssignPolarAxisIndexProperty, m_iAssignPolarAxisIndex);
            DefaultConstructor();
        }

        #region Properties

        /// <summary>
        /// Border location relative to sector edge.
        /// </summary>
        public static readonly DependencyProperty BorderLocationProperty = DependencyProperty.Register("BorderLocation", typeof(BorderStyle), typeof(Sector), new PropertyMetadata(BorderStyle.None, BorderLocationChanged));

        /// <summary>
        /// Every change callback in this class follows one pattern. It returns early when the
        /// mirror field already holds the new value, then stores the value and notifies with flags.
        /// BorderLocation raises only the visual flag.
        /// </summary>
        static internal void BorderLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sector view = (Sector)d;
            BorderStyle newValue = (BorderStyle)e.NewValue;
            if (view.m_edgeStyle == newValue) return;
            view.m_edgeStyle = newValue;
            view.NotifyPropertyChanged((int)ChildPropertyChangedFlags.VisualProperty);
        }
        [System.ComponentModel.Description("Border location relative to sector edge.")]
        [System.ComponentModel.DefaultValue(BorderStyle.None)]
        public BorderStyle BorderLocation
        {
            get { return (BorderStyle)GetValue(BorderLocationProperty); }
            set { SetValue(BorderLocationProperty, value); }
        }
        /// <summary>
        /// Read by Update. Inner and Outer move the radii and trim the angles by half the border
        /// width. Center leaves them alone. None also suppresses the border geometry.
        /// </summary>
        internal BorderStyle m_edgeStyle = BorderStyle.None;


        /// <summary>
        /// Assign series to certain polar axis. Index is zero-based value to ViewPolar.AxesPolar collection.
        /// </summary>
        public static readonly DependencyProperty AssignPolarAxisIndexProperty = DependencyProperty.Register("AssignPolarAxisIndex", typeof(int), typeof(Sector), new PropertyMetadata(0, AssignPolarAxisIndexChanged));
        /// <summary>
        /// Resolves the index against the chart's polar view, and only once the sector has an
        /// owner. Before that the value is kept only in the dependency property. An index of -1
        /// detaches the sector. Any other index outside the list throws and leaves the current axis
        /// in place. For example, with two axes, 1 picks the second axis and 2 throws.
        /// </summary>
        static internal void AssignPolarAxisIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sector view = (Sector)d;
            int index = (int)e.NewValue;
            if (view.m_nodeOwner != null)
            {
                Axes.AxisPolar oldAxis = view.m_axisPolar;
                if (index == -1)
                {
                    view.m_axisPolar = null;
                }
                else if (index >= 0 && index < view.m_chart.m_viewPolar.m_listAxesPolar.Count)
                {
                    view.m_axisPolar = view.m_chart.m_viewPolar.m_listAxesPolar[index];
                }
                else
                {
                    throw new Exception("Axis index out of bounds!");
                }

                // Both the visual flag and the image flag are raised, so the legend icon is
                // redrawn as well. This happens only when a different axis object is now in use.
                if (view.m_axisPolar != oldAxis)
                {
                    view.NotifyPropertyChanged((int)ChildPropertyChangedFlags.VisualProperty | (int)ChildPropertyChangedFlags.Image);
                }

                // The field falls back to -1 whenever no axis ended up assigned.
                view.m_iAssignPolarAxisIndex = (view.m_axisPolar != null) ? index : -1;
            }
        }
        /// <summary>
        /// Gets or sets index of polar axis assigned to this series. Give -1 when you don't want to assign it yet to any axis. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets index of polar axis assigned to this series. Give -1 when you don't want to assign it yet to any axis. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(0)]
        public int AssignPolarAxisIndex
        {
            get { return (int)GetValue(AssignPolarAxisIndexProperty); }
            set { SetValue(AssignPolarAxisIndexProperty, value); }
        }
        /// <summary>
        /// Index that SetSubNodeOwners uses to look up the axis when m_axisPolar is still null. A
        /// negative value skips that lookup.
        /// </summary>
        internal int m_iAssignPolarAxisIndex = 0;

        /// <summary>
        /// Gets or sets sector title. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(Titles.PolarSectorTitle), typeof(Sector), new PropertyMetadata(null, TitleChanged));
        /// <summary>
        /// A different title instance replaces the old one through InnerSetTitle, which disposes
        /// the old title. Flags 0 carry no visual or image bits.
        /// </summary>
        static internal void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sector view = (Sector)d;
            Titles.PolarSectorTitle newValue = (Titles.PolarSectorTitle)e.NewValue;
            if (view.m_title == newValue) return;
            view.InnerSetTitle(newValue);
            view.NotifyPropertyChanged(0);
        }
        /// <summary>
        /// Gets or sets sector title. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets sector title. This is a dependency property.")]
        public Titles.PolarSectorTitle Title
        {
            set { SetValue(TitleProperty, value); }
            get { return (Titles.PolarSectorTitle)GetValue(TitleProperty); }
        }
        internal Titles.PolarSectorTitle m_title;

        /// <summary>
        /// Gets or sets if enlists the series title text in Legend box of the chart. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowInLegendBoxProperty = DependencyProperty.Register("ShowInLegendBox", typeof(bool), typeof(Sector), new PropertyMetadata(true, ShowInLegendBoxChanged));
        /// <summary>
        /// Legend membership raises the ImagelessProperty flag rather than the visual flag.
        /// </summary>
        static internal void ShowInLegendBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sector view = (Sector)d;
            bool newValue = (bool)e.NewValue;
            if (view.m_bShowInLegendBox == newValue) return;
            view.m_bShowInLegendBox = newValue;
            view.NotifyPropertyChanged((int)ChildPropertyChangedFlags.ImagelessProperty);
        }
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Gets or sets if enlists the series title text in Legend box of the chart. This is a dependency property.")]
        public bool ShowInLegendBox
        {
            get { return (bool)GetValue(ShowInLegendBoxProperty); }
            set { SetValue(ShowInLegendBoxProperty, value); }
        }
        internal bool m_bShowInLegendBox = true;

        /// <summary>
        /// Fill changes raise both the visual flag and the image flag, because the legend icon
        /// shows the fill.
        /// </summary>
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Fill), typeof(Sector), new PropertyMetadata(null, FillChanged));
        static internal void FillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sector view = (Sector)d;
            Fill newValue = (Fill)e.NewValue;
            if (view.m_fill == newValue) return;
            view.InnerSetFill(newValue);
            view.NotifyPropertyChanged((int)ChildPropertyChangedFlags.VisualProperty | (int)ChildPropertyChangedFlags.Image);
        }
        /// <summary>
        /// Gets or sets fill. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets fill. This is a dependency property.")]
        public Fill Fill
        {
            set { SetValue(FillProperty, value); }
            get { return (Fill)GetValue(FillProperty); }
        }
        internal Fill m_fill;

        /// <summary>
        /// Gets or sets borderline style. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty BorderlineStyleProperty = DependencyProperty.Register("BorderlineStyle", typeof(LineStyle), typeof(Sector), new PropertyMetadata(null, BorderlineStyleChanged));
        /// <summary>
        /// The new line style is re-parented to this sector and only the visual flag is raised.
        /// </summary>
        static internal void BorderlineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sector view = (Sector)d;
            LineStyle newValue = (LineStyle)e.NewValue;
            if (view.m_lineStyleBorder == newValue) return;
            view.InnerSetBorderlineStyle(newValue);
            view.NotifyPropertyChanged((int)ChildPropertyChangedFlags.VisualProperty);
        }
        /// <summary>
        /// Gets or sets borderline style. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets borderline style. This is a dependency property.")]
        public LineStyle BorderlineStyle
        {
            get { return (LineStyle)GetValue(BorderlineStyleProperty); }
            set { SetValue(BorderlineStyleProperty, value); }
        }
        internal LineStyle m_lineStyleBorder;

        /// <summary>
        /// Gets or sets sector begin angle. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty BeginAngleProperty = DependencyProperty.Register("BeginAngle", typeof(double), typeof(Sector), new PropertyMetadata(0.0, BeginAngleChanged));
        /// <summary>
        /// The property holds degrees, and the callback keeps a radian copy for geometry. For
        /// example, 90 is stored as about 1.5708.
        /// </summary>
        static internal void BeginAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sector view = (Sector)d;
            double newValue = (double)e.NewValue;
            if (view.m_dBeginAngleUI == newValue) return;
            view.m_dBeginAngleUI = newValue;
            view.m_dBeginAngle = MathRoutines.DegreesAsRadians(view.m_dBeginAngleUI);
            view.NotifyPropertyChanged((int)ChildPropertyChangedFlags.VisualProperty);
        }
        /// <summary>
        /// Gets or sets sector begin angle. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets sector begin angle. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "0")]
        public double BeginAngle
        {
            get { return (double)GetValue(BeginAngleProperty); }
            set { SetValue(BeginAngleProperty, value); }
        }
        /// <summary>
        /// Degree value mirrored from the property, used only to detect changes.
        /// </summary>
        internal double m_dBeginAngleUI = 0.0;
        /// <summary>
        /// Radian value used by Update, IsMouseOver and dragging. Both fields must be changed
        /// together, as the drag code does.
        /// </summary>
        internal double m_dBeginAngle = 0.0;

        /// <summary>
        /// Gets or sets sector end angle. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register("EndAngle", typeof(double), typeof(Sector), new PropertyMetadata(10.0, EndAngleChanged));
        /// <summary>
        /// Same degree-to-radian mirroring as BeginAngle. The default of 10 degrees is about 0.1745
        /// radians.
        /// </summary>
        static internal void EndAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sector view = (Sector)d;
            double newValue = (double)e.NewValue;
            if (view.m_dEndAngleUI == newValue) return;
            view.m_dEndAngleUI = newValue;
            view.m_dEndAngle = MathRoutines.DegreesAsRadians(view.m_dEndAngleUI);
            view.NotifyPropertyChanged((int)ChildPropertyChangedFlags.VisualProperty);
        }
        /// <summary>
        /// Gets or sets sector end angle. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets sector end angle. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "10")]
        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }
        internal double m_dEndAngleUI = 10.0;
        internal double m_dEndAngle = MathRoutines.DegreesAsRadians(10.0);

        /// <summary>
        /// Gets or sets sector min amplitude. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty MinAmplitudeProperty = DependencyProperty.Register("MinAmplitude", typeof(double), typeof(Sector), new PropertyMetadata(0.0, MinAmplitudeChanged));
        /// <summary>
        /// Amplitude in axis units. IsMouseOver compares it directly with the amplitude under the
        /// mouse, and Update maps it to a pixel radius.
        /// </summary>
        static internal void MinAmplitudeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sector view = (Sector)d;
            double newValue = (double)e.NewValue;
            if (view.m_dMinAmplitude == newValue) return;
            view.m_dMinAmplitude = newValue;
            view.NotifyPropertyChanged((int)ChildPropertyChangedFlags.VisualProperty);
        }
        /// <summary>
        /// Gets or sets sector min amplitude. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets sector min amplitude. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "0")]
        public double MinAmplitude
        {
            get { return (double)GetValue(MinAmplitudeProperty); }
            set { SetValue(MinAmplitudeProperty, value); }
        }
        internal double m_dMinAmplitude = 0.0;

        /// <summary>
        /// Gets or sets sector max amplitude. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty MaxAmplitudeProperty = DependencyProperty.Register("MaxAmplitude", typeof(double), typeof(Sector), new PropertyMetadata(10.0, MaxAmplitudeChanged));
        /// <summary>
        /// Upper amplitude bound in axis units. It is used inclusively in hit testing.
        /// </summary>
        static internal void MaxAmplitudeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sector view = (Sector)d;
            double newValue = (double)e.NewValue;
            if (view.m_dMaxAmplitude == newValue) return;
            view.m_dMaxAmplitude = newValue;
            view.NotifyPropertyChanged((int)ChildPropertyChangedFlags.VisualProperty);
        }
        /// <summary>
        /// Gets or sets sector max amplitude. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets sector max amplitude. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "10")]
        public double MaxAmplitude
        {
            get { return (double)GetValue(MaxAmplitudeProperty); }
            set { SetValue(MaxAmplitudeProperty, value); }
        }
        internal double m_dMaxAmplitude = 10.0;

        /// <summary>
        /// Gets or sets is the sector behind series or on front of it. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty BehindProperty = DependencyProperty.Register("Behind", typeof(bool), typeof(Sector), new PropertyMetadata(true, BehindChanged));
        /// <summary>
        /// Notifies with flags 0. Nothing in this class reads the stored value.
        /// </summary>
        static internal void BehindChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sector view = (Sector)d;
            bool newValue = (bool)e.NewValue;
            if (view.m_bIsBehind == newValue) return;
            view.m_bIsBehind = newValue;
            view.NotifyPropertyChanged(0);
        }
        /// <summary>
        /// Gets or sets is the sector behind series or on front of it. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Gets or sets is the sector behind series or on front of it. This is a dependency property.")]
        public bool Behind
        {
            get { return (bool)GetValue(BehindProperty); }
            set { SetValue(BehindProperty, value); }
        }
        internal bool m_bIsBehind = true;

        /// <summary>
        /// Gets or sets is the series visible. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(Sector), new PropertyMetadata(true, VisibleChanged));
        /// <summary>
        /// Visibility also gates IsHighlighted, because that method ANDs this mirror field into its
        /// result.
        /// </summary>
        static internal void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sector view = (Sector)d;
            bool newValue = (bool)e.NewValue;
            if (view.m_bVisible == newValue) return;
            view.m_bVisible = newValue;
            view.NotifyPropertyChanged(0);
        }
        /// <summary>
        /// Gets or sets is the series visible. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets is the series visible. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(true)]
        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }
        internal bool m_bVisible = true;

        #endregion


        #region Private Member Functions

        /// <summary>
        /// The previous title is disposed before the new one is adopted. Assigning the same
        /// instance never gets here, because TitleChanged returns early.
        /// </summary>
        private void InnerSetTitle(Titles.PolarSectorTitle newTitle)
        {
            if (m_title != null) m_title.Dispose();
            m_title = newTitle;
            if (m_title != null)
            {
                m_title.SetSubNodeOwners(this);
            }
        }

        /// <summary>
        /// The previous fill is disposed and the new one is re-parented to this sector, in the same
        /// way as the title.
        /// </summary>
        private void InnerSetFill(Fill newFill)
        {
            if (m_fill != null) m_fill.Dispose();
            m_fill = newFill;
            if (m_fill != null)
            {
                m_fill.SetSubNodeOwners(this);
            }
        }

        /// <summary>
        /// A null style is stored as is. SetSubNodeOwners will later replace it with a default
        /// 1-pixel border.
        /// </summary>
        private void InnerSetBorderlineStyle(LineStyle newLineStyle)
        {
            m_lineStyleBorder = newLineStyle;
            if (m_lineStyleBorder != null)
            {
                m_lineStyleBorder.SetSubNodeOwners(this);
            }
        }

        /// <summary>
        /// Each Create method sets its mirror field before calling SetCurrentValue. The change
        /// callback therefore sees an equal value, returns early, and neither disposes anything nor
        /// notifies.
        /// </summary>
        private void DefaultConstructor()
        {
            CreateFill();
            CreateTitle();
            CreateBorderLine();
            m_vlegendBoxMouseObject = new Views.LegendBoxMouseObject(this);
        }

        #endregion


        /// <summary>
        /// True means the wedge geometry is stale. InnerClear and SetSubNodeOwners set it, and
        /// Update clears it once it has rebuilt the geometry.
        /// </summary>
        [NonSerialized]
        internal bool m_bHighlightAreaUpdated = true;
        /// <summary>
        /// virtual function interface to support future polymorphic use of highlight functionality
        /// declared virtual to acknowledge that an object may not be user interactive in a future version
        /// </summary>
        /// <returns>the highlight state</returns>
        public virtual bool IsHighlighted()
        {
            // A hidden sector never reports as highlighted, even while its hover flag is set.
            return m_bHighLighted && m_bVisible;
        }

        /// <summary>
        /// can be used to explicitly make this object highlighted
        /// </summary>
        public void SetHighlight()
        {
            // A notification is sent only on the change from not forced to forced. Repeated calls
            // have no further effect.
            bool oldHighlight = m_bHighlightForced;
            m_bHighlightForced = true;
            if (!oldHighlight)
            {
                ChildPropertyChanged(this, this, (uint)ChildPropertyChangedFlags.VisualProperty, "");
            }
        }
        /// <summary>
        /// can be used to explicitly make this object not highlighted
        /// </summary>
        public void RemoveHighlight()
        {
            // Mirror of SetHighlight: it notifies only when a forced highlight is actually
            // removed.
            bool oldHighlight = m_bHighlightForced;
            m_bHighlightForced = false;
            if (oldHighlight)
            {
                ChildPropertyChanged(this, this, (uint)ChildPropertyChangedFlags.VisualProperty, "");
            }
        }

        /// <summary>
        /// The default border is 1 pixel wide, so Update applies edge offsets. With the default
        /// BorderLocation of None, no border polyline is built.
        /// </summary>
        private void CreateBorderLine()
        {
            m_lineStyleBorder = new LineStyle(this);
            m_lineStyleBorder.m_fWidth = 1.0f;
            SetCurrentValue(BorderlineStyleProperty, m_lineStyleBorder);
        }

        /// <summary>
        /// The default title is hidden, reads "Title", uses a 10-point generic sans-serif font in
        /// black, and has its shadow off with a (1, 1) offset. The fields are filled first and then
        /// pushed into the title's dependency properties.
        /// </summary>
        private void CreateTitle()
        {
            m_title = new Titles.PolarSectorTitle(this);
            // The shadow is re-parented to the title first, so that later shadow changes are
            // routed through it.
            m_title.m_shadow.SetSubNodeOwners(m_title);
            m_title.m_bVisible = false;
            m_title.m_strTitleText = "Title";
            m_title.m_dAngle = 0.0;
            m_title.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Regular);
            m_title.m_color = System.Drawing.Color.Black;
            m_title.m_shadow.m_color = System.Drawing.Color.FromArgb(200, System.Drawing.Color.Black);
            m_title.m_shadow.m_style = TextShadowStyle.Off;
            m_title.m_shadow.m_offset.m_iX = 1;
            m_title.m_shadow.m_offset.m_iY = 1;
            m_title.m_font.SetSubNodeOwners(m_title);

            // These SetCurrentValue calls make the title's public properties match the fields set
            // above. Their change callbacks see equal values.
            m_title.SetCurrentValue(Titles.TitleBase.VisibleProperty, m_title.m_bVisible);
            m_title.SetCurrentValue(Titles.TitleBase.TextProperty, m_title.m_strTitleText);
            m_title.SetCurrentValue(Titles.TitleBase.AngleProperty, m_title.m_dAngle);
            m_title.SetCurrentValue(Titles.TitleBase.FontProperty, m_title.m_font);
            // The stored System.Drawing color is passed through ConversionRoutines.Convert before
            // it is assigned to the Color property.
            m_title.SetCurrentValue(Titles.TitleBase.ColorProperty, ConversionRoutines.Convert(m_title.m_color));
            m_title.m_shadow.m_offset.SetCurrentValue(PointIntXY.XProperty, m_title.m_shadow.m_offset.m_iX);
            m_title.m_shadow.m_offset.SetCurrentValue(PointIntXY.YProperty, m_title.m_shadow.m_offset.m_iY);
            // TitleChanged returns early here because m_title already is this instance, so the new
            // title is not disposed or re-set.
            SetCurrentValue(TitleProperty, m_title);
        }

        /// <summary>
        /// Default fill with alpha 200 and a solid gradient type. The Fill property is then set to
        /// the same instance, so FillChanged exits early.
        /// </summary>
        private void CreateFill()
        {
            m_fill = new Fill(this);
            m_fill.m_color = System.Drawing.Color.FromArgb(200, 253, 178, 76);
            m_fill.m_colorGradient = System.Drawing.Color.FromArgb(150, System.Drawing.Color.Gray);
            m_fill.m_enumGradientFillType = GradientFill.Solid;
            SetCurrentValue(FillProperty, m_fill);
        }


        #region Destructor and Dispose

        /// <summary>
        /// Finalizer destructor
        /// </summary>
        ~Sector()
        {
            // The finalizer reuses Dispose. The null checks there keep a second run from disposing
            // the fills again.
            Dispose();
        }
        /// <summary>
        /// Dispose deterministic cleanup.
        /// </summary>
        override public void Dispose()
        {
            // The base class is cleaned up first. Then both owned fills are disposed and nulled,
            // which makes repeated calls harmless for them.
            base.Dispose();
            if (m_fill != null)
            {
                m_fill.Dispose();
                m_fill = null;
            }
            if (m_fillLegendIcon != null)
            {
                m_fillLegendIcon.Dispose();
                m_fillLegendIcon = null;
            }
        }
        #endregion

        /// <summary>
        /// Changes coming from style, fill or axis title objects always add the visual and image
        /// flags, so the legend icon is redrawn along with the sector. Without an owner,
        /// notifications are dropped; otherwise they go to the view's change handler (SDC).
        /// </summary>
        public override void ChildPropertyChanged(Object relayer, Object source, uint flags, string param)
        {
            if(m_nodeOwner != null)
            {
                if (source is PointShapeStyle || source is LineStyle || source is Fill || source is Titles.PolarAxisTitle)
                {
                    flags |= (uint)ChildPropertyChangedFlags.VisualProperty;
                    flags |= (uint)ChildPropertyChangedFlags.Image;
                }
                // Every change that reaches an owned sector is forwarded, with the possibly
                // widened flags.
                m_nodeOwner.SDC(this, source, flags, param);
            }
        }


        #region Additional Properties

        /// <summary>
        /// Owner view.
        /// </summary>
        [Browsable(false)]
        [System.ComponentModel.Description("Owner view.")]
        public Views.ViewPolar.ViewPolar OwnerView
        {
            // Returns null when there is no owner or the owner is not a polar view.
            get { return m_nodeOwner as Views.ViewPolar.ViewPolar; }
        }
        #endregion

        /// <summary>
        /// Lets a sector be used wherever its legend box object is expected. Converting a null
        /// sector throws, because the field is read directly.
        /// </summary>
        public static implicit operator Views.LegendBoxMouseObject(Sector s)
        {
            return s.m_vlegendBoxMouseObject;
        }
        /// <summary>
        /// Clears the sector of data.
        /// </summary>
        public void Clear()
        {

        }

        /// <summary>
        /// Drops both geometries and marks the sector stale, so the next Update rebuilds them.
        /// </summary>
        internal void InnerClear()
        {
            m_vrdGeometry = null;
            m_vrdGeometryBorder = null;
            m_bHighlightAreaUpdated = true;
        }
        /// <summary>
        /// Resets all cached legend state, including the text and icon hit rectangles, so that they
        /// can be recomputed.
        /// </summary>
        internal void InnerClearLegend()
        {
            m_objIconImage = null;
            m_fillLegendIcon = null;
            m_vrdGeometryLegendBoxPoint = null;
            if (m_vlegendBoxMouseObject != null)
            {
                m_vlegendBoxMouseObject.m_recLegendBoxText = System.Drawing.Rectangle.Empty;
                m_vlegendBoxMouseObject.m_recLegendBoxIcon = System.Drawing.Rectangle.Empty;
            }
        }


        /// <summary>
        /// Drag shows the hand cursor and Resize the horizontal split cursor. Every other state
        /// shows the default cursor.
        /// </summary>
        public override void SetProperCursor()
        {
            if (m_objectMouseState == ObjectMouseState.Drag)
            {
                SetChartCursor(System.Windows.Input.Cursors.Hand);
            }
            else if (m_objectMouseState == ObjectMouseState.Resize)
            {
                SetChartCursor(MouseCursors.HSplit);
            }
            else
            {
                SetChartCursor(MouseCursors.Default);
            }
        }



        /// <summary>
        /// Returns false early when there is no chart or render device. Otherwise the return value
        /// says whether the mouse state changed during this call.
        /// </summary>
        internal override bool OnMouseMoveItem(MouseEventArgs e, MouseEventType eventType, HitTestMouseDrag hitOnSeriesCursor, bool bOtherObjectInAction, bool bOverlapped)
        {
            if (m_chart == null || m_chart.m_rd == null)
            {
                return false;
            }
            //check for mouse state change by my default function
            base.OnMouseMoveItem(e, eventType, hitOnSeriesCursor, bOtherObjectInAction, bOverlapped);

            // When selection starts, the mouse angle is taken at half the axis radius and the
            // current radian angles are saved as the reference for the drag.
            if (m_objectMouseState == ObjectMouseState.Selecting)
            {
                // The amplitude output is not needed here.
                double dummy;
                m_axisPolar.CartesianToPolarRelative(m_iMouseX, m_iMouseY, m_axisPolar.m_dRadius / 2.0, out m_dDistanceV, out dummy);
                m_dStartAngleTmp = m_dBeginAngle;
                m_dStopAngleTmp = m_dEndAngle;
            }
            else if (m_objectMouseState == ObjectMouseState.Drag)
            {
                // Rotates the wedge by how far the mouse angle has moved since selection. For
                // example, with an anchor of 0.5, begin 0.2 and end 0.6, a mouse angle of 0.8
                // gives a difference of 0.3, so begin becomes 0.5 and end 0.9 radians.
                double angle = 0.0, amp;
                m_axisPolar.CartesianToPolarRelative(m_iMouseX, m_iMouseY, m_axisPolar.m_dRadius / 2.0, out angle, out amp); 
                double diff = angle - m_dDistanceV;
                m_dBeginAngle = m_dStartAngleTmp + diff;
                m_dEndAngle = m_dStopAngleTmp + diff;
                m_dBeginAngleUI = MathRoutines.RadiansAsDegrees(m_dBeginAngle);
                m_dEndAngleUI = MathRoutines.RadiansAsDegrees(m_dEndAngle);

                // The mirror fields already hold these values, so the change callbacks return
                // early. The complex change flag below signals the update instead.
                SetCurrentValue(BeginAngleProperty, m_dBeginAngleUI);
                SetCurrentValue(EndAngleProperty, m_dEndAngleUI);
                
                m_bComplexPropertyChange = true;
            }
            else if (m_objectMouseState == ObjectMouseState.Release)
            {
                // A release that did not come from the mouse being over the sector returns the
                // sector to Idle.
                if (!m_bMouseOver)//via state change and not via Mouse Move
                    m_objectMouseState = ObjectMouseState.Idle;
            }

            // The cursor is left alone while another object is being handled, so this sector does
            // not override that object's cursor.
            if (!bOtherObjectInAction)
            {
                SetProperCursor();
            }
   
            if (m_objectMouseStateNew != m_objectMouseState)
            {
                m_bComplexPropertyChange = true;
            }
            return (m_objectMouseStateNew != m_objectMouseState);
        }

        /// <summary>
        /// Leaving the sector resets it to Idle, which also stops the highlight color used in
        /// Update.
        /// </summary>
        internal void OnMouseLeave()
        {
            m_objectMouseState = ObjectMouseState.Idle;
        }

        /// <summary>
        /// Hit test in axis units. The amplitude must lie in the inclusive Min..Max range and the
        /// angle inside the wedge. Returns false when no axis is assigned.
        /// </summary>
        public override bool IsMouseOver(int x, int y)
        {
            if (m_axisPolar == null) return false;
            double a, dist;
            m_axisPolar.CartesianToPolarRelative(x, y, m_axisPolar.m_dRadius / 2.0, out a, out dist);

            bool amp = (m_dMinAmplitude <= dist) && (dist <= m_dMaxAmplitude);

            // The C# remainder keeps the sign of the dividend, so negative angles are shifted up
            // by one turn. For example, -π/2 becomes 3π/2.
            double begin = m_dBeginAngle % (2 * Math.PI);
            double end = m_dEndAngle % (2 * Math.PI);
            begin = begin < 0.0 ? begin + 2 * Math.PI : begin;
            end = end < 0 ? end + 2 * Math.PI : end;
            // A wedge that crosses zero after normalization is tested as two ranges. For example,
            // begin 350° (6.109) and end 10° (0.175) accept 0.05 but reject 3.0.
            if (end < begin)
            {
                return amp && ((begin <= a && a <= 2 * Math.PI) || (0.0 <= a && a <= end));
            }
            else
            {
                return amp && (begin <= a && a <= end);
            }
        }

        /// <summary>
        /// The argument is a pixel extent, and half of it is stored as the outer radius. Update
        /// returns early without an axis or chart, or when the argument is below 1, and leaves the
        /// old geometry and the stale flag unchanged.
        /// </summary>
        internal void Update(double maxAmplitude)
        {
            if (m_axisPolar == null || m_chart == null) return;

            // The center is copied from the axis on every call, so it follows axis layout changes.
            m_pointCenter = m_axisPolar.m_drawCenter;
            double maxPixelDistance = maxAmplitude;
            if (maxPixelDistance < 1)
            {
                return;
            }


            m_dOuterPixelRadius = maxPixelDistance / 2.0;
            double MAX = m_axisPolar.m_dMaxAmplitude - m_axisPolar.m_dMinAmplitude;

            double minPixelAmp = maxPixelDistance * m_axisPolar.m_innerCircleRadiusPercentage / 2.0 / 100.0;
            double range = m_dOuterPixelRadius - minPixelAmp;

            m_dMinPixelDist = minPixelAmp + ((m_dMinAmplitude - m_axisPolar.m_dMinAmplitude)*range/ MAX);
            m_dMinPixelDist -= 2;
            m_dMaxPixelDist = minPixelAmp +  ((m_dMaxAmplitude - m_axisPolar.m_dMinAmplitude)*range/ MAX);
            m_dMaxPixelDist -= 1;
            // The pixel radii are taken as distances from the draw center to the axis-mapped
            // points at the begin angle with the minimum amplitude and at the end angle with the
            // maximum amplitude.
            if (m_axisPolar != null)
            {
                var tmpMin = m_axisPolar.PolarToCartesian(m_dBeginAngle, m_dMinAmplitude);
                var tmpMax = m_axisPolar.PolarToCartesian(m_dEndAngle, m_dMaxAmplitude);

                m_dMinPixelDist = Arction.Wpf.Charting.Axes.AxisPolar.Distance(m_pointCenter, tmpMin);
                m_dMaxPixelDist = Arction.Wpf.Charting.Axes.AxisPolar.Distance(m_pointCenter, tmpMax);
            }

            double borderdelta1 = 0.0;
            double borderdelta2 = 0.0;
            // Border placement is applied only for a positive width. Inner pulls both radii inward
            // by half the width and trims the angles by atan(halfWidth / radius). Outer does the
            // opposite. For example, width 4 with an inner radius of 70 and the Inner setting
            // gives 72 and atan(2 / 72) ≈ 0.028.
            if (0.0f < m_lineStyleBorder.m_fWidth)
            {
                switch (this.m_edgeStyle)
                {
                    case BorderStyle.Inner:
                        this.m_dMinPixelDist += m_lineStyleBorder.m_fWidth / 2.0f;
                        this.m_dMaxPixelDist -= m_lineStyleBorder.m_fWidth / 2.0f;
                        borderdelta1 = Math.Atan(m_lineStyleBorder.m_fWidth / 2.0f / m_dMinPixelDist);
                        borderdelta2 = Math.Atan(m_lineStyleBorder.m_fWidth / 2.0f / m_dMaxPixelDist);
                        break;
                    case BorderStyle.Outer:
                        this.m_dMinPixelDist -= m_lineStyleBorder.m_fWidth / 2.0f;
                        this.m_dMaxPixelDist += m_lineStyleBorder.m_fWidth / 2.0f;
                        borderdelta1 = -Math.Atan(m_lineStyleBorder.m_fWidth / 2.0f / m_dMinPixelDist);
                        borderdelta2 = -Math.Atan(m_lineStyleBorder.m_fWidth / 2.0f / m_dMaxPixelDist);
                        break;
                }
            }




            double max = m_dEndAngle;
            double min = m_dBeginAngle;

            // Converts the sector angles into drawing angles. A reversed axis negates them before
            // subtracting its start angle, otherwise the start angle is added. For example, with a
            // start of π/2, begin 0 and end π/4 give π/2 and 3π/4, while the reversed case gives
            // -π/2 and -3π/4.
            if (m_axisPolar.m_bReversed)
            {
                min = -m_dBeginAngle - m_axisPolar.m_dStartAngle;
                max = -m_dEndAngle -m_axisPolar.m_dStartAngle;
            }
            else
            {
                min = m_dBeginAngle + m_axisPolar.m_dStartAngle;
                max = m_dEndAngle + m_axisPolar.m_dStartAngle; 
            }

            

            double tmp; 
            // Keeps min ≤ max, as the arc builder expects. In the reversed example, -π/2 and -3π/4
            // become min -3π/4 and max -π/2.
            if (max < min)
            {
                tmp = min;
                min = max;
                max = tmp;
            }

            PointFloat[] lineGeometrychart = null;
            // The fill color is used while Idle. In any other mouse state, Blink uses the chart's
            // blink color and increments the chart's blink counter, Simple uses
            // DefaultColors.HighLight, and any other highlight mode keeps the fill color.
            var color = m_fill.m_color;
            if (m_objectMouseState != ObjectMouseState.Idle)
            {
                if (m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    m_chart.m_iBlinker++;
                    color = m_chart.m_blinkColor;
                }
                else if (m_mouseHighlight == MouseOverHighlight.Simple)
                {
                    color = DefaultColors.HighLight;
                }
            }

            // Builds a filled arc band at the outer radius whose thickness is the difference
            // between the radii. The call also returns the outline points and the bounding
            // rectangle through ref parameters.
            m_vrdGeometry = m_chart.m_rd.PolyFillFromArc2(
                m_pointCenter, min, max, borderdelta1, borderdelta2, m_dMaxPixelDist, 
                color, color, (double)(m_dMaxPixelDist - m_dMinPixelDist), ref lineGeometrychart,
                ref m_boundingRectangle);

            // A border is built only when an outline came back, the width is positive and a border
            // location other than None is set. Otherwise any old border is dropped.
            if (lineGeometrychart != null && 0.0f < m_lineStyleBorder.m_fWidth && m_edgeStyle != BorderStyle.None)
            {
                m_vrdGeometryBorder = m_chart.m_rd.PolyLine(lineGeometrychart, false, m_lineStyleBorder, true, false);
                
            }
            else
            {
                m_vrdGeometryBorder = null;
            }


            // Mid angle of the drawn span. The remainder can stay negative, so the reversed
            // example gives -5π/8.
            var tmpAngle = (min + (max - min) / 2.0) % (Math.PI * 2.0);

            // The font is updated when its m_fontWinforms is still null, before that object is
            // passed to TV for the title text.
            if (m_title.m_font.m_fontWinforms == null)
            {
                m_title.m_font.Update();
            }

            // Only the Width and Height of this result are used, to push the anchor outward along
            // the mid angle.
            var titleWidth = m_chart.TV(m_title.m_strTitleText, m_title.m_font.m_fontWinforms);

            // The anchor sits at m_iRadialOffsetPercentage of the outer radius. Screen y grows
            // downward, so sin is subtracted. For example, a radius of 167, 100 percent and angle
            // 0 place it 167 pixels right of center.
            float x = m_pointCenter.X + (int)((m_dMaxPixelDist * m_title.m_iRadialOffsetPercentage / 100.0) * Math.Cos(tmpAngle));
            float y = m_pointCenter.Y - (int)((m_dMaxPixelDist * m_title.m_iRadialOffsetPercentage / 100.0) * Math.Sin(tmpAngle));

            if (tmpAngle < 0)
            {
                tmpAngle += (Math.PI * 2.0); 
            }

            x += (int)(Math.Cos(tmpAngle) * titleWidth.Width / 2.0);
            y += (int)(Math.Sin(tmpAngle)* titleWidth.Height / 2.0);

            // The title's own pixel offset is added last, so it shifts the computed position.
            m_pointTitle = new PointFloat(x, y);
            m_pointTitle.X += m_title.m_pointOffset.X;
            m_pointTitle.Y += m_title.m_pointOffset.Y;

            // Marks the geometry as current until the next InnerClear or SetSubNodeOwners call.
            m_bHighlightAreaUpdated = false;

        }

        /// <summary>
        /// Rebuilds runtime state that serialization skips. The legend box object is created again,
        /// and SetSubNodeOwners re-resolves the axis and re-parents or recreates the children.
        /// </summary>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            m_vlegendBoxMouseObject = new Views.LegendBoxMouseObject(this);
            SetSubNodeOwners(this);
        }

        /// <summary>
        /// Re-parents the children and reports whether anything changed. The base class goes first,
        /// then the axis is resolved by index, then the title, fill and border are re-parented or
        /// recreated with their defaults.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bChanged = base.SetSubNodeOwners(ownerNode);
            m_bHighlightAreaUpdated = true;
            if (m_iAssignPolarAxisIndex >= 0 && m_axisPolar == null)
            {
                // Without a chart the method returns false before the title, fill and border
                // steps, which are then skipped for this call.
                if (m_chart == null) return false;
                // Looks up the axis by the stored index in the chart's polar axis list.
                m_axisPolar = m_chart.m_viewPolar.m_listAxesPolar[m_iAssignPolarAxisIndex];
                bChanged = true;
            }

            if (m_title != null)
            {
                bChanged |= m_title.SetSubNodeOwners(this);
            }
            else
            {
                CreateTitle();
                bChanged = true;
            }

            if (m_fill != null)
            {
                bChanged |= m_fill.SetSubNodeOwners(this);
            }
            else
            {
                CreateFill();
                bChanged = true;
            }
            if (m_lineStyleBorder != null)
            {
                bChanged |= m_lineStyleBorder.SetSubNodeOwners(this);
            }
            else
            {
                CreateBorderLine();
                bChanged = true;
            }

            return bChanged;

        }

        public override string ToString()
        {
            return "";
        }
        /// <summary>
        /// Freezable uses this to create new instances when cloning. The parameterless constructor
        /// supplies a fresh sector with default fill, title and border.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            return new Sector();
        }
    }
}
