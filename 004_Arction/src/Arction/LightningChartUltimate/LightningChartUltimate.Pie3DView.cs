/*
 * Renders two chart views: a 3D pie with slice titles and a legend box, and a polar view's fill
 * and axes. EEC drives the pie frame: FEC sorts the slices with GEC and draws them back to front,
 * then projects and draws their titles, and HEC lays out and draws the legend through HDC. IEC
 * drives the polar frame in a fixed order: JEC sets the shared diameter IP, which LEC and MEC read
 * afterwards. BEC, CEC and DEC classify a 3D surface or waterfall series by its wireframe type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SharpDX;
using SharpDX.Direct3D9;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
namespace Arction.LightningChartUltimate
{
  public sealed partial class LightningChartUltimate : UserControl, IChartNode
  {
    /// <summary>
    /// True only when a grid or mesh surface uses a source-point-colored wireframe or dots, or a
    /// waterfall uses a source-point-colored wireframe; any other series type returns false.
    /// </summary>
    private bool BEC(Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase series)
    {
      if (series is Arction.LightningChartUltimate.Series3D.SurfaceGridSeries3D)
      {
        SurfaceWireframeType mWireframeType = (series as Arction.LightningChartUltimate.Series3D.SurfaceGridSeries3D).m_wireframeType;
        if (mWireframeType == SurfaceWireframeType.WireframeSourcePointColored || mWireframeType == SurfaceWireframeType.DotsSourcePointColored)
          return true;
      }
      else if (series is Arction.LightningChartUltimate.Series3D.SurfaceMeshSeries3D)
      {
        SurfaceWireframeType mWireframeType = (series as Arction.LightningChartUltimate.Series3D.SurfaceMeshSeries3D).m_wireframeType;
        if (mWireframeType == SurfaceWireframeType.WireframeSourcePointColored || mWireframeType == SurfaceWireframeType.DotsSourcePointColored)
          return true;
      }
      else if (series is Arction.LightningChartUltimate.Series3D.WaterfallSeries3D)
      {
        WaterfallWireframeType mWireframeStyle = (series as Arction.LightningChartUltimate.Series3D.WaterfallSeries3D).m_wireframeStyle;
        if (mWireframeStyle == WaterfallWireframeType.WireframeSourcePointColored)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Same type dispatch as BEC, but true only for the paletted wireframe or dots variants.
    /// </summary>
    private bool CEC(Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase series)
    {
      if (series is Arction.LightningChartUltimate.Series3D.SurfaceGridSeries3D)
      {
        SurfaceWireframeType mWireframeType = (series as Arction.LightningChartUltimate.Series3D.SurfaceGridSeries3D).m_wireframeType;
        if (mWireframeType == SurfaceWireframeType.WireframePaletted || mWireframeType == SurfaceWireframeType.DotsPaletted)
          return true;
      }
      else if (series is Arction.LightningChartUltimate.Series3D.SurfaceMeshSeries3D)
      {
        SurfaceWireframeType mWireframeType = (series as Arction.LightningChartUltimate.Series3D.SurfaceMeshSeries3D).m_wireframeType;
        if (mWireframeType == SurfaceWireframeType.WireframePaletted || mWireframeType == SurfaceWireframeType.DotsPaletted)
          return true;
      }
      else if (series is Arction.LightningChartUltimate.Series3D.WaterfallSeries3D)
      {
        WaterfallWireframeType mWireframeStyle = (series as Arction.LightningChartUltimate.Series3D.WaterfallSeries3D).m_wireframeStyle;
        if (mWireframeStyle == WaterfallWireframeType.WireframePaletted)
          return true;
      }
      return false;
    }

    /// <summary>
    /// True for any of the three dots variants on grid or mesh surfaces; a waterfall series always
    /// returns false here because it has no dots branch.
    /// </summary>
    private bool DEC(Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase series)
    {
      if (series is Arction.LightningChartUltimate.Series3D.SurfaceGridSeries3D)
      {
        SurfaceWireframeType mWireframeType = (series as Arction.LightningChartUltimate.Series3D.SurfaceGridSeries3D).m_wireframeType;
        if (mWireframeType == SurfaceWireframeType.Dots || mWireframeType == SurfaceWireframeType.DotsPaletted || mWireframeType == SurfaceWireframeType.DotsSourcePointColored)
          return true;
      }
      else if (series is Arction.LightningChartUltimate.Series3D.SurfaceMeshSeries3D)
      {
        SurfaceWireframeType mWireframeType = (series as Arction.LightningChartUltimate.Series3D.SurfaceMeshSeries3D).m_wireframeType;
        if (mWireframeType == SurfaceWireframeType.Dots || mWireframeType == SurfaceWireframeType.DotsPaletted || mWireframeType == SurfaceWireframeType.DotsSourcePointColored)
          return true;
      }
      return false;
    }

    /// <summary>
    /// CBC runs with depth testing switched off and depth testing is switched back on afterwards,
    /// so whatever CBC draws cannot be hidden by later depth tests. CBC runs even when there is no
    /// pie view.
    /// </summary>
    internal void EEC()
    {
      this.m_rd.SD.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
      this.CBC();
      this.m_rd.SD.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.UseZBuffer);
      if (this.m_viewPie3D == null)
        return;
      // Owners are set lazily, on the first frame where either owner reference is still missing.
      if (this.m_viewPie3D.A == null || this.m_viewPie3D.B == null)
        this.m_viewPie3D.SetSubNodeOwners((IChartNode) this);
      this.m_rd.IF(this.m_viewPie3D.m_ambientColor, false);
      this.m_rd.HE = this.m_viewPie3D.m_camera.EKB;
      this.m_rd.FF(true);
      // Order matters: the pie and its titles come first, XCC runs next, and the legend box is
      // drawn last so it sits on top.
      this.FEC();
      this.XCC();
      this.HEC();
    }

    /// <summary>
    /// Uses the pie camera's view and projection for the whole pass. The pass has three steps:
    /// prepare and sort the slice geometry, draw the slices with lighting, then draw the titles
    /// with lighting switched off.
    /// </summary>
    private void FEC()
    {
      this.m_rd.SD.SetTransform(TransformState.View, this.m_viewPie3D.m_camera.AKB);
      this.m_rd.SD.SetTransform(TransformState.Projection, this.m_viewPie3D.m_camera.DKB);
      if (this.m_viewPie3D.IED())
        this.m_viewPie3D.UBC();
      this.m_viewPie3D.HED();
      // startValue is the running total of the values of the slices before the current one. With
      // values 10, 20 and 30, the third slice receives 30.
      int sliceCount = this.m_viewPie3D.MMB;
      double startValue = 0.0;
      List<A.EI> listEi = new List<A.EI>(sliceCount);
      for (int index = 0; index < sliceCount; ++index)
      {
        Arction.LightningChartUltimate.Views.ViewPie3D.PieSlice listPieItem = this.m_viewPie3D.m_listPieItems[index];
        if (listPieItem.A == null || listPieItem.B == null)
          listPieItem.SetSubNodeOwners((IChartNode) this.m_viewPie3D);
        // Only slices flagged JMB get CRB with their start value, but every slice still adds its
        // value to the running total.
        if (listPieItem.JMB)
          listPieItem.CRB(startValue);
        startValue += listPieItem.m_dValue;
        listPieItem.IMB.I(this.m_viewPie3D.m_camera.CKB);
        listEi.Add(listPieItem.IMB);
      }
      // GEC sorts in ascending order and the draw loop below walks the list from its end. Items
      // that score as more camera-facing are therefore drawn first, and ties are drawn in
      // descending G.
      Comparison<A.EI> comparison = GEC;
      listEi.Sort(comparison);
      this.m_rd.AK(this.m_viewPie3D.m_listLights, this.m_viewPie3D.m_camera.CKB);
      this.m_rd.SD.SetRenderState(RenderState.SpecularEnable, true);
      this.m_rd.SD.SetRenderState(RenderState.Ambient, (int) this.m_viewPie3D.m_ambientColor.ToArgb());
      int sortedCount = listEi.Count;
      Matrix sliceTransform = this.m_mtxIdentity;
      for (int index = sortedCount - 1; 0 <= index; --index)
      {
        A.EI sortedItem = listEi[index];
        Arction.LightningChartUltimate.Views.ViewPie3D.PieSlice slice = sortedItem.H;
        if (slice.m_bExplode)
          sliceTransform = Matrix.Translation(slice.FMB);
        else
          sliceTransform = this.m_mtxIdentity;
        this.m_rd.SD.SetTransform(TransformState.World, sliceTransform);
        SharpDX.Direct3D9.Material material = this.m_viewPie3D.m_material.HKB;
        Color4 emissive = material.Emissive;
        // && binds tighter than ||. A slice is highlighted when it is the mouse-over item and has
        // a highlight mode other than None, or whenever its ZZ flag is set.
        if (slice == this.m_viewPie3D.YKB.Item && slice.m_mouseHighlight != MouseOverHighlight.None || slice.ZZ)
        {
          // WZ records whether this slice's highlight came from a mouse highlight mode; the else
          // branch clears it for slices that are not highlighted.
          slice.WZ = slice.m_mouseHighlight != MouseOverHighlight.None;
          Color color = DefaultColors.SimpleHighlightGradient;
          if (slice.m_bBlinkOnMouseOver)
          {
            ++this.OM;
            color = this.ZL;
          }
          // Blends the base emissive color halfway (50.0) toward the highlight color. With
          // blinking on, the color comes from ZL instead of the fixed highlight gradient.
          material.Emissive = new Color4(ChartTools.CalcGradient(material.Emissive.ToColor(), color, 50.0));
        }
        else
          slice.WZ = false;
        this.m_rd.SD.Material = material;
        this.m_rd.ZH(sortedItem.A);
        material.Emissive = emissive;
      }
      // Resets the world transform, specular and ambient state so the slice explode translation
      // and lighting do not leak into the title pass.
      this.m_rd.SD.SetTransform(TransformState.World, this.m_mtxIdentity);
      this.m_rd.SD.SetRenderState(RenderState.SpecularEnable, false);
      this.m_rd.SD.SetRenderState(RenderState.Ambient, (int) Color.Black.ToArgb());
      this.m_rd.SD.Material = this.m_viewPie3D.FLB;
      this.m_rd.BK();
      for (int index = 0; index < sliceCount; ++index)
      {
        Arction.LightningChartUltimate.Views.ViewPie3D.PieSlice listPieItem = this.m_viewPie3D.m_listPieItems[index];
        if (listPieItem.m_title.m_bVisible)
        {
          Vector3 midSliceWorld = new Vector3();
          // Only Center and Outside choose an anchor; any other alignment leaves the anchor at the
          // origin before the offsets are added.
          switch (listPieItem.m_titleAlign)
          {
            case AlignmentPie3DTitle.Center:
              midSliceWorld = listPieItem.GMB;
              break;
            case AlignmentPie3DTitle.Outside:
              midSliceWorld = listPieItem.HMB;
              break;
          }
          midSliceWorld.X += listPieItem.m_title.m_worldOffset.m_fX;
          // Adds half the pie's Y dimension to lift the anchor to the top face, on top of the
          // title's own world offset.
          midSliceWorld.Y += listPieItem.m_title.m_worldOffset.m_fY + this.m_viewPie3D.m_dimensions.m_fY / 2f;
          midSliceWorld.Z += listPieItem.m_title.m_worldOffset.m_fZ;
          Vector2 vector2 = this.UL.UBD(midSliceWorld);
          PointFloat pos = new PointFloat(vector2.X, vector2.Y);
          string titleText = listPieItem.m_title.m_strTitleText;
          // The stored title text is overwritten only for the duration of the WDC call, and
          // restored afterwards, so the user's configured text survives the value and percent
          // styles.
          listPieItem.m_title.XT = RectangleF.Empty;
          if (this.m_viewPie3D.m_titlesStyle == PieTitleStyle.Values)
            listPieItem.m_title.m_strTitleText = listPieItem.m_dValue.ToString(this.m_viewPie3D.m_strTitlesNumberFormat);
          else if (this.m_viewPie3D.m_titlesStyle == PieTitleStyle.Percents)
            listPieItem.m_title.m_strTitleText = (listPieItem.m_dValue / this.m_viewPie3D.NMB * 100.0).ToString(this.m_viewPie3D.m_strTitlesNumberFormat) + A.TI.B(20585);
          this.WDC(pos, listPieItem.m_title);
          listPieItem.m_title.m_strTitleText = titleText;
        }
      }
    }

    /// <summary>
    /// Scores each item from 0 to 2 by how many of its C and F vectors have a positive dot product
    /// with the camera vector CKB. The lower score sorts first, and G breaks ties. For example, if
    /// first has dots 0.3 and -0.2 it scores 1; if second has both dots positive it scores 2; the
    /// result is -1. Equal scores and equal G return 0.
    /// </summary>
    private int GEC(A.EI first, A.EI second)
    {
      float firstCenterDot = Vector3.Dot(first.C, this.m_viewPie3D.m_camera.CKB);
      float secondCenterDot = Vector3.Dot(second.C, this.m_viewPie3D.m_camera.CKB);
      float firstFaceDot = Vector3.Dot(first.F, this.m_viewPie3D.m_camera.CKB);
      float secondFaceDot = Vector3.Dot(second.F, this.m_viewPie3D.m_camera.CKB);
      int firstFacing = 0.0f < firstCenterDot ? 1 : 0;
      firstFacing += 0.0f < firstFaceDot ? 1 : 0;
      int secondFacing = 0.0f < secondCenterDot ? 1 : 0;
      secondFacing += 0.0f < secondFaceDot ? 1 : 0;
      if (firstFacing < secondFacing)
        return -1;
      if (secondFacing < firstFacing)
        return 1;
      if ((double) first.G < (double) second.G)
        return -1;
      return (double) second.G < (double) first.G ? 1 : 0;
    }

    /// <summary>
    /// Lays out the legend as a grid of rows and columns from the widest title and the row height.
    /// It then draws the frame, a checkbox and an icon for each slice shown in the legend, and the
    /// batched titles. A clip region is active while the items are drawn and is cleared at the end.
    /// </summary>
    private void HEC()
    {
      if (this.m_rd == null || this.m_viewPie3D.m_legendBox3DPie == null || !this.m_viewPie3D.m_legendBox3DPie.m_bVisible)
        return;
      this.m_rd.FF(false);
      int startWidth = 0;
      int minRowHeight = 0;
      int boxX = 0;
      int boxY = 0;
      int boxWidth = 0;
      int boxHeight = 0;
      int rowCount = 1;
      int rowHeight = 0;
      int columnCount = 1;
      int columnWidth = 0;
      Arction.LightningChartUltimate.Views.ViewPie3D.LegendBoxPie3D legendBox3Dpie = this.m_viewPie3D.m_legendBox3DPie;
      if (legendBox3Dpie.A == null || legendBox3Dpie.B == null)
        legendBox3Dpie.SetSubNodeOwners((IChartNode) this.m_viewPie3D);
      int itemCount = this.m_viewPie3D.m_listPieItems.Count;
      for (int index = 0; index < itemCount; ++index)
      {
        int toggleMargin = 4;
        rowCount = 1;
        // Row height is at least 20 pixels (the 16-pixel toggle plus the 4-pixel margin) and is
        // raised to the measured text height when the text is taller. minRowHeight and startWidth
        // stay zero, so they never raise the minimum.
        rowHeight = Math.Max(16 + toggleMargin, minRowHeight);
        columnCount = 1;
        columnWidth = startWidth;
        int spacing = 2;
        int textHeight = this.m_rd.HI(A.TI.B(19662), legendBox3Dpie.m_fontSeriesTitle).Height;
        rowHeight = rowHeight < textHeight ? textHeight : rowHeight;
        // Width reserved left of each title for the checkbox and icon: 44 pixels, or 28 pixels
        // when checkboxes are hidden.
        int iconAreaWidth = 42 + spacing;
        if (!legendBox3Dpie.m_bShowCheckboxes)
          iconAreaWidth -= 16;
        int maxWidth = startWidth;
        int minWidth = startWidth;
        switch (legendBox3Dpie.m_layout)
        {
          case LegendBoxLayout.Horizontal:
          case LegendBoxLayout.HorizontalRowSpan:
          {
            int shownCount = 0;
            foreach (Arction.LightningChartUltimate.Views.ViewPie3D.PieSlice current in this.m_viewPie3D.m_listPieItems)
            {
              Arction.LightningChartUltimate.Titles.SeriesTitle3DBase mTitle = current.m_title;
              if (current.m_bShowInLegendBox)
              {
                ++shownCount;
                Rectangle titleRect = this.m_rd.HI(mTitle.m_strTitleText, legendBox3Dpie.m_fontSeriesTitle);
                if (titleRect.Width + iconAreaWidth > maxWidth)
                  maxWidth = titleRect.Width + iconAreaWidth;
              }
            }
            columnWidth = maxWidth;
            columnCount = shownCount;
            rowCount = 1;
            // With row spanning, rows are added when a single row would be wider than QM. Example:
            // column width 100, 5 items, QM 250. Rows = ceil(500 / 250) = 2, columns = floor(5 /
            // 2) = 2, and since 2 × 2 < 5 the loop raises rows to 3.
            if (columnWidth * shownCount > this.QM && legendBox3Dpie.m_layout == LegendBoxLayout.HorizontalRowSpan)
            {
              rowCount = (int) Math.Ceiling((double) ((float) columnWidth * (float) shownCount / (float) this.QM));
              if (rowCount > shownCount)
                rowCount = shownCount;
              columnCount = (int) Math.Floor((double) ((float) shownCount / (float) rowCount));
              // The guard skips the growth loop when the floor yields 0 columns, because the
              // product could never reach shownCount.
              if (0 < columnCount)
              {
                while (columnCount * rowCount < shownCount)
                  ++rowCount;
              }
            }
            break;
          }
          case LegendBoxLayout.Vertical:
          case LegendBoxLayout.VerticalColumnSpan:
          {
            int totalHeight = 0;
            foreach (Arction.LightningChartUltimate.Views.ViewPie3D.PieSlice current in this.m_viewPie3D.m_listPieItems)
            {
              Arction.LightningChartUltimate.Titles.SeriesTitle3DBase mTitle = current.m_title;
              if (current.m_bShowInLegendBox)
              {
                Rectangle titleRect = this.m_rd.HI(mTitle.m_strTitleText, legendBox3Dpie.m_fontSeriesTitle);
                totalHeight += rowHeight;
                if (titleRect.Width > maxWidth)
                  maxWidth = titleRect.Width;
              }
            }
            columnWidth = Math.Max(maxWidth + iconAreaWidth, minWidth);
            // With all items in a single column, rowCount equals the number of items shown,
            // because totalHeight is that count times rowHeight.
            rowCount = (int) ((float) totalHeight / (float) rowHeight);
            // Column spanning mirrors the row case. Example: row height 20, 7 items (total 140),
            // PM 60. Columns = ceil(140 / 60) = 3, rows = (int)(140 / 3 / 20) = 2, and since 3 × 2
            // < 7 the loop raises columns to 4.
            if (totalHeight > this.PM && legendBox3Dpie.m_layout == LegendBoxLayout.VerticalColumnSpan)
            {
              columnCount = (int) Math.Ceiling((double) ((float) totalHeight / (float) this.PM));
              rowCount = (int) ((float) totalHeight / (float) columnCount / (float) rowHeight);
              if (0 < rowCount)
              {
                while (columnCount * rowCount < totalHeight / rowHeight)
                  ++columnCount;
              }
            }
            break;
          }
        }
        // The box is the grid plus a 4-pixel margin on every side.
        boxHeight = rowCount * rowHeight + 2 * toggleMargin;
        boxWidth = columnCount * columnWidth + 2 * toggleMargin;
        PointInt point = this.QAC(legendBox3Dpie.m_position, legendBox3Dpie.m_offset.m_iX, legendBox3Dpie.m_offset.m_iY, legendBox3Dpie.m_iBorderWidth, legendBox3Dpie.m_shadow, boxWidth, boxHeight);
        // When BB is set, the box is placed at K+M, L+O instead of the position computed by QAC
        // from the position setting and offset.
        if (legendBox3Dpie.BB)
        {
          point = new PointInt(legendBox3Dpie.K + legendBox3Dpie.M, legendBox3Dpie.L + legendBox3Dpie.O);
          if (legendBox3Dpie.C == MouseItemBase.ObjectMouseState.Drag)
            ++this.OM;
        }
        boxX = point.X;
        boxY = point.Y;
        Color fillColor = legendBox3Dpie.m_fill.m_color;
        Color fillGradientColor = legendBox3Dpie.m_fill.m_colorGradient;
        // The fill colors are changed only for this draw to show mouse interaction, and are
        // restored right after RAC and ZYC so the configured fill is never altered permanently.
        if (legendBox3Dpie.C != MouseItemBase.ObjectMouseState.Idle)
        {
          if (legendBox3Dpie.m_mouseHighlight == MouseOverHighlight.Blink)
          {
            ++this.OM;
            legendBox3Dpie.m_fill.m_color = ChartTools.CalcGradient(legendBox3Dpie.m_fill.m_color, this.ZL, 50.0);
          }
          else if (legendBox3Dpie.m_mouseHighlight == MouseOverHighlight.Simple)
          {
            legendBox3Dpie.m_fill.m_color = ChartTools.G(legendBox3Dpie.m_fill.m_color);
            legendBox3Dpie.m_fill.m_colorGradient = ChartTools.G(legendBox3Dpie.m_fill.m_colorGradient);
          }
        }
        this.RAC(boxX, boxY, boxWidth, boxHeight, toggleMargin, ref legendBox3Dpie.m_borderRect, legendBox3Dpie.m_shadow, legendBox3Dpie.m_iBorderWidth, legendBox3Dpie.m_colorBorder, legendBox3Dpie.m_fill);
        legendBox3Dpie.ZYC(boxX, boxY, boxWidth, boxHeight);
        legendBox3Dpie.m_fill.m_color = fillColor;
        legendBox3Dpie.m_fill.m_colorGradient = fillGradientColor;
        System.Drawing.Rectangle viewportRect = new System.Drawing.Rectangle(boxX, boxY, boxWidth, boxHeight);
        this.m_rd.UF((RectangleF) viewportRect);
        int itemIndex = 0;
        // Collects only the slices flagged for the legend, in list order. itemIndex into
        // shownSlices then follows the grid fill order below.
        List<A.EH> titleItems = new List<A.EH>();
        List<Arction.LightningChartUltimate.Views.ViewPie3D.PieSlice> shownSlices = new List<Arction.LightningChartUltimate.Views.ViewPie3D.PieSlice>();
        int drawnCount = 0;
        foreach (Arction.LightningChartUltimate.Views.ViewPie3D.PieSlice mListPieItem in this.m_viewPie3D.m_listPieItems)
        {
          Arction.LightningChartUltimate.Titles.SeriesTitle3DBase mTitle = mListPieItem.m_title;
          if (mListPieItem.m_bShowInLegendBox)
          {
            titleItems.Add(new A.EH(mTitle.m_strTitleText, (RectangleF) Rectangle.Empty));
            shownSlices.Add(mListPieItem);
          }
        }
        List<A.GH> viewPortTextSafe = new List<A.GH>();
        switch (legendBox3Dpie.m_layout)
        {
          case LegendBoxLayout.Horizontal:
          case LegendBoxLayout.HorizontalRowSpan:
            // Horizontal layouts fill row by row, and vertical layouts fill column by column.
            // drawnCount stops the fill when there are fewer items than grid cells.
            for (int row = 0; row < rowCount; ++row)
            {
              for (int column = 0; column < columnCount && drawnCount < titleItems.Count; ++column)
              {
                Color sliceTitle = legendBox3Dpie.m_colorSeriesTitle;
                if (legendBox3Dpie.m_bUseSeriesTitlesColors)
                  sliceTitle = shownSlices[itemIndex].m_title.m_color;
                int pointX = toggleMargin + column * columnWidth + iconAreaWidth + spacing + boxX;
                int pointY = toggleMargin + row * rowHeight + boxY + rowHeight / 2 - textHeight / 2;
                // The toggle's x is 8 + 5 + spacing pixels left of the text start, and its y is
                // the row's vertical middle. Titles are queued into viewPortTextSafe and drawn in
                // a single SI call.
                this.HDC(shownSlices[itemIndex], pointX - 8 - 5 - spacing, toggleMargin + row * rowHeight + rowHeight / 2 + boxY, 16, 16, legendBox3Dpie.m_fontSeriesTitle, pointX, pointY, sliceTitle, ref viewPortTextSafe);
                ++itemIndex;
                ++drawnCount;
              }
            }
            this.m_rd.SI(viewPortTextSafe);
            break;
          case LegendBoxLayout.Vertical:
          case LegendBoxLayout.VerticalColumnSpan:
            for (int column = 0; column < columnCount; ++column)
            {
              for (int row = 0; row < rowCount && drawnCount < titleItems.Count; ++row)
              {
                Color sliceTitle = legendBox3Dpie.m_colorSeriesTitle;
                if (legendBox3Dpie.m_bUseSeriesTitlesColors)
                  sliceTitle = shownSlices[itemIndex].m_title.m_color;
                int pointX = toggleMargin + column * columnWidth + iconAreaWidth + spacing + boxX;
                int pointY = toggleMargin + row * rowHeight + boxY + rowHeight / 2 - textHeight / 2;
                // The vertical layout moves the toggle an extra spacing pixels to the left
                // compared with the horizontal layout.
                this.HDC(shownSlices[itemIndex], pointX - 8 - 5 - spacing * 2, toggleMargin + row * rowHeight + rowHeight / 2 + boxY, 16, 16, legendBox3Dpie.m_fontSeriesTitle, pointX, pointY, sliceTitle, ref viewPortTextSafe);
                ++itemIndex;
                ++drawnCount;
              }
            }
            this.m_rd.SI(viewPortTextSafe);
            break;
        }
      }
      this.m_rd.UF(RectangleF.Empty);
      this.m_rd.FF(true);
    }

    /// <summary>
    /// pointX and pointY give the toggle column and row middle, pointX1 and pointY1 give the text
    /// position. The text is queued into viewPortTextSafe rather than drawn here.
    /// </summary>
    private void HDC(Arction.LightningChartUltimate.Views.ViewPie3D.PieSlice mListPieItem, int pointX, int pointY, int toggleWidth, int toggleHeight, Font font, int pointX1, int pointY1, Color sliceTitle, ref List<A.GH> viewPortTextSafe)
    {
      if (this.m_viewPie3D.m_legendBox3DPie.m_bShowCheckboxes)
      {
        // The checkbox sits one and a half toggle widths left of pointX, centered vertically. With
        // pointX 100 and a 16-pixel toggle, its rectangle is at x 76, y pointY − 8, size 16 × 16.
        // The rectangle is stored in VZ.A.
        mListPieItem.VZ.A = new System.Drawing.Rectangle(pointX - toggleWidth * 3 / 2, pointY - toggleHeight / 2, toggleWidth, toggleHeight);
        this.m_rd.WI(pointX - toggleWidth * 3 / 2, pointY - toggleHeight / 2, toggleWidth, 2, mListPieItem.m_bExplode, this.m_viewPie3D.m_legendBox3DPie.m_colorCheckBox, this.m_viewPie3D.m_legendBox3DPie.m_colorCheckMark);
      }
      // The icon is built only once, while UZ is null. Its position and color are fixed at
      // creation, and later frames reuse it as built.
      if (mListPieItem.UZ == null && this.m_viewPie3D.m_legendBox3DPie.m_bShowIcons)
        mListPieItem.UZ = this.m_rd.HH(new PointFloat(0.5f, 0.5f), new PointFloat((float) (pointX + 4), (float) pointY), (float) toggleWidth, (float) toggleHeight, 0.0f, mListPieItem.m_colorPie, mListPieItem.m_colorPie);
      // Without icons, the text moves left by one toggle width to close the gap.
      if (!this.m_viewPie3D.m_legendBox3DPie.m_bShowIcons)
        pointX1 -= toggleWidth;
      this.m_rd.YH(mListPieItem.UZ);
      RectangleF rectangleF = new RectangleF();
      // && binds tighter than ||. The highlight title color applies on mouse-over when
      // highlighting is enabled, or whenever ZZ is set.
      if (mListPieItem.C == MouseItemBase.ObjectMouseState.IdleMouseOver && this.m_viewPie3D.m_legendBox3DPie.m_bHighlightSeriesWhenMouseOverTitle || mListPieItem.ZZ)
        sliceTitle = this.m_viewPie3D.m_legendBox3DPie.m_colorHighlightSeriesTitle;
      viewPortTextSafe.Add(new A.GH(mListPieItem.m_title, mListPieItem.m_title, mListPieItem.m_title.m_strTitleText, new PointFloat((float) pointX1, (float) pointY1), font, sliceTitle, Alignment.Far, Alignment.Far, 0.0, ref rectangleF));
      // The title size is measured only while VZ.B is empty; after that only its position is
      // updated each frame, so a later text change keeps the old size.
      if (mListPieItem.VZ.B == RectangleF.Empty)
        mListPieItem.VZ.B = this.m_rd.HI(mListPieItem.m_title.m_strTitleText, font);
      mListPieItem.VZ.B.X = pointX1;
      mListPieItem.VZ.B.Y = pointY1;
    }

    /// <summary>
    /// Draws the polar view in a fixed sequence. JEC must run before LEC and MEC because both read
    /// the diameter IP that it sets. REC runs twice, with true before OEC and with false after it.
    /// Any exception stops the rest of the sequence and is not rethrown, and the final FF(false)
    /// call still runs.
    /// </summary>
    private void IEC()
    {
      if (this.m_viewPolar == null)
        return;
      if (this.m_viewPolar.A == null || this.m_viewPolar.B == null)
        this.m_viewPolar.SetSubNodeOwners((IChartNode) this);
      // The round margins rectangle is recomputed every frame; LEC reads it later in the frame
      // when it fills the graph.
      this.m_viewPolar.m_drawRoundMarginsRect = this.m_viewPolar.GetMarginsRect();
      this.m_rd.FF(1U < this.m_renderOptions.m_uiAntiAliasLevel);
      if (this.m_viewPolar.SDD())
        this.m_viewPolar.JRB();
      try
      {
        this.m_viewPolar.WMB.Clear();
        this.CBC();
        this.JEC();
        this.LEC();
        this.MEC();
        // FF is called again with whether the anti-alias level is above 1, because MEC passes each
        // axis's own antialiasing flag to FF.
        this.m_rd.FF(1U < this.m_renderOptions.m_uiAntiAliasLevel);
        this.REC(true);
        this.OEC();
        this.REC(false);
        this.SEC();
        this.NEC();
        this.UEC();
        this.VEC();
      }
      catch (Exception)
      {
      }
      this.m_rd.FF(false);
    }

    /// <summary>
    /// Stores the full diameter in IP, then gives each axis in list order the shared center and a
    /// value from DWB of the current diameter. After each axis the diameter shrinks by that axis's
    /// JH, so later axes work from a smaller diameter.
    /// </summary>
    private void JEC()
    {
      int availWidth = this.m_viewPolar.GetAvailWidth();
      int availHeight = this.m_viewPolar.GetAvailHeight();
      this.IP = Arction.LightningChartUltimate.Views.ViewPolar.ViewPolar.GetDiameter(availWidth, availHeight);
      PointFloat centerPoint = this.m_viewPolar.GetCenterPoint(availWidth, availHeight);
      double diameter = this.IP;
      for (int index = 0; index < this.m_viewPolar.m_listAxesPolar.Count; ++index)
      {
        Arction.LightningChartUltimate.Axes.AxisPolar axisPolar = this.m_viewPolar.m_listAxesPolar[index];
        axisPolar.m_drawCenter = centerPoint;
        axisPolar.IH = axisPolar.DWB(diameter);
        // The height of a fixed measured string in the axis label font is passed to GWB before JH
        // is read.
        RectangleF rectangleF = (RectangleF) this.m_rd.HI(A.TI.B(1006), axisPolar.m_labelsFont);
        axisPolar.GWB(rectangleF.Height);
        diameter -= (double) axisPolar.JH;
      }
    }

    /// <summary>
    /// Builds a shape — a square, an extended circle, or the JH shape — at the given pixel
    /// position, then clears the stencil buffer and hands the shape to WF. A null shape returns
    /// without clearing.
    /// </summary>
    private void KEC(PointFloat ptDesiredCenterL, PointFloat ptOffsetInPixels, int iRekt1Width, int iRekt1Height, double dRadiusX, double dRadiusY, bool bCreateCircleFunc, bool bCreateSquareFunc)
    {
      double angle = 0.0;
      PointFloat point = new PointFloat(ptOffsetInPixels.X, ptOffsetInPixels.Y);
      // Shifts the position by how far the desired relative center is from the middle of the
      // rectangle. With (0.5, 0.5), as LEC passes, the offset is zero. The rotation angle is fixed
      // at 0.
      PointFloat offset = new PointFloat((0.5f - ptDesiredCenterL.X) * iRekt1Width, (ptDesiredCenterL.Y - 0.5f) * iRekt1Height);
      PointFloat rotated = ChartTools.Rotate(new PointFloat(offset.X, offset.Y), MathRoutines.DegreesAsRadians(angle));
      point.X += (int) rotated.X;
      point.Y -= (int) rotated.Y;
      PointFloat ptRotCenterL1 = new PointFloat(0.5f, 0.5f);
      A.U isf = null;
      if (bCreateSquareFunc)
      {
        isf = this.m_rd.HH(ptRotCenterL1, point, (float) iRekt1Width, (float) iRekt1Height, (float) angle, Color.White, Color.White);
      }
      else
      {
        int minSide = iRekt1Width < iRekt1Height ? iRekt1Width : iRekt1Height;
        if (bCreateCircleFunc)
        {
          // Both sides are scaled by √2 and then 1 is added. A 200-pixel side gives (int)282.84 +
          // 1 = 283.
          int extendedWidth = (int) ((double) iRekt1Width * Math.Sqrt(2.0)) + 1;
          int extendedHeight = (int) ((double) iRekt1Height * Math.Sqrt(2.0)) + 1;
          isf = this.m_rd.KH(point, dRadiusX, dRadiusY, MathRoutines.DegreesAsRadians(angle), extendedWidth, extendedHeight, Color.White, Color.White, minSide);
        }
        else
        {
          PointFloat[] ptRotPointArrL = (PointFloat[]) null;
          RectangleF boundsRectR = new RectangleF();
          isf = this.m_rd.JH(point, dRadiusX, dRadiusY, 0.0, 0.0, minSide / 2, Color.White, Color.White, minSide / 2, ref ptRotPointArrL, ref boundsRectR);
        }
      }
      if (isf == null)
        return;
      this.m_rd.SD.Clear(ClearFlags.Stencil, this.YN, 1f, 0);
      this.m_rd.WF(isf);
    }

    /// <summary>
    /// Fills the round graph area: builds the shape through KEC over a square of side IP centered
    /// on the view, fills the viewport with IGC inside the margins rectangle, then calls YF. It
    /// returns without drawing when there is no fill.
    /// </summary>
    private void LEC()
    {
      if (this.m_viewPolar.m_fillGraph == null)
        return;
      int availWidth = this.m_viewPolar.GetAvailWidth();
      int availHeight = this.m_viewPolar.GetAvailHeight();
      PointFloat centerPoint = this.ViewPolar.GetCenterPoint(availWidth, availHeight);
      int num = (int) this.IP;
      PointFloat ptDesiredCenterL = new PointFloat(0.5f, 0.5f);
      RectangleF viewportRect = new RectangleF(centerPoint.X - num / 2f, centerPoint.Y - num / 2f, (float) num, (float) num);
      // Both flags are false, so KEC takes its JH branch, with 0 and 2π as the two radius
      // arguments.
      this.KEC(ptDesiredCenterL, centerPoint, num, num, 0.0, 6.2831853071795862, false, false);
      System.Drawing.Rectangle drawRoundMarginsRect = this.m_viewPolar.m_drawRoundMarginsRect;
      this.IGC(viewportRect, this.m_viewPolar.m_fillGraph, false, (RectangleF) new System.Drawing.Rectangle(drawRoundMarginsRect.X, drawRoundMarginsRect.Y, drawRoundMarginsRect.Width, drawRoundMarginsRect.Height));
      this.m_rd.YF();
    }

    /// <summary>
    /// Walks the axes with the same shrinking diameter as JEC, so each axis sees the same diameter
    /// both times. The shrink happens only for visible axes here, while JEC shrinks for every axis.
    /// An axis recomputes its geometry through EWB only when its ZG flag is set.
    /// </summary>
    private void MEC()
    {
      double diameter = this.IP;
      for (int index = 0; index < this.m_viewPolar.m_listAxesPolar.Count; ++index)
      {
        Arction.LightningChartUltimate.Axes.AxisPolar axisPolar = this.m_viewPolar.m_listAxesPolar[index];
        if (axisPolar.m_bVisible)
        {
          if (axisPolar.ZG)
            axisPolar.EWB(diameter);
          diameter -= (double) axisPolar.JH;
          // FF is set from each axis's own antialiasing flag before any of that axis's parts are
          // drawn, so one axis's setting carries over until the next visible axis sets its own.
          this.m_rd.FF(axisPolar.m_bAntialiasing);
          // The angular grid is drawn only when its options exist, it is visible, and its geometry
          // exists. The remaining parts are drawn whenever they are not null, in a fixed order,
          // with LH drawn last through SI.
          if (axisPolar.m_gridOptionsAngular != null && axisPolar.m_gridOptionsAngular.m_bVisible && axisPolar.CH != null)
            this.m_rd.YH(axisPolar.CH);
          if (axisPolar.FH != null)
            this.m_rd.YH(axisPolar.FH);
          if (axisPolar.BH != null)
          {
            foreach (A.U isf in axisPolar.BH)
              this.m_rd.YH(isf);
          }
          if (axisPolar.AH != null)
          {
            foreach (A.U isf in axisPolar.AH)
              this.m_rd.YH(isf);
          }
          if (axisPolar.EH != null)
            this.m_rd.YH(axisPolar.EH);
          if (axisPolar.LH != null)
            this.m_rd.SI(axisPolar.LH);
        }
      }
    }
  }
}
