/*
 * Builds vertex data for 2D lines, candlestick bodies, 3D lines, point clouds and point-shape
 * markers, and draws one point marker on the Direct3D9 device held in TD. Each line builder first
 * picks a DI or EI kind from the segmented flag and the LineStyle width and pattern. It then fills
 * only the matching field of the returned XI or DJ: one vertex per point for the thin solid kinds,
 * a triangle list from a helper for kind G, or raw positions for patterned kinds. In the 2D
 * builders that return XI, the M flag decides whether the YI array is stored directly in C or
 * converted through LF.H into B. DrawPointShape builds a border ring before the fill, because the
 * fill is shaped to the ring's inner outline.
 */
using System;
using SharpDX;
using SharpDX.Direct3D9;
using Arction.WPF.LightningChartUltimate;
namespace A {
	
	partial class JJ : SharpDX.Component {
		
		/// <summary>
		/// Per-point colour overload: colors[i] goes on the vertex made from points[i]. A null
		/// colors array falls back to the single-colour overload. Unlike that overload, a segmented
		/// solid line wider than 1 gets kind G here rather than C; for example, segmented, width 2,
		/// Solid gives G.
		/// </summary>
		internal XI CreateLineGeometry(PointFloat[] points, bool segmented, LineStyle lineStyle, bool firstFlag, bool secondFlag, int[] colors) {
			if (colors == null) {
				return this.CreateLineGeometry(points, segmented, lineStyle, firstFlag, secondFlag);
			}
			// Null points, or a colour count that differs from the point count, returns null
			// rather than throwing, so callers must check the result.
			if (points == null || points.Length != colors.Length) {
				return null;
			}
			DI kind = global::A.DI.B;
			if (segmented) {
				// Exact float comparison: a width of 1.0001 fails this test and falls through to
				// the wide or patterned branches.
				if (lineStyle.m_fWidth == 1.0f && lineStyle.m_enumPattern == LinePattern.Solid) {
					kind = global::A.DI.A;
					// When UC is set, even a thin solid segmented line is sent to the
					// triangle-building kind G.
					if (UC) {
						kind = global::A.DI.G;
					}
				} else if (lineStyle.m_enumPattern != LinePattern.Solid) {
					kind = global::A.DI.C;
				} else {
					kind = global::A.DI.G;
				}
			} else if (lineStyle.m_fWidth == 1.0f && lineStyle.m_enumPattern == LinePattern.Solid) {
				kind = global::A.DI.B;
			} else if (lineStyle.m_enumPattern == LinePattern.Solid) {
				kind = global::A.DI.G;
			} else {
				kind = global::A.DI.F;
			}
			XI geometry = new XI();
			geometry.G = lineStyle;
			geometry.A = kind;
			// Kinds A and B keep one vertex per input point, so the output length equals
			// points.Length.
			if (kind == global::A.DI.A || kind == global::A.DI.B) {
				int count = points.Length;
				if (M) {
					YI[] lineVertices = new YI[count];
					for (int i = 0; i < count; i++) {
						lineVertices[i].B = points[i].X;
						lineVertices[i].C = points[i].Y;
						lineVertices[i].F = colors[i];
					}
					geometry.C = lineVertices;
				} else {
					AJ[] screenVertices = new AJ[count];
					for (int i = 0; i < count; i++) {
						screenVertices[i].B = points[i].X;
						screenVertices[i].C = points[i].Y;
						screenVertices[i].H = colors[i];
						screenVertices[i].G = 1.0f;
					}
					geometry.B = screenVertices;
				}
			} else if (kind == global::A.DI.G) {
				YI[] triangles = null;
				// Kind G is reached with width <= 1 from two cases: a segmented thin line when UC
				// is set, and a non-segmented solid line thinner than 1. UC then chooses between
				// GK and FK, and neither of them receives the colours.
				if (lineStyle.m_fWidth <= 1.0f) {
					if (UC) {
						triangles = GK(points, lineStyle);
					} else {
						triangles = FK(points, lineStyle);
					}
				} else if (lineStyle.m_enumJointMitering == LineJointMitering.Butt) {
					if (segmented) {
						triangles = EK(points, lineStyle, colors);
					} else {
						triangles = DK(points, lineStyle, firstFlag, secondFlag, colors);
					}
				} else if (lineStyle.m_enumJointMitering == LineJointMitering.Mitered) {
					triangles = CK(points, lineStyle);
				}
				if (M) {
					geometry.C = triangles;
				} else {
					geometry.B = global::A.LF.H(triangles);
				}
			} else if (kind == global::A.DI.C || kind == global::A.DI.F) {
				int count = points.Length;
				Vector2[] patternPoints = new Vector2[count];
				for (int i = 0; i < count; i++) {
					patternPoints[i].X = points[i].X;
					patternPoints[i].Y = points[i].Y;
				}
				geometry.F = patternPoints;
			}
			return geometry;
		}
		
		/// <summary>
		/// Create line geometry with LineStyle.
		/// </summary>
		internal XI CreateLineGeometry(PointFloat[] points, bool segmented, LineStyle lineStyle, bool firstFlag, bool secondFlag) {
			// Single-colour overload: every vertex takes lineStyle.m_color. Only null points
			// returns null.
			if (points == null) {
				return null;
			}
			DI kind = global::A.DI.B;
			// Here every segmented line except width 1 Solid becomes kind C, including wide solid
			// ones, unlike the colour overload.
			if (segmented) {
				if (lineStyle.m_fWidth == 1.0f && lineStyle.m_enumPattern == LinePattern.Solid) {
					kind = global::A.DI.A;
					if (UC) {
						kind = global::A.DI.G;
					}
				} else {
					kind = global::A.DI.C;
				}
			} else if (lineStyle.m_fWidth == 1.0f && lineStyle.m_enumPattern == LinePattern.Solid) {
				kind = global::A.DI.B;
			} else if (lineStyle.m_enumPattern == LinePattern.Solid) {
				kind = global::A.DI.G;
			} else {
				kind = global::A.DI.F;
			}
			// Computed once and reused for every vertex in the A and B branches.
			int color = lineStyle.m_color.ToArgb();
			XI geometry = new XI();
			geometry.G = lineStyle;
			geometry.A = kind;
			if (kind == global::A.DI.A || kind == global::A.DI.B) {
				int count = points.Length;
				if (M) {
					YI[] lineVertices = new YI[count];
					for (int i = 0; i < count; i++) {
						lineVertices[i].B = points[i].X;
						lineVertices[i].C = points[i].Y;
						lineVertices[i].F = color;
					}
					geometry.C = lineVertices;
				} else {
					AJ[] screenVertices = new AJ[count];
					for (int i = 0; i < count; i++) {
						screenVertices[i].B = points[i].X;
						screenVertices[i].C = points[i].Y;
						screenVertices[i].H = color;
						screenVertices[i].G = 1.0f;
					}
					geometry.B = screenVertices;
				}
			} else if (kind == global::A.DI.G) {
				YI[] triangles = null;
				if (lineStyle.m_fWidth <= 1.0f) {
					if (UC) {
						triangles = GK(points, lineStyle);
					} else {
						triangles = FK(points, lineStyle);
					}
				} else if (lineStyle.m_enumJointMitering == LineJointMitering.Butt) {
					// Butt-jointed wide lines always go through DK here, even when segmented, and
					// a null colour array is passed.
					triangles = DK(points, lineStyle, firstFlag, secondFlag, null);
				} else if (lineStyle.m_enumJointMitering == LineJointMitering.Mitered) {
					triangles = CK(points, lineStyle);
				}
				if (M) {
					geometry.C = triangles;
				} else {
					geometry.B = global::A.LF.H(triangles);
				}
			} else if (kind == global::A.DI.C || kind == global::A.DI.F) {
				Vector2[] patternPoints = new Vector2[points.Length];
				int count = points.Length;
				for (int i = 0; i < count; i++) {
					patternPoints[i].X = points[i].X;
					patternPoints[i].Y = points[i].Y;
				}
				geometry.F = patternPoints;
			}
			return geometry;
		}
		
		/// <summary>
		/// Create geometry for candlestick.
		/// </summary>
		internal XI CreateCandlestickGeometry(StockSeriesPointCoordinates[] stockPoints, global::System.Drawing.Color upColor1, global::System.Drawing.Color upColor2, global::System.Drawing.Color downColor1, global::System.Drawing.Color downColor2, GradientFill upFill, GradientFill downFill) {
			// Two triangles per stock point, so 6 vertices each; for example, 3 points give 18
			// vertices. G stays null because no LineStyle applies, and a null stockPoints array
			// would throw on Length.
			XI geometry = new XI();
			geometry.G = null;
			geometry.A = global::A.DI.G;
			int pointCount = stockPoints.Length;
			int vertexCount = pointCount * 2 * 3;
			YI[] vertices = new YI[vertexCount];
			int v = 0;
			int leftColor = 0, rightColor = 0;
			int up1 = upColor1.ToArgb();
			int up2 = upColor2.ToArgb();
			int down1 = downColor1.ToArgb();
			int down2 = downColor2.ToArgb();
			float left = 0, top = 0, width = 0, height = 0;
			for (int p = 0; p < pointCount; p++) {
				var stockPoint = stockPoints[p];
				// The body colour depends on direction. A Solid fill copies the left colour to the
				// right, so both sides match; otherwise the colour blends horizontally from the
				// left edge to the right edge.
				if (stockPoint.CloseAboveOpen) {
					leftColor = up1;
					rightColor = up2;
					if (upFill == GradientFill.Solid) {
						rightColor = leftColor;
					}
				} else {
					leftColor = down1;
					rightColor = down2;
					if (downFill == GradientFill.Solid) {
						rightColor = leftColor;
					}
				}
				var range = stockPoint.Range;
				left = range.X;
				top = range.Y;
				width = range.Width;
				height = range.Height;
				// The first triangle is top-left, top-right, bottom-left, and the second is
				// top-right, bottom-right, bottom-left. For a Range of X=10, Y=20, W=4, H=30, that
				// gives (10,20),(14,20),(10,50) then (14,20),(14,50),(10,50).
				vertices[v].B = left;
				vertices[v].C = top;
				vertices[v].F = leftColor;
				v++;
				vertices[v].B = left + width;
				vertices[v].C = top;
				vertices[v].F = rightColor;
				v++;
				vertices[v].B = left;
				vertices[v].C = top + height;
				vertices[v].F = leftColor;
				v++;
				vertices[v].B = left + width;
				vertices[v].C = top;
				vertices[v].F = rightColor;
				v++;
				vertices[v].B = left + width;
				vertices[v].C = top + height;
				vertices[v].F = rightColor;
				v++;
				vertices[v].B = left;
				vertices[v].C = top + height;
				vertices[v].F = leftColor;
				v++;
			}
			if (M) {
				geometry.C = vertices;
			} else {
				geometry.B = global::A.LF.H(vertices);
			}
			return geometry;
		}
		
		/// <summary>
		/// Create line geometry.
		/// </summary>
		internal DJ CreateLineGeometry3D(Vector3[] points, bool segmented, LineStyle lineStyle) {
			// Four 3D kinds: segmented width 1 Solid gives C, other segmented gives G,
			// non-segmented width 1 Solid gives F, and other non-segmented gives H. The style is
			// not otherwise read here.
			EI kind = global::A.EI.F;
			if (segmented) {
				if (lineStyle.m_fWidth == 1.0f && lineStyle.m_enumPattern == LinePattern.Solid) {
					kind = global::A.EI.C;
				} else {
					kind = global::A.EI.G;
				}
			} else if (lineStyle.m_fWidth == 1.0f && lineStyle.m_enumPattern == LinePattern.Solid) {
				kind = global::A.EI.F;
			} else {
				kind = global::A.EI.H;
			}
			int color = lineStyle.m_color.ToArgb();
			DJ geometry = new DJ();
			geometry.I = lineStyle;
			geometry.A = kind;
			geometry.C = null;
			geometry.J = null;
			// Kinds C and F copy each point into a BE vertex with the style colour. H and G
			// instead store the caller's own Vector3 array reference in J, so later edits to that
			// array show through.
			if (kind == global::A.EI.C || kind == global::A.EI.F) {
				// Null points leave both C and J null, but a geometry with its kind and style is
				// still returned.
				if (points != null) {
					int count = points.Length;
					BE[] vertices = new BE[count];
					for (int i = 0; i < count; i++) {
						vertices[i].C = points[i].X;
						vertices[i].F = points[i].Y;
						vertices[i].G = points[i].Z;
						vertices[i].H = color;
					}
					geometry.C = vertices;
				}
			} else if (kind == global::A.EI.H || kind == global::A.EI.G) {
				if (points != null) {
					geometry.J = points;
				}
			}
			return geometry;
		}
		
		/// <summary>
		/// Same kind rules as the overload above. colors is indexed alongside points with no length
		/// check, so in kinds C and F it must have at least points.Length entries.
		/// </summary>
		internal DJ CreateLineGeometry3D(Vector3[] points, bool segmented, LineStyle lineStyle, global::System.Drawing.Color[] colors) {
			EI kind = global::A.EI.F;
			if (segmented) {
				if (lineStyle.m_fWidth == 1.0f && lineStyle.m_enumPattern == LinePattern.Solid) {
					kind = global::A.EI.C;
				} else {
					kind = global::A.EI.G;
				}
			} else if (lineStyle.m_fWidth == 1.0f && lineStyle.m_enumPattern == LinePattern.Solid) {
				kind = global::A.EI.F;
			} else {
				kind = global::A.EI.H;
			}
			DJ geometry = new DJ();
			geometry.I = lineStyle;
			geometry.A = kind;
			geometry.C = null;
			geometry.J = null;
			// Only kinds C and F read colors; H and G ignore it and keep just the positions.
			if (kind == global::A.EI.C || kind == global::A.EI.F) {
				if (points != null) {
					int count = points.Length;
					BE[] vertices = new BE[count];
					for (int i = 0; i < count; i++) {
						vertices[i].C = points[i].X;
						vertices[i].F = points[i].Y;
						vertices[i].G = points[i].Z;
						vertices[i].H = colors[i].ToArgb();
					}
					geometry.C = vertices;
				}
			} else if (kind == global::A.EI.H || kind == global::A.EI.G) {
				if (points != null) {
					geometry.J = points;
				}
			}
			return geometry;
		}
		
		/// <summary>
		/// Create line geometry for PointCloud.
		/// </summary>
		internal DJ CreatePointCloudGeometry(Vector3[] points, global::System.Drawing.Color color) {
			DJ geometry = new DJ();
			geometry.A = global::A.EI.I;
			int count = points.Length;
			BE[] vertices = new BE[count];
			int argb = color.ToArgb();
			for (int i = 0; i < count; i++) {
				vertices[i].H = argb;
				vertices[i].C = points[i].X;
				vertices[i].F = points[i].Y;
				vertices[i].G = points[i].Z;
			}
			geometry.C = vertices;
			return geometry;
		}
		
		/// <summary>
		/// Create line geometry for PointCloud.
		/// </summary>
		internal DJ CreatePointCloudGeometry(Vector3[] points, global::System.Drawing.Color[] colors) {
			// Same as the single-colour version, but colors[i] is used per point, so colors needs
			// at least as many entries as points.
			DJ geometry = new DJ();
			geometry.A = global::A.EI.I;
			int count = points.Length;
			BE[] vertices = new BE[count];
			for (int i = 0; i < count; i++) {
				vertices[i].H = colors[i].ToArgb();
				vertices[i].C = points[i].X;
				vertices[i].F = points[i].Y;
				vertices[i].G = points[i].Z;
			}
			geometry.C = vertices;
			return geometry;
		}
		
		/// <summary>
		/// Draw point shape.
		/// </summary>
		internal void DrawPointShape(PointShapeStyle style, int x, int y) {
			// Bitmap markers are drawn at once with a texture and return early. Without a loaded
			// TT, nothing is drawn.
			if (style.m_enumShape == Shape.Bitmap) {
				if (style.TT == null) {
					return;
				}
				LE[] textured;
				PointFloat[] bitmapPoints = new PointFloat[1];
				bitmapPoints[0] = new PointFloat(x, y);
				textured = RI(bitmapPoints, style);
				TD.SetTexture(0, style.TT.G);
				TD.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
				TD.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
				TD.SetSamplerState(0, SamplerState.MipFilter, TextureFilter.None);
				// Without antialiasing, vertices snap to the pixel grid. X is truncated then
				// offset +0.5 and Y truncated then offset -0.5; for example, 10.7 becomes 10.5 and
				// 20.2 becomes 19.5.
				if (!style.m_bAntialiasing) {
					int count = textured.Length;
					for (int i = 0; i < count; i++) {
						textured[i].B = (int)textured[i].B + 0.5f;
						textured[i].C = (int)textured[i].C - 0.5f;
					}
				}
				// The textured draw sets its own vertex format. Afterwards it restores a
				// declaration chosen by M and unbinds stage 0, so later untextured draws do not
				// inherit this setup.
				TD.VertexFormat = VertexFormat.PositionRhw | VertexFormat.Diffuse | VertexFormat.Texture1;
				TD.DrawUserPrimitives<LE>(PrimitiveType.TriangleList, textured.Length / 3, textured);
				if (M) {
					TD.VertexDeclaration = LC;
				} else {
					TD.VertexDeclaration = KC;
				}
				TD.SetTexture(0, null);
				return;
			}
			YI[] fill = null;
			YI[] border = null;
			YI[] all = null;
			PointShapeStyle borderStyle = null;
			Vector2[] innerVertices;
			// The border style is the marker enlarged by the border width on every side. For
			// example, width 10 with border 2 gives 14. The ring builders shrink their inner edge
			// by 2*borderWidth again, so the inner outline matches the original size 10.
			if (style.m_fBorderWidth > 0) {
				borderStyle = new PointShapeStyle(null);
				borderStyle.m_fHeight = style.m_fHeight + 2 * style.m_fBorderWidth;
				borderStyle.m_fWidth = style.m_fWidth + 2 * style.m_fBorderWidth;
				borderStyle.m_enumGradientFill = GradientFillPoint.Solid;
				borderStyle.m_color1 = style.m_colorBorder;
				borderStyle.m_fAngle = style.m_fAngle;
			}
			// With a border, the ring is built first and its inner outline is passed to the fill
			// builder, so fill and ring share the same edge points. Without a border, FH builds
			// the fill alone.
			if (style.m_enumShape == Shape.Circle) {
				if (borderStyle != null) {
					PointFloat[] borderPoints = new PointFloat[1];
					borderPoints[0] = new PointFloat(x, y);
					border = CreateCircleBorder(borderPoints, borderStyle, style.m_fBorderWidth, out innerVertices);
					PointFloat[] fillPoints = new PointFloat[1];
					fillPoints[0] = new PointFloat(x, y);
					fill = CreateCircleFill(fillPoints, style, innerVertices);
				} else {
					PointFloat[] shapePoints = new PointFloat[1];
					shapePoints[0] = new PointFloat(x, y);
					fill = FH(shapePoints, style);
				}
			} else if (style.m_enumShape == Shape.Rectangle) {
				if (borderStyle != null) {
					PointFloat[] borderPoints = new PointFloat[1];
					borderPoints[0] = new PointFloat(x, y);
					border = CreateRectangleBorder(borderPoints, borderStyle, style.m_fBorderWidth, out innerVertices);
					PointFloat[] fillPoints = new PointFloat[1];
					fillPoints[0] = new PointFloat(x, y);
					fill = PI(fillPoints, style, innerVertices);
				} else {
					PointFloat[] shapePoints = new PointFloat[1];
					shapePoints[0] = new PointFloat(x, y);
					fill = OI(shapePoints, style);
				}
			} else if (style.m_enumShape == Shape.Triangle) {
				if (borderStyle != null) {
					PointFloat[] borderPoints = new PointFloat[1];
					borderPoints[0] = new PointFloat(x, y);
					border = MI(borderPoints, borderStyle, style.m_fBorderWidth, out innerVertices);
					PointFloat[] fillPoints = new PointFloat[1];
					fillPoints[0] = new PointFloat(x, y);
					fill = NI(fillPoints, style, innerVertices);
				} else {
					PointFloat[] shapePoints = new PointFloat[1];
					shapePoints[0] = new PointFloat(x, y);
					fill = MI(shapePoints, style);
				}
			} else if (style.m_enumShape == Shape.Cross) {
				// Cross, CrossAim and Flag shapes ignore the border settings and use only their
				// fill.
				PointFloat[] shapePoints = new PointFloat[1];
				shapePoints[0] = new PointFloat(x, y);
				fill = KI(shapePoints, style);
			} else if (style.m_enumShape == Shape.CrossAim) {
				PointFloat[] shapePoints = new PointFloat[1];
				shapePoints[0] = new PointFloat(x, y);
				fill = LI(shapePoints, style);
			} else if (style.m_enumShape == Shape.Flag || style.m_enumShape == Shape.FlagLightning) {
				PointFloat[] shapePoints = new PointFloat[1];
				shapePoints[0] = new PointFloat(x, y);
				fill = JI(shapePoints, style);
			}
			// The border vertices come first and the fill follows in one array, so both go out in
			// a single draw call. An unmatched shape leaves fill null, and nothing is drawn.
			if (border != null) {
				all = new YI[border.Length + fill.Length];
				border.CopyTo(all, 0);
				fill.CopyTo(all, border.Length);
			} else {
				all = fill;
			}
			// M decides whether ZJ gets the YI array directly or the LF.H conversion of it.
			if (all != null && all.Length > 0) {
				if (M) {
					ZJ(PrimitiveType.TriangleList, all);
					return;
				}
				ZJ(PrimitiveType.TriangleList, global::A.LF.H(all));
			}
		}
		
		/// <summary>
		/// Builds a rectangular frame from 8 corners: indices 0-3 are outer corners at full
		/// half-size and 4-7 are inner corners shrunk by borderWidth. Eight triangles, two per
		/// side, fill the band between them, giving 24 vertices per point. The inner corners are
		/// returned for the fill.
		/// </summary>
		YI[] CreateRectangleBorder(PointFloat[] points, PointShapeStyle style, float borderWidth, out Vector2[] innerCorners) {
			int color = style.m_color1.ToArgb();
			YI[] vertices = null;
			int pointCount = points.Length;
			int cornerCount = 4;
			Matrix innerScale = Matrix.Scaling((style.m_fWidth - borderWidth * 2.0f) / 2.0f, (style.m_fHeight - borderWidth * 2.0f) / 2.0f, 0);
			Matrix outerScale = Matrix.Scaling(style.m_fWidth / 2.0f, style.m_fHeight / 2.0f, 0);
			// The angle is in degrees and negated; for example, 90 becomes -π/2 radians about Z.
			Matrix rotation = Matrix.RotationZ(-style.m_fAngle * (float)Math.PI / 180.0f);
			Vector2[] inner = new Vector2[cornerCount];
			Vector2[] outer = new Vector2[cornerCount];
			outer[0].X = inner[0].X = 1;
			outer[0].Y = inner[0].Y = -1;
			outer[1].X = inner[1].X = 1;
			outer[1].Y = inner[1].Y = 1;
			outer[2].X = inner[2].X = -1;
			outer[2].Y = inner[2].Y = 1;
			outer[3].X = inner[3].X = -1;
			outer[3].Y = inner[3].Y = -1;
			for (int i = 0; i < cornerCount; i++) {
				// With SharpDX's row-vector convention, scale*rotation scales the unit corner
				// first and then rotates it, so the rectangle turns about its own centre.
				outer[i] = Vector2.TransformCoordinate(outer[i], outerScale * rotation);
				inner[i] = Vector2.TransformCoordinate(inner[i], innerScale * rotation);
			}
			innerCorners = inner;
			Vector2[] corners = new Vector2[cornerCount * 2];
			for (int i = 0; i < 4; i++) {
				corners[i] = outer[i];
			}
			for (int i = 0; i < 4; i++) {
				corners[i + 4] = inner[i];
			}
			// Each side uses two triangles joining outer corners i and j with their inner partners
			// i+4 and j+4. For example, 4,1,5 and 4,0,1 span the side from corner 0 to corner 1.
			int[] indices = new int[] {
				4, 1, 5,
				4, 0, 1,
				3, 4, 7,
				3, 0, 4,
				3, 7, 6,
				3, 6, 2,
				6, 5, 1,
				6, 1, 2
			};
			int triangleCount = 8, verticesPerTriangle = 3;
			vertices = new YI[points.Length * triangleCount * verticesPerTriangle];
			int v = 0;
			int indexCount = indices.Length;
			for (int p = 0; p < pointCount; p++) {
				for (int k = 0; k < indexCount; k++) {
					vertices[v].B = points[p].X + corners[indices[k]].X;
					vertices[v].C = points[p].Y + corners[indices[k]].Y;
					vertices[v].F = color;
					v++;
				}
			}
			return vertices;
		}
		
		/// <summary>
		/// Draws a triangle fan around each centre: one triangle per outline vertex (centre,
		/// outline[k], outline[k+1]), with the last one wrapping to outline[0]. The centre takes
		/// m_color1 and the rim takes m_color2 unless the fill is Solid, giving a radial gradient.
		/// </summary>
		internal static YI[] CreateCircleFill(PointFloat[] points, PointShapeStyle style, Vector2[] outline) {
			int pointCount = points.Length;
			int outlineCount = outline.Length;
			YI[] vertices = new YI[pointCount * outlineCount * 3];
			int centerColor = style.m_color1.ToArgb();
			int edgeColor = style.m_color2.ToArgb();
			if (style.m_enumGradientFill == GradientFillPoint.Solid) {
				edgeColor = centerColor;
			}
			int v = 0;
			for (int p = 0; p < pointCount; p++) {
				for (int k = 0; k < outlineCount; k++) {
					PointFloat center = points[p];
					vertices[v].B = center.X;
					vertices[v].C = center.Y;
					vertices[v].F = centerColor;
					v++;
					vertices[v].B = center.X + outline[k].X;
					vertices[v].C = center.Y + outline[k].Y;
					vertices[v].F = edgeColor;
					v++;
					int next = k + 1;
					if (k == (outlineCount - 1)) {
						next = 0;
					}
					vertices[v].B = center.X + outline[next].X;
					vertices[v].C = center.Y + outline[next].Y;
					vertices[v].F = edgeColor;
					v++;
				}
			}
			return vertices;
		}
		
		internal static YI[] CreateCircleBorder(PointFloat[] points, PointShapeStyle style, float borderWidth, out Vector2[] innerVertices) {
			// Segment count grows with size: 4 + 2*floor(sqrt(h+w)). For example, width 14 and
			// height 14 give sqrt(28)=5.29, so 5, so 14 segments.
			int segmentCount = 4 + 2 * (int)Math.Sqrt(style.m_fHeight + style.m_fWidth);
			int color = style.m_color1.ToArgb();
			YI[] vertices = null;
			Vector2 unit = new Vector2(1, 0);
			Matrix outerScale = Matrix.Scaling(style.m_fWidth / 2.0f, style.m_fHeight / 2.0f, 0);
			Matrix innerScale = Matrix.Scaling((style.m_fWidth - borderWidth * 2.0f) / 2.0f, (style.m_fHeight - borderWidth * 2.0f) / 2.0f, 0);
			Matrix step = Matrix.Identity;
			Matrix rotation = Matrix.RotationZ(-style.m_fAngle * (float)Math.PI / 180.0f);
			Vector2[] outer = new Vector2[segmentCount];
			Vector2[] inner = new Vector2[segmentCount];
			// Step is the rotation for angle i*2π/n applied to (1,0) before scaling, so points are
			// evenly spaced in angle, then stretched to an ellipse and turned by the style angle.
			// The first point uses the identity matrix and lies at (1,0).
			for (int i = 0; i < segmentCount; i++) {
				inner[i] = Vector2.TransformCoordinate(unit, step * innerScale * rotation);
				outer[i] = Vector2.TransformCoordinate(unit, step * outerScale * rotation);
				step = Matrix.RotationZ((i + 1) * 2f * (float)Math.PI / segmentCount);
			}
			innerVertices = inner;
			int pointCount = points.Length;
			// Each segment is a quad of two triangles between inner[k], outer[k], inner[next] and
			// outer[next], so 6 vertices per segment per point. The last segment wraps to index 0
			// to close the ring.
			vertices = new YI[pointCount * (segmentCount * 3 * 2)];
			int v = 0;
			for (int p = 0; p < pointCount; p++) {
				for (int k = 0; k < segmentCount; k++) {
					PointFloat center = points[p];
					int next = k + 1;
					if (k == (segmentCount - 1)) {
						next = 0;
					}
					vertices[v].B = center.X + inner[k].X;
					vertices[v].C = center.Y + inner[k].Y;
					vertices[v].F = color;
					v++;
					vertices[v].B = center.X + outer[k].X;
					vertices[v].C = center.Y + outer[k].Y;
					vertices[v].F = color;
					v++;
					vertices[v].B = center.X + inner[next].X;
					vertices[v].C = center.Y + inner[next].Y;
					vertices[v].F = color;
					v++;
					vertices[v].B = center.X + outer[k].X;
					vertices[v].C = center.Y + outer[k].Y;
					vertices[v].F = color;
					v++;
					vertices[v].B = center.X + outer[next].X;
					vertices[v].C = center.Y + outer[next].Y;
					vertices[v].F = color;
					v++;
					vertices[v].B = center.X + inner[next].X;
					vertices[v].C = center.Y + inner[next].Y;
					vertices[v].F = color;
					v++;
				}
			}
			return vertices;
		}
		
		/// <summary>
		/// x and y are treated as the centre and moved to the top-left using integer division; for
		/// example, width 5 moves x by 2. The first 6 vertices cover the whole rectangle in the
		/// frame colour. The next 6 cover it again inset by one pixel in the fill colour, leaving a
		/// 1-pixel frame if drawn in array order.
		/// </summary>
		YI[] CreateFramedRectangle(int x, int y, int width, int height, global::System.Drawing.Color fillColor, global::System.Drawing.Color frameColor) {
			x -= width / 2;
			y -= height / 2;
			int quads = 4;
			YI[] vertices = new YI[3 * quads];
			int v = 0;
			int fill = fillColor.ToArgb();
			int frame = frameColor.ToArgb();
			int i;
			// Colours are assigned by index before positions: 0-5 take the frame colour and,
			// below, 6-11 take the fill colour.
			for (i = 0; i < 6; i++) {
				vertices[i].F = frame;
			}
			vertices[v].B = x;
			vertices[v++].C = y;
			vertices[v].B = x + width;
			vertices[v++].C = y;
			vertices[v].B = x;
			vertices[v++].C = y + height;
			vertices[v].B = x + width;
			vertices[v++].C = y;
			vertices[v].B = x + width;
			vertices[v++].C = y + height;
			vertices[v].B = x;
			vertices[v++].C = y + height;
			int k;
			for (k = 6; k < 12; k++) {
				vertices[k].F = fill;
			}
			int inset = 1;
			vertices[v].B = x + 1 * inset;
			vertices[v++].C = y + 1 * inset;
			vertices[v].B = x + width - 1 * inset;
			vertices[v++].C = y + 1 * inset;
			vertices[v].B = x + 1 * inset;
			vertices[v++].C = y + height - 1 * inset;
			vertices[v].B = x + width - 1 * inset;
			vertices[v++].C = y + 1 * inset;
			vertices[v].B = x + width - 1 * inset;
			vertices[v++].C = y + height - 1 * inset;
			vertices[v].B = x + 1 * inset;
			vertices[v++].C = y + height - 1 * inset;
			return vertices;
		}
		
		/// <summary>
		/// The fifth point repeats the first so the non-segmented line closes the loop. It goes
		/// through the single-colour overload with firstFlag true and secondFlag false, so the kind
		/// and width handling come from lineStyle.
		/// </summary>
		internal XI CreateRectangleOutline(global::System.Drawing.RectangleF rect, LineStyle lineStyle) {
			PointFloat[] corners = new PointFloat[5];
			corners[0].X = rect.X;
			corners[0].Y = rect.Y;
			corners[1].X = rect.X + rect.Width;
			corners[1].Y = rect.Y;
			corners[2].X = rect.X + rect.Width;
			corners[2].Y = rect.Y + rect.Height;
			corners[3].X = rect.X;
			corners[3].Y = rect.Y + rect.Height;
			corners[4].X = rect.X;
			corners[4].Y = rect.Y;
			return CreateLineGeometry(corners, false, lineStyle, true, false);
		}
	}
}
