/*
 * Builds the extra text draw items that put a shadow behind a title's text. Process_TextShadow
 * takes the item for the text and, depending on Style, returns one copy shifted by DropOffset in
 * DropColor, eight copies placed one pixel around it in ContrastColor, or no items. The offset is
 * a child node that this object owns: Construct and Assign_PointIntXY dispose the offset they
 * replace, assigning null falls back to a new (1,1) offset, and TDC and OnDeserialized pass this
 * object to the offset as its properties owner again. Each property setter stores its value and
 * then calls SetChanged(this, this).
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Runtime.Serialization;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Text shadow. Shows a text shadow behind the text.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("TextShadow class shows a shadow behind it's master text.")]
    public partial class TextShadow : ChartNode
    {
        #region Fields (4) 

        /// <summary>
        /// Drop-shadow colour, black at alpha 160 of 255; only the DropShadow branch of
        /// Process_TextShadow draws with it.
        /// </summary>
        internal System.Drawing.Color m_color = System.Drawing.Color.FromArgb(160, System.Drawing.Color.Black);
        /// <summary>
        /// Colour of the eight outline copies, white at alpha 100; only the HighContrast branch of
        /// Process_TextShadow uses it.
        /// </summary>
        internal System.Drawing.Color m_contrastColor = System.Drawing.Color.FromArgb(100, System.Drawing.Color.White);
        /// <summary>
        /// Selects the branch in Process_TextShadow; a style other than DropShadow or HighContrast
        /// produces no shadow items.
        /// </summary>
        internal TextShadowStyle m_style = TextShadowStyle.DropShadow;
        /// <summary>
        /// Shift of the drop shadow in pixels; it has no initializer, and each constructor sets it
        /// to (1,1) through Construct.
        /// </summary>
        internal PointIntXY m_offset;

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TextShadow()
        {
            // The default constructor also needs an offset, so it builds the same (1,1) default as
            // the owner constructor.
            this.Construct();
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owning object</param>
        public TextShadow(IChartNode owner)
            : base(owner)
        {
            // Both constructors end in Construct, so DropOffset is not null after either one.
            this.Construct();
        }

        #endregion Constructors 

        #region Methods (7) 

        // Public Methods (2) 

        /// <summary>
        /// Disposes all resources related.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When disposing is false the offset is not disposed here, only unlinked below.
            if (disposing)
            {
                if (this.m_offset != null)
                {
                    this.m_offset.Dispose();
                }
            }
            // Cleared in both cases, so later reads find null rather than a disposed offset.
            this.m_offset = null;
            // The base class releases its own resources after the child offset.
            base.Dispose(disposing);
        }
        /// <summary>
        /// Called when this object is deserialized.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Because of [OnDeserialized], the formatter calls this after the object is
            // deserialized; it passes this object to SetPropertiesOwner so ownership is set up
            // again for the restored state.
            this.SetPropertiesOwner(this);
        }

        // Internal Methods (1) 

        /// <summary>
        /// Construct: Initialization.
        /// </summary>
        private void Construct()
        {
            // Construct can run on an object that already has an offset, so the old one is
            // disposed before it is replaced.
            if (this.m_offset != null)
            {
                this.m_offset.Dispose();
            }
            // New offset owned by this shadow, one pixel in X and one in Y: text at (100, 50) gets
            // its drop shadow at (101, 51).
            this.m_offset = new PointIntXY(this, 1, 1);
        }

        /// <summary>
        /// Assign properties to member + dispose earlier member
        /// </summary>
        private void Assign_PointIntXY(PointIntXY val)
        {
            // The current offset is disposed only when a different instance arrives; assigning the
            // same instance again must not dispose the object that is about to be kept.
            if (this.m_offset != null)
            {
                if (this.m_offset != val)
                {
                    this.m_offset.Dispose();
                }
            }

            this.m_offset = val;
            if (this.m_offset != null)
            {
                // The new offset is attached to this shadow as its properties owner.
                this.m_offset.SetPropertiesOwner(this);
            }
            else
            {
                // Null is not kept: Construct creates a fresh (1,1) offset, so DropOffset returns
                // that instead of null, and Construct finds m_offset already null and disposes
                // nothing.
                this.Construct();
            }
        }

        /// <summary>
        /// Process shadow
        /// </summary>
        internal Arction.RenderingDefinitions.BatchTextDrawItem[] Process_TextShadow( Arction.RenderingDefinitions.BatchTextDrawItem originalItem)
        {
            // Holds only the added shadow items; originalItem itself is not placed in the result.
            Arction.RenderingDefinitions.BatchTextDrawItem[] extend;

            // DropShadow gives one copy of the text shifted by m_offset and painted in m_color;
            // title, text, font, alignment and angle are taken from originalItem.
            if (this.m_style == TextShadowStyle.DropShadow)
            {
                // Create shallow copy of title.
                extend = new Arction.RenderingDefinitions.BatchTextDrawItem[1];
                // originalItem.m_rectFTextMeasured is passed by ref, so the constructor works on
                // the original item's measured rectangle itself, not on a copy.
                extend[0] = new BatchTextDrawItem(
                    originalItem,
                    originalItem.m_titleRelated as TitleBase,
                    originalItem.m_strText,
                    new Arction.RenderingDefinitions.PointFloat(
                        originalItem.m_pnLocation.X + this.m_offset.m_iX,
                        originalItem.m_pnLocation.Y + this.m_offset.m_iY),
                    originalItem.m_font,
                    this.m_color,
                    originalItem.m_enumHorizontalAlign,
                    originalItem.m_enumVerticalAlign,
                    originalItem.m_dAngle,
                    ref originalItem.m_rectFTextMeasured);
            }
            else if (this.m_style == TextShadowStyle.HighContrast)
            {
                // HighContrast gives eight copies in m_contrastColor, one pixel away in each of
                // the eight directions, and ignores m_offset; for text at (100, 50) the copies sit
                // at (101,51), (99,51), (101,49), (99,49), (101,50), (99,50), (100,51) and
                // (100,49).
                extend = new Arction.RenderingDefinitions.BatchTextDrawItem[8];
                // setup draw item list for text high contrast.
                extend[0] = new BatchTextDrawItem(
                    originalItem,
                    originalItem.m_titleRelated as TitleBase,
                    originalItem.m_strText,
                    new Arction.RenderingDefinitions.PointFloat(originalItem.m_pnLocation.X + 1, originalItem.m_pnLocation.Y + 1),
                    originalItem.m_font,
                    this.m_contrastColor,
                    originalItem.m_enumHorizontalAlign,
                    originalItem.m_enumVerticalAlign,
                    originalItem.m_dAngle,
                    ref originalItem.m_rectFTextMeasured);
                extend[1] = new BatchTextDrawItem(
                    originalItem,
                    originalItem.m_titleRelated as TitleBase,
                    originalItem.m_strText,
                    new Arction.RenderingDefinitions.PointFloat(originalItem.m_pnLocation.X - 1, originalItem.m_pnLocation.Y + 1),
                    originalItem.m_font,
                    this.m_contrastColor ,
                    originalItem.m_enumHorizontalAlign,
                    originalItem.m_enumVerticalAlign,
                    originalItem.m_dAngle,
                    ref originalItem.m_rectFTextMeasured);
                extend[2] = new BatchTextDrawItem(
                    originalItem,
                    originalItem.m_titleRelated as TitleBase,
                    originalItem.m_strText,
                    new Arction.RenderingDefinitions.PointFloat(originalItem.m_pnLocation.X + 1, originalItem.m_pnLocation.Y - 1),
                    originalItem.m_font,
                    this.m_contrastColor ,
                    originalItem.m_enumHorizontalAlign,
                    originalItem.m_enumVerticalAlign,
                    originalItem.m_dAngle,
                    ref originalItem.m_rectFTextMeasured);
                extend[3] = new BatchTextDrawItem(
                    originalItem,
                    originalItem.m_titleRelated as TitleBase,
                    originalItem.m_strText,
                    new Arction.RenderingDefinitions.PointFloat(originalItem.m_pnLocation.X - 1, originalItem.m_pnLocation.Y - 1),
                    originalItem.m_font,
                    this.m_contrastColor ,
                    originalItem.m_enumHorizontalAlign,
                    originalItem.m_enumVerticalAlign,
                    originalItem.m_dAngle,
                    ref originalItem.m_rectFTextMeasured);
                // Indices 0 to 3 are the diagonal neighbours; from here on each copy moves along a
                // single axis.
                extend[4] = new BatchTextDrawItem(
                    originalItem,
                    originalItem.m_titleRelated as TitleBase,
                    originalItem.m_strText,
                    new Arction.RenderingDefinitions.PointFloat(originalItem.m_pnLocation.X + 1, originalItem.m_pnLocation.Y),
                    originalItem.m_font,
                    this.m_contrastColor ,
                    originalItem.m_enumHorizontalAlign,
                    originalItem.m_enumVerticalAlign,
                    originalItem.m_dAngle,
                    ref originalItem.m_rectFTextMeasured);
                extend[5] = new BatchTextDrawItem(
                    originalItem,
                    originalItem.m_titleRelated as TitleBase,
                    originalItem.m_strText,
                    new Arction.RenderingDefinitions.PointFloat(originalItem.m_pnLocation.X - 1, originalItem.m_pnLocation.Y),
                    originalItem.m_font,
                    this.m_contrastColor ,
                    originalItem.m_enumHorizontalAlign,
                    originalItem.m_enumVerticalAlign,
                    originalItem.m_dAngle,
                    ref originalItem.m_rectFTextMeasured);
                extend[6] = new BatchTextDrawItem(
                    originalItem,
                    originalItem.m_titleRelated as TitleBase,
                    originalItem.m_strText,
                    new Arction.RenderingDefinitions.PointFloat(originalItem.m_pnLocation.X, originalItem.m_pnLocation.Y + 1),
                    originalItem.m_font,
                    this.m_contrastColor ,
                    originalItem.m_enumHorizontalAlign,
                    originalItem.m_enumVerticalAlign,
                    originalItem.m_dAngle,
                    ref originalItem.m_rectFTextMeasured);
                extend[7] = new BatchTextDrawItem(
                    originalItem,
                    originalItem.m_titleRelated as TitleBase,
                    originalItem.m_strText,
                    new Arction.RenderingDefinitions.PointFloat(originalItem.m_pnLocation.X, originalItem.m_pnLocation.Y - 1),
                    originalItem.m_font,
                    this.m_contrastColor ,
                    originalItem.m_enumHorizontalAlign,
                    originalItem.m_enumVerticalAlign,
                    originalItem.m_dAngle,
                    ref originalItem.m_rectFTextMeasured);
            }
            else
            {
                // Any other style returns an empty array rather than null, so the result can be
                // iterated without a null check.
                extend = new Arction.RenderingDefinitions.BatchTextDrawItem[0];
            }
            return extend;
        }
        /// <summary>
        /// The base result is kept and OR-ed with the offset's result, so this returns true if
        /// either reports true.
        /// </summary>
        internal override bool TDC(INodeOwner childObject)
        {
            bool bPropagateUpwards = base.TDC(childObject);
            // Skipped when the offset is null, as it is after Dispose.
            if (this.m_offset != null)
            {
                bPropagateUpwards |= this.m_offset.SetPropertiesOwner(this);
            }
            return bPropagateUpwards;
        }
        /// <summary>
        /// Conversion of class to string representation
        /// </summary>
        public override string ToString()
        {
            // Returns an empty string instead of the type name.
            return "";
        }
        #endregion Methods 

        #region Properties (4) 

    /// <summary>
    /// Sets/gets color for drop shadow.
    /// </summary>
    [Description("Drop shadow color.")]
        public System.Windows.Media.Color DropColor
        {
            get
            {
                // Stored as a System.Drawing colour; the getter converts it to a WPF colour on
                // each read.
                return ConversionRoutines.Convert_DColor_to_WColor(this.m_color);
            }
            set
            {
                // The WPF colour is converted to the stored System.Drawing form before SetChanged
                // reports the change.
                this.m_color = ConversionRoutines.Convert_WBrush_to_DColor(value);
                this.SetChanged(this, this);
            }
        }
    /// <summary>
    /// Sets/gets color for text contrast.
    /// </summary>
    /// <remarks>
    /// Used only if high-contrast style is set.
    /// </remarks>
    [Description("High-contrast shadow color.")]
        public System.Windows.Media.Color ContrastColor
        {
            get
            {
                return ConversionRoutines.Convert_DColor_to_WColor(this.m_contrastColor);
            }
            set
            {
                // Changing this affects the drawing only while Style is HighContrast, the one
                // branch that reads m_contrastColor.
                this.m_contrastColor = ConversionRoutines.Convert_WBrush_to_DColor(value);
                this.SetChanged(this, this);
            }
        }
        /// <summary>
        /// Sets/gets shadow style.
        /// </summary>
    [DefaultValue(TextShadowStyle.DropShadow)]
    [Description("Text shadow style")]
        public TextShadowStyle Style
        {
            get
            {
                return this.m_style;
            }
            set
            {
                // Switching style changes how many items Process_TextShadow returns: 1 for
                // DropShadow, 8 for HighContrast, 0 for any other value.
                this.m_style = value;
                this.SetChanged(this, this);
            }
        }
        /// <summary>
        /// Sets/gets offset from original object to drop shadow
        /// </summary>
    [Description("Drop-shadow offset from the object.")]
        public PointIntXY DropOffset
        {
            get
            {
                // Returns the owned instance, not a copy; Process_TextShadow reads its m_iX and
                // m_iY each time it builds draw items.
                return this.m_offset;
            }
            set
            {
                // Assign_PointIntXY disposes the replaced offset and turns null into a new (1,1)
                // offset; SetChanged follows only once the field is settled.
                this.Assign_PointIntXY(value);
                this.SetChanged(this, this);
            }
        }
        #endregion Properties 
    }
}
