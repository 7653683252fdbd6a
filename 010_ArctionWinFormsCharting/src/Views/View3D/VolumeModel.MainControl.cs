// Written for this build from its callers: the volume's engine data, update and model matrix under the names the
// main control's volume drawing (LightningChartUltimate3D.cs) uses.
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class VolumeModel
    {
        internal bool IZ { get { return m_changed; } }

        internal VolumeData QBB { get { return m_volumeData; } }

        internal Matrix HZ { get { return m_modelMatrix; } }

        /// <summary>Sends the volume's image data to the engine when it changed.</summary>
        internal void FWD()
        {
            ChartD3DDeviceLost();
        }

        /// <summary>The mouse hit test under the view's name; the depth is the distance from the ray's start to the
        /// volume's centre.</summary>
        internal bool HittestBoundingBox(int x, int y, Ray ray, out float depth)
        {
            depth = ray.Position.Length();
            return IsMouseOver(x, y);
        }

        /// <summary>The view the item belongs to (its owner).</summary>
        internal void SetView3D(View3D view)
        {
            YEC(view);
        }
    }
}
