/*
 * Draws the palette part of a legend box as a column of colored step bars, with optional one-pixel
 * separators, a wireframe over each bar, value labels beside the column and a border frame around
 * it; it also draws series checkboxes. DrawPaletteLegend walks the palette steps. For each step it
 * fills the bar through FillLegendBar and then calls DrawLegendWireframe, which picks a
 * CreateWireframeLines overload by series type. That overload in turn calls the paletted or
 * source-colored line builder. Labels are not drawn here; they are appended to the caller's
 * placedLabels and textItems lists. Every drawing call runs inside a clip that is saved and
 * restored on QAB or on m_viewXY.XCC.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart
	{
		/// <summary>Draws the palette scale of a legend box with its step bars, separators, wireframe and value labels.</summary>
		private void DrawPaletteLegend( int offsetX, int offsetY, int spacing, object series, bool topDown, double separatorWidth,
			Color baseColor, SurfaceFillStyle fillStyle, ValueRangePalette palette, LegendBoxBase legendBox, PointInt location,
			List<global::A.ZG> placedLabels, List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems )
		{
			LegendBoxSurfaces surfaces = ZVC( legendBox );
			Color valueColor = legendBox.m_colorSeriesValue;
			Font valueFont = legendBox.m_fontValueText.m_fontWinforms;
			int borderWidth = surfaces.m_iScaleBorderWidth;
			Size gridSize = surfaces.m_sizeGrid;
			float top = location.Y + spacing;
			float separator = (float)separatorWidth;
			float border = borderWidth;
			float scaleWidth = surfaces.m_iScaleSizeDim2;
			float scaleLength = surfaces.m_iScaleSizeDim1;
			float left = location.X + border;
			float position = top + border;

			// Series with contour lines override the separatorWidth argument: the gap is 1 pixel
			// when contour lines are on and 0 when they are off. Other series keep the value
			// passed in.
			if( series is WaterfallSeries3D )
			{
				separator = ( series as WaterfallSeries3D ).m_contourLineStyle == ContourLineType3D.None ? 0 : 1;
			}
			else if( series is SurfaceGridSeries3D )
			{
				separator = ( series as SurfaceGridSeries3D ).m_contourLineType == ContourLineType3D.None ? 0 : 1;
			}
			else if( series is SurfaceMeshSeries3D )
			{
				separator = ( series as SurfaceMeshSeries3D ).m_contourLineType == ContourLineType3D.None ? 0 : 1;
			}
			else if( series is IntensitySeriesBase )
			{
				separator = ( series as IntensitySeriesBase ).m_contourLineType == ContourLineTypeXY.None ? 0 : 1;
			}

			// When the scale runs bottom-up, position starts at the bottom edge and is decreased
			// for each bar; when it runs top-down, it starts at the top edge and is increased.
			if( !topDown )
			{
				position += scaleLength;
			}

			float barX = offsetX + left;

			// The step list is checked here, before ITB is read. A null m_listSteps counts as zero
			// steps, and TXD is called when that count differs from HTB's count.
			if( palette.HTB.Count != ( palette.m_listSteps != null ? palette.m_listSteps.Count : 0 ) )
			{
				palette.TXD();
			}

			List<PaletteStep> steps = palette.ITB;
			int stepCount = steps.Count;
			// Without steps nothing is drawn, not even the frame or the minimum label.
			if( stepCount < 1 )
			{
				return;
			}

			double valueRange = steps[stepCount - 1].m_dMaxValue - palette.m_dMinValue;
			// Separators sit only between steps, so stepCount - 1 of them are taken out of the
			// scale length. Nothing is drawn when no pixels remain for the bars.
			double availableLength = scaleLength - ( stepCount - 1 ) * separator;
			if( availableLength <= 0d )
			{
				return;
			}

			// The first step spans from the palette minimum to its own maximum. Each later step
			// spans from the previous step's maximum to its own.
			double stepSpan = Math.Abs( steps[0].m_dMaxValue - palette.m_dMinValue );
			double remainder = availableLength * stepSpan / valueRange;
			// Heights are cut to whole pixels, and the dropped fraction is carried in remainder.
			// It is added back in the loop below.
			float stepHeight = (int)remainder;
			remainder -= stepHeight;

			if( !topDown )
			{
				position -= stepHeight;
			}

			// bottom is the lower edge of the first bar. The frame uses it for bottom-up scales;
			// top-down scales overwrite it after the loop.
			float bottom = offsetY + position + stepHeight;
			float scaleTop = offsetY + top;
			Rectangle bar = new Rectangle( (int)barX, (int)( offsetY + position ), (int)scaleWidth, (int)stepHeight );
			// This fill object is reused for the separator, then disposed and rebuilt for each
			// later step. The last one is disposed at the end.
			Fill fill = DBD( fillStyle, palette, steps, baseColor, 0, false, topDown );
			float gridWidth = gridSize.Width;
			float gridHeight = gridSize.Height;
			RectangleF clip = bar;

			// AID gets the clip by ref, so it may change it. The bar and its wireframe are drawn
			// only when AID returns true.
			if( AID( legendBox, ref clip, true ) )
			{
				Rectangle clipRect = new Rectangle( (int)clip.X, (int)clip.Y, (int)clip.Width, (int)clip.Height );
				m_viewXY.XCC = clipRect;
				FillLegendBar( fillStyle, bar, fill, clipRect );
				RectangleF savedClip = QAB.XB();
				QAB.YB( clip );
				// y is passed as the bar's lower edge and height as stepHeight - 1. This keeps the
				// wireframe lines inside the bar's pixel rows.
				DrawLegendWireframe( series, barX, offsetY + position + stepHeight, gridWidth, gridHeight, scaleWidth, stepHeight - 1f, steps, 0, topDown );
				QAB.YB( savedClip );
			}

			// Order matters here. Bottom-up has already moved above the bar, so it only steps past
			// the separator. Top-down first moves past the bar, draws the separator, then moves
			// past the separator.
			if( 0f < separator )
			{
				if( !topDown )
				{
					position -= separator;
				}
				else
				{
					position += stepHeight;
				}

				bar = new Rectangle( (int)barX, (int)( offsetY + position ), (int)scaleWidth, (int)separator );
				// The separator takes a solid color from QWC by changing the step's fill in place.
				// This is harmless because the fill is replaced before the next bar is filled.
				fill.m_color = QWC( series, steps, 0 );
				fill.m_enumGradientFillType = GradientFill.Solid;
				fill.m_enumStyle = RectFillStyle.ColorOnly;
				clip = new RectangleF( bar.X, bar.Y, bar.Width, bar.Height );

				if( AID( legendBox, ref clip, true ) )
				{
					// Unlike the bar path, the separator restores the previous XCC afterwards.
					Rectangle savedClipRect = m_viewXY.XCC;
					m_viewXY.XCC = new Rectangle( (int)clip.X, (int)clip.Y, (int)clip.Width, (int)clip.Height );
					YKD( bar, fill, true );
					m_viewXY.XCC = savedClipRect;
				}

				if( topDown )
				{
					position += separator;
				}
			}
			else if( topDown )
			{
				position += stepHeight;
			}

			// The index -1 label sits at the start edge of the scale: the bottom for bottom-up
			// scales and the top for top-down ones. It is queued only when
			// m_bShowMinValueLegendLabel is set.
			string label = global::A.HK.ZB( series, palette, -1 );
			Rectangle labelRect = TV( label, valueFont );
			// All labels share this x: to the right of the scale, past spacing and the border.
			float labelX = barX + scaleWidth + spacing + border;
			float labelY = offsetY + top + scaleLength + border;
			if( topDown )
			{
				labelY = offsetY + top + border;
			}
			labelRect.Location = new Point( (int)labelX, (int)labelY );

			if( palette.m_bShowMinValueLegendLabel )
			{
				// The label is registered in placedLabels so that later EWC checks see it. The
				// text item takes a ref to the C field of that newly added entry.
				placedLabels.Add( new global::A.ZG( label, labelRect, false ) );
				textItems.Add( new Arction.RenderingDefinitions.BatchTextDrawItem( surfaces, null, label,
					new Arction.RenderingDefinitions.PointFloat( labelX, labelY ), valueFont, valueColor,
					Arction.RenderingDefinitions.Alignment.Left, Arction.RenderingDefinitions.Alignment.Center, 0d,
					ref placedLabels[placedLabels.Count - 1].C ) );
			}

			for( int stepIndex = 1; stepIndex < stepCount; stepIndex++ )
			{
				stepSpan = steps[stepIndex].m_dMaxValue - steps[stepIndex - 1].m_dMaxValue;
				double exactHeight = stepSpan * availableLength / valueRange;
				stepHeight = (int)exactHeight;
				exactHeight -= stepHeight;
				remainder += exactHeight;
				// When the carried fractions reach a whole pixel, this step gets one extra pixel.
				// Example: availableLength 102 over four equal steps of 25.5 gives heights 25, 26,
				// 25, 26, which adds up to 102.
				if( 1d <= remainder )
				{
					stepHeight++;
					remainder--;
				}

				if( !topDown )
				{
					position -= stepHeight;
				}

				// labelY briefly holds the top of the current bar before it is used for label
				// placement.
				labelY = offsetY + position;
				bar = new Rectangle( (int)barX, (int)labelY, (int)scaleWidth, (int)stepHeight );

				if( fill != null )
				{
					fill.Dispose();
				}
				fill = DBD( fillStyle, palette, steps, baseColor, stepIndex, false, topDown );
				clip = bar;

				if( AID( legendBox, ref clip, true ) )
				{
					Rectangle clipRect = new Rectangle( (int)clip.X, (int)clip.Y, (int)clip.Width, (int)clip.Height );
					m_viewXY.XCC = clipRect;
					FillLegendBar( fillStyle, bar, fill, clipRect );
					RectangleF savedClip = QAB.XB();
					QAB.YB( clip );
					DrawLegendWireframe( series, barX, labelY + stepHeight, gridWidth, gridHeight, scaleWidth, stepHeight - 1f, steps, stepIndex, topDown );
					QAB.YB( savedClip );
				}

				// After this, position points at where the separator below the next bar will go.
				if( !topDown )
				{
					position -= separator;
				}
				else
				{
					position += stepHeight;
				}

				labelY = offsetY + position;

				// No separator is drawn after the last step.
				if( 0f < separator && stepIndex < stepCount - 1 )
				{
					bar = new Rectangle( (int)barX, (int)labelY, (int)scaleWidth, (int)separator );
					fill.m_color = QWC( series, steps, stepIndex );
					fill.m_enumStyle = RectFillStyle.ColorOnly;
					fill.m_enumGradientFillType = GradientFill.Solid;
					clip = new RectangleF( bar.X, bar.Y, bar.Width, bar.Height );

					if( AID( legendBox, ref clip, true ) )
					{
						Rectangle savedClipRect = m_viewXY.XCC;
						m_viewXY.XCC = new Rectangle( (int)clip.X, (int)clip.Y, (int)clip.Width, (int)clip.Height );
						YKD( bar, fill, true );
						m_viewXY.XCC = savedClipRect;
					}
				}

				// This label belongs to step stepIndex - 1 and is placed at the boundary between
				// that step and the current bar. The separator/2 term moves it into the separator
				// gap.
				label = global::A.HK.ZB( series, palette, stepIndex - 1 );
				labelRect = TV( label, valueFont );
				if( !topDown )
				{
					labelY += separator + stepHeight + separator / 2f;
				}
				else
				{
					labelY += -stepHeight + separator / 2f;
				}
				labelRect.Location = new Point( (int)labelX, (int)labelY );

				// Intermediate labels are queued only when EWC returns false against every label
				// placed so far and the previous step has m_bShowLegendLabel set.
				if( stepIndex < stepCount - 1 && !EWC( placedLabels, labelRect ) )
				{
					if( steps[stepIndex - 1].m_bShowLegendLabel )
					{
						placedLabels.Add( new global::A.ZG( label, labelRect, false ) );
						Arction.RenderingDefinitions.BatchTextDrawItem textItem = new Arction.RenderingDefinitions.BatchTextDrawItem( surfaces, null, label,
							new Arction.RenderingDefinitions.PointFloat( labelX, labelY ), valueFont, valueColor,
							Arction.RenderingDefinitions.Alignment.Left, Arction.RenderingDefinitions.Alignment.Center, 0d,
							ref placedLabels[placedLabels.Count - 1].C );
						textItem.m_rectFTextMeasured = TV( label, valueFont );
						textItems.Add( textItem );
					}
				}
				else if( stepIndex == stepCount - 1 )
				{
					string lastLabel = global::A.HK.ZB( series, palette, stepCount - 1 );
					Rectangle lastLabelRect = TV( lastLabel, valueFont );
					float lastLabelY = offsetY + top + spacing;
					if( topDown )
					{
						lastLabelY += lastLabelRect.Height / 2f;
					}
					else
					{
						lastLabelY -= lastLabelRect.Height / 2f;
					}
					lastLabelRect.Location = new Point( (int)labelX, (int)lastLabelY );

					if( steps[stepIndex - 1].m_bShowLegendLabel && !EWC( placedLabels, labelRect ) )
					{
						// A one-entry list lets EWC test this single label against lastLabelRect
						// alone.
						List<global::A.ZG> currentLabel = new List<global::A.ZG>();
						currentLabel.Add( new global::A.ZG( label, labelRect, false ) );

						if( !EWC( currentLabel, lastLabelRect ) )
						{
							placedLabels.Add( new global::A.ZG( label, labelRect, false ) );
							Arction.RenderingDefinitions.BatchTextDrawItem textItem = new Arction.RenderingDefinitions.BatchTextDrawItem( surfaces, null, label,
								new Arction.RenderingDefinitions.PointFloat( labelX, labelY ), valueFont, valueColor,
								Arction.RenderingDefinitions.Alignment.Left, Arction.RenderingDefinitions.Alignment.Center, 0d,
								ref placedLabels[placedLabels.Count - 1].C );
							textItem.m_rectFTextMeasured = TV( label, valueFont );
							textItems.Add( textItem );
						}
					}
				}

				if( topDown )
				{
					position += separator;
				}
			}

			// bar now holds the last rectangle built in the loop. With two or more steps that is
			// the last step's bar. Its edge sets the frame's far side and the y of the maximum
			// label.
			if( !topDown )
			{
				scaleTop = bar.Y;
				labelY = scaleTop;
			}
			else
			{
				scaleTop += border;
				bottom = bar.Y + bar.Height;
				labelY = bottom;
			}

			// The maximum label skips the overlap test and is registered with an empty rectangle.
			if( steps[stepCount - 1].m_bShowLegendLabel )
			{
				label = global::A.HK.ZB( series, palette, stepCount - 1 );
				placedLabels.Add( new global::A.ZG( label, RectangleF.Empty, false ) );
				Arction.RenderingDefinitions.BatchTextDrawItem maxItem = new Arction.RenderingDefinitions.BatchTextDrawItem( surfaces, null, label,
					new Arction.RenderingDefinitions.PointFloat( labelX, labelY ), valueFont, valueColor,
					Arction.RenderingDefinitions.Alignment.Left, Arction.RenderingDefinitions.Alignment.Center, 0d,
					ref placedLabels[placedLabels.Count - 1].C );
				maxItem.m_rectFTextMeasured = TV( label, valueFont );
				textItems.Add( maxItem );
			}

			// Each frame edge is pushed out by half the border width so the stroke lies outside
			// the bars. The clip adds one pixel to take in the far edges.
			float frameTop = scaleTop - border / 2f;
			float frameLeft = barX - border / 2f;
			float frameRight = barX + scaleWidth + border / 2f;
			float frameBottom = bottom + border / 2f;
			clip = new RectangleF( frameLeft, frameTop, frameRight - frameLeft + 1f, frameBottom - frameTop + 1f );

			if( AID( legendBox, ref clip, true ) )
			{
				LineStyle frameStyle = new LineStyle(null);
				frameStyle.m_color = surfaces.m_scaleBorderColor;
				frameStyle.m_fWidth = border;
				frameStyle.m_enumPattern = LinePattern.Solid;
				frameStyle.m_enumAntiAliasing = LineAntialias.None;
				frameStyle.KBB = global::A.ZB.C;
				RectangleF savedClip = QAB.XB();
				QAB.YB( clip );

				// The points form pairs, one per edge, in the order top, right, bottom, left. The
				// horizontal pairs reach half a border width past the verticals so the corners are
				// covered.
				PointFloat[] framePoints = new PointFloat[]
				{
					new PointFloat( frameLeft - border / 2f, frameTop ),
					new PointFloat( frameRight + border / 2f, frameTop ),
					new PointFloat( frameRight, frameTop ),
					new PointFloat( frameRight, frameBottom ),
					new PointFloat( frameLeft - border / 2f, frameBottom ),
					new PointFloat( frameRight + border / 2f, frameBottom ),
					new PointFloat( frameLeft, frameBottom ),
					new PointFloat( frameLeft, frameTop )
				};
				QAB.HB( QAB.SB( framePoints, true, frameStyle, false ), true );
				QAB.YB( savedClip );
				frameStyle.Dispose();
			}

			// Disposes the fill left from the last step.
			if( fill != null )
			{
				fill.Dispose();
			}
		}

		/// <summary>Draws the wireframe of a series over one palette step bar.</summary>
		private void DrawLegendWireframe( object series, float x, float y, float gridWidth, float gridHeight, float width, float height,
			List<PaletteStep> steps, int stepIndex, bool topDown )
		{
			// Stays null when the series type is not listed or its wireframe is off; in that case
			// nothing is drawn.
			List<global::A.QC> lines = null;

			if( series is SurfaceGridSeries3D )
			{
				SurfaceGridSeries3D gridSeries = series as SurfaceGridSeries3D;
				if( gridSeries.m_wireframeType != SurfaceWireframeType3D.None )
				{
					// The gradient flag is true only for gradient palettes; it lets the builders
					// blend between neighboring step colors.
					lines = CreateWireframeLines( x, y, width, height, (LineStyle)gridSeries.m_lineStyleWireframe, gridSeries.m_wireframeType,
						steps, stepIndex, gridWidth, gridHeight, gridSeries.m_palette.m_type == PaletteType.Gradient, topDown );
				}
			}
			else if( series is SurfaceMeshSeries3D )
			{
				SurfaceMeshSeries3D meshSeries = series as SurfaceMeshSeries3D;
				if( meshSeries.m_wireframeType != SurfaceWireframeType3D.None )
				{
					lines = CreateWireframeLines( x, y, width, height, (LineStyle)meshSeries.m_lineStyleWireframe, meshSeries.m_wireframeType,
						steps, stepIndex, gridWidth, gridHeight, meshSeries.m_palette.m_type == PaletteType.Gradient, topDown );
				}
			}
			else if( series is WaterfallSeries3D )
			{
				WaterfallSeries3D waterfallSeries = series as WaterfallSeries3D;
				if( waterfallSeries.m_wireframeStyle != WaterfallWireframeType.None )
				{
					lines = CreateWireframeLines( x, y, width, height, gridWidth, gridHeight, (LineStyle)waterfallSeries.m_lineStyleWireframe,
						waterfallSeries.m_wireframeStyle, steps, stepIndex, gridWidth, gridHeight,
						waterfallSeries.m_palette.m_type == PaletteType.Gradient, topDown );
				}
			}
			else if( series is IntensitySeriesBase )
			{
				IntensitySeriesBase intensitySeries = series as IntensitySeriesBase;
				if( intensitySeries.m_wireframeType != SurfaceWireframeType.None )
				{
					// The intensity wireframe type goes through ExtensionsClass.EC to match the
					// SurfaceWireframeType3D parameter.
					lines = CreateWireframeLines( x, y, width, height, intensitySeries.m_lineStyleWireframe,
						ExtensionsClass.EC( intensitySeries.m_wireframeType ), steps, stepIndex, gridWidth, gridHeight,
						intensitySeries.m_palette.m_type == PaletteType.Gradient, topDown );
				}
			}

			if( lines != null )
			{
				// Each line is handed to QAB.HB while the bar clip set by the caller is still
				// active.
				foreach( global::A.QC line in lines )
				{
					QAB.HB( line, true );
				}
			}
		}

		/// <summary>Draws the visibility checkbox of a series in a legend box.</summary>
		private void DrawLegendCheckbox( object series, int x, int y, int height, LegendBoxBase legendBox )
		{
			// No checkbox is drawn or recorded when m_bShowCheckboxes is off. A series that is
			// neither SeriesBase3D nor SeriesBaseXY is drawn unchecked, and no rectangle is stored
			// for it.
			if( legendBox.m_bShowCheckboxes )
			{
				bool isChecked = false;

				if( series is SeriesBase3D )
				{
					// Stores an MTB-by-MTB rectangle at (x, y) on the series' GIB.A.
					isChecked = ( series as SeriesBase3D ).m_bVisible;
					( series as SeriesBase3D ).GIB.A = new Rectangle( x, y, legendBox.MTB, legendBox.MTB );
				}
				else if( series is SeriesBaseXY )
				{
					isChecked = ( series as SeriesBaseXY ).m_bVisible;
					( series as SeriesBaseXY ).GIB.A = new Rectangle( x, y, legendBox.MTB, legendBox.MTB );
				}

				RectangleF clip = new RectangleF( x, y, legendBox.MTB, legendBox.MTB );
				if( AID( legendBox, ref clip, true ) )
				{
					RectangleF savedClip = QAB.XB();
					QAB.YB( clip );
					QAB.HC( x, y, legendBox.MTB, legendBox.LTB, isChecked, legendBox.m_colorCheckBox, legendBox.m_colorCheckMark );
					QAB.YB( savedClip );
				}
			}
		}

		/// <summary>
		/// Builds the wireframe from a fresh copy of the series' wireframe color, pattern and
		/// width, so later color changes do not touch the series' own style. Anti-aliasing is not
		/// copied into this copy. The copy is disposed once the lines are built.
		/// </summary>
		private List<global::A.QC> CreateWireframeLines( float x, float y, float width, float height, LineStyle wireframeStyle,
			SurfaceWireframeType3D wireframeType, List<PaletteStep> steps, int stepIndex, float gridWidth, float gridHeight,
			bool gradient, bool topDown )
		{
			LineStyle style = new LineStyle(null);
			style.m_color = wireframeStyle.m_color;
			style.m_enumPattern = wireframeStyle.m_enumPattern;
			style.KBB = global::A.ZB.C;
			style.m_fWidth = wireframeStyle.m_fWidth;

			// WireframePalettedByY uses the step's own color, but only when stepIndex is inside
			// the list.
			if( wireframeType == SurfaceWireframeType3D.WireframePalettedByY && stepIndex < steps.Count )
			{
				style.m_color = steps[stepIndex].m_color;
			}

			List<global::A.QC> lines = null;

			switch( wireframeType )
			{
				case SurfaceWireframeType3D.Dots:
					// Dot variants start at y - height, the top of the bar, and use a width
					// shortened by half a grid cell. Plain Dots always passes gradient as false.
					lines = TLD( false, x, y - height, gridWidth, gridHeight, width - gridWidth / 2f, height, wireframeType, style.m_color, steps, stepIndex, false, topDown );
					break;
				case SurfaceWireframeType3D.DotsPalettedByY:
				case SurfaceWireframeType3D.DotsPalettedByValue:
					lines = TLD( false, x, y - height, gridWidth, gridHeight, width - gridWidth / 2f, height, wireframeType, style.m_color, steps, stepIndex, gradient, topDown );
					break;
				case SurfaceWireframeType3D.DotsSourcePointColored:
					lines = SLD( false, x, y - height, width - gridWidth / 2f, height, gridWidth, gridHeight );
					break;
				case SurfaceWireframeType3D.Wireframe:
				case SurfaceWireframeType3D.WireframePalettedByY:
				case SurfaceWireframeType3D.WireframePalettedByValue:
					lines = CreatePalettedWireframeLines( x, y, width, height, gridWidth, gridHeight, wireframeType, steps, stepIndex, style, gradient, topDown );
					break;
				case SurfaceWireframeType3D.WireframeSourcePointColored:
					lines = CreateSourceColoredWireframeLines( x, y, width, height, gridWidth, gridHeight, wireframeType, style );
					break;
				case SurfaceWireframeType3D.None:
					break;
			}

			style.Dispose();
			return lines;
		}

		/// <summary>
		/// Waterfall variant: it maps WaterfallWireframeType values onto the matching 3D wireframe
		/// types. Any other value returns null.
		/// </summary>
		private List<global::A.QC> CreateWireframeLines( float x, float y, float width, float height, float gridWidth, float gridHeight,
			LineStyle wireframeStyle, WaterfallWireframeType wireframeType, List<PaletteStep> steps, int stepIndex,
			float dotWidth, float dotHeight, bool gradient, bool topDown )
		{
			LineStyle style = new LineStyle(null);
			style.m_color = wireframeStyle.m_color;
			style.m_enumPattern = wireframeStyle.m_enumPattern;
			style.KBB = global::A.ZB.C;
			style.m_fWidth = wireframeStyle.m_fWidth;

			if( wireframeType == WaterfallWireframeType.WireframePalettedByY )
			{
				style.m_color = steps[stepIndex].m_color;
			}

			List<global::A.QC> lines = null;

			switch( wireframeType )
			{
				case WaterfallWireframeType.Wireframe:
					lines = CreatePalettedWireframeLines( x, y, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.Wireframe, steps, stepIndex, style, gradient, topDown );
					break;
				case WaterfallWireframeType.WireframePalettedByY:
					lines = CreatePalettedWireframeLines( x, y, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframePalettedByY, steps, stepIndex, style, gradient, topDown );
					break;
				case WaterfallWireframeType.WireframeSourcePointColored:
					lines = CreateSourceColoredWireframeLines( x, y, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframeSourcePointColored, style );
					break;
			}

			style.Dispose();
			return lines;
		}

		private List<global::A.QC> CreateSourceColoredWireframeLines( float x, float y, float width, float height, float gridWidth, float gridHeight,
			SurfaceWireframeType3D wireframeType, LineStyle wireframeStyle )
		{
			List<global::A.QC> lines = new List<global::A.QC>();
			PointFloat[] points = new PointFloat[2];
			// Moving y up one pixel puts the first horizontal line on the bar's last pixel row,
			// because the caller passes the bar's lower edge.
			y--;
			int colorCount = LR.Length;
			// The width is split into LR.Length - 1 equal segments, and each line blends the
			// colors at its segment's two ends. Example: width 100 with 5 entries gives segments
			// of 25. A line at x + 30 falls in segment 1 at 20 percent from LR[1] toward LR[2].
			float segmentWidth = width / ( colorCount - 1 );
			float segmentStart = x;
			int segment = 0;

			for( float lineX = x; lineX < x + width; lineX += gridWidth )
			{
				// The segment moves forward by at most one per grid step.
				if( segmentStart + segmentWidth < lineX )
				{
					segmentStart += segmentWidth;
					segment++;
				}

				double percent = ( lineX - segmentStart ) / segmentWidth * 100f;
				Color startColor = LR[segment];
				Color endColor = LR[segment + 1];
				points[0] = new PointFloat( lineX, y );
				points[1] = new PointFloat( lineX, y - height );

				LineStyle lineStyle = new LineStyle(null);
				lineStyle.m_color = ExtensionsClass.CalculateGradient( startColor, endColor, percent );
				lineStyle.m_enumAntiAliasing = wireframeStyle.m_enumAntiAliasing;
				lineStyle.KBB = wireframeStyle.KBB;
				lineStyle.m_enumPattern = wireframeStyle.m_enumPattern;
				lineStyle.m_fWidth = wireframeStyle.m_fWidth;
				lineStyle.m_iPatternScale = wireframeStyle.m_iPatternScale;
				lines.Add( QAB.SB( points, true, lineStyle, false ) );
				lineStyle.Dispose();
			}

			// Horizontal lines run upward from the bottom row, one every gridHeight. Each line is
			// cut into pieces one grid cell wide so that each piece gets its own color.
			for( float lineY = y; y - height < lineY; lineY -= gridHeight )
			{
				segmentStart = x;
				segment = 0;

				for( float lineX = x; lineX < x + width; lineX += gridWidth )
				{
					// The last piece is moved back so that it ends exactly at x + width.
					if( x + width < lineX + gridWidth )
					{
						lineX = x + width - gridWidth;
					}

					if( segmentStart + segmentWidth < lineX )
					{
						segmentStart += segmentWidth;
						segment++;
					}

					double percent = ( lineX - segmentStart ) / segmentWidth * 100f;
					Color startColor = LR[segment];
					Color endColor = LR[segment + 1];
					points[0] = new PointFloat( lineX, lineY );
					points[1] = new PointFloat( lineX + gridWidth, lineY );

					LineStyle lineStyle = new LineStyle(null);
					lineStyle.m_color = ExtensionsClass.CalculateGradient( startColor, endColor, percent );
					lineStyle.m_enumAntiAliasing = wireframeStyle.m_enumAntiAliasing;
					lineStyle.KBB = wireframeStyle.KBB;
					lineStyle.m_enumPattern = wireframeStyle.m_enumPattern;
					lineStyle.m_fWidth = wireframeStyle.m_fWidth;
					lineStyle.m_iPatternScale = wireframeStyle.m_iPatternScale;
					lines.Add( QAB.SB( points, true, lineStyle, false ) );
					lineStyle.Dispose();
				}
			}

			return lines;
		}

		private List<global::A.QC> CreatePalettedWireframeLines( float x, float y, float width, float height, float gridWidth, float gridHeight,
			SurfaceWireframeType3D wireframeType, List<PaletteStep> steps, int stepIndex, LineStyle wireframeStyle, bool gradient, bool topDown )
		{
			List<global::A.QC> lines = new List<global::A.QC>();
			// The blend runs from the previous step's color to this step's color; step 0 uses its
			// own color at both ends. Plain Wireframe turns the blend off and uses the style's
			// color.
			Color endColor = steps[stepIndex].m_color;
			Color startColor = 1 <= stepIndex ? steps[stepIndex - 1].m_color : endColor;
			double lineIndex = 0d;
			// The blend is spread over about lineCount lines. Example: height 20 and gridHeight 5
			// give 4 lines at 0, 25, 50 and 75 percent.
			double lineCount = height / gridHeight;

			if( wireframeType == SurfaceWireframeType3D.Wireframe )
			{
				gradient = false;
				endColor = wireframeStyle.m_color;
			}
			else if( wireframeType == SurfaceWireframeType3D.WireframePalettedByY || wireframeType == SurfaceWireframeType3D.WireframePalettedByValue )
			{
				// This writes the step color into the style passed in. That style is the temporary
				// copy made by CreateWireframeLines.
				wireframeStyle.m_color = endColor;
				if( topDown )
				{
					// For top-down scales the blend ends are swapped so the colors follow the
					// scale's direction.
					Color swap = Color.FromArgb( endColor.ToArgb() );
					endColor = startColor;
					startColor = swap;
				}
			}

			PointFloat[] points = new PointFloat[2];
			y--;
			float originalGridHeight = gridHeight;

			for( float lineX = x; lineX < x + width; lineX += gridWidth )
			{
				if( gradient )
				{
					lineIndex = 0d;
					// A grid cell taller than the bar is shrunk to the bar's height. The original
					// height is restored for the horizontal lines below.
					if( height < gridHeight )
					{
						gridHeight = height;
					}

					bool more = true;
					for( float lineY = y; y - height < lineY && more; lineY -= gridHeight )
					{
						// The last piece is moved so that it ends exactly at the bar's top, and
						// the loop stops there.
						if( lineY - gridHeight < y - height )
						{
							lineY = y - height + gridHeight;
							more = false;
						}

						double percent = 100d * lineIndex / lineCount;
						points[0] = new PointFloat( lineX, lineY );
						points[1] = new PointFloat( lineX, lineY - gridHeight );

						LineStyle lineStyle = new LineStyle(null);
						lineStyle.m_color = ExtensionsClass.CalculateGradient( startColor, endColor, percent );
						lineStyle.m_enumAntiAliasing = wireframeStyle.m_enumAntiAliasing;
						lineStyle.KBB = wireframeStyle.KBB;
						lineStyle.m_enumPattern = wireframeStyle.m_enumPattern;
						lineStyle.m_fWidth = wireframeStyle.m_fWidth;
						lineStyle.m_iPatternScale = wireframeStyle.m_iPatternScale;
						lines.Add( QAB.SB( points, true, lineStyle, false ) );
						lineIndex++;
						lineStyle.Dispose();
					}
				}
				else
				{
					// Without a blend, each column is a single line from the bottom row to the
					// top, drawn in the style's color.
					points[0] = new PointFloat( lineX, y );
					points[1] = new PointFloat( lineX, y - height );
					lines.Add( QAB.SB( points, true, wireframeStyle, false ) );
				}
			}

			lineIndex = 0d;
			gridHeight = originalGridHeight;

			// Horizontal lines run upward from the bottom row, one every gridHeight. With a blend,
			// each line's color steps by lineIndex.
			for( float lineY = y; y - height < lineY; lineY -= gridHeight )
			{
				LineStyle lineStyle = new LineStyle(null);
				lineStyle.m_enumAntiAliasing = wireframeStyle.m_enumAntiAliasing;
				lineStyle.KBB = wireframeStyle.KBB;
				lineStyle.m_enumPattern = wireframeStyle.m_enumPattern;
				lineStyle.m_fWidth = wireframeStyle.m_fWidth;
				lineStyle.m_iPatternScale = wireframeStyle.m_iPatternScale;
				points[0] = new PointFloat( x, lineY );
				points[1] = new PointFloat( x + width, lineY );

				if( gradient )
				{
					double percent = 100d * lineIndex / lineCount;
					lineStyle.m_color = ExtensionsClass.CalculateGradient( startColor, endColor, percent );
					lines.Add( QAB.SB( points, true, lineStyle, false ) );
					lineIndex++;
				}
				else
				{
					lineStyle.m_color = wireframeStyle.m_color;
					lines.Add( QAB.SB( points, true, lineStyle, false ) );
				}

				lineStyle.Dispose();
			}

			return lines;
		}

		private void FillLegendBar( SurfaceFillStyle fillStyle, Rectangle bar, Fill fill, Rectangle clipRect )
		{
			// FromSurfacePoints splits the bar into LR.Length - 1 equal columns, each blending
			// LR[i] into LR[i + 1]. This changes the colors on the caller's fill. Any other style
			// fills the whole bar with the fill as given.
			if( fillStyle == SurfaceFillStyle.FromSurfacePoints )
			{
				float segmentWidth = (float)bar.Width / ( LR.Length - 1 );
				float segmentX = bar.X;
				for( int i = 0; i < LR.Length - 1; i++ )
				{
					RectangleF segment = new RectangleF( segmentX, bar.Y, segmentWidth, bar.Height );
					fill.m_color = LR[i];
					fill.m_colorGradient = LR[i + 1];
					YKD( segment, fill, true );
					segmentX += segmentWidth;
				}
				return;
			}

			YKD( bar, fill, true );
		}
	}
}
