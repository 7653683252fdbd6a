/*
 * Fills Direct3D 11 dynamic vertex buffers from chart data on the CPU and issues the draw calls
 * for multi-series line plots and rectangle series. For line plots,
 * InternalUpdateScatterSeriesDrawData lays out one region per series in a shared buffer and sizes
 * that buffer. InternalUpdateScatterDataChannels then maps the buffer once and lets a per-source
 * writer fill each region, and RenderMultiSeriesDrawData later draws each region from its own
 * start vertex. Pipeline state is switched through cached fields such as m_pVertexShaderOld, so a
 * device call is made only when the wanted object differs from the cached one. Every map and unmap
 * on the device context happens under a lock on that context; in the instance methods the copying
 * between them runs outside that lock.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;

#pragma warning disable IDE0044 // Add readonly modifier
#pragma warning disable IDE0018 // Inline variable declaration
#pragma warning disable IDE0039 // Use local function
#pragma warning disable IDE0060 // Remove unused parameter
#pragma warning disable IDE1006 // Naming Styles
#pragma warning disable CA1062 // Validate arguments of public methods
#pragma warning disable IDE0057 // Use range operator

namespace Arction.RenderingEngine11
{
    #region -  R E  -
    public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
    {
        #region UpdateCpuWritableBuffer

        /// <summary>
        /// Update CPU writable GPU buffer with data from 'DrawDataFloatArray' instance
        /// </summary>
        /// <param name="drawData"></param>
        /// <returns>Returns isDataOverwrittenCirculatory</returns>
        internal unsafe bool UpdateCpuWritableBuffer(DrawDataFloatArray drawData)
        {
            // Set true only when m_isDataChanged forces a full rewrite from offset zero; it also
            // selects WriteDiscard below and is returned so the caller knows the earlier buffer
            // contents are gone.
            bool isDataOverwrittenCirculatory = false;
            // A change restarts writing at the first float, so the copy below begins at the mapped
            // pointer instead of appending after earlier data.
            if (drawData.m_isDataChanged)
                drawData.m_iWriteVertexDataIndex = 0;

            int sizeOfVertex = drawData.m_iSizeOfVertex;
            // The stride is one float: sizeOfVertex and m_iVertexCountMax count floats, and the
            // byte size of the buffer is this stride times the float count.
            int iStride = sizeof(float);

            // A buffer is created on first use and replaced only when it cannot hold sizeOfVertex
            // floats; any smaller need keeps the existing buffer.
            if (drawData.m_vertexBuffer == null || drawData.m_iVertexCountMax < sizeOfVertex)
            {
                const int EXTRA_DATA = 1000;
                // Room for 1000 floats beyond the current need lets small growth reuse the buffer.
                // Example: sizeOfVertex 5000 gives 6000 floats, so bufferSize is 24000 bytes.
                int vertexCountMax = sizeOfVertex + EXTRA_DATA;
                int bufferSize = iStride * vertexCountMax;

                var bufferDescription = new BufferDescription
                {
                    BindFlags = BindFlags.VertexBuffer,
                    CpuAccessFlags = CpuAccessFlags.Write,
                    OptionFlags = ResourceOptionFlags.None,
                    Usage = ResourceUsage.Dynamic
                };
                // The old buffer is disposed before the reference is replaced, which releases its
                // GPU memory.
                drawData.m_vertexBuffer?.Dispose();
                drawData.m_vertexBuffer = m_resourceFactory.InternalCreateBuffer(bufferDescription, bufferSize, iStride, false);
                drawData.m_iVertexCountMax = vertexCountMax;

                // A fresh buffer holds nothing yet, so the data must be written in full even if
                // the caller had not marked a change.
                drawData.m_isDataChanged = true;
            }

            if (drawData.m_isDataChanged)
            {
                // A full rewrite starts reading the array list at m_iWriteOffsetIndex.
                // SetMaxCircularWriteIndexFromVertexCount must run before the copy loop, because
                // that loop wraps at m_iMaxCircularWriteIndex.
                drawData.m_iCircularIndexPos = drawData.m_iWriteOffsetIndex;
                drawData.SetMaxCircularWriteIndexFromVertexCount();
                drawData.m_isNewBufferContentData = true;
                drawData.m_iWriteVertexDataIndex = 0;

                isDataOverwrittenCirculatory = true;
            }

            // Nothing is mapped when there is no source list or no pending content. If the list is
            // null after a change, m_isDataChanged stays set, so the next call tries the full
            // rewrite again.
            if (drawData.m_pdaDataAsFloatArrayArray == null || !drawData.m_isNewBufferContentData)
                return isDataOverwrittenCirculatory;
            // Both flags are cleared before the copy, so a later call without new changes returns
            // early and writes nothing.
            drawData.m_isDataChanged = false;
            drawData.m_isNewBufferContentData = false;

            // WriteDiscard hands out fresh memory for a full rewrite. WriteNoOverwrite keeps the
            // existing contents, so new floats are appended at m_iWriteVertexDataIndex.
            MapMode mapMode = isDataOverwrittenCirculatory ? MapMode.WriteDiscard : MapMode.WriteNoOverwrite;
            DataBox mapSource;
            lock (m_pDeviceContext)
            {
                mapSource = m_pDeviceContext.MapSubresource(drawData.m_vertexBuffer.Buffer, 0, mapMode, MapFlags.None);
            }

            // This is the byte offset of the first float to write. After a full rewrite the index
            // was reset to zero, so writing starts at the mapped pointer.
            long lBufferOffset = drawData.m_iWriteVertexDataIndex * iStride;
            int iCircularIndex = drawData.m_iCircularIndexPos;
            int iMaxIndex = drawData.m_iMaxCircularWriteIndex;


            IntPtr ptrBuffer = new IntPtr(mapSource.DataPointer.ToInt64() + lBufferOffset);
            float* pfBuffer = (float*)ptrBuffer.ToPointer();

            // Arrays are taken in circular order across the render window. Null slots are skipped.
            for (int arrayIndex = 0; arrayIndex < drawData.m_iRenderWindowSize; arrayIndex++)
            {
                float[] dataAsFloatArray = drawData.m_pdaDataAsFloatArrayArray[iCircularIndex];
                if (dataAsFloatArray != null)
                {
                    // This is the length modulo four. The copy runs in blocks of four floats and
                    // then finishes the tail one float at a time. Example: a length of 10 gives a
                    // remainder of 2 and a block limit of 8, so two blocks and then two single
                    // floats are written.
                    int arrayLimit = dataAsFloatArray.Length & 0x3;
                    int arrayIterationLimit = dataAsFloatArray.Length - arrayLimit;

                    int floatArrayIndex = 0;
                    for (; floatArrayIndex < arrayIterationLimit; floatArrayIndex += 4)
                    {
                        *pfBuffer++ = dataAsFloatArray[floatArrayIndex];
                        *pfBuffer++ = dataAsFloatArray[floatArrayIndex + 1];
                        *pfBuffer++ = dataAsFloatArray[floatArrayIndex + 2];
                        *pfBuffer++ = dataAsFloatArray[floatArrayIndex + 3];
                    }
                    // Copies the zero to three floats left after the blocks; floatArrayIndex
                    // already stands at arrayIterationLimit.
                    for (int t = 0; t < arrayLimit; t++)
                        *pfBuffer++ = dataAsFloatArray[floatArrayIndex++];

                    // The index advances by the floats written, so a later WriteNoOverwrite append
                    // starts right after this data. Null slots add nothing, so the arrays are
                    // packed without gaps.
                    drawData.m_iWriteVertexDataIndex += dataAsFloatArray.Length;
                }

                //Advance to next float array index.
                iCircularIndex++;
                // Wraps the slot index to zero at m_iMaxCircularWriteIndex. Example: starting at
                // slot 8 with a limit of 10, the loop reads slots 8, 9, 0, 1 and so on for
                // m_iRenderWindowSize steps.
                if (iMaxIndex <= iCircularIndex)
                {
                    iCircularIndex = 0;
                }
            }

            lock (m_pDeviceContext)
            {
                // Unmapping hands the written data to the GPU; pfBuffer must not be used after
                // this point.
                m_pDeviceContext.UnmapSubresource(drawData.m_vertexBuffer.Buffer, 0);
            }

            return isDataOverwrittenCirculatory;
        }

        #endregion

        #region SCATTER AND CONTOUR -  SETUP AND REFRESH  -
        /// <summary>
        /// Decides where each series sits in one shared vertex buffer and makes sure the buffer is
        /// large enough. It returns null when dd holds another kind of draw data or when properties
        /// is null. A null dd gets a new DrawDataScatter written back through the ref. The
        /// sizeOfVertex argument is overwritten per series from the chosen data source.
        /// </summary>
        DrawDataScatter InternalUpdateScatterSeriesDrawData(ref DrawData dd, double[][,] aaDataResampled, float[][][] aaaBlockDataFloat,
            double[][][,] aaaBlockDataCorners, int sizeOfVertex, MultiSeriesCommonProperties properties)
        {
            DrawDataScatter DDScatter = dd as DrawDataScatter;
            if (dd != null && DDScatter == null || properties == null) return null;
            if (DDScatter == null)
            {
                DDScatter = new DrawDataScatter(this);
                dd = DDScatter;
            }

            // There is one region per entry of properties.Color, and the per-series arrays in
            // properties are indexed by the same t.
            int iCount = properties.Color.Length;
            // This is the running total in bytes of the regions laid out so far. It becomes the
            // start of the next region and, at the end, the needed buffer size.
            int sizeOfVertex_big = 0;
            for (int t = 0; t < iCount; t++)
            {
                // With no data source at all, each series is marked as having no region: start -1
                // and space 0.
                if (aaDataResampled == null && aaaBlockDataFloat == null && aaaBlockDataCorners == null)
                {
                    properties.VbStartIndex[t] = -1;
                    properties.VbSpace[t] = 0;
                    continue;
                }

                // Resampled and corner data use x,y vertices of two floats. Resampled size is also
                // doubled, because each row yields two vertices.
                int iOneMultiplier = 2;
                properties.IsSingleFloat[t] = false;

                // The default size for block and corner data is the series point count.
                int size = properties.PointCount[t];// lengthPoints;
                if (aaDataResampled != null && aaDataResampled[t] != null)
                {
                    int len0 = aaDataResampled[t].GetLength(0);
                    size = Tools.CalculateCountBetweenIndexes(properties.AllStartIndex[t], properties.NewEndIndex[t], len0) * iOneMultiplier;
                }
                else if (aaaBlockDataFloat != null && aaaBlockDataFloat[t] != null)
                {
                    iOneMultiplier = 1;
                    properties.IsSingleFloat[t] = true;
                }
                else if (aaaBlockDataCorners == null || aaaBlockDataCorners[t] == null)
                    continue;

                // A series with no source of its own is skipped and keeps its previous start and
                // space values. sizeOfVertex is 8 bytes for x,y vertices and 4 bytes for single
                // floats.
                sizeOfVertex = sizeof(float) * iOneMultiplier;

                // The start is expressed in vertices of this series' own size and rounded down to
                // an even number, because the renderer passes it as the start vertex for a stride
                // equal to sizeOfVertex. Example: after a 10000-byte region, an x,y series starts
                // at 10000 / 8 = 1250.
                properties.VbStartIndex[t] = sizeOfVertex_big / sizeOfVertex & ~1;
                // The region holds at least one vertex per pixel of back-buffer width, or the data
                // size if that is larger, plus a 25 % margin rounded down to even bytes. Example:
                // width 1000 and 8-byte vertices give 8000 bytes. A size of 600 vertices needs
                // only 4800, so 8000 stays, and VbSpace becomes 8000 + 2000 = 10000.
                int iWindowSize = m_iBackBufferW * sizeOfVertex;
                if (iWindowSize < size * sizeOfVertex) iWindowSize = size * sizeOfVertex;
                properties.VbSpace[t] = (iWindowSize + (iWindowSize >> 2)) & ~1;
                sizeOfVertex_big += properties.VbSpace[t];
            }

            // The buffer is rebuilt when it is missing, uninitialized, too small, or more than
            // twice the needed size. Between half and full capacity the existing buffer is kept,
            // so small changes in need cause no reallocation.
            if (DDScatter.m_pVertexBuffer == null || !DDScatter.m_pVertexBuffer.m_isInitialized || DDScatter.m_pVertexBuffer.m_iSizeOfBuffer < sizeOfVertex_big ||
                sizeOfVertex_big < DDScatter.m_pVertexBuffer.m_iSizeOfBuffer / 2)
            {
                //Growth 25 %
                int growth = sizeOfVertex_big >> 2;
                // Adds 25 % headroom and a floor of MIN_VERTEX_COUNT per series. Example: a need
                // of 10000 bytes becomes 12500 unless that floor is larger.
                sizeOfVertex_big += growth;
                if (sizeOfVertex_big < MIN_VERTEX_COUNT * iCount)
                    sizeOfVertex_big = MIN_VERTEX_COUNT * iCount;

                var bufferDescription = new BufferDescription
                {
                    BindFlags = BindFlags.VertexBuffer,
                    CpuAccessFlags = CpuAccessFlags.Write,
                    OptionFlags = ResourceOptionFlags.None,
                    Usage = ResourceUsage.Dynamic
                };
                DDScatter.m_pVertexBuffer?.Dispose();
                // The size is in bytes and the element size is 8, one x,y vertex. m_requireUpdate
                // marks that the new buffer holds no data yet.
                DDScatter.m_pVertexBuffer = m_resourceFactory.InternalCreateBuffer(bufferDescription, sizeOfVertex_big, 8, false);
                DDScatter.m_requireUpdate = true;
            }

            return DDScatter;
        }
        /// <summary>
        /// Binds the series buffer to input slot 0, using the buffer's own vertex size as the
        /// stride.
        /// </summary>
        void InternalRefreshScatterSeriesDrawData(DrawDataScatter DDScatter, MultiSeriesCommonProperties properties)
        {
            if (DDScatter == null || DDScatter.m_pVertexBuffer == null) return;
            m_pDeviceContext.InputAssembler.SetVertexBuffers(0,
                new VertexBufferBinding(DDScatter.m_pVertexBuffer.Buffer, DDScatter.m_pVertexBuffer.VertexSize, 0));
        }
        /// <summary>
        /// Entry point for line plot data: layout and sizing come first, then one mapped fill of
        /// all regions. When the layout step returns null, dd is set to null through the ref and
        /// nothing is written.
        /// </summary>
        public override void UpdateMultiSeriesDrawData(ref DrawData dd, double[][,] aaDataResampled, float[][][] aaaBlockDataFloat, double[][][,] aaaBlockDataDouble,
            MultiSeriesCommonProperties properties)
        {
            DrawDataScatter DDScatter = InternalUpdateScatterSeriesDrawData(ref dd, aaDataResampled, aaaBlockDataFloat, aaaBlockDataDouble, 2 * 4, properties);
            dd = DDScatter;
            if (DDScatter == null) return;

            InternalUpdateScatterDataChannels(DDScatter, aaDataResampled, aaaBlockDataFloat, aaaBlockDataDouble, properties);
        }

        /// <summary>
        /// Maps the shared buffer once with WriteDiscard, so every series region must be rewritten
        /// in this call; old contents are not kept. Each series takes the first non-null source in
        /// the order resampled, block float, corner data. A series with none is left untouched,
        /// including its VbDataCount.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal unsafe void InternalUpdateScatterDataChannels(DrawDataScatter DDScatter, double[][,] aaDataResampled, float[][][] aaaBlockDataFloat,
            double[][][,] aaaBlockDataCorners, MultiSeriesCommonProperties properties)
        {
            DataBox mapSource;
            lock (m_pDeviceContext)
            {
                mapSource = m_pDeviceContext.MapSubresource(DDScatter.m_pVertexBuffer.Buffer, 0, MapMode.WriteDiscard, MapFlags.None);
            }
            DDScatter.m_requireUpdate = false;
            properties.RequireRefresh = false;
            IntPtr ptrMappedPoints = mapSource.DataPointer;

            float* fptr = (float*)ptrMappedPoints.ToPointer();

            int numberOfBuffers = properties.Color.Length;
            // Parallel filling relies on the regions laid out by
            // InternalUpdateScatterSeriesDrawData being disjoint. Each writer gets its own pointer
            // and its own index i into the properties arrays.
            if (properties.Multithreading)
            {
                Parallel.For(0, numberOfBuffers, i =>
                {
                    // For x,y sources the start vertex is multiplied by two floats; for
                    // single-float sources it is used as is. This matches the vertex sizes used in
                    // the layout.
                    if (aaDataResampled != null && aaDataResampled[i] != null)
                        Setup2DDataBin(aaDataResampled[i], properties, i, fptr + properties.VbStartIndex[i] * 2);
                    else if (aaaBlockDataFloat != null && aaaBlockDataFloat[i] != null)
                        SetupBLDataBin(aaaBlockDataFloat[i], properties, i, fptr + properties.VbStartIndex[i]);
                    else if (aaaBlockDataCorners != null && aaaBlockDataCorners[i] != null)
                        Setup2DDataBg(aaaBlockDataCorners[i], properties, i, fptr + properties.VbStartIndex[i] * 2);
                });
            }
            else
            {
                for (int i = 0; i < numberOfBuffers; i++)
                {
                    if (aaDataResampled != null && aaDataResampled[i] != null)
                        Setup2DDataBin(aaDataResampled[i], properties, i, fptr + properties.VbStartIndex[i] * 2);
                    else if (aaaBlockDataFloat != null && aaaBlockDataFloat[i] != null)
                        SetupBLDataBin(aaaBlockDataFloat[i], properties, i, fptr + properties.VbStartIndex[i]);
                    else if (aaaBlockDataCorners != null && aaaBlockDataCorners[i] != null)
                        Setup2DDataBg(aaaBlockDataCorners[i], properties, i, fptr + properties.VbStartIndex[i] * 2);
                }
            }

            lock (m_pDeviceContext)
            {
                // Unmapping comes after all writers finish. In the parallel branch, Parallel.For
                // returns only after every iteration completes, so no writer still uses fptr.
                m_pDeviceContext.UnmapSubresource(DDScatter.m_pVertexBuffer.Buffer, 0);
            }
        }

        /// <summary>
        /// Writes rows from AllStartIndex through NewEndIndex inclusive, wrapping to row 0 at the
        /// end of the array. Each row gives two vertices: columns 0 and 1, then columns 2 and 3.
        /// Example: with 100 rows, start 98 and end 1, rows 98, 99, 0 and 1 are written.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static unsafe void Setup2DDataBin(double[,] scatter, MultiSeriesCommonProperties msgls, int i, float* fptr)
        {
            if (scatter == null)
            {
                msgls.VbDataCount[i] = 0;
                return;
            }
            int len0 = scatter.GetLength(0);
            int j_start = msgls.AllStartIndex[i];
            int j_end = msgls.NewEndIndex[i];
            // The count is two vertices per row between the start and end indexes.
            msgls.VbDataCount[i] = Tools.CalculateCountBetweenIndexes(j_start, j_end, len0) * 2;

            // X is stored relative to the first written row's x, and Y relative to the axis
            // minimum, both scaled by AxisFactor, so the first x becomes 0. Subtracting in double
            // before the float cast keeps small differences that large values would lose in float.
            double fX0 = scatter[j_start, 0];
            double fXFactor = msgls.AxisFactor[i, 0];
            double fY0 = msgls.AxisMin[i, 1];
            double fYFactor = msgls.AxisFactor[i, 1];

            *fptr++ = (float)((scatter[j_start, 0] - fX0) * fXFactor);
            *fptr++ = (float)((scatter[j_start, 1] - fY0) * fYFactor);
            *fptr++ = (float)((scatter[j_start, 2] - fX0) * fXFactor);
            *fptr++ = (float)((scatter[j_start, 3] - fY0) * fYFactor);
            // The start row is written before the loop, so a start equal to the end still writes
            // one row.
            while (j_start != j_end)
            {
                j_start++;
                if (j_start == len0) j_start = 0;
                *fptr++ = (float)((scatter[j_start, 0] - fX0) * fXFactor);
                *fptr++ = (float)((scatter[j_start, 1] - fY0) * fYFactor);
                *fptr++ = (float)((scatter[j_start, 2] - fX0) * fXFactor);
                *fptr++ = (float)((scatter[j_start, 3] - fY0) * fYFactor);
            }
        }

        /// <summary>
        /// Writes a ring of point blocks. The first block is written from point RenderIndex to its
        /// end, then each following block in full up to block NewEndIndex, wrapping to block 0.
        /// VbDataCount counts two per point written. Example: a first block of 100 points with
        /// RenderIndex 40 gives 120, and a following 50-point block raises it to 220.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static unsafe void Setup2DDataBg(double[][,] scatter, MultiSeriesCommonProperties msgls, int i, float* fptr)
        {
            // With a point count below one, nothing is written and the count is set to zero.
            if (scatter == null || msgls.PointCount[i] < 1)
            {
                msgls.VbDataCount[i] = 0;
                return;
            }
            int j = msgls.AllStartIndex[i];
            int j_end = msgls.NewEndIndex[i];
            int iCurPt = msgls.RenderIndex[i];
            // The origin is the x of the first point written, so scaled x values start at 0.
            double fX0 = scatter[j][iCurPt, 0];
            double fXFactor = msgls.AxisFactor[i, 0];
            double fY0 = msgls.AxisMin[i, 1];
            double fYFactor = msgls.AxisFactor[i, 1];

            int ptCount = scatter[j].GetLength(0);
            for (int k = iCurPt; k < ptCount; k++)
            {
                *fptr++ = (float)((scatter[j][k, 0] - fX0) * fXFactor);
                *fptr++ = (float)((scatter[j][k, 1] - fY0) * fYFactor);
            }

            int renderCount = (ptCount - iCurPt) * 2;
            int seriesCount = scatter.GetLength(0);
            while (j != j_end)
            {
                j++;
                if (j == seriesCount) j = 0;
                ptCount = scatter[j].GetLength(0);
                for (int k = 0; k < ptCount; k++)
                {
                    *fptr++ = (float)((scatter[j][k, 0] - fX0) * fXFactor);
                    *fptr++ = (float)((scatter[j][k, 1] - fY0) * fYFactor);
                }
                renderCount += ptCount * 2;
            }
            msgls.VbDataCount[i] = renderCount;
        }

        /// <summary>
        /// Walks blocks the same way, but for single-float data. Floats are copied unchanged with
        /// no axis scaling, and VbDataCount counts the floats written. Example: a first block of
        /// 100 floats read from RenderIndex 40 adds 60, and a following 50-float block adds 50,
        /// giving 110.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static unsafe void SetupBLDataBin(float[][] scatter, MultiSeriesCommonProperties msgls, int i, float* fptr)
        {
            if (scatter == null || msgls.PointCount[i] < 1)
            {
                msgls.VbDataCount[i] = 0;
                return;
            }
            int j = msgls.AllStartIndex[i];
            int j_end = msgls.NewEndIndex[i];
            int renderCount = 0;

            int ptCount = scatter[j].Length;
            for (int k = msgls.RenderIndex[i]; k < ptCount; k++)
            {
                *fptr++ = scatter[j][k];
            }

            renderCount += ptCount - msgls.RenderIndex[i];
            int seriesCount = scatter.GetLength(0);
            while (j != j_end)
            {
                j++;
                if (j == seriesCount) j = 0;
                ptCount = scatter[j].Length;
                for (int k = 0; k < ptCount; k++)
                    *fptr++ = scatter[j][k];
                renderCount += ptCount;
            }
            msgls.VbDataCount[i] = renderCount;
        }
        #endregion

        /// <summary>
        /// Binds the common shader resource view to geometry shader slot 3.
        /// InternalUpdateScatterLineDataChannels binds the same view to vertex shader slot 3.
        /// </summary>
        void RefreshImages()
        {
            m_pDeviceContext.GeometryShader.SetShaderResource(3, m_pShaderResourceViewCommon);
        }

        #region Scatter renderers
        /// <summary>
        /// Draws each series region as a line strip starting at its start vertex. Pipeline state is
        /// first set from series 0. It is rebuilt only when a series differs in single-float layout
        /// or width, is clipped, or has SetupState set. Series with fewer than two vertices are
        /// skipped, because a line strip needs two.
        /// </summary>
        public override void RenderMultiSeriesDrawData(DrawData dd, MultiSeriesCommonProperties properties)
        {
            DrawDataScatter DDScatter = dd as DrawDataScatter;
            if (DDScatter == null || properties == null || DDScatter.m_pVertexBuffer == null) return;
            bool singlefloat = properties.IsSingleFloat[0];
            float width = properties.LineWidth[0];
            RefreshImages();
            InternalUpdateScatterLineDataChannels(DDScatter.m_pVertexBuffer, singlefloat, width);
            if (m_bClipTestEnable) SetupClipTest();
            // Set from series 0's width plus one; later series do not change it in this loop.
            m_fAddHalfLineWidth = properties.LineWidth[0] + 1;

            for (int i = 0; i < properties.VbStartIndex.Length; i++)
            {
                if (properties.RenderCount[i] < 2)
                    continue;

                bool isClipped = false;
                // A clip area is used once. The stencil is cleared, the fill is drawn into it, and
                // the clip geometry is removed from it. The clip data is then disposed and its
                // slot nulled, so a later call does not reach the disposed object.
                if (properties.ClipAreas[i] != null)
                {
                    isClipped = true;
                    DrawDataClip ddClip = properties.ClipAreas[i] as DrawDataClip;
                    ClearStencil(properties.StencilClearColor, 0);
                    DrawDataAsStencil(properties.Fill as DrawDataClip);
                    ClearDataFromStencil(ddClip);
                    ddClip.Dispose();
                    properties.ClipAreas[i] = null;

                    // Restores the line topology, layout, shaders and vertex buffer after the
                    // stencil draws.
                    InternalUpdateScatterLineDataChannels(DDScatter.m_pVertexBuffer, properties.IsSingleFloat[i], width);
                }

                PrepareLineMatsWithThickness(properties.LineWidth[i], false);
                // Lines wider than 1 also bind m_pConstant2Buffer to geometry shader slot 12; a
                // width of exactly 1 skips this.
                if (1f < properties.LineWidth[i])
                {
                    m_pDeviceContext.GeometryShader.SetConstantBuffer(12, m_pConstant2Buffer);
                }

                // Tracking singlefloat and width lets consecutive series with equal settings skip
                // rebinding the line state.
                if (properties.IsSingleFloat[i] != singlefloat | isClipped || properties.SetupState[i] || properties.LineWidth[i] != width)
                {
                    singlefloat = properties.IsSingleFloat[i];
                    width = properties.LineWidth[i];
                    InternalUpdateScatterLineDataChannels(DDScatter.m_pVertexBuffer, singlefloat, width);

                }

                // The per-series constants are the index, the width, the two YAxisMinMax values
                // and the vertex count. They are uploaded and bound to slot 1 of both the vertex
                // and geometry shaders before the draw reads them.
                cb1.m_iSeriesIndex = i;
                cb1.m_fHalfLineWidth = width;
                cb1.m_fVariation = (float)properties.YAxisMinMax[i, 0];
                cb1.m_fYAxisMax = (float)properties.YAxisMinMax[i, 1];
                cb1.m_fPointCount = properties.RenderCount[i];
                m_pDeviceContext.UpdateSubresource(ref cb1, m_pConstant1Buffer);
                m_pDeviceContext.VertexShader.SetConstantBuffer(1, m_pConstant1Buffer);
                m_pDeviceContext.GeometryShader.SetConstantBuffer(1, m_pConstant1Buffer);
                // The start vertex is counted in units of the bound stride, matching VbStartIndex.
                // Example: 1250 with an 8-byte stride starts at byte 10000.
                m_pDeviceContext.Draw(properties.RenderCount[i], properties.VbStartIndex[i]);

                // Stenciling is turned off after each clipped series, so the next series draws
                // without the mask unless it has its own clip area.
                if (isClipped)
                    DisableStencil();
            }
        }
        #endregion

        #region Rectangle renderers

        /// <summary>
        /// Sets the state RenderRectangles draws with: triangle list, default layout and shaders,
        /// no geometry shader, and no culling. Each piece is set only when the cached Old field
        /// differs, so those fields must match the device state. A device call elsewhere that
        /// bypasses the cache would make this skip a needed change.
        /// </summary>
        public override void PrepareRenderRectangles()
        {
            if (m_d3dImmediatePrimitiveTopology != PrimitiveTopology.TriangleList)
            {
                m_d3dImmediatePrimitiveTopology = PrimitiveTopology.TriangleList;
                m_pDeviceContext.InputAssembler.PrimitiveTopology = m_d3dImmediatePrimitiveTopology;
            }
            if (m_pInputLayoutOld != m_pInputLayoutDefault)
            {
                m_pInputLayoutOld = m_pInputLayoutDefault;
                m_pDeviceContext.InputAssembler.InputLayout = m_pInputLayoutOld;
            }

            if (m_pVertexShaderOld != m_pVertexShaderDefault)
            {
                m_pVertexShaderOld = m_pVertexShaderDefault;
                m_pDeviceContext.VertexShader.Set(m_pVertexShaderOld);
            }

            if (m_pPixelShaderOld != m_pPixelShaderDefault)
            {
                m_pPixelShaderOld = m_pPixelShaderDefault;
                m_pDeviceContext.PixelShader.Set(m_pPixelShaderOld);
            }

            if (m_pGeometryShaderOld != null)
            {
                m_pGeometryShaderOld = null;
                m_pDeviceContext.GeometryShader.Set(m_pGeometryShaderOld);
            }

            // With culling off, the two triangles of each rectangle are drawn whatever their
            // winding after axis scaling, including with negative factors.
            SetRenderState(RenderState.CULLMODE, CullMode.None);
            if (m_bClipTestEnable)
                SetupClipTest();
        }


        /// <summary>
        /// Draws each rectangle series as two triangles per rectangle from one reused dynamic
        /// buffer. By index, factorCoeff for a series holds: 0 x origin, 1 x factor, 2 x shift, 3 y
        /// origin, 4 y factor, 5 y shift, 6 render window start, 7 count drawn, 8 line width. A
        /// drawData that is not DrawDataScatter is disposed and replaced, and the new object is
        /// returned through the ref.
        /// </summary>
        public override unsafe void RenderRectangles(List<double[,]> rectangles, List<ColorRD> colors, List<double[]> factorCoeff, List<RectType[]> rectTypes,
            List<RectangleRD> clipRects, List<DrawData> clipAreas, ColorRD stencilClearColor, DrawData ddFill, ref DrawData drawData)
        {
            if (rectangles == null || rectangles.Count < 1)
                return;

            DrawDataScatter currentPrimitivesBuffer = drawData as DrawDataScatter;
            if (currentPrimitivesBuffer == null)
            {
                if (drawData != null)
                    drawData.Dispose();
                currentPrimitivesBuffer = new DrawDataScatter(this);
                drawData = currentPrimitivesBuffer;
            }

            for (int seriesIndex = 0; seriesIndex < rectangles.Count; seriesIndex++)
            {
                double[,] rectangle = rectangles[seriesIndex];
                int pointCount = rectangle.GetLength(0);
                ColorRD color = colors[seriesIndex];
                double fX0 = factorCoeff[seriesIndex][0];
                double fXFactor = factorCoeff[seriesIndex][1];
                double xShift = factorCoeff[seriesIndex][2];
                double fY0 = factorCoeff[seriesIndex][3];
                double fYFactor = factorCoeff[seriesIndex][4];
                double yShift = factorCoeff[seriesIndex][5];
                float fLineWidth = (float)factorCoeff[seriesIndex][8];

                // Each vertex is 12 bytes: x and y as floats, followed by a 32-bit color.
                int i32VertexStride = 2 * sizeof(float) + sizeof(UInt32);
                int vertsPerPoint = 6;
                int vertexCount = pointCount * vertsPerPoint;
                // The buffer only grows. It is replaced when a series needs more than pointCount *
                // 6 * 12 bytes. Example: 100 rectangles need 7200 bytes.
                if (currentPrimitivesBuffer.m_pVertexBuffer == null || currentPrimitivesBuffer.m_pVertexBuffer.m_iSizeOfBuffer < vertexCount * i32VertexStride)
                {
                    currentPrimitivesBuffer.m_pVertexBuffer?.Dispose();
                    var bufferDescription = new BufferDescription
                    {
                        BindFlags = BindFlags.VertexBuffer,
                        CpuAccessFlags = CpuAccessFlags.Write,
                        OptionFlags = ResourceOptionFlags.None,
                        Usage = ResourceUsage.Dynamic
                    };
                    currentPrimitivesBuffer.m_pVertexBuffer = m_resourceFactory.InternalCreateBuffer(bufferDescription, vertexCount * i32VertexStride, i32VertexStride, false);
                    currentPrimitivesBuffer.m_requireUpdate = true;
                }


                DataBox mapSource;
                lock (m_pDeviceContext)
                {
                    // Each series maps with WriteDiscard. The draw already issued for the previous
                    // series keeps its data, because discarding hands out new memory instead of
                    // overwriting what the GPU has queued.
                    mapSource = m_pDeviceContext.MapSubresource(currentPrimitivesBuffer.m_pVertexBuffer.Buffer, 0, MapMode.WriteDiscard, MapFlags.None);
                }
                int renderWindow = (int)factorCoeff[seriesIndex][6];
                int renderCount = (int)factorCoeff[seriesIndex][7];
                float* pBuf = (float*)mapSource.DataPointer.ToPointer();
                var i32Buf = (int*)pBuf;
                for (int i = 0; i < renderCount; i++)
                {
                    // Rectangles are read circularly starting at renderWindow. Example: with 100
                    // rectangles, renderWindow 90 and i 15 give 105, which wraps once to 5. One
                    // subtraction suffices only while renderWindow plus renderCount stays within
                    // twice pointCount.
                    int iIndex = i + renderWindow;
                    if (pointCount <= iIndex)
                        iIndex -= pointCount;
                    double left = rectangle[iIndex, 0];
                    double bottom = rectangle[iIndex, 1];
                    double right = rectangle[iIndex, 2];
                    double top = rectangle[iIndex, 3];
                    RectType rectType = rectTypes[seriesIndex][iIndex];
                    float fX1;
                    float fX2;
                    float fY1;
                    float fY2;
                    switch (rectType)
                    {
                        // This case is a band fLineWidth high along one horizontal edge. With a
                        // positive y factor it starts at the bottom edge and increases by
                        // fLineWidth. Otherwise it starts at the top edge and decreases.
                        case RectType.BottomToLeft:
                            fX1 = (float)((left - fX0) * fXFactor + xShift);
                            fX2 = (float)((right - fX0) * fXFactor + xShift);
                            if (0 < fYFactor)
                            {
                                fY2 = (float)(yShift + (bottom - fY0) * fYFactor);
                                fY1 = fY2 + fLineWidth;
                            }
                            else
                            {
                                fY1 = (float)(yShift + (top - fY0) * fYFactor);
                                fY2 = fY1 - fLineWidth;
                            }
                            break;
                        // Also a band fLineWidth high. For a positive y factor it is anchored on
                        // the top edge and decreases from it; otherwise it is anchored on the
                        // bottom edge and increases from it.
                        case RectType.RightToLeft:
                            fX1 = (float)((left - fX0) * fXFactor + xShift);
                            fX2 = (float)((right - fX0) * fXFactor + xShift);
                            if (0 < fYFactor)
                            {
                                fY1 = (float)(yShift + (top - fY0) * fYFactor);
                                fY2 = fY1 - fLineWidth;
                            }
                            else
                            {
                                fY2 = (float)(yShift + (bottom - fY0) * fYFactor);
                                fY1 = fY2 + fLineWidth;
                            }
                            break;
                        // Other types fill the whole rectangle. A zero-width rectangle, where left
                        // equals right, is widened to fLineWidth and centered on its x. Example: x
                        // at 50 with a width of 2 gives 49 to 51.
                        default:
                            fY2 = (float)(yShift + (bottom - fY0) * fYFactor);
                            fY1 = (float)(yShift + (top - fY0) * fYFactor);
                            fX1 = (float)((left - fX0) * fXFactor + xShift);
                            if (left == right)
                            {
                                fX1 -= fLineWidth / 2;
                                fX2 = fX1 + fLineWidth;
                            }
                            else
                            {
                                fX1 = (float)((left - fX0) * fXFactor + xShift);
                                fX2 = (float)((right - fX0) * fXFactor + xShift);
                            }
                            break;
                    }

                    *pBuf++ = fX1;
                    *pBuf++ = fY1;
                    // The color is written through an int pointer at the position after x and y,
                    // and pBuf continues after it, which keeps the 12-byte stride.
                    i32Buf = (int*)pBuf;
                    *i32Buf++ = color.Color;
                    pBuf = (float*)i32Buf;

                    *pBuf++ = fX1;
                    *pBuf++ = fY2;
                    i32Buf = (int*)pBuf;
                    *i32Buf++ = color.Color;
                    pBuf = (float*)i32Buf;

                    *pBuf++ = fX2;
                    *pBuf++ = fY1;
                    i32Buf = (int*)pBuf;
                    *i32Buf++ = color.Color;
                    pBuf = (float*)i32Buf;

                    *pBuf++ = fX2;
                    *pBuf++ = fY1;
                    // The second triangle, (x2,y1), (x1,y2), (x2,y2), begins here. Together with
                    // the first, (x1,y1), (x1,y2), (x2,y1), it covers the rectangle across their
                    // shared diagonal.
                    i32Buf = (int*)pBuf;
                    *i32Buf++ = color.Color;
                    pBuf = (float*)i32Buf;

                    *pBuf++ = fX1;
                    *pBuf++ = fY2;
                    i32Buf = (int*)pBuf;
                    *i32Buf++ = color.Color;
                    pBuf = (float*)i32Buf;

                    *pBuf++ = fX2;
                    *pBuf++ = fY2;
                    i32Buf = (int*)pBuf;
                    *i32Buf++ = color.Color;
                    pBuf = (float*)i32Buf;
                }

                lock (m_pDeviceContext)
                {
                    m_pDeviceContext.UnmapSubresource(currentPrimitivesBuffer.m_pVertexBuffer.Buffer, 0);
                }

                // The clip rectangle is set per series before its draw. A clip area adds a stencil
                // mask, built the same way as in RenderMultiSeriesDrawData, and the area object is
                // disposed right after.
                var clip = clipRects[seriesIndex];
                SetClipRect(clip);
                if (clipAreas[seriesIndex] != null)
                {
                    var dd = clipAreas[seriesIndex];
                    ClearStencil(stencilClearColor, 0);
                    DrawDataAsStencil(ddFill);
                    ClearDataFromStencil(dd);
                    dd.Dispose();
                }

                m_pDeviceContext.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(currentPrimitivesBuffer.m_pVertexBuffer.Buffer, i32VertexStride, 0));     //vertex buffer
                // Draws only the vertices written for this series, six per rectangle, from the
                // start of the buffer.
                m_pDeviceContext.Draw(renderCount * vertsPerPoint, 0);

                // The list slot still holds the disposed object, so this test matches the one
                // above and pairs DisableStencil with the stencil setup.
                if (clipAreas[seriesIndex] != null)
                    DisableStencil();
            }
        }
        #endregion

        #region -   S H A R E D   -

        /// <summary>
        /// Sets line-strip state for a series buffer. Single-float data uses layout 2, the
        /// transform vertex shader and a 4-byte stride, and its geometry shader depends on whether
        /// lineWidth exceeds 1. X,y data uses layout 3, the empty vertex shader,
        /// m_pGeometryShaderLine and an 8-byte stride. Layout and shader changes go through the
        /// cached Old fields, but the vertex buffer binding and the resource view are set on every
        /// call.
        /// </summary>
        void InternalUpdateScatterLineDataChannels(GpuBuffer scatterBuffer, bool isSingleFloat, float lineWidth)
        {
            if (scatterBuffer == null)
                return;

            if (m_d3dImmediatePrimitiveTopology != PrimitiveTopology.LineStrip)
            {
                m_d3dImmediatePrimitiveTopology = PrimitiveTopology.LineStrip;
                m_pDeviceContext.InputAssembler.PrimitiveTopology = m_d3dImmediatePrimitiveTopology;
            }
            if (isSingleFloat)
            {
                if (m_pInputLayoutOld != m_pInputLayoutDefault2)
                {
                    m_pInputLayoutOld = m_pInputLayoutDefault2;
                    m_pDeviceContext.InputAssembler.InputLayout = m_pInputLayoutOld;
                }
                if (m_pVertexShaderOld != m_pVertexShaderTransform)
                {
                    m_pVertexShaderOld = m_pVertexShaderTransform;
                    m_pDeviceContext.VertexShader.Set(m_pVertexShaderOld);
                }

                if (1f < lineWidth)
                {
                    if (m_pGeometryShaderOld != m_pGeometryShaderLine)
                    {
                        m_pGeometryShaderOld = m_pGeometryShaderLine;
                        m_pDeviceContext.GeometryShader.Set(m_pGeometryShaderOld);
                    }
                }
                else
                {
                    if (m_pGeometryShaderOld != m_pGeometryShaderLineWide)
                    {
                        m_pGeometryShaderOld = m_pGeometryShaderLineWide;
                        m_pDeviceContext.GeometryShader.Set(m_pGeometryShaderOld);
                    }
                }

                m_pDeviceContext.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(scatterBuffer.Buffer, sizeof(float), 0));
            }
            else
            {
                if (m_pInputLayoutOld != m_pInputLayoutDefault3)
                {
                    m_pInputLayoutOld = m_pInputLayoutDefault3;
                    m_pDeviceContext.InputAssembler.InputLayout = m_pInputLayoutOld;
                }
                if (m_pVertexShaderOld != m_pVertexShaderEmpty)
                {
                    m_pVertexShaderOld = m_pVertexShaderEmpty;
                    m_pDeviceContext.VertexShader.Set(m_pVertexShaderOld);
                }
                if (m_pGeometryShaderOld != m_pGeometryShaderLine)
                {
                    m_pGeometryShaderOld = m_pGeometryShaderLine;
                    m_pDeviceContext.GeometryShader.Set(m_pGeometryShaderOld);
                }
                m_pDeviceContext.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(scatterBuffer.Buffer, 2 * sizeof(float), 0));
            }
            if (m_pPixelShaderOld != m_pPixelShaderTexture)
            {
                m_pPixelShaderOld = m_pPixelShaderTexture;
                m_pDeviceContext.PixelShader.Set(m_pPixelShaderOld);
            }
            m_pDeviceContext.VertexShader.SetShaderResource(3, m_pShaderResourceViewCommon);
        }

        #endregion

        #region Common static methods

        /// <summary>
        /// Recomputes the clip geometry, then copies the array that matches m_dataType into the
        /// buffer with WriteDiscard. The whole map, write and unmap sequence runs under the context
        /// lock, and the DataStream is disposed after leaving it.
        /// </summary>
        internal static unsafe void UpdateCpuWritableBuffer(SharpDX.Direct3D11.DeviceContext context,
                SharpDX.Direct3D11.Buffer buffer, DrawDataClip dd)
        {
            dd.CalculateData();
            DataStream ds = null;
            lock (context)
            {
                // VECTOR3_WIDTH_COLOR is mapped by pointer in its own case, because its elements
                // are written field by field; every other type gets a DataStream here.
                if (dd.m_dataType != DrawDataClip.DATA_TYPE.VECTOR3_WIDTH_COLOR)
                {
                    context.MapSubresource(buffer, MapMode.WriteDiscard, MapFlags.None, out ds);
                }

                switch (dd.m_dataType)
                {
                    case DrawDataClip.DATA_TYPE.VECTOR3:
                        ds.WriteRange(dd.m_vVertices);
                        break;
                    case DrawDataClip.DATA_TYPE.VECTOR3_WIDTH_COLOR:
                        {
                            // Each element takes 20 bytes: x and y floats, an int width, then the
                            // floats Color.X and Color.Y. The pointer is re-cast between float and
                            // int at each field so the writes stay packed.
                            var mapSource = context.MapSubresource(buffer, 0, MapMode.WriteDiscard, MapFlags.None);

                            IntPtr ptrBuffer = new IntPtr(mapSource.DataPointer.ToInt64());
                            float* pfVertices = (float*)ptrBuffer.ToPointer();
                            int* pc32 = (int*)pfVertices;

                            for (int i = 0; i < dd.m_v3f32c32f.Length; i++)
                            {
                                *pfVertices = dd.m_v3f32c32f[i].X;
                                pfVertices[1] = dd.m_v3f32c32f[i].Y;
                                pfVertices += 2;
                                pc32 = (int*)pfVertices;
                                *pc32 = dd.m_v3f32c32f[i].Width;
                                pc32++;
                                pfVertices = (float*)pc32;
                                *pfVertices = dd.m_v3f32c32f[i].Color.X;
                                pfVertices[1] = dd.m_v3f32c32f[i].Color.Y;
                                pfVertices += 2;
                            }
                        }
                        break;
                    case DrawDataClip.DATA_TYPE.LINEARGRADIENTRECTANGLE16:
                        ds.WriteRange(dd.m_vVertices16); break;
                    case DrawDataClip.DATA_TYPE.LINEARGRADIENTELLIPSE128:
                        ds.WriteRange(dd.m_vVertices128); break;
                    case DrawDataClip.DATA_TYPE.TRIANGLERECTANGLE38:
                        ds.WriteRange(dd.m_vVertices38); break;
                    case DrawDataClip.DATA_TYPE.TRIANGLEPATTERNCOLOR42:
                        ds.WriteRange(dd.m_vVertices42); break;
                    case DrawDataClip.DATA_TYPE.TRIANGLEPATTERNCOLOR46:
                        ds.WriteRange(dd.m_vVertices46); break;
                    case DrawDataClip.DATA_TYPE.TRIANGLEPATTERNCOLOR50:
                        ds.WriteRange(dd.m_vVertices50); break;
                    case DrawDataClip.DATA_TYPE.TRIANGLEPATTERNPOINTS52:
                        ds.WriteRange(dd.m_vVertices52); break;
                }

                context.UnmapSubresource(buffer, 0);
            }
            // ds stays null for VECTOR3_WIDTH_COLOR, which never creates a stream.
            if (ds != null) ds.Dispose();
        }

        /// <summary>
        /// Copies a whole array to the start of a dynamic buffer with WriteDiscard, so earlier
        /// contents are not kept. The array must fit in the buffer.
        /// </summary>
        internal static void UpdateCpuWritableBuffer<T>(SharpDX.Direct3D11.DeviceContext Context, SharpDX.Direct3D11.Buffer DestBuffer, T[] InArray) where T : struct
        {
            DataStream ds;
            lock (Context)
            {
                var vertexBufferMappedResource = Context.MapSubresource(DestBuffer, MapMode.WriteDiscard, MapFlags.None, out ds);
                ds.WriteRange(InArray);
                Context.UnmapSubresource(DestBuffer, 0);
            }
            ds.Dispose();
        }
        /// <summary>
        /// Performs the same copy, with DestBuffer also locked inside the context lock. Code that
        /// takes both locks must take them in this order, context first, or two threads can
        /// deadlock.
        /// </summary>
        internal static void UpdateCpuWritableBuffer<T>(SharpDX.Direct3D11.DeviceContext Context, System.Threading.SpinLock Lock, SharpDX.Direct3D11.Buffer DestBuffer, T[] InArray) where T : struct
        {
            DataStream ds;
            lock (Context)
            {
                lock (DestBuffer)
                {
                    var vertexBufferMappedResource = Context.MapSubresource(DestBuffer, MapMode.WriteDiscard, MapFlags.None, out ds);
                    ds.WriteRange(InArray);
                    Context.UnmapSubresource(DestBuffer, 0);
                }
            }

            ds.Dispose();
        }
        #endregion
    }
    #endregion
}
#pragma warning restore IDE0044 // Add readonly modifier
#pragma warning restore IDE0018 // Inline variable declaration
#pragma warning restore IDE0039 // Use local function
#pragma warning restore IDE0060 // Remove unused parameter
#pragma warning restore IDE1006 // Naming Styles
#pragma warning restore CA1062 // Validate arguments of public methods
#pragma warning restore IDE0057 // Use range operator
