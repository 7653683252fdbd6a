// Written from its callers (the Smith view and the chart's annotation drawing).
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.Views.ViewSmith;

namespace Arction.Wpf.Charting.Annotations
{
    /// <summary>
    /// Annotation of the Smith view.
    /// </summary>
    [Serializable]
    [Description("Smith view annotation.")]
    public class AnnotationSmith : AnnotationRound
    {
        public AnnotationSmith()
        {
        }

        public AnnotationSmith(ViewSmith owner)
            : base(owner)
        {
        }

        /// <summary>The Smith axis of the annotation's view (none when the annotation is in no Smith view).</summary>
        internal Axes.AxisSmith PB
        {
            get
            {
                ViewSmith view = F as ViewSmith;
                return view != null ? view.m_Axis : null;
            }
        }
    }
}
