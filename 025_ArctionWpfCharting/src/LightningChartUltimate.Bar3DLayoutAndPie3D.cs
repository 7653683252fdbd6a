/*
 * Lays out 3D bar series, answers which wireframe or dot style a surface series uses, and renders
 * the 3D pie view. FormulateViewLayout_Bar totals widths and counts over the visible bar series,
 * then, for the grouped and stacked modes, calls DefineBarGroups to gather values into groups and
 * writes each value's slot index and stacking base. Render_ViewPie3D sets up the viewport and
 * camera, then calls DrawPieSlices, which builds each slice's angle span, sorts the slices with
 * CompareZ, draws them back to front and then draws their titles. The predicates, RotateRect,
 * MarkRenderTarget and DrawSurfaceLegendGradientAt are small helpers that set or read render
 * state.
 */
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Series3D;
using RectangleF = System.Drawing.RectangleF;
using Color = System.Drawing.Color;
using Matrix = SharpDX.Matrix;
using Vector3 = SharpDX.Vector3;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        #region Internal methods

        /// <summary>
        /// Sets the two-stop alpha gradient along the 3D view's Z depth for a surface series;
        /// nothing is set unless a rendering effect is currently loaded.
        /// </summary>
        private void DrawSurfaceLegendGradientAt(SurfaceSeries3DBase series)
        {
            bool bFade = false;
            float fFadeAwayAmount = 0.0f;

            // m_dFadeAway is read as a percentage, and only a positive value turns fading on.
            if (series.m_dFadeAway > 0.0)
            {
                bFade = true;
                // The far-end alpha is 1 minus the percentage, clamped to 0..1. For example, 30
                // gives 0.7 and 150 gives -0.5, which is clamped to 0.
                fFadeAwayAmount = 1.0f - (float)series.m_dFadeAway / 100.0f;
                if (fFadeAwayAmount > 1.0f) fFadeAwayAmount = 1.0f;
                if (fFadeAwayAmount < 0.0f) fFadeAwayAmount = 0.0f;
            }

            // The values go to the effect only when one is loaded. Without it the call does
            // nothing, so nothing elsewhere may depend on these parameters being set.
            if (m_rd.CurrentEffectLoaded())
            {
                if (bFade)
                {
                    // The stops sit at minus and plus half the view's Z dimension, so the gradient
                    // spans the whole depth. Here the far stop takes the faded alpha.
                    float firstColorOffset = -(m_view3D.m_dimensions.m_fZ / 2.0f);
                    float firstColorAlpha = 1.0f;
                    float secondColorOffset = (m_view3D.m_dimensions.m_fZ / 2.0f);
                    float secondColorAlpha = fFadeAwayAmount;

                    m_rd.CurrentEffectSetValue("firstColorOffset", firstColorOffset);
                    m_rd.CurrentEffectSetValue("firstColorAlpha", firstColorAlpha);
                    m_rd.CurrentEffectSetValue("secondColorOffset", secondColorOffset);
                    m_rd.CurrentEffectSetValue("secondColorAlpha", secondColorAlpha);
                    m_rd.CurrentEffectCommitChanges();
                }
                else
                {
                    // The stops are the same as in the faded branch, but both alphas are 1, so the
                    // gradient is fully opaque across the depth.
                    float firstColorOffset = -(m_view3D.m_dimensions.m_fZ / 2.0f);
                    float firstColorAlpha = 1.0f;
                    float secondColorOffset = (m_view3D.m_dimensions.m_fZ / 2.0f);
                    float secondColorAlpha = 1.0f;

                    m_rd.CurrentEffectSetValue("firstColorOffset", firstColorOffset);
                    m_rd.CurrentEffectSetValue("firstColorAlpha", firstColorAlpha);
                    m_rd.CurrentEffectSetValue("secondColorOffset", secondColorOffset);
                    m_rd.CurrentEffectSetValue("secondColorAlpha", secondColorAlpha);
                    m_rd.CurrentEffectCommitChanges();
                }
            }
        }

        /// <summary>
        /// Fills the shared bar view counters from the visible series, then stores per-value layout
        /// data for the current grouping mode. It must run before the bars are drawn, because later
        /// drawing reads these values.
        /// </summary>
        private void FormulateViewLayout_Bar(List<BarSeries3D> listBarSeries)
        {
            // With no series the counters keep their previous values, because the return comes
            // before they are reset.
            if (listBarSeries.Count < 1)
            {
                return;
            }

            List<A.FH> listGroups = null;

            // The totals are reset here because the loop below only adds to them.
            m_view3D.m_barViewOptions.m_iBarSeriesVisibleCount = 0;
            m_view3D.m_barViewOptions.m_iBarSeriesMaxValueCount = 0;
            m_view3D.m_barViewOptions.m_dBarSeriesTotalWidth = 0.0;
            m_view3D.m_barViewOptions.m_dBarSeriesTotalBarCount = 0.0;
            m_view3D.m_barViewOptions.m_dBarSeriesTotalBarGapCount = 0.0;

            foreach (BarSeries3D barSeries3D in listBarSeries)
            {
                if (barSeries3D.m_bVisible)
                {
                    if (barSeries3D.F == null || barSeries3D.H == null)
                    {
                        //Set the default dimension
                        barSeries3D.TDC(m_view3D);
                    }

                    m_view3D.m_barViewOptions.m_iBarSeriesVisibleCount++;
                    // The width of a series is its bar widths plus the spacing between
                    // neighbouring bars. For example, bar width 2, 5 points and spacing 0.5 give
                    // 5×2 + 4×0.5 = 12.
                    m_view3D.m_barViewOptions.m_dBarSeriesTotalWidth += (barSeries3D.m_dBarWidth * barSeries3D.m_iActualPointCount) +
                        ((barSeries3D.m_iActualPointCount - 1f) * m_view3D.m_barViewOptions.m_dBarSpacing);

                    m_view3D.m_barViewOptions.m_dBarSeriesTotalBarCount += barSeries3D.m_iActualPointCount;

                    // This keeps the largest actual point count among the visible series.
                    if (m_view3D.m_barViewOptions.m_iBarSeriesMaxValueCount < barSeries3D.m_iActualPointCount)
                    {
                        m_view3D.m_barViewOptions.m_iBarSeriesMaxValueCount = barSeries3D.m_iActualPointCount;
                    }
                }
            }

            // Modes that are not listed, such as Manhattan's siblings, leave the values untouched.
            // Manhattan itself only numbers the series.
            switch (m_view3D.m_barViewOptions.m_enumViewGrouping)
            {
                case BarViewGrouping3D.GroupedIndexedFitWidth:
                case BarViewGrouping3D.GroupedIndexed:
                case BarViewGrouping3D.GroupedByXValue:
                    {
                        //Group the values together
                        listGroups = DefineBarGroups(listBarSeries);

                        int nGroupCount = listGroups.Count;
                        for (int iGroup = 0; iGroup < nGroupCount; iGroup++)
                        {
                            double groupBarGravity = 0.0;

                            // A group with n members adds n − 1 gaps to the total gap count.
                            m_view3D.m_barViewOptions.m_dBarSeriesTotalBarGapCount += (listGroups[iGroup].C.Count - 1);

                            int nCount = listGroups[iGroup].C.Count;
                            for (int index = 0; index < nCount; index++)
                            {
                                groupBarGravity += listGroups[iGroup].A;

                                //Set the group bar index
                                BarSeriesValue3D valueItem = listGroups[iGroup].C[index];
                                // In grouped modes each value's A becomes its position inside the
                                // group, so bars sit side by side. F is zeroed, so every bar
                                // starts from the base.
                                valueItem.A = index;
                                valueItem.F = 0.0;
                            }

                            listGroups[iGroup].A = groupBarGravity / nCount;
                        }
                        break;
                    }
                case BarViewGrouping3D.StackedIndexed:
                case BarViewGrouping3D.StackedByXValue:
                    {
                        //Group the values together
                        listGroups = DefineBarGroups(listBarSeries);

                        int nGroupCount = listGroups.Count;
                        for (int iGroup = 0; iGroup < nGroupCount; iGroup++)
                        {
                            // The stacking base restarts at 0 for each group.
                            double value = 0.0;

                            int nCount = listGroups[iGroup].C.Count;
                            for (int index = 0; index < nCount; index++)
                            {
                                BarSeriesValue3D valueItem = listGroups[iGroup].C[index];

                                // F takes the sum of the Y values of the earlier members, so each
                                // bar starts where the previous one ended. For example, Y values
                                // 3, 5 and 2 give bases 0, 3 and 8. Negative Y values lower the
                                // base for the members after them.
                                valueItem.F = value;
                                valueItem.A = 0.0;

                                value += valueItem.Y;
                            }
                        }
                        break;
                    }
                case BarViewGrouping3D.StackedStretchedToSum:
                    {
                        //Group the values together
                        listGroups = DefineBarGroups(listBarSeries);

                        int nGroupCount = listGroups.Count;
                        for (int iGroup = 0; iGroup < nGroupCount; iGroup++)
                        {
                            double value = 0.0;

                            int nCount = listGroups[iGroup].C.Count;
                            for (int index = 0; index < nCount; index++)
                            {
                                BarSeriesValue3D valueItem = listGroups[iGroup].C[index];

                                // This is the same running base as in stacked mode, and all bars
                                // share slot 0.
                                valueItem.F = value;
                                valueItem.A = 0.0;

                                value += valueItem.Y;
                            }
                        }
                        break;
                    }

                case BarViewGrouping3D.Manhattan:
                    {
                        // Manhattan numbers only the visible series, in list order, as 0, 1, 2 and
                        // so on. Hidden series keep whatever PIB they already had.
                        int barSerieIndex = 0;
                        foreach (BarSeries3D barSeries in listBarSeries)
                        {
                            if (barSeries.m_bVisible)
                            {
                                barSeries.PIB = barSerieIndex;
                                barSerieIndex++;
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Builds the group list for the current grouping mode and links every grouped value back
        /// to its group through H. For all other modes it returns an empty list.
        /// </summary>
        internal List<A.FH> DefineBarGroups(List<BarSeries3D> listBarSeries)
        {
            List<A.FH> listGroups = new List<A.FH>();

            // The loop bound is the longest m_aValues array among visible series with non-null
            // arrays. Membership is still limited below by each series' m_iActualPointCount.
            int nValueCountMax = 0;

            foreach (BarSeries3D barSeries3D in listBarSeries)
            {
                if (barSeries3D.m_bVisible && barSeries3D.m_aValues != null)
                {
                    nValueCountMax = nValueCountMax < barSeries3D.m_aValues.Length ? barSeries3D.m_aValues.Length : nValueCountMax;
                }
            }

            switch (m_view3D.m_barViewOptions.m_enumViewGrouping)
            {
                case BarViewGrouping3D.StackedIndexed:
                case BarViewGrouping3D.StackedStretchedToSum:
                case BarViewGrouping3D.GroupedIndexedFitWidth:
                case BarViewGrouping3D.GroupedIndexed:
                    {
                        // nIndex advances only when a group is kept, so the kept groups get
                        // contiguous A values 0, 1, 2 and so on, even when some indexes have no
                        // values.
                        int nIndex = 0;
                        for (int i = 0; i < nValueCountMax; i++)
                        {
                            //Add a value list
                            A.FH barGroup = new A.FH();
                            double dGroupWidth = 0.0;

                            //Collect values from the series
                            int nBarSeriesCount = listBarSeries.Count;
                            for (int iSerie = 0; iSerie < nBarSeriesCount; iSerie++)
                            {
                                // Group i takes the i-th value of every visible series that has at
                                // least i + 1 actual points, in series list order.
                                if (listBarSeries[iSerie].m_bVisible && i < listBarSeries[iSerie].m_iActualPointCount)
                                {
                                    barGroup.A = nIndex;
                                    // A value's C is the total width of the group members added
                                    // before it. For example, series bar widths 1, 2 and 1 give C
                                    // values 0, 1 and 3, and the group's H ends at 4.
                                    listBarSeries[iSerie].m_aValues[i].C = dGroupWidth;
                                    // F sums the absolute Y values, so negative bars add to it the
                                    // same as positive ones.
                                    barGroup.F += Math.Abs(listBarSeries[iSerie].m_aValues[i].Y);
                                    barGroup.C.Add(listBarSeries[iSerie].m_aValues[i]);
                                    barGroup.H += listBarSeries[iSerie].m_dBarWidth;
                                    // H on the value points back to the group that holds it.
                                    listBarSeries[iSerie].m_aValues[i].H = barGroup;
                                    dGroupWidth += listBarSeries[iSerie].m_dBarWidth;
                                }
                            }

                            // Groups with no members are dropped.
                            if (barGroup.C.Count > 0)
                            {
                                //Add the group
                                listGroups.Add(barGroup);
                                nIndex++;
                            }
                        }
                        break;
                    }
                case BarViewGrouping3D.StackedByXValue:
                case BarViewGrouping3D.GroupedByXValue:
                    {
                        // Groups are keyed by X value and kept in the order in which each X is
                        // first met, scanning series by series.
                        int nBarSeriesCount = listBarSeries.Count;

                        //Collect X-axis indexes from the series
                        for (int iSerie = 0; iSerie < nBarSeriesCount; iSerie++)
                        {
                            if (listBarSeries[iSerie].m_bVisible)
                            {
                                for (int iValue = 0; iValue < listBarSeries[iSerie].m_iActualPointCount; iValue++)
                                {
                                    bool bAdded = false;

                                    // Each value is matched by a linear scan over the groups, so
                                    // the cost grows with points × distinct X values.
                                    foreach (A.FH barGroup in listGroups)
                                    {
                                        // The match uses exact double equality, so X values that
                                        // differ only by rounding go into separate groups.
                                        if (barGroup.A == listBarSeries[iSerie].m_aValues[iValue].X)
                                        {
                                            bAdded = true;

                                            barGroup.F += Math.Abs(listBarSeries[iSerie].m_aValues[iValue].Y);
                                            // The in-group index is the member count before the
                                            // add, so the first member gets 0, the next 1, and so
                                            // on.
                                            listBarSeries[iSerie].m_aValues[iValue].A = barGroup.C.Count;
                                            barGroup.C.Add(listBarSeries[iSerie].m_aValues[iValue]);
                                            barGroup.H += listBarSeries[iSerie].m_dBarWidth;
                                            listBarSeries[iSerie].m_aValues[iValue].H = barGroup;
                                            break;
                                        }
                                    }

                                    if (!bAdded)
                                    {
                                        //Add a new group
                                        A.FH barGroup = new A.FH();

                                        // A value that starts a new group is its first member, so
                                        // it gets slot 0, and the group's F and H start from that
                                        // value alone.
                                        listBarSeries[iSerie].m_aValues[iValue].A = 0.0;
                                        barGroup.A = listBarSeries[iSerie].m_aValues[iValue].X;
                                        barGroup.F = Math.Abs(listBarSeries[iSerie].m_aValues[iValue].Y);
                                        barGroup.C.Add(listBarSeries[iSerie].m_aValues[iValue]);
                                        barGroup.H = listBarSeries[iSerie].m_dBarWidth;
                                        listBarSeries[iSerie].m_aValues[iValue].H = barGroup;

                                        listGroups.Add(barGroup);
                                    }
                                }
                            }
                        }

                        //Group widths
                        int nGroupCount = listGroups.Count;
                        // The offsets are computed after all groups are complete, because a
                        // group's members can come from any series. The bar width is read through
                        // each value's I.
                        for (int iGroup = 0; iGroup < nGroupCount; iGroup++)
                        {
                            A.FH barGroup = listGroups[iGroup];
                            double dGroupWidth = 0.0;

                            int nCount = barGroup.C.Count;
                            for (int iBarIndex = 0; iBarIndex < nCount; iBarIndex++)
                            {
                                // Each member's C is the summed bar width of the members before
                                // it, as in the indexed modes.
                                barGroup.C[iBarIndex].C = dGroupWidth;
                                dGroupWidth += barGroup.C[iBarIndex].I.m_dBarWidth;
                            }
                        }

                        break;
                    }
            }

            // For Manhattan and any mode not listed above, the list is empty.
            return listGroups;
        }

        /// <summary>
        /// Checks if surface contains wireframe lines
        /// </summary>
        /// <param name="series"></param>
        /// <returns></returns>
        private bool IsFlatLinesSurface(SurfaceSeries3DBase series)
        {
            // Only the plain Wireframe and Dots kinds count here. The colored variants are matched
            // by the three predicates below, so a surface series is true for at most one of the
            // four. Other series types return false.
            if (series is SurfaceGridSeries3D)
            {
                SurfaceWireframeType3D type = (series as SurfaceGridSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.Wireframe ||
                    type == SurfaceWireframeType3D.Dots)             
                    return true;
            }
            else if (series is SurfaceMeshSeries3D)
            {
                SurfaceWireframeType3D type = (series as SurfaceMeshSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.Wireframe ||
                    type == SurfaceWireframeType3D.Dots)                    
                    return true;
            }
            else if (series is WaterfallSeries3D)
            {
                WaterfallWireframeType type = (series as WaterfallSeries3D).m_wireframeStyle;
                if (type == WaterfallWireframeType.Wireframe)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// True if SourcePointColored option is set to dots or wireframes
        /// </summary>
        /// <param name="series"></param>
        /// <returns></returns>
        private bool IsFlatLinesSurfaceSourcePointColored(SurfaceSeries3DBase series)
        {
            if (series is SurfaceGridSeries3D)
            {
                SurfaceWireframeType3D type = (series as SurfaceGridSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.WireframeSourcePointColored ||
                    type == SurfaceWireframeType3D.DotsSourcePointColored)
                    return true;
            }
            else if (series is SurfaceMeshSeries3D)
            {
                SurfaceWireframeType3D type = (series as SurfaceMeshSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.WireframeSourcePointColored ||
                    type == SurfaceWireframeType3D.DotsSourcePointColored)
                    return true;
            }
            else if (series is WaterfallSeries3D)
            {
                WaterfallWireframeType type = (series as WaterfallSeries3D).m_wireframeStyle;
                if (type == WaterfallWireframeType.WireframeSourcePointColored)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// True if PalettedByY option is set to dots or wireframes
        /// </summary>
        /// <param name="series"></param>
        /// <returns></returns>
        private bool IsFlatLinesSurfacePalettedByY(SurfaceSeries3DBase series)
        {
            if (series is SurfaceGridSeries3D)
            {
                SurfaceWireframeType3D type = (series as SurfaceGridSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.WireframePalettedByY ||
                    type == SurfaceWireframeType3D.DotsPalettedByY)
                    return true;
            }
            else if (series is SurfaceMeshSeries3D)
            {
                SurfaceWireframeType3D type = (series as SurfaceMeshSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.WireframePalettedByY ||
                    type == SurfaceWireframeType3D.DotsPalettedByY)
                    return true;
            }
            else if (series is WaterfallSeries3D)
            {
                WaterfallWireframeType type = (series as WaterfallSeries3D).m_wireframeStyle;
                if (type == WaterfallWireframeType.WireframePalettedByY)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// True if PalettedByValue option is set to dots or wireframes
        /// </summary>
        /// <param name="series"></param>
        /// <returns></returns>
        private bool IsFlatLinesSurfacePalettedByValue(SurfaceSeries3DBase series)
        {
            if (series is SurfaceGridSeries3D)
            {
                SurfaceWireframeType3D type = (series as SurfaceGridSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.WireframePalettedByValue ||
                    type == SurfaceWireframeType3D.DotsPalettedByValue)
                    return true;
            }
            else if (series is SurfaceMeshSeries3D)
            {
                SurfaceWireframeType3D type = (series as SurfaceMeshSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.WireframePalettedByValue ||
                    type == SurfaceWireframeType3D.DotsPalettedByValue)
                    return true;
            }
            else if (series is WaterfallSeries3D)
            {
                WaterfallWireframeType type = (series as WaterfallSeries3D).m_wireframeStyle;
                if (type == WaterfallWireframeType.WireframePalettedByValue)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Returns true for any of the four dot kinds on grid and mesh surfaces. A waterfall series
        /// or any other type always returns false.
        /// </summary>
        private bool IsDots_Surface(SurfaceSeries3DBase series)
        {
            if (series is SurfaceGridSeries3D)
            {
                SurfaceWireframeType3D type = (series as SurfaceGridSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.Dots ||
                    type == SurfaceWireframeType3D.DotsPalettedByValue ||
                    type == SurfaceWireframeType3D.DotsPalettedByY ||
                    type == SurfaceWireframeType3D.DotsSourcePointColored)
                    return true;
            }
            else if (series is SurfaceMeshSeries3D)
            {
                SurfaceWireframeType3D type = (series as SurfaceMeshSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.Dots ||
                    type == SurfaceWireframeType3D.DotsPalettedByValue ||
                    type == SurfaceWireframeType3D.DotsPalettedByY ||
                    type == SurfaceWireframeType3D.DotsSourcePointColored)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Rotates the handle's offset from the center by angle, passes its direction to
        /// MathRoutines.OB with the rect's half width and half height, rotates the result back, and
        /// returns center minus it.
        /// </summary>
        private Arction.RenderingDefinitions.PointFloat RotateRect(Arction.RenderingDefinitions.PointFloat center, Arction.RenderingDefinitions.PointFloat rHandle, RectangleF rect, double angle)
        {
            // The rotations are skipped when the angle, reduced modulo 2π, is not larger than FO
            // in magnitude.
            bool isValidAngle = Math.Abs(angle % (Math.PI * 2)) > FO;
            Arction.RenderingDefinitions.PointFloat line = rHandle - center;
            if (isValidAngle)
            {
                line.Rotate((float)angle);
            }

            // The slope argument is −X/Y of the rotated offset, and the result is negated when Y
            // is negative, so the sign follows the offset's vertical direction.
            Arction.RenderingDefinitions.PointFloat shiftedRect = MathRoutines.OB(rect.Width / 2, rect.Height / 2, -line.X / line.Y) * (line.Y < 0 ? -1 : 1);
            if (isValidAngle)
            {
                shiftedRect.Rotate(-(float)angle);
            }

            return center - shiftedRect;
        }

        /// <summary>
        /// Specular and lighting are switched on exactly when multiple render targets are in use,
        /// and OAD gets the opposite flag.
        /// </summary>
        private void MarkRenderTarget(bool bMultipleRenderTargets)
        {
            m_rd.SetRenderState(RenderState.SpecularEnable, bMultipleRenderTargets);
            m_rd.SetRenderState(RenderState.Lighting, bMultipleRenderTargets);

            OAD(!bMultipleRenderTargets);
        }
        #endregion

        #region Render (3D pie chart)
        internal void Render_ViewPie3D()
        {
            // A missing renderer or pie view is reported as a recoverable null-reference message,
            // and nothing is drawn.
            if (m_rd == null || m_viewPie3D == null)
            {
                CIC(MessageSeverity.RecoverableError, MessageType.NullReference, m_rd,
                    "{0}.{1}: Failed to access critical rendering resources. ", null, false, null);
                return;
            }
            m_rd.InitializeXYDraw();
            // The clip rect is emptied and the Z buffer is turned off only around KXC, then turned
            // back on for the 3D pass.
            var rClip = RectangleF.Empty;
            m_rd.SetClipRect(rClip);
            m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
            KXC();
            m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
            // The margins returned by VFE are kept until KCD runs at the end of the frame.
            var pie3DMargins = m_viewPie3D.VFE(XU, TV);
            m_rd.SetMargins(m_viewPie3D.m_iMarginLeft, m_viewPie3D.m_iMarginTop, m_viewPie3D.m_iMarginRight, m_viewPie3D.m_iMarginBottom);
            if (m_viewPie3D.F == null || m_viewPie3D.H == null)
            { m_viewPie3D.TDC(this); }
            // The viewport and the camera's aspect follow the frame's size and the margins, as the 3D frame's
            // (UpdateRenderDimensions); only on a change, as the pie's HandleBounds rebuilds its slices.
            if (m_viewPie3D.OUB != m_viewPie3D.ViewportFromBounds(KS, JS))
                m_viewPie3D.HandleBounds(KS, JS);
            var rMap3D = m_viewPie3D.OUB;
            // SetViewPort returns a rect that is kept in rClip and passed to UAD after the slices
            // are drawn.
            rClip = m_rd.SetViewPort(rMap3D);
            m_rd.SetClipRect(rMap3D);
            m_viewPie3D.HCE();
            m_rd.PrepareFor3D(false);
            m_rd.SetViewAndProjectionMatrix(m_viewPie3D.m_camera.MVB);
            m_rd.EnableAntiAlias(true);

            // The slices are drawn in the 3D state set above. Everything after this point returns
            // to XY drawing.
            DrawPieSlices();

            m_rd.InitializeXYDraw();

            m_viewPie3D.YYD();

            UAD(rClip);

            m_rd.InitializeXYDraw();
            KCD(pie3DMargins);

            m_viewPie3D.WYD();
        }
        /// <summary>
        /// Draws the pie slices and their titles.
        /// </summary>
        private void DrawPieSlices()
        {
            // View and projection come from the camera before any slice is drawn.
            m_rd.SetTransform(TransformState.View, m_viewPie3D.m_camera.CVB);             // View matrix 
            m_rd.SetTransform(TransformState.Projection, m_viewPie3D.m_camera.FVB);     // Projection matrix
            // This is checked now because the title pass later needs an extra XY initialization
            // under that API.
            bool bDirectX11 = m_rd.GetDirectX() == VQ;
            if (m_viewPie3D.XGE())
            {
                m_viewPie3D.PYC();
            }
            m_viewPie3D.WGE();
            int nPieCount = m_viewPie3D.LAC;
            // MAC is the divisor of every slice angle, so a total of zero or less ends drawing
            // before any division.
            if (nPieCount < 1 || m_viewPie3D.MAC <= 0) return;            // Jump-out point
            var drawingOrderList = new List<A.YK>(nPieCount);
            // Pie 3D dimentions
            double dFullWidth = m_viewPie3D.m_dimensions.m_fX;
            double dFullHeight = m_viewPie3D.m_dimensions.m_fY;
            double dFullDepth = m_viewPie3D.m_dimensions.m_fZ;
            double dSumValue = 0.0;
            // The start angle is given in degrees and converted to radians. A NaN result falls
            // back to 0.
            double fHelpAngle = MathRoutines.DegreesAsRadians(m_viewPie3D.m_dStartAngle);
            if (Double.IsNaN(fHelpAngle))
                fHelpAngle = 0;
            double angleBeforeCurrent = fHelpAngle;
            // Create all pie slices
            for (int i = 0; i < nPieCount; ++i)
            {
                var slice = m_viewPie3D.m_listPieItems[i];
                if (slice.F == null || slice.H == null)
                {
                    slice.TDC(m_viewPie3D);
                }
                // Slices with a NaN value are skipped completely. They take no angle span and are
                // not drawn, although their titles are still handled below.
                if (Double.IsNaN(slice.m_dValue) == false)
                {
                    dSumValue += Math.Abs(slice.m_dValue);
                    // End angles come from the running sum of absolute values. For example, with
                    // MAC 10, values 2, 3 and 5 and start 0, the slices end at 0.4π, π and 2π. The
                    // next slice starts at the previous end.
                    double fAngle = 2 * Math.PI * dSumValue / m_viewPie3D.MAC + fHelpAngle;
                    if (Double.IsNaN(fAngle)) 
                        fAngle = angleBeforeCurrent;
                    // Slice geometry is rebuilt from the new angles only when FAC is set.
                    // Otherwise the existing geometry is drawn.
                    if (slice.FAC)
                        slice.DGC(angleBeforeCurrent, fAngle, dFullWidth, dFullHeight, dFullDepth);

                    // L is called with the camera's EVB vector before the slice goes into the draw
                    // list.
                    slice.EAC.L(m_viewPie3D.m_camera.EVB);
                    drawingOrderList.Add(slice.EAC);
                    angleBeforeCurrent = fAngle;
                }
            }
            // Sort slices by their depth
            Comparison<A.YK> sliceSort = CompareZ;
            // After sorting, slices whose two reference points both have a positive dot product
            // with EVB come last.
            drawingOrderList.Sort(sliceSort);
            var listLights = JAD(m_viewPie3D);
            m_rd.SetLighting(listLights, m_viewPie3D.m_camera.EVB);
            m_rd.SetRenderState(RenderState.SpecularEnable, true);

            // Create the row geometry
            int nDrawCount = drawingOrderList.Count;
            Matrix translation = m_mtxIdentity;
            // The list is walked from the end, so the slices that CompareZ puts last are drawn
            // first and the slices with no positive points are drawn over them.
            for (int i = nDrawCount - 1; 0 <= i; i--)
            {
                var drawInfo = drawingOrderList[i];
                var slice = drawInfo.J;

                // An exploded slice is shifted by its ZZB translation. All others use identity, so
                // no earlier slice's shift carries over.
                if (slice.m_bExplode)
                {
                    translation = Matrix.Translation(slice.ZZB);
                }
                else
                {
                    translation = m_mtxIdentity;
                }
                m_rd.SetTransform(PQ, translation);

                var mat = m_viewPie3D.m_material.ZVB; // Set the base material for the 3D objects
                // The base emissive is saved so that a highlight tint is undone after the slice is
                // drawn.
                var savedEmissive = mat.Emissive;
                if (slice.IsHighlighted())
                {
                    slice.HB = slice.m_mouseHighlight != MouseOverHighlight.None;

                    // Without blinking the tint color is a fixed default. With blinking, IS is
                    // advanced on every highlighted draw and UR supplies the color.
                    var blinkColor = DefaultColors.K;
                    if (slice.m_bBlinkOnMouseOver)
                    {
                        this.IS++;
                        blinkColor = this.UR;
                    }
                    // The emissive is blended halfway toward the tint color, using a gradient
                    // amount of 50.
                    mat.Emissive = ExtensionsClass.CalculateGradient(mat.Emissive, blinkColor, 50);
                }
                else
                {
                    slice.HB = false;
                }
                m_rd.SetMaterial(mat);
                m_rd.DrawWith3DDrawData(drawInfo.A);
                // Restoring the emissive here makes the next slice start from the base material.
                mat.Emissive = savedEmissive;
            }

            // Reset transform and lighting for rest of drawing
            m_rd.SetTransform(PQ, m_mtxIdentity);
            // Specular, ambient, material and lights are reset so that the title text is not lit.
            m_rd.SetRenderState(RenderState.SpecularEnable, false);
            m_rd.SetRenderState(RenderState.Ambient, Color.Black.ToArgb());
            m_rd.SetMaterial(m_viewPie3D.YXB);
            m_rd.DisableLights();
            // Reset viewport for slice titles
            if (bDirectX11)
            {
                // Under DirectX 11, XY drawing is reinitialized before the viewport change.
                m_rd.InitializeXYDraw(); // DirectX11 needs this
            }
            // The title pass uses the full control size, not the margin-reduced 3D viewport.
            m_rd.SetViewPort(new RectangleF(0, 0, this.KS, this.JS));
            // Update matrices
            m_viewPie3D.HCE();
            m_rd.SetViewAndProjectionMatrix(m_viewPie3D.m_camera.MVB);

            // Texts
            for (int i = 0; i < nPieCount; ++i)
            {
                // Titles follow the original slice order, not the depth order used for drawing.
                var slice = m_viewPie3D.m_listPieItems[i];

                // Draw title for slice
                if (slice.m_title.m_bVisible)
                {
                    // Any alignment other than Center or Outside leaves the position at the origin
                    // before the offsets are added.
                    var pos = new Vector3();
                    switch (slice.m_titleAlign)
                    {
                        case AlignmentPie3DTitle.Center:
                            pos = slice.AAC;
                            break;
                        case AlignmentPie3DTitle.Outside:
                            pos = slice.BAC;
                            break;
                    }
                    // Slice world offset
                    pos.X += slice.m_title.m_worldOffset.m_fX;
                    // Half the pie height is added to Y, so the offset is measured from the top
                    // face.
                    pos.Y += slice.m_title.m_worldOffset.m_fY + m_viewPie3D.m_dimensions.m_fY / 2;
                    pos.Z += slice.m_title.m_worldOffset.m_fZ;

                    m_viewPie3D.HCE();
                    // The world position is projected through MR.LCE to get the 2D point passed to
                    // WBD.
                    var result3 = MR.LCE(pos, false);
                    PointFloat pt = new PointFloat(result3.X, result3.Y);

                    // The title text is replaced only while it is drawn and is restored
                    // afterwards, so the user's text survives the Values and Percents styles.
                    var strSaved = slice.m_title.m_strTitleText;
                    slice.m_title.XDB = RectangleF.Empty;

                    if (m_viewPie3D.m_titlesStyle == PieTitleStyle.Values)
                    {
                        slice.m_title.m_strTitleText = slice.m_dValue.ToString(m_viewPie3D.m_strTitlesNumberFormat);
                    }
                    else if (m_viewPie3D.m_titlesStyle == PieTitleStyle.Percents)
                    {
                        // The percent uses the signed value, while the slice angle uses its
                        // absolute value. For example, a value of 2.5 with MAC 10 shows 25
                        // followed by " %".
                        double val = (slice.m_dValue / m_viewPie3D.MAC) * 100.0;
                        slice.m_title.m_strTitleText = val.ToString(m_viewPie3D.m_strTitlesNumberFormat) + " %";
                    }
                    WBD(pt, slice.m_title);
                    slice.m_title.m_strTitleText = strSaved;
                }
            }
            // The camera matrices are recomputed and reapplied so that later drawing sees the
            // current view and projection.
            m_viewPie3D.HCE();
            m_rd.SetViewAndProjectionMatrix(m_viewPie3D.m_camera.MVB);
        }
        /// <summary>
        /// Compares depth of two slices
        /// </summary>
        /// <param name="sl1"></param>
        /// <param name="sl2"></param>
        /// <returns></returns>
        private int CompareZ(A.YK sl1, A.YK sl2)
        {
            // Slice middle points depth
            float SliceZArray_m_Rim_Z0 = Vector3.Dot(sl1.F, m_viewPie3D.m_camera.EVB);
            // Each slice is ranked by how many of its two points, F and H, have a positive dot
            // product with EVB, giving 0, 1 or 2. A lower rank sorts first.
            float SliceZArray_m_Rim_Z1 = Vector3.Dot(sl2.F, m_viewPie3D.m_camera.EVB);
            // Slice outer rim points depth
            float SliceZArray_m_Rim_Z2 = Vector3.Dot(sl1.H, m_viewPie3D.m_camera.EVB);
            float SliceZArray_m_Rim_Z3 = Vector3.Dot(sl2.H, m_viewPie3D.m_camera.EVB);

            // Use value 0/1 so we don't compare negative booleans
            int state0 = 0.0f < SliceZArray_m_Rim_Z0 ? 1 : 0;
            state0 += 0.0f < SliceZArray_m_Rim_Z2 ? 1 : 0;

            int state1 = 0.0f < SliceZArray_m_Rim_Z1 ? 1 : 0;
            state1 += 0.0f < SliceZArray_m_Rim_Z3 ? 1 : 0;


            if (state0 < state1)
            {
                return -1;
            }
            else if (state1 < state0)
            {
                return 1;
            }
            else
            {
                // If on same depth use index to sort
                if (sl1.I < sl2.I)
                {
                    return -1;
                }
                else if (sl2.I < sl1.I)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }

            }

        }
        #endregion
    }
}
