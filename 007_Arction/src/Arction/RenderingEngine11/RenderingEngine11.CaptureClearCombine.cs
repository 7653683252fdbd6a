/*
 * Handles the Direct3D 11 engine's lifetime, capture, clearing, vertex-colour changes and geometry
 * merging, all working on shared device state. The constructor sets default field values, then
 * blocks until a background draw thread signals that it is ready. Dispose shuts down the
 * dispatcher in kmkjj, disposes the tracked DrawData and clears references. Capture methods read
 * either the render-target texture kmkcr or a container entry, while Clear, ClearStencil and
 * ClearDataFromStencil issue commands through the context kmkbn against the views kmkbo and kmkhi.
 * ClearDataFromStencil and InitializeXYDraw compare bindings against the cached fields kmkjp,
 * kmkjl, kmkjm, kmkjq and kmkjr, so code that binds these objects directly must update the
 * matching field. CombineDrawData appends the vertex, index or per-point arrays of several tgkww
 * objects onto the first valid one, and AppendIndices shifts the appended indices.
 */
using System;
using System.Collections.Generic;

namespace Arction.RenderingEngine11
{
    /// <summary>
    /// Engine class DirectX11.
    /// </summary>
    public partial class RenderingEngine11 : RenderingEngine.RenderingEngineBase, RenderingDefinitions.IDebugRE
    {
        /// <summary>
        /// Occurs after <b>Device.OnReset</b>.
        /// </summary>
        protected override void OnDeviceReset(EventArgs e)
        {
            // Raises kmkbi with this engine as the sender; when nothing has subscribed, the reset
            // passes without any call.
            if (kmkbi != null)
                kmkbi(this, e);
        }

        /// <summary>
        /// Returns kmkji itself by reference, so entering and exiting it locks the one SpinLock.
        /// </summary>
        internal ref System.Threading.SpinLock DeviceAccess
        {
            get
            {
                return ref kmkji;
            }
        }

        /// <summary>
        /// Creates instance of RenderingEngine11.
        /// </summary>
        /// <remarks>
        /// Spawns new DrawThread.
        /// </remarks>
        public RenderingEngine11()
        {
            kmkay = true;
            kmkbc = new List<tgkye>();
            kmkbe = new RenderingDefinitions.PointFloat(0.5f, 0.5f);
            // The value -1 marks kmkbs, kmkbt and kmkbu as holding no texture-container entry;
            // BeginRenderWPF tests kmkbt with 0 <= before using it as an id.
            kmkbs = -1;
            kmkbt = -1;
            kmkbu = -1;
            kmkck = SharpDX.Direct3D9.Format.A8R8G8B8;
            kmkco = new SharpDX.DXGI.SampleDescription(0, 0);
            kmkdc = System.IntPtr.Zero;
            kmkdi = RenderingDefinitions.GPUPreference.PerformancePreferred;
            kmkdo = true;
            kmkdp = true;
            kmkds = true;
            kmkdt = true;
            // Allocates three pixel-shader slots; this constructor leaves all of them null.
            kmkep = new SharpDX.Direct3D11.PixelShader[3];
            kmkhu = SharpDX.Matrix.Identity;
            kmkia = SharpDX.Direct3D9.Format.A8R8G8B8;
            kmkib = 1;
            kmkic = 1;
            kmkid = 32;
            kmkie = -1;
            kmkif = -1;
            kmkig = -1;
            kmkii = new List<RenderingDefinitions.Light3D>();
            kmkim = -1;
            kmkiq = true;
            // SpinLock(false) turns off owner-thread tracking for kmkja, while kmkld below is
            // created with tracking on, so re-entry by the thread that already holds kmkld throws
            // instead of spinning forever.
            kmkja = new System.Threading.SpinLock(false);
            kmkjb = new tgkwe();
            kmkjf = true;
            kmkjg = true;
            kmkjk = -1;
            kmkjn = new RenderingDefinitions.RectangleRD(0, 0, -1, -1);
            kmkkh = new System.IntPtr(0);
            kmklb = new Dictionary<RenderingDefinitions.SharedFont, SharpDX.DirectWrite.TextFormat>();
            // Keys of kmklc are compared with the tgkwu comparer instead of the default equality
            // of tgkwv.
            kmklc = new Dictionary<tgkwv, tgkxz>(new tgkwu());
            kmkld = new System.Threading.SpinLock(true);
            kmkle = 30;
            kmklh = (RenderingEngine11.fjtoz.mtjdu);
            kmkls = kmklr;
            kmklt = true;
            m_sizeTextDPI = new SharpDX.Size2F(96, 96);
            m_sizeTextDpiFactor = new RenderingDefinitions.PointFloat(1f, 1f);

            {
                // fjtpa gives the draw thread this engine through qfqgz, and carries the event
                // qfqha that the constructor waits on below.
                fjtpa drawThreadInit = new fjtpa
                {
                    qfqgz = (this),
                };
                // The list is created before the draw thread starts, so it already exists when
                // yqfeg begins running.
                m_listBlacklistedAdapters = new List<RenderingEngine.RenderingEngineBase.AdapterBlacklistInfo>();
                drawThreadInit.qfqha = new System.Threading.ManualResetEvent(false);

                // IsBackground lets the process exit while this thread is still running.
                System.Threading.Thread drawThread = new System.Threading.Thread(new System.Threading.ThreadStart(drawThreadInit.yqfeg)) { IsBackground = true };
                drawThread.Start();
                // Blocks the constructor for up to 20000 ms (20 s) waiting on qfqha; on timeout it
                // throws, so no instance is returned unless the draw thread has signalled.
                if (!drawThreadInit.qfqha.WaitOne(20000))
                    throw new Exception(tgkyp.hmfno(30087));
                drawThreadInit.qfqha.Dispose();
            }

            kmkjc = null;
            // kmkim takes the value kmkik had before the increment: with kmkik at 3 this instance
            // gets 3 and kmkik becomes 4. kmkil counts instances and is decremented once in
            // Dispose.
            kmkim = kmkik++;
            kmkil++;
            m_uiAntiAliasFactor = 32;
        }

        /// <summary>
        /// Releases all VertexBuffers, Textures, Shaders, etc. Also D3D and LayoutManager and DrawThread gently.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Set before anything is released, so kmkio is already true while the dispatcher and
            // the DrawData below are being torn down.
            kmkio = true;
            if (disposing)
            {
#pragma warning disable 1682
                if (kmkjj != null)
                {
                    // Asks the dispatcher in kmkjj to shut down at Render priority, then polls
                    // every 10 ms until HasShutdownFinished is true or kmkkv milliseconds have
                    // passed since the start tick.
                    kmkjj.BeginInvokeShutdown(System.Windows.Threading.DispatcherPriority.Render);
                    int tickCountNow = System.Environment.TickCount;
                    while (!kmkjj.HasShutdownFinished)
                    {
                        System.Threading.Thread.Sleep(10);
                        // Example: with a start tick of 1000 and kmkkv of 500, the first poll
                        // after tick 1500 emits the error and abandons the wait, and Dispose
                        // carries on without the shutdown having finished.
                        if (tickCountNow + kmkkv < System.Environment.TickCount)
                        {
                            EmitEngineMessage(RenderingDefinitions.MessageSeverity.Error,
                                              RenderingDefinitions.EngineMessageType.RenderingEngine,
                                              tgkyp.hmfno(30114),
                                              tgkyp.hmfno(30037),
                                              this, this, DateTime.Now);
                            break;
                        }
                    }
                    kmkjj = null;
                }
                drhmm();
                if (kmkbm != null)
                {
                    lock (kmkbm)
                    {
                        // Each live reference is disposed and its Target cleared. The next pass
                        // over the same last node then finds it dead and removes it, and the loop
                        // ends when the list is empty.
                        while (kmkbm.Last != null)
                        {
                            System.WeakReference reference = kmkbm.Last.Value;
                            if (reference.IsAlive && reference.Target != null)
                            {
                                RenderingEngine.DrawData drawData = reference.Target as RenderingEngine.DrawData;
                                // Debug stacks are printed before the DrawData is disposed, while
                                // the object is still intact.
                                drawData.PrintDebugStacks();
                                (drawData as tgkww).Dispose();
                                reference.Target = null;
                            }
                            else
                            {
                                kmkbm.RemoveLast();
                            }
                        }
                        kmkbm.Clear();
                    }
                }
#pragma warning restore 1682
            }

            kmkjc = null;
            kmkjj = null;
            kmkdk = null;
            kmkdl = null;
            kmkdc = System.IntPtr.Zero;

            kmkeo = null;
            kmkhe = null;

            kmkbb = null;
            kmkeq = null;
            kmkbb = null;
            kmkeq = null;
            kmkbo = null;
            kmkcp = 0;
            m_uiFrameCount = 0;
            m_lFrameCountFailed = 0;
            kmkbm = null;

            // kmkin is only set at the very end of Dispose, so a second Dispose call does not
            // decrement the instance count kmkil again.
            if (!kmkin)
                kmkil--;

            kmkjb = null;
            kmkdu = null;
            kmkkh = System.IntPtr.Zero;
            // base.Dispose runs only after this class has dropped its own references.
            base.Dispose(disposing);
            kmkin = true;
        }

        /// <summary>
        /// Sets X and Y rendering functions to be used in the engine.
        /// </summary>
        public override void InitializeXYDraw()
        {
            // Passes the back-buffer size held in m_iBackBufferW and m_iBackBufferH, which
            // BeginRenderWPF updates on each call.
            drhlr(m_iBackBufferW, m_iBackBufferH);
            drhjn();
            // Clearing kmkjr together with the bound geometry shader keeps the cached binding in
            // step with the context; ClearDataFromStencil uses the same null test to skip
            // redundant calls.
            if (kmkjr != null)
            {
                kmkbn.GeometryShader.Set(null);
                kmkjr = null;
            }
        }

        /// <summary>
        /// Returns false for a null texture, a disposed texture or a size mismatch, so
        /// BeginRenderWPF treats all three cases as needing a new target.
        /// </summary>
        private bool IsTextureOfSize(SharpDX.Direct3D11.Texture2D texture, int width, int height)
        {
            return (texture != null
                    && !texture.IsDisposed
                    && texture.Description.Width == width
                    && texture.Description.Height == height);
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls to these hooks, including the evaluation of their
        /// arguments, wherever the DEBUG symbol is not defined at the call site; both bodies are
        /// empty.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void TraceTexture(SharpDX.Direct3D11.Texture2D texture, string label)
        {
        }

        [System.Diagnostics.Conditional("DEBUG")]
        private void TraceRenderTarget(tgkya renderTarget, string label)
        {
        }

        /// <summary>
        /// Initializes rendering window for WFP RenderingTarget below.
        /// Sets RenderTarget to backbuffer unless _16bitTextures and BeginRenderLink16 is in use.
        /// In case of _16BitTextures backbuffer is available only after SaveBackBuffer method with intensityLink16 textures.
        /// Use this method when drawing to backbuffer is wanted.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public override void BeginRenderWPF(int width, int height)
        {
            // The size is stored first, because each branch below builds its surface from width
            // and height.
            m_iBackBufferW = width;
            m_iBackBufferH = height;
            // Exactly one of three paths runs: the auxiliary surface, the save surface, or the
            // default render target kmkcr.
            if (m_bUseAuxSurface)
            {
                // In this mode kmkct is disposed and replaced by a drhlq surface of the new size
                // on every call, whether or not the size changed.
                RenderingEngine.RenderingEngineBase.DisposeItem(ref kmkct);
                kmkct = drhlq(width, height);
                m_TextureUVContainer.AddRef(kmkbs);
                drhlf(kmkct, false);
            }
            else if (m_bUseSaveSurface)
            {
                // Releases container entry kmkbu, wraps a fresh kmkcs in a tgkya, and records
                // kmkbs in kmkbt so that a later call on the default path rebinds that target
                // first.
                m_TextureUVContainer.DisposeItem(ref kmkbu);
                kmkcs = drhlq(width, height);
                tgkya renderTarget = new tgkya(this, kmkcs, true);
                kmkbt = kmkbs;
                m_TextureUVContainer.AddRef(kmkbs);
                drhlg(renderTarget);
            }
            else
            {
                // A saved target id that the save-surface path left in kmkbt is rebound once, then
                // reset to -1 so the next call does not rebind it again.
                if (0 <= kmkbt)
                {
                    tgkya renderTarget = (tgkya)m_TextureUVContainer.GetItem(kmkbt);
                    drhlg(renderTarget);

                    kmkbt = -1;
                }

                // kmkcr is reallocated only when it is missing, disposed or a different size.
                // Resizing from 800x600 to 1024x768 disposes it and binds a new drhlp target,
                // while a repeat call at 1024x768 keeps it.
                if (!IsTextureOfSize(kmkcr, width, height))
                {
                    RenderingEngine.RenderingEngineBase.DisposeItem(ref kmkcr);

                    tgkya renderTarget = drhlp(width, height);
                    drhlg(renderTarget);

                    // The front-buffer-changed flag is cleared only when a new target was made and
                    // the front buffer is available.
                    if (m_bFrontBufferAvailableChanged && m_bFrontBufferAvailable)
                        m_bFrontBufferAvailableChanged = false;
                }
            }

            kmkdp = false;
        }

        /// <summary>
        /// Calculates distance between camera and closest vertex in the object. Return value is float NaN if distance is unavailable.
        /// </summary>
        public override float CalculateWallDistance(RenderingEngine.DrawData dd, ref SharpDX.Vector3 camLocation, ref float fRefDistance)
        {
            // Meshes other than tgkww have no vertex array here; they return NaN and leave
            // fRefDistance unchanged.
            if (dd is tgkww)
            {
                tgkww mesh = (tgkww)dd;
                float fCalc = float.NaN;
                tgkxq[] vertices = mesh.xaacg;
                int iLen = vertices.Length;
                // fRefDistance starts at Single.MaxValue and keeps the smallest squared distance.
                // Vertices at squared distances 9, 4 and 16 leave it at 4; with no vertices it
                // stays at Single.MaxValue.
                fRefDistance = Single.MaxValue;
                for (int v = 0; v < iLen; v++)
                {
                    SharpDX.Vector3 vVertex; vVertex.X = vertices[v].iidqs.X; vVertex.Y = vertices[v].iidqs.Y; vVertex.Z = vertices[v].iidqs.Z;
                    // The squared distance avoids a square root and orders vertices the same way
                    // the true distance would.
                    fCalc = SharpDX.Vector3.DistanceSquared(camLocation, vVertex);
                    if (fCalc < fRefDistance)
                        fRefDistance = fCalc;
                }

                return fCalc;
            }

            return float.NaN;
        }

        /// <summary>
        /// Captures texture to <b>RenderingDefinitions.IBitmapData</b> in systems memory. Texture defaults to 'WinIDLink' texture
        /// if not specified (supported from v8.7.0).
        /// </summary>
        public override RenderingDefinitions.IBitmapData CaptureRenderTargetToBitmap(int texture = -1)
        {
            tgkya renderTarget = null;
            int nTexture = -1;
            // An id passed in explicitly is read from the container and stays the caller's. With
            // the default -1, GetRenderTarget supplies an id, and nTexture records it so the entry
            // can be released after the capture.
            if (0 <= texture)
                renderTarget = (tgkya)m_TextureUVContainer.GetItem(texture);
            else
            {
                nTexture = GetRenderTarget();
                renderTarget = (tgkya)m_TextureUVContainer.GetItem(nTexture);
            }
          
            if (renderTarget != null && !renderTarget.IsDisposed)
            {
                // drhoa copies the target into system memory before the temporary container entry
                // is released.
                var bmd = drhoa(renderTarget, null);
                if (0 <= nTexture)
                    m_TextureUVContainer.DisposeItem(nTexture);

                return bmd;
            }

            // A missing or disposed target gives null.
            return null;
        }

        /// <summary>
        /// Captures <b>WindowID</b> to DirectX11.IBitmapData matrix in systems memory.
        /// </summary>
        public override RenderingDefinitions.IBitmapData CaptureToBitmap(RenderingDefinitions.BitmapAntialiasOptions antialiasOptions)
        {
            // Reads kmkcr, the default render target that BeginRenderWPF keeps at the back-buffer
            // size, and passes the antialias options to drhob.
            return drhob(kmkcr, antialiasOptions);
        }

        /// <summary>
        /// <b>OBSOLETE</b>.<br />Captures surface to byte buffer in systems memory.
        /// </summary>
        public override byte[] CaptureToByteArray(out int width, out int height, out RenderingDefinitions.PixelFormat format)
        {
            // The outputs are preset so that the early null return leaves format 0 and width and
            // height at -1.
            format = 0;
            width = -1;
            height = -1;
            if (kmkcr == null || kmkbn == null)
                return null;

            format = RenderingDefinitions.PixelFormat.BGRA_Un;
            SharpDX.Direct3D11.Texture2DDescription d3dd = kmkcr.Description;
            // drhkc returns a separate texture that this method maps for reading and then
            // disposes; kmkcr itself is not mapped here.
            SharpDX.Direct3D11.Texture2D texture2D = drhkc(kmkcr);
            SharpDX.DataStream rds;
            SharpDX.DataBox rdb = kmkbn.MapSubresource(texture2D, 0, 0, SharpDX.Direct3D11.MapMode.Read, SharpDX.Direct3D11.MapFlags.None, out rds);

            int iWidth = d3dd.Width;
            int iHeight = d3dd.Height;
            System.IntPtr pointerData = rds.DataPointer;
            int destWidth = iWidth * RenderingEngine.RenderingEngineBase.BytesPerPixelBGRA_Un;
            byte[] data = new byte[destWidth * iHeight];
            // GPU rows can be padded, so RowPitch may exceed the packed row size. If
            // BytesPerPixelBGRA_Un is 4, width 100 gives 400-byte rows; with a RowPitch of 512,
            // each row copies 400 bytes and the source pointer advances 512. When the two sizes
            // match, one bulk copy is enough.
            if (destWidth != rdb.RowPitch)
            {
                int indexDest = 0;
                for (int indexSrc = 0; indexSrc < iHeight; indexSrc++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(pointerData, data, indexDest, destWidth);
                    pointerData += rdb.RowPitch;
                    indexDest += destWidth;
                }
            }
            else
                System.Runtime.InteropServices.Marshal.Copy(pointerData, data, 0, data.Length);

            // Unmap comes before the stream and the texture are disposed; the copied byte array
            // stays valid afterwards.
            kmkbn.UnmapSubresource(texture2D, 0);
            rds.Dispose();
            texture2D.Dispose();

            width = iWidth;
            height = iHeight;
            return data;
        }

        /// <summary>
        /// Changes vertex color of data. Returns the original color of previous value. Return value 0 means color can not be changed.
        /// </summary>
        /// <param name="drawData">Value of <b>RenderingEngine.DrawData</b> type.</param>
        /// <param name="colorHighlight">New color.</param>
        public override int ChangeVerticeColors2D(RenderingEngine.DrawData drawData, int colorHighlight)
        {
            tgkww data = drawData as tgkww;
            // Input that is not a tgkww returns 0 and changes nothing.
            if (data == null)
                return 0;

            int oldColor = 0;
            // The previous colour is read from the first vertex only; a null or empty xaacd also
            // returns 0, but the data is still marked dirty below.
            if (data.xaacd != null && 0 < data.xaacd.Length)
            {
                oldColor = data.xaacd[0].ilawl;

                for (int i = 0; i < data.xaacd.Length; i++)
                    data.xaacd[i].ilawl = colorHighlight;
            }

            data.MarkVertexDataDirty();
            return oldColor;
        }

        /// <summary>
        /// Changes vertex color of DrawData3D. <b>DrawData3D</b>. Returns the original color of previous value of the first vertex. Return value -1 means color can not be changed.
        /// </summary>
        /// <param name="drawData3DDirectX">Mesh to be altered.</param>
        /// <param name="colorHighlight">New color.</param>
        public override int ChangeVerticeColors3D(object drawData3DDirectX, RenderingDefinitions.ColorRD colorHighlight)
        {
            // A single tgkww returns the first-vertex colour from before the change, as reported
            // by SetMeshVertexColor.
            if (drawData3DDirectX is tgkww)
            {
                tgkww mesh = drawData3DDirectX as tgkww;
                return SetMeshVertexColor(ref colorHighlight, ref mesh);
            }

            if (drawData3DDirectX is RenderingEngine.EngineMesh)
            {
                // Walks the EngineMesh chain through Next; any node whose DrawData is not a tgkww
                // is rebuilt with UpdateMeshDrawData before it is recoloured.
                for (RenderingEngine.EngineMesh nextMesh = (drawData3DDirectX as RenderingEngine.EngineMesh); nextMesh != null; nextMesh = nextMesh.Next)
                {
                    tgkww mesh = nextMesh.DrawData as tgkww;
                    if (mesh == null)
                    {
                        UpdateMeshDrawData(nextMesh);
                        mesh = nextMesh.DrawData as tgkww;
                    }

                    SetMeshVertexColor(ref colorHighlight, ref mesh);
                }
            }

            return -1;
        }

        /// <summary>
        /// Recolours the first non-empty store, checked in the order xaacg, xaacf, xaacj. For xaacj
        /// a single colour in xaacu is replaced instead of one per vertex. Returns 0 when none of
        /// the stores holds data, and then pushes the change with drhlu(ref mesh, false).
        /// </summary>
        private int SetMeshVertexColor(ref RenderingDefinitions.ColorRD color, ref tgkww mesh)
        {
            int iPrevColor = 0;
            // ToArgb packs the colour into one int, the same form as the stored vertex colour that
            // is returned as the previous value.
            int iColor = color.ToArgb();
            if (mesh.xaacg != null && 0 < mesh.xaacg.Length)
            {
                iPrevColor = mesh.xaacg[0].iidqu;
                for (int i = 0; i < mesh.xaacg.Length; i++)
                    mesh.xaacg[i].iidqu = iColor;
            }
            else if (mesh.xaacf != null && 0 < mesh.xaacf.Length)
            {
                iPrevColor = mesh.xaacf[0].Color;
                for (int i = 0; i < mesh.xaacf.Length; i++)
                    mesh.xaacf[i].Color = iColor;
            }
            else  if (mesh.xaacj != null && 0 < mesh.xaacj.Length)
            {
                iPrevColor = mesh.xaacu;
                mesh.xaacu = iColor;
            }

            mesh.MarkVertexDataDirty();
            drhlu(ref mesh, false);
            return iPrevColor;
        }

        /// <summary>
        /// Clears current render target using specified color.
        /// </summary>
        /// <param name="color">Clear color.</param>
        /// <param name="depth">ClearDepthStencilViewDepth.</param>
        /// <param name="stencil">ClearDepthStencilViewStencil</param>
        public override void Clear(RenderingDefinitions.ColorRD color, float depth = 1.0f, int stencil = 0)
        {
            SharpDX.Mathematics.Interop.RawColor4 rColor;
            // Byte channels in the range 0..255 become floats in 0..1: 255 gives 1.0 and 128 gives
            // about 0.502.
            rColor.A = color.A / 255.0f;
            rColor.B = color.B / 255.0f;
            rColor.G = color.G / 255.0f;
            rColor.R = color.R / 255.0f;

            // Clears the colour view kmkbo. The depth-stencil view kmkhi is cleared only when it
            // exists, and the byte cast keeps the low 8 bits of stencil, so 257 becomes 1.
            kmkbn.ClearRenderTargetView(kmkbo, rColor);
            if (kmkhi != null)
                kmkbn.ClearDepthStencilView(kmkhi, SharpDX.Direct3D11.DepthStencilClearFlags.Depth | SharpDX.Direct3D11.DepthStencilClearFlags.Stencil, depth, ((byte)(stencil)));
        }

        /// <summary>
        /// Render a depth mask into the depth-stencil buffer for succeeding use with 
        /// the stencil buffer.<br />This depth mask is actually same as drawData geometry.
        /// </summary>
        /// <remarks>
        /// BeginRender must be called first.<br />
        /// You should clear stencil first using ClearStencil method.
        /// </remarks>
        public override void ClearDataFromStencil(RenderingEngine.DrawData drawData)
        {
            if (drawData == null)
                return;

            tgkww mesh = drawData as tgkww;
            // Skips meshes with no vertex count (xaadf), no stride (xaadi), or of kind ftlcc,
            // since none of these can be drawn into the mask.
            if (mesh == null || mesh.xaadf == 0 || mesh.xaadi == 0 || mesh.xaabz == tgkww.rwyhg.ftlcc)
                return;

            // kmkhh is rebuilt with drhmj when it is absent or its size differs from kmkcr, so
            // kmkcr must already exist when this is called.
            if (kmkhh == null || kmkcr.Description.Width != kmkhh.Description.Width || kmkcr.Description.Height != kmkhh.Description.Height)
                drhmj();

            SharpDX.Direct3D11.DepthStencilStateDescription depthStateDesc;
            depthStateDesc = new SharpDX.Direct3D11.DepthStencilStateDescription();
            // Starts from the current depth state's description when there is one, so only
            // DepthWriteMask changes; drhml then builds the replacement with the tkpdq option.
            if (kmkbw != null)
                depthStateDesc = kmkbw.Description;
            depthStateDesc.DepthWriteMask = SharpDX.Direct3D11.DepthWriteMask.All;
            RenderingEngine.RenderingEngineBase.DisposeItem(ref kmkbw);
            kmkbw = drhml(fjtov.tkpdq, depthStateDesc);

            if (mesh.xaaca == null || mesh.xaaca.IsDisposed)
                drhls(ref mesh);
            RenderingDefinitions.PointFloat order0xaxis;
            // Line primitives use the kmkbe offset, which the constructor sets to (0.5, 0.5);
            // other topologies use (0, 0).
            if (mesh.xaade == SharpDX.Direct3D.PrimitiveTopology.LineList || mesh.xaade == SharpDX.Direct3D.PrimitiveTopology.LineStrip)
                order0xaxis = kmkbe;
            else
                order0xaxis = new RenderingDefinitions.PointFloat(0, 0);
            drhjo(1f,order0xaxis, false, 0, 1f, true);
            // kmkjp caches the bound vertex shader, so Set is skipped when kmkea is already bound.
            if (kmkjp != kmkea)
            {
                kmkbn.VertexShader.Set(kmkea);
                kmkjp = kmkea;
            }

            // Culling is switched off for this draw so that faces of either winding reach the
            // stencil; the original mode is saved here and restored at the end.
            SharpDX.Direct3D11.CullMode cullMode = kmkcd.CullMode;
            if (cullMode != SharpDX.Direct3D11.CullMode.None)
            {
                kmkcd.CullMode = SharpDX.Direct3D11.CullMode.None;
                RenderingEngine.RenderingEngineBase.DisposeItem(ref kmkcc);
                kmkcc = new SharpDX.Direct3D11.RasterizerState(kmkcn, kmkcd);
            }

            drhlu(ref mesh, true);
            // A full binding also adds the instance, time-stamp and colour streams when the mesh
            // has them.
            BindVertexBuffers(mesh, true);
            if (kmkjl != mesh.xaade)
            {
                kmkbn.InputAssembler.PrimitiveTopology = mesh.xaade;
                kmkjl = mesh.xaade;
            }

            if (kmkjm != mesh.xaaca)
            {
                kmkbn.InputAssembler.InputLayout = mesh.xaaca;
                kmkjm = mesh.xaaca;
            }

            // Binding only the depth-stencil view kmkhi, with no colour target and no pixel or
            // geometry shader, means this draw writes depth and stencil and nothing else.
            kmkbn.Rasterizer.State = kmkcc;
            kmkbn.OutputMerger.SetDepthStencilState(kmkbw, 1);
            kmkbn.OutputMerger.SetRenderTargets(kmkhi);
            if (kmkjq != null)
            {
                kmkbn.PixelShader.Set(null);
                kmkjq = null;
            }

            if (kmkjr != null)
            {
                kmkbn.GeometryShader.Set(null);
                kmkjr = null;
            }

            // Draws indexed with xaadg indices when an index buffer exists, otherwise draws xaadf
            // vertices.
            if (mesh.xaacz != null)
            {
                kmkbn.InputAssembler.SetIndexBuffer(mesh.xaacz, SharpDX.DXGI.Format.R32_UInt, 0);
                kmkbn.DrawIndexed(mesh.xaadg, 0, 0);
            }
            else
                kmkbn.Draw(mesh.xaadf, 0);

            // Replaces the depth state used for the mask with one built from the same description
            // with tkpdr, then restores kmkbo as the colour target alongside kmkhi.
            depthStateDesc = kmkbw.Description;
            RenderingEngine.RenderingEngineBase.DisposeItem(ref kmkbw);
            kmkbw = drhml(fjtov.tkpdr, depthStateDesc);
            kmkbn.OutputMerger.SetDepthStencilState(kmkbw, 1);
            kmkbn.OutputMerger.SetRenderTargets(kmkhi, kmkbo);
            // Only when culling was changed is the rasterizer state rebuilt with the saved mode
            // and rebound.
            if (cullMode != SharpDX.Direct3D11.CullMode.None)
            {
                kmkcd.CullMode = cullMode;
                RenderingEngine.RenderingEngineBase.DisposeItem(ref kmkcc);
                kmkcc = new SharpDX.Direct3D11.RasterizerState(kmkcn, kmkcd);
                kmkbn.Rasterizer.State = kmkcc;
            }
        }

        /// <summary>
        /// With fullBinding, and under a lock on kmkbn, an instanced mesh (xaada set) gets its
        /// streams in this order: slot 0 is xaacy with stride xaadi, then xaada, then the tgkwx
        /// time stamps xaadp, then colours xaadb followed by xaadc or else xaadd. Without
        /// fullBinding only slots 0 and 1 are set, and xaada uses stride xaadj. A mesh without
        /// xaada binds xaacy alone.
        /// </summary>
        private void BindVertexBuffers(tgkww mesh, bool fullBinding = true)
        {
            if (fullBinding)
            {
                lock (kmkbn)
                {
                    if (mesh.xaada != null)
                    {
                        // Two slots to start with; colours add two and tgkwx time stamps add one.
                        // This count must match the iBufferIndex increments below: a time-stamped
                        // mesh with colours uses five slots.
                        int vertexBuffersLength = 2;
                        bool coloursPresent = mesh.xaacm != null;
                        if (coloursPresent)
                            vertexBuffersLength += 2;
                        tgkwx timeStampedData = mesh as tgkwx;
                        if (timeStampedData != null)
                            vertexBuffersLength++;

                        // drhlv always runs on this full path, but on the short path only when
                        // InstanceDataDirty is set.
                        drhlv(mesh);

                        SharpDX.Direct3D11.Buffer[] vertexBuffers = new SharpDX.Direct3D11.Buffer[vertexBuffersLength];
                        int[] vertexBuffersStrides = new int[vertexBuffersLength];
                        // new int[] leaves every offset at zero, so each stream is read from the
                        // start of its buffer.
                        int[] vertexBuffersOffsets = new int[vertexBuffersLength];
                        int iBufferIndex = 0;
                        vertexBuffers[iBufferIndex] = mesh.xaacy;
                        vertexBuffersStrides[iBufferIndex] = mesh.xaadi;
                        iBufferIndex++;
                        vertexBuffers[iBufferIndex] = mesh.xaada;
                        // The instance stride depends on whether xaacm colours exist: 12 bytes
                        // with them, 8 without.
                        if (coloursPresent)
                            vertexBuffersStrides[iBufferIndex] = 12;
                        else
                            vertexBuffersStrides[iBufferIndex] = 8;
                        iBufferIndex++;
                        if (timeStampedData != null)
                        {
                            vertexBuffers[iBufferIndex] = timeStampedData.xaadp;
                            vertexBuffersStrides[iBufferIndex] = 4;
                            iBufferIndex++;
                        }

                        if (coloursPresent)
                        {
                            vertexBuffers[iBufferIndex] = mesh.xaadb;
                            vertexBuffersStrides[iBufferIndex] = 4;
                            iBufferIndex++;
                            if (mesh.xaadc != null)
                            {
                                vertexBuffers[iBufferIndex] = mesh.xaadc;
                                vertexBuffersStrides[iBufferIndex] = 8;
                            }
                            else
                            {
                                vertexBuffers[iBufferIndex] = mesh.xaadd;
                                vertexBuffersStrides[iBufferIndex] = 12;
                            }

                            iBufferIndex++;
                        }

                        kmkbn.InputAssembler.SetVertexBuffers(0, vertexBuffers, vertexBuffersStrides, vertexBuffersOffsets);
                    }
                    else
                        kmkbn.InputAssembler.SetVertexBuffers(0, new SharpDX.Direct3D11.VertexBufferBinding(mesh.xaacy, mesh.xaadi, 0));
                }
            }
            else if (mesh.xaada != null)
            {
                if (mesh.InstanceDataDirty)
                    drhlv(mesh);
                int[] strides = new int[2];
                int[] offsets = new int[2];
                strides[0] = mesh.xaadi;
                strides[1] = mesh.xaadj;
                offsets[0] = 0;
                offsets[1] = 0;
                SharpDX.Direct3D11.Buffer[] buffers = new SharpDX.Direct3D11.Buffer[2];
                buffers[0] = mesh.xaacy;
                buffers[1] = mesh.xaada;
                kmkbn.InputAssembler.SetVertexBuffers(0, buffers, strides, offsets);
            }
            else
                kmkbn.InputAssembler.SetVertexBuffers(0, new SharpDX.Direct3D11.VertexBufferBinding(mesh.xaacy, mesh.xaadi, 0));
            if (mesh != null && mesh.xaacy != null)
                mesh.xaacy.uoeuo();
        }

        /// <summary>
        /// Clears stencil.
        /// </summary>
        /// <param name="color">Specifies the stencil texture is cleared color.</param>
        /// <param name="stencil">Specifies the byte to clear all buffer bit field.</param>
        public override void ClearStencil(RenderingDefinitions.ColorRD color, int stencil = 0)
        {
            if (kmkhh == null || kmkcr.Description.Width != kmkhh.Description.Width || kmkcr.Description.Height != kmkhh.Description.Height)
                drhmj();
            // Only the Stencil flag is set, so the 0.0f depth value is ignored and depth is kept;
            // the byte cast keeps the low 8 bits of stencil.
            kmkbn.ClearDepthStencilView(kmkhi, SharpDX.Direct3D11.DepthStencilClearFlags.Stencil, 0.0f, (byte)stencil);
        }

        /// <summary>
        /// Combines multiple RenderingDefinitions.DrawData objects into a single one that can be added / inserted with a single Add / Insert call.
        /// </summary>
        /// <param name="listData">List of DrawData objects to be combined.</param>
        /// <param name="isMiteredThickPolyLine">True if DrawData is mitered thick poly-line.</param>
        /// <param name="disposeOldDDs">If true, old DrawData objects are disposed after the operation and thus cannot be used again.</param>
        public override RenderingEngine.DrawData CombineDrawData(List<RenderingEngine.DrawData> listData,
                                                                 bool isMiteredThickPolyLine = false, bool disposeOldDDs = true)
        {
            // Null or empty input returns null without touching anything.
            if (listData == null || listData.Count == 0)
                return null;
            tgkww mongoCombinedDrawData = null;
            // A single item is returned as it is when disposeOldDDs is true (the caller's list is
            // emptied). Otherwise the result of odnfl() is returned and the input object stays
            // with the caller. A single item that is not a tgkww throws.
            if (listData.Count == 1)
            {
                if (listData[0] == null)
                    return null;

                mongoCombinedDrawData = listData[0] as tgkww;
                if (mongoCombinedDrawData == null)
                    throw new ArgumentException(tgkyp.hmfno(30010));
                if (disposeOldDDs)
                    listData.Clear();
                else
                    mongoCombinedDrawData = mongoCombinedDrawData.odnfl();

                return mongoCombinedDrawData;
            }

            // The capacity is Count - 1 because the first valid item becomes the base and is not
            // added to this list.
            List<tgkww> mongoList = new List<tgkww>(listData.Count - 1);
            tgkww mongo = null;
            int totalPointsCount = 0;
            int totalIndexCount = 0;
            int totalPointDataCount = 0;
            for (int i = 0, len = listData.Count; i < len; ++i)
            {
                mongo = listData[i] as tgkww;
                if (mongo == null)
                    continue;

                int iPoints = mongo.lptgg;
                // Items with zero lptgg points add nothing. With disposeOldDDs they are disposed
                // here, since nothing else keeps them.
                if (iPoints == 0)
                {
                    if (disposeOldDDs)
                        mongo.Dispose();

                    continue;
                }

                // first of a valid kind is treated as the base for subsequent drawData
                if (mongoCombinedDrawData == null)
                {
                    if (disposeOldDDs)
                        mongoCombinedDrawData = mongo;
                    else
                        mongoCombinedDrawData = mongo.odnfl();
                }
                else
                    mongoList.Add(mongo);
                totalPointsCount += iPoints;
                // For mitered thick lines with kmkjg false, each item at an index above 0 reserves
                // six extra vertices, plus six extra indices if it has indices, for the joint
                // patch. A base with 4 points and 6 indices plus one item with 3 points and 3
                // indices gives 13 and 15 in that mode, or 7 and 9 otherwise.
                if (!kmkjg && isMiteredThickPolyLine && i != 0)
                    totalPointsCount += 6;
                if (mongo.xaact != null)
                {
                    totalIndexCount += mongo.xaact.Length;
                    if (!kmkjg && isMiteredThickPolyLine && i != 0)
                        totalIndexCount += 6;
                }

                // xaadh counts per-point data entries; when any exist, the per-point path below is
                // taken instead of merging vertices.
                totalPointDataCount += mongo.xaadh;
            }

            // The caller's list is emptied only when this call owns its items.
            if (disposeOldDDs)
                listData.Clear();
            listData = null;

            if (mongoCombinedDrawData == null)
                return null;

            // On this path only xaack, plus the time stamps of a tgkwx, is merged, and the vertex
            // arrays are left alone. A base xaadh of 3 followed by items with 2 and 4 entries
            // gives 9 entries, with the items copied at offsets 3 and 5.
            if (0 < totalPointDataCount && mongoCombinedDrawData.xaack != null && 0 < mongoCombinedDrawData.xaack.Length)
            {
                tgkwx timeStampedCombined = mongoCombinedDrawData as tgkwx;
                if (mongoCombinedDrawData.xaack != null)
                    System.Array.Resize<RenderingDefinitions.PointFloat>(ref mongoCombinedDrawData.xaack, totalPointDataCount);
                if (timeStampedCombined != null)
                    timeStampedCombined.kvxft(totalPointDataCount);
                int indexData = mongoCombinedDrawData.xaadh;
                foreach (tgkww ddo in mongoList)
                {
                    int currentArrayLength = ddo.xaadh;
                    if (0 < currentArrayLength)
                    {
                        System.Array.Copy(ddo.xaack, 0, mongoCombinedDrawData.xaack, indexData, currentArrayLength);
                        tgkwx td = ddo as tgkwx;
                        // Time stamps are copied at the same offset as their points, so index k in
                        // both arrays still refers to the same point.
                        if (td != null)
                            System.Array.Copy(td.qmqxz, 0, timeStampedCombined.qmqxz, indexData, currentArrayLength);
                        indexData += currentArrayLength;
                    }

                    if (disposeOldDDs)
                        ddo.Dispose();
                }

                // Storing the total in xaadh and setting InstanceDataDirty makes the next short
                // binding in BindVertexBuffers call drhlv.
                mongoCombinedDrawData.xaadh = totalPointDataCount;
                mongoCombinedDrawData.InstanceDataDirty = true;
                mongoCombinedDrawData.MarkVertexDataDirty();
                mongoList.Clear();
                return mongoCombinedDrawData;
            }

            // Exceptions raised during the merge are caught, so the cleanup and
            // MarkVertexDataDirty below still run and the base is returned.
            try
            {
                // vertexCounter starts after the base's own vertices and indexCounter after its
                // own indices, so the appended data lands behind them.
                int copyLength = 0;
                int vertexCounter = 0;
                int indexCounter = 0;
                if (mongoCombinedDrawData.xaact != null)
                    indexCounter = mongoCombinedDrawData.xaact.Length;
                // The first non-null vertex array of the base, checked in the order xaacb, xaacd,
                // xaacg, xaach, xaacf, decides the format. Every listed item is read from that
                // same array, so all items must share it.
                if (mongoCombinedDrawData.xaacb != null)
                {
                    vertexCounter = mongoCombinedDrawData.xaacb.Length;
                    System.Array.Resize<tgkxv>(ref mongoCombinedDrawData.xaacb, totalPointsCount);
                    if (mongoCombinedDrawData.xaact != null)
                        System.Array.Resize<uint>(ref mongoCombinedDrawData.xaact, totalIndexCount);

                    foreach (tgkww ddo in mongoList)
                    {
                        copyLength = ddo.xaacb.Length;
                        System.Array.Copy(ddo.xaacb, 0, mongoCombinedDrawData.xaacb, vertexCounter, copyLength);
                        AppendIndices(mongoCombinedDrawData, ref indexCounter, vertexCounter, ddo);
                        vertexCounter += copyLength;
                    }

                    // xaadf becomes the vertex count and xaadi the stride in bytes that
                    // BindVertexBuffers binds for slot 0. The stride is 20 here, and 12, 28, 28
                    // and 16 in the other formats.
                    mongoCombinedDrawData.xaadf = mongoCombinedDrawData.xaacb.Length;
                    mongoCombinedDrawData.xaadi = 20;
                    mongoCombinedDrawData.xaabz = tgkww.rwyhg.ftlbz;
                }
                else if (mongoCombinedDrawData.xaacd != null)
                {
                    vertexCounter = mongoCombinedDrawData.xaacd.Length;
                    System.Array.Resize<tgkxs>(ref mongoCombinedDrawData.xaacd, totalPointsCount);

                    if (mongoCombinedDrawData.xaact != null)
                        System.Array.Resize<uint>(ref mongoCombinedDrawData.xaact, totalIndexCount);

                    foreach (tgkww ddo in mongoList)
                    {
                        // Before each appended item, six vertices join the previous geometry to
                        // the new one. They are the second-last vertex, the item's first vertex,
                        // the midpoint twice, the item's third vertex and the last vertex. The
                        // midpoint averages ilawj and ilawk and keeps the last vertex's ilawl.
                        // This needs at least two vertices before the item and at least three in
                        // it.
                        if (!kmkjg)
                        {
                            if (isMiteredThickPolyLine)
                            {
                                tgkxs lastVertex = mongoCombinedDrawData.xaacd[vertexCounter - 1];
                                tgkxs secondLastVertex = mongoCombinedDrawData.xaacd[vertexCounter - 2];
                                tgkxs midpoint;
                                midpoint = new tgkxs();
                                midpoint.ilawj = (lastVertex.ilawj + secondLastVertex.ilawj) * 0.5f;
                                midpoint.ilawk = (lastVertex.ilawk + secondLastVertex.ilawk) * 0.5f;
                                midpoint.ilawl = lastVertex.ilawl;

                                tgkxs ddfirst = ddo.xaacd[0];
                                tgkxs ddSecond = ddo.xaacd[2];
                                mongoCombinedDrawData.xaacd[vertexCounter] = secondLastVertex;
                                mongoCombinedDrawData.xaacd[vertexCounter+1] = ddfirst;
                                mongoCombinedDrawData.xaacd[vertexCounter+2] = midpoint;
                                mongoCombinedDrawData.xaacd[vertexCounter+3] = midpoint;
                                mongoCombinedDrawData.xaacd[vertexCounter+4] = ddSecond;
                                mongoCombinedDrawData.xaacd[vertexCounter+5] = lastVertex;
                                if (mongoCombinedDrawData.xaact != null)
                                {
                                    // These patch indices are written at indexCounter and point at
                                    // the patch vertices.
                                    mongoCombinedDrawData.xaact[indexCounter] = (uint)vertexCounter;
                                    mongoCombinedDrawData.xaact[indexCounter + 1] = (uint)(vertexCounter + 1);
                                    mongoCombinedDrawData.xaact[indexCounter + 2] = (uint)(vertexCounter + 2);
                                    mongoCombinedDrawData.xaact[indexCounter + 3] = (uint)(vertexCounter + 3);
                                    mongoCombinedDrawData.xaact[indexCounter + 4] = (uint)(vertexCounter + 4);
                                    mongoCombinedDrawData.xaact[indexCounter + 5] = (uint)(vertexCounter + 5);
                                    indexCounter += 6;
                                }

                                // With vertexCounter at 10, the patch occupies vertices 10 to 15
                                // and the item's own vertices then start at 16.
                                vertexCounter += 6;
                            }
                        }

                        copyLength = ddo.xaacd.Length;
                        System.Array.Copy(ddo.xaacd, 0, mongoCombinedDrawData.xaacd, vertexCounter, copyLength);
                        AppendIndices(mongoCombinedDrawData, ref indexCounter, vertexCounter, ddo);
                        vertexCounter += copyLength;
                    }

                    mongoCombinedDrawData.xaadf = mongoCombinedDrawData.xaacd.Length;
                    mongoCombinedDrawData.xaadi = 12;
                    mongoCombinedDrawData.xaabz = tgkww.rwyhg.ftlcb;
                }
                else if (mongoCombinedDrawData.xaacg != null)
                {
                    vertexCounter = mongoCombinedDrawData.xaacg.Length;
                    System.Array.Resize<tgkxq>(ref mongoCombinedDrawData.xaacg, totalPointsCount);
                    if (mongoCombinedDrawData.xaact != null)
                        System.Array.Resize<uint>(ref mongoCombinedDrawData.xaact, totalIndexCount);

                    foreach (tgkww ddo in mongoList)
                    {
                        copyLength = ddo.xaacg.Length;
                        System.Array.Copy(ddo.xaacg, 0, mongoCombinedDrawData.xaacg, vertexCounter, copyLength);
                        AppendIndices(mongoCombinedDrawData, ref indexCounter, vertexCounter, ddo);
                        vertexCounter += copyLength;
                    }

                    mongoCombinedDrawData.xaadf = mongoCombinedDrawData.xaacg.Length;
                    mongoCombinedDrawData.xaadi = 28;
                    mongoCombinedDrawData.xaabz = tgkww.rwyhg.ftlce;
                }
                else if (mongoCombinedDrawData.xaach != null)
                {
                    vertexCounter = mongoCombinedDrawData.xaach.Length;
                    System.Array.Resize<tgkxr>(ref mongoCombinedDrawData.xaach, totalPointsCount);
                    if (mongoCombinedDrawData.xaact != null)
                        System.Array.Resize<uint>(ref mongoCombinedDrawData.xaact, totalIndexCount);

                    foreach (tgkww ddo in mongoList)
                    {
                        copyLength = ddo.xaach.Length;
                        System.Array.Copy(ddo.xaach, 0, mongoCombinedDrawData.xaach, vertexCounter, copyLength);
                        AppendIndices(mongoCombinedDrawData, ref indexCounter, vertexCounter, ddo);
                        vertexCounter += copyLength;
                    }

                    mongoCombinedDrawData.xaadf = mongoCombinedDrawData.xaach.Length;
                    mongoCombinedDrawData.xaadi = 28;
                    mongoCombinedDrawData.xaabz = tgkww.rwyhg.ftlcf;
                }
                else if (mongoCombinedDrawData.xaacf != null)
                {
                    vertexCounter = mongoCombinedDrawData.xaacf.Length;
                    System.Array.Resize<RenderingEngine.Vector3ColorInt>(ref mongoCombinedDrawData.xaacf, totalPointsCount);
                    if (mongoCombinedDrawData.xaact != null)
                        System.Array.Resize<uint>(ref mongoCombinedDrawData.xaact, totalIndexCount);

                    foreach (tgkww ddo in mongoList)
                    {
                        copyLength = ddo.xaacf.Length;
                        System.Array.Copy(ddo.xaacf, 0, mongoCombinedDrawData.xaacf, vertexCounter, copyLength);
                        AppendIndices(mongoCombinedDrawData, ref indexCounter, vertexCounter, ddo);
                        vertexCounter += copyLength;
                    }

                    mongoCombinedDrawData.xaadf = mongoCombinedDrawData.xaacf.Length;
                    mongoCombinedDrawData.xaadi = 16;
                    mongoCombinedDrawData.xaabz = tgkww.rwyhg.ftlcd;
                }

                // xaadg becomes the merged index count, which ClearDataFromStencil passes to
                // DrawIndexed.
                if (mongoCombinedDrawData.xaact != null)
                    mongoCombinedDrawData.xaadg = mongoCombinedDrawData.xaact.Length;
            }
            catch (Exception)
            {
            }

            // The appended items are disposed only after their data has been copied into the base.
            if (disposeOldDDs)
            {
                foreach (tgkww ddo in mongoList)
                    if (ddo != null)
                        ddo.Dispose();
                mongoList.Clear();
            }

            mongoList = null;
            mongoCombinedDrawData.MarkVertexDataDirty();
            return mongoCombinedDrawData;
        }

        /// <summary>
        /// Copies the source indices into target at indexCounter, adds vertexOffset so they point
        /// at the source vertices in their new place, and advances indexCounter. With offset 4 and
        /// source [0, 1, 2] at indexCounter 6, it writes [4, 5, 6] into slots 6 to 8 and leaves
        /// indexCounter at 9. Nothing happens unless both objects have index arrays.
        /// </summary>
        private static void AppendIndices(tgkww target, ref int indexCounter, int vertexOffset, tgkww source)
        {
            if (target.xaact != null && source.xaact != null)
            {
                int ddo4CopyLength = source.xaact.Length;
                System.Array.Copy(source.xaact, 0, target.xaact, indexCounter, ddo4CopyLength);
                for (int indexCounter2 = indexCounter; indexCounter2 < indexCounter + ddo4CopyLength; indexCounter2++)
                    target.xaact[indexCounter2] += ((uint)vertexOffset);
                indexCounter += ddo4CopyLength;
            }
        }

        /// <summary>
        /// Combines multiple RenderingDefinitions.DrawData objects into a single one that can be added / inserted with a single Add / Insert call.
        /// DrawData objects must be Uber or UberL type or aliases, others should use CombineDrawData(List, Boolean, Boolean).
        /// </summary>
        /// <param name="listData">List of DrawData objects to be combined.</param>
        /// <param name="oldShiftX">Value used to compute X shift between old and new coordinates.</param>
        /// <param name="isMiteredThickPolyLine">True if DrawData is mitered thick poly-line.</param>
        public override RenderingEngine.DrawData CombineDrawData(List<RenderingEngine.DrawData> listData, float oldShiftX,
                                                                 bool isMiteredThickPolyLine = true)
        {
            // Null input, an empty list or a null first item returns null.
            if (listData == null || listData.Count == 0 || listData[0] == null)
                return null;

            int len = listData.Count;
            if (len == 1)
            {
                // A single item only receives the X shift.
                return ShiftDataX(listData, oldShiftX) as tgkww;
            }

            // Only the first item is shifted; the other items are combined unchanged. The caller's
            // list loses the base here and is cleared below.
            tgkww baseDataObject = listData[0] as tgkww;
            listData.RemoveAt(0);
            List<RenderingEngine.DrawData> list = new List<RenderingEngine.DrawData>(len);
            list.Add(baseDataObject);
            baseDataObject = ShiftDataX(list, oldShiftX) as tgkww;
            // ShiftDataX empties the list, so the shifted result takes the base item's place before the
            // other items.
            list.Add(baseDataObject);
            list.AddRange(listData);
            listData.Clear();
            // This call resolves to the other overload with disposeOldDDs at its default of true,
            // so that call owns all the items and may dispose them.
            return CombineDrawData(list, isMiteredThickPolyLine);
        }

        /// <summary>
        /// Clamps vxksq of the leading items to limit, from above when clampAbove is true and from
        /// below otherwise, and stops at the first item already within limit. Later items are not
        /// checked. With limit 5 and clampAbove, the values 7, 6, 4, 9 become 5, 5, 4, 9. Each
        /// changed item is written back through items[i], which is what updates the list if tgkxn
        /// is a value type.
        /// </summary>
        private void ClampItems(System.Collections.IList items, float limit, bool clampAbove)
        {
            for (int i = 0; i < items.Count; i++)
            {
                tgkxn item = (tgkxn)items[i];
                if (clampAbove && (item.vxksq > limit))
                {
                    item.vxksq = limit;
                    items[i] = item;
                    continue;
                }
                if ((!clampAbove) && (item.vxksq < limit))
                {
                    item.vxksq = limit;
                    items[i] = item;
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Not supported by this engine; the call has no effect.
        /// </summary>
        /// <param name="mesh">Object of EngineMesh type created with LoadMeshFromFile method.</param>
        public override void ComputeMeshNormals(object mesh)
        {
        }
    }
}
