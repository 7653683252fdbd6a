using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Views;

namespace Arction.WinForms.Charting.Annotations
{
    /// <summary>
    /// The annotation's selection and redraw state and its view, written for this build from the annotation's own
    /// uses of them.
    /// </summary>
    public abstract partial class AnnotationBase
    {
        /// <summary>True while the annotation is selected (clicked with the left button).</summary>
        internal bool m_bSelected;

        /// <summary>True when the annotation's draw data is to be made again, not only drawn again.</summary>
        internal bool m_needsRealRedraw;

        /// <summary>
        /// The annotation's geometry and events under the names the XY annotation overrides; the readable members
        /// go through them, so either override takes part. An annotation that overrides neither has no target,
        /// box or automatic size here.
        /// </summary>
        internal virtual PointFloat KIC(double axisValueX, double axisValueY)
        {
            return GetTargetScreenCoords(axisValueX, axisValueY);
        }

        internal virtual PointFloat LIC(double axisValueX, double axisValueY)
        {
            return GetValueLocationScreenCoords(axisValueX, axisValueY);
        }

        internal virtual SizeFloat NIC(double axisValueX, double axisValueY)
        {
            return MeasureSize(axisValueX, axisValueY);
        }

        internal virtual SizeFloat OIC()
        {
            return GetSize();
        }

        internal virtual void MIC(ref bool bCancel)
        {
            RaiseLocationAxisValuesChangedByMouse(ref bCancel);
        }

        internal virtual void PIC(ref bool bCancel)
        {
            RaiseTargetChangedByMouse(ref bCancel);
        }

        internal virtual void QIC(PointFloat location, PointFloat[] corners, SizeFloat size, PointFloat center, PointFloat locationOnMouseDown,
            float deltaTop, float deltaRight, float deltaBottom, float deltaLeft, bool byResizeNib = true)
        {
            PostRenderTextCalculations(location, corners, size, center, locationOnMouseDown, deltaTop, deltaRight, deltaBottom, deltaLeft, byResizeNib);
        }

        internal virtual bool RIC()
        {
            return SupportsAutomaticSizing();
        }

        /// <summary>
        /// The same members under the names the polar and round annotations override. An annotation that
        /// overrides none of the three names has no target, box or automatic size here.
        /// </summary>
        internal virtual PointFloat GetTargetScreenCoords(double axisValueX, double axisValueY)
        {
            return new PointFloat(float.NaN, float.NaN);
        }

        internal virtual PointFloat GetValueLocationScreenCoords(double axisValueX, double axisValueY)
        {
            return default(PointFloat);
        }

        internal virtual SizeFloat MeasureSize(double axisValueX, double axisValueY)
        {
            return default(SizeFloat);
        }

        internal virtual SizeFloat GetSize()
        {
            return default(SizeFloat);
        }

        internal virtual void RaiseLocationAxisValuesChangedByMouse(ref bool bCancel)
        {
        }

        internal virtual void RaiseTargetChangedByMouse(ref bool bCancel)
        {
        }

        internal virtual void PostRenderTextCalculations(PointFloat location, PointFloat[] corners, SizeFloat size, PointFloat center, PointFloat locationOnMouseDown,
            float deltaTop, float deltaRight, float deltaBottom, float deltaLeft, bool byResizeNib = true)
        {
        }

        internal virtual bool SupportsAutomaticSizing()
        {
            return false;
        }

        /// <summary>The chart, under the name the polar annotations read it by.</summary>
        internal LightningChartUltimate viewBase
        {
            get { return m_chart; }
        }

        internal PointFloat m_mouseOverDifference
        {
            get { return m_mouseDownPoint; }
        }

        internal PointFloat m_pnLocationRelativeOffsetOnMouseDown
        {
            get { return m_relativeOffsetOnMouseDown; }
        }

        /// <summary>Which text box settings were set by the user (by TextBoxOverride); none are tracked here.</summary>
        internal bool[] m_bOverrideDefaultValues;

        internal void MeasureTriangleSize(System.Drawing.RectangleF textRect, ref SizeFloat size)
        {
            CalculateTriangleAutoSize(textRect, ref size);
        }

        /// <summary>The target, box location, size and largest size of the annotation for the visible range.</summary>
        internal virtual void UIC(double axisValueX, double axisValueY, out PointFloat target, out PointFloat location, out SizeFloat size, out SizeFloat sizeMaximum,
            bool bAxisValuesBoundaries = false)
        {
            target = GetTargetCoordinate(axisValueX, axisValueY);
            location = GetAnnotationCoordinates(axisValueX, axisValueY);
            size = GetAnnotationSize(axisValueX, axisValueY);
            sizeMaximum = size;
        }

        /// <summary>The annotation's own state under the names the XY annotation reads it by.</summary>
        internal PointFloat CEC
        {
            get { return m_relativeOffsetOnMouseDown; }
        }

        internal PointFloat TCC
        {
            get { return m_mouseDownPoint; }
        }

        /// <summary>The box location on each render page when the mouse went down.</summary>
        internal PointFloat PCC
        {
            get { return m_locationOnMouseDown0; }
        }

        internal PointFloat QCC
        {
            get { return m_locationOnMouseDown1; }
        }

        /// <summary>The location and target as axis values.</summary>
        internal PointDoubleXY ZDC
        {
            get { return m_locationValue; }
        }

        internal PointDoubleXY AEC
        {
            get { return m_targetValue; }
        }

        internal void OOE(bool useVectorRenderer)
        {
            MeasureTextDimensions(useVectorRenderer);
        }

        internal void GPE(System.Drawing.RectangleF textRect, ref SizeFloat size)
        {
            CalculateTriangleAutoSize(textRect, ref size);
        }

        internal void TIC(out bool bArrow, out bool bIsBorderPointCoordinate, double axisValueX, double axisValueY)
        {
            RenderAnnotationLines_ParameterCheck(out bArrow, out bIsBorderPointCoordinate, axisValueX, axisValueY);
        }

        internal void POE(int iPack, bool bArrow, bool bIsBorderPointCoordinate, PointFloat target, PointFloat location, SizeFloat size, SizeFloat sizeExtended)
        {
            RenderAnnotationShapes(iPack, bArrow, bIsBorderPointCoordinate, target, location, size, sizeExtended);
        }

        internal void WOE(int iPack, bool bArrow, bool bIsBorderPointCoordinate, PointFloat target, PointFloat location, SizeFloat size, SizeFloat sizeExtended)
        {
            CreateVectorShapes(iPack, bArrow, bIsBorderPointCoordinate, target, location, size, sizeExtended);
        }

        /// <summary>The axes the annotation's values are in; the XY annotation has them.</summary>
        internal virtual Arction.WinForms.Charting.Axes.AxisX AxisX
        {
            get { return null; }
        }

        internal virtual Arction.WinForms.Charting.Axes.AxisY AxisY
        {
            get { return null; }
        }

        /// <summary>MouseAction and MouseOverPart under the names the chart's annotation drawing uses, member for member.</summary>
        internal enum XL
        {
            A = MouseAction.None,
            C = MouseAction.Move,
            F = MouseAction.AdjustAnchor,
            H = MouseAction.Resize,
            I = MouseAction.Rotate,
            J = MouseAction.MoveTarget,
        }

        internal enum YL
        {
            A = MouseOverPart.None,
            C = MouseOverPart.Body,
            F = MouseOverPart.AnchorNib,
            H = MouseOverPart.ResizeNib,
            I = MouseOverPart.RotateNib,
            J = MouseOverPart.TargetNib,
        }

        /// <summary>What the mouse is doing with the annotation, and which part it is over.</summary>
        internal XL ICC
        {
            get { return (XL)m_mouseAction; }
        }

        internal YL MCC
        {
            get { return (YL)m_mouseOverPart; }
        }

        /// <summary>The resize handle under the mouse (-1 when none).</summary>
        internal int KCC
        {
            get { return m_mouseOverResizeNibIndex; }
        }

        /// <summary>The annotation's draw data and geometry for render page 0 and 1, as the chart draws them.</summary>
        internal PointFloat IDC { get { return m_pnRenderBoxCenter0; } }
        internal PointFloat JDC { get { return m_pnRenderBoxCenter1; } }
        internal SizeFloat KDC { get { return m_renderSize0; } }
        internal SizeFloat LDC { get { return m_renderSize1; } }
        internal PointFloat XCC { get { return m_textLocation0; } }
        internal PointFloat YCC { get { return m_textLocation1; } }
        internal PointFloat ZCC { get { return m_textNeutralLocation0; } }
        internal PointFloat ADC { get { return m_textNeutralLocation1; } }
        internal object PBC { get { return m_shadowData0; } }
        internal object QBC { get { return m_shadowData1; } }
        internal object HBC { get { return m_arrowLine0; } }
        internal object IBC { get { return m_arrowLine1; } }
        internal object JBC { get { return m_arrowBegin0; } }
        internal object KBC { get { return m_arrowBegin1; } }
        internal object LBC { get { return m_arrowEnd0; } }
        internal object MBC { get { return m_arrowEnd1; } }
        internal DrawData KJB { get { return m_fillData0; } }
        internal DrawData LJB { get { return m_fillData1; } }
        internal object MJB { get { return m_border0; } }
        internal object NJB { get { return m_border1; } }
        internal object NBC { get { return m_shapeAux0; } }
        internal object OBC { get { return m_shapeAux1; } }
        internal object YBC { get { return m_targetNib0; } }
        internal object ZBC { get { return m_targetNib1; } }
        internal object UBC { get { return m_anchorNib0; } }
        internal object VBC { get { return m_anchorNib1; } }
        internal object[] SBC { get { return m_resizeNibs0; } }
        internal object[] TBC { get { return m_resizeNibs1; } }
        internal object WBC { get { return m_rotateNib0; } }
        internal object XBC { get { return m_rotateNib1; } }

        /// <summary>The anchor the box is drawn about (rescaled for callouts).</summary>
        internal PointFloat MDC { get { return m_adjustedAnchor; } }

        /// <summary>The vector shapes of the shadow, fill, border and arrow parts.</summary>
        internal VectorPrimitive FCC { get { return m_vectorShadow; } }
        internal VectorPrimitive ECC { get { return m_vectorFill; } }
        internal VectorPrimitive DCC { get { return m_vectorBorder; } }
        internal System.Collections.Generic.List<VectorPrimitive> ACC { get { return m_vectorArrowLine; } }
        internal System.Collections.Generic.List<VectorPrimitive> BCC { get { return m_vectorArrowBegin; } }
        internal System.Collections.Generic.List<VectorPrimitive> CCC { get { return m_vectorArrowEnd; } }

        /// <summary>The annotation's texts for the batch of the frame.</summary>
        internal System.Collections.Generic.List<BatchTextDrawItem> TDC { get { return m_batchDrawTextBufferText0; } }

        /// <summary>True when the whole box is shown (not cut by a scale break); the XY annotation can hide part of it.</summary>
        internal virtual bool JEC
        {
            get { return true; }
        }

        /// <summary>True when the mouse chose the annotation's closest part (node) on the last button press.</summary>
        internal bool IsClosestNodeSelected;

        /// <summary>A drag of the annotation starts.</summary>
        internal void OnDragBegin()
        {
            SetItemDragStartPosition();
        }

        /// <summary>Setting the owner under the name the 3D annotations override; tells whether it changed.</summary>
        internal virtual bool REFRESH_PROPERTIES(A.JE owner)
        {
            return YEC(owner);
        }

        /// <summary>The box location on render page 0, under the name the polar annotation reads it by.</summary>
        internal PointFloat m_pnRenderLocation
        {
            get { return m_renderLocation0; }
        }

        /// <summary>The origin the render locations are measured from: they are screen coordinates, so 0.</summary>
        internal int m_iViewRectX;
        internal int m_iViewRectY;

        /// <summary>The view the annotation belongs to.</summary>
        internal ViewBase OwnerView
        {
            get { return m_owner as ViewBase; }
        }
    }
}
