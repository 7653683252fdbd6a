/*
 * Draws one 3D surface series into the chart's renderer and returns the text items for its title,
 * which the caller draws later in a batch. When the series is visible, dmwrz first rebuilds the
 * series geometry through yvwgk and wyorf if that is flagged or the data is missing. It then tints
 * the material for highlighting and loads the material and view sizes into the current effect.
 * After that it draws, in order, the fill chosen by m_fillStyle, the wireframe variant chosen by
 * dmwsk, dmwsl, dmwsm or dmwsn, the contour lines and markers, and the title frame. The renderer
 * m_rd, the view m_view3D and the blink counter wtefo are shared with the rest of the chart.
 * Whether or not the series is visible, Z testing and Z writing are switched back on at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;
using System.ComponentModel.Design;
using System.Windows.Automation.Peers;
using Arction.RenderingDefinitions;
using WinFormsApp = System.Windows.Forms.Application;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.SeriesPolar;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Views.ViewPie3D;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewSmith;
using Arction.Wpf.Charting.Maps;
using System.Windows.Media.Media3D;
using SharpDX;
using SharpDX.Mathematics.Interop;
using System.Drawing;
using System.Collections.Concurrent;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        /// <summary>
        /// Each shader path follows the same order: set the technique, set the values,
        /// CurrentEffectCommitChanges, CurrentEffectBegin/BeginPass, draw, EndPass/End. Values set
        /// after the commit are not applied to that draw. When no effect is loaded, the same
        /// geometry is drawn with plain draw calls and no effect parameters.
        /// </summary>
        private void dmwrz(Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase surfaceSeries, out System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            // A new list is created on every call, so the caller receives an empty list when the
            // series or its title is hidden.
            textItems = new System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem>();
			// This is read once, and every effect-based branch below tests this value rather than
			// asking the renderer again.
			bool effectLoaded = this.m_rd.CurrentEffectLoaded();
			if (surfaceSeries.m_bVisible)
			{
				// If any of these three is null, the full rebuild below is forced, so none of them
				// has to exist before the first draw.
				if (surfaceSeries.cjkwb == null || surfaceSeries.cjkwc == null || surfaceSeries.cjkwd == null)
				{
					surfaceSeries.cjkwk = true;
				}
                // Both rebuild branches also clear the cached title size, so the title is measured
                // again after geometry changes.
                if (surfaceSeries.cjkwk)
                {
                    surfaceSeries.yvwgk(m_view3D);
                    surfaceSeries.wyorf();
                    surfaceSeries.m_title.cjkzk = RectangleRD.Empty;
                }
                else if (surfaceSeries.cjlnd == null && surfaceSeries.m_fillStyle != SurfaceFillStyle.None)
                {
                    surfaceSeries.yvwgk(m_view3D);
                    surfaceSeries.wyorf();
                    surfaceSeries.m_title.cjkzk = RectangleRD.Empty;
                }
                // The lights are computed once here and reused both for the fill and again for the
                // thin wireframe drawn when dmwsl returns true.
                var lights = dmwqr(m_view3D);
				Arction.RenderingEngine.RenderingEngineBase.Material material = surfaceSeries.m_material.cjkti;
				// cjkks records on the series whether it is drawn highlighted in this frame. The
				// blink mode also advances wtefo once per highlighted draw and uses wteew as the
				// tint.
				if (surfaceSeries.IsHighlighted())
				{
					ColorRD highlightColor;
					if (surfaceSeries.m_mouseHighlight == MouseOverHighlight.Blink)
					{
						surfaceSeries.cjkks = true;
						this.wtefo++;
						highlightColor = this.wteew;
					}
					else
					{
						surfaceSeries.cjkks = true;
						highlightColor = DefaultColors.gwssh.qiqsc();
					}
					// The highlight tint enters only through the emissive color, which
					// CalculateGradient blends toward the highlight color with 50.0. Diffuse and
					// specular colors stay as they are.
					material.m_emissiveColor = material.m_emissiveColor.CalculateGradient(highlightColor, 50.0);
				}
				else
				{
					surfaceSeries.cjkks = false;
				}
				// The view's own material cjkyl is active while the effect is set up. Only the
				// bitmap path switches to the series material, and it restores cjkyl after
				// drawing.
				this.m_rd.SetMaterial(this.m_view3D.cjkyl);
				if (effectLoaded)
				{
					// The material's diffuse, emissive and specular colors and its specular power
					// go to the effect, converted with qiqxl, under keys looked up through
					// fxpqt.yfrbm.
					this.m_rd.CurrentEffectSetValue<RawColor4>(fxpqt.yfrbm(6104), material.m_diffuseColor.qiqxl());
					this.m_rd.CurrentEffectSetValue<RawColor4>(fxpqt.yfrbm(6059), material.m_emissiveColor.qiqxl());
					this.m_rd.CurrentEffectSetValue<RawColor4>(fxpqt.yfrbm(6077), material.m_specularColor.qiqxl());
					this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(6031), material.m_fSpecularPower);
					// The effect gets the negative half of each view dimension as a float. For
					// example, a width of 200, height 100 and depth 50 give -100, -50 and -25.
					this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(6033), (float)(-this.m_view3D.m_dimensions.m_dWidth / 2.0));
					this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(6044), (float)(-this.m_view3D.m_dimensions.m_dHeight / 2.0));
					this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5735), (float)(-this.m_view3D.m_dimensions.m_dDepth / 2.0));
					this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5730), this.wtelq ? 1 : 0);
					// The key yfrbm(5751) starts at 0 here. The bitmap, PalettedByValue and
					// wireframe paths set it to other values, and the end of the method sets it
					// back to 0.
					this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5751), 0);
					this.m_rd.CurrentEffectCommitChanges();
				}
				bool drawContours = surfaceSeries.pwwtv();
				bool drawContourMarks = surfaceSeries.osxhs();
				bool colorContoursByPalette = surfaceSeries.pwwtw();
				// The contour zone range is scaled from axis units to view height, and half of the
				// result is passed to the effect. For example, height 100, zone range 5 and an
				// axis from 0 to 50 give 100*5/50 = 10, so 5.0 is passed.
				double contourZoneHeight = this.m_view3D.m_dimensions.m_dHeight * surfaceSeries.m_dFastContourZoneRange / (surfaceSeries.cjkwc.m_dMaximum - surfaceSeries.cjkwc.m_dMinimum);
				this.dmwsh(surfaceSeries);
				// When m_bSuppressLighting is set, a null light set is passed, so the fill is
				// drawn without the view's lights.
				if (!surfaceSeries.m_bSuppressLighting)
				{
					this.m_rd.SetLighting(lights, this.m_view3D.m_camera.cjkuh);
				}
				else
				{
					this.m_rd.SetLighting(null, this.m_view3D.m_camera.cjkuh);
				}
				this.m_rd.SetRenderState(RenderState.SpecularEnable, true);
				bool oitBlending = false;
				// ShaderApproximation only sets a flag. It makes RestoreFromBlendOITRendering run
				// after the fill, after the wireframe and after the contours. Other modes need no
				// restore.
				switch (surfaceSeries.m_transparencyRenderMode)
				{
				case TransparencyRenderMode.ShaderApproximation:
					oitBlending = true;
					break;
				case TransparencyRenderMode.OrderingTriangles:
					// Triangle sorting against the camera runs only while cjlmx is set and then
					// clears it, so the cost is paid once per request, not on every frame.
					if (surfaceSeries.cjlmx)
					{
						this.m_rd.Order3DTriangles(surfaceSeries.cjlnd, this.m_view3D.m_camera.cjkuh);
						surfaceSeries.cjlmx = false;
					}
					break;
				}
				// The fill stage runs when contours are wanted even if there is no fill, because
				// the shader draws contours onto the fill geometry cjlnd.
				if (drawContours || surfaceSeries.m_fillStyle != SurfaceFillStyle.None)
				{
					if (surfaceSeries.m_fillStyle == SurfaceFillStyle.Bitmap)
					{
						// Bitmap fill draws nothing at all unless an image and a loaded effect are
						// present. Unlike the other fill styles, it has no plain draw when no
						// effect is loaded.
						if (surfaceSeries.m_bitmapFill != null && surfaceSeries.m_bitmapFill.m_image != null && effectLoaded)
						{
							this.m_rd.CurrentEffectSetTechnique(fxpqt.yfrbm(5753));
							this.dmwru(surfaceSeries.m_palette);
							this.m_rd.CurrentEffectSetValue<RawColor4>(fxpqt.yfrbm(5709), surfaceSeries.cjlnz.qiqxl());
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5724), (float)(contourZoneHeight / 2.0));
							// The code under yfrbm(5682) is chosen from two flags. No contours
							// gives 16, contours in one color give 17, and contours colored by
							// palette give 18.
							if (!drawContours)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 16);
							}
							else if (drawContours && !colorContoursByPalette)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 17);
							}
							else
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 18);
							}
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5751), 1);
							// Saturation is passed as a fraction of 100. For example,
							// m_dColorSaturation 75 becomes 0.75f.
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5638), (float)(surfaceSeries.m_dColorSaturation / 100.0));
							Views.View3D.BitmapFill3D bitmapFill = surfaceSeries.m_bitmapFill;
							// The texture handle is cached in cjkkd and created again from cjkke
							// only when it is negative or the renderer reports it disposed, for
							// example after a device change.
							if (bitmapFill.cjkkd < 0 || this.m_rd.IsTextureDisposed(bitmapFill.cjkkd))
							{
								bitmapFill.cjkkd = this.m_rd.CreateTexture(bitmapFill.cjkke, bitmapFill.m_iImageAlpha);
							}
							this.m_rd.CurrentEffectSetTexture(fxpqt.yfrbm(5654), bitmapFill.cjkkd);
							this.m_rd.CurrentEffectCommitChanges();
							this.m_rd.SetMaterial(material);
							// Mirror addressing on all three axes makes texture coordinates
							// outside 0..1 reflect the image instead of clamping it. The filter
							// choice below follows m_bAntialias: Linear when set, no filtering
							// when not.
							this.m_rd.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Mirror);
							this.m_rd.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Mirror);
							this.m_rd.SetSamplerState(0, SamplerState.AddressW, TextureAddress.Mirror);
							if (bitmapFill.m_bAntialias)
							{
								this.m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
								this.m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
							}
							else
							{
								this.m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.None);
								this.m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.None);
							}
							this.m_rd.CurrentEffectBegin();
							this.m_rd.CurrentEffectBeginPass(0);
							this.dmwry(surfaceSeries);
							// The buffered draw is tried first. When it returns false, the same
							// cjlnd data is drawn with DrawWith3DDrawData. Every fill draw below
							// uses this fallback.
							if (!this.m_rd.DrawWithVertexAndIndexBufferData3D(surfaceSeries.cjlnd))
							{
								this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlnd);
							}
							this.m_rd.CurrentEffectEndPass();
							this.m_rd.CurrentEffectEnd();
							// Unbinding the texture from the effect and from stage 0 and restoring
							// the view material keep the bitmap from leaking into later draws.
							this.m_rd.CurrentEffectSetTexture(fxpqt.yfrbm(5654), -1);
							this.m_rd.SetTexture(0, -1);
							this.m_rd.SetMaterial(this.m_view3D.cjkyl);
						}
					}
					else if (surfaceSeries.m_fillStyle == SurfaceFillStyle.Toned)
					{
						if (effectLoaded)
						{
							this.m_rd.CurrentEffectSetTechnique(fxpqt.yfrbm(5753));
							// Toned is the only fill style that also passes cjlfj as a color.
							this.m_rd.CurrentEffectSetValue<RawColor4>(fxpqt.yfrbm(5657), surfaceSeries.cjlfj.qiqxl());
							this.m_rd.CurrentEffectSetValue<RawColor4>(fxpqt.yfrbm(5709), surfaceSeries.cjlnz.qiqxl());
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5724), (float)(contourZoneHeight / 2.0));
							this.dmwru(surfaceSeries.m_palette);
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5638), (float)(surfaceSeries.m_dColorSaturation / 100.0));
							// Contour codes 8 and 9 need at least one palette step. With an empty
							// palette, or without contours, code 7 is used.
							if (drawContours && 0 < surfaceSeries.m_palette.cjknd.Count)
							{
								if (!colorContoursByPalette)
								{
									this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 8);
								}
								else
								{
									this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 9);
								}
							}
							else
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 7);
							}
							this.m_rd.CurrentEffectCommitChanges();
							this.m_rd.CurrentEffectBegin();
							this.m_rd.CurrentEffectBeginPass(0);
							this.dmwry(surfaceSeries);
							if (!this.m_rd.DrawWithVertexAndIndexBufferData3D(surfaceSeries.cjlnd))
							{
								this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlnd);
							}
							this.m_rd.CurrentEffectEndPass();
							this.m_rd.CurrentEffectEnd();
						}
						else
						{
							if (!this.m_rd.DrawWithVertexAndIndexBufferData3D(surfaceSeries.cjlnd))
							{
								this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlnd);
							}
						}
					}
					else if (surfaceSeries.m_fillStyle == SurfaceFillStyle.FromSurfacePoints)
					{
						if (effectLoaded)
						{
							this.m_rd.CurrentEffectSetTechnique(fxpqt.yfrbm(5753));
							this.dmwru(surfaceSeries.m_palette);
							this.m_rd.CurrentEffectSetValue<RawColor4>(fxpqt.yfrbm(5709), surfaceSeries.cjlnz.qiqxl());
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5724), (float)(contourZoneHeight / 2.0));
							// FromSurfacePoints uses 4 without contours, 5 for contours in one
							// color and 6 for contours colored by palette.
							if (drawContours)
							{
								if (!colorContoursByPalette)
								{
									this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 5);
								}
								else
								{
									this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 6);
								}
							}
							else
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 4);
							}
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5638), (float)(surfaceSeries.m_dColorSaturation / 100.0));
							this.m_rd.CurrentEffectCommitChanges();
							this.m_rd.CurrentEffectBegin();
							this.m_rd.CurrentEffectBeginPass(0);
							this.dmwry(surfaceSeries);
							if (!this.m_rd.DrawWithVertexAndIndexBufferData3D(surfaceSeries.cjlnd))
							{
								this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlnd);
							}
							this.m_rd.CurrentEffectEndPass();
							this.m_rd.CurrentEffectEnd();
						}
						else
						{
							if (!this.m_rd.DrawWithVertexAndIndexBufferData3D(surfaceSeries.cjlnd))
							{
								this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlnd);
							}
						}
					}
					else if (surfaceSeries.m_fillStyle == SurfaceFillStyle.PalettedByY)
					{
						if (effectLoaded)
						{
							this.m_rd.CurrentEffectSetTechnique(fxpqt.yfrbm(5753));
							this.dmwru(surfaceSeries.m_palette);
							this.m_rd.CurrentEffectSetValue<RawColor4>(fxpqt.yfrbm(5709), surfaceSeries.cjlnz.qiqxl());
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5724), (float)(contourZoneHeight / 2.0));
							// An empty palette always selects 1. Otherwise a linear palette maps
							// the no-contour, one-color and palette-colored cases to 10, 11 and
							// 12, and any other palette type maps them to 13, 14 and 15.
							if (surfaceSeries.m_palette.cjknd.Count <= 0)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 1);
							}
							else if (surfaceSeries.m_palette.m_type == PaletteType.Linear)
							{
								if (!drawContours)
								{
									this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 10);
								}
								else if (drawContours && !colorContoursByPalette)
								{
									this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 11);
								}
								else
								{
									this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 12);
								}
							}
							else if (!drawContours)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 13);
							}
							else if (drawContours && !colorContoursByPalette)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 14);
							}
							else
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 15);
							}
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5638), (float)(surfaceSeries.m_dColorSaturation / 100.0));
							this.m_rd.CurrentEffectCommitChanges();
							this.m_rd.CurrentEffectBegin();
							this.m_rd.CurrentEffectBeginPass(0);
							this.dmwry(surfaceSeries);
							if (!this.m_rd.DrawWithVertexAndIndexBufferData3D(surfaceSeries.cjlnd))
							{
								this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlnd);
							}
							this.m_rd.CurrentEffectEndPass();
							this.m_rd.CurrentEffectEnd();
						}
						else
						{
							if (!this.m_rd.DrawWithVertexAndIndexBufferData3D(surfaceSeries.cjlnd))
							{
								this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlnd);
							}
						}
					}
					else if (surfaceSeries.m_fillStyle == SurfaceFillStyle.PalettedByValue)
					{
						if (effectLoaded)
						{
							this.m_rd.CurrentEffectSetTechnique(fxpqt.yfrbm(5753));
							this.dmwru(surfaceSeries.m_palette);
							this.m_rd.CurrentEffectSetValue<RawColor4>(fxpqt.yfrbm(5709), surfaceSeries.cjlnz.qiqxl());
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5724), (float)(contourZoneHeight / 2.0));
							// This differs from PalettedByY only in setting yfrbm(5751) to 3. The
							// code selection under 5682 is the same.
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5751), 3);
							if (surfaceSeries.m_palette.cjknd.Count <= 0)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 1);
							}
							else if (surfaceSeries.m_palette.m_type == PaletteType.Linear)
							{
								if (!drawContours)
								{
									this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 10);
								}
								else if (drawContours && !colorContoursByPalette)
								{
									this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 11);
								}
								else
								{
									this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 12);
								}
							}
							else if (!drawContours)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 13);
							}
							else if (drawContours && !colorContoursByPalette)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 14);
							}
							else
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 15);
							}
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5638), (float)(surfaceSeries.m_dColorSaturation / 100.0));
							this.m_rd.CurrentEffectCommitChanges();
							this.m_rd.CurrentEffectBegin();
							this.m_rd.CurrentEffectBeginPass(0);
							this.dmwry(surfaceSeries);
							if (!this.m_rd.DrawWithVertexAndIndexBufferData3D(surfaceSeries.cjlnd))
							{
								this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlnd);
							}
							this.m_rd.CurrentEffectEndPass();
							this.m_rd.CurrentEffectEnd();
						}
						else
						{
							if (!this.m_rd.DrawWithVertexAndIndexBufferData3D(surfaceSeries.cjlnd))
							{
								this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlnd);
							}
						}
					}
					else if (surfaceSeries.m_fillStyle == SurfaceFillStyle.None)
					{
						// This branch is entered only because drawContours was true at the outer
						// test, so it draws contours on the uncolored geometry with code 2 or 3.
						if (effectLoaded)
						{
							this.m_rd.CurrentEffectSetTechnique(fxpqt.yfrbm(5753));
							this.dmwru(surfaceSeries.m_palette);
							this.m_rd.CurrentEffectSetValue<RawColor4>(fxpqt.yfrbm(5709), surfaceSeries.cjlnz.qiqxl());
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5724), (float)(contourZoneHeight / 2.0));
							if (!drawContours)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 1);
							}
							else if (drawContours && !colorContoursByPalette)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 2);
							}
							else
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 3);
							}
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5638), (float)(surfaceSeries.m_dColorSaturation / 100.0));
							this.m_rd.CurrentEffectCommitChanges();
							this.m_rd.CurrentEffectBegin();
							this.m_rd.CurrentEffectBeginPass(0);
							this.dmwry(surfaceSeries);
							if (!this.m_rd.DrawWithVertexAndIndexBufferData3D(surfaceSeries.cjlnd))
							{
								this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlnd);
							}
							this.m_rd.CurrentEffectEndPass();
							this.m_rd.CurrentEffectEnd();
						}
						else
						{
							if (!this.m_rd.DrawWithVertexAndIndexBufferData3D(surfaceSeries.cjlnd))
							{
								this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlnd);
							}
						}
					}
				}
				if (oitBlending)
				{
					this.m_rd.RestoreFromBlendOITRendering();
				}
				// Specular lighting is turned on again for the wireframe pass, as it was before
				// the fill.
				this.m_rd.SetRenderState(RenderState.SpecularEnable, true);
				if (this.dmwsk(surfaceSeries))
				{
					// A wide line, meaning a width above 1.0 with osxhq true, is drawn through the
					// effect with the width passed in. Otherwise the plain line draw is used, and
					// a width of exactly 1.0 counts as thin.
					if (surfaceSeries.m_lineStyleWireframe.m_dWidth > 1.0 && surfaceSeries.osxhq())
					{
						if (effectLoaded)
						{
							this.m_rd.CurrentEffectSetTechnique(fxpqt.yfrbm(5753));
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 19);
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5751), 2);
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5866), (float)surfaceSeries.m_lineStyleWireframe.m_dWidth);
							this.m_rd.CurrentEffectSetValue<RawColor4>(fxpqt.yfrbm(5885), surfaceSeries.m_lineStyleWireframe.cjkkl.qiqxl());
							this.m_rd.SetTransform(TransformState.View, this.m_view3D.m_camera.cjkuf);
							this.m_rd.SetTransform(TransformState.Projection, this.m_view3D.m_camera.cjkui);
							this.m_rd.CurrentEffectCommitChanges();
							// When cjlnr is set, the depth test is turned off so the wireframe is
							// not hidden by the fill. It is turned back on right after the draw.
							if (surfaceSeries.cjlnr)
							{
								this.m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.False);
							}
							// dmwsq gets true only for NormalWithShading, and it is called with
							// true again after all wireframe variants.
							this.dmwsq(surfaceSeries.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.NormalWithShading);
							this.m_rd.CurrentEffectBegin();
							this.m_rd.CurrentEffectBeginPass(0);
							this.dmwry(surfaceSeries);
							// When cjlnp is present, the wireframe cjlne is drawn from a vertex
							// buffer with cjlnq. Otherwise the raw draw data is used. The same
							// choice repeats for each wireframe variant.
							if (surfaceSeries.cjlnp != null)
							{
								this.m_rd.DrawWithVertexBufferData3D(surfaceSeries.cjlne, surfaceSeries.cjlnq);
							}
							else
							{
								this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlne);
							}
							this.m_rd.CurrentEffectEndPass();
							this.m_rd.CurrentEffectEnd();
							if (surfaceSeries.cjlnr)
							{
								this.m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.True);
							}
						}
					}
					else
					{
						// The thin line path sets the camera view and projection without the
						// effect and uses the lighting set before the fill.
						this.m_rd.SetTransform(TransformState.View, this.m_view3D.m_camera.cjkuf);
						this.m_rd.SetTransform(TransformState.Projection, this.m_view3D.m_camera.cjkui);
						if (surfaceSeries.cjlnr)
						{
							this.m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.False);
						}
						this.dmwsq(surfaceSeries.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.NormalWithShading);
						this.dmwry(surfaceSeries);
						if (surfaceSeries.cjlnp != null)
						{
							this.m_rd.DrawWithVertexBufferData3D(surfaceSeries.cjlne, surfaceSeries.cjlnq);
						}
						else
						{
							this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlne);
						}
						if (surfaceSeries.cjlnr)
						{
							this.m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.True);
						}
					}
				}
				else if (this.dmwsl(surfaceSeries))
				{
					if (surfaceSeries.m_lineStyleWireframe.m_dWidth > 1.0 && surfaceSeries.osxhq())
					{
						if (effectLoaded)
						{
                            this.m_rd.CurrentEffectSetTechnique(fxpqt.yfrbm(5753));
							// Unlike the dmwsk wide path, this sets no line color under 5885, so
							// only the code 20 and the width differ.
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 20);
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5751), 2);
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5866), (float)surfaceSeries.m_lineStyleWireframe.m_dWidth);
							this.m_rd.SetTransform(TransformState.View, this.m_view3D.m_camera.cjkuf);
							this.m_rd.SetTransform(TransformState.Projection, this.m_view3D.m_camera.cjkui);
							this.m_rd.CurrentEffectCommitChanges();
							if (surfaceSeries.cjlnr)
							{
								this.m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.False);
							}
							this.dmwsq(surfaceSeries.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.NormalWithShading);
							this.m_rd.CurrentEffectBegin();
							this.m_rd.CurrentEffectBeginPass(0);
							this.dmwry(surfaceSeries);
							if (surfaceSeries.cjlnp != null)
							{
								this.m_rd.DrawWithVertexBufferData3D(surfaceSeries.cjlne, surfaceSeries.cjlnq);
							}
							else
							{
								this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlne);
							}
							this.m_rd.CurrentEffectEndPass();
							this.m_rd.CurrentEffectEnd();
							if (surfaceSeries.cjlnr)
							{
								this.m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.True);
							}
						}
					}
					else
					{
						// This path sets the lights again before drawing, unless lighting is
						// suppressed, and the lights are disabled again after the contours.
						if (!surfaceSeries.m_bSuppressLighting)
						{
							this.m_rd.SetLighting(lights, this.m_view3D.m_camera.cjkuh);
						}
						this.m_rd.SetTransform(TransformState.View, this.m_view3D.m_camera.cjkuf);
						this.m_rd.SetTransform(TransformState.Projection, this.m_view3D.m_camera.cjkui);
						if (surfaceSeries.cjlnr)
						{
							this.m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.False);
						}
						this.dmwsq(surfaceSeries.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.NormalWithShading);
						this.dmwry(surfaceSeries);
						if (surfaceSeries.cjlnp != null)
						{
							this.m_rd.DrawWithVertexBufferData3D(surfaceSeries.cjlne, surfaceSeries.cjlnq);
						}
						else
						{
							this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlne);
						}
						if (surfaceSeries.cjlnr)
						{
							this.m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.True);
						}
					}
				}
				else if (this.dmwsm(surfaceSeries))
				{
					if (effectLoaded)
					{
						this.m_rd.CurrentEffectSetTechnique(fxpqt.yfrbm(5753));
						// The wide line uses 21 for a linear palette and 22 otherwise. The thin
						// line sets saturation, resets 5751 to 0 and uses 10 or 13.
						if (surfaceSeries.m_lineStyleWireframe.m_dWidth > 1.0 && surfaceSeries.osxhq())
						{
							if (surfaceSeries.m_palette.m_type == PaletteType.Linear)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 21);
							}
							else
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 22);
							}
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5751), 2);
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5866), (float)surfaceSeries.m_lineStyleWireframe.m_dWidth);
							this.m_rd.CurrentEffectSetValue<RawColor4>(fxpqt.yfrbm(5885), surfaceSeries.m_lineStyleWireframe.cjkkl.qiqxl());
						}
						else
						{
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5638), (float)(surfaceSeries.m_dColorSaturation / 100.0));
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5751), 0);
							if (surfaceSeries.m_palette.m_type == PaletteType.Linear)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 10);
							}
							else
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 13);
							}
						}
						// dmwrv runs before the commit below, so any effect values it sets reach
						// this draw.
						this.dmwrv(surfaceSeries);
						this.m_rd.SetTransform(TransformState.View, this.m_view3D.m_camera.cjkuf);
						this.m_rd.SetTransform(TransformState.Projection, this.m_view3D.m_camera.cjkui);
						if (surfaceSeries.cjlnr)
						{
							this.m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.False);
						}
						this.dmwsq(surfaceSeries.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.NormalWithShading);
						this.m_rd.CurrentEffectCommitChanges();
						this.m_rd.CurrentEffectBegin();
						this.m_rd.CurrentEffectBeginPass(0);
						this.dmwry(surfaceSeries);
						if (surfaceSeries.cjlnp != null)
						{
							this.m_rd.DrawWithVertexBufferData3D(surfaceSeries.cjlne, surfaceSeries.cjlnq);
						}
						else
						{
							this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlne);
						}
						this.m_rd.CurrentEffectEndPass();
						this.m_rd.CurrentEffectEnd();
						if (surfaceSeries.cjlnr)
						{
							this.m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.True);
						}
					}
					else
					{
						// Without an effect, this variant skips the camera transforms, the depth
						// toggle and dmwsq, and draws with whatever state is left.
						this.dmwry(surfaceSeries);
						if (surfaceSeries.cjlnp != null)
						{
							this.m_rd.DrawWithVertexBufferData3D(surfaceSeries.cjlne, surfaceSeries.cjlnq);
						}
						else
						{
							this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlne);
						}
					}
				}
				else if (this.dmwsn(surfaceSeries))
				{
					if (effectLoaded)
					{
						this.m_rd.CurrentEffectSetTechnique(fxpqt.yfrbm(5753));
						if (surfaceSeries.m_lineStyleWireframe.m_dWidth > 1.0 && surfaceSeries.osxhq())
						{
							if (surfaceSeries.m_palette.m_type == PaletteType.Linear)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 21);
							}
							else
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 22);
							}
							// This variant sets 5751 to 4 for wide lines. For thin lines it sets 5
							// when line optimization is None and 3 otherwise.
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5751), 4);
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5866), (float)surfaceSeries.m_lineStyleWireframe.m_dWidth);
							this.m_rd.CurrentEffectSetValue<RawColor4>(fxpqt.yfrbm(5885), surfaceSeries.m_lineStyleWireframe.cjkkl.qiqxl());
						}
						else
						{
							this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5638), (float)(surfaceSeries.m_dColorSaturation / 100.0));
							if (surfaceSeries.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.None)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5751), 5);
							}
							else
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5751), 3);
							}
							if (surfaceSeries.m_palette.m_type == PaletteType.Linear)
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 10);
							}
							else
							{
								this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5682), 13);
							}
						}
						this.dmwrv(surfaceSeries);
						this.m_rd.SetTransform(TransformState.View, this.m_view3D.m_camera.cjkuf);
						this.m_rd.SetTransform(TransformState.Projection, this.m_view3D.m_camera.cjkui);
						if (surfaceSeries.cjlnr)
						{
							this.m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.False);
						}
						this.dmwsq(surfaceSeries.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.NormalWithShading);
						this.m_rd.CurrentEffectCommitChanges();
						this.m_rd.CurrentEffectBegin();
						this.m_rd.CurrentEffectBeginPass(0);
						this.dmwry(surfaceSeries);
						if (surfaceSeries.cjlnp != null)
						{
							this.m_rd.DrawWithVertexBufferData3D(surfaceSeries.cjlne, surfaceSeries.cjlnq);
						}
						else
						{
							this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlne);
						}
						this.m_rd.CurrentEffectEndPass();
						this.m_rd.CurrentEffectEnd();
						if (surfaceSeries.cjlnr)
						{
							this.m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.True);
						}
					}
					else
					{
						// Without an effect, dmwsq is still applied here, unlike the dmwsm
						// variant.
						this.dmwsq(surfaceSeries.m_lineStyleWireframe.m_enumLineOptimization == LineOptimization.NormalWithShading);
						this.dmwry(surfaceSeries);
						if (surfaceSeries.cjlnp != null)
						{
							this.m_rd.DrawWithVertexBufferData3D(surfaceSeries.cjlne, surfaceSeries.cjlnq);
						}
						else
						{
							this.m_rd.DrawWith3DDrawData(surfaceSeries.cjlne);
						}
					}
				}
				// dmwsq is reset to true after whichever wireframe variant ran.
				this.dmwsq(true);
				if (oitBlending)
				{
					this.m_rd.RestoreFromBlendOITRendering();
				}
				// Contours and markers need the cjlnf line data plus at least one of the three
				// flags.
				if (surfaceSeries.cjlnf != null && (drawContours || colorContoursByPalette || drawContourMarks))
				{
					this.m_rd.SetTransform(TransformState.View, this.m_view3D.m_camera.cjkuf);
					this.m_rd.SetTransform(TransformState.Projection, this.m_view3D.m_camera.cjkui);
					// dmwsq(false) is used for the contour lines and markers, then the default is
					// restored at the next call with true.
					this.dmwsq(false);
					this.dmwry(surfaceSeries);
					// Each element of cjlnf is drawn with DrawWith3DDrawData, with no buffered
					// attempt first.
					for (int i = 0; i < surfaceSeries.cjlnf.Length; i++)
					{
						Arction.RenderingEngine.DrawData data = surfaceSeries.cjlnf[i];
						this.m_rd.DrawWith3DDrawData(data);
					}
					object markerMesh = surfaceSeries.cjlng;
					// The marker mesh is recolored once to cjlnz unless both palette coloring and
					// marks are on. In that case each contour level recolors it below.
					if (!colorContoursByPalette || !drawContourMarks)
					{
						this.m_rd.ChangeVerticeColors3D(markerMesh, surfaceSeries.cjlnz);
					}
					for (int j = 0; j < surfaceSeries.cjlnf.Length; j++)
					{
						// Markers for level j come from cjlnh[j]. Whether any are drawn depends
						// only on that array having transforms; the flags just choose the color.
						if (surfaceSeries.cjlnh != null)
						{
							SharpDX.Matrix[] markerTransforms = surfaceSeries.cjlnh[j];
							if (markerTransforms != null && markerTransforms.Length != 0)
							{
								if (colorContoursByPalette && drawContourMarks)
								{
									// This indexes the palette steps by contour index j, so the
									// palette needs a step for each contour level that has
									// markers.
									PaletteStep paletteStep = surfaceSeries.m_palette.m_listSteps[j];
									this.m_rd.ChangeVerticeColors3D(markerMesh, paletteStep.cjkkl);
								}
								for (int k = 0; k < markerTransforms.Length; k++)
								{
									// The same mesh is drawn once per transform. The world matrix
									// is reset to identity after each level so later draws are not
									// moved.
									this.m_rd.SetTransform(TransformState.World, markerTransforms[k]);
									this.m_rd.DrawMesh(markerMesh);
								}
								this.m_rd.SetTransform(TransformState.World, SharpDX.Matrix.Identity);
							}
						}
					}
				}
				if (oitBlending)
				{
					this.m_rd.RestoreFromBlendOITRendering();
				}
				// After a thin wireframe from dmwsk or dmwsl, the lights are disabled. A wide
				// effect-drawn wireframe leaves them as they are.
				if (this.dmwsk(surfaceSeries) || this.dmwsl(surfaceSeries))
				{
					if (!(surfaceSeries.m_lineStyleWireframe.m_dWidth > 1.0) || !surfaceSeries.osxhq())
					{
						this.m_rd.DisableLights();
					}
				}
				if (surfaceSeries.m_title.m_bVisible)
				{
					// The title's world offset is projected to screen coordinates, and the result
					// is cut to whole pixels.
					Vector2 screenPosition = this.m_view3D.eljkp(new Vector3((float)surfaceSeries.m_title.m_worldOffset.X, (float)surfaceSeries.m_title.m_worldOffset.Y, (float)surfaceSeries.m_title.m_worldOffset.Z), false);
					PointInt titlePosition = new PointInt((int)screenPosition.X, (int)screenPosition.Y);
					// The measured text size is cached in cjkzk and computed with wtejf only when
					// empty, for example after a rebuild cleared it.
					if (surfaceSeries.m_title.cjkzk.IsEmpty)
					{
						surfaceSeries.m_title.cjkzk = this.wtejf(surfaceSeries.m_title.m_strTitleText, surfaceSeries.m_title.cjkkm);
					}
					Arction.RenderingDefinitions.BatchTextDrawItem batchTextDrawItem = new Arction.RenderingDefinitions.BatchTextDrawItem(surfaceSeries.m_title, surfaceSeries.m_title, surfaceSeries.m_title.m_strTitleText, new PointFloat(titlePosition.X, titlePosition.Y), surfaceSeries.m_title.cjkkm, surfaceSeries.m_title.cjkkl, Alignment.Center, Alignment.Center, surfaceSeries.m_title.m_dAngle, ref surfaceSeries.m_title.cjkzk);
					// Shadow items from m_shadow come before the title item in the list.
					textItems.AddRange(surfaceSeries.m_title.m_shadow.gwxpa(batchTextDrawItem));
					textItems.Add(batchTextDrawItem);
					// The frame rectangle is centered on the projected point. For example, point
					// (300,200) and size 80x20 give a rectangle starting at (260,190).
					RectangleRD rectangleRD = new RectangleRD(titlePosition.X - surfaceSeries.m_title.cjkzk.Width / 2f, titlePosition.Y - surfaceSeries.m_title.cjkzk.Height / 2f, surfaceSeries.m_title.cjkzk.Width, surfaceSeries.m_title.cjkzk.Height);
					// The frame is drawn here with fill, border and the title angle. The text
					// itself is only queued in textItems.
					this.dmwvx(rectangleRD, new PointFloat(0.5f, 0.5f), surfaceSeries.m_title.m_fill, false, RectangleRD.Empty, surfaceSeries.m_title.m_dAngle, surfaceSeries.m_title.m_border.m_style, (float)surfaceSeries.m_title.m_border.m_dWidth, surfaceSeries.m_title.m_border.cjkkf, surfaceSeries.m_title.m_border.cjkkg, false);
				}
			}
			// The key yfrbm(5751) goes back to 0 so later effect users start from that value.
			if (this.m_rd != null && effectLoaded)
			{
				this.m_rd.CurrentEffectSetValue(fxpqt.yfrbm(5751), 0);
				this.m_rd.CurrentEffectCommitChanges();
			}
			// Z testing and Z writing are switched on at the end of every call, visible or not.
			this.m_rd.SetRenderState(RenderState.ZEnable, true);
			this.m_rd.SetRenderState(RenderState.ZWriteEnable, true);
		}
    }
}
