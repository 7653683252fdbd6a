using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.DirectXInit;
using SharpDX.Direct3D9;
using System.Threading;
using SD = System.Drawing;
using Point = Arction.RenderingDefinitions.PointFloat;
using Size = Arction.RenderingDefinitions.SizeFloat;
#if (!_X64_)
using hresult = System.Int32;
#else
using IPTR = System.UInt64;
using hresult = System.UInt32;
#endif
using SharpDX;
using SharpDX.Mathematics.Interop;
// The vertex names of the buffer and memory drawing: each is the vertex of the declaration it selects.
using VertexVX2 = Arction.RenderingEngine9.VertexPositionTexture;
using VertexV2 = Arction.RenderingEngine9.VertexPositionColorTexture;
using VertexVXTex = Arction.RenderingEngine9.VertexPositionColorTextureRotated;
using VertexWA2 = Arction.RenderingEngine9.MeshDrawData.vertexDataPerPoint;
using VertexGeoMap = Arction.RenderingEngine9.MeshDrawData.vertexDataPerPoly;
using VertexSurfaceMap = Arction.RenderingEngine9.MeshDrawData.vertexdata3dPerPolygon;
using VertexWA = Arction.RenderingEngine9.dyhws;
using Vertex3D21 = Arction.RenderingEngine9.VertexJointPoint;
using Vertex3D2 = Arction.RenderingEngine9.VertexColoredTextureTransformed;
namespace Arction.RenderingEngine9
{
    public partial class RenderingEngine9 : RenderingEngineBase
    {
        #region Functions

        #region Drawing functions from RenderingEngineBase

        #region Primitives
        /// <summary>
        /// Draws a rectangle border to surface, optionally the border can be inside drawn(BORDER_INSIDE)
        /// or outside drawn (BORDER_OUTSIDE) to this surface.
        /// </summary>
        public override RectangleRD DrawRotatedBorder(RectangleRD rect, PointFloat anchor, double angle, BorderType borderStyle, float borderW, ColorRD colorBorderStart, ColorRD colorBorderStop)
        {
            RectangleRD rectOut = RectangleRD.Empty;
            if (swukp == null) return rectOut;

            float w = rect.Width;
            float h = rect.Height;

            Point center = new Point(rect.X + w / 2, rect.Y + h / 2);

            var rads = -(float)((Math.PI / 180) * angle);
            var location = new Vector2(center.X, center.Y);

            //coordinate space transformation using translation factor.
            int cnt = 4;

            SharpDX.Vector2[] ptsRect = new SharpDX.Vector2[cnt];
            if (anchor.X != 0.5f || anchor.Y != 0.5f || angle % 90 != 0) {
                ptsRect[0].X = -anchor.X * w;
                ptsRect[0].Y = -anchor.Y * h;
                ptsRect[1].X = (1.0f - anchor.X)*w;
                ptsRect[1].Y = -anchor.Y * h;
                ptsRect[2].X = (1.0f - anchor.X)*w;
                ptsRect[2].Y = (1.0f - anchor.Y)*h;
                ptsRect[3].X = -anchor.X * w;
                ptsRect[3].Y = (1.0f - anchor.Y) * h;
            } else {
                ptsRect[0].X = -w / 2.0f;
                ptsRect[0].Y = -h / 2.0f;
                ptsRect[1].X = w / 2.0f;
                ptsRect[1].Y = -h / 2.0f;
                ptsRect[2].X = w / 2.0f;
                ptsRect[2].Y = h / 2.0f;
                ptsRect[3].X = -w / 2.0f;
                ptsRect[3].Y = h / 2.0f;
            }
            SharpDX.Vector2[] ptsRectIn = null;
            SharpDX.Vector2[] ptsRectOut = null;
            if (borderStyle == BorderType.BORDER_INSIDE && borderW > 0) {
                ptsRectOut = new SharpDX.Vector2[cnt];
                ptsRectOut[0].X = ptsRect[0].X + borderW;
                ptsRectOut[0].Y = ptsRect[0].Y + borderW;
                ptsRectOut[1].X = ptsRect[1].X - borderW;
                ptsRectOut[1].Y = ptsRect[1].Y + borderW;
                ptsRectOut[2].X = ptsRect[2].X - borderW;
                ptsRectOut[2].Y = ptsRect[2].Y - borderW;
                ptsRectOut[3].X = ptsRect[3].X + borderW;
                ptsRectOut[3].Y = ptsRect[3].Y - borderW;
            } else if (borderStyle == BorderType.BORDER_OUTSIDE && borderW > 0) {
                ptsRectIn = new SharpDX.Vector2[cnt];
                ptsRectIn[0].X = ptsRect[0].X - borderW;
                ptsRectIn[0].Y = ptsRect[0].Y - borderW;
                ptsRectIn[1].X = ptsRect[1].X + borderW;
                ptsRectIn[1].Y = ptsRect[1].Y - borderW;
                ptsRectIn[2].X = ptsRect[2].X + borderW;
                ptsRectIn[2].Y = ptsRect[2].Y + borderW;
                ptsRectIn[3].X = ptsRect[3].X - borderW;
                ptsRectIn[3].Y = ptsRect[3].Y + borderW;
            }

            SharpDX.Matrix mat = SharpDX.Matrix.RotationZ(rads) * SharpDX.Matrix.Translation(location.X, location.Y, 0);
            // Transform vector by transform matrix
            Vector2.TransformCoordinate(ptsRect, ref mat, ptsRect);
            if (ptsRectIn != null) {
                Vector2.TransformCoordinate(ptsRectIn, ref mat, ptsRectIn);
            }
            if (ptsRectOut != null) {
                Vector2.TransformCoordinate(ptsRectOut, ref mat, ptsRectOut);
            }

            int nVertex = 0;
            if (ptsRectIn != null) nVertex += 2*4;
            if (ptsRectOut != null) nVertex += 2*4;

            // Three vertices per triangle.
            Vertex2D[] vertArr = new Vertex2D[nVertex * 3];
            int vIndex = 0;
            Vector2[] verticesA = null;
            Vector2[] verticesB = null;
            if (borderStyle == BorderType.BORDER_INSIDE && borderW > 0) {
                verticesA = ptsRectOut;
                verticesB = ptsRect;
            } else if (borderStyle == BorderType.BORDER_OUTSIDE) {
                verticesA = ptsRect;
                verticesB = ptsRectIn;
            } else if (ptsRect != null) verticesA = ptsRect;
            if (verticesB != null) {
                int ARGB_A = colorBorderStart.ToArgb();
                int ARGB_B = colorBorderStop.ToArgb();

                // top
                vertArr[vIndex].color = ARGB_A; vertArr[vIndex].x = verticesB[0].X; vertArr[vIndex++].y = verticesB[0].Y; 
                vertArr[vIndex].color = ARGB_B; vertArr[vIndex].x = verticesA[1].X; vertArr[vIndex++].y = verticesA[1].Y; 
                vertArr[vIndex].color = ARGB_B; vertArr[vIndex].x = verticesA[0].X; vertArr[vIndex++].y = verticesA[0].Y; 
                vertArr[vIndex].color = ARGB_A; vertArr[vIndex].x = verticesB[0].X; vertArr[vIndex++].y = verticesB[0].Y; 
                vertArr[vIndex].color = ARGB_A; vertArr[vIndex].x = verticesB[1].X; vertArr[vIndex++].y = verticesB[1].Y; 
                vertArr[vIndex].color = ARGB_B; vertArr[vIndex].x = verticesA[1].X; vertArr[vIndex++].y = verticesA[1].Y; 
                // right
                vertArr[vIndex].color = ARGB_A; vertArr[vIndex].x = verticesA[1].X; vertArr[vIndex++].y = verticesA[1].Y; 
                vertArr[vIndex].color = ARGB_B; vertArr[vIndex].x = verticesB[1].X; vertArr[vIndex++].y = verticesB[1].Y; 
                vertArr[vIndex].color = ARGB_A; vertArr[vIndex].x = verticesA[2].X; vertArr[vIndex++].y = verticesA[2].Y; 
                vertArr[vIndex].color = ARGB_B; vertArr[vIndex].x = verticesB[1].X; vertArr[vIndex++].y = verticesB[1].Y; 
                vertArr[vIndex].color = ARGB_B; vertArr[vIndex].x = verticesB[2].X; vertArr[vIndex++].y = verticesB[2].Y; 
                vertArr[vIndex].color = ARGB_A; vertArr[vIndex].x = verticesA[2].X; vertArr[vIndex++].y = verticesA[2].Y; 
                // bottom
                vertArr[vIndex].color = ARGB_B; vertArr[vIndex].x = verticesB[2].X; vertArr[vIndex++].y = verticesB[2].Y; 
                vertArr[vIndex].color = ARGB_A; vertArr[vIndex].x = verticesA[3].X; vertArr[vIndex++].y = verticesA[3].Y; 
                vertArr[vIndex].color = ARGB_A; vertArr[vIndex].x = verticesA[2].X; vertArr[vIndex++].y = verticesA[2].Y; 
                vertArr[vIndex].color = ARGB_B; vertArr[vIndex].x = verticesB[2].X; vertArr[vIndex++].y = verticesB[2].Y; 
                vertArr[vIndex].color = ARGB_B; vertArr[vIndex].x = verticesB[3].X; vertArr[vIndex++].y = verticesB[3].Y; 
                vertArr[vIndex].color = ARGB_A; vertArr[vIndex].x = verticesA[3].X; vertArr[vIndex++].y = verticesA[3].Y; 
                // left
                vertArr[vIndex].color = ARGB_A; vertArr[vIndex].x = verticesB[0].X; vertArr[vIndex++].y = verticesB[0].Y; 
                vertArr[vIndex].color = ARGB_B; vertArr[vIndex].x = verticesA[0].X; vertArr[vIndex++].y = verticesA[0].Y; 
                vertArr[vIndex].color = ARGB_A; vertArr[vIndex].x = verticesB[3].X; vertArr[vIndex++].y = verticesB[3].Y; 
                vertArr[vIndex].color = ARGB_B; vertArr[vIndex].x = verticesA[0].X; vertArr[vIndex++].y = verticesA[0].Y; 
                vertArr[vIndex].color = ARGB_B; vertArr[vIndex].x = verticesA[3].X; vertArr[vIndex++].y = verticesA[3].Y; 
                vertArr[vIndex].color = ARGB_A; vertArr[vIndex].x = verticesB[3].X; vertArr[vIndex++].y = verticesB[3].Y; 
            }

            if (vertArr.Length == 0) return rectOut; // nothing to draw without a border.

            bool saveEn = m_AntiAliasState == AntialiasState.ENABLED;
            if (angle % 90d != 0) // enable antialiasing only when not rotated by a multiple of 90 degrees.
                EnableAntiAlias(true); 
            if (swuia)
                RenDrawMem(PrimitiveType.TriangleList, vertArr);
            else 
                RenDrawMem(PrimitiveType.TriangleList, vert2TO3d(vertArr), true);
            if (angle % 90d != 0)
                EnableAntiAlias(saveEn);
            return rectOut;

        }
        /// <summary>
        /// Draws a rectangle border to surface, optionally the border can be inside drawn(BORDER_INSIDE)
        /// or outside drawn (BORDER_OUTSIDE) to this surface.
        /// </summary>
        public override RectangleRD DrawRotatedRectBordered(PointFloat anchor, PointFloat location, SizeFloat size, ColorRD colorStart, 
            ColorRD colorStop, Direction fillDirection, double angle, BorderType borderStyle, float borderW, 
            ColorRD colorBorderStart, ColorRD colorBorderStop) {
            RectangleRD rectOut = RectangleRD.Empty;
            if (swukp == null) return rectOut;

            float w = size.Width;
            float h = size.Height;

            var rads = -(float)((Math.PI / 180) * angle);
            var loc = new Vector2(location.X, location.Y);

            //coordinate space transformation using translation factor.
            int cnt = 4;
            SharpDX.Vector2[] ptsRect = new SharpDX.Vector2[cnt];
            ptsRect[0].X = -anchor.X * w;
            ptsRect[0].Y = -anchor.Y * h;
            ptsRect[1].X = (1.0f - anchor.X)*w;
            ptsRect[1].Y = -anchor.Y * h;
            ptsRect[2].X = (1.0f - anchor.X)*w;
            ptsRect[2].Y = (1.0f - anchor.Y)*h;
            ptsRect[3].X = -anchor.X * w;
            ptsRect[3].Y = (1.0f - anchor.Y) * h;

            SharpDX.Vector2[] ptsRectIn = null;
            SharpDX.Vector2[] ptsRectOut = null;
            if (borderStyle == BorderType.BORDER_INSIDE && borderW > 0) {
                ptsRectOut = new SharpDX.Vector2[cnt];
                ptsRectOut[0].X = ptsRect[0].X + borderW;
                ptsRectOut[0].Y = ptsRect[0].Y + borderW;
                ptsRectOut[1].X = ptsRect[1].X - borderW;
                ptsRectOut[1].Y = ptsRect[1].Y + borderW;
                ptsRectOut[2].X = ptsRect[2].X - borderW;
                ptsRectOut[2].Y = ptsRect[2].Y - borderW;
                ptsRectOut[3].X = ptsRect[3].X + borderW;
                ptsRectOut[3].Y = ptsRect[3].Y - borderW;
            } else if (borderStyle == BorderType.BORDER_OUTSIDE && borderW > 0) {
                ptsRectIn = new SharpDX.Vector2[cnt];
                ptsRectIn[0].X = ptsRect[0].X - borderW;
                ptsRectIn[0].Y = ptsRect[0].Y - borderW;
                ptsRectIn[1].X = ptsRect[1].X + borderW;
                ptsRectIn[1].Y = ptsRect[1].Y - borderW;
                ptsRectIn[2].X = ptsRect[2].X + borderW;
                ptsRectIn[2].Y = ptsRect[2].Y + borderW;
                ptsRectIn[3].X = ptsRect[3].X - borderW;
                ptsRectIn[3].Y = ptsRect[3].Y + borderW;
            }

            SharpDX.Matrix mat = SharpDX.Matrix.RotationZ(rads) * SharpDX.Matrix.Translation(loc.X, loc.Y, 0);
            // Transform vector by transform matrix
            Vector2.TransformCoordinate(ptsRect, ref mat, ptsRect);
            if (ptsRectIn != null) {
                Vector2.TransformCoordinate(ptsRectIn, ref mat, ptsRectIn);
            }
            if (ptsRectOut != null) {
                Vector2.TransformCoordinate(ptsRectOut, ref mat, ptsRectOut);
            }

            int nVertex = 2; // central filling.
            if (ptsRectIn != null) nVertex += 2*4;
            if (ptsRectOut != null) nVertex += 2*4;

            // Three vertices per triangle.
            Vertex2D[] vertArr = new Vertex2D[nVertex * 3];

            int colStart = colorStart.ToArgb();
            int colStop = colorStop.ToArgb();
            if (fillDirection == Direction.LEFT) { // all corners same color.
                colStop = colStart; 
            }
            int ARGB_A0 = colStart, ARGB_B0 = colStop, ARGB_A1 = colStart, ARGB_B1 = colStop;
            if (fillDirection == Direction.BOTH_DIAGONAL || fillDirection == Direction.BACKWARD_DIAGONAL) {
                ARGB_A0 = colStart; ARGB_B0 = colStop; ARGB_A1 = colStart; ARGB_B1 = colStop;
            } else if (fillDirection == Direction.DOWN) {
                ARGB_A0 = colStop;  ARGB_B0 = colStart; ARGB_A1 = colStop;   ARGB_B1 = colStart;
            } else if (fillDirection == Direction.RIGHT || fillDirection == Direction.FORWARD_DIAGONAL) {
                ARGB_A0 = colStart; ARGB_B0 = colStart; ARGB_A1 = colStop;  ARGB_B1 = colStop;
            } else if (fillDirection == Direction.UP) {
                ARGB_A0 = colStop;  ARGB_B0 = colStop;  ARGB_A1 = colStart; ARGB_B1 = colStart;
            }

            int vIndex = 0;
            Vector2[] verticesA = null;
            Vector2[] verticesB = null;
            if (borderStyle == BorderType.BORDER_INSIDE && borderW > 0) {
                verticesA = ptsRectOut;
                verticesB = ptsRect;
            } else if (borderStyle == BorderType.BORDER_OUTSIDE) {
                verticesA = ptsRect;
                verticesB = ptsRectIn;
            } else if (ptsRect != null) verticesA = ptsRect;

            float xMin = float.MaxValue; float xMax = float.MinValue;
            float yMin = float.MaxValue; float yMax = float.MinValue;
            for (int i=0; i<4; i++) {
                if (verticesA[i].X < xMin) xMin = verticesA[i].X;
                if (verticesA[i].X > xMax) xMax = verticesA[i].X;
                if (verticesA[i].Y < yMin) yMin = verticesA[i].Y;
                if (verticesA[i].Y > yMax) yMax = verticesA[i].Y;
            }
            rectOut = new RectangleRD(xMin, yMin, xMax - xMin, yMax - yMin);
            vertArr[vIndex].color = ARGB_A0; vertArr[vIndex].x = verticesA[0].X; vertArr[vIndex++].y = verticesA[0].Y; 
            vertArr[vIndex].color = ARGB_A1; vertArr[vIndex].x = verticesA[1].X; vertArr[vIndex++].y = verticesA[1].Y; 
            vertArr[vIndex].color = ARGB_B1; vertArr[vIndex].x = verticesA[2].X; vertArr[vIndex++].y = verticesA[2].Y; 
            vertArr[vIndex].color = ARGB_B1; vertArr[vIndex].x = verticesA[2].X; vertArr[vIndex++].y = verticesA[2].Y; 
            vertArr[vIndex].color = ARGB_B0; vertArr[vIndex].x = verticesA[3].X; vertArr[vIndex++].y = verticesA[3].Y; 
            vertArr[vIndex].color = ARGB_A0; vertArr[vIndex].x = verticesA[0].X; vertArr[vIndex++].y = verticesA[0].Y; 
            // Border
            if (verticesB != null) {
                int ARGB_C = colorBorderStart.ToArgb();
                int ARGB_D = colorBorderStop.ToArgb();

                vertArr[vIndex].color = ARGB_C; vertArr[vIndex].x = verticesB[0].X; vertArr[vIndex++].y = verticesB[0].Y; 
                vertArr[vIndex].color = ARGB_D; vertArr[vIndex].x = verticesA[1].X; vertArr[vIndex++].y = verticesA[1].Y; 
                vertArr[vIndex].color = ARGB_D; vertArr[vIndex].x = verticesA[0].X; vertArr[vIndex++].y = verticesA[0].Y; 
                vertArr[vIndex].color = ARGB_C; vertArr[vIndex].x = verticesB[0].X; vertArr[vIndex++].y = verticesB[0].Y; 
                vertArr[vIndex].color = ARGB_C; vertArr[vIndex].x = verticesB[1].X; vertArr[vIndex++].y = verticesB[1].Y; 
                vertArr[vIndex].color = ARGB_D; vertArr[vIndex].x = verticesA[1].X; vertArr[vIndex++].y = verticesA[1].Y; 
                vertArr[vIndex].color = ARGB_C; vertArr[vIndex].x = verticesA[1].X; vertArr[vIndex++].y = verticesA[1].Y; 
                vertArr[vIndex].color = ARGB_D; vertArr[vIndex].x = verticesB[1].X; vertArr[vIndex++].y = verticesB[1].Y; 
                vertArr[vIndex].color = ARGB_C; vertArr[vIndex].x = verticesA[2].X; vertArr[vIndex++].y = verticesA[2].Y; 
                vertArr[vIndex].color = ARGB_D; vertArr[vIndex].x = verticesB[1].X; vertArr[vIndex++].y = verticesB[1].Y; 
                vertArr[vIndex].color = ARGB_D; vertArr[vIndex].x = verticesB[2].X; vertArr[vIndex++].y = verticesB[2].Y; 
                vertArr[vIndex].color = ARGB_C; vertArr[vIndex].x = verticesA[2].X; vertArr[vIndex++].y = verticesA[2].Y; 
                vertArr[vIndex].color = ARGB_D; vertArr[vIndex].x = verticesB[2].X; vertArr[vIndex++].y = verticesB[2].Y; 
                vertArr[vIndex].color = ARGB_C; vertArr[vIndex].x = verticesA[3].X; vertArr[vIndex++].y = verticesA[3].Y; 
                vertArr[vIndex].color = ARGB_C; vertArr[vIndex].x = verticesA[2].X; vertArr[vIndex++].y = verticesA[2].Y; 
                vertArr[vIndex].color = ARGB_D; vertArr[vIndex].x = verticesB[2].X; vertArr[vIndex++].y = verticesB[2].Y; 
                vertArr[vIndex].color = ARGB_D; vertArr[vIndex].x = verticesB[3].X; vertArr[vIndex++].y = verticesB[3].Y; 
                vertArr[vIndex].color = ARGB_C; vertArr[vIndex].x = verticesA[3].X; vertArr[vIndex++].y = verticesA[3].Y; 
                vertArr[vIndex].color = ARGB_C; vertArr[vIndex].x = verticesB[0].X; vertArr[vIndex++].y = verticesB[0].Y; 
                vertArr[vIndex].color = ARGB_D; vertArr[vIndex].x = verticesA[0].X; vertArr[vIndex++].y = verticesA[0].Y; 
                vertArr[vIndex].color = ARGB_C; vertArr[vIndex].x = verticesB[3].X; vertArr[vIndex++].y = verticesB[3].Y; 
                vertArr[vIndex].color = ARGB_D; vertArr[vIndex].x = verticesA[0].X; vertArr[vIndex++].y = verticesA[0].Y; 
                vertArr[vIndex].color = ARGB_D; vertArr[vIndex].x = verticesA[3].X; vertArr[vIndex++].y = verticesA[3].Y; 
                vertArr[vIndex].color = ARGB_C; vertArr[vIndex].x = verticesB[3].X; vertArr[vIndex++].y = verticesB[3].Y; 
            }

            bool saveEn = m_AntiAliasState == AntialiasState.ENABLED;
            if (angle % 90d != 0) // enable antialiasing only when not rotated by a multiple of 90 degrees.
                EnableAntiAlias(true); 
            if (swuia)
                RenDrawMem(PrimitiveType.TriangleList, vertArr);
            else 
                RenDrawMem(PrimitiveType.TriangleList, vert2TO3d(vertArr), true);
            if (angle % 90d != 0)
                EnableAntiAlias(saveEn);
            return rectOut;
        }

        /// <summary>
        /// Draws vertices from memory, splitting the draw into parts that fit the maximum buffer size.
        /// </summary>
        private void RenDrawMem<T>(PrimitiveType primitiveType, T[] vertices, bool setDeclaration = true) where T : struct
        {
            if (vertices == null || vertices.Length == 0 || swukh == 0) return;

            if (setDeclaration) {
                object first = vertices[0];
                if (first is Vertex2D3D) swukp.VertexDeclaration = swujn;
                else if (first is VertexVX2) swukp.VertexDeclaration = swujq;
                else if (first is VertexV2) swukp.VertexDeclaration = swujp;
                else if (first is VertexVXTex) swukp.VertexDeclaration = swujr;
                else if (first is VertexWA2) swukp.VertexDeclaration = swuju;
                else if (first is VertexGeoMap) swukp.VertexDeclaration = swujv;
                else if (first is VertexSurfaceMap) swukp.VertexDeclaration = swujs;
                else if (first is VertexWA) swukp.VertexDeclaration = swujt;
                else if (first is Vertex3D21) swukp.VertexDeclaration = swujx;
                else if (first is Vertex3D2) swukp.VertexDeclaration = swujw;
                else if (swuia) swukp.VertexDeclaration = swujo;
                else {
                    EmitEngineMessage(MessageSeverity.Error, EngineMessageType.RenderingError,
                        SharedExtensions.ToString<EngineMessageType>(EngineMessageType.RenderingError),
                        "", this, this, DateTime.Now);
                    return;
                }
            }

            int count = vertices.Length;
            if (primitiveType == PrimitiveType.TriangleList) {
                if (count <= swukh) {
                    swukp.DrawUserPrimitives(primitiveType, count / 3, vertices);
                    return;
                }
                int start = 0;
                while (start < count) {
                    int part = Math.Min(count - start, swukh);
                    part -= part % 3;
                    swukp.DrawUserPrimitives(primitiveType, start, part / 3, vertices);
                    start += part;
                }
            } else if (primitiveType == PrimitiveType.TriangleStrip) {
                swukp.DrawUserPrimitives(primitiveType, count - 2, vertices);
            } else if (primitiveType == PrimitiveType.LineList) {
                if (count <= swukh) {
                    swukp.DrawUserPrimitives(primitiveType, count / 2, vertices);
                    return;
                }
                int start = 0;
                while (start < count) {
                    int part = Math.Min(count - start, swukh);
                    part -= part % 2;
                    swukp.DrawUserPrimitives(primitiveType, start, part / 2, vertices);
                    start += part;
                }
            } else if (primitiveType == PrimitiveType.LineStrip) {
                if (count <= swukh) {
                    swukp.DrawUserPrimitives(primitiveType, count - 1, vertices);
                    return;
                }
                int start = 0;
                while (start < count) {
                    int part = count - start;
                    if (part > swukh) {
                        // the next part starts from the last vertex of this one
                        swukp.DrawUserPrimitives(primitiveType, start, swukh - 1, vertices);
                        start += swukh - 1;
                    } else {
                        swukp.DrawUserPrimitives(primitiveType, start, part - 1, vertices);
                        start += part;
                    }
                }
            } else if (primitiveType == PrimitiveType.PointList) {
                if (count <= swukh) {
                    swukp.DrawUserPrimitives(primitiveType, count, vertices);
                    return;
                }
                int start = 0;
                while (start < count) {
                    int part = Math.Min(count - start, swukh);
                    swukp.DrawUserPrimitives(primitiveType, start, part, vertices);
                    start += part;
                }
            }
        }

        public override void DrawPolyLine(PointFloat[] polyLinePoints, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color,
            LineJointMitering jointMitering)
        {
            if (swukp == null) return;
            Vertex2D[] vLine = new Vertex2D[polyLinePoints.Length];
            for (int i=0, cnt=polyLinePoints.Length; i<cnt; i++) {
                vLine[i].x = polyLinePoints[i].X;
                vLine[i].y = polyLinePoints[i].Y;
                vLine[i].color = color;
            }

            if (swuia)
                RenDrawMem(PrimitiveType.LineStrip, vLine);
            else 
                RenDrawMem(PrimitiveType.LineStrip, vert2TO3d(vLine), true);
        }

        #endregion

        public override bool IsDrawDataTooBigForVertexBuffer(DrawData dd) {
            DrawDataBase3D D3 = dd as DrawDataBase3D;
            if (D3 == null) return false;

            if (swuia) { // 2D - always transformed
                if (D3.Vertices2D != null && D3.Vertices2D.Length > swukh) return true;
            } else {
                if (D3.Vertices2D3D != null && D3.Vertices2D3D.Length > swukh) return true;
            }
            return false;
        }
        public override object StoreVertexBufferDataFromVertices(object vertexBuffer, DrawData drawData, bool isDynamic, out int vertexStrideSize)
        {
            vertexStrideSize = 0;
            if (drawData == null) return null;
            int vertexBufferSize;
            DrawDataBase3D d3 = drawData as DrawDataBase3D;
            SD3DVertexBuffer kdv = vertexBuffer as SD3DVertexBuffer; // Could allocate new or use the same buffer.
            VertexFormat kdvFormat;

            if (d3.Vertices2D != null) { // 2D - Transformed.
                kdvFormat = Vertex2D.Format;
                vertexBufferSize = d3.Vertices2D.Length * 3 * 4; // Number of Vertices times 3 floats
                vertexStrideSize = 12;
            } else if (d3.Vertices2D3D != null) {
                kdvFormat = Vertex2D3D.Format;
                vertexBufferSize = d3.Vertices2D3D.Length * swukx;
                vertexStrideSize = swukx;
            } else if (d3.Vertices3D2 != null) {
                kdvFormat = VertexFormat.PositionRhw | VertexFormat.Diffuse | VertexFormat.Texture1;
                vertexBufferSize = d3.Vertices3D2.Length * Vertex3D2.StrideSize;
                vertexStrideSize = Vertex3D2.StrideSize;
            } else return null;
            if (vertexBufferSize <= 0) return null;

            // We may need to change buffer object if size is too big.
            bool mustAllocateNew = false;
            if (kdv != null) {
                SD3DBuffInfo buffInfo = kdv.Tag as SD3DBuffInfo;
                if (buffInfo.allocatedSize < vertexBufferSize) {
                    Dispose(kdv);
                    kdv = null;
                    mustAllocateNew = true;
                }
            } else if (d3.Vertices2D != null || d3.Vertices2D3D != null || d3.Vertices3D2 != null) {
                mustAllocateNew = true;
            }
            if (mustAllocateNew) {
                if (isDynamic) {
                    kdv = new SD3DVertexBuffer(this, swukp, vertexBufferSize, Usage.WriteOnly | Usage.Dynamic, kdvFormat,
                        Pool.Default);
                } else if (m_bIsWPFControl)
                    kdv = new SD3DVertexBuffer(this, swukp, vertexBufferSize, Usage.WriteOnly, kdvFormat, Pool.Default);
                else
                    kdv = new SD3DVertexBuffer(this, swukp, vertexBufferSize, Usage.WriteOnly, kdvFormat, Pool.Managed);

                SD3DBuffInfo buffInfo = new SD3DBuffInfo();
                buffInfo.allocatedSize = vertexBufferSize;
                kdv.Tag = buffInfo;
                MaterialChanged(kdv);
            }
            SD3DBuffInfo myBuffInfo = kdv.Tag as SD3DBuffInfo; // Always save data size, So we can check if buffer fits on draw.
            int allocatedDataSize = myBuffInfo.allocatedSize;
            myBuffInfo.uniqueDataSize = 0;
            if (d3.Vertices2D != null) {
                using (DataStream ds = kdv.Lock(0, allocatedDataSize, LockFlags.None)) { 
                    ds.WriteRange(d3.Vertices2D);
                    kdv.Unlock();
                }
                myBuffInfo.uniqueDataSize = d3.Vertices2D.Length;
            } else if (d3.Vertices2D3D != null) {
                using (DataStream ds = kdv.Lock(0, allocatedDataSize, LockFlags.None)) { 
                    ds.WriteRange(d3.Vertices2D3D);
                    kdv.Unlock();
                }
                myBuffInfo.uniqueDataSize = d3.Vertices2D3D.Length;
            } else if (d3.Vertices3D2 != null) {
                using (DataStream ds = kdv.Lock(0, allocatedDataSize, LockFlags.None)) { 
                    ds.WriteRange(d3.Vertices3D2);
                    kdv.Unlock();
                }
                myBuffInfo.uniqueDataSize = d3.Vertices3D2.Length;
            }
            return kdv;
        }
        public override bool DrawWithVertexBufferData(object vertexBuffer, DrawData dd, int vertexStrideSize) 
        {
            DrawDataType dataType = (dd as DrawDataBase3D).DataType;
            return DrawWithVertexBufferData(vertexBuffer, dataType, vertexStrideSize);
        }
        bool DrawWithVertexBufferData(object vertexBuffer, DrawDataType dataType, int vertexStrideSize) {

            VertexBuffer kdv = vertexBuffer as VertexBuffer;
            if (kdv == null) return false;
            swukp.SetStreamSource(0, kdv, 0, vertexStrideSize);
            int allocatedDataSize = (kdv.Tag as SD3DBuffInfo).uniqueDataSize;
            if (dataType == DrawDataType.TRIANGLELIST) {
                swukp.DrawPrimitives(PrimitiveType.TriangleList, 0, allocatedDataSize/3);
            } else if (dataType == DrawDataType.LINELIST) {
                swukp.DrawPrimitives(PrimitiveType.LineList, 0, allocatedDataSize/2);
            } else if (dataType == DrawDataType.LINESTRIP) {
                swukp.DrawPrimitives(PrimitiveType.LineStrip, 0, allocatedDataSize-1);
            }
            return true;
        }
        public override bool DrawWithVertexAndIndexBufferData(object vb, object ib, int t, int vertexStrideSize)
        {
            VertexBuffer kdv = vb as VertexBuffer;      // vertex buffer
            IndexBuffer kd2 = ib as IndexBuffer;        // index buffer
            DrawDataType dataType = (DrawDataType)t; // couldn't use shared definition
            if (kdv == null) return false;
            if (kd2 == null) return DrawWithVertexBufferData(kdv, dataType, vertexStrideSize);

            swukp.SetStreamSource(0, kdv, 0, vertexStrideSize);
            swukp.Indices = kd2;
            int iCountVert = (kdv.Tag as SD3DBuffInfo).uniqueDataSize;
            int iCountInd = (kd2.Tag as SD3DBuffInfo).uniqueDataSize;
            if (dataType == DrawDataType.TRIANGLELIST) {
                swukp.VertexDeclaration = swujs;
                swukp.DrawIndexedPrimitive(PrimitiveType.TriangleList, 0, 0, iCountVert, 0, iCountInd/3);
                swukp.Indices = null;
            }  else if (dataType == DrawDataType.TRIANGLELIST3D) {
                swukp.VertexDeclaration = swujw;
                swukp.DrawIndexedPrimitive(PrimitiveType.TriangleList, 0, 0, iCountVert, 0, iCountInd/3);
                swukp.Indices = null;
            }  else {
                swukp.Indices = null;
                return false;
            }
            return true;
        }
        public override bool DrawWithVertexAndIndexBufferData3D(DrawData drawData)
        {
            DrawDataBase3D2 d3 = drawData as DrawDataBase3D2;
            if (d3 == null || d3.VertexBuffer == null || d3.IndexBuffer == null) return false;
            VertexBuffer kdv        = d3.VertexBuffer;            // vertex buffer
            IndexBuffer kd2 = d3.IndexBuffer;             // index buffer
            DrawDataType3D dataType = d3.DataType;         // shared definition
            if (kdv == null) return false;
            if (kd2 == null) return DrawWithVertexBufferData3D(kdv, dataType);

            int vertexStrideSize = 0;
            if (dataType == DrawDataType3D.TRIANGLELIST) vertexStrideSize = 28;
            else if (dataType == DrawDataType3D.LINESKY) vertexStrideSize = Vertex3D21.StrideSize;
            else vertexStrideSize = 16;
            swukp.SetStreamSource(0, kdv, 0, vertexStrideSize);
            swukp.Indices = kd2;
            int iCountVert = (kdv.Tag as SD3DBuffInfo).uniqueDataSize;
            int iCountInd = (kd2.Tag as SD3DBuffInfo).uniqueDataSize;
            if (dataType == DrawDataType3D.TRIANGLELIST) {
                swukp.VertexDeclaration = swujs;
                swukp.DrawIndexedPrimitive(PrimitiveType.TriangleList, 0, 0, iCountVert, 0, iCountInd/3);
                swukp.Indices = null;
            }  else if (dataType == DrawDataType3D.LINESKY) {
                swukp.VertexDeclaration = swujx;
                swukp.DrawIndexedPrimitive(PrimitiveType.TriangleList, 0, 0, iCountVert, 0, iCountInd/3);
                swukp.Indices = null;
            }  else {
                swukp.Indices = null;
                return false;
            }
            return true;
        }
        #endregion

        #endregion
    }        // end class
}
