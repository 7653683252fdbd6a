/*
 * Builds vertex arrays for 2D rectangles, instanced point shapes, plain triangle lists and a 3D
 * rounded cylinder, and packs them into draw-data objects that the engine renders later. Each
 * method fills vertex structs with positions and 32-bit ARGB colors, then sets topology, vertex
 * count, stride and shader type on a TriDD or its instanced-color subclass. Methods that take a
 * ref draw-data argument reuse the passed object when it already has the needed type and otherwise
 * replace it, so callers should keep what they get back and pass it in again. Shapes drawn at many
 * points are built once around the origin and placed by per-instance center offsets.
 */
namespace Arction.RenderingEngine11
{
    using System;
    using System.Threading.Tasks;
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;
    using D3D = global::SharpDX.Direct3D;
    using Vector2F = global::SharpDX.Vector2;
    using Vector3F = global::SharpDX.Vector3;
    using Matrix = global::SharpDX.Matrix;

    public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
    {
        /// <summary>
        /// Builds one triangle list for all rectangles: two filled triangles per rectangle and,
        /// when borderWidth is positive, four border bands of two triangles each, laid inside the
        /// rectangle's edges. Returns null when every rectangle is skipped or the array is empty; a
        /// null array throws at the Length read.
        /// </summary>
        public override DrawData MakeRectListDrawData(RectangleRD[] rectangles,
                                              ColorRD color,
                                              ColorRD colorGradient,
                                              Direction gradientDirection,
                                              float borderWidth,
                                              ColorRD borderColor)
        {

            TriData[] arrTri1 = null;

            int iRectCount = rectangles.Length;
            // Six vertices per rectangle: two triangles of three vertices each.
            int iRectTriCountWithoutBorders = 2 * 3;
            int iRectTriCountWithBorders = 4 * 2 * 3; // 1 rectangle is actually 4 rectangles next to each other
            int iDataCountWithoutBorders = iRectCount * iRectTriCountWithoutBorders;
            int iDataCountWithBorders = iRectCount * iRectTriCountWithBorders;
            bool bAddBorders = false;

            // With a border the size covers fill and border together, 6 + 24 = 30 vertices per
            // rectangle; for example, 5 rectangles with a border get 150 slots. Slots left over by
            // skipped rectangles are trimmed later.
            int iDataSize = iDataCountWithoutBorders;
            if (borderWidth > 0)
            {
                bAddBorders = true;
                iDataSize += iDataCountWithBorders;
            }

            arrTri1 = new TriData[iDataSize];
            int iColor = color.ToArgb();
            int iColorGradient = colorGradient.ToArgb();
            // With no gradient direction both ends get the main color, so every corner below ends
            // up the same and the fill is flat.
            if (gradientDirection == Direction.None)
            {
                iColorGradient = iColor;
            }

            // Corner colors by position, as the vertices below use them: gradientCount1 at (X, Y),
            // gradientCount2 at (X, Y+Height), gradientCount3 at (X+Width, Y), gradientCount4 at
            // (X+Width, Y+Height). These defaults blend along Y, the same as the Vertical branch.
            int gradientCount1 = iColor;
            int gradientCount2 = iColorGradient;
            int gradientCount3 = iColor;
            int gradientCount4 = iColorGradient;

            // Vertical and PerpendicularToMainDiagonal put the main color on the Y edge and the
            // gradient color on the Y + Height edge, so the blend runs along Y.
            if (gradientDirection == Direction.Vertical || gradientDirection == Direction.PerpendicularToMainDiagonal)
            {
                gradientCount1 = iColor;
                gradientCount2 = iColorGradient;
                gradientCount3 = iColor;
                gradientCount4 = iColorGradient;
            }
            else if (gradientDirection == Direction.Horizontal)
            {
                // Horizontal puts the main color on the X edge and the gradient color on the X +
                // Width edge, so the blend runs along X.
                gradientCount1 = iColor;
                gradientCount2 = iColor;
                gradientCount3 = iColorGradient;
                gradientCount4 = iColorGradient;
            }
            else if (gradientDirection == Direction.MainDiagonal || gradientDirection == Direction.PerpendicularToSideDiagonals)
            {
                // Same corner assignment as the Horizontal branch.
                gradientCount1 = iColor;
                gradientCount2 = iColor;
                gradientCount3 = iColorGradient;
                gradientCount4 = iColorGradient;
            }
            else if (gradientDirection == Direction.SideDiagonals)
            {
                // Reverse of Horizontal: the gradient color on the X edge and the main color on
                // the X + Width edge.
                gradientCount1 = iColorGradient;
                gradientCount2 = iColorGradient;
                gradientCount3 = iColor;
                gradientCount4 = iColor;
            }


            int dataCount = 0;
            for (int i = 0; i < iRectCount; i++)
            {
                var rect = rectangles[i];

                // A rectangle with zero width or height yields no vertices and uses no slots; the
                // resize below cuts off the unused space.
                if (rect.Width == 0 || rect.Height == 0)
                    continue;


                // First fill triangle is (X,Y), (X+W,Y), (X,Y+H); the second is (X+W,Y),
                // (X+W,Y+H), (X,Y+H). Shared corners repeat their color, so the gradient
                // interpolates across the diagonal seam without a step.
                arrTri1[dataCount].X = rect.X;
                arrTri1[dataCount].Y = rect.Y;
                arrTri1[dataCount].Color = gradientCount1;
                dataCount++;
                arrTri1[dataCount].X = rect.X + rect.Width;
                arrTri1[dataCount].Y = rect.Y;
                arrTri1[dataCount].Color = gradientCount3;
                dataCount++;
                arrTri1[dataCount].X = rect.X;
                arrTri1[dataCount].Y = rect.Y + rect.Height;
                arrTri1[dataCount].Color = gradientCount2;
                dataCount++;
                arrTri1[dataCount].X = rect.X + rect.Width;
                arrTri1[dataCount].Y = rect.Y;
                arrTri1[dataCount].Color = gradientCount3;
                dataCount++;
                arrTri1[dataCount].X = rect.X + rect.Width;
                arrTri1[dataCount].Y = rect.Y + rect.Height;
                arrTri1[dataCount].Color = gradientCount4;
                dataCount++;
                arrTri1[dataCount].X = rect.X;
                arrTri1[dataCount].Y = rect.Y + rect.Height;
                arrTri1[dataCount].Color = gradientCount2;
                dataCount++;

                // The border bands lie inside the rectangle and come after its fill in the list,
                // so they cover the outer borderWidth strip of the fill rather than enlarging the
                // rectangle.
                if (bAddBorders)
                {
                    // All 24 border vertices of this rectangle get the border color up front. The
                    // blocks below only set positions and advance dataCount through the same 24
                    // slots.
                    int borderColorInt = borderColor.ToArgb();
                    for (int j = 0; j < 24; j++)
                    {
                        arrTri1[dataCount + j].Color = borderColorInt;
                    }


                    // Top band: full width, from Y to Y + borderWidth.
                    arrTri1[dataCount].X = rect.X;
                    arrTri1[dataCount].Y = rect.Y;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X + rect.Width;
                    arrTri1[dataCount].Y = rect.Y;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X;
                    arrTri1[dataCount].Y = rect.Y + borderWidth;
                    dataCount++;

                    arrTri1[dataCount].X = rect.X + rect.Width;
                    arrTri1[dataCount].Y = rect.Y;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X + rect.Width;
                    arrTri1[dataCount].Y = rect.Y + borderWidth;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X;
                    arrTri1[dataCount].Y = rect.Y + borderWidth;
                    dataCount++;

                    // Bottom band: full width, from Y + Height − borderWidth to Y + Height.
                    arrTri1[dataCount].X = rect.X;
                    arrTri1[dataCount].Y = rect.Y + rect.Height - borderWidth;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X + rect.Width;
                    arrTri1[dataCount].Y = rect.Y + rect.Height - borderWidth;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X;
                    arrTri1[dataCount].Y = rect.Y + rect.Height;
                    dataCount++;

                    arrTri1[dataCount].X = rect.X + rect.Width;
                    arrTri1[dataCount].Y = rect.Y + rect.Height - borderWidth;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X + rect.Width;
                    arrTri1[dataCount].Y = rect.Y + rect.Height;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X;
                    arrTri1[dataCount].Y = rect.Y + rect.Height;
                    dataCount++;

                    // Left band: from X to X + borderWidth, only between the top and bottom bands,
                    // so the corners are not covered twice. Example: a rect (0,0,100,50) with
                    // border 2 gives a left band with x 0..2 and y 2..48.
                    arrTri1[dataCount].X = rect.X;
                    arrTri1[dataCount].Y = rect.Y + borderWidth;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X + borderWidth;
                    arrTri1[dataCount].Y = rect.Y + borderWidth;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X;
                    arrTri1[dataCount].Y = rect.Y + rect.Height - borderWidth;
                    dataCount++;

                    arrTri1[dataCount].X = rect.X + borderWidth;
                    arrTri1[dataCount].Y = rect.Y + borderWidth;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X + borderWidth;
                    arrTri1[dataCount].Y = rect.Y + rect.Height - borderWidth;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X;
                    arrTri1[dataCount].Y = rect.Y + rect.Height - borderWidth;
                    dataCount++;

                    // Right band: from X + Width − borderWidth to X + Width, over the same
                    // vertical span as the left band.
                    arrTri1[dataCount].X = rect.X + rect.Width - borderWidth;
                    arrTri1[dataCount].Y = rect.Y + borderWidth;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X + rect.Width;
                    arrTri1[dataCount].Y = rect.Y + borderWidth;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X + rect.Width - borderWidth;
                    arrTri1[dataCount].Y = rect.Y + rect.Height - borderWidth;
                    dataCount++;

                    arrTri1[dataCount].X = rect.X + rect.Width;
                    arrTri1[dataCount].Y = rect.Y + borderWidth;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X + rect.Width;
                    arrTri1[dataCount].Y = rect.Y + rect.Height - borderWidth;
                    dataCount++;
                    arrTri1[dataCount].X = rect.X + rect.Width - borderWidth;
                    arrTri1[dataCount].Y = rect.Y + rect.Height - borderWidth;
                    dataCount++;
                }

            }

            // dataCount is zero when the input is empty or every rectangle was skipped; in that
            // case null is returned instead of an empty draw data.
            if (0 < dataCount)
            {
                // The resize happens only when rectangles were skipped, so DataVertexCount and the
                // array length agree.
                if (arrTri1.Length != dataCount)
                {
                    Array.Resize(ref arrTri1, dataCount);
                }

                TriDD dd1 = new TriDD(this);
                dd1.dd = D3D.PrimitiveTopology.TriangleList;
                dd1.arrTri = arrTri1;
                dd1.DataVertexCount = dataCount;
                // A 12-byte stride per TriData vertex, the same value used by every ColorOnly path
                // in this file.
                dd1.VertexStride = 12;
                dd1.ShaderType = TriDD.ShaderTypes.ColorOnly;

                SetPixelsCollocateVertically(ref dd1, false);

                return dd1;
            }

            return null;
        }

        /// <summary>
        /// Builds a closed solid of revolution around a vertical axis through center: a cylinder
        /// whose top and bottom edges are rounded with cornerRadius. A 2D profile in the X-Y plane
        /// is swept around Y in sectorCount steps, and each pair of neighboring profiles is
        /// stitched into triangles, all in one color.
        /// </summary>
        public override DrawData MakeRoundedCylinderDrawData3D(float radius, float height, float cornerRadius, int sectorCount, int roundCount,
            Vector3F center, ColorRD color)
        {
            int iColor = color.ToArgb();



            // The corner radius is capped at the cylinder radius here and at half the height
            // below, so the roundings never pass the axis or overlap each other.
            if (radius < cornerRadius)
                cornerRadius = radius;
            // roundCount is the number of arc segments per rounding; forcing at least one keeps
            // the profile valid.
            if (roundCount < 1)
                roundCount = 1;

            // botY and topY are absolute heights that already include center.Y, so later Y values
            // are copied as they are, while X and Z get centerX and centerZ added after rotation.
            float botY = center.Y - height / 2.0f;
            float topY = center.Y + height / 2.0f;
            if ((topY - botY) / 2.0f < cornerRadius)
                cornerRadius = (topY - botY) / 2.0f;
            // Y of the centers of the bottom and top corner arcs.
            float botRoundingY = (float)(botY + cornerRadius);
            float topRoundingY = (float)(topY - cornerRadius);
            float centerX = center.X;
            float centerZ = center.Z;

            // dSectAngle is one sector's share of a full turn (2π / sectorCount), and dRoundAngle
            // is a quarter turn split into roundCount steps. Example: sectorCount 4 and roundCount
            // 2 give 90° per sector and 45° per arc step.
            double dSectAngle = Math.PI / sectorCount * 2;
            double dRoundAngle = Math.PI / roundCount / 2;

            // ... horizontal cross-section ... 
            // y 
            // ^ 
            // | 
            // 5 6 - 9 
            // 2 3       8 
            // 0       1 4       7 
            // -------------> x
            //  
            int iInputVertexCount = 1 + (roundCount + 1) * 2 + 1;
            // Profile points: index 0 is the bottom point on the axis, then come roundCount + 1
            // bottom-arc points and roundCount + 1 top-arc points, and the last index is the top
            // point on the axis. That makes 2 × roundCount + 4 points, so roundCount 2 gives 8.
            Vector3F[] arrStartPos = new Vector3F[iInputVertexCount];
            arrStartPos[0] = new Vector3F(0, botY, 0);
            arrStartPos[iInputVertexCount - 1] = new Vector3F(0, topY, 0);

            float positionX = 0;
            float positionY = 0;
            int i = 1;
            // The bottom arc starts at 3π/2, straight below the corner center (radius −
            // cornerRadius, botRoundingY), and sweeps up to angle 0 at the outer wall. Example
            // with radius 10, height 20, center Y 0, cornerRadius 3 and roundCount 2: the points
            // are (7,−10), (9.12,−9.12) and (10,−7).
            double angle = 3 * Math.PI / 2;
            for (int j = 0; j < roundCount + 1; j++)
            {
                // The last step is pinned to exactly 0, so accumulated floating-point steps cannot
                // leave the arc end off the wall at x = radius.
                if (j == roundCount)
                    angle = 0;
                positionX = radius - cornerRadius + (float)(Math.Cos(angle) * cornerRadius);
                positionY = botRoundingY + (float)(Math.Sin(angle) * cornerRadius);
                arrStartPos[i].X = positionX;
                arrStartPos[i].Y = positionY;
                arrStartPos[i++].Z = 0;
                angle += dRoundAngle;
            }
            // The top arc runs from angle 0 at the wall to π/2 on the top face; with the example
            // numbers it gives (10,7), (9.12,9.12) and (7,10).
            angle = 0;
            for (int j = 0; j < roundCount + 1; j++)
            {
                // Pinned to π/2 for the same reason, so the arc ends exactly on the top face at y
                // = topY.
                if (j == roundCount)
                    angle = Math.PI / 2;
                positionX = radius - cornerRadius + (float)(Math.Cos(angle) * cornerRadius);
                positionY = topRoundingY + (float)(Math.Sin(angle) * cornerRadius);
                arrStartPos[i].X = positionX;
                arrStartPos[i].Y = positionY;
                arrStartPos[i++].Z = 0;
                angle += dRoundAngle;
            }

            // sectors
            double dYaw = 0;
            // Two buffers hold the profile at the previous and the current sector edge. They are
            // swapped at the end of each sector, so each rotation is computed only once.
            Vector3F[] arrEndPos = new Vector3F[arrStartPos.Length];
            Vector3F[] arrPrevEndPos = new Vector3F[arrStartPos.Length];
            Matrix rotMat = Matrix.RotationY((float)dYaw);
            // Yaw 0 gives the identity rotation, so arrPrevEndPos starts out equal to the
            // unrotated profile.
            Vector3F.TransformCoordinate(arrStartPos, ref rotMat, arrPrevEndPos);

            // Per sector: 3 vertices for the bottom cap, 6 per bottom-arc segment, 6 for the
            // straight wall, 6 per top-arc segment and 3 for the top cap, which is 12 × roundCount
            // + 12, so the buffer fits exactly. Example: roundCount 2 and sectorCount 4 give 36 ×
            // 4 = 144 vertices.
            TriData3D[] rtn = new TriData3D[sectorCount * (roundCount * 2 * 6 + 6 + 6)];
            int iDataCount = 0;
            for (int j = 0; j < sectorCount; j++)
            {
                // The base profile is rotated by the absolute angle of this sector's far edge, not
                // by rotating the previous result again, so errors do not build up around the
                // circle.
                rotMat = Matrix.RotationY((float)(dYaw + dSectAngle));
                Vector3F.TransformCoordinate(arrStartPos, ref rotMat, arrEndPos);

                // Bottom cap triangle: the bottom axis point plus the first profile point at the
                // previous and the current edge.
                rtn[iDataCount].Pos.X = arrPrevEndPos[0].X + centerX;
                rtn[iDataCount].Pos.Y = arrPrevEndPos[0].Y;
                rtn[iDataCount].Pos.Z = arrPrevEndPos[0].Z + centerZ;
                rtn[iDataCount++].Color = iColor;
                rtn[iDataCount].Pos.X = arrEndPos[1].X + centerX;
                rtn[iDataCount].Pos.Y = arrEndPos[1].Y;
                rtn[iDataCount].Pos.Z = arrEndPos[1].Z + centerZ;
                rtn[iDataCount++].Color = iColor;
                rtn[iDataCount].Pos.X = arrPrevEndPos[1].X + centerX;
                rtn[iDataCount].Pos.Y = arrPrevEndPos[1].Y;
                rtn[iDataCount].Pos.Z = arrPrevEndPos[1].Z + centerZ;
                rtn[iDataCount++].Color = iColor;

                int iFace = 0;
                // Each bottom-arc segment between profile points k+1 and k+2 becomes a quad of two
                // triangles spanning the previous and the current edge.
                for (int k = 0; k < roundCount; k++)
                {
                    iFace = k + 1;
                    rtn[iDataCount].Pos.X = arrPrevEndPos[iFace].X + centerX;
                    rtn[iDataCount].Pos.Y = arrPrevEndPos[iFace].Y;
                    rtn[iDataCount].Pos.Z = arrPrevEndPos[iFace].Z + centerZ;
                    rtn[iDataCount++].Color = iColor;
                    rtn[iDataCount].Pos.X = arrEndPos[iFace].X + centerX;
                    rtn[iDataCount].Pos.Y = arrEndPos[iFace].Y;
                    rtn[iDataCount].Pos.Z = arrEndPos[iFace].Z + centerZ;
                    rtn[iDataCount++].Color = iColor;
                    rtn[iDataCount].Pos.X = arrPrevEndPos[iFace + 1].X + centerX;
                    rtn[iDataCount].Pos.Y = arrPrevEndPos[iFace + 1].Y;
                    rtn[iDataCount].Pos.Z = arrPrevEndPos[iFace + 1].Z + centerZ;
                    rtn[iDataCount++].Color = iColor;
                    rtn[iDataCount].Pos.X = arrPrevEndPos[iFace + 1].X + centerX;
                    rtn[iDataCount].Pos.Y = arrPrevEndPos[iFace + 1].Y;
                    rtn[iDataCount].Pos.Z = arrPrevEndPos[iFace + 1].Z + centerZ;
                    rtn[iDataCount++].Color = iColor;
                    rtn[iDataCount].Pos.X = arrEndPos[iFace].X + centerX;
                    rtn[iDataCount].Pos.Y = arrEndPos[iFace].Y;
                    rtn[iDataCount].Pos.Z = arrEndPos[iFace].Z + centerZ;
                    rtn[iDataCount++].Color = iColor;
                    rtn[iDataCount].Pos.X = arrEndPos[iFace + 1].X + centerX;
                    rtn[iDataCount].Pos.Y = arrEndPos[iFace + 1].Y;
                    rtn[iDataCount].Pos.Z = arrEndPos[iFace + 1].Z + centerZ;
                    rtn[iDataCount++].Color = iColor;
                }
                // top round port 
                iFace++;
                // After the arc loop iFace equals roundCount, so this quad joins profile points
                // roundCount+1 and roundCount+2: the bottom-arc end on the wall and the top-arc
                // start. Together they form the straight vertical side at full radius.
                rtn[iDataCount].Pos.X = arrPrevEndPos[iFace].X + centerX;
                rtn[iDataCount].Pos.Y = arrPrevEndPos[iFace].Y;
                rtn[iDataCount].Pos.Z = arrPrevEndPos[iFace].Z + centerZ;
                rtn[iDataCount++].Color = iColor;
                rtn[iDataCount].Pos.X = arrEndPos[iFace].X + centerX;
                rtn[iDataCount].Pos.Y = arrEndPos[iFace].Y;
                rtn[iDataCount].Pos.Z = arrEndPos[iFace].Z + centerZ;
                rtn[iDataCount++].Color = iColor;
                rtn[iDataCount].Pos.X = arrPrevEndPos[iFace + 1].X + centerX;
                rtn[iDataCount].Pos.Y = arrPrevEndPos[iFace + 1].Y;
                rtn[iDataCount].Pos.Z = arrPrevEndPos[iFace + 1].Z + centerZ;
                rtn[iDataCount++].Color = iColor;
                rtn[iDataCount].Pos.X = arrPrevEndPos[iFace + 1].X + centerX;
                rtn[iDataCount].Pos.Y = arrPrevEndPos[iFace + 1].Y;
                rtn[iDataCount].Pos.Z = arrPrevEndPos[iFace + 1].Z + centerZ;
                rtn[iDataCount++].Color = iColor;
                rtn[iDataCount].Pos.X = arrEndPos[iFace].X + centerX;
                rtn[iDataCount].Pos.Y = arrEndPos[iFace].Y;
                rtn[iDataCount].Pos.Z = arrEndPos[iFace].Z + centerZ;
                rtn[iDataCount++].Color = iColor;
                rtn[iDataCount].Pos.X = arrEndPos[iFace + 1].X + centerX;
                rtn[iDataCount].Pos.Y = arrEndPos[iFace + 1].Y;
                rtn[iDataCount].Pos.Z = arrEndPos[iFace + 1].Z + centerZ;
                rtn[iDataCount++].Color = iColor;

                // sides
                for (int k = 0; k < roundCount; k++)
                {
                    // Top-arc segments: iFace walks profile points roundCount+2 through 2 ×
                    // roundCount+1, and each is paired with the next point.
                    iFace++;
                    rtn[iDataCount].Pos.X = arrPrevEndPos[iFace].X + centerX;
                    rtn[iDataCount].Pos.Y = arrPrevEndPos[iFace].Y;
                    rtn[iDataCount].Pos.Z = arrPrevEndPos[iFace].Z + centerZ;
                    rtn[iDataCount++].Color = iColor;
                    rtn[iDataCount].Pos.X = arrEndPos[iFace].X + centerX;
                    rtn[iDataCount].Pos.Y = arrEndPos[iFace].Y;
                    rtn[iDataCount].Pos.Z = arrEndPos[iFace].Z + centerZ;
                    rtn[iDataCount++].Color = iColor;
                    rtn[iDataCount].Pos.X = arrPrevEndPos[iFace + 1].X + centerX;
                    rtn[iDataCount].Pos.Y = arrPrevEndPos[iFace + 1].Y;
                    rtn[iDataCount].Pos.Z = arrPrevEndPos[iFace + 1].Z + centerZ;
                    rtn[iDataCount++].Color = iColor;
                    rtn[iDataCount].Pos.X = arrPrevEndPos[iFace + 1].X + centerX;
                    rtn[iDataCount].Pos.Y = arrPrevEndPos[iFace + 1].Y;
                    rtn[iDataCount].Pos.Z = arrPrevEndPos[iFace + 1].Z + centerZ;
                    rtn[iDataCount++].Color = iColor;
                    rtn[iDataCount].Pos.X = arrEndPos[iFace].X + centerX;
                    rtn[iDataCount].Pos.Y = arrEndPos[iFace].Y;
                    rtn[iDataCount].Pos.Z = arrEndPos[iFace].Z + centerZ;
                    rtn[iDataCount++].Color = iColor;
                    rtn[iDataCount].Pos.X = arrEndPos[iFace + 1].X + centerX;
                    rtn[iDataCount].Pos.Y = arrEndPos[iFace + 1].Y;
                    rtn[iDataCount].Pos.Z = arrEndPos[iFace + 1].Z + centerZ;
                    rtn[iDataCount++].Color = iColor;
                }
                // top round port
                iFace++;
                // iFace is now 2 × roundCount + 2, the last top-arc point on the top face, and
                // iFace+1 is the top axis point, so this triangle closes the top cap for the
                // sector.
                rtn[iDataCount].Pos.X = arrPrevEndPos[iFace + 1].X + centerX;
                rtn[iDataCount].Pos.Y = arrPrevEndPos[iFace + 1].Y;
                rtn[iDataCount].Pos.Z = arrPrevEndPos[iFace + 1].Z + centerZ;
                rtn[iDataCount++].Color = iColor;
                rtn[iDataCount].Pos.X = arrPrevEndPos[iFace].X + centerX;
                rtn[iDataCount].Pos.Y = arrPrevEndPos[iFace].Y;
                rtn[iDataCount].Pos.Z = arrPrevEndPos[iFace].Z + centerZ;
                rtn[iDataCount++].Color = iColor;
                rtn[iDataCount].Pos.X = arrEndPos[iFace].X + centerX;
                rtn[iDataCount].Pos.Y = arrEndPos[iFace].Y;
                rtn[iDataCount].Pos.Z = arrEndPos[iFace].Z + centerZ;
                rtn[iDataCount++].Color = iColor;

                // A swap instead of a copy: the current edge becomes the next sector's previous
                // edge, and the old buffer is overwritten by the next TransformCoordinate call.
                Vector3F[] tmp = arrPrevEndPos;
                arrPrevEndPos = arrEndPos;
                arrEndPos = tmp;
                dYaw += dSectAngle;
            }

            TriDD dd = new TriDD(this);
            dd.dd = D3D.PrimitiveTopology.TriangleList;
            dd.arrTri3D = rtn;
            dd.DataVertexCount = iDataCount;
            // Stride 28 goes with the Color3D shader and the TriData3D vertices, which hold a
            // position and a color.
            dd.VertexStride = 28;
            dd.ShaderType = TriDD.ShaderTypes.Color3D;

            // Called only after all sectors are written, with clockwise set to true and the list
            // flag taken from the topology just assigned.
            SetPrimitivesClockWise(dd.arrTri3D, true, dd.dd == D3D.PrimitiveTopology.TriangleList);

            return dd;
        }

        /// <summary>
        /// Builds or refreshes draw data that renders one shape at every center point. The shape
        /// geometry is built once around the origin, and the center points become per-instance
        /// offsets. Tiny borderless shapes, or any shape when forceDotData is set, fall back to a
        /// point list with one vertex per center. Per-point colors (iColors with a selector other
        /// than UsePointShapeDataColor) switch to an instanced-color draw data.
        /// </summary>
        public override void MakeShapeListDrawData(ref DrawData ref_dd, PointFloat[] centerPoints, PointShapeData psd, bool allowDotData, bool forceDotData, int[] iColors = null, PointColoringTarget colorsSelector = PointColoringTarget.UsePointShapeDataColor)
        {
            // Per-instance colors need a non-default selector and at least one color; otherwise
            // every instance uses the colors from psd.
            bool useInstancedInputLayout = (colorsSelector != PointColoringTarget.UsePointShapeDataColor) && (iColors != null) && (0 < iColors.Length);

            // With no centers the existing draw data is disposed and ref_dd is set to null, so
            // nothing stale is drawn.
            if (centerPoints == null || centerPoints.Length < 1)
            {
                DrawData.DisposeAndNull(ref ref_dd);
                return;
            }

            Shape shape = psd.shape;
            int iTextureID = psd.textureID;
            bool bAntialiasing = psd.antialiasing;
            float width = psd.width;
            float height = psd.height;
            float angle = psd.angle;
            float borderWidth = psd.borderWidth;
            int color1 = psd.color1;
            int color2 = psd.color2;
            int color3 = psd.color3;
            int colorBitmapTint = psd.colorBitmapTint;
            int colorBorder = psd.colorBorder;
            GradientFillPoint gradientFillPoint = psd.gradientFillPoint;
            Direction gradientDirection = psd.gradientDirection;
            float bodyThickness = psd.bodyThickness;

            TriDD tdd = null;

            if (useInstancedInputLayout)
            {
                TriInstanceClrDD dd = null;
                {
                    // In case color with this ID, use near alternative
                    int presudoBlack = 66050;
                    // vanillaBlack is a reserved marker value written into the color slot that
                    // colorsSelector names. Any psd color that already equals it is moved to
                    // presudoBlack, so that color is not mistaken for the marker.
                    int vanillaBlack = presudoBlack + 1;

                    if (colorsSelector != PointColoringTarget.UsePointShapeDataColor)
                    {
                        // All four slots are checked before the selected one is marked, so after
                        // this block the marker appears in no slot other than the selected one.
                        if (color1 == vanillaBlack)
                        {
                            color1 = presudoBlack;
                        }
                        if (color2 == vanillaBlack)
                        {
                            color2 = presudoBlack;
                        }
                        if (color3 == vanillaBlack)
                        {
                            color3 = presudoBlack;
                        }
                        if (colorBorder == vanillaBlack)
                        {
                            colorBorder = presudoBlack;
                        }

                        if (colorsSelector == PointColoringTarget.Fill01)
                        {
                            color1 = vanillaBlack;

                        } else if (colorsSelector == PointColoringTarget.Fill02)
                        {
                            color2 = vanillaBlack;

                        } else if (colorsSelector == PointColoringTarget.Fill03)
                        {
                            color3 = vanillaBlack;

                        } else if (colorsSelector == PointColoringTarget.Border)
                        {
                            colorBorder = vanillaBlack;
                        }
                    }
                }

                // An existing instanced-color draw data is reused and only its vertex data is
                // marked dirty; any other kind is disposed and replaced.
                if (ref_dd is TriInstanceClrDD)
                {
                    dd = (TriInstanceClrDD)ref_dd;
                    tdd = dd;
                    tdd.MarkVertexDataDirty();
                }
                else
                {
                    if (ref_dd != null && ref_dd != null)
                    {
                        ref_dd.Dispose();
                    }
                    ref_dd = dd = new TriInstanceClrDD(this);
                    tdd = dd;
                }

                dd.colors = iColors;

            }
            else
            {
                // Any TriDD is reused here, including a TriInstanceClrDD left from an earlier
                // call, because that type is assignable to TriDD.
                if (ref_dd is TriDD)
                {
                    tdd = (TriDD)ref_dd;
                    tdd.MarkVertexDataDirty();
                }
                else
                {
                    if (ref_dd != null)
                    {
                        ref_dd.Dispose();
                    }
                    ref_dd = tdd = new TriDD(this);
                }
            }
            // Looked up for every shape, but only the triangle and azimuth builders below receive
            // it. The as cast yields null when the stored item is of another type.
            TextureUVData textureUV = m_TextureUVContainer.GetItem(iTextureID) as TextureUVData;


            // Rendering SHAPE rectangle-like bitmap

            if (shape == Shape.QuadUVBitmapTintMulChannleAlpha)
            {
                // Textured quad branch: a single rectangle is built at the origin with the bitmap
                // tint color and placed at each center through instance offsets.
                tdd.dd = D3D.PrimitiveTopology.TriangleList;

                tdd.arrTriTextured = FillRectangleTextured(new PointFloat(0, 0), width, height, borderWidth, angle, colorBitmapTint);

                // Re-link ...
                if (0 <= iTextureID && tdd.textureIDBitmapRGBAMulChannelAlphaForShapeDraw != iTextureID)
                {
                    // Switching textures releases this draw data's hold on its previous texture
                    // and adds one reference to the new texture, keeping the container's counts
                    // balanced. A negative ID or an unchanged ID leaves the link as it is.
                    m_TextureUVContainer.DisposeItem(tdd.textureIDBitmapRGBAMulChannelAlphaForShapeDraw);
                    tdd.textureIDBitmapRGBAMulChannelAlphaForShapeDraw = iTextureID;

                    m_TextureUVContainer.AddRef(iTextureID, 1);
                }

                // The vertex count comes from the array that FillRectangleTextured returns; stride
                // 20 applies to these textured vertices.
                tdd.DataVertexCount = tdd.arrTriTextured.Length;
                tdd.VertexStride = 20;
                tdd.ShaderType = TriDD.ShaderTypes.TintChannel1BitmapWithAlpha;

                // centerPoints is the per-instance offset stream, one 8-byte record per center,
                // and InstanceDataDirty marks it as changed.
                tdd.InstanceNodeOffset = centerPoints;
                tdd.InstanceDataDirty = true;
                tdd.m_InstanceDataCount = centerPoints.Length;
                tdd.m_InstanceDataStride = 8;
            }


            // Dot graphics?
            else if ((borderWidth <= 0 && width <= 1 && height <= 1 && allowDotData) || forceDotData)
            {
                // Dot path: no instancing. Each center becomes one point vertex at its absolute
                // position, so InstanceNodeOffset is not set in this branch.
                tdd.dd = D3D.PrimitiveTopology.PointList;

                int iPointCount = centerPoints.Length;
                TriData[] arrTri = new TriData[iPointCount];
                // Per-point colors are used only when the selector is Fill01 and iColors has
                // exactly one entry per point; otherwise every dot gets color1. Example: 500
                // points with 499 colors fall back to color1.
                bool instanceColor = ((colorsSelector == PointColoringTarget.Fill01) && iColors != null && iColors.Length == iPointCount);
                for (int i = 0; i < iPointCount; i++)
                {
                    if (instanceColor)
                    {
                        arrTri[i].Color = iColors[i];

                    } else
                    {
                        arrTri[i].Color = color1;
                    }
                    arrTri[i].X = centerPoints[i].X;
                    arrTri[i].Y = centerPoints[i].Y;
                }
                tdd.arrTri = arrTri;
                tdd.DataVertexCount = arrTri.Length;
                tdd.VertexStride = 12;
                tdd.ShaderType = TriDD.ShaderTypes.ColorOnly;

                tdd.VertexDataDirty = true;
            } else
            {




                // General shape path: border and body are built around the origin in local
                // coordinates and then instanced at the centers.
                D3D.PrimitiveTopology shapeDD = D3D.PrimitiveTopology.TriangleList;
                TriData[] arrBorder = null;
                TriData[] arrBody = null;
                // The outer size includes the border on both sides, so width 10 with border 2
                // gives ww 14.
                float hh = (height + 2 * borderWidth);
                float ww = (width + 2 * borderWidth);
                int borderColor = colorBorder;

                tdd.dd = shapeDD;

                if (shape == Shape.EquilateralTriangle)
                {
                    // With a border, the border builder also returns its inner edge points, and
                    // the body is built from those points rather than from width and height.
                    if (borderWidth > 0)
                    {
                        Vector2F[] borderEdgePoints = null;
                        arrBorder = TriangleWithBorder(new PointFloat(0, 0), shape, textureUV, bAntialiasing, ww, hh, borderWidth, angle, out borderEdgePoints, borderColor);
                        arrBody = TriangleBody(new PointFloat(0, 0), color1, color2, gradientFillPoint, gradientDirection, borderEdgePoints);
                    }
                    else
                    {
                        arrBody = Triangle(new PointFloat(0, 0), textureUV, bAntialiasing, width, height, borderWidth, angle, color1, color2, gradientFillPoint, gradientDirection);
                    }
                }
                else if (shape == Shape.TriangleIsosceles)
                {
                    if (borderWidth > 0)
                    {
                        Vector2F[] borderEdgePoints = null;
                        // Isosceles border and body are built separately: the border uses the
                        // outer ww and hh, and the body uses the inner width and height.
                        arrBorder = TriangleIsoscelesWithBorder(new PointFloat(0, 0), width, height, ww, hh, angle, borderColor, out borderEdgePoints);
                        arrBody = TriangleBody(new PointFloat(0, 0), textureUV, bAntialiasing, width, height, borderWidth, angle, color1, color2, gradientFillPoint);
                    }
                    else
                    {
                        arrBody = TriangleBody(new PointFloat(0, 0), textureUV, bAntialiasing, width, height, borderWidth, angle, color1, color2, gradientFillPoint);
                    }
                }
                else if (shape == Shape.Cross)
                {
                    // The cross and arrow builders take borderWidth and borderColor themselves, so
                    // arrBorder stays null for these shapes.
                    arrBody = CrossBody(new PointFloat(0, 0), width, height, borderWidth, angle, color1, color2, borderColor, gradientFillPoint, bodyThickness);
                }
                else if (shape == Shape.Arrow)
                {
                    arrBody = ArrowBody(new PointFloat(0, 0), shape, bAntialiasing, width, height, borderWidth, borderColor, angle, color1, color2, gradientFillPoint);
                }
                else if (shape == Shape.Azimuth)
                {
                    if (borderWidth > 0)
                    {
                        Vector2F[] borderEdgePoints = null;
                        arrBorder = AzimuthWithBorder(new PointFloat(0, 0), shape, textureUV, bAntialiasing, ww, hh, borderWidth, angle, out borderEdgePoints, borderColor);
                        arrBody = AzimuthBody(new PointFloat(0, 0), shape, textureUV, bAntialiasing, width, height, borderWidth, angle, borderEdgePoints, color1, color2, gradientFillPoint, gradientDirection);
                    }
                    else
                    {
                        arrBody = AzimuthBody(new PointFloat(0, 0), shape, textureUV, bAntialiasing, width, height, borderWidth, angle, color1, color2, gradientFillPoint, gradientDirection);
                    }
                }
                else if (shape == Shape.FlagBitmapTintAlpha)
                {
                    // Both flag variants come from the shared TriangulateFlagList as colored
                    // points, which are copied field by field into TriData.
                    PointFloatColored[] pfArrColored = RenderingEngineBase.TriangulateFlagList(new PointFloat(0, 0), shape, width, height, borderWidth, angle, (ArgbColorArray)color1, (ArgbColorArray)color2, (ArgbColorArray)color3, (ArgbColorArray)borderColor, bodyThickness);
                    int iPointCount = pfArrColored.Length;
                    arrBody = new TriData[iPointCount];
                    for (int i = 0; i < iPointCount; i++)
                    {
                        arrBody[i].X = pfArrColored[i].X;
                        arrBody[i].Y = pfArrColored[i].Y;
                        arrBody[i].Color = pfArrColored[i].Color;
                    }
                }
                else if (shape == Shape.FlagBitmapTintAlphaInput)
                {
                    PointFloatColored[] pfArrColored = RenderingEngineBase.TriangulateFlagList(new PointFloat(0, 0), shape, width, height, borderWidth, angle, (ArgbColorArray)color1, (ArgbColorArray)color2, (ArgbColorArray)color3, (ArgbColorArray)borderColor, bodyThickness);
                    int iPointCount = pfArrColored.Length;
                    arrBody = new TriData[iPointCount];
                    for (int i = 0; i < iPointCount; i++)
                    {
                        arrBody[i].X = pfArrColored[i].X;
                        arrBody[i].Y = pfArrColored[i].Y;
                        arrBody[i].Color = pfArrColored[i].Color;
                    }
                }
                else if (shape == Shape.Rectangle)
                {
                    // The rectangle, ellipse, scroll bar and rounded variants get only color1; no
                    // border or gradient is passed to them.
                    arrBody = Rectangle(new PointFloat(0, 0), shape, width, height, angle, color1);
                }
                else if (shape == Shape.Ellipse)
                {
                    arrBody = Ellipse(new PointFloat(0, 0), shape, width, height, angle, color1);
                }
                else if (shape == Shape.HorizontalScrollBar)
                {
                    arrBody = HorizontalScrollBar(new PointFloat(0, 0), shape, width, height, angle, color1);
                }
                else if (shape == Shape.VerticalScrollBar)
                {
                    arrBody = VerticalScrollBar(new PointFloat(0, 0), shape, width, height, angle, color1);
                }
                else if (shape == Shape.RoundedRectangle)
                {
                    arrBody = RoundedRect(new PointFloat(0, 0), shape, width, height, angle, color1);
                }
                else if (shape == Shape.RoundedEllipse)
                {
                    arrBody = RoundedEllipse(new PointFloat(0, 0), shape, width, height, angle, color1);
                }
                else if (shape == Shape.TeardropRounded2Corners)
                {
                    arrBody = RoundedHorizontalScrollBar(new PointFloat(0, 0), shape, width, height, angle, color1);
                }

                // Border vertices go first and body vertices after them in one array, so the body
                // follows the border in draw order.
                if (arrBorder != null)
                {
                    tdd.arrTri = new TriData[arrBorder.Length + arrBody.Length];
                    arrBorder.CopyTo(tdd.arrTri, 0);
                    arrBody.CopyTo(tdd.arrTri, arrBorder.Length);
                } else
                {
                    tdd.arrTri = arrBody;
                }

                // These outline-type shapes switch to LineList, so their vertices are read as
                // pairs of line endpoints; every other shape stays a triangle list.
                if ((shape == Shape.HorizontalScrollBar) ||
                    (shape == Shape.VerticalScrollBar) ||
                    (shape == Shape.Rectangle) ||
                    (shape == Shape.TeardropRounded2Corners) ||
                    (shape == Shape.RoundedEllipse) ||
                    (shape == Shape.RoundedRectangle) ||
                    (shape == Shape.Ellipse))
                {
                    tdd.dd = D3D.PrimitiveTopology.LineList;
                }
                else
                {
                    tdd.dd = D3D.PrimitiveTopology.TriangleList;
                }

                // Stride 12 and the ColorOnly shader are used for plain TriData vertices, and the
                // same vertices serve every instance.
                tdd.DataVertexCount = tdd.arrTri.Length;
                tdd.VertexStride = 12;
                tdd.ShaderType = TriDD.ShaderTypes.ColorOnly;

                int iCenterCount = centerPoints.Length;
                if (0 < iCenterCount)
                {
                    // Same instancing setup as the textured quad: one 8-byte offset per center.
                    tdd.InstanceNodeOffset = centerPoints;
                    tdd.InstanceDataDirty = true;
                    tdd.m_InstanceDataCount = iCenterCount;
                    tdd.m_InstanceDataStride = 8;
                }
                else
                {
                    tdd.InstanceNodeOffset = null;
                    tdd.m_InstanceDataCount = 0;
                }


            }

            // Set on every path, so the vertex data is marked as changed whichever branch ran.
            tdd.VertexDataDirty = true;

        }

        public override void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, ColorRD color, bool clockwise)
        {
            // Converts the color to its int form through color.Color and uses the int overload,
            // which builds a uniform-color list.
            MakeTriangleDrawData(ref ddRef, pf, color.Color, clockwise);
        }

        /// <summary>
        /// Per-vertex colors: the TriDD in ddRef is reused if present; otherwise a new
        /// triangle-list TriDD is created and stored back. FillColoredTriangleListArray then fills
        /// the vertices.
        /// </summary>
        public override void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, ColorRD[] color, bool clockwise)
        {
            TriDD dd = ddRef as TriDD;

            if (dd == null)
            {
                dd = new TriDD(this);
                dd.dd = D3D.PrimitiveTopology.TriangleList;
                ddRef = dd;
            }

            FillColoredTriangleListArray(ref dd.arrTri, pf, color, clockwise);
            // The count is taken from the filled array, which may have been reallocated through
            // the ref argument.
            dd.DataVertexCount = dd.arrTri.Length;
            dd.VertexStride = 12;
            dd.ShaderType =TriDD.ShaderTypes.ColorOnly;
            dd.MarkVertexDataDirty();
        }

        /// <summary>
        /// Copies triangle points into arrTri with one color. Winding is kept when clockwise is
        /// true; otherwise the second and third vertex of each triangle are swapped. pf is read as
        /// consecutive triples.
        /// </summary>
        private static void FillTriangleListArray(ref TriData[] arrTri, PointFloat[] pf, ColorRD color, bool clockwise)
        {
            int ptsCount = pf.Length;
            // A local copy is needed because a ref parameter cannot be captured by the
            // Parallel.For lambdas below.
            TriData[] arrTriLocal = arrTri;
            // The array is reallocated only when the length differs, so repeated calls with the
            // same point count reuse it; a new array reaches the caller through the ref parameter.
            if (arrTriLocal == null || arrTriLocal.Length != ptsCount)
            {
                arrTriLocal = new TriData[ptsCount];
                arrTri = arrTriLocal;
            }
            int clrARGBInt = color.ToArgb();

            if (clockwise)
            {
                // Below 1000 points a plain loop is used, and larger inputs are split over
                // threads. Each iteration writes only its own three slots, so no two iterations
                // touch the same element.
                if (ptsCount < 1000)
                {
                    // Loops over whole triangles, so when the count is not divisible by three the
                    // last one or two slots are not written in this path.
                    for (int i = 0; i < ptsCount / 3; i++)
                    {
                        arrTriLocal[i * 3].X = pf[i * 3].X;
                        arrTriLocal[i * 3].Y = pf[i * 3].Y;
                        arrTriLocal[i * 3].Color = clrARGBInt;
                        arrTriLocal[i * 3 + 1].X = pf[i * 3 + 1].X;
                        arrTriLocal[i * 3 + 1].Y = pf[i * 3 + 1].Y;
                        arrTriLocal[i * 3 + 1].Color = clrARGBInt;
                        arrTriLocal[i * 3 + 2].X = pf[i * 3 + 2].X;
                        arrTriLocal[i * 3 + 2].Y = pf[i * 3 + 2].Y;
                        arrTriLocal[i * 3 + 2].Color = clrARGBInt;
                    }
                }
                else
                {
                    Parallel.For(0, ptsCount / 3, MultiThreadOptions.Low, (i) =>
                        {
                            arrTriLocal[i * 3].X = pf[i * 3].X;
                            arrTriLocal[i * 3].Y = pf[i * 3].Y;
                            arrTriLocal[i * 3].Color = clrARGBInt;
                            arrTriLocal[i * 3 + 1].X = pf[i * 3 + 1].X;
                            arrTriLocal[i * 3 + 1].Y = pf[i * 3 + 1].Y;
                            arrTriLocal[i * 3 + 1].Color = clrARGBInt;
                            arrTriLocal[i * 3 + 2].X = pf[i * 3 + 2].X;
                            arrTriLocal[i * 3 + 2].Y = pf[i * 3 + 2].Y;
                            arrTriLocal[i * 3 + 2].Color = clrARGBInt;
                        });
                }
            }
            else
            {
                if (ptsCount < 1000)
                {
                    // Order is reversed per triangle: points A, B, C are stored as A, C, B, which
                    // flips the winding.
                    for (int i = 0; i < ptsCount; i += 3)
                    {
                        arrTriLocal[i].X = pf[i].X;
                        arrTriLocal[i].Y = pf[i].Y;
                        arrTriLocal[i].Color = clrARGBInt;
                        arrTriLocal[i + 1].X = pf[i + 2].X;
                        arrTriLocal[i + 1].Y = pf[i + 2].Y;
                        arrTriLocal[i + 1].Color = clrARGBInt;
                        arrTriLocal[i + 2].X = pf[i + 1].X;
                        arrTriLocal[i + 2].Y = pf[i + 1].Y;
                        arrTriLocal[i + 2].Color = clrARGBInt;
                    }
                    return;
                }
                // Same reversal as the loop above, over ptsCount / 3 whole triangles.
                Parallel.For(0, ptsCount / 3, MultiThreadOptions.Low, (i) =>
                    {
                        arrTriLocal[i * 3].X = pf[i * 3].X;
                        arrTriLocal[i * 3].Y = pf[i * 3].Y;
                        arrTriLocal[i * 3].Color = clrARGBInt;
                        arrTriLocal[i * 3 + 1].X = pf[i * 3 + 2].X;
                        arrTriLocal[i * 3 + 1].Y = pf[i * 3 + 2].Y;
                        arrTriLocal[i * 3 + 1].Color = clrARGBInt;
                        arrTriLocal[i * 3 + 2].X = pf[i * 3 + 1].X;
                        arrTriLocal[i * 3 + 2].Y = pf[i * 3 + 1].Y;
                        arrTriLocal[i * 3 + 2].Color = clrARGBInt;
                    });
                return;
            }
        }

        /// <summary>
        /// Uniform-color triangle list: a TriDD is created only when ddRef does not already hold
        /// one. Stride is set only at creation, so a reused TriDD keeps its stride.
        /// </summary>
        public override void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, int color, bool clockwise)
        {
            TriDD dn = ddRef as TriDD;
            if (dn == null)
            {
                dn = new TriDD(this);
                dn.dd = D3D.PrimitiveTopology.TriangleList;
                dn.VertexStride = 12;
                ddRef = dn;
            }
            // The int is cast to ColorRD and turned back into ARGB inside FillTriangleListArray.
            FillTriangleListArray(ref dn.arrTri, pf, (ColorRD)color, clockwise);
            dn.DataVertexCount = dn.arrTri.Length;
            dn.ShaderType =TriDD.ShaderTypes.ColorOnly;
            dn.MarkVertexDataDirty();
        }

        /// <summary>
        /// Copies vertices in their given order with one color and no winding change. Null or empty
        /// input returns without touching ddRef, whereas MakeShapeListDrawData disposes in that
        /// case.
        /// </summary>
        public override void MakeTriangleListDrawData(ref DrawData ddRef, PointFloat[] verts, int color)
        {
            if (verts == null || verts.Length < 1)
            {
                return;
            }

            TriDD dd = ddRef as TriDD;
            if (dd == null)
            {
                dd = new TriDD(this);
                dd.dd = D3D.PrimitiveTopology.TriangleList;
                dd.VertexStride = 12;
                dd.ShaderType = TriDD.ShaderTypes.ColorOnly;
                ddRef = dd;
            }

            int iPointCount = verts.Length;
            // The array is reused when its size matches the vertex count.
            if (dd.arrTri == null || dd.arrTri.Length != iPointCount)
            {
                dd.arrTri = new TriData[iPointCount];
            }

            // The parallel copy starts only at 100000 vertices; each index writes its own element.
            if (iPointCount < 100000)
            {
                for (int i = 0; i < iPointCount; i++)
                {
                    dd.arrTri[i].X = verts[i].X;
                    dd.arrTri[i].Y = verts[i].Y;
                    dd.arrTri[i].Color = color;
                }
            }
            else
            {
                Parallel.For(0, iPointCount, MultiThreadOptions.Low, (i) =>
                    {
                        dd.arrTri[i].X = verts[i].X;
                        dd.arrTri[i].Y = verts[i].Y;
                        dd.arrTri[i].Color = color;
                    });
            }
            dd.DataVertexCount = iPointCount;
            dd.MarkVertexDataDirty();
        }
    }
}
