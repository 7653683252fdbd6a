/*
 * Turns vertex and index arrays held in visual-data objects into Direct3D 9 vertex and index
 * buffers, and issues the draw calls that read them. It also copies the current render target into
 * image files or System.Drawing bitmaps, converts line styles, colors and chart lights into
 * device-level values, and splits a band between paired value series into triangles. Every buffer
 * created here carries a CJ in its Tag: A holds the byte capacity and B the number of elements
 * last written. The fill methods (JK, PK, QK, RK) reuse a buffer when its capacity is large enough
 * and replace it otherwise. The draw methods (KK, LK, MK, NK) read B to work out primitive counts,
 * so a fill has to run before the draw that uses the same buffer, and the stride passed to a draw
 * has to match the fill's vertex layout. Image capture goes through a system-memory copy of render
 * target 0 when multisampling is off, and reads the render target directly when it is on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Views.View3D;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D9;
using SharpD3D9 = SharpDX.Direct3D9;

namespace A
{
    internal partial class JJ : SharpDX.Component
    {
        #region Public Methods

        /// <summary>
        /// Creates or refills a vertex buffer with the vertices of the given visual data.
        /// </summary>
        /// <param name="vertexBuffer">Existing buffer to reuse, or null.</param>
        /// <param name="visual">Visual data holding the vertices.</param>
        /// <param name="dynamic">True to create a dynamic buffer.</param>
        /// <param name="stride">Size of one vertex in bytes.</param>
        internal PD JK(PD vertexBuffer, XI visual, bool dynamic, out int stride)
        {
            // stride is set to 0 first so that every early return leaves the out value at 0. On
            // success it ends as the per-vertex byte size of whichever array was uploaded.
            stride = 0;
            if (visual == null)
                return null;
            int size = 0;
            XI data = visual;
            PD buffer = vertexBuffer;
            VertexFormat format;
            // Exactly one array is uploaded, chosen in the order C, B, H, and any later non-null
            // array is ignored. The byte size is element count times stride, e.g. 100 entries in C
            // need 100 × 12 = 1200 bytes.
            if (data.C != null)
            {
                format = global::A.YI.G;
                size = data.C.Length * 12;
                stride = 12;
            }
            else
            {
                if (data.B != null)
                {
                    format = global::A.AJ.I;
                    size = data.B.Length * global::A.JJ.A;
                    stride = global::A.JJ.A;
                }
                else
                {
                    if (data.H != null)
                    {
                        // Pre-transformed position with RHW, one diffuse color and one texture
                        // coordinate set; the per-vertex size comes from LE.K.
                        format = VertexFormat.PositionRhw | VertexFormat.Diffuse | VertexFormat.Texture1;
                        size = data.H.Length * global::A.LE.K;
                        stride = global::A.LE.K;
                    }
                    else
                    {
                        // With none of the three arrays set there is nothing to upload, and the
                        // incoming buffer is returned to no one and left untouched.
                        return null;
                    }
                }
            }

            // An array of length zero gives size 0 and also returns null, without passing
            // vertexBuffer to OH.
            if (size <= 0)
                return null;

            bool recreate = false;
            CJ info = null;
            if (buffer != null)
            {
                info = (CJ)buffer.Tag;
                // The existing buffer is kept whenever its recorded capacity A is at least the
                // needed size, even if it is much larger. Only a buffer that is too small is
                // handed to OH and replaced. Example: a buffer created for 1200 bytes receiving 50
                // vertices of 12 bytes (600 bytes) is refilled in place.
                if (info.A < size)
                {
                    OH(buffer);
                    buffer = null;
                    recreate = true;
                }
            }
            else
            {
                if (data.C != null || data.B != null || data.H != null)
                {
                    recreate = true;
                }
            }
            CJ newInfo = null;
            if (recreate)
            {
                // Both variants are write-only and live in Pool.Default; the dynamic flag only
                // adds Usage.Dynamic.
                if (dynamic)
                {
                    buffer = new PD(this, TD, size, Usage.WriteOnly | Usage.Dynamic, format, Pool.Default);
                }
                else
                {
                    buffer = new PD(this, TD, size, Usage.WriteOnly, format, Pool.Default);
                }
                // The new CJ records the byte size in A and travels with the buffer through Tag,
                // so later calls compare against this value. The buffer is then handed to PH.
                newInfo = new CJ();
                newInfo.A = size;
                buffer.Tag = newInfo;
                PH(buffer);
            }
            CJ bufferInfo = (CJ)buffer.Tag;
            int capacity = bufferInfo.A;
            // B is cleared before writing so that it only ever reflects the data written by this
            // call.
            bufferInfo.B = 0;
            if (data.C != null)
            {
                // The lock spans the whole recorded capacity, not just the bytes written. In a
                // reused larger buffer the bytes past the new data keep their old contents, and
                // the draw methods stay within the new data by reading B.
                using (DataStream stream = buffer.Lock(0, capacity, LockFlags.None))
                {
                    stream.WriteRange<YI>(data.C);
                    buffer.Unlock();
                }
                // B stores the vertex count, not bytes; KK divides it to get the number of
                // primitives.
                bufferInfo.B = data.C.Length;
            }
            else if (data.B != null)
            {
                using (DataStream stream = buffer.Lock(0, capacity, LockFlags.None))
                {
                    stream.WriteRange<AJ>(data.B);
                    buffer.Unlock();
                }
                bufferInfo.B = data.B.Length;
            }
            else if (data.H != null)
            {
                using (DataStream stream = buffer.Lock(0, capacity, LockFlags.None))
                {
                    stream.WriteRange<LE>(data.H);
                    buffer.Unlock();
                }
                bufferInfo.B = data.H.Length;
            }
            return buffer;
        }

        /// <summary>
        /// Draws one pass of the specified vertex buffer.
        /// </summary>
        /// <param name="vertexBuffer"></param>
        /// <param name="visual"></param>
        /// <param name="stride"></param>
        internal bool KK(VertexBuffer vertexBuffer, XI visual, int stride)
        {
            // The vertex declaration is picked with the same C, B, H priority as JK, but only for
            // non-empty arrays. When all three are null or empty, the declaration already set on
            // TD stays in place. The primitive kind comes from visual.A.
            DI primitive = visual.A;
            // 2021-12-16: set proper VertexDeclaration
            if (visual.C != null && 0 < visual.C.Length)
            {
                TD.VertexDeclaration = LC;
            }
            else if (visual.B != null && 0 < visual.B.Length)
            {
                TD.VertexDeclaration = KC;
            }
            else if (visual.H != null && 0 < visual.H.Length)
            {
                TD.VertexDeclaration = QC;
            }
            return KK(vertexBuffer, primitive, stride);
        }

        /// <summary>
        /// Binds the buffer to stream 0 and draws its B vertices without indices, using the
        /// declaration already set on TD. For DI.G it draws a triangle list of B/3 primitives (10
        /// vertices give 3 triangles, and the last vertex is dropped). For DI.A it draws a line
        /// list of B/2 primitives, and for DI.B a line strip of B−1 primitives (5 vertices give 4
        /// segments). Any other DI value draws nothing but still returns true; only a null buffer
        /// gives false.
        /// </summary>
        internal bool KK(VertexBuffer vertexBuffer, DI primitive, int stride)
        {
            if (vertexBuffer == null)
                return false;
            TD.SetStreamSource(0, vertexBuffer, 0, stride);
            int vertexCount = ((CJ)vertexBuffer.Tag).B;

            if (primitive == global::A.DI.G)
                TD.DrawPrimitives(PrimitiveType.TriangleList, 0, vertexCount / 3);
            else if (primitive == global::A.DI.A)
                TD.DrawPrimitives(PrimitiveType.LineList, 0, vertexCount / 2);
            else if (primitive == global::A.DI.B)
                TD.DrawPrimitives(PrimitiveType.LineStrip, 0, vertexCount - 1);
            return true;
        }

        /// <summary>
        /// Indexed drawing for XI-style data. A null index buffer falls back to the non-indexed KK,
        /// which keeps whatever declaration TD already has. DI.G draws with OC and DI.H with QC;
        /// any other value draws nothing and returns false.
        /// </summary>
        internal bool LK(VertexBuffer vertexBuffer, IndexBuffer indexBuffer, DI primitive, int stride)
        {
            if (vertexBuffer == null)
                return false;
            if (indexBuffer == null)
                return KK(vertexBuffer, primitive, stride);
            TD.SetStreamSource(0, vertexBuffer, 0, stride);
            TD.Indices = indexBuffer;
            CJ vertexInfo = (CJ)vertexBuffer.Tag;
            int vertexCount = vertexInfo.B;
            CJ indexInfo = (CJ)indexBuffer.Tag;
            int indexCount = indexInfo.B;
            if (primitive == global::A.DI.G)
            {
                TD.VertexDeclaration = OC;
                // The vertex range covers vertices 0 to B of the vertex buffer, and the primitive
                // count is the index count over 3, e.g. 36 indices give 12 triangles.
                TD.DrawIndexedPrimitive(PrimitiveType.TriangleList, 0, 0, vertexCount, 0, indexCount / 3);
                // TD.Indices is set back to null after drawing and in the failure branch alike, so
                // no index buffer is left bound on TD once LK returns.
                TD.Indices = null;
            }
            else if (primitive == global::A.DI.H)
            {
                TD.VertexDeclaration = QC;
                TD.DrawIndexedPrimitive(PrimitiveType.TriangleList, 0, 0, vertexCount, 0, indexCount / 3);
                TD.Indices = null;
            }
            else
            {
                TD.Indices = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// The stride chosen from the EI kind must equal the bytes per vertex that PK wrote for
        /// that kind: 28 for the default kind (position, normal and diffuse in Direct3D 9 vertex
        /// format), FE.H for EI.B, and 16 for every other kind (position plus diffuse). Without an
        /// index buffer the call goes to NK.
        /// </summary>
        internal bool MK(VertexBuffer vertexBuffer, IndexBuffer indexBuffer, EI primitive)
        {
            if (vertexBuffer == null)
                return false;
            if (indexBuffer == null)
                return NK(vertexBuffer, primitive);
            int stride = 0;
            if (primitive == default(EI))
            {
                stride = 28;
            }
            else if (primitive == global::A.EI.B)
            {
                stride = global::A.FE.H;
            }
            else
            {
                stride = 16;
            }
            // The stream and indices are bound before the kind is checked, so an unsupported kind
            // still changes the stream source. It then clears the indices and returns false.
            TD.SetStreamSource(0, vertexBuffer, 0, stride);
            TD.Indices = indexBuffer;

            CJ vertexInfo = (CJ)vertexBuffer.Tag;
            int vertexCount = vertexInfo.B;
            CJ indexInfo = (CJ)indexBuffer.Tag;
            int indexCount = indexInfo.B;

            if (primitive == default(EI))
            {
                TD.VertexDeclaration = OC;
                // The triangle count is the index count divided by 3, the same rule as in LK.
                TD.DrawIndexedPrimitive(PrimitiveType.TriangleList, 0, 0, vertexCount, 0, indexCount / 3);
                TD.Indices = null;
            }
            else if (primitive == global::A.EI.B)
            {
                TD.VertexDeclaration = RC;
                TD.DrawIndexedPrimitive(PrimitiveType.TriangleList, 0, 0, vertexCount, 0, indexCount / 3);
                TD.Indices = null;
            }
            else
            {
                TD.Indices = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Non-indexed counterpart of MK for DJ-style data. The default kind draws triangles with
        /// OC (B/3 primitives). EI.C draws a line list with PC (B/2 primitives), and EI.F draws a
        /// line strip with PC (B−1 primitives). Every other kind, EI.B included, returns false
        /// without drawing.
        /// </summary>
        internal bool NK(VertexBuffer vertexBuffer, EI primitive)
        {
            if (vertexBuffer == null)
                return false;
            int stride = 0;
            if (primitive == default(EI))
            {
                stride = 28;
            }
            else
            {
                stride = 16;
            }
            TD.SetStreamSource(0, vertexBuffer, 0, stride);
            CJ vertexInfo = (CJ)vertexBuffer.Tag;
            int vertexCount = vertexInfo.B;
            if (primitive == default(EI))
            {
                TD.VertexDeclaration = OC;
                TD.DrawPrimitives(PrimitiveType.TriangleList, 0, vertexCount / 3);
            }
            else if (primitive == global::A.EI.C)
            {
                TD.VertexDeclaration = PC;
                TD.DrawPrimitives(PrimitiveType.LineList, 0, vertexCount / 2);
            }
            else if (primitive == global::A.EI.F)
            {
                TD.VertexDeclaration = PC;
                TD.DrawPrimitives(PrimitiveType.LineStrip, 0, vertexCount - 1);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates or refills a vertex buffer with the triangle or line vertices of the given data.
        /// </summary>
        /// <param name="vertexBuffer"></param>
        /// <param name="visual"></param>
        /// <param name="dynamic"></param>
        internal PD PK(PD vertexBuffer, DJ visual, bool dynamic)
        {
            // The kind in data.A selects which array sets format and size. The default kind uses B
            // at 28 bytes per vertex, EI.B uses F at FE.H bytes, and EI.C or EI.F use C at 16
            // bytes. For example, 300 entries in B need 8400 bytes. If the matching array is null,
            // size stays 0 and format stays None.
            if (visual == null)
                return null;
            int size = 0;
            DJ data = visual;
            PD buffer = vertexBuffer;
            VertexFormat format = VertexFormat.None;
            if (data.A == default(EI))
            {
                if (data.B != null)
                {
                    format = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse;
                    size = data.B.Length * 28;
                }
            }
            else if (data.A == global::A.EI.B)
            {
                if (data.F != null)
                {
                    format = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Texture1;
                    size = data.F.Length * global::A.FE.H;
                }
            }
            else if (data.A == global::A.EI.C || data.A == global::A.EI.F)
            {
                if (data.C != null)
                {
                    format = VertexFormat.Position | VertexFormat.Diffuse;
                    size = data.C.Length * 16;
                }
            }

            bool recreate = false;

            // The same capacity rule as JK applies: the buffer is replaced through OH only when
            // its A is below size. A null incoming buffer always leads to a new one being created
            // here.
            if (buffer != null)
            {
                if (((CJ)vertexBuffer.Tag).A < size)
                {
                    OH(buffer);
                    buffer = null;
                    recreate = true;
                }
            }
            else
            {
                recreate = true;
            }
            CJ newInfo = null;
            if (recreate)
            {
                if (dynamic)
                {
                    buffer = new PD(this, TD, size, Usage.WriteOnly | Usage.Dynamic, format, Pool.Default);
                }
                else
                {
                    buffer = new PD(this, TD, size, Usage.WriteOnly, format, Pool.Default);
                }

                newInfo = new CJ();
                newInfo.A = size;

                buffer.Tag = newInfo;
                PH(buffer);
            }
            CJ info = (CJ)buffer.Tag;
            int capacity = info.A;
            info.B = 0;
            // The upload checks B, F, C in that order regardless of data.A, so the first non-null
            // of these is written. Its element count is stored in B, which MK and NK later read.
            if (data.B != null)
            {
                using (DataStream stream = buffer.Lock(0, capacity, LockFlags.None))
                {
                    stream.WriteRange<EE>(data.B);
                    buffer.Unlock();
                }
                info.B = data.B.Length;
            }
            else if (data.F != null)
            {
                using (DataStream stream = buffer.Lock(0, capacity, LockFlags.None))
                {
                    stream.WriteRange<FE>(data.F);
                    buffer.Unlock();
                }
                info.B = data.F.Length;
            }
            else if (data.C != null)
            {
                using (DataStream stream = buffer.Lock(0, capacity, LockFlags.None))
                {
                    stream.WriteRange<BE>(data.C);
                    buffer.Unlock();
                }
                info.B = data.C.Length;
            }
            return buffer;
        }

        /// <summary>
        /// Creates or refills an index buffer with the indices of the given data.
        /// </summary>
        /// <param name="indexBuffer"></param>
        /// <param name="visual"></param>
        /// <param name="dynamic"></param>
        internal QD QK(QD indexBuffer, DJ visual, bool dynamic)
        {
            // Returns null when both index arrays are null. The 32-bit array H takes precedence
            // over the 16-bit G, at 4 bytes per uint or 2 per ushort. For example, 600 ushort
            // indices need 1200 bytes, with sixteenBit set to true.
            if (visual == null)
                return null;
            if (visual.H == null && visual.G == null)
                return null;
            int size = 0;
            DJ data = visual;
            QD buffer = indexBuffer;
            bool sixteenBit = false;
            if (data.H != null)
            {
                size = data.H.Length * 4;
            }
            else
            {
                if (data.G != null)
                {
                    size = data.G.Length * 2;
                    sixteenBit = true;
                }
            }

            bool recreate = false;

            // An existing buffer is reused when its capacity A covers size. Otherwise it goes to
            // MH, and the replacement created below is handed to NH.
            if (buffer != null)
            {
                if (((CJ)buffer.Tag).A < size)
                {
                    MH(buffer);
                    buffer = null;
                    recreate = true;
                }
            }
            else
            {
                recreate = true;
            }
            CJ info;
            if (recreate)
            {
                if (dynamic)
                {
                    buffer = new QD(this, TD, size, Usage.WriteOnly | Usage.Dynamic, Pool.Default, sixteenBit);
                }
                else
                {
                    buffer = new QD(this, TD, size, Usage.WriteOnly, Pool.Default, sixteenBit);
                }


                info = new CJ();
                info.A = size;

                buffer.Tag = info;
                NH(buffer);
            }
            info = (CJ)buffer.Tag;
            // B is reset and then set to the index count, not the byte count; LK and MK divide it
            // by 3 to get triangles.
            info.B = 0;
            if (data.H != null)
            {
                using (DataStream stream = buffer.Lock(0, info.A, LockFlags.None))
                {
                    stream.WriteRange<uint>(data.H);
                    buffer.Unlock();
                }
                info.B = data.H.Length;
            }
            else if (data.G != null)
            {
                using (DataStream stream = buffer.Lock(0, info.A, LockFlags.None))
                {
                    stream.WriteRange<ushort>(data.G);
                    buffer.Unlock();
                }
                info.B = data.G.Length;
            }
            return buffer;
        }

        /// <summary>
        /// Mirrors QK for XI data: K is the 32-bit index array and takes precedence over the 16-bit
        /// array J. The same capacity-based reuse and the same MH/NH handling apply.
        /// </summary>
        internal QD RK(QD indexBuffer, XI visual, bool dynamic)
        {
            if (visual == null)
                return null;
            if (visual.K == null && visual.J == null)
                return null;
            int size = 0;
            XI data = visual;
            QD buffer = indexBuffer;
            bool sixteenBit = false;
            if (data.K != null)
            {
                size = data.K.Length * 4;
            }
            else
            {
                if (data.J != null)
                {
                    size = data.J.Length * 2;
                    sixteenBit = true;
                }
            }

            bool recreate = false;

            if (buffer != null)
            {
                if (((CJ)buffer.Tag).A < size)
                {
                    MH(buffer);
                    buffer = null;
                    recreate = true;
                }
            }
            else
            {
                recreate = true;
            }
            CJ info;
            if (recreate)
            {
                if (dynamic)
                {
                    buffer = new QD(this, TD, size, Usage.WriteOnly | Usage.Dynamic, Pool.Default, sixteenBit);
                }
                else
                {
                    buffer = new QD(this, TD, size, Usage.WriteOnly, Pool.Default, sixteenBit);
                }


                info = new CJ();
                info.A = size;

                buffer.Tag = info;
                NH(buffer);
            }
            info = (CJ)buffer.Tag;
            info.B = 0;
            if (data.K != null)
            {
                using (DataStream stream = buffer.Lock(0, info.A, LockFlags.None))
                {
                    stream.WriteRange<uint>(data.K);
                    buffer.Unlock();
                }
                info.B = data.K.Length;
            }
            else if (data.J != null)
            {
                using (DataStream stream = buffer.Lock(0, info.A, LockFlags.None))
                {
                    stream.WriteRange<ushort>(data.J);
                    buffer.Unlock();
                }
                info.B = data.J.Length;
            }
            return buffer;
        }

        /// <summary>
        /// Saves off screen rendering target into file.
        /// </summary>
        internal bool SK(string fileName)
        {
            // Saves without antialiasing by passing null options to the overload.
            return SK(fileName, null);
        }

        /// <summary>
        /// Writes render target 0 to fileName. The image format is chosen by comparing the
        /// lowercased extension with three DK.B strings, which map to PNG, BMP and JPEG encodings.
        /// Any other extension writes nothing and returns false, although the render target is
        /// still fetched and disposed.
        /// </summary>
        internal bool SK(string fileName, BitmapAntialiasOptions antiAliasOptions)
        {
            bool saved = false;

            SharpDX.Direct3D9.Surface renderTarget = TD.GetRenderTarget(0);
            // Path.GetExtension returns the extension with its leading dot, and lowering it makes
            // the comparison ignore case.
            string extension = Path.GetExtension(fileName).ToLower();
            bool supported = false;
            ImageFileFormat fileFormat = ImageFileFormat.Png;
            ImageFormat imageFormat = System.Drawing.Imaging.ImageFormat.Png;
            if (extension == global::A.DK.B(27055))
            {
                fileFormat = ImageFileFormat.Png;
                imageFormat = System.Drawing.Imaging.ImageFormat.Png;
                supported = true;
            }
            else if (extension == global::A.DK.B(14408))
            {
                fileFormat = ImageFileFormat.Bmp;
                imageFormat = System.Drawing.Imaging.ImageFormat.Bmp;
                supported = true;
            }
            else if (extension == global::A.DK.B(14379))
            {
                fileFormat = ImageFileFormat.Jpg;
                imageFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
                supported = true;
            }
            if (supported)
            {
                if (antiAliasOptions == null)
                {
                    // Direct3D 9 GetRenderTargetData only copies from a non-multisampled target
                    // into a system-memory surface of matching size and format. Here that copy
                    // surface is ED by FD in the back-buffer format and is used only when UD is
                    // also set. In every other case the render target itself is given to
                    // Surface.ToFile.
                    if (this.WC.MultiSampleType == SharpDX.Direct3D9.MultisampleType.None && this.UD)
                    {
                        SharpDX.Direct3D9.Surface sysmemSurface = SharpDX.Direct3D9.Surface.CreateOffscreenPlain(this.TD, this.ED, this.FD,
                            this.WC.BackBufferFormat, SharpDX.Direct3D9.Pool.SystemMemory);
                        this.TD.GetRenderTargetData(renderTarget, sysmemSurface);
                        Surface.ToFile(sysmemSurface, fileName, fileFormat);
                        sysmemSurface.Dispose();
                    }
                    else
                    {
                        Surface.ToFile(renderTarget, fileName, fileFormat);
                    }
                    // Success is judged only by File.Exists on fileName after the write.
                    if (File.Exists(fileName))
                    {
                        saved = true;
                    }
                }
                else
                {
                    // The antialiasing path encodes the target as BMP in memory and decodes it
                    // into a System.Drawing Bitmap. It runs that bitmap through
                    // ChartTools.AntiAliasBitmap and saves the result with the System.Drawing
                    // format matching the extension. In this path the system-memory copy depends
                    // only on multisampling, not on UD.
                    SharpDX.DataStream bitmapStream;
                    SharpDX.Direct3D.Blob blob;
                    SharpDX.Direct3D9.Surface pSysmem;
                    if (this.WC.MultiSampleType == SharpDX.Direct3D9.MultisampleType.None)
                    {
                        pSysmem = SharpDX.Direct3D9.Surface.CreateOffscreenPlain(this.TD, this.ED, this.FD,
                            this.WC.BackBufferFormat, SharpDX.Direct3D9.Pool.SystemMemory);
                        this.TD.GetRenderTargetData(renderTarget, pSysmem);
                        bitmapStream = Surface.ToStream(pSysmem, ImageFileFormat.Bmp, out blob);
                        pSysmem.Dispose();
                    }
                    else
                    {
                        bitmapStream = Surface.ToStream(renderTarget, ImageFileFormat.Bmp, out blob);
                    }
                    Bitmap sourceBitmap = (Bitmap)Bitmap.FromStream(bitmapStream);
                    var finalBitmap = ChartTools.AntiAliasBitmap(sourceBitmap, antiAliasOptions);
                    // A null result from AntiAliasBitmap leaves saved false, while the blob and
                    // the source bitmap are still disposed below.
                    if (finalBitmap != null)
                    {
                        finalBitmap.Save(fileName, imageFormat);
                        if (File.Exists(fileName))
                        {
                            saved = true;
                        }

                        finalBitmap.Dispose();
                    }

                    if (blob != null)
                    {
                        blob.Dispose();
                    }

                    sourceBitmap.Dispose();
                }
            }
            // The surface returned by GetRenderTarget(0) is released before returning on every
            // path that does not throw.
            renderTarget.Dispose();
            return saved;
        }

        /// <summary>
        /// Saves off screen rendering target into bitmap.
        /// </summary>
        /// <param name="antiAliasOptions"></param>
        /// <returns></returns>
        internal Bitmap TK(BitmapAntialiasOptions antiAliasOptions)
        {
            // Returns null when TD is null. Otherwise it uses the same copy rule as SK without
            // options (a system-memory copy when multisampling is off and UD is set), then encodes
            // to BMP in memory and decodes the bitmap.
            if (TD == null)
                return null;
            SharpD3D9.Surface renderTarget = TD.GetRenderTarget(0);
            Bitmap bitmap = null;

            SharpDX.Direct3D.Blob blob;
            if (this.WC.MultiSampleType == MultisampleType.None && UD)
            {
                SharpDX.Direct3D9.Surface sysmemSurface = SharpDX.Direct3D9.Surface.CreateOffscreenPlain(TD, ED, FD, WC.BackBufferFormat, Pool.SystemMemory);
                TD.GetRenderTargetData(renderTarget, sysmemSurface);

                SharpDX.DataStream stream = SharpDX.Direct3D9.Surface.ToStream(sysmemSurface, SharpD3D9.ImageFileFormat.Bmp, out blob);
                bitmap = (Bitmap)Bitmap.FromStream(stream);
                sysmemSurface.Dispose();
            }
            else
            {
                SharpDX.DataStream stream = SharpDX.Direct3D9.Surface.ToStream(renderTarget, SharpD3D9.ImageFileFormat.Bmp, out blob);

                bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(stream);
                stream.Dispose();
            }

            if (blob != null)
            {
                blob.Dispose();
            }

            if (antiAliasOptions != null)
            {
                // With options, the returned bitmap is whatever AntiAliasBitmap produces, which
                // can be a different object from the decoded one.
                bitmap = ChartTools.AntiAliasBitmap(bitmap, antiAliasOptions);
            }
            renderTarget.Dispose();

            return bitmap;
        }

        /// <summary>
        /// Copies the rendering target into a bitmap.
        /// </summary>
        internal Bitmap UK()
        {
            // UK and VK differ only in the in-memory encoding (BMP or PNG) that WK uses before
            // decoding.
            return WK(SharpD3D9.ImageFileFormat.Bmp);
        }
        internal Bitmap VK()
        {
            return WK(SharpD3D9.ImageFileFormat.Png);
        }
        /// <summary>
        /// Unlike SK and TK, the copy surface takes its width, height and format from the render
        /// target's own description. It is used whenever multisampling is off, regardless of UD.
        /// With multisampling on, the render target is encoded directly.
        /// </summary>
        internal Bitmap WK(SharpD3D9.ImageFileFormat fileFormat)
        {
            SharpD3D9.Surface renderTarget = TD.GetRenderTarget(0);
            Bitmap bitmap;

            SharpDX.Direct3D.Blob blob;
            if (this.WC.MultiSampleType == MultisampleType.None)
            {
                SharpDX.Direct3D9.Surface sysmemSurface = SharpDX.Direct3D9.Surface.CreateOffscreenPlain(TD, renderTarget.Description.Width, renderTarget.Description.Height, renderTarget.Description.Format, Pool.SystemMemory);
                TD.GetRenderTargetData(renderTarget, sysmemSurface);
                SharpDX.DataStream stream = SharpDX.Direct3D9.Surface.ToStream(sysmemSurface, fileFormat, out blob);
                bitmap = (Bitmap)Bitmap.FromStream(stream);
                sysmemSurface.Dispose();
            }
            else
            {
                SharpDX.DataStream stream = SharpDX.Direct3D9.Surface.ToStream(renderTarget, fileFormat, out blob);
                bitmap = (Bitmap)Bitmap.FromStream(stream);
            }
            if (blob != null)
            {
                blob.Dispose();
            }

            renderTarget.Dispose();

            return bitmap;
        }

        /// <summary>
        /// Maps a line style to a pair of counts. A solid line of width exactly 1 gives A=1, B=0,
        /// and so does any non-solid pattern of any width. Solid lines of any other width give A=6,
        /// with B depending on the joint mitering.
        /// </summary>
        internal static NH XK(LineStyle lineStyle)
        {
            NH result;
            result = default(NH);
            if (lineStyle.m_fWidth == 1f && lineStyle.m_enumPattern == LinePattern.Solid)
            {
                result.A = 1;
                result.B = 0;
            }
            else
            {
                if (lineStyle.m_enumPattern == LinePattern.Solid)
                {
                    result.A = 6;
                    if (lineStyle.m_enumJointMitering == LineJointMitering.Round)
                    {
                        // Segments are 4 + 2·⌊√(2·width)⌋, and the cast truncates. Width 8 gives
                        // √16 = 4, so 12 segments and B = 36. Width 3 gives √6 ≈ 2.45, truncated
                        // to 2, so 8 segments and B = 24.
                        int segments = 4 + 2 * (int)Math.Sqrt((double)(lineStyle.m_fWidth + lineStyle.m_fWidth));
                        result.B = segments * 3;
                    }
                    else if (lineStyle.m_enumJointMitering == LineJointMitering.Mitered)
                    {
                        // Mitered joints give B=3. Any mitering other than Round or Mitered leaves
                        // B at 0 from the default value.
                        result.B = 3;
                    }
                }
                else
                {
                    result.A = 1;
                    result.B = 0;
                }
            }
            return result;
        }

        internal static Color4 YK(System.Drawing.Color color)
        {
            // Each 0–255 channel, alpha included, is divided by 255 into the 0–1 float range, e.g.
            // 255 becomes 1.0 and 51 becomes 0.2.
            return new Color4(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
        }

        /// <summary>
        /// Sets the given lights to the device.
        /// </summary>
        /// <param name="lights"></param>
        /// <param name="cameraPosition"></param>
        internal void ZK(IList<Light3D> lights, SharpDX.Vector3 cameraPosition)
        {
            // A null list leaves both the device lights and IB unchanged. IB is cleared and
            // rebuilt in step with the loop, so its n-th entry matches device light slot n.
            if (lights == null)
                return;
            IB.Clear();
            int index = 0;
            Light light;
            foreach (Light3D light3D in lights)
            {
                light = default(Light);
                light.Ambient = new Color4(light3D.m_ambientColor);
                light.Diffuse = new SharpDX.Color4(light3D.m_diffuseColor);
                light.Specular = new Color4(light3D.m_specularColor);

                // Only Directional maps to a directional light; every other Light3D type becomes a
                // point light, with the spotlight fields below still filled in.
                if (light3D.m_type == Arction.WPF.LightningChartUltimate.Views.View3D.LightType.Directional)
                {
                    light.Type = SharpDX.Direct3D9.LightType.Directional;
                }
                else
                {
                    light.Type = SharpDX.Direct3D9.LightType.Point;
                }
                // When the light is tied to the camera, its position is the camera position. The
                // direction is always target minus position, so a camera-tied light points from
                // the camera toward its target.
                if (light3D.m_bLocationFromCamera)
                {
                    light.Position = cameraPosition;
                }
                else
                {
                    light.Position = new SharpDX.Vector3((float)light3D.m_location.X, (float)light3D.m_location.Y, (float)light3D.m_location.Z);
                }
                light.Direction = new SharpDX.Vector3((float)light3D.m_target.X - light.Position.X, (float)light3D.m_target.Y
                 - light.Position.Y, (float)light3D.m_target.Z - light.Position.Z);
                light.Falloff = (float)light3D.m_dSpotlightDistribution;
                // The cone angle is converted from degrees to radians for Phi, and Theta is half
                // of Phi: 60° gives Phi ≈ 1.047 and Theta ≈ 0.524. Range is fixed at 5000 for
                // every light.
                light.Phi = (float)((double)(light3D.m_dSpotlightConeAngle) * System.Math.PI / 180.0);
                light.Theta = light.Phi / 2f;
                light.Range = 5000f;

                light.Attenuation0 = (float)light3D.m_dAttn0;
                light.Attenuation1 = (float)light3D.m_dAttn1;
                light.Attenuation2 = (float)light3D.m_dAttn2;
                // Direct3D 9 divides light intensity by Att0 + Att1·d + Att2·d². If all three were
                // zero, that divisor would be zero, so the constant term is forced to 1, which
                // gives no falloff.
                if (light3D.m_dAttn0 == 0 && light3D.m_dAttn1 == 0 && light3D.m_dAttn2 == 0)
                {
                    light.Attenuation0 = 1;
                }
                // Each light goes into the slot equal to its list position and is enabled
                // according to m_bEnabled. Slots past the end of the list keep their earlier
                // state; AL can switch them off.
                TD.SetLight(index, ref light);
                TD.EnableLight(index, light3D.m_bEnabled);
                IB.Add(light);
                index = index + 1;
            }
        }

        /// <summary>
        /// Disables all light sources that direct3D supports
        /// </summary>
        internal void AL()
        {
            // Turns off device light slots 0 through 9 and leaves IB unchanged.
            for (int index = 0; index < 10; index++)
            {
                TD.EnableLight(index, false);
            }
        }
        #endregion
        #region Helper methods

        /// <summary>
        /// Walks adjacent point pairs and builds geometry for each span between them, sorting it
        /// into two lists: the primary one is returned and the secondary one goes to the out
        /// parameter. Each point supplies x from A and four values F, C, H, G, held below as top,
        /// bottom, innerTop and innerBottom. Which list a piece lands in depends on how top
        /// compares with innerTop at each end of the span.
        /// </summary>
        internal XI BL(JH[] points, float minValue, float maxValue, bool reversed, out XI secondary)
        {
            secondary = new XI();
            // An empty array returns two fresh XI objects. A single point gives zero spans, so UI
            // receives two empty lists.
            if (points.Length < 1)
                return new XI();
            System.Collections.Generic.List<XI> primaryList = new System.Collections.Generic.List<XI>((points.Length - 1) * 2);
            System.Collections.Generic.List<XI> secondaryList = new System.Collections.Generic.List<XI>((points.Length - 1) * 2);
            // quad and triangle are reused for every span; all their entries are overwritten
            // before each EI call.
            PointFloat[] quad = new PointFloat[6];
            PointFloat[] triangle = new PointFloat[3];
            {
                PointFloat leftLow, leftHigh, rightLow, rightHigh, intersection;
                int segmentCount = points.Length - 1;
                for (int index = 0; index < segmentCount; index++)
                {
                    float top = points[index].F;
                    float bottom = points[index].C;
                    float innerTop = points[index].H;
                    float innerBottom = points[index].G;

                    float nextTop = points[index + 1].F;
                    float nextBottom = points[index + 1].C;
                    float nextInnerTop = points[index + 1].H;
                    float nextInnerBottom = points[index + 1].G;

                    float swap;

                    // With reversed set, the current and next values are swapped, so the span is
                    // built with the right-hand point's values on the left.
                    if (reversed)
                    {
                        swap = top;
                        top = nextTop;
                        nextTop = swap;
                        swap = bottom;
                        bottom = nextBottom;
                        nextBottom = swap;
                        swap = innerTop;
                        innerTop = nextInnerTop;
                        nextInnerTop = swap;
                        swap = innerBottom;
                        innerBottom = nextInnerBottom;
                        nextInnerBottom = swap;
                    }

                    // leftMin and leftMax are the extremes of the four left-hand values, and
                    // rightMin and rightMax those of the four right-hand values. For example, left
                    // values 10, 30, 20, 25 give 10 and 30. These extents are taken before the
                    // truncation further down.
                    float leftMin = innerTop;
                    float leftMax = innerBottom;
                    float rightMin = nextTop;
                    float rightMax = nextBottom;
                    if (innerBottom < leftMin)
                        leftMin = innerBottom;
                    if (top < leftMin)
                        leftMin = top;
                    if (bottom < leftMin)
                        leftMin = bottom;

                    if (leftMax < innerTop)
                        leftMax = innerTop;
                    if (leftMax < top)
                        leftMax = top;
                    if (leftMax < bottom)
                        leftMax = bottom;

                    if (nextInnerBottom < rightMin)
                        rightMin = nextInnerBottom;
                    if (nextInnerTop < rightMin)
                        rightMin = nextInnerTop;
                    if (nextBottom < rightMin)
                        rightMin = nextBottom;

                    if (rightMax < nextInnerBottom)
                        rightMax = nextInnerBottom;
                    if (rightMax < nextInnerTop)
                        rightMax = nextInnerTop;
                    if (rightMax < nextTop)
                        rightMax = nextTop;
                    float x1 = points[index].A;
                    float x2 = points[index + 1].A;

                    // For reversed spans the x range is flipped and pulled in by 0.5 at each end:
                    // x values 10 and 20 become x1 = 19.5 and x2 = 10.5.
                    if (reversed)
                    {
                        float temp = x1;
                        x1 = x2 - 0.5f;
                        x2 = temp + 0.5f;
                    }

                    // A zero-width span is widened by 0.5 so its triangles have some area, e.g. x1
                    // = x2 = 5 gives x2 = 5.5.
                    if (x2 == x1)
                    {
                        x2 = x2 + 0.5f;
                    }

                    // Only the four values used in the comparisons below are truncated toward
                    // zero, so 12.9 and 12.1 both become 12 and compare equal. The vertex
                    // positions still use the untruncated extents.
                    top = (int)top;
                    innerTop = (int)innerTop;
                    nextInnerTop = (int)nextInnerTop;
                    nextTop = (int)nextTop;

                    // When top ≤ innerTop at both ends, the whole span goes to the primary list as
                    // two triangles. The triangles are (x1,leftMin), (x1,leftMax), (x2,rightMax)
                    // and (x1,leftMin), (x2,rightMax), (x2,rightMin), which together cover the
                    // trapezoid between the two extents.
                    if (top <= innerTop && nextTop <= nextInnerTop)
                    {
                        quad[0].X = x1;
                        quad[0].Y = leftMin;
                        quad[1].X = x1;
                        quad[1].Y = leftMax;
                        quad[2].X = x2;
                        quad[2].Y = rightMax;
                        quad[3].X = x1;
                        quad[3].Y = leftMin;
                        quad[4].X = x2;
                        quad[4].Y = rightMax;
                        quad[5].X = x2;
                        quad[5].Y = rightMin;
                        primaryList.Add(EI(quad, System.Drawing.Color.White, false));
                    }
                    else if (innerTop < top && nextInnerTop < nextTop)
                    {
                        quad[0].X = x1;
                        quad[0].Y = leftMin;
                        quad[1].X = x1;
                        quad[1].Y = leftMax;
                        quad[2].X = x2;
                        quad[2].Y = rightMax;
                        quad[3].X = x1;
                        quad[3].Y = leftMin;
                        quad[4].X = x2;
                        quad[4].Y = rightMax;
                        quad[5].X = x2;
                        quad[5].Y = rightMin;
                        secondaryList.Add(EI(quad, System.Drawing.Color.White, false));
                    }
                    else if (top < innerTop && nextInnerTop < nextTop)
                    {
                        leftLow.X = x1;
                        leftLow.Y = leftMin;
                        leftHigh.X = x1;
                        leftHigh.Y = leftMax;
                        rightLow.X = x2;
                        rightLow.Y = rightMin;
                        rightHigh.X = x2;
                        rightHigh.Y = rightMax;
                        bool intersects = ChartTools.LineIntersection(leftLow, rightHigh, leftHigh, rightLow, out intersection);
                        if (!intersects)
                        {
                            // If the diagonals do not intersect, the split point falls back to x1
                            // at the mean of the four extents, e.g. 10, 30, 14 and 26 give 20.
                            float middle = (leftMin + leftMax + rightMin + rightMax) / 4;
                            intersection = new PointFloat(x1, middle);
                        }
                        triangle[0] = leftLow;
                        triangle[1] = leftHigh;
                        triangle[2] = intersection;
                        primaryList.Add(EI(triangle, System.Drawing.Color.White, false));
                        triangle[0] = intersection;
                        triangle[1] = rightHigh;
                        triangle[2] = rightLow;
                        secondaryList.Add(EI(triangle, System.Drawing.Color.White, false));
                    }
                    else if (top == innerTop)
                    {
                        leftLow.X = x1;
                        leftLow.Y = leftMin;
                        rightLow.X = x2;
                        rightLow.Y = rightMin;
                        rightHigh.X = x2;
                        rightHigh.Y = rightMax;
                        triangle[0] = leftLow;
                        triangle[1] = rightHigh;
                        triangle[2] = rightLow;
                        if (nextInnerTop < nextTop)
                        {
                            secondaryList.Add(EI(triangle, System.Drawing.Color.White, false));
                        }
                        else
                        {
                            primaryList.Add(EI(triangle, System.Drawing.Color.White, false));
                        }
                    }
                    else if (nextInnerTop == nextTop)
                    {
                        leftLow.X = x1;
                        leftLow.Y = leftMin;
                        leftHigh.X = x1;
                        leftHigh.Y = leftMax;
                        rightLow.X = x2;
                        rightLow.Y = rightMin;
                        triangle[0] = leftLow;
                        triangle[1] = leftHigh;
                        triangle[2] = rightLow;
                        if (top < innerTop)
                        {
                            primaryList.Add(EI(triangle, System.Drawing.Color.White, false));
                        }
                        else
                        {
                            secondaryList.Add(EI(triangle, System.Drawing.Color.White, false));
                        }
                    }
                    else
                    {
                        leftLow.X = x1;
                        leftLow.Y = leftMin;
                        leftHigh.X = x1;
                        leftHigh.Y = leftMax;
                        rightLow.X = x2;
                        rightLow.Y = rightMin;
                        rightHigh.X = x2;
                        rightHigh.Y = rightMax;
                        bool crosses = ChartTools.LineIntersection(leftLow, rightHigh, leftHigh, rightLow, out intersection);
                        if (crosses)
                        {
                            triangle[0] = leftLow;
                            triangle[1] = leftHigh;
                            triangle[2] = intersection;
                            secondaryList.Add(EI(triangle, System.Drawing.Color.White, false));
                            triangle[0] = intersection;
                            triangle[1] = rightHigh;
                            triangle[2] = rightLow;
                            primaryList.Add(EI(triangle, System.Drawing.Color.White, false));
                        }
                        else
                        {
                            triangle[0] = leftLow;
                            triangle[1] = leftHigh;
                            triangle[2] = rightLow;
                            secondaryList.Add(EI(triangle, System.Drawing.Color.White, false));
                        }
                    }
                }
            }
            // Each list is combined by UI into a single XI: the secondary one is handed out
            // through the out parameter and the primary one is returned.
            secondary = UI(secondaryList);
            return UI(primaryList);
        }

        #endregion
    }
}
