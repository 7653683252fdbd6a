/*
 * Builds and draws a legend box with a colour gradient scale for the current map tile layer,
 * together with a title, value labels and units text. MakeScale picks fixed stop values and
 * colours by layer type, measures the labels with a supplied callback, sizes the box, drops labels
 * that would overlap, and paints the gradient into a cached bitmap, which is also uploaded as a
 * renderer image when a renderer exists. DrawDirectX rebuilds that cache only when it is missing
 * or invalid, while DrawImage always rebuilds it with GDI+ measurement and discards the bitmap
 * afterwards. Every property setter calls ChildPropertyChanged, which drops the bitmap and
 * notifies the owner node. After a drag, anchoring data replaces the Position and Offset
 * placement.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Threading;
using System.ComponentModel;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Maps;

namespace Arction.LightningChartUltimate.Maps
{
    /// <summary>
    /// LegendBox for FenteTo.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(global::Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Description("FenteTo LegendBox class.")]
    public class FenteToLegendBox : MouseMoveItem, IDisposable
    {
        #region Private members

        #region Fields
        /// <summary>
        /// Handlers get each scale stop's value as a double, along with the owning options' layer,
        /// and return the label text. A null or empty result means that stop is not drawn.
        /// </summary>
        [Description("Delegate for value formatting.")]
        public delegate string FormatValueEventHandler(double value, TileLayer layer);
        /// <summary>
        /// Backing field of the FormatValue event. It is not serialized, so handlers must be
        /// attached again after deserialization.
        /// </summary>
        [NonSerialized]
        private FormatValueEventHandler m_formatValueDelegate;
        /// <summary>
        /// Gradient bitmap built by MakeScale, exactly the size of the scale bar. Null tells
        /// DrawDirectX to rebuild the scale before drawing.
        /// </summary>
        [NonSerialized]
        private Bitmap m_bmp;
        /// <summary>
        /// Renderer-side copy of m_bmp, freed through the renderer by
        /// DisposeTransientDrawingResources.
        /// </summary>
        [NonSerialized]
        private LightningImage m_lightningImage;
        /// <summary>
        /// Owning options object. MakeScale and GetLayerValueString read its layer, so it must be
        /// set before either runs.
        /// </summary>
        [NonSerialized]
        private FenteToOptions m_fenteToOptions;
        /// <summary>
        /// Label positions in pixels relative to the box's top-left, parallel by index to
        /// m_textLabels. After MakeScale only the labels that survived overlap thinning remain.
        /// </summary>
        [NonSerialized]
        private List<Point> m_textPoints;
        [NonSerialized]
        private List<string> m_textLabels;
        /// <summary>
        /// Only Width and Height are used: the whole box size computed by MakeScale and passed to
        /// the chart for positioning and drawing.
        /// </summary>
        [NonSerialized]
        private Rectangle m_rect;
        /// <summary>
        /// Screen rectangle of the last drawn box, written by the chart's draw call through a ref
        /// argument. Hit testing, drag start and anchoring all read it.
        /// </summary>
        [NonSerialized]
        private Rectangle m_box;
        /// <summary>
        /// Top-left of the gradient bitmap inside the box.
        /// </summary>
        [NonSerialized]
        private Point m_scalePoint;
        /// <summary>
        /// Title position inside the box; MakeScale fixes it at (margin, margin).
        /// </summary>
        [NonSerialized]
        private Point m_textPointTitle;
        /// <summary>
        /// Units text position, set by MakeScale next to the last value label.
        /// </summary>
        [NonSerialized]
        private Point m_textPointUnits;
        /// <summary>
        /// Pixel offset from the Position-based location; InitOffset sets the default (105, -80).
        /// </summary>
        internal PointIntXY m_offset;
        internal Shadow m_shadow;
        /// <summary>
        /// Box background. Its two colours are swapped only for the duration of a mouse-over
        /// highlight draw.
        /// </summary>
        internal Fill m_fill;
        internal bool m_bVisible = true;
        /// <summary>
        /// Corner placement passed to the chart together with Offset when the box is not anchored.
        /// </summary>
        internal LegendBoxPosition m_position = LegendBoxPosition.BottomLeft;
        /// <summary>
        /// The three fonts belong to this box and are disposed in Dispose. Setting one of them to
        /// null restores its default.
        /// </summary>
        internal Font m_fontValue;
        internal Font m_fontTitle;
        internal Font m_fontUnits;
        internal FenteToLegendBoxLayout m_layout = FenteToLegendBoxLayout.Vertical;
        internal int m_iBorderWidth = 1;
        internal Color m_colorBorder = DefaultColors.LegendBoxBorder;
        /// <summary>
        /// Title text. It stays null unless set, or unless the owner constructor fills it from the
        /// layer type.
        /// </summary>
        internal string m_strTitle;
        internal string m_strUnits;
        /// <summary>
        /// Scale bar length and thickness. The Vertical layout uses Dim1 as the bitmap width and
        /// Dim2 as its height; the other layout swaps them, so the defaults give 200x25 or 25x200.
        /// </summary>
        internal int m_iScaleSizeDim1 = 200;
        internal int m_iScaleSizeDim2 = 25;
        internal Color m_colorValue = DefaultColors.LegendBoxText;
        internal Color m_colorTitle = DefaultColors.LegendBoxText;
        internal Color m_colorUnits = DefaultColors.LegendBoxText;
        /// <summary>
        /// Layer type the scale was last built for, recorded at the start of each MakeScale call.
        /// </summary>
        internal TileLayer.LayerType m_lastDrawTileLayerType = TileLayer.LayerType.Radar;
        #endregion Fields

        #endregion Private members

        #region Public class methods

        //** Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public FenteToLegendBox()
        {
            // Without an owner, m_fenteToOptions stays null until SetSubNodeOwners stores one, and
            // MakeScale needs it.
            Initialize();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner.</param>
        public FenteToLegendBox(FenteToOptions owner)
            : base((IChartNode)owner)
        {
            m_fenteToOptions = owner;
            Initialize();
            // The owner's layer must be non-null here. The default title is the enum name of its
            // layer type, e.g. "Radar".
            m_strTitle = m_fenteToOptions.m_Layer.m_layerType.ToString();
        }

        #endregion Public class methods

        #region Public properties

        #region DefaultValue

        /// <summary>
        /// Is legend box visible.
        /// </summary>
        [Description("Is legend box visible.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return this.m_bVisible;
            }

            set
            {
                this.m_bVisible = value;
                // ChildPropertyChanged drops the cached bitmap and passes the change to the owner;
                // the flag value is forwarded unchanged.
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }
        /// <summary>
        /// Position.
        /// </summary>
        [Description("Position.")]
        [DefaultValue(LegendBoxPosition.BottomLeft)]
        public LegendBoxPosition Position
        {
            get
            {
                return this.m_position;
            }

            set
            {
                this.m_position = value;
                this.ChildPropertyChanged(this, this, 0u, "");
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
                return this.m_offset;
            }

            set
            {
                // SetOffset makes this box the owner of the new offset node. Null is accepted, but
                // both draw methods then return early until an offset is set again.
                this.SetOffset(value);
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Scale layout.
        /// </summary>
        [DefaultValue(FenteToLegendBoxLayout.Vertical)]
        [Description("Layout.")]
        public FenteToLegendBoxLayout Layout
        {
            get
            {
                return this.m_layout;
            }

            set
            {
                this.m_layout = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Shadow beneath the legend box.
        /// </summary>
        [Description("Shadow beneath the legend box.")]
        public Shadow Shadow
        {
            get
            {
                return this.m_shadow;
            }

            set
            {
                // SetShadow makes this box the owner of the new shadow; a null shadow is stored as
                // is.
                this.SetShadow(value);
                this.ChildPropertyChanged(this, this, 16u, "");
            }
        }

        /// <summary>
        /// Border width. Value of zero means no border.
        /// </summary>
        [Description("Border width.")]
        [DefaultValue((int)1)]
        public int BorderWidth
        {
            get
            {
                return this.m_iBorderWidth;
            }

            set
            {
                // Negative widths are stored as 0, meaning no border; e.g. -3 becomes 0.
                if (value < 0)
                {
                    value = 0;
                }

                this.m_iBorderWidth = value;
                this.ChildPropertyChanged(this, this, 16u, "");
            }
        }

        /// <summary>
        /// Border color.
        /// </summary>
        [Description("Border color.")]
        public Color BorderColor
        {
            get
            {
                return this.m_colorBorder;
            }

            set
            {
                this.m_colorBorder = value;
                this.ChildPropertyChanged(this, this, 16u, "");
            }
        }

        /// <summary>
        /// Fill style.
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
                // SetFill disposes the previous Fill before storing and taking ownership of the
                // new one.
                this.SetFill(value);
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Scale dimension 1. If Layout is Vertical, dimension 1 is width, otherwise its height.
        /// </summary>
        [Description("Scale dimension 1.")]
        [DefaultValue((int)200)]
        public int ScaleSizeDim1
        {
            get
            {
                return this.m_iScaleSizeDim1;
            }

            set
            {
                // No range check here. MakeScale casts this value to a Bitmap dimension, which
                // must be positive.
                this.m_iScaleSizeDim1 = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Scale dimension 2. If Layout is Vertical, dimension 2 is height, otherwise its width.
        /// </summary>
        [Description("Scale dimension 2.")]
        [DefaultValue((int)25)]
        public int ScaleSizeDim2
        {
            get
            {
                return this.m_iScaleSizeDim2;
            }

            set
            {
                this.m_iScaleSizeDim2 = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Value text font.
        /// </summary>
        [Description("Value text font.")]
        public Font ValueFont
        {
            get
            {
                return this.m_fontValue;
            }

            set
            {
                this.m_fontValue = value;

                // Null falls back to the 8 pt regular sans-serif default, so this setter never
                // leaves the field null.
                if (this.m_fontValue == null)
                {
                    this.InitFontValue();
                }

                this.ChildPropertyChanged(this, this, 16u, "");
            }
        }

        /// <summary>
        /// Value color.
        /// </summary>
        [Description("Value color.")]
        public Color ValueColor
        {
            get
            {
                return this.m_colorValue;
            }

            set
            {
                this.m_colorValue = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Title text font.
        /// </summary>
        [Description("Title text font.")]
        public Font TitleFont
        {
            get
            {
                return this.m_fontTitle;
            }

            set
            {
                this.m_fontTitle = value;

                // Null falls back to the 10 pt bold sans-serif default.
                if (this.m_fontTitle == null)
                {
                    this.InitFontTitle();
                }

                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Title color.
        /// </summary>
        [Description("Title color.")]
        public Color TitleColor
        {
            get
            {
                return this.m_colorTitle;
            }

            set
            {
                this.m_colorTitle = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Title text.
        /// </summary>
        [Description("Title text.")]
        public string TitleText
        {
            get
            {
                return this.m_strTitle;
            }

            set
            {
                // Measured in MakeScale and drawn only when non-empty.
                this.m_strTitle = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Units text.
        /// </summary>
        [Description("Units text.")]
        public string Units
        {
            get
            {
                return this.m_strUnits;
            }

            set
            {
                // Optional text. Null or empty skips drawing it, but MakeScale still passes it to
                // the measuring callback when sizing the box.
                this.m_strUnits = value;
                this.ChildPropertyChanged(this, this, 0u, "");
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
                return this.m_fontUnits;
            }

            set
            {
                this.m_fontUnits = value;

                // Null falls back to the 8 pt italic sans-serif default.
                if (this.m_fontUnits == null)
                {
                    this.InitFontUnits();
                }

                this.ChildPropertyChanged(this, this, 16u, "");
            }
        }

        /// <summary>
        /// Units color.
        /// </summary>
        [Description("Units color.")]
        public Color UnitsColor
        {
            get
            {
                return this.m_colorUnits;
            }

            set
            {
                this.m_colorUnits = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        #endregion DefaultValue

        #endregion Public properties

        #region Public events

        /// <summary>
        /// Event for value formatting.
        /// </summary>
        [Description("Format value.")]
        public event FormatValueEventHandler FormatValue
        {
            // Lock-free add: reads the current delegate, builds the combined one and swaps it in
            // with CompareExchange. The loop retries if another thread replaced the field in
            // between, so no subscription is lost.
            add
            {
                FormatValueEventHandler originalEvent;
                FormatValueEventHandler prevEvent = m_formatValueDelegate;
                do
                {
                    originalEvent = prevEvent;
                    FormatValueEventHandler newEvent = (FormatValueEventHandler)Delegate.Combine(originalEvent, value);
                    prevEvent = Interlocked.CompareExchange<FormatValueEventHandler>(ref m_formatValueDelegate, newEvent, originalEvent);
                }
                while ((object)prevEvent != (object)originalEvent);
            }

            // Same retry loop with Delegate.Remove. Removing a handler that was never added leaves
            // the invocation list unchanged.
            remove
            {
                FormatValueEventHandler originalEvent;
                FormatValueEventHandler prevEvent = m_formatValueDelegate;
                do
                {
                    originalEvent = prevEvent;
                    FormatValueEventHandler newEvent = (FormatValueEventHandler)Delegate.Remove(originalEvent, value);
                    prevEvent = Interlocked.CompareExchange<FormatValueEventHandler>(ref m_formatValueDelegate, newEvent, originalEvent);
                }
                while ((object)prevEvent != (object)originalEvent);
            }
        }

        #endregion Public events

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~FenteToLegendBox()
        {
            // Runs the same cleanup as an explicit Dispose call.
            this.Dispose();
        }

        #region Private methods

        #region Initial default brushes, pens & styles

        /// <summary>
        /// Initial default brushes, pens & styles
        /// </summary>
        private void Initialize()
        {
            // Resets the border colour to dark grey at alpha 200, replacing the field
            // initializer's default.
            this.m_colorBorder = Color.FromArgb(200, 50, 50, 50);
            // Creates the label lists. These lists are not serialized, so MakeScale calls
            // Initialize again when it finds them null.
            this.m_textPoints = new List<Point>();
            this.m_textLabels = new List<string>();
            // Each Init helper creates its member only while it is null, so a repeated Initialize
            // call keeps the existing fill, offset, shadow and fonts.
            this.InitFill();
            this.InitOffset();
            this.InitShadow();
            this.InitFontValue();
            this.InitFontTitle();
            this.InitFontUnits();
        }

        #endregion Initial default brushes, pens & styles

        #region Property setters

        /// <summary>
        /// Stores the offset and takes ownership of it. The notification is left to the Offset
        /// property.
        /// </summary>
        void SetOffset(PointIntXY offset)
        {
            this.m_offset = offset;

            if (this.m_offset != null)
            {
                this.m_offset.SetSubNodeOwners(this);
            }
        }

        void SetShadow(Shadow shadow)
        {
            this.m_shadow = shadow;

            if (this.m_shadow != null)
            {
                this.m_shadow.SetSubNodeOwners(this);
            }
        }

        void SetFill(Fill fill)
        {
            if (this.m_fill != null)
            {
                this.m_fill.Dispose();
            }

            this.m_fill = fill;

            if (this.m_fill != null)
            {
                this.m_fill.SetSubNodeOwners(this);
            }
        }

        #endregion Property setters

        #region Dispose & invalidate

        #region Node disposing
        /// <summary>
        /// Dispose the Node.
        /// </summary>
        public override void Dispose()
        {
            // Disposes the base first, then the bitmap, the renderer image, the fill and the three
            // fonts. The fonts are nulled, so a second Dispose skips them.
            base.Dispose();

            this.DisposeLightningImage();
            this.DisposeTransientDrawingResources();

            if (this.m_fill != null)
            {
                this.m_fill.Dispose();
            }

            if (this.m_fontTitle != null)
            {
                this.m_fontTitle.Dispose();
                this.m_fontTitle = null;
            }

            if (this.m_fontUnits != null)
            {
                this.m_fontUnits.Dispose();
                this.m_fontUnits = null;
            }

            if (this.m_fontValue != null)
            {
                this.m_fontValue.Dispose();
                this.m_fontValue = null;
            }

            // Clearing the chart link makes later draw calls return at their null-chart check.
            this.m_fenteToOptions = null;
            this.m_lightningChart = null;
            this.m_ownerNode = null;
        }
        #endregion Node disposing
        #endregion Dispose & invalidate

        #region Default brushes & pens and other stuff

        /// <summary>
        /// Default background: grey at alpha 150, with black at alpha 150 as the gradient colour.
        /// </summary>
        void InitFill()
        {
            if (this.m_fill == null)
            {
                this.m_fill = new Fill(this);
                this.m_fill.m_color = Color.FromArgb(150, 100, 100, 100);
                this.m_fill.m_colorGradient = Color.FromArgb(150, 0, 0, 0);
            }
        }

        void InitOffset()
        {
            if (this.m_offset == null)
            {
                // Default offset of 105 px in X and -80 px in Y from the Position-derived point.
                this.m_offset = new PointIntXY(this, 105, -80);
            }
        }

        void InitShadow()
        {
            if (this.m_shadow == null)
            {
                this.m_shadow = new Shadow(this);
            }
        }

        void InitFontValue()
        {
            if (this.m_fontValue == null)
            {
                this.m_fontValue = new Font(FontFamily.GenericSansSerif, 8.0f, FontStyle.Regular);
            }
        }

        void InitFontTitle()
        {
            if (this.m_fontTitle == null)
            {
                this.m_fontTitle = new Font(FontFamily.GenericSansSerif, 10.0f, FontStyle.Bold);
            }
        }

        void InitFontUnits()
        {
            if (this.m_fontUnits == null)
            {
                this.m_fontUnits = new Font(FontFamily.GenericSansSerif, 8.0f, FontStyle.Italic);
            }
        }


        #endregion Default brushes & pens and other stuff

        #region Drawing data for fenteto scale

        /// <summary>
        /// Rebuilds the whole scale layout: label texts and points, box size, gradient bitmap and,
        /// when the chart has a renderer, the renderer image. Returns without changes when no chart
        /// is attached. The callback's Rectangle Width and Height serve as text sizes. DrawDirectX
        /// passes the renderer's measurement and DrawImage passes the GDI+ draft measurement, so
        /// the layout matches whichever path draws it.
        /// </summary>
        internal void MakeScale(LightningChartUltimate.TextMeasureCallback textMeasureCallback)
        {
            if (this.m_lightningChart == null)
            {
                return;
            }

            // Needs m_fenteToOptions and its layer. A layer type not handled below leaves
            // colors null, and no scale is built.
            TileLayer.LayerType layerType = this.m_fenteToOptions.m_Layer.m_layerType;

            // Recorded even for a layer type that has no table and gets no scale.
            this.m_lastDrawTileLayerType = layerType;

            // colorValues[i] is the value labelled at stop i and colors[i] is its colour. Both
            // arrays are indexed up to colors.Length - 1, so they must have equal length.
            float[] colorValues = null;
            Color[] colors = null;

            if (layerType == TileLayer.LayerType.Humidity)
            {
                // 12 stops. These values only produce label text; gradient positions come from the
                // stop index, not from these numbers.
                colorValues = new float[] { 0, 10, 20, 30, 40, 50, 60, 65, 70, 80, 90, 100 };

                colors = new Color[] {
Color.FromArgb(255,255,255,255),
Color.FromArgb(255,255,182,255), 
Color.FromArgb(255,221,6,208), 
Color.FromArgb(255,100,06,06), 
Color.FromArgb(255,247,16,0), 
Color.FromArgb(255,255,238,0), 
Color.FromArgb(255,30,190,0), 
Color.FromArgb(255,0,188,76), 
Color.FromArgb(255,0,207,211), 
Color.FromArgb(255,9,50,220), 
Color.FromArgb(255,2,0,101), 
Color.FromArgb(255,1,0,80)
        };

            }
            else if (layerType == TileLayer.LayerType.Pressure)
            {
                // 16 unevenly spaced values. Because stops are spread evenly, 29.8 to 29.85 takes
                // the same bar length as 31 to 32.
                colorValues = new float[] { 28, 29f, 29.5f, 29.8f, 29.85f, 29.95f, 30, 30.1f, 30.18f, 30.2f, 30.4f, 30.5f, 30.7f, 31, 32, 32.1f };

                colors = new Color[] {
Color.FromArgb(255,187,121,76), Color.FromArgb(255,123,30,03), 
Color.FromArgb(255,116,3,0), Color.FromArgb(255,255,121,0),
Color.FromArgb(255,246,255,0), Color.FromArgb(255,0,240,0), 
Color.FromArgb(255,0,129,0), Color.FromArgb(255,0,58,9), 
Color.FromArgb(255,0,247,255), Color.FromArgb(255,0,179,255), 
Color.FromArgb(255,0,0,80), Color.FromArgb(255,119,0,159), 
Color.FromArgb(255,253,0,253), Color.FromArgb(255,255,95,255),
Color.FromArgb(255,255,225,255), Color.FromArgb(255,255,255,255)
        };
            }
            else if (layerType == TileLayer.LayerType.Radar)
            {
                // 27 stops, one for each integer from 0 to 26. Without a FormatValue handler, only
                // five of them get label text.
                colorValues = new float[27];
                for (int i = 0; i <= 26; i++)
                {
                    colorValues[i] = (float)i;
                }

                colors = new Color[] {
Color.FromArgb(255,75,155,255), Color.FromArgb(255,43,120,216), 
Color.FromArgb(255,24,60,180), Color.FromArgb(255,0,0,155), 
Color.FromArgb(255,1,254,66), Color.FromArgb(255,0,207,50), 
Color.FromArgb(255,0,155,0), Color.FromArgb(255,238,230,0), 
Color.FromArgb(255,255,99,0), Color.FromArgb(255,203,45,0), 
Color.FromArgb(255,161,11,0), Color.FromArgb(255,123,0,0), 
Color.FromArgb(255,88,0,0), Color.FromArgb(255,141,0,128), 
Color.FromArgb(255,79,0,84), Color.Transparent,
Color.FromArgb(255,255,200,255), 
Color.FromArgb(255,254,155,254), 
Color.FromArgb(255,246,100,246), 
Color.FromArgb(255,238,60,238), 
Color.FromArgb(255,230,30,230), 
Color.Transparent,
Color.FromArgb(255,132,244,244), 
Color.FromArgb(255,83,215,238), 
Color.FromArgb(255,39,192,247), 
Color.FromArgb(255,20,184,251), 
Color.FromArgb(255,0,165,255) 
        };
            }
            else if (layerType == TileLayer.LayerType.Temperature ||layerType == TileLayer.LayerType.TemperatureWithContours)
            {
                // Shared by both temperature layer types: 17 stops from -40 to 110.
                colorValues = new float[] { -40, -30, -20, -10, 0, 10, 20, 25, 30, 40, 50, 60, 70, 80, 90, 100, 110 };

                colors = new Color[] {
Color.FromArgb(255,255,255,255), 
Color.FromArgb(255,173,173,173), 
Color.FromArgb(255,135,135,135), 
Color.FromArgb(255,96,96,96), 
Color.FromArgb(255,67,60,67), 
Color.FromArgb(255,255,49,255), 
Color.FromArgb(255,106,0,108), 
Color.FromArgb(255,43,0,131), 
Color.FromArgb(255,0,2,181), 
Color.FromArgb(255,1,207,255), 
Color.FromArgb(255,89,255,0), 
Color.FromArgb(255,255,255,0), 
Color.FromArgb(255,209,120,0), 
Color.FromArgb(255,255,104,1), 
Color.FromArgb(255,230,6,0), 
Color.FromArgb(255,130,0,0), 
Color.FromArgb(255,130,30,3)
        };
            }

            // Frees the previous renderer image before rebuilding. For a layer type with no table,
            // this step and the list clearing below are the only effects.
            this.DisposeTransientDrawingResources();

            // The label lists are not serialized, so they are null after deserialization, and
            // Initialize recreates them.
            if (this.m_textPoints == null)
            {
                this.Initialize();
            }

            this.m_textPoints.Clear();
            this.m_textLabels.Clear();

            if (colors != null)
            {
                // iEnd is the last stop index, e.g. 11 for the 12 humidity stops.
                int colorsNum = colors.Length;
                int iEnd = colorsNum - 1;

                // The blend gets one colour per stop. Positions are filled below as i / iEnd, so
                // the first stop is at 0 and the last at 1.
                ColorBlend cb = new ColorBlend(colorsNum);
                cb.Colors = colors;

                float[] cbPositions = new float[colorsNum];
                string[] labels = new string[colorsNum];
                Rectangle[] labelSizes = new Rectangle[colorsNum];

                float minValue = colorValues[0];
                float maxValue = colorValues[iEnd];

                // Get size of labels.
                cbPositions[0] = 0f;

                // Disable Text variable replacement.
                int oldReplacementState = 0;
                lock (this.m_lightningChart.m_textReplacementLock)
                {
                    // The previous state is saved so the restore below can put it back.
                    oldReplacementState = this.m_lightningChart.m_iTextReplacementState;
                    this.m_lightningChart.m_iTextReplacementState = 1;
                }

                // The first stop is handled outside the loop to seed the running maximum label
                // width and height.
                labels[0] = GetLayerValueString(layerType, colorValues[0]);

                Rectangle textSize = textMeasureCallback(labels[0], this.m_fontValue);

                labelSizes[0] = textSize;

                float scaleBarMaxWidth = textSize.Width;
                float scaleBarMaxHeight = textSize.Height;

                int[] labelWidths = new int[colorsNum];
                int[] labelHeights = new int[colorsNum];

                labelWidths[0] = textSize.Width;
                labelHeights[0] = textSize.Height;

                // Inner stops 1 to iEnd - 1 get evenly spaced positions; e.g. with iEnd = 11, stop
                // 7 sits at 7/11, about 0.636 of the bar.
                for (int i = 1; i < iEnd; i++)
                {
                    cbPositions[i] = (float)i / (float)(iEnd);
                    labels[i] = GetLayerValueString(layerType, colorValues[i]);
                    textSize = textMeasureCallback(labels[i], this.m_fontValue);
                    labelSizes[i] = textSize;

                    if (scaleBarMaxWidth < textSize.Width)
                    {
                        scaleBarMaxWidth = textSize.Width;
                    }

                    if (scaleBarMaxHeight < textSize.Height)
                    {
                        scaleBarMaxHeight = textSize.Height;
                    }

                    labelWidths[i] = textSize.Width;
                    labelHeights[i] = textSize.Height;
                }

                // The last stop is pinned to exactly 1 rather than computed.
                labels[iEnd] = GetLayerValueString(layerType, colorValues[iEnd]);
                cbPositions[iEnd] = 1;
                labelSizes[iEnd] = textMeasureCallback(labels[iEnd], this.m_fontValue);

                labelWidths[iEnd] = labelSizes[iEnd].Width;
                labelHeights[iEnd] = labelSizes[iEnd].Height;

                // Enable Text variable replacement.
                lock (this.m_lightningChart.m_textReplacementLock)
                {
                    // Restores only if the state is still 1, so a value that other code set while
                    // the labels were measured is not overwritten.
                    if (this.m_lightningChart.m_iTextReplacementState == 1)
                    {
                        this.m_lightningChart.m_iTextReplacementState = oldReplacementState;
                    }
                }

                // The last label joins the width and height maxima here, since it was measured
                // after the loop.
                textSize = labelSizes[iEnd];

                if (scaleBarMaxWidth < textSize.Width)
                {
                    scaleBarMaxWidth = textSize.Width;
                }

                if (scaleBarMaxHeight < textSize.Height)
                {
                    scaleBarMaxHeight = textSize.Height;
                }

                cb.Positions = cbPositions;

                float scaleSizeDim1;
                float scaleSizeDim2;

                // scaleSizeDim1 is always the bitmap width and scaleSizeDim2 its height; the
                // non-Vertical layout swaps the two properties.
                if (this.m_layout == FenteToLegendBoxLayout.Vertical)
                {
                    scaleSizeDim1 = (float)this.m_iScaleSizeDim1;
                    scaleSizeDim2 = (float)this.m_iScaleSizeDim2;
                }
                else
                {
                    scaleSizeDim1 = (float)this.m_iScaleSizeDim2;
                    scaleSizeDim2 = (float)this.m_iScaleSizeDim1;
                }

                // Title and units are measured with their own fonts after replacement is restored.
                // They only affect the box size and the units position.
                Rectangle textSizeTitle = textMeasureCallback(this.m_strTitle, this.m_fontTitle);
                int titleWidth = textSizeTitle.Width;
                int titleHeigth = textSizeTitle.Height;

                Rectangle unitsSizeTitle = textMeasureCallback(this.m_strUnits, this.m_fontUnits);
                int unitsWidth = unitsSizeTitle.Width;
                int unitsHeigth = unitsSizeTitle.Height;

                // The old bitmap is disposed just before a new one is created below.
                this.DisposeLightningImage();
                LinearGradientBrush gbr = null;
                // iMargin is the uniform 5 px spacing between the box edge, title, bar, labels and
                // units.
                int iMargin = 5;

                if (this.m_layout == FenteToLegendBoxLayout.Vertical)
                {
                    // The gradient runs left to right across the bar width. The White end colours
                    // are replaced by InterpolationColors below.
                    gbr = new LinearGradientBrush(new Point(0, 0), new Point((int)scaleSizeDim1, 0), Color.White, Color.White);
                    m_bmp = new Bitmap((int)scaleSizeDim1, (int)scaleSizeDim2);

                    // The width fits the bar plus half of the first and last labels (which
                    // overhang the bar ends), the units text and margins, unless the check picks
                    // title width plus margins. E.g. bar 200, first label 10, last 20, units 0,
                    // title 60: 200 + 10 + 5 + 10 + 0 + 10 = 235.
                    m_rect.Width = (int)(scaleSizeDim1 + unitsWidth < titleWidth ? titleWidth + iMargin * 2 : scaleSizeDim1 + iMargin * 2 + (float)labelWidths[0] / 2f + (float)labelWidths[labelWidths.Length - 1] / 2f + unitsWidth + iMargin * 2);
                    // The height stacks margins, title, bar, tallest label and half the units
                    // height; e.g. title 16, bar 25, label 12, units 0: 20 + 16 + 25 + 12 + 0 =
                    // 73.
                    m_rect.Height = (int)(4 * iMargin + titleHeigth + (int)scaleSizeDim2 + scaleBarMaxHeight + (int)unitsHeigth / 2f);

                    // Scale image point.
                    m_scalePoint.X = (int)(iMargin + (float)labelWidths[0] / 2f);
                    // Y places the bar below the title with a margin on each side, e.g. 5 + 16 + 5
                    // = 26. X (above) leaves room for half the first label, so that label can
                    // centre on the bar's left end.
                    m_scalePoint.Y = iMargin + titleHeigth + iMargin;
                }
                else
                {
                    // The gradient runs from the bottom edge up to the top, so the first stop is
                    // at the bottom of the tall bar.
                    gbr = new LinearGradientBrush(new Point((int)scaleSizeDim1, (int)scaleSizeDim2), new Point((int)scaleSizeDim1, 0), Color.White, Color.White);
                    m_bmp = new Bitmap((int)scaleSizeDim1, (int)scaleSizeDim2);

                    // Width is bar, widest label, units and margins, or title plus margins when
                    // the check finds the title larger. E.g. bar 25, labels 20, units 0, title 60:
                    // 25 + 20 + 0 + 5 = 50 < 60, giving 70.
                    m_rect.Width = (int)(scaleSizeDim1 + scaleBarMaxWidth + unitsWidth + iMargin < titleWidth ? titleWidth + iMargin * 2 : scaleSizeDim1 + scaleBarMaxWidth + iMargin * 4 + unitsWidth);
                    // Height is bar length, title, three margins, the tallest label and half the
                    // units height.
                    m_rect.Height = (int)(scaleSizeDim2 + titleHeigth + iMargin * 3 + scaleBarMaxHeight + (float)unitsHeigth / 2f);

                    // Scale image point.
                    m_scalePoint.X = iMargin;
                    // The bar top is lowered by half the tallest label, so the last label, centred
                    // on the top end, stays clear of the title.
                    m_scalePoint.Y = (int)(iMargin + titleHeigth + iMargin + scaleBarMaxHeight / 2f);
                }

                // The stop colours and positions replace the brush's two White colours.
                gbr.InterpolationColors = cb;

                m_textPointTitle = new Point(iMargin, iMargin);

                if (this.m_layout == FenteToLegendBoxLayout.Vertical)
                {
                    // Label text points.
                    int textPointY = (int)(iMargin + titleHeigth + iMargin + scaleSizeDim2 + iMargin + scaleBarMaxHeight / 2f);

                    // All labels share one row below the bar: a margin plus half the tallest
                    // label, e.g. 5 + 16 + 5 + 25 + 5 + 6 = 62.
                    float correctionX = 0;
                    float textWidthLeft = (float)labelWidths[0] / 2f;
                    for (int i = 0; i < colorsNum; i++)
                    {
                        m_textLabels.Add(labels[i]);

                        // Correction for left and right text because of middle alignment.
                        correctionX = textWidthLeft;

                        // correctionX is half the first label's width, the same amount
                        // m_scalePoint.X adds. This makes positions 0 and 1 land on the bar ends:
                        // with first label 10 and bar 200, stop 0 is at x 10 and the last stop at
                        // 210.
                        int textPointX = (int)(iMargin + cbPositions[i] * scaleSizeDim1 + correctionX);
                        m_textPoints.Add(new Point(textPointX, textPointY));
                    }

                    // Units are centred one margin to the right of the last label's right edge:
                    // last centre + 5 + (last width + units width) / 2.
                    m_textPointUnits.X = m_textPoints[iEnd].X + iMargin + ((int)labelWidths[iEnd] + unitsWidth) / 2;
                    m_textPointUnits.Y = textPointY;
                }
                else
                {
                    // Label text points.
                    int textPointX = (int)(iMargin * 2 + scaleSizeDim1 + scaleBarMaxWidth / 2f);

                    // Labels form a column to the right of the bar, centred at margin, bar,
                    // margin, then half the widest label, e.g. 10 + 25 + 10 = 45 for labels 20
                    // wide.
                    int textPointY = 0;
                    // textPointYMin is the bar's bottom edge (bar top from m_scalePoint.Y plus bar
                    // length), where stop 0 is labelled.
                    int textPointYMin = (int)(iMargin + titleHeigth + iMargin + scaleSizeDim2 + scaleBarMaxHeight / 2f);

                    for (int i = 0; i < colorsNum; i++)
                    {
                        m_textLabels.Add(labels[i]);

                        // Labels climb as the position grows; with a 200 px bar, the stop at
                        // position 0.5 sits 100 px above the bottom label.
                        textPointY = (int)(textPointYMin - (cbPositions[i] * scaleSizeDim2));

                        m_textPoints.Add(new Point(textPointX, textPointY));
                    }

                    // The units text goes right of the label column, on the bottom label's row.
                    m_textPointUnits.X = textPointX + iMargin + ((int)labelWidths[iEnd] + unitsWidth) / 2;
                    m_textPointUnits.Y = textPointYMin;
                }

                // Overlap thinning: these lists collect the kept labels. The padded text box of
                // each kept label is stored, so later candidates can be tested against it.
                List<string> newTextLabels = new List<string>(iEnd);
                List<Point> newTextPoints = new List<Point>(iEnd);
                List<Rectangle> drawnTextRectangles = new List<Rectangle>(iEnd);

                // With iMargin 5 this is 2, so boxes grow 2 px on each side. Two labels must be
                // more than 4 px apart horizontally for both to be kept.
                int textRectOffset = iMargin / 2;

                // Text label from beginning.
                drawnTextRectangles.Add(new Rectangle(m_textPoints[0].X - labelWidths[0] / 2 - textRectOffset, m_textPoints[0].Y - labelHeights[0] / 2, labelWidths[0] + 2 * textRectOffset, labelHeights[0]));
                // The first and last labels are kept without an overlap test, even if they collide
                // with each other.
                newTextLabels.Add(m_textLabels[0]);
                newTextPoints.Add(m_textPoints[0]);

                // Text label from end.
                drawnTextRectangles.Add(new Rectangle(m_textPoints[iEnd].X - labelWidths[iEnd] / 2 - textRectOffset, m_textPoints[iEnd].Y - labelHeights[iEnd] / 2, labelWidths[iEnd] + 2 * textRectOffset, labelHeights[iEnd]));
                newTextLabels.Add(m_textLabels[iEnd]);
                newTextPoints.Add(m_textPoints[iEnd]);

                // Middle text label.
                List<int> neLabelIndex = new List<int>(iEnd);

                // The middle stop is tried next, e.g. index 5 for Humidity (iEnd 11) or 13 for
                // Radar (iEnd 26).
                int midIndex = iEnd / 2;

                Rectangle rectMidText = new Rectangle(m_textPoints[midIndex].X - labelWidths[midIndex] / 2 - textRectOffset,
                                                             m_textPoints[midIndex].Y - labelHeights[midIndex] / 2,
                                                             labelWidths[midIndex] + 2 * textRectOffset,
                                                             labelHeights[midIndex]);

                // Labels measuring zero in either dimension are not placed.
                if (labelWidths[midIndex] != 0 && labelHeights[midIndex] != 0 && !DoesIntersect(drawnTextRectangles, rectMidText))
                {
                    drawnTextRectangles.Add(rectMidText);
                    newTextLabels.Add(m_textLabels[midIndex]);
                    newTextPoints.Add(m_textPoints[midIndex]);
                    // Recorded in neLabelIndex so the recursive pass sees it as taken. The copy
                    // loop below skips it because it was already copied here.
                    neLabelIndex.Add(midIndex);
                }

                // Fills in the inner stops 1 to iEnd - 1 by bisection, coarse to fine, so widely
                // spaced labels are kept before their neighbours.
                AddMiscLabels(ref neLabelIndex, ref drawnTextRectangles, labelWidths, labelHeights, 1, iEnd - 1, textRectOffset);

                for (int i = 0; i < neLabelIndex.Count; i++)
                {
                    int index = neLabelIndex[i];

                    // Only non-empty texts are copied; the middle index was copied above.
                    if (this.m_textLabels[index] != null && 0 < this.m_textLabels[index].Length && index != midIndex)
                    {
                        newTextLabels.Add(this.m_textLabels[index]);
                        newTextPoints.Add(this.m_textPoints[index]);
                    }
                }

                // The lists now hold only the kept labels, in the order first, last, middle, then
                // bisection order. Drawing does not depend on that order.
                m_textLabels = newTextLabels;
                m_textPoints = newTextPoints;

                RectangleF rectF = new RectangleF(0, 0, scaleSizeDim1, scaleSizeDim2);

                // The bitmap is cleared to transparent before the gradient fills its whole area.
                Graphics graphics = Graphics.FromImage(m_bmp);
                graphics.Clear(Color.Transparent);
                graphics.FillRectangle(gbr, rectF);
                // Brush and Graphics are released here; only the bitmap is kept.
                gbr.Dispose();
                graphics.Dispose();

                if (this.m_lightningChart.m_rd != null)
                {
                    // With a renderer present, the bitmap is also uploaded as a renderer image at
                    // full alpha. DrawDirectX needs that image before it draws.
                    this.m_lightningImage = this.m_lightningChart.m_rd.DirectImageAllocateAndLoadMaintainAspectRatio(m_bmp, 255, false);
                }
            }
        }

        // Offset makes text rectangle slightly larger. This prevents texts that are too close to be drawn.
        void AddMiscLabels(ref List<int> labelIndexes, ref List<Rectangle> currentRects, int[] widths, int[] heights, int st, int end, int offset)
        {
            // Bisection over stop indices st to end: tries the midpoint, then recurses into st to
            // by and by to end. Any candidate whose padded box overlaps no kept box is added. With
            // st = 1 and end = 10, the first candidates are 5, then 3, 2 and 1 in the left half.
            // The ref lists are shared across the whole recursion, and m_textPoints must still be
            // the unthinned list.
            int by = (st + end) / 2;

            // by == st once end - st is 0 or 1. Both ends are then tried directly, which ends the
            // recursion.
            if (by == st)
            {
                if (widths[by] == 0 || heights[by] == 0)
                {
                    // A zero-size stop here also skips the end index of this pair.
                    return;
                }

                Rectangle rc1 = new Rectangle(m_textPoints[by].X - widths[by] / 2 - offset, m_textPoints[by].Y - heights[by] / 2, widths[by] + 2 * offset, heights[by]);

                // Contains keeps a stop that an earlier pair already placed from being added
                // twice.
                if (!DoesIntersect(currentRects, rc1) && !labelIndexes.Contains(by))
                {
                    currentRects.Add(rc1);
                    labelIndexes.Add(by);
                }

                if (end != by)
                {
                    if (widths[end] == 0 || heights[end] == 0)
                    {
                        return;
                    }

                    Rectangle rc2 = new Rectangle(m_textPoints[end].X - widths[end] / 2 - offset, m_textPoints[end].Y - heights[end] / 2, widths[end] + 2 * offset, heights[end]);

                    if (!DoesIntersect(currentRects, rc2) && !labelIndexes.Contains(end))
                    {
                        currentRects.Add(rc2);
                        labelIndexes.Add(end);
                    }
                }
            }
            else
            {
                // In this branch st < by < end, so both halves are strictly smaller and the
                // recursion terminates.
                if (widths[by] == 0 || heights[by] == 0)
                {
                    // This candidate was not added due to null size - Check either side
                    AddMiscLabels(ref labelIndexes, ref currentRects, widths, heights, st, by, offset);
                    AddMiscLabels(ref labelIndexes, ref currentRects, widths, heights, by, end, offset);

                    return;
                }

                Rectangle rc = new Rectangle(m_textPoints[by].X - widths[by] / 2 - offset, m_textPoints[by].Y - heights[by] / 2, widths[by] + 2 * offset, heights[by]);

                // A stop that is already kept, such as the middle one, fails this test because its
                // own box is in currentRects.
                if (!DoesIntersect(currentRects, rc))
                {
                    currentRects.Add(rc);
                    labelIndexes.Add(by);
                }

                // Both halves are searched whether or not by was kept; by is the shared end of the
                // two ranges.
                AddMiscLabels(ref labelIndexes, ref currentRects, widths, heights, st, by, offset);
                AddMiscLabels(ref labelIndexes, ref currentRects, widths, heights, by, end, offset);
            }

            return;
        }

        bool DoesIntersect(List<Rectangle> existingRects, Rectangle newRect)
        {
            foreach (Rectangle rectangle in existingRects)
            {
                // Rectangle.Intersect returns Rectangle.Empty when the two do not meet. Boxes that
                // only share an edge give a zero-width result at a non-zero location, so they
                // count as overlapping too.
                Rectangle intscRectangle = Rectangle.Intersect(rectangle, newRect);

                if (intscRectangle != Rectangle.Empty)
                {
                    return true;
                }
            }

            return false;
        }

        string GetLayerValueString(TileLayer.LayerType layerType, float colorValue)
        {
            string retVal;

            // When handlers are attached they decide every label for all layer types. With several
            // handlers, the last one's return value is used.
            if (this.m_formatValueDelegate != null)
            {
                // The value is widened to double, and m_fenteToOptions must be set here.
                retVal = this.m_formatValueDelegate((double)colorValue, this.m_fenteToOptions.m_Layer);
            }
            else
            {
                if (layerType != TileLayer.LayerType.Radar)
                {
                    // Uses float.ToString with the current culture, so the decimal separator
                    // follows that culture, e.g. 29.85 or 29,85.
                    retVal = colorValue.ToString();
                }
                else
                {
                    // Radar gets StringTable text only at stops 0, 7, 18, 24 and 26.
                    if (colorValue == 0)
                    {
                        return StringTable.Get(37009);
                    }

                    if (colorValue == 7)
                    {
                        return StringTable.Get(37020);
                    }

                    if (colorValue == 18)
                    {
                        return StringTable.Get(37029);
                    }

                    if (colorValue == 24)
                    {
                        return StringTable.Get(37042);
                    }

                    if (colorValue == 26)
                    {
                        return StringTable.Get(37051);
                    }

                    // Null leaves the stop without a label; the null checks in thinning and
                    // drawing skip it.
                    return null;
                }
            }

            return retVal;
        }

        #endregion Drawing data for fenteto scale

        #region Draw to screen

        /// <summary>
        /// Draws the box on screen through the renderer. Returns early when no chart, view or
        /// offset is set, or when the box is hidden. The view must have at least one X and one Y
        /// axis.
        /// </summary>
        internal void DrawDirectX()
        {
            if (this.m_lightningChart == null || this.m_lightningChart.m_viewXY == null || this.m_offset == null || !this.m_bVisible)
            {
                return;
            }

            // Rebuilds the layout with renderer text measurement only when the bitmap was dropped
            // (by a property change or DrawImage), or when the renderer image is missing or
            // reported invalid.
            if (this.m_bmp == null || this.m_lightningImage == null || this.m_lightningChart.m_rd.DirectImageIsInvalid(this.m_lightningImage))
            {
                this.MakeScale(new LightningChartUltimate.TextMeasureCallback(this.m_lightningChart.m_rd.MeasureDirectText));
            }

            int width = this.m_rect.Width;
            int height = this.m_rect.Height;

            // Normal placement: the chart is asked for the top-left given Position, Offset, border
            // width, shadow and box size.
            PointInt pointInt = this.m_lightningChart.GetLocationInt(this.m_position, this.m_offset.m_iX, this.m_offset.m_iY, this.m_iBorderWidth, this.m_shadow, width, height);

            // After a drag, the box goes to the drag start plus the drag offset. Its last drawn
            // rectangle is stored as fractions of the chart size minus the right or bottom margin,
            // e.g. box X 300 with width 800 and right margin 50 gives 0.4.
            if (this.m_anchoring)
            {
                pointInt = new PointInt((this.m_dragStartOffsetX + this.m_dragOffsetX), (this.m_dragStartOffsetY + this.m_dragOffsetY));

                this.m_percentageLeft = (float)this.m_box.X / (float)(this.m_lightningChart.m_iDimensionX - this.m_lightningChart.m_viewXY.m_iMarginRight);
                this.m_percentageTop = (float)this.m_box.Y / (float)(this.m_lightningChart.m_iDimensionY - this.m_lightningChart.m_viewXY.m_iMarginBottom);

                // Side flags: left when the box starts at or left of the left margin, right when
                // it starts at or past the plot's right edge, top when its Y lies between the top
                // margin and the bottom edge. DrawImage uses them.
                this.m_isLeft = this.m_box.X <= this.m_lightningChart.m_viewXY.m_iMarginLeft;
                this.m_isRight = (this.m_lightningChart.m_iDimensionX - this.m_lightningChart.m_viewXY.m_iMarginRight) <= this.m_box.X;
                this.m_isTop = this.m_lightningChart.m_viewXY.m_iMarginTop <= this.m_box.Y && this.m_box.Y <= (this.m_lightningChart.m_iDimensionY - this.m_lightningChart.m_viewXY.m_iMarginBottom);
            }

            int x = pointInt.X;
            int y = pointInt.Y;

            double txt, tyt;
            // The top-left is also stored in units of the first X and Y axes, so DrawImage can
            // place the box at the same data position.
            AxisX xAxis = this.m_lightningChart.m_viewXY.m_listXAxes[0];
            AxisY yAxis = this.m_lightningChart.m_viewXY.m_listYAxes[0];
            xAxis.CoordToValue(x, out txt, false);
            yAxis.CoordToValue(y, out tyt);

            this.m_anchorValue = new PointDouble2D(txt, tyt);

            // Temporarily change the fill for
            // mouse over highlight
            Color backupColorOrigin = this.m_fill.m_color;
            // Both fill colours are saved because the highlight changes them only for this draw.
            // They are restored right after the box is drawn, so the Fill keeps its set colours.
            Color backupColorRange = this.m_fill.m_colorGradient;
            if (this.m_lastmove != LastMouse.NotOn)
            {
                if (this.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    // Blink also advances the chart's blink counter on each draw and shifts the
                    // fill colour using the chart's blink interval.
                    this.m_lightningChart.m_iBlingCounter++;

                    this.m_fill.m_color = ChartTools.CalcGradient(this.m_fill.m_color, this.m_lightningChart.m_blinkInterval, 50);
                }
                else if (this.m_mouseHighlight == MouseOverHighlight.Simple)
                {
                    this.m_fill.m_color = ChartTools.PrepareMouseOverColorStatic(this.m_fill.m_color);
                    this.m_fill.m_colorGradient = ChartTools.PrepareMouseOverColorStatic(this.m_fill.m_colorGradient);
                }
            }

            // Pairs with the CurTransparentPixelsDisable call at the end of the method.
            this.m_lightningChart.m_rd.CurTransparentPixelsEnable(false);

            // Draws border, shadow and background. m_box is passed by reference and is what hit
            // testing and dragging read afterwards.
            this.m_lightningChart.DrawDXRectangleAllocateWindingsAndBgradient(x, y, width, height, 5 + this.m_iBorderWidth, ref this.m_box, this.m_shadow, this.m_iBorderWidth, this.m_colorBorder, this.m_fill);

            // Restore the colors back to normal when
            // not mouse over highlight
            this.m_fill.m_color = backupColorOrigin;
            this.m_fill.m_colorGradient = backupColorRange;

            if (this.m_lightningImage != null && this.m_bmp != null)
            {
                // The gradient is drawn at the box position plus m_scalePoint.
                this.m_lightningChart.m_rd.DirectImageRender(this.m_lightningImage, x + this.m_scalePoint.X, y + this.m_scalePoint.Y, this.m_bmp.Width - 1, this.m_bmp.Height - 1);
            }

            // Labels are centred on their points. Null or empty ones, such as most Radar stops
            // without a handler, are skipped.
            for (int i = 0; i < this.m_textLabels.Count; i++)
            {
                if (this.m_textLabels[i] != null && 0 < this.m_textLabels[i].Length)
                {
                    Point pnt = (Point)this.m_textPoints[i];
                    this.m_lightningChart.m_rd.DirectTextDraw(this.m_textLabels[i], new PointFloat(x + pnt.X, y + pnt.Y), this.m_fontValue, this.m_colorValue, Alignment.Center, Alignment.Center);
                }
            }

            if (this.m_strTitle != null && 0 < this.m_strTitle.Length)
            {
                this.m_lightningChart.m_rd.DirectTextDraw(this.m_strTitle, new PointFloat(x + this.m_textPointTitle.X, y + this.m_textPointTitle.Y), this.m_fontTitle, this.m_colorTitle, Alignment.Far, Alignment.Far);
            }

            if (this.m_strUnits != null && 0 < this.m_strUnits.Length)
            {
                // Units text is centred on its point, like the labels.
                this.m_lightningChart.m_rd.DirectTextDraw(this.m_strUnits, new PointFloat(x + this.m_textPointUnits.X, y + this.m_textPointUnits.Y), this.m_fontUnits, this.m_colorUnits, Alignment.Center, Alignment.Center);
            }

            this.m_lightningChart.m_rd.CurTransparentPixelsDisable(RectangleF.Empty);
        }
        #endregion Draw to screen

        #region Draw to image
        /// <summary>
        /// Draws the box through the GDI+ renderer. It always rebuilds the layout with GDI+ draft
        /// measurement, then disposes the bitmap at the end, so the next DrawDirectX call rebuilds
        /// with renderer measurement.
        /// </summary>
        internal void DrawImage()
        {
            if (this.m_lightningChart == null || this.m_lightningChart.m_viewXY == null || this.m_offset == null || !this.m_bVisible)
            {
                return;
            }

            // Drops the cached bitmap first; MakeScale then also frees the renderer image.
            this.DisposeLightningImage();

            this.MakeScale(new LightningChartUltimate.TextMeasureCallback(this.m_lightningChart.m_gdiRenderer.MeasureStringGDIPlusDraft));

            int width = this.m_rect.Width;
            int height = this.m_rect.Height;

            PointInt pointInt = this.m_lightningChart.GetLocationInt(this.m_position, this.m_offset.m_iX, this.m_offset.m_iY, this.m_iBorderWidth, this.m_shadow, width, height);

            // Anchored placement from the fractions stored by DrawDirectX, e.g. 0.4 of (800 - 50)
            // gives x 300.
            if (this.m_anchoring)
            {
                float x = this.m_percentageLeft * (this.m_lightningChart.m_iDimensionX - this.m_lightningChart.m_viewXY.m_iMarginRight);
                float y = this.m_percentageTop * (this.m_lightningChart.m_iDimensionY - this.m_lightningChart.m_viewXY.m_iMarginBottom);

                // When an anchor value exists, coordinates follow the axes instead: X unless the
                // box sat at a side margin, and Y only when it lay within the vertical range.
                if (!double.IsNaN(this.m_anchorValue.X))
                {
                    AxisX xAxis = this.m_lightningChart.m_viewXY.m_listXAxes[0];
                    AxisY yAxis = this.m_lightningChart.m_viewXY.m_listYAxes[0];

                    if (!this.m_isLeft && !this.m_isRight && xAxis != null)
                    {
                        x = xAxis.ValueToCoord(this.m_anchorValue.X);
                    }

                    if (this.m_isTop && yAxis != null)
                    {
                        y = yAxis.ValueToCoord(this.m_anchorValue.Y);
                    }
                }

                // Fractional pixel results are truncated toward zero.
                pointInt = new PointInt((int)x, (int)y);
            }

            int x2 = pointInt.X;
            int y2 = pointInt.Y;

            // Temporarily change the fill for
            // mouse over highlight
            Color backupColorOrigin = this.m_fill.m_color;
            Color backupColorRange = this.m_fill.m_colorGradient;
            if (this.m_lastmove != LastMouse.NotOn)
            {
                if (this.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    this.m_lightningChart.m_iBlingCounter++;

                    // Same highlight handling as in DrawDirectX, restored after the box is drawn.
                    this.m_fill.m_color = ChartTools.CalcGradient(this.m_fill.m_color, this.m_lightningChart.m_blinkInterval, 50);
                }
                else if (this.m_mouseHighlight == MouseOverHighlight.Simple)
                {
                    this.m_fill.m_color = ChartTools.PrepareMouseOverColorStatic(this.m_fill.m_color);
                    this.m_fill.m_colorGradient = ChartTools.PrepareMouseOverColorStatic(this.m_fill.m_colorGradient);
                }
            }

            this.m_lightningChart.DrawRectangleCS(x2, y2, width, height, 5 + this.m_iBorderWidth, ref this.m_box, this.m_shadow, this.m_iBorderWidth, this.m_colorBorder, this.m_fill);

            // Restore the colors back to normal when
            // not mouse over highlight
            this.m_fill.m_color = backupColorOrigin;
            this.m_fill.m_colorGradient = backupColorRange;

            // The bitmap is drawn at its natural size, at the box position plus m_scalePoint.
            if (this.m_bmp != null)
            {
                this.m_lightningChart.m_gdiRenderer.m_graphics.DrawImage(this.m_bmp, x2 + this.m_scalePoint.X, y2 + this.m_scalePoint.Y);
            }

            // GDI+ DrawString with x and y places the text's upper-left corner at that point.
            SolidBrush brs = new SolidBrush(this.m_colorValue);

            for (int i = 0; i < this.m_textLabels.Count; i++)
            {
                if (this.m_textLabels[i] != null && 0 < this.m_textLabels[i].Length)
                {
                    Point pnt = this.m_textPoints[i];
                    this.m_lightningChart.m_gdiRenderer.m_graphics.DrawString(this.m_textLabels[i], this.m_fontValue, brs, x2 + pnt.X, y2 + pnt.Y);
                }
            }

            #region Title & units
            // Title and units each get a new brush in their own colour.
            brs = new SolidBrush(this.m_colorTitle);
            if (this.m_strTitle != null && 0 < this.m_strTitle.Length)
            {
                this.m_lightningChart.m_gdiRenderer.m_graphics.DrawString(this.m_strTitle, this.m_fontTitle, brs, x2 + this.m_textPointTitle.X, y2 + this.m_textPointTitle.Y);
            }

            brs = new SolidBrush(this.m_colorUnits);
            if (this.m_strUnits != null && 0 < this.m_strUnits.Length)
            {
                this.m_lightningChart.m_gdiRenderer.m_graphics.DrawString(this.m_strUnits, this.m_fontUnits, brs, x2 + this.m_textPointUnits.X, y2 + this.m_textPointUnits.Y);
            }
            #endregion Title & units
            // Disposing the bitmap here makes the next DrawDirectX call rebuild the scale with
            // renderer measurement.
            this.DisposeLightningImage();
        }
        #endregion Draw to image
        #region Mouse over data
        /// <summary>
        /// Gets bool value determining if the mouse is
        /// at a position that belongs to this LegendBox.
        /// </summary>
        /// <param name="x">Position X coordinate.</param>
        /// <param name="y">Position Y coordinate.</param>
        /// <returns>True if the position belongs to
        /// the LegendBox</returns>
        public override bool IsMouseOver(int x, int y)
        {
            // Bounds are inclusive on all sides, so Right (X + Width) and Bottom also count as
            // inside. While m_box is still empty, only the point (0, 0) matches.
            return x >= this.m_box.X && x <= this.m_box.Right && y >= this.m_box.Y && y <= this.m_box.Bottom;
        }
        #endregion
        #region Item drag
        /// <summary>
        /// Sets current position to drag start data.
        /// </summary>
        protected override void SetItemDragStartPosition()
        {
            // The drag starts from the top-left of the last drawn box. Offsets are zeroed, so the
            // first anchored draw keeps the box where it was.
            this.m_dragStartOffsetX = this.m_box.Location.X;
            this.m_dragStartOffsetY = this.m_box.Location.Y;
            this.m_dragOffsetX = 0;
            this.m_dragOffsetY = 0;
        }

        /// <summary>
        /// Gets drag offsets from drag start data.
        /// </summary>
        /// <param name="x">Current X coordinate.</param>
        /// <param name="y">Current Y coordinate.</param>
        protected override void SetItemDragPosition(int x, int y)
        {
            // x and y are only a fallback anchor, used when no chart or no axes are available;
            // otherwise the anchor comes from the box's top-left in axis units.
            double valueAnchorX = x;
            double valueAnchorY = y;

            // From here on, both draw methods place the box by anchor data instead of Position and
            // Offset.
            this.m_anchoring = true;

            if (this.m_lightningChart != null)
            {
                // Axes bound for anchoring take priority. For an XY chart, the first X and Y axes
                // fill in when they are null.
                AxisX xAxis = this.m_autoBindAxisXAnchoring;
                AxisY yAxis = this.m_autoBindAxisYAnchoring;
                if (this.m_lightningChart.m_chartType == ChartType.XY)
                {
                    ViewXY viewXY = this.m_lightningChart.m_viewXY;

                    if (xAxis == null)
                    {
                        xAxis = viewXY.m_listXAxes[0];
                    }
                    if (yAxis == null)
                    {
                        yAxis = viewXY.m_listYAxes[0];
                    }
                }

                if (xAxis != null && yAxis != null)
                {
                    xAxis.CoordToValue(this.m_box.X, out valueAnchorX, false);
                    yAxis.CoordToValue(this.m_box.Y, out valueAnchorY);
                }
            }

            // In the fallback case the stored anchor is in pixels rather than axis units.
            this.m_anchorValue = new PointDouble2D(valueAnchorX, valueAnchorY);
        }
        #endregion
        /// <summary>
        /// Dispose the scale bitmap.
        /// </summary>
        internal void DisposeLightningImage()
        {
            // Disposes only the GDI+ bitmap, not the renderer image. A null bitmap is what makes
            // DrawDirectX rebuild.
            if (this.m_bmp != null)
            {
                this.m_bmp.Dispose();
                this.m_bmp = null;
            }
        }
        /// <summary>
        /// Dispose the TransientDrawingResources.
        /// </summary>
        private void DisposeTransientDrawingResources()
        {
            // Frees the renderer image through the renderer when one is available; otherwise the
            // image disposes itself.
            if (this.m_lightningImage != null)
            {
                if (this.m_lightningChart != null && this.m_lightningChart.m_rd != null)
                {
                    this.m_lightningChart.m_rd.DirectImageFreeMemory(this.m_lightningImage);
                    this.m_lightningImage = null;
                }
                else
                {
                    this.m_lightningImage.Dispose();
                }
            }
        }

        #region Deserializing
        /// <summary>
        /// Invoked after deserializing completed.
        /// </summary>
        /// <param name="context">Deserialization context.</param>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            // Passing this box as owner leaves m_fenteToOptions unchanged. Because it is not
            // serialized, it stays null until another owner calls SetSubNodeOwners.
            this.SetSubNodeOwners(this);
        }
        #endregion Deserializing
        #endregion Private methods

        #region Child node property changed

        /// <summary>
        /// Method to be known by subordinated nodes,
        /// in order to invoke them for their child nodes,
        /// if any exist. The method must set the owner node
        /// for all subordinated child nodes.
        /// </summary>
        /// <param name="relayer">The top node which
        /// should be reseted in Painter, actually
        /// the node which is the owner on the closest
        /// level to the ChartPanel.</param>
        /// <param name="source">Owner node of this node,
        /// which has called the method.</param>
        /// <param name="flags">Flags. Notes target for 
        /// clearences.</param>
        /// <param name="param">New value, if the method is
        /// invoked by an IChartItemGroup item.</param>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Every change drops the cached bitmap, so the next DirectX draw rebuilds the layout;
            // the change is then passed unchanged to the owner, if any.
            this.DisposeLightningImage();
            if (this.m_ownerNode != null)
            {
                this.m_ownerNode.ChildPropertyChanged(relayer, source, flags, param);
            }
        }
        /// <summary>
        /// Method to set owners for the sub ordinated nodes.
        /// </summary>
        /// <param name="ownerNode">The owner node.</param>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool result = base.SetSubNodeOwners(ownerNode);

            // Stores the owner as options only when it differs and is not this node itself. When
            // the owner is not FenteToOptions, m_fenteToOptions becomes null.
            if ((object)this.m_fenteToOptions != (object)ownerNode && (object)ownerNode != (object)this)
            {
                this.m_fenteToOptions = ownerNode as FenteToOptions;
                result = true;
            }

            // The shadow is owned by this box, and its result is OR-ed in, so a change there is
            // also reported.
            if (this.m_shadow != null)
            {
                result |= this.m_shadow.SetSubNodeOwners(this);
            }

            return result;
        }
        #endregion Child node property changed
        /// <summary>
        /// Method known by the node.
        /// </summary>
        /// <returns>Returns tostring value specific
        /// for each node.</returns>
        public override string ToString()
        {
            return "";
        }
    }
}
