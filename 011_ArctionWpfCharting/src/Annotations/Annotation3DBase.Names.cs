// Written from its callers (Annotation3DBase, Annotation3D and Annotation3DPie from 012): the owning 3D view, the
// redraw flags, the change notice and the crosshair step under the names those files use.
using System;
using Arction.Wpf.Charting.Views.View3D;

namespace Arction.Wpf.Charting.Annotations
{
    /// <summary>The child node change flags the 3D annotations pass with their change notices.</summary>
    internal static class eChildNodeProperties
    {
        /// <summary>No particular property: a general change.</summary>
        internal const uint None = 0u;
    }

    public partial class Annotation3DBase
    {
        /// <summary>The target crosshair's engine draw data (011's cjmcc, 025's XE; null: built again by mvyrx/TEC).</summary>
        [NonSerialized]
        internal Arction.RenderingEngine.DrawData cjmcc;

        internal Arction.RenderingEngine.DrawData XE
        {
            get { return cjmcc; }
            set { cjmcc = value; }
        }

        /// <summary>The redraw flags under 011's name (UC: [0] the coordinates are to be computed again).</summary>
        internal bool[] cjmdf
        {
            get { return UC; }
        }

        /// <summary>The annotation's coordinates computed again from its target and location.</summary>
        internal void aqsid()
        {
            UC[0] = false;
            B3D_CalculateTargetCrosshairScreenCoords();
        }

        /// <summary>
        /// The coordinates and the shapes (box, fill, border, shadow, arrow, nibs) made again: AnnotationBase's step places
        /// them through the 3D CalcLocation/CalcTargetLocation/CalcSize, which ignore the values (012's -1, -1, view 0).
        /// </summary>
        internal void DGC()
        {
            aqsid();
            DGC(-1, -1, 0);
        }

        /// <summary>
        /// The target crosshair computed again and made into engine draw data: three lines through the target along the
        /// axes, in the crosshair's line style (an annotation of the 3D view; the pie's crosshair is drawn as screen lines).
        /// </summary>
        internal void mvyrx()
        {
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref cjmcc);
            B3D_CalculateTargetCrosshairScreenCoords();
            Annotation3D annotation = this as Annotation3D;
            LightningChart chart = ChartNode.FindChart(this);
            if (annotation == null || annotation.m_lineTargetCrosshair == null || chart == null || chart.m_rd == null)
                return;
            LineStyle style = annotation.m_lineTargetCrosshair.LineStyle ?? m_lineStyleTargetCrosshair;
            if (style == null)
                return;
            cjmcc = chart.m_rd.MakeLineDrawData3D(annotation.m_lineTargetCrosshair.Positions, true, style.m_fWidth,
                Arction.RenderingDefinitions.LineOptimization.Normal, style.m_enumPattern, style.m_iPatternScale, style.m_enumAntiAliasing,
                Arction.RenderingDefinitions.ColorRD.FromArgb(style.m_color.ToArgb()), Arction.RenderingDefinitions.LineJointMitering.None);
        }

        internal void TEC()
        {
            mvyrx();
        }

        /// <summary>The 3D view that owns the annotation (set from the owner when it is a 3D view).</summary>
        [NonSerialized]
        internal View3DBase m_view;

        /// <summary>Redraw flags: [0] is raised on every later owner change; the array is created on the first one.</summary>
        [NonSerialized]
        internal bool[] m_abAnimated;

        /// <summary>The 3D annotation's mouse state (the 3D view and the chart's 3D drawing compare it with the item states).</summary>
        internal new ObjectMouseState I
        {
            get { return m_mouseState; }
            set { m_mouseState = value; }
        }

        /// <summary>The pie annotation's name for the owning view.</summary>
        internal View3DBase m_ownerView
        {
            get { return m_view; }
        }

        /// <summary>The mouse-down point the label is dragged from.</summary>
        internal PointFloat vMouseDownFromLocationCoords
        {
            get { return m_pnMouseDown; }
        }

        /// <summary>
        /// Works out the annotation's target, location and size on the screen (the graphics render data) for the
        /// view index.
        /// </summary>
        internal void B3D_CalculateCrosshairCoords(double xValue, double yValue, int viewIndex)
        {
            MakeRenderGraphics(xValue, yValue, viewIndex);
        }

        /// <summary>Drops the render data so it is built again on the next draw.</summary>
        internal virtual void InvalidateReferences()
        {
            ClearRenderValues();
            if (m_abAnimated != null)
                m_abAnimated[0] = true;
        }
    }

    public partial class Annotation3D
    {
        /// <summary>Redraw flags: [0] is raised on every later owner change; the array is created on the first one.</summary>
        [NonSerialized]
        internal bool[] m_updateFlags;

        /// <summary>The location axis values reported by the mouse events while the mouse is over the annotation.</summary>
        [NonSerialized]
        internal PointDoubleXYZ m_mouseOverAxisValues = new PointDoubleXYZ();

        /// <summary>The 3D axes the annotation is bound to, under the view's names.</summary>
        internal new Axes.Axis3DBase m_axisX
        {
            get { return m_xAxis; }
        }

        internal Axes.Axis3DBase m_axisY
        {
            get { return m_yAxis; }
        }

        internal Axes.Axis3DBase m_axisZ
        {
            get { return m_zAxis; }
        }

        /// <summary>Selected (or being selected) with the mouse.</summary>
        internal bool m_bIsSelected
        {
            get
            {
                return L || m_mouseState == ObjectMouseState.Selected || m_mouseState == ObjectMouseState.Selecting;
            }
        }

        /// <summary>Drops the render data and the crosshair lines so they are built again.</summary>
        internal void FreeDrawData()
        {
            ClearRenderValues();
            m_lineTargetCrosshair = null;
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref cjmcc);
        }

        /// <summary>Takes the view as owner and binds the annotation to that view's axes.</summary>
        internal void _Prepare3DAxes(View3D view)
        {
            if (view == null)
                return;
            if (m_owner == null)
                SetSubNodeOwners(view);
            UpdateAxesFromOwner();
        }

        /// <summary>Sets the view as the annotation's owner.</summary>
        internal void SetParentView(View3D view)
        {
            if (view == null)
                return;
            m_view = view;
            SetSubNodeOwners(view);
        }
    }

    public partial class Annotation3DPie
    {
        /// <summary>The slice tool tip is shown by this annotation (only one annotation of a pie view shows it).</summary>
        [NonSerialized]
        internal bool m_meShowPieToolTip;
    }
}
