/*
 * Hit-tests the mouse against rendered geometry for the DirectX 11 engine and answers a few
 * texture and device state queries. Screen-space checks compare a mouse x, y with pre-transformed
 * vertices, shifted by each draw item's reference points, and pass whole primitives to helper
 * tests chosen by primitive topology. 3D checks cast a pick ray against triangles read from index
 * and vertex buffers, or from caller-supplied position arrays, and keep the nearest hit distance,
 * with float.MaxValue meaning no hit. Several methods read engine fields such as
 * m_viewAndProjectionMatrix, the back-buffer size, m_eyePosition and kmkhu, and none of them
 * writes those fields.
 */
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D;
using Direct3D11 = SharpDX.Direct3D11;

namespace Arction.RenderingEngine11
{
    /// <summary>
    /// DirectX 11 Rendering Engine which uses composition as preferred method to export instances of interfaces.
    /// </summary>
    public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
    {
        /// <summary>
        /// Casts the pick ray at every triangle of a pie slice mesh that passes a back-face test
        /// and keeps the nearest hit. It returns the distance from the ray start to that hit, or
        /// float.MaxValue if nothing is hit. collisionPoint and collisionDistance come from
        /// calc3DCollisionInfo for the nearest triangle only. When explode is true, the ray start
        /// is moved by minus translation, so an offset slice can be tested against its unmoved
        /// vertex data.
        /// </summary>
        public override float IsMouseOver3DPieSlice(bool explode, Vector3 translation, DrawData pieDrawData, ref Ray pickRay, Vector3 vCamera, out Vector3 collisionPoint, out float collisionDistance)
        {
            // float.MaxValue works both as "no hit yet" and as the value returned when nothing is
            // hit, so a caller can compare results from several slices directly.
            float fDistanceMouseToCamera = float.MaxValue;
            float fRayHitDistFirst = -1f;
            // These defaults stay in place when no triangle is hit, so a caller sees -1 and a zero
            // vector for a miss.
            collisionDistance = -1f;
            collisionPoint = new Vector3();

            // Draw data of any other type skips all tests and returns float.MaxValue.
            DrawData4ArctionMesh meshData = pieDrawData as DrawData4ArctionMesh;
            if (meshData != null)
            {
                var aIndices = meshData.m_indices;
                VertexPositionNormalTextured[] aVertices = meshData.m_verticesPositionNormalTextured;

                int iIndexCount = 0;
                // When there is an index buffer, it is read as a triangle list whatever
                // m_primitiveTopology says. Only the non-indexed branch checks that the topology
                // is TriangleList.
                if (aIndices != null)
                {
                    iIndexCount = aIndices.Length;

                    // The step of three needs an index count that is a multiple of three, because
                    // aIndices[i + 1] and aIndices[i + 2] are read without a bounds check.
                    for (int i = 0; i < iIndexCount; i += 3)
                    {
                        // Back face culling
                        Vector3 normal = aVertices[aIndices[i]].Normal;
                        // Only the normal of the first vertex decides culling. For example, with
                        // vCamera (0,0,1) and normal (0,0,-1) the dot product is -1, so the
                        // triangle is skipped. A dot product of exactly 0 still gets tested.
                        if (!((vCamera.X * normal.X) + (vCamera.Y * normal.Y) + (vCamera.Z * normal.Z) < 0f))
                        {
                            Vector3 vrts = aVertices[aIndices[i + 0]].Position;
                            Vector3 pickRayHitPos0 = new Vector3(vrts.X, vrts.Y, vrts.Z);
                            vrts = aVertices[aIndices[i + 1]].Position;
                            Vector3 pickRayHitPos1 = new Vector3(vrts.X, vrts.Y, vrts.Z);
                            vrts = aVertices[aIndices[i + 2]].Position;
                            Vector3 pickRayHitPos2 = new Vector3(vrts.X, vrts.Y, vrts.Z);

                            Vector3 hitPoint;

                            // Moving the ray start by minus translation gives the same hit as
                            // moving the triangle by plus translation, but only one point has to
                            // be transformed.
                            if (explode)
                            {
                                // ReSharper disable once UseObjectOrCollectionInitializer
                                Matrix trans = Matrix.Translation(new Vector3(-translation.X, -translation.Y, -translation.Z));

                                Vector3 startTranslated;
                                Vector3.TransformCoordinate(ref pickRay.Position, ref trans, out startTranslated);

                                // Translation does not change a direction, so the original pick
                                // direction can be reused as it is.
                                var translatedRay = new Ray(startTranslated, pickRay.Direction);
                                if (translatedRay.Intersects(ref pickRayHitPos0, ref pickRayHitPos1, ref pickRayHitPos2, out hitPoint))
                                {
                                    // The distance is measured from the moved start. Each triangle
                                    // in the call uses the same moved start, so the distances can
                                    // be compared with each other.
                                    fRayHitDistFirst = Vector3.Distance(startTranslated, hitPoint);
                                    // A triangle only replaces the stored result when it is
                                    // strictly nearer. If two hits are equally near, the earlier
                                    // triangle in buffer order is kept.
                                    if (fRayHitDistFirst < fDistanceMouseToCamera)
                                    {
                                        Vector3 p1 = pickRayHitPos0;
                                        Vector3 p2 = pickRayHitPos1;
                                        Vector3 p3 = pickRayHitPos2;

                                        // The moved ray, not the original, goes to
                                        // calc3DCollisionInfo. This keeps the collision data in
                                        // the same coordinates as the vertices it was tested
                                        // against.
                                        calc3DCollisionInfo(ref translatedRay, ref p1, ref p2, ref p3, ref vCamera, out collisionPoint, out collisionDistance);
                                        fDistanceMouseToCamera = fRayHitDistFirst;
                                    }
                                }
                            }
                            else
                            {
                                // Without explode, the ray is tested as given, and distances are
                                // measured from pickRay.Position.
                                if (pickRay.Intersects(ref pickRayHitPos0, ref pickRayHitPos1, ref pickRayHitPos2, out hitPoint))
                                {
                                    fRayHitDistFirst = Vector3.Distance(pickRay.Position, hitPoint);
                                    if (fRayHitDistFirst < fDistanceMouseToCamera)
                                    {
                                        Vector3 p1 = pickRayHitPos0;
                                        Vector3 p2 = pickRayHitPos1;
                                        Vector3 p3 = pickRayHitPos2;

                                        calc3DCollisionInfo(ref pickRay, ref p1, ref p2, ref p3, ref vCamera, out collisionPoint, out collisionDistance);
                                        fDistanceMouseToCamera = fRayHitDistFirst;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (aVertices != null && meshData.m_primitiveTopology == PrimitiveTopology.TriangleList)
                {
                    int iVertexCount = aVertices.Length;

                    // The vertex count must be a multiple of three, because aVertices[i + 1] and
                    // aVertices[i + 2] are read for every step.
                    for (int i = 0; i < iVertexCount; i += 3)   // Given vertex primitive type is TriangleList.
                    {
                        // Back face culling
                        Vector3 normal = aVertices[i].Normal;
                        if (!((vCamera.X * normal.X) + (vCamera.Y * normal.Y) + (vCamera.Z * normal.Z) < 0f))
                        {
                            Vector3 vrts = aVertices[i].Position;
                            Vector3 pickRayHitPos0 = new Vector3(vrts.X, vrts.Y, vrts.Z);
                            vrts = aVertices[i + 1].Position;
                            Vector3 pickRayHitPos1 = new Vector3(vrts.X, vrts.Y, vrts.Z);
                            vrts = aVertices[i + 2].Position;
                            Vector3 pickRayHitPos2 = new Vector3(vrts.X, vrts.Y, vrts.Z);

                            Vector3 hitPoint;

                            if (explode)
                            {
                                // ReSharper disable once UseObjectOrCollectionInitializer
                                Matrix trans = Matrix.Translation(new Vector3(-translation.X, -translation.Y, -translation.Z));

                                Vector3 startTranslated;
                                Vector3.TransformCoordinate(ref pickRay.Position, ref trans, out startTranslated);

                                var translatedRay = new Ray(startTranslated, pickRay.Direction);
                                if (translatedRay.Intersects(ref pickRayHitPos0, ref pickRayHitPos1, ref pickRayHitPos2, out hitPoint))
                                {
                                    fRayHitDistFirst = Vector3.Distance(startTranslated, hitPoint);
                                    if (fRayHitDistFirst < fDistanceMouseToCamera)
                                    {
                                        Vector3 p1 = pickRayHitPos0;
                                        Vector3 p2 = pickRayHitPos1;
                                        Vector3 p3 = pickRayHitPos2;

                                        calc3DCollisionInfo(ref translatedRay, ref p1, ref p2, ref p3, ref vCamera, out collisionPoint, out collisionDistance);
                                        fDistanceMouseToCamera = fRayHitDistFirst;
                                    }
                                }
                            }
                            else
                            {
                                if (pickRay.Intersects(ref pickRayHitPos0, ref pickRayHitPos1, ref pickRayHitPos2, out hitPoint))
                                {
                                    fRayHitDistFirst = Vector3.Distance(pickRay.Position, hitPoint);
                                    if (fRayHitDistFirst < fDistanceMouseToCamera)
                                    {
                                        Vector3 p1 = pickRayHitPos0;
                                        Vector3 p2 = pickRayHitPos1;
                                        Vector3 p3 = pickRayHitPos2;

                                        calc3DCollisionInfo(ref pickRay, ref p1, ref p2, ref p3, ref vCamera, out collisionPoint, out collisionDistance);
                                        fDistanceMouseToCamera = fRayHitDistFirst;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // This holds float.MaxValue unless at least one front-facing triangle was hit.
            return fDistanceMouseToCamera;
        }

        /// <summary>
        /// Screen-space hit test for one draw item. It picks a helper based on the primitive
        /// topology and on which pre-transformed vertex array is present, checking plain, then
        /// colored, then textured. The result is true only when that helper reports a hit. Draw
        /// data of any other type, or a topology not listed in the switch, returns false.
        /// </summary>
        public override bool IsMouseOverDrawData(DrawData data, float x, float y)
        {
            // A NaN mouse x means there is no usable position, so the method returns false before
            // any vertex data is touched.
            if (float.IsNaN(x))
            {
                return false;
            }

            var drawData = data as DrawData4ArctionMesh;
            if (drawData != null)
            {
                #pragma warning disable 618
                switch (drawData.m_primitiveTopology)
                {
                    // Line lists go to isMouseOverTriangleList with true as the last argument.
                    // Line strips below pass false, and that flag is the only difference between
                    // the two calls.
                    case PrimitiveTopology.LineList:
                        if (drawData.m_verticesTransformed != null)
                        {
                            return isMouseOverTriangleList(drawData.m_verticesTransformed, drawData.m_referencePoint, x, y, true);
                        }
                        else if (drawData.m_verticesTransformedColored != null)
                        {
                            return isMouseOverTriangleList(drawData.m_verticesTransformedColored, drawData.m_referencePoint, x, y, true);
                        }
                        else if (drawData.m_verticesTransformedTextured != null)
                        {
                            return isMouseOverTriangleList(drawData.m_verticesTransformedTextured, drawData.m_referencePoint, x, y, true);
                        }
                        break;
                    // With adjacency, only colored and textured vertices are tested. Plain
                    // transformed vertices give false straight away.
                    case PrimitiveTopology.LineListWithAdjacency:
                        if (drawData.m_verticesTransformed != null)
                        {
                            return false;
                        }
                        else if (drawData.m_verticesTransformedColored != null)
                        {
                            // The tolerance passed is half of m_lineWidth. For example, a width of
                            // 4 allows 2 on each side of the polyline.
                            return isMouseOverPolylineList(drawData.m_verticesTransformedColored, drawData.m_referencePoint, x, y, drawData.m_lineWidth / 2);
                        }
                        else if (drawData.m_verticesTransformedTextured != null)
                        {
                            return isMouseOverPolylineList(drawData.m_verticesTransformedTextured, drawData.m_referencePoint, x, y, drawData.m_lineWidth / 2);
                        }
                        break;
                    // Line strips have no textured-vertex case. Textured-only data reaches break
                    // and returns false.
                    case PrimitiveTopology.LineStrip:
                        if (drawData.m_verticesTransformed != null)
                        {
                            return isMouseOverTriangleList(drawData.m_verticesTransformed, drawData.m_referencePoint, x, y, false);
                        }
                        else if (drawData.m_verticesTransformedColored != null)
                        {
                            return isMouseOverTriangleList(drawData.m_verticesTransformedColored, drawData.m_referencePoint, x, y, false);
                        }
                        break;
                    // Each vertex array needs at least three entries. A plain array that is too
                    // short does not stop the search: the colored array is checked next, then the
                    // textured one.
                    case PrimitiveTopology.TriangleList:
                        if (drawData.m_verticesTransformed != null && drawData.m_verticesTransformed.Length >= 3)
                        {
                            // The literal 1 is passed as the first parameter after the mouse
                            // coordinates. Only a positive result returns early; a miss falls
                            // through to break and then to false.
                            if (triangleStripCheckMouseOver(x, y, 1, drawData.m_verticesTransformed, drawData.m_referencePoint))
                                return true;
                        }
                        else if (drawData.m_verticesTransformedColored != null && drawData.m_verticesTransformedColored.Length >= 3)
                        {
                            if (triangleStripCheckMouseOver(x, y, 1, drawData.m_verticesTransformedColored, drawData.m_referencePoint))
                                return true;
                        }
                        else if (drawData.m_verticesTransformedTextured != null && drawData.m_verticesTransformedTextured.Length >= 3)
                        {
                            if (triangleStripCheckMouseOver(x, y, 1, drawData.m_verticesTransformedTextured, drawData.m_referencePoint))
                                return true;
                        }
                        break;
                    // Triangle strips are never reported as hit by this overload.
                    case PrimitiveTopology.TriangleStrip:
                        return false;
                }
                #pragma warning restore 618
            }

            return false;
        }

        /// <summary>
        /// Ray-casts a 3D mesh and reports the nearest hit distance. Positions come from
        /// aV3NormalTextured, then aV3NormalNonTextured, then the mesh's own vertex arrays.
        /// Triangle lists and triangle strips are read from those positions, and point lists get
        /// one triangle built around each point. The method returns true when any triangle is hit.
        /// When returnFirst is true, it returns at the first hit in buffer order, which need not be
        /// the nearest.
        /// </summary>
        public override bool IsMouseOverDrawData(DrawData drawData, float x, float y, Ray pickRay, Vector3[] aV3NormalTextured, Vector3[] aV3NormalNonTextured, out float distance, bool returnFirst)
        {
            // float.MaxValue marks "no hit". The return value at the end is derived from it.
            distance = float.MaxValue;

            var drawDataMesh = drawData as DrawData4ArctionMesh;
            if (drawDataMesh == null)
            {
                return false;
            }

            float fRayHitDist = 0f;

            Vector3[] positions = null;

            // Caller-supplied arrays win over the mesh's vertex arrays. They are still indexed
            // through m_indices when the mesh has indices.
            if (aV3NormalTextured != null)
            {
                positions = aV3NormalTextured;
            }
            else if (aV3NormalNonTextured != null)
            {
                positions = aV3NormalNonTextured;
            }

            // The index buffer length wins. Otherwise the first non-null position source sets the
            // count, and if there is none the count stays 0 and no triangle is tested.
            int indexCount = 0;
            if (drawDataMesh.m_indices != null)
            {
                indexCount = drawDataMesh.m_indices.Length;
            }
            else if (positions != null)
            {
                indexCount = positions.Length;
            }
            else if (drawDataMesh.m_verticesPositionNormalTextured != null)
            {
                indexCount = drawDataMesh.m_verticesPositionNormalTextured.Length;
            }
            else if (drawDataMesh.m_verticesPositionNormal != null)
            {
                indexCount = drawDataMesh.m_verticesPositionNormal.Length;
            }
            else if (drawDataMesh.m_verticesPosition != null)
            {
                indexCount = drawDataMesh.m_verticesPosition.Length;
            }

            Vector3 pickPos;

            if (drawDataMesh.m_primitiveTopology == PrimitiveTopology.TriangleList)
            {
                // i is a uint and indexCount - 2 is an int, so the comparison is done as long. A
                // count of 0 or 1 gives a negative bound, and the loop does not run. With 7
                // entries the bound is 5, so triangles start at 0 and 3.
                for (uint i = 0; i < indexCount - 2; i += 3)
                {
                    // Without indices, the triangle uses three consecutive vertices.
                    uint index = i;
                    uint index2 = i + 1;
                    uint index3 = i + 2;
                    if (drawDataMesh.m_indices != null)
                    {
                        index = drawDataMesh.m_indices[i];
                        index2 = drawDataMesh.m_indices[i + 1];
                        index3 = drawDataMesh.m_indices[i + 2];
                    }

                    Vector3 vector, vector2, vector3;
                    // If no position source exists, all three corners stay at the origin and the
                    // triangle collapses to a point.
                    vector = vector2 = vector3 = new Vector3();

                    if (positions != null)
                    {
                        vector = positions[index];
                        vector2 = positions[index2];
                        vector3 = positions[index3];
                    }
                    else if (drawDataMesh.m_verticesPositionNormalTextured != null)
                    {
                        vector = drawDataMesh.m_verticesPositionNormalTextured[index].Position;
                        vector2 = drawDataMesh.m_verticesPositionNormalTextured[index2].Position;
                        vector3 = drawDataMesh.m_verticesPositionNormalTextured[index3].Position;
                    }
                    else if (drawDataMesh.m_verticesPositionNormal != null)
                    {
                        vector = drawDataMesh.m_verticesPositionNormal[index].Position;
                        vector2 = drawDataMesh.m_verticesPositionNormal[index2].Position;
                        vector3 = drawDataMesh.m_verticesPositionNormal[index3].Position;
                    }
                    else if (drawDataMesh.m_verticesPosition != null)
                    {
                        // This vertex type's position is copied one component at a time into
                        // Vector3.
                        vector.X = drawDataMesh.m_verticesPosition[index].Position.X;
                        vector.Y = drawDataMesh.m_verticesPosition[index].Position.Y;
                        vector.Z = drawDataMesh.m_verticesPosition[index].Position.Z;
                        vector2.X = drawDataMesh.m_verticesPosition[index2].Position.X;
                        vector2.Y = drawDataMesh.m_verticesPosition[index2].Position.Y;
                        vector2.Z = drawDataMesh.m_verticesPosition[index2].Position.Z;
                        vector3.X = drawDataMesh.m_verticesPosition[index3].Position.X;
                        vector3.Y = drawDataMesh.m_verticesPosition[index3].Position.Y;
                        vector3.Z = drawDataMesh.m_verticesPosition[index3].Position.Z;
                    }

                    // SharpDX's Ray.Intersects gives the world hit point. The distance is then
                    // taken from the ray start.
                    if (pickRay.Intersects(ref vector, ref vector2, ref vector3, out pickPos))
                    {
                        fRayHitDist = Vector3.Distance(pickRay.Position, pickPos);
                        if (fRayHitDist < distance)
                        {
                            distance = fRayHitDist;
                        }
                        // distance has already been updated with this hit, so an early return
                        // still reports a valid distance.
                        if (returnFirst) { return true; }
                    }
                }
            }
            else if (drawDataMesh.m_primitiveTopology == PrimitiveTopology.TriangleStrip)
            {
                // Without indices, the window starts at vertices 2, 0, 1 and all three counters
                // move up by one each step. Step 1 uses 3, 1, 2 and step 2 uses 4, 2, 3.
                uint index = 2;
                uint index2 = 0;
                uint index3 = 1;

                // Each step of one makes a new triangle, so n entries give n - 2 triangles. Counts
                // below 3 give none.
                for (int i = 0; i < indexCount - 2; i++)
                {
                    if (drawDataMesh.m_indices != null)
                    {
                        // With indices, the same order is used: entry i + 2 first, then i and i +
                        // 1.
                        index = drawDataMesh.m_indices[i + 2];
                        index2 = drawDataMesh.m_indices[i];
                        index3 = drawDataMesh.m_indices[i + 1];
                    }

                    Vector3 vector, vector2, vector3;
                    vector = vector2 = vector3 = new Vector3();

                    if (positions != null)
                    {
                        vector = positions[index];
                        vector2 = positions[index2];
                        vector3 = positions[index3];
                    }
                    else if (drawDataMesh.m_verticesPositionNormalTextured != null)
                    {
                        vector = drawDataMesh.m_verticesPositionNormalTextured[index].Position;
                        vector2 = drawDataMesh.m_verticesPositionNormalTextured[index2].Position;
                        vector3 = drawDataMesh.m_verticesPositionNormalTextured[index3].Position;
                    }
                    else if (drawDataMesh.m_verticesPositionNormal != null)
                    {
                        vector = drawDataMesh.m_verticesPositionNormal[index].Position;
                        vector2 = drawDataMesh.m_verticesPositionNormal[index2].Position;
                        vector3 = drawDataMesh.m_verticesPositionNormal[index3].Position;
                    }
                    else if (drawDataMesh.m_verticesPosition != null)
                    {
                        vector.X = drawDataMesh.m_verticesPosition[index].Position.X;
                        vector.Y = drawDataMesh.m_verticesPosition[index].Position.Y;
                        vector.Z = drawDataMesh.m_verticesPosition[index].Position.Z;
                        vector2.X = drawDataMesh.m_verticesPosition[index2].Position.X;
                        vector2.Y = drawDataMesh.m_verticesPosition[index2].Position.Y;
                        vector2.Z = drawDataMesh.m_verticesPosition[index2].Position.Z;
                        vector3.X = drawDataMesh.m_verticesPosition[index3].Position.X;
                        vector3.Y = drawDataMesh.m_verticesPosition[index3].Position.Y;
                        vector3.Z = drawDataMesh.m_verticesPosition[index3].Position.Z;
                    }

                    if (pickRay.Intersects(ref vector, ref vector2, ref vector3, out pickPos))
                    {
                        fRayHitDist = Vector3.Distance(pickRay.Position, pickPos);
                        if (fRayHitDist < distance)
                        {
                            distance = fRayHitDist;
                        }
                        if (returnFirst) { return true; }
                    }

                    // The counters only move when there is no index buffer. Indexed strips get
                    // their corners again from m_indices on each step.
                    if (drawDataMesh.m_indices == null)
                    {
                        index++;
                        index2++;
                        index3++;
                    }
                }
            }
            else if (drawDataMesh.m_primitiveTopology != PrimitiveTopology.LineList
                && drawDataMesh.m_primitiveTopology != PrimitiveTopology.LineStrip
                && drawDataMesh.m_primitiveTopology == PrimitiveTopology.PointList)
            {
                // SharpDX Matrix is a struct, so Transpose works on this local copy and
                // m_viewAndProjectionMatrix is left unchanged.
                Matrix transposeProjViewMatrix = m_viewAndProjectionMatrix;
                transposeProjViewMatrix.Transpose();

                // Point lists ignore the count found above and read one point per entry of
                // m_verticesPositionNormal.
                indexCount = drawDataMesh.m_verticesPositionNormal.Length;

                float textureHorizontalStretch = drawDataMesh.m_textureHorizontalStretchingOfRectangle;
                float textureVerticalStretch = drawDataMesh.m_textureVerticalStretchingOfRectangle;

                // A 90-degree turn about Z. It is applied repeatedly below to get the other offset
                // directions.
                Matrix rZ90 = Matrix.RotationZ((float)(Math.PI * 0.5f));

                // Scale per screen axis. For example, a back buffer 800 wide with a horizontal
                // stretch of 8 gives xS = 0.01.
                float xS = 1f / m_iBackBufferW * textureHorizontalStretch;
                float yS = 1f / m_iBackBufferH * textureVerticalStretch;

                Vector3 up = kmkhv.Up;

                Vector3 vv;
                // Points from the pick target back toward the ray start. It is normalized so that
                // the cross product below depends only on direction.
                vv = -pickRay.Direction;
                vv.Normalize();

                Vector3 right3;
                // right3 is at right angles both to the view direction and to the Up vector of
                // kmkhv.
                Vector3.Cross(ref vv, ref up, out right3);
                right3.Normalize();

                Vector3 v3Right;
                // Each output is the previous vector turned a further 90 degrees about Z, so v3Up
                // is right3 turned twice and v3Down is right3 turned three times.
                Vector3.Transform(ref right3, ref rZ90, out v3Right);
                Vector3 v3Up;
                Vector3.Transform(ref v3Right, ref rZ90, out v3Up);
                Vector3 v3Down;
                Vector3.Transform(ref v3Up, ref rZ90, out v3Down);

                for (int i = 0; i < indexCount; i++)
                {
                    Vector3 position;
                    position = new Vector3();

                    if (drawDataMesh.m_verticesPositionNormal != null)
                    {
                        position = drawDataMesh.m_verticesPositionNormal[i].Position;
                    }

                    // W = 1 makes the position a point, so the transform applies translation as
                    // well as rotation.
                    Vector4 vcTPos = new Vector4(position, 1f);
                    Vector4 vsScreenPos;
                    Vector4.Transform(ref vcTPos, ref transposeProjViewMatrix, out vsScreenPos);

                    // Multiplying by the clip-space W cancels the later perspective divide.
                    // Because of this, the triangle around each point keeps about the same screen
                    // size whatever its depth.
                    Vector3 v3RightXS = v3Right * xS * vsScreenPos.W;
                    Vector3 v3DownXS = v3Down * xS * vsScreenPos.W;
                    Vector3 v3UpYS = right3 * yS * vsScreenPos.W;
                    Vector3 v3DownYS = v3Up * yS * vsScreenPos.W;

                    // Three corners are built from the point position plus scaled offsets. Only
                    // one triangle per point is tested, not a full quad.
                    Vector3 top1 = v3UpYS + v3RightXS + position;
                    Vector3 top = v3DownYS + v3DownXS + position;
                    Vector3 bottom = v3UpYS + v3DownXS + position;

                    if (pickRay.Intersects(ref bottom, ref top1, ref top, out pickPos))
                    {
                        fRayHitDist = Vector3.Distance(pickRay.Position, pickPos);
                        if (fRayHitDist < distance)
                        {
                            distance = fRayHitDist;
                        }
                        if (returnFirst) { return true; }
                    }
                }
            }
            // True exactly when some triangle hit set a distance below float.MaxValue.
            return distance < float.MaxValue;
        }

        /// <summary>
        /// Finds the column and row of a surface series hit by the pick ray. All the work is passed
        /// to triangleList_CheckIntersectionPoint, with the first suitable vertex array and the
        /// index buffer, or null when there is none. When no array fits, the outputs keep their
        /// defaults.
        /// </summary>
        public override void IsMouseOverSurfaceSeries3D(DrawData drawData, int x, int y, Ray pickRay, int iIndicesPerRow, out float distance, out int mouseHitColumn, out int mouseHitRow)
        {
            DrawData4ArctionMesh drawDataMesh = drawData as DrawData4ArctionMesh;

            // NaN distance and -1 column and row are what the caller gets when no case below
            // matches.
            distance = float.NaN;
            mouseHitColumn = -1;
            mouseHitRow = -1;

            if (drawDataMesh == null)
            {
                return;
            }

            // With indices, normal-textured vertices come first, then position-only vertices. The
            // topology is checked only for the third choice, position-textured vertices, which
            // needs TriangleList.
            if (drawDataMesh.m_indices != null)
            {
                if (drawDataMesh.m_verticesPositionNormalTextured != null)
                {
                    triangleList_CheckIntersectionPoint(drawDataMesh.m_verticesPositionNormalTextured, drawDataMesh.m_indices, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                    return;
                }
                if (drawDataMesh.m_verticesPosition != null)
                {
                    triangleList_CheckIntersectionPoint(drawDataMesh.m_verticesPosition, drawDataMesh.m_indices, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                    return;
                }
                if (drawDataMesh.m_verticesPositionTextured != null && drawDataMesh.m_primitiveTopology == PrimitiveTopology.TriangleList)
                {
                    triangleList_CheckIntersectionPoint(drawDataMesh.m_verticesPositionTextured, drawDataMesh.m_indices, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                    return;
                }
            }
            else if (drawDataMesh.m_verticesPositionNormalTextured != null)
            {
                if (drawDataMesh.m_primitiveTopology == PrimitiveTopology.TriangleList)
                {
                    triangleList_CheckIntersectionPoint(drawDataMesh.m_verticesPositionNormalTextured, null, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                    return;
                }
            }
            else if (drawDataMesh.m_verticesPositionTextured != null)
            {
                if (drawDataMesh.m_primitiveTopology == PrimitiveTopology.TriangleList)
                {
                    triangleList_CheckIntersectionPoint(drawDataMesh.m_verticesPositionTextured, null, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                    return;
                }
            }
            else
            {
                // When the normal non-textured array is present and the earlier arrays are not,
                // the method returns with the defaults and position-only vertices are not tried.
                if (drawDataMesh.m_verticesPositionNormalNonTextured != null)
                {
                    return;
                }
                if (drawDataMesh.m_verticesPosition != null && drawDataMesh.m_primitiveTopology == PrimitiveTopology.TriangleList)
                {
                    triangleList_CheckIntersectionPoint(drawDataMesh.m_verticesPosition, null, pickRay, iIndicesPerRow, out mouseHitColumn, out mouseHitRow, out distance);
                }
            }
        }

        /// <summary>
        /// Screen-space test of a triangle list against the mouse. The mesh is tested once for each
        /// reference point offset, in order. It returns true on the first triangle that
        /// CheckIfPointIsInsideTriangle accepts within tolerance, and sets triangleHitIndex for
        /// that triangle. Plain transformed vertices are checked first and colored ones only if the
        /// plain array is null or too short. Other topologies, and textured-only data, return
        /// false.
        /// </summary>
        public override bool IsMouseOverTriangleDrawData(DrawData data, float x, float y, float tolerance, out int triangleHitIndex)
        {
            triangleHitIndex = -1;

            if (float.IsNaN(x))
            {
                return false;
            }

            DrawData4ArctionMesh drawData = data as DrawData4ArctionMesh;

            if (drawData == null)
            {
                return false;
            }

            // Z is fixed at 0 for all four points, so the containment test is purely 2D. Setting
            // each field also makes the locals definitely assigned before use.
            Vector3 first;
            first.Z = 0f;
            Vector3 second;
            second.Z = 0f;
            Vector3 third;
            third.Z = 0f;
            Vector3 mouse;
            mouse.X = x;
            mouse.Y = y;
            mouse.Z = 0f;

            // A missing or empty reference-point array is replaced with one default element, so
            // the mesh is still tested once.
            PointFloat[] referencePoint = drawData.m_referencePoint;
            if (referencePoint == null || referencePoint.Length < 1)
            {
                referencePoint = new PointFloat[1];
            }
            for (int j = 0; j < referencePoint.Length; j++)
            {
                float ptX = referencePoint[j].X;
                float ptY = referencePoint[j].Y;

                if (drawData.m_primitiveTopology == PrimitiveTopology.TriangleList)
                {
                    // An empty index buffer counts as having no indices, and vertices are then
                    // read three at a time in order.
                    bool useIndices = false;
                    int indicesCount = 0;
                    if (drawData.m_indices != null && drawData.m_indices.Length != 0)
                    {
                        useIndices = true;
                        indicesCount = drawData.m_indices.Length;
                    }

                    if (drawData.m_verticesTransformed != null && drawData.m_verticesTransformed.Length >= 3)
                    {
                        // Back face culling used here
                        VertexTransformed[] drawDataPos = drawData.m_verticesTransformed;
                        int posLen = drawDataPos.Length;
                        // With indices, the loop runs over index entries rather than vertices.
                        if (useIndices){posLen = indicesCount;}

                        // i + 2 < posLen drops a trailing partial triangle. For example, 8 entries
                        // give triangles at 0 and 3 only.
                        for (int i = 0; i + 2 < posLen; i += 3)
                        {
                            int temp = i;
                            int temp2 = temp + 1;
                            int temp3 = temp + 2;
                            if (useIndices)
                            {
                                temp = (int)drawData.m_indices[i];
                                temp2 = (int)drawData.m_indices[i + 1];
                                temp3 = (int)drawData.m_indices[i + 2];
                            }

                            // Quick rejection: if all three shifted vertices are on one side of
                            // the mouse in X or in Y, the triangle cannot contain it. For example,
                            // a mouse x of 10 against vertex x values 12, 15 and 20 is skipped.
                            // Points exactly on the edge are kept.
                            if ((x < (drawDataPos[temp].X + ptX)) && (x < (drawDataPos[temp2].X + ptX)) && (x < (drawDataPos[temp3].X + ptX)))
                                continue;
                            if ((drawDataPos[temp].X + ptX < x) && (drawDataPos[temp2].X + ptX < x) && (drawDataPos[temp3].X + ptX < x))
                                continue;
                            if ((y < (drawDataPos[temp].Y + ptY)) && (y < (drawDataPos[temp2].Y + ptY)) && (y < (drawDataPos[temp3].Y + ptY)))
                                continue;
                            if ((drawDataPos[temp].Y + ptY < y) && (drawDataPos[temp2].Y + ptY < y) && (drawDataPos[temp3].Y + ptY < y))
                                continue;

                            // The reference point offset is added to each vertex, so one vertex
                            // array can be tested at several screen positions.
                            first.X = drawDataPos[temp].X + ptX;
                            first.Y = drawDataPos[temp].Y + ptY;
                            second.X = drawDataPos[temp2].X + ptX;
                            second.Y = drawDataPos[temp2].Y + ptY;
                            third.X = drawDataPos[temp3].X + ptX;
                            third.Y = drawDataPos[temp3].Y + ptY;
                            if (CheckIfPointIsInsideTriangle(first, second, third, mouse, tolerance))
                            {
                                // With indices, this is the triangle number i / 3. Without
                                // indices, it is the vertex offset i, so the third triangle
                                // reports 6.
                                triangleHitIndex = useIndices ? i / 3 : i;

                                return true;
                            }
                        }
                    }
                    else if (drawData.m_verticesTransformedColored != null && drawData.m_verticesTransformedColored.Length >= 3)
                    {
                        // Back face culling used here
                        VertexTransformedColored[] drawDataPos = drawData.m_verticesTransformedColored;
                        int posLen = drawDataPos.Length;
                        if (useIndices) { posLen = indicesCount; }

                        for (int i = 0; i + 2 < posLen; i += 3)
                        {
                            int temp = i;
                            int temp2 = temp + 1;
                            int temp3 = temp + 2;
                            if (useIndices)
                            {
                                temp = (int)drawData.m_indices[i];
                                temp2 = (int)drawData.m_indices[i + 1];
                                temp3 = (int)drawData.m_indices[i + 2];
                            }

                            first.X = drawDataPos[temp].X + ptX;
                            first.Y = drawDataPos[temp].Y + ptY;
                            second.X = drawDataPos[temp2].X + ptX;
                            second.Y = drawDataPos[temp2].Y + ptY;
                            third.X = drawDataPos[temp3].X + ptX;
                            third.Y = drawDataPos[temp3].Y + ptY;

                            if ((x < first.X) && (x < second.X) && (x < third.X))
                                continue;
                            if ((first.X < x) && (second.X < x) && (third.X < x))
                                continue;
                            if ((y < first.Y) && (y < second.Y) && (y < third.Y))
                                continue;
                            if ((first.Y < y) && (second.Y < y) && (third.Y < y))
                                continue;

                            if (CheckIfPointIsInsideTriangle(first, second, third, mouse, tolerance))
                            {
                                triangleHitIndex = temp / 3;
                                return true;
                            }
                        }
                    }
                }
            }
            // Reached when no reference point produced a hit, or the topology is not TriangleList.
            return false;
        }

        /// <summary>
        /// Ray-casts volume geometry and reports the nearest eye distance. Positions come from
        /// aV3NormalTextured, then aV3NormalNonTextured, then from m_boundaries scaled by the slice
        /// ranges. Triangles are read in groups of three, through m_index when it is present.
        /// </summary>
        public override bool IsMouseOverVolumeData(VolumeData drawData, float x, float y, Ray pickRay, Vector3[] aV3NormalTextured, Vector3[] aV3NormalNonTextured, out float distance, bool returnFirst)
        {
            distance = float.MaxValue;

            var drawDataVolume = drawData;
            if (drawDataVolume == null)
            {
                return false;
            }

            float fRayHitDist = 0f;

            Vector3[] positions = null;

            // A caller-supplied array is used as is. Slice-range scaling only applies to positions
            // built from m_boundaries.
            if (aV3NormalTextured != null)
            {
                positions = aV3NormalTextured;
            }
            else if (aV3NormalNonTextured != null)
            {
                positions = aV3NormalNonTextured;
            }
            else if (drawDataVolume.m_boundaries != null)
            {
                // Each boundary position is scaled per axis. A negative coordinate is multiplied
                // by the m_sliceRangeMin component, and zero or positive by the m_sliceRangeMax
                // component.
                var posItems = new List<Vector3>();

                foreach (var pos in drawDataVolume.m_boundaries)
                {
                    VolumeData.Vector3Normal3 position = pos;
                    var newPos = new Vector3(position.Position.X, position.Position.Y, position.Position.Z);

                    // Example: X = -1 with m_sliceRangeMin.X = 0.3 gives -0.3, and X = 1 with
                    // m_sliceRangeMax.X = 0.8 gives 0.8.
                    if (position.Position.X < 0f)
                    {
                        newPos.X *= drawDataVolume.m_sliceRangeMin.X;
                    }
                    else
                    {
                        newPos.X *= drawDataVolume.m_sliceRangeMax.X;
                    }

                    if (position.Position.Y < 0f)
                    {
                        newPos.Y *= drawDataVolume.m_sliceRangeMin.Y;
                    }
                    else
                    {
                        newPos.Y *= drawDataVolume.m_sliceRangeMax.Y;
                    }

                    if (position.Position.Z < 0f)
                    {
                        newPos.Z *= drawDataVolume.m_sliceRangeMin.Z;
                    }
                    else
                    {
                        newPos.Z *= drawDataVolume.m_sliceRangeMax.Z;
                    }

                    posItems.Add(newPos);
                }

                positions = posItems.ToArray();
            }

            int indexCount = 0;

            // With no position source, indexCount stays 0 and the method returns false.
            if (positions != null)
            {
                if (drawDataVolume.m_index != null)
                {
                    indexCount = drawDataVolume.m_index.Length;
                }
                else
                {
                    indexCount = positions.Length;
                }

                // i + 2 must stay below the count, so trailing entries that do not fill a triangle
                // are ignored.
                for (int i = 0; i < indexCount - 2; i += 3)
                {
                    uint i3 = (uint)i;
                    uint i4 = (uint)(i + 1);
                    uint i5 = (uint)(i + 2);
                    if (drawDataVolume.m_index != null)
                    {
                        i3 = drawDataVolume.m_index[i];
                        i4 = drawDataVolume.m_index[i + 1];
                        i5 = drawDataVolume.m_index[i + 2];
                    }

                    Vector3 vNormal;
                    // RayIntersectsTriangle reports a hit along with two outputs. Only the second
                    // one, vNormal, is used afterwards, transformed through kmkhu.
                    if (RayIntersectsTriangle(ref pickRay, ref positions[i3], ref positions[i4], ref positions[i5], out fRayHitDist, out vNormal))
                    {
                        Vector3 v3OrigPos;
                        Vector3.TransformCoordinate(ref vNormal, ref kmkhu, out v3OrigPos);

                        // The distance only changes when all three transformed components are
                        // non-zero. Any other hit leaves distance unchanged, so it affects the
                        // result only when returnFirst causes an immediate true.
                        if (v3OrigPos.X != 0f && v3OrigPos.Y != 0f && v3OrigPos.Z != 0f)
                        {
                            // Compute distance from the eye to mouse. Due to equal with vertex data and index data.
                            distance = Math.Min(distance, (float)Math.Sqrt(Math.Pow(v3OrigPos.X - m_eyePosition.X, 2) + Math.Pow(v3OrigPos.Y - m_eyePosition.Y, 2) + Math.Pow(v3OrigPos.Z - m_eyePosition.Z, 2)));
                        }

                        // With returnFirst, true is returned even if this hit did not change
                        // distance.
                        if (returnFirst) { return true; }
                    }
                }
            }
            // Without returnFirst, true means at least one hit set a finite eye distance.
            return distance < float.MaxValue;
        }

        /// <summary>
        /// Ray-casts a chain of engine meshes linked through Next, starting at mesh. Within each
        /// TriangleList node, the closest intersection is found with CheckIntersectionPoint. That
        /// hit is mapped through kmkhu and measured from m_eyePosition. mouseOverMesh is passed by
        /// reference to each CheckIntersectionPoint call and is null until one of them sets it.
        /// </summary>
        public override bool IsMouseOverEngineMesh(EngineMesh mesh, float x, float y, Ray pickRay, out float distance, out EngineMesh mouseOverMesh)
        {
            distance = float.MaxValue;
            mouseOverMesh = null;

            // This is a direct cast, so DrawData of another type throws InvalidCastException. A
            // null DrawData on the first mesh returns false without walking the chain.
            var drawDataMesh = (DrawData4ArctionMesh)mesh.DrawData;
            if (drawDataMesh == null)
            {
                return false;
            }

            EngineMesh meshTemp = mesh;
            // indexStep counts entries of the nodes already visited. Adding it to a node's local
            // index gives an index across the whole chain.
            uint indexStep = 0;
            while (meshTemp != null)
            {
                // Nodes after the first that have no draw data are skipped. indexStep does not
                // grow for them.
                drawDataMesh = (DrawData4ArctionMesh)meshTemp.DrawData;
                if (drawDataMesh == null)
                {
                    meshTemp = meshTemp.Next;
                    continue;
                }

                // The index buffer length wins over vertex counts. A node with neither has a count
                // of 0 and adds no triangles.
                int indexCount = 0;
                if (drawDataMesh.m_indices != null)
                {
                    indexCount = drawDataMesh.m_indices.Length;
                }
                else if (drawDataMesh.m_verticesPositionNormalTextured != null)
                {
                    indexCount = drawDataMesh.m_verticesPositionNormalTextured.Length;
                }
                else if (drawDataMesh.m_verticesPositionNormal != null)
                {
                    indexCount = drawDataMesh.m_verticesPositionNormal.Length;
                }
                else if (drawDataMesh.m_verticesPosition != null)
                {
                    indexCount = drawDataMesh.m_verticesPosition.Length;
                }

                // Only TriangleList nodes are tested. Other nodes still add their count to
                // indexStep.
                if (drawDataMesh.m_primitiveTopology == PrimitiveTopology.TriangleList)
                {
                    Vector3 v3HitPos;
                    Vector3 v3OrigPos = new Vector3();
                    // These are reset for each node, so the closest hit is found within one node,
                    // not across the chain.
                    float fCurrDistance = float.MaxValue;
                    float fClosestDistance = float.MaxValue;

                    // i is uint, so the bound is compared as long and counts of 0 or 1 skip the
                    // loop.
                    for (uint i = 0; i < indexCount - 2; i += 3)
                    {
                        uint index = i;
                        uint index2 = i + 1;
                        uint index3 = i + 2;
                        if (drawDataMesh.m_indices != null)
                        {
                            index = drawDataMesh.m_indices[i];
                            index2 = drawDataMesh.m_indices[i + 1];
                            index3 = drawDataMesh.m_indices[i + 2];
                        }

                        Vector3 vector, vector2, vector3;

                        if (drawDataMesh.m_verticesPositionNormalTextured != null)
                        {
                            vector = drawDataMesh.m_verticesPositionNormalTextured[index].Position;
                            vector2 = drawDataMesh.m_verticesPositionNormalTextured[index2].Position;
                            vector3 = drawDataMesh.m_verticesPositionNormalTextured[index3].Position;
                        }
                        else if (drawDataMesh.m_verticesPositionNormal != null)
                        {
                            vector = drawDataMesh.m_verticesPositionNormal[index].Position;
                            vector2 = drawDataMesh.m_verticesPositionNormal[index2].Position;
                            vector3 = drawDataMesh.m_verticesPositionNormal[index3].Position;
                        }
                        else if (drawDataMesh.m_verticesPosition != null)
                        {
                            vector = new Vector3(drawDataMesh.m_verticesPosition[index].Position.X, drawDataMesh.m_verticesPosition[index].Position.Y, drawDataMesh.m_verticesPosition[index].Position.Z);
                            vector2 = new Vector3(drawDataMesh.m_verticesPosition[index2].Position.X, drawDataMesh.m_verticesPosition[index2].Position.Y, drawDataMesh.m_verticesPosition[index2].Position.Z);
                            vector3 = new Vector3(drawDataMesh.m_verticesPosition[index3].Position.X, drawDataMesh.m_verticesPosition[index3].Position.Y, drawDataMesh.m_verticesPosition[index3].Position.Z);
                        }
                        else
                        {
                            // With no vertex array, the corners collapse to the origin but the
                            // triangle is still passed on.
                            vector = vector2 = vector3 = new Vector3();
                        }

                        // The head mesh, not meshTemp, is passed on, together with the chain-wide
                        // index indexStep + index.
                        v3HitPos = CheckIntersectionPoint(mesh, ref pickRay, ref fCurrDistance, ref mouseOverMesh, indexStep + index, ref vector, ref vector2, ref vector3);

                        // The hit point of the nearest triangle in this node is kept for the
                        // distance below.
                        if (fCurrDistance < fClosestDistance)
                        {
                            fClosestDistance = fCurrDistance;
                            v3OrigPos = v3HitPos;
                        }
                    }

                    if (fClosestDistance < float.MaxValue)
                    {
                        Vector3 v3FixedOrigPos;
                        // The closest hit point is mapped through kmkhu before it is measured
                        // against m_eyePosition.
                        Vector3.TransformCoordinate(ref v3OrigPos, ref kmkhu, out v3FixedOrigPos);

                        // Only a point at the origin (no hit point) leaves distance unchanged.
                        if (v3FixedOrigPos.X != 0f || v3FixedOrigPos.Y != 0f || v3FixedOrigPos.Z != 0f)
                        {
                            // Compute distance from the eye to mouse. Due to equal with vertex data and index data.
                            distance = (float)Math.Sqrt(Math.Pow(v3FixedOrigPos.X - m_eyePosition.X, 2) + Math.Pow(v3FixedOrigPos.Y - m_eyePosition.Y, 2) + Math.Pow(v3FixedOrigPos.Z - m_eyePosition.Z, 2));
                        }
                    }
                }

                // For example, nodes with 6 and 9 indices put the third node's indices at offset
                // 15.
                indexStep += (uint)indexCount;
                meshTemp = meshTemp.Next;
            }
            // distance is set again for each node with an off-origin hit, so the value that
            // remains comes from the last such node in the chain.
            return distance < float.MaxValue;
        }

        /// <summary>
        /// Looks up a texture by id and reports whether it can no longer be used. Negative ids,
        /// unknown ids, entries that are not TextureUV, and entries without a Direct3D texture all
        /// count as disposed.
        /// </summary>
        public override bool IsTextureDisposed(int texture)
        {
            if (texture < 0)
            {
                return true;
            }

            // The as cast turns a stored item of any other type into null, which the helper below
            // treats as disposed.
            TextureUV textureUv = m_TextureUVContainer.GetItem(texture) as TextureUV;

            return isTextureDisposed(textureUv);
        }

        /// <summary>
        /// A missing wrapper counts as disposed. Otherwise the answer depends on the Direct3D
        /// texture it holds.
        /// </summary>
        private bool isTextureDisposed(TextureUV texUV)
        {
            if (texUV == null)
            {
                return true;
            }

            return isTextureDisposed(texUV.m_texture);
        }

        /// <summary>
        /// A null texture counts as disposed. Otherwise SharpDX's IsDisposed flag on the texture is
        /// returned.
        /// </summary>
        private bool isTextureDisposed(Direct3D11.Texture2D tex2D)
        {
            if (tex2D == null)
            {
                return true;
            }

            return tex2D.IsDisposed;
        }

        /// <summary>
        /// Returns the value of kmkdh unchanged.
        /// </summary>
        public override bool IsUsingHardwareRendering()
        {
            return kmkdh;
        }

        /// <summary>
        /// True only when kmkcn exists, kmkcn has not been disposed, and kmkin is false.
        /// </summary>
        public override bool IsValidDevice()
        {
            return kmkcn != null && !kmkcn.IsDisposed && !kmkin;
        }
    }
}
