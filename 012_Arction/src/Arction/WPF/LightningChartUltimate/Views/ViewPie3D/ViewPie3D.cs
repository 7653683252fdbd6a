/*
 * Implements a 3D pie chart view. Each property-changed callback copies its new value into an
 * internal field and calls NotifyPropertyChanged, which drives a redraw. The Values and
 * Annotations callbacks also make this view the owner of the collection and of every item in it.
 * The mouse handlers offer input to their targets in a fixed order: the chart title, the scroll
 * bars, the legend box, the annotations from last to first, the slice titles, and finally the
 * slices that a ray cast from the cursor intersects. GetNearestMousedItem fills a list that is
 * shared across calls, and MouseUp reads that list afterwards. UpdateSumOfValues rebuilds the
 * total of all slice values while holding a lock object, which Construct and HandleDeserialization
 * both create.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Runtime.Serialization;

using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Axis;
using Arction.WPF.LightningChartUltimate.ExtremesLogic;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.IntensityGrid;
using Arction.WPF.LightningChartUltimate.CodeEditor;
using Arction.WPF.LightningChartUltimate.Internal;

using Arction.WPF.LightningChartUltimate.Views.View3D;
using Point = System.Windows.Point;
using PointDouble = System.Windows.Point;

namespace Arction.WPF.LightningChartUltimate.Views.ViewPie3D
{
    /// <summary>
    /// 3D pie view class.
    /// </summary>
    [Serializable()]
    [DescriptionAttribute( "3D pie view class." )]
    [TypeConverter( typeof( TypeConverters.GeneralTypeConverter ))]
    public class ViewPie3D : View3D.View3DBase
    {
        /// <summary>
        /// Delegate for CameraViewChanged event
        /// </summary>
        /// <param name="newCameraViewPoint"></param>
        [Description("Delegate for CameraViewChanged event")]
        public delegate void CameraViewChangedHandler( Camera3D newCameraViewPoint, ViewPie3D view, LightningChartUltimate chart );
        
        /// <summary>
        /// Camera viewpoint has changed
        /// </summary>
        [field: NonSerialized]
        [Description("Camera viewpoint has changed")]
        public event CameraViewChangedHandler CameraViewChanged;

        /// <summary>
        /// Delegate for DimensionsChanged event
        /// </summary>
        /// <param name="newWidth"></param>
        /// <param name="newHeight"></param>
        /// <param name="newDepth"></param>
        [Description("Delegate for DimensionsChanged event")]
        public delegate void DimensionsChangedHandler( double newWidth, double newHeight, double newDepth, ViewPie3D view, LightningChartUltimate chart );

        /// <summary>
        /// Dimensions have changed
        /// </summary>
        [field: NonSerialized]
        [Description("Dimensions have changed")]
        public event DimensionsChangedHandler DimensionsChanged;

        /// <summary>
        /// Cached material that mirrors MaterialProperty. ApplyMaterial replaces it, a new theme
        /// material is created whenever null is assigned, and Dispose releases it.
        /// </summary>
        internal MaterialPie3D m_material;
        /// <summary>
        /// Cached legend box that mirrors LegendBox3DPieProperty. It can become null through
        /// ApplyLegendBox, which is why every mouse handler tests it before use.
        /// </summary>
        internal LegendBoxPie3D m_legendBox3DPie;

        /// <summary>
        /// Guards the rebuild of m_dSumOfValues in UpdateSumOfValues. The field is not serialized,
        /// so HandleDeserialization must create it again, because a lock statement on a null
        /// reference throws.
        /// </summary>
        [NonSerialized]
        private object m_rotationLock;

        /// <summary>
        /// Reusable hit list for GetNearestMousedItem. It is created lazily with capacity 10 and
        /// cleared at the start of each search. MouseUp walks it after a search to set every hit
        /// after the first one to idle.
        /// </summary>
        private List<NearestMousedObjectInfo> m_listNearestMousedObjects;

        /// <summary>
        /// Gets or sets 3D pie draw style. This is a dependency property.
        /// </summary>
        [DefaultValue( PieStyle3D.Pie )]
        [Description("Gets or sets 3D pie draw style. This is a dependency property.")]
        public PieStyle3D Style
        {
             get { return ( PieStyle3D ) GetValue( StyleProperty ); }
             set { SetValue( StyleProperty, value ); }
        }
        /// <summary>
        /// Registered with Pie as its default. StyleChanged mirrors each change into
        /// m_enumPieStyle, which is the field the rest of the view reads.
        /// </summary>
        public static readonly DependencyProperty StyleProperty =
            DependencyProperty.Register( "Style", typeof( PieStyle3D ), typeof( ViewPie3D ),
            new PropertyMetadata( PieStyle3D.Pie, new PropertyChangedCallback( ViewPie3D.StyleChanged ) ) );
        /// <summary>
        /// Casts the sender back to the view, updates the cached style and requests a graphics
        /// redraw.
        /// </summary>
        internal static void StyleChanged( DependencyObject d,DependencyPropertyChangedEventArgs e )
        {
            ViewPie3D view = ( ViewPie3D ) d;
            PieStyle3D val = ( PieStyle3D ) e.NewValue;

            // Returns early when the cached style already equals the new value, so no redraw is
            // requested for an unchanged style.
            if ( view.m_enumPieStyle == val ) return;
           
            view.m_enumPieStyle = val;
            view.NotifyPropertyChanged( PropertiesChangedFlags.GraphicsChanged );
        }
        /// <summary>
        /// Cached copy of Style. Only StyleChanged writes it.
        /// </summary>
        internal PieStyle3D m_enumPieStyle;

        /// <summary>
        /// Gets or sets explode percent. This is a dependency property.
        /// </summary>
        [DefaultValue( 10.0 )]
        [Description("Gets or sets explode percent. This is a dependency property.")]
        public double ExplodePercents
        {
             get { return ( double ) GetValue( ExplodePercentsProperty ); }
             set { SetValue( ExplodePercentsProperty, value ); }
        }
        /// <summary>
        /// Default 10. CoerceExplodePercents runs before ExplodePercentsChanged sees the value, so
        /// the callback never receives a negative number.
        /// </summary>
        public static readonly DependencyProperty ExplodePercentsProperty =
            DependencyProperty.Register( "ExplodePercents", typeof( double ), typeof( ViewPie3D ),
            new PropertyMetadata( 10.0, new PropertyChangedCallback( ViewPie3D.ExplodePercentsChanged ),
            new CoerceValueCallback( ViewPie3D.CoerceExplodePercents ) ) );

        /// <summary>
        /// Clamps only the lower bound. For example, -5 becomes 0, while 150 passes through
        /// unchanged because there is no upper limit.
        /// </summary>
        internal static object CoerceExplodePercents( DependencyObject d, object baseValue )
        {
            double val = ( double ) baseValue;
            if ( val < 0 )
                val = 0;
            return val;
        }

        /// <summary>
        /// Shared by DonutInnerPercents and Rounding. It clamps to the range 0 to 100: 120 becomes
        /// 100, -3 becomes 0 and 42 is kept. NaN fails both comparisons and is returned unchanged.
        /// </summary>
        internal static object CoercePercents( DependencyObject d, object baseValue )
        {
            double val = ( double ) baseValue;
            if ( val < 0 )
                val = 0;
            else if ( val > 100 )
                val = 100;
            return val;
        }

        /// <summary>
        /// Used by Thickness. Negative input becomes 0, and any non-negative value, however large,
        /// is kept.
        /// </summary>
        internal static object CoerceThickness( DependencyObject d, object baseValue )
        {
            double val = ( double ) baseValue;
            if ( val < 0 )
                val = 0;
            return val;
        }

        /// <summary>
        /// Mirrors the coerced explode value into m_dExplodePercent and requests a redraw.
        /// </summary>
        internal static void ExplodePercentsChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ViewPie3D view = ( ViewPie3D ) d;
            double val = ( double ) e.NewValue;
            
            // Skips the field write and the redraw when the value is unchanged.
            if ( view.m_dExplodePercent == val ) return;
           
            view.m_dExplodePercent = val;
            view.NotifyPropertyChanged( PropertiesChangedFlags.GraphicsChanged );
        }
        /// <summary>
        /// Starts at 10, the same value as the metadata default, so the field and the property
        /// agree before any change arrives.
        /// </summary>
        internal double m_dExplodePercent = 10.0d;

        /// <summary>
        /// Gets or sets donut inner diameter, in percents. This is a dependency property.
        /// </summary>
        [DefaultValue( 50.0 )]
        [Description("Gets or sets donut inner diameter, in percents. This is a dependency property.")]
        public double DonutInnerPercents
        {
             get { return ( double ) GetValue( DonutInnerPercentsProperty ); }
             set { SetValue( DonutInnerPercentsProperty, value ); }
        }
        /// <summary>
        /// Default 50. Coercion through CoercePercents keeps every stored value between 0 and 100.
        /// </summary>
        public static readonly DependencyProperty DonutInnerPercentsProperty =
            DependencyProperty.Register( "DonutInnerPercents", typeof( double ), typeof( ViewPie3D ),
            new PropertyMetadata( 50.0, new PropertyChangedCallback( ViewPie3D.DonutInnerPercentsChanged ),
            new CoerceValueCallback( ViewPie3D.CoercePercents ) ) );
        /// <summary>
        /// Copies the clamped inner diameter into m_dDonutInnerPercent and requests a redraw only
        /// when the value actually differs.
        /// </summary>
        internal static void DonutInnerPercentsChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ViewPie3D view = ( ViewPie3D ) d;
            double val = ( double ) e.NewValue;

            if ( view.m_dDonutInnerPercent == val ) 
                return;

            view.m_dDonutInnerPercent = val;
            view.NotifyPropertyChanged( PropertiesChangedFlags.GraphicsChanged );
        }
        /// <summary>
        /// Starts at 50 to match the metadata default of DonutInnerPercents.
        /// </summary>
        internal double m_dDonutInnerPercent = 50.0d;

        /// <summary>
        /// Gets or sets pie slice values. This is a dependency property.
        /// </summary>        
        [Description( "Gets or sets pie slice values. This is a dependency property." )]
        public PieSliceObservableCollection Values
        {
            get { return ( PieSliceObservableCollection ) GetValue( ValuesProperty ); }
            set { SetValue( ValuesProperty, value ); }
        }
        /// <summary>
        /// Default null. Construct publishes m_listPieItems through SetCurrentValue, so a freshly
        /// built view exposes a collection here.
        /// </summary>
        public static readonly DependencyProperty ValuesProperty =
            DependencyProperty.Register( "Values", typeof( PieSliceObservableCollection ), typeof( ViewPie3D ),
            new PropertyMetadata( null, new PropertyChangedCallback( ViewPie3D.ValuesChanged ) ) );
        
        /// <summary>
        /// Adopts a new slice collection. It makes this view the owner of the collection and of
        /// each slice, then recomputes the value total and requests a redraw.
        /// </summary>
        internal static void ValuesChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ViewPie3D view = ( ViewPie3D ) d;
            PieSliceObservableCollection val = ( PieSliceObservableCollection ) e.NewValue;
            
            // When the same non-null collection is assigned again, only the collection itself is
            // re-parented. The per-slice ownership, the sum and the redraw are all skipped.
            if ( view.m_listPieItems == val && val != null)
            {
                view.m_listPieItems.SetSubNodeOwners( view );
                return;
            }

            // Takes the new collection before the ownership pass, so that SetSubNodeOwners and
            // UpdateSumOfValues both work on the incoming list.
            view.m_listPieItems = val;

            if ( view.m_listPieItems != null )
            {
                // The collection and then each slice get this view as owner, so that their change
                // notifications reach ItemListChanged and ChildPropertyChanged.
                view.m_listPieItems.SetSubNodeOwners( view );

                foreach ( PieSlice pi in view.m_listPieItems )
                {
                    pi.SetSubNodeOwners( view );
                }
            }
            else
            {
                // Assigning null leaves the field holding a new empty collection owned by this
                // view. Every loop over m_listPieItems in this class can therefore run without a
                // null check, even though the Values property itself reads null.
                view.m_listPieItems = new PieSliceObservableCollection( view );
            }

            // Recomputes the total before the redraw request, so the redraw sees a sum that
            // matches the new slices.
            view.UpdateSumOfValues();

            view.NotifyPropertyChanged( PropertiesChangedFlags.GraphicsChanged );
        }

        /// <summary>
        /// This initializer runs before Construct, which then publishes this same instance as the
        /// current value of Values.
        /// </summary>
        internal PieSliceObservableCollection m_listPieItems = new PieSliceObservableCollection();

        /// <summary>
        /// Gets or sets pie thickness. This is a dependency property.
        /// </summary>
        [Description("Gets or sets pie thickness. This is a dependency property.")]
        [DefaultValue( 25.0 )]
        public double Thickness
        {
             get { return ( double ) GetValue( ThicknessProperty ); }
             set { SetValue( ThicknessProperty, value ); }
        }
        /// <summary>
        /// Default 25. CoerceThickness clamps negative input to 0 before ThicknessChanged runs.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register( "Thickness", typeof( double ), typeof( ViewPie3D ),
            new PropertyMetadata( 25.0, new PropertyChangedCallback( ViewPie3D.ThicknessChanged ),
            new CoerceValueCallback( ViewPie3D.CoerceThickness ) ) );
        /// <summary>
        /// Has no equality guard: every change writes the Y component of m_dimensions as a float,
        /// for example 30.0 becomes 30f, and requests a redraw. SetPieSize later scales this same Y
        /// component.
        /// </summary>
        internal static void ThicknessChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ViewPie3D view = ( ViewPie3D ) d;
            double val = ( double ) e.NewValue;
            view.m_dimensions.m_fY = ( float ) val;
            view.NotifyPropertyChanged( PropertiesChangedFlags.GraphicsChanged );
        }

        /// <summary>
        /// Gets or sets titles style. This is a dependency property.
        /// </summary>
        [Description("Gets or sets titles style. This is a dependency property.")]
        [DefaultValue( PieTitleStyle.Titles )]
        public PieTitleStyle TitlesStyle
        {
             get { return ( PieTitleStyle ) GetValue( TitlesStyleProperty ); }
             set { SetValue( TitlesStyleProperty, value ); }
        }
        /// <summary>
        /// Default Titles. Changes notify with PropertiesChangedFlags.None rather than
        /// GraphicsChanged.
        /// </summary>
        public static readonly DependencyProperty TitlesStyleProperty =
            DependencyProperty.Register( "TitlesStyle", typeof( PieTitleStyle ), typeof( ViewPie3D ),
            new PropertyMetadata( PieTitleStyle.Titles, new PropertyChangedCallback( ViewPie3D.TitlesStyleChanged ) ) );
        /// <summary>
        /// Cached titles style. Only TitlesStyleChanged writes it.
        /// </summary>
        internal PieTitleStyle m_titlesStyle;
        /// <summary>
        /// Copies the new style into the field without any comparison and notifies with the None
        /// flag.
        /// </summary>
        internal static void TitlesStyleChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ViewPie3D view = ( ViewPie3D ) d;
            view.m_titlesStyle = ( PieTitleStyle ) e.NewValue;
            view.NotifyPropertyChanged( PropertiesChangedFlags.None );
        }

        /// <summary>
        /// Gets or sets number formatting string used when a numeric titles style is selected. This is a dependency property.
        /// </summary>
        [Description("Gets or sets number formatting string used when a numeric titles style is selected. This is a dependency property.")]
        [DefaultValue("0.0")]
        public string TitlesNumberFormat
        {
             get { return ( string ) GetValue( TitlesNumberFormatProperty ); }
             set { SetValue( TitlesNumberFormatProperty, value ); }
        }
        /// <summary>
        /// Default "0.0". The callback below copies the string into m_strTitlesNumberFormat.
        /// </summary>
        public static readonly DependencyProperty TitlesNumberFormatProperty =
            DependencyProperty.Register( "TitlesNumberFormat", typeof( string ), typeof( ViewPie3D ),
            new PropertyMetadata( "0.0", new PropertyChangedCallback( ViewPie3D.TitlesNumberFormatChanged ) ) );
        /// <summary>
        /// Starts at "0.0", the same as the metadata default, so the field is valid before any
        /// change.
        /// </summary>
        internal string m_strTitlesNumberFormat = "0.0";
        /// <summary>
        /// Stores the new format string as given, with no validation, and notifies with the None
        /// flag.
        /// </summary>
        internal static void TitlesNumberFormatChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ViewPie3D pieView = ( ViewPie3D ) d;
            pieView.m_strTitlesNumberFormat = ( string ) e.NewValue;
            pieView.NotifyPropertyChanged( PropertiesChangedFlags.None );
        }

        /// <summary>
        /// Gets or sets edge rounding percentage. This is a dependency property.
        /// </summary>
        [Description("Gets or sets edge rounding percentage. This is a dependency property.")]
        [DefaultValue( 5.0 )]
        public double Rounding
        {
             get { return ( double ) GetValue( RoundingProperty ); }
             set { SetValue( RoundingProperty, value ); }
        }
        /// <summary>
        /// Default 5. CoercePercents clamps the stored value to the range 0 to 100, so a value of
        /// 150 is stored as 100.
        /// </summary>
        public static readonly DependencyProperty RoundingProperty =
            DependencyProperty.Register( "Rounding", typeof( double ), typeof( ViewPie3D ),
            new PropertyMetadata( 5.0, new PropertyChangedCallback( ViewPie3D.RoundingChanged ),
            new CoerceValueCallback( ViewPie3D.CoercePercents ) ) );
        /// <summary>
        /// Mirrors the clamped value into m_dRoundingPercentage with no equality check and requests
        /// a redraw.
        /// </summary>
        internal static void RoundingChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ViewPie3D view = ( ViewPie3D ) d;
            view.m_dRoundingPercentage = ( double ) e.NewValue;            
            view.NotifyPropertyChanged( PropertiesChangedFlags.GraphicsChanged );
        }
        /// <summary>
        /// Starts at 5 to match the metadata default of Rounding.
        /// </summary>
        internal double m_dRoundingPercentage = 5.0d;

        /// <summary>
        /// Gets or sets pie first item start angle. This is a dependency property.
        /// </summary>
        [Description("Gets or sets pie first item start angle. This is a dependency property.")]
        [DefaultValue( 0.0 )]
        public double StartAngle
        {
            get { return ( double ) GetValue( StartAngleProperty ); }
            set { SetValue( StartAngleProperty, value ); }
        }
        /// <summary>
        /// Default 0 and no coercion callback, so any double, including a negative value or one
        /// above 360, is stored as given.
        /// </summary>
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register( 
            "StartAngle", typeof( double ), typeof( ViewPie3D ),
            new PropertyMetadata( 0.0, new PropertyChangedCallback( ViewPie3D.StartAngleChanged ) ) );
        /// <summary>
        /// Copies the angle into m_dStartAngle and requests a graphics redraw on every change.
        /// </summary>
        internal static void StartAngleChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ViewPie3D pieView = ( ViewPie3D ) d;
            pieView.m_dStartAngle = ( double ) e.NewValue;
            pieView.NotifyPropertyChanged( PropertiesChangedFlags.GraphicsChanged );
        }
        internal double m_dStartAngle;         

       
        /// <summary>
        /// Gets or sets lighting scheme. This is a dependency property.
        /// </summary>
        [DefaultValue(LightingScheme.DirectionalFromCamera)]
        [Description("Gets or sets lighting scheme. This is a dependency property.")]
        public LightingScheme LightingScheme
        {
            get { return ( LightingScheme ) GetValue( LightingSchemeProperty ); }
            set { SetValue( LightingSchemeProperty, value ); }
        }
        /// <summary>
        /// Default DirectionalFromCamera. The callback both caches the scheme and rebuilds the
        /// lights from it.
        /// </summary>
        public static readonly DependencyProperty LightingSchemeProperty =
            DependencyProperty.Register( "LightingScheme", typeof( LightingScheme ), typeof( ViewPie3D ),
            new PropertyMetadata( LightingScheme.DirectionalFromCamera, new PropertyChangedCallback( ViewPie3D.LightingSchemeChanged ) ) );
        /// <summary>
        /// Stores the scheme, then calls SetPredefinedLightingScheme before requesting the redraw,
        /// so the redraw runs with the new lights already in place.
        /// </summary>
        internal static void LightingSchemeChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ViewPie3D view = ( ViewPie3D ) d;
            view.m_lightingScheme = ( LightingScheme ) e.NewValue;
            view.SetPredefinedLightingScheme( view.m_lightingScheme );
		    view.NotifyPropertyChanged( PropertiesChangedFlags.GraphicsChanged );
        }
        /// <summary>
        /// Starts at DirectionalFromCamera to match the metadata default.
        /// </summary>
        internal LightingScheme m_lightingScheme = LightingScheme.DirectionalFromCamera;

        /// <summary>
        /// Gets or sets list of annotations. This is a dependency property.
        /// </summary>
        [Description( "Gets or sets list of annotations. This is a dependency property." )]
        public Annotation3DPieObservableCollection Annotations
        {
            get { return ( Annotation3DPieObservableCollection ) GetValue( AnnotationsProperty ); }
            set { SetValue( AnnotationsProperty, value ); }
        }
        /// <summary>
        /// Default null. Construct publishes m_listAnnotations through SetCurrentValue.
        /// </summary>
        public static readonly DependencyProperty AnnotationsProperty =
            DependencyProperty.Register( "Annotations", typeof( Annotation3DPieObservableCollection ), typeof( ViewPie3D ),
            new PropertyMetadata( null, new PropertyChangedCallback( ViewPie3D.AnnotationsChanged ) ) );

        /// <summary>
        /// Follows the same steps as ValuesChanged, but there is no sum to update and it notifies
        /// with the None flag.
        /// </summary>
        internal static void AnnotationsChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ViewPie3D view = ( ViewPie3D ) d;
            Annotation3DPieObservableCollection val = ( Annotation3DPieObservableCollection ) e.NewValue;

            // Reassigning the same non-null collection only re-parents the collection itself and
            // then returns.
            if ( view.m_listAnnotations == val && val != null)
            {
                view.m_listAnnotations.SetSubNodeOwners( view );
                return;
            }

            view.m_listAnnotations = val;

            if ( view.m_listAnnotations != null )
            {
                view.m_listAnnotations.SetSubNodeOwners( view );

                // Each annotation gets this view as owner, so its changes are routed back through
                // this view.
                foreach ( Annotation3DPie pi in view.m_listAnnotations )
                {
                    pi.SetSubNodeOwners( view );
                }
            }
            else
            {
                // A null assignment is replaced in the field by an empty collection owned by this
                // view, so the mouse handlers can always read Count and index into it.
                view.m_listAnnotations = new Annotation3DPieObservableCollection( view );
            }

            view.NotifyPropertyChanged( PropertiesChangedFlags.None );
        }

        /// <summary>
        /// Initialized here so that Construct can publish it and the mouse handlers always find a
        /// list.
        /// </summary>
        internal Annotation3DPieObservableCollection m_listAnnotations = new Annotation3DPieObservableCollection();

        /// <summary>
        /// Gets or sets pie material. This is a dependency property.
        /// </summary>
        [Description("Gets or sets pie material. This is a dependency property.")]
        public MaterialPie3D Material
        {
            get { return ( MaterialPie3D ) GetValue( MaterialProperty ); }
            set { SetValue( MaterialProperty, value ); }
        }
        /// <summary>
        /// Default null. Construct calls SetMaterialToTheme, which creates a material and publishes
        /// it here.
        /// </summary>
        public static readonly DependencyProperty MaterialProperty =
            DependencyProperty.Register( "Material", typeof( MaterialPie3D ), typeof( ViewPie3D ),
            new PropertyMetadata( null, new PropertyChangedCallback( ViewPie3D.MaterialChanged ) ) );
        /// <summary>
        /// ApplyMaterial stores the new material or, for null, creates a theme material. Creating
        /// that material calls SetCurrentValue, which runs this callback again with the non-null
        /// object before the outer call requests its own redraw.
        /// </summary>
        internal static void MaterialChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ViewPie3D view = ( ViewPie3D ) d;
            view.ApplyMaterial( ( MaterialPie3D ) e.NewValue );
            view.NotifyPropertyChanged( PropertiesChangedFlags.GraphicsChanged );
        }

        /// <summary>
        /// Gets or sets pie legend box. This is a dependency property.
        /// </summary>
        [Description("Gets or sets pie legend box. This is a dependency property.")]
        public LegendBoxPie3D LegendBox3DPie
        {
            get { return ( LegendBoxPie3D ) GetValue( LegendBox3DPieProperty ); }
            set { SetValue( LegendBox3DPieProperty, value ); }
        }
        public static readonly DependencyProperty LegendBox3DPieProperty =
            DependencyProperty.Register( "LegendBox3DPie", typeof( LegendBoxPie3D ), typeof( ViewPie3D ),
            new PropertyMetadata( null, new PropertyChangedCallback( ViewPie3D.LegendBox3DPieChanged ) ) );
        /// <summary>
        /// ApplyLegendBox accepts null and leaves the view without a legend box. Each use of
        /// m_legendBox3DPie in the mouse handlers checks for null first.
        /// </summary>
        internal static void LegendBox3DPieChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ViewPie3D view = ( ViewPie3D ) d;
            view.ApplyLegendBox( ( LegendBoxPie3D ) e.NewValue );
            view.NotifyPropertyChanged( PropertiesChangedFlags.GraphicsChanged );
        }
        
        /// <summary>
        /// Both constructors hand all pie-specific setup to Construct.
        /// </summary>
        public ViewPie3D( LightningChartUltimate owner ) : base( owner )
        {
            Construct();
        }

        public ViewPie3D()
        {
            Construct();
        }

        /// <summary>
        /// Freezable cloning first creates an empty view through the parameterless constructor.
        /// ClonePrivates then copies the private state that dependency-property cloning does not
        /// cover.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            return new ViewPie3D();
        }

        /// <summary>
        /// The base copies its own state first. The material is then shared by reference with the
        /// source, while the legend box is cloned so that the two views do not share one legend
        /// object.
        /// </summary>
        protected override void ClonePrivates( Freezable sourceFreezable )
        {
            base.ClonePrivates( sourceFreezable );

            ViewPie3D src = sourceFreezable as ViewPie3D;
            m_material						= src.m_material;   
            m_ambientColor					= src.m_ambientColor;           
            m_bPanning                      = src.m_bPanning;
            m_bCamTargetRotation            = src.m_bCamTargetRotation;
            // Copies the mouse-interaction bookkeeping: the pan mode, the rotation flag and the
            // counter of moves that land on the same coordinate.
            m_iCountOfOnMouseMoveCoordOnSameLocation = src.m_iCountOfOnMouseMoveCoordOnSameLocation;

            // Copies the remembered collection counts, so SetSubNodeOwners and
            // CheckPieValuesCountChange on the clone compare against the same baselines as the
            // source.
            m_iPrevAnnotationsCount         = src.m_iPrevAnnotationsCount;
            m_iPrevPieValuesCount           = src.m_iPrevPieValuesCount;

            // deep copy (member object values are copied)
            m_legendBox3DPie				= ( LegendBoxPie3D ) src.m_legendBox3DPie.Clone();
        }

        /// <summary>
        /// The base disposes first. Each owned child is then disposed and set to null, so a second
        /// Dispose call skips both.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if ( m_material != null )
            {
                m_material.Dispose();
                m_material = null;
            }

            if ( m_legendBox3DPie != null )
            {
                m_legendBox3DPie.Dispose();
                m_legendBox3DPie = null;
            }
        }

        /// <summary>
        /// Constructor code.
        /// </summary>
        protected override void Construct()
        {
            // The base setup runs first. The pie setup then creates the lock, builds theme
            // defaults for the material and the legend box, and publishes the field-initialized
            // collections.
            base.Construct();

            // Created before any property is published below, because UpdateSumOfValues locks on
            // this object.
            m_rotationLock = new object();
            // Each helper disposes any previous instance, creates a new one owned by this view and
            // publishes it through its dependency property.
            SetMaterialToTheme();
            SetLegendBox3DPieToTheme();
            
            // Each field already holds the instance being published, so AnnotationsChanged and
            // ValuesChanged take their early path, which only makes this view the owner of the
            // collection.
            SetCurrentValue( AnnotationsProperty, m_listAnnotations );
            SetCurrentValue( ValuesProperty, m_listPieItems );
        }

        /// <summary>
        /// After deserialization, the non-serialized lock is created again before the base
        /// deserialization logic runs.
        /// </summary>
        protected override void HandleDeserialization()
        {
            m_rotationLock = new object();
            base.HandleDeserialization();
        }

        /// <summary>
        /// Disposes the current material if there is one, then creates a new material owned by this
        /// view. Publishing it through SetCurrentValue runs MaterialChanged, which re-parents the
        /// new instance.
        /// </summary>
        private void SetMaterialToTheme()
        {
            if ( m_material != null )
                m_material.Dispose();

            m_material = new MaterialPie3D( this );
            SetCurrentValue( MaterialProperty, m_material );           
        }
        /// <summary>
        /// Does the same for the legend box: dispose the old one, create a new one owned by this
        /// view and publish it, which runs LegendBox3DPieChanged.
        /// </summary>
        private  void SetLegendBox3DPieToTheme()
        {
            if ( m_legendBox3DPie != null )
                m_legendBox3DPie.Dispose();

            m_legendBox3DPie = new LegendBoxPie3D( this );
            SetCurrentValue( LegendBox3DPieProperty, m_legendBox3DPie );
        }

        /// <summary>
        /// After the base creates the camera, it is switched to the PiePerspective preset.
        /// </summary>
        protected override void CreateCamera()
        {
            base.CreateCamera();
            m_camera.SetPredefinedCamera( PredefinedCamera.PiePerspective );
        }

        /// <summary>
        /// Sets the Y extent to 25 and publishes it as the thickness. Because 25 is also the
        /// metadata default of Thickness, the property and the dimensions start out equal.
        /// </summary>
        protected override void CreateDimensions()
        {
            base.CreateDimensions();
            m_dimensions.m_fY = 25.0f;

            SetCurrentValue( ThicknessProperty, ( double ) m_dimensions.m_fY );            
        }

        /// <summary>
        /// A non-null material becomes owned by this view. Null is never kept: SetMaterialToTheme
        /// replaces it with a new theme material.
        /// </summary>
        private  void ApplyMaterial( MaterialPie3D value )
        {                        
            m_material = value;           
            if ( m_material != null )
                m_material.SetSubNodeOwners( this );
            else
                SetMaterialToTheme();
        }

        /// <summary>
        /// Stores the legend box and, when it is not null, makes this view its owner. A null value
        /// simply leaves the view without a legend.
        /// </summary>
        private void ApplyLegendBox( LegendBoxPie3D value )
        {            
            m_legendBox3DPie = value;

            if ( m_legendBox3DPie != null )
                m_legendBox3DPie.SetSubNodeOwners( this );
        }

        /// <summary>
        /// List of lights.
        /// </summary>        
        [Browsable(false)]
        [DescriptionAttribute( "List of lights." )]
        public override Light3DObservableCollection Lights
        {
            get
            {
                // Exposes the base light list directly and has no setter. The lighting scheme, not
                // direct assignment, decides its contents.
                return m_listLights;
            }
        }

        /// <summary>
        /// Dimensions (size) of the 3D chart view.
        /// </summary>        
        [Browsable(false)]
        [DescriptionAttribute( "Dimensions (size) of the 3D chart view." )]
        public override PointFloatXYZ Dimensions
        {
            get
            {
                // Returns the live dimensions object rather than a copy. ThicknessChanged and
                // SetPieSize both modify it in place.
                return m_dimensions;
            }
        }



        /// <summary>
        /// Rebuilds m_dSumOfValues from zero on each call. For example, slices 10, 20 and 30 give
        /// 60, and an empty collection gives 0. Any slice that has no owner is adopted during the
        /// pass.
        /// </summary>
        internal void UpdateSumOfValues()
        {
            bool bAddOwner = false;

            // The reset and the summing happen under the lock, so no partial total is written
            // while another call holding the lock is running.
            lock ( m_rotationLock )
            {
                m_dSumOfValues = 0;
                
                foreach ( PieSlice pi in m_listPieItems )
                {
                    // A slice added without an owner is given this view as owner here, and the
                    // flag records that the draw state of all slices must be refreshed.
                    if ( pi.m_owner == null )
                    {
                        pi.SetSubNodeOwners( this );
                        bAddOwner = true;
                    }

                    m_dSumOfValues += pi.m_dValue;
                }
            }

            // Runs outside the lock and only after an adoption. It marks every slice as changed
            // and resets the annotation draw areas.
            if ( bAddOwner )
                SetPropertyChangedToAllPieSlices();
        }

        /// <summary>
        /// Sets m_bPropertyChanged on every slice and resets the draw area of every annotation.
        /// </summary>
        internal void SetPropertyChangedToAllPieSlices()
        {
            foreach ( PieSlice s in m_listPieItems )
                s.m_bPropertyChanged = true;

            foreach ( Annotation3DPie pa in m_listAnnotations )
                pa.ResetDrawArea();
        }

        /// <summary>
        /// After the base frees its own data, the draw area of each pie annotation is reset. When
        /// the list is null, this extra step is skipped.
        /// </summary>
        protected override void FreeAnnotationsDrawData()
        {
            base.FreeAnnotationsDrawData();

            if ( m_listAnnotations == null ) return;
            foreach ( Annotation3DPie pa in m_listAnnotations )
                pa.ResetDrawArea();
        }

        /// <summary>
        /// Occurs when mouse is moved on chart surface. 
        /// For more information of mouse events read MouseItemBase.LocationObject topic.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="eventType"></param>
        /// <returns></returns>
        protected override bool MouseMoved( MouseEventArgs eventArguments, MouseEventType eventType, 
            LightningChartUltimate chart )
        {
            // Offers a mouse move to its targets in priority order and returns true as soon as one
            // of them consumes it. The function returns early when there is no owner, when the
            // base handles the move, or when MoveOnSameCoordinate reports true.
            if ( m_owner == null ) 
                return false;

            // Clears the legend box's sub-targets from the previous move before any hit testing,
            // so a hit that is no longer under the cursor is not kept.
            if ( m_legendBox3DPie != null )
            {
                m_legendBox3DPie.m_mousedBoxObjectFromIntensityMeter = null;
                m_legendBox3DPie.m_mousedBoxObjectFromSeriesTitle3D = null;
            }

            if ( base.MouseMoved( eventArguments, eventType, chart ) )
                return true;

            // Every handler below receives the inverse of m_bMouseIsOverGraph.
            bool bIsOverGraph = !m_bMouseIsOverGraph;
            int mouseX = chart.m_iMouseCoordX;
            int mouseY = chart.m_iMouseCoordY;

            if ( MoveOnSameCoordinate( mouseX, mouseY ) ) 
                return false;

            // A stored item that is in an active state (not Idle, IdleMouseOver or Release) is
            // handled first and remembered as prevItem, so the checks below skip it. If it does
            // not consume the move, the storage is cleared. A stored Idle item is also cleared,
            // while IdleMouseOver and Release items stay stored.
            MouseItemBase prevItem = null;
            if ( m_bCamTargetRotation == false && m_mouseItemMousedStorage.Item is MouseItemBase )
            {
                MouseItemBase item = m_mouseItemMousedStorage.Item as MouseItemBase;
                if ( item.m_enumState != MouseItemBase.ObjectMouseState.IdleMouseOver && item.m_enumState != MouseItemBase.ObjectMouseState.Idle
                    && item.m_enumState != MouseItemBase.ObjectMouseState.Release )
                {
                    prevItem = item;

                    if ( HandleMouseMoveAction( eventArguments, bIsOverGraph, item ) )
                        return true;
                    else
                        m_mouseItemMousedStorage.Item = null;
                }
                else
                    if ( item.m_enumState == MouseItemBase.ObjectMouseState.Idle )
                        m_mouseItemMousedStorage.Item = null;
            }


            // The chart title is tested only when it is visible, interactive and not the prevItem
            // that was already handled above.
            if ( m_chartBase.m_title.m_bVisible && m_chartBase.m_title.m_bMouseInteraction && m_chartBase.m_title != prevItem )
            {
                if ( HandleMouseMoveAction( eventArguments, bIsOverGraph, m_chartBase.m_title ) )
                    return true;
            }

            if ( HandleScrollBarsMouseMove( eventArguments, bIsOverGraph, prevItem ) )
                return true;

            bool bLegendBoxUpdated;
            // The legend box is tested when it exists, is visible, is interactive and was not
            // already handled as prevItem.
            if ( m_legendBox3DPie != null && m_legendBox3DPie.m_bVisible && m_legendBox3DPie.m_bMouseInteraction
                && m_legendBox3DPie != prevItem )
            {
                m_legendBox3DPie.m_mousedBoxObjectFromIntensityMeter = null;
                m_legendBox3DPie.m_mousedBoxObjectFromSeriesTitle3D = null;

                bLegendBoxUpdated = false;
                // Row highlighting applies only when the legend box is set to highlight series and
                // is currently in the IdleMouseOver state.
                if ( m_legendBox3DPie.m_bHighlightSeriesWhenMouseOverTitle
                    && m_legendBox3DPie.m_enumState == MouseItemBase.ObjectMouseState.IdleMouseOver )
                {
                    bool legBoxHighlightSeries = false;

                    foreach ( PieSlice pie in m_listPieItems )
                    {
                        // Each slice is treated as its legend-row object. Only a row whose linked
                        // series data is a PieSlice takes part in highlighting.
                        LegendBoxMouseObject pieLegendBoxMouse = pie;
                        bool bPieMarked = false;
                        bool bPieMark = false;

                        PieSlice ps = pieLegendBoxMouse.m_seriesDataUsedInLegendBoxObject as PieSlice;

                        if ( ps != null )
                        {
                            // Records the highlight state before the hit test, so that a change of
                            // state can be detected afterwards.
                            bPieMarked = ps.m_bSetHighlightPivot;

                            // The row under the cursor is highlighted. Any other row is
                            // unhighlighted, and the legend counts as updated only when that row's
                            // highlight actually changed.
                            if ( pieLegendBoxMouse.CheckLocationLegendBoxDataRow( mouseX, mouseY, 
                                m_legendBox3DPie, this ) )
                            {
                                ps.SetHighlight();
                                bLegendBoxUpdated = true;
                                legBoxHighlightSeries = true;
                            }
                            else
                            {
                                ps.RemoveHighlight();
                                if ( bPieMarked != ps.m_bSetHighlightPivot )
                                    bLegendBoxUpdated = true;
                            }

                            bPieMark = ps.m_bSetHighlightPivot;
                        }

                        // OnPieMarkChanged fires only on a transition, for example false to true
                        // when the cursor enters a row. For a row without a PieSlice both flags
                        // stay false, so nothing fires.
                        if ( bPieMarked != bPieMark )
                            OnPieMarkChanged( bPieMark, ps );
                    }

                    // When any row is under the cursor, the legend box remembers its state, claims
                    // the storage slot if it is empty and ends the move. In that case the box's
                    // own move action is not run.
                    if ( legBoxHighlightSeries )
                    {
                        m_legendBox3DPie.m_prevState = m_legendBox3DPie.m_enumState;

                        if ( m_mouseItemMousedStorage.Item == null )
                            m_mouseItemMousedStorage.Item = m_legendBox3DPie;
                        return true; // Return from here!
                    }
                }
                    
                // When the box's own action consumes the move, a row-highlight change also sets
                // the legend's changed flag.
                if ( HandleMouseMoveAction( eventArguments, bIsOverGraph, m_legendBox3DPie ) )
                {
                    if ( bLegendBoxUpdated )
                        m_legendBox3DPie.m_bChanged = true;
                    return true; // Return from here!
                }

                // A highlight change still counts as handled even when the box action did not
                // consume the move, so annotations and slices are not tested.
                if ( bLegendBoxUpdated )
                {
                    return true; // Return from here!
                }
            }

            // Annotations are walked from last to first, so where several could take the move, the
            // later one in the list wins. Hidden annotations and prevItem are skipped.
            int iAnnotationCount = m_listAnnotations.Count;
            for ( int i = iAnnotationCount - 1; i >= 0; i-- )
            {
                Annotation3DPie pa = m_listAnnotations[ i ];
                if ( pa.m_bVisible == false || pa == prevItem )
                    continue;

                if ( HandleMouseMoveAction( eventArguments, bIsOverGraph, pa ) )
                    return true; // Return from here!
            }

            // The title of each slice gets a chance to consume the move before the slice geometry
            // is hit-tested.
            foreach ( PieSlice s in m_listPieItems )
            {
                if ( HandleMouseMoveAction( eventArguments, bIsOverGraph, s.m_title ) )
                    return true;
            }

            // Converts the cursor to a scene ray through the chart. The same ray is used for slice
            // intersection here and stored for RepaintRequest.
            m_mouseCoordInScene = m_chartBase.GetRayFromScreenCoord( new 
                SharpDX.Vector2( (float) mouseX, (float) mouseY ) );

            object nearestItemToMouse = null;

            // When the event carries a mouse button, the search is tied to that button. A plain
            // move searches against the left button with button matching off.
            MouseButtonEventArgs mouseArgs = eventArguments as MouseButtonEventArgs;
            if ( mouseArgs != null )
                nearestItemToMouse = GetNearestMousedItem( mouseX, mouseY, mouseArgs.ChangedButton, 
                    true, m_mouseCoordInScene );
            else
                nearestItemToMouse = GetNearestMousedItem( mouseX, mouseY,
                    MouseButton.Left, false, m_mouseCoordInScene );

            
            // A slice hit by the ray gets its own repaint request. Without a hit, every slice
            // except prevItem is passed to RepaintRequest, so each can update its hover state.
            if ( nearestItemToMouse is PieSlice)
            {
                if ( RepaintRequest( eventArguments, eventType, nearestItemToMouse as PieSlice,
                    HandleMouseMoveEvents.HandleCaptureOrReleaseEventAfterObjectMouseStateChange ) )
                    return true;
            }
            else
            {
                foreach ( PieSlice s in m_listPieItems )
                {
                    if ( s == prevItem )
                        continue;

                    if ( RepaintRequest( eventArguments, eventType, s,
                    HandleMouseMoveEvents.HandleCaptureOrReleaseEventAfterObjectMouseStateChange ) )
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Passes the mark change to the legend box. A null item, which comes from a legend row
        /// without a slice, is ignored.
        /// </summary>
        private void OnPieMarkChanged( bool isVisible, PieSlice item )
        {
            if ( item != null )
                m_legendBox3DPie.OnPieMarkChanged( isVisible, item );
        }

        /// <summary>
        /// Occurs when a mouse button is pressed. This function can be used to provide
        /// custom processing required. For more information of mouse events read MouseItemBase.LocationObject topic.
        /// </summary>
        /// <param name="e">Mouse Events Arguments from Mouse Down Event</param>
        /// <param name="eventType">Mouse Event Type. Here it unused</param> 
        /// <returns></returns>
        protected override bool MouseDown( MouseEventArgs eventArguments, MouseEventType eventType, 
            LightningChartUltimate chart )
        {
            
            // Offers a button press to its targets in priority order. If none of them takes it, a
            // press mapped to Rotate or Pan records the starting camera state.
            if ( m_owner == null )
                return false;

            // The base result is not used: the pie targets below are checked whether or not the
            // base acted.
            base.MouseDown( eventArguments, eventType, chart );    

            bool bIsOverGraph = !m_bMouseIsOverGraph;
            int mouseX = chart.m_iMouseCoordX;
            int mouseY = chart.m_iMouseCoordY;            

            // Unlike the move handler, the title is offered the press only when it is also movable
            // by mouse.
            if ( m_chartBase.m_title != null && m_chartBase.m_title.m_bVisible && m_chartBase.m_title.m_bMouseInteraction && m_chartBase.m_title.m_bMoveByMouse  )
                if ( HandleMouseDownAction( eventArguments, bIsOverGraph, m_chartBase.m_title ) )
                    return true;

            if ( HandleScrollBarsMouseDown( eventArguments, eventType, bIsOverGraph ) )
                return true;

            // Legend hit testing uses the border rectangle with inclusive edges. For example, with
            // Left 100 and Right 200, both x = 100 and x = 200 count as inside.
            if ( m_legendBox3DPie != null && m_legendBox3DPie.m_bVisible && m_legendBox3DPie.m_bMouseInteraction )
            {
                if ( mouseX >= m_legendBox3DPie.m_borderRect.Left && mouseX <= m_legendBox3DPie.m_borderRect.Right && 
                    mouseY >= m_legendBox3DPie.m_borderRect.Top && mouseY <= m_legendBox3DPie.m_borderRect.Bottom )
                {
                    m_legendBox3DPie.m_mousedBoxObjectFromIntensityMeter = null;
                    m_legendBox3DPie.m_mousedBoxObjectFromSeriesTitle3D = null;

                    // With checkboxes shown, the press is tested against each row's checkbox.
                    // Otherwise it is tested against each row's title. The first row that accepts
                    // the press ends the handling.
                    if ( m_legendBox3DPie.m_bShowCheckboxes )
                    {
                        foreach ( PieSlice pie in m_listPieItems )
                        {

                            LegendBoxMouseObject slLegendBox = pie;
                            if ( slLegendBox.CheckLocationLegendBoxCheckBoxDown( mouseX, mouseY, 
                                m_legendBox3DPie, this ) )
                                return true; // Return from here!
                        }
                    }
                    else
                    {
                        foreach ( PieSlice pie in m_listPieItems )
                        {
                            LegendBoxMouseObject slLegendBox = pie;
                            if ( slLegendBox.CheckLocationLegendBoxTitleDown( mouseX, mouseY, 
                                m_legendBox3DPie, this ) )
                                return true; // Return from here!
                        }
                    }


                }

                // A press inside the box that no row took, or a press outside the box, is still
                // offered to the legend box as a whole.
                if ( HandleMouseDownAction( eventArguments, bIsOverGraph, m_legendBox3DPie ) )
                    return true; // Return from here!
            }

            // Annotations are tested from last to first, matching the order used in the move
            // handler.
            int iAnnotationCount = m_listAnnotations.Count;
            if ( iAnnotationCount > 0 )
            {
                for ( int i = iAnnotationCount - 1; i >= 0; i-- )
                {
                    Annotation3DPie pa = m_listAnnotations[ i ];

                    if ( HandleMouseDownAction( eventArguments, bIsOverGraph, pa ) )
                        return true;                    
                }
            }

            // Slice titles come before slice geometry, so a press on a title is not treated as a
            // press on the slice beneath it.
            foreach ( PieSlice pi in m_listPieItems )
            {
                if ( HandleMouseDownAction( eventArguments, bIsOverGraph, pi.m_title ) )
                    return true;
            }

            m_mouseCoordInScene = m_chartBase.GetRayFromScreenCoord( new SharpDX.Vector2( ( float ) mouseX,
                ( float ) mouseY ) );


            // Only a hit that is a MouseItemBase is used. Any other object from the search becomes
            // null and is skipped.
            MouseItemBase nearestItemToMouse = null;

            MouseButtonEventArgs mouseArgs = eventArguments as MouseButtonEventArgs;
            if ( mouseArgs != null )
                nearestItemToMouse = GetNearestMousedItem( mouseX, mouseY, mouseArgs.ChangedButton, 
                    true, m_mouseCoordInScene ) as MouseItemBase;
            else
                nearestItemToMouse = GetNearestMousedItem( mouseX, mouseY, 
                    MouseButton.Left, false, m_mouseCoordInScene ) as MouseItemBase;
            
            if ( nearestItemToMouse != null )
                if ( HandleMouseDownAction( eventArguments, bIsOverGraph, nearestItemToMouse ) )
                    return true;

            

            // The button states are read from the event itself, so a button already held down also
            // counts, not only the button that caused this event.
            bool bLeftPressed = (eventArguments.LeftButton == MouseButtonState.Pressed );
            bool bRightPressed = (eventArguments.RightButton == MouseButtonState.Pressed );

            // Starting a rotation records the press point, the camera target, the camera position,
            // the view and projection matrices and the three rotation angles. Later moves then
            // work relative to this start rather than to the previous frame.
            if ( (bLeftPressed && m_zoomPanOptions.LeftMouseButtonAction == MouseButtonAction3D.Rotate )
                || (bRightPressed && m_zoomPanOptions.RightMouseButtonAction == MouseButtonAction3D.Rotate ) )
            {
                m_bCamTargetRotation = true;
                m_pointPanStart = new PointInt( mouseX, mouseY );


                m_vPanStartCamTarget = new SharpDX.Vector3( m_camera.m_target.m_fX,
                    m_camera.m_target.m_fY, m_camera.m_target.m_fZ );

                m_vPanStartCamLocation = m_camera.ViewPosition;

                m_panStartCamViewMtx = m_camera.m_viewMatrix;
                m_panStartCamProjMtx = m_camera.m_projectionMatrix;
                
                m_dCamRotationXOnStart = m_camera.m_dRotationX;
                m_dCamRotationYOnStart = m_camera.m_dRotationY;
                m_dCamRotationZOnStart = m_camera.m_dRotationZ;
            }

            // Pan start records the same point, target, position and matrices. When one pressed
            // button maps to Rotate and another pressed button maps to Pan, both this block and
            // the rotation block run.
            if ( (bLeftPressed && m_zoomPanOptions.LeftMouseButtonAction == MouseButtonAction3D.Pan )
                 || (bRightPressed && m_zoomPanOptions.RightMouseButtonAction == MouseButtonAction3D.Pan ) ) 
			{
				m_bPanning = MouseButtonAction3D.Pan;
				
                m_pointPanStart = new PointInt( mouseX, mouseY );


                m_vPanStartCamTarget = new SharpDX.Vector3( m_camera.m_target.m_fX,
                        m_camera.m_target.m_fY, m_camera.m_target.m_fZ );
                m_vPanStartCamLocation = m_camera.ViewPosition;

				m_panStartCamViewMtx = m_camera.m_viewMatrix;
				m_panStartCamProjMtx = m_camera.m_projectionMatrix;            
            }
            


            // Returns false even after a rotation or pan has started, so starting a camera action
            // is never reported as an item consuming the press.
            return false;
        }

        /// <summary>
        /// Occurs after MouseDown and MouseDownM events when mouse button is pressed and released quickly. 
        /// For more information of mouse events read MouseItemBase.LocationObject topic.
        /// </summary>
        /// <param name="eventArguments">Mouse Events Arguments after MouseDown and MouseDownMFB Events</param>
        /// <param name="eventType">Mouse Event Type. Here it unused</param> 
        /// <returns></returns>       
        protected override bool MouseClicked( MouseEventArgs eventArguments, 
            MouseEventType eventType, LightningChartUltimate chart )
        {
            // Handles a quick press and release. The first target whose state is no longer Idle
            // after UpdateChanges is put into the storage slot, and the function returns true.
            base.MouseClicked( eventArguments, eventType, chart );  

            bool bIsOverGraph = !m_bMouseIsOverGraph;
            int mouseX = chart.m_iMouseCoordX;
            int mouseY = chart.m_iMouseCoordY;

            // The title is updated with its first flag set to true, and a non-Idle state
            // afterwards claims the click.
            if ( m_chartBase.m_title.m_bVisible && m_chartBase.m_title.m_bMouseInteraction )
            {
                m_chartBase.m_title.UpdateChanges( eventArguments, eventType, 
                    HandleMouseMoveEvents.HandleCaptureOrReleaseEventAfterObjectMouseStateChange, true, bIsOverGraph );
                if ( m_chartBase.m_title.m_enumState != MouseItemBase.ObjectMouseState.Idle )
                {
                    m_mouseItemMousedStorage.Item = m_chartBase.m_title;
                    return true; // Return from here !
                }
            }

            // The scroll bars get the click before the legend box, which gives them the same
            // priority as in the move and down handlers.
            if ( HandleScrollBarsClicked( eventArguments, eventType, bIsOverGraph ) )
                return true;                 

            if ( m_legendBox3DPie != null && m_legendBox3DPie.m_bVisible && m_legendBox3DPie.m_bMouseInteraction )
            {
                if ( mouseX >= m_legendBox3DPie.m_borderRect.Left && mouseX <= m_legendBox3DPie.m_borderRect.Right && 
                     mouseY >= m_legendBox3DPie.m_borderRect.Top && mouseY <= m_legendBox3DPie.m_borderRect.Bottom )
                {
                    m_legendBox3DPie.m_mousedBoxObjectFromIntensityMeter = null;
                    m_legendBox3DPie.m_mousedBoxObjectFromSeriesTitle3D = null;

                    // The row checks are the same as in MouseDown, so a click on a checkbox or
                    // title row ends the handling before the box itself is updated.
                    if ( m_legendBox3DPie.m_bShowCheckboxes )
                    {
                        foreach ( PieSlice pie in m_listPieItems )
                        {
                            LegendBoxMouseObject slLegendBox = pie;
                            if ( slLegendBox.CheckLocationLegendBoxCheckBoxDown( mouseX, mouseY, 
                                m_legendBox3DPie, this ) )
                                return true; // Return from here!
                        }
                    }
                    else
                    {
                        foreach ( PieSlice pie in m_listPieItems )
                        {
                            LegendBoxMouseObject slLegendBox = pie;
                            if ( slLegendBox.CheckLocationLegendBoxTitleDown( mouseX, mouseY, 
                                m_legendBox3DPie, this ) )
                                return true; // Return from here!
                        }
                    }

                }

                // The legend box is updated as a whole with its first flag false. A non-Idle
                // result makes it the stored item.
                m_legendBox3DPie.UpdateChanges( eventArguments, eventType, 
                    HandleMouseMoveEvents.HandleCaptureOrReleaseEventAfterObjectMouseStateChange, false, bIsOverGraph );
                if ( m_legendBox3DPie.m_enumState != MouseItemBase.ObjectMouseState.Idle )
                {
                    m_mouseItemMousedStorage.Item = m_legendBox3DPie;
                    return true; // Return from here !
                }
            }

            // Annotations are walked from last to first. The first one that leaves Idle becomes
            // the stored item.
            int iAnnotationCount = m_listAnnotations.Count;
            for ( int i = iAnnotationCount - 1; i >= 0; i-- )
            {
                Annotation3DPie pa = m_listAnnotations[ i ];
                pa.UpdateChanges( eventArguments, eventType, 
                    HandleMouseMoveEvents.HandleCaptureOrReleaseEventAfterObjectMouseStateChange, false, false );
                if ( pa.m_enumState != MouseItemBase.ObjectMouseState.Idle )
                {
                    m_mouseItemMousedStorage.Item = pa;

                    // Selecting this annotation clears the selection of every other annotation and
                    // resets their draw areas. A child-change notification is sent only when at
                    // least one was deselected.
                    if ( pa.m_bSelected )
                    {
                        bool bChange = false;
                        foreach ( Annotation3DPie innerPa in m_listAnnotations )
                        {
                            if ( innerPa != pa && innerPa.m_bSelected )
                            {
                                innerPa.m_bSelected = false;
                                innerPa.ResetDrawArea();
                                bChange = true;
                            }
                        }

                        if ( bChange )
                            ChildPropertyChanged( this, this, PropertiesChangedFlags.None, "" );
                    }

                    return true;
                }
            }

            // Each slice title is updated. The first title that is no longer Idle is stored and
            // ends the click.
            foreach ( PieSlice pi in m_listPieItems )
            {
                SeriesTitle3D title = pi.m_title;
                title.UpdateChanges( eventArguments, eventType, 
                    HandleMouseMoveEvents.HandleCaptureOrReleaseEventAfterObjectMouseStateChange, true, bIsOverGraph );
                if ( title.m_enumState != MouseItemBase.ObjectMouseState.Idle )
                {
                    m_mouseItemMousedStorage.Item = title;
                    return true; // Return from here !
                }
            }
           
            m_mouseCoordInScene = m_chartBase.GetRayFromScreenCoord( new SharpDX.Vector2( 
                ( float ) mouseX, ( float ) mouseY ) );

            MouseButtonEventArgs mouseArgs = eventArguments as MouseButtonEventArgs;
            MouseItemBase nearestItemToMouse = null;
            if ( mouseArgs != null )
                nearestItemToMouse = GetNearestMousedItem( mouseX, mouseY, mouseArgs.ChangedButton, 
                    true, m_mouseCoordInScene ) as MouseItemBase;
            else
                nearestItemToMouse = GetNearestMousedItem( mouseX, mouseY, 
                    MouseButton.Left, false, m_mouseCoordInScene ) as MouseItemBase;
            
            if ( nearestItemToMouse != null )
            {
                // Only a slice hit gets UpdateChanges with the scene ray. Any other item type is
                // judged by the state it already has.
                if ( nearestItemToMouse is PieSlice )
                {
                    ( nearestItemToMouse as PieSlice ).UpdateChanges( eventArguments, 
                        eventType, m_mouseCoordInScene, HandleMouseMoveEvents.None );
                }

                if ( nearestItemToMouse.m_enumState != MouseItemBase.ObjectMouseState.Idle )
                {
                    m_mouseItemMousedStorage.Item = nearestItemToMouse;
                    return true; // Return from here !
                }
            }

            return false;
        }

        /// <summary>
        /// Occurs when a mouse button has been released. This function can be used to provide
        /// custom processing required.For more information of mouse events read MouseItemBase.LocationObject topic.
        /// </summary>
        /// <param name="e">Mouse Events Arguments from Mouse Up Event</param>
        /// <param name="eventType">Mouse Event Type. Here it unused</param> 
        /// <returns></returns>
        protected override bool MouseUp( MouseEventArgs eventArguments, MouseEventType eventType, 
            LightningChartUltimate chart )
        {

            // Offers a button release to every target instead of stopping at the first one. Two
            // ref flags collect the results: whether the previous state was idle, and whether any
            // release changed a state. The second flag is what the function returns.
            if ( m_owner == null ) 
                return false;

            bool bIsOverGraph = !m_bMouseIsOverGraph;
            bool prevStateWasIdle = true;
            bool mouseUpStateChanged = false;

            int mouseX = chart.m_iMouseCoordX;
            int mouseY = chart.m_iMouseCoordY;
            // The title is updated only when it is visible and interactive. The scroll bars are
            // always updated.
            if ( m_chartBase.m_title.m_bVisible && m_chartBase.m_title.m_bMouseInteraction )
                HandleMouseUpAction( eventArguments, eventType, bIsOverGraph, ref prevStateWasIdle, 
                    ref mouseUpStateChanged, m_chartBase.m_title );

            HandleScrollBarsMouseUp( eventArguments, eventType, bIsOverGraph, 
                ref prevStateWasIdle, ref mouseUpStateChanged );
            
            if ( m_legendBox3DPie != null && m_legendBox3DPie.m_bVisible && m_legendBox3DPie.m_bMouseInteraction )
            {
                if ( mouseX >= m_legendBox3DPie.m_borderRect.Left && mouseX <= m_legendBox3DPie.m_borderRect.Right &&
                     mouseY >= m_legendBox3DPie.m_borderRect.Top && mouseY <= m_legendBox3DPie.m_borderRect.Bottom )
                {
                    m_legendBox3DPie.m_mousedBoxObjectFromIntensityMeter = null;
                    m_legendBox3DPie.m_mousedBoxObjectFromSeriesTitle3D = null;

                    if ( m_legendBox3DPie.m_bShowCheckboxes )
                    {
                        foreach ( PieSlice pie in m_listPieItems )
                        {

                            // With checkboxes shown, a release on a row checkbox ends the
                            // handling. When the legend box also has a sub-target set in
                            // m_mousedBoxObjectFromIntensityMeter, the slice's explode flag is
                            // toggled. SetCurrentValue then pushes the new flag into
                            // ExplodeProperty so the property and the field agree.
                            if ( ( ( LegendBoxMouseObject ) pie ).CheckLocationLegendBoxCheckBoxMovedAndMouseRelease( mouseX, mouseY, 
                                m_legendBox3DPie,  this ) )
                            {
                                if ( m_legendBox3DPie.m_mousedBoxObjectFromIntensityMeter != null )
                                {                                    
                                    pie.m_bExplode = !pie.m_bExplode;
                                    pie.SetCurrentValue( PieSlice.ExplodeProperty, pie.m_bExplode );
                                }

                                return true; // Return from here!
                            }
                        }
                    }
                    else
                    {
                        // Without checkboxes, a release on a row title ends the handling without
                        // changing the slice.
                        foreach ( PieSlice pie in m_listPieItems )
                        {
                            LegendBoxMouseObject slLegendBox = pie;
                            if ( slLegendBox.CheckLocationLegendBoxTitleMovedAndMouseRelease( mouseX, mouseY, 
                                m_legendBox3DPie, this ) )
                                return true;
                        }
                    }
                }

                // Reached when the release is outside the box, or inside it but not on any row.
                // The legend box is then handled as a whole.
                HandleMouseUpAction( eventArguments, eventType, bIsOverGraph, ref prevStateWasIdle, 
                    ref mouseUpStateChanged, m_legendBox3DPie );
            }

            // Every annotation, from last to first, and then every slice title receives the
            // release. The ref flags accumulate across all of these calls.
            int iAnnotationCount = m_listAnnotations.Count;
            if ( iAnnotationCount > 0 )
            {
                for ( int i = iAnnotationCount - 1; i >= 0; i-- )
                {
                    Annotation3DPie pa = m_listAnnotations[ i ];

                    HandleMouseUpAction( eventArguments, eventType, bIsOverGraph, ref 
                        prevStateWasIdle, ref mouseUpStateChanged, pa );
                }
            }

            foreach ( PieSlice pi in m_listPieItems )
            {
                HandleMouseUpAction( eventArguments, eventType, bIsOverGraph, ref 
                    prevStateWasIdle, ref mouseUpStateChanged, pi.m_title );
            }

            m_mouseCoordInScene = m_chartBase.GetRayFromScreenCoord( 
                new SharpDX.Vector2( ( float ) mouseX, ( float ) mouseY ) );

            MouseItemBase nearestItemToMouse = null;
            MouseButtonEventArgs mouseArgs = eventArguments as MouseButtonEventArgs;
            if ( mouseArgs != null )
                nearestItemToMouse = GetNearestMousedItem( mouseX, mouseY, mouseArgs.ChangedButton, 
                    true, m_mouseCoordInScene ) as MouseItemBase;
            else
                nearestItemToMouse = GetNearestMousedItem( mouseX, mouseY, 
                    MouseButton.Left, false, m_mouseCoordInScene ) as MouseItemBase;
            
            // The flags change only when UpdateChanges reports a state change for the slice that
            // was hit. Any other item type leaves bStateChanged false.
            if ( nearestItemToMouse != null )
            {
                bool bStateChanged = false;
                if ( nearestItemToMouse is PieSlice )
                    bStateChanged = ( ( PieSlice ) nearestItemToMouse ).UpdateChanges( eventArguments, eventType,
                        m_mouseCoordInScene, HandleMouseMoveEvents.None );

                if ( bStateChanged )
                {
                    // When an earlier target in this release already left idle, the hit slice is
                    // reset to idle. In either case it takes the storage slot only if the slot is
                    // empty.
                    if ( prevStateWasIdle == false )
                        ViewBase.SetMousedItemToIdle( nearestItemToMouse );

                    if ( m_mouseItemMousedStorage.Item == null )
                        m_mouseItemMousedStorage.Item = nearestItemToMouse;
                    prevStateWasIdle = false;
                    mouseUpStateChanged = true;
                }
            }

            // The search above leaves one entry per intersected slice in the shared list. Every
            // entry after the first is forced idle. For example, with three overlapping slices,
            // entries 1 and 2 are reset.
            int count = m_listNearestMousedObjects.Count;
            if ( count > 1)
            {
                for ( int i = 1; i < count; i++ )
                {
                    MouseItemBase item = m_listNearestMousedObjects[ i ].m_objectReference as MouseItemBase;
                    ViewBase.SetMousedItemToIdle( item );
                }
            }
            
            return mouseUpStateChanged;
        }

        /// <summary>
        /// Occurs when mouse wheel is scrolled. This function can be used to provide
        /// custom processing required. For more information of mouse events read MouseItemBase.LocationObject topic.
        /// </summary>
        /// <param name="e">Mouse Events Arguments from Mouse Wheel Spinning</param>        
        /// <returns></returns>
        public override bool MouseWheelScrolled( MouseWheelEventArgs eventArguments, LightningChartUltimate chart )
        {
            // A stored item that is in an active state, and no camera rotation in progress, gets
            // the wheel event first. The event is consumed if that item stays non-Idle afterwards.
            // Otherwise the base decides.
            bool bIsOverGraph = !m_bMouseIsOverGraph;
            if ( m_bCamTargetRotation == false && m_mouseItemMousedStorage.Item is MouseItemBase )
            {
                MouseItemBase item = m_mouseItemMousedStorage.Item as MouseItemBase;
                if (  item.m_enumState != MouseItemBase.ObjectMouseState.IdleMouseOver && 
                    item.m_enumState != MouseItemBase.ObjectMouseState.Idle )
                {
                    item.UpdateChanges( eventArguments, MouseEventType.WheelScrolled, 
                        HandleMouseMoveEvents.HandleCaptureOrReleaseEventAfterObjectMouseStateChange, false, bIsOverGraph );
                    if ( item.m_enumState != MouseItemBase.ObjectMouseState.Idle )
                        return true;
                }
            }

            if ( base.MouseWheelScrolled( eventArguments, chart ) )
                return true;

            return false;
        }

        /// <summary>
        /// Slices are updated with the stored scene ray. Every other item type is handled entirely
        /// by the base.
        /// </summary>
        internal override bool RepaintRequest( MouseEventArgs e, MouseEventType eventType, MouseItemBase item, HandleMouseMoveEvents evnt )
        {
            bool bStateChanged = false;
            if ( item is PieSlice )
                ( item as PieSlice ).UpdateChanges( e, eventType, m_mouseCoordInScene, evnt );
            else
                return base.RepaintRequest( e, eventType, item, evnt );
            

            // Because && binds tighter than ||, this condition reads as: (the stored item is in
            // IdleMouseOver) or (the item is in any of the drag, resize, menu, other-button,
            // rotate, selected or selecting states). Either case marks the item changed and fills
            // an empty storage slot.
            if ( item == m_mouseItemMousedStorage.Item && item.m_enumState == MouseItemBase.ObjectMouseState.IdleMouseOver
            || (item.m_enumState == MouseItemBase.ObjectMouseState.Drag 
            || item.m_enumState == MouseItemBase.ObjectMouseState.Resize
            || item.m_enumState == MouseItemBase.ObjectMouseState.ContextMenuSelecting
            || item.m_enumState == MouseItemBase.ObjectMouseState.OtherMouseButtonSelecting
            || item.m_enumState == MouseItemBase.ObjectMouseState.Rotate
            || item.m_enumState == MouseItemBase.ObjectMouseState.Selected || item.m_enumState == MouseItemBase.ObjectMouseState.Selecting) )
            {
                item.m_bChanged = true;
                bStateChanged = true;
                if ( m_mouseItemMousedStorage.Item == null )
                    m_mouseItemMousedStorage.Item = item;
            }
            else if ( item.m_enumState == MouseItemBase.ObjectMouseState.IdleMouseOver 
                || item.m_enumState == MouseItemBase.ObjectMouseState.Release )
            {
                if ( m_mouseItemMousedStorage.Item == null )
                    m_mouseItemMousedStorage.Item = item;

                bStateChanged = true;
            }
            else if ( item.m_enumState == MouseItemBase.ObjectMouseState.Idle && 
                m_mouseItemMousedStorage.Item == item )
            {
                if ( item is AnnotationBase )
                {
                    AnnotationBase pa = item as AnnotationBase;
                    if ( pa.m_bSelected == false )
                        m_mouseItemMousedStorage.Item = null;
                }
                else
                    m_mouseItemMousedStorage.Item = null;                               
            }
			
			return bStateChanged;
        }

        /// <summary>
        /// Ray-tests every slice, records each hit with its distance and the button settings, and
        /// sorts the hits with View3D.CompareNearestMousedObjects. It returns the first entry, or
        /// null when no slice intersects.
        /// </summary>
        internal object GetNearestMousedItem( int iScreenX, int iScreenY, MouseButton towardsButton, 
            bool bButtonRelatedSearch, SharpDX.Ray scrCoordInScene )
        {
            object outputObject = null;

            // Created on first use. Later calls clear it, so it only ever holds the hits of the
            // most recent search.
            if ( m_listNearestMousedObjects == null )
                m_listNearestMousedObjects = new List<NearestMousedObjectInfo>( 10 );
            else 
                m_listNearestMousedObjects.Clear();

			float distance = -1f;
            // Each intersecting slice adds a new info entry, so the list can hold several
            // overlapping slices. MouseUp relies on those extra entries.
            foreach ( PieSlice s in m_listPieItems )
            {
                if ( s.SeriesDimensionsIntersectsWithRay( iScreenX, iScreenY, scrCoordInScene, out distance ) )
                {
                    NearestMousedObjectInfo info = new NearestMousedObjectInfo();
                    info.m_objectReference = s;
                    info.m_fDistance = distance;
                    info.m_towardsButton = towardsButton;
                    info.m_bButtonRelatedSearch = bButtonRelatedSearch;
                    m_listNearestMousedObjects.Add( info );
                }
            }
            
            if ( m_listNearestMousedObjects.Count > 0 )
            {
                m_listNearestMousedObjects.Sort( new Comparison<NearestMousedObjectInfo>( 
                    View3D.View3D.CompareNearestMousedObjects ) );
                outputObject = m_listNearestMousedObjects[ 0 ].m_objectReference;
            }

            return outputObject;
        }

        /// <summary>
        /// can be used to freely scale the size of the pie.
        /// </summary>
        /// <param name="size"></param>
        public void SetPieSize( float size )
        {
            // Scales the pie so its width and depth equal size, while the thickness keeps its
            // ratio to the width. For example, X = 100 and Y = 25 with size 200 give a scale of 2,
            // so X and Z become 200 and Y becomes 50. If X is 0, float division gives infinity or
            // NaN rather than an exception.
            float scale = size / m_dimensions.m_fX;
            m_dimensions.m_fX = size;
            m_dimensions.m_fZ = size;
            m_dimensions.m_fY *= scale;
            // The cached half-extents are recalculated after all three components change and
            // before the redraw notification.
            m_dimensions.RecalculateHalves();
            ChildPropertyChanged( this, this, PropertiesChangedFlags.GraphicsChanged, "" );
        }

        /// <summary>
        /// Raises the respectful event. Overidden.
        /// </summary>
        protected override void RaiseCameraViewChangedEvent()
        {
            // The handler is queued through the chart's exception-handling queue instead of being
            // invoked directly. It receives the camera, this view and the owner.
            if ( CameraViewChanged != null )
                m_chartBase.AddEventToExceptionHandlingQueue( CameraViewChanged,
                    m_camera, this , m_owner );
        }

        /// <summary>
        /// Raises the respectful event. Overidden.
        /// </summary>
        protected override void RaiseDimensionsChangedEvent()
        {
            // When a handler is subscribed, the three extents are queued in X, Y, Z order, which
            // the delegate names width, height and depth, together with this view and the owner.
            if ( DimensionsChanged != null )
				m_chartBase.AddEventToExceptionHandlingQueue( DimensionsChanged,
                m_dimensions.m_fX, m_dimensions.m_fY, m_dimensions.m_fZ, this, m_owner );
        }

        

        [System.Runtime.Serialization.OnDeserialized()]
        protected void OnDeserialized( StreamingContext context )
        {     
            // After the base deserialization callback, this view re-parents its children: the
            // material, the legend box, the slices and the annotations.
            base.OnDeserialized( context );
            SetSubNodeOwners( this );      
        }

        /// <summary>
        /// Can be used by deriving classes to add custom behaviour to property changed events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void ItemListChanged( object sender, ListChangedEventArgs e )
        {
            // Changes to the slice collection recompute the value total. Changes to other lists
            // only reach the base handler.
            base.ItemListChanged( sender, e );

            if ( sender == m_listPieItems )
                UpdateSumOfValues();
        }

        public override void ChildPropertyChanged( object relayer, object source, uint flags, string param )
        {
            // Any change not relayed by the camera marks all slices changed and resets the
            // annotation draw areas. Pure camera moves leave the slice draw state as it is.
            if ( ! ( relayer is Camera3D ) )
                SetPropertyChangedToAllPieSlices();

            // The change is forwarded with this view as the relayer, whatever the original relayer
            // was.
            base.ChildPropertyChanged( this, source, flags, param );
        }

        /// <summary>
        /// Combines with OR whether any child was newly adopted: the base result, then the
        /// material, the legend box, each slice and each annotation. A change in either collection
        /// count also counts as new.
        /// </summary>
        public override bool SetSubNodeOwners( IChartNode ownerNode )
        {
            bool addedAMemberAsNewChild = base.SetSubNodeOwners( ownerNode );
            
            if ( m_material != null )
                addedAMemberAsNewChild |= m_material.SetSubNodeOwners( this );
            
            if ( m_legendBox3DPie != null )
                addedAMemberAsNewChild |= m_legendBox3DPie.SetSubNodeOwners( this );

            foreach ( PieSlice pi in m_listPieItems )
                addedAMemberAsNewChild |= pi.SetSubNodeOwners( this );

            foreach ( Annotation3DPie pa in m_listAnnotations )
                addedAMemberAsNewChild |= pa.SetSubNodeOwners( this );

            // The annotation count baseline is updated here. The slice count is only compared
            // here, and CheckPieValuesCountChange is the method that moves that baseline.
            if ( m_iPrevAnnotationsCount != m_listAnnotations.Count )
            {
                addedAMemberAsNewChild = true;
                m_iPrevAnnotationsCount = m_listAnnotations.Count;
            }

            if ( m_iPrevPieValuesCount != m_listPieItems.Count)
            {
                addedAMemberAsNewChild = true;
            }

            return addedAMemberAsNewChild;
        }

        /// <summary>
        /// Reports whether the slice count differs from the last recorded count, then records the
        /// current count. For example, going from 3 to 4 returns true once, and the next call
        /// returns false.
        /// </summary>
        internal bool CheckPieValuesCountChange()
        {
            bool bChanged = (m_iPrevPieValuesCount != m_listPieItems.Count) ;
            m_iPrevPieValuesCount = m_listPieItems.Count;
            return bChanged;
        }

        /// <summary>
        /// Baseline for the slice count. It is not serialized, so it starts at 0 after loading and
        /// the first check sees any non-empty list as changed.
        /// </summary>
        [NonSerialized]
        internal int m_iPrevPieValuesCount = 0;
        /// <summary>
        /// Baseline for the annotation count, updated by SetSubNodeOwners. It is not serialized.
        /// </summary>
        [NonSerialized]
        private int m_iPrevAnnotationsCount = 0;        

        public override string ToString()
        {
            return "View Pie3D";
        }

        /// <summary>
        /// Total of all slice values, written only by UpdateSumOfValues while the lock is held. It
        /// is not serialized, so it is rebuilt after loading.
        /// </summary>
        [NonSerialized]
        internal double m_dSumOfValues = 0.0;
    }
}
