/*
 * Builds a waterfall view from a surface data grid. Each step along the grid's first dimension
 * joins the next one as a strip, and the data is paired with a flat copy placed at BaseLevel. GHC
 * rebuilds the drawing data: it gets normals for the real grid and for the flat copy through the
 * owning View3D, then passes both, together with colors, wireframe settings and buffers, to
 * MakeWaterfallSeriesDrawData3D. PHC, QHC, SHC and VHC turn the chosen wireframe and contour
 * styles into the yes/no switches used there. Each property setter stores its value and then calls
 * WEC with a flag naming the kind of change.
 */
using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Series3D
{
	#region Waterfall Series 3D

	/// <summary>
	///  Waterfall series. Shows multiple waterfall areas stacked Z direction. As a specialty, the strips can be freely bent, in X and Z directions.
	/// </summary>
	[Serializable]
	[System.ComponentModel.Description("Waterfall series. Shows multiple waterfall areas stacked Z direction. As a specialty, the strips can be freely bent, in X and Z directions.")]
	public class WaterfallSeries3D : SurfaceSeries3DBase
	{
		#region Fields

		/// <summary>
		/// The Y value given to every point of the flat copy built in GHC.
		/// </summary>
		internal double m_dBaseLevel = 0;		// Y value of base level.
		internal WaterfallContourLineType m_contourLineStyle = WaterfallContourLineType.FastColorZones;
		internal WaterfallWireframeType m_wireframeStyle = WaterfallWireframeType.WireframePalettedByY;
		#endregion

		#region Constructors and destructor

		/// <summary>
		/// Creates the series with no owner and all three axes bound to the primary axes.
		/// </summary>
		public WaterfallSeries3D() : base(null, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary)
		{
		}

		public WaterfallSeries3D(Arction.WinForms.Charting.Views.View3D.View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
			: base(owner, xAxis, yAxis, zAxis)
		{
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#endregion

		#region Overrides and virtuals

		protected override void CreatePalette()
		{
			base.CreatePalette();
			// Replaces the base palette type with a gradient after the base has created it.
			m_palette.m_type = PaletteType.Gradient;
		}

		protected override void CreateTitle()
		{
			base.CreateTitle();
			m_title.m_strTitleText = "Waterfall";
		}

		protected override void CreateWireframeOffset()
		{
			base.CreateWireframeOffset();
			// Sets the default wireframe offset to (0, 0, -0.1), which GHC passes to the renderer
			// as a vector.
			m_wireframeOffset.SetValues(0, 0, -0.1f);
		}

		/// <summary>
		/// Return true if current type of wireframe needs normal vectors.
		/// </summary>
		internal override bool PHC()
		{
			// True for the four plain and colored wireframe styles; any other style gives false.
			if (m_wireframeStyle == WaterfallWireframeType.Wireframe ||
				m_wireframeStyle == WaterfallWireframeType.WireframePalettedByY ||
				m_wireframeStyle == WaterfallWireframeType.WireframeSourcePointColored ||
				m_wireframeStyle == WaterfallWireframeType.WireframePalettedByValue
				)
				return true;
			else
				return false;
		}

		/// <summary>
		/// True only for the source-point-colored wireframe style.
		/// </summary>
		internal override bool QHC()
		{
			if (m_wireframeStyle == WaterfallWireframeType.WireframeSourcePointColored)
				return true;
			else
				return false;
		}

		/// <summary>
		/// True for both fast zone contour types, and VHC below narrows this to the paletted one.
		/// </summary>
		internal override bool SHC()
		{
			return m_contourLineStyle == WaterfallContourLineType.FastColorZones ||
				m_contourLineStyle == WaterfallContourLineType.FastPalettedZones;
		}

		internal override bool VHC()
		{
			return m_contourLineStyle == WaterfallContourLineType.FastPalettedZones;
		}

		/// <summary>
		/// Update drawing data.
		/// </summary>
		internal override void GHC()
		{
			// Runs before every check, so each early return below leaves the old buffers released
			// and nothing new built.
			DisposeStaticBuffers(true, true, true);

			if (O == null)
				return;

			// If any of ZY, AZ or BZ is null, YEC(M) is called before building.
			if (ZY == null || AZ == null || BZ == null)
				YEC(M);

			// Both dimensions of the grid must be non-empty, or nothing is drawn.
			if (m_data == null || m_data.GetLength(0) == 0 || m_data.GetLength(1) == 0)
				return;

			int iCountX = 0, iCountY = 0;

			// The first dimension counts along X and the second along Y; for example a 5 by 20
			// grid gives 4 strips of 20 points each.
			iCountX = m_data.GetLength(0);
			iCountY = m_data.GetLength(1);
			m_bMinMaxCalculated = false;

			// Triangle strip count = iCountX-1.

			// How many strips we have.
			int iStripCount = (iCountX - 1);

			// A grid with one X column gives 0 strips, so it builds nothing.
			if (iStripCount < 1)
				return;

			// Array for normal vectors.
			Arction.WinForms.Charting.Views.View3D.View3D view3D = M as Arction.WinForms.Charting.Views.View3D.View3D;
			SharpDX.Vector3[][] normals = view3D.YUD(m_data, this);

			// Flat bottom.
			SurfacePoint[,] surfaceData2 = new SurfacePoint[iCountX, iCountY];
			// Keeps each point's own Y and its color as an ARGB integer for per-point coloring.
			Arction.RenderingDefinitions.PointDouble3DColored[,] coloredPoints = new Arction.RenderingDefinitions.PointDouble3DColored[iCountX, iCountY];
			// Calculate flat points with given Y level.
			for (int j = 0; j < iCountY; j++)
			{
				for (int i = 0; i < iCountX; i++)
				{
					SurfacePoint sPt = m_data[i, j];
					surfaceData2[i, j].X = sPt.X;
					// Only Y is replaced by BaseLevel; X and Z are kept, so the flat copy lies
					// under the data.
					surfaceData2[i, j].Y = m_dBaseLevel;
					surfaceData2[i, j].Z = sPt.Z;


					coloredPoints[i, j].X = sPt.X;
					coloredPoints[i, j].Y = sPt.Y;
					coloredPoints[i, j].Z = sPt.Z;
					coloredPoints[i, j].Color = sPt.Color.ToArgb();
				}
			}

			SharpDX.Vector3[][] flatNormals;
			flatNormals = view3D.YUD(surfaceData2, this);

			SharpDX.Vector3 wireOffset = new SharpDX.Vector3(m_wireframeOffset.m_fX, m_wireframeOffset.m_fY, m_wireframeOffset.m_fZ);

            // Buffers are passed by reference so the renderer can fill them.
            O.m_rd.MakeWaterfallSeriesDrawData3D(ref TMB, ref ANB, ref UMB,
				(Arction.RenderingEngine.RenderingEngineBase.SurfaceFillStyle)m_fillStyle, m_wireframeStyle,
				PHC(), QHC(),
				m_lineStyleWireframe.m_color.ToArgb(), m_lineStyleWireframe.m_fWidth, m_lineStyleWireframe.m_enumPattern, m_lineStyleWireframe.m_iPatternScale,
				wireOffset,
				m_lineStyleWireframe.m_enumLineOptimization,
				iStripCount, iCountY,
                ref normals, ref flatNormals, ref coloredPoints, m_dBaseLevel,
				m_baseColor.ToArgb(), ENB,
				m_bSuppressLighting,
                ref YMB, ref ZMB, ref DNB
				
				);

			IZ = false;

			return;
		}
		public override string ToString()
		{
			// Returns an empty string rather than a description of the series.
			return "";
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Face side that is being lit.
        /// </summary>
        [System.ComponentModel.DefaultValue(LightedSide.Front)]
		[System.ComponentModel.Description("Face side which is being lit.")]
		public LightedSide LightedSurface
		{
			get
			{
				// ENB true means the front side is lit; false means the back side.
				if (ENB == false)
					return LightedSide.Back;
				else
					return LightedSide.Front;
			}

			set
			{
				// Any value other than Front stores false, so it reads back as Back.
				ENB = value == LightedSide.Front;
				WEC(this, this, SeriesPropertyFlags.ShadingStyle, "");
			}
		}

		/// <summary>
		/// Base level.
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(double), "0")]
		[System.ComponentModel.Description("Base level (Y value).")]
		public double BaseLevel
		{
			get
			{
				return m_dBaseLevel;
			}

			set
			{
				m_dBaseLevel = value;
				// A base level change is reported with the ShadingStyle flag.
				WEC(this, this, SeriesPropertyFlags.ShadingStyle, "");
			}
		}

		[System.ComponentModel.Description("Contour line type.")]
		[System.ComponentModel.DefaultValue(WaterfallContourLineType.FastColorZones)]
		public WaterfallContourLineType ContourLineType
		{
			get
			{
				return m_contourLineStyle;
			}
			set
			{
				m_contourLineStyle = value;
				// Contour changes are reported with the WireframeStyle flag, the same flag as the
				// wireframe type.
				WEC(this, this, SeriesPropertyFlags.WireframeStyle, "");
			}
		}

		[System.ComponentModel.DefaultValue(WaterfallWireframeType.WireframePalettedByY)]
		[System.ComponentModel.Description("Wireframe style.")]
		public WaterfallWireframeType WireframeType
		{
			get { return m_wireframeStyle; }
			set
			{
				m_wireframeStyle = value;
				WEC(this, this, SeriesPropertyFlags.WireframeStyle, "");
			}
		}
		/// <summary>
		/// The manner in which surfaces are filled, in relation to color intensity
		/// </summary>
		[System.ComponentModel.Description("Surface fill.")]
		public IntensityFillStyle Fill
		{
			// m_fillStyle is stored in another form and converted by WCE in both directions.
			get { return SurfaceSeries3DBase.WCE(m_fillStyle); }
			set
			{
				m_fillStyle = SurfaceSeries3DBase.WCE(value);
				WEC(this, this, SeriesPropertyFlags.FillStyle, "");
			}
		}
		#endregion
	}
	#endregion
}
