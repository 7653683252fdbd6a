using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.EventMarkers;
using Arction.WPF.LightningChartUltimate.Maps;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.ZoomAndPanAndBars;

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
	public partial class ViewXY : ViewBase
	{
		#region public methods
		/// <summary>
		/// Fixed display name, independent of contents.
		/// </summary>
		public override string ToString() {
			return "XY Graph";
		}
		/// <summary>
		/// If in process of rectangle zooming, cancels it.
		/// </summary>
		public void CancelRectangleZooming() {
			// Has an effect only while a rectangle zoom is in progress; any other state leaves
			// everything untouched.
			if (m_iRectangleZoomingState == RECTANGLE_ZOOMING_STATE.STARTED) {
				m_bRectangleZoomingCancelled = true;

				// Clears the pending single-finger tracking so the next touch does not continue
				// the cancelled gesture.
				m_ptPreviousDummySingleFinger = null;
				m_lPreviousDummySingleFingerMillis = null;

				m_iRectangleZoomingState = RECTANGLE_ZOOMING_STATE.IDLE;	
				// Raised with this view as both sender and child so the chart redraws without the
				// zoom rectangle.
				ChildPropertyChanged(this,this,0, "");
			}
		}
		#endregion public methods

		#region internal methods

		/// <summary>
		/// Keeps at least 10 pixels of graph width and height by scaling the two opposing margins
		/// down while preserving their ratio. Example: width 100, left 80, right 40 gives a left
		/// share of 0.667, so left becomes 60 and right 30, leaving 10 pixels. Controls of 1 pixel
		/// or less, or missing, are left alone.
		/// </summary>
		private void LimitMarginsToControlSize() {
			if (m_control != null && 1 < m_control.PixelWidth && 1 < m_control.PixelHeight) {
				// The sum check avoids dividing by zero when both margins are 0; in that case the
				// margins are left unchanged even if the control is narrower than 10 pixels.
				if (m_control.PixelWidth - m_iMarginLeft - m_iMarginRight < 10 && 0 < m_iMarginLeft + m_iMarginRight) {
					float fLeftShare = (float)m_iMarginLeft / (float)(m_iMarginLeft + m_iMarginRight);
					// The casts truncate, so the two new margins may add up to one pixel less than
					// PixelWidth - 10, which only widens the graph.
					m_iMarginLeft = (int)(fLeftShare * (m_control.PixelWidth - 10));
					m_iMarginRight = (int)((1f - fLeftShare) * (m_control.PixelWidth - 10));
				}
				if (m_control.PixelHeight - m_iMarginTop - m_iMarginBottom < 10 && 0 < m_iMarginTop + m_iMarginBottom) {
					float fTopShare = (float)m_iMarginTop / (float)(m_iMarginTop + m_iMarginBottom);
					m_iMarginTop = (int)(fTopShare * (m_control.PixelHeight - 10));
					m_iMarginBottom = (int)((1f - fTopShare) * (m_control.PixelHeight - 10));
				}
			}
		}

		/// <summary>
		/// Creates fresh, empty render item lists, replacing any existing ones.
		/// </summary>
		internal void Init() {
			m_intensityContours = new List<RenderItem>();
			m_markers = new List<RenderItem>();
			m_polygons = new List<RenderItem>();
			m_lines = new List<RenderItem>();
			m_segmentLayers = new List<RenderItem>();
		}
		/// <summary>
		/// Resolves the series axis and its index against listAxes and keeps the two consistent.
		/// Returns false when the list or the series is null, or when the list is empty; every
		/// other path assigns an axis.
		/// </summary>
		bool SetAxisIndexForSeries<T>(IList<T> listAxes, SeriesBaseXY series, ref T axis, ref int iAssignedAxisIndex) where T: AxisXYBase {
			if (listAxes == null || series == null) {
				return false;
			}
			int iCount = listAxes.Count;
			// No axis object yet but a valid index: the index decides.
			if (axis == null && (0 <= iAssignedAxisIndex && iAssignedAxisIndex < iCount)) {
				axis = listAxes[iAssignedAxisIndex];
				return true;
			}
			// Remembered before the index is overwritten below; it is the fallback position used
			// when neither the axis nor the index matches the list.
			int iIndexToCheck = iAssignedAxisIndex-1;
			if (axis != null) {
				// With an axis object present, its position in the list wins over the stored
				// index, and the index is refreshed from it. A negative index with an axis present
				// keeps the axis untouched.
				if (0 <= iAssignedAxisIndex) {
					iAssignedAxisIndex = listAxes.IndexOf(axis);
					if (0 <= iAssignedAxisIndex) {
						return true;
					}
					//Axis is not on the list
				} else {
					return true;
				}
			}


			if (0 <= iAssignedAxisIndex && iAssignedAxisIndex < iCount) {
				axis = listAxes[series.m_iAssignYAxisIndex];
				return true;
			}
			//no axis is ready; if the index is out of range, force to one available
			iAssignedAxisIndex = -1;
			if (iCount <= 0) {
				return false;
			}
			
			// Clamps the fallback into the list range. Example: stored index 5 with 3 axes checks
			// 4, which is clamped to 2; stored index 0 checks -1, which is clamped to 0.
			if (iIndexToCheck<0) {
				iIndexToCheck = 0;
			} else if (iCount <= iIndexToCheck) {
				iIndexToCheck = iCount -1;
			}
			iAssignedAxisIndex = iIndexToCheck;
			axis = listAxes[iIndexToCheck];
			return true;
		}

		/// <summary>
		/// X and Y variants differ only in which axis list and which series fields are passed.
		/// </summary>
		internal bool SetXAxisForSeries(SeriesBaseXY series) {
			return SetAxisIndexForSeries(m_listXAxes, series, ref series.m_axisX, ref series.m_iAssignXAxisIndex);
		}
		internal bool SetYAxisForSeries(SeriesBaseXY series) {
			return SetAxisIndexForSeries(m_listYAxes, series, ref series.m_axisY, ref series.m_iAssignYAxisIndex);
		}
		/// <summary>
		/// Binds each Y axis to a segment of the axis layout. A segment reference takes priority
		/// over the stored index; otherwise the index selects the segment. Returns the index of the
		/// last Y axis whose segment reference was not in the layout list, or -1 when none was
		/// found or there are no axes or segments.
		/// </summary>
		internal int PrepareYAxisSegments() {
			int count = m_listYAxes.Count;
			if (count <= 0) {
				return -1/*not used*/;
			}
			IList<YAxisSegment> listSegments = m_axisLayout.m_listYAxisSegments;
			int numSegments = listSegments.Count;
			if (numSegments <= 0) {
				return -1/*not used*/;
			}
			int iIndexToSetAsDefault = -1;

			for (int i=0;i<count;i++) {
				AxisY yAxis = m_listYAxes[i];
				if (yAxis != null) {
					if (yAxis.m_segment != null) {
						// IndexOf gives -1 for a segment that is no longer in the layout, and that
						// -1 is also pushed to the dependency property so the public value
						// matches.
						yAxis.m_iSegmentIndex = listSegments.IndexOf(yAxis.m_segment);
						yAxis.SetCurrentValue(AxisY.SegmentIndexProperty, yAxis.m_iSegmentIndex);
						if (yAxis.m_iSegmentIndex < 0) { //'y axis has non-existing segment pointer'
							// The stale reference is dropped so the axis is reported to the caller
							// instead of pointing at a removed segment.
							yAxis.m_segment = null;
							iIndexToSetAsDefault = i;
						}
					}

					// An index outside the segment range leaves m_segment as it is, null after the
					// step above.
					if (0 <= yAxis.m_iSegmentIndex && yAxis.m_iSegmentIndex< numSegments) {
						yAxis.m_segment = listSegments[yAxis.m_iSegmentIndex];
					}
				}
			}			
			return iIndexToSetAsDefault;
		}

		/// <summary>
		/// Margin values are truncated to whole pixels and m_margins is rebuilt from them, so the
		/// stored Thickness always equals the integer fields used for layout. Negative values never
		/// reach here because CoerceMargins clamps them first.
		/// </summary>
		internal static void MarginsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			Thickness newMargins = (Thickness)e.NewValue;

			// Compared before truncation, so a value that differs only in its fraction still runs
			// the update.
			if (view.m_margins == newMargins) {
				//no actual change
				return;
			}
			view.m_margins = newMargins;
			view.m_iMarginLeft = (int)view.m_margins.Left;
			view.m_iMarginRight = (int)view.m_margins.Right;
			view.m_iMarginTop = (int)view.m_margins.Top;
			view.m_iMarginBottom = (int)view.m_margins.Bottom;
			view.m_margins = new Thickness(view.m_iMarginLeft, view.m_iMarginTop, view.m_iMarginRight, view.m_iMarginBottom);

			// Axis margins are formatted before the control padding and minimum size are updated,
			// and auto-adjust runs before the graph rectangle and segment info are recomputed,
			// because both are derived from the final margin fields.
			view.FormatAxesMargins();

			if (view.m_control != null) {
				view.m_control.UpdatePadding();
				// The control may not shrink below the total margins, so the graph area cannot get
				// a negative size from this setter.
				view.m_control.MinWidth = view.m_iMarginLeft + view.m_iMarginRight;
				view.m_control.MinHeight = view.m_iMarginTop + view.m_iMarginBottom;
			}
			view.RefreshAutoAdjustMargins();
			view.m_rectGraph = view.GetMarginsRect();
			view.m_graphSegmentInfo = view.GetGraphSegmentInfo();
			view.DoChartChanged(512u);
		}
		internal static void GraphBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			Fill fillNew = (Fill)e.NewValue;

			// Reference comparison of fills; only a different instance triggers a redraw.
			if (view.m_fillGraph == fillNew) {
				//no actual change
				return;
			}
			view.SetFillChildParentX(fillNew);
			view.DoChartChanged(0u);
		}
		internal static void GraphBorderColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			System.Drawing.Color newColor = ConversionRoutines.ToDrawingColor((System.Windows.Media.Color)e.NewValue);

			if (view.m_colorGraphBorder == newColor) {
				//no actual change
				return;
			}
			view.m_colorGraphBorder = newColor;
			view.DoChartChanged(0u);
		}
		internal static void GraphBordersOverSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			bool newFlag = (bool)e.NewValue;

			if (view.m_bGraphBordersOverSeries == newFlag) {
				//no actual change
				return;
			}
			view.m_bGraphBordersOverSeries = newFlag;
			view.DoChartChanged(0u);
		}
		internal static void BarViewOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			view.SetBarViewOptions((BarViewOptions) e.NewValue);
		}

		internal static void ZoomPanOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			view.SetZoomPanOptions((ZoomPanOptions) e.NewValue);
		}
		/// <summary>
		/// Assigning the same collection instance again only re-attaches the collection to this
		/// view. A new collection also re-attaches every axis, and margins are re-formatted because
		/// axis widths depend on them. A null collection is stored as null.
		/// </summary>
		internal static void YAxesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			YAxisObservableCollection newAxes = (YAxisObservableCollection)e.NewValue;
			if (object.ReferenceEquals(view.m_listYAxes, newAxes) && newAxes != null) {
				//no actual change
				view.m_listYAxes.SetSubNodeOwners(view);
				return;
			}
			view.m_listYAxes = newAxes;
			if (view.m_listYAxes != null) {
				view.m_listYAxes.SetSubNodeOwners(view);
				foreach (AxisY item in view.m_listYAxes) {
					item.SetSubNodeOwners(view);
				}
				view.FormatAxesMargins();
			}
			view.DoChartChanged(0u);
		}
		internal static void XAxesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			XAxisObservableCollection newAxes = (XAxisObservableCollection)e.NewValue;
			if (object.ReferenceEquals(view.m_listXAxes, newAxes) && newAxes != null) {
				//no actual change
				view.m_listXAxes.SetSubNodeOwners(view);
				return;
			}
			view.m_listXAxes = newAxes;
			if (view.m_listXAxes != null) {
				view.m_listXAxes.SetSubNodeOwners(view);
				foreach (AxisX item in view.m_listXAxes) {
					item.SetSubNodeOwners(view);
				}
				view.FormatAxesMargins();
			}
			view.DoChartChanged(0u);
		}
		/// <summary>
		/// Unlike the series collections, a null annotation collection is kept as null rather than
		/// replaced.
		/// </summary>
		internal static void AnnotationsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;

			AnnotationXYObservableCollection newAnnotations = (AnnotationXYObservableCollection)e.NewValue;
			if (ReferenceEquals(view.m_listAnnotations, newAnnotations) && newAnnotations != null) {
				//no actual change;
				view.m_listAnnotations.SetSubNodeOwners(view);
				return;
			}
			view.m_listAnnotations = newAnnotations;
			if (view.m_listAnnotations != null) {
				// The collection itself is not given an owner here, only its items.
				foreach (AnnotationXY item in view.m_listAnnotations) {
					item.SetSubNodeOwners(view);
				}
			}
			view.DoChartChanged(0u);
		}
		internal static void AxisLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			AxisLayout newLayout = (AxisLayout)e.NewValue;

			if (view.m_axisLayout == newLayout) {
				//no actual change;
				return;
			}

			view.SetAxisLayout(newLayout);
			view.DoChartChanged(0u);
		}

		/// <summary>
		/// Stored directly without a redraw; the flag is read when data is next added or scrolled.
		/// </summary>
		internal static void DropOldSeriesDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			bool yes = (bool)e.NewValue;
			view.m_bDropOldSeriesData = yes;
		}
		internal static void DropOldEventMarkersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			bool yes = (bool)e.NewValue;
			view.m_bDropOldEventMarkers = yes;
		}
		/// <summary>
		/// Pattern shared by all series and object collection handlers below: the same instance
		/// only re-owns the collection; a new instance owns the collection and each item; null is
		/// replaced with an empty collection owned by the view, so the rendering code never meets a
		/// null list.
		/// </summary>
		internal static void PointLineSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			PointLineSeriesObservableCollection newData = (PointLineSeriesObservableCollection)e.NewValue;
			if (ReferenceEquals(view.m_listPointLineSeries, newData) && newData != null) {
				//no actual change;
				view.m_listPointLineSeries.SetSubNodeOwners(view);
				return;
			}
			
			view.m_listPointLineSeries = newData;

			if (view.m_listPointLineSeries != null) {
				view.m_listPointLineSeries.SetSubNodeOwners(view);
				foreach (PointLineSeries series in view.m_listPointLineSeries) {
					series.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listPointLineSeries = new PointLineSeriesObservableCollection(view);
			}

			view.DoChartChanged(0u);
		}

		internal static void FreeformPointLineSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			FreeformPointLineSeriesObservableCollection newData = (FreeformPointLineSeriesObservableCollection)e.NewValue;
			if (ReferenceEquals(view.m_listFreeformPointLineSeries, newData) && newData != null) {
				//no actual change;
				view.m_listFreeformPointLineSeries.SetSubNodeOwners(view);
				return;
			}

			view.m_listFreeformPointLineSeries = newData;

			if (view.m_listFreeformPointLineSeries != null) {
				view.m_listFreeformPointLineSeries.SetSubNodeOwners(view);
				foreach (FreeformPointLineSeries series in view.m_listFreeformPointLineSeries) {
					series.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listFreeformPointLineSeries = new FreeformPointLineSeriesObservableCollection(view);
			}

			view.DoChartChanged(0u);
		}

		internal static void SampleDataSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			SampleDataSeriesObservableCollection newSampleData = (SampleDataSeriesObservableCollection)e.NewValue;
			if (ReferenceEquals(view.m_listSampleDataSeries, newSampleData) && newSampleData != null) {
				//no actual change;
				view.m_listSampleDataSeries.SetSubNodeOwners(view);
				return;
			}
			view.m_listSampleDataSeries = newSampleData;

			if (view.m_listSampleDataSeries != null) {
				view.m_listSampleDataSeries.SetSubNodeOwners(view);
				foreach (SampleDataSeries series in view.m_listSampleDataSeries) {
					series.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listSampleDataSeries = new SampleDataSeriesObservableCollection(view);
			}
			view.DoChartChanged(0u);
		}
		internal static void StockSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			StockSeriesObservableCollection newSeries = (StockSeriesObservableCollection)e.NewValue;
			if (ReferenceEquals(view.m_listStockStickSeries, newSeries) && newSeries != null) {
				//no actual change;
				view.m_listStockStickSeries.SetSubNodeOwners(view);
				return;
			}
			view.m_listStockStickSeries = newSeries;

			if (view.m_listStockStickSeries != null) {
				view.m_listStockStickSeries.SetSubNodeOwners(view);
				foreach (StockSeries series in view.m_listStockStickSeries) {
					series.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listStockStickSeries = new StockSeriesObservableCollection(view);
			}
			view.DoChartChanged(0u);
		}
		internal static void LineCollectionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			LineCollectionObservableCollection newCollections = (LineCollectionObservableCollection)(e.NewValue);
			if (ReferenceEquals(view.m_listLineCollections, newCollections) && newCollections != null) {
				//no actual change;
				view.m_listLineCollections.SetSubNodeOwners(view);
				return;
			}
			view.m_listLineCollections = newCollections;

			if (view.m_listLineCollections != null) {
				view.m_listLineCollections.SetSubNodeOwners(view);
				foreach (LineCollection series in view.m_listLineCollections) {
					series.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listLineCollections = new LineCollectionObservableCollection(view);
			}
			view.DoChartChanged(0u);
		}
		internal static void IntensityGridSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			IntensityGridSeriesObservableCollection newIntensityGridSeries = (IntensityGridSeriesObservableCollection)e.NewValue;
			if (ReferenceEquals(view.m_listIntensityGridSeries, newIntensityGridSeries) && newIntensityGridSeries != null) {
				//no actual change;
				view.m_listIntensityGridSeries.SetSubNodeOwners(view);
				return;
			}
			view.m_listIntensityGridSeries = newIntensityGridSeries;

			if (view.m_listIntensityGridSeries != null) {
				view.m_listIntensityGridSeries.SetSubNodeOwners(view);
				foreach (IntensityGridSeries item in view.m_listIntensityGridSeries) {
					item.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listIntensityGridSeries = new IntensityGridSeriesObservableCollection(view);
			}
			view.DoChartChanged(0u);
		}
		internal static void IntensityMeshSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			IntensityMeshSeriesObservableCollection newIntensityMeshSeries = (IntensityMeshSeriesObservableCollection)e.NewValue;
			if (ReferenceEquals(view.m_listIntensityMeshSeries, newIntensityMeshSeries) && newIntensityMeshSeries != null) {
				//no actual change;
				view.m_listIntensityMeshSeries.SetSubNodeOwners(view);
				return;
			}
			view.m_listIntensityMeshSeries = newIntensityMeshSeries;

			if (view.m_listIntensityMeshSeries != null) {
				view.m_listIntensityMeshSeries.SetSubNodeOwners(view);
				foreach (IntensityMeshSeries item in view.m_listIntensityMeshSeries) {
					item.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listIntensityMeshSeries = new IntensityMeshSeriesObservableCollection(view);
			}
			view.DoChartChanged(0u);
		}
		internal static void HighLowSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			HighLowSeriesObservableCollection newHighLowSeries = (HighLowSeriesObservableCollection)e.NewValue;
			if (ReferenceEquals(view.m_listHighLowSeries, newHighLowSeries) && newHighLowSeries != null) {
				//no actual change;
				view.m_listHighLowSeries.SetSubNodeOwners(view);
				return;
			}
			view.m_listHighLowSeries = newHighLowSeries;

			if (view.m_listHighLowSeries != null) {
				view.m_listHighLowSeries.SetSubNodeOwners(view);
				foreach (HighLowSeries series in view.m_listHighLowSeries) {
					series.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listHighLowSeries = new HighLowSeriesObservableCollection(view);
			}
			view.DoChartChanged(0u);
		}
		internal static void AreaSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			AreaSeriesObservableCollection newData = (AreaSeriesObservableCollection)e.NewValue;
			if (ReferenceEquals(view.m_listAreaSeries, newData) && newData != null) {
				//no actual change;
				view.m_listAreaSeries.SetSubNodeOwners(view);
				return;
			}
			view.m_listAreaSeries = newData;

			if (view.m_listAreaSeries != null) {
				view.m_listAreaSeries.SetSubNodeOwners(view);
				foreach (AreaSeries series in view.m_listAreaSeries) {
					series.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listAreaSeries = new AreaSeriesObservableCollection(view);
			}
			view.DoChartChanged(0u);
		}
		internal static void ConstantLinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			ConstantLineObservableCollection newLines= (ConstantLineObservableCollection)(e.NewValue);
			if (ReferenceEquals(view.m_listConstantLineSeries, newLines) && newLines != null) {
				//no actual change;
				view.m_listConstantLineSeries.SetSubNodeOwners(view);
				return;
			}
			view.m_listConstantLineSeries = newLines;

			if (view.m_listConstantLineSeries != null) {
				view.m_listConstantLineSeries.SetSubNodeOwners(view);
				foreach (ConstantLine series in view.m_listConstantLineSeries) {
					series.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listConstantLineSeries = new ConstantLineObservableCollection(view);
			}
			view.DoChartChanged(0u);
		}
		internal static void BandsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			BandObservableCollection newBands = (BandObservableCollection)e.NewValue;
			if (ReferenceEquals(view.m_listBands, newBands) && newBands != null) {
				//no actual change;
				view.m_listBands.SetSubNodeOwners(view);
				return;
			}
			view.m_listBands = newBands;

			if (view.m_listBands != null) {
				view.m_listBands.SetSubNodeOwners(view);
				foreach (Band series in view.m_listBands) {
					series.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listBands = new BandObservableCollection(view);
			}
			view.DoChartChanged(0u);
		}

		internal static void BarSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			BarSeriesObservableCollection newSampleData = (BarSeriesObservableCollection)e.NewValue;
			if (ReferenceEquals(view.m_listBarSeries, newSampleData) && newSampleData != null) {
				//no actual change;
				view.m_listBarSeries.SetSubNodeOwners(view);
				return;
			}
			view.m_listBarSeries = newSampleData;

			if (view.m_listBarSeries != null) {
				view.m_listBarSeries.SetSubNodeOwners(view);
				foreach (BarSeries series in view.m_listBarSeries) {
					series.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listBarSeries = new BarSeriesObservableCollection(view);
			}
			view.DoChartChanged(0u);
		}
		
		internal static void PolygonSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			PolygonSeriesObservableCollection newSeries = (PolygonSeriesObservableCollection)e.NewValue;
			if (ReferenceEquals(view.m_listPolygonSeries, newSeries) && newSeries != null) {
				//no actual change;
				view.m_listPolygonSeries.SetSubNodeOwners(view);
				return;
			}
			view.m_listPolygonSeries = newSeries;

			if (view.m_listPolygonSeries != null) {
				view.m_listPolygonSeries.SetSubNodeOwners(view);
				foreach (PolygonSeries series in view.m_listPolygonSeries) {
					series.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listPolygonSeries = new PolygonSeriesObservableCollection(view);
			}
			view.DoChartChanged(0u);
		}

		internal static void LineSeriesCursorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			LineSeriesCursorObservableCollection newCursors = (LineSeriesCursorObservableCollection)e.NewValue;
			if (ReferenceEquals(view.m_listCursors, newCursors) && newCursors != null) {
				//no actual change;
				view.m_listCursors.SetSubNodeOwners(view);
				return;
			}
			view.m_listCursors = newCursors;

			if (view.m_listCursors != null) {
				view.m_listCursors.SetSubNodeOwners(view);
				foreach (LineSeriesCursor cursor in view.m_listCursors) {
					cursor.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listCursors = new LineSeriesCursorObservableCollection(view);
			}
			view.DoChartChanged(0u);
		}

		internal static void ChartEventMarkersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			ChartEventMarkerObservableCollection newMarkers = (ChartEventMarkerObservableCollection)e.NewValue;
			if (ReferenceEquals(view.m_listChartEventMarkers, newMarkers) && newMarkers != null) {
				//no actual change;
				view.m_listChartEventMarkers.SetSubNodeOwners(view);
				return;
			}
			view.m_listChartEventMarkers = newMarkers;

			if (view.m_listChartEventMarkers != null) {
				view.m_listChartEventMarkers.SetSubNodeOwners(view);
				foreach (ChartEventMarker marker in view.m_listChartEventMarkers) {
					marker.SetSubNodeOwners(view);
				}
			} else {
				//to avoid getting empty render lists etc
				//must replace with a default instance
				view.m_listChartEventMarkers = new ChartEventMarkerObservableCollection(view);
			}
			view.DoChartChanged(0u);
		}

		/// <summary>
		/// Reference comparison; setting the same legend box again does nothing.
		/// </summary>
		internal static void LegendBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			LegendBoxXY newLegend = (LegendBoxXY)e.NewValue;

			if (view.m_legendBox == newLegend) {
				//no actual change;
				return;
			}

			view.SetLegendBox(newLegend);
			view.DoChartChanged(0u);
		}
		/// <summary>
		/// A null map is replaced with a new map bound to the X and Y axes named by the aspect
		/// ratio options, or to the first axes when those options are absent.
		/// </summary>
		internal static void MapsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			global::Arction.WPF.LightningChartUltimate.Maps.Map newMaps = (global::Arction.WPF.LightningChartUltimate.Maps.Map)e.NewValue;
			
			if (view.m_map == newMaps) {
				//no actual change;
				return;
			}
			
			view.m_map = newMaps;
			if (view.m_map != null) {
				view.m_map.SetSubNodeOwners(view);
			} else {
				//to avoid exceptions
				//must replace with a default instance
				int iXAxis = 0;
				int iYAxis = 0;
				if (view.m_zoomPanOptions != null && view.m_zoomPanOptions.m_aspectRatio != null) {
					iXAxis = view.m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex;
					iYAxis = view.m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex;
				}
				view.m_map = new global::Arction.WPF.LightningChartUltimate.Maps.Map(view, view.m_listXAxes[iXAxis], view.m_listYAxes[iYAxis]);
			}

			view.DoChartChanged(0u);
		}

		internal static void TitlesAutoPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ViewXY view = (ViewXY)d;
			AutoLabelLocator autoLabelLocator = (AutoLabelLocator)e.NewValue;

			if (view.m_autoLabelLocator == autoLabelLocator) {
				//no actual change;
				return;
			}			

			view.SetAutoLabelLocator(autoLabelLocator);
			view.DoChartChanged(0u);
		}		

		#endregion internal methods

		/// <summary>
		/// Clamps each negative side to 0 independently before the value is stored, so the change
		/// handler only sees non-negative margins.
		/// </summary>
		internal static object CoerceMargins(DependencyObject sender, object baseValue) {
			Thickness margins = (Thickness)baseValue;
			if (margins.Left < 0) {
				margins.Left = 0;
			}
			if (margins.Right < 0) {
				margins.Right = 0;
			}
			if (margins.Top < 0) {
				margins.Top = 0;
			}
			if (margins.Bottom < 0) {
				margins.Bottom = 0;
			}
			return margins;
		}

		/// <summary>
		/// Gets or sets margins between control's edges and for example graph area borders.
		/// AxisLayout.AutoAdjustMargins must be disabled this to apply.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets margins between control's edges and for example graph area borders. AxisLayout.AutoAdjustMargins must be disabled this to apply. This is a dependency property.")]
		[Category("Chart")]
		public Thickness Margins {
			get {
				return (Thickness)GetValue(MarginsProperty);
			}
			set {
				SetValue(MarginsProperty, value);
			}
		}
		/// <summary>
		/// Gets or sets graph background fill.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets graph background fill. This is a dependency property.")]
		[Category("Chart")]
		public Fill GraphBackground {
			get { return (Fill)GetValue(GraphBackgroundProperty); }
			set { SetValue(GraphBackgroundProperty, value); }
		}
		/// <summary>
		/// Gets or sets graph border color.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets graph border color. This is a dependency property.")]
		[Category("Chart")]
		public Color GraphBorderColor {
			get { return (Color)GetValue(GraphBorderColorProperty); }
			set { SetValue(GraphBorderColorProperty, value); }
		}
		/// <summary>
		/// Gets or sets if renders graph borders over series and other objects.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets if renders graph borders over series and other objects. This is a dependency property.")]
		[Category("Chart")]
		[DefaultValue(true)]
		public bool GraphBordersOverSeries {
			get { return (bool)GetValue(GraphBordersOverSeriesProperty); }
			set { SetValue(GraphBordersOverSeriesProperty, value); }
		}
		/// <summary>
		/// Gets or sets bar view options for Bar series.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets bar view options for Bar series. This is a dependency property.")]
		[Category("Chart")]
		public BarViewOptions BarViewOptions {
			get { return (BarViewOptions)GetValue(BarViewOptionsProperty); }
			set { SetValue(BarViewOptionsProperty, value); }
		}
		/// <summary>
		/// Gets or sets zoom, pan and auto-fit options.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets zoom, pan and auto-fit options. This is a dependency property.")]
		[Category("Chart")]
		public ZoomPanOptions ZoomPanOptions {
			get { return (ZoomPanOptions)GetValue(ZoomPanOptionsProperty); }
			set { SetValue(ZoomPanOptionsProperty, value); }
		}
		/// <summary>
		/// Gets or sets Y Axes list.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets Y Axes list. This is a dependency property.")]
		[Category("Chart")]
		public YAxisObservableCollection YAxes {
			get { return (YAxisObservableCollection)GetValue(YAxesProperty); }
			set { SetValue(YAxesProperty, value); }
		}
		/// <summary>
		/// Gets or sets X Axes list.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets X Axes list. This is a dependency property.")]
		[Category("Chart")]
		public XAxisObservableCollection XAxes {
			get { return (XAxisObservableCollection)GetValue(XAxesProperty); }
			set { SetValue(XAxesProperty, value); }
		}
		/// <summary>
		/// Gets or sets Annotations.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets Annotations. This is a dependency property.")]
		[Category("Chart")]
		public AnnotationXYObservableCollection Annotations {
			get { return (AnnotationXYObservableCollection)GetValue(AnnotationsProperty); }
			set { SetValue(AnnotationsProperty, value); }
		}
		/// <summary>
		/// Gets or sets axis layout.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets axis layout. This is a dependency property.")]
		[Category("Chart")]
		public AxisLayout AxisLayout {
			get { return (AxisLayout)GetValue(AxisLayoutProperty); }
			set { SetValue(AxisLayoutProperty, value); }
		}
		/// <summary>
		/// Gets or sets if destroy points from PointLineSeries and SampleDataSeries that are scrolled out of X axis minimum.
		/// This is a dependency property.
		/// Also destroys out-scrolled bar series values.
		/// Improves real-time display performance and prevents memory from filling up.
		/// </summary>
		[Description("Gets or sets if destroy points from PointLineSeries and SampleDataSeries that are scrolled out of X axis minimum. This is a dependency property.\nAlso destroys out-scrolled bar series values.\nImproves real-time display performance and prevents memory from filling up.")]
		[Category("Chart")]
		[DefaultValue(false)]
		public bool DropOldSeriesData {
			get { return (bool)GetValue(DropOldSeriesDataProperty); }
			set { SetValue(DropOldSeriesDataProperty, value); }
		}
		/// <summary>
		/// Gets or sets if destroy chart event markers and series event markers that are scrolled out of X axis minimum.
		/// This is a dependency property.
		/// Improves real-time display performance and prevents memory from filling up.
		/// </summary>
		[Description("Gets or sets if destroy chart event markers and series event markers that are scrolled out of X axis minimum. This is a dependency property.\nImproves real-time display performance and prevents memory from filling up.")]
		[Category("Chart")]
		[DefaultValue(false)]
		public bool DropOldEventMarkers {
			get { return (bool)GetValue(DropOldEventMarkersProperty); }
			set { SetValue(DropOldEventMarkersProperty, value); }
		}
	}
}
