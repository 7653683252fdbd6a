/*
 * Computes the 3D geometry of a chart axis and the signed offsets of its tick marks.
 * CalculateAxis3DGeometry takes the axis end points, the plane the axis lies in and several size
 * values. It fills out vectors for the line's inner and outer edges, a four-corner drag-nib
 * rectangle at each end, the span of the major and minor ticks, and a box bounding the mouse-wheel
 * area. It chooses one of six cases by plane and axis dimension, then moves the nibs and the wheel
 * box according to the location of the concrete axis type. CalculateTickOffsets and
 * CalculateTickOffsetsWithThickness turn the same major and minor tick styles into offsets for an
 * inside or outside alignment, and none of the three methods calls another or writes to the chart
 * or axis.
 */
using Arction.Wpf.SemibindableCharting.Axes;
using SharpDX.Mathematics;

namespace Arction.Wpf.SemibindableCharting {
    public sealed partial class LightningChartUltimate {

        /// <summary>
        /// Each case lays the line along the axis's own dimension and moves it off the plane edge
        /// by offset along the plane's other axis. The outer edge sits a further thickness out. Nib
        /// size, tick styles, mouse-scaling flag and location come from the axis, and the
        /// wheel-area thickness comes from the chart's 3D view zoom/pan options.
        /// </summary>
        private void CalculateAxis3DGeometry(Axis3DBase axis, Vector3 start, Vector3 end, Plane3D plane, float thickness, float offset, float majorTickLength, float majorTickStart, float minorTickLength, float minorTickStart, out Vector3 lineStart, out Vector3 lineEnd, out Vector3 outerStart, out Vector3 outerEnd, out Vector3 nibStart1, out Vector3 nibStart2, out Vector3 nibStart3, out Vector3 nibStart4, out Vector3 nibEnd1, out Vector3 nibEnd2, out Vector3 nibEnd3, out Vector3 nibEnd4, out Vector3 majorFrom, out Vector3 majorTo, out Vector3 minorFrom, out Vector3 minorTo, out Vector3 wheelMin, out Vector3 wheelMax) {
            // Every output starts at zero, so the method can return with all outs assigned. A
            // plane and dimension pair that matches no case, such as XZ with a Y axis, leaves
            // every output zero. In each case the components it does not set also stay zero, for
            // example the X and Y of majorFrom in the XZ/X case.
            lineStart = default(Vector3);
            lineEnd = default(Vector3);
            outerStart = default(Vector3);
            outerEnd = default(Vector3);
            nibStart1 = default(Vector3);
            nibStart2 = default(Vector3);
            nibStart3 = default(Vector3);
            nibStart4 = default(Vector3);
            nibEnd1 = default(Vector3);
            nibEnd2 = default(Vector3);
            nibEnd3 = default(Vector3);
            nibEnd4 = default(Vector3);
            majorFrom = default(Vector3);
            majorTo = default(Vector3);
            minorFrom = default(Vector3);
            minorTo = default(Vector3);
            wheelMin = default(Vector3);
            wheelMax = default(Vector3);
            // Tick starts take the same offset as the axis line, so the ticks move with it; these
            // are by-value copies, and the caller's values are not changed.
            majorTickStart += offset;
            minorTickStart += offset;
            // The shift places ticks within the thickness band: Near, any other value or a null
            // style gives 0, Center gives half the thickness and Far the whole thickness. With
            // thickness 4 and Center, ticks start 2 units further out.
            float majorShift = 0.0f;
            if (axis.m_majorTickStyle != null) {
                if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center) {
                    majorShift = thickness / 2f;
                } else {
                    if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Far) {
                        majorShift = thickness;
                    }
                }
            }
            // Minor ticks follow the same rule, using the minor tick style.
            float minorShift = 0.0f;
            if (axis.m_minorTickStyle != null) {
                if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center) {
                    minorShift = thickness / 2f;
                } else {
                    if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Far) {
                        minorShift = thickness;
                    }
                }
            }
            // With mouse scaling on, the line is shortened by one nib width at each end so the
            // nibs fit there. With it off, nibOffset is 0 and the line runs from start to end.
            float nibOffset = axis.m_bAllowMouseScaling ? axis.m_axisDragNib.m_size.Width : 0.0f;
            // The nib size is read whatever the scaling flag says, so nib corners are computed at
            // full size in every case.
            float width = axis.m_axisDragNib.m_size.Width;
            float height = axis.m_axisDragNib.m_size.Height;
            // XZ plane, X axis: the line runs along X, and offset and thickness act along Z.
            if (plane == Plane3D.XZ) {
                if (axis.m_dimension == AxisDimension3D.X) {
                    lineStart.X = start.X + nibOffset;
                    lineStart.Y = start.Y;
                    // offset moves the inner edge of the line across the axis, here along Z, by
                    // the same amount at both ends.
                    lineStart.Z = start.Z + offset;
                    lineEnd.X = end.X - nibOffset;
                    lineEnd.Y = end.Y;
                    lineEnd.Z = end.Z + offset;
                    // The outer edge is the inner edge moved by thickness along Z, over the same
                    // shortened X range.
                    outerStart.X = start.X + nibOffset;
                    outerStart.Y = start.Y;
                    outerStart.Z = start.Z + offset + thickness;
                    outerEnd.X = end.X - nibOffset;
                    outerEnd.Y = end.Y;
                    outerEnd.Z = end.Z + offset + thickness;
                    // Start nib corner 1 steps back by nibOffset to start.X and sits on the outer
                    // edge. The corners then go +width in X and -height in Z, so the nib covers X
                    // [start.X, start.X+width] and Z [outer-height, outer].
                    nibStart1.X = lineStart.X - nibOffset;
                    nibStart1.Y = lineStart.Y;
                    nibStart1.Z = lineStart.Z + thickness;
                    nibStart2.X = nibStart1.X + width;
                    nibStart2.Y = nibStart1.Y;
                    nibStart2.Z = nibStart1.Z;
                    nibStart3.X = nibStart1.X + width;
                    nibStart3.Y = nibStart1.Y;
                    nibStart3.Z = nibStart1.Z - height;
                    nibStart4.X = nibStart1.X;
                    nibStart4.Y = nibStart1.Y;
                    nibStart4.Z = nibStart1.Z - height;
                    // The end nib starts at lineEnd.X and extends +width. With scaling on it
                    // covers [end.X-width, end.X], the gap left by the shortened line.
                    nibEnd1.X = lineEnd.X;
                    nibEnd1.Y = lineEnd.Y;
                    nibEnd1.Z = lineEnd.Z + thickness;
                    nibEnd2.X = nibEnd1.X + width;
                    nibEnd2.Y = nibEnd1.Y;
                    nibEnd2.Z = nibEnd1.Z;
                    nibEnd3.X = nibEnd1.X + width;
                    nibEnd3.Y = nibEnd1.Y;
                    nibEnd3.Z = nibEnd1.Z - height;
                    nibEnd4.X = nibEnd1.X;
                    nibEnd4.Y = nibEnd1.Y;
                    nibEnd4.Z = nibEnd1.Z - height;
                    // Only an AxisX3D moves the nibs or sets wheelMax's Y and Z; for any other
                    // axis type those two components stay zero.
                    if (axis is AxisX3D) {
                        AxisX3D axisX3D = (AxisX3D)axis;
                        // Back locations are BottomBack and TopBack; any other location value
                        // takes the front branch.
                        if (axisX3D.m_location == AxisXLocation3D.BottomBack || axisX3D.m_location == AxisXLocation3D.TopBack) {
                            // For back locations the nibs move +Z by height - thickness, so they
                            // grow outward from the line instead of inward. Example with offset 0,
                            // thickness 2 and height 10: the default Z span is [start.Z-8,
                            // start.Z+2], and after the shift it is [start.Z, start.Z+10].
                            nibStart1.Z += height - thickness;
                            nibStart2.Z += height - thickness;
                            nibStart3.Z += height - thickness;
                            nibStart4.Z += height - thickness;
                            nibEnd1.Z += height - thickness;
                            nibEnd2.Z += height - thickness;
                            nibEnd3.Z += height - thickness;
                            nibEnd4.Z += height - thickness;
                            // The wheel box corner is pushed out by the wheel-area thickness: +Z
                            // for back. For Y, TopBack goes + and any other back location goes -.
                            wheelMax.Z = end.Z + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisX3D.m_location == AxisXLocation3D.TopBack) {
                                wheelMax.Y = end.Y + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            } else {
                                wheelMax.Y = end.Y - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                        } else {
                            // Front side: the wheel box goes -Z; Y goes - for BottomFront and +
                            // for any other location.
                            wheelMax.Z = end.Z - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisX3D.m_location == AxisXLocation3D.BottomFront) {
                                wheelMax.Y = end.Y - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            } else {
                                wheelMax.Y = end.Y + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            }
                        }
                    }
                    // wheelMin is the axis start and wheelMax.X the axis end, so along the axis
                    // the wheel box covers start to end, including the nib gaps.
                    wheelMin.X = start.X;
                    wheelMin.Y = start.Y;
                    wheelMin.Z = start.Z;
                    wheelMax.X = end.X;
                    // Ticks are measured along Z: from = tickStart + offset + shift, and to = from
                    // + length. Example: tickStart 0, offset 5, Center with thickness 4 and length
                    // 6 gives a tick from 7 to 13.
                    majorFrom.Z = majorTickStart + majorShift;
                    majorTo.Z = majorTickStart + majorTickLength + majorShift;
                    minorFrom.Z = minorTickStart + minorShift;
                    minorTo.Z = minorTickStart + minorTickLength + minorShift;
                    return;
                } else {
                    // XZ plane, Z axis: the line runs along Z, and offset and thickness act along
                    // X.
                    if (axis.m_dimension == AxisDimension3D.Z) {
                        lineStart.X = start.X + offset;
                        lineStart.Y = start.Y;
                        lineStart.Z = start.Z + nibOffset;
                        lineEnd.X = end.X + offset;
                        lineEnd.Y = end.Y;
                        lineEnd.Z = end.Z - nibOffset;
                        outerStart.X = start.X + offset + thickness;
                        outerStart.Y = start.Y;
                        outerStart.Z = start.Z + nibOffset;
                        outerEnd.X = end.X + offset + thickness;
                        outerEnd.Y = end.Y;
                        outerEnd.Z = end.Z - nibOffset;
                        // Unlike the X-axis case, nib corner 1 sits on the inner edge with no
                        // thickness added. The corners go +height in X and +width in Z, so with
                        // scaling on the start nib covers Z [start.Z, start.Z+width].
                        nibStart1.X = lineStart.X;
                        nibStart1.Y = lineStart.Y;
                        nibStart1.Z = lineStart.Z - nibOffset;
                        nibStart2.X = nibStart1.X + height;
                        nibStart2.Y = nibStart1.Y;
                        nibStart2.Z = nibStart1.Z;
                        nibStart3.X = nibStart1.X + height;
                        nibStart3.Y = nibStart1.Y;
                        nibStart3.Z = nibStart1.Z + width;
                        nibStart4.X = nibStart1.X;
                        nibStart4.Y = nibStart1.Y;
                        nibStart4.Z = nibStart1.Z + width;
                        // The end nib starts at lineEnd and extends +width in Z, from end.Z -
                        // nibOffset to end.Z - nibOffset + width.
                        nibEnd1.X = lineEnd.X;
                        nibEnd1.Y = lineEnd.Y;
                        nibEnd1.Z = lineEnd.Z;
                        nibEnd2.X = nibEnd1.X + height;
                        nibEnd2.Y = nibEnd1.Y;
                        nibEnd2.Z = nibEnd1.Z;
                        nibEnd3.X = nibEnd1.X + height;
                        nibEnd3.Y = nibEnd1.Y;
                        nibEnd3.Z = nibEnd1.Z + width;
                        nibEnd4.X = nibEnd1.X;
                        nibEnd4.Y = nibEnd1.Y;
                        nibEnd4.Z = nibEnd1.Z + width;
                        // Only an AxisZ3D moves the nibs or sets wheelMax.X and wheelMax.Y; for
                        // any other type those stay zero.
                        if (axis is AxisZ3D) {
                            AxisZ3D axisZ3D = (AxisZ3D)axis;
                            // Left locations (TopLeft, BottomLeft) move the nibs -X by height -
                            // thickness. This changes their X span from [line.X, line.X+height] to
                            // [line.X-height+thickness, line.X+thickness].
                            if (axisZ3D.m_location == AxisZLocation3D.TopLeft || axisZ3D.m_location == AxisZLocation3D.BottomLeft) {
                                nibStart1.X -= height - thickness;
                                nibStart2.X -= height - thickness;
                                nibStart3.X -= height - thickness;
                                nibStart4.X -= height - thickness;
                                nibEnd1.X -= height - thickness;
                                nibEnd2.X -= height - thickness;
                                nibEnd3.X -= height - thickness;
                                nibEnd4.X -= height - thickness;
                                // On the left side the wheel box goes -X; Y goes + for TopLeft and
                                // - for BottomLeft.
                                wheelMax.X = end.X - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                if (axisZ3D.m_location == AxisZLocation3D.TopLeft) {
                                    wheelMax.Y = end.Y + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                } else {
                                    wheelMax.Y = end.Y - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                }
                            } else {
                                // Any location other than the two left ones goes +X; BottomRight
                                // goes -Y, and any other location goes +Y.
                                wheelMax.X = end.X + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                if (axisZ3D.m_location == AxisZLocation3D.BottomRight) {
                                    wheelMax.Y = end.Y - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                } else {
                                    wheelMax.Y = end.Y + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                }
                            }
                        }
                        // The wheel box covers the axis from start to end.Z along Z.
                        wheelMin.X = start.X;
                        wheelMin.Y = start.Y;
                        wheelMin.Z = start.Z;
                        wheelMax.Z = end.Z;
                        // Ticks are measured along X with the same from/to rule as above.
                        majorFrom.X = majorTickStart + majorShift;
                        majorTo.X = majorTickStart + majorTickLength + majorShift;
                        minorFrom.X = minorTickStart + minorShift;
                        minorTo.X = minorTickStart + minorTickLength + minorShift;
                        return;
                    }
                }
            } else {
                // XY plane, X axis: the line runs along X, and offset and thickness act along Y.
                // The nib layout matches the XZ X-axis case, with Y in place of Z.
                if (plane == Plane3D.XY) {
                    if (axis.m_dimension == AxisDimension3D.X) {
                        lineStart.X = start.X + nibOffset;
                        lineStart.Y = start.Y + offset;
                        lineStart.Z = start.Z;
                        lineEnd.X = end.X - nibOffset;
                        lineEnd.Y = end.Y + offset;
                        lineEnd.Z = end.Z;
                        outerStart.X = start.X + nibOffset;
                        outerStart.Y = start.Y + offset + thickness;
                        outerStart.Z = start.Z;
                        outerEnd.X = end.X - nibOffset;
                        outerEnd.Y = end.Y + offset + thickness;
                        outerEnd.Z = end.Z;
                        // Start nib corner 1 is at start.X on the outer edge in Y. The nib goes
                        // +width in X and -height in Y.
                        nibStart1.X = lineStart.X - nibOffset;
                        nibStart1.Y = lineStart.Y + thickness;
                        nibStart1.Z = lineStart.Z;
                        nibStart2.X = nibStart1.X + width;
                        nibStart2.Y = nibStart1.Y;
                        nibStart2.Z = nibStart1.Z;
                        nibStart3.X = nibStart1.X + width;
                        nibStart3.Y = nibStart1.Y - height;
                        nibStart3.Z = nibStart1.Z;
                        nibStart4.X = nibStart1.X;
                        nibStart4.Y = nibStart1.Y - height;
                        nibStart4.Z = nibStart1.Z;
                        // The end nib begins at lineEnd.X on the outer edge and extends +width in
                        // X, reaching end.X when scaling is on.
                        nibEnd1.X = lineEnd.X;
                        nibEnd1.Y = lineEnd.Y + thickness;
                        nibEnd1.Z = lineEnd.Z;
                        nibEnd2.X = nibEnd1.X + width;
                        nibEnd2.Y = nibEnd1.Y;
                        nibEnd2.Z = nibEnd1.Z;
                        nibEnd3.X = nibEnd1.X + width;
                        nibEnd3.Y = nibEnd1.Y - height;
                        nibEnd3.Z = nibEnd1.Z;
                        nibEnd4.X = nibEnd1.X;
                        nibEnd4.Y = nibEnd1.Y - height;
                        nibEnd4.Z = nibEnd1.Z;
                        // Only an AxisX3D moves the nibs or sets wheelMax.Y and wheelMax.Z.
                        if (axis is AxisX3D) {
                            AxisX3D axisX3D = (AxisX3D)axis;
                            // Top locations (TopFront, TopBack) move the nibs +Y by height -
                            // thickness so they span [line.Y, line.Y+height]. The wheel box goes
                            // +Y, and Z goes + for TopBack and - otherwise.
                            if (axisX3D.m_location == AxisXLocation3D.TopFront || axisX3D.m_location == AxisXLocation3D.TopBack) {
                                nibStart1.Y += height - thickness;
                                nibStart2.Y += height - thickness;
                                nibStart3.Y += height - thickness;
                                nibStart4.Y += height - thickness;
                                nibEnd1.Y += height - thickness;
                                nibEnd2.Y += height - thickness;
                                nibEnd3.Y += height - thickness;
                                nibEnd4.Y += height - thickness;
                                wheelMax.Y = end.Y + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                if (axisX3D.m_location == AxisXLocation3D.TopBack) {
                                    wheelMax.Z = end.Z + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                } else {
                                    wheelMax.Z = end.Z - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                }
                            } else {
                                // Any other location goes -Y; Z goes + for BottomBack and -
                                // otherwise.
                                wheelMax.Y = end.Y - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                if (axisX3D.m_location == AxisXLocation3D.BottomBack) {
                                    wheelMax.Z = end.Z + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                } else {
                                    wheelMax.Z = end.Z - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                }
                            }
                        }
                        // The wheel box covers the axis from start to end.X along X.
                        wheelMin.X = start.X;
                        wheelMin.Y = start.Y;
                        wheelMin.Z = start.Z;
                        wheelMax.X = end.X;
                        // Ticks are measured along Y.
                        majorFrom.Y = majorTickStart + majorShift;
                        majorTo.Y = majorTickStart + majorTickLength + majorShift;
                        minorFrom.Y = minorTickStart + minorShift;
                        minorTo.Y = minorTickStart + minorTickLength + minorShift;
                        return;
                    } else {
                        // XY plane, Y axis: the line runs along Y, and offset and thickness act
                        // along X.
                        if (axis.m_dimension == AxisDimension3D.Y) {
                            lineStart.X = start.X + offset;
                            lineStart.Y = start.Y + nibOffset;
                            lineStart.Z = start.Z;
                            lineEnd.X = end.X + offset;
                            lineEnd.Y = end.Y - nibOffset;
                            lineEnd.Z = end.Z;
                            outerStart.X = start.X + offset + thickness;
                            outerStart.Y = start.Y + nibOffset;
                            outerStart.Z = start.Z;
                            outerEnd.X = end.X + offset + thickness;
                            outerEnd.Y = end.Y - nibOffset;
                            outerEnd.Z = end.Z;
                            // Nib corner 1 starts at line.X - height + thickness, so the nib's X
                            // span is [line.X-height+thickness, line.X+thickness] and ends at the
                            // outer edge. The start nib covers Y [lineStart.Y-width, lineStart.Y],
                            // which is [start.Y, start.Y+width] when scaling is on.
                            nibStart1.X = lineStart.X - height + thickness;
                            nibStart1.Y = lineStart.Y;
                            nibStart1.Z = lineStart.Z;
                            nibStart2.X = nibStart1.X;
                            nibStart2.Y = nibStart1.Y - width;
                            nibStart2.Z = nibStart1.Z;
                            nibStart3.X = nibStart1.X + height;
                            nibStart3.Y = nibStart1.Y - width;
                            nibStart3.Z = nibStart1.Z;
                            nibStart4.X = nibStart1.X + height;
                            nibStart4.Y = nibStart1.Y;
                            nibStart4.Z = nibStart1.Z;
                            // End nib corner 1 is width above lineEnd.Y, so the nib covers
                            // [lineEnd.Y, lineEnd.Y+width] and reaches end.Y when scaling is on.
                            nibEnd1.X = lineEnd.X + thickness - height;
                            nibEnd1.Y = lineEnd.Y + width;
                            nibEnd1.Z = lineEnd.Z;
                            nibEnd2.X = nibEnd1.X;
                            nibEnd2.Y = nibEnd1.Y - width;
                            nibEnd2.Z = nibEnd1.Z;
                            nibEnd3.X = nibEnd1.X + height;
                            nibEnd3.Y = nibEnd1.Y - width;
                            nibEnd3.Z = nibEnd1.Z;
                            nibEnd4.X = nibEnd1.X + height;
                            nibEnd4.Y = nibEnd1.Y;
                            nibEnd4.Z = nibEnd1.Z;
                            // Only an AxisY3D moves the nibs or sets wheelMax.X and wheelMax.Z.
                            if (axis is AxisY3D) {
                                AxisY3D axisY3D = (AxisY3D)axis;
                                // Right locations (BackRight, FrontRight) move the nibs +X by
                                // height - thickness so they span [line.X, line.X+height]. The
                                // wheel box goes +X, and Z goes + for BackRight and - for
                                // FrontRight.
                                if (axisY3D.m_location == AxisYLocation3D.BackRight || axisY3D.m_location == AxisYLocation3D.FrontRight) {
                                    nibStart1.X += height - thickness;
                                    nibStart2.X += height - thickness;
                                    nibStart3.X += height - thickness;
                                    nibStart4.X += height - thickness;
                                    nibEnd1.X += height - thickness;
                                    nibEnd2.X += height - thickness;
                                    nibEnd3.X += height - thickness;
                                    nibEnd4.X += height - thickness;
                                    wheelMax.X = end.X + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                    if (axisY3D.m_location == AxisYLocation3D.BackRight) {
                                        wheelMax.Z = end.Z + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                    } else {
                                        wheelMax.Z = end.Z - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                    }
                                } else {
                                    // Any other location goes -X; Z goes + for BackLeft and -
                                    // otherwise.
                                    wheelMax.X = end.X - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                    if (axisY3D.m_location == AxisYLocation3D.BackLeft) {
                                        wheelMax.Z = end.Z + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                    } else {
                                        wheelMax.Z = end.Z - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                    }
                                }
                            }
                            // Ticks are measured along X. Setting them before the wheel box makes
                            // no difference, since each writes separate outputs.
                            majorFrom.X = majorTickStart + majorShift;
                            majorTo.X = majorTickStart + majorTickLength + majorShift;
                            minorFrom.X = minorTickStart + minorShift;
                            minorTo.X = minorTickStart + minorTickLength + minorShift;
                            // The wheel box covers the axis from start to end.Y along Y.
                            wheelMin.X = start.X;
                            wheelMin.Y = start.Y;
                            wheelMin.Z = start.Z;
                            wheelMax.Y = end.Y;
                            return;
                        }
                    }
                } else {
                    // YZ plane, Y axis: the line runs along Y, and offset and thickness act along
                    // Z. The nib's Y layout matches the XY Y-axis case.
                    if (plane == Plane3D.YZ) {
                        if (axis.m_dimension == AxisDimension3D.Y) {
                            lineStart.X = start.X;
                            lineStart.Y = start.Y + nibOffset;
                            lineStart.Z = start.Z + offset;
                            lineEnd.X = end.X;
                            lineEnd.Y = end.Y - nibOffset;
                            lineEnd.Z = end.Z + offset;
                            outerStart.X = start.X;
                            outerStart.Y = start.Y + nibOffset;
                            outerStart.Z = start.Z + offset + thickness;
                            outerEnd.X = end.X;
                            outerEnd.Y = end.Y - nibOffset;
                            outerEnd.Z = end.Z + offset + thickness;
                            // The nib's Z span is [line.Z-height+thickness, line.Z+thickness],
                            // ending at the outer edge. The start nib covers Y [lineStart.Y-width,
                            // lineStart.Y].
                            nibStart1.X = lineStart.X;
                            nibStart1.Y = lineStart.Y;
                            nibStart1.Z = lineStart.Z - height + thickness;
                            nibStart2.X = nibStart1.X;
                            nibStart2.Y = nibStart1.Y - width;
                            nibStart2.Z = nibStart1.Z;
                            nibStart3.X = nibStart1.X;
                            nibStart3.Y = nibStart1.Y - width;
                            nibStart3.Z = nibStart1.Z + height;
                            nibStart4.X = nibStart1.X;
                            nibStart4.Y = nibStart1.Y;
                            nibStart4.Z = nibStart1.Z + height;
                            // End nib corner 1 is width above lineEnd.Y, so the nib covers
                            // [lineEnd.Y, lineEnd.Y+width].
                            nibEnd1.X = lineEnd.X;
                            nibEnd1.Y = lineEnd.Y + width;
                            nibEnd1.Z = lineEnd.Z - height + thickness;
                            nibEnd2.X = nibEnd1.X;
                            nibEnd2.Y = nibEnd1.Y - width;
                            nibEnd2.Z = nibEnd1.Z;
                            nibEnd3.X = nibEnd1.X;
                            nibEnd3.Y = nibEnd1.Y - width;
                            nibEnd3.Z = nibEnd1.Z + height;
                            nibEnd4.X = nibEnd1.X;
                            nibEnd4.Y = nibEnd1.Y;
                            nibEnd4.Z = nibEnd1.Z + height;
                            // Only an AxisY3D moves the nibs or sets wheelMax.X and wheelMax.Z.
                            if (axis is AxisY3D) {
                                AxisY3D axisY3D = (AxisY3D)axis;
                                // Back locations (BackLeft, BackRight) move the nibs +Z by height
                                // - thickness so they span [line.Z, line.Z+height]. The wheel box
                                // goes +Z, and X goes - for BackLeft and + for BackRight.
                                if (axisY3D.m_location == AxisYLocation3D.BackLeft || axisY3D.m_location == AxisYLocation3D.BackRight) {
                                    nibStart1.Z += height - thickness;
                                    nibStart2.Z += height - thickness;
                                    nibStart3.Z += height - thickness;
                                    nibStart4.Z += height - thickness;
                                    nibEnd1.Z += height - thickness;
                                    nibEnd2.Z += height - thickness;
                                    nibEnd3.Z += height - thickness;
                                    nibEnd4.Z += height - thickness;
                                    wheelMax.Z = end.Z + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                    if (axisY3D.m_location == AxisYLocation3D.BackLeft) {
                                        wheelMax.X = end.X - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                    } else {
                                        wheelMax.X = end.X + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                    }
                                } else {
                                    // Any other location goes -Z; X goes - for FrontLeft and +
                                    // otherwise.
                                    wheelMax.Z = end.Z - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                    if (axisY3D.m_location == AxisYLocation3D.FrontLeft) {
                                        wheelMax.X = end.X - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                    } else {
                                        wheelMax.X = end.X + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                    }
                                }
                            }
                            // Ticks are measured along Z.
                            majorFrom.Z = majorTickStart + majorShift;
                            majorTo.Z = majorTickStart + majorTickLength + majorShift;
                            minorFrom.Z = minorTickStart + minorShift;
                            minorTo.Z = minorTickStart + minorTickLength + minorShift;
                            // The wheel box covers the axis from start to end.Y along Y.
                            wheelMin.X = start.X;
                            wheelMin.Y = start.Y;
                            wheelMin.Z = start.Z;
                            wheelMax.Y = end.Y;
                            return;
                        } else {
                            // YZ plane, Z axis: the line runs along Z, and offset and thickness
                            // act along Y.
                            if (axis.m_dimension == AxisDimension3D.Z) {
                                lineStart.X = start.X;
                                lineStart.Y = start.Y + offset;
                                lineStart.Z = start.Z + nibOffset;
                                lineEnd.X = end.X;
                                lineEnd.Y = end.Y + offset;
                                lineEnd.Z = end.Z - nibOffset;
                                outerStart.X = start.X;
                                outerStart.Y = start.Y + offset + thickness;
                                outerStart.Z = start.Z + nibOffset;
                                outerEnd.X = end.X;
                                outerEnd.Y = end.Y + offset + thickness;
                                outerEnd.Z = end.Z - nibOffset;
                                // The nib's Y span is [line.Y+thickness-height, line.Y+thickness].
                                // The start nib covers Z [lineStart.Z-width, lineStart.Z], which
                                // is [start.Z, start.Z+width] when scaling is on.
                                nibStart1.X = lineStart.X;
                                nibStart1.Y = lineStart.Y + thickness - height;
                                nibStart1.Z = lineStart.Z - width;
                                nibStart2.X = nibStart1.X;
                                nibStart2.Y = nibStart1.Y + height;
                                nibStart2.Z = nibStart1.Z;
                                nibStart3.X = nibStart1.X;
                                nibStart3.Y = nibStart1.Y + height;
                                nibStart3.Z = nibStart1.Z + width;
                                nibStart4.X = nibStart1.X;
                                nibStart4.Y = nibStart1.Y;
                                nibStart4.Z = nibStart1.Z + width;
                                // The end nib covers Z [lineEnd.Z, lineEnd.Z+width] and reaches
                                // end.Z when scaling is on.
                                nibEnd1.X = lineEnd.X;
                                nibEnd1.Y = lineEnd.Y + thickness - height;
                                nibEnd1.Z = lineEnd.Z;
                                nibEnd2.X = nibEnd1.X;
                                nibEnd2.Y = nibEnd1.Y + height;
                                nibEnd2.Z = nibEnd1.Z;
                                nibEnd3.X = nibEnd1.X;
                                nibEnd3.Y = nibEnd1.Y + height;
                                nibEnd3.Z = nibEnd1.Z + width;
                                nibEnd4.X = nibEnd1.X;
                                nibEnd4.Y = nibEnd1.Y;
                                nibEnd4.Z = nibEnd1.Z + width;
                                // Only an AxisZ3D moves the nibs or sets wheelMax.X and
                                // wheelMax.Y.
                                if (axis is AxisZ3D) {
                                    AxisZ3D axisZ3D = (AxisZ3D)axis;
                                    // Top locations (TopLeft, TopRight) move the nibs +Y by height
                                    // - thickness so they span [line.Y, line.Y+height]. The wheel
                                    // box goes +Y, and X goes - for TopLeft and + otherwise.
                                    if (axisZ3D.m_location == AxisZLocation3D.TopLeft || axisZ3D.m_location == AxisZLocation3D.TopRight) {
                                        nibStart1.Y += height - thickness;
                                        nibStart2.Y += height - thickness;
                                        nibStart3.Y += height - thickness;
                                        nibStart4.Y += height - thickness;
                                        nibEnd1.Y += height - thickness;
                                        nibEnd2.Y += height - thickness;
                                        nibEnd3.Y += height - thickness;
                                        nibEnd4.Y += height - thickness;
                                        wheelMax.Y = end.Y + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                        if (axisZ3D.m_location == AxisZLocation3D.TopLeft) {
                                            wheelMax.X = end.X - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                        } else {
                                            wheelMax.X = end.X + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                        }
                                    } else {
                                        // Any other location goes -Y; X goes - for BottomLeft and
                                        // + otherwise.
                                        wheelMax.Y = end.Y - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                        if (axisZ3D.m_location == AxisZLocation3D.BottomLeft) {
                                            wheelMax.X = end.X - this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                        } else {
                                            wheelMax.X = end.X + this.m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                                        }
                                    }
                                }
                                // Ticks are measured along Y. This case reaches the end of the
                                // method without an explicit return.
                                majorFrom.Y = majorTickStart + majorShift;
                                majorTo.Y = majorTickStart + majorTickLength + majorShift;
                                minorFrom.Y = minorTickStart + minorShift;
                                minorTo.Y = minorTickStart + minorTickLength + minorShift;
                                // The wheel box covers the axis from start to end.Z along Z.
                                wheelMin.X = start.X;
                                wheelMin.Y = start.Y;
                                wheelMin.Z = start.Z;
                                wheelMax.Z = end.Z;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns signed offsets that set where each tick begins relative to its anchor, from the
        /// tick length and alignment. For Inside, Near gives -length and Center -length/2. For any
        /// other alignment value, Far gives -length and Center -length/2. Every other case,
        /// including a null style, gives 0. Example: length 8 with Center gives -4 either way,
        /// while Near gives -8 inside and 0 outside.
        /// </summary>
        private void CalculateTickOffsets(Axis3DBase axis, out float majorOffset, out float minorOffset, AxisAlignment3D alignment) {
            float majorLength = 0.0f;
            float minorLength = 0.0f;
            // Both outputs start at 0, so a null style or an alignment that needs no pull-back
            // leaves them at 0.
            majorOffset = 0.0f;
            minorOffset = 0.0f;
            // The inside and outside branches mirror each other: the alignment that pulls the tick
            // fully back is Near inside and Far outside.
            if (alignment == AxisAlignment3D.Inside) {
                if (axis.m_majorTickStyle != null) {
                    // The integer line length widens to float; major and minor are handled
                    // independently, each from its own style.
                    majorLength = axis.m_majorTickStyle.m_iLineLength;
                    if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near) {
                        majorOffset = -majorLength;
                    } else {
                        if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center) {
                            majorOffset = -majorLength / 2f;
                        }
                    }
                }
                if (axis.m_minorTickStyle != null) {
                    minorLength = axis.m_minorTickStyle.m_iLineLength;
                    if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near) {
                        minorOffset = -minorLength;
                    } else {
                        if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center) {
                            minorOffset = -minorLength / 2f;
                        }
                    }
                }
            } else {
                // Outside branch: it covers every alignment value other than Inside.
                if (axis.m_majorTickStyle != null) {
                    majorLength = axis.m_majorTickStyle.m_iLineLength;
                    if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Far) {
                        majorOffset = -majorLength;
                    } else {
                        if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center) {
                            majorOffset = -majorLength / 2f;
                        }
                    }
                }
                if (axis.m_minorTickStyle != null) {
                    minorLength = axis.m_minorTickStyle.m_iLineLength;
                    if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Far) {
                        minorOffset = -minorLength;
                    } else {
                        if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center) {
                            minorOffset = -minorLength / 2f;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like CalculateTickOffsets, but it also counts the axis thickness. Both offsets start at
        /// -thickness, and Outside returns them unchanged. For any other alignment value, Near
        /// gives thickness - length and Center gives -length/2, while Far, other values or a null
        /// style keep -thickness. Example: thickness 3 and length 10 give Near -7, Center -5 and
        /// Far -3.
        /// </summary>
        private void CalculateTickOffsetsWithThickness(Axis3DBase axis, out float majorOffset, out float minorOffset, AxisAlignment3D alignment) {
            // The axis thickness is stored as a double and narrowed to float here.
            float axisThickness = (float)axis.m_dAxisThickness;
            majorOffset = -axisThickness;
            minorOffset = -axisThickness;
            if (alignment == AxisAlignment3D.Outside) {
                return;
            }
            // The major and minor styles are handled the same way and independently; a null style
            // keeps its output at -thickness.
            if (axis.m_majorTickStyle != null) {
                float length1 = axis.m_majorTickStyle.m_iLineLength;
                if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near) {
                    majorOffset = axisThickness - length1;
                } else {
                    if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center) {
                        majorOffset = -length1 / 2f;
                    }
                }
            }
            // A Center minor tick ignores thickness entirely: length 6 gives -3 whatever the
            // thickness is.
            if (axis.m_minorTickStyle != null) {
                float length2 = axis.m_minorTickStyle.m_iLineLength;
                if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near) {
                    minorOffset = axisThickness - length2;
                } else {
                    if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center) {
                        minorOffset = -length2 / 2f;
                    }
                }
            }
        }
    }
}
