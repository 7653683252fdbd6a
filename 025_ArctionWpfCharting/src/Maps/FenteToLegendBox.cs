/*
 * Draws a movable legend box for a map tile layer: a colour-scale bitmap with value labels, a
 * title and a units label on a filled, bordered background. CreateLegendTexture does the work when
 * range colours are present. It measures each label by calling its value argument, lays out the
 * box size, the scale offset and the label anchor points, keeps only labels that do not overlap,
 * paints the gradient bitmap and registers it through m_chart.m_rd as a texture. Draw renders
 * through m_chart.m_rd and rebuilds the texture whenever the bitmap or texture is gone.
 * DrawWinforms rebuilds it on each call, paints through the chart's GDI export graphics and then
 * frees the bitmap. Each property setter frees the bitmap, and the background bounds written while
 * drawing feed the mouse hit test and the drag handlers, which store the box position as a pivot
 * for later placement.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Maps
{
    /// <summary>
    /// FenteTo LegendBox class.
    /// </summary>
    [Description("FenteTo LegendBox class.")]
    [System.ComponentModel.TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Serializable]
    public partial class FenteToLegendBox : MouseMoveItem
    {
        #region Public types
        /// <summary>
        /// The delegate to use for handlers that receive the TileFormatValue event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the TileFormatValue event.")]
        public delegate void TileFormatValueEventHandler(Object sender, TileFormatValueEventArgs e);
        #endregion

        #region Variables
        #region Nonserialized
        /// <summary>
        /// Screen rectangle of the box as last written through ref by DrawBackground or
        /// DrawBackgroundWinformsWPF; IsMouseOver tests against it and the drag handlers read its
        /// top-left corner.
        /// </summary>
        [NonSerialized]
        private System.Drawing.Rectangle m_rectangleBoundsCurrent = new System.Drawing.Rectangle();
        /// <summary>
        /// Scale bitmap painted by CreateLegendTexture; Draw treats null as a reason to rebuild the
        /// texture, and DisposeBitmap sets it back to null.
        /// </summary>
        [NonSerialized]
        private System.Drawing.Bitmap m_bitmapTexture;
        /// <summary>
        /// Owner whose m_fenteToLayer supplies the layer type and the Layer of the format event
        /// arguments; it stays null after the parameterless constructor until SetParent receives a
        /// FenteToOptions node.
        /// </summary>
        [NonSerialized]
        private FenteToOptions m_owner;
        /// <summary>
        /// Label anchor points relative to the box's top-left corner, kept index for index with
        /// m_values; CreateLegendTexture replaces both lists with only the labels it keeps.
        /// </summary>
        [NonSerialized]
        private List<Point> m_points;
        [NonSerialized]
        private List<string> m_values;
        /// <summary>
        /// Texture handle from m_chart.m_rd.CreateTexture; -1 means no texture is held, and Draw
        /// rebuilds when it sees -1.
        /// </summary>
        [NonSerialized]
        private int m_iTextureID = -1;
        /// <summary>
        /// Offset of the scale texture inside the box, added to the box's left and top when
        /// drawing.
        /// </summary>
        [NonSerialized]
        private Point m_pointLeftTop = new Point();
        /// <summary>
        /// Top-left corner of the title relative to the box, set to the padding in both layouts.
        /// </summary>
        [NonSerialized]
        private Point m_pointTextTitle;
        /// <summary>
        /// Centre of the units label relative to the box's top-left corner.
        /// </summary>
        [NonSerialized]
        private Point m_pointUnitsTxt = new Point();
        /// <summary>
        /// Only Width and Height are set and read; they give the box size passed to the location
        /// calculation and to background drawing.
        /// </summary>
        [NonSerialized]
        private System.Drawing.Rectangle m_rectangleIntValues = new System.Drawing.Rectangle();
        /// <summary>
        /// Backing delegate for the FormatValue event; when any handler is attached, it replaces
        /// the built-in value texts.
        /// </summary>
        [NonSerialized]
        private TileFormatValueEventHandler m_eventFormatValue;
        #endregion

        #region Serialized
        /// <summary>
        /// Pixel offset from the position chosen by m_position, passed as m_iX and m_iY to
        /// LegendBoxTools.CalculateLocation; Draw returns early while it is null.
        /// </summary>
        internal PointIntXY m_offset;
        internal Shadow m_shadow;
        internal Fill m_fill;
        internal string m_strTitle;
        internal string m_strUnits;
        // LegendBoxPosition has WithMap values too. These can not be used with this class, so a separate enumeration is used.
        internal LegendBoxPositionXY m_position = LegendBoxPositionXY.BottomLeft;
        /// <summary>
        /// Chooses which scale size runs along x: Vertical uses m_iScaleSizeDim1 as the bitmap
        /// width and m_iScaleSizeDim2 as its height, and any other layout swaps them.
        /// </summary>
        internal FenteToLegendBoxLayout m_layout = FenteToLegendBoxLayout.Vertical;
        /// <summary>
        /// Border line width; BorderWidth clamps negative values to 0, and drawing adds it to the
        /// background padding of 5.
        /// </summary>
        internal int m_iBorderWidth = 1;
        internal System.Drawing.Color m_colorBorder = DefaultColors.Color_legend_border;
        /// <summary>
        /// Scale bitmap length and thickness in pixels, mapped to width and height by m_layout;
        /// with the defaults a vertical layout gives a 200 by 25 bitmap.
        /// </summary>
        internal int m_iScaleSizeDim1 = 200;
        internal int m_iScaleSizeDim2 = 25;
        internal WpfFont m_fontValue;
        internal System.Drawing.Color m_colorValue = DefaultColors.Color_uiDefaultLabelFont;
        internal WpfFont m_fontTitle;
        internal System.Drawing.Color m_colorTitle = DefaultColors.Color_uiDefaultLabelFont;
        internal WpfFont m_fontUnits;
        internal System.Drawing.Color m_colorUnits = DefaultColors.Color_uiDefaultLabelFont;
        /// <summary>
        /// Layer type read from the owner at the start of each CreateLegendTexture call.
        /// </summary>
        internal TileLayer.LayerType m_lastDrawTileLayerType = TileLayer.LayerType.Satellite;
        #endregion
        #endregion

        #region Init & dispose
        /// <summary>
        /// Creates a new LegendBox instance.
        /// </summary>
        public FenteToLegendBox()
        {
            // Init fills in the defaults; with no owner the title stays null, so the title label
            // is skipped when drawing.
            Init();
        }

        /// <summary>
        /// Creates a new FenteToLegendBox instance.
        /// </summary>
        /// <param name="owner"></param>
        public FenteToLegendBox(FenteToOptions owner) : base(owner)
        {
            // The owner must have m_fenteToLayer set, because the default title reads the name of
            // its layer type.
            m_owner = owner;
            Init();
            // Set layer name as default Title text.
            m_strTitle = m_owner.m_fenteToLayer.m_layerType.ToString();
        }

        #region Property setters
        #region SetOffset
        /// <summary>
        /// Replaces the offset without disposing the previous one and makes this box the new one's
        /// parent; null is stored as is.
        /// </summary>
        private void SetOffset(PointIntXY value)
        {
            m_offset = value;
            if (m_offset != null)
                m_offset.SetParent(this);
        }
        #endregion

        #region SetShadow
        /// <summary>
        /// Same pattern as SetOffset; a null shadow is stored and passed on as null to location and
        /// background drawing.
        /// </summary>
        private void SetShadow(Shadow value)
        {
            m_shadow = value;
            if (m_shadow != null)
                m_shadow.SetParent(this);
        }
        #endregion

        #region SetFill
        /// <summary>
        /// Disposes the previous fill before storing the new one, so the box owns its fill; passing
        /// the fill it already holds returns early, so that fill is not disposed while it is kept.
        /// </summary>
        private void SetFill(Fill value)
        {
            if (value == m_fill)
                return;
            if (m_fill != null)
                m_fill.Dispose();
            m_fill = value;
            if (m_fill != null)
                m_fill.SetParent(this);
        }
        #endregion
        #endregion

        /// <summary>
        /// Creates the label lists and any missing fill, offset, shadow and fonts; existing objects
        /// are kept, but the border colour is reset on every call, including when
        /// CreateLegendTexture calls it after Dispose.
        /// </summary>
        private void Init()
        {
            m_colorBorder = System.Drawing.Color.FromArgb(200, 50, 50, 50);
            m_points = new List<Point>();
            m_values = new List<string>();
            InitFill();
            InitOffset();
            InitShadow();
            InitValueFont();
            InitTitleFont();
            InitUnitsFont();
        } // Init

        /// <summary>
        /// With disposing true, the bitmap, texture, fill, fonts, offset and shadow are released;
        /// in both cases every reference is then cleared and the texture handle returns to -1
        /// before the base class runs.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                DisposeBitmap();
                DisposeTexture();
                if (m_fill != null) m_fill.Dispose();
                if (m_fontTitle != null) m_fontTitle.Dispose();
                if (m_fontUnits != null) m_fontUnits.Dispose();
                if (m_fontValue != null) m_fontValue.Dispose();
                if (m_points != null) m_points.Clear();
                if (m_values != null) m_values.Clear();
                if (m_offset != null) m_offset.Dispose();
                if (m_shadow != null) m_shadow.Dispose();
            }
            // With the lists null, a later CreateLegendTexture call runs Init again before using
            // them.
            m_points = null;
            m_values = null;
            m_offset = null;
            m_shadow = null;
            m_owner = null;
            m_bitmapTexture = null;
            m_iTextureID = -1;
            m_fill = null;
            m_fontTitle = null;
            m_fontUnits = null;
            m_fontValue = null;
            base.Dispose(disposing);
        } // Dispose
        #endregion

        /// <summary>
        /// Default fill of two semi-transparent colours with alpha 150, set only when no fill
        /// exists.
        /// </summary>
        private void InitFill()
        {
            if (m_fill == null)
            {
                m_fill = new Fill(this);
                m_fill.m_color = System.Drawing.Color.FromArgb(150, 100, 100, 100);
                m_fill.m_colorGradient = System.Drawing.Color.FromArgb(150, 0, 0, 0);
            }
        } // InitFill

        private void InitOffset()
        {
            if (m_offset == null)
                m_offset = new PointIntXY(this, 0, 0);
        } // InitOffset

        private void InitShadow()
        {
            if (m_shadow == null)
                m_shadow = new Shadow(this);
        } // InitShadow

        private void InitValueFont()
        {
            if (m_fontValue == null)
                m_fontValue = DefaultFonts.CreateFont(DefaultFontType.UiValue);
        } // InitValueFont

        private void InitTitleFont()
        {
            if (m_fontTitle == null)
                m_fontTitle = DefaultFonts.CreateFont(DefaultFontType.UiTitle);
        } // InitTitleFont

        private void InitUnitsFont()
        {
            if (m_fontUnits == null)
                m_fontUnits = DefaultFonts.CreateFont(DefaultFontType.UiDefault);
        } // InitUnitsFont

        #region Texture

        /// <summary>
        /// Rebuilds the scale bitmap, texture, box size and label anchors for the owner's current
        /// layer. Text sizes come from calling value with a text and a WinForms font; the returned
        /// rectangle's width and height drive the layout. Returns at once when no chart is
        /// attached. The old texture is freed and both label lists are emptied before any layout.
        /// </summary>
        internal void CreateLegendTexture(LightningChart.BD value)
        {
            if (m_chart == null)
                return;

            // m_owner and its m_fenteToLayer must be set when a chart is attached.
            TileLayer.LayerType layerType = m_owner.m_fenteToLayer.m_layerType;

            m_lastDrawTileLayerType = layerType;
            
            // The layout below runs only when rangeColors is not null, and it then reads
            // rangeValues at the same indices, so both arrays must have equal length.
            float[] rangeValues = null;
            System.Drawing.Color[] rangeColors = null;

            // Dispose old texture. 
            DisposeTexture();

            // After Dispose the lists are null; Init recreates them and the other defaults so the
            // Clear calls below do not fail.
            if (m_points == null)
                Init();

            m_points.Clear();
            m_values.Clear();

            int iTotalValues;
            if (rangeColors != null)
            {
                int i;
                int i2;
                int j;

                // One colour stop and one candidate label per range colour; iTotalLastValue is the
                // index of the last of them.
                iTotalValues = rangeColors.Length;
                int iTotalLastValue = iTotalValues - 1;

                // Init ColorBlend.
                ColorBlend colorBlendOriginal = new ColorBlend(iTotalValues);
                colorBlendOriginal.Colors = rangeColors;

                // Calculate positions.
                float[] positions = new float[iTotalValues];
                string[] valueTexts = new string[iTotalValues];
                System.Drawing.Rectangle[] valueTextBounds = new System.Drawing.Rectangle[iTotalValues];

                // Stops are spread evenly from 0 to 1: stop i sits at i / iTotalLastValue, so 5
                // colours give 0, 0.25, 0.5, 0.75 and 1.
                positions[0] = 0;

                // Mode value saved here and restored after the text measurements.
                int iSynchronizeTemp = 0;
                {
                    object __iSynchronize = m_chart.clockSynchronize;
                    bool __bLockTaken = false;
                    try
                    {
                        // The save and the switch to mode 1 are done under the chart's
                        // clockSynchronize lock, which is released right away, so the measurements
                        // run unlocked with the mode at 1.
                        System.Threading.Monitor.Enter(__iSynchronize, ref __bLockTaken);
                        // Temporarily set synchronization mode because some thread uses a separate cache for LC native.
                        iSynchronizeTemp = m_chart.m_iSynchronize;
                        m_chart.m_iSynchronize = 1;
                    }
                    finally
                    {
                        if (__bLockTaken)
                            System.Threading.Monitor.Exit(__iSynchronize);
                    }
                }

                // Calculate value text width and height for all values.
                // value 0
                valueTexts[0] = TileFormatValue(layerType, rangeValues[0]);
                // WinForms fonts are created lazily; each measurement first makes sure
                // m_fontWinforms exists, because value receives it.
                if (m_fontValue.m_fontWinforms == null)
                    m_fontValue.CalculateWinformsFont();
                System.Drawing.Rectangle rectangleBoundsTemp = value(valueTexts[0], m_fontValue.m_fontWinforms);
                valueTextBounds[0] = rectangleBoundsTemp;
                // Running maxima of label width and height; the height sizes the box in both
                // layouts, the width only in the non-vertical one.
                int iMaxValueTxtWidth = rectangleBoundsTemp.Width;
                int iMaxValueTxtHeight = rectangleBoundsTemp.Height;

                // Per-label sizes, used later to centre each label on its anchor and to build its
                // overlap rectangle.
                int[] aTxtWidth = new int[iTotalValues];
                int[] aTxtHeight = new int[iTotalValues];
                aTxtWidth[0] = rectangleBoundsTemp.Width;
                aTxtHeight[0] = rectangleBoundsTemp.Height;

                // values 1-(n-1)
                for (i2 = 1; i2 < iTotalLastValue; i2++)
                {
                    // Only middle labels update the maxima inside the loop; the first label sets
                    // them above and the last is folded in after the lock.
                    positions[i2] = i2 / (float)iTotalLastValue;

                    valueTexts[i2] = TileFormatValue(layerType, rangeValues[i2]);

                    if (m_fontValue.m_fontWinforms == null)
                        m_fontValue.CalculateWinformsFont();

                    rectangleBoundsTemp = value(valueTexts[i2], m_fontValue.m_fontWinforms);

                    valueTextBounds[i2] = rectangleBoundsTemp;

                    if (iMaxValueTxtWidth < rectangleBoundsTemp.Width)
                        iMaxValueTxtWidth = rectangleBoundsTemp.Width;
                    if (iMaxValueTxtHeight < rectangleBoundsTemp.Height)
                        iMaxValueTxtHeight = rectangleBoundsTemp.Height;

                    aTxtWidth[i2] = rectangleBoundsTemp.Width;
                    aTxtHeight[i2] = rectangleBoundsTemp.Height;
                } // for i2 < iTotalValues

                // last value n
                valueTexts[iTotalLastValue] = TileFormatValue(layerType, rangeValues[iTotalLastValue]);
                // The last stop is pinned to 1 so the gradient reaches the end of the bitmap.
                positions[iTotalLastValue] = 1; // fill all color stop space.

                if (m_fontValue.m_fontWinforms == null)
                    m_fontValue.CalculateWinformsFont();

                valueTextBounds[iTotalLastValue] = value(valueTexts[iTotalLastValue], m_fontValue.m_fontWinforms);

                aTxtWidth[iTotalLastValue] = valueTextBounds[iTotalLastValue].Width;
                aTxtHeight[iTotalLastValue] = valueTextBounds[iTotalLastValue].Height;

                {
                    object __iSynchronize = m_chart.clockSynchronize;
                    bool __bLockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(__iSynchronize, ref __bLockTaken);
                        // The saved mode is restored only while the mode is still 1, so a
                        // different value written during measurement is kept.
                        if (m_chart.m_iSynchronize == 1)
                            m_chart.m_iSynchronize = iSynchronizeTemp;
                    }
                    finally
                    {
                        if (__bLockTaken)
                            System.Threading.Monitor.Exit(__iSynchronize);
                    }
                }

                rectangleBoundsTemp = valueTextBounds[iTotalLastValue];
                if (iMaxValueTxtWidth < rectangleBoundsTemp.Width)
                    iMaxValueTxtWidth = rectangleBoundsTemp.Width;
                if (iMaxValueTxtHeight < rectangleBoundsTemp.Height)
                    iMaxValueTxtHeight = rectangleBoundsTemp.Height;

                colorBlendOriginal.Positions = positions;

                // Calculate scale 2dimension size.
                float fSize1;
                float fSize2;
                // fSize1 becomes the bitmap width and fSize2 its height.
                if (m_layout == FenteToLegendBoxLayout.Vertical)
                {
                    fSize1 = m_iScaleSizeDim1;
                    fSize2 = m_iScaleSizeDim2;
                } // if
                else
                {
                    fSize1 = m_iScaleSizeDim2;
                    fSize2 = m_iScaleSizeDim1;
                } // else

                if (m_fontTitle.m_fontWinforms == null)
                    m_fontTitle.CalculateWinformsFont();
                // Title and units are measured with their own fonts; their sizes widen the box
                // when the title is wide and add height above and below the scale.
                rectangleBoundsTemp = value(m_strTitle, m_fontTitle.m_fontWinforms);
                int iTitleTxtWidth = rectangleBoundsTemp.Width;
                int iTitleTxtHeight = rectangleBoundsTemp.Height;

                if (m_fontUnits.m_fontWinforms == null)
                    m_fontUnits.CalculateWinformsFont();
                rectangleBoundsTemp = value(m_strUnits, m_fontUnits.m_fontWinforms);
                int iUnitsTxtWidth = rectangleBoundsTemp.Width;
                int iUnitsTxtHeight = rectangleBoundsTemp.Height;

                // Dispose old values.
                DisposeBitmap();

                // Create and setup background texture.
                LinearGradientBrush linearGradientBrushGradient = null;
                // A 5-pixel padding is used around and between the title, the scale and the
                // labels.
                int iPadding = 5;
                if (m_layout == FenteToLegendBoxLayout.Vertical)
                {
                    // In the vertical layout the gradient runs left to right across the bitmap
                    // width; both end colours are white but the colour blend set below replaces
                    // them.
                    linearGradientBrushGradient = new LinearGradientBrush(new Point(0, 0), new Point((int)fSize1, 0), System.Drawing.Color.White, System.Drawing.Color.White);
                    m_bitmapTexture = new System.Drawing.Bitmap((int)fSize1, (int)fSize2);
                    // Box width is the title width plus 10 when the scale plus units is narrower
                    // than the title. Otherwise it is the scale, 10, half the first and half the
                    // last label, the units width and 10 more. Example: scale 200, labels 20 and
                    // 24 wide, units 30 and title 80 give (int)(200 + 10 + 10 + 12) + 30 + 10 =
                    // 272.
                    m_rectangleIntValues.Width = fSize1 + iUnitsTxtWidth < iTitleTxtWidth ? iTitleTxtWidth + iPadding * 2 : (int)(fSize1 + iPadding * 2 + (float)(aTxtWidth[0] / 2f) + (float)(aTxtWidth[aTxtWidth.Length - 1] / 2f)) + iUnitsTxtWidth + iPadding * 2;
                    // Height stacks four paddings, the title, the scale thickness, the tallest
                    // label and half the units height: with title 16, thickness 25, labels 14 and
                    // units 14 it is 20 + 16 + 25 + 14 + 7 = 82.
                    m_rectangleIntValues.Height = (int)(iPadding * 4 + iTitleTxtHeight + fSize2 + iMaxValueTxtHeight + (float)(iUnitsTxtHeight / 2f));
                    // The scale starts half the first label's width in from the padding, so that
                    // label, centred on the scale's start, stays inside the box.
                    m_pointLeftTop.X = (int)(iPadding + (float)(aTxtWidth[0] / 2f));
                    m_pointLeftTop.Y = iPadding + iTitleTxtHeight + iPadding;
                } // if
                else
                {
                    // In the other layout the gradient runs from the bottom of the bitmap up to
                    // its top, matching label anchors that climb as the stop position grows.
                    linearGradientBrushGradient = new LinearGradientBrush(new Point((int)fSize1, (int)fSize2), new Point((int)fSize1, 0), System.Drawing.Color.White, System.Drawing.Color.White);
                    m_bitmapTexture = new System.Drawing.Bitmap((int)fSize1, (int)fSize2);
                    // Same rule as the vertical width with the widest label added beside the
                    // scale: title plus 10 when the title is wider, else scale, widest label,
                    // units and four paddings.
                    m_rectangleIntValues.Width = (int)(fSize1 + iMaxValueTxtWidth + iUnitsTxtWidth + iPadding < iTitleTxtWidth ? iTitleTxtWidth + iPadding * 2 : fSize1 + iMaxValueTxtWidth + iPadding * 4 + iUnitsTxtWidth);
                    m_rectangleIntValues.Height = (int)(fSize2 + iTitleTxtHeight + iPadding * 3 + iMaxValueTxtHeight + (float)(iUnitsTxtHeight / 2f));
                    m_pointLeftTop.X = iPadding;
                    // The scale is lowered by half the tallest label, so the top label, centred on
                    // the scale's upper end, stays below the title.
                    m_pointLeftTop.Y = (int)(iPadding + iTitleTxtHeight + iPadding + iMaxValueTxtHeight / 2f);
                } // else
                // Setting InterpolationColors makes the brush use every colour stop instead of its
                // two end colours.
                linearGradientBrushGradient.InterpolationColors = colorBlendOriginal;

                // Create the texture for the scale.
                m_pointTextTitle = new Point(iPadding, iPadding);

                int iSizeY;
                int iSizeX;

                float f2Part;
                if (m_layout == FenteToLegendBoxLayout.Vertical)
                {
                    // Value labels share one row whose centre lies one padding plus half the
                    // tallest label below the scale's bottom edge.
                    iSizeY = (int)(iPadding + iTitleTxtHeight + iPadding + fSize2 + iPadding + (float)(iMaxValueTxtHeight / 2f));
                    iSizeX = 0;
                    f2Part = (float)(aTxtWidth[0] / 2f);

                    for (i = 0; i < iTotalValues; i++)
                    {
                        m_values.Add(valueTexts[i]);
                        // Example: a first label 20 wide gives f2Part 10, so with a 200-pixel
                        // scale and 5 stops the anchors fall at x = 15, 65, 115, 165 and 215,
                        // under each stop.
                        iSizeX = (int)(iPadding + positions[i] * fSize1 + f2Part);
                        m_points.Add(new Point(iSizeX, iSizeY));
                    } // for

                    // Units text location.
                    m_pointUnitsTxt.X = iSizeX + iPadding + (aTxtWidth[iTotalLastValue] + iUnitsTxtWidth) / 2;
                    // The units label is centred on the value row, to the right of the last value
                    // label.
                    m_pointUnitsTxt.Y = iSizeY;
                }
                else
                {
                    // All labels share one x to the right of the scale: two paddings, the scale
                    // width and half the widest label.
                    int iRectWidth = (int)(iPadding * 2 + fSize1 + (float)(iMaxValueTxtWidth / 2f));
                    int iBaseY = (int)(iPadding + iTitleTxtHeight + iPadding + fSize2 + (float)(iMaxValueTxtHeight / 2f));
                    iSizeY = 0;
                    for (i = 0; i < iTotalValues; i++)
                    {
                        m_values.Add(valueTexts[i]);
                        // Position 0 maps to iBaseY, the scale's bottom edge, and position 1 to
                        // iBaseY - fSize2, its top edge.
                        iSizeY = (int)(iBaseY - (positions[i] * fSize2));
                        m_points.Add(new Point(iRectWidth, iSizeY));
                    } // for

                    // Units text location.
                    m_pointUnitsTxt.X = iRectWidth + iPadding + (aTxtWidth[iTotalLastValue] + iUnitsTxtWidth) / 2;
                    // The units label is centred at the height of the bottom label, to the right
                    // of the label column.
                    m_pointUnitsTxt.Y = iBaseY;
                }

                List<string> lRectsText = new List<string>(iTotalLastValue);
                List<Point> lRectsPoint = new List<Point>(iTotalLastValue);
                List<System.Drawing.Rectangle> lRects = new List<System.Drawing.Rectangle>(iTotalLastValue);
                // Each overlap rectangle is widened by half the padding on both sides, 2 pixels
                // each with a padding of 5, so accepted labels keep a small gap.
                int i4Padding = iPadding / 2;

                // Add first values' points.
                lRects.Add(new System.Drawing.Rectangle(m_points[0].X - (int)(aTxtWidth[0] / 2f) - i4Padding, m_points[0].Y - (int)(aTxtHeight[0] / 2f), aTxtWidth[0] + 2 * i4Padding, aTxtHeight[0]));
                // The first and last labels are kept without an overlap test, and their rectangles
                // are the first obstacles for the rest.
                lRectsText.Add(m_values[0]);
                lRectsPoint.Add(m_points[0]);

                // Add last values' points.
                lRects.Add(new System.Drawing.Rectangle(m_points[iTotalLastValue].X - (int)(aTxtWidth[iTotalLastValue] / 2f) - i4Padding, m_points[iTotalLastValue].Y - (int)(aTxtHeight[iTotalLastValue] / 2f), aTxtWidth[iTotalLastValue] + 2 * i4Padding, aTxtHeight[iTotalLastValue]));
                lRectsText.Add(m_values[iTotalLastValue]);
                lRectsPoint.Add(m_points[iTotalLastValue]);

                // Try add middle values' points.
                List<int> lSelectedPoints = new List<int>(iTotalLastValue);
                // The label at the integer middle index is tried next, e.g. index 2 of 0..4; it is
                // kept only if its text has a size and clears both end rectangles.
                int iMiddle = iTotalLastValue / 2;
                System.Drawing.Rectangle rectangleTest = new System.Drawing.Rectangle(m_points[iMiddle].X - (int)(aTxtWidth[iMiddle] / 2f) - i4Padding, m_points[iMiddle].Y - (int)(aTxtHeight[iMiddle] / 2f), aTxtWidth[iMiddle] + 2 * i4Padding, aTxtHeight[iMiddle]);
                if (aTxtWidth[iMiddle] != 0 && aTxtHeight[iMiddle] != 0 && !IsIntersect(lRects, rectangleTest))
                {
                    lRects.Add(rectangleTest);
                    lRectsText.Add(m_values[iMiddle]);
                    lRectsPoint.Add(m_points[iMiddle]);
                    lSelectedPoints.Add(iMiddle);
                } // if

                // Try using middle values between first values and middle value.
                AddPointsHstW(ref lSelectedPoints, ref lRects, aTxtWidth, aTxtHeight, 1, iTotalLastValue - 1, i4Padding);

                // Get remaining values.
                for (i = 0; i < lSelectedPoints.Count; i++)
                {
                    // Indices found by bisection are appended after the end and middle labels in
                    // the order found, skipping the middle index already added and null or empty
                    // texts.
                    j = lSelectedPoints[i];
                    if (m_values[j] != null && 0 < m_values[j].Length && j != iMiddle)
                    {
                        lRectsText.Add(m_values[j]);
                        lRectsPoint.Add(m_points[j]);
                    } // if
                }

                // Set all points.
                m_values = lRectsText;
                // From here m_values and m_points hold only the kept labels, which Draw and
                // DrawWinforms iterate.
                m_points = lRectsPoint;

                // Create a background texture for the legend box.
                System.Drawing.RectangleF rectangleDraw = new System.Drawing.RectangleF(0, 0, fSize1, fSize2);
                // The bitmap is cleared to transparent and filled with the gradient over its full
                // size; the brush and graphics are disposed before the texture is made.
                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(m_bitmapTexture);
                graphics.Clear(System.Drawing.Color.Transparent);
                graphics.FillRectangle(linearGradientBrushGradient, rectangleDraw);
                linearGradientBrushGradient.Dispose();
                graphics.Dispose();
                // Without m_chart.m_rd only the bitmap exists and m_iTextureID stays -1, which
                // Draw treats as a reason to rebuild.
                if (m_chart.m_rd != null)
                    m_iTextureID = m_chart.m_rd.CreateTexture(m_bitmapTexture, 255, false);
            } // if
        } // CreateLegendTexture

        /// <summary>
        /// Recursively bisects iStart..iEnd and keeps each label whose padded rectangle overlaps
        /// none already placed, so labels nearer the centre of a span win over their neighbours.
        /// Accepted rectangles and indices are appended to the lists passed by ref. Labels measured
        /// with zero width or height are not kept. Example for 1..3: middle 2 is tested, then span
        /// 1..2 tests 1 and 2, and span 2..3 tests 2 and 3.
        /// </summary>
        private void AddPointsHstW(ref List<int> selectedPoints, ref List<System.Drawing.Rectangle> rectangles, int[] aTxtWidth, int[] aTxtHeight, int iStart, int iEnd, int i2Padding)
        {
            int iMiddle = (iStart + iEnd) / 2;

            // A span of one or two indices ends the recursion: iStart is tested, then iEnd;
            // Contains keeps an index from being listed twice, since neighbouring spans share
            // their ends.
            if (iMiddle == iStart) // iStart and iMiddle are the same values.
            {
                // A zero-sized label at iStart returns before iEnd is tested.
                if (aTxtWidth[iMiddle] == 0 || aTxtHeight[iMiddle] == 0)
                    return;

                System.Drawing.Rectangle rectangleTest = new System.Drawing.Rectangle(m_points[iMiddle].X - (int)(aTxtWidth[iMiddle] / 2f) - i2Padding, m_points[iMiddle].Y - (int)(aTxtHeight[iMiddle] / 2f), aTxtWidth[iMiddle] + 2 * i2Padding, aTxtHeight[iMiddle]);
                if (!IsIntersect(rectangles, rectangleTest) && !selectedPoints.Contains(iMiddle))
                {
                    rectangles.Add(rectangleTest);
                    selectedPoints.Add(iMiddle);
                }

                // Test last value.
                if (iEnd != iMiddle)
                {
                    if (aTxtWidth[iEnd] == 0 || aTxtHeight[iEnd] == 0)
                        return;

                    rectangleTest = new System.Drawing.Rectangle(m_points[iEnd].X - (int)(aTxtWidth[iEnd] / 2f) - i2Padding, m_points[iEnd].Y - (int)(aTxtHeight[iEnd] / 2f), aTxtWidth[iEnd] + 2 * i2Padding, aTxtHeight[iEnd]);
                    if (!IsIntersect(rectangles, rectangleTest) && !selectedPoints.Contains(iEnd))
                    {
                        rectangles.Add(rectangleTest);
                        selectedPoints.Add(iEnd);
                    }
                }

                return;
            }
            else
            {
                // A zero-sized middle label is not placed, but both halves of the span are still
                // searched.
                if (aTxtWidth[iMiddle] == 0 || aTxtHeight[iMiddle] == 0)
                {
                    AddPointsHstW(ref selectedPoints, ref rectangles, aTxtWidth, aTxtHeight, iStart, iMiddle, i2Padding);
                    AddPointsHstW(ref selectedPoints, ref rectangles, aTxtWidth, aTxtHeight, iMiddle, iEnd, i2Padding);
                    return;
                }
                else
                {
                    System.Drawing.Rectangle rectangleTest = new System.Drawing.Rectangle(m_points[iMiddle].X - (int)(aTxtWidth[iMiddle] / 2f) - i2Padding, m_points[iMiddle].Y - (int)(aTxtHeight[iMiddle] / 2f), aTxtWidth[iMiddle] + 2 * i2Padding, aTxtHeight[iMiddle]);
                    // The middle label gets only the overlap test; if it was placed earlier, its
                    // own rectangle overlaps it, so it is not added again.
                    if (!IsIntersect(rectangles, rectangleTest))
                    {
                        rectangles.Add(rectangleTest);
                        selectedPoints.Add(iMiddle);
                    }
                    AddPointsHstW(ref selectedPoints, ref rectangles, aTxtWidth, aTxtHeight, iStart, iMiddle, i2Padding);
                    AddPointsHstW(ref selectedPoints, ref rectangles, aTxtWidth, aTxtHeight, iMiddle, iEnd, i2Padding);
                }
            }
        } // AddPointsHstW

        /// <summary>
        /// True when the rectangle overlaps any rectangle in the list; Rectangle.Intersect yields
        /// Rectangle.Empty when two rectangles do not intersect.
        /// </summary>
        private bool IsIntersect(List<System.Drawing.Rectangle> existingRects, System.Drawing.Rectangle rectangle)
        {
            foreach (System.Drawing.Rectangle rectExisting in existingRects)
                if (System.Drawing.Rectangle.Intersect(rectExisting, rectangle) != System.Drawing.Rectangle.Empty)
                    return true;
            return false;
        }

        /// <summary>
        /// Gives the label text for one range value. When a FormatValue handler is attached, its
        /// ValueAsString is returned. Otherwise only the exact values 0, 7, 18, 24 and 26 get texts
        /// from StringTable, and every other value gives null, which the drawing loops skip.
        /// </summary>
        private string TileFormatValue(TileLayer.LayerType layerType, float value)
        {
            if (m_eventFormatValue != null)
            {
                TileFormatValueEventArgs eventTileFormatValueEventArgs = new TileFormatValueEventArgs(); //create new instance for different threads
                eventTileFormatValueEventArgs.Layer = m_owner.m_fenteToLayer;
                eventTileFormatValueEventArgs.Value = value;
                // Handlers run synchronously on the calling thread, and whatever they leave in
                // ValueAsString is returned as is, including null.
                m_eventFormatValue(this, eventTileFormatValueEventArgs);
                return eventTileFormatValueEventArgs.ValueAsString;
            } // if
            else if (value == 0)
                return StringTable.Get(39577);
            else if (value == 7)
                return StringTable.Get(39588);
            else if (value == 18)
                return StringTable.Get(39597);
            else if (value == 24)
                return StringTable.Get(39610);
            else if (value == 26)
                return StringTable.Get(39619);
            else
                return null;
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws the box through m_chart.m_rd at its computed location: background and border,
        /// scale texture, value labels, title and units. It does nothing while the chart, its XY
        /// view or the offset is missing or the box is hidden. Fill colours are changed for mouse
        /// highlight only around the background call and then put back, so the stored fill is
        /// unchanged after each draw.
        /// </summary>
        internal void Draw()
        {
            if (m_chart == null || m_chart.m_viewXY == null || m_offset == null || !m_bVisible)
                return;

            // The texture is rebuilt when the bitmap was freed by a property change or
            // DrawWinforms, when no handle is held, or when the renderer reports the handle
            // disposed.
            if (m_bitmapTexture == null || m_iTextureID == -1 || m_chart.m_rd.IsTextureDisposed(m_iTextureID))
                CreateLegendTexture(m_chart.TV);

            int width = m_rectangleIntValues.Width;
            int height = m_rectangleIntValues.Height;

            // Default location from Position, Offset, border width, shadow and chart size.
            PointInt pointInt = LegendBoxTools.CalculateLocation(m_position, m_offset.m_iX, m_offset.m_iY, m_iBorderWidth, m_shadow, width, height, m_chart.WidthInt, m_chart.HeightInt); //draw location. Take margins into account

            // Once the box has been dragged, m_bMobile is set and the location becomes the drag
            // origin plus the mouse shift.
            if (m_bMobile)
            {
                pointInt = new PointInt(m_iAreaLocationX + m_iShiftX, m_iAreaLocationY + m_iShiftY);
                // Pivot stored as a fraction of the chart size less the right or bottom margin;
                // e.g. X 300 in a 700-wide chart with right margin 100 gives 0.5, and DrawWinforms
                // multiplies back by the same size.
                m_fPivotX = m_rectangleBoundsCurrent.X / (float)(m_chart.WidthInt - m_chart.m_viewXY.m_iMarginRight);
                m_fPivotY = m_rectangleBoundsCurrent.Y / (float)(m_chart.HeightInt - m_chart.m_viewXY.m_iMarginBottom);

                // The left and right flags are true when the last drawn X lies at or beyond the
                // plot's left or right edge; the upper flag is true when Y lies between the top
                // margin and the bottom edge, both inclusive.
                m_boolPivotOutsideMarginLeft = m_rectangleBoundsCurrent.X <= m_chart.m_viewXY.m_iMarginLeft;
                m_boolPivotOutsideMarginRight = m_chart.WidthInt - m_chart.m_viewXY.m_iMarginRight <= m_rectangleBoundsCurrent.X;
                m_boolPivotOutsideMarginUpper = m_chart.m_viewXY.m_iMarginTop <= m_rectangleBoundsCurrent.Y && !(m_rectangleBoundsCurrent.Y > m_chart.HeightInt - m_chart.m_viewXY.m_iMarginBottom);
            } // if

            int left = pointInt.X;
            int top = pointInt.Y;

            // Store the axis values of the drawing location as the pivot point.
            double x;
            double y;
            // The top-left corner is converted to values on the view's first X and Y axes and kept
            // as m_pointValuePivot.
            AxisX Axis = m_chart.m_viewXY.m_listXAxes != null ? m_chart.m_viewXY.m_listXAxes[0] : null;
            AxisY axisyLeft = m_chart.m_viewXY.m_listYAxes != null ? m_chart.m_viewXY.m_listYAxes[0] : null;
            Axis.CoordToValue(left, out x, false, true);
            axisyLeft.CoordToValue(top, out y, true);

            m_pointValuePivot = new PointDouble2D(x, y);

            // Highlight color.
            System.Drawing.Color highlightcolor1 = m_fill.m_color;
            // The original fill colours are saved so the highlight change can be undone after the
            // background is drawn.
            System.Drawing.Color highlightcolor2 = m_fill.m_colorGradient;

            if (m_eMouseStatus != MouseOverObjectStatus.None)
            {
                if (m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    // Blink counts in m_iQualityMouseOver and changes only the main fill colour;
                    // Simple highlights both fill colours.
                    m_chart.m_iQualityMouseOver++;
                    m_fill.m_color = ExtensionsClass.CalculateGradient(m_fill.m_color, m_chart.m_csHighlightColor, 50.0);
                }
                else if (m_mouseHighlight == MouseOverHighlight.Simple)
                {
                    m_fill.m_color = ChartTools.GetHighlightedColor(m_fill.m_color);
                    m_fill.m_colorGradient = ChartTools.GetHighlightedColor(m_fill.m_colorGradient);
                }
            } // if            


            // Draw background.
            // Turn off AA manually.
            m_chart.m_rd.EnableAntiAlias(false);

            // The padding passed is 5 plus the border width, and the call writes the drawn bounds
            // into m_rectangleBoundsCurrent for hit testing and dragging.
            m_chart.DrawBackground(
                left, //  X
                top, // Y
                width, //  iWidth
                height, // iHeight
                5 + m_iBorderWidth, //  iPadding
                ref m_rectangleBoundsCurrent, //ref System.Drawing.Rectangle rectBounds,
                m_shadow, //Shadow showShadow,
                m_iBorderWidth, // int iLineWidth
                m_colorBorder, //System.Drawing.Color colorBorder,
                m_fill); // Fill brushFill
            // Reset colors.
            m_fill.m_color = highlightcolor1;
            m_fill.m_colorGradient = highlightcolor2;

            // Draw legend box texture.
            if (0 <= m_iTextureID && m_bitmapTexture != null)
                m_chart.m_rd.DrawTexture(m_iTextureID, left + m_pointLeftTop.X, top + m_pointLeftTop.Y, m_bitmapTexture.Width - 1, m_bitmapTexture.Height - 1);

            // Draw labels.
            // Values labels.
            for (int i = 0; i < m_values.Count; i++)
            {
                // Value labels are drawn centred on their anchors, so the anchors from
                // CreateLegendTexture are label centres; null or empty texts are skipped.
                if (m_values[i] != null && 0 < m_values[i].Length)
                {
                    Point point = m_points[i];

                    if (m_fontValue.m_fontWinforms == null)
                        m_fontValue.CalculateWinformsFont();

                    m_chart.m_rd.DrawString(
                        m_values[i], // text
                        new PointFloat(left + point.X, top + point.Y), // Coordinates
                        m_fontValue.m_fontWinforms, // font 
                        m_colorValue, // color,
                         Alignment.Center, //horizAlignment
                        Alignment.Center);    //vertAlignment
                } // if
            } // for i

            // Title label.
            if (m_strTitle != null && 0 < m_strTitle.Length)
            {
                if (m_fontTitle.m_fontWinforms == null)
                    m_fontTitle.CalculateWinformsFont();

                // The title is anchored by its top-left corner at the padding, unlike the centred
                // value and units labels.
                m_chart.m_rd.DrawString(
                    m_strTitle, // text
                    new PointFloat(left + m_pointTextTitle.X, top + m_pointTextTitle.Y), // Coordinates 
                    m_fontTitle.m_fontWinforms, // font 
                    m_colorTitle, // color,
                     Alignment.Near,
                    Alignment.Near);// Vertical
            } // if

            // Units label.
            if (m_strUnits != null && 0 < m_strUnits.Length)
            {
                if (m_fontUnits.m_fontWinforms == null)
                    m_fontUnits.CalculateWinformsFont();

                m_chart.m_rd.DrawString(
                    m_strUnits, // text
                    new PointFloat(left + m_pointUnitsTxt.X, top + m_pointUnitsTxt.Y), // Coordinates 
                    m_fontUnits.m_fontWinforms, // font 
                    m_colorUnits, // color,
                    Alignment.Center,
                    Alignment.Center);// Vertical
            } // if

            // This should be always performed after possible drawstring() calls.
            m_chart.m_rd.SetClipRect(System.Drawing.Rectangle.Empty);
        }
        #endregion

        #region DrawWinformsExt
        internal void DrawWinforms()
        {
            if (m_chart == null || m_chart.m_viewXY == null || m_offset == null || !m_bVisible)
                return;

            // Render the texture.
            DisposeBitmap();
            CreateLegendTexture(m_chart.TV);

            int width = m_rectangleIntValues.Width;
            int height = m_rectangleIntValues.Height;

            PointInt pointInt = LegendBoxTools.CalculateLocation(m_position, m_offset.m_iX, m_offset.m_iY, m_iBorderWidth, m_shadow, width, height, m_chart.WidthInt, m_chart.HeightInt); //draw location. Take margins into account

            // For a dragged box the position comes from the stored pivot fractions; when the pivot
            // holds axis values, X follows the X axis unless a left or right margin flag is set,
            // and Y follows the Y axis only when the upper flag is set.
            if (m_bMobile)
            {
                float fx = m_fPivotX * (m_chart.WidthInt - m_chart.m_viewXY.m_iMarginRight);
                float fy = m_fPivotY * (m_chart.HeightInt - m_chart.m_viewXY.m_iMarginBottom);
                // When pivot X is NaN, only the fractional position is used.
                if (!double.IsNaN(m_pointValuePivot.X))
                {
                    AxisX axisx = m_chart.m_viewXY.m_listXAxes != null ? m_chart.m_viewXY.m_listXAxes[0] : null;
                    AxisY axisyLeft = m_chart.m_viewXY.m_listYAxes != null ? m_chart.m_viewXY.m_listYAxes[0] : null;
                    if (!m_boolPivotOutsideMarginLeft && !m_boolPivotOutsideMarginRight && axisx != null)
                        fx = axisx.ValueToCoord(m_pointValuePivot.X, true);
                    if (m_boolPivotOutsideMarginUpper && axisyLeft != null)
                        fy = axisyLeft.ValueToCoordInternal(m_pointValuePivot.Y);
                } // if
                pointInt = new PointInt((int)fx, (int)fy);
            } // if

            int left = pointInt.X;
            int top = pointInt.Y;

            // Highlight color.
            System.Drawing.Color highlightcolor1 = m_fill.m_color;
            System.Drawing.Color highlightcolor2 = m_fill.m_colorGradient;

            if (m_eMouseStatus != MouseOverObjectStatus.None)
            {
                if (m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    m_chart.m_iQualityMouseOver++;
                    m_fill.m_color = ExtensionsClass.CalculateGradient(m_fill.m_color, m_chart.m_csHighlightColor, 50.0);
                }
                else if (m_mouseHighlight == MouseOverHighlight.Simple)
                {
                    m_fill.m_color = ChartTools.GetHighlightedColor(m_fill.m_color);
                    m_fill.m_colorGradient = ChartTools.GetHighlightedColor(m_fill.m_colorGradient);
                }
            } // if                    

            // Draw background.
            m_chart.DrawBackgroundWinformsWPF(
                left, //  X
                top, // Y
                width, //  iWidth
                height, // iHeight
                5 + m_iBorderWidth, //  iPadding
                ref m_rectangleBoundsCurrent, //ref System.Drawing.Rectangle rectBounds,
                m_shadow, //Shadow showShadow,
                m_iBorderWidth, // int iLineWidth
                m_colorBorder, //System.Drawing.Color colorBorder,
                m_fill); // Fill brushFill
            // Reset colors.
            m_fill.m_color = highlightcolor1;
            m_fill.m_colorGradient = highlightcolor2;

            // Draw legend box texture.
            if (m_bitmapTexture != null)
                m_chart.m_gdiExport.Graphics.DrawImage(m_bitmapTexture, left + m_pointLeftTop.X, top + m_pointLeftTop.Y);

            // One brush per text colour is created and disposed in turn for the values, the title
            // and the units.
            System.Drawing.SolidBrush solidBrush = new System.Drawing.SolidBrush(m_colorValue);

            // Draw labels.
            for (int i = 0; i < m_values.Count; i++)
            {
                if (m_values[i] != null && 0 < m_values[i].Length)
                {
                    Point point = m_points[i];

                    if (m_fontValue.m_fontWinforms == null)
                        m_fontValue.CalculateWinformsFont();

                    // Label points are centres, so DrawString is given a centred format, as in Draw.
                    using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                        m_chart.m_gdiExport.Graphics.DrawString(m_values[i], m_fontValue.m_fontWinforms, solidBrush, left + point.X, top + point.Y, format);
                } // if
            } // for i

            solidBrush.Dispose();
            solidBrush = new System.Drawing.SolidBrush(m_colorTitle);
            if (m_strTitle != null && 0 < m_strTitle.Length)
            {
                if (m_fontTitle.m_fontWinforms == null)
                    m_fontTitle.CalculateWinformsFont();

                // The title is drawn from its top-left corner, as in Draw.
                m_chart.m_gdiExport.Graphics.DrawString(m_strTitle, m_fontTitle.m_fontWinforms, solidBrush, left + m_pointTextTitle.X, top + m_pointTextTitle.Y);
            }

            solidBrush.Dispose();
            solidBrush = new System.Drawing.SolidBrush(m_colorUnits);
            if (m_strUnits != null && 0 < m_strUnits.Length)
            {
                if (m_fontUnits.m_fontWinforms == null)
                    m_fontUnits.CalculateWinformsFont();

                m_chart.m_gdiExport.Graphics.DrawString(m_strUnits, m_fontUnits.m_fontWinforms, solidBrush, left + m_pointUnitsTxt.X, top + m_pointUnitsTxt.Y);
            }
            solidBrush.Dispose();

            // Freeing the bitmap leaves m_bitmapTexture null, so the next Draw rebuilds the
            // texture even if its handle is still valid.
            DisposeBitmap();
        }
        #endregion

        /// <summary>
        /// Checks whether mouse is over this legend box (the mouse handling's test).
        /// </summary>
        /// <param name="x">Mouse coordinates.</param>
        /// <param name="y">Mouse coordinates.</param>
        /// <returns>True if mouse coordinate is over this legend box; otherwise false.</returns>
        public override bool IsMouseOver(int x, int y)
        {
            // Bounds are inclusive on every side: with X 10 and width 100, x values from 10 to 110
            // count as over the box.
            return x >= m_rectangleBoundsCurrent.X && x <= m_rectangleBoundsCurrent.Right
                && y >= m_rectangleBoundsCurrent.Y && y <= m_rectangleBoundsCurrent.Bottom;
        }

        /// <summary>
        /// The same test from device independent pixels with useDIP.
        /// </summary>
        /// <param name="x">Mouse coordinates.</param>
        /// <param name="y">Mouse coordinates.</param>
        /// <param name="useDIP">Values are device independent pixels, if true.</param>
        /// <returns>True if mouse coordinate is over this legend box; otherwise false.</returns>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            // DIP coordinates are converted to pixels before the pixel test.
            if (useDIP)
                MouseItemBase.ConvertDipToPixels(ref x, ref y);
            return IsMouseOver(x, y);
        }

        /// <summary>
        /// A drag starts from the top-left of the last drawn bounds with zero shift; Draw then
        /// places a dragged box at this origin plus the shift.
        /// </summary>
        protected override void SetItemDragStartPosition()
        {
            m_iAreaLocationX = m_rectangleBoundsCurrent.Location.X;
            m_iAreaLocationY = m_rectangleBoundsCurrent.Location.Y;
            m_iShiftX = 0;
            m_iShiftY = 0;
        }

        /// <summary>
        /// Marks the box as dragged and stores a new pivot. In the drag movement mode, the pivot
        /// holds the axis values of the last drawn top-left corner, taken from the reference axes
        /// or else the first axes of an XY view. In other modes, or when no axes are found, the x
        /// and y arguments are stored as they are.
        /// </summary>
        protected override void SetItemDragPosition(int x, int y, bool FinalPosition)
        {
            double valueX = x;
            double valueY = y;

            m_bMobile = true;

            if (ExtensionsClass.IsActualDragMovementMode(m_chart, false))
            {
                AxisX axis = m_axisReference;
                AxisY axisyLeft = m_axisyReference;

                // Search axes.
                if (m_chart.m_chartType == ActiveView.ViewXY)
                {
                    ViewXY viewxy = m_chart.m_viewXY;
                    if (axis == null)
                        axis = viewxy.m_listXAxes != null ? viewxy.m_listXAxes[0] : null;
                    if (axisyLeft == null)
                        axisyLeft = viewxy.m_listYAxes != null ? viewxy.m_listYAxes[0] : null;
                } // if

                // Get axis values for this object's new location.
                if (axis != null && axisyLeft != null)
                {
                    axis.CoordToValue(m_rectangleBoundsCurrent.X, out valueX, false, true);
                    axisyLeft.CoordToValue(m_rectangleBoundsCurrent.Y, out valueY, true); // Left axis.
                } // if
            } // if

            m_pointValuePivot = new PointDouble2D(valueX, valueY);
        }

        // Dispose the bitmap of the legend scale.
        internal void DisposeBitmap()
        {
            // Repeated calls do nothing once the bitmap is null.
            if (m_bitmapTexture != null)
            {
                m_bitmapTexture.Dispose();
                m_bitmapTexture = null;
            }
        }

        // Dispose the texture if no more owned by this item.
        private void DisposeTexture()
        {
            // A negative handle means nothing is held; after release the handle is set to -1, so a
            // second call does nothing.
            if (0 <= m_iTextureID)
            {
                ExtensionsClass.DisposeTexture(m_chart, ref m_iTextureID);
                m_iTextureID = -1;
            }
        }

        #region Serialization
        [System.Runtime.Serialization.OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            // Passing the box itself leaves m_owner unchanged and re-parents the shadow. Fields
            // marked NonSerialized are not restored, so the label lists stay null until
            // CreateLegendTexture calls Init.
            SetParent(this);
        } // OnDeserialized
        #endregion

        #region Parent-children organization method
        /// <summary>
        /// Any change in the box or its children frees the bitmap, so the next Draw rebuilds the
        /// texture and layout; the notification is then passed up to the parent, if there is one.
        /// </summary>
        internal override void ParentChild_ChildPropertyValueChanged(
            object sender,
            object oChild,
            uint iEventFlags,
            string strPropertyName)
        {
            // Destroy texture. Here we
            // rerender it at next draw step which is time consuming but is the safest way
            // to make these changes visible.
            DisposeBitmap();

            if (m_parent != null)
                m_parent.ParentChild_ChildPropertyValueChanged(sender, oChild, iEventFlags, strPropertyName);
        }

        /// <summary>
        /// Returns true when the base class, the owner or the shadow's parent changed.
        /// </summary>
        internal override bool SetParent(ChartNode itemChartNode)
        {
            bool bChanges = base.SetParent(itemChartNode);
            // The owner changes only for a different node that is not this item. A node that is
            // not a FenteToOptions sets m_owner to null.
            if (m_owner != itemChartNode && itemChartNode != this)
            {
                m_owner = itemChartNode as FenteToOptions;
                bChanges = true;
            }

            // The shadow is re-parented on each call and its result is or-ed into the return
            // value.
            if (m_shadow != null)
                bChanges |= m_shadow.SetParent(this);
            return bChanges;
        }
        #endregion

        #region ToString override
        /// <summary>
        /// Returns a string with the current type name.
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            return "";
        }
        #endregion

        #region Event
        /// <summary>
        /// The event for formatting a map tile layer value.
        /// </summary>
        [Description("The event for formatting a map tile layer value.")]
        public event TileFormatValueEventHandler FormatValue
        {
            // MethodImplOptions.Synchronized locks the accessor on the instance, so concurrent add
            // and remove calls on the handler do not lose each other's changes.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_eventFormatValue += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_eventFormatValue -= value; }
        } // FormatValue
        #endregion

        #region Properties
        /// <summary>Is legend box visible.</summary>
        [Description("Is legend box visible.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                // A hidden box makes Draw and DrawWinforms return at once.
                m_bVisible = value;
                ParentChild_ChildPropertyValueChanged(
                    this, this, 0, "");
            }
        } // Visible

        /// <summary>Position.</summary>
        [Description("Position.")]
        [DefaultValue(LegendBoxPosition.BottomLeft)]
        public LegendBoxPosition Position
        {
            get
            {
                return (LegendBoxPosition)m_position;
            }
            set
            {
                // The cast converts by numeric value between the two position enumerations.
                m_position = (LegendBoxPositionXY)value;
                ParentChild_ChildPropertyValueChanged(
                    this, this, 0, "");
            }
        } // Position

        /// <summary>Offset from location calculated by Position property.</summary>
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
                ParentChild_ChildPropertyValueChanged(
                this, this, 0, "");
            }
        } // Offset

        /// <summary>Layout.</summary>
        [Description("Layout.")]
        [DefaultValue(FenteToLegendBoxLayout.Vertical)]
        public FenteToLegendBoxLayout Layout
        {
            get
            {
                return m_layout;
            }
            set
            {
                m_layout = value;
                ParentChild_ChildPropertyValueChanged(
                    this, this, 0, "");
            }
        } // Layout

        /// <summary>Shadow beneath the legend box.</summary>
        [Description("Shadow beneath the legend box.")]
        public Shadow Shadow
        {
            get
            {
                return m_shadow;
            }
            set
            {
                SetShadow(value);
                ParentChild_ChildPropertyValueChanged(
                    this, this, 16, "");
            }
        } // Shadow

        /// <summary>Border width.</summary>
        [Description("Border width.")]
        [DefaultValue(1)]
        public Int32 BorderWidth
        {
            get
            {
                return m_iBorderWidth;
            }
            set
            {
                // Negative widths are stored as 0.
                if (value < 0)
                    value = 0;

                m_iBorderWidth = value;
                ParentChild_ChildPropertyValueChanged(
                    this, this, 16, "");
            }
        } // BorderWidth

        /// <summary>Border color.</summary>
        [Description("Border color.")]
        public System.Windows.Media.Color BorderColor
        {
            get
            {
                return ConversionRoutines.A(m_colorBorder);
            }
            set
            {
                m_colorBorder = ConversionRoutines.C(value);
                ParentChild_ChildPropertyValueChanged(
                    this, this, 16, "");
            }
        } // BorderColor

        /// <summary>Fill.</summary>
        [Description("Fill.")]
        public Fill Fill
        {
            get
            {
                return m_fill;
            }
            set
            {
                // SetFill disposes the replaced fill unless the same object is assigned again.
                SetFill(value);
                ParentChild_ChildPropertyValueChanged(
                    this, this, 0, "");
            }
        } // Fill

        /// <summary>Scale dimension 1.</summary>
        [DefaultValue(200)]
        [Description("Scale dimension 1.")]
        public Int32 ScaleSizeDim1
        {
            get
            {
                return m_iScaleSizeDim1;
            }
            set
            {
                // Stored without a range check; the value becomes a bitmap dimension at the next
                // rebuild.
                m_iScaleSizeDim1 = value;
                ParentChild_ChildPropertyValueChanged(
                    this, this, 0, "");
            }
        } // ScaleSizeDim1

        /// <summary>Scale dimension 2.</summary>
        [Description("Scale dimension 2.")]
        [DefaultValue(25)]
        public Int32 ScaleSizeDim2
        {
            get
            {
                return m_iScaleSizeDim2;
            }
            set
            {
                m_iScaleSizeDim2 = value;
                ParentChild_ChildPropertyValueChanged(
                    this, this, 0, "");
            }
        } // ScaleSizeDim2
        #region ValueFont
        /// <summary>Value text font.</summary>
        [Description("Value text font.")]
        public WpfFont ValueFont
        {
            get
            {
                return m_fontValue;
            }
            set
            {
                m_fontValue = value;
                // A null font is replaced by the default value font, so m_fontValue is not null
                // after this setter.
                if (m_fontValue == null)
                    InitValueFont();
                ParentChild_ChildPropertyValueChanged(
                    this, this, 16, "");
            }
        } // ValueFont
        #endregion

        /// <summary>Value color.</summary>
        [Description("Value color.")]
        public System.Windows.Media.Color ValueColor
        {
            get
            {
                return ConversionRoutines.A(m_colorValue);
            }
            set
            {
                m_colorValue = ConversionRoutines.C(value);
                ParentChild_ChildPropertyValueChanged(
                    this, this, 0, "");
            }
        } // ValueColor

        #region TitleFont
        /// <summary>Title text font.</summary>
        [Description("Title text font.")]
        public WpfFont TitleFont
        {
            get
            {
                return m_fontTitle;
            }
            set
            {
                m_fontTitle = value;
                // A null font is replaced by the default title font.
                if (m_fontTitle == null)
                    InitTitleFont();
                ParentChild_ChildPropertyValueChanged(
                    this, this, 0, "");
            }
        } // TitleFont
        #endregion

        /// <summary>Title color.</summary>
        [Description("Title color.")]
        public System.Windows.Media.Color TitleColor
        {
            get
            {
                return ConversionRoutines.A(m_colorTitle);
            }
            set
            {
                m_colorTitle = ConversionRoutines.C(value);
                ParentChild_ChildPropertyValueChanged(
                    this, this, 0, "");
            }
        } // TitleColor

        #region TitleText
        /// <summary>Title text.</summary>
        [Description("Title text.")]
        public string TitleText
        {
            get
            {
                return m_strTitle;
            }
            set
            {
                // Null or empty titles are not drawn, but CreateLegendTexture still measures the
                // title when it lays out the box.
                m_strTitle = value;
                ParentChild_ChildPropertyValueChanged(
                    this, this, 0, "");
            }
        } // TitleText
        #endregion

        #region Units
        /// <summary>Units text.</summary>
        [Description("Units text.")]
        public string Units
        {
            get
            {
                return m_strUnits;
            }
            set
            {
                // Null or empty units are not drawn; the units width still enters the box width at
                // the next rebuild.
                m_strUnits = value;
                ParentChild_ChildPropertyValueChanged(
                    this, this, 0, "");
            }
        } // Units

        /// <summary>Units text font.</summary>
        [Description("Units text font.")]
        public WpfFont UnitsFont
        {
            get
            {
                return m_fontUnits;
            }
            set
            {
                m_fontUnits = value;
                // A null font is replaced by the default units font.
                if (m_fontUnits == null)
                    InitUnitsFont();
                ParentChild_ChildPropertyValueChanged(
                    this, this, 16, "");
            }
        } // UnitsFont

        /// <summary>Units color.</summary>
        [Description("Units color.")]
        public System.Windows.Media.Color UnitsColor
        {
            get
            {
                return ConversionRoutines.A(m_colorUnits);
            }
            set
            {
                m_colorUnits = ConversionRoutines.C(value);
                ParentChild_ChildPropertyValueChanged(
                    this, this, 0, "");
            }
        } // UnitsColor
        #endregion

        #endregion
    } // End of LegendBox Class
} // End of Arction.Wpf.Charting.Maps namespace
