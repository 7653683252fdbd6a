/*
 * Builds colored dot grids and filled rectangles for a surface legend swatch. The two dot builders
 * fill parallel point and color arrays, pass them together to HY.CC, and return the result as a
 * one-element list. The rainbow builder and the rectangle fill both read the shared color array UY
 * and split the area into UY.Length - 1 equal bands. The palette-step builder instead colors whole
 * columns or rows, using one palette step and the step before it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
namespace Arction.WPF.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>
        /// Each dot blends two neighbouring UY entries according to its place inside its band. With
        /// vertical set, colors change down the swatch; otherwise they change left to right, and
        /// rows are built from the bottom up.
        /// </summary>
        private List<A.XG> CreateRainbowDots(bool vertical, float left, float top, float width, float height, float stepX, float stepY)
        {    
            List<A.XG> result = new List<A.XG>();
        
            Color startColor = Color.Red;
            Color endColor = Color.Violet;
            // The grid size is truncated, so it is an upper bound on the dots the loops write. For
            // example, width 10 and stepX 3 give (int)4.33 = 4 columns, and offsetX visits 0, 3, 6
            // and 9. Array entries the loops do not reach keep their default values.
            float columns = (int )(width / stepX + 1f);
            float rows = (int )(height / stepY + 1f);
            int count = (int )(Math.Max(1f, columns) * Math.Max(1f, rows));
            PointFloat[] points = new PointFloat[count];
            Color[] colors = new Color[count];
            int index = 0;
            int colorCount = UY.Length;
            if (vertical)
            {
                float bandHeight = height / (colorCount - 1);
                for (float offsetX = 0f; offsetX < width; offsetX += stepX)
                {
                    float bandStart = 0f;
                    int band = 0;
                    for (float offsetY = 0f; offsetY < (height - stepY / 2f); offsetY += stepY)
                    {
                        // The band index advances by at most one per dot, once the offset passes
                        // the current band's end.
                        if (bandStart + bandHeight < offsetY)
                        {
                            bandStart += bandHeight;
                            band++;
                        }
                        // The percent is the dot's position inside its band. For example,
                        // bandHeight 20, bandStart 20 and offsetY 25 give 25 percent from UY[band]
                        // toward UY[band + 1].
                        double percent = ((offsetY - bandStart) / bandHeight * 100f);
                        startColor = UY[band];
                        endColor = UY[band + 1];            
                        colors[index] = ChartTools.CalcGradient(startColor, endColor, percent);
                        // Adding half a step puts each dot at the center of its grid cell.
                        points[index++] = new PointFloat(left + offsetX + stepX / 2f, top + offsetY + stepY / 2f);
                    }
                }
            }
            else
            {
                float bandWidth = width / (colorCount - 1);
                // Rows start at the bottom edge and stop once the next cell center would rise
                // above the top.
                for (float offsetY = height; 0f < offsetY - stepY / 2f; offsetY -= stepY)
                {
                    float bandStart = 0f;
                    int band = 0;
                    for (float offsetX = 0f; offsetX < width; offsetX += stepX)
                    {
                        if (bandStart + bandWidth < offsetX)
                        {
                            bandStart += bandWidth;
                            band++;
                        }
                        double percent = ((offsetX - bandStart) / bandWidth * 100f);
                        startColor = UY[band];
                        endColor = UY[band + 1];
                        colors[index] = ChartTools.CalcGradient(startColor, endColor, percent);
                        points[index++] = new PointFloat(left + offsetX + stepX / 2f, top + offsetY - stepY / 2f);
                    }
                }
            }
            result.Add(HY.CC(points, colors));
            return result;
        }    
        /// <summary>
        /// The dots of one palette step are colored per column when vertical is set and per row
        /// otherwise. reversed flips the direction in which the lines are walked.
        /// </summary>
        private List<A.XG> CreatePaletteStepDots(bool vertical, float left, float top, float stepX, float stepY, float width, float height, SurfaceWireframeType wireframeType, Color wireframeColor, List<PaletteStep> steps, int stepIndex, bool gradient, bool reversed)
        {
            Color stepColor = steps[stepIndex].m_color;
            // The first step has no predecessor, so it blends with itself and any gradient stays
            // flat.
            Color previousColor = 1 <= stepIndex ? steps[stepIndex - 1].m_color : stepColor;            
            float columns = (int )(width / stepX + 1f);
            float rows = (int )(height / stepY + 1f);
            int count = (int )(Math.Max(1f, columns) * Math.Max(1f, rows));
            // A gradient is only allowed for DotsPaletted. Dots uses the given wireframe color,
            // and every other type uses the step's color.
            if (wireframeType != SurfaceWireframeType.DotsPaletted)
            {
                gradient = false;
            }
            PointFloat[] points = new PointFloat[count];
            Color[] colors = new Color[count];
            
            Color color = stepColor;
            if (wireframeType == SurfaceWireframeType.Dots)
            {
                color = wireframeColor;
            }
            double line = 0d;
            int index = 0;
            if (vertical)
            {
                if (reversed)
                {
                    // Columns run from width down to 0 inclusive, so the gradient runs from right
                    // to left.
                    for (float offsetX = width; 0f <= offsetX; offsetX -= stepX)
                    {
                        if (gradient)
                        {
                            // The percent grows by one line per column and never reaches 100. With
                            // 4 columns, it goes 0, 25, 50, 75, from previousColor toward
                            // stepColor.
                            double percent = 100d * line / columns;
                            color = ChartTools.CalcGradient(previousColor, stepColor, percent);
                            line += 1d;
                        }
                        for (float offsetY = 0f; offsetY < height; offsetY += stepY)
                        {
                            colors[index] = color;
                            points[index++] = new PointFloat(left + offsetX + stepX / 2f, top + offsetY + stepY / 2f);
                        }
                    }
                }
                else
                {
                    for (float offsetX = 0f; offsetX < width; offsetX += stepX)
                    {
                        if (gradient)
                        {
                            double percent = 100d * line / columns;
                            color = ChartTools.CalcGradient(previousColor, stepColor, percent);
                            line += 1d;
                        }
                        for (float offsetY = 0f; offsetY < (height - stepY / 2f); offsetY += stepY)
                        {                
                            colors[index] = color;
                            points[index++] = new PointFloat(left + offsetX + stepX / 2f, top + offsetY + stepY / 2f);
                        }
                    }
                }
            }
            else if (reversed)
            {
                // Rows run top down in reversed mode. The gradient therefore starts at the top.
                for (float offsetY = 0f; offsetY < height; offsetY += stepY)
                {
                    if (gradient)
                    {
                        double percent = 100d * line / rows;
                        color = ChartTools.CalcGradient(previousColor, stepColor, percent);
                        line += 1d;
                    }
                    for (float offsetX = 0f; offsetX < width; offsetX += stepX)
                    {
                        colors[index] = color;
                        points[index++] = new PointFloat(left + offsetX + stepX / 2f, top + offsetY - stepY / 2f);
                    }
                }
            }
            else
            {
                // Rows are walked from the bottom edge upward, so previousColor sits at the
                // bottom.
                for (float offsetY = height; 0f < offsetY - stepY / 2f; offsetY -= stepY)
                {
                    if (gradient)
                    {
                        double percent = 100d * line / rows;
                        color = ChartTools.CalcGradient(previousColor, stepColor, percent);
                        line += 1d;
                    }
                    for (float offsetX = 0f; offsetX < width; offsetX += stepX)
                    {                
                        colors[index] = color;
                        points[index++] = new PointFloat(left + offsetX + stepX / 2f, top + offsetY - stepY / 2f);
                    }
                }
            }
            List<A.XG> result = new List<A.XG>(1);
            result.Add(HY.CC(points, colors));
            return result;
        }
        /// <summary>
        /// FromSurfacePoints stacks UY.Length - 1 equal bands from top to bottom. For example, 5
        /// colors over a height of 100 give four bands 25 high. Each band is drawn with UY[i] as
        /// the gradient color and UY[i + 1] as the main color. Other fill styles draw the whole
        /// rectangle once, with the fill as passed in.
        /// </summary>
        private void FillSurfaceLegendRectangle(SurfaceFillStyle fillStyle, RectangleF rect, Fill fill, RectangleF bounds)
        {

            if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
            {
                float bandHeight = rect.Height / (UY.Length - 1);
                float bandTop = rect.Y;
                for (int i = 0; i < UY.Length - 1; i++)
                {
                    RectangleF band = new RectangleF(rect.X, bandTop, rect.Width, bandHeight);
                    // The same fill object is changed for each band, so its colors must be set
                    // before every HSC call.
                    fill.m_color = UY[i + 1];
                    fill.m_colorGradient = UY[i];
                    HSC(band, fill, true);
                    bandTop += bandHeight;
                }
            }
            else
            {
                HSC(rect, fill, true);
            }
        }
    }
}
