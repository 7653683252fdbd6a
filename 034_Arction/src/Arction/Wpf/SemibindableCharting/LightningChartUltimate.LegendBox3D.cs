/*
 * Draws the 3D view's legend box and measures its items. RenderLegendBox3D builds two parallel
 * lists each frame: display entries, which mix optional category headings with series titles, and
 * the series those entries describe. It then walks a grid of cells and dispatches each cell to a
 * heading, point-line/bar or surface drawing routine. Text from every cell goes into one batch
 * that is drawn at the end, clipped to the legend box. MeasureLegendBox3DSeriesItem and
 * MeasurePaletteValueTexts grow ref-passed running maxima, so calling them once per series leaves
 * the largest sizes. CreateSurfaceLegendFill turns a surface fill style and palette step into a
 * Fill.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Series3D;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Views;
using Arction.Wpf.SemibindableCharting.Views.View3D;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.Wpf.SemibindableCharting
{
  public sealed partial class LightningChartUltimate : ContentControl, IWeakEventListener, IChartNode, A.A, IDisposable
  {
    /// <summary>
    /// Renders the legend only when a renderer exists and the legend box is present and visible. It
    /// temporarily changes anti-aliasing, shading and clipping, and changes them back at the end.
    /// The layout argument supplies grid dimensions and flags, and several of its fields are passed
    /// by ref so the drawing helpers can update them.
    /// </summary>
    private void RenderLegendBox3D(global::A.ZH layout)
    {
      // With nothing to draw, this returns before any render state is touched, so no restore is
      // needed.
      if (this.m_rd == null || this.m_view3D.m_legendBox3D == null || !this.m_view3D.m_legendBox3D.m_bVisible)
        return;

      // Disable anti-aliasing
      this.m_rd.EnableAntiAlias(false);

      // With flat shading on, Gouraud shading is used while the legend is drawn and Flat is set
      // again after the items are done.
      if (this.m_view3D.m_bUseFlatShading)
        this.m_rd.SetRenderState(RenderState.ShadeMode, ShadeMode.Gouraud);

      List<SurfaceSeries3DBase> a3dSurface = this.m_view3D.GetAll3DSurfaceSeries();
      List<SeriesBase3D> a3d = this.m_view3D.GetAll3DSeries();

      LegendBox3D legendBox3D = this.m_view3D.m_legendBox3D;

      // The call fills in the legend box's F and H from the view when either one is still null,
      // before anything reads them.
      if (legendBox3D.F == null || legendBox3D.H == null)
        legendBox3D.XDC(this.m_view3D);

      // Passed to the item-placement call of the row-wise layouts.
      bool bHasSurfaceSeries = 0 < a3dSurface.Count;

      // With no 3D series at all, only the state changes at the end take effect.
      if (0 < a3d.Count)
      {
        ZYC(legendBox3D, layout.A, layout.C, layout.F, layout.H, layout.I, false);

        // Counts consumed entries of listSeries, which holds series only, while iItemIndex counts
        // entries of listLegendBoxItemInformation, which can also hold headings. The two advance
        // together only on series cells.
        int iSerieIndex = 0;

        List<global::A.JH> listLegendBoxItemInformation = new List<global::A.JH>();
        List<SeriesBase3D> listSeries = new List<SeriesBase3D>();
        // Filled only in the point-line loop.
        List<Tuple<global::A.JH, Object>> listLegendBoxPointSeries = new List<Tuple<global::A.JH, Object>>();

        // SeriesType grouping lists point-line, bar, waterfall, surface-grid and surface-mesh
        // series in that fixed order. Each group is optionally preceded by a heading entry, built
        // with true as its last argument, when the matching layout flag is set.
        if (legendBox3D.m_enumCategorization == LegendBox3DCategorization.SeriesType)
        {
          if (layout.GC)
            listLegendBoxItemInformation.Add(new global::A.JH(legendBox3D.YVB, Rectangle.Empty, true));

          // A null point-line list falls back to ZB<PointLineSeries3D>.A so the loop can still
          // run.
          IList<PointLineSeries3D> listPointLineSeries3D = this.m_view3D.m_listPointLineSeries3D ?? global::A.ZB<PointLineSeries3D>.A;
          foreach (PointLineSeries3D pointLineSeries3d in listPointLineSeries3D)
          {
            // Hidden series add neither an entry nor a series, so the two lists stay in step.
            if (!pointLineSeries3d.m_bShowInLegendBox)
              continue;

            listLegendBoxItemInformation.Add(new global::A.JH(pointLineSeries3d.m_title.m_strTitleText, Rectangle.Empty, false));
            listSeries.Add(pointLineSeries3d);
            listLegendBoxPointSeries.Add(new Tuple<global::A.JH, Object>(new global::A.JH(pointLineSeries3d.m_title.m_strTitleText, Rectangle.Empty, false), pointLineSeries3d));
          }

          if (layout.VB)
            listLegendBoxItemInformation.Add(new global::A.JH(legendBox3D.XVB, Rectangle.Empty, true));

          // The bar list gets the same null fallback as the point-line list.
          IList<BarSeries3D> listBarSeries3D = this.m_view3D.m_listBarSeries3D ?? global::A.ZB<BarSeries3D>.A;
          foreach (BarSeries3D barSeries3d in listBarSeries3D)
          {
            if (!barSeries3d.m_bShowInLegendBox)
              continue;

            listLegendBoxItemInformation.Add(new global::A.JH(barSeries3d.m_title.m_strTitleText, Rectangle.Empty, false));
            listSeries.Add(barSeries3d);
          }

          if (layout.HC)
            listLegendBoxItemInformation.Add(new global::A.JH(legendBox3D.WVB, Rectangle.Empty, true));

          // The waterfall, grid and mesh loops use the view's lists directly, with no null
          // fallback.
          foreach (WaterfallSeries3D waterfallSeries3d in this.m_view3D.m_listWaterfallSeries3D)
          {
            if (!waterfallSeries3d.m_bShowInLegendBox)
              continue;

            listLegendBoxItemInformation.Add(new global::A.JH(waterfallSeries3d.m_title.m_strTitleText, Rectangle.Empty, false));
            listSeries.Add(waterfallSeries3d);
          }

          if (layout.IC)
            listLegendBoxItemInformation.Add(new global::A.JH(legendBox3D.ZVB, Rectangle.Empty, true));

          foreach (SurfaceGridSeries3D surfaceGridSeries3d in this.m_view3D.m_listSurfaceGridSeries3D)
          {
            if (!surfaceGridSeries3d.m_bShowInLegendBox)
              continue;

            listLegendBoxItemInformation.Add(new global::A.JH(surfaceGridSeries3d.m_title.m_strTitleText, Rectangle.Empty, false));
            listSeries.Add(surfaceGridSeries3d);
          }

          if (layout.JC)
            listLegendBoxItemInformation.Add(new global::A.JH(legendBox3D.AWB, Rectangle.Empty, true));

          foreach (SurfaceMeshSeries3D surfaceMeshSeries3d in this.m_view3D.m_listSurfaceMeshSeries3D)
          {
            if (!surfaceMeshSeries3d.m_bShowInLegendBox)
              continue;

            listLegendBoxItemInformation.Add(new global::A.JH(surfaceMeshSeries3d.m_title.m_strTitleText, Rectangle.Empty, false));
            listSeries.Add(surfaceMeshSeries3d);
          }
        }
        else
        {
          // Without SeriesType grouping there are no headings, and series keep the order
          // GetAll3DSeries returns. The title is looked up by type before the visibility check.
          foreach (SeriesBase3D s in a3d)
          {
            SeriesTitle3DBase title = null;

            if (s is SurfaceSeries3DBase)
              title = (s as SurfaceSeries3DBase).m_title;
            else if (s is BarSeries3D)
              title = (s as BarSeries3D).m_title;
            else if (s is PointLineSeries3D)
              title = (s as PointLineSeries3D).m_title;

            if (!s.m_bShowInLegendBox)
              continue;

            listLegendBoxItemInformation.Add(new global::A.JH(title.m_strTitleText, Rectangle.Empty, false));
            listSeries.Add(s);
          }
        }

        List<BatchTextDrawItem> listOfBatchAdditions = new List<BatchTextDrawItem>();

        int iItemIndex = 0;

        // These two layouts fill the grid row by row: i walks layout.J and j walks layout.L in the
        // inner loop. The else branch swaps the loops and fills column by column.
        if (legendBox3D.m_layout == LegendBoxLayout.VerticalAutomatic || legendBox3D.m_layout == LegendBoxLayout.HorizontalRowSpan)
        {
          // The scroll offsets are truncated to whole pixels, and a missing scroll bar counts as
          // zero offset.
          Int32 horizontalScroll = legendBox3D.m_horizontalScrollBar != null ? (int)legendBox3D.m_horizontalScrollBar.Value : 0;
          Int32 verticalScroll = legendBox3D.m_verticalScrollBar != null ? (int)legendBox3D.m_verticalScrollBar.Value : 0;

          for (Int32 i = 0; i < layout.J; i++)
          {
            for (Int32 j = 0; j < layout.L; j++)
            {
              // The break only leaves the inner loop, but every later outer pass breaks at once,
              // so the remaining cells stay empty.
              if (iItemIndex >= listLegendBoxItemInformation.Count || iSerieIndex >= listSeries.Count)
                break;

              bool bNextSeries;

              // Heading entries are drawn by OYC, which reports through bNextSeries whether the
              // series index should move on.
              if (listLegendBoxItemInformation[iItemIndex].F)
              {
                OYC(legendBox3D, layout.A, layout.C, j, i, layout.M, layout.K, horizontalScroll, verticalScroll, layout.I, layout.GB, legendBox3D.m_colorCategory, listLegendBoxItemInformation, iItemIndex, out bNextSeries, listOfBatchAdditions);
              }
              else
              {
                // A series cell always consumes exactly one series.
                bNextSeries = true;
                Object seriesObject = listSeries[iSerieIndex];
                Color colorSeriesTitle = legendBox3D.m_colorSeriesTitle;

                // When series title colours are enabled, the colour comes from the series' TFC()
                // instead of the legend box's shared title colour.
                if (legendBox3D.m_bUseSeriesTitlesColors && seriesObject is SeriesBase3D)
                  colorSeriesTitle = (seriesObject as SeriesBase3D).TFC();

                // Outputs the item size, marker size and the marker centres for both kinds of
                // marker. It also updates layout.KB in place, so the next cell sees the new value.
                BYC(legendBox3D, layout.A, layout.C, layout.I, horizontalScroll, verticalScroll, i, j, layout.K, layout.M, layout.O, layout.KC, bHasSurfaceSeries, out var legendBoxItemWidth, out var legendBoxItemHeight, out var legendboxMarkerDimX, out var legendboxMarkerDimY, out var legendboxMarkerCenterX, out var legendboxMarkerCenterY, out var surfaceMarkerCenterX, out var surfaceMarkerCenterY, ref layout.KB);

                // Point-line and bar series share one drawing routine. Every other series in the
                // list is treated as a surface, and its palette, fill and units title are passed
                // to EYC.
                if (listSeries[iSerieIndex] is PointLineSeries3D || listSeries[iSerieIndex] is BarSeries3D)
                  LDD(legendBox3D, listSeries[iSerieIndex], listLegendBoxItemInformation[iItemIndex].A, colorSeriesTitle, layout.HB, legendboxMarkerDimX, legendboxMarkerDimY, legendBox3D.PTB, legendboxMarkerCenterX, legendboxMarkerCenterY, layout.NB, layout.OB, legendBoxItemWidth, legendBoxItemHeight, legendBox3D.m_bShowCheckboxes, ref listOfBatchAdditions);
                else
                {
                  SurfaceSeries3DBase surfaceSeries3d = listSeries[iSerieIndex] as SurfaceSeries3DBase;

                  EYC(surfaceMarkerCenterX, surfaceMarkerCenterY, legendboxMarkerDimX, legendboxMarkerDimY, surfaceSeries3d, layout.HB, surfaceSeries3d.m_bVisible, surfaceSeries3d.m_bShowInLegendBox, surfaceSeries3d.m_dContourLineWidth, surfaceSeries3d.m_toneColor, surfaceSeries3d.m_fillStyle, surfaceSeries3d.m_title, surfaceSeries3d.m_palette, surfaceSeries3d.DF.m_units != null ? surfaceSeries3d.DF.m_units.m_strTitleText : null, 4, layout.P, ref layout.KB, ref layout.LB, ref layout.MB, listLegendBoxItemInformation, listOfBatchAdditions, legendBox3D);
                }
              }

              if (bNextSeries)
                ++iSerieIndex;

              // Every cell, heading or series, moves to the next display entry.
              ++iItemIndex;
            }
          }

          // Neat clipping
          {
            // The batched text is drawn once, clipped to the legend box rectangle, so text from
            // scrolled items cannot spill outside it. The batch is skipped when that rectangle has
            // no area, and the previous clip rectangle is put back afterwards.
            RectangleF screenRect = IKD(legendBox3D, false);
            if (0 < screenRect.Height && 0 < screenRect.Width)
            {
              RectangleF oldClipping = this.m_rd.GetClipRect();
              this.m_rd.SetClipRect(screenRect);
              this.m_rd.DrawRotatedStringBatch(listOfBatchAdditions, false);
              this.m_rd.SetClipRect(oldClipping);
            }
          }
        }
        else
        {
          Int32 horizontalScroll = legendBox3D.m_horizontalScrollBar != null ? (int)legendBox3D.m_horizontalScrollBar.Value : 0;
          Int32 verticalScroll = legendBox3D.m_verticalScrollBar != null ? (int)legendBox3D.m_verticalScrollBar.Value : 0;

          // Column-major order: the inner loop walks i over layout.J, so entries run down a column
          // before moving to the next one.
          for (Int32 j = 0; j < layout.L; j++)
          {
            for (Int32 i = 0; i < layout.J; i++)
            {
              if (iItemIndex >= listLegendBoxItemInformation.Count || iSerieIndex >= listSeries.Count)
                break;

              bool bNextSeries;

              if (listLegendBoxItemInformation[iItemIndex].F)
              {
                OYC(legendBox3D, layout.A, layout.C, j, i, layout.M, layout.K, horizontalScroll, verticalScroll, layout.I, layout.GB, legendBox3D.m_colorCategory, listLegendBoxItemInformation, iItemIndex, out bNextSeries, listOfBatchAdditions);
              }
              else
              {
                bNextSeries = true;
                Color colorSeriesTitle = legendBox3D.m_colorSeriesTitle;

                // In this layout only point-line and bar titles take their own colour, read from
                // the title's m_color. Surface titles keep the legend box colour.
                if (legendBox3D.m_bUseSeriesTitlesColors)
                {
                  PointLineSeries3D plS3d = listSeries[iSerieIndex] as PointLineSeries3D;
                  BarSeries3D barS3d = listSeries[iSerieIndex] as BarSeries3D;

                  if (plS3d != null)
                    colorSeriesTitle = plS3d.m_title.m_color;
                  else if (barS3d != null)
                    colorSeriesTitle = barS3d.m_title.m_color;
                }

                // Like the row-wise path, but it uses CYC and passes layout.EC instead of the
                // surface-presence flag.
                CYC(legendBox3D, layout.A, layout.C, layout.I, horizontalScroll, verticalScroll, i, j, layout.K, layout.M, layout.O, layout.KC, layout.EC, out var legendBoxItemWidth, out var legendBoxItemHeight, out var legendboxMarkerDimX, out var legendboxMarkerDimY, out var legendboxMarkerCenterX, out var legendboxMarkerCenterY, out var surfaceMarkerCenterX, out var surfaceMarkerCenterY, ref layout.KB);

                // Surfaces are drawn only when DF is not null, because their units title and
                // reversal flag come from it. A surface without DF still consumes its cell and
                // series index.
                if (listSeries[iSerieIndex] is PointLineSeries3D || listSeries[iSerieIndex] is BarSeries3D)
                  LDD(legendBox3D, listSeries[iSerieIndex], listLegendBoxItemInformation[iItemIndex].A, colorSeriesTitle, layout.HB, legendboxMarkerDimX, legendboxMarkerDimY, legendBox3D.PTB, legendboxMarkerCenterX, legendboxMarkerCenterY, layout.NB, layout.OB, legendBoxItemWidth, legendBoxItemHeight, legendBox3D.m_bShowCheckboxes, ref listOfBatchAdditions);
                else if (listSeries[iSerieIndex].DF != null)
                {
                  SurfaceSeries3DBase surfaceSeries3d = listSeries[iSerieIndex] as SurfaceSeries3DBase;

                  // DYC takes layout.T and DF.m_bReversed on top of the arguments given to EYC in
                  // the row-wise path.
                  DYC(surfaceMarkerCenterX, surfaceMarkerCenterY, surfaceSeries3d, layout.HB, layout.T, surfaceSeries3d.DF.m_bReversed, legendboxMarkerDimX, legendboxMarkerDimY, surfaceSeries3d.m_bVisible, surfaceSeries3d.m_bShowInLegendBox, surfaceSeries3d.m_dContourLineWidth, surfaceSeries3d.m_toneColor, surfaceSeries3d.m_fillStyle, surfaceSeries3d.m_title, surfaceSeries3d.m_palette, surfaceSeries3d.DF.m_units != null ? surfaceSeries3d.DF.m_units.m_strTitleText : null, 4, layout.P, ref layout.KB, ref layout.LB, ref layout.MB, listLegendBoxItemInformation, listOfBatchAdditions, legendBox3D);
                }
              }

              if (bNextSeries)
                ++iSerieIndex;

              ++iItemIndex;
            }
          }

          // Neat clipping
          {
            RectangleF screenRect = IKD(legendBox3D, false);
            if (0 < screenRect.Height && 0 < screenRect.Width)
            {
              RectangleF oldClipping = this.m_rd.GetClipRect();
              this.m_rd.SetClipRect(screenRect);
              this.m_rd.DrawRotatedStringBatch(listOfBatchAdditions, false);
              this.m_rd.SetClipRect(oldClipping);
            }
          }
        }
      }

      // Restore flat shading
      if (this.m_view3D.m_bUseFlatShading)
        this.m_rd.SetRenderState(RenderState.ShadeMode, ShadeMode.Flat);

      // Clipping is reset to Rectangle.Empty and anti-aliasing is switched on, whatever their
      // state was on entry.
      this.m_rd.SetClipRect(Rectangle.Empty);

      this.m_rd.EnableAntiAlias(true);
    }

    /// <summary>
    /// Grows the shared maxima for one series: item width and height, title size and palette
    /// value-text sizes. itemWidth and the max fields only increase. On the non-scale paths
    /// itemHeight is set to this series' title height. With a visible surface scale, itemHeight can
    /// only grow.
    /// </summary>
    internal static void MeasureLegendBox3DSeriesItem(LegendBox3D legendBox, LightningChartUltimate.GD measureText, bool bCompactItem, ref int itemWidth, ref int itemHeight, ref int maxTitleWidth, ref int maxTitleHeight, ref int firstValueTextWidth, ref int lastValueTextWidth, ref int maxValueTextWidth, ref int maxValueTextHeight, SeriesBase3D series, ref Rectangle titleRect)
    {
      // Running horizontal sum of the item parts, starting with a 4-pixel margin.
      int iSpace = 4 /* space */;

      // True for VerticalAutomatic and HorizontalRowSpan, the same pair that picks the row-wise
      // render loop.
      bool bIsHorizontalLayout = legendBox.m_layout == LegendBoxLayout.VerticalAutomatic || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan;
      SeriesTitle3DBase title = null;
      // Stays true for non-surface series; it is only read when a surface scale is in use.
      bool isValueRangePaletteInUse = true;
      LegendBoxSurfaces surfaceAdditionalScale = null;
      ValueRangePalette valueRangePaletteForSeries = null;

      string format = "";

      if (series is PointLineSeries3D)
        title = (series as PointLineSeries3D).m_title;
      else if (series is BarSeries3D)
        title = (series as BarSeries3D).m_title;
      else if (series is SurfaceSeries3DBase)
      {
        SurfaceSeries3DBase surfaceSeries3d = series as SurfaceSeries3DBase;
        title = surfaceSeries3d.m_title;

        // Only a surface series with a visible surface scale takes the scale-based sizing below.
        if (legendBox.m_legendBoxSurfaceScale.m_bVisible)
          surfaceAdditionalScale = legendBox.m_legendBoxSurfaceScale;

        valueRangePaletteForSeries = surfaceSeries3d.m_palette;
        isValueRangePaletteInUse = global::A.TK.YB(valueRangePaletteForSeries);
      }

      if (title != null)
      {
        if (surfaceAdditionalScale != null)
        {
          // With the scale title on top the title keeps its orientation. In any other position its
          // width and height swap roles. A 80x14 title then raises maxTitleWidth to at least 14
          // and maxTitleHeight to at least 80.
          if (legendBox.m_legendBoxSurfaceScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
          {
            if (maxTitleWidth < titleRect.Width)
              maxTitleWidth = titleRect.Width;

            if (maxTitleHeight < titleRect.Height)
              maxTitleHeight = titleRect.Height;
          }
          else
          {
            if (maxTitleWidth < titleRect.Height)
              maxTitleWidth = titleRect.Height;

            if (maxTitleHeight < titleRect.Width)
              maxTitleHeight = titleRect.Width;
          }
        }
        else
        {
          if (maxTitleWidth < titleRect.Width)
            maxTitleWidth = titleRect.Width;

          if (maxTitleHeight < titleRect.Height)
            maxTitleHeight = titleRect.Height;
        }
      }

      // Runs for every series. A null palette leaves the value-text maxima unchanged.
      MeasurePaletteValueTexts(valueRangePaletteForSeries, series, measureText, legendBox.m_fontValueText.m_fontWinforms, ref firstValueTextWidth, ref lastValueTextWidth, ref maxValueTextWidth, ref maxValueTextHeight);

      if (bIsHorizontalLayout)
      {
        // With a surface scale the item width comes from TK.WB, which gets an empty format string.
        if (surfaceAdditionalScale != null)
          global::A.TK.WB(legendBox, surfaceAdditionalScale, bCompactItem, iSpace, measureText, ref itemWidth, series, valueRangePaletteForSeries, format, ref titleRect);
        else
        {
          // Without a scale, the width is margin, checkbox and icon each with a 4-pixel gap, plus
          // the widest title. Example: PTB 12, QTB 16, title 60 gives 4 + 16 + 20 + 60 = 100.
          if (legendBox.m_bShowCheckboxes)
            iSpace += legendBox.PTB + 4 /* space */;

          if (legendBox.m_bShowIcons)
            iSpace += legendBox.QTB + 4 /* space */;

          iSpace += maxTitleWidth;

          if (itemWidth < iSpace)
            itemWidth = iSpace;

          itemHeight = titleRect.Height;
        }
      }
      else
      {
        // vertical
        if (surfaceAdditionalScale != null)
          global::A.TK.WB(legendBox, surfaceAdditionalScale, bCompactItem, iSpace, measureText, ref itemWidth, series, valueRangePaletteForSeries, format, ref titleRect);
        else
        {
          if (legendBox.m_bShowCheckboxes)
            iSpace += legendBox.PTB + 4 /* space */;

          // Unlike the other layouts, here compact items leave out the icon space.
          if (legendBox.m_bShowIcons && !bCompactItem)
            iSpace += legendBox.QTB + 4 /* space */;

          iSpace += maxTitleWidth;

          if (itemWidth < iSpace)
            itemWidth = iSpace;

          itemHeight = titleRect.Height;
        }
      }

      // Height of a surface item with a scale. The scale is always visible here, because
      // surfaceAdditionalScale is only set when it is.
      if (surfaceAdditionalScale != null)
      {
        int iTempSpace = 4 /* space */;

        if (legendBox.m_legendBoxSurfaceScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
        {
          // Top title: margin, title height + 4, scale thickness + 4, then the value text height
          // if the palette is in use. Title 14, scale 20, text 12 gives 4 + 18 + 24 + 12 = 58.
          iTempSpace += maxTitleHeight + 4 /* space */;

          if (legendBox.m_legendBoxSurfaceScale.m_bVisible)
          {
            // Scale
            if (bIsHorizontalLayout)
              iTempSpace += surfaceAdditionalScale.m_iScaleSizeDim2 + 4 /* space */;
            else
              iTempSpace += surfaceAdditionalScale.m_iScaleSizeDim1 + 4 /* space */;

            if (isValueRangePaletteInUse)
              iTempSpace += maxValueTextHeight;
          }
        }
        else
        {
          int scaleWidthOrHeight = 0;
          if (legendBox.m_legendBoxSurfaceScale.m_bVisible)
          {
            // Scale
            if (bIsHorizontalLayout)
              scaleWidthOrHeight = surfaceAdditionalScale.m_iScaleSizeDim2;
            else
              scaleWidthOrHeight = surfaceAdditionalScale.m_iScaleSizeDim1;

            if (isValueRangePaletteInUse)
              iTempSpace += maxValueTextHeight + 4 /* space */;
          }

          // The side title lies along the scale, so the taller of scale and title width counts.
          // Title width 80, scale 20 and text 12 give 4 + 16 + 84 = 104.
          if (scaleWidthOrHeight < titleRect.Width)
            iTempSpace += titleRect.Width + 4 /* space */;
          else
            iTempSpace += scaleWidthOrHeight + 4 /* space */;
        }

        // The scale-based height only ever raises itemHeight.
        if (itemHeight < iTempSpace)
          itemHeight = iTempSpace;
      }
    }

    /// <summary>
    /// Measures palette value texts and raises the ref maxima. A null palette or an empty LTB
    /// leaves everything unchanged.
    /// </summary>
    private static void MeasurePaletteValueTexts(ValueRangePalette palette, Object seriesObject, GD measureText, System.Drawing.Font font, ref int firstTextWidth, ref int lastTextWidth, ref int maxTextWidth, ref int maxTextHeight)
    {
      if (palette != null && palette.LTB.Count > 0)
      {
        // The text built by TK.ZB for index -1 only sets firstTextWidth.
        String strMaxText = global::A.TK.ZB(seriesObject, palette, -1);
        Rectangle rectangleMax = measureText(strMaxText, font);

        if (firstTextWidth < rectangleMax.Width)
          firstTextWidth = rectangleMax.Width;

        if (maxTextHeight < rectangleMax.Height)
          maxTextHeight = rectangleMax.Height;

        // The text for the last index only sets lastTextWidth, and the loop measures every index
        // for maxTextWidth. With 3 entries TK.ZB is called for -1, 2, 0, 1 and 2, five
        // measurements, each of which can raise maxTextHeight.
        int iCnt = palette.LTB.Count;
        if (0 < iCnt)
        {
          strMaxText = global::A.TK.ZB(seriesObject, palette, iCnt - 1);
          rectangleMax = measureText(strMaxText, font);

          if (lastTextWidth < rectangleMax.Width)
            lastTextWidth = rectangleMax.Width;

          if (maxTextHeight < rectangleMax.Height)
            maxTextHeight = rectangleMax.Height;

          for (Int32 i = 0; i < iCnt; i++)
          {
            strMaxText = global::A.TK.ZB(seriesObject, palette, i);
            rectangleMax = measureText(strMaxText, font);

            if (maxTextWidth < rectangleMax.Width)
              maxTextWidth = rectangleMax.Width;

            if (maxTextHeight < rectangleMax.Height)
              maxTextHeight = rectangleMax.Height;
          }
        }
      }
    }

    /// <summary>
    /// Builds the fill for one legend step of a surface. stepIndex must lie within steps whenever
    /// steps is not empty. Styles not handled below return the Fill as constructed.
    /// </summary>
    private static Fill CreateSurfaceLegendFill(SurfaceFillStyle fillStyle, ValueRangePalette palette, List<PaletteStep> steps, Color toneColor, int stepIndex, bool bHorizontal, bool bReversed)
    {
      Fill fill = new Fill(null);

      if (fillStyle == SurfaceFillStyle.PalettedByY || fillStyle == SurfaceFillStyle.PalettedByValue)
      {
        // A paletted surface with no steps gets a transparent solid fill. In that case palette is
        // never read.
        if (steps == null || steps.Count < 1)
        {
          fill.m_color = Color.Transparent;
          fill.m_colorGradient = fill.m_color;
          fill.m_enumGradientFillType = GradientFill.Solid;
        }
        else if (palette.m_type == PalettedFillInterpolateType.Discrete || steps.Count < 2 || stepIndex == 0)
        {
          fill.m_color = steps[stepIndex].m_color;
          fill.m_colorGradient = steps[stepIndex].m_color;
          fill.m_enumGradientFillType = GradientFill.Solid;
        }
        else
        {
          // Interpolated steps blend from the previous step's colour to this one. With steps blue,
          // green, red and stepIndex 2, the gradient runs from green to red.
          fill.m_color = steps[stepIndex - 1].m_color;
          fill.m_colorGradient = steps[stepIndex].m_color;

          // The direction is 0 for horizontal legends. Vertical ones use 90, or 270 when reversed,
          // which flips the gradient.
          if (bHorizontal)
            fill.m_dGradientDirection = 0d;
          else
            fill.m_dGradientDirection = bReversed ? 270 : 90;

          fill.m_enumGradientFillType = GradientFill.Linear;
        }

        fill.m_enumStyle = RectFillStyle.ColorOnly;
      }
      else if (fillStyle == SurfaceFillStyle.Toned)
      {
        fill.m_color = toneColor;
        fill.m_colorGradient = toneColor;
        fill.m_enumStyle = RectFillStyle.ColorOnly;
        fill.m_enumGradientFillType = GradientFill.Solid;
      }
      else if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
      {
        // Point-coloured surfaces show a fixed red-to-violet gradient. Its directions, 90 for
        // horizontal and 0 for vertical, are the opposite of the paletted case. m_enumStyle is
        // left at the Fill default.
        fill.m_color = Color.Red;
        fill.m_colorGradient = Color.Violet;

        if (bHorizontal)
          fill.m_dGradientDirection = 90d;
        else
          fill.m_dGradientDirection = 0d;

        fill.m_enumGradientFillType = GradientFill.Linear;
      }
      else if (fillStyle == SurfaceFillStyle.Transparent)
        fill.m_enumStyle = RectFillStyle.None;

      return fill;
    }
  }
}
