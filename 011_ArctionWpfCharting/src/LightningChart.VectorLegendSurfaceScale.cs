/*
 * Lays out and draws legend-box entries for surface, waterfall, intensity and polar series: title
 * lines, a color scale, unit text, a visibility checkbox and small wireframe previews. dmxcu and
 * dmxcv queue title and unit text into the shared textItems and drawItems lists, call dmxcm or
 * dmxcw for the scale, and finish through dmxco for the checkbox. dmxcn picks a wireframe preview
 * by series type; dmxcp and dmxcq map the wireframe type to dmxcs, dmxcr or the dot builders, and
 * each returned line goes to wtenx.qpnhr. Each fxplb appended to textItems is immediately followed
 * by a BatchTextDrawItem that receives that item's pfvga field by reference, so both lists must be
 * appended in step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using RdAlignment = Arction.RenderingDefinitions.Alignment;

namespace Arction.Wpf.Charting
{
  public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
  {
    /// <summary>
    /// Draws the wireframe overlay for one palette step of a series' legend scale. Only the four
    /// series kinds tested below produce lines, and only when their wireframe type is not None; in
    /// every other case the method draws nothing.
    /// </summary>
    private void dmxcn(
      object series,
      float left,
      float bottom,
      float stepX,
      float stepY,
      float width,
      float height,
      List<PaletteStep> paletteSteps,
      int stepIndex,
      bool reverseColors)
    {
      // Stays null when the series matches no branch or has no wireframe, which triggers the early
      // return below.
      List<fxpqn> list = null;
      if (series is Series3D.SurfaceGridSeries3D)
      {
        Series3D.SurfaceGridSeries3D gridSeries = series as Series3D.SurfaceGridSeries3D;
        if (gridSeries.m_wireframeType != SurfaceWireframeType3D.None)
          list = this.dmxcp(left, bottom, width, height, (LineStyle) gridSeries.m_lineStyleWireframe, gridSeries.m_wireframeType, paletteSteps, stepIndex, stepX, stepY, gridSeries.m_palette.m_type == PaletteType.Gradient, reverseColors);
      }
      else if (series is Series3D.SurfaceMeshSeries3D)
      {
        Series3D.SurfaceMeshSeries3D meshSeries = series as Series3D.SurfaceMeshSeries3D;
        if (meshSeries.m_wireframeType != SurfaceWireframeType3D.None)
          list = this.dmxcp(left, bottom, width, height, (LineStyle) meshSeries.m_lineStyleWireframe, meshSeries.m_wireframeType, paletteSteps, stepIndex, stepX, stepY, meshSeries.m_palette.m_type == PaletteType.Gradient, reverseColors);
      }
      else if (series is Series3D.WaterfallSeries3D)
      {
        Series3D.WaterfallSeries3D waterfallSeries = series as Series3D.WaterfallSeries3D;
        if (waterfallSeries.m_wireframeStyle != WaterfallWireframeType.None)
          list = this.dmxcq(left, bottom, width, height, stepX, stepY, (LineStyle) waterfallSeries.m_lineStyleWireframe, waterfallSeries.m_wireframeStyle, paletteSteps, stepIndex, stepX, stepY, waterfallSeries.m_palette.m_type == PaletteType.Gradient, reverseColors);
      }
      else if (series is SeriesXY.IntensitySeriesBase intensitySeries)
      {
        // The 2D wireframe enum is converted by ExtensionsClass.qiqvi to the 3D enum, so intensity
        // series share the dmxcp dispatch with the surface series.
        if (intensitySeries.m_wireframeType != SurfaceWireframeType.None)
          list = this.dmxcp(left, bottom, width, height, intensitySeries.m_lineStyleWireframe, ExtensionsClass.qiqvi(intensitySeries.m_wireframeType), paletteSteps, stepIndex, stepX, stepY, intensitySeries.m_palette.m_type == PaletteType.Gradient, reverseColors);
      }
      if (list == null)
        return;
      // Each built line is passed to wtenx.qpnhr with true; a null list from an unhandled
      // wireframe type was already filtered out above.
      foreach (fxpqn line in list)
        this.wtenx.qpnhr(line, true);
    }

    /// <summary>
    /// Stores a square checkbox of side legendBox.cjkoe at (checkboxX, checkboxY) on the series and
    /// draws it with the series' m_bVisible value. A series that is neither a 3D nor an XY series
    /// gets no stored rectangle and is drawn with flag false.
    /// </summary>
    private void dmxco(object series, int checkboxX, int checkboxY, int scaleThickness, Views.LegendBoxBase legendBox)
    {
      if (!legendBox.m_bShowCheckboxes)
        return;
      bool flag = false;
      int x = checkboxX;
      int y = checkboxY;
      if (series is Series3D.SeriesBase3D)
      {
        flag = (series as Series3D.SeriesBase3D).m_bVisible;
        (series as Series3D.SeriesBase3D).cjktm.vufjs = new RectangleRD(x, y, legendBox.cjkoe, legendBox.cjkoe);
      }
      else if (series is SeriesXY.SeriesBaseXY)
      {
        flag = (series as SeriesXY.SeriesBaseXY).m_bVisible;
        (series as SeriesXY.SeriesBaseXY).cjktm.vufjs = new RectangleRD(x, y, legendBox.cjkoe, legendBox.cjkoe);
      }
      RectangleRD checkboxRect = new RectangleRD(x, y, legendBox.cjkoe, legendBox.cjkoe);
      // dmwzc receives the rectangle by ref and may change it; when it returns false nothing is
      // drawn, and otherwise the returned rectangle becomes the clip for the checkbox.
      if (!this.dmwzc(legendBox, ref checkboxRect, true))
        return;
      // The previous clip is saved and restored after drawing so that later legend drawing is not
      // confined to the checkbox area.
      RectangleRD previousClip = this.wtenx.qpnie();
      this.wtenx.qpnif(checkboxRect);
      this.wtenx.qpniq(x, y, legendBox.cjkoe, legendBox.cjkno, flag, legendBox.cjkni, legendBox.cjknj);
      this.wtenx.qpnif(previousClip);
    }

    /// <summary>
    /// Builds preview lines for a 3D wireframe type using a temporary style copied from the series'
    /// wireframe style, with cjkkw forced to fxpka.vqubl. Wireframe types not listed in the switch
    /// return null.
    /// </summary>
    private List<fxpqn> dmxcp(
      float left,
      float bottom,
      float width,
      float height,
      LineStyle wireframeStyle,
      SurfaceWireframeType3D wireframeType,
      List<PaletteStep> paletteSteps,
      int stepIndex,
      float stepX,
      float stepY,
      bool gradient,
      bool reverseColors)
    {
      LineStyle lineStyle = new LineStyle(null);
      lineStyle.cjkkl = wireframeStyle.cjkkl;
      lineStyle.m_enumPattern = wireframeStyle.m_enumPattern;
      lineStyle.cjkkw = fxpka.vqubl;
      lineStyle.m_dWidth = wireframeStyle.m_dWidth;
      // For WireframePalettedByY the color becomes the palette step's color, but only when
      // stepIndex is in range; otherwise the series' wireframe color stays.
      if (wireframeType == SurfaceWireframeType3D.WireframePalettedByY && stepIndex < paletteSteps.Count)
        lineStyle.cjkkl = paletteSteps[stepIndex].cjkkl;
      List<fxpqn> lines = null;
      switch (wireframeType)
      {
        case SurfaceWireframeType3D.Wireframe:
        case SurfaceWireframeType3D.WireframePalettedByY:
        case SurfaceWireframeType3D.WireframePalettedByValue:
          // All three wireframe types reach dmxcs, which reads paletteSteps[stepIndex] without a
          // range test, so stepIndex must be a valid index there.
          lines = this.dmxcs(left, bottom, width, height, stepX, stepY, wireframeType, paletteSteps, stepIndex, lineStyle, gradient, reverseColors);
          break;
        case SurfaceWireframeType3D.WireframeSourcePointColored:
          lines = this.dmxcr(left, bottom, width, height, stepX, stepY, wireframeType, lineStyle);
          break;
        case SurfaceWireframeType3D.Dots:
          // Dot previews receive the top edge (bottom - height) and a width shortened by half a
          // step. Plain Dots always passes false for the gradient argument, whatever the palette
          // type is.
          lines = this.dmxde(false, left, bottom - height, stepX, stepY, width - stepX / 2f, height, wireframeType, lineStyle.cjkkl, paletteSteps, stepIndex, false, reverseColors);
          break;
        case SurfaceWireframeType3D.DotsPalettedByY:
        case SurfaceWireframeType3D.DotsPalettedByValue:
          lines = this.dmxde(false, left, bottom - height, stepX, stepY, width - stepX / 2f, height, wireframeType, lineStyle.cjkkl, paletteSteps, stepIndex, gradient, reverseColors);
          break;
        case SurfaceWireframeType3D.DotsSourcePointColored:
          lines = this.dmxdd(false, left, bottom - height, width - stepX / 2f, height, stepX, stepY);
          break;
      }
      // The temporary style is disposed only after every line has been built from it.
      lineStyle.Dispose();
      return lines;
    }

    /// <summary>
    /// Waterfall counterpart of dmxcp: each waterfall wireframe type is translated to its 3D
    /// equivalent before calling dmxcs or dmxcr. Types without a case return null.
    /// </summary>
    private List<fxpqn> dmxcq(
      float left,
      float bottom,
      float width,
      float height,
      float stepX,
      float stepY,
      LineStyle wireframeStyle,
      WaterfallWireframeType wireframeType,
      List<PaletteStep> paletteSteps,
      int stepIndex,
      float spareStepX,
      float spareStepY,
      bool gradient,
      bool reverseColors)
    {
      LineStyle lineStyle = new LineStyle(null);
      lineStyle.cjkkl = wireframeStyle.cjkkl;
      lineStyle.m_enumPattern = wireframeStyle.m_enumPattern;
      lineStyle.cjkkw = fxpka.vqubl;
      lineStyle.m_dWidth = wireframeStyle.m_dWidth;
      // stepIndex must be a valid index into paletteSteps, since it is read here with no range
      // test.
      if (wireframeType == WaterfallWireframeType.WireframePalettedByY)
        lineStyle.cjkkl = paletteSteps[stepIndex].cjkkl;
      List<fxpqn> lines = null;
      switch (wireframeType)
      {
        case WaterfallWireframeType.Wireframe:
          lines = this.dmxcs(left, bottom, width, height, stepX, stepY, SurfaceWireframeType3D.Wireframe, paletteSteps, stepIndex, lineStyle, gradient, reverseColors);
          break;
        case WaterfallWireframeType.WireframePalettedByY:
          lines = this.dmxcs(left, bottom, width, height, stepX, stepY, SurfaceWireframeType3D.WireframePalettedByY, paletteSteps, stepIndex, lineStyle, gradient, reverseColors);
          break;
        case WaterfallWireframeType.WireframeSourcePointColored:
          lines = this.dmxcr(left, bottom, width, height, stepX, stepY, SurfaceWireframeType3D.WireframeSourcePointColored, lineStyle);
          break;
      }
      lineStyle.Dispose();
      return lines;
    }

    /// <summary>
    /// Builds a grid whose color follows ColorSpectrumArray from left to right: first one vertical
    /// line per stepX, then short horizontal segments for each row. The width is split into Length
    /// - 1 equal segments, each blending spectrum[i] into spectrum[i + 1]. Example: width 60, 7
    /// colors, stepX 4 gives segmentWidth 10; at x = left + 12 the segment start moves to left +
    /// 10, so percent is 20 between colors 1 and 2.
    /// </summary>
    private List<fxpqn> dmxcr(
      float left,
      float bottom,
      float width,
      float height,
      float stepX,
      float stepY,
      SurfaceWireframeType3D wireframeType,
      LineStyle wireframeStyle)
    {
      List<fxpqn> lines = new List<fxpqn>();
      ColorRD colorFrom = ColorRD.Red;
      ColorRD colorTo = ColorRD.Violet;
      Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[2];
      // Shifts the baseline one unit toward smaller y before any line is placed.
      --bottom;
      int spectrumLength = ColorSpectrumArray.Length;
      // ColorSpectrumArray must hold at least two colors, because segmentIndex + 1 is read for
      // every line.
      float segmentWidth = width / (spectrumLength - 1);
      float segmentStart = left;
      int segmentIndex = 0;
      for (float x = left; x < left + width; x += stepX)
      {
        // The segment advances at most once per step, when x has passed the end of the current
        // segment.
        if (segmentStart + segmentWidth < x)
        {
          segmentStart += segmentWidth;
          ++segmentIndex;
        }
        double percent = (x - segmentStart) / segmentWidth * 100f;
        colorFrom = ColorSpectrumArray[segmentIndex];
        colorTo = ColorSpectrumArray[segmentIndex + 1];
        points[0] = new PointFloat(x, bottom);
        points[1] = new PointFloat(x, bottom - height);
        LineStyle lineStyle = new LineStyle(null);
        lineStyle.cjkkl = colorFrom.CalculateGradient(colorTo, percent);
        lineStyle.m_enumAntiAliasing = wireframeStyle.m_enumAntiAliasing;
        lineStyle.cjkkw = wireframeStyle.cjkkw;
        lineStyle.m_enumPattern = wireframeStyle.m_enumPattern;
        lineStyle.m_dWidth = wireframeStyle.m_dWidth;
        lineStyle.m_iPatternScale = wireframeStyle.m_iPatternScale;
        lines.Add(this.wtenx.qpnhv(points, true, lineStyle, false));
        lineStyle.Dispose();
      }
      // Rows start at bottom and move toward bottom - height by stepY, stopping before reaching
      // it.
      for (float y = bottom; bottom - height < y; y -= stepY)
      {
        // Reset for every row so that each row's colors start again at the left edge.
        segmentStart = left;
        segmentIndex = 0;
        for (float x = left; x < left + width; x += stepX)
        {
          // Pulls the final segment back so it ends exactly at left + width. Example: left 0,
          // width 10, stepX 4 gives x = 0, 4, then 8 is moved to 6 (segment 6..10), and the next x
          // of 10 ends the loop.
          if (left + width < x + stepX)
            x = left + width - stepX;
          if (segmentStart + segmentWidth < x)
          {
            segmentStart += segmentWidth;
            ++segmentIndex;
          }
          double percent = (x - segmentStart) / segmentWidth * 100f;
          colorFrom = ColorSpectrumArray[segmentIndex];
          colorTo = ColorSpectrumArray[segmentIndex + 1];
          points[0] = new PointFloat(x, y);
          points[1] = new PointFloat(x + stepX, y);
          LineStyle lineStyle = new LineStyle(null);
          lineStyle.cjkkl = colorFrom.CalculateGradient(colorTo, percent);
          lineStyle.m_enumAntiAliasing = wireframeStyle.m_enumAntiAliasing;
          lineStyle.cjkkw = wireframeStyle.cjkkw;
          lineStyle.m_enumPattern = wireframeStyle.m_enumPattern;
          lineStyle.m_dWidth = wireframeStyle.m_dWidth;
          lineStyle.m_iPatternScale = wireframeStyle.m_iPatternScale;
          lines.Add(this.wtenx.qpnhv(points, true, lineStyle, false));
          lineStyle.Dispose();
        }
      }
      return lines;
    }

    /// <summary>
    /// Builds vertical lines every stepX and horizontal lines every stepY for Wireframe and
    /// palette-colored wireframes. With gradient on, the colors run from the previous palette
    /// step's color to this step's color. Percent is segmentIndex / (height / stepY) * 100; for
    /// example height 40 and stepY 10 give 0, 25, 50 and 75 for successive segments.
    /// </summary>
    private List<fxpqn> dmxcs(
      float left,
      float bottom,
      float width,
      float height,
      float stepX,
      float stepY,
      SurfaceWireframeType3D wireframeType,
      List<PaletteStep> paletteSteps,
      int stepIndex,
      LineStyle lineStyle,
      bool gradient,
      bool reverseColors)
    {
      List<fxpqn> lines = new List<fxpqn>();
      ColorRD endColor = paletteSteps[stepIndex].cjkkl;
      // Step 0 has no previous step, so the start color equals the end color and its gradient is a
      // single color.
      ColorRD startColor = 1 <= stepIndex ? paletteSteps[stepIndex - 1].cjkkl : endColor;
      double segmentIndex = 0.0;
      double segmentCount = height / stepY;
      if (wireframeType == SurfaceWireframeType3D.Wireframe)
      {
        // Plain Wireframe never uses a gradient and keeps the style's own color.
        gradient = false;
        endColor = lineStyle.cjkkl;
      }
      else if (wireframeType == SurfaceWireframeType3D.WireframePalettedByY || wireframeType == SurfaceWireframeType3D.WireframePalettedByValue)
      {
        // Paletted types also recolor the passed style, which the non-gradient vertical lines use
        // directly. reverseColors swaps the gradient direction.
        lineStyle.cjkkl = endColor;
        if (reverseColors)
        {
          ColorRD colorRd = endColor;
          endColor = startColor;
          startColor = colorRd;
        }
      }
      Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[2];
      --bottom;
      float originalStepY = stepY;
      for (float x = left; x < left + width; x += stepX)
      {
        if (gradient)
        {
          segmentIndex = 0.0;
          // A step taller than the area is shrunk to the height, giving one segment per column.
          // The change carries over to later columns until stepY is restored after this loop.
          if (height < stepY)
            stepY = height;
          float y = bottom;
          // Vertical lines are split into colored segments. When the next segment would pass the
          // top, y is moved so that the last segment ends exactly at bottom - height and flag
          // stops the loop. Example: bottom 99, height 25, stepY 10 gives segments 99..89, 89..79,
          // then 84..74.
          for (bool flag = true; bottom - height < y && flag; y -= stepY)
          {
            if (y - stepY < bottom - height)
            {
              y = bottom - height + stepY;
              flag = false;
            }
            double percent = 100.0 * segmentIndex / segmentCount;
            points[0] = new PointFloat(x, y);
            points[1] = new PointFloat(x, y - stepY);
            LineStyle segmentStyle = new LineStyle(null);
            segmentStyle.cjkkl = startColor.CalculateGradient(endColor, percent);
            segmentStyle.m_enumAntiAliasing = lineStyle.m_enumAntiAliasing;
            segmentStyle.cjkkw = lineStyle.cjkkw;
            segmentStyle.m_enumPattern = lineStyle.m_enumPattern;
            segmentStyle.m_dWidth = lineStyle.m_dWidth;
            segmentStyle.m_iPatternScale = lineStyle.m_iPatternScale;
            lines.Add(this.wtenx.qpnhv(points, true, segmentStyle, false));
            ++segmentIndex;
            segmentStyle.Dispose();
          }
        }
        else
        {
          points[0] = new PointFloat(x, bottom);
          points[1] = new PointFloat(x, bottom - height);
          lines.Add(this.wtenx.qpnhv(points, true, lineStyle, false));
        }
      }
      // The horizontal pass restarts the gradient count and uses the caller's original step.
      segmentIndex = 0.0;
      stepY = originalStepY;
      // Full-width horizontal lines from the baseline toward the top. With gradient on, each row
      // takes the next gradient percent; otherwise every row uses the style's color.
      for (float y = bottom; bottom - height < y; y -= stepY)
      {
        LineStyle segmentStyle = new LineStyle(null);
        segmentStyle.m_enumAntiAliasing = lineStyle.m_enumAntiAliasing;
        segmentStyle.cjkkw = lineStyle.cjkkw;
        segmentStyle.m_enumPattern = lineStyle.m_enumPattern;
        segmentStyle.m_dWidth = lineStyle.m_dWidth;
        segmentStyle.m_iPatternScale = lineStyle.m_iPatternScale;
        points[0] = new PointFloat(left, y);
        points[1] = new PointFloat(left + width, y);
        if (gradient)
        {
          double percent = 100.0 * segmentIndex / segmentCount;
          segmentStyle.cjkkl = startColor.CalculateGradient(endColor, percent);
          lines.Add(this.wtenx.qpnhv(points, true, segmentStyle, false));
          ++segmentIndex;
        }
        else
        {
          segmentStyle.cjkkl = lineStyle.cjkkl;
          lines.Add(this.wtenx.qpnhv(points, true, segmentStyle, false));
        }
        segmentStyle.Dispose();
      }
      return lines;
    }

    /// <summary>
    /// For FromSurfacePoints, the rectangle is split into Length - 1 equal-width strips. Each strip
    /// sets the fill's cjkkl and cjkkp to consecutive spectrum colors and is drawn through dmxch;
    /// the fill object keeps the last strip's colors afterwards. Any other style draws the whole
    /// rectangle with the fill unchanged.
    /// </summary>
    private void dmxct(SurfaceFillStyle fillStyle, RectangleRD rect, Fill fill, RectangleRD clipRect)
    {
      if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
      {
        float segmentWidth = rect.Width / (ColorSpectrumArray.Length - 1);
        float x = rect.X;
        for (int index = 0; index < ColorSpectrumArray.Length - 1; ++index)
        {
          RectangleRD segmentRect = new RectangleRD(x, rect.Y, segmentWidth, rect.Height);
          fill.cjkkl = ColorSpectrumArray[index];
          fill.cjkkp = ColorSpectrumArray[index + 1];
          this.dmxch(segmentRect, fill, true);
          x += segmentWidth;
        }
      }
      else
        this.dmxch(rect, fill, true);
    }

    /// <summary>
    /// Lays out one legend entry: queues the title lines, records their bounds on the series, and,
    /// when the surfaces legend is visible, draws the scale with dmxcm and queues unit lines below
    /// it. It then places the checkbox. Title lines that dmwzc rejects are skipped in the top
    /// layout.
    /// </summary>
    private void dmxcu(
      int left,
      int top,
      object series,
      SharedFont titleFont,
      int scaleLength,
      bool scaleFlag,
      int checkboxX,
      int checkboxY,
      bool secondaryFlag,
      bool visible,
      double scaleValue,
      ColorRD scaleColor,
      SurfaceFillStyle fillStyle,
      Titles.BorderedFilledTitle title,
      ValueRangePalette palette,
      string unitText,
      int scaleThickness,
      int lineCount,
      ref PointInt titleOffset,
      ref PointInt scalePosition,
      ref PointInt unitOffset,
      List<fxplb> textItems,
      List<BatchTextDrawItem> drawItems,
      Views.LegendBoxBase legendBox)
    {
      if (!visible)
        return;
      Views.LegendBoxSurfaces surfacesLegend = this.dmwkb(legendBox);
      string[] strArray = title.m_strTitleText.Split('\n');
      SharedFont unitFont = legendBox.cjkoi;
      // Height of "M" in the scale font. It is zeroed when fxpmp.tltgx rejects the series'
      // palette, and it only shifts the unit text by half its value.
      int scaleTextHeight = (int) this.wtejf.Invoke("M", legendBox.cjkoh).Height;
      int lineHeight = (int) this.wtejf.Invoke(strArray[0], titleFont).Height;
      // Titles with fewer lines than lineCount start lower, so entries with different line counts
      // align at the bottom. Example: lineCount 3 and a one-line title give firstLine 2, so the
      // title is placed at top + 2 * lineHeight.
      int firstLine = lineCount - strArray.Length;
      ColorRD colorRd = !legendBox.m_bUseSeriesTitlesColors ? legendBox.cjknk : this.dmwkv(series, legendBox.cjknk);
      if (series is SeriesXY.IntensitySeriesBase)
      {
        if (!fxpmp.tltgx((series as SeriesXY.IntensitySeriesBase).m_palette))
          scaleTextHeight = 0;
      }
      else if (series is Series3D.SurfaceSeries3DBase)
      {
        if (!fxpmp.tltgx((series as Series3D.SurfaceSeries3DBase).m_palette))
          scaleTextHeight = 0;
      }
      else if (series is SeriesPolar.PointLineSeriesPolar)
      {
        if (!fxpmp.tltgx((series as SeriesPolar.PointLineSeriesPolar).m_palette))
          scaleTextHeight = 0;
      }
      int m_textPosX = 0;
      int m_textPosY = 0;
      int textWidth = 0;
      int textHeight = 0;
      // This condition reduces to "legend hidden, or title position Top", and in that case the
      // lines are laid out horizontally, one below another.
      if (!surfacesLegend.m_bVisible || surfacesLegend.m_bVisible && surfacesLegend.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
      {
        m_textPosX = left + titleOffset.X;
        m_textPosY = top + firstLine * lineHeight + titleOffset.Y;
        for (int index = 0; index < strArray.Length; ++index)
        {
          string text = strArray[index];
          RectangleRD textSize = this.wtejf.Invoke(text, titleFont);
          RectangleRD textRect = new RectangleRD(m_textPosX, m_textPosY, textSize.Width, textSize.Height);
          // A line is queued only when dmwzc accepts its rectangle; if the accepted rectangle is
          // narrower than the measured text, dmwza adjusts the text and rectangle by ref.
          if (this.dmwzc(legendBox, ref textRect, false))
          {
            if (textRect.Width < textSize.Width)
              this.dmwza(ref text, titleFont, this.wtejf, ref textRect, m_textPosX);
            textItems.Add(new fxplb(text, RectangleRD.Empty, false));
            drawItems.Add(new BatchTextDrawItem(surfacesLegend, null, text, new PointFloat(left + titleOffset.X, top + (index + firstLine) * lineHeight + titleOffset.Y), titleFont, colorRd, RdAlignment.Far, RdAlignment.Far, 0.0, ref textItems[textItems.Count - 1].pfvga));
            // textHeight counts only accepted lines, and textWidth keeps the widest of them,
            // measured after any adjustment by dmwza.
            textHeight += lineHeight;
            RectangleRD rectangleRd = this.wtejf.Invoke(text, titleFont);
            int width = (int) rectangleRd.Width;
            if (textWidth < width)
              textWidth = width;
          }
        }
      }
      else
      {
        // Rotated layout: when the scale is longer than m_iScaleSizeDim1, the checkbox moves down
        // by the difference. Example: scaleLength 200 and a dimension of 150 move it 50 down.
        if (surfacesLegend.m_iScaleSizeDim1 < scaleLength)
          checkboxY += scaleLength - surfacesLegend.m_iScaleSizeDim1;
        // Each title line becomes a column rotated 90 degrees, offset by lineHeight per line and
        // pulled back by half a line height.
        m_textPosX = left + firstLine * lineHeight + titleOffset.X - lineHeight / 2;
        m_textPosY = top + titleOffset.Y;
        for (int index = 0; index < strArray.Length; ++index)
        {
          string text = strArray[index];
          textItems.Add(new fxplb(text, RectangleRD.Empty, false));
          drawItems.Add(new BatchTextDrawItem(surfacesLegend, null, text, new PointFloat(left + (index + firstLine) * lineHeight + titleOffset.X - lineHeight / 2, top + titleOffset.Y), titleFont, colorRd, RdAlignment.Near, RdAlignment.Far, 90.0, ref textItems[textItems.Count - 1].pfvga));
          RectangleRD rectangleRd = this.wtejf.Invoke(text, titleFont);
          // For rotated text, the line heights add up to the width and the longest line sets the
          // height.
          textWidth += (int) rectangleRd.Height;
          int width = (int) rectangleRd.Width;
          if (textHeight < width)
            textHeight = width;
        }
        // The recorded bounds start textHeight above the anchor so that they cover the rotated
        // text.
        m_textPosY -= textHeight;
      }
      // The title bounds are stored in cjktm.vufjt for each of the three handled series kinds.
      if (series is SeriesXY.SeriesBaseXY)
        (series as SeriesXY.SeriesBaseXY).cjktm.vufjt = new RectangleRD(m_textPosX, m_textPosY, textWidth, textHeight);
      else if (series is Series3D.SeriesBase3D)
        (series as Series3D.SeriesBase3D).cjktm.vufjt = new RectangleRD(m_textPosX, m_textPosY, textWidth, textHeight);
      else if (series is SeriesPolar.PointLineSeriesPolar)
        (series as SeriesPolar.PointLineSeriesPolar).cjktm.vufjt = new RectangleRD(m_textPosX, m_textPosY, textWidth, textHeight);
      if (surfacesLegend != null && surfacesLegend.m_bVisible)
      {
        this.dmxcm(left, top, scaleThickness, series, scaleFlag, scaleValue, scaleColor, fillStyle, palette, legendBox, scalePosition, textItems, drawItems);
        if (!string.IsNullOrEmpty(unitText))
        {
          string[] unitLines = unitText.Split('\n');
          RectangleRD rectangleRd = this.wtejf.Invoke(unitLines[0], unitFont);
          int unitLineHeight = (int) rectangleRd.Height;
          int unitX = unitOffset.X;
          // Unit text starts below the unit offset by the scale thickness plus half the scale text
          // height, and each further line moves down by the first line's height.
          int unitY = unitOffset.Y + scaleThickness + scaleTextHeight / 2;
          for (int index = 0; index < unitLines.Length; ++index)
          {
            string text = unitLines[index];
            textItems.Add(new fxplb(text, RectangleRD.Empty, false));
            BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(surfacesLegend, null, text, new PointFloat(left + unitX, top + unitY), unitFont, legendBox.cjknm, RdAlignment.Far, RdAlignment.Far, 0.0, ref textItems[textItems.Count - 1].pfvga);
            batchTextDrawItem.m_rectFTextMeasured = this.wtejf.Invoke(text, unitFont);
            drawItems.Add(batchTextDrawItem);
            unitY += unitLineHeight;
          }
        }
      }
      // dmxco makes the same check itself, so this return only skips the call.
      if (!legendBox.m_bShowCheckboxes)
        return;
      this.dmxco(series, checkboxX, checkboxY, scaleThickness, legendBox);
    }

    /// <summary>
    /// Same flow as dmxcu, but it uses the highlight color, dmxcw with scaleText, no dmwzc
    /// filtering of title lines and no checkbox shift. Line height is measured with title.cjkkm
    /// rather than titleFont. Unit lines are queued from last to first, moving up from unitOffset,
    /// so the final line sits at the offset and the first line is highest.
    /// </summary>
    private void dmxcv(
      int left,
      int top,
      int checkboxX,
      int checkboxY,
      object series,
      SharedFont titleFont,
      bool scaleFlag,
      bool visible,
      double scaleValue,
      ColorRD scaleColor,
      SurfaceFillStyle fillStyle,
      Titles.BorderedFilledTitle title,
      ValueRangePalette palette,
      string scaleText,
      string unitText,
      int scaleThickness,
      int lineCount,
      ref PointInt titleOffset,
      ref PointInt scalePosition,
      ref PointInt unitOffset,
      List<fxplb> textItems,
      List<BatchTextDrawItem> drawItems,
      Views.LegendBoxBase legendBox)
    {
      if (!visible)
        return;
      Views.LegendBoxSurfaces surfacesLegend = this.dmwkb(legendBox);
      string[] strArray = title.m_strTitleText.Split('\n');
      SharedFont unitFont = legendBox.cjkoi;
      int lineHeight = (int) this.wtejf.Invoke(strArray[0], title.cjkkm).Height;
      int firstLine = lineCount - strArray.Length;
      ColorRD textColor = !legendBox.m_bUseSeriesTitlesColors ? legendBox.cjknk : this.dmwkv(series, legendBox.cjknk);
      if (series is SeriesXY.IntensitySeriesBase)
      {
        SeriesXY.IntensitySeriesBase intensitySeries = series as SeriesXY.IntensitySeriesBase;
        // The highlight color cjknh replaces the title color when the series is hovered (IdleOver)
        // and the legend highlights on mouse-over, or when the series reports IsHighlighted.
        if (intensitySeries.cjkkx == UserInteractiveObject.InteractionState.IdleOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || intensitySeries.IsHighlighted())
          textColor = legendBox.cjknh;
      }
      else if (series is Series3D.SurfaceSeries3DBase)
      {
        Series3D.SurfaceSeries3DBase surfaceSeries = series as Series3D.SurfaceSeries3DBase;
        if (surfaceSeries.cjkkx == UserInteractiveObject.InteractionState.IdleOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || surfaceSeries.IsHighlighted())
          textColor = legendBox.cjknh;
      }
      else if (series is SeriesPolar.PointLineSeriesPolar)
      {
        SeriesPolar.PointLineSeriesPolar polarSeries = series as SeriesPolar.PointLineSeriesPolar;
        if (polarSeries.cjkkx == UserInteractiveObject.InteractionState.IdleOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || polarSeries.IsHighlighted())
          textColor = legendBox.cjknh;
      }
      int m_textPosY = 0;
      int textWidth = 0;
      int textHeight = 0;
      // Unlike dmxcu, the title layout depends only on the title position, not on whether the
      // surfaces legend is visible.
      if (surfacesLegend.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
      {
        m_textPosY = top + firstLine * lineHeight + titleOffset.Y;
        for (int index = 0; index < strArray.Length; ++index)
        {
          string text = strArray[index];
          textItems.Add(new fxplb(text, RectangleRD.Empty, false));
          BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(surfacesLegend, null, text, new PointFloat(left + titleOffset.X, top + (index + firstLine) * lineHeight + titleOffset.Y), titleFont, textColor, RdAlignment.Far, RdAlignment.Far, 0.0, ref textItems[textItems.Count - 1].pfvga);
          batchTextDrawItem.m_rectFTextMeasured = this.wtejf.Invoke(text, titleFont);
          drawItems.Add(batchTextDrawItem);
          textHeight += lineHeight;
          int width = (int) batchTextDrawItem.m_rectFTextMeasured.Width;
          if (textWidth < width)
            textWidth = width;
        }
      }
      else
      {
        m_textPosY = top + titleOffset.Y;
        for (int index = 0; index < strArray.Length; ++index)
        {
          string text = strArray[index];
          textItems.Add(new fxplb(text, RectangleRD.Empty, false));
          // Rotated lines here step by a full lineHeight with no half-line offset.
          drawItems.Add(new BatchTextDrawItem(surfacesLegend, null, text, new PointFloat(left + (index + firstLine) * lineHeight + titleOffset.X, top + titleOffset.Y), titleFont, textColor, RdAlignment.Near, RdAlignment.Far, 90.0, ref textItems[textItems.Count - 1].pfvga));
          RectangleRD rectangleRd = this.wtejf.Invoke(text, titleFont);
          textWidth += (int) rectangleRd.Height;
          int width = (int) rectangleRd.Width;
          if (textHeight < width)
            textHeight = width;
        }
        m_textPosY -= textHeight;
      }
      if (surfacesLegend != null && surfacesLegend.m_bVisible)
      {
        this.dmxcw(left, top, scaleThickness, series, scaleValue, scaleColor, fillStyle, scaleText, palette, legendBox, scalePosition, textItems, drawItems);
        if (!string.IsNullOrEmpty(unitText))
        {
          string[] unitLines = unitText.Split('\n');
          int unitX = unitOffset.X;
          int unitY = unitOffset.Y;
          int unitLineHeight = (int) this.wtejf.Invoke(unitLines[0], unitFont).Height;
          for (int index = 0; index < unitLines.Length; ++index)
          {
            // Reversed order: with "a\nb", b is queued at unitOffset.Y and a one line height above
            // it.
            string text = unitLines[unitLines.Length - index - 1];
            textItems.Add(new fxplb(text, RectangleRD.Empty, false));
            BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(surfacesLegend, null, text, new PointFloat(left + unitX, top + unitY), unitFont, legendBox.cjknm, RdAlignment.Far, RdAlignment.Far, 0.0, ref textItems[textItems.Count - 1].pfvga);
            batchTextDrawItem.m_rectFTextMeasured = this.wtejf.Invoke(text, unitFont);
            drawItems.Add(batchTextDrawItem);
            unitY -= unitLineHeight;
          }
        }
      }
      // Called unconditionally; dmxco returns on its own when checkboxes are hidden.
      this.dmxco(series, checkboxX, checkboxY, scaleThickness, legendBox);
    }
  }
}
