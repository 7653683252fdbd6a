/*
 * Renders the XY view's map and its surroundings through the shared render device m_rd. It draws
 * background images, map layers in priority order, region fills masked through the stencil,
 * outlines, lines and map labels with optional overlap culling. It also draws the graph fill and
 * the margin border. TED walks a sorted slice of layers and hands each region item to VED, which
 * fills regions through AFD; UED draws background textures and XED draws labels. AFD and BFD wrap
 * PVC with clip save and restore and add lazily created bitmap textures. The methods change device
 * state around their draws (anti-aliasing, clip rectangle, sampler filters, stencil), and JU
 * receives a texture-draw status.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Maps;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
  public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode
  {

    /// <summary>
    /// Draws the map layers that occupy sorted positions FIndex..LIndex of a priority order
    /// computed here, so callers can draw the layer stack in slices. Returns early for an empty
    /// range or when the view or its per-layer item table BDC is missing.
    /// </summary>
    private void TED(Map map, int FIndex, int LIndex)
    {
		if(LIndex < FIndex || this.m_viewXY == null)
            return;

        if(this.m_viewXY.BDC == null)
            return;

		// NCB is indexed by layer, and BDC and CDC below are read with the same layer index.
		int layerCount = map.NCB.Length;
		List<int> priorities = new List<int>(layerCount);

		int index;
		for(index = 0; index < layerCount; ++index)
		{
			if(map.NCB[index] != null)
				priorities.Add(map.NCB[index].m_iPriority);
		}

		// Repeated minimum search that fills sortedLayers from the last slot backwards. Each round
		// places every layer holding the lowest remaining priority and keeps only higher
		// priorities for the next round. Example: priorities 5, 2, 5 on layers 0, 1, 2 give
		// sortedLayers = {2, 0, 1}, so positions run from highest to lowest priority and ties land
		// in reverse index order. If some NCB entries are null, the leading slots are never
		// written and keep the value 0.
		int sortIndex = layerCount - 1;
		int[] sortedLayers = new int[layerCount];
		while(0 < priorities.Count)
		{
			int minPriority = int.MaxValue;
			
			for (int i = 0; i < priorities.Count; i++)
			{
				if (priorities[i] < minPriority)
					minPriority = priorities[i];
			}			

			// Clearing before the rescan is what ends the loop: only priorities strictly above the
			// current minimum are re-added, so the list is empty after the largest one is placed.
			priorities.Clear();
			
			for (int i = 0; i < map.NCB.Length; i++)
			{
				if (map.NCB[i] != null)
				{
					int priority = map.NCB[i].m_iPriority;
					if (priority == minPriority)
					{
						sortedLayers[sortIndex--] = i;
					}
					else if (minPriority < priority)
					{
						priorities.Add(priority);
					}
				}
			}
		}

		int orderIndex;
		// Positions are walked in ascending order, so higher-priority layers are drawn first and
		// later, lower-priority layers can paint over them.
		for(orderIndex = FIndex; orderIndex <= LIndex; ++orderIndex)
		{
			int layerIndex = sortedLayers[orderIndex];
			if(map.NCB[layerIndex] != null && map.NCB[layerIndex].m_bVisible)
			{
				MapLayer layer = map.NCB[layerIndex];
				bool bFill = false;
				bool bShowLine = false;
				LineStyle lineStyle = null;
				
				// Per-type map options give the default fill and line flags. River and Road never
				// fill, and they show lines unless their draw style is Off.
				switch(layer.m_layerType)
				{
					case MapLayer.LayerType.Lake:
							bFill = map.m_lakeOptions.m_bFillVisible;
							bShowLine = map.m_lakeOptions.m_bShowLine;
							lineStyle = map.m_lakeOptions.m_lineStyle;
						break;
					case MapLayer.LayerType.Land:
							bFill = map.m_landOptions.m_bFillVisible;
							bShowLine = map.m_landOptions.m_bShowLine;
							lineStyle = map.m_landOptions.m_lineStyle;
						break;
					case MapLayer.LayerType.River:
							bShowLine = ((layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off);
							lineStyle = map.m_riverOptions.m_lineStyle;
						break;
					case MapLayer.LayerType.Road:
							bShowLine = ((layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off);
							lineStyle = map.m_roadOptions.m_lineStyle;
						break;
					case MapLayer.LayerType.Other:
							bFill = map.m_otherOptions.m_bFillVisible;
							bShowLine = map.m_otherOptions.m_bShowLine;
							lineStyle = map.m_otherOptions.m_lineStyle;
						break;
				}
				// With the Individual draw style, the per-type style is dropped and each item's
				// own style is used later, so lines are forced on here.
				if(layer is RegionLayer)
				{
					RegionLayer regionLayer = layer as RegionLayer;
					if(regionLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
					{
						lineStyle = null;
						bShowLine = true;
					}
				}
				else if(layer is LineLayer)
				{
					LineLayer lineLayer = layer as LineLayer;
					if(lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
					{
						lineStyle = null;
						bShowLine = true;
					}
				}

				// A layer whose first prepared item is a Region is treated as regions and each
				// item goes to VED. Otherwise its lines are taken from CDC, but only when lines
				// are shown.
				Arction.Wpf.Charting.Maps.MapItem[] mapItem = this.m_viewXY.BDC[layerIndex];

                if (mapItem != null && 0 < mapItem.Length && mapItem[0] is Arction.Wpf.Charting.Maps.Region)
                {
                    // VED receives bFill as its item-filling flag and false as its highlight flag,
                    // so VED's highlight overlay fill is never drawn from this call.
                    int itemCount = mapItem.Length;
                    for (int i = 0; i < itemCount; i++)
                        this.VED(map, layer, bFill, bShowLine, false, mapItem[i] as Arction.Wpf.Charting.Maps.Region);
                }
                else if (bShowLine && this.m_viewXY.CDC != null && this.m_viewXY.CDC[layerIndex] != null)
                {
                    Arction.Wpf.Charting.Maps.Line[] mapLine = this.m_viewXY.CDC[layerIndex];
                    LineLayer mapLayerLine = layer as LineLayer;

                    if (mapLine != null)
                    {
                        // The device's anti-aliasing state is saved and restored after the lines,
                        // because the layer style or each line's own style switches it.
                        bool bAntiAliasWasActive = m_rd.AntiAliasActive();
                        if (lineStyle != null)
                            m_rd.EnableAntiAlias(lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

                        int lineCount = mapLine.Length;
                        for (int i = 0; i < lineCount; i++)
                        {
                            Arction.Wpf.Charting.Maps.Line mapLine2 = mapLine[i];
                            if (mapLine2.YBB != null)
                            {
                                // With Individual style, each line's own style sets anti-aliasing,
                                // overriding the layer-wide setting made before the loop.
                                if (mapLayerLine.m_lineDrawStyle == Map.DrawStyle.Individual)
                                {
                                    lineStyle = mapLine2.m_lineStyle;
                                    m_rd.EnableAntiAlias(lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
                                }
                                // YBB holds the line's draw-data batches, which are drawn in
                                // order.
                                for (int dataCount = mapLine2.YBB.Length, dataIndex = 0; dataIndex < dataCount; ++dataIndex)
                                    m_rd.DrawWithDrawData(mapLine2.YBB[dataIndex]);
                            }
                        }
                        m_rd.EnableAntiAlias(bAntiAliasWasActive);
                    }
                }
			}
		}
	}
		
	/// <summary>
	/// Draws each visible background image of the map, stretched over its longitude and latitude
	/// box, with CF converting X and DF converting Y. Nothing is drawn unless both axes exist and
	/// the list has at least one item.
	/// </summary>
	private void UED(Map map)
	{		
        if(map == null || map.CF == null || map.DF == null || (map.m_listBackground == null) || (map.m_listBackground.Count < 1))
			return;
    
        AxisX axisX = map.CF;
        for(int i = 0, count = map.m_listBackground.Count; i < count; i++)
        {
			MapBackground item = map.m_listBackground[i];
			if(item != null && item.m_bVisible)
			{
				// SDB and TDB record the axis reversal in force when the texture was made. If
				// either has changed, or VY is set, the handle OM is passed by reference to
				// ExtensionsClass.CC before the check below.
				if(map.DF.m_bReversed != item.SDB || map.CF.m_bReversed != item.TDB || this.VY)
					ExtensionsClass.CC(this, ref item.OM);

				// A texture is created when the handle is negative or the device reports it
				// disposed. The image follows the two reversal flags: the plain image when neither
				// axis is reversed, otherwise PDB, QDB or RDB, each built on first use by GOD, HOD
				// or IOD.
				if(item.OM < 0 || m_rd.IsTextureDisposed(item.OM))
				{
					if(map.DF.m_bReversed == false && map.CF.m_bReversed == false)
						item.OM = m_rd.CreateTexture(item.m_image, item.m_btImageAlpha, false);
					else if(map.DF.m_bReversed && map.CF.m_bReversed == false)
					{
						if(item.PDB == null)
							item.GOD();

						item.OM = m_rd.CreateTexture(item.PDB, item.m_btImageAlpha, false);
					}
					else if(map.DF.m_bReversed == false && map.CF.m_bReversed)
					{
						if(item.QDB == null)
							item.HOD();

						item.OM = m_rd.CreateTexture(item.QDB, item.m_btImageAlpha, false);
					}
					else if(map.DF.m_bReversed && map.CF.m_bReversed)
					{
						if(item.RDB == null)
							item.IOD();

						item.OM = m_rd.CreateTexture(item.RDB, item.m_btImageAlpha, false);
					}
				}
				// Stored after creation so the next pass can detect a reversal change.
				item.SDB = map.DF.m_bReversed;
				item.TDB = map.CF.m_bReversed;

				RectangleF rectF = new RectangleF();
				// The edges come from the axes' IPC conversions and are swapped below, so width
				// and height are never negative whatever the axis direction.
				float fLeft = axisX.IPC(item.m_dLongitudeMin, false);
				float fRight = axisX.IPC(item.m_dLongitudeMax, false);
				float fBottom = map.DF.IPC(item.m_dLatitudeMin);
				float fTop = map.DF.IPC(item.m_dLatitudeMax);

				float tmp;
				// Example: fLeft 300.7 and fRight 100.2 are swapped, so the width is (int)200.5 =
				// 200 and the location X is truncated to 100.
				if(fRight < fLeft)
				{
					tmp = fLeft;
					fLeft = fRight;
					fRight = tmp;
				}
				float tmp2;
				if(fBottom < fTop)
				{
					tmp2 = fBottom;
					fBottom = fTop;
					fTop = tmp2;
				}
				rectF.Size = new System.Drawing.SizeF((int)(fRight - fLeft), fBottom - fTop);
				rectF.Location = new System.Drawing.PointF((int)fLeft, fTop);
				Rectangle rect = new Rectangle((int)rectF.Location.X, (int)rectF.Location.Y, (int)rectF.Width, (int)rectF.Height);
                // Linear filtering is chosen only when the anti-aliasing level is nonzero, and
                // these sampler states are not reset in this method.
                if (m_renderOptions.m_uiAntiAliasLevel != 0)
                {
                    m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.D3DSAMP_MINFILTER, Arction.RenderingDefinitions.TextureFilter.D3DTEXF_LINEAR);
                    m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.D3DSAMP_MAGFILTER, Arction.RenderingDefinitions.TextureFilter.D3DTEXF_LINEAR);
                }

				// JU records whether the texture handle is still live just before the draw.
				JU = !m_rd.IsTextureDisposed(item.OM);
				m_rd.DrawTexture(item.OM, rect.Left, rect.Top, rect.Width, rect.Height);
			}
        }
    }
	
	/// <summary>
	/// Draws one region. When bItemFilling is set, or the region is map.XCB, it masks the region's
	/// shape in the stencil and fills its bounding rectangle through AFD. When bItemOutlines is
	/// set, it then draws the border batches. bFill gates only the highlight overlay.
	/// </summary>
	private void VED(Map map, MapLayer mapLayer, bool bItemFilling, bool bItemOutlines, bool bFill, Arction.Wpf.Charting.Maps.Region region)
	{
		bool bForceFill = (bItemFilling == true || (map.XCB != null && region == map.XCB));
		if(bForceFill && region.EEB != null)
		{
			Fill mOFill = null;
			bool bMOAntiAliasOverAllEdge = false;

			// River and Road have no fill options, so mOFill stays null for them.
			switch(mapLayer.m_layerType)
			{
				case MapLayer.LayerType.Lake:
					mOFill = map.m_lakeOptions.m_fill;
					bMOAntiAliasOverAllEdge = map.m_lakeOptions.m_bAntialiasFill;
					break;
				case MapLayer.LayerType.Land:
					mOFill = map.m_landOptions.m_fill;
					bMOAntiAliasOverAllEdge = map.m_landOptions.m_bAntialiasFill;
					break;
				case MapLayer.LayerType.Other:
					mOFill = map.m_otherOptions.m_fill;
					bMOAntiAliasOverAllEdge = map.m_otherOptions.m_bAntialiasFill;
					break;
			}				

			m_rd.EnableAntiAlias(bMOAntiAliasOverAllEdge);
			// Order matters: the stencil is cleared, EEB (marked dirty so its vertex data is
			// rebuilt) is written into it, then each CEB entry whose DEB flag is true is removed.
			// The rectangle fill that follows therefore shows only inside the region minus those
			// cut-out parts.
			m_rd.ClearStencil(SU, 0);

			region.EEB.MarkVertexDataDirty();
			m_rd.DrawDataAsStencil(region.EEB);

			if(region.DEB != null && 0 < region.DEB.Length)
			{
				for(int index = 0; index < region.DEB.Length; ++index)
				{
					if(region.DEB[index])
						m_rd.ClearDataFromStencil(region.CEB[index]);
				}
			}

			RegionLayer layer = mapLayer as RegionLayer;
			// The fill covers the region's drawing bounds, and the stencil limits what is visible
			// to the shape.
			RectangleF rect = new RectangleF(region.DrawMinX, region.DrawMinY, region.DrawMaxX - region.DrawMinX, region.DrawMaxY - region.DrawMinY);
			m_rd.EnableAntiAlias(bMOAntiAliasOverAllEdge);

            // ES's color and gradient type are saved because this method overrides them, and the
            // gradient is forced to Solid.
            System.Drawing.Color color = ES.m_color;
            GradientFill GradientFill = ES.m_enumGradientFillType;
			ES.m_enumGradientFillType = GradientFill.Solid;
			if(bItemFilling == true)
			{
				// Individual style fills with the region's own fill area, and Options style uses
				// the per-type fill chosen above. KN and LN are marked dirty so they are rebuilt
				// for this rectangle.
				if(layer.m_drawStyleRegion == Map.DrawStyle.Individual)
				{
					if (region.m_fillArea.KN != null)
						region.m_fillArea.KN.MarkVertexDataDirty();

					if (region.m_fillArea.LN != null)
						region.m_fillArea.LN.MarkVertexDataDirty();

					this.AFD(rect, region.m_fillArea, false, RectangleF.Empty);
				}
				else if(layer.m_drawStyleRegion == Map.DrawStyle.Options)
				{
					if (mOFill.KN != null)
						mOFill.KN.MarkVertexDataDirty();

					if(mOFill.LN != null)
						mOFill.LN.MarkVertexDataDirty();

					this.AFD(rect, mOFill, false, RectangleF.Empty);
				}
			}
			else//Not filling item
			{
                // Reached only for map.XCB without item filling: the highlight color gets alpha
                // 128 so it is half transparent.
                ES.m_color = System.Drawing.Color.FromArgb(128, ES.m_color);
				ES.m_enumGradientFillType = GradientFill.Solid;
			}

			// Draw mouse highlight.
			if (ES.KN != null)
				ES.KN.MarkVertexDataDirty();

			if (ES.LN != null)
				ES.LN.MarkVertexDataDirty();

			// The overlay is drawn only for the highlighted region, with highlighting enabled and
			// bFill true.
			if (map.XCB == region)
			{
				if (map.m_mouseOverHighLight != MouseOverHighlight.None)
				{
					if(bFill == true)
						this.AFD(rect, ES, false, RectangleF.Empty);
				}
			}

			// Restores the color and gradient that the non-filling branch changed.
			if(bItemFilling == false)
			{
				ES.m_color = color;
				ES.m_enumGradientFillType = GradientFill;
			}

			// Turns off the stencil so later drawing is no longer masked by this region.
			m_rd.DisableStencil();
		}

		// Outline pass over the batches in BEB; it returns without drawing if the layer is not a
		// RegionLayer.
		if(bItemOutlines && 0 < region.BEB.Length)
		{
			m_rd.DisableStencil();

			RegionLayer mapRegionLayer = mapLayer as RegionLayer;
			if(mapRegionLayer == null)
				return;

			bool bLOAntiAlias = false;
			if(mapLayer is RegionLayer)
			{
				RegionLayer regionLayer = mapLayer as RegionLayer;
				// Anti-aliasing follows the per-type line style under Options, or the region's own
				// border style under Individual. It stays off for other types or styles.
				if(regionLayer.m_lineDrawStyle == Map.DrawStyle.Options)
				{
					switch(mapLayer.m_layerType)
					{
						case MapLayer.LayerType.Lake:
							bLOAntiAlias = (map.m_lakeOptions.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
							break;
						case MapLayer.LayerType.Land:
							bLOAntiAlias = (map.m_landOptions.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
							break;
						case MapLayer.LayerType.Other:
							bLOAntiAlias = (map.m_otherOptions.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
							break;
					}
				}
				else if(regionLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
					bLOAntiAlias = (region.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal);
			}

			int length = region.BEB.Length;
			m_rd.EnableAntiAlias(bLOAntiAlias);
			
			// A highlighted outline is recolored per batch to the per-type line color (ES's color
			// for other types), drawn, and reset to the color ChangeVerticeColors2D returned. This
			// keeps the stored batch's normal color for later frames.
			if(map.XCB == region && map.m_mouseOverHighLight != MouseOverHighlight.None)
			{
				int mouseOverHighlightColor = ES.m_color.ToArgb();
				if(mapLayer.m_layerType == MapLayer.LayerType.Lake)
					mouseOverHighlightColor = map.m_lakeOptions.m_lineStyle.m_color.ToArgb();
				else if(mapLayer.m_layerType == MapLayer.LayerType.Land)
					mouseOverHighlightColor = map.m_landOptions.m_lineStyle.m_color.ToArgb();
				else if(mapLayer.m_layerType == MapLayer.LayerType.Other)
					mouseOverHighlightColor = map.m_otherOptions.m_lineStyle.m_color.ToArgb();

				for(int j = 0; j < length; ++j)
				{
					int originalColor = m_rd.ChangeVerticeColors2D(region.BEB[j], mouseOverHighlightColor);
					m_rd.DrawWithDrawData(region.BEB[j]);

					if(originalColor != mouseOverHighlightColor)
						m_rd.ChangeVerticeColors2D(region.BEB[j], originalColor);
				}
			}
            else
            {
                //Draw normally
                for (int k = 0; k < length; ++k)
                    m_rd.DrawWithDrawData(region.BEB[k]);
            }
		}
	}

	/// <summary>
	/// Draws the map overlay only for the X axis the map is bound to (CF). When the map type is Off
	/// or an optimization is active, it still draws if m_iRenderIntensitySeriesBeforeLayerIndex is
	/// not -1.
	/// </summary>
	private void WED(AxisX axisX)
	{
        Map map = m_viewXY.m_map;
        if (map != null)
		{
            if (map.m_mapType == Map.MapType.Off || map.m_drawOptimization != Map.RenderingOptimization.None)
            {
                if (map.m_iRenderIntensitySeriesBeforeLayerIndex == -1)
                    return;
            }

            if (map.CF == axisX)
				this.XED(map);
		}
	}

	/// <summary>
	/// Draws the CZ draw data with anti-aliasing off, then the label batch WY, either whole or
	/// filtered for overlap. It ends with anti-aliasing disabled whatever its earlier state.
	/// </summary>
	private void XED(Map map)
	{		
        bool bAntiAliasWasActive = m_rd.AntiAliasActive();
        m_rd.EnableAntiAlias(false);
        int drawDataCount = this.CZ.Count;

        for (int index = 0; index < drawDataCount; ++index)
            m_rd.DrawWithDrawData(CZ[index]);

        // Restored before the labels so text uses the device's previous anti-aliasing setting.
        if (bAntiAliasWasActive)
            m_rd.EnableAntiAlias(true);

        int labelCount = WY.Count;

        // WY, YY, ZY and AZ are read by the same index. With overlap allowed, each label's items
        // from AZ[index].FXD are drawn first and all labels after them.
        if (map.m_bOverlapLabels)
        {
            List<Arction.RenderingDefinitions.BatchTextDrawItem> shadowItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>(labelCount * 8);

            for (int index = 0; index < labelCount; ++index)
            {
                Arction.RenderingDefinitions.BatchTextDrawItem batchTextDrawItem = WY[index];
                shadowItems.AddRange(AZ[index].FXD(batchTextDrawItem));
            }

            if (0 < shadowItems.Count)
                m_rd.DrawRotatedStringBatch(shadowItems, false);

            m_rd.DrawRotatedStringBatch(WY, false);
        }
        else
        {
            // Without overlap, the kept set is recomputed only while VY is set and cached in
            // map.BDB and map.CDB. Otherwise the lists cached by an earlier pass are drawn.
            if (VY)
            {
                map.BDB = new List<Arction.RenderingDefinitions.BatchTextDrawItem>(labelCount);
                map.CDB = new List<Arction.RenderingDefinitions.BatchTextDrawItem>(labelCount * 8);
                List<System.Drawing.RectangleF> placedRects = new List<System.Drawing.RectangleF>(labelCount);
                List<double> placedAngles = new List<double>(labelCount);
                int placedCount = 0;

                // Greedy pass in label order: a label is kept only if MathRoutines.HB reports no
                // hit against any kept rectangle and angle. Example: if B overlaps A and C
                // overlaps only B, then A is kept, B is dropped and C is kept, because C is tested
                // against A only.
                for (int index1 = 0; index1 < labelCount; ++index1)
                {
                    Arction.RenderingDefinitions.BatchTextDrawItem batchTextDrawItem = WY[index1];
                    System.Drawing.RectangleF rectangleF = YY[index1];
                    double labelAngle = ZY[index1];
                    bool bOverlaps = false;

                    for (int index2 = 0; index2 < placedCount; ++index2)
                    {
                        System.Drawing.RectangleF r2 = placedRects[index2];
                        double placedAngle = placedAngles[index2];

                        if (MathRoutines.HB(r2, placedAngle, rectangleF, labelAngle))
                        {
                            bOverlaps = true;
                            break;
                        }
                    }

                    if (!bOverlaps)
                    {
                        map.BDB.Add(batchTextDrawItem);
                        placedRects.Add(rectangleF);
                        placedAngles.Add(labelAngle);
                        map.CDB.AddRange(AZ[index1].FXD(batchTextDrawItem));
                        ++placedCount;
                    }
                }
            }

            // Until a pass has filled the cache, CDB is null and no labels are drawn.
            if (map.CDB != null)
            {
                if (map.CDB.Count > 0)
                    m_rd.DrawRotatedStringBatch(map.CDB, false);

                m_rd.DrawRotatedStringBatch(map.BDB, false);
            }
        }

        // With Blink highlighting and a highlighted region, IS is incremented once per call.
        if (m_viewXY.m_map.m_mouseOverHighLight == MouseOverHighlight.Blink)
        {
            if (m_viewXY.m_map.XCB != null)
            {
                IS++;
            }
        }

        m_rd.EnableAntiAlias(false);
	}

	/// <summary>
	/// Fills the graph rectangle WCC with the view's graph fill, clipped to XCC. It is skipped when
	/// there is no view, no fill, or a NoFill style.
	/// </summary>
	private void YED()
	{
        if (m_viewXY != null)
        {
            Rectangle clientRect = this.m_viewXY.WCC;
            if (((this.m_viewXY.m_fillGraph != null) && (this.m_viewXY.m_fillGraph.m_enumStyle != RectFillStyle.NoFill)))
            {
                this.AFD(new System.Drawing.RectangleF(clientRect.X, clientRect.Y, clientRect.Width, clientRect.Height), m_viewXY.m_fillGraph, true, m_viewXY.XCC);
            }
        }
	}

	/// <summary>
	/// Draws a one-pixel border around the graph rectangle WCC when a margin border exists and its
	/// XGC returns true.
	/// </summary>
	private void ZED()
	{
		if(m_viewXY.m_tbMarginBorder != null)
		{
			if(!m_viewXY.m_tbMarginBorder.XGC())
				return;

			// The eight points form four pairs: top, bottom, left and right edges. Right and
			// Bottom are one past the last pixel, so the offset keeps the lines inside. Example: a
			// 100x50 rectangle at (10,20) has its top edge from (10,20) to (109,20).
			float fPixelOffset = 1f;
			Rectangle rectGraph = m_viewXY.WCC;
			Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[8];
			points[0] = new Arction.RenderingDefinitions.PointFloat(rectGraph.Left, rectGraph.Top);
			points[1] = new Arction.RenderingDefinitions.PointFloat(rectGraph.Right - fPixelOffset, rectGraph.Top);
			points[2] = new Arction.RenderingDefinitions.PointFloat(rectGraph.Left, rectGraph.Bottom - fPixelOffset);
			points[3] = new Arction.RenderingDefinitions.PointFloat(rectGraph.Right, rectGraph.Bottom - fPixelOffset);
			points[4] = new Arction.RenderingDefinitions.PointFloat(rectGraph.Left, rectGraph.Top);
			points[5] = new Arction.RenderingDefinitions.PointFloat(rectGraph.Left, rectGraph.Bottom - fPixelOffset);
			points[6] = new Arction.RenderingDefinitions.PointFloat(rectGraph.Right - fPixelOffset, rectGraph.Top);
			points[7] = new Arction.RenderingDefinitions.PointFloat(rectGraph.Right - fPixelOffset, rectGraph.Bottom - fPixelOffset);

			// The draw data is built for a single draw and disposed right after it.
			m_rd.EnableAntiAlias(false);
			Arction.RenderingEngine.DrawData drawData = m_rd.MakeLineDrawData(points, true, 1f, Arction.RenderingDefinitions.LinePattern.Solid, 1,
				Arction.RenderingDefinitions.LineAntialias.None, m_viewXY.m_tbMarginBorder.m_Color.ToArgb(),
				Arction.RenderingDefinitions.LineJointMitering.None, true, false);
			m_rd.DrawWithDrawData(drawData);
			Arction.RenderingEngine.DrawData.Dispose(drawData);
		}
	}

	/// <summary>
	/// Fills a rectangle with pFill through PVC without rotation, then for Bitmap style draws the
	/// texture over it. With bUseClipping, each step runs under rectClip and the previous clip is
	/// restored afterwards. Does nothing without a device or fill, or for NoFill.
	/// </summary>
	private void AFD(System.Drawing.RectangleF rectOriginal, Fill pFill, bool bUseClipping, System.Drawing.RectangleF rectClip)
	{
		if(m_rd == null || pFill == null)
			return;
		if(pFill.m_enumStyle == RectFillStyle.NoFill)
			return;

		RectangleF empty = RectangleF.Empty;
		if(bUseClipping)
		{
			empty = m_rd.GetClipRect();
			m_rd.SetClipRect(rectClip);
		}

		PVC(rectOriginal, 0d, pFill, true, bUseClipping); 

		if(bUseClipping)
			m_rd.SetClipRect(empty);

		if(pFill.m_enumStyle == RectFillStyle.Bitmap)
		{
			RectangleF empty2 = (RectangleF)Rectangle.Empty;
			if(bUseClipping)
			{
				empty2 = m_rd.GetClipRect();
				m_rd.SetClipRect(rectClip);
			}

			// The bitmap texture is created lazily, and recreated when its handle is negative or
			// disposed; the handle is kept on the fill for reuse.
			if(pFill.m_bitmapFill.OM < 0 || m_rd.IsTextureDisposed(pFill.m_bitmapFill.OM))
				pFill.m_bitmapFill.OM = m_rd.CreateTexture(pFill.m_bitmapFill.m_image, pFill.m_bitmapFill.m_btImageAlpha, false);

            // Each coordinate is truncated, so a left edge of 10.8 becomes 10.
            Rectangle rect = new Rectangle((int)rectOriginal.Left, (int)rectOriginal.Top, (int)rectOriginal.Width, (int)rectOriginal.Height);
			// The fill's smoothing filter applies only while the anti-aliasing level is nonzero,
			// and it is reset to no filtering after the draw so later textures are unaffected.
			if(m_renderOptions.m_uiAntiAliasLevel != 0)
			{
				m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.D3DSAMP_MINFILTER, pFill.m_bitmapSmoothingFilter);
				m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.D3DSAMP_MAGFILTER, pFill.m_bitmapSmoothingFilter);
			}

			// JU keeps the result that DrawRotatedTexturedRect reports.
			JU = m_rd.DrawRotatedTexturedRect(rect, rectOriginal, pFill.m_bitmapFill.OM, pFill.m_bitmapFill.m_enumLayout, pFill.m_bitmapFill.LM, pFill.m_bitmapFill.MM, pFill.m_bitmapFill.m_imageTintColor, 0d, 0f);
			if(m_renderOptions.m_uiAntiAliasLevel != 0)
			{
				m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.D3DSAMP_MINFILTER, Arction.RenderingDefinitions.TextureFilter.D3DTEXF_NONE);
				m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.D3DSAMP_MAGFILTER, Arction.RenderingDefinitions.TextureFilter.D3DTEXF_NONE);
			}

			if(bUseClipping)
				m_rd.SetClipRect(empty2);
		}
	}

	/// <summary>
	/// Rotated variant: fills the rectangle about pfRenderOrigin by dRotationDeg, overlays a bitmap
	/// for Bitmap fills, and draws the border last. It returns early only when there is neither a
	/// fill nor a visible border (type None or width &lt;= 0).
	/// </summary>
	internal void BFD(System.Drawing.RectangleF rectOriginal, PointFloat pfRenderOrigin, Fill fill, bool bUseClipping, 
		System.Drawing.RectangleF rectClip, double dRotationDeg, BorderType border, float fBorderWidth, System.Drawing.Color borderLeftTopColor, 
		System.Drawing.Color borderRightBottomColor, bool bApplyBitmapOnlyToBorder)
	{
		if(m_rd == null)
			return;

		if(fill.m_enumStyle == RectFillStyle.NoFill)
		{
			if(border == BorderType.None || fBorderWidth <= 0f)
				return;
		}

		RectangleF empty = RectangleF.Empty;
		if(bUseClipping)
		{
			empty = m_rd.GetClipRect();
			m_rd.SetClipRect(rectClip);
		}
		
		// The last PVC argument is the negation of bApplyBitmapOnlyToBorder.
		if(fill.m_enumStyle != RectFillStyle.NoFill)
			PVC(rectOriginal, pfRenderOrigin, dRotationDeg, fill, true, !bApplyBitmapOnlyToBorder);
		
		// For an Inner border, the texture size is raised to at least 1 in each dimension; for
		// example, 0.4 x 30 becomes 1 x 30.
		Arction.RenderingDefinitions.SizeFloat sizef = new Arction.RenderingDefinitions.SizeFloat(rectOriginal.Width, rectOriginal.Height);
		if(border != BorderType.None && 0f < fBorderWidth && border == BorderType.Inner)
		{
			if(rectOriginal.Width < 1f && rectOriginal.Height < 1f)
				sizef = new Arction.RenderingDefinitions.SizeFloat(1f, 1f);
			else if(rectOriginal.Width < 1f)
				sizef = new Arction.RenderingDefinitions.SizeFloat(1f, (float)rectOriginal.Height);
			else if(rectOriginal.Height < 1f)
				sizef = new Arction.RenderingDefinitions.SizeFloat((float)rectOriginal.Width, 1f);
		}

		// The clip is restored here, so the border drawn at the end is not limited by rectClip.
		if(bUseClipping)
			m_rd.SetClipRect(empty);

		if(fill.m_enumStyle == RectFillStyle.Bitmap && fill.m_bitmapFill != null)
		{
			RectangleF empty2 = (RectangleF)Rectangle.Empty;
			if(bUseClipping)
			{
				empty2 = m_rd.GetClipRect();
				m_rd.SetClipRect(rectClip);
			}

			if(fill.m_bitmapFill.OM < 0 || m_rd.IsTextureDisposed(fill.m_bitmapFill.OM))
				fill.m_bitmapFill.OM = m_rd.CreateTexture(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha, false);


			// A custom filter is set only if the fill names one and anti-aliasing is on, and it is
			// reset to none afterwards.
			if(fill.m_bitmapSmoothingFilter != Arction.RenderingDefinitions.TextureFilter.D3DTEXF_NONE && m_renderOptions.m_uiAntiAliasLevel != 0)
			{
				m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.D3DSAMP_MINFILTER, fill.m_bitmapSmoothingFilter);
				m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.D3DSAMP_MAGFILTER, fill.m_bitmapSmoothingFilter);
			}
			
			// The border width reaches the texture draw only for Inner borders; otherwise 0 is
			// passed.
			float fBorderWidthForTexture = 0f;
			if(border == BorderType.Inner)
				fBorderWidthForTexture = fBorderWidth;
			
			// Origin_Stretched_Repeated draws the texture about its own center (0.5, 0.5). It
			// moves the rotation point from the rectangle's center by the render origin's offset,
			// rotated and truncated to whole pixels. Example: a 100x50 rectangle at (0,0) with
			// origin (0,0) gives center (50,25) and pf (50,-25); rotated pf is then added to X and
			// subtracted from Y.
			if(fill.m_bitmapFill.m_enumLayout == ImageLayout.Origin_Stretched_Repeated)
			{
				Arction.RenderingDefinitions.PointFloat pfActRotateOrigin = new Arction.RenderingDefinitions.PointFloat(rectOriginal.X + rectOriginal.Width / 2f,
					rectOriginal.Y + rectOriginal.Height / 2f);
				PointFloat pf = new PointFloat((0.5f - pfRenderOrigin.X) * rectOriginal.Width, (pfRenderOrigin.Y - 0.5f) * rectOriginal.Height);
				PointFloat pf2 = MathRoutines.Rotate(new PointFloat(pf.X, pf.Y), MathRoutines.DegreesAsRadians(dRotationDeg));
				pfActRotateOrigin.X += (int)pf2.X;
				pfActRotateOrigin.Y -= (int)pf2.Y;
				JU = m_rd.DrawRotatedTexturedRect(new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), pfActRotateOrigin, sizef, fill.m_bitmapFill.OM, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.LM, fill.m_bitmapFill.MM, fill.m_bitmapFill.m_imageTintColor, dRotationDeg, fBorderWidthForTexture);
			}
			else
			{
				// Other layouts rotate about the rectangle's center and pass the render origin to
				// the device unchanged.
				Arction.RenderingDefinitions.PointFloat pfActRotateOrigin = new Arction.RenderingDefinitions.PointFloat(rectOriginal.X + rectOriginal.Width / 2f,
					rectOriginal.Y + rectOriginal.Height / 2f);
				JU = m_rd.DrawRotatedTexturedRect(new Arction.RenderingDefinitions.PointFloat(pfRenderOrigin.X, pfRenderOrigin.Y), pfActRotateOrigin, sizef, fill.m_bitmapFill.OM, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.LM, fill.m_bitmapFill.MM, fill.m_bitmapFill.m_imageTintColor, dRotationDeg, fBorderWidthForTexture);
			}

			if(fill.m_bitmapSmoothingFilter != Arction.RenderingDefinitions.TextureFilter.D3DTEXF_NONE && m_renderOptions.m_uiAntiAliasLevel != 0)
			{
				m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.D3DSAMP_MINFILTER, Arction.RenderingDefinitions.TextureFilter.D3DTEXF_NONE);
				m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.D3DSAMP_MAGFILTER, Arction.RenderingDefinitions.TextureFilter.D3DTEXF_NONE);
			}

			if(bUseClipping)
				m_rd.SetClipRect(empty2);
		}

		// The border is drawn last, so it lies over the fill and the bitmap.
		if(border != BorderType.None && 0f < fBorderWidth)
            m_rd.DrawRotatedBorder(rectOriginal, new Arction.RenderingDefinitions.PointFloat(pfRenderOrigin.X, pfRenderOrigin.Y), dRotationDeg, border, fBorderWidth, borderLeftTopColor, borderRightBottomColor);
	}
  }
}
