/*
 * Creates and releases the Direct3D 9 device and its resources for this engine, and refills vertex
 * data in place. Vertex and index buffers are tracked in the lists swuil and swuik, each guarded
 * by its own lock (swuks and swukt), so registering, unregistering and bulk freeing are serialized
 * per list. DisposeDevice runs FreeResources before releasing the device itself, and FreeResources
 * in turn frees buffers, declarations and effects, then surfaces, textures and finally the swuij
 * list. InitializeDevice and GetSupportedAntiAliasFactor choose device settings, and
 * SetAntiAliasRenderStates and SetBlendStates push multisample and blend state onto the device
 * swukp. The volume overrides have empty bodies.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Arction.RenderingEngine;
using Arction.RenderingDefinitions;

using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.Mathematics.Interop;
using DRData = Arction.RenderingEngine.DrawData;
using ValueType = System.Single;
using RenderState = SharpDX.Direct3D9.RenderState;
using BlendOperation = SharpDX.Direct3D9.BlendOperation;

namespace Arction.RenderingEngine9
{
    public partial class RenderingEngine9 : RenderingEngineBase
    {
        #region methods
        /// <summary>
        /// Casts the factor straight to a MultisampleType, so 4 becomes sample count 4, but 0 and 1
        /// both become None; without the check a factor of 1 would select NonMaskable instead of
        /// plain single sampling.
        /// </summary>
        private MultisampleType GetMultisampleType(uint antiAliasFactor)
        {
            var multisampleType = (MultisampleType)antiAliasFactor;
            if (1U >= antiAliasFactor) { multisampleType = MultisampleType.None; }
            return multisampleType;
        }

        /// <summary>
        /// Only runs when both back buffer sizes are positive. It rebuilds the offscreen A8R8G8B8
        /// render target swukl and the D24S8 depth stencil swukm at back buffer size, using the
        /// same multisample type and the quality from swukd, then makes swukm the device's depth
        /// stencil.
        /// </summary>
        private void CreateSaveSurface()
        {
            if (0 < m_iBackBufferW && 0 < m_iBackBufferH)
            {
                // The previous target is disposed before it is replaced, so repeated calls (for
                // example after each resize) keep only one surface alive.
                if (null != swukl) { swukl.Dispose(); swukl = null; }

                var multisampleType = GetMultisampleType(m_uiAntiAliasFactor);
                var multisampleQuality = swukd.MultiSampleQuality;
                swukl = Surface.CreateRenderTarget(swukp, m_iBackBufferW, m_iBackBufferH, Format.A8R8G8B8, multisampleType, multisampleQuality, false);

                if (null != swukm) { swukm.Dispose(); swukm = null; }
                swukm = Surface.CreateDepthStencil(swukp, m_iBackBufferW, m_iBackBufferH, Format.D24S8, multisampleType, multisampleQuality, false);
                // The device's current depth stencil reference is disposed, unless already
                // disposed, before swukm replaces it.
                var currentDepthStencil = swukp.DepthStencilSurface;
                if (null != currentDepthStencil && !currentDepthStencil.IsDisposed) { currentDepthStencil.Dispose(); }
                swukp.DepthStencilSurface = swukm;
            }
        }

        /// <summary>
        /// Removes the first matching entry from swuil under the swuks lock, then calls xygss on
        /// the buffer if it is not disposed. A buffer that was never registered still gets xygss; a
        /// null buffer is ignored.
        /// </summary>
        internal void UnregisterVertexBuffer(dyhvx buffer)
        {
            if (null != buffer)
            {
                lock (swuks)
                {
                    var index = swuil.IndexOf(buffer);
                    if (0 <= index)
                    {
                        swuil.RemoveAt(index);
                    }

                    if (!buffer.IsDisposed)
                    {
                        buffer.xygss();
                    }
                }
            }
        }

        /// <summary>
        /// Index buffer counterpart: removal from swuik happens under swukt, but jtcms is called
        /// after the lock is released.
        /// </summary>
        internal void UnregisterIndexBuffer(dyhvy buffer)
        {
            if (null != buffer)
            {
                lock (swukt)
                {
                    var index = swuik.IndexOf(buffer);
                    if (0 <= index)
                    {
                        swuik.RemoveAt(index);
                    }
                }
                if (!buffer.IsDisposed) { buffer.jtcms(); }
            }
        }
        /// <summary>
        /// Appends without a duplicate check; the unregister and dispose methods remove only the
        /// first occurrence found by IndexOf.
        /// </summary>
        private void RegisterIndexBuffer(dyhvy buffer)
        {
            lock (swukt) { swuik.Add(buffer); }
        }

        /// <summary>
        /// Update actual data contents in vertex buffer. Used with better performance dynamic surfaces where buffers are created only once and never freed.
        /// </summary>
        /// <param name="data">Vertex buffer</param>
        /// <param name="sizeX">X-count</param>
        /// <param name="sizeY">Y-count</param>
        /// <param name="columnFirst">Value order: Column-major or Row-major</param>
        /// <param name="aFastValuesData">Fast values source matrix</param>
        /// <param name="aData">Normal source matrix 'aFastValuesData' if is NULL. Must be in same order (column/row order) as fast values source.</param>
        public override void UpdateValueFieldsInVertexBuffer(object data, int sizeX, int sizeY, bool columnFirst, ref double[][] aFastValuesData, ref ValueType[,] aData)
        {
            dyhvx buffer = data as dyhvx;
            // Nothing is written unless the count xpskx stored in the buffer's dyhwk tag covers
            // sizeX * sizeY values; a null or non-dyhvx object is ignored as well.
            if (null != buffer && ((dyhwk)buffer.Tag).xpskx >= (sizeX * sizeY))
            {
                // The lock spans xpskw bytes from the start, so every vertex can be reached by
                // seeking within one lock.
                int bufferSize = ((dyhwk)buffer.Tag).xpskw;

                using (DataStream ds = buffer.Lock(0, bufferSize, LockFlags.None))
                {
                    // Each value goes to byte 24 of its vertex, and the offset grows by one stride
                    // per value. With y outer and x inner, value (x, y) lands in vertex y * sizeX
                    // + x at byte 24 + (y * sizeX + x) * stride; for sizeX = 3, value (1, 2) goes
                    // into vertex 7.
                    int stride = dyhxa.oprdf;
                    ValueType value;
                    int offset = 24;

                    for (int y = 0; y < sizeY; y++)
                    {
                        for (int x = 0; x < sizeX; x++)
                        {
                            // The fast jagged source wins whenever it is non-null. columnFirst
                            // only changes how it is indexed ([x][y] versus [y][x]), while the
                            // fallback aData is always read as [x, y].
                            if (null != aFastValuesData) // normal behaviour
                            {
                                if (columnFirst)
                                {
                                    value = (ValueType)(aFastValuesData[x][y]);
                                }
                                else
                                {
                                    value = (ValueType)(aFastValuesData[y][x]);
                                }
                            }
                            else
                            {
                                value = aData[x, y];
                            }

                            // Seeking before each write keeps the other vertex fields untouched;
                            // only the 4-byte Single at the computed offset changes.
                            ds.Seek(offset, SeekOrigin.Begin);
                            ds.Write(value);

                            offset += stride;
                        }
                    }

                    // Unlock runs inside the using block, before the DataStream is disposed.
                    buffer.Unlock();
                }
            }
        }

        /// <summary>
        /// This and the following volume overrides, through UpdateVolumeOpacity, have empty bodies,
        /// so calls to them on this engine change nothing.
        /// </summary>
        public override void UpdateVolume(VolumeData volume, byte[] bytes, int width, int height, int AmountOfSlices)
        {
            
        }

        public override void UpdateVolumeSmoothness(VolumeData volume, float s)
        {
            
        }

        public override void UpdateVolumeEmptySpaceSkippingSamplingRate(VolumeData volume, int s)
        {
            
        }

        public override void UpdateVolumeBrtightness(VolumeData volume, float R, float G, float B)
        {
            
        }

        public override void UpdateVolumeDarkness(VolumeData volume, float R, float G, float B)
        {
            
        }

        public override void UpdateVolumeSliceRange(VolumeData volume, float xMin, float yMin, float zMin, float xMax, float yMax, float zMax)
        {
        }

        public override void UpdateVolumeThreashold(VolumeData volume, float xMin, float yMin, float zMin, float xMax, float yMax, float zMax)
        {
        }

        public override void UpdateColorToClip(VolumeData volume, float rmin, float gmin, float bmin, float rmax, float gmax, float bmax, bool skip)
        {
            
        }

        public override void UpdateVolumeSamplingRateOptions(VolumeData volume, bool enabled, int manualSamplingRate, int targetFPS, int samplingRateMin, int samplingRateMax, int inerthness)
        {
        }

        public override void UpdateVolumeRayFunction(VolumeData volume, RayFunction rayF)
        {
            
        }

        public override void UpdateVolumeOpacity(VolumeData volume, float opacity)
        {
            
        }
        /// <summary>
        /// Update Series3D graph vertex buffer.
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="surface"></param>
        /// <param name="surfaceCache"></param>
        /// <param name="vbStaticSurface"></param>
        /// <param name="ibStaticSurface"></param>
        /// <param name="aCoordsWY"></param>
        /// <param name="drawDataType"></param>
        /// <param name="aSurfaceData"></param>
        /// <param name="iColCount"></param>
        /// <param name="iRowCount"></param>
        /// <param name="iNewDataCopyCount"></param>
        public override void UpdateSurfaceGridSeries3DDrawData(ref DRData sourceData, ref DRData surface, ref DRData surfaceCache, ref object vbStaticSurface, ref object ibStaticSurface, ref float[] aCoordsWY, ref DrawDataType3D drawDataType, ref ValueType[,] aSurfaceData, int iColCount, int iRowCount, int iNewDataCopyCount, bool m_bSuppressLighting, bool bOppositeNormals, bool bUseVertexBuffers, bool bUseExistingIndexBuffers)
        {
            // Casts with as; srcDD must not be null when hdrvd is read below. surfaceDD and
            // surfaceDDCached are only local copies of the ref arguments.
            dyhwa srcDD = sourceData as dyhwa;
            dyhwa surfaceDD = surface as dyhwa;
            dyhwa surfaceDDCached = surfaceCache as dyhwa;

            int index = 0;
            // Copy historical values
            if (null != srcDD.hdrvd)
            {
                // Two layouts are handled. With an index array (hdrux or hdruy), each grid point
                // has one vertex at j * iColCount + i. Without one, each grid cell has six
                // vertices.
                if (null != srcDD.hdrux || null != srcDD.hdruy)
                {
                    // Copy historical values one step to the left.
                    // Last column values are set later on as new data is copied in.
                    for (int j = 0; j < iRowCount; j++)
                    {
                        // Shifts each row's Y values one column left. For example, with iColCount
                        // = 4, row 1 copies vertices 5, 6, 7 into 4, 5, 6, which leaves vertex 7
                        // for the new value.
                        for (int i = 1; i < iColCount; i++)
                        {
                            index = (j * iColCount) + i;
                            srcDD.hdrvd[index - 1].fbadn.Y = srcDD.hdrvd[index].fbadn.Y;
                        }
                    }

                    // Set y-value to the last column
                    for (int j = 0; j < iNewDataCopyCount; j++)
                    {
                        // Input and output data is in different orders
                        index = j * iColCount + iColCount - 1;
                        srcDD.hdrvd[index].fbadn.Y = aCoordsWY[j];
                    }

                    // Calculate normals for new surface
                    uint[] indices = srcDD.hdruy;
                    // When hdrux is present, the index list comes from yehal(hdrux) and replaces
                    // hdruy.
                    if (null != srcDD.hdrux)
                    {
                        indices = this.yehal(srcDD.hdrux);
                    }

                    // Normals are recomputed from the shifted positions with yehap only when
                    // lighting is on; with lighting suppressed, the old normals stay as they are.
                    if (!m_bSuppressLighting)
                    {
                        this.yehap(srcDD.hdrvd, indices, bOppositeNormals);
                    }

                    if (null != surfaceDD)
                    {
                        surfaceDD = srcDD;
                    }
                    else if (null != surfaceDDCached)
                    {
                        surfaceDDCached = srcDD;
                    }

                    // With vertex buffers, the updated vertices are written into vbStaticSurface,
                    // and the index buffer is rebuilt only when existing index buffers are not
                    // reused. drawDataType is then set from srcDD.hdrvc, and the method returns
                    // early.
                    if (bUseVertexBuffers)
                    {
                        vbStaticSurface = StoreVertexBufferDataFrom3DVertices(vbStaticSurface, srcDD, false);

                        if (!bUseExistingIndexBuffers)
                        {
                            ibStaticSurface = StoreIndexBufferDataFromIndices(ibStaticSurface, srcDD, false);
                        }

                        // Only TriangleListIndexed is kept; any other hdrvc value is reported as
                        // TriangleList.
                        if (srcDD.hdrvc == DrawDataType3D.TriangleListIndexed)
                        {
                            drawDataType = DrawDataType3D.TriangleListIndexed;
                        }
                        else
                        {
                            drawDataType = DrawDataType3D.TriangleList;
                        }

                        return;
                    }
                }
                else
                {
                    // Copy historical values one step to the left.
                    // Last column values are set later on as new data is copied in.
                    for (int j = 0; j < iRowCount - 1; j++)
                    {
                        // Cell i of row j starts at vertex ((j * (iColCount - 1)) + i) * 6, and
                        // all six Y values move to cell i - 1. For example, with iColCount = 5,
                        // row 0, i = 1 copies vertices 6..11 into 0..5. The last cell, iColCount -
                        // 2, is refilled below.
                        for (int i = 1; i < iColCount - 1; i++)
                        {
                            index = ((j * (iColCount - 1)) + i) * 6;
                            for (int k = 0; k < 6; k++)
                            {
                                srcDD.hdrvd[index - 6 + k].fbadn.Y = srcDD.hdrvd[index + k].fbadn.Y;
                            }
                        }
                    }

                    // Set y-value to the last column
                    for (int j = 0; j < iRowCount - 1; j++)
                    {
                        // iLastHistoricalCol is the last cell of the row. With iColCount = 5 and j
                        // = 1, the cell starts at ((1 * 4) + 3) * 6 = 42.
                        int iLastHistoricalCol = iColCount - 2;
                        index = ((j * (iColCount - 1)) + iLastHistoricalCol) * 6;
                        // Vertices 0, 2 and 3 keep the previous column's Y values, taken from
                        // aSurfaceData at column iColCount - 2. Vertices 1, 4 and 5 take the new
                        // values from aCoordsWY.
                        srcDD.hdrvd[index].fbadn.Y = aSurfaceData[iLastHistoricalCol, j];
                        // Vertices 1 and 5 take the new values for rows j and j + 1, so aCoordsWY
                        // must hold iRowCount values here.
                        srcDD.hdrvd[index + 1].fbadn.Y = aCoordsWY[j];
                        srcDD.hdrvd[index + 2].fbadn.Y = aSurfaceData[iLastHistoricalCol, j + 1];//strip triangle
                        // Vertices 3 and 4 copy vertices 2 and 1, so the cell's two triangles
                        // share that edge.
                        srcDD.hdrvd[index + 3].fbadn.Y = srcDD.hdrvd[index + 2].fbadn.Y;
                        srcDD.hdrvd[index + 4].fbadn.Y = srcDD.hdrvd[index + 1].fbadn.Y;
                        srcDD.hdrvd[index + 5].fbadn.Y = aCoordsWY[j + 1];
                    }

                    if (!m_bSuppressLighting)
                    {
                        // This layout recomputes normals with yehag, without indices. This branch
                        // does not touch vbStaticSurface, ibStaticSurface or drawDataType.
                        yehag(srcDD.hdrvd, bOppositeNormals);
                    }
                }
            }
        }

        /// <summary>
        /// Copy source stencil mapping map-DrawData (array) to target map-DrawData (array) (engine specific), used in 2D maps.
        /// </summary>
        public override void UpdateMapStencilAreaDrawData(ref DRData[] aDDSourceData, ref DRData[] aDDData)
        {
            // If either array is null, nothing changes.
            if (null == aDDSourceData || null == aDDData) { return; }

            // Each element is cast to dyhwb, so an element of another DrawData type throws
            // InvalidCastException. targetItems takes its length from aDDData, so aDDData must be
            // at least as long as the source.
            dyhwb[] sourceItems = System.Array.ConvertAll(aDDSourceData, value => (dyhwb)(value));
            dyhwb[] targetItems = System.Array.ConvertAll(aDDData, value => (dyhwb)(value));
            int itemCount = aDDSourceData.Length;
            int whiteArgb = ColorRD.White.ToArgb();

            for (int i = 0; i < itemCount; i++)
            {
                // Each target slot gets a fresh dyhwb, whatever it held before, and only hdrvc is
                // copied from the source entry.
                targetItems[i] = new dyhwb(this);
                targetItems[i].hdrvc = sourceItems[i].hdrvc;

                // Only the first non-null vertex array is copied, checked in the order hdrvz,
                // hdrvx, hdrve, hdrwb. For hdrvz only X and Y are copied.
                if (null != sourceItems[i].hdrvz)
                {
                    var source = sourceItems[i].hdrvz;
                    var count = source.Length;
                    targetItems[i].hdrvz = new RawVector2[count];
                    var target = targetItems[i].hdrvz;
                    for (int j = 0; j < count; j++) { target[j].X = source[j].X; target[j].Y = source[j].Y; }
                    targetItems[i].hdrvz = target;
                }
                else if (null != sourceItems[i].hdrvx)
                {
                    var source = sourceItems[i].hdrvx;
                    var count = source.Length;
                    targetItems[i].hdrvx = new dyhwf[count];
                    var target = targetItems[i].hdrvx;

                    for (int j = 0; j < count; j++)
                    {
                        // In the three coloured vertex formats, the colour field is forced to
                        // white ARGB and all other listed fields are copied from the source, so
                        // source colours never reach the target.
                        target[j].ysllq = whiteArgb;
                        target[j].ysllo = source[j].ysllo;
                        target[j].ysllp = source[j].ysllp;
                    }
                    targetItems[i].hdrvx = target;
                }
                else if (null != sourceItems[i].hdrve)
                {
                    var source = sourceItems[i].hdrve;
                    var count = source.Length;
                    targetItems[i].hdrve = new dyhwi[count];
                    var target = targetItems[i].hdrve;
                    for (int j = 0; j < count; j++)
                    {
                        target[j].cxmsy = whiteArgb;
                        target[j].cxmsx = source[j].cxmsx;
                        target[j].cxmsu = source[j].cxmsu;
                        target[j].cxmsv = source[j].cxmsv;
                        target[j].cxmsw = source[j].cxmsw;
                    }
                    targetItems[i].hdrve = target;
                }
                else if (null != sourceItems[i].hdrwb)
                {
                    var source = sourceItems[i].hdrwb;
                    var count = source.Length;
                    targetItems[i].hdrwb = new dyhxa[count];
                    var target = targetItems[i].hdrwb;
                    for (int j = 0; j < count; j++)
                    {
                        target[j].oprdb = whiteArgb;
                        target[j].oprdc = source[j].oprdc;
                        target[j].oprdd = source[j].oprdd;
                        target[j].oprcx = source[j].oprcx;
                        target[j].oprcy = source[j].oprcy;
                        target[j].oprcz = source[j].oprcz;
                    }
                    targetItems[i].hdrwb = target;
                }
            }
            // The caller's reference is replaced with the array returned by ConvertAll, filled
            // with the new items.
            aDDData = targetItems;
        }

        /// <summary>
        /// Teardown order: tracked index buffers, then vertex buffers (each released with jtcms or
        /// xygss under its lock, then the list cleared), then line, sprites, swuhz, the vertex
        /// declarations and effects. After those come surfaces, base textures, and last the swuij
        /// entries.
        /// </summary>
        private void FreeResources()
        {
            if (null != swuik)
            {
                lock (swukt)
                {
                    int count = swuik.Count;
                    for (int i = 0; i < count; i++)
                    {
                        // Null and already disposed entries are skipped, so buffers released
                        // elsewhere are not released again.
                        if (null != swuik[i] && !swuik[i].IsDisposed) { swuik[i].jtcms(); }
                    }
                    swuik.Clear();
                }
            }

            if (null != swuil)
            {
                lock (swuks)
                {

                    int count = swuil.Count;
                    for (int i = 0; i < count; i++)
                    {
                        if (null != swuil[i] && !swuil[i].IsDisposed) { swuil[i].xygss(); }
                    }
                    swuil.Clear();
                }
            }

            if (null != swuki) { RenderingEngineBase.DisposeItem<Line>(ref swuki); }
            if (null != swuim) { swuim.Dispose(); swuim = null; }
            if (null != swuig) { RenderingEngineBase.DisposeItem<Sprite>(ref swuig); }
            if (null != swuii) { RenderingEngineBase.DisposeItem<Sprite>(ref swuii); }
            // Calls mwohw and clears rvdyw before the field is dropped.
            if (null != swuhz) { swuhz.mwohw(); swuhz.rvdyw.Clear(); swuhz = null; }

            if (null != swujn) { RenderingEngineBase.DisposeItem<VertexDeclaration>(ref swujn); }
            if (null != swujo) { RenderingEngineBase.DisposeItem<VertexDeclaration>(ref swujo); }
            if (null != swujp) { RenderingEngineBase.DisposeItem<VertexDeclaration>(ref swujp); }
            if (null != swujq) { RenderingEngineBase.DisposeItem<VertexDeclaration>(ref swujq); }
            if (null != swujr) { RenderingEngineBase.DisposeItem<VertexDeclaration>(ref swujr); }
            if (null != swuju) { RenderingEngineBase.DisposeItem<VertexDeclaration>(ref swuju); }
            if (null != swujv) { RenderingEngineBase.DisposeItem<VertexDeclaration>(ref swujv); }
            if (null != swujs) { RenderingEngineBase.DisposeItem<VertexDeclaration>(ref swujs); }
            if (null != swujt) { RenderingEngineBase.DisposeItem<VertexDeclaration>(ref swujt); }
            if (null != swujw) { RenderingEngineBase.DisposeItem<VertexDeclaration>(ref swujw); }
            if (null != swujx) { RenderingEngineBase.DisposeItem<VertexDeclaration>(ref swujx); }
            if (null != swujy) { RenderingEngineBase.DisposeItem<VertexDeclaration>(ref swujy); }
            if (null != swujz) { RenderingEngineBase.DisposeItem<VertexDeclaration>(ref swujz); }
            if (null != swuka) { RenderingEngineBase.DisposeItem<VertexDeclaration>(ref swuka); }

            if (null != swuip) { RenderingEngineBase.DisposeItem<Effect>(ref swuip); }
            if (null != swuiu) { RenderingEngineBase.DisposeItem<Effect>(ref swuiu); }
            if (null != swuis) { RenderingEngineBase.DisposeItem<Effect>(ref swuis); }
            if (null != swuix) { RenderingEngineBase.DisposeItem<Effect>(ref swuix); }
            if (null != swuja) { RenderingEngineBase.DisposeItem<Effect>(ref swuja); }
            if (null != swujd) { RenderingEngineBase.DisposeItem<Effect>(ref swujd); }

            // Surfaces are freed before the base class frees textures.
            this.FreeSurfaces();
            base.FreeTextures();

            if (null != swuij) // Dispose all target data
            {
                // The count is checked outside the swukr lock; the drain itself runs under it.
                if (0 < swuij.Count)
                {
                    lock (swukr)
                    {
                        // Items are taken from the front one at a time, and each live item gets
                        // SetEngine(this) before its Dispose.
                        while (0 < swuij.Count)
                        {
                            var texture = swuij[0];
                            swuij.RemoveAt(0);
                            if (null != texture && !texture.IsDisposed)
                            {
                                texture.SetEngine(this);
                                texture.Dispose();
                            }
                        }
                        swuij.Clear();
                    } // Lock
                }
            }
        }

        /// <summary>
        /// The WPF path calls yegze(true) and disposes swull. The other path calls yegzf, then
        /// yegze(false). Both end with yegzg.
        /// </summary>
        private void FreeSurfaces()
        {
            if (m_bIsWPFControl)
            {
                this.yegze(true);

                if (null != swull && !swull.IsDisposed)
                {
                    RenderingEngineBase.DisposeItem<Surface>(ref swull);
                    // If DisposeItem left the reference non-null, Dispose is called on it
                    // directly.
                    if (null != swull) { swull.Dispose(); }
                }
            }
            else
            {
                this.yegzf();
                this.yegze(false);
            }

            this.yegzg();
        }

        /// <summary>
        /// The aux surface takes precedence, so at most one of the two kinds is created per call,
        /// and neither if both flags are off.
        /// </summary>
        private void CreateSurfaces()
        {
            if (m_bUseAuxSurface) { this.yegyp(); }
            else if (m_bUseSaveSurface) { this.CreateSaveSurface(); }
        }

        private void DisposeDevice()
        {
            if (m_bIsWPFControl)
            {
                // For WPF, the image source swuhy is detached before any resource is freed.
                if (null != swuhy) { swuhy.Source = null; }
            }

            // FreeResources runs first, so tracked buffers, declarations and effects are gone
            // before the device swukp is disposed below.
            FreeResources();

            if (null != swuir) { swuir.Dispose(); swuir = null; }
            if (null != swuit) { swuit.Dispose(); swuit = null; }
            if (null != swuiv) { swuiv.Dispose(); swuiv = null; }
            if (null != swuiy) { swuiy.Dispose(); swuiy = null; }
            if (null != swujb) { swujb.Dispose(); swujb = null; }
            if (null != swuje) { swuje.Dispose(); swuje = null; }

            // These effect fields are checked again after FreeResources; the null checks skip any
            // that are already cleared.
            if (null != swuip) { swuip.Dispose(); swuip = null; }
            if (null != swuis) { swuis.Dispose(); swuis = null; }
            if (null != swuiu) { swuiu.Dispose(); swuiu = null; }
            if (null != swuix) { swuix.Dispose(); swuix = null; }
            if (null != swuja) { swuja.Dispose(); swuja = null; }
            if (null != swujd) { swujd.Dispose(); swujd = null; }
            if (null != swujk) { if (!swujk.IsDisposed) { swujk.Dispose(); } swujk = null; }

            if (null != swukp)
            {
                swukp.Dispose();
                swukp = null;
                // OnDeviceDestroyed is raised only for WPF hosts, and only when a device existed.
                if (m_bIsWPFControl) { OnDeviceDestroyed(EventArgs.Empty); }
            }

            if (m_bIsWPFControl)
            {
                // For WPF, swukn is reset to IntPtr.Zero and swuli is disposed.
                swukn = IntPtr.Zero;
                if (null != swuli) { swuli.Dispose(); swuli = null; }
            }

            if (null != swuke)
            {
                swuke.Dispose();
                swuke = null;
            }
        }

        /// <summary>
        /// swuif is cleared first, then the method returns without a device if the host control is
        /// under one pixel wide or high. The WinForms control swuhw is passed when set; otherwise
        /// the WPF control swuhx is used.
        /// </summary>
        private void InitializeDevice(bool recreate)
        {
            swuif = false;

            if (m_bIsWPFControl)
            {
                if (swuhx.ActualWidth < 1 || swuhx.ActualHeight < 1) { return; }
            }
            else
            {
                if (swuhw.Width < 1 || swuhw.Height < 1) { return; }
            }

            Boolean xnaDevice = (m_rendererDeviceType == RendererDeviceType.XNASearch);

            var control = (null == swuhw) ? (object)swuhx : swuhw;
            // settings.deviceType is copied from m_deviceTypeRE as it was before this call; only
            // the hardware path below overwrites it.
            EngineInitSettings settings = new EngineInitSettings
            {
                antiAliasFactor = m_uiAntiAliasFactor,
                waitForVSync = m_bVSync,
                forceDeviceCreateOnResize = m_bForceRecreateDeviceOnResize,
                deviceType = m_deviceTypeRE,
                designMode = m_bDesignMode,
                wpfControl = m_bIsWPFControl,

            };


            if (!xnaDevice)
            {
                // On this path both m_deviceTypeRE and settings.deviceType are forced to Hardware.
                // Any exception from yegxd is reported through EmitEngineMessage and not rethrown.
                try
                {
                    m_deviceTypeRE = settings.deviceType = Arction.RenderingDefinitions.DeviceType.Hardware;
                    this.yegxd(control, settings, recreate);
                }
                catch (Exception e)
                {
                    base.EmitEngineMessage(MessageSeverity.Error, EngineMessageType.CreateDevice, dyhxh.xrjrf(4585), e.ToString(), this, this, DateTime.Now);
                }
            }
            else
            {
                // On the XNA path only m_deviceTypeRE changes. Only EngineException is caught and
                // shown in a message box; other exceptions propagate to the caller.
                try
                {
                    m_deviceTypeRE = Arction.RenderingDefinitions.DeviceType.XNA;
                    this.yegxd(control, settings, recreate);
                }
                catch (Arction.RenderingEngine.EngineException e)
                {
                    MessageBox.Show(e.MessageType.ToString<EngineMessageType>(), e.ErrorDescription);
                }
            }
        }

        /// <summary>
        /// A request of 0 or 1 returns 0. Otherwise candidates are tried from the request down to
        /// 2, and the first one yegzh accepts is returned. For example, a request of 8 on a device
        /// that accepts 4 tries 8, 7, 6, 5, 4 and returns 4. If none is accepted, it returns 0. A
        /// null Direct3D returns the request unchanged with qualityLevels = 1.
        /// </summary>
        private uint GetSupportedAntiAliasFactor(Direct3D direct3D, uint requestedFactor, out int qualityLevels)
        {
            qualityLevels = 1;
            uint factor = 0;
            if (null != direct3D)
            {
                // The check uses a D16 depth format with an A8R8G8B8 back buffer.
                var depthFormat = Format.D16;
                var backBufferFormat = Format.A8R8G8B8;
                var found = false;
                if (1U >= requestedFactor)
                {
                    factor = 0U;
                    found = true;
                }
                else
                {
                    for (uint candidate = requestedFactor; 2U <= candidate; candidate--)
                    {
                        if (yegzh(depthFormat, backBufferFormat, (MultisampleType)candidate, out qualityLevels, direct3D))
                        {
                            factor = candidate;
                            found = true;
                            // More than one quality level only adds an internal
                            // MaxAntiAliasFactorSet message; either way the search stops at the
                            // first accepted candidate.
                            if (1 >= qualityLevels) { break; }
                            else
                            {
                                this.EmitEngineMessage(MessageSeverity.Internal, EngineMessageType.MaxAntiAliasFactorSet, EngineMessageType.MaxAntiAliasFactorSet.ToString<EngineMessageType>(), string.Format(dyhxh.xrjrf(4620), qualityLevels), this, null, DateTime.Now);
                            }
                            break;
                        }
                    }
                }
                if (found) { return factor; }
                else { return 0; }
            }
            else { return requestedFactor; }
        }

        /// <summary>
        /// Works like UnregisterVertexBuffer and also clears the caller's reference. If the object
        /// is not a dyhvx, the reference is left as it was.
        /// </summary>
        public override void DisposeVertexBuffer(ref object buffer)
        {
            var vertexBuffer = buffer as dyhvx;
            if (null != vertexBuffer)
            {
                lock (swuks)
                {
                    var index = swuil.IndexOf(vertexBuffer);
                    if (0 <= index)
                    {
                        swuil.RemoveAt(index);
                    }

                    if (!vertexBuffer.IsDisposed)
                    {
                        vertexBuffer.xygss();
                    }
                }

                buffer = null;
            }
        }

        /// <summary>
        /// Works like UnregisterIndexBuffer, with jtcms called outside the swukt lock, and also
        /// clears the caller's reference.
        /// </summary>
        public override void DisposeIndexBuffer(ref object buffer)
        {
            var indexBuffer = buffer as dyhvy;
            if (null != indexBuffer)
            {
                lock (swukt)
                {
                    var index = swuik.IndexOf(indexBuffer);
                    if (0 <= index)
                    {
                        swuik.RemoveAt(index);
                    }
                }
                if (!indexBuffer.IsDisposed) { indexBuffer.jtcms(); }

                buffer = null;
            }
        }

        /// <summary>
        /// A plain Surface is disposed directly. For a dyhwm, ndqdz and ndqea are disposed and
        /// nulled if still live, while ndqeb is left alone. Other types are ignored.
        /// </summary>
        public override void DisposeSurface(object surface)
        {
            var sur = surface as Surface;

            if (null != sur)
            {
                sur.Dispose();
            }
            else
            {
                var surfaceData = surface as dyhwm;
                if (null != surfaceData)
                {
                    if (null != surfaceData.ndqdz && !surfaceData.ndqdz.IsDisposed)
                    {
                        surfaceData.ndqdz.Dispose();
                        surfaceData.ndqdz = null;
                    }
                    if (null != surfaceData.ndqea && !surfaceData.ndqea.IsDisposed)
                    {
                        surfaceData.ndqea.Dispose();
                        surfaceData.ndqea = null;
                    }
                }
            }
        }

        /// <summary>
        /// An int is looked up in m_TextureUVContainer, and a Surface is read from its description.
        /// For a dyhwm, ndqea is used first, then ndqeb. A null argument, another type, or a dyhwm
        /// with neither yields (0, 0).
        /// </summary>
        public override PointInt GetSurfaceSize(object surface = null)
        {
            var size = new PointInt();

            if (null != surface)
            {
                if (surface is int)
                {
                    TextureUVBase s = m_TextureUVContainer.GetItem((int)surface);
                    size.X = s.Width;
                    size.Y = s.Height;
                }
                else if (surface is Surface)
                {
                    var sur = surface as Surface;
                    size.X = sur.Description.Width;
                    size.Y = sur.Description.Height;
                }
                else if (surface is dyhwm)
                {
                    var surfaceData = surface as dyhwm;
                    if (null != surfaceData.ndqea)
                    {
                        size.X = surfaceData.ndqea.Description.Width;
                        size.Y = surfaceData.ndqea.Description.Height;
                    }
                    else if (null != surfaceData.ndqeb)
                    {
                        size.X = surfaceData.ndqeb.Description.Width;
                        size.Y = surfaceData.ndqeb.Description.Height;
                    }
                }
            }

            return size;
        }

        /// <summary>
        /// Notify render system must paint primitive vertices for value based palette paint.
        /// </summary>
        /// <param name="v"></param>
        public override void SetPrimitiveVerticesPalettedByValue(bool v)
        {
            m_IsPrimitiveVerticesPalettedByValue = v;
        }

        /// <summary>
        /// Multisample antialiasing is enabled only for factors above 1, and m_AntiAliasState
        /// records the same choice. The blend states 1, 5 and 6 are then applied as raw Direct3D 9
        /// render-state values.
        /// </summary>
        private void SetAntiAliasRenderStates()
        {
            swukp.SetRenderState(RenderState.MultisampleAntialias, m_uiAntiAliasFactor > 1);
            m_AntiAliasState = (m_uiAntiAliasFactor > 1) ? AntialiasState.Enabled : AntialiasState.Disabled;

            this.SetBlendStates(1, 5, 6);
        }
        /// <summary>
        /// The ints go straight into the device's BlendOperation, SourceBlend and DestinationBlend
        /// states. Blending is always enabled here, and swulg and swulh record the source and
        /// destination factors last set.
        /// </summary>
        private void SetBlendStates(int blendOperation, int sourceBlend, int destinationBlend)
        {
            swukp.SetRenderState(RenderState.AlphaBlendEnable, true);
            swukp.SetRenderState(RenderState.BlendOperation, blendOperation);
            swukp.SetRenderState(RenderState.SourceBlend, sourceBlend);
            swukp.SetRenderState(RenderState.DestinationBlend, destinationBlend);

            // When swuie is set, alpha gets its own blend: Add, with InverseDestinationAlpha as
            // the source factor and SourceAlphaSaturated as the destination factor. Otherwise
            // separate alpha blending is turned off and alpha uses the colour factors.
            if (swuie)
            {
                swukp.SetRenderState(RenderState.SeparateAlphaBlendEnable, true);
                swukp.SetRenderState(RenderState.BlendOperationAlpha, BlendOperation.Add);
                swukp.SetRenderState(RenderState.SourceBlendAlpha, Blend.InverseDestinationAlpha);
                swukp.SetRenderState(RenderState.DestinationBlendAlpha, Blend.SourceAlphaSaturated);
            }
            else
            {
                swukp.SetRenderState(RenderState.SeparateAlphaBlendEnable, false);
            }

            this.swulg = sourceBlend;
            this.swulh = destinationBlend;
        }
        #endregion
    }
}
