/*
 * Lays out Y axes, fits axis ranges to the graph's pixel aspect ratio, and renders map tile
 * layers, their source attribution texts, polygon series with their titles, and line collections
 * on the XY view. Map tiles are positioned from the map axes and the margin-reduced client size,
 * and each DrawMap call draws only the layers whose above-vector-map flag matches its argument.
 * Polygon series and line collections are drawn per X axis and figure segment (0 or 1). Fills and
 * clip areas use stencil masks, and each axis's own segment is used for clipping when Y axes are
 * stacked or segmented. Polygon titles are not drawn in the main loop. They become text vertices
 * queued for auto placement or in the clip-range list, and DrawOnePolygonSeriesFigure later draws
 * one such vertex with its box and shadow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Diagnostics;

using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Maps;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        #region AdjustYAxisPositions
        /// <summary>
        /// Assigns the Y axis at iYAxisIndex to the side named by bLeftYAxis, adds its width (read
        /// from QQ at the same index) to that side's count, total and maximum, and flips bLeftYAxis
        /// so successive calls alternate sides. Example: starting on the left with widths 40, 30,
        /// 50 gives left, right, left, so iNumLeftYAxis 2, fLeftYTotalWidth 90, fMaxAxisWidthLeft
        /// 50, and iNumRightYAxis 1, fRightYTotalWidth 30, fMaxAxisWidthRight 30.
        /// </summary>
        private void AdjustYAxisPositions(ref float fCurrentHeight, bool bCenter, ref float fLeftYTotalWidth, ref float fRightYTotalWidth, ref int iNumRightYAxis, ref int iNumLeftYAxis, ref float fMaxAxisWidthRight, ref float fMaxAxisWidthLeft, ref bool bLeftYAxis, int iYAxisIndex)
        {
            AxisY axisY = this.PQ[iYAxisIndex];
            float fAxisSegmentWidth = this.QQ[iYAxisIndex];

            if (bLeftYAxis == true)
            {
                ++iNumLeftYAxis;
                fLeftYTotalWidth += fAxisSegmentWidth;
                // Left-side widths are also accumulated into the caller's fCurrentHeight; the
                // right branch adds to AR instead.
                fCurrentHeight += fAxisSegmentWidth;
                if (fMaxAxisWidthLeft < fAxisSegmentWidth)
                    fMaxAxisWidthLeft = fAxisSegmentWidth;

                // Title and units alignment is changed only when bCenter is set; otherwise their
                // horizontal alignment is left unchanged.
                if (bCenter)
                {
                    if (null != axisY.m_title)
                        axisY.m_title.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Left;

                    if (null != axisY.m_units)
                        axisY.m_units.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Left;
                }
                // A left axis aligns right and puts its ticks on the far side, the mirror of the
                // right branch below, which aligns left with near ticks.
                axisY.m_enumAlignment = AlignmentHorizontal.Right;

                if (null != axisY.m_majorTickStyle)
                    axisY.m_majorTickStyle.m_enumAlignment = Alignment.Far;

                if (null != axisY.m_minorTickStyle)
                    axisY.m_minorTickStyle.m_enumAlignment = Alignment.Far;
            }

            // Right Y axis
            else
            {
                ++iNumRightYAxis;
                fRightYTotalWidth += fAxisSegmentWidth;
                AR += fAxisSegmentWidth;
                if (fMaxAxisWidthRight < fAxisSegmentWidth)
                    fMaxAxisWidthRight = fAxisSegmentWidth;

                if (bCenter)
                {
                    if (null != axisY.m_title)
                        axisY.m_title.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Right;

                    if (null != axisY.m_units)
                        axisY.m_units.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Right;
                }
                axisY.m_enumAlignment = AlignmentHorizontal.Left;

                if (null != axisY.m_majorTickStyle)
                    axisY.m_majorTickStyle.m_enumAlignment = Alignment.Near;

                if (null != axisY.m_minorTickStyle)
                    axisY.m_minorTickStyle.m_enumAlignment = Alignment.Near;
            }

            // This toggle is what makes the sides alternate; to put two axes on the same side the
            // caller must set the flag again before the next call.
            bLeftYAxis = !bLeftYAxis;
        }
        #endregion


        #region GetValidAxisLayoutSectionIndex
        /// <summary>
        /// Clamps a requested segment count into an index of m_listYAxisSegments by capping at the
        /// last index and flooring at zero. Example: with 3 segments, 5 becomes 2. With an empty
        /// list, Count - 1 is -1 and the floor returns 0, even though the list has no element at
        /// that index.
        /// </summary>
        private static int GetValidAxisLayoutSectionIndex(Views.ViewXY.AxisLayout axisLayout, int iNumSegmentsInUse)
        {
            if (axisLayout.m_listYAxisSegments.Count <= iNumSegmentsInUse)
                iNumSegmentsInUse = axisLayout.m_listYAxisSegments.Count - 1;

            if (iNumSegmentsInUse < 0)
                iNumSegmentsInUse = 0;

            return iNumSegmentsInUse;
        }
        #endregion


        #region FixAspectRatio
        /// <summary>
        /// Rescales the X and Y axes named in the aspect-ratio options so their ranges match the
        /// graph's pixel proportions, keeping each axis on its current midpoint. Returns without
        /// changes when the options are missing, the mode is NotUsed, or either axis index is out
        /// of range.
        /// </summary>
        private void FixAspectRatio()
        {
            if (null == this.m_viewXY || null == this.m_viewXY.m_zoomPanOptions || null == this.m_viewXY.m_zoomPanOptions.m_aspectRatio)
                return;

            AspectRatioOptions aspectRatioOptions = this.m_viewXY.m_zoomPanOptions.m_aspectRatio;
            if (aspectRatioOptions.m_aspectRatio == ViewAspectRatio.NotUsed || 
                aspectRatioOptions.m_iXAxisIndex < 0 ||
                this.m_viewXY.m_listXAxes.Count <= aspectRatioOptions.m_iXAxisIndex ||
                aspectRatioOptions.m_iYAxisIndex < 0 || 
                this.m_viewXY.m_listYAxes.Count <= aspectRatioOptions.m_iYAxisIndex)
                return;

            AxisX axisX = this.m_viewXY.m_listXAxes[aspectRatioOptions.m_iXAxisIndex];
            AxisY axisY = this.m_viewXY.m_listYAxes[aspectRatioOptions.m_iYAxisIndex];

            double dYAxisCenter = (axisY.m_dMaximum + axisY.m_dMinimum) / 2;
            // The base ratio is graph width over graph height in pixels, from QM and PM less the
            // view margins. Example: 800 by 400 after margins gives 2.0.
            double dAspectRatio = (double)(this.QM - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight) /
                                  (double)(this.PM - this.m_viewXY.m_iMarginTop - this.m_viewXY.m_iMarginBottom);

            ViewAspectRatio viewAspectRatio = aspectRatioOptions.m_aspectRatio;
            // Manual scales the pixel ratio by the user factor, and AutoLatitude lets the map
            // correct it for the latitude at the Y-axis center. Any other mode uses the pixel
            // ratio unchanged.
            if ( viewAspectRatio == ViewAspectRatio.Manual )
                dAspectRatio = aspectRatioOptions.m_dManualAspectRatioWH * dAspectRatio;
            else if ( viewAspectRatio == ViewAspectRatio.AutoLatitude )
                dAspectRatio = Map.CalculateLatitudeAspectRatio( dAspectRatio, dYAxisCenter );

            double dRangeX = axisX.m_dMaximum - axisX.m_dMinimum;
            double dRangeY = axisY.m_dMaximum - axisY.m_dMinimum;
            double dRangeXCenter = (axisX.m_dMaximum + axisX.m_dMinimum) / 2;

            Map map = this.m_viewXY.m_map;
            // bMap is true only for a map whose edges were flagged for an aspect update. In that
            // case both ranges are kept and only the flag is cleared, so a later call adjusts the
            // ranges.
            bool bMap = this.m_viewXY.m_map != null && map.m_mapType != enMapTypes.None && map.m_bInvalidateEdgesAspectRatio == true;


            // Only one range changes, derived from the other. Below 1.0 the Y range becomes the X
            // range divided by the ratio; otherwise the X range becomes the Y range times it.
            // Example: X range 100 and Y range 50 give X 100 at ratio 2.0 and X 75 at ratio 1.5,
            // while ratio 0.5 makes Y 200.
            double dRangeXNew = dRangeX;
            double dRangeYNew = dRangeY;
            // Map views, logarithmic Y axes and flagged maps are adjusted only when a map object
            // exists. With no map, both ranges stay as they are, and the assignments below rewrite
            // the same limits.
            if ( this.m_viewXY.m_viewType == Views.ViewXY.ViewXY.ViewType.Map || axisY.m_scaleStyle == AxisXYBase.enumScaleStyle.Logarithmic || bMap )
            {
                if (null != map)
                {
                    if ( bMap == true )
                    {
                        dRangeXNew = dRangeX;
                        dRangeYNew = dRangeY;
                        map.m_bInvalidateEdgesAspectRatio = false;
                    }
                    else if (dAspectRatio < 1.0)
                        dRangeYNew = dRangeX / dAspectRatio;
                    else
                        dRangeXNew = dRangeY * dAspectRatio;
                }
            }
            else if ( dAspectRatio < 1.0 )
                dRangeYNew = dRangeX / dAspectRatio;
            else
                dRangeXNew = dRangeY * dAspectRatio;

            // Limits are written straight to the fields around the saved centers. Example: X
            // center 50 with a new range of 75 gives 12.5 to 87.5.
            axisX.m_dMaximum = dRangeXCenter + dRangeXNew / 2;
            axisX.m_dMinimum = dRangeXCenter - dRangeXNew / 2;

            axisY.m_dMaximum = dYAxisCenter + dRangeYNew / 2;
            axisY.m_dMinimum = dYAxisCenter - dRangeYNew / 2;
        }
        #endregion


        #region InvalidateAllMapTiles
        /// <summary>
        /// Invalidates the tiles of the visible tile layers only; hidden layers are not touched.
        /// </summary>
        private void InvalidateAllMapTiles()
        {
            if (null != this.m_viewXY && null != this.m_viewXY.m_map)
            {
                Map map = this.m_viewXY.m_map;
                foreach (TileLayer tileLayer in map.m_listTileLayers)
                {
                    if (tileLayer.m_bVisible == true)
                        tileLayer.InvalidateAllTiles();
                }
            }
        }
        #endregion


        #region UpdateTilesPosAndScaleMode
        /// <summary>
        /// Passes each visible tile layer the top-left corner of the map axes in axis units (Y
        /// maximum, X minimum), both axis ranges and the graph size in pixels, which the layer uses
        /// to place and scale its tiles. Does nothing without a map or when either map axis is
        /// null.
        /// </summary>
        private void UpdateTilesPosAndScaleMode()
        {
            if (null != this.m_viewXY && null != this.m_viewXY.m_map)
            {
                Map map = this.m_viewXY.m_map;
                AxisX axisX = map.m_axisX;
                AxisY axisY = map.m_axisY;
                if (axisX != null && axisY != null)
                {
                    // The graph size is QM and PM less the view margins, the same pixel area
                    // FixAspectRatio measures.
                    int iClientWidth = this.QM - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight;
                    int iClientHeight = this.PM - this.m_viewXY.m_iMarginTop - this.m_viewXY.m_iMarginBottom;

                    double xRange = axisX.m_dMaximum - axisX.m_dMinimum;
                    double yRange = axisY.m_dMaximum - axisY.m_dMinimum;

                    double yMax = axisY.m_dMaximum;
                    double xMin = axisX.m_dMinimum;

                    foreach (TileLayer tileLayer in map.m_listTileLayers)
                    {
                        if (tileLayer.m_bVisible == false)
                            continue;

                        tileLayer.UpdateTilesPositionAndScaleMode(yMax, xMin, yRange, xRange, iClientWidth, iClientHeight);
                    }
                }
            }
        }
        #endregion


        #region DrawMap
        /// <summary>
        /// Draws the visible tile layers whose above-vector-map flag equals bAboveVectorMap, so one
        /// call draws the layers below vector data and another call draws those above it. Returns
        /// early when there is no map or it has no tile layers.
        /// </summary>
        private void DrawMap(bool bAboveVectorMap)
        {
            if (null == this.m_viewXY || null == this.m_viewXY.m_map || 
                null == this.m_viewXY.m_map.m_listTileLayers || 0 >= this.m_viewXY.m_map.m_listTileLayers.Count)
                return;

            SharpDX.Direct3D9.TextureAddress oldAddessU = SharpDX.Direct3D9.TextureAddress.Wrap;
            SharpDX.Direct3D9.TextureAddress oldAddessV = SharpDX.Direct3D9.TextureAddress.Wrap;
            bool bOldAddressUVDefined = false;

            // The previous sampler address modes are read only after a drawing scene has started.
            // Otherwise they are not restored, and the Clamp modes set below stay on the device.
            if (m_rd.m_bDrawingSceneStarted == true)
            {
                oldAddessU = (SharpDX.Direct3D9.TextureAddress)m_rd.m_device.GetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressU);
                oldAddessV = (SharpDX.Direct3D9.TextureAddress)m_rd.m_device.GetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressV);
                bOldAddressUVDefined = true;
            }
            // Clamp on both texture axes of sampler 0 keeps coordinates at a tile's edges from
            // wrapping to the texture's opposite side.
            m_rd.m_device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressU, SharpDX.Direct3D9.TextureAddress.Clamp);
            m_rd.m_device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressV, SharpDX.Direct3D9.TextureAddress.Clamp);
            
            // Clipping to the graph area keeps partly visible tiles from drawing over the margins.
            this.m_rd.SetClip( this.m_viewXY.m_rectGraphArea );

            // A new map effect is fetched on each call and stored on the renderer; its technique
            // is set before any Begin call on it.
            this.m_rd.m_effectMap = this.m_rd.GetNewEffect( D3DAgent.EffectType.Map, null );
            SharpDX.Direct3D9.Effect effectMap = this.m_rd.m_effectMap;
            effectMap.Technique = (SharpDX.Direct3D9.EffectHandle)ResString.ID_Technique;

            foreach (TileLayer tileLayer in this.m_viewXY.m_map.m_listTileLayers)
            {
                if (tileLayer.m_bVisible == false || tileLayer.m_bAboveVectorMap != bAboveVectorMap)
                    continue;

                // Only layers with alpha below 255 are drawn inside an effect pass, with the level
                // normalized to 0..1 (128 gives about 0.502). Fully opaque layers are drawn
                // without the effect.
                bool bSettingAlphaLevel = (tileLayer.m_byAlphaLevel < 255);
                if (bSettingAlphaLevel == true)
                {
                    effectMap.Begin();
                    effectMap.SetValue((SharpDX.Direct3D9.EffectHandle)ResString.ID_AlphaLevel, tileLayer.m_byAlphaLevel / 255.0f);
                    effectMap.CommitChanges();
                    effectMap.BeginPass(0);
                }

                // LoadAndDrawTiles is called with true for every layer drawn here.
                tileLayer.LoadAndDrawTiles(true);

                if (bSettingAlphaLevel == true)
                {
                    effectMap.EndPass();
                    effectMap.End();
                }
            }

            // Puts the saved address modes back so later draws keep the addressing they had
            // before.
            if (true == bOldAddressUVDefined)
            {
                m_rd.m_device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressU, oldAddessU);
                m_rd.m_device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressV, oldAddessV);
            }
        }

        #endregion

        /// <summary>
        /// Shows source attribution texts in the bottom-right corner of the graph for the visible
        /// tile layers. Satellite and street layers share one text in BR. Every other visible layer
        /// type counts as elevation and uses CR, which gets a custom suffix when any such layer has
        /// a custom tile source.
        /// </summary>
        private void DrawSourceTypeIndicationTexts()
        {
            bool bSat = false;
            bool bStreet = false;
            bool bElevation = false;
            bool bCustom = false;

            if (null != this.m_viewXY &&
                null != this.m_viewXY.m_map &&
                    0 < this.m_viewXY.m_map.m_listTileLayers.Count)
            {
                foreach (TileLayer tileLayer in this.m_viewXY.m_map.m_listTileLayers)
                {
                    if (tileLayer.m_bVisible == true)
                    {
                        if (tileLayer.m_layerType == TileLayer.LayerType.Satellite)
                        {
                            bSat = true;
                        }
                        else if (tileLayer.m_layerType == TileLayer.LayerType.OpenStreetMap)
                        {
                            bStreet = true;
                        }
                        else
                        {
                            bElevation = true;
                            if (tileLayer.m_bCustomTileSource == true)
                                bCustom = true;
                        }
                    }
                }
            }

            // Picks the satellite-only, street-only or combined text. The empty default is always
            // replaced, because this block runs only when one of the two flags is set.
            if (bSat == true || bStreet == true)
            {
                string str = "";
                if (bSat == true && bStreet == false)
                    str = ResString.ID_TextTilesFromBingMapsSat;

                if (bStreet == true)
                {
                    if (bSat == true)
                        str = ResString.ID_TextTilesFromBingMapsSatStreet;
                    else
                        str = ResString.ID_TextTilesFromBingMapsStreet;
                }

                this.BR.m_strText = str;

                // The styling runs while BR lacks an owner view or chart, and SetSubNodeOwners is
                // called at its end.
                if (null == this.BR.m_ownerView || null == this.BR.m_ownerChart)
                {
                    // Fixed 8-point text, screen-coordinate placement and sizing, and no fill,
                    // border, arrow color or mouse interaction make this a plain label that cannot
                    // be dragged.
                    this.BR.m_textStyle.m_font = new Font( FontFamily.GenericSansSerif, 8.0f, FontStyle.Regular );
                    this.BR.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
                    this.BR.m_sizing = AnnotationXYSizing.ScreenCoordinates;
                    this.BR.m_shadow.m_bVisible = false;
                    this.BR.m_textStyle.m_color = Color.Black;
                    this.BR.m_textStyle.m_shadow.m_style = TextShadowStyle.HighContrast;
                    this.BR.m_textStyle.m_shadow.m_contrastColor = Color.FromArgb(100,255,255,255);
                    this.BR.m_bMoveByMouse = false;
                    this.BR.m_bMouseInteraction = false;
                    this.BR.m_fill.m_enumStyle = RectFillStyle.None;
                    this.BR.m_bBorderVisible = false;
                    this.BR.m_lineStyleArrow.m_color = Color.Transparent;
                    this.BR.SetSubNodeOwners(this.m_viewXY);
                }

                // --------------------------------- ANNOTATION TILE INFO --------------------------------- 
                // Modify size and position of the tile info annotation according to the text 
                Rectangle rectSize = this.m_rd.MeasureString(this.BR.m_strText, this.BR.m_textStyle.m_font);
                // The size is the measured text plus 5 pixels in each direction. Example: text
                // measured 120 by 14 gives 125 by 19.
                this.BR.m_sizeScreenCoords = new SizeFloatXY(this.BR, (float)rectSize.Width + 5, (float)rectSize.Height + 5);

                // The location is a center point: the graph's right edge less half the box width
                // and 5, and its bottom less half the text height and 5. Example: QM 800, right
                // margin 50 and width 125 give X 682.5. Height is an int, so 14/2 and 15/2 are
                // both 7.
                float fPosX = QM - this.m_viewXY.m_iMarginRight - this.BR.m_sizeScreenCoords.m_fWidth / 2 - 5;
                float fPosY = PM - this.m_viewXY.m_iMarginBottom - rectSize.Height / 2 - 5;
                // bElevation raises the text one text height to make room for CR below it, and
                // bCustom raises it one more.
                if (bElevation == true)
                    fPosY -= rectSize.Height;
                if (bCustom == true)
                    fPosY -= rectSize.Height;

                this.BR.m_pnLocationScreenCoords = new PointFloatXY(this.BR, fPosX, fPosY);
                // The first invalidation flag is set because text, size and position were just
                // changed. DrawOneAnnotationXY then draws BR using its own X-axis range and an
                // empty rectangle.
                this.BR.m_abInvalidated[0] = true;
                DrawOneAnnotationXY(this.BR.m_axisX.m_dMinimum, this.BR.m_axisX.m_dMaximum, 0, 1, Rectangle.Empty, this.BR);
            }

            if (bElevation == true)
            {
                // CR always takes the lowest row at the bottom-right corner. Its setup, sizing and
                // centering mirror those of BR, without the row shifts.
                this.CR.m_strText = ResString.ID_TextTilesFromOpenTopoMap;
                if (bCustom == true)
                     this.CR.m_strText += ResString.ID_TextTilesCustom;

                if (null == this.CR.m_ownerView || null == this.CR.m_ownerChart)
                {
                    this.CR.m_textStyle.m_font = new Font( FontFamily.GenericSansSerif, 8.0f, FontStyle.Regular );
                    this.CR.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
                    this.CR.m_sizing = AnnotationXYSizing.ScreenCoordinates;
                    this.CR.m_shadow.m_bVisible = false;
                    this.CR.m_textStyle.m_color = Color.Black;
                    this.CR.m_textStyle.m_shadow.m_style = TextShadowStyle.HighContrast;
                    this.CR.m_textStyle.m_shadow.m_contrastColor = Color.FromArgb(100,255,255,255);
                    this.CR.m_bMoveByMouse = false;
                    this.CR.m_bMouseInteraction = false;
                    this.CR.m_fill.m_enumStyle = RectFillStyle.None;
                    this.CR.m_bBorderVisible = false;
                    this.CR.m_lineStyleArrow.m_color = Color.Transparent;
                    this.CR.SetSubNodeOwners(this.m_viewXY);
                }

                // --------------------------------- ANNOTATION OPEN TOPO MAP INFO --------------------------------- 
                // Modify size and position of the tile info annotation according to the text 
                Rectangle rectSize = this.m_rd.MeasureString(this.CR.m_strText, this.CR.m_textStyle.m_font);
                this.CR.m_sizeScreenCoords = new SizeFloatXY(this.CR, (float)rectSize.Width + 5, (float)rectSize.Height + 5);

                float fPosX = QM - this.m_viewXY.m_iMarginRight - this.CR.m_sizeScreenCoords.m_fWidth / 2 - 5;
                float fPosY = PM - this.m_viewXY.m_iMarginBottom - rectSize.Height / 2 - 5;

                this.CR.m_pnLocationScreenCoords = new PointFloatXY(this.CR, fPosX, fPosY);
                this.CR.m_abInvalidated[0] = true;
                DrawOneAnnotationXY(this.CR.m_axisX.m_dMinimum, this.CR.m_axisX.m_dMaximum, 0, 1, Rectangle.Empty, this.CR);
            }
        }

        /// <summary>
        /// Mouse handler that opens the satellite and street tile source link through the shared
        /// helper below.
        /// </summary>
        internal void OnBingMapsLinkClick(object sender, MouseEventArgs e)
        {
            OpenUrlInDefaultBrowser(ResString.ID_BingMapsLink);
        }

        /// <summary>
        /// Mouse handler that opens the elevation tile source link the same way.
        /// </summary>
        internal void OnOpenTopoMapLinkClick(object sender, MouseEventArgs e)
        {
            OpenUrlInDefaultBrowser(ResString.ID_OpenTopoMapLink);
        }

        /// <summary>
        /// Starts the link through the shell so the system's default handler opens it. Failures are
        /// caught here and never propagate to the mouse handlers.
        /// </summary>
        private static void OpenUrlInDefaultBrowser(string sLink)
        {
            try
            {
                System.Diagnostics.Process.Start(sLink);
            }
            catch (System.ComponentModel.Win32Exception noBrowser)
            {
                // A Win32Exception shows its message only for this ErrorCode; any other code is
                // caught without a message. Every other exception type shows its message.
                if (noBrowser.ErrorCode == -2147467259)
                    MessageBox.Show(noBrowser.Message);
            }
            catch (System.Exception other)
            {
                MessageBox.Show(other.Message);
            }
        }


        #region DrawPoylgonSeries
        /// <summary>
        /// Draws the polygon series bound to axisX for one figure segment (0 uses the bottom figure
        /// data, 1 the top). Each series is filled through the stencil, gets its border drawn, and
        /// has its title built as a text vertex for later drawing. The Surface pass clears
        /// m_alClipRanges and handles only series marked m_bBehind, while any other pass handles
        /// the rest.
        /// </summary>
        private void DrawPoylgonSeries(Arction.LightningChartUltimate.Axes.AxisX axisX, D3DAgent.PrimitivesToCreate enumPrimitivesToCreate, double dMinX, double dMaxX, int iFigureSegment, RectangleF rectGraphAreaMain)
        {
            this.m_rd.SetClip(rectGraphAreaMain);
            // The renderer's antialias flag is changed per series and restored from this copy at
            // the end.
            bool bOldAntialias = this.m_rd.m_bAntialias;
            if (D3DAgent.PrimitivesToCreate.Surface == enumPrimitivesToCreate)
                this.m_viewXY.m_alClipRanges.Clear();

            int iNumPolygonSeries = this.m_viewXY.m_listPolygonSeries.Count;
            bool bMouseInteraction = false;

            // Axis layout
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if ( this.m_viewXY.m_axisLayout != null )
                yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;

            for (int iPolygonSeriesIndex = 0; iPolygonSeriesIndex < iNumPolygonSeries; ++iPolygonSeriesIndex)
            {
                PolygonSeries polygonSeries = this.m_viewXY.m_listPolygonSeries[iPolygonSeriesIndex];
                // Owners are set lazily here, and again below if the series' axes are still unset.
                if (null == polygonSeries.m_ownerView || null == polygonSeries.m_ownerChart)
                    polygonSeries.SetSubNodeOwners(this.m_viewXY);
                // A negative axis index skips the series silently, while an index beyond the axis
                // lists throws.
                if (polygonSeries.m_iAssignXAxisIndex < 0 || polygonSeries.m_iAssignYAxisIndex < 0)
                    continue;

                if (this.m_viewXY.IsValidAssignXAxisIndex(polygonSeries) == false)
                    throw new ChartException(ErrorType.InvalidAxisIndexForSeries, ResString.ID_ExTextYAxisIndexDoesNotExist, System.DateTime.Now);

                if (this.m_viewXY.IsValidAssignYAxisIndex(polygonSeries) == false)
                    throw new ChartException(ErrorType.InvalidAxisIndexForSeries, ResString.ID_ExTextXAxisIndexDoesNotExist, System.DateTime.Now);

                if (null == polygonSeries.m_axisX || null == polygonSeries.m_axisY)
                    polygonSeries.SetSubNodeOwners(this.m_viewXY);

                if (null == polygonSeries.m_axisX || null == polygonSeries.m_axisY)
                    continue;

                if (enumPrimitivesToCreate == D3DAgent.PrimitivesToCreate.Surface)
                {
                    if (polygonSeries.m_bBehind == false)
                        continue;
                }
                else
                {
                    if (polygonSeries.m_bBehind == true) 
                        continue;
                }

                // ToggleMouseHighlightState works on the shared bMouseInteraction flag. Whenever
                // it is true at the check below, this series is not drawn, and the same flag is
                // passed to the next series' call.
                polygonSeries.ToggleMouseHighlightState(ref bMouseInteraction);

                // Skip invisible polygon series
                if (polygonSeries.m_bVisible == false)
                {
                    // Hidden series remove their title from the auto label locator so it is not
                    // left among the placed labels.
                    this.m_viewXY.m_autoLabelLocator.RemoveOneTooltipFromList(polygonSeries.m_title);
                    continue;
                }

                if (polygonSeries.m_axisX != axisX)
                    continue;

                if (bMouseInteraction == true)
                    continue;

                AxisY axisY = polygonSeries.m_axisY;

                // Modify clip area because of stacked Y-axis options
                RectangleF rectGraphArea;
                rectGraphArea = rectGraphAreaMain; 

                // Get stacked segment height
                float fGraphSegmentTop; 
                float fAxisSegmentHeight;
                axisY.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fAxisSegmentHeight);

                // If associated Y-axis is in the segment - limit polygon drawing by that segment boundaries
                if ( polygonSeries.m_bLimitYToStackSegment == true )
                {
                    // In Stacked and Segmented layouts with m_bLimitYToStackSegment set, the clip
                    // is narrowed to the Y axis's own band, intersected with the main area so it
                    // never extends past it. Layered layout keeps the full area.
                    if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
                    {
                        rectGraphArea = new RectangleF(rectGraphAreaMain.Left, fGraphSegmentTop, rectGraphAreaMain.Width, fAxisSegmentHeight);
                        rectGraphArea.Intersect(rectGraphAreaMain);
                    }
                }
                this.m_rd.SetClip(rectGraphArea);
                this.m_rd.SetPrimitiveAntialias(polygonSeries.m_bAntialias);

                bool bMouseOverFigure = false; 
                if (polygonSeries.MouseStatus != MouseOverObjectCode.Nothing || polygonSeries.m_bMouseOverNotTooltipAttached)
                {
                    // Blink mode sets LM's color to DM, increments OM and forces the figure to be
                    // rebuilt. Simple mode uses the series' own highlight color, and None clears
                    // the over-series flag.
                    if (polygonSeries.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        polygonSeries.m_bMouseIsOverSeries = true;
                        LM.m_color = DM;
                        ++OM;
                        bMouseOverFigure = true;
                    }
                    else if (polygonSeries.m_mouseHighlight == MouseOverHighlight.Simple)
                    {
                        polygonSeries.m_bMouseIsOverSeries = true;
                        LM.m_color = polygonSeries.m_colorSimpleHighlight;
                    }
                    else
                        polygonSeries.m_bMouseIsOverSeries = false; // Chart option "None"
                }
                else
                    polygonSeries.m_bMouseIsOverSeries = false;

                bool bIsNewFigure = true;
                // Cached figure data is reused only when the series is not blinking, no
                // triangulation is pending, the X axis scroll mode is Off, and data for this
                // segment already exists. Example: segment 1 with scroll mode Off and
                // m_aFigure2TopData set is reused, but any other scroll mode reparses on every
                // call.
                if (bMouseOverFigure == false && !polygonSeries.m_bTriangulationPending && 
                     polygonSeries.m_axisX.m_enumScrollMode == AxisXYBase.enumScrollMode.Off)
                    bIsNewFigure = ( iFigureSegment == 0 && null == polygonSeries.m_aFigure2BottomData ) || 
                                   ( iFigureSegment == 1 && null == polygonSeries.m_aFigure2TopData );

                if (bIsNewFigure == true)
                    polygonSeries.ParseReadPointsUsingLimitsAndClipRange(fGraphSegmentTop, fAxisSegmentHeight, dMinX, dMaxX, iFigureSegment, rectGraphArea);

                // A series that yields no figure for the current limits is dropped for this
                // segment, together with its title.
                if (polygonSeries.m_bFigureCreated == false)
                {
                    this.m_viewXY.m_autoLabelLocator.RemoveOneTooltipFromList(polygonSeries.m_title);
                    continue;
                }

                // The stencil is cleared for each series so masks from earlier series do not limit
                // this fill.
                this.m_rd.m_device.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1.0f, 0);
                // A highlight fill needs a mouse-over state together with a highlight mode other
                // than None, or just the not-tooltip-attached mouse-over flag.
                bool bHighlightFill = (polygonSeries.MouseStatus != MouseOverObjectCode.Nothing && polygonSeries.m_mouseHighlight != MouseOverHighlight.None) || 
                                      polygonSeries.m_bMouseOverNotTooltipAttached;

                // Clip areas get their own stencil shape only when the series has any; they are
                // cut out of the figure mask.
                D3DAgent.CustomVertexArray cvaClipAreas = null;
                if (null != polygonSeries.m_clipAreas)
                    cvaClipAreas = CreateClipAreasStencil(polygonSeries, dMinX, dMaxX, fGraphSegmentTop, fAxisSegmentHeight);

                // Fill the figure through the stencil
                if (iFigureSegment == 0)
                {
                    // The figure triangles and stencil array are written to the stencil and the
                    // clip areas are excluded. The fill then covers the figure's bounding
                    // rectangle, and the stencil limits it to the polygon. A highlight fill with
                    // LM goes on top when needed.
                    if (null != polygonSeries.m_aFigure2BottomData)
                    {
                        this.m_rd.DrawToStencil(polygonSeries.m_aFigure2BottomData);
                        this.m_rd.DrawToStencil(polygonSeries.m_cvaStencilBottom);
                        if (null != cvaClipAreas)
                            this.m_rd.ExcludeFromStencil(cvaClipAreas);

                        DrawFill(polygonSeries.m_rectFigureBottom, polygonSeries.m_fill, false, rectGraphArea);
                        if (bHighlightFill == true)
                            DrawFill(polygonSeries.m_rectFigureBottom, LM, false, rectGraphArea);
                    }
                }
                else if (null != polygonSeries.m_aFigure2TopData)
                {
                    this.m_rd.DrawToStencil(polygonSeries.m_aFigure2TopData);
                    this.m_rd.DrawToStencil(polygonSeries.m_cvaStencilTop);
                    if (null != cvaClipAreas)
                        this.m_rd.ExcludeFromStencil(cvaClipAreas);

                    DrawFill(polygonSeries.m_rectFigureTop, polygonSeries.m_fill, false, rectGraphArea);
                    if (bHighlightFill == true)
                        DrawFill(polygonSeries.m_rectFigureTop, LM, false, rectGraphArea);
                }
                // This overwrites the value set in the highlight block, so the over-series flag
                // ends up true exactly when a highlight fill applied.
                polygonSeries.m_bMouseIsOverSeries = bHighlightFill;

                // Border lines
                D3DAgent.CustomVertexArray cvaBorder = null;
                if (iFigureSegment == 0 && null != polygonSeries.m_cvaBorderBottom)
                    cvaBorder = polygonSeries.m_cvaBorderBottom;
                else if (iFigureSegment == 1 && null != polygonSeries.m_cvaBorderTop)
                    cvaBorder = polygonSeries.m_cvaBorderTop;

                if (null != cvaBorder)
                {
                    // Border antialiasing follows the line style, not the series setting used for
                    // the fill.
                    this.m_rd.SetPrimitiveAntialias(!(polygonSeries.m_lineStyle.m_enumAntiAliasing == LineAntialias.None));
                    this.m_rd.DrawArrayMulticolor(cvaBorder);
                }
                // Stencil testing is turned off after each series so the title and later series
                // are not masked.
                this.m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, false);

                // A hidden title is removed from auto labeling, and the series needs nothing more.
                if (polygonSeries.m_bFigureCreated == false || polygonSeries.m_title.m_bVisible == false)
                {
                    this.m_viewXY.m_autoLabelLocator.RemoveOneTooltipFromList(polygonSeries.m_title);
                    continue;
                }

                // Title placement
                PolygonSeriesTitle title = polygonSeries.m_title;
                bool bAutoPlacement = title.m_bAutoPlacement && this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;
                Alignment alignmentVertical = Alignment.Center;
                Alignment alignmentHorizontal = Alignment.Center;
                bool bOuterBorder = title.m_border.m_style == BorderType.Outer;
                float fBorderWidth = title.m_border.m_fWidth;
                Font font = title.m_font;
                // The title text is measured once and cached in m_rectTextSize; it is measured
                // again only if the cache is empty.
                if (title.m_rectTextSize == RectangleF.Empty)
                    title.m_rectTextSize = this.m_rd.MeasureString(title.m_strTitleText, font);

                float fX = 0;
                float fY = 0;
                RectangleF rectFigure = polygonSeries.m_rectFigureBottom;
                if (iFigureSegment == 1)
                    rectFigure = polygonSeries.m_rectFigureTop;

                // Left and Right anchor at the figure edges, moved inward by the border width for
                // outer borders; Left pairs with Far and Right with Near. Center uses the
                // rectangle middle, and CenterOfGravity uses the polygon's center of gravity.
                if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Left)
                {
                    fX = rectFigure.Left;
                    if (bOuterBorder == true)
                        fX += fBorderWidth;
                    alignmentHorizontal = Alignment.Far;
                }
                else if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Right)
                {
                    fX = rectFigure.Left + rectFigure.Width;
                    if (bOuterBorder == true)
                        fX -= fBorderWidth;
                    alignmentHorizontal = Alignment.Near;
                }
                else if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Center)
                {
                    fX = rectFigure.Left + rectFigure.Width / 2;
                    alignmentHorizontal = Alignment.Center;
                }
                else if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.CenterOfGravity)
                {
                    fX = polygonSeries.m_pnCenterOfGravity.X;
                    alignmentHorizontal = Alignment.Center;
                }

                // The vertical anchor follows the same scheme. With m_bLimitYToStackSegment, a
                // point outside the axis segment is pulled inside by half the text height.
                // Example: segment top 100, text height 20 and figure top 80 give fY 110.
                if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.Top)
                {
                    fY = rectFigure.Top;
                    if (bOuterBorder == true)
                        fY += fBorderWidth;
                    if (polygonSeries.m_bLimitYToStackSegment == true && fY < fGraphSegmentTop)
                        fY = fGraphSegmentTop + title.m_rectTextSize.Height / 2;
                    alignmentVertical = Alignment.Far;
                }
                else if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.Bottom)
                {
                    fY = rectFigure.Top + rectFigure.Height;
                    if (bOuterBorder == true)
                        fY -= fBorderWidth;
                    if (polygonSeries.m_bLimitYToStackSegment == true && fGraphSegmentTop + fAxisSegmentHeight < fY)
                        fY = fGraphSegmentTop + fAxisSegmentHeight - title.m_rectTextSize.Height / 2;
                    alignmentVertical = Alignment.Near;
                }
                else if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.Center)
                {
                    fY = rectFigure.Top + rectFigure.Height / 2;
                    // Center is clamped to the band from the segment top plus half the text height
                    // to the segment bottom minus it. Example: a segment from 100 to 300 with
                    // 20-pixel text moves a center of 295 to 290.
                    if (polygonSeries.m_bLimitYToStackSegment == true)
                    {
                        float fHalfTextHeight = title.m_rectTextSize.Height / 2;
                        if (fY < fGraphSegmentTop + fHalfTextHeight)
                            fY = fGraphSegmentTop + fHalfTextHeight;
                        else if (fGraphSegmentTop + fAxisSegmentHeight - fHalfTextHeight < fY)
                            fY = fGraphSegmentTop + fAxisSegmentHeight - fHalfTextHeight;
                    }
                    alignmentVertical = Alignment.Center;
                }
                else if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.CenterOfGravity)
                {
                    fY = polygonSeries.m_pnCenterOfGravity.Y;
                    alignmentVertical = Alignment.Center;
                }

                // The user offset is added after alignment. Manual placement replaces the whole
                // result, including both alignments passed by reference.
                fX += title.m_offset.m_iX;
                fY += title.m_offset.m_iY;
                PointFloat pnLocation = new PointFloat(fX, fY);
                if (title.m_bManualPlacement == true)
                    pnLocation = GetManualTitleLocation(title, ref alignmentVertical, ref alignmentHorizontal);

                // The vertex shares the measured size by reference. Its computed center gives the
                // text rectangle saved in m_rectDraw, which DrawOnePolygonSeriesFigure later uses
                // as the title box.
                D3DAgent.CustomVertex customVertex = new D3DAgent.CustomVertex(polygonSeries, title, title.m_strTitleText, pnLocation, font, title.m_color,
                    alignmentHorizontal, alignmentVertical, title.m_dAngle, ref title.m_rectTextSize);
                PointFloat pnCenter = CalculateTextCenter(customVertex, new MeasureStringDelegate(this.m_rd.MeasureString));
                RectangleF rectText = new RectangleF(pnCenter.X - title.m_rectTextSize.Width / 2, pnCenter.Y - title.m_rectTextSize.Height / 2,
                    title.m_rectTextSize.Width, title.m_rectTextSize.Height);
                title.m_rectDraw = Rectangle.Truncate(rectText);

                // Auto-placed titles go to the label locator. All others, including every manually
                // placed title, are queued in m_alClipRanges.
                if (bAutoPlacement == true && title.m_bManualPlacement == false)
                    this.m_viewXY.m_autoLabelLocator.AddAutoPlacedLabel(new AutoLabelItem(customVertex));
                else
                    this.m_viewXY.m_alClipRanges.Add(customVertex);
            } // ~ for
            // Only antialiasing is restored; the clip stays at the last series' area.
            this.m_rd.SetPrimitiveAntialias(bOldAntialias);
        }
        #endregion


        #region DrawOnePolygonSeriesFigure
        /// <summary>
        /// Draws one queued polygon title: its background box with border, any shadow copies of the
        /// text, and the text itself, with the highlight color when the title is selected.
        /// customVertex must carry a PolygonSeries as its series.
        /// </summary>
        private void DrawOnePolygonSeriesFigure(RectangleF rectGraphArea, D3DAgent.CustomVertex customVertex)
        {
            // A capacity of 9 covers the eight high-contrast copies plus the main text.
            List<D3DAgent.CustomVertex> listCustomVertex = new List<D3DAgent.CustomVertex>(9);
            PolygonSeries polygonSeries = customVertex.m_series as PolygonSeries;
            PointFloat pnLocationText = customVertex.m_pnLocation;
            PolygonSeriesTitle title = polygonSeries.m_title;
            Alignment alignmentRotation = customVertex.m_alignmentRotation;
            Alignment alignmentAnchor = customVertex.m_alignmentAnchor;
            RectangleF rectFigure = title.m_rectDraw;
            float fX = pnLocationText.X;
            float fY = pnLocationText.Y;
            // The clip active on entry is saved so segment clipping can be undone afterwards.
            RectangleF rectMainGraphArea = this.m_rd.GetClip();

            // When limited to its stack segment, the title is clipped to the Y axis's band across
            // the graph width. The margin-based band is used only when the series has no Y axis.
            if (polygonSeries.m_bLimitYToStackSegment == true)
            {
                RectangleF rectSegment = new RectangleF();
                float fSegmentTop = this.m_viewXY.m_iMarginTop;
                float fSegmentHeight = PM - fSegmentTop - this.m_viewXY.m_iMarginBottom;
                if (null != polygonSeries.m_axisY)
                    polygonSeries.m_axisY.GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);

                rectSegment.X = rectGraphArea.X;
                rectSegment.Y = fSegmentTop;
                rectSegment.Width = rectGraphArea.Width;
                rectSegment.Height = fSegmentHeight;
                this.m_rd.SetClip(rectSegment);
            }
            else
                this.m_rd.SetClip(rectGraphArea);

            // The box is m_rectDraw from title placement, drawn with the title angle and point
            // (0.5, 0.5) and the title's border style, width and colors.
            DrawRectangleWithBorder(rectFigure, new PointFloat(0.5f,0.5f), title.m_fill, false, rectGraphArea, title.m_dAngle, 
                title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2, false);

            Font font = title.m_font;
            // DropShadow adds one copy of the text moved by the shadow offset. HighContrast adds
            // eight copies in the contrast color, one pixel away in each direction around the
            // text.
            if (title.m_shadow.m_style == TextShadowStyle.DropShadow)
            {
                PointFloat pnLocation = new PointFloat(fX + title.m_shadow.m_offset.m_iX, fY + title.m_shadow.m_offset.m_iY);
                RectangleF rectDummy = new RectangleF();
                listCustomVertex.Add(new D3DAgent.CustomVertex(polygonSeries, title,
                    title.m_strTitleText, pnLocation, font, title.m_shadow.m_color,
                    alignmentAnchor, alignmentRotation, title.m_dAngle, ref rectDummy));
            }
            else if (title.m_shadow.m_style == TextShadowStyle.HighContrast)
            {
                RectangleF rectDummy = new RectangleF();
                // The paired arrays give the eight neighbor offsets; for example, index 0 is (1,
                // -1) and index 3 is (0, 1).
                int[] aiDx = { 1, 1, 1, 0, -1, -1, -1, 0 };
                int[] aiDy = { -1, 0, 1, 1, 1, 0, -1, -1 };
                for (int i = 0; i < 8; ++i)
                {
                    PointFloat pnLocation = new PointFloat(fX + aiDx[i], fY + aiDy[i]);
                    listCustomVertex.Add(new D3DAgent.CustomVertex(polygonSeries, title, title.m_strTitleText,
                        pnLocation, font, title.m_shadow.m_contrastColor, alignmentAnchor, alignmentRotation, title.m_dAngle, ref rectDummy));
                }
            }

            // Mouse highlighting
            if (this.m_viewXY.m_selectedTitle.Item == title && title.m_mouseHighlight != MouseOverHighlight.None)
                customVertex.m_colorMouseHighlight = GetTitleHighlightColor(title);

            // Add title to list
            listCustomVertex.Add(customVertex);

            // Draw title and its shadows
            this.m_rd.InitAndDrawCustomVertexList(listCustomVertex);

            // The entry clip is put back only in the limited case; otherwise the clip stays at
            // rectGraphArea.
            if (polygonSeries.m_bLimitYToStackSegment == true)
                this.m_rd.SetClip(rectMainGraphArea);

            // The whole list, shadow copies included, is registered with the auto label locator.
            this.m_viewXY.m_autoLabelLocator.AddOneTooltipToList(listCustomVertex);
        }
        #endregion


        #region DrawLineCollections
        /// <summary>
        /// Draws the line collections bound to axisX for one figure segment, using the initial
        /// vertex array for segment 0 and the step array for segment 1. A call draws only the
        /// collections whose m_bBehind equals bAbove.
        /// </summary>
        private void DrawLineCollections(Arction.LightningChartUltimate.Axes.AxisX axisX, double dMinX, double dMaxX, int iFigureSegment, RectangleF rectClipArea, bool bAbove)
        {
            this.m_rd.SetClip(rectClipArea);

            int iNumLineCollections = this.m_viewXY.m_listLineCollections.Count;
            bool bMouseInteraction = false;

            YAxesLayout yAxesLayout = YAxesLayout.Layered;

            if ( this.m_viewXY.m_axisLayout != null )
                yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;

            for (int iCurveIndex = 0; iCurveIndex < iNumLineCollections; ++iCurveIndex)
            {
                LineCollection lineCollection = this.m_viewXY.m_listLineCollections[iCurveIndex];
                if (null == lineCollection.m_ownerView || null == lineCollection.m_ownerChart)
                    lineCollection.SetSubNodeOwners(this.m_viewXY);

                if (lineCollection.m_bBehind != bAbove)
                    continue;

                lineCollection.ToggleMouseHighlightState( ref bMouseInteraction );

                // Axis index validity is checked before visibility, so an invalid index throws
                // even for a hidden collection.
                if (this.m_viewXY.IsValidAssignXAxisIndex(lineCollection) == false)
                    throw new ChartException(ErrorType.InvalidAxisIndexForSeries, ResString.ID_ExTextYAxisIndexDoesNotExist, System.DateTime.Now);

                if (this.m_viewXY.IsValidAssignYAxisIndex(lineCollection) == false)
                    throw new ChartException(ErrorType.InvalidAxisIndexForSeries, ResString.ID_ExTextXAxisIndexDoesNotExist, System.DateTime.Now);

                if (lineCollection.m_bVisible == false || lineCollection.m_iAssignXAxisIndex < 0 || lineCollection.m_iAssignYAxisIndex < 0)
                    continue;

                // Axes are resolved lazily when unset, and a Y axis that is still null is skipped
                // below.
                if (null == lineCollection.m_axisX || null == lineCollection.m_axisY)
                    lineCollection.SetSubNodeOwners(this.m_viewXY);

                if (lineCollection.m_axisX != axisX)
                    continue;

                if (bMouseInteraction == true)
                    continue;

                AxisY axisY = lineCollection.m_axisY;
                if (null == axisY)
                    continue;

                // Modify Y draw clipping area because of stacked Y-axis options
                RectangleF rectGraphArea;
                rectGraphArea = rectClipArea; 

                // Get stacked segment height
                float fGraphSegmentTop; 
                float fAxisSegmentHeight;
                axisY.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fAxisSegmentHeight);

                // If associated Y-axis is in the segment - limit wave drawing by that segment boundaries
                if ( lineCollection.m_bLimitYToStackSegment == true )
                {
                    // This is the same segment clipping as for polygon series: only Stacked and
                    // Segmented layouts narrow the clip to the Y axis's band.
                    if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
                    {
                        rectGraphArea = new RectangleF(rectClipArea.Left, fGraphSegmentTop, rectClipArea.Width, fAxisSegmentHeight);
                        rectGraphArea.Intersect(rectClipArea);
                    }
                }
                this.m_rd.SetClip(rectGraphArea);

                if (lineCollection.MouseStatus != MouseOverObjectCode.Nothing || lineCollection.m_bMouseOverNotTooltipAttached)
                {
                    // Blink mode passes the segment to SetBlinkedArrayIndex and increments OM. The
                    // over-series flag is true for any highlight mode other than None, or when the
                    // not-tooltip-attached flag is set.
                    if (lineCollection.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        lineCollection.SetBlinkedArrayIndex(iFigureSegment);
                        ++OM;
                    }
                    lineCollection.m_bMouseIsOverSeries = (lineCollection.m_mouseHighlight != MouseOverHighlight.None) || lineCollection.m_bMouseOverNotTooltipAttached;
                }
                else 
                    lineCollection.m_bMouseIsOverSeries = false;

                // Points are reparsed only when that segment's plot data is marked ready;
                // otherwise the existing vertex arrays are drawn unchanged.
                if (iFigureSegment == 0 && lineCollection.m_bPlotInitReady == true )
                    lineCollection.ParseReadPointsUsingLimitsAndClipRange( dMinX, dMaxX, 0 );
                else if (iFigureSegment == 1 && lineCollection.m_bPlotStepReady == true )
                    lineCollection.ParseReadPointsUsingLimitsAndClipRange( dMinX, dMaxX, 1 );

                // bWaveFormAdded set to true means the collection is not drawn. That happens when
                // valid statistics show its visible data lies wholly outside the X limits or the Y
                // axis range. Example: VisibleXMax 5 with dMinX 10 skips drawing.
                bool bWaveFormAdded = false;

                if (lineCollection.m_stat.StatDataValid == true )
                {
                    if ( lineCollection.m_stat.VisibleXMax < dMinX || 
                        lineCollection.m_stat.VisibleXMin > dMaxX ||
                        lineCollection.m_stat.VisibleYMax < axisY.m_dMinimum ||
                        lineCollection.m_stat.VisibleYMin > axisY.m_dMaximum  )
                        bWaveFormAdded = true;
                }

                if (bWaveFormAdded == false)
                {
                    D3DAgent.CustomVertexArray cv = null;
                    if (iFigureSegment == 0 && null != lineCollection.m_cvaWaveFormInitial)
                        cv = lineCollection.m_cvaWaveFormInitial;
                    else if (iFigureSegment == 1 && null != lineCollection.m_cvaWaveFormStep)
                        cv = lineCollection.m_cvaWaveFormStep;

                    if (null != cv)
                    {
                        this.m_rd.SetPrimitiveAntialias(!(lineCollection.m_lineStyle.m_enumAntiAliasing == LineAntialias.None));
                        // With clip areas, the stencil is cleared, SP is drawn into it, and the
                        // clip areas are cut out before the array is drawn through that mask. The
                        // stencil is disabled afterwards so later drawing is not masked.
                        if (null != lineCollection.m_clipAreas)
                        {
                            this.m_rd.m_device.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1.0f, 0);
                            this.m_rd.DrawToStencil(SP);
                            D3DAgent.CustomVertexArray cvaClipAreas = CreateClipAreasStencil(lineCollection, dMinX, dMaxX, fGraphSegmentTop, fAxisSegmentHeight);
                            this.m_rd.ExcludeFromStencil(cvaClipAreas);
                        }
                        this.m_rd.DrawArrayMulticolor(cv);
                        if (null != lineCollection.m_clipAreas)
                            this.m_rd.DisableStencil();
                    }
                }
            } // ~ for
        }
        #endregion

    }
}
