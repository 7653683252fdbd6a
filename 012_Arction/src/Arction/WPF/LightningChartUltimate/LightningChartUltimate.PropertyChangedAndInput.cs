/*
 * Handles dependency-property change callbacks for the chart control, keyboard focus retention,
 * hosting of the Direct3D back buffer, and multi-touch zoom and pan. Each static callback casts
 * the dependency object to the chart and stores the new value in a backing field. Most of them
 * return early when the same non-null object is assigned again, and otherwise end by calling FQB
 * or ChildPropertyChanged. Touch deltas are accumulated in QY (scale) and SY (translation) and
 * applied to the active view at most once per 50 ms, measured by ZBB. While a change is applied,
 * ACB is raised under a lock on CBB and restored afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;


namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
		/// <summary>
		/// Returns true only for a grid or mesh series in Wireframe or Dots mode, or a waterfall
		/// series in Wireframe mode. Any other series type returns false. A Dots series is also
		/// true in IsWireframeDots, so these predicates can overlap.
		/// </summary>
		private bool IsWireframeSingleColor(Series3D.SurfaceSeries3DBase series)
		{
			if (series is Series3D.SurfaceGridSeries3D)
			{
				SurfaceWireframeType wireframeType = (series as Series3D.SurfaceGridSeries3D).m_wireframeType;
				if (wireframeType == SurfaceWireframeType.Wireframe || wireframeType == SurfaceWireframeType.Dots)
				{
					return true;
				}
			}
			else if (series is Series3D.SurfaceMeshSeries3D)
			{
				SurfaceWireframeType wireframeType = (series as Series3D.SurfaceMeshSeries3D).m_wireframeType;
				if (wireframeType == SurfaceWireframeType.Wireframe || wireframeType == SurfaceWireframeType.Dots)
				{
					return true;
				}
			}
			else if (series is Series3D.WaterfallSeries3D)
			{
				WaterfallWireframeType wireframeStyle = (series as Series3D.WaterfallSeries3D).m_wireframeStyle;
				if (wireframeStyle == WaterfallWireframeType.Wireframe)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same type dispatch as IsWireframeSingleColor, but matches only the source-point-colored
		/// wireframe and dots modes.
		/// </summary>
		private bool IsWireframeSourcePointColored(Series3D.SurfaceSeries3DBase series)
		{
			if (series is Series3D.SurfaceGridSeries3D)
			{
				SurfaceWireframeType wireframeType = (series as Series3D.SurfaceGridSeries3D).m_wireframeType;
				if (wireframeType == SurfaceWireframeType.WireframeSourcePointColored || wireframeType == SurfaceWireframeType.DotsSourcePointColored)
				{
					return true;
				}
			}
			else if (series is Series3D.SurfaceMeshSeries3D)
			{
				SurfaceWireframeType wireframeType = (series as Series3D.SurfaceMeshSeries3D).m_wireframeType;
				if (wireframeType == SurfaceWireframeType.WireframeSourcePointColored || wireframeType == SurfaceWireframeType.DotsSourcePointColored)
				{
					return true;
				}
			}
			else if (series is Series3D.WaterfallSeries3D)
			{
				WaterfallWireframeType wireframeStyle = (series as Series3D.WaterfallSeries3D).m_wireframeStyle;
				if (wireframeStyle == WaterfallWireframeType.WireframeSourcePointColored)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Matches the paletted modes. For example, DotsPaletted on a grid series returns true here
		/// and also true from IsWireframeDots.
		/// </summary>
		private bool IsWireframePaletted(Series3D.SurfaceSeries3DBase series)
		{
			if (series is Series3D.SurfaceGridSeries3D)
			{
				SurfaceWireframeType wireframeType = (series as Series3D.SurfaceGridSeries3D).m_wireframeType;
				if (wireframeType == SurfaceWireframeType.WireframePaletted || wireframeType == SurfaceWireframeType.DotsPaletted)
				{
					return true;
				}
			}
			else if (series is Series3D.SurfaceMeshSeries3D)
			{
				SurfaceWireframeType wireframeType = (series as Series3D.SurfaceMeshSeries3D).m_wireframeType;
				if (wireframeType == SurfaceWireframeType.WireframePaletted || wireframeType == SurfaceWireframeType.DotsPaletted)
				{
					return true;
				}
			}
			else if (series is Series3D.WaterfallSeries3D)
			{
				WaterfallWireframeType wireframeStyle = (series as Series3D.WaterfallSeries3D).m_wireframeStyle;
				if (wireframeStyle == WaterfallWireframeType.WireframePaletted)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Waterfall series have no branch here, so they always return false regardless of their
		/// wireframe style.
		/// </summary>
		private bool IsWireframeDots(Series3D.SurfaceSeries3DBase series)
		{
			if (series is Series3D.SurfaceGridSeries3D)
			{
				SurfaceWireframeType wireframeType = (series as Series3D.SurfaceGridSeries3D).m_wireframeType;
				if (wireframeType == SurfaceWireframeType.Dots || wireframeType == SurfaceWireframeType.DotsPaletted || wireframeType == SurfaceWireframeType.DotsSourcePointColored)
				{
					return true;
				}
			}
			else if (series is Series3D.SurfaceMeshSeries3D)
			{
				SurfaceWireframeType wireframeType = (series as Series3D.SurfaceMeshSeries3D).m_wireframeType;
				if (wireframeType == SurfaceWireframeType.Dots || wireframeType == SurfaceWireframeType.DotsPaletted || wireframeType == SurfaceWireframeType.DotsSourcePointColored)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Compares against the cached m_colorTheme so that assigning the same theme again neither
		/// re-applies it through GZC nor raises ChildPropertyChanged with flag 1024.
		/// </summary>
		internal static void ColorThemeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			ColorTheme colorTheme = (ColorTheme)e.NewValue;
			if (chart.m_colorTheme != colorTheme)
			{
				chart.m_colorTheme = colorTheme;
				chart.GZC(colorTheme);
				chart.ChildPropertyChanged(chart, chart, 1024U, "");
			}
		}

		/// <summary>
		/// The new key is passed to ZVC on every change, with no comparison to the previous value.
		/// </summary>
		internal static void LicenseKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			chart.ZVC((string)e.NewValue);
		}

		internal static void ChartNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			chart.m_strChartName = (string)e.NewValue;
		}

		internal static void ThrowChartExceptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			chart.m_bThrowOnError = (bool)e.NewValue;
		}

		/// <summary>
		/// The brush is copied to the NY canvas only if NY already exists. CreateD3DImage also
		/// copies Background when it builds or reuses NY, so the order of the two does not matter.
		/// </summary>
		internal static void BackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			chart.m_backgroundBrush = (Brush)e.NewValue;
			if (chart.NY != null)
			{
				chart.NY.Background = chart.m_backgroundBrush;
			}
		}

		/// <summary>
		/// Reassigning the same non-null collection only re-owns the collection itself, not its
		/// items, and skips FQB. A null value is replaced in the field, but not in the dependency
		/// property, by a new empty collection owned by the chart, so m_listScrollBars stays
		/// non-null.
		/// </summary>
		internal static void ScrollBarsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			Views.ViewXY.ScrollBarObservableCollection scrollBarObservableCollection = (Views.ViewXY.ScrollBarObservableCollection)e.NewValue;
			if (chart.m_listScrollBars == scrollBarObservableCollection && scrollBarObservableCollection != null)
			{
				chart.m_listScrollBars.SetSubNodeOwners(chart);
				return;
			}
			chart.m_listScrollBars = scrollBarObservableCollection;
			if (chart.m_listScrollBars != null)
			{
				chart.m_listScrollBars.SetSubNodeOwners(chart);
				foreach (ScrollBar scrollBar in chart.m_listScrollBars)
				{
					scrollBar.SetSubNodeOwners(chart);
				}
			}
			else
			{
				chart.m_listScrollBars = new Views.ViewXY.ScrollBarObservableCollection(chart);
			}
			chart.FQB(chart);
		}

		/// <summary>
		/// A non-null manager is stored and given the chart through V. Assigning null calls AB on
		/// the previously stored manager, if any, before clearing the field.
		/// </summary>
		internal static void ChartManagerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			ChartManager.ChartManager chartManager = (ChartManager.ChartManager)e.NewValue;
			if (chartManager != null)
			{
				chart.m_chartManager = chartManager;
				if (chart.m_chartManager != null)
				{
					chart.m_chartManager.V(chart);
					return;
				}
			}
			else
			{
				if (chart.m_chartManager != null)
				{
					chart.m_chartManager.AB(chart);
				}
				chart.m_chartManager = null;
			}
		}

		/// <summary>
		/// Same early-return pattern as the other object-valued callbacks: only the identical
		/// non-null instance is skipped, so null always reaches AWC and FQB.
		/// </summary>
		internal static void ChartBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			Fill fill = (Fill)e.NewValue;
			if (chart.m_fillBackground == fill && fill != null)
			{
				return;
			}
			chart.AWC(fill);
			chart.FQB(chart);
		}

		/// <summary>
		/// After RTB applies the title, IAC runs only when the XY view is the active one.
		/// </summary>
		internal static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			Titles.ChartTitle chartTitle = (Titles.ChartTitle)e.NewValue;
			if (chart.m_title == chartTitle && chartTitle != null)
			{
				return;
			}
			chart.RTB(chartTitle);
			if (chart.m_chartType == ActiveView.ViewXY)
			{
				chart.IAC();
			}
			chart.FQB(chart);
		}

		internal static void View3DChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			Views.View3D.View3D view3D = (Views.View3D.View3D)e.NewValue;
			if (chart.m_view3D == view3D && view3D != null)
			{
				return;
			}
			chart.DWC(view3D);
			chart.FQB(chart);
		}

		internal static void ViewXYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			Views.ViewXY.ViewXY viewXY = (Views.ViewXY.ViewXY)e.NewValue;
			if (viewXY == chart.m_viewXY && viewXY != null)
			{
				return;
			}
			chart.BWC(viewXY);
			chart.FQB(chart);
		}

		internal static void ViewPolarChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			Views.ViewPolar.ViewPolar viewPolar = (Views.ViewPolar.ViewPolar)e.NewValue;
			if (chart.m_viewPolar == viewPolar && viewPolar != null)
			{
				return;
			}
			chart.CWC(viewPolar);
			chart.FQB(chart);
		}

		internal static void ViewPie3DChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			Views.ViewPie3D.ViewPie3D viewPie3D = (Views.ViewPie3D.ViewPie3D)e.NewValue;
			if (chart.m_viewPie3D == viewPie3D && viewPie3D != null)
			{
				return;
			}
			chart.EWC(viewPie3D);
			chart.FQB(chart);
		}

		/// <summary>
		/// Enum values compare by value, so reassigning the active view never reaches FWC.
		/// </summary>
		internal static void ActiveViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			ActiveView activeView = (ActiveView)e.NewValue;
			if (chart.m_chartType == activeView)
			{
				return;
			}
			chart.FWC(activeView);
			chart.FQB(chart);
		}

		/// <summary>
		/// Turning mouse interaction off clears PI on the XY view's map, when both exist. Turning
		/// it on leaves PI unchanged.
		/// </summary>
		internal static void MouseInteractionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			bool mouseInteraction = (bool)e.NewValue;
			if (chart.m_bMouseInteraction == mouseInteraction)
			{
				return;
			}
			chart.m_bMouseInteraction = mouseInteraction;
			if (chart.m_viewXY != null && chart.m_viewXY.m_map != null && !chart.m_bMouseInteraction)
			{
				chart.m_viewXY.m_map.PI = null;
			}
			chart.FQB(chart);
		}

		/// <summary>
		/// Assigning a new non-null timer only stores it. SVC runs only when the timer is cleared
		/// to null.
		/// </summary>
		internal static void EffectAnimatorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			System.Windows.Threading.DispatcherTimer effectControllerTimer = (System.Windows.Threading.DispatcherTimer)e.NewValue;
			if (chart.m_effectControllerTimer == effectControllerTimer)
			{
				return;
			}
			chart.m_effectControllerTimer = effectControllerTimer;
			if (chart.m_effectControllerTimer == null)
			{
				chart.SVC();
			}
		}

		/// <summary>
		/// Unlike the view callbacks, this one notifies through ChildPropertyChanged with zero
		/// flags rather than FQB.
		/// </summary>
		internal static void ChartRenderOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			Views.RenderOptionsCommon renderOptionsCommon = (Views.RenderOptionsCommon)e.NewValue;
			if (chart.m_renderOptions == renderOptionsCommon && renderOptionsCommon != null)
			{
				return;
			}
			chart.GWC(renderOptionsCommon);
			chart.ChildPropertyChanged(chart, chart, 0U, "");
		}

		internal static void AllowInternalMouseCursorChangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LightningChartUltimate chart = (LightningChartUltimate)d;
			chart.m_bAllowInternalMouseCursorChange = (bool)e.NewValue;
		}

		/// <summary>
		/// Marking the preview event handled stops keyboard focus from leaving the chart while MY
		/// is set, that is, between a non-Tab key-down and its key-up. The flag is then cleared, so
		/// only one focus loss is blocked.
		/// </summary>
		private void LightningChartUltimate_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			e.Handled = MY;
			MY = false;
		}

		private void LightningChartUltimate_PreviewKeyUp(object sender, KeyEventArgs e)
		{
			MY = false;
		}

		/// <summary>
		/// Tab and System keys clear MY, so normal Tab navigation and Alt combinations can still
		/// move focus away.
		/// </summary>
		private void LightningChartUltimate_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Tab && e.Key != Key.System)
			{
				MY = true;
				return;
			}
			MY = false;
		}

		/// <summary>
		/// Does nothing until m_rd exists. An existing image first has IL called on m_rd and its
		/// back buffer detached inside Lock/Unlock before it is dropped. HL runs on m_rd only after
		/// the new image object exists.
		/// </summary>
		private void CreateD3DImage()
		{
			if (m_rd == null)
			{
				return;
			}
			if (m_d3dImageWPF != null)
			{
				m_rd.IL();
				m_d3dImageWPF.Lock();
				m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
				m_d3dImageWPF.Unlock();
				m_d3dImageWPF = null;
			}
			m_d3dImageWPF = new D3DImageCopy();
			m_rd.HL();
			// The Image element is created once and keeps top-left alignment with Stretch.None, so
			// the back buffer is shown at its own pixel size.
			if (m_imageWPF == null)
			{
				m_imageWPF = new System.Windows.Controls.Image();
				m_imageWPF.MinWidth = MinWidth;
				m_imageWPF.MinHeight = MinHeight;
				m_imageWPF.HorizontalAlignment = HorizontalAlignment.Left;
				m_imageWPF.VerticalAlignment = VerticalAlignment.Top;
				m_imageWPF.Stretch = Stretch.None;
			}
			m_imageWPF.Source = m_d3dImageWPF;
			// The image is removed before being added again, so a rebuilt image never appears
			// twice among the canvas children.
			if (NY != null)
			{
				if (NY.Children.Contains(m_imageWPF))
				{
					NY.Children.Remove(m_imageWPF);
				}
			}
			else
			{
				NY = new Canvas();
			}
			if (NY.Background != Background)
			{
				NY.Background = Background;
			}
			NY.Children.Add(m_imageWPF);
			Content = NY;
		}

		private void LightningChartUltimate_Initialized(object sender, EventArgs e)
		{
			BBB = WC.B;
		}

		/// <summary>
		/// Touch handling runs only once two or more fingers are down, or PY or OY is already set.
		/// Otherwise non-inertial deltas are cancelled and passed to the base class.
		/// </summary>
		protected override void OnManipulationDelta(ManipulationDeltaEventArgs e)
		{
			// Manipulators is only enumerable, so the fingers are counted by iterating.
			int manipulatorCount = 0;
			foreach (IManipulator manipulator in e.Manipulators)
			{
				manipulatorCount++;
			}
			if (manipulatorCount < 2 && !PY && !OY)
			{
				if (!e.IsInertial)
				{
					e.Cancel();
				}
				base.OnManipulationDelta(e);
				return;
			}
			// Deltas accumulate until they are applied. For example, scale deltas of 1.1 then 1.2
			// give QY.X = 1.32. Translation X is negated under right-to-left flow so that panning
			// follows the mirrored layout.
			QY.X *= e.DeltaManipulation.Scale.X;
			QY.Y *= e.DeltaManipulation.Scale.Y;
			if (FlowDirection == System.Windows.FlowDirection.LeftToRight)
			{
				SY.X += e.DeltaManipulation.Translation.X;
			}
			else
			{
				SY.X -= e.DeltaManipulation.Translation.X;
			}
			SY.Y += e.DeltaManipulation.Translation.Y;
			// Throttles updates to one per 50 ms. Skipped deltas stay in QY and SY and are applied
			// together later, because ZBB restarts only after a change is applied.
			if (ZBB.ElapsedMilliseconds < 50L)
			{
				base.OnManipulationDelta(e);
				return;
			}
			// From here on OY is set, so later single-finger deltas no longer take the early
			// cancel path.
			OY = true;
			bool changed = false;
			int previousSuspendCount = ACB;
			bool zoomEnabled = false;
			bool panEnabled = false;
			double angle = UpdateTouchPointsAndGetAngle(e);
			// NaN means fewer than two touch points were read. The movement baseline TBB is reset
			// to the current points so that the next two-finger delta starts from zero movement.
			if (double.IsNaN(angle))
			{
				TBB[0] = UBB[0];
				TBB[1] = UBB[1];
				base.OnManipulationDelta(e);
				return;
			}
			// On the first two-finger delta, both the movement baseline TBB and the direction
			// baseline VBB start at the current points.
			if (!WBB)
			{
				WBB = true;
				TBB[0] = UBB[0];
				TBB[1] = UBB[1];
				VBB[0] = UBB[0];
				VBB[1] = UBB[1];
			}
			// Views other than XY, 3D and Pie3D keep the default sensitivity of 2.0.
			double sensitivity = 2.0;
			if (m_chartType == ActiveView.ViewXY)
			{
				sensitivity = m_viewXY.m_zoomPanOptions.m_dMultiTouchSensitivity;
			}
			else if (m_chartType == ActiveView.View3D || m_chartType == ActiveView.ViewPie3D)
			{
				sensitivity = VY.m_zoomPanOptions.m_dMultiTouchSensitivity;
			}
			// The summed distance both fingers moved since the last applied step must reach XBB
			// times the sensitivity. For example, with XBB 5 and sensitivity 2, the fingers must
			// move 10 units in total.
			float movement = ChartTools.DistanceOfPoints(UBB[0], TBB[0]) + ChartTools.DistanceOfPoints(UBB[1], TBB[1]);
			if (movement < XBB * sensitivity)
			{
				base.OnManipulationDelta(e);
				return;
			}
			TBB[0] = UBB[0];
			TBB[1] = UBB[1];
			if (m_chartType == ActiveView.ViewXY)
			{
				if (m_viewXY == null || m_viewXY.m_zoomPanOptions == null)
				{
					base.OnManipulationDelta(e);
					return;
				}
				Views.ViewXY.ZoomPanOptions zoomPanOptions = m_viewXY.m_zoomPanOptions;
				zoomEnabled = zoomPanOptions.m_bMultiTouchZoomEnabled;
				panEnabled = zoomPanOptions.m_bMultiTouchPanEnabled;
			}
			else if (m_chartType == ActiveView.View3D || m_chartType == ActiveView.ViewPie3D)
			{
				if (VY == null || VY.m_zoomPanOptions == null)
				{
					base.OnManipulationDelta(e);
					return;
				}
				Views.View3D.ZoomPanOptions3D zoomPanOptions3D = VY.m_zoomPanOptions;
				zoomEnabled = zoomPanOptions3D.m_bMultiTouchZoomEnabled;
				panEnabled = zoomPanOptions3D.m_bMultiTouchPanEnabled;
			}
			uint updateFlags = 0U;
			if (zoomEnabled)
			{
				// ACB is raised under the CBB lock while the view is changed. It is set back to
				// the value captured at the start once ChildPropertyChanged has run.
				lock (CBB)
				{
					ACB++;
				}
				// For the 3D views, only whether the accumulated scale is below 1 matters. That
				// picks direction -1 or +1, and the zoom factor is softened by the power 0.7, so a
				// factor of 2 becomes about 1.62.
				double scale = QY.X * QY.Y;
				if (m_chartType == ActiveView.ViewXY)
				{
					PointFloat[] touchPoints = GetTouchPoints(e);
					if (1 < touchPoints.Length)
					{
						if (!panEnabled)
						{
							// With pan disabled, XY zoom is applied only when the two fingers
							// moved in opposite directions on both axes since VBB, as in a pinch
							// or spread. A two-finger drag in one direction leaves the view
							// unchanged.
							int signX0 = Math.Sign(touchPoints[0].X - VBB[0].X);
							int signX1 = Math.Sign(touchPoints[1].X - VBB[1].X);
							int signY0 = Math.Sign(touchPoints[0].Y - VBB[0].Y);
							int signY1 = Math.Sign(touchPoints[1].Y - VBB[1].Y);
							if (signX0 != signX1 && signY0 != signY1)
							{
								m_viewXY.JGC(touchPoints[0], touchPoints[1], angle);
							}
						}
						else
						{
							m_viewXY.JGC(touchPoints[0], touchPoints[1], angle);
						}
						VBB[0] = touchPoints[0];
						VBB[1] = touchPoints[1];
						// After an XY zoom, panning in the same delta is cancelled whenever UFB or
						// TFB is set on the view.
						panEnabled &= (m_viewXY.UFB == null && m_viewXY.TFB == null);
					}
				}
				else if (m_chartType == ActiveView.View3D)
				{
					m_view3D.ORB(Math.Pow(m_view3D.m_zoomPanOptions.m_dZoomFactor, 0.7), (scale < 1.0) ? -1 : 1);
				}
				else if (m_chartType == ActiveView.ViewPie3D)
				{
					m_viewPie3D.ORB(Math.Pow(m_viewPie3D.m_zoomPanOptions.m_dZoomFactor, 0.7), (scale < 1.0) ? -1 : 1);
				}
				changed = true;
			}
			// Panning needs some accumulated translation. A pure pinch with zero translation skips
			// this block.
			if (panEnabled && (SY.X != 0.0 || SY.Y != 0.0))
			{
				// Two non-public static SystemParameters properties, looked up by the names from
				// A.DK.B, are read as ints and divided by 96 to scale the translation. For
				// example, a value of 144 gives a factor of 1.5, and a 10-unit drag becomes 15,
				// truncated by the int cast.
				BindingFlags bindingAttr = BindingFlags.Static | BindingFlags.NonPublic;
				PropertyInfo propertyX = typeof(SystemParameters).GetProperty(A.DK.B(25992), bindingAttr);
				PropertyInfo propertyY = typeof(SystemParameters).GetProperty(A.DK.B(26001), bindingAttr);
				System.Drawing.PointF dpi = new System.Drawing.PointF((float)((int)propertyX.GetValue(null, null)), (float)((int)propertyY.GetValue(null, null)));
				double scaleX = dpi.X / 96f;
				double scaleY = dpi.Y / 96f;
				if (m_chartType == ActiveView.ViewXY)
				{
					// ACB is raised here only if the zoom step did not already raise it. It is
					// restored to the captured value at the end either way.
					if (!changed)
					{
						lock (CBB)
						{
							ACB++;
						}
					}
					m_viewXY.Pan((int)(-SY.X * scaleX), (int)(SY.Y * scaleY));
					changed = true;
				}
				else if (m_chartType == ActiveView.View3D || m_chartType == ActiveView.ViewPie3D)
				{
					bool canPan = true;
					IEnumerator<IManipulator> enumerator = e.Manipulators.GetEnumerator();
					List<IManipulator> manipulators = new List<IManipulator>(2);
					enumerator.Reset();
					while (enumerator.MoveNext())
					{
						manipulators.Add(enumerator.Current);
					}
					// The pan center is the average of all touch positions after GVC. With only
					// one finger canPan is false, and with no manipulators the manipulation origin
					// is used instead.
					PointInt center;
					if (0 < manipulators.Count)
					{
						double sumX = 0.0;
						double sumY = 0.0;
						double count = 0.0;
						foreach (TouchDevice touchDevice in manipulators)
						{
							TouchPoint touchPoint = touchDevice.GetTouchPoint(this);
							PointDouble position = GVC(touchPoint);
							sumX += position.X;
							sumY += position.Y;
							count += 1.0;
						}
						center = new PointInt((int)(sumX / count), (int)(sumY / count));
						if (count < 2.0)
						{
							canPan = false;
						}
					}
					else
					{
						Point origin = e.ManipulationOrigin;
						center = new PointInt((int)origin.X, (int)e.ManipulationOrigin.Y);
					}
					if (!changed)
					{
						lock (CBB)
						{
							ACB++;
						}
					}
					// While YBB is set, the first step starts a pan at the center through QOB and
					// then clears YBB. This happens even when canPan is false. Later steps move
					// the pan through QRB.
					if (YBB)
					{
						VY.QOB(center.X, center.Y, MouseButtonAction3D.Pan);
						YBB = false;
					}
					else if (canPan)
					{
						VY.QRB(center.X, center.Y);
					}
					changed = true;
				}
			}
			// After a change is applied, the accumulators return to identity (scale 1, translation
			// 0) and the 50 ms throttle restarts. If nothing changed, QY and SY keep accumulating.
			if (changed)
			{
				ChildPropertyChanged(this, this, updateFlags, "");
				lock (CBB)
				{
					ACB = previousSuspendCount;
				}
				QY.X = 1.0;
				QY.Y = 1.0;
				SY.X = 0.0;
				SY.Y = 0.0;
				InvalidateVisual();
				ZBB.Restart();
			}
			base.OnManipulationDelta(e);
		}

		/// <summary>
		/// Converts each manipulator, read as a TouchDevice, to chart coordinates through GVC,
		/// keeping enumeration order. With no manipulators the result is an empty array.
		/// </summary>
		private PointFloat[] GetTouchPoints(ManipulationStartedEventArgs args)
		{
			IEnumerator<IManipulator> enumerator = args.Manipulators.GetEnumerator();
			List<IManipulator> manipulators = new List<IManipulator>(2);
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				manipulators.Add(enumerator.Current);
			}
			List<PointFloat> points = new List<PointFloat>(2);
			if (0 < manipulators.Count)
			{
				foreach (TouchDevice touchDevice in manipulators)
				{
					TouchPoint touchPoint = touchDevice.GetTouchPoint(this);
					PointDouble position = GVC(touchPoint);
					points.Add(new PointFloat((float)position.X, (float)position.Y));
				}
			}
			return points.ToArray();
		}

		/// <summary>
		/// Same conversion as the ManipulationStartedEventArgs overload. OnManipulationDelta uses
		/// the first two points for the XY zoom.
		/// </summary>
		private PointFloat[] GetTouchPoints(ManipulationDeltaEventArgs args)
		{
			IEnumerator<IManipulator> enumerator = args.Manipulators.GetEnumerator();
			List<IManipulator> manipulators = new List<IManipulator>(2);
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				manipulators.Add(enumerator.Current);
			}
			List<PointFloat> points = new List<PointFloat>(2);
			if (0 < manipulators.Count)
			{
				foreach (TouchDevice touchDevice in manipulators)
				{
					TouchPoint touchPoint = touchDevice.GetTouchPoint(this);
					PointDouble position = GVC(touchPoint);
					points.Add(new PointFloat((float)position.X, (float)position.Y));
				}
			}
			return points.ToArray();
		}

		/// <summary>
		/// With two or more fingers, only the first two are stored in UBB, and the angle of the
		/// line between them is returned in degrees. With one finger only UBB[0] is updated and NaN
		/// is returned. With none, UBB is left untouched.
		/// </summary>
		private double UpdateTouchPointsAndGetAngle(ManipulationDeltaEventArgs args)
		{
			IEnumerator<IManipulator> enumerator = args.Manipulators.GetEnumerator();
			List<IManipulator> manipulators = new List<IManipulator>(2);
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				manipulators.Add(enumerator.Current);
			}
			double angle = double.NaN;
			if (0 < manipulators.Count)
			{
				int count = manipulators.Count;
				if (2 <= count)
				{
					for (int index = 0; index < 2; index++)
					{
						TouchDevice touchDevice = (TouchDevice)manipulators[index];
						TouchPoint touchPoint = touchDevice.GetTouchPoint(this);
						PointDouble position = GVC(touchPoint);
						UBB[index].X = (float)position.X;
						UBB[index].Y = (float)position.Y;
					}
					angle = MathRoutines.RadiansAsDegrees(ChartTools.CalcAngleOfLineVectorDouble(UBB[0], UBB[1]));
				}
				else
				{
					TouchDevice firstTouchDevice = (TouchDevice)manipulators[0];
					TouchPoint firstTouchPoint = firstTouchDevice.GetTouchPoint(this);
					PointDouble firstPosition = GVC(firstTouchPoint);
					UBB[0].X = (float)firstPosition.X;
					UBB[0].Y = (float)firstPosition.Y;
				}
			}
			return angle;
		}

		/// <summary>
		/// Making the chart the manipulation container keeps the delta translations relative to the
		/// chart itself.
		/// </summary>
		protected override void OnManipulationStarting(ManipulationStartingEventArgs e)
		{
			e.ManipulationContainer = this;
			base.OnManipulationStarting(e);
		}

	}
}
