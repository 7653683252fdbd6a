/*
 * Declares event-argument types for annotations changed by mouse. The location classes add no
 * members and differ only in the base each extends. The resized classes each add a public
 * Annotation field typed to one annotation kind. None of the shown classes has any logic.
 */
namespace Arction.Wpf.SemibindableCharting.Annotations
{
    using Arction.Wpf.SemibindableCharting;

    public abstract class TargetChangedByMouseEventArgs : ChartEventArgs
    {
        /// <summary>
        /// This is a public field, not a property. It is false until a handler sets it.
        /// </summary>
        public bool CancelRendering;
    }

    public class LocationAxisValuesChangedByMouseXYEventArgs : TargetChangedByMouseXYEventArgs
    {

    }

    public class LocationScreenCoordinatesChangedByMouseEventArgs : LocationRelativeOffsetChangedByMouseEventArgs
    {

    }

    public class LocationAxisValuesChangedByMousePolarEventArgs : TargetChangedByMousePolarEventArgs
    {

    }

    public class LocationAxisValuesChangedByMouseSmithEventArgs : TargetChangedByMouseSmithEventArgs
    {

    }

    public class LocationAxisValuesChangedByMouse3DEventArgs : TargetChangedByMouse3DEventArgs
    {

    }

    public class AnnotationResizedByMouse3DBaseEventArgs : AnnotationResizedByMouseEventArgs
    {
        public Annotation3DBase Annotation;
    }

    public class AnnotationResizedByMouseRoundEventArgs : AnnotationResizedByMouseEventArgs
    {
        public AnnotationRound Annotation;
    }

    public class AnnotationResizedByMouseXYEventArgs : AnnotationResizedByMouseEventArgs
    {
        public AnnotationXY Annotation;
    }
}
