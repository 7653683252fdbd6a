/*
 * Holds the fill settings for an event marker rectangle: a style, a start colour, a gradient
 * colour, a gradient direction and type, and a bitmap fill that this object owns. The public WPF
 * colour properties convert to and from System.Drawing colours kept in fields, and the engine
 * reads those fields back as ColorRD through the two internal getters. Each public setter stores
 * its value and then calls NotifyPropertyChanged. Both constructors create a bitmap fill through
 * Construct. Replacing the bitmap fill disposes the old instance, assigning null creates a fresh
 * one, and Dispose releases it.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Drawing;
using System.Windows.Media;
using System.Windows;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;


using Arction.Wpf.Charting.Annotations;
using System.ComponentModel.Composition;
using A;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.EventMarkers
{
    /// <summary>
    /// Fill class that can be applied to a rectangle.
    /// </summary>
    [System.ComponentModel.Description("Fill class that can be applied to a rectangle."), Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    public class EventMarkerFill : ChartNode
    {
        #region private fields

        /// <summary>
        /// Has no initializer, so it starts at the enum's zero value.
        /// </summary>
        internal Direction m_enumGradientDirection;

        internal BitmapFill m_bitmapFill;

        internal RectFillStyle m_enumStyle = RectFillStyle.ColorOnly;

        internal System.Drawing.Color m_color = System.Drawing.Color.White;

        /// <summary>
        /// Opaque grey (140, 140, 140). Unlike the other properties, GradientColor carries no
        /// DefaultValue attribute.
        /// </summary>
        internal System.Drawing.Color m_colorGradient = System.Drawing.Color.FromArgb(255, 140, 140, 140);

        // Written from its callers (011's marker fill drawing): the fill's start and end colours as the engine takes them.
        internal Arction.RenderingDefinitions.ColorRD m_fillColorStart
        {
            // The stored System.Drawing colour is turned into a ColorRD by an implicit conversion
            // on every read.
            get { return m_color; }
        }

        internal Arction.RenderingDefinitions.ColorRD m_fillColorEnd
        {
            get { return m_colorGradient; }
        }

        internal GradientFill m_enumGradientFillType = GradientFill.Linear;

        #endregion

        #region public methods and properties

        [DefaultValue(RectFillStyle.ColorOnly), Description("Fill style.")]
        public RectFillStyle Style
        {
            set
            {
                m_enumStyle = value;
                this.NotifyPropertyChanged();
            }
            get
            {
                return m_enumStyle;
            }
        }

        [DefaultValue(typeof(System.Windows.Media.Color), "White"), Description("Fill color.")]
        public System.Windows.Media.Color Color
        {
            set
            {
                // The value is stored as a System.Drawing colour. The getter converts it back on
                // each read, so it returns a new struct rather than the stored one.
                m_color = ConversionRoutines.BackConvert(value);
                this.NotifyPropertyChanged();
            }
            get
            {
                return ConversionRoutines.Convert(m_color);
            }
        }

        [Description("Gradient color.")]
        public System.Windows.Media.Color GradientColor
        {
            set
            {
                m_colorGradient = ConversionRoutines.BackConvert(value);
                this.NotifyPropertyChanged();
            }
            get
            {
                return ConversionRoutines.Convert(m_colorGradient);
            }
        }

        [DefaultValue(Direction.None), Description("Gradient direction.")]
        public Direction GradientDirection
        {
            set
            {
                m_enumGradientDirection = value;
                this.NotifyPropertyChanged();
            }
            get
            {
                return m_enumGradientDirection;
            }
        }

        [DefaultValue(GradientFill.Linear), Description("Gradient fill type.")]
        public GradientFill GradientFill
        {
            set
            {
                m_enumGradientFillType = value;
                this.NotifyPropertyChanged();
            }
            get
            {
                return m_enumGradientFillType;
            }
        }

        [Description("Bitmap fill options.")]
        public BitmapFill Bitmap
        {
            get
            {
                return m_bitmapFill;
            }
            set
            {
                // SetBitmap runs first, so listeners notified next already see the new or
                // recreated fill.
                SetBitmap(value);
                this.NotifyPropertyChanged();
            }
        }

        #endregion

        #region constructor

        public EventMarkerFill()
        {
            Construct();
        }

        public EventMarkerFill(IChartNode owner)
            : base(owner)
        {
            Construct();
        }

        protected override void Dispose(bool disposing)
        {
            // The bitmap fill is disposed only on an explicit dispose, but the reference is
            // cleared in both cases so it can't be reached afterwards.
            if (disposing && m_bitmapFill != null)
            {
                m_bitmapFill.Dispose();
            }

            m_bitmapFill = null;

            // notify base
            base.Dispose(disposing);
        }

        #endregion


        /// <summary>
        /// Disposes any existing fill before the new one, owned by this object, takes its place.
        /// Repeated calls therefore don't keep the earlier instance.
        /// </summary>
        protected virtual void CreateBitmapFill()
        {
            if (m_bitmapFill != null)
            {
                m_bitmapFill.Dispose();
            }

            m_bitmapFill = new BitmapFill(this);
        }


        #region internal methods

        /// <summary>
        /// Returns null for null input. The copy is built with the source's parent node, so its
        /// constructor first creates a default bitmap fill. That fill is replaced by a clone only
        /// when the source has one, and dontCloneTextures is passed on to BitmapFill.Clone.
        /// </summary>
        internal static EventMarkerFill Clone(EventMarkerFill m_other, bool dontCloneTextures)
        {
            if (m_other == null)
                return null;

            EventMarkerFill cloned = new EventMarkerFill(m_other.ParentNode);

            if (m_other.m_bitmapFill != null)
                cloned.m_bitmapFill = BitmapFill.Clone(m_other.m_bitmapFill, dontCloneTextures);

            cloned.m_color = m_other.m_color;
            cloned.m_colorGradient = m_other.m_colorGradient;
            cloned.m_enumGradientDirection = m_other.m_enumGradientDirection;
            cloned.m_enumGradientFillType = m_other.m_enumGradientFillType;
            cloned.m_enumStyle = m_other.m_enumStyle;

            return cloned;
        }


        private void SetBitmap(BitmapFill value)
        {
            // This is a reference comparison, so assigning the same instance again doesn't dispose
            // it.
            if (m_bitmapFill != null && m_bitmapFill != value)
            {
                m_bitmapFill.Dispose();
            }

            m_bitmapFill = value;

            if (m_bitmapFill != null)
            {
                m_bitmapFill.TDC(this);
            }
            else
            {
                // With null input a fresh default fill is created, so m_bitmapFill is not left
                // null after the setter.
                CreateBitmapFill();
            }
        }


        /// <summary>
        /// The results are OR-combined, so this returns true when either the base or the bitmap
        /// fill reports true.
        /// </summary>
        internal override bool TDC(INodeOwner owner)
        {
            bool bRet = base.TDC(owner);

            if (m_bitmapFill != null)
            {
                bRet |= m_bitmapFill.TDC(this);
            }

            return bRet;
        }

        #endregion

        #region event handler

        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Attaches a deserialized bitmap fill to this object again.
            if (m_bitmapFill != null)
                m_bitmapFill.TDC(this);
        }

        #endregion

        #region internal methods

        protected virtual void Construct()
        {
            CreateBitmapFill();
        }

        #endregion
    }
}
