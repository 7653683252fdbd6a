/*
 * Renders the XY chart's intensity surfaces, line series, high-low series and stock series through
 * the render device m_rd, one view at a time, where view index 0 and 1 pick the unrotated or
 * rotated geometry. DrawXSegment and DrawSegments gather the drawable line series of an X axis and
 * pass them to one of the two DrawLineSeries overloads. The first overload hands the series to a
 * parameter object, run in parallel when there are several; the second draws them in order with
 * clipping, stencil and an optional palette effect. The two DrawYPalette overloads load palette
 * steps, colors and range into the current effect, which must already be set.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.SeriesXY;
using WpfCharting = Arction.Wpf.Charting;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
		#region private drawing methods

		/// <summary>
		/// Picks prebuilt geometry by view index and X axis index; view indexes other than 0 and 1
		/// draw nothing. For a given series, grid data and static area data are chosen only when
		/// drawGridSeries is true and the series is an IntensityGridSeries.
		/// </summary>
		private unsafe void DrawSeries(WpfCharting.SeriesXY.IntensitySeriesBase series, int viewIndex, int axisXIndex, bool drawGridSeries)
		{
			if (viewIndex == 0)
			{
				if (axisXIndex == 0)
				{
					if (drawGridSeries)
					{
						if (series is WpfCharting.SeriesXY.IntensityGridSeries)
						{
							// Sampler state 0 is saved, switched to Border addressing with border
							// color 0, and then put back around the draw. Texels sampled outside
							// the texture then come out as color 0 instead of wrapping, and later
							// draws still see the old sampler state.
							WpfCharting.SeriesXY.IntensityGridSeries gridSeries = series as WpfCharting.SeriesXY.IntensityGridSeries;

							// Store render states.
							TextureAddress sampler1 = TextureAddress.Wrap;
							TextureAddress sampler2 = TextureAddress.Wrap;
							int sampler4 = 0;
							// When the device cannot report sampler state, the values restored
							// afterwards are the Wrap and 0 defaults set above, not whatever was
							// active before.
							if (m_rd.SupportGettingSamplerState())
							{
								sampler1 = (TextureAddress)m_rd.GetSamplerState(0, SamplerState.AddressU);
								sampler2 = (TextureAddress)m_rd.GetSamplerState(0, SamplerState.AddressV);
								sampler4 = m_rd.GetSamplerState(0, SamplerState.BorderColor);
							}

							// Set render states.
							m_rd.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Border);
							m_rd.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Border);
							m_rd.SetSamplerState(0, SamplerState.BorderColor, 0);

							// Draw.
							m_rd.DrawWithDrawData(gridSeries.m_staticGridDrawData);

							// Restore render states
							m_rd.SetSamplerState(0, SamplerState.AddressU, sampler1);
							m_rd.SetSamplerState(0, SamplerState.AddressV, sampler2);
							m_rd.SetSamplerState(0, SamplerState.BorderColor, sampler4);
						}
					}
					else
					{
						// A vertex buffer, when present, takes priority over the cached draw data.
						// In the fallback only the first draw data entry of the series' current
						// palette index is drawn, and an empty list draws nothing.
						if (series.m_vertexBufferData != null)
						{
							m_rd.DrawWithVertexAndIndexBufferData(series.m_vertexBufferData, series.m_indexBufferData, series.m_staticSurfaceDrawDataType, series.m_drawMode);
						}
						else
						{
							int paletteIndex = series.GetPaletteIndex();
							if (0 < series.m_instanceVerticalPalette[paletteIndex].m_drawDataList.Count)
							{
								m_rd.DrawWithDrawData(series.m_instanceVerticalPalette[paletteIndex].m_drawDataList[0]);
							}
						}
					}
				}
				else
				{
					// The axisXIndex branch is taken for any non-zero index, so every secondary X
					// axis uses the rotated buffers or the horizontal palette draw data.
					if (series.m_vertexBufferDataRotated != null)
					{
						m_rd.DrawWithVertexAndIndexBufferData(series.m_vertexBufferData, series.m_vertexBufferDataRotated, series.m_staticSurfaceDrawDataType, series.m_drawMode);
					}
					else
					{
						int paletteIndex = series.GetPaletteIndex();
						if(series.m_instanceHorizontalPalette[paletteIndex].m_drawDataList.Count > 0)
						{
							m_rd.DrawWithDrawData(series.m_instanceHorizontalPalette[paletteIndex].m_drawDataList[0]);
						}
					}
				}
			}
			else if (viewIndex == 1)
			{
				// View 1 draws area data instead of surface data: the grid series' static area
				// data, or the series' area buffers, or its static area draw data.
				if (axisXIndex == 0)
				{
					if (drawGridSeries)
					{
						if (series is WpfCharting.SeriesXY.IntensityGridSeries)
						{
							WpfCharting.SeriesXY.IntensityGridSeries gridSeries = series as WpfCharting.SeriesXY.IntensityGridSeries;

							// Store render states.
							TextureAddress sampler1 = TextureAddress.Wrap;
							TextureAddress sampler2 = TextureAddress.Wrap;
							int sampler4 = 0;
							if (m_rd.SupportGettingSamplerState())
							{
								sampler1 = (TextureAddress)m_rd.GetSamplerState(0, SamplerState.AddressU);
								sampler2 = (TextureAddress)m_rd.GetSamplerState(0, SamplerState.AddressV);
								sampler4 = m_rd.GetSamplerState(0, SamplerState.BorderColor);
							}

							// Set render states.
							m_rd.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Border);
							m_rd.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Border);
							m_rd.SetSamplerState(0, SamplerState.BorderColor, 0);

							// Draw.
							m_rd.DrawWithDrawData(gridSeries.m_staticAreaDrawData);

							// Restore render states
							m_rd.SetSamplerState(0, SamplerState.AddressU, sampler1);
							m_rd.SetSamplerState(0, SamplerState.AddressV, sampler2);
							m_rd.SetSamplerState(0, SamplerState.BorderColor, sampler4);
						}
					}
					else
					{
						if (series.m_vertexBufferDataArea != null)
						{
							m_rd.DrawWithVertexAndIndexBufferData(series.m_vertexBufferDataArea, series.m_indexBufferDataArea, series.m_staticSurfaceDrawDataType, series.m_drawMode);
						}
						else
						{
							m_rd.DrawWithDrawData(series.m_staticDataAreaDrawData);
						}
					}
				}
				else
				{
					// With no rotated area buffer, the rotated static area draw data is drawn as
					// it stands, with no emptiness check.
					if (series.m_vertexBufferDataAreaRotated != null)
					{
						m_rd.DrawWithVertexAndIndexBufferData(series.m_vertexBufferDataArea, series.m_vertexBufferDataAreaRotated, series.m_staticSurfaceDrawDataType, series.m_drawMode);
					}
					else
					{
						m_rd.DrawWithDrawData(series.m_staticDataAreaDrawDataRotated);
					}
				}
			}
		}

		/// <summary>
		/// A null marker list counts as having no markers, so the method returns false. It returns
		/// true at the first visible marker found.
		/// </summary>
		private bool HasVisibleEventMarkers(WpfCharting.SeriesXY.PointLineSeriesBase series)
		{
			int cnt = series.m_listSeriesEventMarkers != null ? series.m_listSeriesEventMarkers.Count : 0;
			for (int i = 0; i < cnt; i++)
			{
				if (series.m_listSeriesEventMarkers[i].m_bVisible)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Draws the line series of one X axis segment through the parallel DrawLineSeries
		/// overload, passing the segment offset and the X and Y scales through unchanged. The
		/// method returns early when the render device is missing or the view index is outside 0 to
		/// 1.
		/// </summary>
		private unsafe void DrawXSegment(WpfCharting.Axes.AxisX axisX, double scaleInX, double isometricScaleInY, int viewIndex, double axisXOffsetFromSegmentLeftEdge, int axisXIndex, bool drawGridSeries)
		{
			if (m_rd == null)
			{
				return;
			}

			if (viewIndex < 0 || viewIndex > 1)
			{
				return;
			}

			// Get all line series for this data axis.
			IList<WpfCharting.SeriesXY.PointLineSeriesBase> ls = m_viewXY.GetLineSeriesOfAxisX(axisX);

            // Count how many are visible.
			List<WpfCharting.SeriesXY.PointLineSeriesBase> visibleLines = new List<WpfCharting.SeriesXY.PointLineSeriesBase>();
			foreach (var i in ls)
			{
				// A series is drawn when it is visible and has drawable data. A series that is
				// hidden or has no data still goes in the list when it has a visible event marker.
				if (i.m_bVisible && i.HasDrawableData())
				{
					visibleLines.Add(i);
				}
				else if (HasVisibleEventMarkers(i))
				{
					visibleLines.Add(i);
				}

				// Auto-calculation runs for every series of the axis, including those that are not
				// drawn.
				if (i != null)
				{
					i.HandleAutoCalculate(m_viewXY);
				}
			}

			// Draw visible line series.
			if (0 < visibleLines.Count)
			{
				DrawLineSeries(visibleLines, viewIndex, axisXOffsetFromSegmentLeftEdge, axisXIndex, scaleInX, isometricScaleInY, drawGridSeries);
			}
		}

		/// <summary>
		/// Draws the line series of one X axis in the given view, either straight to the current
		/// target or, with enhanced anti-aliasing, first into an offscreen texture. That texture is
		/// then copied back through an FXAA effect. The early returns skip the final
		/// EnableAntiAlias(false).
		/// </summary>
		private unsafe void DrawSegments(WpfCharting.Axes.AxisX axisX, double axisScaleInX, double axisScaleInY, int viewIndex, int maximumLineSamples)
		{
			if (m_rd == null)
			{
				return;
			}

			if (viewIndex < 0 || viewIndex > 1)
			{
				return;
			}

			// Get all line series for this data axis.
			IList<WpfCharting.SeriesXY.PointLineSeriesBase> ls = m_viewXY.GetLineSeriesOfAxisX(axisX);
			// With no series on the axis there is nothing to gather or auto-calculate.
			if (ls.Count < 1)
			{
				return;
			}

            // Count how many are visible.
            List<WpfCharting.SeriesXY.PointLineSeriesBase> visibleLines = new List<WpfCharting.SeriesXY.PointLineSeriesBase>();
			foreach (var i in ls)
			{
				if (i.m_bVisible && i.HasDrawableData())
				{
					visibleLines.Add(i);
				}
				else if (HasVisibleEventMarkers(i))
				{
					visibleLines.Add(i);
				}

				if (i != null)
				{
					i.HandleAutoCalculate(m_viewXY);
				}
			}

            // Draw visible line series.
            if (visibleLines.Count < 1)
            {
                return;
            }

			// Enhanced anti-aliasing is used when the option is On, or when it is
			// IfNotSupportedByHardware and the device reports no anti-alias support; in every
			// other case the series are drawn directly.
			bool enhancedAntiAliasing = m_renderOptions.m_renderOptionsViewXY.m_enhancedAA == EnhancedAntiAliasing.On || (m_renderOptions.m_renderOptionsViewXY.m_enhancedAA == EnhancedAntiAliasing.IfNotSupportedByHardware && !m_rd.IsAntiAliasSupported());
			if (false == enhancedAntiAliasing)
			{
				// Basic anti-aliasing.
				DrawLineSeries(visibleLines, viewIndex, axisX, axisScaleInX, axisScaleInY, false, maximumLineSamples);
			}
            else
			{
				// Enhanced anti-aliasing.
				int w = wtefr;
				// The offscreen texture is sized wtefr by wtefq, and the FXAA parameters below are
				// derived from the same two values.
				int h = wtefq;


                // Keep old render target.
                int oldRenderTarget = m_rd.GetRenderTarget();

				// Render series to texture.
				if (0 <= wtegn && !m_rd.TextureSizeMatch(wtegn, w, h))
				{
					// The cached render target texture wtegn is kept between calls and released
					// only when its size no longer matches w by h. A negative handle means no
					// texture exists, so a new one is created.
					ExtensionsClass.ReleaseRenderTargetTexture(this, ref wtegn);
				}
				if (wtegn < 0)
				{
					wtegn = m_rd.CreateRenderTargetTexture(w, h);
				}
				m_rd.SetRenderTarget(0, ref wtegn, false);
				// The texture is cleared with the graph fill color at alpha 0, or with white when
				// there is no fill. The series are then drawn onto that cleared background.
				if (m_viewXY.m_fillGraph != null)
				{
					ColorRD transparentGraph = ColorRD.FromArgb(0, m_viewXY.m_fillGraph.m_drawColor);
					m_rd.Clear(transparentGraph, 0f, 0);
				}
				else
				{
					m_rd.Clear(ColorRD.White, 0f, 0);
				}
				DrawLineSeries(visibleLines, viewIndex, axisX, axisScaleInX, axisScaleInY, false, maximumLineSamples);

				// Clip to the X axis area of the view.
				RectangleRD clip = m_rd.GetClipRect();
				if (viewIndex == 1)
				{
					m_rd.SetClipRect(axisX.m_rectangle1);
				}
				else
				{
					m_rd.SetClipRect(axisX.m_rectangle0);
				}

                // Lazyload effect by flags.
                m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.FXAA, null));
                // If the FXAA effect fails to load, the texture is still copied to the previous
                // target without the effect, and the clip rect is restored before returning.
                if (!m_rd.CurrentEffectLoaded())
				{
					m_rd.SetRenderTarget(0, ref oldRenderTarget, true);
					// When wteja is 9 the texture is drawn one pixel smaller in each dimension
					// than w by h. The same rule is applied again after the effect path below.
					if (wteja == 9)
					{
						m_rd.DrawTexture(wtegn, 0, 0, w - 1, h - 1);
					}
					else
					{
						m_rd.DrawTexture(wtegn, 0, 0, w, h);
					}
					m_rd.SetClipRect(clip);
					m_rd.EnableAntiAlias(false);
					return;
				}


				// Draw to original target (non-multisampled) using effect.
				m_rd.SetRenderTarget(0, ref oldRenderTarget, true);
				// The local handle is set to -1 after the old target has been restored, so it no
				// longer refers to that target.
				oldRenderTarget = -1;
				m_rd.CurrentEffectSetTechnique(FXPQT.ProcessString(4272));
				m_rd.CurrentEffectBegin();
				// The effect gets the reciprocals of w - 1 and h - 1. For example, a texture 801
				// wide gives 1/800 = 0.00125.
				m_rd.CurrentEffectSetValue(FXPQT.ProcessString(4229), 1.0f / (w - 1));
				m_rd.CurrentEffectSetValue(FXPQT.ProcessString(4234), 1.0f / (h - 1));
				m_rd.CurrentEffectCommitChanges();
				m_rd.CurrentEffectBeginPass(0);

				if (wteja == 9)
				{
					m_rd.DrawTexture(wtegn, 0, 0, w - 1, h - 1);
				}
				else
				{
					m_rd.DrawTexture(wtegn, 0, 0, w, h);
				}

				m_rd.CurrentEffectEndPass();
				m_rd.CurrentEffectEnd();

				// The clip rect saved before the segment clip was applied is put back only after
				// the effect pass has ended.
				m_rd.SetClipRect(clip);
			}

            // Disable anti-aliasing.
            m_rd.EnableAntiAlias(false);
		}

		/// <summary>
		/// Writes each internal palette step's maximum value and color into per-index effect
		/// parameters, then the step count. m_stepsInternal must not be null, because its Count is
		/// read before any rebuild.
		/// </summary>
		private unsafe void DrawYPalette(WpfCharting.Axes.AxisY axisY, ValueRangePalette palette, bool applyTransparency)
		{
			// Validate palette.
			int newSteps = palette.m_listSteps != null ? palette.m_listSteps.Count : 0;
			// The internal steps are rebuilt when their count differs from the public step list,
			// where a null list counts as 0 steps.
			if (palette.m_stepsInternal.Count != newSteps)
			{
				palette.UpdateStepsInternal();
			}

			// Go trough the palette steps and set their maximum values and colors to the effect.
			int steps = palette.m_stepsInternal.Count;
			for (int i = 0; i < steps; i++)
			{
				// Set max value.
				string effectString = i.ToString();
				// The maximum value is converted by the Y axis into a relative value, so the
				// effect compares positions on the axis rather than raw data values.
				float maxValue = axisY.ValueToRelativeValue(palette.m_stepsInternal[i].m_dMaxValue);
				string paletteStepStr = FXPQT.ProcessString(4255) + effectString + FXPQT.ProcessString(8051);
				m_rd.CurrentEffectSetValue(paletteStepStr, maxValue);

				// Set color.
				ColorRD color = palette.m_stepsInternal[i].m_drawColor;
				if (applyTransparency)
				{
					// Transparency halves alpha with integer division; for example, A = 255
					// becomes 127 while RGB stays unchanged.
					color = ColorRD.FromArgb(color.A / 2, color.R, color.G, color.B);
				}
				string paletteColorStr = FXPQT.ProcessString(8049) + effectString + FXPQT.ProcessString(8051);
				m_rd.CurrentEffectSetValue(paletteColorStr, ExtensionsClass.ColorToVector(color));
			}

			// Give count.
			m_rd.CurrentEffectSetValue(FXPQT.ProcessString(8014), steps);
		}

		/// <summary>
		/// Draws the given line series, in parallel when there are several.
		/// </summary>
		private void DrawLineSeries(List<WpfCharting.SeriesXY.PointLineSeriesBase> lineSeries, int parameterViewIndex, double segmentXOffset, int axisXIndex, double xScaleInv, double yScale, bool isSamplingLines)
		{
			// Data in parallel.
			DrawLineSeriesParameter0 data = new DrawLineSeriesParameter0();
			data.chart = this;
			data.series = lineSeries;
			data.axisXIndex = axisXIndex;
			data.segmentXOffset = segmentXOffset;
			data.xScaleInv = xScaleInv;
			data.yScale = yScale;
			data.viewIndex = parameterViewIndex;
			data.isSamplingLines = isSamplingLines;

			// Parallel loop.
			int cnt = data.series.Count;
			// No series means no work. A single series is drawn on the calling thread, so that
			// branch's loop runs exactly once.
			if (cnt == 0)
			{
				return;
			}
			// With several series, Parallel.For calls data.Body once for each index from 0 to cnt
			// - 1, using FXPMJ.ParallelOptionsOneTaskPerItem.
			if (1 < cnt)
			{
				Parallel.For(0, cnt, FXPMJ.ParallelOptionsOneTaskPerItem, data.Body);
			}
			else
			{
				for (int i = 0; i < cnt; i++)
				{
					DrawPointLineSeries(data.series[i], data.axisXIndex, data.xScaleInv, data.yScale, data.segmentXOffset, data.viewIndex, data.isSamplingLines);
				}
			}
		}

		/// <summary>
		/// Same dispatch as the line series overload: the arguments are packed into a parameter
		/// object, which is run in parallel for two or more series and called directly for one.
		/// </summary>
		private void DrawHighLowSeries(IList<WpfCharting.SeriesXY.HighLowSeriesBase> series, int parameterViewIndex, double segmentXOffset, int axisXIndex, double xScaleInv, double yScale)
		{
			// Data in parallel.
			DrawHighLowSeriesParameter0 data = new DrawHighLowSeriesParameter0();
			data.chart = this;
			data.series = series;
			data.axisXIndex = axisXIndex;
			data.segmentXOffset = segmentXOffset;
			data.xScaleInv = xScaleInv;
			data.yScale = yScale;
			data.viewIndex = parameterViewIndex;

			// Parallel loop.
			int cnt = data.series.Count;
			if (cnt == 0)
			{
				return;
			}
			if (1 < cnt)
			{
				Parallel.For(0, cnt, FXPMJ.ParallelOptionsOneTaskPerItem, data.Body);
			}
			else
			{
				for (int i = 0; i < cnt; i++)
				{
					DrawHighLowSeries(data.series[i], data.axisXIndex, data.xScaleInv, data.yScale, data.segmentXOffset, data.viewIndex);
				}
			}
		}

		/// <summary>
		/// Same dispatch again, with the X axis object also passed into the parameter object for
		/// each stock series.
		/// </summary>
		private void DrawStockSeries(IList<WpfCharting.SeriesXY.StockSeries> series, int parameterViewIndex, double segmentXOffset, int axisXIndex, AxisX axisX, double xScaleInv, double yScale)
		{
			// Data in parallel.
			DrawStockSeriesParameter0 data = new DrawStockSeriesParameter0();
			data.chart = this;
			data.series = series;
			data.axisXIndex = axisXIndex;
			data.axisX = axisX;
			data.segmentXOffset = segmentXOffset;
			data.xScaleInv = xScaleInv;
			data.yScale = yScale;
			data.viewIndex = parameterViewIndex;

			// Parallel loop.
			int cnt = data.series.Count;
			if (cnt == 0)
			{
				return;
			}
			if (1 < cnt)
			{
				Parallel.For(0, cnt, FXPMJ.ParallelOptionsOneTaskPerItem, data.Body);
			}
			else
			{
				for (int i = 0; i < cnt; i++)
				{
					DrawStockSeries(data.series[i], data.axisXIndex, data.axisX, data.xScaleInv, data.yScale, data.segmentXOffset, data.viewIndex);
				}
			}
		}

		/// <summary>
		/// Draws the given line series one after another in the given view. For each series it
		/// checks axis assignment, clips to the view, the Y segment and the X segment, and sets up
		/// an area stencil. It then draws error bars, lines under an optional palette effect,
		/// points and custom footers.
		/// </summary>
		private unsafe void DrawLineSeries(List<WpfCharting.SeriesXY.PointLineSeriesBase> lineSeries, int viewIndex, AxisX axisX, double xScaleInv, double yScale, bool isSamplingLines, int maximumLineSamples)
		{
			// Bounding rectangle of the view.
			RectangleRD boundingRect;
			// Any view index other than 0 uses the rotated view rectangle of the X axis.
			if (viewIndex == 0)
			{
				boundingRect = axisX.m_rectangle0;
			}
			else
			{
				boundingRect = axisX.m_rectangle1;
			}

			// Count how many use palette.
			int paletteCount = 0;
			// One palette effect is loaded for all the series, sized to the largest internal step
			// count among them. For example, series with 3 and 5 steps load an effect for 5 steps.
			bool usePalette = false;
			foreach (var s in lineSeries)
			{
				// Go trough the palette steps and find biggest count.
				int steps = s.m_palette.m_listSteps != null ? s.m_palette.m_listSteps.Count : 0;
				// Internal steps are rebuilt when they are missing or out of step with the public
				// list, before their count is used for sizing.
				if (s.m_palette.m_stepsInternal == null || steps != s.m_palette.m_stepsInternal.Count)
				{
					s.m_palette.UpdateStepsInternal();
				}
				if (paletteCount < s.m_palette.m_stepsInternal.Count)
				{
					paletteCount = s.m_palette.m_stepsInternal.Count;
				}

				usePalette |= (s.m_bUsePalette && (s.m_palette != null) && steps > 0);
			}

			// Load effect for palette.
			if (usePalette)
			{
				m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.PaletteStepsCount, new int[] { paletteCount }));	
				// If the palette effect cannot be loaded, no series in the list is drawn.
				if (!m_rd.CurrentEffectLoaded())
				{
					return;
				}

				m_rd.CurrentEffectSetTechnique(FXPQT.ProcessString(7982));
			}

            // Y axes layout.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            // With no axis layout object, the Y axes are treated as Layered, which skips the Y
            // segment clipping below.
            if (m_viewXY.m_axisLayout != null)
            {
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            m_rd.EnableAntiAlias(!m_rd.AntiAliasActive());
 
            // Draw each series.
            foreach (WpfCharting.SeriesXY.PointLineSeriesBase series in lineSeries)
			{
				if (series.m_bVisible || isSamplingLines)
				{
					// A negative X or Y axis index skips the series without validation or an
					// exception.
					if (series.m_iAssignXAxisIndex < 0 || series.m_iAssignYAxisIndex < 0)
					{
						continue;
					}

					// Validate orthogonal axis assignment.
					if (!series.Validate(m_viewXY))
					{
						series.HandleAutoCalculate(m_viewXY);
					}
					// An axis assignment that is still invalid after auto-calculation aborts the
					// whole draw with a ChartException.
					if (!m_viewXY.ValidateAxisXAssignment(series))
					{
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, FXPQT.ProcessString(7999), false);
					}
					if (!m_viewXY.ValidateAxisYAssignment(series))
					{
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, FXPQT.ProcessString(8189), false);
					}

					// Get assigned Y axis.
					AxisY yAxis = series.m_assignedAxisY;
					// When no axis object is assigned, the Y axis is looked up by index, and an
					// index past the end of the Y axis list skips the series.
					if (yAxis == null)
					{
						int yAxisCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
						if (series.m_iAssignYAxisIndex >= yAxisCount)
						{
							continue;
						}
						yAxis = m_viewXY.m_listYAxes[series.m_iAssignYAxisIndex];
					}

					// Draw actions.
					if (series.m_pointDataBuffer != null && !series.m_allPointsMissing)
					{
						// Palette color.
						usePalette = (series.m_bUsePalette && (series.m_palette != null) && (series.m_palette.m_listSteps != null ? series.m_palette.m_listSteps.Count : 0) > 0);
						// The palette choice is recomputed for each series, so series without
						// steps are drawn without the effect that was loaded for the others.
						if (usePalette)
						{
							DrawYPalette(yAxis, series.m_palette);
							m_rd.CurrentEffectBegin();
						}

						// Anti-aliasing.
						m_rd.EnableAntiAlias(series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

						// Clip.
						RectangleRD clip = boundingRect;
						// The Y axis segment top and height are used both for the stacked clip and
						// for building the area stencil data.
						float yAxisGraphSegmentTop;
						float yAxisGraphSegmentHeight;
						yAxis.GetGraphSegmentTopAndHeight(out yAxisGraphSegmentTop, out yAxisGraphSegmentHeight);
						// Limit to the Y axis segment on stacked or segmented layout.
						if (series.m_bLimitYToStackSegment)
						{
							if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
							{
								RectangleRD graphRect = new RectangleRD();
								// When the border is drawn behind series, the horizontal extent
								// comes from the outlined segment, when it is in the list, instead of
								// the margins.
								if (!m_viewXY.Border.m_RenderBehindSeries || !((0 <= axisX.m_iOutlinedSegmentID) && (axisX.m_iOutlinedSegmentID < axisX.m_currentRectangle.m_listSegments.Count)))
								{
									// The clip spans the Y axis segment vertically and the graph
									// margins horizontally. The other branch uses the outlined X
									// segment's horizontal extent instead, and either result is
									// then intersected with the view rectangle.
									graphRect = new RectangleRD(m_viewXY.m_rectGraphMarginsF.Left, yAxisGraphSegmentTop, m_viewXY.m_rectGraphMarginsF.Width, yAxisGraphSegmentHeight);
								}
								else
								{
									ViewXYSegment segment = axisX.m_currentRectangle.m_listSegments[axisX.m_iOutlinedSegmentID];
									graphRect = new RectangleRD(segment.m_totalSegmentBoundaryRect.X, yAxisGraphSegmentTop, segment.m_totalSegmentBoundaryRect.Width, yAxisGraphSegmentHeight);
								}
								graphRect.Intersect(boundingRect);
								clip = graphRect;
							}
						}
						// Limit clip rect to cover only the current X axis segment.
						if (viewIndex == 0)
						{
							int n = axisX.m_currentRectangle.m_listSegments.Count;
							// For view 0 the clip is further limited to the outlined X segment,
							// when its index is within the segment list.
							if ((0 <= axisX.m_iOutlinedSegmentID) && (axisX.m_iOutlinedSegmentID < n))
							{
								ViewXYSegment currentSegment = axisX.m_currentRectangle.m_listSegments[axisX.m_iOutlinedSegmentID];
								RectangleRD segmentRect = currentSegment.m_totalSegmentBoundaryRect;
								// Make the clip rect wider by the scale break gap when the series continues over the scale break.
								if (series.m_bContinuousOverScaleBreak && currentSegment.m_iScaleBreakIndex >= 0)
								{
									// The segment is widened by the scale break gap. On a reversed
									// axis it is also shifted left, so the extra width lies on the
									// other side. For example, X = 100, width 200 and gap 10 give
									// width 210 starting at X = 90.
									float width = (float)axisX.m_listScaleBreaks[currentSegment.m_iScaleBreakIndex].m_dGap;
									segmentRect.Width += width;
									if (axisX.m_bReversed)
									{
										segmentRect.X -= width;	
									}
								}
								segmentRect.Intersect(clip);
								clip = segmentRect;
							}
						}

						// Check if anything visible.
						if (clip.Width <= 0f)
						{
							// An empty clip skips the series, so an effect already begun must be
							// ended here to keep the CurrentEffectBegin and CurrentEffectEnd calls
							// paired.
							if (usePalette)
							{
								m_rd.CurrentEffectEnd();
							}
							continue;
						}

						// Set clip.
						m_rd.SetClipRect(clip);

						// Clip area if series is area chart.
						if (series.m_staticAreaDrawData != null)
						{
							// Clear stencil for next round.
							m_rd.ClearStencil(wteif, 0);
							// Draw clip rect to stencil.
							m_rd.DrawDataAsStencil(wtemm);
							// Build area draw data.
							DrawData areaDataCache = BuildAreaSeriesDrawData(series, xScaleInv, yScale, yAxisGraphSegmentTop, yAxisGraphSegmentHeight);
							// Clear area from stencil.
							m_rd.ClearDataFromStencil(areaDataCache);
							// Delete.
							DrawData.DisposeAndNull(ref areaDataCache);
						}
						else
						{
							// For non-area series the cached static area draw data is dropped.
							series.m_staticDataAreaDrawData = null;
						}

						//Is there error bar
						bool IsThereErrorBar = false;
						if (series is PointLineSeries)
						{
							// Convert type
							var seriesTmp = series as PointLineSeries;
							IsThereErrorBar = seriesTmp.m_errorBarSettings.m_bShowXError || seriesTmp.m_errorBarSettings.m_bShowYError;
						}
						else if (series is FreeformPointLineSeries)
						{
							// Convert type
							var seriesTmp = series as FreeformPointLineSeries;
							IsThereErrorBar = seriesTmp.m_errorBarSettings.m_bShowXError || seriesTmp.m_errorBarSettings.m_bShowYError;
						}

                        // Begin palette.
                        if (usePalette)
						{
							// The palette pass begins before the error bars are drawn, so error
							// bars and lines are drawn inside the same pass.
							m_rd.CurrentEffectBeginPass(0);
						}

                        // Draw error bars.
                        if (IsThereErrorBar)
						{
							DrawBar(series, viewIndex, 0f, false);
						}

						// Alpha blending and line anti-aliasing.
						m_rd.SetRenderState(RenderState.AlphaBlendEnable, true);
						m_rd.SetRenderState(RenderState.AntialiasedLineEnable, series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

						// Draw lines and points.
						int paletteIndex = series.GetPaletteIndex();
						// This condition matches the outer one, so the block always runs for any
						// series that reaches this point.
						if (series.m_bVisible || isSamplingLines)
						{
							// Draw lines.
							if (series.m_bLineVisible)
							{
								if (viewIndex == 0)
								{
									// In Scrolling mode, view 0 draws the cached draw data
									// directly. In the other modes a vertex buffer is drawn with
									// that draw data when one exists.
									if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
									{
										if (series.m_instanceVerticalPalette[paletteIndex].m_drawDataList.Count > 0)
										{
											m_rd.DrawWithDrawData(series.m_instanceVerticalPalette[paletteIndex].m_drawDataList[0]);
										}
									}
									else
									{
										DrawData drawDataX = null;
										if (series.m_instanceVerticalPalette[paletteIndex].m_drawDataList.Count > 0)
										{
											drawDataX = series.m_instanceVerticalPalette[paletteIndex].m_drawDataList[0];
										}
										if (drawDataX != null)
										{
											if (series.m_vertexBufferData != null)
											{
												m_rd.DrawWithVertexBufferData(series.m_vertexBufferData, drawDataX, series.m_drawMode);
											}
											else
											{
												m_rd.DrawWithDrawData(drawDataX);
											}
										}
									}
								}
								else
								{
									// In the rotated view only the first rotated line draw data is
									// drawn, and nothing is drawn when the list is empty.
									if (series.m_lineDrawDataRotated.Count > 0)
									m_rd.DrawWithDrawData(series.m_lineDrawDataRotated[0]);
								}
							}

							// End palette.
							if (usePalette)
							{
								// The palette effect ends after the lines, so points and footers
								// are drawn without it.
								m_rd.CurrentEffectEndPass();
								m_rd.CurrentEffectEnd();
							}

							// Draw points.
							if (series.m_bPointsVisible)
							{
								// Custom point textures.
								if (0 <= series.m_iPointTextureNdx)
								{
									// A custom point texture covers the view area clipped to the
									// graph margins. Its top-left corner is stored on the series
									// as the texture offset.
									RectangleRD viewRect;
									if (viewIndex == 0)
									{
										viewRect = RectangleRD.Intersect(axisX.m_rectangle0, m_viewXY.m_rectGraphMarginsF);
									}
									else
									{
										viewRect = RectangleRD.Intersect(axisX.m_rectangle1, m_viewXY.m_rectGraphMarginsF);
									}
									series.m_pointTextureOffset = new PointFloat(viewRect.X, viewRect.Y);

									wtehu = !m_rd.IsTextureDisposed(series.m_iPointTextureNdx);

									// When wteja is 9 the texture fills the rectangle exactly;
									// otherwise it is drawn one pixel wider and taller.
									if (wteja == 9)
									{
										m_rd.DrawTexture(series.m_iPointTextureNdx, (int)viewRect.Left, (int)viewRect.Top, (int)(viewRect.Width), (int)(viewRect.Height));
									}
									else
									{
										m_rd.DrawTexture(series.m_iPointTextureNdx, (int)viewRect.Left, (int)viewRect.Top, (int)(viewRect.Width + 1), (int)(viewRect.Height + 1));
									}
								}
								// Use shape rendering.
								else
								{
									// Shape points use the point style's anti-aliasing setting
									// rather than the line setting applied earlier.
									m_rd.EnableAntiAlias(series.m_pointStyle.m_bAntialiasing);

									if (viewIndex == 0)
									{
										if (series.m_vertexTextureData[paletteIndex].m_drawDataList.Count > 0)
										{
											m_rd.DrawWithDrawData(series.m_vertexTextureData[paletteIndex].m_drawDataList[0]);
										}
									}
									else
									{
										if (series.m_vertexTextureDataRotated.Count > 0)
										m_rd.DrawWithDrawData(series.m_vertexTextureDataRotated[0]);
									}
								}
							}

							// Draw custom footers.
							DrawPointLineSeriesCustomFooters(xScaleInv, yScale, series, viewIndex, maximumLineSamples);

							// Disable stencil.
							if (series.m_staticAreaDrawData != null)
							{
								// The stencil set up for an area series stays active through the
								// lines, points and footers, and is disabled only after all of
								// them are drawn.
								m_rd.DisableStencil();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets up the palette effect for one series: the coloring mode, the step values through
		/// the three-argument overload, and the relative range. The caller begins the effect only
		/// after this commit.
		/// </summary>
		private void DrawYPalette(WpfCharting.Axes.AxisY axisY, ValueRangePalette palette)
		{
			// Palette coloring by scale type, palette type and axis direction.
			PaletteColors paletteColors;
			// Any non-linear scale uses the logarithmic gradient modes. Discrete palettes use the
			// same mode on every scale type, with a reversed variant for reversed axes.
			if (axisY.m_scaleType == ScaleType.Linear)
			{
				if (palette.m_type == PaletteType.Gradient)
					paletteColors = axisY.m_bReversed ? PaletteColors.LinearGradientReversed : PaletteColors.LinearGradient;
				else
					paletteColors = axisY.m_bReversed ? PaletteColors.DiscreteReversed : PaletteColors.Discrete;
			}
			else
			{
				if (palette.m_type == PaletteType.Gradient)
					paletteColors = axisY.m_bReversed ? PaletteColors.LogarithmicGradientReversed : PaletteColors.LogarithmicGradient;
				else
					paletteColors = axisY.m_bReversed ? PaletteColors.DiscreteReversed : PaletteColors.Discrete;
			}

			// Validate palette.
			if (palette.m_stepsInternal.Count < 1)
			{
				// When there are no internal steps, nothing is written to the effect and the
				// commit is skipped.
				return;
			}

			// Set the steps.
			DrawYPalette(axisY, palette, false);

			// Palette type.
			m_rd.CurrentEffectSetValue(FXPQT.ProcessString(8123), (int)paletteColors);

			// Min max.
			m_rd.CurrentEffectSetValue(FXPQT.ProcessString(8079), axisY.ValueToRelativeValue(palette.m_dMinValue));
			// The range runs from the palette minimum to the last step's maximum, both converted
			// to relative axis values.
			m_rd.CurrentEffectSetValue(FXPQT.ProcessString(8089), axisY.ValueToRelativeValue(palette.m_stepsInternal[palette.m_stepsInternal.Count - 1].m_dMaxValue));

			// Commit.
			m_rd.CurrentEffectCommitChanges();
		}

		#endregion

	}
}
