/*
 * Rebuilds and renders one 3D axis: its axis line with optional drag nibs, major and minor ticks,
 * tick labels, title and units. UpdateAndDrawAxis3D first checks whether the geometry cached on
 * the axis is stale. If it is, the method finds the box edge the axis lies on, derives tick and
 * title offsets, fills draw data through m_rd, computes tick values, and builds text items for the
 * labels, title, units and their shadows. All results are stored on the axis, so a later call on a
 * clean axis only re-renders. The method then draws the lines and title/units backgrounds and
 * returns the text items through out parameters.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Axes;
using Vector2 = SharpDX.Mathematics.Vector2;
using Vector3 = SharpDX.Mathematics.Vector3;

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate : ContentControl, IWeakEventListener, IChartNode,
        IPropertyProvider, IDisposable
    {
        /// <summary>
        /// Each out parameter is either null or a reference to a list or item held on the axis, so
        /// the caller must not keep them past the next rebuild. The method draws no text itself;
        /// label, title and units text is returned for the caller to render. It requires m_view3D,
        /// and it only builds geometry when m_currentView3D is also set.
        /// </summary>
        private void UpdateAndDrawAxis3D(Axis3DBase axis, out List<BatchTextDrawItem> labelItems, out BatchTextDrawItem unitsItem, out List<BatchTextDrawItem> unitsShadowItems, out BatchTextDrawItem titleItem, out List<BatchTextDrawItem> titleShadowItems)
        {
            // Every out parameter is assigned at entry, so each early return below is legal and
            // hands back nulls unless a branch sets cached values.
            labelItems = null;
            unitsItem = null;
            unitsShadowItems = null;
            titleItem = null;
            titleShadowItems = null;
            // Without a 3D view there is nothing to project onto, so the method logs a debug-level
            // message and returns with every output null.
            if (m_view3D == null)
            {
                ReportMessage(MessageSeverity.Debug, MessageType.NullReference, m_view3D,
                    "view is null", null, false, null);
                return;
            }
            // The draw caches are created lazily the first time this axis is drawn, or again after
            // either of them has been cleared.
            if (axis.m_drawCache == null || axis.m_drawCacheSecondary == null)
            {
                axis.InitializeDrawCache(m_view3D);
            }
            // With no current view there are no corner points to build from. The previously cached
            // title and units items are handed back unchanged, labels are returned as null, and
            // nothing is drawn.
            if (m_currentView3D == null)
            {
                labelItems = null;
                unitsItem = axis.m_batchDrawItemUnits;
                unitsShadowItems = axis.m_listBatchDrawItemUnitsShadow;
                titleItem = axis.m_batchDrawItemTitle;
                titleShadowItems = axis.m_listBatchDrawItemTitleShadow;
                return;
            }
            bool flag = false;
            // A rebuild happens when the axis is marked dirty, when it has never produced line
            // draw data, when its title reports a change, or while it is mouse-highlighted in
            // Blink mode. The Blink case rebuilds on every call so the colours can alternate. When
            // none of these holds, the cached draw data is only re-rendered below.
            if (axis.m_bDirty || axis.m_axisLineDrawData == null
                || (axis.m_title != null && axis.m_title.m_bChanged)
                || (axis.m_bMouseInteraction && axis.m_mouseHighlight == MouseOverHighlight.Blink)
                || flag)
            {
                // Corner points of the current view box, in the same space as the zero_X/Y/Z
                // offsets used later. Each axis edge runs between two of these corners.
                BoxCornerPoints view3DPositionBestE = m_currentView3D.GetCornerPoints();
                unitsItem = null;
                titleItem = null;
                unitsShadowItems = null;
                titleShadowItems = null;
                // The cached title and units items are cleared first. If the title or units is
                // hidden or absent, the item stays null and nothing stale is drawn or returned.
                axis.m_batchDrawItemTitle = null;
                axis.m_listBatchDrawItemTitleShadow = null;
                axis.m_batchDrawItemUnits = null;
                axis.m_listBatchDrawItemUnitsShadow = null;
                // These placeholders are replaced through the out arguments of
                // Initialize3DAxisDrawData. They become the new line and nib draw data once the
                // rebuild completes.
                object obj = new object();
                object obj2 = new object();
                object obj3 = new object();
                // The label list is owned by the axis and reused on every rebuild. It is emptied
                // here and refilled only for in-range ticks inside the major-tick loop.
                axis.m_listTextDrawItemAxisLabels.Clear();

                // Default colours: the axis line uses the axis colour and both nibs use the
                // drag-nib colour. The highlight block below may replace any of these ARGB values.
                int arrowLineColor = axis.m_axisColor.ToArgb();
                int startNibColor = axis.m_axisDragNib.m_color.ToArgb();
                int endNibColor = axis.m_axisDragNib.m_color.ToArgb();
                int lineWidth = 6;
                // The hit state can come from m_axisHit or m_axisNibHit. A nib is recoloured only
                // when the nib hit is not on the line, and the line is recoloured only when the
                // nib hit is not on either nib. At most one nib changes colour, with the start nib
                // checked first.
                if (axis.m_mouseHighlight != MouseOverHighlight.None)
                {
                    var isStartNibHit = (axis.m_axisHit == Axis3DBase.AxisHitPart.StartNib
                                        || axis.m_axisNibHit == Axis3DBase.NibHitPart.StartNib);
                    var isEndNibHit = (axis.m_axisHit == Axis3DBase.AxisHitPart.EndNib
                                       || axis.m_axisNibHit == Axis3DBase.NibHitPart.EndNib);
                    var isArrowLineHit = (axis.m_axisHit == Axis3DBase.AxisHitPart.Line
                                          || axis.m_axisNibHit == Axis3DBase.NibHitPart.Line);
                    if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        // The counter is advanced once per Blink rebuild. Only m_blinkColor is
                        // applied here; any alternation driven by the counter happens outside this
                        // method.
                        m_blinkCounter++;

                        if (isStartNibHit && axis.m_axisNibHit != Axis3DBase.NibHitPart.Line)
                        {
                            startNibColor = m_blinkColor.ToArgb();
                        }
                        else if (isEndNibHit && axis.m_axisNibHit != Axis3DBase.NibHitPart.Line)
                        {
                            endNibColor = m_blinkColor.ToArgb();
                        }

                        if (isArrowLineHit && axis.m_axisNibHit != Axis3DBase.NibHitPart.EndNib && axis.m_axisNibHit != Axis3DBase.NibHitPart.StartNib)
                        {
                            arrowLineColor = m_blinkColor.ToArgb();
                        }
                    }
                    else
                    {
                        // Any non-Blink highlight mode uses the fixed DefaultColors.Highlight
                        // instead of the blink colour, under the same hit rules.
                        if (isStartNibHit && axis.m_axisNibHit != Axis3DBase.NibHitPart.Line)
                        {
                            startNibColor = DefaultColors.Highlight.ToArgb();
                        }
                        else if (isEndNibHit && axis.m_axisNibHit != Axis3DBase.NibHitPart.Line)
                        {
                            endNibColor = DefaultColors.Highlight.ToArgb();
                        }

                        if (isArrowLineHit && axis.m_axisNibHit != Axis3DBase.NibHitPart.EndNib && axis.m_axisNibHit != Axis3DBase.NibHitPart.StartNib)
                        {
                            arrowLineColor = DefaultColors.Highlight.ToArgb();
                        }
                    }
                }

                float dimensionLength = 0.0f;
                // Creates fresh draw data for the axis line and both nibs using the colours chosen
                // above and a line width of 6. The reversed flag is passed so the renderer can
                // orient the arrow. The objects replace the axis's stored draw data only at the
                // end of the rebuild.
                m_rd.Initialize3DAxisDrawData(arrowLineColor, startNibColor, endNibColor, lineWidth, axis.m_bReversed, out obj, out obj2, out obj3);

                int numberOfLines = 0;

                Vector3 positionPxH = new Vector3();
                Vector3 positionPxI = new Vector3();

                Vector3 positionPxJ = new Vector3();
                Vector3 positionPxK = new Vector3();
                Vector3 positionPxL = new Vector3();
                Vector3 positionPxM = new Vector3();

                Vector3 positionM1 = new Vector3();
                Vector3 positionM2 = new Vector3();
                bool checkObjectFitnessWithMatrixesValue = true;

                // The "X" offsets hold tick line lengths and the "Y" offsets hold shifts across
                // the axis, all passed to CalculateAxisGeometry. zero_X/Y/Z start as the two fixed
                // coordinates of the axis edge; the coordinate along the axis is overwritten per
                // tick.
                float upsetOffsetMajorTicksX = 0.0f;
                float upsetOffsetMinorTicksX = 0.0f;
                float upsetOffsetMajorTicksY = 0.0f;
                float upsetOffsetMinorTicksY = 0.0f;
                float upsetOffsetMinorTickCenter = 0.0f;
                float zero_X = 0.0f;
                float zero_Y = 0.0f;
                float zero_Z = 0.0f;

                float axisThickness = (float)axis.m_dAxisThickness;
                bool titleUpside = false;
                bool unitsUpside = false;
                float titleMiddleOffset = 0.0f;
                float unitsMiddleOffset = 0.0f;
                // Outside* alignments count as "upside", which flips the sign of the title or
                // units offset in the branches below. The units are read only inside the title
                // null check, so an axis without a title keeps a zero units offset and non-upside
                // units.
                if (axis.m_title != null)
                {
                    if (axis.m_title != null)
                    {
                        titleUpside = (axis.m_title.Alignment == AxisTitleAlignment3D.OutsideBeginning || axis.m_title.Alignment == AxisTitleAlignment3D.OutsideCenter || axis.m_title.Alignment == AxisTitleAlignment3D.OutsideEnd);
                        titleMiddleOffset = (float)axis.m_title.m_dDistanceToAxis;
                    }

                    if (axis.m_units != null)
                    {
                        unitsUpside = (axis.m_units.Alignment == AxisTitleAlignment3D.OutsideBeginning || axis.m_units.Alignment == AxisTitleAlignment3D.OutsideCenter || axis.m_units.Alignment == AxisTitleAlignment3D.OutsideEnd);
                        unitsMiddleOffset = (float)axis.m_units.m_dDistanceToAxis;
                    }
                }

                // Tick lengths come from the styles. With a null style the length stays 0 and that
                // tick kind collapses to no length in the geometry.
                if (axis.m_majorTickStyle != null)
                {
                    upsetOffsetMajorTicksX = axis.m_majorTickStyle.m_iLineLength;
                }
                if (axis.m_minorTickStyle != null)
                {
                    upsetOffsetMinorTicksX = axis.m_minorTickStyle.m_iLineLength;
                }

                // Every branch below follows the same pattern. The alignment tested for the
                // full-thickness shift is also the one passed to CalculateTickOffsets*. AtCorner
                // always shifts by half the thickness, and the other alignment shifts by 0. For
                // example, thickness 6 gives -6, -3 or 0. Inside-type branches put an upside title
                // on the positive side of the offset axis and Outside-type branches on the
                // negative side.
                Plane3D orientationPlane = Plane3D.XY;

                if (axis.m_dimension == AxisDimension3D.X)
                {
                    AxisX3D axisX = (AxisX3D)axis;
                    // The box size along the axis's own dimension, used by ValueToCoord to map
                    // tick values to coordinates along the edge.
                    dimensionLength = m_currentView3D.m_dimensions.m_fX;

                    if (axisX.m_location == AxisXLocation3D.TopFront)
                    {
                        // The top-front X edge runs from the left corner (start) to the right
                        // corner (end). Y and Z are fixed at that corner's values.
                        positionPxH = view3DPositionBestE.TopFrontLeft;
                        positionPxI = view3DPositionBestE.TopFrontRight;
                        zero_Y = view3DPositionBestE.TopFrontLeft.Y;
                        zero_Z = view3DPositionBestE.TopFrontLeft.Z;

                        // In the XY plane, ticks and title are offset along Y. For example, a
                        // title distance of 20 with an Outside alignment gives (0, 20, 0), and
                        // with an Inside alignment gives (0, -20, 0).
                        if (axisX.m_orientationPlane == PlaneXAxis3D.XY)
                        {
                            orientationPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsInside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Inside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, titleMiddleOffset, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, -titleMiddleOffset, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, unitsMiddleOffset, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, -unitsMiddleOffset, 0);
                            }
                        }
                        else
                        {
                            // In the XZ plane the offset moves to Z, and at the top-front edge the
                            // Outside alignment is the one that takes the full thickness.
                            orientationPlane = Plane3D.XZ;

                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsOutside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Outside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, 0, -titleMiddleOffset);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, 0, titleMiddleOffset);
                            }
                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, 0, -unitsMiddleOffset);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, 0, unitsMiddleOffset);
                            }
                        }
                    }
                    else if (axisX.m_location == AxisXLocation3D.TopBack)
                    {
                        // The top-back X edge: XY-plane offsets act on Y. In XZ the Inside
                        // alignment is used and an upside title goes toward +Z.
                        positionPxH = view3DPositionBestE.TopBackLeft;
                        positionPxI = view3DPositionBestE.TopBackRight;
                        zero_Y = view3DPositionBestE.TopBackLeft.Y;
                        zero_Z = view3DPositionBestE.TopBackLeft.Z;

                        if (axisX.m_orientationPlane == PlaneXAxis3D.XY)
                        {
                            orientationPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsInside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Inside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, titleMiddleOffset, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, -titleMiddleOffset, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, unitsMiddleOffset, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, -unitsMiddleOffset, 0);
                            }
                        }
                        else
                        {
                            orientationPlane = Plane3D.XZ;

                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsInside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Inside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, 0, titleMiddleOffset);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, 0, -titleMiddleOffset);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, 0, unitsMiddleOffset);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, 0, -unitsMiddleOffset);
                            }
                        }
                    }
                    else if (axisX.m_location == AxisXLocation3D.BottomFront)
                    {
                        // The bottom-front X edge uses the Outside alignment in both planes, so an
                        // upside title moves toward -Y or -Z.
                        positionPxH = view3DPositionBestE.BottomFrontLeft;
                        positionPxI = view3DPositionBestE.BottomFrontRight;
                        zero_Y = view3DPositionBestE.BottomFrontLeft.Y;
                        zero_Z = view3DPositionBestE.BottomFrontLeft.Z;

                        if (axisX.m_orientationPlane == PlaneXAxis3D.XY)
                        {
                            orientationPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsOutside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Outside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, -titleMiddleOffset, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, titleMiddleOffset, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, -unitsMiddleOffset, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, unitsMiddleOffset, 0);
                            }
                        }
                        else
                        {
                            orientationPlane = Plane3D.XZ;

                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsOutside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Outside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, 0, -titleMiddleOffset);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, 0, titleMiddleOffset);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, 0, -unitsMiddleOffset);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, 0, unitsMiddleOffset);
                            }
                        }
                    }
                    else if (axisX.m_location == AxisXLocation3D.BottomBack)
                    {
                        // The bottom-back X edge: XY uses Outside (upside toward -Y), while XZ
                        // uses Inside (upside toward +Z).
                        positionPxH = view3DPositionBestE.BottomBackLeft;
                        positionPxI = view3DPositionBestE.BottomBackRight;
                        zero_Y = view3DPositionBestE.BottomBackLeft.Y;
                        zero_Z = view3DPositionBestE.BottomBackLeft.Z;

                        if (axisX.m_orientationPlane == PlaneXAxis3D.XY)
                        {
                            orientationPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsOutside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Outside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, -titleMiddleOffset, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, titleMiddleOffset, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, -unitsMiddleOffset, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, unitsMiddleOffset, 0);
                            }
                        }
                        else
                        {
                            orientationPlane = Plane3D.XZ;

                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsInside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Inside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, 0, titleMiddleOffset);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, 0, -titleMiddleOffset);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, 0, unitsMiddleOffset);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, 0, -unitsMiddleOffset);
                            }
                        }
                    }
                }
                else if (axis.m_dimension == AxisDimension3D.Y)
                {
                    AxisY3D axisY = (AxisY3D)axis;
                    // The vertical size of the box. Y-axis ticks are placed along it while X and Z
                    // stay fixed at the chosen vertical edge.
                    dimensionLength = m_currentView3D.m_dimensions.m_fY;

                    if (axisY.m_location == AxisYLocation3D.FrontLeft)
                    {
                        // The front-left Y edge goes from bottom (start) to top (end). Both planes
                        // use the Outside alignment, so an upside title moves toward -X or -Z.
                        positionPxH = view3DPositionBestE.BottomFrontLeft;
                        positionPxI = view3DPositionBestE.TopFrontLeft;
                        zero_X = view3DPositionBestE.TopFrontLeft.X;
                        zero_Z = view3DPositionBestE.TopFrontLeft.Z;

                        if (axisY.m_orientationPlane == PlaneYAxis3D.XY)
                        {
                            orientationPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsOutside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Outside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(-titleMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(titleMiddleOffset, 0, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(-unitsMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(unitsMiddleOffset, 0, 0);
                            }
                        }
                        else
                        {
                            orientationPlane = Plane3D.YZ;

                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsOutside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Outside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, 0, -titleMiddleOffset);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, 0, titleMiddleOffset);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, 0, -unitsMiddleOffset);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, 0, unitsMiddleOffset);
                            }
                        }
                    }
                    else if (axisY.m_location == AxisYLocation3D.FrontRight)
                    {
                        // The front-right Y edge: XY uses Inside with an upside title toward +X.
                        // YZ uses Outside with an upside title toward -Z.
                        positionPxH = view3DPositionBestE.BottomFrontRight;
                        positionPxI = view3DPositionBestE.TopFrontRight;
                        zero_X = view3DPositionBestE.TopFrontRight.X;
                        zero_Z = view3DPositionBestE.TopFrontRight.Z;

                        if (axisY.m_orientationPlane == PlaneYAxis3D.XY)
                        {
                            orientationPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsInside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Inside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(titleMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(-titleMiddleOffset, 0, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(unitsMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(-unitsMiddleOffset, 0, 0);
                            }
                        }
                        else
                        {
                            orientationPlane = Plane3D.YZ;

                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsOutside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Outside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, 0, -titleMiddleOffset);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, 0, titleMiddleOffset);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, 0, -unitsMiddleOffset);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, 0, unitsMiddleOffset);
                            }
                        }
                    }
                    else if (axisY.m_location == AxisYLocation3D.BackLeft)
                    {
                        // The back-left Y edge: XY uses Outside (upside toward -X). YZ uses Inside
                        // (upside toward +Z).
                        positionPxH = view3DPositionBestE.BottomBackLeft;
                        positionPxI = view3DPositionBestE.TopBackLeft;
                        zero_X = view3DPositionBestE.TopBackLeft.X;
                        zero_Z = view3DPositionBestE.TopBackLeft.Z;

                        if (axisY.m_orientationPlane == PlaneYAxis3D.XY)
                        {
                            orientationPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsOutside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Outside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(-titleMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(titleMiddleOffset, 0, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(-unitsMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(unitsMiddleOffset, 0, 0);
                            }
                        }
                        else
                        {
                            orientationPlane = Plane3D.YZ;

                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsInside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Inside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, 0, titleMiddleOffset);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, 0, -titleMiddleOffset);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, 0, unitsMiddleOffset);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, 0, -unitsMiddleOffset);
                            }
                        }
                    }
                    else if (axisY.m_location == AxisYLocation3D.BackRight)
                    {
                        // The back-right Y edge uses Inside in both planes, so an upside title
                        // goes toward +X or +Z.
                        positionPxH = view3DPositionBestE.BottomBackRight;
                        positionPxI = view3DPositionBestE.TopBackRight;
                        zero_X = view3DPositionBestE.TopBackRight.X;
                        zero_Z = view3DPositionBestE.TopBackRight.Z;

                        if (axisY.m_orientationPlane == PlaneYAxis3D.XY)
                        {
                            orientationPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsInside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Inside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(titleMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(-titleMiddleOffset, 0, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(unitsMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(-unitsMiddleOffset, 0, 0);
                            }
                        }
                        else
                        {
                            orientationPlane = Plane3D.YZ;

                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsInside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Inside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, 0, titleMiddleOffset);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, 0, -titleMiddleOffset);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, 0, unitsMiddleOffset);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, 0, -unitsMiddleOffset);
                            }
                        }
                    }
                }
                else if (axis.m_dimension == AxisDimension3D.Z)
                {
                    AxisZ3D axisZ = (AxisZ3D)axis;
                    // The depth of the box. Z-axis edges run from the front corner (start) to the
                    // back corner (end), with X and Y fixed.
                    dimensionLength = m_currentView3D.m_dimensions.m_fZ;

                    if (axisZ.m_location == AxisZLocation3D.TopLeft)
                    {
                        // The top-left Z edge: XZ uses Outside (upside toward -X) and YZ uses
                        // Inside (upside toward +Y). The Z locations are tested with separate ifs,
                        // but only one can match.
                        positionPxH = view3DPositionBestE.TopFrontLeft;
                        positionPxI = view3DPositionBestE.TopBackLeft;
                        zero_X = view3DPositionBestE.TopFrontLeft.X;
                        zero_Y = view3DPositionBestE.TopFrontLeft.Y;

                        if (axisZ.m_orientationPlane == PlaneZAxis3D.XZ)
                        {
                            orientationPlane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsOutside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Outside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(-titleMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(titleMiddleOffset, 0, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(-unitsMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(unitsMiddleOffset, 0, 0);
                            }
                        }
                        else
                        {
                            orientationPlane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsInside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Inside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, titleMiddleOffset, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, -titleMiddleOffset, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, unitsMiddleOffset, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, -unitsMiddleOffset, 0);
                            }
                        }
                    }

                    if (axisZ.m_location == AxisZLocation3D.TopRight)
                    {
                        // The top-right Z edge uses Inside in both planes, so an upside title goes
                        // toward +X or +Y.
                        positionPxH = view3DPositionBestE.TopFrontRight;
                        positionPxI = view3DPositionBestE.TopBackRight;
                        zero_X = view3DPositionBestE.TopFrontRight.X;
                        zero_Y = view3DPositionBestE.TopFrontRight.Y;

                        if (axisZ.m_orientationPlane == PlaneZAxis3D.XZ)
                        {
                            orientationPlane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsInside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Inside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(titleMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(-titleMiddleOffset, 0, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(unitsMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(-unitsMiddleOffset, 0, 0);
                            }
                        }
                        else
                        {
                            orientationPlane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsInside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Inside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, titleMiddleOffset, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, -titleMiddleOffset, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, unitsMiddleOffset, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, -unitsMiddleOffset, 0);
                            }
                        }
                    }
                    if (axisZ.m_location == AxisZLocation3D.BottomLeft)
                    {
                        // The bottom-left Z edge uses Outside in both planes, so an upside title
                        // goes toward -X or -Y.
                        positionPxH = view3DPositionBestE.BottomFrontLeft;
                        positionPxI = view3DPositionBestE.BottomBackLeft;
                        zero_X = view3DPositionBestE.BottomFrontLeft.X;
                        zero_Y = view3DPositionBestE.BottomFrontLeft.Y;

                        if (axisZ.m_orientationPlane == PlaneZAxis3D.XZ)
                        {
                            orientationPlane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsOutside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Outside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(-titleMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(titleMiddleOffset, 0, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(-unitsMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(unitsMiddleOffset, 0, 0);
                            }
                        }
                        else
                        {
                            orientationPlane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsOutside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Outside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, -titleMiddleOffset, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, titleMiddleOffset, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, -unitsMiddleOffset, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, unitsMiddleOffset, 0);
                            }
                        }
                    }

                    if (axisZ.m_location == AxisZLocation3D.BottomRight)
                    {
                        // The bottom-right Z edge: XZ uses Inside (upside toward +X), while YZ
                        // uses Outside (upside toward -Y).
                        positionPxH = view3DPositionBestE.BottomFrontRight;
                        positionPxI = view3DPositionBestE.BottomBackRight;
                        zero_X = view3DPositionBestE.BottomFrontRight.X;
                        zero_Y = view3DPositionBestE.BottomFrontRight.Y;

                        if (axisZ.m_orientationPlane == PlaneZAxis3D.XZ)
                        {
                            orientationPlane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsInside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Inside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(titleMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(-titleMiddleOffset, 0, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(unitsMiddleOffset, 0, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(-unitsMiddleOffset, 0, 0);
                            }
                        }
                        else
                        {
                            orientationPlane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                upsetOffsetMajorTicksY = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                upsetOffsetMajorTicksY = -axisThickness / 2.0f;
                            }

                            CalculateTickOffsetsOutside(axis, out upsetOffsetMinorTicksY, out upsetOffsetMinorTickCenter, AxisAlignment3D.Outside);

                            if (titleUpside)
                            {
                                positionM1 = new Vector3(0, -titleMiddleOffset, 0);
                            }
                            else
                            {
                                positionM1 = new Vector3(0, titleMiddleOffset, 0);
                            }

                            if (unitsUpside)
                            {
                                positionM2 = new Vector3(0, -unitsMiddleOffset, 0);
                            }
                            else
                            {
                                positionM2 = new Vector3(0, unitsMiddleOffset, 0);
                            }
                        }
                    }
                }

                // Only the edge endpoints are converted to world space here. The tick points are
                // converted individually later from their model coordinates, and the title and
                // units offsets are added to these world-space endpoints.
                positionPxH = m_currentView3D.ToWorldPosition(positionPxH, 0.25f);
                positionPxI = m_currentView3D.ToWorldPosition(positionPxI, 0.25f);

                Vector3 posA, posB, posC, posD;
                Vector3 startNibA, startNibB, startNibC, startNibD;
                Vector3 endNibA, endNibB, endNibC, endNibD;
                Vector3 majorTickStart, majorTickEnd;
                Vector3 minorTickStart, minorTickEnd;
                Vector3 boxMin, boxMax;

                // Produces the four corners of the axis line quad (A to D), two nib quads,
                // start/end templates for major and minor tick lines, and the unrotated box
                // extents. The templates are offset per tick by the zero_X/Y/Z values.
                CalculateAxisGeometry(axis, positionPxH, positionPxI, orientationPlane, axisThickness, upsetOffsetMajorTicksY, upsetOffsetMajorTicksX, upsetOffsetMinorTicksY, upsetOffsetMinorTicksX, upsetOffsetMinorTickCenter, out posA, out posB, out posC, out posD, out startNibA, out startNibB, out startNibC, out startNibD, out endNibA, out endNibB, out endNibC, out endNibD, out majorTickStart, out majorTickEnd, out minorTickStart, out minorTickEnd, out boxMin, out boxMax);

                // Writes the line quad into the new line draw data under the current camera's
                // world-view-projection matrix; numberOfLines is updated by reference.
                m_rd.Update3DAxisPosition(ref obj, ref numberOfLines, ref posA, ref posB, ref posC, ref posD, ref m_currentView3D.m_camera.m_worldViewProjection, checkObjectFitnessWithMatrixesValue);
                // The bounding boxes span the line quad from A to D and the raw geometry extents.
                // They are stored on the axis for use outside this method.
                axis.m_boundingBox3D = new SharpDX.Mathematics.BoundingBox(posA, posD);
                axis.m_boundingBox3DNoOffsetAndRotation = new SharpDX.Mathematics.BoundingBox(boxMin, boxMax);

                if (axis.m_bAllowMouseScaling == true)
                {
                    // Each nib write starts from a zero line count because every nib has its own
                    // draw data object.
                    numberOfLines = 0;
                    m_rd.Update3DAxisNibPosition(ref obj2, ref numberOfLines, ref startNibA, ref startNibB, ref startNibC, ref startNibD, ref m_currentView3D.m_camera.m_worldViewProjection, checkObjectFitnessWithMatrixesValue);

                    // On a reversed axis the nib boxes are swapped. The box called "start" then
                    // covers the geometry built at the end of the edge, so the nib names follow
                    // the value direction rather than the geometric one.
                    if (axis.m_bReversed == true)
                    {
                        axis.m_boundingBox3DStartNib = new SharpDX.Mathematics.BoundingBox(endNibA, endNibC);
                        axis.m_boundingBox3DEndNib = new SharpDX.Mathematics.BoundingBox(startNibA, startNibC);
                    }
                    else
                    {
                        axis.m_boundingBox3DStartNib = new SharpDX.Mathematics.BoundingBox(startNibA, startNibC);
                        axis.m_boundingBox3DEndNib = new SharpDX.Mathematics.BoundingBox(endNibA, endNibC);
                    }

                    numberOfLines = 0;
                    m_rd.Update3DAxisNibPosition(ref obj3, ref numberOfLines, ref endNibA, ref endNibB, ref endNibC, ref endNibD, ref m_currentView3D.m_camera.m_worldViewProjection, checkObjectFitnessWithMatrixesValue);
                }

                // Half of the view dimensions, used to turn the signed corner direction into a
                // point on the box surface.
                Vector3 viewDimensions = new Vector3(this.m_view3D.m_dimensions.m_fX / 2, this.m_view3D.m_dimensions.m_fY / 2, this.m_view3D.m_dimensions.m_fZ / 2);
                Vector3 lengthNormal = new Vector3();
                Vector3 offsetNormal = new Vector3();
                if (axis is AxisX3D)
                {
                    var axisX = axis as AxisX3D;
                    // lengthNormal is the unit axis perpendicular to the orientation plane, and
                    // offsetNormal holds the signs of the corner the edge lies on. For example, an
                    // X axis at BottomFront in the XY plane gets offsetNormal (0, -1, -1) and
                    // lengthNormal (0, 0, 1).
                    lengthNormal = (axisX.m_orientationPlane == PlaneXAxis3D.XY) ? new Vector3(0, 0, 1) : new Vector3(0, 1, 0);
                    switch (axisX.m_location)
                    {
                        case AxisXLocation3D.BottomBack:
                            offsetNormal = new Vector3(0, -1, 1);
                            break;
                        case AxisXLocation3D.BottomFront:
                            offsetNormal = new Vector3(0, -1, -1);
                            break;
                        case AxisXLocation3D.TopBack:
                            offsetNormal = new Vector3(0, 1, 1);
                            break;
                        case AxisXLocation3D.TopFront:
                            offsetNormal = new Vector3(0, 1, -1);
                            break;
                    }
                }
                else if (axis is AxisY3D)
                {
                    var axisY = axis as AxisY3D;
                    lengthNormal = (axisY.m_orientationPlane == PlaneYAxis3D.XY) ? new Vector3(0, 0, 1) : new Vector3(1, 0, 0);
                    switch (axisY.m_location)
                    {
                        case AxisYLocation3D.FrontLeft:
                            offsetNormal = new Vector3(-1, 0, -1);
                            break;
                        case AxisYLocation3D.BackLeft:
                            offsetNormal = new Vector3(-1, 0, 1);
                            break;
                        case AxisYLocation3D.FrontRight:
                            offsetNormal = new Vector3(1, 0, -1);
                            break;
                        case AxisYLocation3D.BackRight:
                            offsetNormal = new Vector3(1, 0, 1);
                            break;
                    }
                }
                else if (axis is AxisZ3D)
                {
                    var axisZ = axis as AxisZ3D;
                    lengthNormal = (axisZ.m_orientationPlane == PlaneZAxis3D.XZ) ? new Vector3(0, 1, 0) : new Vector3(1, 0, 0);
                    switch (axisZ.m_location)
                    {
                        case AxisZLocation3D.BottomLeft:
                            offsetNormal = new Vector3(-1, -1, 0);
                            break;
                        case AxisZLocation3D.BottomRight:
                            offsetNormal = new Vector3(1, -1, 0);
                            break;
                        case AxisZLocation3D.TopLeft:
                            offsetNormal = new Vector3(-1, 1, 0);
                            break;
                        case AxisZLocation3D.TopRight:
                            offsetNormal = new Vector3(1, 1, 0);
                            break;
                    }
                }

                // The component-wise product gives a point on the axis edge's corner line. For
                // half-dimensions (100, 50, 75) and BottomFront this is (0, -50, -75), and the
                // plane through it takes lengthNormal as its normal.
                axis.m_planeParallel = new SharpDX.Mathematics.Plane(offsetNormal * viewDimensions, lengthNormal);

                // The format starts from a fixed default. It is replaced only when automatic
                // spacing or CalculateLabelsFormat produces one and auto-formatting is on.
                string generatedFormat = Strings.kf;
                string axisLabelsNumberFormat = axis.m_strLabelsNumberFormat;

                // Screen-space endpoints of the axis line. Their difference is the on-screen axis
                // length used to space divisions and measure the tick gap.
                Vector2 postViewF = m_currentView3D.ProjectToScreen(posA, false);
                Vector2 postViewG = m_currentView3D.ProjectToScreen(posB, false);
                string axisLabelsTimeFormat = axis.m_strLabelsTimeFormat;

                bool isLogScale = axis.m_scaleType == ScaleType.Logarithmic;

                // The WinForms font is created lazily because text measurement and the label draw
                // items both need it.
                System.Drawing.Font axisLabelsFont = axis.m_labelsFont.m_fontWinforms;
                if (axisLabelsFont == null)
                {
                    axis.m_labelsFont.InitializeFontWinforms();
                    axisLabelsFont = axis.m_labelsFont.m_fontWinforms;
                }

                double[] majorTicksArr = null;
                int[] axisTicksColors = null;
                double[] axisTicksPositions = null;
                bool majorTicksInited = false;
                int[] customTickIndices = null;

                Vector3[] axisTicksPoints = null;

                // Automatic spacing applies only to a linear axis without custom ticks. The
                // divider positions come from the screen-space length, so the tick density follows
                // the projected size of the axis.
                if (axis.m_bAutoDivSpacing == true && isLogScale == false && axis.m_bCustomTicksEnabled == false)
                {
                    axis.m_majorTickValues = axis.GetAutoDivDividerPositions(postViewF, postViewG, out generatedFormat);

                    if (axis.m_bAutoFormatLabels == true)
                    {
                        // With automatic spacing only the Time value type takes the generated
                        // format as a time format. The fixed-step branch below also treats
                        // DateTime that way.
                        if (axis.m_valueType == AxisValueType.Time)
                        {
                            axisLabelsTimeFormat = generatedFormat;
                        }
                        else
                        {
                            axisLabelsNumberFormat = generatedFormat;
                        }
                    }
                }
                else
                {
                    // The tick gap is derived from the measured size of a sample label, the label
                    // angle and the screen vector of the axis. Adding 0.5 before the cast rounds
                    // non-negative steps to the nearest integer, so a step of 3.6 becomes 4.
                    string axisLabelsSampleText = axis.GetAxisTextForLenCalc();
                    System.Drawing.Rectangle axisLabelsSampleTextSize = m_measureText.Invoke(axisLabelsSampleText, axisLabelsFont);
                    Vector2 mLNG = postViewF - postViewG;
                    axis.m_iTickGap = (int)(AxisStepCalculator.GetStep(axisLabelsSampleTextSize, axis.m_dLabelsAngle, mLNG) + 0.5);

                    if (axis.m_bCustomTicksEnabled == true)
                    {
                        // Every custom tick array is first sized to the full tick count. Only
                        // visible ticks whose value lies within [m_dMinimum, m_dMaximum] are
                        // packed to the front, and the parallel colour and index arrays stay
                        // aligned by position.
                        int totalTickCnt = axis.m_customTicks.Count;

                        axisTicksPositions = new double[totalTickCnt];
                        int actTickCount = 0;
                        majorTicksArr = new double[totalTickCnt];
                        axisTicksColors = new int[totalTickCnt];
                        customTickIndices = new int[totalTickCnt];
                        axisTicksPoints = new Vector3[totalTickCnt * 2];
                        bool visibleTick = false;

                        for (int i = 0; i < totalTickCnt; i++)
                        {
                            visibleTick = axis.m_customTicks[i].m_bVisible;
                            if (visibleTick == true)
                            {
                                // The length slot is filled for every visible tick, even one that
                                // fails the range test. The next visible tick then overwrites that
                                // slot because actTickCount has not advanced.
                                majorTicksArr[actTickCount] = axis.m_customTicks[i].m_iLength;

                                double value = axis.m_customTicks[i].m_dValue;
                                if (axis.m_dMinimum <= value && value <= axis.m_dMaximum)
                                {
                                    axisTicksColors[actTickCount] = ExtensionsClass.ToArgbInt(axis.m_customTicks[i].m_color);
                                    // The original list index is kept so the loop below can read
                                    // each accepted tick's style, length and colour from
                                    // m_customTicks.
                                    customTickIndices[actTickCount] = i;
                                    axisTicksPositions[actTickCount++] = value;
                                }
                            }
                        }
                        // The arrays are trimmed to the accepted count. For example, 5 custom
                        // ticks with 2 hidden leaves arrays of length 3, while axisTicksPoints
                        // keeps its full 10 slots.
                        if (actTickCount != totalTickCnt)
                        {
                            Array.Resize(ref axisTicksPositions, actTickCount);
                            Array.Resize(ref majorTicksArr, actTickCount);
                            Array.Resize(ref axisTicksColors, actTickCount);
                            Array.Resize(ref customTickIndices, actTickCount);
                        }

                        // The packed values become the major tick values, and the flag marks that
                        // the custom ticks were already filtered.
                        axis.m_majorTickValues = axisTicksPositions;
                        axisTicksPositions = null;
                        majorTicksInited = true;
                    }
                    else if (isLogScale == true)
                    {
                        // A logarithmic scale takes its tick values from the axis's own
                        // logarithmic routine. This path uses no generated label format.
                        axis.m_majorTickValues = axis.GetLogarithmicTickValues();
                    }
                    else
                    {
                        // Fixed-step ticks are computed from the value range and the on-screen
                        // axis length in whole pixels.
                        axis.m_majorTickValues = axis.GetTickValues(axis.m_dMinimum, axis.m_dMaximum, (int)mLNG.Length());

                        if (axis.m_bAutoFormatLabels == true)
                        {
                            // The division count is clamped to at least 2 so the step divides by
                            // at least 1. For example, 5 ticks over 0 to 100 give a step of 100 /
                            // 4 = 25, and null or single-tick results fall back to dividing the
                            // full range by 1.
                            int divCount = 2;

                            if (axis.m_majorTickValues != null)
                            {
                                divCount = axis.m_majorTickValues.Length;
                            }

                            if (divCount < 2)
                            {
                                divCount = 2;
                            }

                            double dataValueStep = 0;
                            axis.CalculateLabelsFormat((axis.m_dMaximum - axis.m_dMinimum) / (divCount - 1), ref generatedFormat, ref dataValueStep);

                            if (axis.m_valueType == AxisValueType.Time || axis.m_valueType == AxisValueType.DateTime)
                            {
                                axisLabelsTimeFormat = generatedFormat;
                            }
                            else
                            {
                                axisLabelsNumberFormat = generatedFormat;
                            }
                        }
                    }
                }

                int divisionsCount = 0;
                if (axis.m_majorTickValues != null)
                {
                    divisionsCount = axis.m_majorTickValues.Length;
                }
                // Major ticks are drawn as a line list, so two vertices are reserved for each tick
                // value.
                int numberOfMajorTickLines = divisionsCount * 2;

                m_rd.Initialize3DVertices(numberOfMajorTickLines, Arction.RenderingDefinitions.DrawDataType3D.LineList, ref axis.m_majorTicksDrawData);

                int numLinesMajor = 0;
                System.Drawing.RectangleF labelSize = System.Drawing.RectangleF.Empty;

                // Custom ticks carry their own colours, so the shared style colour is used only
                // for regular ticks and stays 0 otherwise.
                int axisMajorTicksColor = 0;
                if (axis.m_bCustomTicksEnabled == false && axis.m_majorTickStyle != null)
                {
                    axisMajorTicksColor = axis.m_majorTickStyle.m_color.ToArgb();
                }

                Vector3 axisTickTopE = new Vector3();
                Vector2 labelPos = new Vector2();
                float axesGap = 0.0f;
                Vector3 axisTickTopB = new Vector3();
                Vector3 axisTickBottomB = new Vector3();

                // Find out if scaled axis ticks are in the same order or is the tick order mirrored.
                bool trend_AtEFromB = true;
                // The label direction is decided once, at the first labelled tick, and the same
                // normalized offset is reused for every later label.
                bool isTrendDecided = false;
                Vector3 lengthOffsetVectorNormalized = new Vector3();

                int tickCount = 0;
                // A null tick array is replaced with an empty one so the loops and length reads
                // below run zero times instead of failing.
                if (axis.m_majorTickValues == null)
                {
                    axis.m_majorTickValues = new double[0];
                }
                int tickCount2 = axis.m_majorTickValues.Length;

                axisTicksPositions = new double[tickCount2];

                // This block repacks visible, in-range custom ticks of Normal or Grid style into
                // the major tick values and resizes the array when the count changed. It runs only
                // when custom ticks are enabled but were not packed above.
                if (!majorTicksInited && axis.m_bCustomTicksEnabled == true)
                {
                    axisTicksPositions = new double[axis.m_customTicks.Count];

                    for (int i = 0; i < axis.m_customTicks.Count; i++)
                    {
                        bool visibleTick = axis.m_customTicks[i].m_bVisible;
                        if (visibleTick == true)
                        {
                            if (axis.m_customTicks[i].m_style == CustomTickStyle.Normal || axis.m_customTicks[i].m_style == CustomTickStyle.Grid)
                            {
                                double val = axis.m_customTicks[i].m_dValue;
                                if (axis.m_dMinimum <= val && val <= axis.m_dMaximum)
                                {
                                    axisTicksPositions[tickCount++] = val;
                                }
                            }
                        }
                    }

                    if (tickCount != tickCount2)
                    {
                        Array.Resize(ref axisTicksPositions, tickCount);
                    }

                    axis.m_majorTickValues = axisTicksPositions;
                    tickCount = 0;
                }
                tickCount2 = axis.m_majorTickValues.Length;

                // Converts the label angle from degrees to radians for CalculateLabelPosition; 45
                // degrees becomes about 0.785.
                float axisLabelsAngle = (float)(axis.m_dLabelsAngle / 180.0 * Math.PI);

                // When there are ticks to project, the renderer's viewport and view-projection
                // matrices are refreshed from m_view3D's camera. The same three calls are repeated
                // after the tick loop.
                if (tickCount2 > 0)
                {
                    m_rd.SetViewPort(m_view3D.m_viewport);
                    m_view3D.UpdateCamera();
                    m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.m_viewProjectionMatrices);
                }

                double value1 = 0.0;
                Vector3 diff = new Vector3();

                for (int i = 0; i < tickCount2; i++)
                {
                    value1 = axis.m_majorTickValues[i];

                    // Values outside the axis range get neither a tick line nor a label. Their
                    // reserved vertex slots simply stay unused.
                    if (axis.m_dMinimum <= value1 && value1 <= axis.m_dMaximum)
                    {
                        // Only the coordinate along the axis is replaced by the value's position.
                        // The two fixed coordinates set by the location branch stay as they were.
                        axesGap = axis.ValueToCoord(value1, dimensionLength);

                        if (axis.m_dimension == AxisDimension3D.X)
                        {
                            zero_X = axesGap;
                        }
                        else if (axis.m_dimension == AxisDimension3D.Y)
                        {
                            zero_Y = axesGap;
                        }
                        else if (axis.m_dimension == AxisDimension3D.Z)
                        {
                            zero_Z = axesGap;
                        }

                        if (axis.m_bCustomTicksEnabled == true)
                        {
                            // The loop index also indexes customTickIndices because the custom
                            // arrays were packed in the same order as m_majorTickValues.
                            CustomAxisTick customTick = axis.m_customTicks[customTickIndices[i]];
                            if (customTick.m_style == CustomTickStyle.Normal || customTick.m_style == CustomTickStyle.Tick)
                            {
                                // For Normal and Tick styles the tick length follows the custom
                                // tick. For X and Y axes the start point is moved across by (style
                                // length − custom length); for Z the end point is moved by the
                                // opposite amount. A style length of 10 and a custom length of 15
                                // shift the point by 5.
                                if (axis.m_dimension == AxisDimension3D.X)
                                {
                                    axisTickTopB = m_currentView3D.ToWorldPosition(new Vector3(majorTickStart.X + zero_X, majorTickStart.Y + zero_Y + upsetOffsetMajorTicksX - customTick.m_iLength, majorTickStart.Z + zero_Z), 0.5f);
                                    axisTickBottomB = m_currentView3D.ToWorldPosition(new Vector3(majorTickEnd.X + zero_X, majorTickEnd.Y + zero_Y, majorTickEnd.Z + zero_Z), 0.5f);
                                }
                                else if (axis.m_dimension == AxisDimension3D.Y)
                                {
                                    axisTickTopB = m_currentView3D.ToWorldPosition(new Vector3(majorTickStart.X + zero_X + upsetOffsetMajorTicksX - customTick.m_iLength, majorTickStart.Y + zero_Y, majorTickStart.Z + zero_Z), 0.5f);
                                    axisTickBottomB = m_currentView3D.ToWorldPosition(new Vector3(majorTickEnd.X + zero_X, majorTickEnd.Y + zero_Y, majorTickEnd.Z + zero_Z), 0.5f);
                                }
                                else
                                {
                                    axisTickTopB = m_currentView3D.ToWorldPosition(new Vector3(majorTickStart.X + zero_X, majorTickStart.Y + zero_Y, majorTickStart.Z + zero_Z), 0.5f);
                                    axisTickBottomB = m_currentView3D.ToWorldPosition(new Vector3(majorTickEnd.X + zero_X - upsetOffsetMajorTicksX + customTick.m_iLength, majorTickEnd.Y + zero_Y, majorTickEnd.Z + zero_Z), 0.5f);
                                }

                                // Each point is also kept in axisTicksPoints so a
                                // per-vertex-coloured line can be rebuilt from them later.
                                // numLinesMajor indexes both buffers and is advanced by
                                // Update3DDrawDataPoint.
                                axisTicksPoints[numLinesMajor] = axisTickTopB;
                                m_rd.Update3DDrawDataPoint(ref axis.m_majorTicksDrawData, ref numLinesMajor, ref axisTickTopB, ExtensionsClass.ToArgbInt(customTick.m_color));

                                axisTicksPoints[numLinesMajor] = axisTickBottomB;
                                m_rd.Update3DDrawDataPoint(ref axis.m_majorTicksDrawData, ref numLinesMajor, ref axisTickBottomB, ExtensionsClass.ToArgbInt(customTick.m_color));
                            }
                            else
                            {
                                // Grid-style custom ticks use the unmodified template points. They
                                // are not written into the tick draw data, but the points are
                                // still used to place the label.
                                if (axis.m_dimension == AxisDimension3D.X)
                                {
                                    axisTickTopB = m_currentView3D.ToWorldPosition(new Vector3(majorTickStart.X + zero_X, majorTickStart.Y + zero_Y, majorTickStart.Z + zero_Z), 0.5f);
                                    axisTickBottomB = m_currentView3D.ToWorldPosition(new Vector3(majorTickEnd.X + zero_X, majorTickEnd.Y + zero_Y, majorTickEnd.Z + zero_Z), 0.5f);
                                }
                                else if (axis.m_dimension == AxisDimension3D.Y)
                                {
                                    axisTickTopB = m_currentView3D.ToWorldPosition(new Vector3(majorTickStart.X + zero_X, majorTickStart.Y + zero_Y, majorTickStart.Z + zero_Z), 0.5f);
                                    axisTickBottomB = m_currentView3D.ToWorldPosition(new Vector3(majorTickEnd.X + zero_X, majorTickEnd.Y + zero_Y, majorTickEnd.Z + zero_Z), 0.5f);
                                }
                                else
                                {
                                    axisTickTopB = m_currentView3D.ToWorldPosition(new Vector3(majorTickStart.X + zero_X, majorTickStart.Y + zero_Y, majorTickStart.Z + zero_Z), 0.5f);
                                    axisTickBottomB = m_currentView3D.ToWorldPosition(new Vector3(majorTickEnd.X + zero_X, majorTickEnd.Y + zero_Y, majorTickEnd.Z + zero_Z), 0.5f);
                                }
                            }
                        }
                        else
                        {
                            // Regular ticks use the template points offset by the value position,
                            // coloured with the shared major-tick style colour.
                            axisTickTopB = m_currentView3D.ToWorldPosition(new Vector3(majorTickStart.X + zero_X, majorTickStart.Y + zero_Y, majorTickStart.Z + zero_Z), 0.5f);
                            axisTickBottomB = m_currentView3D.ToWorldPosition(new Vector3(majorTickEnd.X + zero_X, majorTickEnd.Y + zero_Y, majorTickEnd.Z + zero_Z), 0.5f);

                            m_rd.Update3DDrawDataPoint(ref axis.m_majorTicksDrawData, ref numLinesMajor, ref axisTickTopB, axisMajorTicksColor);
                            m_rd.Update3DDrawDataPoint(ref axis.m_majorTicksDrawData, ref numLinesMajor, ref axisTickBottomB, axisMajorTicksColor);
                        }

                        if (axis.m_bLabelsVisible == true)
                        {
                            if (isTrendDecided == false)
                            {
                                // If the tick top lies farther from the axis start than the tick
                                // bottom, labels go past the top end; otherwise they go past the
                                // bottom end. The offset vector points away from the opposite end
                                // and is scaled by m_fLabelTickGap.
                                trend_AtEFromB = Vector3.DistanceSquared(positionPxH, axisTickTopB) >
                                    Vector3.DistanceSquared(positionPxH, axisTickBottomB);
                                isTrendDecided = true;

                                if (trend_AtEFromB == true) // Begin to end.
                                {
                                    diff = axisTickTopB - axisTickBottomB;
                                }
                                else // End to begin.
                                {
                                    diff = axisTickBottomB - axisTickTopB;
                                }

                                diff.Normalize();
                                lengthOffsetVectorNormalized = axis.m_fLabelTickGap * diff;
                            }

                            ExtensionsClass.ToPointFloat(m_currentView3D.ProjectToScreen(axisTickTopB, false));
                            PointFloat tickPxMthinnerMaj2;

                            // The label anchor is the chosen end pushed out by the gap. The other
                            // end, projected to screen, is passed to CalculateLabelPosition as the
                            // reference point.
                            if (trend_AtEFromB == true)
                            {
                                axisTickTopE = axisTickTopB + lengthOffsetVectorNormalized;
                                tickPxMthinnerMaj2 = ExtensionsClass.ToPointFloat(m_currentView3D.ProjectToScreen(axisTickBottomB, false));
                            }
                            else
                            {
                                axisTickTopE = axisTickBottomB + lengthOffsetVectorNormalized;
                                tickPxMthinnerMaj2 = ExtensionsClass.ToPointFloat(m_currentView3D.ProjectToScreen(axisTickTopB, false));
                            }

                            labelPos = m_currentView3D.ProjectToScreen(axisTickTopE, false);

                            // Custom label text takes priority. Only null or empty text falls back
                            // to formatting the value with the time and number formats chosen
                            // above.
                            string labelsText = axis.GetCustomLabelText(value1);
                            if (labelsText == null || labelsText.Length == 0)
                            {
                                labelsText = axis.FormatAxisValue(value1, axisLabelsTimeFormat, axisLabelsNumberFormat);
                            }

                            PointFloat labelPosShift = new PointFloat(labelPos.X, labelPos.Y);
                            // The measured text box and the radian angle let
                            // CalculateLabelPosition shift the centre-aligned label so it does not
                            // overlap its tick.
                            System.Drawing.Rectangle labelsSize = m_measureText.Invoke(labelsText, axisLabelsFont);

                            PointFloat newAxLabPos = CalculateLabelPosition(labelPosShift, tickPxMthinnerMaj2, labelsSize, axisLabelsAngle);
                            axis.m_listTextDrawItemAxisLabels.Add(new BatchTextDrawItem(axis, null, labelsText, newAxLabPos,
                                axisLabelsFont, axis.m_labelsFontColor, Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, axis.m_dLabelsAngle, ref labelSize));
                        }
                    }
                }

                if (tickCount2 > 0)
                {
                    m_rd.SetViewPort(m_view3D.m_viewport);
                    m_view3D.UpdateCamera();
                    m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.m_viewProjectionMatrices);
                }

                // When custom ticks are on and the renderer's DirectX version matches
                // m_lineColorsDirectXVersion, the major tick data is rebuilt as a line with
                // per-vertex colours. Each custom tick fills two colour entries, one per endpoint,
                // and the previous draw data is disposed before being replaced.
                if (axis.m_bCustomTicksEnabled && m_rd.GetDirectX() == m_lineColorsDirectXVersion)
                {
                    System.Drawing.Color[] colors = new System.Drawing.Color[axisTicksPoints.Length];
                    for (int i = 0; i < axisTicksColors.Length; i++)
                    {
                        colors[i * 2] = ExtensionsClass.ToWinFormsColor(ExtensionsClass.ColorFromArgb(axisTicksColors[i]));
                        colors[i * 2 + 1] = ExtensionsClass.ToWinFormsColor(ExtensionsClass.ColorFromArgb(axisTicksColors[i]));
                    }

                    var lineDrawData = m_rd.MakeLineDrawData3D(axisTicksPoints, true, 1.0f, Arction.RenderingDefinitions.LineOptimization.None, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.Quality, colors, Arction.RenderingDefinitions.LineJointMitering.Miter);
                    ExtensionsClass.DisposeDrawData(axis.m_majorTicksDrawData as Arction.RenderingEngine.DrawData);
                    axis.m_majorTicksDrawData = lineDrawData;
                }

                // Minor ticks are built only for a visible minor style without custom ticks, using
                // values derived from the major ticks. The same visibility rule controls whether
                // they are drawn below.
                if (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible == true && axis.m_bCustomTicksEnabled == false)
                {
                    axis.m_minorTickValues = CalculateMinorTickValues(axis.m_majorTickValues, axis);
                    int numOfMinorTicks = axis.m_minorTickValues.Length;
                    m_rd.Initialize3DVertices(numOfMinorTicks * 2, Arction.RenderingDefinitions.DrawDataType3D.LineList, ref axis.m_minorTicksDrawData);

                    int numLinesWSmNg = 0;

                    int axisMinorTicksColor = axis.m_minorTickStyle.m_color.ToArgb();
                    for (int i = 0; i < numOfMinorTicks; i++)
                    {
                        value1 = axis.m_minorTickValues[i];
                        if (axis.m_dMinimum <= value1 && value1 <= axis.m_dMaximum)
                        {
                            // Each minor tick reuses the fixed coordinates left by the major loop
                            // and replaces only the along-axis coordinate before offsetting the
                            // minor templates.
                            axesGap = axis.ValueToCoord(value1, dimensionLength);

                            if (axis.m_dimension == AxisDimension3D.X)
                            {
                                zero_X = axesGap;
                            }
                            else if (axis.m_dimension == AxisDimension3D.Y)
                            {
                                zero_Y = axesGap;
                            }
                            else if (axis.m_dimension == AxisDimension3D.Z)
                            {
                                zero_Z = axesGap;
                            }

                            axisTickTopB = m_currentView3D.ToWorldPosition(new Vector3(minorTickStart.X + zero_X, minorTickStart.Y + zero_Y, minorTickStart.Z + zero_Z), 0.5f);
                            axisTickBottomB = m_currentView3D.ToWorldPosition(new Vector3(minorTickEnd.X + zero_X, minorTickEnd.Y + zero_Y, minorTickEnd.Z + zero_Z), 0.5f);

                            m_rd.Update3DDrawDataPoint(ref axis.m_minorTicksDrawData, ref numLinesWSmNg, ref axisTickTopB, axisMinorTicksColor);
                            m_rd.Update3DDrawDataPoint(ref axis.m_minorTicksDrawData, ref numLinesWSmNg, ref axisTickBottomB, axisMinorTicksColor);
                        }
                    }
                }

                #region title & units

                if (axis.m_title != null && axis.m_title.m_bVisible == true)
                {
                    // The title baseline runs parallel to the axis edge, shifted by the title
                    // offset chosen in the location branch.
                    positionPxJ = positionPxH + positionM1;
                    positionPxK = positionPxI + positionM1;

                    Vector2 begV = m_currentView3D.ProjectToScreen(positionPxJ, false);
                    Vector2 endV = m_currentView3D.ProjectToScreen(positionPxK, false);
                    // The baseline's screen angle is converted from radians to degrees, negated,
                    // and added to the user angle. When upside-down text is not allowed, -135
                    // becomes 225 and then 45, so the text reads left to right.
                    double angle = -180.0 * MathRoutines.GetAngle(new PointFloat(begV.X, begV.Y), new PointFloat(endV.X, endV.Y)) / Math.PI + axis.m_title.m_dAngle;

                    if (axis.m_title.m_bAllowUpsideDown == false)
                    {
                        if (angle < 0)
                        {
                            angle += 360;
                        }

                        if (angle > 90 && angle < 270)
                        {
                            angle -= 180;
                        }
                    }
                    Vector3 posMiddle = new Vector3();
                    // Beginning alignments anchor the title at the start of the shifted edge and
                    // End alignments at its end. The Center alignments use the midpoint.
                    if (axis.m_title.m_alignment == AxisTitleAlignment3D.InsideBeginning || axis.m_title.m_alignment == AxisTitleAlignment3D.OutsideBeginning)
                    {
                        posMiddle = positionPxJ;
                    }
                    else if (axis.m_title.m_alignment == AxisTitleAlignment3D.InsideEnd || axis.m_title.m_alignment == AxisTitleAlignment3D.OutsideEnd)
                    {
                        posMiddle = positionPxK;
                    }
                    else
                    {
                        posMiddle = (positionPxJ + positionPxK) / 2.0f;
                    }

                    // The title size is measured only while the cached size is Empty, so later
                    // rebuilds reuse the stored size.
                    if (axis.m_title.m_labelSize == System.Drawing.RectangleF.Empty)
                    {
                        if (axis.m_title.m_font.m_fontWinforms == null)
                        {
                            axis.m_title.m_font.InitializeFontWinforms();
                        }
                        axis.m_title.m_labelSize = m_measureText.Invoke(axis.m_title.m_strTitleText, axis.m_title.m_font.m_fontWinforms);
                    }

                    var t = m_currentView3D.ProjectToScreen(posMiddle, false);
                    var f = new PointFloat(t.X, t.Y);

                    if (axis.m_title.m_font.m_fontWinforms == null)
                    {
                        axis.m_title.m_font.InitializeFontWinforms();
                    }
                    axis.m_batchDrawItemTitle = new BatchTextDrawItem(axis.m_title, axis.m_title, axis.m_title.m_strTitleText,
                            f, axis.m_title.m_font.m_fontWinforms, axis.m_title.m_color, Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, angle, ref axis.m_title.m_labelSize);
                    // The draw rectangle is the integer pixel box centred on the projected anchor,
                    // using the cached text size.
                    axis.m_title.m_previousAngle = angle;

                    axis.m_title.m_rectDraw.X = (int)(f.X - axis.m_title.m_labelSize.Width / 2);
                    axis.m_title.m_rectDraw.Y = (int)(f.Y - axis.m_title.m_labelSize.Height / 2);
                    axis.m_title.m_rectDraw.Width = (int)axis.m_title.m_labelSize.Width;
                    axis.m_title.m_rectDraw.Height = (int)axis.m_title.m_labelSize.Height;

                    // Shadow items are generated from the finished title item, so they share its
                    // text, position and angle.
                    axis.m_listBatchDrawItemTitleShadow = new List<BatchTextDrawItem>();
                    axis.m_listBatchDrawItemTitleShadow.AddRange(axis.m_title.m_shadow.CreateShadowItems(axis.m_batchDrawItemTitle));
                }

                if (axis.m_units != null && axis.m_units.m_bVisible == true)
                {
                    positionPxL = positionPxH + positionM2;
                    positionPxM = positionPxI + positionM2;

                    Vector2 begV2 = m_currentView3D.ProjectToScreen(positionPxL, false);
                    Vector2 endV2 = m_currentView3D.ProjectToScreen(positionPxM, false);
                    // The units angle is always folded into the readable range. Unlike the title,
                    // there is no check for allowing upside-down text.
                    double angle = -180.0 * MathRoutines.GetAngle(new PointFloat(begV2.X, begV2.Y), new PointFloat(endV2.X, endV2.Y)) / Math.PI + axis.m_units.m_dAngle;

                    if (angle < 0)
                    {
                        angle += 360;
                    }

                    if (angle > 90 && angle < 270)
                    {
                        angle -= 180;
                    }

                    Vector3 posMiddle = new Vector3();

                    // The units anchor follows the same beginning, end or middle rule as the
                    // title, on the edge shifted by the units offset.
                    if (axis.m_units.m_alignment == AxisTitleAlignment3D.InsideBeginning || axis.m_units.m_alignment == AxisTitleAlignment3D.OutsideBeginning)
                    {
                        posMiddle = positionPxL;
                    }
                    else if (axis.m_units.m_alignment == AxisTitleAlignment3D.InsideEnd || axis.m_units.m_alignment == AxisTitleAlignment3D.OutsideEnd)
                    {
                        posMiddle = positionPxM;
                    }
                    else
                    {
                        posMiddle = (positionPxL + positionPxM) / 2.0f;
                    }

                    // Measured once and cached like the title size, using the units text and font.
                    if (axis.m_units.m_labelSize == System.Drawing.RectangleF.Empty)
                    {
                        if (axis.m_units.m_font.m_fontWinforms == null)
                        {
                            axis.m_units.m_font.InitializeFontWinforms();
                        }
                        axis.m_units.m_labelSize = m_measureText.Invoke(axis.m_units.m_strTitleText, axis.m_units.m_font.m_fontWinforms);
                    }

                    Vector2 units = m_currentView3D.ProjectToScreen(posMiddle, false);
                    PointFloat unitsF = new PointFloat(units.X, units.Y);

                    if (axis.m_units.m_font.m_fontWinforms == null)
                    {
                        axis.m_units.m_font.InitializeFontWinforms();
                    }

                    axis.m_batchDrawItemUnits = new BatchTextDrawItem(axis.m_units, axis.m_units, axis.m_units.m_strTitleText,
                            unitsF, axis.m_units.m_font.m_fontWinforms,
                            axis.m_units.m_color, Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, angle, ref axis.m_units.m_labelSize);

                    // The units shadows come from the new units item. They replace the list
                    // cleared at the start of the rebuild.
                    axis.m_listBatchDrawItemUnitsShadow = new List<BatchTextDrawItem>();
                    axis.m_listBatchDrawItemUnitsShadow.AddRange(axis.m_units.m_shadow.CreateShadowItems(axis.m_batchDrawItemUnits));
                }
                #endregion title & units

                // The dirty flag is cleared only after every piece has been rebuilt, so a later
                // call skips straight to drawing.
                axis.m_bDirty = false;

                // The old draw data is disposed before the new objects from
                // Initialize3DAxisDrawData take its place.
                Arction.RenderingEngine.DrawData.Dispose(axis.m_axisLineDrawData);
                Arction.RenderingEngine.DrawData.Dispose(axis.m_startNibDrawData);
                Arction.RenderingEngine.DrawData.Dispose(axis.m_endNibDrawData);
                axis.m_axisLineDrawData = obj;
                axis.m_startNibDrawData = obj2;
                axis.m_endNibDrawData = obj3;

                // Clearing the title's change flag stops it from forcing another rebuild on the
                // next call.
                if (axis.m_title != null)
                {
                    axis.m_title.m_bChanged = false;
                }
            }

            // This runs on every call, rebuilt or not. It applies the highlight colour while the
            // title is the view's highlighted item and restores its normal colour otherwise.
            if (axis != null && axis.m_title != null && axis.m_batchDrawItemTitle != null)
            {
                if (axis.m_title.m_mouseHighlight != MouseOverHighlight.None && (m_view3D.m_highlightedItem.Item == axis.m_title))
                {
                    axis.m_batchDrawItemTitle.m_color = GetHighlightColor(axis.m_title);
                }
                else
                {
                    axis.m_batchDrawItemTitle.m_color = axis.m_title.m_color;
                }
            }

            // Standard alpha blending for the axis geometry: the source is weighted by its alpha
            // and the destination by one minus that alpha, with additive blend operations.
            m_rd.EnableAntiAlias(true);
            m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.BlendOperationAlpha, Arction.RenderingDefinitions.BlendOperation.Add);
            m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.BlendOperation, Arction.RenderingDefinitions.BlendOperation.Add);
            m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.DestinationBlendAlpha, Arction.RenderingDefinitions.BlendOption.InvSrcAlpha);
            m_rd.SetRenderState((Arction.RenderingDefinitions.RenderState)m_destinationBlendState, Arction.RenderingDefinitions.BlendOption.InvSrcAlpha);
            m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SourceBlendAlpha, Arction.RenderingDefinitions.BlendOption.SrcAlpha);
            m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SourceBlend, Arction.RenderingDefinitions.BlendOption.SrcAlpha);

            EnableAntiAliasOfLines(false);
            // The axis line is always drawn, and the nibs only when mouse scaling is allowed.
            // Minor ticks follow their visibility rule and major ticks follow their style's
            // visibility.
            m_rd.DrawWith3DDrawData(axis.m_axisLineDrawData);
            if (axis.m_bAllowMouseScaling == true)
            {
                m_rd.DrawWith3DDrawData(axis.m_startNibDrawData);
                m_rd.DrawWith3DDrawData(axis.m_endNibDrawData);
            }

            if (axis.m_minorTickStyle != null)
            {
                if (axis.m_minorTickStyle.m_bVisible == true && axis.m_bCustomTicksEnabled == false)
                {
                    m_rd.DrawWith3DDrawData(axis.m_minorTicksDrawData);
                }
            }

            if (axis.m_majorTickStyle != null)
            {
                if (axis.m_majorTickStyle.m_bVisible == true)
                {
                    m_rd.DrawWith3DDrawData(axis.m_majorTicksDrawData);
                }
            }

            // After the lines, the source blend is set to One and the destination colour blend to
            // Zero. New colour then replaces the target instead of mixing with it.
            m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.DestinationBlendAlpha, Arction.RenderingDefinitions.BlendOption.InvSrcAlpha);
            m_rd.SetRenderState((Arction.RenderingDefinitions.RenderState)m_destinationBlendState, Arction.RenderingDefinitions.BlendOption.Zero);
            m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SourceBlendAlpha, Arction.RenderingDefinitions.BlendOption.One);
            m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SourceBlend, Arction.RenderingDefinitions.BlendOption.One);

            #region title & unit labels draw

            // Tracks whether 2D drawing was started, so InitializeXYDraw runs at most once for
            // both backgrounds and the 3D state is restored only when needed.
            bool xyDrAw = false;

            if (axis.m_batchDrawItemTitle != null && axis.m_title != null)
            {
                m_rd.InitializeXYDraw();
                xyDrAw = true;
                // The title background is a rectangle of the cached text size centred on the title
                // anchor. DrawRotatedRectangle draws it with the title's fill, border and text
                // angle.
                var rectangleF1 = new System.Drawing.RectangleF(axis.m_batchDrawItemTitle.m_pnLocation.X - axis.m_title.m_labelSize.Width / 2,
                          axis.m_batchDrawItemTitle.m_pnLocation.Y - axis.m_title.m_labelSize.Height / 2,
                          axis.m_title.m_labelSize.Width,
                          axis.m_title.m_labelSize.Height);

                DrawRotatedRectangle(rectangleF1, new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, System.Drawing.RectangleF.Empty, axis.m_batchDrawItemTitle.m_dAngle, axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2, false);
            }

            if (axis.m_batchDrawItemUnits != null && axis.m_units != null)
            {
                if (xyDrAw != true)
                {
                    m_rd.InitializeXYDraw();
                }

                xyDrAw = true;

                // The units background is built the same way from the units item and its cached
                // size.
                var rectangleF1 = new System.Drawing.RectangleF(
                    axis.m_batchDrawItemUnits.m_pnLocation.X - axis.m_units.m_labelSize.Width / 2,
                    axis.m_batchDrawItemUnits.m_pnLocation.Y - axis.m_units.m_labelSize.Height / 2,
                    axis.m_units.m_labelSize.Width,
                    axis.m_units.m_labelSize.Height);

                DrawRotatedRectangle(rectangleF1, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, System.Drawing.RectangleF.Empty, axis.m_batchDrawItemUnits.m_dAngle, axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2, false);
            }

            // After 2D drawing, the camera's view and projection transforms are restored and depth
            // testing and alpha blending are re-enabled for later 3D rendering.
            if (xyDrAw == true)
            {
                m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.View, m_view3D.m_camera.m_viewMatrix);
                m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.Projection, m_view3D.m_camera.m_projectionMatrix);
                m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZEnable, Arction.RenderingDefinitions.ZBufferType.Enable);

                m_rd.SetRenderState((Arction.RenderingDefinitions.RenderState)m_alphaBlendEnableState, true);
            }

            #endregion // title & unit labels draw

            EnableAntiAliasOfLines(true);
            // The outputs point at lists and items owned by the axis. On a call that skipped the
            // rebuild they are the values cached by an earlier rebuild.
            labelItems = axis.m_listTextDrawItemAxisLabels;
            titleItem = axis.m_batchDrawItemTitle;
            unitsItem = axis.m_batchDrawItemUnits;
            titleShadowItems = axis.m_listBatchDrawItemTitleShadow;
            unitsShadowItems = axis.m_listBatchDrawItemUnitsShadow;
        }
    }
}
