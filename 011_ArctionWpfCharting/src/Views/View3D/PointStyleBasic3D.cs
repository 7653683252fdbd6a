// Written from its callers (the 3D data cursor draws its tracking point with one): the shape, detail, size and
// material of a simple 3D point.
using System;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>A simple 3D point shape: shape, detail level, size (world units) and material.</summary>
    [Serializable]
    public class PointStyleBasic3D : ChartNode
    {
        internal PointShape3D m_shape = PointShape3D.Sphere;
        internal int m_iDetailLevel = 20;
        internal SizeDoubleXYZ m_size = new SizeDoubleXYZ(2, 2, 2);
        internal Material3D m_material;

        public PointStyleBasic3D()
        {
            m_material = new Material3D(this);
        }

        public PointStyleBasic3D(IChartNode owner)
            : base(owner)
        {
            m_material = new Material3D(this);
        }

        /// <summary>The shape as the engine draws it: its size and the material's diffuse colour.</summary>
        internal PointShapeData GetShapeData()
        {
            PointShapeData data = new PointShapeData();
            data.shape = Shape.Circle;
            data.antialiasing = true;
            data.width = m_size != null ? (float)m_size.m_dWidth : 1f;
            data.height = m_size != null ? (float)m_size.m_dHeight : 1f;
            int color = m_material != null ? ConversionRoutines.ToArgb(m_material.m_diffuseColorUI) : System.Drawing.Color.White.ToArgb();
            data.color1 = color;
            data.color2 = color;
            data.color3 = color;
            return data;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_material != null)
                m_material.Dispose();
            m_material = null;
            base.Dispose(disposing);
        }
    }
}
