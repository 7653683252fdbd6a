/*
 * Keeps layer textures between frames and draws them into the chart's output. BIC and CIC point
 * render target 0 at a layer texture and store the previous target, taken from m_rd.FK(), in the
 * layer's INB. DIC later restores that target; for intensity layers it first combines YJ and JNB
 * into KNB and then swaps YJ and KNB. GIC and HIC pass the textures of one X axis back to the
 * output, with optional palette decoding and anti-aliasing. The other methods round coordinates
 * with a carried remainder, build and merge error-bar lines for point-line series, and draw stock
 * series clipped to their Y segment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SharpDX.Direct3D9;
using System.Drawing.Imaging;
using System.IO;
using System.Collections.Generic;
using A;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.SeriesXY;

namespace Arction.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate : UserControl, IChartNode
	{
		/// <summary>
		/// Redirects drawing into the layer's YJ texture, which OGD rebuilds when it is missing or
		/// flagged I. Pending flags on the layer decide how the texture starts: a full clear, a
		/// copy of m_oldTexture run through an alpha-multiply technique, a plain copy of
		/// m_oldTexture, or a stencil-only clear that keeps what earlier frames drew.
		/// </summary>
		internal void BIC(PersistentSeriesRenderingLayer layer) {
			if (layer.YJ == null || layer.YJ.I) {
				layer.OGD();
			}

			Surface surface = layer.YJ.G.GetSurfaceLevel(0);
			layer.INB = m_rd.FK();
			m_rd.SD.SetRenderTarget(0, surface);

			if (m_rd.SD != null) {
				m_rd.CI(false);
				bool cleared = false;
				// A pending clear empties target, depth and stencil with the layer's clear colour,
				// and the flag is consumed. The cleared flag stops the branches below from
				// clearing a second time.
				if (layer.m_bClearPending) {
					m_rd.SD.Clear(
						SharpDX.Direct3D9.ClearFlags.Target | SharpDX.Direct3D9.ClearFlags.ZBuffer | SharpDX.Direct3D9.ClearFlags.Stencil,
						new SharpDX.ColorBGRA(layer.m_clearColor),
						0,
						0);
					layer.m_bClearPending = false;
					cleared = true;
				}
				// Alpha multiply and clone-from-old exclude each other within one call. When both
				// flags are set, only the multiply runs, and
				// m_bTextureRecreatingCloneFromOldTexture stays set for a later call.
				if (layer.m_bAlphaMultiplyPending) {
					if (!cleared) {
						m_rd.SD.Clear(
							SharpDX.Direct3D9.ClearFlags.Target | SharpDX.Direct3D9.ClearFlags.ZBuffer | SharpDX.Direct3D9.ClearFlags.Stencil,
							new SharpDX.ColorBGRA(layer.m_clearColor),
							0,
							0);
					}
					int width = layer.m_iWidth;
					int height = layer.m_iHeight;
					bool multiply = layer.m_bAlphaMultiplyPending;
					if (multiply) {
						m_rd.GC = m_rd.EF(KB.JB.F, null);
						// When EF returns no effect, the method returns before
						// m_bAlphaMultiplyPending is reset, so the multiply is tried again on the
						// next call.
						if (m_rd.GC == null) {
							return;
						}
						m_rd.GC.Technique = "PersistentRenderOnTexture_WithAlphaMultiply";
						m_rd.GC.Begin();
						m_rd.GC.SetValue("alphaFactor", layer.m_fAlphaFactor);
						m_rd.GC.CommitChanges();
						m_rd.GC.BeginPass(0);
					}
					// Blending is off while m_oldTexture goes to WG, so the copied texels replace
					// the cleared ones and do not mix with them. The corners are (0, 0) and (width
					// - 1, height - 1); for a 640 by 480 layer that is (639, 479).
					m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.AlphaBlendEnable, false);
					m_rd.WG(layer.m_oldTexture, 0, 0, width - 1, height - 1);
					m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.AlphaBlendEnable, true);
					if (multiply) {
						m_rd.GC.EndPass();
						m_rd.GC.End();
					}

					layer.m_bAlphaMultiplyPending = false;
				}
				else if (layer.m_bTextureRecreatingCloneFromOldTexture) {
					if (!cleared) {
						m_rd.SD.Clear(
							SharpDX.Direct3D9.ClearFlags.Target | SharpDX.Direct3D9.ClearFlags.ZBuffer | SharpDX.Direct3D9.ClearFlags.Stencil,
							new SharpDX.ColorBGRA(layer.m_clearColor),
							0,
							0);
					}
					m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.AlphaBlendEnable, false);
					int width = layer.m_iWidth;
					int height = layer.m_iHeight;
					m_rd.WG(layer.m_oldTexture, 0, 0, width - 1, height - 1);
					m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.AlphaBlendEnable, true);
					layer.m_bTextureRecreatingCloneFromOldTexture = false;
				}
				else if (!cleared) {
					m_rd.SD.Clear(
						SharpDX.Direct3D9.ClearFlags.Stencil,
						(SharpDX.ColorBGRA)SharpDX.Color.Transparent,
						0,
						0);
				}
			}

			// Releases the reference taken from GetSurfaceLevel; INB still holds the earlier
			// target for DIC.
			surface.Dispose();
		}

		/// <summary>
		/// Prepares an intensity layer. YJ and JNB are created at QM by PM when they are null or
		/// flagged I, and JNB is also rebuilt when its C and F no longer match QM and PM. Drawing
		/// then goes into a fully cleared JNB, the earlier target is kept in INB, and DIC folds JNB
		/// into YJ afterwards.
		/// </summary>
		internal void CIC(PersistentSeriesRenderingIntensityLayer layer) {
			if (layer.YJ == null || layer.YJ.I) {
				layer.YJ = m_rd.RI(QM, PM);
			}

			if (layer.JNB != null) {
				if (layer.JNB.C != QM || layer.JNB.F != PM) {
					layer.JNB.Dispose();
					layer.JNB = null;
				}
			}

			if (layer.JNB == null || layer.JNB.I) {
				layer.JNB = m_rd.RI(QM, PM);
			}

			// The using block releases the surface reference once the target has been set and
			// cleared.
			using (Surface surface = layer.JNB.G.GetSurfaceLevel(0)) {
				layer.INB = m_rd.FK();
				m_rd.SD.SetRenderTarget(0, surface);
				if (layer.m_bUseBeginSceneEndScene) {
					m_rd.CI(false);
				}

				m_rd.SD.Clear(
					SharpDX.Direct3D9.ClearFlags.Target | SharpDX.Direct3D9.ClearFlags.ZBuffer | SharpDX.Direct3D9.ClearFlags.Stencil,
					new SharpDX.ColorBGRA(layer.m_clearColor),
					0,
					0);
			}
		}

		/// <summary>
		/// Ends drawing into a layer and restores the target saved in INB, but only when m_rd and
		/// m_rd.SD exist and WN equals XE.B. For an intensity layer, YJ is passed to WG while KNB
		/// is the target, either under ApplyPaletteInHistoryView (YJ and JNB as samplers) or as a
		/// plain pass. Swapping YJ and KNB then leaves the combined result in YJ and reuses the old
		/// YJ as the next KNB.
		/// </summary>
		internal void DIC(PersistentSeriesRenderingLayerBase layer) {
			if (m_rd != null && m_rd.SD != null && WN == XE.B) {
				if (layer is PersistentSeriesRenderingIntensityLayer) {
					PersistentSeriesRenderingIntensityLayer intensityLayer = (PersistentSeriesRenderingIntensityLayer)layer;
					int width = QM;
					int height = PM;
					// Each CI(false) made under m_bUseBeginSceneEndScene is matched by an EI under
					// the same flag: here for the one in CIC, and again after the combine for the
					// one made after switching to KNB.
					if (intensityLayer.m_bUseBeginSceneEndScene) {
						m_rd.EI();
					}

					if (intensityLayer.KNB != null) {
						if (intensityLayer.KNB.C != QM || intensityLayer.KNB.F != PM) {
							intensityLayer.KNB.Dispose();
							intensityLayer.KNB = null;
						}
					}

					if (intensityLayer.KNB == null || intensityLayer.KNB.I) {
						intensityLayer.KNB = m_rd.RI(QM, PM);
					}

					//
					// Combine
					//
					Surface targetSurface = null;
					if (intensityLayer.m_bUseEncodeEffect) {
						int stepCount = FIC();
						// stepCount is the largest palette step count over all intensity layers
						// (from FIC), so one effect is built for every layer's palette. Without an
						// effect, the saved target is restored and the method returns before the
						// combine and the swap.
						m_rd.GC = m_rd.EF((KB.JB)CL, new int[] { stepCount });
						if (m_rd.GC == null) {
							m_rd.SD.SetRenderTarget(0, layer.INB);
							// INB is disposed only when m_rd.KD and m_rd.LD are both false, the
							// same test used at the end of the method.
							if (!m_rd.KD && !m_rd.LD && layer.INB != null) {
								layer.INB.Dispose();
							}
							return;
						}
						targetSurface = intensityLayer.KNB.G.GetSurfaceLevel(0);
						m_rd.SD.SetRenderTarget(0, targetSurface);
						if (intensityLayer.m_bUseBeginSceneEndScene) {
							m_rd.CI(false);
						}

						m_rd.SD.Clear(
							SharpDX.Direct3D9.ClearFlags.Target | SharpDX.Direct3D9.ClearFlags.ZBuffer | SharpDX.Direct3D9.ClearFlags.Stencil,
							new SharpDX.ColorBGRA(layer.m_clearColor),
							0,
							0);

						m_rd.GC.SetTexture("baseSampler", intensityLayer.YJ.G);
						m_rd.GC.SetTexture("historyMapSampler", intensityLayer.JNB.G);
						m_rd.GC.Technique = "ApplyPaletteInHistoryView";
						m_rd.GC.SetValue("historyTime", (float)intensityLayer.m_dHistoryIntensityFactor);
						// traceIntensity is m_dNewTraceIntensity divided by the last palette
						// step's m_dMaxValue, then clamped to the range 0 to 1. For example, 30
						// with a top value of 120 gives 0.25, and 300 gives 1. When the palette's
						// max equals its min, the raw intensity is only clamped. PJB needs at
						// least one step, or the index throws.
						double maxValue = intensityLayer.m_palette.PJB[intensityLayer.m_palette.PJB.Count - 1].m_dMaxValue;
						double minValue = intensityLayer.m_palette.m_dMinValue;
						double traceIntensity = intensityLayer.m_dNewTraceIntensity;
						if (maxValue - minValue != 0) {
							traceIntensity = intensityLayer.m_dNewTraceIntensity / maxValue;
						}
						if (traceIntensity > 1) {
							traceIntensity = 1;
						}

						if (traceIntensity < 0) {
							traceIntensity = 0;
						}

						m_rd.GC.SetValue("multiplyAdd", (float)traceIntensity);
						m_rd.GC.CommitChanges();
						m_rd.GC.Begin();
						m_rd.GC.BeginPass(0);
					}
					else {
						targetSurface = intensityLayer.KNB.G.GetSurfaceLevel(0);
						m_rd.SD.SetRenderTarget(0, targetSurface);
						if (intensityLayer.m_bUseBeginSceneEndScene) {
							m_rd.CI(false);
						}

						m_rd.SD.Clear(
							SharpDX.Direct3D9.ClearFlags.Target | SharpDX.Direct3D9.ClearFlags.ZBuffer | SharpDX.Direct3D9.ClearFlags.Stencil,
							new SharpDX.ColorBGRA(layer.m_clearColor),
							0,
							0);
					}

					// width and height hold QM and PM here, so the corners are (QM - 1, PM - 1) in
					// both branches.
					m_rd.WG(layer.YJ, 0, 0, width - 1, height - 1);

					if (intensityLayer.m_bUseEncodeEffect) {
						m_rd.GC.EndPass();
						m_rd.GC.End();
					}

					//
					// Present
					//
					if (intensityLayer.m_bUseBeginSceneEndScene) {
						m_rd.EI();
					}

					m_rd.SD.SetRenderTarget(0, layer.INB);

					if (targetSurface != null && !targetSurface.IsDisposed) {
						targetSurface.Dispose();
						targetSurface = null;
					}

					// After the swap, YJ is what later presentation reads, and KNB holds the older
					// texture to be overwritten next time.
					NB swap = intensityLayer.YJ;
					intensityLayer.YJ = intensityLayer.KNB;
					intensityLayer.KNB = swap;
				}
				else {
					//
					// Normal transition
					//
					m_rd.EI();
					m_rd.SD.SetRenderTarget(0, layer.INB);
				}
			}

			// This release also runs when WN is not XE.B, so INB from BIC or CIC is still handled
			// when nothing else was done.
			if (m_rd != null && !m_rd.KD && !m_rd.LD && layer.INB != null) {
				layer.INB.Dispose();
			}
		}

		/// <summary>
		/// Sorts the series by type: HighLowSeriesBase items go to PHC and YHC, and all others go
		/// to OHC and RHC. Each pair is called with pass 1 first and then pass 0, over the axis's
		/// full minimum-to-maximum range. Nothing runs unless m_rd exists, WN equals XE.B and axisX
		/// is non-null.
		/// </summary>
		internal void EIC(List<PointLineSeriesBase> seriesList, Arction.LightningChartUltimate.Axes.AxisX axisX) {

			if (m_rd == null) {
				return;
			}

			if (WN == XE.B) {
				if (axisX != null) {
					List<HighLowSeriesBase> highLowSeries = new List<HighLowSeriesBase>();
					List<PointLineSeriesBase> otherSeries = new List<PointLineSeriesBase>();
					foreach (PointLineSeriesBase item in seriesList) {
						if (item is HighLowSeriesBase) {
							highLowSeries.Add((HighLowSeriesBase)item);
						}
						else {
							otherSeries.Add(item);
						}
					}

					if (highLowSeries.Count > 0) {
						PHC(highLowSeries, 1, axisX.m_dMinimum, 0, axisX.m_dMinimum, axisX.m_dMaximum);
						YHC(highLowSeries, 0, axisX, axisX.m_dMinimum, axisX.m_dMaximum, true, 1);
					}

					if (otherSeries.Count > 0) {
						OHC(otherSeries, 1, axisX.m_dMinimum, 0, axisX.m_dMinimum, axisX.m_dMaximum);
						RHC(otherSeries, 0, axisX, axisX.m_dMinimum, axisX.m_dMaximum, true, 1);
					}
				}
			}
		}

		/// <summary>Returns the number of steps in longest palette</summary>
		private int FIC() {
			// Only intensity layers count, and a null palette or step list counts as 0. Palettes
			// of 4 and 7 steps give 7; with no intensity layers the result is 0. WOB is iterated
			// without a null check, so callers must make sure it exists.
			int maxSteps = 0;
			foreach (PersistentSeriesRenderingLayerBase item in m_viewXY.WOB) {
				if (item is PersistentSeriesRenderingIntensityLayer) {
					PersistentSeriesRenderingIntensityLayer intensityLayer = (PersistentSeriesRenderingIntensityLayer)item;

					int steps = 0;
					if (intensityLayer.m_palette != null && intensityLayer.m_palette.m_listSteps != null) {
						steps = intensityLayer.m_palette.m_listSteps.Count;
					}

					if (steps > maxSteps) {
						maxSteps = steps;
					}
				}
			}

			return maxSteps;
		}

		/// <summary>
		/// Passes every layer whose CB is axisX to HIC, with the step count worked out once for the
		/// whole loop.
		/// </summary>
		private void GIC(Arction.LightningChartUltimate.Axes.AxisX axisX) {
			if (m_viewXY.WOB != null) {
				int stepCount = FIC();
				foreach (PersistentSeriesRenderingLayerBase item in m_viewXY.WOB) {
					if (item.CB == axisX) {
						HIC(item, stepCount);
					}
				}
			}
		}

		/// <summary>
		/// Passes one layer's texture to the current target. With VL set and a bitmap in HNB, the
		/// bitmap is saved as PNG to memory and reloaded as a temporary texture that keeps YJ's A
		/// and B values; that texture is disposed at the end. Intensity layers with
		/// m_bUseDecodeEffect use the HDRDecode technique, and the anti-aliasing technique wraps
		/// the final pass when m_bAntiAliasing is set.
		/// </summary>
		private void HIC(PersistentSeriesRenderingLayerBase layer, int paletteStepCount) {
			// The empty catch swallows any exception, so GIC's loop goes on to the remaining
			// layers.
			try {
				bool antiAliasing = layer.m_bAntiAliasing;
				bool useDecodeEffect = false;
				if (layer is PersistentSeriesRenderingIntensityLayer) {
					useDecodeEffect = ((PersistentSeriesRenderingIntensityLayer)layer).m_bUseDecodeEffect;
				}

				//
				// Image data of the wrapped texture is refreshed from the bitmap if needed.
				//
				int width = layer.m_iWidth;
				int height = layer.m_iHeight;
				NB texture = layer.YJ;
				bool disposeTexture = false;
				if (VL && layer.HNB != null) {
					disposeTexture = true;
					// Save leaves the stream at its end, so Position must go back to 0 before
					// Texture.FromStream reads it.
					using (MemoryStream stream = new MemoryStream()) {
						layer.HNB.Save(stream, ImageFormat.Png);
						stream.Position = 0L;
						Texture loadedTexture = Texture.FromStream(m_rd.SD, stream);
						float textureA = texture.A;
						float textureB = texture.B;
						texture = new NB(loadedTexture);
						texture.A = textureA;
						texture.B = textureB;
					}
				}

				Surface decodeSurface = null;
				// Four cases result. Decode and anti-aliasing: decode into KNB, then present KNB
				// with anti-aliasing. Decode only: the decode pass itself is the presentation.
				// Anti-aliasing only: the texture is presented with anti-aliasing. Neither: a
				// plain pass.
				bool decodeToTarget = useDecodeEffect && antiAliasing;
				Surface previousTarget = null;

				if (useDecodeEffect) {
					PersistentSeriesRenderingIntensityLayer intensityLayer = (PersistentSeriesRenderingIntensityLayer)layer;

					if (decodeToTarget) {
						previousTarget = m_rd.FK();
						if (intensityLayer.KNB != null) {
							if (intensityLayer.KNB.C != QM || intensityLayer.KNB.F != PM) {
								intensityLayer.KNB.Dispose();
								intensityLayer.KNB = null;
							}
						}

						if (intensityLayer.KNB == null || intensityLayer.KNB.I) {
							intensityLayer.KNB = m_rd.RI(QM, PM);
						}

						decodeSurface = intensityLayer.KNB.G.GetSurfaceLevel(0);
						m_rd.SD.SetRenderTarget(0, decodeSurface);
						m_rd.SD.Clear(
							SharpDX.Direct3D9.ClearFlags.Target | SharpDX.Direct3D9.ClearFlags.ZBuffer | SharpDX.Direct3D9.ClearFlags.Stencil,
							new SharpDX.ColorBGRA(intensityLayer.m_clearColor),
							0,
							0);
					}

					//
					// Execute HDR decode effect
					//
					m_rd.GC = m_rd.EF((KB.JB)CL, new int[] { paletteStepCount });
					m_rd.GC.Technique = "HDRDecode";

					GHC(intensityLayer.m_palette, false);

					// linearGradient is 0 for Gradient palettes and 1 for every other palette
					// type.
					int linearGradient = 1;
					if (intensityLayer.m_palette.m_type == PaletteType.Gradient) {
						linearGradient = 0;
					}

					m_rd.GC.SetValue("linearGradient", linearGradient);
					m_rd.GC.SetValue("paletteMin", (float)intensityLayer.m_palette.m_dMinValue);
					m_rd.GC.SetValue("paletteMax", (float)intensityLayer.m_palette.PJB[intensityLayer.m_palette.PJB.Count - 1].m_dMaxValue);
					m_rd.GC.CommitChanges();
					m_rd.GC.Begin();
					m_rd.GC.BeginPass(0);
					// When the layer's stored size differs from the chart's, the corner comes from
					// QM and PM. For example, an 800 by 600 layer on a 1024 by 768 chart uses
					// (1023, 767).
					if (width != QM || height != PM) {
						m_rd.WG(texture, 0, 0, QM - 1, PM - 1);
					}
					else {
						m_rd.WG(texture, 0, 0, width - 1, height - 1);
					}
					m_rd.GC.EndPass();
					m_rd.GC.End();

					if (decodeToTarget) {
						m_rd.SD.SetRenderTarget(0, previousTarget);
					}
				}

				if (antiAliasing) {
					m_rd.GC = m_rd.EF(KB.JB.F, null);
					m_rd.GC.Technique = "PersistentRenderOnTexture_WithAntiAliasing";
					if (width != QM || height != PM) {
						// The texel offsets are the reciprocal of one less than the size; a width
						// of 1025 gives 1/1024.
						m_rd.GC.SetValue("texelOffsetU", 1f / (QM - 1));
						m_rd.GC.SetValue("texelOffsetV", 1f / (PM - 1));
					}
					else {
						m_rd.GC.SetValue("texelOffsetU", 1f / (width - 1));
						m_rd.GC.SetValue("texelOffsetV", 1f / (height - 1));
					}
					m_rd.GC.CommitChanges();
					m_rd.GC.Begin();
					m_rd.GC.BeginPass(0);
				}

				NB presentTexture = texture;
				if (decodeToTarget) {
					presentTexture = ((PersistentSeriesRenderingIntensityLayer)layer).KNB;
				}

				//
				// Present
				//
				if (decodeToTarget || !useDecodeEffect) {
					if (width != QM || height != PM) {
						m_rd.WG(presentTexture, 0, 0, QM - 1, PM - 1);
					}
					else {
						m_rd.WG(presentTexture, 0, 0, width - 1, height - 1);
					}
				}
				if (antiAliasing) {
					m_rd.GC.EndPass();
					m_rd.GC.End();
				}
				if (disposeTexture) {
					texture.Dispose();
				}

				layer.m_bTexturePresentedOnBackbufferAtLeastOnce = true;
				if (decodeToTarget) {
					decodeSurface.Dispose();
				}

				if (previousTarget != null) {
					previousTarget.Dispose();
				}
			}
			catch {
			}
		}

		/// <summary>
		/// Calls PGD on each layer in WOB, and does nothing when the view or the list is null.
		/// </summary>
		internal void IIC() {
			if (m_viewXY != null && m_viewXY.WOB != null) {
				foreach (PersistentSeriesRenderingLayerBase item in m_viewXY.WOB) {
					item.PGD();
				}
			}
		}

		/// <summary>
		/// Adds the carried remainder IDB, rounds half away from zero, and stores the new
		/// remainder, so rounding error does not build up across calls. With IDB 0.3 and value 2.4,
		/// the sum 2.7 gives 3 and IDB becomes -0.3. The next value of 2.4 then gives a sum of 2.1,
		/// which rounds to 2, and IDB becomes 0.1.
		/// </summary>
		private float JIC(PointLineSeriesBase series, float value) {
			float sum = value + series.IDB;
			if (sum >= 0) {
				value = (int)(sum + 0.5f);
			}
			else {
				value = (int)(sum - 0.5f);
			}

			series.IDB = sum - value;
			return value;
		}

		/// <summary>
		/// Same carried rounding as the overload above, using the stock series' own IDB.
		/// </summary>
		private float JIC(StockSeries series, float value) {
			float sum = value + series.IDB;
			if (sum >= 0) {
				value = (int)(sum + 0.5f);
			}
			else {
				value = (int)(sum - 0.5f);
			}

			series.IDB = sum - value;
			return value;
		}

		/// <summary>
		/// Builds error-bar line entries for a PointLineSeries or FreeformPointLineSeries whose
		/// points type is ErrorPoints. Pass 0 appends to MFB for X and OFB for Y; any other pass
		/// appends to NFB and PFB. Points come from IRB for the minimum-to-maximum range, and each
		/// point adds six vertices to a single BG entry per axis.
		/// </summary>
		private void KIC(PointLineSeriesBase series, double minimum, double maximum, int pass, double offset, int segment, int index) {
			if (series is PointLineSeries || series is FreeformPointLineSeries) {
				PointLineSeries pointLine = series as PointLineSeries;
				FreeformPointLineSeries freeform = series as FreeformPointLineSeries;
				bool errorPoints = false;
				ErrorBarSettings settings = null;
				List<U> xErrorLines = null;
				List<U> yErrorLines = null;
				if (pointLine != null) {
					errorPoints = pointLine.m_pointsType == PointsType.ErrorPoints;
					settings = pointLine.m_errorBarSettings;
					xErrorLines = pass == 0 ? pointLine.MFB : pointLine.NFB;
					yErrorLines = pass == 0 ? pointLine.OFB : pointLine.PFB;
				}
				else if (freeform != null) {
					errorPoints = freeform.m_pointsType == PointsType.ErrorPoints;
					settings = freeform.m_errorBarSettings;
					xErrorLines = pass == 0 ? freeform.MFB : freeform.NFB;
					yErrorLines = pass == 0 ? freeform.OFB : freeform.PFB;
				}
				if (settings != null) {
					if (errorPoints) {
						if (settings.m_bShowXError || settings.m_bShowYError) {
							int endLength = settings.m_iEndLength;
							SeriesErrorPoint[] points = null;
							if (pointLine != null) {
								points = pointLine.IRB(minimum, maximum, QM, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, pass, offset, index);
							}
							else {
								points = freeform.IRB(minimum, maximum, QM, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, pass, offset, index);
							}
							int count = 0;
							if (points != null) {
								count = points.Length;
							}

							if (settings.m_bShowXError && count > 0) {
								// The vertex pairs give a horizontal bar inset by half the
								// thickness and two vertical end caps of length endLength. With x
								// 100, y 50, minus 10, plus 20, thickness 4 and endLength 8, the
								// bar runs from 92 to 118 at y 50, and the caps at x 90 and x 120
								// run from y 46 to y 54. endLength / 2 is integer division, so 7
								// gives caps from y-3 to y+4.
								PointFloat[] lines = new PointFloat[count * 6];
								float halfThickness = (float)settings.m_iXThickness / 2;
								for (int i = 0; i < count; i++) {
									float x = (float)points[i].X;
									float y = (float)points[i].Y;
									lines[i * 6].X = (float)(x - points[i].ErrorXMinus + halfThickness);
									lines[i * 6].Y = y;
									lines[i * 6 + 1].X = (float)(x + points[i].ErrorXPlus - halfThickness);
									lines[i * 6 + 1].Y = y;
									lines[i * 6 + 2].X = (float)(x - points[i].ErrorXMinus);
									lines[i * 6 + 2].Y = y - endLength / 2;
									lines[i * 6 + 3].X = (float)(x - points[i].ErrorXMinus);
									lines[i * 6 + 3].Y = lines[i * 6 + 2].Y + endLength;
									lines[i * 6 + 4].X = (float)(x + points[i].ErrorXPlus);
									lines[i * 6 + 4].Y = lines[i * 6 + 2].Y;
									lines[i * 6 + 5].X = (float)(x + points[i].ErrorXPlus);
									lines[i * 6 + 5].Y = lines[i * 6 + 3].Y;
								}

								LineStyle style = new LineStyle((IChartNode)null);
								style.m_fWidth = settings.m_iXThickness;
								style.m_color = settings.m_colorX;
								// When C is nonzero or ZZ is set, the colour is blended 50 toward
								// ZL for Blink, with OM incremented, or toward
								// SimpleHighlightGradient for Simple. WZ records whether either
								// blend was applied.
								if (series.C != 0 || series.ZZ) {
									if (series.m_mouseHighlight == MouseOverHighlight.Blink) {
										series.WZ = true;
										OM++;
										style.m_color = ChartTools.CalcGradient(style.m_color, ZL, 50);
									}
									else if (series.m_mouseHighlight == MouseOverHighlight.Simple) {
										series.WZ = true;
										style.m_color = ChartTools.CalcGradient(style.m_color, DefaultColors.SimpleHighlightGradient, 50);
									}
									else {
										series.WZ = false;
									}
								}

								xErrorLines.Add(m_rd.BG(lines, true, style, false, false));
							}

							if (settings.m_bShowYError && points != null && 0 < count) {
								PointFloat[] lines = new PointFloat[count * 6];
								float halfThickness = (float)settings.m_iYThickness / 2;
								// When series.DB.m_bReversed is set, the half-thickness inset
								// changes sign. The vertical bar runs from y - ErrorYPlus to y +
								// ErrorYMinus, with caps of width endLength at both ends.
								if (series.DB.m_bReversed) {
									halfThickness = -halfThickness;
								}

								for (int i = 0; i < count; i++) {
									float x = (float)points[i].X;
									float y = (float)points[i].Y;
									lines[i * 6].X = x;
									lines[i * 6].Y = (float)(y - points[i].ErrorYPlus - halfThickness);
									lines[i * 6 + 1].X = x;
									lines[i * 6 + 1].Y = (float)(y + points[i].ErrorYMinus + halfThickness);
									lines[i * 6 + 2].X = x - endLength / 2;
									lines[i * 6 + 2].Y = (float)(y - points[i].ErrorYPlus);
									lines[i * 6 + 3].X = lines[i * 6 + 2].X + endLength;
									lines[i * 6 + 3].Y = (float)(y - points[i].ErrorYPlus);
									lines[i * 6 + 4].X = lines[i * 6 + 2].X;
									lines[i * 6 + 4].Y = (float)(y + points[i].ErrorYMinus);
									lines[i * 6 + 5].X = lines[i * 6 + 3].X;
									lines[i * 6 + 5].Y = (float)(y + points[i].ErrorYMinus);
								}

								LineStyle style = new LineStyle((IChartNode)null);
								style.m_fWidth = settings.m_iYThickness;
								style.m_color = settings.m_colorY;
								if (series.C != 0 || series.ZZ) {
									if (series.m_mouseHighlight == MouseOverHighlight.Blink) {
										series.WZ = true;
										OM++;
										style.m_color = ChartTools.CalcGradient(style.m_color, ZL, 50);
									}
									else if (series.m_mouseHighlight == MouseOverHighlight.Simple) {
										series.WZ = true;
										style.m_color = ChartTools.CalcGradient(style.m_color, DefaultColors.SimpleHighlightGradient, 50);
									}
									else {
										series.WZ = false;
									}
								}

								yErrorLines.Add(m_rd.BG(lines, true, style, false, false));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Merges the entries that KIC collected for one pass into one entry per error list.
		/// SetSubNodeOwners runs first when A or B is null. Without CB and DB, the method returns
		/// before FF is touched.
		/// </summary>
		private void LIC(PointLineSeriesBase series, int pass, float offset, bool append) {
			if (series.A == null || series.B == null) {
				series.SetSubNodeOwners(m_viewXY);
			}

			if (series.CB == null || series.DB == null) {
				return;
			}

			bool wasEnabled = m_rd.EC;
			// FF is turned off during merging and turned back on only if it was on before. The
			// return taken when settings is null also turns FF back on when it was on before.
			m_rd.FF(false);

			U merged = null;

			List<U> xErrorLines = null;
			List<U> yErrorLines = null;

			ErrorBarSettings settings = null;
			if (series is PointLineSeries) {
				PointLineSeries pointLine = series as PointLineSeries;

				xErrorLines = pass == 0 ? pointLine.MFB : pointLine.NFB;
				yErrorLines = pass == 0 ? pointLine.OFB : pointLine.PFB;

				settings = pointLine.m_errorBarSettings;
			}
			else if (series is FreeformPointLineSeries) {
				FreeformPointLineSeries freeform = series as FreeformPointLineSeries;

				xErrorLines = pass == 0 ? freeform.MFB : freeform.NFB;
				yErrorLines = pass == 0 ? freeform.OFB : freeform.PFB;

				settings = freeform.m_errorBarSettings;
			}

			if (settings == null) {
				if (wasEnabled) {
					m_rd.FF(true);
				}
				return;
			}

			if (settings.m_bShowXError) {
				if (xErrorLines != null && 0 < xErrorLines.Count) {
					// Scrolling X axes merge with the offset: XH is used only when appending on
					// pass 0, and WH otherwise. Other scroll modes call WH without an offset.
					if (series.CB.m_enumScrollMode == XAxisScrollMode.Scrolling) {
						if (append && pass == 0) {
							merged = m_rd.XH(xErrorLines, offset);
						}
						else {
							merged = m_rd.WH(xErrorLines, offset);
						}
					}
					else {
						merged = m_rd.WH(xErrorLines);
					}

					// The list is refilled with just the merged entry, so repeated calls keep one
					// entry per list. A null merge leaves the list empty and skips YH.
					xErrorLines.Clear();
					if (merged != null) {
						xErrorLines.Add(merged);
						m_rd.YH(merged);
					}
				}
			}

			if (settings.m_bShowYError) {
				if (yErrorLines != null && 0 < yErrorLines.Count) {
					if (series.CB.m_enumScrollMode == XAxisScrollMode.Scrolling) {
						if (append && pass == 0) {
							merged = m_rd.XH(yErrorLines, offset);
						}
						else {
							merged = m_rd.WH(yErrorLines, offset);
						}
					}
					else {
						merged = m_rd.WH(yErrorLines);
					}

					yErrorLines.Clear();
					if (merged != null) {
						yErrorLines.Add(merged);
						m_rd.YH(merged);
					}
				}
			}

			if (wasEnabled) {
				m_rd.FF(true);
			}
		}

		/// <summary>
		/// Draws the stock series whose m_bBehindLineSeries equals behindLineSeries. QHC gets the
		/// whole selection; the loop below draws only the series bound to axisX with a DB.
		/// graphArea is axisX.RI on pass 0 and axisX.SI on any other pass.
		/// </summary>
		private void MIC(Arction.LightningChartUltimate.Axes.AxisX axisX, double minimum, double maximum, int pass, double offset, int segment, bool behindLineSeries) {
			if (m_rd == null) {
				return;
			}

			IList<StockSeries> stockSeries = new List<StockSeries>(m_viewXY.m_listStockStickSeries.Count);
			foreach (StockSeries item in m_viewXY.m_listStockStickSeries) {
				if (behindLineSeries == item.m_bBehindLineSeries) {
					stockSeries.Add(item);
				}
			}

			QHC(stockSeries, segment, offset, pass, axisX, minimum, maximum);

			RectangleF graphArea;
			if (pass == 0) {
				graphArea = axisX.RI;
			}
			else {
				graphArea = axisX.SI;
			}

			YAxesLayout layout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null) {
				layout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}

			foreach (StockSeries item2 in stockSeries) {
				if (item2.CB == axisX && item2.DB != null) {
					float segmentTop;
					float segmentHeight;
					item2.DB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

					RectangleF clipArea = graphArea;

					// Stacked and Segmented layouts clip to the series' Y segment intersected with
					// the graph area. A graph area from 0 to 400 and a segment from top 350 with
					// height 100 clip to 350 to 400. Layered, which is the default when
					// m_axisLayout is null, keeps the full area.
					if (item2.m_bLimitYToStackSegment) {
						if (layout == YAxesLayout.Stacked || layout == YAxesLayout.Segmented) {
							clipArea = new RectangleF(graphArea.Left, segmentTop, graphArea.Width, segmentHeight);
							clipArea.Intersect(graphArea);
							m_rd.UF(clipArea);
						}
						else {
							m_rd.UF(graphArea);
						}
					}
					else {
						m_rd.UF(graphArea);
					}

					// With HCB set, the stencil is cleared to YN. WF receives SP, and XF receives
					// the shape built by AFC before OIC draws; YF follows once OIC has finished.
					if (item2.HCB != null) {
						m_rd.SD.Clear(
							SharpDX.Direct3D9.ClearFlags.Stencil,
							YN,
							1.0f,
							0);

						m_rd.WF(SP);

						U clipShape = AFC(item2, minimum, maximum, segmentTop, segmentHeight);

						m_rd.XF(clipShape);
					}

					OIC(pass, item2, clipArea);

					if (item2.HCB != null) {
						m_rd.YF();
					}

					// HJC runs with the clip set to clipArea, and graphArea is set again after the
					// loop, so later drawing is not left with one series' segment clip.
					m_rd.UF(clipArea);

					HJC(axisX.m_dMinimum, axisX.m_dMaximum, item2, pass, segment);
				}
			}
			m_rd.UF(graphArea);
		}
	}
}
