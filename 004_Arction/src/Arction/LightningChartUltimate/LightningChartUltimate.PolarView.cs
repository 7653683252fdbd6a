/*
 * Draws the polar view's axes, series, sectors and event markers for the chart control through the
 * render device m_rd. The DrawVisible methods walk m_viewPolar.m_listAxesPolar in list order. For
 * series, sectors and markers they pick out only the items assigned to the current axis, so output
 * is grouped by axis. A running angle value seeded from IP is handed to each axis through
 * SetDrawAngle or AssignAngle. It is then reduced by that axis's m_assignAfterAngleDeg, so each
 * axis sees the offsets of the axes before it. Titles become Scenes that are moved to their final
 * place by TransformPolarSceneIntoXYScene and framed by DrawTitleFrame. Those scenes are also
 * collected in the view lists m_listAxisTitleScenes and m_listSeriesAWorldTitles. Any item whose
 * owner or chart link is null is re-attached with SetSubNodeOwners before use.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Views.ViewBar;
using Arction.LightningChartUltimate.Views.ViewPie;
using Arction.LightningChartUltimate.Views.ViewPolar;
using Arction.LightningChartUltimate.Views.View3D;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Util;
using Arction.LightningChartUltimate.CursorTools;
using Arction.LightningChartUltimate.Licensing;
using Arction.LightningChartUltimate.Resources;
using Arction.LightningChartUltimate.Resources.Toolstrip.ChartMan;
using Arction.LightningChartUltimate.EventMarkers;
using Arction.LightningChartUltimate.EventMarkers3D;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.SeriesPie;
using Arction.LightningChartUltimate.SeriesPolar;
using Microsoft.Win32;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Chart control.
	/// </summary>
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
    {
		/// <summary>
		/// Draw visible polar axes.
		/// </summary>
		private void DrawVisiblePolarAxes()
		{
			// With no axes there is nothing to draw, and returning here also keeps the division
			// that sets dDefaultAngleDiff from dividing by zero.
			if (m_viewPolar.m_listAxesPolar.Count < 1)
				return;

			int iAvailWidth = m_viewPolar.GetAvailWidth();
			int iAvailHeight = m_viewPolar.GetAvailHeight();
			// The center of the available view area is passed to every axis title drawn below.
			PointFloat pointCenter = ViewPolar.GetCenterPoint(iAvailWidth, iAvailHeight);

			// Running value that starts at IP and drops by m_assignAfterAngleDeg after each
			// visible axis; it is passed to the title drawing and to SetDrawAngle.
			double dCurrentRadius = IP;
			// Accumulated angular position for the axes: fixed axes advance it by
			// dDefaultAngleDiff after drawing, and zoomable or scalable axes may change it through
			// SetDrawAngle by ref.
			double dbl_AngleOffsetWithin180deg = 0.0;
			double dbl_AngleOffsetWithin360deg = dbl_AngleOffsetWithin180deg;

			int iPolarAxes = m_viewPolar.m_listAxesPolar.Count;
			// The full circle is split evenly over all axes, invisible ones included; with 4 axes
			// the step is PI/2, so consecutive fixed axes sit 90 degrees apart before their own
			// offsets are added.
			double dDefaultAngleDiff = (2.0 * Math.PI) / iPolarAxes;

            // Cleared on every pass so the list holds only title scenes built in this call.
            m_viewPolar.m_listAxisTitleScenes.Clear();

			foreach (AxisPolar polarAxis in m_viewPolar.m_listAxesPolar)
			{
				// Invisible axes are skipped completely: they neither reduce dCurrentRadius nor
				// advance the fixed-angle position, though they still count in dDefaultAngleDiff.
				if (polarAxis.m_bVisible)
				{
					if (polarAxis.m_owner == null || polarAxis.m_chart == null)
						polarAxis.SetSubNodeOwners(m_viewPolar);

					// A reversed axis mirrors its own angle offset by negating it.
					if (polarAxis.m_bReversed)
					{
						dbl_AngleOffsetWithin360deg = -(polarAxis.m_dAngleOffset);
					}
					else
					{
						dbl_AngleOffsetWithin360deg = (polarAxis.m_dAngleOffset);
					}

					// Per-axis list that the title and units drawing append to by ref; it is
					// rendered after the axis body so titles sit on top.
					List<Scene> vecAllWorldAxesRendered = new List<Scene>();

					// Computed before SetDrawAngle may update the accumulated offset, so titles
					// use this axis's starting position; e.g. offset 0.5 rad on a reversed axis at
					// accumulated PI/2 gives PI/2 - 0.5.
					double dblTotalAngle = dbl_AngleOffsetWithin360deg + dbl_AngleOffsetWithin180deg;

					if (polarAxis.m_title != null)
					{
						if (polarAxis.m_title.m_bVisible)
						{
							// Text is measured only while no size is cached; a non-empty box is
							// reused as is on later passes.
							if(polarAxis.m_title.m_rectBoundingBox == System.Drawing.Rectangle.Empty)
								polarAxis.m_title.m_rectBoundingBox = m_rd.GetTextExtent(polarAxis.m_title.m_strTitleText, polarAxis.m_title.m_font);

							// Returns the rotated title scene and fills vecAllWorldAxesRendered,
							// which is then copied into the view's title scene list.
							var scene_rotated = _DrawSinglePolarAxisTitle(polarAxis, polarAxis.m_title,
								pointCenter, dCurrentRadius, dblTotalAngle, ref vecAllWorldAxesRendered);
							m_viewPolar.m_listAxisTitleScenes.AddRange(vecAllWorldAxesRendered);

							// Transform rotated scene into final position.
							PointFloat pointTitle = TransformPolarSceneIntoXYScene(scene_rotated, new TransformScene2XY(m_rd.GetTextExtent));
							// The cached box is centered on the transformed point; a point at
							// (200, 100) with a 60x20 box gives a frame at (170, 90).
							RectangleF rectAdjusted = new RectangleF(pointTitle.X - polarAxis.m_title.m_rectBoundingBox.Width / 2F, pointTitle.Y - polarAxis.m_title.m_rectBoundingBox.Height / 2F, polarAxis.m_title.m_rectBoundingBox.Width, polarAxis.m_title.m_rectBoundingBox.Height);
							// The stored draw rectangle truncates each float coordinate toward
							// zero.
							polarAxis.m_title.m_rectDraw = new System.Drawing.Rectangle((int)rectAdjusted.Left, (int)rectAdjusted.Top, (int)rectAdjusted.Width, (int)rectAdjusted.Height);

							// The frame angle is in degrees: the title's own angle, negated on
							// reversed axes, plus the total axis angle converted from radians; 10
							// degrees reversed at PI/2 gives -10 + 90 = 80.
							double drawAngle = polarAxis.m_title.m_dAngle;//Title

							if(polarAxis.m_bReversed)
							{
								drawAngle = -polarAxis.m_title.m_dAngle;//Title
							}

							drawAngle += MathRoutines.RadiansAsDegrees(dblTotalAngle);

							DrawTitleFrame(rectAdjusted, new PointFloat(0.5F, 0.5F), polarAxis.m_title.m_fill, false, System.Drawing.RectangleF.Empty, drawAngle,
								polarAxis.m_title.m_border.m_style, polarAxis.m_title.m_border.m_fWidth, polarAxis.m_title.m_border.m_color1, polarAxis.m_title.m_border.m_color2, false);

							// The final angle is kept on the title after its frame has been drawn.
							polarAxis.m_title.m_dDrawAngle = drawAngle;
						}
					}

					if (polarAxis.m_units != null)
					{
						if (polarAxis.m_units.m_bVisible)
						{
							if(polarAxis.m_units.m_rectBoundingBox == System.Drawing.Rectangle.Empty)
								polarAxis.m_units.m_rectBoundingBox = m_rd.GetTextExtent(polarAxis.m_units.m_strTitleText, polarAxis.m_units.m_font);

							// Units follow the same steps as the title: cached size, rotated
							// scene, transformed center, frame.
							var scene_rotated = _DrawSinglePolarAxisTitle(polarAxis, polarAxis.m_units,
								pointCenter, dCurrentRadius, dblTotalAngle, ref vecAllWorldAxesRendered);
							m_viewPolar.m_listAxisTitleScenes.AddRange(vecAllWorldAxesRendered);

							// Transform rotated scene into final position.
							PointFloat pointUnits = TransformPolarSceneIntoXYScene(scene_rotated, new TransformScene2XY(m_rd.GetTextExtent));
							RectangleF rectAdjusted = new RectangleF(pointUnits.X - polarAxis.m_units.m_rectBoundingBox.Width / 2F, pointUnits.Y - polarAxis.m_units.m_rectBoundingBox.Height / 2F, polarAxis.m_units.m_rectBoundingBox.Width, polarAxis.m_units.m_rectBoundingBox.Height);
							polarAxis.m_units.m_rectDraw = new System.Drawing.Rectangle((int)rectAdjusted.Left, (int)rectAdjusted.Top, (int)rectAdjusted.Width, (int)rectAdjusted.Height);

							//rotate angle title
							double drawAngle = polarAxis.m_units.m_dAngle + MathRoutines.RadiansAsDegrees(dblTotalAngle);

							// The units frame angle is the units' own angle plus the total axis
							// angle in degrees; unlike the title it is not negated on reversed
							// axes.
							DrawTitleFrame(rectAdjusted, new PointFloat(0.5F, 0.5F), polarAxis.m_units.m_fill, false, System.Drawing.RectangleF.Empty, drawAngle,
								polarAxis.m_units.m_border.m_style, polarAxis.m_units.m_border.m_fWidth, polarAxis.m_units.m_border.m_color1, polarAxis.m_units.m_border.m_color2, false);

							polarAxis.m_units.m_dDrawAngle = drawAngle;
						}
					}

					// Axes with zooming or mouse scaling compute their own draw angle through
					// SetDrawAngle, which may move the shared offset by ref; the other axes
					// advance the offset by a fixed step once they have been drawn.
					bool bAddFixedAngle = false;
					if (polarAxis.m_bZoomingEnabled || polarAxis.m_bAllowMouseScaling)
					{
						polarAxis.SetDrawAngle(dCurrentRadius, iPolarAxes, ref dbl_AngleOffsetWithin180deg);
					}
					else
					{ // This axis currently has a fixed angle, add to final angle on the end of things.
						bAddFixedAngle = true;
					}

					// Update angle according to AssignAfterAngle
					dCurrentRadius -= polarAxis.m_assignAfterAngleDeg;

					// Antialiasing is set per axis before any of its primitives are rendered.
					m_rd.SetAntialiasing(polarAxis.m_bAntialiasing);

					// The optional axis line primitives are rendered in the order tube, fill,
					// border, so each later one is drawn over the earlier ones.
					if (polarAxis.m_bAmplitudeAxisLineVisible)
					{
						if (polarAxis.m_shaderEffectPolAxisTube != null)
							m_rd.RenderPrimitive(polarAxis.m_shaderEffectPolAxisTube);

						if (polarAxis.m_shaderEffectPolAxisLineFill != null)
							m_rd.RenderPrimitive(polarAxis.m_shaderEffectPolAxisLineFill);

						if (polarAxis.m_shaderEffectPolAxisLineBorder != null)
							m_rd.RenderPrimitive(polarAxis.m_shaderEffectPolAxisLineBorder);

						PointFloat testPoint = new PointFloat(0.5F, 0.5F);
						// The rotated body rectangle comes from m_rectAxisLine with each
						// coordinate truncated to int.
						PointInt testInt = new PointInt((int)polarAxis.m_rectAxisLine.X, (int)polarAxis.m_rectAxisLine.Y);
						SizeInt testSize = new SizeInt((int)polarAxis.m_rectAxisLine.Width, (int)polarAxis.m_rectAxisLine.Height);

						System.Drawing.Color gradientColorTemp;
						// The body is lightened by a 50 blend toward white when it is the active
						// interaction object, or when it is hovered while nothing is active and
						// scrolling is allowed; otherwise it is darkened toward black.
						if (polarAxis.m_bMouseInteraction &&
							(polarAxis.m_activeObjectForMouseInteractions == AxisPolarBase.Interactions.axis_mainAxisBody ||
							(polarAxis.m_mouseOverState == AxisPolarBase.MouseOverObject.axis_mainAxisBody && polarAxis.m_activeObjectForMouseInteractions == AxisPolarBase.Interactions.None && polarAxis.m_bAllowMouseScrolling)))
							gradientColorTemp = ChartTools.CalcGradient(polarAxis.m_axisColor, System.Drawing.Color.White, 50);
						else
							gradientColorTemp = ChartTools.CalcGradient(polarAxis.m_axisColor, System.Drawing.Color.Black, 50);

						// The body angle m_dAngleAxisDraw is converted from radians to degrees
						// here, whereas the nibs below pass m_dAngleScaleNib unconverted.
						m_rd.DrawRotatedRectangle(testPoint, testInt, testSize, gradientColorTemp,
							gradientColorTemp, Direction.None,
							MathRoutines.RadiansAsDegrees(polarAxis.m_dAngleAxisDraw), BorderType.Outer, 0.0F, polarAxis.m_axisColor, polarAxis.m_axisColor);

						// Scale nibs are drawn only when mouse scaling is allowed and the
						// amplitude axis line is visible, since this block sits inside that check.
						if (polarAxis.m_bAllowMouseScaling)
						{
							testPoint = new PointFloat(0.5F, 0.5F);
							testInt = new PointInt((int)polarAxis.m_rectScaleNibMin.Left, (int)polarAxis.m_rectScaleNibMin.Top);
							testSize = new SizeInt((int)polarAxis.m_rectScaleNibMin.Size.Width, (int)polarAxis.m_rectScaleNibMin.Size.Height);

							// The lower nib lightens when it is the active object, or when it is
							// hovered with no active interaction; unlike the body, no scrolling
							// condition applies.
							if (polarAxis.m_bMouseInteraction &&
								(polarAxis.m_activeObjectForMouseInteractions == AxisPolarBase.Interactions.axis_lowerNib ||
								(polarAxis.m_mouseOverState == AxisPolarBase.MouseOverObject.axis_lowerNib && polarAxis.m_activeObjectForMouseInteractions == AxisPolarBase.Interactions.None)))
								gradientColorTemp = ChartTools.CalcGradient(polarAxis.m_scaleNib.m_color, System.Drawing.Color.White, 50);
							else
								gradientColorTemp = ChartTools.CalcGradient(polarAxis.m_scaleNib.m_color, System.Drawing.Color.Black, 50);

							m_rd.DrawRotatedRectangle(testPoint, testInt,
								testSize, gradientColorTemp,
								gradientColorTemp, Direction.None,
								polarAxis.m_dAngleScaleNib, BorderType.Outer, 1.0F, polarAxis.m_scaleNib.m_color, polarAxis.m_scaleNib.m_color);

							testPoint = new PointFloat(0.5F, 0.5F);
							testInt = new PointInt((int)polarAxis.m_rectScaleNibMax.Left, (int)polarAxis.m_rectScaleNibMax.Top);
							testSize = new SizeInt((int)polarAxis.m_rectScaleNibMax.Size.Width, (int)polarAxis.m_rectScaleNibMax.Size.Height);

							// The higher nib uses the same highlight rule as the lower nib, tested
							// against its own interaction and hover states.
							if (polarAxis.m_bMouseInteraction &&
								(polarAxis.m_activeObjectForMouseInteractions == AxisPolarBase.Interactions.axis_higherNib ||
								(polarAxis.m_mouseOverState == AxisPolarBase.MouseOverObject.axis_higherNib && polarAxis.m_activeObjectForMouseInteractions == AxisPolarBase.Interactions.None)))
								gradientColorTemp = ChartTools.CalcGradient(polarAxis.m_scaleNib.m_color, System.Drawing.Color.White, 50);
							else
								gradientColorTemp = ChartTools.CalcGradient(polarAxis.m_scaleNib.m_color, System.Drawing.Color.Black, 50);

							m_rd.DrawRotatedRectangle(testPoint, testInt,
								testSize, gradientColorTemp,
								gradientColorTemp, Direction.None,
								polarAxis.m_dAngleScaleNib, BorderType.Outer, 1.0F, polarAxis.m_scaleNib.m_color, polarAxis.m_scaleNib.m_color);
						}
					}


					// Axis scenes are rendered first and the title scenes after them, so titles
					// overlay the axis.
					if (polarAxis.m_listAxisScenes != null && 0 < polarAxis.m_listAxisScenes.Count)
						m_rd.RenderScenes(polarAxis.m_listAxisScenes);

					if (0 < vecAllWorldAxesRendered.Count)
						m_rd.RenderScenes(vecAllWorldAxesRendered);

					// Fixed axes advance the shared position only after drawing, so the first
					// fixed axis uses offset 0 and the next uses dDefaultAngleDiff.
					if (bAddFixedAngle)
					{
						dbl_AngleOffsetWithin180deg += dDefaultAngleDiff;
					}
				}//end visible
			}//end foreach loop
		}

		/// <summary>
		/// Draw visible polar series.
		/// </summary>
		private void DrawVisiblePolarSeries()
		{
			// Reset to IP on every call, then updated by each series' AssignAngle and reduced
			// after each axis by its m_assignAfterAngleDeg.
			double dCurrentRadius = IP;

			List<SeriesBasePolar> listAllPolarSeries = m_viewPolar.GetAllPolarSeries();
			SeriesBasePolar seriesMouseOver = null;
			// seriesMouseOver is set only when the crosshair item is a polar series; a hovered
			// title or sector leaves it null.
			if (m_viewPolar.m_mouseInteractionInfoCrosshair.Item is SeriesBasePolar)
				seriesMouseOver = (SeriesBasePolar)m_viewPolar.m_mouseInteractionInfoCrosshair.Item;

			// Loop polar axes
			for (int axisIndex = 0; axisIndex < m_viewPolar.m_listAxesPolar.Count; axisIndex++)
			{
				// The outer axis loop and inner series loop draw series grouped by axis in axis
				// order, testing every series once per axis.
				AxisPolar polarAxis = m_viewPolar.m_listAxesPolar[axisIndex];

				// Loop all polar series
				for (int iSeries = 0; iSeries < listAllPolarSeries.Count; iSeries++)
				{
					SeriesBasePolar series = listAllPolarSeries[iSeries];

					// A series is drawn only in the pass of the axis it is assigned to.
					if (!series.m_bVisible || series.m_assignedAxis != polarAxis)
						continue;

					if (series.m_owner == null || series.m_chart == null)
						series.SetSubNodeOwners(m_viewPolar);

					// Possible offset from previous polarAxis
					dCurrentRadius = series.m_assignedAxis.AssignAngle(dCurrentRadius);

					#region Mouse over effect
					bool bHighlightRefresh = false;
					System.Drawing.Color mouseOverColor = System.Drawing.Color.Violet;
					// A series counts as highlighted when it is the crosshair item with a
					// highlight mode set, or when its m_bIsMouseOverHighlighted flag is set.
					bool bSeriesHighlighted = (m_viewPolar.m_mouseInteractionInfoCrosshair.Item == series && series.m_mouseHighlight != MouseOverHighlight.None) || series.m_bIsMouseOverHighlighted;
					if (bSeriesHighlighted)
					{
						bHighlightRefresh = true;
						mouseOverColor = series.m_lineStyle.m_color;

						System.Drawing.Color mouseOverColor1;

						if(series.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							// Blink mode advances the OM counter on each highlighted draw and
							// blends toward ZL.
							OM++;
							series.m_bHighlightDrawn = true;
							mouseOverColor1 = ZL;
						}
						else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
						{
							series.m_bHighlightDrawn = true;
							mouseOverColor1 = DefaultColors.SimpleHighlightGradient;
						}
						else
						{
							// Modes other than Blink and Simple draw no highlight and clear
							// bSeriesHighlighted.
							series.m_bHighlightDrawn = false;
							mouseOverColor1 = mouseOverColor;
							bSeriesHighlighted = false;
						}

						// Area mouse over rendering
						if (series is AreaSeriesPolar)
						{
							// mouseOverColor now holds the area's original fill color so it can be
							// written back once the series has been drawn.
							mouseOverColor = (series as AreaSeriesPolar).m_fillColor;
							// Because && binds tighter than ||, the blend applies when an
							// interactive series is under the mouse or when the highlight flag is
							// set.
							if ((int)series.m_interactions != 0 && series == seriesMouseOver ||
								series.m_bIsMouseOverHighlighted)
							{
								(series as AreaSeriesPolar).m_fillColor =
									ChartTools.CalcGradient(mouseOverColor, mouseOverColor1, 50.0);
							}
						}
						else
						{
							// Line or point series mouse over rendering
							if ((int)series.m_interactions != 0 && series == seriesMouseOver ||
								series.m_bIsMouseOverHighlighted)
							{
								// The 50 blend is written into the series' own line color only for
								// this draw; the reset block restores the saved value.
								series.m_lineStyle.m_color =
									ChartTools.CalcGradient(mouseOverColor, mouseOverColor1, 50.0);
							}
						}
					}
					else
					{
						series.m_bHighlightDrawn = false;
					}

					#endregion

					// Series redraw required
					if (series.m_bHighlightRefreshRequired || seriesMouseOver != null || bSeriesHighlighted)
					{
						series.SetWorldPoints(dCurrentRadius);
					}

					// Fill is always antialiased; outline and points follow the line style, and
					// antialiasing is switched off again afterwards.
					m_rd.SetAntialiasing(true);

					// Fill
					if (series.m_fillPrimitive != null)
					{
						m_rd.RenderPrimitive(series.m_fillPrimitive);
					}

					m_rd.SetAntialiasing(series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

					// Draw Outline
					if (series.m_linePrimitive != null)
					{
						m_rd.RenderPrimitive(series.m_linePrimitive);
					}

					// Points
					if (series.m_pointPrimitive != null)
					{
						m_rd.RenderPrimitive(series.m_pointPrimitive);
					}

					m_rd.SetAntialiasing(false);

					// Series title
					if (series.m_title.m_bVisible)
					{
						// The title is re-attached to its series when its owner or chart link is
						// missing.
						if (series.m_title.m_owner == null || series.m_title.m_chart == null)
							series.m_title.SetSubNodeOwners(series);

						DrawSinglePolarSeriesTitle(series.m_seriesTitlePoint, series.m_title);
					}

					// Reset original color
					if (bSeriesHighlighted)
					{
						if (series is AreaSeriesPolar)
						{
							(series as AreaSeriesPolar).m_fillColor = mouseOverColor;
						}
						else
						{
							series.m_lineStyle.m_color = mouseOverColor;
						}
					}

					// Recording this pass's highlight state makes the next pass rebuild world
					// points once more, so a series the mouse has left is redrawn in its original
					// color.
					series.m_bHighlightRefreshRequired = bHighlightRefresh;
				}//end foreach series loop

				// Update angle according to AssignAfterAngle
				dCurrentRadius -= polarAxis.m_assignAfterAngleDeg;
			}//end foreach Axes Loop
		}

		/// <summary>
		/// Draw visible polar series title.
		/// </summary>
		private void DrawSinglePolarSeriesTitle(PointFloat startPoint, PolarSeriesTitle entityPolarTitle)
		{
			// Shadow scenes are added before the text scene, so the text is drawn over its
			// shadows.
			List<Scene> entityScene = new List<Scene>();

			if(entityPolarTitle.m_rectBoundingBox == System.Drawing.Rectangle.Empty)
				entityPolarTitle.m_rectBoundingBox = m_rd.GetTextExtent(entityPolarTitle.m_strTitleText, entityPolarTitle.m_font);

			// The default position is the given start point plus the title's point offset; a
			// user-set position replaces it completely, and TitleLocationCalculator applies its
			// own offsets instead.
			PointFloat pointText = new PointFloat(startPoint.X + entityPolarTitle.m_pointOffset.m_iX, startPoint.Y + entityPolarTitle.m_pointOffset.m_iY);
			//Seriestitle Offset
			Alignment startAlign = Alignment.Center;
			if (entityPolarTitle.m_bTitlePositionSetByUser)
			{
				pointText = TitleLocationCalculator(entityPolarTitle, entityPolarTitle.m_titlePosition.X);
			}

			// The scene is centered both ways at the title's angle, with the bounding box passed
			// by ref.
			Scene locScene = new Scene(entityPolarTitle, entityPolarTitle, entityPolarTitle.m_strTitleText,
				pointText, entityPolarTitle.m_font, entityPolarTitle.m_color,
				startAlign, startAlign, entityPolarTitle.m_dAngle, ref entityPolarTitle.m_rectBoundingBox);

			// Seriestitle mouseover rendering
			if (m_viewPolar.m_mouseInteractionInfoCrosshair.Item == entityPolarTitle && entityPolarTitle.m_mouseHighlight != MouseOverHighlight.None)
			{
				locScene.m_mouseHighlight = GetTitleHighlightColorGradient(entityPolarTitle);
			}

			entityScene.AddRange(entityPolarTitle.m_shadow.CreateShadowScenes(locScene));
			entityScene.Add(locScene);

			// Transform rotated scene into final position.
			PointFloat pointTitle = TransformPolarSceneIntoXYScene(locScene, new TransformScene2XY(m_rd.GetTextExtent));
			// The frame rectangle is centered on the transformed point using the cached text size,
			// as for the axis titles.
			RectangleF rectAdjusted = new RectangleF(pointTitle.X - entityPolarTitle.m_rectBoundingBox.Width / 2F,
				pointTitle.Y - entityPolarTitle.m_rectBoundingBox.Height / 2F,
				entityPolarTitle.m_rectBoundingBox.Width, entityPolarTitle.m_rectBoundingBox.Height);
			entityPolarTitle.m_rectDraw = new System.Drawing.Rectangle((int)rectAdjusted.Left, (int)rectAdjusted.Top, (int)rectAdjusted.Width, (int)rectAdjusted.Height);

			// The frame is drawn before the scenes are rendered below, so the text appears on top
			// of it.
			DrawTitleFrame(rectAdjusted, new PointFloat(0.5F, 0.5F), entityPolarTitle.m_fill, false, System.Drawing.RectangleF.Empty, entityPolarTitle.m_dAngle,
				entityPolarTitle.m_border.m_style, entityPolarTitle.m_border.m_fWidth, entityPolarTitle.m_border.m_color1, entityPolarTitle.m_border.m_color2, false);

			// The scenes are also kept in the view list m_listSeriesAWorldTitles, which sector
			// titles append to as well.
			m_viewPolar.m_listSeriesAWorldTitles.AddRange(entityScene);

			m_rd.RenderScenes(entityScene);

		}

		/// <summary>
		/// Calculates position of title
		/// </summary>
		private PointFloat TitleLocationCalculator(BorderedFilledTitle entityPolarTitle, double dlbTitleDistanceAngle)
		{
			// The axis is resolved in this order: the title's own assigned axis, an owning axis,
			// the owning series' axis, the owning sector's axis, then the view's first axis; that
			// last fallback needs at least one axis in the list.
			AxisPolar locAxis = entityPolarTitle.m_assignedAxis;

			if (locAxis == null)
			{
				if (entityPolarTitle.m_owner is AxisPolar)
				{
					locAxis = entityPolarTitle.m_owner as AxisPolar;
				}
				else if (entityPolarTitle.m_owner is SeriesBasePolar)
				{
					locAxis = (entityPolarTitle.m_owner as SeriesBasePolar).m_assignedAxis;
				}
				else if (entityPolarTitle.m_owner is Sector)
				{
					locAxis = (entityPolarTitle.m_owner as Sector).m_assignedAxis;
				}

				if (locAxis == null)
					locAxis = m_viewPolar.m_listAxesPolar[0];
			}

			// For a sector's title the angle is measured from the sector's begin angle and
			// subtracted on reversed axes; position X 10 with begin angle 30 gives 40, or -20 when
			// reversed.
			Sector sec = entityPolarTitle.m_owner as Sector;
			if (sec != null)
			{//For sectors
				if (locAxis.m_bReversed)
				{
					dlbTitleDistanceAngle -= sec.m_dBeginAngle;
				}
				else
				{
					//begin Angle
					dlbTitleDistanceAngle += sec.m_dBeginAngle; //For sectors
				}
			}

			// The position's Y component is passed as the second coordinate of CalcSinglePoint,
			// the argument the marker code fills with an amplitude.
			PointFloat pointText = locAxis.CalcSinglePoint(dlbTitleDistanceAngle, entityPolarTitle.m_titlePosition.Y);
			// Pixel offsets are added after the polar point is computed, and sectors add their
			// title's point offset as well.
			pointText.X += entityPolarTitle.m_iLocationOffsetX;
			pointText.Y += entityPolarTitle.m_iLocationOffsetY;

			if (sec != null)
			{
				pointText.X += sec.m_title.m_pointOffset.X;
				pointText.Y += sec.m_title.m_pointOffset.Y;
			}
			return pointText;
		}

		/// <summary>
		/// Draw visible polar sectors.
		/// </summary>
		private void DrawVisiblePolarSectors(bool bDrawBehind)
		{
			// Recomputed for each sector from IP through AssignAngle rather than carried over from
			// the previous sector.
			double dCurrentRadius = IP;
			// Without a polar view there are no sectors to draw.
			if (m_viewPolar == null)
			{
				return;
			}
			// Loop polar axes
			foreach (AxisPolar polarAxis in m_viewPolar.m_listAxesPolar)
			{ //polaraxis
				// Loop all sectors
				foreach (Sector sect in m_viewPolar.m_listSectors)
				{
					// Each sector is inspected once per axis, but only the pass of its assigned
					// axis, with its m_bIsBehind matching bDrawBehind, draws it; a call with false
					// and one with true draw disjoint sets.
					if ((sect.m_owner == null) || (sect.m_chart == null))
					{
						sect.SetSubNodeOwners(m_viewPolar);
					}
					// An unassigned sector takes its axis from m_iAssignPolarAxisIndex when that
					// index is in range; an out-of-range index leaves it unassigned, so it is
					// never drawn.
					if ((sect.m_assignedAxis == null) && (0 <= sect.m_iAssignPolarAxisIndex) && (sect.m_iAssignPolarAxisIndex < m_viewPolar.m_listAxesPolar.Count))
					{
						sect.m_assignedAxis = m_viewPolar.m_listAxesPolar[sect.m_iAssignPolarAxisIndex];
					}
					if (sect.m_assignedAxis != null)
					{
						dCurrentRadius = sect.m_assignedAxis.AssignAngle(IP);
						if ((sect.m_assignedAxis != polarAxis) || (!sect.m_bVisible) || (sect.m_bIsBehind != bDrawBehind))
						{
							if (sect.m_assignedAxis != null)
								dCurrentRadius -= sect.m_assignedAxis.m_assignAfterAngleDeg;
						}
						else
						{
							bool bSectorHighlighted = false;
							// A sector without interactions does not keep the crosshair item, so
							// the highlight test below selects only a hovered interactive sector.
							if (((int)sect.m_interactions == 0) && (m_viewPolar.m_mouseInteractionInfoCrosshair.Item == sect))
							{
								m_viewPolar.m_mouseInteractionInfoCrosshair.Item = null;
							}
							if ((m_viewPolar.m_mouseInteractionInfoCrosshair.Item == sect) || (sect.m_bIsMouseOverHighlighted))
							{
								bSectorHighlighted = true;
								// Blink and Simple set the highlight fill KM's color; Simple uses
								// the fixed gradient at alpha 128 so the fill beneath still shows.
								if (sect.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									sect.m_bHighlightDrawn = true;
									KM.m_color = CM;
								}
								else if (sect.m_mouseHighlight == MouseOverHighlight.Simple)
								{
									sect.m_bHighlightDrawn = true;
									KM.m_color = Color.FromArgb(128, DefaultColors.SimpleHighlightGradient);
								}
								else
								{
									// Other modes draw no highlight overlay even though
									// bSectorHighlighted is set.
									sect.m_bHighlightDrawn = false;
								}
							}
							else
							{
								sect.m_bHighlightDrawn = false;
							}
							// World points are rebuilt on a pending refresh, on a click, or while
							// the sector is highlighted.
							if ((sect.m_bHighlightRefreshRequired) || (sect.m_bMouseClicked) || (bSectorHighlighted))
							{
								sect.SetWorldPoints(dCurrentRadius);
							}
							if (sect.m_assignedAxis != null)
								dCurrentRadius -= sect.m_assignedAxis.m_assignAfterAngleDeg;
							if (sect.m_viewContourSector != null)
							{
								m_rd.SetAntialiasing(true);
								// Only the stencil buffer is cleared, to 0, before the contour
								// scene begins, so stencil content left by an earlier sector does
								// not carry over.
								m_rd.Device.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1.0f, 0);
								m_rd.BeginScene(sect.m_viewContourSector);
								System.Drawing.Rectangle rectFill = new System.Drawing.Rectangle((int)sect.m_rectBounds.X, (int)sect.m_rectBounds.Y, (int)sect.m_rectBounds.Width, (int)sect.m_rectBounds.Height);
								// The fill covers the sector's bounding rectangle inside the
								// contour scene; the KM overlay is added for a hovered interactive
								// sector or a flagged one, and EndScene must close the scene begun
								// above.
								FillArea(sect.m_rectBounds, sect.m_fill, false, rectFill);
								if (((int)sect.m_interactions != 0 && m_viewPolar.m_mouseInteractionInfoCrosshair.Item == sect && sect.m_mouseHighlight != MouseOverHighlight.None) || sect.m_bIsMouseOverHighlighted)
								{
									FillArea(sect.m_rectBounds, KM, false, rectFill);
								}
								m_rd.EndScene();
							}
							m_rd.SetAntialiasing(sect.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal);
							// The border primitive is rendered after the fill so it lies on top.
							if (sect.m_viewPolarBorder != null)
							{
								m_rd.RenderPrimitive(sect.m_viewPolarBorder);
							}
							m_rd.SetAntialiasing(false);
							PolarSectorTitle entityPolarTitle = sect.m_title;
							if (entityPolarTitle.m_bVisible)
							{
								// vecAllWorldAxesRendered refers to the view's list itself, so the
								// scenes added here grow m_listSeriesAWorldTitles, and the render
								// call below passes the whole accumulated list.
								List<Scene> vecAllWorldAxesRendered = m_viewPolar.m_listSeriesAWorldTitles;
								Font font = entityPolarTitle.m_font;
								if(entityPolarTitle.m_rectBoundingBox == System.Drawing.Rectangle.Empty)
									entityPolarTitle.m_rectBoundingBox = m_rd.GetTextExtent(entityPolarTitle.m_strTitleText, font);
								if (entityPolarTitle.m_bTitlePositionSetByUser)
								{
									// A user-set position recomputes the stored scene point;
									// otherwise the previously stored m_scenePoint is used.
									sect.m_scenePoint = TitleLocationCalculator(entityPolarTitle, entityPolarTitle.m_titlePosition.X);
								}
								Scene scene = new Scene(sect, entityPolarTitle, entityPolarTitle.m_strTitleText,
									sect.m_scenePoint, font, entityPolarTitle.m_color, Alignment.Center, Alignment.Center, entityPolarTitle.m_dAngle, ref entityPolarTitle.m_rectBoundingBox);
								if ((m_viewPolar.m_mouseInteractionInfoCrosshair.Item == entityPolarTitle) && (entityPolarTitle.m_mouseHighlight != MouseOverHighlight.None))
								{
									scene.m_mouseHighlight = GetTitleHighlightColorGradient(entityPolarTitle);
								}
								vecAllWorldAxesRendered.AddRange(entityPolarTitle.m_shadow.CreateShadowScenes(scene));
								vecAllWorldAxesRendered.Add(scene);

								// Transform rotated scene into final position.
								PointFloat pointTitle = TransformPolarSceneIntoXYScene(scene, new TransformScene2XY(m_rd.GetTextExtent));
								RectangleF rectAdjusted = new RectangleF(pointTitle.X - entityPolarTitle.m_rectBoundingBox.Width / 2F,
									pointTitle.Y - entityPolarTitle.m_rectBoundingBox.Height / 2F,
									entityPolarTitle.m_rectBoundingBox.Width, entityPolarTitle.m_rectBoundingBox.Height);
								entityPolarTitle.m_rectDraw = new System.Drawing.Rectangle((int)rectAdjusted.Left, (int)rectAdjusted.Top, (int)rectAdjusted.Width, (int)rectAdjusted.Height);

								DrawTitleFrame(rectAdjusted, new PointFloat(0.5F, 0.5F), entityPolarTitle.m_fill, false, System.Drawing.RectangleF.Empty, entityPolarTitle.m_dAngle,
									entityPolarTitle.m_border.m_style, entityPolarTitle.m_border.m_fWidth, entityPolarTitle.m_border.m_color1, entityPolarTitle.m_border.m_color2, false);

								m_rd.RenderScenes(vecAllWorldAxesRendered);
							}
							// Keeps this pass's highlight state so the next pass rebuilds points
							// once more after the highlight ends.
							sect.m_bHighlightRefreshRequired = bSectorHighlighted;
						}
					}
				}
			} //polaraxis
		}

		/// <summary>
		/// Draw visible polar axes event markers.
		/// </summary>
		private void DrawVisiblePolarAxesEventMarkers()
		{
			// Scenes for all markers are gathered here and rendered in a single call at the end.
			List<Scene> locSceneScene = new List<Scene>();

			int iAvailWidth = m_viewPolar.GetAvailWidth();
			int iAvailHeight = m_viewPolar.GetAvailHeight();
			PointFloat pointCenter = ViewPolar.GetCenterPoint(iAvailWidth, iAvailHeight);

			// The symbol size is IP truncated to an int.
			int iSymbolSize = (int)IP;
			PointFloat pointOrigin = new PointFloat(0.5F, 0.5F);

			double dCurrentRadius = IP;

			//Loop polar axes
			for (int axisIndex = 0; axisIndex < m_viewPolar.m_listAxesPolar.Count; axisIndex++)
			{
				// Markers are visited once per axis and handled only in the pass of their assigned
				// axis.
				AxisPolar polarAxis = m_viewPolar.m_listAxesPolar[axisIndex];

				//Loop all markers
				foreach (PolarEventMarker locEventMarker in m_viewPolar.m_listPolarAxesEventMarkers)
				{
					if (locEventMarker.m_owner == null || locEventMarker.m_chart == null)
						locEventMarker.SetSubNodeOwners(m_viewPolar);

					if (locEventMarker.m_assignedAxis == polarAxis)
					{
						// The marker's axis receives the running value before the marker is
						// placed, whether or not the marker is visible.
						locEventMarker.m_assignedAxis.AssignAngle(dCurrentRadius);

						if (locEventMarker.m_bVisible)
						{
							List<Scene> vecSingleEventMarker = new List<Scene>();
							// Each marker is built in its own list and then appended to the shared
							// list.
							DrawSingleEventMarker(locEventMarker, vecSingleEventMarker, pointOrigin, pointCenter, iSymbolSize);
							locSceneScene.AddRange(vecSingleEventMarker);
						}
					}
				} //all markers

				// Reduced after each axis, as in the series and axis drawing, so later axes see
				// the offsets of earlier ones.
				dCurrentRadius -= polarAxis.m_assignAfterAngleDeg;
			} //all axes

			// Rendering is skipped when no marker produced a scene.
			if (locSceneScene.Count > 0)
				m_rd.RenderScenes(locSceneScene);
		}

		/// <summary>
		/// Draw single event marker.
		/// </summary>
		private void DrawSingleEventMarker(PolarEventMarker ev, List<Scene> vecWorldMarkers, PointFloat pointOrigin, PointFloat pointCenter, int iSymbolSize)
		{
			AxisPolar assignedAxis = ev.m_assignedAxis;
			// A marker without an axis adds no scenes and keeps its previous hit box.
			if (assignedAxis != null)
			{
				PointFloat locHitPoint;
				// While the marker is being dragged its drag position is used in place of the
				// stored value and amplitude, so it follows the mouse.
				if (ev.m_bMouseDragging)
				{
					locHitPoint = assignedAxis.CalcSinglePoint(ev.m_dragPosition.X, ev.m_dragPosition.Y);
				}
				else
				{
					locHitPoint = assignedAxis.CalcSinglePoint(ev.m_axisValue, ev.m_dAmplitude);
				}

				// The marker is built at the polar point plus its pixel offset, and its scenes are
				// appended to vecWorldMarkers.
				CalcMarkerPolyline(locHitPoint.X + ev.m_offset.m_iX, locHitPoint.Y + ev.m_offset.m_iY, ev, 0, ref vecWorldMarkers, false, true);

				//save data for hitting
				ev.MarkerBBoxX = (int)ev.m_rectSymbolPage0.X;
				ev.MarkerBBoxY = (int)ev.m_rectSymbolPage0.Y;
			}
		}
	}
}
