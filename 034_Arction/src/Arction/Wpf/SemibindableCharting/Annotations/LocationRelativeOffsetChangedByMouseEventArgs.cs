/*
 * Carries an annotation and its new X, Y relative offset; both values start as NaN until assigned.
 */
namespace Arction.Wpf.SemibindableCharting.Annotations
{
    public class LocationRelativeOffsetChangedByMouseEventArgs : ChartEventArgs
    {
        public AnnotationBase Annotation;
        public bool CancelRendering;
        public float X = float.NaN;
        public float Y = float.NaN;
    }
}
