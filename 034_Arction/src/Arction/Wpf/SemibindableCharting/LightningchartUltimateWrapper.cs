/*
 * Renders one 3D surface series through the renderer m_rd and returns the series title as batched
 * text items. The method first rebuilds the series' cached geometry when flagged and pushes
 * material, highlight and view-size values into the current shader effect. It then draws the fill,
 * then the wireframe, then any contour lines, and finally queues the title. The fill style and the
 * wireframe tests HED, IED, JED and KED each pick a technique and an integer mode value before a
 * Begin/BeginPass/draw/EndPass/End bracket; with no effect loaded, most paths fall back to plain
 * draw calls. Texture bindings, Z-buffer writes and the world transform are restored after use,
 * and when an effect is loaded the effect value first set to 0 is set back to 0 on exit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Controls;
using A;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.SemibindableCharting {
	#region LightningChartUltimate
	public sealed partial class LightningChartUltimate:ContentControl, System.Windows.IWeakEventListener, IChartNode {
		#region Internal, properties for subclasses, implementation

		/// <summary>
		/// textItems is assigned before anything else, so an invisible series still yields an empty
		/// list rather than null.
		/// </summary>
		private void DrawSurfaceSeries3D(Series3D.SurfaceSeries3DBase series, out List<BatchTextDrawItem> textItems) { textItems = new List<BatchTextDrawItem>();
			// Read once and tested by every shader path below. With no effect loaded, bitmap fill
			// and thick-line wireframes draw nothing, and the other paths use plain draw calls.
			bool effectLoaded=m_rd.CurrentEffectLoaded();
			if (series.m_bVisible) {
				// A null in any of these three references sets VG, which forces the rebuild block
				// on the next line.
				if (series.CF==null || series.DF==null || series.EF==null) series.VG=true;
				// Rebuild runs when VG is set, or when OJB is missing and there is a fill to draw.
				// XDC runs first only if F or H is null. Clearing the title's XDB makes the title
				// section at the end re-measure its text.
				if (series.VG || series.OJB==null && series.m_fillStyle!=SurfaceFillStyle.None) { if (series.F==null || series.H==null) { series.XDC(m_view3D); } series.IGC();
					series.m_title.XDB = RectangleF.Empty;
				} List<Light3D> lights=QCD(m_view3D);
				// In Blink mode each highlighted frame increments IS and blends toward UR;
				// otherwise it blends toward DefaultColors.K. CalculateGradient mixes the emissive
				// colour with the highlight at 50. HB records whether the series is highlighted.
				RenderingEngineBase.Material material=series.m_material.DWB; Color highlightColor; if (series.IsHighlighted()) { if (series.m_mouseHighlight==MouseOverHighlight.Blink) { series.HB=true; IS++;	highlightColor=UR; } else { series.HB=true; highlightColor=DefaultColors.K; } material.Emissive=ExtensionsClass.CalculateGradient(material.Emissive,highlightColor, 50); } else series.HB=false;
				// The renderer keeps the view's CYB material; the series material reaches the
				// shader through the effect values below, and only the bitmap path calls
				// SetMaterial with it.
				m_rd.SetMaterial(m_view3D.CYB);
				if (effectLoaded) {
					// The diffuse, emissive and specular colours are converted through Color4 to
					// Vector4 so the effect receives float components.
					m_rd.CurrentEffectSetValue(FN.C(32157), new SharpDX.Mathematics.Color4(material.Diffuse).ToVector4());
					m_rd.CurrentEffectSetValue(FN.C(32182), new SharpDX.Mathematics.Color4(material.Emissive).ToVector4());
					m_rd.CurrentEffectSetValue(FN.C(32209), new SharpDX.Mathematics.Color4(material.Specular).ToVector4());
					m_rd.CurrentEffectSetValue(FN.C(33121), material.Power);
					// Negative half-extents of the view box. A width m_fX of 100 gives -50, which
					// places the box centred on the origin.
					m_rd.CurrentEffectSetValue(FN.C(9397), -m_view3D.m_dimensions.m_fX/2);
					m_rd.CurrentEffectSetValue(FN.C(9415), -m_view3D.m_dimensions.m_fY/2);
					m_rd.CurrentEffectSetValue(FN.C(32127), -m_view3D.m_dimensions.m_fZ/2);
					m_rd.CurrentEffectSetValue(FN.C(32136), MY?1:0);
					// Starts at 0. The bitmap, PalettedByValue and wireframe paths set it to other
					// values, and the final statement of the method resets it to 0.
					m_rd.CurrentEffectSetValue(FN.C(33148), 0);
					m_rd.CurrentEffectCommitChanges();
				}
				// These three flags pick the contour variants of the mode values below and enable
				// the contour-line pass near the end.
				bool fastContour = series.DGC();
				bool fastContourPaletted = series.EGC();
				bool fastContourStep = series.GGC();
				// World Y height times the zone range, divided by DF's value span. For example,
				// m_fY 100, range 10, minimum 0 and maximum 50 give 100*10/50 = 20; the shader
				// receives half of that, 10.
				double contourZoneHeight = (m_view3D.m_dimensions.m_fY*series.m_dFastContourZoneRange) / (series.DF.m_dMaximum-series.DF.m_dMinimum);

				EED(series);
				// When lighting is suppressed, null lights are passed, but the camera's IVB is
				// still set.
				if (!series.m_bSuppressLighting) m_rd.SetLighting(lights, m_view3D.m_camera.IVB); else m_rd.SetLighting(null, m_view3D.m_camera.IVB);	
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, true);
				// Fast contour enters this block even when the fill style is None, so the None
				// branch further down is reached only when fastContour is true.
				if (fastContour || series.m_fillStyle!=SurfaceFillStyle.None) {
					// Bitmap fill needs both a bitmap and its image, plus a loaded effect;
					// otherwise no fill is drawn.
					if (series.m_fillStyle==SurfaceFillStyle.Bitmap) { if (series.m_bitmapFill!=null && series.m_bitmapFill.m_image!=null ) {
						if (effectLoaded) {
							m_rd.CurrentEffectSetTechnique(FN.C(32019));
							TDD(series.m_palette);
							m_rd.CurrentEffectSetValue(FN.C(33175), new SharpDX.Mathematics.Color4(series.m_colorContourLine).ToVector4());
							m_rd.CurrentEffectSetValue(FN.C(33208), (float)(contourZoneHeight/2));
							// Mode 16 without fast contour, 17 for fast contour without steps, and
							// CR for stepped fast contour.
							if (!fastContour)
								m_rd.CurrentEffectSetValue(FN.C(32104), 16);
							else if (fastContour && !fastContourStep)
								m_rd.CurrentEffectSetValue(FN.C(32104), 17);
							else
								m_rd.CurrentEffectSetValue(FN.C(32104), CR);
							m_rd.CurrentEffectSetValue(FN.C(33148), 1);
							m_rd.CurrentEffectSetValue(FN.C(33259), (float)(series.m_dColorSaturation/100));
							Views.View3D.BitmapFill3D bitmapFill = series.m_bitmapFill;
							// The texture is created lazily and its handle is cached in RM, so
							// later frames reuse it until the renderer reports it disposed or RM
							// is negative.
							if (bitmapFill.RM<0 || m_rd.IsTextureDisposed(bitmapFill.RM)) {
								bitmapFill.RM = m_rd.CreateTexture(bitmapFill.m_image, bitmapFill.m_btImageAlpha, false);
							}
							m_rd.CurrentEffectSetTexture(FN.C(33290), bitmapFill.RM);
							m_rd.CurrentEffectCommitChanges();
							m_rd.SetMaterial(material);
							// Wrap addressing on all three axes repeats the image when texture
							// coordinates leave the 0..1 range.
							m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, TextureAddress.Wrap);
							m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, TextureAddress.Wrap);
							m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressW, TextureAddress.Wrap);
							//set sampler state filter
							if (bitmapFill.m_bAntialias) {
								// Linear filtering when m_bAntialias is set, and point filtering
								// otherwise.
								m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MinFilter, TextureFilter.Linear);
								m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MagFilter, TextureFilter.Linear);
							} else {
								m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MinFilter, TextureFilter.Point);
								m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MagFilter, TextureFilter.Point);
							}
							// Every shader path keeps this order: commit, Begin, BeginPass(0),
							// draw, EndPass, End.
							m_rd.CurrentEffectBegin();
							m_rd.CurrentEffectBeginPass(0);
							// The indexed vertex-buffer draw is tried first; if it returns false,
							// the same OJB is drawn through DrawWith3DDrawData.
							if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.OJB)) {
							m_rd.DrawWith3DDrawData(series.OJB);
							}
							m_rd.CurrentEffectEndPass();
							m_rd.CurrentEffectEnd();
							// A handle of -1 unbinds the texture from the effect and from stage 0.
							// The view material is then restored, so later drawing does not keep
							// the bitmap fill's material.
							m_rd.CurrentEffectSetTexture(FN.C(33290), -1);
							m_rd.SetTexture(0, -1);
							m_rd.SetMaterial(m_view3D.CYB);
						}
					}} else if (series.m_fillStyle==SurfaceFillStyle.Toned) {
						if (effectLoaded) {
							m_rd.CurrentEffectSetTechnique(FN.C(32019));
							// Toned is the only fill that passes the tone colour.
							m_rd.CurrentEffectSetValue(FN.C(33315), new SharpDX.Mathematics.Color4(series.m_toneColor).ToVector4());
							m_rd.CurrentEffectSetValue(FN.C(33175), new SharpDX.Mathematics.Color4(series.m_colorContourLine).ToVector4());
							m_rd.CurrentEffectSetValue(FN.C(33208), (float)(contourZoneHeight / 2));
							TDD(series.m_palette);
							m_rd.CurrentEffectSetValue(FN.C(33259), (float)(series.m_dColorSaturation / 100));
							// Contour modes 8 and 9 are used only when the palette's KTB is
							// non-empty; otherwise mode 7 is used even with fast contour on.
							if (fastContour && series.m_palette.KTB.Count > 0) {
								if (!fastContourStep)
									m_rd.CurrentEffectSetValue(FN.C(32104), 8);
								else
									m_rd.CurrentEffectSetValue(FN.C(32104), 9);
							} else
								m_rd.CurrentEffectSetValue(FN.C(32104), 7);
							m_rd.CurrentEffectCommitChanges();
							m_rd.CurrentEffectBegin();
							m_rd.CurrentEffectBeginPass(0);
							if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.OJB)) {
								m_rd.DrawWith3DDrawData(series.OJB);
							}
							m_rd.CurrentEffectEndPass();
							m_rd.CurrentEffectEnd();
						} else if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.OJB)) {
							m_rd.DrawWith3DDrawData(series.OJB);
						}
					} else if (series.m_fillStyle==SurfaceFillStyle.FromSurfacePoints) {
						if (effectLoaded) {
							m_rd.CurrentEffectSetTechnique(FN.C(32019));
							TDD(series.m_palette);
							m_rd.CurrentEffectSetValue(FN.C(33175), new SharpDX.Mathematics.Color4(series.m_colorContourLine).ToVector4());
							m_rd.CurrentEffectSetValue(FN.C(33208), (float)(contourZoneHeight / 2));
							// Modes 5 and 6 are for the fast-contour variants, and 4 is for the
							// plain surface-point colouring.
							if (fastContour) {
								if (!fastContourStep)
									m_rd.CurrentEffectSetValue(FN.C(32104), 5);
								else
									m_rd.CurrentEffectSetValue(FN.C(32104), 6);
							}else
									m_rd.CurrentEffectSetValue(FN.C(32104), 4);

							m_rd.CurrentEffectSetValue(FN.C(33259), (float)(series.m_dColorSaturation / 100));
							m_rd.CurrentEffectCommitChanges();
							m_rd.CurrentEffectBegin();
							m_rd.CurrentEffectBeginPass(0);
							if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.OJB)) {
								m_rd.DrawWith3DDrawData(series.OJB);
							}
							m_rd.CurrentEffectEndPass();
							m_rd.CurrentEffectEnd();
						} else if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.OJB)) {
							m_rd.DrawWith3DDrawData(series.OJB);
						}
					} else if (series.m_fillStyle==SurfaceFillStyle.PalettedByY) {
						if (effectLoaded) {
							m_rd.CurrentEffectSetTechnique(FN.C(32019));
							TDD(series.m_palette);
							m_rd.CurrentEffectSetValue(FN.C(33175), new SharpDX.Mathematics.Color4(series.m_colorContourLine).ToVector4());
							m_rd.CurrentEffectSetValue(FN.C(33208), (float)(contourZoneHeight / 2));
							// An empty KTB selects mode 1 whatever the contour flags are. An
							// interpolated palette picks 10, YQ or ZQ; any other palette type
							// picks 13, QO or RO.
							if (series.m_palette.KTB.Count <= 0)
								m_rd.CurrentEffectSetValue(FN.C(32104), 1);
							else if (series.m_palette.m_type == PaletteType.Interpolated) {
								if (!fastContour)
									m_rd.CurrentEffectSetValue(FN.C(32104), 10);
								else if (fastContour && !fastContourStep)
									m_rd.CurrentEffectSetValue(FN.C(32104), YQ);
								else
									m_rd.CurrentEffectSetValue(FN.C(32104), ZQ);
							} else {
								if (!fastContour)
									m_rd.CurrentEffectSetValue(FN.C(32104), 13);
								else if (fastContour && !fastContourStep)
									m_rd.CurrentEffectSetValue(FN.C(32104), QO);
								else
									m_rd.CurrentEffectSetValue(FN.C(32104), RO);
							}
							m_rd.CurrentEffectSetValue(FN.C(33259), (float)(series.m_dColorSaturation / 100));
							m_rd.CurrentEffectCommitChanges();
							m_rd.CurrentEffectBegin();
							m_rd.CurrentEffectBeginPass(0);
							if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.OJB)) {
								m_rd.DrawWith3DDrawData(series.OJB);
							}
							m_rd.CurrentEffectEndPass();
							m_rd.CurrentEffectEnd();
						} else if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.OJB)) {
							m_rd.DrawWith3DDrawData(series.OJB);
						}
					} else if (series.m_fillStyle==SurfaceFillStyle.PalettedByValue) {
						if (effectLoaded) {
							m_rd.CurrentEffectSetTechnique(FN.C(32019));
							TDD(series.m_palette);
							m_rd.CurrentEffectSetValue(FN.C(33175), new SharpDX.Mathematics.Color4(series.m_colorContourLine).ToVector4());
							m_rd.CurrentEffectSetValue(FN.C(33208), (float)(contourZoneHeight / 2));
							// Apart from this value being set to 3, this branch matches
							// PalettedByY mode for mode.
							m_rd.CurrentEffectSetValue(FN.C(33148), 3);
							if (series.m_palette.KTB.Count <= 0)
								m_rd.CurrentEffectSetValue(FN.C(32104), 1);
							else if (series.m_palette.m_type == PaletteType.Interpolated) {
								if (!fastContour)
									m_rd.CurrentEffectSetValue(FN.C(32104), 10);
								else if (fastContour && !fastContourStep)
									m_rd.CurrentEffectSetValue(FN.C(32104), YQ);
								else
									m_rd.CurrentEffectSetValue(FN.C(32104), ZQ);
							}else {
								if (!fastContour)
									m_rd.CurrentEffectSetValue(FN.C(32104), 13);
								else if (fastContour && !fastContourStep)
									m_rd.CurrentEffectSetValue(FN.C(32104), QO);
								else
									m_rd.CurrentEffectSetValue(FN.C(32104), RO);
							}
							m_rd.CurrentEffectSetValue(FN.C(33259), (float)(series.m_dColorSaturation / 100));
							m_rd.CurrentEffectCommitChanges();
							m_rd.CurrentEffectBegin();
							m_rd.CurrentEffectBeginPass(0);
							if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.OJB)) {
								m_rd.DrawWith3DDrawData(series.OJB);
							}
							m_rd.CurrentEffectEndPass();
							m_rd.CurrentEffectEnd();
						} else if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.OJB)) {
							m_rd.DrawWith3DDrawData(series.OJB);
						}
					} else if (series.m_fillStyle==SurfaceFillStyle.None) {
						// Reached only through fast contour. Mode 1 applies without it, which by
						// the check above cannot happen here, so in practice 2 is used for
						// unstepped and 3 for stepped contours.
						if (effectLoaded) {
							m_rd.CurrentEffectSetTechnique(FN.C(32019));
							TDD(series.m_palette);
							m_rd.CurrentEffectSetValue(FN.C(33175), new SharpDX.Mathematics.Color4(series.m_colorContourLine).ToVector4());
							m_rd.CurrentEffectSetValue(FN.C(33208), (float)(contourZoneHeight / 2));
							if (!fastContour)
								m_rd.CurrentEffectSetValue(FN.C(32104), 1);
							else if (fastContour && !fastContourStep)
								m_rd.CurrentEffectSetValue(FN.C(32104), 2);
							else
								m_rd.CurrentEffectSetValue(FN.C(32104), 3);
							m_rd.CurrentEffectSetValue(FN.C(33259), (float)(series.m_dColorSaturation / 100));
							m_rd.CurrentEffectCommitChanges();
							m_rd.CurrentEffectBegin();
							m_rd.CurrentEffectBeginPass(0);
							if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.OJB)) {
								m_rd.DrawWith3DDrawData(series.OJB);
							}
							m_rd.CurrentEffectEndPass();
							m_rd.CurrentEffectEnd();
						}
						else if (!m_rd.DrawWithVertexAndIndexBufferData3D(series.OJB)) {
							m_rd.DrawWith3DDrawData(series.OJB);
						}
					}
				}
				// Culling is re-enabled before the wireframe in case a fill path changed it.
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, true);
				// The wireframe tests are tried in order and the first true one draws. Each test
				// draws lines wider than 1 through the shader only when CGC() also holds.
				if (HED(series)) {
					// Without a loaded effect, this thick-line branch draws nothing.
					if (series.m_lineStyleWireframe.m_fWidth > 1 && series.CGC()) {
						if (effectLoaded) {
							m_rd.CurrentEffectSetTechnique(FN.C(32019));
							m_rd.CurrentEffectSetValue(FN.C(32104), 19);
							m_rd.CurrentEffectSetValue(FN.C(33148), 2);
							m_rd.CurrentEffectSetValue(FN.C(33344), series.m_lineStyleWireframe.m_fWidth);
							m_rd.CurrentEffectSetValue(FN.C(33369), new SharpDX.Mathematics.Color4(series.m_lineStyleWireframe.m_color).ToVector4());
							// View and projection come from the camera's GVB and JVB, set
							// explicitly before the wireframe draw.
							m_rd.SetTransform(TransformState.View, m_view3D.m_camera.GVB);
							m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.JVB);
							m_rd.CurrentEffectCommitChanges();
							// CKB turns off Z-buffer writes for the wireframe draw only; the
							// matching Enable after the draw must stay paired with it.
							if (series.CKB) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZBufferWriteEnable, ZBufferType.Disable);
							m_rd.CurrentEffectBegin();
							m_rd.CurrentEffectBeginPass(0);

							// A non-null AKB selects the vertex-buffer draw of PJB with BKB;
							// otherwise PJB is drawn as 3D draw data.
							if (series.AKB != null)
								m_rd.DrawWithVertexBufferData3D(series.PJB, series.BKB);
							else
								m_rd.DrawWith3DDrawData(series.PJB);
							m_rd.CurrentEffectEndPass();
							m_rd.CurrentEffectEnd();
							if (series.CKB) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZBufferWriteEnable, ZBufferType.Enable);
						}
					}else {
						// Thin lines go through the fixed pipeline with the lights set earlier
						// still active; they are disabled after the contour pass.
						m_rd.SetTransform(TransformState.View, m_view3D.m_camera.GVB);
						m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.JVB);
						if (series.CKB) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZBufferWriteEnable, ZBufferType.Disable);
						if (series.AKB != null) {
							m_rd.DrawWithVertexBufferData3D(series.PJB, series.BKB);
						} else
							m_rd.DrawWith3DDrawData(series.PJB);
						if (series.CKB) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZBufferWriteEnable, ZBufferType.Enable);
					}
				}else if (IED(series)) {
					if (series.m_lineStyleWireframe.m_fWidth > 1 && series.CGC()) {
						if (effectLoaded) {
							m_rd.CurrentEffectSetTechnique(FN.C(32019));
							// This variant uses mode VO and, unlike the HED path, sets no line
							// colour.
							m_rd.CurrentEffectSetValue(FN.C(32104), VO);
							m_rd.CurrentEffectSetValue(FN.C(33148), 2);
							m_rd.CurrentEffectSetValue(FN.C(33344), series.m_lineStyleWireframe.m_fWidth);
							m_rd.SetTransform(TransformState.View, m_view3D.m_camera.GVB);
							m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.JVB);
							m_rd.CurrentEffectCommitChanges();
							if (series.CKB) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZBufferWriteEnable, ZBufferType.Disable);
							m_rd.CurrentEffectBegin();
							m_rd.CurrentEffectBeginPass(0);

							if (series.AKB != null)
								m_rd.DrawWithVertexBufferData3D(series.PJB, series.BKB);
							else
								m_rd.DrawWith3DDrawData(series.PJB);
							m_rd.CurrentEffectEndPass();
							m_rd.CurrentEffectEnd();
							if (series.CKB) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZBufferWriteEnable, ZBufferType.Enable);
						}
					} else {
						// Lights are set again here, unless lighting is suppressed for this
						// series.
						if (!series.m_bSuppressLighting) m_rd.SetLighting(lights, m_view3D.m_camera.IVB);
						m_rd.SetTransform(TransformState.View, m_view3D.m_camera.GVB);
						m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.JVB);
						if (series.CKB) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZBufferWriteEnable, ZBufferType.Disable);
						if (series.AKB != null) {
							m_rd.DrawWithVertexBufferData3D(series.PJB, series.BKB);
						} else
							m_rd.DrawWith3DDrawData(series.PJB);
						if (series.CKB) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZBufferWriteEnable, ZBufferType.Enable);
					}
				} else if (JED(series)) {
					// JED draws through the shader only when an effect is loaded; otherwise it
					// makes plain buffer draws.
					if (effectLoaded) {
						if (series.m_lineStyleWireframe.m_fWidth > 1 && series.CGC()) {
							m_rd.CurrentEffectSetTechnique(FN.C(32019));
							if (series.m_palette.m_type == PaletteType.Interpolated)
							m_rd.CurrentEffectSetValue(FN.C(32104), 21);
							else
							m_rd.CurrentEffectSetValue(FN.C(32104), WO);
							m_rd.CurrentEffectSetValue(FN.C(33148), 2);
							m_rd.CurrentEffectSetValue(FN.C(33344), series.m_lineStyleWireframe.m_fWidth);
							m_rd.CurrentEffectSetValue(FN.C(33369), new SharpDX.Mathematics.Color4(series.m_lineStyleWireframe.m_color).ToVector4());
						}else {
							// Thin lines use a second technique and a mode chosen by palette type,
							// 10 for interpolated and 13 otherwise.
							m_rd.CurrentEffectSetTechnique(FN.C(33396));
							m_rd.CurrentEffectSetValue(FN.C(33259), (float)(series.m_dColorSaturation / 100));
							m_rd.CurrentEffectSetValue(FN.C(33148), 0);
							if (series.m_palette.m_type == PaletteType.Interpolated)
								m_rd.CurrentEffectSetValue(FN.C(32104), 10);
							else
								m_rd.CurrentEffectSetValue(FN.C(32104), 13);
						}
						// UDD is called after the mode is chosen and before the commit, so
						// anything it sets goes out with the same commit.
						UDD(series);
						m_rd.SetTransform(TransformState.View, m_view3D.m_camera.GVB);
						m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.JVB);
						m_rd.CurrentEffectCommitChanges();
						if (series.CKB) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZBufferWriteEnable, ZBufferType.Disable);
						m_rd.CurrentEffectBegin();
						m_rd.CurrentEffectBeginPass(0);
						if (series.AKB != null)
							m_rd.DrawWithVertexBufferData3D(series.PJB, series.BKB);
						else
							m_rd.DrawWith3DDrawData(series.PJB);
						m_rd.CurrentEffectEndPass();
						m_rd.CurrentEffectEnd();
						if (series.CKB) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZBufferWriteEnable, ZBufferType.Enable);
					} else {
						if (series.AKB != null)
							m_rd.DrawWithVertexBufferData3D(series.PJB, series.BKB);
						else
							m_rd.DrawWith3DDrawData(series.PJB);
					}
				} else if (KED(series)) {
					// Same structure as JED, but the technique is set once up front and the 33148
					// value is 4 or 5 instead of 2 or 0.
					if (effectLoaded) {
						m_rd.CurrentEffectSetTechnique(FN.C(32019));
						if (series.m_lineStyleWireframe.m_fWidth > 1 && series.CGC()) {
							if (series.m_palette.m_type == PaletteType.Interpolated)
								m_rd.CurrentEffectSetValue(FN.C(32104), 21);
							else
								m_rd.CurrentEffectSetValue(FN.C(32104), WO);
							m_rd.CurrentEffectSetValue(FN.C(33148), 4);
							m_rd.CurrentEffectSetValue(FN.C(33344), series.m_lineStyleWireframe.m_fWidth);
							m_rd.CurrentEffectSetValue(FN.C(33369), new SharpDX.Mathematics.Color4(series.m_lineStyleWireframe.m_color).ToVector4());
						}else {
							m_rd.CurrentEffectSetValue(FN.C(33259), (float)(series.m_dColorSaturation / 100));
							m_rd.CurrentEffectSetValue(FN.C(33148), 5);
							if (series.m_palette.m_type == PaletteType.Interpolated)
								m_rd.CurrentEffectSetValue(FN.C(32104), 10);
							else
								m_rd.CurrentEffectSetValue(FN.C(32104), 13);	
						}
						UDD(series);
						m_rd.SetTransform(TransformState.View, m_view3D.m_camera.GVB);
						m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.JVB);
						m_rd.CurrentEffectCommitChanges();
						if (series.CKB) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZBufferWriteEnable, ZBufferType.Disable);
						m_rd.CurrentEffectBegin();
						m_rd.CurrentEffectBeginPass(0);
						if (series.AKB != null)
							m_rd.DrawWithVertexBufferData3D(series.PJB, series.BKB);
						else
							m_rd.DrawWith3DDrawData(series.PJB);
						m_rd.CurrentEffectEndPass();
						m_rd.CurrentEffectEnd();
						if (series.CKB) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZBufferWriteEnable, ZBufferType.Enable);
					} else {
						if (series.AKB != null)
							m_rd.DrawWithVertexBufferData3D(series.PJB, series.BKB);
						else
							m_rd.DrawWith3DDrawData(series.PJB);
					}
				}
				// NED is called with true before the contour pass and with false inside it once
				// view and projection are set.
				NED(true);
				// Contour lines are drawn first from each QJB entry. The RJB mesh is then drawn
				// once per transform listed for each zone.
				if (series.QJB != null) {
					if (fastContour || fastContourStep || fastContourPaletted) {
						m_rd.SetTransform(TransformState.View, m_view3D.m_camera.GVB);
						m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.JVB);
						NED(false);
						for (Int32 index=0;index<series.QJB.Length;index++) {
							object contourData = series.QJB[index];
							m_rd.DrawWith3DDrawData(contourData);
						} object contourMesh = series.RJB; if (!fastContourStep || !fastContourPaletted) m_rd.ChangeVerticeColors3D(contourMesh, series.m_colorContourLine);
						for (Int32 zone=0;zone<series.QJB.Length;zone++) {
							// SJB is indexed by zone in step with QJB. A null or empty transform
							// array skips that zone.
							if (series.SJB!=null) { SharpDX.Mathematics.Matrix[] transforms =series.SJB[zone];
								if (transforms!=null && transforms.Length>0) {
									if (fastContourStep) {
										if (fastContourPaletted) {
											// Zone index selects the palette step, so zone 2 takes
											// the colour of the third entry in m_listSteps.
											List<PaletteStep> steps =series.m_palette.m_listSteps.ToList(); PaletteStep step = steps[zone];
											m_rd.ChangeVerticeColors3D(contourMesh, step.m_color);
										}
									}
									// The mesh is drawn once per matrix. The world transform is
									// reset to identity afterwards so later drawing is not moved.
									for (Int32 k=0;k<transforms.Length;k++) {
										m_rd.SetTransform(TransformState.World, transforms[k]);
										m_rd.DrawMesh(contourMesh);
									} m_rd.SetTransform(TransformState.World, SharpDX.Mathematics.Matrix.Identity);
								}
							}
						}
					}
				}
				// This mirrors the thin-line HED and IED branches, which drew with fixed-pipeline
				// lights, and turns those lights off.
				if (HED(series) || IED(series)) {
					if (series.m_lineStyleWireframe.m_fWidth <= 1 || !series.CGC()) m_rd.DisableLights();
				}
				if (series.m_title.m_bVisible) {
					// The title's world offset is projected to screen space, and the next line
					// truncates it to whole pixels.
					SharpDX.Mathematics.Vector2 screenPosition = m_view3D.RGE(new SharpDX.Mathematics.Vector3((float)series.m_title.m_worldOffset.X, (float)series.m_title.m_worldOffset.Y, (float)series.m_title.m_worldOffset.Z), false);
					Point titleDisplayPoint = new Point((int)screenPosition.X, (int)screenPosition.Y);
					// XDB holds the measured text size. It is measured through TV only when empty,
					// which happens after the rebuild at the top clears it. A missing font is
					// created first by LSE.
					if (series.m_title.XDB.IsEmpty) {
						if (series.m_title.m_font.m_fontWinforms == null) {
							series.m_title.m_font.LSE();
						}
						series.m_title.XDB = (RectangleF)TV.Invoke(series.m_title.m_strTitleText, series.m_title.m_font.m_fontWinforms);
					}
					if (series.m_title.m_font.m_fontWinforms == null) {
						series.m_title.m_font.LSE();
					}
					// XDB is passed by ref, so the batch item works on the cached rectangle
					// itself.
					BatchTextDrawItem batchTextDraw = new BatchTextDrawItem(series.m_title, series.m_title, series.m_title.m_strTitleText,
						new PointFloat(titleDisplayPoint.X, titleDisplayPoint.Y), series.m_title.m_font.m_fontWinforms,
						series.m_title.m_color, Alignment.Center, Alignment.Center, series.m_title.m_dAngle, ref series.m_title.XDB);
					// Shadow items from RAE are added before the title item, so they come earlier
					// in the list.
					textItems.AddRange(series.m_title.m_shadow.RAE(batchTextDraw));
					textItems.Add(batchTextDraw);
					// The rectangle is centred on the screen point. Point (200,100) with size
					// 80x20 gives left 160, top 90, width 80 and height 20.
					System.Drawing.RectangleF rect = new RectangleF(titleDisplayPoint.X - series.m_title.XDB.Width / 2, titleDisplayPoint.Y - series.m_title.XDB.Height / 2, series.m_title.XDB.Width, series.m_title.XDB.Height);
					// IHD receives the title's fill, angle and border with a (0.5, 0.5) anchor,
					// which matches the centred rectangle.
					IHD(rect, new PointFloat(0.5f, 0.5f), series.m_title.m_fill, false, RectangleF.Empty,
						series.m_title.m_dAngle, series.m_title.m_border.m_style, series.m_title.m_border.m_fWidth, series.m_title.m_border.m_color1, series.m_title.m_border.m_color2, false);
				}
			} if (m_rd!=null) if (effectLoaded) { m_rd.CurrentEffectSetValue(FN.C(33148), 0); m_rd.CurrentEffectCommitChanges(); } }
		#endregion
	}
	#endregion
}
