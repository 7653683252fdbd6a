/*
 * Holds the appearance settings for the scale drawn in a surface legend box: its size in two
 * dimensions, border color and width, grid spacing, title position and visibility. Each setter
 * stores the value without range checks and then calls WEC. Every setter except the border color
 * passes ViewChange.VisualObjectSizeOrLocation; the border color passes ViewChange.Render. The WEC
 * call happens even when the value did not change.
 */
using System.ComponentModel;
using System.Drawing;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting.Views
{
	/// <summary>
	/// Defines how a Surface based LegendBox is displayed graphically.
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[System.Serializable()]
	[Description("LegendBox shows the series names and drawing styles in a box.")]
	public class LegendBoxSurfaces
		: ChartNode
	{
		#region Members

		/// <summary>
		/// These defaults match the DefaultValue attributes below: a 200 by 40 pixel scale with a 1
		/// pixel black border. The grid defaults to 4 by 4 pixels, but SizeGrid has no DefaultValue
		/// attribute.
		/// </summary>
		internal int m_iScaleSizeDim1 = 200;
		internal int m_iScaleSizeDim2 = 40;
		internal Color m_scaleBorderColor = Color.Black;
		internal int m_iScaleBorderWidth = 1;
		internal Size m_sizeGrid = new Size(4, 4);
		internal SurfaceLegendBoxTitlePosition m_surfaceScaleTitlePosition = SurfaceLegendBoxTitlePosition.Top;
		internal bool m_bVisible = true;

		#endregion

		#region Constructor / Destructor
	
        public LegendBoxSurfaces()
		{
		}

        /// <summary>
        /// Passes legendBox to the ChartNode base constructor; the parameterless form calls the
        /// base without it.
        /// </summary>
        public LegendBoxSurfaces(LegendBoxBase legendBox)
			: base(legendBox)
		{
		}

		protected override void Dispose(bool disposing)
		{
			// Base.
			base.Dispose(disposing);
		}

		#endregion

		public override string ToString()
		{
			return "";
		}

		#region Properties


		[DefaultValue(typeof(int), "200")]
		[Description("Scale size in pixels, primary dimension")]
		public int ScaleSizeDim1
		{
			get
			{
				return m_iScaleSizeDim1;
			}
			set
			{
				m_iScaleSizeDim1 = value;
				WEC(this, this, ViewChange.VisualObjectSizeOrLocation, "");
			}
		}

		[DefaultValue(typeof(int), "40")]
		[Description("Scale size in pixels, secondary dimension")]
		public int ScaleSizeDim2
		{
			get
			{
				return m_iScaleSizeDim2;
			}
			set
			{
				m_iScaleSizeDim2 = value;
				WEC(this, this, ViewChange.VisualObjectSizeOrLocation, "");
			}
		}


		[DefaultValue(typeof(Color), "Black")]
		[Description("Scale border color")]
		public Color ScaleBorderColor
		{
			get
			{
				return m_scaleBorderColor;
			}
			set
			{
				m_scaleBorderColor = value;
				WEC(this, this, ViewChange.Render, "");
			}
		}

		/// <summary>
		/// The border width is sent as a size or location change, not as a render-only change like
		/// ScaleBorderColor.
		/// </summary>
		[DefaultValue(typeof(int), "1")]
		[Description("Scale border width")]
		public int ScaleBorderWidth
		{
			get
			{
				return m_iScaleBorderWidth;
			}
			set
			{
				m_iScaleBorderWidth = value;
				WEC(this, this, ViewChange.VisualObjectSizeOrLocation, "");
			}
		}


		[Description("Scale grid size in pixels.")]
		public Size SizeGrid
		{
			get
			{
				return m_sizeGrid;
			}
			set
			{
				m_sizeGrid = value;
				WEC(this, this, ViewChange.VisualObjectSizeOrLocation, "");
			}
		}




		[Description("Scale title position.")]
		[DefaultValue(typeof(SurfaceLegendBoxTitlePosition), "Top")]
		public SurfaceLegendBoxTitlePosition TitlePosition
		{
			get
			{
				return m_surfaceScaleTitlePosition;
			}
			set
			{
				m_surfaceScaleTitlePosition = value;
				WEC(this, this, ViewChange.VisualObjectSizeOrLocation, "");
			}
		}

		/// <summary>
		/// Hiding or showing the scale is also sent as a size or location change.
		/// </summary>
		[Description("Show/hide scale.")]
		[DefaultValue(typeof(bool), "true")]
		public bool Visible
		{
			get
			{
				return m_bVisible;
			}
			set
			{
				m_bVisible = value;
				WEC(this, this, ViewChange.VisualObjectSizeOrLocation, "");
			}
		}

		#endregion
	}
}
