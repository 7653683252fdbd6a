using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel.Composition;
using Arction;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.Mathematics.Interop;
using Font = SharpDX.Direct3D9.Font;
using ResultCode = SharpDX.Direct3D9.ResultCode;
using PRIMITIVETYPE = SharpDX.Direct3D9.PrimitiveType;
using PFontStyle = System.Drawing.FontStyle;
using RectangleRD = Arction.RenderingDefinitions.RectangleRD;
using PRectangle = System.Drawing.Rectangle;
using System.Windows.Forms;
using TextureFilter = SharpDX.Direct3D9.TextureFilter;
using DeviceType = SharpDX.Direct3D9.DeviceType;




namespace Arction.RenderingEngine9
{
    public partial class RenderingEngine9 : RenderingEngineBase
    {
        /// <summary>
        ///				STANDARD DEVICE STUFF
        /// </summary>
        public override EnumEndDrawingFrameResult EndDrawingFrame(bool skipPresent, bool errorState = false)
        {
            if (swukp != null)
            {
                if (!m_bIsWPFControl)
                {
                    if (m_bUseAuxSurface)
                    {
                        //Device.EndScene() fails when we use texture-surface as rendersurface, so in that case we have to copy the texture surface to rendersurface.
                        using (Surface driverSideBuffer = swukp.GetBackBuffer(0, 0 /*back-buffer#*/))
                        {
                            // With an auxiliary surface, the scene is rendered off-screen and
                            // copied into back buffer 0 before EndScene. Without this copy,
                            // Present would show a back buffer that never received the frame.
                            swukp.StretchRectangle(swukj, driverSideBuffer, TextureFilter.None);
                        }
                    }
                    else if (m_bUseSaveSurface)
                    {
                        //Device.EndScene() fails when we use texture-surface as rendersurface, so in that case we have to copy the texture surface to rendersurface.
                        using (Surface driverSideBuffer = swukp.GetBackBuffer(0, 0 /*back-buffer#*/))
                        {
                            //Copy from save-surface to back-buffer!
                            swukp.StretchRectangle(swukl, driverSideBuffer, TextureFilter.None);
                        }
                    }
                }

                // The result starts as success, so any EndScene exception is turned into a result
                // code and goes through the same branches as a normal return.
                Result resultEnd = new Result((int)ResultCode.Success);
                try
                {
                    swukp.EndScene();
                }
                catch (SharpDXException ex)
                {
                    resultEnd = ex.ResultCode;
                }
                // The frame counter is incremented even when EndScene fails.
                m_uiFrameCount++;
                //Handle result in the case of EndScene()...
                if (resultEnd == ResultCode.DeviceNotReset)
                {
                    return EnumEndDrawingFrameResult.DeviceNotReset;
                }
                else if (resultEnd == ResultCode.DeviceLost)
                {
                    return EnumEndDrawingFrameResult.DeviceLost;
                }
                else if (resultEnd != ResultCode.Success)
                {
                    return EnumEndDrawingFrameResult.Error;
                }
                else
                {
                    // Present runs only when EndScene succeeded. When skipPresent or errorState is
                    // set, the frame is ended but not shown, and Success is still returned.
                    try
                    {
                        Result resultPresent = new Result((int)ResultCode.Success);
                        try
                        {
                            //PRESENT!
                            if (!skipPresent && !errorState)
                                swukp.Present();
                        }
                        catch (SharpDXException ex)
                        {
                            resultPresent = ex.ResultCode;
                        }

                        //remove added surface after present
                        if (m_bIsWPFControl && swull != null && !swull.IsDisposed)
                        {
                            swull.Dispose();
                        }

                        //Handle results in the case of PRESENT...
                        if (resultPresent == ResultCode.DeviceNotReset)
                        {
                            return EnumEndDrawingFrameResult.DeviceNotReset;
                        }
                        else if (resultPresent == ResultCode.DeviceLost)
                        {
                            return EnumEndDrawingFrameResult.DeviceLost;
                        }
                        else if (resultPresent == ResultCode.PresentOccluded)
                        {
                            return EnumEndDrawingFrameResult.PresentOccluded;
                        }
                        else if (resultPresent == ResultCode.PresentModeChanged)
                        {
                            return EnumEndDrawingFrameResult.PresentModeChanged;
                        }
                        else if (resultPresent != ResultCode.Success)
                        {
                            return EnumEndDrawingFrameResult.Error;
                        }
                        else
                        {
                            return EnumEndDrawingFrameResult.Success;
                        }
                    }
                    catch (Exception er)
                    {
                        // An invalid-pointer failure is reported directly, without querying the
                        // device state.
                        if (er is SharpDXException && (er as SharpDXException).ResultCode == Result.InvalidPointer)
                            return EnumEndDrawingFrameResult.InvalidPointer;

                        // GetDeviceState here always returns -1. That value is neither lost nor
                        // not-reset and counts as a failure, so this path shows the message box
                        // and then falls through to DriverInternalError.
                        Result result = GetDeviceState();
                        if (result == ResultCode.DeviceNotReset)
                        {
                            return EnumEndDrawingFrameResult.DeviceNotReset;
                        }
                        else if (result == ResultCode.DeviceLost)
                        {
                            EmitEngineMessage(MessageSeverity.Critical, EngineMessageType.DeviceLost, EngineMessageType.DeviceLost.ToString<EngineMessageType>(), "Please try reinitialization of RenderingEngine9", this, this, DateTime.Now);
                            return EnumEndDrawingFrameResult.DeviceLost;
                        }
                        else
                        {
                            // if the device is bad (undefined), we don't know which action to perform.
                            if(result.Failure)
                                MessageBox.Show("Device state on Present() error: " + result + "\nCode:" + result.Code);
                        }
                    }
                }
            }
            // This is reached when there is no device or when the exception handler did not return
            // a specific state.
            return EnumEndDrawingFrameResult.DriverInternalError;
        }

        /// <summary>
        /// This always returns the failure code -1, whatever the real device state is.
        /// </summary>
        public override Result GetDeviceState()
        {
            //Stub, not implemented
            return new Result(-1);
        }

        /// <summary>
        /// Gets the size of the rectangle that encloses the given text, when drawn using the given font.
        /// </summary>
        /// <param name="text">The string to measure.</param>
        /// <param name="font">The detailed definition of the string's font.</param>
        /// <returns>Rectangle of the given size that opposes the string, when drawn using the given font. Returns <seealso cref="RectangleRD.Empty"/>, if the results of this operation cannot be shown. For example, the abstract rendering application might not provide means to show this information to the end user graphically.</returns>
        /// <remarks>Implementing support for string metrics is optional. However, by implementing this you may gain:
        /// <list type="">
        /// <item>automatic scrolling in <seealso cref="CustomTickers"/></item>
        /// <item>option 'use small size when text does not fit' in <seealso cref="AxisTicker.NumberFormatting"/></item>
        /// <item>automatic index optimization in <seealso cref="TickerColumn"/></item>
        /// </list></remarks>
        public override RectangleRD MeasureStringTight(string text, SharedFont font)
        {
            // A missing device, missing font or empty text gives an empty rectangle rather than an
            // exception.
            if (swukp == null || font == null || text == null || text.Length == 0)
                return RectangleRD.Empty;

            if (m_fontsQuality == FontsRenderingQuality.HighWindows)
            {
                // The GDI Graphics object is created once from the parent window and kept for
                // later measurements.
                if (swukw == null)
                    swukw = System.Drawing.Graphics.FromHwnd(m_parentHandle);

                var sz = swukw.MeasureString(text, font.ToPlatFont());
                // One pixel is added to each GDI dimension. Here the size stays fractional, while
                // MeasureString truncates to whole pixels.
                return new RectangleRD(0, 0, sz.Width + 1, sz.Height + 1);
            }

            var fnt = (Font)GetFont(font);
            var rc = new RawRectangle();
            if (fnt != null)
            {
                // Font measuring needs the sprite between Begin and End. End must follow, or the
                // sprite stays in its begun state.
                swuig.Begin(SpriteFlags.AlphaBlend);
                rc = fnt.MeasureText(swuig, text, FontDrawFlags.NoClip);
                // The height is cut to 70% of the measured bottom to drop the space below the
                // glyphs. For example, a bottom of 20 becomes 14.
                rc.Bottom = (int)(rc.Bottom * 0.7);
                swuig.End();
            }
            // If the font lookup failed, rc stays zero and the result is an empty-sized rectangle.
            return new RectangleRD(0, 0, rc.Right - rc.Left, rc.Bottom - rc.Top);
        }

        /// <summary>
        /// Gets the size of the rectangle that encloses the given text, when drawn using the given font.
        /// </summary>
        /// <param name="text">The string to measure.</param>
        /// <param name="font">The detailed definition of the string's font.</param>
        /// <returns>Rectangle of the given size that opposes the string, when drawn using the given font. Returns <seealso cref="RectangleRD.Empty"/>, if the results of this operation cannot be shown. For example, the abstract rendering application might not provide means to show this information to the end user graphically.</returns>
        /// <remarks>Implementing support for string metrics is optional. However, by implementing this you may gain:
        /// <list type="">
        /// <item>automatic scrolling in <seealso cref="CustomTickers"/></item>
        /// <item>option 'use small size when text does not fit' in <seealso cref="AxisTicker.NumberFormatting"/></item>
        /// <item>automatic index optimization in <seealso cref="TickerColumn"/></item>
        /// </list></remarks>
        public override RectangleRD MeasureString(string text, SharedFont font)
        {
            if (swukp == null || font == null || text == null || text.Length == 0)
                return RectangleRD.Empty;

            if (m_fontsQuality == FontsRenderingQuality.HighWindows)
            {
                if (swukw == null)
                    swukw = System.Drawing.Graphics.FromHwnd(m_parentHandle);

                var sz = swukw.MeasureString(text, font.ToPlatFont());
                return new RectangleRD(0, 0, (int)(sz.Width + 1), (int)(sz.Height + 1));
            }

            Font fnt = (Font)GetFont(font);
            RawRectangle rc = new RawRectangle();
            if (fnt != null)
            {
                swuig.Begin(SpriteFlags.AlphaBlend);
                rc = fnt.MeasureText(swuig, text, FontDrawFlags.NoClip);
                swuig.End();
            }

            // Unlike MeasureStringTight, this keeps the measured left/top as the origin and the
            // full height.
            return new RectangleRD(rc.Left, rc.Top, rc.Right - rc.Left, rc.Bottom - rc.Top);
        }

        /// <summary>
        /// Draws a string to the given location using the given font and color.
        /// </summary>
        public override void DrawString(string text, PointFloat location, SharedFont font, ColorRD color,
            Alignment horizontalAlign, Alignment verticalAlign)
        {
            if (m_fontsQuality == FontsRenderingQuality.HighWindows)
            {
                DrawStringGDI(text, location, font, color, horizontalAlign, verticalAlign);
            }
            else
            {
                DrawStringDX(text, location, font, color, horizontalAlign, verticalAlign);
            }
        }

        public override void DrawRotatedString(BatchTextDrawItem btdi)
        {
            float width;
            float height;

            // Measuring happens only once per item. The result is stored back into the item, so
            // later draws of the same item reuse the cached bounds.
            if (btdi.m_rectFTextMeasured == RectangleRD.Empty)
            {
                if (btdi.m_strText != null)
                {
                    var font = (Font)GetFont(btdi.m_font);
                    // This measures with swuii, while the MeasureString methods use swuig. The
                    // result is stored as a rectangle with its origin at the measured left/top.
                    var rc = font.MeasureText(swuii, btdi.m_strText, FontDrawFlags.NoClip);
                    btdi.m_rectFTextMeasured = new RectangleRD(rc.Left, rc.Top, rc.Right - rc.Left, rc.Bottom - rc.Top);
                }
            }
            width = btdi.m_rectFTextMeasured.Width;
            height = btdi.m_rectFTextMeasured.Height;


            // The angle is given in degrees and converted to radians. It is negated, so the
            // rotation matrix turns the text box the opposite way to the increasing-angle
            // direction of RotationZ.
            var m = Matrix.RotationZ((float)(-System.Math.PI / 180 * btdi.m_dAngle));

            const int nVertices = 4;
            var aPoints = new SharpDX.Vector2[nVertices];
            // The four corners are built around the origin. This makes the rotation happen about
            // the box center before the alignment offsets are worked out.
            aPoints[0].X = -width / 2.0f; aPoints[0].Y = -height / 2;
            aPoints[1].X = width / 2.0f; aPoints[1].Y = -height / 2;
            aPoints[2].X = width / 2.0f; aPoints[2].Y = height / 2;
            aPoints[3].X = -width / 2.0f; aPoints[3].Y = height / 2;

            for (int i = 0; i < nVertices; i++)
            {
                aPoints[i] = SharpDX.Vector2.TransformCoordinate(aPoints[i], m);
            }

            // The loop below computes the axis-aligned bounds of the rotated box. The start values
            // are set so that the first vertex always replaces them.
            var maxX = float.MinValue;
            var minX = float.MaxValue;
            var maxY = float.MinValue;
            var minY = float.MaxValue;

            for (int i = 0; i < nVertices; i++)
            {
                if (aPoints[i].X > maxX)
                {
                    maxX = aPoints[i].X;
                }
                if (aPoints[i].X < minX)
                {
                    // Worked example for a 100x20 text box rotated 90 degrees: the corners become
                    // (10,-50), (10,50), (-10,50), (-10,-50), so the bounds are X in [-10,10] and
                    // Y in [-50,50].
                    minX = aPoints[i].X;
                }
                if (aPoints[i].Y > maxY)
                {
                    maxY = aPoints[i].Y;
                }
                if (aPoints[i].Y < minY)
                {
                    minY = aPoints[i].Y;
                }
            }


            // Center alignment, and any other value, leaves the offset at zero. The rotated box
            // then stays centered on the location, because its corners were built around the
            // origin.
            float xOffset = 0;
            float yOffset = 0;
            if (btdi.m_enumHorizontalAlign == Alignment.Near)
            {
                // Near alignment moves the location by the negative of the rotated box's largest
                // X. For the 90 degree example that is -10, so the rotated text ends at the given
                // location.
                xOffset = -maxX;
            }
            else if (btdi.m_enumHorizontalAlign == Alignment.Far)
            {
                // Far alignment moves the location by the negative of the smallest rotated X. For
                // the 90 degree example that is +10, so the rotated text starts at the given
                // location.
                xOffset = -minX;
            }

            if (btdi.m_enumVerticalAlign == Alignment.Near)
            {
                yOffset = -maxY;
            }
            else if (btdi.m_enumVerticalAlign == Alignment.Far)
            {
                yOffset = -minY;
            }

            var location = btdi.m_pnLocation;
            location.X += xOffset;
            location.Y += yOffset;


            DrawRotatedString(btdi.m_strText, location, btdi.m_pnAnchor, btdi.m_font, btdi.m_color, btdi.m_dAngle,
                ref btdi.m_rectFTextMeasured);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="text"></param>
        /// <param name="location">The point where to draw the text.</param>
        /// <param name="anchor">Indicates the anchor point that the text will be rotated around. The actual text bounds will not be taken to consideration when calculating the center point of the text.</param>
        /// <param name="font"></param>
        /// <param name="color"></param>
        /// <param name="angle"></param>
        /// <param name="rectTextMeasured">If text is previously measured, this parameter is provided in order to prevent repeating the text measuring operation. If this parameter is the empty RectF value, the rectangle is calculated internally by this method. If not null and not the empty RectF, the rectangle is assumed to contain the previously calculated exact bounds of the text and the given value is used as it is. The empty/exact logic is used, because the implementing renderer might return non-exact bounds for the text, when the measuring is optimized to exclude some additional invisible parts from the measured text bound rectangle.
        /// Using the exact rectangle bounds is very important if you wish to draw the text to exactly desired location. Otherwise some invisible area might be formed around the text.</param>
        public override void DrawRotatedString(string text, PointFloat location, PointFloat anchor, SharedFont font,
            ColorRD color, double angle, ref RectangleRD rectTextMeasured)
        {
            if (m_fontsQuality == FontsRenderingQuality.HighWindows)
            {
                DrawRotatedStringGDI(text, location, anchor, font, color, angle, ref rectTextMeasured);
            }
            else
            {
                DrawRotatedStringDX(text, location, anchor, font, color, angle, ref rectTextMeasured);
            }
        }


        /// <summary>
        /// Creates a texture in which the set pixels have the given color.
        /// </summary>
        /// <param name="pixels">One flag per pixel; set pixels get the color.</param>
        /// <param name="color">Color of the set pixels.</param>
        /// <param name="targetRectangle">Gives the width and height of the texture.</param>
        /// <returns>ID of the created texture, or -1.</returns>
        public override int CreateTexture(bool[] pixels, ColorRD color, RectangleRD targetRectangle)
        {
            if (pixels == null)
                return -1;
            int width = (int)targetRectangle.Width;
            int height = (int)targetRectangle.Height;

            // Anti-aliasing is switched off before the texture is built, and it is not switched
            // back on here.
            EnableAntiAlias(false);

            int pixelCount = pixels.Length;
            // Texels whose flag is not set stay all-zero, which makes them fully transparent. The
            // texture size comes from the rectangle, not from pixels.Length, so the two are
            // expected to match.
            byte[] byteArray = new byte[pixelCount * 4];
            byte alpha = color.A;
            byte red = color.R;
            byte green = color.G;
            byte blue = color.B;
            int color32 = color.ToArgb();

            int index;
            for (int i = 0; i < pixelCount; i++)
            {
                if (pixels[i] == true)
                {
                    index = 4 * i;
                    // The bytes are written in blue, green, red, alpha order to match the A8R8G8B8
                    // byte layout in memory.
                    byteArray[index] = blue;
                    byteArray[index + 1] = green;
                    byteArray[index + 2] = red;
                    byteArray[index + 3] = alpha;

                }
            }
            return CreateTexture(byteArray, width, height);
        }

        /// <summary>
        /// Sets/modifies the bytes that are used in texture.
        /// </summary>
        /// <param name="textureID"></param>
        /// <param name="bytes"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public override void SetTextureBytes(int textureID, byte[] bytes, int width, int height)
        {
            TextureUVDirect3D9 tex = m_TextureUVContainer.GetItem(textureID) as TextureUVDirect3D9;
            if (tex == null || tex.IsDisposed || tex.m_texDirect3D9 == null)
            {
                return;
            }
            // Zero sizes or a missing array leave the texture unchanged.
            if (bytes == null || width == 0 || height == 0)
            {
                return;
            }

            tex.ID = textureID;

            if (tex.m_texDirect3D9 == null)
                return;

            DataStream stream = null;
            var desc = tex.m_texDirect3D9.LockRectangle(0, LockFlags.None, out stream);
            {
                if (stream != null)
                {
                    int idx = 0;
                    // The source rows are tightly packed at 4 bytes per texel. The locked surface
                    // rows can be wider (its pitch), so each row is written and then padded with
                    // zeros up to the pitch.
                    int width2 = 4 * width;
                    int stride = desc.Pitch;
                    if (width2 != stride)
                    {
                        // Worked example: a width of 10 gives 40 source bytes. If the pitch is 64,
                        // then 24 zero bytes follow each row.
                        int diff = stride - width2;
                        byte[] zero = new byte[diff];
                        for (int i = 0; i < height; i++)
                        {
                            stream.Write(bytes, idx, width2);
                            stream.Write(zero, 0, diff);
                            idx += width2;
                        }
                    }
                    else
                    {
                        // When the pitch matches the row width, the whole array is written in one
                        // call. That relies on bytes holding exactly width*height*4 bytes.
                        stream.Write(bytes, 0, bytes.Length);
                    }

                    stream.Dispose();
                }

                // The texture is unlocked only when the lock returned normally. An exception
                // thrown by LockRectangle skips this line.
                tex.m_texDirect3D9.UnlockRectangle(0);
            }
        }

        /// <summary>
        /// Creates a new texture.
        /// </summary>
        /// <param name="bytes">Array containing texture data. 4 bytes per texel, 8 bits per colour channel (RGBA).</param>
        /// <param name="width">Width in texels</param>
        /// <param name="height">Height in texels.</param>
        public override int CreateTexture(byte[] bytes, int width, int height)
        {
            // Non-positive sizes or a missing device give -1 rather than a texture ID.
            if (swukp == null || width <= 0 || height <= 0)
            {
                return -1;
            }

            TextureUVDirect3D9 texUV = null;
            try
            {
                float fu = 1.0f;
                float fv = 1.0f;

                //Adjust dimensions of the texture so that it would be power or 2 and thus
                //compatible with all kinds graphics cards.
                if (swujh)
                {
                    int oldW = width;
                    int oldH = height;
                    // Each dimension is rounded up to the next power of two. For example, a width
                    // of 300 becomes 512 and a height of 64 stays 64.
                    width = (int)Math.Pow(2, Math.Ceiling(Math.Log(width, 2)));
                    height = (int)Math.Pow(2, Math.Ceiling(Math.Log(height, 2)));

                    if (oldW != width || oldH != height)
                    {
                        // The new buffer holds 4 bytes per texel at the padded size. The copy
                        // below reads oldW*oldH texels from the input, so the input must hold at
                        // least 4*oldW*oldH bytes.
                        var b2 = new byte[4 * width * height];

                        int oli; //old index
                        int li;  //new index
                        unsafe
                        {
                            fixed (byte* ptr2 = b2)
                            {
                                fixed (byte* pOldByteArray = bytes)
                                {
                                    // Each 4-byte texel is copied from the old row width to the
                                    // new row width. The padding texels on the right and bottom
                                    // stay zero, because the new array starts zeroed.
                                    for (int x = 0; x < oldW; x++)
                                        for (int y = 0; y < oldH; y++)
                                        {
                                            oli = 4 * (y * oldW + x);
                                            li = 4 * (y * width + x);
                                            *(int*)(ptr2 + li) = *(int*)(pOldByteArray + oli);
                                        }
                                }
                            }
                        }

                        // These values are the fraction of the padded texture that holds the real
                        // image. For example, 300/512 gives about 0.586, which limits texture
                        // coordinates to the original content.
                        fu = oldW / (float)width;
                        fv = oldH / (float)height;

                        bytes = b2;
                    }
                }


                //Get texture from given array of bytes.
                const int MipMapLevels = 0;
                // In the WPF-control path the texture is created dynamic in the default pool. In
                // the other path it is created in the managed pool, which the runtime keeps across
                // device resets.
                if (m_bIsWPFControl)
                {
                    texUV = new TextureUVDirect3D9(new Texture(swukp, width, height, MipMapLevels,
                        Usage.Dynamic, Format.A8R8G8B8, Pool.Default));
                }
                else
                {
                    texUV = new TextureUVDirect3D9(new Texture(swukp, width, height, MipMapLevels,
                        Usage.None, Format.A8R8G8B8, Pool.Managed));
                }

                texUV.m_renderDevice = this;
                LockTexturePortion(texUV.m_texDirect3D9, bytes, width, height);
                texUV.m_fU = fu;
                texUV.m_fV = fv;
            }
            catch (SharpDXException e1)
            {
                EmitEngineMessage(MessageSeverity.Critical, EngineMessageType.TextureProblem,
                    EngineMessageType.TextureProblem.ToString<EngineMessageType>(), "Failed to create DirectX9 texture! SharpDXException: " + e1.ToString(),
                    this, null, DateTime.Now);
                return -1;
            }
            if (texUV != null)
            {
                EnableTexturePool(texUV);
            }
            // The texture is added to the container, and the returned ID is what callers use for
            // it. A failed creation has already returned -1 before reaching this line.
            return m_TextureUVContainer.AddItem(texUV, true);
        }


        private SharpDX.Vector3 ModelNormal(ref CustomVertex_NonIndexed[] triangleMesh, int index)
        {
            SharpDX.Vector3 p0 = triangleMesh[index + 0].Position;
            SharpDX.Vector3 p1 = triangleMesh[index + 1].Position;
            SharpDX.Vector3 p2 = triangleMesh[index + 2].Position;

            SharpDX.Vector3 v1 = new SharpDX.Vector3(p1.X - p0.X, p1.Y - p0.Y, p1.Z - p0.Z);
            SharpDX.Vector3 v2 = new SharpDX.Vector3(p2.X - p0.X, p2.Y - p0.Y, p2.Z - p0.Z);
            return SharpDX.Vector3.Normalize(SharpDX.Vector3.Cross(v1, v2));
        }
        public override int CreateNewRenderTarget(int width, int height)
        {
            TextureUVDirect3D9 rtUV = new TextureUVDirect3D9();
            // The multisample type and quality follow the current anti-alias factor, so the render
            // target's sampling matches that setting.
            MultisampleType antiAliasLevel = GetMultisampleLevel(m_uiAntiAliasFactor);
            int antiAliasQuality = swukd.MultiSampleQuality;
            rtUV.m_surfRenderTarget = Surface.CreateRenderTarget(swukp, width, height, Format.A8R8G8B8,
                antiAliasLevel, antiAliasQuality, false);
            return m_TextureUVContainer.AddItem(rtUV, true);
        }

        public override int CreateRenderTargetTexture(int width, int height)
        {
            if (swukp == null || width < 1 || height < 1)
            {
                return -1;
            }

            TextureUVDirect3D9 texUV;
            try
            {
                // A render-target texture must live in the default pool and is created with a
                // single mip level.
                texUV = new TextureUVDirect3D9(new Texture(swukp, width, height, 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default));
                texUV.m_renderDevice = this;
                texUV.m_iWidth = width;
                texUV.m_iHeight = height;
            }
            catch (SharpDXException)
            {
                EmitEngineMessage(MessageSeverity.Critical, EngineMessageType.TextureProblem,
                    EngineMessageType.TextureProblem.ToString<EngineMessageType>(),
                    "Failed to create DirectX9 render target texture!", this, null, DateTime.Now);
                return -1;
            }

            if (texUV != null)
            {
                EnableTexturePool(texUV);
            }

            return m_TextureUVContainer.AddItem(texUV, true);
        }

        /// <summary>
        /// Sets a new render target for rendering.
        /// </summary>
        /// <param name="index">The index of the render target to be used.</param>
        /// <param name="texture">Render target to render to.</param>
        /// <param name="ReduceRefCount">Call <see cref="HardwareAcceleratedControlBase.DisposeResource(int)" /> to render target if set to true, pass -1 to texture drawing methods in case we are using render targets.</param>
        public override void SetRenderTarget(int index, ref int texture, bool ReduceRefCount = false)
        {
            TextureUVDirect3D9 tex = m_TextureUVContainer.GetItem(texture) as TextureUVDirect3D9;

            if (tex != null && swukp != null)
            {
                tex.UpdateFromObject();
                // A plain render-target surface takes priority. Otherwise level 0 of the texture
                // is fetched once and cached for reuse.
                if (tex.m_surfRenderTarget != null)
                {
                    swukp.SetRenderTarget(index, tex.m_surfRenderTarget);
                }
                else if (tex.m_texDirect3D9 != null)
                {
                    //Set DX surface obtained from the given texture.
                    if (tex.m_surfTargetLevel0 == null || tex.m_surfTargetLevel0.IsDisposed)
                    {
                        tex.m_surfTargetLevel0 = tex.m_texDirect3D9.GetSurfaceLevel(0);
                    }
                    if (tex.m_surfTargetLevel0 != null)
                    {
                        swukp.SetRenderTarget(index, tex.m_surfTargetLevel0);
                    }
                }
            }
            if (ReduceRefCount)
            {
                // The texture reference is released after binding, and the caller's ID is set to
                // -1 so it is not used again.
                m_TextureUVContainer.DisposeItem(texture);
                texture = -1;
            }
        }

        public override Lazy<uint> MaxAntiAliasLevel()
        {
            // The check runs lazily, so the adapter is queried only when the value is first read.
            return new Lazy<uint>(new Func<uint>(delegate()
            {
                //check max supported multi-sample levels
                var msl = new[] { uint.MaxValue, (uint)MultisampleType.SixteenSamples, (uint)MultisampleType.FifteenSamples,
					(uint)MultisampleType.FourteenSamples, (uint)MultisampleType.ThirteenSamples, (uint)MultisampleType.TwelveSamples,
					(uint)MultisampleType.ElevenSamples, (uint)MultisampleType.TenSamples, (uint)MultisampleType.NineSamples,
					(uint)MultisampleType.EightSamples, (uint)MultisampleType.SevenSamples, (uint)MultisampleType.SixSamples,
					(uint)MultisampleType.FiveSamples, (uint)MultisampleType.FourSamples, (uint)MultisampleType.ThreeSamples,
					(uint)MultisampleType.TwoSamples, (uint)MultisampleType.None };

                foreach (MultisampleType mst in msl)
                {
                    bool test;
                    m_d3d9Object.CheckDeviceMultisampleType(0, DeviceType.Hardware, Format.A8R8G8B8, true, mst, out test);
                    if (test)
                    {
                        return (uint)mst;
                    }
                }

                return 0;
            }));
        }

        public override object GetDepthStencilSurface()
        {
            if (swukp != null)
                return swukp.DepthStencilSurface;
            return null;
        }

        public override void SetDepthStencilSurface(object surface)
        {
            // A value that is not a Surface becomes null, which removes the depth-stencil surface
            // from the device.
            Surface surf = surface as Surface;
            if (swukp != null)
            {
                swukp.DepthStencilSurface = surf;
            }
        }

        /// <summary>
        /// Draw multiple given string. Used for axis labels with auto rotation.
        /// </summary>
        /// <param name="listItems"></param>
        /// <param name="bRecreateStencilState">Should DirectX9 clipping state be recreated.</param>
        public override void DrawRotatedStringBatch(List<BatchTextDrawItem> listItems, bool bRecreateStencilState = false)
        {
            if (listItems == null || listItems.Count < 1)
                return;

            if (m_fontsQuality == FontsRenderingQuality.HighWindows)
            {
                DrawRotatedStringBatchGDI(listItems);
            }
            else
            {
                try
                {

                    // Exceptions from DirectX batch text drawing are swallowed, so one bad batch
                    // does not stop the rest of the frame.
                    DrawRotatedStringBatchDX(listItems, bRecreateStencilState);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Draw multiple given string. Used for axis labels with auto rotation.
        /// </summary>
        /// <param name="listItems"></param>
        /// <param name="bRecreateStencilState">Should DirectX9 clipping state be recreated.</param>
        public override void DrawRotatedContourStringBatch(List<BatchTextDrawItem> listItems, bool bRecreateStencilState = false)
        {
            if (listItems == null || listItems.Count < 1)
                return;

            if (m_fontsQuality == FontsRenderingQuality.HighWindows)
            {
                DrawRotatedStringBatchGDI(listItems);
            }
            else
            {
                try
                {

                    DrawRotatedContourStringBatchDX(listItems, bRecreateStencilState);
                }
                catch (Exception)
                {
                }
            }
        }



        public override void DrawCheckBox(int x, int y, int size, int borderWidth, bool isChecked, ColorRD colorCheckBox, ColorRD colorCheckMark)
        {
            if (swukp == null)
                return;

            // The border is built from 8 triangles of 3 vertices each: top, bottom, left and right
            // bands, two triangles per band. A check mark adds 4 more triangles.
            int totalVertexCount = 8 * 3;
            if (isChecked)
            {
                totalVertexCount += 4 * 3;
            }

            var x2 = (float)x;
            var y2 = (float)y;
            var s = (float)size;
            var b = (float)borderWidth;
            var vertices = new ColorVertex2D[totalVertexCount];
            int idx = 0;

            var vc0 = colorCheckBox.ToArgb();
            var vc1 = colorCheckMark.ToArgb();

            //Box border...
            for (int i = 0; i < 24; i++)
            {
                vertices[idx + i].Color = vc0;
            }

            vertices[idx].X = x2; vertices[idx++].Y = y2;//1
            vertices[idx].X = x2 + s; vertices[idx++].Y = y2 + b;//2
            vertices[idx].X = x2; vertices[idx++].Y = y2 + b;//3

            vertices[idx].X = x2 + s; vertices[idx++].Y = y2;//1
            vertices[idx].X = x2 + s; vertices[idx++].Y = y2 + b;//2
            vertices[idx].X = x2; vertices[idx++].Y = y2;//3


            // The bottom band is b pixels tall, running from y+s-b to y+s across the full width.
            vertices[idx].X = x2; vertices[idx++].Y = y2 + s - b;//1
            vertices[idx].X = x2 + s; vertices[idx++].Y = y2 + s;//2
            vertices[idx].X = x2; vertices[idx++].Y = y2 + s;//3

            vertices[idx].X = x2 + s; vertices[idx++].Y = y2 + s - b;//1
            vertices[idx].X = x2 + s; vertices[idx++].Y = y2 + s;//2
            vertices[idx].X = x2; vertices[idx++].Y = y2 + s - b;//3


            // The side bands span only between the top and bottom bands, so no area is covered
            // twice.
            vertices[idx].X = x2; vertices[idx++].Y = y2 + b;//1
            vertices[idx].X = x2 + b; vertices[idx++].Y = y2 + b;//2
            vertices[idx].X = x2; vertices[idx++].Y = y2 + s - b;//3

            vertices[idx].X = x2 + b; vertices[idx++].Y = y2 + b;//1
            vertices[idx].X = x2 + b; vertices[idx++].Y = y2 + s - b;//2
            vertices[idx].X = x2; vertices[idx++].Y = y2 + s - b;//3


            vertices[idx].X = x2 + s - b; vertices[idx++].Y = y2 + b;//1
            vertices[idx].X = x2 + s; vertices[idx++].Y = y2 + b;//2
            vertices[idx].X = x2 + s - b; vertices[idx++].Y = y2 + s - b;//3

            vertices[idx].X = x2 + s; vertices[idx++].Y = y2 + b;//1
            vertices[idx].X = x2 + s; vertices[idx++].Y = y2 + s - b;//2
            vertices[idx].X = x2 + s - b; vertices[idx++].Y = y2 + s - b;//3


            #region Check mark
            if (isChecked)
            {
                for (int i = 0; i < 12; i++)
                {
                    vertices[idx + i].Color = vc1;
                }

                // The check mark corners are fractions of the box size. For example, with size 20
                // the first point is at (x+3, y+5).
                vertices[idx].X = x2 + s * 0.15f; vertices[idx++].Y = y2 + s * 0.25f;//1
                vertices[idx].X = x2 + s * 0.45f; vertices[idx++].Y = y2 + s * 0.55f;//2
                vertices[idx].X = x2 + s * 0.45f; vertices[idx++].Y = y2 + s * 0.85f;//3

                vertices[idx].X = x2 + s * 0.15f; vertices[idx++].Y = y2 + s * 0.25f;//1
                vertices[idx].X = x2 + s * 0.45f; vertices[idx++].Y = y2 + s * 0.85f;//2
                vertices[idx].X = x2 + s * 0.15f; vertices[idx++].Y = y2 + s * 0.55f;//3

                //Side 1
                vertices[idx].X = x2 + s * 0.45f; vertices[idx++].Y = y2 + s * 0.55f;//1
                vertices[idx].X = x2 + s * 0.85f; vertices[idx++].Y = y2 + s * 0.1f;//2
                vertices[idx].X = x2 + s * 0.45f; vertices[idx++].Y = y2 + s * 0.85f;//3  

                //Side 2
                vertices[idx].X = x2 + s * 0.45f; vertices[idx++].Y = y2 + s * 0.85f;//1
                vertices[idx].X = x2 + s * 0.85f; vertices[idx++].Y = y2 + s * 0.1f;//2
                vertices[idx].X = x2 + s * 0.85f; vertices[idx++].Y = y2 + s * 0.4f;//3  
            }
            #endregion

            // The vertices are sent directly when swuia is set, and otherwise converted by
            // CvtIndexed32To16 first.
            if (swuia)
                RenderIndexed(PRIMITIVETYPE.TriangleList, vertices, true);
            else
                RenderIndexed(PRIMITIVETYPE.TriangleList, CvtIndexed32To16(vertices), true);

        }

        public override void DrawRect(RectangleRD rectangle, ColorRD color)
        {
            if (swukp == null)
                return;

            var rect = new RectangleRD(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            int clr = color.ToArgb();
            // The vertex order is top-left, top-right, bottom-left, bottom-right, which a triangle
            // strip turns into two triangles covering the rectangle.
            var vertices = new ColorVertex2D[4]{
                    new ColorVertex2D(rect.X, rect.Y, clr),
                    new ColorVertex2D(rect.Right, rect.Y, clr),

                    new ColorVertex2D(rect.X, rect.Bottom, clr),
                    new ColorVertex2D(rect.Right, rect.Bottom, clr),
                };

            if (swuia)
                RenderIndexed(PRIMITIVETYPE.TriangleStrip, vertices, true);
            else
                RenderIndexed(PRIMITIVETYPE.TriangleStrip, CvtIndexed32To16(vertices), true);
        }
    }
}
