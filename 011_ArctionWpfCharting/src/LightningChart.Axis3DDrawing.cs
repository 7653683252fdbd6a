/*
 * Builds and draws one axis of a 3D chart: the axis bar, its two drag nibs, major and minor tick
 * or grid lines, and the boxes behind its title and units. It also hands back the text items for
 * tick labels, title, units and their shadows, for the caller to draw. The geometry, clip plane,
 * bounding boxes and text items are kept in the axis's m_renderCache_* fields and rebuilt only
 * when the axis or its title is marked invalid, when no axis draw data exists yet, or while a
 * blinking mouse highlight is active. Otherwise the cached draw data is drawn again as it is. On a
 * rebuild the order matters: layout, corner lookup, colour choice, edge and plane choice, base
 * geometry, tick values, per-tick vertices and labels, then title and units, and last the swap of
 * old draw data for new.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using SharpDX;

using Arction.Wpf.Charting.Axes;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Font = Arction.RenderingDefinitions.SharedFont;


namespace Arction.Wpf.Charting
{
    #region LightningChart

    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        #region Private methods

        /// <summary>
        /// Every out value refers to an object held in the axis's render cache, such as the axis's
        /// own label list, so the caller reads the cached objects themselves. Title and units items
        /// stay null when those parts are missing or hidden. All five outputs are null when there
        /// is no 3D view.
        /// </summary>
        private void PrepareDraw3DAxisDrawData(Axis3DBase axis, out List<BatchTextDrawItem> labelDrawItems, out BatchTextDrawItem unitsDrawItem, out List<BatchTextDrawItem> unitsDrawItemShadows, out BatchTextDrawItem titleDrawItem, out List<BatchTextDrawItem> titleDrawItemShadows)
        {
            // All outputs are set to null first so that every early return leaves them assigned.
            labelDrawItems = null;
            unitsDrawItem = null;
            unitsDrawItemShadows = null;
            titleDrawItem = null;
            titleDrawItemShadows = null;

            // With no 3D view there is nothing to lay out or draw. A debug message is raised and
            // the method returns with every output null.
            if (m_view3D == null)
            {
                MessageHandler(MessageSeverity.Debug, MessageType.NullReference, m_view3D, "", null, false, null);
                return;
            }

            if (axis != null)
            {
                // Layout runs on every call, before the cache check, even when the cached geometry
                // is reused unchanged.
                axis.PrepareLayout(m_view3D);
            }

            // With no active view, nothing is rebuilt or drawn. The caller gets whatever title and
            // units items the last rebuild cached, and no label list.
            if (m_activeView3D == null)
            {
                labelDrawItems = null;
                unitsDrawItem = axis.m_renderCache_units;
                unitsDrawItemShadows = axis.m_renderCache_unitsShadow;
                titleDrawItem = axis.m_renderCache_title;
                titleDrawItemShadows = axis.m_renderCache_titleShadow;
                return;
            }

            // A rebuild is needed when the axis data is flagged invalid, when no axis draw data
            // has been cached yet, or when the title is flagged invalid. If the cache is otherwise
            // good, it is still rebuilt on every call while the user is interacting with an axis
            // set to Blink highlighting, so the highlight colour is worked out afresh each frame.
            bool cacheInvalidated;
            if (!axis.m_dataCacheInvalidated && (axis.m_renderCache_drawAxis != null)
                && (axis.m_title == null || !axis.m_title.m_dataCacheInvalidated))
            {
                cacheInvalidated = axis.m_bUserInteraction && axis.m_mouseHighlight == MouseOverHighlight.Blink;
            }
            else
            {
                cacheInvalidated = true;
            }

            if (cacheInvalidated)
            {
                // The view's box corners are read once. Every edge choice below picks two of these
                // corners as the ends of the axis line.
                View3DCorners axisDImpl = m_activeView3D.GetCorners();
                // The cached title and units items are cleared before rebuilding. If the title or
                // units turn out missing or hidden below, they stay null, and the box drawing and
                // outputs further down skip them.
                titleDrawItem = null;
                unitsDrawItem = null;
                titleDrawItemShadows = null;
                unitsDrawItemShadows = null;
                axis.m_renderCache_title = null;
                axis.m_renderCache_titleShadow = null;
                axis.m_renderCache_units = null;
                axis.m_renderCache_unitsShadow = null;

                DrawData axisDD = null;
                DrawData axisNib1DD = null;
                DrawData axisNib2DD = null;

                // The label list is reused across rebuilds, so it is emptied here. Otherwise
                // labels from the previous layout would be drawn again beside the new ones.
                axis.m_renderCache_drawPositions.Clear();

                // Default colours: the bar uses the axis colour, and both nibs start with the
                // drag-nib colour. The highlight logic below may replace any one of the three.
                int axisColor = axis.m_color.ToArgb();

                int axisNib1Color = axis.m_axisDragNib.m_color.ToArgb();

                int axisNib2Color = axis.m_axisDragNib.m_color.ToArgb();

                int dataVertexSize = 6;

                // Highlighting applies only when the axis has a mouse highlight mode. A nib is
                // marked for highlight when the current drag unit or dragging edge is its end. The
                // bar is marked when the drag or edge is the whole outer scale.
                if (axis.m_mouseHighlight != MouseOverHighlight.Off)
                {
                    // should axis nibs highlight
                    bool nib1HighlightToggle = (axis.m_mouseDragging == Axis3DBase.AxisUnit.ScaleOuterBeginning || axis.m_mouseDraggingEdge == Axis3DBase.AxisDraggingEdge.OuterBeginning);
                    bool nib2HighlightToggle = (axis.m_mouseDragging == Axis3DBase.AxisUnit.ScaleOuterEnd || axis.m_mouseDraggingEdge == Axis3DBase.AxisDraggingEdge.OuterEnd);
                    bool axisHighlightToggle = (axis.m_mouseDragging == Axis3DBase.AxisUnit.ScaleOuter || axis.m_mouseDraggingEdge == Axis3DBase.AxisDraggingEdge.Outer);

                    // In Blink mode each rebuild bumps m_deactivationCounter and uses the chart's
                    // highlight colour. Because of the else-if, nib 1 wins when both nib toggles
                    // are set. A nib is recoloured only when the dragging edge is not the whole
                    // outer edge.
                    if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        m_deactivationCounter++;
                        if (nib1HighlightToggle && axis.m_mouseDraggingEdge != Axis3DBase.AxisDraggingEdge.Outer)
                        {
                            axisNib1Color = m_mouseHighlightColor.ToArgb();
                        }
                        else if (nib2HighlightToggle && axis.m_mouseDraggingEdge != Axis3DBase.AxisDraggingEdge.Outer)
                        {
                            axisNib2Color = m_mouseHighlightColor.ToArgb();
                        }

                        // The bar is recoloured only when its toggle is set and the dragging edge
                        // is not a nib edge. For example, dragging unit ScaleOuter with edge
                        // OuterEnd lights nib 2 but leaves the bar in its own colour.
                        if (axisHighlightToggle && axis.m_mouseDraggingEdge != Axis3DBase.AxisDraggingEdge.OuterEnd &&
                            axis.m_mouseDraggingEdge != Axis3DBase.AxisDraggingEdge.OuterBeginning)
                        {
                            axisColor = m_mouseHighlightColor.ToArgb();
                        }
                    }
                    else
                    {
                        // The non-blinking modes follow the same rules as Blink, but use the fixed
                        // grip highlight colour and do not touch the deactivation counter.
                        if (nib1HighlightToggle && axis.m_mouseDraggingEdge != Axis3DBase.AxisDraggingEdge.Outer)
                        {
                            axisNib1Color = ExtensionsClass.ToArgb(DefaultColors.GripMouseHighlight);
                        }
                        else if (nib2HighlightToggle && axis.m_mouseDraggingEdge != Axis3DBase.AxisDraggingEdge.Outer)
                        {
                            axisNib2Color = ExtensionsClass.ToArgb(DefaultColors.GripMouseHighlight);
                        }

                        if (axisHighlightToggle && axis.m_mouseDraggingEdge != Axis3DBase.AxisDraggingEdge.OuterEnd &&
                            axis.m_mouseDraggingEdge != Axis3DBase.AxisDraggingEdge.OuterBeginning)
                        {
                            axisColor = ExtensionsClass.ToArgb(DefaultColors.GripMouseHighlight);
                        }
                    }
                }

                // The three draw data objects are created from the chosen colours, the vertex size
                // of 6 and the reversed flag. They are filled below, and only replace the cached
                // ones at the end of the rebuild.
                double axisLength = 0;
                m_rd.Initialize3DAxisDrawData(axisColor, axisNib1Color, axisNib2Color, dataVertexSize, axis.m_bReversed,
                    out axisDD, out axisNib1DD, out axisNib2DD);

                // drawPosition is the write index for each draw data object and is reset to 0
                // before each one is filled. doUpdateLabels is passed unchanged to every position
                // update.
                int drawPosition = 0;
                Vector3 lineStart = new Vector3();
                Vector3 lineEnd = new Vector3();
                Vector3 labelStart = new Vector3();
                Vector3 labelEnd = new Vector3();
                bool doUpdateLabels = true;

                float axisThickness = (float)axis.m_dAxisThickness;

                // outerOffset moves the bar across the axis line by the full or half thickness,
                // depending on alignment and edge. It stays 0 for alignments that none of the
                // branches below match.
                float outerOffset = 0;
                float majorTickLength = 0;
                float minorTickLength = 0;

                // For each tick, one of these three coordinates is overwritten with the position
                // along the axis. The other two keep the fixed values of the chosen box edge.
                float tickX = 0;
                float tickY = 0;
                float tickZ = 0;

                Plane3D axisPlane = Plane3D.XY;

                // The toggles record whether the title or units are aligned outside. If so, their
                // offset from the axis line points the other way. The heights are the distances of
                // that offset.
                bool titlePositionToggle = false;
                bool unitsPositionToggle = false;
                float titleHeight = 0;
                float unitsHeight = 0;
                float startMajor = 0;
                float startMinor = 0;

                if (axis.m_title != null)
                {
                    if (axis.m_title != null)
                    {
                        titlePositionToggle = (axis.m_title.Alignment == AxisTitleAlignment3D.OutsideBeginning
                            || axis.m_title.Alignment == AxisTitleAlignment3D.OutsideCenter
                            || axis.m_title.Alignment == AxisTitleAlignment3D.OutsideEnd);

                        titleHeight = (float)axis.m_title.m_dDistanceToAxis;
                    }

                    // The units toggle and distance are read only inside the title check. With no
                    // title object, labelEnd stays a zero offset and the units sit on the axis
                    // line itself.
                    if (axis.m_units != null)
                    {
                        unitsPositionToggle = (axis.m_units.Alignment == AxisTitleAlignment3D.OutsideBeginning
                            || axis.m_units.Alignment == AxisTitleAlignment3D.OutsideCenter
                            || axis.m_units.Alignment == AxisTitleAlignment3D.OutsideEnd);

                        unitsHeight = (float)axis.m_units.m_dDistanceToAxis;
                    }
                }

                // The major and minor tick line lengths are passed to the geometry builder. The
                // major length is also used to resize custom ticks to their own length.
                if (axis.m_majorTickStyle != null)
                {
                    startMajor = axis.m_majorTickStyle.m_iLineLength;
                }

                if (axis.m_minorTickStyle != null)
                {
                    startMinor = axis.m_minorTickStyle.m_iLineLength;
                }

                // Each dimension and location pick a box edge and the fixed tick coordinates. The
                // orientation plane then picks the bar plane, the alignment that gives a full or
                // half thickness offset, inner or outer tick lengths, and the axis and sign of the
                // title and units offsets.
                if (axis.m_dimension == AxisDimension3D.X)
                {
                    AxisX3D axisDim = (AxisX3D)axis;
                    // The axis length along X is the view width. Tick values are mapped onto
                    // 0..width by ValueToCoordinate in the tick loops.
                    axisLength = m_activeView3D.m_dimensions.m_dWidth;

                    // TopFront runs along the top front edge, from left to right. Y and Z of every
                    // tick are fixed to that edge.
                    if (axisDim.m_location == AxisXLocation3D.TopFront)

                    {
                        lineStart = axisDImpl.m_topLeftFront;
                        lineEnd = axisDImpl.m_topRightFront;

                        tickY = axisDImpl.m_topLeftFront.Y;
                        tickZ = axisDImpl.m_topLeftFront.Z;

                        if (axisDim.m_orientationPlane == PlaneXAxis3D.XY)
                        {
                            axisPlane = Plane3D.XY;
                            // In the XY plane at this edge, Inside alignment moves the bar by
                            // minus the full thickness and AtCorner by minus half of it. With
                            // thickness 4, that gives -4 and -2. Outside keeps offset 0.
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetInnerTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Inside);

                            // Outside alignment puts the title above the top edge at +titleHeight
                            // on Y, and any other alignment puts it below. With a distance of 10,
                            // the offset is (0,10,0) or (0,-10,0).
                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, titleHeight, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(0, -titleHeight, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, unitsHeight, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, -unitsHeight, 0);
                            }
                        }
                        else // ZY
                        {
                            // For any other orientation plane the bar lies in XZ. Here Outside
                            // alignment takes the thickness offset and the ticks use outer
                            // lengths.
                            axisPlane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetOuterTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Outside);

                            // In the XZ case the title offset runs along Z. Outside alignment
                            // gives -titleHeight, on the front side of this front edge.
                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, 0, -titleHeight);
                            }
                            else
                            {
                                labelStart = new Vector3(0, 0, titleHeight);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, 0, -unitsHeight);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, 0, unitsHeight);
                            }
                        }
                    }

                    else if (axisDim.m_location == AxisXLocation3D.TopBack)
                    {
                        // TopBack uses the same rules on the back edge. In its XZ case the offset
                        // and tick lengths follow Inside alignment, and an outside title moves
                        // toward +Z, behind the box.
                        lineStart = axisDImpl.m_topLeftBack;
                        lineEnd = axisDImpl.m_topRightBack;

                        tickY = axisDImpl.m_topLeftBack.Y;
                        tickZ = axisDImpl.m_topLeftBack.Z;

                        if (axisDim.m_orientationPlane == PlaneXAxis3D.XY)
                        {
                            axisPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetInnerTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Inside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, titleHeight, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(0, -titleHeight, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, unitsHeight, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, -unitsHeight, 0);
                            }
                        }
                        else // ZY
                        {
                            axisPlane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetInnerTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Inside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, 0, titleHeight);
                            }
                            else
                            {
                                labelStart = new Vector3(0, 0, -titleHeight);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, 0, unitsHeight);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, 0, -unitsHeight);
                            }
                        }
                    }

                    else if (axisDim.m_location == AxisXLocation3D.BottomFront)
                    {
                        // BottomFront uses the bottom front edge. Here Outside alignment drives
                        // the offset and outer ticks in both planes. An outside title moves down
                        // to -titleHeight on Y, or to the front along -Z.
                        lineStart = axisDImpl.m_bottomLeftFront;
                        lineEnd = axisDImpl.m_bottomRightFront;

                        tickY = axisDImpl.m_bottomLeftFront.Y;
                        tickZ = axisDImpl.m_bottomLeftFront.Z;

                        if (axisDim.m_orientationPlane == PlaneXAxis3D.XY)
                        {
                            axisPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetOuterTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Outside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, -titleHeight, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(0, titleHeight, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, -unitsHeight, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, unitsHeight, 0);
                            }
                        }
                        else // ZY
                        {
                            axisPlane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetOuterTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Outside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, 0, -titleHeight);
                            }
                            else
                            {
                                labelStart = new Vector3(0, 0, titleHeight);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, 0, -unitsHeight);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, 0, unitsHeight);
                            }
                        }
                    }

                    else if (axisDim.m_location == AxisXLocation3D.BottomBack)
                    {
                        // BottomBack uses the bottom back edge. In XY it follows BottomFront. In
                        // XZ it uses Inside alignment and inner ticks, and an outside title moves
                        // behind the box along +Z.
                        lineStart = axisDImpl.m_bottomLeftBack;
                        lineEnd = axisDImpl.m_bottomRightBack;

                        tickY = axisDImpl.m_bottomLeftBack.Y;
                        tickZ = axisDImpl.m_bottomLeftBack.Z;

                        if (axisDim.m_orientationPlane == PlaneXAxis3D.XY)
                        {
                            axisPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetOuterTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Outside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, -titleHeight, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(0, titleHeight, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, -unitsHeight, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, unitsHeight, 0);
                            }
                        }
                        else // ZY
                        {
                            axisPlane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetInnerTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Inside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, 0, titleHeight);
                            }
                            else
                            {
                                labelStart = new Vector3(0, 0, -titleHeight);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, 0, unitsHeight);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, 0, -unitsHeight);
                            }
                        }
                    }
                }
                else if (axis.m_dimension == AxisDimension3D.Y)
                {
                    AxisY3D axisDim = (AxisY3D)axis;

                    // The Y axis length is the view height. Every Y edge runs from a bottom corner
                    // up to the top corner above it, and X and Z of each tick stay fixed.
                    axisLength = m_activeView3D.m_dimensions.m_dHeight;

                    // FrontLeft uses the front left vertical edge, with Outside alignment and
                    // outer ticks in both planes. An outside title moves left along -X in the XY
                    // plane, or forward along -Z in the YZ plane.
                    if (axisDim.m_location == AxisYLocation3D.FrontLeft)
                    {
                        lineStart = axisDImpl.m_bottomLeftFront;
                        lineEnd = axisDImpl.m_topLeftFront;

                        tickX = axisDImpl.m_topLeftFront.X;
                        tickZ = axisDImpl.m_topLeftFront.Z;

                        if (axisDim.m_orientationPlane == PlaneYAxis3D.XY)
                        {
                            axisPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetOuterTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Outside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(-titleHeight, 0, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(titleHeight, 0, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(-unitsHeight, 0, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(unitsHeight, 0, 0);
                            }
                        }
                        else // ZY
                        {
                            axisPlane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetOuterTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Outside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, 0, -titleHeight);
                            }
                            else
                            {
                                labelStart = new Vector3(0, 0, titleHeight);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, 0, -unitsHeight);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, 0, unitsHeight);
                            }
                        }
                    }

                    else if (axisDim.m_location == AxisYLocation3D.FrontRight)
                    {
                        // FrontRight mirrors FrontLeft on the right. In XY, Inside alignment and
                        // inner ticks apply, and an outside title moves right along +X. In YZ it
                        // matches FrontLeft.
                        lineStart = axisDImpl.m_bottomRightFront;
                        lineEnd = axisDImpl.m_topRightFront;

                        tickX = axisDImpl.m_topRightFront.X;
                        tickZ = axisDImpl.m_topRightFront.Z;

                        if (axisDim.m_orientationPlane == PlaneYAxis3D.XY)
                        {
                            axisPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetInnerTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Inside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(titleHeight, 0, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(-titleHeight, 0, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(unitsHeight, 0, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(-unitsHeight, 0, 0);
                            }
                        }
                        else // ZY
                        {
                            axisPlane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetOuterTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Outside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, 0, -titleHeight);
                            }
                            else
                            {
                                labelStart = new Vector3(0, 0, titleHeight);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, 0, -unitsHeight);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, 0, unitsHeight);
                            }
                        }
                    }

                    else if (axisDim.m_location == AxisYLocation3D.BackLeft)
                    {
                        // BackLeft matches FrontLeft in the XY plane. In YZ it uses Inside
                        // alignment and inner ticks, and an outside title moves back along +Z.
                        lineStart = axisDImpl.m_bottomLeftBack;
                        lineEnd = axisDImpl.m_topLeftBack;

                        tickX = axisDImpl.m_topLeftBack.X;
                        tickZ = axisDImpl.m_topLeftBack.Z;

                        if (axisDim.m_orientationPlane == PlaneYAxis3D.XY)
                        {
                            axisPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetOuterTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Outside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(-titleHeight, 0, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(titleHeight, 0, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(-unitsHeight, 0, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(unitsHeight, 0, 0);
                            }
                        }
                        else // ZY
                        {
                            axisPlane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetInnerTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Inside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, 0, titleHeight);
                            }
                            else
                            {
                                labelStart = new Vector3(0, 0, -titleHeight);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, 0, unitsHeight);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, 0, -unitsHeight);
                            }
                        }
                    }

                    else if (axisDim.m_location == AxisYLocation3D.BackRight)
                    {
                        // BackRight uses Inside alignment and inner ticks in both planes. An
                        // outside title moves along +X in XY, or +Z in YZ.
                        lineStart = axisDImpl.m_bottomRightBack;
                        lineEnd = axisDImpl.m_topRightBack;

                        tickX = axisDImpl.m_topRightBack.X;
                        tickZ = axisDImpl.m_topRightBack.Z;

                        if (axisDim.m_orientationPlane == PlaneYAxis3D.XY)
                        {
                            axisPlane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetInnerTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Inside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(titleHeight, 0, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(-titleHeight, 0, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(unitsHeight, 0, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(-unitsHeight, 0, 0);
                            }
                        }
                        else // ZY
                        {
                            axisPlane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetInnerTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Inside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, 0, titleHeight);
                            }
                            else
                            {
                                labelStart = new Vector3(0, 0, -titleHeight);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, 0, unitsHeight);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, 0, -unitsHeight);
                            }
                        }
                    }
                }
                else if (axis.m_dimension == AxisDimension3D.Z)
                {
                    AxisZ3D axisDim = (AxisZ3D)axis;

                    // The Z axis length is the view depth. Every Z edge runs from a front corner
                    // to the back corner behind it, and X and Y of each tick stay fixed.
                    axisLength = m_activeView3D.m_dimensions.m_dDepth;

                    // TopLeft in the XZ plane uses Outside alignment, with an outside title toward
                    // -X. In YZ it uses Inside alignment, and an outside title moves up along +Y.
                    if (axisDim.m_location == AxisZLocation3D.TopLeft)
                    {
                        lineStart = axisDImpl.m_topLeftFront;
                        lineEnd = axisDImpl.m_topLeftBack;

                        tickX = axisDImpl.m_topLeftFront.X;
                        tickY = axisDImpl.m_topLeftFront.Y;

                        if (axisDim.m_orientationPlane == PlaneZAxis3D.XZ)
                        {
                            axisPlane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetOuterTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Outside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(-titleHeight, 0, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(titleHeight, 0, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(-unitsHeight, 0, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(unitsHeight, 0, 0);
                            }
                        }
                        else // ZY
                        {
                            axisPlane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetInnerTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Inside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, titleHeight, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(0, -titleHeight, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, unitsHeight, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, -unitsHeight, 0);
                            }
                        }
                    }

                    // TopRight uses Inside alignment and inner ticks in both planes. An outside
                    // title moves along +X in XZ, or +Y in YZ.
                    if (axisDim.m_location == AxisZLocation3D.TopRight)
                    {
                        lineStart = axisDImpl.m_topRightFront;
                        lineEnd = axisDImpl.m_topRightBack;

                        tickX = axisDImpl.m_topRightFront.X;
                        tickY = axisDImpl.m_topRightFront.Y;

                        if (axisDim.m_orientationPlane == PlaneZAxis3D.XZ)
                        {
                            axisPlane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetInnerTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Inside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(titleHeight, 0, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(-titleHeight, 0, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(unitsHeight, 0, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(-unitsHeight, 0, 0);
                            }
                        }
                        else // ZY
                        {
                            axisPlane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetInnerTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Inside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, titleHeight, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(0, -titleHeight, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, unitsHeight, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, -unitsHeight, 0);
                            }
                        }
                    }

                    // BottomLeft uses Outside alignment and outer ticks in both planes. An outside
                    // title moves along -X in XZ, or down along -Y in YZ.
                    if (axisDim.m_location == AxisZLocation3D.BottomLeft)
                    {
                        lineStart = axisDImpl.m_bottomLeftFront;
                        lineEnd = axisDImpl.m_bottomLeftBack;

                        tickX = axisDImpl.m_bottomLeftFront.X;
                        tickY = axisDImpl.m_bottomLeftFront.Y;

                        if (axisDim.m_orientationPlane == PlaneZAxis3D.XZ)
                        {
                            axisPlane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetOuterTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Outside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(-titleHeight, 0, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(titleHeight, 0, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(-unitsHeight, 0, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(unitsHeight, 0, 0);
                            }
                        }
                        else // ZY
                        {
                            axisPlane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetOuterTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Outside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, -titleHeight, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(0, titleHeight, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, -unitsHeight, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, unitsHeight, 0);
                            }
                        }
                    }

                    // BottomRight uses Inside alignment and an outside title toward +X in XZ. In
                    // YZ it uses Outside alignment and an outside title moving down along -Y.
                    if (axisDim.m_location == AxisZLocation3D.BottomRight)
                    {
                        lineStart = axisDImpl.m_bottomRightFront;
                        lineEnd = axisDImpl.m_bottomRightBack;

                        tickX = axisDImpl.m_bottomRightFront.X;
                        tickY = axisDImpl.m_bottomRightFront.Y;

                        if (axisDim.m_orientationPlane == PlaneZAxis3D.XZ)
                        {
                            axisPlane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetInnerTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Inside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(titleHeight, 0, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(-titleHeight, 0, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(unitsHeight, 0, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(-unitsHeight, 0, 0);
                            }
                        }
                        else // ZY
                        {
                            axisPlane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                outerOffset = -axisThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                outerOffset = -axisThickness / 2f;
                            }

                            GetOuterTickLengths(axis, out majorTickLength, out minorTickLength, AxisAlignment3D.Outside);

                            if (titlePositionToggle)
                            {
                                labelStart = new Vector3(0, -titleHeight, 0);
                            }
                            else
                            {
                                labelStart = new Vector3(0, titleHeight, 0);
                            }

                            if (unitsPositionToggle)
                            {
                                labelEnd = new Vector3(0, -unitsHeight, 0);
                            }
                            else
                            {
                                labelEnd = new Vector3(0, unitsHeight, 0);
                            }
                        }
                    }
                }


                // The edge ends pass through VertexOffsetPosition with 0.25, while tick points
                // later use 0.5. These adjusted ends are also the base for title and units
                // positions, and the reference for which tick end gets the labels.
                lineStart = m_activeView3D.VertexOffsetPosition(lineStart, 0.25f);
                lineEnd = m_activeView3D.VertexOffsetPosition(lineEnd, 0.25f);

                Vector3 axisCorner1, axisCorner2, axisCorner3, axisCorner4;
                Vector3 nib1Corner1, nib1Corner2, nib1Corner3, nib1Corner4;
                Vector3 nib2Corner1, nib2Corner2, nib2Corner3, nib2Corner4;
                Vector3 majorTickStart, majorTickEnd, minorTickStart, minorTickEnd;
                Vector3 pickingBoxStart, pickingBoxEnd;

                // From the edge, plane, thickness, offset and tick lengths, this yields the bar's
                // four corners, four corners per nib, and one major and one minor tick segment.
                // The tick segments are offsets: each tick adds its tickX, tickY and tickZ to
                // them. It also yields the picking box ends.
                GetSetAxisDataPoints(axis, lineStart, lineEnd, axisPlane, axisThickness, outerOffset, startMajor, majorTickLength, startMinor, minorTickLength,
                    out axisCorner1, out axisCorner2, out axisCorner3, out axisCorner4,
                    out nib1Corner1, out nib1Corner2, out nib1Corner3, out nib1Corner4,
                    out nib2Corner1, out nib2Corner2, out nib2Corner3, out nib2Corner4,
                    out majorTickStart, out majorTickEnd, out minorTickStart, out minorTickEnd,
                    out pickingBoxStart, out pickingBoxEnd);

                // The bar's four corners are written into the new axis draw data from index 0,
                // using the active camera's view matrix.
                m_rd.Update3DAxisPosition(ref axisDD, ref drawPosition, ref axisCorner1, ref axisCorner2, ref axisCorner3, ref axisCorner4, ref m_activeView3D.m_camera.m_view,
                    doUpdateLabels);

                // The bar's bounding box spans corners 1 and 4. The picking box uses its own ends
                // from the geometry builder. Both are stored on the axis.
                axis.m_renderCache_boundingBox = new SharpDX.BoundingBox(axisCorner1, axisCorner4);
                axis.m_renderCache_boundingBoxPicking = new SharpDX.BoundingBox(pickingBoxStart, pickingBoxEnd);

                // Nib geometry and boxes are rebuilt only when mouse scaling is allowed. Otherwise
                // the nib draw data created above stays unfilled, and the nib boxes keep their
                // previous values.
                if (axis.m_bAllowMouseScaling)
                {
                    drawPosition = 0;
                    m_rd.Update3DAxisNibPosition(ref axisNib1DD, ref drawPosition, ref nib1Corner1, ref nib1Corner2, ref nib1Corner3, ref nib1Corner4,
                        ref m_activeView3D.m_camera.m_view, doUpdateLabels);

                    // When the axis is reversed, the two nib boxes are swapped, so Nib1's box
                    // covers the second nib's corners and Nib2's box the first. Each box spans
                    // corners 1 and 3 of its nib.
                    if (axis.m_bReversed)
                    {
                        axis.m_renderCache_boundingBoxNib1 = new SharpDX.BoundingBox(nib2Corner1, nib2Corner3);
                        axis.m_renderCache_boundingBoxNib2 = new SharpDX.BoundingBox(nib1Corner1, nib1Corner3);
                    }
                    else
                    {
                        axis.m_renderCache_boundingBoxNib1 = new SharpDX.BoundingBox(nib1Corner1, nib1Corner3);
                        axis.m_renderCache_boundingBoxNib2 = new SharpDX.BoundingBox(nib2Corner1, nib2Corner3);
                    }

                    drawPosition = 0;
                    m_rd.Update3DAxisNibPosition(ref axisNib2DD, ref drawPosition, ref nib2Corner1, ref nib2Corner2, ref nib2Corner3, ref nib2Corner4,
                        ref m_activeView3D.m_camera.m_view, doUpdateLabels);
                }

                // viewCenter holds half the width, height and depth of the 3D view. The sign
                // vectors below scale it to reach the box face next to the axis.
                Vector3 viewCenter = new Vector3((float)(m_view3D.m_dimensions.m_dWidth / 2), (float)(m_view3D.m_dimensions.m_dHeight / 2),
                    (float)(m_view3D.m_dimensions.m_dDepth / 2));

                // The grid clip plane's normal is perpendicular to the axis's orientation plane.
                // Its point is the component-wise product of a location sign vector and
                // viewCenter. For an X axis at BottomFront in a 200×100×150 view,
                // (0,-1,-1)*(100,50,75) gives (0,-50,-75) with normal (0,0,1).
                Vector3 gridClipNormal = new Vector3();
                Vector3 gridClipOffset = new Vector3();
                if (axis is AxisX3D)
                {
                    AxisX3D axisImpl = axis as AxisX3D;
                    gridClipNormal = (axis as AxisX3D).m_orientationPlane == PlaneXAxis3D.XY ? new Vector3(0, 0, 1) : new Vector3(0, 1, 0);
                    switch (axisImpl.m_location)
                    {
                        case AxisXLocation3D.BottomBack:
                            gridClipOffset = new Vector3(0, -1, 1);
                            break;
                        case AxisXLocation3D.BottomFront:
                            gridClipOffset = new Vector3(0, -1, -1);
                            break;
                        case AxisXLocation3D.TopBack:
                            gridClipOffset = new Vector3(0, 1, 1);
                            break;
                        case AxisXLocation3D.TopFront:
                            gridClipOffset = new Vector3(0, 1, -1);
                            break;
                    }
                }
                else if (axis is AxisY3D)
                {
                    AxisY3D axisImpl = axis as AxisY3D;
                    gridClipNormal = (axis as AxisY3D).m_orientationPlane == PlaneYAxis3D.XY ? new Vector3(0, 0, 1) : new Vector3(1, 0, 0);
                    switch (axisImpl.m_location)
                    {
                        case AxisYLocation3D.FrontLeft:
                            gridClipOffset = new Vector3(-1, 0, -1);
                            break;
                        case AxisYLocation3D.BackLeft:
                            gridClipOffset = new Vector3(-1, 0, 1);
                            break;
                        case AxisYLocation3D.FrontRight:
                            gridClipOffset = new Vector3(1, 0, -1);
                            break;
                        case AxisYLocation3D.BackRight:
                            gridClipOffset = new Vector3(1, 0, 1);
                            break;
                    }
                }
                else if (axis is AxisZ3D)
                {
                    AxisZ3D axisImpl = axis as AxisZ3D;
                    gridClipNormal = (axis as AxisZ3D).m_orientationPlane == PlaneZAxis3D.XZ ? new Vector3(0, 1, 0) : new Vector3(1, 0, 0);
                    switch (axisImpl.m_location)
                    {
                        case AxisZLocation3D.BottomRight:
                            gridClipOffset = new Vector3(1, -1, 0);
                            break;
                        case AxisZLocation3D.BottomLeft:
                            gridClipOffset = new Vector3(-1, -1, 0);
                            break;
                        case AxisZLocation3D.TopLeft:
                            gridClipOffset = new Vector3(-1, 1, 0);
                            break;
                        case AxisZLocation3D.TopRight:
                            gridClipOffset = new Vector3(1, 1, 0);
                            break;
                    }
                }

                // A location not listed in the switch leaves the offset at zero, so the plane
                // passes through the origin.
                axis.m_renderCache_gridClipPlane = new SharpDX.Plane(gridClipOffset * viewCenter, gridClipNormal);
                // The default format stays in use unless an auto-formatting path below replaces it
                // with a format fitted to the tick step.
                string minMaxUnit = Strings.AxisLabelsYDefFormat;

                string strFormat = axis.m_strLabelsNumberFormat;
                // Projecting bar corners 1 and 2 to client space gives the on-screen span of the
                // axis. The tick spacing routines use this span in pixels.
                Vector2 startPos = m_activeView3D.PositionToClient(axisCorner1, false);
                Vector2 endPos = m_activeView3D.PositionToClient(axisCorner2, false);
                string strFormatTime = axis.m_strLabelsTimeFormat;
                bool useLogScale = axis.m_scaleType == ScaleType.Logarithmic;

                // The axis font cache is used for both measuring and drawing every tick label, so
                // measured sizes match the drawn text.
                Font forcedAppearance = axis.m_fontCache;

                double[] customTickValues = null;
                int[] customTickColors = null;

                Vector3[] customTickPoints = null;

                int axisPointsTickCount = 0;

                // Tick values come from one of four sources: automatic spacing for a linear axis
                // without custom ticks, the custom tick list, logarithmic spacing, or linear
                // spacing from the screen length. The auto path also returns a format through
                // minMaxUnit.
                if (axis.m_bAutoDivSpacing && !useLogScale && !(axis.m_bCustomTicksEnabled))
                {
                    axis.m_renderCache_AxisPoints = axis.CalculateAutoDivSpacing3D(startPos, endPos, out minMaxUnit);

                    if (axis.m_bAutoFormatLabels)
                    {
                        // On the auto path only the Time value type takes the format as a time
                        // format. Every other type, DateTime included, takes it as the number
                        // format.
                        if (axis.m_valueType == AxisValueType.Time)
                        {
                            strFormatTime = minMaxUnit;
                        }
                        else
                        {
                            strFormat = minMaxUnit;
                        }
                    }
                }
                else
                {
                    // Outside the auto path, the largest tick text is measured and its height
                    // after rotation by the label angle is cached, rounded to the nearest integer.
                    // For example, 12.6 plus 0.5 truncates to 13.
                    string tempText = axis.CalculateLargestTickText();

                    RectangleRD textSize = m_measureText(tempText, forcedAppearance);
                    Vector2 diff = startPos - endPos;

                    axis.m_renderCache_axisLabelsMaxRotatedHeight = (int)(LabelGeometry.CalculateRotatedLabelHeight(textSize, axis.m_dLabelsAngle, diff) + 0.5);

                    if (axis.m_bCustomTicksEnabled)
                    {
                        // Custom tick caches are rebuilt first if flagged, so the list read next
                        // is up to date.
                        if (axis.m_bInvalidateCustomTickCache)
                        {
                            axis.InitCustomGridLinesCollection();
                        }

                        IList<CustomAxisTick> ct = axis.m_CustomTicks;

                        // Visible custom ticks within the axis minimum and maximum are packed, in
                        // list order, into parallel value and colour arrays. With 5 ticks, one
                        // hidden and one out of range, realCount is 3 and both arrays shrink to 3.
                        // The point array stays sized for all 5 ticks, two points each.
                        int count = ct.Count;

                        customTickValues = new Double[count];
                        double currentValue;

                        int realCount = 0;

                        customTickColors = new int[count];
                        customTickPoints = new Vector3[count * 2];
                        for (int i = 0; i < count; i++)
                        {
                            if (ct[i].m_bVisible)
                            {
                                currentValue = ct[i].m_dValue;
                                if (axis.m_dMinimum <= currentValue && currentValue <= axis.m_dMaximum)
                                {
                                    customTickColors[realCount] = ct[i].m_color.ToArgb();
                                    customTickValues[realCount++] = currentValue;
                                }
                            }
                        }

                        if (realCount != count)
                        {
                            Array.Resize(ref customTickValues, realCount);
                            Array.Resize(ref customTickColors, realCount);
                        }
                        // The packed values become the axis points. The local reference is dropped
                        // while the colour array is kept for the DirectX 9 line build below.
                        axis.m_renderCache_AxisPoints = customTickValues;
                        customTickValues = null;
                    }
                    else if (useLogScale)
                    {
                        axis.m_renderCache_AxisPoints = axis.CalculateLogDivSpacing();
                    }
                    else
                    {
                        // Linear spacing gets the whole pixel length of the axis on screen,
                        // truncated to an integer, to decide how many divisions fit.
                        axis.m_renderCache_AxisPoints = axis.CalculateLinearDivSpacing(axis.m_dMinimum, axis.m_dMaximum, (int)(diff.Length()));
                        axisPointsTickCount = axis.m_renderCache_AxisPoints.Length;
                        if (axis.m_bAutoFormatLabels)
                        {
                            // To auto-format, the step is the range divided by one less than the
                            // point count, with the count held to at least 2. With a range of 0 to
                            // 100 and 11 points, the step is 10. With 0 or 1 points, the step is
                            // the whole range.
                            int count = 2;
                            if (axis.m_renderCache_AxisPoints != null)
                            {
                                count = axis.m_renderCache_AxisPoints.Length;
                            }
                            if (count < 2)
                            {
                                count = 2;
                            }

                            double tempDiv = 0;

                            axis.CalculateNicedMinorDiv((axis.m_dMaximum - axis.m_dMinimum) / (count - 1), ref minMaxUnit, ref tempDiv, double.NaN);

                            // On this path both Time and DateTime value types take the fitted
                            // format as the time format.
                            if (axis.m_valueType == AxisValueType.Time || axis.m_valueType == AxisValueType.DateTime)
                            {
                                strFormatTime = minMaxUnit;
                            }
                            else
                            {
                                strFormat = minMaxUnit;
                            }
                        }
                    }
                }
                if (axis.m_renderCache_AxisPoints != null)
                {
                    axisPointsTickCount = axis.m_renderCache_AxisPoints.Length;
                }

                // The major grid draw data gets two vertices per tick value, start and end,
                // including values that the loop later skips as out of range.
                int gridVertexCount = (axisPointsTickCount * 2);
                m_rd.Initialize3DVertices(gridVertexCount, DrawDataType3D.GridData, ref axis.m_renderCache_gridLines);

                int gridposition = 0;
                RectangleRD drawnTextSize = RectangleRD.Empty;

                // The major tick colour is used only for standard ticks. For custom ticks it stays
                // 0, since each custom tick carries its own colour.
                int tickStyleArgb = 0;
                if (!axis.m_bCustomTicksEnabled)
                {
                    if (axis.m_majorTickStyle != null)
                    {
                        tickStyleArgb = axis.m_majorTickStyle.m_color.ToArgb();
                    }
                }

                Vector3 drawPoint = new Vector3();
                Vector2 clientDrawPoint = new Vector2();
                float axisDepthOffset = 0;
                float rotatedHeightInc = 0;

                Vector3 currentLineStart = new Vector3();
                Vector3 currentLineEnd = new Vector3();
                // Which tick end carries the labels is decided once, on the first drawn tick, and
                // reused for all ticks, since every tick segment is the same shape shifted along
                // the axis.
                bool useStartDistance = true;
                bool useStartDistanceCalculated = false;
                Vector3 distanceSubtraction = new Vector3();

                int axisPointsGridCount = axis.m_renderCache_AxisPoints.Length;

                // The label angle is converted from degrees to radians for RotatePoint. For
                // example, 90 becomes π/2.
                rotatedHeightInc = (float)((axis.m_dLabelsAngle / 180) * Math.PI);

                // The viewport and view-projection matrix are set before the tick loop, and again
                // after it, only when there is at least one tick value.
                if (0 < axisPointsGridCount)
                {
                    m_rd.SetViewPort(m_view3D.m_viewport);
                    m_view3D.UpdateProjectionMatrixCache();
                    m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.m_viewprojection);
                }

                // customTickIndex walks the custom tick list alongside the axis points. The points
                // were built from the same list, in order, with the same visibility and range
                // filter, so the k-th point value matches the k-th tick that passes the filter.
                int customTickIndex = 0;
                for (int i = 0; i < axisPointsGridCount; i++)
                {
                    double val = axis.m_renderCache_AxisPoints[i];
                    // Values outside the axis range are skipped. They get no vertices and no
                    // label.
                    if (!(axis.m_dMinimum <= val && val <= axis.m_dMaximum))
                        continue;

                    // The value is mapped to a coordinate along the axis length. It replaces the
                    // tick coordinate for the axis dimension, and the other two keep the edge
                    // values.
                    axisDepthOffset = axis.ValueToCoordinate(val, axisLength);

                    if (axis.m_dimension == AxisDimension3D.X)
                    {
                        tickX = axisDepthOffset;
                    }
                    else if (axis.m_dimension == AxisDimension3D.Y)
                    {
                        tickY = axisDepthOffset;
                    }
                    else if (axis.m_dimension == AxisDimension3D.Z)
                    {
                        tickZ = axisDepthOffset;
                    }

                    if (axis.m_bCustomTicksEnabled)
                    {
                        IList<CustomAxisTick> ct = axis.m_CustomTicks;
                        int ctCount = ct.Count;

                        // If the custom list reads as empty, the cache is rebuilt when flagged and
                        // the list is read again.
                        if (ct == null || ctCount < 1)
                        {
                            if (axis.m_bInvalidateCustomTickCache)
                            {
                                axis.InitCustomGridLinesCollection();
                            }
                            ct = axis.m_CustomTicks;
                            ctCount = ct.Count;
                        }

                        CustomAxisTick customShapes = null;
                        // This skips hidden and out-of-range ticks, then takes the next matching
                        // tick and moves the index past it. If the list runs out, customShapes
                        // stays null and the tick is treated as unstyled.
                        while (customTickIndex < ctCount && !(ct[customTickIndex].m_bVisible
                            && axis.m_dMinimum <= ct[customTickIndex].m_dValue && ct[customTickIndex].m_dValue <= axis.m_dMaximum))
                        {
                            customTickIndex++;
                        }
                        if (customTickIndex < ctCount)
                        {
                            customShapes = ct[customTickIndex++];
                        }

                        // A tick styled Tick, Grid or Both is resized from the major tick length
                        // to its own length. This moves the start along Y for X axes or along X
                        // for Y axes, and the end along X for Z axes. With major length 6 and tick
                        // length 10, an X-axis start moves by -4 on Y.
                        if (customShapes != null && (customShapes.m_style == CustomTickStyle.Both
                            || customShapes.m_style == CustomTickStyle.Tick || customShapes.m_style == CustomTickStyle.Grid))
                        {
                            // remake points
                            if (axis.m_dimension == AxisDimension3D.X)
                            {
                                currentLineStart = m_activeView3D.VertexOffsetPosition(new Vector3(majorTickStart.X + tickX, majorTickStart.Y + tickY + startMajor - customShapes.m_iLength, majorTickStart.Z + tickZ), 0.5f);
                                currentLineEnd = m_activeView3D.VertexOffsetPosition(new Vector3(majorTickEnd.X + tickX, majorTickEnd.Y + tickY, majorTickEnd.Z + tickZ), 0.5f);
                            }
                            else if (axis.m_dimension == AxisDimension3D.Y)
                            {
                                currentLineStart = m_activeView3D.VertexOffsetPosition(new Vector3(majorTickStart.X + tickX + startMajor - customShapes.m_iLength, majorTickStart.Y + tickY, majorTickStart.Z + tickZ), 0.5f);
                                currentLineEnd = m_activeView3D.VertexOffsetPosition(new Vector3(majorTickEnd.X + tickX, majorTickEnd.Y + tickY, majorTickEnd.Z + tickZ), 0.5f);
                            }
                            else
                            {
                                currentLineStart = m_activeView3D.VertexOffsetPosition(new Vector3(majorTickStart.X + tickX, majorTickStart.Y + tickY, majorTickStart.Z + tickZ), 0.5f);
                                currentLineEnd = m_activeView3D.VertexOffsetPosition(new Vector3(majorTickEnd.X + tickX - startMajor + customShapes.m_iLength, majorTickEnd.Y + tickY, majorTickEnd.Z + tickZ), 0.5f);
                            }

                            // The write index is read before each update call, so each stored
                            // point lands at the same index as its vertex in the grid draw data.
                            customTickPoints[gridposition] = currentLineStart;
                            m_rd.Update3DDrawDataPoint(ref axis.m_renderCache_gridLines, ref gridposition, ref currentLineStart, customShapes.m_color.ToArgb());
                            customTickPoints[gridposition] = currentLineEnd;
                            m_rd.Update3DDrawDataPoint(ref axis.m_renderCache_gridLines, ref gridposition, ref currentLineEnd, customShapes.m_color.ToArgb());
                        }
                        else
                        {
                            // A custom tick with any other style writes no vertices. Its segment
                            // is still computed, because the label placement below needs both
                            // ends.
                            if (axis.m_dimension == AxisDimension3D.X)
                            {
                                currentLineStart = m_activeView3D.VertexOffsetPosition(new Vector3(majorTickStart.X + tickX, majorTickStart.Y + tickY, majorTickStart.Z + tickZ), 0.5f);
                                currentLineEnd = m_activeView3D.VertexOffsetPosition(new Vector3(majorTickEnd.X + tickX, majorTickEnd.Y + tickY, majorTickEnd.Z + tickZ), 0.5f);
                            }
                            else if (axis.m_dimension == AxisDimension3D.Y)
                            {
                                currentLineStart = m_activeView3D.VertexOffsetPosition(new Vector3(majorTickStart.X + tickX, majorTickStart.Y + tickY, majorTickStart.Z + tickZ), 0.5f);
                                currentLineEnd = m_activeView3D.VertexOffsetPosition(new Vector3(majorTickEnd.X + tickX, majorTickEnd.Y + tickY, majorTickEnd.Z + tickZ), 0.5f);
                            }
                            else
                            {
                                currentLineStart = m_activeView3D.VertexOffsetPosition(new Vector3(majorTickStart.X + tickX, majorTickStart.Y + tickY, majorTickStart.Z + tickZ), 0.5f);
                                currentLineEnd = m_activeView3D.VertexOffsetPosition(new Vector3(majorTickEnd.X + tickX, majorTickEnd.Y + tickY, majorTickEnd.Z + tickZ), 0.5f);
                            }
                        }
                    }
                    else
                    {
                        // A standard tick adds one start vertex and one end vertex in the major
                        // tick colour.
                        currentLineStart = m_activeView3D.VertexOffsetPosition(new Vector3(majorTickStart.X + tickX, majorTickStart.Y + tickY, majorTickStart.Z + tickZ), 0.5f);
                        currentLineEnd = m_activeView3D.VertexOffsetPosition(new Vector3(majorTickEnd.X + tickX, majorTickEnd.Y + tickY, majorTickEnd.Z + tickZ), 0.5f);

                        m_rd.Update3DDrawDataPoint(ref axis.m_renderCache_gridLines, ref gridposition, ref currentLineStart, tickStyleArgb);
                        m_rd.Update3DDrawDataPoint(ref axis.m_renderCache_gridLines, ref gridposition, ref currentLineEnd, tickStyleArgb);
                    }

                    if (axis.m_bLabelsVisible)
                    {
                        if (!useStartDistanceCalculated)
                        {
                            // The label goes at whichever tick end lies farther from the start of
                            // the axis line, measured by squared distance. It is pushed
                            // m_dLabelTickGap further along the tick direction, away from the
                            // axis. With a gap of 5, the label sits 5 units beyond that end.
                            useStartDistance = Vector3.DistanceSquared(lineStart, currentLineStart) > Vector3.DistanceSquared(lineStart, currentLineEnd);

                            useStartDistanceCalculated = true;

                            Vector3 normalVector;
                            if (useStartDistance)
                            {
                                normalVector = currentLineStart - currentLineEnd;
                            }
                            else
                            {
                                normalVector = currentLineEnd - currentLineStart;
                            }

                            normalVector.Normalize();

                            distanceSubtraction = (float)axis.m_dLabelTickGap * normalVector;
                        }

                        // The opposite tick end is projected to client space and passed to
                        // RotatePoint with the label centre, the measured size and the angle. The
                        // returned point is the label's draw position.
                        PointFloat tickEndClient;
                        if (useStartDistance)
                        {
                            drawPoint = currentLineStart + distanceSubtraction;
                            tickEndClient = ExtensionsClass.ToPointFloat(m_activeView3D.PositionToClient(currentLineEnd, false));
                        }
                        else
                        {
                            drawPoint = currentLineEnd + distanceSubtraction;
                            tickEndClient = ExtensionsClass.ToPointFloat(m_activeView3D.PositionToClient(currentLineStart, false));
                        }

                        clientDrawPoint = m_activeView3D.PositionToClient(drawPoint, false);
                        // A custom label for the value takes priority. A null or empty one falls
                        // back to the value formatted with the time and number formats chosen
                        // above.
                        string axisLabel = axis.GetCustomLabel(val);

                        if (axisLabel == null || axisLabel.Length == 0)
                        {
                            axisLabel = axis.FormatAxisValue(val, strFormatTime, strFormat, true);
                        }

                        PointFloat middlePoint = new PointFloat(clientDrawPoint.X, clientDrawPoint.Y);

                        RectangleRD textMeasured = m_measureText(axisLabel, forcedAppearance);

                        PointFloat point = RotatePoint(middlePoint, tickEndClient, textMeasured, rotatedHeightInc);

                        // Each label is queued as a centred text item on the axis's label list.
                        // Drawing it is left to the caller, which receives this list.
                        axis.m_renderCache_drawPositions.Add(new BatchTextDrawItem(axis, null, axisLabel, point, forcedAppearance, axis.m_fontColorCache, Alignment.Center, Alignment.Center, axis.m_dLabelsAngle, ref drawnTextSize));
                    }
                }

                if (0 < axisPointsGridCount)
                {
                    m_rd.SetViewPort(m_view3D.m_viewport);
                    m_view3D.UpdateProjectionMatrixCache();
                    m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.m_viewprojection);
                }

                // With custom ticks under DirectX 9, the grid vertex data is replaced by a line
                // draw data built from the stored tick points. Each tick's colour is copied to
                // both of its points, and the old grid draw data is disposed first.
                if (axis.m_bCustomTicksEnabled && m_rd.GetDirectX() == DirectX.DirectX9)
                {
                    ColorRD[] colors = new ColorRD[customTickPoints.Length];

                    for (int i = 0; i < customTickColors.Length; i++)
                    {
                        colors[i * 2] = (ColorRD)customTickColors[i];
                        colors[i * 2 + 1] = (ColorRD)customTickColors[i];
                    }

                    DrawData customTickDrawData = m_rd.MakeLineDrawData3D(customTickPoints, true, 1, LineOptimization.None, LinePattern.Solid, 1,
                        LineAntialias.Normal, colors, LineJointMitering.Bevel);

                    ExtensionsClass.DisposeDrawData(axis.m_renderCache_gridLines);
                    axis.m_renderCache_gridLines = customTickDrawData;
                }
                // Minor ticks are built only when a visible minor style exists and custom ticks
                // are off. Their values are derived from the major tick values, with two vertices
                // per value and out-of-range values skipped, as for major ticks.
                if (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
                {
                    axis.m_renderCache_gridPoints = CalculateMinorGridLines(axis.m_renderCache_AxisPoints, axis);

                    int minorPointCount = axis.m_renderCache_gridPoints.Length;

                    m_rd.Initialize3DVertices(minorPointCount * 2, DrawDataType3D.GridData, ref axis.m_renderCache_gridLinesMinor);

                    double minorValue = 0;
                    int position = 0;

                    int tickMinorArgb = axis.m_minorTickStyle.m_color.ToArgb();
                    for (int i = 0; i < minorPointCount; i++)
                    {
                        minorValue = axis.m_renderCache_gridPoints[i];

                        if (!(axis.m_dMinimum <= minorValue && minorValue <= axis.m_dMaximum))
                            continue;

                        axisDepthOffset = axis.ValueToCoordinate(minorValue, axisLength);

                        if (axis.m_dimension == AxisDimension3D.X)
                        {
                            tickX = axisDepthOffset;
                        }
                        else if (axis.m_dimension == AxisDimension3D.Y)
                        {
                            tickY = axisDepthOffset;
                        }
                        else if (axis.m_dimension == AxisDimension3D.Z)
                        {
                            tickZ = axisDepthOffset;
                        }

                        currentLineStart = m_activeView3D.VertexOffsetPosition(new Vector3(minorTickStart.X + tickX, minorTickStart.Y + tickY, minorTickStart.Z + tickZ), 0.5f);
                        currentLineEnd = m_activeView3D.VertexOffsetPosition(new Vector3(minorTickEnd.X + tickX, minorTickEnd.Y + tickY, minorTickEnd.Z + tickZ), 0.5f);

                        m_rd.Update3DDrawDataPoint(ref axis.m_renderCache_gridLinesMinor, ref position, ref currentLineStart, tickMinorArgb);
                        m_rd.Update3DDrawDataPoint(ref axis.m_renderCache_gridLinesMinor, ref position, ref currentLineEnd, tickMinorArgb);
                    }
                }

                if (axis.m_title != null)
                {
                    if (axis.m_title.m_bVisible)
                    {
                        // The title runs parallel to the axis line, moved by the title offset. Its
                        // angle comes from the projected ends: the radian angle is turned into
                        // degrees with the sign flipped, then the title's own angle is added.
                        Vector3 upPoint = lineStart + labelStart;
                        Vector3 downPoint = lineEnd + labelStart;

                        Vector2 upPointCL = m_activeView3D.PositionToClient(upPoint, false);
                        Vector2 downPointCL = m_activeView3D.PositionToClient(downPoint, false);

                        double angle = (((-180) * MathRoutines.CalculateAngle(new PointFloat(upPointCL.X, upPointCL.Y), new PointFloat(downPointCL.X, downPointCL.Y))) / Math.PI) + axis.m_title.m_dAngle;
                        // Unless upside-down text is allowed, the angle is brought into 0..360 and
                        // flipped by 180 between 90 and 270. For example, -135 becomes 225 and
                        // then 45.
                        if (!axis.m_title.m_bAllowUpsideDown)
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

                        Vector3 startLocation = new Vector3();
                        // Beginning alignments anchor the title at the offset line start, End
                        // alignments at its end, and any other value at the midpoint.
                        if (axis.m_title.m_alignment == AxisTitleAlignment3D.InsideBeginning
                            || axis.m_title.m_alignment == AxisTitleAlignment3D.OutsideBeginning)
                        {
                            startLocation = upPoint;
                        }
                        else if (axis.m_title.m_alignment == AxisTitleAlignment3D.InsideEnd
                            || axis.m_title.m_alignment == AxisTitleAlignment3D.OutsideEnd)
                        {
                            startLocation = downPoint;
                        }
                        else
                        {
                            startLocation = (upPoint + downPoint) / 2;
                        }

                        // The title text is measured only while its cached size is empty. A size
                        // already measured is reused, even if the text or font has changed since.
                        if (axis.m_title.m_dataCacheSize == RectangleRD.Empty)
                        {
                            axis.m_title.m_dataCacheSize = m_measureText(axis.m_title.m_strTitleText, axis.m_title.m_font);
                        }


                        Vector2 middlePoint = m_activeView3D.PositionToClient(startLocation, false);
                        PointFloat point = new PointFloat(middlePoint.X, middlePoint.Y);

                        axis.m_renderCache_title = new BatchTextDrawItem(axis.m_title, axis.m_title, axis.m_title.m_strTitleText, point, axis.m_title.m_font,
                            axis.m_title.m_color, Alignment.Center, Alignment.Center, angle, ref axis.m_title.m_dataCacheSize);

                        // The angle and a drawn rectangle centred on the anchor point are stored
                        // on the title. For example, a size of 80×20 at (200,100) gives a
                        // rectangle at (160,90).
                        axis.m_title.m_dataCacheAngle = angle;
                        axis.m_title.m_dataCacheDrawnRect.X = (int)(point.X - axis.m_title.m_dataCacheSize.Width / 2);
                        axis.m_title.m_dataCacheDrawnRect.Y = (int)(point.Y - axis.m_title.m_dataCacheSize.Height / 2);
                        axis.m_title.m_dataCacheDrawnRect.Width = (int)axis.m_title.m_dataCacheSize.Width;
                        axis.m_title.m_dataCacheDrawnRect.Height = (int)axis.m_title.m_dataCacheSize.Height;

                        // A fresh shadow list is made from the new title item, so shadows follow
                        // its position and angle.
                        axis.m_renderCache_titleShadow = new System.Collections.Generic.List<BatchTextDrawItem>();
                        axis.m_renderCache_titleShadow.AddRange(axis.m_title.m_shadow.MakeShadowItems(axis.m_renderCache_title));
                    }
                }

                if (axis.m_units != null)
                {
                    if (axis.m_units.m_bVisible)
                    {
                        // Units use the same steps as the title, with the units offset. Their
                        // angle is always kept upright, with no upside-down option. No drawn
                        // rectangle is stored for the units.
                        Vector3 upPoint = lineStart + labelEnd;
                        Vector3 downPoint = lineEnd + labelEnd;

                        Vector2 upPointCL = m_activeView3D.PositionToClient(upPoint, false);
                        Vector2 downPointCL = m_activeView3D.PositionToClient(downPoint, false);

                        double angle = (((-180) * MathRoutines.CalculateAngle(new PointFloat(upPointCL.X, upPointCL.Y), new PointFloat(downPointCL.X, downPointCL.Y))) / Math.PI) + axis.m_units.m_dAngle;

                        if (angle < 0)
                        {
                            angle += 360;
                        }

                        if (angle > 90 && angle < 270)
                        {
                            angle -= 180;
                        }

                        Vector3 startLocation = new Vector3();
                        if (axis.m_units.m_alignment == AxisTitleAlignment3D.InsideBeginning
                            || axis.m_units.m_alignment == AxisTitleAlignment3D.OutsideBeginning)
                        {
                            startLocation = upPoint;
                        }
                        else if (axis.m_units.m_alignment == AxisTitleAlignment3D.InsideEnd
                            || axis.m_units.m_alignment == AxisTitleAlignment3D.OutsideEnd)
                        {
                            startLocation = downPoint;
                        }
                        else
                        {
                            startLocation = (upPoint + downPoint) / 2;
                        }

                        if (axis.m_units.m_dataCacheSize == RectangleRD.Empty)
                        {
                            axis.m_units.m_dataCacheSize = m_measureText(axis.m_units.m_strTitleText, axis.m_units.m_font);
                        }


                        Vector2 middlePoint = m_activeView3D.PositionToClient(startLocation, false);
                        PointFloat point = new PointFloat(middlePoint.X, middlePoint.Y);

                        axis.m_renderCache_units = new BatchTextDrawItem(axis.m_units, axis.m_units, axis.m_units.m_strTitleText, point, axis.m_units.m_font,
                            axis.m_units.m_color, Alignment.Center, Alignment.Center, angle, ref axis.m_units.m_dataCacheSize);

                        axis.m_renderCache_unitsShadow = new System.Collections.Generic.List<BatchTextDrawItem>();
                        axis.m_renderCache_unitsShadow.AddRange(axis.m_units.m_shadow.MakeShadowItems(axis.m_renderCache_units));
                    }
                }

                // Once rebuilt, the invalid flags are cleared. The previous draw data is disposed
                // before the new objects take its place, so each cached slot keeps exactly one
                // live object.
                axis.m_dataCacheInvalidated = false;
                DrawData.Dispose(axis.m_renderCache_drawAxis);
                DrawData.Dispose(axis.m_renderCache_drawNib1);
                DrawData.Dispose(axis.m_renderCache_drawNib2);

                axis.m_renderCache_drawAxis = axisDD;
                axis.m_renderCache_drawNib1 = axisNib1DD;
                axis.m_renderCache_drawNib2 = axisNib2DD;

                if (axis.m_title != null)
                {
                    axis.m_title.m_dataCacheInvalidated = false;
                }
            }

            // The title colour is set on every call, cached or not. It takes the highlight colour
            // while the title has a highlight mode and holds the mouse focus, and its own colour
            // otherwise.
            if ((axis != null) && (axis.m_title != null) && (axis.m_renderCache_title != null))
            {
                if ((axis.m_title.m_mouseHighlight != MouseOverHighlight.Off && m_view3D.m_mouseTracker.m_focusObject == axis.m_title))
                {
                    axis.m_renderCache_title.m_color = GetHighlightedColor(axis.m_title);
                }
                else
                {
                    axis.m_renderCache_title.m_color = axis.m_title.m_color;
                }
            }

            // Alpha blending with source alpha and inverse source alpha is set for the bar, nibs
            // and tick lines drawn next.
            m_rd.EnableAntiAlias(true);
            m_rd.SetRenderState(RenderState.BlendOperationAlpha, BlendOperation.Add);
            m_rd.SetRenderState(RenderState.BlendOperation, BlendOperation.Add);
            m_rd.SetRenderState(RenderState.DestinationBlendAlpha, BlendOption.InvSourceAlpha);
            m_rd.SetRenderState(RenderState.DestinationBlend, BlendOption.InvSourceAlpha);
            m_rd.SetRenderState(RenderState.SourceBlendAlpha, BlendOption.SourceAlpha);
            m_rd.SetRenderState(RenderState.SourceBlend, BlendOption.SourceAlpha);

            Draw3DTextureAxis(false);
            // The bar is drawn first, then the nibs when scaling is allowed. Minor ticks are drawn
            // under the same condition used to build them. The major grid, including any custom
            // ticks, is drawn only when the major tick style exists and is visible.
            m_rd.DrawWith3DDrawData(axis.m_renderCache_drawAxis);

            if (axis.m_bAllowMouseScaling)
            {
                m_rd.DrawWith3DDrawData(axis.m_renderCache_drawNib1);
                m_rd.DrawWith3DDrawData(axis.m_renderCache_drawNib2);
            }

            if (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
            {
                m_rd.DrawWith3DDrawData(axis.m_renderCache_gridLinesMinor);
            }
            if (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
            {
                m_rd.DrawWith3DDrawData(axis.m_renderCache_gridLines);
            }

            // For the title and units boxes, colour blending switches to source One with
            // destination Zero, so new pixels replace what is under them.
            m_rd.SetRenderState(RenderState.DestinationBlendAlpha, BlendOption.InvSourceAlpha);
            m_rd.SetRenderState(RenderState.DestinationBlend, BlendOption.Zero);
            m_rd.SetRenderState(RenderState.SourceBlendAlpha, BlendOption.One);
            m_rd.SetRenderState(RenderState.SourceBlend, BlendOption.One);

            // 2D drawing is set up once, before the first box. Each box is centred on its text
            // item's location, sized from the cached text size and rotated by the item's angle.
            bool initialized = false;
            if (axis.m_renderCache_title != null && axis.m_title != null)
            {
                m_rd.InitializeXYDraw();
                initialized = true;

                RectangleRD rectangle = new RectangleRD((axis.m_renderCache_title.m_pnLocation.X - axis.m_title.m_dataCacheSize.Width / 2), (axis.m_renderCache_title.m_pnLocation.Y - axis.m_title.m_dataCacheSize.Height / 2), axis.m_title.m_dataCacheSize.Width, axis.m_title.m_dataCacheSize.Height);
                DrawBoxXY(rectangle, new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, RectangleRD.Empty, axis.m_renderCache_title.m_dAngle, axis.m_title.m_border.m_style, (float)axis.m_title.m_border.m_dWidth, axis.m_title.m_border.m_fillStyle, axis.m_title.m_border.m_glow, false);
            }

            if (axis.m_renderCache_units != null && axis.m_units != null)
            {
                if (!initialized)
                {
                    m_rd.InitializeXYDraw();
                }
                initialized = true;

                RectangleRD rectangle = new RectangleRD((axis.m_renderCache_units.m_pnLocation.X - axis.m_units.m_dataCacheSize.Width / 2), (axis.m_renderCache_units.m_pnLocation.Y - axis.m_units.m_dataCacheSize.Height / 2), axis.m_units.m_dataCacheSize.Width, axis.m_units.m_dataCacheSize.Height);
                DrawBoxXY(rectangle, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, RectangleRD.Empty, axis.m_renderCache_units.m_dAngle, axis.m_units.m_border.m_style, (float)axis.m_units.m_border.m_dWidth, axis.m_units.m_border.m_fillStyle, axis.m_units.m_border.m_glow, false);
            }
            // After any 2D box drawing, the standard view and projection matrices, the z-buffer
            // and lighting are set again for the 3D drawing that follows.
            if (initialized)
            {
                m_rd.SetTransform(TransformState.View, m_view3D.m_camera.m_matrixViewStandard);
                m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.m_matrixProjectionStandard);

                m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
                m_rd.SetRenderState(RenderState.Lighting, true);
            }

            Draw3DTextureAxis(true);

            // The outputs are the axis's cached objects from this or an earlier rebuild. The label
            // list is the same instance that the next rebuild clears and refills.
            labelDrawItems = axis.m_renderCache_drawPositions;
            titleDrawItem = axis.m_renderCache_title;
            unitsDrawItem = axis.m_renderCache_units;
            titleDrawItemShadows = axis.m_renderCache_titleShadow;
            unitsDrawItemShadows = axis.m_renderCache_unitsShadow;
        }

        #endregion
    }

    #endregion
}
