/*
 * Draws gradient-filled rectangles and the colour-palette scales that legend boxes show for
 * surface and intensity series. FillRectangleGradient can first draw a white stencil shape, then
 * builds one fill primitive from the gradient type and passes it to m_rd. DrawVerticalSurfaceScale
 * and DrawHorizontalSurfaceScale add title and units text to the shared measurers and texts lists
 * and store the title rectangle on the series. They hand the colour bar to DrawPaletteScale or
 * BXC. DrawPaletteScale walks the palette steps, fills each band through FillScaleStepHorizontal,
 * draws separators, adds value labels made by FormatPaletteValue, and finally frames the bar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Series3D;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.View3D;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using A;
using Arction.WPF.LightningChartUltimate.Titles;
using SharpDX.Direct3D9;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode
    {
        /// <summary>
        /// Works in two passes. When useStencil is set, it clears the stencil buffer and passes a
        /// white shape to UG. It then builds the coloured primitive for the fill type and draws it
        /// with WI. When useStencil is set, the stencil test is switched off at the end. The local
        /// width and height are changed by the stencil pass and are reset from rect before the
        /// second pass.
        /// </summary>
        internal void FillRectangleGradient(RectangleF rect, double angle, Fill fill, bool rotated, bool useStencil)
        {
            MirrorEffectProperties primitive = null;
            float width = (float)rect.Width;
            float height = (float)rect.Height;
            if (useStencil)
            {
                PointFloat center = new PointFloat(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                PointFloat relativeCenter = new PointFloat(0.5f, 0.5f);
                if (rotated)
                {
                    // Angles that are multiples of 90 use the FI overload that takes rect itself.
                    // Other angles use the overload that takes a relative centre (0.5, 0.5), the
                    // absolute centre and the angle. For example, 180 takes the first path and 45
                    // takes the second.
                    if (angle % 90 == 0)
                    {
                        primitive = this.m_rd.FI(rect, angle, System.Drawing.Color.White, System.Drawing.Color.White);
                    }
                    else
                    {
                        primitive = this.m_rd.FI(relativeCenter, center, width, height, (float)angle, System.Drawing.Color.White, System.Drawing.Color.White);
                    }
                }
                else
                {
                    // The shorter side is used as the thickness. A 100 x 40 rectangle gives 40.
                    float thickness = ((width) < (height)) ? width : height;
                    if (fill.m_enumGradientFillType == GradientFill.RadialStretched)
                    {
                        // RadialStretched scales both sides by the square root of 2 and adds 1,
                        // still as floats. For 100 x 40 this gives about 142.4 x 57.6.
                        width = (float)(width * Math.Sqrt(2)) + 1;
                        height = (float)(height * Math.Sqrt(2)) + 1;
                        primitive = this.m_rd.II(center, 0d, 2 * Math.PI, MathRoutines.DegreesAsRadians(angle),
                            width, height, fill.m_color, fill.m_colorGradient, thickness);
                    }
                    else
                    {
                        PointFloat[] next = null; ;
                        System.Drawing.RectangleF nextRc = new System.Drawing.RectangleF();
                        // HI receives half the thickness and half the thickness plus 1. A
                        // thickness of 40 gives 20 and 21.
                        primitive = this.m_rd.HI(center, 0d, 2 * Math.PI, 0d, 0d, thickness / 2, fill.m_color, fill.m_colorGradient, (thickness) / 2 + 1, ref next, ref nextRc);
                    }

                }
                // The stencil buffer is reset to 0 before UG gets the new shape, so stencil
                // content from earlier drawing does not carry into this fill.
                this.m_rd.TD.Clear(ClearFlags.Stencil, DBB, 1, 0);
                this.m_rd.UG(primitive);
            }
            // From here the code builds the visible fill. The size is rebuilt from rect, so values
            // changed in the stencil pass are not reused.
            primitive = null;
            float boundsWidth = rect.Width;
            float boundsHeight = rect.Height;
            width = rect.Width;
            height = rect.Height;
            float widthToUse = boundsWidth;
            float heightToUse = boundsHeight;
            var gradCenter = new PointFloat(rect.X + widthToUse / 2, rect.Y + heightToUse / 2);
            // The gradient direction is reduced to the range -360..360, and totalAngle combines it
            // with the rectangle angle. For example, an angle of 30 with a direction of 400 gives
            // 40 and then 70.
            double gradientAngle = fill.m_dGradientDirection % 360;
            double totalAngle = (angle % 360 + gradientAngle) % 360;
            // A square, unrotated rectangle keeps its own size. Any other rectangle is enlarged to
            // the box that encloses it when turned by the gradient angle.
            if (rotated || rect.Width != rect.Height)
            {
                // Negative directions are moved into 0..360, so -30 becomes 330.
                if (gradientAngle < 0)
                {
                    gradientAngle += 360;
                }
                float swap, swap2;
                // Folds the angle into 0..90. In the second and fourth quadrants width and height
                // are swapped, so the formulas below still hold. For example, 120 swaps the sides
                // and leaves 30, and 200 leaves 20 with no swap.
                if (gradientAngle <= 90)
                {
                }
                else if (gradientAngle <= 180)
                {
                    swap = boundsHeight;
                    boundsHeight = boundsWidth;
                    boundsWidth = swap;
                    gradientAngle -= 90;
                }
                else if (gradientAngle <= 270)
                {
                    gradientAngle = gradientAngle - 180;
                }
                else
                {
                    swap2 = boundsHeight;
                    boundsHeight = boundsWidth;
                    boundsWidth = swap2;
                    gradientAngle -= 270;
                }
                gradientAngle = MathRoutines.DegreesAsRadians(gradientAngle);
                var cos = Math.Cos(gradientAngle);
                var sin = Math.Sin(gradientAngle);
                // Gives the enclosing box of a w x h rectangle turned by the folded angle, rounded
                // up. For 100 x 40 at 30 degrees: 100*0.866 + 40*0.5 = 106.6, so 107 wide; 100*0.5
                // + 40*0.866 = 84.6, so 85 high.
                widthToUse = (int)Math.Ceiling(boundsWidth * cos + boundsHeight * sin);
                heightToUse = (int)Math.Ceiling(boundsWidth * sin + boundsHeight * cos);
            }
            else
            {
                gradientAngle = MathRoutines.DegreesAsRadians(gradientAngle);
            }
            // Fill types not listed here leave primitive null, so nothing is drawn for them.
            switch (fill.m_enumGradientFillType)
            {
                case GradientFill.Linear:
                case GradientFill.Radial:
                case GradientFill.RadialStretched:
                case GradientFill.Cylindrical:
                    {
                        var centerAsRelative = new PointFloat(0.5f, 0.5f);
                        {
                            if (fill.m_enumGradientFillType == GradientFill.Cylindrical)
                            {
                                // Cylindrical passes the colours in the order gradient, main,
                                // gradient, using the enlarged size and totalAngle.
                                primitive = this.m_rd.GI(centerAsRelative, gradCenter, widthToUse, heightToUse, (float)totalAngle, fill.m_colorGradient, fill.m_color, fill.m_colorGradient);
                            }
                            else if (fill.m_enumGradientFillType == GradientFill.Linear)
                            {
                                // Linear adds 2 to each enlarged side and turns the gradient by
                                // totalAngle.
                                primitive = this.m_rd.FI(centerAsRelative, gradCenter, widthToUse + 2, heightToUse + 2, (float)totalAngle, fill.m_color, fill.m_colorGradient);
                            }
                            else // radial and radial stretched
                            {
                                // The thickness starts as the shorter side. A rotated rectangle
                                // uses the diagonal plus 2 instead, so 30 x 40 gives 50 + 2 = 52.
                                var resultThickness = (width) < (height) ? width : height;
                                if (rotated)
                                {
                                    resultThickness = (int)Math.Sqrt(width * width + height * height) + 2; // this ensures that a rotated rectangle is always big enough
                                }
                                if (fill.m_enumGradientFillType == GradientFill.RadialStretched)
                                {
                                    // Unlike the stencil pass, this branch truncates to whole
                                    // pixels before adding 1, so a side of 100 becomes 141 + 1 =
                                    // 142.
                                    width = (int)(width * Math.Sqrt(2)) + 1;
                                    height = (int)(height * Math.Sqrt(2)) + 1;
                                    // II receives the rectangle angle in radians, not totalAngle.
                                    // The gradient direction is not applied to the stretched
                                    // radial fill.
                                    primitive = this.m_rd.II(gradCenter, 0d, 2 * Math.PI, MathRoutines.DegreesAsRadians(angle), width, height, fill.m_color, fill.m_colorGradient, resultThickness);
                                }
                                else
                                {
                                    PointFloat[] next = null; ;
                                    System.Drawing.RectangleF nextRc = new System.Drawing.RectangleF();
                                    primitive = this.m_rd.HI(gradCenter, 0d, 2 * Math.PI, 0d, 0d, resultThickness / 2, fill.m_color, fill.m_colorGradient, (resultThickness) / 2 + 1, ref next, ref nextRc);
                                }
                            }
                        }
                    }
                    break;
                case GradientFill.Solid:
                    // A solid fill uses m_color at both ends. It draws rect directly for multiples
                    // of 90 degrees; otherwise it draws a centred shape 2 pixels larger per side,
                    // turned by angle.
                    if (angle % 90 == 0)
                    {
                        primitive = this.m_rd.FI(rect, angle, fill.m_color, fill.m_color);
                    }
                    else
                    {
                        var _center = new PointFloat(0.5f, 0.5f);
                        primitive = this.m_rd.FI(_center, gradCenter, width + 2, height + 2, (float)angle, fill.m_color, fill.m_color);
                    }
                    break;
            }
            // primitive stays null only for fill types the switch does not handle.
            if (primitive != null)
            {
                this.m_rd.WI(primitive);
            }
            // Switches the stencil test off so drawing after this call is not limited by the
            // stencil shape.
            if (useStencil)
            {
                this.m_rd.TD.SetRenderState(RenderState.StencilEnable, false);
            }
        }
        /// <summary>
        /// Lays out one entry of a vertical colour scale and returns early when show is false. The
        /// title goes at the top, or rotated 90 degrees beside the bar. The title bounds are stored
        /// in the series VE.B, the bar is drawn by DrawPaletteScale, and the units lines are queued
        /// below it. Checkboxes are drawn by FXC when enabled. All text is queued into texts and
        /// measurers, not drawn here.
        /// </summary>
        private void DrawVerticalSurfaceScale(int x, int y, object series, System.Drawing.Font titleFont, int requiredSize, bool fromTop, int checkBoxX, int checkBoxY, bool reserved, bool show, double lineWidth, System.Drawing.Color color, SurfaceFillStyle fillStyle, Arction.WPF.LightningChartUltimate.Titles.BorderedFilledTitle title, ValueRangePalette palette, string units, int spacing, int titleLineSlots, ref PointInt titlePosition, ref PointInt scalePosition, ref PointInt unitsPosition, List<TextMeasurer> measurers, List<FormattedText> texts, LegendBoxBase legendBox)
        {
            if (!show)
            {
                return;
            }
            LegendBoxSurfaces scale = this.GetSurfaceScale(legendBox);
            string titleText = title.m_strTitleText;
            // Split always returns at least one element, so titleLines[0] exists even when the
            // title text is empty.
            string[] titleLines = titleText.Split('\n');
            // When the WinForms font has not been created yet, VLD is called and the field is read
            // again before use.
            System.Drawing.Font unitsFont = legendBox.m_fontUnitsText.m_fontWinforms;
            if (unitsFont == null)
            {
                legendBox.m_fontUnitsText.VLD();
                unitsFont = legendBox.m_fontUnitsText.m_fontWinforms;
            }
            // valueTextHeight is the height FJ returns for a fixed sample string in the value
            // font. Half of it later shifts the checkbox and the units down.
            int valueTextHeight = m_rd.FJ("4", legendBox.m_fontValueText.m_fontWinforms).Height;
            int lineHeight = m_rd.FJ(titleLines[0], titleFont).Height;
            // titleLineSlots is the line count reserved for titles. A title with fewer lines
            // starts lower, so the last lines line up. With 3 slots and 1 line, firstLine is 2 and
            // the title begins two line heights down.
            int firstLine = titleLineSlots - titleLines.Length;
            System.Drawing.Color titleColor = (legendBox.m_bUseSeriesTitlesColors) ? PXC(series, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;
            // The highlight colour replaces the title colour when the series is in the
            // IdleMouseOver state and highlighting is enabled, or when SE is set. When TXC is
            // false for the palette, valueTextHeight becomes 0, so the half-height offsets below
            // disappear.
            if (series is IntensitySeriesBase)
            {
                var isb = series as IntensitySeriesBase;
                if ((isb.K == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || isb.SE)
                {
                    titleColor = legendBox.m_colorHighlightSeriesTitle;
                }
                if (!TXC(isb.m_palette))
                {
                    valueTextHeight = 0;
                }
            }
            else if (series is SurfaceSeries3DBase)
            {
                var ssb = series as SurfaceSeries3DBase;
                if ((ssb.K == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || ssb.SE)
                {
                    titleColor = legendBox.m_colorHighlightSeriesTitle;
                }
                if (!TXC(ssb.m_palette))
                {
                    valueTextHeight = 0;
                }
            }
            int titleX = 0;
            int titleY = 0;
            int titleWidth = 0;
            int titleHeight = 0;
            checkBoxY += valueTextHeight / 2;
            // At the top, the lines are stacked horizontally. The title width is the widest line,
            // and the height is the line count times lineHeight.
            if ((scale.m_surfaceScaleTitlePosition) == SurfaceLegendBoxTitlePosition.Top)
            {
                titleX = x + titlePosition.X;
                titleY = y + (firstLine) * lineHeight + titlePosition.Y;
                for (int i = 0; i < titleLines.Length; i++)
                {
                    string line = titleLines[i];
                    measurers.Add(new TextMeasurer(line, Rectangle.Empty));
                    texts.Add(new FormattedText(scale, null, line, new PointFloat(x + titlePosition.X, y + (i + (firstLine)) * lineHeight + titlePosition.Y),
                        titleFont, titleColor, Alignment.Far, Alignment.Far, 0, ref measurers[i].m_rc));
                    titleHeight += lineHeight;
                    var thisw = m_rd.FJ(line, titleFont).Width;
                    if (titleWidth < thisw)
                    {
                        titleWidth = thisw;
                    }
                }
            }
            else
            {
                // In the rotated layout, a scale shorter than requiredSize moves the checkbox down
                // by the difference. For example, requiredSize 120 with a scale size of 100 adds
                // 20.
                if (scale.m_iScaleSizeDim1 < requiredSize)
                {
                    checkBoxY += requiredSize - scale.m_iScaleSizeDim1;
                }
                // Rotated lines are laid out as columns, one lineHeight apart, starting firstLine
                // columns in and shifted back by half a line.
                titleX = x + (firstLine) * lineHeight + titlePosition.X - lineHeight / 2;
                titleY = y + titlePosition.Y;
                for (int i = 0; i < titleLines.Length; i++)
                {
                    string line = titleLines[i];
                    measurers.Add(new TextMeasurer(line, Rectangle.Empty));
                    texts.Add(new FormattedText(scale, null, line, new PointFloat(x + (i + (firstLine)) * lineHeight + titlePosition.X - lineHeight / 2, y + titlePosition.Y),
                        titleFont, titleColor, Alignment.Far, Alignment.Near, 90, ref measurers[i].m_rc));

                    var thisr = m_rd.FJ(line, titleFont);
                    // Each line is turned 90 degrees, so its text height adds to the title width,
                    // and the longest line's text width sets the title height.
                    titleWidth += thisr.Height;
                    var thish = thisr.Width;
                    if (titleHeight < thish)
                    {
                        titleHeight = thish;
                    }
                }
                // The rotated text grows upward from its anchor, so the recorded rectangle starts
                // titleHeight above titleY.
                titleY -= titleHeight;
            }
            // Only XY and 3D series receive the title bounds in VE.B; other objects get none.
            if (series is SeriesBaseXY)
            {
                (series as SeriesBaseXY).VE.B = new Rectangle(titleX, titleY, titleWidth, titleHeight);
            }
            else if (series is SeriesBase3D)
            {
                (series as SeriesBase3D).VE.B = new Rectangle(titleX, titleY, titleWidth, titleHeight);
            }
            // units
            DrawPaletteScale(x, y, spacing, series, fromTop, lineWidth, color, fillStyle, palette, legendBox, scalePosition, measurers, texts);
            // Units lines start spacing plus half the value text height below unitsPosition. Each
            // following line sits one units-line height lower, using the height of the first line
            // for all.
            string[] unitLines = units.Split('\n');
            Rectangle unitRect = m_rd.FJ(unitLines[0], unitsFont);
            int unitHeight = unitRect.Height;
            int unitX = unitsPosition.X;
            int unitY = unitsPosition.Y + spacing + valueTextHeight / 2;
            for (int i = 0; i < unitLines.Length; i++)
            {
                string unitLine = unitLines[i];
                measurers.Add(new TextMeasurer(unitLine, Rectangle.Empty));
                texts.Add(new FormattedText(scale, null, unitLine, new PointFloat(x + unitX, y + unitY),
                    unitsFont, legendBox.m_colorUnits, Alignment.Far, Alignment.Far, 0, ref measurers[measurers.Count - 1].m_rc));
                unitY += unitHeight;
            }
            // The checkbox is drawn only when the legend box has checkboxes enabled.
            if (legendBox.m_bShowCheckboxes)
            {
                FXC(series, checkBoxX, checkBoxY, spacing, legendBox);
            }
        }


        /// <summary>
        /// Horizontal form of the scale entry. The title logic is the same, but the rotated title
        /// has no half-line shift and there is no requiredSize adjustment. The bar is drawn by BXC
        /// together with scaleLabel. The units lines are written bottom-up from unitsPosition. FXC
        /// is called whatever the checkbox setting.
        /// </summary>
        private void DrawHorizontalSurfaceScale(int x, int y, int checkBoxX, int checkBoxY, object series, System.Drawing.Font titleFont, int reserved1, int reserved2, bool reserved3, bool show, double lineWidth, System.Drawing.Color color, SurfaceFillStyle fillStyle, BorderedFilledTitle title, ValueRangePalette palette, string scaleLabel, string units, int spacing, int titleLineSlots, ref PointInt titlePosition, ref PointInt scalePosition, ref PointInt unitsPosition, List<TextMeasurer> measurers, List<FormattedText> texts, LegendBoxBase legendBox)
        {
            if (!show)
            {
                return;
            }
            LegendBoxSurfaces _legendBoxSurfaceScale = this.GetSurfaceScale(legendBox);
            string titleText = title.m_strTitleText;
            string[] titleLines = titleText.Split('\n');
            System.Drawing.Font unitsFont = legendBox.m_fontUnitsText.m_fontWinforms;
            if (unitsFont == null)
            {
                legendBox.m_fontUnitsText.VLD();
                unitsFont = legendBox.m_fontUnitsText.m_fontWinforms;
            }

            // The first title line's height serves as the line pitch for every line, as in the
            // vertical form.
            int lineHeight = m_rd.FJ(titleLines[0], titleFont).Height;
            int firstLine = titleLineSlots - titleLines.Length;
            System.Drawing.Color titleColor = (legendBox.m_bUseSeriesTitlesColors) ? PXC(series, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;
            if (series is IntensitySeriesBase)
            {
                var _isb = series as IntensitySeriesBase;
                if ((_isb.K == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || _isb.SE)
                {
                    titleColor = legendBox.m_colorHighlightSeriesTitle;
                }
            }
            else if (series is SurfaceSeries3DBase)
            {
                var _ssb = series as SurfaceSeries3DBase;
                if ((_ssb.K == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || _ssb.SE)
                {
                    titleColor = legendBox.m_colorHighlightSeriesTitle;
                }
            }
            int titleX = 0;
            int titleY = 0;
            int titleWidth = 0;
            int titleHeight = 0;
            if ((_legendBoxSurfaceScale.m_surfaceScaleTitlePosition) == SurfaceLegendBoxTitlePosition.Top)
            {
                titleX = x + titlePosition.X;
                titleY = y + (firstLine) * lineHeight + titlePosition.Y;
                for (int i = 0; i < titleLines.Length; i++)
                {
                    string Text = titleLines[i];
                    measurers.Add(new TextMeasurer(Text, Rectangle.Empty));
                    texts.Add(new FormattedText(this.GetSurfaceScale(legendBox), null, Text, new PointFloat(x + titlePosition.X, y + (i + (firstLine)) * lineHeight + titlePosition.Y),
                        titleFont, titleColor, Alignment.Far, Alignment.Far, 0, ref measurers[i].m_rc));
                    titleHeight += lineHeight;
                    var thisw = m_rd.FJ(Text, titleFont).Width;
                    if (titleWidth < thisw)
                    {
                        titleWidth = thisw;
                    }
                }
            }
            else
            {
                // Unlike the vertical layout, the rotated columns here are not shifted back by
                // half a line.
                titleX = x + (firstLine) * lineHeight + titlePosition.X;
                titleY = y + titlePosition.Y;
                for (int i = 0; i < titleLines.Length; i++)
                {
                    string Text = titleLines[i];
                    measurers.Add(new TextMeasurer(Text, Rectangle.Empty));
                    texts.Add(new FormattedText(this.GetSurfaceScale(legendBox), null, Text, new PointFloat(x + (i + (firstLine)) * lineHeight + titlePosition.X, y + titlePosition.Y),
                        titleFont, titleColor, Alignment.Far, Alignment.Near, 90, ref measurers[i].m_rc));

                    var thisr = m_rd.FJ(Text, titleFont);
                    titleWidth += thisr.Height;
                    var thish = thisr.Width;
                    if (titleHeight < thish)
                    {
                        titleHeight = thish;
                    }
                }
                titleY -= titleHeight;
            }
            if (series is SeriesBaseXY)
            {
                (series as SeriesBaseXY).VE.B = new Rectangle(titleX, titleY, titleWidth, titleHeight);
            }
            else if (series is SeriesBase3D)
            {
                (series as SeriesBase3D).VE.B = new Rectangle(titleX, titleY, titleWidth, titleHeight);
            }
            //units
            BXC(x, y, spacing, series, lineWidth, color, fillStyle, scaleLabel, palette, legendBox, scalePosition, measurers, texts);
            // The units start at unitsPosition without the value-text offset used in the vertical
            // form.
            string[] unitLines = units.Split('\n');

            int unitX = unitsPosition.X;
            int unitHeight = m_rd.FJ(unitLines[0], unitsFont).Height;
            int unitY = unitsPosition.Y;

            for (int i = 0; i < unitLines.Length; i++)
            {
                // Lines are taken last to first while unitY moves up. With units "a\nb", "b" sits
                // at unitsPosition.Y and "a" one line above it.
                string unitLine = unitLines[unitLines.Length - i - 1];
                measurers.Add(new TextMeasurer(unitLine, Rectangle.Empty));
                texts.Add(new FormattedText(_legendBoxSurfaceScale, null, unitLine, new PointFloat(x + unitX, y + unitY), unitsFont,
                    legendBox.m_colorUnits, Alignment.Far, Alignment.Far, 0, ref measurers[measurers.Count - 1].m_rc));
                unitY -= unitHeight;
            }
            // check boxes
            FXC(series, checkBoxX, checkBoxY, spacing, legendBox);
        }


        /// <summary>
        /// Draws a bar scale of m_iScaleSizeDim2 x m_iScaleSizeDim1 inside the border, with one
        /// band per palette step. The bar is filled downward from the top when fromTop is set, and
        /// upward from the bottom otherwise. Band 0 spans m_dMinValue to steps[0].m_dMaxValue, and
        /// band i spans the previous step maximum to its own. Band heights are proportional to
        /// value spans. Separators of the contour line width sit between bands, and value labels go
        /// to the right of the bar.
        /// </summary>
        private void DrawPaletteScale(int x, int y, int spacing, object series, bool fromTop, double lineWidth, System.Drawing.Color color, SurfaceFillStyle fillStyle,
            ValueRangePalette palette, LegendBoxBase legendBox, PointInt position, List<TextMeasurer> measurers, List<FormattedText> texts)
        {
            LegendBoxSurfaces scale = this.GetSurfaceScale(legendBox);
            System.Drawing.Color valueColor = legendBox.m_colorSeriesValue;
            System.Drawing.Font valueFont = legendBox.m_fontValueText.m_fontWinforms;
            if (valueFont == null)
            {
                legendBox.m_fontValueText.VLD();
                valueFont = legendBox.m_fontValueText.m_fontWinforms;
            }
            int borderWidth = scale.m_iScaleBorderWidth;
            System.Drawing.Size gridSize = scale.m_sizeGrid;
            // The bar starts spacing below position.Y; scaleX is moved right by the border width.
            float scaleTop = (position.Y + spacing);
            float separatorHeight = ((float)lineWidth);
            float border = borderWidth;
            float scaleWidth = ((float)scale.m_iScaleSizeDim2);
            float scaleHeight = ((float)scale.m_iScaleSizeDim1);
            float scaleX = (position.X) + border;
            float offsetY = (scaleTop) + border;
            // The separator thickness is lineWidth unless the series has contour lines disabled,
            // which gives 0. Series of other types keep lineWidth.
            if (series is WaterfallSeries3D)
            {
                separatorHeight = (float)((int)((WaterfallSeries3D)series).m_contourLineStyle == (int)ContourLineView3D.ContourLineDisabled ? 0 : lineWidth);
            }
            else if (series is SurfaceGridSeries3D)
            {
                separatorHeight = (float)((int)((SurfaceGridSeries3D)series).m_contourLineType == (int)ContourLineView3D.ContourLineDisabled ? 0 : lineWidth);
            }
            else if (series is SurfaceMeshSeries3D)
            {
                separatorHeight = (float)((int)((SurfaceMeshSeries3D)series).m_contourLineType == (int)ContourLineView3D.ContourLineDisabled ? 0 : lineWidth);
            }
            else if (series is IntensitySeriesBase)
            {
                separatorHeight = (float)((int)((IntensitySeriesBase)series).m_contourLineType == (int)ContourLineXY.ContourLineDisabled ? 0 : lineWidth);
            }
            // Bottom-up drawing starts offsetY at the bottom edge and moves it up before each
            // band.
            if (!fromTop)
            {
                offsetY += scaleHeight;
            }
            float scaleLeft = x + scaleX;
            // When BJB or CJB is missing or its count differs from m_listSteps, SHD is called
            // before CJB is read as the step list.
            if (palette.BJB == null || palette.BJB.Count != (palette.m_listSteps.Count) || palette.CJB == null || palette.CJB.Count != (palette.m_listSteps.Count))
            {
                palette.SHD();
            }
            List<PaletteStep> steps = palette.CJB;
            int PaletteSize = steps.Count;
            // The separators take their space first. A bar 200 high with 5 steps and 1-pixel
            // separators leaves 196 for the bands.
            double _itemheight = scaleHeight;

            if (0 < PaletteSize)
            {
                _itemheight -= ((PaletteSize - 1) * separatorHeight);
            }
            string sLabeltext = "";
            Rectangle screenRectText = Rectangle.Empty;
            // When the separators use all the height, nothing is drawn at all.
            if (_itemheight <= 0)
            {
                return;
            }
            // With no steps the ratio stays 1, so the single band takes the whole height.
            double _mapTotalRange = 1;
            var _mapRange = 1.0;
            var _remainder = 0.0;
            if (0 < PaletteSize)
            {
                // The total span runs from the palette minimum to the last step maximum; the first
                // band uses the absolute span of step 0.
                _mapTotalRange = steps[PaletteSize - 1].m_dMaxValue - palette.m_dMinValue;
                _mapRange = Math.Abs(steps[0].m_dMaxValue - palette.m_dMinValue);
            }
            // Bands are whole pixels, and the lost fractions add up in _remainder. When it reaches
            // 1, a later band grows by a pixel. With 100 pixels and maxima 5, 7, 8 from 0, the
            // bands are 62 (0.5 left), 25 (0.5 left), then 12 + 1 = 13, which adds up to exactly
            // 100.
            _remainder = _itemheight * _mapRange / _mapTotalRange;
            int _itemheightAsInt = (int)(_itemheight * _mapRange / _mapTotalRange);
            _remainder -= _itemheightAsInt;
            if (!fromTop)
            {
                offsetY -= _itemheightAsInt;
            }
            //1. first partition
            float _gy2 = ((float)y + offsetY + (int)(_itemheightAsInt));
            // _gy3 and _gy2 mark the top and bottom of the bar for the frame; both are updated
            // after the loop.
            float _gy3 = ((float)y + scaleTop);
            // The first band rectangle is also stored in m_viewXY.DFB before it is filled. The
            // loop below does the same for each band.
            RectangleF _rc = new RectangleF(scaleLeft, ((float)y + offsetY), scaleWidth, (float)_itemheightAsInt);
            m_viewXY.DFB = new System.Drawing.Rectangle((int)_rc.X, (int)_rc.Y, (int)_rc.Width, (int)_rc.Height);
            // GUC builds the Fill for step 0; the same object is then changed to draw the
            // separator.
            Fill myFill = this.GUC(fillStyle, palette, steps, color, 0, false, fromTop);
            this.FillScaleStepHorizontal(fillStyle, _rc, myFill, _rc);
            float _sizeX = gridSize.Width, _sizeY = gridSize.Height;
            this.EXC(series, scaleLeft, (((float)y + offsetY) + (int)(_itemheightAsInt)), _sizeX, _sizeY, scaleWidth, _itemheightAsInt - 1, steps, 0, fromTop);
            // With an empty palette only the first band is drawn. Labels and the frame are
            // skipped.
            if (PaletteSize < 1)
            {
                return;
            }
            //2. second partition
            if (0 < separatorHeight)
            {
                // Going up, the separator lies above the band just drawn, so offsetY moves first.
                // Going down, offsetY moves past the band now and past the separator after it is
                // drawn.
                if (!fromTop)
                {
                    offsetY -= separatorHeight;
                }
                else
                {
                    offsetY += _itemheightAsInt;
                }
                _rc = new RectangleF((float)((int)scaleLeft), (float)((int)(y + offsetY)), scaleWidth, separatorHeight);
                // Separators are solid rectangles in the colour OXC gives for the step they
                // follow.
                myFill.m_color = OXC(series, steps, 0);
                myFill.m_enumGradientFillType = GradientFill.Solid;
                myFill.m_enumStyle = RectFillStyle.ColorOnly;
                Rectangle _rcex = new Rectangle((int)(_rc.X), (int)(_rc.Y), (int)(_rc.Width), (int)(_rc.Height));
                NMC(_rc, myFill, true, _rcex);

                if (fromTop)
                {
                    offsetY += separatorHeight;
                }
            }
            else
            {
                // Without separators, top-down drawing only needs to move past the band.
                if (fromTop)
                {
                    offsetY += _itemheightAsInt;
                }
            }
            //labels
            sLabeltext = FormatPaletteValue(series, palette.m_dMinValue);
            screenRectText = m_rd.FJ(sLabeltext, valueFont);
            // Labels sit to the right of the bar, after spacing and the border. The minimum label
            // is placed at the bottom edge, or at the top edge when drawing from the top.
            float ScreenLabelX = scaleLeft + scaleWidth + spacing + borderWidth;
            float ScreenLabelY = ((float)y + scaleTop + scaleHeight + borderWidth);
            if (fromTop)
            {
                ScreenLabelY = ((float)y + scaleTop + borderWidth);
            }
            screenRectText.Location = new System.Drawing.Point((int)ScreenLabelX, (int)ScreenLabelY);
            // The minimum label is queued only when m_bShowMinValueLegendLabel is set.
            if (palette.m_bShowMinValueLegendLabel)
            {
                measurers.Add(new TextMeasurer(sLabeltext, screenRectText));
                texts.Add(new FormattedText(scale, null, sLabeltext, new PointFloat(ScreenLabelX, ScreenLabelY), valueFont, valueColor, Alignment.Far,
                    Alignment.Center, 0, ref measurers[measurers.Count - 1].m_rc));
            }
            // Each remaining band takes its height from its own value span. The fraction carry
            // from the first band continues here.
            for (int i = 1; i < PaletteSize; i++)
            {
                _mapRange = steps[i].m_dMaxValue - steps[i - 1].m_dMaxValue;
                double _fSizex = _mapRange * _itemheight / _mapTotalRange;
                _itemheightAsInt = (int)_fSizex;
                _fSizex -= (int)_fSizex;
                _remainder += _fSizex;
                // The carried fraction becomes one extra pixel when it reaches 1, and 1 is taken
                // back off.
                if (1 <= _remainder)
                {
                    _itemheightAsInt++;
                    _remainder -= 1;
                }
                if (!fromTop)
                {
                    offsetY -= _itemheightAsInt;
                }
                ScreenLabelY = ((float)y + offsetY);
                _rc = new RectangleF(scaleLeft, ScreenLabelY, scaleWidth, _itemheightAsInt);

                // A new Fill is built for step i, so the separator colour set on the previous Fill
                // does not carry over.
                myFill = this.GUC(fillStyle, palette, steps, color, i, false, fromTop);
                m_viewXY.DFB = new System.Drawing.Rectangle((int)_rc.X, (int)_rc.Y, (int)_rc.Width, (int)_rc.Height);
                this.FillScaleStepHorizontal(fillStyle, _rc, myFill, _rc);
                this.EXC(series, scaleLeft, (ScreenLabelY + _itemheightAsInt), _sizeX, _sizeY, scaleWidth, _itemheightAsInt, steps, i, fromTop);
                //draw partitions
                if (!fromTop)
                {
                    offsetY -= separatorHeight;
                }
                else
                {
                    offsetY += _itemheightAsInt;
                }
                ScreenLabelY = ((float)(y + (offsetY)));
                // Separators are drawn only between bands, never after the last one.
                if (0 < separatorHeight)
                {
                    if (i < (PaletteSize - 1))
                    {
                        _rc = new RectangleF((float)((int)(scaleLeft)), (float)((int)(ScreenLabelY)), scaleWidth, separatorHeight);
                        myFill.m_color = OXC(series, steps, i);
                        myFill.m_enumStyle = RectFillStyle.ColorOnly;
                        myFill.m_enumGradientFillType = GradientFill.Solid;
                        Rectangle _rcex = new Rectangle((int)(_rc.X), (int)(_rc.Y), (int)(_rc.Width), (int)(_rc.Height));
                        NMC(_rc, myFill, true, _rcex);
                    }
                }
                // draw label
                ScreenLabelY = (float)(y + (offsetY));
                // The label for the boundary between band i-1 and band i shows the maximum of step
                // i-1. Going up, it is placed in the middle of the separator below band i; going
                // down, it goes half a separator below the top of band i.
                sLabeltext = FormatPaletteValue(series, steps[i - 1].m_dMaxValue);
                screenRectText = m_rd.FJ(sLabeltext, valueFont);
                if (!fromTop)
                {
                    ScreenLabelY += separatorHeight + _itemheightAsInt + separatorHeight / 2;
                }
                else
                {
                    ScreenLabelY += -_itemheightAsInt + separatorHeight / 2;
                }
                screenRectText.Location = new System.Drawing.Point((int)ScreenLabelX, (int)ScreenLabelY);
                // Intermediate labels are queued only when DXC returns false for their rectangle
                // against the measurers already queued, and only when step i-1 allows a label.
                if (i < PaletteSize - 1 && !this.DXC(measurers, screenRectText))
                {
                    if (steps[i - 1].m_bShowLegendLabel)
                    {
                        measurers.Add(new TextMeasurer(sLabeltext, screenRectText));
                        texts.Add(new FormattedText(scale, null, sLabeltext, new PointFloat(ScreenLabelX, ScreenLabelY), valueFont, valueColor, Alignment.Far,
                            Alignment.Center, 0, ref measurers[measurers.Count - 1].m_rc));
                    }
                }
                else if (i == PaletteSize - 1)
                {
                    // At the last boundary, the label must also pass DXC against the rectangle of
                    // the maximum label, which sits near the top of the scale.
                    var _hasss = steps[PaletteSize - 1].m_dMaxValue;
                    string sMaxText = FormatPaletteValue(series, _hasss);
                    System.Drawing.Rectangle screenRectText2 = m_rd.FJ(sMaxText, valueFont);
                    // This position is used only for the DXC check against the maximum label; it
                    // is half its text height below or above scaleTop plus spacing.
                    float ScreenLabelY2 = (((float)y + scaleTop) + spacing);
                    if (fromTop)
                    {
                        ScreenLabelY2 += screenRectText2.Height / 2f;
                    }
                    else
                    {
                        ScreenLabelY2 -= screenRectText2.Height / 2f;
                    }
                    screenRectText2.Location = new System.Drawing.Point((int)ScreenLabelX, (int)ScreenLabelY2);
                    if (steps[i - 1].m_bShowLegendLabel && !this.DXC(measurers, screenRectText)) //max
                    {
                        // A one-element list lets DXC compare the boundary label with the maximum
                        // label's rectangle alone.
                        List<TextMeasurer> rects = new List<TextMeasurer>();
                        rects.Add(new TextMeasurer(sLabeltext, screenRectText));
                        if (!this.DXC(rects, screenRectText2))
                        {
                            measurers.Add(new TextMeasurer(sLabeltext, screenRectText));
                            texts.Add(new FormattedText(scale, null, sLabeltext, new PointFloat(ScreenLabelX, ScreenLabelY), valueFont, valueColor, Alignment.Far,
                                Alignment.Center, 0, ref measurers[measurers.Count - 1].m_rc));
                        }
                    }
                }
                // Going down, offsetY moves past the separator that follows the band just drawn.
                if (fromTop)
                {
                    offsetY += separatorHeight;
                }
            }

            // After the loop, _rc holds the last band. Going up, its top edge becomes the frame
            // top and the maximum label position. Going down, its bottom edge becomes the frame
            // bottom and the label position.
            if (!fromTop)
            {
                _gy3 = _rc.Y;
                ScreenLabelY = _gy3;
            }
            else
            {
                _gy3 += border;
                _gy2 = _rc.Y + _rc.Height;
                ScreenLabelY = _gy2;
            }
            // The maximum label depends only on the last step's flag and is not checked with DXC.
            if (steps[PaletteSize - 1].m_bShowLegendLabel)
            {
                sLabeltext = FormatPaletteValue(series, steps[PaletteSize - 1].m_dMaxValue);
                screenRectText = m_rd.FJ(sLabeltext, valueFont);
                measurers.Add(new TextMeasurer(sLabeltext, Rectangle.Empty));
                texts.Add(new FormattedText(scale, null, sLabeltext, new PointFloat(ScreenLabelX, ScreenLabelY), valueFont, valueColor, Alignment.Far,
                    Alignment.Center, 0, ref measurers[measurers.Count - 1].m_rc));
            }
            //Frames
            LineStyle lineScaleBorder = new LineStyle(null);
            // The frame coordinates lie half a border width outside the bar, so the border line is
            // centred on the bar edge.
            float _gy0 = _gy3 - border / 2;
            float _gx0 = ((float)scaleLeft - border / 2);
            float _gx1 = (((float)scaleLeft) + scaleWidth + border / 2);
            float gy3 = _gy2 + border / 2;
            lineScaleBorder.m_color = scale.m_scaleBorderColor;
            lineScaleBorder.m_fWidth = border;
            lineScaleBorder.m_enumPattern = LinePattern.Solid;
            lineScaleBorder.m_enumAntiAliasing = LineAntialias.None;
            lineScaleBorder.m_enumJointMitering = LineJointMitering.Mitered;
            // Taken as consecutive pairs, the eight points form the top, right, bottom and left
            // edges. The horizontal edges are extended by a further half border on each side so
            // the corners are covered.
            this.m_rd.WI(this.m_rd.ZG(new PointFloat[] {
                new PointFloat(_gx0 - border / 2, _gy0),
                new PointFloat(_gx1 + border / 2, _gy0),
                new PointFloat(_gx1, _gy0),
                new PointFloat(_gx1, gy3),
                new PointFloat(_gx0 - border / 2, gy3),
                new PointFloat(_gx1 + border / 2, gy3),
                new PointFloat(_gx0, gy3),
                new PointFloat(_gx0, _gy0)
            }, true, lineScaleBorder, true, false));
        }


        /// <summary>
        /// Formats a palette value for its series. Surface series use their ZI axis: the MTB text,
        /// or FormatAxisValue when that text is null or empty. Other series use their value type
        /// and legend format. Value types not listed give an empty string, and any exception gives
        /// "Error".
        /// </summary>
        private static string FormatPaletteValue(object series, double value)
        {
            string text = "";
            try
            {
                if (series is SurfaceSeries3DBase)
                {
                    SurfaceSeries3DBase _ssb = series as SurfaceSeries3DBase;
                    AxisBase _axis3d = _ssb.ZI;
                    text = _axis3d.MTB(value);
                    if (text == null || text.Length == 0)
                    {
                        text = _axis3d.FormatAxisValue(value, _axis3d.m_strLabelsTimeFormat, _axis3d.m_strLabelsNumberFormat);
                    }
                }
                else
                {
                    AxisValueType meAxisValueType = AxisValueType.Number;
                    // This default is used when the series is neither an intensity series nor a
                    // persistent intensity layer.
                    string _numberFormat = "4";
                    if (series is IntensitySeriesBase)
                    {
                        var _isb = series as IntensitySeriesBase;
                        meAxisValueType = _isb.m_valueType;
                        _numberFormat = _isb.m_strLegendBoxValuesFormat;
                    }
                    else if (series is PersistentSeriesRenderingIntensityLayer)
                    {
                        var _psri = series as PersistentSeriesRenderingIntensityLayer;
                        meAxisValueType = _psri.m_valueType;
                        _numberFormat = _psri.m_strLegendBoxValuesFormat;
                    }
                    switch (meAxisValueType)
                    {
                        case AxisValueType.Number:
                            text = value.ToString(_numberFormat);
                            break;
                        case AxisValueType.Time:
                        case AxisValueType.DateTime:
                            // Negative times are written as a minus sign followed by the absolute
                            // value. For example, -90 formats 90 seconds with "-" in front.
                            if (value < 0)
                            {
                                text = "-";
                                value = -value;
                            }
                            TimeSpan tsd = TimeSpan.FromSeconds(value);
                            // The seconds are turned into ticks counted from DateTime.MinValue, so
                            // the result shows the value as a time span from that start.
                            DateTime _tdate = new DateTime(tsd.Ticks);
                            // A format string of one character or less is ignored, and the default
                            // DateTime text is used instead.
                            if (1 < _numberFormat.Length)
                            {
                                text += _tdate.ToString(_numberFormat);
                            }
                            else
                            {
                                text += _tdate.ToString();
                            }
                            break;
                        case AxisValueType.MapCoordsDegrees:
                        case AxisValueType.MapCoordsDegNESW:
                        case AxisValueType.MapCoordsDegMinSecNESW:
                        case AxisValueType.MapCoordsDegPadMinSecNESW:
                            // Map coordinate types are formatted by AxisBase.KTB with the Y
                            // dimension.
                            text = AxisBase.KTB(value, _numberFormat, AxisDimension.Y, 1e-300, meAxisValueType);
                            break;

                    }
                }

            }
            catch (Exception)
            {
                text = "Error";
            }

            return text;
        }


        /// <summary>
        /// Returns the surface scale of a 3D legend box or the intensity scale of an XY legend box,
        /// and null for any other legend box.
        /// </summary>
        private LegendBoxSurfaces GetSurfaceScale(LegendBoxBase legendBox)
        {
            LegendBoxSurfaces scale = null;
            if (((legendBox) is LegendBox3D))
            {
                {
                    scale = ((LegendBox3D)((legendBox) as LegendBox3D)).m_legendBoxSurfaceScale;
                }
            }
            else if (((legendBox) is LegendBoxXY))
            {
                {
                    scale = ((LegendBoxXY)((legendBox) as LegendBoxXY)).m_legendBoxIntensityScale;
                }
            }
            return scale;
        }


        /// <summary>
        /// With FromSurfacePoints, the width is cut into UY.Length - 1 equal slices. Each slice is
        /// filled from UY[i] to UY[i+1]; for example, width 100 with five entries gives four
        /// 25-pixel slices. Any other style fills the whole rectangle once. The fill colours are
        /// overwritten on the passed Fill.
        /// </summary>
        private void FillScaleStepHorizontal(SurfaceFillStyle fillStyle, RectangleF rect, Fill fill, RectangleF clipRect)
        {
            if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
            {
                float _fThumbStepHax = ((float)rect.Width / (UY.Length - 1));
                float _fThumbX = rect.X;
                for (int i = 0; i < UY.Length - 1; i++)
                {
                    RectangleF _rcStep = new RectangleF(_fThumbX, rect.Y, _fThumbStepHax, rect.Height);
                    fill.m_color = UY[i];
                    fill.m_colorGradient = UY[i + 1];
                    this.NMC(_rcStep, fill, true, clipRect);
                    _fThumbX += _fThumbStepHax;
                }

            }
            else
            {
                this.NMC(rect, fill, true, clipRect);
            }
        }
        /// <summary>
        /// Vertical form of the step fill. Here the height is cut into slices, and each slice runs
        /// from UY[i+1] to UY[i], which reverses the colour order compared with the horizontal
        /// form.
        /// </summary>
        private void FillScaleStepVertical(SurfaceFillStyle fillStyle, RectangleF rect, Fill fill, RectangleF clipRect)
        {
            if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
            {
                float _fThumbStepVert = rect.Height / (UY.Length - 1);
                float _fThumbY = rect.Y;
                for (int i = 0; i < UY.Length - 1; i++)
                {
                    RectangleF _rcStep = new RectangleF(rect.X, _fThumbY, rect.Width, _fThumbStepVert);
                    fill.m_color = UY[i + 1];
                    fill.m_colorGradient = UY[i];
                    this.NMC(_rcStep, fill, true, clipRect);
                    _fThumbY += _fThumbStepVert;
                }
            }
            else
            {
                NMC(rect, fill, true, clipRect);
            }
        }
    }
}
