/*
 * Adds a border and a fill to a title; both are child nodes that this title owns. The
 * parameterless constructor builds them through Construct, while the owner constructor leaves them
 * null until TDC finds no border and runs Construct. CreateFill and CreateBorder dispose any
 * existing child before making a new one with defaults, and assigning null through the Border or
 * Fill property brings back those defaults instead of storing null. SetItemDragStartPosition
 * records where a drag starts, relative to the title's drawn rectangle.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.ComponentModel;
using Arction.RenderingDefinitions;
using PointD = Arction.Wpf.Charting.PointDouble2D;

namespace Arction.Wpf.Charting.Titles
{
    /// <summary>
    /// Bordered, filled title.
    /// </summary>
    /// <remarks>
    /// Used for creating titles with borders and fill.
    /// </remarks>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Bordered, filled title. Used for creating titles with borders and fill.")]
    public partial class BorderedFilledTitle : TitleBase
    {
        #region Fields (5) 

        /// <summary>
        /// Owned border; null until Construct or TDC creates it, and again after Dispose.
        /// </summary>
        internal Border m_border;
        internal Fill m_fill;
        /// <summary>
        /// The drag state below is set by SetItemDragStartPosition and is excluded from
        /// serialization.
        /// </summary>
        [NonSerialized]
        internal int m_iDragOffsetX_mouse;
        [NonSerialized]
        internal int m_iDragOffsetY_mouse;
        /// <summary>
        /// Starts as NaN in both coordinates.
        /// </summary>
        [NonSerialized]
        internal PointD m_ptDragStart = new PointD(double.NaN, double.NaN);

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BorderedFilledTitle()
        {
            // Only this constructor builds the border and fill at once; the owner constructor
            // leaves that to TDC.
            this.Construct();
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owning property setter.</param>
        public BorderedFilledTitle(IChartNode owner) : base(owner)
        {
        }

        #endregion Constructors 

        #region Methods (14) 

        // Public Methods (1) 

        /// <summary>
        /// Dispose managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Children are disposed only when disposing is true; both references are cleared
            // either way before the base class disposes.
            if (disposing)
            {
                if (this.m_fill != null)
                {
                    this.m_fill.Dispose();
                }
                if (this.m_border != null)
                {
                    this.m_border.Dispose();
                }
            }

            this.m_border = null;
            this.m_fill = null;

            base.Dispose(disposing);
        }

        // Protected Methods (3) 

        /// <summary>
        /// Initializes the object.
        /// </summary>
        protected override void Construct()
        {
            // Base initialization comes first, then the fill, then the border.
            base.Construct();
            this.CreateFill();
            this.CreateBorder();
        }
        /// <summary>
        /// Creates fill.
        /// </summary>
        protected virtual void CreateFill()
        {
            if (this.m_fill != null)
            {
                this.m_fill.Dispose();
            }
            // The new fill gets this title as its owner; its defaults are a white-to-gray gradient
            // at alpha 120 in direction 270, with style None.
            this.m_fill = new Fill(this);
            this.m_fill.m_color = System.Drawing.Color.FromArgb(120, System.Drawing.Color.White);
            this.m_fill.m_colorGradient = System.Drawing.Color.FromArgb(120, System.Drawing.Color.Gray);
            this.m_fill.m_dGradientDirection = 270;
            this.m_fill.m_enumStyle = RectFillStyle.None;
        }
        /// <summary>
        /// Creates border.
        /// </summary>
        protected virtual void CreateBorder()
        {
            if (this.m_border != null)
            {
                this.m_border.Dispose();
            }
            // Default border: style None, width 3, silver and black at alpha 180.
            this.m_border = new Border(this);
            this.m_border.m_style = BorderType.None;
            this.m_border.m_fWidth = 3.0f;
            this.m_border.m_color1 = System.Drawing.Color.FromArgb(180, System.Drawing.Color.Silver);
            this.m_border.m_color2 = System.Drawing.Color.FromArgb(180, System.Drawing.Color.Black);
        }

        // Internal Methods (7) 

        /// <summary>
        /// Assign properties.
        /// </summary>
        private void Assign_Border(Border val)
        {
            if (this.m_border != null)
            {
                // Disposed only when a different border replaces it, so assigning the same
                // instance again keeps it alive.
                if (this.m_border != val)
                {
                    this.m_border.Dispose();
                }
            }

            this.m_border = val;
            if (this.m_border != null)
            {
                this.m_border.SetPropertiesOwner(this);
            }
            else
            {
                // Null is not stored: CreateBorder builds a new default border.
                this.CreateBorder();
            }
        }
        /// <summary>
        /// Assign properties.
        /// </summary>
        private void Assign_Fill(Fill val)
        {
            // Unlike Assign_Border, assigning the same fill returns at once, without calling
            // SetPropertiesOwner again.
            if (this.m_fill == val)
            {
                return;
            }
            if (this.m_fill != null)
            {
                this.m_fill.Dispose();
            }

            this.m_fill = val;

            if (this.m_fill != null)
            {
                this.m_fill.SetPropertiesOwner(this);
            }
            else
            {
                // A null fill is replaced by a new default fill from CreateFill.
                this.CreateFill();
            }
        }
        /// <summary>
        /// Recalculate fill gradient if defined.
        /// </summary>
        internal virtual void RecalculateGradient()
        {
            // Skipped when there is no fill, as after Dispose; the draw rectangle below is cleared
            // whether or not a fill exists.
            if (this.m_fill != null)
            {
                this.m_fill.RecalculateGradient();
            }
            // reset precalculated rect.
            this.m_rectFDraw = System.Drawing.RectangleF.Empty;
        }
        /// <summary>
        /// Sets the drag start position.
        /// </summary>
        /// <remarks>
        /// Drag-n-drop code asks position From object by calling this method.
        /// </remarks>
        protected override void SetItemDragStartPosition()
        {
            // The base state is set first, then the anchor is taken from the current title
            // location.
            base.SetItemDragStartPosition();
            this.m_iDragAnchor_pixels_X = this.m_iTitleLocation_X;
            this.m_iDragAnchor_pixels_Y = this.m_iTitleLocation_Y;
            // Offset from the title location to the centre of the drawn rectangle, truncated to
            // int: rectangle X 100 and width 51 give a centre of 125.5, cast to 125, and with the
            // title X at 120 the offset is 5.
            this.m_iDragOffsetX_mouse = (int)(this.m_rectDraw.X + this.m_rectDraw.Width / 2f) - this.m_iTitleLocation_X;
            this.m_iDragOffsetY_mouse = (int)(this.m_rectDraw.Y + this.m_rectDraw.Height / 2f) - this.m_iTitleLocation_Y;
        }
        internal override bool TDC(INodeOwner childObject)
        {
            bool bPropagateUpwards = base.TDC(childObject);
            // A missing border means the children were never built (owner constructor) or were
            // cleared, so Construct rebuilds base, fill and border, and the method reports true.
            if (this.m_border == null)
            {
                this.Construct();
                bPropagateUpwards = true;
            }
            else
            {
                // Otherwise each existing child is attached again and its result OR-ed in; a null
                // fill stays null here.
                bPropagateUpwards |= this.m_border.SetPropertiesOwner(this);
                if (this.m_fill != null)
                {
                    bPropagateUpwards |= this.m_fill.SetPropertiesOwner(this);
                }
            }
            return bPropagateUpwards;
        }

        #endregion Methods 

        #region Properties (2) 

        /// <summary>
        /// Sets/gets border.
        /// </summary>
        [Description("Border around the object.")]
        public Border Border
        {
            get
            {
                return this.m_border;
            }
            set
            {
                // Assign_Border runs first, so SetChanged sees the final border, which is not
                // null.
                this.Assign_Border(value);
                this.SetChanged(this, this);
            }
        }
        /// <summary>
        /// Sets/gets fill.
        /// </summary>
        [Description("Fill.")]
        public Fill Fill
        {
            get
            {
                return this.m_fill;
            }
            set
            {
                this.Assign_Fill(value);
                this.SetChanged(this, this);
            }
        }
        #endregion Properties 
    
        // The title's text as the chart's drawing code last measured it (empty until measured), under that
        // code's names.
        internal System.Drawing.RectangleF XDB;
        internal System.Drawing.RectangleF m_rectTextSize;
        internal Arction.RenderingDefinitions.RectangleRD cjkzk;
        internal Arction.RenderingDefinitions.RectangleRD m_txttiTitleMeasured;
        internal Arction.RenderingDefinitions.RectangleRD CurrentRectangle;
        internal Arction.RenderingDefinitions.RectangleRD m_rectTextBoundsOrig;

        // The object the title belongs to (the series of a series title: its owner), under the name the
        // automatic title placement gives it.
        internal object m_relatedObject
        {
            // Returns the owner field itself; no separate reference is stored.
            get { return owner; }
        }
}
}
