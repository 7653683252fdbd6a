namespace Arction.RenderingEngine9
{
	using System;
	using SharpDX.Multimedia;
#if DIRECTX11_1
	using SharpDX.Direct3D11;
	using SharpDX.DXGI;
	using Device = SharpDX.Direct3D11.Device1;
#else
	using SharpDX.Direct3D9;
#endif

	using SharpDX;

	using Drawing = System.Drawing;
	using Arction.RenderingEngine;
	using Arction.RenderingDefinitions;
	using Arction.DirectXInit;
	using System.ComponentModel.Composition;
	using System.Windows;
	using System.Windows.Threading;
	using System.Windows.Interop;

	public partial class RenderingEngine9 : RenderingEngineBase
	{
		public override DrawData MakeBeveledBoxDrawData3D(float width, float height, float depth, float bevelSize, Vector3 center, ColorRD color)
		{
			int argb = color.ToArgb();
			if (bevelSize < 0)
				bevelSize = 0;
			var left = center.X - width / 2;
			var right = center.X + width / 2;
			var top = center.Y - height / 2;
			var bottom = center.Y + height / 2;
			var near = center.Z - depth / 2;
			var far = center.Z + depth / 2;

			//keep bevel specific size if box is less height/width
			if ((right - left) / 2 < bevelSize)
				bevelSize = (right - left) / 2;
			if ((bottom - top) / 2 < bevelSize)
				bevelSize = (bottom - top) / 2;
			if ((far - near) / 2 < bevelSize)
				bevelSize = (far - near) / 2;

			var insideleft = left + bevelSize;
			var insideright = right - bevelSize;
			var insidetop = top + bevelSize;
			var insidebottom = bottom - bevelSize;
			var insidenear = near + bevelSize;
			var insidefar = far - bevelSize;


			int counter = 0;
			var lineVertices = new VertexPositionNormalColor[3 * 44];
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, top, insidenear, 0f, 0f, 0f, argb); //TOP #1
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, top, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, top, insidenear, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, top, insidefar, 0f, 0f, 0f, argb); //TOP #2
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, top, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, top, insidefar, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, top, insidefar, 0f, 0f, 0f, argb); //TOP CORNERS
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidetop, far, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidetop, insidefar, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, top, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidetop, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidetop, far, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, top, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidetop, near, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidetop, insidenear, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, top, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidetop, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidetop, near, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(left, insidetop, insidenear, 0f, 0f, 0f, argb); //TOP BEVELS
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, top, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidetop, insidefar, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, top, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidetop, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, top, insidenear, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidetop, far, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, top, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidetop, far, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, top, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidetop, far, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, top, insidefar, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(right, insidetop, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, top, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidetop, insidenear, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, top, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidetop, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, top, insidefar, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidetop, near, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, top, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidetop, near, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, top, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidetop, near, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, top, insidenear, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(left, insidebottom, insidefar, 0f, 0f, 0f, argb); //LEFT
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidebottom, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidetop, insidefar, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(left, insidetop, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidetop, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidebottom, insidenear, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidebottom, far, 0f, 0f, 0f, argb); //FAR
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidebottom, far, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidetop, far, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidetop, far, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidetop, far, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidebottom, far, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(right, insidebottom, insidenear, 0f, 0f, 0f, argb); //RIGHT
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidebottom, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidetop, insidenear, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(right, insidetop, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidetop, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidebottom, insidefar, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidebottom, near, 0f, 0f, 0f, argb); //NEAR
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidebottom, near, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidetop, near, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidetop, near, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidetop, near, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidebottom, near, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(left, insidebottom, insidenear, 0f, 0f, 0f, argb); //VERTICAL BEVELS
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidebottom, near, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidetop, insidenear, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidetop, near, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidetop, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidebottom, near, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidebottom, far, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidebottom, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidetop, far, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(left, insidetop, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidetop, far, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidebottom, insidefar, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(right, insidebottom, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidebottom, far, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidetop, insidefar, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidetop, far, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidetop, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidebottom, far, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidebottom, near, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidebottom, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidetop, near, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(right, insidetop, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidetop, near, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidebottom, insidenear, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, bottom, insidefar, 0f, 0f, 0f, argb); //BOTTOM CORNERS
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidebottom, far, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidebottom, insidefar, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, bottom, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidebottom, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidebottom, near, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, bottom, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidebottom, near, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidebottom, insidenear, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, bottom, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidebottom, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidebottom, far, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, bottom, insidenear, 0f, 0f, 0f, argb); //BOTTOM BEVELS
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, bottom, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidebottom, insidenear, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(right, insidebottom, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(right, insidebottom, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, bottom, insidefar, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, bottom, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, bottom, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidebottom, near, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidebottom, near, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidebottom, near, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, bottom, insidenear, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(left, insidebottom, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidebottom, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, bottom, insidenear, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, bottom, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, bottom, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(left, insidebottom, insidefar, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, insidebottom, far, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidebottom, far, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, bottom, insidefar, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, bottom, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, bottom, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, insidebottom, far, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, bottom, insidefar, 0f, 0f, 0f, argb); //BOTTOM
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, bottom, insidefar, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, bottom, insidenear, 0f, 0f, 0f, argb);

			lineVertices[counter++] = new VertexPositionNormalColor(insideright, bottom, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideleft, bottom, insidenear, 0f, 0f, 0f, argb);
			lineVertices[counter++] = new VertexPositionNormalColor(insideright, bottom, insidefar, 0f, 0f, 0f, argb);

			var data = new DrawData3D(this)
			{
				DataType = DrawDataType3D.Triangles,
				Triangles = lineVertices,
			};

			CalculateTriangleNormals(data.Triangles, recalculateNormals: true);

			return data;
		}

		public override DrawData MakePyramidDrawData3D(float width, float height, float depth, Vector3 center, ColorRD color, bool reversed)
		{
			int argb = color.ToArgb();
			var left = center.X - width / 2;
			var right = center.X + width / 2;
			var top = center.Y - height / 2;
			var bottom = center.Y + height / 2;
			var near = center.Z - depth / 2;
			var far = center.Z + depth / 2;
			var peakx = center.X;
			var peakz = center.Z;
			int counter = 0;

			var lineVertices = new VertexPositionNormalColor[18];
			
			if (reversed)
			{
				lineVertices[counter++] = new VertexPositionNormalColor(left, bottom, far, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(right, bottom, far, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(left, bottom, near, 0f, 0f, 0f, argb);
				
				lineVertices[counter++] = new VertexPositionNormalColor(right, bottom, near, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(left, bottom, near, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(right, bottom, far, 0f, 0f, 0f, argb);
				
				lineVertices[counter++] = new VertexPositionNormalColor(peakx, top, peakz, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(right, bottom, near, 0f, 0f, 0f, argb); 
				lineVertices[counter++] = new VertexPositionNormalColor(right, bottom, far, 0f, 0f, 0f, argb);

				lineVertices[counter++] = new VertexPositionNormalColor(peakx, top, peakz, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(left, bottom, near, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(right, bottom, near, 0f, 0f, 0f, argb);
				
				lineVertices[counter++] = new VertexPositionNormalColor(peakx, top, peakz, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(left, bottom, far, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(left, bottom, near, 0f, 0f, 0f, argb);
				
				lineVertices[counter++] = new VertexPositionNormalColor(peakx, top, peakz, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(right, bottom, far, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(left, bottom, far, 0f, 0f, 0f, argb);
			}
			else
			{

				lineVertices[counter++] = new VertexPositionNormalColor(left, top, near, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(right, top, near, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(left, top, far, 0f, 0f, 0f, argb);

				lineVertices[counter++] = new VertexPositionNormalColor(right, top, far, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(left, top, far, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(right, top, near, 0f, 0f, 0f, argb);

				lineVertices[counter++] = new VertexPositionNormalColor(peakx, bottom, peakz, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(right, top, far, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(right, top, near, 0f, 0f, 0f, argb);

				lineVertices[counter++] = new VertexPositionNormalColor(peakx, bottom, peakz, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(right, top, near, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(left, top, near, 0f, 0f, 0f, argb);

				lineVertices[counter++] = new VertexPositionNormalColor(peakx, bottom, peakz, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(left, top, near, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(left, top, far, 0f, 0f, 0f, argb);

				lineVertices[counter++] = new VertexPositionNormalColor(peakx, bottom, peakz, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(left, top, far, 0f, 0f, 0f, argb);
				lineVertices[counter++] = new VertexPositionNormalColor(right, top, far, 0f, 0f, 0f, argb);
			}

			var data = new DrawData3D(this)
			{
				DataType = DrawDataType3D.Triangles,
				Triangles = lineVertices,
			};

			CalculateTriangleNormals(data.Triangles, recalculateNormals: true);

			return data;
		}

		public override DrawData MakePieSliceDrawData3D(float radius, float height, float cornerRadius, int sectorCount, int roundCount, double startAngle, double endAngle, Vector3 center, ColorRD color, out Vector3 vectorCenter, out Vector3 vectorDirectionStart, out Vector3 vectorDirectionEnd)
		{
			int argb = color.ToArgb();

			if (height < cornerRadius / 2)
				cornerRadius = height / 2;

			if (roundCount < 1)
				roundCount = 1;

			var top = center.Y - height / 2;
			var bottom = center.Y + height / 2;
			if ((bottom - top) / 2 < cornerRadius)
				cornerRadius = (bottom - top) / 2;

			float topRound = (float)(top + cornerRadius);
			float bottomRound = (float)(bottom - cornerRadius);

			var centerx = center.X;
			var centerz = center.Z;

			double angleStep = Math.PI / roundCount / 2;
			var verticesLeft = new Vector3[(roundCount + 1) * 2];
			//tringles strip calculations
			float x = 0f, y = 0f;
			int counter = 0;

			var centerTop = new Vector3(0f, top, 0f);

			Vector3 rightPointTop = new Vector3(radius - cornerRadius, topRound, 0f);


			//top end circle
			double angle = Math.PI / 2 * 3;
			for (int r = 0; r < roundCount + 1; r++)
			{
				if (r == roundCount)
					angle = 0;

				x = radius - cornerRadius + (float)(Math.Cos(angle) * cornerRadius);
				y = topRound + (float)(Math.Sin(angle) * cornerRadius);
				verticesLeft[counter++] = new Vector3(x, y, 0f);
				angle += angleStep;
			}



			//bottom end circle
			topRound = (float)(top + cornerRadius);
			bottomRound = (float)(bottom - cornerRadius);

			var centerBottom = new Vector3(radius - cornerRadius, bottomRound, 0f);

			angle = 0;
			for (int r = 0; r < roundCount + 1; r++)
			{
				if (r == roundCount)
					angle = Math.PI / 2;

				x = radius - cornerRadius + (float)(Math.Cos(angle) * cornerRadius);
				y = bottomRound + (float)(Math.Sin(angle) * cornerRadius);
				verticesLeft[counter++] = new Vector3(x, y, 0f);
				angle += angleStep;
			}

			var bottommostPoint = new Vector3(0f, bottom, 0f);



			double angleS = startAngle;
			Matrix transformM = Matrix.RotationY((float)angleS);

			Vector3[] verticesVectorsLeftS = new Vector3[verticesLeft.Length];
			Vector3.TransformCoordinate(verticesLeft, ref transformM, verticesVectorsLeftS);

			var verticesEnd = new Vector3[] { rightPointTop, centerBottom };
			Vector3[] verticesVectorsEndS = new Vector3[verticesEnd.Length];
			Vector3.TransformCoordinate(verticesEnd, ref transformM, verticesVectorsEndS);

			var transformMEnd = Matrix.RotationY((float)endAngle);
			Vector3[] verticesVectorsEndE = new Vector3[verticesEnd.Length];
			Vector3.TransformCoordinate(verticesEnd, ref transformMEnd, verticesVectorsEndE);

			var transformSectorMStart = Matrix.RotationY((float)(startAngle - Math.PI / 2));
			var vecttrCenterMidAngleStart = new Vector3(center.X + radius / 2, (bottom + top) / 2, 0f);
			Vector3.TransformCoordinate(ref vecttrCenterMidAngleStart, ref transformSectorMStart, out vectorDirectionStart);
			var transformSectorMEnd = Matrix.RotationY((float)(endAngle + Math.PI / 2));
			Vector3.TransformCoordinate(ref vecttrCenterMidAngleStart, ref transformSectorMEnd, out vectorDirectionEnd);



			var transformCenterSectorM = Matrix.RotationY((float)(startAngle + endAngle) / 2);
			var vcM = new Vector3(centerBottom.X / 2, (top + bottom) / 2, 0f);
			Vector3 vc1;
			Vector3.TransformCoordinate(ref vcM, ref transformCenterSectorM, out vc1);
			vectorCenter = vc1; //convert to slice center


			var lineVertices = new VertexPositionNormalColor[(roundCount * 2 * 3 + 12) * 2 + sectorCount * (12 + roundCount * 2 * 6)];//2 circles, 2 center parts, 1 warped middle part
			int lineVerticesCounter = 0;
			int counS = 0;

			for (int r = 0; r < roundCount; r++)
			{
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsEndS[0].X + centerx, verticesVectorsEndS[0].Y, verticesVectorsEndS[0].Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[counS].X + centerx, verticesVectorsLeftS[counS].Y, verticesVectorsLeftS[counS].Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[counS + 1].X + centerx, verticesVectorsLeftS[counS + 1].Y, verticesVectorsLeftS[counS + 1].Z + centerz, 0f, 0f, 0f, argb);
				counS++;
			}
			counS++;
			for (int r = 0; r < roundCount; r++)
			{
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsEndS[1].X + centerx, verticesVectorsEndS[1].Y, verticesVectorsEndS[1].Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[counS].X + centerx, verticesVectorsLeftS[counS].Y, verticesVectorsLeftS[counS].Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[counS + 1].X + centerx, verticesVectorsLeftS[counS + 1].Y, verticesVectorsLeftS[counS + 1].Z + centerz, 0f, 0f, 0f, argb);
				counS++;
			}

			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsEndS[0].X + centerx, verticesVectorsEndS[0].Y, verticesVectorsEndS[0].Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[roundCount].X + centerx, verticesVectorsLeftS[roundCount].Y, verticesVectorsLeftS[roundCount].Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsEndS[1].X + centerx, verticesVectorsEndS[1].Y, verticesVectorsEndS[1].Z + centerz, 0f, 0f, 0f, argb);

			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsEndS[1].X + centerx, verticesVectorsEndS[1].Y, verticesVectorsEndS[1].Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[roundCount].X + centerx, verticesVectorsLeftS[roundCount].Y, verticesVectorsLeftS[roundCount].Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[roundCount + 1].X + centerx, verticesVectorsLeftS[roundCount + 1].Y, verticesVectorsLeftS[roundCount + 1].Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(bottommostPoint.X + centerx, bottommostPoint.Y, bottommostPoint.Z + centerz, 0f, 0f, 0f, argb);

			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(centerTop.X + centerx, centerTop.Y, centerTop.Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[0].X + centerx, verticesVectorsLeftS[0].Y, verticesVectorsLeftS[0].Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(bottommostPoint.X + centerx, bottommostPoint.Y, bottommostPoint.Z + centerz, 0f, 0f, 0f, argb);

			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[0].X + centerx, verticesVectorsLeftS[0].Y, verticesVectorsLeftS[0].Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[verticesVectorsLeftS.Length - 1].X + centerx, verticesVectorsLeftS[verticesVectorsLeftS.Length - 1].Y, verticesVectorsLeftS[verticesVectorsLeftS.Length - 1].Z + centerz, 0f, 0f, 0f, argb);




			double angletest = (endAngle - startAngle) / sectorCount;

			for (int s = 0; s < sectorCount; s++)
			{
				if (s == sectorCount - 1)
					angleS = endAngle - angletest;

				transformM = Matrix.RotationY((float)(angleS + angletest));
				var verticesVectorsSectE = new Vector3[verticesLeft.Length];
				Vector3.TransformCoordinate(verticesLeft, ref transformM, verticesVectorsSectE);

				int restorecounS = 0;

				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(centerTop.X + centerx, centerTop.Y, centerTop.Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsSectE[restorecounS].X + centerx, verticesVectorsSectE[restorecounS].Y, verticesVectorsSectE[restorecounS].Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[restorecounS].X + centerx, verticesVectorsLeftS[restorecounS].Y, verticesVectorsLeftS[restorecounS].Z + centerz, 0f, 0f, 0f, argb);
				for (int r = 0; r < roundCount; r++)
				{
					lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[restorecounS].X + centerx, verticesVectorsLeftS[restorecounS].Y, verticesVectorsLeftS[restorecounS].Z + centerz, 0f, 0f, 0f, argb);
					lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsSectE[restorecounS].X + centerx, verticesVectorsSectE[restorecounS].Y, verticesVectorsSectE[restorecounS].Z + centerz, 0f, 0f, 0f, argb);
					lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[restorecounS + 1].X + centerx, verticesVectorsLeftS[restorecounS + 1].Y, verticesVectorsLeftS[restorecounS + 1].Z + centerz, 0f, 0f, 0f, argb);

					lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[restorecounS + 1].X + centerx, verticesVectorsLeftS[restorecounS + 1].Y, verticesVectorsLeftS[restorecounS + 1].Z + centerz, 0f, 0f, 0f, argb);
					lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsSectE[restorecounS].X + centerx, verticesVectorsSectE[restorecounS].Y, verticesVectorsSectE[restorecounS].Z + centerz, 0f, 0f, 0f, argb);
					lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsSectE[restorecounS + 1].X + centerx, verticesVectorsSectE[restorecounS + 1].Y, verticesVectorsSectE[restorecounS + 1].Z + centerz, 0f, 0f, 0f, argb);
					restorecounS++;
				}
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[restorecounS].X + centerx, verticesVectorsLeftS[restorecounS].Y, verticesVectorsLeftS[restorecounS].Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsSectE[restorecounS].X + centerx, verticesVectorsSectE[restorecounS].Y, verticesVectorsSectE[restorecounS].Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[restorecounS + 1].X + centerx, verticesVectorsLeftS[restorecounS + 1].Y, verticesVectorsLeftS[restorecounS + 1].Z + centerz, 0f, 0f, 0f, argb);

				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[restorecounS + 1].X + centerx, verticesVectorsLeftS[restorecounS + 1].Y, verticesVectorsLeftS[restorecounS + 1].Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsSectE[restorecounS].X + centerx, verticesVectorsSectE[restorecounS].Y, verticesVectorsSectE[restorecounS].Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsSectE[restorecounS + 1].X + centerx, verticesVectorsSectE[restorecounS + 1].Y, verticesVectorsSectE[restorecounS + 1].Z + centerz, 0f, 0f, 0f, argb);

				for (int r = 0; r < roundCount; r++)
				{
					restorecounS++;
					lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[restorecounS].X + centerx, verticesVectorsLeftS[restorecounS].Y, verticesVectorsLeftS[restorecounS].Z + centerz, 0f, 0f, 0f, argb);
					lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsSectE[restorecounS].X + centerx, verticesVectorsSectE[restorecounS].Y, verticesVectorsSectE[restorecounS].Z + centerz, 0f, 0f, 0f, argb);
					lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[restorecounS + 1].X + centerx, verticesVectorsLeftS[restorecounS + 1].Y, verticesVectorsLeftS[restorecounS + 1].Z + centerz, 0f, 0f, 0f, argb);

					lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[restorecounS + 1].X + centerx, verticesVectorsLeftS[restorecounS + 1].Y, verticesVectorsLeftS[restorecounS + 1].Z + centerz, 0f, 0f, 0f, argb);
					lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsSectE[restorecounS].X + centerx, verticesVectorsSectE[restorecounS].Y, verticesVectorsSectE[restorecounS].Z + centerz, 0f, 0f, 0f, argb);
					lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsSectE[restorecounS + 1].X + centerx, verticesVectorsSectE[restorecounS + 1].Y, verticesVectorsSectE[restorecounS + 1].Z + centerz, 0f, 0f, 0f, argb);
				}
				restorecounS++;

				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(bottommostPoint.X + centerx, bottommostPoint.Y, bottommostPoint.Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[restorecounS].X + centerx, verticesVectorsLeftS[restorecounS].Y, verticesVectorsLeftS[restorecounS].Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsSectE[restorecounS].X + centerx, verticesVectorsSectE[restorecounS].Y, verticesVectorsSectE[restorecounS].Z + centerz, 0f, 0f, 0f, argb);

				verticesVectorsLeftS = verticesVectorsSectE;
				angleS += angletest;
			}

			counS = 0;

			for (int r = 0; r < roundCount; r++)
			{
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsEndE[0].X + centerx, verticesVectorsEndE[0].Y, verticesVectorsEndE[0].Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[counS + 1].X + centerx, verticesVectorsLeftS[counS + 1].Y, verticesVectorsLeftS[counS + 1].Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[counS].X + centerx, verticesVectorsLeftS[counS].Y, verticesVectorsLeftS[counS].Z + centerz, 0f, 0f, 0f, argb);
				counS++;
			}
			counS++;
			for (int r = 0; r < roundCount; r++)
			{
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsEndE[1].X + centerx, verticesVectorsEndE[1].Y, verticesVectorsEndE[1].Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[counS + 1].X + centerx, verticesVectorsLeftS[counS + 1].Y, verticesVectorsLeftS[counS + 1].Z + centerz, 0f, 0f, 0f, argb);
				lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[counS].X + centerx, verticesVectorsLeftS[counS].Y, verticesVectorsLeftS[counS].Z + centerz, 0f, 0f, 0f, argb);
				counS++;
			}


			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsEndE[0].X + centerx, verticesVectorsEndE[0].Y, verticesVectorsEndE[0].Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsEndE[1].X + centerx, verticesVectorsEndE[1].Y, verticesVectorsEndE[1].Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[roundCount].X + centerx, verticesVectorsLeftS[roundCount].Y, verticesVectorsLeftS[roundCount].Z + centerz, 0f, 0f, 0f, argb);

			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsEndE[1].X + centerx, verticesVectorsEndE[1].Y, verticesVectorsEndE[1].Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[roundCount + 1].X + centerx, verticesVectorsLeftS[roundCount + 1].Y, verticesVectorsLeftS[roundCount + 1].Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[roundCount].X + centerx, verticesVectorsLeftS[roundCount].Y, verticesVectorsLeftS[roundCount].Z + centerz, 0f, 0f, 0f, argb);



			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(bottommostPoint.X + centerx, bottommostPoint.Y, bottommostPoint.Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[0].X + centerx, verticesVectorsLeftS[0].Y, verticesVectorsLeftS[0].Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(centerTop.X + centerx, centerTop.Y, centerTop.Z + centerz, 0f, 0f, 0f, argb);

			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(bottommostPoint.X + centerx, bottommostPoint.Y, bottommostPoint.Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[verticesVectorsLeftS.Length - 1].X + centerx, verticesVectorsLeftS[verticesVectorsLeftS.Length - 1].Y, verticesVectorsLeftS[verticesVectorsLeftS.Length - 1].Z + centerz, 0f, 0f, 0f, argb);
			lineVertices[lineVerticesCounter++] = new VertexPositionNormalColor(verticesVectorsLeftS[0].X + centerx, verticesVectorsLeftS[0].Y, verticesVectorsLeftS[0].Z + centerz, 0f, 0f, 0f, argb);

			var data = new DrawData3D(this)
			{
				DataType = DrawDataType3D.Triangles,
				Triangles = lineVertices,
			};

			CalculateTriangleNormals(data.Triangles, recalculateNormals: true);

			return data;
		}



	}
}
