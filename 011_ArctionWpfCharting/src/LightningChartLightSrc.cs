/*
 * Draws the XY view's event markers and stock series for one X axis. DrawEventMarker_ works out
 * each visible marker's screen point from its axis binding, vertical position setting and offsets,
 * then passes it to DrawEventMarker__. DrawEventMarker__ draws the shape and records its hit
 * bounds, and it queues the label text into a batch list chosen by the marker's clip mode. The
 * caller draws each batch afterwards with a matching clip. DrawStockSeries turns each matching
 * series' draw-area coordinates into high-low sticks and then either candle bodies or open/close
 * ticks, clipped to the graph area or to a stack segment. Both methods change the clip on wtenx as
 * they draw.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, System.IDisposable
    {
        #region Private functions

        /// <summary>
        /// Draw event markers.
        /// </summary>
        private void DrawEventMarker_(AxisX axX, double viewMinimumX, double viewMaximumX, int drawingStageIndex)
        {
            // With no markers there is nothing to draw, and the three text batches below would
            // stay empty anyway.
            if ((m_viewXY.m_listChartEventMarkers == null) || (m_viewXY.m_listChartEventMarkers.Count < 1))
            {
                return;
            }

            float x;
            float y;

            // Label texts are sorted into three batches by clip mode, so that each batch can be
            // drawn after the loop with one clip setting and not switched per label.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> listBatchTextInDrawAreaClippedDrawItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            List<Arction.RenderingDefinitions.BatchTextDrawItem> listBatchTextOutDrawAreaClippedDrawItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>(9);
            List<Arction.RenderingDefinitions.BatchTextDrawItem> listBatchTextOutDrawAreaNOTClippedDrawItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            // The clip in force on entry is kept so that every branch below can restore it after
            // drawing.
            Arction.RenderingDefinitions.RectangleRD rectFTemp = wtenx.GetClip();
            // The clip used for markers that are clipped inside the graph: the drawing area
            // limited to the clip that was in force on entry.
            var rectFClipIntersect = Arction.RenderingDefinitions.RectangleRD.Intersect(m_viewXY.m_rectFDrawingArea, rectFTemp);
            if (m_viewXY.m_listChartEventMarkers != null)
            {
                foreach (var _tempChartEventMarker in m_viewXY.m_listChartEventMarkers)
                {
                    // A marker bound to the X axis but with no axis assigned yet is given the
                    // default X axis before the binding test below.
                    if (_tempChartEventMarker.m_assignedXAxis == null && _tempChartEventMarker.m_bBindToXAxis)
                    {
                        _tempChartEventMarker.AssignDefaultXAxis(m_viewXY);
                    }

                    if (_tempChartEventMarker.m_bVisible)
                    {
                        if (_tempChartEventMarker.m_bBindToXAxis)
                        {
                            // Markers bound to another X axis are drawn when that axis is
                            // processed, and a value outside the view range is skipped; the last
                            // argument passes the marker's clip-inside-X-range setting to that
                            // test.
                            if (!ReferenceEquals(_tempChartEventMarker.m_assignedXAxis, axX) || !AxisX.IsValueInViewRange(axX, 0, _tempChartEventMarker.m_dXValue, _tempChartEventMarker.m_bClipInsideXRange))
                            {
                                continue;
                            }
                            // The X coordinate comes from the marker's X value mapped through the
                            // view range passed in by the caller.
                            x = axX.ValueToCoord(_tempChartEventMarker.m_dXValue, viewMinimumX, viewMaximumX);
                        }
                        else
                        {
                            // An unbound marker starts at 0; only the value-position branch below
                            // or the pixel offset added later moves it.
                            x = 0;
                        }

                        // Example with wtefq = 500, top margin 40 and bottom margin 60: Top gives
                        // 0, GraphTop 40, GraphCenter (500 - 60 + 40) / 2 = 240, GraphBottom 440
                        // and Bottom 500. An unknown value falls back to the GraphCenter formula.
                        switch (_tempChartEventMarker.m_enumVertPosition)
                        {
                            case ChartEventMarkerVerticalPosition.Top:
                                y = 0;
                                break;
                            case ChartEventMarkerVerticalPosition.GraphTop:
                                y = m_viewXY.m_iMarginTop;
                                break;
                            case ChartEventMarkerVerticalPosition.GraphCenter:
                                y = (wtefq - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f;
                                break;
                            case ChartEventMarkerVerticalPosition.GraphBottom:
                                y = wtefq - m_viewXY.m_iMarginBottom;
                                break;
                            case ChartEventMarkerVerticalPosition.Bottom:
                                y = wtefq;
                                break;
                            default:
                                y = (wtefq - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f;
                                break;
                        }

                        // Positioning by value overrides both coordinates worked out above.
                        if (_tempChartEventMarker.m_bPositionByValue)
                        {
                            // In this branch X always comes from the X axis, even for an unbound
                            // marker. Y comes from the assigned Y axis, or from the first Y axis
                            // if none is assigned, so the Y axis list must not be empty here.
                            if (wtefe == fxpkg.None)
                            {
                                AxisY yAxisWith_ = _tempChartEventMarker.m_assignedYAxis;
                                if (yAxisWith_ == null)
                                {
                                    // Indexing element 0 assumes that the view has at least one Y
                                    // axis.
                                    yAxisWith_ = m_viewXY.m_listYAxes[0];
                                }
                                x = axX.ValueToCoord(_tempChartEventMarker.m_valuePosition.X, true);
                                y = yAxisWith_.WorldValueToCoord(_tempChartEventMarker.m_valuePosition.Y);
                            }
                            else
                            {
                                // In this branch only a bound marker or an assigned Y axis uses
                                // axis mapping; otherwise the stored pixel position is used.
                                if (_tempChartEventMarker.m_bBindToXAxis)
                                {
                                    x = axX.ValueToCoord(_tempChartEventMarker.m_valuePosition.X, true);
                                }
                                else
                                {
                                    // The marker offset is subtracted here because it is added
                                    // back unconditionally below. The net X is then position +
                                    // drag offset + pan offset; for example 100 + 5 - 3 + 2 = 104,
                                    // and after +3 it becomes 107.
                                    x = _tempChartEventMarker.m_fPositionX + _tempChartEventMarker.m_fDragOffsetX - _tempChartEventMarker.m_offset.m_iX + _tempChartEventMarker.m_fPanOffsetX;
                                }
                                AxisY yAxisWith_ = _tempChartEventMarker.m_assignedYAxis;
                                if (yAxisWith_ != null)
                                {
                                    y = yAxisWith_.WorldValueToCoord(_tempChartEventMarker.m_valuePosition.Y);
                                }
                                else
                                {
                                    y = _tempChartEventMarker.m_fPositionY + _tempChartEventMarker.m_fDragOffsetY - _tempChartEventMarker.m_offset.m_iY + _tempChartEventMarker.m_fPanOffsetY;
                                }
                            }
                        }
                        // The pixel offset applies to every positioning mode, including the
                        // axis-mapped and fixed vertical positions.
                        x += _tempChartEventMarker.m_offset.m_iX;
                        y += _tempChartEventMarker.m_offset.m_iY;

                        //Altered visibility.
                        if (_tempChartEventMarker.m_bClipInsideGraph)
                        {
                            // Clip inside graph: the shape is drawn clipped to the intersected
                            // rectangle, and its label goes to the batch that is later drawn with
                            // that same rectangle. The clip flag passed is true here.
                            wtenx.SetClip(rectFClipIntersect);
                            DrawEventMarker__(x, y, _tempChartEventMarker, 0, ref listBatchTextOutDrawAreaNOTClippedDrawItems, _tempChartEventMarker.m_bClipInsideXRange || _tempChartEventMarker.m_bClipInsideGraph);
                            wtenx.SetClip(rectFTemp);
                        }
                        else if (!_tempChartEventMarker.m_bClipInsideXRange)
                        {
                            // Neither clip option is set: the shape is drawn with an empty clip
                            // rectangle and the clip flag is false, so DrawEventMarker__ draws it
                            // even when it lies outside the X margins.
                            wtenx.SetClip(Arction.RenderingDefinitions.RectangleRD.Empty);
                            DrawEventMarker__(x, y, _tempChartEventMarker, 0, ref listBatchTextInDrawAreaClippedDrawItems, _tempChartEventMarker.m_bClipInsideXRange || _tempChartEventMarker.m_bClipInsideGraph);
                            wtenx.SetClip(rectFTemp);
                        }
                        else
                        {
                            // Clip inside X range only: the entry clip is kept, and the clip flag
                            // is true, so shapes wholly outside the X margins are skipped.
                            wtenx.SetClip(rectFTemp);
                            DrawEventMarker__(x, y, _tempChartEventMarker, 0, ref listBatchTextOutDrawAreaClippedDrawItems, _tempChartEventMarker.m_bClipInsideXRange || _tempChartEventMarker.m_bClipInsideGraph);
                        }
                    }
                }
            }

            // The batches are drawn only after every marker shape and label fill, so all label
            // texts land on top of them. Each batch uses the clip of the branch that filled it.
            if (0 < listBatchTextInDrawAreaClippedDrawItems.Count)
            {
                wtenx.SetClip(Arction.RenderingDefinitions.RectangleRD.Empty);
                wtenx.DrawTextBatch(listBatchTextInDrawAreaClippedDrawItems);
                wtenx.SetClip(rectFTemp);
            }
            // The entry clip is still in force after this batch, so it needs no restore.
            if (0 < listBatchTextOutDrawAreaClippedDrawItems.Count)
            {
                wtenx.SetClip(rectFTemp);
                wtenx.DrawTextBatch(listBatchTextOutDrawAreaClippedDrawItems);
            }
            // The clip is set back to the entry clip last, so the caller's clip is unchanged on
            // return.
            if (0 < listBatchTextOutDrawAreaNOTClippedDrawItems.Count)
            {
                wtenx.SetClip(rectFClipIntersect);
                wtenx.DrawTextBatch(listBatchTextOutDrawAreaNOTClippedDrawItems);
                wtenx.SetClip(rectFTemp);
            }
        }



        /// <summary>
        /// Draw EventMarker.
        /// </summary>
        /// <param name="newX">
        /// Coordinate X.
        /// </param>
        /// <param name="newY">
        /// Coordinate Y.
        /// </param>
        /// <param name="objectMarker">
        /// A EventMarker object.
        /// </param>
        /// <param name="middle">
        /// 1 when the bounds are stored as middle handle bounds.
        /// </param>
        /// <param name="listBatchTextDrawItems">
        /// List the label texts are added to.
        /// </param>
        /// <param name="clip">
        /// Whether a marker outside the graph X range is left undrawn.
        /// </param>
        private void DrawEventMarker__(float newX, float newY, Arction.Wpf.Charting.EventMarkers.EventMarkerCommonBase objectMarker, int middle, ref List<Arction.RenderingDefinitions.BatchTextDrawItem> listBatchTextDrawItems, bool clip)
        {
            // A NaN coordinate means the marker has no valid position. Nothing is drawn, and the
            // bounds and label are left as they were.
            if (ChartTools.IsNaN(newX) || ChartTools.IsNaN(newY))
            {
                return;
            }

            // The shape style is used both for drawing and for the bounds and label offsets
            // computed below.
            MarkerShapeData eventMarkerShape = objectMarker.m_shapeStyle;

            float hmd = (float)eventMarkerShape.m_shapeSize;
            int iXCalc, iYCalc;
            float single;
            Arction.RenderingDefinitions.RectangleRD rectFClip;

            // When clip is false the shape is always drawn. Otherwise it is skipped only if it
            // lies fully left of the left margin or fully right of wtefr minus the right margin.
            // Example with width 10 and left margin 50: x = 44 gives 44 + 5 = 49 < 50, so the
            // shape is skipped; x = 46 gives 51, so it is drawn. The bounds and label below are
            // computed in either case.
            if (!clip || !(newX + eventMarkerShape.m_shapeWidth / 2d < m_viewXY.m_iMarginLeft || newX - eventMarkerShape.m_shapeWidth / 2d > wtefr - m_viewXY.m_iMarginRight))
            {
                // The shape and the tracking line use the rounded X, but the bitmap, bounds and
                // label keep the float value.
                int newXint = MathRoutines.RoundToInt(newX);
                // A bitmap shape is drawn stretched to the shape width and height, centered on the
                // point, rotated by the shape angle, and tinted white. The temporary fill is
                // disposed right after the draw.
                if (eventMarkerShape.m_shapeType == Shape.Bitmap && eventMarkerShape.m_bitmap != null)
                {
                    // EventMarker is bitmap.
                    var pb = new BitmapFill(null)
                    {
                        m_bitmap = eventMarkerShape.m_bitmap,
                        m_enumLayout = BitmapFillLayout.Stretch,
                        m_colorTint = Arction.RenderingDefinitions.ColorRD.White,
                    };
                    wtenx.DrawImage(new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), new Arction.RenderingDefinitions.PointFloat(newX, newY), new Arction.RenderingDefinitions.SizeFloat((float)eventMarkerShape.m_shapeWidth, (float)eventMarkerShape.m_shapeHeight), pb, (float)eventMarkerShape.m_dAngle, 0);
                    pb.Dispose();
                }
                else if (objectMarker.m_mouseHighlight != MouseOverHighlight.None)
                {
                    // The five fill colors are saved so that they can be written back after the
                    // highlighted draw.
                    Arction.RenderingDefinitions.ColorRD colorTop = eventMarkerShape.m_fillColorTop;
                    Arction.RenderingDefinitions.ColorRD colorBottom = eventMarkerShape.m_fillColorBottom;
                    Arction.RenderingDefinitions.ColorRD colorTopRightMiddle = eventMarkerShape.m_gradFillColorTopLeft;
                    Arction.RenderingDefinitions.ColorRD colorBottomLeftMiddle = eventMarkerShape.m_gradFillColorTopRight;
                    Arction.RenderingDefinitions.ColorRD colorMiddle = eventMarkerShape.m_gradFillColorBottomRight;
                    Arction.RenderingDefinitions.ColorRD colorHighlight = DefaultColors.DefaultLightHighlightColor.AsRenderingDefinitionsColorRD();
                    // Blink mode increments wtefo and takes wteew as the highlight color in place
                    // of the default light highlight.
                    if (objectMarker.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        wtefo++;
                        colorHighlight = wteew;
                    }
                    // Each fill color is replaced with its CalculateGradient result toward the
                    // highlight color, using 50. This affects only the draw and tracking line that
                    // follow.
                    eventMarkerShape.m_fillColorTop = eventMarkerShape.m_fillColorTop.CalculateGradient(colorHighlight, 50d);
                    eventMarkerShape.m_fillColorBottom = eventMarkerShape.m_fillColorBottom.CalculateGradient(colorHighlight, 50d);
                    eventMarkerShape.m_gradFillColorTopLeft = eventMarkerShape.m_gradFillColorTopLeft.CalculateGradient(colorHighlight, 50d);
                    eventMarkerShape.m_gradFillColorTopRight = eventMarkerShape.m_gradFillColorTopRight.CalculateGradient(colorHighlight, 50d);
                    eventMarkerShape.m_gradFillColorBottomRight = eventMarkerShape.m_gradFillColorBottomRight.CalculateGradient(colorHighlight, 50d);
                    // The tracking line is drawn with the highlighted shape style too, since the
                    // colors are restored only after it.
                    wtenx.DrawShape(eventMarkerShape, newXint, MathRoutines.RoundToInt(newY));
                    if (objectMarker is Arction.Wpf.Charting.EventMarkers.SeriesEventMarker)
                    {
                        DrawEventMarkerTrackingLine_(objectMarker as Arction.Wpf.Charting.EventMarkers.SeriesEventMarker, eventMarkerShape, objectMarker.m_assignedYAxis, newXint);
                    }
                    // Writing the saved colors back keeps the highlight from carrying into later
                    // uses of this shape style.
                    eventMarkerShape.m_fillColorTop = colorTop;
                    eventMarkerShape.m_fillColorBottom = colorBottom;
                    eventMarkerShape.m_gradFillColorTopLeft = colorTopRightMiddle;
                    eventMarkerShape.m_gradFillColorTopRight = colorBottomLeftMiddle;
                    eventMarkerShape.m_gradFillColorBottomRight = colorMiddle;
                }
                else
                {
                    // Without highlight the shape is drawn with its own colors, and a series event
                    // marker also gets its tracking line.
                    wtenx.DrawShape(eventMarkerShape, newXint, MathRoutines.RoundToInt(newY));
                    if (objectMarker is Arction.Wpf.Charting.EventMarkers.SeriesEventMarker)
                    {
                        DrawEventMarkerTrackingLine_(objectMarker as Arction.Wpf.Charting.EventMarkers.SeriesEventMarker, eventMarkerShape, objectMarker.m_assignedYAxis, newXint);
                    }
                }
            }

            // These offsets place a flag's hit box beside the point. Example: width 20, height 10,
            // size 8, outline 1 at (100, 100) gives iYCalc 14 and iXCalc -5, so the box is X 103,
            // Y 89, W 22, H 12. A non-flag shape at the same point gets X 89, Y 94, W 22, H 12.
            iXCalc = -(int)(eventMarkerShape.m_shapeHeight / 2d);
            iYCalc = (int)(eventMarkerShape.m_shapeWidth / 2d + hmd / 2d);
            single = (float)eventMarkerShape.m_shapeOutlineWidth;

            // The bounds are widened by the outline width on every side, so the outline also
            // counts as part of the marker.
            if (eventMarkerShape.m_shapeType == Shape.Flag || eventMarkerShape.m_shapeType == Shape.FlagLightning)
            {
                rectFClip = new Arction.RenderingDefinitions.RectangleRD((float)(newX + iYCalc - eventMarkerShape.m_shapeWidth / 2d - single), (float)(newY + iXCalc - eventMarkerShape.m_shapeHeight / 2d - single), (float)(eventMarkerShape.m_shapeWidth + 2 * single), (float)(eventMarkerShape.m_shapeHeight + 2 * single));
            }
            else
            {
                rectFClip = new Arction.RenderingDefinitions.RectangleRD((float)(newX - eventMarkerShape.m_shapeWidth / 2d - single), (float)(newY - eventMarkerShape.m_shapeHeight / 2d - single), (float)(eventMarkerShape.m_shapeWidth + 2 * single), (float)(eventMarkerShape.m_shapeHeight + 2 * single));
            }

            // The same bounds go to one of two fields; DrawEventMarker_ always passes 0, so its
            // markers fill m_rectFBounds.
            if (middle == 1)
            {
                objectMarker.m_rectFBoundsMiddle = rectFClip;
            }
            else
            {
                objectMarker.m_rectFBounds = rectFClip;
            }

            // EventMarker label?
            if (objectMarker.m_label != null && objectMarker.m_label.m_bVisible)
            {
                // The defaults center the label vertically on the point and anchor it at its near
                // edge horizontally, at the marker point itself.
                Alignment alignmentVertical = Alignment.Center;
                Alignment alignmentHorizontal = Alignment.Near;
                float labelTextX = newX;
                float labelTextY = newY;
                float labelDistance = objectMarker.m_label.m_iDistance;
                // Bottom and Top move the label past the shape's half height plus the label
                // distance, truncated to an int. Example: newY 100.4, height 10 and distance 5
                // give (int)110.4 = 110 for Bottom and (int)90.4 = 90 for Top.
                if (objectMarker.m_label.m_enumVertAlign == AlignmentVertical.Bottom)
                {
                    alignmentVertical = Alignment.Far;
                    labelTextY = (int)(newY + eventMarkerShape.m_shapeHeight / 2d + labelDistance);
                }
                else if (objectMarker.m_label.m_enumVertAlign == AlignmentVertical.Center)
                {
                    alignmentVertical = Alignment.Center;
                }
                else if (objectMarker.m_label.m_enumVertAlign == AlignmentVertical.Top)
                {
                    alignmentVertical = Alignment.Near;
                    labelTextY = (int)(newY - eventMarkerShape.m_shapeHeight / 2d - labelDistance);
                }

                // Left and Right move the label past the shape's half width plus the distance in
                // the same way; Center keeps newX.
                if (objectMarker.m_label.m_enumHorizAlign == AlignmentHorizontal.Left)
                {
                    alignmentHorizontal = Alignment.Near;
                    labelTextX = (int)(newX - eventMarkerShape.m_shapeWidth / 2d - labelDistance);
                }
                else if (objectMarker.m_label.m_enumHorizAlign == AlignmentHorizontal.Center)
                {
                    alignmentHorizontal = Alignment.Center;
                }
                else if (objectMarker.m_label.m_enumHorizAlign == AlignmentHorizontal.Right)
                {
                    alignmentHorizontal = Alignment.Far;
                    labelTextX = (int)(newX + eventMarkerShape.m_shapeWidth / 2d + labelDistance);
                }

                // A flag's label gets the same shift as its hit box, so it follows the drawn flag
                // and not the point.
                if (eventMarkerShape.m_shapeType == Shape.Flag || eventMarkerShape.m_shapeType == Shape.FlagLightning)
                {
                    iXCalc = -(int)(eventMarkerShape.m_shapeHeight / 2.0);
                    iYCalc = (int)(eventMarkerShape.m_shapeWidth / 2.0 + hmd / 2d);
                    labelTextY += iXCalc;
                    labelTextX += iYCalc;
                }
                // The text item carries the title, anchor point, font, color, alignments and
                // angle; it is drawn later by the caller from the chosen batch list.
                var t = new Arction.RenderingDefinitions.BatchTextDrawItem(objectMarker, null, objectMarker.m_label.m_strTitleText, new Arction.RenderingDefinitions.PointFloat(labelTextX, labelTextY), objectMarker.m_label.m_font, objectMarker.m_label.m_color, alignmentHorizontal, alignmentVertical, objectMarker.m_label.m_dAngle, ref objectMarker.m_label.m_rectFMeasured);
                // The text size is measured with the label's own font.
                t.m_rectFTextMeasured = wtejf.Invoke(objectMarker.m_label.m_strTitleText, objectMarker.m_label.m_font);
                #region Shadow
                // Any shadow items go into the list ahead of the label item itself.
                if (objectMarker.m_label.m_shadow != null)
                {
                    listBatchTextDrawItems.AddRange(objectMarker.m_label.m_shadow.GenerateBatchItems(t));
                }
                #endregion

                // The list is owned by the caller, which draws it after all markers are done.
                listBatchTextDrawItems.Add(t);

                // The label's measured rectangle is recomputed using a copy of the font at 0.9 of
                // its size, and that size sets the fill rectangle below.
                var fontEvMarkerModifiedLabel = new Arction.RenderingDefinitions.SharedFont(objectMarker.m_label.m_font, (float)(objectMarker.m_label.m_font.Size * 0.9f));
                objectMarker.m_label.m_rectFMeasured = wtejf.Invoke(objectMarker.m_label.m_strTitleText, fontEvMarkerModifiedLabel);
                // The anchor comes from the text item and the measuring delegate, so the fill box
                // follows the same alignment as the text.
                var labelPoint = GetLabelAnchorWithSize(t, wtejf);
                // The fill rectangle is centered on the anchor point. For example, an anchor (200,
                // 50) with a 60 by 16 measured size gives a box from (170, 42) to (230, 58).
                Arction.RenderingDefinitions.RectangleRD rect_ = new Arction.RenderingDefinitions.RectangleRD(labelPoint.X - objectMarker.m_label.m_rectFMeasured.Width / 2f, labelPoint.Y - objectMarker.m_label.m_rectFMeasured.Height / 2f, objectMarker.m_label.m_rectFMeasured.Width, objectMarker.m_label.m_rectFMeasured.Height);
                // The fill is drawn now, rotated about its center by the label angle with its
                // border, and its text is drawn over it later from the batch.
                DrawFillRectangle(rect_, new Arction.RenderingDefinitions.PointFloat(.5f, .5f), objectMarker.m_label.m_fill, false, Arction.RenderingDefinitions.RectangleRD.Empty, objectMarker.m_label.m_dAngle, objectMarker.m_label.m_border.m_style, (float)objectMarker.m_label.m_border.m_dWidth, objectMarker.m_label.m_border.m_color1, objectMarker.m_label.m_border.m_color2);
            }
        }

        /// <summary>
        /// Draws a series event marker's tracking line along its Y axis at the marker's rounded X,
        /// clipped to the graph's horizontal extent or to the X axis stack segment. It also records
        /// that X on the marker when a line is drawn.
        /// </summary>
        private void DrawEventMarkerTrackingLine_(Arction.Wpf.Charting.EventMarkers.SeriesEventMarker objectMarker, MarkerShapeData eventMarkerShape, AxisY yAxisWith_, int newXint)
        {
            // -1000 is stored first, so a marker with no Y axis or no track line to draw keeps
            // that value instead of a stale X.
            objectMarker.m_markerPositionCursorOffsetScreenYLineIndex = -1000;

            if (yAxisWith_ != null)
            {
                // The line is drawn only when there is a Y axis and DrawTrackLine returns true.
                if (objectMarker.DrawTrackLine())
                {
                    objectMarker.m_markerPositionCursorOffsetScreenYLineIndex = newXint;
                    float iY, iH;
                    int[] segmentHandles;
                    // GetTrackLinePoints also gives the vertical extent, iY and iH, used for the
                    // clip, and the segment handles that choose the path type.
                    Arction.RenderingDefinitions.PointFloat[] points = GetTrackLinePoints(eventMarkerShape, yAxisWith_, newXint, out iY, out iH, out segmentHandles);

                    RenderPath path_ = null;
                    // A single handle gives one stroke path; other cases build a segmented path
                    // into path_ through the ref argument.
                    if (segmentHandles != null && segmentHandles.Length == 1)
                    {
                        path_ = wtenx.CreateStrokePath(points, true, 1f, unchecked((Arction.RenderingDefinitions.LinePattern)(-1)), 1,
                            0, segmentHandles[0], (Arction.RenderingDefinitions.LineJointMitering)1, false, false);
                    }
                    else
                    {
                        wtenx.CreateSegmentedStrokePath(points, true, 1f, unchecked((Arction.RenderingDefinitions.LinePattern)(-1)), 1,
                            0, segmentHandles[0], (Arction.RenderingDefinitions.LineJointMitering)1, false, false,
                            segmentHandles, ref path_);
                    }

                    Arction.RenderingDefinitions.RectangleRD prevClip = wtenx.GetClip();
                    // The clip spans from wtemx + 1 across wtefr - wtemx - wtemz - 2 pixels
                    // horizontally and from iY over iH vertically.
                    var rect_ = new Arction.RenderingDefinitions.RectangleRD(wtemx + 1, iY, wtefr - wtemx - wtemz - 2, iH);
                    // If the marker's X axis belongs to a stack segment, the clip's horizontal
                    // extent is replaced by that segment's bounds.
                    if (objectMarker.m_assignedXAxis != null && objectMarker.m_assignedXAxis.m_stackSegment != null)
                    {
                        rect_.X = objectMarker.m_assignedXAxis.m_stackSegment.m_bounds.Left;
                        rect_.Width = objectMarker.m_assignedXAxis.m_stackSegment.m_bounds.Width;
                    }
                    // The previous clip is saved and then restored, so the tracking line's clip
                    // does not carry into later drawing.
                    wtenx.SetClip(rect_);
                    wtenx.DrawPath(path_, true);
                    wtenx.SetClip(prevClip);
                    path_.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws every visible stock series assigned to this X axis whose behind-line-series
        /// setting matches behindLineSeries, as sticks with candle bodies or open/close ticks. The
        /// axis index chooses which graph-area clip rectangle is used.
        /// </summary>
        private void DrawStockSeries(AxisX axi, double viewMinX, double viewMaxX, int ixAxisIndex, double unusedValue, int unusedIndex, bool behindLineSeries)
        {
            // Nothing can be drawn without wtenx or any stock series.
            if (wtenx == null)
            {
                return;
            }
            if (m_viewXY.m_listStockStickSeries.Count < 1)
            {
                return;
            }
            #region First
            Arction.RenderingDefinitions.RectangleRD m_rectFDrawingArea;
            // Axis index 0 uses the axis's min/max clip rectangle; any other index uses its
            // stacked variant.
            if (ixAxisIndex == 0)
            {
                m_rectFDrawingArea = axi.m_rectFGraphAreaClipMinMax;
            }
            else
            {
                m_rectFDrawingArea = axi.m_rectFGraphAreaClipMinMaxStack;
            }
            bool m_bMidlineInside = axi.IsMidlineInside(ixAxisIndex);
            // This rectangle path is the base area that the series clip outline is cut out of
            // below; it is disposed at the end.
            RenderPath graphAreaPath = wtenx.CreateRectanglePath(m_rectFDrawingArea, 0d, Arction.RenderingDefinitions.ColorRD.White, Arction.RenderingDefinitions.ColorRD.White, 0d);
            // Layered is assumed when the view has no axis layout.
            YAxesLayout axisYLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                axisYLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            // id decides whether SetClip runs before or after the clip path is built for each
            // point.
            bool id = !(wtenw.EngineType == fxpkg.None);
            #endregion

            foreach (StockSeries _stockSeriesXY in m_viewXY.m_listStockStickSeries)
            {
                // A series is drawn only if it is visible, uses this X axis, has a Y axis, matches
                // the behind-line-series pass and has points.
                if (_stockSeriesXY.m_bVisible && _stockSeriesXY.m_assignedXAxis == axi && _stockSeriesXY.m_assignedYAxis != null && _stockSeriesXY.m_bBehindLineSeries == behindLineSeries && _stockSeriesXY.m_iPointCount != 0)
                {
                    int indexOfYAxis_ = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(_stockSeriesXY.m_assignedYAxis) : -1;

                    // In the layered layout every series passes the index check below; in other
                    // layouts a Y axis missing from the list gives -1 and the series is skipped.
                    if (axisYLayout == YAxesLayout.Layered)
                    {
                        indexOfYAxis_ = 0;
                    }

                    if (indexOfYAxis_ >= 0)
                    {
                        float y, iH;
                        // The Y axis's graph segment top and height are used both to limit the
                        // series to its stack segment and to build the clip outline.
                        _stockSeriesXY.m_assignedYAxis.GetGraphSegmentTopAndHeight(out y, out iH);
                        Arction.RenderingDefinitions.RectangleRD limitedSegment = m_rectFDrawingArea;
                        Arction.RenderingDefinitions.RectangleRD segment = m_rectFDrawingArea;
                        double previousCachedViewMinimum;
                        int previousCachedFirstIndex;
                        Arction.RenderingDefinitions.StockSeriesPointCoordinates[] _drawAreaCoordinates;
                        // For axis index 0 with the midline inside, the segment is narrowed to the
                        // X axis's current stack segment, but only if the segment index is inside
                        // the list.
                        if (ixAxisIndex == 0 && m_bMidlineInside && 0 <= axi.m_iStackSegmentIndex && axi.m_iStackSegmentIndex < axi.m_stackSegments.m_segments.Count)
                        {
                            Arction.RenderingDefinitions.RectangleRD stackSegmentBounds = axi.m_stackSegments.m_segments[axi.m_iStackSegmentIndex].m_bounds;
                            stackSegmentBounds.Intersect(segment);
                            segment = stackSegmentBounds;
                        }
                        // The cached view minimum and first index are set for this call and then
                        // put back, so whatever GetDrawAreaCoordinates stores in these two fields
                        // during the call does not outlast it.
                        previousCachedViewMinimum = _stockSeriesXY.m_dCachedViewMinimum;
                        _stockSeriesXY.m_dCachedViewMinimum = viewMinX;
                        previousCachedFirstIndex = _stockSeriesXY.m_iCachedFirstIndex;
                        _stockSeriesXY.m_iCachedFirstIndex = -1;
                        _drawAreaCoordinates = _stockSeriesXY.GetDrawAreaCoordinates(viewMinX, viewMaxX, wtefr, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, viewMinX, 0, 0d);
                        _stockSeriesXY.m_dCachedViewMinimum = previousCachedViewMinimum;
                        _stockSeriesXY.m_iCachedFirstIndex = previousCachedFirstIndex;

                        // With no coordinates nothing is drawn, but the range selectors are still
                        // drawn and the draw data freed below.
                        if (_drawAreaCoordinates != null)
                        {
                            // The fill colors are read once before the loop and set back on the
                            // chosen fill for each candle.
                            Arction.RenderingDefinitions.ColorRD colorVisitor = _stockSeriesXY.m_colorStickUp;
                            Arction.RenderingDefinitions.ColorRD colorUpVisitor = _stockSeriesXY.m_colorStickDown;
                            Arction.RenderingDefinitions.ColorRD fillUpColor = _stockSeriesXY.m_fillUp.m_color;
                            Arction.RenderingDefinitions.ColorRD fillDownColor = _stockSeriesXY.m_fillDown.m_color;
                            Arction.RenderingDefinitions.ColorRD fillUpGradientColor = _stockSeriesXY.m_fillUp.m_gradientColor;
                            Arction.RenderingDefinitions.ColorRD fillDownGradientColor = _stockSeriesXY.m_fillDown.m_gradientColor;

                            // One line style is reused for all sticks and ticks; its color and
                            // width are set per point and it is disposed after the loop.
                            LineStyle lineStyle_ = new LineStyle(null);
                            // A series limited to its stack segment is clipped vertically to its Y
                            // axis segment, but only in the stacked and segmented layouts.
                            if (_stockSeriesXY.m_bLimitYToStackSegment)
                            {
                                if (axisYLayout == YAxesLayout.Stacked || axisYLayout == YAxesLayout.Segmented)
                                {
                                    limitedSegment = new Arction.RenderingDefinitions.RectangleRD(segment.Left, y, segment.Width, iH);
                                    limitedSegment.Intersect(segment);
                                    segment = limitedSegment;
                                }
                            }

                            RenderPath outlinePath_ = null;
                            // With a clip area set, an outline path is built from the series, the
                            // view range and the Y segment, and then cut out of the graph area
                            // below.
                            if (_stockSeriesXY.m_clipArea != null)
                            {
                                outlinePath_ = CreateStockSeriesClipPath(_stockSeriesXY, viewMinX, viewMaxX, y, iH);
                            }

                            #region Prepare to draw
                            // Each point gets a high-low stick, then either a candle body or two
                            // horizontal ticks, all drawn under the same clip.
                            for (int ix = 0; ix < _drawAreaCoordinates.Length; ix++)
                            {
                                Arction.RenderingDefinitions.StockSeriesPointCoordinates currentStockPointVisitor = _drawAreaCoordinates[ix];
                                // Points with CloseAboveOpen use m_colorStickUp and the others use
                                // m_colorStickDown; the width is the stick width.
                                lineStyle_.m_color = _drawAreaCoordinates[ix].CloseAboveOpen ? colorVisitor : colorUpVisitor;
                                lineStyle_.m_dWidth = _stockSeriesXY.m_iStickWidth;
                                RenderPath pathRdVisitor = wtenx.CreateLinePath(new Arction.RenderingDefinitions.PointFloat[] { currentStockPointVisitor.High, currentStockPointVisitor.Low }, true, lineStyle_, false);
                                // With id set, the segment clip is applied before the clip path;
                                // otherwise it is applied after it.
                                if (id)
                                {
                                    wtenx.SetClip(segment);
                                }

                                // The clip path is the graph area with the series outline
                                // excluded, so sticks inside the outline are hidden.
                                if (outlinePath_ != null)
                                {
                                    wtenx.BeginClipPath();
                                    wtenx.AddClipPath(graphAreaPath);
                                    wtenx.ExcludeClipPath(outlinePath_);
                                    wtenx.EndClipPath();
                                }

                                if (!id)
                                {
                                    wtenx.SetClip(segment);
                                }

                                // The stick path is disposed right after it is drawn, since a new
                                // one is created for each point.
                                wtenx.DrawPath(pathRdVisitor, true);
                                pathRdVisitor.Dispose();

                                // Both candle styles fill the body rectangle with the up or down
                                // fill; only CandleStick draws the border, and
                                // OptimizedCandleStick passes BorderType.None.
                                if (_stockSeriesXY.m_style == StockStyle.CandleStick || _stockSeriesXY.m_style == StockStyle.OptimizedCandleStick)
                                {
                                    Arction.RenderingDefinitions.PointFloat c_ = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);

                                    // The fill is chosen by whether the close is above the open.
                                    Fill chosenFillVisitor = _drawAreaCoordinates[ix].CloseAboveOpen ? _stockSeriesXY.m_fillUp : _stockSeriesXY.m_fillDown;

                                    Arction.RenderingDefinitions.ColorRD oldColorTop, oldColorBottom;
                                    oldColorTop = chosenFillVisitor.m_color;
                                    oldColorBottom = chosenFillVisitor.m_gradientColor;
                                    chosenFillVisitor.m_color = _drawAreaCoordinates[ix].CloseAboveOpen ? fillUpColor : fillDownColor;
                                    chosenFillVisitor.m_gradientColor = _drawAreaCoordinates[ix].CloseAboveOpen ? fillUpGradientColor : fillDownGradientColor;
                                    // The body is drawn with the view's drawing area and angle 0.
                                    if (_stockSeriesXY.m_style == StockStyle.CandleStick)
                                    {
                                        DrawFillRectangle(currentStockPointVisitor.Range, c_, chosenFillVisitor, false, m_viewXY.m_rectFDrawingArea, 0, _stockSeriesXY.m_border.m_style, (float)_stockSeriesXY.m_border.m_dWidth, _stockSeriesXY.m_border.m_color1, _stockSeriesXY.m_border.m_color2);
                                    }
                                    else
                                    {
                                        DrawFillRectangle(currentStockPointVisitor.Range, c_, chosenFillVisitor, false, m_viewXY.m_rectFDrawingArea, 0, BorderType.None, 0, _stockSeriesXY.m_border.m_color1, _stockSeriesXY.m_border.m_color2);
                                    }

                                    // The fill's colors are set back to what they were before the
                                    // rectangle was drawn.
                                    chosenFillVisitor.m_color = oldColorTop;
                                    chosenFillVisitor.m_gradientColor = oldColorBottom;
                                }
                                else
                                {
                                    // For a point with CloseAboveOpen, the left tick runs along
                                    // Range.Bottom to the stick X and the right tick along
                                    // Range.Top from it. A reversed axis swaps the outer ends,
                                    // using Range.Right for the first and Range.Left for the
                                    // second.
                                    if (_drawAreaCoordinates[ix].CloseAboveOpen)
                                    {
                                        Arction.RenderingDefinitions.PointFloat pointA;

                                        pointA = new Arction.RenderingDefinitions.PointFloat(currentStockPointVisitor.Range.Left,
                                            currentStockPointVisitor.Range.Bottom);
                                        if (axi.m_bReversed)
                                        {
                                            pointA.X = currentStockPointVisitor.Range.Right;
                                        }

                                        Arction.RenderingDefinitions.PointFloat pointB =
                                            new Arction.RenderingDefinitions.PointFloat(currentStockPointVisitor.Low.X, currentStockPointVisitor.Range.Bottom);
                                        pathRdVisitor = wtenx.CreateLinePath(new Arction.RenderingDefinitions.PointFloat[] { pointA, pointB }, true, lineStyle_, false);
                                        wtenx.DrawPath(pathRdVisitor, true);
                                        pathRdVisitor.Dispose();

                                        Arction.RenderingDefinitions.PointFloat pointC =
                                            new Arction.RenderingDefinitions.PointFloat(currentStockPointVisitor.Low.X, currentStockPointVisitor.Range.Top);

                                        Arction.RenderingDefinitions.PointFloat pointD =
                                            new Arction.RenderingDefinitions.PointFloat(currentStockPointVisitor.Range.Right, currentStockPointVisitor.Range.Top);
                                        if (axi.m_bReversed)
                                        {
                                            pointD.X = currentStockPointVisitor.Range.Left;
                                        }

                                        pathRdVisitor = wtenx.CreateLinePath(new Arction.RenderingDefinitions.PointFloat[] { pointC, pointD }, true, lineStyle_, false);
                                        wtenx.DrawPath(pathRdVisitor, true);
                                        pathRdVisitor.Dispose();
                                    }
                                    else
                                    {
                                        // For a point without CloseAboveOpen, the left tick runs
                                        // along Range.Top and the right along Range.Bottom, with
                                        // the same swap on a reversed axis.
                                        Arction.RenderingDefinitions.PointFloat pointA =
                                            new Arction.RenderingDefinitions.PointFloat(currentStockPointVisitor.Range.Left,
                                                currentStockPointVisitor.Range.Top);
                                        if (axi.m_bReversed)
                                        {
                                            pointA.X = currentStockPointVisitor.Range.Right;
                                        }

                                        Arction.RenderingDefinitions.PointFloat pointB =
                                            new Arction.RenderingDefinitions.PointFloat(currentStockPointVisitor.High.X, currentStockPointVisitor.Range.Top);

                                        pathRdVisitor = wtenx.CreateLinePath(new Arction.RenderingDefinitions.PointFloat[] { pointA, pointB }, true, lineStyle_, false);
                                        wtenx.DrawPath(pathRdVisitor, true);
                                        pathRdVisitor.Dispose();

                                        Arction.RenderingDefinitions.PointFloat pointC =
                                            new Arction.RenderingDefinitions.PointFloat(currentStockPointVisitor.Low.X, currentStockPointVisitor.Range.Bottom);
                                        Arction.RenderingDefinitions.PointFloat pointD =
                                            new Arction.RenderingDefinitions.PointFloat(currentStockPointVisitor.Range.Right, currentStockPointVisitor.Range.Bottom);
                                        if (axi.m_bReversed)
                                        {
                                            pointD.X = currentStockPointVisitor.Range.Left;
                                        }

                                        pathRdVisitor = wtenx.CreateLinePath(new Arction.RenderingDefinitions.PointFloat[] { pointC, pointD }, true, lineStyle_, false);
                                        wtenx.DrawPath(pathRdVisitor, true);
                                        pathRdVisitor.Dispose();
                                    }
                                }
                            }

                            // The shared line style is disposed once all points are drawn.
                            lineStyle_.Dispose();
                            #endregion
                        }
                        // Range selectors and arrows are drawn over the axis's full minimum to
                        // maximum, and then the series' draw data is freed with false, whether or
                        // not any coordinates were drawn.
                        DrawAxisRangeSelectorsAndArrows(axi.m_dMinimum, axi.m_dMaximum, _stockSeriesXY, 0);
                        _stockSeriesXY.FreeDrawData(false);
                    }
                }
            }
            graphAreaPath.Dispose();
        }

        #endregion
    }
}
