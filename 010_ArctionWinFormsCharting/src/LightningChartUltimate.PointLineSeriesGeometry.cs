/*
 * Builds and caches the render geometry for point-line series in the XY view. DrawPointLineSeries
 * turns one series into line and marker pieces for one draw-data type, while DrawStockSeries
 * checks a stock series' axes and data and then hands it to CalculateStockSeriesDrawData. On each
 * call the line and points are either rebuilt from the data, through the series'
 * CreateLineDrawData or CreatePointsDrawData and the m_rd engine calls, or, when nothing needs
 * rebuilding, the pieces already held are moved by a pixel offset while the X axis scrolls. The
 * state carried between calls lives on the series: the last xMax drawn for lines and points, the
 * scroll start pixel and value, the previous data indices, the pattern shift and the last xMin in
 * m_stat.VisibleXMin. Each call therefore depends on what the previous call for that series
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.RenderingDefinitions;
using ChartInternals;

#pragma warning disable 1591
namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : UserControl, IChartNode
   {
      #region VIEW XY

      ///<param name="seriesBase">Series to draw data to.</param>
      ///<param name="drawDataType">Draw data type index.</param>
      ///<param name="xMin">Min x.</param>
      ///<param name="xMax">Max x.</param>
      ///<param name="yMin">Min y.</param>
      ///<param name="updateCount">Update count.</param>
      ///<param name="resetCachedArrays">Determines if cached draw data is reset.</param>
      void DrawPointLineSeries(PointLineSeriesBase seriesBase, int drawDataType, double xMin, double xMax, double yMin, int updateCount, bool resetCachedArrays)
      {
         // The flag is cleared and evaluated again on every call, so a series draws again once its
         // data no longer holds non-finite values. While such values are present, nothing is built
         // and none of the cached state below changes.
         seriesBase.m_bHasNonFiniteData = false;
         seriesBase.EvaluateHasNonFiniteData(ref seriesBase.m_bHasNonFiniteData);
         if (seriesBase.m_bHasNonFiniteData)
            return;

         // Without m_rd there is nothing to call, and returning here leaves the change flags and
         // scroll state as they were for a later call.
         if (m_rd == null)
            return;
         // A negative assigned X or Y axis index means the series is not bound to an axis, and it
         // is skipped without an error.
         if (seriesBase.m_iAssignXAxisIndex < 0 || seriesBase.m_iAssignYAxisIndex < 0)
            return;
         // Axes are bound on demand. AssignAxes runs only when AxisAssigned reports no binding to
         // m_viewXY, and it runs before XAxis and YAxis are read below.
         if (!seriesBase.AxisAssigned(m_viewXY))
            seriesBase.AssignAxes(m_viewXY);
         // An axis index that does not fit an axis style with IndividualYAxis enabled is a
         // configuration error and throws, unlike the quiet returns above.
         if (!m_viewXY.AreAxesAssignedToAxisStyleEnabledYAxes(seriesBase))
            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "One of the axis styles with enabled IndividualYAxis feature assigned with invalid Y axis index.", false);

         // From here on, xAxis supplies the scroll mode, XRangeChanged and every value-to-pixel
         // conversion used to offset cached pieces.
         AxisX xAxis = seriesBase.XAxis;
         if (xAxis == null)
            return;
         if (seriesBase.m_iAssignXAxisIndex < 0)
            return;

         // This is the X-axis counterpart of the Y check above, and it runs only once an X axis is
         // known.
         if (!m_viewXY.AreAxesAssignedToAxisStyleEnabledXAxes(seriesBase))
            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "One of the axis styles with enabled IndividualXAxis feature assigned with invalid X axis index.", false);

         // A missing Y axis ends the call before any change flag is consumed.
         if (seriesBase.YAxis == null)
            return;
         if (seriesBase.m_iAssignYAxisIndex < 0)
            return;

         // drawLine and drawPoints decide whether pieces are rebuilt. As the test before each
         // build step shows, drawLine counts only for draw-data type 0 and drawPoints only for
         // type 1. scrollAllowed marks the case where cached pieces are moved instead of rebuilt.
         bool drawLine = false;
         bool drawPoints = false;
         bool scrollAllowed = false;

         // At most one of serie and serie2 is set, according to the series' runtime type. Both
         // stay null for any other point-line series, which then has no error bars.
         PointLineSeries serie = null;//Used when working with pointline series
         FreeformPointLineSeries serie2 = null;//Used when working with freeformpointline series
         bool errorBars = false;
         if (seriesBase is PointLineSeries)
         {
            serie = seriesBase as PointLineSeries;
            errorBars = (serie.m_errorBarSettings.m_bShowXError || serie.m_errorBarSettings.m_bShowYError);
         }
         else if (seriesBase is FreeformPointLineSeries)
         {
            serie2 = seriesBase as FreeformPointLineSeries;
            errorBars = (serie2.m_errorBarSettings.m_bShowXError || serie2.m_errorBarSettings.m_bShowYError);
         }
         // resetCachedArrays forces a rebuild only for type 0 and only when the X axis has a
         // viewport index of zero or more. Type 1 is rebuilt only when its own change flag is set.
         if (resetCachedArrays && drawDataType == 0 && 0 <= xAxis.ViewPortIndex)
            seriesBase.m_aHasPointsChangedSinceLastDrawdataUpdate[drawDataType] = true;
         // The change flag for this type is consumed here: it raises the rebuild flag and is then
         // cleared, so the same change does not cause a rebuild on the next call.
         if (seriesBase.m_aHasPointsChangedSinceLastDrawdataUpdate[drawDataType])
         {
            if (drawDataType == 0)
               drawLine = true;
            else
               drawPoints = true;
            seriesBase.m_aHasPointsChangedSinceLastDrawdataUpdate[drawDataType] = false;
         }
         // drawLine1 keeps the rebuild decision taken from the change flag alone, before the
         // empty-buffer and scroll rules below can raise drawLine.
         bool drawLine1 = drawLine;
         // While the X axis is scrolled away from position zero, ChangeGeometryShader is called on
         // every draw, whether or not anything is rebuilt.
         if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling && xAxis.ScrollPosition != 0)
            m_rd.ChangeGeometryShader();

         // usedIndex selects which slot of the series' geometry buffers this call reads and fills.
         // It is read again after the points are created.
         int usedIndex = seriesBase.GetCurrentUsedShiftOfDrawDataBuffersF();
         // A visible line whose buffer slot holds no pieces is rebuilt, for example on its first
         // draw.
         if (seriesBase.m_bLineVisible && seriesBase.m_geometryBuffers != null && seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas.Count == 0)
            drawLine = true;

         // Because && binds tighter than ||, this holds in three cases. The first is a visible
         // line whose last xMax differs from xMax. The second is visible points whose last xMax
         // differs from xMax. The third is a PointLineSeries with error bars whose start differs
         // from xMax, whose previous data index is before its last point and whose X range
         // changed.
         if (seriesBase.m_bLineVisible && xMax != seriesBase.LineLastXMax || seriesBase.m_bPointsVisible && xMax != seriesBase.PointsLastXMax || errorBars && serie != null && xMax != serie.LXAxisStart && seriesBase.m_iPreviousDataAxisIndex < seriesBase.PointCount - 1 && xAxis.XRangeChanged)
         {
            // Only the scrolling mode turns an X-max change into a rebuild here; the other modes
            // rely on the change flag and the empty-buffer rule.
            if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
            {
               // m_boolClearAxisChangeCache is a one-shot request. It forces a rebuild with
               // scrolling allowed and is cleared so that it acts once.
               if (seriesBase.m_boolClearAxisChangeCache)
               {
                  scrollAllowed = true;
                  drawLine = true;
                  seriesBase.m_boolClearAxisChangeCache = false;
               }
               else if (seriesBase.m_iPreviousDataAxisIndex < seriesBase.PointCount - 1 && seriesBase.m_bLineVisible || seriesBase.m_iPreviousPointsDataIndex < seriesBase.PointCount - 1 && seriesBase.m_bPointsVisible)
               {
                  // If points remain past the previously consumed index, a rebuild is requested
                  // with scrolling allowed. This does not happen when the change flag already
                  // asked for a rebuild (drawLine1), and then scrollAllowed stays false.
                  if (!drawLine1)
                  {
                     scrollAllowed = true;
                     drawLine = true;
                  }
               }
            }
         }
         // vpIndex is the Y axis' position in the view's list. A Y axis the view does not hold
         // ends the call, even in the layered layout.
         int vpIndex = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(seriesBase.YAxis) : -1;
         if (vpIndex < 0)
            return;
         YAxesLayout yAxesLayout = YAxesLayout.Layered;
         if (m_viewXY.m_axisLayout != null)
            yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
         // In the layered layout the index passed to DrawErrorBars is 0 for every Y axis.
         if (yAxesLayout == YAxesLayout.Layered)
         {
            vpIndex = 0;
         }
         // lineShift is the horizontal pixel offset applied to cached pieces. It is recomputed in
         // several steps below, and the value set last before a combine or shift call is the one
         // used.
         float lineShift = 0;
         double lineTimeV = 0;
         // timeV2 is the xMin stored by the previous call. Pieces that are not rebuilt are shifted
         // by how far that minimum has moved on screen.
         double timeV2 = seriesBase.m_stat.VisibleXMin;
         // Error bars are handled before the line. DrawErrorBars runs only when this draw-data
         // type is being rebuilt; otherwise the cached bar pieces are only offset.
         if (errorBars)
         {
            int addStart = 0;
            serie = seriesBase as PointLineSeries;
            serie2 = seriesBase as FreeformPointLineSeries;

            // addStart becomes 1 for an empty type 0 error-bar list and 2 for an empty type 1
            // list. It stays 0 when pieces already exist, and it is passed on to DrawErrorBars.
            if ((drawDataType == 0 && drawLine) || (drawDataType == 1 && drawPoints))
            {
               if (serie != null)
               {
                  // For a PointLineSeries, the error bars' own scroll start value gates the offset
                  // below. A FreeformPointLineSeries uses 0.0, so its start-value test always
                  // passes.
                  lineTimeV = serie.ErrorBarsScrollStartValue;
                  if (drawDataType == 0)
                  {
                     if (serie.ErrorBarDrawData.Count == 0)
                        addStart = 1;
                  }
                  else if (serie.ErrorBarDrawDataType1.Count == 0)
                        addStart = 2;
               }
               else if (serie2 != null)
               {
                  lineTimeV = 0.0;
                  if (drawDataType == 0)
                  {
                     if (serie2.ErrorBarDrawData.Count == 0)
                        addStart = 1;
                  }
                  else if (serie2.ErrorBarDrawDataType1.Count == 0)
                        addStart = 2;
               }
               // A scroll start value of double.MinValue leaves the cached error-bar pieces where
               // they are.
               if (xAxis.XRangeChanged && lineTimeV != double.MinValue)
               {
                  if (serie != null)
                  {
                     // shiftBy is the pixel distance from the previous error-bar start to the new
                     // xMax on the current axis range. For example, an old start at 480 px and
                     // xMax at 500 px give -20.
                     float shiftBy = xAxis.ValueToPixelPosCoordR(serie.LXAxisStart, false) - xAxis.ValueToPixelPosCoordR(xMax, false);
                     // The cached pieces are copied into a new list for ShiftDataX. The list is
                     // then cleared and refilled with the single returned object, so afterwards it
                     // holds one piece. Bars and caps are treated the same way.
                     object X = m_rd.ShiftDataX(new List<object>(serie.ErrorBarDrawData), shiftBy);
                     serie.ErrorBarDrawData.Clear();
                     serie.ErrorBarDrawData.Add(X);
                     object Y = m_rd.ShiftDataX(new List<object>(serie.ErrorBarCapDrawData), shiftBy);
                     serie.ErrorBarCapDrawData.Clear();
                     serie.ErrorBarCapDrawData.Add(Y);
                  }
                  else if (serie2 != null)
                  {
                     // For a freeform series the offset passed to ShiftDataX is zero.
                     float shiftBy = 0;
                     object X = m_rd.ShiftDataX(new List<object>(serie2.ErrorBarDrawData), shiftBy);
                     serie2.ErrorBarDrawData.Clear();
                     serie2.ErrorBarDrawData.Add(X);
                     object Y = m_rd.ShiftDataX(new List<object>(serie2.ErrorBarCapDrawData), shiftBy);
                     serie2.ErrorBarCapDrawData.Clear();
                     serie2.ErrorBarCapDrawData.Add(Y);
                  }
               }
               DrawErrorBars(seriesBase, xMin, xMax, drawDataType, yMin, vpIndex, addStart);
            }
            else
            {
               // When this type is not rebuilt, the offset comes from the line's last xMax if the
               // line is visible and from the points' last xMax otherwise, so the bars follow
               // whichever of the two is drawn.
               if (seriesBase.m_bLineVisible)
               {
                  lineTimeV = seriesBase.LineScrollStartValue;
                  lineShift = xAxis.ValueToPixelPosCoordR(seriesBase.LineLastXMax, false) - xAxis.ValueToPixelPosCoordR(xMax, false);
               }
               else
               {
                  lineTimeV = seriesBase.PointsScrollStartValue;
                  lineShift = xAxis.ValueToPixelPosCoordR(seriesBase.PointsLastXMax, false) - xAxis.ValueToPixelPosCoordR(xMax, false);
               }
               if (xAxis.XRangeChanged && lineTimeV != double.MinValue)
               {
                  if (serie != null)
                  {
                     object X = m_rd.ShiftDataX(new List<object>(serie.ErrorBarDrawData), lineShift);
                     serie.ErrorBarDrawData.Clear();
                     serie.ErrorBarDrawData.Add(X);
                     object Y = m_rd.ShiftDataX(new List<object>(serie.ErrorBarCapDrawData), lineShift);
                     serie.ErrorBarCapDrawData.Clear();
                     serie.ErrorBarCapDrawData.Add(Y);
                  }
                  else if (serie2 != null)
                  {
                     object X = m_rd.ShiftDataX(new List<object>(serie2.ErrorBarDrawData), lineShift);
                     serie2.ErrorBarDrawData.Clear();
                     serie2.ErrorBarDrawData.Add(X);
                     object Y = m_rd.ShiftDataX(new List<object>(serie2.ErrorBarCapDrawData), lineShift);
                     serie2.ErrorBarCapDrawData.Clear();
                     serie2.ErrorBarCapDrawData.Add(Y);
                  }
               }
            }
            // LXAxisStart records this xMax for the next call's comparison and offset, whether or
            // not pieces were rebuilt.
            if (serie != null)
               serie.LXAxisStart = xMax;
         }
         // height is the series' stored Y-axis start pixel height. It feeds the create calls and
         // the rounding of the first segment's offset, and it is written back when scrolling.
         float height;
         height = seriesBase.YAxisStart_PixelHeight;

         if (seriesBase.m_bLineVisible)
         {
            // Any temporary piece left from an earlier call is released before new line geometry
            // is built into the same field.
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref seriesBase.m_drawDataTemp);
            bool axisShifting = false;
            // The scroll start pixel, start value and previous data index are read before
            // CreateLineDrawData, so they can be put back if nothing is kept.
            lineTimeV = seriesBase.LineScrollStartValue;
            float axisStart = seriesBase.LineScrollStartPixel;
            int dataIndexPrev = seriesBase.m_iPreviousDataAxisIndex;
            bool doClipping = false;

            // This flag is passed to MakeLineDrawData. It is true when the previous data index is
            // above 0 or equals -2; 0 and -1 give false.
            bool useMinMaxDecimationOrOnlyNewDataCombining = (dataIndexPrev > 0 || seriesBase.m_iPreviousDataAxisIndex == -2);
            bool bMinMaxDecimationIsEnabled = seriesBase.MinimumMaximumDecimationEnabled();
            // Stepping between data points is honoured only for FreeformPointLineSeries, even if
            // another series reports it as enabled.
            bool bStepBetweenDataPoints = seriesBase.IsStepBetweenPointsEnabled() && seriesBase is FreeformPointLineSeries;
            List<int[]> segmentSplitIndices = null;
            // This is the rebuild path. Only drawLine for type 0 or drawPoints for type 1 leads
            // here; otherwise the cached line pieces are at most moved.
            if (drawDataType == 0 && drawLine || (drawDataType == 1 && drawPoints))
            {
               if (serie2 != null)
               {
                  // Its line is solved whole each time, from its first point: that line replaces
                  // the pieces the buffer holds and goes to the engine unshifted.
                  serie2.m_iLineViewPathStartIndex = serie2.m_iLineSecondaryPathStartIndex = 0;
                  Arction.RenderingEngine.DrawData.Dispose(drawDataType == 0 ? seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas : seriesBase.geometry_data_lines_y_drawData);
               }
               // addStart is 1 for an empty type 0 slot, 2 for an empty type 1 list and 0
               // otherwise, and it is passed to CreateLineDrawData.
               int addStart = 0;
               if (drawDataType == 0)
               {
                  if (seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas.Count == 0)
                     addStart = 1;
               }
               else if (seriesBase.geometry_data_lines_y_drawData.Count == 0)
                     addStart = 2;

               // CreateLineDrawData returns one screen-point array per segment, plus per-array
               // split indices through segmentSplitIndices. Its effect on m_iPreviousDataAxisIndex
               // is checked on the next line.
               List<Arction.RenderingDefinitions.PointFloat[]> drawDataArray = seriesBase.CreateLineDrawData(xMin, xMax, au, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, drawDataType, yMin, addStart, height, bStepBetweenDataPoints, out segmentSplitIndices, true);
               // doClipping means the new segments are stored. It is true when the previous data
               // index differs after CreateLineDrawData, and always for a FreeformPointLineSeries.
               doClipping = dataIndexPrev != seriesBase.m_iPreviousDataAxisIndex || seriesBase is FreeformPointLineSeries;
               // On a scrolling axis, lineShift here is the pixel position of the line's scroll
               // start value minus its recorded start pixel. For example, a start value now at 300
               // px with a stored start of 310 px gives -10.
               if (doClipping || bMinMaxDecimationIsEnabled && seriesBase.m_bInitializeScrollingAI)
               {
                  if (xAxis.XRangeChanged && lineTimeV != double.MinValue && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                  {
                     lineShift = xAxis.ValueToPixelPosCoordR(lineTimeV, false) - axisStart;
                     if (seriesBase.m_bScrollModeShiftPixelRounding)
                        lineShift = ShiftPixelRounding(seriesBase, lineShift);
                  }
               }
               // startShift is where the previous build ended in X (m_patternShift); the first new
               // segment is snapped to it below.
               float startShift = seriesBase.m_patternShift;
               if (drawDataArray != null && 0 < drawDataArray.Count)
               {
                  // Two-point segments are stored even without doClipping when the axis treats its
                  // start and end as infinite for this draw-data type.
                  bool clipToViewport = xAxis.TreatStartAndEndAsInfinityForAxisViewport(drawDataType);
                  bool bDrawnSomething = false;
                  for (int drawDataArrayIndex = 0; drawDataArrayIndex < drawDataArray.Count; drawDataArrayIndex++)
                  {
                     Arction.RenderingDefinitions.PointFloat[] drawData = drawDataArray[drawDataArrayIndex];
                     if (doClipping || clipToViewport && drawData.Length == 2)
                     {
                        if (drawDataType == 0)
                        {
                           // A leftover temporary piece is released before MakeLineDrawData fills
                           // m_drawDataTemp again.
                           if (seriesBase.m_geometryBuffers != null && 0 < seriesBase.m_geometryBuffers.Count && 0 < seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas.Count)
                              Arction.RenderingEngine.DrawData.DisposeAndNull(ref seriesBase.m_drawDataTemp);
                        }
                        else if (seriesBase.geometry_data_lines_y_drawData != null && 0 < seriesBase.geometry_data_lines_y_drawData.Count)
                              Arction.RenderingEngine.DrawData.DisposeAndNull(ref seriesBase.m_drawDataTemp);

                        // Segments with fewer than two points are skipped and do not count as
                        // drawn.
                        if (drawData != null && 1 < drawData.Length)
                        {
                           bDrawnSomething = true;
                           // Only the first segment is joined to the pieces already held; with an
                           // empty buffer it is taken as it is.
                           if (drawDataArrayIndex == 0)
                           {
                              if (drawDataType == 0 && seriesBase.m_geometryBuffers != null && 0 < seriesBase.m_geometryBuffers.Count && 0 < seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas.Count ||
                                  drawDataType == 1 && seriesBase.geometry_data_lines_y_drawData != null && 0 < seriesBase.geometry_data_lines_y_drawData.Count)
                              {
                                 float shift = 0;
                                 // shift is how far the previous last xMax has moved on screen,
                                 // that is, pixel(LineLastXMax) minus pixel(xMax).
                                 if (xAxis.XRangeChanged && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling && lineTimeV != double.MinValue)
                                 {
                                    shift = xAxis.ValueToPixelPosCoordR(seriesBase.LineLastXMax, false) - xAxis.ValueToPixelPosCoordR(xMax, false);
                                    // With pixel rounding, shift plus height is rounded to the
                                    // nearest integer with halves away from zero: 2.5 gives 3,
                                    // -2.5 gives -3 and -3.4 gives -3.
                                    if (seriesBase.m_bScrollModeShiftPixelRounding)
                                    {
                                       float value = shift + height;
                                       if (value >= 0)
                                          shift = (int)(value + 0.5f);
                                       else
                                          shift = (int)(value - 0.5f);
                                    }
                                 }
                                 // A first point within 1 px of where the previous build ended
                                 // (after the shift) is snapped to that spot, so the new piece
                                 // meets the old one. For example, a previous end of 640 and a
                                 // shift of -20 turn a first X of 620.4 into 620. A reset or
                                 // scrolling initialisation skips this.
                                 if (!seriesBase.m_bInitializeScrollingAI && !resetCachedArrays)
                                 {
                                    if (Math.Abs(drawData[0].X - (startShift + shift)) < 1)
                                       drawData[0].X = startShift + shift;
                                 }
                              }
                           }
                           // The last X of the last segment is kept in m_patternShift as the join
                           // point for the next build.
                           if (drawDataArrayIndex == drawDataArray.Count - 1)
                              seriesBase.m_patternShift = drawData[drawData.Length - 1].X;

                           // Draw the segment.
                           bool joinLinesAtBaseVert = true;
                           bool joinFirstAndLast = true;
                           int[] drawDataSegmentSplitIndices = null;
                           // Split indices are paired with segments by position and used only when
                           // the list has an entry for this segment.
                           if (segmentSplitIndices != null && segmentSplitIndices.Count >= drawDataArrayIndex + 1)
                              drawDataSegmentSplitIndices = segmentSplitIndices[drawDataArrayIndex];
                           // ApplyDataBreaking may change drawData and the split indices through
                           // ref. It returns break indices, which can be null.
                           int[] lineDataBreaks = seriesBase.ApplyDataBreaking(ref drawData, drawDataType, joinLinesAtBaseVert, joinFirstAndLast, ref drawDataSegmentSplitIndices);
                           // A CustomLinePointColoringAndShaping handler gets the segment's screen points and gives
                           // one colour per point, which the line is made with (as the polar series' draw data step
                           // asks its own); the engine leaves out the gap points.
                           if (seriesBase.BAE())
                           {
                              int[] dataPointIndices = null;
                              lineDataBreaks = seriesBase.CAE(ref drawData, drawDataType, true, seriesBase.m_lineStyle.m_enumPattern == LinePattern.Solid, ref dataPointIndices);
                           }
                           // Lines wider than 1 px that contain breaks take the copying branch
                           // with the flag true. Thin lines and lines without breaks pass the
                           // arrays directly with false.
                           bool nonBreakingDrawData = true;
                           if (lineDataBreaks != null && seriesBase.m_lineStyle.m_fWidth > 1)
                              nonBreakingDrawData = false;
                           // For Blink and Simple highlighting, the line colour is mixed 50 toward
                           // a highlight colour and the width grows by 2 px. Any other highlight
                           // mode uses the pattern colour at the normal width.
                           if (seriesBase.IsHighlighted())
                           {
                              int highLightColor;
                              float highLightThickness;
                              if (seriesBase.m_mouseHighlight == MouseOverHighlight.Blink)
                              {
                                 seriesBase.m_isHighLightingBlink = true;
                                 ar++;
                                 highLightColor = ExtensionsClass.CalculateGradient(seriesBase.m_lineStyle.m_color, ad, 50).ToArgb();
                                 highLightThickness = seriesBase.m_lineStyle.m_fWidth + 2;
                              }
                              else if (seriesBase.m_mouseHighlight == MouseOverHighlight.Simple)
                              {
                                 seriesBase.m_isHighLightingBlink = true;
                                 highLightColor = ExtensionsClass.CalculateGradient(seriesBase.m_lineStyle.m_color, DefaultColors.SimpleHighlightGradient, 50).ToArgb();
                                 highLightThickness = seriesBase.m_lineStyle.m_fWidth + 2;
                              }
                              else
                              {
                                 // m_isHighLightingBlink is true only for Blink and Simple
                                 // highlighting; it is false for other modes and for series that
                                 // are not highlighted.
                                 seriesBase.m_isHighLightingBlink = false;
                                 highLightColor = seriesBase.m_lineStyle.m_patternColor;
                                 highLightThickness = seriesBase.m_lineStyle.m_fWidth;
                              }
                              if (nonBreakingDrawData)
                              {
                                 m_rd.MakeLineDrawData(
                                    drawData,
                                    bMinMaxDecimationIsEnabled,
                                    highLightThickness,
                                    seriesBase.m_lineStyle.m_enumPattern,
                                    seriesBase.m_lineStyle.m_iPatternScale,
                                    seriesBase.m_lineStyle.m_enumAntiAliasing,
                                    highLightColor,
                                    seriesBase.m_lineStyle.LineJoin,
                                    false,
                                    useMinMaxDecimationOrOnlyNewDataCombining,
                                    lineDataBreaks,
                                    ref seriesBase.m_drawDataTemp);
                              }
                              else
                              {
                                 // In this branch MakeLineDrawData receives copies of the points
                                 // and break indices rather than drawData and lineDataBreaks
                                 // themselves.
                                 Arction.RenderingDefinitions.PointFloat[] drawDataCopy = DataArrayTools.CopyPoints(drawData);
                                 int[] LDA = DataArrayTools.CopyIndices(lineDataBreaks);
                                 m_rd.MakeLineDrawData(
                                    drawDataCopy,
                                    bMinMaxDecimationIsEnabled,
                                    highLightThickness,
                                    seriesBase.m_lineStyle.m_enumPattern,
                                    seriesBase.m_lineStyle.m_iPatternScale,
                                    seriesBase.m_lineStyle.m_enumAntiAliasing,
                                    highLightColor,
                                    seriesBase.m_lineStyle.LineJoin,
                                    true,
                                    useMinMaxDecimationOrOnlyNewDataCombining,
                                    LDA,
                                    ref seriesBase.m_drawDataTemp);
                              }
                           }
                           else
                           {
                              seriesBase.m_isHighLightingBlink = false;
                              if (nonBreakingDrawData)
                              {
                                 m_rd.MakeLineDrawData(
                                    drawData,
                                    bMinMaxDecimationIsEnabled,
                                    seriesBase.m_lineStyle.m_fWidth,
                                    seriesBase.m_lineStyle.m_enumPattern,
                                    seriesBase.m_lineStyle.m_iPatternScale,
                                    seriesBase.m_lineStyle.m_enumAntiAliasing,
                                    seriesBase.m_lineStyle.m_color.ToArgb(),
                                    seriesBase.m_lineStyle.LineJoin,
                                    false,
                                    useMinMaxDecimationOrOnlyNewDataCombining,
                                    lineDataBreaks,
                                    ref seriesBase.m_drawDataTemp);
                              }
                              else
                              {
                                 Arction.RenderingDefinitions.PointFloat[] drawDataCopy = DataArrayTools.CopyPoints(drawData);
                                 int[] LDA = DataArrayTools.CopyIndices(lineDataBreaks);
                                 m_rd.MakeLineDrawData(
                                    drawDataCopy,
                                    bMinMaxDecimationIsEnabled,
                                    seriesBase.m_lineStyle.m_fWidth,
                                    seriesBase.m_lineStyle.m_enumPattern,
                                    seriesBase.m_lineStyle.m_iPatternScale,
                                    seriesBase.m_lineStyle.m_enumAntiAliasing,
                                    seriesBase.m_lineStyle.m_color.ToArgb(),
                                    seriesBase.m_lineStyle.LineJoin,
                                    true,
                                    useMinMaxDecimationOrOnlyNewDataCombining,
                                    LDA,
                                    ref seriesBase.m_drawDataTemp);
                              }
                           }
                           // Type 0 pieces go to the current geometry buffer slot through
                           // AddDrawData; type 1 pieces are appended to the lines list.
                           if (drawDataType == 0)
                              seriesBase.m_geometryBuffers[usedIndex].AddDrawData(seriesBase.m_drawDataTemp);
                           else
                              seriesBase.geometry_data_lines_y_drawData.Add(seriesBase.m_drawDataTemp);

                           // m_drawDataTemp is cleared without disposing because the buffer now
                           // holds the piece. The DisposeAndNull calls before the next build
                           // therefore do not reach it.
                           seriesBase.m_drawDataTemp = null;

                        }
                     }
                     else
                     {
                        // A segment that is not stored puts back the scroll start pixel, data
                        // index and start value read before CreateLineDrawData, so the next call
                        // measures from the same start.
                        if (xAxis.XRangeChanged)
                        {
                           seriesBase.LineScrollStartPixel = axisStart;
                           seriesBase.m_iPreviousDataAxisIndex = dataIndexPrev;
                           seriesBase.LineScrollStartValue = lineTimeV;
                        }
                     }
                  }
                  // If no segment had two or more points, the saved scroll state is restored.
                  // doClipping is also cleared so that it does not trigger the combine step.
                  // During scrolling initialisation the state is kept.
                  if (!bDrawnSomething)
                  {
                     if (!seriesBase.m_bInitializeScrollingAI)
                     {
                        seriesBase.m_iPreviousDataAxisIndex = dataIndexPrev;
                        seriesBase.LineScrollStartValue = lineTimeV;
                        seriesBase.LineScrollStartPixel = axisStart;
                        doClipping = false;
                     }
                  }
               }
               else
               {
                  // Getting no arrays at all is handled the same way as drawing nothing.
                  if (!seriesBase.m_bInitializeScrollingAI)
                  {
                     seriesBase.m_iPreviousDataAxisIndex = dataIndexPrev;
                     seriesBase.LineScrollStartValue = lineTimeV;
                     seriesBase.LineScrollStartPixel = axisStart;
                     doClipping = false;
                  }
               }
            }
            else
            {
               // When the line is not rebuilt but the range moved on a scrolling axis, lineShift
               // is pixel(timeV2) minus pixel(xMin). Later, the cached pieces go through
               // ShiftDataX instead of CombineDrawData.
               if (xAxis.XRangeChanged)
               {
                  if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                  {
                     lineShift = xAxis.ValueToPixelPosCoordR(timeV2, false) - xAxis.ValueToPixelPosCoordR(xMin, false);
                     if (seriesBase.m_bScrollModeShiftPixelRounding)
                        lineShift = ShiftPixelRounding(seriesBase, lineShift);
                  }
                  scrollAllowed = true;
                  axisShifting = true;
               }
            }

            // When moving is allowed on a scrolling axis with a set start value, the offset is
            // taken again as pixel(LineLastXMax) minus pixel(xMax), replacing the earlier one, and
            // the stored start pixel moves by it. For example, 480 px and 500 px give -20.
            if (scrollAllowed && xAxis.XRangeChanged && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling && lineTimeV != double.MinValue)
            {
               lineShift = xAxis.ValueToPixelPosCoordR(seriesBase.LineLastXMax, false) - xAxis.ValueToPixelPosCoordR(xMax, false);
               seriesBase.YAxisStart_PixelHeight = height;
               if (seriesBase.m_bScrollModeShiftPixelRounding)
                  lineShift = ShiftPixelRounding(seriesBase, lineShift);
               seriesBase.LineScrollStartPixel += lineShift;
               // With a single cached piece, the pattern join point moves with it, so the next
               // build's snap test compares against the moved end.
               if (seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas.Count == 1)
                  seriesBase.m_patternShift += lineShift;

            }

            // The combine step runs when segments were stored, when pieces are only moved, or
            // while decimation initialises scrolling.
            if (doClipping || scrollAllowed || (bMinMaxDecimationIsEnabled && seriesBase.m_bInitializeScrollingAI))
            {
               if(drawDataType == 0)
               {
                  Arction.RenderingEngine.DrawData combinedDrawData = null;
                  // While scrolling, a move-only call passes the held pieces through ShiftDataX by
                  // lineShift. Otherwise CombineDrawData merges them with an offset of 0 for a
                  // freeform series and lineShift for others.
                  if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                  {
                     if (axisShifting)
                     {
                        combinedDrawData = m_rd.ShiftDataX(seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas, lineShift);
                     }
                     else
                     { 
                        // For mitred lines wider than 1 px, the third argument is false when data
                        // breaking is enabled; all other lines pass true.
                        if (seriesBase.m_lineStyle.LineJoin == LineJointMitering.Miter && seriesBase.m_lineStyle.Width > 1)
                           combinedDrawData = m_rd.CombineDrawData(seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas, serie2 != null ? 0 : lineShift, !seriesBase.m_dataBreaking.m_bEnabled);
                        else
                           combinedDrawData = m_rd.CombineDrawData(seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas, serie2 != null ? 0 : lineShift,  true);
                     }
                     // A non-null result is handed to AddDrawData on the same slot; a null result
                     // leaves the slot as it is.
                     if (combinedDrawData != null)
                     {
                        seriesBase.m_geometryBuffers[usedIndex].AddDrawData(combinedDrawData);
                        combinedDrawData = null;
                     }
                  }
                  else
                  {
                     // Vertex-buffer caching applies only to solid lines on a sweeping axis when
                     // updateCount is above 1.
                     bool cacheDataVB = seriesBase.m_lineStyle.m_enumPattern == LinePattern.Solid && xAxis.m_enumScrollMode == XAxisScrollMode.Sweeping && updateCount > 1;

                     Arction.RenderingEngine.DrawData lineDrawDataForVB = null;
                     // Outside scrolling, several pieces are merged into one, the slot is cleared
                     // and the merged piece is added back. The first entry then holds the whole
                     // line for the vertex buffer.
                     if (seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas.Count > 1)
                     {
                        combinedDrawData = m_rd.CombineDrawData(seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas, false, true);
                        seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas.Clear();
                        if (combinedDrawData != null)
                        {
                           seriesBase.m_geometryBuffers[usedIndex].AddDrawData(combinedDrawData);
                        }
                     }

                     if (seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas.Count > 0)
                        lineDrawDataForVB = seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas[0];

                     if (cacheDataVB == true)
                     { 
                        // Draw data too big for a vertex buffer turns caching off, and any vertex
                        // buffer already held is disposed.
                        if (m_rd.IsDrawDataTooBigForVertexBuffer(lineDrawDataForVB))
                        {
                           cacheDataVB = false;
                           if (seriesBase.m_lineVertexBuffer != null)
                           {
                              m_rd.DisposeVertexBuffer(ref seriesBase.m_lineVertexBuffer);
                              seriesBase.m_lineVertexBuffer = null;
                           }
                        }
                     }

                     if (cacheDataVB == true && seriesBase.m_geometryBuffers[usedIndex].xyDrawDatas.Count > 0)
                     {
                        // StoreVertexBufferDataFromVertices takes the old buffer and the first
                        // piece and returns the buffer to keep. It also sets
                        // LineCountInVertexBuffer.
                        seriesBase.m_lineVertexBuffer = m_rd.StoreVertexBufferDataFromVertices(seriesBase.m_lineVertexBuffer,
                           lineDrawDataForVB,
                           true,
                           out seriesBase.LineCountInVertexBuffer);
                     }
                  }
               }
               else
               {
                  // For type 1 lines, scrolling combines with lineShift (0 for a freeform series)
                  // and other modes combine with false. A non-null result is appended to the list.
                  Arction.RenderingEngine.DrawData combinedDrawData = null;
                  if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                  {
                     combinedDrawData = m_rd.CombineDrawData(seriesBase.geometry_data_lines_y_drawData, serie2 != null ? 0 : lineShift, true);
                  }
                  else
                  {
                     combinedDrawData = m_rd.CombineDrawData(seriesBase.geometry_data_lines_y_drawData, false, true);
                  }
                  if (combinedDrawData != null)
                  {
                     seriesBase.geometry_data_lines_y_drawData.Add(combinedDrawData);
                  }
               }
            }
            // The temporary field is cleared after the line pass, so a piece stored above is not
            // disposed through it later.
            seriesBase.m_drawDataTemp = null;

            // LineLastXMax is set whenever the line is visible, rebuilt or not, and it is the
            // reference for the next call's offset and X-max test.
            seriesBase.LineLastXMax = xMax;
         }

         // Points follow the same pattern as the line with their own state: previous points index,
         // PointsScrollStartValue, PointsScrollStartPixel and PointsLastXMax. When the line is
         // visible, lineShift from the line pass carries over.
         if (seriesBase.m_bPointsVisible)
         {
            bool doClipping = false;
            bool shiftOnly = false;
            int previousPointsIndex = seriesBase.m_iPreviousPointsDataIndex;
            lineTimeV = seriesBase.PointsScrollStartValue;
            float axisStartX = seriesBase.PointsScrollStartPixel;
            bool drawAxisOrRangeChanged = false;
            bool axisShifting = false;
            if (drawDataType == 0 && drawLine || (drawDataType == 1 && drawPoints))
            {
               int[] pointColors;
               Arction.RenderingDefinitions.PointFloat[] drawData;
               int addStart = 0;

               if (drawDataType == 0)
               {
                  // addStart is 1 when there is no marker buffer or the current slot is empty for
                  // type 0, 3 when the type 1 list is empty, and 0 otherwise.
                  if (seriesBase.geometry_markers_data_points_x_drawData.Count == 0 || seriesBase.geometry_markers_data_points_x_drawData[usedIndex].xyDrawDatas.Count == 0)
                     addStart = 1;
               }
               else if (seriesBase.geometry_data_points_y_drawData.Count == 0)
                     addStart = 3;

               drawData = seriesBase.CreatePointsDrawData(xMin, xMax, au, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, drawDataType, yMin, addStart, height, out pointColors);
               // usedIndex is read again after CreatePointsDrawData, and the marker pieces below
               // go to that slot.
               usedIndex = seriesBase.GetCurrentUsedShiftOfDrawDataBuffersF();

               // New marker pieces are built when the previous points index moved during
               // CreatePointsDrawData, and always for a freeform series.
               drawAxisOrRangeChanged = seriesBase.m_iPreviousPointsDataIndex != previousPointsIndex;
               if (seriesBase is FreeformPointLineSeries)
               {
                  // Its points step solves every point each time, so the set it hands over
                  // replaces the one the buffer holds and goes to the engine unshifted.
                  drawAxisOrRangeChanged = true;
                  Arction.RenderingEngine.DrawData.Dispose(drawDataType == 0 ? seriesBase.geometry_markers_data_points_x_drawData[usedIndex].xyDrawDatas : seriesBase.geometry_data_points_y_drawData);
               }
               // With no scrolling and the LotsOfPixels optimisation, points are turned into an
               // on/off pixel texture instead of shape geometry.
               if (xAxis.m_enumScrollMode == XAxisScrollMode.None)
               {
                  doClipping = seriesBase.m_pointsOptimization == PointsRenderOptimization.LotsOfPixels;
               }

               if (drawAxisOrRangeChanged)
               {
                  // The points' own offset is used only when the line is hidden; with a visible
                  // line, lineShift stays as the line pass left it.
                  if (xAxis.XRangeChanged && lineTimeV != double.MinValue && !seriesBase.m_bLineVisible && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                  {
                     lineShift = xAxis.ValueToPixelPosCoordR(lineTimeV, false) - axisStartX;
                     if (seriesBase.m_bScrollModeShiftPixelRounding)
                        lineShift = ShiftPixelRounding(seriesBase, lineShift);
                  }
                  Arction.RenderingDefinitions.PointColoringTarget pointColoringTarget = default(Arction.RenderingDefinitions.PointColoringTarget);
                  // The per-point colouring target comes only from a series implementing
                  // ICandlestickPointColoring. Other series keep the default target, which also
                  // skips per-point highlighting.
                  if (seriesBase is ICandlestickPointColoring)
                     pointColoringTarget = (seriesBase as ICandlestickPointColoring).PointColoringTarget;
                  if (drawData != null)
                  {
                     if (seriesBase.m_pointStyle.m_enumShape == Shape.Bitmap)
                     {
                        // A bitmap marker texture is created when its id is negative or the
                        // texture was disposed, and the new id is kept on the point style.
                        if (seriesBase.m_pointStyle.m_imageId < 0 || m_rd.IsTextureDisposed(seriesBase.m_pointStyle.m_imageId))
                        {
                           seriesBase.m_pointStyle.m_imageId = m_rd.CreateTexture(seriesBase.m_pointStyle.m_bitmapImage, seriesBase.m_pointStyle.m_btBitmapAlphaLevel, false);
                        }
                     }
                     Arction.RenderingEngine.DrawData.DisposeAndNull(ref seriesBase.m_pointsDrawDataTemp);
                     // The equalisation flag is on for the Pixels optimisation, and for
                     // LotsOfPixels on any scroll mode other than None.
                     bool applyNoMSAAShapePointEqualizationFix = (seriesBase.m_pointsOptimization == PointsRenderOptimization.Pixels || (seriesBase.m_pointsOptimization == PointsRenderOptimization.LotsOfPixels && xAxis.m_enumScrollMode != XAxisScrollMode.None));

                     // Highlighted markers are built as shapes even when doClipping asked for the
                     // pixel texture.
                     if (seriesBase.IsHighlighted())
                     {
                        Color markerColor1 = seriesBase.m_pointStyle.m_color1;
                        Color markerColor2 = seriesBase.m_pointStyle.m_color2;
                        Color markerColor3 = seriesBase.m_pointStyle.m_color3;
                        Color markerColorBitmapTint = seriesBase.m_pointStyle.m_colorBitmapImageTint;
                        seriesBase.m_isHighLightingBlink = true;
                        Color magicColor;
                        if (seriesBase.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                           ar++;
                           magicColor = ad;
                        }
                        else
                        {
                           magicColor = DefaultColors.SimpleHighlightGradient;
                        }
                        // Each marker colour is mixed 50 toward the Blink colour or the Simple
                        // highlight gradient.
                        markerColor1 = ExtensionsClass.CalculateGradient(markerColor1, magicColor, 50);
                        markerColor2 = ExtensionsClass.CalculateGradient(markerColor2, magicColor, 50);
                        markerColor3 = ExtensionsClass.CalculateGradient(markerColor3, magicColor, 50);
                        markerColorBitmapTint = ExtensionsClass.CalculateGradient(markerColorBitmapTint, magicColor, 50);

                        // With a colouring target, each per-point colour is mixed 50 toward the
                        // highlight colour in place. Above 100000 colours the loop runs through
                        // Parallel.For, and each iteration writes only its own index.
                        if (pointColoringTarget != default(Arction.RenderingDefinitions.PointColoringTarget))
                        { 
                           int highlightArgb = magicColor.ToArgb();
                           Action<int> changeColorFunction = delegate(int index)
                           {
                                pointColors[index] = ExtensionsClass.CalculateGradientArgb(pointColors[index], highlightArgb, 50);
                           };
                           // Optimize with PFX if enough data present
                           if (pointColors.Length > 100000)
                              Parallel.For(0, pointColors.Length, ParallelSettings.Options, changeColorFunction);
                           else
                           {
                              for (int n = 0; n < pointColors.Length; n++)
                              {
                                 pointColors[n] = ExtensionsClass.CalculateGradientArgb(pointColors[n], highlightArgb, 50);
                              }
                           }
                        }

                        // The shape data starts from the point style and takes the mixed colours
                        // before MakeShapeListDrawData builds into m_pointsDrawDataTemp.
                        Arction.RenderingDefinitions.PointShapeData shapeData = ExtensionsClass.ToShapeData(seriesBase.m_pointStyle);
                        shapeData.color1 = (markerColor1).ToArgb();
                        shapeData.color2 = (markerColor2).ToArgb();
                        shapeData.color3 = (markerColor3).ToArgb();
                        m_rd.MakeShapeListDrawData(
                           ref seriesBase.m_pointsDrawDataTemp,
                           drawData,
                           shapeData,
                           !seriesBase.m_bMouseInteraction,
                           applyNoMSAAShapePointEqualizationFix,
                           pointColors,
                           pointColoringTarget
                           );
                     }
                     else
                     {
                        seriesBase.m_isHighLightingBlink = false;
                        if (doClipping)
                        {
                           // The pixel rectangle is the plot area for this type (horizontal for 0,
                           // vertical for 1) intersected with the viewport, then made one pixel
                           // wider and taller. For example, a 400 by 300 intersection becomes 401
                           // by 301.
                           Rectangle rectangle = new Rectangle();
                           if (drawDataType == 0)
                              rectangle = Rectangle.Intersect(xAxis.HorizontalPlotRectangle, m_viewXY.viewPortRectangle);
                           else
                              rectangle = Rectangle.Intersect(xAxis.VerticalPlotRectangle, m_viewXY.viewPortRectangle);
                           rectangle.Width += 1;
                           rectangle.Height += 1;
                           // The on/off map replaces the previous texture: XIB is disposed first,
                           // then pointsBmpMap is created from the map in colour 1, and the
                           // rectangle width is recorded.
                           seriesBase.m_rectPointBmp = m_rd.CoordsToOnOffPixels(drawData, drawDataType, rectangle);
                           ExtensionsClass.DisposeTexture(this, ref seriesBase.XIB);
                           seriesBase.pointsBmpMap = m_rd.CreateTexture(seriesBase.m_rectPointBmp, seriesBase.m_pointStyle.m_color1, rectangle);
                           seriesBase.AssociatedViewportWidth = rectangle.Width;
                        }
                        else
                        {
                           m_rd.MakeShapeListDrawData(
                              ref seriesBase.m_pointsDrawDataTemp,
                              drawData,
                              ExtensionsClass.ToShapeData(seriesBase.m_pointStyle),
                              !seriesBase.m_bMouseInteraction,
                              applyNoMSAAShapePointEqualizationFix,
                              pointColors,
                              pointColoringTarget
                              );
                        }
                     }
                  }
               }
               else
               {
                  // When nothing is stored and the range moved, the points scroll start pixel is
                  // put back to its value from before CreatePointsDrawData.
                  if (xAxis.XRangeChanged)
                     seriesBase.PointsScrollStartPixel = axisStartX;
               }
            }
            else
            {
               if (xAxis.XRangeChanged)
               {
                  // If the points are not rebuilt, the line is hidden and the axis scrolls, the
                  // offset is how far the previous xMin moved on screen. The start pixel advances
                  // by the unrounded value before rounding is applied to the offset.
                  if (!seriesBase.m_bLineVisible && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                  {
                     lineShift = xAxis.ValueToPixelPosCoordR(seriesBase.m_stat.VisibleXMin, false) - xAxis.ValueToPixelPosCoordR(xMin, false);
                     seriesBase.PointsScrollStartPixel += lineShift;
                     if (seriesBase.m_bScrollModeShiftPixelRounding)
                        lineShift = ShiftPixelRounding(seriesBase, lineShift);
                     axisShifting = true;
                  }
                  // shiftOnly makes the combine step pass the marker pieces through ShiftDataX
                  // rather than CombineDrawData.
                  shiftOnly = true;
                  scrollAllowed = true;
               }
            }
            // As for the line, the offset is taken again from PointsLastXMax to xMax when the line
            // is hidden. height is written back only on a move-only call.
            if (scrollAllowed && xAxis.XRangeChanged && !seriesBase.m_bLineVisible && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
            {
               lineShift = xAxis.ValueToPixelPosCoordR(seriesBase.PointsLastXMax, false) - xAxis.ValueToPixelPosCoordR(xMax, false);
               if (axisShifting)
                  seriesBase.YAxisStart_PixelHeight = height;
               if (seriesBase.m_bScrollModeShiftPixelRounding)
                  lineShift = ShiftPixelRounding(seriesBase, lineShift);

            }

            // Marker pieces are combined only while no pixel texture is held, that is, while
            // pointsBmpMap is below 0.
            if ((drawAxisOrRangeChanged || scrollAllowed) && seriesBase.pointsBmpMap < 0)
            {
               if (drawDataType == 0)
               {
                  Arction.RenderingEngine.DrawData combinedDrawData = null;
                  // The new marker piece is added to the slot before merging, so the merged result
                  // includes it.
                  if (seriesBase.m_pointsDrawDataTemp != null)
                     seriesBase.geometry_markers_data_points_x_drawData[usedIndex].AddDrawData(seriesBase.m_pointsDrawDataTemp);

                  if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                  {
                     if (shiftOnly)
                     {
                        combinedDrawData = m_rd.ShiftDataX(seriesBase.geometry_markers_data_points_x_drawData[usedIndex].xyDrawDatas, lineShift);
                     }
                     else
                     {
                        // A freeform series whose points were rebuilt in this call combines with
                        // offset 0, since its points were solved unshifted; otherwise lineShift is
                        // used.
                        combinedDrawData = m_rd.CombineDrawData(seriesBase.geometry_markers_data_points_x_drawData[usedIndex].xyDrawDatas, drawAxisOrRangeChanged && seriesBase is FreeformPointLineSeries ? 0 : lineShift, true);
                     }
                  }
                  else
                  {
                     combinedDrawData = m_rd.CombineDrawData(seriesBase.geometry_markers_data_points_x_drawData[usedIndex].xyDrawDatas, false, true);
                  }
                  if (combinedDrawData != null) seriesBase.geometry_markers_data_points_x_drawData[usedIndex].AddDrawData(combinedDrawData);
               }
               else
               {
                  if (seriesBase.m_pointsDrawDataTemp != null)
                     seriesBase.geometry_data_points_y_drawData.Add(seriesBase.m_pointsDrawDataTemp);
                  Arction.RenderingEngine.DrawData combinedDrawData = null;
                  if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                  {
                     combinedDrawData = m_rd.CombineDrawData(seriesBase.geometry_data_points_y_drawData, drawAxisOrRangeChanged && seriesBase is FreeformPointLineSeries ? 0 : lineShift, true);
                  }
                  else
                  {
                     combinedDrawData = m_rd.CombineDrawData(seriesBase.geometry_data_points_y_drawData, false, true);
                  }
                  if (combinedDrawData != null) seriesBase.geometry_data_points_y_drawData.Add(combinedDrawData);
               }
               // The field is cleared after combining so that the stored marker piece is not
               // released by the DisposeAndNull before the next build.
               seriesBase.m_pointsDrawDataTemp = null;
            }
            // PointsLastXMax is updated whenever the points are visible.
            seriesBase.PointsLastXMax = xMax;
         }
         // xMin is stored by every call that gets this far and becomes timeV2 on the next call.
         seriesBase.m_stat.VisibleXMin = xMin;
      }

      /// <summary>
      /// Checks a stock series against the X axis being drawn and against its Y axis, then leaves
      /// the building to CalculateStockSeriesDrawData. Every failed check returns quietly except
      /// the two axis-style checks, which throw.
      /// </summary>
      void DrawStockSeries(StockSeries seriesBase, int axisId, AxisX axisX, double xMin, double xMax, double yMin, int initialDrawIndex)
      {
         if (!seriesBase.AxisAssigned(m_viewXY))
            seriesBase.AssignAxes(m_viewXY);

         // If AssignAxes left no X axis, the assigned index is used directly when it falls inside
         // the view's X-axis list.
         if (seriesBase.XAxis == null && seriesBase.m_iAssignXAxisIndex >= 0)
         {
            if (seriesBase.m_iAssignXAxisIndex < (m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0))
               seriesBase.XAxis = m_viewXY.m_listXAxes[seriesBase.m_iAssignXAxisIndex];
         }

         // A series bound to an X axis other than axisX is skipped, so the caller can run this
         // once per X axis.
         if (seriesBase.m_bVisible == false || seriesBase.XAxis != axisX)
            return;

         // An empty series produces nothing.
         if (seriesBase.PointCount == 0)
            return;

         if (!m_viewXY.AreAxesAssignedToAxisStyleEnabledYAxes(seriesBase))
            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "One of the axis styles with enabled IndividualYAxis feature assigned with invalid Y axis index.", false);

         if (!m_viewXY.AreAxesAssignedToAxisStyleEnabledXAxes(seriesBase))
            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "One of the axis styles with enabled IndividualXAxis feature assigned with invalid X axis index.", false);

         // Unlike the point-line path, the layered layout sets vpIndex to 0 before the negative
         // test, so a Y axis missing from the list does not stop the call here.
         int vpIndex = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(seriesBase.YAxis) : -1;
         YAxesLayout yAxesLayout = YAxesLayout.Layered;
         if (m_viewXY.m_axisLayout != null)
            yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
         if (yAxesLayout == YAxesLayout.Layered)
         {
            vpIndex = 0;
         }
         if (vpIndex < 0)
            return;
         // The non-finite flag is re-evaluated here before it is checked.
         seriesBase.m_bHasNonFiniteData = false;
         seriesBase.EvaluateHasNonFiniteData(ref seriesBase.m_bHasNonFiniteData);

         if (!seriesBase.m_bVisible || seriesBase.YAxis == null || seriesBase.m_bHasNonFiniteData)
         {
            return;
         }

         // axisId and the X and Y bounds pass straight through to the calculation.
         this.CalculateStockSeriesDrawData(seriesBase, xMin, xMax, axisId, yMin);
      }

      #endregion
   }
}
#pragma warning restore 1591
