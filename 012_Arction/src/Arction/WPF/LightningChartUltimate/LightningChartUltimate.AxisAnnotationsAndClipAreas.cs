/*
 * Lays out axis-bound annotations and builds clip-area geometry for the XY view.
 * RenderAnnotationsOfAxisX walks one of two annotation lists, runs WOC on the annotations whose IB
 * is the given X axis, and passes the NP items of layer-grouped ones to m_rd.QJ in one batch.
 * CreateClipAreaVertices turns a series' clip areas into screen-space triangle pairs: X areas
 * become vertical bands over the full height of the CFB rectangle, and Y areas become horizontal
 * bands over its full width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Drawing = System.Drawing;

using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>
        /// fromFirstList picks NW when true and PW otherwise; both branches are identical, so a
        /// change to one loop needs the same change in the other.
        /// </summary>
        void RenderAnnotationsOfAxisX(AxisX axisX, double xMin, double xMax, int yStart, int yEnd, Drawing.Rectangle graphArea, bool fromFirstList)
        {
            // QJ receives this list once after the loop, even when it is empty because no
            // annotation matched or grouped.
            System.Collections.Generic.List<A.HH> layerItems = new System.Collections.Generic.List<A.HH>();
            if (fromFirstList)
            {
                foreach (AnnotationXY annotation in this.NW)
                {
                    // Annotations missing A or B are reattached to m_viewXY whether or not they
                    // belong to this axis.
                    if (annotation.A == null || annotation.B is null)
                        annotation.SetSubNodeOwners(this.m_viewXY);
                    // Matching is by reference, so only annotations bound to this exact AxisX
                    // object are handled.
                    if (ReferenceEquals(annotation.IB, axisX))
                    {
                        // NP is emptied before WOC runs, so layerItems gets only what NP holds
                        // after this pass.
                        annotation.NP.Clear();
                        this.WOC(xMin, xMax, yStart, yEnd, graphArea, annotation);
                        if (annotation.m_bLayerGrouping)
                            layerItems.AddRange((System.Collections.Generic.IEnumerable<A.HH>)annotation.NP);
                    }
                }
            }
            else
            {
                foreach (AnnotationXY annotation in this.PW)
                {
                    if (annotation.A == null || annotation.B is null)
                        annotation.SetSubNodeOwners(this.m_viewXY);
                    if (ReferenceEquals(annotation.IB, axisX))
                    {
                        annotation.NP.Clear();
                        this.WOC(xMin, xMax, yStart, yEnd, graphArea, annotation);
                        if (annotation.m_bLayerGrouping)
                            layerItems.AddRange((System.Collections.Generic.IEnumerable<A.HH>)annotation.NP);
                    }
                }
            }
            this.m_rd.QJ(layerItems);
        }
        /// <summary>
        /// Returns null when the series has no clip areas or lacks either axis; otherwise it
        /// returns an XI even if no band survives, with an empty vertex array.
        /// </summary>
        A.XI CreateClipAreaVertices(SeriesBaseXY series, double xMin, double xMax, float yMin, float yMax)
        {
            ClipArea[] clipAreas = series.UE;
            if (clipAreas == null || series.IB == null || series.JB == null)
                return null;
            int count = clipAreas.Length;
            if (count == 0)
                return null;
            A.XI result = new A.XI();
            result.A = A.DI.G;
            // Sized for the worst case, where every area has one direction and contributes two
            // values; xCount and yCount track the filled part.
            double[] xValues = new double[count * 2];
            int[] xMargins = new int[count * 2];
            double[] yValues = new double[count * 2];
            int[] yMargins = new int[count * 2];
            int xCount = 0;
            int yCount = 0;
            for (int index = 0; index < count; ++index)
            {
                double dBegin = clipAreas[index].Begin;
                double dEnd = clipAreas[index].End;
                ClipDirection clipDirection = clipAreas[index].ClipDirection;
                int marginPixels = clipAreas[index].MarginPixels;
                // Areas with any other direction are ignored.
                if (clipDirection == ClipDirection.X)
                {
                    // An X area is dropped only when both ends lie outside on the same side: for
                    // xMin 10, Begin 5 End 8 is dropped, but Begin 5 End 12 is kept.
                    if ((!(dBegin < xMin) || !(dEnd < xMin)) && (!(dBegin > xMax) || !(dEnd > xMax)))
                    {
                        xMargins[xCount] = marginPixels;
                        xValues[xCount++] = dBegin;
                        xMargins[xCount] = marginPixels;
                        xValues[xCount++] = dEnd;
                    }
                }
                else if (clipDirection == ClipDirection.Y)
                {
                    // Y areas are kept without any range test.
                    yMargins[yCount] = marginPixels;
                    yValues[yCount++] = dBegin;
                    yMargins[yCount] = marginPixels;
                    yValues[yCount++] = dEnd;
                }
            }
            float[] xCoords = null;
            float[] yCoords = null;
            // Band edges reach one pixel beyond each side of the CFB rectangle.
            float top = m_viewXY.CFB.Top - 1;
            float bottom = m_viewXY.CFB.Bottom + 1;
            float left = m_viewXY.CFB.Left - 1;
            float right = m_viewXY.CFB.Right + 1;
            // Six vertices per kept area: for two X areas and one Y area, (4 + 2) / 2 * 6 = 18.
            int vertexCapacity = (xCount + yCount) / 2 * 6;
            A.YI[] vertices = new A.YI[vertexCapacity];
            int vertexCount = 0;
            if (xCount > 0)
            {
                // Trimming passes ZFC only the collected values, not the unused trailing slots.
                if (xCount != count * 2)
                {
                    System.Array.Resize<double>(ref xValues, xCount);
                    System.Array.Resize<int>(ref xMargins, xCount);
                }
                xCoords = series.IB.ZFC(xValues, xMin, xMax);
                for (int index = 0; index < xCount; index += 2)
                {
                    // The margin arrays hold one entry per value, two per area, and are read at
                    // index, the position of the area's first value.
                    int areaIndex = index;
                    float low;
                    float high;
                    // Ends are ordered so reversed areas work too: coordinates 100 and 80 with
                    // margin 3 give low 77 and high 103.
                    if (xCoords[index] < xCoords[index + 1])
                    {
                        low = xCoords[index] - xMargins[areaIndex];
                        high = xCoords[index + 1] + xMargins[areaIndex];
                    }
                    else
                    {
                        low = xCoords[index + 1] - xMargins[areaIndex];
                        high = xCoords[index] + xMargins[areaIndex];
                    }
                    // A band with no positive width emits nothing, for example equal ends with
                    // margin 0 or a negative margin larger than the width, which leaves
                    // vertexCount below capacity.
                    if (high > low)
                    {
                        // The triangles (low,top),(high,top),(high,bottom) and
                        // (low,top),(high,bottom),(low,bottom) together cover the band.
                        vertices[vertexCount].B = low;
                        vertices[vertexCount++].C = top;
                        vertices[vertexCount].B = high;
                        vertices[vertexCount++].C = top;
                        vertices[vertexCount].B = high;
                        vertices[vertexCount++].C = bottom;
                        vertices[vertexCount].B = low;
                        vertices[vertexCount++].C = top;
                        vertices[vertexCount].B = high;
                        vertices[vertexCount++].C = bottom;
                        vertices[vertexCount].B = low;
                        vertices[vertexCount++].C = bottom;
                    }
                }
            }
            if (yCount > 0)
            {
                if (yCount != count * 2)
                {
                    System.Array.Resize<double>(ref yValues, yCount);
                    System.Array.Resize<int>(ref yMargins, yCount);
                }
                yCoords = series.JB.ZFC(yValues, yMin, yMax);
                for (int index = 0; index < yCount; index += 2)
                {
                    int areaIndex = index;
                    float low;
                    float high;
                    if (yCoords[index] < yCoords[index + 1])
                    {
                        low = yCoords[index] - yMargins[areaIndex];
                        high = yCoords[index + 1] + yMargins[areaIndex];
                    }
                    else
                    {
                        low = yCoords[index + 1] - yMargins[areaIndex];
                        high = yCoords[index] + yMargins[areaIndex];
                    }
                    if (high > low)
                    {
                        // This is the X-band layout with the axes swapped: B spans left to right
                        // and C spans low to high.
                        vertices[vertexCount].B = left;
                        vertices[vertexCount++].C = low;
                        vertices[vertexCount].B = right;
                        vertices[vertexCount++].C = low;
                        vertices[vertexCount].B = right;
                        vertices[vertexCount++].C = high;
                        vertices[vertexCount].B = left;
                        vertices[vertexCount++].C = low;
                        vertices[vertexCount].B = right;
                        vertices[vertexCount++].C = high;
                        vertices[vertexCount].B = left;
                        vertices[vertexCount++].C = high;
                    }
                }
            }
            // Drops the trailing default vertices left by skipped bands.
            if (vertexCount < vertexCapacity)
            {
                System.Array.Resize<A.YI>(ref vertices, vertexCount);
            }
            // Only one of C and B is set, chosen by m_rd.M.
            if (this.m_rd.M)
                result.C = vertices;
            else
                result.B = A.LF.H(vertices);
            return result;
        }
    }
}
