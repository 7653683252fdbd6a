/*
 * Part of the chart control that renders the XY view. It switches the renderer backend, draws
 * annotations for each X axis, and draws tile layers and a map attribution label. It also draws
 * the vector map: background images, layers ordered by priority, regions with fill and outline,
 * and city points with labels. For each X axis it draws series content, splitting a sweeping axis
 * into two pages. All drawing goes through the shared QAB object, and branches depend on the
 * backend mode in PAB.A. EJD fixes the map order: layers before
 * m_iRenderIntensitySeriesBeforeLayerIndex are drawn first, then each axis's content through XLD,
 * then the remaining layers.
 */
using A;
using RendererBackendMode = A.NC;
using Arction.Licensing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngine11;
using Arction.RenderingEngine9;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Maps;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewSmith;
using Arction.Wpf.Charting.Views.ViewXY;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Image = System.Drawing.Image;
using Line = Arction.Wpf.Charting.Maps.Line;
using Matrix = System.Drawing.Drawing2D.Matrix;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Region = Arction.Wpf.Charting.Maps.Region;
using ToolTip = System.Windows.Controls.ToolTip;
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, IChartNode, IWeakEventListener, IDisposable
	{
		/// <summary>
		/// Replaces the rendering backend. If asked, it first reports a message through HXC. It
		/// then calls QUC(null) and QAB.GB on the old object, drops QAB and stores the new mode in
		/// BS. Finally it calls m_viewXY.ZGC(false) and UUC, and VID resets the axis title values.
		/// </summary>
		private void SID(RendererBackendMode backendMode, bool notify)
		{
			if (notify)
			{
				HXC(DM.C(33487));
			}
			QUC(null);
			// QAB must still be non-null here, because GB is called on it before the reference is
			// cleared.
			this.QAB.GB();
			this.QAB = null;
			this.BS = backendMode;
			m_viewXY.ZGC(false);
			UUC();
			VID();
		}
		/// <summary>
		/// Only size changes; the location is copied unchanged. When WU is set, width and height
		/// are multiplied by XU and YU and truncated to whole numbers. Example: width 101.7 with XU
		/// 0.5 gives 50.
		/// </summary>
		private RectangleF TID(RectangleF rect)
		{
			RectangleF result = rect;
			if (this.WU)
			{
				result.Width = (int)(rect.Width * this.XU);
				result.Height = (int)(rect.Height * this.YU);
			}
			return result;
		}
		/// <summary>
		/// Picks the foreground list JZ or the background list LZ and handles only annotations
		/// bound to the given X axis. Each one's GE list is cleared and refilled through AKD. The
		/// GE items of annotations with layer grouping are gathered and handed to QAB.WB in one
		/// call after the loop.
		/// </summary>
		private void UID(AxisX axisX, double minimum, double maximum, int pageIndex, int pageCount, Rectangle clipRect, bool foreground, VH context)
		{
			List<BatchTextDrawItem> list = new List<BatchTextDrawItem>();
			if (foreground)
			{
				foreach (AnnotationXY annotationXY in this.JZ)
				{
					if (annotationXY.MB == axisX)
					{
						annotationXY.GE.Clear();
						this.AKD(minimum, maximum, pageIndex, pageCount, clipRect, annotationXY, context);
						if (annotationXY.m_bLayerGrouping)
						{
							list.AddRange(annotationXY.GE);
						}
					}
				}
			}
			else
			{
				foreach (AnnotationXY annotationXY2 in this.LZ)
				{
					if (annotationXY2.MB == axisX)
					{
						annotationXY2.GE.Clear();
						this.AKD(minimum, maximum, pageIndex, pageCount, clipRect, annotationXY2, context);
						if (annotationXY2.m_bLayerGrouping)
						{
							list.AddRange(annotationXY2.GE);
						}
					}
				}
			}
			QAB.WB(list);
		}
		/// <summary>
		/// Sets UDB to -1 on the title of every visible X and Y axis; hidden axes keep their value.
		/// </summary>
		private void VID()
		{
			if (this.m_viewXY != null)
			{
				IList<AxisX> xAxes = this.m_viewXY.m_listXAxes;
				if (xAxes == null)
				{
					// A null axis list is replaced by VB<AxisX>.A so that the loop below needs no
					// null check.
					xAxes = VB<AxisX>.A;
				}
				foreach (AxisX axisX in xAxes)
				{
					if (axisX.m_bVisible)
					{
						axisX.m_title.UDB = -1f;
					}
				}
				IList<AxisY> yAxes = this.m_viewXY.m_listYAxes;
				if (yAxes == null)
				{
					yAxes = VB<AxisY>.A;
				}
				foreach (AxisY axisY in yAxes)
				{
					if (axisY.m_bVisible)
					{
						axisY.m_title.UDB = -1f;
					}
				}
			}
		}
		/// <summary>
		/// Draws only visible tile layers whose m_bAboveVectorMap equals the argument, so the same
		/// method serves both passes around the vector map.
		/// </summary>
		private void WID(bool aboveVectorMap)
		{
			if (this.m_viewXY != null && this.m_viewXY.m_map != null && this.m_viewXY.m_map.m_listTileLayers != null)
			{
				// The value from QAB.XB is saved here and passed back to QAB.YB at the end, so
				// callers see it unchanged after this method.
				RectangleF a = QAB.XB();
				QAB.YB(this.m_viewXY.XCC);
				Matrix xc;
				if (PAB.A == RendererBackendMode.GDIPlus)
				{
					xc = this.QAB.F.XC;
				}
				else
				{
					xc = this.QAB.C.Transform;
				}
				// In GDI_Forms mode the transform is read and written back but never reset.
				// GDIPlus resets it through QAB.F.O, and other modes call ResetTransform.
				if (PAB.A != RendererBackendMode.GDI_Forms)
				{
					if (PAB.A == RendererBackendMode.GDIPlus)
					{
						this.QAB.F.O();
					}
					else
					{
						this.QAB.C.ResetTransform();
					}
				}
				foreach (TileLayer current in this.m_viewXY.m_map.m_listTileLayers)
				{
					if (current.m_bVisible && current.m_bAboveVectorMap == aboveVectorMap)
					{
						current.FFC(false);
					}
				}
				if (PAB.A == RendererBackendMode.GDIPlus)
				{
					this.QAB.F.XC = xc;
				}
				else
				{
					this.QAB.C.Transform = xc;
				}
				QAB.YB(a);
			}
		}
		/// <summary>
		/// Builds and draws the attribution annotation PZ when any visible tile layer is Satellite
		/// or Terrain. The saved transform is restored on both return paths.
		/// </summary>
		private void XID()
		{
			Matrix matrix = null;
			if (PAB.A == RendererBackendMode.GDIPlus)
			{
				matrix = this.QAB.F.XC;
			}
			else
			{
				matrix = this.QAB.C.Transform;
			}
			bool satellite = false;
			bool terrain = false;
			if (this.m_viewXY != null && this.m_viewXY.m_map != null && 0 < this.m_viewXY.m_map.m_listTileLayers.Count)
			{
				foreach (TileLayer current in this.m_viewXY.m_map.m_listTileLayers)
				{
					if (current.m_bVisible)
					{
						if (current.m_layerType == TileLayer.LayerType.Satellite)
						{
							satellite = true;
						}
						else if (current.m_layerType == TileLayer.LayerType.Terrain)
						{
							terrain = true;
						}
					}
				}
			}
			if (satellite || terrain)
			{
				string text = "";
				string item = this.m_viewXY.m_map.EOD().Item1;
				// Three cases pick the text prefix: satellite only, satellite with terrain, and
				// terrain only. Each prefix is followed by Item1 from the map's EOD result.
				if (satellite && !terrain)
				{
					text = DM.C(28146) + item;
				}
				if (terrain)
				{
					if (satellite)
					{
						text = DM.C(28177) + item;
					}
					else
					{
						text = DM.C(28222) + item;
					}
				}
				this.PZ.m_strText = text;
				// PZ is styled only while PZ.F or PZ.H is null. The old font is disposed before
				// being replaced, and later calls only update the text, size and location.
				if (this.PZ.F == null || this.PZ.H == null)
				{
					if (this.PZ.m_textStyle.m_font != null)
					{
						this.PZ.m_textStyle.m_font.Dispose();
					}
					this.PZ.m_textStyle.m_font = UB.C(global::A.TB.YB);
					this.PZ.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
					this.PZ.m_sizing = AnnotationXYSizing.ScreenCoordinates;
					this.PZ.m_shadow.m_bVisible = false;
					this.PZ.m_textStyle.m_color = Color.Black;
					this.PZ.m_textStyle.m_shadow.m_style = TextShadowStyle.HighContrast;
					this.PZ.m_textStyle.m_shadow.m_contrastColor = Color.FromArgb(100, 255, 255, 255);
					this.PZ.m_bMoveByMouse = false;
					this.PZ.m_fill.m_enumStyle = RectFillStyle.None;
					this.PZ.m_bBorderVisible = false;
					this.PZ.m_lineStyleArrow.m_color = Color.Transparent;
					this.PZ.TDC(this.m_viewXY);
				}
				Rectangle textSize = this.TV(this.PZ.m_strText, this.PZ.m_textStyle.m_font.m_fontWinforms);
				// The box is the measured text plus 5 pixels in each dimension.
				this.PZ.m_sizeScreenCoords = new SizeFloatXY(this.PZ, textSize.Width + 5, textSize.Height + 5);
				// Places the box 5 pixels inside the right and bottom margins, counted from KS and
				// JS. Example: KS 800, right margin 20 and box width 100 give x = 800 - 20 - 50 -
				// 5 = 725. The y formula uses integer division on the text height.
				float x = this.KS - this.m_viewXY.m_iMarginRight - this.PZ.m_sizeScreenCoords.m_fWidth / 2f - 5f;
				float y = this.JS - this.m_viewXY.m_iMarginBottom - textSize.Height / 2 - 5;
				this.PZ.m_pnLocationScreenCoords = new PointFloatXY(this.PZ, x, y);
				this.PZ.UC[0] = true;
				// Draws PZ as page 0 of 1, using its own axis range, an empty rectangle and no
				// context.
				this.AKD(this.PZ.MB.m_dMinimum, this.PZ.MB.m_dMaximum, 0, 1, Rectangle.Empty, this.PZ, null);
			}
			if (PAB.A == RendererBackendMode.GDIPlus)
			{
				this.QAB.F.XC = matrix;
				return;
			}
			this.QAB.C.Transform = matrix;
		}
		/// <summary>
		/// Draws the whole vector map in one pass: backgrounds, then every layer position from 0 to
		/// the last, then cities and labels through DJD. It stops if NCB has not been built.
		/// </summary>
		private void YID()
		{
			if (this.m_viewXY == null || this.QAB == null)
			{
				return;
			}
			Map map = this.m_viewXY.m_map;
			if (map.NCB == null)
			{
				return;
			}
			this.ZID(map);
			QAB.YB(this.m_viewXY.XCC);
			this.AJD(map, 0, map.NCB.Length - 1);
			this.DJD(map);
		}
		/// <summary>
		/// For each visible background, maps the longitude bounds through CF.ValueToCoord and the
		/// latitude bounds through DF.IPC. The result is drawn stretched into that box.
		/// </summary>
		private void ZID(Map map)
		{
			AxisX cF = map.CF;
			int count = map.m_listBackground.Count;
			for (int i = 0; i < count; i++)
			{
				MapBackground mapBackground = map.m_listBackground[i];
				if (mapBackground != null && mapBackground.m_bVisible)
				{
					mapBackground.SDB = map.DF.m_bReversed;
					float left = cF.ValueToCoord(mapBackground.m_dLongitudeMin, true);
					float right = cF.ValueToCoord(mapBackground.m_dLongitudeMax, true);
					float bottom = map.DF.IPC(mapBackground.m_dLatitudeMin);
					float top = map.DF.IPC(mapBackground.m_dLatitudeMax);
					// Swaps the ends so that bottom is the larger coordinate; this keeps the
					// height positive even when the latitude axis is reversed.
					if (bottom < top)
					{
						float swap = bottom;
						bottom = top;
						top = swap;
					}
					// The (0.5, 0.5) anchor places the image's centre at the midpoint of the box.
					PointFloat center = new PointFloat(0.5f, 0.5f);
					PointFloat position = new PointFloat((left + right) / 2f, (bottom + top) / 2f);
					SizeFloat size = new SizeFloat(right - left, bottom - top);
					BitmapFill bitmapFill = new BitmapFill(null);
					// The fill gets a clone rather than the background's own image, and the fill
					// is disposed right after drawing.
					bitmapFill.m_image = ((mapBackground.m_image != null) ? ((Image)mapBackground.m_image.Clone()) : null);
					bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
					bitmapFill.m_imageTintColor = Color.White;
					QAB.YB(this.m_viewXY.XCC);
					QAB.MC(center, position, size, bitmapFill, 0.0, 0f);
					bitmapFill.Dispose();
				}
			}
		}
		/// <summary>
		/// firstIndex and lastIndex are positions in the priority order built below, not indexes
		/// into NCB. An empty range returns at once.
		/// </summary>
		private void AJD(Map map, int firstIndex, int lastIndex)
		{
			if (lastIndex < firstIndex || this.m_viewXY == null)
			{
				return;
			}
			if (this.m_viewXY.BDC == null)
			{
				return;
			}
			QAB.YB(this.m_viewXY.XCC);
			int layerCount = map.NCB.Length;
			List<int> priorities = new List<int>(layerCount);
			for (int i = 0; i < layerCount; i++)
			{
				if (map.NCB[i] != null)
				{
					priorities.Add(map.NCB[i].m_iPriority);
				}
			}
			// Builds the draw order by repeated minimum search. Each pass finds the smallest
			// remaining priority and writes those layers' indexes into order from the end
			// backwards. The next pass keeps only larger priorities. Example: priorities [5, 2, 5]
			// give order[2] = 1, then order[1] = 0 and order[0] = 2, so order is [2, 0, 1]. Higher
			// priorities end up at lower positions and are drawn first.
			int slot = layerCount - 1;
			int[] order = new int[layerCount];
			while (0 < priorities.Count)
			{
				int minPriority = int.MaxValue;
				for (int j = 0; j < priorities.Count; j++)
				{
					if (priorities[j] < minPriority)
					{
						minPriority = priorities[j];
					}
				}
				priorities.Clear();
				for (int k = 0; k < map.NCB.Length; k++)
				{
					if (map.NCB[k] != null)
					{
						int iPriority = map.NCB[k].m_iPriority;
						if (iPriority == minPriority)
						{
							order[slot--] = k;
						}
						else if (minPriority < iPriority)
						{
							priorities.Add(iPriority);
						}
					}
				}
			}
			for (int l = firstIndex; l <= lastIndex; l++)
			{
				int layerIndex = order[l];
				if (map.NCB[layerIndex] != null && map.NCB[layerIndex].m_bVisible)
				{
					MapLayer mapLayer = map.NCB[layerIndex];
					bool fillVisible = false;
					bool lineVisible = false;
					LineStyle lineStyle = null;
					// Lake, Land and Other take their fill and line flags from the map options.
					// River and Road never fill, and show a line unless their draw style is Off.
					switch (mapLayer.m_layerType)
					{
					case MapLayer.LayerType.Lake:
						fillVisible = map.m_lakeOptions.m_bFillVisible;
						lineVisible = map.m_lakeOptions.m_bShowLine;
						lineStyle = map.m_lakeOptions.m_lineStyle;
						break;
					case MapLayer.LayerType.Land:
						fillVisible = map.m_landOptions.m_bFillVisible;
						lineVisible = map.m_landOptions.m_bShowLine;
						lineStyle = map.m_landOptions.m_lineStyle;
						break;
					case MapLayer.LayerType.River:
						lineVisible = ((mapLayer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off);
						lineStyle = map.m_riverOptions.m_lineStyle;
						break;
					case MapLayer.LayerType.Road:
						lineVisible = ((mapLayer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off);
						lineStyle = map.m_roadOptions.m_lineStyle;
						break;
					case MapLayer.LayerType.Other:
						fillVisible = map.m_otherOptions.m_bFillVisible;
						lineVisible = map.m_otherOptions.m_bShowLine;
						lineStyle = map.m_otherOptions.m_lineStyle;
						break;
					}
					RegionLayer regionLayer;
					LineLayer lineLayer;
					if (mapLayer is RegionLayer)
					{
						regionLayer = (mapLayer as RegionLayer);
						// With the Individual draw style the shared style is cleared and the line
						// forced visible, so each item supplies its own style.
						if (regionLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
						{
							lineStyle = null;
							lineVisible = true;
						}
					}
					else if (mapLayer is LineLayer)
					{
						lineLayer = (mapLayer as LineLayer);
						if (lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
						{
							lineStyle = null;
							lineVisible = true;
						}
					}
					MapItem[] items = this.m_viewXY.BDC[layerIndex];
					// A layer is treated as regions when its first item is a Region; otherwise its
					// lines from CDC are drawn, but only if the line is visible.
					if (items != null && 0 < items.Length && items[0] is Region)
					{
						int itemCount = items.Length;
						for (int m = 0; m < itemCount; m++)
						{
							this.BJD(map, mapLayer, fillVisible, lineVisible, false, (items[m] as Region));
						}
					}
					else if (lineVisible && this.m_viewXY.CDC != null && this.m_viewXY.CDC[layerIndex] != null)
					{
						Line[] lines = this.m_viewXY.CDC[layerIndex];
						LineLayer lineLayer2 = mapLayer as LineLayer;
						if (lines != null)
						{
							int lineCount = lines.Length;
							for (int n = 0; n < lineCount; n++)
							{
								Line line = lines[n];
								if (lineLayer2.m_lineDrawStyle == Map.DrawStyle.Individual)
								{
									lineStyle = line.m_lineStyle;
								}
								float widthCoeff = lineLayer2.m_fLineWidthCoeff;
								// Auto width uses 18 divided by the larger of the X and Y ranges,
								// clamped to 0.5 to 10. Example: ranges 360 and 180 give 0.05,
								// raised to 0.5, while a range of 9 gives 2.
								if (lineLayer2.m_bAutoAdjustLineWidth)
								{
									double maximum = map.DF.m_dMaximum;
									double minimum = map.DF.m_dMinimum;
									double range = map.CF.m_dMaximum - map.CF.m_dMinimum;
									if (range < maximum - minimum)
									{
										range = maximum - minimum;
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
								// The shared style's width is overwritten while this line is drawn
								// and restored afterwards, so the option object keeps its
								// configured width. The scaled width falls back to the coefficient
								// when zero and is capped at 10.
								float fWidth = lineStyle.m_fWidth;
								float width = line.m_lineStyle.m_fWidth * widthCoeff;
								if (width == 0f)
								{
									width = widthCoeff;
								}
								if (10f < width)
								{
									width = 10f;
								}
								lineStyle.m_fWidth = width;
								float segmentTop;
								float segmentHeight;
								map.DF.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
								int partCount = line.VBB.Length;
								// Each part of the line is converted to screen points using the
								// graph segment and the CF range, then drawn separately.
								for (int part = 0; part < partCount; part++)
								{
									PointFloat[] points = this.m_viewXY.LPC(line.VBB[part], segmentTop, segmentHeight, map.CF.m_dMinimum, map.CF.m_dMaximum, map.CF, map.DF);
									this.QAB.HB(this.QAB.SB(points, false, lineStyle, true), true);
								}
								lineStyle.m_fWidth = fWidth;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Fills and outlines one region. A region with no polygons draws nothing.
		/// </summary>
		private void BJD(Map map, MapLayer mapLayer, bool fillVisible, bool lineVisible, bool highlighted, Region region)
		{
			if (region.FEB == null || region.FEB.Count == 0)
			{
				return;
			}
			QAB.YB(this.m_viewXY.XCC);
			float segmentTop;
			float segmentHeight;
			map.DF.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
			if (fillVisible)
			{
				Fill fill = null;
				// Lake, Land and Other layers in Options draw style use the map's option fill.
				// Every other case falls back to the region's own fill.
				switch (mapLayer.m_layerType)
				{
				case MapLayer.LayerType.Lake:
					if ((mapLayer as RegionLayer).m_drawStyleRegion == Map.DrawStyle.Options)
					{
						fill = map.m_lakeOptions.m_fill;
					}
					break;
				case MapLayer.LayerType.Land:
					if ((mapLayer as RegionLayer).m_drawStyleRegion == Map.DrawStyle.Options)
					{
						fill = map.m_landOptions.m_fill;
					}
					break;
				case MapLayer.LayerType.Other:
					if ((mapLayer as RegionLayer).m_drawStyleRegion == Map.DrawStyle.Options)
					{
						fill = map.m_otherOptions.m_fill;
					}
					break;
				}
				if (fill == null)
				{
					fill = region.m_fillArea;
				}
				QAB.KB();
				// Builds four strips along the margins. With BT set, the size comes from its paper
				// size, swapped for landscape, and the origin comes from the negated GT offsets.
				// Without BT, the origin is the left and top margins, which makes the top and left
				// strips 1 pixel thick. Example: top margin 30 gives top 30 and height -30 + 30 +
				// 1 = 1.
				float left = (float)(-(float)this.GT.Left);
				float top = (float)(-(float)this.GT.Top);
				float width = KS;
				float height = JS;
				if (this.BT != null)
				{
					width = BT.PaperSize.Width;
					height = BT.PaperSize.Height;
					if (this.BT.Landscape)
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
				RectangleF topRect = new RectangleF(left, top, width, -top + m_viewXY.m_iMarginTop + 1f);
				RectangleF bottomRect = new RectangleF(left, this.JS - this.m_viewXY.m_iMarginBottom - 1, width, height + top - m_viewXY.m_iMarginBottom + 1f);
				RectangleF leftRect = new RectangleF(left, top, -left + m_viewXY.m_iMarginLeft + 1f, height);
				RectangleF rightRect = new RectangleF(this.KS - this.m_viewXY.m_iMarginRight - 1, top, width + left - m_viewXY.m_iMarginRight + 1f, height);
				List<QC> list = new List<QC>();
				list.Add(QAB.VB(topRect, 0.0, Color.White, Color.White, 0.0));
				list.Add(QAB.VB(bottomRect, 0.0, Color.White, Color.White, 0.0));
				list.Add(QAB.VB(leftRect, 0.0, Color.White, Color.White, 0.0));
				list.Add(QAB.VB(rightRect, 0.0, Color.White, Color.White, 0.0));
				Fill whiteFill = new Fill(null);
				whiteFill.m_color = Color.White;
				whiteFill.m_enumStyle = RectFillStyle.ColorOnly;
				int count = region.FEB.Count;
				QC qc = null;
				List<QC> gdiPlusPaths = new List<QC>(count);
				// Each polygon becomes a white-filled path. Polygons whose DEB flag is false go to
				// QAB.IB; the others join the margin strips in the list.
				for (int i = 0; i < count; i++)
				{
					qc = this.LKD(region.FEB[i], whiteFill);
					if (PAB.A == RendererBackendMode.GDIPlus)
					{
						gdiPlusPaths.Add(qc);
					}
					if (!region.DEB[i])
					{
						QAB.IB(qc);
					}
					else
					{
						list.Add(qc);
					}
				}
				// On GDIPlus one solid brush in the region's fill colour is given to every path,
				// and each path is drawn; the strip list is not used in this branch.
				if (PAB.A == RendererBackendMode.GDIPlus)
				{
					QAB.LB();
					System.Drawing.Brush brush = qc.J = new SolidBrush(region.m_fillArea.m_color);
					foreach (QC current in gdiPlusPaths)
					{
						current.J = brush;
						QAB.HB(current, true);
					}
				}
				else
				{
					// On other backends each collected path goes to QAB.MB, and then the region's
					// draw bounds are filled through YKD, provided width and height are positive.
					int count2 = list.Count;
					for (int k = 0; k < count2; k++)
					{
						QAB.MB(list[k]);
					}
					QAB.LB();
					Rectangle rectangle = new Rectangle(region.DrawMinX, region.DrawMinY, region.DrawMaxX - region.DrawMinX, region.DrawMaxY - region.DrawMinY);
					if (0 < rectangle.Width && 0 < rectangle.Height)
					{
						this.YKD(rectangle, fill, false);
						QAB.KB();
					}
				}
				whiteFill.Dispose();
				QAB.YB(this.m_viewXY.XCC);
			}
			bool drawLine = false;
			LineStyle lineStyle = null;
			// LED decides through its ref arguments whether an outline is drawn and with which
			// style. Only region layers draw outlines here.
			this.LED(map, region, mapLayer, ref drawLine, ref lineStyle);
			if (!drawLine)
			{
				return;
			}
			RegionLayer regionLayer = mapLayer as RegionLayer;
			if (regionLayer == null)
			{
				return;
			}
			int count3 = region.FEB.Count;
			for (int l = 0; l < count3; l++)
			{
				this.QAB.HB(this.QAB.SB(region.FEB[l], false, lineStyle, true), true);
			}
		}
		/// <summary>
		/// Draws cities only for the map's own X axis. It proceeds when
		/// m_iRenderIntensitySeriesBeforeLayerIndex is not -1, or when the map is on with no
		/// rendering optimization.
		/// </summary>
		private void CJD(AxisX axisX)
		{
			Map map = this.m_viewXY.m_map;
			if ((map.m_mapType == Map.MapType.Off || map.m_drawOptimization != Map.RenderingOptimization.None) && map.m_iRenderIntensitySeriesBeforeLayerIndex == -1)
			{
				return;
			}
			if (map.CF == axisX)
			{
				this.DJD(map);
			}
		}
		private void DJD(Map map)
		{
			QAB.YB(this.m_viewXY.XCC);
			// UCB holds one point list per population category; when it is null no city points are
			// drawn.
			int categoryCount = this.m_viewXY.m_map.m_cityOptions.m_listPopulationCategories.Count;
			if (this.m_viewXY.m_map.UCB == null)
			{
				categoryCount = 0;
			}
			for (int i = 0; i < categoryCount; i++)
			{
				QC row = this.QAB.BC(this.m_viewXY.m_map.UCB[i].ToArray(), ExtensionsClass.TC(this.m_viewXY.m_map.m_cityOptions.m_listPopulationCategories[i].m_pointStyle), PointColoringTarget.PointFill, null);
				this.QAB.HB(row, true);
			}
			int count = this.WY.Count;
			// Without label overlap, the kept labels are recomputed only while VY is set.
			// Otherwise the lists cached in BDB and CDB are reused, and nothing is drawn if they
			// were never built.
			if (!map.m_bOverlapLabels)
			{
				if (this.VY)
				{
					map.BDB = new List<BatchTextDrawItem>(count);
					map.CDB = new List<BatchTextDrawItem>(count * 8);
					List<RectangleF> placedRects = new List<RectangleF>(count);
					List<double> placedAngles = new List<double>(count);
					int placedCount = 0;
					// Greedy selection: a label is kept unless its rotated rectangle meets an
					// already kept one according to MathRoutines.HB, so earlier labels in WY win.
					// Kept labels add their extra items from AZ[j].FXD to CDB.
					for (int j = 0; j < count; j++)
					{
						BatchTextDrawItem bti = this.WY[j];
						RectangleF rc = this.YY[j];
						double angle = this.ZY[j];
						bool overlaps = false;
						for (int k = 0; k < placedCount; k++)
						{
							RectangleF rc2 = placedRects[k];
							double dAngleDeg = placedAngles[k];
							if (MathRoutines.HB(rc2, dAngleDeg, rc, angle))
							{
								overlaps = true;
								break;
							}
						}
						if (!overlaps)
						{
							map.BDB.Add(bti);
							placedRects.Add(rc);
							placedAngles.Add(angle);
							map.CDB.AddRange(this.AZ[j].FXD(bti));
							placedCount++;
						}
					}
				}
				if (map.CDB != null)
				{
					// The extra items in CDB go to QAB.WB before the labels themselves.
					if (map.CDB.Count > 0)
					{
						QAB.WB(map.CDB);
					}
					QAB.WB(map.BDB);
					return;
				}
			}
			else
			{
				// With overlap allowed, every label's extra items are drawn first, followed by all
				// labels.
				List<BatchTextDrawItem> shadows = new List<BatchTextDrawItem>(count * 8);
				for (int l = 0; l < count; l++)
				{
					BatchTextDrawItem bti2 = this.WY[l];
					shadows.AddRange(this.AZ[l].FXD(bti2));
				}
				if (0 < shadows.Count)
				{
					QAB.WB(shadows);
				}
				QAB.WB(this.WY);
			}
		}
		/// <summary>
		/// Checks each prerequisite in turn. Most early exits set VY so that the label layout is
		/// recomputed next time; a map of type Off returns without touching it.
		/// </summary>
		private void EJD(bool foreground)
		{
			if (this.m_viewXY == null)
			{
				this.VY = true;
				return;
			}
			if (this.QAB == null || this.QAB.C == null)
			{
				this.VY = true;
				return;
			}
			if (this.m_viewXY.m_listXAxes == null)
			{
				this.VY = true;
				return;
			}
			if (this.m_viewXY.m_listYAxes == null)
			{
				this.VY = true;
				return;
			}
			Map map = this.m_viewXY.m_map;
			if (map == null)
			{
				this.VY = true;
				return;
			}
			if (map.m_mapType == Map.MapType.Off)
			{
				return;
			}
			bool prepared = false;
			// HED runs when NCB is missing so that it can be built. The prepared flag stops a
			// second call further down when the layers already existed.
			if (map.NCB == null)
			{
				this.VY = true;
				prepared = true;
				this.HED();
			}
			if (map.NCB == null)
			{
				this.VY = true;
				return;
			}
			if (map.CF == null)
			{
				this.VY = true;
				return;
			}
			if (map.DF == null)
			{
				this.VY = true;
				return;
			}
			if (!prepared)
			{
				this.VY = true;
				this.HED();
			}
			int iRenderIntensitySeriesBeforeLayerIndex = map.m_iRenderIntensitySeriesBeforeLayerIndex;
			bool vectorMap = map.m_mapType != Map.MapType.Off && map.NCB != null;
			if (vectorMap)
			{
				QAB.YB(this.m_viewXY.XCC);
				// Layer positions before the series index are drawn under the axis content, and
				// the rest are drawn after it.
				this.AJD(map, 0, iRenderIntensitySeriesBeforeLayerIndex - 1);
				QAB.YB(this.m_viewXY.XCC);
				int kS = this.KS;
				int jS = this.JS;
				// For one HED call, KS, JS, RR and SR are temporarily taken from US and TS, and
				// WCC and TCC are recomputed. The old values and both derived fields are then
				// restored.
				this.KS = this.US;
				this.JS = this.TS;
				this.RR = this.KS;
				this.SR = this.JS;
				this.m_viewXY.WCC = ExtensionsClass.SC(this.m_viewXY.IZD());
				this.m_viewXY.TCC = this.m_viewXY.GetGraphSegmentInfo();
				this.VY = true;
				this.HED();
				this.KS = kS;
				this.JS = jS;
				this.RR = this.KS;
				this.SR = this.JS;
				this.m_viewXY.WCC = ExtensionsClass.SC(this.m_viewXY.IZD());
				this.m_viewXY.TCC = this.m_viewXY.GetGraphSegmentInfo();
			}
			IList<AxisX> xAxes = this.m_viewXY.m_listXAxes;
			if (xAxes == null)
			{
				xAxes = VB<AxisX>.A;
			}
			foreach (AxisX current in xAxes)
			{
				bool sweeping = (current.m_enumScrollMode == XAxisScrollMode.Sweeping);
				if (sweeping)
				{
					int pageCount = 1;
					double range = current.m_dMaximum - current.m_dMinimum;
					double gap = current.m_dSweepingGapPercents * range / 100.0;
					// A sweeping axis needs two pages once the scroll position passes the maximum
					// minus the gap. Example: range 0 to 10 with a 10% gap gives gap 1, so scroll
					// position 10.5 gives two pages.
					if (current.m_dScrollPos > current.m_dMaximum - gap)
					{
						pageCount = 2;
					}
					if (pageCount == 1)
					{
						current.RK = this.m_viewXY.XCC;
						QAB.YB(current.RK);
						this.XLD(current, current.m_dMinimum, current.m_dMaximum, 0, current.m_dMinimum, pageCount, foreground);
						QAB.YB(this.GDIRectFEmpty);
					}
					else
					{
						// Page 0 keeps the old data from start = 10.5 - 10 + 1 = 1.5 up to the
						// right margin. Afterwards RK is widened to the full height and to the
						// right edge.
						double start = current.m_dScrollPos - range + gap;
						current.RK.X = MathRoutines.RoundToInt((double)current.ValueToCoord(start, true));
						current.RK.Y = this.m_viewXY.XCC.Y;
						current.RK.Height = this.m_viewXY.XCC.Height;
						current.RK.Width = this.KS - this.m_viewXY.m_iMarginRight - current.RK.X - 1;
						if (current.RK.Width > 0)
						{
							QAB.YB(current.RK);
							this.XLD(current, current.m_dMinimum, current.m_dMaximum, 0, start, pageCount, foreground);
							current.RK.Y = 0;
							current.RK.Height = this.JS;
							current.RK.Width = this.KS - current.RK.X;
							QAB.YB(this.GDIRectFEmpty);
						}
						Rectangle xcc = this.m_viewXY.XCC;
						current.SK.X = xcc.X;
						current.SK.Y = xcc.Y;
						current.SK.Height = xcc.Height;
						// Page 1 draws values shifted by one range, from the graph's left edge up
						// to the coordinate of scroll position minus range. If that end plus the
						// gap width passes the right margin, the start moves right by the excess.
						int sweepEnd = MathRoutines.RoundToInt((double)current.ValueToCoord(current.m_dScrollPos - range, true));
						int gapWidth = MathRoutines.RoundToInt((double)((this.KS - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight) * current.m_dSweepingGapPercents / 100.0));
						if (sweepEnd + gapWidth > this.KS - this.m_viewXY.m_iMarginRight)
						{
							current.SK.X += sweepEnd + gapWidth - (this.KS - this.m_viewXY.m_iMarginRight);
						}
						current.SK.Width = sweepEnd - current.SK.X;
						// A page whose width is not positive is skipped, which can happen just
						// after the threshold is passed.
						if (current.SK.Width > 0)
						{
							QAB.YB(current.SK);
							this.XLD(current, current.m_dMinimum + range, current.m_dMaximum + range, 1, current.m_dMinimum + range, pageCount, foreground);
							current.SK.Height = this.JS;
							QAB.YB(this.GDIRectFEmpty);
						}
					}
				}
				else
				{
					current.RK = this.m_viewXY.XCC;
					QAB.YB(current.RK);
					this.XLD(current, current.m_dMinimum, current.m_dMaximum, 0, current.m_dMinimum, 1, foreground);
					QAB.YB(this.GDIRectFEmpty);
				}
			}
			if (vectorMap)
			{
				QAB.YB(this.m_viewXY.XCC);
				this.VY = true;
				this.HED();
				this.AJD(map, iRenderIntensitySeriesBeforeLayerIndex, map.NCB.Length - 1);
			}
		}
		/// <summary>
		/// Runs only when automatic title placement is enabled and has items. Errors from
		/// CalculateLocations are discarded, so XJE still draws with whatever locations exist.
		/// </summary>
		private void FJD()
		{
			if (this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && 0 < this.m_viewXY.m_autoLabelLocator.OBC.Count)
			{
				try
				{
					this.m_viewXY.m_autoLabelLocator.CalculateLocations();
				}
				catch (Exception)
				{
				}
				// The value from QAB.XB is saved, XCC is passed to QAB.YB for XJE, and the saved
				// value is given back afterwards.
				RectangleF a = QAB.XB();
				QAB.YB(this.m_viewXY.XCC);
				this.m_viewXY.m_autoLabelLocator.XJE();
				QAB.YB(a);
			}
		}
	}
}
