/*
 * Turns a series' clip areas into one triangle mesh of screen-space bands for the chart to draw as
 * a clipped background. CreateClippedBackgroundDrawData sorts the areas by direction and maps
 * their value ranges to pixels through the series' X or Y axis. It widens each band by its margin
 * and clamps it with ClipMarginFromInfinity. Each band becomes two triangles spanning the whole
 * view in the other direction, and the collected vertices go to the renderer in one call.
 */
using System;
using Arction.RenderingEngine;
using System.Windows;
using System.Drawing.Text;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Titles;
using System.Windows.Interop;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
    public sealed partial class LightningChart: ContentControl, IChartNode, System.Windows.IWeakEventListener
	{
        /// <summary>
        /// Returns null when the series has no clip areas or lacks either axis; otherwise it
        /// returns the triangle draw data from the renderer. X areas are filtered against the
        /// visible range clipBegin..clipEnd. Y areas are all kept and mapped between the two
        /// unclipped axis screen limits.
        /// </summary>
        private DrawData CreateClippedBackgroundDrawData(
            SeriesBaseXY series, double clipBegin, double clipEnd, float axisScreenMinUnclipped, float axisScreenMaxUnclipped)
        {
            // Convert clip areas to screen clip areas.
            series.MakeNecessaryComputing();
            ClipArea[] clipAreas = series.m_clipAreas;
            if (clipAreas == null || series.XAxisValues == null || series.YAxisValues == null) return null;
            int clipLength = clipAreas.Length;
            if (clipLength == 0) return null;

            // Sized for the worst case of every area being kept, with two entries per area (begin,
            // end). Each margin is stored twice so that its index matches the value arrays.
            double[] clipValuesX = new double[clipLength * 2];
            int[] clipValuesMarginHX = new int[clipLength * 2];

            double[] clipValuesY = new double[clipLength * 2];
            int[] clipValuesMarginHY = new int[clipLength * 2];

            int nx = 0, ny = 0;
            double clipMin, clipMax;

            // Bands extend one pixel beyond the view rectangle on each side, so their edges reach
            // the view border.
            float viewYTop = m_viewXY.m_rectViewBounds.Top - 1;
            float viewYBottom = m_viewXY.m_rectViewBounds.Bottom + 1;

            float viewXTop = m_viewXY.m_rectViewBounds.Left - 1;
            float viewXBottom = m_viewXY.m_rectViewBounds.Right + 1;

            for (int iPt = 0; iPt < clipLength; iPt++)
            {
                clipMin = clipAreas[iPt].Begin;
                clipMax = clipAreas[iPt].End;
                ClipDirection dir = clipAreas[iPt].ClipDirection;
                int margin = clipAreas[iPt].MarginPixels;

                // Areas whose direction is neither X nor Y are ignored.
                if (dir == ClipDirection.X)
                {
                    // An X area is skipped only when both ends lie on the same side outside the
                    // range. With clipBegin 0 and clipEnd 50, an area 60..70 is dropped, while
                    // 40..60 or -10..80 are kept.
                    if (!((clipMin < clipBegin && clipMax < clipBegin) || // Check if no coordinates are inside visible area.
                        (clipMin > clipEnd && clipMax > clipEnd)))
                    {
                        clipValuesMarginHX[nx] = margin;
                        clipValuesX[nx++] = clipMin;
                        clipValuesMarginHX[nx] = margin;
                        clipValuesX[nx++] = clipMax;
                    }
                }
                else if (dir == ClipDirection.Y)
                {
                    // Y areas are kept without a visibility test; ones that land off screen are
                    // handled later by clamping.
                    clipValuesMarginHY[ny] = margin;
                    clipValuesY[ny++] = clipMin;
                    clipValuesMarginHY[ny] = margin;
                    clipValuesY[ny++] = clipMax;
                }
            }

            // Convert to screen coordinates.
            float[] clipScreenX = null;
            float[] clipScreenY = null;

            // Six vertices per kept area (two triangles). Bands skipped later leave unused slots
            // at the end.
            Arction.RenderingDefinitions.PointFloat[] vertices = new Arction.RenderingDefinitions.PointFloat[(nx + ny) / 2 * 6];
            int verticesLength = 0;

            // Perform axis mapping.
            if (nx > 0)
            {
                // Trims the arrays to the collected count so the mapping call receives only filled
                // values.
                if (nx != clipLength * 2)
                {
                    // X size has been changed.
                    // Dimension 'clipValues' to correct size.
                    System.Array.Resize<double>(ref clipValuesX, nx);
                    System.Array.Resize<int>(ref clipValuesMarginHX, nx);
                }

                // Maps begin and end pairs into X pixels. They stay paired at even and odd
                // indices.
                clipScreenX = series.XAxisValues.MapScreenCoordinate(clipValuesX, clipBegin, clipEnd);

                float screenMin, screenMax;
                int marginH;
                for (int iv_ = 0; iv_ < nx; iv_ += 2)
                {
                    marginH = clipValuesMarginHX[iv_];
                    // Ends are ordered so that a reversed axis gives the same band. Mapped 100 and
                    // 200, or 200 and 100, with margin 3 both give 97..203.
                    if (clipScreenX[iv_] < clipScreenX[iv_ + 1])
                    {
                        // Normal.
                        screenMin = clipScreenX[iv_] - marginH;
                        screenMax = clipScreenX[iv_ + 1] + marginH;
                    }
                    else
                    {
                        // Other direction.
                        screenMin = clipScreenX[iv_ + 1] - marginH;
                        screenMax = clipScreenX[iv_] + marginH;
                    }

                    // Clip infinities to avoid drawing glitch.
                    ClipMarginFromInfinity(ref screenMin, ref screenMax);

                    // Clamping can make both ends equal when a band lies wholly beyond one limit,
                    // so such bands produce no triangles.
                    if (screenMax > screenMin)
                    {
                        // First triangle: top-left, top-right, bottom-right.
                        vertices[verticesLength].X = screenMin;
                        vertices[verticesLength++].Y = viewYTop;

                        vertices[verticesLength].X = screenMax;
                        vertices[verticesLength++].Y = viewYTop;

                        vertices[verticesLength].X = screenMax;
                        vertices[verticesLength++].Y = viewYBottom;

                        // Second triangle: top-left, bottom-right, bottom-left, which completes
                        // the rectangle.
                        vertices[verticesLength].X = screenMin;
                        vertices[verticesLength++].Y = viewYTop;

                        vertices[verticesLength].X = screenMax;
                        vertices[verticesLength++].Y = viewYBottom;

                        vertices[verticesLength].X = screenMin;
                        vertices[verticesLength++].Y = viewYBottom;
                    }
                }
            }

            if (ny > 0)
            {
                if (ny != clipLength * 2)
                {
                    // Y size has been changed.
                    // Dimension 'clipValues' to correct size.
                    System.Array.Resize<double>(ref clipValuesY, ny);
                    System.Array.Resize<int>(ref clipValuesMarginHY, ny);
                }

                // Y values are mapped against the unclipped axis screen range rather than the
                // visible value range used for X.
                clipScreenY = series.YAxisValues.MapScreenCoordinateFloat(clipValuesY, axisScreenMinUnclipped, axisScreenMaxUnclipped, false);

                float screenMin, screenMax;
                int marginH;
                for (int iv_ = 0; iv_ < ny; iv_ += 2)
                {
                    marginH = clipValuesMarginHY[iv_];
                    if (clipScreenY[iv_] < clipScreenY[iv_ + 1])
                    {
                        // Normal.
                        screenMin = clipScreenY[iv_] - marginH;
                        screenMax = clipScreenY[iv_ + 1] + marginH;
                    }
                    else
                    {
                        // Other direction.
                        screenMin = clipScreenY[iv_ + 1] - marginH;
                        screenMax = clipScreenY[iv_] + marginH;
                    }

                    // Clip infinities to avoid drawing glitch.
                    ClipMarginFromInfinity(ref screenMin, ref screenMax);

                    // Same test as for X bands: a band clamped to zero height is dropped.
                    if (screenMax > screenMin)
                    {
                        // Horizontal band across the full view width. The triangle order matches
                        // the X case with the axes swapped.
                        vertices[verticesLength].X = viewXTop;
                        vertices[verticesLength++].Y = screenMin;

                        vertices[verticesLength].X = viewXBottom;
                        vertices[verticesLength++].Y = screenMin;

                        vertices[verticesLength].X = viewXBottom;
                        vertices[verticesLength++].Y = screenMax;

                        vertices[verticesLength].X = viewXTop;
                        vertices[verticesLength++].Y = screenMin;

                        vertices[verticesLength].X = viewXBottom;
                        vertices[verticesLength++].Y = screenMax;

                        vertices[verticesLength].X = viewXTop;
                        vertices[verticesLength++].Y = screenMax;
                    }
                }
            }

            // Tests the allocated array, so this branch runs whenever any area was collected, even
            // if every band was dropped.
            if (vertices.Length > 0)
            {
                // Reserve memory for draw command.
                DrawData drawDataClip = null;
                // The renderer fills drawDataClip through the ref argument, starting from null.
                m_rd.MakeTriangleDrawData(ref drawDataClip, vertices, -1, true);
                return drawDataClip;
            }

            return null;
        }

        /// <summary>
        /// Clamps both ends independently into MIN_COORDINATE_ON_CLIP..MAX_COORDINATE_ON_CLIP, so
        /// mapped infinities or huge values become finite pixel bounds.
        /// </summary>
        private void ClipMarginFromInfinity(ref float screenMin, ref float screenMax)
        {
            if (screenMin < MIN_COORDINATE_ON_CLIP) screenMin = MIN_COORDINATE_ON_CLIP;
            if (screenMin > MAX_COORDINATE_ON_CLIP) screenMin = MAX_COORDINATE_ON_CLIP;

            if (screenMax < MIN_COORDINATE_ON_CLIP) screenMax = MIN_COORDINATE_ON_CLIP;
            if (screenMax > MAX_COORDINATE_ON_CLIP) screenMax = MAX_COORDINATE_ON_CLIP;
        }
	}


}
