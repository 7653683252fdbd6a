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

        /// <summary>The slice's engine draw info (draw data, middle and rim points) the chart's pie drawing sorts.</summary>
        [NonSerialized]
        internal global::A.YK EAC;

        /// <summary>The explode offset shown while highlighted, the label positions and the geometry flag (025's names).</summary>
        internal bool FAC
        {
            get { return m_bUpdateRequired || EAC == null || EAC.A == null; }
        }

        internal Vector3 ZZB
        {
            get { return m_exVector; }
        }

        internal Vector3 AAC
        {
            get { return m_labelPosition; }
        }

        internal Vector3 BAC
        {
            get { return m_outerLabelPosition; }
        }

        /// <summary>The slice's legend box entry (its check box and title bounds; 011's cjktm, 025's GIB).</summary>
        internal LegendBoxMouseObject cjktm
        {
            get { return m_legendBoxMouseObject; }
        }

        internal LegendBoxMouseObject GIB
        {
            get { return m_legendBoxMouseObject; }
        }

        /// <summary>The mouse state of the slice's entry in the pie view's legend box: the legend box's state while the
        /// mouse is over this slice's entry, idle otherwise.</summary>
        internal MouseItemBase.ObjectMouseState m_legendBoxMouseState
        {
            get
            {
                LegendBoxBase legendBox = m_ownerView != null ? m_ownerView.m_legendBox3DPie : null;
                return legendBox != null && legendBox.m_mouseSeriesOwner == this ? legendBox.m_mouseState : MouseItemBase.ObjectMouseState.Idle;
            }
        }

        /// <summary>The legend box icon's draw data (built once) and its colour.</summary>
        [NonSerialized]
        internal Arction.RenderingEngine.DrawData m_drawDataIcon;

        internal ref Arction.RenderingEngine.DrawData FIB
        {
            get { return ref m_drawDataIcon; }
        }

        internal Arction.RenderingDefinitions.ColorRD m_legendIconColor
        {
            get { return m_colorPie; }
        }

        /// <summary>The slice is drawn highlighted in this frame.</summary>
        [NonSerialized]
        internal bool HB;

        /// <summary>The slice is highlighted from its legend box entry.</summary>
        [NonSerialized]
        internal bool m_bLegendHighlight;

        /// <summary>The legend box is laid out again when the slice's index is set.</summary>
        [NonSerialized]
        internal bool m_bInvalidateViewLegendBoxWhenIndexSet;

        /// <summary>The slice colour as shown to the user; the theme code sets it together with m_colorPie.</summary>
        internal System.Windows.Media.Color m_colorPieUI;

        /// <summary>
        /// Builds the slice's engine draw data (pie or donut slice) and its middle and rim points; nothing while the
        /// slice is not in a chart with a renderer.
        /// </summary>
        internal void BuildEngineDrawData(float radius, float innerRadius, float height, float rounding, int sectors, int roundSegments, double startAngle, double endAngle)
        {
            if (EAC == null)
                EAC = new global::A.YK(this);
            if (EAC.A != null)
            {
                EAC.A.DisposeDrawData();
                EAC.A = null;
            }
            double middleAngle = (startAngle + endAngle) / 2.0;
            Matrix rotation = Matrix.RotationY((float)middleAngle);
            EAC.m_rim = Vector3.TransformCoordinate(new Vector3(radius, 0, 0), rotation);
            EAC.m_middle = Vector3.TransformCoordinate(new Vector3(innerRadius > 0 ? (radius + innerRadius) / 2f : radius / 2f, 0, 0), rotation);
            if (m_ownerView != null && m_ownerView.m_listPieItems != null)
                EAC.I = m_ownerView.m_listPieItems.IndexOf(this);
            LightningChart chart = m_chart;
            if (chart == null || chart.m_rd == null)
                return;
            Vector3 vectorCenter, vectorStart, vectorEnd;
            if (innerRadius > 0f)
                EAC.A = chart.m_rd.MakePieSliceDrawData3DTorus(radius, innerRadius, height, rounding, sectors, roundSegments, startAngle, endAngle, Vector3.Zero, m_colorPie, out vectorCenter, out vectorStart, out vectorEnd);
            else
                EAC.A = chart.m_rd.MakePieSliceDrawData3D(radius, height, rounding, sectors, roundSegments, startAngle, endAngle, Vector3.Zero, m_colorPie, out vectorCenter, out vectorStart, out vectorEnd);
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
