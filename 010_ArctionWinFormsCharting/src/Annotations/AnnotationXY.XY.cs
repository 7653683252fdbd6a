// Written for this build from its callers (the XY view): the annotation's axes, draw data release and mouse state
// under the names the view uses.
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.Annotations
{
    public abstract partial class AnnotationBase
    {
        /// <summary>The part of a table annotation the mouse is over (Null: none).</summary>
        internal enum XLocations
        {
            Null,
        }

        internal XLocations m_tableMousePadding;
    }

    public partial class AnnotationXY
    {
        internal AxisX m_axisX
        {
            get { return DP; }
            set { DP = value; }
        }

        internal AxisY m_axisY
        {
            get { return EP; }
            set { EP = value; }
        }

        /// <summary>The annotation is being dragged by the mouse (the map handler's drag).</summary>
        internal bool m_bMouseInteractionDrag;

        /// <summary>An axis (or other source) changed: the annotation is drawn again.</summary>
        internal void SetDirty(DirtySourceType source)
        {
            InvalidateRenderData(RenderDataInvalidation.Default);
        }

        /// <summary>Frees the draw data (C: all of it) or marks it for drawing again.</summary>
        internal void QEC(A.RB reason)
        {
            InvalidateRenderData(reason == A.RB.C ? RenderDataInvalidation.Release : RenderDataInvalidation.Default);
        }

        /// <summary>Whether the annotation waits to be drawn again (the view's graph cache is then dirty).</summary>
        internal bool UpdateModelViewCache(ViewXY view)
        {
            return m_needsRealRedraw;
        }
    }
}
