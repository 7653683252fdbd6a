/*
 * Turns chart images into Direct3D 9 textures and draws them as textured quads on the shared
 * device TD. It also builds and draws meshes and keeps the lists of resources the renderer tracks.
 * JH creates a texture either by copying locked 32bpp pixels or by encoding the image and letting
 * Direct3D load the stream, then applies opacity and registers the texture for disposal. KH, MH
 * and OH undo what LH, NH and PH register, each under its own lock object. VH draws a bitmap fill
 * as a centred, stretched or tiled quad set. While it draws, it changes device state (texture
 * stage 0, vertex format, sampler address modes, clip) and restores it before returning on most
 * paths.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.InteropServices;
    using Arction.WPF.LightningChartUltimate;
    using SharpDX;
    using SharpDX.Direct3D9;

    using Color = System.Drawing.Color;
    using Image = System.Drawing.Image;
    using Rectangle = System.Drawing.Rectangle;
    using RectangleF = System.Drawing.RectangleF;

    /// <summary>
    /// Class that actually implements D3D accelerated graphics on LightningChartUltimate
    /// </summary>
    internal partial class JJ : SharpDX.Component
    {
        /// <summary>
        /// Add texture from Image object.
        /// </summary>
        /// <param name="image"> Image object containing image data. </param>
        /// <param name="opacityValueFromFillPlusColor"> Opacity value from Fill.Color property. </param>
        /// <param name="forceConversion"> Convert the image to 32bpp ARGB whatever its pixel format is. </param>
        /// <returns> Bitmap object for internal use. </returns>
        internal BB JH(Image image, byte opacityValueFromFillPlusColor, bool forceConversion)
        {
            // Creates a texture-backed BB from image. It returns null when image or TD is null,
            // when Direct3D reports an error, or when both memory attempts fail; the error cases
            // raise ak first when it has handlers. An opacity of 255 leaves the texture as loaded;
            // any other value is applied through LF.I after loading.
            if ((image != null) && (TD != null))
            {
                try
                {
                    BB bitmap = null;
                    // Images within DC by EC take the direct pixel-copy path. Larger images go
                    // through an encoded PNG stream that Texture.FromStream loads.
                    if ((image.Width <= DC) && (image.Height <= EC))
                    {
                        // The pixel-copy path reads through Bitmap members, so the image is used
                        // here as a Bitmap.
                        Bitmap sourceBitmap = image as Bitmap;
                        bool converted = false;
                        // A converted 32bpp ARGB copy is made when the caller forces it, or when
                        // the source is not 32bpp ARGB and a partial opacity will be applied. For
                        // example, a 24bpp image with opacity 128 is converted, while the same
                        // image with opacity 255 is locked as it is.
                        if (forceConversion ||
                            ((sourceBitmap.PixelFormat != PixelFormat.Format32bppArgb) &&
                             (opacityValueFromFillPlusColor < 255)))
                        {
                            // The converted copy belongs to this method and is disposed below once
                            // its pixels have been copied; the caller's image is never disposed
                            // here.
                            sourceBitmap = (Bitmap) ((Image) ChartTools.ConvertImageToFormat32bppArgb(sourceBitmap));
                            converted = true;
                        }

                        int width = image.Width;
                        int height = image.Height;

                        // load bitmap data to memory
                        BitmapData data = sourceBitmap.LockBits(new Rectangle(0, 0, width, height),
                            ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                        // The whole locked area is copied row by row including any row padding:
                        // size is stride times height. For example, 32bpp rows 100 pixels wide
                        // give a stride of at least 400 bytes, so 50 rows copy at least 20000
                        // bytes.
                        int stride = data.Stride;
                        int size = stride * height;
                        byte[] bytes = new byte[size];
                        Marshal.Copy(data.Scan0, bytes, 0, size);

                        // load texture from bitmapdata using special function that uses byte[] as source
                        bitmap = this.JH(bytes, width, height);

                        // unlock bitmap data
                        sourceBitmap.UnlockBits(data);

                        // if converted bitmap was created, free it
                        if (converted)
                        {
                            // Only the copy made above is freed, after UnlockBits so the lock is
                            // released on the bitmap first.
                            sourceBitmap.Dispose();
                        }

                        // set opacity
                        if ((bitmap != null) && (opacityValueFromFillPlusColor != 255))
                        {
                            // Opacity is applied to the created texture, not to the source pixels,
                            // so the caller's image keeps its alpha.
                            LF.I(bitmap.G, opacityValueFromFillPlusColor);
                        }
                    }
                    else
                    {
                        // create a new memory stream
                        MemoryStream stream = new MemoryStream();

                        // save the bitmap to the stream
                        image.Save(stream, ImageFormat.Png);
                        // The stream must be rewound after Save, otherwise FromStream would start
                        // reading at its end.
                        stream.Position = 0;

                        // convert stream to texture
                        bitmap = new BB(Texture.FromStream(TD, stream, -2, -2, 1, Usage.Dynamic, Format.Unknown,
                            Pool.Default, Filter.Point, Filter.None, 0));
                        bitmap.H = this;

                        // set opacity
                        if (opacityValueFromFillPlusColor != 255)
                        {
                            // Opacity is applied here on the stream path, and at the end of the
                            // branch above on the direct-copy path.
                            LF.I(bitmap.G, opacityValueFromFillPlusColor);
                        }

                        // add texture to collection
                        this.LH(bitmap);

                        // close stream
                        stream.Close();
                    }

                    // Both size branches reach this line, so the texture is added to the SharpDX
                    // Component's dispose list and is released with this component unless KH
                    // removes it earlier through RemoveAndDispose.
                    base.ToDispose(bitmap.G);
                    return bitmap;
                }
                catch (SharpDXException)
                {
                    // ak is raised only when it has handlers; the texture error is reported with
                    // this instance as sender and the current time.
                    if (ak != null)
                    {
                        ak(ErrorType.TextureCreateError, ChartTools.ErrorTypeToString(ErrorType.TextureCreateError), DK.B(61859), this, null, DateTime.Now);
                    }
                    // Any Direct3D failure while creating the texture ends in a null result rather
                    // than an exception.
                    return null;
                }
                catch (OutOfMemoryException)
                {
                    // The image saved get use around 3X RAM for the Graphics usage proccess, in the past has been throwing OutOfMemoryExceptions,
                    // so this is added to force a clean and give a second change to run
                    System.GC.Collect();

                    // After a forced collection, the image is encoded once more, as BMP this time,
                    // and the stream-load path is retried regardless of which branch ran out of
                    // memory.
                    try
                    {
                        // also an OutOfMemoryException could be due to image save(png)
                        // try another format save ad be lighter
                        MemoryStream stream = new MemoryStream();
                        // BMP stores pixels uncompressed, so the encoder does not need the working
                        // memory that PNG compression uses.
                        image.Save(stream, ImageFormat.Bmp);
                        stream.Position = 0;

                        // convert stream to texture
                        BB newBitmap =
                            new BB(Texture.FromStream(TD, stream, -2, -2, 1, Usage.Dynamic, Format.Unknown,
                                Pool.Default, Filter.Point, Filter.None, 0));
                        newBitmap.H = this;

                        // set opacity
                        if (opacityValueFromFillPlusColor != 255)
                        {
                            LF.I(newBitmap.G, opacityValueFromFillPlusColor);
                        }

                        // add texture to collection
                        this.LH(newBitmap);
                        // The retry returns from here and so does not reach the shared ToDispose
                        // step; LH above is the only registration this texture gets.
                        return newBitmap;
                    }
                    catch (OutOfMemoryException)
                    {
                        if (ak != null)
                        {
                            ak(ErrorType.MemoryAllocationError, ChartTools.ErrorTypeToString(ErrorType.MemoryAllocationError), DK.B(61976), this, null, DateTime.Now);
                        }

                        // Both attempts ran out of memory: ak is raised, if handled, with a
                        // memory-allocation error and the caller gets null.
                        return null;
                    }
                }
            }
            else
            {
                // Without an image or a device nothing can be created.
                return null;
            }
        }

        /// <summary>
        /// Removes a bitmap from EB and releases its texture; a null bitmap is ignored. Only the
        /// first matching list entry is removed, so a bitmap added twice stays listed once.
        /// </summary>
        internal void KH(BB bitmap)
        {
            if (bitmap != null)
            {
                // Two nested locks are taken, VD first and then ZE. Code that needs both should
                // take them in the same order, so that two threads never each hold one while
                // waiting for the other.
                lock (VD)
                {
                    lock (ZE)
                    {
                        int index = EB.IndexOf(bitmap);
                        if (0 <= index)
                        {
                            EB.RemoveAt(index);
                        }

                        // remove and dispose the texture
                        if (bitmap.G != null)
                        {
                            // RemoveAndDispose takes the texture off the component's dispose list,
                            // so it is not disposed a second time when the component itself is
                            // disposed.
                            base.RemoveAndDispose(ref bitmap.G);

                            // If the reference is still set and the texture still live afterwards,
                            // it is disposed and cleared directly so that bitmap.G never refers to
                            // a released texture.
                            if (bitmap.G != null)
                            {
                                if (bitmap.G.IsDisposed == false)
                                {
                                    // Remove had no effect
                                    bitmap.G.Dispose();
                                    bitmap.G = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a bitmap to EB under the same VD lock that KH uses. It does not check for
        /// duplicates.
        /// </summary>
        private void LH(BB bitmap)
        {
            lock (VD)
            {
                EB.Add(bitmap);
            }
        }

        /// <summary>
        /// Removes item from FB under XD, then calls B on it if it is not yet disposed; a null item
        /// is ignored.
        /// </summary>
        internal void MH(QD item)
        {
            if (item != null)
            {
                lock (XD)
                {
                    int index = FB.IndexOf(item);
                    if (0 <= index)
                    {
                        FB.RemoveAt(index);
                    }
                }

                // Here B runs after the XD lock is released, so other threads can change FB while
                // B runs.
                if (item.IsDisposed == false)
                {
                    item.B();
                }
            }
        }

        /// <summary>
        /// Adds item to FB under XD, with no null or duplicate check.
        /// </summary>
        internal void NH(QD item)
        {
            lock (XD)
            {
                FB.Add(item);
            }
        }

        /// <summary>
        /// Removes item from GB under WD and calls B on it if not yet disposed. Unlike MH, B runs
        /// while the lock is still held.
        /// </summary>
        internal void OH(PD item)
        {
            if (item != null)
            {
                lock (WD)
                {
                    int index = GB.IndexOf(item);
                    if (0 <= index)
                    {
                        GB.RemoveAt(index);
                    }

                    if (item.IsDisposed == false)
                    {
                        item.B();
                    }
                }
            }
        }

        /// <summary>
        /// Adds item to GB under WD, with no null or duplicate check.
        /// </summary>
        internal void PH(PD item)
        {
            lock (WD)
            {
                GB.Add(item);
            }
        }

        /// <summary>
        /// True when the texture cannot be used: null, or already disposed.
        /// </summary>
        internal bool QH(Texture texture)
        {
            return (texture == null) || (texture.IsDisposed);
        }

        internal bool QH(BB bitmap)
        {
            return (bitmap == null) || (bitmap.I);
        }

        // fill the mesh vertex and index buffers, with all of the
        // subsets in one attribute group
        internal Mesh RH(DJ meshData)
        {
            // Builds a managed mesh from the vertex array B and one of two index arrays. G is used
            // when present; otherwise H is used with 32-bit indices. Every three indices form one
            // face, so 36 indices give 12 faces.
            int faceCount = 0;
            MeshFlags flags = MeshFlags.None;
            // G takes priority, so when both arrays are set H is ignored and the mesh keeps 16-bit
            // indices.
            if (meshData.G != null)
            {
                faceCount = meshData.G.Length / 3;
            }
            else if (meshData.H != null)
            {
                faceCount = meshData.H.Length / 3;
                flags = flags | MeshFlags.Use32Bit;
            }

            // The vertex count comes from B, and the vertex layout is EE.H; it must match the type
            // of the elements in B or the written data will be misread.
            Mesh mesh = new Mesh(TD, faceCount, meshData.B.Length, MeshFlags.Managed | MeshFlags.WriteOnly | flags, global::A.EE.H);

            // setup vertex buffer
            using (DataStream dataStream = mesh.VertexBuffer.Lock(0, mesh.VertexBuffer.Description.SizeInBytes, F))
            {
                // The vertex buffer is filled in one WriteRange and unlocked before the using
                // block disposes the stream.
                dataStream.WriteRange(meshData.B);
                mesh.VertexBuffer.Unlock();
            }

            // setup index buffer
            using (DataStream dataStream = mesh.IndexBuffer.Lock(0,
                mesh.IndexBuffer.Description.Size, F))
            {
                if (meshData.G != null)
                {
                    // The index array that chose the face count above is the one written here, so
                    // the index buffer size and the face count agree.
                    dataStream.WriteRange(meshData.G, 0, meshData.G.Length);
                }
                else
                {
                    dataStream.WriteRange(meshData.H, 0, meshData.H.Length);
                }

                mesh.IndexBuffer.Unlock();
            }

            // setup attribute groups
            AttributeRange range = new AttributeRange();
            // One attribute range covers every face and vertex with id 0, so DrawSubset(0) in SH
            // and TH draws the whole mesh.
            range.AttribId = 0;
            range.FaceStart = 0;
            range.FaceCount = faceCount;
            range.VertexStart = 0;
            range.VertexCount = meshData.B.Length;

            // set the attribute table
            mesh.SetAttributeTable(ref range, 1);

            // The caller owns the returned mesh and is responsible for disposing it.
            return mesh;
        }

        // render the mesh
        internal void SH(Mesh mesh)
        {
            // Draws attribute subset 0, which RH makes cover the whole mesh; a null mesh draws
            // nothing.
            if (mesh != null)
            {
                mesh.DrawSubset(0);
            }
        }

        /// <summary> Draw mesh as wireframe. </summary>
        /// <param name="mesh"> Mesh to be drawn as wireframe. </param>
        [Description("Draw mesh as wireframe.")]
        internal void TH(Mesh mesh)
        {
            if (mesh != null)
            {
                // The mesh's own vertex layout is read so it can be set on the device before
                // drawing.
                VertexElement[] elements = mesh.GetDeclaration();

                // Fill mode is switched to wireframe for this draw only.
                TD.SetRenderState(RenderState.FillMode, FillMode.Wireframe);
                using (VertexDeclaration declaration = new VertexDeclaration(TD, elements))
                {
                    TD.VertexDeclaration = declaration;

                    // The temporary vertex declaration is disposed when the using block ends,
                    // after the draw has been issued.
                    mesh.DrawSubset(0);
                }

                // Fill mode is set back to Solid afterwards, whatever mode the device had before.
                TD.SetRenderState(RenderState.FillMode, FillMode.Solid);
            }
        }

        // Draw plain 2d texture.
        internal void UH(BB bitmap, int x, int y, int width, int height)
        {
            // Draws the bitmap unrotated into the screen rectangle x, y, width, height. It returns
            // without drawing if the bitmap, its texture or the device is missing.
            if (bitmap == null || bitmap.G == null || TD == null)
            {
                return;
            }

            TD.SetTexture(0, bitmap.G);
            int white = Color.White.ToArgb();
            // A triangle strip of four vertices yields two triangles: 0-1-2 and 1-2-3. That is why
            // the vertices below are stored top-left, top-right, bottom-left, bottom-right.
            int primitiveCount = 2; // number of triangles in the strip
            LE[] vertices = new LE[4];
            // A and B give the far texture coordinates, so only that fraction of the texture is
            // sampled. A value of 1 uses the full width or height.
            float u2 = bitmap.A;
            float v2 = bitmap.B;
            float u1 = 0f;
            float v1 = 0f;
            if (u2 != 1f)
            {
                // When the image fills only part of the texture, the start coordinate is moved in
                // slightly: with A = 0.75 and width 300, u1 = 0.75 / 301, about 0.0025.
                u1 = u2 / (width + 1);
            }

            if (v2 != 1f)
            {
                v1 = v2 / (height + 1);
            }

            // Positions are pretransformed screen coordinates (PositionRhw), so z 0 and rhw 1 pass
            // straight through without any transform.
            vertices[0] = new LE((float) x, (float) y, 0.0f, 1.0f, white, u1, v1); // top-left
            vertices[2] = new LE((float) x, (float) (y + height), 0.0f, 1.0f, white, u1, v2); // left-bottom

            vertices[1] = new LE((float) (x + width), (float) y, 0.0f, 1.0f, white, u2, v1); // top-right
            vertices[3] = new LE((float) (x + width), (float) (y + height), 0.0f, 1.0f, white, u2, v2); // bottom-right

            // initialize device for texture drawing
            TD.VertexFormat = VertexFormat.PositionRhw | VertexFormat.Diffuse | VertexFormat.Texture1;

            // draw the image
            TD.DrawUserPrimitives(PrimitiveType.TriangleStrip, primitiveCount, vertices);

            // Unassign texture from the device
            TD.SetTexture(0, null);
        }

        /// <summary>
        /// Draws the whole texture (0 to 1) into the rectangle, mirrored as requested; unlike the
        /// first overload it ignores A and B.
        /// </summary>
        internal void UH(BB bitmap, int x, int y, int width, int height, bool mirrorHorizontally, bool mirrorVertically)
        {
            if (bitmap == null || bitmap.G == null || TD == null)
            {
                return;
            }

            TD.SetTexture(0, bitmap.G);
            int white = Color.White.ToArgb();
            int primitiveCount = 2; // number of triangles in the strip
            LE[] vertices = new LE[4];

            float u1 = 0.0f;
            float u2 = 1f;
            float v1 = 0.0f;
            float v2 = 1f;

            // Swapping the start and end coordinates flips the image: with horizontal mirroring
            // the left vertices sample u = 1 and the right vertices u = 0.
            if (mirrorHorizontally)
            {
                float swap = u2;
                u2 = u1;
                u1 = swap;
            }

            if (mirrorVertically)
            {
                float swap = v1;
                v1 = v2;
                v2 = swap;
            }

            vertices[0] = new LE((float) x, (float) y, 0.0f, 1.0f, white, u1, v1); // top-left
            vertices[2] = new LE((float) x, (float) (y + height), 0.0f, 1.0f, white, u1, v2); // left-bottom

            vertices[1] = new LE((float) (x + width), (float) y, 0.0f, 1.0f, white, u2, v1); // top-right
            vertices[3] = new LE((float) (x + width), (float) (y + height), 0.0f, 1.0f, white, u2, v2); // bottom-right

            // initialize device for texture drawing
            TD.VertexFormat = VertexFormat.PositionRhw | VertexFormat.Diffuse | VertexFormat.Texture1;

            // draw the image
            TD.DrawUserPrimitives(PrimitiveType.TriangleStrip, primitiveCount, vertices);

            // Unassign texture from the device
            TD.SetTexture(0, null);
        }

        /// <summary>
        /// Draws a bitmap fill over an area of the given size placed at center, where anchor picks
        /// the point of the area that lands on center (0.5, 0.5 is the middle). The angle is in
        /// degrees and is negated when converted to radians, so 90 becomes -π/2. Color is used as
        /// the vertex colour, and inset shrinks the quad in the centre layout. A null bitmap or
        /// device draws nothing.
        /// </summary>
        internal void VH(PointFloat anchor, PointFloat center, SizeFloat size, BB bitmap, BitmapFillLayout layout, int bitmapWidth, int bitmapHeight, Color color,
            double angle, float inset)
        {
            if (bitmap == null || TD == null)
            {
                return;
            }

            // Alpha blending is switched on so the texture's alpha and the colour's alpha blend
            // with what is already drawn.
            this.J.XAB = true;
            TD.SetRenderState(RenderState.AlphaBlendEnable, true);

            // object size
            float width = size.Width;
            float height = size.Height;

            // rotation angle in radians
            float angleRad = -(float) (Math.PI / 180 * angle);

            // point around the coordinates are calculated
            Vector2 origin = new Vector2(center.X, center.Y);

            // set texture
            TD.SetTexture(0, bitmap.G);

            // initialize device for normal texture drawing
            TD.VertexFormat = VertexFormat.PositionRhw | VertexFormat.Diffuse | VertexFormat.Texture1;
            LE[] vertices = null;

            // A tile's size is the image size in pixels given by the caller, which can differ from
            // the texture's own size.
            float tileWidth = bitmapWidth;
            float tileHeight = bitmapHeight;

            // draw bitmap
            int primitiveCount = 0;
            int argb = color.ToArgb();
            // A negative inset would push the corners outward, so it is clamped to 0 and can only
            // shrink the drawn quad.
            if (inset < 0)
            {
                // do not allow to grow bigger
                inset = 0;
            }

            // A layout value other than the three handled cases draws nothing but still reaches
            // the state restore below.
            switch (layout)
            {
                case BitmapFillLayout.Center:
                {
                    // In the centre layout the image is drawn at most at its own size and never
                    // scaled up; a smaller area crops it.
                    float drawWidth = System.Math.Min(tileWidth, width);
                    float drawHeight = System.Math.Min(tileHeight, height);

                    // draw only one quad
                    int cornerCount = 4;
                    // Corners are built around the anchor before rotation. With anchor 0.5,
                    // drawWidth 100 and inset 5, x runs from -45 to 45.
                    Vector2[] corners = new Vector2[cornerCount];

                    // corners relative to the origin
                    corners[0].X = -anchor.X * drawWidth + inset;
                    corners[0].Y = -anchor.Y * drawHeight + inset;

                    corners[1].X = (1 - anchor.X) * drawWidth - inset;
                    corners[1].Y = -anchor.Y * drawHeight + inset;

                    corners[2].X = (1 - anchor.X) * drawWidth - inset;
                    corners[2].Y = (1 - anchor.Y) * drawHeight - inset;

                    corners[3].X = -anchor.X * drawWidth + inset;
                    corners[3].Y = (1 - anchor.Y) * drawHeight - inset;

                    // Rotating first and then translating turns the quad about center and moves it
                    // into place.
                    Matrix transform = Matrix.RotationZ(angleRad) * Matrix.Translation(origin.X, origin.Y, 0);
                    corners = Vector2.TransformCoordinate(corners, ref transform);
                    float u1 = 0;
                    float u2 = bitmap.A;
                    float v1 = 0;
                    float v2 = bitmap.B;
                    // When CC is false and the image covers only part of the texture, the start
                    // coordinates are moved in the same way as in UH.
                    if (this.CC == false)
                    {
                        if (u2 != 1f)
                        {
                            u1 = u2 / (bitmapWidth + 1);
                        }

                        if (v2 != 1f)
                        {
                            v1 = v2 / (bitmapHeight + 1);
                        }
                    }

                    // A narrower area shows the middle of the image. With A = 1, a 200-pixel tile
                    // and width 100, u1 = 0.25 and u2 = 0.75. This replaces the u1 set above.
                    if (width < tileWidth)
                    {
                        u1 = bitmap.A * (tileWidth - width) / (2 * tileWidth);
                        u2 = bitmap.A - u1;
                    }

                    if (height < tileHeight)
                    {
                        v1 = bitmap.B * (tileHeight - height) / (2 * tileHeight);
                        v2 = bitmap.B - v1;
                    }

                    primitiveCount = 2;
                    vertices = new LE[4];
                    // The vertices are written in strip order: the top-left, top-right,
                    // bottom-left and bottom-right corners go into slots 0, 1, 2 and 3.
                    vertices[0] = new LE(corners[0].X, corners[0].Y, 0.0f, 1.0f, argb, u1, v1); // top-left
                    vertices[2] = new LE(corners[3].X, corners[3].Y, 0.0f, 1.0f, argb, u1, v2); // left-bottom

                    vertices[1] = new LE(corners[1].X, corners[1].Y, 0.0f, 1.0f, argb, u2, v1); // top-right

                    vertices[3] = new LE(corners[2].X, corners[2].Y, 0.0f, 1.0f, argb, u2, v2); // bottom-right

                    // draw bitmap
                    this.TD.DrawUserPrimitives(PrimitiveType.TriangleStrip, primitiveCount, vertices);
                }

                    break;

                case BitmapFillLayout.Stretch:
                {
                    // draw in on quad

                    int cornerCount = 4;
                    // The stretch layout maps the whole image to the full area and does not use
                    // the inset.
                    Vector2[] corners = new Vector2[cornerCount];

                    // corners relative to the origin
                    corners[0].X = -anchor.X * width;
                    corners[0].Y = -anchor.Y * height;

                    corners[1].X = (1 - anchor.X) * width;
                    corners[1].Y = -anchor.Y * height;

                    corners[2].X = (1 - anchor.X) * width;
                    corners[2].Y = (1 - anchor.Y) * height;

                    corners[3].X = -anchor.X * width;
                    corners[3].Y = (1 - anchor.Y) * height;

                    float u1 = 0;
                    float v1 = 0;
                    float u2 = bitmap.A;
                    float v2 = bitmap.B;

                    // Wrap is used as the restore value unless UD is set, in which case the
                    // device's current address modes are read and kept.
                    TextureAddress addressU = TextureAddress.Wrap;
                    TextureAddress addressV = TextureAddress.Wrap;
                    bool addressModeChanged = false;
                    if (this.UD)
                    {
                        addressU = (TextureAddress) TD.GetSamplerState(0, SamplerState.AddressU);
                        addressV = (TextureAddress) TD.GetSamplerState(0, SamplerState.AddressV);
                    }

                    // The shortcut below applies only without rotation, when the relative corners
                    // reach beyond -ED and -FD on the low side and beyond 2·ED and 2·FD on the
                    // high side. In that case the quad is replaced by the rectangle from (HD, ID)
                    // to (ED - JD, FD - KD), and the texture coordinates are cut down to match.
                    float left, top;

                    // check if the shape completely covers series and do optimizations
                    if (angleRad == 0 && corners[0].X < -ED && (ED * 2) < corners[2].X && corners[0].Y < -FD && (FD * 2) < corners[2].Y)
                    {
                        // complete fill
                        left = center.X - width / 2f;
                        // The area's left and top edges are taken as center minus half the size,
                        // which matches the anchor only when it is 0.5.
                        top = center.Y - height / 2f;

                        // update the vertices
                        corners[0].X = HD;
                        corners[0].Y = ID;

                        corners[1].X = (ED - JD);
                        corners[1].Y = ID;

                        corners[2].X = (ED - JD);
                        corners[2].Y = (FD - KD);

                        corners[3].X = HD;
                        corners[3].Y = (FD - KD);

                        // update the u and v
                        u1 = (HD - left) / width;
                        // Each start coordinate is the fraction of the stretched image that lies
                        // before the new edge: with left -500, width 2000 and HD 10, u1 = 510 /
                        // 2000 = 0.255.
                        v1 = (ID - top) / height;

                        // The end coordinate adds the new rectangle's share of the area: a
                        // rectangle 1000 wide in a 2000-wide area spans 0.5 in u.
                        u2 = u1 + ((ED - (HD + JD)) / width);
                        v2 = v1 + ((FD - (ID + KD)) / height);

                        // don't rotate ( no need because we cover full series)
                        origin = new Vector2(0, 0);

                        // temporarily set address wrap mode to clamp to make sure filling does not look blurry
                        TD.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Clamp);
                        // Clamp stops the sampler at the texture edges from blending in texels
                        // from the opposite side, which Wrap would do for a partial range.
                        TD.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Clamp);
                        addressModeChanged = true;
                    }

                    // rotate about the center
                    Matrix transform = Matrix.RotationZ(angleRad) * Matrix.Translation(origin.X, origin.Y, 0);
                    // In the shortcut the origin is (0, 0) and the angle is zero, so the transform
                    // leaves the absolute corners unchanged.
                    corners = Vector2.TransformCoordinate(corners, ref transform);

                    primitiveCount = 2;
                    vertices = new LE[4];
                    vertices[0] = new LE(corners[0].X, corners[0].Y, 0.0f, 1.0f, argb, u1, v1); // top-left
                    vertices[2] = new LE(corners[3].X, corners[3].Y, 0.0f, 1.0f, argb, u1, v2); // left-bottom

                    vertices[1] = new LE(corners[1].X, corners[1].Y, 0.0f, 1.0f, argb, u2, v1); // top-right

                    vertices[3] = new LE(corners[2].X, corners[2].Y, 0.0f, 1.0f, argb, u2, v2); // bottom-right

                    // draw bitmap
                    TD.DrawUserPrimitives(PrimitiveType.TriangleStrip, primitiveCount, vertices);

                    // Address modes are restored only when the shortcut changed them.
                    if (addressModeChanged)
                    {
                        // restore address mode
                        TD.SetSamplerState(0, SamplerState.AddressU, addressU);
                        TD.SetSamplerState(0, SamplerState.AddressV, addressV);
                    }
                }

                    break;

                case BitmapFillLayout.Tile:
                {
                    // The tile counts round up so the grid always covers the area: width 250 with
                    // 100-pixel tiles gives 3 columns. A zero image size counts as a single tile.
                    int columns = 1;
                    if (bitmapWidth > 0)
                    {
                        columns = (int) (Math.Ceiling((double) width / bitmapWidth));
                    }

                    int rows = 1;
                    if (bitmapHeight > 0)
                    {
                        rows = (int) (Math.Ceiling((double) height / bitmapHeight));
                    }

                    // A zero width or height gives 0 columns or rows and so 0 primitives; the
                    // texture is unbound and the method returns, skipping the vertex-declaration
                    // restore at the end.
                    primitiveCount = rows * columns * 2;
                    int tileCount = columns * rows;
                    Vector2[] corners = new Vector2[4 * tileCount];
                    int cornerIndex = 0;

                    // setup vertices
                    if (primitiveCount < 1)
                    {
                        TD.SetTexture(0, null);
                        return; // nothing to draw
                    }

                    // calculate offset
                    float offsetX = -anchor.X * width + 0.5f;
                    // The grid's top-left corner relative to center comes from the anchor, plus
                    // half a pixel.
                    float offsetY = -anchor.Y * height + 0.5f;

                    TextureAddress addressU = TextureAddress.Wrap;
                    TextureAddress addressV = TextureAddress.Wrap;

                    // As in the stretch layout, the current address modes are saved only when UD
                    // is set.
                    if (this.UD)
                    {
                        addressU = (TextureAddress) TD.GetSamplerState(0, SamplerState.AddressU);
                        addressV = (TextureAddress) TD.GetSamplerState(0, SamplerState.AddressV);
                    }

                    // A rotated grid cannot be drawn as one axis-aligned clipped quad, so each
                    // tile becomes two triangles of its own in one triangle list.
                    if (angle != 0)
                    {
                        // arrange the data to two triangles for each rectangle! which is slower... :(
                        vertices = new LE[primitiveCount * 3];
                        // Six vertices per tile: the list was sized as primitiveCount × 3, that is
                        // rows × columns × 2 × 3.
                        int vertexIndex = 0;

                        float u1 = 0f;
                        float u2 = bitmap.A;
                        float v1 = 0f;
                        float v2 = bitmap.B;
                        // u1 and v1 are set once and shared by all tiles; only u2 and v2 change
                        // from tile to tile.
                        if (this.CC == false)
                        {
                            if (u2 != 1f)
                            {
                                u1 = u2 / (bitmapWidth + 1);
                            }

                            if (v2 != 1f)
                            {
                                v1 = v2 / (bitmapHeight + 1);
                            }
                        }

                        // Corners are stored column by column, four per tile, and the second loop
                        // reads them back in the same order.
                        for (int column = 0; column < columns; column++)
                        {
                            for (int row = 0; row < rows; row++)
                            {
                                float left = offsetX + tileWidth * column;
                                float top = offsetY + tileHeight * row;
                                float right;
                                // The last column stops at the area's edge and samples only that
                                // fraction of the image. With width 250 and 100-pixel tiles it
                                // covers 50 pixels, so u2 = A × 0.5.
                                if (column == (columns - 1))
                                {
                                    // last column, chop off the end
                                    right = offsetX + width;
                                    u2 = bitmap.A * (right - left) / tileWidth;
                                }
                                else
                                {
                                    right = left + tileWidth;
                                    u2 = bitmap.A;
                                }

                                float bottom;
                                if (row == (rows - 1))
                                {
                                    //last row, chop of the end
                                    bottom = offsetY + height;
                                    v2 = bitmap.B * (bottom - top) / tileHeight;
                                }
                                else
                                {
                                    bottom = top + tileHeight;
                                    v2 = bitmap.B;
                                }

                                // Corner positions are cut to whole pixels before rotation.
                                corners[cornerIndex].X = (int) left;
                                corners[cornerIndex++].Y = (int) top;
                                corners[cornerIndex].X = (int) right;
                                corners[cornerIndex++].Y = (int) top;
                                corners[cornerIndex].X = (int) right;
                                corners[cornerIndex++].Y = (int) bottom;
                                corners[cornerIndex].X = (int) left;
                                corners[cornerIndex++].Y = (int) bottom;

                                // Positions are filled in with -1 for now and replaced after the
                                // corners are transformed. The texture coordinates follow the
                                // triangle pattern top-left, top-right, bottom-left, then
                                // bottom-left, top-right, bottom-right.
                                vertices[vertexIndex++] = new LE(-1f, -1f, 0f, 1f, argb, u1, v1);
                                vertices[vertexIndex++] = new LE(-1f, -1f, 0f, 1f, argb, u2, v1);
                                vertices[vertexIndex++] = new LE(-1f, -1f, 0.0f, 1.0f, argb, u1, v2);
                                vertices[vertexIndex++] = new LE(-1f, -1f, 0.0f, 1.0f, argb, u1, v2);
                                vertices[vertexIndex++] = new LE(-1f, -1f, 0.0f, 1.0f, argb, u2, v1);
                                vertices[vertexIndex++] = new LE(-1f, -1f, 0.0f, 1.0f, argb, u2, v2);
                            }
                        }

                        // The whole grid is rotated about center in one call.
                        Matrix transform = Matrix.RotationZ(angleRad) * Matrix.Translation(origin.X, origin.Y, 0);
                        corners = Vector2.TransformCoordinate(corners, ref transform);

                        vertexIndex = 0;
                        for (int tile = 0; tile < tileCount; tile++)
                        {
                            // Each tile's triangles take corners 0, 1, 3 and 3, 1, 2, which
                            // matches the texture coordinates written in the first loop.
                            vertices[vertexIndex].B = corners[tile * 4].X;
                            vertices[vertexIndex++].C = corners[tile * 4].Y;
                            vertices[vertexIndex].B = corners[tile * 4 + 1].X;
                            vertices[vertexIndex++].C = corners[tile * 4 + 1].Y;
                            vertices[vertexIndex].B = corners[tile * 4 + 3].X;
                            vertices[vertexIndex++].C = corners[tile * 4 + 3].Y;
                            vertices[vertexIndex].B = corners[tile * 4 + 3].X;
                            vertices[vertexIndex++].C = corners[tile * 4 + 3].Y;
                            vertices[vertexIndex].B = corners[tile * 4 + 1].X;
                            vertices[vertexIndex++].C = corners[tile * 4 + 1].Y;
                            vertices[vertexIndex].B = corners[tile * 4 + 2].X;
                            vertices[vertexIndex++].C = corners[tile * 4 + 2].Y;
                        }

                        // draw bitmap
                        TD.DrawUserPrimitives(PrimitiveType.TriangleList, vertices.Length / 3, vertices);
                    }
                    else
                    {
                        // tile the image
                        RectangleF oldClip = this.TG();
                        // Without rotation the grid is drawn whole and trimmed by a clip set to
                        // the area, starting one pixel further up and to the left; any existing
                        // clip narrows it.
                        RectangleF clip = new RectangleF((int) (offsetX + center.X - 1),
                            (int) (offsetY + center.Y - 1), (float) ((int) size.Width), (float) ((int) size.Height));
                        // An empty saved clip means no clip is in force, so the area clip is used
                        // alone.
                        if (oldClip != RectangleF.Empty)
                        {
                            clip.Intersect(oldClip);
                        }

                        // If the area and the existing clip do not overlap, nothing is drawn and
                        // the clip is left as it was.
                        if (clip != RectangleF.Empty)
                        {
                            this.SG(clip);

                            // When T is set, the whole grid is one quad whose texture coordinates
                            // run past 1. Wrap addressing then repeats the image, so everything is
                            // drawn in a single call.
                            if (this.T)
                            {
                                vertices = new LE[6];
                                float left = (int) (offsetX + center.X);
                                float top = (int) (offsetY + center.Y);
                                float right = (left + columns * bitmapWidth) - 0.5f;
                                float bottom = (top + rows * bitmapHeight) - 0.5f;

                                // With 3 columns, u runs from 0 to 3 and the image repeats three
                                // times. The quad reaches columns × image width, and the clip
                                // trims the overhang.
                                float uMax = columns;
                                float vMax = rows;
                                // An area smaller than a single image samples only the part that
                                // fits, and the quad is shrunk to the area's own size.
                                if (size.Width < bitmapWidth)
                                {
                                    uMax = size.Width / bitmapWidth;
                                    right = left + size.Width;
                                }

                                if (size.Height < bitmapHeight)
                                {
                                    vMax = size.Height / bitmapHeight;
                                    bottom = top + size.Height;
                                }

                                vertices[0].B = left;
                                vertices[0].C = top;
                                vertices[0].I = 0f;
                                vertices[0].J = 0f;
                                vertices[0].H = argb;

                                vertices[1].B = right;
                                vertices[1].C = top;
                                vertices[1].I = uMax;
                                vertices[1].J = 0f;
                                vertices[1].H = argb;

                                vertices[2].B = right;
                                vertices[2].C = bottom;
                                vertices[2].I = uMax;
                                vertices[2].J = vMax;
                                vertices[2].H = argb;

                                vertices[3].B = left;
                                vertices[3].C = top;
                                vertices[3].I = 0f;
                                vertices[3].J = 0f;
                                vertices[3].H = argb;

                                vertices[4].B = right;
                                vertices[4].C = bottom;
                                vertices[4].I = uMax;
                                vertices[4].J = vMax;
                                vertices[4].H = argb;

                                vertices[5].B = left;
                                vertices[5].C = bottom;
                                vertices[5].I = 0f;
                                vertices[5].J = vMax;
                                vertices[5].H = argb;

                                // Wrap is required for coordinates past 1 to repeat the image. It
                                // stays set unless UD is set and the restore below runs.
                                TD.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Wrap);
                                TD.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Wrap);

                                TD.DrawUserPrimitives(PrimitiveType.TriangleList, vertices.Length / 3, vertices);
                            }
                            else
                            {
                                // do not have to apply offset workaround
                                float startX = (int) (offsetX + center.X) - 0.5f;
                                float startY = (int) (offsetY + center.Y) - 0.5f;
                                // Otherwise each tile is drawn as a separate two-triangle strip at
                                // whole-pixel positions shifted by half a pixel.
                                primitiveCount = 2;

                                // Draw a rectangle

                                columns = (int) (Math.Ceiling((double) width / bitmapWidth));
                                // The counts are recomputed without the zero-size guard used
                                // above, so both image dimensions are assumed to be non-zero here.
                                rows = (int) (Math.Ceiling((double) height / bitmapHeight));
                                vertices = new LE[4];
                                // Colour and the two constant fields are written once, since every
                                // tile reuses the same four vertices.
                                for (int k = 0; k < 4; k++)
                                {
                                    vertices[k].H = argb;
                                    vertices[k].G = 1;
                                    vertices[k].F = 0;
                                }

                                float uMax = 1;
                                float vMax = 1;
                                // When CC is set, WH limits the texture coordinates to the part of
                                // a power-of-two texture that the image occupies.
                                if (CC)
                                {
                                    WH(bitmapWidth, bitmapHeight, out uMax, out vMax);
                                }

                                vertices[0].I = 0;
                                vertices[0].J = 0;
                                vertices[1].I = uMax;
                                vertices[1].J = 0;
                                vertices[2].I = 0;
                                vertices[2].J = vMax;
                                vertices[3].I = uMax;
                                vertices[3].J = vMax;

                                // Tiles begin at the grid's top-left corner and step by whole
                                // image sizes; tiles past the area's edge are cut off by the clip.
                                float left = startX;
                                for (int column = 0; column < columns; column++)
                                {
                                    float right = left + bitmapWidth;

                                    vertices[0].B = left;
                                    vertices[1].B = right;
                                    vertices[2].B = left;
                                    vertices[3].B = right;

                                    float top = startY;
                                    for (int row = 0; row < rows; row++)
                                    {
                                        float bottom = top + bitmapHeight;

                                        vertices[0].C = top;
                                        vertices[1].C = top;
                                        vertices[2].C = bottom;
                                        vertices[3].C = bottom;

                                        // draw a subrectangle
                                        TD.DrawUserPrimitives(PrimitiveType.TriangleStrip, primitiveCount, vertices);

                                        top += bitmapHeight;
                                    }

                                    left += bitmapWidth;
                                }
                            }

                            // The clip that was active before the tiles is put back.
                            this.SG(oldClip);
                        }
                    }

                    // Address modes are restored from the saved values only when UD is set.
                    if (this.UD)
                    {
                        // restore address mode
                        TD.SetSamplerState(0, SamplerState.AddressU, addressU);
                        TD.SetSamplerState(0, SamplerState.AddressV, addressV);
                    }
                }

                    break;
            }

            // restore stream sources
            TD.VertexDeclaration = this.KC;

            // Unassign texture from the device
            TD.SetTexture(0, null);
        }

        /// <summary>
        /// Gives the texture-coordinate limits for an image stored in a power-of-two texture. Each
        /// dimension is rounded up to the next power of two, for example 300 to 512, giving uMax =
        /// 300 / 512, about 0.586.
        /// </summary>
        internal static void WH(int width, int height, out float uMax, out float vMax)
        {
            uMax = 1.0f;
            vMax = 1.0f;

            int textureWidth = (int) (System.Math.Pow(2, (int) System.Math.Ceiling(System.Math.Log(width, 2))));
            int textureHeight = (int) (System.Math.Pow(2, (int) System.Math.Ceiling(System.Math.Log(height, 2))));
            // If either side was rounded up, both ratios are computed; a side that is already a
            // power of two still comes out as exactly 1.
            if ((textureWidth != width) || (textureHeight != height))
            {
                uMax = (float) width / (float) textureWidth;
                vMax = (float) height / (float) textureHeight;
            }
        }

        /// <summary>
        /// Fills the rectangle area, anchored at its middle, by calling the main VH overload. For
        /// tiling, an area that reaches far past bounds is first trimmed by whole tiles.
        /// </summary>
        internal void VH(Rectangle bounds, RectangleF area, BB bitmap, BitmapFillLayout layout, int bitmapWidth, int bitmapHeight, Color color,
            double angle, float inset)
        {
            // The anchor is the middle, so the drawn area sits exactly on area and its tile grid
            // starts at the area's left and top edges.
            PointFloat anchor = new PointFloat(0.5f, 0.5f);
            PointFloat center = new PointFloat(area.X + area.Width / 2f, area.Y + area.Height / 2f);
            SizeFloat size = new SizeFloat(area.Width, area.Height);

            // adjust bitmap to match rectangle X and Y
            if (layout == BitmapFillLayout.Tile)
            {
                // Trimming happens only when the area starts more than one tile before 0, or ends
                // more than one tile past the bottom-right of bounds.
                if ((area.Left < -bitmapWidth) || (area.Top < -bitmapHeight) || (bounds.Right < area.Right - bitmapWidth) || (bounds.Bottom < area.Bottom - bitmapHeight))
                {
                    float left = area.Left;
                    float top = area.Top;
                    float right = area.Right;
                    float bottom = area.Bottom;

                    if (left < (bounds.Left - bitmapWidth))
                    {
                        // Moving the left edge by a whole number of tiles keeps the pattern in the
                        // same phase. Area left -1050, bounds left 0 and 100-pixel tiles move it
                        // by 1000 to -50.
                        left += bitmapWidth * ((int) ((bounds.Left - left) / bitmapWidth));
                    }

                    if (top < (bounds.Top - bitmapHeight))
                    {
                        top += bitmapHeight * ((int) ((bounds.Top - top) / bitmapHeight));
                    }

                    if (bounds.Right < right + bitmapWidth)
                    {
                        // The right edge is pulled in by whole tiles to stay within one tile of
                        // bounds: right 1250 against bounds right 800 becomes 850.
                        right -= bitmapWidth * ((int) ((right - bounds.Right) / bitmapWidth));
                    }

                    if (bounds.Bottom < bottom + bitmapHeight)
                    {
                        bottom -= bitmapHeight * ((int) ((bottom - bounds.Bottom) / bitmapHeight));
                    }

                    // Center and size are rebuilt from the trimmed edges, so the grid still starts
                    // at the trimmed left and top edges.
                    center = new PointFloat(left + (right - left) / 2f, top + (bottom - top) / 2f);
                    size = new SizeFloat(right - left, bottom - top);
                }
            }

            this.VH(anchor, center, size, bitmap, layout, bitmapWidth, bitmapHeight, color, angle, inset);
        }

        /// <summary>
        /// Passes each rectangle, with the fill at the same index, to YH, then restores the clip
        /// that was active before the loop. fills must have at least as many entries as rectangles.
        /// </summary>
        internal void XH(List<RectangleF> rectangles, List<Fill> fills, float size, Color color, int value, bool flag, Rectangle bounds)
        {
            RectangleF oldClip = this.TG();
            for (int index = 0; index < rectangles.Count; ++index)
            {
                Fill fill = fills[index];
                RectangleF rectangleF = rectangles[index];
                // color and bounds are passed by reference, so any change YH makes to them carries
                // over to the next rectangle.
                this.YH(size, ref color, ref bounds, fill, ref rectangleF);
            }

            // Restoring the saved clip means clip changes made during the loop do not outlast this
            // call.
            this.SG(oldClip);
        }
    }
}
