// Written from its callers (View3D lists, picks, fits and disposes volume models; the chart's 3D frame (025's and
// 011's forms) prepares their volume data, sets their world transform and draws them through the rendering engine).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using SharpDX;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// Volume model of a 3D view: volume data (stacked colour slices) the engine draws inside the 3D box.
    /// </summary>
    [Serializable]
    [Description("Volume model.")]
    public class VolumeModel : MouseItemBase
    {
        internal bool m_bVisible = true;

        /// <summary>Darkening of the colours (the frame darkens a highlighted model for one draw).</summary>
        internal PointRGB Darkness = new PointRGB(0f, 0f, 0f);

        /// <summary>The volume data the engine draws (025's m_drawData, 011's m_layeredColorModel).</summary>
        [NonSerialized] internal VolumeData m_drawData;

        /// <summary>Set when the volume data must be rebuilt (025's m_dataPointsChanged, 011's m_bNeedsUpdate).</summary>
        [NonSerialized] internal bool m_dataPointsChanged = true;

        /// <summary>The view the model was prepared for, and the box size it was prepared with.</summary>
        [NonSerialized] internal View3D m_templete;
        [NonSerialized] internal PointFloatXYZ m_dimensions;

        /// <summary>World transform: the model fills the 3D box (025's m_worldTransform, 011's m_mtxWorld).</summary>
        [NonSerialized] internal Matrix m_worldTransform = Matrix.Identity;

        /// <summary>The axes the model is bound to.</summary>
        [NonSerialized] internal Axis3DBase CF;
        [NonSerialized] internal Axis3DBase DF;
        [NonSerialized] internal Axis3DBase EF;

        public VolumeModel()
        {
        }

        public VolumeModel(IChartNode owner)
            : base(owner)
        {
        }

        internal VolumeData m_layeredColorModel
        {
            get { return m_drawData; }
        }

        internal bool m_bNeedsUpdate
        {
            get { return m_dataPointsChanged; }
        }

        internal Matrix m_mtxWorld
        {
            get { return m_worldTransform; }
        }

        /// <summary>Takes the view's box size and the primary axes, and scales the model to the box.</summary>
        internal void PrepareRender(View3D view)
        {
            m_templete = view;
            if (view == null)
            {
                return;
            }
            m_dimensions = view.m_dimensions;
            CF = view.m_XAxisPrimary3D;
            DF = view.m_YAxisPrimary3D;
            EF = view.m_ZAxisPrimary3D;
            if (m_dimensions != null)
            {
                m_worldTransform = Matrix.Scaling(m_dimensions.m_fX, m_dimensions.m_fY, m_dimensions.m_fZ);
            }
        }

        /// <summary>
        /// Brings the engine's volume data up to date with the model's settings (its darkness, which the frame lowers
        /// while the model is highlighted). No code of this tree gives the model volume slices, so an engine volume
        /// exists only when one was set; without it nothing is updated.
        /// </summary>
        internal void UpdateVolumeData()
        {
            LightningChart chart = m_templete != null ? m_templete.H : null;
            if (m_drawData != null && chart != null && chart.m_rd != null && Darkness != null)
            {
                chart.m_rd.UpdateVolumeDarkness(m_drawData, Darkness.R, Darkness.G, Darkness.B);
            }
            m_dataPointsChanged = false;
        }

        /// <summary>011's name of preparing and updating the volume data.</summary>
        internal void updateData(View3D view)
        {
            PrepareRender(view);
            UpdateVolumeData();
        }

        /// <summary>Reports a visible model that has no volume data after its update (the frame draws only models with data).</summary>
        internal void UpdateError()
        {
            LightningChart chart = m_templete != null ? m_templete.H : null;
            if (m_drawData == null && m_bVisible && chart != null)
            {
                chart.Error(Arction.RenderingDefinitions.MessageSeverity.Warning, MessageType.VolumeModelError, this, "The volume model has no volume data.", null, false, null);
            }
        }

        /// <summary>Drops the volume data; it is rebuilt on the next frame.</summary>
        internal void FreeDrawData()
        {
            if (m_drawData != null)
            {
                m_drawData.Dispose();
                m_drawData = null;
            }
            m_dataPointsChanged = true;
        }

        internal void VolumeModel3DBinding_FreeDrawData()
        {
            FreeDrawData();
        }

        /// <summary>Forgets the view the model was prepared for.</summary>
        internal void ResetSavedObjectRef()
        {
            // Only the view's references are dropped: the view disposes the model right after.
            m_templete = null;
            m_dimensions = null;
        }

        internal void SetParentView(View3D view)
        {
            SetSubNodeOwners(view);
            PrepareRender(view);
        }

        /// <summary>Tests the ray against the model's box (the unit cube scaled by the world transform).</summary>
        internal bool RFC(int x, int y, Ray ray, out float distance)
        {
            distance = -1f;
            BoundingBox box = GetBoundingBox();
            return ray.Intersects(ref box, out distance);
        }

        /// <summary>A mouse event the view found on the model.</summary>
        internal bool AEC(MouseEventArgs eventArgs, MouseEventType eventType, Ray ray, A.CC mode)
        {
            return LOB(eventArgs, eventType, A.HI.C, true, false);
        }

        internal void AddCornerPoints(ref List<Vector3> corners)
        {
            corners.AddRange(GetBoundingBox().GetCorners());
        }

        private BoundingBox GetBoundingBox()
        {
            Vector3 min = Vector3.TransformCoordinate(new Vector3(-0.5f, -0.5f, -0.5f), m_worldTransform);
            Vector3 max = Vector3.TransformCoordinate(new Vector3(0.5f, 0.5f, 0.5f), m_worldTransform);
            return new BoundingBox(Vector3.Min(min, max), Vector3.Max(min, max));
        }

        public override void Dispose()
        {
            FreeDrawData();
            base.Dispose();
        }
    }
}
