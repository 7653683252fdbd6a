/*
 * Builds and draws geometry for the DirectX renderer: it turns line coordinates and styles into 3D
 * draw data, triangulates point markers and event-marker rectangles into vertex lists, creates
 * textures from images or files and meshes from indexed draw data, and draws textured quads that
 * may be rotated, stretched, cropped or tiled. The draw methods set device state (texture stage 0,
 * vertex format or declaration, fill mode, alpha blending) before calling DrawUserPrimitives or
 * DrawSubset and reset parts of it afterwards, so later draws in the same frame depend on that
 * restore. Textures made from images are recorded in m_listDevicesTextures. Opacity below 255 is
 * applied by rewriting the alpha bytes of the locked texture.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Security.AccessControl;
using System.Security;
using System.Threading;
using System.ComponentModel;

using Arction.LightningChartUltimate.Internal;

using SlimDX.Direct3D9;
using SlimDX;
using SlimDX.Windows;

namespace Arction.LightningChartUltimate.SlimDx
{
	//
	// DirectX renderer
	//
	internal partial class RenderDeviceSlimDx
	{

		#region Common

		/// <summary>
		/// Picks the draw type from two facts: whether the lines are separate, and whether the
		/// style is exactly 1 pixel wide and solid. Plain Direct3D line primitives get per-vertex
		/// colour, while wider or patterned lines keep the raw coordinates for the DxLine path.
		/// Example: separateLines=true with Width 2 gives LinesDxLine and leaves PrimitiveVertices
		/// null.
		/// </summary>
		internal DrawData3DSlimDX MakeLineDrawData3D(Vector3[] coordsW, bool separateLines, LineStyle lineStyle)
		{
			DrawDataType3D drawType = DrawDataType3D.LineStripPrimitives;
			if (separateLines)
			{
				// The float comparison is exact, so only a width of exactly 1f with a solid
				// pattern can use hardware line primitives; any other width or pattern goes to the
				// DxLine path.
				if (lineStyle.Width == 1f && lineStyle.m_enumPattern == LinePattern.Solid)
				{
					drawType = DrawDataType3D.LineListPrimitives;
				}
				else
				{
					drawType = DrawDataType3D.LinesDxLine;
				}
			}
			else
			{
				if (lineStyle.Width == 1f && lineStyle.m_enumPattern == LinePattern.Solid)
				{
					drawType = DrawDataType3D.LineStripPrimitives;
				}
				else
				{
					drawType = DrawDataType3D.LineStripDxLine;
				}
			}

			// The colour is converted once and stamped on every vertex, so all vertices built by
			// one call share the style colour.
			int argb = lineStyle.m_color.ToArgb();

			DrawData3DSlimDX drawData = new DrawData3DSlimDX();
			drawData.LineStyle = lineStyle;
			drawData.Type = drawType;
			drawData.PrimitiveVertices = null;
			drawData.DxLineVectors = null;

			// Null coordinates leave PrimitiveVertices null rather than an empty array, so
			// consumers must test for null.
			if (drawType == DrawDataType3D.LineListPrimitives ||
				drawType == DrawDataType3D.LineStripPrimitives)
			{
				//LINELIST or LINESTRIP
				if (coordsW != null)
				{
					int lenVertices = coordsW.Length;
					PositionColored[] vertices = new PositionColored[lenVertices];
					for (int intI = 0; intI < lenVertices; intI++)
					{
						vertices[intI].X = coordsW[intI].X;
						vertices[intI].Y = coordsW[intI].Y;
						vertices[intI].Z = coordsW[intI].Z;
						vertices[intI].Color = argb;
					}
					drawData.PrimitiveVertices = vertices;
				}
				else
				{
					drawData.PrimitiveVertices = null;
				}

			}
			else if (
				drawType == DrawDataType3D.LineStripDxLine ||
				drawType == DrawDataType3D.LinesDxLine)
			{
				//Use DXLine
				if (coordsW != null)
				{
					// The caller's array is stored by reference, not copied, so later changes to
					// coordsW show through in this draw data.
					drawData.DxLineVectors = coordsW;
				}

			}
			else if (drawType == DrawDataType3D.LineStripOutlines)
			{
				PositionColored[] pcOutlineStrip = null;

				//
				// Compute polyline outline vertices
				//
				if (lineStyle.m_fWidth <= 1.0f)
				{
					pcOutlineStrip = null;
				}
				else
				{
					//
					// JointType
					//
					if (lineStyle.m_enumJointMitering == LineJointMitering.First)
					{
						pcOutlineStrip = null;
					}
					else if (lineStyle.m_enumJointMitering == LineJointMitering.Mitered)
					{
						//
						// Mitered joints
						//
						pcOutlineStrip = null;
					}
				}
				drawData.PrimitiveVertices = pcOutlineStrip;
			}

			// Depending on Type, the result carries either PrimitiveVertices or DxLineVectors, and
			// the other one stays null.
			return drawData;
		}



		/// <summary>
		/// Draws one marker centred on pixel (x, y). Bitmap shapes go out as a textured triangle
		/// list of pre-transformed vertices. Other shapes pass through the Triangulate*List helpers
		/// as a one-point array, with an optional border drawn as a larger solid shape underneath
		/// the fill.
		/// </summary>
		internal void DrawPointShape(PointShapeStyle pointShape, int x, int y)
		{
			if (pointShape.m_enumShape == Shape.Bitmap)
			{
				PointFloat[] pointFloat = new PointFloat[1];
				pointFloat[0] = new PointFloat((float)x, (float)y);
				// The helper returns a triangle list, so the primitive count below is the vertex
				// count divided by three.
				TransformedColoredTextured[] _transformedColoredTexturedVertices = TriangulateTexturedRectList(pointFloat, pointShape);

				m_dxDevice.SetTexture(0, pointShape.m_texture);
				m_dxDevice.VertexFormat = SlimDX.Direct3D9.VertexFormat.Diffuse | SlimDX.Direct3D9.VertexFormat.PositionRhw | SlimDX.Direct3D9.VertexFormat.Texture1;
				m_dxDevice.DrawUserPrimitives(PrimitiveType.TriangleList, _transformedColoredTexturedVertices.Length / 3, _transformedColoredTexturedVertices);

				// After the textured draw, the vertex declaration is put back to the coloured 2D
				// one that matches m_bFastVerticesSupported and texture stage 0 is cleared, so
				// later untextured draws do not inherit the textured state.
				if (m_bFastVerticesSupported)
				{
					m_dxDevice.VertexDeclaration = m_vdFastColored2DVertex;
				}
				else
				{
					m_dxDevice.VertexDeclaration = m_vdColored2DVertex;
				}

				m_dxDevice.SetTexture(0, null);
			}
			else
			{
				//
				// Build vertices
				//

				FastColored2DVertexSlimDX[] vertices1 = null;
				FastColored2DVertexSlimDX[] vertices2 = null;
				FastColored2DVertexSlimDX[] vertices = null;

				PointShapeStyle bckShapeStyle = null;

				//
				// Draw 'outline' (=outer border) 
				//
				if (pointShape.m_fBorderWidth > 0.0f)
				{
					// The border shape grows by the border width on each side and copies the
					// angle, and it is filled solid in the border colour. Example: width 10 with
					// border 2 gives a 14-wide shape, so the fill drawn over it leaves a 2-pixel
					// ring.
					bckShapeStyle = new PointShapeStyle(null);
					bckShapeStyle.m_fHeight = pointShape.m_fHeight + 2.0f * pointShape.m_fBorderWidth;
					bckShapeStyle.m_fWidth = pointShape.m_fWidth + 2.0f * pointShape.m_fBorderWidth;
					bckShapeStyle.m_enumGradientFill = GradientFillMarker.Solid;
					bckShapeStyle.m_color1 = pointShape.m_colorBorder;
					bckShapeStyle.m_fAngle = pointShape.m_fAngle;
				}

				// Only circle, rectangle and triangle get a border shape. Cross, cross-aim and
				// flag ignore m_fBorderWidth, and any other shape leaves vertices1 null, so
				// nothing is drawn.
				if (pointShape.m_enumShape == Shape.Circle)
				{
					PointFloat[] pointFloat = new PointFloat[1];
					pointFloat[0] = new PointFloat((float)x, (float)y);
					vertices1 = this.TriangulateCircleList(pointFloat, pointShape);
					if (bckShapeStyle != null)
					{
						PointFloat[] pointBckFloat = new PointFloat[1];
						pointBckFloat[0] = new PointFloat((float)x, (float)y);
						vertices2 = this.TriangulateCircleList(pointBckFloat, bckShapeStyle);
					}
				}
				else if (pointShape.m_enumShape == Shape.Rectangle)
				{
					PointFloat[] pointFloat = new PointFloat[1];
					pointFloat[0] = new PointFloat((float)x, (float)y);
					vertices1 = this.TriangulateRectList(pointFloat, pointShape);
					if (bckShapeStyle != null)
					{
						PointFloat[] pointBckFloat = new PointFloat[1];
						pointBckFloat[0] = new PointFloat((float)x, (float)y);
						vertices2 = this.TriangulateRectList(pointBckFloat, bckShapeStyle);
					}
				}
				else if (pointShape.m_enumShape == Shape.Triangle)
				{
					PointFloat[] pointFloat = new PointFloat[1];
					pointFloat[0] = new PointFloat((float)x, (float)y);
					vertices1 = this.TriangulateTriangleList(pointFloat, pointShape);
					if (bckShapeStyle != null)
					{
						PointFloat[] pointBckFloat = new PointFloat[1];
						pointBckFloat[0] = new PointFloat((float)x, (float)y);
						vertices2 = this.TriangulateTriangleList(pointBckFloat, bckShapeStyle);
					}
				}
				else if (pointShape.m_enumShape == Shape.Cross)
				{
					PointFloat[] pointFloat = new PointFloat[1];
					pointFloat[0] = new PointFloat((float)x, (float)y);
					vertices1 = this.TriangulateCrossList(pointFloat, pointShape);
				}
				else if (pointShape.m_enumShape == Shape.CrossAim)
				{
					PointFloat[] pointFloat = new PointFloat[1];
					pointFloat[0] = new PointFloat((float)x, (float)y);
					vertices1 = this.TriangulateCrossAimList(pointFloat, pointShape);
				}
				else if (pointShape.m_enumShape == Shape.Flag || pointShape.m_enumShape == Shape.FlagLightning)
				{
					PointFloat[] pointFloat = new PointFloat[1];
					pointFloat[0] = new PointFloat((float)x, (float)y);
					vertices1 = this.TriangulateFlagList(pointFloat, pointShape);
				}

				// Border vertices go first in the combined array, so within the single draw call
				// the fill triangles are rasterised after them and cover the centre.
				if (vertices2 != null)
				{
					// combine 'outline' and 'fill' vertices
					vertices = new FastColored2DVertexSlimDX[vertices2.Length + vertices1.Length];
					vertices2.CopyTo(vertices, 0);
					vertices1.CopyTo(vertices, vertices2.Length);
				}
				else
				{
					vertices = vertices1;
				}

				//
				// Draw point shape
				//
				if (vertices != null && vertices.Length > 0)
				{
					// Without fast-vertex support, the vertices are converted to the
					// Colored2DVertexSlimDX layout before the same sliced triangle-list draw.
					if (m_bFastVerticesSupported)
					{
						this.SlicingDrawUserPrimitives(PrimitiveType.TriangleList, vertices);
					}
					else
					{
						this.SlicingDrawUserPrimitives<Colored2DVertexSlimDX>(PrimitiveType.TriangleList, this.ConvertFastVerticesToVertices(vertices));
					}
				}
			}
		}


		/// <summary>
		/// Builds 12 vertices. Two triangles cover the full rectangle in the border colour, and two
		/// cover a rectangle inset by one pixel on each side in the fill colour, which leaves a
		/// 1-pixel border visible. The rectangle is centred with integer halving: width 7 at x=10
		/// gives symbolX=7 and a right edge at 14.
		/// </summary>
		private FastColored2DVertexSlimDX[] MakeEventMarkerRectVertices(int x, int y, int symbolWidth, int symbolHeight, System.Drawing.Color color1, System.Drawing.Color color2)
		{
			int symbolX = x - symbolWidth / 2;
			int symbolY = y - symbolHeight / 2;
			int verticesCount = 4 * 3;
			FastColored2DVertexSlimDX[] vertices = new FastColored2DVertexSlimDX[verticesCount];
			int i = 0;
			int argbFillColor = color1.ToArgb();
			int argbBorderColor = color2.ToArgb();

			// The first six vertices, the outer rectangle, take the border colour.
			for (int xx = 0; xx < 2 * 3; xx++) vertices[xx].Color = argbBorderColor;
			vertices[i].X = (int)symbolX; vertices[i++].Y = (int)symbolY;
			vertices[i].X = (int)(symbolX + symbolWidth); vertices[i++].Y = (int)symbolY;
			vertices[i].X = (int)symbolX; vertices[i++].Y = (int)(symbolY + symbolHeight);
			vertices[i].X = (int)(symbolX + symbolWidth); vertices[i++].Y = (int)symbolY;
			vertices[i].X = (int)(symbolX + symbolWidth); vertices[i++].Y = (int)(symbolY + symbolHeight);
			vertices[i].X = (int)symbolX; vertices[i++].Y = (int)(symbolY + symbolHeight);

			for (int xx = 2 * 3; xx < DefaultSourceBlend; xx++) vertices[xx].Color = argbFillColor;
			int pixelOffset = 1;
			vertices[i].X = (int)(symbolX + pixelOffset); vertices[i++].Y = (int)(symbolY + pixelOffset);
			vertices[i].X = (int)(symbolX + symbolWidth - pixelOffset); vertices[i++].Y = (int)(symbolY + pixelOffset);
			vertices[i].X = (int)(symbolX + pixelOffset); vertices[i++].Y = (int)(symbolY + symbolHeight - pixelOffset);
			vertices[i].X = (int)(symbolX + symbolWidth - pixelOffset); vertices[i++].Y = (int)(symbolY + pixelOffset);
			vertices[i].X = (int)(symbolX + symbolWidth - pixelOffset); vertices[i++].Y = (int)(symbolY + symbolHeight - pixelOffset);
			vertices[i].X = (int)(symbolX + pixelOffset); vertices[i++].Y = (int)(symbolY + symbolHeight - pixelOffset);

			return vertices;
		}



		/// <summary>
		/// Outlines the rectangle as a five-point polyline. The top-left corner is repeated at the
		/// end so that the closing edge is drawn, and separateLines=false keeps it one connected
		/// strip for MakeLineDrawData.
		/// </summary>
		internal DrawDataSlimDX MakeBorderRectDrawData(System.Drawing.RectangleF rect, LineStyle lineStyle)
		{
			PointFloat[] rectVertices = new PointFloat[5];
			rectVertices[0].X = rect.X;
			rectVertices[0].Y = rect.Y;
			rectVertices[1].X = rect.X + rect.Width;
			rectVertices[1].Y = rect.Y;
			rectVertices[2].X = rect.X + rect.Width;
			rectVertices[2].Y = rect.Y + rect.Height;
			rectVertices[3].X = rect.X;
			rectVertices[3].Y = rect.Y + rect.Height;
			rectVertices[4].X = rect.X;
			rectVertices[4].Y = rect.Y;
			return this.MakeLineDrawData(rectVertices, false, lineStyle);
		}




		/// <summary>
		/// Treats the texel data as 4-byte pixels with alpha in the last byte of each, and scales
		/// that byte by alphaLevel/255 with integer division. Example: stored alpha 200 and
		/// alphaLevel 128 give 200*128/255 = 100. Mip level 0 stays locked for the whole
		/// read-modify-write and is unlocked after the stream is disposed.
		/// </summary>
		void SetTextureAlpha(Texture texture, byte alphaLevel)
		{
			// Null or disposed textures are skipped without error.
			if (texture != null && !texture.Disposed)
			{
				DataRectangle rect = texture.LockRectangle(0, LockFlags.None);
				using (DataStream texData = rect.Data)
				{
					int ArraySize = (int)(texData.Length);
					byte[] byteArr = new byte[texData.Length];
					texData.ReadRange(byteArr, 0, ArraySize);

					for (int xy = 3; xy < ArraySize; xy += 4)
					{
						byteArr[xy] = (byte)(((uint)(byteArr[xy] * alphaLevel)) / ((uint)255));
					}
					// The stream is rewound so that the modified copy overwrites the locked data
					// from its start.
					texData.Position = 0;
					texData.WriteRange(byteArr); ;
					texData.Position = 0;
				}
				texture.UnlockRectangle(0);
			}
		}

		/// <summary>
		/// Encodes the image to PNG in memory and loads it into the managed pool, so Direct3D keeps
		/// a system copy across device resets. Returns null for a null image or when creation
		/// fails; only successful textures are recorded in m_listDevicesTextures.
		/// </summary>
		internal Texture CreateTexture(System.Drawing.Image image, byte alphaLevel)
		{
			try
			{
				if (image != null)
				{
					MemoryStream meoStr = new MemoryStream();
					image.Save(meoStr, ImageFormat.Png);
					// Save leaves the position at the end of the data; rewinding lets the texture
					// loader read the encoded image from its start.
					meoStr.Position = 0;

					Texture resTexture = Texture.FromStream(m_dxDevice, meoStr, Usage.None, Pool.Managed);

					// 255 means full opacity, so the alpha pass is skipped.
					if (alphaLevel != 255)
						SetTextureAlpha(resTexture, alphaLevel);

					m_listDevicesTextures.Add(resTexture);
					meoStr.Close();
					return resTexture;
				}
				else
				{
					return null;
				}
			}
			catch (Direct3D9Exception)
			{
				//
				// Some textures (like raw data or images with unsupported colormasks)
				// not supported by current video card/driver. 
				//
				if (i != null)
					i(ErrorType.TextureCreateError, ChartTools.ErrorTypeToString(ErrorType.TextureCreateError),
						"Unable to create texture. Invalid image data or parameter?", this, null, DateTime.Now);
				// A Direct3D failure is reported as TextureCreateError and gives null instead of
				// propagating.
				return null;
			}
			catch (System.OutOfMemoryException)
			{
				//
				// Cleanup and retry
				//
				GC.Collect();

				// After a forced garbage collection, the load is retried once with BMP encoding. A
				// second OutOfMemoryException is reported as MemoryAllocationError and returns
				// null.
				try
				{
					Bitmap bmpBmp = new Bitmap(image);

					MemoryStream meoStr = new MemoryStream();
					image.Save(meoStr, ImageFormat.Bmp);

					Texture resTexture = Texture.FromStream(m_dxDevice, (Stream)meoStr, Usage.None, Pool.Managed);
					if (alphaLevel != 255)
						SetTextureAlpha(resTexture, alphaLevel);

					m_listDevicesTextures.Add(resTexture);
					return resTexture;
				}
				catch (System.OutOfMemoryException)
				{
					//
					// Report error
					//
					if (i != null)
						i(ErrorType.MemoryAllocationError, ChartTools.ErrorTypeToString(ErrorType.MemoryAllocationError),
							"Unable to create texture", this, null, DateTime.Now);
					return null;
				}
			}
		}

		/// <summary>
		/// Null counts the same as disposed, so one check covers both a texture never created and
		/// one already released.
		/// </summary>
		internal bool IsTextureDisposed(Texture texture)
		{
			if (texture == null || texture.Disposed)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Width, height and mip levels of 0 tell D3DX to take the dimensions from the file and
		/// build a full mip chain, and Format.Unknown takes the format from the file. Any exception
		/// is reported as TextureCreateError and gives null. This overload does not add the texture
		/// to m_listDevicesTextures.
		/// </summary>
		internal Texture CreateTexture(string fileName, byte alphaLevel)
		{
			try
			{
				Texture texture = Texture.FromFile(this.m_dxDevice, fileName,
					0, 0, 0, Usage.WriteOnly, Format.Unknown, Pool.Managed, Filter.None, Filter.None, 0);

				if (alphaLevel != 255) SetTextureAlpha(texture, alphaLevel);

				return texture;
			}
			catch
			{
				//
				// Report error
				//
				if (i != null)
					i(ErrorType.TextureCreateError, ChartTools.ErrorTypeToString(ErrorType.TextureCreateError),
						"Unable to create texture. Bitmap file missing?", this, null, DateTime.Now);
				return null;
			}
		}

		/// <summary>
		/// Copies indexed triangle data into a new managed mesh that uses the
		/// position-normal-colour declaration. The face count is the index count divided by three.
		/// 16-bit indices win when present; otherwise the 32-bit indices set Use32Bit. Example: 36
		/// Indices16 entries give 12 faces.
		/// </summary>
		internal Mesh CreateMesh(DrawData3DSlimDX ddSrc)
		{
			int faceCount = 0;
			SlimDX.Direct3D9.MeshFlags meshFlags = MeshFlags.None;
			if (ddSrc.Indices16 != null)
			{
				faceCount = ddSrc.Indices16.Length / 3;
			}
			else if (ddSrc.Indices32 != null)
			{
				faceCount = ddSrc.Indices32.Length / 3;
				meshFlags |= MeshFlags.Use32Bit;
			}
			Mesh mesh = new Mesh(m_dxDevice, faceCount, ddSrc.PrimitiveVerticesWithNormals.Length, MeshFlags.Managed | MeshFlags.WriteOnly | meshFlags, m_vdPositionNormalColored.Elements);

			// The whole vertex buffer, sized from the vertex count given to the constructor, is
			// locked and filled from PrimitiveVerticesWithNormals.
			DataStream ds1 = mesh.VertexBuffer.Lock(0, mesh.VertexBuffer.Description.SizeInBytes, LockFlags.None);
			try
			{
				ds1.WriteRange(ddSrc.PrimitiveVerticesWithNormals);
				// Unlock happens before the stream is disposed, and the finally block disposes the
				// stream even when writing throws.
				mesh.VertexBuffer.Unlock();
			}
			finally
			{
				((IDisposable)ds1).Dispose();
			}
			DataStream ds2 = mesh.IndexBuffer.Lock(0, mesh.IndexBuffer.Description.SizeInBytes, LockFlags.None);
			try
			{
				// The same null test as above picks the source array, so the index width always
				// matches the Use32Bit choice.
				if (ddSrc.Indices16 != null)
				{
					ds2.WriteRange(ddSrc.Indices16, 0, ddSrc.Indices16.Length);
				}
				else
				{
					ds2.WriteRange(ddSrc.Indices32, 0, ddSrc.Indices32.Length);
				}
				mesh.IndexBuffer.Unlock();
			}
			finally
			{
				((IDisposable)ds2).Dispose();
			}

			// The attribute table maps subset 0 to every face and vertex, so DrawSubset(0) in
			// DrawMesh and DrawMeshAsWireframe covers the whole mesh.
			AttributeRange attribRangeInfo = new AttributeRange();
			attribRangeInfo.AttribId = 0;
			attribRangeInfo.FaceStart = 0;
			attribRangeInfo.FaceCount = faceCount;
			attribRangeInfo.VertexStart = 0;
			attribRangeInfo.VertexCount = ddSrc.PrimitiveVerticesWithNormals.Length;
			mesh.SetAttributeTable(new AttributeRange[] { attribRangeInfo });
			return mesh;
		}



		internal void DrawMesh(Mesh mesh)
		{
			// A null mesh is ignored.
			if (mesh != null)
			{
				mesh.DrawSubset(0);
			}
		}

		[Description("Draw mesh as wireframe.")]
		internal void DrawMeshAsWireframe(Mesh mesh)
		{
			if (mesh != null)
			{
				// Fill mode is switched to wireframe only for this draw and set to solid
				// afterwards, whatever it was before the call.
				m_dxDevice.SetRenderState(RenderState.FillMode, (int)FillMode.Wireframe);
				// A vertex declaration is built from the mesh's own declaration and disposed after
				// the draw without restoring the previous one, so the next draw must set its own
				// declaration.
				VertexDeclaration vertexDeclaration = new VertexDeclaration(m_dxDevice, mesh.GetDeclaration());
				m_dxDevice.VertexDeclaration = vertexDeclaration;
				mesh.DrawSubset(0);
				m_dxDevice.SetRenderState(RenderState.FillMode, (int)FillMode.Solid);
				vertexDeclaration.Dispose();
			}
		}


		/// <summary>
		/// Draws the texture unrotated, stretched over the pixel rectangle, as a two-triangle strip
		/// of pre-transformed vertices with texture coordinates 0 to 1. Returns without drawing
		/// when the texture or the device is null.
		/// </summary>
		internal void DrawTexture(Texture texture, int left, int top, int width, int height)
		{
			if (texture == null || m_dxDevice == null)
			{
				return;
			}

			// The current render target is saved here and set again after drawing.
			SlimDX.Direct3D9.Surface targetBeingRendered = m_dxDevice.GetRenderTarget(0);

			m_dxDevice.SetTexture(0, texture);
			int color = System.Drawing.Color.Teal.ToArgb();
			int primCount = 2;
			TransformedColoredTextured[] vertices = new TransformedColoredTextured[4];
			// Strip order is top-left, top-right, bottom-left, bottom-right, which gives two
			// triangles that cover the rectangle; the array slots are filled out of textual order
			// to reach that order.
			vertices[0] = new TransformedColoredTextured(left, top, 0, 1, color, 0, 0);
			vertices[2] = new TransformedColoredTextured(left, top + height, 0, 1, color, 0, 1);
			vertices[1] = new TransformedColoredTextured(left + width, top, 0, 1, color, 1, 0);
			vertices[3] = new TransformedColoredTextured(left + width, top + height, 0, 1, color, 1, 1);

			m_dxDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, primCount, vertices);
			m_dxDevice.SetTexture(0, null);

			m_dxDevice.SetRenderTarget(0, targetBeingRendered);
		}

		/// <summary>
		/// Draw a rotated textured rectangle. Axis direction: Z = towards screen, X = to the right (horizontally), Y = up (vertically).
		/// </summary>
		/// <param name="anchor">Point around which rotation is performed. X-coordinate (in range from 0 to 1) defines horizontal alignment, Y-coordinate - vertical alignment.</param>
		/// <param name="location">Location of the anchor (located in client area coordinates).</param>
		/// <param name="size">Size of unrotated rect.</param>
		/// <param name="texture">Texture handle.</param>
		/// <param name="layout">Drawing layout.</param>
		/// <param name="srcImageWidth">Image size.</param>
		/// <param name="srcImageHeight">Image size.</param>
		/// <param name="bitmapTintColor">Bitmap color blend based on opacity</param>
		/// <param name="angle">Angle [deg].</param>
		/// <param name="borderInset">Border width [device independent].</param>
		internal void DrawRotatedTexturedRect(PointFloat anchor, PointFloat location, SizeFloat size,
			Texture texture, BitmapFillLayout layout, int srcImageWidth, int srcImageHeight, Color bitmapTintColor, double angle, float borderInset)
		{
			if (texture == null || m_dxDevice == null)
				return;

			// Alpha blending is switched on and stays on after the method returns.
			m_dxDevice.SetRenderState(SlimDX.Direct3D9.RenderState.AlphaBlendEnable, true);

			float sizeWidth = size.Width;
			float sizeHeight = size.Height;

			// Angle in radians, and taking into account the backward coordinate system (clockwise, in counter-clockwise system should be positive)
			float angleRad = -(float)((2.0 * Math.PI * angle) / 360.0);

			Vector2 vStartPoint = new Vector2(location.X, location.Y);

			m_dxDevice.SetTexture(0, texture);
			m_dxDevice.VertexFormat = SlimDX.Direct3D9.VertexFormat.Diffuse | SlimDX.Direct3D9.VertexFormat.PositionRhw | SlimDX.Direct3D9.VertexFormat.Texture1;

			TransformedColoredTextured[] vertices = null;

			float srcWidth = (float)srcImageWidth;
			float srcHeight = (float)srcImageHeight;


			int primitiveCount = 0;
			int color = bitmapTintColor.ToArgb();

			// Negative insets are clamped to zero. Only the FitInParent layout uses the inset.
			if (borderInset < 0)
				borderInset = 0;

			// FitInParent uses the smaller of image and target size on each axis, so the image is
			// never scaled above 100 percent. When the target is smaller, texture coordinates crop
			// equally from both sides. Example: a 200-wide image in a 150-wide target gives w=150,
			// x0Rel=50/400=0.125 and x1Rel=0.875, showing the middle 150 pixels.
			if (layout == BitmapFillLayout.FitInParent_DontScaleOver100Percent)
			{
				float w = Math.Min(srcWidth, sizeWidth);
				float h = Math.Min(srcHeight, sizeHeight);

				int numVertices = 4;
				Vector2[] tempVertices = new Vector2[numVertices];
				// Corners are placed relative to the anchor, which makes it the rotation centre.
				// Example: anchor (0.5, 0.5) and w=100 give x from -50 to 50 before the inset is
				// applied.
				tempVertices[0].X = -anchor.X * w + borderInset;
				tempVertices[0].Y = -anchor.Y * h + borderInset;
				tempVertices[1].X = (1.0f - anchor.X) * w - borderInset;
				tempVertices[1].Y = -anchor.Y * h + borderInset;
				tempVertices[2].X = (1.0f - anchor.X) * w - borderInset;
				tempVertices[2].Y = (1.0f - anchor.Y) * h - borderInset;
				tempVertices[3].X = -anchor.X * w + borderInset;
				tempVertices[3].Y = (1.0f - anchor.Y) * h - borderInset;

				// SlimDX multiplies row vectors, so the rotation about the anchor is applied first
				// and the translation to location second.
				Matrix m = Matrix.RotationZ(angleRad) * Matrix.Translation(vStartPoint.X, vStartPoint.Y, 0);
				tempVertices = Vector2.TransformCoordinate(tempVertices, ref m);


				float x0Rel = 0.0f;
				float x1Rel = 1.0f;
				float y0Rel = 0.0f;
				float y1Rel = 1.0f;

				if (sizeWidth < srcWidth)
				{
					x0Rel = (srcWidth - sizeWidth) / (2.0f * srcWidth);
					x1Rel = 1.0f - x0Rel;
				}
				if (sizeHeight < srcHeight)
				{
					y0Rel = (srcHeight - sizeHeight) / (2.0f * srcHeight);
					y1Rel = 1.0f - y0Rel;
				}


				primitiveCount = 2;
				vertices = new TransformedColoredTextured[4];
				// tempVertices holds corners clockwise (top-left, top-right, bottom-right,
				// bottom-left). Corner 3 therefore goes to strip slot 2 and corner 2 to slot 3 to
				// form the strip.
				vertices[0] = new TransformedColoredTextured(tempVertices[0].X, tempVertices[0].Y, 0.0f, 1.0f, color, x0Rel, y0Rel);
				vertices[2] = new TransformedColoredTextured(tempVertices[3].X, tempVertices[3].Y, 0.0f, 1.0f, color, x0Rel, y1Rel);
				vertices[1] = new TransformedColoredTextured(tempVertices[1].X, tempVertices[1].Y, 0.0f, 1.0f, color, x1Rel, y0Rel);
				vertices[3] = new TransformedColoredTextured(tempVertices[2].X, tempVertices[2].Y, 0.0f, 1.0f, color, x1Rel, y1Rel);

				m_dxDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, primitiveCount, vertices);
			}
			else if (layout == BitmapFillLayout.Stretch)
			{
				// Stretch maps the whole texture, 0 to 1, onto the target size and ignores both
				// borderInset and the source image size.
				int numVertices = 4;
				Vector2[] tempVertices = new Vector2[numVertices];
				tempVertices[0].X = -anchor.X * sizeWidth;
				tempVertices[0].Y = -anchor.Y * sizeHeight;
				tempVertices[1].X = (1.0f - anchor.X) * sizeWidth;
				tempVertices[1].Y = -anchor.Y * sizeHeight;
				tempVertices[2].X = (1.0f - anchor.X) * sizeWidth;
				tempVertices[2].Y = (1.0f - anchor.Y) * sizeHeight;
				tempVertices[3].X = -anchor.X * sizeWidth;
				tempVertices[3].Y = (1.0f - anchor.Y) * sizeHeight;

				Matrix m = Matrix.RotationZ(angleRad) * Matrix.Translation(vStartPoint.X, vStartPoint.Y, 0);
				tempVertices = Vector2.TransformCoordinate(tempVertices, ref m);

				primitiveCount = 2;
				vertices = new TransformedColoredTextured[4];
				vertices[0] = new TransformedColoredTextured(tempVertices[0].X, tempVertices[0].Y, 0.0f, 1.0f, color, 0.0f, 0.0f);
				vertices[2] = new TransformedColoredTextured(tempVertices[3].X, tempVertices[3].Y, 0.0f, 1.0f, color, 0.0f, 1.0f);
				vertices[1] = new TransformedColoredTextured(tempVertices[1].X, tempVertices[1].Y, 0.0f, 1.0f, color, 1.0f, 0.0f);
				vertices[3] = new TransformedColoredTextured(tempVertices[2].X, tempVertices[2].Y, 0.0f, 1.0f, color, 1.0f, 1.0f);

				m_dxDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, primitiveCount, vertices);
			}
			else if (layout == BitmapFillLayout.Tile)
			{
				// compute tiling count

				int numX = 1;
				// The tile count per axis is the target size divided by the image size, rounded
				// up. A non-positive image size keeps one tile. Example: a 250-wide target with a
				// 100-wide image gives numX=3.
				if (srcImageWidth > 0)
				{
					numX = (int)Math.Ceiling((double)(sizeWidth) / (double)(srcImageWidth));
				}

				int numY = 1;
				if (srcImageHeight > 0)
				{
					numY = (int)Math.Ceiling((double)(sizeHeight) / (double)(srcImageHeight));
				}

				// A zero target size gives zero tiles, and then nothing is drawn.
				primitiveCount = numY * numX * 2;
				int numTextures = numX * numY;

				// build tile vertices

				Vector2[] tempVertices = new Vector2[numTextures * 4];
				int tempVerticesIndex = 0;

				// Tiles start at the anchor-relative top-left corner and advance by the image
				// size, so every tile except the last one on each axis shows the image at 1:1.
				float x0 = -anchor.X * sizeWidth;
				float y0 = -anchor.Y * sizeHeight;

				//
				// Build tile vertices
				//

				if (primitiveCount > 0)
				{
					vertices = new TransformedColoredTextured[primitiveCount * 3];
					int index = 0;

					float a, b, tempX0, tempY0, x1, y1;

					float tempX1Rel = 0.0f;
					float tempY0Rel = 0.0f;

					float tempX0Rel = 0.0f;
					float tempY1Rel = 0.0f;

					for (int j = 0; j < numX; j++)
					{
						for (int k = 0; k < numY; k++)
						{
							tempX0 = x0 + srcWidth * j;
							tempY0 = y0 + srcHeight * k;
							// The last column is clipped to the target's right edge, and its U
							// coordinate is shortened to match. In the example above the last tile
							// spans 50 pixels with tempX1Rel=0.5, so the image is cut, not
							// squashed. Rows use the same rule for V.
							if (j == numX - 1)
							{
								x1 = x0 + sizeWidth;
								tempX1Rel = (x1 - tempX0) / srcWidth;
							}
							else
							{
								x1 = tempX0 + srcWidth;
								tempX1Rel = 1.0f;
							}
							if (k == numY - 1)
							{
								y1 = y0 + sizeHeight;
								tempY1Rel = (y1 - tempY0) / srcHeight;
							}
							else
							{
								y1 = tempY0 + srcHeight;
								tempY1Rel = 1.0f;
							}

							a = tempY0;
							b = tempX0;
							// Each tile adds its four corners, clockwise, to tempVertices for one
							// batched transform. It also adds six triangle-list vertices that
							// carry only texture coordinates for now; their positions are
							// overwritten after the transform.
							tempVertices[tempVerticesIndex].X = tempX0; tempVertices[tempVerticesIndex++].Y = tempY0;
							tempVertices[tempVerticesIndex].X = x1; tempVertices[tempVerticesIndex++].Y = a;
							tempVertices[tempVerticesIndex].X = x1; tempVertices[tempVerticesIndex++].Y = y1;
							tempVertices[tempVerticesIndex].X = b; tempVertices[tempVerticesIndex++].Y = y1;

							// U and V start at 0 for every tile, so each tile repeats the image
							// from its top-left corner.
							vertices[index++] = new TransformedColoredTextured(-1, -1, 0, 1, color, tempX0Rel, tempY0Rel);  //x0, y0
							vertices[index++] = new TransformedColoredTextured(-1, -1, 0, 1, color, tempX1Rel, tempY0Rel);  //x1, y0
							vertices[index++] = new TransformedColoredTextured(-1, -1, 0, 1, color, tempX0Rel, tempY1Rel);  //x0, y1

							vertices[index++] = new TransformedColoredTextured(-1, -1, 0, 1, color, tempX0Rel, tempY1Rel);  //x0, y1
							vertices[index++] = new TransformedColoredTextured(-1, -1, 0, 1, color, tempX1Rel, tempY0Rel);  //x1, y0
							vertices[index++] = new TransformedColoredTextured(-1, -1, 0, 1, color, tempX1Rel, tempY1Rel);  //x1, y1
						}
					}

					// One matrix rotates the whole tiled block about the anchor and moves it to
					// location, so the tiles stay contiguous after rotation.
					Matrix m = Matrix.RotationZ(angleRad) * Matrix.Translation(vStartPoint.X, vStartPoint.Y, 0);
					tempVertices = Vector2.TransformCoordinate(tempVertices, ref m);

					index = 0;
					// Tiles were produced column by column (j over X outside, k over Y inside) and
					// this loop walks the same sequence. Tile j's corners therefore land in
					// vertices j*6 to j*6+5, with corners 0,1,3 and 3,1,2 forming its two
					// triangles.
					for (int j = 0; j < numTextures; j++)
					{
						vertices[index].X = tempVertices[j * 4 + 0].X;       //x0
						vertices[index++].Y = tempVertices[j * 4 + 0].Y;     //y0

						vertices[index].X = tempVertices[j * 4 + 1].X;       //x1
						vertices[index++].Y = tempVertices[j * 4 + 1].Y;     //y0

						vertices[index].X = tempVertices[j * 4 + 3].X;       //x0
						vertices[index++].Y = tempVertices[j * 4 + 3].Y;     //y1

						vertices[index].X = tempVertices[j * 4 + 3].X;       //x0
						vertices[index++].Y = tempVertices[j * 4 + 3].Y;     //y1

						vertices[index].X = tempVertices[j * 4 + 1].X;       //x1
						vertices[index++].Y = tempVertices[j * 4 + 1].Y;     //y0

						vertices[index].X = tempVertices[j * 4 + 2].X;       //x1
						vertices[index++].Y = tempVertices[j * 4 + 2].Y;     //y1


					}
					m_dxDevice.DrawUserPrimitives(PrimitiveType.TriangleList, vertices.Length / 3, vertices);
				}
			}

			// Resets the declaration to the non-fast coloured 2D one and clears texture stage 0.
			m_dxDevice.VertexDeclaration = m_vdColored2DVertex;
			m_dxDevice.SetTexture(0, null);
		}

		/// <summary>
		/// Draw a rotated textured rectangle. Axis direction: Z = towards screen, X = to the right (horizontally), Y = up (vertically).
		/// </summary>
		/// <param name="rectTarget">Target rectangle of the unrotated image, rotated around its center.</param>
		/// <param name="texture">Texture handle.</param>
		/// <param name="layout">Drawing layout.</param>
		/// <param name="srcImageWidth">Image size.</param>
		/// <param name="srcImageHeight">Image size.</param>
		/// <param name="bitmapTintColor">Bitmap color blend based on opacity</param>
		/// <param name="angle">Angle [deg].</param>
		/// <param name="borderInset">Border width [device independent].</param>
		internal void DrawRotatedTexturedRect(RectangleF rectTarget,
			Texture texture, BitmapFillLayout layout, int srcImageWidth, int srcImageHeight, Color bitmapTintColor, double angle, float borderInset)
		{
			// Centres the anchor so the rectangle rotates about its middle. Example: rect (10, 20,
			// 100, 40) gives location (60, 40) and size 100 by 40.
			PointFloat anchor = new PointFloat(0.5f, 0.5f);
			PointFloat location = new PointFloat(rectTarget.X + rectTarget.Width / 2.0f, rectTarget.Y + rectTarget.Height / 2.0f);
			SizeFloat size = new SizeFloat(rectTarget.Width, rectTarget.Height);
			DrawRotatedTexturedRect(anchor, location, size, texture, layout, srcImageWidth, srcImageHeight, bitmapTintColor, angle, borderInset);
		}



	}
	#endregion



}
