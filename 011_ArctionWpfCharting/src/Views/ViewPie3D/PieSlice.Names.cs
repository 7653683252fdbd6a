// Written from its callers (025's ViewPie3D, 012's Annotation3DPie and PieSlice's own property callbacks): the slice's
// angles, hit test, draw data and highlight under the names those files use.
using System;
using System.Windows.Input;
using SharpDX;

namespace Arction.Wpf.Charting.Views.ViewPie3D
{
    public partial class PieSlice : ITitleHighlighted
    {
        /// <summary>Start angle of the slice (radians), set when its geometry is built.</summary>
        [NonSerialized]
        internal double AngleStart = double.NaN;

        /// <summary>End angle of the slice (radians), set when its geometry is built.</summary>
        [NonSerialized]
        internal double AngleEnd = double.NaN;

        /// <summary>The slice's draw data (released when the view's data changes).</summary>
        [NonSerialized]
        internal object drawData;

        /// <summary>Renderer of the slice's title tail (released when the view's data changes).</summary>
        [NonSerialized]
        internal IDisposable pieTailRenderer;

        /// <summary>Changes gathered since the last draw.</summary>
        [NonSerialized]
        internal uint m_uChangedFlags;

        /// <summary>The parent the slice is attached to (null before it is added to a view).</summary>
        internal IChartNode m_treeParent
        {
            get { return m_owner; }
        }

        /// <summary>The geometry has to be built again.</summary>
        internal bool dataChanged
        {
            get { return m_bUpdateRequired; }
            set { m_bUpdateRequired = value; }
        }

        /// <summary>The slice is shown highlighted (its legend box title is under the mouse).</summary>
        internal bool m_isHighlighted
        {
            get { return m_bHighlight; }
        }

        /// <summary>Where the mouse ray met the slice in the latest hit test.</summary>
        internal Vector3 m_mouseCollisionPoint
        {
            get { return m_colVector; }
        }

        /// <summary>Records a change, marks the geometry for rebuilding and tells the owners.</summary>
        internal void AddChangedFlags(uint flags)
        {
            m_uChangedFlags |= flags;
            m_bUpdateRequired = true;
            ChildPropertyChanged(this, this, flags, "");
        }

        /// <summary>True when the ray hits the slice; the distance along the ray is returned.</summary>
        internal bool RayHitTest(int x, int y, Ray ray, out float distance)
        {
            return IsMouseOverForAPoint(x, y, ray, out distance);
        }

        /// <summary>Handles a mouse event of the pie view with its mouse ray; an already hit-tested slice is under the mouse.</summary>
        internal bool HandleMouseEvent(MouseEventArgs eventArgs, MouseEventType eventType, Ray ray, MouseHitTestHandling handling)
        {
            m_mouseRay = ray;
            return HandleMouseEvent(eventArgs, eventType, handling, true, false, false);
        }

        void ITitleHighlighted.SetTitleHighlighted(bool highlighted)
        {
            m_bMouseOverLegendBoxSeriesTitle = highlighted;
            if (highlighted)
                SetHighlight();
            else
                RemoveHighlight();
        }
    }
}
