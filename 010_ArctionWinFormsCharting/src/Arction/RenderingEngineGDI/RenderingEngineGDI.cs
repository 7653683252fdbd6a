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
                // Texture container disposal skips a container that is no longer present; a second
                // Dispose call reaches here after it has been nulled.
                if (m_TextureUVContainer != null)
                {
                    m_TextureUVContainer.Dispose();
                }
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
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
            DeleteLeadingData(ddSource as GdiDrawData, x => x > xLimit);
        }

        public void DeleteRenderingDataBeforeX(DrawData data, float xLimit)
        {
            DeleteLeadingData(data as GdiDrawData, x => x < xLimit);
        }

        /// <summary>
        /// Drops the leading run of the data whose X is beyond the limit (as the Direct3D 11 engine does): points
        /// one by one, segments in pairs, triangles whole; a list trims each of its items.
        /// </summary>
        private static void DeleteLeadingData(GdiDrawData dd, Func<float, bool> beyond)
        {
            if (dd == null)
                return;
            if (dd.Items != null)
            {
                foreach (GdiDrawData item in dd.Items)
                    DeleteLeadingData(item, beyond);
                return;
            }
            if (dd.Store != GdiDrawData.DataStore.TriangleList && dd.Store != GdiDrawData.DataStore.LineStrip
                && dd.Store != GdiDrawData.DataStore.LineList && dd.Store != GdiDrawData.DataStore.BitmapMeshDrawData)
                return;
            int step = dd.Store == GdiDrawData.DataStore.TriangleList ? 3 : 1;
            int count = 0;
            while (count + step <= dd.Points.Count && dd.Points.GetRange(count, step).TrueForAll(p => beyond(p.X)))
                count += step;
            if (dd.Store == GdiDrawData.DataStore.LineList)
                count &= ~1;
            dd.Points.RemoveRange(0, count);
            dd.Colors.RemoveRange(0, Math.Min(count, dd.Colors.Count));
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
            m_TextureUVContainer.DisposeItem(texture);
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

        /// <summary>
        /// The box's four border bars inside its size, and when checked a mark of four triangles placed at fractions of
        /// the size (the Direct3D 11 engine's check mark).
        /// </summary>
        public void DrawCheckBox(int x, int y, int size, int borderWidth, bool isChecked, ColorRD colorCheckBox, ColorRD colorCheckMark)
        {
            DrawRect(new RectangleF(x, y, size, borderWidth), colorCheckBox);
            DrawRect(new RectangleF(x, y + size - borderWidth, size, borderWidth), colorCheckBox);
            DrawRect(new RectangleF(x, y + borderWidth, borderWidth, size - 2 * borderWidth), colorCheckBox);
            DrawRect(new RectangleF(x + size - borderWidth, y + borderWidth, borderWidth, size - 2 * borderWidth), colorCheckBox);
            if (!isChecked)
                return;
            float[] mark = { 0.15f, 0.25f, 0.45f, 0.55f, 0.45f, 0.85f, 0.15f, 0.25f, 0.45f, 0.85f, 0.15f, 0.55f,
                0.45f, 0.55f, 0.85f, 0.1f, 0.45f, 0.85f, 0.45f, 0.85f, 0.85f, 0.1f, 0.85f, 0.4f };
            PointFloat[] points = new PointFloat[mark.Length / 2];
            for (int i = 0; i < points.Length; i++)
                points[i] = new PointFloat(x + size * mark[2 * i], y + size * mark[2 * i + 1]);
            m_Device.Draw(m_Device.MakeTriangleDrawData(points, Conversions.ToColor(colorCheckMark), true), true);
        }

        public bool DrawData3DContainsPrimitiveVerticesWithNormals(DrawData drawData)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }

        public void DrawPolyLine(PointFloat[] polyLinePoints, float width, LinePattern linePattern, int patternScale,
            LineAntialias aa, int color, LineJointMitering jointMitering)
        {
            m_Device.Draw((GdiDrawData)MakeLineDrawData(polyLinePoints, false, width, linePattern, patternScale, aa, color,
                jointMitering, true, true), true);
        }

        public void DrawRect(RectangleRD rectangle, ColorRD color)
        {
            m_Device.Draw(m_Device.MakeRectangle(rectangle, 0, Conversions.ToColor(color), Conversions.ToColor(color), 0), true);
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


        /// <summary>
        /// The texture stretched over the rectangle of the size whose anchor lies on the location, turned by the angle
        /// about the location and inset by the border; false when the engine holds no such texture.
        /// </summary>
        public bool DrawRotatedTexturedRect(PointFloat anchor, PointFloat location, SizeFloat size, int texture,
            BitmapFillLayout layout, int srcImageWidth, int srcImageHeight, ColorRD bitmapTintColor, double angle, float borderInset)
        {
            GdiTexture item = m_TextureUVContainer.GetItem(texture);
            if (item == null || item.Image == null)
                return false;
            m_Device.DrawRotatedRectangle(anchor, location, size, item.Image, angle, borderInset);
            return true;
        }

        /// <summary>
        /// The texture on the target rectangle, turned about its centre, when the visible rectangle shows any of it.
        /// </summary>
        public bool DrawRotatedTexturedRect(RectangleRD rectVisible, RectangleRD rectTarget, int texture,
            BitmapFillLayout layout, int srcImageWidth, int srcImageHeight, ColorRD bitmapTintColor, double angle, float borderInset)
        {
            if (rectVisible.Right < rectTarget.Left || rectTarget.Right < rectVisible.Left
                || rectVisible.Bottom < rectTarget.Top || rectTarget.Bottom < rectVisible.Top)
                return false;
            PointFloat center = new PointFloat(rectTarget.Left + rectTarget.Width / 2, rectTarget.Top + rectTarget.Height / 2);
            return DrawRotatedTexturedRect(new PointFloat(0.5f, 0.5f), center, rectTarget.Size, texture, layout, srcImageWidth,
                srcImageHeight, bitmapTintColor, angle, borderInset);
        }

        public void DrawTexture(int texture, int left, int top, int width, int height)
        {
            DrawTexture(texture, left, top, width, height, false, false);
        }

        /// <summary>
        /// The texture stretched over the rectangle, mirrored as asked.
        /// </summary>
        public void DrawTexture(int texture, int left, int top, int width, int height, bool mirrorX, bool mirrorY)
        {
            GdiTexture item = m_TextureUVContainer.GetItem(texture);
            if (item == null)
                return;
            float x0 = mirrorX ? left + width : left, x1 = mirrorX ? left : left + width;
            float y0 = mirrorY ? top + height : top, y1 = mirrorY ? top : top + height;
            m_Device.Draw(ImageDrawData(item, new PointF(x0, y0), new PointF(x1, y0), new PointF(x0, y1)), true);
        }

        /// <summary>
        /// The texture laid with its first pixel on first, its first row ending on rowEnd and its last row starting
        /// on lastRowStart.
        /// </summary>
        private static GdiDrawData ImageDrawData(GdiTexture texture, PointF first, PointF rowEnd, PointF lastRowStart)
        {
            GdiDrawData dd = new GdiDrawData(GdiDrawData.DataStore.Image);
            dd.Texture = texture;
            dd.Points.AddRange(new[] { first, rowEnd, lastRowStart });
            return dd;
        }

        /// <summary>
        /// A map tile's texture over the rectangle; the drawn rectangle goes out. False when the engine holds no such
        /// texture.
        /// </summary>
        public bool DrawMapTexture(int texture, int left, int top, int width, int height, ref RectangleRD rectCopy)
        {
            if (m_TextureUVContainer.GetItem(texture) == null)
                return false;
            DrawTexture(texture, left, top, width, height);
            rectCopy = new RectangleRD(left, top, width, height);
            return true;
        }

        public void DrawVolume(VolumeData mesh, bool backFaceRerender)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }


        #region DrawData

        public void DrawWith3DDrawData(DrawData dd)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return false;
        }

        /// <summary>
        /// GDI keeps no vertex buffers (StoreVertexBufferDataFromVertices gives none): the draw data the buffer was
        /// stored from is drawn.
        /// </summary>
        public bool DrawWithVertexBufferData(object vertexBuffer, DrawData drawDataContainingType, int vertexStrideSize)
        {
            DrawWithDrawData(drawDataContainingType);
            return drawDataContainingType != null;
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
            // Clip planes cut 3D scenes; GDI clips by the clip rectangle and the stencil mask.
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return 0;
        }

        /// <summary>
        /// The texture's image, or with no texture given (-1) the frame drawn so far; null for a texture the engine
        /// does not hold.
        /// </summary>
        public IBitmapData CaptureRenderTargetToBitmap(int surface = -1)
        {
            GdiTexture item = surface >= 0 ? m_TextureUVContainer.GetItem(surface) : null;
            Image image = surface >= 0 ? (item != null ? item.Image : null) : m_Device.Bitmap;
            return image != null ? new BitmapDataWinForms(image) : null;
        }

        /// <summary>
        /// The frame drawn so far (GDI draws it antialiased as it goes).
        /// </summary>
        public IBitmapData CaptureToBitmap(BitmapAntialiasOptions antialiasOptions)
        {
            return new BitmapDataWinForms(m_Device.Bitmap);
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

        /// <summary>
        /// Gives the whole draw data the highlight colour and returns the colour its first vertex (or pen) had, which
        /// the chart gives back to restore it; 0 when there is nothing to change (as the Direct3D 11 engine).
        /// </summary>
        public int ChangeVerticeColors2D(DrawData drawData, int colorHighlight)
        {
            GdiDrawData data = drawData as GdiDrawData;
            if (data == null)
                return 0;
            Color highlight = Color.FromArgb(colorHighlight);
            SolidBrush brush = data.Brush as SolidBrush;
            int oldColor = data.Colors.Count > 0 ? data.Colors[0].ToArgb() : data.Pen != null ? data.Pen.Color.ToArgb()
                : brush != null ? brush.Color.ToArgb() : 0;
            for (int i = 0; i < data.Colors.Count; i++)
                data.Colors[i] = highlight;
            if (data.Pen != null)
                data.Pen.Color = highlight;
            if (brush != null)
                brush.Color = highlight;
            if (data.Items != null)
                foreach (GdiDrawData item in data.Items)
                {
                    int itemColor = ChangeVerticeColors2D(item, colorHighlight);
                    if (oldColor == 0)
                        oldColor = itemColor;
                }
            return oldColor;
        }

        public int ChangeVerticeColors3D(object drawData3DDirectX, ColorRD colorHighlight)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return 0;
        }

        public object CloneMesh(object mesh)
        {
            return null;
        }

        /// <summary>
        /// The list's draw data as one: a part of the kind and pen of the data before it adds its points to it (a
        /// polyline runs on through the next piece only with isMiteredThickPolyLine, which the chart clears where a series
        /// breaks its data), another part is drawn after it as an item of a list. With
        /// disposeOldDDs the list is emptied and its parts go into the result; without it copies are combined.
        /// </summary>
        public DrawData CombineDrawData(System.Collections.Generic.List<DrawData> listDD, bool isMiteredThickPolyLine = false, bool disposeOldDDs = true)
        {
            if (listDD == null)
                return null;
            GdiDrawData combined = null;
            foreach (DrawData item in listDD)
            {
                GdiDrawData part = item as GdiDrawData;
                if (part == null)
                    continue;
                if (!disposeOldDDs)
                    part = (GdiDrawData)part.Copy();
                combined = combined == null ? part : Append(combined, part, isMiteredThickPolyLine);
            }
            if (disposeOldDDs)
                listDD.Clear();
            return combined;
        }

        private static GdiDrawData Append(GdiDrawData combined, GdiDrawData part, bool joinLines)
        {
            GdiDrawData last = combined.Items != null && combined.Items.Count > 0 ? combined.Items[combined.Items.Count - 1] : combined;
            bool pointKind = part.Store == GdiDrawData.DataStore.TriangleList || part.Store == GdiDrawData.DataStore.LineStrip
                || part.Store == GdiDrawData.DataStore.LineList;
            bool samePen = last.Pen == null ? part.Pen == null : part.Pen != null && last.Pen.Color == part.Pen.Color
                && last.Pen.Width == part.Pen.Width && last.Pen.DashStyle == part.Pen.DashStyle;
            if (pointKind && last.Store == part.Store && last.Brush == null && part.Brush == null && samePen
                && (joinLines || part.Store != GdiDrawData.DataStore.LineStrip))
            {
                last.Points.AddRange(part.Points);
                last.Colors.AddRange(part.Colors);
                part.Dispose();
                return combined;
            }
            if (combined.Store != GdiDrawData.DataStore.List)
                combined = GdiDrawData.Of(new List<GdiDrawData> { combined });
            combined.Items.Add(part);
            return combined;
        }

        /// <summary>
        /// Scrolling: the first draw data (what was combined before) is moved by oldShiftX, then the list is combined
        /// into it and emptied.
        /// </summary>
        public DrawData CombineDrawData(System.Collections.Generic.List<DrawData> listDD, float oldShiftX, bool isMiteredThickPolyLine = true)
        {
            if (listDD == null || listDD.Count == 0)
                return null;
            ShiftDrawData2D(listDD[0], oldShiftX, 0);
            return CombineDrawData(listDD, isMiteredThickPolyLine, true);
        }

        public void ComputeMeshNormals(object mesh)
        {
            
        }

        public DrawData ConvertIndexedTriangleListToNonIndexedTriangleList(DrawData ddSrc, bool fastVertexFormat)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        public DrawData ConvertIndexedTriangleListToNonIndexedTriangleList(DrawData drawdata)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        /// <summary>
        /// A row-major mask of the target rectangle's whole pixels, set where a point falls (006's rule).
        /// </summary>
        public bool[] CoordsToOnOffPixels(PointFloat[] points, int sweepPageIndex, RectangleRD targetRectangle)
        {
            return Arction.RenderingEngine.Extensions.CoordsToOnOffPixels(points, targetRectangle);
        }

        public Bitmap CreateBitmapFromTexture(int texture)
        {
            return null;
        }

        public DrawData CreateBox(float width, float height, float depth)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }

        public void UpdateMeshDrawData(EngineMesh rootMesh)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }

        public void UpdateMeshBitmap(EngineMesh mesh, IBitmapData bitmap)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        public DrawData CreateCylinder(float radius1, float radius2, float length, int slices, int stacks)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        public DrawData CreateTorus(float innerRadius, float outerRadius, int sides, int rings)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        /// <summary>
        /// A texture of the target rectangle's size, the colour where the mask is set and clear elsewhere.
        /// </summary>
        public int CreateTexture(bool[] pixels, ColorRD color, RectangleRD targetRectangle)
        {
            if (pixels == null)
                return -1;
            byte[] bytes = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
                if (pixels[i])
                {
                    bytes[4 * i] = color.B;
                    bytes[4 * i + 1] = color.G;
                    bytes[4 * i + 2] = color.R;
                    bytes[4 * i + 3] = color.A;
                }
            return CreateTexture(bytes, (int)targetRectangle.Width, (int)targetRectangle.Height);
        }

        /// <summary>
        /// A texture of the bytes, four a pixel (blue, green, red, alpha) row by row; -1 for a size the bytes don't fill.
        /// </summary>
        public int CreateTexture(byte[] bytes, int width, int height)
        {
            if (bytes == null || width <= 0 || height <= 0 || bytes.Length < width * height * 4)
                return -1;
            return CreateTexture(new BitmapDataBase(bytes, new SizeFloat(width, height), width * 4), 255);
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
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

        /// <summary>
        /// The X of the draw data's first point (of its first item for a list); false when it has none.
        /// </summary>
        public bool GetFirstXCoord(DrawData dd, out float fX)
        {
            GdiDrawData data = dd as GdiDrawData;
            while (data != null && data.Items != null)
                data = data.Items.Count > 0 ? data.Items[0] : null;
            bool found = data != null && data.Points.Count > 0;
            fX = found ? data.Points[0].X : 0;
            return found;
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }

        public void Update3DAxisNibPosition(ref DrawData ddAxis, ref int iVertex, ref SharpDX.Vector3 v1, ref SharpDX.Vector3 v2, ref SharpDX.Vector3 v3, ref SharpDX.Vector3 v4, ref SharpDX.Vector3 cameraLoc, bool oppositeNormals)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }

        public void Update3DDrawDataPoint(ref DrawData drawData, ref int iPoint, ref SharpDX.Vector3 data, int color)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }

        public void InsertRowBackAndScrollToSurfaceGrid3DTriangleDrawData(DrawData drawData, int colCount, int rowCount, int newDataCopyCount, bool suppressLighting,
            bool oppositeNormals, int cellRow, float[] coordsAtRow, ref float[] coordsW)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }

        public bool IsAntiAliasSupported()
        {
            return false;
        }

        public bool IsDrawData3DIndexed(DrawData drawData)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return false;
        }

        public bool IsDrawDataTooBigForVertexBuffer(DrawData drawData)
        {
            // GDI keeps no vertex buffers: its draw data is drawn as it stands.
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

        /// <summary>
        /// Whether the point is on the draw data: inside its triangles, polygons, rectangle or image, on its lines
        /// within half their pen's width, or on a bitmap drawn at one of its points; a NaN point (no mouse) is on
        /// nothing.
        /// </summary>
        public bool IsMouseOverDrawData(DrawData dd, float x, float y)
        {
            GdiDrawData data = dd as GdiDrawData;
            if (data == null || float.IsNaN(x))
                return false;
            if (data.Items != null)
                return data.Items.Exists(item => IsMouseOverDrawData(item, x, y));
            List<PointF> p = data.Points;
            if (data.Store == GdiDrawData.DataStore.BitmapMeshDrawData)
                return p.Exists(c => Math.Abs(c.X - x) <= data.Width / 2 && Math.Abs(c.Y - y) <= data.Height / 2);
            bool lines = data.Store == GdiDrawData.DataStore.LineStrip || data.Store == GdiDrawData.DataStore.LineList;
            using (System.Drawing.Drawing2D.GraphicsPath path = lines ? new System.Drawing.Drawing2D.GraphicsPath() : m_Device.PathOf(data))
            {
                if (!lines)
                    return path.IsVisible(x, y);
                for (int i = 0; i + 1 < p.Count; i += data.Store == GdiDrawData.DataStore.LineList ? 2 : 1)
                {
                    path.StartFigure();
                    path.AddLine(p[i], p[i + 1]);
                }
                return data.Pen != null && path.PointCount > 0 && path.IsOutlineVisible(x, y, data.Pen);
            }
        }

        public bool IsMouseOverDrawData(DrawData dd, float x, float y, SharpDX.Ray pickRay, SharpDX.Vector3[] aVectorsNormalTextured,
            SharpDX.Vector3[] aVectorsNormalNonTextured, out float distance, bool returnFirst)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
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

        /// <summary>
        /// Whether the point is inside a triangle of the data or within the tolerance of its edges; triangleHitIndex
        /// gets the number of the first such triangle (-1: none).
        /// </summary>
        public bool IsMouseOverTriangleDrawData(DrawData data, float x, float y, float tolerance, out int triangleHitIndex)
        {
            triangleHitIndex = -1;
            GdiDrawData triangles = data as GdiDrawData;
            if (triangles == null || triangles.Store != GdiDrawData.DataStore.TriangleList || float.IsNaN(x))
                return false;
            List<PointF> p = triangles.Points;
            for (int i = 0; i + 2 < p.Count; i += 3)
            {
                float d1 = (x - p[i + 1].X) * (p[i].Y - p[i + 1].Y) - (p[i].X - p[i + 1].X) * (y - p[i + 1].Y);
                float d2 = (x - p[i + 2].X) * (p[i + 1].Y - p[i + 2].Y) - (p[i + 1].X - p[i + 2].X) * (y - p[i + 2].Y);
                float d3 = (x - p[i].X) * (p[i + 2].Y - p[i].Y) - (p[i + 2].X - p[i].X) * (y - p[i].Y);
                bool inside = !((d1 < 0 || d2 < 0 || d3 < 0) && (d1 > 0 || d2 > 0 || d3 > 0));
                if (inside || EdgeDistance(p[i], p[i + 1], x, y) <= tolerance || EdgeDistance(p[i + 1], p[i + 2], x, y) <= tolerance
                    || EdgeDistance(p[i + 2], p[i], x, y) <= tolerance)
                {
                    triangleHitIndex = i / 3;
                    return true;
                }
            }
            return false;
        }

        private static float EdgeDistance(PointF a, PointF b, float x, float y)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y, lengthSquared = dx * dx + dy * dy;
            float t = lengthSquared > 0 ? Math.Max(0, Math.Min(1, ((x - a.X) * dx + (y - a.Y) * dy) / lengthSquared)) : 0;
            float ex = a.X + t * dx - x, ey = a.Y + t * dy - y;
            return (float)Math.Sqrt(ex * ex + ey * ey);
        }

        public bool IsMouseOverVolumeData(VolumeData drawData, float x, float y, SharpDX.Ray pickRay, SharpDX.Vector3[] aV3NormalTextured, SharpDX.Vector3[] aV3NormalNonTextured, out float distance, bool returnFirst)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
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
            return m_TextureUVContainer.GetItem(texture) == null;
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

        /// <summary>
        /// A 3D bar's shape drawn flat in the size about the centre (a legend icon): round shapes as an ellipse, cones,
        /// pyramids and triangles as a triangle (upside down when reversed), the others as a rectangle.
        /// </summary>
        public DrawData Make3DBarShape2DDrawData(PointFloat centerPoint, SizeFloat size, BarShape3D shape, ColorRD color)
        {
            switch (shape)
            {
                case BarShape3D.Cylinder:
                case BarShape3D.RoundedCylinder:
                case BarShape3D.Ellipsoid:
                case BarShape3D.Ellipse:
                    return FlatShape(centerPoint, size, Shape.Ellipse, 0, color);
                case BarShape3D.Cone:
                case BarShape3D.Pyramid:
                case BarShape3D.Triangle:
                case BarShape3D.HollowTriangle:
                    return FlatShape(centerPoint, size, Shape.Triangle, 0, color);
                case BarShape3D.ReversedCone:
                case BarShape3D.ReversedPyramid:
                case BarShape3D.ReverseTriangle:
                case BarShape3D.HollowReverseTriangle:
                    return FlatShape(centerPoint, size, Shape.Triangle, 180, color);
                default:
                    return FlatShape(centerPoint, size, Shape.Rectangle, 0, color);
            }
        }

        private DrawData FlatShape(PointFloat center, SizeFloat size, Shape shape, float angle, ColorRD color)
        {
            Color fill = Conversions.ToColor(color);
            PolyColorTriangleDrawData outline = new PolyColorTriangleDrawData(size.Width, size.Height, fill, fill, fill, angle,
                Direction.None, GradientFillPoint.Solid, 0, fill, shape, null, 255, Color.White, false, false, 1);
            return m_Device.MakeShapeListDrawData(new[] { center }, outline, default(PointColoringTarget), null);
        }

        public DrawData MakeBeveledBoxDrawData3D(float width, float height, float depth, float bevelSize, SharpDX.Vector3 center, ColorRD color)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        public DrawData MakeBorderRectDrawData(RectangleRD rect, bool separateLines, float width, LinePattern linePattern,
          int patternScale, LineAntialias aa, int color, LineJointMitering jointMetering)
        {
            // An outline of the width centred on the rectangle's edges, as the base engine makes it: a line through the
            // corners back to the first, whose square caps close that corner.
            GdiDrawData border = (GdiDrawData)MakeLineDrawData(new[] { new PointFloat(rect.X, rect.Y), new PointFloat(rect.X + rect.Width, rect.Y),
                new PointFloat(rect.X + rect.Width, rect.Y + rect.Height), new PointFloat(rect.X, rect.Y + rect.Height), new PointFloat(rect.X, rect.Y) },
                false, width, linePattern, patternScale, aa, color, jointMetering, true, false);
            border.Pen.StartCap = border.Pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
            return border;
        }

        public DrawData MakeBoxDrawData3D(float width, float height, float depth, SharpDX.Vector3 center, ColorRD color)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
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
                drawData.Dispose();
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

            float cx = center.X;
            float cy = center.Y;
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        public DrawData MakeConeDrawData3D(float radius, float height, int sectorCount, SharpDX.Matrix TransformMatrix, ColorRD color)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        public void MakeCylinder(PointFloat anchor, PointFloat center, float width, float height, float angle,
            ColorRD colorLeft, ColorRD colorCenter, ColorRD colorRight, ref DrawData drawData)
        {
            drawData = null;
        }

        public DrawData MakeCylinderDrawData3D(float radius, float height, int sectorCount, SharpDX.Vector3 center, ColorRD color)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        public void MakeEllipseSectorDrawData(PointFloat center, double startAngle,
            double endAngle, double axisAngle, float width, float height,
            ColorRD colorInner, ColorRD colorOuter, float thickness, ref DrawData drawData)
        {
            drawData = null;
        }

        /// <summary>
        /// Re-triangulates the source's points in the highlight colour as new draw data, which the
        /// caller draws and disposes.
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
            return this.MakeColumnLinesDrawData(aCoords, drawMin, drawMax, widthLow, linePatternLow, patternScaleLow, aaLow, joinMiteringLow, colorLow,
                widthHigh, linePatternHigh, patternScaleHigh, aaHigh, joinMiteringHigh, colorHigh, coordsSkipCountFromBeginning);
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
            // enum default. With one colour per point (a custom colouring handler's colours, as the Direct3D engines
            // take them), each segment is drawn in the colour of its first point, and segments at a gap point (NaN)
            // are left out. Otherwise the series pass their data-break indices here (ApplyDataBreaking: the points
            // that are gaps), so the line is drawn in the pieces between them.
            if (colors != null && colors.Length == p.Length)
            {
                List<GdiDrawData> segments = new List<GdiDrawData>();
                for (int i = 0; i + 1 < p.Length; i++)
                    if (!float.IsNaN(p[i].Y) && !float.IsNaN(p[i + 1].Y))
                        segments.Add(m_Device.MakeLineDrawData(new[] { p[i], p[i + 1] }, false,
                            this.EstablishLSStyle(aa, colors[i], linePattern, patternScale, width), lineJointMetering == default(LineJointMitering)));
                ddRef = GdiDrawData.Of(segments);
                return;
            }
            bool[] gaps = new bool[p.Length];
            foreach (int index in colors ?? new int[0])
                if (index >= 0 && index < p.Length)
                    gaps[index] = true;
            List<GdiDrawData> pieces = new List<GdiDrawData>();
            for (int start = 0, end = 0; end <= p.Length; end++)
                if (end == p.Length || gaps[end])
                {
                    if (end > start)
                    {
                        PointFloat[] piece = p;
                        if (end - start < p.Length)
                        {
                            piece = new PointFloat[end - start];
                            Array.Copy(p, start, piece, 0, piece.Length);
                        }
                        pieces.Add(m_Device.MakeLineDrawData(piece, separateLines, ls, lineJointMetering == default(LineJointMitering)));
                    }
                    start = end + 1;
                }
            ddRef = pieces.Count == 1 ? pieces[0] : GdiDrawData.Of(pieces);
        }

        public void MakeLineDrawData(ref DrawData ddRef, PointFloat[] points, bool separateLines, float width, LinePattern linePattern,
            int patternScale, LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint,
            bool forceBeginJoint)
        {
            DrawData.DisposeAndNull(ref ddRef);
            ddRef = MakeLineDrawData(points, separateLines, width, linePattern, patternScale, aa, lineColor, lineJointMetering,
                allowEndJoint, forceBeginJoint);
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
            return m_Device.MakeLineDrawData(p, separateLines, ls, lineJointMetering == default(LineJointMitering));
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        public DrawData MakeLineDrawData3D(SharpDX.Vector3[] coordsW, bool separateLines, float width, LineOptimization lineOptimization,
            LinePattern linePattern, int patternScale, LineAntialias aa, ColorRD[] aColors, LineJointMitering lineJointMitering)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        public void MakePointDrawData3D(ref DrawData drawdata, SharpDX.Vector3[] coordsW, int[] colors,
            SharpDX.Vector2[] sizes2D, SharpDX.Vector3[] sizes3D, PointShapeData psd, bool useGeometryShader)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }

        public void MakeRectangleDrawData3D(double width, double height, int imageAlpha, bool useImage,
            BitmapFillLayout fillLayout, int imageWidth, int imageHeight, IBitmapData image, int tileCountWidth, int tileCountHeight,
            RenderingEngineBase.Material material, SharpDX.Vector3 cameraLocation, ref int texture, ref DrawData dd)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }

        public DrawData MakeMultiColorRectListDrawData(PointFloat[] centerPoints, float width, float height,
            float borderWidth, float angle, Shape shape, GradientFillPoint gradientFill,
            Direction linearGradientDirection,
            ColorRD color1, ColorRD color2, ColorRD color3, ColorRD colorBorder, int[] primaryColors)
        {
            // The shape at each centre point, filled in that point's primary colour.
            PolyColorTriangleDrawData outline = new PolyColorTriangleDrawData(width, height, Conversions.ToColor(color1),
                Conversions.ToColor(color2), Conversions.ToColor(color3), angle, linearGradientDirection, gradientFill, borderWidth,
                Conversions.ToColor(colorBorder), shape, null, 255, Color.White, false, false, 1);
            return m_Device.MakeShapeListDrawData(centerPoints, outline, PointColoringTarget.Fill, primaryColors);
        }

        public DrawData MakePieSliceDrawData3D(float radius, float height, float cornerRadius, int sectorCount, int roundCount,
            double startAngle, double endAngle, SharpDX.Vector3 center, ColorRD color, out SharpDX.Vector3 vectorCenter, out SharpDX.Vector3 vectorDirectionStart, out SharpDX.Vector3 vectorDirectionEnd)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            vectorCenter = new Vector3();
            vectorDirectionStart = new Vector3();
            vectorDirectionEnd = new Vector3();
            return null;
        }

        public DrawData MakePieSliceDrawData3DTorus(float radiusOuter, float radiusInner, float height, float cornerRadiusOuter, int sectorCount, int roundCount,
            double startAngle, double endAngle, SharpDX.Vector3 center, ColorRD color, out SharpDX.Vector3 vectorCenter, out SharpDX.Vector3 vectorDirectionStart, out SharpDX.Vector3 vectorDirectionEnd)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            vectorCenter = new Vector3();
            vectorDirectionStart = new Vector3();
            vectorDirectionEnd = new Vector3();
            return null;
        }

        /// <summary>
        /// A one-pixel square at each point, in the point's colour.
        /// </summary>
        public DrawData MakePointDrawData(PointFloat[] points, ColorRD[] color)
        {
            if (points == null || points.Length == 0)
                return null;
            GdiDrawData dd = new GdiDrawData(GdiDrawData.DataStore.TriangleList);
            for (int i = 0; i < points.Length; i++)
            {
                float x = points[i].X - 0.5f, y = points[i].Y - 0.5f;
                dd.Points.AddRange(new[] { new PointF(x, y), new PointF(x + 1, y), new PointF(x, y + 1),
                    new PointF(x + 1, y), new PointF(x + 1, y + 1), new PointF(x, y + 1) });
                for (int k = 0; k < 6; k++)
                    dd.Colors.Add(Conversions.ToColor(color[i]));
            }
            return dd;
        }

        public DrawData MakePointDrawData3D(PointFloat3DWithIndex[] coordsW, ColorRD color, int count)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        public DrawData MakePointDrawData3D(PointFloat3DWithIndex[] coordsW, ColorRD[] aColor, int count)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        public void MakeInstancedPointDrawData3D(ref DrawData dd, PointFloat3DWithIndex[] aCoords, object m_mesh, ColorRD color, bool dataBreakingEnabled, bool dataBreakIsNaN)
        {
            DrawData.DisposeAndNull(ref dd);
        }

        public DrawData MakePolygon3DDrawData(PointDouble3D[] aPointsW, int iColor, RenderingEngineBase.Material material, out DrawData ddClockwise)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            ddClockwise = null;
            return null;
        }

        public DrawData MakePyramidDrawData3D(float width, float height, float depth, SharpDX.Vector3 center, ColorRD color, bool reversed)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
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
                drawData.Dispose();

            drawData = this.m_Device.MakeRectangle(rectF, angle, colorLeft, colorRight, 0);
        }

        public DrawData MakeRectangleDrawData(StockSeriesPointCoordinates[] points, ColorRD colorFillUp, ColorRD colorFillUpG,
            ColorRD colorFillDown, ColorRD colorFillDownG, GradientFill gradientFillTypeUp, GradientFill gradientFillTypeDown)
        {
            // Each candle body filled left to right in its rising or falling colours (one colour with the gradient off).
            List<GdiDrawData> bodies = new List<GdiDrawData>(points.Length);
            foreach (StockSeriesPointCoordinates point in points)
            {
                bool up = point.CloseAboveOpen;
                ColorRD left = up ? colorFillUp : colorFillDown;
                ColorRD right = (up ? gradientFillTypeUp : gradientFillTypeDown) == GradientFill.Off ? left : up ? colorFillUpG : colorFillDownG;
                bodies.Add(m_Device.MakeRectangle(point.Range, 0, Conversions.ToColor(left), Conversions.ToColor(right), 0));
            }
            return GdiDrawData.Of(bodies);
        }

        public DrawData MakeRectangleRotatedDrawData(RectangleRD rectF, double angle, ColorRD colorRect)
        {
            // The rectangle turned by the angle about its centre, counter-clockwise as the text it masks.
            return m_Device.MakeRectangle(rectF, -angle, Conversions.ToColor(colorRect), Conversions.ToColor(colorRect), 0);
        }

        #region public void MakeRectangleTextureDrawData(ref DrawData drawData, ...)
        public DrawData MakeRectangleTextureDrawData(ref DrawData drawData,
            int texture,
            float xMin, float xMax, float yMin, float yMax, bool xAxisReversed, bool yAxisReversed,
            bool transponedTexture = false)
        {
            // The texture over the rectangle: its first pixel at xMin (xMax on a reversed X axis) and at the bottom (the
            // top on a reversed Y axis), its rows along X, or along Y when transposed (as the Direct3D 11 engine maps it).
            float x0 = xAxisReversed ? xMax : xMin, x1 = xAxisReversed ? xMin : xMax;
            float top = Math.Min(yMin, yMax), bottom = Math.Max(yMin, yMax);
            float y0 = yAxisReversed ? top : bottom, y1 = yAxisReversed ? bottom : top;
            GdiDrawData dd = ImageDrawData(m_TextureUVContainer.GetItem(texture), new PointF(x0, y0),
                transponedTexture ? new PointF(x0, y1) : new PointF(x1, y0), transponedTexture ? new PointF(x1, y0) : new PointF(x0, y1));
            DrawData.DisposeAndNull(ref drawData);
            drawData = dd;
            return dd;
        }
        #endregion

        #region public DrawData MakeRectListDrawData(RectangleRD[] rectangles, ColorRD color, ColorRD colorGradient, Direction gradientDirection, float borderWidth, ColorRD borderColor)
        public DrawData MakeRectListDrawData(RectangleRD[] rectangles, ColorRD color, ColorRD colorGradient,
            Direction gradientDirection, float borderWidth, ColorRD borderColor)
        {
            // Each rectangle filled with the colour, or top to bottom (Vertical; Horizontal the other way) or left to
            // right (MainDiagonal; SideDiagonals the other way) into the gradient colour as the Direct3D 11 engine
            // lays it, with a border of the width inside its edges; empty rectangles are left out.
            bool reverse = gradientDirection == Direction.Horizontal || gradientDirection == Direction.SideDiagonals;
            bool leftToRight = gradientDirection == Direction.MainDiagonal || gradientDirection == Direction.PerpendicularToSideDiagonals
                || gradientDirection == Direction.SideDiagonals;
            List<GdiDrawData> items = new List<GdiDrawData>();
            foreach (RectangleRD rect in rectangles)
            {
                if (rect.Width == 0 || rect.Height == 0)
                    continue;
                RectangleF r = RectangleF.FromLTRB(Math.Min(rect.Left, rect.Right), Math.Min(rect.Top, rect.Bottom),
                    Math.Max(rect.Left, rect.Right), Math.Max(rect.Top, rect.Bottom));
                GdiDrawData fill = new GdiDrawData(GdiDrawData.DataStore.Polygon);
                fill.Points.AddRange(new[] { r.Location, new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) });
                fill.Colors.Add(Conversions.ToColor(color));
                if (gradientDirection != Direction.None)
                    fill.Brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, Conversions.ToColor(reverse ? colorGradient : color),
                        Conversions.ToColor(reverse ? color : colorGradient),
                        leftToRight ? System.Drawing.Drawing2D.LinearGradientMode.Horizontal : System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                items.Add(fill);
                if (borderWidth <= 0)
                    continue;
                RectangleF b = RectangleF.Inflate(r, -borderWidth / 2, -borderWidth / 2);
                GdiDrawData border = new GdiDrawData(GdiDrawData.DataStore.LineStrip);
                border.Points.AddRange(new[] { b.Location, new PointF(b.Right, b.Top), new PointF(b.Right, b.Bottom),
                    new PointF(b.Left, b.Bottom), b.Location });
                border.Pen = new Pen(Conversions.ToColor(borderColor), borderWidth);
                items.Add(border);
            }
            return GdiDrawData.Of(items);
        }
        #endregion

        public DrawData MakeRoundedCylinderDrawData3D(float radius, float height, float cornerRadius, int sectorCount, int roundCount, SharpDX.Vector3 center, ColorRD color)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        /// <summary>A 3D point shape drawn flat (a legend icon), as 006 maps it (MakeShapeIconDrawData).</summary>
        public DrawData MakeShapeDrawData(PointFloat centerPoint, float width, float height, PointShape3D shape, ColorRD color)
        {
            return this.MakeShapeIconDrawData(centerPoint, width, height, shape, color);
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }

        public void MakeWaterfallSeriesDrawData3D(ref DrawData dd, ref DrawData ddSurfaceCache, ref DrawData ddWireframe, RenderingEngineBase.SurfaceFillStyle m_fillStyle,
            WaterfallWireframeType wireframeType, bool isRegularWireframeStyle, bool isWireframeSourcePointColoring, int wireframeColor, float wireframeWidth, LinePattern wireframeLinePattern, int wireframeLinePatternScale, SharpDX.Vector3 wireframeOffset, LineOptimization wireframeLineOptimization,
            int iVertexCols, int iVertexRows, ref SharpDX.Vector3[][] aGridCoordsW, ref SharpDX.Vector3[][] aBaseGridCoordsW, ref PointDouble3DColored[,] aPoints, double baseLevel,
            ColorRD baseColor, bool m_bPrimarySurfaceSideLit, bool m_bSuppressLighting,
            ref object m_vbStaticSurface, ref object m_ibStaticSurface, ref Arction.RenderingDefinitions.DrawDataType3D m_staticSurfaceDrawDataType)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }

        public void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, ColorRD color, bool clockwise)
        {
            // New triangles: the draw data given stays the caller's (MakeHighlightedTriangleDrawData gives its source).
            ddRef = m_Device.MakeTriangleDrawData(pf, Conversions.ToColor(color), clockwise);
        }

        public void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, ColorRD[] color, bool clockwise)
        {
            // New triangles, each filled in the colour of its first point.
            GdiDrawData dd = m_Device.MakeTriangleDrawData(pf, Color.Empty, clockwise);
            for (int i = 0; i < dd.Colors.Count && i < color.Length; i++)
                dd.Colors[i] = Conversions.ToColor(color[i]);
            ddRef = dd;
        }

        public void MakeTriangleDrawData(ref DrawData ddRef, PointFloat[] pf, int color, bool clockwise)
        {
            ddRef = m_Device.MakeTriangleDrawData(pf, System.Drawing.Color.FromArgb(color), true);
        }

        /// <summary>
        /// The point count must be a multiple of three. The triangles are made one by one and
        /// CombineDrawData joins them into one triangle list.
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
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
            ShiftDrawData2D(drawData, panX, panY);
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
            // The dot types put a dot at each grid point (in the point's colour where the type colours them); the other
            // types join each point to its neighbours in its row and its column with the line.
            if (renderingPoints == null || wireframeType == SurfaceWireframeType.None)
                return null;
            List<PointFloat> points = new List<PointFloat>();
            if (wireframeType == SurfaceWireframeType.Dots || wireframeType == SurfaceWireframeType.DotsPaletted
                || wireframeType == SurfaceWireframeType.DotsSourcePointColored || wireframeType == SurfaceWireframeType.SurfaceDots || wireframeType == SurfaceWireframeType.SurfaceDotsWithColoredPoints)
            {
                bool pointColors = wireframeType != SurfaceWireframeType.Dots && wireframeType != SurfaceWireframeType.SurfaceDots;
                List<ColorRD> colors = new List<ColorRD>();
                for (int row = 0; row < iVertexRows; row++)
                    for (int col = 0; col < iVertexCols; col++)
                    {
                        points.Add(new PointFloat(renderingPoints[col][row].X, renderingPoints[col][row].Y));
                        colors.Add(pointColors ? ColorRD.FromArgb(renderingPoints[col][row].Color) : lineColor);
                    }
                return MakePointDrawData(points.ToArray(), colors.ToArray());
            }
            for (int row = 0; row < iVertexRows; row++)
                for (int col = 1; col < iVertexCols; col++)
                {
                    points.Add(new PointFloat(renderingPoints[col - 1][row].X, renderingPoints[col - 1][row].Y));
                    points.Add(new PointFloat(renderingPoints[col][row].X, renderingPoints[col][row].Y));
                }
            for (int col = 0; col < iVertexCols; col++)
                for (int row = 1; row < iVertexRows; row++)
                {
                    points.Add(new PointFloat(renderingPoints[col][row - 1].X, renderingPoints[col][row - 1].Y));
                    points.Add(new PointFloat(renderingPoints[col][row].X, renderingPoints[col][row].Y));
                }
            return MakeLineDrawData(points.ToArray(), true, width, linePattern, linePatternScale, lineAA, lineColor.ToArgb(),
                LineJointMitering.AutoMiter, false, false);
        }

        public void RecreateGraphicsDevice(int iWidth, int iHeight, bool isXP)
        {
            
        }

        public PointFloat[] RemoveSubsequentDuplicatePoints(PointFloat[] points)
        {
            if (points == null)
                return null;
            List<PointFloat> kept = new List<PointFloat>(points.Length);
            foreach (PointFloat point in points)
                if (kept.Count == 0 || kept[kept.Count - 1].X != point.X || kept[kept.Count - 1].Y != point.Y)
                    kept.Add(point);
            return kept.ToArray();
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

        /// <summary>
        /// Scrolling without new data: the list's first draw data moved by oldShiftX; the others are disposed and the
        /// list emptied (the Direct3D 9 engine's rule).
        /// </summary>
        public DrawData ShiftDataX(System.Collections.Generic.List<DrawData> listDD, float oldShiftX)
        {
            DrawData first = Arction.RenderingEngine.Extensions.TakeFirstDrawData(listDD);
            return first == null ? null : ShiftDrawData2D(first, oldShiftX, 0);
        }

        /// <summary>
        /// The draw data moved by the shift: its points, rectangle, gradient and items (it is returned).
        /// </summary>
        public DrawData ShiftDrawData2D(DrawData dd, float shiftX, float shiftY)
        {
            GdiDrawData data = dd as GdiDrawData;
            if (data == null)
                return null;
            for (int i = 0; i < data.Points.Count; i++)
                data.Points[i] = new PointF(data.Points[i].X + shiftX, data.Points[i].Y + shiftY);
            data.Rectangle.Offset(shiftX, shiftY);
            System.Drawing.Drawing2D.LinearGradientBrush gradient = data.Brush as System.Drawing.Drawing2D.LinearGradientBrush;
            if (gradient != null)
                gradient.TranslateTransform(shiftX, shiftY, System.Drawing.Drawing2D.MatrixOrder.Append);
            if (data.Items != null)
                foreach (GdiDrawData item in data.Items)
                    ShiftDrawData2D(item, shiftX, shiftY);
            return data;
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
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        public object StoreVertexBufferDataFrom3DVertices(object vertexBuffer, DrawData drawData, bool isDynamic)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        public object StoreVertexBufferDataFromVertices(object vertexBuffer, DrawData drawData, bool isDynamic, out int vertexStrideSize)
        {
            // GDI keeps no vertex buffers: its draw data is drawn as it stands.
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

        /// <summary>
        /// Copies of the map's areas in place of the previous ones, to be drawn as stencil masks.
        /// </summary>
        public void UpdateMapStencilAreaDrawData(ref DrawData[] aDDSource, ref DrawData[] aDD)
        {
            if (aDDSource == null || aDD == null)
                return;
            for (int i = 0; i < aDDSource.Length && i < aDD.Length; i++)
            {
                DrawData.Dispose(aDD[i]);
                aDD[i] = aDDSource[i] is GdiDrawData ? aDDSource[i].Copy() : null;
            }
        }

        public void UpdatePolygon3DMousePoints(DrawData m_dd, ref SharpDX.Matrix worldTransform, ref SharpDX.Vector3[] m_aV3NormalTextured,
            ref SharpDX.Vector3[] m_aV3NormalNonTextured)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }

        public void UpdateSurfaceGridSeries3DDrawData(ref DrawData sourceData, ref DrawData surface,
            ref DrawData surfaceCache, ref object vbStaticSurface, ref object ibStaticSurface, ref float[] aCoordsW,
            ref Arction.RenderingDefinitions.DrawDataType3D drawDataType, ref float[,] aSurfaceData, int iColCount, int iRowCount,
            int iNewDataCopyCount, bool m_bSuppressLighting, bool bOppositeNormals,
            bool bUseVertexBuffers, bool bUseExistingIndexBuffers)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }

        public void UpdateValueFieldsInVertexBuffer(object data, int sizeX, int sizeY,
            bool columnsFirst, ref double[][] aFastValuesData, ref float[,] aData)
        {
        }

        public VolumeData CreateVolume(byte[] bytes, int width, int height, int AmountOfSlices)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
            return null;
        }

        public void UpdateVolumeSmoothness(VolumeData volume, float s)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }
        public void UpdateVolume(VolumeData volume, byte[] bytes, int width, int height, int AmountOfSlices)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }
        public void UpdateVolumeEmptySpaceSkippingSamplingRate(VolumeData volume, int s)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }
        public void UpdateVolumeBrtightness(VolumeData volume, float R, float G, float B)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }
        public void UpdateVolumeDarkness(VolumeData volume, float R, float G, float B)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }
        public void UpdateVolumeSliceRange(VolumeData volume, float xMin, float yMin, float zMin, float xMax, float yMax, float zMax)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }
        public void UpdateVolumeThreashold(VolumeData volume, float xMin, float yMin, float zMin, float xMax, float yMax, float zMax)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }
        public void UpdateVolumeSamplingRateOptions(VolumeData volume, bool enabled, int manualSamplingRate, int targetFPS, int samplingRateMin, int samplingRateMax, int inerthness)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }
        public void UpdateVolumeRayFunction(VolumeData volume, RayFunction rayF)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }
        public void UpdateVolumeOpacity(VolumeData volume, float opacity)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }
        public void UpdateColorToClip(VolumeData volume, float rmin, float gmin, float bmin, float rmax, float gmax, float bmax, bool skip)
        {
            // 3D only: the GDI engine has no 3D device (it draws 2D).
        }
        #endregion

        public DrawData MakeLegendIconLineDrawData(int iconWidth, PointFloat[] points, bool separateLines,
            float width, LinePattern linePattern, LineAntialias aa, int color, LineJointMitering lineJointMetering,
            bool allowEndJoint, bool forceBeginJoint)
        {
            // The legend's line sample (none without points).
            if (points == null || points.Length < 1)
                return null;
            return MakeLineDrawData(points, separateLines, width, linePattern, 1, aa, color, lineJointMetering, allowEndJoint, forceBeginJoint);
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
            // The multi-series line renderer maps its data in Direct3D 11 shaders; GDI has no shader pipeline.
        }

        public void UpdateMultiSeriesDrawData(ref DrawData dd, double[][,] aaData, float[][][] aaaBlockData, double[][][,] aaaBlockDataDouble, MultiSeriesCommonProperties properties)
        {
            // The multi-series line renderer maps its data in Direct3D 11 shaders; GDI has no shader pipeline.
            dd = null;
        }

        public void RenderMultiSeriesDrawData(DrawData dd, MultiSeriesCommonProperties properties)
        {
            // The multi-series line renderer maps its data in Direct3D 11 shaders; GDI has no shader pipeline.
        }

        public void PrepareRenderRectangles()
        {
            // GDI sets no pipeline state before RenderRectangles draws.
        }

        public void RenderRectangles(List<double[,]> rectangles, List<ColorRD> colors, List<double[]> factorCoeff, List<RectType[]> rectTypes,
            List<RectangleRD> listClipRects, List<DrawData> listClipAreas, ColorRD stencilClearColor, DrawData ddFill, ref DrawData drawData)
        {
            // Each series' rectangles (the window of factorCoeff[7] from index factorCoeff[6], wrapping) are mapped to the
            // screen by its origins, factors and shifts (X: 0 to 2, Y: 3 to 5) and drawn in its colour within its clip
            // rectangle and clip area: a band one line width (8) thick at the bottom or top edge for those types, a
            // zero-width one as a bar one line width wide (as the Direct3D 11 engine does).
            if (rectangles == null)
                return;
            for (int series = 0; series < rectangles.Count; series++)
            {
                double[,] rects = rectangles[series];
                double[] f = factorCoeff[series];
                float lineWidth = (float)f[8];
                List<PointFloat> triangles = new List<PointFloat>();
                for (int i = 0; i < (int)f[7]; i++)
                {
                    int k = ((int)f[6] + i) % rects.GetLength(0);
                    float x1 = (float)((rects[k, 0] - f[0]) * f[1] + f[2]), x2 = (float)((rects[k, 2] - f[0]) * f[1] + f[2]);
                    float bottom = (float)((rects[k, 1] - f[3]) * f[4] + f[5]), top = (float)((rects[k, 3] - f[3]) * f[4] + f[5]);
                    float y1 = top, y2 = bottom;
                    RectType type = rectTypes[series][k];
                    if (type == RectType.BottomToLeft)
                    {
                        y1 = f[4] > 0 ? bottom + lineWidth : top;
                        y2 = f[4] > 0 ? bottom : top - lineWidth;
                    }
                    else if (type == RectType.RightToLeft)
                    {
                        y1 = f[4] > 0 ? top : bottom + lineWidth;
                        y2 = f[4] > 0 ? top - lineWidth : bottom;
                    }
                    else if (rects[k, 0] == rects[k, 2])
                    {
                        x1 -= lineWidth / 2;
                        x2 = x1 + lineWidth;
                    }
                    triangles.AddRange(new[] { new PointFloat(x1, y1), new PointFloat(x1, y2), new PointFloat(x2, y1),
                        new PointFloat(x2, y1), new PointFloat(x1, y2), new PointFloat(x2, y2) });
                }
                SetClipRect(listClipRects[series]);
                if (listClipAreas[series] != null)
                {
                    ClearStencil(stencilClearColor, 0);
                    DrawDataAsStencil(ddFill);
                    ClearDataFromStencil(listClipAreas[series]);
                    listClipAreas[series].Dispose();
                }
                m_Device.Draw(m_Device.MakeTriangleDrawData(triangles.ToArray(), Conversions.ToColor(colors[series]), true), true);
            }
        }

        #endregion //Unsupported Viewport

        #endregion

        #endregion
    }
}
