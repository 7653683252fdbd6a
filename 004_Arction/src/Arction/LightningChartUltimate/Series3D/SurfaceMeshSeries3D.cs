/*
 * Holds a surface whose points carry their own X, Y and Z positions, so the mesh need not be
 * evenly spaced. Most properties store a rendering setting and report the change through
 * ChildPropertyChanged, while the internal overrides turn the wireframe and contour types into
 * flags for the base class rendering code. The two insert methods scroll the point array by one
 * column or row and place whole caller-supplied points at the far edge, then mark the series
 * invalidated so that geometry is rebuilt later rather than patched in place.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using SharpDX;
using SharpDX.Direct3D9;
using A;
namespace Arction.LightningChartUltimate.Series3D
{
	[Serializable]
	[Description("Surface mesh series.")]
	public class SurfaceMeshSeries3D : SurfaceSeries3DBase
	{
		/// <summary>
		/// Unlike the grid series, nothing here stops inserts when lined contours or a wireframe
		/// are in use.
		/// </summary>
		internal ContourLineType
			m_contourLineType = ContourLineType.FastColorZones;
		internal SurfaceWireframeType
			m_wireframeType = SurfaceWireframeType.Wireframe;
		internal bool
			m_bSmoothShading = true;
		public SurfaceMeshSeries3D()
			: base(null, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary)
		{
			Construct();
		}
		public SurfaceMeshSeries3D(Arction.LightningChartUltimate.Views.View3D.View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
			: base(owner, xAxis, yAxis, zAxis)
		{
			Construct();
		}
		/// <summary>
		/// Finalizer routes to Dispose.
		/// </summary>
		~SurfaceMeshSeries3D()
		{
			Dispose();
		}
		protected override void Construct()
		{
			base.Construct();
			m_title.m_strTitleText = TI.B(39448);
		}
		#region (Private) Methods
		private void m_Internal_SetBitmapFill3D_Axis3DSeries_T(Arction.LightningChartUltimate.Views.View3D.BitmapFill3D bitmapFill)
		{
			m_bitmapFill = bitmapFill;
			if(m_bitmapFill != null)
				m_bitmapFill.SetSubNodeOwners(this);
		}
		#endregion

		#region (Internal) Methods
		internal override bool m_smooth_shading_enabled()
		{
			return m_bSmoothShading;
		}
		internal override bool m_gshader_used_for_wireframe()
		{
			if(
				m_wireframeType == SurfaceWireframeType.Wireframe ||
				m_wireframeType == SurfaceWireframeType.WireframePaletted ||
				m_wireframeType == SurfaceWireframeType.WireframeSourcePointColored
				)
			{
				return true;
			}
			return false;
		}
		internal override bool m_gshader_used_for_wireframe_colors()
		{
			if(
				m_wireframeType == SurfaceWireframeType.WireframeSourcePointColored ||
				m_wireframeType == SurfaceWireframeType.DotsSourcePointColored
				)
			{
				return true;
			}
			return false;
		}
		internal override bool m_pshader_used_for_dots()
		{
			if(
				m_wireframeType == SurfaceWireframeType.Dots ||
				m_wireframeType == SurfaceWireframeType.DotsPaletted ||
				m_wireframeType == SurfaceWireframeType.DotsSourcePointColored
				)
			{
				return true;
			}
			return false;
		}
		internal override bool m_gshader_zone_contour_used()
		{
			return (
				m_contourLineType == ContourLineType.FastColorZones ||
				m_contourLineType == ContourLineType.FastPalettedZones
				)
				;
		}
		internal override bool m_gshader_lined_contour_used()
		{
			return (m_contourLineType == ContourLineType.ColorLine || m_contourLineType == ContourLineType.PalettedLine);
		}
		internal override bool m_gshader_contour_uses_palette()
		{
			return (m_contourLineType == ContourLineType.FastPalettedZones || m_contourLineType == ContourLineType.PalettedLine);
		}
		#endregion

		#region (Public) Properties
        /// <summary>
        /// Any value other than Top selects the bottom side when set.
        /// </summary>
        [Description("Surface side which is being lit.")]
		public LightedSurfaceSide LightedSurface
		{
			get
			{
				if(m_bPrimarySurfaceSideLit)
					return LightedSurfaceSide.Top;
				else return LightedSurfaceSide.Bottom;
			}
			set
			{
				if(value == LightedSurfaceSide.Top)
					m_bPrimarySurfaceSideLit = true;
				else m_bPrimarySurfaceSideLit = false;
				ChildPropertyChanged(this, this, 32u, "");
			}
		}
		[Description("Contour line width.")]
		[DefaultValue(typeof(double), "1")]
		public double ContourLineWidth
		{
			get
			{
				return m_dContourLineWidth;
			}
			set
			{
				m_dContourLineWidth = value;
				ChildPropertyChanged(this, this, 32u, "");
			}
		}
		[Description("Contour line style.")]
		[DefaultValue(ContourLineType.FastColorZones)]
		public ContourLineType ContourLineType
		{
			get
			{
				return m_contourLineType;
			}
			set
			{
				m_contourLineType = value;
				ChildPropertyChanged(this, this, 64u, "");
			}
		}
		[Description("Wireframe type.")]
		[DefaultValue(SurfaceWireframeType.Wireframe)]
		public SurfaceWireframeType WireframeType
		{
			get
			{
				return m_wireframeType;
			}
			set
			{
				m_wireframeType = value;
				ChildPropertyChanged(this, this, 64u, "");
			}
		}
		[DefaultValue(true)]
		public bool SmoothShading
		{
			get
			{
				return m_bSmoothShading;
			}
			set
			{
				m_bSmoothShading = value;
				ChildPropertyChanged(this, this, 96u, "");
			}
		}
		[Description("If set, draws wireframe through the filled surface, making it always visible from above the surface and below it.")]
		[DefaultValue(false)]
		public bool DrawWireframeThrough
		{
			get
			{
				return m_bDrawWireframeThrough;
			}
			set
			{
				m_bDrawWireframeThrough = value;
				ChildPropertyChanged(this, this, 32u, "");
			}
		}
		[Description("Surface fill.")]
        [DefaultValue(SurfaceFillStyle.Paletted)]
		public SurfaceFillStyle Fill
		{
			get
			{
				return m_fillStyle;
			}
			set
			{
				m_fillStyle = value;
				ChildPropertyChanged(this, this, 0u, "");
			}
		}
		[Description("Surface Bitmap fill style fill..")]
		public Arction.LightningChartUltimate.Views.View3D.BitmapFill3D BitmapFill
		{
			get
			{
				return m_bitmapFill;
			}
			set
			{
				m_Internal_SetBitmapFill3D_Axis3DSeries_T(value);
				ChildPropertyChanged(this, this, 0u, "");
			}
		}
		#endregion
		#region (Public) Insert data to series from back Methods
		/// <summary>
		/// Shifts every column one step toward X index 0 and copies whole points into the last
		/// column, so the new points bring their own positions. Example with 3 columns c0, c1, c2:
		/// the result is c1, c2, then the new column. Returns false only when no data array exists.
		/// </summary>
		public bool InsertColumnBack(SurfacePoint[] columnPoints)
		{
			if(m_data == null)
				return false;
			int sizeX = m_iSizeX;
			int sizeZ = m_iSizeZ;
			// Extra points are dropped; fewer points leave the rest of the last column holding the
			// previous last column's points.
			int newSize = columnPoints.Length;
			if(sizeZ < newSize)
				newSize = sizeZ;
			if(m_data != null)
			{
				// Column sizeX - 1 is only read here, never written, so it keeps its old points
				// until overwritten below.
				for(int x = 0; x < sizeX - 1; x++)
					for(int z = 0; z < sizeZ; z++)
						m_data[x, z] = m_data[x + 1, z];
				for(int z = 0; z < newSize; z++)
					m_data[sizeX - 1, z] = columnPoints[z];
			}
			// Geometry is not patched here; setting m_invalidated leaves the rebuild to later
			// processing, and the min and max are recalculated.
			m_bMinMaxCalculated = false;
			m_invalidated = true;
			if(m_renderer != null)
				m_renderer.rebuild_interactive_objects();
			return true;
		}
		/// <summary>
		/// The row counterpart: rows move toward Z index 0 and whole points fill the last row,
		/// truncated to sizeX points.
		/// </summary>
		public bool InsertRowBack(SurfacePoint[] rowPoints)
		{
			if(m_data == null)
				return false;
			int sizeX = m_iSizeX;
			int sizeZ = m_iSizeZ;
			int newSize = rowPoints.Length;
			if(sizeX < newSize)
				newSize = sizeX;
			if(m_data != null)
			{
				// Row sizeZ - 1 is copied down but not cleared, so unfilled X positions keep the
				// old last row's points.
				for(int z = 0; z < sizeZ - 1; z++)
					for(int x = 0; x < sizeX; x++)
						m_data[x, z] = m_data[x, z + 1];
				for(int x = 0; x < newSize; x++)
					m_data[x, sizeZ - 1] = rowPoints[x];
			}
			m_bMinMaxCalculated = false;
			m_invalidated = true;
			// Without a renderer the data still changes and true is returned.
			if(m_renderer != null)
				m_renderer.rebuild_interactive_objects();
			return true;
		}
		#endregion
		#region Object overrides
		public override string ToString()
		{
			return "";
		}
		#endregion
	}
}
