/*
 * Builds GPU vertex data for 2D and 3D polylines and for a flat 3D rectangle, and stores each
 * result in a DrawDataCommon that callers can pass back in for reuse. The 2D methods choose
 * between thin line primitives and triangle geometry based on width, pattern and joint style. They
 * pass the heavy work to helper builders such as MakeQuadLines, MakePatternedLines and
 * MakeRoundQuadLines. The 3D methods either keep raw positions for line primitives or build one
 * tube mesh per segment. Each tube is placed with a translation and a yaw/pitch rotation, and all
 * tubes are merged with CombineDrawData. Several methods call MarkVertexDataDirty after they
 * replace vertices.
 */
namespace Arction.RenderingEngine11
{
	using System;
	using SharpDX.Direct3D;
	using Arction.RenderingEngine;
	using Arction.RenderingDefinitions;
	using System.Collections.Generic;
	using SharpDX;
	using System.Threading.Tasks;

	/// <summary>
	/// Rendering-engine that utilizes DirectX Version 11.
	/// </summary>
	public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
	{
		/// <summary>
		/// Per-vertex colour variant of the 2D line builder. A null colors array falls back to the
		/// single-colour overload. Otherwise colors must match points one to one, or the existing
		/// draw data is disposed and drawData is set to null.
		/// </summary>
		public override void MakeLineDrawData(PointFloat[] points, bool separateLines, float width, LinePattern linePattern,
			int patternScale, LineAntialias aa, int lineColor, LineJointMitering lineJointMitering, bool allowEndJoint,
			bool forceBeginJoint, int[] colors, ref DrawData drawData)
		{
			if (colors == null)
			{
				this.MakeLineDrawData(ref drawData, points, separateLines, width, linePattern, patternScale, aa, lineColor, lineJointMitering, allowEndJoint, forceBeginJoint);
				return;
			}

			if (points == null || points.Length != colors.Length)
			{
				DrawDataUtil.Dispose(drawData);
				drawData = null;
				return;
			}

			// An existing DrawDataCommon is reused. Any other kind of draw data is disposed and
			// replaced by a new DrawDataCommon.
			DrawDataCommon dd = drawData as DrawDataCommon;
			if (dd == null)
			{
				dd = new DrawDataCommon(this);
				DrawDataUtil.Dispose(drawData);
				drawData = dd;
			}
			else
			{
				// Reused draw data is bound to this engine again before it is rebuilt.
				dd.RenderingEngine = this;
			}

			// The cached and auxiliary vertex arrays are cleared before the new vertices are
			// assigned.
			dd.m_CachedVertices = null;
			dd.m_AuxiliaryVertices = null;

			// Only a width of exactly 1 with no pattern uses one vertex per input point as plain
			// GPU lines. Any other width, or any pattern, is built by the helpers below.
			if (width == 1.0f && linePattern == LinePattern.EMPTY)
			{
				int numPoints = points.Length;

				VertexTypePositionColor[] vertices = new VertexTypePositionColor[numPoints];

				// convert the given points to vertices
				//
				Parallel.For(0, numPoints, ParallelSettings.ParallelOptions, i =>
				{
					VertexTypePositionColor v = default(VertexTypePositionColor);
					v.X = points[i].X;
					v.Y = points[i].Y;
					v.Color = colors[i];
					vertices[i] = v;
				});

				dd.m_Vertices = vertices;

				// With separateLines the points pair up as (0,1), (2,3) and so on; otherwise
				// consecutive points form one connected strip.
				dd.PrimitiveTypeEx = separateLines ? PrimitiveTopology.LineList : PrimitiveTopology.LineStrip;
			}
			else
			{
				// This is the default for the non-trivial branch; the width ≤ 1 branch below
				// overrides it with LineList.
				dd.PrimitiveTypeEx = PrimitiveTopology.TriangleList;

				VertexTypePositionColor[] vertices1 = null;

				if (width <= 1.0f)
				{
					if (linePattern == LinePattern.EMPTY)
					{
						// Only colors[0] is passed, so an unpatterned thin line built here takes
						// the first entry's colour for its whole length.
						vertices1 = MakeLines(points, width, linePattern, patternScale, aa, lineJointMitering, colors[0]);
					}
					else
					{
						vertices1 = MakePatternedLines(points, separateLines, width, linePattern, patternScale, aa, -1, colors);
					}

					dd.PrimitiveTypeEx = PrimitiveTopology.LineList;
				}
				else
				{
					if (lineJointMitering == LineJointMitering.Miter)
					{
						if (linePattern == LinePattern.EMPTY)
						{
							// Mitered wide lines receive both lineColor and the per-vertex colors
							// array.
							vertices1 = MakeQuadLines(points, separateLines, width, linePattern, patternScale, aa, lineColor, lineJointMitering, allowEndJoint, forceBeginJoint, colors);
						}
						else
						{
							vertices1 = MakePatternedLines(points, separateLines, width, linePattern, patternScale, aa, -1, colors);
						}
					}
					else if (lineJointMitering == LineJointMitering.Round)
					{
						// For round joints, separateLines takes precedence over the pattern:
						// separate segments always go to MakeRoundQuadLineSegments, whatever
						// linePattern is.
						if (separateLines)
						{
							vertices1 = MakeRoundQuadLineSegments(points, false, width, lineColor, colors);
						}
						else if (linePattern == LinePattern.EMPTY)
						{
							// Connected round lines without a pattern are built from lineColor
							// only; the colors array is not passed.
							vertices1 = MakeRoundQuadLines(points, separateLines, width, lineColor);
						}
						else
						{
							vertices1 = MakePatternedLines(points, separateLines, width, linePattern, patternScale, aa, -1, colors);
						}
					}
				}

				dd.m_Vertices = vertices1;
			}

			dd.VerticesCount = dd.m_Vertices.Length;

			dd.IndicesCount = 12;
			dd.DrawDataType = DrawDataCommon.DDType.VertexPositionColor;

			dd.MarkVertexDataDirty();
		}

		/// <summary>
		/// Convenience form: returns null for a null or empty points array. Otherwise it builds
		/// into fresh draw data through the ref overload and returns that.
		/// </summary>
		public override DrawData MakeLineDrawData(PointFloat[] points, bool separateLines, float width, LinePattern linePattern,
			int patternScale, LineAntialias aa, int lineColor,
			LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint)
		{
			if (points == null || points.Length < 1)
			{
				return null;
			}

			DrawData dd = null;

			MakeLineDrawData(ref dd, points, separateLines, width, linePattern, patternScale,
				aa, lineColor, lineJointMetering, allowEndJoint, forceBeginJoint);

			return dd;
		}

		/// <summary>
		/// Builds draw data for independent line segments. A null or empty points array disposes
		/// ddRef and sets it to null. A non-null ddRef is reused; a new DrawDataCommon is created
		/// only when ddRef is null.
		/// </summary>
		public override void MakeLineSegmentsDrawData(ref DrawData ddRef, PointFloat[] points, float[] angles, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int lineColor)
		{
			if (points == null || points.Length < 1)
			{
				DrawData.DisposeAndNull(ref ddRef);
				return;
			}

			DrawDataCommon dd = null;

			if (ddRef != null)
			{
				dd = ddRef as DrawDataCommon;
			}
			else
			{
				dd = new DrawDataCommon(this);
			}

			if (linePattern == LinePattern.EMPTY)
			{
				// Unpatterned segments of width 1 become a raw LineList. Wider segments become
				// triangle quads from MakeSegmentQuadLines, which also receives the per-segment
				// angles.
				if (width == 1.0f)
				{
					dd.PrimitiveTypeEx = PrimitiveTopology.LineList;

					MakePointVertices(ref dd.m_Vertices, points, lineColor);
				}
				else
				{
					dd.PrimitiveTypeEx = PrimitiveTopology.TriangleList;

					MakeSegmentQuadLines(ref dd.m_Vertices, points, angles,
						width, linePattern, patternScale, aa, lineColor, null);
				}

				// MakePointVertices yields null for fewer than two points, so the count falls back
				// to zero.
				if (dd.m_Vertices != null)
				{
					dd.VerticesCount = dd.m_Vertices.Length;
				}
				else
				{
					dd.VerticesCount = 0;
				}

				dd.IndicesCount = 12;
				dd.DrawDataType = DrawDataCommon.DDType.VertexPositionColor;
				dd.MarkVertexDataDirty();

				ddRef = dd;
			}
			else
			{
				// Patterned segments are delegated to the general builder as separate mitered
				// lines with both joint flags set. The previous draw data is then disposed and
				// replaced by the new result.
				DrawData ddres = null;
				MakeLineDrawData(ref ddres, points, true, width, linePattern, patternScale, aa, lineColor, LineJointMitering.Miter, true, true);
				DrawDataUtil.Dispose(ddRef);
				ddRef = ddres;
			}
		}


		/// <summary>
		/// Fills a LineList vertex array with one colour and reuses the array when its length
		/// already matches. Fewer than two points set vertices to null.
		/// </summary>
		private void MakePointVertices(ref VertexTypePositionColor[] vertices, PointFloat[] points, int color)
		{
			if (points == null || points.Length < 2)
			{
				vertices = null;
				return;
			}

			int numPoints = points.Length;

			if (vertices == null || vertices.Length != numPoints)
			{
				vertices = new VertexTypePositionColor[numPoints];
			}

			vertices[0].X = points[0].X; vertices[0].Y = points[0].Y; vertices[0].Color = color;

			for (int i = 1; i < numPoints; i++)
			{
				// At an odd index the vertex closes the pair started at i-1. If both points are
				// equal, the end is moved 1 unit along X so the pair has non-zero length; for
				// example (5,5),(5,5) become (5,5),(6,5). Even indices start a new pair and are
				// copied unchanged.
				if (points[i] == points[i - 1] && i % 2 != 0)
				{
					vertices[i].X = points[i].X + 1.0f; vertices[i].Y = points[i].Y;
				}
				else
				{
					vertices[i].X = points[i].X; vertices[i].Y = points[i].Y;
				}
				vertices[i].Color = color;
			}
		}

		/// <summary>
		/// Value-coded variant: each vertex carries a data value instead of a colour. Fewer than
		/// two points returns without touching ddRef. values is read at every point index, so it
		/// needs at least points.Length entries.
		/// </summary>
		public override void MakeLineDrawData(ref DrawData ddRef, PointFloat[] points, bool separateLines, float width, LinePattern linePattern,
			int patternScale, LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint,
			float[] values)
		{
			if (points == null || points.Length < 2)
			{
				return;
			}

			DrawDataCommon dd = ddRef as DrawDataCommon;

			if (dd == null)
			{
				dd = new DrawDataCommon(this);
				ddRef = dd;
			}
			else
			{
				dd.RenderingEngine = this;
				dd.MarkVertexDataDirty();
			}

			if (width == 1.0f && linePattern == LinePattern.EMPTY)
			{
				int numPoints = points.Length;

				VertexTypePositionValueLineSegment[] vertices = new VertexTypePositionValueLineSegment[numPoints];

				// convert the given points to vertices
				//
				Parallel.For(0, numPoints, ParallelSettings.ParallelOptions, i =>
				{
					VertexTypePositionValueLineSegment v = default(VertexTypePositionValueLineSegment);
					v.X = points[i].X; v.Y = points[i].Y;
					// ValueNext holds the next point's value, or a marker. The last point gets
					// VertexValueEndPos, and a point whose successor is identical gets
					// VertexValueEndLineSegment. Example: points A,B,B,C with values 1,2,3,4 give
					// ValueNext 2, EndLineSegment, 4, EndPos.
					v.Value = values[i]; v.ValueNext = (
						(i == numPoints - 1) ? PointValueTrianglePattern.VertexValueEndPos :
						((points[i].Equals(points[i + 1])) ? PointValueTrianglePattern.VertexValueEndLineSegment : values[i + 1]));

					vertices[i] = v;
				});

				dd.m_Vertices0 = vertices;

				dd.PrimitiveTypeEx = separateLines ? PrimitiveTopology.LineList : PrimitiveTopology.LineStrip;
			}
			else
			{
				VertexTypePositionValueLineSegment[] vertices = null;
				// Thin lines, patterned or not, still use LineList; only a width above 1 switches
				// to TriangleList below.
				if (width <= 1.0f)
				{
					if (linePattern == LinePattern.EMPTY)
					{
						vertices = MakeLines(points, width, linePattern, patternScale, aa, lineJointMetering, values);
					}
					else
					{
						vertices = MakePatternedLines(points, separateLines, width, linePattern, patternScale, aa, values);
					}

					dd.PrimitiveTypeEx = PrimitiveTopology.LineList;
				}
				else
				{
					dd.PrimitiveTypeEx = PrimitiveTopology.TriangleList;

					if (lineJointMetering == LineJointMitering.Miter)
					{
						if (linePattern == LinePattern.EMPTY)
						{
							vertices = MakeQuadLines(points, separateLines, width, linePattern, patternScale,
								aa, lineJointMetering, allowEndJoint, forceBeginJoint, values);
						}
						else
						{
							vertices = MakePatternedLines(points, separateLines, width, linePattern, patternScale, aa, values);
						}
					}
					else if (lineJointMetering == LineJointMitering.Round)
					{
						if (linePattern == LinePattern.EMPTY)
						{
							// Unlike the colour overload, round joints here do not branch on
							// separateLines; the flag is passed through to the builder.
							vertices = MakeRoundQuadLines(points, separateLines, width, values);
						}
						else
						{
							vertices = MakePatternedLines(points, separateLines, width, linePattern, patternScale, aa, values);
						}
					}
				}

				dd.m_Vertices0 = vertices;
			}

			// This is null when no branch produced vertices, for example a width above 1 with a
			// mitering value other than Miter or Round. The count then becomes zero.
			if (dd.m_Vertices0 != null)
			{
				dd.VerticesCount = dd.m_Vertices0.Length;
			}
			else
			{
				dd.VerticesCount = 0;
			}

			dd.IndicesCount = 12;
			dd.DrawDataType = DrawDataCommon.DDType.VertexPositionValueLineSegment;
		}

		/// <summary>
		/// Only sets the kmkjh flag; no geometry is touched here.
		/// </summary>
		public override void ChangeGeometryShader()
		{
			kmkjh = true;
		}

		/// <summary>
		/// Single-colour 3D line builder; null or empty coordinates return null. The Hairline
		/// optimization keeps raw positions as GPU lines. Any other optimization builds a tube mesh
		/// per segment and merges the tubes.
		/// </summary>
		public override DrawData MakeLineDrawData3D(Vector3[] coordsW, bool separateLines, float width, LineOptimization lineOptimization, LinePattern linePattern, int patternScale, LineAntialias aa, ColorRD color, LineJointMitering lineJointMitering)
		{
			if (coordsW == null || coordsW.Length < 1)
			{
				return null;
			}

			DrawDataType3D ddType;
			if (separateLines)
			{
				if (lineOptimization == LineOptimization.Hairline)
				{
					ddType = DrawDataType3D.LINE_LIST_POSITION;
				}
				else
				{
					ddType = DrawDataType3D.LINE_LIST_POSITION_COLOR;
				}
			}
			else
			{
				if (lineOptimization == LineOptimization.Hairline)
				{
					ddType = DrawDataType3D.LINE_STRIP_POSITION;
				}
				else
				{
					ddType = DrawDataType3D.LINE_STRIP_POSITION_COLOR;
				}
			}

			DrawDataCommon dd = new DrawDataCommon(this);
			int colorArgb = color.ToArgb();
			int nSize = coordsW.Length;

			if (ddType == DrawDataType3D.LINE_LIST_POSITION || ddType == DrawDataType3D.LINE_STRIP_POSITION)
			{
				// A pattern forces LineList even when a connected strip was requested.
				if (separateLines || linePattern != LinePattern.EMPTY)
				{
					dd.PrimitiveTypeEx = PrimitiveTopology.LineList;
				}
				else
				{
					dd.PrimitiveTypeEx = PrimitiveTopology.LineStrip;
				}

				if (linePattern == LinePattern.EMPTY)
				{
					dd.IndicesCount = 12;
					dd.DrawDataType = DrawDataCommon.DDType.Vector3SingleColor;
					dd.Positions = coordsW;
					dd.VerticesCount = nSize;
					dd.SingleColor = colorArgb;
				}
				else
				{
					this.MakePatternedLineStrip(ref dd, ref coordsW, color.ToArgb(), linePattern, patternScale, separateLines);
				}
			}
			else if (ddType == DrawDataType3D.LINE_STRIP_POSITION_COLOR)
			{
				dd.PrimitiveTypeEx = PrimitiveTopology.TriangleList;

				// The tessellation count grows with width and never drops below 3. Width 0.1 gives
				// 2, which is raised to 3; width 2 gives 40.
				int maxSegments = (int)(20 * width);
				if (maxSegments < 3)
				{
					maxSegments = 3;
				}

				if (linePattern == LinePattern.EMPTY)
				{
					// One tube is built per consecutive point pair, so n points give n-1 segments.
					DrawData[] segments = new DrawData[nSize - 1];

					Parallel.For(0, nSize - 1, ParallelSettings.ParallelOptions, i =>
					{
						Vector3 pos1 = coordsW[i];
						// Each tube is built with the segment's length along its own axis. It is
						// then placed by translating to the segment midpoint and rotating by yaw
						// atan2(x,z) and pitch acos(y)+π/2 of the unit direction. Example: from
						// (0,0,0) to (0,0,2) gives length 2, midpoint (0,0,1), yaw 0 and pitch π.
						Vector3 secondVector = coordsW[i + 1] - coordsW[i];
						DrawDataCommon ddInternal = (DrawDataCommon)this.Create3DQuadLineVariableWidthVariableColor(width, width, secondVector.Length(), maxSegments,
							/*nTextureID*/1, colorArgb, colorArgb);
						Matrix m = Matrix.Translation(pos1 + secondVector / 2);
						Vector3 y = new Vector3(secondVector.X, secondVector.Y, secondVector.Z);
						y.Normalize();
						double num = Math.Atan2(y.X, y.Z);
						Matrix xf = Matrix.RotationYawPitchRoll((float)num,
							(float)(Math.Acos(y.Y) + Math.PI / 2), 0f);
						this.SetQuadLineMatrices(ref ddInternal, ref xf, ref m);
						segments[i] = ddInternal;
					});

					// The placeholder dd is disposed and replaced by the mesh merged from all
					// segments.
					DrawData.Dispose(dd);
					dd = (DrawDataCommon)this.CombineDrawData(new List<DrawData>(segments), false, true);
				}
				else
				{
					// create repeated copies of the quad lines and combine them into the big one
					var pvs = this.CreatePatterned3DHairLine(coordsW, null, separateLines, linePattern, patternScale, colorArgb);
					// pvs is read as consecutive (start, end) pairs, each entry with its own
					// colour. Fewer than two entries returns the unmerged placeholder.
					nSize = pvs.Length;

					if (nSize < 2)
					{
						return dd;
					}

					DrawData[] segments = new DrawData[nSize - 1];

					// Only nSize/2 pairs are built: pvs entries 0-1, 2-3 and so on.
					Parallel.For(0, nSize / 2, ParallelSettings.ParallelOptions, i =>
					{
						Vector3 pos1 = pvs[i * 2].Position;
						Vector3 secondVector = pvs[i * 2 + 1].Position - pos1;
						DrawDataCommon ddInternal = (DrawDataCommon)this.Create3DQuadLineVariableWidthVariableColor(width, width, secondVector.Length(), maxSegments,
							/*nTextureID*/1, pvs[i * 2].Color, pvs[i * 2 + 1].Color);
						Matrix m = Matrix.Translation(pos1 + secondVector / 2);
						secondVector.Normalize();
						double num = Math.Atan2(secondVector.X, secondVector.Z);
						Matrix xf = Matrix.RotationYawPitchRoll((float)num,
							(float)(Math.Acos(secondVector.Y) + Math.PI / 2), 0f);
						this.SetQuadLineMatrices(ref ddInternal, ref xf, ref m);
						segments[i] = ddInternal;
					});

					DrawData.Dispose(dd);
					dd = (DrawDataCommon)this.CombineDrawData(new List<DrawData>(segments), false, true);
				}
			}
			else if (ddType == DrawDataType3D.LINE_LIST_POSITION_COLOR)
			{
				dd.PrimitiveTypeEx = PrimitiveTopology.TriangleList;

				int maxSegments = (int)(20 * width);
				if (maxSegments < 3)
				{
					maxSegments = 3;
				}

				if (linePattern == LinePattern.EMPTY)
				{
					// For a line list the points pair as (0,1), (2,3) and so on, so 5 points give
					// 2 tubes and the last point is unused.
					DrawData[] segments = new DrawData[nSize / 2];

					Parallel.For(0, nSize / 2, ParallelSettings.ParallelOptions, i =>
					{
						Vector3 pos1 = coordsW[i * 2];
						Vector3 secondVector = coordsW[i * 2 + 1] - pos1;
						DrawDataCommon ddInternal = (DrawDataCommon)this.Create3DQuadLineVariableWidthVariableColor(width, width, secondVector.Length(), maxSegments,
							/*nTextureID*/1, colorArgb, colorArgb);
						Matrix m = Matrix.Translation(pos1 + secondVector / 2);
						secondVector.Normalize();
						double num = Math.Atan2(secondVector.X, secondVector.Z);
						Matrix xf = Matrix.RotationYawPitchRoll((float)num,
							(float)(Math.Acos(secondVector.Y) + Math.PI / 2), 0f);
						this.SetQuadLineMatrices(ref ddInternal, ref xf, ref m);
						segments[i] = ddInternal;
					});

					DrawData.Dispose(dd);
					dd = (DrawDataCommon)this.CombineDrawData(new List<DrawData>(segments), false, true);
				}
				else
				{
					// create repeated copies of the quad lines and combine them into the big one
					var pvs = this.CreatePatterned3DHairLine(coordsW, null, separateLines, linePattern, patternScale, colorArgb);
					nSize = pvs.Length;

					if (1 < nSize)
					{
						DrawData[] segments = new DrawData[nSize - 1];

						Parallel.For(0, nSize / 2, ParallelSettings.ParallelOptions, i =>
						{
							Vector3 pos1 = pvs[i * 2].Position;
							Vector3 secondVector = pvs[i * 2 + 1].Position - pos1;
							DrawDataCommon ddInternal = (DrawDataCommon)this.Create3DQuadLineVariableWidthVariableColor(width, width, secondVector.Length(), maxSegments,
								/*nTextureID*/1, pvs[i * 2].Color, pvs[i * 2 + 1].Color);
							Matrix m = Matrix.Translation(pos1 + secondVector / 2);
							secondVector.Normalize();
							double num = Math.Atan2(secondVector.X, secondVector.Z);
							Matrix xf = Matrix.RotationYawPitchRoll((float)num,
								(float)(Math.Acos(secondVector.Y) + Math.PI / 2), 0f);
							this.SetQuadLineMatrices(ref ddInternal, ref xf, ref m);
							segments[i] = ddInternal;
						});

						DrawData.Dispose(dd);
						dd = (DrawDataCommon)this.CombineDrawData(new List<DrawData>(segments), false, true);
					}
				}
			}

			return dd;
		}

		/// <summary>
		/// Per-vertex colour 3D builder. aColors is indexed alongside coordsW, so it needs at least
		/// as many entries. Here Hairline selects the ..._POSITION_COLOR types, which become
		/// per-vertex-coloured GPU lines. Other optimizations select the ..._POSITION types, which
		/// become tubes.
		/// </summary>
		public override DrawData MakeLineDrawData3D(Vector3[] coordsW, bool separateLines, float width, LineOptimization lineOptimization, LinePattern linePattern, int patternScale, LineAntialias aa, ColorRD[] aColors, LineJointMitering lineJointMitering)
		{
			if (coordsW == null || coordsW.Length < 1)
			{
				return null;
			}

			DrawDataType3D ddType;
			if (separateLines)
			{
				if (lineOptimization == LineOptimization.Hairline)
				{
					ddType = DrawDataType3D.LINE_LIST_POSITION_COLOR;
				}
				else
				{
					ddType = DrawDataType3D.LINE_LIST_POSITION;
				}
			}
			else
			{
				if (lineOptimization == LineOptimization.Hairline)
				{
					ddType = DrawDataType3D.LINE_STRIP_POSITION_COLOR;
				}
				else
				{
					ddType = DrawDataType3D.LINE_STRIP_POSITION;
				}
			}

			DrawDataCommon dd = new DrawDataCommon(this);
			int nSize = coordsW.Length;

			if (ddType == DrawDataType3D.LINE_LIST_POSITION_COLOR || ddType == DrawDataType3D.LINE_STRIP_POSITION_COLOR)
			{
				if (linePattern == LinePattern.EMPTY)
				{
					dd.PrimitiveTypeEx = separateLines ? PrimitiveTopology.LineList : PrimitiveTopology.LineStrip;

					Vector3ColorInt[] vertices = new Vector3ColorInt[nSize];
					// Each vertex pairs a position with its colour converted to an ARGB int.
					Parallel.For(0, nSize, ParallelSettings.ParallelOptions, i =>
					{
						vertices[i].Position = coordsW[i];
						vertices[i].Color = aColors[i].ToArgb();
					});

					dd.ColorVertices = vertices;

					dd.VerticesCount = nSize;
					dd.IndicesCount = 16;
					dd.DrawDataType = DrawDataCommon.DDType.Vector3ColorInt;
				}
				else
				{
					dd.PrimitiveTypeEx = PrimitiveTopology.LineList;

					// Colours for the pattern builder come from the whole aColors array, converted
					// to ARGB ints.
					nSize = aColors.Length;
					int[] patternedColor = new int[nSize];
					for (int i = 0; i < nSize; i++)
					{
						patternedColor[i] = aColors[i].ToArgb();
					}

					this.MakePatternedLineStrip(ref dd, ref coordsW, patternedColor, linePattern, patternScale, separateLines);
				}
			}
			else if (ddType == DrawDataType3D.LINE_STRIP_POSITION)
			{
				dd.PrimitiveTypeEx = PrimitiveTopology.TriangleList;

				int maxSegments = (int)(20 * width);
				if (maxSegments < 3)
				{
					maxSegments = 3;
				}

				if (linePattern == LinePattern.EMPTY)
				{
					DrawData[] segments = new DrawData[nSize - 1];

					// Sequential loop. Each tube gets aColors[i] as its start colour and
					// aColors[i+1] as its end colour.
					for (int i = 0; i < nSize - 1; i++)
					{
						Vector3 pos1 = coordsW[i];
						Vector3 secondVector = coordsW[i + 1] - coordsW[i];
						DrawDataCommon ddInternal = (DrawDataCommon)this.Create3DQuadLineVariableWidthVariableColor(width, width, secondVector.Length(), maxSegments,
							/*nTextureID*/1, aColors[i].ToArgb(), aColors[i + 1].ToArgb());
						Matrix m = Matrix.Translation(pos1 + secondVector / 2);
						Vector3 y = new Vector3(secondVector.X, secondVector.Y, secondVector.Z);
						y.Normalize();
						double num = Math.Atan2(y.X, y.Z);
						Matrix xf = Matrix.RotationYawPitchRoll((float)num,
							(float)(Math.Acos(y.Y) + Math.PI / 2), 0f);
						this.SetQuadLineMatrices(ref ddInternal, ref xf, ref m);
						segments[i] = ddInternal;
					}

					DrawData.Dispose(dd);
					dd = (DrawDataCommon)this.CombineDrawData(new List<DrawData>(segments), false, true);
				}
				else
				{
					nSize = aColors.Length;
					int[] patternedColor = new int[nSize];
					for (int i = 0; i < nSize; i++)
					{
						patternedColor[i] = aColors[i].ToArgb();
					}

					// create repeated copies of the quad lines and combine them into the big one
					var pvs = this.CreatePatterned3DHairLine(coordsW, null, separateLines, linePattern, patternScale, patternedColor);
					nSize = pvs.Length;
					if (nSize < 2)
					{
						return dd;
					}

					DrawData[] segments = new DrawData[nSize - 1];

					Parallel.For(0, nSize / 2, ParallelSettings.ParallelOptions, i =>
					{
						Vector3 pos1 = pvs[i * 2].Position;
						Vector3 secondVector = pvs[i * 2 + 1].Position - pos1;
						DrawDataCommon ddInternal = (DrawDataCommon)this.Create3DQuadLineVariableWidthVariableColor(width, width, secondVector.Length(), maxSegments,
							/*nTextureID*/1, pvs[i * 2].Color, pvs[i * 2 + 1].Color);
						Matrix m = Matrix.Translation(pos1 + secondVector / 2);
						secondVector.Normalize();
						double num = Math.Atan2(secondVector.X, secondVector.Z);
						Matrix xf = Matrix.RotationYawPitchRoll((float)num,
							(float)(Math.Acos(secondVector.Y) + Math.PI / 2), 0f);
						this.SetQuadLineMatrices(ref ddInternal, ref xf, ref m);
						segments[i] = ddInternal;
					});

					DrawData.Dispose(dd);
					dd = (DrawDataCommon)this.CombineDrawData(new List<DrawData>(segments), false, true);
				}
			}
			else if (ddType == DrawDataType3D.LINE_LIST_POSITION)
			{
				dd.PrimitiveTypeEx = PrimitiveTopology.TriangleList;
				int maxSegments = (int)(20 * width);
				if (maxSegments < 3)
				{
					maxSegments = 3;
				}
				// Tubes are collected into a list, so the count follows the pairs actually built.
				List<DrawData> list = new List<DrawData>(nSize);
				if (linePattern != LinePattern.EMPTY)
				{
					nSize = aColors.Length;

					int[] patternedColor = new int[nSize];
					for (int i = 0; i < nSize; i++)
					{
						patternedColor[i] = aColors[i].ToArgb();
					}

					var pvs = this.CreatePatterned3DHairLine(coordsW, null, separateLines, linePattern, patternScale, patternedColor);
					// Pairs advance by two; with an odd count the last entry has no partner and is
					// skipped.
					for (int i = 0; i < pvs.Length - 1; i += 2)
					{
						Vector3 pos1 = pvs[i].Position;
						Vector3 secondVector = pvs[i + 1].Position - pos1;
						DrawDataCommon ddInternal = (DrawDataCommon)this.Create3DQuadLineVariableWidthVariableColor(width, width, secondVector.Length(), maxSegments,
							/*nTextureID*/1, pvs[i].Color, pvs[i + 1].Color);
						Matrix m = Matrix.Translation(pos1 + secondVector / 2);
						secondVector.Normalize();
						double num = Math.Atan2(secondVector.X, secondVector.Z);
						Matrix xf = Matrix.RotationYawPitchRoll((float)num,
						(float)(Math.Acos(secondVector.Y) + Math.PI / 2), 0f);
						this.SetQuadLineMatrices(ref ddInternal, ref xf, ref m);
						list.Add(ddInternal);
					}
				}
				else
				{
					for (int i = 0; i < nSize - 1; i += 2)
					{
						Vector3 pos1 = coordsW[i];
						Vector3 secondVector = coordsW[i + 1] - pos1;
						DrawDataCommon ddInternal = (DrawDataCommon)this.Create3DQuadLineVariableWidthVariableColor(width, width, secondVector.Length(), maxSegments,
							/*nTextureID*/1, aColors[i].ToArgb(), aColors[i + 1].ToArgb());
						Matrix m = Matrix.Translation(pos1 + secondVector / 2);
						secondVector.Normalize();
						double num = Math.Atan2(secondVector.X, secondVector.Z);
						Matrix xf = Matrix.RotationYawPitchRoll((float)num,
						(float)(Math.Acos(secondVector.Y) + Math.PI / 2), 0f);
						this.SetQuadLineMatrices(ref ddInternal, ref xf, ref m);
						list.Add(ddInternal);
					}
				}

				DrawData.Dispose(dd);
				dd = (DrawDataCommon)this.CombineDrawData(list, false, true);
			}

			return dd;
		}

		/// <summary>
		/// Builds a 3D line whose vertices carry data values instead of colours. Each point's
		/// colour is set to its own index through FromArgb(i), and the colour builder is run with
		/// round joints. Each resulting vertex's Color is then read back as an index into values;
		/// for example, a vertex with ARGB 3 gets values[3].
		/// </summary>
		private DrawData MakeLineValueDrawData3D(Vector3[] coordsW,
			bool separateLines, float width, LineOptimization lineOptimization, LinePattern linePattern,
			int patternScale, LineAntialias aa, float[] values)
		{
			ColorRD[] aColors = new ColorRD[values.Length];

			for (int i = 0; i < aColors.Length; i++)
			{
				aColors[i] = ColorRD.FromArgb(i);
			}

			DrawDataCommon dd = (DrawDataCommon)
				MakeLineDrawData3D(coordsW, separateLines, width, lineOptimization,
				linePattern, patternScale, aa, aColors,
				LineJointMitering.Round);

			// One value vertex is created per colour vertex, copying position and normal. The
			// lookup requires every vertex Color to be one of the encoded indices.
			dd.ValueVertices = new VertexTypePositionNormalValue[dd.Vertices.Length];

			for (int i = 0; i < dd.Vertices.Length; i++)
			{
				dd.ValueVertices[i].Position = dd.Vertices[i].Position;
				dd.ValueVertices[i].Norm = dd.Vertices[i].Norm;
				dd.ValueVertices[i].Value = values[dd.Vertices[i].Color];
			}

			// The colour vertex array is cleared after conversion, leaving only ValueVertices.
			dd.Vertices = null;
			dd.IndicesCount = 28;
			dd.MarkVertexDataDirty();

			return dd;
		}

		/// <summary>
		/// Builds a flat rectangle centred at the origin in the Y=0 plane, optionally textured.
		/// Existing DrawDataCommon is reused, marked dirty and keeps its texture. Otherwise a
		/// texture is created when textureID is negative, its ID is returned through textureID, and
		/// the new draw data takes one reference on it.
		/// </summary>
		public override void MakeRectangleDrawData3D(double width, double height, int imageAlpha, bool useImage,
			BitmapFillLayout fillLayout,
			int imageWidth, int imageHeight, IBitmapData image,
			int tileCountWidth, int tileCountHeight,
			Material material, Vector3 cameraLocation, ref int textureID, ref DrawData dd)
		{
			DrawDataCommon ddInternal = null;
			if (dd is DrawDataCommon)
			{
				ddInternal = dd as DrawDataCommon;
				ddInternal.MarkVertexDataDirty();
			}
			else
			{
				if (textureID < 0)
				{
					textureID = this.CreateTexture(image, imageAlpha);
				}

				ddInternal = new DrawDataCommon(this);
				ddInternal.PrimitiveTypeEx = PrimitiveTopology.TriangleStrip;
				ddInternal.ResourceIndex = textureID;
				if (0 <= ddInternal.ResourceIndex)
				{
					this.m_TextureUVContainer.AddRef(ddInternal.ResourceIndex, 1);
				}
				dd = ddInternal;
			}

			// Half extents are used: width 4 and height 2 put the corners at X ±2 and Z ±1. Height
			// runs along Z because Y is fixed at 0.
			float heightOffset = (float)height / 2.0F;
			float widthOffset = (float)width / 2.0F;
			float quadVertexX1 = -widthOffset, quadVertexY1 = heightOffset, quadVertexX2 = widthOffset, quadVertexY2 = -heightOffset;

			// The corner order (-x,-z), (-x,+z), (+x,-z), (+x,+z) forms two triangles as a
			// TriangleStrip.
			Vector3[] coords = new Vector3[]
			{
				new Vector3(quadVertexX1, 0.0F, quadVertexY2),
				new Vector3(quadVertexX1, 0.0F, quadVertexY1),
				new Vector3(quadVertexX2, 0.0F, quadVertexY2),
				new Vector3(quadVertexX2, 0.0F, quadVertexY1),
			};

			int color = material.m_diffuseColor.ToArgb();

			if (useImage)
			{
				float tileX = 1.0F, tileY = 1.0F;
				// Non-tiled layouts map texture coordinates over 0..1. The tiled layout scales
				// them up to the tile counts; for example, 3 by 2 tiles give U up to 3 and V up to
				// 2.
				if (fillLayout == BitmapFillLayout.tiled)
				{
					tileX = tileCountWidth;
					tileY = tileCountHeight;
				}

				// One texture coordinate per corner, in the same order as coords.
				PointFloat[] points = new PointFloat[]
				{
					new PointFloat(0.0F, tileY),
					new PointFloat(0.0F, 0.0F),
					new PointFloat(tileX, tileY),
					new PointFloat(tileX, 0.0F),
				};

				ddInternal.TexturedVertices = new VertexTypePositionColorNormalColorTexture[4];
				for (int i = 0; i < 4; i++)
				{
					ddInternal.TexturedVertices[i].Position.X = coords[i].X;
					ddInternal.TexturedVertices[i].Position.Y = coords[i].Y;
					ddInternal.TexturedVertices[i].Position.Z = coords[i].Z;
					ddInternal.TexturedVertices[i].TexCoord.X = points[i].X;
					ddInternal.TexturedVertices[i].TexCoord.Y = points[i].Y;
					ddInternal.TexturedVertices[i].Color = color;
				}

				ddInternal.PrimitiveTypeEx = PrimitiveTopology.TriangleStrip;

				// Texture coordinates are flipped before normals and winding are computed.
				this.FlipTextureCoordinates(ddInternal.TexturedVertices, true, false);

				this.MakeTriangleVertexNormals(ddInternal.TexturedVertices, true, ddInternal.PrimitiveTypeEx == PrimitiveTopology.TriangleList);

				Vector3 point = new Vector3(ddInternal.TexturedVertices[0].Position.X, ddInternal.TexturedVertices[0].Position.Y, ddInternal.TexturedVertices[0].Position.Z);

				// If the first vertex's normal makes an angle below 90° with the direction from
				// the camera to that vertex, the normal points away from the camera. In that case
				// MakeClockwise reorders the winding.
				if (CalcAngleBetweenVectors(ddInternal.TexturedVertices[0].Norm, point - cameraLocation) < Math.PI / 2)
				{
					this.MakeClockwise(ref ddInternal.TexturedVertices);
				}

				ddInternal.VerticesCount = ddInternal.TexturedVertices.Length;
				ddInternal.IndicesCount = 36;
				ddInternal.DrawDataType = DrawDataCommon.DDType.VertexPositionColorNormalColorTexture;
			}
			else
			{
				ddInternal.PrimitiveTypeEx = PrimitiveTopology.TriangleStrip;
				ddInternal.Vertices = new VertexTypePositionNormalColor[4];
				for (int i = 0; i < 4; i++)
				{
					ddInternal.Vertices[i].Position.X = coords[i].X;
					ddInternal.Vertices[i].Position.Y = coords[i].Y;
					ddInternal.Vertices[i].Position.Z = coords[i].Z;
					ddInternal.Vertices[i].Color = color;
				}

				this.MakeTriangleVertexNormals(ddInternal.Vertices, true, ddInternal.PrimitiveTypeEx == PrimitiveTopology.TriangleList);

				Vector3 point = new Vector3(ddInternal.Vertices[0].Position.X, ddInternal.Vertices[0].Position.Y, ddInternal.Vertices[0].Position.Z);
				if (CalcAngleBetweenVectors(ddInternal.Vertices[0].Norm, point - cameraLocation) < Math.PI / 2)
				{
					this.MakeClockwise(ref ddInternal.Vertices);
				}

				ddInternal.VerticesCount = ddInternal.Vertices.Length;
				ddInternal.IndicesCount = 28;
				ddInternal.DrawDataType = DrawDataCommon.DDType.VertexPositionColorNormalColorTexture_NoTexMapping;

				// Only the untextured path calls FillShadow.
				this.FillShadow(ref ddInternal, false);
			}
		}
	}
}
