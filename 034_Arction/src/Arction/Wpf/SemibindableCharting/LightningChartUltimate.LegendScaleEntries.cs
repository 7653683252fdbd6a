/*
 * Draws the value scale that a legend box shows for a paletted 3D or intensity series, plus the
 * checkboxes and text entries of legend items. JYC lays out one colored block per palette step
 * along a horizontal bar, with optional separators between blocks, and adds value labels to shared
 * lists that later draw passes consume. KYC and MYC overlay a wireframe or dot pattern onto a
 * block by picking a builder (QYC or PYC) from the series type and wireframe setting. The builders
 * return lists of line draw data that are combined, drawn and disposed in one step. Most drawing
 * goes through HKD, which may shrink a rectangle; the clip rectangle of m_rd is saved and restored
 * around each clipped draw.
 */
using A;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.SemibindableCharting.Series3D;
using Arction.Wpf.SemibindableCharting.SeriesPolar;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;

namespace Arction.Wpf.SemibindableCharting
{
  /// <summary>Chart control.</summary>
  public sealed partial class LightningChartUltimate : ContentControl, System.Windows.IWeakEventListener, IChartNode, global::A.A, IDisposable
  {
    /// <summary>
    /// Draws the palette scale for one series at position plus the offsets: a colored block per
    /// step of palette.LTB, separators whose width follows the series' contour setting, a border,
    /// and value labels placed below the bar. Labels are added to labels and textItems in pairs,
    /// and the same index in the two lists refers to the same label, which the overlap removal at
    /// the end relies on. Returns early with nothing drawn when the palette has no steps or the
    /// separators leave no room for the blocks.
    /// </summary>
    private void JYC(
      int offsetX,
      int offsetY,
      int labelOffsetY,
      object series,
      double contourLineWidth,
      Color baseColor,
      SurfaceFillStyle fillStyle,
      ValueRangePalette palette,
      global::Arction.Wpf.SemibindableCharting.Views.LegendBoxBase legendBox,
      PointInt position,
      List<JH> labels,
      List<BatchTextDrawItem> textItems)
    {
      // runningX tracks the left edge of the current block relative to position, without offsetX;
      // scaleX and scaleY are the absolute top-left corner of the first block.
      global::Arction.Wpf.SemibindableCharting.Views.LegendBoxSurfaces legendBoxSurfaces = this.GYC(legendBox);
      float separatorWidth = (float) contourLineWidth;
      float scaleBorderWidth = (float) legendBoxSurfaces.m_iScaleBorderWidth;
      float scaleSizeDim1 = (float) legendBoxSurfaces.m_iScaleSizeDim1;
      float scaleSizeDim2 = (float) legendBoxSurfaces.m_iScaleSizeDim2;
      float runningX = (float) position.X + scaleBorderWidth;
      float baseY = (float) position.Y + scaleBorderWidth;
      Color colorSeriesValue = legendBox.m_colorSeriesValue;
      Font font = legendBox.m_fontValueText.m_fontWinforms;
      // When the font's m_fontWinforms is null, LSE is called and the field is read again, so text
      // drawing below has a font to use.
      if (font == null)
      {
        legendBox.m_fontValueText.LSE();
        font = legendBox.m_fontValueText.m_fontWinforms;
      }
      Size sizeGrid = legendBoxSurfaces.m_sizeGrid;
      float scaleX = (float) offsetX + runningX;
      float scaleY = (float) offsetY + baseY;
      // Each known series type keeps the requested separator width only when its contour line
      // setting is non-zero; a zero setting gives zero width, so no separator rectangles are drawn
      // anywhere below.
      if (series is WaterfallSeries3D)
        separatorWidth = (float) ((int) (series as WaterfallSeries3D).m_contourLineStyle == 0 ? 0.0 : contourLineWidth);
      else if (series is SurfaceGridSeries3D)
        separatorWidth = (float) ((int) (series as SurfaceGridSeries3D).m_contourLineType == 0 ? 0.0 : contourLineWidth);
      else if (series is SurfaceMeshSeries3D)
        separatorWidth = (float) ((int) (series as SurfaceMeshSeries3D).m_contourLineType == 0 ? 0.0 : contourLineWidth);
      else if (series is IntensitySeriesBase)
        separatorWidth = (float) ((int) (series as IntensitySeriesBase).m_contourLineType == 0 ? 0.0 : contourLineWidth);
      // Rounds half up to whole pixels, for example 1.4 gives 1 and 1.6 gives 2, so blocks and
      // separators start on integer coordinates.
      separatorWidth = (float) (int) (separatorWidth + 0.5f);
      int stepCount = palette.m_listSteps != null ? palette.m_listSteps.Count : 0;
      // When KTB or LTB is null or its count no longer matches m_listSteps, palette.IBE() is
      // called before LTB is read; every block and label below comes from LTB, not from
      // m_listSteps.
      if (palette.KTB == null || palette.KTB.Count != stepCount || palette.LTB == null || palette.LTB.Count != stepCount)
        palette.IBE();
      List<PaletteStep> steps = palette.LTB;
      int count = steps.Count;
      if (count < 1)
        return;
      double valueRange = 1.0;
      double fillLength = (double) legendBoxSurfaces.m_iScaleSizeDim1;
      double stepRange = 1.0;
      // valueRange spans from the palette minimum to the top of the last step, and each step
      // reserves one separator's width out of the bar length. For example, 5 steps with a 2 pixel
      // separator take 10 pixels from a 200 pixel scale, leaving 190 for the color blocks.
      if (palette.m_listSteps != null && palette.m_listSteps.Count > 0)
      {
        valueRange = steps[count - 1].m_dMaxValue - palette.m_dMinValue;
        fillLength -= (double) count * (double) separatorWidth;
        stepRange = Math.Abs(steps[0].m_dMaxValue - palette.m_dMinValue);
      }
      string text = "";
      Rectangle textRect = Rectangle.Empty;
      if (fillLength <= 0.0)
        return;
      // Block widths are proportional to each step's share of valueRange and truncated to whole
      // pixels; the dropped fraction is kept in remainder and carried into later steps.
      double remainder = fillLength * stepRange / valueRange;
      float stepWidth = (float) (int) remainder;
      remainder -= (double) stepWidth;
      RectangleF rect = new RectangleF(scaleX, scaleY, stepWidth, scaleSizeDim2);
      Fill fill = this.KDD(fillStyle, palette, steps, baseColor, 0, true, false);
      float gridWidth = (float) sizeGrid.Width;
      float gridHeight = (float) sizeGrid.Height;
      RectangleF clippedRect = rect;
      // HKD may shrink clippedRect and returns false when nothing of it is to be drawn; the fill
      // is then skipped but runningX still advances, so the later blocks stay in place.
      if (this.HKD(legendBox, ref clippedRect, false))
      {
        this.IYC(fillStyle, rect, fill, clippedRect);
        // The wireframe overlay from KYC is drawn under a clip rect of the visible block part, and
        // the previous clip rect is restored right afterwards.
        RectangleF clipRect = this.m_rd.GetClipRect();
        this.m_rd.SetClipRect(clippedRect);
        this.KYC(series, scaleX, scaleY, gridWidth, gridHeight, stepWidth, scaleSizeDim2, steps, 0);
        this.m_rd.SetClipRect(clipRect);
      }
      // The separator reuses the step's fill object recolored to a solid color from XYC; this is
      // safe because the fill is disposed and created again for the next step.
      if (separatorWidth > 0f)
      {
        rect = new RectangleF((float) (int) (scaleX + stepWidth), (float) (int) scaleY, separatorWidth, scaleSizeDim2);
        fill.m_color = this.XYC(series, steps, 0);
        fill.m_enumGradientFillType = GradientFill.Solid;
        fill.m_enumStyle = RectFillStyle.ColorOnly;
        RectangleF separatorRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        if (this.HKD(legendBox, ref separatorRect, false))
          this.HHD(rect, fill, true, separatorRect);
      }
      // Labels sit below the bar by twice the scale border width.
      int labelGap = legendBoxSurfaces.m_iScaleBorderWidth * 2;
      // Index -1 asks TK.ZB for the label at the start of the bar; it is centered horizontally on
      // the bar's left edge and added only when m_bShowMinValueLegendLabel is set.
      text = global::A.TK.ZB(series, palette, -1);
      float labelX = 0.0f;
      float labelY = 0.0f;
      if (!string.IsNullOrEmpty(text))
      {
        textRect = this.TV(text, font);
        labelX = offsetX + runningX - textRect.Width / 2;
        labelY = offsetY + position.Y + labelOffsetY + scaleSizeDim2 + labelGap;
        textRect.Location = new Point((int) labelX, (int) labelY);
        if (palette.m_bShowMinValueLegendLabel)
        {
          labels.Add(new JH(text, (RectangleF) textRect, false));
          textItems.Add(new BatchTextDrawItem((object) legendBoxSurfaces, (object) null, text, new PointFloat(labelX, labelY), font, colorSeriesValue, Alignment.Near, Alignment.Near, 0.0, ref labels[labels.Count - 1].C));
        }
      }
      runningX += stepWidth + separatorWidth;
      // Each later step's width comes from the gap between its top value and the previous one.
      // Carrying remainder keeps the total in whole pixels: 100 pixels over three equal steps
      // gives exact widths of 33.33, so the blocks get 33, 33 and then 34, once the carried
      // fractions reach 1.0.
      for (int index = 1; index < count; ++index)
      {
        stepRange = steps[index].m_dMaxValue - steps[index - 1].m_dMaxValue;
        double exactWidth = stepRange * fillLength / valueRange;
        stepWidth = (float) (int) exactWidth;
        exactWidth -= (double) stepWidth;
        remainder += exactWidth;
        if (1.0 <= remainder)
        {
          ++stepWidth;
          remainder -= 1.0;
        }
        // From here on rect includes offsetX, since runningX does not.
        rect = new RectangleF(offsetX + runningX, offsetY + baseY, stepWidth, scaleSizeDim2);
        // The fill of the previous step is disposed before a new one is built for this index, so
        // only one fill is held at a time.
        if (fill != null)
          fill.Dispose();
        fill = this.KDD(fillStyle, palette, steps, baseColor, index, true, false);
        clippedRect = rect;
        if (this.HKD(legendBox, ref clippedRect, false))
        {
          this.IYC(fillStyle, rect, fill, clippedRect);
          RectangleF clipRect = this.m_rd.GetClipRect();
          this.m_rd.SetClipRect(clippedRect);
          this.KYC(series, offsetX + runningX, offsetY + baseY, gridWidth, gridHeight, stepWidth, scaleSizeDim2, steps, index);
          this.m_rd.SetClipRect(clipRect);
        }
        // The label for index - 1 marks the boundary between step index - 1 and step index and is
        // centered on the left edge of the current block.
        text = global::A.TK.ZB(series, palette, index - 1);
        textRect = this.TV(text, font);
        labelX = offsetX + runningX - textRect.Width / 2;
        labelY = offsetY + position.Y + labelOffsetY + scaleSizeDim2 + labelGap;
        textRect.Location = new Point((int) labelX, (int) labelY);
        // For inner boundaries, a label is added only when it overlaps none of the labels already
        // in the list (LYC) and the lower step's m_bShowLegendLabel is set.
        if (index < count - 1 && !this.LYC(labels, textRect))
        {
          if (steps[index - 1].m_bShowLegendLabel)
          {
            labels.Add(new JH(text, (RectangleF) textRect, false));
            textItems.Add(new BatchTextDrawItem((object) legendBoxSurfaces, (object) null, text, new PointFloat(labelX, labelY), font, colorSeriesValue, Alignment.Near, Alignment.Near, 0.0, ref labels[labels.Count - 1].C));
          }
        }
        else if (index == count - 1)
        {
          string lastText = global::A.TK.ZB(series, palette, count - 1);
          Rectangle lastRect = this.TV(lastText, font);
          lastRect.Location = new Point((int) (labelX + stepWidth + separatorWidth), (int) labelY);
          if (steps[index - 1].m_bShowLegendLabel && !this.LYC(labels, textRect))
          {
            List<JH> currentLabel = new List<JH>();
            currentLabel.Add(new JH(text, (RectangleF) textRect, false));
            if (!this.LYC(currentLabel, lastRect))
            {
              labels.Add(new JH(text, (RectangleF) textRect, false));
              textItems.Add(new BatchTextDrawItem((object) legendBoxSurfaces, (object) null, text, new PointFloat(labelX, labelY), font, colorSeriesValue, Alignment.Near, Alignment.Near, 0.0, ref labels[labels.Count - 1].C));
            }
          }
        }
        // No separator is drawn here after the last block; the one after the loop draws it.
        if (separatorWidth > 0f && index < count - 1)
        {
          rect = new RectangleF((float) (int) (offsetX + runningX + stepWidth), (float) (int) (offsetY + baseY), separatorWidth, scaleSizeDim2);
          fill.m_color = this.XYC(series, steps, index);
          fill.m_enumStyle = RectFillStyle.ColorOnly;
          fill.m_enumGradientFillType = GradientFill.Solid;
          RectangleF separatorRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
          if (this.HKD(legendBox, ref separatorRect, false))
            this.HHD(rect, fill, true, separatorRect);
        }
        runningX += stepWidth + separatorWidth;
      }
      // runningX already sits past the last block's reserved separator, so subtracting
      // separatorWidth puts the final separator directly after the last block.
      if (separatorWidth > 0f && 0 < count)
      {
        rect = new RectangleF((float) (int) (offsetX + runningX - separatorWidth), (float) (int) (offsetY + baseY), separatorWidth, scaleSizeDim2);
        fill.m_color = this.XYC(series, steps, count - 1);
        fill.m_enumStyle = RectFillStyle.ColorOnly;
        fill.m_enumGradientFillType = GradientFill.Solid;
        RectangleF separatorRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        if (this.HKD(legendBox, ref separatorRect, false))
          this.HHD(rect, fill, true, separatorRect);
      }
      // The end label is always added when the last step allows it; its entry in labels gets
      // Rectangle.Empty, and the earlier text items it overlaps are removed afterward.
      if (steps[count - 1].m_bShowLegendLabel)
      {
        text = global::A.TK.ZB(series, palette, count - 1);
        textRect = this.TV(text, font);
        labels.Add(new JH(text, (RectangleF) Rectangle.Empty, false));
        int lastLabelX = (int) (offsetX + runningX - textRect.Width / 2);
        int lastLabelY = (int) (offsetY + position.Y + labelOffsetY + scaleSizeDim2 + labelGap);
        textItems.Add(new BatchTextDrawItem((object) legendBoxSurfaces, (object) null, text, new PointFloat((float) lastLabelX, (float) lastLabelY), font, colorSeriesValue, Alignment.Near, Alignment.Near, 0.0, ref labels[labels.Count - 1].C));
        RectangleF lastLabelRect = (RectangleF) textRect;
        lastLabelRect.X += (float) lastLabelX;
        lastLabelRect.Y += (float) lastLabelY;
        // Walks back from the item before the end label and stops at the first measured rect that
        // does not intersect it. Each overlapping item is removed from both lists, so indices
        // below stay valid. When the walk reaches index 0, the item after it is removed instead,
        // so the first item is kept.
        for (int itemIndex = textItems.Count - 2; 0 <= itemIndex; --itemIndex)
        {
          BatchTextDrawItem batchTextDrawItem = textItems[itemIndex];
          RectangleF measuredRect = batchTextDrawItem.m_rectFTextMeasured;
          if (!lastLabelRect.IntersectsWith(measuredRect))
            break;
          if (itemIndex == 0)
          {
            textItems.RemoveAt(itemIndex + 1);
            labels.RemoveAt(itemIndex + 1);
          }
          else
          {
            textItems.RemoveAt(itemIndex);
            labels.RemoveAt(itemIndex);
          }
        }
      }
      // x1, y1, x2 and y2 are the centerline of a border of width scaleBorderWidth, half a border
      // outside the bar; x2 uses the final runningX, so the border follows the laid-out blocks.
      float x1 = scaleX - scaleBorderWidth / 2f;
      float y1 = scaleY - scaleBorderWidth / 2f;
      float x2 = offsetX + runningX + scaleBorderWidth / 2f;
      float y2 = scaleY + scaleSizeDim2 + scaleBorderWidth / 2f;
      // The clip rect covers the full scale size plus one border width on every side.
      clippedRect = new RectangleF(scaleX - scaleBorderWidth, scaleY - scaleBorderWidth, scaleSizeDim1 + scaleBorderWidth * 2f, scaleSizeDim2 + scaleBorderWidth * 2f);
      if (this.HKD(legendBox, ref clippedRect, false))
      {
        RectangleF clippingRect = this.m_rd.GetClipRect();
        IRenderingEngine rd = this.m_rd;
        PointFloat[] p = new PointFloat[8];
        // The points trace the top edge, the right edge, the bottom edge and the left edge; the
        // horizontal edges run half a border width past x1 and x2 so the corners are closed.
        p[0] = new PointFloat(x1 - scaleBorderWidth / 2f, y1);
        p[1] = new PointFloat(x2 + scaleBorderWidth / 2f, y1);
        p[2] = new PointFloat(x2, y1);
        p[3] = new PointFloat(x2, y2);
        p[4] = new PointFloat(x1 - scaleBorderWidth / 2f, y2);
        p[5] = new PointFloat(x2 + scaleBorderWidth / 2f, y2);
        p[6] = new PointFloat(x1, y2);
        p[7] = new PointFloat(x1, y1);
        object drawData = rd.MakeLineDrawData(p, true, scaleBorderWidth, (LinePattern) (-1), 1, LineAntialias.None, legendBoxSurfaces.m_scaleBorderColor.ToArgb(), LineJointMitering.Circle, true, false);
        this.m_rd.SetClipRect(clippedRect);
        this.m_rd.DrawWithDrawData(drawData);
        DrawData.Dispose(drawData);
        this.m_rd.SetClipRect(clippingRect);
      }
      if (fill == null)
        return;
      fill.Dispose();
    }

    /// <summary>
    /// Builds the wireframe or dot overlay for one block of the horizontal scale through QYC and
    /// draws it. Only the four series types checked here get an overlay, and only when their
    /// wireframe setting is not None or zero. The gradient flag is true when the series palette
    /// type is Gradient. When QYC returns null, nothing is drawn.
    /// </summary>
    private void KYC(
      object series,
      float x,
      float y,
      float gridWidth,
      float gridHeight,
      float width,
      float height,
      List<PaletteStep> steps,
      int stepIndex)
    {
      List<object> list = (List<object>) null;
      if (series is SurfaceGridSeries3D)
      {
        SurfaceGridSeries3D surfaceGrid = series as SurfaceGridSeries3D;
        if (surfaceGrid.m_wireframeType != SurfaceWireframeType3D.None)
          list = this.QYC(x, y, width, height, gridWidth, gridHeight, (LineStyle) surfaceGrid.m_lineStyleWireframe, surfaceGrid.m_wireframeType, steps, stepIndex, surfaceGrid.m_palette.m_type == PaletteType.Gradient);
      }
      else if (series is SurfaceMeshSeries3D)
      {
        SurfaceMeshSeries3D surfaceMesh = series as SurfaceMeshSeries3D;
        if (surfaceMesh.m_wireframeType != SurfaceWireframeType3D.None)
          list = this.QYC(x, y, width, height, gridWidth, gridHeight, (LineStyle) surfaceMesh.m_lineStyleWireframe, surfaceMesh.m_wireframeType, steps, stepIndex, surfaceMesh.m_palette.m_type == PaletteType.Gradient);
      }
      else if (series is WaterfallSeries3D)
      {
        WaterfallSeries3D waterfall = series as WaterfallSeries3D;
        if (waterfall.m_wireframeStyle != WaterfallWireframeType.None)
          list = this.QYC(x, y, width, height, gridWidth, gridHeight, (LineStyle) waterfall.m_lineStyleWireframe, waterfall.m_wireframeStyle, steps, stepIndex, waterfall.m_palette.m_type == PaletteType.Gradient);
      }
      else if (series is IntensitySeriesBase)
      {
        IntensitySeriesBase intensity = series as IntensitySeriesBase;
        if ((int) intensity.m_wireframeType != 0)
          list = this.QYC(x, y, width, height, gridWidth, gridHeight, intensity.m_lineStyleWireframe, ExtensionsClass.EC(intensity.m_wireframeType), steps, stepIndex, intensity.m_palette.m_type == PaletteType.Gradient);
      }
      if (list == null)
        return;
      // All line items are merged into one draw data object, drawn once and disposed.
      object drawData = this.m_rd.CombineDrawData(list, false, true);
      this.m_rd.DrawWithDrawData(drawData);
      DrawData.Dispose(drawData);
    }

    /// <summary>
    /// Returns true when rect intersects the C rectangle of any label in the list; an empty list
    /// gives false.
    /// </summary>
    private bool LYC(List<JH> labels, Rectangle rect)
    {
      foreach (JH jh in labels)
      {
        if (jh.C.IntersectsWith((RectangleF) rect))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Works like KYC but builds the overlay through PYC and passes reversed on to it; for
    /// waterfall series it uses the PYC overload that takes separate stepX and stepY values, given
    /// here as gridWidth and gridHeight.
    /// </summary>
    private void MYC(
      object series,
      float x,
      float y,
      float gridWidth,
      float gridHeight,
      float width,
      float height,
      List<PaletteStep> steps,
      int stepIndex,
      bool reversed)
    {
      List<object> list = (List<object>) null;
      if (series is SurfaceGridSeries3D)
      {
        SurfaceGridSeries3D surfaceGrid = series as SurfaceGridSeries3D;
        if (surfaceGrid.m_wireframeType != SurfaceWireframeType3D.None)
          list = this.PYC(x, y, width, height, (LineStyle) surfaceGrid.m_lineStyleWireframe, surfaceGrid.m_wireframeType, steps, stepIndex, gridWidth, gridHeight, surfaceGrid.m_palette.m_type == PaletteType.Gradient, reversed);
      }
      else if (series is SurfaceMeshSeries3D)
      {
        SurfaceMeshSeries3D surfaceMesh = series as SurfaceMeshSeries3D;
        if (surfaceMesh.m_wireframeType != SurfaceWireframeType3D.None)
          list = this.PYC(x, y, width, height, (LineStyle) surfaceMesh.m_lineStyleWireframe, surfaceMesh.m_wireframeType, steps, stepIndex, gridWidth, gridHeight, surfaceMesh.m_palette.m_type == PaletteType.Gradient, reversed);
      }
      else if (series is WaterfallSeries3D)
      {
        WaterfallSeries3D waterfall = series as WaterfallSeries3D;
        if (waterfall.m_wireframeStyle != WaterfallWireframeType.None)
          list = this.PYC(x, y, width, height, gridWidth, gridHeight, (LineStyle) waterfall.m_lineStyleWireframe, waterfall.m_wireframeStyle, steps, stepIndex, gridWidth, gridHeight, waterfall.m_palette.m_type == PaletteType.Gradient, reversed);
      }
      else if (series is IntensitySeriesBase)
      {
        IntensitySeriesBase intensity = series as IntensitySeriesBase;
        if ((int) intensity.m_wireframeType != 0)
          list = this.PYC(x, y, width, height, intensity.m_lineStyleWireframe, ExtensionsClass.EC(intensity.m_wireframeType), steps, stepIndex, gridWidth, gridHeight, intensity.m_palette.m_type == PaletteType.Gradient, reversed);
      }
      if (list == null)
        return;
      object drawData = this.m_rd.CombineDrawData(list, false, true);
      this.m_rd.DrawWithDrawData(drawData);
      DrawData.Dispose(drawData);
    }

    /// <summary>
    /// Draws the checkbox of one legend entry as a square of side PTB at x, y, only when the legend
    /// box shows checkboxes. The check state follows the series' m_bVisible, and the clipped square
    /// is stored in the series' HIB.A. When HKD rejects the square, HIB.A is set to Rectangle.Empty
    /// instead. A PersistentSeriesRenderingIntensityLayer is always drawn checked and has no
    /// rectangle stored.
    /// </summary>
    private void NYC(
      object series,
      int x,
      int y,
      int height,
      global::Arction.Wpf.SemibindableCharting.Views.LegendBoxBase legendBox)
    {
      if (!legendBox.m_bShowCheckboxes)
        return;
      bool check = false;
      int checkX = x;
      int checkY = y;
      RectangleF clickableRect = new RectangleF((float) checkX, (float) checkY, (float) legendBox.PTB, (float) legendBox.PTB);
      if (this.HKD(legendBox, ref clickableRect, false))
      {
        if (series is SeriesBase3D)
        {
          check = (series as SeriesBase3D).m_bVisible;
          (series as SeriesBase3D).HIB.A = new Rectangle((int) clickableRect.X, (int) clickableRect.Y, (int) clickableRect.Width, (int) clickableRect.Height);
        }
        else if (series is SeriesBaseXY)
        {
          check = (series as SeriesBaseXY).m_bVisible;
          (series as SeriesBaseXY).HIB.A = new Rectangle((int) clickableRect.X, (int) clickableRect.Y, (int) clickableRect.Width, (int) clickableRect.Height);
        }
        else if (series is PointLineSeriesPolar)
        {
          check = (series as PointLineSeriesPolar).m_bVisible;
          (series as PointLineSeriesPolar).HIB.A = new Rectangle((int) clickableRect.X, (int) clickableRect.Y, (int) clickableRect.Width, (int) clickableRect.Height);
        }
        else if (series is global::Arction.Wpf.SemibindableCharting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
          check = true;
        // The checkbox is drawn under a clip rect of the visible square, and the previous clip
        // rect is restored afterward.
        RectangleF clipRect = this.m_rd.GetClipRect();
        this.m_rd.SetClipRect(clickableRect);
        this.m_rd.DrawCheckBox((float) checkX, (float) checkY, (float) legendBox.PTB, (float) legendBox.OTB, check, legendBox.m_colorCheckBox, legendBox.m_colorCheckMark);
        this.m_rd.SetClipRect(clipRect);
      }
      else if (series is SeriesBase3D)
        (series as SeriesBase3D).HIB.A = Rectangle.Empty;
      else if (series is SeriesBaseXY)
        (series as SeriesBaseXY).HIB.A = Rectangle.Empty;
      else
      {
        if (!(series is PointLineSeriesPolar))
          return;
        (series as PointLineSeriesPolar).HIB.A = Rectangle.Empty;
      }
    }

    /// <summary>
    /// Queues the text of labels[labelIndex] at a grid cell of the legend box, shifted by the
    /// scroll offsets. For example, x 10, margin 4, column 2 of width 80 and scrollX 30 give textX
    /// = 10 + 4 + 160 - 30 = 144. handled is set to false and is not changed here. Null or empty
    /// text, or a rect that HKD rejects, adds nothing.
    /// </summary>
    private void OYC(
      global::Arction.Wpf.SemibindableCharting.Views.LegendBoxBase legendBox,
      int x,
      int y,
      int column,
      int row,
      int columnWidth,
      int rowHeight,
      int scrollX,
      int scrollY,
      int margin,
      Font font,
      Color color,
      List<JH> labels,
      int labelIndex,
      out bool handled,
      List<BatchTextDrawItem> textItems)
    {
      handled = false;
      string text = labels[labelIndex].A ?? "";
      if (string.IsNullOrEmpty(text))
        return;
      int textX = x + margin + column * columnWidth - scrollX;
      int textY = y + margin + row * rowHeight - scrollY;
      Rectangle textRect = this.TV(text, font);
      RectangleF clickableRect = new RectangleF((float) textX, (float) textY, (float) textRect.Width, (float) textRect.Height);
      if (!this.HKD(legendBox, ref clickableRect, false))
        return;
      // When HKD has narrowed the rect below the text width, FKD receives the text by reference
      // and may replace it before it is queued.
      if (clickableRect.Width < (float) textRect.Width)
        this.FKD(ref text, font, this.TV, ref clickableRect);
      textItems.Add(new BatchTextDrawItem((object) legendBox, (object) null, text, new PointFloat((float) textX, (float) textY), font, color, Alignment.Near, Alignment.Near, 0.0, ref labels[labelIndex].C));
    }

    /// <summary>
    /// Builds overlay line items for one palette step from a surface wireframe setting. A private
    /// LineStyle copies color, pattern and width from the series style, with KBB set to DC.C. For
    /// WireframePalettedByY it takes the step's color when stepIndex is in range. Dot types go to
    /// TYC or UYC with the first flag false, the top edge at y - height and width reduced by half a
    /// grid cell. Line types go to VYC or RYC. Any other type gives null. The temporary style is
    /// disposed before the list is returned.
    /// </summary>
    private List<object> PYC(
      float x,
      float y,
      float width,
      float height,
      LineStyle wireframeStyle,
      SurfaceWireframeType3D wireframeType,
      List<PaletteStep> steps,
      int stepIndex,
      float gridWidth,
      float gridHeight,
      bool gradient,
      bool reversed)
    {
      LineStyle lineStyle = new LineStyle((IChartNode) null);
      lineStyle.m_color = wireframeStyle.m_color;
      lineStyle.m_enumPattern = wireframeStyle.m_enumPattern;
      lineStyle.KBB = DC.C;
      lineStyle.m_fWidth = wireframeStyle.m_fWidth;
      if (wireframeType == SurfaceWireframeType3D.WireframePalettedByY && stepIndex < steps.Count)
        lineStyle.m_color = steps[stepIndex].m_color;
      List<object> objectList = (List<object>) null;
      switch (wireframeType)
      {
        case SurfaceWireframeType3D.Dots:
          objectList = this.TYC(false, x, y - height, gridWidth, gridHeight, width - gridWidth / 2f, height, wireframeType, lineStyle.m_color, steps, stepIndex, false, reversed);
          break;
        case SurfaceWireframeType3D.DotsSourcePointColored:
          objectList = this.UYC(false, x, y - height, width - gridWidth / 2f, height, gridWidth, gridHeight);
          break;
        case SurfaceWireframeType3D.DotsPalettedByY:
        case SurfaceWireframeType3D.DotsPalettedByValue:
          objectList = this.TYC(false, x, y - height, gridWidth, gridHeight, width - gridWidth / 2f, height, wireframeType, lineStyle.m_color, steps, stepIndex, gradient, reversed);
          break;
        case SurfaceWireframeType3D.Wireframe:
        case SurfaceWireframeType3D.WireframePalettedByY:
        case SurfaceWireframeType3D.WireframePalettedByValue:
          objectList = this.VYC(x, y, width, height, gridWidth, gridHeight, wireframeType, steps, stepIndex, lineStyle, gradient, reversed);
          break;
        case SurfaceWireframeType3D.WireframeSourcePointColored:
          objectList = this.RYC(x, y, width, height, gridWidth, gridHeight, wireframeType, lineStyle);
          break;
      }
      lineStyle.Dispose();
      return objectList;
    }

    /// <summary>
    /// Waterfall variant of PYC: maps each WaterfallWireframeType to the matching
    /// SurfaceWireframeType3D and passes stepX and stepY as the line spacing to VYC or RYC.
    /// Waterfall types other than the three handled give null.
    /// </summary>
    private List<object> PYC(
      float x,
      float y,
      float width,
      float height,
      float stepX,
      float stepY,
      LineStyle wireframeStyle,
      WaterfallWireframeType wireframeType,
      List<PaletteStep> steps,
      int stepIndex,
      float gridWidth,
      float gridHeight,
      bool gradient,
      bool reversed)
    {
      LineStyle lineStyle = new LineStyle((IChartNode) null);
      lineStyle.m_color = wireframeStyle.m_color;
      lineStyle.m_enumPattern = wireframeStyle.m_enumPattern;
      lineStyle.KBB = DC.C;
      lineStyle.m_fWidth = wireframeStyle.m_fWidth;
      if (wireframeType == WaterfallWireframeType.WireframePalettedByY && stepIndex < steps.Count)
        lineStyle.m_color = steps[stepIndex].m_color;
      List<object> objectList = (List<object>) null;
      switch (wireframeType)
      {
        case WaterfallWireframeType.Wireframe:
          objectList = this.VYC(x, y, width, height, stepX, stepY, SurfaceWireframeType3D.Wireframe, steps, stepIndex, lineStyle, gradient, reversed);
          break;
        case WaterfallWireframeType.WireframeSourcePointColored:
          objectList = this.RYC(x, y, width, height, stepX, stepY, SurfaceWireframeType3D.WireframeSourcePointColored, lineStyle);
          break;
        case WaterfallWireframeType.WireframePalettedByY:
          objectList = this.VYC(x, y, width, height, stepX, stepY, SurfaceWireframeType3D.WireframePalettedByY, steps, stepIndex, lineStyle, gradient, reversed);
          break;
      }
      lineStyle.Dispose();
      return objectList;
    }

    /// <summary>
    /// Builds overlay line items for one block of the horizontal scale from a surface wireframe
    /// setting; used by KYC. Dot types call TYC or UYC with the first flag true, the top edge at y
    /// and height reduced by half a grid cell. Line types go to WYC or SYC. The copied LineStyle
    /// keeps the series color here and is disposed before returning; types not listed give null.
    /// </summary>
    private List<object> QYC(
      float x,
      float y,
      float width,
      float height,
      float gridWidth,
      float gridHeight,
      LineStyle wireframeStyle,
      SurfaceWireframeType3D wireframeType,
      List<PaletteStep> steps,
      int stepIndex,
      bool gradient)
    {
      LineStyle lineStyle = new LineStyle((IChartNode) null);
      lineStyle.m_color = wireframeStyle.m_color;
      lineStyle.m_enumPattern = wireframeStyle.m_enumPattern;
      lineStyle.KBB = DC.C;
      lineStyle.m_fWidth = wireframeStyle.m_fWidth;
      List<object> objectList = (List<object>) null;
      switch (wireframeType)
      {
        case SurfaceWireframeType3D.Dots:
          objectList = this.TYC(true, x, y, gridWidth, gridHeight, width, height - gridHeight / 2f, wireframeType, lineStyle.m_color, steps, stepIndex, false, false);
          break;
        case SurfaceWireframeType3D.DotsSourcePointColored:
          objectList = this.UYC(true, x, y, width, height, gridWidth, gridHeight);
          break;
        case SurfaceWireframeType3D.DotsPalettedByY:
        case SurfaceWireframeType3D.DotsPalettedByValue:
          objectList = this.TYC(true, x, y, gridWidth, gridHeight, width, height - gridHeight / 2f, wireframeType, lineStyle.m_color, steps, stepIndex, gradient, false);
          break;
        case SurfaceWireframeType3D.Wireframe:
        case SurfaceWireframeType3D.WireframePalettedByY:
        case SurfaceWireframeType3D.WireframePalettedByValue:
          objectList = this.WYC(x, y, width, height, gridWidth, gridHeight, wireframeType, steps, stepIndex, lineStyle, gradient);
          break;
        case SurfaceWireframeType3D.WireframeSourcePointColored:
          objectList = this.SYC(x, y, width, height, gridWidth, gridHeight, wireframeType, lineStyle);
          break;
      }
      lineStyle.Dispose();
      return objectList;
    }

    /// <summary>
    /// Waterfall variant of QYC: maps the three waterfall wireframe types to their surface
    /// equivalents for WYC or SYC. For WireframePalettedByY, it reads steps[stepIndex] for the line
    /// color without a range check, so stepIndex must be a valid index.
    /// </summary>
    private List<object> QYC(
      float x,
      float y,
      float width,
      float height,
      float gridWidth,
      float gridHeight,
      LineStyle wireframeStyle,
      WaterfallWireframeType wireframeType,
      List<PaletteStep> steps,
      int stepIndex,
      bool gradient)
    {
      LineStyle lineStyle = new LineStyle((IChartNode) null);
      lineStyle.m_color = wireframeStyle.m_color;
      lineStyle.m_enumPattern = wireframeStyle.m_enumPattern;
      lineStyle.m_fWidth = wireframeStyle.m_fWidth;
      if (wireframeType == WaterfallWireframeType.WireframePalettedByY)
        lineStyle.m_color = steps[stepIndex].m_color;
      List<object> objectList = (List<object>) null;
      switch (wireframeType)
      {
        case WaterfallWireframeType.Wireframe:
          objectList = this.WYC(x, y, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.Wireframe, steps, stepIndex, lineStyle, gradient);
          break;
        case WaterfallWireframeType.WireframeSourcePointColored:
          objectList = this.SYC(x, y, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframeSourcePointColored, lineStyle);
          break;
        case WaterfallWireframeType.WireframePalettedByY:
          objectList = this.WYC(x, y, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframePalettedByY, steps, stepIndex, lineStyle, gradient);
          break;
      }
      lineStyle.Dispose();
      return objectList;
    }

    /// <summary>
    /// Builds a grid of single-color line segments whose colors blend along x across consecutive LR
    /// entries: vertical lines every stepX, then rows of horizontal segments every stepY, going up
    /// from y - 1 over height. With LR holding 5 entries and width 100, each of the 4 color
    /// segments spans 25; a line at x offset 30 is 20 percent of the way from LR[1] to LR[2].
    /// </summary>
    private List<object> RYC(
      float x,
      float y,
      float width,
      float height,
      float stepX,
      float stepY,
      SurfaceWireframeType3D wireframeType,
      LineStyle lineStyle)
    {
      List<object> objectList = new List<object>();
      Color startColor = Color.Red;
      Color endColor = Color.Violet;
      PointFloat[] points = new PointFloat[2];
      // Lines start one pixel above the given y, and y decreases upward, so each vertical line
      // runs from y down to y - height in value.
      y -= 1f;
      int colorCount = LightningChartUltimate.LR.Length;
      float segmentWidth = width / (float) (colorCount - 1);
      float segmentStart = x;
      int colorIndex = 0;
      for (float lineX = x; lineX < x + width; lineX += stepX)
      {
        // The color segment advances by at most one per line, so colorIndex + 1 stays the upper
        // end of the current blend.
        if (segmentStart + segmentWidth < lineX)
        {
          segmentStart += segmentWidth;
          ++colorIndex;
        }
        double percent = (double) ((lineX - segmentStart) / segmentWidth * 100f);
        startColor = LightningChartUltimate.LR[colorIndex];
        endColor = LightningChartUltimate.LR[colorIndex + 1];
        points[0] = new PointFloat(lineX, y);
        points[1] = new PointFloat(lineX, y - height);
        Color lineColor = ExtensionsClass.CalculateGradient(startColor, endColor, percent);
        objectList.Add(this.m_rd.MakeLineDrawData(points, true, lineStyle.m_fWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, lineColor.ToArgb(), lineStyle.KBB, true, false));
      }
      // Rows run from y while above y - height; segmentStart and colorIndex are reset for each row
      // so every row blends from the first color again.
      for (float lineY = y; y - height < lineY; lineY -= stepY)
      {
        segmentStart = x;
        colorIndex = 0;
        for (float lineX = x; lineX < x + width; lineX += stepX)
        {
          // Pulls the last segment back so it ends exactly at the right edge: with x 0, width 100
          // and stepX 30, the segments start at 0, 30, 60 and then 70 instead of 90, and the loop
          // stops at 100.
          if (x + width < lineX + stepX)
            lineX = x + width - stepX;
          if (segmentStart + segmentWidth < lineX)
          {
            segmentStart += segmentWidth;
            ++colorIndex;
          }
          double percent = (double) ((lineX - segmentStart) / segmentWidth * 100f);
          startColor = LightningChartUltimate.LR[colorIndex];
          endColor = LightningChartUltimate.LR[colorIndex + 1];
          points[0] = new PointFloat(lineX, lineY);
          points[1] = new PointFloat(lineX + stepX, lineY);
          Color lineColor = ExtensionsClass.CalculateGradient(startColor, endColor, percent);
          objectList.Add(this.m_rd.MakeLineDrawData(points, true, lineStyle.m_fWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, lineColor.ToArgb(), lineStyle.KBB, true, false));
        }
      }
      return objectList;
    }
  }
}
