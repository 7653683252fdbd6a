namespace Arction.RenderingEngineGDI {
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;

    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;
    using Arction.RenderingEngineGDI.Core;

    using SharpDX;
    using Matrix = SharpDX.Matrix;
    using Vector3 = SharpDX.Vector3;

    // Built as its own assembly, which both charts reference: the chart is handed as what it is to the engine (a
    // WinForms control gives the frame its size and shows it; the WPF chart gives its size through ResetDevice and
    // BeginRenderWPF), a line as the colour, width and pattern its draw call gives.
    using LightningChart = System.Object;
    using LineStyle = Arction.RenderingEngineGDI.Core.GdiLineStyle;
    using Color = System.Drawing.Color;
    using PointF = System.Drawing.PointF;
    using Rectangle = System.Drawing.Rectangle;
    using RectangleF = System.Drawing.RectangleF;
    using PixelFormat = Arction.RenderingDefinitions.PixelFormat;

    #endregion

    [Serializable]
    [Export(typeof(IRenderingEngine))]
    [Description("GDI Rendering engine for LightningChart.")]
    internal class RenderingEngineGDI : IRenderingEngine, IDisposable
    {
        /// <summary>
        /// Suppresses finalization before teardown. No finalizer is declared here, so all cleanup
        /// runs through this call.
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
            Disposing(true);
        }

        /// <summary>
        /// Flags disposal first, so the Usable and IsDisposing checks already return false while
        /// the device is being torn down. Fields are nulled whatever the argument, so no later call
        /// may touch the device or context after this.
        /// </summary>
        private void Disposing(bool disposing)
        {
            m_bDisposing = true;
            if (disposing)
            {
                // Texture container disposal assumes the container is still present; a second
                // Dispose call reaches here after it has been nulled.
                m_TextureUVContainer.Dispose();
                if (m_Device != null)
                {
                    m_Device.Dispose();
                }
            }
            m_TextureUVContainer = null;
            m_lFrameCount = 0;
            m_Context = null;
            m_Device = null;
            m_bInitOK = false;
            m_bDisposed = true;
        }

        public bool AllowClipOptimization
        {
            get
            {
                return (m_bAllowClipOptimization);
            }

            set
            {
                // The device is updated only on a real change. The device, not this flag, is what
                // affects drawing.
                if (this.m_bAllowClipOptimization == value)
                {
                    return;
                }
                m_bAllowClipOptimization = value;
                if (m_Device != null)
                    m_Device.AllowClipOptimization = value;
            }
        }


#pragma warning disable 0169
        private bool m_bAllowClipOptimization = true;

        private GdiDevice m_Device;
        private GdiContext m_Context;
        private bool m_bInitOK = false;
        private volatile bool m_bDisposing = false;
        private bool m_bDisposed = false;
        private PointFloat m_pfPrintOffset;
        private int m_iClearingColor = SharpDX.Color.Black.ToAbgr();
        private RectangleF m_ClientRect;
        private DisposableContainer<GdiTexture> m_TextureUVContainer = new DisposableContainer<GdiTexture>();

        /// <summary>
        /// True only between successful construction and the start of disposal.
        /// </summary>
        public bool Usable
        {
            get { return m_bInitOK && !m_bDisposing && !m_bDisposed; }
        }

        const double TwoPi = 2 * Math.PI;
        private ulong m_lFrameCount = 0;

        #region --  Constructor --

        internal RenderingEngineGDI(LightningChart chart, RenderDestination destination, string fileName) 
        {
            m_Context = new GdiContext(chart, destination, fileName);
            m_Device = new GdiDevice(m_Context, chart);
            m_bInitOK = true;
        }


        #endregion

#pragma warning disable 0169, 0067

        #region IRenderEngine Members

        bool m_bFlushedSinceStart = true;

        public string fileName
        {
            get
            {
                return m_Context._FileName;
            }

            set
            {
                // Only a changed name rebuilds the device bitmap.
                if (m_Context._FileName == value)
                    return;
                m_Context._FileName = value;
                m_Device.ReCreateBitmap();
            }
        }

        internal RenderDestination destination
        {
            get
            {
                return m_Context._Destination;
            }
            set
            {
                // Setting the same destination is skipped, except for Printer, which always
                // rebuilds the bitmap and reapplies the offset, because each print job needs its
                // own surface.
                if (m_Context._Destination == value && m_Context._Destination != RenderDestination.Printer)
                    return;
                
                m_Context._Destination = value;
                m_Device.ReCreateBitmap();
                SetPrintOffset();
            }
        }
        public event EventHandler DeviceCreated;

        public event EventHandler DeviceDestroyed;

        public event EventHandler DeviceLost;

        public event EventHandler DeviceReset;

        public event RenderingEngineBase.EngineMessageHandler EngineMessage;

        internal int ClearingColor
        {
            get
            {
                return this.m_iClearingColor;
            }
            set
            {
                if (this.m_iClearingColor != value)
                {
                    m_iClearingColor = value;
                }
            }
        }

        internal PointFloat PrintOffset
        {
            get
            {
                return m_pfPrintOffset;
            }
            set
            {
                m_pfPrintOffset = value;
                SetPrintOffset();
            }
        }

        /// <summary>
        /// For the printer, the transform is reset before translating, so repeated calls do not add
        /// up offsets, and the overlay's HDC is moved by the same amount. Other destinations clear
        /// the paint DC to the clearing colour and drop any leftover print translation.
        /// </summary>
        private void SetPrintOffset()
        {
            if (m_Context._Destination == RenderDestination.Printer)
            {
                if (m_Device.Graphics != null)
                {
                    m_Device.Graphics.Transform = new System.Drawing.Drawing2D.Matrix();
                    m_Device.Graphics.TranslateTransform(m_pfPrintOffset.X, m_pfPrintOffset.Y);
                }

                if (m_Device.Overlay != null)
                    m_Device.Overlay.UpdateHDC(m_pfPrintOffset.X, m_pfPrintOffset.Y);
            }
            else
            {
                m_Device.UpdatePaintDC(this.m_iClearingColor);

                if (m_Device.Graphics != null)
                {
                    m_Device.Graphics.ResetTransform();
                }
                if (m_Device.Overlay != null)
                    m_Device.Overlay.ForceClear();
            }
        }
        
        public void SetPrimitiveVerticesPalettedByValue(bool v)
        {
        }

        /// <summary>
        /// The bitmap has to exist before the offset is applied, because the offset acts on the new
        /// Graphics.
        /// </summary>
        internal void create()
        {
            m_Device.ReCreateBitmap();
            SetPrintOffset();
        }

        private LineStyle EstablishLSStyle(LineAntialias aa, int color, LinePattern linePattern, int patternScale, float width)
        {
            return new LineStyle()
            {
                AntiAliasing = aa,
                Color = Conversions.ToColor(color),
                Pattern = linePattern,
                PatternScale = patternScale,
                Width = width
            };
        }

        protected PointFloat[] MakeArcCoords(PointFloat center, double radius, double beginAngle = 0d, double endAngle = 0d)
        {
            // Radii below one pixel, and spans needing no segment or more than 20000 segments,
            // yield null, which callers must treat as "draw nothing".
            if (radius < 1d)
                return null;

            bool fullCircle = false;
            // The span is taken modulo 2π. A span of zero or a whole turn, within 1e-5, is treated
            // as a full circle, so begin == end (the default arguments) draws a full ring, not
            // nothing.
            double deltaAngle = (endAngle - beginAngle) % TwoPi;
            if (Math.Abs(deltaAngle) < 1e-5 || Math.Abs(deltaAngle - TwoPi) < 1e-5)
            {
                deltaAngle = TwoPi;
                fullCircle = true;
            }

            // Same segment rule as the sector: chords ≈ |Δθ|·√(r/2). Example: a quarter arc at r =
            // 200 gives (π/2)·200/20 ≈ 15 points plus the endpoint.
            int pointCount = (int)Math.Abs(deltaAngle * radius / Math.Sqrt(2d * radius));
            if (pointCount < 1)
                return null;
            if (pointCount > 20000)
                return null;

            PointFloat[] coords = new PointFloat[pointCount + 1];
            double angle = beginAngle;
            double angleStep = deltaAngle / pointCount;
            // A full circle computes only pointCount distinct points and then copies the first
            // into the last slot, so the polyline closes exactly without float drift. An open arc
            // computes both endpoints.
            int count = fullCircle ? pointCount : pointCount + 1;
            for (int i = 0; i < count; i++)
            {
                coords[i].X = (float)(center.X + Math.Cos(angle) * radius);
                // Y is subtracted because screen Y grows downward, so positive angles run
                // counter-clockwise on screen.
                coords[i].Y = (float)(center.Y - Math.Sin(angle) * radius);
                angle += angleStep;
            }

            if (fullCircle)
            {
                coords[pointCount].X = coords[0].X;
                coords[pointCount].Y = coords[0].Y;
            }
            return coords;
        }

        public bool Initialize(object parentControl, EngineInitSettings initSettings)
        {
            m_lFrameCount = 0;
            return true;
        }

        public void InitializeXYDraw()
        {
        }

        public void Initialize3DVertices(int iPointCountMajor, DrawDataType3D ddType, ref DrawData drawData)
        {
            drawData = null;
        }




        public void Initialize3DAxisDrawData(int iAxisColor, int iNibColorBegin, int iNibColorEnd, int iAxisVertexCount,
            bool reversed, out DrawData ddAxis, out DrawData ddNibBegin, out DrawData ddNibEnd)
        {
            ddAxis = null;
            ddNibBegin = null;
            ddNibEnd = null;
        }


        public void Clear(ColorRD color, float depth = 1.0F, int stencil = 0)
        {
            m_Device.UpdatePaintDC(color.ToArgb());
        }

        /// <summary>
        /// Lists are handled recursively, and each mask removal is applied at once. Elements that
        /// are neither lists nor GDI draw data throw.
        /// </summary>
        public void ClearDataFromStencil(DrawData dd)
        {
            if (dd == null)
                return;

            if (dd is System.Collections.IList)
            {
                foreach (object item in dd as System.Collections.IList)
                {
                    ClearDataFromStencil((DrawData)item);
                }
                return;
            }

            var store = dd as GdiDrawData;
            if (store == null)
                throw new ArgumentException(Strings.Get(1));


            m_Device.RemoveMask(store);
            m_Device.ApplyStencilMask();
        }

        public void ClearStencil(ColorRD color, int stencil = 0)
        {
            m_Device.ClearStencil();
        }

        public void DeleteRenderingDataAfterX(DrawData ddSource, float xLimit)
        {

        }

        public void DeleteRenderingDataBeforeX(DrawData data, float xLimit)
        {
        }

        /// <summary>
        /// Lists are disposed element by element. A lone GDI draw data is released through the
        /// device. Anything else is ignored.
        /// </summary>
        public void DisposeList(object idd)
        {
            if (idd is List<GdiDrawData>)
            {
                foreach (var drawData in idd as List<GdiDrawData>)
                {
                    DrawData.Dispose(drawData);       // Spheres, for example
                }
                return;
            }

            if (idd is List<object>)
            {
                foreach (var drawData in idd as List<object>)
                {
                    DrawData.Dispose(drawData);      // Spheres, for example
                }
                return;
            }


            var dd = idd as GdiDrawData;
            if (dd != null)
            {
                m_Device.Dispose(dd);
            }
        }

        public void DisposeMesh(ref object mesh)
        {
            
        }

        public void DisposeIndexBuffer(ref object buffer)
        {
            
        }



        public void DisposeSurface(object surface)
        {
            
        }

        public void DisposeTexture(int texture)
        {
            
        }

        public void DisposeVertexBuffer(ref object buffer)
        {
            
        }




        #region Rendering

        public void EndDraw()
        {

        }

        /// <summary>
        /// Counts frames and flushes the device. The result is always the default value.
        /// </summary>
        public EnumEndDrawingFrameResult EndDrawingFrame(bool skipRendering, bool errorState = false)
        {
            m_lFrameCount++;
            m_Device.EndFrame();

            m_bFlushedSinceStart = true;
            return default(EnumEndDrawingFrameResult);
        }

        public void EndRenderingForSave(int width, int height)
        {
            
        }

        public void EndRenderWPF()
        {
            
        }

        public void EndScene()
        {
            
        }

        public void EnableAuxDepthStencilSurface()
        {
            
        }

        public void DisableAuxDepthStencilSurface()
        {
            
        }

        public void EnableAntiAlias(bool enable)
        {
            
        }

        public void DisableLights()
        {
            
        }

        public void DisableStencil()
        {
            this.m_Device.ResetMask();
        }

        public void DrawCheckBox(int x, int y, int size, int borderWidth, bool isChecked, ColorRD colorCheckBox, ColorRD colorCheckMark)
        {
        }

        public bool DrawData3DContainsPrimitiveVerticesWithNormals(DrawData drawData)
        {
            return false;
        }

        public void DrawDataAsStencil(DrawData dd)
        {
            DrawDataAsMaskStencil(dd, true);
        }

        /// <summary>
        /// Nested items only add to the mask. The mask is applied once, at the top-level call,
        /// rather than after every item.
        /// </summary>
        private void DrawDataAsMaskStencil(object dd, bool applyMask)
        {
            if (dd == null)
                return;

            if (dd is System.Collections.IList)
            {
                foreach (object item in dd as System.Collections.IList)
                {
                    DrawDataAsMaskStencil(item, false);
                }
            }
            else
            {
                var store = dd as GdiDrawData;
                if (store == null)
                    throw new ArgumentException(Strings.Get(1));
                m_Device.IncreaseMask(store);

            }

            if (applyMask)
            {
                m_Device.ApplyStencilMask();
            }

        }

        public void DrawMesh(object mesh)
        {
            
        }

        public void DrawEngineMesh(EngineMesh meshFill, EngineMesh meshWireframe, bool drawFill, bool drawWireframe, Cull cull, ShadeMode shadeMode, ColorRD HighlightColor)
        {
            
        }

        public void DrawPolyLine(PointFloat[] polyLinePoints, float width, LinePattern linePattern, int patternScale,
            LineAntialias aa, int color, LineJointMitering jointMitering)
        {
        }

        public void DrawRect(RectangleRD rectangle, ColorRD color)
        {
        }


        public RectangleRD DrawRotatedBorder(RectangleRD rect, PointFloat anchor, double angle,
            BorderType borderStyle, float borderW, ColorRD colorBorderStart, ColorRD colorBorderStop)
        {
            return m_Device.DrawRotatedBorder(rect, Conversions.ToChart(anchor), angle, Conversions.ToChart(borderStyle),
                borderW, colorBorderStart, colorBorderStop);
        }

        public RectangleRD DrawRotatedRectBordered(PointFloat anchor,
            PointFloat location, SizeFloat size,
            ColorRD colorStart, ColorRD colorStop, Direction fillDirection,
            double angle, BorderType borderStyle, float borderW,
            ColorRD colorBorderStart, ColorRD colorBorderStop)
        {
            Image newBitmapFill = null;   // the image of a new bitmap fill: none

            m_Device.DrawRotatedRectangle(Conversions.ToChart(anchor), new Arction.RenderingDefinitions.PointFloat(location.X, location.Y), new Arction.RenderingDefinitions.SizeFloat(size.Width, size.Height), newBitmapFill, angle, 0f);
            return new RectangleF(location.X, location.Y, size.Width, size.Height);
        }

        public void DrawString(string text, PointFloat location, SharedFont font, ColorRD color, Alignment horizontalAlign, Alignment verticalAlign)
        {
            RectangleF bounds = new RectangleF();
            Arction.RenderingDefinitions.BatchTextDrawItem bt = new Arction.RenderingDefinitions.BatchTextDrawItem
                (null, null, text, location, font, color, horizontalAlign, verticalAlign, 0d, ref bounds);
            DrawRotatedString(bt);
        }

        public void DrawRotatedString(BatchTextDrawItem btdi)
        {

            BatchTextDrawItem[] btdis = new BatchTextDrawItem[1];
            btdis[0] = btdi;
            
            m_Device.DrawRotatedStringBatch(btdis);
        }

        public void DrawRotatedString(string text, PointFloat location, PointFloat anchor,
            SharedFont font, ColorRD color, double angle, ref RectangleRD rectTextMeasured)
        {
            m_Device.DrawRotatedString(text, location, anchor, font, color, angle, ref rectTextMeasured);
            
        }



        public void DrawRotatedStringBatch(List<BatchTextDrawItem> listItems, bool bRecreateStencilState = false)
        {
            m_Device.DrawRotatedStringBatch(listItems);
        }

        public void DrawRotatedContourStringBatch(List<BatchTextDrawItem> listItems, bool bRecreateStencilState = false)
        {
            m_Device.DrawRotatedStringBatch(listItems);
        }


        public bool DrawRotatedTexturedRect(PointFloat anchor, PointFloat location, SizeFloat size, int texture,
            BitmapFillLayout layout, int srcImageWidth, int srcImageHeight, ColorRD bitmapTintColor, double angle, float borderInset)
        {
            return false;
        }

        public bool DrawRotatedTexturedRect(RectangleRD rectVisible, RectangleRD rectTarget, int texture,
            BitmapFillLayout layout, int srcImageWidth, int srcImageHeight, ColorRD bitmapTintColor, double angle, float borderInset)
        {
            return false;
        }

        public void DrawTexture(int texture, int left, int top, int width, int height)
        {
        }

        public void DrawTexture(int texture, int left, int top, int width, int height, bool mirrorX, bool mirrorY)
        {
            
        }

        public bool DrawMapTexture(int texture, int left, int top, int width, int height, ref RectangleRD rectCopy)
        {
            return false;
        }

        public void DrawVolume(VolumeData mesh, bool backFaceRerender)
        {
            
        }


        #region DrawData

        public void DrawWith3DDrawData(DrawData dd)
        {

        }

        /// <summary>
        /// A list is unpacked item by item. Any other object is cast to DrawData, and a
        /// non-DrawData becomes null, which the overload treats as nothing to draw.
        /// </summary>
        public void DrawWithDrawData(object drawData)
        {
            {
                if (drawData is List<GdiDrawData>)
                {
                    foreach (object item in drawData as List<GdiDrawData>)
                    {
                        DrawWithDrawData(item);       // Spheres, for example
                    }
                    return;
                }

                DrawWithDrawData(drawData as DrawData);
            }
        }

        /// <summary>
        /// Null is ignored. DrawData from another engine throws, because only GDI stores can be
        /// rendered here.
        /// </summary>
        public void DrawWithDrawData(DrawData drawData)
        {
            if (drawData == null)
                return;

            GdiDrawData dds = drawData as GdiDrawData;
            if (dds == null)
            {
                throw new ArgumentException(Strings.Get(60));
            }
            m_Device.Draw(dds, false);
        }

        public void UpdatePaletteBuffers(float[] values, int[] color)
        {
        }

        public bool DrawWithVertexAndIndexBufferData(object vertexBuffer, object indexBuffer, int type, int vertexStrideSize)
        {
            return false;
        }

        public bool DrawWithVertexAndIndexBufferData3D(DrawData drawData)
        {
            return false;
        }

        public bool DrawWithVertexBufferData(object vertexBuffer, DrawData drawDataContainingType, int vertexStrideSize)
        {
            return false;
        }

        public bool DrawWithVertexBufferData3D(object vertexBuffer, DrawDataType3D type)
        {
            return false;
        }

        #endregion

       

        public void SetAntiAliasFactor(ref uint factor)
        {
        }

        public void SetClipPlane(int plane, SharpDX.Mathematics.Interop.RawVector4 planeNormal)
        {
            
        }

        public void SetClipRect(RectangleRD value)
        {
            this.m_Device.SetClipRect(value);
        }

        public void SetDepthStencilSurface(object surface)
        {
            
        }

        public void SetFontsQuality(FontsRenderingQuality quality)
        {
            
        }

        public void SetForceRecreateDeviceOnResize(bool value)
        {
            
        }

        public void SetLighting(IList<Light3D> lights, Vector3 cameraLocation)
        {
            
        }

        public void SetMaterial(RenderingEngineBase.Material material)
        {
            
        }

        public void SetPixelShader(object value)
        {
            
        }

        public void SetRemoteDeskTopVendorId(int value)
        {
            
        }

        public void SetRenderState(RenderState state, bool value)
        {
            
        }

        public void SetRenderState(RenderState state, int value)
        {
            
        }

        public void SetRenderState(RenderState state, float value)
        {
            
        }

        public void SetRenderState<T>(RenderState state, T value) where T : struct, IConvertible
        {
            
        }

        public void SetRenderTarget(int index, ref int texture, bool ReduceRefCount = false)
        {
            
        }

        public void SetSamplerState(int sampler, SamplerState state, TextureAddress value)
        {
            
        }

        public void SetSamplerState(int sampler, SamplerState state, TextureFilter value)
        {
            
        }

        public void SetSamplerState(int sampler, SamplerState state, int value)
        {
            
        }

        public void SetShaderConstant(object value)
        {
            
        }

        public void SetSizeChanged(bool value)
        {
            
        }

        public void SetTexture(int stage, int texture)
        {
            
        }

        public void SetTextureBytes(int texture, byte[] bytes, int width, int height)
        {
            
        }

        public void SetTransform(TransformState transformstate, Matrix matrix)
        {
            
        }

        public void SetVertexShader(object value)
        {
            
        }

        public void SetViewAndProjectionMatrix(Matrix matrix)
        {
            
        }

        public void SetWPFImage(object image)
        {
            
        }

        public void SetVSync(bool vSync)
        {
            
        }

        public bool IsReadyForDrawing()
        {
            return true;
        }

        public uint FrameCount
        {
            get { return (uint)m_lFrameCount; }
        }

        #region Implementation of IRenderingEngine



        public bool AntiAliasActive()
        {
            return false;
        }

        public uint AntiAliasFactor()
        {
            return 0;
        }

        public void BeginRenderWPF(int width, int height)
        {
            ResetDevice(width, height, false);
        }

        public RectangleRD CalcRotatedRectBoundsRect(SizeFloat size, double angle, PointFloat anchor, PointFloat location)
        {
            return RenderingEngineBase.CalcRotatedRectBoundsRectStatic(size, angle, anchor, location);
        }

        public float CalculateWallDistance(DrawData dd, ref SharpDX.Vector3 camLocation, ref float fRefDistance)
        {
            return 0;
        }

        public IBitmapData CaptureRenderTargetToBitmap(int surface = -1)
        {
            return null;
        }

        public IBitmapData CaptureToBitmap(BitmapAntialiasOptions antialiasOptions)
        {
            return null;
        }

        public byte[] CaptureToByteArray(out int width, out int height, out PixelFormat format)
        {
            width = -1;
            height = -1;
            format = default(PixelFormat);
            return null;
        }

        public bool CaptureToFile(string fileName, ImageFormat imageFormat, BitmapAntialiasOptions bao)
        {
            return false;
        }

        public int ChangeVerticeColors2D(DrawData drawData, int colorHighlight)
        {
            return 0;
        }

        public int ChangeVerticeColors3D(object drawData3DDirectX, ColorRD colorHighlight)
        {
            return 0;
        }

        public object CloneMesh(object mesh)
        {
            return null;
        }

        public DrawData CombineDrawData(System.Collections.Generic.List<DrawData> listDD, bool isMiteredThickPolyLine = false, bool disposeOldDDs = true)
        {
            return null;
        }

        public DrawData CombineDrawData(System.Collections.Generic.List<DrawData> listDD, float oldShiftX, bool disposeOldDDs = true)
        {
            return null;
        }

        public void ComputeMeshNormals(object mesh)
        {
            
        }

        public DrawData ConvertIndexedTriangleListToNonIndexedTriangleList(DrawData ddSrc, bool fastVertexFormat)
        {
            return null;
        }

        public DrawData ConvertIndexedTriangleListToNonIndexedTriangleList(DrawData drawdata)
        {
            return null;
        }

        public bool[] CoordsToOnOffPixels(PointFloat[] points, int sweepPageIndex, RectangleRD targetRectangle)
        {
            return null;
        }

        public Bitmap CreateBitmapFromTexture(int texture)
        {
            return null;
        }

        public DrawData CreateBox(float width, float height, float depth)
        {
            return null;
        }

        public void Create3DBoxTube(ref DrawData dd, ref DrawData ddEdge, ZoomBoxStyle style, bool showZoomOutCross,
      Vector3 frontTopLeft, Vector3 backBottomRight, int color, LinePattern linePattern,
            int patternScale, LineAntialias lineAA, int colorEdge, Plane3D plane)
        {
        }

        public EngineMesh CreateMesh(ref byte[] m_aStreamBytes, string m_strModelFile, ref int[] m_textures,
            ref RenderingEngineBase.Material[] m_materials, bool clockwiseVertexWinding)
        {
            return null;
        }

        public EngineMesh CreateMesh(SharpDX.Vector3[] positions, SharpDX.Vector3[] normals, int[] colors, int[] indices,
            SharpDX.Vector2[] textureCoordinates, IBitmapData image)
        {
            return null;
        }

        public void GetMeshPoints(object mesh, Matrix wMatrix, out float[] aX, out float[] aY, out float[] aZ)
        {
            aX = null;
            aY = null;
            aZ = null;
        }

        public void UpdateMeshColors(EngineMesh mesh, int[] aColor)
        {
            
        }

        public void UpdateMeshDrawData(EngineMesh rootMesh)
        {
        }

        public void UpdateMeshBitmap(EngineMesh mesh, IBitmapData bitmap)
        {
            
        }

        public int CreateNewRenderTarget(int width, int height)
        {
            return -1;
        }

        public int CreateRenderTargetTexture(int width, int height)
        {
            return -1;
        }

        public DrawData CreateSphere(float width, int slices, int stacks)
        {
            return null;
        }

        public DrawData CreateCylinder(float radius1, float radius2, float length, int slices, int stacks)
        {
            return null;
        }

        public DrawData CreateTorus(float innerRadius, float outerRadius, int sides, int rings)
        {
            return null;
        }

        public int CreateTexture(bool[] pixels, ColorRD color, RectangleRD targetRectangle)
        {
            return -1;
        }

        public int CreateTexture(byte[] bytes, int width, int height)
        {
            return -1;
        }

        public int CreateTexture(IBitmapData image, int alphaLevel)
        {
            // Texture IDs are indices into this engine's container. The alpha level has no effect.
            return m_TextureUVContainer.AddItem(new GdiTexture(BitmapDataWinForms.GetImage(image)), true);
        }

        public void CurrentEffectBegin()
        {
            
        }

        public void CurrentEffectBeginPass(int pass)
        {
            
        }

        public void CurrentEffectCommitChanges()
        {
            
        }

        public void CurrentEffectEnd()
        {
            
        }

        public void CurrentEffectEndPass()
        {
            
        }

        public bool CurrentEffectLoaded()
        {
            return false;
        }

        public void CurrentEffectSet(object effect)
        {
            
        }

        public void CurrentEffectSetTechnique(string technique)
        {
            
        }

        public void CurrentEffectSetTexture(string valueDescription, int texture)
        {
            
        }

        public void CurrentEffectSetValue(string valueDescription, Matrix value)
        {
            
        }

        public void CurrentEffectSetValue(string valueDescription, Vector3 value)
        {
            
        }

        public void CurrentEffectSetValue(string valueDescription, bool value)
        {
            
        }

        public void CurrentEffectSetValue(string valueDescription, int value)
        {
            
        }

        public void CurrentEffectSetValue(string valueDescription, float value)
        {
            
        }

        public void CurrentEffectSetValue(string valueDescription, Color4 value)
        {
            
        }

        public void CurrentEffectSetValue<T>(string valueDescription, T value) where T : struct
        {
            
        }

        public void Transform3DDrawDataPositions(DrawData mesh, ref SharpDX.Matrix scaling)
        {
        }

        public Lazy<uint> MaxAntiAliasLevel()
        {
            return new Lazy<uint>(()=>0);
        }

        public FontsRenderingQuality FontsQuality()
        {
            return default(FontsRenderingQuality);
        }

        public bool ForceRecreateDeviceOnResize()
        {
            return false;
        }

        public List<Exception> GetInitException()
        {
            return new List<Exception>();
        }

        public List<EngineWarning> GetInitWarnings()
        {
            return new List<EngineWarning>();
        }

        public bool ReEmitInitTimeWarnings()
        {
            return true;
        }

        public DrawDataType3D Get3DDDType(object dd)
        {
            return default(DrawDataType3D);
        }

        public RectangleRD GetClipRect()
        {
            return this.m_Device.GetClipRect();
        }

        public object GetDepthStencilSurface()
        {
            return null;
        }

        public object GetDevice()
        {
            return null;
        }

        public SharpDX.Result GetDeviceState()
        {
            return new SharpDX.Result(0);
        }

        public int GetDirectX()
        {
            return 0;
        }

        public bool GetFirstXCoord(DrawData dd, out float fX)
        {
            fX = 0;
            return false;
        }

        public RenderDeviceInfo GetRenderDeviceInfo()
        {
            return new RenderDeviceInfo();
        }

        public int GetRenderTarget()
        {
            return -1;
        }

        public int GetSamplerState(int slot, SamplerState ss)
        {
            return 0;
        }

        public PointInt GetSurfaceSize(object surface)
        {
            return new PointInt();
        }

        public int IndexBufferMaxSize()
        {
            return 0;
        }

        public void Update3DAxisPosition(ref DrawData ddAxis, ref int iVertex, ref SharpDX.Vector3 v1, ref SharpDX.Vector3 v2, ref SharpDX.Vector3 v3, ref SharpDX.Vector3 v4, ref SharpDX.Vector3 cameraLoc, bool oppositeNormals)
        {
            
        }

        public void Update3DAxisNibPosition(ref DrawData ddAxis, ref int iVertex, ref SharpDX.Vector3 v1, ref SharpDX.Vector3 v2, ref SharpDX.Vector3 v3, ref SharpDX.Vector3 v4, ref SharpDX.Vector3 cameraLoc, bool oppositeNormals)
        {
            
        }

        public void Update3DDrawDataPoint(ref DrawData drawData, ref int iPoint, ref SharpDX.Vector3 data, int color)
        {
            
        }

        /// <summary>
        /// The device disposes the old data before the shape list is rebuilt at the single given
        /// point. That rebuild also disposes it through DisposeAndNull.
        /// </summary>
        public void UpdatePointShapeDrawData(ref DrawData dd, int x, int y, PointShapeData shapeData)
        {
            var iDD = dd as GdiDrawData;
            if (iDD == null && dd != null)
                throw new ArgumentException(Strings.Get(173));

            this.m_Device.Dispose(iDD);

            PointFloat[] centerPoints = new PointFloat[1] { new PointFloat(x, y) };
            MakeShapeListDrawData(ref dd, centerPoints, shapeData, false, false, null, default(PointColoringTarget));
        }



        public void InsertRowBackAndScrollToSurfaceGrid3DIndexedDrawData(DrawData drawData, int colCount, int rowCount, int newDataCopyCount, bool suppressLighting,
            bool oppositeNormals, ref float[] coordsW)
        {

        }

        public void InsertRowBackAndScrollToSurfaceGrid3DTriangleDrawData(DrawData drawData, int colCount, int rowCount, int newDataCopyCount, bool suppressLighting,
            bool oppositeNormals, int cellRow, float[] coordsAtRow, ref float[] coordsW)
        {

        }

        public bool IsAntiAliasSupported()
        {
            return false;
        }

        public bool IsDrawData3DIndexed(DrawData drawData)
        {
            return false;
        }

        public bool IsDrawDataTooBigForVertexBuffer(DrawData drawData)
        {
            return false;
        }

        public bool IsFpuPrecisionPreserved()
        {
            return false;
        }

        public float IsMouseOver3DPieSlice(bool explode, SharpDX.Vector3 translation, DrawData pieDrawData, ref SharpDX.Ray pickRay,
            SharpDX.Vector3 vCamera, out SharpDX.Vector3 vMouseCollisionPoint, out float collisionDistance)
        {

            vMouseCollisionPoint = new Vector3();
            collisionDistance = 0.0f;
            return 0.0f;            
        }

        public bool IsMouseOverDrawData(DrawData dd, float x, float y)
        {
                return false;
        }

        public bool IsMouseOverDrawData(DrawData dd, float x, float y, SharpDX.Ray pickRay, SharpDX.Vector3[] aVectorsNormalTextured,
            SharpDX.Vector3[] aVectorsNormalNonTextured, out float distance, bool returnFirst)
        {
            distance = 0;
            return false;
        }

        public void IsMouseOverSurfaceSeries3D(DrawData drawData, int x, int y, SharpDX.Ray pickRay, int iIndicesPerRow,
            out float distance, out int mouseHitColumn, out int mouseHitRow)
        {
            distance = 0.0f;
            mouseHitColumn = 0;
            mouseHitRow = 0;
        }

        public bool IsMouseOverTriangleDrawData(DrawData data, float x, float y, float tolerance, out int triangleHitIndex)
        {

            triangleHitIndex = 0;
            return false;
        }

        public bool IsMouseOverVolumeData(VolumeData drawData, float x, float y, SharpDX.Ray pickRay, SharpDX.Vector3[] aV3NormalTextured, SharpDX.Vector3[] aV3NormalNonTextured, out float distance, bool returnFirst)
        {
            distance = 0;
            return false;
        }

        public bool IsMouseOverEngineMesh(EngineMesh mesh, float x, float y, Ray pickRay, out float distance, out EngineMesh mouseOverMesh)
        {

            distance = 0.0f;
            mouseOverMesh = null;
            return false;
        }

        public bool IsTextureDisposed(int texture)
        {
            return false;
        }

        public bool IsUsingHardwareRendering()
        {
            return false;
        }

        public bool IsValidDevice()
        {
            return Usable;
        }

        public bool IsWPFControl()
        {
            return false;
        }

        public object LoadEffect(EffectFlags flags, params int[] tableAllocCounts)
        {
            return null;
        }

        public DrawData Make3DBarShape2DDrawData(PointFloat centerPoint, SizeFloat size, BarShape3D shape, ColorRD color)
        {
            return null;
        }

        public DrawData MakeBeveledBoxDrawData3D(float width, float height, float depth, float bevelSize, SharpDX.Vector3 center, ColorRD color)
        {
            return null;
        }

        public DrawData MakeBorderRectDrawData(RectangleRD rect, bool separateLines, float width, LinePattern linePattern,
          int patternScale, LineAntialias aa, int color, LineJointMitering jointMetering)
        {
            Color c = Color.FromArgb(color);
            return this.m_Device.MakeRectangle(rect, 0, c, c, 0);

        }

        public DrawData MakeBoxDrawData3D(float width, float height, float depth, SharpDX.Vector3 center, ColorRD color)
        {
            return null;
        }

        public DrawData MakeCenteredTriangleDrawData(PointFloat center, PointFloat[] pf, ColorRD color, bool clockwise)
        {
            // The triangle fan around the centre needs at least two points in pf. Winding is set
            // by swapping each pair's order.
            GdiDrawData dd = new GdiDrawData(GdiDrawData.DataStore.TriangleList);
            int ipts = pf.Length;
            dd.Allocate(ipts);

            int iColor = color.ToArgb();
            if (clockwise)
            {
                for (int i = 0; i < ipts - 1; i++)
                {
                    dd.Set(i * 3 + 0, center.ToPointF(), color);
                    dd.Set(i * 3 + 1, pf[i].ToPointF(), color);
                    dd.Set(i * 3 + 2, pf[i + 1].ToPointF(), color);
                }
            }
            else
            {
                for (int i = 0; i < ipts - 1; i++)
                {
                    dd.Set(i * 3 + 0, center.ToPointF(), color);
                    dd.Set(i * 3 + 1, pf[i + 1].ToPointF(), color);
                    dd.Set(i * 3 + 2, pf[i].ToPointF(), color);
                }
            }
            return dd;
        }

        public void MakeArcSectorDrawData(PointFloat center, double beginAngle, double endAngle,
            double angleIncInner, double angleIncOuter, double radius, ColorRD colorInner, ColorRD colorOuter, double thickness,
            bool separateLines, LinePattern linePattern, int linePatternScale,
            ref PointFloat[] drawDataBorderLinePoints, ref RectangleRD drawArea, ref DrawData drawData)
        {
            PointFloat[] arcCoords = MakeArcCoords(new PointFloat(center.X, center.Y), System.Math.Abs(radius), beginAngle, endAngle);
            // The old draw data is disposed before any new data is made. If the arc coordinates
            // are null, the caller's reference ends up null.
            if (drawData is DrawData)
            {
                (drawData as DrawData).Dispose();
                drawData = null;
            }

            if (arcCoords != null)
            {
                DrawData lineArc = MakeLineDrawData(arcCoords, separateLines,  (float)thickness, linePattern, linePatternScale,
                    LineAntialias.Normal, colorInner.ToArgb(), LineJointMitering.None, false, false);
                drawData = lineArc;
            }
            else drawData = null;
        }


        public void MakeCircleSectorDrawData(PointFloat center, double beginAngle, double endAngle,
            double angleIncInner, double angleIncOuter, double radius, ColorRD colorInner, ColorRD colorOuter, double thickness,
            ref PointFloat[] drawDataBorderLinePoints, ref RectangleRD drawArea, ref DrawData drawData)
        {
            GdiDrawData _arcSector = drawData as GdiDrawData;
            // A null input gets a fresh triangle list with a solid brush in the inner colour. A
            // non-null input of another type is rejected.
            if (_arcSector == null)
            {
                if (drawData != null)
                    throw new ArgumentException(Strings.Get(303));
                _arcSector = new GdiDrawData(GdiDrawData.DataStore.TriangleList);
                drawData = _arcSector;
                _arcSector.Brush = new SolidBrush(colorInner);
            }

            int iPointsPrim;

            // A radius below one pixel disposes the draw data, including one that was just created
            // above, and nulls the reference.
            if (radius < 1)
            {
                DrawData.DisposeAndNull(ref drawData);
                return;
            }

            float cx = (float)center.X;
            float cy = (float)center.Y;
            double PI2 = TwoPi;
            double StartAngle = beginAngle;
            var deltaAngle = (endAngle - StartAngle) % PI2;
            if (Math.Abs(deltaAngle) < 1e-5 || Math.Abs(deltaAngle - PI2) < 1e-5)
                deltaAngle = PI2;
            // Segment count grows with the square root of the radius: chord count ≈ |Δθ|·√(r/2).
            // Example: a full circle at r = 50 gives 2π·50/√100 ≈ 31 segments, six triangles'
            // worth of vertices per two-triangle quad.
            iPointsPrim = (int)System.Math.Abs((deltaAngle * radius) / System.Math.Sqrt(2 * radius));
            // A sector too small for even one segment returns with any draw data passed in
            // unchanged, unlike the radius check above, which disposes it.
            if (iPointsPrim < 1)
                return;
            // Arcs that would need more than 20000 segments are left untouched rather than drawn,
            // which makes the 50000 cap on the next line unreachable.
            if (iPointsPrim > 20000)
                return;
            iPointsPrim = Math.Min(iPointsPrim, 50000);

            //ensure divisible
            iPointsPrim &= ~1;

            // Inner and outer edges can be inset by separate angles, so the ends of the sector may
            // be slanted. Each edge is split into the same number of steps.
            double beginAngleInner = beginAngle + angleIncInner;
            double endAngleInner = endAngle - angleIncInner;
            double deltaAngleInner = (endAngleInner - beginAngleInner) / iPointsPrim;

            double beginAngleOuter = beginAngle + angleIncOuter;
            double endAngleOuter = endAngle - angleIncOuter;
            double deltaAngleOuter = (endAngleOuter - beginAngleOuter) / iPointsPrim;
            int vertexBufferSize = iPointsPrim * 6;
            // An existing buffer larger than needed is emptied and refilled, so stale vertices
            // beyond the new size are never drawn. A smaller one is grown in place and its
            // existing slots are overwritten.
            if (_arcSector.Points.Count > vertexBufferSize)
            {
                _arcSector.Points.Clear();
                _arcSector.Colors.Clear();
            }
            _arcSector.Points.Capacity = vertexBufferSize;
            _arcSector.Colors.Capacity = vertexBufferSize;
            for (int i1 = _arcSector.Points.Count; i1 < vertexBufferSize; i1++)
            {
                _arcSector.Points.Add(new PointF());
                _arcSector.Colors.Add(new Color());
            }
            // Border outline layout: inner-edge points fill the front half of the array, and
            // outer-edge points fill the back half in reverse order, so the array traces one
            // closed outline. The two extra slots close the ring back at the starting inner point.
            drawDataBorderLinePoints = new PointFloat[iPointsPrim * 2 + 2];

            double dRadiusOuter = radius;
            // Thickness larger than the radius clamps the inner radius to zero, which turns the
            // ring into a full pie sector.
            double dRadiusInner = dRadiusOuter - thickness;
            if (dRadiusInner < 0) dRadiusInner = 0;

            double dAngleBeginInner = beginAngleInner;
            double dAngleBeginOuter = beginAngleOuter;

            float xO0 = (float)(cx + Math.Cos(dAngleBeginOuter) * dRadiusOuter);
            float yO0 = (float)(cy - Math.Sin(dAngleBeginOuter) * dRadiusOuter);

            float xI0 = (float)(cx + Math.Cos(dAngleBeginInner) * dRadiusInner);
            float yI0 = (float)(cy - Math.Sin(dAngleBeginInner) * dRadiusInner);

            int idxPointInner = iPointsPrim * 2;
            float xO1 = 0, yO1 = 0, xI1 = 0, yI1 = 0;
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            // Each step builds one quad from the previous and next inner/outer points as two
            // triangles: (I0, I1, O0) and (I1, O1, O0).
            for (int i = 0; i < iPointsPrim; i++)
            {
                // calculate next quad
                if (i < iPointsPrim - 1)
                {
                    dAngleBeginInner += deltaAngleInner;
                    dAngleBeginOuter += deltaAngleOuter;
                }
                else
                {
                    dAngleBeginInner = endAngleInner;
                    dAngleBeginOuter = endAngleOuter;
                }
                xO1 = (float)(cx + Math.Cos(dAngleBeginOuter) * dRadiusOuter);
                yO1 = (float)(cy - Math.Sin(dAngleBeginOuter) * dRadiusOuter);
                xI1 = (float)(cx + Math.Cos(dAngleBeginInner) * dRadiusInner);
                yI1 = (float)(cy - Math.Sin(dAngleBeginInner) * dRadiusInner);

                //first tri
                _arcSector.Points[i * 6 + 0] = new PointF(xI0, yI0);
                _arcSector.Colors[i * 6 + 0] = colorInner;
                _arcSector.Points[i * 6 + 1] = new PointF(xI1, yI1);
                _arcSector.Colors[i * 6 + 1] = colorInner;
                _arcSector.Points[i * 6 + 2] = new PointF(xO0, yO0);
                _arcSector.Colors[i * 6 + 2] = colorOuter;

                //second tri
                _arcSector.Points[i * 6 + 3] = new PointF(xI1, yI1);
                _arcSector.Colors[i * 6 + 3] = colorInner;
                _arcSector.Points[i * 6 + 4] = new PointF(xO1, yO1);
                _arcSector.Colors[i * 6 + 4] = colorOuter;
                _arcSector.Points[i * 6 + 5] = new PointF(xO0, yO0);
                _arcSector.Colors[i * 6 + 5] = colorOuter;

                // setup draw border lines
                drawDataBorderLinePoints[i].X = xI0;
                drawDataBorderLinePoints[i].Y = yI0;
                drawDataBorderLinePoints[idxPointInner].X = xO1;
                drawDataBorderLinePoints[idxPointInner].Y = yO1;
                // On the first step the outer start point and the closing inner start point are
                // written into the slots the reverse index has not yet reached.
                if (i == 0)
                {
                    drawDataBorderLinePoints[iPointsPrim * 2].X = xO0;
                    drawDataBorderLinePoints[iPointsPrim * 2].Y = yO0;
                    drawDataBorderLinePoints[iPointsPrim * 2 + 1].X = xI0;
                    drawDataBorderLinePoints[iPointsPrim * 2 + 1].Y = yI0;
                }
                idxPointInner--;
                if (xO0 < minX) minX = xO0;
                if (yO0 < minY) minY = yO0;
                if (xI0 < minX) minX = xI0;
                if (yI0 < minY) minY = yI0;
                if (xI1 < minX) minX = xI1;
                if (yI1 < minY) minY = yI1;
                if (xO1 < minX) minX = xO1;
                if (yO1 < minY) minY = yO1;
                if (xO0 > maxX) maxX = xO0;
                if (yO0 > maxY) maxY = yO0;
                if (xI0 > maxX) maxX = xI0;
                if (yI0 > maxY) maxY = yI0;
                if (xI1 > maxX) maxX = xI1;
                if (yI1 > maxY) maxY = yI1;
                if (xO1 > maxX) maxX = xO1;
                if (yO1 > maxY) maxY = yO1;
                xO0 = xO1;
                yO0 = yO1;
                xI0 = xI1;
                yI0 = yI1;
            }
            // The final inner point sits at the middle of the outline array, between the inner run
            // and the reversed outer run.
            drawDataBorderLinePoints[iPointsPrim].X = xI1;
            drawDataBorderLinePoints[iPointsPrim].Y = yI1;

            // The bounding box covers every triangle vertex. It is valid only when at least one
            // quad was written; otherwise it is built from the float.MaxValue/MinValue seeds.
            drawArea = new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        public DrawData MakeConeDrawData3D(float radius, float height, int sectorCount, SharpDX.Vector3 center, ColorRD color, bool reversed)
        {
            return null;
        }

        public DrawData MakeConeDrawData3D(float radius, float height, int sectorCount, SharpDX.Matrix TransformMatrix, ColorRD color)
        {
            return null;
        }

        public void MakeCylinder(PointFloat anchor, PointFloat center, float width, float height, float angle,
            ColorRD colorLeft, ColorRD colorCenter, ColorRD colorRight, ref DrawData drawData)
        {
            drawData = null;
        }

        public DrawData MakeCylinderDrawData3D(float radius, float height, int sectorCount, SharpDX.Vector3 center, ColorRD color)
        {
            return null;
        }

        public void MakeEllipseSectorDrawData(PointFloat center, double startAngle,
            double endAngle, double axisAngle, float width, float height,
            ColorRD colorInner, ColorRD colorOuter, float thickness, ref DrawData drawData)
        {
            drawData = null;
        }

        /// <summary>
        /// Re-triangulates the source's points in the highlight colour. The overload used assigns a
        /// null result, so only a null reference reaches the caller.
        /// </summary>
        public DrawData MakeHighlightedTriangleDrawData(DrawData ddSource, ColorRD colorHighlight, double dGradientPositionPercents)
        {
            GdiDrawData i1DrawData = ddSource as GdiDrawData;
            if (i1DrawData != null)
            {
                var ptsCount = i1DrawData.Points.Count;
                PointFloat[] pf = new PointFloat[ptsCount];
                for (int a = 0; a < ptsCount; a++)
                    pf[a] = new PointFloat(i1DrawData.Points[a].X, i1DrawData.Points[a].Y);
                DrawData retdd = i1DrawData;
                MakeTriangleDrawData(ref retdd, pf, colorHighlight, true);
                return retdd;
            }
            if (ddSource != null)
                throw new ArgumentException(Strings.Get(457));
            return null;
        }

        public void MakeHighLowAreaStencilDrawData(ref DrawData dd, DrawColumnForArea[] aCoords, float deceedCoordinate,
            float exceedCoordinate, bool xAxisReversed, bool makeStencil, ColorRD fillColor, ColorRD reverseFillColor,
            ref DrawData reversedDrawData)
        {
            reversedDrawData = null;
        }

        public void MakeIntensityDrawData(double xAxisMin, double xAxisMax, bool xAxisReversed,
            int sweepPageIndex, float graphSegmentTop, float graphSegmentHeight,
            int iVertexCols, int iVertexRows, out DrawData ddIntensity, out DrawData ddCross,
            out DrawData ddNodes,
            int iVertexCount, int iTriangleCount, out int vertexStrideSize, bool mouseInteraction,
            IntensitySeriesOptimization optimization, IntensityFillStyle fillStyle,
            ContourLineTypeXY contourLineType, SurfaceWireframeType wireframeType, bool columnFirst,
            bool useCrossTriangulating, bool showNodes, int toneColor,
            IntensityRenderingPoint[][] renderingPoints,
            ref object vbStaticSurface0, ref object ibStaticSurface0,
            ref object vbStaticSurface1, ref object ibStaticSurface1,
            ref object ibStaticSurfaceCross0, ref object ibStaticSurfaceCross1,
            ref int staticSurfaceDrawDataType, ref bool intensityGridIsTooBig)
        {
            ddIntensity = null;
            ddCross = null;
            ddNodes = null;
            vertexStrideSize = 0;
        }

        public TextureUVBase MakeIntensityPixelTexture(int sweepPageIndex, int iCols, int iRows, IntensityFillStyle fillStyle, bool columnFirst, int toneColor,
            ref int[][] fastColorsData, ref int[,] colorData, ref float fPixelMapMinValue, ref float fPixelMapMaxValue, out TextureUVBase preserveTexture)
        {
            preserveTexture = null;
            return null;
        }



        public void MakeLineAndArrowTips(PointFloat[] coords, float width, LinePattern linePattern,
               int patternScale, LineAntialias aa, LineJointMitering joinMitering, int lineColor,
               ArrowStyle beginArrowTip, ArrowStyle endArrowTip, float endArrowAspectRatio,
               ref DrawData ddLineDrawData, ref DrawData ddBeginArrowTip, ref DrawData ddEndArrowTip)
        {
            LineStyle ls = this.EstablishLSStyle(aa, lineColor, linePattern, patternScale, width);
            List<GdiDrawData> lineData;
            List<GdiDrawData> beginTipData;
            List<GdiDrawData> endTipData;

            // The device produces separate lists for the line and each tip. The old objects are
            // disposed only after the new ones exist.
            m_Device.LineTipsDrawData(coords, ls, beginArrowTip, endArrowTip, out lineData, out beginTipData, out endTipData);

            DrawData.DisposeAndNull(ref ddLineDrawData);
            DrawData.DisposeAndNull(ref ddBeginArrowTip);
            DrawData.DisposeAndNull(ref ddEndArrowTip);

            ddLineDrawData = GdiDrawData.Of(lineData);
            ddBeginArrowTip = GdiDrawData.Of(beginTipData);
            ddEndArrowTip = GdiDrawData.Of(endTipData);
        }

        public System.Collections.Generic.List<DrawData> MakeLineDrawData(DrawColumnForArea[] aCoords,
            bool drawMin, bool drawMax, bool dataBreaking,
            float widthLow, LinePattern linePatternLow, int patternScaleLow,
            LineAntialias aaLow, LineJointMitering joinMiteringLow, int colorLow,
            float widthHigh, LinePattern linePatternHigh, int patternScaleHigh,
            LineAntialias aaHigh, LineJointMitering joinMiteringHigh, int colorHigh,
            int coordsSkipCountFromBeginning)
        {
            return null;
        }

        public void MakeLineDrawData(PointFloat[] points, bool separateLines, float width, LinePattern linePattern, 
            int patternScale, LineAntialias aa, int color, LineJointMitering lineJointMetering, bool allowEndJoint,
            bool forceBeginJoint, int[] colors, ref DrawData ddRef)
        {
            if (ddRef != null)
                ddRef.Dispose();

            var p = Conversions.ToChart(points);
            LineStyle ls = this.EstablishLSStyle(aa, color, linePattern, patternScale, width);
            // Regular mitering is signalled to the device as true when the joint value equals the
            // enum default. The per-point colors argument is not used.
            DrawData tri = m_Device.MakeLineDrawData(p, separateLines, ls, lineJointMetering == default(LineJointMitering));
            ddRef = tri;

        }

        public void MakeLineDrawData(ref DrawData ddRef, PointFloat[] points, bool separateLines, float width, LinePattern linePattern,
            int patternScale, LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint,
            bool forceBeginJoint)
        {
            ddRef = null;
        }

        public void MakeLineDrawData(ref DrawData ddRef, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, 
            LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint, float[] values)
        {
           
            DrawData.DisposeAndNull(ref ddRef);
            // Values are ignored and the line is always drawn in yellow.
            ddRef = MakeLineDrawData(points, separateLines, width, linePattern, patternScale, aa,
                Color.Yellow.ToArgb(), lineJointMetering, allowEndJoint, forceBeginJoint);
        }

        public DrawData MakeLineDrawData(PointFloat[] points, bool separateLines, float width, LinePattern linePattern,
            int patternScale, LineAntialias aa, int color, LineJointMitering lineJointMetering, bool allowEndJoint,
            bool forceBeginJoint)
        {
            var p = Conversions.ToChart(points);
            var ls = this.EstablishLSStyle(aa, color, linePattern, patternScale, width);
            DrawData tri = m_Device.MakeLineDrawData(p, separateLines, ls, lineJointMetering == default(LineJointMitering));
            return tri;
        }

        public void MakeLineSegmentsDrawData(ref DrawData ddRef, PointFloat[] points, float[] angles, float width,
            LinePattern linePattern, int patternScale, LineAntialias aa, int color)
        {

            ddRef = MakeLineDrawData(points, true, width, linePattern, patternScale, aa, color,
                default(LineJointMitering), false, false);
        }

        public void ChangeGeometryShader()
        {
        }

        public DrawData MakeLineDrawData3D(SharpDX.Vector3[] coordsW, bool separateLines, float width, LineOptimization lineOptimization,
            LinePattern linePattern, int patternScale, LineAntialias aa, ColorRD color,
            LineJointMitering lineJointMitering)
        {
            return null;
        }

        public DrawData MakeLineDrawData3D(SharpDX.Vector3[] coordsW, bool separateLines, float width, LineOptimization lineOptimization,
            LinePattern linePattern, int patternScale, LineAntialias aa, ColorRD[] aColors, LineJointMitering lineJointMitering)
        {
            return null;
        }

        public void MakePointDrawData3D(ref DrawData drawdata, SharpDX.Vector3[] coordsW, int[] colors,
            SharpDX.Vector2[] sizes2D, SharpDX.Vector3[] sizes3D, PointShapeData psd, bool useGeometryShader)
        {
        }

        public void MakeRectangleDrawData3D(double width, double height, int imageAlpha, bool useImage,
            BitmapFillLayout fillLayout, int imageWidth, int imageHeight, IBitmapData image, int tileCountWidth, int tileCountHeight,
            RenderingEngineBase.Material material, SharpDX.Vector3 cameraLocation, ref int texture, ref DrawData dd)
        {

        }

        public DrawData MakeMultiColorRectListDrawData(PointFloat[] centerPoints, float width, float height,
            float borderWidth, float angle, Shape shape, GradientFillPoint gradientFill,
            Direction linearGradientDirection,
            ColorRD color1, ColorRD color2, ColorRD color3, ColorRD colorBorder, int[] primaryColors)
        {
            return null;
        }

        public DrawData MakePieSliceDrawData3D(float radius, float height, float cornerRadius, int sectorCount, int roundCount,
            double startAngle, double endAngle, SharpDX.Vector3 center, ColorRD color, out SharpDX.Vector3 vectorCenter, out SharpDX.Vector3 vectorDirectionStart, out SharpDX.Vector3 vectorDirectionEnd)
        {
            vectorCenter = new Vector3();
            vectorDirectionStart = new Vector3();
            vectorDirectionEnd = new Vector3();
            return null;
        }

        public DrawData MakePieSliceDrawData3DTorus(float radiusOuter, float radiusInner, float height, float cornerRadiusOuter, int sectorCount, int roundCount,
            double startAngle, double endAngle, SharpDX.Vector3 center, ColorRD color, out SharpDX.Vector3 vectorCenter, out SharpDX.Vector3 vectorDirectionStart, out SharpDX.Vector3 vectorDirectionEnd)
        {
            vectorCenter = new Vector3();
            vectorDirectionStart = new Vector3();
            vectorDirectionEnd = new Vector3();
            return null;
        }

        public DrawData MakePointDrawData(PointFloat[] points, ColorRD[] color)
        {
            return null;
        }

        public DrawData MakePointDrawData3D(PointFloat3DWithIndex[] coordsW, ColorRD color, int count)
        {
            return null;
        }

        public DrawData MakePointDrawData3D(PointFloat3DWithIndex[] coordsW, ColorRD[] aColor, int count)
        {
            return null;
        }

        public void MakeInstancedPointDrawData3D(ref DrawData dd, PointFloat3DWithIndex[] aCoords, object m_mesh, ColorRD color, bool dataBreakingEnabled, bool dataBreakIsNaN)
        {
            DrawData.DisposeAndNull(ref dd);
        }

        public DrawData MakePolygon3DDrawData(PointDouble3D[] aPointsW, int iColor, RenderingEngineBase.Material material, out DrawData ddClockwise)
        {
            ddClockwise = null;
            return null;
        }

        public DrawData MakePyramidDrawData3D(float width, float height, float depth, SharpDX.Vector3 center, ColorRD color, bool reversed)
        {
            return null;
        }

        /// <summary>
        /// The anchor is a 0..1 fraction of the size measured from the centre. Example: anchor (0,
        /// 0.5), width 10 → xOffset = 5, so the rectangle's left edge sits at center.X.
        /// </summary>
        public void MakeRectangle(PointFloat anchor, PointFloat center, float width, float height, float angle,
            ColorRD colorLeft, ColorRD colorRight, ref DrawData drawData)
        {
            DrawData.DisposeAndNull(ref drawData);

            float xOffset = (0.5f - anchor.X) * width;
            float yOffset = (anchor.Y - 0.5f) * height;
            float xPos = -width / 2 + xOffset;
            float yPos = -height / 2 + yOffset;
            RectangleF vRect = new RectangleF(center.X + xPos, center.Y + yPos, width, height);
            drawData = this.m_Device.MakeRectangle(vRect, angle, colorLeft, colorRight, 0);
        }

        public void MakeRectangle(RectangleRD rectF, double angle,
            ColorRD colorLeft, ColorRD colorRight, ref DrawData drawData)
        {
            if (drawData is DrawData)
                (drawData as DrawData).Dispose();

            drawData = this.m_Device.MakeRectangle(rectF, angle, colorLeft, colorRight, 0);
        }

        public DrawData MakeRectangleDrawData(StockSeriesPointCoordinates[] points, ColorRD colorFillUp, ColorRD colorFillUpG,
            ColorRD colorFillDown, ColorRD colorFillDownG, GradientFill gradientFillTypeUp, GradientFill gradientFillTypeDown)
        {
            return null;
        }

        public DrawData MakeRectangleRotatedDrawData(RectangleRD rectF, double angle, ColorRD colorRect)
        {


            return null;
        }

        #region public void MakeRectangleTextureDrawData(ref DrawData drawData, ...)
        public DrawData MakeRectangleTextureDrawData(ref DrawData drawData,
            int texture,
            float xMin, float xMax, float yMin, float yMax, bool xAxisReversed, bool yAxisReversed,
            bool transponedTexture = false)
        {

                return null;

        }
        #endregion

        #region public DrawData MakeRectListDrawData(RectangleRD[] rectangles, ColorRD color, ColorRD colorGradient, Direction gradientDirection, float borderWidth, ColorRD borderColor)
        public DrawData MakeRectListDrawData(RectangleRD[] rectangles, ColorRD color, ColorRD colorGradient,
            Direction gradientDirection, float borderWidth, ColorRD borderColor)
        {
            return null;
        }
        #endregion

        public DrawData MakeRoundedCylinderDrawData3D(float radius, float height, float cornerRadius, int sectorCount, int roundCount, SharpDX.Vector3 center, ColorRD color)
        {
            return null;
        }

        public DrawData MakeShapeDrawData(PointFloat centerPoint, float width, float height, PointShape3D shape, ColorRD color)
        {
            return null;
        }

        /// <summary>
        /// Draws shape to locations specified by centerPoints.
        /// </summary>
        /// <param name="ref_dd">Draw data that will be created. The old draw data is disposed.</param>
        /// <param name="centerPoints">That x and y values of shape positions.</param>
        /// <param name="pointShape">Traits of shape that will be drawn.</param>
        /// <param name="allowDotData"></param>
        /// <param name="forceDotData"></param>
        /// <param name="colors">If undefined, single color is used, otherwise the color of each point.</param>
        /// <param name="colorsSelector"></param>
        public void MakeShapeListDrawData(ref DrawData ref_dd, PointFloat[] centerPoints, PointShapeData pointShape,
            bool allowDotData, bool forceDotData,  int[] colors = null,
            PointColoringTarget colorsSelector = default(PointColoringTarget))
        {

            DrawData.DisposeAndNull(ref ref_dd);
            // Bitmap shapes keep only the centre points, the size and a texture looked up by ID
            // from this engine's container. The ID must come from CreateTexture here.
            if(pointShape.shape != Arction.RenderingDefinitions.Shape.Bitmap)
            {
                var tris =
                    new
                    PolyColorTriangleDrawData(pointShape.width, pointShape.height,
                        Color.FromArgb(pointShape.color1), Color.FromArgb(pointShape.color2), Color.FromArgb(pointShape.color3)
                        , pointShape.angle, pointShape.gradientDirection, pointShape.gradientFillPoint,
                        pointShape.borderWidth, Color.FromArgb(pointShape.colorBorder), pointShape.shape, null, 255,
                        Color.White, false, false, pointShape.bodyThickness);

                ref_dd = m_Device.MakeShapeListDrawData(centerPoints, tris, colorsSelector, colors);
            }
            else
            {
                GdiDrawData bitmapDrawData =
                   new GdiDrawData(GdiDrawData.DataStore.BitmapMeshDrawData);
                bitmapDrawData.InitPoints(centerPoints);
                bitmapDrawData.Width = pointShape.width;
                bitmapDrawData.Height = pointShape.height;

                bitmapDrawData.Texture = this.m_TextureUVContainer.GetItem(pointShape.textureID);
                ref_dd = bitmapDrawData;
            }
        }

        public void MakeSurfaceSeriesDrawData3D(ref DrawData dd, ref DrawData ddSurfaceCache,
             RenderingEngineBase.SurfaceFillStyle m_fillStyle, int iVertexCount,
            ColorRD m_baseColor, IBitmapData image, int imageAlpha, bool bitmapFlipH, bool bitmapFlipV,
            int iVertexCols, int iVertexRows, ref Vector3[][] aGridCoordsW, ref int[] aSurfacePointColors,
            Vector2[][] aTextureVectors, int iTriangleCount,
            bool bUseVertexBuffers, ref int m_iCacheSurfaceSizeX, ref int m_iCacheSurfaceSizeZ,
            ref int m_iSizeX, ref int m_iSizeZ, bool m_bPrimarySurfaceSideLit,
            bool m_zAxism_bReversed, bool m_bSuppressLighting, bool bUseIndexedTriangleList, bool bIsSmoothShading,
            ref object m_vbStaticSurface, ref object m_ibStaticSurface,
            ref DrawDataType3D m_staticSurfaceDrawDataType, float[,] values)
        {

        }

        public void MakeSurfaceSeriesWireFrameDrawData3D(int iVertexCols, int iVertexRows,
            ref DrawData m_ddWireframe, ref SharpDX.Vector3[][] aGridCoordsW, ref int[] aSurfacePointColors,
            LineOptimization lineOptimization, int iLineColor, float lineWidth, LinePattern linePattern,
            int linePatternScale, SharpDX.Vector3 vWireframeOffset, bool bWireframeSourcePointColors,
            bool bWireframeValuePointColors, float[,] values)
        {

        }

        public void MakeSurfaceSeriesContourLineDrawData3D(ref DrawData dd, int lineCount,
            System.Collections.Generic.List<SharpDX.Vector3[]> listRouteVectors, int stepLineColor, double contourLineWidth,
            SharpDX.Vector3 wireframeOffset,
            double dLineWidthInWorldCoords = 0.0)
        {

        }

        public void MakeWaterfallSeriesDrawData3D(ref DrawData dd, ref DrawData ddSurfaceCache, ref DrawData ddWireframe, RenderingEngineBase.SurfaceFillStyle m_fillStyle,
            WaterfallWireframeType wireframeType, bool isRegularWireframeStyle, bool isWireframeSourcePointColoring, int wireframeColor, float wireframeWidth, LinePattern wireframeLinePattern, int wireframeLinePatternScale, SharpDX.Vector3 wireframeOffset, LineOptimization wireframeLineOptimization,
            int iVertexCols, int iVertexRows, ref SharpDX.Vector3[][] aGridCoordsW, ref SharpDX.Vector3[][] aBaseGridCoordsW, ref PointDouble3DColored[,] aPoints, double baseLevel,
            ColorRD baseColor, bool m_bPrimarySurfaceSideLit, bool m_bSuppressLighting,
            ref object m_vbStaticSurface, ref object m_ibStaticSurface, ref Arction.RenderingDefinitions.DrawDataType3D m_staticSurfaceDrawDataType)
        {

        }

        public void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, ColorRD color, bool clockwise)
        {


            ddRef = null;
        }

        public void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, ColorRD[] color, bool clockwise)
        {


            ddRef = null;
        }

        public void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, int color, bool clockwise)
        {
            ddRef = m_Device.MakeTriangleDrawData(pf, System.Drawing.Color.FromArgb(color), true);
        }

        /// <summary>
        /// The point count must be a multiple of three. The combined result is null here, because
        /// CombineDrawData returns null.
        /// </summary>
        public void MakeTriangleListDrawData(ref DrawData dd, PointFloat[] pf, int color)
        {
            int iPts = pf.Length;
            int iTriangles = pf.Length / 3;
            if (iTriangles * 3 != iPts)
                throw new ArgumentException(Strings.Get(607));
            List<DrawData> listDD = new List<DrawData>(iTriangles);
            for (int i = 0; i < iPts; i += 3)
            {
                DrawData ddT = null;
                MakeTriangleDrawData(ref ddT,
                    new PointFloat[] { pf[i + 0], pf[i + 1], pf[i + 2] }, color, true);
                listDD.Add(ddT);
            }
            dd = CombineDrawData(listDD, false, true);
        }

        public DrawData MakeWallDrawDataFromTriangleList(PointFloat3DNormal[] aRegularVerts,
            PointFloat3DNormal[] aGridWallVerts)
        {
            return null;
        }

        public RectangleRD MeasureStringTight(string text, SharedFont font)
        {
            return m_Device.MeasureStringTight(text, font);
        }

        public RectangleRD MeasureString(string text, SharedFont font)
        {
            return m_Device.MeasureString(text, font);
        }

        public bool MeshIntersects(object mesh, ref Ray ray, out float distance)
        {
            distance = 0;
            return false;
        }

        public int MaxTextureSize()
        {
            return 0;
        }

        public void PanDrawData(DrawData drawData, float panX, float panY)
        {
        }

        public void PrepareFor3D(bool flatShading)
        {
        }

        public void PrepareRenderTargetSurfaceForSave(int width, int height)
        {
        }

        public DrawData RebuildWireframeInner(IntensityRenderingPoint[][] renderingPoints,
            int iVertexCols, int iVertexRows, SurfaceWireframeType wireframeType, ColorRD lineColor, float width, LinePattern linePattern, int linePatternScale,
            LineAntialias lineAA)
        {
            return null;
        }

        public void RecreateGraphicsDevice(int iWidth, int iHeight, bool isXP)
        {
            
        }

        public PointFloat[] RemoveSubsequentDuplicatePoints(PointFloat[] points)
        {
            return null;
        }

        /// <summary>
        /// A new size rebuilds the bitmap and reapplies the print offset. The method always reports
        /// false, even when it rebuilt.
        /// </summary>
        public bool ResetDevice(int iWidth, int iHeight, bool isXP)
        {
            bool returnVal = false;
            if (m_ClientRect.Width != iWidth)
            {
                m_ClientRect.Width = iWidth;
                returnVal = true;
            }

            if (m_ClientRect.Height != iHeight)
            {
                returnVal = true;
                m_ClientRect.Height = iHeight;
            }

            if (returnVal)
            {
                m_Context._Size = new Size(iWidth, iHeight);
                m_Device.ReCreateBitmap();
                SetPrintOffset();
            }
            return false;
        }

        public bool ReusingAATextureAsRenderTargetSupported()
        {
            return false;
        }

        public DrawData ShiftDataX(System.Collections.Generic.List<DrawData> listDD, float oldShiftX)
        {
            return null;
        }

        public DrawData ShiftDrawData2D(DrawData dd, float shiftX, float shiftY)
        {
            return null;
        }

        public void StartDrawingFrame(bool allowRenderTargetChanging)
        {
            m_bFlushedSinceStart = false;
        }

        /// <summary>
        /// Called by the chart before a frame it draws through this engine on request (export, print): the frame
        /// starts on a new surface the size the chart has now (written from that call).
        /// </summary>
        internal void I()
        {
            if (m_Device != null)
                m_Device.ReCreateBitmap();
        }

        public bool StencilTestOnRenderTargetTextureNeedsDepthStencilSurface()
        {
            return false;
        }

        public object StoreIndexBufferDataFromIndices(object indexBuffer, DrawData drawData, bool isDynamic)
        {
            return null;
        }

        public object StoreVertexBufferDataFrom3DVertices(object vertexBuffer, DrawData drawData, bool isDynamic)
        {
            return null;
        }

        public object StoreVertexBufferDataFromVertices(object vertexBuffer, DrawData drawData, bool isDynamic, out int vertexStrideSize)
        {
            vertexStrideSize = 0;
            return null;
        }

        public bool SupportGettingSamplerState()
        {
            return false;
        }

        public void UpdateColorFieldsInVertexBuffer(object vb, int[][] aData, int sizeX, int sizeY, bool columnsFirst, int[,] aColor)
        {
        }

        public void UpdateIntensityGridPixelTexture(DrawData drawData, out int texture, int cols, int rows)
        {
            texture = -1;
        }

        public void UpdateMapStencilAreaDrawData(ref DrawData[] aDDSource, ref DrawData[] aDD)
        {
            
        }

        public void UpdatePolygon3DMousePoints(DrawData m_dd, ref SharpDX.Matrix worldTransform, ref SharpDX.Vector3[] m_aV3NormalTextured,
            ref SharpDX.Vector3[] m_aV3NormalNonTextured)
        {
            
        }

        public void UpdateSurfaceGridSeries3DDrawData(ref DrawData sourceData, ref DrawData surface,
            ref DrawData surfaceCache, ref object vbStaticSurface, ref object ibStaticSurface, ref float[] aCoordsW,
            ref Arction.RenderingDefinitions.DrawDataType3D drawDataType, ref float[,] aSurfaceData, int iColCount, int iRowCount,
            int iNewDataCopyCount, bool m_bSuppressLighting, bool bOppositeNormals,
            bool bUseVertexBuffers, bool bUseExistingIndexBuffers)
        {

        }

        public void UpdateValueFieldsInVertexBuffer(object data, int sizeX, int sizeY,
            bool columnsFirst, ref double[][] aFastValuesData, ref float[,] aData)
        {
        }

        public VolumeData CreateVolume(byte[] bytes, int width, int height, int AmountOfSlices)
        {
            return null;
        }

        public void UpdateVolumeSmoothness(VolumeData volume, float s)
        {
        }
        public void UpdateVolume(VolumeData volume, byte[] bytes, int width, int height, int AmountOfSlices)
        {
        }
        public void UpdateVolumeEmptySpaceSkippingSamplingRate(VolumeData volume, int s)
        {
        }
        public void UpdateVolumeBrtightness(VolumeData volume, float R, float G, float B)
        {
        }
        public void UpdateVolumeDarkness(VolumeData volume, float R, float G, float B)
        {
        }
        public void UpdateVolumeSliceRange(VolumeData volume, float xMin, float yMin, float zMin, float xMax, float yMax, float zMax)
        {
        }
        public void UpdateVolumeThreashold(VolumeData volume, float xMin, float yMin, float zMin, float xMax, float yMax, float zMax)
        {
        }
        public void UpdateVolumeSamplingRateOptions(VolumeData volume, bool enabled, int manualSamplingRate, int targetFPS, int samplingRateMin, int samplingRateMax, int inerthness)
        {
        }
        public void UpdateVolumeRayFunction(VolumeData volume, RayFunction rayF)
        {
        }
        public void UpdateVolumeOpacity(VolumeData volume, float opacity)
        {
        }
        public void UpdateColorToClip(VolumeData volume, float rmin, float gmin, float bmin, float rmax, float gmax, float bmax, bool skip)
        {
        }
        #endregion

        public DrawData MakeLegendIconLineDrawData(int iconWidth, PointFloat[] points, bool separateLines,
            float width, LinePattern linePattern, LineAntialias aa, int color, LineJointMitering lineJointMetering,
            bool allowEndJoint, bool forceBeginJoint)
        {
            return null;
        }

        /// <summary>
        /// Gets whether auxiliary DepthStencil surface is used.
        /// </summary>
        public bool UseAuxSurface()
        {
            return false;
        }

        /// <summary>
        /// Gets whether save Surface is used.
        /// </summary>
        public bool UseSaveSurface()
        {
            return false;
        }

        public bool VSync()
        {
            return false;
        }



        public void SetMargins(int left, int top, int right, int bottom)
        {
        }

        public void UpdateTextureFromStream(int texture, Stream stream)
        {
            
        }

        public bool ZoomRectEnabled
        {
            set
            {
                
            }
            get
            {
                return false;
            }
        }

        public void SetZoomRect(PointFloat Point, PointFloat Scale)
        {

        }

        public void SetZoomRect(float x, float y, float w, float h)
        {
            
        }


        public void SetDpiFactor(float x, float y, bool DpiAware)
        {
            
        }

        public bool TextureSizeMatch(int texture, int width, int height)
        {
            return false;
        }

        #region properties

        public bool HasRenderedImage => false;

        public double FPS => 0;

        public bool IsQLAASupported => false;

        public bool QLAA { get { return false; } set { } }

        public bool IsDisposing => m_bDisposing;

        public bool HeadlessMode { get; set; } = false;

        /// <summary>
        /// Session 0 is the non-interactive services session.
        /// </summary>
        public bool ServiceMode => Process.GetCurrentProcess().SessionId == 0;

        #endregion //  properties

        #region Unsupported Viewport

        public RectangleRD SetViewPort(RectangleRD viewPort)
        {
            return viewPort;
        }

        public void UpdateColorOffsetAndFactorConstantBuffers(ColorRD[] colors, float[][] aaOffsetsAndFactor)
        {
        }

        public void UpdateMultiSeriesDrawData(ref DrawData dd, double[][,] aaData, float[][][] aaaBlockData, double[][][,] aaaBlockDataDouble, MultiSeriesCommonProperties properties)
        {
            dd = null;
        }

        public void RenderMultiSeriesDrawData(DrawData dd, MultiSeriesCommonProperties properties)
        {
        }

        public void PrepareRenderRectangles()
        {
        }

        public void RenderRectangles(List<double[,]> rectangles, List<ColorRD> colors, List<double[]> factorCoeff, List<RectType[]> rectTypes,
            List<RectangleRD> listClipRects, List<DrawData> listClipAreas, ColorRD stencilClearColor, DrawData ddFill, ref DrawData drawData)
        {
        }

        #endregion //Unsupported Viewport

        #endregion

        #endregion
    }
}
