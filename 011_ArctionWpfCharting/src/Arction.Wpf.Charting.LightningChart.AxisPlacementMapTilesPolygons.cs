using PointDoubleXYMouseHighlight = Arction.Wpf.Charting.MouseOverHighlight;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine9;
using Arction.RenderingEngine11;

using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Maps;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Titles;
using System.ComponentModel.Composition;

namespace Arction.Wpf.Charting
{
	#region LightningChart
	public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
		#region Methods (private property dependent updating)
		/// <summary>
		/// Under any automatic Y axis placement, alignFar picks Far or Near and writes it to both
		/// tick styles, the axis alignment and its percent position. Under Manual placement the
		/// alignment is read back from the major tick style instead.
		/// </summary>
		private void dmwur(Arction.Wpf.Charting.Axes.AxisY axisY, Arction.Wpf.Charting.Views.ViewXY.AxisLayout axisLayout, bool alignFar)
		{
			// Center survives only under Manual placement with no major tick style; the title step
			// at the end is then skipped because hasMajorStyle stays false.
			Alignment alignment = Alignment.Center;
			bool hasMajorStyle = null != axisY.m_majorTickStyle;
			if (axisLayout.m_YAxisAutoPlacement != Arction.Wpf.Charting.Views.ViewXY.AxisLayout.YAxisAutoPlacementOnAxisPlacement.Manual)
			{
				alignment = alignFar ? Alignment.Far : Alignment.Near;
				if (hasMajorStyle)
				{
					axisY.m_majorTickStyle.m_enumAlignment = alignment;
				}
				if (null != axisY.m_minorTickStyle)
				{
					axisY.m_minorTickStyle.m_enumAlignment = alignment;
				}
				// The percent position is derived from the chosen alignment through qiqvk, so the
				// axis position always agrees with the tick alignment set just above.
				axisY.m_dPositionInPercents = (1.0 - alignment.qiqvk()) * 100.0;
				axisY.m_enumAlignment = (AlignmentHorizontal)alignment;
				// Forcing this true lets the title step below run in automatic mode even when the
				// axis has no major tick style to read from.
				hasMajorStyle = true;
			}
			else if (hasMajorStyle)
			{
				alignment = axisY.m_majorTickStyle.m_enumAlignment;
			}
			// Title and units follow the axis side only when the layout enables title auto
			// placement; each is skipped if null.
			if (hasMajorStyle && axisLayout.m_bYAxisTitleAutoplacement)
			{
				if (null != axisY.m_title)
				{
					axisY.m_title.m_enumHorizAlign = alignment.qiqvq();
				}
				if (null != axisY.m_units)
				{
					axisY.m_units.m_enumHorizAlign = alignment.qiqvq();
				}
			}
		}
		/// <summary>
		/// Clamps the index into the segment list. With 3 segments, index 5 becomes 2 and index -4
		/// becomes 0. With an empty list the first step gives -1, and the second step then turns it
		/// into 0, so callers still get 0 for an empty list.
		/// </summary>
		private static int dmwus(Arction.Wpf.Charting.Views.ViewXY.AxisLayout axisLayout, int segmentIndex)
		{
			if (axisLayout.m_listYAxisSegments.Count <= segmentIndex) //range check
			{
				segmentIndex = axisLayout.m_listYAxisSegments.Count - 1;
			}
			if (segmentIndex < 0)
			{
				segmentIndex = 0;
			}
			return segmentIndex;
		}
		/// <summary>
		/// Returns false without touching axes when the aspect ratio is disabled or either axis
		/// index is out of range. Otherwise it rebuilds both ranges around their current centers so
		/// that X range divided by Y range equals the target ratio. It returns whether either axis
		/// reported an update through qtdun.
		/// </summary>
		private bool dmwut()
		{
			if (null == m_viewXY || null == m_viewXY.m_zoomPanOptions || null == m_viewXY.m_zoomPanOptions.m_aspectRatio)
			{
				return false;
			}
			AspectRatioOptions options = m_viewXY.m_zoomPanOptions.m_aspectRatio;
			if (ViewAspectRatio.Disabled == options.m_aspectRatio
				|| options.m_iXAxisIndex < 0
				|| (m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0) <= options.m_iXAxisIndex
				|| options.m_iYAxisIndex < 0
				|| (m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0) <= options.m_iYAxisIndex)
			{
				return false;
			}
			Arction.Wpf.Charting.Axes.AxisX axisX = m_viewXY.m_listXAxes[options.m_iXAxisIndex];
			Arction.Wpf.Charting.Axes.AxisY axisY = m_viewXY.m_listYAxes[options.m_iYAxisIndex];
			// The Y center is held fixed. It is also the value passed to the latitude correction
			// in AutoLatitude mode.
			double centerStationaryAxisValue = (axisY.m_dMaximum + axisY.m_dMinimum) / 2.0;
			// The target ratio starts as plot width over plot height, each taken from wtefr or
			// wtefq less both margins and 2. For example, 804 by 404 with zero margins gives 802 /
			// 402, about 1.995.
			double dMinAspectRatio = (double)((this.wtefr - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight - 2.0) / (double)(this.wtefq - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom - 2.0));
			ViewAspectRatio enumAspectRatio = options.m_aspectRatio;
			if (ViewAspectRatio.Manual == enumAspectRatio)
			{
				// In Manual mode a requested width-to-height factor of 2 on an area ratio of 1.5
				// yields 3.
				dMinAspectRatio = options.m_dManualAspectRatioWH * dMinAspectRatio;
			}
			else if (ViewAspectRatio.AutoLatitude == enumAspectRatio)
			{
				dMinAspectRatio = Map.scqpq(dMinAspectRatio, centerStationaryAxisValue);
			}
			double newTransformAxisRange = axisX.m_dMaximum - axisX.m_dMinimum;
			double newStationaryAxisRange = axisY.m_dMaximum - axisY.m_dMinimum;
			double centerTransformAxisValue = (axisX.m_dMaximum + axisX.m_dMinimum) / 2.0;
			Map map = m_viewXY.m_map;
			// The map's cjlow flag marks a view change made by the map. It is consumed and reset
			// below, so the next call goes back to ratio matching.
			bool mapChangedView = null != map && map.m_mapType != Map.MapType.Off && map.cjlow;
			double transformRange = newTransformAxisRange;
			double stationaryRange = newStationaryAxisRange;
			// In this branch, with a map: a map view change keeps both ranges unchanged. A ratio
			// below 1 derives the Y range from X, and any other ratio derives X from Y; with ratio
			// 0.5 and an X range of 10, Y becomes 20. Without a map both ranges stay as they are.
			if ((m_viewXY.dttco == Arction.Wpf.Charting.Views.View2D.vtenj.nnbvt || axisY.cjlwn == Arction.Wpf.Charting.Axes.AxisXYBase.ipsrr.fhldl) | mapChangedView)
			{
				if (null != map)
				{
					if (mapChangedView)
					{
						transformRange = newTransformAxisRange;
						stationaryRange = newStationaryAxisRange;
						map.cjlow = false;
					}
					else if (dMinAspectRatio < 1.0)
					{
						stationaryRange = newTransformAxisRange / dMinAspectRatio;
					}
					else
					{
						transformRange = newStationaryAxisRange * dMinAspectRatio;
					}
				}
			}
			else if (Math.Abs(this.wtefw - wteft) < Math.Abs(this.wtefx - wtefs))
			{
				stationaryRange = newTransformAxisRange / dMinAspectRatio; //match horizontally initially
			}
			else
			{
				transformRange = newStationaryAxisRange * dMinAspectRatio; //match vertically initially
			}
			// The current wtefr and wtefq are remembered so the next call's comparison above
			// measures change since this call.
			this.wtefw = wtefr;
			this.wtefx = wtefq;
			// New limits are the center plus or minus half the range. Only an axis whose limits
			// actually differ has its draw data freed and its limits rewritten, so an unchanged
			// axis keeps its cached geometry.
			bool bXChanged = (axisX.m_dMaximum != (centerTransformAxisValue + transformRange / 2.0)) | (axisX.m_dMinimum != (centerTransformAxisValue - transformRange / 2.0));
			bool bYChanged = (axisY.m_dMaximum != (centerStationaryAxisValue + stationaryRange / 2.0)) | (axisY.m_dMinimum != (centerStationaryAxisValue - stationaryRange / 2.0));
			if (bXChanged)
			{
				axisX.FreeDrawData();
				axisX.m_dMaximum = centerTransformAxisValue + transformRange / 2.0;
				axisX.m_dMinimum = centerTransformAxisValue - transformRange / 2.0;
			}
			if (bYChanged)
			{
				axisY.FreeDrawData();
				axisY.m_dMaximum = centerStationaryAxisValue + stationaryRange / 2.0;
				axisY.m_dMinimum = centerStationaryAxisValue - stationaryRange / 2.0;
			}
			// qtdun runs only for a changed axis; its flags combine into the return value.
			bool bXUpdated = false;
			if (bXChanged)
			{
				axisX.qtdun(ref bXUpdated);
			}
			bool bYUpdated = false;
			if (bYChanged)
			{
				axisY.qtdun(ref bYUpdated);
			}
			return bXUpdated | bYUpdated;
		}
		#endregion

		#region Methods (private drawing related)
		/// <summary>
		/// Draws the visible, ready tile layers whose above-vector-map flag equals the argument, so
		/// one call handles only the layers on one side of the vector map.
		/// </summary>
		private void dmwuu(bool aboveVectorMap)
		{
			// draw tiles
			if (null != m_viewXY && null != m_viewXY.m_map && m_viewXY.m_map.m_listTileLayers != null && m_viewXY.m_map.m_listTileLayers.Count > 0)
			{
				// tiled map requires clamped texture addressing, store current and restore it after tile drawing
				TextureAddress enumU_cached = TextureAddress.Wrap;
				// Wrap is only a placeholder. The cached values are restored only when the
				// renderer can report its sampler state; otherwise addressing stays Clamp after
				// drawing.
				TextureAddress enumV_cached = TextureAddress.Wrap;
				bool bCachedTextureAddressIsValid = false;
				if (m_rd.SupportGettingSamplerState())
				{
					enumU_cached = (TextureAddress)m_rd.GetSamplerState(0, SamplerState.AddressU);
					enumV_cached = (TextureAddress)m_rd.GetSamplerState(0, SamplerState.AddressV);
					bCachedTextureAddressIsValid = true;
				}

				m_rd.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Clamp);
				m_rd.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Clamp);

				// Tiles are clipped to the view's cjkrp rectangle, and the map tile effect and
				// technique are selected once for all layers.
				m_rd.SetClipRect(m_viewXY.cjkrp);
				m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.DisplayMapTile, null));
				m_rd.CurrentEffectSetTechnique(fxpqt.yfrbm(4991));
				foreach (TileLayer tileLayer in m_viewXY.m_map.m_listTileLayers)
				{
					if (tileLayer.m_bVisible && tileLayer.m_bAboveVectorMap == aboveVectorMap && tileLayer.ghymb())
					{
						// Alpha 255 draws the layer without opening an effect pass. A lower level
						// opens a pass with alpha scaled to 0..1; for example, 128 becomes about
						// 0.502.
						bool bUseAlpha = tileLayer.m_iAlphaLevel < 255;
						if (bUseAlpha)
						{
							m_rd.CurrentEffectBegin();
							m_rd.CurrentEffectSetValue(fxpqt.yfrbm(4929), tileLayer.m_iAlphaLevel / 255.0f);
							m_rd.CurrentEffectCommitChanges();
							m_rd.CurrentEffectBeginPass(0);
						}
						tileLayer.ghylt(true);
						if (bUseAlpha)
						{
							m_rd.CurrentEffectEndPass();
							m_rd.CurrentEffectEnd();
						}
					}
				}

				if (bCachedTextureAddressIsValid)
				{
					m_rd.SetSamplerState(0, SamplerState.AddressU, enumU_cached);
					m_rd.SetSamplerState(0, SamplerState.AddressV, enumV_cached);
				}
			}
		}
		private void dmwuv()
		{
			
			bool bHasRoadLayer = false;
			bool bHasSatelliteLayer = false;

			if(null != m_viewXY && null != m_viewXY.m_map && 0 < m_viewXY.m_map.m_listTileLayers.Count)
			{
				foreach (var layer in m_viewXY.m_map.m_listTileLayers)
				{
					if (layer.m_bVisible && layer.ghymb())
					{
						if (layer.m_layerType == TileLayer.LayerType.Satellite)
							bHasSatelliteLayer = true;
						else if (layer.m_layerType == TileLayer.LayerType.Road)
							bHasRoadLayer = true;
					}
				}
			}
			if(bHasSatelliteLayer || bHasRoadLayer)
			{
				var strCopyright = "";
				var dp = m_viewXY.m_map.scqqn();
				// The road layer decides the prefix whenever it is present. Satellite alone, road
				// alone, and both each get their own prefix, and every prefix is followed by Item1
				// from scqqn.
				if (bHasSatelliteLayer && !bHasRoadLayer)
				{
					strCopyright = fxpqt.yfrbm(4949) + dp.Item1;
				}

				if (bHasRoadLayer)
				{
					if (bHasSatelliteLayer)
						strCopyright = fxpqt.yfrbm(4901) + dp.Item1;
					else
						strCopyright = fxpqt.yfrbm(4926) + dp.Item1;
				}

				// The links come from Item3, one per line. They replace the previous list, so a
				// click opens only the links of the current map.
				wtenu.Clear();
				if (!string.IsNullOrEmpty(dp.Item3))
				{
					wtenu.AddRange(dp.Item3.Split('\n'));
				}

				this.wtemw.m_strText = strCopyright;
				if (null != wtemw)
				{
					// The text style is rebuilt on every call, so the previous font object is
					// disposed first rather than left behind.
					if (null != this.wtemw.m_textStyle.mohtf)
					{
						this.wtemw.m_textStyle.mohtf.Dispose();
					}
					this.wtemw.m_textStyle.cjkkm = fxpjv.kbonp(fxpju.hphmk);
					this.wtemw.m_textStyle.mohtf = this.wtemw.m_textStyle.cjkkm.qiqwx(null);
					// The annotation lives in screen coordinates and cannot be dragged or
					// interacted with. It has no fill, border, arrow or box shadow, only black
					// text with a translucent white high-contrast text shadow.
					this.wtemw.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
					this.wtemw.m_sizing = AnnotationXYSizing.ScreenCoordinates;
					this.wtemw.m_shadow.m_bVisible = false;
					this.wtemw.m_textStyle.cjkkl = ColorRD.Black;
					this.wtemw.m_textStyle.m_shadow.m_style = TextShadowStyle.HighContrast;
					this.wtemw.m_textStyle.m_shadow.cjkmx = ColorRD.FromArgb(100, 255, 255, 255);
					this.wtemw.m_bAllowDragging = false;
					this.wtemw.m_bUserInteraction = false;
					this.wtemw.m_fill.m_enumStyle = RectFillStyle.None;
					this.wtemw.m_bBorderVisible = false;
					this.wtemw.m_lineStyleArrow.cjkkl = ColorRD.Transparent;
					this.wtemw.yvwgk(m_viewXY);
				}

				// The box is the measured text plus 5 pixels in each direction.
				RectangleRD rectText = wtejf(this.wtemw.m_strText, this.wtemw.m_textStyle.cjkkm);
				this.wtemw.m_sizeScreenCoords = new SizeDoubleXY(this.wtemw, rectText.Width + 5.0f, rectText.Height + 5.0f);
				// The location is the box center, set inside the bottom-right corner of the plot.
				// With wtefr 800, a right margin of 20 and a 100-pixel-wide box, X is 800 - 20 -
				// 50 - 5 = 725.
				float posX = (float)(this.wtefr - m_viewXY.m_iMarginRight - this.wtemw.m_sizeScreenCoords.m_dWidth / 2.0 - 5.0);
				float posY = this.wtefq - m_viewXY.m_iMarginBottom - rectText.Height / 2.0f - 5.0f;
				this.wtemw.m_pnLocationScreenCoords = new PointDoubleXY(this.wtemw, posX, posY);

				this.wtemw.cjmdf[0] = true;
				// The annotation is drawn at once, using the range of its cjklr axis.
				this.dmwyk(this.wtemw.cjklr.m_dMinimum, this.wtemw.cjklr.m_dMaximum, 0, 1, Arction.RenderingDefinitions.RectangleRD.Empty, this.wtemw, null);

				
			}
		}
		/// <summary>
		/// Tries to open each non-empty link collected by dmwuv, in list order.
		/// </summary>
		internal void dmwuw(object sender, Arction.Wpf.Charting.UserInteractiveDeviceEventArgs e)
		{
			foreach (var link in wtenu)
			{
				if(string.IsNullOrEmpty(link))
					continue;

				dmwux(link);
			}
		}
		/// <summary>
		/// Rejects anything that is not an absolute http or https URI, so local paths and other
		/// schemes are never started.
		/// </summary>
		private static void dmwux(string url)
		{
			// open only web links, in default browser
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
			{
				return;
			}
			try
			{
				Process.Start(url);
			}
			catch (Win32Exception win32Exception)
			{
				// A Win32Exception produces a message box only for this one error code; other
				// Win32 errors are dropped silently.
				if (win32Exception.ErrorCode == -2147467259)
				{
					System.Windows.Forms.MessageBox.Show(win32Exception.Message);
				}
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(e.Message);
			}
		}
		/// <summary>
		/// Draws the polygon series for one phase. The Cs phase clears the batched title list and
		/// draws only series marked behind; every other phase draws only the remaining series.
		/// Fills are masked through the stencil, and titles are queued for later drawing rather
		/// than drawn here.
		/// </summary>
		private void dmwuy(Arction.Wpf.Charting.Axes.AxisX axisX, fxpkc drawPhase, double rangeMin, double rangeMax, int drawMode, RectangleRD clipRect, bool bForceUpdate)
		{
			if (fxpkc.Cs == drawPhase)
			{
				m_viewXY.cjkre.Clear();
			}
			int count = m_viewXY.m_listPolygonSeries != null ? m_viewXY.m_listPolygonSeries.Count : 0;
			if (count < 1)
			{
				return;
			}
			m_rd.SetClipRect(clipRect);
			bool bAntiAliasCached = m_rd.AntiAliasActive();
			RectangleRD graphRect = new RectangleRD(clipRect.X, clipRect.Y, clipRect.Width, clipRect.Height);
			YAxesLayout yAxesLayout_Current = YAxesLayout.Layered;
			if (null != m_viewXY.m_axisLayout)
			{
				yAxesLayout_Current = m_viewXY.m_axisLayout.m_YAxesLayout;
			}
			for (int i = 0; i < count; i++)
			{
				PolygonSeries polygonSeries = m_viewXY.m_listPolygonSeries[i];
				// Series with cjkws equal to 0 or a negative axis index are skipped silently. An
				// assigned but nonexistent axis throws instead.
				if (polygonSeries.cjkws != 0 && polygonSeries.m_iAssignXAxisIndex >= 0 && polygonSeries.m_iAssignYAxisIndex >= 0)
				{
					if (!polygonSeries.ompaj(m_viewXY))
					{
						polygonSeries.yvwgk(m_viewXY);
					}
					if (!m_viewXY.tfaei(polygonSeries))
					{
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Polygon series axis X index is invalid.", false);
					}
					if (!m_viewXY.tfaej(polygonSeries))
					{
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Polygon series axis Y index is invalid.", false);
					}
					if (null != polygonSeries.cjklr && null != polygonSeries.cjkls)
					{
						if (fxpkc.Cs == drawPhase)
						{
							if (!polygonSeries.m_bBehind)
							{
								continue;
							}
						}
						else if (polygonSeries.m_bBehind)
						{
							continue;
						}
						// A hidden series still has its title withdrawn from the auto label
						// locator, so a stale label is not placed.
						if (!polygonSeries.m_bVisible)
						{
							m_viewXY.m_autoLabelLocator.obqle(polygonSeries.m_title);
						}
						else
						{
							bool bUpdated = false;
							polygonSeries.ompas(ref bUpdated);
							// Do draw it now
							if (!(polygonSeries.cjklr == axisX && !bUpdated))
							{
								AxisY axisY = polygonSeries.cjkls;
								clipRect = graphRect;
								axisY.GetGraphSegmentTopAndHeight(out float segmentTop, out float segmentHeight);
								// Clipping to the Y axis segment applies only in Stacked or
								// Segmented layout. The segment is intersected with the graph so
								// it never extends past the plot.
								if (polygonSeries.m_bLimitYToStackSegment)
								{
									if (yAxesLayout_Current == YAxesLayout.Stacked || yAxesLayout_Current == YAxesLayout.Segmented)
									{
										clipRect = new RectangleRD(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
										clipRect.Intersect(graphRect);
									}
								}
								m_rd.SetClipRect(clipRect);
								m_rd.EnableAntiAlias(polygonSeries.m_bAntialias);
								bool bBlinking = false;
								if (polygonSeries.IsHighlighted() && null != this.wtefm)
								{
									// Blinking highlight uses the wtefb color and advances the
									// wtefo counter. It also forces geometry to rebuild below.
									if (polygonSeries.m_mouseHighlight == MouseOverHighlight.Blink)
									{
										polygonSeries.cjkks = true;
										this.wtefm.cjkkl = this.wtefb;
										this.wtefo++;
										bBlinking = true;
									}
									else
									{
										polygonSeries.cjkks = true;
										this.wtefm.cjkkl = polygonSeries.cjldg;
									}
								}
								else
								{
									polygonSeries.cjkks = false;
								}
								// The geometry is rebuilt when the series is blinking, when cjkkz
								// is set, or when its X axis scrolls. Otherwise mode 0 rebuilds
								// only when cjljb is empty, mode 1 only when cjljc is null, and
								// any other mode does not rebuild.
								bool bUpdateNeeded;
								if (!bBlinking && !polygonSeries.cjkkz && polygonSeries.cjklr.m_enumScrollMode == XAxisScrollMode.None)
								{
									if (drawMode != 0 || polygonSeries.cjljb.Count >= 1)
									{
										if (drawMode == 1)
										{
											bUpdateNeeded = (null == polygonSeries.cjljc);
										}
										else
										{
											bUpdateNeeded = false;
										}
									}
									else
									{
										bUpdateNeeded = true;
									}
								}
								else
								{
									bUpdateNeeded = true;
								}
								bool bUpdate = bUpdateNeeded;
								// A forced update adds one more case: mode 0 when the axis' cjlzo
								// is zero or more.
								if (!bUpdate && bForceUpdate && drawMode == 0 && 0 <= axisX.cjlzo)
								{
									bUpdate = true;
								}
								if (bUpdate)
								{
									polygonSeries.yvwga(segmentTop, segmentHeight, rangeMin, rangeMax, drawMode, clipRect);
								}
								// The stencil is cleared to zero, and the polygon geometry is
								// written into it. Any exclusion data is then cut out before the
								// fill rectangle is drawn, so only the polygon area, minus
								// excluded parts, gets painted.
								if (polygonSeries.cjljj)
								{
									int dataIndex = polygonSeries.yvwgi();
									m_rd.ClearStencil(wteif, 0);
									bool iSHIGHLIGHTED_CACHED = polygonSeries.IsHighlighted();
									DrawData excludeData = null;
									if (null != polygonSeries.cjljn)
									{
										excludeData = dmwuo(polygonSeries, rangeMin, rangeMax, segmentTop, segmentHeight);
									}
									else
									{
										polygonSeries.cjljo = null;
									}
									// Mode 0 takes one entry per data index from the per-index
									// lists and does nothing when yvwgi returns a negative index.
									// Mode 1 uses the single cjljc, cjljg and cjlji geometry.
									if (drawMode == 0)
									{
										if (0 <= dataIndex)
										{
											if (null != polygonSeries.cjljb && polygonSeries.cjljb.Count > 0 && polygonSeries.cjljb[dataIndex].bwbgt.Count > 0)
											{
												m_rd.DrawDataAsStencil(polygonSeries.cjljb[dataIndex].bwbgt[0]);
											}
											if (null != polygonSeries.cjljf && polygonSeries.cjljf.Count > 0 && polygonSeries.cjljf[dataIndex].bwbgt.Count > 0)
											{
												m_rd.DrawDataAsStencil(polygonSeries.cjljf[dataIndex].bwbgt[0]);
											}
											if (null != excludeData)
											{
												m_rd.ClearDataFromStencil(excludeData);
											}
											dmwvw(polygonSeries.cjljh[dataIndex], polygonSeries.m_fill, false, clipRect);
											// The highlight fill is drawn over the normal fill
											// inside the same stencil mask.
											if (iSHIGHLIGHTED_CACHED)
											{
												dmwvw(polygonSeries.cjljh[dataIndex], this.wtefm, false, clipRect);
											}
										}
									}
									else if (null != polygonSeries.cjljc)
									{
										m_rd.DrawDataAsStencil(polygonSeries.cjljc);
										m_rd.DrawDataAsStencil(polygonSeries.cjljg);
										if (null != excludeData)
										{
											m_rd.ClearDataFromStencil(excludeData);
										}
										dmwvw(polygonSeries.cjlji, polygonSeries.m_fill, false, clipRect);
										if (iSHIGHLIGHTED_CACHED)
										{
											dmwvw(polygonSeries.cjlji, this.wtefm, false, clipRect);
										}
									}
									// The exclusion geometry is built per frame, so it is disposed
									// here after masking.
									DrawData.DisposeAndNull(ref excludeData);
									polygonSeries.cjkks = iSHIGHLIGHTED_CACHED;
									DrawData outlineData = null;
									if (drawMode == 0 && 0 <= dataIndex && null != polygonSeries.cjljd && polygonSeries.cjljd.Count > 0 && polygonSeries.cjljd[dataIndex].bwbgt.Count > 0)
									{
										outlineData = polygonSeries.cjljd[dataIndex].bwbgt[0];
									}
									else if (drawMode == 1 && null != polygonSeries.cjlje)
									{
										outlineData = polygonSeries.cjlje;
									}
									// The outline is drawn with the line style's own antialiasing
									// setting, and the stencil is switched off afterwards.
									if (null != outlineData)
									{
										m_rd.EnableAntiAlias((uint)polygonSeries.m_lineStyle.m_enumAntiAliasing != 0u);
										m_rd.DrawWithDrawData(outlineData);
									}
									m_rd.DisableStencil();
									if (polygonSeries.cjljj && polygonSeries.m_title.m_bVisible)
									{
										bool bAutoPlacement = polygonSeries.m_title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;
										PolygonSeriesTitle title = polygonSeries.m_title;
										Alignment enumVerticalAlign = Alignment.Center;
										Alignment enumHorizontalAlign = Alignment.Center;
										PointFloat titlePosition = new PointFloat(0f, 0f);
										bool bOuterBorder = title.m_border.m_style == BorderType.Outer;

										float borderWidth = (float)title.m_border.m_dWidth;
										SharedFont titleFont = title.cjkkm;
										// The measured title size is cached in cjkzk and measured
										// only while it is still empty.
										if (title.cjkzk == RectangleRD.Empty)
										{
											title.cjkzk = wtejf(title.m_strTitleText, titleFont);
										}
										float titleX = 0f;
										float titleY = 0f;
										// Mode 0 with a negative data index leaves an empty
										// rectangle, so edge-aligned titles start at its origin.
										RectangleRD polygonRect = (drawMode == 0 && 0 <= dataIndex) ? polygonSeries.cjljh[dataIndex] : RectangleRD.Empty;
										if (drawMode == 1)
										{
											polygonRect = polygonSeries.cjlji;
										}
										// Left and Right put the title inside the edge x. An
										// outer border moves it inward by the border width.
										if (polygonSeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Left)
										{
											titleX = polygonRect.Left;
											if (bOuterBorder)
											{
												titleX += borderWidth;
											}
											enumHorizontalAlign = Alignment.Far;
										}
										else if (polygonSeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Right)
										{
											titleX = polygonRect.Left + polygonRect.Width;
											if (bOuterBorder)
											{
												titleX -= borderWidth;
											}
											enumHorizontalAlign = Alignment.Near;
										}
										else if (polygonSeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Center)
										{
											titleX = polygonRect.Left + polygonRect.Width / 2f;
											enumHorizontalAlign = Alignment.Center;
										}
										else if (polygonSeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.CenterOfGravity)
										{
											titleX = polygonSeries.cjljk.X;
											enumHorizontalAlign = Alignment.Center;
										}
										if (polygonSeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Top)
										{
											titleY = polygonRect.Top;
											if (bOuterBorder)
											{
												titleY += borderWidth;
											}
											// Limiting to the segment pulls a title that starts
											// above the segment down to half its height below the
											// segment top. With segment top 100, title height 20
											// and polygon top 80, Y becomes 110.
											if (polygonSeries.m_bLimitYToStackSegment && titleY < segmentTop)
											{
												titleY = segmentTop + title.cjkzk.Height / 2f;
											}
											enumVerticalAlign = Alignment.Far;
										}
										else if (polygonSeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Bottom)
										{
											titleY = polygonRect.Top + polygonRect.Height;
											if (bOuterBorder)
											{
												titleY -= borderWidth;
											}
											if (polygonSeries.m_bLimitYToStackSegment && segmentTop + segmentHeight < titleY)
											{
												titleY = segmentTop + segmentHeight - title.cjkzk.Height / 2f;
											}
											enumVerticalAlign = Alignment.Near;
										}
										else if (polygonSeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Center)
										{
											titleY = polygonRect.Top + polygonRect.Height / 2f;
											// A centered title is kept at least half its height
											// inside both segment edges. With top 100, height 200,
											// title height 20 and center 305, Y becomes 290.
											if (polygonSeries.m_bLimitYToStackSegment)
											{
												float halfTitleHeight = title.cjkzk.Height / 2f;
												if (titleY < segmentTop + halfTitleHeight)
												{
													titleY = segmentTop + halfTitleHeight;
												}
												else if (segmentTop + segmentHeight - halfTitleHeight < titleY)
												{
													titleY = segmentTop + segmentHeight - halfTitleHeight;
												}
											}
											enumVerticalAlign = Alignment.Center;
										}
										else if (polygonSeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.CenterOfGravity)
										{
											titleY = polygonSeries.cjljk.Y;
											enumVerticalAlign = Alignment.Center;
										}
										// The user offset is added after clamping, so it can move
										// the title back out of the segment.
										titleX += title.m_offset.m_iX;
										titleY += title.m_offset.m_iY;
										titlePosition = new PointFloat(titleX, titleY);
										// When cjklq is set, dmwww supplies the position and may
										// change both alignments.
										if (title.cjklq)
										{
											titlePosition = dmwww(title, ref enumVerticalAlign, ref enumHorizontalAlign);
										}
										BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(polygonSeries, title, title.m_strTitleText, new PointFloat(titlePosition.X, titlePosition.Y), titleFont, title.cjkkl, enumHorizontalAlign, enumVerticalAlign, title.m_dAngle, ref title.cjkzk);
										PointFloat drawnPosition = dmwph(batchTextDrawItem, wtejf);
										// The title rectangle is centered on the position dmwph
										// actually drew at. It is stored in whole pixels in cjkzq
										// and cjkzt.
										RectangleRD titleRect = new RectangleRD(drawnPosition.X - title.cjkzk.Width / 2f, drawnPosition.Y - title.cjkzk.Height / 2f, title.cjkzk.Width, title.cjkzk.Height);
										title.cjkzq = new RectangleRD((int)titleRect.Left, (int)titleRect.Top, (int)titleRect.Width, (int)titleRect.Height);
										title.cjkzt = title.cjkzq;
										// Auto-placed titles go to the label locator. The others,
										// and any title using the cjklq path, go to the view's
										// batch list.
										if (bAutoPlacement && !title.cjklq)
										{
											m_viewXY.m_autoLabelLocator.obqjk(new fxpmy(batchTextDrawItem));
										}
										else
										{
											m_viewXY.cjkre.Add(batchTextDrawItem);
										}
									}
									else
									{
										m_viewXY.m_autoLabelLocator.obqle(polygonSeries.m_title);
									}
								}
								else
								{
									m_viewXY.m_autoLabelLocator.obqle(polygonSeries.m_title);
								}
							}
						}
					}
				}
			}
			m_rd.EnableAntiAlias(bAntiAliasCached);
		}
		/// <summary>
		/// Draws one polygon title from its batched item: first the background and border at the
		/// stored rectangle, then any shadow copies, then the text itself. The whole list is also
		/// handed to the label locator.
		/// </summary>
		private void dmwuz(RectangleRD graphArea, BatchTextDrawItem titleItem)
		{
			List<BatchTextDrawItem> list = new List<BatchTextDrawItem>(9);
			PolygonSeries polygonSeries = titleItem.m_objectRelated as PolygonSeries;
			PointFloat pointFloat = titleItem.m_pnLocation;
			PolygonSeriesTitle title = polygonSeries.m_title;
			Alignment enumVerticalAlign = titleItem.m_enumVerticalAlign;
			Alignment enumHorizontalAlign = titleItem.m_enumHorizontalAlign;
			RectangleRD titleBackgroundRect = title.cjkzq;
			float x = pointFloat.X;
			float y = pointFloat.Y;
			RectangleRD clipRect = m_rd.GetClipRect();
			if (polygonSeries.m_bLimitYToStackSegment)
			{
				RectangleRD segmentClipRect;
				segmentClipRect = default(RectangleRD);
				// The default segment spans the full height between the top and bottom margins. It
				// is used when the series has no Y axis to ask.
				float segmentTop = m_viewXY.m_iMarginTop;
				float segmentHeight = wtefq - segmentTop - m_viewXY.m_iMarginBottom;
				if (null != polygonSeries.cjkls)
				{
					polygonSeries.cjkls.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
				}
				segmentClipRect.X = graphArea.X;
				segmentClipRect.Y = segmentTop;
				segmentClipRect.Width = graphArea.Width;
				segmentClipRect.Height = segmentHeight;
				m_rd.SetClipRect(segmentClipRect);
			}
			else
			{
				m_rd.SetClipRect(graphArea);
			}
			// The background rotates with the title about its center point (0.5, 0.5).
			dmwvx(titleBackgroundRect, new PointFloat(0.5f, 0.5f), title.m_fill, false, graphArea, title.m_dAngle, title.m_border.m_style, (float)title.m_border.m_dWidth, title.m_border.cjkkf, title.m_border.cjkkg, false);
			SharedFont font = title.cjkkm;
			if (title.m_shadow.m_style == TextShadowStyle.DropShadow)
			{
				PointFloat pnLocation = new PointFloat(x + title.m_shadow.m_offset.m_iX, y + title.m_shadow.m_offset.m_iY);
				RectangleRD lastDrawnBounds;
				lastDrawnBounds = default(RectangleRD);
				list.Add(new BatchTextDrawItem(polygonSeries, title, title.m_strTitleText, pnLocation, font, title.m_shadow.cjkkl, enumHorizontalAlign, enumVerticalAlign, title.m_dAngle, ref lastDrawnBounds));
			}
			else if (title.m_shadow.m_style == TextShadowStyle.HighContrast)
			{
				RectangleRD lastDrawnBounds2 = default(RectangleRD);
				// High contrast draws eight shadow copies, one pixel away in each of the eight
				// directions around the text, so the text gets an outline.
				int[] offsetsX = new int[8]
				{
					1,
					1,
					1,
					0,
					-1,
					-1,
					-1,
					0
				};
				int[] offsetsY = new int[8]
				{
					-1,
					0,
					1,
					1,
					1,
					0,
					-1,
					-1
				};
				for (int i = 0; i < 8; i++)
				{
					PointFloat pnLocation2 = new PointFloat(x + offsetsX[i], y + offsetsY[i]);
					list.Add(new BatchTextDrawItem(polygonSeries, title, title.m_strTitleText, pnLocation2, font, title.m_shadow.cjkmx, enumHorizontalAlign, enumVerticalAlign, title.m_dAngle, ref lastDrawnBounds2));
				}
			}
			// The highlight color is used only while the mouse-over object is this title and its
			// highlight mode is not None.
			if (m_viewXY.cjkoz.axugp == title && PointDoubleXYMouseHighlight.None != title.m_mouseHighlight)
			{
				titleItem.m_color = dmwwb(title);
			}
			// The main text is added last so it is drawn over its shadow copies.
			list.Add(titleItem);
			m_rd.DrawRotatedStringBatch(list, false);
			// The previous clip is restored only on the segment path; otherwise the graph area
			// clip stays set.
			if (polygonSeries.m_bLimitYToStackSegment)
			{
				m_rd.SetClipRect(clipRect);
			}
			m_viewXY.m_autoLabelLocator.obqjm(list);
		}
		#endregion
	}
	#endregion LightningChart
}
