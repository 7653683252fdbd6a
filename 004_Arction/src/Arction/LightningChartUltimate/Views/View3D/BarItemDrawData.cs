/*
 * Holds per-item state for drawing one 3D bar item: its world and scale matrices, bounding box,
 * mesh, title and value text. CalculateDistanceToCamera expands the bounding box into its eight
 * corners, caches them in m_boxCorners, and stores the smallest squared distance from a given
 * point to any of them.
 */
using Arction.LightningChartUltimate.Series3D;
using Arction.LightningChartUltimate.SlimDx;
using Arction.LightningChartUltimate.Titles;
using SlimDX;
using SlimDX.Direct3D9;

namespace Arction.LightningChartUltimate.Views.View3D
{
	[System.ComponentModel.Description("3D Bar draw item data.")]
  internal class BarItemDrawData
  {
    internal Matrix m_worldTransformMatrix = Matrix.Identity;
    internal Matrix m_scaleMatrix = Matrix.Identity;
    internal BoundingBox m_boundingBox = new BoundingBox();
    /// <summary>
    /// Starts at double.MaxValue, so an item whose distance was never calculated compares greater
    /// than any calculated distance.
    /// </summary>
    internal double m_dDistanceToCamera = double.MaxValue;
    /// <summary>
    /// Stays -1 unless the three-argument constructor supplies an index.
    /// </summary>
    internal int m_iBarIndex = -1;
    internal BarDrawItemType3D m_enumType = BarDrawItemType3D.Bar;
    internal string m_valueAsString;
    internal SeriesTitle3DBar m_title;
		internal DrawData3DSlimDX m_ddDrawData;
    internal Mesh m_mesh;
    /// <summary>
    /// Starts true so that the first distance calculation fills the corner cache. Code that changes
    /// m_boundingBox must set this back to true, or stale corners will be used.
    /// </summary>
    internal bool m_bDirtyBoundingBox = true;
    internal bool m_bValueStringHasShadow = false;
    internal BarSeries3D m_barSeries;

		private Vector3[] m_boxCorners = new Vector3[8];

    [System.ComponentModel.Description("Constructor.")]
    internal BarItemDrawData(BarSeries3D barSeries, BarDrawItemType3D enumType)
    {
      m_barSeries = barSeries;
      m_enumType = enumType;
    }

    [System.ComponentModel.Description("Constructor.")]
		internal BarItemDrawData(BarSeries3D barSeries, BarDrawItemType3D enumType, int iBarIndex)
    {
	    m_barSeries = barSeries;
      m_enumType = enumType;
      m_iBarIndex = iBarIndex;
    }
    
    [System.ComponentModel.Description("Calculate distance to camera.")]
    internal void CalculateDistanceToCamera(Vector3 vector)
    {
      //bounding box distance
      m_dDistanceToCamera = double.MaxValue;
      // Corners 0 to 3 lie on the Minimum.Z face and corners 4 to 7 on the Maximum.Z face.
      if (m_bDirtyBoundingBox)
      {
				m_boxCorners[0] = new Vector3(m_boundingBox.Maximum.X, m_boundingBox.Maximum.Y, m_boundingBox.Minimum.Z);
				m_boxCorners[1] = new Vector3(m_boundingBox.Maximum.X, m_boundingBox.Minimum.Y, m_boundingBox.Minimum.Z);
				m_boxCorners[2] = new Vector3(m_boundingBox.Minimum.X, m_boundingBox.Minimum.Y, m_boundingBox.Minimum.Z);
				m_boxCorners[3] = new Vector3(m_boundingBox.Minimum.X, m_boundingBox.Maximum.Y, m_boundingBox.Minimum.Z);
				m_boxCorners[4] = new Vector3(m_boundingBox.Maximum.X, m_boundingBox.Maximum.Y, m_boundingBox.Maximum.Z);
				m_boxCorners[5] = new Vector3(m_boundingBox.Maximum.X, m_boundingBox.Minimum.Y, m_boundingBox.Maximum.Z);
				m_boxCorners[6] = new Vector3(m_boundingBox.Minimum.X, m_boundingBox.Minimum.Y, m_boundingBox.Maximum.Z);
				m_boxCorners[7] = new Vector3(m_boundingBox.Minimum.X, m_boundingBox.Maximum.Y, m_boundingBox.Maximum.Z);
        m_bDirtyBoundingBox = false;
      }
      for (int i = 0; i < 8; i++)
      {
        // Squared distance avoids a square root. For example, corner (1, 0, 0) and point (4, 4, 0)
        // give 9 + 16 = 25, so the stored value can only be compared with other squared distances.
        double dDistance = Vector3.DistanceSquared(m_boxCorners[i], vector);
        if (dDistance < m_dDistanceToCamera)
        {
          m_dDistanceToCamera = dDistance;
        }
      }
    }
  }
}
