/*
 * Draws chart primitives on a Direct3D 9 device through SlimDX: batches of optionally rotated text
 * through one shared sprite, a check box, a plain filled rectangle, and rotated rectangles with an
 * optional gradient fill and an inner or outer gradient border. It also computes the bounds of a
 * rotated rectangle without drawing it. The rotated shapes all follow one recipe: four corners are
 * laid out as offsets from an anchor or centre, optionally inset or outset by the border width,
 * rotated by the negated angle in radians and translated, then emitted as coloured triangles.
 * Vertices go to SlimDX as FastColored2DVertexSlimDX when m_bFastVerticesSupported is set, and
 * otherwise pass through ConvertFastVerticesToVertices first. Each internal method returns early,
 * or returns an empty rectangle, when m_dxDevice is null.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;

namespace Arction.LightningChartUltimate.SlimDx
{
	internal partial class RenderDeviceSlimDx
	{
		/// <summary>
		/// Draws every item inside one sprite Begin/End pair, so the whole batch shares alpha
		/// blending. Fonts are created on first use and kept in m_fontBuffers keyed by the item's
		/// font, so later items and later batches reuse them.
		/// </summary>
		internal void DrawRotatedStringBatch(List<BatchTextDrawItem> listItems)
		{
			// With no device or no list, the method returns before Begin, so no End call is owed.
			if (m_dxDevice == null)
				return;
			if (listItems == null)
				return;

			// The sprite is created lazily once and kept in the field for every later batch.
			if (m_spriteTextBatch == null)
				m_spriteTextBatch = new Sprite(m_dxDevice);

			m_spriteTextBatch.Begin(SpriteFlags.AlphaBlend);
			foreach (BatchTextDrawItem item in listItems)
			{
				Font font;
				// A font missing from the cache is created and added, so two items with an equal
				// font key share one Direct3D font.
				if (!m_fontBuffers.FontBuffers.ContainsKey(item.m_font))
				{
					font = CreateDxFont(m_dxDevice, item.m_font);
					m_fontBuffers.FontBuffers.Add(item.m_font, font);
				}
				else
				{
					font = m_fontBuffers.FontBuffers[item.m_font];
				}
				// For a zero angle the text is drawn into a zero-size rectangle with NoClip, so
				// the format flags alone decide on which side of the location point the text
				// lands.
				if (item.m_dAngle == 0)
				{
					System.Drawing.Rectangle rect = new System.Drawing.Rectangle(new System.Drawing.Point((int)item.m_pnLocation.X, (int)item.m_pnLocation.Y), System.Drawing.Size.Empty);
					int dx9FormatFlags = (int)DrawTextFormat.NoClip;
					// Alignment maps to the opposite DrawTextFormat side. Near right-aligns
					// against the point, so the text ends at the location X. Far left-aligns, so
					// the text starts there. Center centres the text on the point.
					if (item.m_enumHorizontalAlign == Alignment.Near)
						dx9FormatFlags |= (int)DrawTextFormat.Right;
					else if (item.m_enumHorizontalAlign == Alignment.Center)
						dx9FormatFlags |= (int)DrawTextFormat.Center;
					else if (item.m_enumHorizontalAlign == Alignment.Far)
						dx9FormatFlags |= (int)DrawTextFormat.Left;

					// Vertical alignment works the same way: Near bottom-aligns, so the text sits
					// above the location Y, and Far top-aligns, so it hangs below.
					if (item.m_enumVerticalAlign == Alignment.Near)
						dx9FormatFlags |= (int)DrawTextFormat.Bottom;
					else if (item.m_enumVerticalAlign == Alignment.Center)
						dx9FormatFlags |= (int)DrawTextFormat.VerticalCenter;
					else if (item.m_enumVerticalAlign == Alignment.Far)
						dx9FormatFlags |= (int)DrawTextFormat.Top;

					font.DrawString(m_spriteTextBatch, item.m_strText, rect, (DrawTextFormat)dx9FormatFlags, (Color4)item.m_color);
				}
				else //Other angles
				{
					// The measured size is cached on the item, and an empty rectangle means it has
					// not been measured yet, so a reused item is measured only once.
					if (item.m_rectFTextMeasured == System.Drawing.Rectangle.Empty)
					{
						//Measure the string
						item.m_rectFTextMeasured = font.MeasureString(m_spriteTextBatch, item.m_strText, DrawTextFormat.NoClip);
					}

					float stringWidth = item.m_rectFTextMeasured.Width;
					float stringHeight = item.m_rectFTextMeasured.Height;

					// Degrees are converted to radians and negated before building the Z rotation.
					// For example, 90 degrees becomes -π/2.
					double radianAngle = (System.Math.PI / 180) * item.m_dAngle;
					float fClockWiseAngle = -(float)radianAngle;
					SlimDX.Matrix matRotation = SlimDX.Matrix.RotationZ(fClockWiseAngle);

					//Create coord for rect (before rotation)
					int edgeCount = 4;
					// The corners of the measured text box are centred on the origin, so the
					// rotation turns the text about its own centre.
					SlimDX.Vector2[] edgePoints = new SlimDX.Vector2[edgeCount];
					edgePoints[0].X = -stringWidth / 2;
					edgePoints[0].Y = -stringHeight / 2;
					edgePoints[1].X = +stringWidth / 2;
					edgePoints[1].Y = -stringHeight / 2;
					edgePoints[2].X = +stringWidth / 2;
					edgePoints[2].Y = +stringHeight / 2;
					edgePoints[3].X = -stringWidth / 2;
					edgePoints[3].Y = +stringHeight / 2;
					for (int i = 0; i < edgeCount; i++)
						edgePoints[i] = Vector2.TransformCoordinate(edgePoints[i], matRotation);

					// The loop inverts the names. Afterwards fEdgeLeft holds the largest X,
					// fEdgeRight the smallest X, fEdgeTop the largest Y and fEdgeBottom the
					// smallest Y of the rotated corners. For a 100x20 string at 90 degrees, the
					// corners span X -10..10 and Y -50..50.
					float fEdgeLeft = float.MinValue;
					float fEdgeRight = float.MaxValue;
					float fEdgeTop = float.MinValue;
					float fEdgeBottom = float.MaxValue;
					for (int i = 0; i < edgeCount; i++)
					{
						if (edgePoints[i].X > fEdgeLeft)
							fEdgeLeft = edgePoints[i].X;
						if (edgePoints[i].X < fEdgeRight)
							fEdgeRight = edgePoints[i].X;
						if (edgePoints[i].Y > fEdgeTop)
							fEdgeTop = edgePoints[i].Y;
						if (edgePoints[i].Y < fEdgeBottom)
							fEdgeBottom = edgePoints[i].Y;
					}
					// The offsets shift the rotated box relative to the location, matching the
					// zero-angle branch. Near moves the largest X onto the location, so the box
					// lies to its left, and Far moves the smallest X there. Center adds nothing,
					// so the box stays centred. In the 100x20, 90-degree example, Near gives -10
					// horizontally and -50 vertically.
					float fAlignLeft = 0;
					float fAlignTop = 0;
					if (item.m_enumHorizontalAlign == Alignment.Near)
						fAlignLeft = -fEdgeLeft;
					else if (item.m_enumHorizontalAlign == Alignment.Far)
						fAlignLeft = -fEdgeRight;
					if (item.m_enumVerticalAlign == Alignment.Near)
						fAlignTop = -fEdgeTop;
					else if (item.m_enumVerticalAlign == Alignment.Far)
						fAlignTop = -fEdgeBottom;

					SlimDX.Matrix matTrans = SlimDX.Matrix.Translation(item.m_pnLocation.X + fAlignLeft, item.m_pnLocation.Y + fAlignTop, 0);
					// Rotation is applied first and translation second, so text drawn around the
					// origin is turned in place and then moved to the aligned position.
					m_spriteTextBatch.Transform = matRotation * matTrans;
					// The string is drawn at minus half its size, so its box centre sits on the
					// origin before the sprite transform. The int casts truncate odd sizes by half
					// a pixel.
					if (font != null)
						font.DrawString(m_spriteTextBatch, item.m_strText, (int)(-stringWidth / 2), (int)(-stringHeight / 2), (Color4)item.m_color);
				} // end if other angles
				// The transform is reset after every item, so the next item is not drawn with this
				// one's rotation. This matters most for the zero-angle path, which never sets a
				// transform.
				m_spriteTextBatch.Transform = SlimDX.Matrix.Identity;
			} //Foreach
			// End flushes all queued strings of the batch in one go.
			m_spriteTextBatch.End();
		}

		/// <summary>
		/// Builds a text mesh with deviation 0.001 and extrusion 0.4 on every call. It draws subset
		/// 0 with a red diffuse and ambient material under a Z rotation of angle, taken directly as
		/// radians, then disposes the mesh, so nothing is cached between calls.
		/// </summary>
		void Draw3DText(string text, System.Drawing.Font font, SlimDX.Vector3 axis, SlimDX.Vector3 location, float angle)
		{
			SlimDX.Direct3D9.Mesh s_mesh = SlimDX.Direct3D9.Mesh.CreateText(m_dxDevice, font, text, 0.001f, 0.4f);
			SlimDX.Direct3D9.Material s_mtrl = new Material();

			s_mtrl.Diffuse = (Color4)System.Drawing.Color.Red;
			s_mtrl.Ambient = (Color4)System.Drawing.Color.Red;

			m_dxDevice.SetTransform(0, SlimDX.Matrix.RotationZ(angle));

			m_dxDevice.Material = s_mtrl;
			s_mesh.DrawSubset(0);
			s_mesh.Dispose();
		}

		/// <summary>
		/// Draws a check box as one triangle list inside the square at x, y with side size. Four
		/// border bars use two triangles each (24 vertices). When checked, a mark of four triangles
		/// (12 more vertices) is added in a second colour.
		/// </summary>
		internal void DrawCheckBox(int x, int y, int size, int borderWidth, bool isChecked, System.Drawing.Color colorCheckBox, System.Drawing.Color colorCheckMark)
		{
			if (m_dxDevice == null)
				return;

			// iElementCount is 4 bars times 6 vertices. iSrcBlend holds the mark's vertex count, 4
			// triangles times 3.
			int iElementCount = 4 * 6;
			int iSrcBlend = 3 * 4;

			int iVertexCount = iElementCount;
			if (isChecked)
				iVertexCount += iSrcBlend;

			float fX = (float)x;
			float fY = (float)y;
			float fSize = (float)size;
			float fBorder = (float)borderWidth;

			FastColored2DVertexSlimDX[] fastVertices = new FastColored2DVertexSlimDX[iVertexCount];
			int iVertex = 0;
			int iColorBoxColor = colorCheckBox.ToArgb();
			int iColorMark = colorCheckMark.ToArgb();

			//CheckBox
			for (int i = 0; i < iElementCount; i++)
			{
				// The colours of the 24 border vertices are filled in first. The position writes
				// below then advance iVertex through the same slots.
				fastVertices[iVertex + i].Color = iColorBoxColor;
			}

			// The top bar spans the full width, from y to y plus the border, as two triangles.
			fastVertices[iVertex].X = fX; fastVertices[iVertex++].Y = fY;
			fastVertices[iVertex].X = fX + fSize; fastVertices[iVertex++].Y = fY + fBorder;
			fastVertices[iVertex].X = fX; fastVertices[iVertex++].Y = fY + fBorder;
			fastVertices[iVertex].X = fX + fSize; fastVertices[iVertex++].Y = fY;
			fastVertices[iVertex].X = fX + fSize; fastVertices[iVertex++].Y = fY + fBorder;
			fastVertices[iVertex].X = fX; fastVertices[iVertex++].Y = fY;

			// The bottom bar spans the full width, from y + size - border to y + size.
			fastVertices[iVertex].X = fX; fastVertices[iVertex++].Y = fY + fSize - fBorder;
			fastVertices[iVertex].X = fX + fSize; fastVertices[iVertex++].Y = fY + fSize;
			fastVertices[iVertex].X = fX; fastVertices[iVertex++].Y = fY + fSize;
			fastVertices[iVertex].X = fX + fSize; fastVertices[iVertex++].Y = fY + fSize - fBorder;
			fastVertices[iVertex].X = fX + fSize; fastVertices[iVertex++].Y = fY + fSize;
			fastVertices[iVertex].X = fX; fastVertices[iVertex++].Y = fY + fSize - fBorder;

			// The left bar only covers the height between the top and bottom bars, so the corners
			// are not covered twice.
			fastVertices[iVertex].X = fX; fastVertices[iVertex++].Y = fY + fBorder;
			fastVertices[iVertex].X = fX + fBorder; fastVertices[iVertex++].Y = fY + fBorder;
			fastVertices[iVertex].X = fX; fastVertices[iVertex++].Y = fY + fSize - fBorder;
			fastVertices[iVertex].X = fX + fBorder; fastVertices[iVertex++].Y = fY + fBorder;
			fastVertices[iVertex].X = fX + fBorder; fastVertices[iVertex++].Y = fY + fSize - fBorder;
			fastVertices[iVertex].X = fX; fastVertices[iVertex++].Y = fY + fSize - fBorder;

			// The right bar mirrors the left one at x + size - border.
			fastVertices[iVertex].X = fX + fSize - fBorder; fastVertices[iVertex++].Y = fY + fBorder;
			fastVertices[iVertex].X = fX + fSize; fastVertices[iVertex++].Y = fY + fBorder;
			fastVertices[iVertex].X = fX + fSize - fBorder; fastVertices[iVertex++].Y = fY + fSize - fBorder;
			fastVertices[iVertex].X = fX + fSize; fastVertices[iVertex++].Y = fY + fBorder;
			fastVertices[iVertex].X = fX + fSize; fastVertices[iVertex++].Y = fY + fSize - fBorder;
			fastVertices[iVertex].X = fX + fSize - fBorder; fastVertices[iVertex++].Y = fY + fSize - fBorder;

			if (isChecked)
			{
				// The mark colour is written to the 12 vertices starting at index 24, where
				// iVertex now stands.
				for (int i = 0; i < iSrcBlend; i++)
					fastVertices[iVertex + i].Color = iColorMark;

				// Mark points are fractions of size. With size 20 at (0,0), the first triangle is
				// (3,5), (9,11), (9,17). The first two triangles form the short left stroke, and
				// the last two form the long stroke up to (17,2).
				fastVertices[iVertex].X = fX + fSize * 0.15f; fastVertices[iVertex++].Y = fY + fSize * 0.25f;
				fastVertices[iVertex].X = fX + fSize * 0.45f; fastVertices[iVertex++].Y = fY + fSize * 0.55f;
				fastVertices[iVertex].X = fX + fSize * 0.45f; fastVertices[iVertex++].Y = fY + fSize * 0.85f;
				fastVertices[iVertex].X = fX + fSize * 0.15f; fastVertices[iVertex++].Y = fY + fSize * 0.25f;

				fastVertices[iVertex].X = fX + fSize * 0.45f; fastVertices[iVertex++].Y = fY + fSize * 0.85f;
				fastVertices[iVertex].X = fX + fSize * 0.15f; fastVertices[iVertex++].Y = fY + fSize * 0.55f;
				fastVertices[iVertex].X = fX + fSize * 0.45f; fastVertices[iVertex++].Y = fY + fSize * 0.55f;
				fastVertices[iVertex].X = fX + fSize * 0.85f; fastVertices[iVertex++].Y = fY + fSize * 0.1f;

				fastVertices[iVertex].X = fX + fSize * 0.45f; fastVertices[iVertex++].Y = fY + fSize * 0.85f;
				fastVertices[iVertex].X = fX + fSize * 0.45f; fastVertices[iVertex++].Y = fY + fSize * 0.85f;
				fastVertices[iVertex].X = fX + fSize * 0.85f; fastVertices[iVertex++].Y = fY + fSize * 0.1f;
				fastVertices[iVertex].X = fX + fSize * 0.85f; fastVertices[iVertex++].Y = fY + fSize * 0.4f;
			}

			// The same triangle list is sent either directly or after conversion when the device
			// cannot take the fast vertex format.
			if (m_bFastVerticesSupported)
				this.SlicingDrawUserPrimitives(PrimitiveType.TriangleList, fastVertices);
			else
				this.SlicingDrawUserPrimitives(PrimitiveType.TriangleList, ConvertFastVerticesToVertices(fastVertices));

			return;
		}

		/// <summary>
		/// Draws a solid rectangle as a 4-vertex triangle strip. Indices are assigned out of order
		/// so the strip order is top-left, top-right, bottom-left, bottom-right, which yields two
		/// triangles covering the rectangle.
		/// </summary>
		internal void DrawRect(System.Drawing.RectangleF rectangle, System.Drawing.Color color)
		{
			if (m_dxDevice == null)
				return;

			System.Drawing.RectangleF rect = new System.Drawing.RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
			int iArgb = color.ToArgb();
			FastColored2DVertexSlimDX[] fastVertices = new FastColored2DVertexSlimDX[4];
			fastVertices[0] = new FastColored2DVertexSlimDX(rect.X, rect.Y, iArgb);
			fastVertices[2] = new FastColored2DVertexSlimDX(rect.X, rect.Bottom, iArgb);
			fastVertices[1] = new FastColored2DVertexSlimDX(rect.Right, rect.Y, iArgb);
			fastVertices[3] = new FastColored2DVertexSlimDX(rect.Right, rect.Bottom, iArgb);

			if (m_bFastVerticesSupported)
				this.SlicingDrawUserPrimitives(PrimitiveType.TriangleStrip, fastVertices);
			else
				this.SlicingDrawUserPrimitives(PrimitiveType.TriangleStrip, ConvertFastVerticesToVertices(fastVertices));

			return;
		}

		/// <summary>
		/// Draws only the border band of a rotated rectangle, with no fill. The returned rectangle
		/// is always Empty.
		/// </summary>
		internal System.Drawing.Rectangle DrawRotatedBorder(System.Drawing.RectangleF rect, PointFloat anchor, double angle, BorderType borderStyle, float borderW, System.Drawing.Color colorBorderStart, System.Drawing.Color colorBorderStop)
		{
			System.Drawing.Rectangle ret = System.Drawing.Rectangle.Empty;

			if (m_dxDevice == null)
				return ret;

			float fWidth = rect.Width;
			float fHeight = rect.Height;

			// The anchor point is placed at the centre of rect, and the rotation and translation
			// happen around it.
			PointFloat center = new PointFloat(rect.X + fWidth / 2, rect.Y + fHeight / 2);

			double radianAngle = (System.Math.PI / 180) * angle;
			float fClockWiseAngle = -(float)radianAngle;

			SlimDX.Vector2 location = new SlimDX.Vector2(center.X, center.Y);

			int edgeCount = 4;
			SlimDX.Vector2[] edges = new SlimDX.Vector2[edgeCount];
			// Corners are offsets from the anchor, given as a fraction of the size. Anchor (0,0)
			// makes corner 0 the pivot. The else branch handles a centred anchor at an angle that
			// is a multiple of 90 and gives the symmetric offsets ±w/2, ±h/2.
			if (!(anchor.X == 0.5f && anchor.Y == 0.5f && angle % 90 == 0))
			{
				edges[0].X = -anchor.X * fWidth;
				edges[0].Y = -anchor.Y * fHeight;

				edges[1].X = (1 - anchor.X) * fWidth;
				edges[1].Y = -anchor.Y * fHeight;

				edges[2].X = (1 - anchor.X) * fWidth;
				edges[2].Y = (1 - anchor.Y) * fHeight;

				edges[3].X = -anchor.X * fWidth;
				edges[3].Y = (1 - anchor.Y) * fHeight;
			}
			else
			{
				edges[0].X = -fWidth / 2;
				edges[0].Y = -fHeight / 2;

				edges[1].X = fWidth / 2;
				edges[1].Y = -fHeight / 2;

				edges[2].X = fWidth / 2;
				edges[2].Y = fHeight / 2;

				edges[3].X = -fWidth / 2;
				edges[3].Y = fHeight / 2;
			}

			SlimDX.Vector2[] edgesOuter = null;
			SlimDX.Vector2[] edgesInner = null;
			// Inner builds a second ring inset by borderW, and Outer builds one outset by borderW.
			// Both are computed before rotation, so the border width is measured along the rotated
			// sides. With borderW <= 0 or another style, no second ring exists.
			if (borderStyle == BorderType.Inner && borderW > 0)
			{
				edgesInner = new SlimDX.Vector2[edgeCount];
				edgesInner[0].X = edges[0].X + borderW;
				edgesInner[0].Y = edges[0].Y + borderW;

				edgesInner[1].X = edges[1].X - borderW;
				edgesInner[1].Y = edges[1].Y + borderW;

				edgesInner[2].X = edges[2].X - borderW;
				edgesInner[2].Y = edges[2].Y - borderW;

				edgesInner[3].X = edges[3].X + borderW;
				edgesInner[3].Y = edges[3].Y - borderW;
			}
			else if (borderStyle == BorderType.Outer && borderW > 0)
			{
				edgesOuter = new SlimDX.Vector2[edgeCount];
				edgesOuter[0].X = edges[0].X - borderW;
				edgesOuter[0].Y = edges[0].Y - borderW;

				edgesOuter[1].X = edges[1].X + borderW;
				edgesOuter[1].Y = edges[1].Y - borderW;

				edgesOuter[2].X = edges[2].X + borderW;
				edgesOuter[2].Y = edges[2].Y + borderW;

				edgesOuter[3].X = edges[3].X - borderW;
				edgesOuter[3].Y = edges[3].Y + borderW;
			}

			// Row-vector order applies the rotation first and then the move to the rectangle
			// centre. All rings share one matrix, so they stay concentric.
			SlimDX.Matrix matTransform = SlimDX.Matrix.RotationZ(fClockWiseAngle) * SlimDX.Matrix.Translation(location.X, location.Y, 0);
			edges = SlimDX.Vector2.TransformCoordinate(edges, ref matTransform);
			if (edgesOuter != null)
				edgesOuter = SlimDX.Vector2.TransformCoordinate(edgesOuter, ref matTransform);
			if (edgesInner != null)
				edgesInner = SlimDX.Vector2.TransformCoordinate(edgesInner, ref matTransform);


			// Each ring adds 8 triangles, two per side. With no second ring the array is empty,
			// and the method returns below without drawing.
			int iElementCount = 0;
			if (edgesOuter != null)
				iElementCount += 4 * 2;
			if (edgesInner != null)
				iElementCount += 4 * 2;
			int iVertexCount = iElementCount * 3;
			FastColored2DVertexSlimDX[] fastVertices = new FastColored2DVertexSlimDX[iVertexCount];

			int iVertex = 0;

			SlimDX.Vector2[] edgesA = null;
			SlimDX.Vector2[] edgesB = null;
			// edgesA is the inner edge of the band and edgesB the outer edge. For Inner the band
			// runs from the inset ring to the rectangle edge. For Outer it runs from the edge to
			// the outset ring.
			if (borderStyle == BorderType.Inner && borderW > 0)
			{
				edgesA = edgesInner;
				edgesB = edges;
			}
			else if (borderStyle == BorderType.Outer)
			{
				edgesA = edges;
				edgesB = edgesOuter;
			}
			else
			{
				edgesA = edges;
			}

			if (edgesB != null)
			{
				int colorA = colorBorderStart.ToArgb();
				int colorB = colorBorderStop.ToArgb();

				// Each side is a quad of two triangles between rings A and B, with start and stop
				// colours on opposite rings, so the colour blends across the border width. On
				// sides 0–1 and 3–0 ring B gets the start colour. On sides 1–2 and 2–3 ring A gets
				// it.
				fastVertices[iVertex].Color = colorA; fastVertices[iVertex].X = edgesB[0].X; fastVertices[iVertex++].Y = edgesB[0].Y;
				fastVertices[iVertex].Color = colorB; fastVertices[iVertex].X = edgesA[1].X; fastVertices[iVertex++].Y = edgesA[1].Y;
				fastVertices[iVertex].Color = colorB; fastVertices[iVertex].X = edgesA[0].X; fastVertices[iVertex++].Y = edgesA[0].Y;
				fastVertices[iVertex].Color = colorA; fastVertices[iVertex].X = edgesB[0].X; fastVertices[iVertex++].Y = edgesB[0].Y;
				fastVertices[iVertex].Color = colorA; fastVertices[iVertex].X = edgesB[1].X; fastVertices[iVertex++].Y = edgesB[1].Y;
				fastVertices[iVertex].Color = colorB; fastVertices[iVertex].X = edgesA[1].X; fastVertices[iVertex++].Y = edgesA[1].Y;

				fastVertices[iVertex].Color = colorA; fastVertices[iVertex].X = edgesA[1].X; fastVertices[iVertex++].Y = edgesA[1].Y;
				fastVertices[iVertex].Color = colorB; fastVertices[iVertex].X = edgesB[1].X; fastVertices[iVertex++].Y = edgesB[1].Y;
				fastVertices[iVertex].Color = colorA; fastVertices[iVertex].X = edgesA[2].X; fastVertices[iVertex++].Y = edgesA[2].Y;
				fastVertices[iVertex].Color = colorB; fastVertices[iVertex].X = edgesB[1].X; fastVertices[iVertex++].Y = edgesB[1].Y;
				fastVertices[iVertex].Color = colorB; fastVertices[iVertex].X = edgesB[2].X; fastVertices[iVertex++].Y = edgesB[2].Y;
				fastVertices[iVertex].Color = colorA; fastVertices[iVertex].X = edgesA[2].X; fastVertices[iVertex++].Y = edgesA[2].Y;

				fastVertices[iVertex].Color = colorB; fastVertices[iVertex].X = edgesB[2].X; fastVertices[iVertex++].Y = edgesB[2].Y;
				fastVertices[iVertex].Color = colorA; fastVertices[iVertex].X = edgesA[3].X; fastVertices[iVertex++].Y = edgesA[3].Y;
				fastVertices[iVertex].Color = colorA; fastVertices[iVertex].X = edgesA[2].X; fastVertices[iVertex++].Y = edgesA[2].Y;
				fastVertices[iVertex].Color = colorB; fastVertices[iVertex].X = edgesB[2].X; fastVertices[iVertex++].Y = edgesB[2].Y;
				fastVertices[iVertex].Color = colorB; fastVertices[iVertex].X = edgesB[3].X; fastVertices[iVertex++].Y = edgesB[3].Y;
				fastVertices[iVertex].Color = colorA; fastVertices[iVertex].X = edgesA[3].X; fastVertices[iVertex++].Y = edgesA[3].Y;

				fastVertices[iVertex].Color = colorA; fastVertices[iVertex].X = edgesB[0].X; fastVertices[iVertex++].Y = edgesB[0].Y;
				fastVertices[iVertex].Color = colorB; fastVertices[iVertex].X = edgesA[0].X; fastVertices[iVertex++].Y = edgesA[0].Y;
				fastVertices[iVertex].Color = colorA; fastVertices[iVertex].X = edgesB[3].X; fastVertices[iVertex++].Y = edgesB[3].Y;
				fastVertices[iVertex].Color = colorB; fastVertices[iVertex].X = edgesA[0].X; fastVertices[iVertex++].Y = edgesA[0].Y;
				fastVertices[iVertex].Color = colorB; fastVertices[iVertex].X = edgesA[3].X; fastVertices[iVertex++].Y = edgesA[3].Y;
				fastVertices[iVertex].Color = colorA; fastVertices[iVertex].X = edgesB[3].X; fastVertices[iVertex++].Y = edgesB[3].Y;
			}

			if (fastVertices.Length == 0)
				return ret;

			// The current anti-alias state is saved. Angles that are not multiples of 90 give
			// slanted edges, so anti-aliasing is switched on for this draw and restored
			// afterwards. For example, 45 degrees toggles it, while 180 degrees leaves it
			// untouched.
			bool bAntiAliasActive = m_bAntiAliasActive;
			if (angle % 90 != 0)
				this.EnableAntiAlias(true);

			if (m_bFastVerticesSupported)
				this.SlicingDrawUserPrimitives(PrimitiveType.TriangleList, fastVertices);
			else
				this.SlicingDrawUserPrimitives(PrimitiveType.TriangleList, ConvertFastVerticesToVertices(fastVertices));

			if (angle % 90 != 0)
				this.EnableAntiAlias(bAntiAliasActive);

			return ret;
		}

		/// <summary>
		/// Draws a filled, rotated rectangle whose anchor point is placed at location. It has an
		/// optional directional gradient and an optional inner or outer gradient border. It returns
		/// the integer axis-aligned bounds of the filled area.
		/// </summary>
		internal System.Drawing.Rectangle DrawRotatedRectBordered(PointFloat anchor, PointInt location, SizeInt size, System.Drawing.Color colorStart, System.Drawing.Color colorStop, Direction fillDirection, double angle, BorderType borderStyle, float borderW, System.Drawing.Color colorBorderStart, System.Drawing.Color colorBorderStop)
		{
			System.Drawing.Rectangle ret = System.Drawing.Rectangle.Empty;

			if (m_dxDevice == null)
				return ret;

			float fWidth = size.Width;
			float fHeight = size.Height;

			double radianAngle = (System.Math.PI / 180) * angle;
			float fClockWiseAngle = -(float)radianAngle;

			// The pivot here is location itself, unlike DrawRotatedBorder, which pivots at the
			// rectangle centre.
			SlimDX.Vector2 rotateCenter = new SlimDX.Vector2(location.X, location.Y);

			int edgeCount = 4;
			SlimDX.Vector2[] edges = new SlimDX.Vector2[edgeCount];
			edges[0].X = -anchor.X * fWidth;
			edges[0].Y = -anchor.Y * fHeight;
			edges[1].X = (1 - anchor.X) * fWidth;
			edges[1].Y = -anchor.Y * fHeight;
			edges[2].X = (1 - anchor.X) * fWidth;
			edges[2].Y = (1 - anchor.Y) * fHeight;
			edges[3].X = -anchor.X * fWidth;
			edges[3].Y = (1 - anchor.Y) * fHeight;

			SlimDX.Vector2[] edgesOuter = null;
			SlimDX.Vector2[] edgesInner = null;
			if (borderStyle == BorderType.Inner && borderW > 0)
			{
				edgesInner = new SlimDX.Vector2[edgeCount];
				edgesInner[0].X = edges[0].X + borderW;
				edgesInner[0].Y = edges[0].Y + borderW;

				edgesInner[1].X = edges[1].X - borderW;
				edgesInner[1].Y = edges[1].Y + borderW;

				edgesInner[2].X = edges[2].X - borderW;
				edgesInner[2].Y = edges[2].Y - borderW;

				edgesInner[3].X = edges[3].X + borderW;
				edgesInner[3].Y = edges[3].Y - borderW;
			}
			else if (borderStyle == BorderType.Outer && borderW > 0)
			{
				edgesOuter = new SlimDX.Vector2[edgeCount];
				edgesOuter[0].X = edges[0].X - borderW;
				edgesOuter[0].Y = edges[0].Y - borderW;

				edgesOuter[1].X = edges[1].X + borderW;
				edgesOuter[1].Y = edges[1].Y - borderW;

				edgesOuter[2].X = edges[2].X + borderW;
				edgesOuter[2].Y = edges[2].Y + borderW;

				edgesOuter[3].X = edges[3].X - borderW;
				edgesOuter[3].Y = edges[3].Y + borderW;
			}

			SlimDX.Matrix matTransform = SlimDX.Matrix.RotationZ(fClockWiseAngle) * SlimDX.Matrix.Translation(rotateCenter.X, rotateCenter.Y, 0);
			edges = SlimDX.Vector2.TransformCoordinate(edges, ref matTransform);
			if (edgesOuter != null)
				edgesOuter = SlimDX.Vector2.TransformCoordinate(edgesOuter, ref matTransform);
			if (edgesInner != null)
				edgesInner = SlimDX.Vector2.TransformCoordinate(edgesInner, ref matTransform);

			// Two fill triangles are always present, and each border ring adds 8 triangles.
			int iElementCount = 2;
			if (edgesOuter != null)
				iElementCount += 4 * 2;
			if (edgesInner != null)
				iElementCount += 4 * 2;
			int iVertexCount = iElementCount * 3;
			FastColored2DVertexSlimDX[] fastVertices = new FastColored2DVertexSlimDX[iVertexCount];

			int colorA = colorStart.ToArgb();
			int colorB = colorStop.ToArgb();
			// Direction.None copies the start colour into the stop colour, so the fill is solid.
			if (fillDirection == Direction.None)
				colorB = colorA;

			// Per-corner colours: colorAleft goes to corner 0 (top-left before rotation),
			// colorAright to corner 1, colorBright to corner 2 and colorBleft to corner 3. The
			// defaults equal the Down case, so any direction not listed below other than None
			// fills from start at the top to stop at the bottom.
			int colorAleft = colorA;
			int colorBleft = colorB;
			int colorAright = colorA;
			int colorBright = colorB;

			if (fillDirection == Direction.Down || fillDirection == Direction.Vertical)
			{
				colorAleft = colorA;
				colorBleft = colorB;
				colorAright = colorA;
				colorBright = colorB;
			}
			else if (fillDirection == Direction.Up)
			{
				colorAleft = colorB;
				colorBleft = colorA;
				colorAright = colorB;
				colorBright = colorA;
			}
			else if (fillDirection == Direction.Right || fillDirection == Direction.Horizontal)
			{
				colorAleft = colorA;
				colorBleft = colorA;
				colorAright = colorB;
				colorBright = colorB;
			}
			else if (fillDirection == Direction.Left)
			{
				colorAleft = colorB;
				colorBleft = colorB;
				colorAright = colorA;
				colorBright = colorA;
			}

			int iVertex = 0;

			SlimDX.Vector2[] edgesA = null;
			SlimDX.Vector2[] edgesB = null;
			// The fill covers edgesA. With Inner, the inset ring is filled and the border occupies
			// the band up to the full size. With Outer, the full size is filled and the border
			// lies outside it.
			if (borderStyle == BorderType.Inner && borderW > 0)
			{
				edgesA = edgesInner;
				edgesB = edges;
			}
			else if (borderStyle == BorderType.Outer)
			{
				edgesA = edges;
				edgesB = edgesOuter;
			}
			else
			{
				edgesA = edges;
			}

			// The bounds come from the filled corners only, not the outer border ring. For size
			// 100x20, anchor (0.5,0.5), angle 90 and location (200,100), the corners span X
			// 190..210 and Y 50..150, giving (190,50,20,100). Float rounding can lower a value by
			// one, because the cast truncates.
			float fMinX = float.MaxValue;
			float fMaxX = float.MinValue;
			float fMinY = float.MaxValue;
			float fMaxY = float.MinValue;

			for (int i = 0; i < edgeCount; i++)
			{
				if (edgesA[i].X < fMinX)
					fMinX = edgesA[i].X;
				if (edgesA[i].X > fMaxX)
					fMaxX = edgesA[i].X;
				if (edgesA[i].Y < fMinY)
					fMinY = edgesA[i].Y;
				if (edgesA[i].Y > fMaxY)
					fMaxY = edgesA[i].Y;
			}

			ret = new System.Drawing.Rectangle((int)fMinX, (int)fMinY, (int)(fMaxX - fMinX), (int)(fMaxY - fMinY));

			// The fill is two triangles, corners 0-1-2 and 2-3-0, so a gradient interpolates
			// across both halves.
			fastVertices[iVertex].Color = colorAleft; fastVertices[iVertex].X = edgesA[0].X; fastVertices[iVertex++].Y = edgesA[0].Y;
			fastVertices[iVertex].Color = colorAright; fastVertices[iVertex].X = edgesA[1].X; fastVertices[iVertex++].Y = edgesA[1].Y;
			fastVertices[iVertex].Color = colorBright; fastVertices[iVertex].X = edgesA[2].X; fastVertices[iVertex++].Y = edgesA[2].Y;
			fastVertices[iVertex].Color = colorBright; fastVertices[iVertex].X = edgesA[2].X; fastVertices[iVertex++].Y = edgesA[2].Y;
			fastVertices[iVertex].Color = colorBleft; fastVertices[iVertex].X = edgesA[3].X; fastVertices[iVertex++].Y = edgesA[3].Y;
			fastVertices[iVertex].Color = colorAleft; fastVertices[iVertex].X = edgesA[0].X; fastVertices[iVertex++].Y = edgesA[0].Y;

			if (edgesB != null)
			{
				int colorC = colorBorderStart.ToArgb();
				int colorD = colorBorderStop.ToArgb();

				// The border band repeats the side layout of DrawRotatedBorder, using the border
				// start and stop colours.
				fastVertices[iVertex].Color = colorC; fastVertices[iVertex].X = edgesB[0].X; fastVertices[iVertex++].Y = edgesB[0].Y;
				fastVertices[iVertex].Color = colorD; fastVertices[iVertex].X = edgesA[1].X; fastVertices[iVertex++].Y = edgesA[1].Y;
				fastVertices[iVertex].Color = colorD; fastVertices[iVertex].X = edgesA[0].X; fastVertices[iVertex++].Y = edgesA[0].Y;
				fastVertices[iVertex].Color = colorC; fastVertices[iVertex].X = edgesB[0].X; fastVertices[iVertex++].Y = edgesB[0].Y;
				fastVertices[iVertex].Color = colorC; fastVertices[iVertex].X = edgesB[1].X; fastVertices[iVertex++].Y = edgesB[1].Y;
				fastVertices[iVertex].Color = colorD; fastVertices[iVertex].X = edgesA[1].X; fastVertices[iVertex++].Y = edgesA[1].Y;

				fastVertices[iVertex].Color = colorC; fastVertices[iVertex].X = edgesA[1].X; fastVertices[iVertex++].Y = edgesA[1].Y;
				fastVertices[iVertex].Color = colorD; fastVertices[iVertex].X = edgesB[1].X; fastVertices[iVertex++].Y = edgesB[1].Y;
				fastVertices[iVertex].Color = colorC; fastVertices[iVertex].X = edgesA[2].X; fastVertices[iVertex++].Y = edgesA[2].Y;
				fastVertices[iVertex].Color = colorD; fastVertices[iVertex].X = edgesB[1].X; fastVertices[iVertex++].Y = edgesB[1].Y;
				fastVertices[iVertex].Color = colorD; fastVertices[iVertex].X = edgesB[2].X; fastVertices[iVertex++].Y = edgesB[2].Y;
				fastVertices[iVertex].Color = colorC; fastVertices[iVertex].X = edgesA[2].X; fastVertices[iVertex++].Y = edgesA[2].Y;

				fastVertices[iVertex].Color = colorD; fastVertices[iVertex].X = edgesB[2].X; fastVertices[iVertex++].Y = edgesB[2].Y;
				fastVertices[iVertex].Color = colorC; fastVertices[iVertex].X = edgesA[3].X; fastVertices[iVertex++].Y = edgesA[3].Y;
				fastVertices[iVertex].Color = colorC; fastVertices[iVertex].X = edgesA[2].X; fastVertices[iVertex++].Y = edgesA[2].Y;
				fastVertices[iVertex].Color = colorD; fastVertices[iVertex].X = edgesB[2].X; fastVertices[iVertex++].Y = edgesB[2].Y;
				fastVertices[iVertex].Color = colorD; fastVertices[iVertex].X = edgesB[3].X; fastVertices[iVertex++].Y = edgesB[3].Y;
				fastVertices[iVertex].Color = colorC; fastVertices[iVertex].X = edgesA[3].X; fastVertices[iVertex++].Y = edgesA[3].Y;

				fastVertices[iVertex].Color = colorC; fastVertices[iVertex].X = edgesB[0].X; fastVertices[iVertex++].Y = edgesB[0].Y;
				fastVertices[iVertex].Color = colorD; fastVertices[iVertex].X = edgesA[0].X; fastVertices[iVertex++].Y = edgesA[0].Y;
				fastVertices[iVertex].Color = colorC; fastVertices[iVertex].X = edgesB[3].X; fastVertices[iVertex++].Y = edgesB[3].Y;
				fastVertices[iVertex].Color = colorD; fastVertices[iVertex].X = edgesA[0].X; fastVertices[iVertex++].Y = edgesA[0].Y;
				fastVertices[iVertex].Color = colorD; fastVertices[iVertex].X = edgesA[3].X; fastVertices[iVertex++].Y = edgesA[3].Y;
				fastVertices[iVertex].Color = colorC; fastVertices[iVertex].X = edgesB[3].X; fastVertices[iVertex++].Y = edgesB[3].Y;
			}

			// Anti-aliasing is handled as in DrawRotatedBorder: switched on only for angles that
			// are not multiples of 90, then restored to the saved state.
			bool bAntiAliasActive = m_bAntiAliasActive;
			if (angle % 90 != 0)
				this.EnableAntiAlias(true);

			if (m_bFastVerticesSupported)
				this.SlicingDrawUserPrimitives(PrimitiveType.TriangleList, fastVertices);
			else
				this.SlicingDrawUserPrimitives(PrimitiveType.TriangleList, ConvertFastVerticesToVertices(fastVertices));

			if (angle % 90 != 0)
				this.EnableAntiAlias(bAntiAliasActive);

			return ret;
		}

		/// <summary>
		/// Computes, without drawing, the float axis-aligned bounds of a rectangle laid out and
		/// rotated exactly as in DrawRotatedRectBordered, with no border and no truncation. It
		/// still returns an empty rectangle when there is no device.
		/// </summary>
		internal System.Drawing.RectangleF CalcRotatedRectBoundsRect(SizeFloat size, double angle, PointFloat anchor, PointFloat location)
		{
			System.Drawing.RectangleF ret = System.Drawing.Rectangle.Empty;

			if (m_dxDevice == null)
				return ret;

			float fWidth = size.Width;
			float fHeight = size.Height;

			double radianAngle = (System.Math.PI / 180) * angle;
			float fClockWiseAngle = -(float)radianAngle;

			SlimDX.Vector2 rotateCenter = new SlimDX.Vector2(location.X, location.Y);

			int edgeCount = 4;
			SlimDX.Vector2[] edges = new SlimDX.Vector2[edgeCount];
			edges[0].X = -anchor.X * fWidth;
			edges[0].Y = -anchor.Y * fHeight;
			edges[1].X = (1 - anchor.X) * fWidth;
			edges[1].Y = -anchor.Y * fHeight;
			edges[2].X = (1 - anchor.X) * fWidth;
			edges[2].Y = (1 - anchor.Y) * fHeight;
			edges[3].X = -anchor.X * fWidth;
			edges[3].Y = (1 - anchor.Y) * fHeight;

			// The same transform as the drawing code is used, so these bounds match what
			// DrawRotatedRectBordered would fill for equal inputs.
			SlimDX.Matrix matTransform = SlimDX.Matrix.RotationZ(fClockWiseAngle) * SlimDX.Matrix.Translation(rotateCenter.X, rotateCenter.Y, 0);
			edges = SlimDX.Vector2.TransformCoordinate(edges, ref matTransform);

			float fMinX = float.MaxValue;
			float fMaxX = float.MinValue;
			float fMinY = float.MaxValue;
			float fMaxY = float.MinValue;

			// Min and max over the four transformed corners. For example, size 100x20, anchor
			// (0,0), angle 0 and location (5,5) give (5,5,100,20).
			for (int i = 0; i < edgeCount; i++)
			{
				if (edges[i].X < fMinX)
					fMinX = edges[i].X;
				if (edges[i].X > fMaxX)
					fMaxX = edges[i].X;
				if (edges[i].Y < fMinY)
					fMinY = edges[i].Y;
				if (edges[i].Y > fMaxY)
					fMaxY = edges[i].Y;
			}

			ret = new System.Drawing.RectangleF(fMinX, fMinY, fMaxX - fMinX,fMaxY - fMinY);
			return ret;
		}
	}
}
