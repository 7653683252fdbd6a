/*
 * Handles the chart control's reactions to child changes, its teardown, resizing, mouse clicks,
 * scroll bar drawing, render device recreation and error reporting. Child objects report changes
 * through ChildPropertyChanged with bit flags. Those flags cause titles to be invalidated, layout
 * to be recomputed in XYChartBoundsChanged, and scroll boxes to be refreshed, and the call ends
 * with a redraw through DrawChart and RenderChart unless updates are held back. A resize is either
 * applied at once or deferred through a dispatcher timer, with m_resizeLockObj guarding
 * m_AtBeginAndResizeState between the size handler, the timer tick and teardown. Dispose unhooks
 * the WPF events, and Finalizer then stops the timers and releases caches, views, image surfaces,
 * the render device and the license in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;
using Arction.WPF.LightningChartUltimate.Axes;

namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
		#region IChartNode

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		/// <param name="relayer">Parent object.</param>
		/// <param name="source">Source object.</param>
		/// <param name="flags">Flags.</param>
		/// <param name="param">Name of a changed property.</param>
		/// <exclude/>
		public void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// bUpdate is true when no BeginUpdate is pending, or when updates are pending but the
			// effect controller timer exists and is running. It is taken at entry and gates only
			// the final DrawChart. For example, a count of 2 with that timer stopped gives false,
			// yet the flag-driven repaints below still run.
			bool bUpdate = (m_iBeginUpdateCount == 0 || (m_iBeginUpdateCount != 0
				&& m_effectControllerTimer != null && m_effectControllerTimer.IsEnabled));

			#region Maintain charts and sub-objects
			// Only the first matching branch runs. A ChartTitle relayer therefore wins even when
			// the source is an AxisX or the background fill.
			if (relayer is Titles.ChartTitle)
			{
				InvalidateTitles();
				if (m_chartType == ActiveView.ViewXY)
				{
					// Occupied regions are cleared only when the XY view is the active chart type.
					ClearOccupiedRegions();
				}
			}
			else if (source == m_fillBackground)
			{
				// Keeps the integer ARGB copy of the chart background in step with the fill object
				// whenever the fill itself is the reporting source.
				m_iChartBackgroundColor = m_fillBackground.m_color.ToArgb();
			}
			else if (source is AxisX)
			{
				// For an X axis source, only the bit with value 2 has an effect here, and it
				// invalidates titles. All other axis flags are handled only by the forwarding
				// block below.
				if ((flags & 2u) == 2u)
				{
					InvalidateTitles();
				}
			}
			else if (relayer is ScrollBar)
			{
				// With bit 512 set, the reporting scroll bar recomputes its own scroll box here.
				// The forwarding block below then recomputes the box of every scroll bar again.
				if ((flags & 512u) == 512u)
				{
					((ScrollBar)relayer).UpdateScrollBoxSize();
				}
			}
			#endregion

			#region Forwarding flags
			// The forwarding bits are tested independently on every call, whichever branch matched
			// above. For example, flags 513 (1 + 512) both repaints the chart and refreshes all
			// scroll boxes.
			if ((flags & 1u) == 1u)
			{
				ChartRepaint();
			}

			// XYChartBoundsChanged recomputes layout for every existing view. It also calls
			// ChartRepaint, ChartScrollBarRepaint and InvalidateTitles itself.
			if ((flags & 1024u) == 1024u)
			{
				XYChartBoundsChanged();
			}

			if ((flags & 512u) == 512u)
			{
				ChartScrollBarRepaint();
			}
			#endregion

			// Changes from the auto label locator re-run axis title visibility on the XY view, so
			// m_viewXY must be non-null whenever such a source reports.
			if (source is Views.ViewXY.AutoLabelLocator)
			{
				m_viewXY.m_autoLabelLocator.OptimizeAxesTitleVisibility();
			}

			// Bit 32768 keeps all the work above but skips the final draw. For example, flags
			// 32769 repaints but never reaches DrawChart.
			if ((flags & 32768u) == 32768u)
			{
				return;
			}

			// Uses the update decision taken at entry, not the state after the steps above.
			if (bUpdate)
			{
				DrawChart(relayer);
			}
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		/// <param name="ownerNode">Owner node.</param>
		/// <exclude/>
		public bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// The parameter is ignored, and the chart reports false because it has no owner to
			// attach to.
			return false;	// this is a root object
		}

		#endregion

		#region Maintain
		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		/// <param name="context">Streaming context.</param>
		/// <exclude/>
		[System.Runtime.Serialization.OnSerializing]
		private void HandleOnSerializing(System.Runtime.Serialization.StreamingContext context)
		{ }

		/// <summary>
		/// Event-handler form of Dispose. Dispose removes this handler from
		/// Dispatcher.ShutdownStarted as its first step, so a later shutdown does not call Dispose
		/// on this instance again.
		/// </summary>
		void DisposeWPF(object sender, System.EventArgs e)
		{
			Dispose();
		}

		/// <summary>
		/// Releases the unmanaged resources used by the LightningChartUltimate control and its children, and optionally releases the managed resources.
		/// </summary>
		/// <example>
		/// Dispose LightningChartUltimate on application exit.
		/// <code>
		/// LightningChartUltimate m_chart = new LightningChartUltimate();
		/// System.Windows.Application.Current.Exit += delegate
		/// {
		///     m_chart.Dispose();
		///     m_chart = null;
		/// };
		/// </code>
		/// </example>
		public void Dispose()
		{
			// Handlers are unsubscribed before anything is released, so load, input and focus
			// events no longer reach a chart whose views and device are torn down below.
			Dispatcher.ShutdownStarted -= new EventHandler(DisposeWPF);

			Loaded -= ControlLoadedWPF;
			Initialized -= LightningChartUltimate_Initialized;
			MouseWheel -= new System.Windows.Input.MouseWheelEventHandler(LightningChartUltimate_MouseWheel);
			KeyDown -= OnKeyDown;
			KeyUp -= OnKeyUp;
			MouseEnter -= LightningChartUltimate_MouseEnter;
			MouseLeave -= LightningChartUltimate_MouseLeave;
			PreviewKeyDown -= LightningChartUltimate_PreviewKeyDown;
			PreviewLostKeyboardFocus -= LightningChartUltimate_PreviewLostKeyboardFocus;

			// Drops the cached size, the draw delegate and the stored mouse and size event
			// arguments that the resize and click paths read later.
			m_previousRenderSize = null;
			m_drawChartDelegate = null;
			m_mouseButtonEventArgsForUp = null;
			m_RenderSizeChangedEventArgs = null;

			// Finalizer performs the actual release. The instance count is decremented only after
			// it returns, and the new count is reported.
			Finalizer();
			OnInstanceCountChanged(--m_iInstanceCount);
		}

		/// <summary>
		/// Releases everything the control holds. Each owned object is disposed or stopped and its
		/// field set to null, and each step checks for null first, so a step does nothing when its
		/// field is already null.
		/// </summary>
		private void Finalizer()
		{
			bool Lock = false;
			try
			{
				// The ref flag means the finally block exits the monitor only if Enter actually
				// took it. Setting Performed also keeps OnRenderSizeChanged from downgrading the
				// state to MayRequired.
				System.Threading.Monitor.Enter(m_resizeLockObj, ref Lock);
				m_AtBeginAndResizeState = StateOfBeginDataUpdateAndOnResize.Performed;
			}
			finally
			{
				if (Lock) System.Threading.Monitor.Exit(m_resizeLockObj);
			}

			Microsoft.Win32.SystemEvents.SessionSwitch -= new Microsoft.Win32.SessionSwitchEventHandler(SystemEvents_SessionSwitch);

			#region Timers
			// Each timer is stopped and its Tick handler removed before the field is nulled, so no
			// further ticks reach the chart after teardown.
			if (m_timerErrorPending != null)
			{
				m_timerErrorPending.Stop();
				m_timerErrorPending.Tick -= new EventHandler(m_timerErrorPending_Tick);
				m_timerErrorPending = null;
			}
			if (m_timerRenderDeviceRecreater != null)
			{
				m_timerRenderDeviceRecreater.Stop();
				m_timerRenderDeviceRecreater.Tick -= new EventHandler(m_timerRenderDeviceRecreater_Tick);
				m_timerRenderDeviceRecreater = null;
			}
			if (m_RenderChangedAfterTenthOfSecond != null)
			{
				m_RenderChangedAfterTenthOfSecond.Stop();
				m_RenderChangedAfterTenthOfSecond.Tick -= new EventHandler(m_timerResizeUpdate_Tick);
				m_RenderChangedAfterTenthOfSecond = null;
			}
			if (m_effectControllerTimer != null)
			{
				m_effectControllerTimer.Stop();
				m_effectControllerTimer.Tick -= new EventHandler(m_effectControllerTimer_Tick);
				m_effectControllerTimer = null;
			}
			#endregion

			m_eventDelegate1 = null;
			m_eventDelegate2 = null;
			m_onErrorOccuredEventHandler = null;
			m_objCache = null;
			m_previousPalettedPointItemsCache = null;

			// The views are still alive at this point. XYChartBoundsChanged checks each view for
			// null, so it also does no harm once they are released further down.
			XYChartBoundsChanged();

			#region line segments
			if (m_chartManager != null)
			{
				// The chart manager is told to free the memory it holds for this chart before the
				// reference is dropped.
				m_chartManager.FreeMemToRemovedChart(this);
				m_chartManager = null;
			}

			m_lineSegmentsConverterCache = null;
			m_lineSegmentsConverterScreenPoints = null;
			m_lineSegmentsConverterLoopCache = null;
			#endregion

			#region Tooltips
			// The tooltip is disposed here only when it does not dispose itself. When
			// m_bAutoDispose is set, the reference is left untouched.
			if (m_tooltipnew != null && !m_tooltipnew.m_bAutoDispose)
			{
				m_tooltipnew.Dispose();
				m_tooltipnew = null;
			}
			#endregion

			#region Textures
			if (m_timerForInvoke != null)
			{
				m_timerForInvoke.Stop();
				m_timerForInvoke = null;
			}
			if (m_fillBackground != null)
			{
				m_fillBackground.Dispose();
				m_fillBackground = null;
			}
			if (m_axisColorLegendTexture != null)
			{
				m_axisColorLegendTexture.Dispose();
				m_axisColorLegendTexture = null;
			}
			#endregion

			#region Puzzle
			if (m_adjustPuzzleTextureSurfaceCache != null)
			{
				m_adjustPuzzleTextureSurfaceCache.Dispose();
				m_adjustPuzzleTextureSurfaceCache = null;
			}
			if (m_strFittedPuzzleTextureSourceCache != null)
			{
				m_strFittedPuzzleTextureSourceCache.Dispose();
				m_strFittedPuzzleTextureSourceCache = null;
			}
			if (m_strPuzzleTextureSurfaceCache != null)
			{
				m_strPuzzleTextureSurfaceCache.Dispose();
				m_strPuzzleTextureSurfaceCache = null;
			}
			#endregion

			#region Axis
			if (m_ArrayAxis != null)
			{
				// Each axis entry loses its temporary custom label references and its m_as
				// reference before the list itself is cleared.
				foreach (AxisInfo at in m_ArrayAxis)
				{
					if (at.m_TempAxisCustomLabels != null)
					{
						int all = at.m_TempAxisCustomLabels.Length;
						for (int i = 0; i < all; i++)
						{
							at.m_TempAxisCustomLabels[i] = null;
						}
					}
					at.m_as = null;
				}
				m_ArrayAxis.Clear();
			}
			#endregion

			#region Fonts
			// Every scroll bar is disposed in index order, then the list is cleared and set to
			// null. ChartScrollBarRepaint checks the list for null, so later calls to it are
			// harmless.
			if (m_listScrollBars != null)
			{
				int c = m_listScrollBars.Count;
				for (int i = 0; i < c; i++)
				{
					m_listScrollBars[i].Dispose();
				}
				m_listScrollBars.Clear();
				m_listScrollBars = null;
			}
			m_timeredErrorSender = null;
			m_fontCache1 = null;
			m_fontCache2 = null;
			m_fontCache3 = null;
			m_graphSegmentInfoCache = null;

			m_ScrollBarScrollingTimer = null;

			if (m_renderOptions != null)
			{
				m_renderOptions.Dispose();
				m_renderOptions = null;
			}
			m_renderOptionsCache = null;

			if (m_title != null)
			{
				m_title.Dispose();
				m_title = null;
			}

			InvalidateTitles();
			m_tempIntensityGridItemPointsCache = null;

			// The view lists are emptied before the view objects themselves are disposed.
			m_listViewXY.Clear();
			m_listViewPolar.Clear();
			m_listView3D.Clear();

			if (m_view3D != null) { m_view3D.Dispose(); m_view3D = null; }
			if (m_viewPie3D != null) { m_viewPie3D.Dispose(); m_viewPie3D = null; }
			if (m_viewPolar != null) { m_viewPolar.Dispose(); m_viewPolar = null; }
			// For the XY view, the local value of ViewXYProperty is cleared as well, so the
			// dependency property no longer points at the disposed view.
			if (m_viewXY != null) { m_viewXY.Dispose(); m_viewXY = null; this.ClearValue(ViewXYProperty); }
			m_previousPalettedPointItemsCache = null;
			if (m_listView3D != null) { m_listView3D.Clear(); }

			// DisposeCache expects its cache lists, including m_titlesMeasures, to still be
			// non-null at this point.
			DisposeCache();

			if (m_healthMonitor != null) { m_healthMonitor.Dispose(); m_healthMonitor = null; }
			if (m_resourceMonitor != null) { m_resourceMonitor.Dispose(); m_resourceMonitor = null; }
			if (m_titlesMeasures != null) { m_titlesMeasures.Clear(); }
			#endregion

			// The control's content is disposed only if it implements IDisposable, and it is
			// detached in either case.
			if (Content is IDisposable) { (Content as IDisposable).Dispose(); }
			Content = null;

			if (m_panelWPF != null)
			{
				// The image is removed explicitly, and the children left over are then cleared
				// before the panel reference is dropped.
				if (m_panelWPF.Children.Contains(m_imageWPF))
				{
					m_panelWPF.Children.Remove(m_imageWPF);
				}
				m_panelWPF.Children.Clear();
				m_panelWPF = null;
			}

			if (m_imageWPF != null) { m_imageWPF.Source = null; m_imageWPF = null; }
			// The device's surfaces are removed first. The WPF D3DImage back buffer is then set to
			// IntPtr.Zero between Lock and Unlock, as D3DImage requires for SetBackBuffer, which
			// detaches the Direct3D 9 surface from the image.
			if (m_d3dImageWPF != null)
			{
				if (m_rd != null)
				{
					m_rd.RemoveSurfaces();
				}
				m_d3dImageWPF.Lock();
				m_d3dImageWPF.SetBackBuffer(System.Windows.Interop.D3DResourceType.IDirect3DSurface9, System.IntPtr.Zero);
				m_d3dImageWPF.Unlock();
				m_d3dImageWPF = null;
			}
			this.ClearValue(LightningChartUltimate.BackgroundProperty);
			this.ClearValue(LightningChartUltimate.ChartBackgroundProperty);

			// The render device is released after its surfaces were detached above. Its
			// ReleaseResources handler is removed first so the release does not call back into the
			// chart.
			if (m_rd != null)
			{
				m_rd.OnReleaseResources -= new Resource_Delegate(ReleaseResources);
				m_rd.Release();
				m_rd = null;
			}

			// The license is released last, through the System.ComponentModel.License Dispose
			// method.
			if (m_license != null)
			{
				((System.ComponentModel.License)m_license).Dispose();
				m_license = null;
			}
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		/// <exclude/>
		internal void DisposeCache()
		{
			// Drops the arrays of every cached point list before clearing the list, so the list
			// entries no longer reference any point data.
			int all = m_AllItemsPointListCache.Count;
			for (int i = 0; i < all; i++)
			{
				m_AllItemsPointListCache[i].m_points = null;
				m_AllItemsPointListCache[i].m_indices = null;
				m_AllItemsPointListCache[i].m_lengths = null;
			}
			m_AllItemsPointListCache.Clear();

			int all2 = m_shadowListCache.Count;
			// The shadow loop is skipped when the cache is empty. Otherwise each shadow's name is
			// nulled before the list is cleared.
			if (all2 > 0)
			{
				foreach (TextShadow tsh in m_shadowListCache)
				{
					tsh.m_strName = null;
				}
				m_shadowListCache.Clear();
			}
			m_titlesMeasures.Clear();

			#region Maps
			// Every cached map item title loses its font, texts, text blocks and shadow before the
			// cache is cleared.
			foreach (Maps.MapItemTitle mit in m_listMapItemTitlesCache)
			{
				mit.m_font = null;
				mit.m_strTitle = null;
				mit.m_mainTitleTextBlock = null;
				mit.m_descriptionDisplayText = null;
				mit.m_strRunTimeTitle = null;
				mit.m_textBlock = null;
				if (mit.m_shadow != null)
				{
					mit.m_shadow.m_strName = null;
					mit.m_shadow = null;
				}
				// SetCurrentValue changes the effective Font without replacing any existing
				// binding or local value source.
				mit.SetCurrentValue(Maps.MapItemTitle.FontProperty, null);
			}
			m_listMapItemTitlesCache.Clear();
			#endregion
		}

		#endregion


		#region Measures
		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		/// <exclude/>
		protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
		{
			// When forced, measuring reports the last width and height stored by the resize code
			// instead of measuring the content through the base class.
			if (m_bForceAvailableSizeForMeasureOverride == true)
			{
				return new Size(SZ, RZ);
			}

			return base.MeasureOverride(availableSize);
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		/// <exclude/>
		protected override System.Windows.Size ArrangeOverride(System.Windows.Size availableSize)
		{
			// Arranging is passed straight to the base class.
			return base.ArrangeOverride(availableSize);
		}
		#endregion

		#region Events

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		/// <exclude/>
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			// Layout is recomputed at once on every size change. What follows depends on whether
			// the render options request immediate updates on resize.
			XYChartBoundsChanged();
			bool Lock;
			if (m_renderOptions != null && m_renderOptions.m_bUpdateOnResize)
			{
				XYChartBoundsChanged();
				// Immediate path: the device surfaces and the views are resized synchronously with
				// the new size truncated to integers, and WPF is asked to re-render.
				BeforeRenderSurfaceChanged((int)sizeInfo.NewSize.Width, (int)sizeInfo.NewSize.Height);
				InvalidateVisual();
			}
			else
			{
				// Deferred path: under the resize lock, the first resize after a completed timer
				// tick opens a BeginUpdate. The tick sets m_bBeginUpdateOnResize back to true, and
				// any state other than Performed becomes MayRequired.
				Lock = false;
				try
				{
					System.Threading.Monitor.Enter(m_resizeLockObj, ref Lock);
					if (m_bBeginUpdateOnResize)
					{
						m_bBeginUpdateOnResize = false;
						BeginUpdate();
					}
					if (m_AtBeginAndResizeState != StateOfBeginDataUpdateAndOnResize.Performed)
					{
						m_AtBeginAndResizeState = StateOfBeginDataUpdateAndOnResize.MayRequired;
					}
				}
				finally
				{
					if (Lock) System.Threading.Monitor.Exit(m_resizeLockObj);
				}

				// The size is stored for the tick handler, which applies it through
				// BeforeRenderSurfaceChanged(). DrawScrollBar and TransformToZeroPoint also read
				// these values.
				SZ = (int)(sizeInfo.NewSize.Width);
				RZ = (int)(sizeInfo.NewSize.Height);

				// The timer is created once and reused. Stopping and starting it on every resize
				// restarts the countdown, so a burst of resizes produces a single tick after the
				// last one. For example, with a 100 ms interval, resizes at 0, 50 and 120 ms give
				// one tick at about 220 ms.
				if (m_RenderChangedAfterTenthOfSecond == null)
				{
					m_RenderChangedAfterTenthOfSecond = new System.Windows.Threading.DispatcherTimer();
					m_RenderChangedAfterTenthOfSecond.Tick += new EventHandler(m_timerResizeUpdate_Tick);
				}
				m_RenderChangedAfterTenthOfSecond.Stop();

				if (m_renderOptions != null)
				{
					m_RenderChangedAfterTenthOfSecond.Interval = new System.TimeSpan(0, 0, 0, 0, m_renderOptions.m_iUpdateOnResizeTimeInterval);
				}
				else
				{
					// Without render options, the delay defaults to 1000 milliseconds. With
					// options, it is m_iUpdateOnResizeTimeInterval, read in milliseconds.
					m_RenderChangedAfterTenthOfSecond.Interval = new System.TimeSpan(0, 0, 0, 0, 1000);
				}
				m_RenderChangedAfterTenthOfSecond.Start();
			}

			base.OnRenderSizeChanged(sizeInfo);
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		/// <exclude/>
		private void m_timerResizeUpdate_Tick(object sender, System.EventArgs e)
		{
			// Stopping first makes the tick behave as a one-shot.
			m_RenderChangedAfterTenthOfSecond.Stop();

			XYChartBoundsChanged();
			// With the stored event arguments cleared, BeforeRenderSurfaceChanged() falls back to
			// the width and height saved by the size handler.
			m_RenderSizeChangedEventArgs = null;
			// Re-arms the flag so the next resize opens a new BeginUpdate.
			m_bBeginUpdateOnResize = true;
			bool Lock = false;
			try
			{
				System.Threading.Monitor.Enter(m_resizeLockObj, ref Lock);

				// Under the lock, the skipped counter is decremented, and both MayRequired and
				// Performed collapse to None.
				m_siSkippedBeginUpdatesOnResize--;
				if (m_AtBeginAndResizeState == StateOfBeginDataUpdateAndOnResize.MayRequired || m_AtBeginAndResizeState == StateOfBeginDataUpdateAndOnResize.Performed)
				{
					m_AtBeginAndResizeState = StateOfBeginDataUpdateAndOnResize.None;
				}
			}
			finally
			{
				if (Lock) System.Threading.Monitor.Exit(m_resizeLockObj);
			}

			// Only when the state ended as None are the surfaces resized and the chart fully
			// repainted.
			if ((m_AtBeginAndResizeState == StateOfBeginDataUpdateAndOnResize.None))
			{
				BeforeRenderSurfaceChanged();

				FullRepaint();
			}
		}



		/// <summary>
		/// Prefers the size from stored resize event arguments when present, and otherwise uses the
		/// width and height saved earlier.
		/// </summary>
		internal void BeforeRenderSurfaceChanged()
		{
			if (m_RenderSizeChangedEventArgs != null)
			{
				BeforeRenderSurfaceChanged(m_RenderSizeChangedEventArgs.NewSize.Width, m_RenderSizeChangedEventArgs.NewSize.Height);
			}
			else
			{
				BeforeRenderSurfaceChanged(SZ, RZ);
			}
		}

		/// <summary>
		/// Both dimensions are truncated to integers and stored, even when zero. A zero width or
		/// height, for example 0 x 0, skips all device and view updates.
		/// </summary>
		internal void BeforeRenderSurfaceChanged(double Width, double Height)
		{
			int iWidth = (int)Width;
			int iHeight = (int)Height;

			SZ = iWidth;
			RZ = iHeight;

			if (iWidth != 0 && iHeight != 0)
			{
				if (m_rd != null)
				{
					// The device is resized first, then marked so its surfaces are re-rendered for
					// the resize.
					m_rd.PerformResize(iWidth, iHeight);
					m_rd.RenderSurfacesForResize = true;
				}

				InvalidateTitles();

				if (m_viewXY != null)
				{
					// The XY view is flagged as resized and its wafer map data refreshed. The
					// background texture is then rebuilt over the unrotated graph area, or set to
					// null when no device exists.
					m_bXYViewResized = true;
					m_viewXY.UpdateTempWaferMapData();

					if (m_rd != null)
						m_backgroundTexture = m_rd.PSTexture((System.Drawing.RectangleF)m_viewXY.RectGraphAreaUnRotated, 0.0, System.Drawing.Color.White, System.Drawing.Color.White);
					else
						m_backgroundTexture = null;
				}

				if (m_view3D != null)
				{
					UpdateFillLegend(iWidth, iHeight);
					// The 3D view receives the aspect ratio, for example 800 x 600 gives 1.333. It
					// then updates its model matrix, axes, graph rectangle, light and camera in
					// that order.
					m_view3D.ViewResized((double)iWidth / (double)iHeight);
					m_view3D.UpdateModelMatrix();
					m_view3D.UpdateAxes();
					m_view3D.CalcGraphRectAndViewPort();
					m_view3D.UpdateLightSourceLocationPerspective();
					m_view3D.UpdateCamera();
				}

				if (m_viewPie3D != null)
				{
					UpdateFillLegend(iWidth, iHeight);
					m_viewPie3D.ViewResized((double)iWidth / (double)iHeight);
					m_viewPie3D.UpdateBounds();
				}
				if (m_viewPolar != null)
				{
					UpdateFillLegend(iWidth, iHeight);
					m_viewPolar.CalcGraphRectAndViewPort();
					m_viewPolar.UpdateModelMatrix();
				}
			}
		}

		/// <summary>
		/// Builds m_backgroundTexture as a white-to-white texture covering (0, 0) to (width,
		/// height), or leaves it null when there is no render device.
		/// </summary>
		void UpdateFillLegend(int iWidth, int iHeight)
		{
			System.Drawing.RectangleF rcF = new System.Drawing.RectangleF(0, 0, iWidth, iHeight);
			if (m_rd != null)
				m_backgroundTexture = m_rd.PSTexture(rcF, 0.0, System.Drawing.Color.White, System.Drawing.Color.White);
			else
				m_backgroundTexture = null;
		}

		/// <summary>
		/// Recomputes layout for each view that exists, then clears the title measurements and
		/// refreshes the chart, the scroll boxes and the titles. It is called from child changes,
		/// resizes, FullRepaint, device recreation and teardown.
		/// </summary>
		internal void XYChartBoundsChanged()
		{
			if (m_view3D != null)
			{
				m_view3D.CalcGraphRectAndViewPort();
				m_view3D.UpdateAxes();
				m_view3D.UpdateUserBoxSizeAndPosition();
				m_view3D.BuildMeshesIfNotCreated();
				m_view3D.UpdateModelMatrix();
			}

			if (m_viewXY != null)
			{
				m_viewXY.CalcMargins();
				m_viewXY.UpdateUserBoxSizeAndPosition();
				m_viewXY.CalcGraphRectAndViewPort();
				m_viewXY.UpdateInitialToAllAxesInfo();
				m_viewXY.UpdateModelMatrix();
				if (m_viewXY.m_map != null)
				{
					m_viewXY.m_map.UpdateSize();
				}

				// The XY palette flag is raised every time the XY layout is recomputed.
				m_bXYViewPaletteUpdated = true;
			}
			m_titlesMeasures.Clear();

			if (m_viewPolar != null)
			{
				m_viewPolar.CalcGraphRectAndViewPort();
				m_viewPolar.UpdateModelMatrix();
				m_viewPolar.UpdateUserBoxSizeAndPosition();
				m_viewPolar.UpdateInitialToAllAxesInfo();
			}

			if (m_viewPie3D != null)
			{
				m_viewPie3D.UpdateBounds();
			}

			ChartRepaint();
			ChartScrollBarRepaint();
			InvalidateTitles();
		}
		/// <summary>
		/// Repaint chart.
		/// </summary>
		/// <exclude/>
		public void FullRepaint()
		{
			// Takes the size from ActualWidth and ActualHeight rather than from stored resize
			// arguments, then recomputes layout and renders.
			SZ = (int)ActualWidth;
			RZ = (int)ActualHeight;
			if (m_viewXY != null)
			{
				m_viewXY.InsufficientSpaceNotified();
			}

			XYChartBoundsChanged();
			InvalidateTitles();
			RenderChart();
		}

		/// <summary>
		/// On load, the render device is recreated when it is missing or still initializing. In the
		/// Initializing state, m_timerRenderDeviceRecreater must exist, because it is stopped
		/// without a null check.
		/// </summary>
		private void ControlLoadedWPF(object sender, System.Windows.RoutedEventArgs e)
		{
			if (m_rd == null || m_renderDeviceState == RenderDeviceState.Initializing)
			{
				if (m_renderDeviceState == RenderDeviceState.Initializing)
				{
					m_timerRenderDeviceRecreater.Stop();
				}
				RecreateAllSurfaces();
			}

			if (m_rd != null)
			{
				m_rd.IsEffect(false);

				if (m_renderOptions != null)
				{
					m_rd.UseFonts(m_renderOptions.m_fontsQuality);
				}
			}

			m_renderDeviceState = RenderDeviceState.Accepted;
			if (m_viewXY != null)
			{
				// Caches the XY graph segment info and margins rectangle before the scroll bars
				// are updated.
				m_viewXY.m_graphRectAndSegRectInfo_GraphSegmentInfo = m_viewXY.GetGraphSegmentInfo();
				m_viewXY.m_graphRectAndSegRectInfo_MarginsRect = m_viewXY.GetMarginsRect();
			}
			UpdateScrollBars();
		}

		#endregion

		#region Mouse
		/// <summary>
		/// The click uses the button arguments stored for the mouse-up, not the routed arguments
		/// passed in.
		/// </summary>
		void OnMouseClick(object sender, System.Windows.RoutedEventArgs routedEventArgs)
		{
			if (!m_bMouseInteraction)
			{
				return;
			}

			var buttonArgs = m_mouseButtonEventArgsForUp;
			// One click after a double-click is swallowed. The flag is set in OnMouseDoubleClick
			// and cleared here.
			if (m_bMouseDoubleClicked)
			{
				m_bMouseDoubleClicked = false;
				return;
			}

			GetMouseLocationWhenDown(buttonArgs);
			// The click goes only to the active view. A true result just ends the method early,
			// and the Pie3D result is not used.
			if (m_chartType == ActiveView.ViewXY)
			{
				if (m_viewXY.PointMouseClickIn(buttonArgs, MouseEventType.Clicked, this))
				{
					return;
				}
			}
			else if (m_chartType == ActiveView.ViewPolar)
			{
				if (m_viewPolar.PointMouseClickIn(buttonArgs, MouseEventType.Clicked, this))
				{
					return;
				}
			}
			else if (m_chartType == ActiveView.View3D)
			{
				if (m_view3D.PointMouseClickIn(buttonArgs, MouseEventType.Clicked, this) == true)
				{
					return;
				}
			}
			else if (m_chartType == ActiveView.ViewPie3D)
			{
				m_viewPie3D.PointMouseClickIn(buttonArgs, MouseEventType.Clicked, this);
			}
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		/// <exclude/>
		protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs eventArgs)
		{
			// When mouse interaction is off, only the base handler runs. Otherwise the
			// double-click flag is set, the position is recorded, the active view gets
			// DoubleClicked, and the base handler is called on every path.
			if (!m_bMouseInteraction)
			{
				base.OnMouseDoubleClick(eventArgs);
				return;
			}
			m_bMouseDoubleClicked = true;
			GetMouseLocationWhenDown(eventArgs);
			if (m_chartType == ActiveView.ViewXY)
			{
				if (m_viewXY.PointMouseClickIn(eventArgs, MouseEventType.DoubleClicked, this))
				{
					base.OnMouseDoubleClick(eventArgs);
					return;
				}
			}
			else if (m_chartType == ActiveView.ViewPolar)
			{
				if (m_viewPolar.PointMouseClickIn(eventArgs, MouseEventType.DoubleClicked, this))
				{
					base.OnMouseDoubleClick(eventArgs);
					return;
				}
			}
			else if (m_chartType == ActiveView.View3D)
			{
				if (m_view3D.PointMouseClickIn(eventArgs, MouseEventType.DoubleClicked, this) == true)
				{
					base.OnMouseDoubleClick(eventArgs);
					return;
				}
			}
			else if (m_chartType == ActiveView.ViewPie3D)
			{
				if (m_viewPie3D.PointMouseClickIn(eventArgs, MouseEventType.DoubleClicked, this))
				{
					base.OnMouseDoubleClick(eventArgs);
					return;
				}
			}
			base.OnMouseDoubleClick(eventArgs);
		}


		private void GetMouseLocationWhenDown(System.Windows.Input.MouseEventArgs args)
		{
			// Records the press position in control coordinates for later use by the views' click
			// handling.
			PointInt dbZ = TransformToZeroPoint(args);

			m_iMouseLocationDownX = dbZ.X;
			m_iMouseLocationDownY = dbZ.Y;
		}

		/// <summary>
		/// Converts the mouse position to integer control coordinates. In right-to-left flow, X is
		/// mirrored against the stored width, for example a width of 800 and a mouse X of 150.7
		/// give 800 - 150 = 650. Y is only truncated.
		/// </summary>
		internal PointInt TransformToZeroPoint(System.Windows.Input.MouseEventArgs args)
		{
			PointInt dbZ = new PointInt();
			System.Windows.Point dbx = args.GetPosition(this);

			if (this.FlowDirection == System.Windows.FlowDirection.RightToLeft)
			{
				dbZ.X = SZ - (int)dbx.X;
			}
			else
			{
				dbZ.X = (int)dbx.X;
			}

			dbZ.Y = (int)dbx.Y;
			return dbZ;
		}
		#endregion

		#region Scroll bars
		/// <summary>
		/// Hidden bars are not drawn. A bar missing its parent or chart is re-attached to this
		/// chart before drawing.
		/// </summary>
		void DrawScrollBar(ScrollBar scrollBar)
		{
			if (!scrollBar.m_bVisible)
			{
				return;
			}

			if (scrollBar.m_parent == null || scrollBar.m_chart == null)
			{
				scrollBar.SetSubNodeOwners(this);
			}

			int iBarLeft = scrollBar.m_offset.m_iX;
			int iBarWidth = scrollBar.m_size.Width;
			int iBarTop = scrollBar.m_offset.m_iY;
			int iBarHeight = scrollBar.m_size.Height;

			// In the XY view, the alignment replaces the bar's own placement. X is offset by the
			// left margin, and the width spans between the margins, for example a width of 800
			// with margins 60 and 40 gives 700. AboveGraph sits just above the top margin,
			// BelowGraph starts at the bottom margin, and GraphCenter centres the bar on the graph
			// area. Any other case keeps the bar's own offset and size.
			if (m_chartType == ActiveView.ViewXY)
			{
				switch (scrollBar.m_alignment)
				{
					case ScrollBarAlignment.AboveGraph:
						iBarLeft = iBarLeft + m_viewXY.m_iMarginLeft;
						iBarWidth = SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
						iBarTop = iBarTop + m_viewXY.m_iMarginTop - scrollBar.m_size.Height;
						break;
					case ScrollBarAlignment.BelowGraph:
						iBarLeft = iBarLeft + m_viewXY.m_iMarginLeft;
						iBarWidth = SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
						iBarTop = iBarTop + RZ - m_viewXY.m_iMarginBottom;
						break;
					case ScrollBarAlignment.GraphCenter:
						iBarLeft = iBarLeft + m_viewXY.m_iMarginLeft;
						iBarWidth = SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
						iBarTop = iBarTop + (m_viewXY.m_iMarginTop + RZ - m_viewXY.m_iMarginBottom) / 2 - scrollBar.m_size.Height / 2;
						break;
				}
			}

			bool bShowErrorBox = true;
			int iBoxLeft = 0;
			int iBoxWidth = 0;
			int iBoxTop = 0;
			int iBoxHeight = 0;
			int iTemp = 0;

			int iButtonLeft = iBarLeft;
			int iButtonWidth = scrollBar.m_buttonOptions.m_iWidth;
			int iButtonHeight = scrollBar.m_buttonOptions.m_iHeight;
			// Buttons are vertically centred in the bar. With autosize they become squares with
			// the bar's height, aligned to the bar's top.
			int iButtonTop = iBarTop + (iBarHeight - iButtonHeight) / 2;

			if (scrollBar.m_buttonOptions.m_bAutoSize)
			{
				iButtonWidth = iBarHeight;
				iButtonHeight = iButtonWidth;
				iButtonTop = iBarTop;
			}

			// The button shape's inner size subtracts the border width from both sides.
			scrollBar.m_buttonOptions.m_buttonShape.m_fWidth = iButtonWidth - (int)(2 * scrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth);
			scrollBar.m_buttonOptions.m_buttonShape.m_fHeight = iButtonHeight - (int)(2 * scrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth);

			#region Define lockRect
			// iTemp2 is the track length between the two buttons. If LargeChange exceeds the
			// range, no scroll box is drawn. Otherwise the box width is the track length times
			// LargeChange divided by the range, rounded, and at least 10 pixels. For example, a
			// 400-pixel bar with 20-pixel buttons gives a 360-pixel track, and with a range of 0
			// to 1000, LargeChange 100 gives 36 while LargeChange 10 gives 3.6, rounded to 4 and
			// raised to 10.
			int iTemp2 = iBarWidth - iButtonWidth * 2;
			if (scrollBar.m_ulLargeChange > scrollBar.m_ulMaximum - scrollBar.m_ulMinimum)
			{
				bShowErrorBox = false;
			}
			else
			{
				double dTemp = (double)(((ulong)(iTemp2 * (long)scrollBar.m_ulLargeChange))) / (double)(scrollBar.m_ulMaximum - scrollBar.m_ulMinimum);
				iTemp = (int)(dTemp + 0.5);

				if (iTemp < 1)
				{
					iTemp = 1;
				}

				iBoxWidth = iTemp;

				if (iBoxWidth < 10)
				{
					iBoxWidth = 10;
				}

				iTemp = (int)scrollBar.m_scrollBoxOptions.m_buttonShape.m_fBorderWidth;
				// iTemp now holds the box border width. The offset is (value - minimum) times the
				// track length divided by the range using integer division, clamped so the box
				// ends at the track end. For example, a value of 950 on a 360-pixel track gives
				// 342, clamped to 324 for a 36-pixel box.
				int iPos = (int)((ulong)((long)(scrollBar.m_ulValue - scrollBar.m_ulMinimum) * iTemp2) / (scrollBar.m_ulMaximum - scrollBar.m_ulMinimum));
				if (iPos > (iTemp2 - iBoxWidth))
				{
					iPos = iTemp2 - iBoxWidth;
				}
				iBoxLeft = iBarLeft + iButtonWidth + iPos;

				iBoxHeight = scrollBar.m_scrollBoxOptions.m_iHeight;
				if (scrollBar.m_scrollBoxOptions.m_bAutoSize)
				{
					iBoxHeight = iBarHeight;
				}

				scrollBar.m_scrollBoxOptions.m_buttonShape.m_fWidth = iBoxWidth - (2 * iTemp);
				scrollBar.m_scrollBoxOptions.m_buttonShape.m_fHeight = iBoxHeight - (2 * iTemp);
				iBoxTop = iBarTop + (iBarHeight - iBoxHeight) / 2;
			}

			// The current clip rectangle is saved and clipping is cleared while the bar is drawn.
			// The saved rectangle is restored at the end.
			System.Drawing.RectangleF lockRect = m_rd.ClipRect();
			m_rd.ClipRect(System.Drawing.Rectangle.Empty);
			#endregion

			// The bar rectangle is stored on the scroll bar each time the bar is drawn.
			scrollBar.m_rectScrollArea = new System.Drawing.Rectangle(iBarLeft, iBarTop, iBarWidth, iBarHeight);

			#region Prepare button/box pictures

			// Draw scroll bar border, left button don't depend on scroll bar value, so cache it
			if (scrollBar.m_bDrawLine && scrollBar.m_image_LeftLine == null)
			{
				// The border line rectangle grows by half the line width on each side, plus the
				// border width when the border style is Outer.
				float flinechoosebwid = scrollBar.m_lineStyle.m_fWidth / 2.0f;
				float iborderborderx, iborderbordery;
				iborderborderx = 0;
				iborderbordery = 0;
				if (scrollBar.m_border.m_style == BorderType.Outer)
				{
					flinechoosebwid = flinechoosebwid + scrollBar.m_border.m_fWidth;

					iborderborderx = scrollBar.m_border.m_fWidth;
					iborderbordery = scrollBar.m_border.m_fWidth;
				}
				scrollBar.m_image_LeftLine = m_rd.StrokeRect(new System.Drawing.RectangleF(iBarLeft - flinechoosebwid, iBarTop - flinechoosebwid, iBarWidth + 2 * iborderborderx + scrollBar.m_lineStyle.m_fWidth, iBarHeight + 2 * iborderbordery + scrollBar.m_lineStyle.m_fWidth), scrollBar.m_lineStyle);
			}


			// Prepare scroll bar buttons
			if (scrollBar.m_image_RectLeft == null || scrollBar.m_image_RectRight == null)
			{
				#region Prepare buttons
				System.Drawing.Color color1 = scrollBar.m_buttonOptions.m_buttonShape.m_color1;
				System.Drawing.Color color2 = scrollBar.m_buttonOptions.m_buttonShape.m_color2;
				// The cached pictures are built only while their fields are null, so positions and
				// colours are fixed at creation. While the left button is pressed and hovered, its
				// gradient colours are swapped, and they are restored before the right button is
				// built so the shared shape keeps its colours.
				if (scrollBar.interActiveState == ScrollBar.InteractiveState.LeftPressed && scrollBar.m_mouseItemState == ScrollBar.ProperMouseItemState.LeftHover)
				{
					scrollBar.m_buttonOptions.m_buttonShape.m_color1 = color2;
					scrollBar.m_buttonOptions.m_buttonShape.m_color2 = color1;
				}

				scrollBar.m_image_RectLeft = m_rd.PSPointCenter(new PointFloat[] { new PointFloat(iBarLeft + iButtonWidth / 2f, iButtonTop + iButtonHeight / 2f) }, scrollBar.m_buttonOptions.m_buttonShape, false, false);

				scrollBar.m_buttonOptions.m_buttonShape.m_color1 = color1;
				scrollBar.m_buttonOptions.m_buttonShape.m_color2 = color2;

				if (scrollBar.interActiveState == ScrollBar.InteractiveState.RightPressed && scrollBar.m_mouseItemState == ScrollBar.ProperMouseItemState.RightHover)
				{
					scrollBar.m_buttonOptions.m_buttonShape.m_color1 = color2;
					scrollBar.m_buttonOptions.m_buttonShape.m_color2 = color1;
				}

				scrollBar.m_image_RectRight = m_rd.PSPointCenter(new PointFloat[] { new PointFloat((float)iBarLeft + (float)iBarWidth - iButtonWidth / 2f, iButtonTop + iButtonHeight / 2f) }, scrollBar.m_buttonOptions.m_buttonShape, false, false);

				scrollBar.m_buttonOptions.m_buttonShape.m_color1 = color1;
				scrollBar.m_buttonOptions.m_buttonShape.m_color2 = color2;
				#endregion
			}

			if (scrollBar.m_image_RightButton == null || scrollBar.m_image_LeftButton == null)
			{
				#region Prepare buttons' arrows
				// The arrow symbol is rotated by 180 degrees for the picture stored in
				// m_image_RightButton, placed at the left button's centre, and the original angle
				// is restored afterwards. The pressed side's arrow is shifted by one pixel in both
				// X and Y.
				float angle = scrollBar.m_buttonOptions.m_symbol.m_fAngle;
				scrollBar.m_buttonOptions.m_symbol.m_fAngle += 180f;


				int iShiftX = 0, iShiftY = 0;
				if (scrollBar.interActiveState == ScrollBar.InteractiveState.LeftPressed)
				{
					iShiftX = 1;
					iShiftY = 1;
				}

				if (scrollBar.m_buttonOptions.m_symbol.m_enumShape == Shape.Bitmap)
				{
					// A bitmap symbol gets its texture from the WPF bitmap when the texture is
					// missing or no longer held by the device.
					if (scrollBar.m_buttonOptions.m_symbol.m_cachedBitmap == null || !m_rd.HasSurface(scrollBar.m_buttonOptions.m_symbol.m_cachedBitmap))
					{
						scrollBar.m_buttonOptions.m_symbol.m_cachedBitmap = m_rd.AddTextureFromWPFBitmap(scrollBar.m_buttonOptions.m_symbol.m_bitmapImage, scrollBar.m_buttonOptions.m_symbol.m_btBitmapAlphaLevel, false);
					}
				}

				scrollBar.m_image_RightButton = m_rd.PSPointCenter(new PointFloat[] { new PointFloat(iBarLeft + iButtonWidth / 2f + iShiftX, iButtonTop + iButtonHeight / 2f + iShiftY) }, scrollBar.m_buttonOptions.m_symbol, false, false);
				scrollBar.m_buttonOptions.m_symbol.m_fAngle = angle;


				iShiftX = 0;
				iShiftY = 0;
				if (scrollBar.interActiveState == ScrollBar.InteractiveState.RightPressed)
				{
					iShiftX = 1;
					iShiftY = 1;
				}

				scrollBar.m_image_LeftButton = m_rd.PSPointCenter(new PointFloat[] { new PointFloat((float)iBarLeft + (float)iBarWidth - iButtonWidth / 2f + iShiftX, iButtonTop + iButtonHeight / 2f + iShiftY) }, scrollBar.m_buttonOptions.m_symbol, false, false);

				#endregion
			}

			// Draw scroll box picture
			if (scrollBar.m_image_ScrollBox == null)
			{
				System.Drawing.Color color1 = scrollBar.m_scrollBoxOptions.m_buttonShape.m_color1;
				System.Drawing.Color color2 = scrollBar.m_scrollBoxOptions.m_buttonShape.m_color2;

				// The scroll box swaps its colours while it is interactively active, or while it
				// is being selected with the mouse on it. The colours are restored after its
				// picture is built.
				bool bScrollbox = (scrollBar.interActiveState == ScrollBar.InteractiveState.ScrollBox ||
					scrollBar.m_mouseState == MouseItemBase.ObjectMouseState.Selecting && scrollBar.m_mouseItemState == ScrollBar.ProperMouseItemState.ScrollBox);
				if (bScrollbox)
				{
					scrollBar.m_scrollBoxOptions.m_buttonShape.m_color1 = color2;
					scrollBar.m_scrollBoxOptions.m_buttonShape.m_color2 = color1;
				}

				scrollBar.m_image_ScrollBox = m_rd.PSPointCenter(new PointFloat[] { new PointFloat(iBoxLeft + iBoxWidth / 2, iBoxTop + iBoxHeight / 2) }, scrollBar.m_scrollBoxOptions.m_buttonShape, false, false);

				if (bScrollbox)
				{
					scrollBar.m_scrollBoxOptions.m_buttonShape.m_color1 = color1;
					scrollBar.m_scrollBoxOptions.m_buttonShape.m_color2 = color2;
				}
			}
			#endregion

			if (scrollBar.m_bDrawLine == true)
				m_rd.FillPicture(scrollBar.m_image_LeftLine);

			//Draw scroll bar
			PointFloat pfScrollBarCenter = new PointFloat(0.5f, 0.5f);
			System.Drawing.RectangleF rectFScrollBar = new System.Drawing.RectangleF((float)iBarLeft, (float)iBarTop, (float)iBarWidth, (float)iBarHeight);
			FillScrollBarArea(rectFScrollBar, pfScrollBarCenter, scrollBar.m_backgroundFill, false, System.Drawing.RectangleF.Empty, 0.0, scrollBar.m_border.m_style, scrollBar.m_border.m_fWidth, scrollBar.m_border.m_color1, scrollBar.m_border.m_color2, false);

			#region Draw left button, right button and scroll box
			// For oval buttons, the effect is on while both the button backgrounds and the arrows
			// are drawn. For other styles, it is turned on only for the arrows. Either way it is
			// off after the arrows.
			bool bChangeMaterial = false;
			if (scrollBar.m_buttonOptions.m_style == ScrollButtonStyle.Oval)
			{
				bChangeMaterial = true;
			}

			if (bChangeMaterial)
			{
				m_rd.IsEffect(true);
			}
			m_rd.FillPicture(scrollBar.m_image_RectLeft);
			m_rd.FillPicture(scrollBar.m_image_RectRight);
			if (!bChangeMaterial)
			{
				m_rd.IsEffect(true);
			}

			m_rd.FillPicture(scrollBar.m_image_RightButton);
			m_rd.FillPicture(scrollBar.m_image_LeftButton);
			m_rd.IsEffect(false);

			// The scroll box is drawn only when LargeChange fits the range, and the effect is
			// enabled around it only for the oval style.
			if (bShowErrorBox)
			{
				if (scrollBar.m_scrollBoxOptions.m_style == ScrollButtonStyle.Oval)
				{
					m_rd.IsEffect(true);
				}

				m_rd.FillPicture(scrollBar.m_image_ScrollBox);

				if (scrollBar.m_scrollBoxOptions.m_style == ScrollButtonStyle.Oval)
				{
					m_rd.IsEffect(false);
				}
			}
			#endregion

			m_rd.ClipRect(lockRect);
		}

		/// <summary>
		/// Recomputes each scroll bar's box size without drawing anything.
		/// </summary>
		void ChartScrollBarRepaint()
		{
			if (m_listScrollBars != null)
			{
				foreach (ScrollBar scrollBar in m_listScrollBars)
				{
					scrollBar.UpdateScrollBoxSize();
				}
			}
		}

		#endregion

		#region Render device
		/// <summary>
		/// Does nothing once creation has failed with an exception. Otherwise the state moves from
		/// Recreating to Creating to Accepted, and the old device is released with its handler
		/// removed before a new one is built.
		/// </summary>
		internal void RecreateAllSurfaces()
		{
			if (m_renderDeviceState == RenderDeviceState.Failed)
			{
				return;
			}

			if (m_timerRenderDeviceRecreater != null)
			{
				m_timerRenderDeviceRecreater.Stop();
			}

			try
			{
				m_renderDeviceState = RenderDeviceState.Recreating;
				XYChartBoundsChanged();
				ReleaseDeviceObjects();

				if (m_rd != null)
				{
					m_rd.OnReleaseResources -= new Resource_Delegate(ReleaseResources);
					m_rd.Release();
					m_rd = null;
				}

				uint uiAntiAliasLevel = 0u;
				m_renderDeviceState = RenderDeviceState.Creating;
				if (m_renderOptions != null)
				{
					// The anti-alias level is passed by reference, so the constructor can write
					// back into the render options. Without options, the device is created with
					// level 0, FXC on, vsync off and no forced creation on resize.
					m_rd = new RenderDevice(this, ref m_renderOptions.m_uiAntiAliasLevel, m_renderOptions.m_bUseFXC, m_renderOptions.m_bVSync, m_renderOptions.m_bForceDeviceCreateOnResize);
				}
				else
				{
					m_rd = new RenderDevice(this, ref uiAntiAliasLevel, true, false, false);
				}

				// A creation result other than Ok releases the device and reports the failure, but
				// leaves the state at Creating, so a later call can try again.
				if (m_rd.CreationResult != DeviceCreationResult.Ok)
				{
					m_rd.Release();
					m_rd = null;
					OnRenderDeviceCreationFailed();
					return;
				}

				if (m_renderOptions != null)
				{
					m_rd.UseFonts(m_renderOptions.m_fontsQuality);
				}

				// Device resources are created before the device is initialized and before the
				// release handler is attached. The active device type is recorded once the device
				// is accepted.
				CreateDeviceResources();
				m_rd.InitializeDevice();
				m_rd.OnReleaseResources += new Resource_Delegate(ReleaseResources);
				m_renderDeviceState = RenderDeviceState.Accepted;
				m_rd.GetDeviceInfo();
				if (m_renderOptions != null)
				{
					m_renderOptions.m_activeDeviceType = m_renderOptions.m_deviceType;
				}
			}
			catch (SharpDX.SharpDXException)
			{
				// On any exception, a partly built device is released and the state becomes
				// Failed, which makes later calls to this method return at once.
				if (m_rd != null)
				{
					m_rd.Release();
					m_rd = null;
				}
				m_renderDeviceState = RenderDeviceState.Failed;
				OnRenderDeviceCreationFailed();
			}
			catch (Exception)
			{
				if (m_rd != null)
				{
					m_rd.Release();
					m_rd = null;
				}
				m_renderDeviceState = RenderDeviceState.Failed;
				OnRenderDeviceCreationFailed();
			}
		}

		/// <summary>
		/// Gets information of the render device.
		/// </summary>
		/// <returns>Render device information.</returns>
		public RenderDeviceInfo GetRenderDeviceInfo()
		{
			// Returns a default-valued structure unless a device exists and its state is Accepted
			// or Restored.
			RenderDeviceInfo info = default(RenderDeviceInfo);
			if (m_rd != null)
			{
				if (m_renderDeviceState == RenderDeviceState.Accepted || m_renderDeviceState == RenderDeviceState.Restored)
				{
					info = m_rd.GetDeviceInfo();
				}
			}
			return info;
		}

		/// <summary>
		/// Forwards a System.Timers elapsed event to the tick handler with null arguments.
		/// </summary>
		private void m_timerRenderDeviceRecreater_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			m_timerRenderDeviceRecreater_Tick(null, null);
		}
		#endregion

		#region invokes, close tasks
		void DrawChart(object sender)
		{
			RenderChart();
		}

		/// <summary>
		/// With a subscriber, the error is raised at once with its type text and the current time.
		/// Without one, it is kept in the pending fields. It throws when throwing is enabled and
		/// the type is not Warning, None or RenderDeviceIsLost, or whenever forceThrow is set. The
		/// message joins text and details with the divider only when details are non-empty.
		/// </summary>
		internal void GenerateError(ErrorType errorType, object sender, string text, string details, bool forceThrow)
		{
			if (m_onErrorOccuredEventHandler != null)
			{
				m_onErrorOccuredEventHandler(errorType, ChartTools.ErrorTypeToString(errorType), text, this, sender, DateTime.Now);
			}
			else
			{
				m_iPendingErrorType = errorType;
				m_objPendingSender = sender;
				m_strPendingInvokeErrorString = text;
				m_strPendingErrorMessage = details;
				m_pendingErrorTime = System.DateTime.Now;
				m_bPendingErrorNotPerformed = false;
			}

			if ((m_bThrowOnError && errorType != ErrorType.Warning && errorType != ErrorType.None && errorType != ErrorType.RenderDeviceIsLost) || forceThrow)
			{
				if (details != null && details != "")
				{
					throw new ChartException(errorType, text + m_strErrorMessageDivider + details, System.DateTime.Now);
				}
				else
				{
					throw new ChartException(errorType, text, System.DateTime.Now);
				}
			}
		}

		/// <summary>
		/// With no pending sender, the timer stops. Otherwise the stored error is reported once
		/// with empty details and the sender is cleared, so the following tick stops the timer.
		/// </summary>
		private void m_timerErrorPending_Tick(object sender, System.EventArgs e)
		{
			if (m_timeredErrorSender == null)
			{
				m_timerErrorPending.Stop();
				return;
			}

			GenerateError(m_enumTimeredErrorType, m_timeredErrorSender, m_strTimeredErrorText, "", m_bThrowTimeredError);
			m_timeredErrorSender = null;
			m_strTimeredErrorText = "";
		}
		#endregion

		#region Windows procedures
		void ItemListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			// List changes are forwarded with the chart as relayer and flags 0. No forwarding bits
			// are set, so only the final DrawChart can run, and only when updates are not held
			// back.
			ChildPropertyChanged(this, sender, 0, "");
		}

		#endregion
	}
}
