/*
 * Builds vertex arrays for drawing 2D lines in back-buffer pixel coordinates. Solid strips become
 * two triangles per segment, or a plain point pair when the width is 1 or less; a gradient variant
 * gives each segment end its own color. Patterned lines first pass each segment through
 * ClipSegmentToBackBuffer, then cut it into dashes and gaps. A LinePatternState object is created
 * on the first segment call and passed by ref to every later segment, so the dash phase carries
 * over from one segment to the next. A separate helper copies sampler settings from kmkbx into a
 * caller's description.
 */
using System;
using System.Collections.Generic;
using SharpDX;
using SharpDX.Direct3D11;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
    {
        /// <summary>
        /// Copies address modes, border color, comparison function, filter, anisotropy and LOD
        /// settings from kmkbx's description into the caller's struct, which is passed by ref. If
        /// kmkbx is null, the description is left exactly as the caller passed it.
        /// </summary>
        private void CopyLinearSamplerDescription(ref SamplerStateDescription description)
        {
            if (kmkbx != null)
            {
                SamplerStateDescription desc = kmkbx.Description;
                description.AddressU = desc.AddressU;
                description.AddressV = desc.AddressV;
                description.AddressW = desc.AddressW;
                description.BorderColor = desc.BorderColor;
                description.ComparisonFunction = desc.ComparisonFunction;
                description.Filter = desc.Filter;
                description.MaximumAnisotropy = desc.MaximumAnisotropy;
                description.MaximumLod = desc.MaximumLod;
                description.MinimumLod = desc.MinimumLod;
                description.MipLodBias = desc.MipLodBias;
            }
        }

        /// <summary>
        /// Returns a flat vertex list for a solid polyline. When width is above 1, each drawn
        /// segment gets six vertices forming two triangles. Otherwise it gets two vertices as a
        /// line pair. Every vertex gets the single packed color. Corner points for the next segment
        /// are prepared one iteration ahead and shifted into the current slots at the start of the
        /// following iteration. Returns null when fewer than two points are given.
        /// </summary>
        private BasicVertexPositionTextureNoDistortion[] CreateLineStripVertices(PointFloat[] points, float width, LinePattern pattern, int patternFactor, LineAntialias antialias, LineJointMitering mitering, int color)
        {
            int n = points.Length;
            // A single point or an empty array has no segment to draw, so callers must handle a
            // null result.
            if (n < 2)
            {
                return null;
            }
            int iLineSegmentsCount = n - 1;
            // Sized for the worst case of six vertices per segment, for example 5 points give 4
            // segments and 24 slots; unused slots are trimmed at the end.
            BasicVertexPositionTextureNoDistortion[] arrVertexsResult = new BasicVertexPositionTextureNoDistortion[(iLineSegmentsCount) * 2 * 3];
            PointFloat ptPointA = new PointFloat();
            PointFloat ptPrevA1 = new PointFloat();
            PointFloat ptPrevA2 = new PointFloat();
            PointFloat ptPointB = new PointFloat();
            PointFloat ptPrevB1 = new PointFloat();
            PointFloat ptPrevB2 = new PointFloat();
            PointFloat ptNextA = new PointFloat();
            PointFloat ptCurA1 = new PointFloat();
            PointFloat ptCurA2 = new PointFloat();
            PointFloat ptNextB = new PointFloat();
            PointFloat ptCurB1 = new PointFloat();
            PointFloat ptCurB2 = new PointFloat();
            float fLineAngleS0S1 = 0;
            float fLineAngleS1S2 = 0;
            float fHalfW = width / 2;
            float fOffsetX, fOffsetY;
            int iN = 0;
            int iColor = color;
            // Points closer than this, in both X and Y, to the last kept point are treated as
            // duplicates and their iteration emits nothing.
            float fMinPointsDist = 1.0f;
            PointFloat tmpPt = new PointFloat();
            for (int i = 0; i < iLineSegmentsCount; i++)
            {
                //Detect duplicates
                if (i == 0)
                {
                    // The first point always becomes the reference for the duplicate check.
                    tmpPt = points[0];
                }
                else
                {
                    // Box test of ±1 on each axis: with the reference at (0,0), a point at
                    // (0.5,0.3) is skipped, while (10,0) is kept and becomes the new reference. A
                    // skipped iteration leaves all the prepared corner points untouched, so the
                    // next iteration draws from them.
                    if (points[i].X >= tmpPt.X - fMinPointsDist && points[i].X <= tmpPt.X + fMinPointsDist && points[i].Y >= tmpPt.Y - fMinPointsDist && points[i].Y <= tmpPt.Y + fMinPointsDist) continue;
                    tmpPt = points[i];
                }

                // The last segment has no following segment to prepare, and reading points[i + 2]
                // there would run past the array.
                bool bIsLast = (i == iLineSegmentsCount - 1);
                // Only the first iteration computes its own corners from the input; later ones
                // take the corners prepared by the previous iteration.
                if (i == 0)
                {
                    ptPointA = points[i];
                    ptPointB = points[i + 1];
                    // For an exactly zero-length first segment the angle stays at its initial 0,
                    // so the corners are offset straight along Y by half the width.
                    if (ptPointA.X != ptPointB.X || ptPointA.Y != ptPointB.Y)
                    {
                        fLineAngleS0S1 = CalcAngleOfLineVectorFloat(ptPointA.X, ptPointA.Y, ptPointB.X, ptPointB.Y);
                    }
                    // Rotating the line angle by minus a quarter turn (π/2) and scaling by half
                    // the width gives the offset for the A1/B1 side; the plus quarter turn below
                    // gives the A2/B2 side.
                    fOffsetX = fHalfW * (float)Math.Cos(fLineAngleS0S1 - 1.5707963267948966192313216916398f);
                    fOffsetY = fHalfW * (float)Math.Sin(fLineAngleS0S1 - 1.5707963267948966192313216916398f);
                    ptPrevA1.X = ptPointA.X + fOffsetX;
                    ptPrevA1.Y = ptPointA.Y + fOffsetY;
                    ptPrevB1.X = ptPointB.X + fOffsetX;
                    ptPrevB1.Y = ptPointB.Y + fOffsetY;
                    fOffsetX = fHalfW * (float)Math.Cos(fLineAngleS0S1 + 1.5707963267948966192313216916398f);
                    fOffsetY = fHalfW * (float)Math.Sin(fLineAngleS0S1 + 1.5707963267948966192313216916398f);
                    ptPrevA2.X = ptPointA.X + fOffsetX;
                    ptPrevA2.Y = ptPointA.Y + fOffsetY;
                    ptPrevB2.X = ptPointB.X + fOffsetX;
                    ptPrevB2.Y = ptPointB.Y + fOffsetY;
                }
                else
                {
                    // Shifts the corners and endpoints prepared one step earlier into the current
                    // slots. In a run without skips, iteration i therefore draws points[i] to
                    // points[i + 1].
                    fLineAngleS0S1 = fLineAngleS1S2;
                    ptPointA = ptNextA;
                    ptPointB = ptNextB;
                    ptPrevA1 = ptCurA1;
                    ptPrevB1 = ptCurB1;
                    ptPrevA2 = ptCurA2;
                    ptPrevB2 = ptCurB2;
                }
                // Prepares the corners of the segment from points[i + 1] to points[i + 2], using
                // the same half-width offsets as the first segment.
                if (bIsLast == false)
                {
                    ptNextA = ptPointB;
                    ptNextB = points[i + 2];
                    // When the next segment has exactly zero length, the rest of this iteration is
                    // skipped. Nothing is emitted, and the Cur corners keep their older values.
                    if (ptNextB.X == ptNextA.X && ptNextA.Y == ptNextB.Y) continue;
                    fLineAngleS1S2 = CalcAngleOfLineVectorFloat(ptNextA.X, ptNextA.Y, ptNextB.X, ptNextB.Y);
                    fOffsetX = fHalfW * (float)Math.Cos(fLineAngleS1S2 - 1.5707963267948966192313216916398f);
                    fOffsetY = fHalfW * (float)Math.Sin(fLineAngleS1S2 - 1.5707963267948966192313216916398f);
                    ptCurA1.X = ptNextA.X + fOffsetX;
                    ptCurA1.Y = ptNextA.Y + fOffsetY;
                    ptCurB1.X = ptNextB.X + fOffsetX;
                    ptCurB1.Y = ptNextB.Y + fOffsetY;
                    fOffsetX = fHalfW * (float)Math.Cos(fLineAngleS1S2 + 1.5707963267948966192313216916398f);
                    fOffsetY = fHalfW * (float)Math.Sin(fLineAngleS1S2 + 1.5707963267948966192313216916398f);
                    ptCurA2.X = ptNextA.X + fOffsetX;
                    ptCurA2.Y = ptNextA.Y + fOffsetY;
                    ptCurB2.X = ptNextB.X + fOffsetX;
                    ptCurB2.Y = ptNextB.Y + fOffsetY;
                }
                // Thin lines are emitted as two endpoints per segment instead of a quad.
                if (width <= 1)
                {
                    arrVertexsResult[iN].X = ptPointA.X;
                    arrVertexsResult[iN].Y = ptPointA.Y;
                    arrVertexsResult[iN++].Color = iColor;
                    arrVertexsResult[iN].X = ptPointB.X;
                    arrVertexsResult[iN].Y = ptPointB.Y;
                    arrVertexsResult[iN++].Color = iColor;
                }
                else
                {
                    // The quad A1-B1-B2-A2 is split into the triangles (A1, B2, A2) and (A1, B1,
                    // B2). All six vertices share one color.
                    arrVertexsResult[iN].X = ptPrevA1.X;
                    arrVertexsResult[iN].Y = ptPrevA1.Y;
                    arrVertexsResult[iN++].Color = iColor;
                    arrVertexsResult[iN].X = ptPrevB2.X;
                    arrVertexsResult[iN].Y = ptPrevB2.Y;
                    arrVertexsResult[iN++].Color = iColor;
                    arrVertexsResult[iN].X = ptPrevA2.X;
                    arrVertexsResult[iN].Y = ptPrevA2.Y;
                    arrVertexsResult[iN++].Color = iColor;
                    arrVertexsResult[iN].X = ptPrevA1.X;
                    arrVertexsResult[iN].Y = ptPrevA1.Y;
                    arrVertexsResult[iN++].Color = iColor;
                    arrVertexsResult[iN].X = ptPrevB1.X;
                    arrVertexsResult[iN].Y = ptPrevB1.Y;
                    arrVertexsResult[iN++].Color = iColor;
                    arrVertexsResult[iN].X = ptPrevB2.X;
                    arrVertexsResult[iN].Y = ptPrevB2.Y;
                    arrVertexsResult[iN++].Color = iColor;
                }
            }
            // Trims the array to the number of vertices actually written, which is smaller
            // whenever segments were skipped or drawn as line pairs.
            Array.Resize<BasicVertexPositionTextureNoDistortion>(ref arrVertexsResult, iN);
            return arrVertexsResult;
        }
        /// <summary>
        /// Same walk, duplicate check and corner preparation as CreateLineStripVertices. The
        /// differences: it always emits two triangles per drawn segment, even for thin widths, and
        /// it colors each vertex from colors. Vertices at the A end take colors[i] and those at the
        /// B end take colors[i + 1], so colors needs at least as many entries as points. Returns
        /// null for fewer than two points.
        /// </summary>
        private BasicVertexPositionColor[] CreateLineStripVerticesGradient(PointFloat[] points, float width, LinePattern pattern, int patternFactor, LineAntialias antialias, LineJointMitering mitering, float[] colors)
        {
            int n = points.Length;
            if (n < 2)
            {
                return null;
            }
            int iLineSegmentsCount = n - 1;
            // Worst case of six vertices per segment; trimmed by the Array.Resize at the end.
            BasicVertexPositionColor[] arrVertexsResult = new BasicVertexPositionColor[(iLineSegmentsCount) * 2 * 3];
            PointFloat ptPointA = new PointFloat();
            PointFloat ptPrevA1 = new PointFloat();
            PointFloat ptPrevA2 = new PointFloat();
            PointFloat ptPointB = new PointFloat();
            PointFloat ptPrevB1 = new PointFloat();
            PointFloat ptPrevB2 = new PointFloat();
            PointFloat ptNextA = new PointFloat();
            PointFloat ptCurA1 = new PointFloat();
            PointFloat ptCurA2 = new PointFloat();
            PointFloat ptNextB = new PointFloat();
            PointFloat ptCurB1 = new PointFloat();
            PointFloat ptCurB2 = new PointFloat();
            float fLineAngleS0S1 = 0;
            float fLineAngleS1S2 = 0;
            float fHalfW = width / 2;
            float fOffsetX, fOffsetY;
            int iN = 0;
            float fMinPointsDist = 1.0f;
            PointFloat tmpPt = new PointFloat();
            for (int i = 0; i < iLineSegmentsCount; i++)
            {
                //Detect duplicates
                if (i == 0)
                {
                    tmpPt = points[0];
                }
                else
                {
                    // Same ±1 box duplicate test against the last kept point as in the solid
                    // version.
                    if (points[i].X >= tmpPt.X - fMinPointsDist && points[i].X <= tmpPt.X + fMinPointsDist && points[i].Y >= tmpPt.Y - fMinPointsDist && points[i].Y <= tmpPt.Y + fMinPointsDist) continue;
                    tmpPt = points[i];
                }

                bool bIsLast = (i == iLineSegmentsCount - 1);
                if (i == 0)
                {
                    ptPointA = points[i];
                    ptPointB = points[i + 1];
                    if (ptPointA.X != ptPointB.X || ptPointA.Y != ptPointB.Y)
                    {
                        fLineAngleS0S1 = CalcAngleOfLineVectorFloat(ptPointA.X, ptPointA.Y, ptPointB.X, ptPointB.Y);
                    }
                    fOffsetX = fHalfW * (float)Math.Cos(fLineAngleS0S1 - 1.5707963267948966192313216916398f);
                    fOffsetY = fHalfW * (float)Math.Sin(fLineAngleS0S1 - 1.5707963267948966192313216916398f);
                    ptPrevA1.X = ptPointA.X + fOffsetX;
                    ptPrevA1.Y = ptPointA.Y + fOffsetY;
                    ptPrevB1.X = ptPointB.X + fOffsetX;
                    ptPrevB1.Y = ptPointB.Y + fOffsetY;
                    fOffsetX = fHalfW * (float)Math.Cos(fLineAngleS0S1 + 1.5707963267948966192313216916398f);
                    fOffsetY = fHalfW * (float)Math.Sin(fLineAngleS0S1 + 1.5707963267948966192313216916398f);
                    ptPrevA2.X = ptPointA.X + fOffsetX;
                    ptPrevA2.Y = ptPointA.Y + fOffsetY;
                    ptPrevB2.X = ptPointB.X + fOffsetX;
                    ptPrevB2.Y = ptPointB.Y + fOffsetY;
                }
                else
                {
                    fLineAngleS0S1 = fLineAngleS1S2;
                    ptPointA = ptNextA;
                    ptPointB = ptNextB;
                    ptPrevA1 = ptCurA1;
                    ptPrevB1 = ptCurB1;
                    ptPrevA2 = ptCurA2;
                    ptPrevB2 = ptCurB2;
                }
                if (bIsLast == false)
                {
                    ptNextA = ptPointB;
                    ptNextB = points[i + 2];
                    if (ptNextB.X == ptNextA.X && ptNextA.Y == ptNextB.Y) continue;
                    fLineAngleS1S2 = CalcAngleOfLineVectorFloat(ptNextA.X, ptNextA.Y, ptNextB.X, ptNextB.Y);
                    fOffsetX = fHalfW * (float)Math.Cos(fLineAngleS1S2 - 1.5707963267948966192313216916398f);
                    fOffsetY = fHalfW * (float)Math.Sin(fLineAngleS1S2 - 1.5707963267948966192313216916398f);
                    ptCurA1.X = ptNextA.X + fOffsetX;
                    ptCurA1.Y = ptNextA.Y + fOffsetY;
                    ptCurB1.X = ptNextB.X + fOffsetX;
                    ptCurB1.Y = ptNextB.Y + fOffsetY;
                    fOffsetX = fHalfW * (float)Math.Cos(fLineAngleS1S2 + 1.5707963267948966192313216916398f);
                    fOffsetY = fHalfW * (float)Math.Sin(fLineAngleS1S2 + 1.5707963267948966192313216916398f);
                    ptCurA2.X = ptNextA.X + fOffsetX;
                    ptCurA2.Y = ptNextA.Y + fOffsetY;
                    ptCurB2.X = ptNextB.X + fOffsetX;
                    ptCurB2.Y = ptNextB.Y + fOffsetY;
                }

                // Same triangle split, (A1, B2, A2) then (A1, B1, B2). The color follows which end
                // of the segment each corner lies on, so the GPU interpolates the gradient along
                // the segment.
                arrVertexsResult[iN].Position.X = ptPrevA1.X;
                arrVertexsResult[iN].Position.Y = ptPrevA1.Y;
                arrVertexsResult[iN++].Color = colors[i];
                arrVertexsResult[iN].Position.X = ptPrevB2.X;
                arrVertexsResult[iN].Position.Y = ptPrevB2.Y;
                arrVertexsResult[iN++].Color = colors[i + 1];
                arrVertexsResult[iN].Position.X = ptPrevA2.X;
                arrVertexsResult[iN].Position.Y = ptPrevA2.Y;
                arrVertexsResult[iN++].Color = colors[i];
                arrVertexsResult[iN].Position.X = ptPrevA1.X;
                arrVertexsResult[iN].Position.Y = ptPrevA1.Y;
                arrVertexsResult[iN++].Color = colors[i];
                arrVertexsResult[iN].Position.X = ptPrevB1.X;
                arrVertexsResult[iN].Position.Y = ptPrevB1.Y;
                arrVertexsResult[iN++].Color = colors[i + 1];
                arrVertexsResult[iN].Position.X = ptPrevB2.X;
                arrVertexsResult[iN].Position.Y = ptPrevB2.Y;
                arrVertexsResult[iN++].Color = colors[i + 1];
            }
            Array.Resize<BasicVertexPositionColor>(ref arrVertexsResult, iN);
            return arrVertexsResult;
        }
        /// <summary>
        /// Builds dashed or dotted line vertices. With bSegments the points are read as independent
        /// pairs; otherwise they form one connected polyline. Each segment is clipped to the back
        /// buffer and then cut by CreatePatternSegmentVertices. All segments share one pattern
        /// state, so a dash cut off at a segment end resumes on the next segment. When colors is
        /// given, it replaces the single color per segment from that segment's start point.
        /// </summary>
        private BasicVertexPositionTextureNoDistortion[] CreatePatternLineVertices(PointFloat[] points, bool bSegments, float width, LinePattern pattern, int patternFactor, LineAntialias antialias, int color, int[] colors = null)
        {
            int iPointsCount = points.Length;
            // Only an initial capacity guess; the list still grows if the pattern produces more
            // vertices.
            List<BasicVertexPositionTextureNoDistortion> tmpRes = new List<BasicVertexPositionTextureNoDistortion>(iPointsCount * patternFactor * 50);
            // Left null on purpose; the first call to CreatePatternSegmentVertices creates it, and
            // later calls keep updating that same object.
            LinePatternState tmpPatternState = null;
            if (bSegments)
            {
                PointFloat ptLeftStart, ptRightStart, ptLeftEnd, ptRightEnd;
                // Integer division pairs points 0-1, 2-3 and so on; with 5 points only 2 segments
                // are built and the last point is ignored.
                for (int i = 0; i < iPointsCount / 2; i++)
                {
                    PointFloat tmpS = points[i * 2];
                    PointFloat tmpE = points[i * 2 + 1];
                    // A true result means the segment lies fully outside the back buffer, so it is
                    // dropped. The pattern state does not advance for it.
                    if (ClipSegmentToBackBuffer(ref tmpS, ref tmpE))
                        continue;
                    // The assignment overwrites the color parameter itself, so the segment's
                    // start-point color stays in effect for every later segment too.
                    if (colors != null) color = colors[i * 2];
                    BasicVertexPositionTextureNoDistortion[] tmpLine = CreatePatternSegmentVertices(tmpS, tmpE, width, pattern, patternFactor, color, ref tmpPatternState, out ptLeftStart, out ptRightStart, out ptLeftEnd, out ptRightEnd);
                    if (tmpLine.Length == 0)
                        continue;
                    tmpRes.AddRange(tmpLine);
                }
            }
            else
            {
                // End corners of the last dash from the previous segment. They are used to fill
                // the wedge where two connected segments meet.
                PointFloat ptPrevLi2pt1 = new PointFloat();
                PointFloat ptPrevLi2pt2 = new PointFloat();
                for (int i = 0; i < iPointsCount - 1; i++)
                {
                    PointFloat tmpS = points[i];
                    PointFloat tmpE = points[i + 1];
                    if (ClipSegmentToBackBuffer(ref tmpS, ref tmpE))
                        continue;
                    // Per-point color override for the polyline: the segment starting at point i
                    // takes colors[i].
                    if (colors != null) color = colors[i];
                    PointFloat ptLeftStart, ptRightStart, ptLeftEnd, ptRightEnd;
                    BasicVertexPositionTextureNoDistortion[] tmpLine = CreatePatternSegmentVertices(tmpS, tmpE, width, pattern, patternFactor, color, ref tmpPatternState, out ptLeftStart, out ptRightStart, out ptLeftEnd, out ptRightEnd);
                    if (tmpLine.Length != 0)
                        tmpRes.AddRange(tmpLine);
                    // The state is non-null here because the call above creates it when needed.
                    // The joint wedges are only added while the pattern is in a drawn state.
                    if (tmpPatternState.IsDrawing)
                    {
                        PointFloat ptIntersection;
                        // Intersects the line through the current start corners with the line
                        // through the previous segment's end corners. If LineIntersection reports
                        // a crossing, two triangles fan from that point to close the gap on each
                        // side of the joint.
                        if (LineIntersection(ptLeftStart, ptRightStart, ptPrevLi2pt1, ptPrevLi2pt2, out ptIntersection))
                        {
                            // The array is reused: the first AddRange copies the left-side
                            // triangle into the list, then positions 1 and 2 are overwritten for
                            // the right-side triangle.
                            BasicVertexPositionTextureNoDistortion[] arrInter = new BasicVertexPositionTextureNoDistortion[3];
                            arrInter[0].X = ptIntersection.X;
                            arrInter[0].Y = ptIntersection.Y;
                            arrInter[0].Color = color;
                            arrInter[1].Color = color;
                            arrInter[2].Color = color;
                            arrInter[1].X = ptPrevLi2pt1.X;
                            arrInter[1].Y = ptPrevLi2pt1.Y;
                            arrInter[2].X = ptLeftStart.X;
                            arrInter[2].Y = ptLeftStart.Y;
                            tmpRes.AddRange(arrInter);
                            arrInter[1].X = ptPrevLi2pt2.X;
                            arrInter[1].Y = ptPrevLi2pt2.Y;
                            arrInter[2].X = ptRightStart.X;
                            arrInter[2].Y = ptRightStart.Y;
                            tmpRes.AddRange(arrInter);
                        }
                    }
                    // Remembers this segment's end corners for the joint with the next segment.
                    // When width is 1 or less, CreatePatternSegmentVertices leaves these at their
                    // default values.
                    ptPrevLi2pt1 = ptLeftEnd;
                    ptPrevLi2pt2 = ptRightEnd;
                }
            }
            return tmpRes.ToArray();
        }
        /// <summary>
        /// Clips a segment to the rectangle from (0,0) to (m_iBackBufferW, m_iBackBufferH). Returns
        /// true when the segment should be skipped as hidden. Otherwise it returns false, with
        /// ptStart and ptEnd moved onto the rectangle edges where needed. The edges are tested
        /// through LineIntersection, in the order Y = 0, X = W, Y = H, X = 0.
        /// </summary>
        private bool ClipSegmentToBackBuffer(ref PointFloat ptStart, ref PointFloat ptEnd)
        {
            // Inclusive bounds: with an 800-wide buffer, a point at X = 800 still counts as
            // inside.
            bool bPtInside = (ptStart.X >= 0 && ptStart.X <= m_iBackBufferW && ptStart.Y >= 0 && ptStart.Y <= m_iBackBufferH);
            bool bPt2Inside = (ptEnd.X >= 0 && ptEnd.X <= m_iBackBufferW && ptEnd.Y >= 0 && ptEnd.Y <= m_iBackBufferH);
            bool bSegmHidden = false;
            // Both ends inside means nothing to clip and the segment is kept as given.
            if (bPtInside && bPt2Inside)
            {
                bSegmHidden = false;
            }
            else if (bPtInside || bPt2Inside)
            {
                PointFloat ptWLT = new PointFloat() { X = 0, Y = 0 };
                PointFloat ptWLB = new PointFloat() { X = 0, Y = m_iBackBufferH };
                PointFloat ptWRT = new PointFloat() { X = m_iBackBufferW, Y = 0 };
                PointFloat ptWRB = new PointFloat() { X = m_iBackBufferW, Y = m_iBackBufferH };
                PointFloat ptIntersection;
                // The && chain stops at the first edge where LineIntersection reports a crossing,
                // so ptIntersection holds that edge's crossing. If no edge reports one, the
                // segment is treated as hidden.
                if (LineIntersection(ptStart, ptEnd, ptWLT, ptWRT, out ptIntersection) == false &&
                    LineIntersection(ptStart, ptEnd, ptWRT, ptWRB, out ptIntersection) == false &&
                    LineIntersection(ptStart, ptEnd, ptWLB, ptWRB, out ptIntersection) == false &&
                    LineIntersection(ptStart, ptEnd, ptWLB, ptWLT, out ptIntersection) == false)
                {
                    return true;
                }
                else
                {
                    // Only the endpoint that was outside is moved onto the edge crossing; the
                    // inside endpoint is kept.
                    if (bPtInside)
                        ptEnd = ptIntersection;
                    else
                        ptStart = ptIntersection;
                    bSegmHidden = false;
                }
            }
            else
            {
                // Both ends are outside. The segment is visible only if it crosses two edges, so
                // it looks for a first crossing and then a second one on the remaining edges.
                PointFloat ptWLT = new PointFloat() { X = 0, Y = 0 };
                PointFloat ptWLB = new PointFloat() { X = 0, Y = m_iBackBufferH };
                PointFloat ptWRT = new PointFloat() { X = m_iBackBufferW, Y = 0 };
                PointFloat ptWRB = new PointFloat() { X = m_iBackBufferW, Y = m_iBackBufferH };
                PointFloat ptIntersection;
                if (LineIntersection(ptStart, ptEnd, ptWLT, ptWRT, out ptIntersection))
                {
                    // Snaps the crossing exactly onto the Y = 0 edge to remove rounding from the
                    // intersection.
                    ptIntersection.Y = 0;
                    // The endpoint with the smaller Y is on the Y = 0 side and is replaced.
                    // Otherwise the old start becomes the end and the crossing becomes the start,
                    // which reverses the segment's direction.
                    if (ptStart.Y < ptEnd.Y)
                        ptStart = ptIntersection;
                    else
                    {
                        ptEnd = ptStart;
                        ptStart = ptIntersection;
                    }
                    // Looks for the second crossing on the X = W, Y = H and X = 0 edges, using the
                    // already-shortened segment. If none is found, the segment is reported hidden.
                    if (LineIntersection(ptStart, ptEnd, ptWRT, ptWRB, out ptIntersection))
                        ptEnd = ptIntersection;
                    else if (LineIntersection(ptStart, ptEnd, ptWLB, ptWRB, out ptIntersection))
                        ptEnd = ptIntersection;
                    else if (LineIntersection(ptStart, ptEnd, ptWLB, ptWLT, out ptIntersection))
                        ptEnd = ptIntersection;
                    else
                    {
                        return true;
                    }
                    bSegmHidden = false;
                }
                else if (LineIntersection(ptStart, ptEnd, ptWRT, ptWRB, out ptIntersection))
                {
                    // Snaps onto the X = W edge. The endpoint with the larger X is the one beyond
                    // that edge; if that is the end, the segment is reversed so the crossing
                    // becomes the start.
                    ptIntersection.X = m_iBackBufferW;
                    if (ptStart.X > ptEnd.X)
                        ptStart = ptIntersection;
                    else
                    {
                        ptEnd = ptStart;
                        ptStart = ptIntersection;
                    }
                    if (LineIntersection(ptStart, ptEnd, ptWLB, ptWRB, out ptIntersection))
                        ptEnd = ptIntersection;
                    else if (LineIntersection(ptStart, ptEnd, ptWLB, ptWLT, out ptIntersection))
                        ptEnd = ptIntersection;
                    else
                    {
                        return true;
                    }
                    bSegmHidden = false;
                }
                else if (LineIntersection(ptStart, ptEnd, ptWLB, ptWRB, out ptIntersection))
                {
                    // Snaps onto the Y = H edge and replaces whichever endpoint has the larger Y.
                    ptIntersection.Y = m_iBackBufferH;
                    if (ptEnd.Y > ptStart.Y)
                        ptEnd = ptIntersection;
                    else
                        ptStart = ptIntersection;
                    // The only edge left for a second crossing is X = 0. It replaces the endpoint
                    // not moved by the Y = H step; without that crossing the segment is hidden.
                    if (LineIntersection(ptStart, ptEnd, ptWLB, ptWLT, out ptIntersection))
                    {
                        if (ptEnd.Y > ptStart.Y)
                            ptStart = ptIntersection;
                        else
                            ptEnd = ptIntersection;
                    }
                    else
                    {
                        return true;
                    }
                    bSegmHidden = false;
                }
                else
                {
                    // No crossing with the Y = 0, X = W or Y = H edge was reported, so the segment
                    // is treated as lying fully outside.
                    bSegmHidden = true;
                }
            }
            return bSegmHidden;
        }
        /// <summary>
        /// Gradient version of CreatePatternLineVertices. Each segment takes its start and end
        /// colors from the colors entries of its two points. The pattern state is shared across
        /// segments in the same way, but no joint wedges are added between connected segments.
        /// </summary>
        private BasicVertexPositionColor[] CreatePatternLineVerticesGradient(PointFloat[] points, bool bSegments, float width, LinePattern pattern, int patternFactor, LineAntialias antialias, float[] colors)
        {
            int iPointsCount = points.Length;
            List<BasicVertexPositionColor> tmpRes = new List<BasicVertexPositionColor>(iPointsCount * patternFactor * 50);
            LinePatternState tmpPatternState = null;
            if (bSegments)
            {
                for (int i = 0; i < iPointsCount / 2; i++)
                {
                    PointFloat tmpS = points[i * 2];
                    PointFloat tmpE = points[i * 2 + 1];
                    if (ClipSegmentToBackBuffer(ref tmpS, ref tmpE))
                        continue;
                    // In pair mode segment i uses colors[2i] and colors[2i + 1], so colors must be
                    // as long as points.
                    BasicVertexPositionColor[] tmpLine = CreatePatternSegmentVerticesGradient(tmpS, tmpE, width, pattern, patternFactor, colors[i * 2 + 0], colors[i * 2 + 1], ref tmpPatternState);
                    tmpRes.AddRange(tmpLine);
                }
            }
            else
            {
                for (int i = 0; i < iPointsCount - 1; i++)
                {
                    PointFloat tmpS = points[i];
                    PointFloat tmpE = points[i + 1];
                    if (ClipSegmentToBackBuffer(ref tmpS, ref tmpE))
                        continue;
                    // A polyline segment from point i to point i + 1 uses colors[i] and colors[i +
                    // 1].
                    BasicVertexPositionColor[] tmpLine = CreatePatternSegmentVerticesGradient(tmpS, tmpE, width, pattern, patternFactor, colors[i + 0], colors[i + 1], ref tmpPatternState);
                    tmpRes.AddRange(tmpLine);
                }
            }
            return tmpRes.ToArray();
        }
        /// <summary>
        /// Walks along one segment, consuming pattern entries in turn from the shared state. Each
        /// entry becomes a dash or a gap depending on IsDrawing. Dashes are emitted as two
        /// triangles, or as a point pair when the width is 1 or less. The out corners report the
        /// last drawn dash so the caller can join segments. When an entry does not fit in the rest
        /// of the segment, the used part is stored in the state and the next call finishes that
        /// entry.
        /// </summary>
        private BasicVertexPositionTextureNoDistortion[] CreatePatternSegmentVertices(PointFloat ptStart, PointFloat ptEnd, float width, LinePattern pattern, int patternFactor, int color, ref LinePatternState patternState, out PointFloat ptLeftStart, out PointFloat ptRightStart, out PointFloat ptLeftEnd, out PointFloat ptRightEnd)
        {
            // Creates the shared state on first use. Because it is passed by ref, the caller gets
            // the instance back and reuses it.
            if (patternState == null)
            {
                patternState = new LinePatternState();
            }
            // The out corners start as default points and keep those values when no dash is drawn.
            ptLeftStart = new PointFloat();
            ptRightStart = new PointFloat();
            ptLeftEnd = new PointFloat();
            ptRightEnd = new PointFloat();
            List<BasicVertexPositionTextureNoDistortion> arrResult = new List<BasicVertexPositionTextureNoDistortion>();
            int[] arrLines = null;
            // Entry lengths in pixels, alternating between dash and gap. With patternFactor 1:
            // Solid gives {16,16}, DashDot {12,10,2,10}, Dot {4,4} and Dash {1,1}. Any other
            // pattern value leaves the table null, and an empty array is returned.
            if (pattern == LinePattern.Solid)
                arrLines = new int[] { patternFactor * 2 * 8, patternFactor * 2 * 8 };
            else if (pattern == LinePattern.DashDot)
                arrLines = new int[] { patternFactor * 2 * 6, patternFactor * 2 * 5, patternFactor * 2 * 1, patternFactor * 2 * 5 };
            else if (pattern == LinePattern.Dot)
                arrLines = new int[] { patternFactor * 2 * 2, patternFactor * 2 * 2 };
            else if (pattern == LinePattern.Dash)
                arrLines = new int[] { patternFactor, patternFactor };
            // The whole walk runs only when a length table was chosen.
            if (arrLines != null)
            {
                float fW2pt = width / 2;
                // Half-width offsets are found by rotating this angle a quarter turn each way, as
                // in the solid strip builders.
                float fAngle = CalcAngleOfLineVectorFloat(ptStart.X, ptStart.Y, ptEnd.X, ptEnd.Y);
                Vector2 vecDir = new Vector2(ptEnd.X - ptStart.X, ptEnd.Y - ptStart.Y);
                // Despite its name, this holds the segment's length. The loop walks curLength from
                // 0 up to it.
                float fLineWidth = vecDir.Length();
                vecDir.Normalize();

                float pxOffX1 = fW2pt * (float)Math.Cos(fAngle - 1.5707963267948966192313216916398f);
                float pxOffY1 = fW2pt * (float)Math.Sin(fAngle - 1.5707963267948966192313216916398f);
                float pxOffX2 = fW2pt * (float)Math.Cos(fAngle + 1.5707963267948966192313216916398f);
                float pxOffY2 = fW2pt * (float)Math.Sin(fAngle + 1.5707963267948966192313216916398f);
                PointFloat ptLPrevLeft = new PointFloat();
                PointFloat ptLPrevRight = new PointFloat();
                PointFloat ptLeft = new PointFloat();
                PointFloat ptRight = new PointFloat();
                // bStateChanged stays true for each entry that fits completely and becomes false
                // only on the final, cut-off entry. The pattern therefore toggles only after an
                // entry is fully used.
                float curLength = 0.0f;
                bool bStateChanged = true;
                while (curLength < fLineWidth)
                {
                    int iLineSegmPLength = arrLines[patternState.PatternIndex];
                    // RemainingLength holds the part of this entry already used on the previous
                    // segment. Example: a 16-pixel entry that ran 10 pixels into the last segment
                    // leaves 16 - 10 = 6 pixels to place here.
                    float fLineSegmLength = iLineSegmPLength - patternState.RemainingLength;
                    patternState.RemainingLength = 0;
                    curLength += fLineSegmLength;
                    PointFloat ptPt1 = ptStart;
                    PointFloat ptPt2;
                    // The entry ends inside the segment, so its end point is found by stepping its
                    // length along the unit direction from the current start.
                    if (curLength < fLineWidth)
                    {
                        ptPt2.X = ptStart.X + fLineSegmLength * vecDir.X;
                        ptPt2.Y = ptStart.Y + fLineSegmLength * vecDir.Y;
                    }
                    else
                    {
                        // The entry runs past the segment end. It is cut at ptEnd, and the state
                        // records how much was used: with entry 16, walked length 16 and segment
                        // 10, it stores 16 - (16 - 10) = 10.
                        ptPt2 = ptEnd;
                        bStateChanged = false;
                        patternState.RemainingLength = iLineSegmPLength - (curLength - fLineWidth);
                    }
                    // Only drawn entries produce vertices; gap entries just advance the start
                    // point.
                    if (patternState.IsDrawing)
                    {
                        ptLeft.X = ptPt1.X + pxOffX1;
                        ptLeft.Y = ptPt1.Y + pxOffY1;
                        ptLPrevLeft.X = ptPt2.X + pxOffX1;
                        ptLPrevLeft.Y = ptPt2.Y + pxOffY1;
                        ptRight.X = ptPt1.X + pxOffX2;
                        ptRight.Y = ptPt1.Y + pxOffY2;
                        ptLPrevRight.X = ptPt2.X + pxOffX2;
                        ptLPrevRight.Y = ptPt2.Y + pxOffY2;
                        // Overwritten on every drawn dash, so after the walk these hold the start
                        // corners of the last dash in the segment.
                        ptLeftStart = ptLeft;
                        ptRightStart = ptRight;
                        // For thin widths the dash is a two-point line pair, and the end corners
                        // are not reported.
                        if (width <= 1)
                        {
                            arrResult.Add(new BasicVertexPositionTextureNoDistortion(ptPt1.X, ptPt1.Y, color));
                            arrResult.Add(new BasicVertexPositionTextureNoDistortion(ptPt2.X, ptPt2.Y, color));
                        }
                        else
                        {
                            // The dash quad is split into the triangles (startLeft, endLeft,
                            // startRight) and (endLeft, endRight, startRight).
                            arrResult.Add(new BasicVertexPositionTextureNoDistortion(ptLeft.X, ptLeft.Y, color));
                            arrResult.Add(new BasicVertexPositionTextureNoDistortion(ptLPrevLeft.X, ptLPrevLeft.Y, color));
                            arrResult.Add(new BasicVertexPositionTextureNoDistortion(ptRight.X, ptRight.Y, color));
                            arrResult.Add(new BasicVertexPositionTextureNoDistortion(ptLPrevLeft.X, ptLPrevLeft.Y, color));
                            arrResult.Add(new BasicVertexPositionTextureNoDistortion(ptLPrevRight.X, ptLPrevRight.Y, color));
                            arrResult.Add(new BasicVertexPositionTextureNoDistortion(ptRight.X, ptRight.Y, color));
                            // End corners of the last drawn dash, for the caller's joint with the
                            // next segment.
                            ptLeftEnd = ptLPrevLeft;
                            ptRightEnd = ptLPrevRight;
                        }
                    }
                    else
                    {
                        ptLPrevLeft.X = ptPt2.X + pxOffX1;
                        ptLPrevLeft.Y = ptPt2.Y + pxOffY1;
                        ptRight.X = ptPt1.X + pxOffX2;
                        ptRight.Y = ptPt1.Y + pxOffY2;
                        ptLPrevRight.X = ptPt2.X + pxOffX2;
                        ptLPrevRight.Y = ptPt2.Y + pxOffY2;
                    }
                    // The next entry starts where this one ended.
                    ptStart = ptPt2;
                    // Moves to the next table entry and flips between dash and gap, wrapping to
                    // entry 0 after the last. For DashDot that gives the sequence 12, 10, 2, 10,
                    // 12 and so on.
                    if (bStateChanged)
                    {
                        patternState.IsDrawing = !patternState.IsDrawing;
                        patternState.PatternIndex++;
                        if (arrLines.Length <= patternState.PatternIndex)
                            patternState.PatternIndex = 0;
                    }
                }
            }
            return arrResult.ToArray();
        }
        /// <summary>
        /// Gradient twin of CreatePatternSegmentVertices. It uses the same pattern tables and
        /// carries the same state across segments, but returns position-color vertices and reports
        /// no corners. It always emits two triangles per dash, even when the width is 1 or less.
        /// </summary>
        private BasicVertexPositionColor[] CreatePatternSegmentVerticesGradient(PointFloat ptStart, PointFloat ptEnd, float width, LinePattern pattern, int patternFactor, float startColor, float endColor, ref LinePatternState patternState)
        {
            if (patternState == null)
            {
                patternState = new LinePatternState();
            }
            List<BasicVertexPositionColor> arrResult = new List<BasicVertexPositionColor>();
            int[] arrLines = null;
            // Same dash and gap length tables as the solid pattern builder; any other pattern
            // returns an empty array.
            if (pattern == LinePattern.Solid)
                arrLines = new int[] { patternFactor * 2 * 8, patternFactor * 2 * 8 };
            else if (pattern == LinePattern.DashDot)
                arrLines = new int[] { patternFactor * 2 * 6, patternFactor * 2 * 5, patternFactor * 2 * 1, patternFactor * 2 * 5 };
            else if (pattern == LinePattern.Dot)
                arrLines = new int[] { patternFactor * 2 * 2, patternFactor * 2 * 2 };
            else if (pattern == LinePattern.Dash)
                arrLines = new int[] { patternFactor, patternFactor };
            if (arrLines != null)
            {
                float fW2pt = width / 2;
                float fAngle = CalcAngleOfLineVectorFloat(ptStart.X, ptStart.Y, ptEnd.X, ptEnd.Y);
                Vector2 vecDir = new Vector2(ptEnd.X - ptStart.X, ptEnd.Y - ptStart.Y);
                float fLineWidth = vecDir.Length();
                vecDir.Normalize();
                float pxOffX1 = fW2pt * (float)Math.Cos(fAngle - 1.5707963267948966192313216916398f);
                float pxOffY1 = fW2pt * (float)Math.Sin(fAngle - 1.5707963267948966192313216916398f);
                float pxOffX2 = fW2pt * (float)Math.Cos(fAngle + 1.5707963267948966192313216916398f);
                float pxOffY2 = fW2pt * (float)Math.Sin(fAngle + 1.5707963267948966192313216916398f);
                PointFloat ptLPrevLeft = new PointFloat();
                PointFloat ptLPrevRight = new PointFloat();
                PointFloat ptLeft = new PointFloat();
                PointFloat ptRight = new PointFloat();
                float curLength = 0.0f;
                bool bStateChanged = true;
                while (curLength < fLineWidth)
                {
                    int iLineSegmPLength = arrLines[patternState.PatternIndex];
                    // The part of the entry already used on the previous segment is subtracted, so
                    // the entry continues where it stopped.
                    float fLineSegmLength = iLineSegmPLength - patternState.RemainingLength;
                    patternState.RemainingLength = 0;
                    curLength += fLineSegmLength;
                    PointFloat ptPt1 = ptStart;
                    PointFloat ptPt2;
                    if (curLength < fLineWidth)
                    {
                        ptPt2.X = ptStart.X + fLineSegmLength * vecDir.X;
                        ptPt2.Y = ptStart.Y + fLineSegmLength * vecDir.Y;
                    }
                    else
                    {
                        ptPt2 = ptEnd;
                        if (patternState.RemainingLength == iLineSegmPLength)
                        {
                            bStateChanged = true;
                            patternState.RemainingLength = 0;
                        }
                        else
                        {
                            bStateChanged = false;
                            patternState.RemainingLength = iLineSegmPLength - (curLength - fLineWidth);
                        }
                    }
                    // Each drawn dash becomes the quad between its start and end corners, offset
                    // by half the width on either side.
                    if (patternState.IsDrawing)
                    {
                        ptLeft.X = ptPt1.X + pxOffX1;
                        ptLeft.Y = ptPt1.Y + pxOffY1;
                        ptLPrevLeft.X = ptPt2.X + pxOffX1;
                        ptLPrevLeft.Y = ptPt2.Y + pxOffY1;
                        ptRight.X = ptPt1.X + pxOffX2;
                        ptRight.Y = ptPt1.Y + pxOffY2;
                        ptLPrevRight.X = ptPt2.X + pxOffX2;
                        ptLPrevRight.Y = ptPt2.Y + pxOffY2;
                        // The first triangle takes startColor and the second takes endColor. The
                        // shared corners therefore appear once in each color, and the color
                        // depends only on the segment's ends, not on where the dash lies within
                        // the segment.
                        arrResult.Add(new BasicVertexPositionColor(ptLeft.X, ptLeft.Y, startColor));
                        arrResult.Add(new BasicVertexPositionColor(ptLPrevLeft.X, ptLPrevLeft.Y, startColor));
                        arrResult.Add(new BasicVertexPositionColor(ptRight.X, ptRight.Y, startColor));
                        arrResult.Add(new BasicVertexPositionColor(ptLPrevLeft.X, ptLPrevLeft.Y, endColor));
                        arrResult.Add(new BasicVertexPositionColor(ptLPrevRight.X, ptLPrevRight.Y, endColor));
                        arrResult.Add(new BasicVertexPositionColor(ptRight.X, ptRight.Y, endColor));
                    }
                    // The next entry begins at the end of this one. Below, the pattern index and
                    // the drawing flag advance only when the entry was fully used.
                    ptStart = ptPt2;
                    if (bStateChanged)
                    {
                        patternState.IsDrawing = !patternState.IsDrawing;
                        patternState.PatternIndex++;
                        if (arrLines.Length <= patternState.PatternIndex)
                            patternState.PatternIndex = 0;
                    }
                }
            }
            return arrResult.ToArray();
        }
    }
}
