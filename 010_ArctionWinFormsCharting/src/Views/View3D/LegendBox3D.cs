/*
 * Holds the settings of a 3D legend box on top of LegendBox3DBase: a categorization mode, a
 * category font and colour, a LegendBoxSurfaces child object, and two mouse-over events for series
 * titles. Each public setter stores its value and then calls FireOnPropertyModified so the owner
 * hears of the change. Both constructors run Init, which loads the default category font and
 * creates a fresh surface-scales object bound to this box. The box owns the font and the
 * surface-scales object and disposes them in Dispose. FireOnSeriesTitleMouseOvered is the internal
 * entry point that raises one of the two events.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Series3D;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// Legend box shows the series names and draw styles in a box.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Legend box shows the series names and draw styles in a box.")]
    public partial class LegendBox3D : LegendBox3DBase
    {
        /// <summary>
        /// Backing field for Categorization, also read by IsAnyCategorization. The setter makes no
        /// equality check, so assigning the same mode again still fires a notification.
        /// </summary>
        internal LegendBox3DCategorization m_enumCategorization;
        /// <summary>
        /// LegendBox Categorization.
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
                m_enumCategorization = value;
                // Passes 16u, as the CategoryFont and Position setters do, whereas the
                // CategoryColor and SurfaceScales setters pass 0u.
                FireOnPropertyModified(this, this, 16u, "");
            }
        }

        /// <summary>
        /// The delegate fields are NonSerialized, so subscribers are not saved with the chart and
        /// are null after deserialization; FireOnSeriesTitleMouseOvered checks for null before
        /// invoking.
        /// </summary>
        [NonSerialized]
        private SeriesTitleMouseMoveOverOnEventHandler m_SeriesTitleMouseMoveOverOn;
        [NonSerialized]
        private SeriesTitleMouseMoveOverOffEventHandler m_SeriesTitleMouseMoveOverOff;

        //Fonts and text colors
        internal Font m_fontCategory;
        /// <summary>
        /// Legend box category font.
        /// </summary>
        [Description("Category font.")]
        public Font CategoryFont
        {
            get
            {
                return m_fontCategory;
            }
            set
            {
                // Once a font is assigned, this box treats it as its own and disposes it when it
                // is replaced or when the box is disposed. The identity check keeps a font that is
                // assigned to itself from being disposed while still in use.
                if (m_fontCategory != null && m_fontCategory != value)
                {
                    m_fontCategory.Dispose();
                }                
                m_fontCategory = value;
                // Assigning null falls back to the default category font, so the getter does not
                // return null after a set.
                if (m_fontCategory == null)
                {
                    UpdateDefaultFonts();
                }
                FireOnPropertyModified(this, this, 16u, "");                
            }
        }

        internal Color m_colorCategory = DefaultColors.LegendBoxCategory;
        [DefaultValue(typeof(Color), "White")]
        [Description("Category title color.")]
        public Color CategoryColor
        {
            get
            {
                return m_colorCategory;
            }
            set
            {
                m_colorCategory = value;
                FireOnPropertyModified(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Init fills this field, and SetLegendBoxSurfaceScale replaces a null value with a new
        /// default object, so the setter never leaves it null.
        /// </summary>
        internal LegendBoxSurfaces m_legendBoxSurfaceScale;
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
                SetLegendBoxSurfaceScale(value);
                FireOnPropertyModified(this, this, 0u, "");
            }
        }

        [NonSerialized]
        internal string SeriesTitleMouseMovedEventHandlerName = "SeriesTitleMouseMoveOverOnEventHandler";
        [NonSerialized]   
        internal string SeriesTitleMouseMovedOffEventHandlerName = "SeriesTitleMouseMoveOverOffEventHandler";
        [NonSerialized]   
        internal string SeriesTitleMouseMovedEventHandlerOffProperty = "SeriesTitleMouseMouseMoveOverOff";
        [NonSerialized]        
        internal string CaptionSeriesTitleMouseMoved = "Occurs when the mouse pointer moves in over the series title.";
        [NonSerialized]        
        internal string CaptionSeriesTitleMouseMovedOff = "Occurs when the mouse pointer moves out over the series title.";

        /// <summary>
        /// The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOn event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOn event.")]
        public delegate void SeriesTitleMouseMoveOverOnEventHandler(object sender, SeriesTitleMouseMovedEventArgs e);
        /// <summary>
        /// The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOff event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOff event.")]
        public delegate void SeriesTitleMouseMoveOverOffEventHandler(object sender, SeriesTitleMouseMovedEventArgs e);

        /// <summary>
        /// Is raised when mouse moves over the series title.
        /// </summary>
        [Description("Occurs when the mouse pointer moves in over the series title.")]
        [Category("Chart")]
        public event SeriesTitleMouseMoveOverOnEventHandler SeriesTitleMouseMoveOverOn
        {
            // The event uses explicit accessors so that handlers are kept in the private
            // NonSerialized field rather than in a compiler-generated field.
            add
            {
                m_SeriesTitleMouseMoveOverOn += value;
            }
            remove
            {
                m_SeriesTitleMouseMoveOverOn -= value;
            }
        }

        /// <summary>
        /// Is raised when mouse moves out of the series title.
        /// </summary>
        [Category("Chart")]
        [Description("Occurs when the mouse pointer moves out over the series title.")]
        public event SeriesTitleMouseMoveOverOffEventHandler SeriesTitleMouseMoveOverOff
        {
            add
            {
                m_SeriesTitleMouseMoveOverOff += value;
            }
            remove
            {
                m_SeriesTitleMouseMoveOverOff -= value;
            }
        }
        public LegendBox3D()
        {
            Init();
        }

        /// <summary>
        /// Passes the owner to the base class; both constructors end in the same Init.
        /// </summary>
        public LegendBox3D(IChartNode owner)
            : base(owner)
        {
            Init();
        }

        /// <summary>
        /// Sets the default font first and then creates the surface-scales object bound to this
        /// box.
        /// </summary>
        private void Init()
        {
            UpdateDefaultFonts();

            OnLegendBoxSurfaceScaleChanged();
        }

        /// <summary>
        /// Called from Init, and from SetLegendBoxSurfaceScale when null is assigned; each call
        /// builds a new default object with this box as its owner.
        /// </summary>
        private void OnLegendBoxSurfaceScaleChanged()
        {
            //Create new object            
            m_legendBoxSurfaceScale = new LegendBoxSurfaces(this);
        }

        /// <summary>
        /// Returns true for every mode other than None.
        /// </summary>
        internal override bool IsAnyCategorization()
        {
            return m_enumCategorization != LegendBox3DCategorization.None;
        }

        /// <summary>
        /// Overwrites m_fontCategory without disposing it. Callers either run it at construction or
        /// right after the font field has been set to null.
        /// </summary>
        private void UpdateDefaultFonts()
        {
            //Update default fonts            
            m_fontCategory = DefaultFonts.Get(DefaultFonts.DEF_LEGENDBOX_CATEGORY_FONT_SIZE);
        }

        /// <summary>
        /// Fonts and the surface-scales object are disposed only when disposing is true. The
        /// references are cleared in both cases before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_fontCategory != null)
                {
                    m_fontCategory.Dispose();
                }                

                if (m_legendBoxSurfaceScale != null)
                {
                    m_legendBoxSurfaceScale.Dispose();
                }
            }
           
            m_legendBoxSurfaceScale = null;

            m_fontCategory = null;
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// A non-null object is attached to this box as its new parent. A null value is replaced by
        /// a fresh default object, so SurfaceScales stays non-null.
        /// </summary>
        private void SetLegendBoxSurfaceScale(LegendBoxSurfaces legendBoxSurfaceScale)
        {
            //Attach new
            m_legendBoxSurfaceScale = legendBoxSurfaceScale;

            if (m_legendBoxSurfaceScale != null)
            {
                m_legendBoxSurfaceScale.AttachTo(this);
            }
            else
            {
                OnLegendBoxSurfaceScaleChanged();
            }

        }

        /// <summary>
        /// A true bOn raises SeriesTitleMouseMoveOverOn and a false one raises
        /// SeriesTitleMouseMoveOverOff. Each call builds new arguments carrying the series. For
        /// example, FireOnSeriesTitleMouseOvered(false, s) calls only the Off handlers, with
        /// e.Series equal to s. Nothing happens if the chosen event has no subscriber.
        /// </summary>
        internal void FireOnSeriesTitleMouseOvered(bool bOn, Series3D.SeriesBase3D series)
        {
            if (bOn)
            {
                if (m_SeriesTitleMouseMoveOverOn != null)
                {
                    SeriesTitleMouseMovedEventArgs args = new SeriesTitleMouseMovedEventArgs();
                    args.Series = series;
                    m_SeriesTitleMouseMoveOverOn(this, args);
                }
            }
            else
            {
                if (m_SeriesTitleMouseMoveOverOff != null)
                {
                    SeriesTitleMouseMovedEventArgs args = new SeriesTitleMouseMovedEventArgs();
                    args.Series = series;
                    m_SeriesTitleMouseMoveOverOff(this, args);
                }
            }
        }

        /// <summary>
        /// Returns an empty string instead of the type name that object.ToString would give.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

    }
}
