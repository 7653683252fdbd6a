// Written from its callers: the members of 012's walls that 025's 3D view and 012's walls and axes use and the wall
// base does not declare.
using System.Collections.Generic;
using System.Windows.Input;
using Arction.Wpf.Charting.Axes;
using SharpDX;

namespace Arction.Wpf.Charting.Views.View3D
{
    public partial class WallBase
    {
        /// <summary>The view that owns the wall.</summary>
        internal View3D A
        {
            get { return owner as View3D; }
        }

        /// <summary>Set when the wall's geometry must be rebuilt (012's name m_bNeedsUpdate).</summary>
        internal bool SD
        {
            get { return m_bNeedsUpdate; }
            set { m_bNeedsUpdate = value; }
        }

        /// <summary>A property of the wall changed.</summary>
        internal void FQB(int flags)
        {
            ChildPropertyChanged(this, this, (uint)flags, "");
        }

        internal void PropValueChanged(int flags)
        {
            FQB(flags);
        }

        /// <summary>The axes of the wall's first and second grid.</summary>
        internal Axis3DBase GetFirstAxis()
        {
            return GetAxisForGrid1();
        }

        internal Axis3DBase GetSecondAxis()
        {
            return GetAxisForGrid2();
        }

        /// <summary>Box coordinates of the major ticks of the wall's first (OQ) and second (PQ) grid axis.</summary>
        [System.NonSerialized] internal float[] OQ;
        [System.NonSerialized] internal float[] PQ;

        /// <summary>Box coordinates of the first count major ticks of the axis along its dimension.</summary>
        internal float[] YEC(Axis3DBase axis, int count, GridStrips grid)
        {
            View3D view = owner as View3D;
            double[] ticks = axis != null ? axis.VC : null;
            if (view == null || view.m_dimensions == null || ticks == null)
            {
                return new float[0];
            }
            float dimension = axis.m_dimension == AxisDimension3D.X ? view.m_dimensions.m_fX
                : axis.m_dimension == AxisDimension3D.Y ? view.m_dimensions.m_fY : view.m_dimensions.m_fZ;
            count = System.Math.Min(count, ticks.Length);
            float[] positions = new float[System.Math.Max(0, count)];
            for (int i = 0; i < positions.Length; i++)
            {
                positions[i] = axis.EMC(ticks[i], dimension);
            }
            return positions;
        }

        /// <summary>Drops the wall's geometry.</summary>
        internal void FreeDrawData()
        {
            SetSubNodeChanged();
            m_renderableGridMajor1 = null;
            m_renderableGridMajor2 = null;
            m_renderableGridMinor1 = null;
            m_renderableGridMinor2 = null;
        }

        /// <summary>Tests the ray against the wall.</summary>
        internal bool RFC(int x, int y, Ray ray, out float distance)
        {
            return IntersectsRay(x, y, ray, out distance);
        }

        /// <summary>Whether the wall is hidden from the camera position (auto hide).</summary>
        internal bool OGE(Vector3 cameraPosition)
        {
            return IsAutoHidden(cameraPosition);
        }

        /// <summary>A mouse event the view found on the wall (025's name).</summary>
        internal bool AEC(MouseEventArgs eventArgs, MouseEventType eventType, Ray ray, A.CC mode)
        {
            return UpdateRenderablesXY(eventArgs, eventType, ray, null);
        }

        /// <summary>Adds the corners of the wall's box to the list.</summary>
        internal void AddCornerPoints(ref List<Vector3> corners)
        {
            if (m_boundingBox.Minimum == m_boundingBox.Maximum)
            {
                return;
            }
            corners.AddRange(m_boundingBox.GetCorners());
        }
    }
}
