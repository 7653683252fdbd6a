/*
 * Draws the grid as one unfiltered bitmap when pixel rendering is on, and records the screen
 * rectangle the grid covers. RenderAsPixelRendering fills a byte array with one 4-byte slot per
 * cell, chosen by fill style. It then reuses or creates a texture in the renderer and builds
 * rectangle draw data that stretches the texture from the range minimum to the range maximum. A
 * subpixelDevider of 0 selects m_pixelTextureDrawData and any other value selects
 * m_subPixelTextureDrawData. MaintainDrawClipBounds stores the covered screen rectangle per X
 * axis, or as one rectangle for sub-pixel passes.
 */
namespace Arction.Wpf.Charting.SeriesXY
{
	#region using
	using A;
	using System;
	using System.Collections.Generic;
	using Arction.RenderingDefinitions;
	using Arction.Wpf.Charting.Axes;
	using Arction.Wpf.Charting.Views.ViewXY;
	using Arction.Wpf.Charting.TypeConverters;
	using Arction.Wpf.Charting;
	using System.Drawing;
	using System.Windows;
	using System.Threading.Tasks;
	using D = Arction.Wpf.Charting.LightningChart;
	using S = System;
	using F = System.Math;
	#endregion 

	#region IntensityGridSeries

	/// <summary>
	/// IntensityGridSeries.
	/// </summary>
	public partial class IntensityGridSeries
	{
		#region Internal Methods (3) 

		/// <summary>
		/// Renders the data
		/// </summary>
		/// <param name="viewMinXValue"></param>
		/// <param name="viewMaxXValue"></param>
		/// <param name="subpixelX"></param>
		/// <param name="subpixelY"></param>
		/// <param name="subpixelDevider"></param>
		internal unsafe void RenderAsPixelRendering(double viewMinXValue, double viewMaxXValue, int subpixelDevider, float subpixelX, float subpixelY)
		{
			#region Validate
			// With no data source, or with no renderer or view behind the Y axis, nothing is built
			// and the draw data from earlier passes stays as it is.
			if (m_data == null && m_pValuesCustomXY == null && m_yValuesTable == null)
				return;
			if (m_yAS == null || m_yAS.m_rd == null || m_yAS.m_viewXY == null)
				return;
			#endregion

			int xSize = this.m_iSizeX;				// Numbers of points in X direction
			int ySize = this.m_iSizeY;				// Numbers of points in Y direction

			int textureLineSize = m_palette.m_colors.Count;
			int[] textureLine = new int[textureLineSize];		// Intensity strip texture values

			#region Texture color array
			for (int index = 0; index < textureLineSize; index++)
			{
				textureLine[index] = m_palette.m_colors[index].m_color.ToArgb();
			}
			#endregion

			// The texture holds 4 bytes per cell, for example 3 x 2 cells give 24 bytes.
			int pixelCount = 4 * ySize * xSize;				// Texture byte count

			#region Texture color bytes
			byte[] textureBits = new byte[pixelCount];
			const int color4Size = 4;
			bool transposedTexture = false;

			if (m_fillStyle == IntensityFillStyle.FromSurfacePoints)
			{
				if (m_yValuesTable != null)
				{
					if (m_yValuesTableDataOrder == IntensityGridValuesDataOrder.ColumnsRows)
					{
						// Each index1 writes its own set of offsets, so the parallel iterations
						// never write the same bytes.
						Parallel.For(0, xSize, RL.Outside, delegate(int index1)
						{
							fixed (byte* ptr = textureBits)
							{
								for (int index2 = 0; index2 < ySize; index2++)
								{
									// Cells are laid out X-major here, so the texture is ySize
									// wide and xSize high. With xSize 3 and ySize 2, cell (1,1)
									// lands at (1*2+1)*4 = 12.
									int textureOffset = (index1 * ySize + index2) * 4;

									int color = ConversionRoutines.ConvertArgbColorToInt32(m_data[index1, index2].Color);
									*(int*)(ptr + textureOffset) = color;
								}
							}
						});
						// Tells the texture and rectangle calls below to swap width and height.
						transposedTexture = true;
					}
					else
					{
						Parallel.For(0, ySize, RL.Outside, delegate(int index1)
						{
							fixed (byte* ptr = textureBits)
							{
								for (int index2 = 0; index2 < this.m_iSizeX; index2++)
								{
									// Row-major layout, where index1 is the Y row. With m_iSizeX
									// 3, cell x=1, y=1 lands at 4*(1*3+1) = 16.
									int textureOffset = 4 * (index1 * this.m_iSizeX + index2);

									int color = ConversionRoutines.ConvertArgbColorToInt32(m_data[index2, index1].Color);
									*(int*)(ptr + textureOffset) = color;
								}
							}
						});
					}
				}
				else
				{
					Parallel.For(0, this.m_iSizeX, RL.Outside, delegate(int index1)
					{
						fixed (byte* ptr = textureBits)
						{
							for (int index2 = 0; index2 < ySize; index2++)
							{
								// Same row-major layout as the branch above, but the loop runs per
								// X column.
								int textureOffset = 4 * (index2 * this.m_iSizeX + index1);

								int color = ConversionRoutines.ConvertArgbColorToInt32(m_data[index1, index2].Color);
								*(int*)(ptr + textureOffset) = color;
							}
						}
					});
				}
			}
			else if (m_fillStyle == IntensityFillStyle.Paletted && m_palette.m_colors.Count > 0)
			{
				// The palette's value span runs from the first color's value to the last color's
				// value. These fields are also read by BuildPaletteIndexArray for clamping.
				m_paletteMinimumValue = (float)m_palette.m_colors[0].m_dMaxValue;
				m_paletteMaximumValue = (float)m_palette.m_colors[m_palette.m_colors.Count - 1].m_dMaxValue;
				// Each cell stores an index in 0..0xFFFFFF into this span, not an ARGB color.
				const float range = 0xFFFFFF/*(16.7M)*/;//Color values.

				// Builds the palette of idexes for the texture.
				BuildPaletteIndexArray(textureBits
					, m_paletteMinimumValue
					, m_paletteMaximumValue
					, range
					, this.m_iSizeX
					, ySize);
			}
			else if (m_fillStyle == IntensityFillStyle.Toned)
			{
				fixed (byte* ptrTexture = textureBits)
				{
					int toneInt32Color = m_toneColor.ToArgb();
					// Every cell gets the same tone color, written 4 bytes at a time.
					for (int indexByte = 0; indexByte < pixelCount; indexByte += color4Size)
					{
						*(int*)(ptrTexture + indexByte) = toneInt32Color;
					}
				}
			}
			#endregion

			// Asks the renderer for a texture already tied to the chosen draw data. A negative
			// result means none can be reused.
			int previouslyCreatedTexture = -1;
			if (subpixelDevider == 0)
			{
				if (transposedTexture)
				{
					this.m_yAS.m_rd.UpdateIntensityGridPixelTexture(m_pixelTextureDrawData, out previouslyCreatedTexture, ySize, this.m_iSizeX);
				}
				else
				{
					this.m_yAS.m_rd.UpdateIntensityGridPixelTexture(m_pixelTextureDrawData, out previouslyCreatedTexture, this.m_iSizeX, ySize);
				}
			}
			else
			{
				if (transposedTexture)
				{
					this.m_yAS.m_rd.UpdateIntensityGridPixelTexture(m_subPixelTextureDrawData, out previouslyCreatedTexture, ySize, this.m_iSizeX);
				}
				else
				{
					this.m_yAS.m_rd.UpdateIntensityGridPixelTexture(m_subPixelTextureDrawData, out previouslyCreatedTexture, this.m_iSizeX, ySize);
				}
			}

			// Update (if passed texture reference is not -1) or create a new texture of graduated rectangle pixel values.
			int textureReference = -1;
			// A reused texture only gets new bytes; otherwise a fresh texture is created with the
			// same dimensions.
			if (0 <= previouslyCreatedTexture)
			{
				if (transposedTexture)
				{
					this.m_yAS.m_rd.SetTextureBytes(previouslyCreatedTexture, textureBits, ySize, this.m_iSizeX);
				}
				else
				{
					this.m_yAS.m_rd.SetTextureBytes(previouslyCreatedTexture, textureBits, this.m_iSizeX, ySize);
				}
				textureReference = previouslyCreatedTexture;
			}
			else
			{
				if (transposedTexture)
				{
					textureReference = this.m_yAS.m_rd.CreateTexture(textureBits, ySize, this.m_iSizeX);
				}
				else
				{
					textureReference = this.m_yAS.m_rd.CreateTexture(textureBits, this.m_iSizeX, ySize);
				}
			}

			#region Axisx Axisy New texturevorectangle
			if (this.m_axisX != null && this.m_axisY != null && this.m_axisX.m_axisXAndIntensityGridSeriesData != null && VH.O(this.m_axisX.m_axisYAndIntensityGridSeriesData, null))
			{
				// Range ends become pixel columns, rounded to the nearest pixel by floor(x + 0.5).
				// For example, 12.5 gives 13 and 12.4 gives 12.
				float pixel1X = (float)Math.Floor(m_axisX.GetCoordByValueX(viewMinXValue, m_axisX.m_axisYAndIntensityGridSeriesData.m_min, m_axisX.m_axisYAndIntensityGridSeriesData.m_max, m_dXMin, m_axisX.m_axisXAndIntensityGridSeriesData.m_dblAxisRangeLength, m_axisX.m_axisYAndIntensityGridSeriesData.m_availableCoordRange.Width, m_axisX.m_axisYAndIntensityGridSeriesData.m_availableCoordRange.Left, m_axisX.m_axisYAndIntensityGridSeriesData.m_availableCoordRange.Right) + 0.5);
				float pixel2X = (float)Math.Floor(m_axisX.GetCoordByValueX(viewMinXValue, m_axisX.m_axisYAndIntensityGridSeriesData.m_min, m_axisX.m_axisYAndIntensityGridSeriesData.m_max, m_dXMax, m_axisX.m_axisXAndIntensityGridSeriesData.m_dblAxisRangeLength, m_axisX.m_axisYAndIntensityGridSeriesData.m_availableCoordRange.Width, m_axisX.m_axisYAndIntensityGridSeriesData.m_availableCoordRange.Left, m_axisX.m_axisYAndIntensityGridSeriesData.m_availableCoordRange.Right) + 0.5);
				float pixel1Y = (float)Math.Floor(m_axisY.GetCoordByValueY(m_dYMin) + 0.5f);
				float pixel2Y = (float)Math.Floor(m_axisY.GetCoordByValueY(m_dYMax) + 0.5f);

				// Which edge gets the LightningChart.BV offset depends on axis direction: the
				// min-X edge for a reversed X axis, otherwise the max-X edge.
				if (m_axisX.m_bReversed)
				{
					pixel1X += LightningChart.BV; 
				}
				else
				{
					pixel2X += LightningChart.BV;
				}

				// The Y axis mirrors the X rule: the max-Y edge when reversed, the min-Y edge
				// otherwise.
				if (m_axisY.m_bReversed)
				{
					pixel2Y += LightningChart.BV; 
				}
				else
				{
					pixel1Y += LightningChart.BV;
				}

				if (subpixelDevider == 0)
				{
					this.m_yAS.m_rd.MakeRectangleTextureDrawData(ref m_pixelTextureDrawData, textureReference, pixel1X, pixel2X, pixel1Y, pixel2Y, m_axisX.m_bReversed, m_axisY.m_bReversed, transposedTexture);
				}
				else
				{
					this.m_yAS.m_rd.MakeRectangleTextureDrawData(ref m_subPixelTextureDrawData, textureReference, pixel1X, pixel2X, pixel1Y, pixel2Y, m_axisX.m_bReversed, m_axisY.m_bReversed, transposedTexture);
				}
			}
			#endregion
			// A texture created during this call, rather than reused, is passed to the rendering
			// cache's DisposeTexture after the draw data has been built from it.
			if (0 <= textureReference && previouslyCreatedTexture < 0)
			{
				this.GetRenderingCache().DisposeTexture(textureReference);
			}

			// Clears the flag slot for this pass kind. The RangeMaxX setter sets slots 0 and 1
			// back to true.
			m_unallocateDrawData[subpixelDevider] = false;
		}// RenderAsPixelRendering() 

		/// <summary>
		/// Writes palette indexes in row-major order (offset 4*(y*sizeX+x)) for all three sources,
		/// so this output is never transposed.
		/// </summary>
		private unsafe void BuildPaletteIndexArray(byte[] textureBits, float min, float max, float range, int arraySizeX, int arraySizeY)
		{
			const int color4Size = 4;

			// Without a Y axis the texture stays zero-filled.
			if (m_yAS == null)
			{
				return;
			}

			//color step
			float colorStep = (max - min) / range;

			// Custom value arrays are indexed [x][y] for ColumnsRows and [y][x] for RowsColumns.
			// Otherwise m_data is read.
			if (m_pValuesCustomXY != null && m_yValuesTableDataOrder == IntensityGridValuesDataOrder.ColumnsRows)
			{
				#region ptr_texture
				Parallel.For(0, arraySizeX, RL.Outside, delegate(int index1)
				{
					fixed (byte* ptrTexture = textureBits)
					{
						for (int index2 = 0; index2 < arraySizeY; index2++)
						{
							float value = (float)m_pValuesCustomXY[index1][index2];

							int textureOffset = color4Size * (index2 * arraySizeX + index1);

							// Values outside the palette span are clamped to its ends. With a span
							// of 0..100, the value 150 becomes 100 and -5 becomes 0.
							if (value > m_paletteMaximumValue) (value) = m_paletteMaximumValue;
							if (value < m_paletteMinimumValue) value = m_paletteMinimumValue;

							// With a span of 0..100, the value 50 gives about half of 0xFFFFFF,
							// about 8.39 million, truncated to an int.
							float colorDistance = (value - m_paletteMinimumValue) / colorStep;
							// Keeps float rounding from pushing the index past the top of the
							// range.
							if (colorDistance > range) colorDistance = range;
							*(int*)(ptrTexture + textureOffset) = (int)colorDistance;
						}
					}
				});
				#endregion
			}
			else if (m_pValuesCustomXY != null && m_yValuesTableDataOrder == IntensityGridValuesDataOrder.RowsColumns)
			{
				#region ptr_texture
				Parallel.For(0, arraySizeX, RL.Outside, delegate(int index1)
				{
					fixed (byte* ptrTexture = textureBits)
					{
						for (int index2 = 0; index2 < arraySizeY; index2++)
						{
							float value = (float)m_pValuesCustomXY[index2][index1];

							int textureOffset = color4Size * (index2 * arraySizeX + index1);

							if (value > m_paletteMaximumValue) (value) = m_paletteMaximumValue;
							if (value < m_paletteMinimumValue) value = m_paletteMinimumValue;

							float colorDistance = (value - m_paletteMinimumValue) / colorStep;
							if (colorDistance > range) colorDistance = range;
							*(int*)(ptrTexture + textureOffset) = (int)colorDistance;
						}
					}
				});
				#endregion
			}
			else
			{
				#region ptr_texture
				Parallel.For(0, arraySizeX, RL.Outside, delegate(int index1)
				{
					fixed (byte* ptrTexture = textureBits)
					{
						for (int index2 = 0; index2 < arraySizeY; index2++)
						{
							float value = (float)this.m_data[index1, index2].Value;

							int textureOffset = color4Size * (index2 * arraySizeX + index1);

							if (value > m_paletteMaximumValue) (value) = m_paletteMaximumValue;
							if (value < m_paletteMinimumValue) value = m_paletteMinimumValue;

							float colorDistance = (value - m_paletteMinimumValue) / colorStep;
							if (colorDistance > range) colorDistance = range;
							*(int*)(ptrTexture + textureOffset) = (int)colorDistance;
						}
					}
				});
				#endregion
			}
		}

		/// <summary>
		/// Stores the screen bounds of the grid range.
		/// </summary>
		/// <param name="subpixelX"></param>
		/// <param name="subpixelY"></param>
		/// <param name="viewMinXValue"></param>
		/// <param name="viewMaxXValue"></param>
		/// <param name="subpixelDevider"></param>
		private void MaintainDrawClipBounds(float subpixelX, float subpixelY, double viewMinXValue, double viewMaxXValue, int subpixelDevider)
		{
			// With no axis or view there are no coordinates to convert, so the stored bounds are
			// left unchanged.
			if (m_yAS == null || m_yAS.m_viewXY == null || m_axisX == null || m_axisY == null)
			{
				return;
			}

			// Converts the two range corners to screen coordinates with the same sub-pixel offsets
			// as the pass being drawn.
			Arction.RenderingDefinitions.PointFloat corner1 = m_yAS.m_viewXY.GetCoordinatesByValues(m_dXMin, m_dYMin, subpixelX, subpixelY, viewMinXValue, viewMaxXValue, m_axisX, m_axisY);
			Arction.RenderingDefinitions.PointFloat corner2 = m_yAS.m_viewXY.GetCoordinatesByValues(m_dXMax, m_dYMax, subpixelX, subpixelY, viewMinXValue, viewMaxXValue, m_axisX, m_axisY);

			// Corners can arrive in any order, for example on reversed axes, so each edge is taken
			// as a min or max. Corners (100,300) and (400,50) give left 100, top 50, width 300,
			// height 250.
			float left = corner1.X;
			if (corner2.X < left)
			{
				left = corner2.X;
			}

			float right = corner1.X;
			if (corner2.X > right)
			{
				right = corner2.X;
			}

			float top = corner1.Y;
			if (corner2.Y < top)
			{
				top = corner2.Y;
			}

			float bottom = corner1.Y;
			if (corner2.Y > bottom)
			{
				bottom = corner2.Y;
			}

			RectangleF bounds = new RectangleF(left, top, right - left, bottom - top);

			// Normal passes keep one rectangle per X axis, keyed by m_axisIndex.
			if (subpixelDevider == 0)
			{
				List<RectangleF> boundsList = m_gridDrawClipBoundsList;
				// Appends when the list has fewer than m_axisIndex+1 entries, and otherwise
				// overwrites the entry at m_axisIndex.
				if (boundsList.Count < m_axisX.m_axisIndex + 1)
				{
					boundsList.Add(bounds);
					return;
				}
				boundsList[m_axisX.m_axisIndex] = bounds;
				return;
			}

			// Sub-pixel passes keep a single rectangle, replaced on each pass.
			m_gridSubDrawClipBounds = bounds;
		}// MaintainDrawClipBounds() 
		#endregion 
	}
	#endregion IntensityGridSeries
}
