/*
 * Carries an annotation and its new rotation angle, which starts as NaN.
 */
namespace Arction.Wpf.SemibindableCharting.Annotations
{
    public class RotatedByMouseEventArgs : ChartEventArgs
    {
        public AnnotationBase Annotation;
        public bool CancelRendering;
        public double NewAngle = double.NaN;
    }
}
