/*
 * Keeps a regular grid of surface points whose X and Z positions are spread evenly between the
 * series range bounds, so callers only supply heights. The range setters, SetRangesXZ and
 * CreateNewDataArray all go through m_updateToGridLimits, which rewrites every point's X and Z
 * from the current bounds. The two scrolling insert methods shift the point array one step, put
 * new heights at the far edge, and then patch only the Y values of the series' cached geometry
 * instead of rebuilding it. Shifting marks the data with m_bDataShifted, so
 * m_apply_deferred_deletion reapplies the grid positions before the next insert.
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
	public class SurfaceGridSeries3D : SurfaceSeries3DBase
	{
		/// <summary>
		/// Set by the scrolling inserts and cleared in m_apply_deferred_deletion; marked
		/// non-serialized, so the flag is not saved with the series.
		/// </summary>
		[NonSerialized]
		internal bool
			m_bDataShifted;
		/// <summary>
		/// Lower range bounds used by m_updateToGridLimits; they are also reported as the X and Z
		/// minimums by GetMinMaxValues.
		/// </summary>
		internal double
			m_dXMin = 0,
			m_dZMin = 0;
		/// <summary>
		/// Lined contour types (ColorLine, PalettedLine) make both scrolling inserts return
		/// ContourLinesInUse.
		/// </summary>
		internal ContourLineType
			m_contourLineType = ContourLineType.FastColorZones;
		/// <summary>
		/// Upper range bounds; the defaults give a 0 to 100 span on both axes.
		/// </summary>
		internal double
			m_dXMax = 100,
			m_dZMax = 100;
		/// <summary>
		/// The default is Wireframe, so scrolling inserts return WireframeInUse until this is set
		/// to None.
		/// </summary>
		internal SurfaceWireframeType
			m_wireframeType = SurfaceWireframeType.Wireframe;
		/// <summary>
		/// Returned by m_smooth_shading_enabled; the scrolling inserts only push geometry to the
		/// GPU when this is true.
		/// </summary>
		internal bool
			m_bSmoothShading = true;
		/// <summary>
		/// Passes a null owner to the base; the overload below passes the owning view instead.
		/// </summary>
		public SurfaceGridSeries3D()
			: base(null, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary)
		{
			Construct();
		}
		public SurfaceGridSeries3D(Arction.LightningChartUltimate.Views.View3D.View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
			: base(owner, xAxis, yAxis, zAxis)
		{
			Construct();
		}
		/// <summary>
		/// Finalizer routes to Dispose.
		/// </summary>
		~SurfaceGridSeries3D()
		{
			Dispose();
		}
		protected override void Construct()
		{
			base.Construct();
			// Title text is set after base construction, so it replaces any title the base set up.
			m_title.m_strTitleText = TI.B(39423);
		}
		/// <summary>
		/// Null is accepted and stored; sub-node owners are only set on a non-null fill.
		/// </summary>
		private void m_Internal_SetBitmapFill3D_Axis3DSeries_T(Arction.LightningChartUltimate.Views.View3D.BitmapFill3D bitmapFill)
		{
			m_bitmapFill = bitmapFill;
			if(m_bitmapFill != null)
				m_bitmapFill.SetSubNodeOwners(this);
		}
		#region (Public) Methods
		/// <summary>
		/// Bounds given in reverse are swapped, e.g. minX 10 and maxX 0 become 0 to 10, so
		/// m_updateToGridLimits always spreads points from low to high.
		/// </summary>
		public void SetRangesXZ(double minX, double maxX, double minZ, double maxZ)
		{
			if(minX > maxX)
			{
				double dummy = maxX;
				maxX = minX;
				minX = dummy;
			}
			m_dXMin = minX;
			m_dXMax = maxX;
			if(minZ > maxZ)
			{
				double dummy = maxZ;
				maxZ = minZ;
				minZ = dummy;
			}
			m_dZMin = minZ;
			m_dZMax = maxZ;
			// Unlike the single-bound properties, this recalculates positions even when no data
			// array exists, which is harmless because the loops then run zero times.
			m_updateToGridLimits();
			m_invalidated = true;
			ChildPropertyChanged(this, this, 32u, "");
		}
		/// <summary>
		/// Scrolls the grid one column toward X index 0, writes columnValuesY into the last column,
		/// and updates whichever cached geometry exists by moving Y values rather than rebuilding
		/// it. Returns early with NoData, WireframeInUse or ContourLinesInUse before touching
		/// anything.
		/// </summary>
		public SurfaceGridInsertResult InsertColumnBackAndScroll(double[] columnValuesY, double newSeriesXMin, double newSeriesXMax, double newXAxisMin, double newXAxisMax)
		{
			// Pending changes are applied first so grid X and Z positions are current before the
			// shift.
			if(m_invalidated)
				m_apply_deferred_deletion();

			// Decided before the early returns; a GPU update only happens when smooth shading is
			// on and the grid size passes CheckSurfaceSizeForGPU.
			bool gpuSurface = m_smooth_shading_enabled() && CheckSurfaceSizeForGPU(m_iSizeX, m_iSizeZ);
			bool updateGpuSurface = gpuSurface;
			// The index buffer is kept only when the cached form came from
			// m_bsEfficientDataDirectExt, the cached size matches the grid, and an index buffer
			// already exists; shifting heights leaves the index layout unchanged.
			bool reuseVdAndIb = m_bsEfficientDataDirectExt != null && m_EfficientSizeX == m_iSizeX && m_EfficientSizeZ == m_iSizeZ && m_vvcIND_Indices != null && gpuSurface;

			if(m_data == null)
				return SurfaceGridInsertResult.NoData;
			if(m_wireframeType != SurfaceWireframeType.None)
				return SurfaceGridInsertResult.WireframeInUse;
			if(m_contourLineType == ContourLineType.ColorLine || m_contourLineType == ContourLineType.PalettedLine)
				return SurfaceGridInsertResult.ContourLinesInUse;

			// Axis and series X bounds change before conversion below, so the new column is mapped
			// with the scrolled scale.
			m_XAxis.m_dMinimum = newXAxisMin;
			m_XAxis.m_dMaximum = newXAxisMax;
			m_dXMin = newSeriesXMin;
			m_dXMax = newSeriesXMax;
			m_XAxis.ValidateAxisScaleAndTicks();

			int sizeX = m_iSizeX;
			int sizeZ = m_iSizeZ;
			// Extra values are dropped; e.g. 120 values into a 100-deep grid use the first 100.
			// Fewer values leave the rest of the last column at its previous heights.
			int newSize = columnValuesY.Length;
			if(sizeZ < newSize)
				newSize = sizeZ;

			if(m_data != null)
			{
				// Copies whole points, X and Z included, so positions travel with the shift until
				// m_updateToGridLimits is reapplied.
				for(int x = 0; x < sizeX - 1; x++)
					for(int z = 0; z < sizeZ; z++)
						m_data[x, z] = m_data[x + 1, z];
				for(int z = 0; z < newSize; z++)
					m_data[sizeX - 1, z].Y = columnValuesY[z];
				// Triggers the grid position rewrite in the next m_apply_deferred_deletion.
				m_bDataShifted = true;
			}

			Arction.LightningChartUltimate.Views.View3D.View3D v3d = m_parent as Arction.LightningChartUltimate.Views.View3D.View3D;
			// By this point the data and axis have already been changed, so a NoData result here
			// does not mean nothing happened.
			if(v3d == null || m_renderer == null)
				return SurfaceGridInsertResult.NoData;

			int aaQuality = m_renderer.get_antialiasing_quality();
			bool useThreadPool = m_renderer.m_renderOptions.m_bUseThreadPool;

			// Uses m_EfficientData first and m_bsEfficientDataDirectExt otherwise; if neither
			// exists only m_data is shifted.
			EB gridDataInEfficientForm = null;
			if(m_EfficientData != null)
				gridDataInEfficientForm = m_EfficientData;
			else if(m_bsEfficientDataDirectExt != null)
				gridDataInEfficientForm = m_bsEfficientDataDirectExt;


			if(gridDataInEfficientForm != null)
			{
				// A one-column array holding only the new heights, so only these values need
				// converting to scene coordinates.
				SurfacePoint[,] tmpColumnArray3D = new SurfacePoint[1, newSize];
				for(int z = 0; z < newSize; z++)
					tmpColumnArray3D[0, z].Y = columnValuesY[z];
				//Convert series values to 3D scene coordinates
				Vector3[][] tmpArray3D;
				{
					tmpArray3D = v3d.Convert3DSeriesCoordsTo3DPixelCoords(tmpColumnArray3D, this);
				}

				// Lighting is inverted when the bottom side is lit, and flipped again for a
				// reversed Y axis; bottom-lit on a reversed axis gives no inversion.
				bool lightingInvert = !m_bPrimarySurfaceSideLit;
				if(m_YAxis.m_bReversed)
					lightingInvert = !lightingInvert;

				int vertexArraySize = 0;
				int counter;

				if(gridDataInEfficientForm.B != null)
				{
					// With G or H present, B holds one entry per grid point at index z * sizeX +
					// x.
					if(gridDataInEfficientForm.G != null || gridDataInEfficientForm.H != null) //direct
					{
						// Each row moves its Y values one slot left; with sizeX 3, entry 4 (z 1, x
						// 1) is copied into entry 3.
						for(int z = 0; z < sizeZ; z++)
						{
							for(int x = 1; x < sizeX; x++)
							{
								vertexArraySize = z * sizeX + x;
								gridDataInEfficientForm.B[vertexArraySize - 1].C.Y = gridDataInEfficientForm.B[vertexArraySize].C.Y;
							}
						}
						// The last entry of each row, index z * sizeX + sizeX - 1, gets the
						// converted new height; rows beyond newSize keep their old value.
						for(int z = 0; z < newSize; z++)
						{
							vertexArraySize = z * sizeX + sizeX - 1;
							gridDataInEfficientForm.B[vertexArraySize].C.Y = tmpArray3D[0][z].Y;
						}

						// H is used as is when G is null; otherwise YH.U is applied to G.
						uint[] indexArray = gridDataInEfficientForm.H;
						if(gridDataInEfficientForm.G != null)
							indexArray = YH.U(gridDataInEfficientForm.G);


						if(!m_bSuppressLighting)
							YH.I(gridDataInEfficientForm.B, indexArray, lightingInvert, aaQuality, useThreadPool);

						//Update efficient data arrays
						if(m_EfficientData != null)
							m_EfficientData = gridDataInEfficientForm;
						else if(m_bsEfficientDataDirectExt != null)
							m_bsEfficientDataDirectExt = gridDataInEfficientForm;


						// After the upload m_EfficientData is cleared, so the block at the end
						// then stores the shifted data in m_bsEfficientDataDirectExt.
						if(updateGpuSurface)
						{
							m_VD_IND_Indices = m_renderer.m_rd.Update_Vertex_Buffer_SurfacePointsPointerArrayGraph(m_VD_IND_Indices, gridDataInEfficientForm, false);

							if(reuseVdAndIb == false)
							{
								m_vvcIND_Indices = m_renderer.m_rd.Update_Index_Buffer(m_vvcIND_Indices, gridDataInEfficientForm, false);
							}

							if(gridDataInEfficientForm.m_objType == GeometryType.TriangleStrip)
							{
								m_object_created_type = GeometryType.TriangleStrip;
							}
							else
							{
								m_object_created_type = GeometryType.Triangles;
							}
							//Clear CPU only
							m_EfficientData = null;
						}
					}
					else
					{
						// Without G or H, B holds six entries per grid cell at (z * (sizeX - 1) +
						// x) * 6; each cell block moves one cell left.
						for(int z = 0; z < sizeZ - 1; z++)
						{
							for(int x = 1; x < sizeX - 1; x++)
							{
								// Example with sizeX 4, z 1, x 2: (1 * 3 + 2) * 6 = 30, so entries
								// 30 to 35 are copied to 24 to 29.
								vertexArraySize = (z * (sizeX - 1) + x) * 6;
								for(int coordCount = 0; coordCount < 6; coordCount++)
								{
									gridDataInEfficientForm.B[vertexArraySize - 6 + coordCount].C.Y = gridDataInEfficientForm.B[vertexArraySize + coordCount].C.Y;
								}
							}
						}
						// The last cell of each row is rebuilt from m_data, whose column sizeX - 2
						// now holds the previous last column.
						for(int z = 0; z < sizeZ - 1; z++)
						{
							counter = sizeX - 2;
							vertexArraySize = (z * (sizeX - 1) + counter) * 6;

							// Entry 0 uses corner (sizeX - 2, z), entry 1 corner (sizeX - 1, z),
							// entry 2 corner (sizeX - 2, z + 1), and entry 5 corner (sizeX - 1, z
							// + 1); entries 3 and 4 repeat entries 2 and 1.
							gridDataInEfficientForm.B[vertexArraySize].C.Y = (float)v3d.ConvertSeriesValueTo3DWorldCoord(this, 0, m_data[counter, z].Y, 0).Y;
							// Rows past the end of the supplied values fall back to the height
							// still stored in m_data's last column.
							gridDataInEfficientForm.B[vertexArraySize + 1].C.Y = z < newSize ? tmpArray3D[0][z].Y : (float)v3d.ConvertSeriesValueTo3DWorldCoord(this, 0, m_data[sizeX - 1, z].Y, 0).Y;
							gridDataInEfficientForm.B[vertexArraySize + 2].C.Y = (float)v3d.ConvertSeriesValueTo3DWorldCoord(this, 0, m_data[counter, z + 1].Y, 0).Y;
							gridDataInEfficientForm.B[vertexArraySize + 3].C.Y = gridDataInEfficientForm.B[vertexArraySize + 2].C.Y;
							gridDataInEfficientForm.B[vertexArraySize + 4].C.Y = gridDataInEfficientForm.B[vertexArraySize + 1].C.Y;
							gridDataInEfficientForm.B[vertexArraySize + 5].C.Y = z + 1 < newSize ? tmpArray3D[0][z + 1].Y : (float)v3d.ConvertSeriesValueTo3DWorldCoord(this, 0, m_data[sizeX - 1, z + 1].Y, 0).Y;
						}

						if(!m_bSuppressLighting)
							YH.O(gridDataInEfficientForm.B, lightingInvert);


					}
				}


				//Must be checked, not to put them in wrong place when more than 1 surface is displayed..
				if(m_EfficientData != null)
				{
					// Writes the object back to the field it is now held in; when the GPU branch
					// cleared m_EfficientData, the else branch keeps it.
					m_EfficientData = gridDataInEfficientForm;
				}
				else
				{
					m_bsEfficientDataDirectExt = gridDataInEfficientForm;
				}
			}
			// Runs on every path that reaches here, including when no cached geometry existed.
			m_renderer.rebuild_interactive_objects();
			return SurfaceGridInsertResult.OK;
		}
		/// <summary>
		/// The Z-direction counterpart of InsertColumnBackAndScroll: shifts rows toward Z index 0,
		/// writes rowValuesY into the last row, and patches the cached geometry's Y values in the
		/// same two layouts.
		/// </summary>
		public SurfaceGridInsertResult InsertRowBackAndScroll(double[] rowValuesY, double newSeriesZMin, double newSeriesZMax, double newZAxisMin, double newZAxisMax)
		{
			if(m_invalidated)
				m_apply_deferred_deletion();

			bool gpuSurface = m_smooth_shading_enabled() && CheckSurfaceSizeForGPU(m_iSizeX, m_iSizeZ);
			bool updateGpuSurface = gpuSurface;
			bool reuseVdAndIb = m_bsEfficientDataDirectExt != null && m_EfficientSizeX == m_iSizeX && m_EfficientSizeZ == m_iSizeZ && m_vvcIND_Indices != null && gpuSurface;

			if(m_data == null)
				return SurfaceGridInsertResult.NoData;
			if(m_wireframeType != SurfaceWireframeType.None)
				return SurfaceGridInsertResult.WireframeInUse;
			if(m_contourLineType == ContourLineType.ColorLine || m_contourLineType == ContourLineType.PalettedLine)
				return SurfaceGridInsertResult.ContourLinesInUse;

			// Axis and series Z ranges are replaced before the shift so the new row is converted
			// with the scrolled axis scale.
			m_ZAxis.m_dMinimum = newZAxisMin;
			m_ZAxis.m_dMaximum = newZAxisMax;
			m_dZMin = newSeriesZMin;
			m_dZMax = newSeriesZMax;
			m_ZAxis.ValidateAxisScaleAndTicks();

			int sizeX = m_iSizeX;
			int sizeZ = m_iSizeZ;
			// Values beyond sizeX are dropped; a shorter array leaves the rest of the last row at
			// its previous heights.
			int newSize = rowValuesY.Length;
			if(sizeX < newSize)
				newSize = sizeX;
			if(m_data != null)
			{
				for(int z = 0; z < sizeZ - 1; z++)
					for(int x = 0; x < sizeX; x++)
						m_data[x, z] = m_data[x, z + 1];
				for(int x = 0; x < newSize; x++)
					m_data[x, sizeZ - 1].Y = rowValuesY[x];
				m_bDataShifted = true;
				// Forces the min and max to be recalculated after the shift.
				m_bMinMaxCalculated = false;
			}

			Arction.LightningChartUltimate.Views.View3D.View3D v3d = m_parent as Arction.LightningChartUltimate.Views.View3D.View3D;
			if(v3d == null || m_renderer == null)
				return SurfaceGridInsertResult.NoData;

			int aaQuality = m_renderer.get_antialiasing_quality();
			bool useThreadPool = m_renderer.m_renderOptions.m_bUseThreadPool;

			EB gridDataInEfficientForm = null;
			if(m_EfficientData != null)
				gridDataInEfficientForm = m_EfficientData;
			else if(m_bsEfficientDataDirectExt != null)
				gridDataInEfficientForm = m_bsEfficientDataDirectExt;

			if(gridDataInEfficientForm != null)
			{
				// A newSize by 1 array, so the converted result is read as tmpArray3D[x][0].
				SurfacePoint[,] tmpColumnArray3D = new SurfacePoint[newSize, 1];
				for(int x = 0; x < newSize; x++)
					tmpColumnArray3D[x, 0].Y = rowValuesY[x];
				//Convert series values to 3D scene coordinates
				Vector3[][] tmpArray3D;
				{
					tmpArray3D = v3d.Convert3DSeriesCoordsTo3DPixelCoords(tmpColumnArray3D, this);
				}

				bool lightingInvert = !m_bPrimarySurfaceSideLit;
				if(m_YAxis.m_bReversed)
					lightingInvert = !lightingInvert;

				int vertexArraySize = 0;
				int vertexArraySize2 = 0;

				if(gridDataInEfficientForm.B != null)
				{
					if(gridDataInEfficientForm.G != null || gridDataInEfficientForm.H != null) //direct
					{
						// With the same z * sizeX + x layout, each row's Y values are copied into
						// the row before it; with sizeX 3, entry 5 (z 1, x 2) goes to entry 2.
						for(int z = 1; z < sizeZ; z++)
						{
							for(int x = 0; x < sizeX; x++)
							{
								vertexArraySize = z * sizeX + x;
								vertexArraySize2 = (z - 1) * sizeX + x;
								gridDataInEfficientForm.B[vertexArraySize2].C.Y = gridDataInEfficientForm.B[vertexArraySize].C.Y;
							}
						}
						// The loop variable walks X positions along the last row, starting at
						// (sizeZ - 1) * sizeX.
						for(int z = 0; z < newSize; z++)
						{
							vertexArraySize2 = (sizeZ - 1) * sizeX + z;
							gridDataInEfficientForm.B[vertexArraySize2].C.Y = tmpArray3D[z][0].Y;
						}

						uint[] indexArray = gridDataInEfficientForm.H;
						if(gridDataInEfficientForm.G != null)
							indexArray = YH.U(gridDataInEfficientForm.G);


						if(!m_bSuppressLighting)
							YH.I(gridDataInEfficientForm.B, indexArray, lightingInvert, aaQuality, useThreadPool);

						//Update efficient data arrays
						if(m_EfficientData != null)
							m_EfficientData = gridDataInEfficientForm;
						else if(m_bsEfficientDataDirectExt != null)
							m_bsEfficientDataDirectExt = gridDataInEfficientForm;

						if(updateGpuSurface)
						{
							m_VD_IND_Indices = m_renderer.m_rd.Update_Vertex_Buffer_SurfacePointsPointerArrayGraph(m_VD_IND_Indices, gridDataInEfficientForm, false);

							if(reuseVdAndIb == false)
							{
								m_vvcIND_Indices = m_renderer.m_rd.Update_Index_Buffer(m_vvcIND_Indices, gridDataInEfficientForm, false);
							}

							if(gridDataInEfficientForm.m_objType == GeometryType.TriangleStrip)
							{
								m_object_created_type = GeometryType.TriangleStrip;
							}
							else
							{
								m_object_created_type = GeometryType.Triangles;
							}
							//Clear CPU only
							m_EfficientData = null;
						}
					}
					else
					{
						// Cell row z is copied to cell row z - 1, six entries per cell; the last
						// cell row is rebuilt below.
						for(int z = 1; z < sizeZ - 1; z++)
						{
							for(int x = 0; x < sizeX - 1; x++)
							{
								vertexArraySize = (z * (sizeX - 1) + x) * 6;
								vertexArraySize2 = ((z - 1) * (sizeX - 1) + x) * 6;
								for(int coordCount = 0; coordCount < 6; coordCount++)
								{
									gridDataInEfficientForm.B[vertexArraySize2 + coordCount].C.Y = gridDataInEfficientForm.B[vertexArraySize + coordCount].C.Y;
								}
							}
						}
						// Cell row sizeZ - 2 sits between data row sizeZ - 2, which now holds the
						// previous last row, and the new last row.
						int counter = sizeZ - 2;
						for(int x = 0; x < sizeX - 1; x++)
						{
							vertexArraySize2 = (counter * (sizeX - 1) + x) * 6;

							gridDataInEfficientForm.B[vertexArraySize2].C.Y = (float)v3d.ConvertSeriesValueTo3DWorldCoord(this, 0, m_data[x, counter].Y, 0).Y;
							gridDataInEfficientForm.B[vertexArraySize2 + 1].C.Y = (float)v3d.ConvertSeriesValueTo3DWorldCoord(this, 0, m_data[x + 1, counter].Y, 0).Y;
							// Entries 2 and 5 are the new row's corners; past newSize they fall
							// back to the heights still stored in m_data's last row.
							gridDataInEfficientForm.B[vertexArraySize2 + 2].C.Y = x < newSize ? tmpArray3D[x][0].Y : (float)v3d.ConvertSeriesValueTo3DWorldCoord(this, 0, m_data[x, sizeZ - 1].Y, 0).Y;
							gridDataInEfficientForm.B[vertexArraySize2 + 3].C.Y = gridDataInEfficientForm.B[vertexArraySize2 + 2].C.Y;
							gridDataInEfficientForm.B[vertexArraySize2 + 4].C.Y = gridDataInEfficientForm.B[vertexArraySize2 + 1].C.Y;
							gridDataInEfficientForm.B[vertexArraySize2 + 5].C.Y = x + 1 < newSize ? tmpArray3D[x + 1][0].Y : (float)v3d.ConvertSeriesValueTo3DWorldCoord(this, 0, m_data[x + 1, sizeZ - 1].Y, 0).Y;
						}

						if(!m_bSuppressLighting)
							YH.O(gridDataInEfficientForm.B, lightingInvert);
					}
				}

				//Must be checked, not to put them in wrong place when more than 1 surface is displayed..
				if(m_EfficientData != null)
				{
					m_EfficientData = gridDataInEfficientForm;
				}
				else
				{
					m_bsEfficientDataDirectExt = gridDataInEfficientForm;
				}
			}
			m_renderer.rebuild_interactive_objects();
			return SurfaceGridInsertResult.OK;
		}
		#endregion

		#region (Internal) Methods
		/// <summary>
		/// Moves every column one step toward index 0 and leaves the last column as it was.
		/// </summary>
		private void m_scrollWithZValues(int sizeX, int sizeZ)
		{
			for(int x = 0; x < sizeX - 1; x++)
				for(int z = 0; z < sizeZ; z++)
					m_data[x, z] = m_data[x + 1, z];

		}
		/// <summary>
		/// Same shift for a jagged array of columns.
		/// </summary>
		private void m_scrollWithZValues(SurfacePoint[][] values, int columns, int rows)
		{
			for(int x = 0; x < columns - 1; x++)
				for(int z = 0; z < rows; z++)
					values[x][z] = values[x + 1][z];

		}
		/// <summary>
		/// These overrides expose the type settings as flags for the base class rendering code.
		/// </summary>
		internal override bool m_smooth_shading_enabled()
		{
			return m_bSmoothShading;
		}
		/// <summary>
		/// True for any of the three wireframe line types.
		/// </summary>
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
		/// <summary>
		/// Source-point colouring counts for both the wireframe and the dot variants.
		/// </summary>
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
		/// <summary>
		/// True for any of the three dot types, so dots and wireframe lines never both report true.
		/// </summary>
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
		/// <summary>
		/// Zone contours and lined contours are mutually exclusive; the palette check below covers
		/// one type of each.
		/// </summary>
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
		/// <summary>
		/// Applies the grid position rewrite owed by a scroll before the base processing runs, then
		/// clears the flag.
		/// </summary>
		internal override void m_apply_deferred_deletion()
		{
			if(m_bDataShifted == true)
				m_updateToGridLimits();
			m_bDataShifted = false;

			base.m_apply_deferred_deletion();
		}
		/// <summary>
		/// Rewrites every point's X and Z with evenly spaced values and leaves Y alone; e.g. XMin
		/// 0, XMax 100 and 5 columns give 0, 25, 50, 75 and 100.
		/// </summary>
		internal void m_updateToGridLimits()
		{
			int cntX = 0;
			int cntZ = 0;
			// With no data both counts stay 0 and the loops do nothing.
			if(m_data != null)
			{
				cntX = m_data.GetLength(0);
				cntZ = m_data.GetLength(1);
			}
			// Cleared even when there is no data.
			m_bMinMaxCalculated = false;
			for(int z = 0; z < cntZ; z++)
			{
				for(int x = 0; x < cntX; x++)
				{
					// A single column cannot be divided into steps, so it takes the minimum.
					if(cntX > 1)
						m_data[x, z].X = m_dXMin + x * (m_dXMax - m_dXMin) / (cntX - 1);
					else m_data[x, z].X = m_dXMin;
					if(cntZ > 1)
						m_data[x, z].Z = m_dZMin + z * (m_dZMax - m_dZMin) / (cntZ - 1);
					else m_data[x, z].Z = m_dZMin;
				}
			}

		}
		#endregion

		#region (Public) Properties
        [Description("Surface side which is being lit.")]
        [DefaultValue(LightedSurfaceSide.Top)]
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
				// Any value other than Top selects the bottom side.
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
		[Description("Contour line type.")]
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
		[Description("If set, draws wireframe through the filled surface.")]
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
		/// <summary>
		/// Not serialized through a default value; a null fill can be assigned.
		/// </summary>
		[Description("Surface Bitmap fill style fill.")]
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
		/// <summary>
		/// The four range properties set one bound without the swap SetRangesXZ does, so a minimum
		/// above its maximum spreads positions in descending order.
		/// </summary>
		[Description("Maximum X range value.")]
		[DefaultValue(typeof(double), "100")]
		public double RangeMaxX
		{
			get
			{
				return m_dXMax;
			}
			set
			{
				m_dXMax = value;
				m_gridRanges_changed();
			}
		}
		[Description("Minimum X range value.")]
		[DefaultValue(typeof(double), "0")]
		public double RangeMinX
		{
			get
			{
				return m_dXMin;
			}
			set
			{
				m_dXMin = value;
				m_gridRanges_changed();
			}
		}
		[Description("Maximum Z range value.")]
		[DefaultValue(typeof(double), "100")]
		public double RangeMaxZ
		{
			get
			{
				return m_dZMax;
			}
			set
			{
				m_dZMax = value;
				m_gridRanges_changed();
			}
		}
		[Description("Minimum Z range value.")]
		[DefaultValue(typeof(double), "0")]
		public double RangeMinZ
		{
			get
			{
				return m_dZMin;
			}
			set
			{
				m_dZMin = value;
				m_gridRanges_changed();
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
		#endregion

		#region Private Methods

		/// <summary>
		/// Without data only the bound is stored; positions are applied later by
		/// CreateNewDataArray.
		/// </summary>
		private void m_gridRanges_changed()
		{
			if(m_data != null)
			{
				m_updateToGridLimits();
				m_invalidated = true;
				ChildPropertyChanged(this, this, 32u, "");
			}
		}
		#endregion
		/// <summary>
		/// Results of the scrolling inserts; OK is also returned when no cached geometry was
		/// updated.
		/// </summary>
		public enum SurfaceGridInsertResult
		{
			OK,
			NoData,
			ContourLinesInUse,
			WireframeInUse
		}
		#region IDrawable Members
		/// <summary>
		/// After the base allocates the array, positions are filled from the current range bounds.
		/// </summary>
		public override void CreateNewDataArray(int sizeX, int sizeZ)
		{
			base.CreateNewDataArray(sizeX, sizeZ);
			m_updateToGridLimits();
		}
		#endregion

		/// <summary>
		/// X and Z limits come from the range bounds, not from the points; Y limits come from
		/// scanning every height.
		/// </summary>
		public override bool GetMinMaxValues(out PointDouble3D pMin, out PointDouble3D pMax)
		{
			pMin = new PointDouble3D();
			pMax = new PointDouble3D();
			if(m_data != null)
			{
				pMin.X = m_dXMin;
				pMin.Z = m_dZMin;
				pMax.X = m_dXMax;
				pMax.Z = m_dZMax;
				// If either size is 0 the scan is skipped, leaving pMin.Y at double.MaxValue and
				// pMax.Y at double.MinValue.
				double valueMin = double.MaxValue;
				double valueMax = double.MinValue;
				double value = 0;
				// The outer loop runs over m_iSizeX and indexes the first array dimension, despite
				// the loop variable names.
				for(int z = 0; z < m_iSizeX; z++)
				{
					for(int x = 0; x < m_iSizeZ; x++)
					{
						value = m_data[z, x].Y;
						if(value < valueMin)
							valueMin = value;
						if(valueMax < value)
							valueMax = value;
					}
				}
				pMin.Y = valueMin;
				pMax.Y = valueMax;
				return true;
			}
			// Without data both points are left at their defaults.
			return false;
		}
		#region Object overrides
		public override string ToString()
		{
			return "";
		}
		#endregion
	}
}
