/*
 * Builds GPU geometry for gauge-style shapes: a rotated rectangle shaded across its width through
 * three colours, ring sectors of a circle or an ellipse filled with an inner-to-outer gradient,
 * thick arc outlines passed on to MakeLineDrawData, and batches of gradient-filled rectangles. The
 * circle and arc builders pick their sample count as |sweep| × sqrt(radius / 2), so larger or
 * longer arcs get more segments, and both report the sector's bounding box through drawArea. The
 * triangle builders emit plain triangle lists, flip math y into screen y by subtracting it from
 * the centre's y, and store the array either in DefaultVertices or, through
 * HelperVertexPositionColorsDefaultToColored, in ColoredVertices, as swuia decides. Most methods
 * take drawData by reference, reuse it when it is already a DrawDataInternal and otherwise create
 * one and hand it back; the rectangle-list method instead returns a new one.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using Arction.DirectXInit;
using Microsoft.Win32.SafeHandles;
using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.Mathematics.Interop;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.RenderingEngine9
{
	public partial class RenderingEngine9 : RenderingEngineBase
	{
		/// <summary>
		/// Fills a width × height rectangle with two quads: the left half blends colorLeft into
		/// colorCenter and the right half blends colorCenter into colorRight. The rectangle is
		/// rotated by angle degrees about center, and anchor, given as fractions of its size, picks
		/// which point of the rectangle sits on center.
		/// </summary>
		public override void MakeCylinder(PointFloat anchor, PointFloat center, float width, float height, float angle, ColorRD colorLeft, ColorRD colorCenter, ColorRD colorRight,  ref DrawData drawData)
		{
			// Reuses the caller's draw data when it is already this engine's internal type;
			// anything else, including null, is replaced by a new object that is written back
			// through the ref parameter.
			DrawDataInternal drawDataInternal = drawData as DrawDataInternal;
			if (drawDataInternal == null)
			{
				drawDataInternal = new DrawDataInternal(this);
				drawData = drawDataInternal;
			}
			
			// Converts degrees to radians; the matrix named scale only rotates, about the local
			// origin that is later moved onto center.
			float radian = angle *(float)Math.PI /180;
			Matrix scale = Matrix.RotationZ(radian);
			// Four triangles of three vertices each: slots 0-5 cover the left half and slots 6-11
			// the right half, so shared corners are repeated rather than indexed.
			var pointsArray = new VertexPositionColor[12];

			drawDataInternal.PrimitiveType = AnnotationPrimitiveType.Triangles;

            // Shifts the local rectangle so that the anchor fraction lands on the origin. With
            // anchor (0.5, 0.5), cx and cy are 0 and the rectangle is centred. With anchor (0, 0),
            // cx = width/2 and cy = -height/2, so at angle 0 the rectangle spans center.X to
            // center.X + width and, after the y flip, center.Y to center.Y + height.
            float cx = (0.5f - anchor.X) * width;			
            float cy = (anchor.Y-0.5f)*height;
            // p1 is the low corner and p6 the high one; p4x is the middle line where colorCenter
            // sits.
            float p1x = -width / 2 + cx;
            float p1y = -height / 2 + cy;
			
            float p4x = cx;
			
            float p6x = width / 2 + cx;
            float p6y = height /2 + cy;

            float centerX = center.X;
			float centerY = center.Y;

		
			Vector2 position = new Vector2(p1x, p1y);
			position = Vector2.TransformCoordinate(position, scale);            
			// Screen y grows downward, so the rotated local y is subtracted from the centre's y.
			// This point fills slots 0 and 5 because both left-half triangles use it.
			pointsArray[0] = new VertexPositionColor(centerX + position.X, centerY - position.Y, colorLeft.ToArgb());
			pointsArray[5] = new VertexPositionColor(centerX + position.X, centerY - position.Y, colorLeft.ToArgb());
			
			position = new Vector2(p1x, p6y);
			position = Vector2.TransformCoordinate(position, scale);
			pointsArray[1] = new VertexPositionColor(centerX + position.X, centerY - position.Y, colorLeft.ToArgb());
						
			// The middle line at p6y is shared by slot 2 (first left triangle), slot 3 (second
			// left triangle) and slot 7 (first right triangle), all coloured colorCenter.
			position = new Vector2(p4x, p6y);
			position = Vector2.TransformCoordinate(position, scale);
			pointsArray[2] = new VertexPositionColor(centerX + position.X, centerY - position.Y, colorCenter.ToArgb());
			pointsArray[3] = new VertexPositionColor(centerX + position.X, centerY - position.Y, colorCenter.ToArgb());
			pointsArray[7] = new VertexPositionColor(centerX + position.X, centerY - position.Y, colorCenter.ToArgb());

			// The middle line at p1y fills slots 4, 6 and 11; together with slot 2's point it
			// forms the seam where the two halves meet in colorCenter.
			position = new Vector2(p4x, p1y);
			position = Vector2.TransformCoordinate(position, scale);
			pointsArray[4] = new VertexPositionColor(centerX + position.X, centerY - position.Y, colorCenter.ToArgb());
			pointsArray[6] = new VertexPositionColor(centerX + position.X, centerY - position.Y, colorCenter.ToArgb());
			pointsArray[11] = new VertexPositionColor(centerX + position.X, centerY - position.Y, colorCenter.ToArgb());

			// The right-edge corners carry colorRight: slots 8 and 9 share this one and slot 10
			// takes the other, which gives the right-half triangles (6,7,8) and (9,10,11).
			position = new Vector2(p6x, p6y);
			position = Vector2.TransformCoordinate(position, scale);
			pointsArray[8] = new VertexPositionColor(centerX + position.X, centerY - position.Y, colorRight.ToArgb());
			pointsArray[9] = new VertexPositionColor(centerX + position.X, centerY - position.Y, colorRight.ToArgb());


			position = new Vector2(p6x, p1y);
			position = Vector2.TransformCoordinate(position, scale);
			pointsArray[10] = new VertexPositionColor( centerX + position.X,  centerY - position.Y,colorRight.ToArgb());  
            
            // The same array goes either straight into the default vertex slot or, through
            // HelperVertexPositionColorsDefaultToColored, into the coloured slot, as swuia
            // selects.
            if(swuia)
            {
				drawDataInternal.DefaultVertices = pointsArray;
			}
			else
			{
				drawDataInternal.ColoredVertices = HelperVertexPositionColorsDefaultToColored(pointsArray);
			}

		}

        #region Gauge series methods
		/// <summary>
        /// Manages and creates draw data for arc series.
        /// </summary>        
        public override void MakeArcSectorDrawData(PointFloat center, double beginAngle, double endAngle, double angleIncInner, double angleIncOuter, double radius, ColorRD colorInner, ColorRD colorOuter, double thickness, bool separateLines,
            LinePattern linePattern, int linePatternScale, ref PointFloat[] drawDataBorderLinePoints, ref RectangleRD drawArea, ref DrawData drawData)
        {
            // Below a radius of 1 the caller's draw data is disposed and nulled, and drawArea is
            // left as it was.
            if (radius < 1)
            {
                // if there is no available space, just make it so
                DrawData.DisposeAndNull(ref drawData);
                return;
            }

            var xc = center.X;
            var yc = center.Y;

            // decide how many points will be used to define the arc
            double twoPi = 2 * Math.PI;
            double anStart = beginAngle;
            double anEnd = endAngle;
            bool closed = false;
            // C#'s % keeps the sign of the dividend, so a negative sweep stays negative and the
            // points then run the other way; only whole turns are removed.
            double deltaAn = (anEnd - anStart) % twoPi;
            // A sweep within 1e-5 of 0 or of 2π becomes a full closed ring, so equal begin and end
            // angles give a complete circle rather than an empty arc.
            if (Math.Abs(deltaAn) < 0.00001 || Math.Abs(deltaAn - twoPi) < 0.00001)
            {
                deltaAn = twoPi;
                closed   = true;
            }
            // The segment count is |sweep| × radius / sqrt(2 × radius), which equals |sweep| ×
            // sqrt(radius / 2). For a full circle of radius 100 this is 6.283 × 7.071 ≈ 44.4,
            // truncated to 44.
            int numAr = (int)Math.Abs(deltaAn * radius / Math.Sqrt(2 * radius));

            // An arc shorter than one segment, or one needing more than 20000, returns early and
            // leaves both drawData and drawArea untouched.
            if (numAr < 1)
                return;

            if (numAr > 20000)
                return;

            // There is one more slot than segments so the end point has room; in the closed case
            // that slot receives a copy of the first point.
            PointFloat[] vertices = new PointFloat[numAr + 1];

            // calculate the arc vertices
            double an = anStart;
            float xx = (float)Math.Cos(an);
            float yy = (float)Math.Sin(an);
            float x = (float)(xc + xx * radius);
            float y = (float)(yc - yy * radius);
            double increment = deltaAn / numAr;
            // Closed rings compute numAr points and reuse point 0 as the last one; open arcs
            // compute numAr + 1 points, the last of them at start + numAr × increment, which is
            // the end of the sweep.
            int numArPoints = closed ? numAr : numAr + 1;            
            for (int i = 0; i < numArPoints; i++)
            {
                x = (float)(xc + Math.Cos(an) * radius);
                y = (float)(yc - Math.Sin(an) * radius);
                vertices[i].X = x;
                vertices[i].Y = y;
                an += increment;
            }
            if (closed)
            {
                // nice seamless closed arcs requires that these 2 vertices are the same 
                vertices[numAr].X = vertices[0].X;
                vertices[numAr].Y = vertices[0].Y;
            }

            // we need an even number
            numAr = numAr & 0x7FFFFFFE;

            // tmp vars
            double beginAngInner = beginAngle + angleIncInner;
            // From here on the method only computes drawArea. The inner and outer edges are each
            // pulled in by their own angle at both ends and stepped over numAr, which has just
            // been rounded down to an even value (45 becomes 44).
            double endAngInner = endAngle - angleIncInner;
            double incInner = (endAngInner - beginAngInner) / numAr;
            double beginAngOuter = beginAngle + angleIncOuter;
            double endAngOuter = endAngle - angleIncOuter;
            double incOuter = (endAngOuter - beginAngOuter) / numAr;
            double outerR = radius;
            // A thickness larger than the radius puts the inner edge on the centre instead of
            // producing a negative radius.
            double innerR = outerR - thickness;
            if (innerR < 0)
                innerR = 0;

            var c0 = colorInner.ToArgb();
            var c1 = colorOuter.ToArgb();

            // The first inner and outer points sit at the inset begin angles; each pass then moves
            // one step and widens the box using both the previous and the current points.
            double an0 = beginAngInner;
            double an1 = beginAngOuter;
            float x10 = (float)(xc + Math.Cos(an1) * outerR);
            float y10 = (float)(yc - Math.Sin(an1) * outerR);
            float x00 = (float)(xc + Math.Cos(an0) * innerR);
            float y00 = (float)(yc - Math.Sin(an0) * innerR);

            // watch out for gradients and equal last/first
            int clockwise = numAr * 2; 

            //// calculate draw area based on outer boundary            
            float left = 0, top = 0, right = 0, bottom = 0;
            // Running extremes: destlel holds the smallest x, destrig the smallest y, desttop the
            // largest x and destbot the largest y.
            float destlel = float.MaxValue, destrig = float.MaxValue, desttop = float.MinValue, destbot = float.MinValue;

            for (int i = 0; i < numAr; i++)
            {             
                // The last pass snaps to the exact end angles, so rounding in the repeated
                // additions cannot leave the box short of the sector's end.
                if (i == numAr - 1)
                {
                    an0 = endAngInner;
                    an1 = endAngOuter;
                }
                else
                {
                    an0 += incInner;
                    an1 += incOuter;
                }

                left = (float)(xc + Math.Cos(an1) * outerR);  
                top = (float)(yc - Math.Sin(an1) * outerR);
                right = (float)(xc + Math.Cos(an0) * innerR);  
                bottom = (float)(yc - Math.Sin(an0) * innerR);

                // for line closure
                clockwise--;

                if (x10 < destlel) destlel = x10;
                if (y10 < destrig) destrig = y10;
                if (left < destlel) destlel = left;
                if (top < destrig) destrig = top;
                if (x00 < destlel) destlel = x00;
                if (y00 < destrig) destrig = y00;
                if (right < destlel) destlel = right;
                if (bottom < destrig) destrig = bottom;
                if (desttop < x10) desttop = x10;
                if (destbot < y10) destbot = y10;
                if (desttop < left) desttop = left;
                if (destbot < top) destbot = top;
                if (desttop < x00) desttop = x00;
                if (destbot < y00) destbot = y00;
                if (desttop < right) desttop = right;
                if (destbot < bottom) destbot = bottom;

                x10 = left;
                y10 = top;
                x00 = right;
                y00 = bottom;
            }
            // The top-left corner comes from the minima, and the width and height come from the
            // spans; for example, x from 40 to 160 gives left 40 and width 120.
            drawArea = new RectangleRD(destlel, destrig, desttop - destlel, destbot - destrig);

            DrawDataInternal ddi = drawData as DrawDataInternal;
            if (ddi == null)            
            {
                drawData = ddi = new DrawDataInternal(this);
            }        

            // The ring thickness becomes the width of the stroke.
            float ft = (float)thickness;
            if (separateLines)
            {
                // The arc points are taken in pairs, (0,1), (2,3) and so on, each drawn as its own
                // line, and every entry takes the inner colour.
                PointFloat[] lvertices = new PointFloat[(vertices.Length / 2) * 2];
                // (vertices.Length / 2) × 2 drops a trailing odd entry. A closed ring of 44
                // segments has 45 entries, of which 44 form 22 pairs, and the repeated seam point
                // is left out.
                for (int i = 0; i < vertices.Length / 2; i++)
                {
                    var pt0 = vertices[i * 2];
                    var pt1 = vertices[i * 2 + 1];
                    lvertices[i * 2] = pt0;
                    lvertices[i * 2 + 1] = pt1;
                }
                int[] colors = new int[lvertices.Length];
                for (int i = 0; i < lvertices.Length; i++)
                {
                    colors[i] = colorInner.ToArgb();
                }
                DrawData dd = ddi;
                // dd is a local of type DrawData because a ref argument must match the parameter
                // type exactly. The call uses mitered joints and no antialiasing, and passes the
                // pattern settings through.
                MakeLineDrawData(lvertices, true, ft, linePattern, linePatternScale, RenderingDefinitions.LineAntialias.NoAntialiasing, c0,
                    LineJointMitering.Miter,
                    allowEndJoint: true,
                    forceBeginJoint: false,
                    colors: colors,
                    drawData: ref dd );
                // Whatever MakeLineDrawData left in dd is stored back into the caller's reference
                // through an as-cast.
                drawData = dd as DrawDataInternal;
            }
            else
            {
                // Without separateLines, the whole arc, seam point included, goes to
                // MakeLineDrawData as one run, with false instead of true as the second argument.
                int[] colors = new int[vertices.Length];
                for (int i = 0; i < vertices.Length; i++)
                {
                    colors[i] = colorInner.ToArgb();
                }
                DrawData dd = ddi;
                MakeLineDrawData(vertices, false, ft, linePattern, linePatternScale, RenderingDefinitions.LineAntialias.NoAntialiasing, c0,
                    LineJointMitering.Miter,
                    allowEndJoint: true,
                    forceBeginJoint: false,
                    colors: colors,
                    drawData: ref dd);
                drawData = dd as DrawDataInternal;
            }       
        }

        /// <summary>
        /// Manages and creates draw data for circular series.
        /// </summary>        
        public override void MakeCircleSectorDrawData(PointFloat center, double beginAngle, double endAngle, double angleIncInner, double angleIncOuter,  double radius, ColorRD colorInner, ColorRD colorOuter, double thickness,  ref PointFloat[] drawDataBorderLinePoints, ref RectangleRD drawArea,  ref DrawData drawData)
        {
            // Uses the same guard as the arc builder: a radius below 1 disposes and nulls
            // drawData.
            if (radius < 1)
            {
                // if there is no available space, just make it so
                DrawData.DisposeAndNull(ref drawData);
                return;
            }

            var xc = center.X;
            var yc = center.Y;

            double twoPi = 2 * Math.PI;
            double anStart = beginAngle;
            double anEnd = endAngle;
            double deltaAn = anEnd - anStart;
            // Unlike the arc builder, no modulo is applied here. A backwards sweep returns at once
            // and leaves drawData, drawArea and the border points unchanged.
            if (deltaAn < 0) 
                return;
            // Sweeps of a full turn or more are cut to exactly 2π, and endAngle is moved to match,
            // so the ring never overlaps itself.
            if (deltaAn >= twoPi)
            {
                deltaAn = twoPi;
                endAngle = beginAngle + deltaAn;
            }

            // Uses the arc builder's count rule, raised to at least m_DefaultMinArcPointCount so
            // that small sectors still get several slices.
            int numAr = Math.Max( (int)Math.Abs(deltaAn * radius / Math.Sqrt(2 * radius)), m_DefaultMinArcPointCount);

            // Counts above 20000 return early and leave all outputs unchanged.
            if (numAr > 20000)
                return;
            if (numAr > 50000)
                numAr = 50000;

            // we need an even number
            numAr = numAr & 0x7FFFFFFE;

            // tmp vars
            double beginAngInner = beginAngle + angleIncInner;
            double endAngInner = endAngle - angleIncInner;
            // The steps divide by numAr - 1 because the angles advance only after each pass. Slice
            // 0 therefore has zero width, and the remaining numAr - 1 slices span the sweep; with
            // numAr = 4 there are three steps of a third of the sweep each.
            double incInner = (endAngInner - beginAngInner) / (numAr - 1);
            double beginAngOuter = beginAngle + angleIncOuter;
            double endAngOuter = endAngle - angleIncOuter;
            double incOuter = (endAngOuter - beginAngOuter) / (numAr - 1);
            // Six vertices per slice: two triangles joining the previous and current inner and
            // outer points.
            var vertices = new VertexPositionColor[numAr * 6];
            // Entries 0..numAr hold inner points running from begin to end, entries numAr + 1..2 ×
            // numAr hold outer points running from end back to begin, and entry 2 × numAr + 1
            // returns to the inner start.
            drawDataBorderLinePoints = new PointFloat[numAr * 2 + 2]; // allow for some closing verts
            double outerR = radius;
            // A thickness beyond the radius turns the sector into a full pie wedge from the
            // centre.
            double innerR = outerR - thickness ;
            if (innerR < 0)
                innerR = 0;

            var c0 = colorInner.ToArgb();
            var c1 = colorOuter.ToArgb();

            double an0 = beginAngInner;
            double an1 = beginAngOuter;
            float x10 = (float)(xc + Math.Cos(an1) * outerR);
            float y10 = (float)(yc - Math.Sin(an1) * outerR);
            float x00 = (float)(xc + Math.Cos(an0) * innerR);
            float y00 = (float)(yc - Math.Sin(an0) * innerR);

            // watch out for gradients and equal last/first
            int clockwise = numAr * 2;

            //// calculate draw area based on outer boundary            
            float left = 0, top = 0, right = 0, bottom = 0;
            float destlel = float.MaxValue, destrig = float.MaxValue, desttop = float.MinValue, destbot = float.MinValue;
            
            for (int i = 0; i < numAr; i++)
            {             
                // The last slice snaps to the exact end angles, so accumulated rounding cannot
                // leave a gap at the end.
                if (i == numAr - 1)
                {
                    an0 = endAngInner;
                    an1 = endAngOuter;
                }

                // left/top hold the current outer point and right/bottom the current inner point;
                // x10/y10 and x00/y00 still hold the previous ones.
                left = (float)(xc + Math.Cos(an1) * outerR);  
                top = (float)(yc - Math.Sin(an1) * outerR);
                right = (float)(xc + Math.Cos(an0) * innerR);  
                bottom = (float)(yc - Math.Sin(an0) * innerR);

                // First triangle: previous inner, current inner, previous outer. Inner vertices
                // take colorInner and outer vertices take colorOuter, so the fill blends radially
                // across the thickness.
                vertices[i * 6 + 0].X = x00;
                vertices[i * 6 + 0].Y = y00;
                vertices[i * 6 + 0].Color = c0;

                vertices[i * 6 + 1].X = right;
                vertices[i * 6 + 1].Y = bottom;
                vertices[i * 6 + 1].Color = c0;

                vertices[i * 6 + 2].X = x10;
                vertices[i * 6 + 2].Y = y10;
                vertices[i * 6 + 2].Color = c1;

                // Second triangle: current inner, current outer, previous outer, which completes
                // the quad between the two spokes.
                vertices[i * 6 + 3].X = right;
                vertices[i * 6 + 3].Y = bottom;
                vertices[i * 6 + 3].Color = c0;

                vertices[i * 6 + 4].X = left;
                vertices[i * 6 + 4].Y = top;
                vertices[i * 6 + 4].Color = c1;

                vertices[i * 6 + 5].X = x10;
                vertices[i * 6 + 5].Y = y10;
                vertices[i * 6 + 5].Color = c1;

                // inner boundary
                drawDataBorderLinePoints[i].X = x00;
                // Entry i gets the slice's previous inner point, so entries 0 and 1 both hold the
                // begin point because slice 0 has zero width.
                drawDataBorderLinePoints[i].Y = y00;
                // outer boundary
                drawDataBorderLinePoints[clockwise].X = left;
                // The outer run is written backwards from 2 × numAr, so pass numAr - 1 lands the
                // end outer point at numAr + 1.
                drawDataBorderLinePoints[clockwise].Y = top;
                if (i == 0)
                {
                    // outer/border line must be closed
                    drawDataBorderLinePoints[numAr * 2].X = x10;
                    drawDataBorderLinePoints[numAr * 2].Y = y10;
                    // duplication is good on GPU, so it draws the inner line too
                    drawDataBorderLinePoints[numAr * 2 + 1].X = x00;
                    // This is the last slot of the outline.
                    drawDataBorderLinePoints[numAr * 2 + 1].Y = y00;
                }
                clockwise--;

                // The bounding box is built as in the arc builder, here from the same points that
                // go into the triangles.
                if (x10 < destlel) destlel = x10;
                if (y10 < destrig) destrig = y10;
                if (left < destlel) destlel = left;
                if (top < destrig) destrig = top;
                if (x00 < destlel) destlel = x00;
                if (y00 < destrig) destrig = y00;
                if (right < destlel) destlel = right;
                if (bottom < destrig) destrig = bottom;
                if (desttop < x10) desttop = x10;
                if (destbot < y10) destbot = y10;
                if (desttop < left) desttop = left;
                if (destbot < top) destbot = top;
                if (desttop < x00) desttop = x00;
                if (destbot < y00) destbot = y00;
                if (desttop < right) desttop = right;
                if (destbot < bottom) destbot = bottom;

                x10 = left;
                y10 = top;
                x00 = right;
                y00 = bottom;

                // The angles advance after use, which is why slice 0 repeats the begin angle.
                an0 += incInner;
                an1 += incOuter;
            }

            // close the line loop for outer boundary
            drawDataBorderLinePoints[numAr].X = right;
            // After the loop, right/bottom hold the inner point at the end angle; it fills entry
            // numAr, between the forward inner run and the backward outer run.
            drawDataBorderLinePoints[numAr].Y = bottom;

            drawArea = new RectangleRD(destlel, destrig, desttop - destlel, destbot - destrig);
            
            DrawDataInternal ddi = drawData as DrawDataInternal;
            if (ddi == null)
            {
                drawData = ddi = new DrawDataInternal(this);
            }
            // Only the triangle list goes into the draw data; the outline reaches the caller
            // through the ref array.
            ddi.PrimitiveType = AnnotationPrimitiveType.Triangles;
            if (swuia)
            {                
                ddi.DefaultVertices = vertices;
            }
            else
            {
                ddi.ColoredVertices = HelperVertexPositionColorsDefaultToColored(vertices);
            }
            
        }

        /// <summary>
        /// Manages and creates draw data for ellipse series.
        /// </summary>
        public override void MakeEllipseSectorDrawData(PointFloat center, double startAngle, double endAngle, double axisAngle, float width, float height, ColorRD colorInner, ColorRD colorOuter, float thickness,  ref DrawData drawData)
        {
            // The segment count treats half the diagonal of the bounding box as a radius and uses
            // the full-turn form of the circle rule, 2π × sqrt(r / 2), whatever the sweep. For
            // example, width 120 and height 160 give r = 100 and 44 segments.
            var r = Math.Sqrt(width*width + height*height)/2.0;
            int numAr = (int)(2 * Math.PI * r / Math.Sqrt(2 * r));
            if (numAr < 1)
            {
                // if there is no available space, just make it so
                DrawData.DisposeAndNull(ref drawData);
                return;
            }

            // Each segment spans an equal share of the sweep; a reversed sweep gives a negative
            // step, and the segments then run the other way.
            double an = (endAngle - startAngle) / numAr;
            var vertices = new VertexPositionColor[numAr * 6];
            double halfw = width/2.0;
            double halfh = height/2.0;
            // Each inner half-axis is shortened by thickness / 2 and floored at zero, so a
            // thickness of width or more fills to the centre along that axis.
            double thoutW = (width-thickness)/2.0;
            double thoutH = (height-thickness)/2.0;
            if (thoutW < 0) thoutW = 0;
            if (thoutH < 0) thoutH = 0;

            var c0 = colorInner.ToArgb();
            var c1 = colorOuter.ToArgb();
            var xc = center.X;
            var yc = center.Y;
            // startAngle is the ellipse's parameter angle, which equals the polar angle only when
            // width equals height.
            var cosAngle = (float)Math.Cos(startAngle);
            var sinAngle = (float)Math.Sin(startAngle);
            var cosG = (float)Math.Cos(axisAngle);
            var sinG = (float)Math.Sin(axisAngle);
            // This is a point on the ellipse with half-axes a = halfw and b = halfh, rotated by g
            // = axisAngle: x = a·cos t·cos g − b·sin t·sin g and y = a·cos t·sin g + b·sin t·cos
            // g, with y then subtracted from yc for screen coordinates.
            float x10 = (float)(xc + halfw * cosAngle * cosG - halfh * sinAngle * sinG);
            float y10 = (float)(yc - halfw * cosAngle * sinG - halfh * sinAngle * cosG);
            // The same formula with the inner half-axes gives the inner edge point.
            float x00 = (float)(xc + thoutW * cosAngle * cosG - thoutH * sinAngle * sinG);
            float y00 = (float)(yc - thoutW * cosAngle * sinG - thoutH * sinAngle * cosG);

            // Unlike the circle builder, the angle advances before the points are computed, so
            // every slice has width. The last slice ends at startAngle + numAr × step, without
            // snapping.
            for (int i = 0; i < numAr; i++)
            {
                startAngle += an;
                cosAngle = (float)Math.Cos(startAngle);
                sinAngle = (float)Math.Sin(startAngle);
                var x1 = (float)(xc + halfw * cosAngle * cosG - halfh * sinAngle * sinG);
                var y1 = (float)(yc - halfw * cosAngle * sinG - halfh * sinAngle * cosG);
                var x0 = (float)(xc + thoutW * cosAngle * cosG - thoutH * sinAngle * sinG);
                var y0 = (float)(yc - thoutW * cosAngle * sinG - thoutH * sinAngle * cosG);
                // Uses the same two-triangle pattern and radial colouring as the circle sector:
                // previous inner, current inner, previous outer, then current inner, current
                // outer, previous outer.
                vertices[i * 6 + 0].X = x00;
                vertices[i * 6 + 0].Y = y00;
                vertices[i * 6 + 0].Color = c0;

                vertices[i * 6 + 1].X = x0;
                vertices[i * 6 + 1].Y = y0;
                vertices[i * 6 + 1].Color = c0;

                vertices[i * 6 + 2].X = x10;
                vertices[i * 6 + 2].Y = y10;
                vertices[i * 6 + 2].Color = c1;

                vertices[i * 6 + 3].X = x0;
                vertices[i * 6 + 3].Y = y0;
                vertices[i * 6 + 3].Color = c0;

                vertices[i * 6 + 4].X = x1;
                vertices[i * 6 + 4].Y = y1;
                vertices[i * 6 + 4].Color = c1;

                vertices[i * 6 + 5].X = x10;
                vertices[i * 6 + 5].Y = y10;
                vertices[i * 6 + 5].Color = c1;

                x10 = x1;
                y10 = y1;
                x00 = x0;
                y00 = y0;
            }

            // No bounding box or outline is produced here.
            DrawDataInternal ddi = drawData as DrawDataInternal;
            if (ddi == null)
            {
                drawData = ddi = new DrawDataInternal(this);
            }
            ddi.PrimitiveType = AnnotationPrimitiveType.Triangles;     
            if (swuia)
            {
                ddi.DefaultVertices = vertices;
            }
            else
            {
                ddi.ColoredVertices = HelperVertexPositionColorsDefaultToColored(vertices);
            }
        }      
        
		#endregion 

        #region Multi-color rect method
		/// <summary>
		/// DirectX 9 method for 3 color multi-colored rect.
		/// </summary>
		public override DrawData MakeMultiColorRectListDrawData(PointFloat[] centerPoints, float width, float height, float borderWidth, float angle, Shape shape,  GradientFillPoint gradientFill, Direction linearGradientDirection,  ColorRD color1, ColorRD color2, ColorRD color3,  ColorRD colorBorder, int[] primaryColors)
		{
			VertexPositionColor[] array = null;

            // Each centre gets one rectangle; primaryColors must have at least as many entries as
            // centerPoints, one colour per rectangle.
            int numcenters = centerPoints.Length;

			int numVertices = 4;
			// Corners start as the ±1 unit square, are scaled to half the width and height, and
			// are then rotated by -angle degrees. SharpDX multiplies row vectors, so matrix ×
			// rotation applies the scaling first.
			var matrix = Matrix.Scaling(width / 2 , height / 2 , 0);
			var rotation = Matrix.RotationZ(-angle * (float)Math.PI / 180);
			var rectPoints = new Vector2[numVertices]; 
			// Before rotation, in screen coordinates where y grows downward, the corners are 0
			// top-right, 1 bottom-right, 2 bottom-left and 3 top-left. No y flip follows, so these
			// offsets are added to the centres unchanged.
			rectPoints[0].X = 1;
			rectPoints[0].Y = -1;
			rectPoints[1].X = 1;
			rectPoints[1].Y = 1;
			rectPoints[2].X = -1;
			rectPoints[2].Y = 1;
			rectPoints[3].X = -1;
			rectPoints[3].Y = -1;
			
			for (int i = 0; i < numVertices; i++)
				rectPoints[i] = Vector2.TransformCoordinate(rectPoints[i], matrix * rotation);

			// Corner-origin fills, middle-origin fills and equal color1 and color2 use two
			// triangles per rectangle with one colour per corner; any other fill point uses a
			// four-triangle fan from the centre.
			if (gradientFill == GradientFillPoint.OriginMiddle ||  gradientFill == GradientFillPoint.OriginCorner || color1 == color2)
			{
				// Triangle one uses corners 3, 0, 2 and triangle two uses corners 0, 1, 2, which
				// splits the rectangle along its 0-2 diagonal.
				var xx11 = rectPoints[3].X;
				var xx12 = rectPoints[0].X;
				var xx13 = rectPoints[2].X;
				var yy11 = rectPoints[3].Y;
				var yy12 = rectPoints[0].Y;
				var yy13 = rectPoints[2].Y;

				var xx21 = rectPoints[0].X;
				var xx22 = rectPoints[1].X;
				var xx23 = rectPoints[2].X;
				var yy21 = rectPoints[0].Y;
				var yy22 = rectPoints[1].Y;
				var yy23 = rectPoints[2].Y;

				int numVert = 2;
				int numTri = 3;
				// Six vertices per rectangle: two triangles of three.
				array = new VertexPositionColor[centerPoints.Length * numVert * numTri];
				int vertcounter = 0;
				int arrayColor;
                var color2ARGB = color2.ToArgb();
                for (int i = 0; i < numcenters; i++)
				{
                    arrayColor = primaryColors[i];
					// && binds tighter than ||, so the test reads (OriginCorner and AxisX) or
					// OriginMiddle. When it holds, color2ARGB takes the primary colour, all four
					// corners end up equal and the fill is flat. The test is the same on every
					// pass, so the value is set again for each rectangle.
					if(gradientFill == GradientFillPoint.OriginCorner && linearGradientDirection == Direction.AxisX || gradientFill == GradientFillPoint.OriginMiddle)
						color2ARGB = arrayColor;

					// col1, col2, col3 and col4 colour corners 3 (top-left), 2 (bottom-left), 0
					// (top-right) and 1 (bottom-right), as the writes below show. Directions not
					// matched below keep this default: primary along the top and color2 along the
					// bottom.
					int col1 = arrayColor;
					int col2 = color2ARGB;
					int col3 = arrayColor;
					int col4 = color2ARGB;

					// LeftToRight and RightToLeft set the same values as the default.
					if (linearGradientDirection == Direction.RightToLeft || linearGradientDirection == Direction.LeftToRight)
					{
						col1 = arrayColor;
						col2 = color2ARGB;
						col3 = arrayColor;
						col4 = color2ARGB;
					}
					else if (linearGradientDirection == Direction.BottomToTop)
					{
						// BottomToTop swaps them: color2 along the top and primary along the
						// bottom.
						col1 = color2ARGB;
						col2 = arrayColor;
						col3 = color2ARGB;
						col4 = arrayColor;
					}
					else if (linearGradientDirection == Direction.AxisY || linearGradientDirection == Direction.TopLeftToBottomRight)
					{
						// Primary on the left corners, color2 on the right.
						col1 = arrayColor;
						col2= arrayColor;
						col3 = color2ARGB;
						col4 = color2ARGB;
					}
					else if (linearGradientDirection == Direction.BottomLeftToTopRight)
					{
						// color2 on the left corners, primary on the right.
						col1 = color2ARGB;
						col2 = color2ARGB;
						col3 = arrayColor;
						col4 = arrayColor;
					}

					// Each position is a corner offset added to this centre; the first triangle
					// writes corners 3, 0 and 2 with col1, col3 and col2.
					array[vertcounter].X = centerPoints[i].X + xx11;
					array[vertcounter].Y = centerPoints[i].Y + yy11;
					array[vertcounter].Color = col1;
					vertcounter++;
					array[vertcounter].X = centerPoints[i].X + xx12;
					array[vertcounter].Y = centerPoints[i].Y + yy12;
					array[vertcounter].Color = col3;
					vertcounter++;
					array[vertcounter].X = centerPoints[i].X + xx13;
					array[vertcounter].Y = centerPoints[i].Y + yy13;
					array[vertcounter].Color = col2;
					vertcounter++;
					// The second triangle writes corners 0, 1 and 2 with col3, col4 and col2, so
					// the shared diagonal corners keep the same colour in both triangles.
					array[vertcounter].X = centerPoints[i].X + xx21;
					array[vertcounter].Y = centerPoints[i].Y + yy21;
					array[vertcounter].Color = col3;
					vertcounter++;
					array[vertcounter].X = centerPoints[i].X + xx22;
					array[vertcounter].Y = centerPoints[i].Y + yy22;
					array[vertcounter].Color = col4;
					vertcounter++;
					array[vertcounter].X = centerPoints[i].X + xx23;
					array[vertcounter].Y = centerPoints[i].Y + yy23;
					array[vertcounter].Color = col2;
					vertcounter++;
				}
			}
			else
			{
				// The centre fan uses four triangles per rectangle, each from the centre to two
				// neighbouring corners, so the colour blends from the primary colour in the middle
				// to color2 at every edge.
				int vertexCount = 0;
                var color2AgrrB = color2.ToArgb();                    

                // Twelve vertices per rectangle: four triangles of three.
                array = new VertexPositionColor[numcenters * numVertices * 3];
                int primarycolor;
				for (int i = 0; i < numcenters; i++)
				{						
					primarycolor = primaryColors[i];
                    
                    // j walks corners 0..3, and idx2 wraps 3 back to 0 so the last triangle closes
                    // the fan between corner 3 and corner 0.
                    for (int j = 0; j < numVertices; j++)
					{
						array[vertexCount].X = centerPoints[i].X  ;
						array[vertexCount].Y = centerPoints[i].Y  ;
						array[vertexCount].Color = primarycolor;
						vertexCount++;							
						array[vertexCount].X = centerPoints[i].X + rectPoints[j].X;
						array[vertexCount].Y =  centerPoints[i].Y + rectPoints[j].Y;
						array[vertexCount].Color = color2AgrrB;
						vertexCount++;
						int idx2 = j + 1;
						if (j == numVertices - 1)
							idx2 = 0;
                        
						array[vertexCount].X =  centerPoints[i].X + rectPoints[idx2].X;
						array[vertexCount].Y =  centerPoints[i].Y + rectPoints[idx2].Y;
                        array[vertexCount].Color = color2AgrrB;							
						vertexCount++;
                    }
				}
			}

			// This builder creates a fresh DrawDataInternal on every call and returns it, instead
			// of reusing a caller's object.
			var drawData = new DrawDataInternal(this);
			drawData.PrimitiveType = AnnotationPrimitiveType.Triangles;
            // Makes the same swuia choice as the other builders, with the branches written the
            // other way round.
            if (!swuia)
            {
                drawData.ColoredVertices = HelperVertexPositionColorsDefaultToColored(array);
            }
            else
            {
                drawData.DefaultVertices = array;  
            }                
			
			return drawData;
            
		}
		#endregion
	}
}
