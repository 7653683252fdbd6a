/*
 * Draws one horizontal axis of the XY view for one scale index and queues its text. It works out
 * the vertical layout of the axis band, tick ends and label row from the alignment settings, and
 * stores the axis hit rectangle. Tick values become pixel x positions, and their labels are
 * collected into labelItems with overlap suppression. It then paints background stripes, grid
 * lines, the scale bar, ticks, end nibs and any scale break, and queues title and units items into
 * titleItemsOut. Grid and tick draw data are cached on the axis object, _bkgrdBands and
 * m_prevFirstTickValue carry state between calls, and a segment narrows everything to its
 * rectangle through clipping and stencils.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;

using Arction.Wpf.SemibindableCharting.Axes;

namespace Arction.Wpf.SemibindableCharting {
    public sealed partial class LightningChartUltimate : ContentControl, System.Windows.IWeakEventListener, IChartNode, IDisposable {
      /// <exclude/>
      private void DrawXAxis_(AxisX axis, int scaleIndex, int layoutIndex, float top, float height, int axisIndex, double min, double max, bool mouseOver, bool drawNibs, bool drawAxis, bool drawGrid, bool drawTitles, ref List<RenderingDefinitions.BatchTextDrawItem> labelItems, ref List<RenderingDefinitions.BatchTextDrawItem> titleItems, ref List<RenderingDefinitions.BatchTextDrawItem> titleItemsOut, AxisInternal segment = null) {
         // Hidden axes return before anything is written, so the axis keeps the rectangles and
         // cached draw data from its last visible draw.
         if (axis.m_bVisible == false) return;
         Views.ViewXY.AxisLayout VV = this.m_viewXY.m_axisLayout;
         // Placement falls back to Off when the view has no axis layout object.
         XAxisAutoPlacement GetXAutoAxisPlacement = XAxisAutoPlacement.Off;
         if (VV != null) GetXAutoAxisPlacement = VV.m_XAxisAutoPlacement;
         // With placement Off the axis line sits at top plus the position percentage of height,
         // e.g. top 20, height 400, position 50 gives 220. Any auto mode puts it at top. The int
         // cast drops the fractional pixel.
         float _upper_ = (int)((GetXAutoAxisPlacement == XAxisAutoPlacement.Off) ? top + (float)(axis.m_dPositionInPercents / 100.0 * height) : top);
         int _iLayOutLength_ = 0, _iMinorLayOutLength_ = 0;
         int _iTemp2__;
         string sss;
         // The label gap is truncated to whole pixels and is used as the spacing between tick ends
         // and the label anchor.
         int _iLabelOffset = (int)axis.m_fLabelTickGap;
         double[] _tickCoords_ = null;
         bool[] _customTickHiddenGrids = null;
         double[] _customTickLengths = null;
         int[] _customTickColors = null;
         double _maxOffset = 0;
         // With custom ticks the values come from the axis's own tick list. The call also fills
         // the per-tick hidden-grid flags, lengths and colors, and the largest offset, which
         // replaces the style's major tick length.
         if (axis.m_bCustomTicksEnabled) {
            _tickCoords_ = axis.GetCustomTickCoordinates(min, max, ref _customTickHiddenGrids, ref _customTickLengths, ref _customTickColors, drawGrid, drawAxis, ref _maxOffset);
         }
         // Major tick length is the custom maximum offset or the style's line length. An invisible
         // style forces 0, so hidden ticks neither grow the axis rectangle nor push the label row
         // away.
         if (axis.m_majorTickStyle != null) {
            if (axis.m_bCustomTicksEnabled)
               _iLayOutLength_ = (int)_maxOffset;
            else
               _iLayOutLength_ = axis.m_majorTickStyle.m_iLineLength;
            if (axis.m_majorTickStyle.m_bVisible == false)
               _iLayOutLength_ = 0;
         }
         // Minor tick length stays 0 unless a visible minor style exists.
         if (axis.m_minorTickStyle != null) {
            if (axis.m_minorTickStyle.m_bVisible == true) {
               _iMinorLayOutLength_ = axis.m_minorTickStyle.m_iLineLength;
            }
         }
         // Shifts the thickness band relative to the axis line: Bottom keeps 0 so the band lies
         // below the line, Center gives minus half, Top minus the full thickness. E.g. thickness 5
         // centered gives (int)-2.5 = -2.
         int lineThicknessAlignmentOffset = 0;
         if (axis.m_enumAlignment == AlignmentVertical.Top) {
            lineThicknessAlignmentOffset = (int)-axis.m_dAxisThickness;
         } else if (axis.m_enumAlignment == AlignmentVertical.Center) {
            lineThicknessAlignmentOffset = (int)(-axis.m_dAxisThickness / 2);
         }
         // The axis location rectangle spans the plot width between the left and right margins.
         axis.tempAxisLocationRectangle.X = m_iMarginLeft;

         axis.tempAxisLocationRectangle.Width = m_iWidth - m_iMarginLeft - m_iMarginRight;

         if (axis.m_bLabelsVisible) {
            // With labels the height covers thickness, a gap on both sides of the labels and the
            // tallest label, e.g. 3 + 2*4 + 12 = 23. Without labels it is thickness plus one gap.
            axis.tempAxisLocationRectangle.Height = (int)(axis.m_dAxisThickness + 2 * axis.m_fLabelTickGap + axis.m_labelsMaxHeight);
         } else {
            axis.tempAxisLocationRectangle.Height = (int)(axis.m_dAxisThickness + axis.m_fLabelTickGap);
         }
         // The rectangle is never shorter than the major or minor tick length, e.g. a 30 px major
         // tick lifts the 23 above to 30.
         axis.tempAxisLocationRectangle.Height = Math.Max(axis.tempAxisLocationRectangle.Height, _iLayOutLength_);
         axis.tempAxisLocationRectangle.Height = Math.Max(axis.tempAxisLocationRectangle.Height, _iMinorLayOutLength_);
         // Starting y of the major ticks. This default, used by Far alignment, starts at the
         // band's top edge so ticks run downward.
         float _majorTicksCoordinate = _upper_ + lineThicknessAlignmentOffset;
         if (axis.m_majorTickStyle != null) {
            if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
            {
               // Center alignment centres the tick on the band: upper 200, length 10, thickness 4,
               // Bottom alignment gives 200-5+0+2 = 197, spanning 197..207 around the band centre
               // 202.
               _majorTicksCoordinate = _upper_ - _iLayOutLength_ / 2 + lineThicknessAlignmentOffset + (int)(axis.m_dAxisThickness / 2);
               axis.tempAxisLocationRectangle.Y = (int)_majorTicksCoordinate;
            }
            else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
            {
               // Near alignment makes the tick end at the band's lower edge: 200-10+0+4 = 194,
               // spanning 194..204. The rectangle is placed wholly above the axis line.
               _majorTicksCoordinate = _upper_ - _iLayOutLength_ + lineThicknessAlignmentOffset + (int)axis.m_dAxisThickness;
               axis.tempAxisLocationRectangle.Y = (int)_upper_ - axis.tempAxisLocationRectangle.Height;
            }
            else
            {
               axis.tempAxisLocationRectangle.Y = (int)_majorTicksCoordinate;
            }
         } else {
            // With no major style the length is still 0, so the rectangle top and the tick start
            // both end up at upper plus the alignment offset.
            axis.tempAxisLocationRectangle.Y = (int)_majorTicksCoordinate;
            _majorTicksCoordinate = _upper_ - _iLayOutLength_ + lineThicknessAlignmentOffset;
         }
         // Far end of the major ticks. Grid segments and Far labels are measured from it.
         float _upperRightMajorCoordinate = _majorTicksCoordinate + _iLayOutLength_;
         // Labels anchor on the axis line by default. Near puts them one gap above the tick start,
         // Far one gap below the tick end.
         float _lowerLeftMajorCoordinate = _upper_;
         if (axis.m_enumLabelsPos == Alignment.Near) {
            _lowerLeftMajorCoordinate = _majorTicksCoordinate - _iLabelOffset;
         }
         if (axis.m_enumLabelsPos == Alignment.Far) {
            _lowerLeftMajorCoordinate = _upperRightMajorCoordinate + _iLabelOffset;
         }
         // Minor tick start y, worked out with the same three alignment rules as the major ticks
         // but with the minor length.
         float _minorTicksEndCoordinate = _upper_ + lineThicknessAlignmentOffset;
         if (axis.m_minorTickStyle != null) {
            if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center) {
               _minorTicksEndCoordinate = _upper_ - _iMinorLayOutLength_ / 2 + lineThicknessAlignmentOffset + (int)(axis.m_dAxisThickness / 2);
            } else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near) {
               _minorTicksEndCoordinate = _upper_ - _iMinorLayOutLength_ + lineThicknessAlignmentOffset + (int)axis.m_dAxisThickness;
            }
         }
         // Despite its name this is the far end of the minor ticks (start plus minor length). Both
         // ends are passed to the minor position helpers.
         float _lowerLeftMinorCoordinate = _minorTicksEndCoordinate + _iMinorLayOutLength_;
         int _temp1__ = 0;
         string _strDateFormat_, _strFormatSymbol_;
         AxisCore _axisScaleChoice_;
         // Scale index 0 reads the X format core and the tick values of the currently chosen X
         // scale. With custom ticks the custom values computed above are kept.
         if (0 == scaleIndex) {
            _axisScaleChoice_ = axis.m_axisX.m_X;
            if (!axis.m_bCustomTicksEnabled)
               _tickCoords_ = axis.m_axisX.m_axis[axis.m_iCurrentXScaleChoice].m_dValues2;
         } else {
            // Other scale indices read the Y core and the m_right list. If that list is empty and
            // custom ticks are off, _tickCoords_ stays null, the tick count is 0 and no ticks,
            // labels or stripes are produced.
            _axisScaleChoice_ = axis.m_axisX.m_Y;
            if (!axis.m_bCustomTicksEnabled && axis.m_axisX.m_right.Count > 0)
               _tickCoords_ = axis.m_axisX.m_right[axis.m_iCurrentYScaleChoice].m_dValues2;
         }
         _strDateFormat_ = _axisScaleChoice_.m_strDateFormat;
         _strFormatSymbol_ = _axisScaleChoice_.m_strFormatSymbol;
         // The measured text width is stored on the axis, and half of it seeds the starting label
         // border below.
         axis.m_iMajorGridLength = axis.IGetTextWidthInPixelsMeasureString(true);
         bool isLogarithmic = (axis.m_scaleType == ScaleType.Logarithmic);
         // Pixel range of the axis. Without a segment it runs from the left margin to the width
         // minus the right margin.
         int plotAreaWidth = (m_iWidth - m_iMarginLeft - m_iMarginRight);
         float _axisStart_ = m_iMarginLeft;
         float _axisEnd_ = m_iWidth - m_iMarginRight;
         // A segment narrows the range to its rectangle. The right end is the smaller of the plot
         // end and the segment's right edge plus 0.5, truncated, e.g. segment right 600 with plot
         // end 800 gives (int)600.5 = 600.
         if (AxisInternal.IsNotNull(segment)) {
            _axisStart_ = (int)segment.axisRect.Left;
            _axisEnd_ = (int)((_axisEnd_ < segment.axisRect.Right) ? _axisEnd_ : segment.axisRect.Right + 0.5f);
            plotAreaWidth = (int)(_axisEnd_ - _axisStart_);
         }
         int _temp1ss = 0;
         if (_tickCoords_ != null) _temp1ss = _tickCoords_.Length;
         // Each tick contributes two points, the start and end of its vertical segment, so the
         // point array holds twice as many entries as there are ticks.
         int _iPlotWidthMax_ = _temp1ss * 2;
         RenderingDefinitions.PointFloat[] _gridLines_ = new RenderingDefinitions.PointFloat[_iPlotWidthMax_];
         RenderingDefinitions.PointFloat _ticksAndLabelsCoordinate = new RenderingDefinitions.PointFloat();
         // The WinForms font is created lazily the first time it is needed for measuring labels.
         if (axis.m_labelsFont.m_fontWinforms == null) axis.m_labelsFont.CreateWinFormsFont();
         Font _labelsFont_ = axis.m_labelsFont.m_fontWinforms;
         Color _labelsColor_ = axis.m_labelsFontColor;
         RectangleF tickValueTextRect = RectangleF.Empty;
         float _tempuu = 0;
         int iSingleStrLength = 0;
         int _totalLengthOfAllTicks = 0;
         int iTempMarg = 0;

         if (_strDateFormat_ != _axisScaleChoice_.m_strDateFormat) _strDateFormat_ = _axisScaleChoice_.m_strDateFormat;
         if (_strFormatSymbol_ != _axisScaleChoice_.m_strFormatSymbol) _strFormatSymbol_ = _axisScaleChoice_.m_strFormatSymbol;
         // The returned iQ is used as a modulus in the non-custom branch, so only every iQ-th tick
         // is a label candidate. The call also fills the total and single label lengths that the
         // width estimate uses.
         int iQ = AnalyzeTickLabels(axis, min, max, _strDateFormat_, _strFormatSymbol_, _tickCoords_, _temp1ss, _labelsFont_, m_measureTextFunc, ref _totalLengthOfAllTicks, ref iSingleStrLength);
         // iOutsideRightBorder tracks the edge of the last accepted label. A forward axis starts
         // it half a measured width left of zero so the first label passes, and a reversed axis
         // starts it past the right end because labels then advance right to left.
         int iOutsideRightBorder = -axis.m_iMajorGridLength / 2;
         if (axis.m_bReversed) {
            if (AxisInternal.IsNotNull(segment)) {
               iOutsideRightBorder = (int)(segment.axisRect.Right + axis.m_iMajorGridLength / 2);
            } else {
               iOutsideRightBorder = m_iWidth + axis.m_iMajorGridLength / 2;
            }
         }
         // Custom ticks without division reduction skip the collision test, so every label inside
         // the range is drawn.
         bool bFlag2 = axis.m_bCustomTicksEnabled && !axis.m_bDivisionReduction;
         // Minimum pixel gap required between neighbouring labels.
         int _iTicksDistanceLimit = 4; // 4 px
         bool _drawLabel;
         double _dLogBase = _axisScaleChoice_.m_dLogBase;
         // Each tick value is mapped to an x pixel through the axis's ValueToCoordinate using the
         // scale's log base, then rounded to an integer column.
         for (int IX = 0; IX < _temp1ss; IX++) {
            double _curTickVal = _tickCoords_[IX];
            _tempuu = (float)axis.ValueToCoordinate(min, axis.ToDraw(min), axis.ToDraw(max), _curTickVal, _dLogBase, plotAreaWidth, _axisStart_, _axisEnd_);
            iTempMarg = MathRoutines.RoundToInt(_tempuu);

            #region setting gridline points
            // Even slot: tick start at the major tick start y.
            _gridLines_[_temp1__].X = iTempMarg;
            _gridLines_[_temp1__].Y = _majorTicksCoordinate;

            _gridLines_[_temp1__ + 1].X = iTempMarg;
            // A custom length shortens the tick from its far end: far end minus (layout length
            // minus custom length). E.g. layout 10, custom 6 gives start + 6.
            if (axis.m_bCustomTicksEnabled && 0 < _customTickLengths.Length)
               _gridLines_[_temp1__ + 1].Y = _upperRightMajorCoordinate - (_iLayOutLength_ - (float)_customTickLengths[IX]);
            else
               _gridLines_[_temp1__ + 1].Y = _upperRightMajorCoordinate;
            #endregion
            // Labels are considered only when the axis itself is drawn and the tick value lies
            // inside the drawn min..max range.
            if (drawAxis && axis.m_bLabelsVisible && (min <= _curTickVal && _curTickVal <= max)) {
               // Custom label text wins. Only an empty result falls back to the axis's value
               // formatting with the scale's format symbol and date format.
               sss = axis.GetCustomTickLabel(_curTickVal);
               if (String.IsNullOrEmpty(sss)) {
                  sss = axis.FormatAxisValue(_curTickVal, _strFormatSymbol_, _strDateFormat_);
               }
               if (!String.IsNullOrEmpty(sss)) {
                  // Estimated label width in pixels: label length times iSingleStrLength over the
                  // total length. E.g. 4 * 60 / 20 = 12, later halved to a 6 px half-width. A
                  // total of 0 yields 0, which skips the label.
                  if (0 < _totalLengthOfAllTicks)
                     _iTemp2__ = (int)(((float)sss.Length * (float)iSingleStrLength) / _totalLengthOfAllTicks);
                  else
                     _iTemp2__ = 0;
                  if (_iTemp2__ > 0) {
                     _iTemp2__ = _iTemp2__ / 2;
                     _drawLabel = false;
                     // Custom ticks: the first tick always gets its label. Any later one needs its
                     // near edge at least 4 px past the previous label's edge.
                     if (axis.m_bCustomTicksEnabled) {
                        if (bFlag2 || IX == 0) { _drawLabel = true; }
                        else if (axis.m_bReversed) {
                           if (iTempMarg + _iTemp2__ + _iTicksDistanceLimit < iOutsideRightBorder + 1) {
                              _drawLabel = true;
                           }
                        } else {
                           // Forward check, e.g. border 106, tick at 118, half-width 6: 118-6-4 =
                           // 108 exceeds 105, so the label is drawn and the border becomes 124.
                           if (iOutsideRightBorder - 1 < iTempMarg - _iTemp2__ - _iTicksDistanceLimit) {
                              _drawLabel = true;
                           }
                        }
                        // An accepted label moves the border to its trailing edge: the left edge
                        // on a reversed axis, the right edge otherwise.
                        if (_drawLabel) {
                           if (axis.m_bReversed) {
                              iOutsideRightBorder = iTempMarg - _iTemp2__;
                           } else {
                              iOutsideRightBorder = iTempMarg + _iTemp2__;
                           }
                        }
                     } else {
                        // Label is only drawn when it doesn't collide with the previous one.
                        if (bFlag2 || IX % iQ == 0 || IX == _temp1ss - 1 && iQ == 1) {
                           if (bFlag2) {
                              _drawLabel = true;
                              if (axis.m_bReversed) {
                                 iOutsideRightBorder = iTempMarg - _iTemp2__;
                              } else {
                                 iOutsideRightBorder = iTempMarg + _iTemp2__;
                              }
                           } else if (axis.m_bReversed) {
                              if ((iTempMarg + _iTemp2__ + _iTicksDistanceLimit) < iOutsideRightBorder) {
                                 _drawLabel = true;
                                 iOutsideRightBorder = iTempMarg - _iTemp2__;
                              }
                           } else if (iOutsideRightBorder < (iTempMarg - _iTemp2__ - _iTicksDistanceLimit)) {
                              _drawLabel = true;
                              iOutsideRightBorder = iTempMarg + _iTemp2__;
                           }
                        }
                     }
                     // Even an accepted label is queued only when its tick lies within the axis
                     // pixel range with one pixel of slack on each side.
                     if (_drawLabel && ((_axisStart_ - 1) <= iTempMarg) && (iTempMarg <= (_axisEnd_ + 1))) {
                        _ticksAndLabelsCoordinate.X = iTempMarg;
                        _ticksAndLabelsCoordinate.Y = MathRoutines.RoundToInt(_lowerLeftMajorCoordinate);
                        if (axis.m_bLabelsVisible) {
                           // The label is queued, not drawn, horizontally centred on the tick and
                           // vertically placed by the axis label position and angle.
                           labelItems.Add(new RenderingDefinitions.BatchTextDrawItem(axis.m_majorTickStyle, axis.m_title, sss, _ticksAndLabelsCoordinate, _labelsFont_, _labelsColor_, RenderingDefinitions.Alignment.Center, axis.m_enumLabelsPos, axis.m_dLabelsAngle, ref tickValueTextRect));
                        }
                     }
                  }
               }
            }
            // Advances to the next tick's pair of point slots.
            _temp1__ += 2;
         }

         // __minor line coordinates__
         RenderingDefinitions.PointFloat[] _axisTickMinor_ = null;
         // Minor positions are computed only when the minor grid or minor ticks are visible and
         // there is at least one tick. Logarithmic scales derive them from the major grid points,
         // linear scales from the tick values.
         if ((axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible) ||
            (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible)) {
            if (_temp1ss > 0) {
               if (isLogarithmic) {
                  _axisTickMinor_ = CalcXAxisLogrMinor(_gridLines_, _tickCoords_, true, axis.m_iMinorDivCount, (float)_minorTicksEndCoordinate, (float)_lowerLeftMinorCoordinate, _axisStart_, _axisEnd_, axis.m_bReversed, axis.m_dLogBase, axis);
               }
               else {
                  _axisTickMinor_ = CalcXAxisLinMinor(_tickCoords_, axis, min, max, _dLogBase, plotAreaWidth, (float)_minorTicksEndCoordinate, (float)_lowerLeftMinorCoordinate, _axisStart_, _axisEnd_);
               }
            }
         }

         // Number of major points, which is twice the tick count. The stripe branch below needs
         // more than 2, meaning at least two ticks.
         int _temp4__ = _gridLines_.Length;

         #region X axis background stripes
         // Stripes belong only to the axis whose index the layout names as the X grid axis, and
         // only when the strip mode includes X.
         if (VV != null && axisIndex == VV.m_iXGridAxisIndex) {
            if (drawGrid) {
               if (VV.m_axisGridStrips == XYAxisGridStrips.Both || VV.m_axisGridStrips == XYAxisGridStrips.X) {
                  if (axis.m_bCustomTicksEnabled) {
                     // Custom ticks are paired in list order (0-1, 2-3, ...) and each pair forms
                     // one stripe. PI is advanced inside the loop, so an odd last tick gets no
                     // partner.
                     int _temppii = axis.m_listCustomAxisTicks.Count;
                     if (_temppii > 1) {
                        // _bkgrdBands is a reused member list. It is cleared here so stripes from
                        // earlier calls do not pile up.
                        _bkgrdBands.Clear();
                        for (int PI = 0; PI < _temppii; PI++) {
                           CustomAxisTick ctick = axis.m_listCustomAxisTicks[PI];
                           float startX = (float)axis.ValueToCoordinate(min, axis.ToDraw(min), axis.ToDraw(max), ctick.m_dValue, _dLogBase, plotAreaWidth, _axisStart_, _axisEnd_);
                           float startXpix = MathRoutines.RoundToInt(startX);

                           PI++;
                           if (PI < _temppii) {
                              CustomAxisTick ctick2 = axis.m_listCustomAxisTicks[PI];
                              float endX = (float)axis.ValueToCoordinate(min, axis.ToDraw(min), axis.ToDraw(max), ctick2.m_dValue, _dLogBase, plotAreaWidth, _axisStart_, _axisEnd_);
                              float endXpix = MathRoutines.RoundToInt(endX);
                              float xXor, yXor;
                              xXor = 0f;
                              yXor = 0f;

                              bool drawRect = false;
                              // BinarySearchMy is used on the tick values, so they are expected in
                              // ascending order. A pair with both values present spans the two
                              // ticks.
                              if (ExtensionsClass.BinarySearchMy<double>(_tickCoords_, ctick.m_dValue) && ExtensionsClass.BinarySearchMy<double>(_tickCoords_, ctick2.m_dValue)) {
                                 xXor = startXpix; yXor = endXpix; drawRect = true;
                              } else if (ExtensionsClass.BinarySearchMy<double>(_tickCoords_, ctick.m_dValue) && !ExtensionsClass.BinarySearchMy<double>(_tickCoords_, ctick2.m_dValue)) {
                                 xXor = startXpix;
                                 var minn = (float)axis.ValueToCoordinate(min, axis.ToDraw(min), axis.ToDraw(max), axis.m_dMaximum, _dLogBase, plotAreaWidth, _axisStart_, _axisEnd_);
                                 yXor = MathRoutines.RoundToInt(minn); drawRect = true;
                              } else if (!ExtensionsClass.BinarySearchMy<double>(_tickCoords_, ctick.m_dValue) && ExtensionsClass.BinarySearchMy<double>(_tickCoords_, ctick2.m_dValue)) {
                                 var tempNew = (float)axis.ValueToCoordinate(min, axis.ToDraw(min), axis.ToDraw(max), axis.m_dMinimum, _dLogBase, plotAreaWidth, _axisStart_, _axisEnd_);
                                 xXor = MathRoutines.RoundToInt(tempNew);
                                 yXor = endXpix; drawRect = true;
                              }
                              if (drawRect) {
                                 RectangleF stripRect = new RectangleF();
                                 // Strips always cover the full plot height between the top and
                                 // bottom margins.
                                 stripRect.Y = m_iMarginTop;
                                 stripRect.Height = m_iHeight - m_iMarginBottom - m_iMarginTop;
                                 stripRect.Width = Math.Abs(xXor - yXor);
                                 stripRect.X = Math.Min(xXor, yXor);
                                 _bkgrdBands.Add(stripRect);
                              }
                           }
                        }
                     }
                  } else if (2 < _temp4__) {
                     int tempPI = 0;
                     int _temppii = _tickCoords_.Length;
                     // m_prevFirstTickValue persists across draws. While it is NaN or zero it is
                     // filled from successive tick values.
                     while ((ChartTools.CalcIsDoubleNaN(axis.m_prevFirstTickValue) || axis.m_prevFirstTickValue == 0) && tempPI < _temppii) {
                        axis.m_prevFirstTickValue = _tickCoords_[tempPI++];
                     }
                     // One stripe plus one gap spans two tick spacings. If the first tick's
                     // remainder modulo that span moved by more than an eighth of it, the pattern
                     // starts one tick later, so stripes stay on the same values while scrolling.
                     // E.g. spacing 10: previous first 40, now 50, remainders 0 and 10, 10 > 2.5,
                     // so start at index 2 and remember 60.
                     double _firstTickClearance_ = (_tickCoords_[1] - _tickCoords_[0]) * 2;
                     int iHelper__ = 0;
                     if ((_firstTickClearance_ / 8) < Math.Abs((Math.Abs(_tickCoords_[0] % _firstTickClearance_)) - (Math.Abs(axis.m_prevFirstTickValue % _firstTickClearance_)))) {
                        axis.m_prevFirstTickValue = _tickCoords_[1];
                        iHelper__ = 2;
                     } else {
                        axis.m_prevFirstTickValue = _tickCoords_[0];
                     }

                     RectangleF stripRect = new RectangleF();
                     stripRect.Y = m_iMarginTop;
                     stripRect.Height = m_iHeight - m_iMarginBottom - m_iMarginTop;
                     int iPI2__ = iHelper__;
                     _bkgrdBands.Clear();

                     // Whole-pixel axis start and end, used as the loop bounds for stripe
                     // generation.
                     float xokoko = (int)_axisStart_, yokoko = (int)_axisEnd_;
                     int _iPlotWidthMax__ = _gridLines_.Length;
                     stripRect.X = _gridLines_[2].X;

                     // Stripe width is the pixel distance between the first two ticks and is used
                     // to extrapolate stripes past either end of the tick list.
                     float _stripeWidth_ = Math.Abs(_gridLines_[0].X - _gridLines_[2].X);
                     // On a reversed axis the extrapolation steps leftward.
                     float revfix = (axis.m_bReversed) ? -1 : 1;
                     // Each pass builds one stripe ending at point iPI2__ and skips four points
                     // (two ticks) to leave a gap. Passes continue while the stripe overlaps the
                     // axis range and the index is at most two points beyond the array.
                     for (; xokoko <= stripRect.X + stripRect.Width && (yokoko >= stripRect.X && iPI2__ <= _iPlotWidthMax__ + 2);) {
                        float _thisStripeX_ = 0;

                        #region coordinate calculations
                        float curstripePlace = 0;
                        // Past the last point the stripe end is extrapolated from the previous
                        // stripe by its width plus two stripe widths.
                        if (iPI2__ < _iPlotWidthMax__)
                           curstripePlace = _gridLines_[iPI2__].X;
                        else
                           curstripePlace = stripRect.X + ((stripRect.Width + 2 * _stripeWidth_) * revfix);

                        // For the first stripe at index 0, or an extrapolated one, the start is
                        // one stripe width before the end. This covers the area before the first
                        // tick.
                        if (iPI2__ < 2 || iPI2__ > _iPlotWidthMax__)
                           _thisStripeX_ = curstripePlace - _stripeWidth_ * revfix;
                        else
                           _thisStripeX_ = _gridLines_[iPI2__ - 2].X;
                        #endregion

                        stripRect.Width = Math.Abs(curstripePlace - _thisStripeX_);
                        stripRect.X = Math.Min(_thisStripeX_, curstripePlace);
                        _bkgrdBands.Add(stripRect);
                        iPI2__ += 4;
                     }
                  }
                  // Strips are drawn clipped to the segment or plot area, and the previous clip is
                  // restored afterwards. Their draw data is disposed immediately, so it is rebuilt
                  // on every call.
                  if (0 < _bkgrdBands.Count) {
                     RectangleF prevRect = m_rd.GetClipRect();

                     if (AxisInternal.IsNotNull(segment))
                        m_rd.SetClipRect(segment.axisRect);
                     else
                        m_rd.SetClipRect(new RectangleF(m_iMarginLeft, m_iMarginTop, plotAreaWidth, m_iHeight - m_iMarginTop - m_iMarginBottom));

                     object stripsData = m_rd.MakeRectListDrawData(_bkgrdBands.ToArray(), axis.m_colorGrid, axis.m_colorGrid, RenderingDefinitions.Direction.Horizontal, 0.0f, axis.m_colorGrid);
                     m_rd.DrawWithDrawData(stripsData);
                     m_rd.SetClipRect(prevRect);
                     RenderingEngine.DrawData.Dispose(stripsData);
                  }
               }
            }
         }
         #endregion

         if (drawGrid) {

            #region drawing minor lines
            // The minor grid is not drawn when custom ticks are enabled.
            if (axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible && !(axis.m_bCustomTicksEnabled)) {
               RenderingDefinitions.PointFloat[] _temp_axisTickMinor_ = RevCalcXAxisMinor(_axisTickMinor_, _axisStart_, _axisEnd_);
               // For the X scale, the minor grid draw data is cached on the axis and discarded
               // first when a rebuild is required. The other scale builds it only while its cache
               // is empty.
               if (0 == scaleIndex) {
                  if (axis.IsRebuildRequired(scaleIndex)) {
                     RenderingEngine.DrawData.DisposeAndNull(ref axis.m_axisMinorXGrid);
                  }
                  if (null == axis.m_axisMinorXGrid) {
                     axis.m_axisMinorXGrid = m_rd.MakeLineDrawData(PrepareGridLines(_temp_axisTickMinor_, true, axis.m_minorGrid), true, 1.0f, unchecked((RenderingDefinitions.LinePattern)(~0)), 1, RenderingDefinitions.LineAntialias.Off, axis.m_minorGrid.m_color.ToArgb(), RenderingDefinitions.LineJointMitering.Miter, true, false);
                  }
               } else if (scaleIndex == 1 && axis.m_axisMinorYGrid == null) {
                  axis.m_axisMinorYGrid = m_rd.MakeLineDrawData(PrepareGridLines(_temp_axisTickMinor_, true, axis.m_minorGrid), true, 1.0f, unchecked((RenderingDefinitions.LinePattern)(~0)), 1, RenderingDefinitions.LineAntialias.Off, axis.m_minorGrid.m_color.ToArgb(), RenderingDefinitions.LineJointMitering.Miter, true, false);
               }

               if (0 == scaleIndex) {
                  // A segment's rectangle is written as a stencil so the cached full-width grid
                  // shows only inside the segment. The stencil is disabled after drawing.
                  if (AxisInternal.IsNotNull(segment)) {
                     object _axisbounds_ = m_rd.MakeRectangleRotatedDrawData(segment.axisRect, 0.0, Color.White);
                     m_rd.DrawDataAsStencil(_axisbounds_);
                     RenderingEngine.DrawData.DisposeAndNull(ref _axisbounds_);
                  }

                  m_rd.DrawWithDrawData(axis.m_axisMinorXGrid);
               } else
                  m_rd.DrawWithDrawData(axis.m_axisMinorYGrid);

               if (AxisInternal.IsNotNull(segment)) {
                  m_rd.DisableStencil();
               }
            }
            #endregion

            #region drawing major lines
            if (axis.m_majorGrid != null && axis.m_majorGrid.m_bVisible) {
               // Major grid points use a range half a pixel wider on each side than the minor grid
               // call.
               RenderingDefinitions.PointFloat[] lines = RevCalcXAxisMinor(_gridLines_, _axisStart_ - 0.5f, _axisEnd_ + 0.5f);
               if (0 == scaleIndex && axis.m_axisMajorXGrid == null) {
                  // With custom ticks, per-line colors come from the tick colors and hidden-grid
                  // flags. A segment passes its own width instead of the chart width. The ref
                  // overload writes the result straight into m_axisMajorXGrid.
                  if (axis.m_bCustomTicksEnabled) {
                     int[] _grorfh = null;

                     if (AxisInternal.IsNotNull(segment)) {
                        _grorfh = axis.GetCustomGridLineColors(lines, _customTickColors, _customTickHiddenGrids, m_viewXY, m_iHeight, (int)segment.axisRect.Width, axis.m_majorGrid);
                     } else
                        _grorfh = axis.GetCustomGridLineColors(lines, _customTickColors, _customTickHiddenGrids, m_viewXY, m_iHeight, m_iWidth, axis.m_majorGrid);

                     m_rd.MakeLineDrawData(PrepareGridLines(lines, true, axis.m_majorGrid), true, 1.0f, unchecked(
                         (RenderingDefinitions.LinePattern)(~0)), 1, RenderingDefinitions.LineAntialias.Off, 0,
                         RenderingDefinitions.LineJointMitering.Miter, true, false, _grorfh, ref axis.m_axisMajorXGrid);
                  } else {
                     axis.m_axisMajorXGrid = m_rd.MakeLineDrawData(PrepareGridLines(lines, true, axis.m_majorGrid), true, 1.0f, unchecked((RenderingDefinitions.LinePattern)(~0)), 1, RenderingDefinitions.LineAntialias.Off, axis.m_majorGrid.m_color.ToArgb(), RenderingDefinitions.LineJointMitering.Miter, true, false);
                  }
               } else if (scaleIndex == 1 && axis.m_axisMajorYGrid == null) {
                  axis.m_axisMajorYGrid = m_rd.MakeLineDrawData(PrepareGridLines(lines, true, axis.m_majorGrid), true, 1.0f, unchecked((RenderingDefinitions.LinePattern)(~0)), 1, RenderingDefinitions.LineAntialias.Off, axis.m_majorGrid.m_color.ToArgb(), RenderingDefinitions.LineJointMitering.Miter, true, false);
               }

               // Both scale indices stencil to the segment before drawing their cached major grid
               // and disable the stencil afterwards.
               if (0 == scaleIndex) {
                  if (AxisInternal.IsNotNull(segment)) {
                     object stencilData = m_rd.MakeRectangleRotatedDrawData(segment.axisRect, 0.0, Color.White);
                     m_rd.DrawDataAsStencil(stencilData);
                     RenderingEngine.DrawData.DisposeAndNull(ref stencilData);
                  }
                  m_rd.DrawWithDrawData(axis.m_axisMajorXGrid);

                  if (AxisInternal.IsNotNull(segment)) {
                     m_rd.DisableStencil();
                  }
               } else {
                  if (AxisInternal.IsNotNull(segment)) {
                     object stencilData = m_rd.MakeRectangleRotatedDrawData(segment.axisRect, 0.0, Color.White);
                     m_rd.DrawDataAsStencil(stencilData);
                     RenderingEngine.DrawData.DisposeAndNull(ref stencilData);
                  }
                  m_rd.DrawWithDrawData(axis.m_axisMajorYGrid);
                  if (AxisInternal.IsNotNull(segment)) {
                     m_rd.DisableStencil();
                  }
               }
            }
            #endregion
         }

         if (drawAxis) {

            #region axis scale rectangle
            RectangleF _axisScaleRect_ = new RectangleF();

            // Scale bar y and nib top follow the alignment. Bottom puts both at the axis line,
            // Center centres the bar and the nib on it, Top places both above it. Any other value
            // leaves both at 0.
            float _lowerLeftMarginForHorizontal = 0f;
            if (axis.m_enumAlignment == AlignmentVertical.Bottom) {
               _axisScaleRect_.Y = _upper_;
               _lowerLeftMarginForHorizontal = _axisScaleRect_.Y;
            }
            else if (axis.m_enumAlignment == AlignmentVertical.Center) {
               _axisScaleRect_.Y = _upper_ - (float)axis.m_dAxisThickness / 2;
               _lowerLeftMarginForHorizontal = _upper_ - (float)axis.m_scaleNib.m_size.Height / 2;
            }
            else if (axis.m_enumAlignment == AlignmentVertical.Top) {
               _axisScaleRect_.Y = _upper_ - (float)axis.m_dAxisThickness;
               _lowerLeftMarginForHorizontal = _upper_ - axis.m_scaleNib.m_size.Height;
            }

            _axisScaleRect_.Width = plotAreaWidth;
            _axisScaleRect_.Height = (float)axis.m_dAxisThickness;

            // With a segment the bar starts at the segment's left edge and is cut back to the axis
            // end. A stencil over the segment's columns at full render height then limits the
            // ticks drawn below. It is disabled after the major ticks.
            if (AxisInternal.IsNotNull(segment)) {
               _axisScaleRect_.X = segment.axisRect.Left;

               if (_axisEnd_ < _axisScaleRect_.Right) {
                  _axisScaleRect_.Width = _axisEnd_ - _axisScaleRect_.Left;
               }
               RectangleF stencilLimitRect = segment.axisRect;
               stencilLimitRect.Y = 0;
               stencilLimitRect.Height = m_iRenderHeight;
               object stencilData = m_rd.MakeRectangleRotatedDrawData(stencilLimitRect, 0.0, Color.White);
               m_rd.DrawDataAsStencil(stencilData);
               RenderingEngine.DrawData.DisposeAndNull(ref stencilData);

            } else {
               _axisScaleRect_.X = m_iMarginLeft;
            }
            // The bar rectangle is stored on the axis, along with the nib rectangles set below.
            axis.axisScaleRect = _axisScaleRect_;

            m_rd.DrawRect(_axisScaleRect_, axis.m_axisColor);

            // The highlight shows only while the scale is under the mouse or being dragged,
            // scrolling is allowed and mouseOver is set. A 1 px inset rectangle is blended halfway
            // toward white (Simple) or the blink color (Blink).
            if (((axis.m_mouseOverPart == AxisXYBase.MouseOverPart.Scale) || (axis.m_dragPart == AxisXYBase.DragPart.Scale))) {
               if (axis.m_bAllowMouseScrolling) {
                  if (mouseOver) {
                     if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                        m_rd.DrawRect(new RectangleF(_axisScaleRect_.X + 1, _axisScaleRect_.Y + 1,
                                                              _axisScaleRect_.Width - 2, _axisScaleRect_.Height - 2),
                                        ExtensionsClass.CalculateGradient(axis.m_axisColor, Color.White, 50));


                     else if (axis.m_mouseHighlight == MouseOverHighlight.Blink) {

                        // Counter bumped each time a blink highlight is painted. The nibs do the
                        // same below.
                        TempSomeKindofBlinkOn++;

                        m_rd.DrawRect(new RectangleF(_axisScaleRect_.X + 1, _axisScaleRect_.Y + 1,
                                                              _axisScaleRect_.Width - 2, _axisScaleRect_.Height - 2),
                                        ExtensionsClass.CalculateGradient(axis.m_axisColor, m_blinkColor, 50));
                     }
                  }
               }
            }
            #endregion

            List<object> _axisDrawLocal_;
            RenderingDefinitions.PointFloat[] _temp_;

            #region minor ticks
            // Minor ticks are skipped for custom ticks, matching the minor grid rule.
            if (null != _axisTickMinor_ && 0 < _axisTickMinor_.Length && axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled) {
               if (0 == scaleIndex) {
                  _axisDrawLocal_ = axis.m_axisMinorXTicks;
               } else {
                  _axisDrawLocal_ = axis.m_axisMinorYTicks;
               }

               // The cache list is padded with nulls so axisIndex is always a valid slot.
               while ((_axisDrawLocal_.Count - 1) < axisIndex) {
                  _axisDrawLocal_.Add(null);
               }
               // A cached minor tick slot is reused unless a segment is given. Segments rebuild it
               // because their pixel range differs, and the old data is disposed first.
               if (_axisDrawLocal_[axisIndex] == null || AxisInternal.IsNotNull(segment)) {
                  _temp_ = RevCalcXAxisMinor(_axisTickMinor_, _axisStart_, _axisEnd_);
                  if (_axisDrawLocal_[axisIndex] != null) RenderingEngine.DrawData.Dispose(_axisDrawLocal_[axisIndex]);
                  _axisDrawLocal_[axisIndex] = m_rd.MakeLineDrawData(_temp_, true, 1.0f, unchecked((RenderingDefinitions.LinePattern)(~0)), 1, RenderingDefinitions.LineAntialias.Off, axis.m_minorTickStyle.m_color.ToArgb(), RenderingDefinitions.LineJointMitering.Miter, true, false);
               }
               m_rd.DrawWithDrawData(_axisDrawLocal_[axisIndex]);
            }
            #endregion

            #region major ticks
            if (null != _gridLines_ && 0 < _gridLines_.Length && axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible) {
               RenderingEngine.DrawData TickXMajor = null;
               if (0 == scaleIndex) {
                  _axisDrawLocal_ = axis.m_axisMajorXTicks;
               } else {
                  _axisDrawLocal_ = axis.m_axisMajorYTicks;
               }
               while ((_axisDrawLocal_.Count - 1) < axisIndex) {
                  _axisDrawLocal_.Add(null);
               }
               if (_axisDrawLocal_[axisIndex] == null) {
                  _temp_ = RevCalcXAxisMinor(_gridLines_, _axisStart_, _axisEnd_);
                  // Custom ticks build temporary per-tick-colored major tick data, which is drawn
                  // and disposed immediately. Otherwise the data is stored in the axis slot.
                  if (axis.m_bCustomTicksEnabled) {
                     m_rd.MakeLineDrawData(_temp_, true, 1.0f, unchecked((RenderingDefinitions.LinePattern)(~0)), 1, RenderingDefinitions.LineAntialias.Off, 0, RenderingDefinitions.LineJointMitering.Miter, true, false, _customTickColors, ref TickXMajor);
                  } else
                     _axisDrawLocal_[axisIndex] = m_rd.MakeLineDrawData(_temp_, true, 1.0f, unchecked((RenderingDefinitions.LinePattern)(~0)), 1, RenderingDefinitions.LineAntialias.Off, axis.m_majorTickStyle.m_color.ToArgb(), RenderingDefinitions.LineJointMitering.Miter, true, false);
               }
               if (axis.m_bCustomTicksEnabled) {
                  m_rd.DrawWithDrawData(TickXMajor);
                  ExtensionsClass.DisposeDrawData(TickXMajor);
               } else {
                  m_rd.DrawWithDrawData(_axisDrawLocal_[axisIndex]);
                  RenderingEngine.DrawData.Dispose(_axisDrawLocal_);
               }
            }
            #endregion

            if (AxisInternal.IsNotNull(segment)) {
               m_rd.DisableStencil();
            }

            // The min edge holds when min equals the axis minimum or the minimum plus the full
            // range. The max edge holds when max equals the maximum or the maximum plus the range.
            // E.g. axis 0..10: min 0 or 10, max 10 or 20.
            bool _flag9_ = (min == axis.m_dMinimum || min == (axis.m_dMinimum + (axis.m_dMaximum - axis.m_dMinimum))); // min edge
            bool _flag1_ = (max == axis.m_dMaximum || max == (axis.m_dMaximum + (axis.m_dMaximum - axis.m_dMinimum))); // max edge

            // scale nibs at the axis ends
            if (drawNibs == true) {
               // Nibs sit at the left and right ends of the scale bar. A reversed axis swaps which
               // end is the maximum and which the minimum. Only the edges reached get a nib
               // rectangle assigned.
               if ((_flag9_ == true || _flag1_ == true)) {
                  RectangleF _nib1_ = new RectangleF(_axisScaleRect_.X, _lowerLeftMarginForHorizontal, axis.m_scaleNib.m_size.Width, axis.m_scaleNib.m_size.Height);
                  RectangleF _nib2_ = new RectangleF(_axisScaleRect_.X + _axisScaleRect_.Width - axis.m_scaleNib.m_size.Width, _lowerLeftMarginForHorizontal,
                                                                  axis.m_scaleNib.m_size.Width, axis.m_scaleNib.m_size.Height);
                  if (axis.m_bReversed) {
                     if (_flag1_ == true) {
                        axis.axisNibMAX = _nib1_;
                     }
                     if (_flag9_ == true) {
                        axis.axisNibMIN = _nib2_;
                     }
                  } else {
                     if (_flag1_ == true) {
                        axis.axisNibMAX = _nib2_;
                     }
                     if (_flag9_ == true) {
                        axis.axisNibMIN = _nib1_;
                     }
                  }
                  // Each nib is outlined in its color, then a 1 px inset is filled with that color
                  // darkened halfway toward black. When hovered or dragged, the fill is blended
                  // toward white or the blink color instead.
                  Color _Jm_ = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, Color.Black, 50);
                  if (_flag1_ == true) {
                     m_rd.DrawRect(axis.axisNibMAX, axis.m_scaleNib.m_color);
                     if (((axis.m_mouseOverPart == AxisXYBase.MouseOverPart.MaximumNib) || (axis.m_dragPart == AxisXYBase.DragPart.MaximumNib))) {

                        if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                           _Jm_ = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, Color.White, 50);
                        else if (axis.m_mouseHighlight == MouseOverHighlight.Blink) {
                           TempSomeKindofBlinkOn++;
                           _Jm_ = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, m_blinkColor, 50);
                        }
                     }
                     m_rd.DrawRect(new RectangleF(axis.axisNibMAX.X + 1, axis.axisNibMAX.Y + 1, axis.axisNibMAX.Width - 2,
                                                   axis.axisNibMAX.Height - 2), _Jm_);
                  }
                  if (_flag9_ == true) {
                     m_rd.DrawRect(axis.axisNibMIN, axis.m_scaleNib.m_color);
                     // The fill color is reset because the maximum nib branch may have changed it
                     // to a highlight.
                     _Jm_ = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, Color.Black, 50);
                     if (((axis.m_mouseOverPart == AxisXYBase.MouseOverPart.MinimumNib) || (axis.m_dragPart == AxisXYBase.DragPart.MinimumNib))) {

                        if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                           _Jm_ = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, Color.White, 50);
                        else if (axis.m_mouseHighlight == MouseOverHighlight.Blink) {
                           TempSomeKindofBlinkOn++;
                           _Jm_ = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, m_blinkColor, 50);
                        }
                     }
                     m_rd.DrawRect(new RectangleF(axis.axisNibMIN.X + 1, axis.axisNibMIN.Y + 1, axis.axisNibMIN.Width - 2,
                                                   axis.axisNibMIN.Height - 2), _Jm_);
                  }
               }
            }

            // A scale break is drawn only when a rebuild is required, a segment with a valid break
            // index is given, and the break style is not Line.
            bool _bCorrect = axis.IsRebuildRequired(scaleIndex);
            if (_bCorrect) {
               if (AxisInternal.IsNotNull(segment)) {
                  if (0 <= segment.scaleBreakIdx) {
                     ScaleBreak scalebreak___ = axis.m_scaleBreaks[segment.scaleBreakIdx];
                     if (scalebreak___.m_style != ScaleBreakStyle.Line) {
                        DrawScaleBreak(axis, segment, scalebreak___);
                     }
                  }
               }
            }
         }

         if (drawTitles) {
            float _nY = _upper_;
            bool _bAwturn = false;
            // Title auto placement is off when the view has no axis layout.
            if (VV != null) _bAwturn = VV.m_bXAxisTitleAutoplacement;
            int _iTickLineLength = 0;
            if ((axis.m_majorTickStyle != null) && (axis.m_majorTickStyle.m_bVisible == true)) {
               _iTickLineLength = axis.m_majorTickStyle.m_iLineLength;
            }

            #region title
            if ((axis.m_title != null) && (axis.m_title.m_bVisible == true)) {
               axis.m_title.m_rectDraw = Rectangle.Empty;

               int _xtitChange = axis.m_title.m_iDistanceFromAxis;
               if (_bAwturn == true) {
                  // With auto placement the offset is the larger of thickness and tick length,
                  // plus the gap, the title height and, if shown, the label height. E.g. max(3, 8)
                  // + 4 + 16 + 12 = 40. Top adds it minus the measured title height, Bottom
                  // subtracts it.
                  int _szh = (int)(Math.Max(axis.m_dAxisThickness, (double)_iTickLineLength) + axis.m_fLabelTickGap + axis.m_axisTitleMaxHeight);
                  if (axis.m_bLabelsVisible == true) {
                     _szh += (int)axis.m_labelsMaxHeight;
                  }
                  if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top) {
                     _nY += (_szh - axis.m_title.m_iMeasuredHeight);
                  } else if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom) {
                     _nY -= _szh;
                  }
                  // The user's distance is zeroed only while the text item is created and restored
                  // right after, so auto placement does not overwrite the setting.
                  axis.m_title.m_iDistanceFromAxis = 0;
               }

               // Title text bounds are measured once and cached while still empty. Their size sets
               // the background rectangle below.
               if (axis.m_title.m_textBoundsRect == RectangleF.Empty)
               {
                  object ozdfg = m_measureTextFunc.Invoke(axis.m_title.m_strTitleText, axis.m_title.m_font.m_fontWinforms);
                  axis.m_title.m_textBoundsRect = (System.Drawing.RectangleF)ozdfg;
               }

               RenderingDefinitions.BatchTextDrawItem titleItem = CreateAxisTitleTextItem(axis, axis.m_title, _nY, ref titleItems, false);
               titleItemsOut.Add(titleItem);

               axis.m_title.m_iDistanceFromAxis = _xtitChange;

               // A title under the mouse gets a highlight color unless its highlight mode is Off.
               if (m_viewXY.MouseOverObject.Item == axis.m_title) {
                  if (axis.m_title.m_mouseHighlight != MouseOverHighlight.Off) {
                     titleItem.m_color = CenterTextHighlight(axis.m_title);
                  }
               }
               RenderingDefinitions.PointFloat _nOffset_ = GetTextItemCenter(titleItem, m_measureTextFunc);
               if (axis.m_title.m_font.m_fontWinforms == null) axis.m_title.m_font.CreateWinFormsFont();

               // The background rectangle is centred on the text item's centre using the cached
               // text size. An integer copy is stored on the title before its fill and border are
               // drawn.
               RectangleF _rect_ = new RectangleF(_nOffset_.X - axis.m_title.m_textBoundsRect.Width / 2f,
                                                    _nOffset_.Y - axis.m_title.m_textBoundsRect.Height / 2f,
                                                    axis.m_title.m_textBoundsRect.Width, axis.m_title.m_textBoundsRect.Height);
               axis.m_title.m_rectDraw = new Rectangle((int)_rect_.Left, (int)_rect_.Top, (int)_rect_.Width, (int)_rect_.Height);
               axis.m_title.UpdateDrawBounds();
               DrawRect(_rect_, new RenderingDefinitions.PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, RectangleF.Empty, axis.m_title.m_dAngle,
                                  axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2, false);
            }
            #endregion

            #region units
            if (axis.m_units != null && axis.m_units.m_bVisible == true) {
               axis.m_units.m_rectDraw = Rectangle.Empty;

               int accu = 0;
               _nY = _upper_;
               int _iOldDisFromAxis = axis.m_units.m_iDistanceFromAxis;
               if (_bAwturn == true) {
                  // Units follow the title rules, but Top adds the whole offset without
                  // subtracting the measured height, and the text item is created with the units
                  // flag set.
                  accu = (int)(Math.Max((int)axis.m_dAxisThickness, _iTickLineLength) + axis.m_fLabelTickGap + axis.m_axisUnitsMaxHeight);
                  if (axis.m_bLabelsVisible == true) {
                     accu += (int)axis.m_labelsMaxHeight;
                  }
                  if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Top) {
                     _nY += accu;
                  } else if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom) {
                     _nY -= accu;
                  }
                  axis.m_units.m_iDistanceFromAxis = 0;
               }

               // Units bounds are also measured once and cached while empty.
               if (axis.m_units.m_textBoundsRect == Rectangle.Empty)
               {
                  object ozdfg = m_measureTextFunc.Invoke(axis.m_units.m_strTitleText, axis.m_units.m_font.m_fontWinforms);
                  axis.m_units.m_textBoundsRect = (System.Drawing.RectangleF)ozdfg;
               }

               RenderingDefinitions.BatchTextDrawItem unitsItem = CreateAxisTitleTextItem(axis, axis.m_units, _nY, ref titleItems, true);
               titleItemsOut.Add(unitsItem);

               axis.m_units.m_iDistanceFromAxis = _iOldDisFromAxis;

               // Units under the mouse are highlighted the same way as the title.
               if (m_viewXY.MouseOverObject.Item == axis.m_units) {
                  if (axis.m_units.m_mouseHighlight != MouseOverHighlight.Off) {
                     unitsItem.m_color = CenterTextHighlight(axis.m_units);
                  }
               }
               RenderingDefinitions.PointFloat _nOffset_ = GetTextItemCenter(unitsItem, m_measureTextFunc);
               if (axis.m_units.m_font.m_fontWinforms == null) axis.m_units.m_font.CreateWinFormsFont();

               // The units background rectangle is centred and stored the same way before its fill
               // and border are drawn.
               RectangleF _rect_ = new RectangleF(_nOffset_.X - axis.m_units.m_textBoundsRect.Width / 2f,
                                                    _nOffset_.Y - axis.m_units.m_textBoundsRect.Height / 2f,
                                                    axis.m_units.m_textBoundsRect.Width, axis.m_units.m_textBoundsRect.Height);
               axis.m_units.m_rectDraw = new Rectangle((int)_rect_.Left, (int)_rect_.Top, (int)_rect_.Width, (int)_rect_.Height);
               axis.m_units.UpdateDrawBounds();
               DrawRect(_rect_, new RenderingDefinitions.PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, RectangleF.Empty, axis.m_units.m_dAngle,
                                  axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2, false);
            }
            #endregion
         }
      }
   }
}
