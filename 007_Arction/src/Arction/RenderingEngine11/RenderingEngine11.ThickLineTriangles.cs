/*
 * Turns a 2D point path into flat triangle lists for drawing thick lines, using SharpDX vector and
 * matrix math. In every returned array one element holds one vertex, and each three consecutive
 * elements form one triangle. Each line segment becomes a rectangle offset by half the width to
 * either side. Round joints and caps are triangle fans around a circle whose point count grows
 * with the width, and SolidLineRectangle bridges segment corners with two triangles instead. The
 * path is read either as independent point pairs (Arrow, Path and the connect-loop mode) or as a
 * polyline, where each segment's offset corners are computed one iteration ahead and reused by the
 * next. Vertices carry a per-point lidx, except in Line3DSolid, where they carry a float from
 * values; the methods share no state.
 */
using SharpDX;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Arction.RenderingEngine;
using System;
using System.Linq;
using System.ComponentModel.Composition;
using Arction.RenderingDefinitions;
using SharpDX.Direct3D;

namespace Arction.RenderingEngine11
{
   public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
   {
      //---------------------------------------------------------------------------
      // Drawing mehtods 

      #region Geometry functions

      TriangleD3D[] Arrow(PointFloat[] path, float diameter, LinePattern pattern, int stipple_factor, LineAntialias aa, int in_lidx, LineJointMitering mitering, int[] path_lidx_custom)
      {
         // Arrow reads the path as independent pairs (path[0], path[1]), (path[2], path[3]) and so
         // on, so an odd trailing point is ignored.
         int PathPtLen = path.Length;
         int Fill_lidx = in_lidx;

         // Is lidx array available
         if (path_lidx_custom == null || path_lidx_custom.Length != PathPtLen)
         {
            // A null lidx array, or one whose length differs from the path, is replaced by a fresh
            // array filled with in_lidx, so every later index read is in range; the caller's array
            // is not written to.
            path_lidx_custom = new int[PathPtLen];
            for (int i = 0; i < PathPtLen; i++)
               path_lidx_custom[i] = Fill_lidx;
         }

         // r is half the diameter, and every circle and offset below uses it; a path with fewer
         // than two points returns null before anything is allocated.
         float r = diameter / 2;
         if (PathPtLen < 2)
            return null;

         // Create cirlce with vertexes
         // Number of triangles evenly distributed around circle edge
         // Base vector
         int SegmentNum = 4 + 2 * (int)Math.Sqrt(diameter + diameter);
         // SegmentNum is 4 + 2 * floor(sqrt(2 * diameter)), so wider lines get smoother circles:
         // diameter 8 gives 4 + 2*4 = 12, diameter 2 gives 8, and any diameter below 0.5 gives the
         // minimum of 4.
         Vector2 p0 = new Vector2(1, 0f);
         // sm scales by r; multiplying m * sm rotates first and then scales, so each vec entry is
         // an offset from a circle center to one of SegmentNum points spaced evenly around a
         // circle of radius r.
         Matrix sm = Matrix.Scaling(r, r, 0);
         Matrix m = Matrix.Identity;
         Vector2[] vec = new Vector2[SegmentNum];
         // m is set at the end of each iteration for the next index, so vec[0] uses the identity
         // matrix and comes out as (r, 0).
         for (int i = 0; i < SegmentNum; i++)
         {
            // Copy base vector
            vec[i] = p0;
            // Transform vector
            vec[i] = Vector2.TransformCoordinate(vec[i], m * sm);

            // Create rotation matrix for next point
            m = Matrix.RotationZ(((i + 1) * 2 * (float)Math.PI) / SegmentNum);
         }

         //
         // Create triangles
         //
         int pairCount = PathPtLen / 2;
         // Each pair gets a start circle (SegmentNum triangles) and a rectangle (2 triangles), and
         // one extra end-cap circle follows the last pair; times 3 for vertices. Example: 4 points
         // with diameter 8 gives pairCount 2 and SegmentNum 12, so (4 + 3*12) * 3 = 120 vertices,
         // and the loop fills exactly that many.
         TriangleD3D[] triangles = new TriangleD3D[(pairCount * 2 + (pairCount + 1) * SegmentNum) * 3];
         PointFloat pCur1 = new PointFloat();
         PointFloat pCur2 = new PointFloat();
         PointFloat pDown1 = new PointFloat();
         PointFloat pDown2 = new PointFloat();
         PointFloat pUp1 = new PointFloat();
         PointFloat pUp2 = new PointFloat();
         // angle persists across pairs, so a pair with coincident points reuses the previous
         // pair's direction (0 for the first pair) and still gets an oriented rectangle.
         float angle = 0;

         // cur is the write position in vertices and advances by 3 per triangle.
         int cur = 0;
         int lidx_cur = 0;
         int lidx_prev = 0;

         //
         // Collect triangles, first handle rectangle segments between path points
         //
         for (int i = 0; i < pairCount; i++)
         {
            pCur1 = path[i * 2];
            pUp1 = path[(i * 2) + 1];

            // The start circle and the pair's first point carry lidx_cur, taken from the even
            // index; the end cap and the pair's second point carry lidx_prev, taken from the odd
            // index.
            lidx_cur = path_lidx_custom[i * 2];
            lidx_prev = path_lidx_custom[(i * 2) + 1];

            // Each fan triangle is the center plus two neighboring circle points; j2 wraps from
            // the last point back to 0, which closes the circle.
            for (int j = 0; j < SegmentNum; j++)
            {
               triangles[cur].x = pCur1.X;
               triangles[cur].y = pCur1.Y;
               triangles[cur].lidx = lidx_cur;
               cur++;

               triangles[cur].x = pCur1.X + vec[j].X;
               triangles[cur].y = pCur1.Y + vec[j].Y;
               triangles[cur].lidx = lidx_cur;
               cur++;

               int j2 = j + 1;
               if (j == SegmentNum - 1)
                  j2 = 0;

               triangles[cur].x = pCur1.X + vec[j2].X;
               triangles[cur].y = pCur1.Y + vec[j2].Y;
               triangles[cur].lidx = lidx_cur;
               cur++;

            }

            // Vector direction
            if (!(pCur1.X == pUp1.X && pCur1.Y == pUp1.Y))
               angle = CalcAngleOfLineVectorFloat(pCur1.X, pCur1.Y, pUp1.X, pUp1.Y);

            // pCur2 and pUp2 are shifted by r along angle - PI/2, and pDown1 and pDown2 along
            // angle + PI/2. This gives the four corners of a rectangle as wide as the diameter
            // around the pair.
            float newX = r * (float)Math.Cos(angle - (float)Math.PI / 2);
            float newY = r * (float)Math.Sin(angle - (float)Math.PI / 2);

            pCur2.X = pCur1.X + newX; pCur2.Y = pCur1.Y + newY;
            pUp2.X = pUp1.X + newX; pUp2.Y = pUp1.Y + newY;

            newX = r * (float)Math.Cos(angle + (float)Math.PI / 2);
            newY = r * (float)Math.Sin(angle + (float)Math.PI / 2);

            pDown1.X = pCur1.X + newX; pDown1.Y = pCur1.Y + newY;
            pDown2.X = pUp1.X + newX; pDown2.Y = pUp1.Y + newY;

            // The rectangle is split into triangles (pCur2, pDown2, pDown1) and (pCur2, pUp2,
            // pDown2); corners at the second point take lidx_prev.
            triangles[cur].x = pCur2.X;
            triangles[cur].y = pCur2.Y;
            triangles[cur].lidx = lidx_cur;
            cur++;

            triangles[cur].x = pDown2.X;
            triangles[cur].y = pDown2.Y;
            triangles[cur].lidx = lidx_prev;
            cur++;

            triangles[cur].x = pDown1.X;
            triangles[cur].y = pDown1.Y;
            triangles[cur].lidx = lidx_cur;
            cur++;

            triangles[cur].x = pCur2.X;
            triangles[cur].y = pCur2.Y;
            triangles[cur].lidx = lidx_cur;
            cur++;

            triangles[cur].x = pUp2.X;
            triangles[cur].y = pUp2.Y;
            triangles[cur].lidx = lidx_prev;
            cur++;

            triangles[cur].x = pDown2.X;
            triangles[cur].y = pDown2.Y;
            triangles[cur].lidx = lidx_prev;
            cur++;


            // Add end "cap"
            if (i == pairCount - 1)
               for (int j = 0; j < SegmentNum; j++)
               {
                  // Only the last pair gets a circle at its second point. Earlier pairs end flat
                  // at that point and start round at their first point.
                  triangles[cur].x = pUp1.X;
                  triangles[cur].y = pUp1.Y;
                  triangles[cur].lidx = lidx_prev;
                  cur++;

                  triangles[cur].x = pUp1.X + vec[j].X;
                  triangles[cur].y = pUp1.Y + vec[j].Y;
                  triangles[cur].lidx = lidx_prev;
                  cur++;

                  int j2 = j + 1;
                  if (j == SegmentNum - 1)
                     j2 = 0;

                  triangles[cur].x = pUp1.X + vec[j2].X;
                  triangles[cur].y = pUp1.Y + vec[j2].Y;
                  triangles[cur].lidx = lidx_prev;
                  cur++;
               }
         }

         // The array is sized exactly, so it is returned without trimming.
         return triangles;
      }

      /// <summary>
      /// Create triangles for unconnected rectangle segments between points 
      /// </summary>
      /// <param name="out_triangles">Array of Triangles</param>
      /// <param name="in_path">Path</param>
      /// <param name="angles">Segment angles</param>
      /// <param name="in_width">Lnie width</param>
      /// <param name="in_pattern">Line pattern</param>
      /// <param name="in_stipple_factor">Stipple pattern factor</param>
      /// <param name="in_aa">Line AntiAliasing</param>
      /// <param name="in_lidx">Default lidx</param>
      /// <param name="path_lidx_custom">Lidx for each path point</param>
      private void Path(ref TriangleD3D[] out_triangles, PointFloat[] in_path, float[] angles, float in_width, LinePattern in_pattern, int in_stipple_factor, LineAntialias in_aa, int in_lidx, int[] path_lidx_custom)
      {
         // Path also reads the path as independent pairs, but takes each pair's direction from
         // angles[i], so angles needs at least PathPtLen / 2 entries. It draws no circles, only a
         // two-triangle rectangle per pair.
         int PathPtLen = in_path.Length;
         int Fill_lidx = in_lidx;
         bool custom_lidx = false;

         // Is lidx array available
         if (path_lidx_custom == null)
         {
            // With a null array the flag skips the per-point lookups, so every vertex keeps
            // in_lidx. An array of the wrong length is instead replaced by one filled with
            // in_lidx, which gives the same uniform result.
            custom_lidx = true;
         }
         else if (path_lidx_custom.Length != in_path.Length)
         {
            path_lidx_custom = new int[PathPtLen];
            for (int i = 0; i < PathPtLen; i++)
               path_lidx_custom[i] = Fill_lidx;
         }

         float r = in_width / 2;
         if (PathPtLen < 2)
         {
            // Fewer than two points sets the reference to null, so the caller's previous buffer is
            // dropped.
            out_triangles = null;
            return;
         }

         //
         // Create triangles
         //
         int TriangleCount = (PathPtLen / 2) * 6;
         // The caller's array is reused when its length is already pairs * 6, and the loop
         // overwrites every element, so no stale vertices remain. Example: 7 points give 3 pairs
         // and 18 vertices, and point 6 is ignored.
         if (out_triangles == null || out_triangles.Length != TriangleCount)
            out_triangles = new TriangleD3D[TriangleCount];

         PointFloat pCur1 = new PointFloat();
         PointFloat pDown1 = new PointFloat();
         PointFloat pUp1 = new PointFloat();
         PointFloat pDown2 = new PointFloat();

         // Without lidx array all vertexes get the default lidx
         int lidx_cur = Fill_lidx;
         int lidx_prev = Fill_lidx;

         int pairCount = (PathPtLen / 2);
         int n = 0;
         for (int i = 0; i < pairCount; i++)
         {
            int idxCur = i * 2;
            int idxPrev = idxCur + 1;

            // Create rectangle of to polyline
            CalculateLineCornerPoints(angles[i], r, in_path[idxCur], in_path[idxPrev], out pUp1, out pDown2, out pCur1, out pDown1);

            if (!custom_lidx)
            {
               lidx_cur = path_lidx_custom[idxCur];
               lidx_prev = path_lidx_custom[idxPrev];
            }

            // Fill 2 triangles 

            // t1.0
            out_triangles[n].x = pUp1.X;  // Up
            out_triangles[n].y = pUp1.Y;
            out_triangles[n].lidx = lidx_cur;
            n++;

            // pUp1 and pDown2 carry the first point's lidx, while pDown1 and pCur1 carry the
            // second point's.
            out_triangles[n].x = pDown1.X;  // Down
            out_triangles[n].y = pDown1.Y;
            out_triangles[n].lidx = lidx_prev;
            n++;

            out_triangles[n].x = pDown2.X;  // Down
            out_triangles[n].y = pDown2.Y;
            out_triangles[n].lidx = lidx_cur;
            n++;

            // t1.1
            out_triangles[n].x = pUp1.X;  // Up
            out_triangles[n].y = pUp1.Y;
            out_triangles[n].lidx = lidx_cur;
            n++;

            out_triangles[n].x = pCur1.X;  // Cur
            out_triangles[n].y = pCur1.Y;
            out_triangles[n].lidx = lidx_prev;
            n++;

            out_triangles[n].x = pDown1.X;  // Down
            out_triangles[n].y = pDown1.Y;
            out_triangles[n].lidx = lidx_prev;
            n++;
         }
      }

      /// <summary>
      /// Create triangles for line with round joints, optionally with round caps
      /// </summary>
      /// <param name="in_path">Path</param>
      /// <param name="in_connect_loop">Path is handled as separate point pairs</param>
      /// <param name="diameter">Line width</param>
      /// <param name="in_lidx">Default lidx</param>
      /// <param name="in_mitering">Line Joint Mitering</param>
      /// <param name="cap_end">Should create round cap at segment end</param>
      /// <param name="cap_start">Should create round cap at segment start</param>
      /// <param name="path_lidx_custom">Lidx for each path point</param>
      /// <returns></returns>
      TriangleD3D[] Line3DArrow(PointFloat[] in_path, bool in_connect_loop, float diameter, LinePattern in_pattern, int in_stipple_factor, LineAntialias in_aa, int in_lidx, LineJointMitering in_mitering, bool cap_end, bool cap_start, int[] path_lidx_custom)
      {
         // With in_connect_loop the path is drawn as separate pairs (0,1), (2,3) and so on.
         // Otherwise it is a polyline where consecutive segments share a point and get a round
         // joint there. cap_start and cap_end add circles at the first and last points.
         int PathPtLen = in_path.Length;
         int Fill_lidx = in_lidx;

         // Is lidx array available
         if (path_lidx_custom == null || path_lidx_custom.Length != in_path.Length)
         {
            // Same default fill as Arrow; afterwards lidxLen always equals PathPtLen.
            path_lidx_custom = new int[PathPtLen];
            for (int i = 0; i < PathPtLen; i++)
               path_lidx_custom[i] = Fill_lidx;
         }

         float r = diameter / 2;
         if (PathPtLen < 2)
            return null;

         // Create cirlce with vertexes
         // Number of triangles evenly distributed around circle edge
         // Base vector
         int SegmentNum = 4 + 2 * (int)Math.Sqrt(diameter + diameter);
         // The circle is built the same way as in Arrow: SegmentNum offsets of radius r around a
         // center.
         Vector2 p0 = new Vector2(1, 0f);
         Matrix sm = Matrix.Scaling(r, r, 0);
         Matrix m = Matrix.Identity;
         Vector2[] vec = new Vector2[SegmentNum];
         for (int i = 0; i < SegmentNum; i++)
         {
            // Copy base vector
            vec[i] = p0;
            // Transform vector
            vec[i] = Vector2.TransformCoordinate(vec[i], m * sm);

            // Create rotation matrix for next point
            m = Matrix.RotationZ(((i + 1) * 2 * (float)Math.PI) / SegmentNum);
         }

         //
         // Create triangles
         //
         int pairCount = PathPtLen - 1;
         int TriangleCount;

         if (in_connect_loop)
         {
            // Loop mode counts 2 triangles per pair (PathPtLen for an even length) plus one circle
            // per pair for each cap. An odd length over-allocates: 5 points reserve 5 triangles
            // but write 4, and the final Resize trims the rest.
            TriangleCount = PathPtLen;
            if (cap_end)
            {
               TriangleCount += (PathPtLen / 2) * SegmentNum;
            }
            if (cap_start)
            {
               TriangleCount += (PathPtLen / 2) * SegmentNum;
            }
         }
         else
         {
            // Polyline mode: 2 triangles per segment plus one joint circle between each two
            // segments; cap_end adds a circle at the last point and cap_start one at the first.
            // Example: 3 points with SegmentNum 12 give 4 + 12 = 16 triangles, 28 with cap_end and
            // 40 with both caps.
            TriangleCount = pairCount * 2 + (pairCount - 1) * SegmentNum;
            if (cap_end)
            {
               TriangleCount = pairCount * 2 + pairCount * SegmentNum;
            }
            if (cap_start)
            {
               TriangleCount += SegmentNum;
            }
         }

         TriangleD3D[] triangles = new TriangleD3D[TriangleCount * 3];
         PointFloat p1 = new PointFloat();
         PointFloat p1Up = new PointFloat();
         PointFloat p1Down = new PointFloat();
         PointFloat p2 = new PointFloat();
         PointFloat p2Up = new PointFloat();
         PointFloat p2Down = new PointFloat();
         // The next* points hold the following segment's endpoints and offset corners, computed
         // one iteration ahead and copied into p1/p2 on the next pass.
         PointFloat next1 = new PointFloat();
         PointFloat next1Up = new PointFloat();
         PointFloat next1Down = new PointFloat();
         PointFloat next2 = new PointFloat();
         PointFloat next2Up = new PointFloat();
         PointFloat next2Down = new PointFloat();
         float angle = 0;
         float angle2 = 0;
         bool lastSegment = false;
         float dx, dy;
         int n = 0;
         int lidx_start = 0;
         int lidx_end = 0;

         // Is path closed
         int lastIndex = in_path.Length - 1;
         // The path counts as closed when its first and last points are exactly equal as floats.
         bool closedPath = in_path[0].X == in_path[lastIndex].X && in_path[0].Y == in_path[lastIndex].Y;
         int lastPair = pairCount - 1;
         // In loop mode lastSegment stays true for the whole loop, so no joint circles are drawn
         // and the look-ahead is skipped. Each pair only gets a circle at p2 when cap_end is set.
         if (in_connect_loop)
            lastSegment = true;
         int lidxLen = path_lidx_custom.Length;

         //
         // Collect triangles
         //
         for (int i = 0; i < pairCount; i++)
         {
            bool newSegment;
            if (!in_connect_loop)
            {
               // In polyline mode only i == 0 reads geometry from the path; later segments reuse
               // the look-ahead values.
               newSegment = i == 0;
               lastSegment = i == lastPair;
            }
            else
            {
               newSegment = true;
            }

            // Stops before path_lidx_custom[i + 1] would be read past the end of the array.
            if (lidxLen <= i + 1)
               break;

            if (newSegment)
            {
               p1 = in_path[i];
               p2 = in_path[i + 1];
               // lidx_start belongs to the segment's first point and lidx_end to its second.
               lidx_start = path_lidx_custom[i];
               lidx_end = path_lidx_custom[i + 1];

               // Start cap
               if (cap_start)
               {
                  // In polyline mode the start cap is drawn once, at the path start; in loop mode
                  // it is drawn at the first point of every pair. Its vertices carry lidx_end.
                  for (int j = 0; j < SegmentNum; j++)
                  {
                     triangles[n].x = p1.X;
                     triangles[n].y = p1.Y;
                     triangles[n].lidx = lidx_end;
                     n++;

                     triangles[n].x = p1.X + vec[j].X;
                     triangles[n].y = p1.Y + vec[j].Y;
                     triangles[n].lidx = lidx_end;
                     n++;

                     int j2 = j + 1;
                     if (j == SegmentNum - 1)
                        j2 = 0;

                     triangles[n].x = p1.X + vec[j2].X;
                     triangles[n].y = p1.Y + vec[j2].Y;
                     triangles[n].lidx = lidx_end;
                     n++;
                  }
               }

               // Calc vector
               if (p1.X != p2.X || p1.Y != p2.Y)
               {
                  // If p1 and p2 coincide, angle keeps its previous value (0 if none yet), so a
                  // zero-length segment still gets offset corners.
                  float dfx = p2.X - p1.X;
                  angle = (float)Math.Atan2((double)(p2.Y - p1.Y), (double)dfx);
               }

               // dx is r*sin(angle) and dy is
               // -r*cos(angle), giving an offset perpendicular to the segment. Example: angle 0
               // gives dx = 0 and dy = -r, so Up lies r below the line in Y and Down r above it.
               dx = r * (float)Math.Sin(angle);
               dy = -r * (float)Math.Cos(angle);
               p1Up.X = p1.X + dx; p1Up.Y = p1.Y + dy;
               p2Up.X = p2.X + dx; p2Up.Y = p2.Y + dy;
               p1Down.X = p1.X - dx; p1Down.Y = p1.Y - dy;
               p2Down.X = p2.X - dx; p2Down.Y = p2.Y - dy;
            }
            else
            {
               //
               // Read segment from previous
               //
               angle = angle2;
               // The shared point next1 is the previous p2, offset with the new segment's angle,
               // and the old end lidx becomes the new start lidx.
               p1 = next1;
               p2 = next2;
               p1Up = next1Up;
               p2Up = next2Up;
               p1Down = next1Down;
               p2Down = next2Down;
               lidx_start = lidx_end;
               lidx_end = path_lidx_custom[i + 1];
            }

            //
            // Calculate next segment
            //
            if (!lastSegment && !in_connect_loop && i < pairCount - 1)
            {
               // Look-ahead runs only in polyline mode and only while another segment follows, so
               // in_path[i + 2] is always in range.
               next1 = p2;
               next2 = in_path[i + 2];
               if (next1.X != next2.X || next1.Y != next2.Y)
               {
                  float dx2 = next2.X - next1.X;
                  angle2 = (float)Math.Atan2((double)(next2.Y - next1.Y), (double)dx2);
               }

               // The next segment's offsets use the same formula as the current one. This keeps its
               // Up/Down points consistent with what the following iteration reads back.
               dx = r * (float)Math.Sin(angle2);
               dy = -r * (float)Math.Cos(angle2);
               next1Up.X = next1.X + dx; next1Up.Y = next1.Y + dy;
               next2Up.X = next2.X + dx; next2Up.Y = next2.Y + dy;
               next1Down.X = next1.X - dx; next1Down.Y = next1.Y - dy;
               next2Down.X = next2.X - dx; next2Down.Y = next2.Y - dy;
            }

            #region Draw Outer Side Of Triangles
            // First
            triangles[n].x = p1Up.X;
            triangles[n].y = p1Up.Y;
            triangles[n].lidx = lidx_start;
            n++;

            triangles[n].x = p2Down.X;
            triangles[n].y = p2Down.Y;
            triangles[n].lidx = lidx_end;
            n++;

            triangles[n].x = p1Down.X;
            triangles[n].y = p1Down.Y;
            triangles[n].lidx = lidx_start;
            n++;
            // Second
            triangles[n].x = p1Up.X;
            triangles[n].y = p1Up.Y;
            triangles[n].lidx = lidx_start;
            n++;

            triangles[n].x = p2Up.X;
            triangles[n].y = p2Up.Y;
            triangles[n].lidx = lidx_end;
            n++;

            triangles[n].x = p2Down.X;
            triangles[n].y = p2Down.Y;
            triangles[n].lidx = lidx_end;
            n++;
            #endregion

            //
            // Fill joint, or end cap on last segment
            //
            if (!lastSegment && PathPtLen != 2 || (lastSegment && closedPath && cap_end || lastSegment && cap_end))
            {
               // A circle at p2 fills the gap between this segment and the next in polyline mode.
               // On the last segment, and on every loop-mode pair, it is drawn only when cap_end
               // is set.
               for (int j = 0; j < SegmentNum; j++)
               {
                  triangles[n].x = p2.X;
                  triangles[n].y = p2.Y;
                  triangles[n].lidx = lidx_end;
                  n++;

                  triangles[n].x = p2.X + vec[j].X;
                  triangles[n].y = p2.Y + vec[j].Y;
                  triangles[n].lidx = lidx_end;
                  n++;

                  int j2 = j + 1;
                  if (j == SegmentNum - 1)
                     j2 = 0;

                  triangles[n].x = p2.X + vec[j2].X;
                  triangles[n].y = p2.Y + vec[j2].Y;
                  triangles[n].lidx = lidx_end;
                  n++;
               }
            }

            // Together with the loop's own increment this moves i by 2, so loop mode visits pairs
            // (0,1), (2,3) and so on.
            if (in_connect_loop)
               i++;
         }

         // The array is trimmed to n, the number of vertices actually written, since the reserved
         // count can be larger.
         Array.Resize<TriangleD3D>(ref triangles, n);
         return triangles;
      }

      /// <summary>
      /// Create triangles for line with round joints and a value for each vertex, optionally with round caps
      /// </summary>
      /// <param name="in_path">Path</param>
      /// <param name="in_connect_loop">Path is handled as separate point pairs</param>
      /// <param name="in_width">Line width</param>
      /// <param name="in_pattern"></param>
      /// <param name="in_aa">AntiAliasing</param>  
      /// <param name="in_mitering">Line Joint mitering</param>
      /// <param name="cap_end">Should create round cap at the end</param>
      /// <param name="cap_start">Should create round cap at the start</param>
      /// <param name="values">Value for each path point</param>
      private TriangleValueD3D[] Line3DSolid(PointFloat[] in_path, bool in_connect_loop, float in_width, LinePattern in_pattern, int in_stipple_factor, LineAntialias in_aa, LineJointMitering in_mitering, bool cap_end, bool cap_start, float[] values)
      {
         // Line3DSolid works like Line3DArrow, but each vertex carries a float from values instead
         // of an lidx. Vertices at a segment's first point take values[i]; those at its second
         // point, and every circle, take values[i + 1].
         int PathPtLen = in_path.Length;

         // Thickness
         float r = in_width / 2;
         if (PathPtLen < 2)
            return null;

         // Segmetns
         int SegmentNum = 4 + 2 * (int)Math.Sqrt(in_width + in_width);
         // Base vector
         Vector2 p0 = new Vector2(1, 0f);
         Matrix sm = Matrix.Scaling(r, r, 0);
         Matrix m = Matrix.Identity;
         Vector2[] vec = new Vector2[SegmentNum];
         for (int i = 0; i < SegmentNum; i++)
         {
            // Copy base vector
            vec[i] = p0;
            // Transform vector
            vec[i] = Vector2.TransformCoordinate(vec[i], m * sm);

            // Create rotation matrix for next point
            m = Matrix.RotationZ(((i + 1) * 2 * (float)Math.PI) / SegmentNum);
         }

         //
         // Collect triangle vertexes
         //
         int pairCount = PathPtLen - 1;
         // Is path closed
         int lastIndex = in_path.Length - 1;
         bool closedPath = in_path[0].X == in_path[lastIndex].X && in_path[0].Y == in_path[lastIndex].Y;
         // The counts follow Line3DArrow's polyline formula, with extra circles for a closed path
         // without cap_end and for loop mode. Example: 3 points, width 8 (SegmentNum 12) and
         // cap_end give 2*2 + 2*12 = 28 triangles, or 84 vertices.
         int n = (pairCount) * 2 + (pairCount - 1) * SegmentNum;
         if (cap_end) n = (pairCount) * 2 + pairCount * SegmentNum;
         if (cap_start) n += SegmentNum;
         // A closed path gets a circle at its end point even without cap_end, matching the cap
         // condition further down.
         if (!cap_end && closedPath) n += SegmentNum;
         if (in_connect_loop)
         {
            n += SegmentNum;
            if (pairCount == 1) n += SegmentNum;
         }

         TriangleValueD3D[] triangles = new TriangleValueD3D[n * 3];
         PointFloat p1 = new PointFloat();
         PointFloat p1Up = new PointFloat();
         PointFloat p1Down = new PointFloat();
         PointFloat p2 = new PointFloat();
         PointFloat p2Up = new PointFloat();
         PointFloat p2Down = new PointFloat();
         PointFloat next1 = new PointFloat();
         PointFloat next1Up = new PointFloat();
         PointFloat next1Down = new PointFloat();
         PointFloat next2 = new PointFloat();
         PointFloat next2Up = new PointFloat();
         PointFloat next2Down = new PointFloat();
         float angle = 0;
         float angle2 = 0;
         bool lastSegment = false;
         float dx, dy;
         int n2 = 0;

         int lastPair = pairCount - 1;
         if (in_connect_loop)
            lastSegment = true;
         // If values is shorter than the path, the loop stops at the last segment that has values
         // at both ends, and the final Resize drops the unused space.
         int valueLen = values.Length;

         for (int i = 0; i < pairCount; i++)
         {
            bool newSegment;
            if (!in_connect_loop)
            {
               newSegment = i == 0;
               lastSegment = i == lastPair;
            }
            else
            {
               // In loop mode lastSegment starts true and flips on every pair. So the 1st, 3rd and
               // later odd-numbered pairs count as non-last and always get a circle at p2, while
               // the 2nd, 4th and so on get one only if the path is closed or cap_end is set.
               lastSegment = !lastSegment;
               newSegment = true;
            }

            if (valueLen <= i + 1)
               break;

            if (newSegment)
            {
               p1 = in_path[i];
               p2 = in_path[i + 1];

               // Start cap
               if (cap_start)
               {
                  for (int j = 0; j < SegmentNum; j++)
                  {
                     triangles[n2].pos.X = p1.X;
                     triangles[n2].pos.Y = p1.Y;
                     // Start-cap vertices take values[i + 1], the value of the segment's second
                     // point.
                     triangles[n2].value = values[i + 1];
                     n2++;

                     triangles[n2].pos.X = p1.X + vec[j].X;
                     triangles[n2].pos.Y = p1.Y + vec[j].Y;
                     triangles[n2].value = values[i + 1];
                     n2++;

                     int j2 = j + 1;
                     if (j == SegmentNum - 1)
                        j2 = 0;

                     triangles[n2].pos.X = p1.X + vec[j2].X;
                     triangles[n2].pos.Y = p1.Y + vec[j2].Y;
                     triangles[n2].value = values[i + 1];
                     n2++;
                  }
               }

               // Calc vector
               if (p1.X != p2.X || p1.Y != p2.Y)
               {
                  float dfx = p2.X - p1.X;
                  angle = (float)Math.Atan2((double)(p2.Y - p1.Y), (double)dfx);
               }

               // dx and dy are r*sin(angle) and -r*cos(angle), so Up and
               // Down sit r to either side of the segment.
               dx = r * (float)Math.Sin(angle);
               dy = -r * (float)Math.Cos(angle);
               p1Up.X = p1.X + dx; p1Up.Y = p1.Y + dy;
               p2Up.X = p2.X + dx; p2Up.Y = p2.Y + dy;
               p1Down.X = p1.X - dx; p1Down.Y = p1.Y - dy;
               p2Down.X = p2.X - dx; p2Down.Y = p2.Y - dy;
            }
            else
            {
               //
               // Read segment from previous
               //
               angle = angle2;
               p1 = next1;
               p2 = next2;
               p1Up = next1Up;
               p2Up = next2Up;
               p1Down = next1Down;
               p2Down = next2Down;
            }

            //
            // Calculate next segment
            //
            if (!lastSegment && i < pairCount - 1)
            {
               // This test has no loop-mode check, but in loop mode every iteration is a new
               // segment, so the look-ahead values it fills are never read.
               next1 = p2;
               next2 = in_path[i + 2];
               if (next1.X != next2.X || next1.Y != next2.Y)
               {
                  float dx2 = next2.X - next1.X;
                  angle2 = (float)Math.Atan2((double)(next2.Y - next1.Y), (double)dx2);
               }

               dx = r * (float)Math.Sin(angle2);
               dy = -r * (float)Math.Cos(angle2);
               next1Up.X = next1.X + dx; next1Up.Y = next1.Y + dy;
               next2Up.X = next2.X + dx; next2Up.Y = next2.Y + dy;
               next1Down.X = next1.X - dx; next1Down.Y = next1.Y - dy;
               next2Down.X = next2.X - dx; next2Down.Y = next2.Y - dy;
            }

            #region Draw Outer Side Of Triangles
            // First
            triangles[n2].pos.X = p1Up.X;
            triangles[n2].pos.Y = p1Up.Y;
            // Vertices at p1 take values[i] and those at p2 take values[i + 1], so the two values
            // sit at opposite ends of the rectangle.
            triangles[n2].value = values[i];
            n2++;

            triangles[n2].pos.X = p2Down.X;
            triangles[n2].pos.Y = p2Down.Y;
            triangles[n2].value = values[i + 1];
            n2++;

            triangles[n2].pos.X = p1Down.X;
            triangles[n2].pos.Y = p1Down.Y;
            triangles[n2].value = values[i];
            n2++;
            // Second
            triangles[n2].pos.X = p1Up.X;
            triangles[n2].pos.Y = p1Up.Y;
            triangles[n2].value = values[i];
            n2++;

            triangles[n2].pos.X = p2Up.X;
            triangles[n2].pos.Y = p2Up.Y;
            triangles[n2].value = values[i + 1];
            n2++;

            triangles[n2].pos.X = p2Down.X;
            triangles[n2].pos.Y = p2Down.Y;
            triangles[n2].value = values[i + 1];
            n2++;
            #endregion

            #region Draw Circular Cap
            // The circle at p2 is drawn for a non-last segment (a round joint), or for the last
            // one when the path is closed or cap_end is set.
            if (!lastSegment || lastSegment && closedPath || lastSegment && cap_end)
            {
               for (int j = 0; j < SegmentNum; j++)
               {
                  triangles[n2].pos.X = p2.X;
                  triangles[n2].pos.Y = p2.Y;
                  triangles[n2].value = values[i + 1];
                  n2++;

                  triangles[n2].pos.X = p2.X + vec[j].X;
                  triangles[n2].pos.Y = p2.Y + vec[j].Y;
                  triangles[n2].value = values[i + 1];
                  n2++;

                  int j2 = j + 1;
                  if (j == SegmentNum - 1)
                     j2 = 0;

                  triangles[n2].pos.X = p2.X + vec[j2].X;
                  triangles[n2].pos.Y = p2.Y + vec[j2].Y;
                  triangles[n2].value = values[i + 1];
                  n2++;
               }
            }
            #endregion

            if (in_connect_loop)
               i++;
         }

         // The array is trimmed to the n2 vertices actually written.
         Array.Resize<TriangleValueD3D>(ref triangles, n2);
         return triangles;
      }

      //
      // Create triangles for solid line with rectangle joints
      //
      // in_path = path
      // in_connect_loop = path is handled as separate point pairs
      // in_width = line width
      // in_lidx = lidx of all vertexes
      //
      TriangleD3D[] SolidLineRectangle(PointFloat[] in_path, bool in_connect_loop, float in_width, int in_lidx)
      {
         //
         // Data Checks
         //
         int PathPtLen = in_path.Length;
         // SolidLineRectangle draws rectangles joined by two bridging triangles instead of
         // circles, and every vertex carries the single in_lidx; fewer than two points returns
         // null.
         if (PathPtLen < 2)
            return null;

         //
         // Collect triangle vertexes
         //
         int pairCount = PathPtLen - 1;
         int vertexCount;
         // Loop mode needs 6 vertices per pair. Polyline mode needs 6 per segment plus 6 per
         // joint: 3 points give (2 - 1) * 12 + 6 = 18.
         if (in_connect_loop)
            vertexCount = PathPtLen / 2 * 6;
         else
            vertexCount = (pairCount - 1) * 12 + 6;

         TriangleD3D[] triangles = new TriangleD3D[vertexCount];
         PointFloat p1 = new PointFloat();
         PointFloat p1Up = new PointFloat();
         PointFloat p1Down = new PointFloat();
         PointFloat p2 = new PointFloat();
         PointFloat p2Up = new PointFloat();
         PointFloat p2Down = new PointFloat();
         PointFloat next1 = new PointFloat();
         PointFloat next1Up = new PointFloat();
         PointFloat next1Down = new PointFloat();
         PointFloat next2 = new PointFloat();
         PointFloat next2Up = new PointFloat();
         PointFloat next2Down = new PointFloat();
         // joint1..joint6 are two triangles at a shared point, stored while one segment is
         // processed and written out before the next segment's rectangle.
         PointFloat joint1 = new PointFloat();
         PointFloat joint2 = new PointFloat();
         PointFloat joint3 = new PointFloat();
         PointFloat joint4 = new PointFloat();
         PointFloat joint5 = new PointFloat();
         PointFloat joint6 = new PointFloat();
         float angle = 0;
         float angle2 = 0;
         // Thickness
         float r = in_width / 2;
         bool lastSegment = false;
         float dx, dy;
         int n2 = 0;
         // jointPending marks that the joint vertices are filled and not yet written; it is only
         // set in polyline mode.
         bool jointPending = false;
         int lidx = in_lidx;

         if (in_connect_loop)
            lastSegment = true;
         int lastPair = pairCount - 1;

         for (int i = 0; i < pairCount; i++)
         {
            bool newSegment;
            if (!in_connect_loop)
            {
               newSegment = i == 0;
               lastSegment = i == lastPair;
            }
            else
            {
               // In loop mode lastSegment flips per pair as in Line3DSolid, but no joints are
               // built or written in that mode, so each pair is a plain rectangle.
               lastSegment = !lastSegment;
               newSegment = true;
            }

            //
            // Joint between previous and current segment
            //
            if (jointPending && !in_connect_loop)
            {
               // The pending joint is written first, so the output order is rectangle i, joint,
               // rectangle i + 1.
               triangles[n2].x = joint1.X;
               triangles[n2].y = joint1.Y;
               triangles[n2].lidx = lidx;
               n2++;

               triangles[n2].x = joint2.X;
               triangles[n2].y = joint2.Y;
               triangles[n2].lidx = lidx;
               n2++;

               triangles[n2].x = joint3.X;
               triangles[n2].y = joint3.Y;
               triangles[n2].lidx = lidx;
               n2++;

               triangles[n2].x = joint4.X;
               triangles[n2].y = joint4.Y;
               triangles[n2].lidx = lidx;
               n2++;

               triangles[n2].x = joint5.X;
               triangles[n2].y = joint5.Y;
               triangles[n2].lidx = lidx;
               n2++;

               triangles[n2].x = joint6.X;
               triangles[n2].y = joint6.Y;
               triangles[n2].lidx = lidx;
               n2++;

               jointPending = false;
            }

            if (newSegment)
            {
               p1 = in_path[i];
               p2 = in_path[i + 1];

               // Calc vector
               if (p1.X != p2.X || p1.Y != p2.Y)
               {
                  float dfx = p2.X - p1.X;
                  angle = (float)Math.Atan2((double)(p2.Y - p1.Y), (double)dfx);
               }

               // As in Line3DArrow: dx is r*sin(angle) and dy is
               // -r*cos(angle). The segment's quad is p1/p2 shifted by +(dx,dy) and -(dx,dy).
               dx = r * (float)Math.Sin(angle);
               dy = -r * (float)Math.Cos(angle);
               p1Up.X = p1.X + dx; p1Up.Y = p1.Y + dy;
               p2Up.X = p2.X + dx; p2Up.Y = p2.Y + dy;
               p1Down.X = p1.X - dx; p1Down.Y = p1.Y - dy;
               p2Down.X = p2.X - dx; p2Down.Y = p2.Y - dy;
            }
            else
            {
               //
               // Read segment from previous
               //
               angle = angle2;
               p1 = next1;
               p2 = next2;
               p1Up = next1Up;
               p2Up = next2Up;
               p1Down = next1Down;
               p2Down = next2Down;
            }

            //
            // Calculate next segment and the joint to it
            //
            if (!lastSegment && !in_connect_loop && i < pairCount - 1)
            {
               next1 = p2;
               next2 = in_path[i + 2];
               if (next1.X != next2.X || next1.Y != next2.Y)
               {
                  float dx2 = next2.X - next1.X;
                  angle2 = (float)Math.Atan2((double)(next2.Y - next1.Y), (double)dx2);
               }

               dx = r * (float)Math.Sin(angle2);
               dy = -r * (float)Math.Cos(angle2);
               next1Up.X = next1.X + dx; next1Up.Y = next1.Y + dy;
               next2Up.X = next2.X + dx; next2Up.Y = next2.Y + dy;
               next1Down.X = next1.X - dx; next1Down.Y = next1.Y - dy;
               next2Down.X = next2.X - dx; next2Down.Y = next2.Y - dy;

               // The joint triangles are (p2Up, next1Up, p2) and (p2, next1Down, p2Down). They
               // connect this segment's end corners to the next segment's start corners around the
               // shared point p2, covering the wedge left between the two rectangles.
               joint1 = p2Up;
               joint2 = next1Up;
               joint3 = p2;
               joint4 = p2;
               joint5 = next1Down;
               joint6 = p2Down;
               jointPending = true;
            }

            //
            // Draw outer side of triangle
            //
            // First
            triangles[n2].x = p1Up.X;
            triangles[n2].y = p1Up.Y;
            triangles[n2].lidx = lidx;
            n2++;

            triangles[n2].x = p2Down.X;
            triangles[n2].y = p2Down.Y;
            triangles[n2].lidx = lidx;
            n2++;

            triangles[n2].x = p1Down.X;
            triangles[n2].y = p1Down.Y;
            triangles[n2].lidx = lidx;
            n2++;
            // Second
            triangles[n2].x = p1Up.X;
            triangles[n2].y = p1Up.Y;
            triangles[n2].lidx = lidx;
            n2++;

            triangles[n2].x = p2Up.X;
            triangles[n2].y = p2Up.Y;
            triangles[n2].lidx = lidx;
            n2++;

            triangles[n2].x = p2Down.X;
            triangles[n2].y = p2Down.Y;
            triangles[n2].lidx = lidx;
            n2++;

            // This moves i by 2 in loop mode, so pairs (0,1), (2,3) and so on are drawn and an odd
            // trailing point is ignored.
            if (in_connect_loop)
               i++;
         }

         // The array is trimmed to the n2 vertices written; in loop mode with an even point count
         // this equals the allocation.
         Array.Resize<TriangleD3D>(ref triangles, n2);
         return triangles;
      }

      #endregion
   }
}
