/*
 * Builds vertex arrays for two kinds of filled figures and wraps them in Direct3D 11 draw data.
 * The rectangle method places one rotated, scaled rectangle at each center point as a 2D colored
 * triangle list. It uses two triangles with per-corner colors, or a four-triangle fan whose center
 * can differ in color from the corners. The pie method revolves a round-cornered rectangular
 * cross-section around the Y axis between two angles to form a closed 3D slice, adds flat caps at
 * both ends, and returns three reference points through out parameters. Only the pie method calls
 * FillVertexBuffer before returning its DrawData11.
 */
namespace Arction.RenderingEngine11
{
	using System;

	#region Imports

	using SharpDX;
	using SharpDX.Direct3D;

	using Arction.RenderingDefinitions;
	using Arction.RenderingEngine;

	#endregion Imports

	public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
	{
		#region Own methods


		/// <summary>
		/// Corner offsets are computed once around the origin and then shifted by each center
		/// point. primaryColors is indexed by point, so it needs at least centerPoints.Length
		/// entries.
		/// </summary>
		public override DrawData MakeMultiColorRectListDrawData(PointFloat[] centerPoints, float width, float height,
			float borderWidth, float angle, Shape shape, GradientFillPoint gradientFill, Direction linearGradientDirection,
			ColorRD color1, ColorRD color2, ColorRD color3, ColorRD colorBorder, int[] primaryColors)
		{
			const int trianglesPerRect = 2;
			const int verticesPerTriangle = 3;

			int pointCount = centerPoints.Length;

			int cornerCount = 4;

			// Scaling by half the size maps the unit square's ±1 corners onto a width by height
			// rectangle, and the Z scale of 0 keeps it flat.
			SharpDX.Matrix scale = SharpDX.Matrix.Scaling(width / 2f, height / 2f, 0);
			// Angle is in degrees and negated. With width 4, height 2 and angle 90, corner (1,-1)
			// scales to (2,-1) and rotation by -π/2 gives (-1,-2).
			SharpDX.Matrix rot = SharpDX.Matrix.RotationZ(-angle * (float)Math.PI / 180f);

			SharpDX.Vector2[] vertices = new SharpDX.Vector2[cornerCount];

			// Corners run counterclockwise from (1,-1). Both the triangle pair and the fan's
			// wrap-around rely on this order.
			vertices[0].X = 1f;
			vertices[0].Y = -1f;
			vertices[1].X = 1f;
			vertices[1].Y = 1f;
			vertices[2].X = -1f;
			vertices[2].Y = 1f;
			vertices[3].X = -1f;
			vertices[3].Y = -1f;

			for (int j = 0; j < cornerCount; j++)
			{
				vertices[j] = Vector2.TransformCoordinate(vertices[j], scale * rot);
			}

			ColoredVertex2D[] vertices2;
			// The triangle pair is used for the Primary and Secondary fills or when color1 equals
			// color2. Any other fill with differing colors goes to the fan, so the center can
			// differ from the edges.
			if (gradientFill == GradientFillPoint.Secondary || gradientFill == GradientFillPoint.Primary ||
				 color1 == color2)
			{
				//Rectangle consists of 2 Triangles
				//Triangle1
				float tri1X0 = vertices[3].X;
				// Triangle 1 uses corners 3, 0, 2 and triangle 2 uses corners 0, 1, 2, so both
				// share the diagonal from corner 0 to corner 2.
				float tri1X1 = vertices[0].X;
				float tri1X2 = vertices[2].X;
				float tri1Y0 = vertices[3].Y;
				float tri1Y1 = vertices[0].Y;
				float tri1Y2 = vertices[2].Y;
				float tri2X0 = vertices[0].X;
				float tri2X1 = vertices[1].X;
				float tri2X2 = vertices[2].X;
				float tri2Y0 = vertices[0].Y;
				float tri2Y1 = vertices[1].Y;
				float tri2Y2 = vertices[2].Y;

				vertices2 = new ColoredVertex2D[centerPoints.Length * trianglesPerRect * verticesPerTriangle];

				int j = 0;
				int primaryColor;
				// Secondary starts as color2. In the cases tested below it becomes the point's own
				// color, which makes the rectangle a single solid color.
				int secondaryColor = color2.ToArgb();

				for (int i = 0; i < pointCount; i++)
				{
					primaryColor = primaryColors[i];
					if ((gradientFill == GradientFillPoint.Secondary && linearGradientDirection == Direction.None) ||
						 gradientFill == GradientFillPoint.Primary)
					{
						secondaryColor = primaryColor;
					}

					// By the writes below, cornerColor0 lands on corner 3, cornerColor2 on corner
					// 0, cornerColor1 on corner 2 and cornerColor3 on corner 1. The default, and
					// Left or Right, gives primary to corners 3 and 0 and secondary to corners 2
					// and 1.
					int cornerColor0 = primaryColor;
					int cornerColor1 = secondaryColor;
					int cornerColor2 = primaryColor;
					int cornerColor3 = secondaryColor;


					if (linearGradientDirection == Direction.Left || linearGradientDirection == Direction.Right)
					{
						cornerColor0 = primaryColor;
						cornerColor1 = secondaryColor;
						cornerColor2 = primaryColor;
						cornerColor3 = secondaryColor;
					}
					else if (linearGradientDirection == Direction.Up)
					{
						// Up reverses the default, so corners 2 and 1 take primary.
						cornerColor0 = secondaryColor;
						cornerColor1 = primaryColor;
						cornerColor2 = secondaryColor;
						cornerColor3 = primaryColor;
					}
					else if (linearGradientDirection == Direction.Down || linearGradientDirection == Direction.RightDown)
					{
						// Down and RightDown give primary to corners 3 and 2 and secondary to
						// corners 0 and 1.
						cornerColor0 = primaryColor;
						cornerColor1 = primaryColor;
						cornerColor2 = secondaryColor;
						cornerColor3 = secondaryColor;
					}
					else if (linearGradientDirection == Direction.LeftUp)
					{
						// LeftUp reverses Down.
						cornerColor0 = secondaryColor;
						cornerColor1 = secondaryColor;
						cornerColor2 = primaryColor;
						cornerColor3 = primaryColor;
					}

					// j advances by six per rectangle, matching the array size of Length * 2 * 3.
					vertices2[j].X = centerPoints[i].X + tri1X0;
					vertices2[j].Y = centerPoints[i].Y + tri1Y0;
					vertices2[j].Color = cornerColor0;
					j++;

					vertices2[j].X = centerPoints[i].X + tri1X1;
					vertices2[j].Y = centerPoints[i].Y + tri1Y1;
					vertices2[j].Color = cornerColor2;
					j++;

					vertices2[j].X = centerPoints[i].X + tri1X2;
					vertices2[j].Y = centerPoints[i].Y + tri1Y2;
					vertices2[j].Color = cornerColor1;
					j++;

					//Triangle2
					vertices2[j].X = centerPoints[i].X + tri2X0;
					vertices2[j].Y = centerPoints[i].Y + tri2Y0;
					vertices2[j].Color = cornerColor2;
					j++;

					vertices2[j].X = centerPoints[i].X + tri2X1;
					vertices2[j].Y = centerPoints[i].Y + tri2Y1;
					vertices2[j].Color = cornerColor3;
					j++;

					vertices2[j].X = centerPoints[i].X + tri2X2;
					vertices2[j].Y = centerPoints[i].Y + tri2Y2;
					vertices2[j].Color = cornerColor1;
					j++;
				}
			}
			else
			{
				//Draw the rectangle as a fan of triangles around the center point
				int primaryColor;
				int secondaryColor = color2.ToArgb();
				// Four triangles of three vertices each give 12 vertices per point.
				vertices2 = new ColoredVertex2D[pointCount * cornerCount * 3];

				int k = 0;
				for (int i = 0; i < pointCount; i++)
				{
					// The center vertex takes the point's primary color and every corner takes
					// color2, so interpolation blends outward from the center.
					primaryColor = primaryColors[i];

					float x = centerPoints[i].X;
					float y = centerPoints[i].Y;
					//Now add vertices around the center point
					for (int j = 0; j < cornerCount; j++)
					{
						vertices2[k].X = x;
						vertices2[k].Y = y;
						vertices2[k].Color = primaryColor;
						k++;

						vertices2[k].X = x + vertices[j].X;
						vertices2[k].Y = y + vertices[j].Y;
						vertices2[k].Color = secondaryColor;
						k++;

						// l wraps to 0 on the last corner, so the fourth triangle closes from
						// corner 3 back to corner 0.
						int l = j + 1;
						if (j == cornerCount - 1)
						{
							l = 0;
						}

						vertices2[k].X = x + vertices[l].X;
						vertices2[k].Y = y + vertices[l].Y;
						vertices2[k].Color = secondaryColor;
						k++;
					}
				}
			}

			// Both layouts fill every slot of vertices2, so the vertex count is taken straight
			// from the array length.
			DrawData11 data2 = new DrawData11(this)
			{
				PrimitiveType = PrimitiveTopology.TriangleList,
				VertexData = vertices2,
				VertexCount = vertices2.Length,
				VertexFormat = 12,
				DrawOrder_ = DrawData11.DrawOrder.DrawFigures
			};

			return data2;
		}

		public override DrawData MakePieSliceDrawData3D(float radius, float height, float cornerRadius,
			int sectorCount, int roundCount, double startAngle, double endAngle, SharpDX.Vector3 center, ColorRD color, 
			out SharpDX.Vector3 vectorCenter, out SharpDX.Vector3 vectorDirectionStart, out SharpDX.Vector3 vectorDirectionEnd)
		{
			int intColor = color.ToArgb();

			// Together with the check after topY, this keeps cornerRadius at most half the height.
			// The second check lowers any larger value to (topY - bottomY) / 2.
			if (height < cornerRadius / 2f)
			{
				cornerRadius = height / 2f;
			}

			// Each corner arc gets at least one segment, and angleStep below divides by
			// roundCount.
			if (roundCount < 1)
			{
				roundCount = 1;
			}

			// bottomY and topY already include center.Y, which is why the final loop adds only
			// offsetX and offsetZ.
			float bottomY  = center.Y - height / 2f;
			float topY  = center.Y + height / 2f;
			if ((topY - bottomY) / 2f < cornerRadius)
			{
				cornerRadius = (topY - bottomY) / 2f;
			}

			float lowerRoundCenterY  = (float)(bottomY + cornerRadius);
			float upperRoundCenterY = (float)(topY - cornerRadius);

			float offsetX  = center.X;
			float offsetZ = center.Z;

			// Each corner arc is a quarter circle split into roundCount steps. With roundCount 2
			// the step is π/4.
			double angleStep = ((Math.PI / roundCount) / 2d);

			//Calculate round vertice values to vertices array
			SharpDX.Vector3[] profile = new Vector3[(roundCount + 1) * 2];
			// profile holds roundCount+1 lower-arc points followed by roundCount+1 upper-arc
			// points. With roundCount 2 that is six points: indices 0 to 2 are lower and 3 to 5
			// are upper.
			float pointX = 0f;
			float pointY = 0f;
			int profileCount = 0;

			SharpDX.Vector3 bottomCenter  = new Vector3(0f, bottomY, 0f);


			/////Piece of side surface \\\\\\
			SharpDX.Vector3 lowerRoundCenter = new SharpDX.Vector3(radius - cornerRadius, lowerRoundCenterY, 0f);
			// The lower arc starts three quarters of a turn round, at (radius-cornerRadius,
			// bottomY), and ends at (radius, lowerRoundCenterY). Setting the last angle to 0
			// directly gives that outer point exactly, where the accumulated sum would reach 2π
			// with rounding error.
			double roundAngle = 4.712388980384690d;
			for (int i = 0; i < roundCount + 1; i++)
			{
				if (i == roundCount)
				{
					roundAngle = 0.0f;
				}
				pointX = radius - cornerRadius + (float)(Math.Cos(roundAngle) * cornerRadius);
				pointY = lowerRoundCenterY + (float)(Math.Sin(roundAngle) * cornerRadius);

				profile[profileCount++] = new SharpDX.Vector3(pointX, pointY, 0f);

				roundAngle += angleStep;
			}

			// ! Notice that order of points is changed on next round  !
			//Calculate round vertice values to vertices array
			lowerRoundCenterY = (float)(bottomY + cornerRadius);
			upperRoundCenterY = (float)(topY - cornerRadius);

			SharpDX.Vector3 upperRoundCenter = new SharpDX.Vector3(radius - cornerRadius, upperRoundCenterY, 0f);
			// The upper arc runs from (radius, upperRoundCenterY) up to (radius-cornerRadius,
			// topY). Indices roundCount and roundCount+1 therefore lie on the straight outer wall,
			// and the last profile point is the top inner point.
			roundAngle = 0.0f;
			for (int i = 0; i < roundCount + 1; i++)
			{
				if (i == roundCount)
				{
					roundAngle = Math.PI / 2f;
				}
				pointX = radius - cornerRadius + (float)(Math.Cos(roundAngle) * cornerRadius);
				pointY = upperRoundCenterY + (float)(Math.Sin(roundAngle) * cornerRadius);

				profile[profileCount++] = new SharpDX.Vector3(pointX, pointY, 0f);

				roundAngle += angleStep;
			}

			SharpDX.Vector3 topCenter = new SharpDX.Vector3(0f, topY, 0f);


			//////////////////////////1st rectangle (start angle)
			double sectorAngle = startAngle;
			SharpDX.Matrix rotation = SharpDX.Matrix.RotationY((float)sectorAngle);

			Vector3[] nextProfile = new Vector3[profile.Length];
			Vector3[] vertices2 = new Vector3[profile.Length];
			// vertices2 always holds the profile at the edge already emitted, and it starts at
			// startAngle.
			SharpDX.Vector3.TransformCoordinate(profile, ref rotation, vertices2);

			Vector3[] roundCenters = new [] { lowerRoundCenter, upperRoundCenter };
			Vector3[] startRoundCenters = new SharpDX.Vector3[roundCenters.Length];
			// The arc centers rotated to each end act as fan hubs for the flat end caps.
			SharpDX.Vector3.TransformCoordinate(roundCenters, ref rotation, startRoundCenters);

			//at end angle in radians
			SharpDX.Matrix endRotation = SharpDX.Matrix.RotationY((float)endAngle);
			SharpDX.Vector3[] endRoundCenters = new SharpDX.Vector3[roundCenters.Length];
			SharpDX.Vector3.TransformCoordinate(roundCenters, ref endRotation, endRoundCenters);

			//Calculate direction vector's end point
			SharpDX.Matrix startDirectionRotation = SharpDX.Matrix.RotationY((float)(startAngle - Math.PI / 2.0d));
			// directionPoint sits half a radius past center.X, at mid-height. It is rotated by
			// startAngle minus π/2 for the start output and by endAngle plus π/2 for the end
			// output.
			SharpDX.Vector3 directionPoint = new Vector3(center.X + radius/2f, (topY + bottomY)/2f, 0f);
			SharpDX.Vector3.TransformCoordinate(ref directionPoint, ref startDirectionRotation, out vectorDirectionStart);

			//Calculate direction vector's end point
			SharpDX.Matrix endDirectionRotation = SharpDX.Matrix.RotationY((float)(endAngle + Math.PI / 2.0d));
			SharpDX.Vector3.TransformCoordinate(ref directionPoint, ref endDirectionRotation, out vectorDirectionEnd);

			//Calculate center vector's end point
			SharpDX.Matrix centerRotation = SharpDX.Matrix.RotationY((float)(startAngle + endAngle) / 2.0f);
			// vectorCenter sits at half of radius-cornerRadius, at mid-height, rotated to the
			// average of startAngle and endAngle.
			vectorCenter = new Vector3(upperRoundCenter.X / 2f, (bottomY + topY) / 2f, 0f);
			SharpDX.Vector3.TransformCoordinate(ref vectorCenter, ref centerRotation, out vectorCenter);


			//Triangle list consists of certain amount of triangles
			//There are: 1 triangle at top,  1 triangle at bottom, 1 rectangle at round cornered side
			Vector3[] vertices3 = new Vector3[2 * (roundCount * 2 * 3 + 12) + //Round cornered rectangle surface
				sectorCount * (12 + roundCount * 2 * 6)];

			//visu pieces were broken down into triangles
			//Round cornered rectangle surface
			int n = 0;
			int i2 = 0;
			// The start cap first fans each lower-arc segment from the lower arc center. After
			// skipping from index roundCount to roundCount+1, it does the same for the upper arc.
			for (int i = 0; i < roundCount; i++)
			{
				vertices3[n++] = new Vector3(startRoundCenters[0].X, startRoundCenters[0].Y, startRoundCenters[0].Z);
				vertices3[n++] = new Vector3(vertices2[i2].X, vertices2[i2].Y, vertices2[i2].Z);
				vertices3[n++] = new Vector3(vertices2[i2 + 1].X, vertices2[i2 + 1].Y, vertices2[i2 + 1].Z);
				i2++;
			}

			i2++;
			for (int i = 0; i < roundCount; i++)
			{
				vertices3[n++] = new Vector3(startRoundCenters[1].X, startRoundCenters[1].Y, startRoundCenters[1].Z);
				vertices3[n++] = new Vector3(vertices2[i2].X, vertices2[i2].Y, vertices2[i2].Z);
				vertices3[n++] = new Vector3(vertices2[i2 + 1].X, vertices2[i2 + 1].Y, vertices2[i2 + 1].Z);
				i2++;
			}

			// These two triangles fill the rectangle between the two arc centers and outer-wall
			// points roundCount and roundCount+1.
			vertices3[n++] = new Vector3(startRoundCenters[0].X, startRoundCenters[0].Y, startRoundCenters[0].Z);
			vertices3[n++] = new Vector3(vertices2[roundCount].X, vertices2[roundCount].Y, vertices2[roundCount].Z);
			vertices3[n++] = new Vector3(startRoundCenters[1].X, startRoundCenters[1].Y, startRoundCenters[1].Z);
			vertices3[n++] = new Vector3(startRoundCenters[1].X, startRoundCenters[1].Y, startRoundCenters[1].Z);
			vertices3[n++] = new Vector3(vertices2[roundCount].X, vertices2[roundCount].Y, vertices2[roundCount].Z);
			vertices3[n++] = new Vector3(vertices2[roundCount + 1].X, vertices2[roundCount + 1].Y, vertices2[roundCount + 1].Z);

			//Top piece 1 x triangle
			vertices3[n++] = new Vector3(topCenter.X, topCenter.Y, topCenter.Z);
			vertices3[n++] = new Vector3(bottomCenter.X, bottomCenter.Y, bottomCenter.Z);
			vertices3[n++] = new Vector3(vertices2[0].X, vertices2[0].Y, vertices2[0].Z);

			vertices3[n++] = new Vector3(topCenter.X, topCenter.Y, topCenter.Z);
			vertices3[n++] = new Vector3(vertices2[0].X, vertices2[0].Y, vertices2[0].Z);
			vertices3[n++] = new Vector3(vertices2[profileCount - 1].X, vertices2[profileCount - 1].Y, vertices2[profileCount - 1].Z);

			//Middle piece
			double sectorStep = ((endAngle - startAngle) / sectorCount);
			for (int i = 0; i < sectorCount; i++)
			{
				// The last edge is computed from endAngle itself rather than the accumulated sum,
				// so the side surface meets the end cap.
				if (i == sectorCount - 1)
				{
					sectorAngle = (endAngle - sectorStep);
				}

				rotation = SharpDX.Matrix.RotationY((float)(sectorAngle + sectorStep));
				SharpDX.Vector3.TransformCoordinate(profile, ref rotation, nextProfile);

				i2 = 0;

				// A bottom triangle joins the axis to the first lower-arc point on both edges. A
				// quad between the previous and next edge then follows for each lower-arc segment.
				vertices3[n++] = new Vector3(bottomCenter.X, bottomCenter.Y, bottomCenter.Z);
				vertices3[n++] = new Vector3(nextProfile[i2].X, nextProfile[i2].Y, nextProfile[i2].Z);
				vertices3[n++] = new Vector3(vertices2[i2].X, vertices2[i2].Y, vertices2[i2].Z);

				for (int j = 0; j < roundCount; j++)
				{
					vertices3[n++] = new Vector3(vertices2[i2].X, vertices2[i2].Y, vertices2[i2].Z);
					vertices3[n++] = new Vector3(nextProfile[i2].X, nextProfile[i2].Y, nextProfile[i2].Z);
					vertices3[n++] = new Vector3(vertices2[i2 + 1].X, vertices2[i2 + 1].Y, vertices2[i2 + 1].Z);

					vertices3[n++] = new Vector3(vertices2[i2 + 1].X, vertices2[i2 + 1].Y, vertices2[i2 + 1].Z);
					vertices3[n++] = new Vector3(nextProfile[i2].X, nextProfile[i2].Y, nextProfile[i2].Z);
					vertices3[n++] = new Vector3(nextProfile[i2 + 1].X, nextProfile[i2 + 1].Y, nextProfile[i2 + 1].Z);

					i2++;
				}

				// This quad covers the straight outer wall, between profile indices roundCount and
				// roundCount+1.
				vertices3[n++] = new Vector3(vertices2[i2].X, vertices2[i2].Y, vertices2[i2].Z);
				vertices3[n++] = new Vector3(nextProfile[i2].X, nextProfile[i2].Y, nextProfile[i2].Z);
				vertices3[n++] = new Vector3(vertices2[i2 + 1].X, vertices2[i2 + 1].Y, vertices2[i2 + 1].Z);

				vertices3[n++] = new Vector3(vertices2[i2 + 1].X, vertices2[i2 + 1].Y, vertices2[i2 + 1].Z);
				vertices3[n++] = new Vector3(nextProfile[i2].X, nextProfile[i2].Y, nextProfile[i2].Z);
				vertices3[n++] = new Vector3(nextProfile[i2 + 1].X, nextProfile[i2 + 1].Y, nextProfile[i2 + 1].Z);

				for (int j = 0; j < roundCount; j++)
				{
					i2++;

					vertices3[n++] = new Vector3(vertices2[i2].X, vertices2[i2].Y, vertices2[i2].Z);
					vertices3[n++] = new Vector3(nextProfile[i2].X, nextProfile[i2].Y, nextProfile[i2].Z);
					vertices3[n++] = new Vector3(vertices2[i2 + 1].X,	vertices2[i2 + 1].Y, vertices2[i2 + 1].Z);

					vertices3[n++] = new Vector3(vertices2[i2 + 1].X, vertices2[i2 + 1].Y, vertices2[i2 + 1].Z);
					vertices3[n++] = new Vector3(nextProfile[i2].X, nextProfile[i2].Y, nextProfile[i2].Z);
					vertices3[n++] = new Vector3(nextProfile[i2 + 1].X, nextProfile[i2 + 1].Y, nextProfile[i2 + 1].Z);
				}

				// i2 is now the last profile index, the top inner point, which the top triangle
				// joins to the axis.
				i2++;
				vertices3[n++] = new Vector3(topCenter.X, topCenter.Y, topCenter.Z);
				vertices3[n++] = new Vector3(vertices2[i2].X, vertices2[i2].Y, vertices2[i2].Z);
				vertices3[n++] = new Vector3(nextProfile[i2].X, nextProfile[i2].Y, nextProfile[i2].Z);

				//swap vertices
				Vector3[] temp = vertices2;
				vertices2 = nextProfile;
				nextProfile = temp;

				sectorAngle += sectorStep;
			}

			i2 = 0;
			// The end cap repeats the start cap's triangles with each triangle's last two vertices
			// swapped, which reverses their winding order relative to the start cap.
			for (int i = 0; i < roundCount; i++)
			{
				vertices3[n++] = new Vector3(endRoundCenters[0].X, endRoundCenters[0].Y, endRoundCenters[0].Z);
				vertices3[n++] = new Vector3(vertices2[i2 + 1].X, vertices2[i2 + 1].Y, vertices2[i2 + 1].Z);
				vertices3[n++] = new Vector3(vertices2[i2].X, vertices2[i2].Y, vertices2[i2].Z);
				i2++;
			}
			i2++;

			for (int i = 0; i < roundCount; i++)
			{
				vertices3[n++] = new Vector3(endRoundCenters[1].X, endRoundCenters[1].Y, endRoundCenters[1].Z);
				vertices3[n++] = new Vector3(vertices2[i2 + 1].X, vertices2[i2 + 1].Y, vertices2[i2 + 1].Z);
				vertices3[n++] = new Vector3(vertices2[i2].X, vertices2[i2].Y, vertices2[i2].Z);
				i2++;
			}

			vertices3[n++] = new Vector3(endRoundCenters[0].X, endRoundCenters[0].Y, endRoundCenters[0].Z);
			vertices3[n++] = new Vector3(endRoundCenters[1].X, endRoundCenters[1].Y, endRoundCenters[1].Z);
			vertices3[n++] = new Vector3(vertices2[roundCount].X, vertices2[roundCount].Y, vertices2[roundCount].Z);

			vertices3[n++] = new Vector3(endRoundCenters[1].X, endRoundCenters[1].Y, endRoundCenters[1].Z);
			vertices3[n++] = new Vector3(vertices2[roundCount + 1].X, vertices2[roundCount + 1].Y, vertices2[roundCount + 1].Z);
			vertices3[n++] = new Vector3(vertices2[roundCount].X, vertices2[roundCount].Y, vertices2[roundCount].Z);

			//Top piece 2 x triangle
			vertices3[n++] = new Vector3(topCenter.X, topCenter.Y, topCenter.Z);
			vertices3[n++] = new Vector3(vertices2[0].X, vertices2[0].Y, vertices2[0].Z);
			vertices3[n++] = new Vector3(bottomCenter.X, bottomCenter.Y, bottomCenter.Z);

			vertices3[n++] = new Vector3(topCenter.X, topCenter.Y, topCenter.Z);
			vertices3[n++] = new Vector3(vertices2[profileCount - 1].X, vertices2[profileCount - 1].Y, vertices2[profileCount - 1].Z);
			vertices3[n++] = new Vector3(vertices2[0].X, vertices2[0].Y, vertices2[0].Z);

			// Every vertex gets the same color, intColor.
			ColoredVertex3D[] vertices = new ColoredVertex3D[vertices3.Length];

			for (int i = 0; i < vertices3.Length; i++)
			{
				//center of "pie" is translated to middle of the oval, so that rotating is easier
				vertices[i] = new ColoredVertex3D(vertices3[i].X + offsetX, vertices3[i].Y, vertices3[i].Z + offsetZ, ref intColor);
			}

			DrawData11 data = new DrawData11(this);

			data.PrimitiveType = PrimitiveTopology.TriangleList;
			data.VertexData3D = vertices;
			data.VertexCount = vertices.Length;
			data.VertexFormat = 28;
			data.DrawOrder_ = DrawData11.DrawOrder.DrawFigures3D;

			// The vertex buffer is filled here from VertexData3D; the rectangle method above makes
			// no such call.
			FillVertexBuffer<ColoredVertex3D>(data.VertexData3D, true, data.PrimitiveType == PrimitiveTopology.TriangleList);

			return data;
		}
		#endregion Own methods
	}
}
