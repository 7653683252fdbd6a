using Arction.RenderingDefinitions;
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

        /// <summary>The view the annotation belongs to.</summary>
        internal ViewBase OwnerView
        {
            get { return m_owner as ViewBase; }
        }
    }
}
