/*
 * Round-annotation counterpart of the resize-by-mouse event arguments, adding only a public
 * AnnotationRound field that the empty constructor leaves null.
 */
using System.Windows;

namespace Arction.Wpf.BindableCharting.Annotations
{
    public class AnnotationResizedByMouseRoundEventArgs : AnnotationResizedByMouseEventArgs
    {
        /// <summary>
        /// Annotation.
        /// </summary>
        public AnnotationRound Annotation;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AnnotationResizedByMouseRoundEventArgs()
        {
        }
    }
}
