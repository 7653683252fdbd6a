/*
 * Draws bitmap-filled rectangles through the Direct3D 9 device held in swukp, in three layouts:
 * one image cropped to the requested size, one stretched image, or repeated tiles. Each can be
 * rotated around an anchor point and moved to a screen location. The rectangle-based overload
 * turns a target rectangle into a centre anchor and, for tiles, drops whole tiles outside the
 * visible rectangle before calling the anchor-based overload. ShiftDrawData2D offsets the vertices
 * of a copied 2D draw-data object. MakeRectListDrawData builds triangle-list vertices for a batch
 * of rectangles, with per-corner gradient colours and optional borders.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;

using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.Mathematics.Interop;
using RenderState = SharpDX.Direct3D9.RenderState;
using SamplerState = SharpDX.Direct3D9.SamplerState;
using TextureAddress = SharpDX.Direct3D9.TextureAddress;

namespace Arction.RenderingEngine9
{
	/// <summary>
	/// DirectX9 Rendering engine for Arction LightningChart native.
	/// </summary>
	public partial class RenderingEngine9 : RenderingEngineBase
	{
		/// <summary>
		/// The anchor is a fraction of the size that names the pivot placed at location. For
		/// example, anchor (0.5,0.5) with size 100x40 gives corners from (-50,-20) to (50,20)
		/// before rotation. The method returns false when textureID is negative, when swukp is
		/// null, or when the Tile layout yields no primitives, and true otherwise.
		/// </summary>
		public override bool DrawRotatedTexturedRect(PointFloat anchor, PointFloat location, SizeFloat size, int textureID, BitmapFillLayout layout, int srcImageWidth, int srcImageHeight, ColorRD bitmapTintColor, double angle, float borderInset)
		{
			bool result = false;
			if (textureID < 0 || swukp == null)
				return result;
			else
				result = true;
			swukp.SetRenderState(RenderState.AlphaBlendEnable, true);
			float w = size.Width;
			float h = size.Height;
			// Converts degrees to radians and negates the result. For angle 90, RotationZ(-π/2)
			// maps the local +X axis to (0,-1), which points up on a screen whose Y grows
			// downward.
			float angleInRadians = -(float)(Math.PI / 180 * angle);
			Vector2 location2 = new Vector2(location.X, location.Y);

			// m_fU and m_fV are the largest texture coordinates used by this image, and every
			// layout below scales its UVs from them.
			TextureItem image = m_TextureUVContainer.GetItem(textureID) as TextureItem;

			swukp.SetTexture(0, image.m_Texture);
				// PositionRhw marks the vertices as already in screen pixels, so no world or view
				// matrix is applied and the rotation must be done on the CPU below.
				swukp.VertexFormat = VertexFormat.Diffuse | VertexFormat.PositionRhw | VertexFormat.Texture1;
				TexturedVertex[] v = null;
				float texWidth = srcImageWidth;
				float texHeight = srcImageHeight;
				int primitiveCount = 0;
				int argb = bitmapTintColor.ToArgb();
				// A negative inset is clamped to 0, so the corners can only move inward.
				if (borderInset < 0)
					borderInset = 0;
				if (layout == BitmapFillLayout.None)
				{
					// None layout: the quad is at most the image's own size. For example, a
					// 200x100 image in w=150, h=120 gives a 150x100 quad.
					float reqWidth = Math.Min(texWidth, w);
					float reqHeight = Math.Min(texHeight, h);

					Vector2[] vecs = new Vector2[4];
					// The corners are stored top-left, top-right, bottom-right, bottom-left
					// relative to the anchor, and each is pulled inward by borderInset.
					vecs[0].X = -anchor.X * reqWidth + borderInset;
					vecs[0].Y = -anchor.Y * reqHeight + borderInset;
					vecs[1].X = (1 - anchor.X) * reqWidth - borderInset;
					vecs[1].Y = -anchor.Y * reqHeight + borderInset;

					vecs[2].X = (1 - anchor.X) * reqWidth - borderInset;
					vecs[2].Y = (1 - anchor.Y) * reqHeight - borderInset;
					vecs[3].X = -anchor.X * reqWidth + borderInset;
					vecs[3].Y = (1 - anchor.Y) * reqHeight - borderInset;

					//apply transformations
					Matrix mat = Matrix.RotationZ(angleInRadians) * Matrix.Translation(location2.X, location2.Y, 0);
					// Transforms the corners in place: it rotates them about the anchor, which
					// sits at the origin, and then translates them to location.
					Vector2.TransformCoordinate(vecs, ref mat, vecs);
					//apply transformations END

					float leftU = 0;
					float rightU = image.m_fU;
					float topV = 0;
					float bottomV = image.m_fV;
					// When swujh is false and a maximum coordinate is below 1, the starting
					// coordinate moves off 0. For example, rightU 0.75 and width 300 give leftU =
					// 0.75/301 ≈ 0.0025.
					if (!swujh)
					{
						//non-power-of-2-dimension texture support
						if (rightU != 1)
						{
							leftU = rightU / (srcImageWidth + 1f);
						}
						if (bottomV != 1)
						{
							topV = bottomV / (srcImageHeight + 1f);
						}
						//non-power-of-2-dimension texture support - END
					}

					//Change TextureUVContainer values to match shown image in bitmap cases when image shown is in pieces (not fully)
					if (w < texWidth)
					{
						// Crops the centre of the image by trimming equal amounts from both sides,
						// and this overwrites the leftU set above. For example, m_fU 1, texWidth
						// 200 and w 150 give leftU 0.125 and rightU 0.875.
						leftU = image.m_fU * (texWidth - w) / (2 * texWidth);
						rightU = image.m_fU - leftU;
					}
					if (h < texHeight)
					{
						topV = image.m_fV * (texHeight - h) / (2 * texHeight);
						bottomV = image.m_fV - topV;
					}


					primitiveCount = 2;
					v = new TexturedVertex[4];


					// The strip order here is top-left, top-right, bottom-left, bottom-right,
					// which makes two triangles covering the quad. The 0.5 shift follows the
					// Direct3D 9 rule that aligns texel centres with pixel centres.
					v[0] = new TexturedVertex(vecs[0].X - 0.5f, vecs[0].Y - 0.5f, 0, 1, argb, leftU, topV);
					v[2] = new TexturedVertex(vecs[3].X - 0.5f, vecs[3].Y - 0.5f, 0, 1, argb, leftU, bottomV);
					v[1] = new TexturedVertex(vecs[1].X - 0.5f, vecs[1].Y - 0.5f, 0, 1, argb, rightU, topV);
					v[3] = new TexturedVertex(vecs[2].X - 0.5f, vecs[2].Y - 0.5f, 0, 1, argb, rightU, bottomV);

					swukp.DrawUserPrimitives(PrimitiveType.TriangleStrip, primitiveCount, v);
				}
				else if (layout == BitmapFillLayout.Stretch)
				{
					// Stretch layout: the quad spans the full size, and borderInset is not
					// applied.
					Vector2[] vecs = new Vector2[4];
					vecs[0].X = -anchor.X * w;
					vecs[0].Y = -anchor.Y * h;
					vecs[1].X = (1 - anchor.X) * w;
					vecs[1].Y = -anchor.Y * h;

					vecs[2].X = (1 - anchor.X) * w;
					vecs[2].Y = (1 - anchor.Y) * h;
					vecs[3].X = -anchor.X * w;
					vecs[3].Y = (1 - anchor.Y) * h;

					float leftU = 0;
					float topV = 0;

					float rightU = image.m_fU;
					float bottomV = image.m_fV;

					// Wrap is the fallback when swukq is false. In that case Wrap is what gets
					// written back after the border cut below.
					TextureAddress uAdd = TextureAddress.Wrap;
					TextureAddress vAdd = TextureAddress.Wrap;
					bool changedSamplers = false;
					if (swukq)
					{
						uAdd = (TextureAddress)swukp.GetSamplerState(0, SamplerState.AddressU);
						vAdd = (TextureAddress)swukp.GetSamplerState(0, SamplerState.AddressV);
					}

					//cut overlaps
					//If even part of the bitmap image (texture) is visible in LCNET viewport, then take only the visible part of the texture and set its vertices exactly in the corners of the LCNET viewport (to avoid hightlighted boarders because of bilinear filtering).
					if (angleInRadians == 0f &&
						vecs[0].X < -m_iBackBufferW && m_iBackBufferW * 2 < vecs[2].X && //If the unrotated, stretched texture x coordinates are outside LCNET viewport from both sides (left and right).
						vecs[0].Y < -m_iBackBufferH && m_iBackBufferH * 2 < vecs[2].Y) //If the unrotated, stretched texture y coordinates are outside LCNET viewport from both sides (top and bottom).
					{
						// w2 and h2 take the image's left and top edges as location minus half the
						// size.
						float w2 = location.X - w / 2;
						float h2 = location.Y - h / 2;
						// The quad is replaced by the backbuffer area inside the margins, already
						// in screen coordinates.
						vecs[0].X = m_iMarginLeft;                     vecs[0].Y = m_iMarginTop;
						vecs[1].X = m_iBackBufferW - m_iMarginRight;   vecs[1].Y = m_iMarginTop;
						vecs[2].X = m_iBackBufferW - m_iMarginRight; vecs[2].Y = m_iBackBufferH - m_iMarginBottom;
						vecs[3].X = m_iMarginLeft;                      vecs[3].Y = m_iBackBufferH - m_iMarginBottom;
						
						// Works out which part of the texture falls inside that area. For example,
						// with w=10000, location.X=500, margin 40 on each side and backbuffer
						// width 1000: w2=-4500, leftU=4540/10000=0.454, and
						// rightU=0.454+920/10000=0.546.
						leftU = (m_iMarginLeft - w2) / w;
						topV = (m_iMarginTop - h2) / h;
						rightU = leftU + (m_iBackBufferW - (m_iMarginLeft + m_iMarginRight)) / w;
						bottomV = topV + (m_iBackBufferH - (m_iMarginTop + m_iMarginBottom)) / h;

						// The corners are already in screen space and the angle is 0 here, so the
						// transform below leaves them unchanged.
						location2 = new Vector2(0, 0);

						// Border addressing is active only for this draw, and the earlier values
						// are written back after it.
						swukp.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Border);
						swukp.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Border);
						changedSamplers = true;
					}
					//cut overlaps - END

					//apply transformations
					Matrix mat = Matrix.RotationZ(angleInRadians) * Matrix.Translation(location2.X, location2.Y, 0);
					Vector2.TransformCoordinate(vecs, ref mat, vecs);
					//apply transformations END

					primitiveCount = 2;
					v = new TexturedVertex[4];

					// This order is bottom-left, top-left, bottom-right, top-right, which still
					// forms a two-triangle strip. Unlike the None layout, no half-pixel shift is
					// applied.
					v[1] = new TexturedVertex(vecs[0].X, vecs[0].Y, 0, 1, argb, leftU, topV);
					v[0] = new TexturedVertex(vecs[3].X, vecs[3].Y, 0, 1, argb, leftU, bottomV);
					v[3] = new TexturedVertex(vecs[1].X, vecs[1].Y, 0, 1, argb, rightU, topV);
					v[2] = new TexturedVertex(vecs[2].X, vecs[2].Y, 0, 1, argb, rightU, bottomV);

					swukp.DrawUserPrimitives(PrimitiveType.TriangleStrip, primitiveCount, v);


					if (changedSamplers)
					{
						swukp.SetSamplerState(0, SamplerState.AddressU, uAdd);
						swukp.SetSamplerState(0, SamplerState.AddressV, vAdd);
					}
				}
				else if (layout == BitmapFillLayout.Tile)
				{
					// Counts tiles by rounding up. For example, w=250 with a 100-pixel image gives
					// 3 columns. A zero image dimension leaves the count at 1.
					int countX = 1;
					if (srcImageWidth > 0)
						countX = (int)Math.Ceiling((double)w / srcImageWidth);
					int countY = 1;
					if (srcImageHeight > 0)
						countY = (int)Math.Ceiling((double)h / srcImageHeight);
					// There are two triangles per tile. The count drops below 1 only when ceil
					// yields 0 or less, for example with a zero or negative width or height.
					primitiveCount = countY * countX * 2;
					int vectorCount = countX * countY;
					Vector2[] vecs = new Vector2[4 * vectorCount];
					int iv = 0;

					if (primitiveCount < 1)
					{
						swukp.SetTexture(0, null);
						return false;
					}

					// x0 and y0 are the top-left of the tiled area relative to the anchor, plus
					// half a pixel.
					float x0 = -anchor.X * w + 0.5f;
					float y0 = -anchor.Y * h + 0.5f;
					TextureAddress uAdd = TextureAddress.Wrap;
					TextureAddress vAdd = TextureAddress.Wrap;
					if (swukq)
					{
						uAdd = (TextureAddress)swukp.GetSamplerState(0, SamplerState.AddressU);
						vAdd = (TextureAddress)swukp.GetSamplerState(0, SamplerState.AddressV);
					}


					// The rotated path uses a triangle list with 6 vertices per tile. Its
					// positions come from vecs after rotation.
					if (angle != 0.0)
					{
						v = new TexturedVertex[primitiveCount * 3];
						int iv2 = 0;
						float tu1, tu2, tv1, tv2, x1, x2, y1, y2;

						float leftU = 0;
						float rightU = image.m_fU;
						float topV = 0;
						float bottomV = image.m_fV;
						if (!swujh)
						{
							//non-power-of-2-dimension texture support
							if (rightU != 1)
							{
								leftU = rightU / (srcImageWidth + 1f);
							}
							if (bottomV != 1)
							{
								topV = bottomV / (srcImageHeight + 1f);
							}
							//non-power-of-2-dimension texture support - END
						}

						for (int ix = 0; ix < countX; ix++)
						{
							for (int iy = 0; iy < countY; iy++)
							{
								x1 = x0 + texWidth * ix;
								y1 = y0 + texHeight * iy;
								// The last tile in a row is cut short. For example, with w=250 and
								// a 100-pixel image, the third tile spans 50 pixels and gets
								// rightU = m_fU*0.5.
								if (ix == countX - 1)//if last in row
								{
									x2 = x0 + w;
									rightU = image.m_fU * (x2 - x1) / texWidth;
								}
								else
								{
									x2 = x1 + texWidth;
									rightU = image.m_fU;
								}
								if (iy == countY - 1)//if last in column
								{
									y2 = y0 + h;
									bottomV = image.m_fV * (y2 - y1) / texHeight;
								}
								else
								{
									y2 = y1 + texHeight;
									bottomV = image.m_fV;
								}
								tu1 = leftU;
								tu2 = rightU;
								tv1 = topV;
								tv2 = bottomV;

								// Tile corners are truncated to whole pixels before rotation and
								// stored top-left, top-right, bottom-right, bottom-left.
								vecs[iv].X = (int)x1;
								vecs[iv++].Y = (int)y1;
								vecs[iv].X = (int)x2;
								vecs[iv++].Y = (int)y1;
								vecs[iv].X = (int)x2;
								vecs[iv++].Y = (int)y2;
								vecs[iv].X = (int)x1;
								vecs[iv++].Y = (int)y2;



								// The positions are placeholders filled after the transform. The
								// triangles are (TL,TR,BL) and (BL,TR,BR), matching the
								// 0,1,3,3,1,2 copy order below.
								v[iv2++] = new TexturedVertex(-1, -1, 0, 1, argb, tu1, tv1);
								v[iv2++] = new TexturedVertex(-1, -1, 0, 1, argb, tu2, tv1);
								v[iv2++] = new TexturedVertex(-1, -1, 0, 1, argb, tu1, tv2);

								v[iv2++] = new TexturedVertex(-1, -1, 0, 1, argb, tu1, tv2);
								v[iv2++] = new TexturedVertex(-1, -1, 0, 1, argb, tu2, tv1);
								v[iv2++] = new TexturedVertex(-1, -1, 0, 1, argb, tu2, tv2);
							}
						}
						//apply rotating transformations
						Matrix mat = Matrix.RotationZ(angleInRadians) * Matrix.Translation(location2.X, location2.Y, 0);
						Vector2.TransformCoordinate(vecs, ref mat, vecs);
						//apply rotating transformations END

						iv2 = 0;
						//build array v2 from tranformed vecs
						for (int i = 0; i < vectorCount; i++)
						{
							// vecs and v were both filled column by column in the same loop order,
							// so group i of four corners belongs to the six vertices starting at
							// 6*i.
							v[iv2].X = vecs[i * 4].X;
							v[iv2++].Y = vecs[i * 4].Y;

							v[iv2].X = vecs[i * 4 + 1].X;
							v[iv2++].Y = vecs[i * 4 + 1].Y;

							v[iv2].X = vecs[i * 4 + 3].X;
							v[iv2++].Y = vecs[i * 4 + 3].Y;

							v[iv2].X = vecs[i * 4 + 3].X;
							v[iv2++].Y = vecs[i * 4 + 3].Y;

							v[iv2].X = vecs[i * 4 + 1].X;
							v[iv2++].Y = vecs[i * 4 + 1].Y;

							v[iv2].X = vecs[i * 4 + 2].X;
							v[iv2++].Y = vecs[i * 4 + 2].Y;
						}

						// v.Length/3 equals primitiveCount, which is two per tile.
						swukp.DrawUserPrimitives(PrimitiveType.TriangleList, v.Length / 3, v);
					}
					else
					{
						// The unrotated path limits drawing to the tiled area, intersected with
						// any clip already set. The earlier clip is put back after drawing.
						RectangleRD rt1 = GetClipRect();
						RectangleRD rt2 = new RectangleRD((int)(x0 + location.X - 1), (int)(y0 + location.Y - 1), (int)size.Width, (int)size.Height);
						if (rt1 != RectangleRD.Empty)
							rt2.Intersect(rt1);
						if (rt2 != RectangleRD.Empty)
						{
							SetClipRect(rt2);
							// A single quad whose UVs run up to the tile counts, so Wrap
							// addressing repeats the image. For example, 3x2 tiles give U from 0
							// to 3 and V from 0 to 2.
							if (swuid)
							{
								v = new TexturedVertex[6];
								float texLeft = (int)(x0 + location.X);
								float texTop = (int)(y0 + location.Y);
								float texRight = texLeft + texWidth * countX - 0.5f; //Must drop 1px off the image renders for some reason!? //texture overlapping
								float texBottom = texTop + texHeight * countY - 0.5f;//Must drop 1px off the image renders for some reason!?
								float u = countX;
								float v2 = countY;
								//If drawing area is smaller than actual image.
								if (size.Width < texWidth)
								{
									// When the area is narrower than one image, only that fraction
									// of the texture is used. For example, a width of 50 with a
									// 200-pixel image gives u=0.25.
									u = size.Width / texWidth;
									texRight = texLeft + size.Width;
								}
								if (size.Height < texHeight)
								{
									v2 = size.Height / texHeight;
									texBottom = texTop + size.Height;
								}
								v[0].X = texLeft; v[0].Y = texTop; v[0].Z = 0; v[0].U = 0; v[0].V = 0; v[0].D = argb;
								v[1].X = texRight; v[1].Y = texTop; v[1].Z = 0; v[1].U = u; v[1].V = 0; v[1].D = argb;
								v[2].X = texRight; v[2].Y = texBottom; v[2].Z = 0; v[2].U = u; v[2].V = v2; v[2].D = argb;

								v[3].X = texLeft; v[3].Y = texTop; v[3].Z = 0; v[3].U = 0; v[3].V = 0; v[3].D = argb;
								v[4].X = texRight; v[4].Y = texBottom; v[4].Z = 0; v[4].U = u; v[4].V = v2; v[4].D = argb;
								v[5].X = texLeft; v[5].Y = texBottom; v[5].Z = 0; v[5].U = 0; v[5].V = v2; v[5].D = argb;

								swukp.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Wrap);
								swukp.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Wrap);

								swukp.DrawUserPrimitives(PrimitiveType.TriangleList, v.Length / 3, v);
							}
							else
							{
								// Otherwise each tile is drawn as its own quad, shifted by half a
								// pixel.
								float texLeft = (int)(x0 + location.X) - 0.5f;
								float texTop = (int)(y0 + location.Y) - 0.5f;


								v = new TexturedVertex[4];

								primitiveCount = 2;

								//Actual texture image size within a viewport and outside of it: countX, countY
								countX = (int)Math.Ceiling((double)w / srcImageWidth); //(x-direction) textures that should be shown, but partly or lot of them may be outside of this viewport.
								// Tiles that reach past the clip rectangle are still drawn, and
								// the clip set above trims them.
								countY = (int)Math.Ceiling((double)h / srcImageHeight); //(y-direction) textures that should be shown, but partly or a lot of them may be outside of this viewport.
								v = new TexturedVertex[4];

								int argb2 = argb;
								float texU;
								float texV;

								for (int i = 0; i < 4; i++)
								{
									v[i].D = argb2;
									v[i].A = 1.0f;
									v[i].Z = 0;
								}

								//The texture image size is power of 2. Actual texture may be non-power-of-2 dimensions which is why its u,v coordinates are calculated below.
								texU = 1f;
								texV = 1f;
								// When swujh is true, TextureCoordinateMaxForNonPow2 supplies the
								// largest U and V for the image size, replacing 1.
								if (swujh)
								{
									//non-power-of-2-dimension texture support
									RenderingEngineBase.TextureCoordinateMaxForNonPow2(srcImageWidth, srcImageHeight, out texU, out texV);
									//non-power-of-2-dimension texture support - END
								}

								// The strip order is top-left, top-right, bottom-left,
								// bottom-right. The UVs stay the same for every tile, and only the
								// positions change in the loops.
								v[0].U = 0;
								v[0].V = 0;
								v[1].U = texU;
								v[1].V = 0;
								v[2].U = 0;
								v[2].V = texV;
								v[3].U = texU;
								v[3].V = texV;

								float tx = texLeft;
								// Steps by whole image sizes, columns in the outer loop and rows
								// in the inner loop, starting from texLeft and texTop.
								for (int ix = 0; ix < countX; ix++)
								{
									float xRight = tx + srcImageWidth;
									v[0].X = tx;
									v[1].X = xRight;
									v[2].X = tx;
									v[3].X = xRight;
									float ty = texTop;
									for (int iy = 0; iy < countY; iy++)
									{
										float yBottom = ty + srcImageHeight;
										v[0].Y = ty;
										v[1].Y = ty;
										v[2].Y = yBottom;
										v[3].Y = yBottom;

										swukp.DrawUserPrimitives(PrimitiveType.TriangleStrip, primitiveCount, v);
										ty += srcImageHeight;
									}
									tx += srcImageWidth;
								}
							}

							SetClipRect(rt1);
						}
					}

					// Writes back the addressing read earlier. When swukq is false, this step
					// leaves the sampler addressing unchanged.
					if (swukq)
					{
						swukp.SetSamplerState(0, SamplerState.AddressU, uAdd);
						swukp.SetSamplerState(0, SamplerState.AddressV, vAdd);
					}
				}
			// The texture is unbound and the vertex declaration reset, so later draws do not pick
			// up this texture or vertex format.
			swukp.VertexDeclaration = swujn;
			swukp.SetTexture(0, null);
			return result;
		}

		/// <summary>
		/// Uses the centre of rectTarget as the pivot, with integer halving. For example, X 10 and
		/// Width 101 give a centre X of 60.
		/// </summary>
		public override bool DrawRotatedTexturedRect(RectangleRD rectVisible, RectangleRD rectTarget, int texture, BitmapFillLayout layout, int srcImageWidth, int srcImageHeight, ColorRD bitmapTintColor, double angle, float borderInset)
		{
			PointFloat anchor = new PointFloat(0.5f, 0.5f);
			PointFloat position = new PointFloat(rectTarget.X + rectTarget.Width / 2, rectTarget.Y + rectTarget.Height / 2);
			SizeFloat size = new SizeFloat(rectTarget.Width, rectTarget.Height);
			if (layout == BitmapFillLayout.Tile)
			{
				// Cropping applies only to tiles, and only when the target reaches more than one
				// tile before the origin or past the visible rectangle.
				if (rectTarget.Left < -srcImageWidth || 
					rectTarget.Top < -srcImageHeight || 
					rectVisible.Right < rectTarget.Right - srcImageWidth || 
					rectVisible.Bottom < rectTarget.Bottom - srcImageHeight)
				{
					// MEMORY_USAGE: avoid creating unnecessary vertex array at axis tile fill area (vertex array becomes enormous if tiles are generated outside of visible area) (size is too big and based on target rectangle (vieport))
					// Crop area to visible rectangle
					float x = (float)(rectTarget.Left);
					float y = (float)(rectTarget.Top);
					float r = (float)(rectTarget.Right);
					float b = (float)(rectTarget.Bottom);
					// The left edge moves right by whole tiles, which keeps tile positions
					// unchanged. For example, with a 100-pixel image, target left -1050 and
					// visible left 0: x becomes -1050+1000 = -50.
					if(x < rectVisible.Left-srcImageWidth)
						x += srcImageWidth * (int)((rectVisible.Left - x) / (srcImageWidth));
					if(y < rectVisible.Top - srcImageHeight)
						y += srcImageHeight * (int)((rectVisible.Top - y) / (srcImageHeight));
					// The right edge moves left by whole tiles past the visible edge. For example,
					// r=2070, visible right 1000 and width 100 remove 10 tiles, leaving r=1070.
					if(rectVisible.Right < r+ srcImageWidth)
						r -= srcImageWidth * (int)((r - rectVisible.Right) / (srcImageWidth));
					if(rectVisible.Bottom < b+ srcImageHeight)
						b -= srcImageHeight * (int)((b - rectVisible.Bottom) / (srcImageHeight));
					// The cropped rectangle becomes the new centre and size, and the anchor stays
					// 0.5.
					position = new PointFloat(x + (r - x) / 2, y + (b - y) / 2);
					size = new SizeFloat(r-x, b-y);
				}
			}
			return this.DrawRotatedTexturedRect(anchor, position, size, texture, layout, srcImageWidth, srcImageHeight, bitmapTintColor, angle, borderInset);
		}

		/// <summary>
		/// Returns null when dd is not DrawData2D or fails IsValid(false). Otherwise the offsets
		/// are applied to the object returned by Copy, not to dd.
		/// </summary>
		public override DrawData ShiftDrawData2D(DrawData dd, float shiftX, float shiftY)
		{
			DrawData2D dd2 = dd as DrawData2D;
			if (dd2 == null)
				return null;
			if (!dd2.IsValid(false))
				return null;
			DrawData2D dd3 = (DrawData2D)dd2.Copy();
			if (shiftX != 0 || shiftY != 0)
				ShiftDrawData(dd3, shiftX, shiftY);
			return dd3;
		}

		/// <summary>
		/// Only the first non-null array is shifted, checked in the order vertices, verticesPnt,
		/// vertices2.
		/// </summary>
		private void ShiftDrawData(DrawData2D dd, float shiftX, float shiftY)
		{
			if (dd.vertices != null)
			{
				int len = dd.vertices.Length;
				for (int v = 0; v < len; v++)
				{
					dd.vertices[v].X += shiftX;
					dd.vertices[v].Y += shiftY;
				}
			}
			else if (dd.verticesPnt != null)
			{
				int len = dd.verticesPnt.Length;
				for (int v = 0; v < len; v++)
				{
					dd.verticesPnt[v].X += shiftX;
					dd.verticesPnt[v].Y += shiftY;
				}
			}
			else if (dd.vertices2 != null)
			{
				int len = dd.vertices2.Length;
				for (int v = 0; v < len; v++)
				{
					dd.vertices2[v].X += shiftX;
					dd.vertices2[v].Y += shiftY;
				}
			}
		}

		/// <summary>
		/// Creates the index/vertex buffers and the matrix data arrays.
		/// </summary>
		public override DrawData MakeRectListDrawData(RectangleRD[] rectangles, ColorRD color, ColorRD colorGradient, Direction gradientDirection, float borderWidth, ColorRD borderColor)
		{
			DrawDataType type = DrawDataType.RectListNoBorders;
			custom2[] triangle = null;
			DrawData2D dd = new DrawData2D(this);
			dd.type = type;
			int noOfRects = rectangles.Length;
			// Each rectangle needs 6 vertices for its fill. With borders it needs 6 more per side,
			// 30 in all, so 10 bordered rectangles reserve 300 vertices.
			int vertixCount = noOfRects * 2 * 3;
			bool isborders = false;
			if (borderWidth > 0)
			{
				isborders = true;
				vertixCount = noOfRects * 4 * 2 * 3 + noOfRects * 2 * 3;
			}
			triangle = new custom2[vertixCount];
			//color vertices
			int col1 = color.ToArgb();
			int col2 = colorGradient.ToArgb();
			//corners of rectangle with a single color and gradient direction 'none'
			if (gradientDirection == Direction.None)
				col2 = col1;
			// The vertex loop below puts A at top-left, C at top-right, B at bottom-left and D at
			// bottom-right. Each direction branch therefore decides which corners get col1 and
			// which get col2.
			int cA = col1;
			int cB = col2;
			int cC = col1;
			int cD = col2;
			if (gradientDirection == Direction.LeftToRight || gradientDirection == Direction.RightToLeft) //from left to right is A->B, C->D
			{
				cA = col1;
				cB = col2;
				cC = col1;
				cD = col2;
			}
			else if (gradientDirection == Direction.TopToBottom) // A->D, B->C
			{
				cA = col2;
				cB = col1;
				cC = col2;
				cD = col1;
			}
			else if (gradientDirection == Direction.BottomToTop || gradientDirection == Direction.InsideBottomRightAndOutsideTopLeft) // A->C, B->D
			{
				cA = col1;
				cB = col1;
				cC = col2;
				cD = col2;
			}
			else if (gradientDirection == Direction.InsideTopLeftAndOutsideBottomRight)
			{
				cA = col2;
				cB = col2;
				cC = col1;
				cD = col1;
			}
			//color vertices END

			int k = 0;
			for (int r = 0; r < noOfRects; r++)
			{
				RectangleRD rect = rectangles[r];
				// Rectangles with zero width or height add no vertices, so k can end below the
				// reserved length.
				if (rect.Width != 0 && rect.Height != 0)
				{
					// The fill is two triangles: (TL,TR,BL) and (TR,BR,BL).
					triangle[k].X = rect.X;
					triangle[k].Y = rect.Y;
					triangle[k].Z = cA;
					k++;
					triangle[k].X = rect.X + rect.Width;
					triangle[k].Y = rect.Y;
					triangle[k].Z = cC;
					k++;
					triangle[k].X = rect.X;
					triangle[k].Y = rect.Y + rect.Height;
					triangle[k].Z = cB;
					k++;
					//second triangle
					triangle[k].X = rect.X + rect.Width;
					triangle[k].Y = rect.Y;
					triangle[k].Z = cC;
					k++;
					triangle[k].X = rect.X + rect.Width;
					triangle[k].Y = rect.Y + rect.Height;
					triangle[k].Z = cD;
					k++;
					triangle[k].X = rect.X;
					triangle[k].Y = rect.Y + rect.Height;
					triangle[k].Z = cB;
					k++;

					if (isborders)
					{
						// All 24 border vertices get the border colour first, and the loops below
						// then set only their positions.
						int argb = borderColor.ToArgb();
						for (int c = 0; c < 6 * 4; c++)
							triangle[k + c].Z = argb;

						//top side
						triangle[k].X = rect.X;
						// The top and bottom bands span the full width and are borderWidth tall.
						// The left and right bands fit between them, so no area is covered twice.
						// For example, a 100x50 rectangle with border 2 gives a top band at y
						// 0..2, a bottom band at y 48..50, and a left band at x 0..2, y 2..48.
						triangle[k].Y = rect.Y;
						k++;
						triangle[k].X = rect.X + rect.Width;
						triangle[k].Y = rect.Y;
						k++;
						triangle[k].X = rect.X;
						triangle[k].Y = rect.Y + borderWidth;
						k++;

						triangle[k].X = rect.X + rect.Width;
						triangle[k].Y = rect.Y;
						k++;
						triangle[k].X = rect.X + rect.Width;
						triangle[k].Y = rect.Y + borderWidth;
						k++;
						triangle[k].X = rect.X;
						triangle[k].Y = rect.Y + borderWidth;
						k++;

						//bottom side
						triangle[k].X = rect.X;
						triangle[k].Y = rect.Y + rect.Height - borderWidth;
						k++;
						triangle[k].X = rect.X + rect.Width;
						triangle[k].Y = rect.Y + rect.Height - borderWidth;
						k++;
						triangle[k].X = rect.X;
						triangle[k].Y = rect.Y + rect.Height;
						k++;

						triangle[k].X = rect.X + rect.Width;
						triangle[k].Y = rect.Y + rect.Height - borderWidth;
						k++;
						triangle[k].X = rect.X + rect.Width;
						triangle[k].Y = rect.Y + rect.Height;
						k++;
						triangle[k].X = rect.X;
						triangle[k].Y = rect.Y + rect.Height;
						k++;

						//left side
						triangle[k].X = rect.X;
						triangle[k].Y = rect.Y + borderWidth;
						k++;
						triangle[k].X = rect.X + borderWidth;
						triangle[k].Y = rect.Y + borderWidth;
						k++;
						triangle[k].X = rect.X;
						triangle[k].Y = rect.Y + rect.Height - borderWidth;
						k++;

						triangle[k].X = rect.X + borderWidth;
						triangle[k].Y = rect.Y + borderWidth;
						k++;
						triangle[k].X = rect.X + borderWidth;
						triangle[k].Y = rect.Y + rect.Height - borderWidth;
						k++;
						triangle[k].X = rect.X;
						triangle[k].Y = rect.Y + rect.Height - borderWidth;
						k++;
						//right side
						triangle[k].X = rect.X + rect.Width - borderWidth;
						triangle[k].Y = rect.Y + borderWidth;
						k++;
						triangle[k].X = rect.X + rect.Width;
						triangle[k].Y = rect.Y + borderWidth;
						k++;
						triangle[k].X = rect.X + rect.Width - borderWidth;
						triangle[k].Y = rect.Y + rect.Height - borderWidth;
						k++;

						triangle[k].X = rect.X + rect.Width;
						triangle[k].Y = rect.Y + borderWidth;
						k++;
						triangle[k].X = rect.X + rect.Width;
						triangle[k].Y = rect.Y + rect.Height - borderWidth;
						k++;
						triangle[k].X = rect.X + rect.Width - borderWidth;
						triangle[k].Y = rect.Y + rect.Height - borderWidth;
						k++;
					}
				}
			}
			// Trims the reserved slots left unused by skipped rectangles.
			if (triangle.Length != k)
				Array.Resize(ref triangle, k);
			// swuia chooses between storing the custom2 array as is and storing the result of
			// ConvertCustom2ToCustom3Array in verticesPnt.
			if (swuia)
				dd.vertices = triangle;
			else
				dd.verticesPnt = ConvertCustom2ToCustom3Array(triangle);
			return dd;
		}
	}
}
