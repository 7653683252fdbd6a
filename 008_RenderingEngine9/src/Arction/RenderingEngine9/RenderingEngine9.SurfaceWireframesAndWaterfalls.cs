/*
 * Builds Direct3D9 draw data for 3D surface wireframes, surface contour lines and waterfall
 * series, and allocates the multisampled render target and depth-stencil surfaces. Grid positions
 * come in column-first (aGridCoordsW[col][row]); each is shifted by the wireframe offset and
 * emitted as endpoint pairs of a line list. Those pairs then go either to MakeLineDrawData3D /
 * MakeValueLineDrawData3D, or straight into the point arrays of a DrawDataLogic. The waterfall
 * method first writes a triangle mesh, then reads the finished vertex positions back to build its
 * wireframe, so the mesh has to be complete before the wireframe step runs. Results go back
 * through ref DrawData parameters, and several paths dispose the object those parameters held
 * before.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;
using SharpDX.Direct3D9;
using SharpDX;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using ColorRD = Arction.RenderingDefinitions.ColorRD;


#pragma warning disable 618 //Disable compiler warnings "...is obsolete..."
namespace Arction.RenderingEngine9
{
	/// <summary>
	/// DirectX9 graphics input layer implementation for LightningChart.
	/// </summary>
	public partial class RenderingEngine9 : RenderingEngineBase
	{
		#region Wireframe and gridlines

		/// <summary>
		/// Emits one line segment per horizontal and vertical grid edge, as pairs of endpoints.
		/// Color comes from one of three sources: the value array (wireframeValuePointColors, which
		/// wins if both flags are set), the per-point ARGB colors, or the single lineColor.
		/// aGridCoordsW and values are indexed [col][row]. aSurfacePointColors is row-major with a
		/// stride of vertexCols.
		/// </summary>
		public override void MakeSurfaceSeriesWireFrameDrawData3D(int vertexCols, int vertexRows, ref DrawData ddWireframe, ref SharpDX.Vector3[][] aGridCoordsW, ref int[] aSurfacePointColors, LineOptimization lineOptimization, int lineColor, float lineWidth, LinePattern linePattern, int linePatternScale, SharpDX.Vector3 wireframeOffset, bool wireframeSourcePointColors, bool wireframeValuePointColors, float[,] values)
		{
			// An existing DrawDataLogic is reused in place. Anything else is replaced by a new
			// instance, which is handed back to the caller at once through ddWireframe.
			DrawDataLogic dd = null;
			if (ddWireframe is DrawDataLogic)
				dd = ddWireframe as DrawDataLogic;
			else
			{
				dd = new DrawDataLogic(this);
				ddWireframe = dd;
			}


			#region LineOptimization.Speed
			// Every optimization other than None builds a plain point list here and leaves
			// geometry generation to MakeLineDrawData3D, which returns a new draw data object.
			if (lineOptimization != LineOptimization.None)
			{
				// This counts segments, not vertices. Each row has vertexCols-1 horizontal edges
				// and each column has vertexRows-1 vertical edges. Example: 3 columns by 2 rows
				// gives 2*2 + 3*1 = 7 segments, so 14 endpoints.
				int uiVertexCount = vertexRows * (vertexCols - 1) + vertexCols * (vertexRows - 1);
				int iIndex = 0;

				SharpDX.Vector3 v3P1;
				// Each segment takes two consecutive slots. iIndex advances by 2 per segment and
				// ends at exactly uiVertexCount*2.
				SharpDX.Vector3[] aV3P = new SharpDX.Vector3[uiVertexCount * 2];
				float[] aValues = null;		//Optional.
				ColorRD[] aColors = null;	//Optional.
				// At most one per-endpoint array is allocated. The value array takes precedence,
				// matching the if/else order used when the arrays are filled.
				if (wireframeValuePointColors)
					aValues = new float[uiVertexCount * 2];
				else if (wireframeSourcePointColors)
					aColors = new ColorRD[uiVertexCount * 2];

				// For each grid point, the right-hand edge is written first and then the downward
				// edge. Points in the last column skip the right edge, and points in the last row
				// skip the downward edge.
				for (int iRow = 0; iRow < vertexRows; iRow++)
				{
					for (int iCol = 0; iCol < vertexCols; iCol++)
					{
						if (iCol < vertexCols - 1)
						{
							// The start endpoint takes the data of point (iCol, iRow), and the end
							// endpoint takes the data of its right neighbour (iCol+1, iRow).
							if (wireframeValuePointColors)
								aValues[iIndex] = values[iCol, iRow];
							else if (wireframeSourcePointColors)
								aColors[iIndex] = ColorRD.FromArgb(aSurfacePointColors[iCol + iRow * vertexCols]);

							v3P1 = aGridCoordsW[iCol][iRow];
							aV3P[iIndex].X = v3P1.X + wireframeOffset.X;
							aV3P[iIndex].Y = v3P1.Y + wireframeOffset.Y;
							aV3P[iIndex].Z = v3P1.Z + wireframeOffset.Z;


							if (wireframeValuePointColors)
								aValues[iIndex + 1] = values[iCol + 1, iRow];
							else if (wireframeSourcePointColors)
								aColors[iIndex + 1] = ColorRD.FromArgb(aSurfacePointColors[iCol + 1 + iRow * vertexCols]);

							v3P1 = aGridCoordsW[iCol + 1][iRow];
							aV3P[iIndex + 1].X = v3P1.X + wireframeOffset.X;
							aV3P[iIndex + 1].Y = v3P1.Y + wireframeOffset.Y;
							aV3P[iIndex + 1].Z = v3P1.Z + wireframeOffset.Z;
							iIndex += 2;
						}
						// A vertical edge runs from (iCol, iRow) to (iCol, iRow+1). In
						// aSurfacePointColors that neighbour is vertexCols entries further on.
						if (iRow < vertexRows - 1)
						{
							if (wireframeValuePointColors)
								aValues[iIndex] = values[iCol, iRow];
							else if (wireframeSourcePointColors)
								aColors[iIndex] = ColorRD.FromArgb(aSurfacePointColors[iCol + iRow * vertexCols]);

							v3P1 = aGridCoordsW[iCol][iRow];
							aV3P[iIndex].X = v3P1.X + wireframeOffset.X;
							aV3P[iIndex].Y = v3P1.Y + wireframeOffset.Y;
							aV3P[iIndex].Z = v3P1.Z + wireframeOffset.Z;


							if (wireframeValuePointColors)
								aValues[iIndex + 1] = values[iCol, iRow + 1];
							else if (wireframeSourcePointColors)
								aColors[iIndex + 1] = ColorRD.FromArgb(aSurfacePointColors[iCol + (iRow + 1) * vertexCols]);

							v3P1 = aGridCoordsW[iCol][iRow + 1];
							aV3P[iIndex + 1].X = v3P1.X + wireframeOffset.X;
							aV3P[iIndex + 1].Y = v3P1.Y + wireframeOffset.Y;
							aV3P[iIndex + 1].Z = v3P1.Z + wireframeOffset.Z;
							iIndex += 2;
						}
					}
				}

				// The previous draw data is released before the freshly built one is assigned back
				// to the caller's reference.
				DisposeItem(ref ddWireframe);

				// The true argument marks aV3P as a line list, so consecutive endpoint pairs
				// become separate segments. Antialiasing is always Full on this path.
				if (wireframeValuePointColors)
				{
					ddWireframe = MakeValueLineDrawData3D(aV3P, true, lineWidth, lineOptimization, linePattern, linePatternScale, LineAntialias.Full, aValues);
					return;
				}
				else if (wireframeSourcePointColors)
				{
					ddWireframe = MakeLineDrawData3D(aV3P, true, lineWidth, lineOptimization, linePattern, linePatternScale, LineAntialias.Full, aColors);
					return;
				}
				else
				{
					ddWireframe = MakeLineDrawData3D(aV3P, true, lineWidth, lineOptimization, linePattern, linePatternScale, LineAntialias.Full, ColorRD.FromArgb(lineColor));
					return;
				}
			}
			#endregion

			#region LineOptimization.None
			// Without optimization, points are written directly into dd, and the pattern and width
			// fields stored on dd drive the drawing later.
			int uiLinePointCount = vertexRows * (vertexCols - 1) + vertexCols * (vertexRows - 1);
			dd.m_patternType = linePattern;
			dd.m_patternScale = linePatternScale;
			dd.m_patternAntialias = LineAntialias.Full;
			dd.m_lineWidth = lineWidth;
			// This one pattern value changes the primitive type: Line_Strip_debug when coloring by
			// value, otherwise Line. Every other pattern uses Line_Strip.
			if (linePattern == (LinePattern)0x55555555)
				dd.m_drawDataType = wireframeValuePointColors ? DrawDataType3D.Line_Strip_debug : DrawDataType3D.Line;
			else
				dd.m_drawDataType = DrawDataType3D.Line_Strip;


			if (wireframeValuePointColors)
			{
				#region wireframeValuePointColors
				int iIndex = 0;
				// The -1 pattern gets exactly two points per segment, so the array size is known
				// up front. Any other pattern yields a variable number of dash points, so those
				// branches collect them in a List.
				if (linePattern == unchecked((LinePattern)(-1)))
				{
					// Each vertex stores its data value in the Color field. For example,
					// values[0,0] = 5 and values[1,0] = 9 give a first segment whose endpoint
					// Colors are 5 and 9.
					dd.m_aP_TimeColor = new PointFloat3DColorValue[uiLinePointCount * 2];

					for (int iRow = 0; iRow < vertexRows; iRow++)
					{
						for (int iCol = 0; iCol < vertexCols; iCol++)
						{
							if (iCol < vertexCols - 1)
							{
								SharpDX.Vector3 v3P;
								v3P = aGridCoordsW[iCol][iRow];
								dd.m_aP_TimeColor[iIndex].X = v3P.X + wireframeOffset.X;
								dd.m_aP_TimeColor[iIndex].Y = v3P.Y + wireframeOffset.Y;
								dd.m_aP_TimeColor[iIndex].Z = v3P.Z + wireframeOffset.Z;
								dd.m_aP_TimeColor[iIndex].Color = values[iCol, iRow];
								iIndex++;

								SharpDX.Vector3 v3P2;
								v3P2 = aGridCoordsW[iCol + 1][iRow];
								dd.m_aP_TimeColor[iIndex].X = v3P2.X + wireframeOffset.X;
								dd.m_aP_TimeColor[iIndex].Y = v3P2.Y + wireframeOffset.Y;
								dd.m_aP_TimeColor[iIndex].Z = v3P2.Z + wireframeOffset.Z;
								dd.m_aP_TimeColor[iIndex].Color = values[iCol + 1, iRow];
								iIndex++;
							}
							if (iRow < vertexRows - 1)
							{
								SharpDX.Vector3 v3P;
								v3P = aGridCoordsW[iCol][iRow];
								dd.m_aP_TimeColor[iIndex].X = v3P.X + wireframeOffset.X;
								dd.m_aP_TimeColor[iIndex].Y = v3P.Y + wireframeOffset.Y;
								dd.m_aP_TimeColor[iIndex].Z = v3P.Z + wireframeOffset.Z;
								dd.m_aP_TimeColor[iIndex].Color = values[iCol, iRow];
								iIndex++;

								v3P = aGridCoordsW[iCol][iRow + 1];
								dd.m_aP_TimeColor[iIndex].X = v3P.X + wireframeOffset.X;
								dd.m_aP_TimeColor[iIndex].Y = v3P.Y + wireframeOffset.Y;
								dd.m_aP_TimeColor[iIndex].Z = v3P.Z + wireframeOffset.Z;
								dd.m_aP_TimeColor[iIndex].Color = values[iCol, iRow + 1];
								iIndex++;
							}
						}
					}
				}
				else
				{
					#region Non-solid pattern
					// The capacity guesses two dash points per endpoint. The list grows past that
					// if the pattern produces more.
					List<PointFloat3DColorValue> lstPts = new List<PointFloat3DColorValue>(uiLinePointCount * 2 * 2);

					SharpDX.Vector3[] twoPoints = new SharpDX.Vector3[2];
					// In the value branch the dash colors go unused. The value is instead
					// interpolated below from each dash point's position in the returned array.
					int[] aColorIndexes = new int[] { 0, int.MaxValue };
					for (int iRow = 0; iRow < vertexRows; iRow++)
					{
						for (int iCol = 0; iCol < vertexCols; iCol++)
						{
							if (iCol < vertexCols - 1)
							{
								SharpDX.Vector3 v3P = aGridCoordsW[iCol][iRow];
								SharpDX.Vector3 v3P2 = aGridCoordsW[iCol + 1][iRow];

								twoPoints[0].X = v3P.X + wireframeOffset.X;
								twoPoints[0].Y = v3P.Y + wireframeOffset.Y;
								twoPoints[0].Z = v3P.Z + wireframeOffset.Z;
								twoPoints[1].X = v3P2.X + wireframeOffset.X;
								twoPoints[1].Y = v3P2.Y + wireframeOffset.Y;
								twoPoints[1].Z = v3P2.Z + wireframeOffset.Z;

								// The segment is split into dash vertices according to linePattern
								// and linePatternScale. twoPoints is reused for every segment, so
								// it must be fully overwritten before each call.
								Vector3ColorInt[] dashVectors =
									CreatePatterned3DHairLine(twoPoints, null, true, linePattern, linePatternScale, aColorIndexes);

								for (int i = 0; i < dashVectors.Length; i++)
								{
									// The value is interpolated linearly by dash vertex index, not
									// by distance along the edge. Example: end values 10 and 20
									// with 5 dash vertices give 10, 12.5, 15, 17.5 and 20.
									float fColorValue = (float)(values[iCol, iRow] + i / (float)(dashVectors.Length - 1) * (values[iCol + 1, iRow] - values[iCol, iRow]));
									PointFloat3DColorValue pt = new PointFloat3DColorValue(dashVectors[i].Position, fColorValue);
									lstPts.Add(pt);
								}
							}
							if (iRow < vertexRows - 1)
							{
								SharpDX.Vector3 v3P = aGridCoordsW[iCol][iRow];
								SharpDX.Vector3 v3P2 = aGridCoordsW[iCol][iRow + 1];

								twoPoints[0].X = v3P.X + wireframeOffset.X;
								twoPoints[0].Y = v3P.Y + wireframeOffset.Y;
								twoPoints[0].Z = v3P.Z + wireframeOffset.Z;
								twoPoints[1].X = v3P2.X + wireframeOffset.X;
								twoPoints[1].Y = v3P2.Y + wireframeOffset.Y;
								twoPoints[1].Z = v3P2.Z + wireframeOffset.Z;

								Vector3ColorInt[] dashVectors =
									CreatePatterned3DHairLine(twoPoints, null, true, linePattern, linePatternScale, aColorIndexes);

								for (int i = 0; i < dashVectors.Length; i++)
								{
									float fColorValue = (float)(values[iCol, iRow] + i / (float)(dashVectors.Length - 1) * (values[iCol, iRow + 1] - values[iCol, iRow]));
									PointFloat3DColorValue pt = new PointFloat3DColorValue(dashVectors[i].Position, fColorValue);
									lstPts.Add(pt);
								}
							}
						}
					}
					// The collected dash points of all edges become the vertex array in a single
					// copy.
					dd.m_aP_TimeColor = lstPts.ToArray();
					#endregion
				}
				#endregion
			}
			else
			{
				#region wireframeSourcePointColors || wireframe single color
				int iIndex = 0;
				if (linePattern == unchecked((LinePattern)(-1)))
				{
					// One colored point per endpoint. The Color is either the ARGB of the matching
					// source point or lineColor.
					dd.m_aPoints = new PointFloat3DColored[uiLinePointCount * 2];

					for (int iRow = 0; iRow < vertexRows; iRow++)
					{
						for (int iCol = 0; iCol < vertexCols; iCol++)
						{
							if (iCol < vertexCols - 1)
							{
								SharpDX.Vector3 v3P;
								v3P = aGridCoordsW[iCol][iRow];
								dd.m_aPoints[iIndex].X = v3P.X + wireframeOffset.X;
								dd.m_aPoints[iIndex].Y = v3P.Y + wireframeOffset.Y;
								dd.m_aPoints[iIndex].Z = v3P.Z + wireframeOffset.Z;
								// Source colors are row-major. The point (iCol, iRow) is at
								// iRow*vertexCols + iCol, and its right neighbour is one entry
								// later.
								if (wireframeSourcePointColors)
									dd.m_aPoints[iIndex].Color = aSurfacePointColors[iRow * vertexCols + iCol];
								else
									dd.m_aPoints[iIndex].Color = lineColor;
								iIndex++;

								SharpDX.Vector3 v3P2;
								v3P2 = aGridCoordsW[iCol + 1][iRow];
								dd.m_aPoints[iIndex].X = v3P2.X + wireframeOffset.X;
								dd.m_aPoints[iIndex].Y = v3P2.Y + wireframeOffset.Y;
								dd.m_aPoints[iIndex].Z = v3P2.Z + wireframeOffset.Z;
								if (wireframeSourcePointColors)
									dd.m_aPoints[iIndex].Color = aSurfacePointColors[iRow * vertexCols + iCol + 1];
								else
									dd.m_aPoints[iIndex].Color = lineColor;
								iIndex++;
							}
							if (iRow < vertexRows - 1)
							{
								SharpDX.Vector3 v3P;
								v3P = aGridCoordsW[iCol][iRow];
								dd.m_aPoints[iIndex].X = v3P.X + wireframeOffset.X;
								dd.m_aPoints[iIndex].Y = v3P.Y + wireframeOffset.Y;
								dd.m_aPoints[iIndex].Z = v3P.Z + wireframeOffset.Z;
								if (wireframeSourcePointColors)
									dd.m_aPoints[iIndex].Color = aSurfacePointColors[iRow * vertexCols + iCol];
								else
									dd.m_aPoints[iIndex].Color = lineColor;
								iIndex++;

								v3P = aGridCoordsW[iCol][iRow + 1];
								dd.m_aPoints[iIndex].X = v3P.X + wireframeOffset.X;
								dd.m_aPoints[iIndex].Y = v3P.Y + wireframeOffset.Y;
								dd.m_aPoints[iIndex].Z = v3P.Z + wireframeOffset.Z;
								if (wireframeSourcePointColors)
									dd.m_aPoints[iIndex].Color = aSurfacePointColors[(iRow + 1) * vertexCols + iCol];
								else
									dd.m_aPoints[iIndex].Color = lineColor;
								iIndex++;
							}
						}
					}
				}
				else
				{
					// Dashes take their colors from CreatePatterned3DHairLine, which is given the
					// two endpoint colors of each edge through aColorIndexes.
					List<PointFloat3DColored> lstPts = new List<PointFloat3DColored>(uiLinePointCount * 2 * 2);

					SharpDX.Vector3[] twoPoints = new SharpDX.Vector3[2];
					// This array is rewritten before every call, carrying either the two source
					// colors of the edge or lineColor twice.
					int[] aColorIndexes = new int[] { 0, 1 };
					for (int iRow = 0; iRow < vertexRows; iRow++)
					{
						for (int iCol = 0; iCol < vertexCols; iCol++)
						{
							if (iCol < vertexCols - 1)
							{
								SharpDX.Vector3 v3P = aGridCoordsW[iCol][iRow];
								SharpDX.Vector3 v3P2 = aGridCoordsW[iCol + 1][iRow];

								twoPoints[0].X = v3P.X + wireframeOffset.X;
								twoPoints[0].Y = v3P.Y + wireframeOffset.Y;
								twoPoints[0].Z = v3P.Z + wireframeOffset.Z;
								twoPoints[1].X = v3P2.X + wireframeOffset.X;
								twoPoints[1].Y = v3P2.Y + wireframeOffset.Y;
								twoPoints[1].Z = v3P2.Z + wireframeOffset.Z;
								if (wireframeSourcePointColors)
								{
									aColorIndexes[0] = aSurfacePointColors[iRow * vertexCols + iCol];
									aColorIndexes[1] = aSurfacePointColors[iRow * vertexCols + iCol + 1];
								}
								else
								{
									aColorIndexes[0] = lineColor;
									aColorIndexes[1] = lineColor;
								}
								Vector3ColorInt[] dashVectors =
									CreatePatterned3DHairLine(twoPoints, null, true, linePattern, linePatternScale, aColorIndexes);

								// Each returned dash point keeps the position and color the
								// pattern routine produced for it.
								for (int i = 0; i < dashVectors.Length; i++)
									lstPts.Add(new PointFloat3DColored(dashVectors[i].Position, dashVectors[i].Color));
							}
							if (iRow < vertexRows - 1)
							{
								SharpDX.Vector3 v3P = aGridCoordsW[iCol][iRow];
								SharpDX.Vector3 v3P2 = aGridCoordsW[iCol][iRow + 1];

								twoPoints[0].X = v3P.X + wireframeOffset.X;
								twoPoints[0].Y = v3P.Y + wireframeOffset.Y;
								twoPoints[0].Z = v3P.Z + wireframeOffset.Z;
								twoPoints[1].X = v3P2.X + wireframeOffset.X;
								twoPoints[1].Y = v3P2.Y + wireframeOffset.Y;
								twoPoints[1].Z = v3P2.Z + wireframeOffset.Z;
								if (wireframeSourcePointColors)
								{
									aColorIndexes[0] = aSurfacePointColors[iRow * vertexCols + iCol];
									aColorIndexes[1] = aSurfacePointColors[(iRow + 1) * vertexCols + iCol];
								}
								else
								{
									aColorIndexes[0] = lineColor;
									aColorIndexes[1] = lineColor;
								}
								Vector3ColorInt[] dashVectors =
									CreatePatterned3DHairLine(twoPoints, null, true, linePattern, linePatternScale, aColorIndexes);

								for (int i = 0; i < dashVectors.Length; i++)
									lstPts.Add(new PointFloat3DColored(dashVectors[i].Position, dashVectors[i].Color));
							}
						}
					}
					dd.m_aPoints = lstPts.ToArray();
				}
				#endregion
			}
			#endregion
		}

		/// <summary>
		/// Special case for WFM where point values are needed.
		/// </summary>
		private DrawData MakeValueLineDrawData3D(SharpDX.Vector3[] points, bool lineList, float lineWidth, LineOptimization lineOptimization, LinePattern linePattern, int linePatternScale, LineAntialias lineAntialias, float[] pointValues)
		{
			// Each endpoint gets a fake color whose ARGB integer equals its own index, so the line
			// builder carries the index through to every generated vertex.
			ColorRD[] aIndexColors = new ColorRD[pointValues.Length];
			for (int iColor = 0; iColor < aIndexColors.Length; iColor++)
				aIndexColors[iColor] = ColorRD.FromArgb(iColor); //Values as index. (ColorVal positions)

			// The cast assumes MakeLineDrawData3D returns a DrawDataLogic with its vertices in
			// m_aPointsPR1V.
			DrawDataLogic ddLine = (DrawDataLogic)MakeLineDrawData3D(points, lineList, lineWidth, lineOptimization, linePattern, linePatternScale, lineAntialias, aIndexColors);

			//Replace index data with point values.
			ddLine.m_aPointsPRV1V = new PointRenderValue1V[ddLine.m_aPointsPR1V.Length];
			// Each vertex's PointValue is read as an index into pointValues. Position and normal
			// are copied across to the value-carrying vertex type.
			for (int iPoint = 0; iPoint < ddLine.m_aPointsPR1V.Length; iPoint++)
			{
				ddLine.m_aPointsPRV1V[iPoint].Position.X = ddLine.m_aPointsPR1V[iPoint].Position.X;
				ddLine.m_aPointsPRV1V[iPoint].Position.Y = ddLine.m_aPointsPR1V[iPoint].Position.Y;
				ddLine.m_aPointsPRV1V[iPoint].Position.Z = ddLine.m_aPointsPR1V[iPoint].Position.Z;
				ddLine.m_aPointsPRV1V[iPoint].Normal = ddLine.m_aPointsPR1V[iPoint].Normal;
				// Example: a vertex produced from endpoint 3 has PointValue 3, so it receives
				// pointValues[3].
				ddLine.m_aPointsPRV1V[iPoint].Value = pointValues[ddLine.m_aPointsPR1V[iPoint].PointValue];
			}
			// Only m_aPointsPRV1V remains filled, so drawing uses the value vertices.
			// MarkVertexDataDirty then flags the vertex data for a rebuild.
			ddLine.m_aPointsPR1V = null;

			ddLine.MarkVertexDataDirty();
			return ddLine;
		}

		/// <summary>
		/// Thin contours, with a width of 1 or less, are written as raw segment pairs into a reused
		/// DrawDataLogic. Wider contours are built as separate thick lines and merged.
		/// </summary>
		public override void MakeSurfaceSeriesContourLineDrawData3D(ref DrawData ddContourLines, int lineCount, List<SharpDX.Vector3[]> listRouteVectors,
			int stepLineColor, double contourLineWidth, SharpDX.Vector3 wireframeOffset, double dLineWidthInWorldCoords = 0)
		{
			{
				DrawDataLogic dd = null;
				if (ddContourLines is DrawDataLogic)
					dd = ddContourLines as DrawDataLogic;
				else
				{
					dd = new DrawDataLogic(this);
					ddContourLines = dd;
				}
				// lineCount must be at least the total number of segments over all routes. Each
				// route of n points adds n-1 segments, which take two slots each.
				if (contourLineWidth <= 1)
				{
					//Line.
					dd.m_aPoints = new PointFloat3DColored[lineCount * 2];
					dd.m_drawDataType = DrawDataType3D.Line_Strip;

					SharpDX.Vector3 v3P1;
					SharpDX.Vector3 v3P2;
					int iPoint = 0;
					// Routes are taken in list order, and each consecutive point pair becomes one
					// segment. Example: a route of 4 points writes 3 segments, which fills 6
					// slots.
					foreach (SharpDX.Vector3[] aPointsOrg in listRouteVectors)
					{
						int iLen2 = aPointsOrg.Length;
						// A route with 0 or 1 points has no segment and is skipped without using
						// any slots.
						if (iLen2 <= 1)
							continue;

						// Every segment repeats its shared interior point, so neighbouring
						// segments in a route stay independent pairs.
						for (int i = 1; i < iLen2; i++)
						{
							v3P1 = aPointsOrg[i - 1];
							v3P2 = aPointsOrg[i];

							dd.m_aPoints[iPoint].X = v3P1.X + wireframeOffset.X;
							dd.m_aPoints[iPoint].Y = v3P1.Y + wireframeOffset.Y;
							dd.m_aPoints[iPoint].Z = v3P1.Z + wireframeOffset.Z;
							dd.m_aPoints[iPoint].Color = stepLineColor;
							iPoint++;
							dd.m_aPoints[iPoint].X = v3P2.X + wireframeOffset.X;
							dd.m_aPoints[iPoint].Y = v3P2.Y + wireframeOffset.Y;
							dd.m_aPoints[iPoint].Z = v3P2.Z + wireframeOffset.Z;
							dd.m_aPoints[iPoint].Color = stepLineColor;
							iPoint++;

						}
					}
				}
				else
				{
					//Bar.
					List<DrawDataLogic> lstDataDD = new List<DrawDataLogic>(listRouteVectors.Count);
					// Each route becomes its own line, non-list (joined), with soft-clip miter
					// joints. Its width comes from dLineWidthInWorldCoords, not from
					// contourLineWidth.
					foreach (SharpDX.Vector3[] aPoints in listRouteVectors)
					{
						DrawDataLogic ddIso = (DrawDataLogic)MakeLineDrawData3D(aPoints, false, (float)dLineWidthInWorldCoords,
							LineOptimization.Speed, unchecked((LinePattern)(-1)), 1, LineAntialias.Full,
							(ColorRD)stepLineColor, LineJointMitering.SoftClip);

						lstDataDD.Add(ddIso);
					}
					// The old contour draw data is disposed, and the per-route results are merged
					// into one object that replaces it.
					DrawData.DisposeAndNull(ref ddContourLines);
					ddContourLines = (DrawDataLogic)CombineDrawData(lstDataDD);
				}
			}
		}


		/// <summary>
		/// WF Plot 3D with a previous state caching functionality.
		/// </summary>
		public override void MakeWaterfallSeriesDrawData3D(ref DrawData dd, ref DrawData ddSurfaceCache, ref DrawData ddWireframe,
			SurfaceFillStyle m_fillStyle, WaterfallWireframeType wireframeType, bool isRegularWireframeStyle, bool isWireframeSourcePointColoring,
				int wireframeColor, float wireframeWidth, LinePattern wireframeLinePattern, int wireframeLinePatternScale,
				SharpDX.Vector3 wireframeOffset, LineOptimization wireframeLineOptimization,
			int iVertexCols, int iVertexRows, ref SharpDX.Vector3[][] aGridCoordsW, ref SharpDX.Vector3[][] aBaseGridCoordsW,
			ref PointDouble3DColored[,] aPoints,
			double baseLevel, ColorRD baseColor, bool m_bPrimarySurfaceSideLit, bool m_bSuppressLighting,
				ref object m_vbStaticSurface, ref object m_ibStaticSurface, ref DrawDataType3D m_staticSurfaceDrawDataType)
		{
			#region Vertex coordinate formation
			// Each column produces one quad of two triangles, that is 6 vertices. Rows are packed
			// without gaps. Example: 4 columns give 4*6 = 24 slots per row, all of which are
			// filled.
			int quadVertexCount = iVertexCols * 6;
			// aPoints, aGridCoordsW and aBaseGridCoordsW are read at column iCol+1. Each must
			// therefore hold at least iVertexCols + 1 columns per row.
			int iVertexCount = iVertexRows * quadVertexCount;

			// A new mesh object is built on every call. Its reference is stored into both dd and
			// ddSurfaceCache further down.
			DrawDataLogic ddNew = new DrawDataLogic(this);

			ddNew.m_drawDataType = DrawDataType3D.Triangle;
			// Each quad fills six consecutive slots: base1, top1, base2, base2, top1 and top2.
			// That forms the two triangles (base1, top1, base2) and (base2, top1, top2).
			ddNew.m_aPointsPR1V = new PointRender1V[iVertexCount];


			//Vertex coordinate generation and coloring.
			int cnt = 0;
			PointDouble3DColored pVal = new PointDouble3DColored(), pVal2 = new PointDouble3DColored(), pValOrg1, pValOrg2;
			SharpDX.Vector3 v3P1; v3P1 = new SharpDX.Vector3();
			SharpDX.Vector3 v3P2; v3P2 = new SharpDX.Vector3();
			SharpDX.Vector3 v3P1_base; v3P1_base = new SharpDX.Vector3();
			SharpDX.Vector3 v3P2_base; v3P2_base = new SharpDX.Vector3();
			// When the fill is not solid, every vertex takes this base color as its PointValue
			// instead of the source point color.
			int iColor = baseColor.ToArgb();

			int iColorP1 = 0;
			int iColorP2 = 0;
			bool bSolidFill = (m_fillStyle == SurfaceFillStyle.Solid);

			bool bWireframe = (wireframeType == WaterfallWireframeType.FaceAndEdge);
			int[] aSurfacePointColors = null;
			// aSurfacePointColors uses the same slot indexing as m_aPointsPR1V and keeps the
			// source color of every slot for the wireframe. It is only filled for FaceAndEdge.
			if (bWireframe)
				aSurfacePointColors = new int[iVertexCount];


			int iColorIndex = 0;
			int iColorIndex2 = 0;
			for (int iRow = 0; iRow < iVertexRows; iRow++)
			{
				for (int iCol = 0; iCol < iVertexCols; iCol++)
				{
					// The first column reads its left edge from the arrays. Every later column
					// reuses the right edge of the previous quad, so each shared edge is read only
					// once.
					if (iCol == 0)
					{
						pValOrg1 = aPoints[iCol, iRow];
						pVal.X = pValOrg1.X;
						pVal.Z = pValOrg1.Z;
						pVal.Y = baseLevel;
						v3P1_base = aBaseGridCoordsW[iCol][iRow];
						v3P1 = aGridCoordsW[iCol][iRow];

						iColorIndex = pValOrg1.Color;
						if (bSolidFill)
							iColorP1 = iColorIndex;
						else
							iColorP1 = iColor;
					}
					else
					{
						// The values carried over here come from the previous column, including
						// its color index and, for solid fill, its vertex color.
						v3P1 = v3P2;
						v3P1_base = v3P2_base;

						iColorIndex = iColorIndex2;

						if (bSolidFill)
							iColorP1 = iColorP2;
						else
							iColorP1 = iColor;
					}

					// The right edge of this quad is the point at column iCol+1 in the same row.
					pValOrg2 = aPoints[iCol + 1, iRow];
					pVal2.X = pValOrg2.X;
					pVal2.Z = pValOrg2.Z;
					pVal2.Y = baseLevel;
					v3P2_base = aBaseGridCoordsW[iCol + 1][iRow];
					v3P2 = aGridCoordsW[iCol + 1][iRow];

					iColorIndex2 = pValOrg2.Color;
					if (bSolidFill)
						iColorP2 = iColorIndex2;
					else
						iColorP2 = iColor;


					#region N1

					// Base vertices come from aBaseGridCoordsW and top vertices from aGridCoordsW.
					// Each vertex takes the color of its own edge, left or right.
					ddNew.m_aPointsPR1V[cnt].Position.X = v3P1_base.X;
					ddNew.m_aPointsPR1V[cnt].Position.Y = v3P1_base.Y;
					ddNew.m_aPointsPR1V[cnt].Position.Z = v3P1_base.Z;
					ddNew.m_aPointsPR1V[cnt].PointValue = iColorP1;
					if (bWireframe)
						aSurfacePointColors[cnt] = iColorIndex;

					cnt++;

					ddNew.m_aPointsPR1V[cnt].Position.X = v3P1.X;
					ddNew.m_aPointsPR1V[cnt].Position.Y = v3P1.Y;
					ddNew.m_aPointsPR1V[cnt].Position.Z = v3P1.Z;
					ddNew.m_aPointsPR1V[cnt].PointValue = iColorP1;
					if (bWireframe)
						aSurfacePointColors[cnt] = iColorIndex;

					cnt++;

					ddNew.m_aPointsPR1V[cnt].Position.X = v3P2_base.X;
					ddNew.m_aPointsPR1V[cnt].Position.Y = v3P2_base.Y;
					ddNew.m_aPointsPR1V[cnt].Position.Z = v3P2_base.Z;
					ddNew.m_aPointsPR1V[cnt].PointValue = iColorP2;
					if (bWireframe)
						aSurfacePointColors[cnt] = iColorIndex2;
					cnt++;

					ddNew.m_aPointsPR1V[cnt].Position.X = v3P2_base.X;
					ddNew.m_aPointsPR1V[cnt].Position.Y = v3P2_base.Y;
					ddNew.m_aPointsPR1V[cnt].Position.Z = v3P2_base.Z;
					ddNew.m_aPointsPR1V[cnt].PointValue = iColorP2;
					if (bWireframe)
						aSurfacePointColors[cnt] = iColorIndex2;
					cnt++;

					ddNew.m_aPointsPR1V[cnt].Position.X = v3P1.X;
					ddNew.m_aPointsPR1V[cnt].Position.Y = v3P1.Y;
					ddNew.m_aPointsPR1V[cnt].Position.Z = v3P1.Z;
					ddNew.m_aPointsPR1V[cnt].PointValue = iColorP1;
					if (bWireframe)
						aSurfacePointColors[cnt] = iColorIndex;

					cnt++;

					ddNew.m_aPointsPR1V[cnt].Position.X = v3P2.X;
					ddNew.m_aPointsPR1V[cnt].Position.Y = v3P2.Y;
					ddNew.m_aPointsPR1V[cnt].Position.Z = v3P2.Z;
					ddNew.m_aPointsPR1V[cnt].PointValue = iColorP2;
					if (bWireframe)
						aSurfacePointColors[cnt] = iColorIndex2;

					cnt++;

					#endregion
				}
			}

			#region N1 lit (not accurate, but fast)
			// Normals are computed only after every vertex position has been written, because the
			// normal routine reads the whole finished array.
			if (!m_bSuppressLighting)
			{
				bool bPrimarySurfaceSideLit = m_bPrimarySurfaceSideLit;
				setMesh3DWaterfallSurfaceNormalsRD(ddNew.m_aPointsPR1V, bPrimarySurfaceSideLit);
			}
			#endregion

			#endregion //Vertex coordinate formation


			#region Primary Surface
			// The surface cache and the output now refer to the same object.
			dd = ddNew;
			ddSurfaceCache = dd;
			#endregion


			#region Wireframe

			// The wireframe is rebuilt from the mesh just written. Vertex slots 0 to 5 of each
			// quad locate its base and top corners.
			if (isRegularWireframeStyle)
			{
				DrawDataLogic ddNewWireframe = ddWireframe as DrawDataLogic;
				if (ddNewWireframe == null)
					ddNewWireframe = new DrawDataLogic(this);

				int wireframeIndividualColor = wireframeColor;

				SharpDX.Vector3 v3P3; v3P3 = new SharpDX.Vector3();
				SharpDX.Vector3 v3P4; v3P4 = new SharpDX.Vector3();
				SharpDX.Vector3 v3P5; v3P5 = new SharpDX.Vector3();
				SharpDX.Vector3 v3P6; v3P6 = new SharpDX.Vector3();


				// Each face becomes its own small line list, and all of them are combined at the
				// end. The previous wireframe stays untouched until the combination is done.
				if (wireframeLineOptimization != LineOptimization.None)
				{
					int ptCount = 0;

					List<DrawData> lstDD = new List<DrawData>();
					SharpDX.Vector3[] aLinePoints = null;
					ColorRD nflColor = (ColorRD)wireframeColor;
					for (int iRow = 0; iRow < iVertexRows; iRow++)
					{
						// Each row spans quadVertexCount slots, and iOnPage steps through them one
						// quad (6 slots) at a time.
						for (int iOnPage = iRow * quadVertexCount; iOnPage < iRow * quadVertexCount + quadVertexCount; iOnPage += 6)
						{
							//Create independent, simplified line strip for each face (this retains edging, optimization is minor).

							v3P1 = ddNew.m_aPointsPR1V[iOnPage].Position;
							v3P2 = ddNew.m_aPointsPR1V[iOnPage + 1].Position;
							v3P3 = ddNew.m_aPointsPR1V[iOnPage + 2].Position;
							v3P4 = ddNew.m_aPointsPR1V[iOnPage + 3].Position;
							v3P5 = ddNew.m_aPointsPR1V[iOnPage + 4].Position;
							v3P6 = ddNew.m_aPointsPR1V[iOnPage + 5].Position;

							ptCount = 0;
							// Only the first face of a row draws its left vertical edge, base1 to
							// top1. Later faces share that edge with their left neighbour's right
							// edge, so it is not drawn twice.
							if (iOnPage == iRow * quadVertexCount)
							{
								aLinePoints = new SharpDX.Vector3[8];
								aLinePoints[ptCount++] = v3P1;
								aLinePoints[ptCount++] = v3P2;
							}
							else
							{
								aLinePoints = new SharpDX.Vector3[6];
							}

							// These point pairs form the bottom edge (base1-base2), the top edge
							// (top1-top2) and the right edge (top2-base2). Together they give 6
							// points, or 8 for the first face of a row.
							aLinePoints[ptCount++] = v3P1;
							aLinePoints[ptCount++] = v3P3;
							aLinePoints[ptCount++] = v3P5;
							aLinePoints[ptCount++] = v3P6;
							aLinePoints[ptCount++] = v3P6;
							aLinePoints[ptCount++] = v3P4;

							// The offset is added after the points are read, so the mesh vertices
							// themselves are not shifted.
							for (int x = 0; x < aLinePoints.Length; x++)
								aLinePoints[x] += wireframeOffset;

							// Antialiasing is None on this path, and every face is drawn in the
							// single wireframeColor.
							DrawData dd0 = MakeLineDrawData3D(aLinePoints, true, wireframeWidth, wireframeLineOptimization,
									wireframeLinePattern, wireframeLinePatternScale, LineAntialias.None, nflColor);
							lstDD.Add(dd0);
						}
					}


					// The per-face results are merged into one object, which becomes the new
					// wireframe.
					ddNewWireframe = (DrawDataLogic)CombineDrawData(lstDD, false, true);
				}
				else
				{
					ddNewWireframe.m_drawDataType = DrawDataType3D.Line_Strip;

					// A row of N faces writes 6N + 2 points: six per face plus the left edge pair
					// of its first face. The same edge pairing as the optimized path is used.
					int ptsPerQuad = quadVertexCount * 3 + 1;
					int totalPts = iVertexRows * ptsPerQuad;
					int ptCount = 0;
					SharpDX.Vector3[] aLinePoints = new SharpDX.Vector3[totalPts * 2];
					ColorRD[] aPointColors = new ColorRD[totalPts * 2];
					for (int iRow = 0; iRow < iVertexRows; iRow++)
					{
						for (int iOnPage = iRow * quadVertexCount; iOnPage < iRow * quadVertexCount + quadVertexCount; iOnPage += 6)
						{
							//Create independent, simplified line strip for each face (this retains edging, optimization is minor).
							v3P1 = ddNew.m_aPointsPR1V[iOnPage].Position;
							v3P2 = ddNew.m_aPointsPR1V[iOnPage + 1].Position;
							v3P3 = ddNew.m_aPointsPR1V[iOnPage + 2].Position;
							v3P4 = ddNew.m_aPointsPR1V[iOnPage + 3].Position;
							v3P5 = ddNew.m_aPointsPR1V[iOnPage + 4].Position;
							v3P6 = ddNew.m_aPointsPR1V[iOnPage + 5].Position;

							// The left edge of the first face comes first, and its colors are
							// taken from slots 0 and 1 of the quad.
							if (iOnPage == iRow * quadVertexCount)
							{

								{
									aLinePoints[ptCount].X = v3P1.X + wireframeOffset.X;
									aLinePoints[ptCount].Y = v3P1.Y + wireframeOffset.Y;
									aLinePoints[ptCount].Z = v3P1.Z + wireframeOffset.Z;

									if (isWireframeSourcePointColoring)
										aPointColors[ptCount] = (ColorRD)aSurfacePointColors[iOnPage];
									else
										aPointColors[ptCount] = (ColorRD)wireframeIndividualColor;

									ptCount++;
								}

								aLinePoints[ptCount].X = v3P2.X + wireframeOffset.X;
								aLinePoints[ptCount].Y = v3P2.Y + wireframeOffset.Y;
								aLinePoints[ptCount].Z = v3P2.Z + wireframeOffset.Z;
								if (isWireframeSourcePointColoring)
									aPointColors[ptCount] = (ColorRD)aSurfacePointColors[iOnPage + 1];
								else
									aPointColors[ptCount] = (ColorRD)wireframeIndividualColor;


								ptCount++;
							}


							// When isWireframeSourcePointColoring is set, each point's color comes
							// from the matching slot of aSurfacePointColors. Slots 4 and 5 hold
							// top1 and top2, and slot 3 holds base2.
							aLinePoints[ptCount].X = v3P1.X + wireframeOffset.X;
							aLinePoints[ptCount].Y = v3P1.Y + wireframeOffset.Y;
							aLinePoints[ptCount].Z = v3P1.Z + wireframeOffset.Z;

							if (isWireframeSourcePointColoring)
								aPointColors[ptCount] = (ColorRD)aSurfacePointColors[iOnPage];
							else
								aPointColors[ptCount] = (ColorRD)wireframeIndividualColor;

							ptCount++;

							aLinePoints[ptCount].X = v3P3.X + wireframeOffset.X;
							aLinePoints[ptCount].Y = v3P3.Y + wireframeOffset.Y;
							aLinePoints[ptCount].Z = v3P3.Z + wireframeOffset.Z;
							if (isWireframeSourcePointColoring)
								aPointColors[ptCount] = (ColorRD)aSurfacePointColors[iOnPage + 2];
							else
								aPointColors[ptCount] = (ColorRD)wireframeIndividualColor;

							ptCount++;

							aLinePoints[ptCount].X = v3P5.X + wireframeOffset.X;
							aLinePoints[ptCount].Y = v3P5.Y + wireframeOffset.Y;
							aLinePoints[ptCount].Z = v3P5.Z + wireframeOffset.Z;
							if (isWireframeSourcePointColoring)
								aPointColors[ptCount] = (ColorRD)aSurfacePointColors[iOnPage + 4];
							else
								aPointColors[ptCount] = (ColorRD)wireframeIndividualColor;

							ptCount++;

							aLinePoints[ptCount].X = v3P6.X + wireframeOffset.X;
							aLinePoints[ptCount].Y = v3P6.Y + wireframeOffset.Y;
							aLinePoints[ptCount].Z = v3P6.Z + wireframeOffset.Z;
							if (isWireframeSourcePointColoring)
								aPointColors[ptCount] = (ColorRD)aSurfacePointColors[iOnPage + 5];
							else
								aPointColors[ptCount] = (ColorRD)wireframeIndividualColor;

							ptCount++;

							aLinePoints[ptCount].X = v3P6.X + wireframeOffset.X;
							aLinePoints[ptCount].Y = v3P6.Y + wireframeOffset.Y;
							aLinePoints[ptCount].Z = v3P6.Z + wireframeOffset.Z;
							if (isWireframeSourcePointColoring)
								aPointColors[ptCount] = (ColorRD)aSurfacePointColors[iOnPage + 5];
							else
								aPointColors[ptCount] = (ColorRD)wireframeIndividualColor;

							ptCount++;


							aLinePoints[ptCount].X = v3P4.X + wireframeOffset.X;
							aLinePoints[ptCount].Y = v3P4.Y + wireframeOffset.Y;
							aLinePoints[ptCount].Z = v3P4.Z + wireframeOffset.Z;
							if (isWireframeSourcePointColoring)
								aPointColors[ptCount] = (ColorRD)aSurfacePointColors[iOnPage + 3];
							else
								aPointColors[ptCount] = (ColorRD)wireframeIndividualColor;

							ptCount++;
						}

					}


					// The collected points are passed to the line builder as a line list with
					// per-point colors and no optimization.
					ddNewWireframe = (DrawDataLogic)MakeLineDrawData3D(aLinePoints, true, wireframeWidth, LineOptimization.None, wireframeLinePattern, wireframeLinePatternScale, LineAntialias.None, aPointColors);
				}

				// The old wireframe is disposed only when it is a different object from the new
				// one, so an instance that was reused is not freed.
				if (ddWireframe != null && ddWireframe != ddNewWireframe)
					ddWireframe.Dispose();

				ddWireframe = ddNewWireframe;
			}

			#endregion Wireframe

		}

		#endregion

		public override int MaxTextureSize()
		{
			return 0; //Not used by this rendering engine.
		}


		#region Buffer allocation.
		private void EnableRenderSurface()
		{
			// Nothing is allocated while either back buffer dimension is zero or negative. Any
			// surfaces from before then stay as they are.
			if (0 < m_iBackBufferW && 0 < m_iBackBufferH)
			{
				if (swukj != null)
				{
					swukj.Dispose();
					swukj = null;
				}

				// The render target and the depth-stencil are created with the same multisample
				// type and quality. Direct3D9 needs these to match before the two surfaces can be
				// used together.
				SharpDX.Direct3D9.MultisampleType mse = GetMultiSamplingMode(this.m_uiAntiAliasFactor);
				int msq = this.swukd.MultiSampleQuality;

				// The previous surface is disposed and replaced by a non-lockable A8R8G8B8 render
				// target at back buffer size.
				swukj = Surface.CreateRenderTarget(this.swukp, this.m_iBackBufferW, this.m_iBackBufferH, SharpDX.Direct3D9.Format.A8R8G8B8, mse, msq, false);

				if (swukk != null)
				{
					swukk.Dispose();
					swukk = null;
				}
				// The depth-stencil is also recreated at back buffer size, with a D24S8 format.
				swukk = Surface.CreateDepthStencil(this.swukp, m_iBackBufferW, m_iBackBufferH, SharpDX.Direct3D9.Format.D24S8, mse, msq, false);
				// Only the depth-stencil is bound to the device here. The new render target is
				// just stored in swukj.
				this.swukp.DepthStencilSurface = swukk;
			}
		}
		#endregion
	}
}
#pragma warning restore 618
