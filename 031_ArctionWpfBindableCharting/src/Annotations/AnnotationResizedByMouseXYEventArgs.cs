/*
 * Resize-by-mouse event arguments for an XY annotation, whose one added public AnnotationXY field
 * stays null until set.
 */
namespace Arction.Wpf.BindableCharting.Annotations
{
    public class AnnotationResizedByMouseXYEventArgs : AnnotationResizedByMouseEventArgs
    {
        /// <summary>
        /// Annotation.
        /// </summary>
        public AnnotationXY Annotation;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AnnotationResizedByMouseXYEventArgs()
        {
        }
    }
}
