/*
 * Holds the legend box's state: appearance settings, optional scroll bars, resize and drag
 * bookkeeping, and the five events raised for series check boxes and titles. Construction runs
 * InitializeFields, which creates the fonts, fill, shadow and offset and, when auto sizing is off,
 * the two scroll bars. Turning AutoSize off or setting Width or Height creates the bars; turning
 * AutoSize on disposes them. Most property setters report the change through
 * MouseItemPropertyChanged with a flag. Owned parts are replaced through SetFill, SetShadow and
 * SetOffset so they are re-owned, and Dispose releases them.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Arction.WinForms.Charting.Views
{
    /// <summary>
    /// LegendBox shows the series names and line/point styles in a box.
    /// </summary>
    [Serializable]
    [Description("LegendBox shows the series names and line/point styles in a box.")]
    [System.ComponentModel.TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public partial class LegendBoxBase : MouseMoveItem
    {
        #region public enumerators
        /// <summary>
        /// Selects which scroll bars are drawn. With Both, each bar is shortened so the two do not
        /// overlap in the corner.
        /// </summary>
        public enum LegendBoxScrollBarVisibility
        {
            None,
            Horizontal,
            Vertical,
            Both
        }
        #endregion

        #region public events
        /// <summary>
        /// The delegate to use for handlers that receive the SeriesTitleMouseAction event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the SeriesTitleMouseAction event.")]
        public delegate void SeriesTitleMouseActionEventHandler(object sender, SeriesTitleMouseActionEventArgs e);
        /// <summary>
        /// The definition of an object that hosts handlers that receive the CheckBoxStateChanged event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the CheckBoxStateChanged event.")]
        public delegate void CheckBoxStateChangedHandler(object sender, CheckBoxStateChangedEventArgs e);

        #endregion

        internal static readonly int CheckBoxSpace = 25;
        internal static readonly int TextSpace = 50;
        /// <summary>
        /// Defaults to BottomRight; SetPosition replaces it.
        /// </summary>
        internal LegendBoxPosition m_position = LegendBoxPosition.BottomRight;
        /// <summary>
        /// Owned by this box. It is created by CreateOffset, replaced through SetOffset, and copied
        /// into the pixel position after a drag.
        /// </summary>
        internal PointIntXY m_offset;
        internal LegendBoxLayout m_layout;

        internal bool m_bShowCheckboxes = true;

        internal Color m_colorCheckBox = DefaultColors.LegendBoxCheckBox;
        internal Color m_colorCheckMark = DefaultColors.LegendBoxCheckMark;
        internal bool m_bUseSeriesTitlesColors;
        internal Color m_colorSeriesTitle = DefaultColors.LegendBoxText;
        internal Color m_colorSeriesValue = DefaultColors.LegendBoxText;
        internal Color m_colorUnits = DefaultColors.LegendBoxText;

        /// <summary>
        /// Owned parts, replaced through SetFill and SetShadow and disposed in Dispose.
        /// AssignOwnerItem reads a null m_fill as a box that still needs its fields built.
        /// </summary>
        internal Fill m_fill;
        internal Shadow m_shadow;

        /// <summary>
        /// LegendBoxBase border rectangle rendered in last render.
        /// </summary>
        internal Rectangle m_borderRect;

        /// <summary>
        /// Inner border thickness in pixels, kept non-negative by BorderWidth. Resize bands are
        /// detected only when it is above zero.
        /// </summary>
        internal int m_iBorderWidth = 1;
        internal Color m_colorBorder = DefaultColors.LegendBoxBorder;

        internal bool m_bMoveFromSeriesTitle = true;

        internal bool m_bShowIcons = true;
        internal bool m_bHighlightSeriesWhenMouseOverTitle = true;
        internal Color m_colorHighlightSeriesTitle = Color.Yellow;


        /// <summary>
        /// Read by both scroll bar draw methods at draw time to decide which bars appear and how
        /// long each one is.
        /// </summary>
        internal LegendBoxScrollBarVisibility m_scrollBarVisibility = LegendBoxScrollBarVisibility.Both;
        /// <summary>
        /// Created when auto sizing is turned off and disposed and set to null when it is turned
        /// on.
        /// </summary>
        internal HorizontalScrollBar m_horizontalScrollBar;
        internal VerticalScrollBar m_verticalScrollBar;

        /// <summary>
        /// The box size when auto sizing is off. Mouse resizing in ManageObjectMouse changes these
        /// fields directly, bypassing the Width and Height setters.
        /// </summary>
        internal int m_iHeight;
        internal int m_iWidth;
        internal bool m_bAutoSize = true;
        internal bool m_bAllowMouseResize = true;

        /// <summary>
        /// The object the next check box or title event describes. The event builders test it
        /// against several series and slice types.
        /// </summary>
        [NonSerialized]
        internal object m_relatedSeriesForVisibility;
        [NonSerialized]
        internal object m_relatedSeriesForTitleAction;

        /// <summary>
        /// The rectangle last stored by setBorderRect and returned by GetRenderedRect.
        /// </summary>
        [NonSerialized]
        internal RectangleXY m_rectRendered;//NO SERIALIZATION!


        /// <summary>
        /// Not serialized; OnDeserialized restores these defaults after loading.
        /// </summary>
        [NonSerialized]
        internal int m_iHeightBottomRight = 15;
        [NonSerialized]
        internal int m_iBorderWidthBottomRight = 3;
        [NonSerialized]
        internal int m_iHeightTopLeft = 15;
        [NonSerialized]
        internal int m_iWidthLeft = 20;
        [NonSerialized]
        internal int m_iWidthRight = 20;

        /// <summary>
        /// The box's pixel position. It is taken from the border rectangle during a drag, from
        /// m_offset after a drag, and shifted directly by left or top resizing.
        /// </summary>
        [NonSerialized]
        internal int m_iPositionY;
        [NonSerialized]
        internal int m_iPositionX;
        [NonSerialized]
        internal int m_iOldMouseX;
        [NonSerialized]
        internal int m_iOldMouseY;

        /// <summary>
        /// Set by the Width and Height setters when a size was given explicitly.
        /// </summary>
        [NonSerialized]
        internal bool m_bWidthSet;
        [NonSerialized]
        internal bool m_bHeightSet;

        /// <summary>
        /// The resize band under the mouse, chosen in ManageObjectMouse and read by
        /// SetProperCursor.
        /// </summary>
        [NonSerialized]
        internal ResizeSide m_resizeSide;

        /// <summary>
        /// The mouse position at the previous resize step, from which each resize delta is
        /// measured.
        /// </summary>
        [NonSerialized]
        private int m_iMouseX;
        [NonSerialized]
        private int m_iMouseY;

        [NonSerialized]
        internal bool m_bResizeByCode;

        /// <summary>
        /// The handler lists are not serialized, so subscribers are not carried along when a box is
        /// saved.
        /// </summary>
        [NonSerialized]
        private CheckBoxStateChangedHandler checkBoxStateChanged;
        [NonSerialized]
        private SeriesTitleMouseActionEventHandler seriesTitleMouseDown;
        [NonSerialized]
        private SeriesTitleMouseActionEventHandler seriesTitleMouseUp;
        [NonSerialized]
        private SeriesTitleMouseActionEventHandler seriesTitleMouseClick;
        [NonSerialized]
        private SeriesTitleMouseActionEventHandler seriesTitleMouseDoubleClick;

        /// <summary>
        /// Owned by the box: each font setter disposes a replaced font, and Dispose releases all
        /// three.
        /// </summary>
        internal Font m_fontSeriesTitle;
        internal Font m_fontValueText;
        internal Font m_fontUnitsText;

        /// <summary>
        /// Both constructors run the same initialization; this one passes no owner to the base.
        /// </summary>
        internal LegendBoxBase()
        {
            // Copies the bottom-right height to the top-left height; both start at 15 from their
            // initializers.
            m_iHeightTopLeft = m_iHeightBottomRight;
            InitializeFields();
        }

        public LegendBoxBase(IChartNode owner)
            : base(owner)
        {
            m_iHeightTopLeft = m_iHeightBottomRight;
            InitializeFields();
        }

        #region Initialize fields

        /// <summary>
        /// The resize band width outside the border, from the system sizing border width times the
        /// border multiplier factor. It is static, so it is read once when the type is initialized,
        /// and the vertical margin reuses the same value.
        /// </summary>
        private static int ResizeMarginX = SystemInformation.SizingBorderWidth * SystemInformation.BorderMultiplierFactor;
        private static int ResizeMarginY = ResizeMarginX;

        /// <summary>
        /// The order matters: the fill must exist before the scroll bars, whose arrow symbols take
        /// the fill gradient color. Scroll bars are created only when auto sizing is off.
        /// </summary>
        private void InitializeFields()
        {
            InitializeFields_TextFont();
            InitializeFields_UnitsFont();
            InitializeFields_ValueFont();
            InitializeFields_Fill();
            InitializeFields_Shadow();
            CreateOffset();

            if (!m_bAutoSize)
            {
                InitializeFields_ScrollBars();
            }
        }

        /// <summary>
        /// Replaces any existing bars with new ones styled from the current border color and fill
        /// gradient, so m_fill must already be set. Each bar is 8 pixels thick with a 1-pixel outer
        /// border, 6 by 6 arrow symbols and a 6-pixel thumb on a transparent background.
        /// </summary>
        internal void InitializeFields_ScrollBars()
        {
            DisposeScrollBars();
            m_horizontalScrollBar = new HorizontalScrollBar();
            m_horizontalScrollBar.m_size.Height = 8;
            m_horizontalScrollBar.m_border.m_style = BorderType.Outer;
            m_horizontalScrollBar.m_border.m_color1 = m_colorBorder;
            m_horizontalScrollBar.m_border.m_color2 = m_colorBorder;
            m_horizontalScrollBar.m_border.m_fWidth = 1;
            m_horizontalScrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth = 0;
            m_horizontalScrollBar.m_buttonOptions.m_buttonShape.m_enumGradientFill = GradientFillPoint.Solid;
            m_horizontalScrollBar.m_buttonOptions.m_buttonShape.m_color1 = m_colorBorder;
            m_horizontalScrollBar.m_buttonOptions.m_symbol.m_fWidth = 6;
            m_horizontalScrollBar.m_buttonOptions.m_symbol.m_fHeight = 6;
            m_horizontalScrollBar.m_buttonOptions.m_symbol.m_enumGradientFill = GradientFillPoint.Solid;
            m_horizontalScrollBar.m_buttonOptions.m_symbol.m_color1 = m_fill.m_colorGradient;

            m_horizontalScrollBar.m_scrollThumbOptions.m_bAutoSize = false;
            m_horizontalScrollBar.m_scrollThumbOptions.m_buttonShape.m_fBorderWidth = 0;
            m_horizontalScrollBar.m_scrollThumbOptions.m_buttonShape.m_enumGradientFill = GradientFillPoint.Solid;
            m_horizontalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = m_colorBorder;
            m_horizontalScrollBar.m_scrollThumbOptions.m_iHeight = 6;

            m_horizontalScrollBar.m_backgroundFill.m_enumGradientFillType = GradientFill.Solid;
            m_horizontalScrollBar.m_backgroundFill.m_color = Color.Transparent;
            // LargeChange is one more than Maximum. Since Minimum cannot be negative, that exceeds
            // Maximum - Minimum, so the draw code hides the thumb until the range or LargeChange
            // is changed.
            m_horizontalScrollBar.m_ulLargeChange = m_horizontalScrollBar.m_ulMaximum + 1;

            // Each bar is attached to this box as owner once it is configured.
            m_horizontalScrollBar.AssignOwnerItem(this);

            m_verticalScrollBar = new VerticalScrollBar();
            m_verticalScrollBar.m_size.Width = 8;
            m_verticalScrollBar.m_border.m_style = BorderType.Outer;
            m_verticalScrollBar.m_border.m_color1 = m_colorBorder;
            m_verticalScrollBar.m_border.m_color2 = m_colorBorder;
            m_verticalScrollBar.m_border.m_fWidth = 1;
            m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth = 0;
            m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_enumGradientFill = GradientFillPoint.Solid;
            m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_color1 = m_colorBorder;
            m_verticalScrollBar.m_buttonOptions.m_symbol.m_fWidth = 6;
            m_verticalScrollBar.m_buttonOptions.m_symbol.m_fHeight = 6;
            m_verticalScrollBar.m_buttonOptions.m_symbol.m_enumGradientFill = GradientFillPoint.Solid;
            m_verticalScrollBar.m_buttonOptions.m_symbol.m_color1 = m_fill.m_colorGradient;

            m_verticalScrollBar.m_scrollThumbOptions.m_bAutoSize = false;
            m_verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_fBorderWidth = 0;
            m_verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_enumGradientFill = GradientFillPoint.Solid;
            m_verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = m_colorBorder;
            m_verticalScrollBar.m_scrollThumbOptions.m_iHeight = 6;

            m_verticalScrollBar.m_backgroundFill.m_enumGradientFillType = GradientFill.Solid;
            m_verticalScrollBar.m_backgroundFill.m_color = Color.Transparent;
            m_verticalScrollBar.m_ulLargeChange = m_verticalScrollBar.m_ulMaximum + 1;

            m_verticalScrollBar.AssignOwnerItem(this);

            m_horizontalScrollBar.ValueChanged += new System.EventHandler(this.scrollBar_ValueChanged);
        }

        private void scrollBar_ValueChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Disposes each bar and sets it to null, so code that checks for null skips the bars
        /// afterwards.
        /// </summary>
        private void DisposeScrollBars()
        {
            if (m_horizontalScrollBar != null)
            {
                m_horizontalScrollBar.Dispose();
                m_horizontalScrollBar = null;
            }
            if (m_verticalScrollBar != null)
            {
                m_verticalScrollBar.Dispose();
                m_verticalScrollBar = null;
            }
        }

        /// <summary>
        /// Copies the border color and fill gradient onto the bars again, with the same assignments
        /// as InitializeFields_ScrollBars. MouseItemPropertyChanged calls it when the bar colors no
        /// longer match.
        /// </summary>
        internal void UpdateScrollBarSettings()
        {
            if (m_horizontalScrollBar != null)
            {
                m_horizontalScrollBar.m_border.m_color1 = m_colorBorder;
                m_horizontalScrollBar.m_border.m_color2 = m_colorBorder;
                m_horizontalScrollBar.m_buttonOptions.m_buttonShape.m_color1 = m_colorBorder;
                m_horizontalScrollBar.m_buttonOptions.m_symbol.m_color1 = m_fill.m_colorGradient;
                m_horizontalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = m_colorBorder;
            }

            if (m_verticalScrollBar != null)
            {
                m_verticalScrollBar.m_border.m_color1 = m_colorBorder;
                m_verticalScrollBar.m_border.m_color2 = m_colorBorder;
                m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_color1 = m_colorBorder;
                m_verticalScrollBar.m_buttonOptions.m_symbol.m_color1 = m_fill.m_colorGradient;
                m_verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = m_colorBorder;
            }
        }

        /// <summary>
        /// Initializes fields with default values.
        /// </summary>
        private void InitializeFields_Fill()
        {
            // Disposes the previous fill before replacing it. The new fill gets this box at
            // construction, followed by the default colors.
            if (m_fill != null)
            {
                m_fill.Dispose();
            }
            m_fill = new Fill(this);
            m_fill.m_color = DefaultColors.LegendBox;
            m_fill.m_colorGradient = DefaultColors.LegendBoxGradient;
        }

        /// <summary>
        /// Initializes fields with default values.
        /// </summary>
        private void InitializeFields_Shadow()
        {
            if (m_shadow != null)
            {
                m_shadow.Dispose();
            }
            // The default shadow is visible and offset 2 pixels right and 2 pixels down.
            m_shadow = new Shadow(this);
            m_shadow.m_color = DefaultColors.LegendBoxShadow;
            m_shadow.m_offset.m_iX = 2;
            m_shadow.m_offset.m_iY = 2;
            m_shadow.m_bVisible = true;
        }

        /// <summary>
        /// Initializes the series title font with its default.
        /// </summary>
        private void InitializeFields_TextFont()
        {
            m_fontSeriesTitle = DefaultFonts.Create(DefaultFontType.LegendBoxSeriesTitle);
        }

        /// <summary>
        /// Initializes the units font with its default.
        /// </summary>
        private void InitializeFields_UnitsFont()
        {
            m_fontUnitsText = DefaultFonts.Create(DefaultFontType.LegendBoxUnits);
        }

        /// <summary>
        /// Initializes the value label font with its default.
        /// </summary>
        private void InitializeFields_ValueFont()
        {
            m_fontValueText = DefaultFonts.Create(DefaultFontType.LegendBoxValue);
        }

        /// <summary>
        /// Create offset object.
        /// </summary>
        protected virtual void CreateOffset()
        {
            // Disposes the old offset and creates a zero offset owned by this box. The method is
            // virtual, so a derived box can supply another.
            if (m_offset != null)
            {
                m_offset.Dispose();
            }
            m_offset = new PointIntXY(this, 0, 0);
        }

        /// <summary>
        /// Refreshes to the license status. Returns whether related views must be invalidated.
        /// </summary>
        internal virtual bool RefreshToLicenseStatus()
        {
            // This base class has nothing to refresh and reports that no view needs invalidation.
            return false;
        }

        #endregion

        /// <summary>
        /// See Base.Dispose.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Owned parts are disposed only on explicit disposal. The references are dropped in
            // both cases, so a disposed box keeps none of them.
            if (disposing)
            {
                if (m_fill != null)
                {
                    m_fill.Dispose();
                }
                if (m_fontSeriesTitle != null)
                {
                    m_fontSeriesTitle.Dispose();
                }
                if (m_fontUnitsText != null)
                {
                    m_fontUnitsText.Dispose();
                }
                if (m_fontValueText != null)
                {
                    m_fontValueText.Dispose();
                }
                if (m_offset != null)
                {
                    m_offset.Dispose();
                }

                if (m_shadow != null)
                {
                    m_shadow.Dispose();
                }

                if (m_horizontalScrollBar != null)
                {
                    m_horizontalScrollBar.Dispose();
                }

                if (m_verticalScrollBar != null)
                {
                    m_verticalScrollBar.Dispose();
                }
            }

            m_offset = null;
            m_shadow = null;
            m_fill = null;

            m_fontSeriesTitle = null;
            m_fontUnitsText = null;
            m_fontValueText = null;

            m_horizontalScrollBar = null;
            m_verticalScrollBar = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Marks the owning view's layout dirty.
        /// </summary>
        internal void SetViewDirty()
        {
            // Only a ViewBase owner has a layout to mark dirty; any other owner, or none, leaves
            // nothing to do.
            if (m_owner != null && m_owner is ViewBase)
            {
                (m_owner as ViewBase).SetDirty_Layout();
            }
        }

        /// <summary>
        /// Clear fill on legend box.
        /// </summary>
        internal virtual void ClearFill()
        {
            if (m_fill != null)
            {
                m_fill.ClearFill();
            }
        }

        private void SetOffset(PointIntXY offset)
        {
            // Assigning the current object again does nothing, so it is not disposed while still
            // in use. Otherwise the old offset is disposed and the new one is re-owned by this
            // box. Null is replaced by a fresh zero offset.
            if (m_offset == offset)
            {
                return;
            }
            if (m_offset != null)
            {
                m_offset.Dispose();
            }
            m_offset = offset;
            if (m_offset != null)
            {
                m_offset.AssignOwnerItem(this);
                return;
            }
            CreateOffset();
        }

        private void SetFill(Fill fill)
        {
            // Same rule as SetOffset: the same object is a no-op, a new fill is re-owned after the
            // old one is disposed, and null restores the default fill.
            if (fill == m_fill)
            {
                return;
            }
            if (m_fill != null)
            {
                m_fill.Dispose();
            }
            m_fill = fill;
            if (m_fill != null)
            {
                m_fill.AssignOwnerItem(this);
                return;
            }
            InitializeFields_Fill();
        }

        private void SetShadow(Shadow shadow)
        {
            // A non-null shadow is re-owned by this box; null rebuilds the default shadow.
            m_shadow = shadow;
            if (m_shadow != null)
            {
                m_shadow.AssignOwnerItem(this);
                return;
            }
            InitializeFields_Shadow();
        }

        #region FIELDS

        /// <summary>
        /// Defines whether is legend box visible.
        /// </summary>
        [DefaultValue(true)]
        [Description("Is legend box visible.")]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Offset from location calculated by Position property.
        /// </summary>
        [Description("Offset from location calculated by Position property.")]
        public PointIntXY Offset
        {
            get
            {
                return m_offset;
            }
            set
            {
                SetOffset(value);
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Legend box layout.
        /// </summary>
        [DefaultValue(LegendBoxLayout.Horizontal)]
        [Description("LegendBox Layout.")]
        public LegendBoxLayout Layout
        {
            get
            {
                return m_layout;
            }
            set
            {
                // Without auto sizing, span layouts are mapped to their plain forms, so
                // HorizontalRowSpan is stored as Horizontal. A value equal to the current layout
                // then returns without a notification. With auto sizing, any value is stored and
                // reported.
                if (!m_bAutoSize)
                {
                    if (value == LegendBoxLayout.HorizontalRowSpan)
                    {
                        value = LegendBoxLayout.Horizontal;
                    }
                    else if (value == LegendBoxLayout.VerticalColumnSpan)
                    {
                        value = LegendBoxLayout.Vertical;
                    }
                    if (value == m_layout)
                    {
                        return;
                    }
                }
                m_layout = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Show checkboxes for selecting visibility of series.
        /// </summary>
        [DefaultValue(true)]
        [Description("Show checkboxes for selecting visibility of series.")]
        public bool ShowCheckboxes
        {
            get
            {
                return m_bShowCheckboxes;
            }
            set
            {
                m_bShowCheckboxes = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Checkbox color.
        /// </summary>
        [Description("Checkbox color.")]
        public System.Drawing.Color CheckBoxColor
        {
            get
            {
                return m_colorCheckBox;
            }
            set
            {
                m_colorCheckBox = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Checkbox mark color.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "Khaki")]
        [Description("Checkbox mark color.")]
        public System.Drawing.Color CheckMarkColor
        {
            get
            {
                return m_colorCheckMark;
            }
            set
            {
                m_colorCheckMark = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Series title font.
        /// </summary>
        [Description("Series title font.")]
        public Font SeriesTitleFont
        {
            get
            {
                return m_fontSeriesTitle;
            }
            set
            {
                // The previous font is disposed unless the same instance is assigned again. The
                // box therefore takes ownership of a font it is given, and that font must stay
                // undisposed by others while it is set.
                if (m_fontSeriesTitle != null && m_fontSeriesTitle != value)
                {
                    m_fontSeriesTitle.Dispose();
                }
                m_fontSeriesTitle = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Series title color.
        /// </summary>
        [Description("Series title color.")]
        [DefaultValue(typeof(System.Drawing.Color), "White")]
        public System.Drawing.Color SeriesTitleColor
        {
            get
            {
                return m_colorSeriesTitle;
            }
            set
            {
                m_colorSeriesTitle = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Series value label font.
        /// </summary>
        [Description("Series value label font.")]
        public Font ValueLabelFont
        {
            get
            {
                return m_fontValueText;
            }
            set
            {
                // Same ownership rule as SeriesTitleFont.
                if (m_fontValueText != null && m_fontValueText != value)
                {
                    m_fontValueText.Dispose();
                }
                m_fontValueText = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Series value label color.
        /// </summary>
        [Description("Series value label color.")]
        [DefaultValue(typeof(System.Drawing.Color), "White")]
        public System.Drawing.Color ValueLabelColor
        {
            get
            {
                return m_colorSeriesValue;
            }
            set
            {
                m_colorSeriesValue = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Units text font.
        /// </summary>
        [Description("Units text font.")]
        public Font UnitsFont
        {
            get
            {
                return m_fontUnitsText;
            }
            set
            {
                // Same ownership rule as SeriesTitleFont.
                if (m_fontUnitsText != null && m_fontUnitsText != value)
                {
                    m_fontUnitsText.Dispose();
                }
                m_fontUnitsText = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Units text color.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "White")]
        [Description("Units text color.")]
        public System.Drawing.Color UnitsColor
        {
            get
            {
                return m_colorUnits;
            }
            set
            {
                m_colorUnits = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Use series title color.
        /// </summary>
        [DefaultValue(false)]
        [Description("Use series title color.")]
        public bool UseSeriesTitlesColors
        {
            get
            {
                return m_bUseSeriesTitlesColors;
            }
            set
            {
                m_bUseSeriesTitlesColors = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Fill.
        /// </summary>
        [Description("Fill.")]
        public Fill Fill
        {
            get
            {
                return m_fill;
            }
            set
            {
                SetFill(value);
                // A fill change is reported with ToViewDirty rather than LayoutImpact.
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.ToViewDirty, "");
            }
        }

        /// <summary>
        /// Shadow beneath the legend box.
        /// </summary>
        [Description("Shadow beneath the LegendBox.")]
        public Shadow Shadow
        {
            get
            {
                return m_shadow;
            }
            set
            {
                SetShadow(value);
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Border width.
        /// </summary>
        [DefaultValue(1)]
        [Description("Border width.")]
        public int BorderWidth
        {
            get
            {
                return m_iBorderWidth;
            }
            set
            {
                // Negative widths are clamped: -3 is stored as 0, which also turns off resize band
                // detection.
                if (value < 0)
                {
                    value = 0;
                }
                m_iBorderWidth = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Legend box border color.
        /// </summary>
        [Description("Border color.")]
        public System.Drawing.Color BorderColor
        {
            get
            {
                return m_colorBorder;
            }
            set
            {
                m_colorBorder = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.LayoutImpact, "");
            }
        }

        /// <summary>
        /// Allow moving the legend box from series title. Used to prevent sending messages from series 
        /// title clicks. 
        /// </summary>
        [Description("Allow LegendBox moving from series title, which prevents sending messages from the series title clicks.")]
        [DefaultValue(true)]
        public bool MoveFromSeriesTitle
        {
            get
            {
                return m_bMoveFromSeriesTitle;
            }
            set
            {
                // Stored without a change notification.
                m_bMoveFromSeriesTitle = value;
            }
        }

        /// <summary>
        /// Highlight series, if mouse is over it or title on legend box.
        /// </summary>
        [Description("Highlight series, if mouse is over it or title on legend box.")]
        [DefaultValue(true)]
        public bool HighlightSeriesOnTitle
        {
            get
            {
                return m_bHighlightSeriesWhenMouseOverTitle;
            }
            set
            {
                m_bHighlightSeriesWhenMouseOverTitle = value;
                // This and the following display settings report their change with the None flag.
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.None, "");
            }
        }
        /// <summary>
        /// Highlighted series title text color.
        /// </summary>
        [DefaultValue(typeof(Color), "Yellow")]
        [Description("Highlighted series title color on legend box.")]
        public Color HighlightSeriesTitleColor
        {
            get
            {
                return m_colorHighlightSeriesTitle;
            }
            set
            {
                m_colorHighlightSeriesTitle = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.None, "");
            }
        }
        /// <summary>
        /// Show icons.
        /// </summary>
        [DefaultValue(true)]
        [Description("Show icons.")]
        public bool ShowIcons
        {
            get
            {
                return m_bShowIcons;
            }
            set
            {
                m_bShowIcons = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.None, "");
            }
        }
        /// <summary>
        /// Allow mouse resize.
        /// </summary>
        [Description("Allow mouse resize.")]
        [DefaultValue(true)]
        public bool AllowMouseResize
        {
            get
            {
                return m_bAllowMouseResize;
            }
            set
            {
                m_bAllowMouseResize = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.None, "");
            }
        }
        /// <summary>
        /// Automatic sizing.
        /// </summary>
        [Description("Automatic sizing based on contents.")]
        [DefaultValue(true)]
        public bool AutoSize
        {
            get
            {
                return m_bAutoSize;
            }
            set
            {
                m_bAutoSize = value;
                // Turning auto sizing off creates fresh scroll bars, replacing any existing ones,
                // and maps span layouts to their plain forms as the Layout setter does. Turning it
                // on disposes the bars.
                if (!value)
                {
                    InitializeFields_ScrollBars();
                    if (m_layout == LegendBoxLayout.HorizontalRowSpan)
                    {
                        m_layout = LegendBoxLayout.Horizontal;
                    }
                    else if (m_layout == LegendBoxLayout.VerticalColumnSpan)
                    {
                        m_layout = LegendBoxLayout.Vertical;
                    }
                }
                else
                {
                    DisposeScrollBars();
                }
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.None, "");
            }
        }
        /// <summary>
        /// Height. Applies when AutoSize is not used.
        /// </summary>
        [Description("Height. Applies when AutoSize is not used.")]
        [DefaultValue(0)]
        public int Height
        {
            get
            {
                return m_iHeight;
            }
            set
            {
                m_iHeight = value;
                // Setting a height turns auto sizing off and creates the scroll bars on the first
                // switch only; later values just update the size.
                m_bHeightSet = true;
                if (m_bAutoSize)
                {
                    m_bAutoSize = false;
                    InitializeFields_ScrollBars();
                }
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.None, "");
            }
        }
        /// <summary>
        /// Width. Applies when AutoSize is not used.
        /// </summary>
        [Description("Width. Applies when AutoSize is not used.")]
        [DefaultValue(0)]
        public int Width
        {
            get
            {
                return m_iWidth;
            }
            set
            {
                m_iWidth = value;
                // Same as Height: the first explicit width turns auto sizing off and creates the
                // scroll bars.
                m_bWidthSet = true;
                if (m_bAutoSize)
                {
                    m_bAutoSize = false;
                    InitializeFields_ScrollBars();
                }
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.None, "");
            }
        }
        /// <summary>
        /// Legend box scroll bar visibility setting.
        /// </summary>
        [Description("Legend box scroll bar visibility setting.")]
        [DefaultValue(LegendBoxScrollBarVisibility.Both)]
        public LegendBoxScrollBarVisibility ScrollBarVisibility
        {
            get
            {
                return m_scrollBarVisibility;
            }
            set
            {
                // Read at draw time by both scroll bar draw methods.
                m_scrollBarVisibility = value;
                MouseItemPropertyChanged(this, this, (uint)PropertyTransferEventFlags.None, "");
            }
        }
        #endregion FIELDS

        #region Events
        /// <summary>
        /// Occurs when the state of a series title check box has changed.
        /// </summary>
        [Description("Occurs when the state of a series title check box has changed.")]
        public virtual event CheckBoxStateChangedHandler CheckBoxStateChanged
        {
            add
            {
                // The add accessor subscribes without a lock. The new list is combined from the
                // current one and stored only if the field still holds that same list. If another
                // thread changed it in between, CompareExchange returns the newer list and the
                // loop retries with it.
                CheckBoxStateChangedHandler handler = this.checkBoxStateChanged;
                CheckBoxStateChangedHandler wasInList;
                do
                {
                    wasInList = handler;
                    CheckBoxStateChangedHandler newHandlerList = (CheckBoxStateChangedHandler)System.Delegate.Combine(wasInList, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref checkBoxStateChanged, newHandlerList, wasInList);
                }
                while (handler != wasInList);
            }
            remove
            {
                // Removal uses the same compare-and-retry loop with Delegate.Remove.
                CheckBoxStateChangedHandler handler = this.checkBoxStateChanged;
                CheckBoxStateChangedHandler wasInList;
                do
                {
                    wasInList = handler;
                    CheckBoxStateChangedHandler newHandlerList = (CheckBoxStateChangedHandler)System.Delegate.Remove(wasInList, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref checkBoxStateChanged, newHandlerList, wasInList);
                }
                while (handler != wasInList);
            }
        }

        /// <summary>
        /// Occurs when a mouse button is pressed down on a series title.
        /// </summary>
        [Description("Occurs when a mouse button is pressed down on a series title.")]
        public virtual event SeriesTitleMouseActionEventHandler SeriesTitleMouseDown
        {
            add
            {
                // Same compare-and-retry subscription as CheckBoxStateChanged.
                SeriesTitleMouseActionEventHandler handler = this.seriesTitleMouseDown;
                SeriesTitleMouseActionEventHandler wasInList;
                do
                {
                    wasInList = handler;
                    SeriesTitleMouseActionEventHandler newHandlerList = (SeriesTitleMouseActionEventHandler)System.Delegate.Combine(wasInList, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref seriesTitleMouseDown, newHandlerList, wasInList);
                }
                while (handler != wasInList);
            }
            remove
            {
                SeriesTitleMouseActionEventHandler handler = this.seriesTitleMouseDown;
                SeriesTitleMouseActionEventHandler wasInList;
                do
                {
                    wasInList = handler;
                    SeriesTitleMouseActionEventHandler newHandlerList = (SeriesTitleMouseActionEventHandler)System.Delegate.Remove(wasInList, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref seriesTitleMouseDown, newHandlerList, wasInList);
                }
                while (handler != wasInList);
            }
        }

        /// <summary>
        /// Occurs when a mouse button is released over a series title.
        /// </summary>
        [Description("Occurs when a mouse button is released over a series title.")]
        public virtual event SeriesTitleMouseActionEventHandler SeriesTitleMouseUp
        {
            add
            {
                // Same compare-and-retry subscription as CheckBoxStateChanged.
                SeriesTitleMouseActionEventHandler handler = this.seriesTitleMouseUp;
                SeriesTitleMouseActionEventHandler wasInList;
                do
                {
                    wasInList = handler;
                    SeriesTitleMouseActionEventHandler newHandlerList = (SeriesTitleMouseActionEventHandler)System.Delegate.Combine(wasInList, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref seriesTitleMouseUp, newHandlerList, wasInList);
                }
                while (handler != wasInList);
            }
            remove
            {
                SeriesTitleMouseActionEventHandler handler = this.seriesTitleMouseUp;
                SeriesTitleMouseActionEventHandler wasInList;
                do
                {
                    wasInList = handler;
                    SeriesTitleMouseActionEventHandler newHandlerList = (SeriesTitleMouseActionEventHandler)System.Delegate.Remove(wasInList, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref seriesTitleMouseUp, newHandlerList, wasInList);
                }
                while (handler != wasInList);
            }
        }

        /// <summary>
        /// Occurs when a mouse button is clicked on a series title.
        /// </summary>
        [Description("Occurs when a mouse button is clicked on a series title.")]
        public virtual event SeriesTitleMouseActionEventHandler SeriesTitleMouseClick
        {
            add
            {
                // Same compare-and-retry subscription as CheckBoxStateChanged.
                SeriesTitleMouseActionEventHandler handler = this.seriesTitleMouseClick;
                SeriesTitleMouseActionEventHandler wasInList;
                do
                {
                    wasInList = handler;
                    SeriesTitleMouseActionEventHandler newHandlerList = (SeriesTitleMouseActionEventHandler)System.Delegate.Combine(wasInList, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref seriesTitleMouseClick, newHandlerList, wasInList);
                }
                while (handler != wasInList);
            }
            remove
            {
                SeriesTitleMouseActionEventHandler handler = this.seriesTitleMouseClick;
                SeriesTitleMouseActionEventHandler wasInList;
                do
                {
                    wasInList = handler;
                    SeriesTitleMouseActionEventHandler newHandlerList = (SeriesTitleMouseActionEventHandler)System.Delegate.Remove(wasInList, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref seriesTitleMouseClick, newHandlerList, wasInList);
                }
                while (handler != wasInList);
            }
        }

        /// <summary>
        /// Occurs when a mouse button is double-clicked on a series title.
        /// </summary>
        [Description("Occurs when a mouse button is double-clicked on a series title.")]
        public virtual event SeriesTitleMouseActionEventHandler SeriesTitleMouseDoubleClick
        {
            add
            {
                // Same compare-and-retry subscription as CheckBoxStateChanged.
                SeriesTitleMouseActionEventHandler handler = this.seriesTitleMouseDoubleClick;
                SeriesTitleMouseActionEventHandler wasInList;
                do
                {
                    wasInList = handler;
                    SeriesTitleMouseActionEventHandler newHandlerList = (SeriesTitleMouseActionEventHandler)System.Delegate.Combine(wasInList, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref seriesTitleMouseDoubleClick, newHandlerList, wasInList);
                }
                while (handler != wasInList);
            }
            remove
            {
                SeriesTitleMouseActionEventHandler handler = this.seriesTitleMouseDoubleClick;
                SeriesTitleMouseActionEventHandler wasInList;
                do
                {
                    wasInList = handler;
                    SeriesTitleMouseActionEventHandler newHandlerList = (SeriesTitleMouseActionEventHandler)System.Delegate.Remove(wasInList, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref seriesTitleMouseDoubleClick, newHandlerList, wasInList);
                }
                while (handler != wasInList);
            }
        }

        #endregion Events

        #region public methods

        /// <summary>
        /// Gets the rendered rect at its current position
        /// </summary>
        /// <returns></returns>
        public RectangleXY GetRenderedRect()
        {
            // Returns the rectangle last stored by setBorderRect.
            return m_rectRendered;
        }

        #endregion

    }
}
