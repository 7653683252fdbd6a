/*
 * Draws parts of the XY view: the miniscale of a Y axis, cached vertical grid lines for an X axis,
 * and the X axes themselves, including the split clip layout of a sweeping axis. Helpers set tick
 * line endpoints, filter point arrays to a coordinate range and choose how many ticks to skip so
 * labels fit. Label text is collected into BatchTextDrawItem lists. Those lists are drawn in
 * batches or added to m_viewXY.m_xAxesText rather than drawn one by one. Grid geometry is built
 * into draw data on the axis only while that field is null, and later calls reuse it.
 */
namespace Arction.Wpf.Charting {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Arction.RenderingDefinitions;
    using SharpDX;
    using RectangleF = System.Drawing.RectangleF;

    public sealed partial class LightningChart {

        /// <summary>
        /// Fills one tick line as the point pair at i and i+1 for the Y value dValue. With custom
        /// ticks, ardTickLocation[iTickCount2] is the line length: Near places it against end,
        /// Center centres it between start and end, and any other alignment starts it at start.
        /// Without custom ticks the line spans start to end. Example: start 10, end 30, length 8
        /// and Center give tickPlace 20 and X from 16 to 24. The caller must size the array so that
        /// index i+1 exists.
        /// </summary>
        private static void SetPointMarks(int start, int end, double[] ardTickLocation,
            Arction.Wpf.Charting.Axes.AxisY axisY, float fPlotAreaY1, float fPlotAreaY2, Arction.RenderingDefinitions.PointFloat[] tickLinePoints, int i, double dValue, int iTickCount2) {
            // The screen Y comes from the axis conversion of dValue and is rounded to a whole
            // pixel, so the tick lands on a pixel row.
            tickLinePoints[i].Y = MathRoutines.RoundToInt(
                axisY.CalcMinScreenToScaleMinY(dValue, fPlotAreaY1, fPlotAreaY2));

            if (axisY.m_bCustomTicksEnabled) {
                if (axisY.m_majorTickStyle.m_enumAlignment == Alignment.Near) {
                    tickLinePoints[i].X = end - (float)ardTickLocation[iTickCount2];
                    tickLinePoints[i + 1].X = end;
                } else if (axisY.m_majorTickStyle.m_enumAlignment == Alignment.Center) {
                    float tickPlace = (end + start) / 2f;
                    tickLinePoints[i].X = tickPlace - (float)ardTickLocation[iTickCount2] / 2;
                    tickLinePoints[i + 1].X = tickPlace + (float)ardTickLocation[iTickCount2] / 2;
                } else {
                    tickLinePoints[i].X = start;
                    tickLinePoints[i + 1].X = start + (float)ardTickLocation[iTickCount2];
                }
            } else {
                tickLinePoints[i].X = start;
                tickLinePoints[i + 1].X = end;
            }
            // The second point copies the first point's Y, so every tick line is horizontal.
            tickLinePoints[i + 1].Y = tickLinePoints[i].Y;
        }

        /// <summary>
        /// Returns a new array with only the points whose Y lies in the closed range minY..maxY,
        /// kept in their original order; the input array is not written to. Reversed bounds are
        /// swapped first, so (50, 10) acts as 10..50. Empty input, or no point in range, gives an
        /// empty array.
        /// </summary>
        private Arction.RenderingDefinitions.PointFloat[] BringNotAllPointsVertical(Arction.RenderingDefinitions.PointFloat[] points, float minY, float maxY) {
            float unitChangeYMax;
            if (minY > maxY) {
                unitChangeYMax = maxY;
                maxY = minY;
                minY = unitChangeYMax;
            }
            // The buffer is sized for the case where every point matches. j counts the kept
            // points, and Array.Resize trims the unused tail.
            var newPoints = new Arction.RenderingDefinitions.PointFloat[points.Length];
            int len = points.Length;
            int j = 0;
            for (int i = 0; i < len; i++) {
                if (minY <= points[i].Y && points[i].Y <= maxY) {
                    newPoints[j++] = points[i];
                }
            }
            Array.Resize(ref newPoints, j);
            return newPoints;
        }

        /// <summary>
        /// The same filter on X: it keeps points with minX &lt;= X &lt;= maxX and swaps reversed
        /// bounds. Example: points at X 5, 15 and 25 with bounds (20, 10) keep only the point at
        /// 15.
        /// </summary>
        private Arction.RenderingDefinitions.PointFloat[] BringNotAllPointsHorizontal(Arction.RenderingDefinitions.PointFloat[] points, float minX, float maxX) {
            float unitChangeMax;
            if (minX > maxX) {
                unitChangeMax = maxX;
                maxX = minX;
                minX = unitChangeMax;
            }
            // Worst-case size; j is the count kept and becomes the final length.
            var newPoints = new Arction.RenderingDefinitions.PointFloat[points.Length];
            int len = points.Length;
            int j = 0;
            for (int i = 0; i < len; i++) {
                if (minX <= points[i].X && points[i].X <= maxX) {
                    newPoints[j++] = points[i];
                }
            }
            Array.Resize(ref newPoints, j);
            return newPoints;
        }
        
        /// <summary>
        /// Chooses the step between ticks that get labels so the labels fit in height. It formats
        /// dValueNext, dValuePrev and the first iTickCount2 entries of ardTickLocation. From these
        /// it sets the longest text length in maxChars and the largest label size projected on the
        /// vertical direction in maxWordHeight. Both are ref, so the caller reads them back. It
        /// then divides the available height by that label size. Returns 1 when every tick fits.
        /// </summary>
        private int CalcTickStepForRendering(Arction.Wpf.Charting.Axes.AxisBase axis, double dValuePrev, double dValueNext, string sFormat, string sNumberFormatForAxis, double[] ardTickLocation, int iTickCount2, Font labelFont, BD measureString, float height, ref int maxChars, ref int maxWordHeight) {
            int iTickStepForRendering;
            double dTickLocation;
            string signTimerMax;

            iTickStepForRendering = 1;

            // The upper end value is formatted first. Its size, from TV, is projected onto the
            // unit Y vector at the label angle m_dLabelsAngle and rounded up to whole pixels.
            signTimerMax = axis.FormatAxisValue(dValueNext, sNumberFormatForAxis, sFormat);
            bool isAutoheightOn = true;

            // find local characters count and height
            Vector2 yVector = new Vector2(0, 1);

            if (!string.IsNullOrEmpty(signTimerMax)) {
                // This is an assignment, not a maximum. When the upper value formats to non-empty
                // text, the incoming maxChars and maxWordHeight are replaced, and the later checks
                // only raise them.
                maxChars = signTimerMax.Length;
                // for the max Value
                maxWordHeight = (int)Math.Ceiling(Sizing.ProjectedLength(TV(signTimerMax, labelFont), axis.m_dLabelsAngle, yVector));
            }

            // The lower end value reuses the same variable and only raises the two results.
            signTimerMax = axis.FormatAxisValue(dValuePrev, sNumberFormatForAxis, sFormat);
            // for the min value
            if (!string.IsNullOrEmpty(signTimerMax)) {
                int height2 = Math.Max(maxWordHeight, (int)Math.Ceiling(Sizing.ProjectedLength(TV(signTimerMax, labelFont), axis.m_dLabelsAngle, yVector)));
                if (maxWordHeight < height2) {
                    maxWordHeight = height2;
                }
                int numberOfChars = signTimerMax.Length;
                if (maxChars < numberOfChars) {
                    maxChars = numberOfChars;
                }
            }

            // if we have Y axis ticks, then find the most characters or height
            int iPassCount;
            // Only the first iTickCount2 tick values are read. Their sizes come from measureString
            // instead of TV. Values that format to empty text leave both results unchanged.
            for (iPassCount = 0; iPassCount < iTickCount2; iPassCount++) {
                dTickLocation = ardTickLocation[iPassCount];
                signTimerMax = axis.FormatAxisValue(dTickLocation, sNumberFormatForAxis, sFormat);
                if (!string.IsNullOrEmpty(signTimerMax)) {
                    if (maxChars < signTimerMax.Length) {
                        maxChars = signTimerMax.Length;
                    }
                    int height2 = (int)Math.Ceiling(Sizing.ProjectedLength(measureString(signTimerMax, labelFont), axis.m_dLabelsAngle, yVector));

                    if (maxWordHeight < height2) {
                        maxWordHeight = height2;
                    }
                }
            }

            if (isAutoheightOn) {
                // Number of labels that fit, found by dividing height plus 2 by the tallest label.
                // Example: height 98 and maxWordHeight 20 give 100 / 20 = 5 labels. maxWordHeight
                // has to be above zero for this integer division.
                int barsMax = ((int)height + 2) / maxWordHeight;
                // A result of 0 would make the next division fail, so at least one label is taken
                // to fit.
                if (barsMax < 1) {
                    barsMax = 1; // so it is possible to see something
                }

                // The step stays 1 when every tick fits. Otherwise integer division plus one gives
                // a step above ticks / barsMax, so stepping through the ticks yields at most
                // barsMax labels. Example: 12 ticks and 5 fitting labels give 12 / 5 + 1 = 3,
                // which labels 4 ticks.
                if (barsMax < iTickCount2) {
                    iTickStepForRendering = iTickCount2 / barsMax + 1;
                }
            }

            return iTickStepForRendering;
        }

        /// <summary>
        /// Draws the miniscale of axisY: a vertical bar whose length is a rounded Y range, and a
        /// horizontal bar whose length is a rounded range of the first X axis. Each bar has end
        /// marks and an optional range label. Preferred pixel sizes are turned into scale ranges,
        /// rounded, then turned back into pixel lengths. The scale is placed by alignment and
        /// offset, the labels go into batchTextItems for the caller to draw, and the label
        /// backgrounds are drawn at once.
        /// </summary>
        private void DrawAxisY(Axes.AxisY axisY, float fPlotAreaY1, float fPlotAreaY2, int offsetX, int offsetY, ref List<BatchTextDrawItem> batchTextItems) {

            // The horizontal range is measured on the first X axis, so the method returns without
            // drawing when the view has no X axis.
            if (m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count == 0) {
                return;
            }
            Axes.AxisX axisX = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes[0] : null;

            // miniscale size in scale units
            axisY.m_miniScale.m_dPreferredRangeX = m_viewXY.CalcMinScreenToScaleRange(axisX, axisY.m_miniScale.m_preferredSize.Width, 0, -1, -1D);
            // The preferred pixel size becomes a range in scale units: width only on the X axis,
            // height only on the Y axis.
            axisY.m_miniScale.m_dPreferredRangeY = m_viewXY.CalcMinScreenToScaleRange(axisY, 0, axisY.m_miniScale.m_preferredSize.Height, -1, -1D);

            // A negative Y range is made positive before it is rounded to a friendly value.
            if (axisY.m_miniScale.m_dPreferredRangeY < 0) {
                axisY.m_miniScale.m_dPreferredRangeY = -axisY.m_miniScale.m_dPreferredRangeY;
            }

            // Each range is rounded to the nearest user-friendly value. The matching number format
            // is returned through out and later prints the label.
            axisY.m_miniScale.m_dRangeX = Axes.AxisBase.CalculateUserFriendlyScaleRange(axisY.m_miniScale.m_dPreferredRangeX, out axisY.m_miniScale.m_strFormatX, UserFriendlyScaleCalcCondition.Nearest, ScaleMultipleFlags.PostPointOne | ScaleMultipleFlags.PrePointPrePointOne);
            axisY.m_miniScale.m_dRangeY = Axes.AxisBase.CalculateUserFriendlyScaleRange(axisY.m_miniScale.m_dPreferredRangeY, out axisY.m_miniScale.m_strFormatY, UserFriendlyScaleCalcCondition.Nearest, ScaleMultipleFlags.PostPointOne | ScaleMultipleFlags.PrePointPrePointOne);

            // finally visible miniscale size in scale 
            int miniscaleWidth = (int)Math.Round(axisY.m_miniScale.m_dRangeX / axisY.m_miniScale.m_dPreferredRangeX * axisY.m_miniScale.m_preferredSize.Width);
            // Each pixel length is the preferred size scaled by rounded range / preferred range.
            // Example: a preferred height of 100 px that spans 37 units, rounded to 50, gives 50 /
            // 37 * 100 ≈ 135 px.
            int miniscaleHeight = (int)Math.Round(axisY.m_miniScale.m_dRangeY / axisY.m_miniScale.m_dPreferredRangeY * axisY.m_miniScale.m_preferredSize.Height);
            // Both sizes are kept as positive pixel counts whatever the sign of the ranges.
            if (miniscaleWidth < 0) {
                miniscaleWidth = -miniscaleWidth;
            }
            if (miniscaleHeight < 0) {
                miniscaleHeight = -miniscaleHeight;
            }

            int x = 0;
            float y = 0;

            // x is the left edge of the scale. Left starts at the left margin, Center centres the
            // scale between the margins, and Right puts its right edge at KS minus the right
            // margin. m_offset.m_iX is added in every case, and any other value leaves x at 0.
            if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left) {
                x = m_viewXY.m_iMarginLeft + axisY.m_miniScale.m_offset.m_iX;

            } else if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center) {
                // Example: left margin 50, KS 850, right margin 100 and width 60 give (50 + 850 -
                // 100) / 2 - 30 = 370 before the offset, using integer halves.
                x = (m_viewXY.m_iMarginLeft + KS - m_viewXY.m_iMarginRight) / 2 + axisY.m_miniScale.m_offset.m_iX - miniscaleWidth / 2;

            } else if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right) {
                x = KS - m_viewXY.m_iMarginRight + axisY.m_miniScale.m_offset.m_iX - miniscaleWidth;
            }

            // y is the top edge of the scale. Top starts at fPlotAreaY1, Center centres the scale
            // between the plot edges, and Bottom ends it at fPlotAreaY2. Each case adds
            // m_offset.m_iY.
            if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Top) {
                y = fPlotAreaY1 + axisY.m_miniScale.m_offset.m_iY;
            } else if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Center) {
                y = (fPlotAreaY1 + fPlotAreaY2) / 2 + axisY.m_miniScale.m_offset.m_iY - miniscaleHeight / 2;
            } else if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Bottom) {
                y = fPlotAreaY2 + axisY.m_miniScale.m_offset.m_iY - miniscaleHeight;
            }

            // The caller's offsets are added before the corner is converted back to axis values.
            // This keeps m_dPositionX and m_dPositionY matching the drawn position.
            x += offsetX;
            y += offsetY;
            // positions of miniscale lines
            axisX.CoordToValue(x, out axisY.m_miniScale.m_dPositionX, false);
            axisY.CoordToValue(y, out axisY.m_miniScale.m_dPositionY);

            // X mark's and Y mark's length
            int thic = 1;
            // X mark's and Y mark's width
            int width = 2;

            // thic is one pixel and width is two. End marks are the bar thickness plus 2 * width
            // wide, so they overhang the bar by width on each side. Example: a thickness of 3
            // gives marks 7 pixels wide.
            int overallThickness = axisY.m_miniScale.m_iThickness + 2 * width;
            
            // On a logarithmic Y axis the vertical bar and its label are not drawn; an information
            // message is raised instead. The horizontal part below still runs.
            if (axisY.m_miniScale.m_bShowY) {
                if (axisY.m_scaleType == ScaleType.Logarithmic) {
                    RaiseChartMessage(MessageSeverity.Information, MessageType.InvalidLogAxisOperation, this, StringTable.Get(29008), "", false, null);
                } else {
                    // The bar starts one row below the top mark. With Center direction it is
                    // shortened by one more row.
                    int verticalSize = miniscaleHeight - thic;

                    if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Center) {
                        verticalSize -= thic;
                    }

                    // The bar sits at x with width m_iThickness. The marks below are centred on it
                    // by subtracting half their width and adding half the bar thickness, using
                    // integer halves.
                    m_rd.DrawRect(new RectangleF(x, y + thic,
                        axisY.m_miniScale.m_iThickness, verticalSize), axisY.m_miniScale.m_color);

                    // left top corner
                    m_rd.DrawRect(new RectangleF(x - overallThickness / 2 + axisY.m_miniScale.m_iThickness / 2, y,
                        overallThickness, thic), axisY.m_miniScale.m_color);

                    // The bottom mark stays only width pixels wide when the X bar is shown and the
                    // direction is not Center. Otherwise it gets the full mark width.
                    int width2 = width;

                    if (!axisY.m_miniScale.m_bShowX || axisY.m_miniScale.Direction == VerticalDirection.Center) {
                        width2 = overallThickness;
                    }

                    // left bottom corner
                    m_rd.DrawRect(new RectangleF(x - overallThickness / 2 + axisY.m_miniScale.m_iThickness / 2, y + miniscaleHeight - thic,
                        width2, thic), axisY.m_miniScale.m_color);

                    // The label text is the rounded Y range in its format, then StringTable entry
                    // 20099, then the Y axis units title.
                    if (axisY.m_miniScale.m_labelY.m_bVisible) {
                        string txtValue = axisY.m_miniScale.m_dRangeY.ToString(axisY.m_miniScale.m_strFormatY) +
                            StringTable.Get(20099) + axisY.m_units.m_strTitleText;
                        Alignment vertAlign = Alignment.Center;
                        Alignment horAlign = Alignment.Near;
                        // The label sits m_iDistance pixels left of the bar with Near horizontal
                        // alignment. Near anchors it at the top edge with vertical alignment Far,
                        // Center at the middle, and Far at the bottom with alignment Near.
                        int x2 = x - axisY.m_miniScale.m_labelY.m_iDistance;
                        float y2 = 0;
                        if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Near) {
                            vertAlign = Alignment.Far;
                            y2 = y;
                        } else if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Center) {
                            vertAlign = Alignment.Center;
                            y2 = y + miniscaleHeight / 2;
                        } else if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Far) {
                            vertAlign = Alignment.Near;
                            y2 = y + miniscaleHeight;
                        }

                        // The WinForms font is created on first use, because the text item and the
                        // size lookup below read it.
                        if (axisY.m_miniScale.m_labelY.m_font.m_fontWinforms == null) {
                            axisY.m_miniScale.m_labelY.m_font.RefreshWinForms();
                        }

                        var currentFont = axisY.m_miniScale.m_labelY.m_font.m_fontWinforms;
                        // m_rectTextSize is passed by ref into the item.
                        var batchItem = new BatchTextDrawItem(axisY.m_miniScale.m_labelY, null,
                            txtValue, new Arction.RenderingDefinitions.PointFloat(x2, y2), currentFont, axisY.m_miniScale.m_labelY.m_color,
                            horAlign, vertAlign, axisY.m_miniScale.m_labelY.m_dAngle, ref axisY.m_miniScale.m_labelY.m_rectTextSize);

                        // Shadow items are added to the list ahead of the label item itself.
                        batchTextItems.AddRange(axisY.m_miniScale.m_labelY.m_shadow.GetBatchItem(batchItem));

                        batchTextItems.Add(batchItem);

                        // After the item is built, m_rectTextSize is overwritten with the result
                        // of TV for the same text and font. Its Width and Height then size the
                        // background.
                        axisY.m_miniScale.m_labelY.m_rectTextSize = TV(txtValue, currentFont);

                        // The background rectangle is centred on the point from GetLabelCenter and
                        // drawn now with the label's fill, angle and border. The text itself is
                        // drawn later from the batch.
                        var transformed = GetLabelCenter(batchItem, TV);
                        var batchRect = new RectangleF(transformed.X - axisY.m_miniScale.m_labelY.m_rectTextSize.Width / 2, transformed.Y - axisY.m_miniScale.m_labelY.m_rectTextSize.Height / 2,
                            axisY.m_miniScale.m_labelY.m_rectTextSize.Width, axisY.m_miniScale.m_labelY.m_rectTextSize.Height);

                        DrawBackground(batchRect, new PointFloat(0.5f, 0.5f), axisY.m_miniScale.m_labelY.m_fill,
                            false, RectangleF.Empty, axisY.m_miniScale.m_labelY.m_dAngle, axisY.m_miniScale.m_labelY.m_border.m_style,
                            axisY.m_miniScale.m_labelY.m_border.m_fWidth, axisY.m_miniScale.m_labelY.m_border.m_color1, axisY.m_miniScale.m_labelY.m_border.m_color2, false);
                    }
                }
            }

            // On a logarithmic X axis the method raises a message and returns, skipping the
            // horizontal bar and its label.
            if (axisY.m_miniScale.m_bShowX) {
                if (axisX.m_scaleType == ScaleType.Logarithmic) {
                    RaiseChartMessage(MessageSeverity.Information, MessageType.InvalidLogAxisOperation, this, StringTable.Get(29135), "", false, null);
                    return;
                }

                // horLineY is the top of the horizontal bar and defaults to y. When the direction
                // is Center and the Y bar is shown, the bar moves to the middle and the left mark
                // is dropped. With Down it sits at the bottom.
                float horLineY = y;
                bool isLeftBeginMarkVisible = true;
                if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Center && axisY.m_miniScale.m_bShowY) {
                    horLineY = y + miniscaleHeight / 2 - axisY.m_miniScale.m_iThickness / 2;
                    isLeftBeginMarkVisible = false;
                } else if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Down) {
                    horLineY = y + miniscaleHeight - axisY.m_miniScale.m_iThickness;
                }

                // With the Y bar shown, the X bar starts right of it and is shortened by the bar
                // thickness and one mark row.
                int horSize = miniscaleWidth - axisY.m_miniScale.m_iThickness - thic;

                int horLineBeginX = x + axisY.m_miniScale.m_iThickness;

                // By default the left mark is a stub width pixels tall starting at the scale's
                // bottom edge.
                float markYPosition = y + miniscaleHeight;
                int markYHeight = width;

                // Without the Y bar, the X bar fits between two one-pixel marks. The left mark
                // then becomes a full-width mark centred on the bar.
                if (!axisY.m_miniScale.m_bShowY) {
                    horLineBeginX = x + thic;
                    horSize = miniscaleWidth - 2 * thic;
                    markYPosition = horLineY - overallThickness / 2 + axisY.m_miniScale.m_iThickness / 2;
                    markYHeight = overallThickness;
                }

                m_rd.DrawRect(new RectangleF(horLineBeginX, horLineY,
                    horSize, axisY.m_miniScale.m_iThickness), axisY.m_miniScale.m_color);

                // The right end mark is always drawn, centred vertically on the bar.
                if (isLeftBeginMarkVisible) {
                    m_rd.DrawRect(new RectangleF(x, markYPosition,
                        thic, markYHeight), axisY.m_miniScale.m_color);
                }

                m_rd.DrawRect(new RectangleF(x + miniscaleWidth - thic, horLineY - overallThickness / 2 + axisY.m_miniScale.m_iThickness / 2,
                    thic, overallThickness), axisY.m_miniScale.m_color);

                // The label is centred over the middle of the bar. Near puts it m_iDistance above
                // the bar, Center on the bar's midline, and Far m_iDistance below it. The chosen
                // alignment is passed on unchanged as the vertical anchor.
                if (axisY.m_miniScale.m_labelX.m_bVisible) {
                    string txtValue = axisY.m_miniScale.m_dRangeX.ToString(axisY.m_miniScale.m_strFormatX) +
                        StringTable.Get(20099) + axisX.m_units.m_strTitleText;
                    Alignment vertAlign = axisY.m_miniScale.m_labelX.m_enumAlign;
                    Alignment horAlign = Alignment.Center;
                    // The text is the rounded X range, entry 20099, and the X axis units title.
                    int x2 = x + miniscaleWidth / 2;
                    float y2 = 0;
                    if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Near) {
                        y2 = horLineY - axisY.m_miniScale.m_labelX.m_iDistance;
                    } else if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Center) {
                        y2 = horLineY + axisY.m_miniScale.m_iThickness / 2;
                    } else if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Far) {
                        y2 = horLineY + axisY.m_miniScale.m_iThickness + axisY.m_miniScale.m_labelX.m_iDistance;
                    }

                    // The font is created on first use, as for the Y label.
                    if (axisY.m_miniScale.m_labelX.m_font.m_fontWinforms == null) {
                        axisY.m_miniScale.m_labelX.m_font.RefreshWinForms();
                    }

                    var currentFont = axisY.m_miniScale.m_labelX.m_font.m_fontWinforms;
                    var batchItem = new BatchTextDrawItem(axisY.m_miniScale.m_labelX, null,
                        txtValue, new Arction.RenderingDefinitions.PointFloat(x2, y2), currentFont, axisY.m_miniScale.m_labelX.m_color,
                        horAlign, vertAlign, axisY.m_miniScale.m_labelX.m_dAngle, ref axisY.m_miniScale.m_labelX.m_rectTextSize);

                    batchTextItems.AddRange(axisY.m_miniScale.m_labelX.m_shadow.GetBatchItem(batchItem));
                    batchTextItems.Add(batchItem);

                    // m_rectTextSize is overwritten after the item is built and sizes the
                    // background drawn at once.
                    axisY.m_miniScale.m_labelX.m_rectTextSize = TV(txtValue, currentFont);

                    var transformed = GetLabelCenter(batchItem, TV);
                    var batchRect = new RectangleF(transformed.X - axisY.m_miniScale.m_labelX.m_rectTextSize.Width / 2, transformed.Y - axisY.m_miniScale.m_labelX.m_rectTextSize.Height / 2,
                        axisY.m_miniScale.m_labelX.m_rectTextSize.Width, axisY.m_miniScale.m_labelX.m_rectTextSize.Height);

                    DrawBackground(batchRect, new PointFloat(0.5f, 0.5f), axisY.m_miniScale.m_labelX.m_fill,
                            false, RectangleF.Empty, axisY.m_miniScale.m_labelX.m_dAngle, axisY.m_miniScale.m_labelX.m_border.m_style,
                            axisY.m_miniScale.m_labelX.m_border.m_fWidth, axisY.m_miniScale.m_labelX.m_border.m_color1,
                            axisY.m_miniScale.m_labelX.m_border.m_color2, false);
                }
            }
        }

        /// <summary>
        /// Returns at once unless the axis has a visible major grid. Otherwise it passes the axis,
        /// the start..end span, the top margin, the graph height and the value range to
        /// RenderAxisY. The three ref lists start as null.
        /// </summary>
        private void DrawGridLinesX(Axes.AxisX axisX, int start, int end,
            double dMinimum, double dMaximum, int VertOffset, AxisRange range) {

            // check the Grid rendering criterias
            if (axisX.m_majorGrid == null || axisX.m_majorGrid.m_bVisible == false) {
                return;
            }
            bool returnBoolean = false;
            bool calcEnabled = true;

            List<BatchTextDrawItem> batchTextItems = null;
            List<BatchTextDrawItem> justCached = null;
            List<BatchTextDrawItem> batchRectHelpers = null;

            // Anti-aliasing is switched on and straight back off, so it is disabled for the
            // rendering below.
            m_rd.EnableAntiAlias(true);

            m_rd.EnableAntiAlias(false);

            // This call passes returnBoolean false and calcEnabled true, the opposite of
            // DrawAxesX.
            this.RenderAxisY(axisX, start, end, m_viewXY.m_iMarginTop,
                m_viewXY.m_rectGraph.Height, VertOffset, dMinimum,
                dMaximum, false, false, returnBoolean, calcEnabled, false,
                ref batchTextItems, ref justCached, ref batchRectHelpers, range);

            // For a range with a non-negative index, the axis's cached value and extremum draw
            // data are disposed and set to null after rendering.
            if (AxisRange.AreNotEqual(range, null) && 0 <= range.m_iIndex) {
                if (axisX.m_xValuesDrawData != null) {
                    RenderingEngine.DrawData.DisposeAndNull(ref axisX.m_xValuesDrawData);
                }
                if (axisX.m_xExtremumDrawData != null) {
                    RenderingEngine.DrawData.DisposeAndNull(ref axisX.m_xExtremumDrawData);
                }
            }
        }

        /// <summary>
        /// Builds the minor grid lines once, caches them in m_minorGridDrawData, then draws the
        /// cache on every call. The line count is major divisions times minor divisions plus one: 4
        /// by 5 gives 21 lines and 42 points. Only X is set on the points before
        /// FilterGridLinePoints receives them. When the axis has custom rectangles, each is drawn
        /// as a stencil first, and the stencil is disabled after the grid is drawn.
        /// </summary>
        private void DrawGridLinesY(Axes.AxisX axisX) {
            if (axisX.m_triggering.m_minorGridDrawData == null) {
                int xDivsCount = (int)(axisX.m_triggering.m_staticXGridMajorOptions.m_uiDivCount * axisX.m_triggering.m_staticXGridMinorOptions.m_uiDivCount) + 1;
                // With fewer than two lines the spacing would divide by zero, so a zero division
                // count builds and draws nothing.
                if (xDivsCount < 2) {
                    return;
                }
                int points = xDivsCount * 2;
                Arction.RenderingDefinitions.PointFloat[] vertLinePoints = new Arction.RenderingDefinitions.PointFloat[points];
                float firstPoint = m_viewXY.m_iMarginLeft;
                float xPoint;
                // The lines span KS minus both margins. Example: KS 800 and margins 50 and 50 give
                // 700 / 20 = 35 pixels between 21 lines.
                float additional = (KS - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft) / (float) (xDivsCount - 1);
                for (int i = 0; i < points; i += 2) {
                    // i advances by two, so i * additional / 2 is the line number times the
                    // spacing. Both points of a pair share that X.
                    xPoint = firstPoint + i * additional / 2.0f;
                    vertLinePoints[i].X = xPoint;
                    vertLinePoints[i+1].X = xPoint;
                }

                // The filtered points become line draw data in the minor grid colour. The result
                // stays on m_triggering, so later calls skip this build.
                axisX.m_triggering.m_minorGridDrawData = m_rd.MakeLineDrawData(FilterGridLinePoints(vertLinePoints, true, axisX.m_triggering.m_staticXGridMinorOptions),
                    true, 1f, (Arction.RenderingDefinitions.LinePattern)(-1), 1, default(Arction.RenderingDefinitions.LineAntialias),
                    axisX.m_triggering.m_staticXGridMinorOptions.m_color.ToArgb(), default(Arction.RenderingDefinitions.LineJointMitering), true, false);
            }
            
            // Each stencil rectangle's draw data is disposed as soon as it has been drawn.
            bool hasVisibleCustomTicks = false;
            if (axisX.m_customRectangles.m_customRectangles != null &&
                0 < axisX.m_customRectangles.m_customRectangles.Count) {
                hasVisibleCustomTicks = true;
                Arction.RenderingEngine.DrawData locationForDraw;
                foreach (AxisRange range in axisX.m_customRectangles.m_customRectangles) {
                    locationForDraw = m_rd.MakeRectangleRotatedDrawData(range.m_rectBounds, 0d, System.Drawing.Color.White);
                    m_rd.DrawDataAsStencil(locationForDraw);
                    RenderingEngine.DrawData.DisposeAndNull(ref locationForDraw);
                }
            }

            // The cached grid is drawn whether or not it was built in this call.
            m_rd.DrawWithDrawData(axisX.m_triggering.m_minorGridDrawData);
            
            if (hasVisibleCustomTicks) {
                m_rd.DisableStencil();
            }
        }

        /// <summary>
        /// Uses the same build-once cache for the major grid: m_uiDivCount + 1 evenly spaced
        /// vertical lines between the margins, filtered with the major options and kept in
        /// m_majorGridDrawData. Example: 4 divisions give 5 lines and 10 points. No stencil is used
        /// here.
        /// </summary>
        private void DrawGridLinesMinor(Axes.AxisX axisX) {

            if (axisX.m_triggering.m_majorGridDrawData == null) {
                int xDiv = (int)axisX.m_triggering.m_staticXGridMajorOptions.m_uiDivCount + 1;
                // A division count of zero gives a single line, and the method returns before the
                // spacing would divide by zero.
                if (xDiv < 2) {
                    return;
                }

                int points = xDiv * 2;
                Arction.RenderingDefinitions.PointFloat[] vertLinePoints = new Arction.RenderingDefinitions.PointFloat[points];
                float firstPoint = m_viewXY.m_iMarginLeft;
                float xPoint;
                float additional = (KS - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft) / (float)(xDiv - 1);
                for (int i = 0; i < points; i += 2) {
                    xPoint = firstPoint + i * additional / 2;
                    vertLinePoints[i].X = xPoint;
                    vertLinePoints[i + 1].X = xPoint;
                }

                axisX.m_triggering.m_majorGridDrawData = m_rd.MakeLineDrawData(FilterGridLinePoints(vertLinePoints, true, axisX.m_triggering.m_staticXGridMajorOptions),
                    true, 1f, (Arction.RenderingDefinitions.LinePattern)(-1), 1, default(Arction.RenderingDefinitions.LineAntialias),
                    axisX.m_triggering.m_staticXGridMajorOptions.m_color.ToArgb(), default(Arction.RenderingDefinitions.LineJointMitering), true, false);
            }

            // The cache is drawn on every call.
            m_rd.DrawWithDrawData(axisX.m_triggering.m_majorGridDrawData);
        }

        /// <summary>
        /// Renders each axis in UZ through RenderAxisY, using FAB[i] as its draw point. Text from
        /// the first ref list is drawn right after each pass. Text in textDrawItemsUp and
        /// textDrawItemsRight is added to m_viewXY.m_xAxesText. textDrawItemsLeft collects across
        /// all axes and is drawn once at the end with no clip. A sweeping axis may need two clipped
        /// passes, and a normal axis renders once, or once per custom rectangle. When GAB is set,
        /// alignments are copied onto each axis afterwards.
        /// </summary>
        private void DrawAxesX() {
            
            m_rd.EnableAntiAlias(true);

            m_rd.EnableAntiAlias(false);

            bool returnBoolean = true;
            bool calcEnabled = false;
            bool _isMainAxis = true;

            // m_xAxesText is cleared first, so it holds only items added by this call.
            m_viewXY.m_xAxesText.Clear();

            List<BatchTextDrawItem> textDrawItemsLeft = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> textDrawItemsUp = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> textDrawItemsRight = new List<BatchTextDrawItem>();
            
            // These counters index ZZ, AAB, CAB and DAB. They advance only for axes with the
            // matching title, units or tick style and a non-empty list, while WZ and BAB are
            // indexed by i.
            int shouldAlignmentAxisTitleIndex = 0;
            int shouldAlignmentUnitIndex = 0;
            int shouldAlignmentMajorTickIndex = 0;
            int shouldAlignmentMinorTickIndex = 0;

            for (int i = 0; i < EAB; ++i) {
                Axes.AxisX axis = UZ[i];
                float drawPoint = FAB[i];

                // The render state is created before first use when it or m_rectangleX is null.
                if (axis.m_renderState == null || axis.m_rectangleX == null) {
                    axis.InitializeRenderState(m_viewXY);
                }

                bool debugMode = axis.HasDebugMode(m_viewXY);

                // A sweeping axis is drawn in one pass unless the scroll position has passed the
                // gap near the end of the range. Example: a range of 0..100 with a 10% gap gives a
                // 10-unit gap, so a scroll position above 90 needs two passes.
                if (axis.m_enumScrollMode == XAxisScrollMode.Sweeping) {
                    int passes = 1;
                    double widthInScaleRange = axis.m_dMaximum - axis.m_dMinimum;
                    double sweepingGap = axis.m_dSweepingGapPercents * widthInScaleRange / 100.0;
                    if (axis.m_dScrollPos > axis.m_dMaximum - sweepingGap) {
                        passes = 2;
                    }
                    if (passes == 1) {
                        // 1 part
                        m_rd.SetClipRect((RectangleF)System.Drawing.Rectangle.Empty);
                        var additionalBatchTextItems = new List<BatchTextDrawItem>();

                        // A single pass clears the clip and renders over the axis's own minimum
                        // and maximum.
                        RenderAxisY(axis, 0, passes, drawPoint, m_viewXY.m_rectGraph.Height, 0,
                            axis.m_dMinimum, axis.m_dMaximum, _isMainAxis, debugMode,
                            returnBoolean, calcEnabled, true,
                            ref additionalBatchTextItems, ref textDrawItemsLeft, ref textDrawItemsUp, null);

                        if (additionalBatchTextItems.Count > 0) {
                            // no clip needed here
                            m_rd.DrawRotatedStringBatch(additionalBatchTextItems, false);
                        }

                        // Process annotations
                        if (0 < textDrawItemsUp.Count) {
                            m_viewXY.m_xAxesText.AddRange(textDrawItemsUp);
                        }

                        // cleanup
                        ExtensionsClass.DisposeAll(additionalBatchTextItems);

                    } else {
                        // 2-nd part with sweeping
                        // sweeping range starts in scale units
                        double rightMaxPart = axis.m_dScrollPos - widthInScaleRange + sweepingGap;

                        // sweeping range ends in screen units
                        int secondZoneEnd = MathRoutines.RoundToInt((KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axis.m_dSweepingGapPercents / 100.0);
                        // rightMaxPart is scroll - width + gap in scale units. Example: range 100,
                        // gap 10 and scroll 95 give 5. secondZoneEnd is the gap percent of the
                        // plot width in pixels.
                        var crect = m_viewXY.m_rectGraph;

                        // m_rectOuter clips the first part. On a reversed axis it runs from one
                        // pixel left of the graph to the screen position of rightMaxPart.
                        // Otherwise it runs from that position to one pixel past the right margin
                        // edge.
                        if (axis.m_bReversed) {
                            axis.m_rectOuter.X = crect.X - 1;
                            axis.m_rectOuter.Width = MathRoutines.RoundToInt(
                                axis.CalcScaleToScreen(rightMaxPart, false) - m_viewXY.m_iMarginLeft);
                        } else {
                            axis.m_rectOuter.X = MathRoutines.RoundToInt(
                            axis.CalcScaleToScreen(rightMaxPart, false));
                            axis.m_rectOuter.Width = KS - m_viewXY.m_iMarginRight - axis.m_rectOuter.X + 1;
                        }

                        // A width of zero or less skips the first part entirely. Otherwise the
                        // clip takes height JS from Y 0.
                        if (axis.m_rectOuter.Width > 0) {
                            axis.m_rectOuter.Y = 0;
                            axis.m_rectOuter.Height = JS;
                            var additionalBatchTextItems = new List<BatchTextDrawItem>();

                            m_rd.SetClipRect((RectangleF)axis.m_rectOuter);

                            // part1
                            RenderAxisY(axis, 0, passes, drawPoint, m_viewXY.m_rectGraph.Height, 0,
                                axis.m_dMinimum, axis.m_dMaximum, _isMainAxis, debugMode,
                                returnBoolean, calcEnabled, true,
                                ref additionalBatchTextItems, ref textDrawItemsLeft, ref textDrawItemsUp, null);

                            // For the first list's text, the clip is widened toward the screen
                            // edge: to X 0 when reversed, or up to KS otherwise. The saved X and
                            // width are restored afterwards, so m_rectOuter keeps the part's
                            // bounds.
                            if (additionalBatchTextItems.Count > 0) {
                                int rw = axis.m_rectOuter.Width;
                                int rx = axis.m_rectOuter.X;
                                if (axis.m_bReversed) {
                                    axis.m_rectOuter.Width = m_viewXY.m_iMarginLeft + rw;
                                    axis.m_rectOuter.X = 0;
                                } else {
                                    axis.m_rectOuter.Width = KS - rx;
                                }
                                m_rd.SetClipRect((RectangleF)axis.m_rectOuter);
                                m_rd.DrawRotatedStringBatch(additionalBatchTextItems, false);
                                axis.m_rectOuter.X = rx;
                                axis.m_rectOuter.Width = rw;
                            }

                            // Process annotations
                            if (0 < textDrawItemsUp.Count) {
                                m_viewXY.m_xAxesText.AddRange(textDrawItemsUp);
                            }
                            m_rd.SetClipRect((RectangleF)System.Drawing.Rectangle.Empty);

                            ExtensionsClass.DisposeAll(additionalBatchTextItems);
                        }

                        // m_rInnerZero clips the second part, starting at the screen position of
                        // scroll - width. When the gap would pass the graph edge, the width
                        // becomes the graph width less secondZoneEnd and secondRepaint is set.
                        // That flag later keeps the clip from being widened for text.
                        bool secondRepaint = false;
                        if (axis.m_bReversed) {
                            var x2 = MathRoutines.RoundToInt(
                                axis.CalcScaleToScreen(axis.m_dScrollPos - widthInScaleRange, false));
                            axis.m_rInnerZero.X = x2;
                            if (x2 - secondZoneEnd < crect.Left) {
                                axis.m_rInnerZero.Width = crect.Right - crect.Left - secondZoneEnd;
                                secondRepaint = true;
                            } else {
                                axis.m_rInnerZero.Width = crect.Right - x2;
                            }
                        } else {
                            var x2 = MathRoutines.RoundToInt(
                                axis.CalcScaleToScreen(axis.m_dScrollPos - widthInScaleRange, false));
                            // Example: with secondZoneEnd 70 and the right edge at 750, any x2
                            // above 680 takes the shortened-width branch.
                            if (x2 + secondZoneEnd > KS - m_viewXY.m_iMarginRight) {
                                axis.m_rInnerZero.Width = KS - secondZoneEnd - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
                                secondRepaint = true;
                            } else {
                                axis.m_rInnerZero.X = crect.X - 1;
                                axis.m_rInnerZero.Width = x2 - axis.m_rInnerZero.X;
                            }
                        }

                        // The second part renders the range shifted up by one full width, with
                        // pass index 1 and m_iState reset to 0. Its side text goes to
                        // textDrawItemsRight.
                        if (axis.m_rInnerZero.Width > 0) {
                            var additionalBatchTextItems = new List<BatchTextDrawItem>();
                            axis.m_rInnerZero.Y = 0;
                            axis.m_rInnerZero.Height = JS;
                            axis.m_iState = 0;
                            m_rd.SetClipRect((RectangleF)axis.m_rInnerZero);

                            // part2
                            RenderAxisY(axis, 1, passes, drawPoint, m_viewXY.m_rectGraph.Height, 0,
                                axis.m_dMinimum + widthInScaleRange,
                                axis.m_dMaximum + widthInScaleRange, _isMainAxis, debugMode,
                                returnBoolean, calcEnabled, true,
                                ref additionalBatchTextItems, ref textDrawItemsLeft, ref textDrawItemsRight, null);

                            // Unless secondRepaint is set, the clip is widened to the screen edge
                            // for the text, and the saved X and width are restored afterwards.
                            if (additionalBatchTextItems.Count > 0) {

                                int rw = axis.m_rInnerZero.Width;
                                int rx = axis.m_rInnerZero.X;
                                if (axis.m_bReversed) {
                                    if (!secondRepaint) {
                                        axis.m_rInnerZero.Width = KS - rx;
                                    }
                                } else {
                                    if (!secondRepaint) {
                                        axis.m_rInnerZero.X = 0;
                                        axis.m_rInnerZero.Width = m_viewXY.m_iMarginLeft + rw;
                                    }
                                }

                                m_rd.SetClipRect((RectangleF)axis.m_rInnerZero);
                                m_rd.DrawRotatedStringBatch(additionalBatchTextItems, false);
                                axis.m_rInnerZero.X = rx;
                                axis.m_rInnerZero.Width = rw;
                            }

                            // Process Annotations
                            if (0 < textDrawItemsRight.Count) {
                                m_viewXY.m_xAxesText.AddRange(textDrawItemsRight);
                            }
                            m_rd.SetClipRect((RectangleF)System.Drawing.Rectangle.Empty);

                            ExtensionsClass.DisposeAll(additionalBatchTextItems);
                        }
                    } // end of process second rectangle in sweeping case
                } else {
                    // normal axis  
                    axis.m_rectOuter = m_viewXY.m_rectGraphOuter;
                    // A normal axis takes the outer graph rectangle and draws with no clip.
                    var additionalBatchTextItems = new List<BatchTextDrawItem>();
                    m_rd.SetClipRect(RectangleF.Empty);

                    // With custom rectangles, the axis renders once per rectangle over that
                    // rectangle's value range, with m_currentStateIndex set to its index. All
                    // passes share the same text lists.
                    if (axis.m_customRectangles.m_customRectangles != null && 0 < axis.m_customRectangles.m_customRectangles.Count) {
                        for (int j = 0; j < axis.m_customRectangles.m_customRectangles.Count; j++) {
                            AxisRange item = axis.m_customRectangles.m_customRectangles[j];
                            axis.m_currentStateIndex = j;
                            RenderAxisY(axis, 0, 1, drawPoint, m_viewXY.m_rectGraph.Height, 0,
                                        item.m_dMinimum, item.m_dMaximum, _isMainAxis, debugMode,
                                        returnBoolean, calcEnabled, true,
                                        ref additionalBatchTextItems, ref textDrawItemsLeft, ref textDrawItemsRight, item);
                        }

                        // After the per-rectangle passes, the start scale break from
                        // GetScaleBreaks is drawn unless its style is None. The end break is not
                        // drawn here.
                        float fnStart = 0, fnEnd = 0;
                        Axes.ScaleBreak sbStart = null, sbEnd = null;
                        axis.GetScaleBreaks(ref sbStart, ref sbEnd, ref fnStart, ref fnEnd);
                        if (sbStart != null && sbStart.m_style != AxisRangeGapStyle.None) {
                            DrawScaleBreak(axis, null, sbStart);
                        }
                    } else {
                        RenderAxisY(axis, 0, 1, drawPoint, m_viewXY.m_rectGraph.Height, 0,
                            axis.m_dMinimum, axis.m_dMaximum, _isMainAxis, debugMode,
                            returnBoolean, calcEnabled, true,
                            ref additionalBatchTextItems, ref textDrawItemsLeft, ref textDrawItemsRight, null);
                    }

                    if (additionalBatchTextItems.Count > 0) {
                        // no clip needed here
                        m_rd.DrawRotatedStringBatch(additionalBatchTextItems, false);
                    }

                    // Right-side items are moved into m_xAxesText and the list is cleared, so the
                    // next axis does not add them again.
                    if (0 < textDrawItemsRight.Count) {
                        m_viewXY.m_xAxesText.AddRange(textDrawItemsRight);
                        textDrawItemsRight.Clear();
                    }

                    ExtensionsClass.DisposeAll(additionalBatchTextItems);
                }

                // Alignments are applied after rendering, so they affect later draws rather than
                // this one.
                if (GAB) {
                    if (axis.m_title != null && ZZ.Count != 0) {
                        axis.m_title.m_enumVertAlign = ZZ[shouldAlignmentAxisTitleIndex++];
                    }
                    if (axis.m_units != null && AAB.Count != 0) {
                        axis.m_units.m_enumVertAlign = AAB[shouldAlignmentUnitIndex++];
                    }
                    // Label position and alignment come from WZ and BAB by axis index, with no
                    // count check.
                    axis.m_enumLabelsPos = WZ[i];
                    axis.m_enumAlignment = BAB[i];
                    if (axis.m_majorTickStyle != null && CAB.Count != 0) {
                        axis.m_majorTickStyle.m_enumAlignment = CAB[shouldAlignmentMajorTickIndex++];
                    }
                    if (axis.m_minorTickStyle != null && DAB.Count != 0) {
                        axis.m_minorTickStyle.m_enumAlignment = DAB[shouldAlignmentMinorTickIndex++];
                    }
                }
            }

            // The current clip is saved and cleared for the combined left-side text, then
            // restored. The left and up lists are disposed after drawing.
            RectangleF oldClip = m_rd.GetClipRect();
            m_rd.SetClipRect(RectangleF.Empty);
            if (textDrawItemsLeft.Count > 0) {
                m_rd.DrawRotatedStringBatch(textDrawItemsLeft, false);
            }

            //Cleanup
            foreach (var item in textDrawItemsLeft) {
                item.Dispose();
            }

            foreach (var item in textDrawItemsUp) {
                item.Dispose();
            }

            m_rd.SetClipRect(oldClip);
        }
    }
}
