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
        internal bool m_bVisible = true;
        internal bool m_bRenderBehindAxes;
        internal string m_strText = "";
        internal System.Drawing.Color m_color = System.Drawing.Color.White;
        internal Fill m_fill;
        internal double m_dX;
        internal double m_dY;

        [NonSerialized]
        internal System.Drawing.Font m_font;

        /// <summary>
        /// The axes the annotation is placed on; null for the view's first.
        /// </summary>
        [NonSerialized]
        internal Axes.AxisX axisX;
        [NonSerialized]
        internal Axes.AxisY axisY;

        public AnnotationXY()
        {
            m_fill = new Fill(this);
            m_font = new System.Drawing.Font("Segoe UI", 10f);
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
