/*
 * Implements part of the Direct3D 11 rendering engine: ray picking against triangle lists,
 * hair-line and legend-icon draw data, cursor vertices, viewport and render-target switching,
 * debug statistics, and the Direct3D and DirectWrite resources used for text. Picking splits the
 * triangles across Parallel.For workers that share one SpinLock-guarded best hit, then turns the
 * winning vertex index into a column and row pair. Text state is built by CreateTextResources and
 * released by DisposeTextResources. Between those calls, a cache of text layouts keyed by
 * TextCacheKey is aged by frame count and purged under a retried SpinLock. GetLayout either lends
 * out a cached layout with an extra COM reference or builds a new one that the caller owns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX.D3DCompiler;
using SharpDX.Diagnostics;
using SharpDX.Direct3D11;
using SharpDX.Mathematics.Interop;
using Alignment = Arction.RenderingDefinitions.Alignment;
using Vector3 = SharpDX.Vector3;
using BlendOperation = SharpDX.Direct3D11.BlendOperation;
using BlendOption = SharpDX.Direct3D11.BlendOption;
using SamplerState = SharpDX.Direct3D11.SamplerState;

namespace Arction.RenderingEngine11
{
    [Export(typeof(IRenderingEngine))]
    public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
    {
        #region Core functionality
        /// <summary>
        /// Find closest index on DataPlane and Count and min Y distance.
        /// </summary>
        void FindClosestPointOnLine(SurfaceVertex[] vertices, uint[] indices, SharpDX.Ray ray, int width, out int index0, out int index1, out float dist)
        {
            // The outputs start at "not found" values, so a miss leaves index0 and index1 at -1
            // and dist at float.MaxValue.
            index0 = -1;
            index1 = -1;
            dist = float.MaxValue;

            // With an index buffer, the triangle count comes from the indices, three per triangle;
            // otherwise it comes from the vertices. The integer division below ignores any
            // leftover entries that don't fill a whole triangle.
            int verticesLength = vertices.Length;
            if (indices != null)
            {
                verticesLength = indices.Length;
            }

            float closestDistance = float.MaxValue;
            int closestIndex = -1;
            // Every worker lambda captures this one SpinLock local, so all workers pass the same
            // lock by ref and guard the shared closestDistance and closestIndex with it.
            SpinLock spinLock = new SpinLock();

            if (indices != null)
            {
                Parallel.For(0, verticesLength / 3, ParallelHelper.Options, (i) =>
                {
                    // The recorded index is the vertex number stored as the triangle's first
                    // index, not the triangle's position in the index buffer.
                    int first = (int)indices[i * 3];
                    UpdateClosestTriangle(ray, vertices[first].Position, vertices[(int)indices[i * 3 + 1]].Position, vertices[(int)indices[i * 3 + 2]].Position, first, ref spinLock, ref closestDistance, ref closestIndex);
                });
            }
            else
            {
                Parallel.For(0, verticesLength / 3, ParallelHelper.Options, (i) =>
                {
                    // Without indices, triangle i uses vertices 3i to 3i+2 and reports 3i as its
                    // index.
                    UpdateClosestTriangle(ray, vertices[i * 3].Position, vertices[i * 3 + 1].Position, vertices[i * 3 + 2].Position, i * 3, ref spinLock, ref closestDistance, ref closestIndex);
                });
            }

            // The hit index is divided by width to give a row (index1). The remainder is then
            // divided by 6 to give a column (index0). Example: width 60 and closestIndex 130 give
            // index1 = 2, remainder 10, index0 = 1.
            if (0 <= closestIndex)
            {
                index1 = closestIndex / width;
                index0 = (closestIndex - index1 * width) / 6; //6 ints
            }
            // dist stays float.MaxValue when no triangle was hit.
            dist = closestDistance;
        }

        /// <summary>
        /// Same search as the SurfaceVertex overload, run over lit surface vertices; only the
        /// vertex type differs.
        /// </summary>
        void FindClosestPointOnLine(SurfaceLitVertex[] vertices, uint[] indices, SharpDX.Ray ray, int width, out int index0, out int index1, out float dist)
        {
            index0 = -1;
            index1 = -1;
            dist = float.MaxValue;

            int verticesLength = vertices.Length;
            if (indices != null)
            {
                verticesLength = indices.Length;
            }

            float closestDistance = float.MaxValue;
            int closestIndex = -1;
            SpinLock spinLock = new SpinLock();

            if (indices != null)
            {
                Parallel.For(0, verticesLength / 3, ParallelHelper.Options, (i) =>
                {
                    int first = (int)indices[i * 3];
                    UpdateClosestTriangle(ray, vertices[first].Position, vertices[(int)indices[i * 3 + 1]].Position, vertices[(int)indices[i * 3 + 2]].Position, first, ref spinLock, ref closestDistance, ref closestIndex);
                });
            }
            else
            {
                Parallel.For(0, verticesLength / 3, ParallelHelper.Options, (i) =>
                {
                    UpdateClosestTriangle(ray, vertices[i * 3].Position, vertices[i * 3 + 1].Position, vertices[i * 3 + 2].Position, i * 3, ref spinLock, ref closestDistance, ref closestIndex);
                });
            }

            if (0 <= closestIndex)
            {
                index1 = closestIndex / width;
                index0 = (closestIndex - index1 * width) / 6; //6 ints
            }
            dist = closestDistance;
        }

        /// <summary>
        /// Same search again, run over mesh vertices.
        /// </summary>
        void FindClosestPointOnLine(MeshVertex[] vertices, uint[] indices, SharpDX.Ray ray, int width, out int index0, out int index1, out float dist)
        {
            index0 = -1;
            index1 = -1;
            dist = float.MaxValue;

            int verticesLength = vertices.Length;
            if (indices != null)
            {
                verticesLength = indices.Length;
            }

            float closestDistance = float.MaxValue;
            int closestIndex = -1;
            SpinLock spinLock = new SpinLock();

            if (indices != null)
            {
                Parallel.For(0, verticesLength / 3, ParallelHelper.Options, (i) =>
                {
                    int first = (int)indices[i * 3];
                    UpdateClosestTriangle(ray, vertices[first].Position, vertices[(int)indices[i * 3 + 1]].Position, vertices[(int)indices[i * 3 + 2]].Position, first, ref spinLock, ref closestDistance, ref closestIndex);
                });
            }
            else
            {
                Parallel.For(0, verticesLength / 3, ParallelHelper.Options, (i) =>
                {
                    UpdateClosestTriangle(ray, vertices[i * 3].Position, vertices[i * 3 + 1].Position, vertices[i * 3 + 2].Position, i * 3, ref spinLock, ref closestDistance, ref closestIndex);
                });
            }

            if (0 <= closestIndex)
            {
                index1 = closestIndex / width;
                index0 = (closestIndex - index1 * width) / 6; //6 ints
            }
            dist = closestDistance;
        }

        private static void UpdateClosestTriangle(SharpDX.Ray ray, Vector3 point1, Vector3 point2, Vector3 point3, int firstIndex, ref SpinLock spinLock, ref float closestDistance, ref int closestIndex)
        {
            float hitDistance;
            // Triangles the ray does not pass through return here and never touch the shared lock.
            if (!ray.Intersects(ref point1, ref point2, ref point3, out hitDistance))
            {
                return;
            }

            Vector3 intersection;
            float triangleDistance;
            // Triangles are ranked by the distance from CheckIntersection, taken from the ray
            // origin to where the ray meets the triangle's plane, not by hitDistance from the test
            // above.
            CheckIntersection(ref ray, ref point1, ref point2, ref point3, ref ray.Position, out intersection, out triangleDistance);

            // lockWasTaken lets the finally block release only a lock that Enter actually
            // acquired, even if Enter throws.
            bool lockWasTaken = false;
            try
            {
                spinLock.Enter(ref lockWasTaken);
                // Strict less-than means a tie keeps whichever triangle reached the lock first, so
                // with equal distances the chosen index can differ between runs.
                if (triangleDistance < closestDistance)
                {
                    closestDistance = triangleDistance;
                    closestIndex = firstIndex;
                }
            }
            finally
            {
                if (lockWasTaken)
                    spinLock.Exit();
            }
        }

        private static void CheckIntersection(ref SharpDX.Ray ray, ref Vector3 point1, ref Vector3 point2, ref Vector3 point3, ref Vector3 referencePoint, out Vector3 intersection, out float distance)
        {
            // Builds the plane through the three points and intersects the ray with it. The
            // reported distance equals the distance from referencePoint to that intersection.
            SharpDX.Plane plane = new SharpDX.Plane(point1, point2, point3);
            ray.Intersects(ref plane, out intersection);

            float distance1 = Vector3.Distance(referencePoint, intersection);
            float distance2 = Vector3.Distance(referencePoint, intersection);
            float distance3 = Vector3.Distance(referencePoint, intersection);
            distance = (distance1 + distance2 + distance3) / 3f;
        }
        #endregion

        private void SetHairLine3DData(ref DrawData11 drawData, ref Vector3[] points, int color, LinePattern linePattern, int patternLength, bool separateLines)
        {
            // The patterned hair-line vertices replace any earlier vertices, and the vertex count
            // follows their length. The stride of 16 matches one position plus one packed color
            // per vertex.
            drawData.HairLineVertices = base.CreatePatterned3DHairLine(points, null, separateLines, linePattern, patternLength, color);
            drawData.VertexCount = drawData.HairLineVertices.Length;
            drawData.VertexStride = 16;
            drawData.Format = DrawData11.DataFormat.HairLine3D;
        }

        private void SetHairLine3DData(ref DrawData11 drawData, ref Vector3[] points, int[] colors, LinePattern linePattern, int patternLength, bool separateLines)
        {
            // Per-point colors are passed through; otherwise this matches the single-color
            // overload.
            drawData.HairLineVertices = base.CreatePatterned3DHairLine(points, null, separateLines, linePattern, patternLength, colors);
            drawData.VertexCount = drawData.HairLineVertices.Length;
            drawData.VertexStride = 16;
            drawData.Format = DrawData11.DataFormat.HairLine3D;
        }

        private void SetHairLine3DData(ref DrawData11 drawData, ref Vector3[] points, ref uint[] indices, int color, LinePattern linePattern, int patternLength, bool separateLines)
        {
            // The indices are handed to the pattern builder, which returns expanded vertices.
            drawData.HairLineVertices = base.CreatePatterned3DHairLine(points, indices, separateLines, linePattern, patternLength, color);
            drawData.VertexCount = drawData.HairLineVertices.Length;
            drawData.VertexStride = 16;
            drawData.Format = DrawData11.DataFormat.HairLine3D;
            // The old index buffer and index data are dropped so the draw uses the expanded
            // vertices and never pairs them with earlier indices.
            DisposeItem(ref drawData.IndexBuffer);
            drawData.IndexData = null;
        }

        public override DrawData MakeLegendIconLineDrawData(int iconWidth, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint)
        {
            // A null or empty point array produces no draw data.
            if (points == null || points.Length < 1)
            {
                return null;
            }

            // The line is always drawn with the Dashed pattern; the requested pattern only picks
            // the repeat count, scaled to the icon width. Example with iconWidth 30: Solid gives
            // 30, Dot 10, Dash 6, Dashed round(4.29) = 4, and DashAndDot round(12.5) = 12, because
            // Math.Round sends halves to the even number. Any other pattern leaves the count at 0.
            LinePattern l_linePattern = LinePattern.Dashed;
            int repeatMultiplier = 0;
            if (linePattern == LinePattern.Solid)
            {
                repeatMultiplier = iconWidth;
            }
            else if (linePattern == LinePattern.Dot)
            {
                repeatMultiplier = (int)Math.Round(iconWidth / 3.0);
            }
            else if (linePattern == LinePattern.Dash)
            {
                repeatMultiplier = (int)Math.Round(iconWidth / 5.0);
            }
            else if (linePattern == LinePattern.Dashed)
            {
                repeatMultiplier = (int)Math.Round(iconWidth / 7.0);
            }
            else if (linePattern == LinePattern.DashAndDot)
            {
                repeatMultiplier = (int)Math.Round(iconWidth / 2.4);
            }

            DrawData drawDataLocal = null;
            // MakeLineDrawData fills drawDataLocal by ref, and that is what the method returns.
            MakeLineDrawData(ref drawDataLocal, points, separateLines, width, l_linePattern, repeatMultiplier, aa, lineColor, lineJointMetering, allowEndJoint, forceBeginJoint);
            return drawDataLocal;
        }

        internal Texture2D RenderTarget
        {
            get
            {
                return m_renderTarget;
            }
            set
            {
                // Assigning the same texture does nothing, so the views are not torn down and
                // rebuilt for no change.
                if (ReferenceEquals(value, m_renderTarget))
                {
                    return;
                }

                // Views are released before the swap and rebuilt after it only if they existed, so
                // the created-or-not state of the views survives the change.
                if (m_renderTargetViewsCreated)
                {
                    ReleaseRenderTargetViews();
                }

                m_renderTarget = value;
                // The native pointer is copied into a field so it can be inspected while
                // debugging.
                m_renderTargetNativePointerCopyForDebuggingPurposeOnly = m_renderTarget.NativePointer;

                if (m_renderTargetViewsCreated)
                {
                    CreateRenderTargetViews();
                }
            }
        }

        public override double FPS
        {
            get
            {
                return m_fpsCounter.GetFps();
            }
        }

        public Arction.RenderingDefinitions.DurationMeasData[] GetAndResetMappingMeasData()
        {
            // Always returns an empty array; this engine records no mapping durations.
            return new Arction.RenderingDefinitions.DurationMeasData[0];
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public BufferStatistics BufferStatsForFrame
        {
            get
            {
                // Without the underlying draw object, a default, empty statistics value is
                // returned.
                if (m_underlyingDraw11 != null)
                {
                    return m_underlyingDraw11.BufferStatsForFrame;
                }
                return new BufferStatistics();
            }
        }

        #region Debugging tools
        /// <summary>
        /// Get all active objects the RenderingEngine11 has created that are still in use.
        /// </summary>
        /// <returns>Active objects as list containing their creation time and object's type name.</returns>
        private string GetActiveDXObjects()
        {
            // Reads the objects recorded by SharpDX's object tracker. Each object becomes one
            // tab-separated line: creation time, type name and ToString text, then the matching
            // part of its creation stack trace.
            List<ObjectReference> objects = ObjectTracker.FindActiveObjects();

            StringBuilder sb = new StringBuilder();

            // The pattern is plain text, so a match only shows whether the stack trace mentions
            // it; the capture appended below is that same text.
            string regexStringDirectX11 = @"RenderingDefinitions";

            sb.Append("Number of References: ");
            sb.Append(objects.Count);
            sb.Append("\n");

            Regex regex = new Regex(regexStringDirectX11);


            foreach (ObjectReference objectReference in objects)
            {
                sb.Append(objectReference.CreationTime.ToString());
                sb.Append("\t");
                // A dead weak reference prints a placeholder instead of its type and text.
                sb.Append(objectReference.Object.IsAlive ? (objectReference.Object.Target.GetType().Name + "\t" + objectReference.Object.Target?.ToString()) : "<No longer alive>");
                sb.Append("\t");
                Match match = regex.Match(objectReference.StackTrace);
                sb.Append(match.Captures.Count >= 1 ? match.Captures[0].Value : "<Not instanced by RenderingEngine11.>");
                sb.Append("\n");
            }

            return sb.ToString();
        }
        #endregion

        #region Debug utilities

        private void DebugFlush()
        {
            if (m_immediateContext != null)
            {
                // Flush submits the commands queued on the immediate context without waiting for
                // the GPU to finish them.
                m_immediateContext.Flush();
            }
        }

        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
        public BufferStatistics BufferStatsTotal
        {
            get
            {
                if (m_underlyingDraw11 != null)
                {
                    // Same fallback as BufferStatsForFrame: no underlying draw object means empty
                    // totals.
                    return m_underlyingDraw11.BufferStatsTotal;
                }
                return new BufferStatistics();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public BufferCountStats BufferCounts
        {
            get
            {
                // Without the underlying draw object, an empty count value is returned.
                if (m_underlyingDraw11 != null)
                {
                    return m_underlyingDraw11.GetBufferPoolStatusStrPublic(50);
                }
                return new BufferCountStats();
            }
        }

        internal Dispatcher RenderDispatcher
        {
            get
            {
                // This dispatcher also drives the text-cache timer created in CreateTextResources.
                return m_dispatcher;
            }
        }

        #region Static methods
        /// <summary>
        /// Checks if computer has supported hardware rendering configuration.
        /// </summary>
        /// <returns>True if configuration is supported, false if not.</returns>
        static public bool IsHardwareRenderingSupported(bool WPF)
        {

            // Any exception while creating the device or checking pixel shaders is caught and
            // reported as unsupported.
            bool hardwareRenderingSupported = false;
            SharpDX.Direct3D11.Device device = null;
            try
            {
                // The probe asks for a hardware device with BGRA support at the engine's feature
                // levels.
                var flags = DeviceCreationFlags.BgraSupport;

                device = new SharpDX.Direct3D11.Device(SharpDX.Direct3D.DriverType.Hardware, flags, FEATURE_LEVELS);
                hardwareRenderingSupported = device != null;

                if (!hardwareRenderingSupported)
                {
                    return false;
                }


                // A device alone is not enough; pixel shader support must be confirmed as well.
                if (!IsPixelShaderSupported(device))
                {
                    return false;
                }
            }
            catch (System.Exception)
            {
                hardwareRenderingSupported = false;
            }
            finally
            {
                // The finally block disposes the probe device on every path, including both early
                // returns.
                DisposeItem(ref device);
            }

            return hardwareRenderingSupported;
        }
        #endregion Static methods


        protected override void HeadlesStateChanged()
        {
        }

        /// <summary>
        /// Calls to this method are compiled out unless DEBUG_LOG_BB_COUNTS is defined.
        /// </summary>
        [Conditional("DEBUG_LOG_BB_COUNTS")]
        private void LogBackBufferCounts(int actionType, string context)
        {
            // Nothing is recorded while no render target is set.
            if (m_renderTarget != null)
            {
                // actionType 0 stores the render target's COM reference count before a present.
                // actionType 1 takes the difference afterwards and resets the stored count to 0.
                // Example: 3 before and 4 after gives a difference of 1.
                int refCountAfter = DirectXUtility.GetRefCountComObject(m_renderTarget);

                if (actionType == 0)
                {
                    // rememeber before state
                    m_renderingEngine_debug_present_preCount = refCountAfter;
                }
                else if (actionType == 1)
                {
                    int diff = refCountAfter - m_renderingEngine_debug_present_preCount;

                    string.Format("Present present={0}", diff);

                    m_renderingEngine_debug_present_preCount = 0; // reset
                }
            }
        }

        /// <summary>
        /// Calls are kept when any one of the three symbols is defined; the body is empty.
        /// </summary>
        [Conditional("DEBUG_VERIFY_RENDERTARGET_VALIDITY")]
        [Conditional("ARCTION_DEBUG")]
        [Conditional("DEBUG")]
        private void VerifyRenderTargetValidity()
        {
        }

        RectangleRD CalculateActiveViewport()
        {
            if (m_immediateContext != null && m_immediateContext.Rasterizer != null)
            {
                // Only the first bound viewport is reported.
                var vs = m_immediateContext.Rasterizer.GetViewports<ViewportDescription>();
                return new RectangleRD(vs[0].X, vs[0].Y, vs[0].Width, vs[0].Height);

            }
            // Without a context or rasterizer, the empty rectangle is returned.
            return Arction.RenderingDefinitions.RectangleRD.Empty;
        }
        public override Arction.RenderingDefinitions.RectangleRD SetViewPort(Arction.RenderingDefinitions.RectangleRD viewPort)
        {
            // The previous viewport is returned so the caller can restore it after drawing.
            RectangleRD prevViewport = CalculateActiveViewport();

            // The rasterizer is set only when the requested viewport differs from the current one,
            // and the depth range is fixed at 0 to 1.
            if (m_immediateContext != null && m_immediateContext.Rasterizer != null && prevViewport != viewPort)
            {
                m_immediateContext.Rasterizer.SetViewport(viewPort.X, viewPort.Y, viewPort.Width, viewPort.Height, 0.0f, 1.0f);
            }

            return prevViewport;

        }

        public void ClearAllTextBuffers()
        {
            // Forced cleanup removes every unpinned cache entry, whatever its age.
            CleanUpCachedTextBuffers(true);
        }

        protected override void TransformDrawData3D(DrawData drawData, ref SharpDX.Matrix transformMatrix)
        {
            // DrawData that is not DrawData11 is left untouched.
            DrawData11 drawData11 = drawData as DrawData11;
            if (drawData11 != null)
            {
                // For each index below VertexCount, the vertex is transformed in whichever array
                // is found first in this order: line, hair line, segment, thick line, point. Only
                // that one array type is changed, and VertexCount must not exceed its length.
                for (int i = 0; i < drawData11.VertexCount; i++)
                {
                    if (drawData11.LineVertices != null)
                    {
                        // The line position is copied into a Vector3 local, transformed and
                        // written back, while NextPosition is transformed in place.
                        Vector3 pos = new SharpDX.Vector3(drawData11.LineVertices[i].Position.X, drawData11.LineVertices[i].Position.Y, drawData11.LineVertices[i].Position.Z);
                        Vector3.Transform(ref pos, ref transformMatrix, out pos);
                        drawData11.LineVertices[i].Position = pos;

                        Vector3.Transform(ref drawData11.LineVertices[i].NextPosition, ref transformMatrix, out drawData11.LineVertices[i].NextPosition);
                    }
                    else if (drawData11.HairLineVertices != null)
                    {
                        Vector3.Transform(ref drawData11.HairLineVertices[i].Position, ref transformMatrix, out drawData11.HairLineVertices[i].Position);
                    }
                    else if (drawData11.SegmentVertices != null)
                    {
                        // Segments and thick lines each carry two endpoints, and both are
                        // transformed.
                        Vector3.Transform(ref drawData11.SegmentVertices[i].StartPosition, ref transformMatrix, out drawData11.SegmentVertices[i].StartPosition);
                        Vector3.Transform(ref drawData11.SegmentVertices[i].EndPosition, ref transformMatrix, out drawData11.SegmentVertices[i].EndPosition);
                    }
                    else if (drawData11.ThickLineVertices != null)
                    {
                        Vector3.Transform(ref drawData11.ThickLineVertices[i].PositionA, ref transformMatrix, out drawData11.ThickLineVertices[i].PositionA);
                        Vector3.Transform(ref drawData11.ThickLineVertices[i].PositionB, ref transformMatrix, out drawData11.ThickLineVertices[i].PositionB);
                    }
                    else if (drawData11.PointVertices != null)
                    {
                        Vector3.Transform(ref drawData11.PointVertices[i].Position, ref transformMatrix, out drawData11.PointVertices[i].Position);
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        CursorVertex[] CreateBasicCursorVertices(PointFloat point, Shape shape, float size, float dotSize, float thickness, int color)
        {
            SharpDX.Vector2[] cursorPoints;
            bool[] posIsBkg;

            // Each cursor builder asks the base class for the shape's point offsets and per-point
            // flags, then Transform moves them to the cursor position and colors them.
            RenderingEngineBase.CreateBasicCursorCommon(size, dotSize, thickness, out cursorPoints, out posIsBkg);

            return Transform(point, shape, cursorPoints, posIsBkg, color);
        }

        CursorVertex[] CreateTailedCursorVertices(PointFloat point, Shape shape, float size, float dotSize, float thickness, int color)
        {
            SharpDX.Vector2[] cursorPoints;
            bool[] posIsBkg;

            // Tailed variant of the same two steps.
            RenderingEngineBase.CreateTailedCursorCommon(size, dotSize, thickness, out cursorPoints, out posIsBkg);

            return Transform(point, shape, cursorPoints, posIsBkg, color);

        }

        CursorVertex[] CreateTailedActiveCursorVertices(PointFloat point, Shape shape, float size, float dotSize, float thickness, int color)
        {
            SharpDX.Vector2[] cursorPoints;
            bool[] posIsBkg;

            // Tailed active variant of the same two steps.
            RenderingEngineBase.CreateTailedActiveCursorCommon(size, dotSize, thickness, out cursorPoints, out posIsBkg);

            return Transform(point, shape, cursorPoints, posIsBkg, color);

        }


        CursorVertex[] CreateBasicActiveCursorVertices(PointFloat point, Shape shape, float size, float dotSize, float thickness, int color)
        {
            SharpDX.Vector2[] cursorPoints;
            bool[] posIsBkg;

            // Basic active variant of the same two steps.
            RenderingEngineBase.CreateBasicActiveCursorCommon(size, dotSize, thickness, out cursorPoints, out posIsBkg);

            return Transform(point, shape, cursorPoints, posIsBkg, color);
        }


        CursorVertex[] CreateHarmonicCursorVertices(PointFloat point, Shape shape, float size, float dotSize, float thickness, int color)
        {
            SharpDX.Vector2[] cursorPoints;
            bool[] posIsBkg;

            // Harmonic variant of the same two steps.
            RenderingEngineBase.CreateHarmonicCursorCommon(size, dotSize, thickness, out cursorPoints, out posIsBkg);

            return Transform(point, shape, cursorPoints, posIsBkg, color);
        }

        CursorVertex[] CreateActiveSidebandCursor(PointFloat point, Shape shape, float size, float dotSize, float thickness, int color)
        {
            SharpDX.Vector2[] cursorPoints;
            bool[] posIsBkg;

            // Active sideband variant of the same two steps.
            RenderingEngineBase.CreateActiveSidebandCursorCommon(size, dotSize, thickness, out cursorPoints, out posIsBkg);

            return Transform(point, shape, cursorPoints, posIsBkg, color);
        }
        CursorVertex[] CreateSidebandCursor(PointFloat point, Shape shape, float size, float dotSize, float thickness, int color)
        {
            SharpDX.Vector2[] cursorPoints;
            bool[] posIsBkg;

            // Sideband variant of the same two steps.
            RenderingEngineBase.CreateSidebandCursorCommon(size, dotSize, thickness, out cursorPoints, out posIsBkg);

            return Transform(point, shape, cursorPoints, posIsBkg, color);
        }


        private static CursorVertex[] Transform(PointFloat point, Shape shape, SharpDX.Vector2[] cursorPoints, bool[] posIsBkg, int color)
        {
            // Makes one vertex per cursor point, offset by point. Example: point (100, 50) with
            // offset (-3, 0) gives a vertex at (97, 50). posIsBkg must be at least as long as
            // cursorPoints.
            int count = cursorPoints.Length;
            int colorMain = color;

            CursorVertex[] vertex = new CursorVertex[count];
            int pos = 0;

            for (int i = 0; i < count; i++)
            {
                float x = point.X + cursorPoints[i].X;
                float y = point.Y + cursorPoints[i].Y;

                vertex[pos].X = x;
                vertex[pos].Y = y;
                // Points flagged true take the given color; all others get c_nTransparentColor.
                vertex[pos].Col = posIsBkg[i] ? colorMain : c_nTransparentColor;
                pos++;
            }
            return vertex;
        }

        private void CreateTextResources()
        {
            // Stopping the old timer and unsubscribing first keeps repeated calls from stacking
            // Tick handlers or leaving a second timer running.
            if (m_textCacheTimer != null)
            {
                m_textCacheTimer.Stop();
                m_textCacheTimer.Tick -= TextCacheTimer_Tick;
            }

            // The timer ticks every 300 ms on the render dispatcher; its Tick handler has an empty
            // body.
            m_textCacheTimer = new DispatcherTimer(DispatcherPriority.Normal, RenderDispatcher);
            m_textCacheTimer.Tick += TextCacheTimer_Tick;
            m_textCacheTimer.Interval = TimeSpan.FromMilliseconds(300);
            m_textCacheTimer.Start();

            // Border addressing with a transparent black border makes samples outside the glyph
            // texture read as zero. Point filtering with LOD fixed at 0 reads single texels from
            // the one mip level.
            SamplerStateDescription samplerDescription = new SamplerStateDescription()
            {
                AddressU = TextureAddressMode.Border,
                AddressV = TextureAddressMode.Border,
                AddressW = TextureAddressMode.Border,
                BorderColor = new RawColor4(0f, 0f, 0f, 0f),
                ComparisonFunction = Comparison.Never,
                Filter = Filter.MinMagMipPoint,
                MaximumAnisotropy = 1,
                MaximumLod = 0f,
                MinimumLod = 0f,
                MipLodBias = 0f
            };
            m_textSamplerState = new SamplerState(m_device, samplerDescription);

            // 16 bytes is the smallest constant buffer Direct3D 11 accepts, since sizes must be
            // multiples of 16. Dynamic usage with CPU write lets the buffer be refilled by
            // mapping.
            int constantBufferSize = 16;
            m_textConstantBuffer = new SharpDX.Direct3D11.Buffer(m_device, constantBufferSize, ResourceUsage.Dynamic, BindFlags.ConstantBuffer, CpuAccessFlags.Write, ResourceOptionFlags.None, 0);

            // The shader source, entry point and profile come from string resources. A compile
            // error throws with the compiler message and result code.
            CompilationResult compilationResult = CompileShader(StringResources.Get(27395), StringResources.Get(27444), StringResources.Get(27448));
            if (compilationResult.HasErrors)
            {
                throw new Exception(StringResources.Get(27427) + compilationResult.Message + StringResources.Get(27383) + compilationResult.ResultCode.ToString() + StringResources.Get(27384));
            }

            // The compilation result is disposed only after its bytecode has created the shader.
            m_textPixelShader = new PixelShader(m_device, compilationResult.Bytecode);
            m_textPixelShader.DebugName = StringResources.Get(27444);
            DisposeItem(ref compilationResult);

            // The render mode is derived now so it matches the current text and quality settings
            // before any text is drawn.
            UpdateTextRenderMode();

            // Four vertices make up one text quad.
            m_textQuadVertices = new TextQuadVertex[4];

            // The view description is for a single-mip Texture2D in A8_UNorm, a format that holds
            // only an alpha channel.
            m_textResourceViewDescription = new ShaderResourceViewDescription();
            m_textResourceViewDescription.Buffer.ElementCount = 1;
            m_textResourceViewDescription.Buffer.ElementOffset = 0;
            m_textResourceViewDescription.Buffer.ElementWidth = 1;
            m_textResourceViewDescription.Format = SharpDX.DXGI.Format.A8_UNorm;
            m_textResourceViewDescription.Buffer.FirstElement = 0;
            m_textResourceViewDescription.Dimension = SharpDX.Direct3D.ShaderResourceViewDimension.Texture2D;
            m_textResourceViewDescription.Texture2D.MipLevels = 1;
            m_textResourceViewDescription.Texture2D.MostDetailedMip = 0;

            // Color blends as ordinary source-over: src * a + dst * (1 - a). For alpha, the
            // Maximum operation keeps the larger of source and destination alpha, and the One
            // factors leave both unscaled, so 0.4 drawn over 0.7 leaves 0.7. The description is
            // only stored in a field here.
            m_textBlendStateDescription = new BlendStateDescription();
            m_textBlendStateDescription.AlphaToCoverageEnable = false;
            m_textBlendStateDescription.IndependentBlendEnable = true;
            m_textBlendStateDescription.RenderTarget[0].IsBlendEnabled = true;
            m_textBlendStateDescription.RenderTarget[0].SourceBlend = BlendOption.SourceAlpha;
            m_textBlendStateDescription.RenderTarget[0].DestinationBlend = BlendOption.InverseSourceAlpha;
            m_textBlendStateDescription.RenderTarget[0].BlendOperation = BlendOperation.Add;
            m_textBlendStateDescription.RenderTarget[0].SourceAlphaBlend = BlendOption.One;
            m_textBlendStateDescription.RenderTarget[0].DestinationAlphaBlend = BlendOption.One;
            m_textBlendStateDescription.RenderTarget[0].AlphaBlendOperation = BlendOperation.Maximum;
            m_textBlendStateDescription.RenderTarget[0].RenderTargetWriteMask = ColorWriteMaskFlags.All;
        }

        private void TextCacheTimer_Tick(object sender, EventArgs e)
        {
        }

        private void DisposeTextResources()
        {
            if (m_textCacheTimer != null)
            {
                // The timer is stopped first so no Tick runs while resources are being released.
                m_textCacheTimer.Stop();
                m_textCacheTimer.Tick -= TextCacheTimer_Tick;
                m_textCacheTimer = null;
            }

            // Cache entries are released before the brushes, the text formats and the Direct3D
            // objects.
            CleanUpCachedTextBuffers(true);

            DisposeItem(ref m_textBrush);
            DisposeItem(ref m_textBackgroundBrush);

            ClearTextFormats();

            DisposeItem(ref m_textBlendState);
            DisposeItem(ref m_textPixelShader);
            DisposeItem(ref m_textSamplerState);
            DisposeItem(ref m_textConstantBuffer);
        }

        private void DisposeTextBrush()
        {
            DisposeItem(ref m_textBrush);
        }

        private void InitializeTextBrush()
        {
            if (m_textRenderTarget != null)
            {
                // When a text render target exists, it takes the antialias mode for the current
                // quality and the text DPI.
                m_textRenderTarget.TextAntialiasMode = DirectXUtility.ToTextAntialiasMode(m_fontsQuality);
                m_textRenderTarget.DotsPerInch = m_sizeTextDPI;
            }

            // Calling this while a brush already exists throws, so DisposeTextBrush must run
            // first. The new brush passes 255 for all four channels.
            if (m_textBrush != null)
            {
                throw new Exception(StringResources.Get(27366));
            }

            m_textBrush = CreateSolidColorBrush(255, 255, 255, 255);
        }

        private bool CustomLock(ref SpinLock spinLock, int retryCount = 5)
        {
            bool lockWasTaken = false;
            // The loop makes retryCount + 1 attempts, each waiting up to 1 ms, so the default of 5
            // gives six tries. Exceptions from TryEnter are swallowed and count as a failed
            // attempt. The method returns false if no attempt succeeded, and the caller must then
            // not call CustomUnlock.
            for (; 0 <= retryCount; retryCount--)
            {
                try
                {
                    spinLock.TryEnter(1, ref lockWasTaken);
                    if (lockWasTaken)
                    {
                        return lockWasTaken;
                    }
                }
                catch
                {
                }
            }
            return lockWasTaken;
        }

        private void CustomUnlock(ref SpinLock spinLock)
        {
            // Exit must only follow a successful CustomLock on the same lock.
            spinLock.Exit();
        }

        private void CleanUpCachedTextBuffers(bool force = false)
        {
            if (m_cachedTextBuffers == null)
            {
                return;
            }

            // If the lock can't be taken within the retries, this cleanup pass is skipped without
            // notice and entries wait for a later call.
            if (CustomLock(ref m_cachedTextBuffersLock, 5))
            {
                // Keys are gathered first because removing from the dictionary while enumerating
                // it throws.
                List<TextCacheKey> keysForRemove = new List<TextCacheKey>();
                foreach (KeyValuePair<TextCacheKey, TextBufferCache> entry in m_cachedTextBuffers)
                {
                    // Pinned entries survive even forced cleanup.
                    if (entry.Value.IsPinned)
                    {
                        continue;
                    }

                    // Without force, an entry is kept while its age in frames is within the limit.
                    // Example with frame 100 and a limit of 10: Visited 95 gives age 5 and stays,
                    // while Visited 80 gives age 20 and is removed.
                    if (!force && m_uiFrameCount - entry.Value.Visited <= m_maxUnvisitedCacheLifeInFrames)
                    {
                        continue;
                    }

                    keysForRemove.Add(entry.Key);
                }

                foreach (TextCacheKey key in keysForRemove)
                {
                    TextBufferCache tb;
                    if (m_cachedTextBuffers.TryGetValue(key, out tb))
                    {
                        // The entry leaves the dictionary before its resources are disposed.
                        m_cachedTextBuffers.Remove(key);
                        ClearCachedTextLayoutImage(ref tb);
                    }
                }
                keysForRemove.Clear();

                CustomUnlock(ref m_cachedTextBuffersLock);
            }
        }

        static void ClearCachedTextLayoutImage(ref TextBufferCache textBufferCache)
        {
            //Here: The cached data is owned and thus released here.

            if (textBufferCache.ImageData != null)
            {
                textBufferCache.ImageData.Dispose();
                if (!textBufferCache.ImageData.IsDisposed)
                {
                    textBufferCache.ImageData.Dispose();
                }
                textBufferCache.ImageData = null;
            }

            if (textBufferCache.m_resultBitmap != null)
            {
                textBufferCache.m_resultBitmap.Dispose();
                textBufferCache.m_resultBitmap = null;
            }

            // The layout is disposed without a null check, so every cache entry passed here must
            // hold a layout.
            textBufferCache.m_textLayout.Dispose();
            textBufferCache.m_textLayout = null;

            // Because the parameter is by ref, this also clears the caller's variable.
            textBufferCache = null;
        }

        private void ClearTextFormats()
        {
            // Waits at most m_textFormatsLockTimeout for the lock on the dictionary itself, and
            // throws if it can't be had instead of blocking indefinitely.
            if (!Monitor.TryEnter(m_textFormats, m_textFormatsLockTimeout))
            {
                throw new Exception(StringResources.Get(27291));
            }

            try
            {
                // Every cached format is disposed before the dictionary is emptied. The finally
                // block releases the monitor even if a Dispose throws.
                foreach (SharpDX.DirectWrite.TextFormat textFormat in m_textFormats.Values)
                {
                    textFormat.Dispose();
                }
                m_textFormats.Clear();
            }
            finally
            {
                Monitor.Exit(m_textFormats);
            }
        }

        private void UpdateTextRenderMode()
        {
            // Disabled text overrides any quality setting.
            if (!m_textRenderingEnabled)
            {
                m_textRenderMode = TextRenderMode.Disabled;
                return;
            }

            if (m_fontsQuality == FontsRenderingQuality.High)
            {
                // When high quality isn't supported, the stored quality is lowered to Normal too,
                // so later reads of m_fontsQuality see Normal.
                if (!m_highQualityTextSupported)
                {
                    m_fontsQuality = FontsRenderingQuality.Normal;
                    m_textRenderMode = TextRenderMode.Standard;
                    return;
                }

                m_textRenderMode = TextRenderMode.HighQuality;
                return;
            }

            m_textRenderMode = TextRenderMode.Standard;
        }

        public SharpDX.DirectWrite.TextLayout GetLayout(string text, SharedFont font, float fMaxWidth = 0f, float fMaxHeight = 0f)
        {
            // Uses Near alignment with the cache lookup turned on.
            return GetLayout(text, font, Alignment.Near, Alignment.Near, fMaxWidth, fMaxHeight, true);
        }

        internal SharpDX.DirectWrite.TextLayout GetLayout(TextCacheKey key, bool search = true)
        {
            // Looks up or rebuilds a layout for a cache key's text and font, with centered
            // alignment.
            return GetLayout(key.Text, key.Font, Alignment.Center, Alignment.Center, 0f, 0f, search);
        }

        public SharpDX.DirectWrite.TextLayout GetLayout(string text, SharedFont font, Alignment hLayout, Alignment vLayout, float fMaxWidth = 0f, float fMaxHeight = 0f, bool search = true)
        {
            if (search)
            {
                // In the cache path, the lookup key fixes Near alignment, zero rotation, Azure
                // color and the current quality. The hLayout, vLayout, fMaxWidth and fMaxHeight
                // arguments play no part.
                TextBufferCache cache = GetCachedTextBuffer(new TextCacheKey()
                {
                    Text = text,
                    HorizontalAlignment = Alignment.Near,
                    VerticalAlignment = Alignment.Near,
                    Rotation = 0d,
                    Color = ColorRD.Azure,
                    Font = font,
                    FontsQuality = m_fontsQuality
                });

                // AddRef gives the caller its own COM reference, so disposing the returned layout
                // releases that reference while the cache entry keeps its own. The entry is then
                // unpinned so cleanup can evict it once it ages.
                System.Runtime.InteropServices.Marshal.AddRef(cache.m_textLayout.NativePointer);
                cache.IsPinned = false;
                return cache.m_textLayout;
            }

            // Without search, a new layout is built and owned by the caller. The range spans the
            // whole text, so underline and strikethrough apply to every character.
            SharpDX.DirectWrite.TextRange range = new SharpDX.DirectWrite.TextRange(0, text.Length);
            SharpDX.DirectWrite.TextFormat textFormat = GetTextFormat(font, hLayout, vLayout);
            SharpDX.DirectWrite.TextLayout textLayout = new SharpDX.DirectWrite.TextLayout(m_directWriteFactory, text, textFormat, fMaxWidth, fMaxHeight);

            if (font.Underline)
            {
                textLayout.SetUnderline(true, range);
            }

            if (font.Strikeout)
            {
                textLayout.SetStrikethrough(true, range);
            }

            return textLayout;
        }
    }
}
