/*
 * Builds render-engine draw data for wireframe grids and dot grids, picks line and title colors
 * for series, paints legend box backgrounds and forwards calls to the chart's views. The grid
 * builders return lists of DrawData made through m_rd. They color each line or point in one of two
 * ways: by walking ColorSpectrumArray in equal segments, or by blending between two adjacent
 * palette steps according to the line index. Legend painting runs from dmwkw into dmwkx, or dmxcl
 * on the overlay path, which draws the shadow, fill and border and returns the box bounds. dmwkw
 * then restores the fill colors it changed for the mouse highlight and sets the final clip. The
 * m_rd clip state left after each paint decides where later drawing lands.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Arction.Wpf.Charting
{
    #region LightningChart
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        /// <summary>
        /// Builds line draw data for a grid with Y decreasing. Vertical lines run from originY - 1
        /// to originY - 1 - sizeY, and each row is drawn as stepX-long segments so every segment
        /// can take its own color. Color follows x across ColorSpectrumArray: the width is split
        /// into Length - 1 equal segments, and each x is blended between the two entries that bound
        /// its segment. The array needs at least two entries, because every step reads
        /// currentColorStep + 1.
        /// </summary>
        List<Arction.RenderingEngine.DrawData> dmwko(float originX, float originY, float sizeX, float sizeY, float stepX, float stepY, SurfaceWireframeType3D wireframeType, LineStyle lineStyle)
        {
            List<Arction.RenderingEngine.DrawData> data = new List<Arction.RenderingEngine.DrawData>();
            Arction.RenderingDefinitions.ColorRD color1 = Arction.RenderingDefinitions.ColorRD.Red;
            Arction.RenderingDefinitions.ColorRD color2 = Arction.RenderingDefinitions.ColorRD.Violet;
            const int count = 2;
            var points = new Arction.RenderingDefinitions.PointFloat[count];
            // The one-unit shift applies to every line below, both vertical and horizontal.
            originY = originY - 1;
            int paletteColorSteps = ColorSpectrumArray.Length;
            // Example: 5 spectrum entries and sizeX 100 give boundaryLength 25. Entries 0 and 1
            // then cover x 0 to 25, entries 1 and 2 cover 25 to 50, and so on.
            float boundaryLength = sizeX / (paletteColorSteps - 1);
            // currentBoundary holds the left edge of the spectrum segment that contains x, and
            // currentColorStep holds the first entry of that segment. Both only move forward, by
            // at most one segment per step.
            float currentBoundary = originX; int currentColorStep = 0; for (float x = originX; x < originX + sizeX; x += stepX)
            { if ((currentBoundary + boundaryLength) < x) { currentBoundary += boundaryLength; currentColorStep++; }
                // Percent is the position of x inside its segment, on a 0 to 100 scale. With
                // originX 0, boundaryLength 25 and x 30, the boundary has moved to 25, so percent
                // is 20 and the color lies between entries 1 and 2.
                double percent = ((double)(x - currentBoundary) / (double)boundaryLength) * 100.0; color1 = ColorSpectrumArray[currentColorStep];
                color2 = ColorSpectrumArray[currentColorStep + 1]; points[0] = new Arction.RenderingDefinitions.PointFloat(x, originY);
                points[1] = new Arction.RenderingDefinitions.PointFloat(x, originY - sizeY); data.Add(m_rd.MakeLineDrawData(points, true, (float)lineStyle.m_dWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, color1.CalculateGradient(color2, percent).ToArgb(), lineStyle.cjkkw));
            } for (float y = originY; y > (originY - sizeY); y -= stepY) {
                // Each row restarts the spectrum walk at originX, so every row gets the same
                // colors along x as the vertical lines.
                currentBoundary = originX;
                currentColorStep = 0;
                for (float x = originX; x < originX + sizeX; x += stepX)
                {
                    // When a segment would overrun the right edge, x is pulled back so that
                    // segment ends exactly at originX + sizeX; the loop increment then reaches the
                    // edge and stops. Example: with originX 0, sizeX 10 and stepX 4, the segments
                    // are 0 to 4 and 4 to 8, then x 8 is moved to 6 for the segment 6 to 10,
                    // colored at x 6.
                    if ((originX + sizeX) < (x + stepX)) { x = (originX + sizeX) - stepX; }
                    if ((currentBoundary + boundaryLength) < x) { currentBoundary += boundaryLength; currentColorStep++; }
                    double percent = ((double)(x - currentBoundary) / (double)boundaryLength) * 100.0;

                    color1 = ColorSpectrumArray[currentColorStep];
                    color2 = ColorSpectrumArray[currentColorStep + 1];
                    points[0] = new Arction.RenderingDefinitions.PointFloat(x, y);
                    points[1] = new Arction.RenderingDefinitions.PointFloat(x + stepX, y);
                    data.Add(m_rd.MakeLineDrawData(points, true, (float)lineStyle.m_dWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, color1.CalculateGradient(color2, percent).ToArgb(), lineStyle.cjkkw));
                }
            }
            return data;
        }

        /// <summary>
        /// Builds the same grid as dmwko, transposed and with y increasing from originY, with no
        /// one-unit shift. Full-width horizontal lines are drawn at each y, then each column is
        /// split into stepY segments. Color follows y across ColorSpectrumArray instead of x, with
        /// the same segment walk.
        /// </summary>
        List<Arction.RenderingEngine.DrawData> dmwkp(float originX, float originY, float sizeX, float sizeY, float stepX, float stepY, SurfaceWireframeType3D wireframeType, LineStyle lineStyle)
        {
            List<Arction.RenderingEngine.DrawData> data = new List<Arction.RenderingEngine.DrawData>();
            Arction.RenderingDefinitions.ColorRD color1 = Arction.RenderingDefinitions.ColorRD.Red;
            Arction.RenderingDefinitions.ColorRD color2 = Arction.RenderingDefinitions.ColorRD.Violet;
            const int count = 2; var points = new Arction.RenderingDefinitions.PointFloat[count];
            int paletteColorSteps = ColorSpectrumArray.Length;
            // The spectrum is spread over the height, so 5 entries and sizeY 100 give segments 25
            // units tall.
            float boundaryLength = sizeY / (paletteColorSteps - 1);
            float currentBoundary = originY; int currentColorStep = 0;
            for (float y = originY; y < originY + sizeY; y += stepY)
            {
                if ((currentBoundary + boundaryLength) < y) { currentBoundary += boundaryLength; currentColorStep++; }
                double percent = ((double)(y - currentBoundary) / (double)boundaryLength) * 100.0;

                color1 = ColorSpectrumArray[currentColorStep];
                color2 = ColorSpectrumArray[currentColorStep + 1];
                points[0] = new Arction.RenderingDefinitions.PointFloat(originX, y);
                points[1] = new Arction.RenderingDefinitions.PointFloat(originX + sizeX, y);
                data.Add(m_rd.MakeLineDrawData(points, true, (float)lineStyle.m_dWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, color1.CalculateGradient(color2, percent).ToArgb(), lineStyle.cjkkw));
            }
            for (float x = originX; x < originX + sizeX; x += stepX)
            {
                // Each column restarts the walk at originY, so all columns share the same colors
                // along y as the horizontal lines.
                currentBoundary = originY;
                currentColorStep = 0;
                for (float y = originY; y < originY + sizeY; y += stepY)
                {
                    // Same snapping as in dmwko: the last segment is moved back so it ends exactly
                    // at originY + sizeY.
                    if ((originY + sizeY) < (y + stepY)) { y = (originY + sizeY) - stepY; }
                    if ((currentBoundary + boundaryLength) < y) { currentBoundary += boundaryLength; currentColorStep++; }
                    double percent = ((double)(y - currentBoundary) / (double)boundaryLength) * 100.0;

                    color1 = ColorSpectrumArray[currentColorStep];
                    color2 = ColorSpectrumArray[currentColorStep + 1];
                    points[0] = new Arction.RenderingDefinitions.PointFloat(x, y);
                    points[1] = new Arction.RenderingDefinitions.PointFloat(x, y + stepY);
                    data.Add(m_rd.MakeLineDrawData(points, true, (float)lineStyle.m_dWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, color1.CalculateGradient(color2, percent).ToArgb(), lineStyle.cjkkw));
                }
            }
            return data;
        }
        /// <summary>
        /// Builds a single point draw data for a dot surface. Each cell gets one point at its
        /// center, half a step in, and the points are listed in one of three orders. With
        /// DotsPalettedByY or DotsPalettedByValue and usePalette set, each outer line gets one
        /// color, blended from the previous palette step (color2) toward the current one (color1).
        /// Plain Dots uses dotColor, and any other type uses color1 throughout.
        /// </summary>
        List<Arction.RenderingEngine.DrawData> dmwkq(bool rotated, float offsetX, float offsetY, float stepZ, float stepX, float sizeZ, float sizeX, SurfaceWireframeType3D wireframeType, Arction.RenderingDefinitions.ColorRD dotColor, System.Collections.Generic.List<Arction.Wpf.Charting.PaletteStep> palette, int paletteIndex, bool usePalette, bool alternateOrientation)
        {
            // color1 falls back to a fixed color when paletteIndex is past the end of the palette.
            // color2 falls back to color1 at index 0, which makes the gradient a single color.
            // Each numberOfLines value is the truncated size / step plus 1, so sizeX 10 with stepX
            // 2 gives 6. rectCount multiplies both counts, each at least 1, so sizes 10 with steps
            // 2 give 36 slots.
            List<Arction.RenderingEngine.DrawData> data = new List<Arction.RenderingEngine.DrawData>(); Arction.RenderingDefinitions.ColorRD color1 = paletteIndex < palette.Count ? new Arction.RenderingDefinitions.ColorRD(palette[paletteIndex].cjkkl.Color) : new Arction.RenderingDefinitions.ColorRD(255, 255, 0, 0); Arction.RenderingDefinitions.ColorRD color2 = 1 <= paletteIndex ? new Arction.RenderingDefinitions.ColorRD(palette[paletteIndex - 1].cjkkl.Color) : color1; float numberOfLinesZ = (int)((sizeZ / stepZ) + 1); float numberOfLinesX = (int)((sizeX / stepX) + 1); int rectCount = (int)((Math.Max(1, numberOfLinesZ)) * (Math.Max(1, numberOfLinesX))); switch (wireframeType)
            {
                case SurfaceWireframeType3D.DotsPalettedByY:
                    break;
                case SurfaceWireframeType3D.DotsPalettedByValue:
                    break;
                // Only the two paletted dot types keep the caller's usePalette; every other type
                // turns the gradient off.
                default:
                    usePalette = false;
                    break;
            }

            // points and colors are parallel arrays filled through the shared index i.
            Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[rectCount]; Arction.RenderingDefinitions.ColorRD[] colors = new Arction.RenderingDefinitions.ColorRD[rectCount]; Arction.RenderingDefinitions.ColorRD color = color1; if ((wireframeType == SurfaceWireframeType3D.Dots))
            { color = dotColor; }
            // d_line counts outer lines for the gradient, with percent = 100 * d_line /
            // numberOfLines. With 6 lines, the first line sits at 0 and the fifth at about 66.7.
            double d_line = 0; int i = 0;
            if (rotated)
            {
                // Rotated order: z is the outer loop and runs from sizeZ down to 0 inclusive, with
                // x ascending inside. The gradient counts over numberOfLinesZ, and points sit at
                // (offsetX + z + stepZ/2, offsetY + x + stepX/2).
                for (float z = sizeZ; z >= 0.0f; z -= stepZ)
                { if (usePalette) { double percent = (100.0d * d_line) / numberOfLinesZ; color = color2.CalculateGradient(color1, percent); d_line++; }
                    for (float x = 0.0f; x < sizeX; x += stepX)
                    { colors[i] = color; points[i++] = new Arction.RenderingDefinitions.PointFloat(offsetX + z + (stepZ / 2), offsetY + x + (stepX / 2)); }
                }
            }
            else if (alternateOrientation)
            {
                // Alternate order: x ascending outside, z ascending inside. The Y coordinate
                // subtracts half a step instead of adding it, and the gradient counts over
                // numberOfLinesX.
                for (float x = 0.0f; x < sizeX; x += stepX)
                { if (usePalette) { double percent = (100.0d * d_line) / numberOfLinesX; color = color2.CalculateGradient(color1, percent); d_line++; }
                    for (float z = 0.0f; z < sizeZ; z += stepZ)
                    { colors[i] = color; points[i++] = new Arction.RenderingDefinitions.PointFloat(offsetX + (z) + (stepZ / 2), offsetY + (x) - (stepX / 2)); }
                }
            }
            else
            {
                // Default order walks x down from sizeX while x - stepX/2 is still positive.
                // Example: sizeX 10 and stepX 2 visit x 10, 8, 6, 4 and 2, and stop at 0 because 0
                // - 1 is not above 0. With sizeZ 10 and stepZ 2, that writes 5 × 5 = 25 points
                // into the 36 slots.
                for (float x = sizeX; (x - stepX / 2) > 0; x -= stepX)
                { if (usePalette) { double percent = (100.0 * d_line) / numberOfLinesX; color = color2.CalculateGradient(color1, percent); d_line++; }
                    for (float z = 0.0f; z < sizeZ; z += stepZ)
                    { colors[i] = color; points[i++] = new Arction.RenderingDefinitions.PointFloat(offsetX + z + (stepZ / 2), offsetY + (x - (stepX / 2))); }
                }
            }
            // All points go into one draw data item, so the returned list holds exactly one entry.
            data.Add(m_rd.MakePointDrawData(points, colors)); return data;
        }
        /// <summary>
        /// Builds one point draw data for a dot grid colored by ColorSpectrumArray instead of a
        /// palette. When horizontal, color follows x and is spread over sizeX; otherwise it follows
        /// z, spread over sizeZ. Points sit half a step inside each cell as in dmwkq. x ascends in
        /// the horizontal case and descends from sizeX otherwise, and z ascends in both.
        /// </summary>
        List<Arction.RenderingEngine.DrawData> dmwkr(bool horizontal, float offsetX, float offsetY, float sizeZ, float sizeX, float stepZ, float stepX)
        {
            // The arrays are sized with the same rectCount product as in dmwkq, and colors and
            // points are filled in step through i.
            List<Arction.RenderingEngine.DrawData> data = new List<Arction.RenderingEngine.DrawData>(); Arction.RenderingDefinitions.ColorRD color1 = Arction.RenderingDefinitions.ColorRD.Red; Arction.RenderingDefinitions.ColorRD color2 = Arction.RenderingDefinitions.ColorRD.Violet; float numberOfLinesZ = (int)((sizeZ / stepZ) + 1); float numberOfLinesX = (int)((sizeX / stepX) + 1); int rectCount = (int)((Math.Max(1, numberOfLinesZ)) * (Math.Max(1, numberOfLinesX))); Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[rectCount]; Arction.RenderingDefinitions.ColorRD[] colors = new Arction.RenderingDefinitions.ColorRD[rectCount]; int i = 0; int paletteColorSteps = ColorSpectrumArray.Length; if (horizontal)
            {
                // Example: 5 spectrum entries and sizeX 8 give boundaryLength 2, so the color
                // moves one spectrum entry every 2 units of x.
                float boundaryLength = sizeX / (paletteColorSteps - 1);
                // x stops half a step short of sizeX. The spectrum walk restarts for each z line,
                // so every line shares the same colors along x; the non-horizontal branch does the
                // same along z for each x line.
                for (float z = 0.0f; z < sizeZ; z += stepZ) { float currentBoundary = 0.0f; int currentColorStep = 0; for (float x = 0.0f; x < (sizeX - (stepX / 2)); x += stepX)
                    { if ((currentBoundary + boundaryLength) < x) { currentBoundary += boundaryLength; currentColorStep++; } double percent = ((double)(x - currentBoundary) / (double)boundaryLength) * 100.0; color1 = ColorSpectrumArray[currentColorStep]; color2 = ColorSpectrumArray[currentColorStep + 1]; colors[i] = color1.CalculateGradient(color2, percent); points[i++] = new Arction.RenderingDefinitions.PointFloat(offsetX + z + (stepZ / 2), offsetY + x + (stepX / 2)); }
                }
            } else
            { float boundaryLength = sizeZ / (paletteColorSteps - 1); for (float x = sizeX; (x - (stepX / 2)) > 0; x -= stepX) { float currentBoundary = 0.0f; int currentColorStep = 0; for (float z = 0.0f; z < sizeZ; z += stepZ)
                { if ((currentBoundary + boundaryLength) < z) { currentBoundary += boundaryLength; currentColorStep++; } double percent = ((double)(z - currentBoundary) / (double)boundaryLength) * 100.0; color1 = ColorSpectrumArray[currentColorStep]; color2 = ColorSpectrumArray[currentColorStep + 1]; colors[i] = color1.CalculateGradient(color2, percent); points[i++] = new Arction.RenderingDefinitions.PointFloat(offsetX + z + (stepZ / 2), offsetY + (x - (stepX / 2))); }
            } }
            // One point draw data holds every point, so the list has a single entry.
            data.Add(m_rd.MakePointDrawData(points, colors)); return data;
        }
        /// <summary>
        /// Builds wireframe line draw data with Y decreasing from originY - 1: vertical lines at
        /// each x, then horizontal lines at each y step. Wireframe draws every line in
        /// lineStyle.cjkkl. The paletted types, when usePalette is set, blend from the previous
        /// palette step toward the current one by line index. In that case the vertical lines are
        /// split into stepY segments so that color changes along them.
        /// </summary>
        List<Arction.RenderingEngine.DrawData> dmwks(float originX, float originY, float sizeX, float sizeY, float stepX, float stepY, SurfaceWireframeType3D wireframeType, System.Collections.Generic.List<Arction.Wpf.Charting.PaletteStep> palette, int paletteIndex, LineStyle lineStyle, bool usePalette, bool colorIsPeak)
        {
            // keskusViiva = sizeY / stepY is the span of the gradient, with percent = 100 * d /
            // keskusViiva. With sizeY 10 and stepY 4 it is 2.5, so successive segments or rows get
            // percents 0, 40 and 80.
            List<Arction.RenderingEngine.DrawData> data = new List<Arction.RenderingEngine.DrawData>(); var lineWidth = (float)lineStyle.m_dWidth; var linePattern = lineStyle.m_enumPattern; var lineScale = lineStyle.m_iPatternScale; var lineAA = lineStyle.m_enumAntiAliasing; Arction.RenderingDefinitions.ColorRD color1 = palette.Count > paletteIndex ? palette[paletteIndex].cjkkl : Arction.RenderingDefinitions.ColorRD.Red; Arction.RenderingDefinitions.ColorRD color2 = (1 <= paletteIndex) ? palette[paletteIndex - 1].cjkkl : color1; double d = 0; double keskusViiva = (sizeY / stepY); if (wireframeType == SurfaceWireframeType3D.Wireframe)
            { usePalette = false; color1 = lineStyle.cjkkl; }
            else if ((wireframeType == SurfaceWireframeType3D.WireframePalettedByY) || (wireframeType == SurfaceWireframeType3D.WireframePalettedByValue))
            {
                lineStyle.cjkkl = color1; //this line needed in order to create contour lines with paletted peak colors
                // colorIsPeak swaps the pair, so the gradient runs from the current palette step
                // toward the previous one instead.
                if (colorIsPeak)
                {   //color is peak
                    var temp = color1;
                    color1 = color2;
                    color2 = temp;
                }
            }

            Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[2];
            originY = originY - 1;

            // stepY may shrink to sizeY inside the vertical pass, so tempQ keeps the caller's step
            // for the horizontal pass.
            float tempQ = stepY;
            for (float x = originX; x < (originX + sizeX); x = x + stepX)
            {
                if (usePalette)
                {
                    // d restarts for each vertical line, so all lines share the same colors along
                    // Y. When sizeY is below stepY, the step shrinks to sizeY, which gives one
                    // segment per line.
                    d = 0; if (sizeY < stepY) { stepY = sizeY; }

                    bool doOnce = true;
                    // doOnce ends the loop right after the snapped final segment.
                    for (float y = originY; (y > (originY - sizeY)) && doOnce; y -= stepY)
                    {
                        // The segment that would pass originY - sizeY is moved up so it ends there
                        // exactly. Example: sizeY 10 and stepY 4 give segments starting at originY
                        // and originY - 4. The third starts at originY - 6 instead of originY - 8
                        // and covers originY - 6 to originY - 10.
                        if ((y - stepY) < (originY - sizeY)) { y = (originY - sizeY) + stepY; doOnce = false; }
                        var percent = (100.0 * d) / keskusViiva;

                        points[0] = new Arction.RenderingDefinitions.PointFloat(x, y); points[1] = new Arction.RenderingDefinitions.PointFloat(x, y - stepY);
                        data.Add(m_rd.MakeLineDrawData(points, true,
                        lineWidth, linePattern, lineScale, lineAA, color2.CalculateGradient(color1, percent).ToArgb(), lineStyle.cjkkw));
                        d++;
                    }
                } else
                {
                    // Without the palette, each vertical line is a single segment over the full
                    // height.
                    points[0] = new Arction.RenderingDefinitions.PointFloat(x, originY);
                    points[1] = new Arction.RenderingDefinitions.PointFloat(x, originY - sizeY);
                    data.Add(m_rd.MakeLineDrawData(points, true,
                    lineWidth, linePattern, lineScale, lineAA, lineStyle.cjkkl.ToArgb(), lineStyle.cjkkw));
                }
            } d = 0;
            //------------------------------------
            stepY = tempQ;

            // Horizontal lines span the full width, and each gets one color, counted with d from
            // 0.
            for (float y = originY; y > (originY - sizeY); y -= stepY)
            {
                points[0] = new Arction.RenderingDefinitions.PointFloat(originX, y);
                points[1] = new Arction.RenderingDefinitions.PointFloat(originX + sizeX, y);

                if (usePalette)
                {
                    var percent = (100.0d * d) / keskusViiva;
                    data.Add(m_rd.MakeLineDrawData(points, true,
                    lineWidth, linePattern, lineScale, lineAA, color2.CalculateGradient(color1, percent).ToArgb(), lineStyle.cjkkw));
                    d++;
                } else
                {
                    data.Add(m_rd.MakeLineDrawData(points, true,
                    lineWidth, linePattern, lineScale, lineAA, lineStyle.cjkkl.ToArgb(), lineStyle.cjkkw));
                }
            }

            return data;
        }
        /// <summary>
        /// Builds wireframe lines like dmwks, but with y increasing from originY and no one-unit
        /// shift. Horizontal rows per y step come first and vertical lines per x come after, and
        /// both are colored by position along x. There is no colorIsPeak swap, and stepY is never
        /// changed.
        /// </summary>
        List<Arction.RenderingEngine.DrawData> dmwkt(float originX, float originY, float sizeX, float sizeY, float stepX, float stepY, SurfaceWireframeType3D wireframeType, System.Collections.Generic.List<Arction.Wpf.Charting.PaletteStep> palette, int paletteIndex, LineStyle lineStyle, bool usePalette)
        {
            List<Arction.RenderingEngine.DrawData> data = new List<Arction.RenderingEngine.DrawData>(); Arction.RenderingDefinitions.ColorRD color1 = palette.Count > paletteIndex ? palette[paletteIndex].cjkkl : Arction.RenderingDefinitions.ColorRD.Red; Arction.RenderingDefinitions.ColorRD color2 = (1 <= paletteIndex) ? palette[paletteIndex - 1].cjkkl : color1; if (wireframeType == SurfaceWireframeType3D.Wireframe)
            {
                usePalette = false;
                color1 = lineStyle.cjkkl;
            }
            else if ((wireframeType == SurfaceWireframeType3D.WireframePalettedByY) || (wireframeType == SurfaceWireframeType3D.WireframePalettedByValue))
            { lineStyle.cjkkl = color1; }
            Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[2];
            // keskusViiva = sizeX / stepX, and percent = 100 * d / keskusViiva, counted per
            // segment or per line.
            double d = 0; double keskusViiva = sizeX / stepX;

            for (float y = originY; y < originY + sizeY; y = y + stepY)
            {
                if (usePalette) {
                    // d restarts for each row, so every row gets the same colors along x. The row
                    // is drawn in stepX segments that end one unit short of originX + sizeX.
                    d = 0;
                    for (float x = originX; x < originX + sizeX - 1; x = x + stepX)
                    {
                        // Example: with originX 0, sizeX 10 and stepX 4, the loop runs while x <
                        // 9. That gives segments 0 to 4 and 4 to 8 at percents 0 and 40, then x 8
                        // is pulled back to 5 for the segment 5 to 9 at percent 80.
                        if ((originX + sizeX - 1) < (x + stepX))
                            x = (originX + sizeX) - stepX - 1;
                        var percent = (100.0 * d) / keskusViiva;
                        points[0] = new Arction.RenderingDefinitions.PointFloat(x, y);
                        points[1] = new Arction.RenderingDefinitions.PointFloat(x + stepX, y);
                        data.Add(m_rd.MakeLineDrawData(points, true, (float)lineStyle.m_dWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, color2.CalculateGradient(color1, percent).ToArgb(), lineStyle.cjkkw));
                        d++;
                    }
                } else
                {
                    // Without the palette, the row is one line reaching the full originX + sizeX.
                    points[0] = new Arction.RenderingDefinitions.PointFloat(originX, y);
                    points[1] = new Arction.RenderingDefinitions.PointFloat(originX + sizeX, y);
                    data.Add(m_rd.MakeLineDrawData(points, true, (float)lineStyle.m_dWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, lineStyle.cjkkl.ToArgb(), lineStyle.cjkkw));
                }
            } d = 0;
            // Each vertical line gets one color from its index along x, so with keskusViiva 2.5
            // the lines at x 0, 4 and 8 get 0, 40 and 80.
            keskusViiva = sizeX / stepX;
            for (float x = originX; x < (originX + sizeX); x = x + stepX)
            {
                points[0] = new Arction.RenderingDefinitions.PointFloat(x, originY);
                points[1] = new Arction.RenderingDefinitions.PointFloat(x, originY + sizeY);
                if (usePalette)
                {
                    var percent = (100.0 * d) / keskusViiva;
                    data.Add(m_rd.MakeLineDrawData(points, true,
                    (float)lineStyle.m_dWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, color2.CalculateGradient(color1, percent).ToArgb(), lineStyle.cjkkw));
                    d++;
                } else
                {
                    data.Add(m_rd.MakeLineDrawData(points, true, (float)lineStyle.m_dWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, lineStyle.cjkkl.ToArgb(), lineStyle.cjkkw));
                }
            }
            return data;
        }
        /// <summary>
        /// Picks a line color for a series by its runtime type, starting from White for any type
        /// not listed. The branches are tested in order, and the first match wins. For the mesh,
        /// grid, waterfall and intensity cases, the color is replaced by
        /// palette[paletteIndex].cjkkl when the series is in a paletted mode: pwwtw() returns true,
        /// or the style is FastPalettedZones or PalettedLine. paletteIndex must then be a valid
        /// index, because it is read without a range check.
        /// </summary>
        Arction.RenderingDefinitions.ColorRD dmwku(object series, System.Collections.Generic.List<Arction.Wpf.Charting.PaletteStep> palette, int paletteIndex)
        {
            Arction.RenderingDefinitions.ColorRD color1 = Arction.RenderingDefinitions.ColorRD.White;
            if (series is Series3D.SurfaceMeshSeries3D)
            {
                Series3D.SurfaceMeshSeries3D surfaceMesh = series as Series3D.SurfaceMeshSeries3D;
                color1 = surfaceMesh.cjlnz;
                if (surfaceMesh.pwwtw())
                {
                    color1 = palette[paletteIndex].cjkkl;
                }
            }
            else if (series is Series3D.SurfaceGridSeries3D)
            {
                Series3D.SurfaceGridSeries3D surfaceGrid = series as Series3D.SurfaceGridSeries3D;
                color1 = surfaceGrid.cjlnz;
                if (surfaceGrid.pwwtw())
                {
                    color1 = palette[paletteIndex].cjkkl;
                }
            }
            else if (series is Series3D.WaterfallSeries3D)
            {
                Series3D.WaterfallSeries3D waterfall = series as Series3D.WaterfallSeries3D;
                color1 = waterfall.cjlnz;
                if (waterfall.m_contourLineStyle == ContourLineType3D.FastPalettedZones)
                {
                    color1 = palette[paletteIndex].cjkkl;
                }
            }
            else if (series is Series3D.SurfaceSeries3DBase)
            {
                Series3D.SurfaceSeries3DBase surface = series as Series3D.SurfaceSeries3DBase;
                color1 = surface.cjlnz;
            }
            else if (series is SeriesXY.IntensitySeriesBase)
            {
                SeriesXY.IntensitySeriesBase intensity = series as SeriesXY.IntensitySeriesBase;
                color1 = intensity.m_contourLineStyle.cjkkl;
                if (intensity.m_contourLineType == ContourLineTypeXY.FastPalettedZones ||
                    intensity.m_contourLineType == ContourLineTypeXY.PalettedLine)
                {
                    color1 = palette[paletteIndex].cjkkl;
                }
            }
            return color1;
        }
        /// <summary>
        /// Returns a title color for a series: yvwgn() for XY series, and the cjkkl of m_title for
        /// 3D bar, point-line and surface series. The persistent intensity layer uses m_titleItem.
        /// Any other object, including null, gets defaultColor.
        /// </summary>
        Arction.RenderingDefinitions.ColorRD dmwkv(object series, Arction.RenderingDefinitions.ColorRD defaultColor)
        {
            if (series is SeriesXY.SeriesBaseXY)
            { return (series as SeriesXY.SeriesBaseXY).yvwgn(); }
            else if (series is BarSeries3D)
            { return (series as BarSeries3D).m_title.cjkkl; }
            else if (series is PointLineSeries3D)
            { return (series as PointLineSeries3D).m_title.cjkkl; }
            else if (series is SurfaceSeries3DBase)
            { return (series as SurfaceSeries3DBase).m_title.cjkkl; }
            else if (series is Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
            { return (series as Views.ViewXY.PersistentSeriesRenderingIntensityLayer).m_titleItem.cjkkl; }
            else
            { return defaultColor; }
        }


        /// <summary>
        /// Paint the legend box background.
        /// </summary>
        void dmwkw(Arction.Wpf.Charting.Views.LegendBoxBase legendBox, int x, int y, int width, int height, int borderSize, bool drawOnOverlay = false)
        {
            // The fill colors are saved because the mouse highlight below overwrites them on the
            // box's own fill, and they are put back after drawing. Example: Blink blends cjkkl
            // halfway toward wteew on each paint. Without the restore, the next paint would blend
            // the already blended color again.
            Arction.RenderingDefinitions.ColorRD col1 = legendBox.m_fill.cjkkl;
            Arction.RenderingDefinitions.ColorRD col2 = legendBox.m_fill.cjkkp;
            if (legendBox.cjkkx != MouseOverState.None)
            {
                if (legendBox.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    // Blink advances the chart's wtefo counter every time a highlighted box is
                    // painted.
                    this.wtefo++;
                    //Create highlight color.
                    legendBox.m_fill.cjkkl = legendBox.m_fill.cjkkl.CalculateGradient(this.wteew, 50);
                }
                else if (legendBox.m_mouseHighlight == MouseOverHighlight.Simple)
                {
                    // Simple highlight runs both fill colors through noomm.
                    legendBox.m_fill.cjkkl = Arction.Wpf.Charting.Views.LegendBoxBase.noomm(legendBox.m_fill.cjkkl);
                    legendBox.m_fill.cjkkp = Arction.Wpf.Charting.Views.LegendBoxBase.noomm(legendBox.m_fill.cjkkp);
                }
            }

            // The overlay path draws through dmxcl and the normal path through dmwkx; both update
            // the box's cjknn by reference.
            if (drawOnOverlay)
            { dmxcl(x, y, width, height, borderSize, ref legendBox.cjknn, legendBox.m_shadow, legendBox.m_iBorderWidth, legendBox.cjklw, legendBox.m_fill); }
            else
            {
                dmwkx(x, y, width, height, borderSize,
             ref legendBox.cjknn,
             legendBox.m_shadow,
             legendBox.m_iBorderWidth,
             legendBox.cjklw,
             legendBox.m_fill);
            }
            // noomh runs while the highlighted colors are still in place on the fill.
            legendBox.noomh(x, y, width, height);

            legendBox.m_fill.cjkkl = col1;
            legendBox.m_fill.cjkkp = col2;
            // The clip is reset to the x, y, width and height passed in, on the overlay through
            // wtenx.qpnif and otherwise on m_rd.
            if (drawOnOverlay)
            {
                this.wtenx.qpnif(new Arction.RenderingDefinitions.RectangleRD(x, y, width, height));
            }
            else
            { m_rd.SetClipRect(new Arction.RenderingDefinitions.RectangleRD(x, y, width, height)); }
            // noomk and nooml run only for fixed-size boxes drawn directly with m_rd, never on the
            // overlay.
            if (!legendBox.m_bAutoSize && !drawOnOverlay)
            {
                legendBox.noomk(m_rd);
                legendBox.nooml(m_rd);
            }
        }

        /// <summary>
        /// Draws a box with an optional drop shadow, then its fill and border through dmwvx. It
        /// returns the box rectangle through bounds and leaves m_rd clipped to it, so later drawing
        /// stays inside the box.
        /// </summary>
        internal void dmwkx(int xo, int yo, int xs, int ys, int borderSize,
           ref RectangleRD bounds, Shadow shadow, int borderWidth, ColorRD borderColor, Fill fill)
        {
            // Assert minimum sizes for the box.
            if (xs < Arction.Wpf.Charting.Views.LegendBoxBase.MinWidth) { xs = Arction.Wpf.Charting.Views.LegendBoxBase.MinWidth; }
            // Sizes below the minimum are raised, so the border, bounds and clip below all use the
            // enlarged size.
            if (ys < Arction.Wpf.Charting.Views.LegendBoxBase.MinHeight) { ys = Arction.Wpf.Charting.Views.LegendBoxBase.MinHeight; }

            // Clipping rectangle.
            int clipWidth = xs + borderSize * 2;
            // Example: xo 100, xs 50, borderSize 2 and a shadow X offset of -5 give clipWidth 54 +
            // 5 = 59 and clipLeft 95. The clip then spans 93 to 152, covering the shadow at 95 to
            // 145 and the box with its border out to 152.
            int clipHeight = ys + borderSize * 2;
            int clipLeft = xo;
            int clipTop = yo;
            if (shadow.m_bVisible)
            {
                clipWidth += System.Math.Abs(shadow.m_offset.m_iX);
                clipHeight += System.Math.Abs(shadow.m_offset.m_iY);
                if (shadow.m_offset.m_iX < 0) { clipLeft += shadow.m_offset.m_iX; }
                if (shadow.m_offset.m_iY < 0) { clipTop += shadow.m_offset.m_iY; }
            }
            // The clip starts borderSize left of and above the box or shadow, whichever starts
            // first, so the border strokes are not cut off.
            RectangleRD clipRect = new RectangleRD(clipLeft - borderSize, clipTop - borderSize, clipWidth, clipHeight);

            // Add shadow.
            if (shadow.m_bVisible)
            {
                // A temporary solid fill in the shadow color draws the offset rectangle, clipped
                // to clipRect, and is disposed right after.
                Fill shadowFill = new Fill(null);

                shadowFill.cjkkl = shadow.cjkkl;
                shadowFill.m_enumStyle = RectFillStyle.ColorOnly;
                shadowFill.m_enumGradientFillType = GradientFill.Solid;

                dmwvw(new RectangleRD(xo + shadow.m_offset.m_iX, yo + shadow.m_offset.m_iY, xs, ys),
                    shadowFill, true, clipRect);
                shadowFill.Dispose();
            }

            // The border is drawn under the widened clip so strokes just outside xs × ys stay
            // visible; only afterwards is the clip narrowed to the box.
            m_rd.SetClipRect(clipRect);

            //Draw border rectangle as so thin, that real stroke is about 0 - 1 pixels. If stroke is made 
            //narrower than that, the results are unpredictable. Even 0.3 pixels may result as one pixel width and "wrong" stroke color.
            var margins = new PointFloat(0.5f, 0.5f);
            var bordersRect = new RectangleRD(xo, yo, xs, ys);
            dmwvx(bordersRect, margins, fill, true, RectangleRD.Empty, 0, BorderType.Inner, borderWidth, borderColor, borderColor);

            //Rectangle boundaries for the legend box.
            bounds = new RectangleRD(xo, yo, xs, ys);

            //Restrict drawing to the legend box boundaries.
            m_rd.SetClipRect(bounds);
        }

        /// <summary>
        /// Calls vwhve on each of the XY, 3D, polar and Smith views that exist; the pie 3D view is
        /// not part of this call.
        /// </summary>
        void dmwky()
        {
            if (m_viewXY != null)
            {
                this.m_viewXY.vwhve();
            }

            if (m_view3D != null)
            {
                m_view3D.vwhve();
            }

            if (this.m_viewPolar != null)
            {
                this.m_viewPolar.vwhve();
            }

            if (this.m_viewSmith != null)
            {
                this.m_viewSmith.vwhve();
            }
        }
        /// <summary>
        /// Calls vwhvf(false) on the 3D, XY, polar and Smith views and vwhuv on the pie 3D view,
        /// skipping any that are null.
        /// </summary>
        internal void dmwkz()
        {
            if (m_view3D != null) { m_view3D.vwhvf(false); }
            if (m_viewPie3D != null) { m_viewPie3D.vwhuv(); }
            if (m_viewXY != null) { m_viewXY.vwhvf(false); }
            if (m_viewPolar != null) { m_viewPolar.vwhvf(false); }
            if (m_viewSmith != null) { m_viewSmith.vwhvf(false); }
        }
    }
    #endregion
}
