// Written from its callers (the polar and Smith views, their annotations and the chart's annotation drawing).
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting.Annotations
{
    /// <summary>
    /// Base class of the annotations of the round views.
    /// </summary>
    [Serializable]
    [Description("Round view annotation base class.")]
    public abstract class AnnotationRound : AnnotationBase
    {
        internal AnnotationRound()
        {
        }

        internal AnnotationRound(Views.ViewBase owner)
            : base(owner)
        {
        }
    }
}
