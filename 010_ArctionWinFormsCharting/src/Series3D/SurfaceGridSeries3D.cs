namespace Arction.WinForms.Charting.Series3D
{
	using Arction.RenderingDefinitions;
	using Arction.RenderingEngine;
	using Arction.WinForms.Charting.Views.View3D;
	using SharpDX;
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Grid series for <see cref="View3D"/>.
	/// </summary>
	[Serializable]
	[Description("Surface grid series.")]
	public class SurfaceGridSeries3D : SurfaceSeries3DBase
	{
		/// <summary>
		/// Result after inserting/scrolling.
		/// </summary>
		public enum SurfaceGridInsertResult
		{
			/// <summary>
			/// OK.
			/// </summary>
			OK,
			/// <summary>
			/// No data.
			/// </summary>
			NoData,
			/// <summary>
			/// Contour lines in use.
			/// </summary>
			ContourLinesInUse,
			/// <summary>
			/// Wireframe is in use.
			/// </summary>
			WireframeInUse
		}
		#region declaration

		[NonSerialized]
		internal bool m_bDataScrolled;

		internal ContourLineType3D m_contourLineType = ContourLineType3D.FastColorZones;
		internal double m_dXMin;
		internal double m_dXMax = 100;
		internal double m_dZMin;
		internal double m_dZMax = 100;
		internal bool m_bSmoothShading = true;
		#endregion

		#region constructor, destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public SurfaceGridSeries3D() : base(null, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary)
		{
			Init();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">View3D owner.</param>
		/// <param name="xAxis">X axis binding.</param>
		/// <param name="yAxis">Y axis binding.</param>
		/// <param name="zAxis">Z axis binding.</param>
		public SurfaceGridSeries3D(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis) : base(owner, xAxis, yAxis, zAxis)
		{
			Init();
		}

		/// <summary>
		/// Called by Finalize and Dispose to perfrom actual cleanup of memory.
		/// </summary>
		/// <param name="disposing">Called by Dispose if true; called by Finalize if false.</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		void Init()
		{
			m_title.m_strTitleText = "Data 1";
		}
		#endregion

		#region private methods

		/// <summary>
		/// Bitmap fill style.
		/// </summary>
		/// <param name="val">Bitmap fill style.</param>
		private void SetBitmapFill(BitmapFill3D val)
		{
			m_bitmapFill = val;
			// Null clears the fill, and an owner is set only on a non-null fill.
			if (m_bitmapFill != null)
			{
				m_bitmapFill.SetOwner(this);
			}
		}

		/// <summary>
		/// Sets X and Z ranges for the series. Note that data values must match the ranges.
		/// </summary>
		/// <param name="minX">Min X range value.</param>
		/// <param name="maxX">Max X range value.</param>
		/// <param name="minZ">Min Z range value.</param>
		/// <param name="maxZ">Max Z range value.</param>
		public void SetRangesXZ(double minX, double maxX, double minZ, double maxZ)
		{
			// Reversed bounds are swapped, so (10, 0) is stored as 0..10. Z is handled the same
			// way.
			if (minX > maxX)
			{
				double temp = maxX;
				maxX = minX;
				minX = temp;
			}
			m_dXMin = minX;
			m_dXMax = maxX;
			if (minZ > maxZ)
			{
				double temp = maxZ;
				maxZ = minZ;
				minZ = temp;
			}
			m_dZMin = minZ;
			m_dZMax = maxZ;
			SetXZRanges();
			m_bDataChanged = true;
			NotifyChanged(this, this, 32, "");
		}

		/// <summary>
		/// Inserts a new column to back of back and scrolls existing columns so that oldest column is removed.
		/// </summary>
		/// <param name="columnValuesY">New column values.</param>
		/// <param name="newSeriesXMin">X range minimum value for the series after insert.</param>
		/// <param name="newSeriesXMax">X range maximum value for the series after insert.</param>
		/// <param name="newXAxisMin">New X axis minimum value.</param>
		/// <param name="newXAxisMax">New X axis maximum value.</param>
		/// <returns>Operation result.</returns>
		public SurfaceGridInsertResult InsertColumnBackAndScroll(double[] columnValuesY, double newSeriesXMin, double newSeriesXMax, double newXAxisMin, double newXAxisMax)
		{
			// Smooth shading applies only when it is allowed and the current grid size passes the
			// GPU size check.
			bool smoothShading = AllowSmoothShading() && CheckSurfaceSizeForGPU(m_iSizeX, m_iSizeZ);
			// This is taken from the sizes and buffers before anything changes. It is true only
			// when GPU data exists for exactly this grid size, an index buffer is stored and
			// smooth shading is used. It is handed to the renderer update.
			bool rebuildIndices = (m_gpuDrawData != null && m_gpuDrawDataSizeX == m_iSizeX && m_gpuDrawDataSizeZ == m_iSizeZ && m_indexBufferData != null && smoothShading);
			if (m_data == null)
			{
				return SurfaceGridInsertResult.NoData;
			}
			// Any wireframe type other than Surface, dot types included, stops the insert before
			// any data changes. Contour line modes stop it too, while the fast zone modes are
			// allowed.
			if (m_wireframeType != SurfaceWireframeType3D.Surface)
			{
				return SurfaceGridInsertResult.WireframeInUse;
			}
			if (IsContourLineMode())
			{
				return SurfaceGridInsertResult.ContourLinesInUse;
			}
			// Default axes are connected when any of the three is missing, since axis fields are
			// written next.
			if (m_axisX == null || m_axisY == null || m_axisZ == null)
			{
				ConnectToDefaultAxes();
			}

			m_axisX.m_dMinimum = newXAxisMin;
			m_axisX.m_dMaximum = newXAxisMax;
			m_dXMin = newSeriesXMin;
			m_dXMax = newSeriesXMax;

			// The axis limits were written to fields directly, so derived scaling is reset here.
			// This must happen before the world coordinate conversions below use the axis.
			m_axisX.ResetScalingInversingRelatedValues();

			int sizeX = m_iSizeX;
			int sizeZ = m_iSizeZ;

			// Only as many values as the grid has Z rows are used. With sizeZ 50, a 60-value array
			// uses its first 50. A 40-value array leaves rows 40..49 of the new last column with
			// the Y values of the old last column.
			int reqSizeX = columnValuesY.Length;
			if (sizeZ < reqSizeX) reqSizeX = sizeZ;

			if (m_data != null)
			{
				// Column 0 is dropped and whole points, X and Z included, move one column down.
				// The last column keeps its old contents until its Y values are overwritten below.
				// X positions are recomputed from the new range in PrepareData, because
				// m_bDataScrolled is set.
				for (int x = 0; x < sizeX - 1; x++)
					for (int z = 0; z < sizeZ; z++)
					{
						m_data[x, z] = m_data[x + 1, z];
					}
				for (int x = 0; x < reqSizeX; x++)
				{
					m_data[sizeX - 1, x].Y = columnValuesY[x];
				}

				m_bDataScrolled = true;
			}

			View3D view3D = m_owner as View3D;
			// By now m_data and the axis ranges have already been changed, so NoData here does not
			// mean the series is unchanged.
			if (view3D == null || m_chart == null)
			{
				return SurfaceGridInsertResult.NoData;
			}

			DrawData drawData = null;
			// m_drawData is preferred over m_gpuDrawData. With neither, only m_data and the ranges
			// change here.
			if (m_drawData != null) drawData = m_drawData; else if (m_gpuDrawData != null) drawData = m_gpuDrawData;
			if (drawData != null)
			{
				// Only Y is set on this single column of input points, so vectors are built just
				// for the new column.
				SurfacePoint[,] tempInputPoints = new SurfacePoint[1, reqSizeX];
				for (int i = 0; i < reqSizeX; i++)
				{
					tempInputPoints[0, i].Y = columnValuesY[i];
				}

				Vector3[][] extrusionSurfaceVectorArray = view3D.CreateSurfaceVectors(tempInputPoints, this);

				// Normals are inverted when the bottom side is lit, and inverted back when the Z
				// axis is reversed. Bottom lit with a reversed Z axis gives no inversion.
				bool invertNormals = !m_bLightTop;
				if (m_axisZ.m_bReversed)
				{
					invertNormals = !invertNormals;
				}

				// These are heights for the whole grid in world Y. X and Z are passed as 0 because
				// only Y of the result is used.
				float[,] surfacePointHeightInfoArray = new float[sizeX, sizeZ];
				for (int i = 0; i < sizeX; i++)
				{
					for (int j = 0; j < sizeZ; j++)
					{
						surfacePointHeightInfoArray[i, j] = (float)view3D.ConvertSeriesValueTo3DWorldCoord(this, 0, m_data[i, j].Y, 0).Y;
					}
				}
				//Update the series to renderer.
				m_drawDataType = DrawDataType3D.Default;
				m_chart.m_rd.UpdateSurfaceGridSeries3DDrawData(ref drawData, ref m_drawData, ref m_gpuDrawData, ref m_vertexBufferData, ref m_indexBufferData, ref extrusionSurfaceVectorArray, ref m_drawDataType, ref surfacePointHeightInfoArray, sizeX, sizeZ, reqSizeX, m_bSuppressLighting, invertNormals, smoothShading, rebuildIndices);
				// The renderer can replace the draw data object through the ref arguments. The
				// result is stored back into whichever slot is non-null after the call, m_drawData
				// first.
				if (m_drawData != null)
				{
					m_drawData = drawData;
				}
				else
				{
					m_gpuDrawData = drawData;
				}
			}

			m_chart.SetUpdatePending();

			return SurfaceGridInsertResult.OK;
		}

		/// <summary>
		/// Inserts a new row to back of back and scrolls existing rows so that oldest row is removed.
		/// </summary>
		/// <param name="rowValuesY">New row values.</param>
		/// <param name="newSeriesZMin">Z range minimum value for the series after insert.</param>
		/// <param name="newSeriesZMax">Z range maximum value for the series after insert.</param>
		/// <param name="newZAxisMin">New Z axis minimum value.</param>
		/// <param name="newZAxisMax">New Z axis maximum value.</param>
		/// <returns>Operation result.</returns>
		public SurfaceGridInsertResult InsertRowBackAndScroll(double[] rowValuesY, double newSeriesZMin, double newSeriesZMax, double newZAxisMin, double newZAxisMax)
		{
			bool flag = AllowSmoothShading() && CheckSurfaceSizeForGPU(m_iSizeX, m_iSizeZ);
			bool keepIndices = m_gpuDrawData != null && m_gpuDrawDataSizeX == m_iSizeX && m_gpuDrawDataSizeZ == m_iSizeZ && m_indexBufferData != null && flag;
			if (m_data == null)
			{
				return SurfaceGridInsertResult.NoData;
			}
			if (m_wireframeType != SurfaceWireframeType3D.Surface)
			{
				return SurfaceGridInsertResult.WireframeInUse;
			}
			if (IsContourLineMode())
			{
				return SurfaceGridInsertResult.ContourLinesInUse;
			}
			if (m_axisX == null || m_axisY == null || m_axisZ == null)
			{
				ConnectToDefaultAxes();
			}
			m_axisZ.m_dMinimum = newZAxisMin;
			m_axisZ.m_dMaximum = newZAxisMax;
			m_dZMin = newSeriesZMin;
			m_dZMax = newSeriesZMax;
			m_axisZ.ResetScalingInversingRelatedValues();
			int num = m_iSizeX;
			int num2 = m_iSizeZ;
			// Values beyond the grid's X size are ignored. A shorter row leaves the remaining
			// columns with the Y values of the old last row.
			int num3 = rowValuesY.Length;
			if (num < num3)
			{
				num3 = num;
			}
			if (m_data != null)
			{
				// Row 0 is dropped and rows move one step down along Z. The last row is then
				// overwritten below, as far as the new values reach.
				for (int i = 0; i < num2 - 1; i++)
				{
					for (int j = 0; j < num; j++)
					{
						m_data[j, i] = m_data[j, i + 1];
					}
				}
				for (int k = 0; k < num3; k++)
				{
					m_data[k, num2 - 1].Y = rowValuesY[k];
				}
				m_bDataScrolled = true;
				// Y values changed, so cached min/max values must not be reused.
				m_bMinMaxCalculated = false;
			}
			View3D view3D = m_owner as View3D;
			if (view3D == null || m_chart == null || m_chart.m_rd == null)
			{
				return SurfaceGridInsertResult.NoData;
			}
			IRenderingEngine rd = m_chart.m_rd;
			DrawData drawData = null;
			if (m_drawData != null)
			{
				drawData = m_drawData;
			}
			else if (m_gpuDrawData != null)
			{
				drawData = m_gpuDrawData;
			}
			if (drawData != null)
			{
				SurfacePoint[,] array = new SurfacePoint[num3, 1];
				for (int l = 0; l < num3; l++)
				{
					array[l, 0].Y = rowValuesY[l];
				}
				Vector3[][] surfacePointsVectorArray = view3D.CreateSurfaceVectors(array, this);
				bool invertNormalsAverageFromCameraPosition = !m_bLightTop;
				if (m_axisZ.m_bReversed)
				{
					invertNormalsAverageFromCameraPosition = !invertNormalsAverageFromCameraPosition;
				}
				// Only draw data holding vertices with normals is updated. Other draw data is
				// stored back unchanged.
				if (rd.DrawData3DContainsPrimitiveVerticesWithNormals(drawData))
				{
					if (rd.IsDrawData3DIndexed(drawData))
					{
						rd.InsertRowBackAndScrollToSurfaceGrid3DIndexedDrawData(drawData, num, num2, num3, m_bSuppressLighting, invertNormalsAverageFromCameraPosition, ref surfacePointsVectorArray);
						if (m_drawData != null)
						{
							m_drawData = drawData;
						}
						else if (m_gpuDrawData != null)
						{
							m_gpuDrawData = drawData;
						}
						if (flag)
						{
							m_vertexBufferData = m_chart.m_rd.StoreVertexBufferDataFrom3DVertices(m_vertexBufferData, drawData, false);
							// keepIndices is true only when GPU data already exists for this exact
							// grid size and an index buffer is stored. In that case the stored
							// indices are kept and only the vertices are stored again.
							if (!keepIndices)
							{
								m_indexBufferData = m_chart.m_rd.StoreIndexBufferDataFromIndices(m_indexBufferData, drawData, false);
							}
							if (rd.Get3DDDType(drawData) == DrawDataType3D.Triangle_Surface_Grid3D)
							{
								m_drawDataType = DrawDataType3D.Triangle_Surface_Grid3D;
							}
							else
							{
								m_drawDataType = DrawDataType3D.Default;
							}
							// After a smooth-shaded indexed update the draw data is taken out of
							// m_drawData, so the write-back below stores it in m_gpuDrawData
							// instead.
							m_drawData = null;
						}
					}
					else
					{
						// This is the row just before the new last row, which is the old last row
						// after the shift. Its world heights go to the renderer together with the
						// new row. It needs at least two rows, because with one row the index is
						// -1 and the array access throws.
						int num4 = num2 - 2;
						float[] array2 = new float[num];
						for (int m = 0; m < num; m++)
						{
							array2[m] = (float)view3D.ConvertSeriesValueTo3DWorldCoord(this, 0.0, m_data[m, num4].Y, 0.0).Y;
						}
						rd.InsertRowBackAndScrollToSurfaceGrid3DTriangleDrawData(drawData, num, num2, num3, m_bSuppressLighting, invertNormalsAverageFromCameraPosition, num4, array2, ref surfacePointsVectorArray);
					}
				}
				if (m_drawData != null)
				{
					m_drawData = drawData;
				}
				else
				{
					m_gpuDrawData = drawData;
				}
			}
			m_chart.SetUpdatePending();
			return SurfaceGridInsertResult.OK;
		}

		/// <summary>
		/// Scrolls data columns backwards (to left).
		/// </summary>
		/// <param name="sizeX">X size.</param>
		/// <param name="sizeZ">Z size.</param>
		private void ScrollColumnsBackwards(int sizeX, int sizeZ)
		{
			for (int i = 0; i < sizeX - 1; i++)
				for (int j = 0; j < sizeZ; j++)
				{
					m_data[i, j] = m_data[i + 1, j];
				}
		}

		/// <summary>
		/// Scrolls XYZ draw data array columns backwards (to left).
		/// </summary>
		/// <param name="XYZ">Draw data array.</param>
		/// <param name="sizeX">X size.</param>
		/// <param name="sizeZ">Z size.</param>
		private void ScrollColumnsBackwards(SurfacePoint[][] XYZ, int sizeX, int sizeZ)
		{
			for (int i = 0; i < sizeX - 1; i++)
				for (int j = 0; j < sizeZ; j++)
				{
					XYZ[i][j] = XYZ[i + 1][j];
				}
		}

		/// <summary>
		/// Recalculates X and Z ranges of existing data and notifies about the change.
		/// </summary>
		private void UpdateRanges()
		{
			// Without data the new range value is stored, but nothing is recalculated or notified.
			if (m_data != null)
			{
				SetXZRanges();
				m_bDataChanged = true;
				NotifyChanged(this, this, 32, "");
			}
		}
		#endregion

		#region public methods

		#region optimization stuff

		/// <summary>
		/// Allows shape data to be smooth shaded.
		/// </summary>
		/// <returns>True or false.</returns>
		internal override bool AllowSmoothShading()
		{
			return m_bSmoothShading;
		}

		/// <summary>
		/// Determines whether wireframe optimization is enabled.
		/// </summary>
		/// <returns>True or false.</returns>
		internal override bool IsWireframeOptimized()
		{
			if (m_wireframeType == SurfaceWireframeType3D.Wireframe || m_wireframeType == SurfaceWireframeType3D.WireframePalettedByY || m_wireframeType == SurfaceWireframeType3D.WireframeSourcePointColored || m_wireframeType == SurfaceWireframeType3D.WireframePalettedByValue)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether source point coloring is used.
		/// </summary>
		/// <returns>True or false.</returns>
		internal override bool IsSourcePointColored()
		{
			if (m_wireframeType == SurfaceWireframeType3D.WireframeSourcePointColored || m_wireframeType == SurfaceWireframeType3D.DotsSourcePointColored)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether points optimization is enabled.
		/// </summary>
		/// <returns>True or false.</returns>
		internal override bool IsDotsOptimized()
		{
			if (m_wireframeType == SurfaceWireframeType3D.Dots || m_wireframeType == SurfaceWireframeType3D.DotsPalettedByY || m_wireframeType == SurfaceWireframeType3D.DotsSourcePointColored || m_wireframeType == SurfaceWireframeType3D.DotsPalettedByValue)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true if fast mode is used.
		/// </summary>
		/// <returns>True if fast mode is used.</returns>
		internal override bool IsFastContourMode()
		{
			return m_contourLineType == ContourLineType3D.FastColorZones || m_contourLineType == ContourLineType3D.FastPalettedZones;
		}

		/// <summary>
		/// Returns true if contour line mode is used.
		/// </summary>
		/// <returns>True if contour line mode is used.</returns>
		internal override bool IsContourLineMode()
		{
			return m_contourLineType == ContourLineType3D.ColorLineByY || m_contourLineType == ContourLineType3D.PalettedLineByY || m_contourLineType == ContourLineType3D.ColorLineByValue || m_contourLineType == ContourLineType3D.PalettedLineByValue;
		}

		/// <summary>
		/// Returns true if count line by height mode is being used.
		/// </summary>
		/// <returns>True if count line by height mode is being used.</returns>
		internal override bool IsContourLineByY()
		{
			return m_contourLineType == ContourLineType3D.ColorLineByY || m_contourLineType == ContourLineType3D.PalettedLineByY;
		}

		/// <summary>
		/// Returns true if paletted zone fill is being used.
		/// </summary>
		/// <returns>True if paletted zone fill is being used.</returns>
		internal override bool IsPalettedZoneFill()
		{
			return m_contourLineType == ContourLineType3D.FastPalettedZones || m_contourLineType == ContourLineType3D.PalettedLineByY || m_contourLineType == ContourLineType3D.PalettedLineByValue;
		}

		/// <summary>
		/// Refreshes X and Z ranges if data has been scrolled.
		/// </summary>
		internal override void PrepareData()
		{
			// Positions are recomputed only after a scroll. The flag is cleared either way before
			// the base preparation runs.
			if (m_bDataScrolled)
			{
				SetXZRanges();
			}
			m_bDataScrolled = false;
			base.PrepareData();
		}

		/// <summary>
		/// Sets X and Z ranges for the series.
		/// </summary>
		internal void SetXZRanges()
		{
			int XSize = 0;
			int ZSize = 0;
			if (m_data != null)
			{
				XSize = m_data.GetLength(0);
				ZSize = m_data.GetLength(1);
			}

			// This is cleared even when there is no data.
			m_bMinMaxCalculated = false;

			for (int z = 0; z < ZSize; z++)
			{
				for (int x = 0; x < XSize; x++)
				{
					if (XSize > 1)
					{
						// Points are spread evenly from min to max. XMin 0, XMax 100 and 5 columns
						// give X = 0, 25, 50, 75, 100. A single column sits at the minimum, which
						// also avoids dividing by zero.
						m_data[x, z].X = m_dXMin + (x * (m_dXMax - m_dXMin)) / (XSize - 1);
					}
					else
					{
						m_data[x, z].X = m_dXMin;
					}

					if (ZSize > 1)
					{
						m_data[x, z].Z = m_dZMin + (z * (m_dZMax - m_dZMin)) / (ZSize - 1);
					}
					else
					{
						m_data[x, z].Z = m_dZMin;
					}
				}
			}
		}

		/// <summary>
		/// Allocates new data array and free's any previously allocated array.
		/// </summary>
		/// <param name="sizeX">X size.</param>
		/// <param name="sizeZ">Z size.</param>
		public override void CreateNewDataArray(int sizeX, int sizeZ)
		{
			// The positions in the new array are filled from the current ranges right away.
			base.CreateNewDataArray(sizeX, sizeZ);
			SetXZRanges();
		}

		/// <summary>
		/// Gets minumum and mazimum values of the series.
		/// </summary>
		/// <param name="pMin">Min values returned.</param>
		/// <param name="pMax">Mav values returned.</param>
		/// <returns>True if data exists.</returns>
		public override bool GetMinMaxValues(out PointDouble3D pMin, out PointDouble3D pMax)
		{
			pMin = new PointDouble3D();
			pMax = new PointDouble3D();
			if (m_data != null)
			{
				pMin.X = m_dXMin;
				pMin.Z = m_dZMin;
				pMax.X = m_dXMax;
				pMax.Z = m_dZMax;

				// X and Z limits come from the range fields, not the data; only Y is scanned. With
				// a zero-sized grid the Y limits stay at double.MaxValue and double.MinValue while
				// true is still returned.
				double tempMinY = double.MaxValue;
				double tempMaxY = double.MinValue;
				double tempY = 0;
				for (int x = 0; x < m_iSizeX; x++)
					for (int z = 0; z < m_iSizeZ; z++)
					{
						tempY = m_data[x, z].Y;
						if (tempY < tempMinY) tempMinY = tempY;
						if (tempMaxY < tempY) tempMaxY = tempY;
					}
				pMin.Y = tempMinY;
				pMax.Y = tempMaxY;

				return true;
			}
			return false;
		}

		public override string ToString()
		{
			return "";
		}

		#endregion

		#endregion

		#region public properties

		/// <summary>
		/// Determines which side of the surface is being lit.
		/// </summary>
		[DefaultValue(LightedSurfaceSide.Top)]
		[System.ComponentModel.Description("Surface side which is being lit.")]
		public LightedSurfaceSide LightedSurface
		{
			get
			{
				if (!m_bLightTop)
					return LightedSurfaceSide.Bottom;
				else
					return LightedSurfaceSide.Top;
			}
			set
			{
				// Any value other than Top lights the bottom side.
				m_bLightTop = (value == LightedSurfaceSide.Top);
				NotifyChanged(this, this, 32, "");
			}
		}

		/// <summary>
		/// Gets or sets the contour line width of surface series.
		/// </summary>
		[DefaultValue(typeof(double), "1")]
		[System.ComponentModel.Description("Contour line width.")]
		public double ContourLineWidth
		{
			get
			{
				return m_dContourLineWidth;
			}
			set
			{
				m_dContourLineWidth = value;
				AddContourLineWidthToDrawData();
				NotifyChanged(this, this, 64, "");
			}
		}

		/// <summary>
		/// Gets or sets the contour line type.
		/// </summary>
		[System.ComponentModel.Description("Contour line type.")]
		[DefaultValue(ContourLineType3D.FastColorZones)]
		public ContourLineType3D ContourLineType
		{
			get
			{
				return m_contourLineType;
			}
			set
			{
				m_contourLineType = value;
				AddContourLineWidthToDrawData();
				NotifyChanged(this, this, 64, "");
			}
		}

		/// <summary>
		/// Gets or sets if wireframe is drawn through the filled surface.
		/// </summary>
		[System.ComponentModel.Description("If set, draws wireframe through the filled surface.")]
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
				NotifyChanged(this, this, 32, "");
			}
		}

		/// <summary>
		/// Gets or sets surface fill style.
		/// </summary>
		[System.ComponentModel.Description("Surface fill.")]
		[DefaultValue(typeof(SurfaceFillStyle), "PalettedByY")]
		public SurfaceFillStyle Fill
		{
			get
			{
				return m_fillStyle;
			}

			set
			{
				m_fillStyle = value;
				NotifyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets surface Bitmap fill fill style.
		/// </summary>
		[System.ComponentModel.Description("Surface Bitmap fill style fill.")]
		public BitmapFill3D BitmapFill
		{
			get
			{
				return m_bitmapFill;
			}

			set
			{
				SetBitmapFill(value);
				NotifyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets maximum X range value.
		/// </summary>
		[DefaultValue(typeof(double), "100")]
		[System.ComponentModel.Description("Maximum X range value.")]
		public double RangeMaxX
		{
			get
			{
				return m_dXMax;
			}
			set
			{
				m_dXMax = value;
				UpdateRanges();
			}
		}

		/// <summary>
		/// Gets or sets minimum X range value.
		/// </summary>
		[System.ComponentModel.Description("Minimum X range value.")]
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
				UpdateRanges();
			}
		}

		/// <summary>
		/// Gets or sets maximum Z range value.
		/// </summary>
		[System.ComponentModel.Description("Maximum Z range value.")]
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
				UpdateRanges();
			}
		}

		/// <summary>
		/// Gets or sets minimum Z range value.
		/// </summary>
		[System.ComponentModel.Description("Minimum Z range value.")]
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
				UpdateRanges();
			}
		}

		/// <summary>
		/// Gets or sets wireframe type.
		/// </summary>
		[DefaultValue(SurfaceWireframeType3D.Wireframe)]
		[System.ComponentModel.Description("Wireframe type.")]
		public SurfaceWireframeType3D WireframeType
		{
			get
			{
				return m_wireframeType;
			}
			set
			{
				m_wireframeType = value;
				NotifyChanged(this, this, 64, "");
			}
		}

		/// <summary>
		/// Gets or sets whether the shape is smooth shaded or flat shaded.
		/// </summary>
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
				NotifyChanged(this, this, 96, "");
			}
		}

		#endregion

		#region Fields the grid's geometry uses, written for this build from their uses
		/// <summary>Draw data of the surface, and the renderer's cached copy of it (the base's TMB and ANB).</summary>
		internal ref DrawData m_drawData
		{
			get { return ref TMB; }
		}

		internal ref DrawData m_gpuDrawData
		{
			get { return ref ANB; }
		}

		/// <summary>The renderer's vertex and index buffers of the surface, and their draw data type (the base's
		/// YMB, ZMB, DNB).</summary>
		internal ref object m_vertexBufferData
		{
			get { return ref YMB; }
		}

		internal ref object m_indexBufferData
		{
			get { return ref ZMB; }
		}

		internal ref DrawDataType3D m_drawDataType
		{
			get { return ref DNB; }
		}

		/// <summary>Grid size the cached draw data was built for.</summary>
		[NonSerialized]
		internal int m_gpuDrawDataSizeX;
		[NonSerialized]
		internal int m_gpuDrawDataSizeZ;

		[NonSerialized]
		internal bool m_bDataChanged = true;

		/// <summary>The light falls on the top side of the surface.</summary>
		internal bool m_bLightTop = true;
		#endregion
	}
}
