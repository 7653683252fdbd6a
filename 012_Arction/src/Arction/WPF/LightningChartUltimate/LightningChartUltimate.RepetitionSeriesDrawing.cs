/*
 * For one X axis and an X range [position_start, position_end], draws every visible line/point
 * series and every high-low series attached to that axis, then places each series' event markers.
 * Before each selection call, each series' visible-range cache fields (minimum visible value,
 * begin index, origin) are saved and overwritten so the selection starts at position_start. They
 * are put back afterwards, and this save, override, select and restore order must stay intact.
 * Line series go through clipping, optional cursor-fill path markers, error bars from
 * PrepareErrorBarGraphics, the polyline, the points, and then
 * SetSeriesEventMarkersPositionsRepetition. High-low series build bar, line and shape graphics,
 * draw the bars either through DrawHighLowSeriesRepetition background fills or per-bar solid
 * brushes depending on GY.Renderer, then draw lines, shapes and event markers. DrawBars picks one
 * of two bar drawers by orientation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Runtime;

using Color = System.Drawing.Color;

using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Configuration;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.EventMarkers;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.ViewXY.Tools;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.Views.View3D;
using Arction.WPF.LightningChartUltimate.Views.View3D.Highlighting;
using Arction.WPF.LightningChartUltimate.Views.View3D.Positioning;
using Arction.WPF.LightningChartUltimate.Axis3D;
using Arction.WPF.LightningChartUltimate.Palettes;
using Arction.WPF.LightningChartUltimate.Series3D;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Testing;
using Arction.WPF.LightningChartUltimate.TextureMaps;


namespace Arction.WPF.LightningChartUltimate
{
    #region LightningChartUltimate

    /// <summary>
    /// Chart control.
    /// </summary>
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
		#region Private methods.

		//********************************************************************************
		// DrawLineSeriesRepetitionSeries.
		//********************************************************************************
		private void DrawLineSeriesRepetitionSeries(
			Axes.AxisX h_axisX,
			double position_start,
			double position_end)
		{
			// Nothing is drawn when HY is null, since every later step calls into it.
			if (HY == null) return;

			IList<PointLineSeriesBase> a_rep_ser_inside_axis_x;
			// The viewport is read once here and is the default clip for every series in the loop.
			RectangleF rect_view = HY.GetViewport();

			// Only series attached to h_axisX are handled by this call.
			a_rep_ser_inside_axis_x = m_viewXY.GetLineSeriesOfAxisX(h_axisX);

			XGraphic h_gradient_paint_0_100;
			// One White-to-White gradient object is built once and reused for every series that
			// has cursor-fill path markers. It is passed to SetSingleAxisGradientBrush before the
			// hatch fill is set up.
			h_gradient_paint_0_100 = HY.CreateLinearGradientPaint(
				rect_view,
				0.0,
				System.Drawing.Color.White,
				System.Drawing.Color.White,
				0.0);

			// Set drawing order.
			YAxesLayout yaxes_layout = m_viewXY.m_axisLayout.m_YAxesLayout;
			RectangleF rect_default_drawing_order = rect_view;
			
			foreach (PointLineSeriesBase h_rep_ser in a_rep_ser_inside_axis_x)
			{
				// Hidden series draw nothing, not even event markers, and their m_stat is left
				// unchanged.
				if (!h_rep_ser.m_bVisible) continue;

				// IndexOf returns -1 when the series' Y axis is not in m_listYAxes, and such a
				// series is skipped.
				int yAxisIndex = m_viewXY.m_listYAxes.IndexOf(h_rep_ser.YAxis);
				if (yAxisIndex < 0) continue;


				// Fixes the problem with normalized displayment mode...
				if(yaxes_layout == YAxesLayout.Layered) yAxisIndex = 0;


				// Forbid to overdraw on axis area.
				float y, pHeight;
				// The segment top and height are used both for the stacked clip below and for the
				// cursor-fill path markers.
				h_rep_ser.YAxis.GetGraphSegmentTopAndHeight(out y, out pHeight);
				// In Stacked or Segmented layout with m_bLimitYToStackSegment, the clip takes the
				// active viewport's horizontal span and this segment's vertical span, intersected
				// with the viewport. For example, a viewport spanning y 0..400 and a segment at
				// y=350 with height 100 gives a clip of y 350..400.
				if (h_rep_ser.m_bLimitYToStackSegment &&
					(yaxes_layout == YAxesLayout.Stacked || yaxes_layout == YAxesLayout.Segmented))
				{
					// Forbid to overdraw on axis area.
					var rect = new RectangleF(
						(float)m_viewXY.ActiveViewPortArea.Left,
						y,
						(float)m_viewXY.ActiveViewPortArea.Width,
						pHeight);
					rect.Intersect(rect_default_drawing_order);
					HY.SetClippingRectangle(rect);
				}
				else
				{
					// The clip is set on every iteration, so a previous series' segment clip never
					// carries over to the next series.
					HY.SetClippingRectangle(rect_default_drawing_order);
				}


				// This stays null when the series has no cursor fill setting, and every later
				// drawing block checks it before setting up the hatch fill.
				XGraphic h_path_marker = null;

				// Create path markers.
				if (h_rep_ser.m_cursorFillSetting != null)
				{
					h_path_marker = CreatePathMarkersForCursorFillings(
						h_rep_ser,
						position_start,
						position_end,
						y,
						pHeight);
				}

				
				// Error bar.
				bool bErrorBar = false;
				// Only PointLineSeries and FreeformPointLineSeries carry error bar settings. Every
				// other series type keeps bErrorBar false. The freeform reference is reused below
				// for its m_s_origin.
				PointLineSeries h_point_line_series = null;
				FreeformPointLineSeries h_freeform_point_line_series = null;
				if (h_rep_ser is PointLineSeries)
				{
					h_point_line_series = h_rep_ser as PointLineSeries;
					bErrorBar = h_point_line_series.m_errorBarSettings.m_bShowXError |
						h_point_line_series.m_errorBarSettings.m_bShowYError;
				}
				else if (h_rep_ser is FreeformPointLineSeries)
				{
					h_freeform_point_line_series = h_rep_ser as FreeformPointLineSeries;
					bErrorBar = h_freeform_point_line_series.m_errorBarSettings.m_bShowXError |
						h_freeform_point_line_series.m_errorBarSettings.m_bShowYError;
				}

				// Error bars also need at least one repetition. They are prepared with s and
				// y_axis_index set to 0 and with position_start as the start.
				if (bErrorBar && h_rep_ser.m_nRepetitions > 0)
				{
					List<XGraphic> a_off_collection_error_bar =
						PrepareErrorBarGraphics(
						h_rep_ser,
						position_start,
						position_end,
						0,
						position_start,
						0);

					// With path markers, the hatch fill is set up before drawing and the chart
					// state is reset right after. This keeps the hatch from applying to the line
					// drawn next.
					if (h_path_marker != null)
					{
						HY.ResetChartState();
						HY.SetSingleAxisGradientBrush(
							h_gradient_paint_0_100);
						HY.BeginHatchFill();
						HY.SetHatchFillPath(h_path_marker);
					}

					HY.RGraphics(
						a_off_collection_error_bar);

					if (h_path_marker != null)
					{
						HY.ResetChartState();
					}
				}


				// Line series.
				if (h_rep_ser.m_bLineVisible && h_rep_ser.m_nRepetitions > 0)
				{
					// Three selection cache fields are saved here. They are overridden so that
					// SelectVisiblePointsRepetition starts from position_start, and they are
					// restored after the block whether or not any points were found.
					double dMinStore = h_rep_ser.m_dMinVisible;
					int index_begin_store = h_rep_ser.m_nIndexBegin;
					int s_origin_store = 0;
					if (h_freeform_point_line_series != null)
					{
						s_origin_store = h_freeform_point_line_series.m_s_origin;
						h_freeform_point_line_series.m_s_origin = 0;
					}

					// The line selection window is one axis width long and starts at
					// position_start; it does not end at position_end. For example, an axis of
					// 10..30 with position_start 100 selects 100..120.
					double visibleRange = h_axisX.m_dMaximum - h_axisX.m_dMinimum;
					double start = position_start;

					// A begin index of -1 together with m_dMinVisible = position_start makes the
					// selection start fresh from the given start instead of from the cached index.
					h_rep_ser.m_nIndexBegin = -1;
					h_rep_ser.m_dMinVisible = position_start;

					// Calculate actual visible X - values.
					PointFloat[] a_pnt_repet = h_rep_ser.SelectVisiblePointsRepetition(
						start,
						start + visibleRange,
						SZ,
						m_viewXY.m_iMarginLeft,
						m_viewXY.m_iMarginRight,
						0, // y_axis_index was directly 0.
						start,
						1,
						h_rep_ser.m_iFirstIndex);

					// The line is drawn only when points were found.
					if (a_pnt_repet != null)
					{
						
					// The original width is kept because the compression step below overwrites
					// m_lineStyle.m_fWidth, and it is put back right after the polyline is drawn.
					float line_series_width = h_rep_ser.m_lineStyle.m_fWidth;
					bool GDILineSeriesCompression = m_renderOptions != null &&
						m_renderOptions.m_renderOptionsViewXY != null && m_renderOptions.m_renderOptionsViewXY.m_bGDILineSeriesCompression == false;

					// Automatically compress too detailed graphs.
					if (GDILineSeriesCompression == true &&
						m_bTriggerGDIRender == true &&
						a_pnt_repet.Length > 0)
					{
						// The width becomes the drawn span divided by the point count divided by
						// 2. It is capped at the original width and floored at 0.01. For example,
						// a span of 800 with 1000 points gives 0.4, while 100 points gives 4,
						// which is capped to an original width of 2.
						float line_width_elements = h_rep_ser.m_fLineEndCoord - h_rep_ser.m_fLineStartCoord;
						h_rep_ser.m_lineStyle.m_fWidth = line_width_elements / a_pnt_repet.Length / 2;

						if (line_series_width < h_rep_ser.m_lineStyle.m_fWidth)
						{
							h_rep_ser.m_lineStyle.m_fWidth = line_series_width;
						}

						if (h_rep_ser.m_lineStyle.m_fWidth < 0.01f)
						{
							h_rep_ser.m_lineStyle.m_fWidth = 0.01f;
						}
					}

					// The hatch fill is set up before the polyline. Unlike the error bar block
					// there is no reset right after; the reset at the end of the iteration clears
					// it.
					if (h_path_marker != null)
					{
						HY.ResetChartState();
						HY.SetSingleAxisGradientBrush(
							h_gradient_paint_0_100);
						HY.BeginHatchFill();
						HY.SetHatchFillPath(h_path_marker);
					}

					// Draw polyline.
					HY.RGraphics(
						HY.AddLine(
							a_pnt_repet,
							false,
							h_rep_ser.m_lineStyle,
							true));

					// The width is restored only inside this branch, because compression can only
					// have changed it here.
					h_rep_ser.m_lineStyle.m_fWidth = line_series_width;
					}
					// The caches are restored after the block, so the normal non-repetition
					// drawing sees its own cached indices again.
					h_rep_ser.m_dMinVisible = dMinStore;
					h_rep_ser.m_nIndexBegin = index_begin_store;
					if (h_freeform_point_line_series != null)
					{
						h_freeform_point_line_series.m_s_origin = s_origin_store;
					}
				}
				

				// Points.
				if (h_rep_ser.m_bPointsVisible && h_rep_ser.PointCount > 0)
				{
					// Override state.
					double dMinVisiblePoints_store = h_rep_ser.m_dMinVisiblePoints;
					// Points have their own cache fields, separate from the line's. They are
					// saved, overridden with position_start and -1, and restored after drawing.
					int index_begin_points_store = h_rep_ser.m_nIndexBeginPoints;

					h_rep_ser.m_dMinVisiblePoints = position_start;
					h_rep_ser.m_nIndexBeginPoints = -1;
					// For a freeform series, m_s_first_on_visible_range is set to 0 before the
					// selection.
					if (h_rep_ser is FreeformPointLineSeries)
					{
						(h_rep_ser as FreeformPointLineSeries).m_s_first_on_visible_range = 0;
					}

					// Calculate actual visible X - values.
					PointFloat[] a_pnt_point_collection =
						h_rep_ser.SelectVisibleShapePointsRepetition(
						position_start,
						position_end,
						SZ,
						m_viewXY.m_iMarginLeft,
						m_viewXY.m_iMarginRight,
						0,
						position_start,
						1,
						h_rep_ser.m_iFirstIndex);


					// Set state.
					if (h_path_marker != null)
					{
						// Points are selected over position_start..position_end, unlike the line,
						// and are drawn with the same hatch setup when path markers exist.
						HY.ResetChartState();
						HY.SetSingleAxisGradientBrush(
							h_gradient_paint_0_100);
						HY.BeginHatchFill();
						HY.SetHatchFillPath(h_path_marker);
					}

					// Draw points.
					HY.RGraphics(
						HY.AddPoints(a_pnt_point_collection,
						h_rep_ser.m_pointStyle));


					// Restore state.
					h_rep_ser.m_nIndexBeginPoints = index_begin_points_store;
					// Both point cache fields are restored. The line's fields were restored
					// earlier, so the two blocks do not affect each other.
					h_rep_ser.m_dMinVisiblePoints = dMinVisiblePoints_store;
				}

				// Event markers.
				SetSeriesEventMarkersPositionsRepetition(
					position_start,
					position_end,
					h_rep_ser,
					0);

				// Setup d3d device.
				HY.ResetChartState();

				// After markers are placed and the state is reset, the series statistics record
				// position_start as the lowest visible X.
				h_rep_ser.m_stat.VisibleXMin = position_start;
			}
		}

		//********************************************************************************
		// PrepareErrorBarGraphics.
		//********************************************************************************
		private List<XGraphic> PrepareErrorBarGraphics(
			PointLineSeriesBase h_lineSeries,
			double dMin,
			double dMax,
			int s,
			double start,
			int y_axis_index)
		{
			// The result list is empty when the series is neither PointLineSeries nor
			// FreeformPointLineSeries, or when error display is off.
			List<XGraphic> graphics = new List<XGraphic>();

			// Show error bars.
			if (h_lineSeries is PointLineSeries || h_lineSeries is FreeformPointLineSeries)
			{
				PointLineSeries h_point_line_series = h_lineSeries as PointLineSeries;
				FreeformPointLineSeries h_freeform_point_line_series =
					h_lineSeries as FreeformPointLineSeries;

				ErrorBarSettings h_error_settings =
					null;
				List<XGraphic> errorBarsX =
					new List<XGraphic>();
				List<XGraphic> errorBarsY =
					new List<XGraphic>();
				// Bars are produced only when m_pointsType is ErrorPoints and at least one of X or
				// Y error display is on.
				bool bErrorPoints = false; // Only show if display is on.

				if (h_point_line_series != null)
				{
					h_error_settings = h_point_line_series.m_errorBarSettings;
					bErrorPoints =
						h_point_line_series.m_pointsType == PointsType.ErrorPoints;
				}
				else if (h_freeform_point_line_series != null)
				{
					h_error_settings = h_freeform_point_line_series.m_errorBarSettings;
					bErrorPoints =
						h_freeform_point_line_series.m_pointsType == PointsType.ErrorPoints;
				}

				if (h_error_settings != null)
				{
					if (bErrorPoints)
					{
						if (h_error_settings.m_bShowXError || h_error_settings.m_bShowYError)
						{
							int length = h_error_settings.m_iEndLength;
							SeriesErrorPoint[] a_pnt_points = null;

							if (h_point_line_series != null)
							{
								// Override state.
								int s_origin_store = h_point_line_series.m_s_origin_error_points;
								int index_begin_store = h_point_line_series.m_nIndexBeginErrorPoints;
								double dMin_store = h_point_line_series.m_dMinVisibleErrorPoints;

								h_point_line_series.m_s_origin_error_points = 0;
								h_point_line_series.m_nIndexBeginErrorPoints = -1;
								h_point_line_series.m_dMinVisibleErrorPoints = dMin;

								a_pnt_points =
									h_point_line_series.SelectVisibleErrorPoints(
									dMin,
									dMax,
									SZ,
									m_viewXY.m_iMarginLeft,
									m_viewXY.m_iMarginRight,
									s,
									start,
									y_axis_index);

								// Restore state.
								h_point_line_series.m_s_origin_error_points = s_origin_store;
								h_point_line_series.m_nIndexBeginErrorPoints = index_begin_store;
								h_point_line_series.m_dMinVisibleErrorPoints = dMin_store;
							}
							else
							{
								// Override state.
								int s_origin_store = h_freeform_point_line_series.m_s_origin_error_points;
								// For FreeformPointLineSeries only the origin field is overridden
								// and restored around the selection.
								h_freeform_point_line_series.m_s_origin_error_points = 0;

								a_pnt_points =
									h_freeform_point_line_series.SelectVisibleErrorPoints(
									dMin,
									dMax,
									SZ,
									m_viewXY.m_iMarginLeft,
									m_viewXY.m_iMarginRight,
									s,
									start,
									y_axis_index);

								// Restore state.
								h_freeform_point_line_series.m_s_origin_error_points = s_origin_store;
							}

							// Display something.
							int nbrPoints = 0;
							// A null selection leaves nbrPoints at 0, so neither X nor Y bars are
							// built.
							if (a_pnt_points != null)
							{
								nbrPoints = a_pnt_points.Length;
							}
							if (h_error_settings.m_bShowXError && nbrPoints > 0)
							{
								// Each data point takes six entries forming three two-point
								// segments: entries 0-1 are the horizontal bar, 2-3 the left end
								// cap and 4-5 the right end cap. For example, x=100, y=50,
								// ErrorXMinus=10, ErrorXPlus=20, thickness 2 and length 6 give
								// 91..119 at y 50, plus caps at x 90 and x 120 spanning y 47..53.
								PointFloat[] a_pnt_err_bar_x = new PointFloat[nbrPoints * 6];
								// Half the thickness is used to pull the bar's ends inward, so the
								// bar stops inside the caps instead of crossing them.
								float ofs = h_error_settings.m_iXThickness / 2.0f;
								int i;

								for (i = 0; i < nbrPoints; i++)
								{
									float h_x = (float)a_pnt_points[i].X;
									float h_y = (float)a_pnt_points[i].Y;

									a_pnt_err_bar_x[i * 6 + 0].X =
										(float)(h_x - a_pnt_points[i].ErrorXMinus + ofs);
									a_pnt_err_bar_x[i * 6 + 0].Y =
										h_y;
									a_pnt_err_bar_x[i * 6 + 1].X =
										(float)(h_x + a_pnt_points[i].ErrorXPlus - ofs);
									a_pnt_err_bar_x[i * 6 + 1].Y =
										h_y;
									a_pnt_err_bar_x[i * 6 + 2].X =
										(float)(h_x - a_pnt_points[i].ErrorXMinus);
									// length is an int, so length / 2 truncates. With length 7 the
									// cap runs from y-3 to y+4.
									a_pnt_err_bar_x[i * 6 + 2].Y =
										h_y - length / 2;
									a_pnt_err_bar_x[i * 6 + 3].X =
										(float)(h_x - a_pnt_points[i].ErrorXMinus);
									a_pnt_err_bar_x[i * 6 + 3].Y =
										a_pnt_err_bar_x[i * 6 + 2].Y + length;
									a_pnt_err_bar_x[i * 6 + 4].X =
										(float)(h_x + a_pnt_points[i].ErrorXPlus);
									a_pnt_err_bar_x[i * 6 + 4].Y =
										a_pnt_err_bar_x[i * 6 + 2].Y;
									a_pnt_err_bar_x[i * 6 + 5].X =
										(float)(h_x + a_pnt_points[i].ErrorXPlus);
									a_pnt_err_bar_x[i * 6 + 5].Y =
										a_pnt_err_bar_x[i * 6 + 3].Y;
								}

								LineStyle h_line_style = new LineStyle(null);
								h_line_style.m_fWidth = h_error_settings.m_iXThickness;
								h_line_style.m_color = h_error_settings.m_colorX;

								// When the mouse is not far from the series or m_bNearMouse is
								// set, Blink mode increments QZ and blends 50 with BZ, while
								// Simple mode blends 50 with the default simple highlight color.
								if (h_lineSeries.m_eMouseStatus != MouseStatus.MouseFarFromSeries ||
									h_lineSeries.m_bNearMouse == true)
								{
									if (h_lineSeries.m_mouseHighlight == MouseOverHighlight.Blink)
									{
										QZ++;
										h_line_style.m_color = ChartTools.CalcGradient(
											h_line_style.m_color, BZ, 50);
									}
									else if (h_lineSeries.m_mouseHighlight == MouseOverHighlight.Simple)
									{
										h_line_style.m_color = ChartTools.CalcGradient(
											h_line_style.m_color, DefaultColors.SimpleHighlightColor, 50);
									}
								}

								errorBarsX.Add(
									HY.AddLine(a_pnt_err_bar_x, true, h_line_style, true));
							}
							if (h_error_settings.m_bShowYError && a_pnt_points != null && nbrPoints > 0)
							{
								PointFloat[] a_pnt_err_bar_y = new PointFloat[nbrPoints * 6];
								float ofs = h_error_settings.m_iXThickness / 2.0f;
								// On a reversed Y axis the sign of the inset flips, so the bar
								// ends still move toward the point. For example, y=50,
								// ErrorYPlus=8, ErrorYMinus=4 and ofs 1 give the bar 57..47 and
								// caps at 58 and 46.
								if (h_lineSeries.YAxis.m_bReversed) ofs = -ofs;

								int i;
								for (i = 0; i < nbrPoints; i++)
								{
									float h_x = (float)a_pnt_points[i].X;
									float h_y = (float)a_pnt_points[i].Y;

									a_pnt_err_bar_y[i * 6 + 0].X =
										h_x;
									a_pnt_err_bar_y[i * 6 + 0].Y =
										(float)(h_y + a_pnt_points[i].ErrorYPlus - ofs);
									a_pnt_err_bar_y[i * 6 + 1].X =
										h_x;
									a_pnt_err_bar_y[i * 6 + 1].Y =
										(float)(h_y - a_pnt_points[i].ErrorYMinus + ofs);
									// The caps here are horizontal, spanning x - length/2 to that
									// value plus length, at the plus and minus ends.
									a_pnt_err_bar_y[i * 6 + 2].X =
										h_x - length / 2;
									a_pnt_err_bar_y[i * 6 + 2].Y =
										(float)(h_y + a_pnt_points[i].ErrorYPlus);
									a_pnt_err_bar_y[i * 6 + 3].X =
										a_pnt_err_bar_y[i * 6 + 2].X + length;
									a_pnt_err_bar_y[i * 6 + 3].Y =
										(float)(h_y + a_pnt_points[i].ErrorYPlus);
									a_pnt_err_bar_y[i * 6 + 4].X =
										a_pnt_err_bar_y[i * 6 + 2].X;
									a_pnt_err_bar_y[i * 6 + 4].Y =
										(float)(h_y - a_pnt_points[i].ErrorYMinus);
									a_pnt_err_bar_y[i * 6 + 5].X =
										a_pnt_err_bar_y[i * 6 + 3].X;
									a_pnt_err_bar_y[i * 6 + 5].Y =
										(float)(h_y - a_pnt_points[i].ErrorYMinus);
								}

								LineStyle h_line_style = new LineStyle(null);
								h_line_style.m_fWidth = h_error_settings.m_iYThickness;
								h_line_style.m_color = h_error_settings.m_colorY;

								if (h_lineSeries.m_eMouseStatus != MouseStatus.MouseFarFromSeries ||
									h_lineSeries.m_bNearMouse == true)
								{
									if (h_lineSeries.m_mouseHighlight == MouseOverHighlight.Blink)
									{
										QZ++;
										h_line_style.m_color = ChartTools.CalcGradient(
											h_line_style.m_color, BZ, 50);
									}
									else if (h_lineSeries.m_mouseHighlight == MouseOverHighlight.Simple)
									{
										h_line_style.m_color = ChartTools.CalcGradient(
											h_line_style.m_color, DefaultColors.SimpleHighlightColor, 50);
									}
								}

								errorBarsY.Add(
									HY.AddLine(a_pnt_err_bar_y, true, h_line_style, true));
							}
						}
					}
				}

				// X bars are added before Y bars, so Y bars come later in the returned list.
				graphics.AddRange(errorBarsX);
				graphics.AddRange(errorBarsY);
			}

			return graphics;
		}

		//********************************************************************************
		// SetSeriesEventMarkersPositionsRepetition.
		//********************************************************************************
		private void SetSeriesEventMarkersPositionsRepetition(
			double dMin,
			double dMax,
			SeriesBaseXY h_base_series,
			int s)
		{
			// This holds the marker's computed screen position and is reused across markers. X is
			// recomputed for each marker, and Y is set by the vertical-position switch.
			PointFloat h_mouse_position = new PointFloat();

			// No valid axis exist!
			if (h_base_series.YAxis == null || h_base_series.XAxis == null)
			{
				return;
			}

			float y, height;
			// The segment top and height feed the YAxisTop, YAxisCenter and YAxisBottom positions
			// and the value conversions.
			h_base_series.YAxis.GetGraphSegmentTopAndHeight(out y, out height);

			// These flags are gathered across all markers and reported once after the loop.
			bool bInvalidSolver = false;
			bool bNotSolvable = false;

			List<XText> texts = new List<XText>();

			IList<SeriesEventMarker> a_series_event_markers = new List<SeriesEventMarker>();
			SeriesCoordinateSolver h_return_csf = null;
			bool bDynamicSeries = false;

			// Only PointLineSeriesBase and StockSeries supply markers and a coordinate solver. For
			// any other type the list stays empty, so the null solver is never invoked.
			if (h_base_series is PointLineSeriesBase)
			{
				PointLineSeriesBase h_point_line_series = h_base_series as PointLineSeriesBase;
				a_series_event_markers = h_point_line_series.m_listSeriesEventMarkers;
				h_return_csf = new SeriesCoordinateSolver(
					h_point_line_series.MouseTracking);
				// Only point-line series can mark the series as dynamic. This leads to the
				// invalid-solver report when a marker tracks the series.
				bDynamicSeries = h_point_line_series.IsDynamic;
			}
			else if (h_base_series is StockSeries)
			{
				StockSeries h_stock_series = h_base_series as StockSeries;
				a_series_event_markers = h_stock_series.m_listSeriesEventMarkers;
				h_return_csf = new SeriesCoordinateSolver(
					h_stock_series.MouseTracking);
			}

			// An ITrackable series allows TrackSeries placement. For a HighLowSeriesBase, tracking
			// uses the top coordinate instead of the midpoint.
			bool bSeriesTracks =
				h_base_series is ITrackable;
			bool bIsTrackableHighLowSeries = h_base_series is HighLowSeriesBase;

			// The viewport is kept so that markers clipped inside the graph get it back as their
			// clip after an unclipped marker cleared it.
			RectangleF rect_restore = HY.GetViewport();

			foreach (SeriesEventMarker h_series_event_marker in a_series_event_markers)
			{
				if (h_series_event_marker.m_bVisible == false) continue;

				double x = 0;

				// The result starts as NoPointsFound, so it fails the Success checks below unless
				// the solver actually runs.
				LineSeriesCoordinateSolveResult h_comp_result = new LineSeriesCoordinateSolveResult();
				h_comp_result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
				h_comp_result.CoordTop = 0.0f;
				h_comp_result.CoordBottom = 0.0f;

				bool bSolved = false;

				// A DP-based marker takes X from DPPosition, while any other marker takes it from
				// m_dXValue.
				if (h_series_event_marker.IsDPBased == false)
				{
					x = h_series_event_marker.m_dXValue;
				}
				else
				{
					x = h_series_event_marker.DPPosition.X;
				}

				h_mouse_position.X = (float)h_base_series.XAxis.ValueToCoordRepetition(
					x,
					dMin,
					dMax);

				// For AtXValue placement the solver is called with the rounded pixel X, and
				// bSolved stops TrackSeries from calling it a second time.
				if (h_series_event_marker.m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.AtXValue)
				{
					h_comp_result = h_return_csf(
						MathRoutines.RoundToInt(h_mouse_position.X),
						s);
					bSolved = true;

					// Snapping to NearestX happens only on success with s 0. It requires no
					// clipping, or a non-scrolling axis with X between the margins, or X inside
					// the axis segment area.
					if (h_comp_result.SolveStatus == LineSeriesSolveStatus.Success && s == 0)
					{
						// Make sure mouse overdraws margins.
						if (h_series_event_marker.m_bClipInsideGraph == false ||
							(h_base_series.XAxis.m_enumScrollMode == ScrollModes.NoScrolling
							&& m_viewXY.m_iMarginLeft <= h_mouse_position.X
							&& h_mouse_position.X < SZ - m_viewXY.m_iMarginRight) ||
							(h_base_series.XAxis.SegmentArea.Left <= h_mouse_position.X
							&& h_mouse_position.X <= h_base_series.XAxis.SegmentArea.Right))
						{
							h_mouse_position.X = h_comp_result.NearestX;
							// A DP-based marker gets its DPPosition.X written back from the
							// snapped pixel, so the stored value follows the data point.
							if (h_series_event_marker.IsDPBased == true)
							{
								h_base_series.XAxis.CoordToValue(
									(int)h_mouse_position.X,
									out h_series_event_marker.DPPosition.X,
									false);
							}
						}
						else
						{
							// float.MinValue places the marker far left. Clipping is on in this
							// branch, so the boundary test further down then skips drawing it.
							h_mouse_position.X = float.MinValue;
						}
					}
				}

				switch (h_series_event_marker.m_enumVertPosition)
				{
					// When solved, Y is the top coordinate for high-low series and otherwise the
					// midpoint. For example, top 40 and bottom 60 give 50. This Y is stored in
					// m_dyPosition, and a clipped marker outside dMin..dMax reuses the stored
					// value.
					case SeriesEventMarkerVerticalPosition.TrackSeries:
						if (bSeriesTracks)
						{
							if (h_series_event_marker.m_bClipInsideGraph == false ||
								(h_series_event_marker.m_dXValue >= dMin &&
								h_series_event_marker.m_dXValue <= dMax))
							{
								if (!bSolved)
								{
									h_comp_result = h_return_csf(
										MathRoutines.RoundToInt(h_mouse_position.X),
										s);
								}

								if (h_comp_result.SolveStatus ==
									LineSeriesSolveStatus.Success)
								{
									if (bIsTrackableHighLowSeries)
									{
										h_mouse_position.Y = h_comp_result.CoordTop;
									}
									else
									{
										h_mouse_position.Y =
											(h_comp_result.CoordTop +
											h_comp_result.CoordBottom) / 2.0f;
									}
									h_series_event_marker.m_dyPosition = h_mouse_position.Y;
								}
							}
							else
							{
								// Preserve Y.
								h_mouse_position.Y = h_series_event_marker.m_dyPosition;
							}

							// Tracking on a dynamic series only raises a flag here, and it is
							// reported after the loop.
							if (bDynamicSeries)
							{
								bInvalidSolver = true;
							}
						}
						else
						{
							// A marker set to track a non-trackable series is placed at 0,0 and
							// raises the not-solvable report.
							h_mouse_position.Y = 0;
							h_mouse_position.X = 0;
							bNotSolvable = true;
						}
						break;

					case SeriesEventMarkerVerticalPosition.AtYValue:
						// AtYValue and ZeroLevel convert through the repetition-aware conversion,
						// using the segment top and height and the dMin..dMax range.
						h_mouse_position.Y = m_viewXY.ValueToCoordRepetition(
							x,
							h_series_event_marker.m_dYValue,
							y,
							height,
							dMin,
							dMax,
							h_base_series.XAxis,
							h_base_series.YAxis).Y;
						break;

					case SeriesEventMarkerVerticalPosition.ZeroLevel:
						h_mouse_position.Y = m_viewXY.ValueToCoordRepetition(
							x,
							0.0,
							y,
							height,
							dMin,
							dMax,
							h_base_series.XAxis,
							h_base_series.YAxis).Y;
						break;

					case SeriesEventMarkerVerticalPosition.YAxisTop:
						h_mouse_position.Y = y;
						break;

					case SeriesEventMarkerVerticalPosition.YAxisCenter:
						h_mouse_position.Y = y + height / 2.0f;
						break;

					case SeriesEventMarkerVerticalPosition.YAxisBottom:
						h_mouse_position.Y = y + height;
						break;

					// Any other vertical position falls back to the segment center, the same as
					// YAxisCenter.
					default:
						h_mouse_position.Y = y + height / 2.0f;
						break;
				}

				AxisX h_axis_x = h_base_series.XAxis;
				AxisY h_axis_y = h_base_series.YAxis;

				if (h_axis_x == null)
				{
					h_axis_x = m_viewXY.m_listXAxes[0];
				}

				if (h_axis_y == null)
				{
					h_axis_y = m_viewXY.m_listYAxes[0];
				}

				// A DP-based marker recomputes Y from DPPosition.Y unless it tracks a trackable
				// series. Any other marker gets DPPosition written back from its pixel position.
				if (h_series_event_marker.IsDPBased == true)
				{
					if (bSeriesTracks == false ||
						h_series_event_marker.m_enumVertPosition ==
						SeriesEventMarkerVerticalPosition.AtYValue)
					{
						h_mouse_position.Y = h_axis_y.ValueToCoord(
							h_series_event_marker.DPPosition.Y);
					}
				}
				else
				{
					double x_val, y_val;
					h_axis_x.CoordToValue(
						(int)h_mouse_position.X,
						out x_val,
						h_series_event_marker.m_bClipInsideGraph);
					h_axis_y.CoordToValue(
						h_mouse_position.Y,
						out y_val);
					h_series_event_marker.DPPosition = new PointDouble2D(
						x_val,
						y_val);
				}

				// The offset is applied after DPPosition is updated, so DPPosition does not
				// include it.
				h_mouse_position.X =
					h_mouse_position.X + h_series_event_marker.m_offset.m_iX;
				h_mouse_position.Y =
					h_mouse_position.Y + h_series_event_marker.m_offset.m_iY;
					
				// Disable drawing if out of boundries.
				if (h_series_event_marker.m_bClipInsideGraph == false ||
					(h_mouse_position.X + h_series_event_marker.m_symbol.m_fWidth / 2 >=
					m_viewXY.m_iMarginLeft &&
					h_mouse_position.X - h_series_event_marker.m_symbol.m_fWidth / 2 <=
					SZ - m_viewXY.m_iMarginRight))
				{
					// Enable drawing always on series event markers... Also left and right axis.
					if (h_series_event_marker.m_bClipInsideGraph == false)
					{
						// The marker is drawn when its symbol overlaps the area between the
						// margins by at least half a width. With a left margin of 50 and a width
						// of 10, X=46 passes and X=44 does not. Unclipped markers clear the clip
						// with RectangleF.Empty.
						HY.SetClippingRectangle(RectangleF.Empty);
					}
					else
					{
						HY.SetClippingRectangle(
							rect_restore);
					}

					// Text pieces for all markers collect in texts and are rendered in one call
					// after the loop.
					PrepareDrawingSEMBasedOnDPBasedCoords(
						h_mouse_position.X,
						h_mouse_position.Y,
						h_series_event_marker,
						s,
						ref texts,
						false);
				}
			}

			if (texts.Count > 0)
			{
				// Render texts.
				HY.RenderTexts(texts);
			}

			// Each error is reported at most once per call, however many markers caused it.
			if (bInvalidSolver == true)
			{
				OnSoftwareError(
					ErrorType.InvalidSeriesResolverDataWithSeriesEventMarker,
					this,
					"SeriesEventMarkerTrackSeries_Aid_1",
					"",
					false);
			}

			if (bNotSolvable == true)
			{
				OnSoftwareError(
					ErrorType.SeriesIsNotTrackable,
					this,
					"SeriesEventMarkerTrackSeries_Aid_3",
					"",
					false);
			}
		}

		//********************************************************************************
		// DrawHighLowSeriesRepetitionSeries.
		//********************************************************************************
		private void DrawHighLowSeriesRepetitionSeries(
			Axes.AxisX h_axisX,
			double position_start,
			double position_end)
		{
			// Nothing is drawn when HY is null.
			if (HY == null) return;

			RectangleF rect_view = HY.GetViewport();

			IList<HighLowSeriesBase> a_rep_ser_inside_axis_x;
			a_rep_ser_inside_axis_x = m_viewXY.GetHighLowSeriesOfAxisX(h_axisX);

			// The layout defaults to Layered when no axis layout exists. It decides below whether
			// the clip is limited to a stack segment.
			YAxesLayout yaxes_layout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
			{
				yaxes_layout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}

			foreach (HighLowSeriesBase h_rep_ser in a_rep_ser_inside_axis_x)
			{
				// Invisible series and series missing either axis are skipped before any cache
				// fields are touched.
				if (h_rep_ser.m_bVisible == false || h_rep_ser.YAxis == null ||
					h_rep_ser.XAxis == null)
				{
					continue;
				}

				int yAxisIndex = m_viewXY.m_listYAxes.IndexOf(h_rep_ser.YAxis);

				// In Layered layout the index is set to 0 before the negative check, so the check
				// skips series only in other layouts.
				if (m_viewXY.m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
				{
					// Fixes the problem with normalized displayment mode...
					yAxisIndex = 0;
				}

				if (yAxisIndex < 0) continue;

				LineStyle h_line_style = h_rep_ser.m_lineStyle;
				LineStyle h_line_style_low = h_rep_ser.m_lineStyleLow;

				bool s_reversedAxesY = h_rep_ser.YAxis.m_bReversed;

				// Graphics are collected per category first, because all selection runs while the
				// cache fields are overridden and drawing happens after they are restored.
				List<XGraphic> a_g_high_bars = new List<XGraphic>();
				List<XGraphic> a_g_low_bars = new List<XGraphic>();
				List<XGraphic> a_g_lines_low = new List<XGraphic>();
				List<XGraphic> a_g_lines_high = new List<XGraphic>();
				List<XGraphic> a_g_shape_low = new List<XGraphic>();
				List<XGraphic> a_g_shape_high = new List<XGraphic>();

				// Backup.
				int index_begin_store = h_rep_ser.m_nIndexBegin;
				// Four cache fields are saved and overridden so both selections start at
				// position_start. They are restored before any drawing.
				int index_begin_points_store = h_rep_ser.m_nIndexBeginPoints;
				double dMinVisible_store = h_rep_ser.m_dMinVisible;
				double dMinVisiblePoints_store = h_rep_ser.m_dMinVisiblePoints;
				h_rep_ser.m_dMinVisible = position_start;
				h_rep_ser.m_dMinVisiblePoints = position_start;
				h_rep_ser.m_nIndexBegin = -1;
				h_rep_ser.m_nIndexBeginPoints = -1;

				HighLowPointFloat[] a_pt_float_collection_cc =
					h_rep_ser.SelectVisibleHighLowPointsRepetition(
					position_start,
					position_end,
					SZ,
					m_viewXY.m_iMarginLeft,
					m_viewXY.m_iMarginRight,
					0,
					position_start,
					1,
					0.0);

				if (a_pt_float_collection_cc != null)
				{
					// High.
					List<XGraphic> high_bars = null;

					// The returned list goes to the high bars and the out list goes to the low
					// bars.
					List<XGraphic> lnHigh =
						HY.AddHighLowBars(
						a_pt_float_collection_cc,
						h_rep_ser.m_fLowLimitCoord,
						h_rep_ser.m_fHighLimitCoord,
						s_reversedAxesY,
						out high_bars);

					a_g_high_bars.AddRange(lnHigh);
					a_g_low_bars.AddRange(high_bars);

					// Lines.
					if (h_rep_ser.m_bLineVisible || h_rep_ser.m_bLineVisibleLow)
					{
						bool bLineVisibleHigh = h_rep_ser.m_bLineVisible;
						bool bLineVisibleLow = h_rep_ser.m_bLineVisibleLow;

						// Entry 0 is the low line and entry 1 the high line. A null entry means
						// that line produced no graphic and is skipped.
						List<XGraphic> lnlines =
							HY.AddLine(
							a_pt_float_collection_cc,
							bLineVisibleLow,
							bLineVisibleHigh,
							h_line_style_low,
							h_line_style);

						if (lnlines[0] != null)
						{
							a_g_lines_low.Add(lnlines[0]);
						}

						if (lnlines[1] != null)
						{
							a_g_lines_high.Add(lnlines[1]);
						}
					}
				}

				// High & low points.
				if (h_rep_ser.m_bPointsVisibleHigh ||
					h_rep_ser.m_bPointsVisibleLow)
				{
					if (h_rep_ser.m_pointStyleHigh != null ||
						h_rep_ser.m_pointStyleLow != null)
					{
						PointFloat[] a_pt_point_collection =
							null;

						// The returned array holds the high points and the out array the low
						// points. Both are used only when the returned array is not null.
						PointFloat[] a_pt_point_collection_cc =
							h_rep_ser.SelectVisibleShapePointsRepetition(
							position_start,
							position_end,
							SZ,
							m_viewXY.m_iMarginLeft,
							m_viewXY.m_iMarginRight,
							0,
							position_start,
							1,
							out a_pt_point_collection,
							0.0);

						if (a_pt_point_collection_cc != null)
						{
							// Low.
							PointShapeStyle h_point_style_low =
								(h_rep_ser.m_bPointsVisibleLow ?
								h_rep_ser is AreaSeries ? null : h_rep_ser.m_pointStyleLow :
								null);

							// High.
							PointShapeStyle h_point_style_high =
								(h_rep_ser.m_bPointsVisibleHigh ?
								h_rep_ser.m_pointStyleHigh : null);

							// The low style is null when low points are hidden or the series is an
							// AreaSeries, so no low shapes are added in either case.
							if (h_point_style_low != null)
							{
								a_g_shape_low.Add(
									HY.AddPoints(
									a_pt_point_collection,
									h_point_style_low));
							}

							if (h_point_style_high != null)
							{
								a_g_shape_high.Add(
									HY.AddPoints(
									a_pt_point_collection_cc,
									h_point_style_high));
							}
						}
					}
				}

				// The caches are restored here, before clipping and drawing, so nothing below
				// depends on the overridden values.
				h_rep_ser.m_nIndexBegin = index_begin_store;
				h_rep_ser.m_nIndexBeginPoints = index_begin_points_store;
				h_rep_ser.m_dMinVisible = dMinVisible_store;
				h_rep_ser.m_dMinVisiblePoints = dMinVisiblePoints_store;

				float y, height;
				h_rep_ser.YAxis.GetGraphSegmentTopAndHeight(out y, out height);

				// This clip works like the line series one, but it uses the viewport's horizontal
				// span instead of the active viewport area.
				RectangleF rect_default_drawing_order = rect_view;
				if (h_rep_ser.m_bLimitYToStackSegment &&
					(yaxes_layout == YAxesLayout.Stacked ||
					yaxes_layout == YAxesLayout.Segmented))
				{
					// Forbid to overdraw on axis area.
					rect_default_drawing_order =
						new RectangleF(
						rect_view.Left,
						y,
						rect_view.Width,
						height);

					rect_default_drawing_order.Intersect(
						rect_view);
				}

				HY.SetClippingRectangle(
					rect_default_drawing_order);

				// Create path markers.
				XGraphic a_path_markers = null;
				// Path markers use the same segment top and height as the clip.
				if (h_rep_ser.m_cursorFillSetting != null)
				{
					a_path_markers = CreatePathMarkersForCursorFillings(
						h_rep_ser,
						position_start,
						position_end,
						y,
						height);
				}

				// High.
				if (0 < a_g_high_bars.Count)
				{
					RectangleF h_rect_restore =
						HY.GetViewport();

					// Outside DirectX9GDI, the bars set the gradient brush, the hatch fill starts
					// with optional path markers, and DrawHighLowSeriesRepetition fills the
					// background. With DirectX9GDI, each bar instead gets a SolidBrush of the fill
					// color and is drawn directly.
					if (GY.Renderer != RendererType.DirectX9GDI)
					{
						HY.ResetChartState();
						DrawFillColoredPath(a_g_high_bars);
						HY.BeginHatchFill();

						if (a_path_markers != null)
						{
							HY.SetHatchFillPath(a_path_markers);
						}

						DrawHighLowSeriesRepetition(
							h_rep_ser,
							false);
					}
					else
					{
						// Set used color to gdi brush.
						foreach (XGraphic it_graph in a_g_high_bars)
						{
							it_graph.Brush =
								new SolidBrush(h_rep_ser.m_fill.m_color);
						}

						HY.RGraphics(
							a_g_high_bars);
					}

					// The viewport read before the high bars becomes the clip again, so the low
					// bars do not inherit any clip change made while drawing.
					HY.SetClippingRectangle(h_rect_restore);
				}

				// Low.
				if (0 < a_g_low_bars.Count)
				{
					HY.GetViewport();

					// Low bars follow the same two paths, with bReverse true and m_fillReverse
					// used for the brushes.
					if (GY.Renderer != RendererType.DirectX9GDI)
					{
						HY.ResetChartState();
						DrawFillColoredPath(a_g_low_bars);
						HY.BeginHatchFill();

						if (a_path_markers != null)
						{
							HY.SetHatchFillPath(a_path_markers);
						}

						DrawHighLowSeriesRepetition(
							h_rep_ser,
							true);
					}
					else
					{
						// Set used color to gdi brush.
						foreach (XGraphic it_graph in a_g_low_bars)
						{
							it_graph.Brush =
								new SolidBrush(h_rep_ser.m_fillReverse.m_color);
						}

						HY.RGraphics(
							a_g_low_bars);
					}

					// Forbid to overdraw on axis area.
					HY.SetClippingRectangle(
						rect_default_drawing_order);
				}


				// Setup path markers.
				if (a_path_markers != null)
				{
					// A White-to-White gradient spanning 0,0 to SZ,RZ is attached with the path
					// markers before lines and shapes, so they get the same hatch setup.
					XGraphic h_fill_paint_100 =
						HY.CreateLinearGradientPaint(
						new RectangleF(
						0,
						0,
						SZ,
						RZ),
						0.0,
						System.Drawing.Color.White,
						System.Drawing.Color.White,
						0.0);

					HY.ResetChartState();
					HY.SetSingleAxisGradientBrush(
						h_fill_paint_100);
					HY.BeginHatchFill();

					HY.SetHatchFillPath(
						a_path_markers);
				}

				// Lines.
				if (0 < a_g_lines_low.Count)
				{
					// Low lines are drawn before high lines, and both come after the bars, so the
					// lines appear on top of the fills.
					HY.RGraphics(a_g_lines_low);
				}

				if (0 < a_g_lines_high.Count)
				{
					HY.RGraphics(a_g_lines_high);
				}

				// Shapes (low & high).
				if ((h_rep_ser.m_bPointsVisibleLow ||
					h_rep_ser.m_bPointsVisibleHigh))
				{
					if (0 < a_g_shape_low.Count)
					{
						HY.RGraphics(
							a_g_shape_low);
					}

					if (0 < a_g_shape_high.Count)
					{
						HY.RGraphics(
							a_g_shape_high);
					}
				}

				// Event markers.
				SetSeriesEventMarkersPositionsRepetition(
					position_start,
					position_end,
					h_rep_ser,
					0);

				// Statistics are updated after all drawing and marker placement for this series.
				h_rep_ser.UpdateStat();
			}
		}

		//********************************************************************************
		// DrawHighLowSeriesRepetition.
		//********************************************************************************
		private void DrawHighLowSeriesRepetition(
			HighLowSeriesBase s,
			bool bReverse)
		{
			// The limit coordinates set the band filled when m_bUseLimits is on, and the exceed
			// and deceed rectangles on either side of it.
			float coord_limit_low = s.m_fLowLimitCoord;
			float coord_limit_high = s.m_fHighLimitCoord;

			int rect_left = m_viewXY.ActiveViewPortRectangle.Left;
			int rect_top = m_viewXY.ActiveViewPortRectangle.Top;
			int rect_right = m_viewXY.ActiveViewPortRectangle.Right;
			int rect_bottom = m_viewXY.ActiveViewPortRectangle.Bottom;

			Color simpleModeColor = s.m_colorSimpleHighlight;

			// Highlighting applies when the mouse is not far and a highlight mode is set, or
			// whenever m_bNearMouse is true.
			bool bMouseHighlightNearTheSeries =
				(s.m_eMouseStatus != MouseStatus.MouseFarFromSeries &&
				s.m_mouseHighlight != MouseOverHighlight.None) ||
				s.m_bNearMouse == true;

			if (bMouseHighlightNearTheSeries)
			{
				if (s.m_mouseHighlight == MouseOverHighlight.Blink)
				{
					// Blink increments QZ and uses CZ. Any other mode keeps the simple highlight
					// color assigned above.
					QZ++;
					simpleModeColor = CZ;
				}
				else
				{
					simpleModeColor = s.m_colorSimpleHighlight;
				}
			}

			// The band's top is the smaller limit and its height the absolute difference. For
			// example, low 300 and high 100 give top 100 and height 200.
			float minimum = coord_limit_low < coord_limit_high ?
				coord_limit_low : coord_limit_high;
			float substraction = Math.Abs(coord_limit_low - coord_limit_high);
					
			if (s.m_bUseLimits)
			{
				// Main color:
				Rectangle rect_bg = new Rectangle(
					rect_left,
					(int)minimum,
					rect_right - rect_left,
					(int)substraction);

				// XOR picks the fill. High bars on a normal axis use m_fill and low bars use
				// m_fillReverse, and a reversed axis swaps the two.
				if (s.YAxis.m_bReversed ^ bReverse)
				{
					AddSolidFill(rect_bg, s.m_fillReverse, false);
				}
				else
				{
					AddSolidFill(rect_bg, s.m_fill, false);
				}

				// Simple mouse highlight.
				if (bMouseHighlightNearTheSeries)
				{
					// Override color.
					Fill simpleFill = new Fill(null);
					simpleFill.m_color = simpleModeColor;
					simpleFill.m_enumStyle = RectFillStyle.ColorOnly;
					simpleFill.m_enumGradientFillType = GradientFill.Solid;
					// The highlight fill covers the whole active viewport rectangle, not only the
					// band between the limits.
					AddSolidFill(m_viewXY.ActiveViewPortRectangle, simpleFill, false);
				}
					
				// High color (above).
				if (s.YAxis.m_bReversed)
				{
					// On a reversed axis, the exceed color runs from half a pixel above the high
					// limit to the bottom, and the deceed color from the top to half a pixel past
					// the low limit.
					HY.SetSolidRectangle(
						new RectangleF(
						rect_left,
						coord_limit_high - 0.5f,
						rect_right - rect_left,
						rect_bottom - coord_limit_high + 1),
						s.m_colorExceed);

					// Low color (below).
					HY.SetSolidRectangle(
						new RectangleF(
						rect_left,
						rect_top,
						rect_right - rect_left,
						coord_limit_low - rect_top + 0.5f),
						s.m_colorDeceed);
				}
				else
				{
					// On a normal axis with top 0, bottom 400, high 100 and low 300, the exceed
					// rectangle spans 0..100.5 and the deceed rectangle 299.5..400, overlapping
					// the band edges by half a pixel.
					HY.SetSolidRectangle(
						new RectangleF(
						rect_left,
						rect_top,
						rect_right - rect_left,
						coord_limit_high - rect_top + 0.5f),
						s.m_colorExceed);

					// Low color (below).
					HY.SetSolidRectangle(
						new RectangleF(
						rect_left,
						coord_limit_low - 0.5f,
						rect_right - rect_left,
						rect_bottom - coord_limit_low + 1),
						s.m_colorDeceed);
				}
			}
			else
			{
				// Main color.
				Rectangle rect_bg = new Rectangle(
					rect_left,
					rect_top,
					rect_right - rect_left,
					rect_bottom - rect_top);

				// Without limits, the whole active viewport rectangle gets one fill, chosen by the
				// same XOR rule.
				if (s.YAxis.m_bReversed ^ bReverse)
				{
					AddSolidFill(rect_bg, s.m_fillReverse, false);
				}
				else
				{
					AddSolidFill(rect_bg, s.m_fill, false);
				}
			}
		}

		//********************************************************************************
		// DrawFillColoredPath.
		//********************************************************************************
		private void DrawFillColoredPath(
			List<XGraphic> a_gList)
		{
			// This overload passes the whole list to SetSingleAxisGradientBrush in one call.
			HY.SetSingleAxisGradientBrush(a_gList);
		}

		//********************************************************************************
		// DrawFillColoredPath.
		//********************************************************************************
		private void DrawFillColoredPath(
			XGraphic h_g)
		{
			// This overload passes a single graphic to SetSingleAxisGradientBrush.
			HY.SetSingleAxisGradientBrush(h_g);
		}

		//********************************************************************************
		// DrawBars.
		//********************************************************************************
		private void DrawBars(
			Axes.AxisX h_axisX)
		{
			// DEFAULT
			if (m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Horizontal)
			{
				// Horizontal orientation goes to Draw2DBarsDefault and Vertical to
				// Draw2DBarChartMeta. Any other orientation value draws no bars.
				Draw2DBarsDefault(
					h_axisX,
					m_viewXY.ActiveViewPortArea);
			}
			else if (m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Vertical)
			{
				// META
				Draw2DBarChartMeta(
					h_axisX,
					m_viewXY.ActiveViewPortArea);
			}
		}

		#endregion
	}

	#endregion
}
