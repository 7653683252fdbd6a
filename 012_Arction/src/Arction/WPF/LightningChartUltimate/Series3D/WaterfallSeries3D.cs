using System;
using System.Windows;
using System.Drawing;
using System.ComponentModel;
using SharpDX;
using Arction.Wpf.Charting.Internal;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.View3D;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Series3D
{
	/// <summary>
	/// Waterfall series. Shows multiple waterfall areas stacked in Z direction, each strip reaching down to the base level.
	/// This series uses a gradient palette by default.
	/// </summary>
	[Description("Waterfall series. Shows multiple waterfall areas stacked Z direction. As a specialty, the strips can be freely bent, in X and Z directions.")]
	[Serializable]
	public partial class WaterfallSeries3D : SurfaceSeries3DBase
	{
		internal double m_dBaseLevel;
		internal ContourLineType3D m_contourLineStyle = ContourLineType3D.FastColorZones;
		internal WaterfallWireframeType m_wireframeStyle = WaterfallWireframeType.WireframePalettedByY;
		public WaterfallSeries3D() : base(null, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary)
		{
			this.Construct();
		}
		public WaterfallSeries3D(Arction.Wpf.Charting.Views.View3D.View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis) : base(owner, xAxis, yAxis, zAxis)
		{
			this.Construct();
		}

		#region " Dependency Properties Register"

		public static readonly System.Windows.DependencyProperty LightedSurfaceProperty =
			System.Windows.DependencyProperty.Register("LightedSurface",typeof(LightedSide),typeof(WaterfallSeries3D),
			new System.Windows.PropertyMetadata(LightedSide.Front, LightedSurfaceChanged
			));
		public static readonly System.Windows.DependencyProperty BaseLevelProperty =
			System.Windows.DependencyProperty.Register("BaseLevel",typeof(double),typeof(WaterfallSeries3D),
			new System.Windows.PropertyMetadata((double)0, BaseLevelChanged
			));
		public static readonly System.Windows.DependencyProperty ContourLineTypeProperty =
			System.Windows.DependencyProperty.Register("ContourLineType",typeof(WaterfallContourLineType),typeof(WaterfallSeries3D),
			new System.Windows.PropertyMetadata(WaterfallContourLineType.FastColorZones, ContourLineTypeChanged
			));
		public static readonly System.Windows.DependencyProperty WireframeTypeProperty =
			System.Windows.DependencyProperty.Register("WireframeType",typeof(WaterfallWireframeType),typeof(WaterfallSeries3D),
			new System.Windows.PropertyMetadata(WaterfallWireframeType.WireframePalettedByY, WireframeTypeChanged
			));
		public static readonly System.Windows.DependencyProperty FillProperty =
			System.Windows.DependencyProperty.Register("Fill",typeof(IntensityFillStyle),typeof(WaterfallSeries3D),
			new System.Windows.PropertyMetadata(IntensityFillStyle.Paletted, FillChanged
			));
		#endregion " Dependency Properties Register"
		#region " Destructor"

		~WaterfallSeries3D()
		{
			this.Dispose();
		}
		#endregion " Destructor"

		protected override void CreatePalette()
		{
			base.CreatePalette();
			// set some reasonable defaults for a waterfall series
			m_palette.m_type = PaletteType.Gradient;
			// The field and the dependency property are both set so they stay in step without
			// triggering the change handler.
		}
		protected override void CreateTitle()
		{
			base.CreateTitle();
			m_title.m_strTitleText = "Waterfall";
			m_title.SetCurrentValue(Arction.Wpf.Charting.Titles.TitleBase.TextProperty, m_title.m_strTitleText);
		}
		protected override void CreateWireframeOffset()
		{
			base.CreateWireframeOffset();
			// because the wireframe is placed to the XY surface (almost), offset it a little bit along the Z axis to make
			// it appear over the surface
			m_wireframeOffset.SetValues(0, 0, -0.1f);
		}

		#region " PB etc overridable functions"

		/// <summary>
		/// This function returns true if wireframe is used. Let's use this function to determine
		/// whether the surface has been drawn with any kind of wireframe decoration.
		/// </summary>
		/// <returns></returns>
		internal override bool IPB()
		{
			// Every wireframe style except the ones listed here counts as no wireframe, and the
			// wireframe block in EPB is skipped.
			if(m_wireframeStyle == WaterfallWireframeType.Wireframe ||
				m_wireframeStyle == WaterfallWireframeType.WireframePalettedByY ||
				m_wireframeStyle == WaterfallWireframeType.WireframePalettedByValue ||
				m_wireframeStyle == WaterfallWireframeType.WireframeSourcePointColored)
				return true;
			else
				return false;
		}
		/// <summary>This function returns true if wireframe color takes it source point color.</summary>
		/// <returns></returns>
		internal override bool JPB()
		{
			if(m_wireframeStyle == WaterfallWireframeType.WireframeSourcePointColored)
				return true;
			else
				return false;
		}
		/// <summary>This function returns true if this surface is drawn as colored with contour line.</summary>
		/// <returns></returns>
		internal override bool LPB()
		{
			return (
				m_contourLineStyle == ContourLineType3D.FastColorZones || 
				m_contourLineStyle == ContourLineType3D.FastPalettedZones );
		}
		/// <summary>This function returns true if this surface has paletted contour lines (i.e. termed as "zone draw type")</summary>
		/// <returns></returns>
		internal override bool NPB()
		{
			return (m_contourLineStyle == ContourLineType3D.FastPalettedZones);
		}

		internal override void EPB()
		{
			DisposeStaticBuffers(true, true, true);

			// Without a chart owner there is nowhere to create buffers, so the method leaves after
			// the old buffers have been disposed.
			if(this.B == null)
				return;
			
			// Owners of the sub-nodes are restored before the view is cast and used below.
			if(this.A == null || this.AJ == null || this.ZI == null || this.EL == null)
				this.SetSubNodeOwners(this.B.m_view3D);

			int i = 0;
			int j = 0;
			
			if(m_data == null || m_data.GetLength(0) == 0 || m_data.GetLength(1) == 0)
				return;

			i = m_data.GetLength(0);
			j = m_data.GetLength(1);

			m_bMinMaxCalculated = false;

			// Each strip has i points and so i-1 quads. Every quad is two triangles, six vertices,
			// so a 5-point strip gives 24 vertices and 10 strips give 240.
			int iTrianglesInside = (i-1)*6;
			int iTotalTriangles = (j) * iTrianglesInside;

			int k = i-1;

			// A strip needs at least two points to form a quad. With a single row along the first
			// index nothing is built, and the static buffers disposed above stay empty.
			if(k < 1)
				return;

			Arction.Wpf.Charting.Views.View3D.View3D v3 = A;
			// Normals are indexed as [first data index][second data index], matching m_data.
			Vector3[][] v3Nrm = v3.EAC(m_data, this);
			// create a surface mapping an array of base level points ("bottom surface") and
			// prepare the buffer for that surface too
			SurfacePoint[,] bottomData = new SurfacePoint[i,j];
			for(int iz = 0; iz < j; ++iz)
				for(int iii = 0; iii < i; ++iii)
				{
					bottomData[iii,iz].X = m_data[iii,iz].X;
					bottomData[iii,iz].Y = m_dBaseLevel;
					bottomData[iii,iz].Z = m_data[iii,iz].Z;
				}

			Vector3[][] v3BottomNormals = v3.EAC(bottomData, this);

			// ----- main surface buffer -----
			NL = new global::A.DJ();
			
			NL.A = global::A.EI.A;
			NL.B = new global::A.EE[iTotalTriangles];

			int ibc = 0;	// fill style buffer counter

			SurfacePoint sp111, sp112;
			Vector3 n111, n211;
			n111 = new Vector3();
			n211 = new Vector3();
			Vector3 nu11, nu12;
			nu11 = new Vector3();
			nu12 = new Vector3();

			int iFile11 = this.m_baseColor.ToArgb();
			int c11=0;
			int c12=0;

			bool bFillFromXYZ = this.m_fillStyle == SurfaceFillStyle.FromSurfacePoints;
			bool bWireframeHasKnownSourcePointColors = (m_wireframeStyle == WaterfallWireframeType.WireframeSourcePointColored);

			int [] SourcePointColors = null;
			if(bWireframeHasKnownSourcePointColors)
				SourcePointColors = new int[iTotalTriangles];

			int Index1Compound = 0;
			int Index2Compound = 0;

			// The outer loop walks strips and the inner loop walks quads, so vertex order is
			// strip-major. Both wireframe builders rely on this and step through NL.B six at a
			// time per strip.
			for(int irz = 0; irz < j; ++irz)
				for(int iix = 0; iix < k; ++iix)
				{
					// The first quad of a strip reads its left edge fresh. Later quads reuse the
					// right-edge values of the previous quad, so each point is converted only once
					// per strip.
					if(iix == 0)	// first time. set the initial values
					{
						sp111 = m_data[iix, irz];
						nu12 = v3BottomNormals[iix][irz];
						n111 = v3Nrm[iix][irz];
						Index1Compound = ConversionRoutines.ToArgb(sp111.Color);
						if(bFillFromXYZ)
							c11=Index1Compound;
						else
							c11=iFile11;
					}
					else	// use the last values as "present"
					{
						n111 = n211;
						nu12 = nu11;
						Index1Compound = Index2Compound;
						if(bFillFromXYZ)
							c11=c12;
						else
							c11=iFile11;
					}
					
					sp112 = m_data[iix+1, irz];
					nu11 = v3BottomNormals[iix + 1][irz];
					n211 = v3Nrm[iix + 1][irz];
					Index2Compound = ConversionRoutines.ToArgb(sp112.Color);
					if(bFillFromXYZ)
						c12 = Index2Compound;
					else
						c12 = iFile11;

					// Vertex order per quad is: left bottom, left top, right bottom, then right
					// bottom, left top, right top. The wireframe code reads offsets 0 to 5 in this
					// order.
					NL.B[ibc].G = c11;
					if(bWireframeHasKnownSourcePointColors)
						SourcePointColors[ibc] = Index1Compound;
					NL.B[ibc++].C = nu12;

					NL.B[ibc].G = c11;
					if(bWireframeHasKnownSourcePointColors)
						SourcePointColors[ibc] = Index1Compound;
					NL.B[ibc++].C = n111;

					NL.B[ibc].G = c12;
					if(bWireframeHasKnownSourcePointColors)
						SourcePointColors[ibc] = Index2Compound;
					NL.B[ibc++].C = nu11;

					NL.B[ibc].G = c12;
					if(bWireframeHasKnownSourcePointColors)
						SourcePointColors[ibc] = Index2Compound;
					NL.B[ibc++].C = nu11;

					NL.B[ibc].G = c11;
					if(bWireframeHasKnownSourcePointColors)
						SourcePointColors[ibc] = Index1Compound;
					NL.B[ibc++].C = n111;

					NL.B[ibc].G = c12;
					if(bWireframeHasKnownSourcePointColors)
						SourcePointColors[ibc] = Index2Compound;
					NL.B[ibc++].C = n211;
				} 
			
			// do the lighting for the "upper" surface
			if(!this.m_bSuppressLighting)
			{
				bool bPrimarySideLit = this.m_bPrimarySurfaceSideLit;
				global::A.XF.O(NL.B, bPrimarySideLit);
			}
			// ----- //

			// ==== create a wireframe with a special shape ===
			if(IPB())
			{
				bool bWireframeHasSourceColors = JPB();
				int iWireColor = this.m_lineStyleWireframe.m_color.ToArgb();

				// prepare data offset
				Vector3 vitWireOffset = new Vector3(this.m_wireframeOffset.m_fX, this.m_wireframeOffset.m_fY, this.m_wireframeOffset.m_fZ);

				// check the type of wireframe and alter line style if necessary
				Vector3 vit111, vit112, vit121, vit122, vit211, vit212;
				// Wide or patterned lines need a separate buffer that carries the line style. Thin
				// solid lines use the coloured line-list path below.
				if(this.m_lineStyleWireframe.m_fWidth > 1f || this.m_lineStyleWireframe.m_enumPattern != LinePattern.Solid)
				{
					// let's create another buffer with the line style applied
					OL = new global::A.DJ();
					
					OL.A = global::A.EI.G;
					OL.I = this.m_lineStyleWireframe;

					// -- compute out the final buffer size
					// the outline of each strip is given as pairs of line end points
					int iStepsInside = (k)*3 + 1;
					
					int iWireLength = (j)*iStepsInside;

					OL.J = new Vector3[iWireLength * 2];

					// -- loop through all triangle strips
					ibc = 0;
					for(int iz = 0; iz < j; ++iz)
					{
						for(int iSlice = iz*iTrianglesInside; iSlice < iz*iTrianglesInside + iTrianglesInside; iSlice += 6)
						{
							vit111 = NL.B[iSlice + 0].C;
							vit112 = NL.B[iSlice + 1].C;
							vit121 = NL.B[iSlice + 2].C;
							vit122 = NL.B[iSlice + 3].C;
							vit211 = NL.B[iSlice + 4].C;
							vit212 = NL.B[iSlice + 5].C;

							// The left vertical edge is written only once per strip. Every later
							// quad contributes its top, right and bottom edges.
							if(iSlice == iz*iTrianglesInside)	// first
							{
								OL.J[ibc++] = vit111;
								OL.J[ibc++] = vit112;
							}

							// in and out
							OL.J[ibc++] = vit111;
							OL.J[ibc++] = vit121;

							OL.J[ibc++] = vit211;
							OL.J[ibc++] = vit212;

							OL.J[ibc++] = vit212;
							OL.J[ibc++] = vit122;
						}
					}
				
					// -- add offset to all wireframe points
					for(int ii=0; ii<iWireLength*2; ++ii)
					{
						OL.J[ii].X += vitWireOffset.X;
						OL.J[ii].Y += vitWireOffset.Y;
						OL.J[ii].Z += vitWireOffset.Z;
					}
				}
				else
				{
					// let's follow the contours of the triangles of each "strip"
					OL = new global::A.DJ();
					
					OL.A = global::A.EI.C;

					// -- compute out the final buffer size
					int iStepsInside = (k)*3 + 1;
					
					int iWireLength = (j)*iStepsInside;

					OL.C = new global::A.BE[iWireLength*2];

					// -- loop through all of the triangles
					ibc = 0;
					for(int iz = 0; iz < j; ++iz)
					{
						for(int iSlice = iz*iTrianglesInside; iSlice < iz*iTrianglesInside + iTrianglesInside; iSlice += 6)
						{
							vit111 = NL.B[iSlice + 0].C;
							vit112 = NL.B[iSlice + 1].C;
							vit121 = NL.B[iSlice + 2].C;
							vit122 = NL.B[iSlice + 3].C;
							vit211 = NL.B[iSlice + 4].C;
							vit212 = NL.B[iSlice + 5].C;
							// we have to recreate 2*X,Y,Z points for each directional line
							
							if(iSlice == iz*iTrianglesInside)	// first
							{
								OL.C[ibc].C = vit111.X + vitWireOffset.X;
								OL.C[ibc].F = vit111.Y + vitWireOffset.Y;
								OL.C[ibc].G = vit111.Z + vitWireOffset.Z;
								if(bWireframeHasSourceColors)
									OL.C[ibc].H = SourcePointColors[iSlice];
								else
									OL.C[ibc].H = iWireColor;
								ibc++;

								OL.C[ibc].C = vit112.X + vitWireOffset.X;
								OL.C[ibc].F = vit112.Y + vitWireOffset.Y;
								OL.C[ibc].G = vit112.Z + vitWireOffset.Z;
								if(bWireframeHasSourceColors)
									OL.C[ibc].H = SourcePointColors[iSlice+1];
								else
									OL.C[ibc].H = iWireColor;
								ibc++;
							}

							OL.C[ibc].C = vit111.X + vitWireOffset.X;
							OL.C[ibc].F = vit111.Y + vitWireOffset.Y;
							OL.C[ibc].G = vit111.Z + vitWireOffset.Z;
							if(bWireframeHasSourceColors)
								OL.C[ibc].H = SourcePointColors[iSlice];
							else
								OL.C[ibc].H = iWireColor;
							ibc++;

							OL.C[ibc].C = vit121.X + vitWireOffset.X;
							OL.C[ibc].F = vit121.Y + vitWireOffset.Y;
							OL.C[ibc].G = vit121.Z + vitWireOffset.Z;
							if(bWireframeHasSourceColors)
								OL.C[ibc].H = SourcePointColors[iSlice+2];
							else
								OL.C[ibc].H = iWireColor;
							ibc++;

							OL.C[ibc].C = vit211.X + vitWireOffset.X;
							OL.C[ibc].F = vit211.Y + vitWireOffset.Y;
							OL.C[ibc].G = vit211.Z + vitWireOffset.Z;
							if(bWireframeHasSourceColors)
								OL.C[ibc].H = SourcePointColors[iSlice+4];
							else
								OL.C[ibc].H = iWireColor;
							ibc++;

							OL.C[ibc].C = vit212.X + vitWireOffset.X;
							OL.C[ibc].F = vit212.Y + vitWireOffset.Y;
							OL.C[ibc].G = vit212.Z + vitWireOffset.Z;
							if(bWireframeHasSourceColors)
								OL.C[ibc].H = SourcePointColors[iSlice+5];
							else
								OL.C[ibc].H = iWireColor;
							ibc++;

							OL.C[ibc].C = vit212.X + vitWireOffset.X;
							OL.C[ibc].F = vit212.Y + vitWireOffset.Y;
							OL.C[ibc].G = vit212.Z + vitWireOffset.Z;
							if(bWireframeHasSourceColors)
								OL.C[ibc].H = SourcePointColors[iSlice+5];
							else
								OL.C[ibc].H = iWireColor;
							ibc++;

							OL.C[ibc].C = vit122.X + vitWireOffset.X;
							OL.C[ibc].F = vit122.Y + vitWireOffset.Y;
							OL.C[ibc].G = vit122.Z + vitWireOffset.Z;
							if(bWireframeHasSourceColors)
								OL.C[ibc].H = SourcePointColors[iSlice+3];
							else
								OL.C[ibc].H = iWireColor;
							ibc++;
						}
					}
				}
			}
			// ==== end of wireframe alteration ===

			QL = base.B.m_rd.PK(QL, NL, false);	// create static buffers for the main surface (and the optional wireframe)
			
			// reconfigure the actual draw buffer pointer
			VL = global::A.EI.A;	// normal triangle list
			SL = NL;
			NL = null;	// clear this buffer because it is static and kept by "SL"

			// Cleared once the buffers have been rebuilt.
			SD = false;
		}

		public override string ToString()
		{
			return "";
		}

		#endregion " PB etc overridable functions"

		#region " Dependency property handlers"

		internal static void LightedSurfaceChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			WaterfallSeries3D series = (WaterfallSeries3D)d;
			
			bool litSurfaceIsFront = ((LightedSide)e.NewValue == LightedSide.Front);

			// The early return avoids a rebuild when the value is unchanged. Base level and lit
			// side both change the geometry or lighting, so both pass flag 32.
			if(series.m_bPrimarySurfaceSideLit == litSurfaceIsFront)
				return;

			series.m_bPrimarySurfaceSideLit = litSurfaceIsFront;
			series.FQB(32);
		}
		internal static void BaseLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WaterfallSeries3D series = (WaterfallSeries3D)d;
			
			double dValue = (double)e.NewValue;

			if(series.m_dBaseLevel == dValue)
				return;

			series.m_dBaseLevel = dValue;
			series.FQB(32);
		}
		internal static void ContourLineTypeChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			WaterfallSeries3D series = (WaterfallSeries3D)d;
			
			WaterfallContourLineType dValue = (WaterfallContourLineType)e.NewValue;
			// The contour field is the main control's ContourLineType3D; the two waterfall types map by name.
			ContourLineType3D contourType = dValue == WaterfallContourLineType.FastPalettedZones ? ContourLineType3D.FastPalettedZones : ContourLineType3D.FastColorZones;

			if(series.m_contourLineStyle == contourType)
				return;

			series.m_contourLineStyle = contourType;
			series.FQB(64);
		}
		internal static void WireframeTypeChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			WaterfallSeries3D series = (WaterfallSeries3D)d;

			WaterfallWireframeType dValue = (WaterfallWireframeType)e.NewValue;

			if(series.m_wireframeStyle == dValue)
				return;

			series.m_wireframeStyle = dValue;
			series.FQB(64);
		}
		internal static void FillChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			WaterfallSeries3D series = (WaterfallSeries3D)d;

			// when the fillstyle matches, there's nothing to do
			SurfaceFillStyle value = SurfaceSeries3DBase.ICC((IntensityFillStyle)e.NewValue);

			if(series.m_fillStyle == value)
				return;

			series.m_fillStyle = value;
			// The fill style changes vertex colours. The value 96 passed to FQB here equals 32
			// plus 64, so it covers both of the flag values used by the other handlers.
			series.FQB(96);
		}

		#endregion " Dependency property handlers"

		#region " Publicly accessible dependency properties"

		/// <summary>
		/// Gets or sets surface side which is being lit correctly. This is a dependency property.
		/// </summary>
		[Description("Gets or sets surface side which is being lit correctly. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(LightedSide.Front)]
		public LightedSide LightedSurface
		{
			get 
			{
				return (LightedSide)this.GetValue(LightedSurfaceProperty);
			}
			
			
			set
			{
				this.SetValue(LightedSurfaceProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets base level (Y value). This is a dependency property.
		/// </summary>
		[Description("Gets or sets base level (Y value). This is a dependency property.")]
		[System.ComponentModel.DefaultValue(typeof(double), "0")]
		public double BaseLevel
		{
			get 
			{
				return (double)this.GetValue(BaseLevelProperty);
			}
			set
			{
				this.SetValue(BaseLevelProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets contour line type. This is a dependency property.
		/// </summary>
		[Description("Gets or sets contour line type. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(WaterfallContourLineType.FastColorZones)]
		public WaterfallContourLineType ContourLineType
		{
			get 
			{
				return (WaterfallContourLineType)this.GetValue(ContourLineTypeProperty);
			}
			
			set
			{
				this.SetValue(ContourLineTypeProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets wireframe style. This is a dependency property.
		/// </summary>
		[Description("Gets or sets wireframe style. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(WaterfallWireframeType.WireframePalettedByY)]
		public WaterfallWireframeType WireframeType
		{
			get 
			{
				return (WaterfallWireframeType)this.GetValue(WireframeTypeProperty);
			}
			
			set
			{
				this.SetValue(WireframeTypeProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets surface fill. This is a dependency property.
		/// </summary>
		[Description("Gets or sets surface fill. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(typeof(IntensityFillStyle), "Paletted")]
		public IntensityFillStyle Fill
		{
			get
			{
				return (IntensityFillStyle)this.GetValue(FillProperty);
			}
			
			set
			{
				this.SetValue(FillProperty, value);
			}
		}

		#endregion " Publicly accessible dependency properties"

		protected override Freezable CreateInstanceCore()
		{
			return new WaterfallSeries3D();
		}
	}
}
