using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Arction.LightningChartUltimate.Maps;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Positioning;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Indicators;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.EventMarkers;
using Arction.LightningChartUltimate.Filling;
using Arction.LightningChartUltimate.Rendering2D;
using Arction.LightningChartUltimate.Utils;
using Arction.LightningChartUltimate.Caching2D;
using Arction.LightningChartUltimate.Rendering2D.GDIPlus;
using Arction.LightningChartUltimate.Runtime.Exceptions;
using Arction.LightningChartUltimate.SeriesLegend;

namespace Arction.LightningChartUltimate.Views.ViewXY
{
	public partial class ViewXY : ViewBase
	{
		
		#region Methods (public)
		
		#region Functional methods
		
		/// <summary>
		/// Gets rectangle describing chart margins.
		/// </summary>
		/// <returns>Rectangle describing chart area margins</returns>
		[Description( "Gets a rectangle defining the area inside margins." )]
		public Rectangle GetMarginsRect()
		{
			// Without an owning chart the width and height stay zero, so callers get a rectangle
			// that holds only the left and top margin offsets.
			Rectangle rect = new Rectangle();
			rect.X = m_iMarginLeft;
			rect.Y = m_iMarginTop;

			// The size is the chart size minus both opposite margins, e.g. a 800x600 chart with
			// margins 40/20/10/30 (left/right/top/bottom) gives 740x560. Nothing here clamps the
			// result, so margins wider than the chart give a negative size.
			if ( m_chart3D != null )
			{
				rect.Height = m_chart3D.m_iHeight - m_iMarginTop - m_iMarginBottom;
				rect.Width = m_chart3D.m_iWidth - m_iMarginLeft - m_iMarginRight;
			}

			return rect;
		}


		#endregion //Functional methods
		
		#region Event handling methods
		
		/// <summary>
		/// Disposes the XY view.
		/// </summary>
		[Description( "Disposes the object." )]
		public override void Dispose()
		{
			//Dispose base
			base.Dispose();

			#region Level: Conduit


			// The base is disposed first, then the view's own children. Each nullable member is
			// checked before use so that a second Dispose call, or a view that was never fully
			// built, does not fail.
			if ( m_fillGraph != null )
			{
				m_fillGraph.Dispose();
				m_fillGraph = null;
			} //if ( m_fillGraph != null )

			//Dispose bands
			if ( m_listBands != null )
			{
				foreach ( Band band in m_listBands )
					band.Dispose();
				m_listBands.Clear();
			}

			#region All_2D_Series

			// Series are not disposed here; only their cached reference data is dropped so that
			// nothing keeps pointing at axes that are disposed next.
			IList<SeriesBaseXY> all2dSeries = GetAll2DSeries();

			foreach ( SeriesBaseXY series in all2dSeries )
				series.InvalidateReferenceData();

			#endregion

			#region X_axes

			//Dispose X axes
			if ( m_listXAxes != null )
			{
				// Lists are cleared after their items are disposed so that a later pass over them
				// never reaches a disposed axis.
				foreach ( AxisX axisX in m_listXAxes )
					axisX.Dispose();
				m_listXAxes.Clear();
			}

			#endregion //X_axes

			#region Y_axes

			//Dispose Y axes
			if ( m_listYAxes != null )
			{
				foreach ( AxisY axisY in m_listYAxes )
					axisY.Dispose();
				m_listYAxes.Clear();
			}
			#endregion //Y_axes

			if ( m_zoomPanOptions != null )
			{
				m_zoomPanOptions.Dispose();
				m_zoomPanOptions = null;
			} //if ( m_zoomPanOptions != null)

			#region Remnants

			if( m_map != null )
			{
				m_map.Dispose();
				m_map = null;
			}

			if( m_mapItems3D != null )
			{
				foreach( MapItem[] mapItemSet in m_mapItems3D )
				{
					if( mapItemSet != null )
					{
						foreach( MapItem mapItem in mapItemSet )
							Map.DisposeMapItem( mapItem );
								
						m_mapItems3D = null;
					}
				}
			}

			if( m_bitmapForm != null )
				m_bitmapForm.Dispose();

			// Only the rendering resources are released and the list is emptied; the renderers
			// themselves are not disposed.
			if ( m_listSeries3dtoXYBitmapRenderers != null )
			{
				foreach ( PersistentSeriesRenderingLayerBase series in m_listSeries3dtoXYBitmapRenderers )
					series.DisposeRenderingResources();
				m_listSeries3dtoXYBitmapRenderers.Clear();
			}

			#endregion Remnants

			#region LegendBox

			if( m_legendBox != null )
				m_legendBox.Dispose();

			#endregion //LegendBox

			#endregion
		} 

		#region Clearing_of_IList

		/// <summary>
		/// Accepts null and does nothing for it.
		/// </summary>
		private static void ClearIList( IList list )
		{
			if ( list != null )
				list.Clear();
		}

		#endregion //Clearing_of_IList

		/// <summary>
		/// Handles deserialization.
		/// </summary>
		protected override void HandleDeserialization()
		{
			//Handle base deserialization
			base.HandleDeserialization();
		}

		/// <summary>
		/// ChildPropertyChanged.
		/// </summary>
		/// <param name="relayer"></param>
		/// <param name="source"></param>
		/// <param name="flags"></param>
		/// <param name="param"></param>
		[Description( "Child property has changed." )]
		public override void ChildPropertyChanged( object relayer, object source, uint flags, string param )
		{
			#region Node Flags

			#region Axis
			
			// A change of X scale type turns mouse zooming off: the left button is checked first,
			// and the right button is reset only when the left one was not set to zoom.
			if ( source is AxisX )
			{
				if ( ( flags & (uint) CHANGE_FLAG.X_SCALE_TYPE ) == (uint) CHANGE_FLAG.X_SCALE_TYPE )
				{
					if ( m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom )
						m_zoomPanOptions.m_mouseButtonActionLeft = MouseButtonAction.None;
					else if ( m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom )
						m_zoomPanOptions.m_mouseButtonActionRight = MouseButtonAction.None;
				}

				//Check axis layout
				if ( m_axisLayout != null )
				{
					//Check autoadjust
					if ( m_axisLayout.m_bAutoAdjustMargins )
					{
						// With automatic margins every X axis may need a different size, so all of
						// them, not only the source, drop their cached layout data.
						foreach ( AxisX axis in m_listXAxes )
							axis.InvalidateBenefits();
					}
				} //if ( m_axisLayout != null )
			}
			else if ( source is AxisY )
			{
				//Check axis layout
				if ( m_axisLayout != null )
				{
					//Check autoadjust
					if ( m_axisLayout.m_bAutoAdjustMargins )
					{
						// Y axes also drop their unit layout, because the label widths feed back
						// into the auto-adjusted margins.
						foreach ( AxisY axis in m_listYAxes )
						{
							axis.InvalidateBenefits();
							InvalidateYAxisUnits( axis );
						}
					}
				}
			}

			#endregion //Axis
			#region Zoom_and_scroll

			else if ( source is AutoYFit )
			{
				// Auto Y fit runs only when the relayout flag is set, fitting is enabled, and a
				// chart and Y axis list exist.
				if ( ( flags & (uint) CHANGE_FLAG.RELAYOUT_YAXU ) == (uint) CHANGE_FLAG.RELAYOUT_YAXU )
				{
					//Relayout Y axis units
					if ( m_zoomPanOptions.m_autoYFit.m_bEnabled && m_chart3D != null && m_listYAxes != null )
					{
						// The counter is raised under the chart lock before the ranges are
						// recalculated and lowered afterwards, so that XY rendering is held off
						// while the axes are in a half-updated state. The increment and decrement
						// must stay paired, or rendering stays blocked.
						lock ( m_chart3D.m_lock )
						{
							m_chart3D.m_PreventXYViewRendering++;
						}

						bool bAdjustmentsBeenFound = false;
						// An axis is fitted when fitting targets all Y axes or when that axis
						// allows it. The adjustment result of each call overwrites the previous
						// one and is not used afterwards.
						foreach ( AxisY axisY in m_listYAxes )
						{
							//set new min and max
							if ( m_zoomPanOptions.m_autoYFit.m_bTargetAllYAxes || axisY.m_bAllowAutoYFit )
								axisY.CalculateVisibleRange( false, m_zoomPanOptions.m_autoYFit.m_dMarginPercent, 0, out bAdjustmentsBeenFound, m_zoomPanOptions.m_autoYFit.m_bThorough, m_zoomPanOptions.m_bIgnoreZerosInLogFit, false, 0, 0 );
						}

						lock ( m_chart3D.m_lock )
						{
							m_chart3D.m_PreventXYViewRendering--;
						}
					}
				}
			}

			#endregion //Zoom_and_scroll
			#region Segments

			else if ( source is YAxisSegment )
			{
				// Segment info and the legend layout depend on Y axis segments only in the
				// segmented layout, but the constraint manager is dropped for any segment change.
				if ( m_axisLayout != null )
				{
					if ( m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented )
					{
						//Invalidate X and Y axis segment info
						m_chart3D.m_viewXY.InvalidateGraphSegmentInfo();
						m_chart3D.m_viewXY.InvalidateLegendBoxLayout();
					}
				}

				// Setting the constraint manager to null makes the chart rebuild it on its next
				// use.
				m_chart3D.m_ConstraintManager = null;

			} //else ( source is YAxisSegment )

			#endregion //Segments

			//Inside of LegendBox
			if ( ( flags & (uint) CHANGE_FLAG.INVALIDATE_LEGENDBOX_COLOR ) == (uint) CHANGE_FLAG.INVALIDATE_LEGENDBOX_COLOR )
			{
				// Legend colour styles are reset only while the legend is visible; a hidden legend
				// is left as it is.
				if ( m_legendBox != null && m_legendBox.m_bVisible )
				{
					//Reset styles for each series and for legendbox
					foreach ( SeriesBaseXY series in GetAll2DSeries() )
						series.InvalidateLegendBoxStyle();
				}

			} //if ( ( flags & (uint) CHANGE_FLAG.INVALIDATE_LEGENDBOX_COLOR ) == (uint) CHANGE_FLAG.INVALIDATE_LEGENDBOX_COLOR )

			#region RELAYER

			#region Series_related
			// The relayer is the direct child that forwarded the change, while the source is the
			// node where it started. Branches below test either one depending on which is
			// meaningful.
			if ( relayer is SeriesBaseXY )
			{
				if ( ( flags & (uint) CHANGE_FLAG.INVALIDATE_LEGENDBOX_STYLE ) == (uint) CHANGE_FLAG.INVALIDATE_LEGENDBOX_STYLE )
				{
					if ( m_legendBox != null && m_legendBox.m_bVisible )
						( (SeriesBaseXY) relayer ).InvalidateLegendBoxStyle();
				} //if ( ( flags & (uint) CHANGE_FLAG.INVALIDATE_LEGENDBOX_STYLE ) == (uint) CHANGE_FLAG.INVALIDATE_LEGENDBOX_STYLE )


				#region Title

				// A series title that is placed by hand is taken out of the auto label locator so
				// that the locator never moves it.
				if ( source is SeriesTitle )
				{
					SeriesTitle seriesTitle = source as SeriesTitle;
					if ( !seriesTitle.m_bAutoPlacement )
					{
						//If user has forced the other
						//Ignore other
						m_autoLabelLocator.DetachSingle_NotUsingAutoPlacement( seriesTitle );
					} //if ( !seriesTitle.m_bAutoPlacement )
				} //if ( source is SeriesTitle )

				#endregion //Title

				//Invalidate in necessary reference data
				if ( ( flags & (uint) CHANGE_FLAG.INVALIDATE_SERIES_REFERENCE_DATA ) == (uint) CHANGE_FLAG.INVALIDATE_SERIES_REFERENCE_DATA )
				{
					// Bar series share layout info across the whole view, so they invalidate the
					// view-level bar info instead of per-series data.
					if ( relayer is PointLineSeriesBase )
						( (PointLineSeriesBase) relayer ).InvalidateReferenceData();
					else if ( relayer is ConstantLine )
						( (ConstantLine) relayer ).InvalidateReferenceData();
					else if ( relayer is BarSeries )
						InvalidateBarSeriesInfo();
					else if ( relayer is Band )
						( (Band) relayer ).InvalidateReferenceData();
					else if ( relayer is IntensitySeriesBase )
						( (IntensitySeriesBase) relayer ).InvalidateReferenceData();
					else if ( relayer is PolygonSeries )
						( (PolygonSeries) relayer ).InvalidateReferenceData();
					else if ( relayer is StockSeries )
						( (StockSeries) relayer ).InvalidateReferenceData();
					else if ( relayer is LineCollection )
						( (LineCollection) relayer ).InvalidateReferenceData();

				}
			}
			#endregion //Series_related 
			#region Axis related

			else if ( relayer is AxisY )
			{
				// A Y axis reacts to the X-axis relayout flag by rebuilding its own Y axis units.
				if ( ( flags & (uint) CHANGE_FLAG.RELAYOUT_XAXU ) == (uint) CHANGE_FLAG.RELAYOUT_XAXU )
				{
					InvalidateYAxisUnits( relayer as AxisY );
				}

				if ( ( flags & (uint) CHANGE_FLAG.INVALIDATE_ANNOTATION_BACKGROUND ) == (uint) CHANGE_FLAG.INVALIDATE_ANNOTATION_BACKGROUND )
				{
					// Only annotations bound to this exact axis instance are refreshed.
					foreach ( AnnotationXY annotationXY in m_listAnnotations )
					{
						if ( annotationXY.m_AxisYRef == relayer )
							annotationXY.InvalidateReferenceData();
					}
				}

				//Check autoadjust
				if ( m_axisLayout != null )
				{
					if ( m_axisLayout.m_bAutoAdjustMargins )
					{
						// Compared with the X axis branch, a Y axis change also invalidates the
						// legend box layout, since Y axis widths can shift the legend.
						InvalidateGraphSegmentInfo();
						InvalidateLegendBoxLayout();
						m_chart3D.m_ConstraintManager = null;
					}
				}
			} //if ( relayer is AxisY )
			else if ( relayer is AxisX )
			{
				// Both flags may be set at once; the plain relayout runs first, then the date-time
				// relayout.
				if ( ( flags & (uint) CHANGE_FLAG.RELAYOUT_XAXU ) == (uint) CHANGE_FLAG.RELAYOUT_XAXU )
				{
					InvalidateXAxisUnits( (AxisX) relayer, false );
				}

				if ( ( flags & (uint) CHANGE_FLAG.RELAYOUT_DATETIME ) == (uint) CHANGE_FLAG.RELAYOUT_DATETIME )
				{
					InvalidateXAxisUnits( (AxisX) relayer, true );
				}

				if ( ( flags & (uint) CHANGE_FLAG.INVALIDATE_ANNOTATION_BACKGROUND ) == (uint) CHANGE_FLAG.INVALIDATE_ANNOTATION_BACKGROUND )
				{
					foreach ( AnnotationXY annotationXY in m_listAnnotations )
					{
						if ( annotationXY.m_AxisXRef == relayer )
							annotationXY.InvalidateReferenceData();
					}
				}

				//Check autoadjust
				if ( m_axisLayout != null )
				{
					if ( m_axisLayout.m_bAutoAdjustMargins )
					{
						InvalidateGraphSegmentInfo();
						m_chart3D.m_ConstraintManager = null;
					}
				}
			} //else if ( relayer is AxisX )

			#endregion //Axis_related

			else if ( relayer is BarViewOptions )
			{
				//relayer == BarViewOptions
				InvalidateBarSeriesInfo();
			}
			else if ( relayer is LegendBoxBase )
			{
				//Set the new sites for the all series
				SaveLegendLayout();
			}

			else if ( relayer is AnnotationXY )
			{
				// Pointee changes go through a separate routing path; every other annotation
				// change only drops the annotation's reference data.
				AnnotationXY annotationXY = (AnnotationXY) relayer;
				if ( ( flags & (uint) CHANGE_FLAG.INVALIDATE_ANNOTATION_POINTEE ) == (uint) CHANGE_FLAG.INVALIDATE_ANNOTATION_POINTEE )
					RouteOnerousPointeePropertyChange( annotationXY, param, this );
				else
					annotationXY.InvalidateReferenceData();
			}

			#region Y_and_X_segments_have_changed

			// Compared by reference: only a replacement or change of the Y axis list itself, or of
			// the layout's segment list, rebuilds segment info at once instead of invalidating it.
			if ( source == m_listYAxes || ( m_axisLayout != null && source == m_axisLayout.m_listYAxisSegments ) )
				UpdateGraphSegmentInfo();

			#endregion

			#endregion //RELAYER

			//Update margins
			if ( source is AxisBase )
			{
				//Check axis layout
				if ( m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins )
				{
					InvalidateGraphSegmentInfo();
					m_chart3D.m_ConstraintManager = null;
				}
				else
				{
					( (AxisBase) source ).InvalidateBenefits();
				}
			}
			else if ( source is AxisLayout )
			{
				// This branch dereferences the axis layout without a null check, relying on the
				// source being that layout.
				InvalidateGraphSegmentInfo();

				//Check axis layout
				if ( m_axisLayout.m_bAutoAdjustMargins )
				{
					InvalidateLegendBoxLayout();
				}

				m_chart3D.m_ConstraintManager = null;
			}

			#region Invalidate BitmapForm

			// A change in the graph background fill needs the cached background redrawn, not only
			// the plot.
			if ( relayer == m_fillGraph )
			{
				if ( m_chart3D != null )
				{
					m_chart3D.m_bRedrawBackground = true;
				}
			} //if ( relayer == m_fillGraph )

			#endregion //Invalidate BitmapForm

			#endregion //Node Flags

			#region AutoLabelLocator

			#region Synchronize Series Count

			// The visible series count is compared with the value from the previous call, so it
			// must be stored on every call below even when nothing changed.
			if ( m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement )
			{
				//Synchronize series count
				int iCountVisibleSeries_New = GetVisibleSeriesCount();


				// A show request asks for a full rebuild of label points. A change in the visible
				// count invalidates the whole locator instead, which cancels that rebuild.
				bool bRebuildLocator = false;
				if ( ( flags & (uint) CHANGE_FLAG.SYNCHRONIZE_SERIES_COUNT_SHOW ) == (uint) CHANGE_FLAG.SYNCHRONIZE_SERIES_COUNT_SHOW )
				{
					bRebuildLocator = true;
				}

				//Check if difference
				if ( source is SeriesTitle || m_iCountVisibleSeries != iCountVisibleSeries_New )
				{
					//Check if recount needed
					if ( m_iCountVisibleSeries != iCountVisibleSeries_New )
					{
						//Visible series count changed, invalidate locator
						m_autoLabelLocator.InvalidateLocator();
						bRebuildLocator = false;
					}

					//Series title or visible series has changed
					//Source is SeriesTitle?
					SeriesTitle seriesTitle = source as SeriesTitle;
					// A series title source is re-attached for auto placement after any
					// invalidation, so it gets a fresh slot.
					if ( seriesTitle != null )
						m_autoLabelLocator.AttachSingle_UsingAutoPlacement( seriesTitle );

				} //if ( source is SeriesTitle || m_iCountVisibleSeries != iCountVisibleSeries_New )

				// Stored after the comparison above so that the next call sees this call's count.
				m_iCountVisibleSeries = iCountVisibleSeries_New;

				//Check if full locator rebuild
				if ( bRebuildLocator )
				{
					m_autoLabelLocator.RebuildLabelPoints();
				} //if ( bRebuildLocator )
			}

			#endregion //Synchronize Series Count

			#endregion //AutoLabelLocator


			#region Y axis segments in BitmapForm

			// A change in the number of Y axis segments invalidates the cached bitmap form,
			// because its layout depends on the segment count. The stored count is updated first
			// so the bitmap is invalidated once per change.
			if ( m_axisLayout != null )
			{
				if ( m_axisLayout.m_listYAxisSegments != null )
				{
					if ( m_iYAxisSegmentCount != m_axisLayout.m_listYAxisSegments.Count )
					{
						m_iYAxisSegmentCount = m_axisLayout.m_listYAxisSegments.Count;

						if ( m_chart3D != null )
						{
							m_chart3D.InvalidateBitmapForm();
						}

					} //if ( m_iYAxisSegmentCount != m_axisLayout.m_listYAxisSegments.Count )

				} //if ( m_axisLayout.m_listYAxisSegments != null )

			} //if ( m_axisLayout != null )

			#endregion //Y axis segments in BitmapForm

			// This bitmap flag is handled last, after every other invalidation.
			if ( ( flags & (uint) CHANGE_FLAG.INVALIDATE_BITMAP ) == (uint) CHANGE_FLAG.INVALIDATE_BITMAP )
			{
				//Invalidate bitmap
				if ( m_chart3D != null )
				{
					m_chart3D.m_bRedrawBackground = true;
				}
			}

			//Inherited method execution
			base.ChildPropertyChanged( this, source, flags, param );
		} //public override void ChildPropertyChanged( object relayer, object source, uint flags, string param )


		/// <summary>
		/// Method to update graph segment info.
		/// </summary>
		internal void UpdateGraphSegmentInfo()
		{
			// Replaces the cached list at once, unlike InvalidateGraphSegmentInfo which only marks
			// it.
			m_listGraphSegmentInfo = GetGraphSegmentInfo();
		}

		/// <summary>
		/// Counts the visible series over every 2D series list below; each list must be non-null.
		/// The result feeds the auto label locator's change detection.
		/// </summary>
		internal int GetVisibleSeriesCount()
		{
			int count = 0;

			foreach ( PointLineSeriesBase series in m_listFreeformPointLineSeries )
			{
				if ( series.m_bVisible )
					count++;
			}

			foreach ( PointLineSeriesBase series in m_listPointLineSeries )
			{
				if ( series.m_bVisible )
					count++;
			}

			foreach ( PointLineSeriesBase series in m_listSampleDataSeries )
			{
				if ( series.m_bVisible )
					count++;
			}

			foreach ( ConstantLine series in m_listConstantLineSeries )
			{
				if ( series.m_bVisible )
					count++;
			}

			foreach ( BarSeries series in m_listBarSeries )
			{
				if ( series.m_bVisible )
					count++;
			}

			foreach ( Band series in m_listBands )
			{
				if ( series.m_bVisible )
					count++;
			}

			foreach ( StockSeries series in m_listStockStickSeries )
			{
				if ( series.m_bVisible )
					count++;
			}

			foreach ( HighLowSeriesBase series in m_listHighLowSeries )
			{
				if ( series.m_bVisible )
					count++;
			}

			foreach ( HighLowSeriesBase series in m_listAreaSeries )
			{
				if ( series.m_bVisible )
					count++;
			}

			foreach ( IntensitySeriesBase series in m_listIntensityGridSeries )
			{
				if ( series.m_bVisible )
					count++;
			}

			foreach ( IntensitySeriesBase series in m_listIntensityMeshSeries )
			{
				if ( series.m_bVisible )
					count++;
			}

			foreach ( PolygonSeries series in m_listPolygonSeries )
			{
				if ( series.m_bVisible )
					count++;
			}

			return count;
		} //internal int GetVisibleSeriesCount()

		/// <summary>
		/// SetSubNodeOwners.
		/// 
		/// Also synchronizes series list counts.
		/// </summary>
		/// <param name="ownerNode"></param>
		public override bool SetSubNodeOwners( IChartNode ownerNode )
		{
			// Returns true when anything differs from the previous call, so callers can tell that
			// a relayout is needed. Each child result is OR-ed in so that one unchanged child
			// never hides a change from another.
			bool bChanged = base.SetSubNodeOwners( ownerNode );

			//Check autolabellocator
			if ( m_autoLabelLocator == null )
			{
				// A missing locator is created with defaults, and its owner is set further below.
				SetDefaultAutoLabelLocator();
				bChanged = true;
			} //if ( m_autoLabelLocator == null )

			//barviewoptions
			if ( m_barViewOptions != null )
			{
				bChanged |= m_barViewOptions.SetSubNodeOwners( this );
			} //if ( m_barViewOptions != null )

			//m_zoompanoptions
			if ( m_zoomPanOptions != null )
			{
				bChanged |= m_zoomPanOptions.SetSubNodeOwners( this );
			} //if ( m_zoomPanOptions != null )

			//legendbox
			if ( m_legendBox != null )
			{
				bChanged |= m_legendBox.SetSubNodeOwners( this );
			} //if ( m_legendBox != null )

			//m_listyaxes
			if ( m_listYAxes != null )
			{
				foreach ( AxisY axisY in m_listYAxes )
				{
					bChanged |= axisY.SetSubNodeOwners( this );
				}
			} //if ( m_listYAxes!=null )

			//m_listxaxes
			if ( m_listXAxes != null )
			{
				foreach ( AxisX axisX in m_listXAxes )
				{
					bChanged |= axisX.SetSubNodeOwners( this );
				}
			} //if ( m_listXAxes!=null )

			//m_listAnnotations
			if ( m_iAnnotationCount != m_listAnnotations.Count )
			{
				bChanged = true;
				m_iAnnotationCount = m_listAnnotations.Count;
			}
			foreach ( AnnotationXY annotation in m_listAnnotations )
			{
				bChanged |= annotation.SetSubNodeOwners( this );
			}

			//Check autolabellocator
			if ( m_autoLabelLocator != null )
				bChanged |= m_autoLabelLocator.SetSubNodeOwners( this );


			//Check segment count has changed (to update axis layout segments)
			//Y axis
			int iCountY = m_listYAxes.Count;
			int iCountX = m_listXAxes.Count;

			//Has changed?
			if ( iCountY != m_iPreviousTimerRoundYAxisCount || iCountX != m_iPreviousTimerRoundXAxisCount )
			{
				//Initialize segments
				InvalidateGraphSegmentInfo();
				SaveLegendLayout();
				InvalidateLegendBoxLayout();

				m_iPreviousTimerRoundYAxisCount = iCountY;
				m_iPreviousTimerRoundXAxisCount = iCountX;
				
				bChanged = true;
			}


			//SeriesBase
			IList<SeriesBaseXY> list2dSeries = GetAll2DSeries();
			// After owners are set, each series' axis reference is checked against the current
			// lists.
			foreach ( SeriesBaseXY seriesBase in list2dSeries )
			{
				bChanged |= seriesBase.SetSubNodeOwners( this );

				//Check if Y axis has been destroyed
				if ( seriesBase.m_AxisYRef == null )
					seriesBase.AssignYAxisIndex = seriesBase.AssignYAxisIndex;
				else if ( seriesBase.m_AxisYRef != null && m_listYAxes.IndexOf( seriesBase.m_AxisYRef ) < 0 )
					seriesBase.AssignYAxisIndex = -1;

				//Check if X axis has been destroyed
				if ( seriesBase.m_AxisXRef == null )
					seriesBase.AssignXAxisIndex = seriesBase.AssignXAxisIndex;
				else if ( seriesBase.m_AxisXRef != null && m_listXAxes.IndexOf( seriesBase.m_AxisXRef ) < 0 )
					seriesBase.AssignXAxisIndex = -1;
			}

			//m_listseriesbasexy
			int iCountSeries = list2dSeries.Count;
			// A change in the total series count saves the legend layout only when the legend is
			// visible, but always invalidates it.
			if ( iCountSeries != m_iSeriesCount )
			{
				if ( m_legendBox != null && m_legendBox.m_bVisible )
					SaveLegendLayout();

				InvalidateLegendBoxLayout();

				m_iSeriesCount = iCountSeries;
				bChanged = true;
			}


			//LineSeriesCursors
			if ( m_iCursorCount != m_listCursors.Count )
			{
				bChanged = true;
				m_iCursorCount = m_listCursors.Count;
			}

			foreach ( LineSeriesCursor cursor in m_listCursors )
				bChanged |= cursor.SetSubNodeOwners( this );


			//m_listeventmarker
			int iMarkerCount = m_listChartEventMarkers.Count;
			if ( m_iEventMarkerCount != iMarkerCount )
			{
				bChanged = true;
				m_iEventMarkerCount = iMarkerCount;
			}


			//m_listeventmarkers
			foreach ( ChartEventMarker marker in m_listChartEventMarkers )
				bChanged |= marker.SetSubNodeOwners( this );

			//Map
			if ( m_map != null )
				bChanged |= m_map.SetSubNodeOwners( this );

			//AxisLayout
			if ( m_axisLayout != null )
				bChanged |= m_axisLayout.SetSubNodeOwners( this );

			return bChanged;
		} //public override bool SetSubNodeOwners( IChartNode ownerNode )

		/// <summary>
		/// OnResized.
		/// </summary>
		internal void OnResized2()
		{
			//Invalidate locator
			if ( m_autoLabelLocator != null )
				m_autoLabelLocator.InvalidateLocator();
			// After a resize the aspect ratio and label locations no longer fit the new size. The
			// cached bitmap form is disposed and set to null so that it is rebuilt at the new
			// size.
			if ( m_zoomPanOptions != null && m_zoomPanOptions.m_aspectRatio != null )
				m_zoomPanOptions.m_aspectRatio.InvalidateAspectRatio();
			if( m_bitmapForm != null )
			{
				m_bitmapForm.Dispose();
				m_bitmapForm = null;
			}

			// The flag is set before the segment info is queried, as the inline note says, to
			// avoid a deadlock during that call.
			m_bResizing = true;	//Otherwise deadlocks

			// Segment info is fetched before the margins rectangle is recomputed and is then
			// invalidated again below, so the next use recomputes it with the new rectangle.
			m_listGraphSegmentInfo = GetGraphSegmentInfo();

			//Invalidate new Rectangle
			m_rectMargins = GetMarginsRect();

			InvalidateGraphSegmentInfo();
			// Cached axis sizes are zeroed so that the next layout measures them again at the new
			// size.
			ResetAxisCachedSizes();
			InvalidateBarSeriesInfo();

			SaveLegendLayout();
			InvalidateLegendBoxLayout();
			// The layout is refreshed after the legend layout is saved and invalidated, and X axis
			// units are rebuilt last, on the refreshed layout.
			RefreshLayout();
			InvalidateXAxisUnits();
		}

		/// <summary>
		/// Resets the cached sizes of all axes.
		/// </summary>
		private void ResetAxisCachedSizes()
		{
			// A cached size of zero marks the axis as not yet measured.
			if ( m_listYAxes != null )
			{
				int iCountY = m_listYAxes.Count;
				for ( int i = 0; i < iCountY; i++ )
					m_listYAxes[ i ].m_fCachedSize = 0f;
			}

			if ( m_listXAxes != null )
			{
				int iCountX = m_listXAxes.Count;
				for ( int i = 0; i < iCountX; i++ )
					m_listXAxes[ i ].m_fCachedSize = 0f;
			}
		}

		/// <summary>
		/// OnResized.
		/// </summary>
		private void OnResized()
		{
			if ( m_chart3D != null )
			{
				// Sizes of one pixel or less, e.g. a minimized control, leave the margins as they
				// are.
				if ( 1 < m_chart3D.m_iWidth && 1 < m_chart3D.m_iHeight )
				{
					// When margins would leave less than 10 px of graph, they are shrunk in their
					// old ratio to leave about 10 px. Example: width 50 with margins 40/20 gives
					// ratio 0.667, so left = (int)(0.667*40) = 26 and right = (int)(0.333*40) =
					// 13. Truncation can leave a pixel or so more than 10.
					if ( m_chart3D.m_iWidth - m_iMarginLeft - m_iMarginRight < 10 )
					{
						//Change
						//Maintain proportions
						float fLeftProportion = (float) m_iMarginLeft / ( m_iMarginLeft + m_iMarginRight );
						m_iMarginLeft = (int) ( fLeftProportion * ( m_chart3D.m_iWidth - 10 ) );
						m_iMarginRight = (int) ( ( 1f - fLeftProportion ) * ( m_chart3D.m_iWidth - 10 ) );
					}

					// The vertical margins use the same rule with the chart height.
					if ( m_chart3D.m_iHeight - m_iMarginTop - m_iMarginBottom < 10 )
					{
						//Change
						float fTopProportion = (float) m_iMarginTop / ( m_iMarginTop + m_iMarginBottom );

						m_iMarginTop = (int) ( fTopProportion * ( m_chart3D.m_iHeight - 10 ) );
						m_iMarginBottom = (int) ( ( 1f - fTopProportion ) * ( m_chart3D.m_iHeight - 10 ) );
					}
				}
			}

		}

		/// <summary>
		/// InvalidateConstraintEntries.
		/// </summary>
		internal void InvalidateConstraintEntries()
		{
			// Fresh lists are created rather than cleared, so any previous holder of the old lists
			// keeps its content.
			m_constraintGraphLimits = new List<Constraint>();
			m_constraintGraphSegmentX = new List<Constraint>();
			m_constraintGraphSegmentY = new List<Constraint>();
			m_constraintOffsetX = new List<Constraint>();
			m_constraintOffsetY = new List<Constraint>();
		} //internal void InvalidateConstraintEntries()

		/// <summary>
		/// CancelRectangleZooming.
		/// </summary>
		public void CancelRectangleZooming()
		{
			// This acts only while a rectangle zoom is in progress; at any other time it does
			// nothing.
			if ( m_eLastMouseState == LastStateMouse.RectZooming )
			{
				// Cancel the whole process,
				// so the creation of the rectangle is cancelled also
				m_bSelectionRectangleCanceled = true;
				// Both end points are cleared and the cancel flag is set, so that the mouse-up
				// after a cancel does not apply a zoom.
				m_clientPoint_Rectangle_Start = null;
				m_clientPoint_Rectangle_End = null;

				//Disable current mouse state
				m_eLastMouseState = LastStateMouse.None;

				//Invalidate the plot
				ChildPropertyChanged( this, this, 0, "" );
			}
		} //public void CancelRectangleZooming()

		/// <summary>
		/// ToString.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			//Provides a string representation of the View
			return "ViewXY";
		}

		#region Support methods 

		//Yaxis & xaxis [assign index handling
		private bool HandleAssignIndex<T>( IList<T> axes, SeriesBaseXY series, ref T axis, ref int i32AssignAxisIndex ) where T : AxisXYBase
		{
			// Returns false only for a null list or series; every other path resolves an axis. The
			// list must not be empty on the fallback path, since the clamped index would then be
			// -1.
			if ( axes == null || series == null )
				return false;

			int iCount = axes.Count;

			// An unbound series with an index in range is bound by index.
			if ( axis == null && 0 <= i32AssignAxisIndex && i32AssignAxisIndex < iCount )
			{
				//Assign by index

				axis = axes[ i32AssignAxisIndex ];

				return true;
			}

			// The fallback index is the stored index. It is taken before the stored
			// index is overwritten below.
			int i32AssignAxisIndexPrevious = i32AssignAxisIndex;
			if ( axis != null )
			{
				//Axis is there, try assign axis via it's index, it must also match with index in backup

				if ( 0 <= i32AssignAxisIndex )	//If it is not -1
				{
					//Assign index from actual axis present in the list

					i32AssignAxisIndex = axes.IndexOf( axis );

					if ( 0 <= i32AssignAxisIndex )
						return true;	//Ok, found, so match is 1:1 with assigned axis and actual index in the list

					//Incorrectly in the list... continue.
				}
				else
					return true;	//Axis specified elsewhere, exclusively
			}

			//Since something is wrong with axis, it must be resolved using the backup index

			//May not get minus here
			if ( i32AssignAxisIndexPrevious < 0 )
				i32AssignAxisIndexPrevious = 0;
			else if ( iCount <= i32AssignAxisIndexPrevious )
				i32AssignAxisIndexPrevious = iCount - 1;
			i32AssignAxisIndex = i32AssignAxisIndexPrevious;
			axis = axes[ i32AssignAxisIndexPrevious ];

			return true;
		} //private bool HandleAssignIndex<T>( IList<T> axes, SeriesBaseXY series, ref T axis, ref int i32AssignAxisIndex ) where T : AxisXYBase

		/// <summary>
		/// HandleAssignXAxisIndex.
		/// </summary>
		/// <param name="series"></param>
		internal bool HandleAssignXAxisIndex( SeriesBaseXY series )
		{
			// The fields are passed by ref so that the shared helper can update the series' axis
			// reference and index in place.
			return HandleAssignIndex<AxisX>( m_listXAxes, series, ref series.m_AxisXRef, ref series.m_iAssignXAxisIndex );
		} //internal bool HandleAssignXAxisIndex( SeriesBaseXY series )

		/// <summary>
		/// HandleAssignYAxisIndex.
		/// </summary>
		/// <param name="series"></param>
		internal bool HandleAssignYAxisIndex( SeriesBaseXY series )
		{
			return HandleAssignIndex<AxisY>( m_listYAxes, series, ref series.m_AxisYRef, ref series.m_iAssignYAxisIndex );
		} //internal bool HandleAssignYAxisIndex( SeriesBaseXY series )

		/// <summary>
		/// HandleAxisYSegments.
		/// </summary>
		/// <returns></returns>
		internal int HandleAxisYSegments()
		{
			//Re-search, update indices, full database

			int iYAxisCount = m_listYAxes.Count;

			// Returns -1 when there are no Y axes or no segments.
			if ( iYAxisCount <= 0 )
				return -1;

			IList<YAxisSegment> listYAxisSegments = m_axisLayout.m_listYAxisSegments;
			int iSegmentCount = listYAxisSegments.Count;

			if ( iSegmentCount <= 0 )
				return -1;

			int index = -1;

			// Each axis is re-synced to its segment, first by reference and then by stored index.
			// The returned value is the last axis whose reference was no longer in the segment
			// list, or -1 if none.
			for ( int i = 0; i < iYAxisCount; i++ )
			{
				AxisY axisY = m_listYAxes[ i ];

				if ( axisY != null )
				{

					// When the reference is not found the index becomes -1, so the index fallback
					// below cannot apply to that axis in the same pass.
					if ( axisY.m_YAxisSegmentRef != null )
					{
						//First search index from list, if found, nothing is wrong, OK

						axisY.m_iSegmentIndex = listYAxisSegments.IndexOf( axisY.m_YAxisSegmentRef );

						if ( 0 <= axisY.m_iSegmentIndex )
							continue;

						//Something is off, need re-search

						axisY.m_YAxisSegmentRef = null;
						index = i;
					}

					//Reset assign info here, if needed
					if ( 0 <= axisY.m_iSegmentIndex && axisY.m_iSegmentIndex < iSegmentCount )
					{
						//Assign index is properly set, just assign that

						axisY.m_YAxisSegmentRef = listYAxisSegments[ axisY.m_iSegmentIndex ];
					}
				}
			}

			return index;
		} //internal int HandleAxisYSegments()

		#endregion //Support methods 
		
		#endregion //Functional methods
		
		#region Properties
		
		#region Non-public
		#endregion //Non-public
		#region Public
		
		/// <summary>
		/// Get / Set. Specifies the margins between control's edges and for example graph area borders.
		/// AxisLayout.AutoAdjustMargins must be disabled this to apply.
		/// </summary>
		[Category( "Chart" )]
		[Description( "Margins between control's edges and for example graph area borders. AxisLayout.AutoAdjustMargins must be disabled this to apply." )]
		public Padding Margins
		{
			get
			{
				return m_margins;
			}
			set
			{
				//Store in padding structure
				m_margins = value;

				//Store in variables
				m_iMarginLeft = value.Left;
				// Negative margins are clamped to zero, and the Padding is rebuilt so that the
				// getter returns the clamped values.
				m_iMarginRight = value.Right;
				m_iMarginTop = value.Top;
				m_iMarginBottom = value.Bottom;

				if ( m_iMarginLeft < 0 )
					m_iMarginLeft = 0;
				if ( m_iMarginRight < 0 )
					m_iMarginRight = 0;
				if ( m_iMarginTop < 0 )
					m_iMarginTop = 0;
				if ( m_iMarginBottom < 0 )
					m_iMarginBottom = 0;

				//Update structure (to make sure members were set within sane bounds )
				m_margins = new Padding( m_iMarginLeft, m_iMarginTop, m_iMarginRight, m_iMarginBottom );

				//Invalidate Margins Rectangle
				m_rectMargins = GetMarginsRect();
				InvalidateGraphSegmentInfo();

				if ( m_chart3D != null )
				{
					// The control's minimum size is raised to the sum of the margins, so the
					// control cannot shrink below them.
					m_chart3D.InvalidateChartLayout();

					//Check that control's size is not smaller than asked margins
					m_chart3D.MinimumSize = new Size( m_iMarginLeft + m_iMarginRight, m_iMarginTop + m_iMarginBottom );
				}

				InvalidateLegendBoxLayout();
				// Segment info is rebuilt at once after being invalidated, so later reads in this
				// call see the new margins.
				m_listGraphSegmentInfo = GetGraphSegmentInfo();

				//Invalidate plot area
				ChildPropertyChanged( this, this, (uint) CHANGE_FLAG.REDRAW_AXIS, "" );
			}
		}


		/// <summary>
		/// Get / Set. Specifies the graph background fill per ViewXY basis.
		/// </summary>
		[Category( "Chart" )]
		[Description( "Graph background" )]
		public Fill GraphBackground
		{
			get
			{
				return m_fillGraph;
			}
			set
			{
				AssignGraphBackgroundFill( value );
				ChildPropertyChanged( this, this, 0, "" );
			}
		}


		/// <summary>
		/// Get / Set. Specifies the colour used to render graph border (axis box).
		/// </summary>
		[Description( "Graph border color." )]
		[Category( "Chart" )]
		public Color GraphBorderColor
		{
			get
			{
				return m_colorGraphBorder;
			}
			set
			{
				m_colorGraphBorder = value;
				ChildPropertyChanged( this, this, 0, "" );
			}
		}

		/// <summary>
		/// Get / Set whether or not the graph borders are rendered over series, or the other way around.
		/// 
		/// The default value is true.
		/// </summary>
		[Description( "Render graph borders over series" )]
		[Category( "Chart" )]
		[DefaultValue( true )]
		public bool GraphBordersOverSeries
		{
			get
			{
				return m_bGraphBordersOverSeries;
			}
			set
			{
				m_bGraphBordersOverSeries = value;
				ChildPropertyChanged( this, this, 0, "" );
			}
		}


		/// <summary>
		/// Get / Set. Determines the behaviour of Bar view and options for different aspects of it.
		/// </summary>
		[Description( "Bar view options" )]
		[Category( "Chart" )]
		public BarViewOptions BarViewOptions
		{
			get
			{
				return m_barViewOptions;
			}
			set
			{
				AssignBarViewOptions( value );
			}
		}

		/// <summary>
		/// Get / Set. Parameters of automatic and manual zooming.
		/// </summary>
		[Category( "Chart" )]
		[Description( "Zoom, pan and auto-fit options" )]
		public ZoomPanOptions ZoomPanOptions
		{
			get
			{
				return m_zoomPanOptions;
			}
			set
			{
				AssignZoomPanOptions( value );
			}
		}

		/// <summary>
		/// Get / Set. List of Y axes.
		/// </summary>
		[Description( "List of Y Axes" )]
		[Category( "Chart" )]
		public List<AxisY> YAxes
		{
			get
			{
				return m_listYAxes;
			}
			set
			{
				// An empty or null Y axis list tears down segmentation instead of rebuilding it.
				// A null list is replaced with an empty one.
				m_listYAxes = value;

				//Check value and whether or not has elements
				if ( m_listYAxes != null && 0 < m_listYAxes.Count )
				{
					//Y axes
					foreach ( AxisY axisY in m_listYAxes )
					{
						axisY.SetSubNodeOwners( this );
					}

					InvalidateGraphSegmentInfo();
				}
				else
				{
					DestroySegmentation();
					if ( m_listYAxes == null )
						m_listYAxes = new List<AxisY>();
				}

				ChildPropertyChanged( this, this, 0, "" );
			}
		}


		/// <summary>
		/// Get / Set. List of X axes.
		/// </summary>
		[Category( "Chart" )]
		[Description( "List of X Axes" )]
		public List<AxisX> XAxes
		{
			get
			{
				return m_listXAxes;
			}
			set
			{
				// Same rule as for Y axes, but only X axis segmentation is destroyed.
				m_listXAxes = value;

				//Check value and whether or not has elements
				if ( m_listXAxes != null && 0 < m_listXAxes.Count )
				{
					//X axes
					foreach ( AxisX axisX in m_listXAxes )
					{
						axisX.SetSubNodeOwners( this );
					}

					InvalidateGraphSegmentInfo();
				}
				else
				{
					DestroyXAxisSegmentation();
				}

				ChildPropertyChanged( this, this, 0, "" );
			}
		}

		/// <summary>
		/// Get / Set. List of annotations.
		/// </summary>
		[Description( "List annotations" )]
		[Category( "Chart" )]
		public List<AnnotationXY> Annotations
		{
			get
			{
				return m_listAnnotations;
			}
			set
			{
				//Assign
				m_listAnnotations = value;

				//Check value and whether or not has elements
				if ( m_listAnnotations != null )
				{
					//Set subnodeowners
					foreach ( AnnotationXY annotationXY in m_listAnnotations )
					{
						annotationXY.SetSubNodeOwners( this );
					}
				}
				else
				{
					// A null annotation list is replaced with an empty one, so other code can
					// iterate it without null checks.
					m_listAnnotations = new List<AnnotationXY>();
				}

				ChildPropertyChanged( this, this, 0, "" );
			}
		}

		/// <summary>
		/// Get / Set. AxisLayout.
		/// </summary>
		[Category( "Chart" )]
		[Description( "Axis layout" )]
		public AxisLayout AxisLayout
		{
			get
			{
				return m_axisLayout;
			}
			set
			{
				AssignAxisLayout( value );
				ChildPropertyChanged( this, this, 0, "" );
			}
		}
		/// <summary>
		/// Get and set.
		/// </summary>
		[DefaultValue( false )]
		[Category( "Chart" )]
		[Description( "Destroy points from PointLineSeries and SampleDataSeries that are scrolled out of X axis minimum.\nAlso destroys out-scrolled bar series values.\nImproves real-time display performance and prevents memory from filling up." )]
		public bool DropOldSeriesData
		{
			get
			{
				return m_bDropOldSeriesData;
			}
			set
			{
				// Only stored here; setting this triggers no redraw.
				m_bDropOldSeriesData = value;
			}
		}

		/// <summary>
		/// Get and set.
		/// </summary>
		[DefaultValue( false )]
		[Description( "Destroy chart event markers and series event markers that are scrolled out of X axis minimum.\nImproves real-time display performance and prevents memory from filling up." )]
		[Category( "Chart" )]
		public bool DropOldEventMarkers
		{
			get
			{
				return m_bDropOldEventMarkers;
			}
			set
			{
				m_bDropOldEventMarkers = value;
			}
		}

		/// <summary>
		/// Get / Set. List of point line series.
		/// </summary>
		[Description( "Point line series list" )]
		[Category( "ChartSeries" )]
		public List<PointLineSeries> PointLineSeries
		{
			get
			{
				return m_listPointLineSeries;
			}
			set
			{
				//Assign
				m_listPointLineSeries = value;

				//Check value and whether or not has elements
				if ( m_listPointLineSeries != null )
				{
					//Set subnodeowners
					foreach ( PointLineSeries pointLineSeries in m_listPointLineSeries )
					{
						pointLineSeries.SetSubNodeOwners( this );
					}
				} //if ( m_listPointLineSeries != null )
				else
				{
					// Null is replaced with an empty list, as for annotations; the freeform and
					// sample data setters below do the same.
					m_listPointLineSeries = new List<PointLineSeries>();
				}

				ChildPropertyChanged( this, this, 0, "" );
			}
		}

		/// <summary>
		/// Get / Set. List of freeform point line series.
		/// </summary>
		[Description( "Freeform point line series list" )]
		[Category( "ChartSeries" )]
		public List<FreeformPointLineSeries> FreeformPointLineSeries
		{
			get
			{
				return m_listFreeformPointLineSeries;
			}
			set
			{
				//Assign
				m_listFreeformPointLineSeries = value;

				//Check value and whether or not has elements
				if ( m_listFreeformPointLineSeries != null )
				{
					//Set subnode owners
					foreach ( FreeformPointLineSeries freeform in m_listFreeformPointLineSeries )
					{
						freeform.SetSubNodeOwners( this );
					}
				} //if ( m_listFreeformPointLineSeries != null )
				else
				{
					m_listFreeformPointLineSeries = new List<FreeformPointLineSeries>();
				}

				ChildPropertyChanged( this, this, 0, "" );
			}
		}

		/// <summary>
		/// Get / Set. List of sample data series.
		/// </summary>
		[Description( "Sample data series list" )]
		[Category( "ChartSeries" )]
		public List<SampleDataSeries> SampleDataSeries
		{
			get
			{
				return m_listSampleDataSeries;
			}
			set
			{
				//Assign
				m_listSampleDataSeries = value;

				//Check value and whether or not has elements
				if ( m_listSampleDataSeries != null )
				{
					//Set subnodeowners
					foreach ( SampleDataSeries sampleDataSeries in m_listSampleDataSeries )
					{
						sampleDataSeries.SetSubNodeOwners( this );
					}
				} //if ( m_listSampleDataSeries != null )
				else
				{
					m_listSampleDataSeries = new List<SampleDataSeries>();
				}

				ChildPropertyChanged( this, this, 0, "" );
			}
		}
		

		#endregion //Public
		#region Non-browsable
		#endregion //Non-browsable
		
		#endregion //Properties

		#endregion //Methods (public)
	}
}
