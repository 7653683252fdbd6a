/*
 * Lays out Y axes on alternating sides, keeps a chosen X and Y axis pair at a fixed aspect ratio,
 * draws map tile layers with their attribution annotations, and renders polygon series with their
 * titles for the XY view. The graph area used for the aspect ratio, the tile layers and the
 * annotation placement is SZ minus the left and right margins by RZ minus the top and bottom
 * margins, so the view margins need to be settled before those steps run. Polygon series rendering
 * runs per X axis, build mode and pass, building vertices, fills and lines and queuing title label
 * specs. Queued titles go either to the auto label locator or to the view's OEB list, and
 * PolygonSeriesTitleRender later draws one queued spec together with its shadow copies.
 */
namespace Arction.WPF.LightningChartUltimate
{
	using System;
	using System.Windows.Controls;
	using System.Collections.Generic;
	using Arction.WPF.LightningChartUltimate.Axes;
	using Arction.WPF.LightningChartUltimate.Views.ViewXY;
	using Arction.WPF.LightningChartUltimate.Titles;
	using SharpDX.Direct3D9;
	using Arction.WPF.LightningChartUltimate.SeriesXY;
	using System.Diagnostics;

	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
        #region Y axis placement

        /// <summary>
        /// Places the Y axis at index in MX, with thickness NX[index], on the side given by
        /// bAllocateOnRight, then flips that flag so the next call uses the other side. A
        /// right-side axis adds its thickness to both fMarginRight and fMarginLeft; a left-side
        /// axis subtracts it from fleftSide and adds it to YX. Each side keeps its own axis count
        /// and largest thickness. Example: flag false and widths 30, 40, 20 for indexes 0, 1, 2 put
        /// axis 0 left, axis 1 right and axis 2 left, giving a left maximum of 30, a right maximum
        /// of 40, and YX grown by 50.
        /// </summary>
        private void CalculateIntegralValues(ref float fMarginLeft, Boolean bAxisOnLeftSide, ref float fMarginRight, ref float fleftSide, ref int iNumberOfAxesLeft, ref int iNumberOfAxesRight, ref float fTotalMaximumThicknessLeft, ref float fTotalMaximumThicknessRight, ref Boolean bAllocateOnRight, int index)
        {            
            AxisY yAxis = MX[index];
            float w = NX[index];            

            // Right-side branch: the axis, its ticks and, when bAxisOnLeftSide is set, its title
            // and units are all aligned toward the far side.
            if (bAllocateOnRight)
            {
                iNumberOfAxesRight++;
                fMarginRight += w; 
                fMarginLeft += w;
                // Only a thicker axis raises the maximum, so equal widths leave the first recorded
                // value in place.
                if (fTotalMaximumThicknessRight < w)
                    fTotalMaximumThicknessRight = w;

                // Title and unit alignment is rewritten only when bAxisOnLeftSide is set;
                // otherwise the existing title and unit alignments are kept.
                if (bAxisOnLeftSide)
                {
                    if (yAxis.m_title != null)
                        yAxis.m_title.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Left;
                    if (yAxis.m_units != null)
                        yAxis.m_units.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Left;
                }
                yAxis.m_enumAlignment = AlignmentHorizontal.Right;

                // Tick styles may be null, so each one is only re-aligned when it exists.
                if (yAxis.m_majorTickStyle != null)
                    yAxis.m_majorTickStyle.m_enumAlignment = Alignment.Far;
                if (yAxis.m_minorTickStyle != null)
                    yAxis.m_minorTickStyle.m_enumAlignment = Alignment.Far;        
            }
            else
            {
                // Left-side branch mirrors the right one, with Near tick alignment and Right title
                // alignment.
                iNumberOfAxesLeft++;
                // fleftSide moves left by the axis width, so the next left axis starts further out
                // from the graph.
                fleftSide -= w;
                YX += w;
                if (fTotalMaximumThicknessLeft < w)
                    fTotalMaximumThicknessLeft = w;
                
                if (bAxisOnLeftSide)
                {
                    if (yAxis.m_title != null)
                        yAxis.m_title.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Right;
                    if (yAxis.m_units != null)
                        yAxis.m_units.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Right;
                }
                yAxis.m_enumAlignment = AlignmentHorizontal.Left;

                if (yAxis.m_majorTickStyle != null)
                    yAxis.m_majorTickStyle.m_enumAlignment = Alignment.Near;
                if (yAxis.m_minorTickStyle != null)
                    yAxis.m_minorTickStyle.m_enumAlignment = Alignment.Near;           
            }
            // The toggle is what makes a sequence of calls alternate sides; a caller that wants
            // every axis on one side must reset the flag before each call.
            bAllocateOnRight = !bAllocateOnRight;
        }
       
        #endregion        

        #region Axis layout

        /// <summary>
        /// Limits an index to the range of Y axis segments of the axis layout.
        /// </summary>
        /// <param name="index">Axis index</param>
        /// <returns>Index limited to the valid range.</returns>
        private static int ObtainAxisSegmentIndex(Views.ViewXY.AxisLayout axisLayout, int index)
        {
            // Clamps from above first, then from below. Example: with 3 segments, index 5 becomes
            // 2 and index -1 becomes 0. With an empty segment list the first step gives -1 and the
            // second lifts it to 0.
            if (axisLayout.m_listYAxisSegments.Count <= index)
                index = axisLayout.m_listYAxisSegments.Count - 1;

            if (index < 0)
                index = 0;

            return index;
        }

        /// <summary>
        /// Rescales the chosen X and Y axes, keeping both centers, so one data unit spans the pixel
        /// distance the aspect ratio calls for. It returns with no change when the view, the
        /// zoom/pan options or the aspect ratio options are missing, when the mode is Disabled, or
        /// when either axis index is out of range. The pixel ratio of the graph area, width over
        /// height, decides which range grows. Below 1 the Y range is stretched from the X range;
        /// otherwise the X range is stretched from the Y range. Example: an 800 by 400 area gives
        /// 2.0, so X and Y ranges of 10 become an X range of 20 with Y left at 10.
        /// </summary>
        private void ManageAspectRatio()
        {
            if (m_viewXY == null)
                return;
            if (m_viewXY.m_zoomPanOptions == null)
                return;
            if (m_viewXY.m_zoomPanOptions.m_aspectRatio == null)
                return;

            AspectRatioOptions aspectRatio = m_viewXY.m_zoomPanOptions.m_aspectRatio;
            if (aspectRatio.m_aspectRatio == ViewAspectRatio.Disabled)
                return;
            if (aspectRatio.m_iXAxisIndex < 0 || m_viewXY.m_listXAxes.Count <= aspectRatio.m_iXAxisIndex)
                return;
            if (aspectRatio.m_iYAxisIndex < 0 || m_viewXY.m_listYAxes.Count <= aspectRatio.m_iYAxisIndex)
                return;

            AxisX xAxis = m_viewXY.m_listXAxes[aspectRatio.m_iXAxisIndex];
            AxisY yAxis = m_viewXY.m_listYAxes[aspectRatio.m_iYAxisIndex];

            // The Y center is read before any change, since AutoLatitude mode feeds it to
            // Maps.Map.TXB together with the pixel ratio.
            double dCenterYOld = (yAxis.m_dMaximum + yAxis.m_dMinimum) / 2.0;
            #region Calculate Y axis scales in terms of pixels.

            // Calculate the current size of the graph area in pixels.
            double dAspectRatio = (SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) / (double)(RZ - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom);
            // In Manual mode the pixel ratio is scaled by the user ratio. Example: an 800 by 400
            // area with a manual ratio of 1.5 gives 2.0 × 1.5 = 3.0.
            ViewAspectRatio aspectRatioType = aspectRatio.m_aspectRatio;
            if (aspectRatioType == ViewAspectRatio.Manual) // Manual mode.
                dAspectRatio = aspectRatio.m_dManualAspectRatioWH * dAspectRatio;
            else if (aspectRatioType == ViewAspectRatio.AutoLatitude)
                dAspectRatio = Maps.Map.TXB(dAspectRatio, dCenterYOld);

            #endregion

            #region Set the Y axis scales to same as X axis

            double dRangeXOld = xAxis.m_dMaximum - xAxis.m_dMinimum;
            double dRangeYOld = yAxis.m_dMaximum - yAxis.m_dMinimum;

            double dCenterXOld = (xAxis.m_dMaximum + xAxis.m_dMinimum) / 2.0;

            Maps.Map map = m_viewXY.m_map;
            // This is true only when a map exists, its m_mapType is nonzero and map.JI is set.
            bool bTileInterpolationCalculation = (map != null) && (map.m_mapType != 0) && map.JI;

            double dActualNeededRangeX = dRangeXOld;
            double dActualNeededRangeY = dRangeYOld;
            // In this branch nothing changes when there is no map, because both needed ranges stay
            // equal to the old ones.
            if (m_viewXY.LEB == Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY.ZD.I ||
                yAxis.PE == AxisXYBase.OB.B || bTileInterpolationCalculation)
            {
                if (map != null)
                {
                    if (bTileInterpolationCalculation)
                    {
                        dActualNeededRangeX = dRangeXOld;
                        dActualNeededRangeY = dRangeYOld;
                        // Clearing map.JI makes the keep-ranges case apply for this one call only;
                        // the next call with the flag still clear goes through the ratio branches.
                        map.JI = false;
                    }
                    else if (dAspectRatio < 1.0)
                        dActualNeededRangeY = dRangeXOld / dAspectRatio;
                    else
                        dActualNeededRangeX = dRangeYOld * dAspectRatio;
                }
            }
            else if (dAspectRatio < 1.0)
                dActualNeededRangeY = dRangeXOld / dAspectRatio;
            else
                dActualNeededRangeX = dRangeYOld * dAspectRatio;

            // The new limits are written to the fields first and then pushed through
            // SetCurrentValue. SetCurrentValue updates the dependency properties without replacing
            // any binding or local value source on them.
            xAxis.m_dMaximum = dCenterXOld + dActualNeededRangeX / 2;
            xAxis.m_dMinimum = dCenterXOld - dActualNeededRangeX / 2;            
            yAxis.m_dMaximum = dCenterYOld + dActualNeededRangeY / 2;
            yAxis.m_dMinimum = dCenterYOld - dActualNeededRangeY / 2;

            xAxis.SetCurrentValue(AxisBase.MinimumProperty, xAxis.m_dMinimum);
            xAxis.SetCurrentValue(AxisBase.MaximumProperty, xAxis.m_dMaximum);
            yAxis.SetCurrentValue(AxisBase.MinimumProperty, yAxis.m_dMinimum);
            yAxis.SetCurrentValue(AxisBase.MaximumProperty, yAxis.m_dMaximum);
            #endregion
        }

        #endregion

        #region Render background tilelayers

        /// <summary>
        /// Calculate zoom level for the visible tile layers.
        /// </summary>
        private void CalculateZoomLevelForMultiLayers()
        { 
            // Recomputes the zoom level of every visible tile layer through JKD. Hidden layers are
            // skipped, and nothing happens when the view has no map.
            if (m_viewXY != null && m_viewXY.m_map != null)
            {
                Maps.Map map = m_viewXY.m_map;
                foreach (Maps.TileLayer tileLayer in map.m_listTileLayers)
                {
                    if (tileLayer.m_bVisible)
                        tileLayer.JKD();
                }
            }
        }

        /// <summary>
        /// Hands each visible tile layer the current map view: the Y axis maximum paired with the X
        /// axis minimum, both axis ranges, and the graph area size in pixels. It does nothing
        /// unless the map has both of its axes, map.AJ and map.ZI.
        /// </summary>
        private void InitAllTileLayersForRendering()
        {
            if (m_viewXY != null && m_viewXY.m_map != null)
            {
                Maps.Map map = m_viewXY.m_map;
                AxisX xAxis = map.AJ;
                AxisY yAxis = map.ZI;

                if (xAxis != null && yAxis != null)
                {
                    // The graph area is the same SZ and RZ size minus the view margins that
                    // ManageAspectRatio uses for its pixel ratio.
                    int iGraphAreaWidth = SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
                    int iGraphAreaHeight = RZ - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom;

                    double dRangeX = xAxis.m_dMaximum - xAxis.m_dMinimum;
                    double dRangeY = yAxis.m_dMaximum - yAxis.m_dMinimum;
  
                    double dMinLat = yAxis.m_dMaximum;
                    double dMinLon = xAxis.m_dMinimum;

                    foreach (Maps.TileLayer tileLayer in map.m_listTileLayers)
                    {
                        if (tileLayer.m_bVisible)
                            tileLayer.XJD(dMinLat, dMinLon, dRangeY, dRangeX, iGraphAreaWidth, iGraphAreaHeight);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the visible tile layers whose m_bAboveVectorMap equals aboveVectorMap, so a caller
        /// can draw the layers below and above the vector map in two calls. Sampler stage 0 is
        /// switched to clamp addressing while tiles are drawn. The earlier addressing modes are put
        /// back only when m_rd.UD allowed them to be read; otherwise clamp stays set after the
        /// call.
        /// </summary>
        private void RenderTileLayers(Boolean aboveVectorMap)
        {
            if (m_viewXY != null && m_viewXY.m_map != null && m_viewXY.m_map.m_listTileLayers != null && m_viewXY.m_map.m_listTileLayers.Count > 0)
            {
                TextureAddress eSampleStateU = TextureAddress.Wrap;
                TextureAddress eSampleStateV = TextureAddress.Wrap;
                Boolean bFoundPreviousStates = false;
                // The Wrap defaults are placeholders that are only used when the earlier states
                // were read.
                if (m_rd.UD)
                {
                    eSampleStateU = (TextureAddress)m_rd.TD.GetSamplerState(0, SamplerState.AddressU);
                    eSampleStateV = (TextureAddress)m_rd.TD.GetSamplerState(0, SamplerState.AddressV);
                    bFoundPreviousStates = true;
                }
                #region Clamp texture addressing for tiles

                // With Wrap, filtering at a tile's edge would blend in texels from its opposite
                // edge; Clamp keeps the seams between neighbouring tiles free of that bleed.
                m_rd.TD.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Clamp);
                m_rd.TD.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Clamp);

                #endregion

                // Clipping is set to the view's DFB rectangle before any tile is drawn.
                m_rd.SG((System.Drawing.RectangleF)m_viewXY.DFB);
                // The effect and its technique are prepared once, but they are only used for
                // layers drawn with transparency.
                m_rd.HC = m_rd.CG(A.JJ.h.F, null);

                m_rd.HC.Technique = new EffectHandle(A.DK.B(19588));

                foreach (Maps.TileLayer tileLayer in m_viewXY.m_map.m_listTileLayers)
                {
                    if (tileLayer.m_bVisible && tileLayer.m_bAboveVectorMap == aboveVectorMap)
                    {
                        // Fully opaque layers, with an alpha of 255, are drawn by SBD without the
                        // effect. Others get an alpha factor of level / 255, for example 128 / 255
                        // ≈ 0.502.
                        Boolean useTransparency = (tileLayer.m_byAlphaLevel < 255);

                        if (useTransparency)
                        {
                            m_rd.HC.Begin();
                            m_rd.HC.SetValue(new EffectHandle(A.DK.B(19615)), tileLayer.m_byAlphaLevel / 255.0f);

                            // CommitChanges is needed so the alpha value set after Begin reaches
                            // the pass that starts next.
                            m_rd.HC.CommitChanges();
                            m_rd.HC.BeginPass(0);
                        }
                        // Begin/BeginPass and EndPass/End bracket only this one draw, so each
                        // translucent layer carries its own alpha.
                        tileLayer.SBD(true);
                        if (useTransparency)
                        {
                            m_rd.HC.EndPass();
                            m_rd.HC.End();
                        }
                    }
                }

                #region Reset to previous sample states

                if (bFoundPreviousStates)
                {
                    m_rd.TD.SetSamplerState(0, SamplerState.AddressU, eSampleStateU);
                    m_rd.TD.SetSamplerState(0, SamplerState.AddressV, eSampleStateV);
                }

                #endregion
            }
        }
        #endregion

        #region Annotations and texts

        /// <summary>
        /// Builds the bottom-right attribution annotations for the visible tile layers. ZX carries
        /// the map data text and EY the weather text. Satellite-only, road-only and both-together
        /// each select a different text for ZX. Any layer type other than Satellite or Road counts
        /// as weather, and weather layers with LNB set add a second text piece to EY. EY sits in
        /// the bottom-right corner and ZX is lifted above it by one text height per weather flag.
        /// </summary>
        private void AddMapAnnotations()
        {
            Boolean bBingLayer = false;
            Boolean bOSMLayer = false;
            Boolean bWeatherLayer = false;
            Boolean bWeatherLayerLNB = false;

            if (m_viewXY != null && m_viewXY.m_map != null)
            {
                if (0 < m_viewXY.m_map.m_listTileLayers.Count)
                {
                    foreach (Maps.TileLayer tileLayer in m_viewXY.m_map.m_listTileLayers)
                    {
                        if (tileLayer.m_bVisible)
                        {
                            if (tileLayer.m_layerType == Maps.TileLayer.LayerType.Satellite)
                                bBingLayer = true;
                            else if (tileLayer.m_layerType == Maps.TileLayer.LayerType.Road)
                                bOSMLayer = true;
                            else
                            {
                                bWeatherLayer = true;
                                if (tileLayer.LNB)
                                    bWeatherLayerLNB = true;
                            }
                        }
                    }
                    // The map data annotation and the weather annotation are decided separately,
                    // so both can appear at once.
                    if (bBingLayer || bOSMLayer)
                    {
                        String strText = "";
                        // The satellite text is chosen only without road layers; any road layer
                        // overrides it with the combined or road-only text.
                        if (bBingLayer && !bOSMLayer)
                            strText = A.DK.B(19638);
                        if (bOSMLayer)
                        {
                            if (bBingLayer)
                                strText = A.DK.B(19743);
                            else
                                strText = A.DK.B(19862);
                        }

                        #region Add map data annotation

                        ZX.m_strText = strText;
                        // The annotation style is set up only while its owners A or B are missing,
                        // so user changes made after the first setup are kept.
                        if (ZX.A == null || ZX.B == null)
                        {
                            ZX.m_textStyle.m_font = new WPFFont(System.Drawing.FontFamily.GenericSansSerif, 8.0, System.Drawing.FontStyle.Regular);
                            ZX.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
                            ZX.m_sizing = AnnotationXYSizing.ScreenCoordinates;

                            ZX.m_shadow.m_bVisible = false;
                            ZX.m_textStyle.m_color = System.Drawing.Color.Black;
                            ZX.m_textStyle.m_shadow.m_style = TextShadowStyle.HighContrast;
                            ZX.m_textStyle.m_shadow.m_contrastColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);

                            ZX.m_bMoveByMouse = false;
                            ZX.m_bMouseInteraction = false;

                            ZX.m_fill.m_enumStyle = RectFillStyle.None;
                            ZX.m_bBorderVisible = false;
                            ZX.m_lineStyleArrow.m_color = System.Drawing.Color.Transparent;

                            // The annotation is bound to the first X axis, which requires the view
                            // to have at least one X axis.
                            ZX.IB = m_viewXY.m_listXAxes[0];

                            ZX.SetSubNodeOwners(m_viewXY);
                        }
                        // The WinForms font is created lazily through VLD before the text is
                        // measured, because FJ needs it.
                        if (ZX.m_textStyle.m_font.m_fontWinforms == null)
                            ZX.m_textStyle.m_font.VLD();

                        // The box is the measured text plus 5 px of padding in each direction.
                        System.Drawing.Rectangle r = m_rd.FJ(ZX.m_strText, ZX.m_textStyle.m_font.m_fontWinforms);
                        ZX.m_sizeScreenCoords = new SizeFloatXY(ZX, r.Width + 5.0f, r.Height + 5.0f);

                        // Placement centers the box 5 px in from the graph area's right and bottom
                        // edges. Example: SZ 1000, right margin 20 and box width 100 give x = 1000
                        // − 20 − 50 − 5 = 925. RZ 600, bottom margin 40 and text height 15 give y
                        // = 600 − 40 − 7 − 5 = 548, where 15 / 2 is integer division. Weather
                        // lifts y to 533, and LNB lifts it again to 518.
                        float xCoord = SZ - m_viewXY.m_iMarginRight - ZX.m_sizeScreenCoords.m_fWidth / 2 - 5;
                        float yCoord = RZ - m_viewXY.m_iMarginBottom - r.Height / 2 - 5;
                        if (bWeatherLayer)
                            yCoord -= r.Height;
                        if (bWeatherLayerLNB)
                            yCoord -= r.Height;
                        ZX.m_pnLocationScreenCoords = new PointFloatXY(ZX, xCoord, yCoord);

                        // BO[0] is set and WOC is called only after text, size and position are
                        // final, with the first X axis range, 0 and 1, and an empty rectangle.
                        ZX.BO[0] = true;
                        WOC(ZX.IB.m_dMinimum, ZX.IB.m_dMaximum, 0, 1, System.Drawing.Rectangle.Empty, ZX);

                        #endregion
                    }
                    if (bWeatherLayer)
                    {
                        #region Add weather data annotation

                        // With LNB set, a second looked-up text is appended to the weather text.
                        EY.m_strText = A.DK.B(19961);
                        if (bWeatherLayerLNB)
                            EY.m_strText += A.DK.B(20030);
                        if (EY.A == null || EY.B == null)
                        {
                            EY.m_textStyle.m_font = new WPFFont(System.Drawing.FontFamily.GenericSansSerif, 8.0, System.Drawing.FontStyle.Regular);
                            EY.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
                            EY.m_sizing = AnnotationXYSizing.ScreenCoordinates;

                            EY.m_shadow.m_bVisible = false;
                            EY.m_textStyle.m_color = System.Drawing.Color.Black;
                            EY.m_textStyle.m_shadow.m_style = TextShadowStyle.HighContrast;
                            EY.m_textStyle.m_shadow.m_contrastColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);

                            EY.m_bMoveByMouse = false;
                            EY.m_bMouseInteraction = false;

                            EY.m_fill.m_enumStyle = RectFillStyle.None;
                            EY.m_bBorderVisible = false;
                            EY.m_lineStyleArrow.m_color = System.Drawing.Color.Transparent;

                            EY.IB = m_viewXY.m_listXAxes[0];

                            EY.SetSubNodeOwners(m_viewXY);
                        }
                        if (EY.m_textStyle.m_font.m_fontWinforms == null)
                            EY.m_textStyle.m_font.VLD();

                        System.Drawing.Rectangle r = m_rd.FJ(EY.m_strText, EY.m_textStyle.m_font.m_fontWinforms);
                        EY.m_sizeScreenCoords = new SizeFloatXY(EY, r.Width + 5.0f, r.Height + 5.0f);

                        // The weather annotation uses the same corner formula without any lift, so
                        // it stays lowest and the map data annotation stacks above it.
                        float xCoord = SZ - m_viewXY.m_iMarginRight - EY.m_sizeScreenCoords.m_fWidth / 2 - 5;
                        float yCoord = RZ - m_viewXY.m_iMarginBottom - r.Height / 2 - 5;
                        EY.m_pnLocationScreenCoords = new PointFloatXY(EY, xCoord, yCoord);

                        EY.BO[0] = true;
                        WOC(EY.IB.m_dMinimum, EY.IB.m_dMaximum, 0, 1, System.Drawing.Rectangle.Empty, EY);

                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Click handler that opens a fixed address taken from an A.DK.B lookup.
        /// </summary>
        internal void m_annotationMapPowered_MouseClick(object sender, System.Windows.Input.MouseEventArgs e)
        {
            OpenWebPage(A.DK.B(20103));
        }
        /// <summary>
        /// Second click handler with the same behaviour and a different looked-up address.
        /// </summary>
        internal void m_annotationMapPoweredFenteTo_MouseClick(object sender, System.Windows.Input.MouseEventArgs e)
        {
            OpenWebPage(A.DK.B(20180));
        }
        /// <summary>
        /// Starts the URL through Process.Start and reports failures in a message box. A
        /// Win32Exception shows a message only when its ErrorCode equals the one tested value and
        /// is otherwise swallowed with no message. Any other exception always shows its message.
        /// Nothing is rethrown to the caller.
        /// </summary>
        private static void OpenWebPage(String url)
        {
            try
            {
                Process.Start(url);
            }
            catch (System.ComponentModel.Win32Exception win32Exception)
            {
                if (win32Exception.ErrorCode == -2147467259)
                    System.Windows.Forms.MessageBox.Show(win32Exception.Message);
            }
            // Handle other types of exceptions conventionally.
            catch (Exception otherException)
            {
                System.Windows.Forms.MessageBox.Show(otherException.Message);
            }
        }
        #endregion

        #region Polygon series

        /// <summary>
        /// Renders the polygon series bound to xAxis for one build mode and one polygon pass. The
        /// default build mode clears OEB and draws only series marked m_bBehind; any other mode
        /// draws only the series not marked behind. Per series it checks axis indexes, sets the
        /// clip rectangle, decides the highlight, rebuilds vertices when needed, then fills, draws
        /// outlines and queues the title spec. Pass 0 uses the IN/PS/TS/EN set of series data and
        /// pass 1 the JN/QS/US/FN set. The renderer's antialias setting is saved at the start and
        /// put back at the end.
        /// </summary>
        private void RenderPolygonSeries(AxisX xAxis, A.GI buildMode, double dEntryMinX, double dEntryMaxX, int polygonPass, System.Drawing.RectangleF rectWholeChart)
        {
            m_rd.SG(rectWholeChart);

            Boolean bOldAntialias = m_rd.FC;

            // OEB is cleared only in the default build mode, so title specs from both build modes
            // collect in the same list until the next default-mode call.
            if (buildMode == default(A.GI))
                m_viewXY.OEB.Clear();
            int svsCalloutsCount = m_viewXY.m_listPolygonSeries.Count;

            // The flag lives outside the loop and is passed by reference to SVB, so its value
            // carries from one series to the next unless SVB changes it.
            Boolean flagCalloutStackSegment = false;

            // An untouched copy lets each series restart from the full rectangle after an earlier
            // series narrowed it to its own segment.
            System.Drawing.RectangleF rectWholeChartCopy = new System.Drawing.RectangleF(rectWholeChart.Location, rectWholeChart.Size);

            // Layered is used when the view has no axis layout, which turns segment clipping off.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            for (int iSeries = 0; iSeries < svsCalloutsCount; iSeries++)
            {
                PolygonSeries polygonSeries = m_viewXY.m_listPolygonSeries[iSeries];

                #region Set sub node owners

                if (polygonSeries.A == null || polygonSeries.B == null)
                    polygonSeries.SetSubNodeOwners(m_viewXY);

                #endregion

                // A series with a negative X or Y axis index is skipped entirely, and its title is
                // not handed to the label locator.
                if (polygonSeries.m_iAssignXAxisIndex >= 0 && polygonSeries.m_iAssignYAxisIndex >= 0)
                {
                    #region Check validity of axis indexies

                    // A failed RED or SED check aborts the whole call with a ChartException, so
                    // the series after it are not rendered either.
                    if (!m_viewXY.RED(polygonSeries))
                        throw new ChartException(ErrorType.InvalidAxisIndexForSeries, A.DK.B(20239), DateTime.Now);

                    if (!m_viewXY.SED(polygonSeries))
                        throw new ChartException(ErrorType.InvalidAxisIndexForSeries, A.DK.B(20377), DateTime.Now);

                    if (polygonSeries.IB == null || polygonSeries.JB == null)
                        polygonSeries.SetSubNodeOwners(m_viewXY);

                    #endregion

                    if (polygonSeries.IB != null && polygonSeries.JB != null)
                    {
                        #region Continue only if right pass of series

                        if (buildMode == default(A.GI))
                        {
                            if (!polygonSeries.m_bBehind)
                                continue;
                        }
                        else
                        {
                            if (polygonSeries.m_bBehind)
                                continue;
                        }

                        #endregion

                        #region Update stacked series offsets if any

                        // SVB runs before the visibility test, so hidden series still take part in
                        // the stacking update.
                        polygonSeries.SVB(ref flagCalloutStackSegment);

                        #endregion

                        #region Don't render if series is invisible

                        // Each time a title ends up not drawn, it is passed to
                        // m_autoLabelLocator.KJC instead.
                        if (!polygonSeries.m_bVisible)
                        {
                            m_viewXY.m_autoLabelLocator.KJC(polygonSeries.m_title);
                            continue;
                        }
                        #endregion

                        // Render series only if x-axis is assigned for this series.
                        if (polygonSeries.IB == xAxis && !flagCalloutStackSegment)
                        {
                            AxisY yAxis = polygonSeries.JB;

                            // Apply different clipper rectangle for this series if specified.
                            rectWholeChart = rectWholeChartCopy;
                            float yMargin;
                            float yHeight;
                            yAxis.GetGraphSegmentTopAndHeight(out yMargin, out yHeight);
                            // Segment clipping applies only when the series asks for it and the Y
                            // axes are Stacked or Segmented. Example: a chart rectangle (0, 0,
                            // 800, 600) and a segment top of 300 with a height of 200 give a clip
                            // of (0, 300, 800, 200). The intersection trims any part that lies
                            // outside the chart.
                            if (polygonSeries.m_bLimitYToStackSegment)
                            {
                                if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
                                {
                                    // Create clipper rectangle
                                    rectWholeChart = new System.Drawing.RectangleF(rectWholeChartCopy.Left, yMargin, rectWholeChartCopy.Width, yHeight);

                                    rectWholeChart.Intersect(rectWholeChartCopy);
                                }
                            }

                            #region Init renderers clipper rect
                            m_rd.SG(rectWholeChart);
                            #endregion Init renderers clipper rect

                            m_rd.DG(polygonSeries.m_bAntialias);

                            #region Trigger high-light

                            // Default is off.         
                            Boolean useInvertBackground = false;            
                            // The highlight is triggered by a nonzero K or by SE. Blink uses the
                            // FZ color, advances QZ and forces the vertices to be rebuilt below.
                            // Simple uses the series' own highlight color in NZ. Any other mode
                            // leaves RE false.
                            if (polygonSeries.K != 0 || polygonSeries.SE)
                            {
                                if (polygonSeries.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    polygonSeries.RE = true;
                                    NZ.m_color = FZ;
                                    QZ++;
                                    useInvertBackground = true;
                                }
                                else if (polygonSeries.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    polygonSeries.RE = true;
                                    NZ.m_color = polygonSeries.m_colorSimpleHighlight;
                                }
                                else
                                    polygonSeries.RE = false;

                            }
                            else
                                polygonSeries.RE = false;
                            #endregion

                            #region Polygon rendering

                            #region Calculate polygon vertices
                            // Vertices are rebuilt when blinking, when M is set, when the X axis
                            // scrolls, or in pass 0 with no IN yet. In the remaining cases a
                            // rebuild happens only in pass 1 and only while JN is null. Example: a
                            // static axis in pass 0 with IN already built reuses it.
                            Boolean bCalculateVertices = true;
                            if (!useInvertBackground && !polygonSeries.M && polygonSeries.IB.m_enumScrollMode == XAxisScrollMode.None
                                && (polygonPass != 0 || polygonSeries.IN != null))
                                bCalculateVertices = (polygonPass == 1 && polygonSeries.JN == null);
                            if (bCalculateVertices)
                            {
                                polygonSeries.EPB(yMargin, yHeight, dEntryMinX, dEntryMaxX, polygonPass, rectWholeChart);
                            }
                            #endregion

                            if (polygonSeries.VS)
                            {
                                // Each series starts from a stencil buffer cleared to 0, and the
                                // stencil test is switched off again after its fill and lines.
                                // With a Stencil-only clear, the color and depth arguments have no
                                // effect.
                                m_rd.TD.Clear(ClearFlags.Stencil, DBB, 1.0f, 0);

                                // Unlike the check above, K needs a highlight mode other than None
                                // here, while SE alone is enough.
                                Boolean bSimpleHighlightOn = (polygonSeries.K != 0 && polygonSeries.m_mouseHighlight != MouseOverHighlight.None) || polygonSeries.SE;

                                #region Polygon background

                                #region Calculate background specs if any
                                // An area range style exists only when UE is set and is applied
                                // between the vertex buffers and the fill.
                                A.XI areaRangeStyle = null;
                                if (polygonSeries.UE != null)
                                {
                                    areaRangeStyle = HLC(polygonSeries, dEntryMinX, dEntryMaxX, yMargin, yHeight);
                                }
                                #endregion

                                #region Fill interior
                                // Pass 0 fills from IN/PS into area TS, and pass 1 fills from
                                // JN/QS into US. A pass whose buffer is missing draws no fill.
                                if (polygonPass == 0)
                                {
                                    if (polygonSeries.IN != null)
                                    {
                                        m_rd.UG(polygonSeries.IN);
                                        m_rd.UG(polygonSeries.PS);
                                        if (areaRangeStyle != null)
                                            m_rd.VG(areaRangeStyle);

                                        NMC(polygonSeries.TS, polygonSeries.m_fill, false, rectWholeChart);
                                        // The highlight is drawn as a second fill with NZ over the
                                        // normal fill.
                                        if (bSimpleHighlightOn)
                                            NMC(polygonSeries.TS, NZ, false, rectWholeChart);
                                    }
                                }
                                else if (polygonSeries.JN != null)
                                {
                                    m_rd.UG(polygonSeries.JN);
                                    m_rd.UG(polygonSeries.QS);
                                    if (areaRangeStyle != null)
                                        m_rd.VG(areaRangeStyle);

                                    NMC(polygonSeries.US, polygonSeries.m_fill, false, rectWholeChart);
                                    if (bSimpleHighlightOn)
                                        NMC(polygonSeries.US, NZ, false, rectWholeChart);
                                }
                                #endregion

                                // RE is overwritten with the stricter highlight test, so SE alone
                                // turns it on while K with mode None leaves it off.
                                polygonSeries.RE = bSimpleHighlightOn;

                                #endregion Polygon background

                                #region Polygon lines

                                A.XI primitiveLines = null;
                                // Outline primitives follow the same pass split, EN for pass 0 and
                                // FN for pass 1. Their antialiasing follows the line style rather
                                // than the series setting applied at 542.
                                if (polygonPass == 0 && polygonSeries.EN != null)
                                    primitiveLines = polygonSeries.EN;
                                else if (polygonPass == 1 && polygonSeries.FN != null)
                                    primitiveLines = polygonSeries.FN;

                                if (primitiveLines != null)
                                {
                                    m_rd.DG(polygonSeries.m_lineStyle.m_enumAntiAliasing != LineAntialias.None);
                                    m_rd.WI(primitiveLines);
                                }
                                #endregion

                                m_rd.TD.SetRenderState(RenderState.StencilEnable, false);

                                #region Render title specified by polygon series
                                if (polygonSeries.VS && polygonSeries.m_title.m_bVisible)
                                {
                                    // Auto placement needs both the title's own flag and the
                                    // locator-wide switch.
                                    bool bAutoPlacement = polygonSeries.m_title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;

                                    #region Getting Title Config

                                    PolygonSeriesTitle title = polygonSeries.m_title;

                                    Alignment cellAlign = Alignment.Center;
                                    Alignment textAlign = Alignment.Center;

                                    PointFloat titleCellCoord = new PointFloat(0, 0);

                                    // bInnerBorder is true for BorderType.Outer. An edge-aligned
                                    // title is then pushed inward by the border width.
                                    Boolean bInnerBorder = (title.m_border.m_style == BorderType.Outer);
                                    float fBorderW = title.m_border.m_fWidth;

                                    if (title.m_font.m_fontWinforms == null)
                                        title.m_font.VLD();
                                    System.Drawing.Font font = title.m_font.m_fontWinforms;

                                    // The text size is measured only while GC is Empty; after that
                                    // the cached size is reused on later frames.
                                    if (title.GC == System.Drawing.Rectangle.Empty)
                                        title.GC = m_rd.FJ(title.m_strTitleText, font);

                                    float titleCoordX = 0.0f;
                                    float titleCoordY = 0.0f;

                                    // The title aligns to the bounding area of the pass being
                                    // drawn, TS for pass 0 and US for pass 1.
                                    System.Drawing.RectangleF polyArea = polygonSeries.TS;
                                    if (polygonPass == 1)
                                        polyArea = polygonSeries.US;

                                    // Title X
                                    if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Left)
                                    {
                                        titleCoordX = polyArea.Left;
                                        if (bInnerBorder) titleCoordX += fBorderW;
                                    }
                                    else if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Right)
                                    {
                                        titleCoordX = polyArea.Left + polyArea.Width;
                                        if (bInnerBorder) titleCoordX -= fBorderW;
                                    }
                                    else if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Center)
                                    {
                                        titleCoordX = polyArea.Left + polyArea.Width / 2;
                                        textAlign = Alignment.Center;
                                    }
                                    else if (title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.CenterOfGravity)
                                    {
                                        titleCoordX = polygonSeries.WS.X;
                                        textAlign = Alignment.Center;
                                    }

                                    // Title Y
                                    float fTmp;
                                    // With segment limiting, Top alignment above the segment is
                                    // moved to half a text height below the segment top. Example:
                                    // segment top 300 and GC height 15 give 300 + 7 = 307, with
                                    // integer halving.
                                    if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.Top)
                                    {
                                        titleCoordY = polyArea.Top;
                                        if (bInnerBorder) titleCoordY += fBorderW;
                                        //When Y axis is segmented, Series title should not be drawn outside of Segment area
                                        if (polygonSeries.m_bLimitYToStackSegment && titleCoordY < yMargin)
                                            titleCoordY = yMargin + title.GC.Height / 2;
                                        cellAlign = Alignment.Far;
                                    }
                                    else if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.Bottom)
                                    {
                                        titleCoordY = polyArea.Top + polyArea.Height;
                                        if (bInnerBorder) titleCoordY -= fBorderW;
                                        //When Y axis is segmented, Series title should not be drawn outside of Segment area
                                        if (polygonSeries.m_bLimitYToStackSegment && yMargin + yHeight < titleCoordY)
                                            titleCoordY = yMargin + yHeight - title.GC.Height / 2;
                                        cellAlign = Alignment.Near;
                                    }
                                    else if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.Center)
                                    {
                                        // Center alignment is clamped between half a text height
                                        // inside each segment edge. Example: segment top 300,
                                        // height 200 and text height 15 allow Y from 307 to 493.
                                        titleCoordY = polyArea.Top + polyArea.Height / 2;
                                        //When Y axis is segmented, Series title should not be drawn outside of Segment area
                                        if (polygonSeries.m_bLimitYToStackSegment)
                                        {
                                            fTmp = title.GC.Height / 2;
                                            if (titleCoordY < yMargin + fTmp)
                                                titleCoordY = yMargin + fTmp;
                                            else if (yMargin + yHeight - fTmp < titleCoordY)
                                                titleCoordY = yMargin + yHeight - fTmp;
                                        }
                                        cellAlign = Alignment.Center;
                                    }
                                    else if (title.m_enumVertAlign == PolygonTitleAlignmentVertical.CenterOfGravity)
                                    {
                                        titleCoordY = polygonSeries.WS.Y;
                                        cellAlign = Alignment.Center;
                                    }

                                    // The offsets are added after clamping, so a nonzero offset
                                    // can still move the title out of the segment.
                                    titleCoordX += title.m_offset.m_iX;
                                    titleCoordY += title.m_offset.m_iY;

                                    titleCellCoord = new PointFloat(titleCoordX, titleCoordY);
                                    // When HB is set, KNC supplies the cell point and can change
                                    // both alignments through ref.
                                    if (title.HB)
                                    {
                                        titleCellCoord = KNC(title, ref cellAlign, ref textAlign);
                                    }

                                    #endregion

                                    #region Creation of HighLowAreaLabelSpec
                                    // The spec receives title.GC by ref, so the cached text
                                    // rectangle is shared between the title and its spec.
                                    A.HH highLowAreaLabelSpecForRendering =
                                        new A.HH(polygonSeries,
                                            title,
                                            title.m_strTitleText,
                                            titleCellCoord,
                                            font,
                                            title.m_color,
                                            textAlign,
                                            cellAlign, title.m_dAngle, ref title.GC);
                                    #endregion Creation of HighLowAreaLabelSpec

                                    #region Title draw rectangle
                                    // The draw rectangle is GC-sized and centered on the point HZC
                                    // returns; the halves use integer division. Example: point
                                    // (200, 307) with GC 80×15 gives a rectangle of (160, 300, 80,
                                    // 15).
                                    PointFloat ptFixNonTransformExternal = HZC(highLowAreaLabelSpecForRendering, new LightningChartUltimate.YC(m_rd.FJ));
                                    System.Drawing.RectangleF txtBorderRectF = new System.Drawing.RectangleF(ptFixNonTransformExternal.X - title.GC.Width / 2,
                                        ptFixNonTransformExternal.Y - title.GC.Height / 2,
                                        title.GC.Width,
                                        title.GC.Height);
                                    title.m_rectDraw = new System.Drawing.Rectangle((int)txtBorderRectF.Left, (int)txtBorderRectF.Top, (int)txtBorderRectF.Width, (int)txtBorderRectF.Height);
                                    title.RRB();
                                    #endregion

                                    // Label rendering                   
                                    if (bAutoPlacement && !title.HB)
                                    {
                                        m_viewXY.m_autoLabelLocator.EIC(new A.YE(highLowAreaLabelSpecForRendering));
                                    }
                                    else
                                    {
                                        m_viewXY.OEB.Add(highLowAreaLabelSpecForRendering);
                                    }
                                }
                                else
                                    m_viewXY.m_autoLabelLocator.KJC(polygonSeries.m_title);
                                #endregion
                            }
                            else
                                m_viewXY.m_autoLabelLocator.KJC(polygonSeries.m_title);
                            #endregion
                        }
                    }
                }
            }

            m_rd.DG(bOldAntialias);
        }

        /// <summary>
        /// Draws one queued polygon title: its background and border, then any shadow copies, then
        /// the text on top, all in one QJ call. Clipping follows the series: either the full clip
        /// rectangle or the series' Y segment within the clip rectangle's X span. The renderer's
        /// previous clip is restored only in the segment case.
        /// </summary>
        private void PolygonSeriesTitleRender(System.Drawing.RectangleF clipRect, A.HH labelSpec)
        {
            // A capacity of 9 holds up to eight high-contrast copies plus the label itself.
            List<A.HH> shadowSpecs = new List<A.HH>(9);

            PolygonSeries polygonSeries = (labelSpec.K as PolygonSeries);

            PointFloat titleCellCoord = labelSpec.B;
            PolygonSeriesTitle title = polygonSeries.m_title;
            Alignment cellAlign = labelSpec.H;
            Alignment textAlign = labelSpec.G;

            System.Drawing.RectangleF txtBorderRectF = title.m_rectDraw;

            float txBase = titleCellCoord.X;
            float tyBase = titleCellCoord.Y;

            // Limit rect
            System.Drawing.RectangleF saveRect = m_rd.TG();
            System.Drawing.RectangleF clipRect2;
            float fMarX;
            float fMarY;
            // The fallback before the segment query is the graph band below the top margin, RZ −
            // top − bottom pixels tall. JB's segment top and height replace it whenever the series
            // has a Y axis.
            if (polygonSeries.m_bLimitYToStackSegment) // Inner area-Y, outer area-X
            {
                clipRect2 = new System.Drawing.RectangleF();
                fMarX = m_viewXY.m_iMarginTop;
                fMarY = RZ - fMarX - m_viewXY.m_iMarginBottom;
                if (polygonSeries.JB != null)
                    polygonSeries.JB.GetGraphSegmentTopAndHeight(out fMarX, out fMarY);

                clipRect2.X = clipRect.X;
                clipRect2.Y = fMarX;
                clipRect2.Width = clipRect.Width;
                clipRect2.Height = fMarY;
                m_rd.SG(clipRect2);
            }
            else
            {
                m_rd.SG(clipRect); // Outer area
            }

            #region Background rect

            // The background is drawn with pivot (0.5, 0.5) and the title angle.
            OMC(txtBorderRectF, new PointFloat(0.5F, 0.5F), title.m_fill, false,
                    clipRect, title.m_dAngle,
                    title.m_border.m_style,
                    title.m_border.m_fWidth,
                    title.m_border.m_color1,
                    title.m_border.m_color2,
                    false);

            #endregion Background rect


            if (title.m_font.m_fontWinforms == null)
                title.m_font.VLD();
            System.Drawing.Font font = title.m_font.m_fontWinforms;

            // DropShadow adds one copy shifted by the shadow offset, in the shadow color.
            if (title.m_shadow.m_style == TextShadowStyle.DropShadow)
            {
                PointFloat positionForLabel = new PointFloat(txBase + title.m_shadow.m_offset.m_iX, tyBase + title.m_shadow.m_offset.m_iY);
                System.Drawing.RectangleF spaceRectShadow;
                spaceRectShadow = default(System.Drawing.RectangleF);
                shadowSpecs.Add(new A.HH(polygonSeries, title,
                    title.m_strTitleText,
                    positionForLabel,
                    font,
                    title.m_shadow.m_color,
                    textAlign,
                    cellAlign,
                    title.m_dAngle, ref spaceRectShadow));
            }
            else if (title.m_shadow.m_style == TextShadowStyle.HighContrast)
            {
                /*
                 *  123
                 *  8*4
                 *  765
                 */
                System.Drawing.RectangleF spaceRectShadow;
                spaceRectShadow = default(System.Drawing.RectangleF);

                int[] offsetSpecX = new int[] { 1, 1, 1, 0, -1, -1, -1, 0 };
                int[] offsetSpecY = new int[] { -1, 0, 1, 1, 1, 0, -1, -1 };

                for (int iShade = 0; iShade < 8; iShade++)
                {
                    PointFloat positionForLabel = new PointFloat(txBase + offsetSpecX[iShade], tyBase + offsetSpecY[iShade]);
                    shadowSpecs.Add(new A.HH(polygonSeries, title,
                        title.m_strTitleText,
                        positionForLabel,
                        font,
                        title.m_shadow.m_contrastColor,
                        textAlign,
                        cellAlign,
                        title.m_dAngle, ref spaceRectShadow));
                }
            }

            // When the item under the mouse is this title and highlighting is on, labelSpec.F is
            // replaced with SMC(title) before drawing.
            if (m_viewXY.VB.Item == (object)title && title.m_mouseHighlight != MouseOverHighlight.None)
                labelSpec.F = SMC(title);

            shadowSpecs.Add(labelSpec); // Add label at end to be on top of shadow            
            m_rd.QJ(shadowSpecs);

            // Revert
            if (polygonSeries.m_bLimitYToStackSegment)
                m_rd.SG(saveRect);

            // Tell about the autolabel
            m_viewXY.m_autoLabelLocator.FIC(shadowSpecs);
        }
        #endregion
	} // End of LightningChartUltimate.
} // End of namespace
