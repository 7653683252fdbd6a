using System;

namespace Arction.Wpf.BindableCharting.Annotations
{
    /// <summary>
    /// Written for this build from its callers (the annotation classes are in no part of the tree): the base of
    /// the chart's annotations, which the annotation mouse events carry.
    /// </summary>
    [Serializable]
    public abstract class AnnotationBase : ChartNode
    {
        protected AnnotationBase()
        {
        }

        protected AnnotationBase(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// Written for this build from its callers: an annotation of an XY view.
    /// </summary>
    [Serializable]
    public class AnnotationXY : AnnotationBase
    {
        public AnnotationXY()
        {
        }
    }

    /// <summary>
    /// Written for this build from its callers: an annotation of a round (polar or Smith) view.
    /// </summary>
    [Serializable]
    public abstract class AnnotationRound : AnnotationBase
    {
    }

    /// <summary>
    /// Written for this build from its callers: an annotation of a polar view.
    /// </summary>
    [Serializable]
    public class AnnotationPolar : AnnotationRound
    {
        public AnnotationPolar()
        {
        }
    }

    /// <summary>
    /// Written for this build from its callers: an annotation of a Smith view.
    /// </summary>
    [Serializable]
    public class AnnotationSmith : AnnotationRound
    {
        public AnnotationSmith()
        {
        }
    }

    /// <summary>
    /// Written for this build from its callers: the base of the 3D views' annotations.
    /// </summary>
    [Serializable]
    public abstract class Annotation3DBase : AnnotationBase
    {
    }
}
