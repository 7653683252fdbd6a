/*
 * Renders one 3D surface series per call. If its geometry is flagged or missing, it is rebuilt
 * first. Highlight tinting, material, lighting and camera transforms are then applied, and the
 * fill, the wireframe and the contour lines are drawn in that order. When the renderer's current
 * effect is loaded, every stage selects the "bitmapFill" technique and picks a techniqueIndex and
 * textureCoordinateMode from the fill style, the palette type and the contour flags; otherwise the
 * same geometry is drawn with whatever fixed-function state is set. Material, Z-buffer, world
 * transform, textures and lights are changed per stage and put back afterwards, so the stage order
 * matters. The title border is drawn here, while the title text is returned as batch items for the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using Arction.RenderingDefinitions;
using SharpDX;
using Arction.RenderingEngine;
using Color = System.Drawing.Color;
using RectangleF = System.Drawing.RectangleF;
using Point = System.Drawing.Point;

namespace Arction.WinForms.Charting
{
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode, A.JE
	{
		#region Methods

		/// <summary>
		/// The list is created before anything else, so an invisible series returns an empty
		/// textItems. CurrentEffectLoaded is read once, and that result decides for every stage
		/// whether effect uniforms and techniques are set or the geometry is only drawn.
		/// </summary>
		private void PSC(Series3D.SurfaceSeries3DBase series, out List<BatchTextDrawItem> textItems)
		{
			textItems = new List<BatchTextDrawItem>();

			// Get state of the shader if custom shader is utilized.
			bool customShaderLoaded = m_rd.CurrentEffectLoaded();

			if (series.m_bVisible)
			{
				#region Create The surface data, if needed (created only when necessary). )               
				// A null ZY, AZ or BZ forces IZ to true, so the rebuild below runs instead of
				// drawing from missing members.
				if (series.ZY == null || series.AZ == null || series.BZ == null)
				{
					series.IZ = true;
				}

				// A rebuild runs when IZ is set, or when TMB is still null under a non-Solid fill.
				// A Solid fill with a null TMB does not by itself trigger a rebuild.
				if (series.IZ || (series.TMB == null && series.m_fillStyle != SurfaceFillStyle.Solid))
				{
					// YEC is called with the current view before GHC. Both run only on this
					// rebuild path, so ordinary frames reuse the existing data.
					series.YEC(m_view3D);

					// Trigger data interpolating.
					series.GHC();

					// Clearing the cached title size makes the title block at the end measure the
					// text again with BG on this frame.
					series.m_title.ICB = RectangleF.Empty;
				}
				#endregion

				// The view's lights are fetched once and reused for the fill stage and for the BTC
				// wireframe path.
				List<Arction.RenderingDefinitions.Light3D> m_lights = JRC(m_view3D);

				// mat starts from the series material, and only the highlight step changes it (its
				// Emissive). It feeds the effect's material uniforms and the SetMaterial call of
				// the bitmap fill.
				Arction.RenderingEngine.RenderingEngineBase.Material mat = series.m_material.UV;

				// AB is set to true in both highlight modes. Only the blink mode also advances ar
				// and takes its tint from ad.
				if (series.IsHighlighted())
				{
					Color effectHighlightColor;

					if (series.m_mouseHighlight == MouseOverHighlight.Blink)
					{
						series.AB = true;
						ar++;
						effectHighlightColor = ad;
					}
					else
					{
						series.AB = true;
						// Outside blink mode the tint is a fixed default colour, so the highlight
						// does not change from frame to frame.
						effectHighlightColor = DefaultColors.SimpleHighlightGradient;
					}

					// The emissive colour is blended toward the tint by CalculateGradient with a
					// factor of 50, so a highlighted surface glows while keeping its diffuse and
					// specular values.
					mat.Emissive = ExtensionsClass.CalculateGradient(mat.Emissive, effectHighlightColor, 50);
				}
				else
				{
					// Clearing AB when the series is not highlighted keeps the flag from staying
					// set after the mouse leaves.
					series.AB = false;
				}

				// The view's LBB material is the default for every draw in this method; only the
				// bitmap fill swaps in mat and then switches back.
				m_rd.SetMaterial(m_view3D.LBB);

				// Set material uniform buffers.
				if(customShaderLoaded == true)
				{
					// The material colours reach the effect as Color4 vectors, so the shader sees
					// the possibly tinted Emissive.
					m_rd.CurrentEffectSetValue("materialDiffuse", ExtensionsClass.ToColor4(mat.Diffuse).ToVector4());
					m_rd.CurrentEffectSetValue("materialEmissive", ExtensionsClass.ToColor4(mat.Emissive).ToVector4());
					m_rd.CurrentEffectSetValue("materialSpecular", ExtensionsClass.ToColor4(mat.Specular).ToVector4());
					m_rd.CurrentEffectSetValue("materialPower", mat.Power);

					// The offsets are the negated half dimensions: an X dimension of 200 gives a
					// viewSpaceT_X of -100.
					m_rd.CurrentEffectSetValue("viewSpaceT_X", -m_view3D.m_dimensions.m_fX / 2.0f);
					m_rd.CurrentEffectSetValue("viewSpaceT_Y", -m_view3D.m_dimensions.m_fY / 2.0f);
					m_rd.CurrentEffectSetValue("viewSpaceT_Z", -m_view3D.m_dimensions.m_fZ / 2.0f);
					m_rd.CurrentEffectSetValue("mouseHighlight", EL ? 1 : 0);
					// textureCoordinateMode starts at 0 here. Later stages overwrite it, and the
					// final block of the method sets 0 again.
					m_rd.CurrentEffectSetValue("textureCoordinateMode", 0);
					// Committing here makes these uniforms visible to the effect before any
					// technique begins.
					m_rd.CurrentEffectCommitChanges();
				}

				#region Draw Data

				// These three flags steer the technique indices of the fill and decide whether the
				// contour-line stage after the wireframe runs.
				bool fastContour = series.SHC();
				bool lineGridContour = series.THC();
				bool lineContour = series.VHC();
				
				// Scales the zone range into view Y units. With m_fY 100, m_dFastContourZoneRange
				// 10, and AZ's m_dMinimum 0 and m_dMaximum 50, the result is 100*10/50 = 20. Each
				// fill then passes half of that, 10, as lineWidth.
				double valueToGradient = m_view3D.m_dimensions.m_fY * series.m_dFastContourZoneRange / (series.AZ.m_dMaximum - series.AZ.m_dMinimum);

				this.XSC(series);

				// With m_bSuppressLighting set, null is passed as the light list, so the fill is
				// drawn unlit while the camera's VW still goes to SetLighting.
				if (!series.m_bSuppressLighting)
				{
					m_rd.SetLighting(m_lights, m_view3D.m_camera.VW);
				}
				else
				{
					m_rd.SetLighting(null, m_view3D.m_camera.VW);
				}

				// Specular is enabled before the fill and again before the wireframe.
				m_rd.SetRenderState(RenderState.SpecularEnable, true);

				// Draw data.
				if (fastContour || series.m_fillStyle != SurfaceFillStyle.Solid)
				{
					// This block is reached when fast contours are on or the fill is not Solid, so
					// a Solid fill without fast contours draws no fill here. Each style below sets
					// bitmapFill, the palette through MSC, the contour line colour and width, a
					// techniqueIndex, and the saturation, then commits.
					if (series.m_fillStyle == SurfaceFillStyle.Bitmap)
					{
						// The bitmap path needs the bitmap, its image and a loaded effect. If any
						// of them is missing, no fill is drawn and there is no fixed-function
						// fallback.
						if (series.m_bitmapFill != null && series.m_bitmapFill.m_image != null && customShaderLoaded)
						{
							m_rd.CurrentEffectSetTechnique("bitmapFill");

							// MSC receives the palette in every effect-based fill, the bitmap one
							// included.
							this.MSC(series.m_palette);

							m_rd.CurrentEffectSetValue("lineColor", ExtensionsClass.ToColor4(series.m_colorContourLine).ToVector4());
							m_rd.CurrentEffectSetValue("lineWidth", (float)(valueToGradient / 2.0));

							// Index 16 is used without fast contours, 17 with fast contours but no
							// line contours, and 18 when both are on.
							if (!fastContour)
							{
								m_rd.CurrentEffectSetValue("techniqueIndex", 16);
							}
							else if (fastContour && !lineContour)
							{
								m_rd.CurrentEffectSetValue("techniqueIndex", 17);
							}
							else
							{
								m_rd.CurrentEffectSetValue("techniqueIndex", 18);
							}

							// Mode 1 is set only by the bitmap fill. It stays in force until a
							// wireframe stage or the final reset overwrites it.
							m_rd.CurrentEffectSetValue("textureCoordinateMode", 1);
							
							// The saturation is divided by 100 before it is sent, so 75 becomes
							// 0.75.
							m_rd.CurrentEffectSetValue("colorSaturation", (float)(series.m_dColorSaturation / 100.0));

							Arction.WinForms.Charting.Views.View3D.BitmapFill3D bmpFill = series.m_bitmapFill;
							// The texture handle in J is created lazily and kept on the
							// BitmapFill3D. A negative handle or a disposed texture makes it be
							// built again from m_image and m_btImageAlpha, so the bitmap is not
							// uploaded on every frame.
							if (bmpFill.J < 0 || m_rd.IsTextureDisposed(bmpFill.J))
							{
								bmpFill.J = m_rd.CreateTexture(bmpFill.m_image, bmpFill.m_btImageAlpha, false);
							}

							// Set texture.
							m_rd.CurrentEffectSetTexture("quadTexture", bmpFill.J);

							// The commit comes after the texture is bound, so the pass samples the
							// bitmap.
							m_rd.CurrentEffectCommitChanges();

							// Only this style applies mat through SetMaterial, and LBB is restored
							// right after the draw.
							m_rd.SetMaterial(mat);

							// Set texture wrap mode.
							m_rd.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Mirror);
							// Mirror addressing on all three axes reflects the image at
							// coordinates outside 0..1 instead of clamping or repeating it.
							m_rd.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Mirror);
							m_rd.SetSamplerState(0, SamplerState.AddressW, TextureAddress.Mirror);

							// m_bAntialias selects linear filtering for both minification and
							// magnification; otherwise no filtering is set.
							if (bmpFill.m_bAntialias)
							{
								m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
								m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
							}
							else
							{
								m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.None);
								m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.None);
							}

							// Begin and pass 0 bracket the draw. Every effect draw in this method
							// uses a single pass.
							m_rd.CurrentEffectBegin();
							m_rd.CurrentEffectBeginPass(0);

							// The buffer-based draw returns false when it cannot be used, and the
							// same TMB is then drawn from its 3D draw data. Every fill path uses
							// this fallback pair.
							if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.TMB))
							{
								m_rd.DrawWith3DDrawData(series.TMB);
							}

							// IMPORTANT: release texture.
							m_rd.CurrentEffectEndPass();
							// The effect is ended before the texture is unbound, so the texture
							// stays bound for the whole pass.
							m_rd.CurrentEffectEnd();

							// Handle -1 clears the texture from both the effect variable and
							// sampler stage 0, so later stages do not sample the bitmap.
							m_rd.CurrentEffectSetTexture("quadTexture", -1);
							m_rd.SetTexture(0, -1);

							// Restore material.
							m_rd.SetMaterial(m_view3D.LBB);
						}
					}
					else
					{
						if (series.m_fillStyle == SurfaceFillStyle.Toned)
						{
							if (customShaderLoaded)
							{
								// In the Toned fill, the tone colour goes to quadTextureColor in
								// addition to the palette and contour-line settings.
								m_rd.CurrentEffectSetTechnique("bitmapFill");

								// Perform it basically as the fast contour technique.
								m_rd.CurrentEffectSetValue("quadTextureColor", ExtensionsClass.ToColor4(series.m_toneColor).ToVector4());
								m_rd.CurrentEffectSetValue("lineColor", ExtensionsClass.ToColor4(series.m_colorContourLine).ToVector4());
								m_rd.CurrentEffectSetValue("lineWidth", (float)(valueToGradient / 2.0));

								this.MSC(series.m_palette);

								m_rd.CurrentEffectSetValue("colorSaturation", (float)(series.m_dColorSaturation / 100.0));

								// Indices 8 and 9 need fast contours and a non-empty NQ. Otherwise
								// index 7 is used, even when fast contours are on.
								if (fastContour && series.m_palette.NQ.Count > 0)
								{
									if (!lineContour)
									{
										m_rd.CurrentEffectSetValue("techniqueIndex", 8);
									}
									else
									{
										m_rd.CurrentEffectSetValue("techniqueIndex", 9);
									}
								}
								else
								{
									m_rd.CurrentEffectSetValue("techniqueIndex", 7);
								}

								m_rd.CurrentEffectCommitChanges();

								m_rd.CurrentEffectBegin();
								m_rd.CurrentEffectBeginPass(0);

								if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.TMB))
								{
									m_rd.DrawWith3DDrawData(series.TMB);
								}

								m_rd.CurrentEffectEndPass();
								m_rd.CurrentEffectEnd();
							}
							else
							{
								// Without an effect the surface is drawn with whatever
								// fixed-function state is already set; the other fill styles do
								// the same.
								if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.TMB))
								{
									m_rd.DrawWith3DDrawData(series.TMB);
								}
							}
						}
						else if (series.m_fillStyle == SurfaceFillStyle.FromSurfacePoints)
						{
							if (customShaderLoaded)
							{
								m_rd.CurrentEffectSetTechnique("bitmapFill");

								this.MSC(series.m_palette);

								m_rd.CurrentEffectSetValue("lineColor", ExtensionsClass.ToColor4(series.m_colorContourLine).ToVector4());
								m_rd.CurrentEffectSetValue("lineWidth", (float)(valueToGradient / 2.0));

								// FromSurfacePoints uses 4 without fast contours, 5 with them, and
								// 6 when line contours are also on.
								if (fastContour)
								{
									if (!lineContour)
									{
										m_rd.CurrentEffectSetValue("techniqueIndex", 5);
									}
									else
									{
										m_rd.CurrentEffectSetValue("techniqueIndex", 6);
									}
								}
								else
								{
									m_rd.CurrentEffectSetValue("techniqueIndex", 4);
								}
								m_rd.CurrentEffectSetValue("colorSaturation", (float)(series.m_dColorSaturation / 100.0));

								m_rd.CurrentEffectCommitChanges();

								m_rd.CurrentEffectBegin();
								m_rd.CurrentEffectBeginPass(0);

								if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.TMB))
								{
									m_rd.DrawWith3DDrawData(series.TMB);
								}
								m_rd.CurrentEffectEndPass();
								m_rd.CurrentEffectEnd();
							}
							else
							{
								if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.TMB))
								{
									m_rd.DrawWith3DDrawData(series.TMB);
								}
							}
						}
						else if (series.m_fillStyle == SurfaceFillStyle.PalettedByY)
						{
							if (customShaderLoaded)
							{
								m_rd.CurrentEffectSetTechnique("bitmapFill");
								this.MSC(series.m_palette);

								m_rd.CurrentEffectSetValue("lineColor", ExtensionsClass.ToColor4(series.m_colorContourLine).ToVector4());
								m_rd.CurrentEffectSetValue("lineWidth", (float)(valueToGradient / 2.0));

								
								// An empty NQ falls back to index 1 regardless of the palette type
								// or the contour flags.
								if (series.m_palette.NQ.Count <= 0)
								{
									m_rd.CurrentEffectSetValue("techniqueIndex", 1);
								}
								else
								{
									// FixedSteps palettes use WG, 11 and 12, and other palette
									// types use ZG, XG and YG, for the same three contour cases.
									if (series.m_palette.m_type == PaletteType.FixedSteps)
									{
										if (!fastContour)
										{
											m_rd.CurrentEffectSetValue("techniqueIndex", WG);
										}
										else if (fastContour && !lineContour)
										{
											m_rd.CurrentEffectSetValue("techniqueIndex", 11);
										}
										else
										{
											m_rd.CurrentEffectSetValue("techniqueIndex", 12);
										}
									}
									else
									{
										if (!fastContour)
										{
											m_rd.CurrentEffectSetValue("techniqueIndex", ZG);
										}
										else if (fastContour && !lineContour)
										{
											m_rd.CurrentEffectSetValue("techniqueIndex", XG);
										}
										else
										{
											m_rd.CurrentEffectSetValue("techniqueIndex", YG);
										}
									}
								}

								m_rd.CurrentEffectSetValue("colorSaturation", (float)(series.m_dColorSaturation / 100.0));
								m_rd.CurrentEffectCommitChanges();

								m_rd.CurrentEffectBegin();
								m_rd.CurrentEffectBeginPass(0);

								if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.TMB))
								{
									m_rd.DrawWith3DDrawData(series.TMB);
								}
								m_rd.CurrentEffectEndPass();
								m_rd.CurrentEffectEnd();
							}
							else
							{
								if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.TMB))
								{
									m_rd.DrawWith3DDrawData(series.TMB);
								}
							}
						}
						else if (series.m_fillStyle == SurfaceFillStyle.PalettedByValue)
						{
							if (customShaderLoaded)
							{
								m_rd.CurrentEffectSetTechnique("bitmapFill");
								this.MSC(series.m_palette);

								m_rd.CurrentEffectSetValue("lineColor", ExtensionsClass.ToColor4(series.m_colorContourLine).ToVector4());
								m_rd.CurrentEffectSetValue("lineWidth", (float)(valueToGradient / 2.0));

								// PalettedByValue shares the PalettedByY index selection and
								// differs only by setting textureCoordinateMode to 3.
								m_rd.CurrentEffectSetValue("textureCoordinateMode", 3);
								
								if (series.m_palette.NQ.Count <= 0)
								{
									m_rd.CurrentEffectSetValue("techniqueIndex", 1);
								}
								else
								{
									if (series.m_palette.m_type == PaletteType.FixedSteps)
									{
										if (!fastContour)
										{
											m_rd.CurrentEffectSetValue("techniqueIndex", WG);
										}
										else if (fastContour && !lineContour)
										{
											m_rd.CurrentEffectSetValue("techniqueIndex", 11);
										}
										else
										{
											m_rd.CurrentEffectSetValue("techniqueIndex", 12);
										}
									}
									else
									{
										if (!fastContour)
										{
											m_rd.CurrentEffectSetValue("techniqueIndex", ZG);
										}
										else if (fastContour && !lineContour)
										{
											m_rd.CurrentEffectSetValue("techniqueIndex", XG);
										}
										else
										{
											m_rd.CurrentEffectSetValue("techniqueIndex", YG);
										}
									}
								}

								m_rd.CurrentEffectSetValue("colorSaturation", (float)(series.m_dColorSaturation / 100.0));
								m_rd.CurrentEffectCommitChanges();

								m_rd.CurrentEffectBegin();
								m_rd.CurrentEffectBeginPass(0);

								if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.TMB))
								{
									m_rd.DrawWith3DDrawData(series.TMB);
								}
								m_rd.CurrentEffectEndPass();
								m_rd.CurrentEffectEnd();
							}
							else
							{
								if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.TMB))
								{
									m_rd.DrawWith3DDrawData(series.TMB);
								}
							}
						}
						else if (series.m_fillStyle == SurfaceFillStyle.Solid)
						{
							if (customShaderLoaded)
							{
								m_rd.CurrentEffectSetTechnique("bitmapFill");

								this.MSC(series.m_palette);

								m_rd.CurrentEffectSetValue("lineColor", ExtensionsClass.ToColor4(series.m_colorContourLine).ToVector4());
								m_rd.CurrentEffectSetValue("lineWidth", (float)(valueToGradient / 2.0));

								// Solid picks 1, 2 or 3 following the same contour cases as the
								// bitmap fill.
								if (!fastContour)
								{
									m_rd.CurrentEffectSetValue("techniqueIndex", 1);
								}
								else if (fastContour && !lineContour)
								{
									m_rd.CurrentEffectSetValue("techniqueIndex", 2);
								}
								else
								{
									m_rd.CurrentEffectSetValue("techniqueIndex", 3);
								}
								m_rd.CurrentEffectSetValue("colorSaturation", (float)(series.m_dColorSaturation / 100.0));

								m_rd.CurrentEffectCommitChanges();

								m_rd.CurrentEffectBegin();
								m_rd.CurrentEffectBeginPass(0);

								if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.TMB))
								{
									m_rd.DrawWith3DDrawData(series.TMB);
								}
								m_rd.CurrentEffectEndPass();
								m_rd.CurrentEffectEnd();
							}
							else
							{
								if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.TMB))
								{
									m_rd.DrawWith3DDrawData(series.TMB);
								}
							}
						}
					}
				}

				// Draw wireframe.
				m_rd.SetRenderState(RenderState.SpecularEnable, true);

				// ATC, BTC, CTC and DTC are tested in this order, and only the first that holds
				// draws a wireframe, always from UMB.
				if (ATC(series))
				{
					// Mesh lines.
					if (series.m_lineStyleWireframe.m_fWidth > 1 && series.RHC())
					{

						// A width above 1 with RHC true takes this wide-line path with technique
						// 19. With no effect loaded, nothing is drawn for it, because the
						// fixed-function branch runs only when the width test fails.
						if (customShaderLoaded)
						{
							m_rd.CurrentEffectSetTechnique("bitmapFill");
							m_rd.CurrentEffectSetValue("techniqueIndex", 19);
							m_rd.CurrentEffectSetValue("textureCoordinateMode", 2);
							m_rd.CurrentEffectSetValue("lineWidth", series.m_lineStyleWireframe.m_fWidth);
							m_rd.CurrentEffectSetValue("wiredColor", ExtensionsClass.ToColor4(series.m_lineStyleWireframe.m_color).ToVector4());

							// View and projection come from the camera's TW and XW. Every
							// wireframe branch that sets state sets this pair before drawing.
							m_rd.SetTransform(TransformState.View, m_view3D.m_camera.TW);
							m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.XW);

							m_rd.CurrentEffectCommitChanges();

							// Prevent Z-buffer flickering.
							if (series.HNB)
							{
								// With HNB set, depth testing is turned off for the wire draw and
								// switched back on right after, so later geometry is depth tested
								// again.
								m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
							}

							// GTC is told whether line optimisation is NormalWithShading. It is
							// called with true once more after all wireframe branches.
							this.GTC(series.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.NormalWithShading);

							m_rd.CurrentEffectBegin();
							m_rd.CurrentEffectBeginPass(0);

							// When FNB is present, UMB is drawn through vertex buffers with GNB;
							// otherwise it is drawn from its 3D draw data.
							if (series.FNB != null)
							{
								m_rd.DrawWithVertexBufferData3D(series.UMB, series.GNB);
							}
							else
							{
								m_rd.DrawWith3DDrawData(series.UMB);
							}
							m_rd.CurrentEffectEndPass();
							m_rd.CurrentEffectEnd();

							// Restore Z-buffer reads.
							if (series.HNB)
							{
								m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
							}
						}
					}
					else
					{
						m_rd.SetTransform(TransformState.View, m_view3D.m_camera.TW);
						m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.XW);

						// Prevent Z-buffer flickering.
						if (series.HNB)
						{
							m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
						}

						this.GTC(series.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.NormalWithShading);

						if (series.FNB != null)
						{
							m_rd.DrawWithVertexBufferData3D(series.UMB, series.GNB);
						}
						else
						{
							m_rd.DrawWith3DDrawData(series.UMB);
						}

						// Restore Z-buffer reads.
						if (series.HNB)
						{
							m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
						}
					}
				}
				else if (BTC(series))
				{
					// Mesh lines.
					if (series.m_lineStyleWireframe.m_fWidth > 1 && series.RHC())
					{
						if (customShaderLoaded)
						{
							m_rd.CurrentEffectSetTechnique("bitmapFill");

							// BTC's wide-line path uses index 20 and, unlike ATC, sets no
							// wiredColor.
							m_rd.CurrentEffectSetValue("techniqueIndex", 20);
							m_rd.CurrentEffectSetValue("textureCoordinateMode", 2);

							m_rd.CurrentEffectSetValue("lineWidth", series.m_lineStyleWireframe.m_fWidth);

							m_rd.SetTransform(TransformState.View, m_view3D.m_camera.TW);
							m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.XW);

							m_rd.CurrentEffectCommitChanges();

							// Prevent Z-buffer flickering.
							if (series.HNB)
							{
								m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
							}

							this.GTC(series.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.NormalWithShading);

							m_rd.CurrentEffectBegin();
							m_rd.CurrentEffectBeginPass(0);

							if (series.FNB != null)
							{
								m_rd.DrawWithVertexBufferData3D(series.UMB, series.GNB);
							}
							else
							{
								m_rd.DrawWith3DDrawData(series.UMB);
							}
							m_rd.CurrentEffectEndPass();
							m_rd.CurrentEffectEnd();

							// Restore Z-buffer reads.
							if (series.HNB)
							{
								m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
							}
						}
					}
					else
					{
						// Set lights.
						if (!series.m_bSuppressLighting)
						{
							// Lighting is applied again here only when not suppressed. A
							// suppressed series keeps the null lighting set before the fill.
							m_rd.SetLighting(m_lights, m_view3D.m_camera.VW);
						}

						m_rd.SetTransform(TransformState.View, m_view3D.m_camera.TW);
						m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.XW);

						// Prevent Z-buffer flickering.
						if (series.HNB)
						{
							m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
						}

						this.GTC(series.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.NormalWithShading);

						if (series.FNB != null)
						{
							m_rd.DrawWithVertexBufferData3D(series.UMB, series.GNB);
						}
						else
						{
							m_rd.DrawWith3DDrawData(series.UMB);
						}

						// Restore Z-buffer reads.
						if (series.HNB)
						{
							m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
						}
					}
				}
				else if (CTC(series))
				{
					if (customShaderLoaded)
					{
						m_rd.CurrentEffectSetTechnique("bitmapFill");

						// Mesh lines.
						if (series.m_lineStyleWireframe.m_fWidth > 1 && series.RHC())
						{
							// FixedSteps palettes use index 21 and others DH, with
							// textureCoordinateMode 2 as in the ATC and BTC wide-line paths.
							if (series.m_palette.m_type == PaletteType.FixedSteps)
							{
								m_rd.CurrentEffectSetValue("techniqueIndex", 21);
							}
							else
							{
								m_rd.CurrentEffectSetValue("techniqueIndex", DH);
							}

							m_rd.CurrentEffectSetValue("textureCoordinateMode", 2);

							m_rd.CurrentEffectSetValue("lineWidth", series.m_lineStyleWireframe.m_fWidth);
							m_rd.CurrentEffectSetValue("wiredColor", ExtensionsClass.ToColor4(series.m_lineStyleWireframe.m_color).ToVector4());
						}
						else
						{
							// Thin lines take their colours from the palette with WG or ZG, the
							// same indices the paletted fills use without fast contours, at mode
							// 0.
							m_rd.CurrentEffectSetValue("colorSaturation", (float)(series.m_dColorSaturation / 100.0));
							m_rd.CurrentEffectSetValue("textureCoordinateMode", 0);

							if (series.m_palette.m_type == PaletteType.FixedSteps)
							{
								m_rd.CurrentEffectSetValue("techniqueIndex", WG);
							}
							else
							{
								m_rd.CurrentEffectSetValue("techniqueIndex", ZG);
							}
						}

						// Apply palette.
						this.NSC(series);

						m_rd.SetTransform(TransformState.View, m_view3D.m_camera.TW);
						m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.XW);

						// Prevent Z-buffer flickering.
						if (series.HNB)
						{
							m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
						}

						this.GTC(series.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.NormalWithShading);
						// The commit comes after NSC, the transforms, the Z state and GTC, just
						// before the pass begins.
						m_rd.CurrentEffectCommitChanges();

						m_rd.CurrentEffectBegin();
						m_rd.CurrentEffectBeginPass(0);

						if (series.FNB != null)
						{
							m_rd.DrawWithVertexBufferData3D(series.UMB, series.GNB);
						}
						else
						{
							m_rd.DrawWith3DDrawData(series.UMB);
						}

						m_rd.CurrentEffectEndPass();
						m_rd.CurrentEffectEnd();

						// Restore Z-buffer reads.
						if (series.HNB)
						{
							m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
						}
					}
					else
					{
						// Without an effect, CTC draws UMB without setting transforms, Z state or
						// GTC.
						if (series.FNB != null)
						{
							m_rd.DrawWithVertexBufferData3D(series.UMB, series.GNB);
						}
						else
						{
							m_rd.DrawWith3DDrawData(series.UMB);
						}
					}
				}
				else if (DTC(series))
				{
					if (customShaderLoaded)
					{
						m_rd.CurrentEffectSetTechnique("bitmapFill");

						// Mesh lines.
						if (series.m_lineStyleWireframe.m_fWidth > 1 && series.RHC())
						{
							if (series.m_palette.m_type == PaletteType.FixedSteps)
							{
								m_rd.CurrentEffectSetValue("techniqueIndex", 21);
							}
							else
							{
								m_rd.CurrentEffectSetValue("techniqueIndex", DH);
							}

							// DTC follows CTC but uses textureCoordinateMode 4 for wide lines.
							m_rd.CurrentEffectSetValue("textureCoordinateMode", 4);

							m_rd.CurrentEffectSetValue("lineWidth", series.m_lineStyleWireframe.m_fWidth);
							m_rd.CurrentEffectSetValue("wiredColor", ExtensionsClass.ToColor4(series.m_lineStyleWireframe.m_color).ToVector4());
						}
						else
						{
							m_rd.CurrentEffectSetValue("colorSaturation", (float)(series.m_dColorSaturation / 100.0));

							// Thin DTC lines use mode 5 under LowWithoutShading and mode 3
							// otherwise.
							if (series.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.LowWithoutShading)
							{
								m_rd.CurrentEffectSetValue("textureCoordinateMode", 5);
							}
							else
							{
								m_rd.CurrentEffectSetValue("textureCoordinateMode", 3);
							}

							if (series.m_palette.m_type == PaletteType.FixedSteps)
							{
								m_rd.CurrentEffectSetValue("techniqueIndex", WG);
							}
							else
							{
								m_rd.CurrentEffectSetValue("techniqueIndex", ZG);
							}
						}

						// Apply palette.
						this.NSC(series);

						m_rd.SetTransform(TransformState.View, m_view3D.m_camera.TW);
						m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.XW);

						// Prevent Z-buffer flickering.
						if (series.HNB)
						{
							m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
						}

						this.GTC(series.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.NormalWithShading);
						m_rd.CurrentEffectCommitChanges();

						m_rd.CurrentEffectBegin();
						m_rd.CurrentEffectBeginPass(0);

						if (series.FNB != null)
						{
							m_rd.DrawWithVertexBufferData3D(series.UMB, series.GNB);
						}
						else
						{
							m_rd.DrawWith3DDrawData(series.UMB);
						}

						m_rd.CurrentEffectEndPass();
						m_rd.CurrentEffectEnd();

						// Restore Z-buffer reads.
						if (series.HNB)
						{
							m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
						}
					}
					else
					{
						// Without an effect, DTC still calls GTC but sets no transforms and no Z
						// state.
						this.GTC(series.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.NormalWithShading);

						if (series.FNB != null)
						{
							m_rd.DrawWithVertexBufferData3D(series.UMB, series.GNB);
						}
						else
						{
							m_rd.DrawWith3DDrawData(series.UMB);
						}
					}
				}

				// GTC(true) runs after the wireframe stage, including when no branch above drew
				// anything.
				this.GTC(true);

				// Draw grid line contours.
				if (series.VMB != null && (fastContour || lineContour || lineGridContour))
				{
					// Contours are drawn only when VMB exists and at least one contour flag is on,
					// and they are drawn with GTC(false).
					m_rd.SetTransform(TransformState.View, m_view3D.m_camera.TW);
					m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.XW);
					this.GTC(false);

					// Contour x-axis lines.
					for (int i = 0; i < series.VMB.Length; i++)
					{
						// Each VMB entry is drawn as it stands for the x-axis contour lines.
						object drawData = series.VMB[i];
						m_rd.DrawWith3DDrawData(drawData);
					}

					// Contour z-axis lines.
					object mesh = series.WMB;

					// Unless both line and grid contours are on, WMB is recoloured once with
					// m_colorContourLine. With both on, each group takes its palette step colour
					// below.
					if (!(lineContour && lineGridContour))
					{
						m_rd.ChangeVerticeColors3D(mesh, series.m_colorContourLine);
					}

					for (int i = 0; i < series.VMB.Length; i++)
					{
						// XMB[i] holds the transforms for group i. A null XMB, or a null or empty
						// entry, skips that group.
						if (series.XMB != null)
						{
							// Every matrix places the single WMB mesh at a new spot, so three
							// matrices draw three lines. World is reset to identity after each
							// group so that later draws are not moved.
							SharpDX.Matrix[] transforms = series.XMB[i];
							if (transforms != null && transforms.Length > 0)
							{
								// Set contour color.
								if (lineContour && lineGridContour)
								{
									// Palette step i colours group i, so m_listSteps needs an
									// entry for every group drawn while both contour kinds are on.
									PaletteStep palStep = series.m_palette.m_listSteps[i];
									m_rd.ChangeVerticeColors3D(mesh, palStep.m_color);
								}

								// Draw contour lines with transforms.
								for (int j = 0; j < transforms.Length; j++)
								{
									// Set transformation.
									m_rd.SetTransform(TransformState.World, transforms[j]);

									// Draw geometry.
									m_rd.DrawMesh(mesh);
								}

								// IMPORTANT : Restore to default world transform value.
								m_rd.SetTransform(TransformState.World, SharpDX.Matrix.Identity);
							}
						}
					}
				}
				#endregion

				// After the ATC or BTC fixed-function wire draw, the lights set for the fill, or
				// applied again by BTC, are switched off. The wide-line case leaves them as they
				// are.
				if (ATC(series) || BTC(series))
				{
					if (!(series.m_lineStyleWireframe.m_fWidth > 1 && series.RHC()))
					{
						m_rd.DisableLights();
					}
				}
				#region Draw title

				// Update title.
				if (series.m_title.m_bVisible)
				{
					// The title's world offset is projected to the screen by RVD and truncated to
					// whole pixels.
					SharpDX.Vector2 vScreen = m_view3D.RVD(new SharpDX.Vector3((float)series.m_title.m_worldOffset.X, (float)series.m_title.m_worldOffset.Y, (float)series.m_title.m_worldOffset.Z), false);

					// Set new screen coordinate.
					Point ptScreen = new Point((int)vScreen.X, (int)vScreen.Y);

					// Update size of the text.
					if (series.m_title.ICB.IsEmpty)
					{
						// BG measures the text only when ICB is empty, that is, on first use or
						// after a rebuild cleared it.
						series.m_title.ICB = BG(series.m_title.m_strTitleText, series.m_title.m_font);
					}


					BatchTextDrawItem titleItem = new BatchTextDrawItem(series.m_title, series.m_title, series.m_title.m_strTitleText, new PointFloat(ptScreen.X, ptScreen.Y), series.m_title.m_font, series.m_title.m_color, Alignment.Center, Alignment.Center, series.m_title.m_dAngle, ref series.m_title.ICB);
					// The shadow items from HFD are added before the title item, so they come
					// first in textItems.
					textItems.AddRange(series.m_title.m_shadow.HFD(titleItem));

					// Draw text.
					textItems.Add(titleItem);

					// The border rectangle is centred on the same point. At (200,100) with an ICB
					// of 80 by 20, it is (160,90,80,20).
					RectangleF titleRect = new RectangleF(ptScreen.X - series.m_title.ICB.Width / 2, ptScreen.Y - series.m_title.ICB.Height / 2, series.m_title.ICB.Width, series.m_title.ICB.Height);

					// Draw borders separately.
					this.FWC(titleRect, new PointFloat(0.5f, 0.5f), series.m_title.m_fill, false, RectangleF.Empty, series.m_title.m_dAngle, series.m_title.m_border.m_style, series.m_title.m_border.m_fWidth, series.m_title.m_border.m_color1, series.m_title.m_border.m_color2, false);
				}
				#endregion
			}

			// This block runs even for an invisible series. Restoring mode 0 and committing keeps
			// a mode set above from reaching the next draw that uses the effect. The single &
			// evaluates both operands.
			if (m_rd != null & customShaderLoaded)
			{
				// IMPORTANT!
				m_rd.CurrentEffectSetValue("textureCoordinateMode", 0);
				m_rd.CurrentEffectCommitChanges();
			}
		}
		#endregion
	}
}
