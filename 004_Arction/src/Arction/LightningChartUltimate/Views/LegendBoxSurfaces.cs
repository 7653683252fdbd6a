/*
 * Holds the settings for a legend box scale used with surfaces: two pixel dimensions, border color
 * and width, grid cell size and title position. Each setter stores the value as given, with no
 * range check, and then calls ChildPropertyChanged(this, this, 0, ""). The getters return the
 * stored fields unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Styling;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Views;

namespace Arction.LightningChartUltimate.Views
{
    //
    // Legend box styling class.
    //
    /// <summary>
    /// Legend box shows the series names and drawing styles in a box.
    /// </summary>
    [Description("Legend box shows the series names and drawing styles in a box.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Serializable]
    public class LegendBoxSurfaces : ChartNode
    {

        /// <summary>
        /// Defaults of 200 and 40 pixels match the DefaultValue attributes on ScaleSizeDim1 and
        /// ScaleSizeDim2.
        /// </summary>
        internal int m_iScaleSizeDim1 = 200;
        internal int m_iScaleSizeDim2 = 40;

        internal Color m_scaleBorderColor = Color.Black;
        internal int m_iScaleBorderWidth = 1;


        /// <summary>
        /// 4 by 4 pixels until SizeGrid is assigned.
        /// </summary>
        internal Size m_sizeGrid = new Size(4, 4);


        /// <summary>
        /// Top by default, matching the DefaultValue attribute on TitlePosition.
        /// </summary>
        internal SurfaceLegendBoxTitlePosition m_surfaceScaleTitlePosition = SurfaceLegendBoxTitlePosition.Top;


        #region constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public LegendBoxSurfaces() 
        {
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="legendBox">Owner LegendBox. If null, defaults are used.</param>
        public LegendBoxSurfaces(LegendBoxBase legendBox)
            : base(legendBox)
        {
        }

        #endregion constructors

        #region public methods

        /// <summary> 
        /// Get string representation. 
        /// </summary> 
        /// <returns>String representation.</returns> 
        public override string ToString()
        {
            // Always an empty string, whatever the settings hold.
            return "";
        }

        #endregion public methods


        #region public properties

        /// <summary>
        /// Scale size in pixels, primary dimension
        /// </summary>
        [Description("Scale size in pixels, primary dimension")]
        [DefaultValue(200)]
        public int ScaleSizeDim1
        {
            get
            {
                return m_iScaleSizeDim1;
            }
            set
            {
                // Stored as given; zero or negative sizes are not rejected here.
                m_iScaleSizeDim1 = value;
                // The same notification call follows the store in every setter of this class, with
                // identical arguments.
                ChildPropertyChanged(this, this, 0, "");
            }
        }


        /// <summary>
        /// Scale size in pixels, secondary dimension
        /// </summary>
        [Description("Scale size in pixels, secondary dimension")]
        [DefaultValue(40)]
        public int ScaleSizeDim2
        {
            get
            {
                return m_iScaleSizeDim2;
            }
            set
            {
                // Not checked against ScaleSizeDim1, so either dimension may be the larger.
                m_iScaleSizeDim2 = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }


        /// <summary>
        /// Scale border color
        /// </summary>
        [Description("Scale border color")]
        [DefaultValue(typeof(Color), "Black")]
        public Color ScaleBorderColor
        {
            get
            {
                return m_scaleBorderColor;
            }
            set
            {
                // Any Color is accepted, including fully transparent ones.
                m_scaleBorderColor = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }


        /// <summary>
        /// Scale border width
        /// </summary>
        [Description("Scale border width")]
        [DefaultValue(1)]
        public int ScaleBorderWidth
        {
            get
            {
                return m_iScaleBorderWidth;
            }
            set
            {
                // Any integer is accepted, including zero or negative widths.
                m_iScaleBorderWidth = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }


        /// <summary>
        /// Scale grid size in pixels.
        /// </summary>
        [Description("Scale grid size in pixels.")]
        public Size SizeGrid
        {
            get
            {
                return m_sizeGrid;
            }
            set
            {
                // Size is a struct, so this holds a copy; changing a Size read from the getter has
                // no effect until it is assigned back, which also triggers the notification.
                m_sizeGrid = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }


        /// <summary>
        /// Scale title position.
        /// </summary>
        [Description("Scale title position.")]
        [DefaultValue(SurfaceLegendBoxTitlePosition.Top)]
        public SurfaceLegendBoxTitlePosition TitlePosition
        {
            get
            {
                return m_surfaceScaleTitlePosition;
            }
            set
            {
                // The enum value is stored without checking that it is a defined member.
                m_surfaceScaleTitlePosition = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        #endregion public properties
    }
}
