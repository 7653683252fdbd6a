/*
 * Copies 3D vertex and index arrays into Direct3D 9 buffers, draws from them, captures the render
 * target as bitmap data, loads lights into the device and builds triangle draw data for high-low
 * area series. Each buffer carries a BufferInfo tag. Its allocatedSize drives reuse: a buffer is
 * kept while it is large enough and is otherwise released and recreated. Its usedCount is the
 * element count of the last upload, which the draw method turns into primitive counts. The
 * lighting method leaves swuin holding one Light per input entry and fills the spot and ambient
 * counters swulp and swulq. The high-low method splits each pair of adjacent columns into
 * triangles and sorts them into two draw data results, one per fill color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharpDX.Mathematics.Interop;
using SharpDX;
using SharpDX.Direct3D9;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
// The vertex names of the 3D buffer filling (the vertex arrays of the 3D draw data).
using _VertexTriangleColor = Arction.RenderingEngine9.MeshDrawData.vertexdata3dPerPolygon;
using _VertexTriangleColorTexture = Arction.RenderingEngine9.MeshDrawData.vertexdata3d;
using _VertexPointLine = Arction.RenderingEngine9.MeshDrawData.vertexDataPerPoint;
using _VertexTriangleSurface = Arction.RenderingEngine9.dyhws;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// Rendering engine based on DirectX 9c
    /// </summary>
    public partial class RenderingEngine9 : RenderingEngineBase
    {
        #region Constructor

        #endregion

        #region Drawing Methods

        /// <summary>
        /// Used for drawing with existing data in Direct3D vertex buffers
        /// </summary>
        /// <param name="vbIn"></param>
        /// <param name="type">Type of the rendered primitive from data in buffer</param>
        /// <returns>False if drawing failed</returns>
        public override bool DrawWithVertexBufferData3D(object vbIn, DrawDataType3D type)
        {
            // Anything that is not a Direct3D 9 vertex buffer, null included, makes the method
            // return false without touching the device.
            VertexBuffer vb = vbIn as VertexBuffer;
            if (vb == null)
                return false;

            // The stride must match the layout written by StoreVertexBufferDataFrom3DVertices: 28
            // bytes per TriangleColor vertex, the surface vertex size per TriangleSurface vertex
            // and 16 bytes per point or line vertex. A mismatch
            // makes the device read vertices at the wrong offsets.
            int stride = 0;
            if (type == DrawDataType3D.TriangleColor)
                stride = 28;
            else if (type == DrawDataType3D.TriangleSurface)
                stride = _VertexTriangleSurface.SizeInBytes;
            else
                stride = 16;

            // The buffer is bound to stream 0 before the type is checked, so an unsupported type
            // still leaves this buffer bound when false is returned.
            swukp.SetStreamSource(0, vb, 0, stride);

            // usedCount is the number of vertices written by the last
            // StoreVertexBufferDataFrom3DVertices call, not the allocated capacity, so a reused
            // larger buffer draws only the fresh vertices.
            int vertexCount = (vb.Tag as BufferInfo).usedCount;

            // Each supported type sets its own vertex declaration before drawing, so the
            // declaration always matches the stride chosen above.
            if (type == DrawDataType3D.TriangleColor)
            {
                swukp.VertexDeclaration = swujs;
                // Integer division gives the triangle count: 30 vertices draw 10 triangles, and 31
                // or 32 vertices also draw 10, leaving the remainder unused.
                swukp.DrawPrimitives(PrimitiveType.TriangleList, 0, vertexCount / 3);
            }
            else if (type == DrawDataType3D.TriangleSurface)
            {
                swukp.VertexDeclaration = swujt;
                swukp.DrawPrimitives(PrimitiveType.TriangleList, 0, vertexCount / 3);
            }
            else if (type == DrawDataType3D.Point)
            {
                swukp.VertexDeclaration = swuju;
                // The primitive count is the vertex count, so a buffer of 10 vertices draws 10
                // points.
                swukp.DrawPrimitives(PrimitiveType.PointList, 0, vertexCount);
            }
            else if (type == DrawDataType3D.PointTransformed)
            {
                // Transformed points use their own declaration but share the 16-byte stride of the
                // other point and line data.
                swukp.VertexDeclaration = swujv;
                swukp.DrawPrimitives(PrimitiveType.PointList, 0, vertexCount);
            }
            else if (type == DrawDataType3D.Line)
            {
                swukp.VertexDeclaration = swuju;
                // A line strip of N vertices has N - 1 connected segments: 5 vertices draw 4
                // segments.
                swukp.DrawPrimitives(PrimitiveType.LineStrip, 0, vertexCount - 1);
            }
            else
                return false;

            return true;
        }

        #endregion

        #region VertexBufferData

        /// <summary>
        /// Store data from Vertices-objects to deviceVertexBuffer
        /// </summary>
        /// <param name="vertexBuffer"></param>
        /// <param name="ddIn"></param>
        /// <param name="isDynamic"></param>
        /// <returns>null if failed</returns>
        public override object StoreVertexBufferDataFrom3DVertices(object vertexBuffer, DrawData ddIn, bool isDynamic)
        {
            // Only 3D draw data can be stored; any other DrawData gives null and no buffer is made
            // or changed.
            DrawData3D dd3D = ddIn as DrawData3D;
            if (dd3D == null)
                return null;

            int size = 0;

            DrawData3D dd = dd3D;

            VertexBufferD3D9 vb = vertexBuffer as VertexBufferD3D9;

            // dataFormat and size stay 0 when no branch below matches or when the matching array
            // is null, so a new buffer is then requested with zero bytes.
            VertexFormat dataFormat = 0;

            // Triangle-color vertices take 28 bytes each, the same stride the draw method uses:
            // 300 vertices need 8400 bytes.
            if (dd.vertexDataType3D == DrawDataType3D.TriangleColor)
            {
                if (dd.triangleSurfaceVertices != null)
                {
                    dataFormat = VertexFormat.Position | VertexFormat.Diffuse | VertexFormat.Normal;
                    size = dd.triangleSurfaceVertices.Length * 28;
                }
            }
            else if (dd.vertexDataType3D == DrawDataType3D.TriangleColorMappedImage)
            {
                // Color-mapped image vertices carry texture coordinates in place of a diffuse
                // color, and their byte size comes from the vertex struct.
                if (dd.triangleColorMappedImageTextureVertices != null)
                {
                    dataFormat = VertexFormat.Position | VertexFormat.Texture1 | VertexFormat.Normal;
                    size = dd.triangleColorMappedImageTextureVertices.Length * _VertexTriangleColorTexture.SizeInBytes;
                }
            }
            else if (dd.vertexDataType3D == DrawDataType3D.Point || dd.vertexDataType3D == DrawDataType3D.Line)
            {
                // Points and lines share one 16-byte layout of position and diffuse color.
                dataFormat = VertexFormat.Position | VertexFormat.Diffuse;
                size = dd.lineVertexData.Length * 16;
            }
            else if (dd.vertexDataType3D == DrawDataType3D.TriangleSurface || dd.vertexDataType3D == DrawDataType3D.TriangleSurface)
            {
                dataFormat = VertexFormat.Position | VertexFormat.Diffuse | VertexFormat.Normal;
                size = dd.surfaceVertexData.Length * _VertexTriangleSurface.SizeInBytes;
            }
            else if (dd.vertexDataType3D == DrawDataType3D.TriangleColorScanlines)
            {
                dataFormat = VertexFormat.Position | VertexFormat.Diffuse;
                size = dd.colorVertexData.Length * 16;
            }

            // Reuse rule: a live buffer is kept when its allocatedSize is at least the size now
            // needed. A buffer made for 100 triangle-color vertices (2800 bytes) is reused for 50
            // vertices (1400 bytes) and is replaced for 150 vertices (4200 bytes).
            bool newVertexBuffer = false;

            if (vb != null && !vb.IsDisposed)
            {
                // Only the byte size decides reuse here. A kept buffer also keeps its earlier
                // allocatedSize, so capacity only grows across calls.
                if ((vb.Tag as BufferInfo).allocatedSize < size)
                {
                    ReleaseVertexBuffer(vb);
                    vb = null;
                    newVertexBuffer = true;
                }
            }
            else
                newVertexBuffer = true;

            if (newVertexBuffer)
            {
                // Dynamic buffers are write-only in the default pool. Static buffers use the
                // default pool in WPF mode and the managed pool otherwise.
                if (isDynamic)
                    vb = new VertexBufferD3D9(this, swukp, size, Usage.Dynamic | Usage.WriteOnly, dataFormat, Pool.Default);
                else
                {
                    if (m_bIsWPFControl)
                        vb = new VertexBufferD3D9(this, swukp, size, Usage.WriteOnly, dataFormat, Pool.Default);
                    else
                        vb = new VertexBufferD3D9(this, swukp, size, Usage.WriteOnly, dataFormat, Pool.Managed);
                }
                // The new BufferInfo records the byte capacity; usedCount is filled in below once
                // data is written.
                BufferInfo fida = new BufferInfo();
                fida.allocatedSize = size;
                vb.Tag = fida;
                RegisterVertexBuffer(vb);
            }

            BufferInfo vfida = (vb.Tag as BufferInfo);
            // Despite its name, offset is the lock length: the whole allocated region is locked,
            // even when fewer bytes are written into it.
            int offset = vfida.allocatedSize;
            // usedCount is cleared first, so when none of the arrays below is set the buffer
            // reports zero vertices.
            vfida.usedCount = 0;
            // The array to write is picked by which field is non-null, checked in this fixed
            // order, not by vertexDataType3D; the first non-null array wins.
            if (dd.triangleSurfaceVertices != null)
            {
                using (DataStream vertexStream = vb.Lock(0, offset, LockFlags.None))
                {
                    vertexStream.WriteRange<_VertexTriangleColor>(dd.triangleSurfaceVertices);
                    vb.Unlock(); // Must be done to use the DataStream outside the lock.
                }
                // usedCount counts vertices, not bytes, which is what the draw method divides into
                // primitives.
                vfida.usedCount = dd.triangleSurfaceVertices.Length;
            }
            else if (dd.triangleColorMappedImageTextureVertices != null)
            {
                using (DataStream vertexStream = vb.Lock(0, offset, LockFlags.None))
                {
                    vertexStream.WriteRange<_VertexTriangleColorTexture>(dd.triangleColorMappedImageTextureVertices);
                    vb.Unlock(); // Must be done to use the DataStream outside the lock.
                }
                vfida.usedCount = dd.triangleColorMappedImageTextureVertices.Length;
            }
            else if (dd.lineVertexData != null)
            {
                using (DataStream vertexStream = vb.Lock(0, offset, LockFlags.None))
                {
                    vertexStream.WriteRange<_VertexPointLine>(dd.lineVertexData);
                    vb.Unlock(); // Must be done to use the DataStream outside the lock.
                }
                vfida.usedCount = dd.lineVertexData.Length;
            }
            else if (dd.surfaceVertexData != null)
            {
                using (DataStream vertexStream = vb.Lock(0, offset, LockFlags.None))
                {
                    vertexStream.WriteRange<_VertexTriangleSurface>(dd.surfaceVertexData);
                    vb.Unlock(); // Must be done to use the DataStream outside the lock.
                }
                vfida.usedCount = dd.surfaceVertexData.Length;
            }

            return vb;
        }

        /// <summary>
        /// Store data from uint-objects to deviceIndexBuffer
        /// </summary>
        /// <param name="indexBuffer"></param>
        /// <param name="drawDataParam"></param>
        /// <param name="isDynamic"></param>
        /// <returns>null if failed</returns>
        public override object StoreIndexBufferDataFromIndices(object indexBuffer, DrawData drawDataParam, bool isDynamic)
        {
            // Index data must come from a DrawDataIndexIntoBuffer; any other DrawData gives null.
            DrawDataIndexIntoBuffer dd2 = drawDataParam as DrawDataIndexIntoBuffer;

            if (dd2 == null)
                return null;

            // With neither a 32-bit nor a 16-bit index array there is nothing to upload, and the
            // passed buffer is left as it is.
            if (dd2.trianglesData == null && dd2.trianglesData16 == null)
                return null;

            int size = 0;

            DrawDataIndexIntoBuffer dd = dd2;

            IndexBufferD3D9 ib = indexBuffer as IndexBufferD3D9;

            bool _16bit = false;

            // 32-bit indices take priority when both arrays are set. 36 indices need 144 bytes as
            // uint or 72 bytes as UInt16.
            if (dd.trianglesData != null)
            {
                size = dd.trianglesData.Length * sizeof(uint);
            }
            else if (dd.trianglesData16 != null)
            {
                size = dd.trianglesData16.Length * sizeof(UInt16);
                _16bit = true;
            }

            bool newIndexBuffer = false;

            if (ib != null && !ib.IsDisposed)
            {
                // The same grow-only reuse rule as for vertex buffers applies. A buffer of the
                // other index format is made anew when this call switches between 16-bit and
                // 32-bit data.
                if ((ib.Tag as BufferInfo).allocatedSize < size || (ib.Description.Format == Format.Index16) != _16bit)
                {
                    ReleaseIndexBuffer(ib);
                    ib = null;
                    newIndexBuffer = true;
                }
            }
            else
                newIndexBuffer = true;

            // Pool and usage follow the same dynamic and WPF rules as vertex buffers, and the new
            // buffer is created with the index width chosen above.
            if (newIndexBuffer)
            {
                if (isDynamic)
                    ib = new IndexBufferD3D9(this, swukp, size, Usage.Dynamic | Usage.WriteOnly, Pool.Default, _16bit);
                else
                {
                    if (m_bIsWPFControl)
                        ib = new IndexBufferD3D9(this, swukp, size, Usage.WriteOnly, Pool.Default, _16bit);
                    else
                        ib = new IndexBufferD3D9(this, swukp, size, Usage.WriteOnly, Pool.Managed, _16bit);
                }
                BufferInfo fidb = new BufferInfo();
                fidb.allocatedSize = size;
                ib.Tag = fidb;
                RegisterIndexBuffer(ib);
            }

            // Only allocatedSize and usedCount are kept across calls; usedCount is reset before
            // writing so it reflects just this upload.
            BufferInfo vfidb = (ib.Tag as BufferInfo);
            vfidb.usedCount = 0;
            if (dd.trianglesData != null)
            {
                using (DataStream indexStream = ib.Lock(0, vfidb.allocatedSize, LockFlags.None))
                {
                    indexStream.WriteRange<uint>(dd.trianglesData);
                    ib.Unlock(); // Must be done to use the DataStream outside the lock.
                }
                // usedCount holds the number of indices, not triangles or bytes.
                vfidb.usedCount = dd.trianglesData.Length;
            }
            else if (dd.trianglesData16 != null)
            {
                using (DataStream indexStream = ib.Lock(0, vfidb.allocatedSize, LockFlags.None))
                {
                    indexStream.WriteRange<UInt16>(dd.trianglesData16);
                    ib.Unlock(); // Must be done to use the DataStream outside the lock.
                }
                vfidb.usedCount = dd.trianglesData16.Length;
            }

            return ib;
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Captures the current render as a Bitmap
        /// </summary>
        /// <param name="antialiasOptions"></param>
        /// <returns>null if failed</returns>
        public override Arction.RenderingDefinitions.IBitmapData CaptureToBitmap(BitmapAntialiasOptions antialiasOptions)
        {
            // Without a valid device nothing can be read, so null is returned before the render
            // target is requested.
            if (!IsValidDevice())
                return null;

            Surface surface = swukp.GetRenderTarget(0);
            Arction.RenderingDefinitions.IBitmapData ret = null;

            // Without multisampling (and in WPF mode only when swukq is also true) the render
            // target is first copied into a system-memory surface, because Direct3D 9 cannot read
            // a multisampled render target back with GetRenderTargetData. Every other case builds
            // the bitmap straight from the render target surface.
            if (m_bIsWPFControl ? (swukd.MultiSampleType == MultisampleType.None && swukq) : swukd.MultiSampleType == MultisampleType.None)
            {
                try
                {
                    // The system-memory copy uses the back buffer width, height and format, so its
                    // description matches the render target being copied.
                    Surface sf = Surface.CreateOffscreenPlain(swukp, m_iBackBufferW, m_iBackBufferH, swukd.BackBufferFormat, Pool.SystemMemory);
                    swukp.GetRenderTargetData(surface, sf);

                    ret = new BitmapDataD9(sf);
                    sf.Dispose();
                }
                catch (SharpDX.SharpDXException e)
                {
                    // A Direct3D failure is reported as an engine message and ret stays null.
                    EmitEngineMessage(MessageSeverity.EngineInternalError, EngineMessageType.ScreenCapturing, e.ResultCode.ToString(), e.Message, this, e.Source, DateTime.Now);
                }
            }
            else
            {
                try
                {
                    // Multisampled targets, and the WPF case with swukq false, are read from the
                    // render target surface itself.
                    ret = new BitmapDataD9(surface);
                }
                catch (SharpDX.SharpDXException e)
                {
                    EmitEngineMessage(MessageSeverity.EngineInternalError, EngineMessageType.ScreenCapturing, e.ResultCode.ToString(), e.Message, this, e.Source, DateTime.Now);
                }
            }

            // Antialiasing options, when given, are applied to whatever the capture produced,
            // including a null result after a failure.
            if (antialiasOptions != null)
                ret = AntiAliasBitmapData(ret, antialiasOptions);

            // The reference to render target 0 taken at the start is released here, on every path
            // that reached the capture.
            surface.Dispose();

            return ret;
        }

        /// <summary>
        /// Captures the current render as a byte array using ARGB pixel format
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="format"></param>
        /// <returns>null if failed</returns>
        public override byte[] CaptureToByteArray(out int width, out int height, out PixelFormat format)
        {
            // The out values start as -1, -1 and Unknown, so the null return below leaves callers
            // with these markers.
            width = -1;
            height = -1;
            format = PixelFormat.Unknown;
            Surface surface = swukp.GetRenderTarget(0);

            if (surface == null)
                return null;

            // A render target that is not A8R8G8B8 produces an engine message, and the method then
            // goes on with the capture.
            if (surface.Description.Format != Format.A8R8G8B8)
            {
                EmitEngineMessage(MessageSeverity.EngineInternalError, (EngineMessageType)swukx, StringTable.Get(4452),
                    StringTable.Get(4507), this, this, DateTime.Now);
                format = PixelFormat.Unknown;
            }

            // Width and height come from the bitmap data built from the surface, truncated from
            // float to int.
            BitmapDataD9 dataD9 = new BitmapDataD9(surface);
            SizeFloat bitm_s = dataD9.GetSize();

            width = (int)bitm_s.Width;
            height = (int)bitm_s.Height;

            // The reported format is set to ARGB once the bitmap data exists.
            format = PixelFormat.ARGB;

            return dataD9.GetData(false);
        }

        /// <summary>
        /// Captures the current render to a bitmap
        /// </summary>
        /// <param name="texture">DrawDataImage.texture whose rendertarget to capture</param>
        /// <returns>null if failed</returns>
        public override Arction.RenderingDefinitions.IBitmapData CaptureRenderTargetToBitmap(int texture = -1)
        {
            // Delegates to CaptureRenderTarget with the Bmp file format, passing the texture id
            // unchanged; -1 is the default when no id is given.
            return CaptureRenderTarget(ImageFileFormat.Bmp, texture);
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Is this engine ready for drawing?
        /// </summary>
        /// <returns>True if ready for drawing</returns>
        public override bool IsReadyForDrawing()
        {
            // Outside WPF the engine is always ready. In WPF mode drawing needs both an available
            // front buffer and an existing m_d3dImageWPF.
            if (this.m_bIsWPFControl && (!FrontBufferAvailable || m_d3dImageWPF == null))
                return false;

            return true;
        }

        /// <summary>
        /// Informs engine about a need to change viewsizes if IsReadyForDrawing() returns true (should be used by WPF renderer)
        /// </summary>
        /// <param name="value"></param>
        public override void SetSizeChanged(bool value)
        {
            // Only stores the flag in swuko.
            swuko = value;
        }

        #endregion

        #region Lighting

        /// <summary>
        /// Sets lighting data
        /// </summary>
        /// <param name="lights">Light data</param>
        /// <param name="cameraLocation">Camera position</param>
        public override void SetLighting(IList<Arction.RenderingDefinitions.Light3D> lights, Vector3 cameraLocation)
        {
            // A null list returns at once, leaving the device lights, swuin, the eye position and
            // both counters as they were.
            if (lights == null)
                return;

            // swuin is rebuilt from scratch on each call, so its entries line up with the device
            // light indices set below.
            swuin.Clear();
            m_eyePosition = cameraLocation;

            // i is the device light index, equal to each light's position in the input list, and
            // the two counters restart at zero.
            int i = 0;
            swulp = 0;
            swulq = 0;

            foreach (var l in lights)
            {
                Light light = new Light();
                light.Ambient = new SharpDX.Color4(l.m_ambientColor.ToArgb());
                light.Diffuse = new SharpDX.Color4(l.m_diffuseColor.ToArgb());
                light.Specular = new SharpDX.Color4(l.m_specularColor.ToArgb());

                // Only spotlights become Direct3D spot lights; every other type, ambient included,
                // is set up as a directional light.
                if (l.m_type == Arction.RenderingDefinitions.LightType.SpotLight)
                    light.Type = SharpDX.Direct3D9.LightType.Spot;
                else
                    light.Type = SharpDX.Direct3D9.LightType.Directional;

                // Lights flagged to follow the camera take the camera location given to this call
                // as their position.
                if (l.m_bLocationFromCamera)
                    light.Position = cameraLocation;
                else
                    light.Position = new Vector3((float)l.m_location.X, (float)l.m_location.Y, (float)l.m_location.Z);
                // Direction is target minus position: a light at (0, 0, 10) aimed at the origin
                // gets direction (0, 0, -10).
                light.Direction = new Vector3((float)l.m_target.X - light.Position.X, (float)l.m_target.Y - light.Position.Y, (float)l.m_target.Z - light.Position.Z);

                light.Falloff = (float)l.m_dSpotlightDistribution;
                // The cone angle is given in degrees and Direct3D expects radians: 60 degrees
                // becomes about 1.047 for Phi.
                light.Phi = (float)(l.m_dSpotlightConeAngle * Math.PI / 180.0);
                // The inner cone Theta is always half the outer cone Phi, so a 60-degree cone has
                // a 30-degree inner cone.
                light.Theta = light.Phi / 2f;
                // Every light gets the same fixed range of 5000 units regardless of its input
                // settings.
                light.Range = 5000f;

                light.Attenuation0 = (float)l.m_dAttn0;
                light.Attenuation1 = (float)l.m_dAttn1;
                light.Attenuation2 = (float)l.m_dAttn2;

                // Direct3D 9 attenuates by 1 / (a0 + a1·d + a2·d²), so all three terms at zero
                // would divide by zero; a0 = 1 gives a light with no falloff instead.
                if (l.m_dAttn0 == 0 && l.m_dAttn1 == 0 && l.m_dAttn2 == 0)
                    light.Attenuation0 = 1f;

                // The light is set and then enabled or disabled by its own flag, so a disabled
                // entry still takes its index.
                swukp.SetLight(i, ref light);
                swukp.EnableLight(i, l.m_bEnabled);

                swuin.Add(light);

                i++;

                // The counters tally spot and ambient lights by their input type, not by the
                // Direct3D type chosen above.
                switch (l.m_type)
                {
                    case RenderingDefinitions.LightType.AmbientLight:
                        swulq++;
                        break;
                    case RenderingDefinitions.LightType.SpotLight:
                        swulp++;
                        break;
                }
            }
        }

        /// <summary>
        /// Disables all light sources
        /// </summary>
        public override void DisableLights()
        {
            // Indices 0 through 9 are switched off, which covers ten light slots.
            for (int i = 0; i < 10; i++)
                swukp.EnableLight(i, false);
        }

        /// <summary>
        /// Called to set the additional plane for clipping all geometry.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="plane"></param>
        public override void SetClipPlane(int index, RawVector4 plane)
        {
            // The clip plane is only passed on while a device exists; without one the call does
            // nothing.
            if (swukp != null)
                swukp.SetClipPlane(index, plane);
        }

        #endregion

        #region Highlow Area Series

        /// <summary>
        /// Calculates DrawData for Highlow area series.
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="aCoords"></param>
        /// <param name="deceedCoordinate"></param>
        /// <param name="exceedCoordinate"></param>
        /// <param name="xAxisReversed"></param>
        /// <param name="makeStencil"></param>
        /// <param name="fillColor"></param>
        /// <param name="reverseFillColor"></param>
        /// <param name="reversedDrawData"></param>
        public override void MakeHighLowAreaStencilDrawData(ref DrawData dd, DrawColumnForArea[] aCoords, float deceedCoordinate, float exceedCoordinate, bool xAxisReversed, 
            bool makeStencil, Arction.RenderingDefinitions.ColorRD fillColor, Arction.RenderingDefinitions.ColorRD reverseFillColor, ref DrawData reversedDrawData)
        {
            // The old reversed data is disposed and replaced by an empty object first, so that
            // output is fresh even when the method returns early.
            DrawData.Dispose(reversedDrawData);

            reversedDrawData = new DrawDataD3D9(this);

            // With no columns both outputs become empty draw data. A single column passes this
            // check, but the loop then runs zero times and both outputs are combined from empty
            // lists.
            if (aCoords.Length < 1)
            {
                DrawData.Dispose(dd);
                dd = new DrawDataD3D9(this);
                return;
            }

            // Each column pair adds one or two triangle pieces, so (n - 1) * 2 is the list
            // capacity reserved for n columns.
            List<DrawData> lDataCCW = new List<DrawData>((aCoords.Length - 1) * 2);
            List<DrawData> lDataCW = new List<DrawData>((aCoords.Length - 1) * 2);
            PointFloat[] asVerts = new PointFloat[6];
            PointFloat[] asTVerts = new PointFloat[3];

            PointFloat VertA;
            PointFloat VertB;
            PointFloat VertC;
            PointFloat VertD;
            PointFloat ptIntersect;
            int iSizeA = aCoords.Length - 1;

            int fillColorInt = fillColor.ToArgb();
            int reverseFillColorInt = reverseFillColor.ToArgb();

            // In stencil mode both fill colors are replaced by white for the paths that use the
            // integer colors.
            if (makeStencil)
            {
                Arction.RenderingDefinitions.ColorRD clr = Arction.RenderingDefinitions.ColorRD.White;
                fillColorInt = reverseFillColorInt = clr.ToArgb();
            }

            // Each step builds the geometry between column i and column i + 1.
            for (int i = 0; i < iSizeA; i++)
            {
                float currentMinHigh = aCoords[i].fHighMinY;
                float currentMaxHigh = aCoords[i].fHighMaxY;
                float currentMinLow = aCoords[i].fLowMinY;
                float currentMaxLow = aCoords[i].fLowMaxY;

                float nextMinHigh = aCoords[i + 1].fHighMinY;
                float nextMaxHigh = aCoords[i + 1].fHighMaxY;
                float nextMinLow = aCoords[i + 1].fLowMinY;
                float nextMaxLow = aCoords[i + 1].fLowMaxY;

                // With a reversed X axis the current and next values of all four fields are
                // swapped, so the pair is processed from the other side.
                if (xAxisReversed)
                {
                    float tempVal = currentMinHigh;
                    currentMinHigh = nextMinHigh;
                    nextMinHigh = tempVal;
                    tempVal = currentMaxHigh;
                    currentMaxHigh = nextMaxHigh;
                    nextMaxHigh = tempVal;

                    tempVal = currentMinLow;
                    currentMinLow = nextMinLow;
                    nextMinLow = tempVal;
                    tempVal = currentMaxLow;
                    currentMaxLow = nextMaxLow;
                    nextMaxLow = tempVal;
                }

                // Each column's vertical extent is the minimum and maximum of its four values.
                // With low min 40, low max 42, high min 30 and high max 35, currentMinY is 30 and
                // currentMaxY is 42.
                float currentMinY = currentMinLow;
                float currentMaxY = currentMaxLow;
                float nextMinY = nextMinHigh;
                float nextMaxY = nextMaxHigh;

                if (currentMaxLow < currentMinY) currentMinY = currentMaxLow;
                if (currentMinHigh < currentMinY) currentMinY = currentMinHigh;
                if (currentMaxHigh < currentMinY) currentMinY = currentMaxHigh;

                if (currentMaxY < currentMinLow) currentMaxY = currentMinLow;
                if (currentMaxY < currentMinHigh) currentMaxY = currentMinHigh;
                if (currentMaxY < currentMaxHigh) currentMaxY = currentMaxHigh;

                if (nextMaxLow < nextMinY) nextMinY = nextMaxLow;
                if (nextMinLow < nextMinY) nextMinY = nextMinLow;
                if (nextMaxHigh < nextMinY) nextMinY = nextMaxHigh;

                if (nextMaxY < nextMaxLow) nextMaxY = nextMaxLow;
                if (nextMaxY < nextMinLow) nextMaxY = nextMinLow;
                if (nextMaxY < nextMinHigh) nextMaxY = nextMinHigh;

                // The X positions come from the integer iX of each column.
                float firstX = aCoords[i].iX;
                float secondX = aCoords[i + 1].iX;

                // For a reversed axis the ends swap and shift by half a unit: iX values 10 and 20
                // give firstX 19.5 and secondX 10.5.
                if (xAxisReversed)
                {
                    float tempVal = firstX;
                    firstX = secondX - 0.5f;
                    secondX = tempVal + 0.5f;
                }

                // Equal X positions are widened by half a unit so the pair still spans some width.
                if (secondX == firstX)
                    secondX = firstX + 0.5f;

                // Only the min values used in the comparisons below are truncated to whole units,
                // so 10.7 and 10.2 both become 10 and count as equal; the Y extents were taken
                // before truncation.
                currentMinHigh = (int)currentMinHigh;
                currentMinLow = (int)currentMinLow;
                nextMinLow = (int)nextMinLow;
                nextMinHigh = (int)nextMinHigh;

                // The four corners are A = (firstX, currentMinY), B = (firstX, currentMaxY), C =
                // (secondX, nextMinY) and D = (secondX, nextMaxY). When high is at or below low at
                // both ends, the whole quad, as triangles A-B-D and A-D-C, goes to dd in the fill
                // color.
                if (currentMinHigh <= currentMinLow && nextMinHigh <= nextMinLow)
                {
                    asVerts[0].X = firstX;
                    asVerts[0].Y = currentMinY;
                    asVerts[1].X = firstX;
                    asVerts[1].Y = currentMaxY;
                    asVerts[2].X = secondX;
                    asVerts[2].Y = nextMaxY;
                    asVerts[3].X = firstX;
                    asVerts[3].Y = currentMinY;
                    asVerts[4].X = secondX;
                    asVerts[4].Y = nextMaxY;
                    asVerts[5].X = secondX;
                    asVerts[5].Y = nextMinY;

                    DrawData dd1 = null;
                    MakeTriangleDrawData(ref dd1, asVerts, fillColorInt, false);
                    lDataCCW.Add(dd1);
                }
                else if (currentMinLow < currentMinHigh && nextMinLow < nextMinHigh)
                {
                    // When low is below high at both ends, the same quad goes to reversedDrawData
                    // in the reverse fill color.
                    asVerts[0].X = firstX;
                    asVerts[0].Y = currentMinY;
                    asVerts[1].X = firstX;
                    asVerts[1].Y = currentMaxY;
                    asVerts[2].X = secondX;
                    asVerts[2].Y = nextMaxY;
                    asVerts[3].X = firstX;
                    asVerts[3].Y = currentMinY;
                    asVerts[4].X = secondX;
                    asVerts[4].Y = nextMaxY;
                    asVerts[5].X = secondX;
                    asVerts[5].Y = nextMinY;

                    DrawData dd2 = null;
                    MakeTriangleDrawData(ref dd2, asVerts, reverseFillColorInt, false);
                    lDataCW.Add(dd2);
                }
                else if (currentMinHigh < currentMinLow && nextMinLow < nextMinHigh)
                {
                    // High below low at the current column but above it at the next means the
                    // order flips inside the pair, so the quad is split where diagonals A-D and
                    // B-C cross.
                    VertA.X = firstX;
                    VertA.Y = currentMinY;
                    VertB.X = firstX;
                    VertB.Y = currentMaxY;
                    VertC.X = secondX;
                    VertC.Y = nextMinY;
                    VertD.X = secondX;
                    VertD.Y = nextMaxY;

                    // LineIntersection yields the crossing point of the two diagonals. A(0, 0),
                    // B(0, 10), C(10, 0) and D(10, 10) cross at (5, 5). If no point is found, the
                    // fallback lies at firstX and the mean of the four Y values.
                    if (!LineIntersection(VertA, VertD, VertB, VertC, out ptIntersect))
                    {
                        float midY = (currentMinY + currentMaxY + nextMinY + nextMaxY) / 4f;
                        ptIntersect = new PointFloat(firstX, midY);
                    }

                    // The part toward the current column (A, B, crossing) gets the fill color and
                    // goes to dd. The part toward the next column (crossing, D, C) gets the
                    // reverse color and goes to reversedDrawData.
                    asTVerts[0] = VertA;
                    asTVerts[1] = VertB;
                    asTVerts[2] = ptIntersect;
                    DrawData dd1 = null;
                    MakeTriangleDrawData(ref dd1, asTVerts, fillColorInt, false);
                    lDataCCW.Add(dd1);

                    asTVerts[0] = ptIntersect;
                    asTVerts[1] = VertD;
                    asTVerts[2] = VertC;
                    dd1 = null;
                    MakeTriangleDrawData(ref dd1, asTVerts, reverseFillColorInt, false);
                    lDataCW.Add(dd1);
                }
                else if (currentMinHigh == currentMinLow)
                {
                    // Equal values at the current column pinch that end to a point, leaving one
                    // triangle A-D-C, whose color and target follow the order at the next column.
                    VertA.X = firstX;
                    VertA.Y = currentMinY;
                    VertC.X = secondX;
                    VertC.Y = nextMinY;
                    VertD.X = secondX;
                    VertD.Y = nextMaxY;

                    asTVerts[0] = VertA;
                    asTVerts[1] = VertD;
                    asTVerts[2] = VertC;
                    if (nextMinLow < nextMinHigh)
                    {
                        DrawData dd1 = null;
                        MakeTriangleDrawData(ref dd1, asTVerts, reverseFillColorInt, false);
                        lDataCW.Add(dd1);
                    }
                    else
                    {
                        DrawData dd1 = null;
                        MakeTriangleDrawData(ref dd1, asTVerts, fillColorInt, false);
                        lDataCCW.Add(dd1);
                    }
                }
                else if (nextMinLow == nextMinHigh)
                {
                    // Equal values at the next column pinch that end, leaving one triangle A-B-C,
                    // whose color and target follow the order at the current column.
                    VertA.X = firstX;
                    VertA.Y = currentMinY;
                    VertB.X = firstX;
                    VertB.Y = currentMaxY;
                    VertC.X = secondX;
                    VertC.Y = nextMinY;

                    asTVerts[0] = VertA;
                    asTVerts[1] = VertB;
                    asTVerts[2] = VertC;
                    if (currentMinHigh < currentMinLow)
                    {
                        DrawData dd1 = null;
                        MakeTriangleDrawData(ref dd1, asTVerts, fillColorInt, false);
                        lDataCCW.Add(dd1);
                    }
                    else
                    {
                        DrawData dd1 = null;
                        MakeTriangleDrawData(ref dd1, asTVerts, reverseFillColorInt, false);
                        lDataCW.Add(dd1);
                    }
                }
                else
                {
                    // The remaining case is low below high at the current column and high below
                    // low at the next, the mirror of the crossing above.
                    VertA.X = firstX;
                    VertA.Y = currentMinY;
                    VertB.X = firstX;
                    VertB.Y = currentMaxY;
                    VertC.X = secondX;
                    VertC.Y = nextMinY;
                    VertD.X = secondX;
                    VertD.Y = nextMaxY;

                    // With a crossing, A-B-crossing takes the reverse color and crossing-D-C the
                    // fill color; these calls pass the ColorRD values rather than the integer
                    // colors.
                    bool bIntersected = LineIntersection(VertA, VertD, VertB, VertC, out ptIntersect);

                    DrawData dd1 = null;

                    if (bIntersected)
                    {
                        asTVerts[0] = VertA;
                        asTVerts[1] = VertB;
                        asTVerts[2] = ptIntersect;

                        MakeTriangleDrawData(ref dd1, asTVerts, reverseFillColor, false);
                        lDataCW.Add(dd1);

                        asTVerts[0] = ptIntersect;
                        asTVerts[1] = VertD;
                        asTVerts[2] = VertC;

                        dd1 = null;
                        MakeTriangleDrawData(ref dd1, asTVerts, fillColor, false);
                        lDataCCW.Add(dd1);
                    }
                    else
                    {
                        // Without a crossing point, one triangle A-B-C in the reverse color is
                        // used for the pair.
                        asTVerts[0] = VertA;
                        asTVerts[1] = VertB;
                        asTVerts[2] = VertC;

                        MakeTriangleDrawData(ref dd1, asTVerts, reverseFillColor, false);
                        lDataCW.Add(dd1);
                    }
                }
            }

            // Both outputs are replaced by combining their collected pieces: the reverse-color
            // list into reversedDrawData and the fill-color list into dd, each old object disposed
            // first.
            DrawData.Dispose(reversedDrawData);
            reversedDrawData = CombineDrawData(lDataCW, false, true);
            DrawData.Dispose(dd);
            dd = CombineDrawData(lDataCCW, false, true);
        }

        #endregion
    }
}
