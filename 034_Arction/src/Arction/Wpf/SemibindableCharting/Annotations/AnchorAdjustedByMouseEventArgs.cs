/*
 * Carries an annotation with its old and new anchor points from a mouse adjustment; both points
 * start as (NaN, NaN).
 */
namespace Arction.Wpf.SemibindableCharting.Annotations
{
    public class AnchorAdjustedByMouseEventArgs : ChartEventArgs
    {
        public AnnotationBase Annotation;
        public bool CancelRendering;
        public PointFloat NewAnchor = new PointFloat(float.NaN, float.NaN);
        public PointFloat OldAnchor = new PointFloat(float.NaN, float.NaN);
    }
}
