/*
 * Rendering steps of the chart control for the XY view: segment-clipped X-axis grids, annotations
 * bound to an axis, the tile-source caption, and the vector map (background images,
 * priority-ordered layers, filled regions, city markers and labels). All drawing goes through the
 * rendering device in wtenx. wtenw.yphqk picks which transform holder is saved and restored
 * (brtwb.xtadd when it equals wayrw, otherwise brtwa.Transform). Most map steps first clip to the
 * graph area m_viewXY.cjkrp. RenderMap runs its stages in a fixed order, so later stages paint
 * over earlier ones. ResetInternals disposes and nulls wtenx, so wtenx must be assigned again
 * before any of these methods draw.
 */
namespace Arction.Wpf.Charting
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media.Imaging;
  using System.Drawing;
  using System.Drawing.Drawing2D;

  using Arction.RenderingEngine;
  using Arction.RenderingDefinitions;

  using Axes;
  using Titles;
  using Views.ViewXY;
  using Maps;

  /// <summary>
  /// Chart control.
  /// </summary>
  public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
  {
    /// <summary>
    /// Walks the first visibleAxisCount entries of m_listXAxes, so the list must hold at least that
    /// many axes, and draws each axis's ticks and internal grid under its own clip.
    /// </summary>
    private void DrawAxisXGridOnGraph(int visibleAxisCount)
    {
      for (int i = 0; i < visibleAxisCount; i++)
      {
        Axes.AxisX axis = m_viewXY.m_listXAxes[i];
        int idx = axis.m_iGridSegmentIndex;
        bool bSetClip = false;

        // Every axis starts from the wteob clip, so a segment clip from the previous axis never
        // carries over.
        this.wtenx.SetClipRectangle(wteob);

        // A negative index, or one at or past SegmentCount, keeps the wteob clip. Only a valid
        // index narrows drawing to that segment.
        if (idx >= 0 && idx < m_viewXY.cjkrl.SegmentCount)
        {
          axis.cjlzm = PrepareAxisSize(axis);
          // The clip takes its horizontal span from the freshly prepared axis rectangle and its
          // vertical span from the segment, e.g. top 40 and bottom 240 give a rectangle 200 high.
          RectangleRD rectClip = new RectangleRD(axis.cjlzm.Left, m_viewXY.cjkrl.SegmentTops[idx], axis.cjlzm.Width, m_viewXY.cjkrl.SegmentBottoms[idx] - m_viewXY.cjkrl.SegmentTops[idx]);
          this.wtenx.SetClipRectangle(rectClip);
          bSetClip = true;
        }

        // With intervals in nwegk, each one is drawn separately over its own jrdug..jrduh range,
        // and cjlzo is set to its index before each call. Without them, one pass covers
        // m_dMinimum..m_dMaximum with cjlzo 0 and no interval object.
        if (axis.cjlzr.nwegk != null && 0 < axis.cjlzr.nwegk.Count)
        {
          for (int intervalX = 0; intervalX < axis.cjlzr.nwegk.Count; intervalX++)
          {
            axis.cjlzo = intervalX;
            DrawAxisXTickAndInternalGrid(axis, 0, 1, axis.cjlzr.nwegk[intervalX].jrdug, axis.cjlzr.nwegk[intervalX].jrduh, i, axis.cjlzr.nwegk[intervalX]);
          }
        }
        else
        {
          axis.cjlzo = 0;
          DrawAxisXTickAndInternalGrid(axis, 0, 1, axis.m_dMinimum, axis.m_dMaximum, i, null);
        }

        // The clip is cleared only when a segment clip was set. Otherwise the wteob clip stays in
        // force after the loop.
        if (bSetClip)
        {
          this.wtenx.SetClipRectangle(RectangleRD.Empty);
        }
      }
    }

    /// <summary>
    /// Switches to another rendering implementation. The compatibility drawer and the current
    /// device are disposed and wtenx is left null, then the view is reset, listeners are registered
    /// again and cached axis title sizes are invalidated.
    /// </summary>
    private void ResetInternals(fxpkg renderingImplementation, bool trace)
    {
      if (trace)
      {
        // The trace message is written only when trace is requested.
        this.PrintTrace7(fxpqt.yfrbm(26621));
      }

      this.DisposeViewCompatibilityDrawer(null);
      wtenx.Dispose();
      wtenx = null;
      wtefe = renderingImplementation;
      m_viewXY.vwhvf(false);
      this.RegisterPropertyChangedListeners();

      ResetAxisTitleSizes();
    }

    /// <summary>
    /// Scales the clip size by the page factors wteik and wteil only when wteij is set, truncating
    /// to whole units; the position is kept. Example: width 333 with factor 0.5 gives 166.
    /// </summary>
    private RectangleRD ApplyPageSettingsToClipRectangle(RectangleRD clipRect)
    {
      RectangleRD rd = clipRect;
      if (this.wteij)
      {
        rd.Width = (int)(clipRect.Width * this.wteik);
        rd.Height = (int)(clipRect.Height * this.wteil);
      }

      return rd;
    }


    /// <summary>
    /// Renders the visible annotations attached to this axis whose two behind flags match the
    /// requested pass. Text items of layer-grouped annotations are gathered and drawn in a single
    /// batch after the loop.
    /// </summary>
    private void DrawAnnotationsOnAxis(Arction.Wpf.Charting.Axes.AxisX axis, double min, double max, int startIndex, int endIndex, Arction.RenderingDefinitions.RectangleRD clipRect, bool behindAxes, bool behind, fxplx range = null)
    {
      List<BatchTextDrawItem> textItems = new List<BatchTextDrawItem>();
      foreach (Arction.Wpf.Charting.Annotations.AnnotationXY annotation in m_viewXY.m_listAnnotations)
      {
        if (annotation != null)
        {
          annotation.yvwgk(m_viewXY);
        }

        if (!annotation.m_bVisible || annotation.cjklr != axis || annotation.m_bBehind != behind || annotation.m_bRenderBehindAxes != behindAxes)
        {
          continue;
        }

        // cjmer is emptied before rendering, so the AddRange below only picks up items present
        // after this render and nothing from an earlier pass.
        annotation.cjmer.Clear();

        // An Empty rectangle from RenderAnnotation counts as not rendered, and such an annotation
        // adds no text items.
        if (this.RenderAnnotation(min, max, startIndex, endIndex, clipRect, annotation, range) != RectangleRD.Empty)
        {
          if (annotation.m_bLayerGrouping)
          {
            textItems.AddRange(annotation.cjmer);
          }
        }
      }

      // Runs even when no grouped annotation was rendered, in which case an empty list is passed.
      wtenx.DrawTexts(textItems);
    }

    /// <summary>
    /// Sets the cached title size of each visible X and Y axis to -1. Hidden axes keep their value.
    /// A null view or a null axis list is skipped.
    /// </summary>
    private void ResetAxisTitleSizes()
    {
      if (m_viewXY == null)
      {
        return;
      }

      if (m_viewXY.m_listXAxes != null)
      {
        foreach (Axes.AxisX axisX in m_viewXY.m_listXAxes)
        {
          if (axisX.m_bVisible)
          {
            axisX.m_title.cjkzr = -1f;
          }
        }
      }

      if (m_viewXY.m_listYAxes != null)
      {
        foreach (Axes.AxisY axisY in m_viewXY.m_listYAxes)
        {
          if (axisY.m_bVisible)
          {
            axisY.m_title.cjkzr = -1f;
          }
        }
      }
    }

    /// <summary>
    /// Starts tile fetching for visible tile layers on one side of the vector map, with the clip
    /// set to the graph area and the transform reset. Clip and transform are saved first and
    /// restored at the end.
    /// </summary>
    private void StartMapLayerFetching(bool aboveVectorMap)
    {
      if (m_viewXY == null || m_viewXY.m_map == null || m_viewXY.m_map.m_listTileLayers == null)
      {
        return;
      }

      RectangleRD rectClipSave = wtenx.GetClipRectangle();
      wtenx.SetClipRectangle(m_viewXY.cjkrp);

      Matrix matrixSave;
      if (wtenw.yphqk == fxpkg.wayrw)
      {
        matrixSave = wtenx.brtwb.xtadd;
      }
      else
      {
        matrixSave = wtenx.brtwa.Transform;
      }

      // When yphqk is None the transform is not reset; the save and restore still go through
      // brtwa.
      if (wtenw.yphqk != fxpkg.None)
      {
        if (wtenw.yphqk == fxpkg.wayrw)
        {
          wtenx.brtwb.rscbt();
        }
        else
        {
          wtenx.brtwa.ResetTransform();
        }
      }

      //Start fetching tiles.
      foreach (Arction.Wpf.Charting.Maps.TileLayer tileLayer in m_viewXY.m_map.m_listTileLayers)
      {
        // Only layers whose m_bAboveVectorMap matches the argument are started, so above and below
        // layers are handled by separate calls.
        if (tileLayer.m_bVisible && (tileLayer.m_bAboveVectorMap == aboveVectorMap))
        {
          tileLayer.ghylt(false);
        }
      }

      //Restore to previous transform.
      if (wtenw.yphqk == fxpkg.wayrw)
      {
        wtenx.brtwb.xtadd = matrixSave;
      }
      else
      {
        wtenx.brtwa.Transform = matrixSave;
      }

      wtenx.SetClipRectangle(rectClipSave);
    }

    /// <summary>
    /// Draws a caption naming the tile source in the lower right of the chart when any Satellite or
    /// Map tile layer is visible. It reuses the annotation wtemw and restores the transform
    /// afterwards.
    /// </summary>
    private void RenderBuildVersionOnGraph()
    {
      Matrix matrixSave = null;
      if (wtenw.yphqk == fxpkg.wayrw)
      {
        matrixSave = wtenx.brtwb.xtadd;
      }
      else
      {
        matrixSave = wtenx.brtwa.Transform;
      }

      //Map tile source info text.
      bool satelliteMapVisible = false;
      bool mapTileLayerVisible = false;
      // Layer types other than Satellite and Map do not affect the caption.
      if (m_viewXY != null && m_viewXY.m_map != null && m_viewXY.m_map.m_listTileLayers.Count > 0)
      {
        foreach (Arction.Wpf.Charting.Maps.TileLayer tileLayer in m_viewXY.m_map.m_listTileLayers)
        {
          if (tileLayer.m_bVisible)
          {
            if (tileLayer.m_layerType == Arction.Wpf.Charting.Maps.TileLayer.LayerType.Satellite)
            {
              satelliteMapVisible = true;
            }
            else if (tileLayer.m_layerType == Arction.Wpf.Charting.Maps.TileLayer.LayerType.Map)
            {
              mapTileLayerVisible = true;
            }
          }
        }
      }

      if (satelliteMapVisible || mapTileLayerVisible)
      {
        string infoText = "";
        // Item1 of GetProductNamesAndOther supplies the product name appended to the caption.
        string satelliteProduct = m_viewXY.m_map.GetProductNamesAndOther().Item1;
        // Picks the text prefix: satellite only, map together with satellite, or map only each use
        // their own key.
        if (satelliteMapVisible && !mapTileLayerVisible)
          infoText = fxpqt.yfrbm(26530) + satelliteProduct;

        if (mapTileLayerVisible)
        {
          if (satelliteMapVisible)
            infoText = fxpqt.yfrbm(26546) + satelliteProduct;
          else
            infoText = fxpqt.yfrbm(26507) + satelliteProduct;
        }

        this.wtemw.m_strText = infoText;

        if (this.wtemw != null)
        {
          if (this.wtemw.m_textStyle.mohtf != null)
          {
            // The previous font resource is disposed before a new one is created from the default
            // font, since this runs on every render.
            this.wtemw.m_textStyle.mohtf.Dispose();
          }
          this.wtemw.m_textStyle.cjkkm = ExtensionsClass.ToWpfFontRD(ExtensionsClass.DefaultFont());
          this.wtemw.m_textStyle.mohtf = ExtensionsClass.CreateFontResource(this.wtemw.m_textStyle.cjkkm, this.wtemw.m_textStyle);

          // Screen-coordinate position and sizing keep the caption fixed in pixels, independent of
          // axis ranges.
          this.wtemw.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
          this.wtemw.m_sizing = AnnotationXYSizing.ScreenCoordinates;

          //in the lower right corner of chart
          this.wtemw.m_shadow.m_bVisible = false;
          this.wtemw.m_textStyle.cjkkl = Arction.RenderingDefinitions.ColorRD.Black;
          this.wtemw.m_textStyle.m_shadow.m_style = TextShadowStyle.HighContrast;
          this.wtemw.m_textStyle.m_shadow.cjkmx = Arction.RenderingDefinitions.ColorRD.FromArgb(100, 255, 255, 255);
          this.wtemw.m_bAllowDragging = false;

          this.wtemw.m_fill.m_enumStyle = RectFillStyle.None;

          this.wtemw.m_bBorderVisible = false;
          this.wtemw.m_lineStyleArrow.cjkkl = Arction.RenderingDefinitions.ColorRD.Transparent;
          wtemw.yvwgk(m_viewXY);
        }

        // wtejf measures the text with the annotation's font. The box is padded by 5 in each
        // direction.
        RectangleRD rectMeasure = wtejf.Invoke(wtemw.m_strText, wtemw.m_textStyle.cjkkm);
        wtemw.m_sizeScreenCoords = new SizeDoubleXY(wtemw, rectMeasure.Width + 5.0f, rectMeasure.Height + 5.0f);

        // Example: wtefr 800, right margin 10 and measured width 95 give a box width of 100, so X
        // = 800 - 10 - 50 - 5 = 735. Y uses the unpadded height: wtefq 600, bottom margin 30 and
        // height 15 give 557.5.
        float pointX = (float)(wtefr - m_viewXY.m_iMarginRight - (wtemw.m_sizeScreenCoords.m_dWidth / 2.0) - 5.0);
        float pointY = (float)(wtefq - m_viewXY.m_iMarginBottom - (rectMeasure.Height / 2.0) - 5.0);
        wtemw.m_pnLocationScreenCoords = new PointDoubleXY(wtemw, pointX, pointY);
        wtemw.cjmdf[0] = true;

        // Rendered over its axis's full range, with indices 0..1 and no clip rectangle.
        RenderAnnotation(wtemw.cjklr.m_dMinimum, wtemw.cjklr.m_dMaximum, 0, 1, RectangleRD.Empty, wtemw, null);
      }

      if (wtenw.yphqk == fxpkg.wayrw)
      {
        wtenx.brtwb.xtadd = matrixSave;
      }
      else
      {
        wtenx.brtwa.Transform = matrixSave;
      }
    }

    /// <summary>
    /// Draws the vector map in order: background images, every layer in priority order, then city
    /// markers and labels on top. Nothing is drawn without a view, a device or a layer array cjlom.
    /// </summary>
    private void RenderMap()
    {
      if (m_viewXY == null || wtenx == null)
      {
        return;
      }

      Map map = m_viewXY.m_map;
      if (map.cjlom == null)
      {
        return;
      }

      RenderMapBackgrounds(map);
      wtenx.SetClipRectangle(m_viewXY.cjkrp);
      // Passes the whole range of draw-order positions, so all layers are considered.
      RenderMapLayers(map, 0, map.cjlom.Length - 1);
      RenderExtraMapLayers(map);
    }

    /// <summary>
    /// Stretches each visible background image over its longitude and latitude bounds. Longitudes
    /// go through the X axis, latitudes through cjkwc.tgprq.
    /// </summary>
    private void RenderMapBackgrounds(Map map)
    {
      Axes.AxisX axisX = map.cjkwb;
      int backgroundCount = map.m_listBackground.Count;

      for (int i = 0; i < backgroundCount; i++)
      {
        MapBackground background = map.m_listBackground[i];
        if (background == null || !background.m_bVisible || background.m_image == null)
        {
          continue;
        }

        float left = axisX.ValueToCoord(background.m_dLongitudeMin, true);
        float right = axisX.ValueToCoord(background.m_dLongitudeMax, true);
        float bottom = map.cjkwc.tgprq(background.m_dLatitudeMin);
        float top = map.cjkwc.tgprq(background.m_dLatitudeMax);
        // The swap keeps bottom at least top, so the height is positive whichever way the latitude
        // axis runs. Example: bottom 100 and top 300 become 300 and 100, giving a height of 200.
        if (bottom < top)
        {
          float swap = bottom;
          bottom = top;
          top = swap;
        }

        // Origin 0.5, 0.5 places the bitmap by its center at the midpoint of the converted bounds.
        PointFloat origin = new PointFloat(0.5f, 0.5f);
        PointFloat center = new PointFloat((left + right) / 2f, (bottom + top) / 2f);
        SizeFloat size = new SizeFloat(right - left, bottom - top);

        BitmapFill bitmapFill = new BitmapFill(null);
        Bitmap bitmap = BitmapDataWinForms.GetImage(background.cjlpu);
        bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
        bitmapFill.cjkjz = ColorRD.White;
        IBitmapData bitmapData = new BitmapDataWinForms(bitmap);
        // A fill is built per image and disposed right after its draw.
        bitmapFill.m_image = ConversionRoutines.I(BitmapFrame.Create(fxpjk.fplmw(bitmapData)));

        wtenx.SetClipRectangle(m_viewXY.cjkrp);
        wtenx.DrawBitmapFill(origin, center, size, bitmapFill, 0d, 0f);
        bitmapFill.Dispose();
      }
    }

    /// <summary>
    /// Draws positions firstIndex..lastIndex of a priority-based draw order. An empty range, a null
    /// view or missing item data (cjkry) draws nothing.
    /// </summary>
    private void RenderMapLayers(Map map, int firstIndex, int lastIndex)
    {
      if (lastIndex < firstIndex || m_viewXY == null)
      {
        return;
      }

      if (m_viewXY.cjkry == null)
      {
        return;
      }

      wtenx.SetClipRectangle(m_viewXY.cjkrp);

      //Order the layers by priority.
      int layerCount = map.cjlom.Length;
      List<int> priorities = new List<int>(layerCount);
      for (int i = 0; i < layerCount; i++)
      {
        if (map.cjlom[i] != null)
        {
          priorities.Add(map.cjlom[i].m_iPriority);
        }
      }

      // Each round finds the lowest remaining priority and puts all layers with it into drawOrder
      // from the back. Higher priorities are collected for the next round. Example: priorities
      // [2,0,1] give drawOrder [0,2,1], so priority 0 is drawn last and ends up on top.
      int orderIndex = layerCount - 1;
      int[] drawOrder = new int[layerCount];
      while (0 < priorities.Count)
      {
        int minPriority = int.MaxValue;
        for (int i = 0; i < priorities.Count; i++)
        {
          if (priorities[i] < minPriority)
          {
            minPriority = priorities[i];
          }
        }

        priorities.Clear();
        for (int i = 0; i < map.cjlom.Length; i++)
        {
          if (map.cjlom[i] == null)
          {
            continue;
          }

          int priority = map.cjlom[i].m_iPriority;
          if (priority == minPriority)
          {
            // Among equal priorities the higher layer index gets the earlier slot: two layers with
            // priority 1 give drawOrder [1,0].
            drawOrder[orderIndex--] = i;
          }
          else if (minPriority < priority)
          {
            priorities.Add(priority);
          }
        }
      }

      for (int orderPos = firstIndex; orderPos <= lastIndex; orderPos++)
      {
        int layerIndex = drawOrder[orderPos];
        if (map.cjlom[layerIndex] == null || !map.cjlom[layerIndex].m_bVisible)
        {
          continue;
        }

        MapLayer layer = map.cjlom[layerIndex];
        bool fillVisible = false;
        bool showLine = false;
        LineStyle lineStyle = null;

        // Per-type options supply fill visibility, line visibility and the shared line style.
        // River and road layers never fill and show lines unless their draw style is Off.
        switch (layer.m_layerType)
        {
          case MapLayer.LayerType.Lake:
            fillVisible = map.m_lakeOptions.m_bFillVisible;
            showLine = map.m_lakeOptions.m_bShowLine;
            lineStyle = map.m_lakeOptions.m_lineStyle;
            break;
          case MapLayer.LayerType.Land:
            fillVisible = map.m_landOptions.m_bFillVisible;
            showLine = map.m_landOptions.m_bShowLine;
            lineStyle = map.m_landOptions.m_lineStyle;
            break;
          case MapLayer.LayerType.River:
            showLine = (layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
            lineStyle = map.m_riverOptions.m_lineStyle;
            break;
          case MapLayer.LayerType.Road:
            showLine = (layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
            lineStyle = map.m_roadOptions.m_lineStyle;
            break;
          case MapLayer.LayerType.Other:
            fillVisible = map.m_otherOptions.m_bFillVisible;
            showLine = map.m_otherOptions.m_bShowLine;
            lineStyle = map.m_otherOptions.m_lineStyle;
            break;
        }

        // Individual draw style clears the shared style and forces lines on, so every line or
        // region supplies its own style.
        if (layer is RegionLayer)
        {
          if ((layer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Individual)
          {
            lineStyle = null;
            showLine = true;
          }
        }
        else if (layer is LineLayer && (layer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Individual)
        {
          lineStyle = null;
          showLine = true;
        }

        // If the layer's first item is a Region, the whole layer is drawn as regions. Otherwise
        // lines from cjkrz are drawn, and only when showLine is set.
        MapItem[] items = m_viewXY.cjkry[layerIndex];
        if (items != null && items.Length != 0 && items[0] is Maps.Region)
        {
          int itemCount = items.Length;
          for (int k = 0; k < itemCount; k++)
          {
            RenderMapRegion(map, layer, fillVisible, showLine, false, items[k] as Maps.Region);
          }
        }
        else if (showLine && m_viewXY.cjkrz != null && m_viewXY.cjkrz[layerIndex] != null)
        {
          Maps.Line[] lines = m_viewXY.cjkrz[layerIndex];
          LineLayer lineLayer = layer as LineLayer;
          if (lines == null)
          {
            continue;
          }

          int lineCount = lines.Length;
          for (int k = 0; k < lineCount; k++)
          {
            Maps.Line line = lines[k];
            if (lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
            {
              lineStyle = line.m_lineStyle;
            }

            // Auto width divides 18 by the larger of the X span and the latitude span, clamped to
            // 0.5..10. Examples: a 36-degree view gives 0.5, 3.6 gives 5, 0.9 gives 20 and is
            // clamped to 10.
            float widthCoeff = (float)lineLayer.m_dLineWidthCoeff;
            if (lineLayer.m_bAutoAdjustLineWidth)
            {
              double latitudeMax = map.cjkwc.m_dMaximum;
              double latitudeMin = map.cjkwc.m_dMinimum;
              double range = map.cjkwb.m_dMaximum - map.cjkwb.m_dMinimum;
              if (range < latitudeMax - latitudeMin)
              {
                range = latitudeMax - latitudeMin;
              }

              widthCoeff = 18f / (float)range;
              if (widthCoeff < 0.5f)
              {
                widthCoeff = 0.5f;
              }
              else if (10f < widthCoeff)
              {
                widthCoeff = 10f;
              }
            }

            // Width is the line's own width times the coefficient. A zero width falls back to the
            // coefficient, and the result is capped at 10 (width 3 with coefficient 5 gives 10).
            // It is written into the shared style only for this line and restored afterwards, so
            // the options keep their configured width.
            float originalWidth = (float)lineStyle.m_dWidth;
            float lineWidth = (float)(line.m_lineStyle.m_dWidth * widthCoeff);
            if (lineWidth == 0f)
            {
              lineWidth = widthCoeff;
            }
            if (10f < lineWidth)
            {
              lineWidth = 10f;
            }
            lineStyle.m_dWidth = lineWidth;

            float segmentTop = 0f;
            float segmentHeight = 0f;
            // The Y axis segment top and height, together with the X range, are used by tfadj to
            // turn each part of the line into screen points. Each part is drawn as its own
            // geometry.
            map.cjkwc.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

            int partCount = line.cjloe.Length;
            for (int part = 0; part < partCount; part++)
            {
              PointFloat[] points = m_viewXY.tfadj(line.cjloe[part], segmentTop, segmentHeight, map.cjkwb.m_dMinimum, map.cjkwb.m_dMaximum, map.cjkwb, map.cjkwc);
              wtenx.DrawGeometry(wtenx.CreateLineGeometry(points, false, lineStyle, true), true);
            }

            lineStyle.m_dWidth = originalWidth;
          }
        }
      }
    }

    /// <summary>
    /// Fills a region through a clip built from its polygons, then outlines it. A region without
    /// polygons draws nothing.
    /// </summary>
    private void RenderMapRegion(Map map, MapLayer layer, bool fillVisible, bool showLine, bool highlight, Maps.Region region)
    {
      if (region.cjlqh == null || region.cjlqh.Count == 0)
      {
        return;
      }

      wtenx.SetClipRectangle(m_viewXY.cjkrp);

      float segmentTop = 0f;
      float segmentHeight = 0f;
      map.cjkwc.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

      if (fillVisible)
      {
        // Option fills are used only when the region layer's draw style is Options; any other case
        // falls back to the region's own m_fillArea.
        Fill fill = null;
        switch (layer.m_layerType)
        {
          case MapLayer.LayerType.Lake:
            if ((layer as RegionLayer).m_drawStyleRegion == Map.DrawStyle.Options)
            {
              fill = map.m_lakeOptions.m_fill;
            }
            break;
          case MapLayer.LayerType.Land:
            if ((layer as RegionLayer).m_drawStyleRegion == Map.DrawStyle.Options)
            {
              fill = map.m_landOptions.m_fill;
            }
            break;
          case MapLayer.LayerType.Other:
            if ((layer as RegionLayer).m_drawStyleRegion == Map.DrawStyle.Options)
            {
              fill = map.m_otherOptions.m_fill;
            }
            break;
        }

        if (fill == null)
        {
          fill = region.m_fillArea;
        }

        wtenx.ResetClipRegion();

        // The area to mask spans the paper size, swapped for landscape and offset by -wtegj, when
        // page settings exist. Otherwise it spans wtefr by wtefq starting at the left and top
        // margins.
        float left = -wtegj.Left;
        float top = -wtegj.Top;
        float width = wtefr;
        float height = wtefq;
        if (wtefh != null)
        {
          width = wtefh.PaperSize.Width;
          height = wtefh.PaperSize.Height;
          if (wtefh.Landscape)
          {
            float swap = width;
            width = height;
            height = swap;
          }
        }
        else
        {
          left = m_viewXY.m_iMarginLeft;
          top = m_viewXY.m_iMarginTop;
        }

        //Areas outside the graph are excluded from the fill.
        RectangleRD rectTop = new RectangleRD(left, top, width, -top + m_viewXY.m_iMarginTop + 1f);
        RectangleRD rectBottom = new RectangleRD(left, wtefq - m_viewXY.m_iMarginBottom - 1, width, height + top - m_viewXY.m_iMarginBottom + 1f);
        RectangleRD rectLeft = new RectangleRD(left, top, -left + m_viewXY.m_iMarginLeft + 1f, height);
        RectangleRD rectRight = new RectangleRD(wtefr - m_viewXY.m_iMarginRight - 1, top, width + left - m_viewXY.m_iMarginRight + 1f, height);

        List<fxpqn> exclusions = new List<fxpqn>();
        exclusions.Add(wtenx.CreateRectangleGeometry(rectTop, 0d, ColorRD.White, ColorRD.White, 0d));
        exclusions.Add(wtenx.CreateRectangleGeometry(rectBottom, 0d, ColorRD.White, ColorRD.White, 0d));
        exclusions.Add(wtenx.CreateRectangleGeometry(rectLeft, 0d, ColorRD.White, ColorRD.White, 0d));
        exclusions.Add(wtenx.CreateRectangleGeometry(rectRight, 0d, ColorRD.White, ColorRD.White, 0d));

        Fill maskFill = new Fill(null);
        maskFill.cjkkl = ColorRD.White;
        maskFill.m_enumStyle = RectFillStyle.ColorOnly;

        int polygonCount = region.cjlqh.Count;
        fxpqn geometry = null;
        List<fxpqn> geometries = new List<fxpqn>(polygonCount);
        // A polygon whose cjlqf flag is false adds to the fill clip; one flagged true is excluded
        // from it, which cuts a hole.
        for (int k = 0; k < polygonCount; k++)
        {
          geometry = CreateRegionGeometry(region.cjlqh[k], maskFill);
          if (wtenw.yphqk == fxpkg.wayrw)
          {
            geometries.Add(geometry);
          }

          if (!region.cjlqf[k])
          {
            wtenx.AddClipGeometry(geometry);
          }
          else
          {
            exclusions.Add(geometry);
          }
        }

        // In this branch each polygon is painted directly after the clip is applied. The brush
        // color is always region.m_fillArea.cjkkl, and the collected exclusions are not used here.
        if (wtenw.yphqk == fxpkg.wayrw)
        {
          wtenx.ApplyClipRegion();
          System.Drawing.Brush brush = geometry.tjphx = new SolidBrush(ExtensionsClass.ToWinFormsColor(region.m_fillArea.cjkkl));
          foreach (fxpqn polygon in geometries)
          {
            polygon.tjphx = brush;
            wtenx.DrawGeometry(polygon, true);
          }
        }
        else
        {
          // Otherwise margins and holes are excluded, then the region's bounding box is filled
          // through the clip, so only polygon interiors receive paint. A box with zero width or
          // height skips the fill.
          int exclusionCount = exclusions.Count;
          for (int k = 0; k < exclusionCount; k++)
          {
            wtenx.ExcludeClipGeometry(exclusions[k]);
          }

          wtenx.ApplyClipRegion();

          RectangleRD bounds = new RectangleRD(region.DrawMinX, region.DrawMinY, region.DrawMaxX - region.DrawMinX, region.DrawMaxY - region.DrawMinY);
          if (0f < bounds.Width && 0f < bounds.Height)
          {
            FillRectangleWithClip(bounds, fill, false);
            wtenx.ResetClipRegion();
          }
        }

        maskFill.Dispose();
        // Restores the graph-area clip before the outline pass.
        wtenx.SetClipRectangle(m_viewXY.cjkrp);
      }

      bool drawLine = false;
      LineStyle lineStyle = null;
      // GetRegionLineStyle decides whether to outline and with which style. Outlines are drawn
      // only for RegionLayer layers, one geometry per polygon.
      GetRegionLineStyle(map, region, layer, ref drawLine, ref lineStyle);
      if (drawLine)
      {
        if (!(layer is RegionLayer))
        {
          return;
        }

        int polygonCount = region.cjlqh.Count;
        for (int k = 0; k < polygonCount; k++)
        {
          wtenx.DrawGeometry(wtenx.CreateLineGeometry(region.cjlqh[k], false, lineStyle, true), true);
        }
      }
    }

    /// <summary>
    /// Returns early when the map is Off or optimized and no intensity-series layer index is set
    /// (-1). Otherwise extra layers are drawn only while this axis is the map's X axis cjkwb.
    /// </summary>
    private void RenderMapLayersOnAxisX(Axes.AxisX axis)
    {
      Map map = m_viewXY.m_map;
      if (((map.m_mapType == Map.MapType.Off) || (map.m_drawOptimization != Map.RenderingOptimization.None)) &&
         (map.m_iRenderIntensitySeriesBeforeLayerIndex == -1))
        return;

      if (map.cjkwb == axis)
        RenderExtraMapLayers(map);
    }

    /// <summary>
    /// Draws city markers for each population category with that category's point style, then
    /// labels. A null cjlox means no markers.
    /// </summary>
    private void RenderExtraMapLayers(Map map)
    {
      wtenx.SetClipRectangle(m_viewXY.cjkrp);

      int categoryCount = m_viewXY.m_map.m_cityOptions.m_listPopulationCategories.Count;
      if (m_viewXY.m_map.cjlox == null)
        categoryCount = 0;

      for (int categIndex = 0; categIndex < categoryCount; categIndex++)
      {
        var cityMarkers = wtenx.CreatePointsGeometry(m_viewXY.m_map.cjlox[categIndex].ToArray().ToRenderingEng(), m_viewXY.m_map.m_cityOptions.m_listPopulationCategories[categIndex].m_pointStyle.ToXYMarkStyleType(), default(PointColoringTarget), null);
        wtenx.DrawGeometry(cityMarkers, true);
      }

      //render text
      int drawDataCount = wteme.Count;
      // With overlap suppression, the cached lists cjlpg (labels) and cjlph (shadows) are rebuilt
      // only while wtemd is true; otherwise the lists from an earlier call are reused. wteme,
      // wtemf, wtemg, wtemh and wtemi are read in parallel by the same index.
      if (!map.m_bOverlapLabels)
      {
        if (wtemd == true)
        {
          map.cjlpg = new List<BatchTextDrawItem>(drawDataCount);

          map.cjlph = new List<BatchTextDrawItem>(drawDataCount * 8);

          List<RectangleRD> rectangles = new List<RectangleRD>(drawDataCount);
          List<double> mapDrawAreaWidths = new List<double>(drawDataCount);

          int uniqueDrawItemCount = 0;

          // A label is kept first come, first served: it is dropped if MathRoutines.IsOverlapping
          // reports overlap with any label already kept, using each rectangle's width from wtemg.
          for (int i = 0; i < drawDataCount; i++)
          {
            BatchTextDrawItem drawItem = wteme[i];
            RectangleRD rect = wtemf[i];
            double width = wtemg[i];
            int layerIndex = wtemi[i];
            MapLayer layer = map.cjlom[layerIndex];

            bool exists = false;
            for (int k = 0; k < uniqueDrawItemCount; k++)
            {
              RectangleRD checkRect = rectangles[k];
              double checkRectWidth = mapDrawAreaWidths[k];
              if (MathRoutines.IsOverlapping(checkRect, checkRectWidth, rect, width))
              {
                exists = true;
                break;
              }
            }

            if (!exists)
            {
              map.cjlpg.Add(drawItem);
              rectangles.Add(rect);
              mapDrawAreaWidths.Add(width);

              map.cjlph.AddRange(wtemh[i].CreateShadowDrawItems(drawItem));

              uniqueDrawItemCount++;
            }
          }
        }
        // If the cache has never been built, no labels are drawn. Shadows go first so the labels
        // stay on top.
        if (map.cjlph != null)
        {
          if (0 < map.cjlph.Count)
            wtenx.DrawTexts(map.cjlph);

          wtenx.DrawTexts(map.cjlpg);
        }
      }
      else
      {
        // With overlap allowed, every label is drawn: all shadows first, then all texts.
        List<BatchTextDrawItem> shadowItems = new List<BatchTextDrawItem>(drawDataCount * 8);

        for (int i = 0; i < drawDataCount; i++)
        {
          BatchTextDrawItem drawItem = wteme[i];
          RectangleRD rect = wtemf[i];
          int layerIndex = wtemi[i];
          
          shadowItems.AddRange(wtemh[i].CreateShadowDrawItems(drawItem));
        }

        if (0 < shadowItems.Count)
            wtenx.DrawTexts(shadowItems);

        wtenx.DrawTexts(wteme);
      }
    }
  }
}
