/*
 * Measures and draws chart text, builds textures and draws flat shapes for the partial class JJ
 * through SharpDX Direct3D9. Each text entry point checks GD: High draws strings with GDI+ into an
 * off-screen bitmap taken from HB, copies it into a texture and passes that to UH, while other
 * settings draw with Direct3D9 fonts through the sprites BB or DB. Direct3D fonts come from
 * d3d_GetFontFromDictionary, which scales them by J.DCB and caches them in L.FontBuffers. Measured
 * text rectangles are written back into the HH entries or the ref argument so later calls skip
 * measuring. Each sprite drawing path calls JG(G, H, I) right after Begin, and new textures are
 * passed to LH.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SharpDX.Direct3D9;
using D3D = SharpDX.Direct3D;
using SharpDX;
using Arction.WPF.LightningChartUltimate.DirectX;
using Arction.WPF.LightningChartUltimate;
using System.Windows.Threading;

namespace A
{
	/// <summary>
	/// Direct3D9 specific routines.
	/// </summary>
	internal partial class JJ : SharpDX.Component
	{
		/// <summary>
		/// Reports the device condition as a Result. When UD is false it returns
		/// TD.TestCooperativeLevel() directly; otherwise it casts TD to DeviceEx, calls
		/// CheckDeviceState with RD and maps each DeviceState to the same-named ResultCode, so
		/// callers compare against one set of codes either way.
		/// </summary>
		internal SharpDX.Result CheckDeviceState()
		{
			Result ret = SharpDX.Direct3D9.ResultCode.Success;
			if (UD == false)
				return TD.TestCooperativeLevel();

			DeviceState state = (TD as DeviceEx).CheckDeviceState(RD);
			switch (state)
			{
				case DeviceState.DeviceHung: ret = SharpDX.Direct3D9.ResultCode.DeviceHung; break;
				case DeviceState.DeviceLost: ret = SharpDX.Direct3D9.ResultCode.DeviceLost; break;
				case DeviceState.DeviceRemoved: ret = SharpDX.Direct3D9.ResultCode.DeviceRemoved; break;
				case DeviceState.OutOfVideoMemory: ret = SharpDX.Direct3D9.ResultCode.OutOfVideoMemory; break;
				case DeviceState.PresentModeChanged: ret = SharpDX.Direct3D9.ResultCode.PresentModeChanged; break;
				case DeviceState.PresentOccluded: ret = SharpDX.Direct3D9.ResultCode.PresentOccluded; break;
				case DeviceState.Ok: ret = SharpDX.Direct3D9.ResultCode.Success; break;
				// Any DeviceState not listed above is reported as DeviceNotReset, not as Success.
				default: ret = SharpDX.Direct3D9.ResultCode.DeviceNotReset; break;
			}

			return ret;
		}


		/// <summary>
		/// Function safely (returns empty rectangle if not possible) to measure string size in this control.
		/// </summary>
		internal System.Drawing.Rectangle MeasureString(string s, System.Drawing.Font ft)
		{
			// A null TD, font or string, or an empty string, yields Rectangle.Empty, so callers
			// get a result without catching.
			if (TD == null || ft == null || s == null || s.Length == 0)
				return System.Drawing.Rectangle.Empty;

			// High quality measures with GDI+, the same API that draws text on the High path.
			if (this.GD == FontsRenderingQuality.High)
			{
				if (AE == null) //initializes graphics object if necessary...
					AE = System.Drawing.Graphics.FromHwnd(this.GE.Handle); 
				SizeF sz = AE.MeasureString(s, ft);
				// Adding 1 before the int cast keeps fractional sizes from being cut down: a
				// measured 40.3 by 12.6 becomes 41 by 13.
				return new System.Drawing.Rectangle(0, 0, (int)(sz.Width + 1), (int)(sz.Height + 1));
			}
			else
			{
				// Other qualities measure with the cached Direct3D font between BB Begin and End;
				// if no font comes back, the zero-sized rectangle below is returned.
				SharpDX.Direct3D9.Font df = this.d3d_GetFontFromDictionary(ft);
				SharpDX.Rectangle sz = new SharpDX.Rectangle();
				if (df != null)
				{
					BB.Begin(SpriteFlags.DoNotModifyRenderState);
					sz = df.MeasureText(BB, s, FontDrawFlags.NoClip);
					BB.End();
				}
				return new System.Drawing.Rectangle(sz.X, sz.Y, sz.Width, sz.Height);
			}
		}

		/// <summary>
		/// Returns the Direct3D font for a System.Drawing font, creating it on first use. When
		/// J.DCB differs from 1 the size is multiplied first, e.g. DCB 1.5 turns a 10 pt font into
		/// 15 pt, and the scaled font is the cache key.
		/// </summary>
		private SharpDX.Direct3D9.Font d3d_GetFontFromDictionary(System.Drawing.Font fn)
		{
			System.Drawing.Font ft = fn;
			bool hasToDispose = false;
			if (J.DCB != 1F)
			{
				ft = new System.Drawing.Font(fn.FontFamily, fn.Size * J.DCB, fn.Style, fn.Unit, fn.GdiCharSet, fn.GdiVerticalFont);
				hasToDispose = true;
			}
			if (ft == null)
			{
				throw new ChartException(ErrorType.InvalidPropertySetting, "Font with null value.", DateTime.Now);
			}

			SharpDX.Direct3D9.Font df; //font object.
			// The lookup works with a freshly built scaled font because System.Drawing.Font
			// compares by family, size, style, unit and character set rather than by reference.
			if (L.FontBuffers.ContainsKey(ft) == false)
			{
				df = d3d_CreateFontDI(this.TD, ft);
				L.FontBuffers.Add(ft, df);
			}
			else
				df = L.FontBuffers[ft];
			// Only the temporary scaled font built here is disposed; the caller's fn is left
			// alone.
			if (hasToDispose)
				ft.Dispose();
			return df;

		}

		/// <summary>
		/// Builds a Direct3D9 font from fn.Height, the line spacing in pixels, with width 0 so
		/// Direct3D derives it from the height. Weight is Bold or Normal from fn.Bold, and quality
		/// is ClearType unless GD is Low, which uses NonAntialiased.
		/// </summary>
		private SharpDX.Direct3D9.Font d3d_CreateFontDI(SharpDX.Direct3D9.Device dev, System.Drawing.Font fn)
		{
			if (TD == null)
				return null;
			FontWeight bold = FontWeight.Normal;
			if (fn.Bold)
				bold = FontWeight.Bold;


			FontQuality fq = FontQuality.ClearType;
			if (this.GD == FontsRenderingQuality.Low)
				fq = FontQuality.NonAntialiased;

			SharpDX.Direct3D9.Font ret = new SharpDX.Direct3D9.Font(dev, fn.Height, 0, bold, 0, fn.Italic, FontCharacterSet.Default, FontPrecision.Default, fq, FontPitchAndFamily.Default, fn.Name);
			// ToDispose registers the font with the SharpDX component so it is released with it;
			// the cache holds the same object.
			ToDispose(ret);
			return ret;
		}

		/// <summary>
		/// Chooses between GDI+ rendering (High) and Direct3D font rendering (every other GD value)
		/// for an unrotated string at l.
		/// </summary>
		internal void d3d_RenderFont(String s, PointFloat l, System.Drawing.Font fn, System.Drawing.Color cl, Alignment hAlign, Alignment vAlign)
		{
			if (this.GD == FontsRenderingQuality.High)
				d3d_RenderFontHQ(s, l, fn, cl, hAlign, vAlign); //AA
			else
				d3d_RenderFontLQ(s, l, fn, cl, hAlign, vAlign); //Higher performance, mostly for realtime but less aesthetic quality
		}
		#region d3d_RenderFontLQ
		/// <summary>
		/// Function renders String
		/// </summary>
		private void d3d_RenderFontLQ(String s, PointFloat l, System.Drawing.Font fn, System.Drawing.Color cl, Alignment hAlign, Alignment vAlign)
		{
			if (this.TD == null)
				return;

			SharpDX.Direct3D9.Font df = d3d_GetFontFromDictionary(fn);
			// l is truncated toward zero to whole pixels and the rectangle has zero size, so with
			// NoClip the alignment flags place the text relative to that point.
			SharpDX.Rectangle sz = new SharpDX.Rectangle((int)(l.X), (int)(l.Y), 0, 0);

			// The Right flag puts the text's right edge at l, which is what horizontal Near asks
			// for; Center centres on l and Left starts at l for Far.
			int flags = (int)FontDrawFlags.NoClip;
			if (hAlign == Alignment.Near) flags += (int)FontDrawFlags.Right;
			else if (hAlign == Alignment.Center) flags += (int)FontDrawFlags.Center;
			else if (hAlign == Alignment.Far) flags += (int)FontDrawFlags.Left;

			// Vertical flags follow the same scheme: Near uses Bottom, Center VerticalCenter, Far
			// Top; an unmatched value leaves only NoClip, which draws from the top-left at l.
			if (vAlign == Alignment.Near) flags += (int)FontDrawFlags.Bottom;
			else if (vAlign == Alignment.Center) flags += (int)FontDrawFlags.VerticalCenter;
			else if (vAlign == Alignment.Far) flags += (int)FontDrawFlags.Top;

			if (df != null)
			{
				BB.Begin(SpriteFlags.DoNotModifyRenderState);
				JG(G, H, I);
				df.DrawText(BB, s, sz, (FontDrawFlags)flags, new SharpDX.ColorBGRA(cl));
				BB.Flush();
				BB.End();
			}
		}

		/// <summary>
		/// Function renders String
		/// </summary>
		private void d3d_RenderFontHQ(String s, PointFloat l, System.Drawing.Font fn, System.Drawing.Color cl, Alignment horizontalAlignment, Alignment verticalAlignment)
		{
			// Wraps the single string into an HH with angle 0 and a fresh empty rectangle so it
			// goes through the same GDI+ list path as batched texts; the empty rectangle makes
			// that path measure it.
			System.Drawing.RectangleF textRect = new System.Drawing.RectangleF();
			HH txt = new HH(null, null, s, l, fn, cl, horizontalAlignment, verticalAlignment, 0, ref textRect);
			List<HH> txts = new List<HH>();
			txts.Add(txt);
			d3d_RenderFont(txts);
		}

		/// <summary>
		/// Render rotated string.
		/// </summary>
		internal void d3d_RenderFont(HH txt)
		{
			// Rotates a text about its centre and shifts it so its rotated bounds meet the anchor
			// as G and H request, then hands it to the relative-centre overload. A missing size is
			// measured once with DB and stored in J.
			if (txt.J == System.Drawing.Rectangle.Empty && txt.A != null)
			{
				SharpDX.Direct3D9.Font df = d3d_GetFontFromDictionary(txt.C);
				SharpDX.RectangleF sz = (SharpDX.RectangleF)df.MeasureText(this.DB, txt.A, FontDrawFlags.NoClip);
				txt.J = new System.Drawing.RectangleF(sz.X, sz.Y, sz.Width, sz.Height); //looks that this should be the exact size for 'text mip map' - no extra space allowed for this to work 100%.
			}

			float w = txt.J.Width, h = txt.J.Height;
			float alpha = (float)(-Math.PI / 180.0 * txt.I);

			int vertexCount = 4;
			Vector2[] Vs = new Vector2[vertexCount];
			Vs[0].X = -w / 2.0f; Vs[0].Y = -h / 2.0f;
			Vs[1].X = +w / 2.0f; Vs[1].Y = -h / 2.0f;
			Vs[2].X = +w / 2.0f; Vs[2].Y = +h / 2.0f;
			Vs[3].X = -w / 2.0f; Vs[3].Y = +h / 2.0f;

			Matrix rm = Matrix.RotationZ(alpha);
			for (int i = 0; i < vertexCount; i++)
				Vs[i] = Vector2.TransformCoordinate(Vs[i], rm);

			// Extents of the rotated corners. Example: w = 100, h = 20, I = 90 puts the corners at
			// x = ±10 and y = ±50.
			float x_max = Single.MinValue, x_min = Single.MaxValue;
			float y_max = Single.MinValue, y_min = Single.MaxValue;
			for (int i = 0; i < vertexCount; i++)
			{
				if (Vs[i].X > x_max) x_max = Vs[i].X;
				if (Vs[i].X < x_min) x_min = Vs[i].X;
				if (Vs[i].Y > y_max) y_max = Vs[i].Y;
				if (Vs[i].Y < y_min) y_min = Vs[i].Y;
			}

			//Alignment
			float xToAdd = 0, yToAdd = 0;
			// Near moves the box left by its right extent so the rotated right edge ends at B, Far
			// moves it right by its left extent, and Center leaves it centred on B. With the
			// numbers above, Near gives xToAdd = -10.
			if (txt.G == Alignment.Near)
				xToAdd = -x_max;
			else if (txt.G == Alignment.Far)
				xToAdd = -x_min;

			if (txt.H == Alignment.Near)
				yToAdd = -y_max;
			else if (txt.H == Alignment.Far)
				yToAdd = -y_min;

			PointFloat _aligned = new PointFloat(txt.B.X + xToAdd, txt.B.Y + yToAdd);

			//lets use that same method instead
			this.d3d_RenderFont(txt.A, _aligned, txt.M, txt.C, txt.F, txt.I, ref txt.J);
		}


		/// <summary>
		/// Rotates a W by H box centred on the origin by angle in radians, not degrees, and returns
		/// the extents of its corners. Example: W = 100, H = 20, angle 0 gives max X 50, min X -50,
		/// max Y 10, min Y -10.
		/// </summary>
		internal static void RotateBoundingBox(float W, float H, float angle, out float outputMaxX, out float outputMinX, out float outputMaxY, out float outputMinY)
		{
			int vertexCount = 4;
			Matrix rm = Matrix.RotationZ(angle);
			Vector2[] Vs = new Vector2[vertexCount];
			Vs[0].X = -W / 2.0f; Vs[0].Y = -H / 2.0f;
			Vs[1].X = +W / 2.0f; Vs[1].Y = -H / 2.0f;
			Vs[2].X = +W / 2.0f; Vs[2].Y = +H / 2.0f;
			Vs[3].X = -W / 2.0f; Vs[3].Y = +H / 2.0f;

			for (int i = 0; i < vertexCount; i++)
				Vs[i] = Vector2.TransformCoordinate(Vs[i], rm);

			// Extremes start at the opposite limits so the first corner replaces each of them.
			outputMaxX = Single.MinValue; 
			outputMinX = Single.MaxValue;
			outputMaxY = Single.MinValue; 
			outputMinY = Single.MaxValue;
			for (int i = 0; i < vertexCount; i++)
			{
				if (Vs[i].X > outputMaxX) 
					outputMaxX = Vs[i].X;
				if (Vs[i].X < outputMinX) 
					outputMinX = Vs[i].X;
				if (Vs[i].Y > outputMaxY) 
					outputMaxY = Vs[i].Y;
				if (Vs[i].Y < outputMinY) 
					outputMinY = Vs[i].Y;
			}
		}

		/// <summary>
		/// Draws a possibly rotated, possibly multi-line string whose point at relativeCenter,
		/// given as fractions of its width and height, lies at pos; t_rect carries the measured
		/// size between calls.
		/// </summary>
		internal void d3d_RenderFont(string s, PointFloat pos, PointFloat relativeCenter, System.Drawing.Font font, System.Drawing.Color cl, double angle, ref System.Drawing.RectangleF t_rect)
		{
			if (this.GD == FontsRenderingQuality.High)
				d3d_RenderFontHQ(s, pos, relativeCenter, font, cl, angle, ref t_rect);
			else
				d3d_RenderFontLQ(s, pos, relativeCenter, font, cl, angle, ref t_rect);
		}

		private void d3d_RenderFontHQ(string s, PointFloat pos, PointFloat relativeCenter, System.Drawing.Font font, System.Drawing.Color cl, double angle, ref System.Drawing.RectangleF t_rect)
		{
			// Centre alignments keep the High path from shifting the rotated box, so it is centred
			// on pos.
			HH txt = new HH(null, null, s, pos, font, cl, Alignment.Center, Alignment.Center, angle, ref t_rect);
			List<HH> txts = new List<HH>();
			txts.Add(txt);
			d3d_RenderFont(txts);
		}

		private void d3d_RenderFontLQ(string s, PointFloat pos, PointFloat relativeCenter, System.Drawing.Font font, System.Drawing.Color cl, double angle, ref System.Drawing.RectangleF t_rect)
		{
			// Counts lines by '\n', e.g. "a\nb" gives 2.
			int rows = s.Split(new Char[] { '\n' }).Length;
			// Fast path for unrotated one-line text of known size: the anchor is moved so centring
			// the text on it puts relativeCenter at pos. Example: width 80 and relativeCenter.X 0
			// shift pos.X by +40, so the text spans pos.X to pos.X + 80.
			if (angle == 0 && t_rect != System.Drawing.Rectangle.Empty && rows == 1)
			{
				PointFloat _aligned = new PointFloat(pos.X + MathRoutines.RoundToInt(t_rect.Width * (0.5f - relativeCenter.X)), pos.Y + MathRoutines.RoundToInt(t_rect.Height * (0.5f - relativeCenter.Y)));
				this.d3d_RenderFont(s, _aligned, font, cl, Alignment.Center, Alignment.Center);
				return;
			}

			if (TD == null)
				return;
			// BB is created on first use and registered for disposal.
			if (BB == null)
			{
				this.BB = new SharpDX.Direct3D9.Sprite(TD);
				this.ToDispose(this.BB);
			}
			SharpDX.Direct3D9.Font f = this.d3d_GetFontFromDictionary(font);
			// Measuring writes through the ref argument, so a caller that keeps t_rect avoids
			// measuring again.
			if (t_rect == System.Drawing.Rectangle.Empty)
				t_rect = this.MeasureString(s, font);

			float w = t_rect.Width, h = t_rect.Height;
			float alpha = -(float)(Math.PI / 180.0 * angle);

			Vector2 translation = new Vector2(pos.X, pos.Y);
			// With SharpDX row vectors, sprite points are rotated about the origin first and then
			// moved to pos, so the text turns around pos.
			Matrix m = Matrix.RotationZ(alpha) * Matrix.Translation(translation.X, translation.Y, 0);

			BB.Begin(SpriteFlags.DoNotModifyRenderState);
			JG(G, H, I);
			BB.Transform = m;

			if (f != null && s != null)
			{
				// Offsetting the layout rectangle by -relativeCenter times the size puts that
				// fraction of the text at the origin, the rotation pivot; e.g. relativeCenter
				// (0.5, 0.5) with an 80 by 14 text starts the rectangle at (-40, -7).
				SharpDX.Rectangle rc = new SharpDX.Rectangle(MathRoutines.RoundToInt(-relativeCenter.X * w), MathRoutines.RoundToInt(-relativeCenter.Y * h), (int)w, (int)h);
				f.DrawText(BB, s, rc, FontDrawFlags.NoClip, SharpDX.ColorBGRA.FromColor(cl));
			}
			BB.Flush();
			BB.End();
			//restore matrix to original state
			BB.Transform = Matrix.Identity;

		}

		/// <summary>
		/// Marks which pixels of rc hold at least one point, as a row-major array of rc.Width by
		/// rc.Height. Coordinates are truncated toward zero and points outside rc are ignored.
		/// </summary>
		internal bool[] CreatePointMask(PointFloat[] points, int pointCount, System.Drawing.Rectangle rc)
		{
			if (points == null)
				return null;

			int _w = rc.Width;
			int _h = rc.Height;
			int _x = rc.Left;
			int _y = rc.Top;

			int wh = _x + _w;
			int ht = _y + _h;

			int k;
			bool[] buffer = new bool[_w * _h]; //by default -set to false.
			int length = points.Length;
			for (int i = 0; i < length; i++)
			{
				int x = (int)points[i].X;
				int y = (int)points[i].Y;
				if (x >= _x && x < wh && y >= _y && y < ht)
				{
					// Example: rc at (10, 20) with width 100 and point (15.7, 22.3) gives x 15, y
					// 22 and k = 100 * 2 + 5 = 205.
					k = _w * (y - _y) + x - _x;
					buffer[k] = true;
				}
			}
			return buffer;
		}

		/// <summary>
		/// Creates new eternal texture with solid color (or empty one if needed) 
		/// </summary>
		/// <param name="bufferToSet"></param>
		/// <param name="bufferColor"></param>
		/// <param name="rect"></param>
		internal BB CreateEternalTexture(bool[] bufferToSet, System.Drawing.Color bufferColor, System.Drawing.Rectangle rect)
		{
			// A null mask gives null. Otherwise each true entry becomes one pixel of bufferColor
			// and each false entry stays zero, fully transparent; the bytes are then treated as
			// rect.Width by rect.Height pixels in row order.
			if (bufferToSet == null)
				return null;
			int _nw = rect.Width;
			int _nh = rect.Height;
			DG(false); //flush before texture allocation
			// now set the Image based on the Array because we are done "painting" the Array
			int len = bufferToSet.Length;
			byte[] buffer = new byte[len * 4];
			byte a = bufferColor.A;
			byte r = bufferColor.R;
			byte g = bufferColor.G;
			byte b = bufferColor.B;
			int fillColor = bufferColor.ToArgb();
			for (int u = 0; u < len; u++)
			{
				if (bufferToSet[u])
				{
					// Four bytes per pixel in B, G, R, A order, the memory layout of A8R8G8B8 on
					// little-endian hardware.
					int k = 4 * u;
					buffer[k] = b; //DirectX ARGB 32-bit uses Bytes
					buffer[k + 1] = g;
					buffer[k + 2] = r;
					buffer[k + 3] = a;
				}
			}

			BB fbt = CreateEternalTexture(buffer, _nw, _nh);

			return fbt;
		}

		/// <summary>
		/// Creates new eternal texture with texture data set if possible. 
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <returns>BufferedTexture</returns>
		internal unsafe BB CreateEternalTexture(byte[] buffer, int width, int height)
		{
			if (TD == null)
				return null; //no DirectX device properly initialized (you cannot call CreateTexture in such a case !)

			BB ret;
			try
			{
				float texFactorWidth = 1;
				float texFactorHeight = 1;
				// When CC is set, width and height are raised to the next power of two and the
				// image is copied into the top-left corner of a zero-filled buffer. Example: width
				// 100 gives ceil(log2 100) = 7, so 128, and texFactorWidth = 100 / 128 = 0.78125,
				// the fraction of the texture the image covers.
				if (CC)
				{
					int new_w = (int)Math.Pow(2, (int)Math.Ceiling(Math.Log(width, 2)));
					int new_h = (int)Math.Pow(2, (int)Math.Ceiling(Math.Log(height, 2)));
					if (new_w != width || new_h != height)
					{
						byte[] buffer_new = new byte[4 * new_w * new_h];
						int w_new = 0, h_new = 0;
						fixed (byte* fixed_buffer_new = buffer_new)
						{
							fixed (byte* fixed_buffer = buffer)
							{
								for (int i = 0; i < width; i++)
								{
									for (int u = 0; u < height; u++)
									{
										// Source rows are width pixels long and destination rows
										// new_w long, so each 4-byte pixel is copied as one int to
										// the same column and row.
										w_new = 4 * (u * width + i);
										h_new = 4 * (u * new_w + i);
										*(int*)(fixed_buffer_new + h_new) = *(int*)(fixed_buffer + w_new);
									}
								}
							}
						}
						texFactorWidth = (float)width / new_w;
						texFactorHeight = (float)height / new_h;
						width = new_w;
						height = new_h;
						buffer = buffer_new;
					}
				}
				// The texture is A8R8G8B8 with Dynamic usage in the default pool and mip level
				// count 0, filled by LF.O with the possibly padded buffer; A and B keep the
				// coverage factors, 1 when unpadded.
				ret = new BB(new Texture(TD, width, height, 0, Usage.Dynamic, Format.A8R8G8B8, Pool.Default));
				ret.H = this;
				LF.O(ret.G, buffer, width, height);
				ret.A = texFactorWidth;
				ret.B = texFactorHeight;
			}
			catch (SharpDXException err)
			{
				// On a SharpDX failure the error goes to ak when one is set and null is returned,
				// so callers must handle null.
				if (ak != null)
					ak(ErrorType.TextureCreateError, ChartTools.ErrorTypeToString(ErrorType.TextureCreateError), "Texture create error 1: (" + err.ToString(), this, null, DateTime.Now);
				return null;
			}
			// Only successfully created textures reach LH.
			if (ret != null)
				this.LH(ret);
			return ret;
		}


		/// <summary>
		/// Creates new eternal USER modifiable texture.
		/// </summary>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <returns></returns>
		internal BB CreateEternalUserTexture(int width, int height)
		{
			// Render-target texture of exactly width by height with one level and no pixel data; C
			// and F keep the size. Unlike CreateEternalTexture there is no power-of-two padding.
			if (TD == null)
				return null; //no DirectX device properly initialized (you cannot call CreateTexture in such a case !)

			BB ret;
			try
			{
				ret = new BB(new Texture(TD, width, height, 1, Usage.RenderTarget,
					Format.A8R8G8B8, Pool.Default));
				ret.H = this;
				ret.C = width;
				ret.F = height;
			}
			catch (SharpDXException)
			{
				if (ak != null)
					ak(ErrorType.TextureCreateError, ChartTools.ErrorTypeToString(ErrorType.TextureCreateError), "Texture create error 1: (", this, null, DateTime.Now);
				return null;
			}
			if (ret != null)
				this.LH(ret);
			return ret;
		}
		#endregion //d3d_RenderFontLQ

		/// <summary>
		/// Renders multiple strings.
		/// </summary>
		/// <param name="txts"></param>
		internal void RenderFonts(List<HH> txts)
		{
			// Same GD split as single strings: High draws through GDI+ bitmaps, other values
			// through Direct3D fonts in one DB sprite batch.
			if (this.GD == FontsRenderingQuality.High)
				d3d_RenderFont(txts);
			else
				d3d_RenderFontsLq(txts);
		}

		/// <summary>
		/// For each text, draws it with GDI+ into a transparent bitmap from HB sized to its rotated
		/// bounds, copies that bitmap into the texture textBuffer.C, and draws it with UH at the
		/// aligned position. HB is created from ED and FD on the first call.
		/// </summary>
		private void d3d_RenderFont(List<HH> texts)
		{
			if (TD == null)
				return;
			if (texts == null || texts.Count == 0)
				return;
			if (this.HB == null)
				this.HB = new OJ(this.ED, this.FD, this);

			foreach (HH textData in texts)
			{
				System.Drawing.Brush brush = new System.Drawing.SolidBrush(textData.F);
				if (textData.J == System.Drawing.Rectangle.Empty && textData.A != null) //save performance for often called texts...
					textData.J = this.MeasureString(textData.A, textData.C);

				float w = textData.J.Width, h = textData.J.Height;
				// alpha is in radians for RotateBoundingBox; the GDI+ rotation below takes
				// degrees.
				float alpha = -(float)(Math.PI / 180.0 * textData.I);
				float maxX, minX, maxY, minY;
				RotateBoundingBox(w, h, alpha, out maxX, out minX, out maxY, out minY);

				float xToAdd = 0, yToAdd = 0;
				if (textData.G == Alignment.Near)
					xToAdd = -maxX;
				else if (textData.G == Alignment.Far)
					xToAdd = -minX;

				if (textData.H == Alignment.Near)
					yToAdd = -maxY;
				else if (textData.H == Alignment.Far)
					yToAdd = -minY;

				// Buffer size is the rounded-up rotated extent, e.g. a 100 by 20 text at 90
				// degrees needs 20 by 100.
				int bufferWidth = (int)Math.Ceiling(maxX - minX);
				int bufferHeight = (int)Math.Ceiling(maxY - minY);
				NJ textBuffer = this.HB.H(bufferWidth, bufferHeight);
				// Clearing to Transparent leaves only this text's pixels in the buffer.
				textBuffer.F.Clear(System.Drawing.Color.Transparent);
				System.Drawing.Drawing2D.Matrix oldTransform = textBuffer.F.Transform;
				// Rotation by -I degrees is applied first and the Append translation moves the
				// origin to the buffer centre, so the layout rectangle centred on the origin lands
				// in the middle of the buffer.
				textBuffer.F.RotateTransform((float)(-textData.I));
				textBuffer.F.TranslateTransform((float)(bufferWidth / 2), (float)(bufferHeight / 2), System.Drawing.Drawing2D.MatrixOrder.Append);
				textBuffer.F.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				System.Drawing.RectangleF layout = new System.Drawing.RectangleF(-w / 2f, -h / 2f, w, h);
				textBuffer.F.DrawString(textData.A, textData.C, brush, layout);

				// The locked and copied region is textBuffer.A by textBuffer.A pixels, A * A * 4
				// bytes, and UH below is given A - 1 for both sizes.
				System.Drawing.Imaging.BitmapData data = textBuffer.B.LockBits(new System.Drawing.Rectangle(0, 0, textBuffer.A, textBuffer.A), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				LF.O(textBuffer.C.G, data.Scan0, textBuffer.A, textBuffer.A, textBuffer.A * textBuffer.A * 4);
				textBuffer.B.UnlockBits(data);

				// Top-left is anchor plus alignment offset minus half the buffer, with +0.5 and
				// the int cast rounding non-negative values. Example: B.X 200, xToAdd -50,
				// bufferWidth 100 gives 100.5, drawn at 100.
				UH(textBuffer.C, (int)(textData.B.X + xToAdd - bufferWidth / 2f + 0.5f), (int)(textData.B.Y + yToAdd - bufferHeight / 2f + 0.5f), textBuffer.A - 1, textBuffer.A - 1);
				// Restoring the saved transform undoes the rotation and translation before the
				// next text.
				textBuffer.F.Transform = oldTransform;
			}
		}

		/// <summary>
		/// Draws all texts in one DB sprite Begin and End pair, creating DB on first use; each text
		/// is measured once into J if empty, rotated about its layout origin and moved to its
		/// aligned anchor.
		/// </summary>
		private void d3d_RenderFontsLq(List<HH> texts)
		{
			if (TD == null)
				return;
			if (texts == null || texts.Count == 0)
				return;
			if (DB == null)
			{
				DB = new SharpDX.Direct3D9.Sprite(TD);
				this.ToDispose(DB);
			}
			DB.Begin(SpriteFlags.DoNotModifyRenderState);
			JG(G, H, I);

			foreach (HH textData in texts)
			{
				SharpDX.Direct3D9.Font f = this.d3d_GetFontFromDictionary(textData.C);
				if (textData.J == System.Drawing.Rectangle.Empty && textData.A != null)
				{
					SharpDX.RectangleF sz = (SharpDX.RectangleF)f.MeasureText(DB, textData.A, FontDrawFlags.NoClip);
					textData.J = new System.Drawing.RectangleF(sz.X, sz.Y, sz.Width, sz.Height);
				}

				//ROTATION STEP
				float w = textData.J.Width, h = textData.J.Height;
				// Same degree-to-radian conversion and rotated bounds as the High path; Near and
				// Far shift by the far or near extent so the rotated box ends at the anchor.
				float alpha = -(float)(Math.PI / 180.0 * textData.I);
				Matrix rm = Matrix.RotationZ(alpha);
				float maxX, minX, maxY, minY;
				RotateBoundingBox(w, h, alpha, out maxX, out minX, out maxY, out minY);

				float centerX = 0, centerY = 0;
				if (textData.G == Alignment.Near)
					centerX = -maxX; //need that minus
				else if (textData.G == Alignment.Far)
					centerX = -minX;

				if (textData.H == Alignment.Near)
					centerY = -maxY; //need that minus
				else if (textData.H == Alignment.Far)
					centerY = -minY;

				// The translation is truncated to whole pixels and applied after the rotation.
				Matrix translation = Matrix.Translation((int)(textData.B.X + centerX), (int)(textData.B.Y + centerY), 0);
				DB.Transform = rm * translation;

				if (f != null && textData.A != null)
				{
					float actualW = textData.J.Width, actualH = textData.J.Height;
					// The layout rectangle is offset by -M times the size, so the fraction M of
					// the text sits on the pivot.
					SharpDX.Rectangle rc = new SharpDX.Rectangle(MathRoutines.RoundToInt(-textData.M.X * actualW), MathRoutines.RoundToInt(-textData.M.Y * actualH), (int)actualW, (int)actualH);
					f.DrawText(DB, textData.A, rc, FontDrawFlags.NoClip, SharpDX.ColorBGRA.FromColor(textData.F));
				}
				// Resetting the transform per text keeps this text's rotation from carrying into
				// the next iteration or past End.
				DB.Transform = Matrix.Identity;
			}
			DB.End();
		}

		/// <summary>
		/// Builds a check box as a triangle list: four frame bars of two triangles each (24
		/// vertices) and, when check is set, a tick of four triangles (12 more). B and C receive x
		/// and y, F the ARGB colour.
		/// </summary>
		internal void drawCheckBox(int x, int y, int size, int frameWidth, bool check, System.Drawing.Color frameColor, System.Drawing.Color checkColor)
		{
			if (this.TD == null)
				return; /* device can be already null (if the thread finished its working while we still are working with the chart ...)  */

			int vertexCountBorder = 24;
			int vertexCountCheck = 12;
			int vertexCountTotal = vertexCountBorder;
			if (check) vertexCountTotal += vertexCountCheck;

			float xL = x;
			float yT = y;
			float side = size;
			float thick = frameWidth;

			YI[] vertices = new YI[vertexCountTotal];
			int currentVertexIndex = 0;
			int frameColor_ = frameColor.ToArgb();
			int checkColor_ = checkColor.ToArgb();

			for (int i = 0; i < vertexCountBorder; i++)
				vertices[currentVertexIndex + i].F = frameColor_;

			//top edge
			vertices[currentVertexIndex].B = xL; vertices[currentVertexIndex++].C = yT;
			vertices[currentVertexIndex].B = xL + side; vertices[currentVertexIndex++].C = yT + thick;
			vertices[currentVertexIndex].B = xL; vertices[currentVertexIndex++].C = yT + thick;

			vertices[currentVertexIndex].B = xL + side; vertices[currentVertexIndex++].C = yT;
			vertices[currentVertexIndex].B = xL + side; vertices[currentVertexIndex++].C = yT + thick;
			vertices[currentVertexIndex].B = xL; vertices[currentVertexIndex++].C = yT;

			//bottom edge
			vertices[currentVertexIndex].B = xL; vertices[currentVertexIndex++].C = yT + side - thick;
			vertices[currentVertexIndex].B = xL + side; vertices[currentVertexIndex++].C = yT + side;
			vertices[currentVertexIndex].B = xL; vertices[currentVertexIndex++].C = yT + side;

			vertices[currentVertexIndex].B = xL + side; vertices[currentVertexIndex++].C = yT + side - thick;
			vertices[currentVertexIndex].B = xL + side; vertices[currentVertexIndex++].C = yT + side;
			vertices[currentVertexIndex].B = xL; vertices[currentVertexIndex++].C = yT + side - thick;

			//left edge
			vertices[currentVertexIndex].B = xL; vertices[currentVertexIndex++].C = yT + thick;
			// Left and right bars run only from thick to side - thick vertically, so they don't
			// overlap the top and bottom bars. Example: size 16, frameWidth 2 gives top y 0..2,
			// bottom 14..16 and sides y 2..14.
			vertices[currentVertexIndex].B = xL + thick; vertices[currentVertexIndex++].C = yT + thick;
			vertices[currentVertexIndex].B = xL; vertices[currentVertexIndex++].C = yT + side - thick;

			vertices[currentVertexIndex].B = xL + thick; vertices[currentVertexIndex++].C = yT + thick;
			vertices[currentVertexIndex].B = xL + thick; vertices[currentVertexIndex++].C = yT + side - thick;
			vertices[currentVertexIndex].B = xL; vertices[currentVertexIndex++].C = yT + side - thick;

			//right edge
			vertices[currentVertexIndex].B = xL + side - thick; vertices[currentVertexIndex++].C = yT + thick;
			vertices[currentVertexIndex].B = xL + side; vertices[currentVertexIndex++].C = yT + thick;
			vertices[currentVertexIndex].B = xL + side - thick; vertices[currentVertexIndex++].C = yT + side - thick;

			vertices[currentVertexIndex].B = xL + side; vertices[currentVertexIndex++].C = yT + thick;
			vertices[currentVertexIndex].B = xL + side; vertices[currentVertexIndex++].C = yT + side - thick;
			vertices[currentVertexIndex].B = xL + side - thick; vertices[currentVertexIndex++].C = yT + side - thick;

			if (check)
			{
				for (int i = 0; i < vertexCountCheck; i++)
					vertices[currentVertexIndex + i].F = checkColor_;

				// Tick points are fractions of side, so it scales with the box; for side 20 the
				// first triangle runs from (3, 5) to (9, 11) and (9, 17) relative to x, y.
				vertices[currentVertexIndex].B = xL + side * 0.15f; vertices[currentVertexIndex++].C = yT + side * 0.25f;
				vertices[currentVertexIndex].B = xL + side * 0.45f; vertices[currentVertexIndex++].C = yT + side * 0.55f;
				vertices[currentVertexIndex].B = xL + side * 0.45f; vertices[currentVertexIndex++].C = yT + side * 0.85f;

				vertices[currentVertexIndex].B = xL + side * 0.15f; vertices[currentVertexIndex++].C = yT + side * 0.25f;
				vertices[currentVertexIndex].B = xL + side * 0.45f; vertices[currentVertexIndex++].C = yT + side * 0.85f;
				vertices[currentVertexIndex].B = xL + side * 0.15f; vertices[currentVertexIndex++].C = yT + side * 0.55f;

				vertices[currentVertexIndex].B = xL + side * 0.45f; vertices[currentVertexIndex++].C = yT + side * 0.55f;
				vertices[currentVertexIndex].B = xL + side * 0.85f; vertices[currentVertexIndex++].C = yT + side * 0.1f;
				vertices[currentVertexIndex].B = xL + side * 0.45f; vertices[currentVertexIndex++].C = yT + side * 0.85f;

				vertices[currentVertexIndex].B = xL + side * 0.45f; vertices[currentVertexIndex++].C = yT + side * 0.85f;
				vertices[currentVertexIndex].B = xL + side * 0.85f; vertices[currentVertexIndex++].C = yT + side * 0.1f;
				vertices[currentVertexIndex].B = xL + side * 0.85f; vertices[currentVertexIndex++].C = yT + side * 0.4f;
			}

			// M selects whether the vertices go to ZJ as YI or are first converted by LF.H to AJ.
			if (M)
				this.ZJ<YI>(PrimitiveType.TriangleList, vertices);
			else
				this.ZJ<AJ>(PrimitiveType.TriangleList, LF.H(vertices));
		}


		/// <summary>
		/// Fills pos with one colour as a triangle strip of four vertices.
		/// </summary>
		internal void drawRectangle(System.Drawing.RectangleF pos, System.Drawing.Color cl)
		{
			if (this.TD == null)
				return; /* device can be already null (if the thread finished its working while we still are working with the chart ...)  */

			//rectangle drawn as triangle strip of four vertices
			System.Drawing.RectangleF verticesPos = new System.Drawing.RectangleF(pos.X, pos.Y, pos.Width, pos.Height);
			int fillColor = cl.ToArgb();

			YI[] lvert = new YI[4];
			// Strip order is top-left, top-right, bottom-left, bottom-right, so triangles (0,1,2)
			// and (1,2,3) cover the rectangle; writing index 2 before 1 doesn't change that order.
			lvert[0] = new YI(verticesPos.X, verticesPos.Y, fillColor);
			lvert[2] = new YI(verticesPos.X, verticesPos.Bottom, fillColor);
			lvert[1] = new YI(verticesPos.Right, verticesPos.Y, fillColor);
			lvert[3] = new YI(verticesPos.Right, verticesPos.Bottom, fillColor);

			if (M)
				this.ZJ<YI>(PrimitiveType.TriangleStrip, lvert);
			else
				this.ZJ<AJ>(PrimitiveType.TriangleStrip, LF.H(lvert));

		}


	}
}
