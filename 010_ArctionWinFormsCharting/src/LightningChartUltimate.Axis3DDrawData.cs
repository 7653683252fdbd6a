/*
 * Builds and renders the geometry of one 3D chart axis: the body, the two drag nibs, the major and
 * minor ticks, the value labels, and the title and units items. CreateAxisDrawData3D rebuilds this
 * data only when the axis or its title is flagged for update, or while a blinking mouse highlight
 * is active. Otherwise it reuses the draw data and text items cached on the axis. A rebuild picks
 * the box edge the axis runs along and computes tick and label geometry through
 * GetTickCalculations and the renderer in m_rd. It then caches the results on the axis and swaps
 * in the new renderer objects. Every call then draws the body, nibs, ticks and title/units
 * backgrounds under fixed blend states and hands the cached text items back through the out
 * parameters.
 */
using System;
using System.Collections.Generic;

using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;

using Vector2 = SharpDX.Vector2;
using Vector3 = SharpDX.Vector3;
using BoundingBox = SharpDX.BoundingBox;
using Plane = SharpDX.Plane;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// Creates the draw data of a 3D axis and draws it.
        /// </summary>
        /// <param name="axis">Axis to draw.</param>
        /// <param name="labelsData">Value label draw items.</param>
        /// <param name="unitsDrawItem">Units draw item.</param>
        /// <param name="unitsShadowItems">Units shadow draw items.</param>
        /// <param name="titleDrawItem">Title draw item.</param>
        /// <param name="titleShadowItems">Title shadow draw items.</param>
        private void CreateAxisDrawData3D(Axis3DBase axis,
            out List<BatchTextDrawItem> labelsData,
            out BatchTextDrawItem unitsDrawItem,
            out List<BatchTextDrawItem> unitsShadowItems,
            out BatchTextDrawItem titleDrawItem,
            out List<BatchTextDrawItem> titleShadowItems
            )
        {
            // C# requires every out parameter to be assigned before any return, so all five start
            // as null; the early exits below return them in this state or with cached values.
            labelsData = null;
            unitsDrawItem = null;
            unitsShadowItems = null;
            titleDrawItem = null;
            titleShadowItems = null;

            #region parameter check

            // Without a 3D view there is nothing to attach the axis to, so the call logs a
            // debug-level null-reference message and returns with every output null.
            if (m_view3D == null)
            {
                LogMessage(MessageSeverity.Debug, MessageType.NullReference,
                    m_view3D, Strings.NullView, null, false, null);
                return;
            }

            #endregion

            if (axis != null)
            {
                // The axis is bound to the current 3D view before any of its geometry is read, so
                // later lookups on the axis resolve against this view.
                axis.SetOwnerView(m_view3D);
            }

            // When there is no active view, nothing is rebuilt or drawn; the title and units items
            // cached by an earlier pass are returned as they are, and labels are returned as null.
            if (ActiveView3D == null)
            {
                labelsData = null;
                unitsDrawItem = axis.m_units1DrawItem;
                unitsShadowItems = axis.m_units1ShadowDrawItem;
                titleDrawItem = axis.m_axisTitle1DrawItem;
                titleShadowItems = axis.m_title1ShadowDrawItem;
                return;
            }

            bool updateRequired;
            // Cache check: the geometry is reused only when the axis is not flagged, body draw
            // data already exists, and the title (if any) is not flagged. Any of the three failing
            // forces a full rebuild.
            if (!axis.AxisNeedsUpdate && axis.m_axisBodyDrawData != null &&
                (axis.m_title == null || !axis.m_title.NeedsUpdate))
            {
                // Even with valid cached data, a blinking highlight under mouse interaction forces
                // a rebuild on every call, because the blink colour is baked into the body and nib
                // draw data created below.
                updateRequired = axis.m_bMouseInteraction && axis.m_mouseHighlight == MouseOverHighlight.Blink;
            }
            else
            {
                updateRequired = true;
            }

            if (updateRequired)
            {
                // The eight corners of the active view's bounding box supply the start and end
                // points of whichever edge the axis is placed on.
                BoxCorners bounds = ActiveView3D.GetBoxCorners();

                #region Init variables

                // Previously cached title and units items are dropped here, so a title or units
                // object that is now hidden or null produces no stale item. They are only
                // recreated further down when visible.
                unitsDrawItem = null;
                titleDrawItem = null;
                unitsShadowItems = null;
                titleShadowItems = null;
                axis.m_axisTitle1DrawItem = null;
                axis.m_title1ShadowDrawItem = null;
                axis.m_units1DrawItem = null;
                axis.m_units1ShadowDrawItem = null;
                // These placeholders only satisfy the out arguments of Initialize3DAxisDrawData,
                // which replaces all three with the renderer's body and nib objects.
                object abdd = new object();
                object andd1 = new object();
                object andd2 = new object();
                // Value label items are rebuilt from scratch on every rebuild, so the list is
                // emptied before the tick loop appends to it.
                axis.m_labelDrawItems.Clear();

                // Colours are handed to the renderer as packed ARGB integers. Both nibs start from
                // the drag-nib colour and may be overridden by the highlight logic below.
                int axisBodyColor = axis.m_axisColor.ToArgb();
                int axisNib1Color = axis.m_axisDragNib.m_color.ToArgb();
                int axisNib2Color = axis.m_axisDragNib.m_color.ToArgb();
                int axisNibOutlineColor = 6;

                //highlight styles
                if (axis.m_mouseHighlight != MouseOverHighlight.None)
                {
                    // A part counts as highlighted if either the general highlight field or the
                    // nib-specific highlight field names it. Nib1 maps to the front line, Nib2 to
                    // the top line.
                    bool bFrontLine = axis.m_Highlight == Axis3DBase.HighlightPart.Nib1 || axis.m_NibHighlight == Axis3DBase.NibHighlightPart.Nib1;
                    bool bTopLine = axis.m_Highlight == Axis3DBase.HighlightPart.Nib2 || axis.m_NibHighlight == Axis3DBase.NibHighlightPart.Nib2;
                    bool bAxisBdy = axis.m_Highlight == Axis3DBase.HighlightPart.Body || axis.m_NibHighlight == Axis3DBase.NibHighlightPart.Body;

                    if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        // m_blinkCounter advances once per rebuild pass while blinking, which
                        // under the cache check above means once per call during mouse
                        // interaction.
                        m_blinkCounter++;

                        // Only one nib is recoloured per pass, and Nib1 is checked first, so if
                        // both flags are set, nib 1 wins. A nib is never recoloured when the nib
                        // highlight points at the body.
                        if (bFrontLine && (axis.m_NibHighlight != Axis3DBase.NibHighlightPart.Body))
                        {
                            axisNib1Color = m_blinkHighlightColor.ToArgb();
                        }
                        else if (bTopLine && (axis.m_NibHighlight != Axis3DBase.NibHighlightPart.Body))
                        {
                            axisNib2Color = m_blinkHighlightColor.ToArgb();
                        }
                        if (bAxisBdy)
                        {
                            // The body takes the highlight colour only when the nib highlight does
                            // not point at either nib. For example, m_Highlight == Body with
                            // m_NibHighlight == Nib1 keeps the normal body colour.
                            if ((axis.m_NibHighlight != Axis3DBase.NibHighlightPart.Nib2) && (axis.m_NibHighlight != Axis3DBase.NibHighlightPart.Nib1))
                                axisBodyColor = m_blinkHighlightColor.ToArgb();
                        }
                    }
                    else
                    {
                        // Non-blinking highlight styles follow the same selection rules as the
                        // blink branch, but use the fixed simple highlight gradient colour instead
                        // of the blink colour.
                        if (bFrontLine && (axis.m_NibHighlight != Axis3DBase.NibHighlightPart.Body))
                        {
                            axisNib1Color = DefaultColors.SimpleHighlightGradient.ToArgb();
                        }
                        else if (bTopLine && (axis.m_NibHighlight != Axis3DBase.NibHighlightPart.Body))
                        {
                            axisNib2Color = DefaultColors.SimpleHighlightGradient.ToArgb();
                        }
                        if (bAxisBdy)
                        {
                            if ((axis.m_NibHighlight != Axis3DBase.NibHighlightPart.Nib2) && (axis.m_NibHighlight != Axis3DBase.NibHighlightPart.Nib1))
                                axisBodyColor = DefaultColors.SimpleHighlightGradient.ToArgb();
                        }
                    }
                }

                float axisLength = 0;
                int zPerpendicularOptimization;

                // The renderer creates fresh body and nib draw data from the chosen colours and
                // the reversed flag. These new objects stay local until the end of the rebuild,
                // where they replace the axis's previous ones.
                m_rd.Initialize3DAxisDrawData(
                    axisBodyColor,
                    axisNib1Color,
                    axisNib2Color,
                    axisNibOutlineColor,
                    axis.m_bReversed,
                    out abdd,
                    out andd1,
                    out andd2);

                zPerpendicularOptimization = 0;
                #endregion

                #region Initialize Variables

                // hp1 holds the two fixed coordinates of the chosen box edge. The coordinate along
                // the axis is filled in per tick inside the tick loops.
                Vector3 hp1 = new Vector3();
                Vector3 start = new Vector3();
                Vector3 end = new Vector3();
                Vector3 offsetTitle = new Vector3();
                Vector3 unitsOffset = new Vector3();

                // The axis thickness serves both as the body width passed to GetTickCalculations
                // and as the basis of offsetend. For example, a thickness of 4 gives offsetend -4
                // for the shifting alignment, -2 for AtCorner and 0 otherwise.
                float unitsThickness = (float)axis.m_dAxisThickness;
                float offsetend = 0;
                float labelOffset = 0;
                float labelTickOffset = 0;
                float majorTickLength = 0;
                float minorTickLength = 0;

                // The Outside alignments of title and units flip the sign of their offset vectors
                // in each placement branch below, pushing the text to the opposite side of the
                // edge.
                bool bTitleBeginOutside = false;
                bool bUnitsBeginOutside = false;

                float titleOffsetFloat = 0;
                float unitsOffsetFloat = 0;

                // Title and units alignment and distance are read only inside this block. When
                // m_title is null, the units keep a zero offset and the non-outside direction even
                // if m_units is set.
                if (axis.m_title != null)
                {
                    if (axis.m_title != null)
                    {
                        bTitleBeginOutside = (axis.m_title.Alignment == AxisTitleAlignment3D.OutsideBeginning ||
                            axis.m_title.Alignment == AxisTitleAlignment3D.OutsideCenter ||
                            axis.m_title.Alignment == AxisTitleAlignment3D.OutsideEnd);

                        titleOffsetFloat = (float)axis.m_title.m_dDistanceToAxis;
                    }

                    if (axis.m_units != null)
                    {
                        bUnitsBeginOutside = (axis.m_units.Alignment == AxisTitleAlignment3D.OutsideBeginning ||
                            axis.m_units.Alignment == AxisTitleAlignment3D.OutsideCenter ||
                            axis.m_units.Alignment == AxisTitleAlignment3D.OutsideEnd);

                        unitsOffsetFloat = (float)axis.m_units.m_dDistanceToAxis;
                    }
                }

                // A missing tick style leaves its length at 0, so GetTickCalculations receives
                // zero-length templates for that tick kind.
                if (axis.m_majorTickStyle != null)
                {
                    majorTickLength = axis.m_majorTickStyle.m_iLineLength;
                }
                if (axis.m_minorTickStyle != null)
                {
                    minorTickLength = axis.m_minorTickStyle.m_iLineLength;
                }

                // XY is only the starting value; every placement branch below assigns the plane
                // that matches its orientation setting.
                Plane3D plane = Plane3D.XY;

                #endregion

                // X axis: the edge runs from a left corner to the matching right corner, so hp1
                // takes Y and Z from the edge and X varies per tick over the view's X dimension.
                if (axis.m_dimension == AxisDimension3D.X)
                {
                    AxisX3D axisX = (AxisX3D)axis;
                    axisLength = ActiveView3D.m_dimensions.m_fX;
                    // In every placement branch below, the alignment value that shifts the body by
                    // a full thickness matches the label-offset helper that is called. Inside
                    // pairs with GetInsideLabelOffsets and Outside with GetOutsideLabelOffsets.
                    // AtCorner always shifts by half the thickness.
                    if (axisX.m_location == AxisXLocation3D.TopFront)
                    {
                        start = bounds.TopFrontLeft;
                        end = bounds.TopFrontRight;
                        hp1.Y = bounds.TopFrontLeft.Y;
                        hp1.Z = bounds.TopFrontLeft.Z;
                        if (axisX.m_orientationPlane == AxisOrientationPlane3D.XY)
                        {
                            // Top-front edge in the XY plane: Inside alignment shifts the body,
                            // labels use inside offsets, and outside-aligned title or units move
                            // toward +Y.
                            plane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetInsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Inside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, titleOffsetFloat, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, -titleOffsetFloat, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, unitsOffsetFloat, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, -unitsOffsetFloat, 0);
                            }
                        }
                        else
                        {
                            // Any orientation other than XY is treated as XZ for an X axis. On the
                            // top-front edge, Outside alignment shifts the body, labels use
                            // outside offsets, and outside-aligned title or units move toward -Z.
                            plane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetOutsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Outside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, 0, -titleOffsetFloat);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, 0, titleOffsetFloat);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, 0, -unitsOffsetFloat);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, 0, unitsOffsetFloat);
                            }
                        }
                    }
                    else if (axisX.m_location == AxisXLocation3D.TopBack)
                    {
                        // Top-back edge: both orientation planes use inside label offsets and
                        // shift the body for Inside alignment.
                        start = bounds.TopBackLeft;
                        end = bounds.TopBackRight;
                        hp1.Y = bounds.TopBackLeft.Y;
                        hp1.Z = bounds.TopBackLeft.Z;
                        if (axisX.m_orientationPlane == AxisOrientationPlane3D.XY)
                        {
                            // In the XY plane, outside-aligned title or units move toward +Y, the
                            // same direction as on the top-front edge.
                            plane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetInsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Inside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, titleOffsetFloat, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, -titleOffsetFloat, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, unitsOffsetFloat, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, -unitsOffsetFloat, 0);
                            }
                        }
                        else
                        {
                            // In the XZ plane on the back edge, outside-aligned text moves toward
                            // +Z, the reverse of the top-front XZ case.
                            plane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetInsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Inside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, 0, titleOffsetFloat);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, 0, -titleOffsetFloat);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, 0, unitsOffsetFloat);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, 0, -unitsOffsetFloat);
                            }
                        }
                    }
                    else if (axisX.m_location == AxisXLocation3D.BottomFront)
                    {
                        // Bottom-front edge: both planes use outside label offsets and shift the
                        // body for Outside alignment.
                        start = bounds.BottomFrontLeft;
                        end = bounds.BottomFrontRight;
                        hp1.Y = bounds.BottomFrontLeft.Y;
                        hp1.Z = bounds.BottomFrontLeft.Z;
                        if (axisX.m_orientationPlane == AxisOrientationPlane3D.XY)
                        {
                            // Outside-aligned title or units move toward -Y, mirroring the +Y used
                            // on the top edges.
                            plane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetOutsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Outside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, -titleOffsetFloat, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, titleOffsetFloat, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, -unitsOffsetFloat, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, unitsOffsetFloat, 0);
                            }
                        }
                        else
                        {
                            // In the XZ plane, outside-aligned text moves toward -Z, the same as
                            // on the top-front edge.
                            plane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetOutsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Outside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, 0, -titleOffsetFloat);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, 0, titleOffsetFloat);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, 0, -unitsOffsetFloat);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, 0, unitsOffsetFloat);
                            }
                        }
                    }
                    else if (axisX.m_location == AxisXLocation3D.BottomBack)
                    {
                        // Bottom-back edge: the XY plane uses outside offsets and the XZ plane
                        // inside offsets, so the two orientations differ here.
                        start = bounds.BottomBackLeft;
                        end = bounds.BottomBackRight;
                        hp1.Y = bounds.BottomBackLeft.Y;
                        hp1.Z = bounds.BottomBackLeft.Z;
                        if (axisX.m_orientationPlane == AxisOrientationPlane3D.XY)
                        {
                            // XY plane: the body shifts for Outside alignment, and outside-aligned
                            // text moves toward -Y.
                            plane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetOutsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Outside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, -titleOffsetFloat, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, titleOffsetFloat, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, -unitsOffsetFloat, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, unitsOffsetFloat, 0);
                            }
                        }
                        else
                        {
                            // XZ plane: the body shifts for Inside alignment, and outside-aligned
                            // text moves toward +Z, matching the top-back XZ case.
                            plane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetInsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Inside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, 0, titleOffsetFloat);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, 0, -titleOffsetFloat);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, 0, unitsOffsetFloat);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, 0, -unitsOffsetFloat);
                            }
                        }
                    }
                }
                else if (axis.m_dimension == AxisDimension3D.Y)
                {
                    AxisY3D axisY = (AxisY3D)axis;
                    axisLength = ActiveView3D.m_dimensions.m_fY;
                    // Front-left vertical edge: both planes use outside offsets. Outside-aligned
                    // text moves toward -X in the XY plane and toward -Z in the YZ plane.
                    if (axisY.m_location == AxisYLocation3D.FrontLeft)
                    {
                        start = bounds.BottomFrontLeft;
                        end = bounds.TopFrontLeft;
                        hp1.X = bounds.TopFrontLeft.X;
                        hp1.Z = bounds.TopFrontLeft.Z;
                        if (axisY.m_orientationPlane == AxisOrientationPlane3D.XY)
                        {
                            plane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetOutsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Outside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(-titleOffsetFloat, 0, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(titleOffsetFloat, 0, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(-unitsOffsetFloat, 0, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(unitsOffsetFloat, 0, 0);
                            }
                        }
                        else
                        {
                            plane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetOutsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Outside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, 0, -titleOffsetFloat);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, 0, titleOffsetFloat);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, 0, -unitsOffsetFloat);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, 0, unitsOffsetFloat);
                            }
                        }
                    }
                    else if (axisY.m_location == AxisYLocation3D.FrontRight)
                    {
                        start = bounds.BottomFrontRight;
                        end = bounds.TopFrontRight;
                        hp1.X = bounds.TopFrontRight.X;
                        hp1.Z = bounds.TopFrontRight.Z;
                        if (axisY.m_orientationPlane == AxisOrientationPlane3D.XY)
                        {
                            plane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetInsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Inside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(titleOffsetFloat, 0, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(-titleOffsetFloat, 0, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(unitsOffsetFloat, 0, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(-unitsOffsetFloat, 0, 0);
                            }
                        }
                        else
                        {
                            plane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetOutsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Outside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, 0, -titleOffsetFloat);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, 0, titleOffsetFloat);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, 0, -unitsOffsetFloat);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, 0, unitsOffsetFloat);
                            }
                        }
                    }
                    else if (axisY.m_location == AxisYLocation3D.BackLeft)
                    {
                        start = bounds.BottomBackLeft;
                        end = bounds.TopBackLeft;
                        hp1.X = bounds.TopBackLeft.X;
                        hp1.Z = bounds.TopBackLeft.Z;
                        if (axisY.m_orientationPlane == AxisOrientationPlane3D.XY)
                        {
                            plane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetOutsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Outside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(-titleOffsetFloat, 0, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(titleOffsetFloat, 0, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(-unitsOffsetFloat, 0, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(unitsOffsetFloat, 0, 0);
                            }
                        }
                        else
                        {
                            plane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetInsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Inside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, 0, titleOffsetFloat);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, 0, -titleOffsetFloat);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, 0, unitsOffsetFloat);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, 0, -unitsOffsetFloat);
                            }
                        }
                    }
                    else if (axisY.m_location == AxisYLocation3D.BackRight)
                    {
                        start = bounds.BottomBackRight;
                        end = bounds.TopBackRight;
                        hp1.X = bounds.TopBackRight.X;
                        hp1.Z = bounds.TopBackRight.Z;
                        if (axisY.m_orientationPlane == AxisOrientationPlane3D.XY)
                        {
                            plane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetInsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Inside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(titleOffsetFloat, 0, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(-titleOffsetFloat, 0, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(unitsOffsetFloat, 0, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(-unitsOffsetFloat, 0, 0);
                            }
                        }
                        else
                        {
                            plane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetInsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Inside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, 0, titleOffsetFloat);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, 0, -titleOffsetFloat);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, 0, unitsOffsetFloat);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, 0, -unitsOffsetFloat);
                            }
                        }
                    }
                }
                else if (axis.m_dimension == AxisDimension3D.Z)
                {
                    AxisZ3D axisZ = (AxisZ3D)axis;
                    axisLength = ActiveView3D.m_dimensions.m_fZ;
                    // Top-left depth edge: the XZ plane uses outside offsets with outside text
                    // toward -X. The YZ plane uses inside offsets with outside text toward +Y.
                    if (axisZ.m_location == AxisZLocation3D.TopLeft)
                    {
                        start = bounds.TopFrontLeft;
                        end = bounds.TopBackLeft;
                        hp1.X = bounds.TopFrontLeft.X;
                        hp1.Y = bounds.TopFrontLeft.Y;
                        if (axisZ.m_orientationPlane == AxisOrientationPlane3D.XZ)
                        {
                            plane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetOutsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Outside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(-titleOffsetFloat, 0, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(titleOffsetFloat, 0, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(-unitsOffsetFloat, 0, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(unitsOffsetFloat, 0, 0);
                            }
                        }
                        else
                        {
                            plane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetInsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Inside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, titleOffsetFloat, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, -titleOffsetFloat, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, unitsOffsetFloat, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, -unitsOffsetFloat, 0);
                            }
                        }
                    }

                    // These location checks are separate if statements rather than else-ifs, but a
                    // location holds a single value, so at most one of the four blocks runs.
                    // Top-right: both planes use inside offsets, with outside text toward +X (XZ)
                    // or +Y (YZ).
                    if (axisZ.m_location == AxisZLocation3D.TopRight)
                    {
                        start = bounds.TopFrontRight;
                        end = bounds.TopBackRight;
                        hp1.X = bounds.TopFrontRight.X;
                        hp1.Y = bounds.TopFrontRight.Y;

                        if (axisZ.m_orientationPlane == AxisOrientationPlane3D.XZ)
                        {
                            plane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetInsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Inside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(titleOffsetFloat, 0, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(-titleOffsetFloat, 0, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(unitsOffsetFloat, 0, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(-unitsOffsetFloat, 0, 0);
                            }
                        }
                        else
                        {
                            plane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetInsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Inside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, titleOffsetFloat, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, -titleOffsetFloat, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, unitsOffsetFloat, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, -unitsOffsetFloat, 0);
                            }
                        }
                    }

                    // Bottom-left depth edge: both planes use outside offsets, with
                    // outside-aligned text toward -X in XZ and toward -Y in YZ.
                    if (axisZ.m_location == AxisZLocation3D.BottomLeft)
                    {
                        start = bounds.BottomFrontLeft;
                        end = bounds.BottomBackLeft;
                        hp1.X = bounds.BottomFrontLeft.X;
                        hp1.Y = bounds.BottomFrontLeft.Y;
                        if (axisZ.m_orientationPlane == AxisOrientationPlane3D.XZ)
                        {
                            plane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetOutsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Outside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(-titleOffsetFloat, 0, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(titleOffsetFloat, 0, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(-unitsOffsetFloat, 0, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(unitsOffsetFloat, 0, 0);
                            }
                        }
                        else
                        {
                            plane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetOutsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Outside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, -titleOffsetFloat, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, titleOffsetFloat, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, -unitsOffsetFloat, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, unitsOffsetFloat, 0);
                            }
                        }
                    }

                    // Bottom-right depth edge: the XZ plane uses inside offsets with outside text
                    // toward +X. The YZ plane uses outside offsets with outside text toward -Y.
                    if (axisZ.m_location == AxisZLocation3D.BottomRight)
                    {
                        start = bounds.BottomFrontRight;
                        end = bounds.BottomBackRight;
                        hp1.X = bounds.BottomFrontRight.X;
                        hp1.Y = bounds.BottomFrontRight.Y;
                        if (axisZ.m_orientationPlane == AxisOrientationPlane3D.XZ)
                        {
                            plane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetInsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Inside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(titleOffsetFloat, 0, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(-titleOffsetFloat, 0, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(unitsOffsetFloat, 0, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(-unitsOffsetFloat, 0, 0);
                            }
                        }
                        else
                        {
                            plane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                            {
                                offsetend = -unitsThickness;
                            }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                            {
                                offsetend = -unitsThickness / 2.0f;
                            }

                            GetOutsideLabelOffsets(axis, out labelOffset, out labelTickOffset, AxisAlignment3D.Outside);

                            if (bTitleBeginOutside)
                            {
                                offsetTitle = new Vector3(0, -titleOffsetFloat, 0);
                            }
                            else
                            {
                                offsetTitle = new Vector3(0, titleOffsetFloat, 0);
                            }

                            if (bUnitsBeginOutside)
                            {
                                unitsOffset = new Vector3(0, -unitsOffsetFloat, 0);
                            }
                            else
                            {
                                unitsOffset = new Vector3(0, unitsOffsetFloat, 0);
                            }
                        }
                    }
                }

                // The edge endpoints are mapped through the active view before use. These
                // transformed points feed the tick calculation, the label direction test and the
                // title and units placement.
                start = ActiveView3D.Transform(start, 0.25f);
                end = ActiveView3D.Transform(end, 0.25f);

                Vector3 bodyPoint1, bodyPoint2, bodyPoint3, bodyPoint4;
                Vector3 nib1Point1, nib1Point2, nib1Point3, nib1Point4;
                Vector3 nib2Point1, nib2Point2, nib2Point3, nib2Point4;
                Vector3 majorTickStart, majorTickEnd, minorTickStart, minorTickEnd;
                Vector3 labelAreaStart, labelAreaEnd;

                // GetTickCalculations turns the edge, plane, thickness, alignment shift and tick
                // lengths into four-point quads for the body and each nib. It also returns
                // start/end templates for major and minor ticks, which are later offset by hp1 per
                // tick, and the corners of the label area.
                GetTickCalculations(axis, start, end, plane, unitsThickness, offsetend,
                    majorTickLength, labelOffset, minorTickLength, labelTickOffset,
                    out bodyPoint1, out bodyPoint2, out bodyPoint3, out bodyPoint4,
                    out nib1Point1, out nib1Point2, out nib1Point3, out nib1Point4,
                    out nib2Point1, out nib2Point2, out nib2Point3, out nib2Point4,
                    out majorTickStart, out majorTickEnd, out minorTickStart, out minorTickEnd,
                    out labelAreaStart, out labelAreaEnd);

                // The body quad is pushed into the body draw data with the camera eye position.
                // zPerpendicularOptimization is passed by reference, which is why it is reset to 0
                // before each nib update below.
                m_rd.Update3DAxisPosition(ref abdd, ref zPerpendicularOptimization, ref bodyPoint1, ref bodyPoint2, ref bodyPoint3, ref bodyPoint4, ref ActiveView3D.m_camera.m_eyePosition, true);

                // The axis keeps bounding boxes built from body corners 1 and 4 and from the
                // label-area corners, taken from the same corner points used for the body quad.
                axis.m_boundingBoxAxisZeroPoints = new BoundingBox(bodyPoint1, bodyPoint4);
                axis.m_boundingBoxUnitsZeroPoints = new BoundingBox(labelAreaStart, labelAreaEnd);
                // Nib geometry and nib bounding boxes are produced only when mouse scaling is
                // allowed. The nibs are also drawn only in that case further down.
                if (axis.m_bAllowMouseScaling)
                {
                    zPerpendicularOptimization = 0;
                    m_rd.Update3DAxisNibPosition(ref andd1, ref zPerpendicularOptimization, ref nib1Point1, ref nib1Point2, ref nib1Point3, ref nib1Point4, ref ActiveView3D.m_camera.m_eyePosition, true);
                    // For a reversed axis, the two nib boxes swap roles: nib 2 becomes the main
                    // mouse nib box and nib 1 the end box.
                    if (axis.m_bReversed)
                    {
                        axis.m_bboxBoundingBoxMouseNib = new BoundingBox(nib2Point1, nib2Point3);
                        axis.m_bboxMouseNibEnd1BoundingBox = new BoundingBox(nib1Point1, nib1Point3);
                    }
                    else
                    {
                        axis.m_bboxBoundingBoxMouseNib = new BoundingBox(nib1Point1, nib1Point3);
                        axis.m_bboxMouseNibEnd1BoundingBox = new BoundingBox(nib2Point1, nib2Point3);
                    }
                    zPerpendicularOptimization = 0;
                    m_rd.Update3DAxisNibPosition(ref andd2, ref zPerpendicularOptimization, ref nib2Point1, ref nib2Point2, ref nib2Point3, ref nib2Point4, ref ActiveView3D.m_camera.m_eyePosition, true);
                }

                // The centre of the view volume is half of each dimension. For example, dimensions
                // (100, 50, 80) give a centre of (50, 25, 40).
                Vector3 center = new Vector3(
                    m_view3D.m_dimensions.m_fX / 2.0f,
                    m_view3D.m_dimensions.m_fY / 2.0f,
                    m_view3D.m_dimensions.m_fZ / 2.0f);

                Vector3 normalVector = new Vector3();
                Vector3 offsetVector = new Vector3();
                // The axis plane's normal follows the orientation plane. Its point is the centre
                // scaled component-wise by a sign vector for the edge. For example, an X axis at
                // BottomFront uses (0, -1, -1), giving (0, -25, -40) for the centre above.
                if (axis is AxisX3D)
                {
                    AxisX3D tag = axis as AxisX3D;
                    if ((axis as AxisX3D).m_orientationPlane == AxisOrientationPlane3D.XY)
                    {
                        normalVector = new Vector3(0, 0, 1);
                    }
                    else
                    {
                        normalVector = new Vector3(0, 1, 0);
                    }
                    switch (tag.m_location)
                    {
                        case AxisXLocation3D.BottomBack: offsetVector = new Vector3(0, -1, 1); break;
                        case AxisXLocation3D.BottomFront: offsetVector = new Vector3(0, -1, -1); break;
                        case AxisXLocation3D.TopBack: offsetVector = new Vector3(0, 1, 1); break;
                        case AxisXLocation3D.TopFront: offsetVector = new Vector3(0, 1, -1); break;
                        default: break;
                    }
                }
                else if (axis is AxisY3D)
                {
                    AxisY3D tag = axis as AxisY3D;
                    if ((axis as AxisY3D).m_orientationPlane == AxisOrientationPlane3D.XY)
                    {
                        normalVector = new Vector3(0, 0, 1);
                    }
                    else
                    {
                        normalVector = new Vector3(1, 0, 0);
                    }
                    switch (tag.m_location)
                    {
                        case AxisYLocation3D.FrontLeft: offsetVector = new Vector3(-1, 0, -1); break;
                        case AxisYLocation3D.BackLeft: offsetVector = new Vector3(-1, 0, 1); break;
                        case AxisYLocation3D.FrontRight: offsetVector = new Vector3(1, 0, -1); break;
                        case AxisYLocation3D.BackRight: offsetVector = new Vector3(1, 0, 1); break;
                        default: break;
                    }
                }
                else if (axis is AxisZ3D)
                {
                    AxisZ3D tag = axis as AxisZ3D;
                    if ((axis as AxisZ3D).m_orientationPlane == AxisOrientationPlane3D.XZ)
                    {
                        normalVector = new Vector3(0, 1, 0);
                    }
                    else
                    {
                        normalVector = new Vector3(1, 0, 0);
                    }
                    switch (tag.m_location)
                    {
                        case AxisZLocation3D.BottomRight: offsetVector = new Vector3(1, -1, 0); break;
                        case AxisZLocation3D.BottomLeft: offsetVector = new Vector3(-1, -1, 0); break;
                        case AxisZLocation3D.TopLeft: offsetVector = new Vector3(-1, 1, 0); break;
                        case AxisZLocation3D.TopRight: offsetVector = new Vector3(1, 1, 0); break;
                        default: break;
                    }
                }
                // Any location outside the listed cases leaves offsetVector at zero, so the plane
                // passes through the origin with the chosen normal.
                axis.m_axisPlane = new Plane(offsetVector * center, normalVector);

                // Formatting defaults to the Strings.Number_F2 resource. The number and time
                // formats come from the axis and are overwritten below only when auto-formatting
                // supplies a new format.
                string formatting = Strings.Number_F2;
                string formatNumber = axis.m_strLabelsNumberFormat;
                // The projected screen positions of the first two body points give the on-screen
                // direction and length of the axis, which drive division spacing and label
                // measurement.
                Vector2 startOnScreen = ActiveView3D.ToXYCoordinates(bodyPoint1, false);
                Vector2 endOnScreen = ActiveView3D.ToXYCoordinates(bodyPoint2, false);
                string formatTime = axis.m_strLabelsTimeFormat;
                bool logarithmic = axis.m_scaleType == ScaleType.Logarithmic;
                System.Drawing.Font labelsFont = axis.m_labelsFont;
                int[] uTickColors = null;
                double[] uTickPositions = null;
                Vector3[] customTickPoints = null;
                int[] customTickIndices = null;

                // Automatic division spacing applies only to linear axes without custom ticks.
                // CalculateAutoDivisions returns both the tick values and a matching format
                // string.
                if (axis.m_bAutoDivSpacing && !logarithmic && !axis.m_bCustomTicksEnabled)
                {
                    axis.m_divTickPositions = axis.CalculateAutoDivisions(startOnScreen, endOnScreen, out formatting);
                    if (axis.m_bAutoFormatLabels)
                    {
                        // In this branch only the Time value type receives the auto format as a
                        // time format; DateTime falls through to the number format.
                        if (axis.m_valueType == AxisValueType.Time)
                        {
                            formatTime = formatting;
                        }
                        else
                        {
                            formatNumber = formatting;
                        }
                    }
                }
                else
                {
                    // The widest label text is measured and its rotated bounds are projected onto
                    // the screen axis direction. Adding 0.5 before the int cast rounds the length
                    // to the nearest pixel, so 37.6 becomes 38.
                    string longestLabelText = axis.GetLongestLabelText();
                    System.Drawing.Rectangle textBounds = m_measureText(longestLabelText, labelsFont);
                    Vector2 v2d = startOnScreen - endOnScreen;

                    axis.m_axisLabelsTextLength = (int)(GeometryRoutines.RectangleRotatedBoundsLength(textBounds, axis.m_dLabelsAngle, v2d) + 0.5);

                    if (axis.m_bCustomTicksEnabled)
                    {
                        // Custom ticks are compacted into arrays sized for every entry, keeping
                        // only visible ticks inside [m_dMinimum, m_dMaximum]. For example, 5 ticks
                        // with 2 hidden and 1 out of range leave counter at 2.
                        int totalElementsinCustomTicks = axis.m_customTicks.Count;
                        uTickPositions = new double[totalElementsinCustomTicks];
                        double value;
                        int counter = 0;

                        uTickColors = new int[totalElementsinCustomTicks];
                        customTickIndices = new int[totalElementsinCustomTicks];
                        customTickPoints = new Vector3[totalElementsinCustomTicks * 2];
                        for (int i = 0; i < totalElementsinCustomTicks; i++)
                        {
                            if (axis.m_customTicks[i].m_bVisible)
                            {
                                value = axis.m_customTicks[i].m_dValue;
                                if (axis.m_dMinimum <= value && value <= axis.m_dMaximum)
                                {
                                    uTickColors[counter] = axis.m_customTicks[i].m_color.ToArgb();
                                    // customTickIndices maps each compacted slot back to its entry
                                    // in m_customTicks. The major tick loop relies on this because
                                    // it walks the compacted positions.
                                    customTickIndices[counter] = i;
                                    uTickPositions[counter++] = value;
                                }
                            }
                        }
                        // Only the position and colour arrays are shrunk to the kept count.
                        // customTickIndices and customTickPoints keep their full sizes, and their
                        // trailing slots are left unused.
                        if (counter != totalElementsinCustomTicks)
                        {
                            Array.Resize<double>(ref uTickPositions, counter);
                            Array.Resize<int>(ref uTickColors, counter);
                        }

                        axis.m_divTickPositions = uTickPositions;
                    }
                    else if (logarithmic)
                    {
                        // Logarithmic axes get their positions from LogarithmicSpacingDivs and
                        // skip automatic label formatting.
                        axis.m_divTickPositions = axis.LogarithmicSpacingDivs();
                    }
                    else
                    {
                        // Fixed-spacing divisions are computed over the value range, with the
                        // screen length of the axis truncated to whole pixels.
                        axis.m_divTickPositions = axis.CalcDivs(axis.m_dMinimum, axis.m_dMaximum, (int)v2d.Length());
                        if (axis.m_bAutoFormatLabels)
                        {
                            // The division count is clamped to at least 2, so the spacing (max -
                            // min) / (divisions - 1) never divides by zero. For example, a range
                            // 0..100 with 11 positions passes 10, and null or a single position
                            // passes 100.
                            int divisions = 2;
                            if (axis.m_divTickPositions != null)
                            {
                                divisions = axis.m_divTickPositions.Length;
                            }

                            if (divisions < 2)
                            {
                                divisions = 2;
                            }

                            double spacing = 0.0;
                            axis.InitLabelValues((axis.m_dMaximum - axis.m_dMinimum) / (divisions - 1), ref formatting, ref spacing);

                            // Unlike the automatic branch, this path treats both Time and DateTime
                            // as time values when applying the derived format.
                            if (axis.m_valueType == AxisValueType.Time || axis.m_valueType == AxisValueType.DateTime)
                            {
                                formatTime = formatting;
                            }
                            else
                            {
                                formatNumber = formatting;
                            }
                        }
                    }
                }

                int length = 0;

                // When no positions exist, length stays 0, so no major ticks or labels are
                // produced and the camera refresh around the loop is skipped.
                if (axis.m_divTickPositions != null)
                {
                    length = axis.m_divTickPositions.Length;
                }

                // Each major tick is a line segment with two vertices. For example, 6 positions
                // reserve 12 vertices, and ticks skipped as out of range leave their slots
                // unfilled.
                int major = length * 2;

                m_rd.Initialize3DVertices(major, DrawDataType3D.ArbitraryLine, ref axis.m_axisMajorTicksDrawData);

                int counter2d = 0;
                System.Drawing.RectangleF totalBoundingBox = System.Drawing.RectangleF.Empty;

                int penColor = 0;
                // With custom ticks each tick supplies its own colour, so the shared pen colour is
                // read from the major tick style only otherwise.
                if (!axis.m_bCustomTicksEnabled && axis.m_majorTickStyle != null)
                {
                    penColor = axis.m_majorTickStyle.m_color.ToArgb();
                }

                Vector3 labelPoint = new Vector3();
                Vector2 labelPointOnScreen = new Vector2();
                float text_tickdistance = 0;
                Vector3 labelOffsetStart = new Vector3();
                Vector3 labelOffsetEnd = new Vector3();
                // The outward direction for labels is decided once, from the first in-range tick,
                // and reused for every later tick.
                bool startIsFarther = true;
                bool directionKnown = false;
                Vector3 labelMoveCloser = new Vector3();

                int total = length;

                double uTick;
                // The label angle is converted from degrees to radians for the anchor calculation;
                // for example, 90 degrees becomes π/2.
                float screenAngle = (float)((axis.m_dLabelsAngle / 180) * Math.PI);
                if (0 < total)
                {
                    // The renderer viewport and view-projection matrix are refreshed from the view
                    // before the tick loop and again after it, and only when there is at least one
                    // tick.
                    m_rd.SetViewPort(m_view3D.m_viewPortRectangle);
                    m_view3D.UpdateCamera();
                    m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.TransposeProjectionViewMatrix);
                }
                for (int i = 0; i < total; i++)
                {
                    uTick = axis.m_divTickPositions[i];
                    // Positions outside [m_dMinimum, m_dMaximum] are skipped entirely, with no
                    // vertex and no label. counter2d advances only for drawn vertices.
                    if (axis.m_dMinimum <= uTick && uTick <= axis.m_dMaximum)
                    {
                        // The tick value is converted to a coordinate along the axis length and
                        // written into the hp1 component that matches the axis dimension. The
                        // fixed edge coordinates stay as they are.
                        text_tickdistance = axis.ConvertUTickToScreenCoordinate(uTick, axisLength);
                        if (axis.m_dimension == AxisDimension3D.X)
                        {
                            hp1.X = text_tickdistance;
                        }
                        else if (axis.m_dimension == AxisDimension3D.Y)
                        {
                            hp1.Y = text_tickdistance;
                        }
                        else if (axis.m_dimension == AxisDimension3D.Z)
                        {
                            hp1.Z = text_tickdistance;
                        }
                        if (axis.m_bCustomTicksEnabled)
                        {
                            // A custom tick is looked up through the index recorded for its
                            // entry in m_divTickPositions.
                            CustomAxisTick current = axis.m_customTicks[customTickIndices[i]];
                            // Normal and Tick styles draw a line whose start is shifted by
                            // majorTickLength minus the custom length. For example, a major length
                            // of 10 and a custom length of 6 move the start by 4 (on Y for X axes,
                            // X for Y axes), or move the end back by 4 on X for Z axes.
                            if (current.m_style == CustomTickStyle.Normal ||
                                current.m_style == CustomTickStyle.Tick)
                            {
                                if (axis.m_dimension == AxisDimension3D.X)
                                {
                                    labelOffsetStart = ActiveView3D.Transform(new Vector3(majorTickStart.X + hp1.X, majorTickStart.Y + hp1.Y + majorTickLength - current.m_iLength, majorTickStart.Z + hp1.Z), 0.5f);
                                    labelOffsetEnd = ActiveView3D.Transform(new Vector3(majorTickEnd.X + hp1.X, majorTickEnd.Y + hp1.Y, majorTickEnd.Z + hp1.Z), 0.5f);
                                }
                                else if (axis.m_dimension == AxisDimension3D.Y)
                                {
                                    labelOffsetStart = ActiveView3D.Transform(new Vector3(majorTickStart.X + hp1.X + majorTickLength - current.m_iLength, majorTickStart.Y + hp1.Y, majorTickStart.Z + hp1.Z), 0.5f);
                                    labelOffsetEnd = ActiveView3D.Transform(new Vector3(majorTickEnd.X + hp1.X, majorTickEnd.Y + hp1.Y, majorTickEnd.Z + hp1.Z), 0.5f);
                                }
                                else
                                {
                                    labelOffsetStart = ActiveView3D.Transform(new Vector3(majorTickStart.X + hp1.X, majorTickStart.Y + hp1.Y, majorTickStart.Z + hp1.Z), 0.5f);
                                    labelOffsetEnd = ActiveView3D.Transform(new Vector3(majorTickEnd.X + hp1.X - majorTickLength + current.m_iLength, majorTickEnd.Y + hp1.Y, majorTickEnd.Z + hp1.Z), 0.5f);
                                }
                                // Each point is stored at counter2d before Update3DDrawDataPoint
                                // advances that counter, so the custom point array lines up with
                                // the vertex order of the major tick draw data.
                                customTickPoints[counter2d] = labelOffsetStart;

                                m_rd.Update3DDrawDataPoint(ref axis.m_axisMajorTicksDrawData, ref counter2d, ref labelOffsetStart, current.m_color.ToArgb());
                                customTickPoints[counter2d] = labelOffsetEnd;

                                m_rd.Update3DDrawDataPoint(ref axis.m_axisMajorTicksDrawData, ref counter2d, ref labelOffsetEnd, current.m_color.ToArgb());
                            }
                            else
                            {
                                // Custom styles other than Normal and Tick draw no line, but the
                                // tick endpoints are still computed because label placement below
                                // needs them.
                                labelOffsetStart = ActiveView3D.Transform(new Vector3(majorTickStart.X + hp1.X, majorTickStart.Y + hp1.Y, majorTickStart.Z + hp1.Z), 0.5f);
                                labelOffsetEnd = ActiveView3D.Transform(new Vector3(majorTickEnd.X + hp1.X, majorTickEnd.Y + hp1.Y, majorTickEnd.Z + hp1.Z), 0.5f);
                            }
                        }
                        else
                        {
                            labelOffsetStart = ActiveView3D.Transform(new Vector3(majorTickStart.X + hp1.X, majorTickStart.Y + hp1.Y, majorTickStart.Z + hp1.Z), 0.5f);
                            labelOffsetEnd = ActiveView3D.Transform(new Vector3(majorTickEnd.X + hp1.X, majorTickEnd.Y + hp1.Y, majorTickEnd.Z + hp1.Z), 0.5f);
                            // Regular ticks use the full major tick template and the shared pen
                            // colour for both vertices.
                            m_rd.Update3DDrawDataPoint(ref axis.m_axisMajorTicksDrawData, ref counter2d, ref labelOffsetStart, penColor);
                            m_rd.Update3DDrawDataPoint(ref axis.m_axisMajorTicksDrawData, ref counter2d, ref labelOffsetEnd, penColor);
                        }

                        if (axis.m_bLabelsVisible)
                        {
                            PointFloat majorTickPointOnScreen;
                            if (!directionKnown)
                            {
                                // The tick end farther from the axis start point is taken as the
                                // outer end. va points from the nearer end toward it, so adding
                                // the gap vector pushes labels beyond the tick by m_fLabelTickGap.
                                startIsFarther = Vector3.DistanceSquared(start, labelOffsetStart) >
                                              Vector3.DistanceSquared(start, labelOffsetEnd);
                                directionKnown = true;
                                Vector3 va;
                                if (startIsFarther)
                                {
                                    va = labelOffsetStart - labelOffsetEnd;
                                }
                                else
                                {
                                    va = labelOffsetEnd - labelOffsetStart;
                                }
                                va.Normalize();
                                labelMoveCloser = axis.m_fLabelTickGap * va;
                            }

                            // The label sits just beyond the outer tick end. The opposite end is
                            // projected to screen as the reference point for anchoring.
                            if (startIsFarther)
                            {
                                labelPoint = labelOffsetStart + labelMoveCloser;
                                majorTickPointOnScreen = ExtensionsClass.ToPointFloat(ActiveView3D.ToXYCoordinates(labelOffsetEnd, false));
                            }
                            else
                            {
                                labelPoint = labelOffsetEnd + labelMoveCloser;
                                majorTickPointOnScreen = ExtensionsClass.ToPointFloat(ActiveView3D.ToXYCoordinates(labelOffsetStart, false));
                            }

                            labelPointOnScreen = ActiveView3D.ToXYCoordinates(labelPoint, false);

                            // Text comes first from the axis's unit conversion. An empty or null
                            // result falls back to formatting the value with the time and number
                            // formats chosen above.
                            string labelText = axis.ConvertUnitsToString(uTick);

                            if (labelText == null || labelText.Length == 0)
                            {
                                labelText = axis.FormatAxisValue(uTick, formatTime, formatNumber);
                            }

                            PointFloat lpn = new PointFloat(labelPointOnScreen.X, labelPointOnScreen.Y);
                            System.Drawing.Rectangle textBounds = m_measureText(labelText, labelsFont);

                            // The screen anchor is derived from the label point, the tick's
                            // reference point, the measured text box and the label angle in
                            // radians. The draw item itself receives the angle in degrees.
                            PointFloat anchorPoint = GetLabelAnchorPoint(lpn, majorTickPointOnScreen, textBounds, screenAngle);
                            // totalBoundingBox is passed by reference to every label item created
                            // in this pass.
                            axis.m_labelDrawItems.Add(new BatchTextDrawItem(
                                axis,
                                null,
                                labelText,
                                anchorPoint,
                                labelsFont,
                                axis.m_labelsFontColor,
                                Alignment.Center,
                                Alignment.Center,
                                axis.m_dLabelsAngle,
                                ref totalBoundingBox));
                        }
                    }
                }

                if (0 < total)
                {
                    m_rd.SetViewPort(m_view3D.m_viewPortRectangle);
                    m_view3D.UpdateCamera();
                    m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.TransposeProjectionViewMatrix);
                }

                // With custom ticks on a DirectX 11 renderer, the major tick vertex data is
                // replaced by a line draw data built from the recorded points. Each tick
                // contributes two colour entries, one per endpoint.
                if (axis.m_bCustomTicksEnabled && m_rd.GetDirectX() == 11)
                {
                    System.Drawing.Color[] colors = new System.Drawing.Color[customTickPoints.Length];
                    for (int i = 0; i < uTickColors.Length; i++)
                    {
                        colors[i * 2] = ExtensionsClass.ToWinFormsColor(ExtensionsClass.ArgbToColor(uTickColors[i]));
                        colors[i * 2 + 1] = ExtensionsClass.ToWinFormsColor(ExtensionsClass.ArgbToColor(uTickColors[i]));
                    }
                    object newData = m_rd.MakeLineDrawData3D(
                        customTickPoints,
                        true,
                        1.0f,
                        LineOptimization.Normal,
                        unchecked((LinePattern)(-1)),
                        1,
                        LineAntialias.Normal, colors, LineJointMitering.Standard);

                    // The previous major tick draw data is disposed before the new line data takes
                    // its place on the axis.
                    ExtensionsClass.DisposeSafe(axis.m_axisMajorTicksDrawData);
                    axis.m_axisMajorTicksDrawData = newData as DrawData;
                }

                // Create minor ticks
                if (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
                {
                    // Minor tick positions are derived from the major positions. Each in-range
                    // minor tick adds two vertices in the minor tick colour, and out-of-range ones
                    // are skipped like major ticks.
                    axis.m_subDivTickPositions = CalcSubDiv(axis.m_divTickPositions, axis);
                    int minorlength = axis.m_subDivTickPositions.Length;
                    m_rd.Initialize3DVertices(minorlength * 2, DrawDataType3D.ArbitraryLine, ref axis.m_axisMinorTicksDrawData);

                    int minorCounter = 0;

                    int minorColor = axis.m_minorTickStyle.m_color.ToArgb();
                    for (int i = 0; i < minorlength; i++)
                    {
                        double minorTick = axis.m_subDivTickPositions[i];
                        if (axis.m_dMinimum <= minorTick && minorTick <= axis.m_dMaximum)
                        {
                            // Minor ticks reuse hp1 and the same value-to-coordinate conversion,
                            // but take their start and end from the minor tick templates.
                            text_tickdistance = axis.ConvertUTickToScreenCoordinate(minorTick, axisLength);
                            if (axis.m_dimension == AxisDimension3D.X)
                            {
                                hp1.X = text_tickdistance;
                            }
                            else if (axis.m_dimension == AxisDimension3D.Y)
                            {
                                hp1.Y = text_tickdistance;
                            }
                            else if (axis.m_dimension == AxisDimension3D.Z)
                            {
                                hp1.Z = text_tickdistance;
                            }

                            labelOffsetStart = ActiveView3D.Transform(new Vector3(minorTickStart.X + hp1.X, minorTickStart.Y + hp1.Y, minorTickStart.Z + hp1.Z), 0.5f);
                            labelOffsetEnd = ActiveView3D.Transform(new Vector3(minorTickEnd.X + hp1.X, minorTickEnd.Y + hp1.Y, minorTickEnd.Z + hp1.Z), 0.5f);
                            m_rd.Update3DDrawDataPoint(ref axis.m_axisMinorTicksDrawData, ref minorCounter, ref labelOffsetStart, minorColor);
                            m_rd.Update3DDrawDataPoint(ref axis.m_axisMinorTicksDrawData, ref minorCounter, ref labelOffsetEnd, minorColor);
                        }
                    }
                }

                #region Title , Units

                if (axis.m_title != null && axis.m_title.m_bVisible)
                {
                    // The title is laid out along the transformed edge shifted by the title offset
                    // chosen in the placement branch. Its angle follows the projected direction of
                    // that shifted edge.
                    Vector3 startPlus = start + offsetTitle;
                    Vector3 endPlus = end + offsetTitle;

                    Vector2 startScreenTitle = ActiveView3D.ToXYCoordinates(startPlus, false);
                    Vector2 endScreenTitle = ActiveView3D.ToXYCoordinates(endPlus, false);

                    // The screen angle in radians is converted to degrees with its sign flipped,
                    // then the user's title angle is added.
                    double angle = (-180.0 * MathRoutines.AngleBetweenTwoPoints(
                        new PointFloat(startScreenTitle.X, startScreenTitle.Y),
                        new PointFloat(endScreenTitle.X, endScreenTitle.Y))) / Math.PI + axis.m_title.m_dAngle;

                    // Unless upside-down text is allowed, the angle is folded into a readable
                    // range. For example, -120 becomes 240, which lies between 90 and 270 and
                    // becomes 60.
                    if (!axis.m_title.m_bAllowUpsideDown)
                    {
                        if (angle < 0.0)
                        {
                            angle = angle + 360;
                        }
                        if (angle > 90 && angle < 270)
                        {
                            angle = angle - 180;
                        }
                    }

                    Vector3 midPoint = new Vector3();
                    // Beginning alignments anchor the title at the shifted start, End alignments
                    // at the shifted end, and the remaining alignments at the midpoint of the two.
                    if (axis.m_title.m_alignment == AxisTitleAlignment3D.InsideBeginning ||
                        axis.m_title.m_alignment == AxisTitleAlignment3D.OutsideBeginning)
                    {
                        midPoint = startPlus;
                    }
                    else if (axis.m_title.m_alignment == AxisTitleAlignment3D.InsideEnd ||
                        axis.m_title.m_alignment == AxisTitleAlignment3D.OutsideEnd)
                    {
                        midPoint = endPlus;
                    }
                    else
                    {
                        midPoint = (startPlus + endPlus) / 2;
                    }

                    // The title size is measured only while it is empty, so the cached size is
                    // reused on later rebuilds.
                    if (axis.m_title.m_sizeF == System.Drawing.RectangleF.Empty)
                    {
                        axis.m_title.m_sizeF = m_measureText(axis.m_title.m_strTitleText, axis.m_title.m_font);
                    }

                    Vector2 pointOnScreen = ActiveView3D.ToXYCoordinates(midPoint, false);
                    PointFloat point = new PointFloat(pointOnScreen.X, pointOnScreen.Y);

                    axis.m_axisTitle1DrawItem = new BatchTextDrawItem(
                        axis.m_title,
                        axis.m_title,
                        axis.m_title.m_strTitleText,
                        point,
                        axis.m_title.m_font,
                        axis.m_title.m_color,
                        Alignment.Center,
                        Alignment.Center,
                        angle,
                        ref axis.m_title.m_sizeF);

                    axis.m_title.m_dLocalAngle = angle;
                    // The title's draw rectangle is centred on the projected anchor point, using
                    // the cached size truncated to integers.
                    axis.m_title.m_rectDraw.X = (int)(point.X - axis.m_title.m_sizeF.Width / 2.0F);
                    axis.m_title.m_rectDraw.Y = (int)(point.Y - axis.m_title.m_sizeF.Height / 2.0F);
                    axis.m_title.m_rectDraw.Width = (int)axis.m_title.m_sizeF.Width;
                    axis.m_title.m_rectDraw.Height = (int)axis.m_title.m_sizeF.Height;
                    // Shadow items are generated from the finished title draw item and stored on
                    // the axis alongside it.
                    axis.m_title1ShadowDrawItem = new List<BatchTextDrawItem>();
                    axis.m_title1ShadowDrawItem.AddRange(axis.m_title.m_shadow.Initialize(axis.m_axisTitle1DrawItem));
                }

                if (axis.m_units != null && axis.m_units.m_bVisible)
                {
                    // Units follow the same layout as the title, using their own offset, angle and
                    // alignment.
                    Vector3 startPlus = start + unitsOffset;
                    Vector3 endPlus = end + unitsOffset;

                    Vector2 startScreenTitle = ActiveView3D.ToXYCoordinates(startPlus, false);
                    Vector2 endScreenTitle = ActiveView3D.ToXYCoordinates(endPlus, false);

                    double angle = (-180.0 * MathRoutines.AngleBetweenTwoPoints(
                        new PointFloat(startScreenTitle.X, startScreenTitle.Y),
                        new PointFloat(endScreenTitle.X, endScreenTitle.Y))) / Math.PI + axis.m_units.m_dAngle;

                    // The units angle is always folded into the readable range; no upside-down
                    // setting is consulted here.
                    if (angle < 0.0)
                    {
                        angle = angle + 360;
                    }
                    if (angle > 90 && angle < 270)
                    {
                        angle = angle - 180;
                    }

                    Vector3 midPoint = new Vector3();
                    if (axis.m_units.m_alignment == AxisTitleAlignment3D.InsideBeginning ||
                        axis.m_units.m_alignment == AxisTitleAlignment3D.OutsideBeginning)
                    {
                        midPoint = startPlus;
                    }
                    else if (axis.m_units.m_alignment == AxisTitleAlignment3D.InsideEnd ||
                        axis.m_units.m_alignment == AxisTitleAlignment3D.OutsideEnd)
                    {
                        midPoint = endPlus;
                    }
                    else
                    {
                        midPoint = (startPlus + endPlus) / 2;
                    }

                    // As with the title, the units size is measured only when its cached size is
                    // empty.
                    if (axis.m_units.m_sizeF == System.Drawing.RectangleF.Empty)
                    {
                        axis.m_units.m_sizeF = m_measureText(axis.m_units.m_strTitleText, axis.m_units.m_font);
                    }

                    Vector2 pointOnScreen = ActiveView3D.ToXYCoordinates(midPoint, false);
                    PointFloat point = new PointFloat(pointOnScreen.X, pointOnScreen.Y);

                    axis.m_units1DrawItem = new BatchTextDrawItem(
                        axis.m_units,
                        axis.m_units,
                        axis.m_units.m_strTitleText,
                        point,
                        axis.m_units.m_font,
                        axis.m_units.m_color,
                        Alignment.Center,
                        Alignment.Center,
                        angle,
                        ref axis.m_units.m_sizeF);

                    axis.m_units1ShadowDrawItem = new List<BatchTextDrawItem>();
                    axis.m_units1ShadowDrawItem.AddRange(axis.m_units.m_shadow.Initialize(axis.m_units1DrawItem));
                }

                #endregion
                // Clearing the update flags lets the next call take the cache path, except while
                // blinking. The old renderer objects are disposed before the new body and nib
                // objects replace them.
                axis.AxisNeedsUpdate = false;
                DrawData.Dispose(axis.m_axisBodyDrawData);
                DrawData.Dispose(axis.m_axisNibDrawData1);
                DrawData.Dispose(axis.m_axisNibDrawData2);
                axis.m_axisBodyDrawData = abdd as DrawData;    // axis Body
                axis.m_axisNibDrawData1 = andd1 as DrawData;    // nib 1
                axis.m_axisNibDrawData2 = andd2 as DrawData;

                if (axis.m_title != null)
                {
                    axis.m_title.NeedsUpdate = false;
                }
            }

            // The title colour is refreshed on every call, cached or not. The highlight colour
            // applies while the view's last mouse-highlighted item is this title, otherwise the
            // title's own colour.
            if (axis != null && axis.m_title != null && axis.m_axisTitle1DrawItem != null)
            {
                if (axis.m_title.m_mouseHighlight != MouseOverHighlight.None &&
                    m_view3D.m_mouseHighlightLast.Item == axis.m_title)
                {
                    axis.m_axisTitle1DrawItem.m_color = ColorActiveElement(axis.m_title);
                }
                else
                {
                    axis.m_axisTitle1DrawItem.m_color = axis.m_title.m_color;
                }
            }

            // Body, nibs and ticks are drawn with anti-aliasing and standard source-alpha blending
            // for both colour and alpha.
            m_rd.EnableAntiAlias(true);

            m_rd.SetRenderState(RenderState.BlendOperationAlpha, BlendOperation.Add);
            m_rd.SetRenderState(RenderState.BlendOperation, BlendOperation.Add);
            m_rd.SetRenderState(RenderState.DestinationBlendAlpha, BlendOption.InverseSourceAlpha);
            m_rd.SetRenderState(RenderState.DestinationBlend, BlendOption.InverseSourceAlpha);
            m_rd.SetRenderState(RenderState.SourceBlendAlpha, BlendOption.SourceAlpha);
            m_rd.SetRenderState(RenderState.SourceBlend, BlendOption.SourceAlpha);

            // 3D sorting is turned off while the axis parts are drawn and turned back on before
            // returning.
            Set3DSorting(false);

            m_rd.DrawWith3DDrawData(axis.m_axisBodyDrawData);

            if (axis.m_bAllowMouseScaling)
            {
                m_rd.DrawWith3DDrawData(axis.m_axisNibDrawData1);
                m_rd.DrawWith3DDrawData(axis.m_axisNibDrawData2);
            }

            // Minor ticks are drawn under the same conditions that build them, so stale minor data
            // is not drawn while custom ticks are enabled.
            if (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
            {
                m_rd.DrawWith3DDrawData(axis.m_axisMinorTicksDrawData);
            }
            // Major ticks, including custom ones, are drawn only when a major tick style exists
            // and is visible.
            if (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
            {
                m_rd.DrawWith3DDrawData(axis.m_axisMajorTicksDrawData);
            }

            // For the title and units backgrounds, colour blending switches to source One with
            // destination Zero, so the background colour replaces what lies beneath. The alpha
            // channel keeps inverse source alpha as destination.
            m_rd.SetRenderState(RenderState.DestinationBlendAlpha,
                BlendOption.InverseSourceAlpha);
            m_rd.SetRenderState(RenderState.DestinationBlend,
                BlendOption.Zero);
            m_rd.SetRenderState(RenderState.SourceBlendAlpha,
                BlendOption.One);
            m_rd.SetRenderState(RenderState.SourceBlend,
                BlendOption.One);

            bool draw = false;
            #region Draw title and units

            // XY drawing is initialised at most once, by whichever of title or units comes first.
            // The draw flag records that the 3D state must be restored afterwards.
            if (axis.m_axisTitle1DrawItem != null && axis.m_title != null)
            {
                m_rd.InitializeXYDraw();
                draw = true;
                // The background rectangle is centred on the title item's location using the
                // cached title size. It is drawn at the title's angle with the title's fill and
                // border.
                System.Drawing.RectangleF rect = new System.Drawing.RectangleF((axis.m_axisTitle1DrawItem.m_pnLocation.X - axis.m_title.m_sizeF.Width / 2.0F),
                    axis.m_axisTitle1DrawItem.m_pnLocation.Y - axis.m_title.m_sizeF.Height / 2.0f, axis.m_title.m_sizeF.Width, axis.m_title.m_sizeF.Height);
                DrawMarker(rect, new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, System.Drawing.RectangleF.Empty,
                    axis.m_axisTitle1DrawItem.m_dAngle,
                    axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2, false);
            }

            if (axis.m_units1DrawItem != null && axis.m_units != null)
            {
                if (!draw)
                {
                    m_rd.InitializeXYDraw();
                }
                draw = true;
                // The units background is laid out the same way, from the units item's location,
                // cached size, fill and border.
                System.Drawing.RectangleF rect = new System.Drawing.RectangleF((axis.m_units1DrawItem.m_pnLocation.X - axis.m_units.m_sizeF.Width / 2.0F),
                    axis.m_units1DrawItem.m_pnLocation.Y - axis.m_units.m_sizeF.Height / 2.0f, axis.m_units.m_sizeF.Width, axis.m_units.m_sizeF.Height);
                DrawMarker(rect, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, System.Drawing.RectangleF.Empty,
                    axis.m_units1DrawItem.m_dAngle,
                    axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2, false);
            }

            // After XY drawing, the view and projection transforms, z-buffering and separate alpha
            // blending are set back for further 3D drawing.
            if (draw)
            {
                m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.View, m_view3D.m_camera.m_view);
                m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.Projection, m_view3D.m_camera.m_projection);
                m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
                m_rd.SetRenderState(RenderState.SeparateAlphaBlendEnable, true);
            }
            #endregion

            Set3DSorting(true);
            // The text items themselves are not drawn here; the cached label, title, units and
            // shadow items are handed back through the out parameters for the caller to render.
            labelsData = axis.m_labelDrawItems;
            titleDrawItem = axis.m_axisTitle1DrawItem;
            unitsDrawItem = axis.m_units1DrawItem;
            titleShadowItems = axis.m_title1ShadowDrawItem;
            unitsShadowItems = axis.m_units1ShadowDrawItem;
        }
    }
}
