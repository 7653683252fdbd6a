/*
 * Adds to the inherited resize-by-mouse event arguments a public Annotation field for the
 * Annotation3DBase, which stays null until assigned.
 */
namespace Arction.Wpf.BindableCharting.Annotations
{
    public class AnnotationResizedByMouse3DBaseEventArgs : AnnotationResizedByMouseEventArgs
    {
        /// <summary>
        /// 3D Annotation.
        /// </summary>
        public Annotation3DBase Annotation;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AnnotationResizedByMouse3DBaseEventArgs()
        {
        }
    }
}
