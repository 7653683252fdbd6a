/*
 * Draws text, uploads pixel data, captures images and transforms vertices for a Direct3D 9
 * renderer built on SharpDX. Text is drawn in one of two ways: GDI+ renders each string into a
 * spare bitmap that is copied into a texture and drawn as a textured quad, or a SharpDX font is
 * drawn through a Sprite. Both ways work out the rotated bounding box of the measured text and
 * shift it for alignment. Every drawing path returns at once while the device field swukp is null.
 * The sprites swuii and swuig and the bitmap pool swuim are created on first use and then reused
 * on later calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.Mathematics.Interop;
using Color = System.Drawing.Color;
using Device = SharpDX.Direct3D9.Device;
using Matrix = SharpDX.Matrix;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using RenderState = SharpDX.Direct3D9.RenderState;

using Arction.DirectXInit;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngine9;

namespace Arction.RenderingEngine9
{
    public partial class RenderingEngine9 : RenderingEngineBase
	{
        /// <summary>
        /// Wraps one unrotated string in a batch item and draws it through the GDI+ bitmap path.
        /// The empty rectangle makes the item be measured during drawing. The item is disposed
        /// right after the call, so it is not kept anywhere.
        /// </summary>
        private void DrawStringOfText(string text, PointFloat location, SharedFont font, ColorRD color, Alignment enumHorizontalAlign, Alignment enumVerticalAlign)
        {
            RectangleRD rect = default(RectangleRD);
            var item = new BatchTextDrawItem(null, null, text, location, font, color, enumHorizontalAlign, enumVerticalAlign, 0, ref rect);
            DrawStringOfTexts_BitmapText(new List<BatchTextDrawItem>() { item });
            item.Dispose();
            item = null;
        }
        
		/// <summary>
		/// Draws each item by rendering it with GDI+ into a pooled bitmap, copying that bitmap into
		/// the matching texture and drawing the texture at the aligned location. Items are handled
		/// one at a time, and each draws before the next begins.
		/// </summary>
		private void DrawStringOfTexts_BitmapText(List<BatchTextDrawItem> items)
		{
			if(swukp == null) return;
			if(items == null || items.Count == 0)
            {
                return;
            }


			// The bitmap pool is sized from the back buffer the first time it is needed and is
			// reused on later calls.
			if(swuim == null)
			{
				swuim = new SpareBitmapContainer(m_iBackBufferW, m_iBackBufferH, this);
			}

			foreach(var item in items)
			{
				var brush = new SolidBrush(Color.FromArgb(item.m_color.ToArgb()));
				// Text is measured only while the cached rectangle is still empty, so a later call
				// reuses a size already stored on the item.
				if(item.m_rectFTextMeasured == RectangleRD.Empty && item.m_strText != null)
                {
                    item.m_rectFTextMeasured = MeasureString(item.m_strText, item.m_font);
                }
                var fStringWidth = item.m_rectFTextMeasured.Width;
				var fStringHeight = item.m_rectFTextMeasured.Height;
				// The angle is stored in degrees and is negated here, so the bounding box rotates
				// the same way as the GDI+ RotateTransform below.
				var fRotationAngle = -(float)(Math.PI / 180 * item.m_dAngle);

				float fRectWidth;
				float fRectHeight;
				float fMaxExtentX;
				float fMinExtentX;
				float fMaxExtentY;
				float fMinExtentY;
				RotateRect(fStringWidth, fStringHeight, fRotationAngle,
					out fMaxExtentX, out fMinExtentX, out fMaxExtentY, out fMinExtentY);

				// With Center or Middle alignment the shift stays zero, so the rotated box is
				// centred on the location. With Left the box's largest X extent lands on the
				// location. For example, an unrotated 100-wide string gives fMaxExtentX 50, so its
				// centre moves 50 left and the text spans X-100 to X. Top and Bottom use the Y
				// extents the same way.
				var shift = new PointFloat(0, 0);
				if(item.m_enumHorizontalAlign == Alignment.Left)
                {
                    shift.X = -fMaxExtentX;
                }
                else if(item.m_enumHorizontalAlign == Alignment.Right)
                {
                    shift.X = -fMinExtentX;
                }

				if(item.m_enumVerticalAlign == Alignment.Top)
                {
                    shift.Y = -fMaxExtentY;
                }
                else if(item.m_enumVerticalAlign == Alignment.Bottom)
                {
                    shift.Y = -fMinExtentY;
                }

				// The size of the rotated bounding box decides the bitmap size. Rounding up with
				// Ceiling keeps fractional pixels from cutting off the edge of the text.
				fRectWidth = fMaxExtentX - fMinExtentX;
				fRectHeight = fMaxExtentY - fMinExtentY;

				int bitmapWidth = (int)Math.Ceiling(fRectWidth);
				int bitmapHeight = (int)Math.Ceiling(fRectHeight);

				// The container returned may be larger than requested. Its square side
				// m_iMaxDimension is used below for locking, uploading and drawing.
				var container = swuim.OffSwapAndGetNextBitmapContainer(bitmapWidth, bitmapHeight);

				container.m_graphics.Clear(Color.Transparent);
				// The current transform is saved here and restored at the end of the loop, so this
				// item's rotation and centring do not add onto the next item's.
				var transform = container.m_graphics.Transform;
				// The rotation is applied first and the translation is appended after it, so the
				// text turns about its own centre and then moves to the bitmap's centre.
				container.m_graphics.RotateTransform((float)(-item.m_dAngle));
				container.m_graphics.TranslateTransform(bitmapWidth / 2, bitmapHeight / 2, MatrixOrder.Append);
				container.m_graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				// The layout rectangle is centred on the origin, so the transforms above place the
				// middle of the text at the middle of the bitmap.
				var rectF = new RectangleF(-fStringWidth/2, -fStringHeight/2, fStringWidth, fStringHeight);
				container.m_graphics.DrawString(item.m_strText, item.m_font.ToPlatFont(), brush, rectF);

				// The whole square of the container is locked as 32-bit ARGB, matching the 4 bytes
				// per pixel that SayTextureData expects.
				var bdata = container.m_bitmap.LockBits(new Rectangle(0, 0, container.m_iMaxDimension, container.m_iMaxDimension), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				var u = m_TextureUVContainer.GetItem(container.m_iTextureUVHashId) as TextureUV;
				// The byte count is side * side * 4. For example, a 64 pixel side gives 16384
				// bytes.
				SayTextureData(u.m_texture, bdata.Scan0, container.m_iMaxDimension, container.m_iMaxDimension, container.m_iMaxDimension * container.m_iMaxDimension * 4);
				container.m_bitmap.UnlockBits(bdata);


				// The bitmap centre is moved onto the aligned location. Adding 0.5 before the int
				// cast rounds positive coordinates to the nearest pixel. For example, X 10 with a
				// 21-wide bitmap gives 10 - 10.5 + 0.5 = 0.
				DrawTextureUV(u, (int)(item.m_pnLocation.X + shift.X - (float)(bitmapWidth / 2.0) + 0.5f),
					(int)(item.m_pnLocation.Y + shift.Y - (float)(bitmapHeight / 2.0) + 0.5f), 
					container.m_iMaxDimension - 1, container.m_iMaxDimension - 1);

				container.m_graphics.Transform = transform;
			}
		}

        /// <summary>
        /// Draws a single string centred on the location at the given angle through the GDI+ bitmap
        /// path. The anchor parameter is not passed on to the batch item.
        /// </summary>
        private void DrawStringOfTextsWithOffsetAndAngle(string text, PointFloat location, PointFloat anchor, SharedFont font, ColorRD color, double angle, ref RectangleRD retBounds)
        {
            BatchTextDrawItem item = new BatchTextDrawItem(null, null, text, location, font, color, Alignment.Center, Alignment.Middle, angle, ref retBounds);
            DrawStringOfTexts_BitmapText(new List<BatchTextDrawItem>() { item });
            item.Dispose();
        }

        /// <summary>
        /// Draws the batch through one SharpDX Sprite, between a single Begin and End. For each
        /// item it rebuilds the sprite transform and then resets it to identity.
        /// </summary>
        private void DrawStringOfTexts_SharpDXText(List<BatchTextDrawItem> items, bool checkDepthBufferEnabled = false)
        {
            if(swukp == null)
            {
                return;
            }


            if(items == null || items.Count == 0)
            {
                return;
            }

            // The sprite is created again if it was disposed, for example after the device was
            // reset elsewhere.
            if(swuii == null || swuii.IsDisposed)
            {
                swuii = new Sprite(swukp);
            }

            swuii.Begin(SpriteFlags.AlphaBlend);
            // Texture stage states are set after Begin, so they apply to the sprite's draws.
            ApplyTextureStageStates(1, 5, 6);

            if(checkDepthBufferEnabled)
            {
                // This render state is only turned on here and is never turned off in this method.
                swukp.SetRenderState(RenderState.StencilEnable, true);
            }
            
            foreach(var item in items)
            {
                // Empty strings are skipped before the font lookup and measurement, so they cost
                // nothing and move no state.
                if(string.IsNullOrEmpty(item.m_strText))
                {
                    continue;
                }

                var m = item.m_font;

                var font = GetSelectFontContainer(m);

                if(item.m_rectFTextMeasured == RectangleRD.Empty && item.m_strText != null)
                {
                    // The font's own measurement is used here rather than MeasureString. The
                    // result is cached on the item as left, top, width and height.
                    var stringBounds = font.MeasureText(swuii, item.m_strText, FontDrawFlags.NoClip);
                    item.m_rectFTextMeasured = new RectangleRD(stringBounds.Left, stringBounds.Top, stringBounds.Right - stringBounds.Left, stringBounds.Bottom - stringBounds.Top);
                }
                var fStringWidth = item.m_rectFTextMeasured.Width;
                var fStringHeight = item.m_rectFTextMeasured.Height;

                var rotationMatrix = Matrix.RotationZ(-(float)(Math.PI / 180 * item.m_dAngle));
                // The four corners of the text rectangle, centred on the origin, are rotated.
                // Their minimum and maximum give the axis-aligned box used for alignment. This is
                // the same result the GDI+ path gets from RotateRect.
                var iPointCount = 4;
                var points = new Vector2[iPointCount];
                points[0].X = -fStringWidth / 2;
                points[0].Y = -fStringHeight / 2;
                points[1].X = fStringWidth / 2;
                points[1].Y = -fStringHeight / 2;
                points[2].X = fStringWidth / 2;
                points[2].Y = fStringHeight / 2;
                points[3].X = -fStringWidth / 2;
                points[3].Y = fStringHeight / 2;
                for(int iShader = 0; iShader < iPointCount; iShader++)
                {
                    points[iShader] = Vector2.TransformCoordinate(points[iShader], rotationMatrix);
                }
                // The extents start at the opposite float limits, so the first corner always
                // replaces all four values.
                var fMaxExtentX = float.MinValue;
                var fMinExtentX = float.MaxValue;
                var fMaxExtentY = float.MinValue;
                var fMinExtentY = float.MaxValue;

                for(int iShader = 0; iShader < iPointCount; iShader++)
                {
                    if(points[iShader].X > fMaxExtentX)
                    {
                        fMaxExtentX = points[iShader].X;
                    }
                    if(points[iShader].X < fMinExtentX)
                    {
                        fMinExtentX = points[iShader].X;
                    }
                    if(points[iShader].Y > fMaxExtentY)
                    {
                        fMaxExtentY = points[iShader].Y;
                    }
                    if(points[iShader].Y < fMinExtentY)
                    {
                        fMinExtentY = points[iShader].Y;
                    }
                }

                var shiftX = 0f;
                var shiftY = 0f;

                // The alignment rules match the bitmap path: Left puts the box's largest X extent
                // on the location, and Top puts its largest Y extent on it.
                if(item.m_enumHorizontalAlign == Alignment.Left)
                {
                    shiftX = -fMaxExtentX;
                }
                else if(item.m_enumHorizontalAlign == Alignment.Right)
                {
                    shiftX = -fMinExtentX;
                }

                if(item.m_enumVerticalAlign == Alignment.Top)
                {
                    shiftY = -fMaxExtentY;
                }
                else if(item.m_enumVerticalAlign == Alignment.Bottom)
                {
                    shiftY = -fMinExtentY;
                }

                // The translation is truncated to whole pixels, which keeps glyphs on pixel
                // boundaries.
                var translateMatrix = Matrix.Translation((int)(item.m_pnLocation.X + shiftX), (int)(item.m_pnLocation.Y + shiftY), 0);

                // SharpDX multiplies row vectors, so rotation * translation rotates first and then
                // moves the text to the location.
                swuii.Transform = rotationMatrix * translateMatrix;

                if(font != null && item.m_strText != null)
                {
                    // The anchor is a fraction of the text size. An anchor of (0.5, 0.5) on 80 by
                    // 20 text starts the box at (-40, -10), centring the text on the rotation
                    // origin.
                    var fStringX = RoundToInt(-item.m_pnAnchor.X * fStringWidth);
                    var fStringY = RoundToInt(-item.m_pnAnchor.Y * fStringHeight);
                    var sizeTemp = item.m_rectFTextMeasured.Width;
                    var sizeTemp2 = item.m_rectFTextMeasured.Height;
                    var textBox = new RawRectangle(fStringX, fStringY, (int)sizeTemp, (int)sizeTemp2);
                    // The colour channels are copied one by one into the BGRA layout the font
                    // expects.
                    RawColorBGRA rawColor;
                    rawColor.A = item.m_color.A;
                    rawColor.B = item.m_color.B;
                    rawColor.G = item.m_color.G;
                    rawColor.R = item.m_color.R;
                    font.DrawText(swuii, item.m_strText, textBox, FontDrawFlags.NoClip, rawColor);
                }
                // The transform is reset after each item, so the next item and any later sprite
                // use start from identity.
                swuii.Transform = Matrix.Identity;
            }
            swuii.End();
        }

        /// <summary>
        /// Matches DrawStringOfTexts_SharpDXText except for the vertical placement of the text box
        /// below.
        /// </summary>
        private void DrawStringOfTexts_SharpDXText2(List<BatchTextDrawItem> items, bool checkDepthBufferEnabled = false)
        {

            if(swukp == null)
            {
                return;
            }

            if(items == null || items.Count == 0)
            {
                return;
            }

            if(swuii == null || swuii.IsDisposed)
            {
                swuii = new Sprite(swukp);
            }


            swuii.Begin(SpriteFlags.AlphaBlend);
            ApplyTextureStageStates(1, 5, 6);

            if(checkDepthBufferEnabled)
            {
                swukp.SetRenderState(RenderState.StencilEnable, true);
            }
            foreach(var item in items)
            {
                if(string.IsNullOrEmpty(item.m_strText))
                {
                    continue;
                }
                var m = item.m_font;

                var font = GetSelectFontContainer(m);

                if(item.m_rectFTextMeasured == RectangleRD.Empty && item.m_strText != null)
                {
                    var stringBounds = font.MeasureText(swuii, item.m_strText, FontDrawFlags.NoClip);
                    item.m_rectFTextMeasured = new RectangleRD(stringBounds.Left, stringBounds.Top, stringBounds.Right - stringBounds.Left, stringBounds.Bottom - stringBounds.Top);
                }
                var fStringWidth = item.m_rectFTextMeasured.Width;
                var fStringHeight = item.m_rectFTextMeasured.Height;

                var rotationMatrix = Matrix.RotationZ(-(float)(Math.PI / 180 * item.m_dAngle));
                var iPointCount = 4;
                var points = new Vector2[iPointCount];
                points[0].X = -fStringWidth / 2;
                points[0].Y = -fStringHeight / 2;
                points[1].X = fStringWidth / 2;
                points[1].Y = -fStringHeight / 2;
                points[2].X = fStringWidth / 2;
                points[2].Y = fStringHeight / 2;
                points[3].X = -fStringWidth / 2;
                points[3].Y = fStringHeight / 2;
                for(int iShader = 0; iShader < iPointCount; iShader++)
                {
                    points[iShader] = Vector2.TransformCoordinate(points[iShader], rotationMatrix);
                }
                var fMaxExtentX = float.MinValue;
                var fMinExtentX = float.MaxValue;
                var fMaxExtentY = float.MinValue;
                var fMinExtentY = float.MaxValue;

                for(int iShader = 0; iShader < iPointCount; iShader++)
                {
                    if(points[iShader].X > fMaxExtentX)
                    {
                        fMaxExtentX = points[iShader].X;
                    }
                    if(points[iShader].X < fMinExtentX)
                    {
                        fMinExtentX = points[iShader].X;
                    }
                    if(points[iShader].Y > fMaxExtentY)
                    {
                        fMaxExtentY = points[iShader].Y;
                    }
                    if(points[iShader].Y < fMinExtentY)
                    {
                        fMinExtentY = points[iShader].Y;
                    }
                }

                var shiftX = 0f;
                var shiftY = 0f;

                if(item.m_enumHorizontalAlign == Alignment.Left)
                {
                    shiftX = -fMaxExtentX;
                }
                else if(item.m_enumHorizontalAlign == Alignment.Right)
                {
                    shiftX = -fMinExtentX;
                }

                if(item.m_enumVerticalAlign == Alignment.Top)
                {
                    shiftY = -fMaxExtentY;
                }
                else if(item.m_enumVerticalAlign == Alignment.Bottom)
                {
                    shiftY = -fMinExtentY;
                }

                var translateMatrix = Matrix.Translation((int)(item.m_pnLocation.X + shiftX), (int)(item.m_pnLocation.Y + shiftY), 0);
                swuii.Transform = rotationMatrix * translateMatrix;

                if(font != null && item.m_strText != null)
                {
                    var fStringX = RoundToInt(-item.m_pnAnchor.X * fStringWidth);
                    var fStringY = RoundToInt(-item.m_pnAnchor.Y * fStringHeight);
                    var sizeTemp = item.m_rectFTextMeasured.Width;
                    var sizeTemp2 = item.m_rectFTextMeasured.Height;
                    // Moves the text box up by a fifth of the measured height and shrinks its last
                    // value by the same amount. For example, a height of 20 gives offsetFix 4, so
                    // the box starts 4 pixels higher.
                    var offsetFix = (int)(sizeTemp2 * 0.2);
                    var textBox = new RawRectangle(fStringX, fStringY - offsetFix, (int)sizeTemp, (int)sizeTemp2 - offsetFix);
                    RawColorBGRA rawColor;
                    rawColor.A = item.m_color.A;
                    rawColor.B = item.m_color.B;
                    rawColor.G = item.m_color.G;
                    rawColor.R = item.m_color.R;
                    font.DrawText(swuii, item.m_strText, textBox, FontDrawFlags.NoClip, rawColor);
                }
                swuii.Transform = Matrix.Identity;
            }
            swuii.End();
        }

        /// <summary>
        /// Draws one string, rotated about the location, with the anchor choosing which point of
        /// the text sits there. text must not be null, because Split is called on it before any
        /// other check.
        /// </summary>
        private void DrawStringOfTextsWithOffsetAndAngle_SharpDXText(string text, PointFloat location, PointFloat anchor, SharedFont font, ColorRD color, double angle, ref RectangleRD retBounds)
        {
            var lineCount = text.Split(new[] { '\n' }).Length;
            // For unrotated single-line text whose size is already known, the sprite path is
            // skipped. The centre point is worked out instead. With width 80 and anchor X 0, the
            // centre goes 40 pixels right, so the left edge falls on the location.
            if(angle == 0 && retBounds != RectangleRD.Empty && lineCount == 1)
            {
                var newPos = new PointFloat(location.X + RoundToInt(retBounds.Width * (0.5f - anchor.X)), location.Y + RoundToInt((retBounds.Height * (0.5f - anchor.Y))));
                DrawString(text, newPos, font, color, Alignment.Center, Alignment.Middle);
                return;
            }


            if(swukp == null)
            {
                return;
            }

            // This method uses its own sprite, swuig, apart from the batch sprite swuii.
            if(swuig == null)
            {
                swuig = new Sprite(swukp);
            }
            var m = font;

            var spriteFont = GetSelectFontContainer(m);

            // Measuring writes the size back through the ref parameter, so the caller can pass it
            // in next time and reach the fast path above.
            if(retBounds == RectangleRD.Empty)
            {
                retBounds = MeasureString(text, font);
            }
            var fStringWidth = retBounds.Width;
            var fStringHeight = retBounds.Height;

            var fRotationAngle = -(float)(Math.PI / 180 * angle);
            var fTranslateX = location.X;
            var fTranslateY = location.Y;
            var rotationMatrix = Matrix.RotationZ(fRotationAngle);
            // Unlike the batch path, the location here is not truncated, so the text can be placed
            // at fractional pixel positions.
            var translateTransform = Matrix.Translation(fTranslateX, fTranslateY, 0);
            var matrix = rotationMatrix * translateTransform;
            swuig.Begin(SpriteFlags.AlphaBlend);
            ApplyTextureStageStates(1, 5, 6);
            swuig.Transform = matrix;


            if(spriteFont != null && text != null)
            {
                var fStringX = RoundToInt(-anchor.X * fStringWidth);
                var fStringY = RoundToInt(-anchor.Y * fStringHeight);
                // This box is given as left, top, right and bottom, with the right and bottom
                // edges worked out from the anchored origin plus the size.
                var textBox = new RawRectangle(fStringX, fStringY, fStringX + (int)fStringWidth, fStringY + (int)fStringHeight);
                RawColorBGRA rawColor;
                rawColor.A = color.A;
                rawColor.B = color.B;
                rawColor.G = color.G;
                rawColor.R = color.R;
                spriteFont.DrawText(swuig, text, textBox, FontDrawFlags.NoClip, rawColor);
            }
            // Flush sends the queued text before End. The transform is reset afterwards, so later
            // use of swuig starts from identity.
            swuig.Flush();
            swuig.End();
            swuig.Transform = Matrix.Identity;
        }


		/// <summary>
		/// Copies tightly packed 32-bit pixel rows from unmanaged memory into level 0 of a texture.
		/// It pads each row with zero bytes when the texture pitch is wider than the row. The call
		/// does nothing for a null or disposed texture, or for a zero dimension.
		/// </summary>
		private static void SayTextureData(SharpDX.Direct3D9.Texture texture, IntPtr pixels, int iMaxDimension, int iMaxDimension2, int len)
		{
			if(texture == null || texture.IsDisposed || iMaxDimension == 0 || iMaxDimension2 == 0)
            {
                return;
            }

			DataStream dataStream = null;
			DataRectangle data = texture.LockRectangle(0, LockFlags.None, out dataStream);

			if(dataStream != null)
			{
				int pos = 0;
				int spriteW4 = 4 * iMaxDimension;
				int pitch = data.Pitch;
				// Row length and pitch can differ because the driver may align rows. For example,
				// a 100-pixel row is 400 bytes, so a 512-byte pitch needs 112 zero bytes after
				// each row.
				if(spriteW4 != pitch)
				{
					int diff = pitch - spriteW4;
					byte[] nulls = new byte[diff];
					for(int i = 0; i < iMaxDimension2; i++)
					{
						dataStream.Write(pixels, pos, spriteW4);
						dataStream.Write(nulls, 0, diff);
						pos += spriteW4;
					}
				}
				else
				{
					// When the pitch equals the row length, the rows are contiguous and one write
					// of len bytes fills the whole surface.
					dataStream.Write(pixels, 0, len);
				}
				dataStream.Dispose();
			}
			// The texture is unlocked even when no stream came back, so the lock above is always
			// released.
			texture.UnlockRectangle(0);
		}

        /// <summary>
        /// Captures either a texture's render target, when a non-negative id is given, or the
        /// device's first render target, as an IBitmapData. The surface obtained here is disposed
        /// after it has been wrapped.
        /// </summary>
        private IBitmapData TakeBitmap(ImageFileFormat imageFormat, int iTextureUVHashId = -1)
        {
            Surface backBuffer = null;
            if(0 <= iTextureUVHashId)
            {
                var tex = m_TextureUVContainer.GetItem(iTextureUVHashId);
                backBuffer = tex.GetRenderTargetSurface() as Surface;
            }
            else
            {
                backBuffer = swukp.GetRenderTarget(0);
            }
            // Without multisampling, the render target is first copied into a system-memory
            // surface. The bitmap is then built from that copy.
            if(swukd.MultiSampleType == MultisampleType.None)
            {
                var surface = Surface.CreateOffscreenPlain(swukp, backBuffer.Description.Width, backBuffer.Description.Height, backBuffer.Description.Format, Pool.SystemMemory);
                swukp.GetRenderTargetData(backBuffer, surface);
                var retBitmap = new BitmapDataD9(surface);
                surface.Dispose();
                surface = null;
                backBuffer.Dispose();
                backBuffer = null;
                return retBitmap;
            }
            else
            {
                var retBitmap = new BitmapDataD9(backBuffer);
                backBuffer.Dispose();
                backBuffer = null;
                return retBitmap;
            }
        }

        /// <summary>
        /// Same upload as the pointer overload, but from a managed byte array. The contiguous case
        /// writes the whole array, so its length must not be larger than the locked surface.
        /// </summary>
        private static void SayTextureData(SharpDX.Direct3D9.Texture texture, Byte[] pixels, int iMaxDimension, int iMaxDimension2)
        {
            if(texture == null || texture.IsDisposed || pixels == null
                || iMaxDimension == 0 || iMaxDimension2 == 0)
            {
                return;
            }

            DataStream dataStream = null;
            DataRectangle data = texture.LockRectangle(0, LockFlags.None, out dataStream);

            if(dataStream != null)
            {
                int pos = 0;
                int spriteW4 = 4 * iMaxDimension;
                int pitch = data.Pitch;
                if(spriteW4 != pitch)
                {
                    int diff = pitch - spriteW4;
                    byte[] nulls = new byte[diff];
                    for(int i = 0; i < iMaxDimension2; i++)
                    {
                        dataStream.Write(pixels, pos, spriteW4);
                        dataStream.Write(nulls, 0, diff);
                        pos += spriteW4;
                    }
                }
                else
                {
                    dataStream.Write(pixels, 0, pixels.Length);
                }
                dataStream.Dispose();
            }
            texture.UnlockRectangle(0);
        }

        /// <summary>
        /// Takes a texture out of the tracking list under the swukr lock. It does nothing if the
        /// list was never created.
        /// </summary>
        private void RemoveTexture(TextureUV texture)
        {
            lock(swukr)
            {
                if(swuij != null)
                {
                    swuij.Remove(texture);
                }
            }
        }

        /// <summary>
        /// Adds a texture to the tracking list under the same lock. A TextureUV also gets
        /// RemoveTexture as its removal callback, so it can take itself out of the list later.
        /// </summary>
        private void DebugTextures(TextureUVBase texture)
        {
            lock(swukr)
            {
                swuij.Add(texture);
                var uv = texture as TextureUV;
                if(uv != null)
                {
                    uv.m_RemoveCallback = RemoveTexture;
                }
            }
        }

        /// <summary>
        /// Scales the byte at offset 3 of every 4-byte texel in level 0 by iAlpha / 255. For
        /// example, with iAlpha 128 a byte of 255 becomes 128, and iAlpha 255 leaves every byte
        /// unchanged. The whole locked stream is processed, including any row padding.
        /// </summary>
        private static void RemoveAlpha85To255(SharpDX.Direct3D9.Texture texture, int iAlpha)
        {

            if(texture != null && !texture.IsDisposed)
            {
                DataStream dataStream = null;
                texture.LockRectangle(0, LockFlags.None, out dataStream);
                if(dataStream != null)
                {
                    int bufferSize = (int)dataStream.Length;
                    byte[] buff = new byte[dataStream.Length];
                    dataStream.ReadRange(buff, 0, bufferSize);
                    for(int i = 3; i < bufferSize; i = i + 4)
                    {
                        // The multiplication is done in int before the division, so 255 * 255
                        // cannot overflow a byte partway through.
                        buff[i] = (byte)((uint)(buff[i] * iAlpha) / 255);
                    }
                    // The stream is rewound after the read, so the write replaces the same bytes
                    // in place.
                    dataStream.Position = 0;
                    dataStream.WriteRange(buff);

                    dataStream.Dispose();
                }
                texture.UnlockRectangle(0);
            }
        }

        /// <summary>
        /// Treats the array as consecutive triangles of three points and rewrites each point from
        /// another point of its triangle. Y and Z are offset by factor times the midpoint's Y and Z
        /// divided by its W, and reverse flips the sign of that offset. Any points beyond the last
        /// full group of three are left unchanged.
        /// </summary>
        internal static void FixYZTransform(WedgeCoord[] transformedPoints, bool reverse)
        {
            int iVertexCount = transformedPoints.Length;
            int N3 = iVertexCount / 3;
            float factor = reverse ? -1F : 1F;
            // Each iteration reads and writes only its own three entries, so the parallel loop
            // never writes to an entry another iteration touches.
            Parallel.For(0, N3, ParallelSettings.Options, (i) =>
            {
                int I = i * 3;
                {
                    Vector4 midV = 0.5F * (transformedPoints[I].X + transformedPoints[I + 1].X);
                    transformedPoints[I].X = transformedPoints[I + 2].X;//Just leave one out of 3 and make it change the direction (use Y, also for Z)
                    transformedPoints[I].Y = transformedPoints[I + 2].Y + factor * midV.Y / midV.W;
                    transformedPoints[I].Z = transformedPoints[I + 2].Z + factor * midV.Z / midV.W;
                }

                {
                    Vector4 midV = 0.5F * (transformedPoints[I + 1].X + transformedPoints[I + 2].X);
                    transformedPoints[I + 1].X = transformedPoints[I].X;//Just leave one out of 3 and make it change the direction (use Y, also for Z)
                    transformedPoints[I + 1].Y = transformedPoints[I].Y + factor * midV.Y / midV.W;
                    transformedPoints[I + 1].Z = transformedPoints[I].Z + factor * midV.Z / midV.W;
                }


                {
                    Vector4 midV = 0.5F * (transformedPoints[I + 2].X + transformedPoints[I].X);
                    transformedPoints[I + 2].X = transformedPoints[I + 1].X;//Just leave one out of 3 and make it change the direction (use Y, also for Z)
                    transformedPoints[I + 2].Y = transformedPoints[I + 1].Y + factor * midV.Y / midV.W;
                    transformedPoints[I + 2].Z = transformedPoints[I + 1].Z + factor * midV.Z / midV.W;
                }
            });
        }

		/// <summary>
		/// Expands the given points into patterned hairline vertices and replaces drawData.m_points
		/// with a new array. Only position and colour are copied into each vertex.
		/// </summary>
		private void Set3DHairLineData(ref DrawDataD9 drawData, ref Vector3[] points, int[] arrayLength, LinePattern linePattern, int patternScale, bool connect)
		{
			var linePoints = CreatePatterned3DHairLine(points, null, connect, linePattern, patternScale, arrayLength);
            var iLength = linePoints.Length;
            drawData.m_points = new Vertex3D_D9[iLength];
            for(var iShader = 0; iShader < iLength; iShader++)
            {
                drawData.m_points[iShader].m_position = linePoints[iShader].Position;
                drawData.m_points[iShader].m_color = linePoints[iShader].Color;
            }
		}

        public override bool HasRenderedImage
        {
            get
            {
                return false;
            }
        }

        protected override void HeadlesStateChanged()
        {
        }

        /// <summary>
        /// Sets the device viewport with each value truncated to int and the depth range set to 0
        /// to 1. It returns the previous viewport, or RectangleRD.Empty if there is no device, in
        /// which case nothing changes.
        /// </summary>
        public override RectangleRD SetViewPort(RectangleRD viewPort)
        {
            var d3dViewPort = new RawViewport();
            d3dViewPort.X = (int)viewPort.X;
            d3dViewPort.Y = (int)viewPort.Y;
            d3dViewPort.Width = (int)viewPort.Width;
            d3dViewPort.Height = (int)viewPort.Height;
            d3dViewPort.MinDepth = 0;
            d3dViewPort.MaxDepth = 1;

            var oldViewport = RectangleRD.Empty;
            if(swukp != null)
            {
                oldViewport = new RectangleRD(swukp.Viewport.X, swukp.Viewport.Y, swukp.Viewport.Width, swukp.Viewport.Height);
                swukp.Viewport = d3dViewPort;
            }
            return oldViewport;
        }

        protected override void TransformDrawData3D(DrawData drawData, ref Matrix transformMatrix)
        {
            var drawDataD9 = drawData as DrawDataD9;
            if(drawDataD9 != null)
            {
                // Each index up to m_iMaxArrayLength is transformed in the first non-null array,
                // in the order tested below. Any other arrays on the same draw data are left as
                // they are.
                for(var iShader = 0; iShader < drawDataD9.m_iMaxArrayLength; iShader++)
                {
                    if(drawDataD9.m_pointsInQuads != null)
                    {
                        // Only the top-left and bottom-right corners are stored for a quad, so
                        // transforming these two moves the whole quad.
                        Vector3.Transform(ref drawDataD9.m_pointsInQuads[iShader].m_pntTopLeft, ref transformMatrix, out drawDataD9.m_pointsInQuads[iShader].m_pntTopLeft);
                        Vector3.Transform(ref drawDataD9.m_pointsInQuads[iShader].m_pntBottomRight, ref transformMatrix, out drawDataD9.m_pointsInQuads[iShader].m_pntBottomRight);
                    }
                    else if(drawDataD9.m_pointsInQuads2D != null)
                    {
                        Vector3.Transform(ref drawDataD9.m_pointsInQuads2D[iShader].m_pntTopLeft, ref transformMatrix, out drawDataD9.m_pointsInQuads2D[iShader].m_pntTopLeft);
                        Vector3.Transform(ref drawDataD9.m_pointsInQuads2D[iShader].m_pntBottomRight, ref transformMatrix, out drawDataD9.m_pointsInQuads2D[iShader].m_pntBottomRight);
                    }
                    else if(drawDataD9.m_points != null)
                    {
                        // These vertices keep separate x, y and z fields, so they are packed into
                        // a Vector3 for the transform and then written back.
                        var pt = new Vector3(drawDataD9.m_points[iShader].m_x, drawDataD9.m_points[iShader].m_y, drawDataD9.m_points[iShader].m_z);
                        Vector3.Transform(ref pt,  ref transformMatrix, out pt);
                        drawDataD9.m_points[iShader].m_x = pt.X;
                        drawDataD9.m_points[iShader].m_y = pt.Y;
                        drawDataD9.m_points[iShader].m_z = pt.Z;
                    }
                    else if(drawDataD9.m_real3DPoints != null)
                    {
                        var pt = new Vector3(drawDataD9.m_real3DPoints[iShader].m_x, drawDataD9.m_real3DPoints[iShader].m_y, drawDataD9.m_real3DPoints[iShader].m_z);
                        Vector3.Transform(ref pt,  ref transformMatrix, out pt);
                        drawDataD9.m_real3DPoints[iShader].m_x = pt.X;
                        drawDataD9.m_real3DPoints[iShader].m_y = pt.Y;
                        drawDataD9.m_real3DPoints[iShader].m_z = pt.Z;
                    }
                    else if(drawDataD9.m_pointsIn3DQuads != null)
                    {
                        Vector3.Transform(ref drawDataD9.m_pointsIn3DQuads[iShader].m_pntTopLeft, ref transformMatrix, out drawDataD9.m_pointsIn3DQuads[iShader].m_pntTopLeft);
                        Vector3.Transform(ref drawDataD9.m_pointsIn3DQuads[iShader].m_pntBottomRight, ref transformMatrix, out drawDataD9.m_pointsIn3DQuads[iShader].m_pntBottomRight);
                    }
                }
            }
        }

        public void UpdateDrawData(ref DrawData ddRef, float[][] aaSamples, int actualPointCount, int startBlockIndex, int endBlockIndex, int usedBlockCount, bool refreshAll)
        {
            System.Diagnostics.Debugger.Break();
        }

        public override void UpdateColumnDrawData(ref DrawData ddRef, DrawColumnData[] aPoints, int startColumnIndex, int endColumnIndex, bool refreshAll)
        {
            System.Diagnostics.Debugger.Break();
        }

        public void DrawWithDrawDataFloatArray(DrawData dd, int startIndex, int count, int indexOfSeries, float lineWidth, float yAxisMin, float yAxisMax)
        {
            System.Diagnostics.Debugger.Break();
        }

        public override void UpdateColorOffsetAndFactorConstantBuffers(ColorRD[] colors, float[][] aaOffsetsAndFactor)
        {
            System.Diagnostics.Debugger.Break();
        }

        public override void SetupFloatArrayDrawDataRenderState()
        {

        }

        /// <summary>
        /// Builds the outline points and the leftOuters flags for a basic cursor shape, then passes
        /// them on to build quad vertices for each centre point.
        /// </summary>
        CursorQuadVertex[] CreateQuadBasedBasicCursorShapes(PointFloat[] centerPoints, Shape shape, float size, float depthOffset, float fillDepth, int iPointCount)
        {
            RenderingEngineBase.CreateBasicCursorCommon(size, depthOffset, fillDepth, out Vector2[] points, out bool[] leftOuters);
            return CreateQuadBasedBasicCursorShapesCommon(centerPoints, shape, points, leftOuters, iPointCount);
        }

    }
}
