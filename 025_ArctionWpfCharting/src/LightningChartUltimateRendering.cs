/*
 * Lays out and draws several parts of the XY chart. It places Y-axis titles and series-bound
 * titles, draws the mini scale bars with their labels, draws the margin border and the graph and
 * chart backgrounds, and starts the legend boxes. Text is not drawn here. Each text method appends
 * the shadow items from the shadow's FXD and then a BatchTextDrawItem to a list the caller owns,
 * and a later pass draws them. Rectangle fills go through SKD or YKD into ZKD, which builds a
 * shape with QAB.VB and passes it to QAB.HB. The clip read with QAB.XB is put back with QAB.YB
 * after clipped fills, and m_viewXY.XCC is saved and written back around background and legend
 * drawing.
 */
using System;
using System.Collections.Generic;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.SeriesXY;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Views;
using Arction.RenderingEngine;
using System.Drawing;
using System.Windows;

namespace Arction.Wpf.Charting {
    public sealed partial class LightningChart {

        /// <summary>
        /// Places a Y-axis title between the axis pixel span top..bottom, next to the x position
        /// axisPosition, and returns the item it appended. The title's shadow items go into items
        /// before the title item, so they come earlier in the list.
        /// </summary>
        private BatchTextDrawItem OKD(AxisY axis, AxisYTitle title, int axisPosition, float top, float bottom, ref List<BatchTextDrawItem> items) {
            float y;
            int x;
            Alignment vertical;
            // Top pairs with Far text alignment and Bottom with Near. Any value other than the
            // three named ones anchors the title at m_dAlignToValue on the axis.
            if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Top) {
                y = top;
                vertical = Alignment.Far;
            } else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Center) {
                // Example: top 40 and bottom 240 put the title's middle at y 140.
                y = (top + bottom) / 2f;
                vertical = Alignment.Center;
            } else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Bottom) {
                y = bottom;
                vertical = Alignment.Near;
            } else {
                // Fallback case: y is the result of the axis's IPC for m_dAlignToValue, and the
                // text is centered on it.
                y = axis.IPC(title.m_dAlignToValue);
                vertical = Alignment.Center;
            }
            Alignment horizontal;
            // Left puts the text m_iDistanceFromAxis pixels before the axis. Anything other than
            // Left or Center puts it that far after the axis. Example: axis at 60 and distance 10
            // gives x 50 or x 70.
            if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Left) {
                x = axisPosition - title.m_iDistanceFromAxis;
                horizontal = Alignment.Near;
            } else if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Center) {
                x = axisPosition;
                horizontal = Alignment.Center;
            } else {
                x = axisPosition + title.m_iDistanceFromAxis;
                horizontal = Alignment.Far;
            }
            // Adding 0.5 before the int cast rounds a non-negative y to the nearest pixel, e.g.
            // 140.6 becomes 141 and 140.4 becomes 140.
            PointFloat position = new PointFloat(x, (int)(y + 0.5f));
            // XDB is measured before PKD runs because PKD reads XDB.Width. PKD then replaces the
            // position and both alignments.
            if (title.LB) {
                title.XDB = (RectangleF)TV.Invoke(title.m_strTitleText, title.m_font.m_fontWinforms);
                position = PKD(title, ref vertical, ref horizontal);
            }
            BatchTextDrawItem item = new BatchTextDrawItem(axis, title, title.m_strTitleText, position, title.m_font.m_fontWinforms, title.m_color, horizontal, vertical, title.m_dAngle, ref title.XDB);
            // The measured rectangle is taken again after construction, whether or not LB was set.
            item.m_rectFTextMeasured = (RectangleF)TV.Invoke(title.m_strTitleText, title.m_font.m_fontWinforms);
            items.AddRange(title.m_shadow.FXD(item));
            items.Add(item);
            return item;
        }
        /// <summary>
        /// Returns the pixel position for a bordered filled title and sets both alignments through
        /// the ref parameters. The default position is (Q + U, T + V). When ChartTools.JB is false
        /// for KB.X, the position is recomputed from the axes instead.
        /// </summary>
        private PointFloat PKD(BorderedFilledTitle title, ref Alignment vertical, ref Alignment horizontal) {
            vertical = Alignment.Center;
            PointFloat position = new PointFloat((float)(title.Q + title.U), (float)(title.T + title.V));
            if (!ChartTools.JB(title.KB.X)) {
                // Starting y is EB times the difference of JS and the bottom margin. The series
                // branch or the last branch below may replace it.
                float y = (JS - m_viewXY.m_iMarginBottom) * title.EB;
                Arction.Wpf.Charting.Axes.AxisX xAxis = null;
                // The view's first X axis is the default. For a series-owned title, the series' MB
                // axis takes its place when MB is set.
                if (m_viewXY.m_listXAxes != null && m_viewXY.m_listXAxes.Count > 0) {
                    xAxis = m_viewXY.m_listXAxes[0];
                }
                bool lockAutoPosition = false;
                if (title.F is SeriesBaseXY) {
                    SeriesBaseXY series = title.F as SeriesBaseXY;
                    if (series.MB != null) {
                        xAxis = series.MB;
                    }
                    // For series-owned titles, a missing X axis or a missing NB returns (0, 0) at
                    // once. In that case horizontal keeps the caller's value and the drag count
                    // below is skipped.
                    if (xAxis == null) {
                        return default(PointFloat);
                    }
                    if (series.NB != null) {
                        y = series.NB.IPC(title.KB.Y);
                    } else {
                        return default(PointFloat);
                    }
                    if (title is SeriesTitle) {
                        lockAutoPosition = (title as SeriesTitle).m_bLockAutoPosition;
                    } else if (title is PolygonSeriesTitle) {
                        lockAutoPosition = (title as PolygonSeriesTitle).m_bLockAutoPosition;
                    }
                }
                // Branch order matters: the lock flag wins over BB and CB. Every branch subtracts
                // half of XDB.Width from the x it computes.
                if (lockAutoPosition) {
                    position = new PointFloat(xAxis.IPC(title.KB.X, false) - title.XDB.Width / 2f, y);
                } else if (title.BB) {
                    // Example: AB 0.5, left margin 80 and a 40-wide text give x = 40 − 20 = 20.
                    position = new PointFloat(title.AB * m_viewXY.m_iMarginLeft - title.XDB.Width / 2f, y);
                } else if (title.CB) {
                    // The same scheme inside the right margin. Example: KS 800, right margin 100,
                    // AB 0.5 and width 40 give 800 − 100 + 50 − 20 = 730.
                    position = new PointFloat(KS - m_viewXY.m_iMarginRight + title.AB * m_viewXY.m_iMarginRight - title.XDB.Width / 2f, y);
                } else {
                    // In this last branch the first Y axis, when one exists, replaces any
                    // series-based y with its own IPC of KB.Y.
                    if (m_viewXY.m_listYAxes != null && m_viewXY.m_listYAxes.Count > 0) {
                        y = m_viewXY.m_listYAxes[0].IPC(title.KB.Y);
                    }
                    position = new PointFloat(xAxis.IPC(title.KB.X, false) - title.XDB.Width / 2f, y);
                }
            }
            // A non-zero angle modulo 360 adds back half the width and centers the text. Angles
            // such as 0, 360 or −720 keep the shifted x and use Far.
            if (title.m_dAngle % 360.0 != 0.0) {
                position.X += title.XDB.Width / 2f;
                horizontal = Alignment.Center;
            } else {
                horizontal = Alignment.Far;
            }
            // IS goes up by one on each call made while the title is in the Drag state.
            if (title.I == MouseItemBase.ObjectMouseState.Drag) {
                IS++;
            }
            return position;
        }
        /// <summary>
        /// Turns consecutive point pairs into segments that cross the whole plot area. Vertical
        /// mode keeps each point's X and runs from the top margin to JS minus the bottom margin.
        /// Horizontal mode keeps each point's Y and runs from the left margin to KS minus the right
        /// margin.
        /// </summary>
        private PointFloat[] QKD(PointFloat[] points, bool vertical) {
            if (points == null) {
                return null;
            }
            int count = points.Length;
            float start = 0f;
            float end = 0f;
            if (vertical) {
                start = m_viewXY.m_iMarginTop;
                end = JS - m_viewXY.m_iMarginBottom;
            } else {
                start = m_viewXY.m_iMarginLeft;
                end = KS - m_viewXY.m_iMarginRight;
            }
            // An odd trailing point is dropped and fewer than two points give null. Example: 5
            // input points give 2 pairs and a 4-point result.
            int pairCount = count / 2;
            PointFloat[] result = null;
            if (pairCount != 0) {
                result = new PointFloat[pairCount * 2];
                int index = 0;
                for (int i = 0; i < pairCount * 2; i += 2) {
                    if (vertical) {
                        result[index].X = points[i].X;
                        result[index++].Y = start;
                        result[index].X = points[i + 1].X;
                        result[index++].Y = end;
                    } else {
                        result[index].X = start;
                        result[index++].Y = points[i].Y;
                        result[index].X = end;
                        result[index++].Y = points[i + 1].Y;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Draws the mini scale for axisY: a vertical bar, a horizontal bar, or both, each with end
        /// caps and an optional label. The shapes are drawn directly and the label text is batched
        /// into items.
        /// </summary>
        private void RKD(AxisY axisY, float top, float bottom, int offsetX, int offsetY, ref List<BatchTextDrawItem> items) {
            Arction.Wpf.Charting.Axes.AxisX xAxis = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes[0] : null;
            // The ranges are computed only when a format string is empty.
            // CalculateUserFriendlyScaleRange writes both strings ACC and BCC through its out
            // parameters, so later calls reuse YBC and ZBC while both strings stay non-empty.
            if (string.IsNullOrEmpty(axisY.m_miniScale.ACC) || string.IsNullOrEmpty(axisY.m_miniScale.BCC)) {
                // The starting values come from RME for half the preferred width on the X axis and
                // half the preferred height on axisY. A negative height value is flipped to
                // positive before rounding.
                axisY.m_miniScale.WBC = m_viewXY.RME(xAxis, axisY.m_miniScale.m_preferredSize.Width / 2, 0, -1, -1.0);
                axisY.m_miniScale.XBC = m_viewXY.RME(axisY, 0, axisY.m_miniScale.m_preferredSize.Height / 2, -1, -1.0);
                if (axisY.m_miniScale.XBC < 0.0) {
                    axisY.m_miniScale.XBC = -axisY.m_miniScale.XBC;
                }
                axisY.m_miniScale.YBC = Arction.Wpf.Charting.Axes.AxisBase.CalculateUserFriendlyScaleRange(axisY.m_miniScale.WBC, out axisY.m_miniScale.ACC, UserFriendlyScaleCalcCondition.Nearest, (ScaleMultipleFlags)3);
                axisY.m_miniScale.ZBC = Arction.Wpf.Charting.Axes.AxisBase.CalculateUserFriendlyScaleRange(axisY.m_miniScale.XBC, out axisY.m_miniScale.BCC, UserFriendlyScaleCalcCondition.Nearest, (ScaleMultipleFlags)3);
            }
            // Pixel sizes are the difference between the IPC of the range and the IPC of 0,
            // truncated to int. The sign is dropped, so the direction of either axis mapping does
            // not matter.
            int scaleWidth = (int)(xAxis.IPC(axisY.m_miniScale.YBC, false) - xAxis.IPC(0.0, false));
            int scaleHeight = (int)(axisY.IPC(axisY.m_miniScale.ZBC) - axisY.IPC(0.0));
            if (scaleWidth < 0) {
                scaleWidth = -scaleWidth;
            }
            if (scaleHeight < 0) {
                scaleHeight = -scaleHeight;
            }
            int x = 0;
            float y = 0f;
            // When ChartTools.JB holds for CCC, x follows the horizontal alignment within the
            // margins plus m_offset.X and offsetX. Otherwise x is CCC mapped on the X axis with no
            // offsets. Example for Center: left margin 50, KS 850, right margin 50 and width 100
            // give 425 − 50 = 375 before offsets.
            if (ChartTools.JB(axisY.m_miniScale.CCC)) {
                if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left) {
                    x = m_viewXY.m_iMarginLeft + axisY.m_miniScale.m_offset.X;
                } else if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center) {
                    x = (m_viewXY.m_iMarginLeft + KS - m_viewXY.m_iMarginRight) / 2 + axisY.m_miniScale.m_offset.X - scaleWidth / 2;
                } else if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right) {
                    x = KS - m_viewXY.m_iMarginRight + axisY.m_miniScale.m_offset.X - scaleWidth;
                }
                x += offsetX;
            } else {
                x = (int)xAxis.IPC(axisY.m_miniScale.CCC, false);
            }
            // Same rule for y. Bottom subtracts scaleHeight so the scale ends on bottom; DCC
            // mapped on axisY replaces the whole calculation.
            if (ChartTools.JB(axisY.m_miniScale.DCC)) {
                if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Top) {
                    y = top + axisY.m_miniScale.m_offset.Y;
                } else if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Center) {
                    y = (top + bottom) / 2f + axisY.m_miniScale.m_offset.Y - scaleHeight / 2;
                } else if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Bottom) {
                    y = bottom + axisY.m_miniScale.m_offset.Y - scaleHeight;
                }
                y += offsetY;
            } else {
                y = axisY.IPC(axisY.m_miniScale.DCC);
            }
            // Lines are 1 pixel and ticks 2 pixels. capLength is the thickness plus one tick on
            // each side, e.g. thickness 4 gives 8.
            int lineWidth = 1;
            int tickLength = 2;
            int capLength = axisY.m_miniScale.m_iThickness + 2 * tickLength;
            if (axisY.m_miniScale.m_bShowY) {
                // On a logarithmic Y axis the vertical bar and its label are skipped and CIC
                // reports an information message. The horizontal part below still runs.
                if (axisY.m_scaleType == ScaleType.Logarithmic) {
                    CIC(MessageSeverity.Information, MessageType.InvalidLogAxisOperation, this, global::A.DM.C(29008), "", false, null);
                } else {
                    // The bar starts one line width below the top cap and loses one line width, or
                    // two in Center direction, to make room for the caps.
                    int barHeight = scaleHeight - lineWidth;
                    if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Center) {
                        barHeight -= lineWidth;
                    }
                    QAB.ZB(new RectangleF(x, y + lineWidth, axisY.m_miniScale.m_iThickness, barHeight), axisY.m_miniScale.m_color);
                    // The cap is centered on the bar. Example: thickness 4 and cap 8 give a left
                    // edge of x − 4 + 2 = x − 2, so it spans x − 2 to x + 6 around the bar's x to
                    // x + 4.
                    QAB.ZB(new RectangleF(x - capLength / 2 + axisY.m_miniScale.m_iThickness / 2, y, capLength, lineWidth), axisY.m_miniScale.m_color);
                    int bottomCapLength = tickLength;
                    // The bottom cap is a 2-pixel stub where the horizontal bar joins. It is full
                    // length when no horizontal bar is drawn or the direction is Center.
                    if (!axisY.m_miniScale.m_bShowX || axisY.m_miniScale.Direction == VerticalDirection.Center) {
                        bottomCapLength = capLength;
                    }
                    QAB.ZB(new RectangleF(x - capLength / 2 + axisY.m_miniScale.m_iThickness / 2, y + scaleHeight - lineWidth, bottomCapLength, lineWidth), axisY.m_miniScale.m_color);
                    if (axisY.m_miniScale.m_labelY.m_bVisible) {
                        // Label text is ZBC formatted with BCC, then the DM.C string, then the Y
                        // axis units title.
                        string text = axisY.m_miniScale.ZBC.ToString(axisY.m_miniScale.BCC) + global::A.DM.C(20099) + axisY.m_units.m_strTitleText;
                        Alignment vertical = Alignment.Center;
                        Alignment horizontal = Alignment.Near;
                        // The label sits m_iDistance pixels before the bar. Near puts it at the
                        // top with Far alignment, Center at the middle, and Far at the bottom with
                        // Near alignment. Any other value leaves labelY at 0.
                        int labelX = x - axisY.m_miniScale.m_labelY.m_iDistance;
                        float labelY = 0f;
                        if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Near) {
                            vertical = Alignment.Far;
                            labelY = y;
                        } else if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Center) {
                            vertical = Alignment.Center;
                            labelY = y + scaleHeight / 2;
                        } else if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Far) {
                            vertical = Alignment.Near;
                            labelY = y + scaleHeight;
                        }
                        if (axisY.m_miniScale.m_labelY.m_font.m_fontWinforms == null) {
                            axisY.m_miniScale.m_labelY.m_font.PNE();
                        }
                        Font font = axisY.m_miniScale.m_labelY.m_font.m_fontWinforms;
                        BatchTextDrawItem item = new BatchTextDrawItem(axisY.m_miniScale.m_labelY, null, text, new PointFloat(labelX, labelY), font, axisY.m_miniScale.m_labelY.m_color, horizontal, vertical, axisY.m_miniScale.m_labelY.m_dAngle, ref axisY.m_miniScale.m_labelY.XDB);
                        items.AddRange(axisY.m_miniScale.m_labelY.m_shadow.FXD(item));
                        items.Add(item);
                        // XDB is measured again with QAB.IC after the item was built. The new
                        // size, centered on the point JZC returns for the item, gives the
                        // rectangle that SKD fills and borders behind the label.
                        axisY.m_miniScale.m_labelY.XDB = (RectangleF)QAB.IC(text, axisY.m_miniScale.m_labelY.m_font.m_fontWinforms);
                        PointFloat center = JZC(item, TV);
                        RectangleF labelRect = new RectangleF(center.X - axisY.m_miniScale.m_labelY.XDB.Width / 2f, center.Y - axisY.m_miniScale.m_labelY.XDB.Height / 2f, axisY.m_miniScale.m_labelY.XDB.Width, axisY.m_miniScale.m_labelY.XDB.Height);
                        SKD(labelRect, new PointFloat(0.5f, 0.5f), axisY.m_miniScale.m_labelY.m_fill, false, RectangleF.Empty, axisY.m_miniScale.m_labelY.m_dAngle, axisY.m_miniScale.m_labelY.m_border.m_style, axisY.m_miniScale.m_labelY.m_border.m_fWidth, axisY.m_miniScale.m_labelY.m_border.m_color1, axisY.m_miniScale.m_labelY.m_border.m_color2);
                    }
                }
            }
            // A logarithmic X axis reports a message and returns, so nothing of the horizontal bar
            // is drawn.
            if (axisY.m_miniScale.m_bShowX) {
                if (xAxis.m_scaleType == ScaleType.Logarithmic) {
                    CIC(MessageSeverity.Information, MessageType.InvalidLogAxisOperation, this, global::A.DM.C(29135), "", false, null);
                    return;
                }
                float barY = y;
                bool drawStartTick = true;
                // Center with a vertical bar puts the bar in the middle of the vertical bar and
                // drops the start tick; Up puts it at the bottom; otherwise it stays at y.
                // Example: y 100, height 60, thickness 4 gives 128 for Center and 156 for Up.
                if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Center && axisY.m_miniScale.m_bShowY) {
                    barY = y + scaleHeight / 2 - axisY.m_miniScale.m_iThickness / 2;
                    drawStartTick = false;
                } else if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Up) {
                    barY = y + scaleHeight - axisY.m_miniScale.m_iThickness;
                }
                // The bar begins just after the vertical bar. Example: width 100 and thickness 4
                // start it at x + 4 with length 95, ending at the end cap at x + 99.
                int barLength = scaleWidth - axisY.m_miniScale.m_iThickness - lineWidth;
                int barX = x + axisY.m_miniScale.m_iThickness;
                float tickY = y + scaleHeight;
                int startTickLength = tickLength;
                // Without a vertical bar, the bar spans x + 1 to x + width − 1 and the start tick
                // becomes a full cap centered on the bar.
                if (!axisY.m_miniScale.m_bShowY) {
                    barX = x + lineWidth;
                    barLength = scaleWidth - 2 * lineWidth;
                    tickY = barY - capLength / 2 + axisY.m_miniScale.m_iThickness / 2;
                    startTickLength = capLength;
                }
                QAB.ZB(new RectangleF(barX, barY, barLength, axisY.m_miniScale.m_iThickness), axisY.m_miniScale.m_color);
                if (drawStartTick) {
                    QAB.ZB(new RectangleF(x, tickY, lineWidth, startTickLength), axisY.m_miniScale.m_color);
                }
                // The end cap is a full-length vertical line at the scale's last pixel column,
                // centered on the bar.
                QAB.ZB(new RectangleF(x + scaleWidth - lineWidth, barY - capLength / 2 + axisY.m_miniScale.m_iThickness / 2, lineWidth, capLength), axisY.m_miniScale.m_color);
                if (axisY.m_miniScale.m_labelX.m_bVisible) {
                    string text = axisY.m_miniScale.YBC.ToString(axisY.m_miniScale.ACC) + global::A.DM.C(20099) + xAxis.m_units.m_strTitleText;
                    // The label's vertical alignment is copied from m_enumAlign. Near puts it
                    // m_iDistance above the bar, Center inside it, and Far m_iDistance below it.
                    Alignment vertical = axisY.m_miniScale.m_labelX.m_enumAlign;
                    Alignment horizontal = Alignment.Center;
                    int labelX = x + scaleWidth / 2;
                    float labelY = 0f;
                    if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Near) {
                        labelY = barY - axisY.m_miniScale.m_labelX.m_iDistance;
                    } else if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Center) {
                        labelY = barY + axisY.m_miniScale.m_iThickness / 2;
                    } else if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Far) {
                        labelY = barY + axisY.m_miniScale.m_iThickness + axisY.m_miniScale.m_labelX.m_iDistance;
                    }
                    if (axisY.m_miniScale.m_labelX.m_font.m_fontWinforms == null) {
                        axisY.m_miniScale.m_labelX.m_font.PNE();
                    }
                    Font font = axisY.m_miniScale.m_labelX.m_font.m_fontWinforms;
                    BatchTextDrawItem item = new BatchTextDrawItem(axisY.m_miniScale.m_labelX, null, text, new PointFloat(labelX, labelY), font, axisY.m_miniScale.m_labelX.m_color, horizontal, vertical, axisY.m_miniScale.m_labelX.m_dAngle, ref axisY.m_miniScale.m_labelX.XDB);
                    items.AddRange(axisY.m_miniScale.m_labelX.m_shadow.FXD(item));
                    items.Add(item);
                    axisY.m_miniScale.m_labelX.XDB = (RectangleF)QAB.IC(text, axisY.m_miniScale.m_labelX.m_font.m_fontWinforms);
                    PointFloat center = JZC(item, TV);
                    RectangleF labelRect = new RectangleF(center.X - axisY.m_miniScale.m_labelX.XDB.Width / 2f, center.Y - axisY.m_miniScale.m_labelX.XDB.Height / 2f, axisY.m_miniScale.m_labelX.XDB.Width, axisY.m_miniScale.m_labelX.XDB.Height);
                    SKD(labelRect, new PointFloat(0.5f, 0.5f), axisY.m_miniScale.m_labelX.m_fill, false, RectangleF.Empty, axisY.m_miniScale.m_labelX.m_dAngle, axisY.m_miniScale.m_labelX.m_border.m_style, axisY.m_miniScale.m_labelX.m_border.m_fWidth, axisY.m_miniScale.m_labelX.m_border.m_color1, axisY.m_miniScale.m_labelX.m_border.m_color2);
                }
            }
        }
        /// <summary>
        /// Fills and borders a rectangle that may be rotated by angle around origin. It returns
        /// without drawing when QAB is null, or when the fill is transparent and there is no border
        /// or its width is not positive.
        /// </summary>
        internal void SKD(RectangleF rect, PointFloat origin, Fill fill, bool clip, RectangleF clipRect, double angle, BorderType borderType, float borderWidth, Color color1, Color color2) {
            if (QAB == null) {
                return;
            }
            if (fill.m_enumStyle == RectFillStyle.Transparent) {
                if (borderType == BorderType.None || borderWidth <= 0f) {
                    return;
                }
            }
            // With clip set, the current clip is saved, clipRect applies during the fill and
            // border, and the saved clip is put back afterwards.
            RectangleF previousClip = GDIRectFEmpty;
            if (clip) {
                previousClip = QAB.XB();
                QAB.YB(clipRect);
            }
            if (fill.m_enumStyle != RectFillStyle.Transparent) {
                ZKD(rect, origin, (int)angle, fill, true);
            }
            // For an Inner border, the size passed to the bitmap fill is raised to at least 1 in
            // each dimension. Example: 0.5 by 20 becomes 1 by 20.
            SizeFloat size = new SizeFloat(rect.Width, rect.Height);
            if (borderType != BorderType.None && 0f < borderWidth) {
                QAB.AC(rect, origin, angle, borderType, borderWidth, color1, color2);
                if (borderType == BorderType.Inner) {
                    if (rect.Width < 1f && rect.Height < 1f) {
                        size = new SizeFloat(1f, 1f);
                    } else if (rect.Width < 1f) {
                        size = new SizeFloat(1f, rect.Height);
                    } else if (rect.Height < 1f) {
                        size = new SizeFloat(rect.Width, 1f);
                    }
                }
            }
            if (clip) {
                QAB.YB(previousClip);
            }
            // The bitmap fill runs after the clip was put back, so it is drawn under the caller's
            // clip rather than clipRect. The Inner border width is passed as an inset.
            if (fill.m_enumStyle == RectFillStyle.Bitmap) {
                RectangleF bitmapClip = Rectangle.Empty;
                if (clip) {
                    bitmapClip = QAB.XB();
                    QAB.YB(previousClip);
                }
                float borderInset = 0f;
                if (borderType == BorderType.Inner) {
                    borderInset = borderWidth;
                }
                // Layout 0 moves the center by the origin's offset rotated by angle, truncated to
                // whole pixels. Example: rect 0,0,100,40, origin (0,0) and angle 0 give offset
                // (50, −20) and move the center from (50,20) to (100,40).
                if (fill.m_bitmapFill.m_enumLayout == 0) {
                    PointFloat center = new PointFloat(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
                    PointFloat offset = new PointFloat((0.5f - origin.X) * rect.Width, (origin.Y - 0.5f) * rect.Height);
                    PointFloat rotated = MathRoutines.Rotate(new PointFloat(offset.X, offset.Y), MathRoutines.DegreesAsRadians(angle));
                    center.X += (int)rotated.X;
                    center.Y -= (int)rotated.Y;
                    QAB.MC(new PointFloat(0.5f, 0.5f), center, size, fill.m_bitmapFill, angle, borderInset);
                } else {
                    PointFloat center = new PointFloat(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
                    QAB.MC(origin, center, size, fill.m_bitmapFill, angle, borderInset);
                }
                if (clip) {
                    QAB.YB(bitmapClip);
                }
            }
        }
        private void TKD(Arction.Wpf.Charting.Axes.AxisX axis) {
        }
        private void UKD(Arction.Wpf.Charting.Axes.AxisX axis) {
        }
        /// <summary>
        /// Draws the frame of WCC as four 1-pixel solid segments, with points taken in pairs: top,
        /// bottom, left, then right edge. Right − 1 and Bottom − 1 keep each line on the
        /// rectangle's last pixel row or column. The line style is disposed after the draw.
        /// </summary>
        private void VKD() {
            LineStyle lineStyle = new LineStyle(null);
            lineStyle.m_color = NR.m_tbMarginBorder.m_Color;
            lineStyle.m_fWidth = 1f;
            lineStyle.m_enumPattern = LinePattern.Solid;
            lineStyle.m_enumAntiAliasing = LineAntialias.None;
            lineStyle.KBB = A.ZB.C;
            PointFloat[] points;
            PointFloat[] corners = new PointFloat[8];
            corners[0] = new PointFloat(m_viewXY.WCC.Left, m_viewXY.WCC.Top);
            corners[1] = new PointFloat(m_viewXY.WCC.Right - 1, m_viewXY.WCC.Top);
            corners[2] = new PointFloat(m_viewXY.WCC.Left, m_viewXY.WCC.Bottom - 1);
            corners[3] = new PointFloat(m_viewXY.WCC.Right - 1, m_viewXY.WCC.Bottom - 1);
            corners[4] = new PointFloat(m_viewXY.WCC.Left, m_viewXY.WCC.Top);
            corners[5] = new PointFloat(m_viewXY.WCC.Left, m_viewXY.WCC.Bottom - 1);
            corners[6] = new PointFloat(m_viewXY.WCC.Right - 1, m_viewXY.WCC.Top);
            corners[7] = new PointFloat(m_viewXY.WCC.Right - 1, m_viewXY.WCC.Bottom - 1);
            points = corners;
            QAB.HB(QAB.SB(points, true, lineStyle, false), true);
            lineStyle.Dispose();
        }
        /// <summary>
        /// Fills WCC with the graph fill through the Rectangle overload of YKD, clipped to XCC.
        /// </summary>
        private void WKD() {
            YKD(new Rectangle(m_viewXY.WCC.X, m_viewXY.WCC.Y, m_viewXY.WCC.Width, m_viewXY.WCC.Height), m_viewXY.m_fillGraph, true);
        }
        /// <summary>
        /// Fills the whole chart background when a fill is set. The rectangle starts at −1,−1 with
        /// size KS + 1 by JS + 1. Example: 800 by 600 covers x −1 to 799 and y −1 to 599.
        /// </summary>
        private void XKD() {
            if (m_fillBackground != null) {
                RectangleF chartRect = new RectangleF(0f, 0f, KS, JS);
                Rectangle backgroundRect = new Rectangle(-1, -1, (int)(chartRect.Width + 1f), (int)(chartRect.Height + 1f));
                Rectangle savedRect = new Rectangle(m_viewXY.XCC.X, m_viewXY.XCC.Y, m_viewXY.XCC.Width, m_viewXY.XCC.Height);
                // In this case the transform of QAB.C is cleared for filling GT and put back
                // afterwards, so GT is filled in untransformed coordinates.
                if (BS == A.NC.C) {
                    System.Drawing.Drawing2D.Matrix transform = QAB.C.Transform;
                    QAB.C.ResetTransform();
                    YKD(GT, m_fillBackground, false);
                    QAB.C.Transform = transform;
                } else {
                    YKD(backgroundRect, m_fillBackground, false);
                }
                // XCC is written back from the copy taken before the fill.
                m_viewXY.XCC = savedRect;
            }
        }
        /// <summary>
        /// Fills rect with no rotation, centered origin, and an optional clip to XCC rather than to
        /// a caller rectangle. A null QAB, a null fill or a transparent fill draws nothing.
        /// </summary>
        private void YKD(Rectangle rect, Fill fill, bool clip) {
            if (QAB == null || fill == null || fill.m_enumStyle == RectFillStyle.Transparent) {
                return;
            }
            RectangleF previousClip = GDIRectFEmpty;
            if (clip) {
                previousClip = QAB.XB();
                QAB.YB((RectangleF)m_viewXY.XCC);
            }
            PointFloat origin = new PointFloat(0.5f, 0.5f);
            ZKD((RectangleF)rect, origin, 0.0, fill, true);
            if (clip) {
                QAB.YB(previousClip);
            }
        }
        /// <summary>
        /// RectangleF counterpart of the overload above, with the same clip to XCC.
        /// </summary>
        private void YKD(RectangleF rect, Fill fill, bool clip) {
            if (QAB == null) {
                return;
            }
            if (fill.m_enumStyle == RectFillStyle.Transparent) {
                return;
            }
            RectangleF previousClip = GDIRectFEmpty;
            if (clip) {
                previousClip = QAB.XB();
                QAB.YB((RectangleF)m_viewXY.XCC);
            }
            PointFloat origin = new PointFloat(0.5f, 0.5f);
            ZKD(rect, origin, 0.0, fill, true);
            if (clip) {
                QAB.YB(previousClip);
            }
        }
        /// <summary>
        /// Builds a possibly rotated, possibly two-color shape for rect and draws it with QAB.HB.
        /// The solid gradient type passes m_color as both colors.
        /// </summary>
        private void ZKD(RectangleF rect, PointFloat origin, double angle, Fill fill, bool rotate) {
            PointFloat center = new PointFloat(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
            float width = rect.Width;
            float height = rect.Height;
            PointFloat anchor = origin;
            // The center moves by the offset of origin from the middle, rotated and truncated to
            // whole pixels, the same shift SKD applies for bitmaps.
            PointFloat offset = new PointFloat((0.5f - origin.X) * width, (origin.Y - 0.5f) * height);
            PointFloat rotated = MathRoutines.Rotate(new PointFloat(offset.X, offset.Y), -MathRoutines.DegreesAsRadians(-angle));
            center.X += (int)rotated.X;
            center.Y -= (int)rotated.Y;
            PointFloat centerOrigin = new PointFloat(0.5f, 0.5f);
            A.QC shape = null;
            double gradientDirection = fill.m_dGradientDirection % 360.0;
            // The gradient direction adds the rectangle angle. Example: angle 30 and gradient
            // direction 350 give (30 + 350) % 360 = 20.
            double direction = (angle % 360.0 + gradientDirection) % 360.0;
            if (rotate) {
                // Multiples of 90 degrees with a centered origin use the rectangle form with the
                // direction. Other angles use the center and size form, which gets the angle but
                // no direction.
                if ((angle % 90.0 == 0.0) && anchor.X == 0.5f && anchor.Y == 0.5f) {
                    shape = QAB.VB(rect, angle, fill.m_color, (fill.m_enumGradientFillType == GradientFill.Solid) ? fill.m_color : fill.m_colorGradient, direction);
                } else {
                    shape = QAB.VB(centerOrigin, center, width, height, (float)angle, fill.m_color, (fill.m_enumGradientFillType == GradientFill.Solid) ? fill.m_color : fill.m_colorGradient);
                }
            } else {
                // Without rotation the shape is axis-aligned at angle 0, but the direction still
                // includes angle.
                shape = QAB.VB(rect, 0.0, fill.m_color, (fill.m_enumGradientFillType == GradientFill.Solid) ? fill.m_color : fill.m_colorGradient, direction);
            }
            QAB.HB(shape, true);
        }
        /// <summary>
        /// Draws the legend boxes after QVC runs once. It returns early when the list is null or
        /// empty, QAB is null, or no box is visible.
        /// </summary>
        private void ALD() {
            if (m_viewXY.m_listLegendBoxes == null || m_viewXY.m_listLegendBoxes.Count < 1 || QAB == null) {
                return;
            }
            bool anyVisible = false;
            foreach (LegendBoxXY legendBox in m_viewXY.m_listLegendBoxes ?? System.Linq.Enumerable.Empty<LegendBoxXY>()) {
                if (legendBox.m_bVisible) {
                    anyVisible = true;
                    break;
                }
            }
            if (!anyVisible) {
                return;
            }
            {
                Rectangle savedRect = new Rectangle(m_viewXY.XCC.X, m_viewXY.XCC.Y, m_viewXY.XCC.Width, m_viewXY.XCC.Height);
                QVC();
                {
                    int index;
                    // BLD is called for every index, visible or not, once at least one box is
                    // visible.
                    for (index = 0; index < m_viewXY.m_listLegendBoxes.Count; index++) {
                        BLD(index);
                    }
                    // XCC is restored from the copy, then the clip is set to GDIRectFEmpty rather
                    // than to a clip saved earlier.
                    m_viewXY.XCC = savedRect;
                    QAB.YB(GDIRectFEmpty);
                }
            }
        }
    }
}
