/*
 * Builds draw data for legend sample swatches of 3D surface, waterfall and intensity series, and
 * holds chart-control helpers for painting legend boxes, tearing down draw data, restoring the
 * rendering engine, dispatching events and setting hint text. The sample builders FNC, GNC, HNC,
 * INC and JNC each take a pixel rectangle and step sizes and return a new list of line or point
 * draw data made through the current engine m_rd, so m_rd must be set before any of them is
 * called. KNC and LNC choose the colour a series gives its legend entry. MNC paints a legend box
 * background through NNC or GCD and leaves a clip rectangle on the box for the contents drawn
 * after it. ONC, SFC and RFC pass one call on to each view that exists, and PNC puts the original
 * engine back and queues RDD through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.ViewXY;
using A;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate :
      UserControl,
      IChartNode,
      JE
    {
        /// <summary>
        /// Draws a wireframe sample whose colour follows vertical position through the colours in
        /// QB. It first draws one horizontal line per stepY across the full width, then for each
        /// column at stepX a chain of vertical segments, each coloured by the y where it starts.
        /// The height is split into QB.Length - 1 equal zones, and a position inside zone k blends
        /// QB[k] towards QB[k+1].
        /// </summary>
        private List<object> FNC(float left, float top, float width, float height, float stepX, float stepY, SurfaceWireframeType3D m_enumWireFrame, LineStyle m_lineStyle)
        {
            List<object> drawDataList = new List<object>();

            Color colorBegin = Color.Red;
            Color colorEnd = Color.Violet;

            PointFloat[] arrayPoint = new PointFloat[2];

            int colorCount = QB.Length;

            // With QB.Length 3 and height 100, each zone is 50 pixels tall; QB.Length must be at
            // least 2 for this to be a finite size.
            float zoneHeight = height / (colorCount - 1);
            float zoneStart = top;

            int zoneIndex = 0;

            for (float j = top; j < top + height; j += stepY)
            {
                // Moves to the next zone once j has passed the current zone end; it advances at
                // most one zone per row, so the zone keeps up only while stepY is no larger than
                // zoneHeight.
                if (zoneStart + zoneHeight < j)
                {
                    zoneStart += zoneHeight;
                    zoneIndex++;
                }

                // Percentage through the current zone: j = 60 with zoneStart 50 and zoneHeight 50
                // gives 20, so the line is 20 percent of the way along the blend from QB[1] to
                // QB[2].
                double iPercent = (j - zoneStart) / zoneHeight * 100;

                colorBegin = QB[zoneIndex];
                colorEnd = QB[zoneIndex + 1];

                arrayPoint[0] = new PointFloat(left, j);
                arrayPoint[1] = new PointFloat(left + width, j);

                drawDataList.Add(m_rd.MakeLineDrawData(arrayPoint, true, m_lineStyle.m_fWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, (colorBegin.CalculateGradient(colorEnd, iPercent)).ToArgb(), (LineJointMitering)m_lineStyle.KO, true, false));
            }

            // Zone tracking restarts at the top for every column, because each column walks the
            // full height again.
            for (float i = left; i < left + width; i += stepX)
            {
                zoneStart = top;
                zoneIndex = 0;
                for (float j = top; j < top + height; j += stepY)
                {
                    // Pulls the final segment back so it ends exactly at top + height; after this
                    // step j += stepY reaches top + height and the inner loop ends. Example: top
                    // 0, height 10, stepY 4 gives segments starting at 0, 4 and then 6 instead of
                    // 8.
                    if (top + height < j + stepY)
                    {
                        j = top + height - stepY; // For last loop.
                    }

                    if (zoneStart + zoneHeight < j)
                    {
                        zoneStart += zoneHeight;
                        zoneIndex++;
                    }

                    double iPercent = (j - zoneStart) / zoneHeight * 100;

                    colorBegin = QB[zoneIndex];
                    colorEnd = QB[zoneIndex + 1];

                    arrayPoint[0] = new PointFloat(i, j);
                    arrayPoint[1] = new PointFloat(i, j + stepY);

                    drawDataList.Add(m_rd.MakeLineDrawData(arrayPoint, true, m_lineStyle.m_fWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, (colorBegin.CalculateGradient(colorEnd, iPercent)).ToArgb(), (LineJointMitering)m_lineStyle.KO, true, false));
                }
            }

            return drawDataList;
        }

        /// <summary>
        /// Builds one point draw data of dots laid on a stepX by stepY grid inside the rectangle.
        /// The colour is dotsColor for plain Dots, otherwise the palette step at iPalletteStep, or
        /// red when that index is past the list. For the two paletted dot types with
        /// usePaletteGradient set, each column or row blends from the previous palette step towards
        /// that colour. byColumns walks columns from the right, SrcOrder walks rows from the top,
        /// and the remaining case walks rows from the bottom.
        /// </summary>
        private List<object> GNC(bool byColumns, float left, float top, float stepX, float stepY, float width, float height, SurfaceWireframeType3D m_enumWireFrame, Color dotsColor, List<PaletteStep> PaletteSteps, int iPalletteStep, bool usePaletteGradient, bool SrcOrder)
        {
            List<object> drawDataList = new List<object>();

            Color paletteColor = iPalletteStep < PaletteSteps.Count ? PaletteSteps[iPalletteStep].m_color : Color.Red;
            // With no previous step the low end equals paletteColor, so the gradient becomes a
            // single colour.
            Color paletteColorLow = 1 <= iPalletteStep ? PaletteSteps[iPalletteStep - 1].m_color : paletteColor;

            // Per-axis counts are truncated and include one extra, so the arrays hold at least as
            // many dots as the loops below place; for width 20 and stepX 5, loopX is 5 while the
            // byColumns loop places 4 columns. Entries past iPoint keep their default values.
            float loopX = (int)(width / stepX + 1f);
            float loopZ = (int)(height / stepY + 1f);
            int MaxCount = (int)(Math.Max(1f, loopX) * Math.Max(1f, loopZ));

            // Only the two paletted dot types keep the caller's usePaletteGradient; every other
            // type is drawn in one colour.
            switch (m_enumWireFrame)
            {
                case SurfaceWireframeType3D.DotsPalettedByY:
                case SurfaceWireframeType3D.DotsPalettedByValue:
                    break;

                default:
                    usePaletteGradient = false;
                    break;
            }

            PointFloat[] points = new PointFloat[MaxCount];
            Color[] colors = new Color[MaxCount];

            // dotColor is paletteColor unless the type is plain Dots, and the gradient branches
            // below overwrite it once per column or row.
            Color dotColor = paletteColor;
            if (m_enumWireFrame == SurfaceWireframeType3D.Dots)
            {
                dotColor = dotsColor;
            }
            double dCounter = 0;
            int iPoint = 0;

            if (byColumns)
            {
                // Columns run from x = width back towards 0 and stop once a dot centre would fall
                // at or left of left, and each column gets one colour. The gradient therefore runs
                // across columns, with dPercent as the column counter over loopX.
                for (float x = width; x - stepX / 2f > 0; x -= stepX)
                {
                    if (usePaletteGradient)
                    {
                        // Example: with loopX 5 the four columns get 0, 20, 40 and 60 percent, so
                        // the blend value never reaches 100.
                        double dPercent = 100 * dCounter / loopX;
                        dotColor = paletteColorLow.CalculateGradient(paletteColor, dPercent);
                        dCounter++;
                    }

                    for (float z = 0; z < height; z += stepY)
                    {
                        colors[iPoint] = dotColor;
                        // Within a column the dots go from the top edge down, offset half a step
                        // on both axes, so each dot sits at a cell centre.
                        points[iPoint++] = new PointFloat(left + x - stepX / 2f, top + z + stepY / 2f);
                    }
                }
            }
            else if (SrcOrder)
            {
                // Rows run downward from z = 0, and each dot is placed half a step above its row
                // line, so the first row lies at top - stepY / 2.
                for (float z = 0; z < height; z += stepY)
                {
                    if (usePaletteGradient)
                    {
                        double dPercent = 100 * dCounter / loopZ;
                        dotColor = paletteColorLow.CalculateGradient(paletteColor, dPercent);
                        dCounter++;
                    }

                    for (float x = 0; x < width; x += stepX)
                    {
                        colors[iPoint] = dotColor;
                        points[iPoint++] = new PointFloat(left + x + stepX / 2f, top + z - stepY / 2f);
                    }
                }
            }
            else
            {
                // Rows run from z = height back towards 0 and stop once a dot would fall at or
                // above top. The bottom row comes first, so with the gradient on it takes dPercent
                // 0.
                for (float z = height; z - stepY / 2f > 0; z -= stepY)
                {
                    if (usePaletteGradient)
                    {
                        // Calculate %
                        double dPercent = 100 * dCounter / loopZ;
                        dotColor = paletteColorLow.CalculateGradient(paletteColor, dPercent);
                        dCounter++;
                    }

                    for (float x = 0; x < width; x += stepX)
                    {
                        colors[iPoint] = dotColor;
                        points[iPoint++] = new PointFloat(left + x + stepX / 2f, top + z - stepY / 2f);
                    }
                }
            }

            // All dots go into a single point draw data, so the returned list always has exactly
            // one element.
            drawDataList.Add(m_rd.MakePointDrawData(points, colors));

            return drawDataList;
        }

        /// <summary>
        /// Builds one point draw data of dots on a stepX by stepY grid, each coloured by its
        /// position blended through the colours in QB. With byColumns the blend runs down each
        /// column over the height. Otherwise it runs along each row over the width, and rows are
        /// taken from the bottom up. The zones split the same way as in FNC.
        /// </summary>
        private List<object> HNC(bool byColumns, float left, float top, float width, float height, float stepX, float stepY)
        {
            List<object> drawDataList = new List<object>();

            Color colorBegin = Color.Red;
            Color colorEnd = Color.Violet;

            float loopX = (int)(width / stepX + 1f);
            float loopZ = (int)(height / stepY + 1f);
            int MaxCount = (int)(Math.Max(1f, loopX) * Math.Max(1f, loopZ));
            PointFloat[] points = new PointFloat[MaxCount];
            Color[] colors = new Color[MaxCount];
            int iPoint = 0;
            int colorCount = QB.Length;

            if (byColumns)
            {
                // Example: height 90 with QB.Length 4 gives zones of 30, so a dot row at j = 40
                // with stepY 10 falls in zone 1, at 33 percent of the blend from QB[1] to QB[2].
                float zoneSize = height / (colorCount - 1);

                for (float i = 0; i < width; i += stepX)
                {
                    float zoneStart = 0;
                    int zoneIndex = 0;
                    // The bound height - stepY / 2 drops a last row whose dot centre would fall on
                    // or past the bottom edge.
                    for (float j = 0; j < height - stepY / 2f; j += stepY)
                    {
                        if (zoneStart + zoneSize < j)
                        {
                            zoneStart += zoneSize;
                            zoneIndex++;
                        }

                        double iPercent = (j - zoneStart) / zoneSize * 100;

                        colorBegin = QB[zoneIndex];
                        colorEnd = QB[zoneIndex + 1];

                        colors[iPoint] = colorBegin.CalculateGradient(colorEnd, iPercent);
                        // Dot x is left + i + stepX / 2, so the first column sits half a step in
                        // from the left edge.
                        points[iPoint++] = new PointFloat(left + i + stepX / 2f, top + j + stepY / 2f);
                    }
                }
            }
            else
            {
                float zoneSize = width / (colorCount - 1);

                // Rows start at the bottom (j = height) and stop before a dot centre reaches top.
                // Zone tracking restarts for each row because here the blend runs along x.
                for (float j = height; j - stepY / 2f > 0; j -= stepY)
                {
                    float zoneStart = 0;
                    int zoneIndex = 0;
                    for (float i = 0; i < width; i += stepX)
                    {
                        if (zoneStart + zoneSize < i)
                        {
                            zoneStart += zoneSize;
                            zoneIndex++;
                        }

                        double iPercent = (i - zoneStart) / zoneSize * 100;

                        colorBegin = QB[zoneIndex];
                        colorEnd = QB[zoneIndex + 1];

                        colors[iPoint] = colorBegin.CalculateGradient(colorEnd, iPercent);
                        points[iPoint++] = new PointFloat(left + i + stepX / 2f, top + j - stepY / 2f);
                    }
                }
            }

            drawDataList.Add(m_rd.MakePointDrawData(points, colors));

            return drawDataList;
        }

        /// <summary>
        /// Draws a wireframe sample of vertical lines at each stepX and horizontal lines at each
        /// stepY, with y running from top - 1 towards smaller values over the height. Plain
        /// Wireframe uses the line style colour. The two paletted wireframe types take the palette
        /// step colour and, when usePaletteGradient is on, colour each segment by blending between
        /// the previous step and that step. swapColors exchanges which colour sits at each end of
        /// the blend.
        /// </summary>
        private List<object> INC(float left, float top, float width, float height, float stepX, float stepY, SurfaceWireframeType3D m_enumWireFrame, List<PaletteStep> paletteSteps, int paletteStepIndex, LineStyle m_lineStyle, bool usePaletteGradient, bool swapColors)
        {
            List<object> drawDataList = new List<object>();

            // An out-of-range paletteStepIndex falls back to red, and index 0 makes endColor equal
            // to bgColor, so the gradient is a single colour.
            Color bgColor = paletteSteps.Count > paletteStepIndex ? paletteSteps[paletteStepIndex].m_color : Color.Red;

            Color endColor = 1 > paletteStepIndex ? bgColor : paletteSteps[paletteStepIndex - 1].m_color;

            double dCounter = 0;

            // stepCount is fractional when height is not a multiple of stepY; both line groups
            // divide dCounter by it, so step n gets 100 * n * stepY / height percent.
            double stepCount = height / stepY;

            //set color
            if (m_enumWireFrame == SurfaceWireframeType3D.Wireframe)
            {
                usePaletteGradient = false;
                bgColor = m_lineStyle.m_color;
            }
            else if (m_enumWireFrame == SurfaceWireframeType3D.WireframePalettedByY || m_enumWireFrame == SurfaceWireframeType3D.WireframePalettedByValue)
            {
                // Sets the line style colour to the palette colour, which the branches without a
                // gradient below draw with.
                m_lineStyle.m_color = bgColor;

                if (swapColors)
                {
                    // Holds the old bgColor as a new Color built from its ARGB value, so the two
                    // ends can trade places.
                    Color pc2 = Color.FromArgb(bgColor.ToArgb());
                    bgColor = endColor;
                    endColor = pc2;
                }
            }

            PointFloat[] p = new PointFloat[2];
            // Everything in this method is drawn from one pixel above the given top.
            top -= 1;
            float originalStepY = stepY;
            for (float i = left; i < left + width; i = i + stepX)
            {
                if (usePaletteGradient)
                {
                    dCounter = 0;
                    // Caps the segment length at the sample height so one segment can span it.
                    // stepY stays changed for the rest of this loop and is restored from
                    // originalStepY before the horizontal lines are drawn.
                    if (height < stepY)
                    {
                        stepY = height;
                    }
                    bool bFirstLoop = true;
                    // bFirstLoop is cleared on the clamped last segment and ends the walk there.
                    // Example: top 100 after the shift, height 10, stepY 4: segments start at 100,
                    // 96 and then 94 instead of 92, so the last one ends at 90.
                    for (float j = top; (top - height) < j && bFirstLoop; j -= stepY)
                    {
                        if ((j - stepY) < (top - height))
                        {
                            j = top - height + stepY;
                            bFirstLoop = false;
                        }

                        // dCounter was reset for this vertical line, so every column repeats the
                        // same blend from its first segment on.
                        double dPercent = 100 * dCounter / stepCount;

                        p[0] = new PointFloat(i, j);
                        p[1] = new PointFloat(i, j - stepY);

                        drawDataList.Add(m_rd.MakeLineDrawData(p, true, m_lineStyle.m_fWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, (endColor.CalculateGradient(bgColor, dPercent)).ToArgb(), (LineJointMitering)m_lineStyle.KO, true, false));
                        dCounter++;
                    }
                }
                else
                {
                    p[0] = new PointFloat(i, top);
                    p[1] = new PointFloat(i, top - height);

                    // Without the gradient each vertical line is one stroke from top to top -
                    // height.
                    drawDataList.Add(m_rd.MakeLineDrawData(p, true, m_lineStyle.m_fWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, m_lineStyle.m_color.ToArgb(), (LineJointMitering)m_lineStyle.KO, true, false));
                }
            }
            dCounter = 0;
            stepY = originalStepY;
            // Horizontal lines run from top towards smaller y while still above top - height, so
            // no line is drawn at top - height itself.
            for (float j = top; (top - height) < j; j -= stepY)
            {
                p[0] = new PointFloat(left, j);
                p[1] = new PointFloat(left + width, j);

                if (usePaletteGradient)
                {
                    double dPercent = 100 * dCounter / stepCount;

                    drawDataList.Add(m_rd.MakeLineDrawData(p, true, m_lineStyle.m_fWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, (endColor.CalculateGradient(bgColor, dPercent)).ToArgb(), (LineJointMitering)m_lineStyle.KO, true, false));
                    dCounter++;
                }
                else
                {
                    drawDataList.Add(m_rd.MakeLineDrawData(p, true, m_lineStyle.m_fWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, m_lineStyle.m_color.ToArgb(), (LineJointMitering)m_lineStyle.KO, true, false));
                }
            }

            return drawDataList;
        }

        /// <summary>
        /// Draws a wireframe sample with y growing from top to top + height: horizontal lines at
        /// each stepY, then vertical lines at each stepX. Palette colour handling matches INC
        /// except that there is no swap. With usePaletteGradient, each horizontal line is split
        /// into stepX segments blended by x position, and each vertical line is coloured by its
        /// column index.
        /// </summary>
        private List<object> JNC(float left, float top, float width, float height, float stepX, float stepY, SurfaceWireframeType3D m_enumWireFrame, List<PaletteStep> paletteSteps, int paletteStepIndex, LineStyle m_lineStyle, bool usePaletteGradient)
        {
            List<object> drawDataList = new List<object>();

            Color bgColor = paletteSteps.Count > paletteStepIndex ? paletteSteps[paletteStepIndex].m_color : Color.Red;
            Color endColor = 1 > paletteStepIndex ? bgColor : paletteSteps[paletteStepIndex - 1].m_color;

            //set color
            if (m_enumWireFrame == SurfaceWireframeType3D.Wireframe)
            {
                usePaletteGradient = false;
                bgColor = m_lineStyle.m_color;
            }
            else if (m_enumWireFrame == SurfaceWireframeType3D.WireframePalettedByY || m_enumWireFrame == SurfaceWireframeType3D.WireframePalettedByValue)
            {
                m_lineStyle.m_color = bgColor;
            }

            PointFloat[] p = new PointFloat[2];
            double dCounter = 0;
            // Example: width 50 and stepX 10 give stepCount 5, so successive segments or columns
            // take 0, 20, 40, 60 and 80 percent.
            double stepCount = width / stepX;
            for (float j = top; j < top + height; j += stepY)
            {
                if (usePaletteGradient)
                {
                    dCounter = 0;
                    // The walk stops one pixel short of the right edge, and the clamp pulls the
                    // last segment back so it ends at left + width - 1. Example: left 0, width 25,
                    // stepX 10: segments start at 0, 10 and then 14 instead of 20, and the last
                    // ends at 24.
                    for (float i = left; i < left + width - 1; i += stepX)
                    {
                        if (left + width - 1 < i + stepX)
                        {
                            i = left + width - stepX - 1; // For last loop.
                        }

                        double dPercent = 100 * dCounter / stepCount;

                        p[0] = new PointFloat(i, j);
                        p[1] = new PointFloat(i + stepX, j);
                        drawDataList.Add(m_rd.MakeLineDrawData(p, true, m_lineStyle.m_fWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, (endColor.CalculateGradient(bgColor, dPercent)).ToArgb(), (LineJointMitering)m_lineStyle.KO, true, false));
                        dCounter++;
                    }
                }
                else
                {
                    p[0] = new PointFloat(left, j);
                    p[1] = new PointFloat(left + width, j);

                    drawDataList.Add(m_rd.MakeLineDrawData(p, true, m_lineStyle.m_fWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, m_lineStyle.m_color.ToArgb(), (LineJointMitering)m_lineStyle.KO, true, false));
                }
            }

            dCounter = 0;
            stepCount = width / stepX;
            // Vertical lines span the full height; their gradient counts columns, not segments.
            for (float i = left; i < left + width; i += stepX)
            {
                p[0] = new PointFloat(i, top);
                p[1] = new PointFloat(i, top + height);

                if (usePaletteGradient)
                {
                    double dPercent = 100 * dCounter / stepCount;

                    drawDataList.Add(m_rd.MakeLineDrawData(p, true, m_lineStyle.m_fWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, (endColor.CalculateGradient(bgColor, dPercent)).ToArgb(), (LineJointMitering)m_lineStyle.KO, true, false));
                    dCounter++;
                }
                else
                {
                    drawDataList.Add(m_rd.MakeLineDrawData(p, true, m_lineStyle.m_fWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, m_lineStyle.m_color.ToArgb(), (LineJointMitering)m_lineStyle.KO, true, false));
                }
            }

            return drawDataList;
        }

        /// <summary>
        /// Get color from chart.
        /// </summary>
        private Color KNC(object series, List<PaletteStep> paletteSteps, int index)
        {
            // Starts from the series' contour line colour and switches to paletteSteps[index] when
            // the series draws paletted contours, so index must lie inside paletteSteps in those
            // cases. Mesh, grid and waterfall series are tested before SurfaceSeries3DBase, so an
            // object matching several tests takes the first branch. Any other object, null
            // included, returns white.
            Color colTemp = Color.White;

            if (series is SurfaceMeshSeries3D)
            {
                SurfaceMeshSeries3D caamtemp = series as SurfaceMeshSeries3D;
                colTemp = caamtemp.m_colorContourLine;

                // The palette colour is used whenever VHC() returns true for this mesh series.
                if (caamtemp.VHC())
                {
                    colTemp = paletteSteps[index].m_color;
                }
            }
            else if (series is SurfaceGridSeries3D)
            {
                SurfaceGridSeries3D artemp = series as SurfaceGridSeries3D;
                colTemp = artemp.m_colorContourLine;

                if (artemp.VHC())
                {
                    colTemp = paletteSteps[index].m_color;
                }
            }
            else if (series is WaterfallSeries3D)
            {
                WaterfallSeries3D raTemp = series as WaterfallSeries3D;
                colTemp = raTemp.m_colorContourLine;

                if (raTemp.m_contourLineStyle == WaterfallContourLineType.FastPalettedZones)
                {
                    colTemp = paletteSteps[index].m_color;
                }
            }
            else if (series is SurfaceSeries3DBase)
            {
                colTemp = (series as SurfaceSeries3DBase).m_colorContourLine;
            }
            else if (series is IntensitySeriesBase)
            {
                IntensitySeriesBase caTemp = series as IntensitySeriesBase;
                colTemp = caTemp.m_contourLineStyle.m_color;

                // Intensity series take the palette colour for both FastPalettedZones and
                // PalettedLine, while waterfall series take it only for FastPalettedZones.
                if (caTemp.m_contourLineType == ContourLineTypeXY.FastPalettedZones || caTemp.m_contourLineType == ContourLineTypeXY.PalettedLine)
                {
                    colTemp = paletteSteps[index].m_color;
                }
            }

            return colTemp;
        }

        /// <summary>
        /// Get color from chart.
        /// </summary>
        private Color LNC(object series, Color defaultColor)
        {
            // Picks a title colour by series kind, tested in this order, and returns defaultColor
            // for anything else, null included. XY series give the colour from WGC() rather than
            // from a title field.
            if (series is SeriesBaseXY)
            {
                return (series as SeriesBaseXY).WGC();
            }
            else if (series is BarSeries3D)
            {
                return (series as BarSeries3D).m_title.m_color;
            }
            else if (series is PointLineSeries3D)
            {
                return (series as PointLineSeries3D).m_title.m_color;
            }
            else if (series is SurfaceSeries3DBase)
            {
                return (series as SurfaceSeries3DBase).m_title.m_color;
            }
            else if (series is PersistentSeriesRenderingIntensityLayer)
            {
                return (series as PersistentSeriesRenderingIntensityLayer).m_titleItem.m_color;
            }

            // Other.
            return defaultColor;
        }
        /// <summary>
        /// Paints a legend box background at the given rectangle, then clips later drawing to that
        /// rectangle. The mouse-over look comes from changing the box's fill colours only while the
        /// background is painted; the saved copies are restored afterwards, so the stored fill
        /// never keeps the highlight. useDrawGroup sends the work through GCD and GN.YB instead of
        /// NNC and m_rd.SetClipRect, and skips the final HGD and LPC calls.
        /// </summary>
        private void MNC(LegendBoxBase legendBox, int x, int y, int width, int height, int margin, bool useDrawGroup = false)
        {
            Color cTemp = legendBox.m_fill.m_color;
            Color cGradTemp = legendBox.m_fill.m_colorGradient;
            if (legendBox.LO != MouseItemBase.ObjectMouseState.Idle)
            {
                if (legendBox.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    // Blink advances the counter ar on every paint and blends the main fill colour
                    // half way towards ad; the gradient colour is left as it is.
                    ar++;
                    legendBox.m_fill.m_color = legendBox.m_fill.m_color.CalculateGradient(ad, 50);
                }
                else if (legendBox.m_mouseHighlight == MouseOverHighlight.Simple)
                {
                    // Simple passes both the main and the gradient colour through ChartTools.I.
                    legendBox.m_fill.m_color = ChartTools.I(legendBox.m_fill.m_color);
                    legendBox.m_fill.m_colorGradient = ChartTools.I(legendBox.m_fill.m_colorGradient);
                }
            }

            if (useDrawGroup)
            {
                GCD(x, y, width, height, margin, ref legendBox.m_borderRect, legendBox.m_shadow, legendBox.m_iBorderWidth, legendBox.m_colorBorder, legendBox.m_fill);
            }
            else
            {
                NNC(x, y, width, height, margin, ref legendBox.m_borderRect, legendBox.m_shadow, legendBox.m_iBorderWidth, legendBox.m_colorBorder, legendBox.m_fill);
            }

            legendBox.FGD(x, y, width, height);
            // The saved colours go back only after FGD has run, so the highlight lasts through
            // both the background call and FGD.
            legendBox.m_fill.m_color = cTemp;
            legendBox.m_fill.m_colorGradient = cGradTemp;

            if (useDrawGroup)
            {
                GN.YB(new RectangleF(x, y, width, height));
            }
            else
            {
                m_rd.SetClipRect(new RectangleF(x, y, width, height));
            }

            // Auto-sized boxes and grouped drawing skip these two calls on m_rd.
            if (!legendBox.m_bAutoSize && !useDrawGroup)
            {
                legendBox.HGD(m_rd);
                legendBox.LPC(m_rd);
            }
        }

        /// <summary>
        /// Draw rectangle with shadow.
        /// </summary>
        internal void NNC(int x, int y, int width, int height, int margin, ref Rectangle borderRect, Shadow m_shadow, int borderWidth, Color colorBorder, Fill fillBackground)
        {
            // Sizes below LegendBoxBase.HR and IR are raised to those minimums before anything is
            // drawn.
            width = width < LegendBoxBase.HR ? LegendBoxBase.HR : width;
            height = height < LegendBoxBase.IR ? LegendBoxBase.IR : height;

            // The clip area adds margin on every side and grows by the absolute shadow offset; a
            // negative offset moves its origin left or up. Example: x 10, width 50, margin 2,
            // shadow offset -4 gives iSizeX 58 and iX 6, so the clip runs from 4 to 62 and covers
            // the shadow at 6 to 56 and the box at 10 to 60.
            int iSizeX = width + margin * 2;
            int iSizeY = height + margin * 2;

            int iX = x;
            int iY = y;

            if (m_shadow.m_bVisible)
            {
                iSizeX += Math.Abs(m_shadow.m_offset.m_iX);
                iSizeY += Math.Abs(m_shadow.m_offset.m_iY);

                if (m_shadow.m_offset.m_iX < 0)
                {
                    iX += m_shadow.m_offset.m_iX;
                }
                if (m_shadow.m_offset.m_iY < 0)
                {
                    iY += m_shadow.m_offset.m_iY;
                }
            }

            RectangleF clipRect = new RectangleF(iX - margin, iY - margin, iSizeX, iSizeY);

            PointFloat fillCenter;
            RectangleF fillRect;

            if (m_shadow.m_bVisible)
            {
                Fill fillTemp = new Fill(null);
                fillTemp.m_color = m_shadow.m_color;
                fillTemp.m_enumStyle = RectFillStyle.ColorOnly;
                fillTemp.m_enumGradientFillType = GradientFill.Solid;

                // The shadow is a temporary solid fill of the shadow colour, drawn at the box
                // rectangle moved by the offset and disposed straight after.
                EWC(new RectangleF(x + m_shadow.m_offset.m_iX, y + m_shadow.m_offset.m_iY, width, height), fillTemp, true, clipRect);
                fillTemp.Dispose();
            }

            // The background and border are drawn under the wider clip. The clip then narrows to
            // the box rectangle, which also goes back to the caller in borderRect.
            m_rd.SetClipRect(clipRect);

            fillCenter = new PointFloat(0.5f, 0.5f);
            fillRect = new RectangleF(x, y, width, height);

            FWC(fillRect, fillCenter, fillBackground, true, RectangleF.Empty, 0, BorderType.Inner, borderWidth, colorBorder, colorBorder, false);

            borderRect = new Rectangle(x, y, width, height);
            m_rd.SetClipRect(borderRect);
        }

        /// <summary>
        /// Calls RFC on each of the XY, 3D, polar and Smith views that exist; the pie view is not
        /// included.
        /// </summary>
        private void RFC()
        {
            if (m_viewXY != null)
            {
                m_viewXY.RFC();
            }
            if (m_view3D != null)
            {
                m_view3D.RFC();
            }
            if (m_viewPolar != null)
            {
                m_viewPolar.RFC();
            }
            if (m_viewSmith != null)
            {
                m_viewSmith.RFC();
            }
        }

        /// <summary>
        /// Calls SFC(false) on each existing view except the pie view, which gets JPC instead; ONC
        /// passes true to SFC for dispose reasons.
        /// </summary>
        internal void SFC()
        {
            if (m_view3D != null)
            {
                m_view3D.SFC(false);
            }
            if (m_viewPie3D != null)
            {
                m_viewPie3D.JPC();
            }
            if (m_viewXY != null)
            {
                m_viewXY.SFC(false);
            }
            if (m_viewPolar != null)
            {
                m_viewPolar.SFC(false);
            }
            if (m_viewSmith != null)
            {
                m_viewSmith.SFC(false);
            }
        }

        /// <summary>
        /// Releases or invalidates cached draw data across the views when an engine exists. A
        /// reason of RB.C or RB.F disposes event marker draw data, calls KUD on the 3D view and
        /// passes true to SFC. Any other reason keeps those objects and only marks marker vertex
        /// data dirty.
        /// </summary>
        internal void ONC(RB reason)
        {
            if (m_rd != null)
            {
                ExtensionsClass.BC(this, ref QD);

                bool disposeDrawData = reason == global::A.RB.C || reason == global::A.RB.F;

                if (m_viewXY != null)
                {
                    m_viewXY.QFC();
                    m_viewXY.SFC(disposeDrawData);
                    m_viewXY.QEC(reason);

                    if (m_viewXY.m_listChartEventMarkers != null)
                    {
                        foreach (ChartEventMarker chObj in m_viewXY.m_listChartEventMarkers ?? new List<ChartEventMarker>())
                        {
                            // Markers whose VS is not DrawData are left untouched in the dirty
                            // branch.
                            if (disposeDrawData)
                            {
                                DrawData.DisposeAndNull(ref chObj.VS);
                            }
                            else
                            {
                                if (chObj.VS is DrawData)
                                {
                                    chObj.VS.MarkVertexDataDirty();
                                }
                            }
                        }
                    }
                }

                if (m_view3D != null)
                {
                    m_view3D.JUD();
                    m_view3D.MVD();

                    if (disposeDrawData)
                    {
                        m_view3D.KUD();
                    }
                }

                if (m_viewPie3D != null)
                {
                    m_viewPie3D.QFC();
                }

                if (m_viewPolar != null)
                {
                    m_viewPolar.QFC();
                    m_viewPolar.SFC(disposeDrawData);
                }

                if (m_viewSmith != null)
                {
                    m_viewSmith.QFC();
                    m_viewSmith.SFC(disposeDrawData);
                    m_viewSmith.FreeMarkersDrawData(disposeDrawData);
                }

                if (VL != null)
                {
                    DrawData.DisposeAndNull(ref VL);
                }

                if (WL != null)
                {
                    DrawData.DisposeAndNull(ref WL);
                }
            }

            // Just in case.
            if (m_fillBackground != null)
            {
                // These disposals run even when m_rd is null, unlike the view cleanup above.
                DrawData.DisposeAndNull(ref m_fillBackground.T);
                DrawData.DisposeAndNull(ref m_fillBackground.U);
            }

            if (GL != null)
            {
                DrawData.DisposeAndNull(ref GL);
            }
        }

        /// <summary>
        /// Undoes a rendering-engine swap and queues RDD through BeginInvoke. It does nothing once
        /// the control is disposed, or while RD is non-null and Enabled.
        /// </summary>
        internal void PNC()
        {
            if (m_bDisposed)
            {
                return;
            }

            if (RD != null && RD.Enabled)
            {
                return;
            }

            // If the saved engine is the one already in use, there is nothing to swap back, and
            // clearing it keeps the block below from disposing the active engine.
            if (m_OrgEngine == m_rd && m_rd != null)
            {
                m_OrgEngine = null;
            }

            // Swaps m_rd back to m_OrgEngine, calls LLC(null), and only then disposes the engine
            // that had been in use.
            if (m_OrgEngine != null)
            {
                JPC(false);
                IRenderingEngine temp = m_rd;
                m_rd = m_OrgEngine;
                m_OrgEngine = null;

                LLC(null);
                temp.Dispose();
            }

            lock (TE)
            {
                // SE moves from GC.H to GC.A only when it holds GC.H, and the check and the set
                // happen together inside the lock on TE.
                if (SE == GC.H)
                {
                    SE = GC.A;
                }
            }

            // CMC runs on every call that gets past the early returns, whether or not RDD is
            // queued afterwards.
            CMC();

            // Returns before queuing when ZE is already HC.I, so repeated calls post RDD at most
            // once until ZE changes.
            if (ZE == HC.I)
            {
                return;
            }

            // BeginInvoke to avoid loss of thread synchronisation
            BeginInvoke(new MethodInvoker(RDD));

            ZE = HC.I; // We don't want to run this consecutively without a new RUN command.
        }

        /// <summary>
        /// Raises an event either by queuing it for after the draw or by invoking each handler at
        /// once. Returns false without doing anything when the delegate or SB is null, and true
        /// otherwise.
        /// </summary>
        internal bool QNC(Delegate eventDelegate, object[] args)
        {
            if (eventDelegate == null)
            {
                return false;
            }

            if (SB == null)
            {
                return false;
            }

            // Raise the event after draw?
            if (m_chartOptions != null && m_chartOptions.m_bRaiseEventsAfterDraw && DD != null)
            {
                // Queued entries keep the delegate and its arguments together; no handler is
                // called on this path.
                lock (DD)
                {
                    DD.Enqueue(new ID(eventDelegate, args));
                }
            }
            else
            {
                // Handlers are called one at a time through reflection, each inside its own try,
                // so one failing handler does not stop the rest. An exception thrown inside a
                // handler arrives as TargetInvocationException, is reported through GJC as a
                // recoverable error, and the loop moves on. Other exceptions from Invoke, such as
                // argument mismatches, are not caught here.
                Delegate[] invokeList = eventDelegate.GetInvocationList();
                int iCount = 0;
                if (invokeList != null)
                {
                    iCount = invokeList.Length;
                }

                for (int i = 0; i < iCount; i++)
                {
                    try
                    {
                        MethodInfo methodInfo = invokeList[i].Method;
                        object thi = invokeList[i].Target;

                        // Static handlers are invoked with a null target; an instance handler
                        // without a target is reported and skipped.
                        if (methodInfo != null && methodInfo.IsStatic)
                        {
                            methodInfo.Invoke(null, args);
                        }
                        else if (methodInfo == null || thi == null)
                        {
                            GJC(MessageSeverity.RecoverableError, MessageType.EventSystemError, "'methodInfo' or 'thi' is null!", "Check the references.", new StackTrace().ToString(), false, null);
                        }
                        else
                        {
                            methodInfo.Invoke(thi, args);
                        }
                    }
                    catch (TargetInvocationException)
                    {
                        GJC(MessageSeverity.RecoverableError, MessageType.EventSystemError, "Check the supplied event methods.", "The supplied method returned an error (not necessarily an error at this stage).", new StackTrace().ToString(), false, null);
                    }
                }
            }

            return true;
        }

        private void RNC()
        {
            // Draws a two-segment black polyline of width 1 from (200, 200) to (202, 200) to (202,
            // 202) through m_rd, and does nothing when m_rd is null.
            if (m_rd == null)
            {
                return;
            }

            PointFloat[] p;
            p = new PointFloat[3];
            p[0].X = 200.0f;
            p[0].Y = 200.0f;
            p[1].X = 202.0f;
            p[1].Y = 200.0f;
            p[2].X = 202.0f;
            p[2].Y = 202.0f;

            m_rd.DrawPolyLine(p, 1.0f, LinePattern.Solid, 1, LineAntialias.None, Color.Black.ToArgb(), LineJointMitering.None);
        }

        private void SNC(string text)
        {
            // YD is created on first use and reused after that; each call only updates its text
            // and its location at half of au and half of at, then hands it to LWC.
            if (YD == null)
            {
                YD = new EJ();
            }

            YD.MNB.m_strText = text;
            YD.MNB.m_pnLocation.m_fX = au / 2.0f;
            YD.MNB.m_pnLocation.m_fY = at / 2.0f;
            LWC(YD.MNB);
        }

        private void TNC()
        {
            // VD is created on first use and placed at half of au and half of at before LWC is
            // called.
            if (VD == null)
            {
                VD = new DJ();
            }

            VD.MNB.m_pnLocation.m_fX = au / 2.0f;
            VD.MNB.m_pnLocation.m_fY = at / 2.0f;
            LWC(VD.MNB);
        }

        private void UNC()
        {
            // WD is created on first use with this control passed in, and is placed lower than the
            // others, at three quarters of at.
            if (WD == null)
            {
                WD = new CJ(this);
            }

            WD.MNB.m_pnLocation.m_fX = au / 2.0f;
            WD.MNB.m_pnLocation.m_fY = at * 3.0f / 4.0f;
            LWC(WD.MNB);
        }

        private void VNC()
        {
            if (XD == null)
            {
                XD = new GJ(this);
            }

            // Subtracting half the item's width and height from au and at places its location that
            // far in from those values.
            XD.MNB.m_pnLocation.m_fX = au - XD.MNB.m_size.m_fWidth / 2.0f;
            XD.MNB.m_pnLocation.m_fY = at - XD.MNB.m_size.m_fHeight / 2.0f;

            LWC(XD.MNB);
        }
        private void WNC()
        {
            // Builds IE from the device description, engine name and feature level, and adds a
            // note when D2Dv11Supported is false.
            RenderDeviceInfo info = this.GetRenderDeviceInfo();
            IE = info.Description + "\nDirect3D Engine: " + info.EngineName + ", Feature Level: " + info.RenderDeviceFeatureLevel.ToString();
            if (!info.D2Dv11Supported)
            {
                IE += "\n(Neither Direct2D v1.0 or v1.1 supported, Direct3D 9 fallbacks used)";
            }
        }

        /// <summary>
        /// Update status text when hints are on.
        /// </summary>
        internal void XNC()
        {
            // FE is cleared only when m_chartOptions exists, then set to the first setup problem
            // found for the polar or XY view that SB holds; an empty FE means no hint. Hints apply
            // when ShowHints is Always, or DesignTime while JQC() returns true.
            if (m_chartOptions != null)
            {
                FE = "";
                if (m_chartOptions.m_ShowHints == HintsVisible.Always || (m_chartOptions.m_ShowHints == HintsVisible.DesignTime && JQC()))
                {
                    if (SB is ViewPolar)
                    {
                        if (m_viewPolar == null)
                        {
                            FE = "Select ViewPolar from UserInterface settings!";
                            return;
                        }

                        ViewPolar vpolar = SB as ViewPolar;

                        // A null TV counts as zero polar axes.
                        int iCount = vpolar.TV != null ? vpolar.TV.Count : 0;

                        if (iCount == 0)
                        {
                            FE = "Add at least one PolarAxis!";
                            return;
                        }
                    }
                    else if (SB is ViewXY)
                    {
                        if (m_viewXY == null)
                        {
                            FE = "Select ViewXY from UserInterface settings!";
                            return;
                        }

                        ViewXY vxy = SB as ViewXY;

                        int iCountAxis1 = vxy.m_listXAxes != null ? vxy.m_listXAxes.Count : 0;
                        int iCountAxis2 = vxy.m_listYAxes != null ? vxy.m_listYAxes.Count : 0;

                        // With both axis lists empty, one combined message is set. With only one
                        // empty, the message names the missing kind, XAxis or YAxis, both before
                        // and after the text from HM.C.
                        if (iCountAxis1 == 0 || iCountAxis2 == 0)
                        {
                            if (iCountAxis1 == 0 && iCountAxis2 == 0)
                            {
                                FE = "Add at least one XAxis and one YAxis!";
                                return;
                            }
                            else
                            {
                                string FEMessage = (iCountAxis1 == 0) ? "XAxis" : "YAxis";
                                FE = "Add at least one " + FEMessage + global::A.HM.C(13196) + FEMessage + "!";
                            }
                        }
                    }
                }
            }
        }
    }
}
