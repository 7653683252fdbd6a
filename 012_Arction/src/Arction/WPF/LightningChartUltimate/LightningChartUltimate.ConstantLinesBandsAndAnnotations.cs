/*
 * Draws the XY view's constant lines, bands, band titles and annotations, and passes an X axis's
 * major grid to NRC. HRC and IRC each walk one of the view's lists and draw only the items whose
 * m_bIsBehind flag matches the layer argument (GI.A for flagged items, GI.B for the rest). IRC
 * turns each band into a rectangle, draws it through GRC and its title through LRC, and LRC reads
 * the rectangle back from band.VU. JRC chooses two clip rectangles for an annotation, draws its
 * shadow, masked parts and fill, then hands the text to KRC. KRC splits the text into lines and
 * places each one by alignment and rotation. Several methods read HY.w() first and pass that
 * rectangle back to HY.NB when they finish.
 */
namespace Arction.WPF.LightningChartUltimate
{
  using System;
  using System.Drawing;
  using System.Collections.Generic;
  using Arction.WPF.LightningChartUltimate.Axes;
  using Arction.WPF.LightningChartUltimate.Annotations;
  using Arction.WPF.LightningChartUltimate.SeriesXY;
  using A;

  public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode
  {

    #region Internals

    /// <summary>
    /// Draws rects[i] with fills[i] for each index, so fills needs at least as many entries as
    /// rects or the indexing throws. Every rectangle gets an inner border in the single
    /// borderColor, which is passed for both border colors, and the same clip rectangle read once
    /// from HY.w() before the loop.
    /// </summary>
    private void GRC(System.Collections.Generic.List<RectangleF> rects, List<Fill> fills, int angle, float borderWidth, System.Drawing.Color borderColor, bool limitInsideGraphMargins)
    {
      int count = rects.Count;
      RectangleF clipRect = this.HY.w();
      for (int i = 0; i < count; i = i + 1)
      {
        RectangleF rect = rects[i];
        Fill fill = fills[i];
        // The same relative point (0.5, 0.5) is passed for every rectangle, as LRC also does for
        // band titles.
        PointFloat center = new PointFloat(0.5f, 0.5f);
        this.BSC(rect, center, fill, limitInsideGraphMargins, clipRect, angle, BorderType.Inner, borderWidth, borderColor, borderColor);

      }

    }
    /// <summary>
    /// Loops over the view's Y axes and then over every constant line, so a line is handled only
    /// when its JB is one of m_listYAxes and its IB is xAxis. Lines come out grouped in Y-axis
    /// order, not in list order.
    /// </summary>
    private void HRC(AxisX xAxis, GI layer, System.Drawing.Rectangle clip) {
      float segmentTop = 0.0f;
      float segmentHeight = 0.0f;
      foreach (AxisY yAxis in this.m_viewXY.m_listYAxes) {
        foreach (ConstantLine line in this.m_viewXY.m_listConstantLineSeries) {
          if (line.JB == yAxis && line.IB == xAxis) {
            // Segment values come from the line's own Y axis, which is the same object as yAxis
            // here. The pixel y and the optional stack clipping below both depend on them.
            line.JB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

            // A line is drawn in exactly one of the two layer passes: with m_bIsBehind set it is
            // drawn only for GI.A, otherwise only for GI.B.
            bool bShow = false;
            if (line.m_bIsBehind && layer == GI.A) {
              bShow = true;
            } else if (!line.m_bIsBehind && layer == GI.B) {
              bShow = true;
            }

            if (bShow && line.m_bVisible) {
              // YFC maps the line's value to a pixel y inside the axis segment given by segmentTop
              // and segmentHeight.
              float y = yAxis.YFC(line.m_dValue, segmentTop, segmentHeight);
              MB graphics = this.HY;
              PointFloat[] aw = new PointFloat[2];
              // The endpoints run past both ends of 0..SZ by the line width. For example, width 2
              // and SZ 800 give x from -2 to 802.
              aw[0] = new PointFloat(-line.m_lineStyle.m_fWidth, y);
              aw[1] = new PointFloat(SZ + line.m_lineStyle.m_fWidth, y);
              XG lineDrawing = graphics.IB(aw, false, line.m_lineStyle, true);

              // The clip is limited to the axis segment only when the line asks for it and the Y
              // axes are Stacked or Segmented. Every other case uses the whole clip. Example: clip
              // (10, 20, 500, 400) and a segment at top 100 with height 150 give (10, 100, 500,
              // 150).
              if (line.m_bLimitYToStackSegment) {
                if (m_viewXY.m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || m_viewXY.m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented) {
                  RectangleF rect = new RectangleF(clip.Left, segmentTop, clip.Width, segmentHeight);
                  rect.Intersect(clip);
                  this.HY.NB(rect);
                } else {
                  this.HY.NB(clip);
                }
              } else {
                this.HY.NB(clip);
              }

              // With UE set, QRC builds a drawing from the line, the full X-axis range and the
              // segment. HY.CB and HY.DB run with it before HY.V receives the line itself.
              if (line.UE != null) {
                XG drawingAnimation = this.QRC(line, xAxis.m_dMinimum, xAxis.m_dMaximum, segmentTop, segmentHeight);
                this.HY.CB();
                this.HY.DB(
                  drawingAnimation
                  );
              }

              this.HY.V(lineDrawing);
            }

            // XOB runs for every line matched to this axis pair, including hidden lines and lines
            // skipped in this layer.
            line.XOB();
          }
        }
      }
    }

    /// <summary>
    /// Bands bound to the X axis must belong to xAxis and overlap xMin..xMax. Bands with any other
    /// binding pass both tests for whatever xAxis is given. The segment and band-edge locals are
    /// declared outside the loop, so they keep values from earlier bands.
    /// </summary>
    private void IRC(AxisX xAxis, GI layer, double xMin, double xMax, System.Drawing.Rectangle graphArea) {

      float segmentTop = 0;
      float segmentHeight = 0;
      float bandBottom = 0;
      float bandTop = 0;
      float bandRight = 0;
      float bandLeft = 0;

      // The rectangle saved here goes back to HY.NB after the loop.
      RectangleF rAll = this.HY.w();

      // When m_axisLayout is null the layout counts as Layered, so no band is clipped to a stack
      // segment.
      YAxesLayout eLayout = YAxesLayout.Layered;
      if (null != this.m_viewXY.m_axisLayout) {
        eLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
      }

      foreach (Band band in this.m_viewXY.m_listBands) {
        if (band.m_bVisible) {
          if (band.IB == xAxis || band.m_enumBinding != AxisBinding.XAxis) {
            // A band is skipped only when it lies wholly right of xMax or wholly left of xMin.
            // Touching counts as overlapping: xMax 10 with m_dValueBegin 10 still draws.
            if (band.m_enumBinding != AxisBinding.XAxis || !(xMax < band.m_dValueBegin) && !(band.m_dValueEnd < xMin)) {
              System.Drawing.Rectangle clipRect;
              // Bands bound to the X axis clip to graphArea. All others clip to the view's DFB
              // rectangle.
              if (band.m_enumBinding == AxisBinding.XAxis)
                clipRect = graphArea;
              else
                clipRect = this.m_viewXY.DFB;

              Axis yAxis = band.JB;
              bool hasYAxis = null != yAxis;
              // Segment clipping spans DFB's width over the axis segment's rows and is trimmed to
              // clipRect. It applies only when the band has a Y axis, has m_bLimitYToStackSegment
              // set and the layout is Stacked or Segmented.
              if (hasYAxis && band.m_bLimitYToStackSegment) {
                yAxis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                if (eLayout == YAxesLayout.Stacked || eLayout == YAxesLayout.Segmented) {
                  RectangleF rect = new RectangleF(this.m_viewXY.DFB.Left, segmentTop, this.m_viewXY.DFB.Width, segmentHeight);
                  rect.Intersect(clipRect);
                  this.HY.NB(rect);
                } else {
                  this.HY.NB(clipRect);
                }
              } else {
                this.HY.NB(clipRect);
              }

              // The band goes on when it has no Y axis, is not bound to the Y axis, or its value
              // range overlaps that axis's minimum..maximum. The test is inclusive, as in the X
              // test.
              if (band.JB == null
              || band.m_enumBinding != AxisBinding.YAxis || (!(band.JB.m_dMaximum < band.m_dValueBegin) && !(band.m_dValueEnd < band.JB.m_dMinimum))) {
                // The fill colors are captured before any drawing, so they can be written back on
                // every early exit and when the band is being dragged.
                System.Drawing.Color color = band.m_fill.m_color;
                System.Drawing.Color colorGradient = band.m_fill.m_colorGradient;
                System.Drawing.Color imageTintColor = band.m_fill.m_bitmapFill.m_imageTintColor;
                // yAxis was read from band.JB, so the first test always holds, and the branch
                // depends on the binding alone.
                if (band.JB == yAxis && band.m_enumBinding == AxisBinding.YAxis) {
                  // The segment is read again here because the values above are only set when
                  // m_bLimitYToStackSegment is on. Otherwise they hold zeros or an earlier band's
                  // values.
                  band.JB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

                  bool bShow = false;
                  if (band.m_bIsBehind && layer == GI.A) {
                    bShow = true;
                  } else if (!band.m_bIsBehind && layer == GI.B) {
                    bShow = true;
                  }

                  if (bShow && band.m_bVisible) {
                    float yBegin = yAxis.YFC(band.m_dValueBegin, segmentTop, segmentHeight);
                    float yEnd = yAxis.YFC(band.m_dValueEnd, segmentTop, segmentHeight);
                    // Sorts the two pixel rows so bandTop is the smaller one. For example, yBegin
                    // 300 and yEnd 120 give top 120 and bottom 300.
                    if (yBegin > yEnd) {
                      bandBottom = yBegin;
                      bandTop = yEnd;
                    } else {
                      bandTop = yBegin;
                      bandBottom = yEnd;
                    }
                    // The margin is the truncated border width plus one. A border of 2.7 gives 3,
                    // so the rectangle starts 3 px left of the left plot margin, is 6 px wider
                    // than the span between the margins, and is 0.5 px taller than the band.
                    float margin = (int)band.m_fBorderWidth + 1f;
                    RectangleF rBand = new RectangleF(
                      (float)this.m_viewXY.m_iMarginLeft - margin,
                      bandTop,
                      (float)this.SZ - this.m_viewXY.m_iMarginRight - this.m_viewXY.m_iMarginLeft + 2.0f * margin,
                      (float)bandBottom - bandTop + 0.5f
                    );
                    // LRC reads the title's anchor rectangle from VU, so VU must be set before LRC
                    // runs.
                    band.VU = rBand;
                    
                    System.Collections.Generic.List<RectangleF> listHBands = new System.Collections.Generic.List<RectangleF>();
                    listHBands.Add(rBand);
                    List<Fill> listHFills = new List<Fill>();
                    listHFills.Add(band.m_fill);

                    // For animated bands the order is: build the drawing with QRC, build a
                    // full-view white mask with HY.KB, call HY.BB then HY.AB with the mask, then
                    // HY.CB and HY.DB with the drawing, all before the band is filled. A second
                    // HY.BB follows the title.
                    if (band.UE != null) {
                      XG drawingAnimation = this.QRC(band, xAxis.m_dMinimum, xAxis.m_dMaximum, segmentTop, segmentHeight);
                      XG maskingAnimation = this.HY.KB(
                        new RectangleF(0.0f, 0.0f, this.SZ, this.RZ),
                        0.0d,
                        System.Drawing.Color.White,
                        System.Drawing.Color.White,
                        0.0d
                        );
                      this.HY.BB();
                      this.HY.AB(maskingAnimation);

                      this.HY.CB();
                      this.HY.DB(
                        drawingAnimation
                        );
                    }

                    this.GRC(listHBands, listHFills, 0, band.m_fBorderWidth, band.m_colorBorder, false);

                    if (band.m_title.m_bVisible) {
                      this.LRC(band, graphArea);
                    }

                    if (band.UE != null) {
                      this.HY.BB();
                    }
                  }

                } else if (band.m_enumBinding == AxisBinding.XAxis) {

                  bool bShow = false;
                  if (band.m_bIsBehind && layer == GI.A) {
                    bShow = true;
                  } else if (!band.m_bIsBehind && layer == GI.B) {
                    bShow = true;
                  }

                  if (bShow && band.m_bVisible) {
                    // For X-bound bands, YFC maps values against xMin..xMax instead of a vertical
                    // segment.
                    float xBegin = xAxis.YFC(band.m_dValueBegin, xMin, xMax);
                    float xEnd = xAxis.YFC(band.m_dValueEnd, xMin, xMax);
                    float borderWidth, borderOffset;
                    if (xEnd > xBegin) {
                      bandRight = xEnd;
                      bandLeft = xBegin;
                    } else {
                      bandLeft = xEnd;
                      bandRight = xBegin;
                    }
                      
                    // A band wholly left of the left margin or right of SZ minus the right margin
                    // is not drawn. Its title goes to KJC and its colors are restored. The
                    // continue also skips the drag restore and XOB further down.
                    if (bandRight < this.m_viewXY.m_iMarginLeft
                    || this.SZ - this.m_viewXY.m_iMarginRight < bandLeft
                    ) {
                      this.m_viewXY.m_autoLabelLocator.KJC(band.m_title);

                      band.m_fill.m_color = color;
                      band.m_fill.m_colorGradient = colorGradient;
                      band.m_fill.m_bitmapFill.m_imageTintColor = imageTintColor;
                      continue;
                    }

                    // The offset equals the border width, so the rectangle reaches that far above
                    // and below DFB. With DFB top 40, height 300 and border 2 it spans y 38 with
                    // height 304.
                    borderWidth = band.m_fBorderWidth;
                    borderOffset = borderWidth;

                    RectangleF rBand = new RectangleF(
                      bandLeft,
                      m_viewXY.DFB.Top - borderOffset,
                      bandRight - bandLeft + 0.5f,      
                      m_viewXY.DFB.Height + borderOffset * 2f);

                    // The rectangle is cut to graphArea only when both the locator and the title
                    // allow auto placement. Otherwise it may extend past graphArea, limited only
                    // by the clip set above.
                    if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && band.m_title.m_bAutoPlacement) {
                      rBand.Intersect(graphArea);
                    } 

                    // If the cut leaves nothing, the band is treated the same way as a band lying
                    // outside the margins.
                    if (rBand.Width <= 0 || rBand.Height <= 0) {
                      this.m_viewXY.m_autoLabelLocator.KJC(band.m_title);

                      band.m_fill.m_color = color;
                      band.m_fill.m_colorGradient = colorGradient;
                      band.m_fill.m_bitmapFill.m_imageTintColor = imageTintColor;
                      continue;
                    }

                    band.VU = rBand;

                    System.Collections.Generic.List<RectangleF> bandRects = new System.Collections.Generic.List<RectangleF>();
                    bandRects.Add(rBand);
                    System.Collections.Generic.List<Fill> bandFills = new System.Collections.Generic.List<Fill>();
                    bandFills.Add(band.m_fill);

                    if (band.UE != null) {
                      // The animation drawing here uses DFB's top and height in place of an axis
                      // segment.
                      XG drawingAnimation = this.QRC(band, xAxis.m_dMinimum, xAxis.m_dMaximum, m_viewXY.DFB.Top, m_viewXY.DFB.Height);
                      XG maskingAnimation = this.HY.KB(
                        new RectangleF(0.0f, 0.0f, this.SZ, this.RZ),
                        0.0d,
                        System.Drawing.Color.White,
                        System.Drawing.Color.White,
                        0.0d
                        );
                      this.HY.BB();
                      this.HY.AB(maskingAnimation);

                      this.HY.CB();
                      this.HY.DB(
                        drawingAnimation
                        );
                    }

                    this.GRC(bandRects, bandFills, 0, band.m_fBorderWidth, band.m_colorBorder, false);

                    if (band.m_title.m_bVisible) {
                      this.LRC(band, graphArea);
                    }

                    if (band.UE != null) {
                      this.HY.BB();
                    }

                  }

                }

                // Only bands in the drag state get the captured colors written back before XOB
                // runs.
                if (band.K == MouseItemBase.ObjectMouseState.Drag) {
                  band.m_fill.m_color = color;
                  band.m_fill.m_colorGradient = colorGradient;
                  band.m_fill.m_bitmapFill.m_imageTintColor = imageTintColor;
                }
                band.XOB();
              }
            }
          }
        }
      }
      // Restores the rectangle read from HY.w() at entry, after all bands are done.
      this.HY.NB(rAll);
    }

    /// <summary>
    /// Draws one annotation, in this order: shadow, masked parts, fill, XN, then text. rClip1 clips
    /// the shadow, fill and text, and rClip2 clips the masked parts. Sub-node owners are set from
    /// the view when A or B is null. AEC receives the X range and axis index before CP, EP and the
    /// other geometry are read.
    /// </summary>
    private void JRC(double xMin, double xMax, int xAxisIndex, int xAxisCount, System.Drawing.Rectangle graphArea, Annotations.AnnotationXY annotation) {
      if (annotation.A == null
      || (object)annotation.B == null) {
        annotation.SetSubNodeOwners(this.m_viewXY);
      }

      // Clearing the measured text rectangle makes KRC measure the text again, since KRC only
      // reuses a cached size with positive width and height.
      annotation.m_rectTextMeasured = Rectangle.Empty;

      annotation.AEC(xMin, xMax, xAxisIndex);
      System.Drawing.Rectangle rClip1 = Rectangle.Empty;
      System.Drawing.Rectangle rClip2 = Rectangle.Empty;
      // When the annotation is limited to the graph margins, rClip2 is graphArea. rClip1 is DFB,
      // or DFB intersected with graphArea when the annotation clips during sweeping and its X axis
      // is in Sweeping mode.
      if (annotation.m_bLimitInsideGraphMargins) {
        if (annotation.m_bClipWhenXAxisSweeping
        && annotation.IB.m_enumScrollMode == XAxisScrollMode.Sweeping) {
          rClip1 = Rectangle.Intersect(this.m_viewXY.DFB, graphArea);
        } else {
          rClip1 = this.m_viewXY.DFB;
        }
        rClip2 = graphArea;
      } else if (1 < xAxisCount) {
        System.Drawing.Rectangle rAxis = new Rectangle(graphArea.Location, graphArea.Size);
        rAxis.Y = 0;
        rAxis.Height = this.RZ;

        if (xAxisIndex == 0) {
          if (annotation.IB.m_bReversed) {
            rAxis.X = 0;
            rAxis.Width += this.m_viewXY.m_iMarginLeft;
          } else {
            rAxis.Width += this.m_viewXY.m_iMarginRight;
          }
        } else if (annotation.IB.m_bReversed) {
          rAxis.Width += this.m_viewXY.m_iMarginRight;
        } else {
          rAxis.X = 0;
          rAxis.Width += this.m_viewXY.m_iMarginLeft;
        }

        // In Sweeping mode with m_bClipWhenXAxisSweeping off, the shadow, fill and text may use
        // the whole view.
        if (annotation.m_bClipWhenXAxisSweeping == false
        && annotation.IB.m_enumScrollMode == XAxisScrollMode.Sweeping) {
          rClip1 = new Rectangle(0, 0, this.SZ, this.RZ);
        } else {
          rClip1 = rAxis;
        }

        rClip2 = rAxis;
      } else {
        //clip inside whole view area

        rClip2 = new Rectangle(0, 0, SZ, RZ);
        rClip1 = rClip2;
      }

      // The shadow needs both a visible shadow and ZN. It is filled with a solid shadow-color fill
      // with no border, rotated by m_dAngle about GP, and clipped to rClip1.
      if (annotation.m_shadow.m_bVisible && annotation.ZN != null) {
        this.HY.NB(rClip1);
        this.HY.BB();

        this.CRC(annotation.ZN);

        this.HY.CB();

        // The rectangle is centered on CP with size EP and moved by the shadow offset. For
        // example, CP (200, 100), EP 80×40 and offset (3, 3) give (163, 83, 80, 40).
        RectangleF rGDI = new RectangleF(
          annotation.CP.X - annotation.EP.Width / 2f + annotation.m_shadow.m_offset.m_iX,
          annotation.CP.Y - annotation.EP.Height / 2f + annotation.m_shadow.m_offset.m_iY,
          annotation.EP.Width,
          annotation.EP.Height);

        Fill shadowFill = new Fill((IChartNode)null);
        shadowFill.m_color = annotation.m_shadow.m_color;
        shadowFill.m_enumGradientFillType = GradientFill.Solid;
        this.BSC(rGDI, annotation.GP, shadowFill, false, (RectangleF)rClip1, annotation.m_dAngle, BorderType.None, 0, Color.Transparent, Color.Transparent);
      }

      // With UN set, rClip2 goes to HY.NB and a full-view white mask goes to CRC. YN goes to
      // HY.DB, and UN, VN and WN go to HY.V when present.
      if (annotation.UN != null) {
        this.HY.NB((System.Drawing.RectangleF)rClip2);
        this.HY.BB();

        XG maskingAnimation = this.HY.KB(
          new RectangleF(0.0f, 0.0f, this.SZ, this.RZ),
          0.0d,
          System.Drawing.Color.White,
          System.Drawing.Color.White,
          0.0d
          );
        
        this.CRC(maskingAnimation);

        this.HY.CB();
       
        this.HY.DB(annotation.YN);
        this.HY.V(annotation.UN);

        if (annotation.VN != null) {
          this.HY.V(annotation.VN);
        }
        if (annotation.WN != null) {
          this.HY.V(annotation.WN);
        }
      }

      // rClip1 stays in force for the fill, XN and the text drawn below.
      this.HY.NB((System.Drawing.RectangleF)rClip1);

      if (annotation.YN != null) {
        this.HY.BB();

        CRC(annotation.YN);

        this.HY.CB();

        // Same rectangle as the shadow, without the offset. It is filled with the annotation's own
        // m_fill.
        RectangleF rGDI = new RectangleF(
          annotation.CP.X - annotation.EP.Width / 2f,
          annotation.CP.Y - annotation.EP.Height / 2f,
          annotation.EP.Width,
          annotation.EP.Height);

        this.BSC(rGDI, annotation.GP, annotation.m_fill, false, (RectangleF)rClip1, annotation.m_dAngle, BorderType.None, 0, Color.Transparent, Color.Transparent);
      }

      if (annotation.XN != null) {
        this.HY.V(annotation.XN);
      }

      if (annotation.m_textStyle.m_bVisible) {
        this.KRC(annotation, annotation.RO, annotation.TO);
      }

      // GDIRectFEmpty is passed only in the limited case. In the other cases rClip1 is left in
      // place after return.
      if (annotation.m_bLimitInsideGraphMargins) {
        this.HY.NB(GDIRectFEmpty);
      }

      // Cleared again so the next draw measures the text afresh.
      annotation.m_rectTextMeasured = Rectangle.Empty;

    }
    /// <summary>
    /// Lays out the annotation's text as centered lines. Each line either becomes an A.HH item in
    /// annotation.NP (layer grouping) or goes straight to HY.SB. Shadow copies are produced in a
    /// first pass so they come before the main text.
    /// </summary>
    private void KRC(Annotations.AnnotationXY annotation, PointFloat position, PointFloat textOrigin) {
      // The integer casts truncate toward zero: 10.7 becomes 10 and -3.4 becomes -3. Rotation
      // pivots on this point.
      PointFloat origin = new PointFloat((float)(int)position.X, (float)(int)position.Y);

      if (annotation.m_textStyle.m_font.m_fontWinforms == null) {
        // VLD runs only when no font object exists yet, since the font is read right after.
        annotation.m_textStyle.m_font.VLD();
      }

      System.Drawing.Font font = annotation.m_textStyle.m_font.m_fontWinforms;

      PointFloat linePos = new PointFloat(0, 0);
      A.HH textItem;

      RectangleF rTextSize = annotation.m_rectTextMeasured;
      // Null or empty text leaves numLines at 0, so nothing is drawn or queued.
      string[] multi_line_texts = null;
      int numLines = 0;
      
      if (null != annotation.m_strText) {
        if (0 < annotation.m_strText.Length) {
          multi_line_texts = annotation.m_strText.Split('\n');
          numLines = multi_line_texts.Length;
        }
      }

      // Single-line text reuses the cached size when it has positive width and height. Multi-line
      // text is always measured whole.
      if(1 < numLines || rTextSize.Height <= 0 || rTextSize.Width <= 0) {
        if (null != annotation.m_strText) {
          if (0 < annotation.m_strText.Length) {
            rTextSize = (RectangleF)this.HY.WB(annotation.m_strText, font);
          }
        }
      }

      if (rTextSize.Height != annotation.m_rectTextMeasured.Height
      || rTextSize.Width != annotation.m_rectTextMeasured.Width) {
        annotation.m_rectTextMeasured = rTextSize;
      }

      // The offset moves the block's center away from the anchor by textOrigin. With width 120,
      // textOrigin.X 0 gives +60, so the text lies right of position; textOrigin.X 1 gives -60.
      PointFloat textOffset = new PointFloat(
        (float)rTextSize.Width * (0.5f - textOrigin.X),
        (float)rTextSize.Height * (0.5f - textOrigin.Y));

      float centerX = origin.X + MathRoutines.RoundToInt(textOffset.X);
      float centerY = origin.Y + MathRoutines.RoundToInt(textOffset.Y);

      float halfWidth = rTextSize.Width / 2;
      float origoMin_X = centerX - halfWidth;
      float origoMax_X = centerX + halfWidth;

      PointFloat m_P4 = new PointFloat(0.5f, 0.5f);

      float angleInRad = SharpDX.MathUtil.DegreesToRadians((float)annotation.m_dAngle);
      // origoMin_Y starts at the block's top edge and moves down line by line.
      float origoMin_Y = centerY - rTextSize.Height / 2;

      if (0 < numLines) {
        if ((annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.NoShadow)) {
          for (int lineInd = 0; lineInd < numLines; lineInd++) {
            string strLine = multi_line_texts[lineInd];

            RectangleF rLine = (RectangleF)this.HY.WB(strLine, font);

            if (0 == lineInd) {
              // The first line's center sits half its height below the top, and each later line
              // adds a full height. With top 50 and 20 px lines, the centers are 60, 80 and 100.
              origoMin_Y += rLine.Height / 2;
            }

            float xPos;
            // Left alignment puts each line's left edge on the block's left edge. Right alignment
            // matches the right edges; anything else centers the line.
            if (AlignmentHorizontal.Left == annotation.m_textStyle.m_textAlignmentMultiLine) {
              xPos = origoMin_X + rLine.Width / 2;
            } else if (AlignmentHorizontal.Right == annotation.m_textStyle.m_textAlignmentMultiLine) {
              xPos = origoMax_X - rLine.Width / 2;
            } else {
              xPos = centerX;
            }

            linePos = new PointFloat(xPos, origoMin_Y);

            // Rotates the line center about origin only when the angle is not a multiple of 360,
            // so 720 skips the call.
            if (annotation.m_dAngle % 360 != 0) {
              AxisPolar.OFD(origin, ref linePos, angleInRad);
            }

            if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.NoShadow) {
              TextShadow rules = annotation.m_textStyle.m_shadow;
              if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow) {
                // A drop shadow is one copy of the line moved by the shadow offset and drawn in
                // the shadow color.
                PointFloat shadowPos = new PointFloat(
                  linePos.X + rules.m_offset.m_iX,
                  linePos.Y + rules.m_offset.m_iY);
                RectangleF shadowRectText = new RectangleF(rLine.Location, rLine.Size);

                if (annotation.m_bLayerGrouping) {
                  textItem = new A.HH(
                    annotation /* owner */,
                    null,
                    strLine,
                    shadowPos,
                    font,
                    annotation.m_textStyle.m_shadow.m_color,
                    Alignment.Center,
                    Alignment.Center,
                    annotation.m_dAngle,
                    ref shadowRectText);
                  textItem.M = m_P4;
                  annotation.NP.Add(textItem);
                } else {
                  this.HY.SB(strLine,
                  shadowPos,
                  m_P4,
                  font,
                  annotation.m_textStyle.m_shadow.m_color,
                  annotation.m_dAngle,
                  ref shadowRectText);
                }
              } else if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast) {
                // The two arrays are read pairwise as X and Y pixel offsets, giving eight copies
                // of each line in the contrast color.
                int[] numArray1 = new int[] { 1, 1, 1, 0, -1, -1, -1, 0 };
                int[] numArray2 = new int[] { -1, 0, 1, 1, 1, 0, -1, -1 };

                for (int j = 0; j < 8; j++) {
                  RectangleF destRect = new RectangleF(rLine.Location, rLine.Size);
                  PointFloat shadowPos = new PointFloat(
                    linePos.X + numArray1[j],
                    linePos.Y + numArray2[j]);
                  if (annotation.m_bLayerGrouping) {
                    textItem = new A.HH(
                      annotation /* owner */,
                      null,
                      strLine,
                      shadowPos,
                      font,
                      annotation.m_textStyle.m_shadow.m_contrastColor,
                      Alignment.Center,
                      Alignment.Center,
                      annotation.m_dAngle,
                      ref destRect);
                    textItem.M = m_P4;
                    annotation.NP.Add(textItem);
                  } else {
                    this.HY.SB(strLine,
                      shadowPos,
                      m_P4,
                      font,
                      annotation.m_textStyle.m_shadow.m_contrastColor,
                      annotation.m_dAngle,
                      ref destRect);
                  }
                }
              }
            }

            origoMin_Y += rLine.Height;
          }
          // Resets to the block's top so the main pass lays out lines at the same positions as the
          // shadow pass.
          origoMin_Y = centerY - rTextSize.Height / 2;
        }

        // The main pass repeats the same line layout, using the text color.
        for (int lineInd = 0; lineInd < numLines; lineInd++) {
          string strLine = multi_line_texts[lineInd];

          RectangleF rLine = (RectangleF)this.HY.WB(strLine, font);

          if (0 == lineInd) {
            origoMin_Y += rLine.Height / 2;
          }

          float xPos;
          if (AlignmentHorizontal.Left == annotation.m_textStyle.m_textAlignmentMultiLine) {
            xPos = origoMin_X + rLine.Width / 2;
          } else if (AlignmentHorizontal.Right == annotation.m_textStyle.m_textAlignmentMultiLine) {
            xPos = origoMax_X - rLine.Width / 2;
          } else {
            xPos = centerX;
          }

          linePos = new PointFloat(xPos, origoMin_Y);

          if (annotation.m_dAngle % 360 != 0) {
            AxisPolar.OFD(origin, ref linePos, angleInRad);
          }

          if (annotation.m_bLayerGrouping) {
            textItem = new A.HH(
              annotation /* owner */,
              null,
              strLine,
              linePos,
              font,
              annotation.m_textStyle.m_color,
              Alignment.Center,
              Alignment.Center,
              annotation.m_dAngle,
              ref rLine);
            textItem.M = m_P4;
            annotation.NP.Add(textItem);
          } else {
            this.HY.SB(strLine,
             linePos,
             m_P4,
             font,
             annotation.m_textStyle.m_color,
             annotation.m_dAngle,
             ref rLine);
          }

          origoMin_Y += rLine.Height;
        }
      }
    }
    /// <summary>
    /// Places a band title from the rectangle stored in band.VU, draws its background with BSC,
    /// clips it and hands the text items to HY.LB. band.m_title.m_font.m_fontWinforms is
    /// dereferenced without a null check. GC is overwritten while measuring and restored before
    /// drawing.
    /// </summary>
    private void LRC(Band band, System.Drawing.Rectangle graphArea) {
      int textX = 0;
      int textY = 0;

      RectangleF rBand = GDIRectFEmpty;
      rBand = band.VU;

      Alignment left;
      if (band.m_title.m_enumHorizAlign == AlignmentHorizontal.Left) {
        // Left alignment places the anchor just inside the left border with Far alignment. For
        // example, rBand.X 100 and border 2 give RoundToInt(102) + 1 = 103.
        textX = MathRoutines.RoundToInt(rBand.X + band.m_fBorderWidth) + 1;
        left = Alignment.Far;
      } else if (band.m_title.m_enumHorizAlign == AlignmentHorizontal.Center) {
        textX = MathRoutines.RoundToInt(rBand.X + rBand.Width / 2f);
        left = Alignment.Center;
      } else {
        // Right and bottom alignment mirror the left and top cases, stepping inside the far border
        // by one more pixel.
        textX = MathRoutines.RoundToInt(rBand.X + rBand.Width - band.m_fBorderWidth) - 1;
        left = Alignment.Near;
      }

      Alignment top;
      if (band.m_title.m_enumVertAlign == AlignmentVertical.Top) {
        textY = MathRoutines.RoundToInt(rBand.Y + band.m_fBorderWidth) + 1;
        top = Alignment.Far;
      } else if (band.m_title.m_enumVertAlign == AlignmentVertical.Center) {
        textY = MathRoutines.RoundToInt(rBand.Y + rBand.Height / 2f);
        top = Alignment.Center;
      } else {
        textY = MathRoutines.RoundToInt(rBand.Y + rBand.Height - band.m_fBorderWidth) - 1;
        top = Alignment.Near;
      }

      // The title's own offset is added after alignment, so it shifts the title from any of the
      // nine anchor points.
      textX += band.m_title.m_offset.m_iX;
      textY += band.m_title.m_offset.m_iY;
      PointFloat titlePos = new PointFloat(textX, textY);

      if (band.m_title.HB) {
        // With HB set, YRC supplies the position and may rewrite both alignments through the ref
        // arguments.
        titlePos = this.YRC(band.m_title, ref top, ref left);
      }

      // A new font at 90% of the title font's size is built on every call. For example, 10 pt
      // becomes 9 pt.
      System.Drawing.Font titleFont = new Font(
        band.m_title.m_font.m_fontWinforms.FontFamily,
        band.m_title.m_font.m_fontWinforms.Size * 0.9f,
        band.m_title.m_font.m_fontWinforms.Style);

      System.Collections.Generic.List<A.HH> listTexts = new System.Collections.Generic.List<A.HH>();
      // The old GC is kept and restored before HY.LB runs.
      RectangleF prevTextRect = band.m_title.GC;

      band.m_title.GC = (RectangleF)this.HY.WB(band.m_title.m_strTitleText, titleFont);

      A.HH buff;
      buff = new A.HH(
        band.m_title,
        band.m_title,
        band.m_title.m_strTitleText,
        titlePos,
        titleFont,
        band.m_title.m_color,
        left,
        top,
        band.m_title.m_dAngle,
        ref band.m_title.GC);

      buff.J = (RectangleF)this.HY.WB(band.m_title.m_strTitleText, titleFont);
      // Shadow items from VRB are added before the main text item.
      listTexts.AddRange(band.m_title.m_shadow.VRB(buff));
      listTexts.Add(buff);

      // HZC receives buff and HY.WB as its measuring method. The background rectangle is centered
      // on the point it returns.
      PointFloat titleCenter = this.HZC(buff, this.HY.WB);

      RectangleF rGDI = new RectangleF(
        titleCenter.X - band.m_title.GC.Width / 2,
        titleCenter.Y - band.m_title.GC.Height / 2,
        band.m_title.GC.Width,
        band.m_title.GC.Height);

      // The background is drawn before the text, clipped against DFB, with the title's own fill,
      // border and angle.
      this.BSC(rGDI,
        new PointFloat(0.5f, 0.5f),
        band.m_title.m_fill,
        band.m_title.m_bLimitInsideGraphMargins,
        (RectangleF)this.m_viewXY.DFB,
        band.m_title.m_dAngle,
        band.m_title.m_border.m_style,
        band.m_title.m_border.m_fWidth,
        band.m_title.m_border.m_color1,
        band.m_title.m_border.m_color2);

      // The current rectangle is saved and passed back to HY.NB after the text is drawn.
      RectangleF rPrev = this.HY.w();

      // Limited titles of Y-bound bands use CFB. Limited X-bound titles use graphArea's columns at
      // CFB's height. Unlimited X-bound titles use graphArea's columns at full view height, and
      // unlimited Y-bound titles get GDIRectFEmpty.
      if (band.m_title.m_bLimitInsideGraphMargins) {
        System.Drawing.Rectangle graphMargins = this.m_viewXY.CFB;
        if (band.m_enumBinding == AxisBinding.YAxis) {
          this.HY.NB(graphMargins);
        } else {
          this.HY.NB(
            new System.Drawing.Rectangle(
            graphArea.X,
            graphMargins.Y,
            graphArea.Width,
            graphMargins.Height));
        }
      } else if (band.m_enumBinding == AxisBinding.XAxis) {
        this.HY.NB(
          new System.Drawing.Rectangle(
          graphArea.X,
          0,
          graphArea.Width,
          this.RZ));
      } else {
        this.HY.NB(GDIRectFEmpty);
      }

      band.m_title.GC = prevTextRect;
      this.HY.LB(listTexts);
      this.HY.NB(rPrev);
    }

    /// <summary>
    /// Returns at once when the X axis has no major grid or it is hidden. Otherwise NRC runs with
    /// the top margin, CFB's height, the visible X range, fixed flags and two new text lists.
    /// </summary>
    private void MRC(AxisX xAxis, double xMin, double xMax) {

      if (null == xAxis.m_majorGrid || !xAxis.m_majorGrid.m_bVisible) {
        return;
      }

      System.Collections.Generic.List<A.HH> majorTexts = new System.Collections.Generic.List<A.HH>();
      System.Collections.Generic.List<A.HH> minorTexts = new System.Collections.Generic.List<A.HH>();

      this.NRC(
        xAxis,
        m_viewXY.m_iMarginTop,
        m_viewXY.CFB.Height,
        0,
        xMin,
        xMax,
        false,
        false,
        true,
        false,
        ref majorTexts,
        ref minorTexts);
    }

    #endregion
  }
}
