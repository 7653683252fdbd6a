using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Views;

namespace Arction.WinForms.Charting.Annotations
{
    using VectorPrimitive = A.CL;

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
            return GetTargetScreenPos(axisValueX, axisValueY);
        }

        internal virtual PointFloat GetValueLocationScreenCoords(double axisValueX, double axisValueY)
        {
            return GetLocationScreenPos(axisValueX, axisValueY);
        }

        internal virtual SizeFloat MeasureSize(double axisValueX, double axisValueY)
        {
            return GetSizeScreenCoords(axisValueX, axisValueY);
        }

        internal virtual SizeFloat GetSize()
        {
            return GetSizeScreenCoords();
        }

        internal virtual void RaiseLocationAxisValuesChangedByMouse(ref bool bCancel)
        {
            IsLocationCoordinatesChangedByMouse(ref bCancel);
        }

        internal virtual void RaiseTargetChangedByMouse(ref bool bCancel)
        {
            AdjustTargetByGivenEvent(ref bCancel);
        }

        internal virtual void PostRenderTextCalculations(PointFloat location, PointFloat[] corners, SizeFloat size, PointFloat center, PointFloat locationOnMouseDown,
            float deltaTop, float deltaRight, float deltaBottom, float deltaLeft, bool byResizeNib = true)
        {
            AdjustLocationByGivenEvent(location, corners, size, center, locationOnMouseDown, deltaBottom, deltaLeft, deltaTop, deltaRight, byResizeNib);
        }

        internal virtual bool SupportsAutomaticSizing()
        {
            return AutoSize();
        }

        /// <summary>
        /// The same members under the names the 3D and Smith annotations override (their builds' names), at the
        /// end of the chains above; an annotation that overrides none has no target, box or automatic size.
        /// </summary>
        internal virtual PointFloat GetTargetScreenPos(double axisValueX, double axisValueY)
        {
            return GetTargetScreenLocation(axisValueX, axisValueY);
        }

        internal virtual PointFloat GetTargetScreenLocation(double axisValueX, double axisValueY)
        {
            return LocateTargetScreenCoords(axisValueX, axisValueY);
        }

        internal virtual PointFloat LocateTargetScreenCoords(double axisValueX, double axisValueY)
        {
            return new PointFloat(float.NaN, float.NaN);
        }

        internal virtual PointFloat GetLocationScreenPos(double axisValueX, double axisValueY)
        {
            return GetLocationScreenCoords(axisValueX, axisValueY);
        }

        internal virtual PointFloat GetLocationScreenCoords(double axisValueX, double axisValueY)
        {
            return LocateLocationScreenCoords(axisValueX, axisValueY);
        }

        internal virtual PointFloat LocateLocationScreenCoords(double axisValueX, double axisValueY)
        {
            // End of the chain: every annotation kind (XY, polar, round, Smith, 3D) overrides this step or one above it.
            return default(PointFloat);
        }

        internal virtual SizeFloat GetSizeScreenCoords(double axisValueX, double axisValueY)
        {
            // End of the chain: every annotation kind (XY, polar, round, Smith, 3D) overrides this step or one above it.
            return default(SizeFloat);
        }

        internal virtual SizeFloat GetSizeScreenCoords()
        {
            // End of the chain: every annotation kind (XY, polar, round, Smith, 3D) overrides this step or one above it.
            return default(SizeFloat);
        }

        internal virtual void IsLocationCoordinatesChangedByMouse(ref bool bCancel)
        {
            AdjustAngleOrDistanceByGivenEvent(ref bCancel);
        }

        internal virtual void AdjustAngleOrDistanceByGivenEvent(ref bool bCancel)
        {
            OnLocationAxisValuesChangedByMouse(ref bCancel);
        }

        internal virtual void OnLocationAxisValuesChangedByMouse(ref bool bCancel)
        {
            // End of the chain: every annotation kind (XY, polar, round, Smith, 3D) overrides this step or one above it.
        }

        internal virtual void AdjustTargetByGivenEvent(ref bool bCancel)
        {
            OnTargetChangedByMouse(ref bCancel);
        }

        internal virtual void OnTargetChangedByMouse(ref bool bCancel)
        {
            // End of the chain: every annotation kind (XY, polar, round, Smith, 3D) overrides this step or one above it.
        }

        internal virtual void AdjustLocationByGivenEvent(PointFloat location, PointFloat[] corners, SizeFloat size, PointFloat center, PointFloat locationOnMouseDown,
            float bottom, float left, float top, float right, bool byResizeNib = true)
        {
            // End of the chain: every annotation kind (XY, polar, round, Smith, 3D) overrides this step or one above it.
        }

        internal virtual bool AutoSize()
        {
            return CanUseScreenCoordinates();
        }

        internal virtual bool CanUseScreenCoordinates()
        {
            // End of the chain: every annotation kind (XY, polar, round, Smith, 3D) overrides this step or one above it.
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

        /// <summary>The box location on render page 0 as the drag moves it, under the name the polar annotation reads it by
        /// while it is dragged: where it was when the mouse went down plus the mouse's travel since (DragOffsetX/Y).</summary>
        internal PointFloat m_pnRenderLocation
        {
            get { return new PointFloat(m_locationOnMouseDown0.X + DragOffsetX, m_locationOnMouseDown0.Y + DragOffsetY); }
        }

        /// <summary>The origin the render locations are measured from: they are the chart's pixels, the ones the polar axis
        /// converts back to values, so 0.</summary>
        internal int m_iViewRectX;
        internal int m_iViewRectY;

        /// <summary>The view the annotation belongs to.</summary>
        internal ViewBase OwnerView
        {
            get { return m_owner; }
        }

        /// <summary>The annotation's selected state under the names the views and the chart read it by.</summary>
        internal bool OO
        {
            get { return m_bSelected; }
            set { m_bSelected = value; }
        }

        internal bool IsSelected
        {
            get { return m_bSelected; }
            set { m_bSelected = value; }
        }

        /// <summary>The per-page "render data to be made again" flags under the chart's and the 3D
        /// annotations' names.</summary>
        internal bool[] HCC
        {
            get { return m_renderDataDirty; }
            set { m_renderDataDirty = value; }
        }

        internal bool[] bRenderingRequiredData
        {
            get { return m_renderDataDirty; }
            set { m_renderDataDirty = value; }
        }

        internal bool[] triggerUpdate
        {
            get { return m_renderDataDirty; }
            set { m_renderDataDirty = value; }
        }

        /// <summary>Makes the render data of the page again (RenderAnnotationLines; the round and 3D
        /// annotations pass -1 for the axis values they do not use).</summary>
        internal void GHC(double axisValueX, double axisValueY, int pageIndex)
        {
            RenderAnnotationLines(axisValueX, axisValueY, pageIndex);
        }

        internal void GHC()
        {
            GHC(-1.0, -1.0, 0);
        }

        internal void RenderData_HandleLocationUpdate(double axisValueX, double axisValueY, int pageIndex)
        {
            GHC(axisValueX, axisValueY, pageIndex);
        }

        /// <summary>The box rectangles of render pages 0 (RDC) and 1 (SDC).</summary>
        internal System.Drawing.RectangleF RDC
        {
            get { return m_renderRect0; }
        }

        internal System.Drawing.RectangleF SDC
        {
            get { return m_renderRect1; }
        }

        /// <summary>Whether the annotation already belongs to the view.</summary>
        internal bool NOE(ViewBase view)
        {
            return OwnerView == view;
        }

        /// <summary>Releases the render data of both pages; it is made again when next drawn.</summary>
        internal void QEC()
        {
            DisposeRenderData(0, true);
            DisposeRenderData(1, true);
        }

        /// <summary>The render data is to be made again on both pages (the 3D annotations' update).</summary>
        internal virtual void UpdateVisualData(UpdateMode updateMode = UpdateMode.Normal)
        {
            QEC();
        }

        /// <summary>A property of the annotation or of a part changed: the annotation reports it (ForceUpdate).</summary>
        internal virtual void OnAnnotationPropertyChanged(object sender, object triggerSourceProperty, uint updateHintData, string strDebugPropertyName)
        {
            ForceUpdate(sender, triggerSourceProperty, updateHintData, strDebugPropertyName);
        }

        /// <summary>The triangle box around the text (MeasureTriangleSize), under the 3D annotations' name.</summary>
        internal void ADJUST(System.Drawing.RectangleF textRect, ref SizeFloat size)
        {
            MeasureTriangleSize(textRect, ref size);
        }

        /// <summary>Where the mouse was pressed, under the 3D and Smith annotations' names.</summary>
        internal PointFloat mouseDownLocation
        {
            get { return m_mouseDownPoint; }
        }

        internal PointFloat m_pnDragMouseDownCoord
        {
            get { return m_mouseDownPoint; }
        }

        /// <summary>The mouse place the item saw last, under the Smith annotation's names.</summary>
        internal int m_iMouseMoveX
        {
            get { return m_iMouseX; }
        }

        internal int m_iMouseMoveY
        {
            get { return m_iMouseY; }
        }

        /// <summary>The signed wheel step the 3D annotation moves its target by.</summary>
        internal float m_fWheelAccumulative;
    }
}
