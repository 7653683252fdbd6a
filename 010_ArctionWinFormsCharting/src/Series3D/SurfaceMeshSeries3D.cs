namespace Arction.WinForms.Charting.Series3D
{
	using System;
	using System.Linq;
	using Arction.RenderingEngine;
	/// <summary>
	/// Surface mesh series.
	/// </summary>
	[Serializable()]
	[System.ComponentModel.Description("Surface mesh series.")]
	public class SurfaceMeshSeries3D : SurfaceSeries3DBase
	{
		#region private fields
		internal bool m_bSmoothShading = true;
		/// <summary>
		/// These initial values match the DefaultValue attributes on SmoothShading and
		/// ContourLineType.
		/// </summary>
		internal ContourLineType3D m_contourLineType = ContourLineType3D.FastColorZones;
		#endregion private fields

		#region public member methods

		#region SurfaceMeshSeries3D constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Arction.WinForms.Charting.Series3D.SurfaceMeshSeries3D"/> class.
		/// </summary>
		public SurfaceMeshSeries3D() : this(null, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Arction.WinForms.Charting.Series3D.SurfaceMeshSeries3D"/> class.
		/// </summary>
		/// <param name="owner">Owner View.</param>
		/// <param name="xAxis">X Axis.</param>
		/// <param name="yAxis">Y Coordinate Axis.</param>
		/// <param name="zAxis">Z Axis.</param>
		public SurfaceMeshSeries3D(Views.View3D.View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
		: base(owner, xAxis, yAxis, zAxis)
		{
			this.Constructor();
		}

		/// <summary>
		/// Disposes this object and releases all the memory resources occupied by it.
		/// </summary>
		/// <param name="disposing">If true, releases also all managed resources.</param>

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#endregion SurfaceMeshSeries3D constructors

		#endregion public member methods

		#region NON-PUBLIC METHODS

		/// <summary>
		/// Sets constructors shared parameters.
		/// </summary>
		private void Constructor()
		{
			// Default title, shared by both constructors.
			this.m_title.m_strTitleText = "Surface Mesh";
		}

		/// <summary>
		/// Sets Bitmap fill
		/// </summary>
		private void SetBitmapFill(Views.View3D.BitmapFill3D value)
		{
			this.m_bitmapFill = value;
			if(this.m_bitmapFill != null)
			{
				// Null is allowed and clears the bitmap fill without setting an owner.
				this.m_bitmapFill.SetOwner(this);
			}
		}

		internal override bool ProvideNormals()
		{
			// Normals are produced only for smooth shading. For this reason, changing
			// SmoothShading raises a Geometry change as well as a Visual one.
			return this.m_bSmoothShading;
		}
		internal override bool IsDrawLines()
		{
			// Only the Wireframe variants draw lines. The Dots variants are handled by IsDrawDots,
			// and other values draw neither.
			return this.m_wireframeType == SurfaceWireframeType3D.Wireframe
				|| this.m_wireframeType == SurfaceWireframeType3D.WireframePalettedByY
				|| this.m_wireframeType == SurfaceWireframeType3D.WireframeSourcePointColored
				|| this.m_wireframeType == SurfaceWireframeType3D.WireframePalettedByValue;
		}
		internal override bool IsPerPointLinesColor()
		{
			// Per-point colour applies to both the wireframe and the dots form of
			// SourcePointColored.
			return this.m_wireframeType == SurfaceWireframeType3D.WireframeSourcePointColored
				|| this.m_wireframeType == SurfaceWireframeType3D.DotsSourcePointColored;
		}
		internal override bool IsDrawDots()
		{
			return this.m_wireframeType == SurfaceWireframeType3D.Dots
				|| this.m_wireframeType == SurfaceWireframeType3D.DotsPalettedByY
				|| this.m_wireframeType == SurfaceWireframeType3D.DotsSourcePointColored
				|| this.m_wireframeType == SurfaceWireframeType3D.DotsPalettedByValue;
		}
		internal override bool IsDrawContourLines()
		{
			// The Fast zone modes and the custom line modes are handled separately. A given value
			// matches at most one of IsDrawContourLines and IsCustomContourLines.
			return this.m_contourLineType == ContourLineType3D.FastColorZones
				|| this.m_contourLineType == ContourLineType3D.FastPalettedZones;
		}
		internal override bool IsCustomContourLines()
		{
			return this.m_contourLineType == ContourLineType3D.ColorLineByY
				|| this.m_contourLineType == ContourLineType3D.PalettedLineByY
                || this.m_contourLineType == ContourLineType3D.ColorLineByValue
                || this.m_contourLineType == ContourLineType3D.PalettedLineByValue;
		}
		/// <summary>
		/// This is the ByY subset of IsCustomContourLines. The ByValue modes return false here.
		/// </summary>
		internal override bool IsYCustomContourLines()
		{
			return this.m_contourLineType == ContourLineType3D.ColorLineByY
				|| this.m_contourLineType == ContourLineType3D.PalettedLineByY;
		}
		internal override bool IsPalettedContourLines()
		{
			// Paletted can combine with either the Fast or the custom contour group.
			return this.m_contourLineType == ContourLineType3D.FastPalettedZones
				|| this.m_contourLineType == ContourLineType3D.PalettedLineByY
				|| this.m_contourLineType == ContourLineType3D.PalettedLineByValue;
		}
		#endregion NON-PUBLIC METHODS

		#region PUBLIC PROPERTIES
		/// <summary>
		/// Surface side which is being lit.
		/// </summary>
		[System.ComponentModel.Description("Surface side which is being lit.")]
		public LightedSurfaceSide LightedSurface
		{
			get
			{
				if(this.m_bLightTopSide)
				{
					return LightedSurfaceSide.Top;
				}
				else
				{
					return LightedSurfaceSide.Bottom;
				}
			}
			set
			{
				// Any value other than Top lights the bottom side.
				this.m_bLightTopSide = (value == LightedSurfaceSide.Top);
				this.RaiseChanged(this, this, ChangeFlags.Visual, "");
			}
		}

		#region ContourLineWidth

		/// <summary>
		/// Gets or sets contour line width.
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(double), "1")]
		[System.ComponentModel.Description("Contour line width.")]
		public double ContourLineWidth
		{
			get
			{
				return this.m_dContourLineWidth;
			}
			set
			{
				this.m_dContourLineWidth = value;
				this.RaiseChanged(this, this, ChangeFlags.Visual, "");
			}
		}
		#endregion ContourLineWidth
		#region CountourLineType

		/// <summary>
		/// Gets or sets contour line style.
		/// </summary>
		[System.ComponentModel.DefaultValue(ContourLineType3D.FastColorZones)]
		[System.ComponentModel.Description("Contour line style.")]
		public ContourLineType3D ContourLineType
		{
			get
			{
				return this.m_contourLineType;
			}
			set
			{
				this.m_contourLineType = value;
				// Contour mode decides which line geometry is built, so a Geometry change is
				// raised rather than a Visual one.
				this.RaiseChanged(this, this, ChangeFlags.Geometry, "");
			}
		}
		#endregion CountourLineType
		#region WireframeType

		/// <summary>
		/// Gets or sets wireframe type.
		/// </summary>
		[System.ComponentModel.Description("Wireframe type.")]
		[System.ComponentModel.DefaultValue(SurfaceWireframeType3D.Wireframe)]
		public SurfaceWireframeType3D WireframeType
		{
			get
			{
				return this.m_wireframeType;
			}
			set
			{
				this.m_wireframeType = value;
				// Wireframe type decides whether lines or dots are built, so it raises a Geometry
				// change.
				this.RaiseChanged(this, this, ChangeFlags.Geometry, "");
			}
		}
		/// <summary>
		/// Gets or sets smooth shading.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool SmoothShading
		{
			get
			{
				return this.m_bSmoothShading;
			}
			set
			{
				this.m_bSmoothShading = value;
				this.RaiseChanged(this, this, ChangeFlags.Geometry | ChangeFlags.Visual, "");
			}
		}

		#endregion WireframeType

		#region Draw wireframe through surface.
		/// <summary>
		/// If set, then one can look into surface.
		/// For example, look at surface from underneath.
		/// </summary>
		[System.ComponentModel.Description("If set, draws wireframe through the filled surface, making it always visible from above the surface and below it.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool DrawWireframeThrough
		{
			get
			{
				return this.m_bDrawWireframeThrough;
			}
			set
			{
				this.m_bDrawWireframeThrough = value;
				this.RaiseChanged(this, this, ChangeFlags.Visual, "");
			}
		}
		#endregion

		#region Fill
		/// <summary>
		/// Gets or sets the type of fill that is used when filling the body of the surface.
		/// </summary>
		[System.ComponentModel.Description("Surface fill.")]
		[System.ComponentModel.DefaultValue(typeof(SurfaceFillStyle), "PalettedByY")]
		public SurfaceFillStyle Fill
		{
			get
			{
				return this.m_fillStyle;
			}
			set
			{
				this.m_fillStyle = value;
				// Fill style decides how the surface body is built and coloured, so the surface is
				// built again on the next frame (IZ) and a Geometry and Visual change is raised.
				this.IZ = true;
				this.RaiseChanged(this, this, ChangeFlags.Geometry | ChangeFlags.Visual, "");
			}
		}
		#endregion Fill

		#region Bitmap Fill Style fill
		/// <summary>
		/// Surface Bitmap FillStyle.
		/// </summary>
		[System.ComponentModel.Description("Surface Bitmap fill style fill..")]
		public Views.View3D.BitmapFill3D BitmapFill
		{
			get { return this.m_bitmapFill; }
			set
			{
				this.SetBitmapFill(value);
				// The owner is set before the change is raised.
				this.RaiseChanged(this, this, ChangeFlags.None, "");
			}
		}
		#endregion Bitmap Fill Style Fill

		#endregion PUBLIC PROPERTIES

		#region PUBLIC DATA EXCHANGE METHODS (NO OPTIMIZATION AVAILABLE)

		/// <summary>
		/// Insert column from behind.
		/// Use this method to implement a continuous moving surface for example.
		/// It fills the back column with the given values, and scrolls the rest of the columns towards the camera.
		/// The operation is performed really fast and does not cause any other operations than filling
		/// the requested column.
		/// Loop this call to clear whole surface.
		/// </summary>
		/// <param name="columnPoints">Data point values from left to right.</param>
		/// <returns>True, if succeeded.</returns>
		public bool InsertColumnBack(SurfacePoint[] columnPoints)
		{
			//no data
			if(this.m_data == null) return false;

			//set sizes
			int sizeX = this.m_iSizeX;
			int sizeZ = this.m_iSizeZ;
			int computeSizeZ = columnPoints.Length;			
			// Only the first sizeZ values are used, and extra input is ignored. With a shorter
			// array, for example 3 points when sizeZ = 5, cells 3 and 4 of the back column keep
			// the values they had before the call.
			if(sizeZ < computeSizeZ) computeSizeZ = sizeZ;

			//modify array
			for(int ix = 0; ix < sizeX - 1; ix++)
			{
				for(int iz = 0; iz < sizeZ; iz++)
				{
					// Ascending ix reads column ix + 1 before it is overwritten, so every column
					// moves one step toward index 0. With sizeX = 4, columns 1, 2 and 3 land in 0,
					// 1 and 2, and column 3 is then free for the new data. Looping in the other
					// direction would copy one column across all of them.
					this.m_data[ix, iz] = this.m_data[ix + 1, iz];
				}
			}

			//insert
			for(int iz = 0; iz < computeSizeZ; iz++)
			{
				// The back column is written last, after the shift has already copied its old
				// contents into sizeX - 2.
				this.m_data[sizeX - 1, iz] = columnPoints[iz];
			}
				
			//call LightningChartUltimate update
			this.m_bMinMaxCalculated = false;
			// Marks the graphics data for rebuild, because only the array was changed in place.
			this.requireGxUpdatedData = true;
			// The owner is null when the parameterless constructor was used, so no redraw is
			// scheduled then. The data is still shifted and true is returned.
			if(ExtensionsClass.IsValid(this.owner, false))
			{
				this.owner.ScheduleVRequestUpdateAllMembers();
			}
			return true;
		}
		/// <summary>
		/// Insert row from behind.
		/// Use this method to implement a continuous moving surface for example.
		/// It fills the back row with the given values, and scrolls the rest of the rows forward towards the camera.
		/// The operation is performed really fast and does not cause any other operations than filling
		/// the requested row.
		/// Loop this call to clear whole surface.
		/// </summary>
		/// <param name="rowPoints">Data point values from left to right.</param>
		/// <returns>True, if succeeded.</returns>
		public bool InsertRowBack(SurfacePoint[] rowPoints)
		{
			//no data
			if(this.m_data == null) return false;
			
			//set sizes
			int sizeX = this.m_iSizeX;
			int sizeZ = this.m_iSizeZ;
			int computeSizeX = rowPoints.Length;			
			// Only the first sizeX values are used. With a shorter array, the remaining cells of
			// the back row keep their previous values.
			if(sizeX < computeSizeX) computeSizeX = sizeX;

			if(this.m_data != null)
			{
				for(int iz = 0; iz < sizeZ - 1; iz++)
				{
					for(int ix = 0; ix < sizeX; ix++)
					{
						// Ascending iz reads row iz + 1 before it is overwritten, so rows move one
						// step toward index 0 and row sizeZ - 1 is free for the new data.
						this.m_data[ix, iz] = this.m_data[ix, iz + 1];
					}
				}

				//insert
				for(int ix = 0; ix < computeSizeX; ix++)
				{
					this.m_data[ix, sizeZ - 1] = rowPoints[ix];
				}
	
			}

			//call LightningChartUltimate update
			this.m_bMinMaxCalculated = false;
			this.requireGxUpdatedData = true;
			if(ExtensionsClass.IsValid(this.owner, false))
			{
				this.owner.ScheduleVRequestUpdateAllMembers();
			}
			return true;
		}
		#endregion PUBLIC DATA EXCHANGE METHODS (NO OPTIMIZATION AVAILABLE)
		
		#region to string
		public override string ToString()
		{
			return "";
		}
		#endregion to string		
	}
}
