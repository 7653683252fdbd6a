/*
 * Computes the geometry of one axis in the 3D view, along with two helpers that turn tick-style
 * alignment into signed offsets. CalculateAxisGeometry3D picks one of six branches from the plane
 * and the axis dimension. Each branch builds an outer quad along the axis line, two rectangles
 * sized by the axis drag nib at the start and end, major and minor tick offset vectors, and a
 * mouse box from vecStart to vecEnd widened by the view's wheel-area thickness. The only chart
 * state it reads is m_view3D's zoom-pan options; everything else comes from the axis and the
 * arguments. The three methods share no state and need no call order.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewSmith;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views;
using SharpDX;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    #region LightningChart

    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode
    {
        #region Internal methods

        /// <summary>
        /// Fills eighteen output vectors. vecRect0..3 form a quad along the axis, lifted off the
        /// axis line by axisThickness and tickThickness deep. vecRectIn0..3 and vecRectInEnd0..3
        /// are width-by-height rectangles taken from m_axisDragNib, at the start and the end.
        /// vecTick0/1 and vecMinorTick0/1 each set just one component, the tick's start and end
        /// offset along the plane's other direction. vecMouseAreaMin/Max bound the mouse box.
        /// </summary>
        private void CalculateAxisGeometry3D(Axis3DBase axis, Vector3 vecStart, Vector3 vecEnd, Plane3D yzXYOrXZ, float tickThickness, float axisThickness, float majorTickLength, float tickOffset, float minorTickLength, float minorTickOffset, out Vector3 vecRect0, out Vector3 vecRect1, out Vector3 vecRect2, out Vector3 vecRect3, out Vector3 vecRectIn0, out Vector3 vecRectIn1, out Vector3 vecRectIn2, out Vector3 vecRectIn3, out Vector3 vecRectInEnd0, out Vector3 vecRectInEnd1, out Vector3 vecRectInEnd2, out Vector3 vecRectInEnd3, out Vector3 vecTick0, out Vector3 vecTick1, out Vector3 vecMinorTick0, out Vector3 vecMinorTick1, out Vector3 vecMouseAreaMin, out Vector3 vecMouseAreaMax)
        {
            // Out parameters must be assigned on every path. Zeroing them first means any
            // component a branch does not set stays 0, and a plane and dimension pair with no
            // branch (for example XZ with a Y axis) returns all zeros.
            vecRect0 = new Vector3();
            vecRect1 = new Vector3();
            vecRect2 = new Vector3();
            vecRect3 = new Vector3();
            vecRectIn0 = new Vector3();
            vecRectIn1 = new Vector3();
            vecRectIn2 = new Vector3();
            vecRectIn3 = new Vector3();
            vecRectInEnd0 = new Vector3();
            vecRectInEnd1 = new Vector3();
            vecRectInEnd2 = new Vector3();
            vecRectInEnd3 = new Vector3();
            vecTick0 = new Vector3();
            vecTick1 = new Vector3();
            vecMinorTick0 = new Vector3();
            vecMinorTick1 = new Vector3();
            vecMouseAreaMin = new Vector3();
            vecMouseAreaMax = new Vector3();

            // Both offsets are by-value copies, so this shift only affects the tick vectors built
            // at the end of each branch: they begin axisThickness beyond the given offset.
            tickOffset += axisThickness;
            minorTickOffset += axisThickness;

            // Alignment shift for the major tick, measured in tickThickness rather than tick
            // length. Center gives half, Far the full thickness, and a null style or any other
            // alignment gives 0. With tickThickness 4, Center yields 2 and Far yields 4.
            float tickAlignLength = 0.0f;
            if (axis.m_majorTickStyle != null)
            {
                if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                    tickAlignLength = tickThickness / 2;
                else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Far)
                    tickAlignLength = tickThickness;
            }

            // Same rule for the minor tick style, also scaled by tickThickness.
            float tickAlignLengthMinor = 0.0f;
            if (axis.m_minorTickStyle != null)
            {
                if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
                    tickAlignLengthMinor = tickThickness / 2;
                else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Far)
                    tickAlignLengthMinor = tickThickness;
            }

            // With mouse scaling on, the outer quad is inset by the drag-nib width at both ends,
            // leaving room for the nib rectangles that occupy those ends. With it off, the inset
            // is 0 and the quad spans the whole axis, while the nib rectangles are still computed
            // from the nib size.
            float fMouseAreaInnerThickness = axis.m_bAllowMouseScaling ? axis.m_axisDragNib.m_size.Width : 0.0f;
            float fMouseAreaWidth = axis.m_axisDragNib.m_size.Width;
            float fMouseAreaHeight = axis.m_axisDragNib.m_size.Height;

            // The plane decides which direction the quad, nib rectangles and ticks extend into. In
            // XZ the perpendicular offset is along Z for an X axis and along X for a Z axis. In XY
            // it is along Y or X, and in YZ along Z or Y.
            if (yzXYOrXZ == Plane3D.XZ)
            {
                // X axis in the XZ plane: the outer quad runs along X, inset at both ends by
                // fMouseAreaInnerThickness. It spans Z from vecStart.Z + axisThickness to one
                // tickThickness further, while Y stays on the axis line.
                if (axis.m_dimension == AxisDimension3D.X)
                {
                    //outer rect
                    vecRect0.X = vecStart.X + fMouseAreaInnerThickness;
                    vecRect0.Y = vecStart.Y;
                    vecRect0.Z = vecStart.Z + axisThickness;

                    vecRect1.X = vecEnd.X - fMouseAreaInnerThickness;
                    vecRect1.Y = vecEnd.Y;
                    vecRect1.Z = vecEnd.Z + axisThickness;

                    vecRect2.X = vecStart.X + fMouseAreaInnerThickness;
                    vecRect2.Y = vecStart.Y;
                    vecRect2.Z = vecStart.Z + axisThickness + tickThickness;

                    vecRect3.X = vecEnd.X - fMouseAreaInnerThickness;
                    vecRect3.Y = vecEnd.Y;
                    vecRect3.Z = vecEnd.Z + axisThickness + tickThickness;

                    //inner rect at start
                    vecRectIn0.X = vecRect0.X - fMouseAreaInnerThickness;
                    vecRectIn0.Y = vecRect0.Y;
                    vecRectIn0.Z = vecRect0.Z + tickThickness;

                    // In0 sits back at vecStart.X, because the inset is undone, and one
                    // tickThickness past the quad in Z. In1..In3 walk width along +X and height
                    // along -Z, so the start rectangle covers X from vecStart.X to vecStart.X +
                    // width.
                    vecRectIn1.X = vecRectIn0.X + fMouseAreaWidth;
                    vecRectIn1.Y = vecRectIn0.Y;
                    vecRectIn1.Z = vecRectIn0.Z;

                    vecRectIn2.X = vecRectIn0.X + fMouseAreaWidth;
                    vecRectIn2.Y = vecRectIn0.Y;
                    vecRectIn2.Z = vecRectIn0.Z - fMouseAreaHeight;

                    vecRectIn3.X = vecRectIn0.X;
                    vecRectIn3.Y = vecRectIn0.Y;
                    vecRectIn3.Z = vecRectIn0.Z - fMouseAreaHeight;

                    //inner rect at end
                    vecRectInEnd0.X = vecRect1.X;
                    vecRectInEnd0.Y = vecRect1.Y;
                    vecRectInEnd0.Z = vecRect1.Z + tickThickness;

                    // The end rectangle starts at vecRect1.X and also extends +width in X. With
                    // mouse scaling on, that is vecEnd.X - width to vecEnd.X; with it off,
                    // vecEnd.X to vecEnd.X + width.
                    vecRectInEnd1.X = vecRectInEnd0.X + fMouseAreaWidth;
                    vecRectInEnd1.Y = vecRectInEnd0.Y;
                    vecRectInEnd1.Z = vecRectInEnd0.Z;

                    vecRectInEnd2.X = vecRectInEnd0.X + fMouseAreaWidth;
                    vecRectInEnd2.Y = vecRectInEnd0.Y;
                    vecRectInEnd2.Z = vecRectInEnd0.Z - fMouseAreaHeight;

                    vecRectInEnd3.X = vecRectInEnd0.X;
                    vecRectInEnd3.Y = vecRectInEnd0.Y;
                    vecRectInEnd3.Z = vecRectInEnd0.Z - fMouseAreaHeight;

                    // Only concrete X axes get the location-based adjustments. For any other type,
                    // the nib rectangles keep their unshifted Z and vecMouseAreaMax keeps 0 in Y
                    // and Z.
                    Axes.AxisX3D axisX = axis as Axes.AxisX3D;
                    if (axisX != null)
                    {
                        // Back locations raise every nib Z by height - tickThickness. Example with
                        // vecStart.Z 0, axisThickness 2, tickThickness 4 and height 10: front
                        // locations keep Z in [-4, 6], and back locations move it to [2, 12].
                        if (axisX.m_location == AxisXLocation3D.BottomBack || axisX.m_location == AxisXLocation3D.TopBack)
                        {
                            vecRectIn0.Z = vecRectIn0.Z + (fMouseAreaHeight - tickThickness);
                            vecRectIn1.Z = vecRectIn1.Z + (fMouseAreaHeight - tickThickness);
                            vecRectIn2.Z = vecRectIn2.Z + (fMouseAreaHeight - tickThickness);
                            vecRectIn3.Z = vecRectIn3.Z + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd0.Z = vecRectInEnd0.Z + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd1.Z = vecRectInEnd1.Z + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd2.Z = vecRectInEnd2.Z + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd3.Z = vecRectInEnd3.Z + (fMouseAreaHeight - tickThickness);

                            // For back locations the box reaches m_fWheelAreaThickness toward +Z.
                            // Y goes up for TopBack and down for BottomBack.
                            vecMouseAreaMax.Z = vecEnd.Z + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisX.m_location == AxisXLocation3D.TopBack)
                                vecMouseAreaMax.Y = vecEnd.Y + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            else
                                vecMouseAreaMax.Y = vecEnd.Y - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                        }
                        else
                        {
                            // Front or any other location pulls Z toward -Z. Only BottomFront
                            // lowers Y; every other value raises it.
                            vecMouseAreaMax.Z = vecEnd.Z - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisX.m_location == AxisXLocation3D.BottomFront)
                                vecMouseAreaMax.Y = vecEnd.Y - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            else
                                vecMouseAreaMax.Y = vecEnd.Y + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                        }
                    }

                    // The min corner is vecStart and Max.X is vecEnd.X, so along the axis the box
                    // matches the axis exactly, and only the two perpendicular components are
                    // widened.
                    vecMouseAreaMin.X = vecStart.X;
                    vecMouseAreaMin.Y = vecStart.Y;
                    vecMouseAreaMin.Z = vecStart.Z;

                    vecMouseAreaMax.X = vecEnd.X;

                    // Tick vectors carry only a Z offset. Example: tickOffset 3 plus axisThickness
                    // 2 gives 5. With Center on tickThickness 4 (shift 2) and majorTickLength 8,
                    // vecTick0.Z is 7 and vecTick1.Z is 15.
                    vecTick0.Z = tickOffset + tickAlignLength;
                    vecTick1.Z = tickOffset + majorTickLength + tickAlignLength;

                    // Minor ticks use the same formula with their own offset, length and alignment
                    // shift.
                    vecMinorTick0.Z = minorTickOffset + tickAlignLengthMinor;
                    vecMinorTick1.Z = minorTickOffset + minorTickLength + tickAlignLengthMinor;
                }
                else if (axis.m_dimension == AxisDimension3D.Z)
                {
                    //outer rect
                    vecRect0.X = vecStart.X + axisThickness;
                    // Z axis in the XZ plane uses the same scheme with roles swapped. The quad is
                    // inset along Z and offset along +X by axisThickness, and it is tickThickness
                    // deep.
                    vecRect0.Y = vecStart.Y;
                    vecRect0.Z = vecStart.Z + fMouseAreaInnerThickness;

                    vecRect1.X = vecEnd.X + axisThickness;
                    vecRect1.Y = vecEnd.Y;
                    vecRect1.Z = vecEnd.Z - fMouseAreaInnerThickness;

                    vecRect2.X = vecStart.X + axisThickness + tickThickness;
                    vecRect2.Y = vecStart.Y;
                    vecRect2.Z = vecStart.Z + fMouseAreaInnerThickness;

                    vecRect3.X = vecEnd.X + axisThickness + tickThickness;
                    vecRect3.Y = vecEnd.Y;
                    vecRect3.Z = vecEnd.Z - fMouseAreaInnerThickness;

                    //inner rect at start
                    vecRectIn0.X = vecRect0.X;
                    vecRectIn0.Y = vecRect0.Y;
                    vecRectIn0.Z = vecRect0.Z - fMouseAreaInnerThickness;

                    // Unlike the X-axis case, In0 starts at the quad's X with no tickThickness
                    // added. The start rectangle grows height along +X and width along +Z from
                    // vecStart.Z, and the end rectangle repeats this from vecRect1.
                    vecRectIn1.X = vecRectIn0.X + fMouseAreaHeight;
                    vecRectIn1.Y = vecRectIn0.Y;
                    vecRectIn1.Z = vecRectIn0.Z;

                    vecRectIn2.X = vecRectIn0.X + fMouseAreaHeight;
                    vecRectIn2.Y = vecRectIn0.Y;
                    vecRectIn2.Z = vecRectIn0.Z + fMouseAreaWidth;

                    vecRectIn3.X = vecRectIn0.X;
                    vecRectIn3.Y = vecRectIn0.Y;
                    vecRectIn3.Z = vecRectIn0.Z + fMouseAreaWidth;

                    //inner rect at end
                    vecRectInEnd0.X = vecRect1.X;
                    vecRectInEnd0.Y = vecRect1.Y;
                    vecRectInEnd0.Z = vecRect1.Z;

                    vecRectInEnd1.X = vecRectInEnd0.X + fMouseAreaHeight;
                    vecRectInEnd1.Y = vecRectInEnd0.Y;
                    vecRectInEnd1.Z = vecRectInEnd0.Z;

                    vecRectInEnd2.X = vecRectInEnd0.X + fMouseAreaHeight;
                    vecRectInEnd2.Y = vecRectInEnd0.Y;
                    vecRectInEnd2.Z = vecRectInEnd0.Z + fMouseAreaWidth;

                    vecRectInEnd3.X = vecRectInEnd0.X;
                    vecRectInEnd3.Y = vecRectInEnd0.Y;
                    vecRectInEnd3.Z = vecRectInEnd0.Z + fMouseAreaWidth;

                    Axes.AxisZ3D axisZ = axis as Axes.AxisZ3D;
                    if (axisZ != null)
                    {
                        // Left locations move the nib rectangles toward -X by height -
                        // tickThickness. The default X span [vecStart.X + axisThickness, + height]
                        // becomes [vecStart.X + axisThickness + tickThickness - height, vecStart.X
                        // + axisThickness + tickThickness].
                        if (axisZ.m_location == AxisZLocation3D.TopLeft || axisZ.m_location == AxisZLocation3D.BottomLeft)
                        {
                            vecRectIn0.X = vecRectIn0.X - (fMouseAreaHeight - tickThickness);
                            vecRectIn1.X = vecRectIn1.X - (fMouseAreaHeight - tickThickness);
                            vecRectIn2.X = vecRectIn2.X - (fMouseAreaHeight - tickThickness);
                            vecRectIn3.X = vecRectIn3.X - (fMouseAreaHeight - tickThickness);
                            vecRectInEnd0.X = vecRectInEnd0.X - (fMouseAreaHeight - tickThickness);
                            vecRectInEnd1.X = vecRectInEnd1.X - (fMouseAreaHeight - tickThickness);
                            vecRectInEnd2.X = vecRectInEnd2.X - (fMouseAreaHeight - tickThickness);
                            vecRectInEnd3.X = vecRectInEnd3.X - (fMouseAreaHeight - tickThickness);

                            // Left locations widen the box's X toward -X and right locations
                            // toward +X. Y rises for TopLeft, and in the else branch for every
                            // value other than BottomRight.
                            vecMouseAreaMax.X = vecEnd.X - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisZ.m_location == AxisZLocation3D.TopLeft)
                                vecMouseAreaMax.Y = vecEnd.Y + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            else
                                vecMouseAreaMax.Y = vecEnd.Y - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                        }
                        else
                        {
                            vecMouseAreaMax.X = vecEnd.X + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisZ.m_location == AxisZLocation3D.BottomRight)
                                vecMouseAreaMax.Y = vecEnd.Y - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            else
                                vecMouseAreaMax.Y = vecEnd.Y + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                        }
                    }

                    vecMouseAreaMin.X = vecStart.X;
                    vecMouseAreaMin.Y = vecStart.Y;
                    vecMouseAreaMin.Z = vecStart.Z;

                    vecMouseAreaMax.Z = vecEnd.Z;

                    // Ticks for a Z axis in this plane are offsets along X.
                    vecTick0.X = tickOffset + tickAlignLength;
                    vecTick1.X = tickOffset + majorTickLength + tickAlignLength;

                    vecMinorTick0.X = minorTickOffset + tickAlignLengthMinor;
                    vecMinorTick1.X = minorTickOffset + minorTickLength + tickAlignLengthMinor;
                }
            }
            else if (yzXYOrXZ == Plane3D.XY)
            {
                // X axis in the XY plane mirrors the XZ case, with Y taking the place of Z for the
                // axis offset, tick depth and nib height.
                if (axis.m_dimension == AxisDimension3D.X)
                {
                    //outer rect
                    vecRect0.X = vecStart.X + fMouseAreaInnerThickness;
                    vecRect0.Y = vecStart.Y + axisThickness;
                    vecRect0.Z = vecStart.Z;

                    vecRect1.X = vecEnd.X - fMouseAreaInnerThickness;
                    vecRect1.Y = vecEnd.Y + axisThickness;
                    vecRect1.Z = vecEnd.Z;

                    vecRect2.X = vecStart.X + fMouseAreaInnerThickness;
                    vecRect2.Y = vecStart.Y + axisThickness + tickThickness;
                    vecRect2.Z = vecStart.Z;

                    vecRect3.X = vecEnd.X - fMouseAreaInnerThickness;
                    vecRect3.Y = vecEnd.Y + axisThickness + tickThickness;
                    vecRect3.Z = vecEnd.Z;

                    //inner rect at start
                    vecRectIn0.X = vecRect0.X - fMouseAreaInnerThickness;
                    vecRectIn0.Y = vecRect0.Y + tickThickness;
                    vecRectIn0.Z = vecRect0.Z;

                    // The start rectangle covers X from vecStart.X to vecStart.X + width. In Y it
                    // runs from one tickThickness past the quad down by height. The end rectangle
                    // uses vecRect1 the same way.
                    vecRectIn1.X = vecRectIn0.X + fMouseAreaWidth;
                    vecRectIn1.Y = vecRectIn0.Y;
                    vecRectIn1.Z = vecRectIn0.Z;

                    vecRectIn2.X = vecRectIn0.X + fMouseAreaWidth;
                    vecRectIn2.Y = vecRectIn0.Y - fMouseAreaHeight;
                    vecRectIn2.Z = vecRectIn0.Z;

                    vecRectIn3.X = vecRectIn0.X;
                    vecRectIn3.Y = vecRectIn0.Y - fMouseAreaHeight;
                    vecRectIn3.Z = vecRectIn0.Z;

                    //inner rect at end
                    vecRectInEnd0.X = vecRect1.X;
                    vecRectInEnd0.Y = vecRect1.Y + tickThickness;
                    vecRectInEnd0.Z = vecRect1.Z;

                    vecRectInEnd1.X = vecRectInEnd0.X + fMouseAreaWidth;
                    vecRectInEnd1.Y = vecRectInEnd0.Y;
                    vecRectInEnd1.Z = vecRectInEnd0.Z;

                    vecRectInEnd2.X = vecRectInEnd0.X + fMouseAreaWidth;
                    vecRectInEnd2.Y = vecRectInEnd0.Y - fMouseAreaHeight;
                    vecRectInEnd2.Z = vecRectInEnd0.Z;

                    vecRectInEnd3.X = vecRectInEnd0.X;
                    vecRectInEnd3.Y = vecRectInEnd0.Y - fMouseAreaHeight;
                    vecRectInEnd3.Z = vecRectInEnd0.Z;

                    Axes.AxisX3D axisX = axis as Axes.AxisX3D;
                    if (axisX != null)
                    {
                        // Top locations raise every nib rectangle by height - tickThickness in Y,
                        // the counterpart of the back shift in the XZ branch.
                        if (axisX.m_location == AxisXLocation3D.TopFront || axisX.m_location == AxisXLocation3D.TopBack)
                        {
                            vecRectIn0.Y = vecRectIn0.Y + (fMouseAreaHeight - tickThickness);
                            vecRectIn1.Y = vecRectIn1.Y + (fMouseAreaHeight - tickThickness);
                            vecRectIn2.Y = vecRectIn2.Y + (fMouseAreaHeight - tickThickness);
                            vecRectIn3.Y = vecRectIn3.Y + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd0.Y = vecRectInEnd0.Y + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd1.Y = vecRectInEnd1.Y + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd2.Y = vecRectInEnd2.Y + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd3.Y = vecRectInEnd3.Y + (fMouseAreaHeight - tickThickness);

                            // Box Y goes up for top locations and down otherwise. Z goes toward +Z
                            // for TopBack and BottomBack and toward -Z for the other locations.
                            vecMouseAreaMax.Y = vecEnd.Y + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisX.m_location == AxisXLocation3D.TopBack)
                                vecMouseAreaMax.Z = vecEnd.Z + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            else
                                vecMouseAreaMax.Z = vecEnd.Z - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                        }
                        else
                        {
                            vecMouseAreaMax.Y = vecEnd.Y - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisX.m_location == AxisXLocation3D.BottomBack)
                                vecMouseAreaMax.Z = vecEnd.Z + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            else
                                vecMouseAreaMax.Z = vecEnd.Z - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                        }
                    }

                    vecMouseAreaMin.X = vecStart.X;
                    vecMouseAreaMin.Y = vecStart.Y;
                    vecMouseAreaMin.Z = vecStart.Z;

                    vecMouseAreaMax.X = vecEnd.X;

                    vecTick0.Y = tickOffset + tickAlignLength;
                    vecTick1.Y = tickOffset + majorTickLength + tickAlignLength;

                    vecMinorTick0.Y = minorTickOffset + tickAlignLengthMinor;
                    vecMinorTick1.Y = minorTickOffset + minorTickLength + tickAlignLengthMinor;
                }
                else if (axis.m_dimension == AxisDimension3D.Y)
                {
                    //outer rect
                    vecRect0.X = vecStart.X + axisThickness;
                    // Y axis in the XY plane: the quad is inset along Y, offset along +X by
                    // axisThickness, and tickThickness deep.
                    vecRect0.Y = vecStart.Y + fMouseAreaInnerThickness;
                    vecRect0.Z = vecStart.Z;

                    vecRect1.X = vecEnd.X + axisThickness;
                    vecRect1.Y = vecEnd.Y - fMouseAreaInnerThickness;
                    vecRect1.Z = vecEnd.Z;

                    vecRect2.X = vecStart.X + axisThickness + tickThickness;
                    vecRect2.Y = vecStart.Y + fMouseAreaInnerThickness;
                    vecRect2.Z = vecStart.Z;

                    vecRect3.X = vecEnd.X + axisThickness + tickThickness;
                    vecRect3.Y = vecEnd.Y - fMouseAreaInnerThickness;
                    vecRect3.Z = vecEnd.Z;

                    //inner rect at start
                    vecRectIn0.X = vecRect0.X - fMouseAreaHeight + tickThickness;
                    // In0 begins height - tickThickness to the left of the quad. The start
                    // rectangle therefore covers X from vecStart.X + axisThickness + tickThickness
                    // - height up to vecStart.X + axisThickness + tickThickness. In Y it covers
                    // vecRect0.Y - width to vecRect0.Y, which is vecStart.Y to vecStart.Y + width
                    // when mouse scaling is on.
                    vecRectIn0.Y = vecRect0.Y;
                    vecRectIn0.Z = vecRect0.Z;

                    vecRectIn1.X = vecRectIn0.X;
                    vecRectIn1.Y = vecRectIn0.Y - fMouseAreaWidth;
                    vecRectIn1.Z = vecRectIn0.Z;

                    vecRectIn2.X = vecRectIn0.X + fMouseAreaHeight;
                    vecRectIn2.Y = vecRectIn0.Y - fMouseAreaWidth;
                    vecRectIn2.Z = vecRectIn0.Z;

                    vecRectIn3.X = vecRectIn0.X + fMouseAreaHeight;
                    vecRectIn3.Y = vecRectIn0.Y;
                    vecRectIn3.Z = vecRectIn0.Z;

                    //inner rect at end
                    vecRectInEnd0.X = vecRect1.X + tickThickness - fMouseAreaHeight;
                    // End rectangle: In0 is placed width above vecRect1.Y and the corners step
                    // back down by width. Y therefore covers vecRect1.Y to vecRect1.Y + width,
                    // which is vecEnd.Y - width to vecEnd.Y when mouse scaling is on.
                    vecRectInEnd0.Y = vecRect1.Y + fMouseAreaWidth;
                    vecRectInEnd0.Z = vecRect1.Z;

                    vecRectInEnd1.X = vecRectInEnd0.X;
                    vecRectInEnd1.Y = vecRectInEnd0.Y - fMouseAreaWidth;
                    vecRectInEnd1.Z = vecRectInEnd0.Z;

                    vecRectInEnd2.X = vecRectInEnd0.X + fMouseAreaHeight;
                    vecRectInEnd2.Y = vecRectInEnd0.Y - fMouseAreaWidth;
                    vecRectInEnd2.Z = vecRectInEnd0.Z;

                    vecRectInEnd3.X = vecRectInEnd0.X + fMouseAreaHeight;
                    vecRectInEnd3.Y = vecRectInEnd0.Y;
                    vecRectInEnd3.Z = vecRectInEnd0.Z;

                    Axes.AxisY3D axisY = axis as Axes.AxisY3D;
                    if (axisY != null)
                    {
                        // Right locations shift X by height - tickThickness, moving the nib
                        // rectangles to [vecStart.X + axisThickness, vecStart.X + axisThickness +
                        // height]. Left locations keep the default that reaches into -X.
                        if (axisY.m_location == AxisYLocation3D.BackRight || axisY.m_location == AxisYLocation3D.FrontRight)
                        {
                            vecRectIn0.X = vecRectIn0.X + (fMouseAreaHeight - tickThickness);
                            vecRectIn1.X = vecRectIn1.X + (fMouseAreaHeight - tickThickness);
                            vecRectIn2.X = vecRectIn2.X + (fMouseAreaHeight - tickThickness);
                            vecRectIn3.X = vecRectIn3.X + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd0.X = vecRectInEnd0.X + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd1.X = vecRectInEnd1.X + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd2.X = vecRectInEnd2.X + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd3.X = vecRectInEnd3.X + (fMouseAreaHeight - tickThickness);

                            // Right widens the box toward +X and left toward -X. Z goes toward +Z
                            // for BackRight and BackLeft and toward -Z otherwise.
                            vecMouseAreaMax.X = vecEnd.X + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisY.m_location == AxisYLocation3D.BackRight)
                                vecMouseAreaMax.Z = vecEnd.Z + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            else
                                vecMouseAreaMax.Z = vecEnd.Z - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                        }
                        else
                        {
                            vecMouseAreaMax.X = vecEnd.X - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisY.m_location == AxisYLocation3D.BackLeft)
                                vecMouseAreaMax.Z = vecEnd.Z + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            else
                                vecMouseAreaMax.Z = vecEnd.Z - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                        }
                    }

                    // Ticks for a Y axis in this plane are offsets along X. Setting them before
                    // the mouse corners has no effect on either, since they are separate outputs.
                    vecTick0.X = tickOffset + tickAlignLength;
                    vecTick1.X = tickOffset + majorTickLength + tickAlignLength;

                    vecMinorTick0.X = minorTickOffset + tickAlignLengthMinor;
                    vecMinorTick1.X = minorTickOffset + minorTickLength + tickAlignLengthMinor;

                    vecMouseAreaMin.X = vecStart.X;
                    vecMouseAreaMin.Y = vecStart.Y;
                    vecMouseAreaMin.Z = vecStart.Z;

                    // Along the axis the box spans vecStart.Y to vecEnd.Y.
                    vecMouseAreaMax.Y = vecEnd.Y;
                }
            }
            else if (yzXYOrXZ == Plane3D.YZ)
            {
                // Y axis in the YZ plane: the quad is inset along Y, offset along +Z by
                // axisThickness, and tickThickness deep. The nib rectangles extend height in Z and
                // width in Y.
                if (axis.m_dimension == AxisDimension3D.Y)
                {
                    //outer rect
                    vecRect0.X = vecStart.X;
                    vecRect0.Y = vecStart.Y + fMouseAreaInnerThickness;
                    vecRect0.Z = vecStart.Z + axisThickness;

                    vecRect1.X = vecEnd.X;
                    vecRect1.Y = vecEnd.Y - fMouseAreaInnerThickness;
                    vecRect1.Z = vecEnd.Z + axisThickness;

                    vecRect2.X = vecStart.X;
                    vecRect2.Y = vecStart.Y + fMouseAreaInnerThickness;
                    vecRect2.Z = vecStart.Z + axisThickness + tickThickness;

                    vecRect3.X = vecEnd.X;
                    vecRect3.Y = vecEnd.Y - fMouseAreaInnerThickness;
                    vecRect3.Z = vecEnd.Z + axisThickness + tickThickness;

                    //inner rect at start
                    vecRectIn0.X = vecRect0.X;
                    vecRectIn0.Y = vecRect0.Y;
                    // As in the XY Y-axis case, In0 starts height - tickThickness before the quad
                    // in Z. Without a location shift, the start rectangle spans Z from vecStart.Z
                    // + axisThickness + tickThickness - height to vecStart.Z + axisThickness +
                    // tickThickness.
                    vecRectIn0.Z = vecRect0.Z - fMouseAreaHeight + tickThickness;

                    vecRectIn1.X = vecRectIn0.X;
                    vecRectIn1.Y = vecRectIn0.Y - fMouseAreaWidth;
                    vecRectIn1.Z = vecRectIn0.Z;

                    vecRectIn2.X = vecRectIn0.X;
                    vecRectIn2.Y = vecRectIn0.Y - fMouseAreaWidth;
                    vecRectIn2.Z = vecRectIn0.Z + fMouseAreaHeight;

                    vecRectIn3.X = vecRectIn0.X;
                    vecRectIn3.Y = vecRectIn0.Y;
                    vecRectIn3.Z = vecRectIn0.Z + fMouseAreaHeight;

                    //inner rect at end
                    vecRectInEnd0.X = vecRect1.X;
                    vecRectInEnd0.Y = vecRect1.Y + fMouseAreaWidth;
                    // The end rectangle again starts width beyond vecRect1.Y and steps back,
                    // covering vecRect1.Y to vecRect1.Y + width in Y.
                    vecRectInEnd0.Z = vecRect1.Z - fMouseAreaHeight + tickThickness;

                    vecRectInEnd1.X = vecRectInEnd0.X;
                    vecRectInEnd1.Y = vecRectInEnd0.Y - fMouseAreaWidth;
                    vecRectInEnd1.Z = vecRectInEnd0.Z;

                    vecRectInEnd2.X = vecRectInEnd0.X;
                    vecRectInEnd2.Y = vecRectInEnd0.Y - fMouseAreaWidth;
                    vecRectInEnd2.Z = vecRectInEnd0.Z + fMouseAreaHeight;

                    vecRectInEnd3.X = vecRectInEnd0.X;
                    vecRectInEnd3.Y = vecRectInEnd0.Y;
                    vecRectInEnd3.Z = vecRectInEnd0.Z + fMouseAreaHeight;

                    Axes.AxisY3D axisY = axis as Axes.AxisY3D;
                    if (axisY != null)
                    {
                        // Back locations add height - tickThickness to every nib Z, so the
                        // rectangles start at vecStart.Z + axisThickness and extend height toward
                        // +Z.
                        if (axisY.m_location == AxisYLocation3D.BackLeft || axisY.m_location == AxisYLocation3D.BackRight)
                        {
                            vecRectIn0.Z = vecRectIn0.Z + (fMouseAreaHeight - tickThickness);
                            vecRectIn1.Z = vecRectIn1.Z + (fMouseAreaHeight - tickThickness);
                            vecRectIn2.Z = vecRectIn2.Z + (fMouseAreaHeight - tickThickness);
                            vecRectIn3.Z = vecRectIn3.Z + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd0.Z = vecRectInEnd0.Z + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd1.Z = vecRectInEnd1.Z + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd2.Z = vecRectInEnd2.Z + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd3.Z = vecRectInEnd3.Z + (fMouseAreaHeight - tickThickness);

                            // Box Z goes toward +Z for back locations and toward -Z otherwise. X
                            // goes to -X for BackLeft and FrontLeft and to +X for the others.
                            vecMouseAreaMax.Z = vecEnd.Z + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisY.m_location == AxisYLocation3D.BackLeft)
                                vecMouseAreaMax.X = vecEnd.X - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            else
                                vecMouseAreaMax.X = vecEnd.X + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                        }
                        else
                        {
                            vecMouseAreaMax.Z = vecEnd.Z - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisY.m_location == AxisYLocation3D.FrontLeft)
                                vecMouseAreaMax.X = vecEnd.X - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            else
                                vecMouseAreaMax.X = vecEnd.X + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                        }
                    }

                    vecTick0.Z = tickOffset + tickAlignLength;
                    vecTick1.Z = tickOffset + majorTickLength + tickAlignLength;

                    vecMinorTick0.Z = minorTickOffset + tickAlignLengthMinor;
                    vecMinorTick1.Z = minorTickOffset + minorTickLength + tickAlignLengthMinor;

                    vecMouseAreaMin.X = vecStart.X;
                    vecMouseAreaMin.Y = vecStart.Y;
                    vecMouseAreaMin.Z = vecStart.Z;

                    vecMouseAreaMax.Y = vecEnd.Y;
                }
                else if (axis.m_dimension == AxisDimension3D.Z)
                {
                    //outer rect
                    vecRect0.X = vecStart.X;
                    // Z axis in the YZ plane: the quad is inset along Z, offset along +Y by
                    // axisThickness, and tickThickness deep.
                    vecRect0.Y = vecStart.Y + axisThickness;
                    vecRect0.Z = vecStart.Z + fMouseAreaInnerThickness;

                    vecRect1.X = vecEnd.X;
                    vecRect1.Y = vecEnd.Y + axisThickness;
                    vecRect1.Z = vecEnd.Z - fMouseAreaInnerThickness;

                    vecRect2.X = vecStart.X;
                    vecRect2.Y = vecStart.Y + axisThickness + tickThickness;
                    vecRect2.Z = vecStart.Z + fMouseAreaInnerThickness;

                    vecRect3.X = vecEnd.X;
                    vecRect3.Y = vecEnd.Y + axisThickness + tickThickness;
                    vecRect3.Z = vecEnd.Z - fMouseAreaInnerThickness;

                    //inner rect at start
                    vecRectIn0.X = vecRect0.X;
                    // The start rectangle runs in Y from vecRect0.Y + tickThickness - height
                    // upward by height. In Z it runs from vecRect0.Z - width to vecRect0.Z, which
                    // is vecStart.Z to vecStart.Z + width when mouse scaling is on.
                    vecRectIn0.Y = vecRect0.Y + tickThickness - fMouseAreaHeight;
                    vecRectIn0.Z = vecRect0.Z - fMouseAreaWidth;

                    vecRectIn1.X = vecRectIn0.X;
                    vecRectIn1.Y = vecRectIn0.Y + fMouseAreaHeight;
                    vecRectIn1.Z = vecRectIn0.Z;

                    vecRectIn2.X = vecRectIn0.X;
                    vecRectIn2.Y = vecRectIn0.Y + fMouseAreaHeight;
                    vecRectIn2.Z = vecRectIn0.Z + fMouseAreaWidth;

                    vecRectIn3.X = vecRectIn0.X;
                    vecRectIn3.Y = vecRectIn0.Y;
                    vecRectIn3.Z = vecRectIn0.Z + fMouseAreaWidth;

                    //inner rect at end
                    vecRectInEnd0.X = vecRect1.X;
                    // The end rectangle starts at vecRect1.Z with no width offset and extends
                    // +width. With mouse scaling on, it covers vecEnd.Z - width to vecEnd.Z.
                    vecRectInEnd0.Y = vecRect1.Y + tickThickness - fMouseAreaHeight;
                    vecRectInEnd0.Z = vecRect1.Z;

                    vecRectInEnd1.X = vecRectInEnd0.X;
                    vecRectInEnd1.Y = vecRectInEnd0.Y + fMouseAreaHeight;
                    vecRectInEnd1.Z = vecRectInEnd0.Z;

                    vecRectInEnd2.X = vecRectInEnd0.X;
                    vecRectInEnd2.Y = vecRectInEnd0.Y + fMouseAreaHeight;
                    vecRectInEnd2.Z = vecRectInEnd0.Z + fMouseAreaWidth;

                    vecRectInEnd3.X = vecRectInEnd0.X;
                    vecRectInEnd3.Y = vecRectInEnd0.Y;
                    vecRectInEnd3.Z = vecRectInEnd0.Z + fMouseAreaWidth;

                    Axes.AxisZ3D axisZ = axis as Axes.AxisZ3D;
                    if (axisZ != null)
                    {
                        // Top locations raise every nib Y by height - tickThickness, so the
                        // rectangles start at vecStart.Y + axisThickness and extend upward.
                        if (axisZ.m_location == AxisZLocation3D.TopLeft || axisZ.m_location == AxisZLocation3D.TopRight)
                        {
                            vecRectIn0.Y = vecRectIn0.Y + (fMouseAreaHeight - tickThickness);
                            vecRectIn1.Y = vecRectIn1.Y + (fMouseAreaHeight - tickThickness);
                            vecRectIn2.Y = vecRectIn2.Y + (fMouseAreaHeight - tickThickness);
                            vecRectIn3.Y = vecRectIn3.Y + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd0.Y = vecRectInEnd0.Y + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd1.Y = vecRectInEnd1.Y + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd2.Y = vecRectInEnd2.Y + (fMouseAreaHeight - tickThickness);
                            vecRectInEnd3.Y = vecRectInEnd3.Y + (fMouseAreaHeight - tickThickness);

                            // Box Y goes up for top locations and down otherwise. X goes to -X for
                            // TopLeft and BottomLeft and to +X for the others.
                            vecMouseAreaMax.Y = vecEnd.Y + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisZ.m_location == AxisZLocation3D.TopLeft)
                                vecMouseAreaMax.X = vecEnd.X - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            else
                                vecMouseAreaMax.X = vecEnd.X + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                        }
                        else
                        {
                            vecMouseAreaMax.Y = vecEnd.Y - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            if (axisZ.m_location == AxisZLocation3D.BottomLeft)
                                vecMouseAreaMax.X = vecEnd.X - m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                            else
                                vecMouseAreaMax.X = vecEnd.X + m_view3D.m_zoomPanOptions.m_fWheelAreaThickness;
                        }
                    }

                    // Ticks for a Z axis in this plane are offsets along Y.
                    vecTick0.Y = tickOffset + tickAlignLength;
                    vecTick1.Y = tickOffset + majorTickLength + tickAlignLength;

                    vecMinorTick0.Y = minorTickOffset + tickAlignLengthMinor;
                    vecMinorTick1.Y = minorTickOffset + minorTickLength + tickAlignLengthMinor;

                    vecMouseAreaMin.X = vecStart.X;
                    vecMouseAreaMin.Y = vecStart.Y;
                    vecMouseAreaMin.Z = vecStart.Z;

                    vecMouseAreaMax.Z = vecEnd.Z;
                }

            }
        }

        /// <summary>
        /// Converts tick-style alignment into a signed shift, in tick-length units from
        /// m_iLineLength, for major and minor ticks. Each result is 0 or negative: 0 for a null
        /// style or a non-shifting alignment, otherwise minus the full length or half of it. The
        /// alignment argument decides whether Near or Far is the one that shifts fully.
        /// </summary>
        private void GetTickAlignmentOffsets(Axes.Axis3DBase axis, out float fTickAlignLengthOut, out float fTickAlignLengthMinorOut, AxisAlignment3D alignment)
        {
            float fTickAlignLength = 0.0f;
            float fTickAlignLengthMinor = 0.0f;

            fTickAlignLengthOut = 0.0f;
            fTickAlignLengthMinorOut = 0.0f;

            // For BackFront, Near moves the tick back by its full length and Center by half; Far
            // keeps 0. With m_iLineLength 7, Near gives -7 and Center gives -3.5, because the
            // division is done in float.
            if (alignment == AxisAlignment3D.BackFront)
            {
                if (axis.m_majorTickStyle != null)
                {
                    fTickAlignLength = axis.m_majorTickStyle.m_iLineLength;
                    if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                        fTickAlignLengthOut = -fTickAlignLength;
                    else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                        fTickAlignLengthOut = -fTickAlignLength / 2;
                }

                if (axis.m_minorTickStyle != null)
                {
                    fTickAlignLengthMinor = axis.m_minorTickStyle.m_iLineLength;
                    if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
                        fTickAlignLengthMinorOut = -fTickAlignLengthMinor;
                    else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
                        fTickAlignLengthMinorOut = -fTickAlignLengthMinor / 2;
                }
            }
            else
            {
                // Any other alignment value reverses the roles: Far shifts by the full length,
                // Center by half, and Near gives 0.
                if (axis.m_majorTickStyle != null)
                {
                    fTickAlignLength = axis.m_majorTickStyle.m_iLineLength;
                    if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Far)
                        fTickAlignLengthOut = -fTickAlignLength;
                    else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                        fTickAlignLengthOut = -fTickAlignLength / 2;
                }

                if (axis.m_minorTickStyle != null)
                {
                    fTickAlignLengthMinor = axis.m_minorTickStyle.m_iLineLength;
                    if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Far)
                        fTickAlignLengthMinorOut = -fTickAlignLengthMinor;
                    else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
                        fTickAlignLengthMinorOut = -fTickAlignLengthMinor / 2;
                }
            }
        }

        /// <summary>
        /// Like GetTickAlignmentOffsets, but measured against the axis body thickness. Both results
        /// start at minus that thickness and Outside stops there; any other alignment value adjusts
        /// them by tick style.
        /// </summary>
        private void GetTickAlignmentOffsetsWithThickness(Axes.Axis3DBase axis, out float fTickAlignLengthOut, out float fTickAlignLengthMinorOut, AxisAlignment3D alignment)
        {
            // The local is named tickThickness but is read from m_dAxisThickness and narrowed from
            // double to float.
            float tickThickness = (float)axis.m_dAxisThickness;
            fTickAlignLengthOut = -tickThickness;
            fTickAlignLengthMinorOut = -tickThickness;

            // For Outside, both offsets stay at minus the thickness whatever the tick styles are,
            // including when a style is null.
            if (alignment == AxisAlignment3D.Outside)
                return; //nothing else to calculate

            float fTickAlignLength = 0.0f;
            float fTickAlignLengthMinor = 0.0f;
            if (axis.m_majorTickStyle != null)
            {
                fTickAlignLength = axis.m_majorTickStyle.m_iLineLength;
                // Near gives thickness minus length, and Center gives minus half the length with
                // the thickness dropped. Far or any other alignment keeps minus the thickness.
                // With thickness 3 and length 10: Near -7, Center -5, Far -3.
                if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                    fTickAlignLengthOut = tickThickness - fTickAlignLength;
                else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                    fTickAlignLengthOut = -fTickAlignLength / 2;
            }

            // Minor ticks follow the same rules with their own line length; a null minor style
            // leaves minus the thickness.
            if (axis.m_minorTickStyle != null)
            {
                fTickAlignLengthMinor = axis.m_minorTickStyle.m_iLineLength;
                if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
                    fTickAlignLengthMinorOut = tickThickness - fTickAlignLengthMinor;
                else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
                    fTickAlignLengthMinorOut = -fTickAlignLengthMinor / 2;
            }
        }
        #endregion
    }
    #endregion
}
