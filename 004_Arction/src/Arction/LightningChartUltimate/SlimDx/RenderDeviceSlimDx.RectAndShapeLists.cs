using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Views.View3D;

#if SlimDx
using SlimDX;
using SlimDX.Direct3D9;
using D2D = SlimDX.Direct2D;
using DXGI = SlimDX.DXGI;
#endif

namespace Arction.LightningChartUltimate.SlimDx
{
	internal partial class RenderDeviceSlimDx
	{
		// Draw list based primitives..

		#region DrawRectListFilled
		internal void DrawRectListFilled(List<RectangleF> listRectangles, List<Fill> listFills, float borderWidth, Color borderColor, int effectElapsedMs, Boolean limitToGraph, Rectangle rectGraphBounds)
		{
			DrawDataType drawType = DrawDataType.TriangleListPrimitives;

			RectangleF clipRect = GetClipRect();
			for (int i=0; i<listRectangles.Count; i++)
			{
				FastColored2DVertexSlimDX[] vertices = null;
				DrawDataSlimDX drawData = new DrawDataSlimDX();
				drawData.LineStyle = null;
				drawData.Type = drawType;

				int shapeCount = 1;
				int numVertices = shapeCount * 2 * 3; // Two triangles forming one rectangle.. each rectangle has 6 vertices

				Boolean border = false;
				if (borderWidth > 0)
				{
					border = true;						
					numVertices += shapeCount * 4 * 2*3;  // 4 rects for border.. each rect 2 triangles .. 
				}

				vertices = new FastColored2DVertexSlimDX[numVertices];

				int vertexindex = 0;

				Fill fill =(Fill)listFills[i];

				int color1 = fill.m_color.ToArgb();
				int color2 = fill.m_colorGradient.ToArgb();
				if (fill.m_enumStyle == RectFillStyle.Transparent)
					color1 = Color.Transparent.ToArgb();

				RectangleF rect = (RectangleF)listRectangles[i];

				if (fill.m_enumStyle == RectFillStyle.Bitmap)
				{
					if (fill.m_bitmapFill.m_texture == null || fill.m_bitmapFill.m_texture.Disposed)
						fill.m_bitmapFill.m_texture = CreateTexture(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha);
					DrawRotatedTexturedRect(rect, fill.m_bitmapFill.m_texture, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.m_iImageWidth, fill.m_bitmapFill.m_iImageHeight,
						fill.m_bitmapFill.m_imageTintColor, 0, 0);
				}
				else if (fill.m_enumStyle != RectFillStyle.Transparent)
				{
					FastColored2DVertexSlimDX[] fillVertices = new FastColored2DVertexSlimDX[6];

					fillVertices[0].X = rect.X;
					fillVertices[0].Y = rect.Y;
					fillVertices[0].Color = color1;

					fillVertices[1].X = rect.X + rect.Width;
					fillVertices[1].Y = rect.Y;
					fillVertices[1].Color = color1;

					fillVertices[2].X = rect.X;
					fillVertices[2].Y = rect.Y + rect.Height;
					fillVertices[2].Color = color2;

					fillVertices[3].X = rect.X + rect.Width;
					fillVertices[3].Y = rect.Y;
					fillVertices[3].Color = color1;

					fillVertices[4].X = rect.X + rect.Width;
					fillVertices[4].Y = rect.Y + rect.Height;
					fillVertices[4].Color = color2;

					fillVertices[5].X = rect.X;
					fillVertices[5].Y = rect.Y + rect.Height;
					fillVertices[5].Color = color2;

					if (m_bFastVerticesSupported)
						drawData.FastPrimitiveVertices = fillVertices;
					else
						drawData.PrimitiveVertices = ConvertFastVerticesToVertices(fillVertices);
					DrawWithDrawData(drawData);
				}



				if (border)
				{
					numVertices = 6 * 4 * shapeCount;
					vertices = new FastColored2DVertexSlimDX[numVertices];
					vertexindex = 0;
					int borderColorInt = borderColor.ToArgb();
					for (int j=0; j<numVertices; j++)
						vertices[j].Color = borderColorInt;

					// TOP
					vertices[vertexindex].X = rect.X;
					vertices[vertexindex].Y = rect.Y;
					vertexindex++;

					vertices[vertexindex].X = rect.X + rect.Width;
					vertices[vertexindex].Y = rect.Y;
					vertexindex++;

					vertices[vertexindex].X = rect.X;
					vertices[vertexindex].Y = rect.Y + borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X + rect.Width;
					vertices[vertexindex].Y = rect.Y;
					vertexindex++;

					vertices[vertexindex].X = rect.X + rect.Width;
					vertices[vertexindex].Y = rect.Y + borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X;
					vertices[vertexindex].Y = rect.Y + borderWidth;
					vertexindex++;

					// BOTTOM
					vertices[vertexindex].X = rect.X;
					vertices[vertexindex].Y = rect.Y + rect.Height - borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X + rect.Width;
					vertices[vertexindex].Y = rect.Y + rect.Height - borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X;
					vertices[vertexindex].Y = rect.Y + rect.Height;
					vertexindex++;

					vertices[vertexindex].X = rect.X + rect.Width;
					vertices[vertexindex].Y = rect.Y + rect.Height - borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X + rect.Width;
					vertices[vertexindex].Y = rect.Y + rect.Height;
					vertexindex++;

					vertices[vertexindex].X = rect.X;
					vertices[vertexindex].Y = rect.Y + rect.Height;
					vertexindex++;

					// LEFT
					vertices[vertexindex].X = rect.X;
					vertices[vertexindex].Y = rect.Y + borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X + borderWidth;
					vertices[vertexindex].Y = rect.Y + borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X;
					vertices[vertexindex].Y = rect.Y + rect.Height - borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X + borderWidth;
					vertices[vertexindex].Y = rect.Y + borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X + borderWidth;
					vertices[vertexindex].Y = rect.Y + rect.Height - borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X;
					vertices[vertexindex].Y = rect.Y + rect.Height - borderWidth;
					vertexindex++;

					// RIGHT
					vertices[vertexindex].X = rect.X + rect.Width - borderWidth;
					vertices[vertexindex].Y = rect.Y + borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X + rect.Width;
					vertices[vertexindex].Y = rect.Y + borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X + rect.Width - borderWidth;
					vertices[vertexindex].Y = rect.Y + rect.Height - borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X + rect.Width;
					vertices[vertexindex].Y = rect.Y + borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X + rect.Width;
					vertices[vertexindex].Y = rect.Y + rect.Height - borderWidth;
					vertexindex++;

					vertices[vertexindex].X = rect.X + rect.Width - borderWidth;
					vertices[vertexindex].Y = rect.Y + rect.Height - borderWidth;
					vertexindex++;

					if (m_bFastVerticesSupported)
						drawData.FastPrimitiveVertices = vertices;
					else
						drawData.PrimitiveVertices = ConvertFastVerticesToVertices(vertices);
					DrawWithDrawData(drawData);
				}
			}
			SetClipRect(clipRect);
		}
		#endregion

		#region MakeRectListDrawData
		//  method for creating RectList DrawData
		// This is an optimized method for such cases where we have multiple rects to be done in one drawcall
		internal DrawDataSlimDX MakeRectListDrawData(RectangleF[] rectangles, Color color, Color colorGradient, Direction gradientDirection, float borderWidth, Color borderColor)
		{
			DrawDataType drawType = DrawDataType.TriangleListPrimitives;
			FastColored2DVertexSlimDX[] vertices=null;
			DrawDataSlimDX drawData = new DrawDataSlimDX();
			drawData.LineStyle = null;
			drawData.Type = drawType;

			int shapeCount = rectangles.Length;
			int numVertices = shapeCount * 2 * 3; // Two triangles forming one rectangle.. each rectangle has 6 vertices

			Boolean border = false;
			if (borderWidth > 0)
			{
				border = true;						
				numVertices += shapeCount * 4 * 2*3;  // 4 rects for border.. each rect 2 triangles .. 
			}

			vertices = new FastColored2DVertexSlimDX[numVertices];

			int colorInt1 = color.ToArgb();
			int colorInt2 = colorGradient.ToArgb();
			if (gradientDirection == Direction.NoDirection)
				colorInt2 = colorInt1;

			int vertexColor1 = colorInt1;
			int vertexColor2 = colorInt2;
			int vertexColor3 = colorInt1;
			int vertexColor4 = colorInt2;

			if (gradientDirection == Direction.Down || gradientDirection == Direction.Vertical)
			{
				vertexColor1 = colorInt1;
				vertexColor2 = colorInt2;
				vertexColor3 = colorInt1;
				vertexColor4 = colorInt2;
			}
			else if (gradientDirection == Direction.Up)
			{
				vertexColor1 = colorInt2;
				vertexColor2 = colorInt1;
				vertexColor3 = colorInt2;
				vertexColor4 = colorInt1;
			}
			else if (gradientDirection == Direction.Right || gradientDirection == Direction.Horizontal)
			{
				vertexColor1 = colorInt1;
				vertexColor2 = colorInt1;
				vertexColor3 = colorInt2;
				vertexColor4 = colorInt2;
			}
			else if (gradientDirection == Direction.Left)
			{
				vertexColor1 = colorInt2;
				vertexColor2 = colorInt2;
				vertexColor3 = colorInt1;
				vertexColor4 = colorInt1;
			}

			int vertextindex = 0;
			// Create vertices for rects now
			for (int i=0; i<shapeCount; i++)
			{
				RectangleF rect = rectangles[i];
				vertices[vertextindex].X = rect.X;
				vertices[vertextindex].Y = rect.Y;
				vertices[vertextindex].Color = vertexColor1;
				vertextindex++;

				vertices[vertextindex].X = rect.X + rect.Width;
				vertices[vertextindex].Y = rect.Y;
				vertices[vertextindex].Color = vertexColor3;
				vertextindex++;

				vertices[vertextindex].X = rect.X;
				vertices[vertextindex].Y = rect.Y + rect.Height;
				vertices[vertextindex].Color = vertexColor2;
				vertextindex++;

				vertices[vertextindex].X = rect.X + rect.Width;
				vertices[vertextindex].Y = rect.Y;
				vertices[vertextindex].Color = vertexColor3;
				vertextindex++;

				vertices[vertextindex].X = rect.X + rect.Width;
				vertices[vertextindex].Y = rect.Y + rect.Height;
				vertices[vertextindex].Color = vertexColor4;
				vertextindex++;

				vertices[vertextindex].X = rect.X;
				vertices[vertextindex].Y = rect.Y + rect.Height;
				vertices[vertextindex].Color = vertexColor2;
				vertextindex++;

				if (border)
				{
					int borderColorInt = borderColor.ToArgb();
					for (int j=0; j<24; j++)
						vertices[vertextindex+j].Color = borderColorInt;

					// BTOP
					vertices[vertextindex].X = rect.X;
					vertices[vertextindex].Y = rect.Y;
					vertextindex++;

					vertices[vertextindex].X = rect.X + rect.Width;
					vertices[vertextindex].Y = rect.Y;
					vertextindex++;

					vertices[vertextindex].X = rect.X;
					vertices[vertextindex].Y = rect.Y + borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X + rect.Width;
					vertices[vertextindex].Y = rect.Y;
					vertextindex++;

					vertices[vertextindex].X = rect.X + rect.Width;
					vertices[vertextindex].Y = rect.Y + borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X;
					vertices[vertextindex].Y = rect.Y + borderWidth;
					vertextindex++;

					// BOTTOM
					vertices[vertextindex].X = rect.X;
					vertices[vertextindex].Y = rect.Y + rect.Height - borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X + rect.Width;
					vertices[vertextindex].Y = rect.Y + rect.Height - borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X;
					vertices[vertextindex].Y = rect.Y + rect.Height;
					vertextindex++;

					vertices[vertextindex].X = rect.X + rect.Width;
					vertices[vertextindex].Y = rect.Y + rect.Height - borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X + rect.Width;
					vertices[vertextindex].Y = rect.Y + rect.Height;
					vertextindex++;

					vertices[vertextindex].X = rect.X;
					vertices[vertextindex].Y = rect.Y + rect.Height;
					vertextindex++;

					// lEFT
					vertices[vertextindex].X = rect.X;
					vertices[vertextindex].Y = rect.Y + borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X + borderWidth;
					vertices[vertextindex].Y = rect.Y + borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X;
					vertices[vertextindex].Y = rect.Y + rect.Height - borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X + borderWidth;
					vertices[vertextindex].Y = rect.Y + borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X + borderWidth;
					vertices[vertextindex].Y = rect.Y + rect.Height - borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X;
					vertices[vertextindex].Y = rect.Y + rect.Height - borderWidth;
					vertextindex++;

					// RIGHT
					vertices[vertextindex].X = rect.X + rect.Width - borderWidth;
					vertices[vertextindex].Y = rect.Y + borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X + rect.Width;
					vertices[vertextindex].Y = rect.Y + borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X + rect.Width - borderWidth;
					vertices[vertextindex].Y = rect.Y + rect.Height - borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X + rect.Width;
					vertices[vertextindex].Y = rect.Y + borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X + rect.Width;
					vertices[vertextindex].Y = rect.Y + rect.Height - borderWidth;
					vertextindex++;

					vertices[vertextindex].X = rect.X + rect.Width - borderWidth;
					vertices[vertextindex].Y = rect.Y + rect.Height - borderWidth;
					vertextindex++;
				}
			}// for...all shapes


			if (m_bFastVerticesSupported)
				drawData.FastPrimitiveVertices = vertices;
			else
				drawData.PrimitiveVertices = ConvertFastVerticesToVertices(vertices);

			return drawData;
		}
		#endregion

		#region MakeShapeListDrawData
		internal DrawDataSlimDX MakeShapeListDrawData(PointFloat[] centerPoints, PointShapeStyle pointShapeStyle)
		{
			DrawDataSlimDX drawData = null;

			if (pointShapeStyle.m_enumShape == Shape.Bitmap)
			{
				drawData = new DrawDataSlimDX();
				drawData.Type = DrawDataType.TexturedTriangleListPrimitives;
				drawData.TextureVertices = TriangulateTexturedRectList(centerPoints, pointShapeStyle);
				drawData.Texture = pointShapeStyle.m_texture;
			}
			else
			{
				DrawDataType drawType = DrawDataType.TriangleListPrimitives;
				FastColored2DVertexSlimDX[] vertices  = null;
				FastColored2DVertexSlimDX[] verticesBorder  = null;
				PointShapeStyle shapeStyleBorder = null;

				if (pointShapeStyle.m_fBorderWidth > 0)
				{
					shapeStyleBorder = new PointShapeStyle(null);
					shapeStyleBorder.m_fHeight = pointShapeStyle.m_fHeight + 2 * pointShapeStyle.m_fBorderWidth;
					shapeStyleBorder.m_fWidth = pointShapeStyle.m_fWidth + 2 * pointShapeStyle.m_fBorderWidth;
					shapeStyleBorder.m_enumGradientFill = GradientFillMarker.Solid;
					shapeStyleBorder.m_color1 = pointShapeStyle.m_colorBorder;
					shapeStyleBorder.m_fAngle = pointShapeStyle.m_fAngle;

				}

				drawData = new DrawDataSlimDX();
				drawData.LineStyle = null;
				drawData.Type = drawType;

				if (pointShapeStyle.m_enumShape == Shape.Rectangle)
				{
					if (shapeStyleBorder != null)
						verticesBorder = TriangulateRectList(centerPoints, shapeStyleBorder);
					vertices = TriangulateRectList(centerPoints, pointShapeStyle);
				}
				else if (pointShapeStyle.m_enumShape == Shape.Circle)
				{
					if (shapeStyleBorder != null)
						verticesBorder = TriangulateCircleList(centerPoints, shapeStyleBorder);
					vertices = TriangulateCircleList(centerPoints, pointShapeStyle);
				}
				else if (pointShapeStyle.m_enumShape == Shape.Cross)
				{
					vertices = TriangulateCrossList(centerPoints, pointShapeStyle);
				}
				else if (pointShapeStyle.m_enumShape == Shape.CrossAim)
				{
					vertices = TriangulateCrossAimList(centerPoints, pointShapeStyle);
				}
				else if (pointShapeStyle.m_enumShape == Shape.Triangle)
				{
					if (shapeStyleBorder != null)
						verticesBorder = TriangulateTriangleList(centerPoints, shapeStyleBorder);
					vertices = TriangulateTriangleList(centerPoints, pointShapeStyle);
				}
				else if (pointShapeStyle.m_enumShape == Shape.Flag)
				{
					vertices = TriangulateFlagList(centerPoints, pointShapeStyle);
				}
				else if (pointShapeStyle.m_enumShape == Shape.FlagLightning)
				{
					vertices = TriangulateFlagList(centerPoints, pointShapeStyle);
				}


				if (verticesBorder != null)
				{
					if (m_bFastVerticesSupported)
					{
						drawData.FastPrimitiveVertices = new FastColored2DVertexSlimDX[verticesBorder.Length + vertices.Length];
						verticesBorder.CopyTo(drawData.FastPrimitiveVertices, 0);
						vertices.CopyTo(drawData.FastPrimitiveVertices, verticesBorder.Length );
					}
					else
					{
						drawData.PrimitiveVertices = new Colored2DVertexSlimDX[verticesBorder.Length + vertices.Length];
						ConvertFastVerticesToVertices(verticesBorder).CopyTo(drawData.PrimitiveVertices, 0);
						ConvertFastVerticesToVertices(vertices).CopyTo(drawData.PrimitiveVertices, verticesBorder.Length );
					}
				}
				else
				{
					if (m_bFastVerticesSupported)
						drawData.FastPrimitiveVertices = vertices;
					else
						drawData.PrimitiveVertices = ConvertFastVerticesToVertices(vertices);
				}

			}

			return drawData;
		}
		#endregion

		#region MakeShapeDrawData
		internal DrawDataSlimDX MakeShapeDrawData(PointFloat centerPoint, PointStyle3D pointStyle3D, Color color)
		{
			DrawDataSlimDX drawData = null;

			DrawDataType drawType = DrawDataType.TriangleListPrimitives;
			drawData = new DrawDataSlimDX();
			drawData.LineStyle = null;
			drawData.Type = drawType;

			PointShapeStyle shapeStyle = new PointShapeStyle(null);
			shapeStyle.Angle = 0;
			shapeStyle.m_color1 = color;
			shapeStyle.m_color2 = color;
			shapeStyle.m_color3 = color;
			shapeStyle.m_fWidth = pointStyle3D.m_size.m_fWidth;
			shapeStyle.m_fHeight = pointStyle3D.m_size.m_fHeight;

			if (pointStyle3D.m_shape == PointShape3D.Cone)
			{
				return Make3DBarShape2DDrawData(centerPoint, new SizeFloat(pointStyle3D.m_size.m_fWidth, pointStyle3D.m_size.m_fHeight), BarShape3D.Cone, color);
			}
			else if (pointStyle3D.m_shape == PointShape3D.Cylinder)
			{
				return Make3DBarShape2DDrawData(centerPoint, new SizeFloat(pointStyle3D.m_size.m_fWidth, pointStyle3D.m_size.m_fHeight), BarShape3D.Cylinder, color);
			}
			else if (pointStyle3D.m_shape == PointShape3D.Sphere)
			{
				return Make3DBarShape2DDrawData(centerPoint, new SizeFloat(pointStyle3D.m_size.m_fWidth, pointStyle3D.m_size.m_fHeight), BarShape3D.Ellipsoid, color);
			}
			else if (pointStyle3D.m_shape == PointShape3D.Torus)
			{
				PointFloat[] donutOuterPoints = null;
				RectangleF donutRect = new RectangleF();
				return MakeCircleSectorDrawData(centerPoint, 0, Math.PI*2, 0, 0, pointStyle3D.m_size.m_fWidth/2, color, color, (pointStyle3D.m_size.m_fWidth/5), ref donutOuterPoints, ref donutRect);
			}

			// Box and any other shape
			return Make3DBarShape2DDrawData(centerPoint, new SizeFloat(pointStyle3D.m_size.m_fWidth, pointStyle3D.m_size.m_fHeight), BarShape3D.Simple, color);
		}
		#endregion


	}
} // namespace
