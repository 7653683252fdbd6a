/*
 * Two private members of the chart control, both driven by the current axis ranges and pixel
 * sizes. ZEC walks one of two annotation lists, VP or XP. It reruns RIC for each annotation bound
 * to the given X axis and hands every grouped layer item to m_rd.SI in a single call. AFC turns a
 * series' clip areas into screen-space vertex pairs of triangles. X-direction areas become
 * full-height bands and Y-direction areas become full-width bands. The vertex array is stored in C
 * or wrapped into B, depending on m_rd.L.
 */
namespace Arction.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl
    {
            /// <summary>
            /// The flag picks VP or XP, and both branches do the same work. Annotations tied to
            /// another axis are left untouched. Their VD items are still not sent to m_rd.SI in
            /// this pass.
            /// </summary>
            private void ZEC(Arction.LightningChartUltimate.Axes.AxisX axis, double minimum, double maximum, int widthPixels, int heightPixels, System.Drawing.Rectangle bounds, bool usePrimaryList)
            {
                System.Collections.Generic.List<A.GH> layerItems = new System.Collections.Generic.List<A.GH>();

                if (usePrimaryList)
                {
                    for (int index = 0; index < VP.Count; ++index)
                    {
                        Arction.LightningChartUltimate.Annotations.AnnotationXY annotation = VP[index];

                        // SetSubNodeOwners runs first whenever either of A or B is null, so RIC
                        // never sees an annotation with those members unset.
                        if (annotation.A == null || annotation.B == null)
                        { annotation.SetSubNodeOwners(m_viewXY); }

                        // Casting both sides to object forces a reference-identity test, so any
                        // overloaded equality on the axis type is bypassed.
                        if ((object)annotation.CB == (object)axis)
                        {
                            // VD is cleared before RIC refills it, so the AddRange below picks up
                            // only this pass's items and not leftovers from an earlier layout.
                            annotation.VD.Clear();
                            RIC(minimum, maximum, widthPixels, heightPixels, bounds, annotation);
                            if (annotation.m_bLayerGrouping)
                            { layerItems.AddRange(annotation.VD); }
                        }
                    }
                }
                else
                {
                    for (int index = 0; index < XP.Count; ++index)
                    {
                        Arction.LightningChartUltimate.Annotations.AnnotationXY annotation = XP[index];

                        if (annotation.A == null || annotation.B == null)
                        { annotation.SetSubNodeOwners(m_viewXY); }

                        if ((object)annotation.CB == (object)axis)
                        {
                            annotation.VD.Clear();
                            RIC(minimum, maximum, widthPixels, heightPixels, bounds, annotation);
                            if (annotation.m_bLayerGrouping)
                            { layerItems.AddRange(annotation.VD); }
                        }
                    }
                }
                // SI is called exactly once per ZEC call, with an empty list when no matching
                // annotation has m_bLayerGrouping set.
                m_rd.SI(layerItems);
            }


        /// <summary>
        /// Builds the triangles that cover the clip areas of a series.
        /// </summary>
            private A.U AFC(Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY seriesBase, double xMin, double xMax, float yMin, float yMax)
            {
                // Null is returned when there are no clip areas or either axis of the series is
                // missing, so callers must handle a null result.
                ClipArea[] clipAreas = seriesBase.HCB;
                if (clipAreas == null || seriesBase.CB == null || seriesBase.DB == null)
                { return null; }

                int areaCount = clipAreas.Length;
                if (areaCount == 0) return null;

                // Y-direction areas are filtered against the Y axis's own m_dMinimum and
                // m_dMaximum. X-direction areas use the xMin and xMax parameters instead.
                double yMinimum = seriesBase.DB.m_dMinimum;
                double yMaximum = seriesBase.DB.m_dMaximum;

                A.U result = new A.U();
                result.A = global::A.BC.G;

                // Each array is sized for the worst case of two values (begin and end) per clip
                // area. The counters below record how many are really used.
                double[] xValues = new double[areaCount * 2];
                int[] xMargins = new int[areaCount * 2];
                double[] yValues = new double[areaCount * 2];
                int[] yMargins = new int[areaCount * 2];

                int xCount = 0;
                int yCount = 0;
                double begin, end;

                // The rectangle taken from YOB is grown by one pixel on each side, so the bands
                // overrun the plot edges slightly.
                float top = m_viewXY.YOB.Top - 1;
                float bottom = m_viewXY.YOB.Bottom + 1;

                float left = m_viewXY.YOB.Left - 1;
                float right = m_viewXY.YOB.Right + 1;


                for (int areaIndex = 0; areaIndex < areaCount; ++areaIndex)
                {
                    begin = clipAreas[areaIndex].Begin;
                    end = clipAreas[areaIndex].End;
                    ClipDirection direction = clipAreas[areaIndex].ClipDirection;
                    int margin = clipAreas[areaIndex].MarginPixels;

                    if (direction == ClipDirection.X)
                    {
                        // An area is dropped only when both ends lie below xMin or both lie above
                        // xMax. For example, with a range of 0 to 10, an area from 12 to 15 is
                        // dropped. Areas from -5 to 3 and from -5 to 20 are both kept.
                        if ((!(begin < xMin) || !(end < xMin)) && (!(begin > xMax) || !(end > xMax)))
                        {
                            xMargins[xCount] = margin;
                            xValues[xCount++] = begin;
                            xMargins[xCount] = margin;
                            xValues[xCount++] = end;
                        }
                    }
                    else if (direction == ClipDirection.Y)
                    {
                        // This is the same overlap rule as for X, applied to the Y axis range with
                        // nested tests.
                        if (!(begin < yMinimum) || !(end < yMinimum))
                        {
                            if (!(begin > yMaximum) || !(end > yMaximum))
                            {
                                yMargins[yCount] = margin;
                                yValues[yCount++] = begin;
                                yMargins[yCount] = margin;
                                yValues[yCount++] = end;
                            }
                        }
                    }
                }

                float[] xCoords = null;
                float[] yCoords = null;
                // Each kept area contributes two values and needs six vertices (two triangles).
                // For example, three kept areas give six values, so (6)/2*6 = 18 slots.
                int vertexCapacity = (xCount + yCount) / 2 * 6;
                A.V[] vertices = new A.V[vertexCapacity];
                int vertexIndex = 0;

                if (xCount > 0)
                {
                    // The value and margin arrays are trimmed to the kept pairs, so UWB receives
                    // only values that passed the filter.
                    if (xCount != areaCount * 2)
                    {
                        System.Array.Resize<double>(ref xValues, xCount);
                        System.Array.Resize<int>(ref xMargins, xCount);
                    }
                    // The result is read in pairs that line up index-for-index with xValues, so
                    // element j is a begin and j+1 is its end.
                    xCoords = seriesBase.CB.UWB(xValues, xMin, xMax);

                    float x1, x2;
                    int marginIndex;
                    for (int j = 0; j < xCount; j += 2)
                    {
                        marginIndex = j;
                        float xMargin = xMargins[marginIndex];

                        // The two coordinates are ordered so x1 is the smaller one, whether begin
                        // exceeds end or the mapping runs backwards. The margin then widens the
                        // band outward. For example, coordinates 120 and 80 with margin 5 give x1
                        // = 75 and x2 = 125.
                        if (xCoords[j] < xCoords[j + 1])
                        {
                            x1 = xCoords[j];
                            x1 -= xMargin;
                            x2 = xCoords[j + 1];
                            x2 += xMargin;
                        }
                        else
                        {
                            x1 = xCoords[j + 1];
                            x1 -= xMargin;
                            x2 = xCoords[j];
                            x2 += xMargin;
                        }

                        // A band that ends up empty writes no vertices. This is one reason
                        // vertexIndex can finish below vertexCapacity.
                        if (x2 > x1)
                        {
                            // Triangle #1.
                            vertices[vertexIndex].B = x1; vertices[vertexIndex++].C = top;
                            vertices[vertexIndex].B = x2; vertices[vertexIndex++].C = top;
                            vertices[vertexIndex].B = x2; vertices[vertexIndex++].C = bottom;

                            // Triangle #2.
                            vertices[vertexIndex].B = x1; vertices[vertexIndex++].C = top;
                            vertices[vertexIndex].B = x2; vertices[vertexIndex++].C = bottom;
                            vertices[vertexIndex].B = x1; vertices[vertexIndex++].C = bottom;
                        }
                    }
                }

                if (yCount > 0)
                {
                    if (yCount != areaCount * 2)
                    {
                        System.Array.Resize<double>(ref yValues, yCount);
                        System.Array.Resize<int>(ref yMargins, yCount);
                    }
                    // Y values go through the Y axis's UWB with yMin and yMax and come back as
                    // begin/end pairs, like the X case.
                    yCoords = seriesBase.DB.UWB(yValues, yMin, yMax);

                    float y1, y2;
                    int marginIndex;
                    for (int j = 0; j < yCount; j += 2)
                    {
                        marginIndex = j;
                        float yMargin = yMargins[marginIndex];

                        // Y pairs are ordered the same way, so y1 is the smaller coordinate before
                        // the margin pushes both edges outward.
                        if (yCoords[j] < yCoords[j + 1])
                        {
                            y1 = yCoords[j] - yMargin;
                            y2 = yCoords[j + 1] + yMargin;
                        }
                        else
                        {
                            y1 = yCoords[j + 1] - yMargin;
                            y2 = yCoords[j] + yMargin;
                        }

                        // Each Y band spans the widened left-to-right width.
                        if (y2 > y1)
                        {
                            // Triangle #1.
                            vertices[vertexIndex].B = left; vertices[vertexIndex++].C = y1;
                            vertices[vertexIndex].B = right; vertices[vertexIndex++].C = y1;
                            vertices[vertexIndex].B = right; vertices[vertexIndex++].C = y2;

                            // Triangle #2.
                            vertices[vertexIndex].B = left; vertices[vertexIndex++].C = y1;
                            vertices[vertexIndex].B = right; vertices[vertexIndex++].C = y2;
                            vertices[vertexIndex].B = left; vertices[vertexIndex++].C = y2;
                        }
                    }
                }

                // The array is shrunk to the vertices actually written, so no unused default
                // entries are passed on.
                if (vertexIndex < vertexCapacity)
                {
                    System.Array.Resize<A.V>(ref vertices, vertexIndex);
                }

                // m_rd.L decides the output form. Either the raw vertex array goes into C, or it
                // is passed to TH.H and the result is stored in B.
                if (m_rd.L)
                {
                    result.C = vertices;
                }
                else
                {
                    result.B = global::A.TH.H(vertices);
                }

                return result;
            }
    }
}
