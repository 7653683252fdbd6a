/*
 * Draws the point-line series and high-low series bound to one X axis. For each visible series it
 * sets a clip rectangle, gets screen-space coordinates from the series, builds fill, error-bar,
 * line and point brushes from them, hands those to ER, and then places the series' event markers.
 * TKC handles point-line series, using UKC for error bars and VKC for markers. WKC handles
 * high-low series, drawing fills through YKC and XKC before calling VKC. Before asking a series
 * for coordinates, both draw methods save several of the series' fields, overwrite them with xMin,
 * -1 or 0, and put the saved values back after the call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
namespace Arction.LightningChartUltimate
{
  public sealed partial class LightningChartUltimate : UserControl, IChartNode
  {
    /// <summary>
    /// Returns at once when ER is null. For each visible series it draws, in order, the error bars,
    /// the line and the points, then calls VKC for event markers and ER.BB. The series'
    /// m_stat.VisibleXMin is set to xMin last.
    /// </summary>
    private void TKC(Axes.AxisX axisX, double xMin, double xMax)
    {
      if (ER == null)
        return;

      IList<SeriesXY.PointLineSeriesBase> listPointSeries = m_viewXY.GetLineSeriesOfAxisX(axisX);
      RectangleF originalRectangle = ER.MB();
      // One backdrop brush, built from the clip rectangle current on entry, is shared by every
      // series. It is passed to ER.AB in each BB/AB/CB/DB sequence that comes before a draw with a
      // line fill.
      A.OC backdropBrush = ER.KB(originalRectangle, 0, Color.White, Color.White, 0);
      YAxesLayout yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
      RectangleF graphRect = originalRectangle;
      foreach (SeriesXY.PointLineSeriesBase series in listPointSeries)
      {
        if (series.m_bVisible == false)
          continue;

        // A series whose Y axis is not in m_listYAxes is skipped entirely, including its markers.
        int axisIndex = this.m_viewXY.m_listYAxes.IndexOf(series.DB);
        if (axisIndex < 0)
          continue;

        if (yAxesLayout == YAxesLayout.Layered)
          axisIndex = 0;

        float top;
        float height;
        series.DB.GetGraphSegmentTopAndHeight(out top, out height);
        // With m_bLimitYToStackSegment set in Stacked or Segmented layout, the clip becomes the
        // series' Y segment band across the ZOB width, intersected with the full graph rectangle.
        // Otherwise the whole graph rectangle is used.
        if (series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
        {
          RectangleF rect = new RectangleF(m_viewXY.ZOB.Left, top, m_viewXY.ZOB.Width, height);
          rect.Intersect(graphRect);
          ER.NB(rect);
        }
        else
        {
          ER.NB(graphRect);
        }

        // lineFillBrush stays null unless HCB is set. When it is set, every error, line and point
        // draw below is preceded by the BB, AB(backdrop), CB, DB(lineFill) sequence.
        A.OC lineFillBrush = null;
        if (series.HCB != null)
        {
          lineFillBrush = MLC(series, xMin, xMax, top, height);
        }

        // Only PointLineSeries and FreeformPointLineSeries carry error bar settings, so other
        // PointLineSeriesBase types never reach UKC here.
        bool hasErrorSettings = false;
        if (series is SeriesXY.PointLineSeries)
        {
          SeriesXY.PointLineSeries pls = series as SeriesXY.PointLineSeries;
          hasErrorSettings = pls.m_errorBarSettings.m_bShowXError || pls.m_errorBarSettings.m_bShowYError;
        }
        else if (series is SeriesXY.FreeformPointLineSeries)
        {
          SeriesXY.FreeformPointLineSeries ffpls = series as SeriesXY.FreeformPointLineSeries;
          hasErrorSettings = ffpls.m_errorBarSettings.m_bShowXError || ffpls.m_errorBarSettings.m_bShowYError;
        }
        if (hasErrorSettings && series.UBB > 0)
        {
          // UKC is asked for segment 0, with originX equal to xMin and option 0. UKC itself also
          // requires the ErrorPoints points type, so this list can come back empty.
          List<A.OC> errorBrushes = UKC(series, xMin, xMax, 0, xMin, 0);
          if (lineFillBrush != null)
          {
            ER.BB();
            ER.AB(backdropBrush);
            ER.CB();
            ER.DB(lineFillBrush);
          }

          ER.V(errorBrushes);

          if (lineFillBrush != null)
            ER.BB();
        }

        if (series.m_bLineVisible && series.UBB > 0)
        {
          // EDB, MCB and, for freeform series, GFB are saved here. They are overwritten for the
          // FRB call and restored once the line has been drawn.
          double linesXPos = series.EDB;
          int digPenWidth = series.MCB;
          int connectWidth = 0;
          if (series is SeriesXY.FreeformPointLineSeries)
          {
            SeriesXY.FreeformPointLineSeries ffpls = series as SeriesXY.FreeformPointLineSeries;
            connectWidth = ffpls.GFB;
            ffpls.GFB = 0;
          }
          // The requested span is the axis's full width measured from xMin, not xMax. For example,
          // an axis from 0 to 10 with xMin 3 asks FRB for 3 to 13.
          double range = axisX.m_dMaximum - axisX.m_dMinimum;
          double minX = xMin;

          series.MCB = -1;
          series.EDB = xMin;
          PointFloat[] lineFP = series.FRB(minX, minX + range, QM, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, minX, 1, series.IDB);
          // A null result from FRB ends this series' iteration, so its points, markers and
          // VisibleXMin update are also skipped.
          if (lineFP == null)
            continue;

          float originalWidth = series.m_lineStyle.m_fWidth;
          // When GDI line compression is off and m_bTriggerGDIRender is set, the line width is
          // thinned to half the TCB–SCB span per point. It is capped at the style's own width and
          // floored at 0.01. For example, a span of 400 with 1000 points gives 0.2, while 10
          // points gives 20, which is capped back to an original width of 1.
          if (m_renderOptions != null && m_renderOptions.m_renderOptionsViewXY != null && !m_renderOptions.m_renderOptionsViewXY.m_bGDILineSeriesCompression && m_bTriggerGDIRender && 0 < lineFP.Length)
          {
            Single widthSpan = series.TCB - series.SCB;
            series.m_lineStyle.m_fWidth = widthSpan / (Single)lineFP.Length / 2;
            if (originalWidth < series.m_lineStyle.m_fWidth)
              series.m_lineStyle.m_fWidth = originalWidth;
            if (series.m_lineStyle.m_fWidth < 0.01f)
              series.m_lineStyle.m_fWidth = 0.01f;
          }

          if (lineFillBrush != null)
          {
            ER.BB();
            ER.AB(backdropBrush);
            ER.CB();
            ER.DB(lineFillBrush);
          }

          ER.V(ER.IB(lineFP, false, series.m_lineStyle, true));
          // The style width and the saved series fields are put back right after ER.IB, so the
          // thinned width does not persist in the series' line style.
          series.m_lineStyle.m_fWidth = originalWidth;
          series.EDB = linesXPos;
          series.MCB = digPenWidth;
          if (series is SeriesXY.FreeformPointLineSeries)
          {
            SeriesXY.FreeformPointLineSeries ffpls = series as SeriesXY.FreeformPointLineSeries;
            ffpls.GFB = connectWidth;
          }
        }
        // Points are drawn only when they are visible and PointCount is positive. LCB and PCB are
        // saved, replaced for the GRB call, and restored afterwards.
        if (series.m_bPointsVisible && 0 < series.PointCount)
        {
          double PointsYPos = series.LCB;
          int pointsWidth = series.PCB;
          series.LCB = xMin;
          series.PCB = -1;
          if (series is SeriesXY.FreeformPointLineSeries)
          {
            SeriesXY.FreeformPointLineSeries ffpls = series as SeriesXY.FreeformPointLineSeries;
            ffpls.IFB = 0;
          }
          // Unlike the line call, GRB is given xMin to xMax directly.
          PointFloat[] lineFP = series.GRB(xMin, xMax, QM, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, xMin, 1, series.IDB);
          if (lineFillBrush != null)
          {
            ER.BB();
            ER.AB(backdropBrush);
            ER.CB();
            ER.DB(lineFillBrush);
          }
          ER.V(ER.QB(lineFP, series.m_pointStyle));
          series.PCB = pointsWidth;
          series.LCB = PointsYPos;
        }
        VKC(xMin, xMax, series, 0);
        ER.BB();
        series.m_stat.VisibleXMin = xMin;
      }
    }
    /// <summary>
    /// Returns the X-error brushes followed by the Y-error brushes. The list is empty unless the
    /// series is a PointLineSeries or FreeformPointLineSeries whose points type is ErrorPoints and
    /// at least one error direction is shown.
    /// </summary>
    private List<A.OC> UKC(SeriesXY.PointLineSeriesBase series, double xMin, double xMax, int segment, double originX, int option)
    {
      List<A.OC> result = new List<A.OC>();
      if (series is SeriesXY.PointLineSeries || series is SeriesXY.FreeformPointLineSeries)
      {
        SeriesXY.PointLineSeries dLS = series as SeriesXY.PointLineSeries;
        SeriesXY.FreeformPointLineSeries fLS = series as SeriesXY.FreeformPointLineSeries;

        Views.ViewXY.ErrorBarSettings errorSettings = null;
        List<A.OC> listXBrushes = new List<A.OC>();
        List<A.OC> listYBrushes = new List<A.OC>();

        bool isErrorPointsStyle = false;
        if (dLS != null)
        {
          errorSettings = dLS.m_errorBarSettings;
          isErrorPointsStyle = dLS.m_pointsType == PointsType.ErrorPoints;
        }
        else if (fLS != null)
        {
          errorSettings = fLS.m_errorBarSettings;
          isErrorPointsStyle = fLS.m_pointsType == PointsType.ErrorPoints;
        }
        if (errorSettings != null && isErrorPointsStyle && (errorSettings.m_bShowXError || errorSettings.m_bShowYError))
        {
          int pointLength = errorSettings.m_iEndLength;
          SeriesErrorPoint[] errPoints = null;
          if (dLS != null)
          {
            // For a PointLineSeries, QFB, QHB and PHB are set to 0, -1 and xMin for the IRB call
            // and restored straight after it. A freeform series only needs KFB handled this way.
            int savedStart = dLS.QFB;
            int savedWidth = dLS.QHB;
            Double savedPosition = dLS.PHB;

            dLS.QFB = 0;
            dLS.QHB = -1;
            dLS.PHB = xMin;
            errPoints = dLS.IRB(xMin, xMax, QM, this.m_viewXY.m_iMarginLeft, this.m_viewXY.m_iMarginRight, segment, originX, option);

            dLS.QFB = savedStart;
            dLS.QHB = savedWidth;
            dLS.PHB = savedPosition;
          }
          else
          {
            int savedStart = fLS.KFB;

            fLS.KFB = 0;
            errPoints = fLS.IRB(xMin, xMax, QM, this.m_viewXY.m_iMarginLeft, this.m_viewXY.m_iMarginRight, segment, originX, option);

            fLS.KFB = savedStart;
          }

          // nullCount is simply the number of error points returned, and it is 0 when IRB returns
          // null.
          int nullCount = 0;
          if (errPoints != null)
            nullCount = errPoints.Length;

          if (errorSettings.m_bShowXError && nullCount > 0)
          {
            // Each error point gets six vertices, forming three segments. Vertices 0–1 are the
            // horizontal bar, 2–3 are the left end cap and 4–5 are the right end cap, each cap
            // m_iEndLength long. Example: X=100, Y=50, minus 10, plus 20, thickness 4, end length
            // 6. The bar runs from 92 to 118 (inset by 2 at each end), and the caps sit at X 90
            // and X 120, running from Y 47 to 53.
            PointFloat[] errPointFloats = new PointFloat[nullCount * 6];
            float adjustCenter = errorSettings.m_iXThickness / 2.0f; // Adjust the error bar to be drawn to the center of line.

            for (int i = 0; i < nullCount; i++)
            {
              float pointX = (float)errPoints[i].X;
              float pointY = (float)errPoints[i].Y;

              errPointFloats[i * 6].X = (float)(pointX - errPoints[i].ErrorXMinus + adjustCenter);
              errPointFloats[i * 6].Y = (float)pointY;

              errPointFloats[i * 6 + 1].X = (float)(pointX + errPoints[i].ErrorXPlus - adjustCenter);
              errPointFloats[i * 6 + 1].Y = (float)pointY;

              errPointFloats[i * 6 + 2].X = (float)(pointX - errPoints[i].ErrorXMinus);
              // pointLength / 2 is integer division. An end length of 7 therefore starts the cap 3
              // above the point and ends it 4 below.
              errPointFloats[i * 6 + 2].Y = pointY - pointLength / 2;

              errPointFloats[i * 6 + 3].X = (float)(pointX - errPoints[i].ErrorXMinus);
              errPointFloats[i * 6 + 3].Y = errPointFloats[i * 6 + 2].Y + pointLength;

              errPointFloats[i * 6 + 4].X = (float)(pointX + errPoints[i].ErrorXPlus);
              errPointFloats[i * 6 + 4].Y = errPointFloats[i * 6 + 2].Y;

              errPointFloats[i * 6 + 5].X = (float)(pointX + errPoints[i].ErrorXPlus);
              errPointFloats[i * 6 + 5].Y = errPointFloats[i * 6 + 3].Y;
            }
            LineStyle xLineStyle = new LineStyle(null);
            xLineStyle.m_fWidth = errorSettings.m_iXThickness;
            xLineStyle.m_color = errorSettings.m_colorX;

            // When C is nonzero or ZZ is true, the bar colour is mixed 50 with a highlight colour.
            // Blink uses ZL and increments OM, while Simple uses SimpleHighlightGradient.
            if (series.C != 0 || series.ZZ == true)
            {
              if (series.m_mouseHighlight == MouseOverHighlight.Blink)
              {
                OM++;
                xLineStyle.m_color = ChartTools.CalcGradient(xLineStyle.m_color, this.ZL, 50);
              }
              else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
              {
                xLineStyle.m_color = ChartTools.CalcGradient(xLineStyle.m_color, DefaultColors.SimpleHighlightGradient, 50);
              }
            }
            listXBrushes.Add(ER.IB(errPointFloats, true, xLineStyle, true));
          }
          if (errorSettings.m_bShowYError && errPoints != null && 0 < nullCount)
          {
            PointFloat[] errPointFloats = new PointFloat[nullCount * 6];
            float adjustCenter = errorSettings.m_iYThickness / 2.0f; // Adjust the error bar to be drawn to the center of line.
            // On a reversed Y axis the inset changes sign, so the bar ends still move toward the
            // point rather than away from it.
            if (series.DB.m_bReversed)
              adjustCenter = -adjustCenter;

            for (int i = 0; i < nullCount; i++)
            {
              float pointX = (float)errPoints[i].X;
              float pointY = (float)errPoints[i].Y;

              // The Y bar is vertical at pointX from pointY+ErrorYPlus to pointY−ErrorYMinus,
              // inset by adjustCenter. Vertices 2–5 form horizontal caps of length pointLength at
              // both ends.
              errPointFloats[i * 6].X = pointX;
              errPointFloats[i * 6].Y = (float)(pointY + errPoints[i].ErrorYPlus - adjustCenter);

              errPointFloats[i * 6 + 1].X = pointX;
              errPointFloats[i * 6 + 1].Y = (float)(pointY - errPoints[i].ErrorYMinus + adjustCenter);

              errPointFloats[i * 6 + 2].X = pointX - pointLength / 2;
              errPointFloats[i * 6 + 2].Y = (float)(pointY + errPoints[i].ErrorYPlus);

              errPointFloats[i * 6 + 3].X = errPointFloats[i * 6 + 2].X + pointLength;
              errPointFloats[i * 6 + 3].Y = (float)(pointY + errPoints[i].ErrorYPlus);

              errPointFloats[i * 6 + 4].X = errPointFloats[i * 6 + 2].X;
              errPointFloats[i * 6 + 4].Y = (float)(pointY - errPoints[i].ErrorYMinus);

              errPointFloats[i * 6 + 5].X = errPointFloats[i * 6 + 3].X;
              errPointFloats[i * 6 + 5].Y = (float)(pointY - errPoints[i].ErrorYMinus);
            }
            LineStyle yLineStyle = new LineStyle(null);
            yLineStyle.m_fWidth = errorSettings.m_iYThickness;
            yLineStyle.m_color = errorSettings.m_colorY;

            if (series.C != 0 || series.ZZ == true)
            {
              if (series.m_mouseHighlight == MouseOverHighlight.Blink)
              {
                OM++;
                yLineStyle.m_color = ChartTools.CalcGradient(yLineStyle.m_color, this.ZL, 50);
              }
              else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
              {
                yLineStyle.m_color = ChartTools.CalcGradient(yLineStyle.m_color, DefaultColors.SimpleHighlightGradient, 50);
              }
            }
            listYBrushes.Add(ER.IB(errPointFloats, true, yLineStyle, true));
          }
        }
        result.AddRange(listXBrushes);
        result.AddRange(listYBrushes);
      }
      return result;
    }
    /// <summary>
    /// Places every visible event marker of a PointLineSeriesBase or StockSeries. Other series
    /// types have an empty marker list. The method returns early if either axis is null. Entries
    /// are gathered through RKC and handed to ER.LB in one call, after which any tracking problems
    /// are reported through XBC.
    /// </summary>
    private void VKC(double xMin, double xMax, SeriesXY.SeriesBaseXY series, int segment)
    {
      PointFloat position = new PointFloat();
      if (series.DB == null || series.CB == null)
        return;

      float axisTop;
      float axisHeight;
      series.DB.GetGraphSegmentTopAndHeight(out axisTop, out axisHeight);

      bool invalidResolverData = false;
      bool notTrackable = false;
      List<A.GH> markerEntries = new List<A.GH>();   // Each entry is a visible event marker and cached solve result.
      IList<EventMarkers.SeriesEventMarker> listEventMarkers = new List<EventMarkers.SeriesEventMarker>();
      LightningChartUltimate.HF axisDelegateSolveXCoord = null;
      bool isPointLineSeries = false;
      if (series is SeriesXY.PointLineSeriesBase)
      {
        SeriesXY.PointLineSeriesBase pls = series as SeriesXY.PointLineSeriesBase;
        listEventMarkers = pls.m_listSeriesEventMarkers;
        axisDelegateSolveXCoord = new LightningChartUltimate.HF(pls.HRB);
        isPointLineSeries = pls.HDB;
      }
      else if (series is SeriesXY.StockSeries)
      {
        SeriesXY.StockSeries ss = series as SeriesXY.StockSeries;
        listEventMarkers = ss.m_listSeriesEventMarkers;
        axisDelegateSolveXCoord = new LightningChartUltimate.HF(ss.HRB);
      }

      bool canTrackSeries = series is SeriesXY.ITrackable;
      bool isHighLowSeries = series is SeriesXY.HighLowSeriesBase;

      RectangleF rectFGraph = ER.MB();
      foreach (EventMarkers.SeriesEventMarker marker in listEventMarkers)
      {
        if (marker.m_bVisible == false)
          continue;

        double pointXValue = 0;
        LineSeriesCoordinateSolveResult trackXInfo = new LineSeriesCoordinateSolveResult();
        trackXInfo.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
        trackXInfo.CoordTop = 0.0f;
        trackXInfo.CoordBottom = 0.0f;
        bool locationAlreadyCalculated = false;
        // When marker.BB is set, the marker's X comes from its stored AB position instead of
        // m_dXValue.
        if (marker.BB)
          pointXValue = marker.AB.X;
        else
          pointXValue = marker.m_dXValue;
        position.X = series.CB.BWB(pointXValue, xMin, xMax);
        if (marker.m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.TrackSeries) // Resolve X location at time position.
        {
          // The solver receives the pixel X rounded to an int. Its result is kept, so vertical
          // tracking below does not call the solver a second time.
          trackXInfo = axisDelegateSolveXCoord(MathRoutines.RoundToInt(position.X), segment);
          locationAlreadyCalculated = true;

          if (trackXInfo.SolveStatus == LineSeriesSolveStatus.OK && segment == 0) // Positioning algorithm does not support multicolor line series.
          {
            // Because && binds tighter than ||, the solved X is kept in three cases: when clipping
            // is off; when the axis scrolls in Triggered mode and X is inside the margins; or when
            // X lies within CB.RI horizontally. Any other case hides the marker.
            if (!marker.m_bClipInsideGraph || (series.CB.m_enumScrollMode == Axes.XAxisScrollMode.Triggered && (m_viewXY.m_iMarginLeft <= position.X && position.X < QM - m_viewXY.m_iMarginRight) || (series.CB.RI.Left <= position.X && position.X <= series.CB.RI.Right)))
            {
              position.X = trackXInfo.NearestX;
              if (marker.BB)
              {
                // For full smoothness, update nearest point time (or x) position visually if 'snap to nearest point' is enabled.
                series.CB.CoordToValue((int)position.X, out marker.AB.X, false);
              }
            }
            else
            {
              position.X = float.MinValue; // Not visible
            }
          }
        }
        switch (marker.m_enumVertPosition)
        {
          case SeriesEventMarkerVerticalPosition.TrackSeries:
            // Vertical tracking needs an ITrackable series. Otherwise the position becomes (0,0)
            // and notTrackable makes the method report SeriesIsNotTrackable once, after the loop.
            if (canTrackSeries)
            {
              if (!marker.m_bClipInsideGraph || (marker.m_dXValue >= xMin && marker.m_dXValue <= xMax))
              {
                if (!locationAlreadyCalculated)
                {
                  trackXInfo = axisDelegateSolveXCoord(MathRoutines.RoundToInt(position.X), segment);
                }
                if (trackXInfo.SolveStatus == LineSeriesSolveStatus.OK)
                {
                  // A high-low series pins the marker to CoordTop, while other series use the
                  // midpoint. For example, CoordTop 40 and CoordBottom 60 give 50.
                  if (isHighLowSeries)
                  {
                    position.Y = trackXInfo.CoordTop;
                  }
                  else
                  {
                    position.Y = (trackXInfo.CoordTop + trackXInfo.CoordBottom) / 2.0f;
                  }
                  // GK keeps the last tracked Y. A clipped marker whose X value falls outside xMin
                  // to xMax reuses it.
                  marker.GK = position.Y;
                }
              }
              else
              {
                position.Y = marker.GK; // Not visible.. Use previous value.
              }
              // A tracked marker on a series with HDB set triggers a single
              // InvalidSeriesResolverDataWithSeriesEventMarker report after the loop.
              if (isPointLineSeries)
                invalidResolverData = true;
            }
            else
            {
              position.X = 0;
              position.Y = 0;
              notTrackable = true;
            }
            break;

          case SeriesEventMarkerVerticalPosition.AtYValue:
            // AtYValue and ZeroLevel convert a data value to a pixel Y inside this series' Y
            // segment. The other cases use the segment's top, center or bottom directly, and
            // unknown values fall back to the center.
            position.Y = m_viewXY.BWB(pointXValue, marker.m_dYValue, axisTop, axisHeight, xMin, xMax, series.CB, series.DB).Y;
            break;

          case SeriesEventMarkerVerticalPosition.ZeroLevel:
            position.Y = m_viewXY.BWB(pointXValue, 0, axisTop, axisHeight, xMin, xMax, series.CB, series.DB).Y;
            break;

          case SeriesEventMarkerVerticalPosition.YAxisTop:
            position.Y = axisTop;
            break;

          case SeriesEventMarkerVerticalPosition.YAxisCenter:
            position.Y = axisTop + axisHeight / 2.0f;
            break;

          case SeriesEventMarkerVerticalPosition.YAxisBottom:
            position.Y = axisTop + axisHeight;
            break;

          default:
            position.Y = axisTop + axisHeight / 2.0f;
            break;
        }

        // Update marker pixel and value position storage.
        Axes.AxisX axisX = series.CB;
        Axes.AxisY axisY = series.DB;
        if (axisX == null)
          axisX = m_viewXY.m_listXAxes[0];
        if (axisY == null)
          axisY = m_viewXY.m_listYAxes[0];
        // BB markers take their pixel Y from the stored AB.Y when the series is not trackable or
        // the marker is positioned AtYValue. All other markers write their computed pixel position
        // back into AB as axis values.
        if (marker.BB)
        {
          if (!canTrackSeries || marker.m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
            position.Y = axisY.ValueToCoord(marker.AB.Y);
        }
        else
        {
          double valueX;
          double valueY;
          axisX.CoordToValue((int)position.X, out valueX, marker.m_bClipInsideGraph);
          axisY.CoordToValue(position.Y, out valueY);
          marker.AB = new PointDouble2D(valueX, valueY);
        }

        // The pixel offset is added after AB has been stored, so AB never includes the offset.
        position.X = position.X + marker.m_offset.m_iX;
        position.Y = position.Y + marker.m_offset.m_iY;

        // Restrict event markers to the chart view.
        if (!marker.m_bClipInsideGraph || (position.X + marker.m_symbol.m_fWidth / 2 >= m_viewXY.m_iMarginLeft && position.X - marker.m_symbol.m_fWidth / 2 <= QM - m_viewXY.m_iMarginRight))
        {
          // Unclipped markers get Rectangle.Empty as their clip, while clipped ones get the graph
          // rectangle captured before the loop.
          if (!marker.m_bClipInsideGraph)
            ER.NB(Rectangle.Empty);
          else
            ER.NB(rectFGraph);

          RKC(position.X, position.Y, marker, segment, ref markerEntries, false);
        }
      }
      if (0 < markerEntries.Count)
        ER.LB(markerEntries);

      if (invalidResolverData)
      {
        XBC(ErrorType.InvalidSeriesResolverDataWithSeriesEventMarker, this, global::A.TI.B(25414), "", false);
      }
      if (notTrackable)
      {
        XBC(ErrorType.SeriesIsNotTrackable, this, global::A.TI.B(24978), "", false);
      }
    }
    /// <summary>
    /// Draws each visible high-low series that has both axes set. It first collects fill and
    /// reverse-fill brushes, low and high line brushes, and low and high point brushes. It then
    /// draws fills, the line-fill backdrop, low lines, high lines, low points and high points, and
    /// ends with VKC and CQB.
    /// </summary>
    private void WKC(Axes.AxisX axisX, double xMin, double xMax)
    {
      if (ER == null)
        return;

      IList<SeriesXY.HighLowSeriesBase> listSeries = m_viewXY.GetHighLowSeriesOfAxisX(axisX);

      RectangleF rectFGraph = ER.MB();
      // Falls back to Layered when there is no axis layout object.
      YAxesLayout yAxesLayout = YAxesLayout.Layered;
      if (m_viewXY.m_axisLayout != null)
        yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

      foreach (SeriesXY.HighLowSeriesBase series in listSeries)
      {
        if (series.m_bVisible && series.DB != null && series.CB != null)
        {
          int YBrush = m_viewXY.m_listYAxes.IndexOf(series.DB);
          if (m_viewXY.m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
            YBrush = 0;

          if (YBrush < 0)
            continue;

          bool bReversed = series.CB.m_bReversed;

          List<A.OC> fillBrushes = new List<A.OC>();
          List<A.OC> reverseFillBrushes = new List<A.OC>();
          List<A.OC> lowLineBrushes = new List<A.OC>();
          List<A.OC> highLineBrushes = new List<A.OC>();
          List<A.OC> pointsBrushLow = new List<A.OC>();
          List<A.OC> pointsBrushHigh = new List<A.OC>();
          // MCB, PCB, EDB and LCB are saved and overwritten for the HVC and GRB calls. All four
          // are restored before any drawing starts.
          int savedLineWidth = series.MCB;
          int savedPointsWidth = series.PCB;
          double savedLinePos = series.EDB;
          double savedPointsPos = series.LCB;

          series.EDB = xMin;
          series.LCB = xMin;
          series.MCB = -1;
          series.PCB = -1;
          A.IH[] points = series.HVC(xMin, xMax, QM, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, xMin, 1, 0);
          if (points != null)
          {
            List<A.OC> reverseBrushes = null;
            // TB builds the normal fill brushes and, through the out parameter, the reverse fill
            // brushes. It uses LEB, KEB and the X axis's reversed flag.
            List<A.OC> brushes = ER.TB(points, series.LEB, series.KEB, bReversed, out reverseBrushes);
            fillBrushes.AddRange(brushes);
            reverseFillBrushes.AddRange(reverseBrushes);

            if (series.m_bLineVisible || series.m_bLineVisibleLow)
            {
              bool highVisible = series.m_bLineVisible;
              bool lowVisible = series.m_bLineVisibleLow;
              List<A.OC> listTempLines;
              listTempLines = ER.IB(points, lowVisible, highVisible, series.m_lineStyleLow, series.m_lineStyle);
              // The returned list holds the low line brush at index 0 and the high line brush at
              // index 1. A null entry is left out of the draw lists.
              if (listTempLines[0] != null)
                lowLineBrushes.Add(listTempLines[0]);
              if (listTempLines[1] != null)
                highLineBrushes.Add(listTempLines[1]);
            }
          }

          if (series.m_bPointsVisibleHigh || series.m_bPointsVisibleLow)
          {
            if (series.m_pointStyleHigh != null || series.m_pointStyleLow != null)
            {
              PointFloat[] lowPoints = null;
              PointFloat[] highPoints = series.GRB(xMin, xMax, QM, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, xMin, 1, out lowPoints, 0);
              if (highPoints != null)
              {
                PointShapeStyle lowStyle;
                PointShapeStyle highStyle;
                // An AreaSeries never draws its low points, even when m_bPointsVisibleLow is set.
                lowStyle = (series.m_bPointsVisibleLow) ? ((series is SeriesXY.AreaSeries) ? null : series.m_pointStyleLow) : null;
                highStyle = (series.m_bPointsVisibleHigh) ? (series.m_pointStyleHigh) : null;
                if (lowStyle != null)
                  pointsBrushLow.Add(ER.QB(lowPoints, lowStyle));
                if (highStyle != null)
                  pointsBrushHigh.Add(ER.QB(highPoints, highStyle));
              }
            }
          }

          series.MCB = savedLineWidth;
          series.PCB = savedPointsWidth;
          series.EDB = savedLinePos;
          series.LCB = savedPointsPos;

          float axisTopY;
          float axisHeightY;
          series.DB.GetGraphSegmentTopAndHeight(out axisTopY, out axisHeightY);
          RectangleF graphAreaRect = rectFGraph;
          if (series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
          {
            graphAreaRect = new RectangleF(rectFGraph.Left, axisTopY, rectFGraph.Width, axisHeightY);
            graphAreaRect.Intersect(rectFGraph);
          }
          ER.NB(graphAreaRect);
          A.OC lineBrushes = null;
          if (series.HCB != null)
          {
            lineBrushes = MLC(series, xMin, xMax, axisTopY, axisHeightY);
          }
          if (0 < fillBrushes.Count)
          {
            RectangleF savedClip = ER.MB();
            // Unless DR.A equals LC.H, the fill is drawn through BB, YKC, CB, an optional DB with
            // the line-fill brush, and XKC. In the LC.H case, each brush's G is replaced by a
            // solid brush of the fill colour and drawn with V.
            if (DR.A != global::A.LC.H)
            {
              ER.BB();
              YKC(fillBrushes);
              ER.CB();
              if (lineBrushes != null)
                ER.DB(lineBrushes);
              XKC(series, false);
            }
            else
            {
              foreach (A.OC baseSeriesBrush in fillBrushes)
                baseSeriesBrush.G = new System.Drawing.SolidBrush(series.m_fill.m_color);
              ER.V(fillBrushes);
            }
            ER.NB(savedClip);
          }
          if (0 < reverseFillBrushes.Count)
          {
            ER.MB();
            if (DR.A != global::A.LC.H)
            {
              ER.BB();
              YKC(reverseFillBrushes);
              ER.CB();
              if (lineBrushes != null)
                ER.DB(lineBrushes);
              XKC(series, true);
            }
            else
            {
              foreach (A.OC baseSeriesBrush in reverseFillBrushes)
                baseSeriesBrush.G = new System.Drawing.SolidBrush(series.m_fillReverse.m_color);
              ER.V(reverseFillBrushes);
            }
            ER.NB(graphAreaRect);
          }

          // Line fill.
          if (lineBrushes != null)
          {
            // This backdrop spans 0,0 to QM by PM, not the clip rectangle used by TKC.
            A.OC backdropBrush = ER.KB(new RectangleF(0, 0, QM, PM), 0, Color.White, Color.White, 0);
            ER.BB();
            ER.AB(backdropBrush);
            ER.CB();
            ER.DB(lineBrushes);
          }

          if (0 < lowLineBrushes.Count)
            ER.V(lowLineBrushes);
          if (0 < highLineBrushes.Count)
            ER.V(highLineBrushes);

          if (series.m_bPointsVisibleLow || series.m_bPointsVisibleHigh)
          {
            if (0 < pointsBrushLow.Count)
              ER.V(pointsBrushLow);
            if (0 < pointsBrushHigh.Count)
              ER.V(pointsBrushHigh);
          }

          VKC(xMin, xMax, series, 0);
          series.CQB();
        }
      }
    }
    /// <summary>
    /// Fills the YOB rectangle with m_fill or m_fillReverse. When m_bUseLimits is set, it fills
    /// only the band between LEB and KEB, then paints the exceed and deceed strips outside that
    /// band.
    /// </summary>
    private void XKC(SeriesXY.HighLowSeriesBase series, bool bReverseFill)
    {
      float x = series.LEB;
      float xy = series.KEB;
      int left = m_viewXY.YOB.Left;
      int top = m_viewXY.YOB.Top;
      int right = m_viewXY.YOB.Right;
      int bottom = m_viewXY.YOB.Bottom;

      Color highlightColor = series.m_colorSimpleHighlight;
      // && binds tighter than ||, so ZZ alone is enough to highlight, even when the highlight mode
      // is None.
      bool highlighted = series.C != 0 && series.m_mouseHighlight != MouseOverHighlight.None || series.ZZ == true;
      if (highlighted)
      {
        if (series.m_mouseHighlight == MouseOverHighlight.Blink)
        {
          OM++;
          highlightColor = this.AM;
        }
        else
          highlightColor = series.m_colorSimpleHighlight;
      }

      // The band's top is the smaller of the two limits and its height is their difference. For
      // example, LEB 120 and KEB 80 give a top of 80 and a height of 40.
      float top2 = Math.Min(x, xy);
      float height = Math.Abs(x - xy);

      if (series.m_bUseLimits)
      {
        Rectangle limitsRect = new Rectangle(left, unchecked((int)top2), right - left, (int)height);
        // The reversed Y axis flag XOR bReverseFill selects the fill. A normal axis with reverse
        // fill uses m_fillReverse, and a reversed axis with reverse fill uses m_fill.
        if ((series.DB.m_bReversed) ^ bReverseFill)
          DMC(limitsRect, series.m_fillReverse, false);
        else
          DMC(limitsRect, series.m_fill, false);

        if (highlighted)
        {
          Fill highlightFill = new Fill(null);
          highlightFill.m_color = highlightColor;
          highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
          highlightFill.m_enumGradientFillType = GradientFill.Solid;
          // The highlight is painted over the whole YOB rectangle, not just the limits band.
          DMC(m_viewXY.YOB, highlightFill, false);
        }
        // The exceed and deceed strips swap sides when the Y axis is reversed. The half-pixel
        // extensions make each strip overlap its limit line.
        if (series.DB.m_bReversed)
        {
          ER.OB(new RectangleF(left, xy - 0.5f, right - left, bottom - xy + 1), series.m_colorExceed);
          ER.OB(new RectangleF(left, top, right - left, x - top + 0.5f), series.m_colorDeceed);
        }
        else
        {
          ER.OB(new RectangleF(left, top, right - left, xy - top + 0.5f), series.m_colorExceed);
          ER.OB(new RectangleF(left, x - 0.5f, right - left, bottom - x + 1), series.m_colorDeceed);
        }
      }
      else
      {
        Rectangle areaRect = new Rectangle(left, top, right - left, bottom - top);
        if ((series.DB.m_bReversed) ^ bReverseFill)
          DMC(areaRect, series.m_fillReverse, false);
        else
          DMC(areaRect, series.m_fill, false);
      }
    }
    /// <summary>
    /// Both YKC overloads pass their argument straight to ER.AB.
    /// </summary>
    private void YKC(List<A.OC> brushes)
    {
      ER.AB(brushes);
    }
    private void YKC(A.OC brush)
    {
      ER.AB(brush);
    }
    /// <summary>
    /// Horizontal bars go to ALC and vertical bars to BLC, both with ZOB. Any other orientation
    /// draws nothing.
    /// </summary>
    private void ZKC(Axes.AxisX axisX)
    {
      if (m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Horizontal)
      {
        this.ALC(axisX, m_viewXY.ZOB);
        return;
      }
      if (m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Vertical)
      {
        this.BLC(axisX, m_viewXY.ZOB);
      }
    }
  }
}
