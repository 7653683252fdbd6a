/*
 * Drives mouse panning and box zooming of a 3D view, and some per-view upkeep. KHC records the
 * pressed action and snapshots the two primary axis ranges of the pan plane. On each move, LHC
 * either offsets the camera target or shifts those ranges by the distance between the start point
 * SYB and where UWB now meets a face of the axis cube. MHC instead sizes a zoom box between the
 * same two points and rebuilds its geometry. The IntersectPlane helpers pick the cube face from
 * RYB. UHC, UFE, SAD and MakeBoxBordersDrawData track list counts, release fill resources, draw
 * with alpha blending and outline a box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Series3D;
using SharpDX;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Views;
using A;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// 3D view class.
    /// </summary>
    public partial class View3D : View3DBase
    {
        #region Private methods.
        /// <summary>
        /// Compares each cached count (HYB, GYB, EYB, DYB, FYB, LYB, IYB, JYB, KYB, QXB) with the
        /// current size of its list, refreshes the cache, and returns true if any count differed. A
        /// null list counts as 0. Every test runs even after a change is found, so one call brings
        /// all ten caches up to date. For example, with HYB at 2 and three bar series, the call
        /// sets HYB to 3 and returns true, and a second call returns false.
        /// </summary>
        internal bool UHC()
        {
            bool changed = false;
            int count = (m_listBarSeries3D != null) ? m_listBarSeries3D.Count : 0;
            if (HYB != count)
            {
                changed = true;
                HYB = ((m_listBarSeries3D != null) ? m_listBarSeries3D.Count : 0);
            }
            int pointLineCount = (m_listPointLineSeries3D != null) ? m_listPointLineSeries3D.Count : 0;
            if (GYB != pointLineCount)
            {
                changed = true;
                GYB = pointLineCount;
            }
            count = ((m_listSurfaceGridSeries3D == null) ? 0 : m_listSurfaceGridSeries3D.Count);
            if (EYB != count)
            {
                changed = true;
                EYB = count;
            }
            count = ((m_listSurfaceMeshSeries3D == null) ? 0 : m_listSurfaceMeshSeries3D.Count);
            if (DYB != count)
            {
                changed = true;
                DYB = count;
            }
            count = ((m_listWaterfallSeries3D == null) ? 0 : m_listWaterfallSeries3D.Count);
            if (FYB != count)
            {
                changed = true;
                FYB = count;
            }
            count = ((m_listAnnotations == null) ? 0 : m_listAnnotations.Count);
            if (LYB != count)
            {
                changed = true;
                LYB = count;
            }
            count = ((m_listMeshModels != null) ? m_listMeshModels.Count : 0);
            if (IYB != count)
            {
                changed = true;
                IYB = count;
            }
            count = ((m_listVolumeModels != null) ? m_listVolumeModels.Count : 0);
            if (JYB != count)
            {
                changed = true;
                JYB = count;
            }
            count = ((m_listRectangles != null) ? m_listRectangles.Count : 0);
            if (KYB != count)
            {
                changed = true;
                KYB = count;
            }
            count = ((m_listLights != null) ? m_listLights.Count : 0);
            if (QXB != count)
            {
                changed = true;
                QXB = count;
            }
            return changed;
        }
        /// <summary>
        /// Press handler. After the base handler it stores the action in TXB and, for the three
        /// plane pans, copies the current minimum and maximum of two primary axes into the A and B
        /// start fields. Pan and PanPrimaryXZ capture X as A and Z as B, PanPrimaryXY captures X
        /// and Y, and PanPrimaryYZ captures Y and Z. Any other action leaves the start fields as
        /// they were, and LHC does not read them for those actions.
        /// </summary>
        internal override void KHC(int x, int y, MouseButtonAction3D action)
        {
            base.KHC(x, y, action);
            // The pressed pan or zoom is the pending action the move (LHC, MHC) and the release (DHC) read.
            TXB = action;
            switch (TXB)
            {
                case MouseButtonAction3D.Pan:
                case MouseButtonAction3D.PanPrimaryXZ:
                    {
                        m_rangePanOrZoomStartAMin = m_XAxisPrimary3D.m_dMinimum;
                        m_rangePanOrZoomStartAMax = m_XAxisPrimary3D.m_dMaximum;
                        m_rangePanOrZoomStartBMin = m_ZAxisPrimary3D.m_dMinimum;
                        m_rangePanOrZoomStartBMax = m_ZAxisPrimary3D.m_dMaximum;
                        break;
                    }
                case MouseButtonAction3D.PanPrimaryXY:
                    {
                        m_rangePanOrZoomStartAMin = m_XAxisPrimary3D.m_dMinimum;
                        m_rangePanOrZoomStartAMax = m_XAxisPrimary3D.m_dMaximum;
                        m_rangePanOrZoomStartBMin = m_YAxisPrimary3D.m_dMinimum;
                        m_rangePanOrZoomStartBMax = m_YAxisPrimary3D.m_dMaximum;
                        break;
                    }
                case MouseButtonAction3D.PanPrimaryYZ:
                    {
                        m_rangePanOrZoomStartAMin = m_YAxisPrimary3D.m_dMinimum;
                        m_rangePanOrZoomStartAMax = m_YAxisPrimary3D.m_dMaximum;
                        m_rangePanOrZoomStartBMin = m_ZAxisPrimary3D.m_dMinimum;
                        m_rangePanOrZoomStartBMax = m_ZAxisPrimary3D.m_dMaximum;
                        break;
                    }
            }
        }
        /// <summary>
        /// Move handler for the action in TXB. It relies on KHC having captured the A and B ranges
        /// for the same action, because every plane pan offsets those press-time ranges rather than
        /// the current ones. That keeps each move an absolute offset from the press, so repeated
        /// moves do not accumulate error.
        /// </summary>
        internal override void LHC(Vector3 delta, int pnMouseDownCoordX, int pnMouseDownCoordY)
        {
            // Resets OYB to Default on every pan move, so the style from an earlier zoom drag does
            // not stay set while panning.
            OYB = ZoomBoxStyle.Default;
            switch (TXB)
            {
                case MouseButtonAction3D.Pan:
                    {
                        // The offset is applied to the camera target saved at press. Example: a
                        // start target of (0,0,0) and a delta of (5,0,-2) put the target at
                        // (5,0,-2), whatever earlier moves did.
                        Vector3 target = m_vPanZoomStartCamTarget + delta;
                        m_camera.m_target.SetValues(target.X, target.Y, target.Z);
                        break;
                    }
                case MouseButtonAction3D.PanPrimaryXZ:
                    {
                        Vector3 intersection;
                        // A ray that misses the face ends this move with both axes unchanged.
                        if (!IntersectPlaneXZ(ref UWB, out intersection))
                        {
                            break;
                        }
                        // Linear axis: BMC is evaluated for the press point and the current hit
                        // along the X dimension, and their difference moves both ends of the
                        // press-time range by the same amount, keeping its width. For example, BMC
                        // results of 40 at press and 35 now give a shift of 5, so a start range of
                        // 0..100 becomes 5..105, moving opposite to the drag.
                        if (m_XAxisPrimary3D.m_scaleType == AxisScaleType.Linear)
                        {
                            double startValue = m_XAxisPrimary3D.BMC(SYB.X, m_dimensions.m_fX);
                            double currentValue = m_XAxisPrimary3D.BMC(intersection.X, m_dimensions.m_fX);
                            double shift = startValue - currentValue;
                            m_XAxisPrimary3D.SetRange(m_rangePanOrZoomStartAMin + shift, m_rangePanOrZoomStartAMax + shift);
                        }
                        else
                        {
                            float length = m_dimensions.m_fX;
                            double newMin = m_XAxisPrimary3D.BMC(m_XAxisPrimary3D.DMC(m_rangePanOrZoomStartAMin, length) + delta.X, length);
                            double newMax = m_XAxisPrimary3D.BMC(m_XAxisPrimary3D.DMC(m_rangePanOrZoomStartAMax, length) + delta.X, length);
                            // A minimum that is infinite or below m_dZeroLogClamp is raised to
                            // m_dZeroLogClamp, and an infinite maximum becomes double.MaxValue, so
                            // SetRange is not given an infinite bound.
                            if (double.IsInfinity(newMin) || newMin < m_XAxisPrimary3D.m_dZeroLogClamp)
                            {
                                newMin = m_XAxisPrimary3D.m_dZeroLogClamp;
                            }
                            if (double.IsInfinity(newMax))
                            {
                                newMax = double.MaxValue;
                            }
                            m_XAxisPrimary3D.SetRange(newMin, newMax);
                        }
                        // Z follows the same two branches as X above, but uses the B range, SYB.Z,
                        // intersection.Z and delta.Z.
                        if (m_ZAxisPrimary3D.m_scaleType == AxisScaleType.Linear)
                        {
                            double startValue = m_ZAxisPrimary3D.BMC(SYB.Z, m_dimensions.m_fZ);
                            double currentValue = m_ZAxisPrimary3D.BMC(intersection.Z, m_dimensions.m_fZ);
                            double shift = startValue - currentValue;
                            m_ZAxisPrimary3D.SetRange(m_rangePanOrZoomStartBMin + shift, m_rangePanOrZoomStartBMax + shift);
                        }
                        else
                        {
                            float length = m_dimensions.m_fZ;
                            double newMin = m_ZAxisPrimary3D.BMC(m_ZAxisPrimary3D.DMC(m_rangePanOrZoomStartBMin, length) + delta.Z, length);
                            double newMax = m_ZAxisPrimary3D.BMC(m_ZAxisPrimary3D.DMC(m_rangePanOrZoomStartBMax, length) + delta.Z, length);
                            if (double.IsInfinity(newMin) || newMin < m_ZAxisPrimary3D.m_dZeroLogClamp)
                            {
                                newMin = m_ZAxisPrimary3D.m_dZeroLogClamp;
                            }
                            if (double.IsInfinity(newMax))
                            {
                                newMax = double.MaxValue;
                            }
                            m_ZAxisPrimary3D.SetRange(newMin, newMax);
                        }
                        break;
                    }
                // Same scheme on the XY face. X uses the A range and Y uses the B range, matching
                // what KHC captured for PanPrimaryXY.
                case MouseButtonAction3D.PanPrimaryXY:
                    {
                        Vector3 intersection;
                        if (!IntersectPlaneXY(ref UWB, out intersection))
                        {
                            break;
                        }
                        if (m_XAxisPrimary3D.m_scaleType == AxisScaleType.Linear)
                        {
                            double startValue = m_XAxisPrimary3D.BMC(SYB.X, m_dimensions.m_fX);
                            double currentValue = m_XAxisPrimary3D.BMC(intersection.X, m_dimensions.m_fX);
                            double shift = startValue - currentValue;
                            m_XAxisPrimary3D.SetRange(m_rangePanOrZoomStartAMin + shift, m_rangePanOrZoomStartAMax + shift);
                        }
                        else
                        {
                            float length = m_dimensions.m_fX;
                            double newMin = m_XAxisPrimary3D.BMC(m_XAxisPrimary3D.DMC(m_rangePanOrZoomStartAMin, length) + delta.X, length);
                            double newMax = m_XAxisPrimary3D.BMC(m_XAxisPrimary3D.DMC(m_rangePanOrZoomStartAMax, length) + delta.X, length);
                            if (double.IsInfinity(newMin) || newMin < m_XAxisPrimary3D.m_dZeroLogClamp)
                            {
                                newMin = m_XAxisPrimary3D.m_dZeroLogClamp;
                            }
                            if (double.IsInfinity(newMax))
                            {
                                newMax = double.MaxValue;
                            }
                            m_XAxisPrimary3D.SetRange(newMin, newMax);
                        }
                        if (m_YAxisPrimary3D.m_scaleType == AxisScaleType.Linear)
                        {
                            double startValue = m_YAxisPrimary3D.BMC(SYB.Y, m_dimensions.m_fY);
                            double currentValue = m_YAxisPrimary3D.BMC(intersection.Y, m_dimensions.m_fY);
                            double shift = startValue - currentValue;
                            m_YAxisPrimary3D.SetRange(m_rangePanOrZoomStartBMin + shift, m_rangePanOrZoomStartBMax + shift);
                        }
                        else
                        {
                            float length = m_dimensions.m_fY;
                            double newMin = m_YAxisPrimary3D.BMC(m_YAxisPrimary3D.DMC(m_rangePanOrZoomStartBMin, length) + delta.Y, length);
                            double newMax = m_YAxisPrimary3D.BMC(m_YAxisPrimary3D.DMC(m_rangePanOrZoomStartBMax, length) + delta.Y, length);
                            if (double.IsInfinity(newMin) || newMin < m_YAxisPrimary3D.m_dZeroLogClamp)
                            {
                                newMin = m_YAxisPrimary3D.m_dZeroLogClamp;
                            }
                            if (double.IsInfinity(newMax))
                            {
                                newMax = double.MaxValue;
                            }
                            m_YAxisPrimary3D.SetRange(newMin, newMax);
                        }
                        break;
                    }
                // On the YZ face, Y takes the A range and Z takes the B range. The whole update is
                // skipped when the ray misses the face.
                case MouseButtonAction3D.PanPrimaryYZ:
                    {
                        if (IntersectPlaneYZ(ref UWB, out Vector3 intersection))
                        {
                            if (m_YAxisPrimary3D.m_scaleType == AxisScaleType.Linear)
                            {
                                double startValue = m_YAxisPrimary3D.BMC(SYB.Y, m_dimensions.m_fY);
                                double currentValue = m_YAxisPrimary3D.BMC(intersection.Y, m_dimensions.m_fY);
                                double shift = startValue - currentValue;
                                m_YAxisPrimary3D.SetRange(m_rangePanOrZoomStartAMin + shift, m_rangePanOrZoomStartAMax + shift);
                            }
                            else
                            {
                                float length = m_dimensions.m_fY;
                                double newMin = m_YAxisPrimary3D.BMC(m_YAxisPrimary3D.DMC(m_rangePanOrZoomStartAMin, length) + delta.Y, length);
                                double newMax = m_YAxisPrimary3D.BMC(m_YAxisPrimary3D.DMC(m_rangePanOrZoomStartAMax, length) + delta.Y, length);
                                if (double.IsInfinity(newMin) || newMin < m_YAxisPrimary3D.m_dZeroLogClamp)
                                {
                                    newMin = m_YAxisPrimary3D.m_dZeroLogClamp;
                                }
                                if (double.IsInfinity(newMax))
                                {
                                    newMax = double.MaxValue;
                                }
                                m_YAxisPrimary3D.SetRange(newMin, newMax);
                            }
                            if (m_ZAxisPrimary3D.m_scaleType == AxisScaleType.Linear)
                            {
                                double startValue = m_ZAxisPrimary3D.BMC(SYB.Z, m_dimensions.m_fZ);
                                double currentValue = m_ZAxisPrimary3D.BMC(intersection.Z, m_dimensions.m_fZ);
                                double shift = startValue - currentValue;
                                m_ZAxisPrimary3D.SetRange(m_rangePanOrZoomStartBMin + shift, m_rangePanOrZoomStartBMax + shift);
                            }
                            else
                            {
                                float length = m_dimensions.m_fZ;
                                double newMin = m_ZAxisPrimary3D.BMC(m_ZAxisPrimary3D.DMC(m_rangePanOrZoomStartBMin, length) + delta.Z, length);
                                double newMax = m_ZAxisPrimary3D.BMC(m_ZAxisPrimary3D.DMC(m_rangePanOrZoomStartBMax, length) + delta.Z, length);
                                if (double.IsInfinity(newMin) || newMin < m_ZAxisPrimary3D.m_dZeroLogClamp)
                                {
                                    newMin = m_ZAxisPrimary3D.m_dZeroLogClamp;
                                }
                                if (double.IsInfinity(newMax))
                                {
                                    newMax = double.MaxValue;
                                }
                                m_ZAxisPrimary3D.SetRange(newMin, newMax);
                            }
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Rebuilds the zoom box for drag position x, y. Corners PYB and QYB come from the press
        /// point SYB and from where UWB meets the face used by the zoom action. Axes not being
        /// zoomed span the full cube from -half to +half of m_dimensions. An early return keeps the
        /// box geometry in MYB and NYB from the previous call, with OYB reset to Default.
        /// </summary>
        internal override void MHC(int x, int y)
        {
            OYB = ZoomBoxStyle.Default;
            // Dragging to the left of the press point does nothing when right-to-left zooming is
            // set to Default.
            if (x < m_pnMouseDownCoord.X && m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction3D.Default)
            {
                return;
            }
            // The axis cube is centred on the origin, so each half dimension bounds its axis. With
            // m_fX = 100, X runs from -50 to 50.
            float halfX = m_dimensions.m_fX / 2f;
            float halfY = m_dimensions.m_fY / 2f;
            float halfZ = m_dimensions.m_fZ / 2f;
            Plane3D planeRestriction = Plane3D.XY;
            // The box appears only once the drag covers at least the threshold in both x and y. A
            // 10 by 10 threshold with a drag of 30 by 4 pixels returns here.
            if (m_zoomPanOptions != null && m_zoomPanOptions.m_rectangleZoomingThreshold != null)
            {
                int dx = Math.Abs(m_pnMouseDownCoord.X - x);
                int dy = Math.Abs(m_pnMouseDownCoord.Y - y);
                if (dx < m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX || dy < m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
                {
                    return;
                }
            }
            // ZoomXY: depth spans the full Z range, and the X and Y corners come from the press
            // point and the hit, ordered so that PYB has the smaller X. Y travels with its X
            // rather than being sorted on its own.
            if (TXB == MouseButtonAction3D.ZoomXY)
            {
                if (!IntersectPlaneXY(ref UWB, out Vector3 hit))
                {
                    return;
                }
                PYB.Z = 0f - halfZ;
                QYB.Z = halfZ;
                // With m_bLimitZoomInsideGraph, each hit coordinate is clamped to the cube. With
                // halfX = 50, a hit at X = 70 becomes 50.
                if (m_zoomPanOptions.m_bLimitZoomInsideGraph)
                {
                    if (hit.X < 0f - halfX)
                    {
                        hit.X = 0f - halfX;
                    }
                    if (halfX < hit.X)
                    {
                        hit.X = halfX;
                    }
                    if (hit.Y < 0f - halfY)
                    {
                        hit.Y = 0f - halfY;
                    }
                    if (halfY < hit.Y)
                    {
                        hit.Y = halfY;
                    }
                }
                if (SYB.X < hit.X)
                {
                    PYB.X = SYB.X;
                    PYB.Y = SYB.Y;
                    QYB.X = hit.X;
                    QYB.Y = hit.Y;
                }
                else
                {
                    PYB.X = hit.X;
                    PYB.Y = hit.Y;
                    QYB.X = SYB.X;
                    QYB.Y = SYB.Y;
                }
            }
            else
            {
                // ZoomXZ: Y spans the full height (PYB at the top, QYB at the bottom), and the X
                // and Z corners are ordered by X.
                if (TXB == MouseButtonAction3D.ZoomXZ)
                {
                    planeRestriction = Plane3D.XZ;
                    if (!IntersectPlaneXZ(ref UWB, out Vector3 hit))
                    {
                        return;
                    }
                    if (m_zoomPanOptions.m_bLimitZoomInsideGraph)
                    {
                        if (hit.X < 0f - halfX)
                        {
                            hit.X = 0f - halfX;
                        }
                        if (halfX < hit.X)
                        {
                            hit.X = halfX;
                        }
                        if (hit.Z < 0f - halfZ)
                        {
                            hit.Z = 0f - halfZ;
                        }
                        if (halfZ < hit.Z)
                        {
                            hit.Z = halfZ;
                        }
                    }
                    PYB.Y = halfY;
                    QYB.Y = 0f - halfY;
                    if (SYB.X < hit.X)
                    {
                        PYB.X = SYB.X;
                        PYB.Z = SYB.Z;
                        QYB.X = hit.X;
                        QYB.Z = hit.Z;
                    }
                    else
                    {
                        PYB.X = hit.X;
                        PYB.Z = hit.Z;
                        QYB.X = SYB.X;
                        QYB.Z = SYB.Z;
                    }
                }
                else
                {
                    // ZoomYZ: X spans the full width, and the corner with the larger Y goes into
                    // PYB. This is the reverse of the X ordering used for XY and XZ.
                    if (TXB == MouseButtonAction3D.ZoomYZ)
                    {
                        planeRestriction = Plane3D.YZ;
                        if (!IntersectPlaneYZ(ref UWB, out Vector3 hit))
                        {
                            return;
                        }
                        if (m_zoomPanOptions.m_bLimitZoomInsideGraph)
                        {
                            if (hit.Y < 0f - halfY)
                            {
                                hit.Y = 0f - halfY;
                            }
                            if (halfY < hit.Y)
                            {
                                hit.Y = halfY;
                            }
                            if (hit.Z < 0f - halfZ)
                            {
                                hit.Z = 0f - halfZ;
                            }
                            if (halfZ < hit.Z)
                            {
                                hit.Z = halfZ;
                            }
                        }
                        PYB.X = 0f - halfX;
                        QYB.X = halfX;
                        if (SYB.Y < hit.Y)
                        {
                            PYB.Y = hit.Y;
                            PYB.Z = hit.Z;
                            QYB.Y = SYB.Y;
                            QYB.Z = SYB.Z;
                        }
                        else
                        {
                            PYB.Y = SYB.Y;
                            PYB.Z = SYB.Z;
                            QYB.Y = hit.Y;
                            QYB.Z = hit.Z;
                        }
                    }
                    else if (TXB == MouseButtonAction3D.ZoomX)
                    {
                        // ZoomX works on the face recorded in TYB. It uses XZ if TYB is ZoomXZ and
                        // the ray hits that face, otherwise XY only if TYB is ZoomXY and the ray
                        // hits it; any other case returns. Only the X extent comes from the drag,
                        // while Y and Z cover the whole cube.
                        if (TYB == MouseButtonAction3D.ZoomXZ && IntersectPlaneXZ(ref UWB, out Vector3 hit))
                        {
                            planeRestriction = Plane3D.XZ;
                        }
                        else
                        {
                            if (TYB != MouseButtonAction3D.ZoomXY || !IntersectPlaneXY(ref UWB, out hit))
                            {
                                return;
                            }
                            planeRestriction = Plane3D.XY;
                        }
                        if (m_zoomPanOptions.m_bLimitZoomInsideGraph)
                        {
                            if (hit.X < 0f - halfX)
                            {
                                hit.X = 0f - halfX;
                            }
                            if (halfX < hit.X)
                            {
                                hit.X = halfX;
                            }
                        }
                        if (SYB.X < hit.X)
                        {
                            PYB.X = SYB.X;
                            QYB.X = hit.X;
                        }
                        else
                        {
                            PYB.X = hit.X;
                            QYB.X = SYB.X;
                        }
                        PYB.Y = halfY;
                        PYB.Z = 0f - halfZ;
                        QYB.Y = 0f - halfY;
                        QYB.Z = halfZ;
                    }
                    else if (TXB == MouseButtonAction3D.ZoomY)
                    {
                        // ZoomY picks the XY or YZ face from TYB in the same way and takes only
                        // the Y extent from the drag.
                        if (TYB == MouseButtonAction3D.ZoomXY && IntersectPlaneXY(ref UWB, out Vector3 hit))
                        {
                            planeRestriction = Plane3D.XY;
                        }
                        else
                        {
                            if (TYB != MouseButtonAction3D.ZoomYZ || !IntersectPlaneYZ(ref UWB, out hit))
                            {
                                return;
                            }
                            planeRestriction = Plane3D.YZ;
                        }
                        if (m_zoomPanOptions.m_bLimitZoomInsideGraph)
                        {
                            if (hit.Y < 0f - halfY)
                            {
                                hit.Y = 0f - halfY;
                            }
                            if (halfY < hit.Y)
                            {
                                hit.Y = halfY;
                            }
                        }
                        if (SYB.Y < hit.Y)
                        {
                            PYB.Y = SYB.Y;
                            QYB.Y = hit.Y;
                        }
                        else
                        {
                            PYB.Y = hit.Y;
                            QYB.Y = SYB.Y;
                        }
                        PYB.X = 0f - halfX;
                        PYB.Z = 0f - halfZ;
                        QYB.X = halfX;
                        QYB.Z = halfZ;
                    }
                    else if (TXB == MouseButtonAction3D.ZoomZ)
                    {
                        // ZoomZ picks the XZ or YZ face from TYB and takes only the Z extent from
                        // the drag.
                        if (TYB == MouseButtonAction3D.ZoomXZ && IntersectPlaneXZ(ref UWB, out Vector3 hit))
                        {
                            planeRestriction = Plane3D.XZ;
                        }
                        else
                        {
                            if (TYB != MouseButtonAction3D.ZoomYZ || !IntersectPlaneYZ(ref UWB, out hit))
                            {
                                return;
                            }
                            planeRestriction = Plane3D.YZ;
                        }
                        if (m_zoomPanOptions.m_bLimitZoomInsideGraph)
                        {
                            if (hit.Z < 0f - halfZ)
                            {
                                hit.Z = 0f - halfZ;
                            }
                            if (halfZ < hit.Z)
                            {
                                hit.Z = halfZ;
                            }
                        }
                        if (SYB.Z < hit.Z)
                        {
                            PYB.Z = SYB.Z;
                            QYB.Z = hit.Z;
                        }
                        else
                        {
                            PYB.Z = hit.Z;
                            QYB.Z = SYB.Z;
                        }
                        PYB.X = 0f - halfX;
                        PYB.Y = 0f - halfY;
                        QYB.X = halfX;
                        QYB.Y = halfY;
                    }
                }
            }
            // A leftward drag under the ZoomOut option draws the shrinking cross style. Every
            // other drag that gets this far draws a plain box.
            if (x < m_pnMouseDownCoord.X && m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction3D.ZoomOut)
            {
                OYB = ZoomBoxStyle.CrossShrinking;
            }
            else
            {
                OYB = ZoomBoxStyle.Box;
            }
            // The zoom-out edge line style goes with the cross style and the zoom-in style with
            // the box. Both calls pass the corners, the zoom box colour as ARGB and the plane in
            // planeRestriction, and write the result into MYB and NYB.
            if (OYB != ZoomBoxStyle.Box)
            {
                H.m_rd.Create3DBoxTube(ref MYB, ref NYB, OYB, m_zoomPanOptions.m_bDrawFrontCrossWhenZoomingOut, PYB, QYB, m_zoomPanOptions.m_colorZoomBox.ToArgb(), m_zoomPanOptions.m_lineStyleEdgeZoomOut.m_enumPattern, m_zoomPanOptions.m_lineStyleEdgeZoomOut.m_iPatternScale, m_zoomPanOptions.m_lineStyleEdgeZoomOut.m_enumAntiAliasing, m_zoomPanOptions.m_lineStyleEdgeZoomOut.JBB, planeRestriction);
            }
            else
            {
                H.m_rd.Create3DBoxTube(ref MYB, ref NYB, OYB, m_zoomPanOptions.m_bDrawFrontCrossWhenZoomingOut, PYB, QYB, m_zoomPanOptions.m_colorZoomBox.ToArgb(), m_zoomPanOptions.m_lineStyleEdgeZoomIn.m_enumPattern, m_zoomPanOptions.m_lineStyleEdgeZoomIn.m_iPatternScale, m_zoomPanOptions.m_lineStyleEdgeZoomIn.m_enumAntiAliasing, m_zoomPanOptions.m_lineStyleEdgeZoomIn.JBB, planeRestriction);
            }
        }
        /// <summary>
        /// Intersects the ray with one of the two cube faces parallel to XY, at Z = -m_fZ/2 or
        /// +m_fZ/2. The face with normal -Z is used unless the EK.J result for the reversed RYB
        /// direction and that normal exceeds π/2; in that case the face with normal +Z is taken.
        /// The face is chosen from RYB, while the intersection uses the ray argument. It returns
        /// the result of SharpDX Plane.Intersects, which is false when the ray does not meet the
        /// plane.
        /// </summary>
        private bool IntersectPlaneXY(ref Ray ray, out Vector3 intersection)
        {
            Plane plane = new Plane(new Vector3(0f, 0f, (0f - m_dimensions.m_fZ) / 2f), new Vector3(0f, 0f, -1f));
            double angle = global::A.EK.J(-RYB.Direction, plane.Normal);
            if (angle > 1.5707963267948966)
            {
                plane = new Plane(new Vector3(0f, 0f, m_dimensions.m_fZ / 2f), new Vector3(0f, 0f, 1f));
            }
            return plane.Intersects(ref ray, out intersection);
        }
        /// <summary>
        /// Makes the same choice for the faces parallel to XZ. It uses the face at Y = m_fY/2 with
        /// normal up, or the face at -m_fY/2 with normal down when the EK.J result exceeds π/2.
        /// </summary>
        private bool IntersectPlaneXZ(ref Ray ray, out Vector3 intersection)
        {
            Plane plane = new Plane(new Vector3(0f, m_dimensions.m_fY / 2f, 0f), Vector3.Up);
            double angle = global::A.EK.J(-RYB.Direction, plane.Normal);
            if (angle > 1.5707963267948966)
            {
                plane = new Plane(new Vector3(0f, (0f - m_dimensions.m_fY) / 2f, 0f), new Vector3(0f, -1f, 0f));
            }
            return plane.Intersects(ref ray, out intersection);
        }
        /// <summary>
        /// Faces parallel to YZ: the face at X = -m_fX/2 with normal -X, or the face at +m_fX/2
        /// with normal +X. The point given to each Plane also has Z = -m_fZ/2, which does not move
        /// a plane whose normal lies along X.
        /// </summary>
        private bool IntersectPlaneYZ(ref Ray ray, out Vector3 intersection)
        {
            Plane plane = new Plane(new Vector3((0f - m_dimensions.m_fX) / 2f, 0f, (0f - m_dimensions.m_fZ) / 2f), new Vector3(-1f, 0f, 0f));
            double angle = global::A.EK.J(-RYB.Direction, plane.Normal);
            if (angle > 1.5707963267948966)
            {
                plane = new Plane(new Vector3(m_dimensions.m_fX / 2f, 0f, (0f - m_dimensions.m_fZ) / 2f), new Vector3(1f, 0f, 0f));
            }
            return plane.Intersects(ref ray, out intersection);
        }
        /// <summary>
        /// Walks the fill-bearing objects of the view. It calls MRC on each bitmap fill and GEC on
        /// axis title and annotation fills, and disposes mesh model textures when
        /// ExtensionsClass.TB(H, false) is true. Null axes, titles, fills and lists are skipped, so
        /// any of them may be unset.
        /// </summary>
        internal void UFE()
        {
            // The six axes are gathered into one list so that a single loop handles them. Unset
            // axes enter as null and are filtered inside the loop.
            List<Axis3DBase> axes = new List<Axis3DBase>();
            axes.Add(m_XAxisPrimary3D);
            axes.Add(m_XAxisSecondary3D);
            axes.Add(m_YAxisPrimary3D);
            axes.Add(m_YAxisSecondary3D);
            axes.Add(m_ZAxisPrimary3D);
            axes.Add(m_ZAxisSecondary3D);
            foreach (Axis3DBase axis in axes)
            {
                if (axis != null && axis.m_title != null && axis.m_title.m_fill != null)
                {
                    if (axis.m_title.m_fill.m_bitmapFill != null)
                    {
                        axis.m_title.m_fill.m_bitmapFill.MRC();
                    }
                    axis.m_title.m_fill.GEC();
                }
            }
            // A null list is replaced by VB<T>.A so that foreach never runs over a null reference.
            // The same pattern repeats for each list below.
            IList<Annotation3D> annotations = m_listAnnotations ?? VB<Annotation3D>.A;
            foreach (Annotation3D annotation in annotations)
            {
                if (annotation.m_fill != null)
                {
                    if (annotation.m_fill.m_bitmapFill != null)
                    {
                        annotation.m_fill.m_bitmapFill.MRC();
                    }
                    annotation.m_fill.GEC();
                }
            }
            IList<Rectangle3D> rectangles = m_listRectangles ?? VB<Rectangle3D>.A;
            foreach (Rectangle3D rectangle in rectangles)
            {
                if (rectangle.m_rectangleFill != null)
                {
                    rectangle.m_rectangleFill.MRC();
                }
            }
            IList<SurfaceGridSeries3D> gridSeries = m_listSurfaceGridSeries3D ?? VB<SurfaceGridSeries3D>.A;
            foreach (SurfaceGridSeries3D series in gridSeries)
            {
                if (series.m_bitmapFill != null)
                {
                    series.m_bitmapFill.MRC();
                }
            }
            IList<SurfaceMeshSeries3D> meshSeries = m_listSurfaceMeshSeries3D ?? VB<SurfaceMeshSeries3D>.A;
            foreach (SurfaceMeshSeries3D series in meshSeries)
            {
                if (series.m_bitmapFill != null)
                {
                    series.m_bitmapFill.MRC();
                }
            }
            // Mesh textures are released only when this check passes. Models whose NIB is null are
            // skipped.
            if (ExtensionsClass.TB(H, false))
            {
                IList<MeshModel> meshModels = m_listMeshModels ?? VB<MeshModel>.A;
                foreach (MeshModel meshModel in meshModels)
                {
                    if (meshModel.NIB != null)
                    {
                        Arction.RenderingEngine.EngineMesh engineMesh = meshModel.NIB;
                        engineMesh.DrawData.DisposeTextures();
                    }
                }
            }
        }
        /// <summary>
        /// Draws AZB through the rendering engine of H with lighting off and alpha blending on. It
        /// does nothing when H or its engine is missing. When H exists and AZB is null, it throws
        /// with text from DM.C. The H check comes first, so a view without H never throws here.
        /// </summary>
        internal void SAD()
        {
            if (H == null)
            {
                return;
            }
            if (AZB == null)
            {
                throw new Exception(DM.C(69436));
            }
            Arction.RenderingEngine.IRenderingEngine rd = H.m_rd;
            if (rd == null)
            {
                return;
            }
            // The blend state gives result = source × source alpha + destination × (1 − source
            // alpha), for colour and alpha alike. With culling off, both sides of every triangle
            // are drawn. Example: a source alpha of 0.25 keeps 75% of what lies behind.
            rd.DisableLights();
            rd.SetRenderState(RenderState.CullMode, Cull.None);
            rd.SetMaterial(YXB);
            rd.EnableAntiAlias(true);
            rd.SetRenderState(RenderState.BlendOperationAlpha, BlendOperation.Add);
            rd.SetRenderState(RenderState.BlendOperation, BlendOperation.Add);
            rd.SetRenderState(RenderState.DestinationBlendAlpha, BlendOption.InverseSourceAlpha);
            rd.SetRenderState(RenderState.DestinationBlend, BlendOption.InverseSourceAlpha);
            rd.SetRenderState(RenderState.SourceBlendAlpha, BlendOption.SourceAlpha);
            rd.SetRenderState(RenderState.SourceBlend, BlendOption.SourceAlpha);
            rd.SetRenderState(RenderState.SpecularEnable, false);
            rd.SetRenderState(RenderState.Lighting, false);
            // AZB.FFC is bracketed by H.OAD(true) and H.OAD(false), so that flag is set only for
            // the duration of this draw.
            H.OAD(true);
            AZB.FFC(rd);
            H.OAD(false);
        }
        /// <summary>
        /// Release handler. After the base handler it runs HCE, ZGC(false), HFE, YGC and REE in
        /// this fixed order.
        /// </summary>
        internal override void CHC(int x, int y)
        {
            base.CHC(x, y);
            HCE();
            ZGC(false);
            HFE();
            YGC();
            REE();
        }
        /// <summary>
        /// Exposes m_frameBoxInt. The private setter stores a new value and copies it to AZB.IRC
        /// only when it differs from the current one, so assigning the same value leaves AZB
        /// untouched.
        /// </summary>
        internal FrameBox m_frameBox
        {
            get
            {
                return m_frameBoxInt;
            }
            private set
            {
                if (value != m_frameBoxInt)
                {
                    m_frameBoxInt = value;
                    AZB.IRC = value;
                }
            }
        }
        #endregion
        #region Public methods.
        /// <summary>
        /// Makes drawdata object bounding box.
        /// </summary>
        /// <param name="rect">Bounding box as RectFloat3D.</param>
        /// <param name="color">Bounding box color as int containing RGB value.</param>
        /// <returns>Drawdata object.</returns>
        public Arction.RenderingEngine.DrawData MakeBoxBordersDrawData(RectFloat3D rect, int color)
        {
            // Color.FromArgb(int) reads the top byte as alpha, so the colour needs its alpha bits
            // set to be opaque. For example, 0xFF0000 gives red with alpha 0.
            System.Drawing.Color lineColor = System.Drawing.Color.FromArgb(color);
            PointFloat3D[] corners = rect.Corners;
            // Corners must yield no more than eight points. If it yields fewer, the remaining
            // vertices stay at the origin.
            Vector3[] vertices = new Vector3[8];
            for (int i = 0; i < corners.Length; i++)
            {
                PointFloat3D corner = corners[i];
                vertices[i] = new Vector3(corner.X, corner.Y, corner.Z);
            }
            // Consecutive pairs form a line list of 12 edges in 24 points. Edges 0-1-2-3 close one
            // face, 4-5-6-7 close the other, and 0-4, 1-5, 2-6, 3-7 join them. This outlines a box
            // when Corners lists the two faces in matching order.
            Vector3[] points = new Vector3[]
            {
              vertices[0],
              vertices[1],
              vertices[1],
              vertices[2],
              vertices[2],
              vertices[3],
              vertices[3],
              vertices[0],
              vertices[4],
              vertices[5],
              vertices[5],
              vertices[6],
              vertices[6],
              vertices[7],
              vertices[7],
              vertices[4],
              vertices[0],
              vertices[4],
              vertices[1],
              vertices[5],
              vertices[2],
              vertices[6],
              vertices[3],
              vertices[7]
            };
            // The pairs are drawn with the engine of H as solid, antialiased lines with mitred
            // joints and no line optimization.
            return H.m_rd.MakeLineDrawData3D(points, true, 1f, LineOptimization.None, LinePattern.Solid, 1, LineAntialias.On, lineColor, LineJointMitering.Miter);
        }
        /// <summary>
        /// Forwards a sorting change to AZB through KRC. It does nothing while AZB is null.
        /// </summary>
        protected override void SortingDirty()
        {
            if (AZB != null)
            {
                AZB.KRC();
            }
        }
        #endregion
    }
}
