/*
 * Places an annotation on an XY chart by its X and Y axes. It keeps a location, a target and a
 * bounding box in axis values and turns them into screen coordinates for drawing, mouse editing
 * and clipping. The axes are held both as references and as indices into the owning view's axis
 * lists. SetSubNodeOwners, which also runs after deserialization, re-resolves a missing axis from
 * its stored index and detaches one that is no longer in the list. The sizing mode decides whether
 * the box size comes from a fixed screen size, from axis value bounds, or from measured text plus
 * padding, and mouse handlers convert pointer positions back into these stored values.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.GraphicElements;
using Arction.LightningChartUltimate.Standard.Global;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.Views.ViewXY;
using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.DirectWrite;

namespace Arction.LightningChartUltimate.Annotations
{
    /// <summary>
    /// Annotation for ViewXY.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Description("Annotation for ViewXY.")]
    public class AnnotationXY : AnnotationBase
    {
        #region Delegtes

        /// <summary>
        /// Delegate for event ResizedByMouse.
        /// </summary>
        [Description("Delegate for event ResizedByMouse.")]
        public delegate void ResizedByMouseHandler(AnnotationXY sender, SizeFloat oldSize, SizeFloat newSize, double axisValueMinX, double axisValueMaxX, double axisValueMinY, double axisValueMaxY, ref bool cancelRendering);

        /// <summary>
        /// Delegate for event LocationAxisValuesChangedByMouse.
        /// </summary>
        [Description("Delegate for event LocationAxisValuesChangedByMouse.")]
        public delegate void LocationAxisValuesChangedByMouseHandler(AnnotationXY sender, double xValue, double yValue, ref bool cancelRendering);

        /// <summary>
        /// Delegate for event TargetChangedByMouse.
        /// </summary>
        [Description("Delegate for event TargetChangedByMouse.")]
        public delegate void TargetChangedByMouseHandler(AnnotationXY sender, double xValue, double yValue, ref bool cancelRendering);
        #endregion

        #region Fields (Internal)
        /// <summary>
        /// Snapshot of the location axis values, taken in HandleMouseOverResizeNib when the
        /// location is in axis values. It is not serialized because it only has meaning during one
        /// mouse interaction.
        /// </summary>
        [NonSerialized]
        internal PointDouble2D m_startLocationAxisValues;
        /// <summary>
        /// Snapshot of the target axis values, taken in HandleMouseOverTargetNib.
        /// </summary>
        [NonSerialized]
        internal PointDouble2D m_startTargetAxisValues;

        /// <summary>
        /// Stored axis indices, used when no axis reference is attached, as after deserialization
        /// or when there is no owner. They are also returned by the index getters in that case. A
        /// value of -1 means no axis is assigned.
        /// </summary>
        internal int m_iAssignYAxisIndex = 0;
        internal int m_iAssignXAxisIndex = 0;

        /// <summary>
        /// Location point used when the location coordinate system is AxisValues. It also receives
        /// the converted anchor after a resize in ScreenCoordinates sizing.
        /// </summary>
        internal PointDoubleXY m_locationAxisValues;
        /// <summary>
        /// Box edges in axis values, used only when Sizing is AxisValuesBoundaries. That mode also
        /// takes priority over the location coordinate system when the location is computed.
        /// </summary>
        internal BoundsDoubleXY m_boundsAxisValues;

        /// <summary>
        /// Target point in axis values, used when the target coordinate system is AxisValues.
        /// </summary>
        internal PointDoubleXY m_pnTargetAxisValues;
        /// <summary>
        /// Defaults to Automatic, where the size is the measured text plus padding and any shadow
        /// allowance.
        /// </summary>
        internal AnnotationXYSizing m_sizing = AnnotationXYSizing.Automatic;
        internal bool m_bBehind = false;
        internal bool m_bKeepVisible = false;
        /// <summary>
        /// When false, DetectMouseOverSweepPageIndex falls back to page 0 for a pointer outside
        /// every sweep page instead of returning -1.
        /// </summary>
        internal bool m_bLimitInsideGraphMargins = true;
        internal bool m_bClipWhenXAxisSweeping = true;
        #endregion

        #region Fields
        /// <summary>
        /// Called when annotation has been resized by mouse.
        /// </summary>
        [field: NonSerialized]
        [Description("Annotation has been resized by mouse.")]
        public event ResizedByMouseHandler ResizedByMouse;

        /// <summary>
        /// Called when location screen coordinates have changed.
        /// </summary>
        [field: NonSerialized]
        [Description("Location screen coordinates have changed.")]
        public event LocationAxisValuesChangedByMouseHandler LocationAxisValuesChangedByMouse;

        /// <summary>
        /// Called when target has changed.
        /// </summary>
        [field: NonSerialized]
        [Description("Target has changed.")]
        public event TargetChangedByMouseHandler TargetChangedByMouse;
        #endregion

        #region Constructor
        /// <summary>
        /// Annotation for ViewXY.
        /// </summary>
        /// <param name="owner">The ViewXY that owns the annotation.</param>
        /// <param name="axisX">X axis where the annotation is assigned.</param>
        /// <param name="axisY">Y axis where the annotation is assigned.</param>
        public AnnotationXY(ViewXY owner, AxisX axisX, AxisY axisY) : base(owner)
        {
            // IndexOf returns -1 for an axis that is not in the owner's list, so the stored index
            // then means "no axis". With no owner, the default of 0 is kept.
            this.Axis_Y = axisY;
            if (owner != null) this.m_iAssignYAxisIndex = owner.m_listYAxes.IndexOf(axisY);

            this.Axis_X = axisX;
            if (owner != null) this.m_iAssignXAxisIndex = owner.m_listXAxes.IndexOf(axisX);
        }

        /// <summary>
        /// <para>:Access=private</para>
        /// </summary>
        public AnnotationXY()
        {

        }
        #endregion

        #region Construct
        /// <summary><para>:Access=protected</para></summary>
        protected override void Construct()
        {
            // The base part is built first; the three helpers below then create the axis value
            // children with this annotation as their owner.
            base.Construct();

            this.construct_m_locationAxisValues();
            this.construct_m_boundsAxisValues();
            this.construct_m_pnTargetAxisValues();
        }

        /// <summary><para>:Access=private</para></summary>
        private void construct_m_locationAxisValues()
        {
            // Default location is (5, 5) in axis values.
            this.m_locationAxisValues = new PointDoubleXY(this, 5, 5);
        }

        /// <summary><para>:Access=private</para></summary>
        private void construct_m_boundsAxisValues()
        {
            // Default box spans 0 to 10 on both axes.
            this.m_boundsAxisValues = new BoundsDoubleXY(this, 0, 10,0, 10);
        }

        /// <summary><para>:Access=private</para></summary>
        private void construct_m_pnTargetAxisValues()
        {
            // Default target is (6, 0) in axis values.
            this.m_pnTargetAxisValues = new PointDoubleXY(this,  6, 0);
        }
        #endregion

        #region Methods
        #region Methods (Private)
        /// <summary><para>:Access=private</para></summary>
        private bool method_SetAssignYAxisIndex(int iValue)
        {
            // Without an owner view there is no axis list to look up, so only the index is stored.
            // The axis is resolved later by SetSubNodeOwners.
            if (this.ownerViewBase != null)
            {
                AxisY axisY_Before = this.Axis_Y;

                // Index -1 detaches the axis. Any other value outside 0 to Count-1 throws, and the
                // stored index is then left unchanged.
                if (iValue == -1)
                {
                    this.Axis_Y = null;
                }
                else if (iValue >= 0 && iValue < ownerViewBase.m_viewXY.m_listYAxes.Count)
                {
                    this.Axis_Y = ownerViewBase.m_viewXY.m_listYAxes[iValue];
                }
                else
                    throw new Exception(StringTableEnums.GetValue(StringTableItem.STI_SerieIllegalPropertyValueAssignYAxisIndex));

                this.m_iAssignYAxisIndex = iValue;

                // Returns true only when the axis reference changed, so the setter of
                // AssignYAxisIndex skips the change notification when the same axis is picked
                // again.
                if (this.Axis_Y != axisY_Before) return true;
                else return false;
            }


            this.m_iAssignYAxisIndex = iValue;
            return false;
        }

        /// <summary><para>:Access=internal</para></summary>
        internal bool method_SetAssignXAxisIndex(int iValue)
        {
            // Same rules as the Y version: -1 detaches the axis, an out-of-range value throws, and
            // true is returned only when the axis reference changed.
            if (this.ownerViewBase != null)
            {
                AxisX axisX_Before = this.Axis_X;

                if (iValue == -1)
                {
                    this.Axis_X = null;
                }
                else if (iValue >= 0 && iValue < ownerViewBase.m_viewXY.m_listXAxes.Count)
                {
                    this.Axis_X = ownerViewBase.m_viewXY.m_listXAxes[iValue];
                }
                else
                    throw new Exception(StringTableEnums.GetValue(StringTableItem.STI_SerieIllegalPropertyValueAssignXAxisIndex));

                this.m_iAssignXAxisIndex = iValue;

                if (this.Axis_X != axisX_Before) return true;
            }



            // Runs both with no owner and after an unchanged assignment with an owner; in both
            // cases false is returned.
            this.m_iAssignXAxisIndex = iValue;
            return false;
        }

        /// <summary><para>:Access=private</para></summary>
        private void method_SetLocationAxisValues(PointDoubleXY value)
        {
            // A null value is replaced by the default point (5, 5). A non-null value is
            // re-parented to this annotation so its changes reach this node.
            this.m_locationAxisValues = value;
            if (this.m_locationAxisValues != null) this.m_locationAxisValues.SetSubNodeOwners(this);
            else this.construct_m_locationAxisValues();
        }

        /// <summary><para>:Access=private</para></summary>

        private void method_SetAxisValuesBoundaries(BoundsDoubleXY value)
        {
            // A null value is replaced by the default 0 to 10 box. A non-null value is re-parented
            // to this annotation.
            this.m_boundsAxisValues = value;
            if (this.m_boundsAxisValues != null) this.m_boundsAxisValues.SetSubNodeOwners(this);
            else this.construct_m_boundsAxisValues();
        }

        /// <summary><para>:Access=private</para></summary>
        private void method_SetTargetAxisValues(PointDoubleXY value)
        {
            // A null value is replaced by the default target (6, 0). A non-null value is
            // re-parented to this annotation.
            this.m_pnTargetAxisValues = value;
            if (this.m_pnTargetAxisValues != null) this.m_pnTargetAxisValues.SetSubNodeOwners(this);
            else this.construct_m_pnTargetAxisValues();
        }
        #endregion

        #region Methods (Internal)
        /// <summary><para>:Access=internal</para></summary>
        internal override void method_OnAutomaticSize(PointFloat screenCoordSizingDown, PointFloat[] axisValuesBoundariesSizingDown, SizeFloat originalSize, PointFloat mouseOverNibCenterOnDown, 
            PointFloat vRenderLocationCoordDown, float sizingNibOffset1, float sizingNibOffset2, float sizingNibOffset3, float sizingNibOffset4)
        {
            // MIN_SIZE replaces only a negative result. A width or height between 0 and 10 is kept
            // as it is.
            const float MIN_SIZE = 10;
            double oldMinX = 0, oldMaxX = 0, oldMinY = 0, oldMaxY = 0;

            // The four nib offsets are mouse drags measured from the press. Offsets 4 and 2 widen
            // the box on the left and right, and 1 and 3 on the top and bottom. For example, width
            // 100 with offset4 = 10 and offset2 = 20 gives 130.
            float fNewWidth = originalSize.Width + sizingNibOffset4 + sizingNibOffset2;
            float fNewHeight = originalSize.Height + sizingNibOffset1 + sizingNibOffset3;
            if (fNewWidth < 0) fNewWidth = MIN_SIZE;
            if (fNewHeight < 0) fNewHeight = MIN_SIZE;

            // In ScreenCoordinates sizing the new size is stored directly, and the anchor point is
            // moved so the edges opposite the dragged nibs stay in place.
            if (this.m_sizing == AnnotationXYSizing.ScreenCoordinates)
            {
                this.m_sizeScreenCoords.m_fWidth = fNewWidth;
                this.m_sizeScreenCoords.m_fHeight = fNewHeight;

                // The anchor shift is a weighted mix of both edge offsets. For example, with
                // anchor X 0.5, offset2 = 20 and offset4 = 0, X = 0.5*20 - 0.5*0 = 10. This is
                // half of the width gained, so the left edge stays fixed.
                Vector2 adjustedAnchor = new Vector2
                {
                    X = this.m_pnAnchor.m_fX * sizingNibOffset2 - (1f - this.m_pnAnchor.m_fX) * sizingNibOffset4,
                    Y = this.m_pnAnchor.m_fY * sizingNibOffset3 - (1f - this.m_pnAnchor.m_fY) * sizingNibOffset1
                };

                // The shift is computed in the box's own frame, so it is rotated by minus the
                // annotation angle, converted from degrees to radians, before being applied on
                // screen.
                Matrix m3 = Matrix.RotationZ((float)(-(Math.PI * this.m_dAngle) / 180.0));

                adjustedAnchor = Vector2.TransformCoordinate(adjustedAnchor, m3);

                if (this.m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
                {
                    // Each location coordinate system receives the shifted anchor in its own
                    // terms: screen position, axis values, or an offset from the target.
                    this.m_pnLocationScreenCoords.m_fX = vRenderLocationCoordDown.X + adjustedAnchor.X;
                    this.m_pnLocationScreenCoords.m_fY = vRenderLocationCoordDown.Y + adjustedAnchor.Y;
                }
                else if (this.m_locationCoordSystem == CoordinateSystem.AxisValues)
                {
                    float anchorX = screenCoordSizingDown.X + adjustedAnchor.X;
                    float anchorY = screenCoordSizingDown.Y + adjustedAnchor.Y;

                    // X is rounded to a whole pixel before conversion; Y is converted as a float.
                    base.Axis_X.CoordToValue(MathRoutines.RoundToInt(anchorX), out this.m_locationAxisValues.m_dX, false);
                    base.Axis_Y.CoordToValue(anchorY, out this.m_locationAxisValues.m_dY);
                }
                else if (this.m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
                {
                    this.m_pnLocationRelativeOffset.m_fX = vRelativeToTargetLocationCoordOnMouseDown.X + adjustedAnchor.X;
                    this.m_pnLocationRelativeOffset.m_fY = vRelativeToTargetLocationCoordOnMouseDown.Y + adjustedAnchor.Y;
                }
            }
            else if (this.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
            {
                // In AxisValuesBoundaries sizing, the corner screen coordinates captured at the
                // press are pushed out by the drag offsets. Corners 0 and 1 supply the X edges,
                // and corners 0 and 3 supply the Y edges.
                float newMinX = axisValuesBoundariesSizingDown[0].X - sizingNibOffset4;
                float newMaxX = axisValuesBoundariesSizingDown[1].X + sizingNibOffset2;
                float newMinY = axisValuesBoundariesSizingDown[0].Y - sizingNibOffset1;
                float newMaxY = axisValuesBoundariesSizingDown[3].Y + sizingNibOffset3;


                // On a reversed Y axis the top and bottom screen edges swap roles, so the minimum
                // and maximum are taken from the other corners.
                if (base.Axis_Y.m_bReversed)
                {
                    newMinY = axisValuesBoundariesSizingDown[3].Y + sizingNibOffset3;
                    newMaxY = axisValuesBoundariesSizingDown[0].Y - sizingNibOffset1;

                }

                // The bounds are written only when both edges convert successfully, so a failed
                // conversion leaves the old X bounds in place. Here the pixel values are truncated
                // with a cast, not rounded.
                if (this.Axis_X.CoordToValue((int)newMinX, out oldMinX, false) && this.Axis_X.CoordToValue((int)newMaxX, out oldMaxX, false))
                {
                    this.m_boundsAxisValues.m_dXMin = oldMinX;
                    this.m_boundsAxisValues.m_dXMax = oldMaxX;
                }
                // The pairing is crossed: the coordinate held in newMinY becomes the Y maximum and
                // newMaxY becomes the Y minimum. Both must convert before either bound is written.
                if (this.Axis_Y.CoordToValue(newMinY, out oldMaxY) && this.Axis_Y.CoordToValue(newMaxY, out oldMinY))
                {
                    this.m_boundsAxisValues.m_dYMin = oldMinY;
                    this.m_boundsAxisValues.m_dYMax = oldMaxY;
                }

            }

            // In ScreenCoordinates sizing the four axis values passed to the event stay 0. In
            // AxisValuesBoundaries they carry the newly converted bounds.
            uint nFlags = 0;
            bool cancelRendering = false;
            if (this.ResizedByMouse != null) this.ResizedByMouse(this, originalSize, new SizeFloat(fNewWidth, fNewHeight), oldMinX, oldMaxX, oldMinY, oldMaxY, ref cancelRendering);
            // A handler that sets cancelRendering adds bit 0x8000 to the flags passed to
            // ChildPropertyChanged.
            if (cancelRendering) nFlags |= 0x8000;
            this.ChildPropertyChanged(this, this, nFlags);
        }

        /// <summary><para>:Access=internal</para></summary>
        internal override PointFloat method_GetTargetCoordinate(double fOffset, double dScreenWidth)
        {
            // fOffset and dScreenWidth are passed through to the X axis so it can place values on
            // the current sweep page.
            PointFloat pnTargetRenderCoord;
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                // With either axis missing, an axis value target falls back to screen point (0,
                // 0).
                if (this.Axis_X == null || this.Axis_Y == null)
                {
                    pnTargetRenderCoord.X = 0;
                    pnTargetRenderCoord.Y = 0;
                    return pnTargetRenderCoord;
                }

                pnTargetRenderCoord.X = this.Axis_X.method_GetCoord(m_pnTargetAxisValues.m_dX,
                    fOffset, dScreenWidth);
                // Y uses plain ValueToCoord; only X goes through the page-aware method_GetCoord.
                pnTargetRenderCoord.Y = this.Axis_Y.ValueToCoord(this.m_pnTargetAxisValues.m_dY);
            }
            else
            {
                pnTargetRenderCoord.X = this.m_targetScreenCoord.m_fX;
                pnTargetRenderCoord.Y = this.m_targetScreenCoord.m_fY;
            }
            return pnTargetRenderCoord;
        }

        /// <summary><para>:Access=internal</para></summary>
        internal override PointFloat method_GetLocationCoordinate(double fOffset, double dScreenWidth)
        {
            PointFloat PNTemp;
            PNTemp.X = 0;
            PNTemp.Y = 0;

            PointFloat targetCoords = PNTemp;
            PointFloat pnRenderLocationCoord = PNTemp;

            // AxisValuesBoundaries sizing is checked before the location coordinate system. In
            // that mode the location is always the anchor point inside the box, or (0, 0) when an
            // axis is missing.
            if (this.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
            {
                if (this.Axis_X != null && this.Axis_Y != null)
                {
                    float fCoordMinX = this.Axis_X.method_GetCoord(this.m_boundsAxisValues.m_dXMin,
                        fOffset, dScreenWidth);
                    float fCoordMaxX = this.Axis_X.method_GetCoord(this.m_boundsAxisValues.m_dXMax,
                        fOffset, dScreenWidth);
                    float fCoordMaxY = this.Axis_Y.ValueToCoord(this.m_boundsAxisValues.m_dYMax);
                    float fCoordMinY = this.Axis_Y.ValueToCoord(this.m_boundsAxisValues.m_dYMin);

                    // On a reversed Y axis the two Y coordinates are taken from the opposite
                    // bounds, so fCoordMinY and fCoordMaxY keep their roles on screen.
                    if (this.Axis_Y.m_bReversed)
                    {
                        fCoordMaxY = this.Axis_Y.ValueToCoord(this.m_boundsAxisValues.m_dYMin);
                        fCoordMinY = this.Axis_Y.ValueToCoord(this.m_boundsAxisValues.m_dYMax);
                    }

                    // The anchor interpolates across the box, with Y inverted. For example, X
                    // edges 100 and 300 with anchor X 0.25 give 150. Y edges fCoordMinY 400 and
                    // fCoordMaxY 200 with anchor Y 0 give 400 + (200 - 400) * 1 = 200.
                    PNTemp.X = fCoordMinX + (fCoordMaxX - fCoordMinX) * this.m_pnAnchor.m_fX;
                    PNTemp.Y = fCoordMinY + (fCoordMaxY - fCoordMinY) * (1f - this.m_pnAnchor.m_fY);

                    pnRenderLocationCoord = PNTemp;
                }
            }
            else if (this.m_locationCoordSystem == CoordinateSystem.AxisValues)
            {
                if (this.Axis_X == null || this.Axis_Y == null)
                {
                    PNTemp.X = 0;
                    PNTemp.Y = 0;

                    pnRenderLocationCoord = PNTemp;

                }
                else
                {
                    PNTemp.X = this.Axis_X.method_GetCoord(this.m_locationAxisValues.m_dX, fOffset, dScreenWidth);
                    PNTemp.Y = this.Axis_Y.ValueToCoord(this.m_locationAxisValues.m_dY);

                    pnRenderLocationCoord = PNTemp;
                }
            }
            else if (this.m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
            {
                PNTemp.X = this.m_pnLocationScreenCoords.m_fX;
                PNTemp.Y = this.m_pnLocationScreenCoords.m_fY;

                pnRenderLocationCoord = PNTemp;
            }
            else if (this.m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
            {
                // For a target-relative location, the target's screen point is kept in
                // targetCoords so the offset can be rebuilt after KeepVisible moves the box.
                PNTemp = this.method_GetTargetCoordinate(fOffset, dScreenWidth);

                targetCoords = PNTemp;
                PNTemp.X = PNTemp.X + this.m_pnLocationRelativeOffset.m_fX;
                PNTemp.Y = PNTemp.Y + this.m_pnLocationRelativeOffset.m_fY;

                pnRenderLocationCoord = PNTemp;
            }

            // KeepVisible pushes the location back inside the graph margins by measuring the
            // rotated box around the location.
            if (this.m_bKeepVisible && this.ownerViewBase != null && this.ownerViewBase.m_viewXY != null)
            {


                SizeFloat size = this.method_GetAutoSize(fOffset, dScreenWidth);

                // The box is first built centred on the origin and then shifted by the anchor. For
                // example, a width of 100 with anchor X 1.0 gives dAnchorOffsetX = 50, so X runs
                // from -100 to 0 and the location sits on the right edge.
                float fX1 = -size.Width / 2;
                float fY1 = -size.Height / 2;
                float fX2 = fX1 + size.Width;
                float fY2 = fY1 + size.Height;
                float autoWidth = size.Width;
                float autoHeight = size.Height;

                float dAnchorOffsetX = (this.m_pnAnchor.m_fX - 0.5f) * autoWidth;
                float dAnchorOffsetY = (this.m_pnAnchor.m_fY - 0.5f) * autoHeight;

                fX1 -= dAnchorOffsetX;
                fX2 -= dAnchorOffsetX;

                fY1 -= dAnchorOffsetY;
                fY2 -= dAnchorOffsetY;



                double dAngle = MathRoutines.DegreesAsRadians(this.m_dAngle);

                // The four corners are rotated by the annotation angle, then moved to the
                // location, and their min and max give the screen-aligned bounding box.
                PointFloat[] corners = new PointFloat[] {
                    ChartTools.Rotate(new PointFloat(fX1,fY1),dAngle),
                    ChartTools.Rotate(new PointFloat(fX2,fY1),dAngle),
                    ChartTools.Rotate(new PointFloat(fX2,fY2),dAngle),
                    ChartTools.Rotate(new PointFloat(fX1,fY2),dAngle),
                };


                corners[0].X += pnRenderLocationCoord.X;
                corners[0].Y += pnRenderLocationCoord.Y;
                corners[1].X += pnRenderLocationCoord.X;
                corners[1].Y += pnRenderLocationCoord.Y;
                corners[2].X += pnRenderLocationCoord.X;
                corners[2].Y += pnRenderLocationCoord.Y;
                corners[3].X += pnRenderLocationCoord.X;
                corners[3].Y += pnRenderLocationCoord.Y;

                float minX = corners[0].X;
                float minY = corners[0].Y;
                float maxX = corners[0].X;
                float maxY = corners[0].Y;
                autoWidth = (maxX - minX);
                autoHeight = (maxY - minY);

                for (int i = 1; i < 4; i++)
                {
                    minX = Math.Min(minX, corners[i].X);
                    maxX = Math.Max(maxX, corners[i].X);
                    minY = Math.Min(minY, corners[i].Y);
                    maxY = Math.Max(maxY, corners[i].Y);
                }

                // For rounded and elliptical styles the rotated bounding box is shrunk by the
                // radius times (|sin| + |cos| - 1) on each side. For example, at 0° the shrink is
                // 0, and at 45° it is about 0.414 times the radius.
                if (this.m_style == AnnotationStyle.RoundedCallout 
                    || this.m_style == AnnotationStyle.RoundedRectangle
                    || this.m_style == AnnotationStyle.RoundedRectangleArrow
                    || this.m_style == AnnotationStyle.Ellipse
                    || this.m_style == AnnotationStyle.EllipseArrow)
                {
                    float roundedCornerExtraX = (float)(m_iCornerRoundRadius * (Math.Abs(Math.Sin(dAngle)) + Math.Abs(Math.Cos(dAngle)) - 1));
                    float roundedCornerExtraY = (float)(m_iCornerRoundRadius * (Math.Abs(Math.Cos(dAngle)) + Math.Abs(Math.Sin(dAngle)) - 1));

                    minX += roundedCornerExtraX;
                    maxX -= roundedCornerExtraX;

                    minY += roundedCornerExtraY;
                    maxY -= roundedCornerExtraY;
                }
                autoWidth = (maxX - minX);
                autoHeight = (maxY - minY);
                maxX = minX + autoWidth;
                maxY = minY + autoHeight;

                // Left
                if (minX < this.ownerViewBase.m_viewXY.m_iMarginLeft)
                {
                    // Each clamp places the box 1 pixel inside the margin, with the anchor offset
                    // added back. For example, margin 40, width 100 and anchor offset 50 give 40 +
                    // 50 + 1 + 50 = 141. The box then spans 41 to 141.
                    pnRenderLocationCoord.X = this.ownerViewBase.m_viewXY.m_iMarginLeft + autoWidth / 2 + 1 + dAnchorOffsetX;
                }

                // Right
                if (this.ownerViewBase.m_renderWidth - this.ownerViewBase.m_viewXY.m_iMarginRight < maxX)
                {
                    // The right and bottom checks run after the left and top ones. A box wider or
                    // taller than the plot area therefore ends up against the right or bottom
                    // margin.
                    pnRenderLocationCoord.X = this.ownerViewBase.m_renderWidth - this.ownerViewBase.m_viewXY.m_iMarginRight - autoWidth / 2 - 1 + dAnchorOffsetX;
                }

                // Top
                if (minY < this.ownerViewBase.m_viewXY.m_iMarginTop)
                {
                    pnRenderLocationCoord.Y = this.ownerViewBase.m_viewXY.m_iMarginTop + autoHeight / 2 + 1 + dAnchorOffsetY;
                }

                // Bottom
                if (this.ownerViewBase.m_renderHeight - this.ownerViewBase.m_viewXY.m_iMarginBottom < maxY)
                {
                    pnRenderLocationCoord.Y = this.ownerViewBase.m_renderHeight - this.ownerViewBase.m_viewXY.m_iMarginBottom - autoHeight / 2 - 1 + dAnchorOffsetY;
                }
                // For a target-relative location, the clamped position is written back as a new
                // offset, so the move persists in the stored offset and not only in this render.
                if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
                {
                    m_pnLocationRelativeOffset.m_fX = pnRenderLocationCoord.X - targetCoords.X;
                    m_pnLocationRelativeOffset.m_fY = pnRenderLocationCoord.Y - targetCoords.Y;
                }

            }

            return pnRenderLocationCoord;
        }

        /// <summary><para>:Access=internal</para></summary>
        internal override SizeFloat method_GetAutoSize(double fOffset, double dScreenWidth)
        {
            SizeFloat PNTemp;

            PNTemp.Width = 0f;
            PNTemp.Height = 0f;

            if (this.m_sizing == AnnotationXYSizing.ScreenCoordinates)
            {
                PNTemp.Width = this.m_sizeScreenCoords.m_fWidth;
                PNTemp.Height = this.m_sizeScreenCoords.m_fHeight;
            }
            else if (this.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
            {
                // Width and height come from the screen distance between the bounds and are taken
                // as absolute values, so reversed axes still give positive sizes.
                PNTemp.Width = this.Axis_X.method_GetCoord(this.m_boundsAxisValues.m_dXMax,
                    fOffset, dScreenWidth) - this.Axis_X.method_GetCoord(this.m_boundsAxisValues.m_dXMin,
                    fOffset, dScreenWidth);
                if (PNTemp.Width < 0) PNTemp.Width = -PNTemp.Width;
                PNTemp.Height = this.Axis_Y.ValueToCoord(this.m_boundsAxisValues.m_dYMax) - this.Axis_Y.ValueToCoord(this.m_boundsAxisValues.m_dYMin);
                if (PNTemp.Height < 0) PNTemp.Height = -PNTemp.Height;
            }
            else if (this.m_sizing == AnnotationXYSizing.Automatic)
            {
                // Text is measured lazily, only when it is visible, not yet measured, and the
                // owner has a render device. Otherwise the last measurement, possibly empty, is
                // used.
                if (m_textStyle.m_bVisible && m_rectTextMeasured.IsEmpty && this.ownerViewBase.m_rd != null)
                {
                    SlimDXMeasureText(false);
                }

                // Size is the measured text plus padding on both sides. For example, text 80x20
                // with padding 5 gives 90x30.
                PNTemp.Width = m_rectTextMeasured.Width + 2 * this.m_iAutoSizePadding;
                PNTemp.Height = m_rectTextMeasured.Height + 2 * this.m_iAutoSizePadding;

                // A drop shadow widens the box by its offset; a high-contrast shadow adds 2 pixels
                // each way.
                if (this.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                {
                    PNTemp.Width += (float)m_textStyle.m_shadow.m_offset.m_iX;
                    PNTemp.Height += (float)m_textStyle.m_shadow.m_offset.m_iY;
                }
                else if (this.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                {
                    PNTemp.Width += 2;
                    PNTemp.Height += 2;
                }
            }

            return PNTemp;
        }

        /// <summary><para>:Access=internal</para></summary>
        internal override SizeFloat method_GetAutoSizeForClipping()
        {
            SizeFloat PNTemp;

            PNTemp.Width = 0f;
            PNTemp.Height = 0f;

            if (this.m_sizing == AnnotationXYSizing.ScreenCoordinates)
            {
                PNTemp.Width = this.m_sizeScreenCoords.m_fWidth;
                PNTemp.Height = this.m_sizeScreenCoords.m_fHeight;
            }
            else if (this.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
            {
                // Unlike method_GetAutoSize, the X extent here uses ValueToCoord without sweep
                // page parameters.
                PNTemp.Width = this.Axis_X.ValueToCoord(this.m_boundsAxisValues.m_dXMax) - this.Axis_X.ValueToCoord(this.m_boundsAxisValues.m_dXMin);
                if (PNTemp.Width < 0) PNTemp.Width = -PNTemp.Width;
                PNTemp.Height = this.Axis_Y.ValueToCoord(this.m_boundsAxisValues.m_dYMax) - this.Axis_Y.ValueToCoord(this.m_boundsAxisValues.m_dYMin);
                if (PNTemp.Height < 0) PNTemp.Height = -PNTemp.Height;
            }
            else if (this.m_sizing == AnnotationXYSizing.Automatic)
            {
                // Here the text is measured even when text is not visible, and true is passed to
                // SlimDXMeasureText.
                if (this.m_rectTextMeasured.IsEmpty && this.ownerViewBase.m_rd != null)
                {
                    SlimDXMeasureText(true);
                }

                PNTemp.Width = m_rectTextMeasured.Width + 2 * this.m_iAutoSizePadding;
                PNTemp.Height = m_rectTextMeasured.Height + 2 * this.m_iAutoSizePadding;

                if (this.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                {
                    PNTemp.Width += (float)m_textStyle.m_shadow.m_offset.m_iX;
                    PNTemp.Height += (float)m_textStyle.m_shadow.m_offset.m_iY;
                }
                else if (this.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                {
                    PNTemp.Width += 2;
                    PNTemp.Height += 2;
                }
            }

            return PNTemp;
        }

        /// <summary><para>:Access=protected</para></summary>
        protected override void HandleMouseOverResizeNib()
        {
            base.HandleMouseOverResizeNib();

            // Resizing needs an explicit size, so an Automatic annotation is switched to
            // ScreenCoordinates sizing and its current auto size is frozen as the starting size.
            if (this.m_sizing == AnnotationXYSizing.Automatic)
            {
                // The X axis minimum and maximum are passed as the offset and screen width
                // arguments.
                SizeFloat sizeAuto = this.method_GetAutoSize(this.Axis_X.Minimum, this.Axis_X.Maximum);
                this.m_sizeScreenCoords.m_fWidth = sizeAuto.Width;
                this.m_sizeScreenCoords.m_fHeight = sizeAuto.Height;

                this.m_sizing = AnnotationXYSizing.ScreenCoordinates;
            }

            if (this.m_locationCoordSystem == CoordinateSystem.AxisValues)
            {
                this.m_startLocationAxisValues.X = this.m_locationAxisValues.m_dX;
                this.m_startLocationAxisValues.Y = this.m_locationAxisValues.m_dY;
            }
        }

        protected override void HandleMouseOverTargetNib()
        {
            base.HandleMouseOverTargetNib();

            // Records the target in axis values when the pointer enters the target nib.
            this.m_startTargetAxisValues.X = this.m_pnTargetAxisValues.m_dX;
            this.m_startTargetAxisValues.Y = this.m_pnTargetAxisValues.m_dY;
        }

        /// <summary><para>:Access=protected</para></summary>
        protected override void MoveValueLocationByMouse(float fMouseX, float fMouseY, PointFloat pnRenderLocationCoordOnMouseDown)
        {
            // The new location is the location at mouse down plus the pointer movement less the
            // press point's offset from the render centre. X is truncated to an int before
            // conversion, and each axis is updated only when present.
            if (this.Axis_X != null) this.Axis_X.CoordToValue((int)(pnRenderLocationCoordOnMouseDown.X + (fMouseX - vMouseDownFromRenderCenter.X)), out this.m_locationAxisValues.m_dX, false);
            if (this.Axis_Y != null) this.Axis_Y.CoordToValue(pnRenderLocationCoordOnMouseDown.Y + (fMouseY - vMouseDownFromRenderCenter.Y), out this.m_locationAxisValues.m_dY);
        }

        /// <summary><para>:Access=protected</para></summary>
        protected override void MoveTargetLocationByMouse(float fMouseX, float fMouseY, PointFloat vMouseDownFromTargetRenderCenter)
        {
            // An axis value target is converted from the pointer, less the offset from the target
            // centre at the press. A screen target takes the raw pointer position.
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                if (this.Axis_X != null) this.Axis_X.CoordToValue((int)(fMouseX - vMouseDownFromTargetRenderCenter.X), out this.m_pnTargetAxisValues.m_dX, false);

                if (this.Axis_Y != null)
                    this.Axis_Y.CoordToValue(fMouseY - vMouseDownFromTargetRenderCenter.Y, out this.m_pnTargetAxisValues.m_dY);
            }
            else
            {
                this.m_targetScreenCoord.m_fX = fMouseX;
                this.m_targetScreenCoord.m_fY = fMouseY;
            }
        }

        /// <summary><para>:Access=protected</para></summary>
        protected override void AdjustLocationAxisValueByMouseMove(int iMouseOverSweepPageIndex)
        {
            double dOffset;
            double dRange;

            PointFloat pDelta = new PointFloat { X = 0, Y = 0 };

            // Page 0 uses the main location offset and page 1 the helper offset. Any other page
            // index leaves a zero delta, so the location is recomputed from the press point alone.
            if (iMouseOverSweepPageIndex == 0)
            {
                pDelta = m_pnMainLocationOffsetByMouse;
            }
            else if (iMouseOverSweepPageIndex == 1)
            {
                pDelta = m_pnHelperLocationOffsetByMouse;
            }

            // Each coordinate is written only when CoordToValue succeeds, so a failed conversion
            // keeps the old value.
            if (this.Axis_X.CoordToValue(this.mouse_down.X + (int)pDelta.X, out dOffset, false)) this.m_locationAxisValues.m_dX = dOffset;


            if (this.Axis_Y.CoordToValue((double)this.mouse_down.Y + (double)pDelta.Y, out dRange)) this.m_locationAxisValues.m_dY = dRange;
        }

        /// <summary><para>:Access=protected</para></summary>
        protected override int DetectMouseOverSweepPageIndex(int mouseX)
        {
            int iPageIndex = -1;

            if (this.Axis_X != null)
            {
                // method_GetIndexByCoord returns -1 when the X coordinate lies on no sweep page.
                // That result is replaced by 0 only when ClipInsideGraph is off.
                iPageIndex = this.Axis_X.method_GetIndexByCoord(mouseX);

                if (iPageIndex == -1 && m_bLimitInsideGraphMargins == false) iPageIndex = 0;
            }
            else iPageIndex = 0;

            return iPageIndex;
        }

        /// <summary><para>:Access=internal</para></summary>
        internal override void method_InvalidateAutoSizeDirty()
        {
            base.method_InvalidateAutoSizeDirty();


        }
        #endregion

        #region Methods [CharterConstruct]

        /// <summary><para>:Access=internal</para></summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Child owners are refreshed first, and the result is true if the base or any child
            // reported a change.
            bool bRet = base.SetSubNodeOwners(ownerNode);

            if (this.m_locationAxisValues != null) bRet |= this.m_locationAxisValues.SetSubNodeOwners(this);
            if (this.m_boundsAxisValues != null) bRet |= this.m_boundsAxisValues.SetSubNodeOwners(this);
            if (this.m_pnTargetAxisValues != null) bRet |= this.m_pnTargetAxisValues.SetSubNodeOwners(this);

            // A missing axis is resolved again from the stored index, as after deserialization or
            // construction without an owner. This goes through the property setter, so an
            // out-of-range stored index throws when an owner is attached.
            if (this.Axis_Y == null)
            {
                this.AssignYAxisIndex = this.m_iAssignYAxisIndex;
            }
            else if (this.ownerViewBase != null && this.ownerViewBase.m_viewXY != null && this.ownerViewBase.m_viewXY.m_listYAxes != null && this.ownerViewBase.m_viewXY.m_listYAxes.IndexOf(this.Axis_Y) < 0)
            {
                this.AssignYAxisIndex = -1; // Detach disposed axis.

            }

            if (this.Axis_X == null)
            {
                this.AssignXAxisIndex = this.m_iAssignXAxisIndex;
            }
            else if (this.ownerViewBase != null && this.ownerViewBase.m_viewXY != null && this.ownerViewBase.m_viewXY.m_listXAxes != null && this.ownerViewBase.m_viewXY.m_listXAxes.IndexOf(this.Axis_X) < 0)
            {
                this.AssignXAxisIndex = -1; // Detach disposed axis.
            }

            return bRet;


        }

        /// <summary><para>:Access=internal</para></summary>
        internal override void method_FireLocationChangedByMouseEvent(ref bool cancelRendering)
        {
            // Passes the location axis values even when the location is kept in another coordinate
            // system. A handler may set cancelRendering, which is returned to the caller.
            if (this.LocationAxisValuesChangedByMouse != null) this.LocationAxisValuesChangedByMouse(this, this.m_locationAxisValues.m_dX, this.m_locationAxisValues.m_dY, ref cancelRendering);
        }

        internal override void method_FireTargetChangedByMouseEvent(ref bool cancelRendering)
        {
            // Passes the target axis values even when the target uses screen coordinates.
            if (this.TargetChangedByMouse != null) this.TargetChangedByMouse(this, this.m_pnTargetAxisValues.m_dX, this.m_pnTargetAxisValues.m_dY, ref cancelRendering);
        }

        #endregion

        #region Methods (Event-handling)

        #region Methods (Event-handling) [CharterConstruct]
        /// <summary>
        /// <para>:Access=protected</para>
        /// </summary>
        [OnDeserialized()]
        // This is required by [OnDeserialized] serialization convention.
        protected void OnDeserialized(StreamingContext context)
        {
            // The base is restored first; SetSubNodeOwners then re-links the children and
            // re-resolves the axes from the deserialized indices.
            base.OnDeserialized(context);
            this.SetSubNodeOwners(this);
        }
        #endregion
        #endregion

        #region ToString
        public override string ToString()
        {
            // Returns an empty string for every annotation.
            return "";
        }
        #endregion
        #endregion

        #region Properties

        /// <summary>
        /// Index of Y axis assigned to this series.
        /// </summary>
        [Description("Index of Y axis assigned to this series.")]
        [DefaultValue(0)]//m_iAssignYAxisIndex
        public int AssignYAxisIndex
        {
            get
            {
                // When attached, the index is looked up live in the owner's list, so it follows
                // axis reordering. Otherwise the stored index is returned.
                if (this.ownerViewBase != null && this.Axis_Y != null)
                {
                    return this.ownerViewBase.m_viewXY.m_listYAxes.IndexOf(this.Axis_Y);
                }
                return this.m_iAssignYAxisIndex;
            }
            set
            {
                // The change is reported only when the axis reference actually changed.
                if (this.method_SetAssignYAxisIndex(value))
                {
                    uint nFlags = 0;

                    this.ChildPropertyChanged(this, this, nFlags);
                }

            }
        }

        /// <summary>
        /// Index of X axis assigned to this series.
        /// </summary>
        [Description("Index of X axis assigned to this series.")]
        [DefaultValue(0)]//m_iAssignXAxisIndex
        public int AssignXAxisIndex
        {
            get
            {
                if (this.ownerViewBase != null && this.Axis_X != null)
                {
                    return this.ownerViewBase.m_viewXY.m_listXAxes.IndexOf(this.Axis_X);
                }
                return this.m_iAssignXAxisIndex;
            }
            set
            {
                if (this.method_SetAssignXAxisIndex(value))
                {
                    uint nFlags = 0;

                    this.ChildPropertyChanged(this, this, nFlags);
                }
            }
        }




        /// <summary>
        /// Location as axis value coordinates.
        /// </summary>
        [Description("Location as axis values.")]
        public PointDoubleXY LocationAxisValues
        {
            get { return this.m_locationAxisValues; }
            set
            {
                // Null resets the location to the default point. Unlike the index setters, this
                // notifies even when the value is unchanged.
                this.method_SetLocationAxisValues(value);




                uint nFlags = 0;

                this.ChildPropertyChanged(this, this, nFlags);


            }
        }

        /// <summary>
        /// Main box boundaries in axis value coordinates
        /// </summary>
        [Description("Main box boundaries in axis values")]
        public BoundsDoubleXY AxisValuesBoundaries
        {
            get { return this.m_boundsAxisValues; }
            set
            {
                this.method_SetAxisValuesBoundaries(value);
                uint nFlags = 0;

                this.ChildPropertyChanged(this, this, nFlags);
            }
        }

        /// <summary>
        /// Target as axis values.
        /// </summary>
        [Description("Target as axis values.")]
        public PointDoubleXY TargetAxisValues
        {
            get { return this.m_pnTargetAxisValues; }
            set
            {
                this.method_SetTargetAxisValues(value);

                uint nFlags = 0;

                this.ChildPropertyChanged(this, this, nFlags);
            }
        }

        /// <summary>
        /// Annotation sizing type
        /// </summary>
        [Description("Annotation sizing type")]
        [DefaultValue(AnnotationXYSizing.Automatic)] //m_sizing
        public AnnotationXYSizing Sizing
        {
            get { return this.m_sizing; }
            set
            {
                this.m_sizing = value;

                // Axis value bounds stay aligned to the axes, so this mode forces the angle to 0,
                // turns off mouse rotation and posts a warning through the owner.
                if (m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
                {
                    this.m_dAngle = 0;
                    this.m_bAllowRotateByMouse = false;
                    if(ownerViewBase != null) ownerViewBase.OnError(ErrorType.Warning, this, StringTableEnums.GetValue(StringTableItem.STI_AnnotationSizing), "", false);
                }

                uint nFlags = 0;

                this.ChildPropertyChanged(this, this, nFlags);
            }
        }


        /// <summary>
        /// If set, limits the annotation in graph area
        /// </summary>
        [Description("If set, limits the annotation in graph area")]
        [DefaultValue(true)]
        public bool ClipInsideGraph
        {
            get { return this.m_bLimitInsideGraphMargins; }
            set
            {
                // Also changes how DetectMouseOverSweepPageIndex treats a pointer outside every
                // sweep page.
                this.m_bLimitInsideGraphMargins = value;

                uint nFlags = 0;

                this.ChildPropertyChanged(this, this, nFlags);
            }
        }

        /// <summary>
        /// The annotation doesn’t show up in the sweeping gap area when enabled. Applies only when X axis ScrollMode is Sweeping.
        /// </summary>
        [DefaultValue(true)]
        [Description("The annotation doesn’t show up in the sweeping gap area when enabled. Applies only when X axis ScrollMode is Sweeping.")]
        public bool ClipWhenSweeping
        {
            get { return this.m_bClipWhenXAxisSweeping; }
            set
            {
                m_bClipWhenXAxisSweeping = value;

                uint nFlags = 0;

                this.ChildPropertyChanged(this, this, nFlags);
            }
        }

        /// <summary>
        /// Place where annotation is drawn (front or behind series).
        /// </summary>
        [DefaultValue(false)]
        [Description("Annotation is drawn behind series or marker if enabled.")]
        public bool Behind
        {
            get { return this.m_bBehind; }
            set
            {
                this.m_bBehind = value;

                uint nFlags = 0;

                this.ChildPropertyChanged(this, this, nFlags);
            }
        }

        /// <summary>
        /// Keep annotation always visible.
        /// </summary>
        [Description("Keep annotation always visible.")]
        [DefaultValue(false)]
        public bool KeepVisible
        {
            get { return this.m_bKeepVisible; }
            set
            {
                // Read by method_GetLocationCoordinate, which moves the location so the rotated
                // box stays inside the graph margins.
                this.m_bKeepVisible = value;

                uint nFlags = 0;

                this.ChildPropertyChanged(this, this, nFlags);
            }
        }
        #endregion
    }
}
