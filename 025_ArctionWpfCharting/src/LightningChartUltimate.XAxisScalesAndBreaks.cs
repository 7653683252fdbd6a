/*
 * Draws one X axis of an XY view and queues its label and title text for later batch drawing; FKD
 * draws the gap decoration of a scale break. EKD first works out the vertical place of the axis
 * band and its tick marks from the layout's auto placement, the axis alignment and the tick
 * alignments. It then turns each tick value into a pixel segment and decides which labels fit
 * without overlapping. After that it draws, in order, the alternating grid strips, the minor and
 * major grid lines, the axis band, the minor and major ticks, the scale-break decoration, and
 * finally the title and units boxes. State carries over between calls through axis fields (PJ, RF,
 * MJ, YJ), the shared HZ strip list and the caller's ref text lists, which only ever grow here.
 * When a segment is given, every horizontal span is narrowed to segment.J, and each clip opened
 * for it is closed with NB after its drawing.
 */
using System;
using Arction.Wpf.Charting.Titles;
using A;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using Arction.Licensing;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using MouseButtons = System.Windows.Forms.MouseButtons;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using Font = System.Drawing.Font;
using Color = System.Drawing.Color;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewSmith;
using Arction.Wpf.Charting.Views.ViewPie3D;
using Arction.Wpf.Charting.Views.View3D;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Security;
namespace Arction.Wpf.Charting {
   public sealed partial class LightningChart : ContentControl, IChartNode, A.A, IWeakEventListener, IDisposable {
      /// <summary>
      /// Scale index 0 takes its format and tick values from WK.F and WK.A; any other index uses
      /// WK.H and WK.C. Labels, titles and units are not drawn here; they are appended as
      /// BatchTextDrawItem entries to labelItems and titleItems. Grid, strips and axis visuals are
      /// drawn only when drawGrid or drawAxis is set.
      /// </summary>
      private void EKD(AxisX axis, int scaleIndex, int ordinal, float top, float height, int axisIndex, double minimum, double maximum, bool optionA, bool optionB, bool drawAxis, bool drawGrid, bool drawTitles, ref List<BatchTextDrawItem> labelItems, ref List<BatchTextDrawItem> titleItems, ref List<BatchTextDrawItem> otherItems, VH segment = null) {
         // An invisible axis returns before PJ, RF or MJ are touched, so those keep the values
         // from the previous call.
         if(!axis.m_bVisible) {
            return;
         }
         AxisLayout layout = this.m_viewXY.m_axisLayout;
         XAxisAutoPlacement placement = XAxisAutoPlacement.Off;
         if(layout != null) {
            placement = layout.m_XAxisAutoPlacement;
         }
         // With auto placement Off, the axis sits at a percentage of height below top. For
         // example, top 50, height 200 and 75 % gives 50 + 150 = 200. Any other placement puts it
         // one pixel above top. The int cast snaps the result to a whole pixel.
         float axisY = (int)((placement == XAxisAutoPlacement.Off) ? (float)top + (float)(axis.m_dPositionInPercents / 100.0 * height) : top - 1.0F);
         // determine height of ticks
         int majorTickLength = 0; // height of major tick in pixels
         int minorTickLength = 0; // height of minor tick in pixels
         int tickX, labelWidth;
         string label;
         int labelGap = (int)(axis.m_fLabelTickGap);
         double[] tickValues = null;
         bool[] tickFlags = null;
         double[] tickLengths = null;
         int[] tickColors = null;
         double customTickLength = 0;
         // With custom ticks, VPC supplies the tick values and, through its ref arguments, fills
         // per-tick flags, lengths and colours, plus one common length that becomes the major tick
         // length.
         if(axis.m_bCustomTicksEnabled) {
            tickValues = axis.VPC(minimum, maximum, ref tickFlags, ref tickLengths, ref tickColors, drawGrid, drawAxis, ref customTickLength);
         }
         if(axis.m_majorTickStyle != null) {
            if(axis.m_bCustomTicksEnabled) {
               majorTickLength = (int)customTickLength;
            } else {
               majorTickLength = axis.m_majorTickStyle.m_iLineLength;
            }
         }
         if(axis.m_minorTickStyle != null) {
            minorTickLength = axis.m_minorTickStyle.m_iLineLength;
         }
         // draw axis and ticks
         int axisOffset = 0; // vertical offset of axis
         // Top alignment lifts the band by its full thickness and Center by half of it; Bottom
         // keeps offset 0, so the band hangs below axisY.
         if(axis.m_enumAlignment == AlignmentVertical.Top) {
            axisOffset = (int)-axis.m_dAxisThickness;
         } else if(axis.m_enumAlignment == AlignmentVertical.Center) {
            // The cast applies before the division, so a 5-pixel thickness gives -5 / 2 = -2
            // through integer truncation.
            axisOffset = (int)-axis.m_dAxisThickness / 2;
         }
         // horizontal axis
         axis.PJ.X = QZ;
         axis.PJ.Width = KS - QZ - SZ;
         if(axis.m_bLabelsVisible) {
            // The reserved height counts the label height DG and a second label gap only while
            // labels are visible. For example, thickness 3, gap 4 and DG 12 give 3 + 8 + 12 = 23,
            // which is then raised to the longest tick length if that is larger.
            axis.PJ.Height = (int)(axis.m_dAxisThickness + 2 * axis.m_fLabelTickGap + axis.DG);
         } else {
            axis.PJ.Height = (int)(axis.m_dAxisThickness + axis.m_fLabelTickGap);
         }
         axis.PJ.Height = Math.Max(axis.PJ.Height, majorTickLength); // height of ticks
         axis.PJ.Height = Math.Max(axis.PJ.Height, minorTickLength);
         float tickTop = axisY + axisOffset; // top of the horizontal axis ticks
         if(axis.m_majorTickStyle != null) {
            // Center places the tick's midpoint on the band's midpoint. Near ends the tick at the
            // band's bottom edge, so it rises above the band. Any other alignment starts it at the
            // band's top and runs it downward. For example, axisY 200, offset 0, thickness 4 and
            // length 8 with Center gives 200 - 4 + 2 = 198, so the tick spans 198 to 206.
            if(axis.m_majorTickStyle.m_enumAlignment == Alignment.Center) {
               tickTop = axisY - majorTickLength / 2 + axisOffset + (int)(axis.m_dAxisThickness / 2.0);
            } else if(axis.m_majorTickStyle.m_enumAlignment == Alignment.Near) {
               tickTop = axisY - majorTickLength + axisOffset + (int)axis.m_dAxisThickness;
            }
         } else {
            // With no major style the length is 0, so this matches the band top.
            tickTop = axisY - majorTickLength + axisOffset;
         }
         tickTop += 0.5f; // avoid some blurring
         float tickBottom = tickTop + majorTickLength; // bottom of the ticks
         // Near labels sit one gap above the tick tops and Far labels one gap below the tick
         // bottoms; any other position leaves them at axisY.
         float labelY = axisY; // vertical position where to draw axis labels
         if(axis.m_enumLabelsPos == Alignment.Near) {
            labelY = tickTop - labelGap;
         }
         if(axis.m_enumLabelsPos == Alignment.Far) {
            labelY = tickBottom + labelGap;
         }
         // horizontal axis' minor ticks
         float minorTop = axisY + axisOffset; // adjust to axis thickness and placement
         // Minor ticks follow the same alignment rule as major ticks. With no minor style,
         // minorTop stays at the band top and the length is 0.
         if(axis.m_minorTickStyle != null) {
            if(axis.m_minorTickStyle.m_enumAlignment == Alignment.Center) {
               minorTop = axisY - minorTickLength / 2 + axisOffset + (int)(axis.m_dAxisThickness / 2.0);
            } else if(axis.m_minorTickStyle.m_enumAlignment == Alignment.Near) {
               minorTop = axisY - minorTickLength + axisOffset + (int)axis.m_dAxisThickness;
            }
         }
         float minorBottom = minorTop + minorTickLength; // bottom of ticks
         // minor ticks are drawned separately as they might need different anti-aliasing
         // than major ticks.
         int tickIndex = 0; // tick start/end index
         string formatArgument, formatText;
         A.UH scaleInfo;
         // Without custom ticks, the secondary scale gets values only when its list WK.C is
         // non-empty. Otherwise tickValues stays null, tickCount becomes 0, and no ticks, labels
         // or minor points are produced.
         if(scaleIndex == 0) {
            scaleInfo = axis.WK.F;
            if(!axis.m_bCustomTicksEnabled) {
               tickValues = axis.WK.A[axis.TK].L;
            }
         } else {
            scaleInfo = axis.WK.H;
            if(!axis.m_bCustomTicksEnabled && 0 < axis.WK.C.Count) {
               tickValues = axis.WK.C[axis.UK].L;
            }
         }
         formatArgument = scaleInfo.C;
         formatText = scaleInfo.F;
         // RF is the label margin: lastLabelEdge below starts half of it beyond the plot edge.
         axis.RF = axis.DPC(false);
         bool isLogarithmic = axis.m_scaleType == ScaleType.Logarithmic;
         int plotWidth = KS - QZ - SZ;
         float leftX = QZ;
         float rightX = KS - SZ;
         // With a segment, the span becomes segment.J's left edge up to the smaller of the plot's
         // right edge and segment.J's right edge, and plotWidth is recomputed from that narrowed
         // span.
         if(VH.O(segment, null)) {
            leftX = (int)segment.J.Left;
            rightX = (int)(rightX < segment.J.Right ? rightX : segment.J.Right + 0.5f);
            plotWidth = (int)(rightX - leftX);
         }
         int tickCount = 0;
         if(tickValues != null) {
            tickCount = tickValues.Length;
         }
         // Each tick gives two points, top then bottom, which the line drawers below read as
         // segment pairs.
         int pointCount = tickCount * 2;
         Arction.RenderingDefinitions.PointFloat[] tickPoints = new Arction.RenderingDefinitions.PointFloat[pointCount]; // ticks
         Arction.RenderingDefinitions.PointFloat labelPosition = new Arction.RenderingDefinitions.PointFloat();
         if(axis.m_labelsFont.m_fontWinforms == null)
            axis.m_labelsFont.PNE();
         // Labels, the title and units are all measured and queued at 0.9 times their configured
         // font size.
         Font labelFont = new Font(axis.m_labelsFont.m_fontWinforms.FontFamily, axis.m_labelsFont.m_fontWinforms.Size * 0.9f, axis.m_labelsFont.m_fontWinforms.Style);
         Color labelColor = axis.m_labelsFontColor;
         RectangleF labelRect = RectangleF.Empty;
         float tickCoord;
         int sampleLength = 0;
         int sampleWidth = 0;
         if(formatArgument != scaleInfo.C)
            formatArgument = scaleInfo.C;
         if(formatText != scaleInfo.F)
            formatText = scaleInfo.F;
         // WFD returns the label step and, through ref, a sample character count and its pixel
         // width. These later estimate each label's width as length × sampleWidth / sampleLength
         // in integer arithmetic. For example, 10 sample characters 60 px wide make a 4-character
         // label 24 px wide.
         int labelStep = WFD(axis, minimum, maximum, formatArgument, formatText, tickValues, tickCount, labelFont, TV, ref sampleLength, ref sampleWidth);
         // Labels advance in drawing direction, and lastLabelEdge holds the far edge of the last
         // accepted label. It starts just left of the plot, or, for a reversed axis, just right of
         // the plot or of the segment, from where it moves leftwards.
         int lastLabelEdge = -axis.RF / 2; // last coordinate to allow printing labels
         if(axis.m_bReversed) {
            if(VH.O(segment, null)) {
               lastLabelEdge = (int)(segment.J.Right + axis.RF / 2);
            } else {
               lastLabelEdge = KS + axis.RF / 2;
            }
         }
         // Only custom ticks with division reduction off skip the overlap test.
         bool drawAllLabels = axis.m_bCustomTicksEnabled && !axis.m_bDivisionReduction;
         int minLabelSpacing = 4; // minimum spacing between labels when they are overlapping
         double scaleFactor = scaleInfo.I;
         // Log bounds are computed only for a logarithmic scale; linear scales pass 0 for both to
         // JPC.
         double logMin = 0;
         double logMax = 0;
         if(axis.m_scaleType == ScaleType.Logarithmic) {
            logMin = axis.ILC(minimum);
            logMax = axis.ILC(maximum);
         }
         // Every tick in tickValues yields a segment even when its value lies outside
         // minimum..maximum; only labels are restricted to that range.
         for(int tick = 0; tick < tickCount; tick++) {
            double value = tickValues[tick];
            tickCoord = (float)axis.JPC(minimum, logMin, logMax, value, scaleFactor, plotWidth, leftX, rightX);
            tickX = MathRoutines.RoundToInt(tickCoord);
            tickPoints[tickIndex].X = tickX;
            tickPoints[tickIndex].Y = tickTop;
            tickPoints[tickIndex + 1].X = tickX;
            // A custom tick length shortens the tick from its bottom end. For example, major
            // length 10, own length 6 and tickBottom 210 give a bottom of 206.
            if(axis.m_bCustomTicksEnabled && tickLengths.Length > 0) {
               tickPoints[tickIndex + 1].Y = tickBottom - (majorTickLength - (float)tickLengths[tick]);
            } else {
               tickPoints[tickIndex + 1].Y = tickBottom;
            }
            if(drawAxis && axis.m_bLabelsVisible) {
               // RLC is consulted first; FormatAxisValue with the scale's format strings is used
               // only when RLC gives nothing.
               if(minimum <= value && value <= maximum) {
                  // print tick label
                  label = axis.RLC(value);
                  if(string.IsNullOrEmpty(label))
                   { 
                     label = axis.FormatAxisValue(value, formatText, formatArgument);
                   }
                  if(!string.IsNullOrEmpty(label)) {
                     // Without a sample measurement the width is 0, and the label is skipped by
                     // the next test.
                     if(0 < sampleLength) {
                        labelWidth = label.Length * sampleWidth / sampleLength;
                     } else {
                        labelWidth = 0;
                     }
                     if(labelWidth > 0) { // avoid drawing too narrow labels
                        int halfWidth = labelWidth / 2;
                        bool drawLabel = false;
                        // With custom ticks, the first tick is always labelled. Later ones need a
                        // 4-pixel clearance past lastLabelEdge, with 1 pixel of tolerance. For
                        // example, with edge 100, tickX 130 and half width 20, 130 - 20 - 4 = 106
                        // > 99, so the label is drawn and the edge moves to 150.
                        if(axis.m_bCustomTicksEnabled) {
                           if(drawAllLabels || tick == 0) {
                              drawLabel = true;
                           } else if(axis.m_bReversed) {
                              if(tickX + halfWidth + minLabelSpacing < lastLabelEdge + 1) {
                                 drawLabel = true;
                              }
                           } else {
                              if(lastLabelEdge - 1 < tickX - halfWidth - minLabelSpacing) {
                                 drawLabel = true;
                              }
                           }
                           if(drawLabel) {
                              if(axis.m_bReversed) {
                                 lastLabelEdge = tickX - halfWidth;
                              } else {
                                 lastLabelEdge = tickX + halfWidth;
                              }
                           }
                        } else {
                           // Without custom ticks, only every labelStep-th tick, or the last tick
                           // when the step is 1, is a candidate, and it must clear the previous
                           // label by more than 4 pixels with no tolerance. For example, step 3
                           // makes ticks 0, 3, 6 … candidates.
                           if(drawAllLabels || tick % labelStep == 0 || (tick == tickCount - 1 && labelStep == 1)) {
                              if(drawAllLabels) { // Label overlapping not allowed, draw all labels
                                 drawLabel = true;
                                 if(axis.m_bReversed) {
                                    lastLabelEdge = tickX - halfWidth;
                                 } else {
                                    lastLabelEdge = tickX + halfWidth;
                                 }
                              } else if(axis.m_bReversed) {
                                 if(tickX + halfWidth + minLabelSpacing < lastLabelEdge) {
                                    drawLabel = true;
                                    lastLabelEdge = tickX - halfWidth;
                                 }
                              } else {
                                 if(lastLabelEdge < tickX - halfWidth - minLabelSpacing) {
                                    drawLabel = true;
                                    lastLabelEdge = tickX + halfWidth;
                                 }
                              }
                           }
                        }
                        if(drawLabel) {
                           // A label is queued only when its tick lies within the span widened by
                           // one pixel on each side.
                           if((leftX <= tickX + 1) && (tickX - 1 <= rightX)) {
                              labelPosition.X = tickX;
                              labelPosition.Y = MathRoutines.RoundToInt(labelY);
                              if(axis.m_bLabelsVisible) {
                                 // The item is centred horizontally on the tick at labelY, and the
                                 // measured box is returned through labelRect.
                                 labelItems.Add(new BatchTextDrawItem(axis.m_majorTickStyle, axis.m_title, label, labelPosition, labelFont, labelColor, Arction.RenderingDefinitions.Alignment.Center, axis.m_enumLabelsPos, axis.m_dLabelsAngle, ref labelRect));
                              }
                           }
                        }
                     }
                  }
               }
            }
            // The index moves to the next tick's top/bottom point pair.
            tickIndex += 2;
         }
         // minor tick marks
         Arction.RenderingDefinitions.PointFloat[] minorPoints = null;
         // Minor points are built when either the minor grid or the minor ticks are visible and at
         // least one major tick exists. EID works from the major tick points and the log base; DID
         // works from the tick values and scale factor. Otherwise minorPoints stays null.
         if(((axis.m_minorGrid != null) && (axis.m_minorGrid.m_bVisible)) || ((axis.m_minorTickStyle != null) && (axis.m_minorTickStyle.m_bVisible))) {
            if(tickCount > 0) {
               if(isLogarithmic) {  // Logaritmic X axis
                  minorPoints = EID(tickPoints, tickValues, true, axis.m_iMinorDivCount, (float)minorTop, (float)minorBottom, leftX, rightX, axis.m_bReversed, axis.m_dLogBase, axis);
               } else    // Regular X axis
               {
                  minorPoints = DID(tickValues, axis, minimum, maximum, scaleFactor, plotWidth, (float)minorTop, (float)minorBottom, leftX, rightX);
               }
            }
         }


         int tickPointCount = tickPoints.Length;


         // Alternating strips are drawn only for the axis whose index matches the layout's grid
         // axis index, and only when strips are set to Both or X.
         if(layout != null) {
            if(axisIndex == layout.m_iXGridAxisIndex) {
               if(drawGrid) {
                  if((layout.m_axisGridStrips == XYAxisGridStrips.Both) || (layout.m_axisGridStrips == XYAxisGridStrips.X)) {
                     if(axis.m_bCustomTicksEnabled) {

                        // Custom ticks are taken in pairs (0–1, 2–3 …) because the index is also
                        // advanced inside the loop; an odd last tick gets no strip.
                        int customCount = axis.AG.Count;
                        if(customCount > 1) {
                           HZ.Clear();
                           for(int customIndex = 0; customIndex < customCount; customIndex++) {
                              CustomAxisTick firstTick = axis.AG[customIndex];

                              float firstCoord = (float)axis.JPC(minimum, axis.ILC(minimum), axis.ILC(maximum), firstTick.m_dValue, scaleFactor, plotWidth, leftX, rightX);
                              float firstX = MathRoutines.RoundToInt(firstCoord);
                              customIndex++;
                              if(customIndex < customCount) {
                                 CustomAxisTick secondTick = axis.AG[customIndex];
                                 float secondCoord = (float)axis.JPC(minimum, axis.ILC(minimum), axis.ILC(maximum), secondTick.m_dValue, scaleFactor, plotWidth, leftX, rightX);
                                 float secondX = MathRoutines.RoundToInt(secondCoord);

                                 float stripStart = 0;
                                 float stripEnd = 0;
                                 bool addStrip = false;

                                 // Depending on whether tickValues.BC holds for each value of the
                                 // pair, the strip spans both ticks, runs from the first tick to
                                 // the axis maximum, or runs from the axis minimum to the second
                                 // tick. When BC holds for neither, no strip is added.
                                 if(tickValues.BC(firstTick.m_dValue) && tickValues.BC(secondTick.m_dValue)) {
                                    stripStart = firstX;
                                    stripEnd = secondX;
                                    addStrip = true;
                                 } else if(tickValues.BC(firstTick.m_dValue) && !tickValues.BC(secondTick.m_dValue)) {
                                    stripStart = firstX;
                                    float maxCoord = (float)axis.JPC(minimum, axis.ILC(minimum), axis.ILC(maximum), axis.m_dMaximum, scaleFactor, plotWidth, leftX, rightX);
                                    stripEnd = MathRoutines.RoundToInt(maxCoord);
                                    addStrip = true;
                                 } else if(!tickValues.BC(firstTick.m_dValue) && tickValues.BC(secondTick.m_dValue)) {
                                    float minCoord = (float)axis.JPC(minimum, axis.ILC(minimum), axis.ILC(maximum), axis.m_dMinimum, scaleFactor, plotWidth, leftX, rightX);
                                    stripStart = MathRoutines.RoundToInt(minCoord);
                                    stripEnd = secondX;
                                    addStrip = true;
                                 }
                                 if(addStrip) {
                                    RectangleF strip = new RectangleF();
                                    strip.Y = RZ;
                                    strip.Height = JS - TZ - RZ;
                                    strip.Width = Math.Abs(stripStart - stripEnd);
                                    strip.X = Math.Min(stripStart, stripEnd);
                                    HZ.Add(strip);
                                 }
                              }
                           }
                        }
                     } else
                     if(2 < tickPointCount) {
                        // YJ is kept on the axis between calls as the phase anchor. When JB holds
                        // for it or it is 0, it is replaced from the tick values in order.
                        int valueIndex = 0;
                        int valueCount = tickValues.Length;
                        while((ChartTools.JB(axis.YJ) || axis.YJ == 0) && valueIndex < valueCount) {
                           axis.YJ = tickValues[valueIndex++];
                        }
                        // The period is two tick intervals. For example, with YJ 10 and ticks 20,
                        // 30 …, the period is 20; 20 % 20 = 0 and 10 % 20 = 10 differ by more than
                        // 20 / 8 = 2.5. So strips start one tick later (point offset 2) and YJ
                        // becomes 30, which keeps the same phase on the next call.
                        double stripPeriod = (tickValues[1] - tickValues[0]) * 2;
                        int startOffset = 0;
                        if(stripPeriod / 8 < Math.Abs(Math.Abs(tickValues[0] % stripPeriod) - Math.Abs(axis.YJ % stripPeriod))) {
                           axis.YJ = tickValues[1];
                           startOffset = 2;
                        } else {
                           axis.YJ = tickValues[0];
                        }
                        RectangleF stripRect = new RectangleF();
                        stripRect.Y = RZ;
                        stripRect.Height = JS - TZ - RZ;
                        // pointIndex points at the end tick of a strip and advances by 4 points,
                        // that is two ticks, so strips and gaps alternate.
                        int pointIndex = startOffset;
                        HZ.Clear();
                        float clipLeft = (int)leftX;
                        float clipRight = (int)rightX;
                        int pointTotal = tickPoints.Length;
                        stripRect.X = tickPoints[2].X;
                        float tickSpacing = Math.Abs(tickPoints[0].X - tickPoints[2].X);
                        float direction = axis.m_bReversed ? -1 : 1;
                        // The loop continues while the last strip still overlaps the clip span,
                        // with the index allowed up to two points past the end for extrapolated
                        // strips.
                        while((clipLeft <= stripRect.X + stripRect.Width) && (clipRight >= stripRect.X && pointIndex <= pointTotal + 2)) {
                           // Past the last tick, the strip end is extrapolated. With ticks at x
                           // 100, 150, 200 and 250 (8 points, spacing 50) and offset 0, the strips
                           // are 50–100 (spacing back from tick 0), 150–200, and 250–300
                           // (extrapolated). The index then reaches 12, which exceeds 10 and ends
                           // the loop.
                           float stripTo = pointIndex < pointTotal ? tickPoints[pointIndex].X : stripRect.X + (stripRect.Width + (2 * tickSpacing)) * direction;
                           float stripFrom = pointIndex < 2 || pointIndex > pointTotal ? stripTo - (tickSpacing * direction) : tickPoints[pointIndex - 2].X;
                           stripRect.Width = Math.Abs(stripTo - stripFrom);
                           stripRect.X = Math.Min(stripFrom, stripTo);
                           HZ.Add(stripRect);
                           pointIndex += 4;
                        }
                     }
                     // All strips are drawn in one call in the grid colour. The rectangle read
                     // from XB is handed back to YB afterwards, so the clip set for the strips
                     // does not carry over.
                     if(0 < HZ.Count) {
                        RectangleF oldClip = QAB.XB();
                        if(VH.O(segment, null)) {
                           QAB.YB(segment.J);
                        } else {
                           QAB.YB(new RectangleF(QZ, RZ, plotWidth, JS - RZ - TZ));
                        }
                        A.QC stripData = QAB.DC(HZ.ToArray(), axis.m_colorGrid, axis.m_colorGrid, Direction.None, 0, axis.m_colorGrid);
                        QAB.HB(stripData, true);
                        QAB.YB(oldClip);
                        Arction.RenderingEngine.DrawData.Dispose(stripData);
                     }
                  }
               }
            }
         }

         // Grid lines follow the strips so they are drawn over them.
         if(drawGrid) {
            // Minor grid
            if(axis.m_minorGrid != null) {
               if(axis.m_minorGrid.m_bVisible) {
                  // With custom ticks no minor grid is drawn; their grid lines come from the major
                  // grid's per-tick colours.
                  if(!axis.m_bCustomTicksEnabled) {
                     LineStyle minorLineStyle = new LineStyle(null);
                     minorLineStyle.m_enumAntiAliasing = LineAntialias.None;
                     minorLineStyle.m_color = axis.m_minorGrid.m_color;
                     minorLineStyle.m_enumPattern = axis.m_minorGrid.m_enumPattern;
                     minorLineStyle.m_iPatternScale = axis.m_minorGrid.m_iPatternScale;
                     minorLineStyle.m_fWidth = 1;
                     // Minor points are passed through NFD limited to the visible span before
                     // being turned into line data.
                     Arction.RenderingDefinitions.PointFloat[] minorGridPoints = NFD(minorPoints, leftX, rightX);
                     A.QC minorGridData = QAB.SB(FID(minorGridPoints, true, axis.m_minorGrid), true, 1, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None, axis.m_minorGrid.m_color.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.Sharp, true, false);
                     // For a segment, a clip from segment.J is set up with VB, JB and LB before
                     // drawing and closed with NB after.
                     if(VH.O(segment, null)) {
                        A.QC clipData = QAB.VB(segment.J, 0, Color.White, Color.White, 0);
                        QAB.JB(clipData);
                        QAB.LB();
                        clipData.Dispose();
                     }
                     QAB.HB(minorGridData, true);
                     minorGridData.Dispose();
                     minorLineStyle.Dispose();
                     if(VH.O(segment, null)) {
                        QAB.NB();
                     }
                  }
               }
            }
            // Major grid
            if(axis.m_majorGrid != null) {
               if(axis.m_majorGrid.m_bVisible) {
                  // Major grid points are passed through NFD with the span widened by half a pixel
                  // on each side.
                  Arction.RenderingDefinitions.PointFloat[] majorGridPoints = NFD(tickPoints, leftX - 0.5f, rightX + 0.5f);
                  LineStyle majorLineStyle = new LineStyle(null);
                  majorLineStyle.m_enumAntiAliasing = LineAntialias.None;
                  majorLineStyle.m_color = axis.m_majorGrid.m_color;
                  majorLineStyle.m_enumPattern = axis.m_majorGrid.m_enumPattern;
                  majorLineStyle.m_iPatternScale = axis.m_majorGrid.m_iPatternScale;
                  majorLineStyle.m_fWidth = 1;
                  A.QC majorGridData;
                  if(axis.m_bCustomTicksEnabled) {
                     // With custom ticks, WPC builds per-line colours from the tick colours and
                     // flags; otherwise a single line style with the grid colour is used.
                     int[] gridColors = axis.WPC(tickPoints.ToWpf(), tickColors, tickFlags, m_viewXY, JS, KS, axis.m_majorGrid);
                     majorGridData = QAB.TB(QKD(majorGridPoints.ToWpf(), true), true, majorLineStyle, false, gridColors);
                  } else {
                     majorGridData = QAB.SB(QKD(majorGridPoints.ToWpf(), true), true, majorLineStyle, false);
                  }
                  if(VH.O(segment, null)) {
                     A.QC clipData = QAB.VB(segment.J, 0, Color.White, Color.White, 0);
                     QAB.KB();
                     QAB.JB(clipData);
                     QAB.LB();
                     clipData.Dispose();
                  }
                  QAB.HB(majorGridData, true);
                  if(majorGridData != null) {
                     majorGridData.Dispose();
                  }
                  if(VH.O(segment, null)) {
                     QAB.NB();
                  }
                  majorLineStyle.Dispose();
               }
            }
         }
         // The axis band, ticks and break decoration are drawn only when drawAxis is set.
         if(drawAxis) {
            // horizontal axis
            RectangleF axisRect = new RectangleF();
            // The band's Y follows the same alignment rule as axisOffset, so the band and the tick
            // placement line up.
            if((axis.m_enumAlignment == AlignmentVertical.Bottom)) {
               axisRect.Y = axisY;
            } else if((axis.m_enumAlignment == AlignmentVertical.Center)) {
               axisRect.Y = axisY - (float)axis.m_dAxisThickness / 2;
            } else if((axis.m_enumAlignment == AlignmentVertical.Top)) {
               axisRect.Y = axisY - (float)axis.m_dAxisThickness;
            }
            axisRect.Width = plotWidth;
            axisRect.Height = (float)axis.m_dAxisThickness;

            // For a segment, the band starts at the segment's left edge and is trimmed to rightX.
            // The clip keeps the segment's horizontal extent but spans from 0 down to LS.
            if(VH.O(segment, null)) {
               axisRect.X = segment.J.Left;
               if(rightX < axisRect.Right) {
                  axisRect.Width = rightX - axisRect.Left;
               }
               RectangleF clipRect = segment.J;
               clipRect.Y = 0;
               clipRect.Height = this.LS;
               A.QC clipData = QAB.VB(clipRect, 0, Color.White, Color.White, 0);
               QAB.JB(clipData);
               QAB.LB();
               clipData.Dispose();
            } else {
               axisRect.X = QZ;
            }


            // MJ keeps the band rectangle as drawn.
            axis.MJ = axisRect;
            QAB.ZB(axisRect, axis.m_axisColor);
            // Minor ticks are skipped with custom ticks and are limited to the whole plot span (QZ
            // to KS - SZ) rather than to the segment, with the segment clip still in force.
            if(minorPoints != null && minorPoints.Length > 0 && axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled) {
               Arction.RenderingDefinitions.PointFloat[] minorTickPoints = NFD(minorPoints, QZ, KS - SZ);
               A.QC minorTickData = QAB.SB(minorTickPoints, true, 1, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None, axis.m_minorTickStyle.m_color.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.Sharp, true, false);
               QAB.HB(minorTickData, true);
               minorTickData.Dispose();
            }


            if(tickPoints != null && tickPoints.Length > 0 && axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible) {

               LineStyle tickLineStyle = new LineStyle(null);
               tickLineStyle.m_enumAntiAliasing = LineAntialias.None;
               tickLineStyle.m_color = axis.m_majorTickStyle.m_color;
               tickLineStyle.m_enumPattern = LinePattern.Solid;
               tickLineStyle.m_iPatternScale = 1;
               tickLineStyle.m_fWidth = 1;

               A.QC tickData = null;
               Arction.RenderingDefinitions.PointFloat[] tickLinePoints = NFD(tickPoints, QZ, KS - SZ);
               // Custom ticks use the overload that takes per-tick colours and fills tickData
               // through ref; otherwise every tick uses the major tick style colour.
               if(axis.m_bCustomTicksEnabled) {
                  QAB.SB(tickLinePoints, true, 1, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None, 0, Arction.RenderingDefinitions.LineJointMitering.Sharp, true, false, tickColors, ref tickData);
               } else {
                  tickData = QAB.SB(tickLinePoints, true, 1, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None, axis.m_majorTickStyle.m_color.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.Sharp, true, false);
               }
               QAB.HB(tickData, true);
               tickLineStyle.Dispose();
               if(tickData != null) {
                  tickData.Dispose();
               }
            }
            // Closes the segment clip opened for the band.
            if(VH.O(segment, null)) {
               QAB.NB();
            }

            // The break decoration is drawn only for a segment carrying a non-negative break
            // index, and only after the band and ticks, so it covers them.
            bool hasBreaks = axis.GPC(scaleIndex);
            if(hasBreaks && VH.O(segment, null) && 0 <= segment.I) {
               ScaleBreak scaleBreak = axis.IL[segment.I];
               if(scaleBreak.m_style != AxisRangeGapStyle.None) {
                  FKD(axis, segment, scaleBreak);
               }
            }
         }
         // Titles are drawn only when drawTitles is set; their text items go to titleItems.
         if(drawTitles) {
            // draw axis' title if it is needed
            float titleY = axisY; // vertical offset 
            bool autoPlace = false;
            if(layout != null) {
               autoPlace = layout.m_bXAxisTitleAutoplacement;
            }
            int tickLength = 0;
            if(axis.m_majorTickStyle != null) {
               tickLength = axis.m_majorTickStyle.m_iLineLength;
            }
            if((axis.m_title != null) && (axis.m_title.m_bVisible)) {
               int savedDistance = axis.m_title.m_iDistanceFromAxis;
               // Auto placement moves the title past the band or tick, the label gap, DL, and
               // label height when labels show. For example, thickness 2, tick 6, gap 4, DL 10 and
               // DG 12 give 6 + 4 + 10 + 12 = 32. Top alignment then subtracts VDB; Bottom moves
               // up by the full offset.
               if(autoPlace) {
                  int offset = 0;
                  offset = (int)(Math.Max(axis.m_dAxisThickness, tickLength) + axis.m_fLabelTickGap + axis.DL);
                  if(axis.m_bLabelsVisible) {
                     offset += (int)axis.DG;
                  }
                  if(axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top) {
                     titleY += offset - axis.m_title.VDB;
                  } else if(axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom) {
                     titleY -= offset;
                  }
                  // The distance is zeroed only while GKD builds the item and is restored right
                  // after, so the user setting is not lost.
                  axis.m_title.m_iDistanceFromAxis = 0;
               }
               BatchTextDrawItem titleItem = GKD(axis, axis.m_title, titleY, ref titleItems, false);
               axis.m_title.m_iDistanceFromAxis = savedDistance;
               // The title is measured at the same 0.9 scale as the labels, and the result is
               // stored on the item.
               Font titleFont = new Font(axis.m_title.m_font.m_fontWinforms.FontFamily, axis.m_title.m_font.m_fontWinforms.Size * 0.9f, axis.m_title.m_font.m_fontWinforms.Style);
               // calculate font size, as we need it when setting font to driver. 
               titleItem.m_rectFTextMeasured = TV.Invoke(axis.m_title.m_strTitleText, titleFont);
               PointFloat titleCenter = JZC(titleItem, TV);
               // calc rect
               RectangleF savedRect = axis.m_title.XDB;
               // XDB is swapped for the measured size only while the background box centred on
               // JZC's point is drawn by SKD, then restored.
               axis.m_title.XDB = TV.Invoke(axis.m_title.m_strTitleText, titleFont);
               RectangleF titleRect = new RectangleF(titleCenter.X - axis.m_title.XDB.Width / 2, titleCenter.Y - axis.m_title.XDB.Height / 2, axis.m_title.XDB.Width, axis.m_title.XDB.Height);
               SKD(titleRect, new PointFloat(.5f, .5f), axis.m_title.m_fill, false, RectangleF.Empty, axis.m_title.m_dAngle, axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2);
               axis.m_title.XDB = savedRect;
            }
            // Units repeat the title steps, but with EL in the offset, no VDB correction for Top,
            // and true passed to GKD.
            if(axis.m_units != null) {
               if(axis.m_units.m_bVisible) {
                  titleY = axisY; // vertical offset
                  int savedUnitsDistance = axis.m_units.m_iDistanceFromAxis;
                  if(autoPlace) {
                     int unitsOffset = 0;
                     unitsOffset = (int)(Math.Max(axis.m_dAxisThickness, tickLength) + axis.m_fLabelTickGap + axis.EL);
                     if(axis.m_bLabelsVisible) {
                        unitsOffset += (int)axis.DG;
                     }
                     if(axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Top) {
                        titleY += unitsOffset;
                     } else if(axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom) {
                        titleY -= unitsOffset;
                     }
                     axis.m_units.m_iDistanceFromAxis = 0;
                  }
                  BatchTextDrawItem unitsItem = GKD(axis, axis.m_units, titleY, ref titleItems, true);
                  axis.m_units.m_iDistanceFromAxis = savedUnitsDistance;
                  Font unitsFont = new Font(axis.m_units.m_font.m_fontWinforms.FontFamily, axis.m_units.m_font.m_fontWinforms.Size * 0.9f, axis.m_units.m_font.m_fontWinforms.Style);
                  // calculate font size, as we need it when setting font to driver. 
                  unitsItem.m_rectFTextMeasured = TV.Invoke(axis.m_units.m_strTitleText, unitsFont);
                  PointFloat unitsCenter = JZC(unitsItem, TV);
                  // calc rect
                  RectangleF savedUnitsRect = axis.m_units.XDB;
                  axis.m_units.XDB = TV.Invoke(axis.m_units.m_strTitleText, unitsFont);
                  RectangleF unitsRect = new RectangleF(unitsCenter.X - axis.m_units.XDB.Width / 2, unitsCenter.Y - axis.m_units.XDB.Height / 2, axis.m_units.XDB.Width, axis.m_units.XDB.Height);
                  SKD(unitsRect, new PointFloat(.5f, .5f), axis.m_units.m_fill, false, RectangleF.Empty, axis.m_units.m_dAngle, axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2);
                  axis.m_units.XDB = savedUnitsRect;
               }
            }
         }
      }
      /// <summary>
      /// Draws the decoration in the gap next to a segment, or, when VH.M(segment, null) holds,
      /// between the plot edge of WCC and the break end's axis coordinate. A reversed axis places
      /// the gap to the left; otherwise it goes to the right.
      /// </summary>
      private void FKD(AxisX axis, VH segment, ScaleBreak scaleBreak) {
         float top = this.m_viewXY.WCC.Y;
         float bottom = this.m_viewXY.WCC.Bottom;
         float left = 0;
         float right = 0;
         float gap = scaleBreak.m_fGap;
         // Here the gap width comes from the pixel position of m_dEnd rather than from m_fGap.
         if(VH.M(segment, null)) {
            if(axis.m_bReversed) {
               right = this.m_viewXY.WCC.Right - 1;
               gap = (float)(right - axis.IPC(scaleBreak.m_dEnd, false));
               left = right - gap;
            } else {
               left = this.m_viewXY.WCC.X;
               gap = (float)(axis.IPC(scaleBreak.m_dEnd, false) - left);
               right = left + gap;
            }
         } else {
            // For a segment, a reversed axis puts the gap just left of segment.J. Otherwise it
            // starts at segment.J's right edge and is one pixel narrower. For example, gap 10 and
            // right edge 300 give 300 to 309.
            if(axis.m_bReversed) {
               left = segment.J.Left - gap;
               right = segment.J.Left;
            } else {
               left = segment.J.Right;
               gap -= 1;
               right = left + gap;
            }
         }
         // Fill paints one rectangle of gap width over the view height, skipped when the width is
         // not positive.
         if(scaleBreak.m_style == AxisRangeGapStyle.Fill) {
            // solid fill
            RectangleF fillRect = new RectangleF();
            fillRect.X = left;
            fillRect.Width = gap;
            fillRect.Y = this.m_viewXY.WCC.Y;
            fillRect.Height = this.m_viewXY.WCC.Height - 1;
            if(0 < fillRect.Width) {
               YKD(fillRect, scaleBreak.m_fill, true);
            }
         } else if((scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineDown) || (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineUp)) {
            // diagonal lines
            // calculate number of lines needed
            float spacing = scaleBreak.m_fDiagonalLineSpacing;
            // Lines start m_fGap above the top so the slanted lines also cover the top corner. For
            // example, top 50, bottom 250, gap 10 and spacing 5 give (250 - 40) / 5 + 1 = 43
            // lines, or 86 points.
            float lineY = top - scaleBreak.m_fGap;
            Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[((int)((bottom - lineY) / spacing + 1)) * 2];
            // Up lines begin one gap lower and rise to the right, so both styles cover the same
            // vertical band.
            if(scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineUp) {
               lineY = lineY + gap;
            }
            // Each line runs from (left, y) to (right, y ± gap), making a slope of one pixel down
            // or up per pixel across.
            for(int lineIndex = 0; lineIndex < points.Length / 2; lineIndex++) {
               points[lineIndex * 2].X = left;
               points[lineIndex * 2].Y = lineY;
               points[lineIndex * 2 + 1].X = right;
               if(scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineDown) {
                  points[lineIndex * 2 + 1].Y = lineY + gap;
               } else {
                  points[lineIndex * 2 + 1].Y = lineY - gap;
               }
               lineY = lineY + spacing;
            }
            A.QC lineData = QAB.SB(points, true, scaleBreak.m_lineStyle.m_fWidth, scaleBreak.m_lineStyle.m_enumPattern, scaleBreak.m_lineStyle.m_iPatternScale, scaleBreak.m_lineStyle.m_enumAntiAliasing, scaleBreak.m_lineStyle.JBB, scaleBreak.m_lineStyle.KBB, false, false);
            // clampping
            if(this.m_viewXY.WCC.Right < right) {
               // The horizontal span is clamped to WCC, and lines are drawn only when some width
               // remains.
               right = this.m_viewXY.WCC.Right;
            }
            if(left < this.m_viewXY.WCC.Left) {
               left = this.m_viewXY.WCC.Left;
            }
            if(left < right) {
               // draw
               RectangleF oldClip = QAB.XB();
               // The clip keeps the lines inside the gap between the view's top and one pixel
               // above its bottom; the previous clip from XB is passed back to YB afterwards.
               QAB.YB(new RectangleF(left, top, right - left, (bottom - top - 1)));
               QAB.HB(lineData, true);
               lineData.Dispose();
               QAB.YB(oldClip);
            }
         } else if(scaleBreak.m_style != AxisRangeGapStyle.None) {
            // Any other non-None style draws nothing and instead reports an informational
            // InvalidPropertySetting message that includes the style.
            CIC(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, string.Format(global::A.DM.C(29262), scaleBreak.m_style), "", false, null);
         }
      }
   }
// end of class
}// end of namespace 
