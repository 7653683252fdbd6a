using System;
using System.Windows.Markup;
using System.Windows.Forms;


using Arction.RenderingDefinitions;
using System.ComponentModel;
using System.Drawing;
using Arction.Wpf.Charting.Series3D;





namespace Arction.Wpf.Charting.Views.View3D
{
    #region LegendBox3D

    /// <summary>
    /// LegendBox shows the series names and draw styles in a box.
    /// </summary>
    [Serializable]
    [Description("LegendBox shows the series names and draw styles in a box.")]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    public partial class LegendBox3DBase : LegendBoxBase
    {
        #region Constructors


        /// <summary>
        /// Constructor.
        /// </summary>
        public LegendBox3DBase()
            : base()
        {
            // Both constructors call Init, so setup is the same whether or not an owner is given.
            this.Init();

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Chart object that this should belong to.</param>
        public LegendBox3DBase(IChartNode owner)
            : base(owner)
        {
            this.Init();


        }

        #endregion


        #region Init and Dispose

        /// <summary>
        /// Init.
        /// </summary>
        private void Init()
        {


        }


        /// <summary>
        /// Destructor.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {

            base.Dispose(disposing);
        }

        #endregion



        #region Properties

        #region Position and styling


        /// <summary>
        /// Position of the legend box in relation to rest of the chart.
        /// </summary>
        [DefaultValue(LegendBoxPosition.BottomRight)]
        [Description("Position of the legend box in relation to rest of the chart.")]
        public LegendBoxPosition Position
        {
            get
            {
                return m_position;
            }
            set
            {
                // Check if this has been positioned manually.
                if (this.m_position == LegendBoxPosition.Manual)
                {
                    // Disable manual position. Legebox will be positioned next time when the chart is rendered.
                    // (Otherwise XY relative position will occurs since legend box is calculated from top left corner.
                    this.m_bPositionInitiated = false;
                }


                m_position = value;
                // Change code 16 is also used for categorization and category font changes, which
                // affect layout. Colour-only changes in this file use 0.
                SldChtBase_ValueChanged(this, this, 16, "");

            }
        }

        #endregion

        #endregion


        #region Internal

        internal override void VGC(LegendBoxPosition position)
        {

         
            // Defers entirely to the base class; the override adds no 3D-specific behaviour.
            base.VGC(position);
        }


        #endregion
    }

    #endregion


    #region LegendBox3D

    /// <summary>
    /// Legend box shows the series names and draw styles in a box.
    /// </summary>
    [Serializable]
    [Description("Legend box shows the series names and draw styles in a box.")]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    public partial class LegendBox3D : LegendBox3DBase
    {
        #region Delegates

        /// <summary>
        /// The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOn event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOn event.")]
        public delegate void SeriesTitleMouseMoveOverOnEventHandler(object sender, SeriesTitleMouseMovedEventArgs e);

        /// <summary>
        /// The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOff event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [Description("The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOff event.")]
        public delegate void SeriesTitleMouseMoveOverOffEventHandler(object sender, SeriesTitleMouseMovedEventArgs e);

        #endregion

        #region Public events
        /// <summary>
        /// Occurs when the mouse pointer moves in over the series title.
        /// </summary>
        [Category("Chart")]
        [Description("Occurs when the mouse pointer moves in over the series title.")]
        [field: NonSerialized]
        public event SeriesTitleMouseMoveOverOnEventHandler SeriesTitleMouseMoveOverOn;

        /// <summary>
        /// Occurs when the mouse pointer moves out over the series title.
        /// </summary>
        [Category("Chart")]
        [Description("Occurs when the mouse pointer moves out over the series title.")]
        [field: NonSerialized]
        public event SeriesTitleMouseMoveOverOffEventHandler SeriesTitleMouseMoveOverOff;
        #endregion

        #region Fields

        // Categorization.
        internal LegendBox3DCategorization m_enumCategorization;

        // Scales for the legend box surfaces.
        internal LegendBoxSurfaces m_legendBoxSurfaceScale;

        // Category font    
        internal WpfFont m_fontCategory;

        // Category color
        internal System.Drawing.Color m_colorCategory = DefaultColors.KB;


        #endregion


        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public LegendBox3D()
            : base()
        {
            // Init creates the category font and the surface scales, so both are non-null right
            // after construction.
            this.Init();

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Chart object that this should belong to.</param>
        public LegendBox3D(IChartNode owner)
            : base(owner)
        {
            // Same setup as the parameterless constructor; the owner only reaches the base class.
            this.Init();


        }

        #endregion


        #region Init and Dispose

        /// <summary>
        /// Init.
        /// </summary>
        private void Init()
        {


            // Titles styling
            this.TitlesStylingInit();


            // Legend box surface init.
            this.LegendBoxSurfaceInit();



        }

        // Initiates styling for titles.
        private void TitlesStylingInit()
        {
            // Text font
            m_fontCategory = global::A.UB.C(global::A.TB.DC);
        }



        // Initiates legend box texture surface settings.
        private void LegendBoxSurfaceInit()
        {
            // Scales
            m_legendBoxSurfaceScale = new LegendBoxSurfaces(this);



        }


        #endregion

        /// <summary>
        /// These texts are NonSerialized, so a deserialized instance does not get them from its
        /// field initializers.
        /// </summary>
        [NonSerialized]
        internal string m_sText1 = global::A.DM.C(67998);
        [NonSerialized]
        internal string m_sText2 = global::A.DM.C(49170);
        [NonSerialized]
        internal string m_sText3 = global::A.DM.C(49263);
        [NonSerialized]
        internal string m_sText4 = global::A.DM.C(68031);
        [NonSerialized]
        internal string m_sText5 = global::A.DM.C(68070);

        /// <summary>
        /// Does this legend box use categorization.
        /// </summary>
        /// <returns></returns>
        internal override bool UGC()
        {

            // Check.
            if (this.m_enumCategorization == LegendBox3DCategorization.None)
            {
                // Any categorization other than None counts as using categories.
                return false;
            }



            return true;
        }


        #region Dispose

        /// <summary>
        /// Destructor.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Font
                if (this.m_fontCategory != null)
                {
                    // Only the font held at dispose time is disposed. A font replaced earlier
                    // through CategoryFont is not disposed here.
                    this.m_fontCategory.Dispose();
                }




                // Surface scale
                if (this.m_legendBoxSurfaceScale != null)
                {
                    this.m_legendBoxSurfaceScale.Dispose();
                }

            }

            // References are cleared even on the finalizer path, so the object is never left
            // holding disposed members.
            this.m_legendBoxSurfaceScale = null;
            this.m_fontCategory = null;
            base.Dispose(disposing);
        }




        #endregion

        #region Properties

        // Categorization
        /// <summary>
        /// Categorization.
        /// </summary>
        [DefaultValue(LegendBox3DCategorization.None)]
        [Description("Categorization.")]
        public LegendBox3DCategorization Categorization
        {
            get
            {
                return m_enumCategorization;
            }
            set
            {
                // The value is stored without checks; UGC treats every value except None as
                // categorization being on.
                m_enumCategorization = value;
                SldChtBase_ValueChanged(this, this, 16, "");

            }
        }



        #region Text settings

        /// <summary>
        /// Category font.
        /// </summary>
        [Description("Category font.")]
        public WpfFont CategoryFont
        {
            get
            {
                return m_fontCategory;
            }
            set
            {
                // A null assignment is replaced right away by a new default font, so the getter
                // never returns null.
                m_fontCategory = value;

                if (m_fontCategory == null)
                {
                    this.TitlesStylingInit();
                }

                // Code 16 is raised in both cases, because a font change affects the legend box
                // layout.
                SldChtBase_ValueChanged(this, this, 16, "");

            }
        }

        /// <summary>
        /// Category title color.
        /// </summary>
        [Description("Category title color.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "White")]
        public System.Windows.Media.Color CategoryColor
        {
            get
            {
                return m_colorCategory.FromGdiColorToWpfMediaColor();
            }
            set
            {
                m_colorCategory = value.FromWpfMediaColorToGdiColor();
                // Colour changes use code 0, unlike the layout-affecting properties above, which
                // use 16.
                SldChtBase_ValueChanged(this, this, 0, "");

            }
        }



        #endregion


        #region Surface

        /// <summary>
        /// Surface scales.
        /// </summary>
        [Description("Surface scales.")]
        public LegendBoxSurfaces SurfaceScales
        {
            get
            {
                return m_legendBoxSurfaceScale;
            }
            set
            {
                // Legend box surface properties
                this.LegendBoxSurfaceInit(value);
                // Raised after LegendBoxSurfaceInit has run, so listeners already see either the
                // given scales or a new default.
                SldChtBase_ValueChanged(this, this, 0, "");

            }
        }

        /// <summary>
        /// Sets legend box surface properties.
        /// </summary>
        /// <param name="surfaces"></param>
        private void LegendBoxSurfaceInit(LegendBoxSurfaces surfaces)
        {
            // The previous scales object is replaced without being disposed.
            m_legendBoxSurfaceScale = surfaces;
            if (m_legendBoxSurfaceScale != null)
            {
                // Attaches the given scales to this legend box through TDC.
                m_legendBoxSurfaceScale.TDC(this);
            }
            else
            {
                // A null value falls back to a new default set, so SurfaceScales is never null
                // after this call.
                this.LegendBoxSurfaceInit();
            }

        }


        #endregion


        #endregion

        #region Internal

        /// <summary>
        /// Series title mouse move over
        /// </summary>
        /// <param name="bOn">true To put On and false to put OFF</param>
        /// <param name="series">Series</param>
        internal void RaiseSeriesTitleMouseMoveOver(bool bOn, SeriesBase3D series)
        {
            //Do mouseOn when 'true'
            if (bOn)
            {
                // Each direction raises its own event, and the event args are built only when that
                // event has subscribers.
                if (this.SeriesTitleMouseMoveOverOn != null)
                {
                    SeriesTitleMouseMovedEventArgs args = new SeriesTitleMouseMovedEventArgs();
                    args.Series = series;
                    // Handlers run synchronously on the calling thread with this legend box as
                    // sender.
                    this.SeriesTitleMouseMoveOverOn(this, args); 
                }
            }
            //Do mouseOff when 'false'
            else
            {
                if (this.SeriesTitleMouseMoveOverOff != null)
                {
                    SeriesTitleMouseMovedEventArgs args = new SeriesTitleMouseMovedEventArgs();
                    args.Series = series;   
                    // The Off event carries the series the pointer left, so a handler can undo
                    // what the matching On handler did.
                    this.SeriesTitleMouseMoveOverOff(this, args);
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Generates a string with details about this object.
        /// </summary>
        /// <returns>String with details.</returns>
        public override string ToString()
        {
            // String.
            return "";
        }

   

        #endregion
    }

    #endregion
}
