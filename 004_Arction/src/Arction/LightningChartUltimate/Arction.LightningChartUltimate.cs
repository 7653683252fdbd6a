/*
 * Renders per-page graphics for XY chart items inside the chart control. RIC draws one annotation
 * in layers: shadow, arrow, fill with an optional bitmap and mouse-over tint, border, text, then
 * handle brushes shown while highlighted. It delegates text to SIC, which lays out measured text
 * rows around a center and anchor and either queues them in the annotation's VD list or draws them
 * at once. UIC places a band's title from the band's page-specific rectangle and either hands it
 * to the auto label locator or draws it. TIC filters rectangles against m_rd.VF before passing
 * them to JGC, VIC and WIC are ascending and descending comparers on A, and XIC dispatches on the
 * bar orientation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using A;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Titles;
using SharpDX.Direct3D9;
using DXMathUtil = SharpDX.MathUtil;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using Size = System.Drawing.Size;

namespace Arction.LightningChartUltimate
{
  public sealed partial class LightningChartUltimate : UserControl, IChartNode
  {
    #region methods
    /// <summary>
    /// Draws one annotation for one page and returns the bounds argument unchanged. Rendering state
    /// is switched on and off in pairs around each layer (FF true/false, WF/XF with YF), so any
    /// layer added here must restore what it changes before the next layer starts.
    /// </summary>
    private Rectangle RIC(double arg1, double arg2, int pageIndex, int pageCount, Rectangle bounds, AnnotationXY annotation)
    {
      // Owners are set only when either link is missing, so repeated draws reuse the links set on
      // the first call.
      if (annotation.A == null || annotation.B == null)
      {
        annotation.SetSubNodeOwners(m_viewXY);
      }

      if (annotation.m_textStyle != null && annotation.m_textStyle.A == null)
      {
        annotation.m_textStyle.SetSubNodeOwners(annotation);
      }

      // JC holds a per-page flag; when it is set, CRB is called with both arguments and the page
      // index before any cached page values are read below.
      if (annotation.JC[pageIndex])
      {
        annotation.CRB(arg1, arg2, pageIndex);
      }

      // rectangle is passed to m_rd.UF for the shadow, fill, border and main handles, and
      // rectangle2 for the arrow and its end handle, so the two can differ.
      Rectangle rectangle = Rectangle.Empty;
      Rectangle rectangle2 = Rectangle.Empty;
      if (annotation.m_bLimitInsideGraphMargins)
      {
        // Only a sweeping X axis with clipping enabled narrows the graph area to its overlap with
        // bounds; otherwise the whole graph area ZOB is used.
        if (annotation.m_bClipWhenXAxisSweeping && annotation.CB != null && annotation.CB.m_enumScrollMode == XAxisScrollMode.Sweeping)
        {
          rectangle = Rectangle.Intersect(this.m_viewXY.ZOB, bounds);
        }
        else
        {
          rectangle = this.m_viewXY.ZOB;
        }
        rectangle2 = bounds;
      }
      else if (1 < pageCount && annotation.m_locationCoordSystem != 0 && annotation.CB != null)
      {
        Rectangle rectangle4 = new Rectangle(bounds.Location, bounds.Size);
        rectangle4.Y = 0;
        rectangle4.Height = PM;
        // Page 0 extends toward the right margin unless the axis is reversed; later pages extend
        // toward the left margin, with the sides swapped when reversed. For example, page 0 with
        // bounds X=50, Width=300 and a right margin of 40 gives X=50, Width=340; reversed, it
        // gives X=0, Width=340 plus the left margin.
        if (pageIndex == 0)
        {
          if (annotation.CB.m_bReversed)
          {
            rectangle4.X = 0;
            rectangle4.Width += this.m_viewXY.m_iMarginLeft;
          }
          else
          {
            rectangle4.Width += this.m_viewXY.m_iMarginRight;
          }
        }
        else if (annotation.CB.m_bReversed)
        {
          rectangle4.Width += this.m_viewXY.m_iMarginRight;
        }
        else
        {
          rectangle4.X = 0;
          rectangle4.Width += this.m_viewXY.m_iMarginLeft;
        }
        // When sweeping without clipping, only rectangle covers the whole 0,0,QM,PM area;
        // rectangle2 keeps the page-limited rectangle.
        if (!annotation.m_bClipWhenXAxisSweeping && annotation.CB.m_enumScrollMode == XAxisScrollMode.Sweeping)
        {
          rectangle = new Rectangle(0, 0, QM, PM);
        }
        else
        {
          rectangle = rectangle4;
        }
        rectangle2 = rectangle4;
      }
      else
      {
        rectangle2 = new Rectangle(0, 0, QM, PM);
        rectangle = rectangle2;
      }
      U shadowBrush = null;
      U arrowBrush = null;
      U brush = null;
      U brush2 = null;
      U brush3 = null;
      U brush4 = null;
      U brush5 = null;
      U[] array = null;
      U brush6 = null;
      U lastBrush = null;
      PointFloat location;
      SizeFloat boxSize;
      PointFloat point;
      PointFloat point2;
      // Page 0 and every later page read separate cached geometry and brushes from the annotation,
      // so each page uses its own precomputed values.
      if (pageIndex == 0)
      {
        location = annotation.KD;
        boxSize = annotation.MD;
        point = annotation.ZC;
        point2 = annotation.BD;
        shadowBrush = annotation.SB;
        arrowBrush = annotation.GB;
        brush = annotation.IB;
        brush2 = annotation.KB;
        brush3 = annotation.QB;
        brush4 = annotation.MB;
        brush5 = annotation.AC;
        brush6 = annotation.WB;
        array = annotation.UB;
        lastBrush = annotation.YB;
      }
      else
      {
        location = annotation.LD;
        boxSize = annotation.ND;
        point = annotation.AD;
        point2 = annotation.CD;
        shadowBrush = annotation.TB;
        arrowBrush = annotation.HB;
        brush = annotation.JB;
        brush2 = annotation.LB;
        brush3 = annotation.RB;
        brush4 = annotation.NB;
        brush5 = annotation.BC;
        brush6 = annotation.XB;
        array = annotation.VB;
        lastBrush = annotation.ZB;
      }
      // The shadow needs both visibility and a cached brush for this page. Its rectangle is the
      // box centered on location, shifted by the shadow offset, and filled with a solid color
      // through JGC.
      if (annotation.m_shadow.m_bVisible && shadowBrush != null)
      {
        m_rd.UF(rectangle);
        m_rd.FF(true);
        // The stencil buffer is cleared to 0 before the new stencil brush is set with m_rd.WF, so
        // what an earlier layer wrote to the stencil does not affect this one.
        m_rd.SD.Clear(ClearFlags.Stencil, YN, 1, 0);
        m_rd.WF(shadowBrush);
        RectangleF rectangleF = new RectangleF(location.X - boxSize.Width / 2f + (float)annotation.m_shadow.m_offset.m_iX, location.Y - boxSize.Height / 2f + (float)annotation.m_shadow.m_offset.m_iY, boxSize.Width, boxSize.Height);
        Fill fill = new Fill(null);
        fill.m_color = annotation.m_shadow.m_color;
        fill.m_enumGradientFillType = GradientFill.Solid;
        this.JGC(rectangleF, annotation.OD, fill, false, RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
        m_rd.YF();
        m_rd.FF(false);
      }

      if (arrowBrush != null)
      {
        m_rd.UF(rectangle2);
        // Arrow anti-aliasing is turned on only when the arrow line style asks for it, and it is
        // turned off again after all arrow pieces are drawn.
        bool flag = annotation.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None;
        if (flag)
        {
          m_rd.FF(true);
        }
        // When a fill brush exists, its stencil is prepared before the arrow is drawn with
        // m_rd.WF(SP) and m_rd.XF(brush3), and YF afterwards closes that step, so the arrow
        // drawing runs with that stencil in place.
        if (brush3 != null)
        {
          m_rd.SD.Clear(ClearFlags.Stencil, YN, 1, 0);
          m_rd.WF(SP);
          m_rd.XF(brush3);
        }
        // The arrow body is drawn first, then brush and brush2 only if they were cached for this
        // page.
        m_rd.YH(arrowBrush);
        if (brush != null)
        {
          m_rd.YH(brush);
        }
        if (brush2 != null)
        {
          m_rd.YH(brush2);
        }
        if (brush3 != null)
        {
          m_rd.YF();
        }
        if (flag)
        {
          m_rd.FF(false);
        }
      }
      m_rd.UF(rectangle);
      if (brush3 != null)
      {
        bool flag6 = annotation.m_bBorderVisible && annotation.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal;
        if (!flag6)
        {
          m_rd.FF(true);
        }
        m_rd.SD.Clear(ClearFlags.Stencil, YN, 1, 0);
        m_rd.WF(brush3);
        // fill3 is the annotation's own Fill object, not a copy, so the temporary style change
        // below is visible to it until restored at the end of this block.
        Fill fill3 = annotation.m_fill;
        RectFillStyle enumStyle = fill3.m_enumStyle;
        // Bitmap fills switch texture sampling to linear for both minification and magnification.
        if (enumStyle == RectFillStyle.Bitmap)
        {
          m_rd.SD.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
          m_rd.SD.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
        }
        // The fill rectangle is centered on location. For example, location (200,100) with a box
        // of 80x30 gives X=160, Y=85, Width=80, Height=30.
        RectangleF dstRc = new RectangleF(location.X - boxSize.Width / 2f, location.Y - boxSize.Height / 2f, boxSize.Width, boxSize.Height);
        // A centered bitmap is not given to JGC as a bitmap: the style is set to ColorOnly so JGC
        // gets only the color, and the image is then drawn on its own into the page-specific TD or
        // UD rectangle.
        bool flag2 = enumStyle == RectFillStyle.Bitmap && fill3.m_bitmapFill != null && fill3.m_bitmapFill.m_enumLayout == BitmapFillLayout.Center;
        if (flag2)
        {
          fill3.m_enumStyle = RectFillStyle.ColorOnly;
        }

        this.JGC(dstRc, annotation.OD, fill3, false, RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
        if (flag2)
        {
          RectangleF rect;
          if (pageIndex == 0)
          {
            rect = annotation.TD;
          }
          else
          {
            rect = annotation.UD;
          }
          Rectangle dstRect = new Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height);
          if (fill3.m_bitmapFill.YJ == null || fill3.m_bitmapFill.YJ.I)
          {
            fill3.m_bitmapFill.YJ = m_rd.LG(fill3.m_bitmapFill.m_image, fill3.m_bitmapFill.m_btImageAlpha, false);
          }

          m_rd.XG(dstRect, rect, fill3.m_bitmapFill.YJ, fill3.m_bitmapFill.m_enumLayout, fill3.m_bitmapFill.VJ, fill3.m_bitmapFill.WJ, fill3.m_bitmapFill.m_imageTintColor, annotation.m_dAngle, 0f);
        }
        // Restores the caller's fill style after the temporary ColorOnly switch, even when the
        // switch did not happen.
        fill3.m_enumStyle = enumStyle;
        // The mouse-over tint covers the fill only when C is nonzero and H is false; when H is
        // true the handle brushes below are highlighted instead.
        if (annotation.C != 0 && !annotation.H)
        {
          if (annotation.m_mouseHighlight == MouseOverHighlight.Blink || annotation.m_mouseHighlight == MouseOverHighlight.Simple)
          {
            Color c = DefaultColors.SimpleHighlightGradient;
            if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
            {
              c = ZL;
              this.OM++;
            }
            else if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
            {
              c = DefaultColors.SimpleHighlightGradient;
            }
            Fill fill4 = new Fill(null);
            // FromArgb(100, c) keeps c's RGB and sets alpha to 100 of 255, so the fill stays
            // visible under the tint. Blink uses ZL and bumps OM; Simple uses the default
            // highlight color.
            fill4.m_color = Color.FromArgb(100, c);
            fill4.m_enumStyle = RectFillStyle.ColorOnly;
            fill4.m_enumGradientFillType = GradientFill.Solid;
            this.JGC(dstRc, annotation.OD, fill4, false, RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
          }
        }
        m_rd.YF();
      }

      if (brush4 != null)
      {
        bool flag3 = annotation.m_lineStyleBorder.m_enumAntiAliasing != LineAntialias.None;
        if (flag3)
        {
          m_rd.FF(true);
        }
        // The border is drawn by DBC with this page's border brush, wrapped in anti-aliasing only
        // when the border line style enables it.
        this.DBC(pageIndex, annotation, brush4);
        if (flag3)
        {
          m_rd.FF(false);
        }
      }

      // Text is drawn after the fill and border, so it appears on top of them when drawing follows
      // call order.
      if (annotation.m_textStyle.m_bVisible)
      {
        this.SIC(annotation, point, point2);
      }
      // Handle brushes are drawn only while H is true. The arrow's end handle uses rectangle2 and
      // the rest use rectangle, matching the earlier split between arrow and box.
      if (annotation.H)
      {
        m_rd.FF(true);
        m_rd.UF(rectangle2);
        if (brush5 != null)
        {
          U brush7 = null;
          // A handle is tinted when either the border segment KC or the point segment OC names its
          // segment; TH.V builds the tinted brush, and the plain brush is used when no tint
          // applies.
          if (annotation.KC == AnnotationBase.BorderHighlightSegment.H || annotation.OC == AnnotationBase.HighlightPointSegment.H)
          {
            if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
            {
              brush7 = TH.V(brush5, DefaultColors.SimpleHighlightGradient, 50.0);
            }
            else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
            {
              brush7 = TH.V(brush5, ZL, 50.0);
              this.OM++;
            }
          }
          if (brush7 != null)
          {
            m_rd.YH(brush7);
          }
          else
          {
            m_rd.YH(brush5);
          }
        }
        m_rd.UF(rectangle);
        if (brush6 != null)
        {
          U brush8 = null;
          if (annotation.KC == AnnotationBase.BorderHighlightSegment.G || annotation.OC == AnnotationBase.HighlightPointSegment.G)
          {
            if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
            {
              brush8 = TH.V(brush6, DefaultColors.SimpleHighlightGradient, 50.0);
            }
            else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
            {
              brush8 = TH.V(brush6, ZL, 50.0);
              this.OM++;
            }
          }
          if (brush8 != null)
          {
            m_rd.YH(brush8);
          }
          else
          {
            m_rd.YH(brush6);
          }
        }
        // Each brush in the array is a separate point handle. Border segment F tints all of them,
        // while point segment F tints only the one whose index equals MC; for example, MC=2 tints
        // only the third brush.
        if (array != null)
        {
          int num = 0;
          foreach (U brush9 in array)
          {
            U brush10 = null;
            if (annotation.KC == AnnotationBase.BorderHighlightSegment.F || (annotation.MC == num && annotation.OC == AnnotationBase.HighlightPointSegment.F))
            {
              if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
              {
                brush10 = TH.V(brush9, DefaultColors.SimpleHighlightGradient, 50.0);
              }
              else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
              {
                brush10 = TH.V(brush9, ZL, 50.0);
                this.OM++;
              }
            }
            if (brush10 != null)
            {
              m_rd.YH(brush10);
            }
            else
            {
              m_rd.YH(brush9);
            }
            num++;
          }
        }
        if (lastBrush != null)
        {
          U brush11 = null;
          if (annotation.KC == AnnotationBase.BorderHighlightSegment.C || annotation.OC == AnnotationBase.HighlightPointSegment.C)
          {
            if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
            {
              brush11 = TH.V(lastBrush, DefaultColors.SimpleHighlightGradient, 50.0);
            }
            else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
            {
              brush11 = TH.V(lastBrush, ZL, 50.0);
              this.OM++;
            }
          }
          if (brush11 != null)
          {
            m_rd.YH(brush11);
          }
          else
          {
            m_rd.YH(lastBrush);
          }
        }
        m_rd.FF(false);
      }

      // Limited annotations end by passing Rectangle.Empty to m_rd.UF, so the graph-area rectangle
      // set above is not left in place for later drawing.
      if (annotation.m_bLimitInsideGraphMargins)
      {
        m_rd.UF(Rectangle.Empty);
      }
      return bounds;
    }

    /// <summary>
    /// Lays out and emits the annotation's measured text rows. All shadow copies for all rows are
    /// emitted before any main text, so in the VD queue or the direct draw order the shadows come
    /// first.
    /// </summary>
    private void SIC(AnnotationBase annotation, PointFloat location, PointFloat anchor)
    {
      System.Drawing.Font font = annotation.m_textStyle.m_font;
      // The location is truncated to whole pixels and used as the center for AxisPolar.IWB, so
      // rows are placed and turned around the same integer point.
      PointFloat origin = new PointFloat((int)location.X, (int)location.Y);
      PointFloat rowPosition;
      GH textItem;
      AnnotationBase item = annotation;
      if (item == null)
      {
        throw new ArgumentException(TI.B(24223));
      }

      // TSB is called before m_rectTextMeasured and the row arrays are read, because the layout
      // below depends on them.
      item.TSB();
      RectangleF textRect = annotation.m_rectTextMeasured;
      // The offset moves the text center away from location according to the anchor. For example,
      // text of 80x20 with anchor (0,0) gives offset (40,10), so location becomes the top-left
      // corner; anchor (0.5,0.5) gives no offset.
      PointFloat offset = new PointFloat((float)textRect.Width * (0.5f - anchor.X), (float)textRect.Height * (0.5f - anchor.Y));
      float num = origin.X + MathRoutines.RoundToInt(offset.X);
      float num2 = origin.Y + MathRoutines.RoundToInt(offset.Y);
      // num4 and num5 are the left and right edges of the whole text block, used for left and
      // right multi-line alignment.
      float num3 = textRect.Width / 2f;
      float num4 = num - num3;
      float num5 = num + num3;
      PointFloat point2 = new PointFloat(0.5f, 0.5f);
      float angleRadians = DXMathUtil.DegreesToRadians((float)annotation.m_dAngle);
      RectangleF rect = default(RectangleF);

      // num6 starts at the top edge of the block and moves down one row height per row. For
      // example, center Y 100, text height 40 and row height 20 give row centers at 90 and 110.
      float num6 = num2 - textRect.Height / 2f;
      // With zero rows nothing is emitted, not even shadows.
      if (0 < item.m_iRowCount)
      {
        rect.Height = item.m_fRowHeight;
        if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.None)
        {
          for (int row = 0; row < item.m_iRowCount; row++)
          {
            string text = item.m_sRowStrings[row];
            rect.Width = item.m_fRowWidths[row];
            if (row == 0)
            {
              num6 += rect.Height / 2f;
            }
            // Empty rows are skipped but still take up vertical space. Y is reset before the main
            // pass.
            if (string.IsNullOrEmpty(text))
            {
              num6 += rect.Height;
            }
            else
            {
              float x;
              if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
              {
                x = num4 + rect.Width / 2f;
              }
              else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
              {
                x = num5 - rect.Width / 2f;
              }
              else
              {
                x = num;
              }
              rowPosition = new PointFloat(x, num6);
              num6 += rect.Height;
              // Angles that are whole multiples of 360 skip AxisPolar.IWB, so unrotated rows keep
              // the unchanged position.
              if (annotation.m_dAngle % 360.0 != 0.0)
              {
                AxisPolar.IWB(origin, ref rowPosition, angleRadians);
              }

              if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.None)
              {
                TextShadow shadow = annotation.m_textStyle.m_shadow;
                if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                {
                  PointFloat point3 = new PointFloat(rowPosition.X + (float)shadow.m_offset.m_iX, rowPosition.Y + (float)shadow.m_offset.m_iY);
                  RectangleF dstRc = new RectangleF(rect.Location, rect.Size);
                  if (annotation.m_bLayerGrouping)
                  {
                    textItem = new GH(annotation, null, text, point3, font, annotation.m_textStyle.m_shadow.m_color, Alignment.Center, Alignment.Center, annotation.m_dAngle, ref dstRc);
                    textItem.M = point2;
                    annotation.VD.Add(textItem);
                  }
                  else
                  {
                    m_rd.NI(text, point3, point2, font, annotation.m_textStyle.m_shadow.m_color, annotation.m_dAngle, ref dstRc);
                  }
                }
                else if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                {
                  // The two arrays give X and Y offsets for the eight neighbouring pixels around
                  // the row position: (1,-1), (1,0), (1,1), (0,1), (-1,1), (-1,0), (-1,-1),
                  // (0,-1). Each neighbour gets one copy of the text in the contrast color.
                  int[] array = new int[]
                  {
                    1,
                    1,
                    1,
                    0,
                    -1,
                    -1,
                    -1,
                    0
                  };
                  int[] array2 = new int[]
                  {
                    -1,
                    0,
                    1,
                    1,
                    1,
                    0,
                    -1,
                    -1
                  };
                  for (int i = 0; i < 8; i++)
                  {
                    RectangleF dstRc2 = new RectangleF(rect.Location, rect.Size);
                    PointFloat point4 = new PointFloat(rowPosition.X + (float)array[i], rowPosition.Y + (float)array2[i]);
                    if (annotation.m_bLayerGrouping)
                    {
                      // Grouped outline copies are queued, and direct drawing draws them at once,
                      // both in the contrast color.
                      textItem = new GH(annotation, null, text, point4, font, annotation.m_textStyle.m_shadow.m_contrastColor, Alignment.Center, Alignment.Center, annotation.m_dAngle, ref dstRc2);
                      textItem.M = point2;
                      annotation.VD.Add(textItem);
                    }
                    else
                    {
                      m_rd.NI(text, point4, point2, font, annotation.m_textStyle.m_shadow.m_contrastColor, annotation.m_dAngle, ref dstRc2);
                    }
                  }
                }
              }
            }
          }
          // Resets Y to the top of the block so the main pass places rows at the same positions as
          // the shadow pass.
          num6 = num2 - textRect.Height / 2f;
        }
        // The main pass advances Y for every row before testing for empty text, so empty rows keep
        // their vertical space without emitting anything.
        for (int j = 0; j < item.m_iRowCount; j++)
        {
          string text2 = item.m_sRowStrings[j];
          rect.Width = item.m_fRowWidths[j];
          if (j == 0)
          {
            num6 += rect.Height / 2f;
          }

          float x2;
          if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
          {
            x2 = num4 + rect.Width / 2f;
          }
          else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
          {
            x2 = num5 - rect.Width / 2f;
          }
          else
          {
            x2 = num;
          }
          rowPosition = new PointFloat(x2, num6);
          num6 += rect.Height;
          if (!string.IsNullOrEmpty(text2))
          {
            if (annotation.m_dAngle % 360.0 != 0.0)
            {
              AxisPolar.IWB(origin, ref rowPosition, angleRadians);
            }

            if (annotation.m_bLayerGrouping)
            {
              textItem = new GH(annotation, null, text2, rowPosition, font, annotation.m_textStyle.m_color, Alignment.Center, Alignment.Center, annotation.m_dAngle, ref rect);
              textItem.M = point2;
              annotation.VD.Add(textItem);
            }
            else
            {
              m_rd.NI(text2, rowPosition, point2, font, annotation.m_textStyle.m_color, annotation.m_dAngle, ref rect);
            }
          }
        }
      }
      return;
    }

    /// <summary>
    /// Passes each rectangle with its fill at the same index to JGC; fills must hold at least as
    /// many entries as rects. The rectangle from m_rd.VF is read once and used both for the test
    /// and as a JGC argument.
    /// </summary>
    private void TIC(List<RectangleF> rects, List<Fill> fills, double angle, float borderWidth, System.Drawing.Color borderColor, bool flag)
    {
      int count = rects.Count;
      RectangleF rectangleF = m_rd.VF();
      float left = rectangleF.Left;
      float top = rectangleF.Top;
      float right = rectangleF.Right;
      float bottom = rectangleF.Bottom;
      for (int i = 0; i < count; i++)
      {
        RectangleF rectangleF2 = rects[i];
        // A rectangle is skipped only when it lies wholly outside the VF rectangle and the angle
        // is zero. With any nonzero angle every rectangle is passed on, since the axis-aligned
        // test does not apply to rotated shapes.
        if (!(rectangleF2.Right < left || right < rectangleF2.Left || rectangleF2.Bottom < top
          || bottom < rectangleF2.Top) || angle != 0.0)
        {
          Fill fill = fills[i];
          PointFloat pointFloat = new PointFloat(0.5f, 0.5f);
          JGC(rectangleF2, pointFloat, fill, !flag, rectangleF, angle, BorderType.Inner, borderWidth, borderColor, borderColor, flag);
        }
      }
    }

    /// <summary>
    /// Places and draws a band's title for one page. The title ends up either with the auto label
    /// locator or drawn through m_rd.SI, never both.
    /// </summary>
    private void UIC(Band band, int pageIndex, Rectangle pageRect)
    {
      SeriesTitle seriesTitle = band.m_title;
      bool automaticPosition = seriesTitle.m_bAutoPlacement &&
        m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;
      int x = 0;
      int y = 0;
      Alignment horAlign;
      Alignment vertAlign;
      PointFloat point;
      RectangleF rectangleF = RectangleF.Empty;
      AxisY axisY = band.DB;
      float num = 0f;
      float height = -1f;
      // Stack-segment limiting takes the vertical range from the band's Y axis, falling back to
      // the axis at m_iAssignYAxisIndex when that index is in range. Without an axis it uses the
      // space between the top and bottom margins. For example, PM 500 with margins 30 and 40 gives
      // top 30 and height 430.
      if (band.m_bLimitYToStackSegment)
      {
        if (axisY == null && 0 <= band.m_iAssignYAxisIndex && band.m_iAssignYAxisIndex < m_viewXY.m_listYAxes.Count)
        {
          axisY = m_viewXY.m_listYAxes[band.m_iAssignYAxisIndex];
        }
        if (axisY != null)
        {
          axisY.GetGraphSegmentTopAndHeight(out num, out height);
        }
        else
        {
          num = (float)m_viewXY.m_iMarginTop;
          height = PM - num - m_viewXY.m_iMarginBottom;
        }
      }
      // X-bound bands keep a separate rectangle for page 0 and for later pages; Y-bound bands use
      // SEB on every page.
      if (band.m_enumBinding == AxisBinding.XAxis)
      {
        if (pageIndex == 0)
        {
          rectangleF = band.QEB;
        }
        else
        {
          rectangleF = band.REB;
        }
      }
      else
      {
        rectangleF = band.SEB;
      }
      // Left and right placements sit inside the band border plus one pixel. For example, X=100,
      // Width=50 and border 2 give x=103 for Left, 125 for Center and 147 for Right.
      if (seriesTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
      {
        x = MathRoutines.RoundToInt(rectangleF.X + band.m_fBorderWidth) + 1;
        horAlign = Alignment.Far;
      }
      else if (seriesTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
      {
        x = MathRoutines.RoundToInt(rectangleF.X + rectangleF.Width / 2f);
        horAlign = Alignment.Center;
      }
      else
      {
        x = MathRoutines.RoundToInt(rectangleF.X + rectangleF.Width - band.m_fBorderWidth) - 1;
        horAlign = Alignment.Near;
      }
      // With stack-segment limiting, Y comes from the segment top and height instead of the band
      // rectangle, and the border inset is not applied.
      if (seriesTitle.m_enumVertAlign == AlignmentVertical.Top)
      {
        vertAlign = Alignment.Far;
        if (band.m_bLimitYToStackSegment)
        {
          y = (int)num;
        }
        else
        {
          y = MathRoutines.RoundToInt(rectangleF.Y + band.m_fBorderWidth) + 1;
        }
      }
      else if (seriesTitle.m_enumVertAlign == AlignmentVertical.Center)
      {
        vertAlign = Alignment.Center;
        if (band.m_bLimitYToStackSegment)
        {
          y = (int)(num + height / 2f);
        }
        else
        {
          y = MathRoutines.RoundToInt(rectangleF.Y + rectangleF.Height / 2f);
        }
      }
      else
      {
        vertAlign = Alignment.Near;
        if (band.m_bLimitYToStackSegment)
        {
          y = (int)(num + height);
        }
        else
        {
          y = MathRoutines.RoundToInt(rectangleF.Y + rectangleF.Height - band.m_fBorderWidth) - 1;
        }
      }
      x += seriesTitle.m_offset.m_iX;
      y += seriesTitle.m_offset.m_iY;
      point = new PointFloat((float)x, (float)y);
      // When BB is set, FHC replaces the computed point and may change both alignments by ref, so
      // the offsets added above are used only when FHC uses them.
      if (seriesTitle.BB)
      {
        point = FHC(seriesTitle, ref vertAlign, ref horAlign);
      }

      var list = new List<GH>();
      System.Drawing.Font font = seriesTitle.m_font;
      // The text size is measured once and cached in XT; it is measured again only after XT is set
      // back to RectangleF.Empty.
      if (seriesTitle.XT == RectangleF.Empty)
      {
        seriesTitle.XT = (RectangleF)m_rd.HI(seriesTitle.m_strTitleText, font);
      }

      GH textItem = new GH(band, seriesTitle, seriesTitle.m_strTitleText, point,
        font, seriesTitle.m_color, horAlign, vertAlign, seriesTitle.m_dAngle, ref seriesTitle.XT);
      // Only the title currently held in YKB.Item gets an extra F value from NGC, and only when
      // its mouse highlight is not None.
      if (seriesTitle == m_viewXY.YKB.Item && seriesTitle.m_mouseHighlight != MouseOverHighlight.None)
      {
        textItem.F = NGC(seriesTitle);
      }

      PointFloat titlePosition = KCC(textItem, new ZE(m_rd.HI));
      // The drawn rectangle is centered on the position from KCC and stored in m_rectDraw, with
      // every value truncated to int.
      var rectangleF2 = new RectangleF(titlePosition.X - seriesTitle.XT.Width / 2f, titlePosition.Y - seriesTitle.XT.Height / 2f,
        seriesTitle.XT.Width, seriesTitle.XT.Height);
      seriesTitle.m_rectDraw = new Rectangle(new Point((int)rectangleF2.Location.X, (int)rectangleF2.Location.Y),
        new Size((int)rectangleF2.Size.Width, (int)rectangleF2.Size.Height));
      // Auto-placed titles are handed to the locator and the method returns without drawing, so
      // the fill, shadow and text below are skipped for them.
      if (automaticPosition && !seriesTitle.BB)
      {
        m_viewXY.m_autoLabelLocator.UED(new SH(textItem));
        return;
      }

      m_viewXY.m_autoLabelLocator.AGD(seriesTitle);
      // Shadow items from JYC are added before the title item so they come first in the list
      // passed to m_rd.SI.
      list.AddRange(seriesTitle.m_shadow.JYC(textItem));
      list.Add(textItem);
      JGC(rectangleF2, new PointFloat(0.5f, 0.5f), seriesTitle.m_fill, seriesTitle.m_bLimitInsideGraphMargins,
        m_viewXY.ZOB, seriesTitle.m_dAngle, seriesTitle.m_border.m_style, seriesTitle.m_border.m_fWidth,
        seriesTitle.m_border.m_color1, seriesTitle.m_border.m_color2, false);
      // The value read from m_rd.VF here is passed back to m_rd.UF after drawing, so the rectangle
      // chosen below lasts only for this title.
      RectangleF rectangleF3 = m_rd.VF();
      Rectangle rectangle;
      // Limited titles use YOB: Y-bound bands take it whole, X-bound bands take its vertical span
      // across the page width. Unlimited X-bound titles span the full height PM within the page,
      // and unlimited Y-bound titles use Rectangle.Empty.
      if (seriesTitle.m_bLimitInsideGraphMargins)
      {
        rectangle = m_viewXY.YOB;
        if (band.m_enumBinding == AxisBinding.YAxis)
        {
          m_rd.UF(rectangle);
        }
        else
        {
          m_rd.UF(new Rectangle(pageRect.X, rectangle.Y, pageRect.Width, rectangle.Height));
        }
      }
      else if (band.m_enumBinding == AxisBinding.XAxis)
      {
        m_rd.UF(new Rectangle(pageRect.X, 0, pageRect.Width, PM));
      }
      else
      {
        m_rd.UF(Rectangle.Empty);
      }
      m_rd.SI(list);
      // The drawn items are also appended to m_viewXY.NOB after drawing.
      m_viewXY.NOB.AddRange(list);
      m_rd.UF(rectangleF3);
    }

    /// <summary>
    /// Comparer that orders JH items by ascending A, returning -1, 0 or 1 as List.Sort expects.
    /// </summary>
    private static int VIC(JH first, JH second)
    {
      if (first.A < second.A)
      {
        return -1;
      }
      if (first.A == second.A)
      {
        return 0;
      }
      return 1;
    }

    /// <summary>
    /// Same comparison as VIC with the result reversed, giving descending order by A.
    /// </summary>
    private static int WIC(JH first, JH second)
    {
      if (first.A > second.A)
      {
        return -1;
      }
      if (first.A == second.A)
      {
        return 0;
      }
      return 1;
    }

    /// <summary>
    /// Chooses bar drawing by orientation: CJC for horizontal bars, YIC for vertical. Any other
    /// orientation value draws nothing.
    /// </summary>
    private void XIC(AxisX axisX, Rectangle rect)
    {
      if (this.m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Horizontal)
      {
       CJC(axisX, rect);
        return;
      }
      if (this.m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Vertical)
      {
        YIC(axisX, rect);
        return;
      }
    }
    #endregion
  }
}
