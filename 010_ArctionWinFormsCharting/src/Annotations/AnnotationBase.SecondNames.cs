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
            return new PointFloat(float.NaN, float.NaN);
        }

        internal virtual PointFloat LIC(double axisValueX, double axisValueY)
        {
            return default(PointFloat);
        }

        internal virtual SizeFloat NIC(double axisValueX, double axisValueY)
        {
            return default(SizeFloat);
        }

        internal virtual SizeFloat OIC()
        {
            return default(SizeFloat);
        }

        internal virtual void MIC(ref bool bCancel)
        {
        }

        internal virtual void PIC(ref bool bCancel)
        {
        }

        internal virtual void QIC(PointFloat location, PointFloat[] corners, SizeFloat size, PointFloat center, PointFloat locationOnMouseDown,
            float deltaTop, float deltaRight, float deltaBottom, float deltaLeft, bool byResizeNib = true)
        {
        }

        internal virtual bool RIC()
        {
            return false;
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

        /// <summary>The view the annotation belongs to.</summary>
        internal ViewBase OwnerView
        {
            get { return m_owner as ViewBase; }
        }
    }
}
