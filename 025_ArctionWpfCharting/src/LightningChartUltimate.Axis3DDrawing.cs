/*
 * Draws one axis of the 3D view and returns the text items for its labels, title and units so the
 * caller can draw them in a batch. ZAD rebuilds the axis only when something has changed: the VG
 * flag is set, RG is missing, the title's K flag is set, or blink highlighting is active.
 * Otherwise it reuses the draw data and text items already stored on the axis. A rebuild picks the
 * box edge and cross-section from the axis dimension, location and orientation plane, and WAD
 * turns that into body, nib and tick vertices. It then fills tick draw data and label items from
 * the tick values, builds the title and units items with their shadows, and swaps the new draw
 * data into the axis. On every call that gets past the early returns, it sets blend states, draws
 * the axis body, nibs and ticks, then the title and units backgrounds, and hands out the text
 * items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using SharpDX;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Annotations;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Arction.Wpf.Charting
{
    #region LightningChart

    [global::System.Serializable]
    public sealed partial class LightningChart : global::System.Windows.Controls.ContentControl,
        IWeakEventListener, IChartNode, IDisposable,
        global::A.A
    {
        #region methods ---



        /// <summary>
        /// The five outputs are the axis's own objects, not new ones: axisLabels is the UG list,
        /// axisTitle and axisUnits are YG and ZG, and the two shadow outputs are the AH and BH
        /// lists. Labels are built only during a rebuild. On a call that reuses cached data, the UG
        /// list from the last rebuild is returned unchanged.
        /// </summary>
        private void ZAD(Arction.Wpf.Charting.Axes.Axis3DBase axis, out List<BatchTextDrawItem> axisLabels, out BatchTextDrawItem axisUnits, out List<BatchTextDrawItem> axisUnitsShadows, out BatchTextDrawItem axisTitle, out List<BatchTextDrawItem> axisTitleShadows)
        {
            // C# needs every out parameter assigned before any return, so all five start as null.
            // The early returns below therefore leave them in a defined state.
            axisLabels = null; axisUnits = null; axisUnitsShadows = null; axisTitle = null; axisTitleShadows = null;
            // Without the 3D view there are no dimensions, viewport or camera to place the axis
            // with. The method reports a debug-level null-reference message through CIC and
            // returns with every output null.
            if (this.m_view3D == null) { CIC(MessageSeverity.Debug, MessageType.NullReference, this.m_view3D, global::A.DM.C(26580), null, false, null); return; }
            // When either F or H on the axis is null, TDC is called with the current view. This
            // happens before anything below reads axis state.
            if ((axis.F == null) || (axis.H == null)) { axis.TDC(this.m_view3D); }
            // When MR is null, no vertices or projections can be computed. The units, title and
            // shadow items built by an earlier rebuild are returned as they are, labels come back
            // null, and nothing is drawn on this call.
            if (MR == null) { axisLabels = null; axisUnits = axis.ZG; axisUnitsShadows = axis.BH; axisTitle = axis.YG; axisTitleShadows = axis.AH; return; }

            // This local is never set to true, so on its own it never forces a rebuild. It only
            // adds one more term to the condition below.
            bool bOptimizationChangesShown = false;

            // The rebuild runs when VG is set, when RG (the axis body draw data) has not been
            // built yet, or when the title's K flag asks for it. It also runs on every call while
            // mouse interaction is on with Blink highlighting, because the highlight colours are
            // only worked out inside this block.
            if (axis.VG || axis.RG == null
                || (axis.m_title != null && axis.m_title.K) //recalculation is needed
                || ((axis.m_bMouseInteraction && axis.m_mouseHighlight == MouseOverHighlight.Blink) || bOptimizationChangesShown))
            {
                #region variables initialization
                // The members A, C, F, H, I, J, K and L of this value are used below as start and
                // end points of the axis line, one pair for each location.
                global::A.AH vertices = MR.KCE();
                // The outputs are cleared again because this block builds new items. Any output
                // not rebuilt below stays null.
                axisUnits = null; axisTitle = null;
                axisUnitsShadows = null; axisTitleShadows = null;
                // The cached title, units and shadow items are dropped before rebuilding. A title
                // or units object that is hidden or missing then leaves these null, since the
                // blocks further down assign them only when the object is visible.
                axis.YG = null; axis.AH = null;
                axis.ZG = null; axis.BH = null;
                DrawData axisDrawData = null;
                DrawData firstNibDrawData = null;
                DrawData secondNibDrawData = null;

                // UG collects one text item per labelled tick and the tick loop only appends to
                // it. Clearing it here stops labels from earlier rebuilds piling up. A list the
                // caller kept from a previous call is emptied too.
                axis.UG.Clear();
                // Colours start from the axis colour and the drag nib colour. Both nib colours
                // begin with the same value, and at most one of them is replaced by a highlight
                // colour below.
                int cColor = axis.m_axisColor.ToArgb();
                int cDragNibColor = axis.m_axisDragNib.m_color.ToArgb();
                int cDragNibHilited = axis.m_axisDragNib.m_color.ToArgb();
                // Nib size is fixed at 6 and is passed to Initialize3DAxisDrawData together with
                // the colours.
                int nibSize = 6;
                // Colours change only when the highlight mode is not Default. With Default, the
                // axis and both nibs keep their configured colours.
                if (axis.m_mouseHighlight != MouseOverHighlight.Default)
                {
                    // Each part counts as hovered when either RH or SH matches that part's value.
                    // The F values stand for the scale nib, H for the reverse nib and C for the
                    // axis body.
                    bool bScaleAxisDragNibHighlighted = axis.RH == Arction.Wpf.Charting.Axes.Axis3DBase.j.F || axis.SH == Arction.Wpf.Charting.Axes.Axis3DBase.k.F;
                    bool bReverseAxisDragNibHighlighted = axis.RH == Arction.Wpf.Charting.Axes.Axis3DBase.j.H || axis.SH == Arction.Wpf.Charting.Axes.Axis3DBase.k.H;
                    bool bAxisHighlighted = axis.RH == Arction.Wpf.Charting.Axes.Axis3DBase.j.C || axis.SH == Arction.Wpf.Charting.Axes.Axis3DBase.k.C;
                    // Blink mode uses UR as the highlight colour and increments IS on each
                    // rebuild. Every other non-Default mode uses DefaultColors.K. Both branches
                    // follow the same selection rules.
                    if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        IS++;
                        // Only one nib is recoloured, and the scale nib takes priority through the
                        // else-if. Neither nib changes while SH equals k.C, so a body selection
                        // keeps the nibs in their normal colour.
                        if (bScaleAxisDragNibHighlighted && axis.SH != Arction.Wpf.Charting.Axes.Axis3DBase.k.C)
                        {
                            cDragNibColor = UR.ToArgb();
                        }
                        else if (bReverseAxisDragNibHighlighted && axis.SH != Arction.Wpf.Charting.Axes.Axis3DBase.k.C)
                        {
                            cDragNibHilited = UR.ToArgb();
                        }
                        // The body is recoloured only while SH is neither k.H nor k.F. This keeps
                        // the body in its normal colour while a nib is selected.
                        if (bAxisHighlighted && axis.SH != Arction.Wpf.Charting.Axes.Axis3DBase.k.H && axis.SH != Arction.Wpf.Charting.Axes.Axis3DBase.k.F)
                        {
                            cColor = UR.ToArgb();
                        }
                    }
                    else //not blink effect
                    {
                        // These are the same three rules as in the blink branch, with
                        // DefaultColors.K as the highlight colour.
                        if (bScaleAxisDragNibHighlighted && axis.SH != Arction.Wpf.Charting.Axes.Axis3DBase.k.C)
                        {
                            cDragNibColor = DefaultColors.K.ToArgb();
                        }
                        else if (bReverseAxisDragNibHighlighted && axis.SH != Arction.Wpf.Charting.Axes.Axis3DBase.k.C)
                        {
                            cDragNibHilited = DefaultColors.K.ToArgb();
                        }
                        if (bAxisHighlighted && axis.SH != Arction.Wpf.Charting.Axes.Axis3DBase.k.H && axis.SH != Arction.Wpf.Charting.Axes.Axis3DBase.k.F)
                        {
                            cColor = DefaultColors.K.ToArgb();
                        }
                    }
                }
                // This is set per dimension from MR.m_dimensions (X, Y or Z extent). DMC then uses
                // it to turn tick values into positions along the axis.
                float axisLength = 0;

                #region DrawData's
                // Fresh draw data is created for the body and both nibs, using the chosen colours,
                // nib size and reversed flag. These objects replace RG, PG and QG at the end of
                // the rebuild, after the old ones are disposed.
                this.m_rd.Initialize3DAxisDrawData(
                    cColor, cDragNibColor, cDragNibHilited, nibSize, axis.m_bReversed,
                    out axisDrawData, out firstNibDrawData, out secondNibDrawData);
                #endregion

                // This counter is passed by ref to each Update3D call. It is reset to 0 before
                // each nib update, so each draw data starts at its first branch.
                int branchIndex = 0;
                Vector3 axisStart = new Vector3();
                Vector3 axisEnd = new Vector3();
                Vector3 titleOffset = new Vector3();
                Vector3 titleStart = new Vector3();
                Vector3 titleEnd = new Vector3();
                Vector3 unitsStart = new Vector3();
                Vector3 unitsEnd = new Vector3();
                Vector3 unitsOffset = new Vector3();
                // This flag is never changed after this line, so every position update below is
                // called with it set to true.
                bool bStaticAxis = true;
                float alignmentShift = 0;
                float majorTickShift = 0;
                float majorTickLength = 0;
                float minorTickShift = 0;
                float minorTickLength = 0;
                // Two of these three offsets are set from a box vertex by the location branches
                // below. The third, the one along the axis, is overwritten for each tick with its
                // position. Example: for an X axis at TopFront, offsetY and offsetZ come from
                // vertices.A, while offsetX becomes DMC(value, axisLength) inside the tick loop.
                float offsetX = 0;
                float offsetY = 0;
                float offsetZ = 0;
                float axisThickness = (float)axis.m_dAxisThickness;
                bool bKeepTitleInside = false;
                bool bKeepUnitsInside = false;
                float titleDistanceToAxis = 0;
                float unitsDistanceToAxis = 0;
                // Units alignment and distance are read only inside this block. Without a title
                // object, the units therefore keep a zero distance and bKeepUnitsInside stays
                // false, even if a units object exists.
                if (axis.m_title != null)
                {
                    if (axis.m_title != null)
                    {
                        // The flag is true for any Outside* alignment. In every branch below, a
                        // true flag applies the distance with the opposite sign to the false case.
                        bKeepTitleInside = axis.m_title.Alignment == AxisTitleAlignment3D.OutsideBeginning || axis.m_title.Alignment == AxisTitleAlignment3D.OutsideCenter || axis.m_title.Alignment == AxisTitleAlignment3D.OutsideEnd;
                        titleDistanceToAxis = (float)axis.m_title.m_dDistanceToAxis;
                    }
                    if (axis.m_units != null)
                    {
                        bKeepUnitsInside = axis.m_units.Alignment == AxisTitleAlignment3D.OutsideBeginning || axis.m_units.Alignment == AxisTitleAlignment3D.OutsideCenter || axis.m_units.Alignment == AxisTitleAlignment3D.OutsideEnd;
                        unitsDistanceToAxis = (float)axis.m_units.m_dDistanceToAxis;
                    }
                }
                // Tick lengths stay 0 when a style is missing. The major length is also used as
                // the reference when shortening or lengthening custom ticks.
                if (axis.m_majorTickStyle != null)
                {
                    majorTickLength = axis.m_majorTickStyle.m_iLineLength;
                }
                if (axis.m_minorTickStyle != null)
                {
                    minorTickLength = axis.m_minorTickStyle.m_iLineLength;
                }
                // This is only a starting value. Every location branch below sets the
                // cross-section again to match its orientation plane.
                Plane3D axisCrossSection = Plane3D.XY;

                #region Get axis secondary points when axis is drawn
                // For each dimension and location, the branch picks the start and end vertices and
                // the two fixed offsets. For each orientation plane, it then sets the
                // cross-section, the alignment shift, the tick shifts (YAD for Inside cases, XAD
                // for Outside cases) and the signed title and units offsets. The branch that calls
                // YAD shifts by a full thickness for Inside alignment, and the branch that calls
                // XAD does so for Outside. AtCorner always shifts by half. Example: thickness 2
                // with AtCorner gives alignmentShift -1.
                if (axis.m_dimension == AxisDimension3D.X)
                {
                    // The cast goes through object. If m_dimension is X but the axis is not an
                    // AxisX3D, the cast throws InvalidCastException.
                    Arction.Wpf.Charting.Axes.AxisX3D axisX3D = (Arction.Wpf.Charting.Axes.AxisX3D)((object)axis);
                    axisLength = MR.m_dimensions.m_fX;

                    // TopFront runs from A to C. In the XY plane the title and units move along Y;
                    // in the XZ plane they move along Z.
                    if (axisX3D.m_location == AxisXLocation3D.TopFront)
                    {
                        axisStart = vertices.A;
                        axisEnd = vertices.C;
                        offsetY = vertices.A.Y;
                        offsetZ = vertices.A.Z;
                        if (axisX3D.m_orientationPlane == PlaneXAxis3D.XY)
                        {
                            axisCrossSection = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            YAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Inside);
                            // Example: titleDistanceToAxis 10 with an Outside alignment gives (0,
                            // 10, 0); any other alignment gives (0, -10, 0).
                            if (bKeepTitleInside) titleOffset = new Vector3(0, titleDistanceToAxis, 0);
                            else titleOffset = new Vector3(0, -titleDistanceToAxis, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, unitsDistanceToAxis, 0);
                            else unitsOffset = new Vector3(0, -unitsDistanceToAxis, 0);
                        }
                        else
                        {
                            // In the XZ plane this location uses the XAD/Outside pairing, and the
                            // Z offsets take the opposite signs to the XY case above.
                            axisCrossSection = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            XAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Outside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, 0, -titleDistanceToAxis);
                            else titleOffset = new Vector3(0, 0, titleDistanceToAxis);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, 0, -unitsDistanceToAxis);
                            else unitsOffset = new Vector3(0, 0, unitsDistanceToAxis);
                        }
                    }
                    else if (axisX3D.m_location == AxisXLocation3D.TopBack)
                    {
                        axisStart = vertices.I;
                        axisEnd = vertices.J;
                        offsetY = vertices.I.Y;
                        offsetZ = vertices.I.Z;
                        if (axisX3D.m_orientationPlane == PlaneXAxis3D.XY)
                        {
                            axisCrossSection = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            YAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Inside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, titleDistanceToAxis, 0);
                            else titleOffset = new Vector3(0, -titleDistanceToAxis, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, unitsDistanceToAxis, 0);
                            else unitsOffset = new Vector3(0, -unitsDistanceToAxis, 0);
                        }
                        else
                        {
                            axisCrossSection = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            YAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Inside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, 0, titleDistanceToAxis);
                            else titleOffset = new Vector3(0, 0, -titleDistanceToAxis);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, 0, unitsDistanceToAxis);
                            else unitsOffset = new Vector3(0, 0, -unitsDistanceToAxis);
                        }
                    }
                    else if (axisX3D.m_location == AxisXLocation3D.BottomFront)
                    {
                        // BottomFront runs from F to H. Both of its planes use XAD with Outside,
                        // and title and units offsets point the opposite way to TopFront in the XY
                        // plane.
                        axisStart = vertices.F;
                        axisEnd = vertices.H;
                        offsetY = vertices.F.Y;
                        offsetZ = vertices.F.Z;
                        if (axisX3D.m_orientationPlane == PlaneXAxis3D.XY)
                        {
                            axisCrossSection = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            XAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Outside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, -titleDistanceToAxis, 0);
                            else titleOffset = new Vector3(0, titleDistanceToAxis, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, -unitsDistanceToAxis, 0);
                            else unitsOffset = new Vector3(0, unitsDistanceToAxis, 0);
                        }
                        else
                        {
                            axisCrossSection = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            XAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Outside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, 0, -titleDistanceToAxis);
                            else titleOffset = new Vector3(0, 0, titleDistanceToAxis);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, 0, -unitsDistanceToAxis);
                            else unitsOffset = new Vector3(0, 0, unitsDistanceToAxis);
                        }
                    }
                    else if (axisX3D.m_location == AxisXLocation3D.BottomBack)
                    {
                        // BottomBack runs from K to L. The XY plane uses the XAD/Outside pairing
                        // and the XZ plane uses YAD/Inside.
                        axisStart = vertices.K;
                        axisEnd = vertices.L;
                        offsetY = vertices.K.Y;
                        offsetZ = vertices.K.Z;
                        if (axisX3D.m_orientationPlane == PlaneXAxis3D.XY)
                        {
                            axisCrossSection = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            XAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Outside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, -titleDistanceToAxis, 0);
                            else titleOffset = new Vector3(0, titleDistanceToAxis, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, -unitsDistanceToAxis, 0);
                            else unitsOffset = new Vector3(0, unitsDistanceToAxis, 0);
                        }
                        else
                        {
                            axisCrossSection = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            YAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Inside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, 0, titleDistanceToAxis);
                            else titleOffset = new Vector3(0, 0, -titleDistanceToAxis);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, 0, unitsDistanceToAxis);
                            else unitsOffset = new Vector3(0, 0, -unitsDistanceToAxis);
                        }
                    }
                }

                else if (axis.m_dimension == AxisDimension3D.Y)
                {
                    Arction.Wpf.Charting.Axes.AxisY3D axisY3D = (Arction.Wpf.Charting.Axes.AxisY3D)((object)axis);
                    axisLength = MR.m_dimensions.m_fY;
                    // FrontLeft moves title and units along X in the XY plane and along Z in the
                    // YZ plane. Both planes use XAD with Outside.
                    if (axisY3D.m_location == AxisYLocation3D.FrontLeft)
                    {
                        axisStart = vertices.F;
                        axisEnd = vertices.A;
                        offsetX = vertices.A.X;
                        offsetZ = vertices.A.Z;
                        if (axisY3D.m_orientationPlane == PlaneYAxis3D.XY)
                        {
                            axisCrossSection = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            XAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Outside);
                            if (bKeepTitleInside) titleOffset = new Vector3(-titleDistanceToAxis, 0, 0);
                            else titleOffset = new Vector3(titleDistanceToAxis, 0, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(-unitsDistanceToAxis, 0, 0);
                            else unitsOffset = new Vector3(unitsDistanceToAxis, 0, 0);
                        }
                        else
                        {
                            axisCrossSection = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            XAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Outside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, 0, -titleDistanceToAxis);
                            else titleOffset = new Vector3(0, 0, titleDistanceToAxis);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, 0, -unitsDistanceToAxis);
                            else unitsOffset = new Vector3(0, 0, unitsDistanceToAxis);
                        }
                    }
                    else if (axisY3D.m_location == AxisYLocation3D.FrontRight)
                    {
                        // FrontRight uses YAD/Inside and negative-X offsets in the XY plane, and
                        // XAD/Outside with Z offsets in the YZ plane.
                        axisStart = vertices.H;
                        axisEnd = vertices.C;
                        offsetX = vertices.C.X;
                        offsetZ = vertices.C.Z;
                        if (axisY3D.m_orientationPlane == PlaneYAxis3D.XY)
                        {
                            axisCrossSection = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            YAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Inside);
                            if (bKeepTitleInside) titleOffset = new Vector3(titleDistanceToAxis, 0, 0);
                            else titleOffset = new Vector3(-titleDistanceToAxis, 0, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(unitsDistanceToAxis, 0, 0);
                            else unitsOffset = new Vector3(-unitsDistanceToAxis, 0, 0);
                        }
                        else
                        {
                            axisCrossSection = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            XAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Outside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, 0, -titleDistanceToAxis);
                            else titleOffset = new Vector3(0, 0, titleDistanceToAxis);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, 0, -unitsDistanceToAxis);
                            else unitsOffset = new Vector3(0, 0, unitsDistanceToAxis);
                        }
                    }
                    else if (axisY3D.m_location == AxisYLocation3D.BackLeft)
                    {
                        // BackLeft uses XAD/Outside in the XY plane and YAD/Inside in the YZ
                        // plane.
                        axisStart = vertices.K;
                        axisEnd = vertices.I;
                        offsetX = vertices.I.X;
                        offsetZ = vertices.I.Z;
                        if (axisY3D.m_orientationPlane == PlaneYAxis3D.XY)
                        {
                            axisCrossSection = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            XAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Outside);
                            if (bKeepTitleInside) titleOffset = new Vector3(-titleDistanceToAxis, 0, 0);
                            else titleOffset = new Vector3(titleDistanceToAxis, 0, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(-unitsDistanceToAxis, 0, 0);
                            else unitsOffset = new Vector3(unitsDistanceToAxis, 0, 0);
                        }
                        else
                        {
                            axisCrossSection = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            YAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Inside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, 0, titleDistanceToAxis);
                            else titleOffset = new Vector3(0, 0, -titleDistanceToAxis);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, 0, unitsDistanceToAxis);
                            else unitsOffset = new Vector3(0, 0, -unitsDistanceToAxis);
                        }
                    }
                    else if (axisY3D.m_location == AxisYLocation3D.BackRight)
                    {
                        // BackRight uses YAD/Inside in both planes, with signs mirrored relative
                        // to BackLeft.
                        axisStart = vertices.L;
                        axisEnd = vertices.J;
                        offsetX = vertices.J.X;
                        offsetZ = vertices.J.Z;
                        if (axisY3D.m_orientationPlane == PlaneYAxis3D.XY)
                        {
                            axisCrossSection = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            YAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Inside);
                            if (bKeepTitleInside) titleOffset = new Vector3(titleDistanceToAxis, 0, 0);
                            else titleOffset = new Vector3(-titleDistanceToAxis, 0, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(unitsDistanceToAxis, 0, 0);
                            else unitsOffset = new Vector3(-unitsDistanceToAxis, 0, 0);
                        }
                        else
                        {
                            axisCrossSection = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            YAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Inside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, 0, titleDistanceToAxis);
                            else titleOffset = new Vector3(0, 0, -titleDistanceToAxis);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, 0, unitsDistanceToAxis);
                            else unitsOffset = new Vector3(0, 0, -unitsDistanceToAxis);
                        }
                    }
                }

                else if (axis.m_dimension == AxisDimension3D.Z)
                {
                    // Z axes run A→I, C→J, F→K and H→L, with the X and Y offsets read from the
                    // start vertex. The four location checks below are plain ifs, but the
                    // locations are distinct values, so at most one branch runs.
                    Arction.Wpf.Charting.Axes.AxisZ3D axisZ3D = (Arction.Wpf.Charting.Axes.AxisZ3D)((object)axis);
                    axisLength = MR.m_dimensions.m_fZ;
                    // TopLeft uses XAD/Outside with X offsets in the XZ plane, and YAD/Inside with
                    // Y offsets in the YZ plane.
                    if (axisZ3D.m_location == AxisZLocation3D.TopLeft)
                    {
                        axisStart = vertices.A;
                        axisEnd = vertices.I;
                        offsetX = vertices.A.X;
                        offsetY = vertices.A.Y;
                        if (axisZ3D.m_orientationPlane == PlaneZAxis3D.XZ)
                        {
                            axisCrossSection = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            XAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Outside);
                            if (bKeepTitleInside) titleOffset = new Vector3(-titleDistanceToAxis, 0, 0);
                            else titleOffset = new Vector3(titleDistanceToAxis, 0, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(-unitsDistanceToAxis, 0, 0);
                            else unitsOffset = new Vector3(unitsDistanceToAxis, 0, 0);
                        }
                        else
                        {
                            axisCrossSection = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            YAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Inside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, titleDistanceToAxis, 0);
                            else titleOffset = new Vector3(0, -titleDistanceToAxis, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, unitsDistanceToAxis, 0);
                            else unitsOffset = new Vector3(0, -unitsDistanceToAxis, 0);
                        }
                    }
                    // TopRight uses YAD/Inside in both planes, with negative-X offsets in XZ and Y
                    // offsets in YZ.
                    if (axisZ3D.m_location == AxisZLocation3D.TopRight)
                    {
                        axisStart = vertices.C;
                        axisEnd = vertices.J;
                        offsetX = vertices.C.X;
                        offsetY = vertices.C.Y;
                        if (axisZ3D.m_orientationPlane == PlaneZAxis3D.XZ)
                        {
                            axisCrossSection = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            YAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Inside);
                            if (bKeepTitleInside) titleOffset = new Vector3(titleDistanceToAxis, 0, 0);
                            else titleOffset = new Vector3(-titleDistanceToAxis, 0, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(unitsDistanceToAxis, 0, 0);
                            else unitsOffset = new Vector3(-unitsDistanceToAxis, 0, 0);
                        }
                        else
                        {
                            axisCrossSection = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            YAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Inside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, titleDistanceToAxis, 0);
                            else titleOffset = new Vector3(0, -titleDistanceToAxis, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, unitsDistanceToAxis, 0);
                            else unitsOffset = new Vector3(0, -unitsDistanceToAxis, 0);
                        }
                    }
                    // BottomLeft uses XAD/Outside in both planes. Its Y offsets in the YZ plane
                    // point the opposite way to the top locations.
                    if (axisZ3D.m_location == AxisZLocation3D.BottomLeft)
                    {
                        axisStart = vertices.F;
                        axisEnd = vertices.K;
                        offsetX = vertices.F.X;
                        offsetY = vertices.F.Y;
                        if (axisZ3D.m_orientationPlane == PlaneZAxis3D.XZ)
                        {
                            axisCrossSection = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            XAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Outside);
                            if (bKeepTitleInside) titleOffset = new Vector3(-titleDistanceToAxis, 0, 0);
                            else titleOffset = new Vector3(titleDistanceToAxis, 0, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(-unitsDistanceToAxis, 0, 0);
                            else unitsOffset = new Vector3(unitsDistanceToAxis, 0, 0);
                        }
                        else
                        {
                            axisCrossSection = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            XAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Outside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, -titleDistanceToAxis, 0);
                            else titleOffset = new Vector3(0, titleDistanceToAxis, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, -unitsDistanceToAxis, 0);
                            else unitsOffset = new Vector3(0, unitsDistanceToAxis, 0);
                        }
                    }
                    // BottomRight uses YAD/Inside in the XZ plane and XAD/Outside in the YZ plane.
                    if (axisZ3D.m_location == AxisZLocation3D.BottomRight)
                    {
                        axisStart = vertices.H;
                        axisEnd = vertices.L;
                        offsetX = vertices.H.X;
                        offsetY = vertices.H.Y;
                        if (axisZ3D.m_orientationPlane == PlaneZAxis3D.XZ)
                        {
                            axisCrossSection = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            YAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Inside);
                            if (bKeepTitleInside) titleOffset = new Vector3(titleDistanceToAxis, 0, 0);
                            else titleOffset = new Vector3(-titleDistanceToAxis, 0, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(unitsDistanceToAxis, 0, 0);
                            else unitsOffset = new Vector3(-unitsDistanceToAxis, 0, 0);
                        }
                        else
                        {
                            axisCrossSection = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside) { alignmentShift = -axisThickness; }
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner) { alignmentShift = -axisThickness / 2f; }
                            XAD(axis, out majorTickShift, out minorTickShift, AxisAlignment3D.Outside);
                            if (bKeepTitleInside) titleOffset = new Vector3(0, -titleDistanceToAxis, 0);
                            else titleOffset = new Vector3(0, titleDistanceToAxis, 0);
                            if (bKeepUnitsInside) unitsOffset = new Vector3(0, -unitsDistanceToAxis, 0);
                            else unitsOffset = new Vector3(0, unitsDistanceToAxis, 0);
                        }
                    }
                }

                // Both endpoints go through MR.JCE with a factor of 0.25. The tick points built
                // later use 0.5, so the factor differs between the axis line and the ticks.
                axisStart = MR.JCE(axisStart, 0.25f);
                axisEnd = MR.JCE(axisEnd, 0.25f);

                Vector3 axisVertex1, axisVertex2, axisVertex3, axisVertex4;
                Vector3 firstNibVertex1, firstNibVertex2, firstNibVertex3, firstNibVertex4;
                Vector3 secondNibVertex1, secondNibVertex2, secondNibVertex3, secondNibVertex4;
                Vector3 majorTickBase1, majorTickBase2, minorTickBase1, minorTickBase2;
                Vector3 labelBoundsMin, labelBoundsMax;
                // WAD takes the endpoints, cross-section, thickness, alignment shift and tick
                // lengths and shifts. It outputs the four body corners, four corners for each nib,
                // two base points each for major and minor ticks, and the label bounds. Every
                // later placement builds on these values.
                WAD(axis, axisStart, axisEnd, axisCrossSection, axisThickness, alignmentShift, majorTickLength, majorTickShift, minorTickLength, minorTickShift,
                    out axisVertex1, out axisVertex2, out axisVertex3, out axisVertex4,
                    out firstNibVertex1, out firstNibVertex2, out firstNibVertex3, out firstNibVertex4,
                    out secondNibVertex1, out secondNibVertex2, out secondNibVertex3, out secondNibVertex4,
                    out majorTickBase1, out majorTickBase2, out minorTickBase1, out minorTickBase2,
                    out labelBoundsMin, out labelBoundsMax);
                #endregion

                // The body vertices are written into the new axis draw data, using the camera's
                // EVB by reference.
                this.m_rd.Update3DAxisPosition(
                    ref axisDrawData, ref branchIndex,
                    ref axisVertex1, ref axisVertex2, ref axisVertex3, ref axisVertex4,
                    ref MR.m_camera.EVB,
                    bStaticAxis);
                // The body box spans corners 1 and 4, and the label box spans the bounds from WAD.
                // Both are stored on the axis as FH and IH.
                axis.FH = new SharpDX.BoundingBox(axisVertex1, axisVertex4);
                axis.IH = new SharpDX.BoundingBox(labelBoundsMin, labelBoundsMax);

                //block axis drag nibs
                if (axis.m_bAllowMouseScaling)
                {
                    // Nib geometry and nib boxes are updated only when mouse scaling is allowed.
                    // branchIndex is reset so the first nib's draw data starts at its first
                    // branch.
                    branchIndex = 0;
                    this.m_rd.Update3DAxisNibPosition(
                        ref firstNibDrawData, ref branchIndex,
                        ref firstNibVertex1, ref firstNibVertex2, ref firstNibVertex3, ref firstNibVertex4,
                        ref MR.m_camera.EVB,
                        bStaticAxis);
                    // A reversed axis swaps which nib box goes to GH and which to HH. Each box is
                    // made from corners 1 and 3 of its nib.
                    if (axis.m_bReversed)
                    {
                        axis.GH = new SharpDX.BoundingBox(secondNibVertex1, secondNibVertex3);
                        axis.HH = new SharpDX.BoundingBox(firstNibVertex1, firstNibVertex3);
                    }
                    else
                    {
                        axis.GH = new SharpDX.BoundingBox(firstNibVertex1, firstNibVertex3);
                        axis.HH = new SharpDX.BoundingBox(secondNibVertex1, secondNibVertex3);
                    }

                    // The counter is reset again so the second nib's draw data also starts at its
                    // first branch.
                    branchIndex = 0;
                    this.m_rd.Update3DAxisNibPosition(
                        ref secondNibDrawData, ref branchIndex,
                        ref secondNibVertex1, ref secondNibVertex2, ref secondNibVertex3, ref secondNibVertex4,
                        ref MR.m_camera.EVB,
                        bStaticAxis);
                }
                //block axis drag nibs

                #region collision detection
                Vector3 centerOfBBLine = new Vector3(this.m_view3D.m_dimensions.m_fX / 2f, this.m_view3D.m_dimensions.m_fY / 2f, this.m_view3D.m_dimensions.m_fZ / 2f);

                // Next comes a plane through the edge the axis lies on. The origin signs (each ±1
                // or 0) are multiplied component by component with half the view dimensions, and
                // the normal follows the orientation plane. Example: view dimensions (200, 100,
                // 200) and an X axis at BottomFront give (0,-1,-1)·(100,50,100) = (0,-50,-100).
                Vector3 planeNormal = new Vector3();
                Vector3 planeOrigin = new Vector3();
                if (axis is Arction.Wpf.Charting.Axes.AxisX3D)
                {
                    Arction.Wpf.Charting.Axes.AxisX3D axisX3D = (axis as Arction.Wpf.Charting.Axes.AxisX3D);
                    // For X axes, the XY plane gives a Z normal and any other plane gives a Y
                    // normal.
                    planeNormal = axisX3D.m_orientationPlane == PlaneXAxis3D.XY ? new Vector3(0, 0, 1f) : new Vector3(0, 1f, 0);
                    switch (axisX3D.m_location)
                    {
                        case AxisXLocation3D.BottomBack:
                            planeOrigin = new Vector3(0, -1, 1);
                            break;
                        case AxisXLocation3D.BottomFront:
                            planeOrigin = new Vector3(0, -1, -1);
                            break;
                        case AxisXLocation3D.TopBack:
                            planeOrigin = new Vector3(0, 1, 1);
                            break;
                        case AxisXLocation3D.TopFront:
                            planeOrigin = new Vector3(0, 1, -1);
                            break;
                    }
                }
                else if (axis is Arction.Wpf.Charting.Axes.AxisY3D)
                {
                    Arction.Wpf.Charting.Axes.AxisY3D axisY3D = (axis as Arction.Wpf.Charting.Axes.AxisY3D);
                    // For Y axes, the XY plane gives a Z normal and any other plane gives an X
                    // normal.
                    planeNormal = axisY3D.m_orientationPlane == PlaneYAxis3D.XY ? new Vector3(0, 0, 1f) : new Vector3(1, 0, 0);
                    switch (axisY3D.m_location)
                    {
                        case AxisYLocation3D.FrontLeft:
                            planeOrigin = new Vector3(-1, 0, -1);
                            break;
                        case AxisYLocation3D.BackLeft:
                            planeOrigin = new Vector3(-1, 0, 1);
                            break;
                        case AxisYLocation3D.FrontRight:
                            planeOrigin = new Vector3(1, 0, -1);
                            break;
                        case AxisYLocation3D.BackRight:
                            planeOrigin = new Vector3(1, 0, 1);
                            break;
                    }
                }
                else if (axis is Arction.Wpf.Charting.Axes.AxisZ3D)
                {
                    Arction.Wpf.Charting.Axes.AxisZ3D axisZ3D = (axis as Arction.Wpf.Charting.Axes.AxisZ3D);
                    // For Z axes, the XZ plane gives a Y normal and any other plane gives an X
                    // normal.
                    planeNormal = axisZ3D.m_orientationPlane == PlaneZAxis3D.XZ ? new Vector3(0, 1, 0) : new Vector3(1, 0, 0);
                    switch (axisZ3D.m_location)
                    {
                        case AxisZLocation3D.BottomRight:
                            planeOrigin = new Vector3(1, -1, 0);
                            break;
                        case AxisZLocation3D.BottomLeft:
                            planeOrigin = new Vector3(-1, -1, 0);
                            break;
                        case AxisZLocation3D.TopLeft:
                            planeOrigin = new Vector3(-1, 1, 0);
                            break;
                        case AxisZLocation3D.TopRight:
                            planeOrigin = new Vector3(1, 1, 0);
                            break;
                    }
                }
                // The plane is built from a point and a normal and stored on the axis as PH.
                axis.PH = new SharpDX.Plane(planeOrigin * centerOfBBLine, planeNormal);
                #endregion

                #region format
                // This is a starting value only. GMC or KLC may replace it with a format chosen
                // from the tick spacing.
                string strFormatted = global::A.DM.C(1697);

                string axisLabelsNumberFormat = axis.m_strLabelsNumberFormat;

                // The body corners 1 and 2 are projected to screen points. Their difference gives
                // the axis's on-screen extent, which drives tick spacing and label measurement.
                Vector2 startPoint = MR.LCE(axisVertex1, false);
                Vector2 endPoint = MR.LCE(axisVertex2, false);

                string axisLabelsTimeFormat = axis.m_strLabelsTimeFormat;
                bool bLogarithmicAxis = axis.m_scaleType == ScaleType.Logarithmic;

                // The label font is created on demand through PNE when it has not been built yet.
                System.Drawing.Font font = axis.m_labelsFont.m_fontWinforms;
                if (font == null)
                {
                    axis.m_labelsFont.PNE();
                    font = axis.m_labelsFont.m_fontWinforms;
                }

                // These hold custom-tick data. arTickVertices, cTickColors and customTickIndices
                // are allocated only on the custom-tick path.
                double[] arTickValues = null; int[] cTickColors = null; double[] lineLengths = null; bool bTicksFilled = false;
                int[] customTickIndices = null;
                Vector3[] arTickVertices = null;
                // There are three ways to get tick values. Automatic spacing via GMC is used only
                // for linear axes without custom ticks. Otherwise the widest label is measured
                // first, and then custom ticks, logarithmic ticks (GLC) or FLC supply the values.
                if (axis.m_bAutoDivSpacing && !bLogarithmicAxis && !axis.m_bCustomTicksEnabled)
                {
                    // GMC returns the values and a matching format. With auto-formatting, a Time
                    // axis takes it as the time format and every other value type takes it as the
                    // number format.
                    axis.WF = axis.GMC(startPoint, endPoint, out strFormatted);
                    if (axis.m_bAutoFormatLabels)
                    {
                        if (axis.m_valueType == AxisValueType.Time) axisLabelsTimeFormat = strFormatted;
                        else axisLabelsNumberFormat = strFormatted;
                    }
                }
                else
                {
                    // FMC gives the text to measure, and TV measures it with the label font, so
                    // the spacing can allow for the widest label.
                    string strMaxText = axis.FMC();
                    System.Drawing.Rectangle maximumDimensions = TV(strMaxText, font);
                    Vector2 vtAxis = startPoint - endPoint;

                    // Adding 0.5 before the int cast rounds a non-negative result to the nearest
                    // whole number. For example, 12.6 becomes 13.1, which truncates to 13.
                    axis.RF = (int)(global::A.EK.H(maximumDimensions, axis.m_dLabelsAngle, vtAxis) + 0.5);

                    if (axis.m_bCustomTicksEnabled)
                    {
                        // Only custom ticks that are visible and inside [m_dMinimum, m_dMaximum]
                        // are kept, and index counts them. A length is written before the range
                        // check, so an out-of-range tick's length is overwritten by the next kept
                        // tick.
                        int nLen = axis.AG.Count;
                        arTickValues = new double[nLen];
                        int index = 0;
                        lineLengths = new double[nLen];
                        cTickColors = new int[nLen];
                        customTickIndices = new int[nLen];
                        arTickVertices = new Vector3[nLen * 2];

                        bool bVisible = false;
                        for (int i = 0; i < nLen; i++)
                        {
                            bVisible = axis.AG[i].m_bVisible;
                            if (bVisible)
                            {
                                lineLengths[index] = axis.AG[i].m_iLength;
                                double dVl = axis.AG[i].m_dValue;
                                if (axis.m_dMinimum <= dVl && dVl <= axis.m_dMaximum)
                                {
                                    cTickColors[index] = ExtensionsClass.BB(axis.AG[i].m_color);
                                    // Each kept tick's position in AG is recorded, because the
                                    // tick loop later looks up the custom tick by its index in the
                                    // compacted WF.
                                    customTickIndices[index] = i;
                                    arTickValues[index++] = dVl;
                                }
                            }
                        }
                        // Example: 5 custom ticks with one hidden and one out of range give index
                        // 3, so three arrays shrink to length 3. customTickIndices keeps length 5
                        // with its first three entries in use, and arTickVertices keeps length 10.
                        if (index != nLen)
                        {
                            System.Array.Resize(ref arTickValues, index);
                            System.Array.Resize(ref lineLengths, index);
                            System.Array.Resize(ref cTickColors, index);
                        }
                        // The compacted values become WF. bTicksFilled records that the custom
                        // values have already been gathered.
                        axis.WF = arTickValues;
                        arTickValues = null;
                        bTicksFilled = true;
                    }
                    else if (bLogarithmicAxis)
                    {
                        axis.WF = axis.GLC();
                    }
                    else
                    {
                        // FLC takes the range and the on-screen axis length in whole pixels,
                        // truncated by the cast.
                        axis.WF = axis.FLC(axis.m_dMinimum, axis.m_dMaximum, (int)vtAxis.Length());
                        if (axis.m_bAutoFormatLabels)
                        {
                            // The count is held at 2 or more so that (max - min) / (ticks - 1)
                            // never divides by zero. Example: range 0 to 100 with 6 ticks passes a
                            // step of 20 to KLC, which fills strFormatted.
                            int ticks = 2;
                            if (axis.WF != null) ticks = axis.WF.Length;
                            if (ticks < 2) ticks = 2;
                            double distance = 0;
                            axis.KLC((axis.m_dMaximum - axis.m_dMinimum) / (ticks - 1), ref strFormatted, ref distance);
                            // On this path both Time and DateTime axes take the result as their
                            // time format. Other types take it as the number format.
                            if (axis.m_valueType == AxisValueType.Time || axis.m_valueType == AxisValueType.DateTime) axisLabelsTimeFormat = strFormatted;
                            else axisLabelsNumberFormat = strFormatted;
                        }
                    }
                }

                #endregion
                int arLen = 0;
                // Two vertices are reserved per tick value. SG is initialized by ref, so it ends
                // up holding draw data sized for this count.
                if (axis.WF != null) arLen = axis.WF.Length;
                int linesCount = arLen * 2;
                this.m_rd.Initialize3DVertices(linesCount, DrawDataType3D.LinearList, ref axis.SG);

                //ticks or grids array
                int arrIndex = 0;
                // This is passed by ref to every label item, so consecutive labels share one
                // rectangle, starting from Empty.
                System.Drawing.RectangleF previousLabel = System.Drawing.RectangleF.Empty;
                int intColor = 0;
                // The major tick style colour is used only for standard ticks. Custom ticks carry
                // their own colours.
                if (!axis.m_bCustomTicksEnabled)
                {
                    if (axis.m_majorTickStyle != null) intColor = axis.m_majorTickStyle.m_color.ToArgb();
                }
                Vector3 axisLabelPosition = new Vector3();
                Vector2 point2I = new Vector2();
                float tickPosition = 0;
                Vector3 tickBegin = new Vector3();
                Vector3 tickEnd = new Vector3();
                // bOne makes sure the label side and gap are decided once, from the first labelled
                // tick, and then reused for every label.
                bool bDrawLabelsBySides = true;
                bool bOne = false;
                Vector3 labelTickGap = new Vector3();

                int dataIndex = 0;

                int tickLength = axis.WF.Length;
                arTickValues = new double[tickLength];

                if (!bTicksFilled && axis.m_bCustomTicksEnabled)
                {
                    arTickValues = new double[axis.AG.Count];
                    for (int i = 0; i < axis.AG.Count; i++)
                    {
                        bool bVis = axis.AG[i].m_bVisible;
                        if (bVis)
                        {
                            if (axis.AG[i].m_style == CustomTickStyle.Label || axis.AG[i].m_style == CustomTickStyle.Grid)
                            {
                                double value = axis.AG[i].m_dValue;
                                if (axis.m_dMinimum <= value && value <= axis.m_dMaximum)
                                {
                                    arTickValues[dataIndex++] = value;
                                }
                            }
                        }
                    }
                    if (dataIndex != tickLength)
                    {
                        System.Array.Resize(ref arTickValues, dataIndex);
                    }
                    axis.WF = arTickValues;
                    dataIndex = 0;
                }

                tickLength = axis.WF.Length;
                // The label angle is converted from degrees to radians for FCD. For example, 45
                // degrees becomes about 0.785.
                float radians = (float)((axis.m_dLabelsAngle / 180.0) * System.Math.PI);

                // Viewport and view/projection matrices are set from the view and camera before
                // any tick point is projected, with HCE called between the two.
                if (0 < tickLength)
                {
                    m_rd.SetViewPort(m_view3D.OUB);
                    m_view3D.HCE();
                    m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.MVB);
                }

                for (int i = 0; i < tickLength; ++i)
                {
                    double value = axis.WF[i];
                    // Values outside the axis range produce no tick and no label.
                    if (axis.m_dMinimum <= value && value <= axis.m_dMaximum)
                    {
                        // DMC maps the value to a position along axisLength. Only the coordinate
                        // for the axis's own dimension is replaced; the two fixed offsets stay as
                        // the location branch set them.
                        tickPosition = axis.DMC(value, axisLength);

                        if (axis.m_dimension == AxisDimension3D.X) offsetX = tickPosition;
                        else if (axis.m_dimension == AxisDimension3D.Y) offsetY = tickPosition;
                        else if (axis.m_dimension == AxisDimension3D.Z) offsetZ = tickPosition;

                        if (axis.m_bCustomTicksEnabled)
                        {
                            // Because i indexes the compacted WF, customTickIndices[i] maps back
                            // to the custom tick in AG.
                            CustomAxisTick customTick = axis.AG[customTickIndices[i]];
                            // Label and Tick styles are drawn. Their length is changed by moving
                            // one base point by majorTickLength minus the tick's own length: the Y
                            // of the begin point for X axes, the X of the begin point for Y axes,
                            // and the X of the end point for Z axes. Example: a major length of 8
                            // and a custom length of 5 move the begin Y of an X-axis tick by 3.
                            if (customTick.m_style == CustomTickStyle.Label || customTick.m_style == CustomTickStyle.Tick)
                            {
                                if (axis.m_dimension == AxisDimension3D.X)
                                {
                                    tickBegin = MR.JCE(
                                        new Vector3(
                                            majorTickBase1.X + offsetX, majorTickBase1.Y + offsetY + majorTickLength - customTick.m_iLength,
                                            majorTickBase1.Z + offsetZ
                                        ), 0.5f);
                                    tickEnd = MR.JCE(
                                        new Vector3(
                                            majorTickBase2.X + offsetX, majorTickBase2.Y + offsetY,
                                            majorTickBase2.Z + offsetZ
                                        ), 0.5f);
                                }
                                else if (axis.m_dimension == AxisDimension3D.Y)
                                {
                                    tickBegin = MR.JCE(
                                        new Vector3(
                                            majorTickBase1.X + offsetX + majorTickLength - customTick.m_iLength, majorTickBase1.Y + offsetY,
                                            majorTickBase1.Z + offsetZ
                                        ), 0.5f);
                                    tickEnd = MR.JCE(
                                        new Vector3(
                                            majorTickBase2.X + offsetX, majorTickBase2.Y + offsetY,
                                            majorTickBase2.Z + offsetZ
                                        ), 0.5f);
                                }
                                else
                                {
                                    tickBegin = MR.JCE(
                                        new Vector3(
                                            majorTickBase1.X + offsetX, majorTickBase1.Y + offsetY,
                                            majorTickBase1.Z + offsetZ
                                        ), 0.5f);
                                    tickEnd = MR.JCE(
                                        new Vector3(
                                            majorTickBase2.X + offsetX - majorTickLength + customTick.m_iLength, majorTickBase2.Y + offsetY,
                                            majorTickBase2.Z + offsetZ
                                        ), 0.5f);
                                }

                                // Each point is also copied into arTickVertices at the current
                                // arrIndex. The DirectX path below rebuilds SG from that array.
                                arTickVertices[arrIndex] = tickBegin;
                                this.m_rd.Update3DDrawDataPoint(
                                    ref axis.SG,
                                    ref arrIndex,
                                    ref tickBegin,
                                    ExtensionsClass.BB(customTick.m_color));

                                arTickVertices[arrIndex] = tickEnd;
                                this.m_rd.Update3DDrawDataPoint(
                                    ref axis.SG,
                                    ref arrIndex,
                                    ref tickEnd,
                                    ExtensionsClass.BB(customTick.m_color));
                            }
                            else
                            {
                                // Other styles only compute tickBegin and tickEnd, with no length
                                // change. Nothing is written to SG or arTickVertices, but the
                                // points still place the label below.
                                if (axis.m_dimension == AxisDimension3D.X)
                                {
                                    tickBegin = MR.JCE(
                                        new Vector3(
                                            majorTickBase1.X + offsetX, majorTickBase1.Y + offsetY,
                                            majorTickBase1.Z + offsetZ
                                        ), 0.5f);
                                    tickEnd = MR.JCE(
                                        new Vector3(
                                            majorTickBase2.X + offsetX, majorTickBase2.Y + offsetY,
                                            majorTickBase2.Z + offsetZ
                                        ), 0.5f);
                                }
                                else if (axis.m_dimension == AxisDimension3D.Y)
                                {
                                    tickBegin = MR.JCE(
                                        new Vector3(
                                            majorTickBase1.X + offsetX, majorTickBase1.Y + offsetY,
                                            majorTickBase1.Z + offsetZ
                                        ), 0.5f);
                                    tickEnd = MR.JCE(
                                        new Vector3(
                                            majorTickBase2.X + offsetX, majorTickBase2.Y + offsetY,
                                            majorTickBase2.Z + offsetZ
                                        ), 0.5f);
                                }
                                else
                                {
                                    tickBegin = MR.JCE(
                                        new Vector3(
                                            majorTickBase1.X + offsetX, majorTickBase1.Y + offsetY,
                                            majorTickBase1.Z + offsetZ
                                        ), 0.5f);
                                    tickEnd = MR.JCE(
                                        new Vector3(
                                            majorTickBase2.X + offsetX, majorTickBase2.Y + offsetY,
                                            majorTickBase2.Z + offsetZ
                                        ), 0.5f);
                                }

                            }
                        }
                        else
                        {
                            // Standard ticks use the major base points, MR.JCE with 0.5 and the
                            // style colour. Two vertices are added to SG for each tick.
                            tickBegin = MR.JCE(new Vector3(
                                    majorTickBase1.X + offsetX,
                                    majorTickBase1.Y + offsetY,
                                    majorTickBase1.Z + offsetZ), 0.5f);
                            tickEnd = MR.JCE(new Vector3(
                                    majorTickBase2.X + offsetX,
                                    majorTickBase2.Y + offsetY,
                                    majorTickBase2.Z + offsetZ), 0.5f);
                            this.m_rd.Update3DDrawDataPoint(ref axis.SG, ref arrIndex, ref tickBegin, intColor);
                            this.m_rd.Update3DDrawDataPoint(ref axis.SG, ref arrIndex, ref tickEnd, intColor);
                        }

                        if (axis.m_bLabelsVisible)
                        {//labels
                            #region labels

                            #region labelTickGap decision
                            if (!bOne)
                            {
                                // Labels go on whichever tick end is farther from axisStart,
                                // compared by squared distance. The gap vector points away from
                                // the axis along the tick. Example: begin at squared distance 100
                                // and end at 16 gives true, so the direction is the normalized
                                // (begin - end) scaled by m_fLabelTickGap.
                                bDrawLabelsBySides = Vector3.DistanceSquared(axisStart, tickBegin) > Vector3.DistanceSquared(axisStart, tickEnd);
                                bOne = true;
                                Vector3 directionCorrection;
                                if (bDrawLabelsBySides) directionCorrection = (tickBegin - tickEnd);
                                else directionCorrection = (tickEnd - tickBegin);
                                directionCorrection.Normalize();
                                labelTickGap = axis.m_fLabelTickGap * directionCorrection;
                            }
                            #endregion
                            ExtensionsClass.FC(MR.LCE(tickBegin, false));
                            PointFloat tickOppositeEnd;
                            if (bDrawLabelsBySides) //draw labels by first tick side
                            {
                                axisLabelPosition = tickBegin + labelTickGap;
                                // The screen point of the other tick end is passed to FCD together
                                // with the label point, for placing the rotated text.
                                tickOppositeEnd = ExtensionsClass.FC(MR.LCE(tickEnd, false));
                            }
                            else //draw labels by second tick side
                            {
                                axisLabelPosition = tickEnd + labelTickGap;
                                tickOppositeEnd = ExtensionsClass.FC(MR.LCE(tickBegin, false));
                            }
                            point2I = MR.LCE(axisLabelPosition, false);
                            // RLC may supply text for this value. When it returns null or an empty
                            // string, the value is formatted with the time and number formats
                            // chosen above.
                            string tempText = axis.RLC(value);
                            if (tempText == null || tempText.Length == 0)
                            {
                                tempText = axis.FormatAxisValue(
                                    value,
                                    axisLabelsTimeFormat,
                                    axisLabelsNumberFormat);
                            }

                            PointFloat ptFloat = new PointFloat(point2I.X, point2I.Y);
                            // The text is measured with the label font, and FCD works out the
                            // drawing origin from the label point, the opposite tick end, the size
                            // and the angle in radians. The item is centred in both directions and
                            // appended to UG.
                            System.Drawing.Rectangle result = TV(tempText, font);
                            Arction.RenderingDefinitions.PointFloat origin = this.FCD(ptFloat, tickOppositeEnd, result, radians);
                            axis.UG.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(axis, null, tempText, origin, font, axis.m_labelsFontColor, Arction.RenderingDefinitions.Alignment.Centre, Arction.RenderingDefinitions.Alignment.Centre, axis.m_dLabelsAngle, ref previousLabel));

                            #endregion
                        }
                    }
                }
                #region custom ticks
                if (0 < tickLength)
                {
                    // The viewport and matrices are set again after the loop, under the same
                    // condition as before it.
                    m_rd.SetViewPort(m_view3D.OUB);
                    m_view3D.HCE();
                    m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.MVB);
                }
                // When custom ticks are on and GetDirectX() equals VQ, SG is replaced by line draw
                // data built from arTickVertices with a colour for each vertex. The old SG is
                // handed to ExtensionsClass.UB before the replacement.
                if (axis.m_bCustomTicksEnabled && m_rd.GetDirectX() == VQ)
                {
                    Arction.RenderingDefinitions.ColorRD[] lineColors = new Arction.RenderingDefinitions.ColorRD[arTickVertices.Length];
                    for (int i = 0; i < cTickColors.Length; i++)
                    {
                        // Tick i colours vertex slots 2i and 2i+1. Example: with three kept ticks,
                        // slots 0 to 5 get colours, and any further slots keep the default
                        // ColorRD.
                        lineColors[i * 2 + 0] = ExtensionsClass.H(cTickColors[i]);
                        lineColors[i * 2 + 1] = ExtensionsClass.H(cTickColors[i]);
                    }
                    Arction.RenderingEngine.DrawData o1 = m_rd.MakeLineDrawData3D(arTickVertices,
                        true,
                        1.0f,
                        LineOptimization.None,
                        LinePattern.FullLine,
                        1,
                        LineAntialias.Quality,
                        lineColors,
                        Arction.RenderingDefinitions.LineJointMitering.Miter);
                    ExtensionsClass.UB(axis.SG);
                    axis.SG = o1;
                }
                #endregion
                if (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
                {
                    // Minor tick values come from FBD, using the major values in WF. Minor ticks
                    // are built only for non-custom axes with a visible minor style.
                    axis.XG = FBD(axis.WF, axis);
                    tickLength = axis.XG.Length;
                    // TG is sized for two vertices per minor value and filled from index 0 in the
                    // minor tick colour.
                    m_rd.Initialize3DVertices(tickLength * 2, DrawDataType3D.LinearList, ref axis.TG);
                    arrIndex = 0;
                    intColor = axis.m_minorTickStyle.m_color.ToArgb();
                    int kk = tickLength;
                    for (int i = 0; i < kk; ++i)
                    {
                        double minorValue = axis.XG[i];
                        // The same range filter and offset placement as for major ticks apply, but
                        // with the minor base points.
                        if (axis.m_dMinimum <= minorValue && minorValue <= axis.m_dMaximum)
                        {
                            tickPosition = axis.DMC(minorValue, axisLength);
                            if (axis.m_dimension == AxisDimension3D.X) offsetX = tickPosition;
                            else if (axis.m_dimension == AxisDimension3D.Y) offsetY = tickPosition;
                            else if (axis.m_dimension == AxisDimension3D.Z) offsetZ = tickPosition;

                            tickBegin = MR.JCE(new Vector3(
                                minorTickBase1.X + offsetX,
                                minorTickBase1.Y + offsetY,
                                minorTickBase1.Z + offsetZ), 0.5f);
                            tickEnd = MR.JCE(new Vector3(
                                minorTickBase2.X + offsetX,
                                minorTickBase2.Y + offsetY,
                                minorTickBase2.Z + offsetZ), 0.5f);
                            this.m_rd.Update3DDrawDataPoint(ref axis.TG, ref arrIndex, ref tickBegin, intColor);
                            this.m_rd.Update3DDrawDataPoint(ref axis.TG, ref arrIndex, ref tickEnd, intColor);
                        }
                    }
                }
                #region title
                if (axis.m_title != null && axis.m_title.m_bVisible)
                {
                    // The title line is the axis line moved by titleOffset. Both ends are
                    // projected to get the on-screen direction.
                    titleStart = axisStart + titleOffset;
                    titleEnd = axisEnd + titleOffset;
                    Vector2 startPoint2D = MR.LCE(titleStart, false); //transform to normalized screen space point
                    Vector2 endPoint2D = MR.LCE(titleEnd, false);
                    // The EB result is scaled by -180/π and the title's own angle is added, giving
                    // the text angle in degrees.
                    double dAngle = -180d * MathRoutines.EB(new PointFloat(startPoint2D.X, startPoint2D.Y), new PointFloat(endPoint2D.X, endPoint2D.Y)) / System.Math.PI
                        + axis.m_title.m_dAngle;
                    // Unless upside-down text is allowed, the angle is first moved into [0, 360)
                    // for negative inputs, and anything strictly between 90 and 270 is flipped by
                    // 180. Example: -90 becomes 270 and stays; 120 becomes -60.
                    if (!axis.m_title.m_bAllowUpsideDown)
                    {
                        if (dAngle < 0) dAngle += 360;
                        if (dAngle > 90 && dAngle < 270) dAngle -= 180;
                    }
                    Vector3 axisLabelTitlePosition = new Vector3();
                    // Beginning alignments use the start point, End alignments use the end point,
                    // and Center alignments use the midpoint.
                    if (axis.m_title.m_alignment == AxisTitleAlignment3D.InsideBeginning || axis.m_title.m_alignment == AxisTitleAlignment3D.OutsideBeginning) axisLabelTitlePosition = titleStart;
                    else if (axis.m_title.m_alignment == AxisTitleAlignment3D.InsideEnd || axis.m_title.m_alignment == AxisTitleAlignment3D.OutsideEnd) axisLabelTitlePosition = titleEnd;
                    else axisLabelTitlePosition = (titleStart + titleEnd) / 2f;

                    // The title size is measured only while XDB is Empty, so a cached size is
                    // reused until it is reset. The font is created first if needed.
                    if (axis.m_title.XDB == System.Drawing.RectangleF.Empty)
                    {
                        if (axis.m_title.m_font.m_fontWinforms == null) axis.m_title.m_font.PNE();
                        axis.m_title.XDB = TV(axis.m_title.m_strTitleText, axis.m_title.m_font.m_fontWinforms);
                    }

                    Vector2 titlePosition2D = MR.LCE(axisLabelTitlePosition, false);
                    Arction.RenderingDefinitions.PointFloat ptFl = new Arction.RenderingDefinitions.PointFloat(titlePosition2D.X, titlePosition2D.Y);
                    if (axis.m_title.m_font.m_fontWinforms == null) axis.m_title.m_font.PNE();
                    // The title item is centred at the projected point with the computed angle.
                    // XDB is passed by ref.
                    axis.YG = new Arction.RenderingDefinitions.BatchTextDrawItem(axis.m_title, axis.m_title, axis.m_title.m_strTitleText, ptFl, axis.m_title.m_font.m_fontWinforms, axis.m_title.m_color, Arction.RenderingDefinitions.Alignment.Centre, Arction.RenderingDefinitions.Alignment.Centre, dAngle, ref axis.m_title.XDB);

                    // The angle is stored in YSB, and m_rectDraw is set to the measured box
                    // centred on the screen point, truncated to int. Example: point (200, 100)
                    // with size 80×20 gives X 160, Y 90, W 80, H 20.
                    axis.m_title.YSB = dAngle;
                    axis.m_title.m_rectDraw.X = (int)(ptFl.X - axis.m_title.XDB.Width / 2F);
                    axis.m_title.m_rectDraw.Y = (int)(ptFl.Y - axis.m_title.XDB.Height / 2F);
                    axis.m_title.m_rectDraw.Width = (int)axis.m_title.XDB.Width;
                    axis.m_title.m_rectDraw.Height = (int)axis.m_title.XDB.Height;

                    //titleShadow
                    axis.AH = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                    // Shadow items come from the title's shadow settings applied to the new title
                    // item, in a fresh list.
                    axis.AH.AddRange(axis.m_title.m_shadow.FXD(axis.YG));
                }
                #endregion

                #region units
                if (axis.m_units != null && axis.m_units.m_bVisible)
                {
                    // Units use the same steps as the title, with two differences: the upside-down
                    // correction is always applied, and m_rectDraw and YSB are not updated.
                    unitsStart = axisStart + unitsOffset;
                    unitsEnd = axisEnd + unitsOffset;
                    Vector2 startPoint2D = MR.LCE(unitsStart, false);
                    Vector2 endPoint2D = MR.LCE(unitsEnd, false);
                    double dAngle = -180d * MathRoutines.EB(new PointFloat(startPoint2D.X, startPoint2D.Y), new PointFloat(endPoint2D.X, endPoint2D.Y)) / System.Math.PI
                        + axis.m_units.m_dAngle;
                    if (dAngle < 0) dAngle += 360;
                    if (dAngle > 90 && dAngle < 270) dAngle -= 180;

                    Vector3 axisLabelTitlePosition = new Vector3();
                    if (axis.m_units.m_alignment == AxisTitleAlignment3D.InsideBeginning || axis.m_units.m_alignment == AxisTitleAlignment3D.OutsideBeginning) axisLabelTitlePosition = unitsStart;
                    else if (axis.m_units.m_alignment == AxisTitleAlignment3D.InsideEnd || axis.m_units.m_alignment == AxisTitleAlignment3D.OutsideEnd) axisLabelTitlePosition = unitsEnd;
                    else axisLabelTitlePosition = (unitsStart + unitsEnd) / 2f;

                    if (axis.m_units.XDB == System.Drawing.RectangleF.Empty)
                    {
                        if (axis.m_units.m_font.m_fontWinforms == null) axis.m_units.m_font.PNE();
                        axis.m_units.XDB = TV(axis.m_units.m_strTitleText, axis.m_units.m_font.m_fontWinforms);
                    }

                    Vector2 titlePosition2D = MR.LCE(axisLabelTitlePosition, false);

                    Arction.RenderingDefinitions.PointFloat ptFl = new Arction.RenderingDefinitions.PointFloat(titlePosition2D.X, titlePosition2D.Y);
                    if (axis.m_units.m_font.m_fontWinforms == null) axis.m_units.m_font.PNE();
                    axis.ZG = new Arction.RenderingDefinitions.BatchTextDrawItem(axis.m_units, axis.m_units, axis.m_units.m_strTitleText, ptFl, axis.m_units.m_font.m_fontWinforms, axis.m_units.m_color, Arction.RenderingDefinitions.Alignment.Centre, Arction.RenderingDefinitions.Alignment.Centre, dAngle, ref axis.m_units.XDB);
                    //unitShadow
                    axis.BH = new List<BatchTextDrawItem>();
                    // Units shadows are built from the new units item into a fresh BH list.
                    axis.BH.AddRange(axis.m_units.m_shadow.FXD(axis.ZG));
                }
                #endregion

                // Clearing VG ends the rebuild request. The previous body, nib and
                // tick-independent draw data are disposed before the new objects are stored, so
                // none of the old objects remain referenced by the axis.
                axis.VG = false;
                Arction.RenderingEngine.DrawData.Dispose(axis.RG);
                Arction.RenderingEngine.DrawData.Dispose(axis.PG);
                Arction.RenderingEngine.DrawData.Dispose(axis.QG);
                axis.RG = axisDrawData;
                axis.PG = firstNibDrawData;
                axis.QG = secondNibDrawData;

                // The title's K flag is reset so that an unchanged title does not trigger another
                // rebuild on the next call.
                if (axis.m_title != null) axis.m_title.K = false;
                #endregion
            }
            if (axis != null)
            {
                //optimization mouse over
                if (axis.m_title != null && axis.YG != null)
                {
                    // The title colour is refreshed on every call, even without a rebuild. FFD
                    // supplies the highlight colour while the view's RUB item is this title and
                    // its highlight mode is not Default; otherwise the base title colour is
                    // restored.
                    if (axis.m_title.m_mouseHighlight != MouseOverHighlight.Default && this.m_view3D.RUB.Item == axis.m_title)
                        axis.YG.m_color = FFD(axis.m_title);
                    else axis.YG.m_color = axis.m_title.m_color;
                }
            }
            // Lines are drawn anti-aliased with additive blend operations, source alpha and
            // inverse source alpha, so line colours are combined using their alpha.
            this.m_rd.EnableAntiAlias(true);
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.BlendOperationAlpha, Arction.RenderingDefinitions.BlendOperation.Add);
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.BlendOperation, Arction.RenderingDefinitions.BlendOperation.Add);
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.DestinationBlendAlpha, Arction.RenderingDefinitions.BlendOption.InverseSourceAlpha);
            this.m_rd.SetRenderState(SO, Arction.RenderingDefinitions.BlendOption.InverseSourceAlpha);
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SourceBlendAlpha, Arction.RenderingDefinitions.BlendOption.SourceAlpha);
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SourceBlend, Arction.RenderingDefinitions.BlendOption.SourceAlpha);

            // GCD(false) is called before the 3D drawing and GCD(true) after the title and units
            // backgrounds, so the two calls bracket all drawing in this method.
            GCD(false);
            // The body is always drawn. Nibs are drawn only with mouse scaling, matching when
            // their geometry was updated. Minor ticks are drawn under the same condition under
            // which they were built.
            this.m_rd.DrawWith3DDrawData(axis.RG);
            if (axis.m_bAllowMouseScaling)
            {
                this.m_rd.DrawWith3DDrawData(axis.PG);
                this.m_rd.DrawWith3DDrawData(axis.QG);
            }

            if (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
            {
                this.m_rd.DrawWith3DDrawData(axis.TG);
            }
            // SG holds both standard and custom ticks, so custom ticks are drawn only while the
            // major tick style exists and is visible.
            if (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
            {
                this.m_rd.DrawWith3DDrawData(axis.SG);
            }

            // Before the title and units backgrounds are drawn, the source factor switches to One
            // and SO to Zero.
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.DestinationBlendAlpha, Arction.RenderingDefinitions.BlendOption.InverseSourceAlpha);
            this.m_rd.SetRenderState(SO, Arction.RenderingDefinitions.BlendOption.Zero);
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SourceBlendAlpha, Arction.RenderingDefinitions.BlendOption.One);
            this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.SourceBlend, Arction.RenderingDefinitions.BlendOption.One);
            #region draw title
            //draw title
            bool bInitializedXYDraw = false;
            // InitializeXYDraw is called at most once per call, and only when a title or units
            // item exists.
            if (axis.YG != null && axis.m_title != null)
            {
                this.m_rd.InitializeXYDraw();
                bInitializedXYDraw = true;
                // The background rectangle is centred on the title item's location with the cached
                // XDB size. BFD draws it rotated by the item's angle with the title's fill and
                // border settings.
                System.Drawing.RectangleF r4 = new System.Drawing.RectangleF(
                    axis.YG.m_pnLocation.X - axis.m_title.XDB.Width / 2F,
                    axis.YG.m_pnLocation.Y - axis.m_title.XDB.Height / 2F,
                    axis.m_title.XDB.Width,
                    axis.m_title.XDB.Height);

                BFD(
                    r4,
                    new PointFloat(0.5F, 0.5F),
                    axis.m_title.m_fill,
                    false, //blink effect
                    System.Drawing.RectangleF.Empty, //global dimensions
                    axis.YG.m_dAngle,
                    axis.m_title.m_border.m_style,
                    axis.m_title.m_border.m_fWidth,
                    axis.m_title.m_border.m_color1,
                    axis.m_title.m_border.m_color2,
                    false);
            }
            #endregion
            #region draw units

            if (axis.ZG != null && axis.m_units != null)
            {
                // The flag prevents a second InitializeXYDraw when the title has already started
                // XY drawing.
                if (!bInitializedXYDraw)
                {
                    this.m_rd.InitializeXYDraw();
                }
                bInitializedXYDraw = true;
                // The units background is placed the same way, from the units item location and
                // its cached size.
                System.Drawing.RectangleF r4 = new System.Drawing.RectangleF(
                    axis.ZG.m_pnLocation.X - axis.m_units.XDB.Width / 2F,
                    axis.ZG.m_pnLocation.Y - axis.m_units.XDB.Height / 2F,
                    axis.m_units.XDB.Width,
                    axis.m_units.XDB.Height);

                BFD(
                    r4,
                    new PointFloat(0.5F, 0.5F),
                    axis.m_units.m_fill,
                    false, //blink effect
                    System.Drawing.RectangleF.Empty, //global dimensions
                    axis.ZG.m_dAngle,
                    axis.m_units.m_border.m_style,
                    axis.m_units.m_border.m_fWidth,
                    axis.m_units.m_border.m_color1,
                    axis.m_units.m_border.m_color2,
                    false);
            }
            #endregion
            // After XY drawing, the camera's view and projection transforms and the z-buffer state
            // are restored. When no background was drawn, this step is skipped because the 3D
            // state was never changed.
            if (bInitializedXYDraw)
            {
                this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.View, this.m_view3D.m_camera.CVB);
                this.m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.Projection, this.m_view3D.m_camera.FVB);
                this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZBufferType, Arction.RenderingDefinitions.ZBufferType.NoZBufferCulling);
                this.m_rd.SetRenderState(NO, true);
            }
            GCD(true);

            // The outputs reference the axis's own objects. A label list held by the caller is
            // cleared by the next rebuild of this axis.
            axisLabels = axis.UG;
            axisTitle = axis.YG;
            axisUnits = axis.ZG;
            axisTitleShadows = axis.AH;
            axisUnitsShadows = axis.BH;
        }
        #endregion---

    }


    #endregion
}
