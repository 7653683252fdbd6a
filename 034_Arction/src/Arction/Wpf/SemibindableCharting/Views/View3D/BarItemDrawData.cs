/*
 * Holds the per-item drawing state of a 3D bar series item: its value text, title, draw and mesh
 * objects, world and scale matrices and bounding box. CalculateDistanceToCamera measures the
 * squared distance from a given point to the nearest corner of that box. It caches the eight
 * corners until m_bDirtyBoundingBox is set again.
 */
using SharpDX.Mathematics;
using System.ComponentModel;

using Arction.Wpf.SemibindableCharting.Series3D;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Axes;
using SharpDX.Direct3D11;
using Arction.DirectX.Render11;

namespace Arction.Wpf.SemibindableCharting.Views.View3D
{
	[Description("3D Bar draw item data.")]
	class BarItemDrawData
	{
		internal string m_valueAsString;
		internal SeriesTitle3DBar m_title;
		internal object m_ddDrawData;
		internal object m_mesh;
		internal bool m_bValueStringHasShadow;
		internal BarSeries3D m_barSeries;

		/// <summary>
		/// World transformation SharpDX.Mathematics.Matrix.
		/// </summary>
		internal Matrix m_worldTransformMatrix = Matrix.Identity;

		/// <summary>
		/// Scale SharpDX.Mathematics.Matrix.
		/// </summary>
		internal Matrix m_scaleMatrix = Matrix.Identity;

		internal BoundingBox m_boundingBox = new BoundingBox();

		/// <summary>
		/// Corner cache built from m_boundingBox and refreshed only while m_bDirtyBoundingBox is
		/// true, so code that changes the box must set that flag or stale corners are measured.
		/// </summary>
		private Vector3[] m_boxCorners = new Vector3[8];

		/// <summary>
		/// Holds a squared distance, not a plain one; it stays MaxValue until computed.
		/// </summary>
		internal double m_dDistanceToCamera = double.MaxValue;

		/// <summary>
		/// Stays -1 when the constructor without an index is used.
		/// </summary>
		internal int m_iBarIndex = -1;

		internal BarDrawItemType3D m_enumType = BarDrawItemType3D.Bar;

		internal bool m_bDirtyBoundingBox = true;

		[Description("Constructor.")]
		internal BarItemDrawData(BarSeries3D barSeries, BarDrawItemType3D enumType)
		{
			this.m_barSeries = barSeries;
			this.m_enumType = enumType;
		}

		[Description("Constructor.")]
		internal BarItemDrawData(BarSeries3D barSeries, BarDrawItemType3D enumType, int iBarIndex)
		{
			this.m_barSeries = barSeries;
			this.m_enumType = enumType;
			this.m_iBarIndex = iBarIndex;
		}

		[Description("Calculate distance to camera.")]
		internal void CalculateDistanceToCamera(Vector3 vector)
		{
			// Reset first so that the loop below keeps the minimum over this call's corners only.
			m_dDistanceToCamera = double.MaxValue;
			if (m_bDirtyBoundingBox)
			{
				// Corners 0–3 lie on the Minimum.Z face and corners 4–7 on the Maximum.Z face.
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
				// For a box from (0,0,0) to (1,1,1) and point (3,0,0), the nearest corner is
				// (1,0,0), giving 4.
				double dist = Vector3.DistanceSquared(m_boxCorners[i], vector);
				if (dist < m_dDistanceToCamera)
				{
					m_dDistanceToCamera = dist;
				}
			}
		}
	}
}
