/*
 * Renders the intensity grid and mesh series that belong to one X axis of the XY view, and gathers
 * line series for batch drawing. RenderIntensity skips invisible series and loads one palette
 * effect, sized to the largest palette step count, when any series needs it. For each remaining
 * series it resolves the axes, narrows the clip rectangle and builds the stencil from additive,
 * subtractive and cut areas. It then rebuilds geometry if needed, picks a render mode for each
 * pass and draws the fill, highlight, wireframe, contour lines with their labels masked out, and
 * the outline. All steps share state on m_rd (effect, stencil, clip, anti-aliasing, culling), so
 * their order matters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Linq;

using Arction.Licensing;


using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngine9;
using Arction.RenderingEngine11;

using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Fills;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Maps;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.SeriesSmith;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.View3D;

namespace Arction.WinForms.Charting
{
  public sealed partial class LightningChartUltimate
  {
    #region private function RenderChartXY...
    /// <summary>
    /// Draws every intensity series assigned to _xAxis for one Z slot. iZAxisIndex 0 uses the
    /// series' plain geometry fields and 1 uses the Z1-suffixed ones. bRenderCoarse forces geometry
    /// to be rebuilt. Culling is switched off for the series loop and set to counter-clockwise
    /// again once the loop has finished.
    /// </summary>
    private void RenderIntensity(
      AxisX _xAxis,
      double xAxisStart,
      double zAxisStart,
      int iZAxisIndex,
      double zAxisTotalRange,
      int iUseStack,
      bool bRenderCoarse)
    {
      // Nothing is drawn when this feature entry is zero; the check comes before any render state
      // is touched.
      if (this._featureNumbers[1] == 0)
        return;


      // Every later step uses both the renderer and the XY view, so a missing one ends the call
      // with nothing drawn.
      if (m_rd == null || m_viewXY == null)
        return;

      // The series keep geometry slots only for Z indices 0 and 1, so any other index draws
      // nothing.
      if (iZAxisIndex < 0 || iZAxisIndex > 1)
        return;


      // The view filters by X axis here, but each series' assigned X axis is still compared with
      // _xAxis later on, after its axes have been resolved.
      var vectorIntensitySeries = m_viewXY.GetIntensitySeriesOfAxisX(_xAxis);

      if (vectorIntensitySeries.Count < 1)
        return;

      // Stops early when no series is visible, so no effect is loaded and no clip, stencil or cull
      // state is changed.
      bool bOneVisible = false;
      foreach (var seri in vectorIntensitySeries)
      {
        if (seri.m_bVisible == true)
        {
          bOneVisible = true;
          break;
        }
      }
      if (!bOneVisible)
        return;

      {
        // iMax ends as the largest palette step count among visible series whose palette has at
        // least one step. For example, palettes with 5 and 12 steps give 12, so one loaded effect
        // can hold any of these palettes.
        int iMax = 0;

        bool bContourMapNeedFXEffect = false;

        foreach (IntensitySeriesBase seri in vectorIntensitySeries)
        {
          if (seri.m_bVisible && seri.m_palette != null && seri.m_palette.m_listSteps != null)
          {
            int iStepCount = seri.m_palette.m_listSteps.Count;
            if (iStepCount >= 1)
            {
              if (iMax < iStepCount)
                iMax = iStepCount;

              // Only visible series with a non-empty palette get their owner view refreshed in
              // this pre-pass.
              if (seri != null)
                seri.UpdateOwnerView(m_viewXY);

              if (seri.DoesUseFXEffect())
              {
                bContourMapNeedFXEffect = true;
              }
            }
          }
        }

        // dctx stays null when no counted series asks for the FX effect. In that case every series
        // takes the no-effect branch below.
        object dctx = bContourMapNeedFXEffect ? m_rd.LoadEffect(EffectFlags.IntensityPalette, new int[] { iMax }) : null;

        // Passed by ref to CheckOptions for each series in turn. After a call leaves it true, that
        // series is skipped, and the value carries into the calls for the series that follow.
        bool bUsesFXFlagExceptionCaptureDrawnBefore = false;

        // The clip rectangle at entry. Each series narrows its own copy of it, so one series'
        // segment clip does not carry over to the next.
        RectangleF rect = m_rd.GetClipRect();

        // Layered is assumed when the view has no axis layout, which means no segment clipping is
        // applied.
        YAxesLayout yLayout = YAxesLayout.Layered;
        if (m_viewXY.m_axisLayout != null)
          yLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

        foreach (IntensitySeriesBase serie in vectorIntensitySeries)
        {
          // Series flagged as having a too-big grid are skipped before any axis or render state is
          // set up for them.
          if (serie.m_intensityGridIsTooBig == true)
            continue;

          int iNumOfYAxes = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;

          // An out-of-range Y axis index is reset to 0 on the series itself, so the change
          // persists. For example, with 3 Y axes an index of 5 becomes 0.
          if (iNumOfYAxes <= serie.m_iAssignYAxisIndex)
            serie.m_iAssignYAxisIndex = 0;

          // A negative axis index means the series is not attached, so it is never drawn.
          if (serie.m_iAssignYAxisIndex < 0)
            continue;
          if (serie.m_iAssignXAxisIndex < 0)
            continue;

          // CheckOptions runs before the visibility test, so it is also called for hidden series.
          serie.CheckOptions(ref bUsesFXFlagExceptionCaptureDrawnBefore);

          if (serie.m_bVisible == false)
            continue;
          if (bUsesFXFlagExceptionCaptureDrawnBefore)
            continue;


          // From here on the flag is per series. It decides every effect call for the rest of this
          // iteration, including technique, palette, passes and highlight.
          if (serie.DoesUseFXEffect() == true)
          {
            bContourMapNeedFXEffect = true;

            m_rd.CurrentEffectSet(dctx);

            // When the effect could not be loaded, an effect-driven series is skipped entirely
            // rather than drawn without its shader.
            if (m_rd.CurrentEffectLoaded() == false)
            {
              continue;
            }
          }
          else
          {
            bContourMapNeedFXEffect = false;

            m_rd.CurrentEffectSet(null);
          }

          // The Y axis object is resolved once from the index and cached. An index that is still
          // out of range, for example because there are no Y axes, skips the series.
          if (serie.m_assignedYAxis == null)
          {
            if (serie.m_iAssignYAxisIndex < 0)
              continue;
            if (iNumOfYAxes <= serie.m_iAssignYAxisIndex)
              continue;
            serie.m_assignedYAxis = m_viewXY.m_listYAxes[serie.m_iAssignYAxisIndex];
          }

          // The X axis is resolved and cached in the same way, using the view's X axis list.
          if (serie.m_assignedXAxis == null)
          {
            if (serie.m_iAssignXAxisIndex < 0)
              continue;
            if ((m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0) <= serie.m_iAssignXAxisIndex)
              continue;
            serie.m_assignedXAxis = m_viewXY.m_listXAxes[serie.m_iAssignXAxisIndex];
          }

          // Resolving may attach the series to a different X axis than the one being rendered;
          // such series are drawn in that axis' own call.
          if (_xAxis != serie.m_assignedXAxis)
            continue;

          float fTop;
          float fHeight;
          // fTop and fHeight give the Y axis' graph segment. They are used for the clip rectangle
          // and for the cut-geometry stencil.
          serie.m_assignedYAxis.GetGraphSegmentTopAndHeight(out fTop, out fHeight);

          RectangleF rect2 = rect;

          // The series is clipped to its Y segment only when it asks for this and the layout is
          // Stacked or Segmented. Intersect keeps the result inside the original clip. For Layered
          // layout the full rectangle is used.
          if (serie.m_bLimitYToStackSegment)
          {
            if (yLayout == YAxesLayout.Stacked || yLayout == YAxesLayout.Segmented)
            {
              rect2 = new RectangleF(rect.Left, fTop, rect.Width, fHeight);
              rect2.Intersect(rect);
            }
          }

          m_rd.SetClipRect(rect2);

          // The stencil is cleared for each series so that areas written for one series do not
          // mask the next.
          m_rd.ClearStencil(AF, 0);




          #region 3D Stencil
          // Culling is off so triangles of either winding are drawn. When the series is
          // invalidated for this Z slot, its stencil data is invalidated before it is drawn.
          m_rd.SetRenderState((RenderState)DH, Cull.None);
          if (serie.m_bInvalidate[iZAxisIndex])
          {
            serie.InvalidateStencil();
          }

          // Additive areas are written first. Their result tells the subtractive step how to treat
          // each region, and later tells the cut-geometry and label steps whether stencil areas
          // exist.
          bool bHaveAdditive = false;
          #region Additive

          if (serie.m_intensitySeriesStencil != null)
          {
            if (serie.m_intensitySeriesStencil.m_listAdditiveStencilData != null)
            {
              if (serie.m_intensitySeriesStencil.m_listAdditiveStencilData.Count > 0)
                bHaveAdditive = DrawAdditiveStencil(serie);
            }
          }

          #endregion Additive

          #region Subtractive

          if (serie.m_intensitySeriesStencil != null)
          {
            if (serie.m_intensitySeriesStencil.m_listSubtractiveStencilData != null)
            {
              if (serie.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count > 0)
                DrawSubtractiveStencil(serie, bHaveAdditive);
            }
          }

          #endregion Subtractive

          #endregion 3D Stencil


          #region Draw cutting surfaces

          // With no additive stencil, the stencil is first written via DrawDataAsStencil, and then
          // the cut geometry is cleared out of it. The cut draw data is built for this frame and
          // disposed right after use.
          if (serie.m_cutGeometry != null)
          {
            object drawDataCutGeometry3DStencil = CreateCutGeometryStencilDrawData(
              serie,
              xAxisStart,
              zAxisStart,
              fTop,
              fHeight);

            if (!bHaveAdditive)
              m_rd.DrawDataAsStencil(VL);

            m_rd.ClearDataFromStencil(drawDataCutGeometry3DStencil);

            DrawData.Dispose(drawDataCutGeometry3DStencil);
          }

          #endregion

          #region Create lines and areas


          // Set when the fill is not drawn: Off fill style without zone contours, or Off in pixel
          // rendering. It is not reset between passes.
          bool bSurfaceFilled = false;

          // Coarse rendering marks this Z slot invalid. The flag stays on the series, so the
          // geometry is rebuilt again on the next render as well.
          if (bRenderCoarse == true)
          {
            serie.m_bInvalidate[iZAxisIndex] = true;
          }
          // Geometry is rebuilt when the slot is invalid, or when neither a vertex buffer nor draw
          // data exists yet for this Z index, as on first draw.
          if (serie.m_bInvalidate[iZAxisIndex]
            ||
            (iZAxisIndex == 0 && serie.m_surfaceVertexBuffer == null && serie.m_surfaceDrawData == null)
            ||
            (iZAxisIndex == 1 && serie.m_surfaceVertexBufferZ1 == null && serie.m_surfaceDrawDataZ1 == null)
            )
          {
            float fSegmentTop2 = 0;
            float fSegmentHeight2 = 0;
            // Segment bounds are read again through the index-based Y axis list and passed to
            // CreateLinesAndAreas along with the axis start values.
            m_viewXY.m_listYAxes[serie.m_iAssignYAxisIndex].GetGraphSegmentTopAndHeight(out fSegmentTop2, out fSegmentHeight2);

            serie.CreateLinesAndAreas(
              xAxisStart,
              zAxisStart,
              iZAxisIndex,
              fSegmentTop2,
              fSegmentHeight2);
          }

          // Only grid series can use pixel rendering. For every other series the wireframe and
          // fill follow the geometry path.
          bool bWireframeUsesEffect = false;
          IntensityGridSeries meshSerie = null;
          if (serie is IntensityGridSeries)
          {
            meshSerie = (IntensityGridSeries)serie;
            bWireframeUsesEffect = meshSerie.m_bPixelRendering;
          }

          // Technique, tone color, contour line color and half of the fast contour zone range are
          // set once per series, before the passes. For example, a zone range of 10 gives 5.
          if (bContourMapNeedFXEffect)
          {
            m_rd.CurrentEffectSetTechnique("RenderTechnique");
            m_rd.CurrentEffectSetValue(EffectParameterNames.ToneColor, ExtensionsClass.ToColor4(serie.m_toneColor));
            m_rd.CurrentEffectSetValue(EffectParameterNames.ContourLineColor, ExtensionsClass.ToColor4(serie.m_contourLineStyle.m_color));
            m_rd.CurrentEffectSetValue(EffectParameterNames.ContourZoneHalfRange, (float)(serie.m_dFastContourZoneRange / 2));
          }

          // One pass normally, two with cross triangulation; pass 1 draws the cross geometry. A
          // pixel-rendered grid always uses a single pass.
          int iCount = 1;
          if (serie.m_bUseCrossTriangulating)
            iCount++;
          if (serie is IntensityGridSeries)
          {
            bWireframeUsesEffect = meshSerie.m_bPixelRendering;
            if (bWireframeUsesEffect)
              iCount = 1;
          }

          // Once a pass sets this, it stays true for the later passes of the series. BeginPass(0)
          // and EndPass are then skipped around the fill draw.
          bool bUsesPixelRendering = false;

          for (int iPass = 0; iPass < iCount; iPass++)
          {
            if (bContourMapNeedFXEffect)
            {
              // The palette is loaded into the effect each pass, with a flag set only on the cross
              // pass.
              IntensityGridSeries_SetPaletteOnEffect(serie.m_palette, iPass == 1);
            }



            // In pixel rendering, Toned and FromSurfacePoints keep Default mode and mark pixel
            // rendering, and Off marks the surface as filled. Paletted picks PixelUniform or
            // PixelGradient by palette type. Paletted is also the custom mode that gets the
            // pixel-rendering bounding box and texture matrix.
            IntensityRenderMode eMode3D = IntensityRenderMode.Default;
            if (bWireframeUsesEffect)
            {
              bool bCustomMode = true;
              if (serie.m_fillStyle == IntensityFillStyle.Toned)
              {
                bUsesPixelRendering = true;
                bCustomMode = false;
              }
              else if (serie.m_fillStyle == IntensityFillStyle.Off)
              {
                bSurfaceFilled = true;
                bCustomMode = false;
              }
              else if (serie.m_fillStyle == IntensityFillStyle.FromSurfacePoints)
              {
                bUsesPixelRendering = true;
                bCustomMode = false;
              }
              else if (serie.m_fillStyle == IntensityFillStyle.Paletted)
              {
                if (serie.m_palette.m_type == PaletteType.Uniform)
                {
                  eMode3D = IntensityRenderMode.PixelUniform;
                }
                else
                {
                  eMode3D = IntensityRenderMode.PixelGradient;
                }
              }

              if (bContourMapNeedFXEffect)
              {
                if (bCustomMode)
                {
                  m_rd.CurrentEffectSetValue(EffectParameterNames.PixelRenderingBoundingBox, meshSerie.m_boundingBoxForPixelRenderingCustomMode);
                  m_rd.CurrentEffectSetValue(EffectParameterNames.PixelRenderingTexMatrix, meshSerie.m_boundingBoxForPixelRenderingCustomModeTexMatrix);
                }
              }
            }
            else
            {
              // Without pixel rendering, the base mode comes from the fill style, and
              // FromSurfacePoints uses its Cross variants on pass 1. FastColorZones and
              // FastPalettedZones contour types switch to the zone variant. For example, Paletted
              // with a Gradient palette and FastColorZones gives PalettedGradientColorZones.
              if (serie.m_fillStyle == IntensityFillStyle.FromSurfacePoints)
              {
                if (iPass == 0)
                {
                  eMode3D = IntensityRenderMode.SurfacePoints;
                  if (serie.m_contourLineType == ContourLineTypeXY.FastColorZones)
                  {
                    eMode3D = IntensityRenderMode.SurfacePointsColorZones;
                  }
                  else if (serie.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
                  {
                    eMode3D = IntensityRenderMode.SurfacePointsPalettedZones;
                  }
                }
                else
                {
                  eMode3D = IntensityRenderMode.SurfacePointsCross;
                  if (serie.m_contourLineType == ContourLineTypeXY.FastColorZones)
                  {
                    eMode3D = IntensityRenderMode.SurfacePointsCrossColorZones;
                  }
                  else if (serie.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
                  {
                    eMode3D = IntensityRenderMode.SurfacePointsCrossPalettedZones;
                  }
                }
              }
              else if (serie.m_fillStyle == IntensityFillStyle.Paletted)
              {
                if (serie.m_palette.m_type == PaletteType.Gradient)
                {
                  eMode3D = IntensityRenderMode.PalettedGradient;
                  if (serie.m_contourLineType == ContourLineTypeXY.FastColorZones)
                  {
                    eMode3D = IntensityRenderMode.PalettedGradientColorZones;
                  }
                  else if (serie.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
                  {
                    eMode3D = IntensityRenderMode.PalettedGradientPalettedZones;
                  }
                }
                else
                {
                  eMode3D = IntensityRenderMode.PalettedUniform;
                  if (serie.m_contourLineType == ContourLineTypeXY.FastColorZones)
                  {
                    eMode3D = IntensityRenderMode.PalettedUniformColorZones;
                  }
                  else if (serie.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
                  {
                    eMode3D = IntensityRenderMode.PalettedUniformPalettedZones;
                  }
                }
              }
              else if (serie.m_fillStyle == IntensityFillStyle.Toned)
              {
                eMode3D = IntensityRenderMode.Toned;
                if (serie.m_contourLineType == ContourLineTypeXY.FastColorZones)
                {
                  eMode3D = IntensityRenderMode.TonedColorZones;
                }
                else if (serie.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
                {
                  eMode3D = IntensityRenderMode.TonedPalettedZones;
                }
              }
              else if (serie.m_fillStyle == IntensityFillStyle.Off)
              {
                // Off fill normally skips drawing the fill. With zone contours the surface is
                // still drawn so the effect can paint the zones.
                eMode3D = IntensityRenderMode.NoFill;
                bSurfaceFilled = true;
                if (serie.m_contourLineType == ContourLineTypeXY.FastColorZones)
                {
                  eMode3D = IntensityRenderMode.NoFillColorZones;
                  bSurfaceFilled = false;
                }
                else if (serie.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
                {
                  eMode3D = IntensityRenderMode.NoFillPalettedZones;
                  bSurfaceFilled = false;
                }
              }
            }
            // The mode is passed as its integer value and committed before CurrentEffectBegin, so
            // the pass uses it.
            if (bContourMapNeedFXEffect)
            {
              m_rd.CurrentEffectSetValue(EffectParameterNames.RenderMode, (int)eMode3D);
              m_rd.CurrentEffectCommitChanges();
            }


            if (!bSurfaceFilled)
            {
              // The highlight state is computed once per pass and stored on the series.
              bool bHighlighted = serie.IsHighlighted();
              serie.m_bHighlighted = bHighlighted;


              // Mesh series fill is drawn anti-aliased; anti-aliasing is switched off again after
              // the highlight.
              if (serie is IntensityMeshSeries)
              {
                m_rd.EnableAntiAlias(true);
              }

              // A highlighted pixel-rendered grid skips BeginPass(0) and EndPass around the fill
              // draw.
              if (bHighlighted == true && bWireframeUsesEffect == true)
              {
                bUsesPixelRendering = true;
              }


              if (bContourMapNeedFXEffect)
              {
                m_rd.CurrentEffectBegin();
                if (!bUsesPixelRendering)
                  m_rd.CurrentEffectBeginPass(0);
              }

              RenderIntensityOrMeshSurfaceShading(
                serie,
                iZAxisIndex,
                iPass,
                bWireframeUsesEffect
                );

              if (bContourMapNeedFXEffect)
              {
                if (!bUsesPixelRendering)
                  m_rd.CurrentEffectEndPass();
              }

              #region Highlight surface
              if (bHighlighted == true)
              {
                // Pass index for the highlight: 1 normally, and on a pixel-rendered grid 2 for a
                // Gradient palette and 3 for any other palette type.
                int iPassT = 1;
                if (bWireframeUsesEffect)
                {
                  if (serie.m_palette.m_type == PaletteType.Gradient)
                  {
                    iPassT = 2;
                  }
                  else
                  {
                    iPassT = 3;
                  }
                }

                // Blink and Simple both draw the same geometry again with highlight amount 0.5.
                // Blink also increments ar and uses color ad; Simple uses the fixed simple
                // highlight color. Any other highlight value adds no extra draw.
                if (serie.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                  ar++;

                  if (bContourMapNeedFXEffect)
                  {
                    m_rd.CurrentEffectSetValue(EffectParameterNames.HighlightColor, ExtensionsClass.ToColor4(ad));
                    m_rd.CurrentEffectSetValue(EffectParameterNames.HighlightAmount, (float)0.5f);
                    m_rd.CurrentEffectCommitChanges();
                    m_rd.CurrentEffectBeginPass(iPassT);
                  }
                  RenderIntensityOrMeshSurfaceShading(
                    serie,
                    iZAxisIndex,
                    iPass,
                    bWireframeUsesEffect
                    );
                  if (bContourMapNeedFXEffect)
                  {
                    m_rd.CurrentEffectEndPass();
                  }
                }
                else if (serie.m_mouseHighlight == MouseOverHighlight.Simple)
                {
                  if (bContourMapNeedFXEffect)
                  {
                    m_rd.CurrentEffectSetValue(EffectParameterNames.HighlightColor, ExtensionsClass.ToColor4(DefaultColors.SimpleHighlightGradient));
                    m_rd.CurrentEffectSetValue(EffectParameterNames.HighlightAmount, (float)0.5f);
                    m_rd.CurrentEffectCommitChanges();
                    m_rd.CurrentEffectBeginPass(iPassT);
                  }
                  RenderIntensityOrMeshSurfaceShading(
                    serie,
                    iZAxisIndex,
                    iPass,
                    bWireframeUsesEffect
                    );
                  if (bContourMapNeedFXEffect)
                  {
                    m_rd.CurrentEffectEndPass();
                  }
                }
              }
              #endregion Highlight surface

              // The effect begun before the fill is ended only after the highlight draws, so both
              // use the same effect session.
              if (bContourMapNeedFXEffect)
              {
                m_rd.CurrentEffectEnd();
              }

              m_rd.EnableAntiAlias(false);
            } // if bSurfaceFilled

          } // for iPass //cross lines


          // Draw wireframe surface

          int iC = 0;
          // iC picks which cached data set is used for the wireframe, contour and outline lists.
          // It is computed only for Z index 0, and Z1 data is a single object.
          if (iZAxisIndex == 0)
            iC = serie.GetAppropriateIndexOfSurfaceData();
          // Plain and source-point-colored wireframes or dots draw the same cached data; their
          // difference lives in how that data was built. For Z index 0 only the first item of set
          // iC is drawn.
          if (serie.m_wireframeType == SurfaceWireframeType.Wireframe || serie.m_wireframeType == SurfaceWireframeType.Dots)
          {
            if (iZAxisIndex == 0 && serie.m_wireframeDrawData != null && serie.m_wireframeDrawData.Count > 0 && serie.m_wireframeDrawData[iC].L.Count > 0)
            {
              m_rd.DrawWithDrawData(serie.m_wireframeDrawData[iC].L[0]);
            }
            if (iZAxisIndex == 1 && serie.m_wireframeDrawDataZ1 != null)
            {
              m_rd.DrawWithDrawData(serie.m_wireframeDrawDataZ1);
            }
          }
          else if (serie.m_wireframeType == SurfaceWireframeType.WireframeSourcePointColored || serie.m_wireframeType == SurfaceWireframeType.DotsSourcePointColored)
          {
            if (iZAxisIndex == 0 && serie.m_wireframeDrawData != null && serie.m_wireframeDrawData.Count > 0 && serie.m_wireframeDrawData[iC].L.Count > 0)
            {
              m_rd.DrawWithDrawData(serie.m_wireframeDrawData[iC].L[0]);
            }
            if (iZAxisIndex == 1 && serie.m_wireframeDrawDataZ1 != null)
            {
              m_rd.DrawWithDrawData(serie.m_wireframeDrawDataZ1);
            }
          }
          else if (serie.m_wireframeType == SurfaceWireframeType.WireframePalettedByValue || serie.m_wireframeType == SurfaceWireframeType.DotsPaletted)
          {
            // Palette-colored wireframes use the effect when one is loaded. The render mode is ZG
            // for a Uniform palette and 16 otherwise, and the palette is set before
            // CurrentEffectBegin.
            if (m_rd.CurrentEffectLoaded() == true)
            {
              m_rd.CurrentEffectSetTechnique("RenderTechnique");
              if (serie.m_palette.m_type == PaletteType.Uniform)
              {
                m_rd.CurrentEffectSetValue(EffectParameterNames.RenderMode, ZG);
              }
              else
              {
                m_rd.CurrentEffectSetValue(EffectParameterNames.RenderMode, 16);
              }

              SetWireframePaletteOnEffect(serie);

              m_rd.CurrentEffectBegin();
              m_rd.CurrentEffectBeginPass(0);
              if (iZAxisIndex == 0 && serie.m_wireframeDrawData != null && serie.m_wireframeDrawData.Count > 0 && serie.m_wireframeDrawData[iC].L.Count > 0)
              {
                m_rd.DrawWithDrawData(serie.m_wireframeDrawData[iC].L[0]);
              }
              if (iZAxisIndex == 1 && serie.m_wireframeDrawDataZ1 != null)
              {
                m_rd.DrawWithDrawData(serie.m_wireframeDrawDataZ1);
              }
              m_rd.CurrentEffectEndPass();
              m_rd.CurrentEffectEnd();
            }
            else
            {
              // Without a loaded effect, the palette-colored wireframe is drawn directly from its
              // draw data.
              if (iZAxisIndex == 0 && serie.m_wireframeDrawData != null && serie.m_wireframeDrawData.Count > 0 && serie.m_wireframeDrawData[iC].L.Count > 0)
              {
                m_rd.DrawWithDrawData(serie.m_wireframeDrawData[iC].L[0]);
              }
              if (iZAxisIndex == 1 && serie.m_wireframeDrawDataZ1 != null)
              {
                m_rd.DrawWithDrawData(serie.m_wireframeDrawDataZ1);
              }
            }
          }

          #region Draw Contour lines
          // For Z index 0, contour lines come from set iC of the contour draw data. Only items
          // that are object arrays are drawn, part by part.
          if (iZAxisIndex == 0)
          {
            iC = serie.GetAppropriateIndexOfSurfaceData();
            if (serie.m_contourLineDrawData.Count > 0)
            {
              // Anti-aliasing follows the contour line style and is switched off again after the
              // labels.
              m_rd.EnableAntiAlias(serie.m_contourLineStyle.m_enumAntiAliasing == LineAntialias.Normal);

              object drawDataLabelsMask = null;
              int iLabelCount = 0;
              // When labels are visible and no additive or subtractive areas exist, the stencil is
              // written first. Each label's rotated text rectangle is then cleared from it, so
              // contour lines are not drawn under their labels. Each mask is disposed right after
              // it is cleared.
              if (serie.m_contourLabelsOptions.m_bVisible == true)
              {
                if (serie.m_contourLabels != null)
                {
                  iLabelCount = serie.m_contourLabels.Count;
                  if (serie.m_intensitySeriesStencil == null
                    || serie.m_intensitySeriesStencil.m_listAdditiveStencilData == null
                    || serie.m_intensitySeriesStencil.m_listAdditiveStencilData.Count <= 0)
                  {
                    if (serie.m_intensitySeriesStencil == null
                      || serie.m_intensitySeriesStencil.m_listSubtractiveStencilData == null
                      || serie.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count <= 0)
                    {
                      m_rd.DrawDataAsStencil(VL);
                    }
                  }
                }
              }

              for (int iLbl = 0; iLbl < iLabelCount; iLbl++)
              {
                RectangleF rectF = serie.m_contourLabels[iLbl].m_rectFTextMeasured;
                drawDataLabelsMask = m_rd.MakeRectangleRotatedDrawData(rectF, serie.m_contourLabels[iLbl].m_dAngle, Color.White);

                m_rd.ClearDataFromStencil(drawDataLabelsMask);

                DrawData.DisposeAndNull(ref drawDataLabelsMask);
              }

              foreach (object drawData in serie.m_contourLineDrawData[iC].L)
              {
                if (drawData is object[])
                {
                  object[] drawDatas = drawData as object[];

                  foreach (object drawDataPart in drawDatas)
                  {
                    m_rd.DrawWithDrawData(drawDataPart);
                  }
                }
              }

              // The stencil is disabled before the labels so that the label masks do not clip the
              // label text itself.
              m_rd.DisableStencil();


              if (serie.m_contourLabelsOptions.m_bVisible == true)
              {
                if (serie.m_contourLabels != null)
                {
                  // When stencil areas exist, they are written again and the labels are drawn with
                  // the stencil flag set so they follow the same areas. Otherwise the labels are
                  // drawn with the flag cleared.
                  bool bStencilContoursUnder = false;

                  if (serie.m_intensitySeriesStencil != null
                    && serie.m_intensitySeriesStencil.m_listAdditiveStencilData != null
                    && serie.m_intensitySeriesStencil.m_listAdditiveStencilData.Count > 0)
                  {
                    bHaveAdditive = DrawAdditiveStencil(serie);
                    bStencilContoursUnder = true;
                  }

                  if (serie.m_intensitySeriesStencil != null
                    && serie.m_intensitySeriesStencil.m_listSubtractiveStencilData != null
                    && serie.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count > 0)
                  {
                    DrawSubtractiveStencil(serie, bHaveAdditive);

                    bStencilContoursUnder = true;
                  }

                  if (bStencilContoursUnder)
                  {
                    m_rd.DrawRotatedContourStringBatch(serie.m_contourLabels, true);
                  }
                  else
                  {
                    m_rd.DrawRotatedContourStringBatch(serie.m_contourLabels, false);
                  }
                }
              }

              m_rd.EnableAntiAlias(false);
            }
          }
          else if (iZAxisIndex == 1)
          {
            if (serie.m_contourLineDrawDataZ1 != null)
            {
              m_rd.EnableAntiAlias(serie.m_contourLineStyle.m_enumAntiAliasing == LineAntialias.Normal);

              object drawDataLabelsMask = null;
              int iLabelCount = 0;
              if (serie.m_contourLabelsOptions.m_bVisible == true)
              {
                if (serie.m_contourLabelsZ1 != null)
                {
                  iLabelCount = serie.m_contourLabelsZ1.Count;
                  if (serie.m_intensitySeriesStencil == null
                    || serie.m_intensitySeriesStencil.m_listAdditiveStencilData == null
                    || serie.m_intensitySeriesStencil.m_listAdditiveStencilData.Count <= 0)
                  {
                    if (serie.m_intensitySeriesStencil == null
                      || serie.m_intensitySeriesStencil.m_listSubtractiveStencilData == null
                      || serie.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count <= 0)
                    {
                      m_rd.DrawDataAsStencil(VL);
                    }
                  }
                }
              }

              // For Z index 1 only the middle half of each label rectangle is masked. For example,
              // Y 100 and height 20 become Y 105 and height 10.
              for (int iLbl = 0; iLbl < iLabelCount; iLbl++)
              {
                RectangleF rectF = serie.m_contourLabelsZ1[iLbl].m_rectFTextMeasured;
                rectF.Y += rectF.Height / 4;
                rectF.Height = rectF.Height / 2;
                drawDataLabelsMask = m_rd.MakeRectangleRotatedDrawData(rectF, serie.m_contourLabelsZ1[iLbl].m_dAngle, Color.White);

                m_rd.ClearDataFromStencil(drawDataLabelsMask);

                DrawData.Dispose(drawDataLabelsMask);
              }
              DrawData.DisposeAndNull(ref drawDataLabelsMask);

              // Z1 contour draw data is a flat list, so each item is drawn directly without
              // unpacking.
              foreach (object drawData in serie.m_contourLineDrawDataZ1)
              {
                m_rd.DrawWithDrawData(drawData);
              }

              m_rd.DisableStencil();

              if (serie.m_contourLabelsOptions.m_bVisible == true)
              {
                if (serie.m_contourLabelsZ1 != null)
                {
                  bool bStencilContoursUnder = false;


                  if (serie.m_intensitySeriesStencil != null
                    && serie.m_intensitySeriesStencil.m_listAdditiveStencilData != null
                    && serie.m_intensitySeriesStencil.m_listAdditiveStencilData.Count > 0)
                  {
                    bHaveAdditive = DrawAdditiveStencil(serie);
                    bStencilContoursUnder = true;
                  }

                  if (serie.m_intensitySeriesStencil != null
                    && serie.m_intensitySeriesStencil.m_listSubtractiveStencilData != null
                    && serie.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count > 0)
                  {
                    DrawSubtractiveStencil(serie, bHaveAdditive);
                    bStencilContoursUnder = true;
                  }

                  if (bStencilContoursUnder)
                  {
                    m_rd.DrawRotatedContourStringBatch(serie.m_contourLabelsZ1, true);
                  }
                  else
                  {
                    m_rd.DrawRotatedContourStringBatch(serie.m_contourLabelsZ1, false);
                  }
                }
              }

              m_rd.EnableAntiAlias(false);
            }
          }


          #endregion

          #region Draw outlines and tickmarks
          // The outline is drawn anti-aliased, from the first item of set iC for Z index 0 or from
          // the single Z1 object.
          if (iZAxisIndex == 0)
          {
            if (serie.m_outlineDrawData[iC].L.Count > 0)
            {
              m_rd.EnableAntiAlias(true);
              m_rd.DrawWithDrawData(serie.m_outlineDrawData[iC].L[0]);
              m_rd.EnableAntiAlias(false);
            }
          }
          else if (iZAxisIndex == 1)
          {
            if (serie.m_outlineDrawDataZ1 != null)
            {
              m_rd.EnableAntiAlias(true);
              m_rd.DrawWithDrawData(serie.m_outlineDrawDataZ1);
              m_rd.EnableAntiAlias(false);
            }
          }
          #endregion

          // The stencil is disabled at the end of each series so the next one starts without it.
          m_rd.DisableStencil();

          #endregion Create lines and areas
        }
      }
      // Intensity Charts rendered
      m_rd.SetRenderState((RenderState)DH, Cull.CounterClockwise);
    }

    /// <summary>
    /// Writes each additive stencil area's regions. GQB[j] holds the draw items of region j and
    /// HQB[j] holds one flag per item. Unless holes are ignored, flagged items are cleared and the
    /// others drawn, in array order, so a later draw can cover an earlier clear. With holes
    /// ignored, every item is drawn. Returns true when any region has at least one item, even if
    /// every item was cleared.
    /// </summary>
    private bool DrawAdditiveStencil(Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase serie)
    {
      bool bHaveAdditive = false;

      IList<StencilArea> additiveStencil = serie.m_intensitySeriesStencil.m_listAdditiveStencilData;

      int iCount1 = additiveStencil.Count;
      for (int i = 0; i < iCount1; i++)
      {
        if (additiveStencil[i].GQB != null)
        {
          int iRegionCount = additiveStencil[i].GQB.Count;

          bool bIgnoreHoles = additiveStencil[i].m_bIgnoreHoles;
          for (int j = 0; j < iRegionCount; j++)
          {
            object[] areas = additiveStencil[i].GQB[j];

            // Empty or null regions are skipped; they neither write the stencil nor count toward
            // the result.
            if (areas == null || areas.Length == 0)
              continue;

            bHaveAdditive = true;


            bool[] bClearRegion = additiveStencil[i].HQB[j];

            int iHolesCount = areas.Length;

            if (bIgnoreHoles == false)
            {
              for (int k = 0; k < iHolesCount; k++)
              {
                if (bClearRegion[k])
                {
                  m_rd.ClearDataFromStencil(areas[k]);
                }
                else
                {
                  m_rd.DrawDataAsStencil(areas[k]);
                }
              }
            }
            else
            {
              for (int k = 0; k < iHolesCount; k++)
              {
                m_rd.DrawDataAsStencil(areas[k]);
              }
            }
          }
        }
      }

      return bHaveAdditive;
    }

    /// <summary>
    /// Applies subtractive areas with flags HQB[j] matching GQB[j] item by item. With bForAdditive
    /// true and holes ignored, unflagged items are cleared. With holes kept, flagged items are
    /// drawn and unflagged ones cleared. With bForAdditive false, only flagged items are drawn, and
    /// nothing at all is drawn when holes are ignored.
    /// </summary>
    private void DrawSubtractiveStencil(Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase serie, bool bForAdditive)
    {
      IList<StencilArea> subtractiveStencil = serie.m_intensitySeriesStencil.m_listSubtractiveStencilData;

      int iCount1 = subtractiveStencil.Count;
      for (int i = 0; i < iCount1; i++)
      {
        if (subtractiveStencil[i].GQB != null)
        {
          int iRegionCount = subtractiveStencil[i].GQB.Count;


          bool bIgnoreHoles = subtractiveStencil[i].m_bIgnoreHoles;
          for (int j = 0; j < iRegionCount; j++)
          {
            object[] areas = subtractiveStencil[i].GQB[j];

            if (areas == null || areas.Length == 0)
              continue;


            bool[] bClearRegion = subtractiveStencil[i].HQB[j];

            int iHolesCount = areas.Length;

            if (bIgnoreHoles == true)
            {
              if (bForAdditive == true)
              {
                for (int k = 0; k < iHolesCount; k++)
                {
                  if (bClearRegion[k] == false)
                  {
                    m_rd.ClearDataFromStencil(areas[k]);
                  }
                }
              }
            }
            else
            {
              if (bForAdditive == true)
              {
                for (int k = 0; k < iHolesCount; k++)
                {
                  if (bClearRegion[k] == true)
                  {
                    m_rd.DrawDataAsStencil(areas[k]);
                  }
                  else
                  {
                    m_rd.ClearDataFromStencil(areas[k]);
                  }
                }
              }
              else
              {
                for (int k = 0; k < iHolesCount; k++)
                {
                  if (bClearRegion[k] == true)
                  {
                    m_rd.DrawDataAsStencil(areas[k]);
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Draws the fill (pass 0) or the cross-triangulated fill (pass 1) for one Z slot. Vertex and
    /// index buffers are used when present and draw data otherwise. The cross pass reuses the
    /// surface vertex buffer with the cross index buffer. With bPixelRendering on a series that is
    /// not a grid, pass 0 draws nothing.
    /// </summary>
    private void RenderIntensityOrMeshSurfaceShading(IntensitySeriesBase serie, int iZAxisIndex, int iPass, bool bPixelRendering)
    {
      if (iZAxisIndex == 0)
      {
        if (iPass == 0)
        {
          // Draw fill
          if (bPixelRendering)
          {
            if (serie is Arction.WinForms.Charting.SeriesXY.IntensityGridSeries)
            {
              Arction.WinForms.Charting.SeriesXY.IntensityGridSeries meshSerie = (Arction.WinForms.Charting.SeriesXY.IntensityGridSeries)serie;

              // Sampler stage 0 settings are saved when the renderer can report them; otherwise
              // Repeat, Repeat and 0 are written back afterwards. The pixel texture is drawn with
              // clamped addressing and no mip filter, and the previous settings are then set
              // again.
              Arction.RenderingDefinitions.TextureAddress uеTexAddrU = Arction.RenderingDefinitions.TextureAddress.Repeat;
              Arction.RenderingDefinitions.TextureAddress uеTexAddrV = Arction.RenderingDefinitions.TextureAddress.Repeat;
              int uiMipFilter = 0;
              if (m_rd.SupportGettingSamplerState() == true)
              {
                uеTexAddrU = (Arction.RenderingDefinitions.TextureAddress)m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU);
                uеTexAddrV = (Arction.RenderingDefinitions.TextureAddress)m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV);

                uiMipFilter = m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MipFilter);
              }

              m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, Arction.RenderingDefinitions.TextureAddress.Clamp);
              m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, Arction.RenderingDefinitions.TextureAddress.Clamp);
              m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MipFilter, (int)TextureFilter.None);

              m_rd.DrawWithDrawData(meshSerie.m_pixelRenderingDrawData);

              m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, uеTexAddrU);
              m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, uеTexAddrV);
              m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MipFilter, uiMipFilter);
            }
          }
          else
          {
            if (serie.m_surfaceVertexBuffer != null)
            {
              m_rd.DrawWithVertexAndIndexBufferData(serie.m_surfaceVertexBuffer, serie.m_surfaceIndexBuffer, serie.m_staticSurfaceDrawDataType, serie.m_surfaceBufferInfo);
            }
            else
            {
              // Without a vertex buffer, only the first item of set iC is drawn, and only if that
              // set has one.
              int iC = serie.GetAppropriateIndexOfSurfaceData();

              if (0 < serie.m_surfaceDrawData[iC].L.Count)
              {
                m_rd.DrawWithDrawData(serie.m_surfaceDrawData[iC].L[0]);
              }
            }
          }
        }
        else
        {
          if (serie.m_surfaceCrossIndexBuffer != null)
          {
            m_rd.DrawWithVertexAndIndexBufferData(serie.m_surfaceVertexBuffer, serie.m_surfaceCrossIndexBuffer, serie.m_staticSurfaceDrawDataType, serie.m_surfaceBufferInfo);
          }
          else
          {
            int iC = serie.GetAppropriateIndexOfSurfaceData();
            if (serie.m_surfaceCrossDrawData[iC].L.Count > 0)
            {
              m_rd.DrawWithDrawData(serie.m_surfaceCrossDrawData[iC].L[0]);
            }
          }
        }
      }
      else if (iZAxisIndex == 1)
      {
        // The Z1 slot follows the same pattern as Z index 0 but uses single draw data objects
        // instead of indexed sets.
        if (iPass == 0)
        {
          if (bPixelRendering)
          {
            if (serie is Arction.WinForms.Charting.SeriesXY.IntensityGridSeries)
            {
              Arction.WinForms.Charting.SeriesXY.IntensityGridSeries meshSerie = (Arction.WinForms.Charting.SeriesXY.IntensityGridSeries)serie;

              Arction.RenderingDefinitions.TextureAddress uеTexAddrU = Arction.RenderingDefinitions.TextureAddress.Repeat;
              Arction.RenderingDefinitions.TextureAddress uеTexAddrV = Arction.RenderingDefinitions.TextureAddress.Repeat;
              int uiMipFilter = 0;
              if (m_rd.SupportGettingSamplerState() == true)
              {
                uеTexAddrU = (Arction.RenderingDefinitions.TextureAddress)m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU);
                uеTexAddrV = (Arction.RenderingDefinitions.TextureAddress)m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV);

                uiMipFilter = m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MipFilter);
              }

              m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, Arction.RenderingDefinitions.TextureAddress.Clamp);
              m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, Arction.RenderingDefinitions.TextureAddress.Clamp);
              m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MipFilter, (int)TextureFilter.None);

              m_rd.DrawWithDrawData(meshSerie.m_pixelRenderingDrawDataZ1);

              m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, uеTexAddrU);
              m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, uеTexAddrV);
              m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MipFilter, uiMipFilter);
            }
          }
          else
          {
            if (serie.m_surfaceVertexBufferZ1 != null)
            {
              m_rd.DrawWithVertexAndIndexBufferData(serie.m_surfaceVertexBufferZ1, serie.m_surfaceIndexBufferZ1, serie.m_staticSurfaceDrawDataType, serie.m_surfaceBufferInfo);
            }
            else
            {
              m_rd.DrawWithDrawData(serie.m_surfaceDrawDataZ1);
            }
          }
        }
        else
        {
          if (serie.m_surfaceCrossIndexBufferZ1 != null)
          {
            m_rd.DrawWithVertexAndIndexBufferData(serie.m_surfaceVertexBufferZ1, serie.m_surfaceCrossIndexBufferZ1, serie.m_staticSurfaceDrawDataType, serie.m_surfaceBufferInfo);
          }
          else
          {
            m_rd.DrawWithDrawData(serie.m_surfaceCrossDrawDataZ1);
          }
        }
      }
    }

    /// <summary>
    /// Returns true at the first visible event marker. A null or empty marker list gives false.
    /// </summary>
    private bool HasVisibleEventMarkers(PointLineSeriesBase serie)
    {
      int iEventCount = serie.m_listSeriesEventMarkers != null ? serie.m_listSeriesEventMarkers.Count : 0;

      if (iEventCount > 0)
      {
        for (int i = 0; i < iEventCount; i++)
        {
          if (serie.m_listSeriesEventMarkers[i].m_bVisible == true)
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Collects the line series of xAxis and draws them in one RenderLinesBatch call. Z indices
    /// outside 0 and 1 draw nothing, and an empty collection skips the batch call.
    /// </summary>
    private void RenderLines(
      AxisX xAxis, double xAxisStart, double zAxisStart, int zAxisIndex, double zAxisTotalRange, int useStack, bool bRenderCoarse)
    {
      if (m_rd == null)
        return;

      if (zAxisIndex < 0 || zAxisIndex > 1)
        return;

      var vectorLineSeries = m_viewXY.GetLineSeriesOfAxisX(xAxis);

      List<PointLineSeriesBase> seriesArr = new List<PointLineSeriesBase>();

      foreach (var seri in vectorLineSeries)
      {
        // A hidden series, or one without data, is still drawn when it has a visible event marker.
        if ((seri.m_bVisible == true && seri.IsDataExisting() == true) || HasVisibleEventMarkers(seri) == true)
        {
          seriesArr.Add(seri);
        }

        // The owner view is refreshed for every series, including ones not added to the batch.
        if (seri != null)
          seri.UpdateOwnerView(m_viewXY);
      }

      if (seriesArr.Count > 0)
      {
        RenderLinesBatch(seriesArr, useStack, zAxisTotalRange, zAxisIndex, xAxisStart, zAxisStart, bRenderCoarse);
      }
    }
    #endregion
  }
}
