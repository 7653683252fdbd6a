// Written for this build from its callers (the chart's 3D annotation drawing, the 3D and pie annotations): the
// annotation's 3D view, its target crosshair's draw data and the release of its render data.
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Views.View3D;

namespace Arction.WinForms.Charting.Annotations
{
    public partial class Annotation3DBase
    {
        /// <summary>The 3D view the annotation belongs to.</summary>
        internal View3DBase IT
        {
            get { return m_owner as View3DBase; }
            set { m_owner = value; }
        }

        /// <summary>The annotation's Visible under the name the 3D view's target nudge reads.</summary>
        internal bool m_bIsVisible
        {
            get { return m_bVisible; }
        }

        /// <summary>The target crosshair's lines (DBC, the chart's name); made by JIC.</summary>
        internal DrawData m_lineDataCrosshair3D;

        internal DrawData DBC
        {
            get { return m_lineDataCrosshair3D; }
            set { m_lineDataCrosshair3D = value; }
        }

        /// <summary>Makes the target crosshair's lines (the 3D annotation overrides it; others have none).</summary>
        internal virtual void UpdateAxisValueTargetCrosshairData()
        {
            // A pie annotation has no axes, so it has no axis-value crosshair to make (the 3D view's Annotation3D overrides this).
        }

        internal void JIC()
        {
            UpdateAxisValueTargetCrosshairData();
        }

        /// <summary>Releases the render data (and the crosshair's lines) for the reason given.</summary>
        internal virtual void QEC(A.RB reason)
        {
            QEC();
            DrawData.DisposeAndNull(ref m_lineDataCrosshair3D);
        }

        /// <summary>The location in axis values when the mouse came over a resize nib.</summary>
        internal PointDoubleXYZ m_vMouseDownFromLocationAxis = new PointDoubleXYZ();
    }
}
