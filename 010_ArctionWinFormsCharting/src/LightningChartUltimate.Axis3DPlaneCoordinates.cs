/*
 * Builds the 3D geometry for drawing one axis on one chart plane. The main method picks a branch
 * from the plane and the axis dimension, then fills its out vectors. These are the inner and outer
 * edges of the axis strip, two four-corner drag nib rectangles at its ends, major and minor tick
 * extents across the axis, and a box for the mouse-wheel area. It reads only the axis fields and
 * the shared m_view3D zoom-pan options. The two tick-offset helpers turn a tick style's alignment
 * and line length (and, in the second, the axis thickness) into a start offset across the axis.
 */
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Security;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;
using Arction.RenderingDefinitions;


namespace Arction.WinForms.Charting
{
    #region LightningChartUltimate

    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        #region Calculate3DAxisPlaneCoordinates
        /// <summary>
        /// Each branch handles one plane and dimension pair: XZ with X or Z, XY with X or Y, YZ
        /// with Y or Z. For any other pair, no branch matches and every output keeps the zero
        /// vector set below. A tick output gets only the one component that lies across the axis
        /// inside the plane; its other two stay zero. wheelAreaEnd gets its component along the
        /// axis from maxPoint. Its two cross components are set only when the axis casts to the
        /// matching typed axis class.
        /// </summary>
        private void Calculate3DAxisPlaneCoordinates(
            Axes.Axis3DBase axis, SharpDX.Vector3 minPoint, SharpDX.Vector3 maxPoint, Plane3D plane,
            float thickness, float offset, float majorTickLength, float majorTickOffset, float minorTickLength, float minorTickOffset,
            out SharpDX.Vector3 lineStart, out SharpDX.Vector3 lineEnd, out SharpDX.Vector3 outerLineStart,
            out SharpDX.Vector3 outerLineEnd, out SharpDX.Vector3 startNib1, out SharpDX.Vector3 startNib2,
            out SharpDX.Vector3 startNib3, out SharpDX.Vector3 startNib4, out SharpDX.Vector3 endNib1,
            out SharpDX.Vector3 endNib2, out SharpDX.Vector3 endNib3, out SharpDX.Vector3 endNib4,
            out SharpDX.Vector3 majorTickStart, out SharpDX.Vector3 majorTickEnd, out SharpDX.Vector3 minorTickStart,
            out SharpDX.Vector3 minorTickEnd, out SharpDX.Vector3 wheelAreaStart, out SharpDX.Vector3 wheelAreaEnd)
        {
            // Out parameters must all be assigned before any return. Starting from zero vectors
            // also lets each branch write only the components it needs, so every unwritten
            // component of every output reads as 0.
            lineStart = new SharpDX.Vector3();
            lineEnd = new SharpDX.Vector3();
            outerLineStart = new SharpDX.Vector3();
            outerLineEnd = new SharpDX.Vector3();
            startNib1 = new SharpDX.Vector3();
            startNib2 = new SharpDX.Vector3();
            startNib3 = new SharpDX.Vector3();
            startNib4 = new SharpDX.Vector3();
            endNib1 = new SharpDX.Vector3();
            endNib2 = new SharpDX.Vector3();
            endNib3 = new SharpDX.Vector3();
            endNib4 = new SharpDX.Vector3();
            majorTickStart = new SharpDX.Vector3();
            majorTickEnd = new SharpDX.Vector3();
            minorTickStart = new SharpDX.Vector3();
            minorTickEnd = new SharpDX.Vector3();
            wheelAreaStart = new SharpDX.Vector3();
            wheelAreaEnd = new SharpDX.Vector3();

            // The tick offsets are shifted by the same offset that moves the axis line off the
            // plane edge, so the ticks start from the line's own cross coordinate.
            majorTickOffset += offset;
            minorTickOffset += offset;

            // The shift moves a tick across the strip by where it is anchored: 0 for Near or a
            // null style, half the thickness for Center, the full thickness for Far. For example,
            // with thickness 4, Center gives 2 and Far gives 4.
            float majorShift = 0.0f;
            if (axis.m_majorTickStyle != null)
            {
                if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                {
                    majorShift = thickness / 2.0f;
                }
                else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Far)
                {
                    majorShift = thickness;
                }
            }
            // Minor ticks get their own shift from their own style, so major and minor ticks can
            // be anchored differently on the same strip.
            float minorShift = 0.0f;
            if (axis.m_minorTickStyle != null)
            {
                if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
                {
                    minorShift = thickness / 2.0f;
                }
                else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Far)
                {
                    minorShift = thickness;
                }
            }
            // When mouse scaling is allowed, each end of the line is pulled in by one nib width to
            // leave a gap where the drag nib sits. Otherwise the inset is 0 and the nibs overlap
            // the line ends. For example, with X from 0 to 100 and nib width 10, the line runs
            // from 10 to 90.
            float nibInset = (axis.m_bAllowMouseScaling ? axis.m_axisDragNib.m_size.Width : 0f);
            // Nib width is always read, even when the inset is 0, so the nib rectangles keep their
            // size whether or not mouse scaling is on.
            float nibWidth = axis.m_axisDragNib.m_size.Width;
            float nibHeight = axis.m_axisDragNib.m_size.Height;
            if (plane == Plane3D.XZ)
            {
                if (axis.m_dimension == AxisDimension3D.X)
                {
                    // The X axis on the XZ plane runs along X at minPoint/maxPoint Y. It is pushed
                    // in Z by offset, and the outer edge lies a further thickness in +Z, so the
                    // strip spans [Z+offset, Z+offset+thickness].
                    lineStart.X = minPoint.X + nibInset;
                    lineStart.Y = minPoint.Y;
                    lineStart.Z = minPoint.Z + offset;
                    lineEnd.X = maxPoint.X - nibInset;
                    lineEnd.Y = maxPoint.Y;
                    lineEnd.Z = maxPoint.Z + offset;
                    outerLineStart.X = minPoint.X + nibInset;
                    outerLineStart.Y = minPoint.Y;
                    outerLineStart.Z = minPoint.Z + offset + thickness;
                    outerLineEnd.X = maxPoint.X - nibInset;
                    outerLineEnd.Y = maxPoint.Y;
                    outerLineEnd.Z = maxPoint.Z + offset + thickness;
                    // Subtracting the inset brings the start nib back to minPoint.X, so with mouse
                    // scaling on it fills exactly the gap from minPoint.X to lineStart.X. Corners
                    // go 1→2 along +X, 2→3 down Z by nibHeight, then 3→4 back. The default Z range
                    // is [lineZ+thickness-nibHeight, lineZ+thickness], which ends flush with the
                    // outer edge.
                    startNib1.X = lineStart.X - nibInset;
                    startNib1.Y = lineStart.Y;
                    startNib1.Z = lineStart.Z + thickness;
                    startNib2.X = startNib1.X + nibWidth;
                    startNib2.Y = startNib1.Y;
                    startNib2.Z = startNib1.Z;
                    startNib3.X = startNib1.X + nibWidth;
                    startNib3.Y = startNib1.Y;
                    startNib3.Z = startNib1.Z - nibHeight;
                    startNib4.X = startNib1.X;
                    startNib4.Y = startNib1.Y;
                    startNib4.Z = startNib1.Z - nibHeight;
                    // The end nib starts at lineEnd.X and extends nibWidth in +X. With the inset
                    // equal to nibWidth, it covers lineEnd.X up to maxPoint.X.
                    endNib1.X = lineEnd.X;
                    endNib1.Y = lineEnd.Y;
                    endNib1.Z = lineEnd.Z + thickness;
                    endNib2.X = endNib1.X + nibWidth;
                    endNib2.Y = endNib1.Y;
                    endNib2.Z = endNib1.Z;
                    endNib3.X = endNib1.X + nibWidth;
                    endNib3.Y = endNib1.Y;
                    endNib3.Z = endNib1.Z - nibHeight;
                    endNib4.X = endNib1.X;
                    endNib4.Y = endNib1.Y;
                    endNib4.Z = endNib1.Z - nibHeight;
                    // If the axis is not an AxisX3D, the nibs keep their default Z placement.
                    // wheelAreaEnd then gets only its X component below, and its Y and Z stay 0.
                    Axes.AxisX3D axisX3D = axis as Axes.AxisX3D;
                    if (axisX3D != null)
                    {
                        // Back locations flip the nib to the other side of the line in Z, and the
                        // wheel box grows toward +Z. Front locations keep the default nib and grow
                        // the box toward -Z.
                        if (axisX3D.m_location == AxisXLocation3D.BottomBack || axisX3D.m_location == AxisXLocation3D.TopBack)
                        {
                            // Adding nibHeight-thickness moves the Z range from
                            // [lineZ+thickness-nibHeight, lineZ+thickness] to [lineZ,
                            // lineZ+nibHeight]. For example, with lineZ 0, thickness 2 and
                            // nibHeight 10, the range moves from -8..2 to 0..10.
                            startNib1.Z += nibHeight - thickness;
                            startNib2.Z += nibHeight - thickness;
                            startNib3.Z += nibHeight - thickness;
                            startNib4.Z += nibHeight - thickness;
                            endNib1.Z += nibHeight - thickness;
                            endNib2.Z += nibHeight - thickness;
                            endNib3.Z += nibHeight - thickness;
                            endNib4.Z += nibHeight - thickness;
                            // The wheel box reaches m_fWheelAreaThickness past maxPoint on both
                            // cross axes. Its sign on each axis points away from the chart, by the
                            // Back/Front and Top/Bottom parts of the location.
                            wheelAreaEnd.Z = maxPoint.Z + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;

                            // TopBack raises the box in Y, and BottomBack lowers it.
                            if (axisX3D.m_location == AxisXLocation3D.TopBack)
                            {
                                wheelAreaEnd.Y = maxPoint.Y + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                            else
                            {
                                wheelAreaEnd.Y = maxPoint.Y - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                        }
                        else
                        {
                            // For any location not ending in Back, the box extends toward -Z. Only
                            // BottomFront lowers it in Y; every other location here raises it.
                            wheelAreaEnd.Z = maxPoint.Z - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;

                            if (axisX3D.m_location == AxisXLocation3D.BottomFront)
                            {
                                wheelAreaEnd.Y = maxPoint.Y - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                            else
                            {
                                wheelAreaEnd.Y = maxPoint.Y + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                        }
                    }
                    // The wheel box always starts at minPoint, and its X end is maxPoint.X, so it
                    // spans the whole axis length whatever the inset.
                    wheelAreaStart.X = minPoint.X;
                    wheelAreaStart.Y = minPoint.Y;
                    wheelAreaStart.Z = minPoint.Z;
                    wheelAreaEnd.X = maxPoint.X;
                    // On this axis, ticks run across the strip in Z. For example, with
                    // majorTickOffset -8, offset 5, Near alignment (shift 0) and length 8, the
                    // start is -3 and the end is 5.
                    majorTickStart.Z = majorTickOffset + majorShift;
                    majorTickEnd.Z = majorTickOffset + majorTickLength + majorShift;
                    minorTickStart.Z = minorTickOffset + minorShift;
                    minorTickEnd.Z = minorTickOffset + minorTickLength + minorShift;
                    return;
                }
                // The Z axis on the XZ plane runs along Z and is offset in X, with the outer edge
                // a further thickness in +X. Here nibHeight is measured along X and nibWidth along
                // Z.
                if (axis.m_dimension == AxisDimension3D.Z)
                {
                    lineStart.X = minPoint.X + offset;
                    lineStart.Y = minPoint.Y;
                    lineStart.Z = minPoint.Z + nibInset;
                    lineEnd.X = maxPoint.X + offset;
                    lineEnd.Y = maxPoint.Y;
                    lineEnd.Z = maxPoint.Z - nibInset;
                    // The outer edge keeps the same Z inset as the inner line, so both strip edges
                    // have the same length.
                    outerLineStart.X = minPoint.X + offset + thickness;
                    outerLineStart.Y = minPoint.Y;
                    outerLineStart.Z = minPoint.Z + nibInset;
                    outerLineEnd.X = maxPoint.X + offset + thickness;
                    outerLineEnd.Y = maxPoint.Y;
                    outerLineEnd.Z = maxPoint.Z - nibInset;
                    // Subtracting the inset returns the start nib to minPoint.Z. Its default X
                    // range [lineX, lineX+nibHeight] starts on the inner edge and reaches toward
                    // +X.
                    startNib1.X = lineStart.X;
                    startNib1.Y = lineStart.Y;
                    startNib1.Z = lineStart.Z - nibInset;
                    startNib2.X = startNib1.X + nibHeight;
                    startNib2.Y = startNib1.Y;
                    startNib2.Z = startNib1.Z;
                    startNib3.X = startNib1.X + nibHeight;
                    startNib3.Y = startNib1.Y;
                    startNib3.Z = startNib1.Z + nibWidth;
                    startNib4.X = startNib1.X;
                    startNib4.Y = startNib1.Y;
                    startNib4.Z = startNib1.Z + nibWidth;
                    // The end nib starts at lineEnd.Z and covers nibWidth toward +Z, filling the
                    // inset gap before maxPoint.Z.
                    endNib1.X = lineEnd.X;
                    endNib1.Y = lineEnd.Y;
                    endNib1.Z = lineEnd.Z;
                    endNib2.X = endNib1.X + nibHeight;
                    endNib2.Y = endNib1.Y;
                    endNib2.Z = endNib1.Z;
                    endNib3.X = endNib1.X + nibHeight;
                    endNib3.Y = endNib1.Y;
                    endNib3.Z = endNib1.Z + nibWidth;
                    endNib4.X = endNib1.X;
                    endNib4.Y = endNib1.Y;
                    endNib4.Z = endNib1.Z + nibWidth;
                    // Without an AxisZ3D, the nibs stay unshifted, and wheelAreaEnd keeps X and Y
                    // at 0.
                    Axes.AxisZ3D axisZ3D = axis as Axes.AxisZ3D;
                    if (axisZ3D != null)
                    {
                        // Left locations move the nibs and wheel box toward -X. Right locations
                        // keep the default nib and push the box toward +X.
                        if (axisZ3D.m_location == AxisZLocation3D.TopLeft || axisZ3D.m_location == AxisZLocation3D.BottomLeft)
                        {
                            // Subtracting nibHeight-thickness moves the X range to
                            // [lineX+thickness-nibHeight, lineX+thickness], ending on the outer
                            // edge. For example, with lineX 0, thickness 2 and nibHeight 10, the
                            // range moves from 0..10 to -8..2.
                            startNib1.X -= nibHeight - thickness;
                            startNib2.X -= nibHeight - thickness;
                            startNib3.X -= nibHeight - thickness;
                            startNib4.X -= nibHeight - thickness;
                            endNib1.X -= nibHeight - thickness;
                            endNib2.X -= nibHeight - thickness;
                            endNib3.X -= nibHeight - thickness;
                            endNib4.X -= nibHeight - thickness;
                            // Among left locations, TopLeft raises the box in Y, and BottomLeft
                            // lowers it.
                            wheelAreaEnd.X = maxPoint.X - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;

                            if (axisZ3D.m_location == AxisZLocation3D.TopLeft)
                            {
                                wheelAreaEnd.Y = maxPoint.Y + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                            else
                            {
                                wheelAreaEnd.Y = maxPoint.Y - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                        }
                        else
                        {
                            // Among the other locations, only BottomRight lowers the box in Y; the
                            // rest raise it.
                            wheelAreaEnd.X = maxPoint.X + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;

                            if (axisZ3D.m_location == AxisZLocation3D.BottomRight)
                            {
                                wheelAreaEnd.Y = maxPoint.Y - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                            else
                            {
                                wheelAreaEnd.Y = maxPoint.Y + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                        }
                    }

                    // The box starts at minPoint, and its Z end at maxPoint.Z covers the full axis
                    // length.
                    wheelAreaStart.X = minPoint.X;
                    wheelAreaStart.Y = minPoint.Y;
                    wheelAreaStart.Z = minPoint.Z;
                    wheelAreaEnd.Z = maxPoint.Z;
                    // Ticks for this axis lie along X, across the strip that was offset in X.
                    majorTickStart.X = majorTickOffset + majorShift;
                    majorTickEnd.X = majorTickOffset + majorTickLength + majorShift;
                    minorTickStart.X = minorTickOffset + minorShift;
                    minorTickEnd.X = minorTickOffset + minorTickLength + minorShift;
                    return;
                }
            }
            else if (plane == Plane3D.XY)
            {
                // The X axis on the XY plane mirrors the XZ case, with Y taking the place of Z.
                // The line is offset in Y, and the outer edge lies thickness higher.
                if (axis.m_dimension == AxisDimension3D.X)
                {
                    // X is inset by the nib width at both ends, as on the XZ plane, while Z comes
                    // straight from the corner points.
                    lineStart.X = minPoint.X + nibInset;
                    lineStart.Y = minPoint.Y + offset;
                    lineStart.Z = minPoint.Z;
                    lineEnd.X = maxPoint.X - nibInset;
                    lineEnd.Y = maxPoint.Y + offset;
                    lineEnd.Z = maxPoint.Z;
                    outerLineStart.X = minPoint.X + nibInset;
                    outerLineStart.Y = minPoint.Y + offset + thickness;
                    outerLineStart.Z = minPoint.Z;
                    outerLineEnd.X = maxPoint.X - nibInset;
                    outerLineEnd.Y = maxPoint.Y + offset + thickness;
                    outerLineEnd.Z = maxPoint.Z;
                    // The start nib returns to minPoint.X. By default it spans Y from
                    // lineY+thickness-nibHeight to lineY+thickness, ending at the outer edge.
                    startNib1.X = lineStart.X - nibInset;
                    startNib1.Y = lineStart.Y + thickness;
                    startNib1.Z = lineStart.Z;
                    startNib2.X = startNib1.X + nibWidth;
                    startNib2.Y = startNib1.Y;
                    startNib2.Z = startNib1.Z;
                    startNib3.X = startNib1.X + nibWidth;
                    startNib3.Y = startNib1.Y - nibHeight;
                    startNib3.Z = startNib1.Z;
                    startNib4.X = startNib1.X;
                    startNib4.Y = startNib1.Y - nibHeight;
                    startNib4.Z = startNib1.Z;
                    // The end nib covers lineEnd.X to lineEnd.X+nibWidth, with the same Y range as
                    // the start nib.
                    endNib1.X = lineEnd.X;
                    endNib1.Y = lineEnd.Y + thickness;
                    endNib1.Z = lineEnd.Z;
                    endNib2.X = endNib1.X + nibWidth;
                    endNib2.Y = endNib1.Y;
                    endNib2.Z = endNib1.Z;
                    endNib3.X = endNib1.X + nibWidth;
                    endNib3.Y = endNib1.Y - nibHeight;
                    endNib3.Z = endNib1.Z;
                    endNib4.X = endNib1.X;
                    endNib4.Y = endNib1.Y - nibHeight;
                    endNib4.Z = endNib1.Z;
                    // A failed AxisX3D cast leaves the nibs unshifted, and wheelAreaEnd keeps Y
                    // and Z at 0.
                    Axes.AxisX3D axisX3D = axis as Axes.AxisX3D;
                    if (axisX3D != null)
                    {
                        // Top locations flip the nib to span [lineY, lineY+nibHeight] and grow the
                        // wheel box upward. Bottom locations keep the default and grow it
                        // downward.
                        if (axisX3D.m_location == AxisXLocation3D.TopFront || axisX3D.m_location == AxisXLocation3D.TopBack)
                        {
                            // For example, with lineY 0, thickness 2 and nibHeight 10, the Y range
                            // moves from -8..2 to 0..10.
                            startNib1.Y += nibHeight - thickness;
                            startNib2.Y += nibHeight - thickness;
                            startNib3.Y += nibHeight - thickness;
                            startNib4.Y += nibHeight - thickness;
                            endNib1.Y += nibHeight - thickness;
                            endNib2.Y += nibHeight - thickness;
                            endNib3.Y += nibHeight - thickness;
                            endNib4.Y += nibHeight - thickness;
                            // Among top locations, TopBack pushes the box toward +Z and TopFront
                            // toward -Z.
                            wheelAreaEnd.Y = maxPoint.Y + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;

                            if (axisX3D.m_location == AxisXLocation3D.TopBack)
                            {
                                wheelAreaEnd.Z = maxPoint.Z + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                            else
                            {
                                wheelAreaEnd.Z = maxPoint.Z - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                        }
                        else
                        {
                            // For locations not starting with Top, the box drops in Y. Only
                            // BottomBack pushes it toward +Z; any other location pushes it toward
                            // -Z.
                            wheelAreaEnd.Y = maxPoint.Y - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;

                            if (axisX3D.m_location == AxisXLocation3D.BottomBack)
                            {
                                wheelAreaEnd.Z = maxPoint.Z + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                            else
                            {
                                wheelAreaEnd.Z = maxPoint.Z - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                        }
                    }

                    // The box runs from minPoint to maxPoint.X along the axis.
                    wheelAreaStart.X = minPoint.X;
                    wheelAreaStart.Y = minPoint.Y;
                    wheelAreaStart.Z = minPoint.Z;
                    wheelAreaEnd.X = maxPoint.X;
                    // Ticks for this axis extend in Y, across the strip.
                    majorTickStart.Y = majorTickOffset + majorShift;
                    majorTickEnd.Y = majorTickOffset + majorTickLength + majorShift;
                    minorTickStart.Y = minorTickOffset + minorShift;
                    minorTickEnd.Y = minorTickOffset + minorTickLength + minorShift;
                    return;
                }
                // The Y axis on the XY plane runs along Y and is offset in X, with the outer edge
                // thickness further in +X. Here nibWidth is measured along Y and nibHeight along
                // X.
                if (axis.m_dimension == AxisDimension3D.Y)
                {
                    // Y is inset by the nib width at both ends, so the nibs fit in the gaps below
                    // lineStart.Y and above lineEnd.Y.
                    lineStart.X = minPoint.X + offset;
                    lineStart.Y = minPoint.Y + nibInset;
                    lineStart.Z = minPoint.Z;
                    lineEnd.X = maxPoint.X + offset;
                    lineEnd.Y = maxPoint.Y - nibInset;
                    lineEnd.Z = maxPoint.Z;
                    outerLineStart.X = minPoint.X + offset + thickness;
                    outerLineStart.Y = minPoint.Y + nibInset;
                    outerLineStart.Z = minPoint.Z;
                    outerLineEnd.X = maxPoint.X + offset + thickness;
                    outerLineEnd.Y = maxPoint.Y - nibInset;
                    outerLineEnd.Z = maxPoint.Z;
                    // The start nib's X range is [lineX+thickness-nibHeight, lineX+thickness],
                    // ending on the outer edge. Its Y runs down from lineStart.Y by nibWidth,
                    // reaching minPoint.Y when the inset equals nibWidth. The corner order goes
                    // along Y first, then X.
                    startNib1.X = lineStart.X - nibHeight + thickness;
                    startNib1.Y = lineStart.Y;
                    startNib1.Z = lineStart.Z;
                    startNib2.X = startNib1.X;
                    startNib2.Y = startNib1.Y - nibWidth;
                    startNib2.Z = startNib1.Z;
                    startNib3.X = startNib1.X + nibHeight;
                    startNib3.Y = startNib1.Y - nibWidth;
                    startNib3.Z = startNib1.Z;
                    startNib4.X = startNib1.X + nibHeight;
                    startNib4.Y = startNib1.Y;
                    startNib4.Z = startNib1.Z;
                    // endNib1 sits nibWidth above lineEnd.Y, and the corners run back down, so the
                    // end nib covers lineEnd.Y to lineEnd.Y+nibWidth with the same X range as the
                    // start nib.
                    endNib1.X = lineEnd.X + thickness - nibHeight;
                    endNib1.Y = lineEnd.Y + nibWidth;
                    endNib1.Z = lineEnd.Z;
                    endNib2.X = endNib1.X;
                    endNib2.Y = endNib1.Y - nibWidth;
                    endNib2.Z = endNib1.Z;
                    endNib3.X = endNib1.X + nibHeight;
                    endNib3.Y = endNib1.Y - nibWidth;
                    endNib3.Z = endNib1.Z;
                    endNib4.X = endNib1.X + nibHeight;
                    endNib4.Y = endNib1.Y;
                    endNib4.Z = endNib1.Z;
                    // Without an AxisY3D, the nibs stay unshifted, and wheelAreaEnd keeps X and Z
                    // at 0.
                    Axes.AxisY3D axisY3D = axis as Axes.AxisY3D;
                    if (axisY3D != null)
                    {
                        // Right locations flip the nibs to span [lineX, lineX+nibHeight] and grow
                        // the wheel box toward +X. Left locations keep the default and grow it
                        // toward -X.
                        if (axisY3D.m_location == AxisYLocation3D.BackRight || axisY3D.m_location == AxisYLocation3D.FrontRight)
                        {
                            // For example, with lineX 0, thickness 2 and nibHeight 10, the X range
                            // moves from -8..2 to 0..10.
                            startNib1.X += nibHeight - thickness;
                            startNib2.X += nibHeight - thickness;
                            startNib3.X += nibHeight - thickness;
                            startNib4.X += nibHeight - thickness;
                            endNib1.X += nibHeight - thickness;
                            endNib2.X += nibHeight - thickness;
                            endNib3.X += nibHeight - thickness;
                            endNib4.X += nibHeight - thickness;
                            // Among right locations, BackRight pushes the box toward +Z and
                            // FrontRight toward -Z.
                            wheelAreaEnd.X = maxPoint.X + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;

                            if (axisY3D.m_location == AxisYLocation3D.BackRight)
                            {
                                wheelAreaEnd.Z = maxPoint.Z + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                            else
                            {
                                wheelAreaEnd.Z = maxPoint.Z - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                        }
                        else
                        {
                            // For the other locations, the box goes toward -X. Only BackLeft
                            // pushes it toward +Z; any other location goes toward -Z.
                            wheelAreaEnd.X = maxPoint.X - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;

                            if (axisY3D.m_location == AxisYLocation3D.BackLeft)
                            {
                                wheelAreaEnd.Z = maxPoint.Z + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                            else
                            {
                                wheelAreaEnd.Z = maxPoint.Z - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                        }
                    }
                    // The tick and wheel outputs are independent of one another, so their order
                    // here does not matter. Ticks lie along X, across the strip.
                    majorTickStart.X = majorTickOffset + majorShift;
                    majorTickEnd.X = majorTickOffset + majorTickLength + majorShift;
                    minorTickStart.X = minorTickOffset + minorShift;
                    minorTickEnd.X = minorTickOffset + minorTickLength + minorShift;
                    // The box starts at minPoint, and its Y end is maxPoint.Y, the full axis
                    // length.
                    wheelAreaStart.X = minPoint.X;
                    wheelAreaStart.Y = minPoint.Y;
                    wheelAreaStart.Z = minPoint.Z;
                    wheelAreaEnd.Y = maxPoint.Y;
                    return;
                }
            }
            else if (plane == Plane3D.YZ)
            {
                // The Y axis on the YZ plane runs along Y and is offset in Z, with the outer edge
                // thickness further in +Z. Here nibHeight is measured along Z and nibWidth along
                // Y.
                if (axis.m_dimension == AxisDimension3D.Y)
                {
                    // X comes straight from the corner points, since this strip lies flat in the
                    // YZ plane.
                    lineStart.X = minPoint.X;
                    lineStart.Y = minPoint.Y + nibInset;
                    lineStart.Z = minPoint.Z + offset;
                    lineEnd.X = maxPoint.X;
                    lineEnd.Y = maxPoint.Y - nibInset;
                    lineEnd.Z = maxPoint.Z + offset;
                    outerLineStart.X = minPoint.X;
                    outerLineStart.Y = minPoint.Y + nibInset;
                    outerLineStart.Z = minPoint.Z + offset + thickness;
                    outerLineEnd.X = maxPoint.X;
                    outerLineEnd.Y = maxPoint.Y - nibInset;
                    outerLineEnd.Z = maxPoint.Z + offset + thickness;
                    // By default the start nib spans Z from lineZ+thickness-nibHeight to
                    // lineZ+thickness. It runs down from lineStart.Y by nibWidth into the inset
                    // gap.
                    startNib1.X = lineStart.X;
                    startNib1.Y = lineStart.Y;
                    startNib1.Z = lineStart.Z - nibHeight + thickness;
                    startNib2.X = startNib1.X;
                    startNib2.Y = startNib1.Y - nibWidth;
                    startNib2.Z = startNib1.Z;
                    startNib3.X = startNib1.X;
                    startNib3.Y = startNib1.Y - nibWidth;
                    startNib3.Z = startNib1.Z + nibHeight;
                    startNib4.X = startNib1.X;
                    startNib4.Y = startNib1.Y;
                    startNib4.Z = startNib1.Z + nibHeight;
                    // The end nib starts nibWidth above lineEnd.Y and covers back down to
                    // lineEnd.Y, with the same Z range as the start nib.
                    endNib1.X = lineEnd.X;
                    endNib1.Y = lineEnd.Y + nibWidth;
                    endNib1.Z = lineEnd.Z - nibHeight + thickness;
                    endNib2.X = endNib1.X;
                    endNib2.Y = endNib1.Y - nibWidth;
                    endNib2.Z = endNib1.Z;
                    endNib3.X = endNib1.X;
                    endNib3.Y = endNib1.Y - nibWidth;
                    endNib3.Z = endNib1.Z + nibHeight;
                    endNib4.X = endNib1.X;
                    endNib4.Y = endNib1.Y;
                    endNib4.Z = endNib1.Z + nibHeight;
                    // A failed AxisY3D cast leaves the nibs unshifted, and wheelAreaEnd keeps X
                    // and Z at 0.
                    Axes.AxisY3D axisY3D = axis as Axes.AxisY3D;
                    if (axisY3D != null)
                    {
                        // Back locations flip the nibs to span [lineZ, lineZ+nibHeight] and grow
                        // the box toward +Z. Front locations keep the default and grow it toward
                        // -Z.
                        if (axisY3D.m_location == AxisYLocation3D.BackLeft || axisY3D.m_location == AxisYLocation3D.BackRight)
                        {
                            // For example, with lineZ 0, thickness 2 and nibHeight 10, the Z range
                            // moves from -8..2 to 0..10.
                            startNib1.Z += nibHeight - thickness;
                            startNib2.Z += nibHeight - thickness;
                            startNib3.Z += nibHeight - thickness;
                            startNib4.Z += nibHeight - thickness;
                            endNib1.Z += nibHeight - thickness;
                            endNib2.Z += nibHeight - thickness;
                            endNib3.Z += nibHeight - thickness;
                            endNib4.Z += nibHeight - thickness;
                            // Among back locations, BackLeft pushes the box toward -X and
                            // BackRight toward +X.
                            wheelAreaEnd.Z = maxPoint.Z + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisY3D.m_location == AxisYLocation3D.BackLeft)
                            {
                                wheelAreaEnd.X = maxPoint.X - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                            else
                            {
                                wheelAreaEnd.X = maxPoint.X + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                        }
                        else
                        {
                            // For the other locations, the box goes toward -Z. Only FrontLeft
                            // pushes it toward -X; any other location goes toward +X.
                            wheelAreaEnd.Z = maxPoint.Z - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;

                            if (axisY3D.m_location == AxisYLocation3D.FrontLeft)
                            {
                                wheelAreaEnd.X = maxPoint.X - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                            else
                            {
                                wheelAreaEnd.X = maxPoint.X + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                        }
                    }

                    // Ticks for this axis lie along Z, across the strip.
                    majorTickStart.Z = majorTickOffset + majorShift;
                    majorTickEnd.Z = majorTickOffset + majorTickLength + majorShift;
                    minorTickStart.Z = minorTickOffset + minorShift;
                    minorTickEnd.Z = minorTickOffset + minorTickLength + minorShift;
                    // The box starts at minPoint, and its Y end is maxPoint.Y, covering the axis
                    // length.
                    wheelAreaStart.X = minPoint.X;
                    wheelAreaStart.Y = minPoint.Y;
                    wheelAreaStart.Z = minPoint.Z;
                    wheelAreaEnd.Y = maxPoint.Y;
                    return;
                }
                // The Z axis on the YZ plane runs along Z and is offset in Y, with the outer edge
                // thickness higher. nibHeight is measured along Y and nibWidth along Z. This is
                // the last branch, so it falls through to the method end instead of returning.
                if (axis.m_dimension == AxisDimension3D.Z)
                {
                    // Z is inset by the nib width at both ends, while X comes straight from the
                    // corner points.
                    lineStart.X = minPoint.X;
                    lineStart.Y = minPoint.Y + offset;
                    lineStart.Z = minPoint.Z + nibInset;
                    lineEnd.X = maxPoint.X;
                    lineEnd.Y = maxPoint.Y + offset;
                    lineEnd.Z = maxPoint.Z - nibInset;
                    outerLineStart.X = minPoint.X;
                    outerLineStart.Y = minPoint.Y + offset + thickness;
                    outerLineStart.Z = minPoint.Z + nibInset;
                    outerLineEnd.X = maxPoint.X;
                    outerLineEnd.Y = maxPoint.Y + offset + thickness;
                    outerLineEnd.Z = maxPoint.Z - nibInset;
                    // The start nib's Y range is [lineY+thickness-nibHeight, lineY+thickness]. Its
                    // Z spans from lineStart.Z-nibWidth up to lineStart.Z, using nibWidth rather
                    // than the inset, so it keeps this position even when mouse scaling is off.
                    startNib1.X = lineStart.X;
                    startNib1.Y = lineStart.Y + thickness - nibHeight;
                    startNib1.Z = lineStart.Z - nibWidth;
                    startNib2.X = startNib1.X;
                    startNib2.Y = startNib1.Y + nibHeight;
                    startNib2.Z = startNib1.Z;
                    startNib3.X = startNib1.X;
                    startNib3.Y = startNib1.Y + nibHeight;
                    startNib3.Z = startNib1.Z + nibWidth;
                    startNib4.X = startNib1.X;
                    startNib4.Y = startNib1.Y;
                    startNib4.Z = startNib1.Z + nibWidth;
                    // The end nib covers lineEnd.Z to lineEnd.Z+nibWidth, with the same Y range as
                    // the start nib.
                    endNib1.X = lineEnd.X;
                    endNib1.Y = lineEnd.Y + thickness - nibHeight;
                    endNib1.Z = lineEnd.Z;
                    endNib2.X = endNib1.X;
                    endNib2.Y = endNib1.Y + nibHeight;
                    endNib2.Z = endNib1.Z;
                    endNib3.X = endNib1.X;
                    endNib3.Y = endNib1.Y + nibHeight;
                    endNib3.Z = endNib1.Z + nibWidth;
                    endNib4.X = endNib1.X;
                    endNib4.Y = endNib1.Y;
                    endNib4.Z = endNib1.Z + nibWidth;
                    // Without an AxisZ3D, the nibs stay unshifted, and wheelAreaEnd keeps X and Y
                    // at 0.
                    Axes.AxisZ3D axisZ3D = axis as Axes.AxisZ3D;
                    if (axisZ3D != null)
                    {
                        // Top locations flip the nibs to span [lineY, lineY+nibHeight] and raise
                        // the wheel box. Bottom locations keep the default and lower it.
                        if (axisZ3D.m_location == AxisZLocation3D.TopLeft || axisZ3D.m_location == AxisZLocation3D.TopRight)
                        {
                            // For example, with lineY 0, thickness 2 and nibHeight 10, the Y range
                            // moves from -8..2 to 0..10.
                            startNib1.Y += nibHeight - thickness;
                            startNib2.Y += nibHeight - thickness;
                            startNib3.Y += nibHeight - thickness;
                            startNib4.Y += nibHeight - thickness;
                            endNib1.Y += nibHeight - thickness;
                            endNib2.Y += nibHeight - thickness;
                            endNib3.Y += nibHeight - thickness;
                            endNib4.Y += nibHeight - thickness;
                            // Among top locations, TopLeft pushes the box toward -X and TopRight
                            // toward +X.
                            wheelAreaEnd.Y = maxPoint.Y + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;

                            if (axisZ3D.m_location == AxisZLocation3D.TopLeft)
                            {
                                wheelAreaEnd.X = maxPoint.X - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                            else
                            {
                                wheelAreaEnd.X = maxPoint.X + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                        }
                        else
                        {
                            // For the other locations, the box drops in Y. Only BottomLeft pushes
                            // it toward -X; any other location goes toward +X.
                            wheelAreaEnd.Y = maxPoint.Y - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;

                            if (axisZ3D.m_location == AxisZLocation3D.BottomLeft)
                            {
                                wheelAreaEnd.X = maxPoint.X - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                            else
                            {
                                wheelAreaEnd.X = maxPoint.X + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                        }
                    }
                    // Ticks for this axis extend in Y, across the strip.
                    majorTickStart.Y = majorTickOffset + majorShift;
                    majorTickEnd.Y = majorTickOffset + majorTickLength + majorShift;
                    minorTickStart.Y = minorTickOffset + minorShift;
                    minorTickEnd.Y = minorTickOffset + minorTickLength + minorShift;
                    // The box starts at minPoint and ends at maxPoint.Z along the axis.
                    wheelAreaStart.X = minPoint.X;
                    wheelAreaStart.Y = minPoint.Y;
                    wheelAreaStart.Z = minPoint.Z;
                    wheelAreaEnd.Z = maxPoint.Z;
                }
            }

        }


        /// <summary>
        /// Gives each tick a start offset that places its length on one side of the axis or centres
        /// it. Outside alignment sends Near ticks fully negative and Center ticks half negative.
        /// Inside alignment does the same for Far ticks. Any other case, including a null style,
        /// leaves the offset at 0.
        /// </summary>
        private void CalculateTickOffsets(Axes.Axis3DBase axis, out float majorOffset, out float minorOffset, AxisAlignment3D alignment)
        {
            // The lengths come from the integer m_iLineLength, widened to float. They stay 0 when
            // a style is null.
            float majorLength = 0.0f;
            float minorLength = 0.0f;
            majorOffset = 0f;
            minorOffset = 0f;

            // For Outside alignment, Near gives -length, Center gives -length/2, and Far gives 0.
            // For example, length 6 with Center gives -3.
            if (alignment == AxisAlignment3D.Outside)
            {
                if (axis.m_majorTickStyle != null)
                {
                    // The major and minor styles are handled separately, so either can be null
                    // without affecting the other's offset.
                    majorLength = axis.m_majorTickStyle.m_iLineLength;
                    if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                    {
                        majorOffset = -majorLength;
                    }
                    else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                    {
                        majorOffset = -majorLength / 2f;
                    }
                }
                if (axis.m_minorTickStyle != null)
                {
                    minorLength = axis.m_minorTickStyle.m_iLineLength;
                    // These returns only end the method early; the minor offset is the last value
                    // computed in this branch.
                    if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
                    {
                        minorOffset = -minorLength;
                        return;
                    }
                    if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
                    {
                        minorOffset = -minorLength / 2f;
                        return;
                    }
                }
            }
            else
            {
                // For any alignment other than Outside, Near and Far swap roles: Far gives
                // -length, Center gives -length/2, and Near stays at 0.
                if (axis.m_majorTickStyle != null)
                {
                    majorLength = axis.m_majorTickStyle.m_iLineLength;
                    // For example, a Far major tick of length 8 gets offset -8, so it ends at the
                    // base coordinate.
                    if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Far)
                    {
                        majorOffset = -majorLength;
                    }
                    else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                    {
                        majorOffset = -majorLength / 2f;
                    }
                }
                if (axis.m_minorTickStyle != null)
                {
                    minorLength = axis.m_minorTickStyle.m_iLineLength;
                    if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Far)
                    {
                        minorOffset = -minorLength;
                        return;
                    }
                    if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
                    {
                        minorOffset = -minorLength / 2f;
                    }
                }
            }
        }

        /// <summary>
        /// Works like CalculateTickOffsets but counts the axis thickness. Both offsets start at
        /// -thickness. Outside alignment keeps that value for every tick style. For example,
        /// thickness 3 gives -3 for both.
        /// </summary>
        private void CalculateTickOffsetsWithThickness(Axes.Axis3DBase axis, out float majorOffset, out float minorOffset, AxisAlignment3D alignment)
        {
            // m_dAxisThickness is a double and is narrowed to float here to match the tick
            // lengths.
            float axisThickness = (float)axis.m_dAxisThickness;
            majorOffset = -axisThickness;
            minorOffset = -axisThickness;
            // Only for non-Outside alignment do the tick styles change the offsets. Far and null
            // styles keep -thickness.
            if (alignment != AxisAlignment3D.Outside)
            {
                if (axis.m_majorTickStyle != null)
                {
                    float majorLength = axis.m_majorTickStyle.m_iLineLength;
                    // A Near tick gets thickness-length. For example, with thickness 3 and length
                    // 8, the offset is -5, so the tick ends at +thickness.
                    if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                    {
                        majorOffset = axisThickness - majorLength;
                    }
                    else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                    {
                        // A Center tick ignores thickness and is centred on the base, at
                        // -length/2.
                        majorOffset = -majorLength / 2f;
                    }
                }
                if (axis.m_minorTickStyle != null)
                {
                    float minorLength = axis.m_minorTickStyle.m_iLineLength;
                    // Minor ticks follow the same rules as major ticks. The early return only
                    // skips the Center test, which cannot match once Near has.
                    if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
                    {
                        minorOffset = axisThickness - minorLength;
                        return;
                    }
                    if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
                    {
                        minorOffset = -minorLength / 2f;
                    }
                }
            }
        }
        #endregion
    }
    #endregion
}
