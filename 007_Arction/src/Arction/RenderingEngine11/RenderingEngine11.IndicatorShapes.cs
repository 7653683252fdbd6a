using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Timers;
using System.Windows.Threading;
using System.Runtime;
using System.Resources;
using SharpDX.Direct3D11;
using SharpDX;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using System.ComponentModel.Composition;

namespace Arction.RenderingEngine11
{
    /// <summary>
    /// Directx 11 rendering engine implementation.
    /// </summary>
	public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
	{
		#region Indicator shape creation

		/// <summary>
		/// Create triangle list indicator shape
		/// </summary>
		/// <param name="position">Position of shape</param>
		/// <param name="texture">Texture parameter</param>
		/// <param name="textureRedirected">If redirection for texture is used</param>
		/// <param name="width">Width of shape</param>
		/// <param name="height">Height of shape</param>
		/// <param name="outlineThickness">Outline thickness</param>
		/// <param name="rotationAngle">Rotation angle of shape</param>
		/// <param name="color">Color of shape</param>
		/// <param name="outlineColor">Outline color of shape (if frame is used)</param>
		/// <param name="gradientFillPoint">
		/// GradientFillPoint. Important when indicator is not used as rectangle or rounded 
		/// rectangle or some other shape on which gradient fill is applied. 
		/// If shape uses gradient fill we need additional points on shape outline so that 
		/// we could add gradient colors from color to outlineColor. 
		/// GradientFillPoint parameter tells if color will appear in some place specified with 
		/// gradientDirection (in direction) or opposite direction. 
		/// </param>
		/// <param name="gradientDirection">See gradientFillPoint explanation.</param>
		private tgkxs[] drhni(Arction.RenderingDefinitions.PointFloat position, Arction.RenderingEngine.TextureUVBase texture,
			bool textureRedirected, float width, float height, float outlineThickness, float rotationAngle, int color, int outlineColor,
			Arction.RenderingDefinitions.GradientFillPoint gradientFillPoint, Arction.RenderingDefinitions.Direction gradientDirection)
		{
			// Method builds a rectangle as a triangle list. With no rotation and one side exactly
			// 1, it returns six vertices (two triangles) directly; otherwise it takes the four
			// transformed corners through drhnh.
			int n = 0;
			tgkxs[] vertices = null;
			// The shortcut needs an exact zero angle, because a rotated 1-pixel bar cannot be laid
			// out axis-aligned.
			if (rotationAngle == 0)
			{
				// Only exact float equality with 1 takes the shortcut; a width of 1.0001 goes
				// through the general path.
				if (height == 1 || width == 1)
				{
					// Two triangles: 0-1-2 and 3-4-5, sharing the diagonal from (right, top) to
					// (left, bottom).
					vertices = new tgkxs[6];
					// When both sides are 1, the horizontal branch wins, giving a 1x1 square
					// starting at position.Y.
					if (height == 1)
					{
						// The bar is centred on X but runs from position.Y to position.Y + 1, not
						// centred on Y. Example: width 10 at (50, 20) spans X 45..55 and Y 20..21.
						float halfWidth = width / 2.0f;
						vertices[0].ilawj = position.X - halfWidth;
						vertices[0].ilawk = position.Y;

						vertices[1].ilawj = position.X + halfWidth;
						vertices[1].ilawk = position.Y;

						vertices[2].ilawj = position.X - halfWidth;
						vertices[2].ilawk = position.Y + 1;

						vertices[3].ilawj = position.X + halfWidth;
						vertices[3].ilawk = position.Y;

						vertices[4].ilawj = position.X + halfWidth;
						vertices[4].ilawk = position.Y + 1;

						vertices[5].ilawj = position.X - halfWidth;
						vertices[5].ilawk = position.Y + 1;

						// Any other fill mode paints all six vertices with color.
						if (gradientFillPoint == Arction.RenderingDefinitions.GradientFillPoint.Width_Fixed_colors)
						{
							switch (gradientDirection)
							{
								case Arction.RenderingDefinitions.Direction.Down:
								case Arction.RenderingDefinitions.Direction.Left:
								case Arction.RenderingDefinitions.Direction.UpDown:
								case Arction.RenderingDefinitions.Direction.LeftRight:
									vertices[0].ilawl = color;
									vertices[1].ilawl = color;
									vertices[2].ilawl = color;
									vertices[3].ilawl = color;
									vertices[4].ilawl = color;
									vertices[5].ilawl = color;
									break;

								// Left-side vertices (0, 2, 5) take outlineColor and right-side
								// vertices take color, so the colour blends along the bar's
								// length.
								case Arction.RenderingDefinitions.Direction.Up:
									vertices[0].ilawl = outlineColor;
									vertices[1].ilawl = color;
									vertices[2].ilawl = outlineColor;
									vertices[3].ilawl = color;
									vertices[4].ilawl = color;
									vertices[5].ilawl = outlineColor;
									break;

								// This is the mirror of Up: color on the left end and outlineColor
								// on the right end.
								case Arction.RenderingDefinitions.Direction.Right:
								case Arction.RenderingDefinitions.Direction.None:
									vertices[0].ilawl = color;
									vertices[1].ilawl = outlineColor;
									vertices[2].ilawl = color;
									vertices[3].ilawl = outlineColor;
									vertices[4].ilawl = outlineColor;
									vertices[5].ilawl = color;
									break;
							}
						}
						else
						{
							for (int i = 0; i < vertices.Length; i++)
							{
								vertices[i].ilawl = color;
							}
						}
					}
					else
					{
						// Vertical bar: centred on Y, one unit wide from position.X to position.X
						// + 1.
						float halfHeight = height / 2.0f;
						vertices[0].ilawj = position.X;
						vertices[0].ilawk = position.Y - halfHeight;

						vertices[1].ilawj = position.X + 1;
						vertices[1].ilawk = position.Y - halfHeight;

						vertices[2].ilawj = position.X;
						vertices[2].ilawk = position.Y + halfHeight;

						vertices[3].ilawj = position.X + 1;
						vertices[3].ilawk = position.Y - halfHeight;

						vertices[4].ilawj = position.X + 1;
						vertices[4].ilawk = position.Y + halfHeight;

						vertices[5].ilawj = position.X;
						vertices[5].ilawk = position.Y + halfHeight;

						if (gradientFillPoint == Arction.RenderingDefinitions.GradientFillPoint.Width_Fixed_colors)
						{
							switch (gradientDirection)
							{
								case Arction.RenderingDefinitions.Direction.Down:
								case Arction.RenderingDefinitions.Direction.None:
								case Arction.RenderingDefinitions.Direction.Right:
								case Arction.RenderingDefinitions.Direction.Up:
									vertices[0].ilawl = color;
									vertices[1].ilawl = color;
									vertices[2].ilawl = color;
									vertices[3].ilawl = color;
									vertices[4].ilawl = color;
									vertices[5].ilawl = color;
									break;

								// Top vertices 0, 1, 3 take outlineColor and bottom vertices take
								// color.
								case Arction.RenderingDefinitions.Direction.Left:
									vertices[0].ilawl = outlineColor;
									vertices[1].ilawl = outlineColor;
									vertices[2].ilawl = color;
									vertices[3].ilawl = outlineColor;
									vertices[4].ilawl = color;
									vertices[5].ilawl = color;
									break;

								// Mirror of Left: color on top and outlineColor at the bottom.
								case Arction.RenderingDefinitions.Direction.UpDown:
								case Arction.RenderingDefinitions.Direction.LeftRight:
									vertices[0].ilawl = color;
									vertices[1].ilawl = color;
									vertices[2].ilawl = outlineColor;
									vertices[3].ilawl = color;
									vertices[4].ilawl = outlineColor;
									vertices[5].ilawl = outlineColor;
									break;
							}
						}
						else
						{
							for (int i = 0; i < vertices.Length; i++)
							{
								vertices[i].ilawl = color;
							}
						}
					}

					return vertices;
				}
			}

			// General path: a unit square from -1 to 1 is scaled by half the size and then
			// rotated, so the corners land at +-width/2 and +-height/2 about the centre.
			n = 4;

			float extent = 1;
			SharpDX.Matrix scaling = SharpDX.Matrix.Scaling(width / 2.0f, height / 2.0f, 0);
			// Negating the angle turns it the other way round from SharpDX's RotationZ. The angle
			// is given in degrees.
			SharpDX.Matrix rotation = SharpDX.Matrix.RotationZ(-rotationAngle * ((float)Math.PI) / 180);

			SharpDX.Vector2[] points = new SharpDX.Vector2[n];
			points[0].X = extent;						//Pass points clockwise
			points[0].Y = -extent;
			points[1].X = extent;
			points[1].Y = extent;
			points[2].X = -extent;
			points[2].Y = extent;
			points[3].X = -extent;
			points[3].Y = -extent;

			for (int i = 0; i < n; i++)
			{
				// Scaling comes before rotation, so width and height follow the shape's own axes.
				// Example: width 10, height 4, angle 90 gives a shape 4 wide and 10 tall.
				points[i] = SharpDX.Vector2.TransformCoordinate(points[i], scaling * rotation);
			}

			return drhnh(position, color, outlineColor, gradientFillPoint, gradientDirection, points);
		}

		/// <summary>
		/// Create triangle list for ellipse ring
		/// </summary>
		/// <param name="position">Position of ellipse</param>
		/// <param name="width">Inner width of ellipse</param>
		/// <param name="height">Inner height of ellipse</param>
		/// <param name="outerWidth">Outer width of ellipse</param>
		/// <param name="outerHeight">Outer height of ellipse</param>
		/// <param name="rotationAngle">Rotation angle</param>
		/// <param name="color">Color</param>
		/// <param name="innerPoints">Points of inner side</param>
		private tgkxs[] drhnj(Arction.RenderingDefinitions.PointFloat position, float width, float height,
			float outerWidth, float outerHeight, float rotationAngle, int color, out SharpDX.Vector2[] innerPoints)
		{
			//Circle triangle will have "sides"
			int n = (4 + 2 * (int)Math.Sqrt((double)(outerHeight + outerWidth)));

			// Method builds an ellipse ring from n quads between the inner and outer ellipse, two
			// triangles each. It returns 6n vertices and also gives back the inner points. The
			// segment count grows with the square root of size. Example: outerWidth 20,
			// outerHeight 16 gives sqrt(36) = 6, so n = 4 + 12 = 16.
			int vertexColor = color;

			tgkxs[] vertices = null;

			SharpDX.Vector2 unit = new SharpDX.Vector2(1f, 0);
			SharpDX.Matrix innerScaling = SharpDX.Matrix.Scaling(width / 2.0f, height / 2.0f, 0.0f);
			SharpDX.Matrix outerScaling = SharpDX.Matrix.Scaling(outerWidth / 2.0f, outerHeight / 2.0f, 0.0f);
			SharpDX.Matrix stepRotation = SharpDX.Matrix.Identity;
			SharpDX.Matrix rotation = SharpDX.Matrix.RotationZ(-rotationAngle * ((float)Math.PI) / 180);

			SharpDX.Vector2[] outer = new SharpDX.Vector2[n];		//Points for outer side
			SharpDX.Vector2[] inner = new SharpDX.Vector2[n];		//Points for inner side

			for (int i = 0; i < n; i++)
			{
				// stepRotation is applied before scaling, so the points are spaced evenly by angle
				// on the unit circle before they are stretched into an ellipse.
				inner[i] = SharpDX.Vector2.TransformCoordinate(unit, stepRotation * innerScaling * rotation);
				outer[i] = SharpDX.Vector2.TransformCoordinate(unit, stepRotation * outerScaling * rotation);
				// Identity is used for the first point, so point i sits at angle 2*pi*i/n; the
				// update prepares the next step.
				stepRotation = SharpDX.Matrix.RotationZ((i + 1) * 2f * ((float)Math.PI) / n);
			}

			// Inner points are handed back so the caller can fill the inside or reuse the edge.
			innerPoints = inner;

			vertices = new tgkxs[n * 3 * 2];

			int index = 0;

			for (int j = 0; j < n; j++)
			{
				int k = j + 1;

				//If last point pick first one
				if (j == n - 1)
				{
					k = 0;
				}

				vertices[index].ilawj = position.X + inner[j].X;
				vertices[index].ilawk = position.Y + inner[j].Y;
				vertices[index].ilawl = vertexColor;
				index++;

				vertices[index].ilawj = position.X + outer[j].X;
				vertices[index].ilawk = position.Y + outer[j].Y;
				vertices[index].ilawl = vertexColor;
				index++;

				vertices[index].ilawj = position.X + inner[k].X;
				vertices[index].ilawk = position.Y + inner[k].Y;
				vertices[index].ilawl = vertexColor;
				index++;

				vertices[index].ilawj = position.X + outer[j].X;
				vertices[index].ilawk = position.Y + outer[j].Y;
				vertices[index].ilawl = vertexColor;
				index++;

				vertices[index].ilawj = position.X + outer[k].X;
				vertices[index].ilawk = position.Y + outer[k].Y;
				vertices[index].ilawl = vertexColor;
				index++;

				vertices[index].ilawj = position.X + inner[k].X;
				vertices[index].ilawk = position.Y + inner[k].Y;
				vertices[index].ilawl = vertexColor;
				index++;
			}

			return vertices;
		}

		/// <summary>
		/// Create ribbon triangle list
		/// </summary>
		/// <param name="position">Position</param>
		/// <param name="texture">Texture parameter</param>
		/// <param name="textureRedirected">If redirection for texture is used</param>
		/// <param name="width">Width of ribbon</param>
		/// <param name="height">Height of ribbon</param>
		/// <param name="rotationAngle">Rotation angle</param>
		/// <param name="outlineThickness">Outline thickness</param>
		/// <param name="color">Color</param>
		/// <param name="outlineColor">Outline color</param>
		/// <param name="gradientFillPoint">
		/// GradientFillPoint. Important when indicator is not used as rectangle or rounded 
		/// rectangle or some other shape on which gradient fill is applied. 
		/// If shape uses gradient fill we need additional points on shape outline so that 
		/// we could add gradient colors from color to outlineColor. 
		/// </param>
		private tgkxs[] drhnk(Arction.RenderingDefinitions.PointFloat position, Arction.RenderingEngine.TextureUVBase texture,
			bool textureRedirected, float width, float height, float rotationAngle, float outlineThickness,
			int color, int outlineColor, 
			Arction.RenderingDefinitions.GradientFillPoint gradientFillPoint)

		{
			// Method builds a filled ellipse ("ribbon") as a fan of n triangles around position,
			// giving 3n vertices. The centre takes color and the rim takes outlineColor unless the
			// mode is Height_Fixed_colors, which makes it a solid fill.
			int n = (4 + 2 * (int)Math.Sqrt((double)(height + width)));

			int centerColor = color;
			int edgeColor = outlineColor;
			if (gradientFillPoint == Arction.RenderingDefinitions.GradientFillPoint.Height_Fixed_colors)
			{
				edgeColor = centerColor;
			}

			tgkxs[] vertices = new tgkxs[n * 3];

			int i = 0;

			float pi = (float)Math.PI;

			// The rim starts at angle -pi, the point (-width/2, 0). The loop then walks the angle
			// up toward pi.
			float startSine = 0f;

			float x = -1 * width / 2.0f;
			float y = startSine * height / 2.0f;

			// This loop emits n-1 triangles; the closing triangle after it reuses the last rim
			// point and the first one.
			for (int j = 0; j < n - 1; j++)
			{
				float angle;
				float sine;

				vertices[i].ilawj = position.X;
				vertices[i].ilawk = position.Y;
				vertices[i].ilawl = centerColor;
				i++;

				vertices[i].ilawj = position.X + x;
				vertices[i].ilawk = position.Y + y;
				vertices[i].ilawl = edgeColor;
				i++;
	
				// The angle runs from -pi + 2pi/n up to +pi - 2pi/n, staying inside [-pi, pi]
				// where the series below stay accurate.
				angle = ((j + 1) * 2f * pi / (n) - pi);

				// This is a Taylor series of sin up to the x^11 term. Its error at |angle| = pi is
				// about 6e-4, which is small enough for marker sizes.
				sine = angle - angle * angle * angle / 6 + angle * angle * angle * angle * angle / 120 - angle * angle * angle * angle * angle * angle * angle / 5040 + angle * angle * angle * angle * angle * angle * angle * angle * angle / 362880 - angle * angle * angle * angle * angle * angle * angle * angle * angle * angle * angle / 39916800;

				// This is the Taylor series of cos up to the x^10 term, scaled to the half width.
				// At angle = pi it gives about -1.0004 rather than -1.
				x = (1 - angle * angle * 1 / 2 + angle * angle * angle * angle / 24 -
					angle * angle * angle * angle * angle * angle / 720 +
					angle * angle * angle * angle * angle * angle * angle * angle / 40320 -
					angle * angle * angle * angle * angle * angle * angle * angle * angle * angle / 3628800) * width / 2;
				y = sine * height / 2;

				vertices[i].ilawj = position.X + x;
				vertices[i].ilawk = position.Y + y;
				vertices[i].ilawl = edgeColor;
				i++;
			}

			vertices[i].ilawj = position.X;
			vertices[i].ilawk = position.Y;
			vertices[i].ilawl = centerColor;
			i++;

			// vertices[i - 2] is the last rim point written by the loop. The fan is closed back to
			// vertices[1], the first rim point, so the rim has no gap.
			vertices[i].ilawj = vertices[i - 2].ilawj;
			vertices[i].ilawk = vertices[i - 2].ilawk;
			vertices[i].ilawl = edgeColor;
			i++;

			vertices[i].ilawj = vertices[1].ilawj;
			vertices[i].ilawk = vertices[1].ilawk;
			vertices[i].ilawl = edgeColor;

			return vertices;
		}

		/// <summary>
		/// Create plus shape
		/// </summary>
		/// <param name="position">Position of plus shape</param>
		/// <param name="width">Width of plus shape</param>
		/// <param name="height">Height of plus shape</param>
		/// <param name="borderThickness">Border thickness</param>
		/// <param name="rotationAngle">Rotation angle</param>
		/// <param name="color">Color</param>
		/// <param name="gradientColor">Color of outer points when gradient fill is used</param>
		/// <param name="borderColor">Border color</param>
		/// <param name="gradientFillPoint">
		/// GradientFillPoint. Important when indicator is not used as rectangle or rounded 
		/// rectangle or some other shape on which gradient fill is applied. 
		/// If shape uses gradient fill we need additional points on shape outline so that 
		/// we could add gradient colors from color to gradientColor. 
		/// </param>
		/// <param name="thickness">Thickness of plus arms</param>
		private tgkxs[] drhnl(Arction.RenderingDefinitions.PointFloat position, float width, float height,
			float borderThickness, float rotationAngle, int color, int gradientColor, int borderColor, Arction.RenderingDefinitions.GradientFillPoint gradientFillPoint, float thickness)
		{
			//Plus width
			float halfThickness = thickness / 2.0f;
			//Height
			float halfHeight = height / 2.0f;
			// Method builds a plus sign as a 12-point outline fanned from the centre, giving 12
			// triangles. When borderThickness > 0 it adds 24 border triangles, drawn first so the
			// fill is drawn over them.
			float halfWidth = width / 2.0f;

			int centerColor = color;
			int edgeColor = gradientColor;
			if (gradientFillPoint == Arction.RenderingDefinitions.GradientFillPoint.Height_Fixed_colors)
			{
				edgeColor = centerColor;
			}

			bool hasBorder = borderThickness > 0;

			int borderVertexColor = borderColor;

			float border = borderThickness;

			tgkxs[] vertices = null;

			int n = 12;

			// The outline points go round the plus in order, starting at the inner corner of the
			// top arm. This order is what lets the fan and the border strip pair points[i] with
			// borderPoints[i].
			SharpDX.Vector2[] points = new SharpDX.Vector2[n];
			points[0].X = -halfThickness;
			points[0].Y = -halfThickness;

			points[1].X = -halfThickness;
			points[1].Y = -halfHeight;

			points[2].X = halfThickness;
			points[2].Y = -halfHeight;

			points[3].X = halfThickness;
			points[3].Y = -halfThickness;

			points[4].X = halfWidth;
			points[4].Y = -halfThickness;

			points[5].X = halfWidth;
			points[5].Y = halfThickness;

			points[6].X = halfThickness;
			points[6].Y = halfThickness;

			points[7].X = halfThickness;
			points[7].Y = halfHeight;

			points[8].X = -halfThickness;
			points[8].Y = halfHeight;

			points[9].X = -halfThickness;
			points[9].Y = halfThickness;

			points[10].X = -halfWidth;
			points[10].Y = halfThickness;

			points[11].X = -halfWidth;
			points[11].Y = -halfThickness;

			// Here only rotation is applied; width, height and thickness are used in pixel units
			// directly.
			SharpDX.Matrix rotation = SharpDX.Matrix.RotationZ(-rotationAngle * ((float)Math.PI) / 180);
			for (int i = 0; i < n; i++)
			{
				points[i] = SharpDX.Vector2.TransformCoordinate(points[i], rotation);
			}

			SharpDX.Vector2[] borderPoints = null;
			int borderPointCount = n;

			// The border offsets every coordinate outward by border. This widens the arm thickness
			// by 2*border and extends the ends of the arms.
			if (hasBorder)
			{
				//If border is needed we have shape with outline and must find points and 
				//assign border thickness to it
				float outerHalfThickness = halfThickness + border;
				float outerHalfWidth = halfWidth + border;
				float outerHalfHeight = halfHeight + border;

				borderPoints = new SharpDX.Vector2[borderPointCount];
				borderPoints[0].X = -outerHalfThickness;
				borderPoints[0].Y = -outerHalfThickness;

				borderPoints[1].X = -outerHalfThickness;
				borderPoints[1].Y = -outerHalfHeight;

				borderPoints[2].X = outerHalfThickness;
				borderPoints[2].Y = -outerHalfHeight;

				borderPoints[3].X = outerHalfThickness;
				borderPoints[3].Y = -outerHalfThickness;

				borderPoints[4].X = outerHalfWidth;
				borderPoints[4].Y = -outerHalfThickness;

				borderPoints[5].X = outerHalfWidth;
				borderPoints[5].Y = outerHalfThickness;

				borderPoints[6].X = outerHalfThickness;
				borderPoints[6].Y = outerHalfThickness;

				borderPoints[7].X = outerHalfThickness;
				borderPoints[7].Y = outerHalfHeight;

				borderPoints[8].X = -outerHalfThickness;
				borderPoints[8].Y = outerHalfHeight;

				borderPoints[9].X = -outerHalfThickness;
				borderPoints[9].Y = outerHalfThickness;

				borderPoints[10].X = -outerHalfWidth;
				borderPoints[10].Y = outerHalfThickness;

				borderPoints[11].X = -outerHalfWidth;
				borderPoints[11].Y = -outerHalfThickness;

				for (int i = 0; i < borderPointCount; i++)
				{
					borderPoints[i] = SharpDX.Vector2.TransformCoordinate(borderPoints[i], rotation);
				}
			}

			int fillTriangleCount = n;
			int borderTriangleCount = 0;
			if (hasBorder)
			{
				// There are 12 outline edges with a quad (2 triangles) each, giving 24 triangles
				// and 72 vertices. These must match borderTriangles.Length.
				borderTriangleCount = 24;
			}

			vertices = new tgkxs[(fillTriangleCount + borderTriangleCount) * 3];
			int index = 0;
			if (hasBorder)
			{
				//Shape with border
				SharpDX.Vector2[] borderTriangles = new SharpDX.Vector2[] 
					{ 
						borderPoints[1], borderPoints[2], points[2],	borderPoints[1], points[2], points[1], 
						borderPoints[2], borderPoints[3], points[2], 	points[2], borderPoints[3], points[3],  
						borderPoints[3], borderPoints[4], points[4], 	borderPoints[3], points[4], points[3],  
						borderPoints[4], borderPoints[5], points[4],	points[4], borderPoints[5], points[5],  
						points[5], borderPoints[5], borderPoints[6], 	points[6], points[5], borderPoints[6], 
						borderPoints[6], borderPoints[7], points[7],	points[6], borderPoints[6], points[7], 
						points[8], borderPoints[7], borderPoints[8],	points[8], points[7], borderPoints[7], 
						borderPoints[9], points[8], borderPoints[8],	points[9], points[8], borderPoints[9], 
						points[10], borderPoints[9], borderPoints[10], points[10], points[9], borderPoints[9], 
						borderPoints[11], points[10], borderPoints[10], borderPoints[11], points[11], points[10], 
						borderPoints[11], borderPoints[0], points[11], borderPoints[0], points[0], points[11], 
						borderPoints[1], points[1], borderPoints[0],	points[1], points[0], borderPoints[0] 
					};

				int borderVertexCount = 72;
				for (int i = 0; i < borderVertexCount; i++)
				{
					vertices[index].ilawj = position.X + borderTriangles[i].X;
					vertices[index].ilawk = position.Y + borderTriangles[i].Y;
					vertices[index].ilawl = borderVertexColor;
					index++;
				}
			}
			// The fan from the centre covers the concave plus correctly, because every edge can be
			// seen from the centre.
			for (int i = 0; i < fillTriangleCount; i++)
			{
				vertices[index].ilawj = position.X;
				vertices[index].ilawk = position.Y;
				vertices[index].ilawl = centerColor;
				index++;

				vertices[index].ilawj = position.X + points[i].X;
				vertices[index].ilawk = position.Y + points[i].Y;
				vertices[index].ilawl = edgeColor;
				index++;

				int next = i + 1;

				if (i == n - 1)
				{
					next = 0;
				}
				vertices[index].ilawj = position.X + points[next].X;
				vertices[index].ilawk = position.Y + points[next].Y;
				vertices[index].ilawl = edgeColor;
				index++;
			}

			return vertices;
		}

		/// <summary>
		/// Star shape creation
		/// </summary>
		/// <param name="position">Position of star</param>
		/// <param name="shape">Star specification</param>
		/// <param name="textureRedirected">If redirection for texture is used</param>
		/// <param name="width">Width of star</param>
		/// <param name="height">Height of star</param>
		/// <param name="borderThickness">Border thickness</param>
		/// <param name="borderColor">Border color</param>
		/// <param name="rotationAngle">Rotation angle</param>
		/// <param name="color">Color</param>
		/// <param name="gradientColor">Color of spike tips when gradient fill is used</param>
		/// <param name="gradientFillPoint">
		/// GradientFillPoint. Important when indicator is not used as rectangle or rounded 
		/// rectangle or some other shape on which gradient fill is applied. 
		/// If shape uses gradient fill we need additional points on shape outline so that 
		/// we could add gradient colors from color to gradientColor. 
		/// </param>
		private tgkxs[] drhnm(Arction.RenderingDefinitions.PointFloat position, Arction.RenderingDefinitions.Shape shape,
			bool textureRedirected, float width, float height, float borderThickness, int borderColor,
			float rotationAngle, int color, int gradientColor,
			Arction.RenderingDefinitions.GradientFillPoint gradientFillPoint)
		{
			// Method builds a four-point star as four spike triangles that meet at the centre.
			// When borderThickness > 0 it adds a quad behind each spike's outer edge.
			int centerColor = color;
			int tipColor = gradientColor;
			if (gradientFillPoint == Arction.RenderingDefinitions.GradientFillPoint.Height_Fixed_colors)
			{
				tipColor = centerColor;
			}

			int borderVertexColor = borderColor;

			int spikeCount = 4;
			int spikePointCount = 3;

			tgkxs[] vertices = null;

			// The border is scaled relative to height and applied to both axes. Example: height
			// 20, border 2 gives borderScale 0.2, so the border points lie 10% beyond the tips on
			// each axis. A height of 0 divides to infinity or NaN.
			float borderScale = (borderThickness / height) * 2;

			bool hasBorder = false;
			if (borderThickness > 0)
			{
				hasBorder = true;
			}

			SharpDX.Vector2[] spike = new SharpDX.Vector2[spikePointCount];
			spike[0].X = 0;
			spike[0].Y = 0;

			// The spike tip sits at distance 1 with a half-width of 0.35 before scaling, so after
			// scaling it reaches width/2 or height/2.
			spike[1].X = -0.35f;
			spike[1].Y = -1;

			spike[2].X = 0.35f;
			spike[2].Y = -1;

			SharpDX.Matrix scaling = SharpDX.Matrix.Scaling(width / 2f, height / 2f, 0f);
			SharpDX.Matrix spikeRotation = SharpDX.Matrix.Identity;

			SharpDX.Matrix rotation = SharpDX.Matrix.RotationZ(-rotationAngle * ((float)Math.PI) / 180);

			SharpDX.Vector2[] points = new SharpDX.Vector2[spikeCount * spikePointCount];

			float angleStep = ((2 * (float)Math.PI) / spikeCount);

			for (int i = 0; i < spikeCount; i++)
			{
				points[i * spikePointCount] = spike[0];
				points[i * spikePointCount + 1] = spike[1];
				points[i * spikePointCount + 2] = spike[2];
				// The spike is turned to its angle in unit space before scaling, so the spikes
				// reach the full width along X and the full height along Y.
				points[i * spikePointCount] = SharpDX.Vector2.TransformCoordinate(
					points[i * spikePointCount], spikeRotation * scaling * rotation);
				points[i * spikePointCount + 1] = SharpDX.Vector2.TransformCoordinate(
					points[i * spikePointCount + 1], spikeRotation * scaling * rotation);
				points[i * spikePointCount + 2] = SharpDX.Vector2.TransformCoordinate(
					points[i * spikePointCount + 2], spikeRotation * scaling * rotation);

				// The first spike uses identity, so spikes sit at 0, 90, 180 and 270 degrees.
				spikeRotation = SharpDX.Matrix.RotationZ(((i + 1) * angleStep));
			}

			SharpDX.Vector2[] borderPoints = null;

			if (hasBorder)
			{
				//When there is border color we must create border as well
				SharpDX.Matrix borderScaling = SharpDX.Matrix.Scaling(width / 2f * (1 + borderScale), height / 2f * (1 + borderScale), 0f);
				int borderPointsPerSpike = (spikePointCount - 1);
				borderPoints = new SharpDX.Vector2[spikeCount * borderPointsPerSpike];
				// The rotation is reset so the border spikes line up one to one with the fill
				// spikes.
				spikeRotation = SharpDX.Matrix.Identity;

				for (int i = 0; i < spikeCount; i++)
				{
					borderPoints[i * borderPointsPerSpike] = spike[1];
					borderPoints[i * borderPointsPerSpike + 1] = spike[2];
					borderPoints[i * borderPointsPerSpike] = SharpDX.Vector2.TransformCoordinate(borderPoints[i * borderPointsPerSpike],
						spikeRotation * borderScaling * rotation);
					borderPoints[i * borderPointsPerSpike + 1] = SharpDX.Vector2.TransformCoordinate(
						borderPoints[i * borderPointsPerSpike + 1], spikeRotation * borderScaling * rotation);

					spikeRotation = SharpDX.Matrix.RotationZ(((i + 1) * angleStep));
				}
			}

			int vertexCount = spikeCount * spikePointCount;
			if (hasBorder)
			{
				vertexCount += spikeCount * 2 * 3;	//2 triangles per one section
			}

			vertices = new tgkxs[vertexCount];
			int index = 0;

			// Border quads are emitted before the fill, so the spikes are drawn over them.
			// pointIndex steps through the tip pair (1, 2) of each spike, and borderIndex steps
			// through the matching border pair.
			if (hasBorder)
			{
				int pointIndex = 1;
				int borderIndex = 0;
				for (int s = 0; s < spikeCount; s++)
				{
					vertices[index].ilawj = position.X + borderPoints[borderIndex].X;
					vertices[index].ilawk = position.Y + borderPoints[borderIndex].Y;
					vertices[index].ilawl = borderVertexColor;
					index++;

					vertices[index].ilawj = position.X + borderPoints[borderIndex + 1].X;
					vertices[index].ilawk = position.Y + borderPoints[borderIndex + 1].Y;
					vertices[index].ilawl = borderVertexColor;
					index++;

					vertices[index].ilawj = position.X + points[pointIndex + 1].X;
					vertices[index].ilawk = position.Y + points[pointIndex + 1].Y;
					vertices[index].ilawl = borderVertexColor;
					index++;

					vertices[index].ilawj = position.X + borderPoints[borderIndex].X;
					vertices[index].ilawk = position.Y + borderPoints[borderIndex].Y;
					vertices[index].ilawl = borderVertexColor;
					index++;

					vertices[index].ilawj = position.X + points[pointIndex + 1].X;
					vertices[index].ilawk = position.Y + points[pointIndex + 1].Y;
					vertices[index].ilawl = borderVertexColor;
					index++;

					vertices[index].ilawj = position.X + points[pointIndex].X;
					vertices[index].ilawk = position.Y + points[pointIndex].Y;
					vertices[index].ilawl = borderVertexColor;
					index++;

					borderIndex += 2;
					pointIndex += 3;
				}

			}
			for (int s = 0; s < spikeCount; s++)
			{
				vertices[index].ilawj = position.X + points[s * spikePointCount].X;
				vertices[index].ilawk = position.Y + points[s * spikePointCount].Y;
				vertices[index].ilawl = centerColor;
				index++;

				vertices[index].ilawj = position.X + points[s * spikePointCount + 1].X;
				vertices[index].ilawk = position.Y + points[s * spikePointCount + 1].Y;
				vertices[index].ilawl = tipColor;
				index++;

				vertices[index].ilawj = position.X + points[s * spikePointCount + 2].X;
				vertices[index].ilawk = position.Y + points[s * spikePointCount + 2].Y;
				vertices[index].ilawl = tipColor;
				index++;
			}

			return vertices;
		}

		/// <summary>
		/// Triangle outline indicator shape creation
		/// </summary>
		/// <param name="position">Position of triangle</param>
		/// <param name="shape">Shape specification</param>
		/// <param name="texture">Texture parameter</param>
		/// <param name="textureRedirected">If redirection for texture is used</param>
		/// <param name="width">Width of triangle</param>
		/// <param name="height">Height of triangle</param>
		/// <param name="outlineThickness">Outline thickness</param>
		/// <param name="rotationAngle">Rotation angle</param>
		/// <param name="innerPoints">Points of inner edge of outline</param>
		/// <param name="color">Outline color</param>
		private tgkxs[] drhnn(Arction.RenderingDefinitions.PointFloat position, Arction.RenderingDefinitions.Shape shape,
			Arction.RenderingEngine.TextureUVBase texture, bool textureRedirected, float width, float height, float outlineThickness,
			float rotationAngle, out SharpDX.Vector2[] innerPoints, int color)
		{
			// Method builds a triangle outline as three quads between the outer and inner
			// triangle, giving 18 vertices. It also returns the inner corners for the fill.
			int n = 3;		//Corner points amount
			int vertexColor = color;

			SharpDX.Vector2 up = new SharpDX.Vector2(0, -1);
			// The unit corners lie on a circle of radius 1. The 2/pi factor scales them so that a
			// size maps to this radius. Example: width 30 gives a horizontal radius of about 19.1.
			float scale = 2.0f / (float)Math.PI;
			SharpDX.Matrix outerScaling = SharpDX.Matrix.Scaling(width * scale, height * scale, 0f);
			// The inner triangle shrinks the size by twice the outline thickness. If the thickness
			// is more than half the size, the inner scale turns negative and the inner triangle
			// flips.
			SharpDX.Matrix innerScaling = SharpDX.Matrix.Scaling((width - outlineThickness * 2) * scale, (height - outlineThickness * 2) * scale, 0f);
			SharpDX.Matrix rotation = SharpDX.Matrix.RotationZ(-rotationAngle * ((float)Math.PI) / 180);

			SharpDX.Vector2[] outer = new SharpDX.Vector2[n];
			SharpDX.Vector2[] inner = new SharpDX.Vector2[n];

			for (int i = 0; i < n; i++)
			{
				// Corner i is turned by (i+1)*120 degrees from straight up, so the third corner
				// points up.
				SharpDX.Matrix cornerRotation = SharpDX.Matrix.RotationZ(((i + 1) * 2f * (float)Math.PI) / (n));
				outer[i] = SharpDX.Vector2.TransformCoordinate(up, cornerRotation);
				outer[i] = SharpDX.Vector2.TransformCoordinate(outer[i], outerScaling * rotation);

				inner[i] = SharpDX.Vector2.TransformCoordinate(up, cornerRotation);
				inner[i] = SharpDX.Vector2.TransformCoordinate(inner[i], innerScaling * rotation);
			}

			innerPoints = inner;

			int index = 0;
			tgkxs[] vertices = new tgkxs[18];
			vertices[index].ilawj = position.X + outer[0].X;
			vertices[index].ilawk = position.Y + outer[0].Y;
			vertices[index++].ilawl = vertexColor;

			vertices[index].ilawj = position.X + inner[1].X;
			vertices[index].ilawk = position.Y + inner[1].Y;
			vertices[index++].ilawl = vertexColor;

			vertices[index].ilawj = position.X + inner[0].X;
			vertices[index].ilawk = position.Y + inner[0].Y;
			vertices[index++].ilawl = vertexColor;


			vertices[index].ilawj = position.X + outer[0].X;
			vertices[index].ilawk = position.Y + outer[0].Y;
			vertices[index++].ilawl = vertexColor;

			vertices[index].ilawj = position.X + outer[1].X;
			vertices[index].ilawk = position.Y + outer[1].Y;
			vertices[index++].ilawl = vertexColor;

			vertices[index].ilawj = position.X + inner[1].X;
			vertices[index].ilawk = position.Y + inner[1].Y;
			vertices[index++].ilawl = vertexColor;


			vertices[index].ilawj = position.X + outer[0].X;
			vertices[index].ilawk = position.Y + outer[0].Y;
			vertices[index++].ilawl = vertexColor;

			vertices[index].ilawj = position.X + inner[0].X;
			vertices[index].ilawk = position.Y + inner[0].Y;
			vertices[index++].ilawl = vertexColor;

			vertices[index].ilawj = position.X + inner[2].X;
			vertices[index].ilawk = position.Y + inner[2].Y;
			vertices[index++].ilawl = vertexColor;


			vertices[index].ilawj = position.X + outer[0].X;
			vertices[index].ilawk = position.Y + outer[0].Y;
			vertices[index++].ilawl = vertexColor;

			vertices[index].ilawj = position.X + inner[2].X;
			vertices[index].ilawk = position.Y + inner[2].Y;
			vertices[index++].ilawl = vertexColor;

			vertices[index].ilawj = position.X + outer[2].X;
			vertices[index].ilawk = position.Y + outer[2].Y;
			vertices[index++].ilawl = vertexColor;


			vertices[index].ilawj = position.X + inner[2].X;
			vertices[index].ilawk = position.Y + inner[2].Y;
			vertices[index++].ilawl = vertexColor;

			vertices[index].ilawj = position.X + inner[1].X;
			vertices[index].ilawk = position.Y + inner[1].Y;
			vertices[index++].ilawl = vertexColor;

			vertices[index].ilawj = position.X + outer[1].X;
			vertices[index].ilawk = position.Y + outer[1].Y;
			vertices[index++].ilawl = vertexColor;


			vertices[index].ilawj = position.X + inner[2].X;
			vertices[index].ilawk = position.Y + inner[2].Y;
			vertices[index++].ilawl = vertexColor;
			
			vertices[index].ilawj = position.X + outer[1].X;
			vertices[index].ilawk = position.Y + outer[1].Y;
			vertices[index++].ilawl = vertexColor;

			vertices[index].ilawj = position.X + outer[2].X;
			vertices[index].ilawk = position.Y + outer[2].Y;
			vertices[index++].ilawl = vertexColor;

			return vertices;
		}

		/// <summary>
		/// Create filled triangle from given corner points
		/// </summary>
		/// <param name="position">Position of triangle</param>
		/// <param name="shape">Shape specifier</param>
		/// <param name="texture">Texture parameter</param>
		/// <param name="textureRedirected">If redirection for texture is used</param>
		/// <param name="width">Width of shape</param>
		/// <param name="height">Height of shape</param>
		/// <param name="outlineThickness">Outline thickness</param>
		/// <param name="rotationAngle">Rotation angle</param>
		/// <param name="points">Corner points</param>
		/// <param name="color">Color</param>
		/// <param name="gradientColor">Gradient color</param>
		/// <param name="gradientFillPoint">
		/// GradientFillPoint. Important when indicator is not used as rectangle or rounded 
		/// rectangle or some other shape on which gradient fill is applied. 
		/// If shape uses gradient fill we need additional points on shape outline so that 
		/// we could add gradient colors from color to gradientColor. 
		/// GradientFillPoint parameter tells if color will appear in some place specified with 
		/// gradientDirection (in direction) or opposite direction. 
		/// </param>
		/// <param name="gradientDirection">Direction of gradient fill</param>
		private tgkxs[] drhno(Arction.RenderingDefinitions.PointFloat position, Arction.RenderingDefinitions.Shape shape,
			Arction.RenderingEngine.TextureUVBase texture, bool textureRedirected,
			float width, float height, float outlineThickness, float rotationAngle,
			SharpDX.Vector2[] points,
			int color, int gradientColor,
			Arction.RenderingDefinitions.GradientFillPoint gradientFillPoint,
			Arction.RenderingDefinitions.Direction gradientDirection)
		{
			// Method turns three local corner points into vertices at position. When one of the
			// fixed gradient modes is used, or the colours are equal, it gives a single triangle
			// with per-corner colours; otherwise it gives a centre fan of three triangles.
			int n = 3;		//Corner points of triangle

			tgkxs[] vertices = null;

			int index = 0;

			if (gradientFillPoint == Arction.RenderingDefinitions.GradientFillPoint.Width_Fixed_colors ||
					gradientFillPoint == Arction.RenderingDefinitions.GradientFillPoint.Height_Fixed_colors ||
					color == gradientColor)
			{
				int firstColor = color;
				int secondColor = gradientColor;
				// The && binds tighter than ||, so the test is (Width_Fixed_colors and Down) or
				// Height_Fixed_colors. In both cases the triangle is solid color.
				if (gradientFillPoint == Arction.RenderingDefinitions.GradientFillPoint.Width_Fixed_colors &&
						gradientDirection == Arction.RenderingDefinitions.Direction.Down ||
						gradientFillPoint == Arction.RenderingDefinitions.GradientFillPoint.Height_Fixed_colors)
				{
					secondColor = firstColor;
				}

				//Directions can be assumed here, because width and height are already defined
				int color0 = firstColor;
				int color1 = secondColor;
				int color2 = secondColor;

				// Corner colours depend on the order of the corners made by drhnp. Directions not
				// listed here, such as Down, keep corner 0 as firstColor and the other two as
				// secondColor.
				if (gradientDirection == Arction.RenderingDefinitions.Direction.Left)
				{
					color0 = secondColor;
					color1 = firstColor;
					color2 = firstColor;
				}
				else if (gradientDirection == Arction.RenderingDefinitions.Direction.Right || gradientDirection == Arction.RenderingDefinitions.Direction.None)
				{
					color0 = firstColor;
					color1 = secondColor;
					color2 = firstColor;
				}
				else if (gradientDirection == Arction.RenderingDefinitions.Direction.Up)
				{
					color0 = firstColor;
					color1 = firstColor;
					color2 = secondColor;
				}

				vertices = new tgkxs[3];
				vertices[index].ilawj = position.X + points[0].X;		//Assign inside vertex x and y coordinate and color
				vertices[index].ilawk = position.Y + points[0].Y;
				vertices[index].ilawl = color0;
				index++;

				vertices[index].ilawj = position.X + points[1].X;
				vertices[index].ilawk = position.Y + points[1].Y;
				vertices[index].ilawl = color1;
				index++;

				vertices[index].ilawj = position.X + points[2].X;
				vertices[index].ilawk = position.Y + points[2].Y;
				vertices[index].ilawl = color2;
				index++;
			}
			else
			{
				//With other gradient fill settings the triangle is built from the center, 
				//so we must create vertex per each point
				int centerColor = color;
				int edgeColor = gradientColor;
				vertices = new tgkxs[n * 3];

				for (int i = 0; i < n; i++)
				{
					vertices[index].ilawj = position.X;
					vertices[index].ilawk = position.Y;
					vertices[index].ilawl = centerColor;
					index++;

					vertices[index].ilawj = position.X + points[i].X;
					vertices[index].ilawk = position.Y + points[i].Y;
					vertices[index].ilawl = edgeColor;
					index++;

					int next = i + 1;

					if (i == n - 1)
					{
						next = 0;
					}

					vertices[index].ilawj = position.X + points[next].X;
					vertices[index].ilawk = position.Y + points[next].Y;
					vertices[index].ilawl = edgeColor;
					index++;
				}
			}
			return vertices;
		}

		/// <summary>
		/// Create triangle shape
		/// </summary>
		/// <param name="position">Position of triangle</param>
		/// <param name="shape">Shape specifier</param>
		/// <param name="texture">Texture parameter</param>
		/// <param name="textureRedirected">If redirection for texture is used</param>
		/// <param name="width">Width</param>
		/// <param name="height">Height</param>
		/// <param name="outlineThickness">Outline thickness</param>
		/// <param name="rotationAngle">Rotation angle</param>
		/// <param name="color">Color</param>
		/// <param name="gradientColor">Gradient color</param>
		/// <param name="gradientFillPoint">
		/// GradientFillPoint. Important when indicator is not used as rectangle or rounded 
		/// rectangle or some other shape on which gradient fill is applied. 
		/// If shape uses gradient fill we need additional points on shape outline so that 
		/// we could add gradient colors from color to gradientColor. 
		/// GradientFillPoint parameter tells if color will appear in some place specified with 
		/// gradientDirection (in direction) or opposite direction. 
		/// </param>
		/// <param name="gradientDirection">Direction of gradient fill</param>
		private tgkxs[] drhnp(Arction.RenderingDefinitions.PointFloat position, Arction.RenderingDefinitions.Shape shape,
			Arction.RenderingEngine.TextureUVBase texture, bool textureRedirected,
			float width, float height, float outlineThickness, float rotationAngle,
			int color, int gradientColor,
			Arction.RenderingDefinitions.GradientFillPoint gradientFillPoint,
			Arction.RenderingDefinitions.Direction gradientDirection)
		{
			// Method places three corners on a circle scaled by 2/pi times the size, then rotates
			// them, before handing them to drhno.
			int n = 3;		//Corner points of triangle

			SharpDX.Vector2 up = new SharpDX.Vector2(0, -1);
			float scale = 2.0f / (float)Math.PI;
			SharpDX.Matrix scaling = SharpDX.Matrix.Scaling(width * scale, height * scale, 0f);
			SharpDX.Matrix rotation = SharpDX.Matrix.RotationZ(-rotationAngle * ((float)Math.PI) / 180);

			SharpDX.Vector2[] points = new SharpDX.Vector2[n];

			for (int i = 0; i < n; i++)
			{
				points[i] = SharpDX.Vector2.TransformCoordinate(up, SharpDX.Matrix.RotationZ(((i + 1) * 2f * (float)Math.PI) / (n)));
				points[i] = SharpDX.Vector2.TransformCoordinate(points[i], scaling * rotation);
			}

			// Corners are built here in local space; drhno only adds position, so rotation and
			// scaling must already be applied.
			return drhno(position, shape, texture, textureRedirected, width, height, outlineThickness, rotationAngle, points, color, gradientColor, gradientFillPoint, gradientDirection);
		}

		#endregion										
	}
}
