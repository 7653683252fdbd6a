/*
 * Part of the XY view: it finds the series bound to a given axis, computes the margin rectangle,
 * tears the view down, and handles the property-change notices that child objects send up.
 * Children call ChildPropertyChanged with the changed object as source and the forwarding child as
 * relayer. Flag bits then choose which re-measuring, margin, legend, title-placement or resize
 * work runs, and the call is passed to the base view with this view as relayer. SetSubNodeOwners
 * walks every owned child to set owner links. It compares member counts with those stored on the
 * previous call and redoes the layout when they differ. InternalResize runs a fixed sequence of
 * layout steps that depend on each other's results.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Threading;

using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Titles;


namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
    /// <summary>
    /// XY graph view. Allows super-fast data visualization in XY graph.
    /// </summary>
    public partial class ViewXY : Arction.WPF.LightningChartUltimate.Views.ViewBase
    {
	    #region METHODS:

		#region GetXXXOfAxis.../GetXXXOfSeries...
		/// <summary>
        /// Get list of series having the given Y axis assigned.
        /// </summary>
        [Description("Get list of series having the given Y axis assigned.")]
        public IList<SeriesBaseXY> GetSeriesOfAxisY(AxisY axisY)
		{
			// Walks the thirteen per-type series lists in a fixed order, so the result is grouped
			// by series type in that order; an axis with no series yields an empty list, never
			// null.
			List<SeriesBaseXY> list = new List<SeriesBaseXY>();

            foreach (FreeformPointLineSeries series in m_listFreeformPointLineSeries)
			{
				// A series whose Y axis reference is null is first given this view as owner, so
				// the comparison below sees its axis reference as it stands after that call; if
				// axisY is null, series still without an axis match.
				if (series.m_axisY == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisY == axisY)
					list.Add(series as SeriesBaseXY);
			}
            foreach (PointLineSeries series in m_listPointLineSeries)
			{
				if (series.m_axisY == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisY == axisY)
					list.Add(series as SeriesBaseXY);
			}
            foreach (SampleDataSeries series in m_listSampleDataSeries)
			{
				if (series.m_axisY == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisY == axisY)
					list.Add(series as SeriesBaseXY);
			}
            foreach (ConstantLine series in m_listConstantLineSeries)
			{
				if (series.m_axisY == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisY == axisY)
					list.Add(series as SeriesBaseXY);
			}
            foreach (BarSeries series in m_listBarSeries)
			{
				if (series.m_axisY == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisY == axisY)
					list.Add(series as SeriesBaseXY);
			}
            foreach (Band series in m_listBands)
			{
				if (series.m_axisY == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisY == axisY)
					list.Add(series as SeriesBaseXY);
			}
            foreach (StockSeries series in m_listStockStickSeries)
			{
				if (series.m_axisY == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisY == axisY)
					list.Add(series as SeriesBaseXY);
			}
            foreach (AreaSeries series in m_listAreaSeries)
			{
				if (series.m_axisY == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisY == axisY)
					list.Add(series as SeriesBaseXY);
			}
            foreach (HighLowSeries series in m_listHighLowSeries)
			{
				if (series.m_axisY == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisY == axisY)
					list.Add(series as SeriesBaseXY);
			}
            foreach (IntensityGridSeries series in m_listIntensityGridSeries)
			{
				if (series.m_axisY == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisY == axisY)
					list.Add(series as SeriesBaseXY);
			}
            foreach (IntensityMeshSeries series in m_listIntensityMeshSeries)
			{
				if (series.m_axisY == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisY == axisY)
					list.Add(series as SeriesBaseXY);
			}
            foreach (PolygonSeries series in m_listPolygonSeries)
			{
				if (series.m_axisY == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisY == axisY)
					list.Add(series as SeriesBaseXY);
			}
            foreach (LineCollection series in m_listLineCollections)
			{
				if (series.m_axisY == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisY == axisY)
					list.Add(series as SeriesBaseXY);
			}
			return list;
		}

        /// <summary>
        /// Get list of series having the given X axis assigned.
        /// </summary>
        [Description("Get list of series having the given X axis assigned.")]
        public IList<SeriesBaseXY> GetSeriesOfAxisX(AxisX axisX)
		{
			// Works like GetSeriesOfAxisY but compares the X axis reference, with the same list
			// order and the same owner call for series that have no X axis yet.
			List<SeriesBaseXY> list = new List<SeriesBaseXY>();

            foreach (FreeformPointLineSeries series in m_listFreeformPointLineSeries)
			{
				if (series.m_axisX == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisX == axisX)
					list.Add(series as SeriesBaseXY);
			}
            foreach (PointLineSeries series in m_listPointLineSeries)
			{
				if (series.m_axisX == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisX == axisX)
					list.Add(series as SeriesBaseXY);
			}
            foreach (SampleDataSeries series in m_listSampleDataSeries)
			{
				if (series.m_axisX == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisX == axisX)
					list.Add(series as SeriesBaseXY);
			}
            foreach (ConstantLine series in m_listConstantLineSeries)
			{
				if (series.m_axisX == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisX == axisX)
					list.Add(series as SeriesBaseXY);
			}
            foreach (BarSeries series in m_listBarSeries)
			{
				if (series.m_axisX == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisX == axisX)
					list.Add(series as SeriesBaseXY);
			}
            foreach (Band series in m_listBands)
			{
				if (series.m_axisX == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisX == axisX)
					list.Add(series as SeriesBaseXY);
			}
            foreach (StockSeries series in m_listStockStickSeries)
			{
				if (series.m_axisX == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisX == axisX)
					list.Add(series as SeriesBaseXY);
			}
            foreach (AreaSeries series in m_listAreaSeries)
			{
				if (series.m_axisX == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisX == axisX)
					list.Add(series as SeriesBaseXY);
			}
            foreach (HighLowSeries series in m_listHighLowSeries)
			{
				if (series.m_axisX == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisX == axisX)
					list.Add(series as SeriesBaseXY);
			}
            foreach (IntensityGridSeries series in m_listIntensityGridSeries)
			{
				if (series.m_axisX == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisX == axisX)
					list.Add(series as SeriesBaseXY);
			}
            foreach (IntensityMeshSeries series in m_listIntensityMeshSeries)
			{
				if (series.m_axisX == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisX == axisX)
					list.Add(series as SeriesBaseXY);
			}
            foreach (PolygonSeries series in m_listPolygonSeries)
			{
				if (series.m_axisX == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisX == axisX)
					list.Add(series as SeriesBaseXY);
			}
            foreach (LineCollection series in m_listLineCollections)
			{
				if (series.m_axisX == null)
					series.SetSubNodeOwners(this);
				if (series.m_axisX == axisX)
					list.Add(series as SeriesBaseXY);
			}
			return list;
		}

		#endregion

		#region GetMarginsRect

		/// <summary>
		/// Gets a rectangle defining the area inside margins.
		/// </summary>
        [Description("Gets a rectangle defining the area inside margins.")]
        public Rectangle GetMarginsRect()
		{
			// Example: an 800 by 600 viewport with margins left 60, top 40, right 20 and bottom 50
			// gives X 60, Y 40, width 720 and height 510.
			Rectangle rect = new Rectangle();
			rect.X = m_iMarginLeft;
			rect.Y = m_iMarginTop;
			// Without view info only the top-left corner is set, and width and height stay 0;
			// nothing clamps the result, so margins larger than the viewport give negative sizes.
			if(m_viewInfo != null)
			{
				rect.Height = m_viewInfo.m_iViewportHeight - m_iMarginTop - m_iMarginBottom;
				rect.Width = m_viewInfo.m_iViewportWidth - m_iMarginLeft - m_iMarginRight;
			}
			return rect;
		}
		#endregion
		#endregion

		#region METHODS:

		#region Dispose
		/// <summary>
		/// Disposes the object.
		/// </summary>
		[Description("Disposes the object.")]
		public override void Dispose()
		{
			// Base view resources are released first, before this view's own children.
			base.Dispose();

			if(m_fillGraph != null)
			{
				m_fillGraph.Dispose();
				m_fillGraph = null;
			}

			if(m_listBands != null)
			{
				foreach(Band band in m_listBands)
				{
					band.Dispose();
				}
				m_listBands.Clear();
			}

			// The remaining series are disposed here. Bands were handled above and their list
			// has been cleared.
			IList<SeriesBaseXY> seriesList = GetAll2DSeries();
			foreach(SeriesBaseXY series in seriesList)
			{
				series.Dispose();
			}

			// Axes are disposed after the series that refer to them, and their lists are emptied.
			if(m_listXAxes != null)
			{
				foreach(AxisX axisX in m_listXAxes)
				{
					axisX.Dispose();
				}
				m_listXAxes.Clear();
			}

			if(m_listYAxes != null)
			{
				foreach(AxisY axisY in m_listYAxes)
				{
					axisY.Dispose();
				}
				m_listYAxes.Clear();
			}

			if(m_listAnnotations != null)
			{
				foreach(AnnotationXY annotation in m_listAnnotations)
				{
					annotation.Dispose();
				}
			}

			// BeginInvoke queues the gesture handler removal on the view's dispatcher and returns
			// at once, so the removal runs later on the dispatcher thread, after Dispose has
			// returned.
			Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(ViewXY_RemoveGestureHandlers));

			if(m_zoomPanOptions != null)
			{
				m_zoomPanOptions.Dispose();
				m_zoomPanOptions = null;
			}

			if(m_map != null)
			{
				m_map.Dispose();
				m_map = null;
			}

			if(m_allocatedRectangles != null)
			{
            // For each non-null array of map items, every item is passed to the static
            // Map.RemoveMapItem.
            foreach (Maps.MapItem[] x in m_allocatedRectangles)
				{
					if (x != null)
					{
						foreach (Maps.MapItem r in x)
						{
							Maps.Map.RemoveMapItem(r);
						}
						m_allocatedRectangles = null;
					}
				}
			}

			if (m_bitmapForm != null) m_bitmapForm.Dispose();

			if (m_listPersistentSeriesRenderingLayers != null)
			{
				// Rendering layers are released through ReleaseResources rather than Dispose, and
				// the list is then emptied.
				foreach (PersistentSeriesRenderingLayerBase p in m_listPersistentSeriesRenderingLayers)
				{
					p.ReleaseResources();
				}
				m_listPersistentSeriesRenderingLayers.Clear();
			}

			if (m_legendBox != null) m_legendBox.Dispose();

        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Empties the given list in place; a null argument does nothing.
        /// </summary>
        private static void _HandleListChanging(IList value)
		{
			if(value != null)
			{
				value.Clear();
			}
		}

		/// <summary>
		/// Handles deserialization after series, components etc. have been deserialized.
		/// </summary>
		protected override void HandleDeserialization()
		{
			// Adds nothing to the base handling.
			base.HandleDeserialization();
		}
 		
		/// <summary>
		/// Child property has changed.
		/// </summary>
        [Description("Child property has changed.")]
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			#region AxisX
			// The type checks on source in this first chain exclude each other, while the later
			// blocks test relayer, source and flags on their own, so one call can run several
			// blocks.
			if(source is AxisX) 
			{
				// With flag bit 4 set, a Zoom action is taken off the left mouse button if it has
				// one, otherwise off the right; at most one button changes per call.
				if ((flags & 4u) == 4u)
				{
					if (m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom)
						m_zoomPanOptions.m_mouseButtonActionLeft = MouseButtonAction.None;
					else if (m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom)
						m_zoomPanOptions.m_mouseButtonActionRight = MouseButtonAction.None;

				}

				// With automatic margins, every X axis recomputes its measures, not only the
				// source axis.
				if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins)
				{
					foreach(AxisX axisX in m_listXAxes)
					{ axisX.AxisRenewMeasures(); }
				}
			}
			#endregion

			#region AxisY properties that affect axis layout
			else if(source is AxisY) 
			{
				if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins)
				{
					// Each Y axis renews its own measures and then the view's measures for that
					// axis.
					foreach(AxisY axisY in m_listYAxes)
					{ axisY.AxisRenewMeasures();
					  RenewAxisYMeasures(axisY);
					}
				}
			}
			#endregion

			#region AutoYFit
			else if(source is AutoYFit) 
			{
				// Bit 8 runs an immediate Y auto fit, but only while auto Y fit is enabled and
				// both view info and the Y axis list exist.
				if ((flags & 8u) == 8u)
				{
					if (m_zoomPanOptions.m_autoYFit.m_bEnabled && m_viewInfo != null && m_listYAxes != null)
					{
						// The view info's auto-fit lock counter is raised under its sync root
						// before the fit loop and lowered afterwards under the same lock;
						// lockTaken ensures the finally block releases the monitor only if Enter
						// acquired it.
						bool lockTaken = false;
						try
						{
							Monitor.Enter(m_viewInfo.m_syncRoot, ref lockTaken);
							m_viewInfo.m_iLockAxesAutoFit++;
						}
						finally
						{
							if (lockTaken) Monitor.Exit(m_viewInfo.m_syncRoot);
						}

						foreach (AxisY axis in m_listYAxes)
						{
							// An axis is fitted when all Y axes are targeted or when the axis
							// itself allows auto fit.
							if (m_zoomPanOptions.m_autoYFit.m_bTargetAllYAxes || axis.m_bAllowAutoYFit)
							{
								bool autofitted;
								axis.AutofitAxisY(false, m_zoomPanOptions.m_autoYFit.m_dMarginPercent, 0, out autofitted, m_zoomPanOptions.m_autoYFit.m_bThorough, m_zoomPanOptions.m_bIgnoreZerosInLogFit, false);
							}
						}

						bool lockTaken2 = false;
						try
						{
							Monitor.Enter(m_viewInfo.m_syncRoot, ref lockTaken2);
							m_viewInfo.m_iLockAxesAutoFit--;
						}
						finally
						{
							if (lockTaken2) Monitor.Exit(m_viewInfo.m_syncRoot);
						}
					}
				}
			}
			#endregion
			
			#region YAxisSegment
			else if(source is YAxisSegment)
			{
				// In segmented Y layout, a segment change re-adjusts the margins and remembers the
				// fixed inner rectangle; the fixed inner rectangle coordinate is cleared in either
				// layout.
				if(m_axisLayout != null && m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
				{
					m_viewInfo.m_viewXY.AdjustMarginsByLayout();
					m_viewInfo.m_viewXY.MapRememberGraphObjectFixedInnerRect();
				}

				m_viewInfo.m_fixedInnerRectCoordinate = null;
			}
			#endregion

			#region Legend update
			// Legend box update
			if((flags & 16u) == 16u)
			{
				// If legend box is in use, update it...
				if(m_legendBox != null && m_legendBox.m_bVisible)
				{
					// Bit 16 refreshes the legend entry of every series, but only while the legend
					// box exists and is visible.
					foreach(SeriesBaseXY series in GetAll2DSeries())
					{
						series.UpdateLegend();
					}
				}									
			}
			#endregion

			#region other objects
			if (relayer is SeriesBaseXY)
			{
				// Bit 64 refreshes only the legend entry of the forwarding series, under the same
				// visibility condition.
				if ((flags & 64u) == 64u)
				{
					if (m_legendBox != null && m_legendBox.m_bVisible)
					{
						(relayer as SeriesBaseXY).UpdateLegend();
					}
				}

				if (source is SeriesTitle)
				{
					SeriesTitle title = source as SeriesTitle;
					// A series title that is not auto placed is moved back to its default position
					// whenever it reports a change.
					if (!title.m_bAutoPlacement)
					{
						m_autoLabelLocator.MoveObjectToDefaultPosition(title);
					}
				}

                // Bit 32 re-measures the forwarding series according to its type; for a bar
                // series, UpdateBars re-lays out all bars rather than that one series.
                if ((flags & 32u) == 32u)
				{
					if (relayer is PointLineSeriesBase)
						(relayer as PointLineSeriesBase).RenewMeasures();
					else if (relayer is ConstantLine)
						(relayer as ConstantLine).RenewMeasures();
					else if (relayer is BarSeries)
						UpdateBars();
					else if (relayer is Band)
						(relayer as Band).RenewMeasures();
					else if (relayer is IntensitySeriesBase)
						(relayer as IntensitySeriesBase).RenewMeasures();
					else if (relayer is PolygonSeries)
						(relayer as PolygonSeries).RenewMeasures();
					else if (relayer is StockSeries)
						(relayer as StockSeries).RenewMeasures();
					else if (relayer is LineCollection)
						(relayer as LineCollection).RenewMeasures();

				}
			}
			else if (relayer is AxisY)
			{
				// For a Y axis relayer, bit 128 renews the view's measures for that axis, and bit
				// 131072 re-measures only the annotations bound to it.
				if ((flags & 128u) == 128u)
				{
					RenewAxisYMeasures((AxisY)relayer);
				}

				if ((flags & 131072u) == 131072u)
				{
					foreach (AnnotationXY ann in m_listAnnotations)
					{
						if (ann.m_axisY == relayer) ann.RenewMeasures();
					}
				}

				// With automatic margins, the margins are recomputed from the layout, the fixed
				// inner rectangle is remembered, and its stored coordinate is cleared.
				if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins)
				{
					AdjustMarginsByLayout();
					MapRememberGraphObjectFixedInnerRect();
					m_viewInfo.m_fixedInnerRectCoordinate = null;
				}
			}
			else if (relayer is AxisX)
			{
				// Do axisX changes on the "data range" measure..
				if ((flags & 128u) == 128u)
				{
					// Bits 128 and 262144 both renew the X axis range measures, passing false and
					// true respectively; both calls run when both bits are set.
					AxisXRenewMeasuresRange((AxisX)relayer, false);
				}

				if ((flags & 262144u) == 262144u)
				{
					AxisXRenewMeasuresRange((AxisX)relayer, true);
				}

				if ((flags & 131072u) == 131072u)
				{
					foreach (AnnotationXY ann in m_listAnnotations)
					{
						if (ann.m_axisX == relayer) ann.RenewMeasures();
					}
				}

				if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins)
				{
					AdjustMarginsByLayout();
					m_viewInfo.m_fixedInnerRectCoordinate = null;
				}
			}
			else if (relayer is BarViewOptions)
			{
				UpdateBars();
			}
			else if (relayer is LegendBoxBase)
			{
				UpdateLegendBoxesItems();
			}
			else if (relayer is AnnotationXY)
			{
				AnnotationXY ann = (AnnotationXY)relayer;
				// Bit 8192 re-measures the annotation through RenewAnnotationMeasures, passing the
				// parameter string; any other change re-measures it directly.
				if ((flags & 8192u) == 8192u)
				{
					RenewAnnotationMeasures(ann, param, this);
				}
				else
				{
					ann.RenewMeasures();
				}
			}
			#endregion

			#region AxisY and AxisX
			// These are reference comparisons: segment info is rebuilt only when the change is
			// reported by the Y axis list itself or by the layout's segment list.
			if (source == m_listYAxes || (m_axisLayout != null && source == m_axisLayout.m_listYAxisSegments))
			{
				UpdateGraphSegmentInfo();
			}
			#endregion

			#region Adjust margins by layout
			// An axis source either triggers a full margin re-layout under automatic margins or,
			// without them, re-measures only itself.
			if (source is AxisBase)
			{
				if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins)
				{
					AdjustMarginsByLayout();
					m_viewInfo.m_fixedInnerRectCoordinate = null;
				}
				else
				{
					(source as AxisBase).AxisRenewMeasures();
				}
			}
			else if (source is AxisLayout)
			{
				// An axis layout change always re-adjusts the margins, but remembers the fixed
				// inner rectangle only under automatic margins.
				AdjustMarginsByLayout();
				if (m_axisLayout.m_bAutoAdjustMargins)
					MapRememberGraphObjectFixedInnerRect();
				m_viewInfo.m_fixedInnerRectCoordinate = null;
			}
			#endregion

			#region m_fillGraph
			// A change forwarded by the graph fill sets the view info's hard-resize flag.
			if (relayer == m_fillGraph)
			{
				if (m_viewInfo != null)
				{
					m_viewInfo.m_bForceHardResize = true;
				}
			}
			#endregion

			#region Update m_autoLabelLocator
			// Title auto placement compares the visible series count with the one stored on the
			// last call. When the count has changed, the filter constraints are updated and the
			// list update requested by bit 65536 is dropped. Example: 3 visible before, 4 now, bit
			// set: constraints are updated and UpdateSeriesTitleAssignedLocations is not called.
			if (m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
			{
				int count = CountVisibleSeries();
				bool updateList = false;

				if ((flags & 65536u) == 65536u)
				{
					updateList = true;
				}

				if (source is SeriesTitle || m_iCountVisibleSeries != count)
				{
					if (m_iCountVisibleSeries != count)
					{
						m_autoLabelLocator.UpdateFilterConstraints();
						updateList = false;
					}

					//Include to series title assignment list
					SeriesTitle title = source as SeriesTitle;
					// A changed title is added to the auto-assignment list whether or not the
					// count changed.
					if (title != null)
					{
						m_autoLabelLocator.AddSeriesTitleToAutoAssignment(title);
					}
				}
				// Stored after the comparison, so the next call compares against this count.
				m_iCountVisibleSeries = count;

				//Update series title assignment list again if needed
				if (updateList)
				{
					m_autoLabelLocator.UpdateSeriesTitleAssignedLocations();
				}
			}
			#endregion

			// When the number of Y axis segments differs from the stored count, the segments are
			// laid out again once and the new count is stored.
			if (m_axisLayout != null && m_axisLayout.m_listYAxisSegments != null && m_iCountYAxisSegments != m_axisLayout.m_listYAxisSegments.Count)
			{
				m_iCountYAxisSegments = m_axisLayout.m_listYAxisSegments.Count;
				if (m_viewInfo != null)
				{
					m_viewInfo.ReLayoutAxisYSegments();
				}
			}

			// Bit 16384 also sets the hard-resize flag, independent of the blocks above.
			if ((flags & 16384u) == 16384u)
			{
				if (m_viewInfo != null)
					m_viewInfo.m_bForceHardResize = true;
			}

			// The base view receives this view as relayer, together with the original source,
			// flags and parameter.
			base.ChildPropertyChanged(this, source, flags, param);
		}

		/// <summary>
		/// Refreshes the cached segment info in m_segmentInfo; InternalResize refreshes it as well.
		/// </summary>
		internal void UpdateGraphSegmentInfo()
		{
			m_segmentInfo = GetGraphSegmentInfo();
		}
		
		/// <summary>
		/// Calculates the number of visible series in all 2D series types. 
		/// </summary>
		/// <returns>The number of visible series in this ViewXY.</returns>
		internal int CountVisibleSeries()
		{
			// Counts series whose visible flag is set across twelve series lists; line collections
			// are not among them. ChildPropertyChanged compares this count with
			// m_iCountVisibleSeries.
			int count = 0;
			foreach (PointLineSeriesBase series in m_listFreeformPointLineSeries)
			{
				if (series.m_bVisible) count++;
			}
			foreach (PointLineSeriesBase series in m_listPointLineSeries)
			{
				if (series.m_bVisible) count++;
			}
			foreach (PointLineSeriesBase series in m_listSampleDataSeries)
			{
				if (series.m_bVisible) count++;
			}
			foreach (ConstantLine series in m_listConstantLineSeries)
			{
				if (series.m_bVisible) count++;
			}
			foreach (BarSeries series in m_listBarSeries)
			{
				if (series.m_bVisible) count++;
			}
			foreach (Band series in m_listBands)
			{
				if (series.m_bVisible) count++;
			}
			foreach (StockSeries series in m_listStockStickSeries)
			{
				if (series.m_bVisible) count++;
			}
			foreach (HighLowSeriesBase series in m_listHighLowSeries)
			{
				if (series.m_bVisible) count++;
			}
			foreach (HighLowSeriesBase series in m_listAreaSeries)
			{
				if (series.m_bVisible) count++;
			}
			foreach (IntensitySeriesBase series in m_listIntensityGridSeries)
			{
				if (series.m_bVisible) count++;
			}
			foreach (IntensitySeriesBase series in m_listIntensityMeshSeries)
			{
				if (series.m_bVisible) count++;
			}
			foreach (PolygonSeries series in m_listPolygonSeries)
			{
				if (series.m_bVisible) count++;
			}
			return count;
		}
		
		/// <summary>
		/// Sets sub-node owners.
		/// </summary>
		/// <param name="ownerNode"></param>
		/// <returns></returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// The result is true when the base or any child reports a change, or when a member
			// count differs from the previous call; with |=, every child call still runs after
			// bRet has become true.
			bool bRet = base.SetSubNodeOwners(ownerNode);

			// The auto label locator is created here when it is missing, and creating it counts as
			// a change.
			if(m_autoLabelLocator == null)
			{
				CreateAutoLabelLocator();
				bRet = true;
			}

			if (m_barViewOptions != null)
			{
				bRet |= m_barViewOptions.SetSubNodeOwners(this);
			}

			if (m_zoomPanOptions != null)
			{
				bRet |= m_zoomPanOptions.SetSubNodeOwners(this);
			}

			if (m_legendBox != null)
			{
				bRet |= m_legendBox.SetSubNodeOwners(this);
			}

			if (m_listYAxes != null)
			{
				foreach (AxisY axis in m_listYAxes)
				{
					bRet |= axis.SetSubNodeOwners(this);
				}
			}

			if (m_listXAxes != null)
			{
				foreach (AxisX axis in m_listXAxes)
				{
					bRet |= axis.SetSubNodeOwners(this);
				}
			}

			// A change in the annotation count marks a change even if no annotation reports one
			// itself.
			if (m_iPreviousTicksCount != m_listAnnotations.Count)
			{
				bRet = true;
				m_iPreviousTicksCount = m_listAnnotations.Count;
			}
			foreach(AnnotationXY chartTick in m_listAnnotations)
			{
				bRet |= chartTick.SetSubNodeOwners(this);
			}

			if (m_autoLabelLocator != null)
			{
				bRet |= m_autoLabelLocator.SetSubNodeOwners(this);
			}
			
			//Update axis layout when axes change
            int yCount = m_listYAxes.Count;
			int xCount = m_listXAxes.Count;
			// If an axis was added or removed since the last call, margins, legend items and the
			// fixed inner rectangle are laid out again before the series below are bound, and the
			// counts are stored for the next comparison.
			if (yCount != m_iPreviousTimerRoundYAxisCount || xCount != m_iPreviousTimerRoundXAxisCount)
			{
				AdjustMarginsByLayout();
				UpdateLegendBoxesItems();
				MapRememberGraphObjectFixedInnerRect();
				m_iPreviousTimerRoundYAxisCount = yCount;
				m_iPreviousTimerRoundXAxisCount = xCount;
				bRet = true;
			}

			IList<SeriesBaseXY> allSeriesList = GetAll2DSeries();
			// Axes receive their owner above, before the series are handled. Assigning a series'
			// index to itself reruns the index setter when its axis reference is null, and a
			// series bound to an axis no longer in this view's list gets index -1.
			foreach(SeriesBaseXY series in allSeriesList)
			{
				bRet |= series.SetSubNodeOwners(this);
				if (series.m_axisY == null)
				{
					series.AssignYAxisIndex = series.AssignYAxisIndex;
				}
				else if (series.m_axisY != null && m_listYAxes.IndexOf(series.m_axisY) < 0)
				{
					series.AssignYAxisIndex = -1;
				}
				if (series.m_axisX == null)
				{
					series.AssignXAxisIndex = series.AssignXAxisIndex;
				}
				else if (series.m_axisX != null && m_listXAxes.IndexOf(series.m_axisX) < 0)
				{
					series.AssignXAxisIndex = -1;
				}
			}

            int seriesCount = allSeriesList.Count;
			// A change in the total series count updates the legend items (only while the legend
			// is visible) and the fixed inner rectangle, and stores the new count.
			if (seriesCount != m_countSeries2D)
			{
				if (m_legendBox != null && m_legendBox.m_bVisible)
					UpdateLegendBoxesItems();

				MapRememberGraphObjectFixedInnerRect();

				m_countSeries2D = seriesCount;
				bRet = true;
			}

            // Cursors and event markers follow the same pattern as annotations: compare the count
            // with the previous call, then set each member's owner.
            if (m_listCursors.Count != m_iPreviousTimerRoundCursorCount)
			{
				bRet = true;
				m_iPreviousTimerRoundCursorCount = m_listCursors.Count;
			}
			foreach (LineSeriesCursor cursor in m_listCursors)
			{
				bRet |= cursor.SetSubNodeOwners(this);
			}

            int eventMarkersCount = m_listChartEventMarkers.Count;
			if (m_iPreviousTimerRoundEventMarkerCount != eventMarkersCount)
			{
				bRet = true;
				m_iPreviousTimerRoundEventMarkerCount = eventMarkersCount;
			}
			foreach (EventMarkers.ChartEventMarker eventMarker in m_listChartEventMarkers)
			{
				bRet |= eventMarker.SetSubNodeOwners(this);
			}
			if (m_map != null)
			{
				bRet |= m_map.SetSubNodeOwners(this);
			}
			if (m_axisLayout != null)
			{
				bRet |= m_axisLayout.SetSubNodeOwners(this);
			}
			
			return bRet;
		}

        internal void InternalResize()
		{
			// The steps below run in a fixed order: each later step uses margins, measures or
			// segment info produced by the earlier ones.
			if (m_autoLabelLocator != null)
			{
				m_autoLabelLocator.UpdateFilterConstraints();
			}

			if(m_zoomPanOptions != null && m_zoomPanOptions.m_aspectRatio != null)
			{
				m_zoomPanOptions.m_aspectRatio.ReLayoutAxis();
			}

			// The bitmap form is disposed and cleared on every resize.
			if (m_bitmapForm != null) { m_bitmapForm.Dispose(); m_bitmapForm = null; }
			m_bResizing = true;
			m_segmentInfo = GetGraphSegmentInfo();
			// The margins rectangle is captured before AdjustMarginsByLayout changes the margins,
			// so it holds the margins in effect before this resize.
			m_rectMarginsForFixedInnerRect = GetMarginsRect();
			AdjustMarginsByLayout();
			// Axis measured sizes are reset to 0 after the margin adjustment and before bars,
			// legend items and axis segments are updated.
			ResetAxisMeasures();
			UpdateBars();
			UpdateLegendBoxesItems();
			MapRememberGraphObjectFixedInnerRect();
			UpdateAxisYSegments();
            UpdateAxisXSegments();
		}

		private void ResetAxisMeasures()
		{
			if (m_listYAxes != null)
			{
				for (int i = 0, count = m_listYAxes.Count; i < count; i++)
				{
					// Every axis has its measured size set to 0, so none keeps a size measured
					// before the current layout pass.
					m_listYAxes[i].m_fMeasuredSize = 0.0f;
				}
			}

			if (m_listXAxes != null)
			{
				for (int i = 0, count = m_listXAxes.Count; i < count; i++)
				{
					m_listXAxes[i].m_fMeasuredSize = 0.0f;
				}
			}
		}
		#endregion

	    #endregion
    }
}
