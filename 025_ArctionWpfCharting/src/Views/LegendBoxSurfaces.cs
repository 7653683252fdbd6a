/*
 * Holds the sizing and styling settings of a surface legend box scale: its two pixel dimensions,
 * border colour and width, grid cell size, title position and visibility. Values are kept in
 * System.Drawing types, so colour and size cross to and from the WPF Color and Size types only in
 * the public property accessors. Each setter stores the field first and then reports itself
 * through PerformAction. Settings that change the scale's geometry (sizes, border width, title
 * position, visibility) are reported as LayoutModified, while colour and grid size are reported as
 * PropertyModified.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

using Drawing = System.Drawing;

namespace Arction.Wpf.Charting.Views
{
    /// <summary>
    /// Class that has all styling properties of a scale.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("LegendBox shows the series names and drawing styles in a box.")]
    public class LegendBoxSurfaces : ChartNode
    {
        #region fields

        /// <summary>
        /// Primary dimension of the scale in pixels; the default of 200 matches the DefaultValue on
        /// ScaleSizeDim1.
        /// </summary>
        internal Int32 m_iScaleSizeDim1 = 200;
        /// <summary>
        /// Secondary dimension of the scale in pixels; the default of 40 matches the DefaultValue
        /// on ScaleSizeDim2.
        /// </summary>
        internal Int32 m_iScaleSizeDim2 = 40;
        /// <summary>
        /// Stored as a System.Drawing colour and converted to the current platform's colour only
        /// when ScaleBorderColor is read.
        /// </summary>
        internal Drawing.Color m_scaleBorderColor = Drawing.Color.Black;
        internal Int32 m_iScaleBorderWidth = 1;
        // Written from its callers (011's legend scale drawing): the scale border colour as the engine takes it.
        internal Arction.RenderingDefinitions.ColorRD cjkoj
        {
            // Returns the stored System.Drawing colour as ColorRD; this compiles only because a
            // conversion from System.Drawing.Color to ColorRD exists.
            get { return m_scaleBorderColor; }
        }
        /// <summary>
        /// Grid cell size in pixels, 4 by 4 by default; SizeGrid exposes it as a WPF Size.
        /// </summary>
        internal Drawing.Size m_sizeGrid = new Drawing.Size(4, 4);
        internal SurfaceLegendBoxTitlePosition m_surfaceScaleTitlePosition = SurfaceLegendBoxTitlePosition.Top;
        /// <summary>
        /// Visibility is reported as a layout change, because showing or hiding the scale changes
        /// the space the legend box needs.
        /// </summary>
        internal Boolean m_bVisible = true;

        #endregion fields

        #region ctor
        /// <summary>
        /// Create a new empty legendbox scale
        /// </summary>
        public LegendBoxSurfaces()
        {
        }

        /// <summary>
        /// Create a new empty scale.</summary>
        /// <param name="legendBox">
        /// Reference to legendbox from where the scale can access viewxy to for font rasterization. </param>
        public LegendBoxSurfaces(LegendBoxBase legendBox) : base(legendBox)
        {
        }

        #endregion ctor

        #region dispose

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion dispose

        #region general methods
        /// <summary>
        /// Returns an empty string, so property editors that show ToString display no summary text
        /// for this node.
        /// </summary>
        public override String ToString()
        {
            return "";
        }
        #endregion general methods

        #region properties

        /// <summary>
        /// Primary scale size.</summary>
[Description("Scale size in pixels, primary dimension")]
[DefaultValue(200)]
        public Int32 ScaleSizeDim1
        {
            get
            {
                return this.m_iScaleSizeDim1;
            }
            set
            {
                this.m_iScaleSizeDim1 = value;
                // LayoutModified is used because a new scale size changes the legend box's
                // measured area, not only how it is painted.
                PerformAction(this, this, ChartModificationFlags.LayoutModified, "");
            }
        }

        /// <summary>
        /// Secondary scale size.</summary>
 [Description("Scale size in pixels, secondary dimension")]
[DefaultValue(40)]
        public Int32 ScaleSizeDim2
        {
            get
            {
                return this.m_iScaleSizeDim2;
            }
            set
            {
                this.m_iScaleSizeDim2 = value;
                PerformAction(this, this, ChartModificationFlags.LayoutModified, "");
            }
        }

 [Description("Scale border color")]
[DefaultValue(typeof(Color), "Black")]
        public Color ScaleBorderColor
        {
            get
            {
                // The getter converts on every read, so callers receive a new WPF Color value
                // rather than the stored field.
                return this.m_scaleBorderColor.ToCurrentPlat();
            }
            set
            {
                // The WPF colour is converted back to System.Drawing before it is stored, so the
                // field stays in the drawing format.
                this.m_scaleBorderColor = value.ToWinFormsColor();
                // A colour change leaves the layout as it is, so only PropertyModified is
                // reported.
                PerformAction(this, this, ChartModificationFlags.PropertyModified, "");
            }
        }

[Description("Scale border width")]
[DefaultValue(1)]
        public Int32 ScaleBorderWidth
        {
            get
            {
                return this.m_iScaleBorderWidth;
            }
            set
            {
                this.m_iScaleBorderWidth = value;
                // LayoutModified is reported because a wider border takes more room around the
                // scale.
                PerformAction(this, this, ChartModificationFlags.LayoutModified, "");
            }
        }

 [Description("Scale grid size in pixels.")]
        public Size SizeGrid
        {
            get
            {
                return this.m_sizeGrid.ToWpfSize();
            }
            set
            {
                // Converted with ToWinFormsSize before storing; a grid size change is reported
                // only as a property change, not a layout change.
                this.m_sizeGrid = value.ToWinFormsSize();
                PerformAction(this, this, ChartModificationFlags.PropertyModified, "");
            }
        }

[Description("Scale title position.")]
[DefaultValue(SurfaceLegendBoxTitlePosition.Top)]
        public SurfaceLegendBoxTitlePosition TitlePosition
        {
            get
            {
                return this.m_surfaceScaleTitlePosition;
            }
            set
            {
                this.m_surfaceScaleTitlePosition = value;
                // Moving the title between positions changes where the scale and its title sit, so
                // the layout is reported as modified.
                PerformAction(this, this, ChartModificationFlags.LayoutModified, "");
            }
        }

 [Description("Show/hide scale.")]
[DefaultValue(true)]
        public Boolean Visible
        {
            get
            {
                return this.m_bVisible;
            }
            set
            {
                this.m_bVisible = value;
                PerformAction(this, this, ChartModificationFlags.LayoutModified, "");
            }
        }
        #endregion
    }
}
