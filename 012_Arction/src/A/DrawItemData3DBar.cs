/*
 * Holds the per-item drawing state of one 3D bar item: its series, item type, optional band index,
 * matrices, mesh, bounding box and squared distance to the camera. CalculateDistanceToCamera
 * builds the eight corners of m_boundingBox once and caches them in m_vertices while
 * m_bRecalculateSqareDistance is set. It then keeps the smallest squared distance from any corner
 * to the camera. After m_boundingBox changes, the flag must be set back to true, or the stale
 * cached corners are measured.
 */
using SharpDX;
using SharpDX.Direct3D9;
using System.ComponentModel;
using System.Windows;
using System.ComponentModel.Design.Serialization;

namespace A
{
    /// <summary>
    /// 3D Bar draw item data.
    /// </summary>
    [Description("3D Bar draw item data.")]
    class DrawItemData3DBar
    {
        internal string m_cat;
        internal Arction.WPF.LightningChartUltimate.Titles.SeriesTitle3DBar m_title;
        internal DJ m_matrix;
        internal Matrix m_worldMatrix = Matrix.Identity;
        internal Matrix m_pickingMatrix = Matrix.Identity;
        internal SharpDX.Direct3D9.Mesh m_mesh;
        internal SharpDX.BoundingBox m_boundingBox = default(SharpDX.BoundingBox);
        internal bool m_bMeshOnlyHasEnoughVertices;
        internal Arction.WPF.LightningChartUltimate.Series3D.BarSeries3D m_series3DBar;
        /// <summary>
        /// Holds double.MaxValue until CalculateDistanceToCamera finds a smaller corner distance.
        /// </summary>
        internal double m_distanceToCameraSquared = double.MaxValue;
        /// <summary>
        /// Stays -1 when the two-argument constructor is used; only the three-argument constructor
        /// sets a band.
        /// </summary>
        internal int m_bandIndex = -1;
        internal Arction.WPF.LightningChartUltimate.BarDrawItemType3D m_drawItemType = Arction.WPF.LightningChartUltimate.BarDrawItemType3D.Bar;
        /// <summary>
        /// When true, the next CalculateDistanceToCamera rebuilds the corners from m_boundingBox
        /// and then clears this flag.
        /// </summary>
        internal bool m_bRecalculateSqareDistance = true;
        /// <summary>
        /// Cache of the eight bounding box corners, reused between calls while the flag is false.
        /// </summary>
        Vector3[] m_vertices = new Vector3[8];

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        internal DrawItemData3DBar(Arction.WPF.LightningChartUltimate.Series3D.BarSeries3D series3DBar, Arction.WPF.LightningChartUltimate.BarDrawItemType3D drawItemType)
        {
            m_series3DBar = series3DBar;
            m_drawItemType = drawItemType;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        internal DrawItemData3DBar(Arction.WPF.LightningChartUltimate.Series3D.BarSeries3D series3DBar, Arction.WPF.LightningChartUltimate.BarDrawItemType3D drawItemType, int bandIndex)
        {
            m_series3DBar = series3DBar;
            m_drawItemType = drawItemType;
            m_bandIndex = bandIndex;
        }

        /// <summary>
        /// Calculate distance to camera.
        /// </summary>
        [Description("Calculate distance to camera.")]
        internal void CalculateDistanceToCamera(Vector3 camPos)
        {
            //Calculate distance to camera.
            m_distanceToCameraSquared = double.MaxValue;

            // Corners 0-3 lie on the Minimum.Z face and 4-7 on the Maximum.Z face; for example, a
            // box from (0,0,0) to (1,2,3) gives corner 0 = (1,2,0) and corner 6 = (0,0,3).
            if (m_bRecalculateSqareDistance)
            {
                m_vertices[0] = new Vector3(m_boundingBox.Maximum.X, m_boundingBox.Maximum.Y, m_boundingBox.Minimum.Z);
                m_vertices[1] = new Vector3(m_boundingBox.Maximum.X, m_boundingBox.Minimum.Y, m_boundingBox.Minimum.Z);
                m_vertices[2] = new Vector3(m_boundingBox.Minimum.X, m_boundingBox.Minimum.Y, m_boundingBox.Minimum.Z);
                m_vertices[3] = new Vector3(m_boundingBox.Minimum.X, m_boundingBox.Maximum.Y, m_boundingBox.Minimum.Z);
                m_vertices[4] = new Vector3(m_boundingBox.Maximum.X, m_boundingBox.Maximum.Y, m_boundingBox.Maximum.Z);
                m_vertices[5] = new Vector3(m_boundingBox.Maximum.X, m_boundingBox.Minimum.Y, m_boundingBox.Maximum.Z);
                m_vertices[6] = new Vector3(m_boundingBox.Minimum.X, m_boundingBox.Minimum.Y, m_boundingBox.Maximum.Z);
                m_vertices[7] = new Vector3(m_boundingBox.Minimum.X, m_boundingBox.Maximum.Y, m_boundingBox.Maximum.Z);
                m_bRecalculateSqareDistance = false;
            }

            // Takes the minimum over all eight corners. With the box above and the camera at
            // (0,0,-1), corner 2 at (0,0,0) gives 1, the result.
            for (int v = 0; v < 8; v++)
            {
                // Squared distances keep the same order as real distances for non-negative values,
                // so no square root is needed for comparing.
                double dsq = Vector3.DistanceSquared(m_vertices[v], camPos);
                if (dsq < m_distanceToCameraSquared)
                {
                    m_distanceToCameraSquared = dsq;
                }
            }
        }
    }
}
